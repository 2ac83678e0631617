/*
 * Hides this screen and unpauses the game through Railrider when the continue button, registered
 * once in Start, is tapped.
 */
using UnityEngine;

public class MissilesScreen : MonoBehaviour {
	public GameObject continueButton;
	
	void Start() {
		if (continueButton) {
			UIEventListener.Get(continueButton).onClick += TappedContinue;
		}
	}
	
	void TappedContinue(GameObject sender) {
		NGUITools.SetActive(gameObject, false);
		Railrider rr = Railrider.Instance;
		rr.isPaused = false;
	}
}
