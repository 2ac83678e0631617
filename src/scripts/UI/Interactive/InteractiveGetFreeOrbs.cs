/*
 * Holds the free-orb panel's back, complete-action and watch-video button references; it has no
 * behavior.
 */
using UnityEngine;

[AddComponentMenu("! Rail Rider/Interaction Panels/Free Orb Panel")]
public class InteractiveGetFreeOrbs : MonoBehaviour {
    public GameObject backButton;

    public GameObject completeActionButton;

    public GameObject watchVideButton;
}
