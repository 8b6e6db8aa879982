/*
 * Queues image or text messages and shows each in the centre for two seconds, moving on in Update.
 * When the queue runs out, the object deactivates itself, so callers must activate it before
 * queuing, as HeroScript.Victory does.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 屏幕中间的提示：图片或文字，依次各显示两秒
/// </summary>
public class ChapterLogShow : MonoBehaviour {
	public UISprite sprite;
	public UILabel label;
	float showTime;
	Queue<string[]> shows = new Queue<string[]>();

	public void SetShow(string spriteName)
	{
		Show(spriteName, string.Empty);
	}
	public void SetLabelShow(string str)
	{
		Show(string.Empty, str);
	}
	void Show(string spriteName, string str)
	{
		shows.Enqueue(new string[] { spriteName, str });
		// Shows at once only when nothing is on screen; otherwise the entry waits for Update.
		if (showTime <= 0)
			ShowNext();
	}
	void ShowNext()
	{
		string[] show = shows.Dequeue();
		sprite.spriteName = show[0];
		label.text = show[1];
		showTime = 2;
	}
	void Update()
	{
		showTime -= Time.deltaTime;
		if (showTime > 0)
			return;
		if (shows.Count > 0)
			ShowNext();
		else
			gameObject.SetActive(false);
	}
}
