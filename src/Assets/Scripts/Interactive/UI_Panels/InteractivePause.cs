/*
 * Pause panel references: resume and quit buttons, music, sfx and voice toggles, and three
 * numbered sets of mission icon, description, progress and reward labels, with share handling
 * inherited.
 */
using UnityEngine;

public class InteractivePause : InteractivePanel_BaseShareButton {
	public GameObject resumeButton;
	public GameObject musicToggle;
	public GameObject sfxToggle;
	public GameObject quitButton;
	public GameObject voToggle;
	
	public GameObject pauseMissionsObj;
	public GameObject missionIconSlot1;
	public GameObject missionIconSlot2;
	public GameObject missionIconSlot3;
	
	public UILabel missionDescription1;
	public UILabel missionDescription2;
	public UILabel missionDescription3;
	
	public UILabel missionProgress1;
	public UILabel missionProgress2;
	public UILabel missionProgress3;
	
	public UILabel missionReward1;
	public UILabel missionReward2;
	public UILabel missionReward3;
}
