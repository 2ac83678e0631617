/*
 * Each frame, deactivates this game object and its children once its AudioSource is disabled or
 * has stopped playing.
 */
using UnityEngine;

public class DisableOnAudioSourceNotPlaying : MonoBehaviour {
	
	protected AudioSource audioSource;
	
	void OnEnable()
	{
		if(null == audioSource)
		{
			audioSource = GetComponent<AudioSource>();
		}
	}
	
	void Update()
	{
		if(null != audioSource && (!audioSource.enabled || !audioSource.isPlaying))
		{
			gameObject.DeactivateRecursively();
		}
	}
}
