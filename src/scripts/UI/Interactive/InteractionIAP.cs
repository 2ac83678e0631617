/*
 * Holds inspector references for the in-app purchase panel's back, tab and buy buttons, count
 * labels, tab highlights and item lists. It also switches the anchored UI camera between
 * orthographic and perspective as the panel is enabled and disabled.
 */
using UnityEngine;

[AddComponentMenu("! Rail Rider/Interaction Panels/IAP Panel")]
public class InteractionIAP : MonoBehaviour {
    // Buttons and things on IAP panel.
    // For Disabling and Enabling ALL the interactions if need be.

    #region Set these objects raw references
    //Back Button
    public GameObject backButton;

    //Tab Buttons
    public GameObject coinsTabButton;
    public GameObject orbsTabButton;
    public GameObject gadgetsTabButton;

    public UILabel coinsCountLabel;
    public UILabel orbsCountLabel;


    
    //Tab Selects
    public GameObject coinTabSelect;
    
    //Item Panels
    public GameObject coinClippingPanel;
    public GameObject coinList;
    
    public GameObject orbTabSelect;
    
    public GameObject orbClippingPanel;
    public GameObject orbList;


    public GameObject gadgetTabSelect;

    public GameObject gadgetsClippingPanel;
    public GameObject gadgetList;


    //Buy buttons.
    public GameObject orbsButton;
    public GameObject coinsButton;
    #endregion

    #region Variables

    public Railrider railrider;

    #endregion

    void OnEnable()
    {
        UIAnchor anchor = GetComponent<UIAnchor>();
        if( anchor )
        {
            // While the panel is on, the anchor's camera renders orthographically with size 1;
            // this requires the UIAnchor to have a uiCamera assigned.
            anchor.uiCamera.orthographic = true;
            anchor.uiCamera.orthographicSize = 1.0f;
        }
    }

    void OnDisable()
    {
        UIAnchor anchor = GetComponent<UIAnchor>();
        if( anchor )
        {
            // Disabling switches the camera back to perspective, and the size is set to 1 again.
            anchor.uiCamera.orthographic = false;
            anchor.uiCamera.orthographicSize = 1.0f;
        }
    }
}
