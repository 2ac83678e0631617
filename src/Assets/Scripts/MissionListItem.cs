using UnityEngine;

/// <summary>
/// Holds references to one mission row's icon slot and labels.
/// </summary>
public class MissionListItem : MonoBehaviour {
	public GameObject missionIconSlot;
	public UILabel missionStatusLabel;
	public UILabel missionDescriptionLabel;
	public UILabel missionRewardLabel;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
