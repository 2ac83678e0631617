/*
 * Holds the bonus panel's continue button reference and has no behavior.
 */
using UnityEngine;

[AddComponentMenu("! Rail Rider/Interaction Panels/Bonus Panel")]
public class InteractiveBonus : MonoBehaviour {

    public GameObject continueButton;
}
