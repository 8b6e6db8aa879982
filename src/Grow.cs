/// <summary>
/// Grow table row, stored in ConfigData.grow by its first column.
/// </summary>
public class Grow
{
	public string Name;
	public int UnlockTask;
}
