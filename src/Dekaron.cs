/// <summary>
/// One row of the Dekaron table; ConfigData fills the fields by column name.
/// </summary>
public class Dekaron
{
	public int ID;
	public string Name;
	public string Title1;
	public int LevelOpen;
	public int UnlockLv;
	public int Cost;
	public string Introduce;
	public int TaskBegin;
}
