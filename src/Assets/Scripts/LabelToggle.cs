/*
 * Sets this object's UILabel to activeText or inactiveText on each OnActivate message; messages
 * that arrive before Start has cached the label are ignored.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]

public class LabelToggle : MonoBehaviour {
	public string activeText;
	public string inactiveText;
	
	private UILabel label;
	
	// Use this for initialization
	void Start () {
		label = GetComponent<UILabel>();
	}
	
	void OnActivate(bool active) {
		if (label == null)
			return;

		if (active) {
			label.text = activeText;
		} else {
			label.text = inactiveText;
		}
	}

}
