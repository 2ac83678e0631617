/*
 * Stops this object's audio source whenever the component is disabled.
 */
using UnityEngine;

public class StopAudioSourceOnDisable : MonoBehaviour {
	
	void OnDisable () {
		if (null !=  audio)
			audio.Stop ();
	}
}
