/// <summary>
/// Plain data record with one float and four integer fields.
/// </summary>
public class QuickBuy
{
	public float Para;
	public int Item1;
	public int Item2;
	public int Item3;
	public int Item4;
}
