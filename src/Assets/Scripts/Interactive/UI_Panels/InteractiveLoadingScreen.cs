/*
 * Shows the loading panel while Railrider reports a level load and hides it one frame after
 * loading ends.
 */
using UnityEngine;
using System.Collections;

public class InteractiveLoadingScreen : MonoBehaviour {
	public UIPanel panel;
	
	void Awake () {
		Railrider.onIsLoadingLevelSetEvent += onIsLoadingLevelSetEvent;
	}
	
	void OnDestroy () {
		Railrider.onIsLoadingLevelSetEvent -= onIsLoadingLevelSetEvent;
	}
	
	void onIsLoadingLevelSetEvent ( bool newValue, bool oldValue ) {
		if ( null != panel ) {
			if ( newValue ) {
				if ( !panel.enabled ) {
					panel.enabled = true;
				}
			} else {
				// Hiding waits a frame so the panel stays visible through the frame in which
				// loading finishes.
				StartCoroutine("DisablePanelCoroutine");
			}
		}
	}
	
	IEnumerator DisablePanelCoroutine () {
		yield return null;
		if ( panel.enabled ) {
			panel.enabled = false;
		}
	}
}
