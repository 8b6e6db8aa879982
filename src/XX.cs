/// <summary>
/// A value type holding two integers, x1 and x2.
/// </summary>
public struct XX
{
	public int x1;
	public int x2;
}
