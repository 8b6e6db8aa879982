/// <summary>
/// Drop table row; ConfigData sets these fields from matching column headers.
/// </summary>
public class Drop
{
	public int total;
	public int weight1;
	public int weight2;
	public int weight3;
	public int item1;
	public int item2;
	public int item3;
	public int item4;
}
