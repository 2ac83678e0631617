/*
 * Share-button panel that only adds a back button reference.
 */
using UnityEngine;

public class InteractiveViperRoom : InteractivePanel_BaseShareButton {
	public GameObject backButton;
}
