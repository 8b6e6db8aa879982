/// <summary>
/// Plain data record with ID, Hp, a float Slow and seven icon fields.
/// </summary>
public class Soil
{
	public int ID;
	public int Hp;
	public float Slow;
	public int Icon1;
	public int Icon2;
	public int Icon3;
	public int Icon4;
	public int Icon5;
	public int Icon6;
	public int Icon7;
}
