/// <summary>
/// NPC table row, stored in ConfigData.NPC by its first column.
/// </summary>
public class NPC
{
	public string Name;
	public int OpenTask;
}
