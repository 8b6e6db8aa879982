/*
 * Item in a map cell. SetData keeps the item's Props row and shows its icon sprite.
 */
using UnityEngine;

/// <summary>
/// 地图上的道具
/// </summary>
public class GoodItem : MonoBehaviour {
	public Props props;

	public void SetData(Props props)
	{
		this.props = props;
		GetComponentInChildren<UISprite>().spriteName = props.Icon.ToString();
	}
}
