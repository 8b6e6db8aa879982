/*
 * Passes purchases and custom events on to the Umeng analytics calls. Gain and Cost build an event
 * id by joining a prefix and their arguments with underscores, so Gain(3, 5) sends gain_3_5.
 */
using UnityEngine;

/// <summary>
/// 统计：转发给友盟
/// </summary>
public class AnalyseScript : MonoBehaviour {
	public static AnalyseScript Instance;

	void Awake()
	{
		Instance = this;
	}

	public void Buy(int propsId, int num, int price)
	{
		Umeng.GA.Buy(propsId.ToString(), num, price);
	}

	public void Gain(int a, int b)
	{
		Umeng.GA.Event("gain_" + a + "_" + b);
	}

	public void Cost(string item, int num)
	{
		Umeng.GA.Event("cost_" + item + "_" + num);
	}

	public void AnalyseTrigger(string eventId)
	{
		Umeng.GA.Event(eventId);
	}
}
