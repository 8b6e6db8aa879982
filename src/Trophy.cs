/// <summary>
/// Plain data record for one achievement, as listed by TrophyScript.
/// </summary>
public class Trophy
{
	public int ID;
	public string Name;
	public string Description;
	public int Type;
	public int Num;
	public int Star;
	public int Reward;
	public int RewardNum;
}
