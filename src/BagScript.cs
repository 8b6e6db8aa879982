/*
 * Hides the bag panel at start. HidePanel can also bring back the main panel through GameControy.
 */
using UnityEngine;

public class BagScript : MonoBehaviour {
	public static BagScript Instance;
	public GameObject UIBag;

	void Awake()
	{
		Instance = this;
		UIBag.SetActive(false);
	}

	public void HidePanel(bool b)
	{
		UIBag.SetActive(false);
		if (b)
			GameControy.instance.ShowMainPanel();
	}
}
