/*
 * Holds inspector references for the continue panel's continue, quit and orb-total buttons, its
 * cost, total and caption labels, and the phoenixSpawn object; it has no behavior.
 */
using UnityEngine;

[AddComponentMenu("! Rail Rider/Interaction Panels/Continue Panel")]
public class InteractiveContinue : MonoBehaviour {
    
    #region variables
    public GameObject continueButton;
    public GameObject noButton;

    public GameObject totalOrbsButton;

    public UILabel orbCostLabel;
    public UILabel totalOrbCount;
    public UILabel continueLabel;
    public UILabel continueButtonLabel;
    public UILabel quitButtonLabel;

    public GameObject phoenixSpawn;
    #endregion
}
