/*
 * Steps a panel through ConfigData.dialogue entries with consecutive integer ids. ShowPanel sets
 * the cursor and the last id, OnClickNext moves the cursor, and ShowDialogue copies the current
 * entry into StoryValueScript's labels.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 对白：逐条显示 begin..end，点击下一条，结束后回到主界面
/// </summary>
public class StoryScript : MonoBehaviour {
	public static StoryScript Instance;
	public GameObject UIStory;
	StoryValueScript m_value;
	int current;
	int end;

	void Awake()
	{
		Instance = this;
		UIStory.SetActive(false);
		m_value = UIStory.GetComponent<StoryValueScript>();
	}
	void OnEnable()
	{
		// m_value is assigned in Awake, which runs before OnEnable, so the Next button is known by
		// now.
		UIEventListener.Get(m_value.Next.gameObject).onClick += OnClickNext;
	}
	void OnDisable()
	{
		UIEventListener.Get(m_value.Next.gameObject).onClick -= OnClickNext;
	}

	public void ShowPanel(int begin, int end)
	{
		current = begin;
		this.end = end;
		if (!ConfigData.dialogue.ContainsKey(begin))
		{
			StartCoroutine(HideNextFrame());
			return;
		}
		GameControy.instance.HideMainPanel();
		UIStory.SetActive(true);
		ShowDialogue();
	}

	//没有对白：下一帧再回到主界面，不打断调用者
	IEnumerator HideNextFrame()
	{
		yield return null;
		// If a later ShowPanel has opened the panel in the meantime, the main panel is left
		// hidden.
		if (!UIStory.activeSelf)
			HidePanel();
	}

	void OnClickNext(GameObject go)
	{
		current++;
		// Example: ShowPanel(5, 7) shows 5, then 6 and 7 on clicks, and the third click moves
		// current to 8 and closes. A missing id inside the range also closes the panel early.
		if (current > end || !ConfigData.dialogue.ContainsKey(current))
			HidePanel();
		else
			ShowDialogue();
	}

	void ShowDialogue()
	{
		m_value.Name.text = ConfigData.dialogue[current].Name;
		m_value.Content.text = ConfigData.dialogue[current].Content;
	}

	void HidePanel()
	{
		UIStory.SetActive(false);
		GameControy.instance.ShowMainPanel();
	}
}
