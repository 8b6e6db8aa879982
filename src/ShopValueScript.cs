/*
 * Holds the shop panel's widget references, assigned in the Inspector and read by ShopScript.
 */
using UnityEngine;

public class ShopValueScript : MonoBehaviour
{
    public GameObject PrefabShopItem;
    public UIGrid Grid;
    public UIButton Recharge;
    public UILabel VipTimer;
    public GameObject VipTimerGO;

}
