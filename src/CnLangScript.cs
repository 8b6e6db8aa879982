/*
 * Holds the game's Chinese tip texts as compile-time constants, so callers refer to each message
 * by name, such as a resource shortage, a mode restriction or a hint about which direction to
 * search.
 */
using UnityEngine;

/// <summary>
/// 中文提示文本
/// </summary>
public class CnLangScript{
	public const string NO_MONEY = "金币不足！";
	public const string NO_DAIMOND = "钻石不足！";
	public const string NO_LIFE_TO_PLAYER ="你需要更多的休息！";
	public const string NO_POWER_TO_PLAYER ="体力不足！";
	/// <summary>
	/// The text begins with a space, so a caller that puts a seconds count in front gets a gap
	/// between the number and the words.
	/// </summary>
	public const string BACK_TO_SURFACE = " 秒后回到地面！";
	public const string LEVE_DEKARON = " 秒后离开挑战关卡！";
	public const string CAN_NOT_USE_IN_ENDLESS = "无尽关卡不能使用！";
	public const string CAN_NOT_USE_IN_DEKARON = "挑战关卡不能使用！";
	
	public const string TO_EXCHANGE_MONEY ="换金币";
	public const string TO_BUY_DIAMOND = "买钻石";
	public const string GROW_UPGRADE = "升级";
	public const string DEKARON_REWARDDS = "挑战奖励： ";
	public const string GO_LEFT_TO_SEARCH = "我应该去左边看看！";
	public const string GO_RIGHT_TO_SEARCH = "我应该去右边看看！";
	public const string GO_UP_TO_SEARCH = "我应该去上面看看！";
	public const string GO_DOWN_TO_SEARCH = "我应该去下面看看！";
}
