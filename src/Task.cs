/// <summary>
/// Plain data record for one task entry. It holds integer fields such as dialogue begin and end
/// ids, reward, next task and level, plus target and description strings.
/// </summary>
public class Task
{
	public int Type;
	public int Para;
	public int ParaNum;
	public int Access;
	public int Delivery;
	public int AccessDialogueBegin;
	public int AccessDialogueEnd;
	public int DeliveryDialogueBegin;
	public int DeliveryDialogueEnd;
	public int ChangeChapter;
	public int LevelID;
	public int Reward;
	public int RewardNum;
	public int NextTask;
	public int Target;
	public string TargetXY;
	public int Backtoground;
	public string Description;
	public string DescriptionBefore;
	public string DescriptionAfter;
}
