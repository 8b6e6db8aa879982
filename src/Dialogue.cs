/// <summary>
/// Dialogue table row; its key comes from the first column, not from a field.
/// </summary>
public class Dialogue
{
	public string Name;
	public string Content;
}
