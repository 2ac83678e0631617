/*
 * Mission list panel references; share-screen handling comes from the base class.
 */
using UnityEngine;

public class InteractiveMissionScreen : InteractivePanel_BaseShareButton {
	public GameObject missionListObj;
	public GameObject missionListItemPrefab;
	public GameObject missionBackButton;
}
