/*
 * Orb reward panel holding only a reference to its OK button.
 */
using UnityEngine;

public class InteractiveOrbReward : MonoBehaviour {
	public GameObject okButton;
}
