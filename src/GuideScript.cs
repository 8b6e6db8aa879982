/*
 * Shows the guide panel with the given page number in its label; the panel starts hidden.
 */
using UnityEngine;

/// <summary>
/// 新手指引，page 为第几页
/// </summary>
public class GuideScript : MonoBehaviour {
	public static GuideScript Instance;
	public GameObject UIGuide;
	public UILabel Page;

	void Awake()
	{
		Instance = this;
		UIGuide.SetActive(false);
	}

	public void ShowPanel(int page)
	{
		Page.text = page.ToString();
		UIGuide.SetActive(true);
	}
}
