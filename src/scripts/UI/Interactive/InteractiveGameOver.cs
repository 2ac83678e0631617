/*
 * Holds inspector references for the game-over panel's score readouts, four map rings, restart,
 * upgrades and main menu buttons, commander sprite and dialogue, and share buttons; it adds no
 * behavior to InteractivePanel_BaseShareButton.
 */
using UnityEngine;

[AddComponentMenu("! Rail Rider/Interaction Panels/GameOver Panel")]
public class InteractiveGameOver : InteractivePanel_BaseShareButton {
    public GameObject currentScore;
    public GameObject personalBestScore;
    public GameObject meterCount;
    public GameObject coinCount;
    public GameObject destroyedCount;
    public GameObject orbCount;

    public GameObject cloudMapRing;
    public GameObject cityMapRing;
    public GameObject caveMapRing;
    public GameObject coreMapRing;

    public GameObject restartButton;
    public GameObject upgradesButton;
    public GameObject mainMenuButton;

    public GameObject commanderSpriteLocation;
    public GameObject commanderDialogueLabel;

    public GameObject facebookButton;
    public GameObject twitterButton;
}
