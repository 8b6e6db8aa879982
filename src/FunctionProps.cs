/// <summary>
/// 功能道具
/// </summary>
public class FunctionProps : GoodItem {
}
