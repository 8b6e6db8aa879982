/*
 * Widget references for the sign panel, assigned in the Inspector. SignScript reads them all
 * through m_value: the money and level labels, the item prefab and grid, the sign button and
 * timer, and the enter and unlock views.
 */
using UnityEngine;

public class SignValueScript : MonoBehaviour
{
    public UILabel Gold;
	public UILabel Daimond;

	public GameObject Resource;

	public GameObject PrefabItem;

	public UIGrid Grid;
	
	public UIButton Close;
	
	public UILabel ConterTitle;
	
	public UILabel PlayerTitle;
	
	public UILabel PlayerLv;
	
	public UILabel SignRewords;
	
	public UISlider LvSlider;
	
	public UILabel LvSliderNum;
	
	public UIButton BtnSign;

	public UILabel SignTimer;

	public GameObject CanEnter;
	
	public UITexture EnterImg;
	
	public UIButton BtnEnter;
	
	public GameObject NeedUnLock;
	
	public UILabel UnLockLvNum;
	
	public UILabel UnLockCost;
	
	public UIButton BtnUnLock;
}
