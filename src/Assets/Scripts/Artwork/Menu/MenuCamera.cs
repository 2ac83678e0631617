/*
 * Moves the menu camera between anchor transforms for the menu, shop, options, mission and viper
 * room screens, and swaps character models on whichever screens are active. On Awake it registers
 * itself with the RailriderCamera object, if one is found, and jumps to the menu or shop-equip
 * pose according to the state of Railrider.Instance. Each Set...Transform method copies an
 * anchor's position and rotation onto this object. SetCharacterModel switches each active screen
 * between its standard and heavy model.
 */
using UnityEngine;

public class MenuCamera : MonoBehaviour
{
    // -------------------------------------------------------------------------
    // Public Members
    // -------------------------------------------------------------------------
    
    public Transform menuTransform;
    /// <summary>
    /// Alias for shopEquipTransform; there is no separate shop anchor.
    /// </summary>
    public Transform shopTransform { get { return shopEquipTransform; } }
    public Transform shopUpgradeTransform;
    public Transform shopEquipTransform;
    public Transform optionsTransform;
    public Transform missionTransform;
    public Transform viperRoomTransform;
    public GameObject mainMenuModel;
    public GameObject mainMenuHelmetModel;
    public GameObject upgradesModel;
    public GameObject missionModel;
    public GameObject optionsModel;
    
    /// <summary>
    /// Models shown in place of the standard ones when the material index is 7; each of these may
    /// be left unassigned.
    /// </summary>
    public GameObject mainMenuHeavyModel;
    public GameObject upgradesHeavyModel;
    public GameObject missionHeavyModel;
    public GameObject optionsHeavyModel;
    
    // -------------------------------------------------------------------------
    // Mono Methods
    // -------------------------------------------------------------------------
    
    private void Awake()
    {
        GameObject railriderCameraObject = GameObject.Find("RailriderCamera");
        // Without a RailriderCamera object nothing is registered and the camera keeps its scene
        // pose.
        if (railriderCameraObject)
        {
            RailriderCamera railriderCamera = railriderCameraObject.GetComponent<RailriderCamera>();
            railriderCamera.menuCam = this;

            Railrider railrider = Railrider.Instance;
            // The menu check wins if both states are set; if neither is, the camera keeps its
            // scene pose.
            if (railrider.isInMenu)
            {
                this.SetMenuTransform();
            }
            else if (railrider.isInShop)
            {
                this.SetShopEquipTransform();
            }
        }
    }
    
    private void OnLevelWasLoaded()
    {
    }

    private void Update()
    {
    }
    
    /// <summary>
    /// Each Set...Transform method sets position and rotation in one step with no blending, and
    /// does nothing if its anchor is unassigned.
    /// </summary>
    public void SetMenuTransform()
    {
        if (null == this.menuTransform)
        {
            return;
        }

        this.gameObject.transform.position = this.menuTransform.position;
        this.gameObject.transform.rotation = this.menuTransform.rotation;
    }
    
    /// <summary>
    /// Same as SetShopEquipTransform.
    /// </summary>
    public void SetShopTransform() 
    {
        this.SetShopEquipTransform();
    } 
    
    public void SetShopEquipTransform()
    {
        if (null == this.shopEquipTransform) {

            return;
        }

        this.gameObject.transform.position = this.shopEquipTransform.position;
        this.gameObject.transform.rotation = this.shopEquipTransform.rotation;
    }
    
    public void SetShopUpgradeTransform()
    {
        if (null == this.shopUpgradeTransform) {

            return;
        }

        this.gameObject.transform.position = this.shopUpgradeTransform.position;
        this.gameObject.transform.rotation = this.shopUpgradeTransform.rotation;
    }
    
    public void SetOptionsTransform()
    {
        if (null == this.optionsTransform) {

            return;
        }

        this.gameObject.transform.position = this.optionsTransform.position;
        this.gameObject.transform.rotation = this.optionsTransform.rotation;
    }
    
    public void SetMissionTransform()
    {
        if (null == this.missionTransform) {

            return;
        }

        this.gameObject.transform.position = this.missionTransform.position;
        this.gameObject.transform.rotation = this.missionTransform.rotation;
    }
    
    public void SetViperRoomTransform()
    {
        if (null == this.viperRoomTransform) {

            return;
        }

        this.gameObject.transform.position = this.viperRoomTransform.position;
        this.gameObject.transform.rotation = this.viperRoomTransform.rotation;
    }
    
    /// <summary>
    /// When preview is true the given index picks the model; otherwise the index from
    /// railrider.modComp is used and newMaterialIndex is ignored. Each screen is handled only while
    /// its anchor object is active, so one call can update several screens. The anchors and
    /// standard models must be assigned, but the heavy models are optional.
    /// </summary>
    public void SetCharacterModel(int newMaterialIndex, bool preview)
    {
        Railrider railrider = Railrider.Instance;
        int curMatIndex = preview ? newMaterialIndex : railrider.modComp.materialIndex;

        // Main menu
        if (menuTransform.gameObject.active == true)
        {
            if (curMatIndex == 7)
            {
                // Here the heavy model object itself is toggled, while the other screens toggle
                // the heavy model's parent.
                mainMenuModel.transform.parent.gameObject.DeactivateRecursively();
                if (mainMenuHeavyModel != null)
                {
                    mainMenuHeavyModel.transform.gameObject.ActivateRecursively();
                }
            }
            else
            {
                if (mainMenuHeavyModel != null)
                {
                    mainMenuHeavyModel.transform.gameObject.DeactivateRecursively();
                }
                // ActivateRecursively also activates every child, so parts disabled inside that
                // hierarchy are switched on too.
                mainMenuModel.transform.parent.gameObject.ActivateRecursively();
            }
        }

        // Upgrade screen
        if (shopEquipTransform.gameObject.active == true)
        {
            // Example: previewing index 7 hides the parent of upgradesModel and shows the parent
            // of upgradesHeavyModel; previewing 3 reverses that.
            if (curMatIndex == 7)
            {
                upgradesModel.transform.parent.gameObject.DeactivateRecursively();
                if (upgradesHeavyModel != null)
                {
                    upgradesHeavyModel.transform.parent.gameObject.ActivateRecursively();
                }
            }
            else
            {
                if (upgradesHeavyModel != null)
                {
                    upgradesHeavyModel.transform.parent.gameObject.DeactivateRecursively();
                }
                upgradesModel.transform.parent.gameObject.ActivateRecursively();
            }
        }

        // Options screen
        if (optionsTransform.gameObject.active == true)
        {
            if (curMatIndex == 7)
            {
                optionsModel.transform.parent.gameObject.DeactivateRecursively();
                if (optionsHeavyModel != null)
                {
                    optionsHeavyModel.transform.parent.gameObject.ActivateRecursively();
                }
            }
            else
            {
                if (optionsHeavyModel != null)
                {
                    optionsHeavyModel.transform.parent.gameObject.DeactivateRecursively();
                }
                optionsModel.transform.parent.gameObject.ActivateRecursively();
            }
        }

        // Mission screen
        if (missionTransform.gameObject.active == true)
        {
            if (curMatIndex == 7)
            {                
                missionModel.transform.parent.gameObject.DeactivateRecursively();
                if (missionHeavyModel != null)
                {
                    missionHeavyModel.transform.parent.gameObject.ActivateRecursively();
                }
            }
            else
            {
                if (missionHeavyModel != null)
                {
                    missionHeavyModel.transform.parent.gameObject.DeactivateRecursively();
                }
                missionModel.transform.parent.gameObject.ActivateRecursively();
            }
        }
    }
}
