/*
 * Mutes or unmutes all audio by setting the global AudioListener volume to 0 or 1.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
	public static AudioManager instance;

	void Awake()
	{
		instance = this;
	}

	public void AudioOpen()
	{
		AudioListener.volume = 1;
	}

	public void AudioClose()
	{
		AudioListener.volume = 0;
	}
}
