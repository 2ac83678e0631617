/*
 * Once at Start, sets UIStretch relative height to width times screen aspect; 0.1 at 1920x1080
 * gives 0.178.
 */
using UnityEngine;

public class UIScaling : MonoBehaviour {
	
	private UIStretch stretchFactor ;

	// Use this for initialization
	void Start () {
		stretchFactor = GetComponent<UIStretch>() ;
		if (stretchFactor != null) {
			stretchFactor.relativeSize.y = stretchFactor.relativeSize.x * ((float) Screen.width / (float) Screen.height) ;
		}
	}
}
