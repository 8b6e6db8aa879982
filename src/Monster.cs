/// <summary>
/// Monster table row; BattleMap places a monster wherever a cell's item code matches an id here.
/// </summary>
public class Monster
{
	public int ID;
	public int Hp;
	public int type;
	public int props;
	public int rewardProps;
}
