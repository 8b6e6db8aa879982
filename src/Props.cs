/// <summary>
/// Plain data record for one item entry: an id, texts and numbers.
/// </summary>
public class Props
{
	public int ID;
	public string Name;
	public string Description;
	public int Icon;
	public int Type;
	public int SubType;
	public int Value;
	public int Value1;
	public int Currency;
	public float Para2;
	public int QuickBuyNum;
}
