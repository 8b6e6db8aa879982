/// <summary>
/// DugUpgrade table row, stored by its first column in ConfigData.dugUpgrade.
/// </summary>
public class DugUpgrade
{
	public int hurt;
}
