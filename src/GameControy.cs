/*
 * Entry point. Awake loads the config tables and save data so they are ready by Start, and Start
 * resumes or begins the level and then shows the main panel and task view.
 */
using UnityEngine;

/// <summary>
/// 游戏入口：加载配置和存档，开始关卡并显示主界面
/// </summary>
public class GameControy : MonoBehaviour {
	public static GameControy instance;
	public GameObject UI1;

	void Awake()
	{
		instance = this;
		ConfigData.Init();
		GameDataScript.Init();
	}

	void Start()
	{
		BattleMap.instance.BeginGameLevel();
		ShowMainPanel();
		TaskScript.Instance.UnLockNpcShow();
		SignScript.Instance.FlushCsmHint();
	}

	public void ShowMainPanel()
	{
		UI1.SetActive(true);
		TaskScript.Instance.ShowPanel();
	}

	public void HideMainPanel()
	{
		UI1.SetActive(false);
	}
}
