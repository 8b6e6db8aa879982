using UnityEngine;

/// <summary>
/// 主角：血量、氧气、挖掘缓慢期和任务指示箭头
/// </summary>
public class HeroScript : MonoBehaviour {
	public static HeroScript instance;
	public GameObject TargetArrow;
	public GameObject leftGo;
	public GameObject rightGo;
	public GameObject upGo;
	public GameObject downGo;
	public int blood = 10;
	public int bloodMax = 10;
	public int oxygen = 100;
	public int oxygenMax = 100;
	float grubTimeLimit;
	Status status;

	void Awake()
	{
		instance = this;
		status = GetComponent<Status>();
		TargetArrow.SetActive(false);
	}

	void Update()
	{
		if (grubTimeLimit > 0)
			grubTimeLimit -= Time.deltaTime;
		if (status.isHurt)
		{
			blood--;
			status.isHurt = false;
		}
	}

	public void SetGrubTimeLimit(float time)
	{
		grubTimeLimit = time;
	}

	public float GetBloodPercent()
	{
		return (float)blood / bloodMax;
	}

	public float GetOxygenPercent()
	{
		return (float)oxygen / oxygenMax;
	}

	public void Victory()
	{
		BattleMap.instance.chapterLogShow.gameObject.SetActive(true);
		BattleMap.instance.chapterLogShow.SetShow("victory");
	}
}
