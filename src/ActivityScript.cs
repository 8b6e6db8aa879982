/*
 * Shows a redeem-code panel: clicking Ok sends the typed code to HttpScript.SendActCodeToServer,
 * and Close only hides the panel. Awake hides the panel and caches its value component, which
 * OnEnable and OnDisable need in order to attach and detach the two click handlers.
 */
using UnityEngine;

/// <summary>
/// 兑换码输入界面
/// </summary>
public class ActivityScript : MonoBehaviour {
	public static ActivityScript Instance;
	public GameObject UIActivity;
	ActivityValueScript m_value;

	void Awake()
	{
		Instance = this;
		UIActivity.SetActive(false);
		m_value = UIActivity.GetComponent<ActivityValueScript>();
	}
	void OnEnable()
	{
		UIEventListener.Get(m_value.Ok.gameObject).onClick += OnClickOk;
		UIEventListener.Get(m_value.Close.gameObject).onClick += OnClickClose;
	}
	void OnDisable()
	{
		UIEventListener.Get(m_value.Ok.gameObject).onClick -= OnClickOk;
		UIEventListener.Get(m_value.Close.gameObject).onClick -= OnClickClose;
	}
	void OnClickOk(GameObject go)
	{
		HttpScript.Instance.SendActCodeToServer(m_value.Code.value);
	}
	void OnClickClose(GameObject go)
	{
		HidePanel();
	}

	public void ShowPanel()
	{
		UIActivity.SetActive(true);
	}
	public void HidePanel()
	{
		UIActivity.SetActive(false);
	}
}
