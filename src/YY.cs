/// <summary>
/// A value type holding two integers, y1 and y2.
/// </summary>
public struct YY
{
	public int y1;
	public int y2;
}
