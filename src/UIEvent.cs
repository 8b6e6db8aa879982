/*
 * Connects the main screen's buttons to other panels through UIEventListener and places a pointer
 * finger at a given local position. Six NPC objects share OnClickNpc, which turns the clicked
 * object into a TaskScript NPC id. If IsNpcHasTask returns true for that id, nothing more happens.
 * Pause, rank and trophy buttons each call their panel's ShowPanel.
 */
using UnityEngine;

/// <summary>
/// 主界面：村民、手指指引、加载界面和暂停、排行、成就按钮
/// </summary>
public class UIEvent : MonoBehaviour {
	public static UIEvent instance;
	public UILabel LoadingTxt;
	public GameObject Loading;
	public GameObject cunZhang;
	public GameObject businessman;
	public GameObject Upgrade;
	public GameObject EndLess;
	public GameObject girl;
	public GameObject Transfer;
	public GameObject finger;
	public GameObject Pause;
	public GameObject Rank;
	public GameObject Trophy;

	void Awake()
	{
		instance = this;
		// The loading screen and the finger start hidden whatever their state in the scene.
		Loading.SetActive(false);
		finger.SetActive(false);
	}
	void OnEnable()
	{
		// Handlers are added on enable and removed on disable, so enabling the object again does
		// not stack duplicate subscriptions.
		UIEventListener.Get(cunZhang).onClick += OnClickNpc;
		UIEventListener.Get(businessman).onClick += OnClickNpc;
		UIEventListener.Get(Upgrade).onClick += OnClickNpc;
		UIEventListener.Get(EndLess).onClick += OnClickNpc;
		UIEventListener.Get(girl).onClick += OnClickNpc;
		UIEventListener.Get(Transfer).onClick += OnClickNpc;
		UIEventListener.Get(Pause).onClick += OnClickPause;
		UIEventListener.Get(Rank).onClick += OnClickRank;
		UIEventListener.Get(Trophy).onClick += OnClickTrophy;
	}
	void OnDisable()
	{
		UIEventListener.Get(cunZhang).onClick -= OnClickNpc;
		UIEventListener.Get(businessman).onClick -= OnClickNpc;
		UIEventListener.Get(Upgrade).onClick -= OnClickNpc;
		UIEventListener.Get(EndLess).onClick -= OnClickNpc;
		UIEventListener.Get(girl).onClick -= OnClickNpc;
		UIEventListener.Get(Transfer).onClick -= OnClickNpc;
		UIEventListener.Get(Pause).onClick -= OnClickPause;
		UIEventListener.Get(Rank).onClick -= OnClickRank;
		UIEventListener.Get(Trophy).onClick -= OnClickTrophy;
	}

	void OnClickNpc(GameObject go)
	{
		// NPC_CSM is the fallback, so Transfer, which has no branch below, maps to it.
		int npcId = TaskScript.NPC_CSM;
		if (go == cunZhang) npcId = TaskScript.NPC_CZ;
		else if (go == businessman) npcId = TaskScript.NPC_SR;
		else if (go == Upgrade) npcId = TaskScript.NPC_GJ;
		else if (go == EndLess) npcId = TaskScript.NPC_MXJ;
		else if (go == girl) npcId = TaskScript.NPC_NZJ;
		if (TaskScript.Instance.IsNpcHasTask(npcId))
			return;
		// Only businessman and EndLess open a panel here; the other NPCs do nothing beyond the
		// task check.
		if (go == businessman)
			ShopScript.Instance.ShowPanel();
		else if (go == EndLess)
			SignScript.Instance.ShowPanel();
	}
	void OnClickPause(GameObject go)
	{
		PauseScript.Instance.ShowPanel();
	}
	void OnClickRank(GameObject go)
	{
		RankScript.Instance.ShowPanel();
	}
	void OnClickTrophy(GameObject go)
	{
		TrophyScript.Instance.ShowPanel();
	}

	/// <summary>
	/// pos is a local position, relative to the finger's parent.
	/// </summary>
	public void ShowNpcFinger(Vector3 pos)
	{
		finger.SetActive(true);
		finger.transform.localPosition = pos;
	}
	public void HideNpcFinger()
	{
		finger.SetActive(false);
	}
}
