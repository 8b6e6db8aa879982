/*
 * Starts the story panel for stages 1 to 3, then checks in Update until the panel closes. At that
 * point it saves Story as 1 and refreshes the task view once.
 */
using UnityEngine;

/// <summary>
/// 开场剧情，播完后记下 Story 并刷新任务
/// </summary>
public class PlayStory : MonoBehaviour {
	const int STAGE_BEGIN = 1;
	const int STAGE_END = 3;
	public bool IsPlay;

	public void BeginStage()
	{
		IsPlay = true;
		StoryScript.Instance.ShowPanel(STAGE_BEGIN, STAGE_END);
	}

	void Update()
	{
		if (IsPlay && !StoryScript.Instance.UIStory.activeSelf)
		{
			IsPlay = false;
			GameDataScript.SetStory(1);
			TaskScript.Instance.UpdataView();
		}
	}
}
