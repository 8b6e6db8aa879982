/*
 * Holds the label that TaskScript fills with task text.
 */
using UnityEngine;

public class TaskValueScript : MonoBehaviour {

	public UILabel TaskDec;

	
}
