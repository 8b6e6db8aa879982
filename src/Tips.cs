/// <summary>
/// Plain data record holding one description string.
/// </summary>
public class Tips
{
	public string Description;
}
