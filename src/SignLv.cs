/// <summary>
/// Plain data record holding the integers Reward, Num and Time.
/// </summary>
public class SignLv
{
	public int Reward;
	public int Num;
	public int Time;
}
