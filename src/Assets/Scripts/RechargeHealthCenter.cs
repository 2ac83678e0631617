/*
 * Fills a recharge gauge from the center outward. Start hides every fill sprite, the first
 * IncrementRecharge shows the center, and each later call shows the next left and right fill
 * together.
 */
using UnityEngine ;

public class RechargeHealthCenter : MonoBehaviour {
	public UISprite[] leftEmpty ;
	public UISprite[] rightEmpty ;
	public UISprite[] leftFill ;
	public UISprite[] rightFill ;
	public UISprite centerEmpty ;
	public UISprite centerFill ;
	int rechargeCount ;

	// Use this for initialization
	void Start () {
		foreach (UISprite anim in leftFill) {
			NGUITools.SetActive(anim.gameObject, false) ;
		}
		foreach (UISprite anim in rightFill) {
			NGUITools.SetActive(anim.gameObject, false) ;
		}
		NGUITools.SetActive(centerFill.gameObject, false) ;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	
	public void IncrementRecharge() {
		// Example: call 1 (count 0) shows centerFill, call 2 shows leftFill[0] and rightFill[0],
		// and call 3 shows index 1. Each side is bounds-checked on its own, so a longer side keeps
		// filling alone.
		if (rechargeCount == 0) {
			NGUITools.SetActive(centerFill.gameObject, true) ;
		} else {
			if (rechargeCount <= leftFill.Length) {
				NGUITools.SetActive(leftFill[rechargeCount-1].gameObject, true) ;
			}
			if (rechargeCount <= rightFill.Length) {
				NGUITools.SetActive(rightFill[rechargeCount-1].gameObject, true) ;
			}
		}
		
		rechargeCount++ ;
	}
	
	public void SetSpriteColor(Color color) {
		foreach (UISprite s in leftEmpty) {
			s.color = color ;
		}
		foreach (UISprite s in rightEmpty) {
			s.color = color ;
		}
		foreach (UISprite s in leftFill) {
			s.color = color ;
		}
		foreach (UISprite s in rightFill) {
			s.color = color ;
		}
		// Center sprites are tinted only when both are assigned.
		if (centerEmpty != null && centerFill != null) {
			centerEmpty.color = color ;
			centerFill.color = color ;
		}
	}
}
