/*
 * Fills a row of recharge sprites one per call: Start hides all fill sprites, and each
 * IncrementRecharge shows the next one in array order.
 */
using UnityEngine ;

public class RechargeHealthBlock : MonoBehaviour {

	public UISprite[] rechargeEmpty ;
	public UISprite[] rechargeFill ;
	int rechargeCount ;

	// Use this for initialization
	void Start () {
		foreach (UISprite anim in rechargeFill) {
			NGUITools.SetActive(anim.gameObject, false) ;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void IncrementRecharge() {
		if (rechargeCount < rechargeFill.Length) {
			NGUITools.SetActive(rechargeFill[rechargeCount].gameObject, true) ;
		}
		// The count keeps rising past the array length; extra calls show nothing.
		rechargeCount++ ;
	}
	
	public void SetSpriteColor(Color color) {
		foreach (UISprite s in rechargeEmpty) {
			s.color = color ;
		}
		foreach (UISprite s in rechargeFill) {
			s.color = color ;
		}
	}	
}
