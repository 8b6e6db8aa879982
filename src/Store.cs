/// <summary>
/// Plain data record holding only an integer ID.
/// </summary>
public class Store
{
	public int ID;
}
