/*
 * Settings panel references: music, sfx and commander volume sliders with mute checkboxes, social
 * and back buttons, left and right control checkboxes, a credits button, and notification toggles
 * with their labels, with share handling inherited.
 */
using UnityEngine;

public class InteractiveSettings : InteractivePanel_BaseShareButton {
	public GameObject viperRoomButton;
	
	public UISlider musicVolumeSlider;
	
	public UISlider sfxVolumeSlider;
	
	public UISlider commanderVolumeSlider;
	
	public UICheckbox musicMute;
	
	public UICheckbox sfxMute;
	
	public UICheckbox commanderMute;
	
	public GameObject gcButton;
	public GameObject fbButton;
	public GameObject twitterButton;
	
	public GameObject backButton;
	
	public UICheckbox leftControlButton;
	public UICheckbox rightControlButton;
	public GameObject creditControlButton;
	
	public UICheckbox bonusNotificationToggle;
	public UICheckbox scoreNotificationToggle;
	
	public UILabel bonusNotificationToggleLabel;
	public UILabel scoreNotificationToggleLabel;
}
