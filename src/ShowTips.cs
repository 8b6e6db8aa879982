/*
 * Floating tip text. SetData fills the child UILabel, then Update moves the object up at 0.5 units
 * per second and destroys it once just over one second has passed.
 */
using UnityEngine;

public class ShowTips : MonoBehaviour {

    UILabel showText;
	float showTime = 0;
	void Start () 
	{
	}
    public void SetData(string str)
    {
		showText = this.gameObject.GetComponentInChildren<UILabel>();
		showText.text = str;
	}
	// Update is called once per frame
	void Update () 
	{
		if (showTime <= 1)
		{
			this.transform.Translate( 0, Time.deltaTime * 0.5f, 0);
			showTime += Time.deltaTime;
		}
		else 
		{
			Destroy(this.gameObject);
		}

	}
}
