/*
 * Each frame, moves the _MaskTex texture offset by the hero's position relative to the camera. The
 * x distance is divided by a span scaled to the screen width, and the y distance by -1440.
 */
using UnityEngine;

public class Mask : MonoBehaviour {
	
	public SpriteRenderer spriteRender;
	public Transform hero;
	public Transform camera;
	bool tiling_add;
	
	/// <summary>
	/// Computed once, when the component is created. For example, a 1920x1080 screen gives -2560.
	/// </summary>
	float len = -1440f * Screen.width / Screen.height;
	float hei = -1440f;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		Vector2 v = new Vector2( (hero.localPosition.x - camera.localPosition.x) / len,(hero.localPosition.y -  camera.localPosition.y) / hei);
		print(v);
		spriteRender.material.SetTextureOffset("_MaskTex",v);
	}
}
