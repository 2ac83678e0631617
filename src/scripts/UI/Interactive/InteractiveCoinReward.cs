/*
 * Holds only the coin reward panel's upgrades and no button references.
 */
using UnityEngine;

[AddComponentMenu("! Rail Rider/Interaction Panels/Coin Reward Panel")]
public class InteractiveCoinReward : MonoBehaviour {
    public GameObject upgradesButton;
    public GameObject noButton;
}
