/*
 * Holds the dialogue panel's name and content labels and its Next button for StoryScript.
 */
using UnityEngine;

public class StoryValueScript : MonoBehaviour {
	public UILabel Name;
	public UILabel Content;
	public UIButton Next;
}
