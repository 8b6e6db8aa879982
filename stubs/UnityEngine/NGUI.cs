// Stand-in for the NGUI interface library: plain widgets holding their values, a grid, click listeners and a tween.
// NGUI is not rebuilt here; UICamera.Click is what a tap on a widget does.
using UnityEngine;

public class UIWidget : MonoBehaviour { }
public class UILabel : UIWidget { public string text = ""; }
public class UISprite : UIWidget { public string spriteName; public float fillAmount = 1; }
public class UITexture : UIWidget { public Texture mainTexture; }
public class UIButton : MonoBehaviour { }
public class UISlider : MonoBehaviour { public float value; }
public class UIInput : MonoBehaviour { public string value = ""; }

public class UIGrid : MonoBehaviour
{
	public bool repositionNow;
	public float cellHeight = 100;
	public void AddChild(Transform t) { t.parent = transform; }
	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		int n = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			var c = transform.GetChild(i);
			if (c.gameObject) c.localPosition = new Vector3(0, -cellHeight * n++, 0);
		}
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;
	public static UIEventListener Get(GameObject go)
	{
		var l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}
	void OnClick() { if (onClick != null) onClick(gameObject); }
}

public class TweenPosition : MonoBehaviour
{
	public Vector3 from, to;
	/// <summary>
	/// PlayForward and PlayReverse jump straight to the end position in this stub, whereas NGUI's
	/// TweenPosition moves there over its duration.
	/// </summary>
	public void PlayForward() { transform.localPosition = to; }
	public void PlayReverse() { transform.localPosition = from; }
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}

public static class UICamera
{
	public static void Click(GameObject go) { go.SendMessage("OnClick"); }
}
