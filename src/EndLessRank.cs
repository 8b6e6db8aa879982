/// <summary>
/// EndLessRank table row, stored by id in ConfigData.rank.
/// </summary>
public class EndLessRank
{
	public int ID;
	public string Name;
	public int Rank;
	public int Reward;
	public int Num;
	public int WorldRank;
}
