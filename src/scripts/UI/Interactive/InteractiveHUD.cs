/*
 * Fades the in-game HUD's NGUI widgets as one group. TryInit caches every UIWidget under this
 * object, the widgets under the pause button and the dialogue box, and the Railrider instance.
 * SetHUDAlpha then writes one alpha to the cached widgets but keeps dialogue widgets, and pause
 * widgets during credits, fully opaque. _hudAlpha remembers the last applied value so that
 * repeated calls are skipped, and ResetHUDAlphaVar pushes it out of range to force the next call
 * through. Level start makes the HUD opaque again, and LateUpdate keeps the pause widgets opaque
 * during credits.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

[AddComponentMenu("! Rail Rider/Interaction Panels/HUD Panel")]
public class InteractiveHUD : InteractivePanel_BaseShareButton {
    #region Panels
    public Railrider railrider;

    public UIPanel recoveryPanel;
    public UIPanel dialoguePanel;
    public UIPanel mapPanel;

    public UIPanel bottomLeftPanel;
    public UIPanel topPanel;
    public UIPanel topLeftPanel;
    public UIPanel topRightPanel;

    public GameObject centerAnchor;
    #endregion

    #region Object Refs
    public GameObject hudGaiaHealthBar;

    public GameObject hudHealthBar;
    public GameObject hudColossusArmorBar;
    public GameObject hudArmorBar;

    public GameObject[] hudHealthBarEmpty;
    public GameObject[] hudArmorBarEmpty;
    public GameObject[] hudHealthBarFill;
    public GameObject[] hudArmorBarFill;
    public GameObject[] hudGaiaEmpty;
    public GameObject[] hudGaiaFill;
    public GameObject[] hudColossusEmpty;
    public GameObject[] hudColossusFill;

    public GameObject hudMeterCount;
    public GameObject hudPointCount;

    public GameObject hudCoinCount;
    public GameObject hudOrbCount;
    public GameObject hudMultiplier;
    public GameObject hudMaxMultiplier;

    public GameObject hudMaxMultiplierShadow;

    public GameObject hudPauseButton;

    public GameObject hudCloudMapSection;
    public GameObject hudCaveMapSection;
    public GameObject hudCityMapSection;
    public GameObject hudCoreMapSection;
    public GameObject hudPlayerLocation;
    public GameObject hudMap;

    public GameObject hudRecoveryBarLeft;
    public GameObject hudRecoveryBarMiddle;
    public GameObject hudRecoveryBarRight;

    public GameObject hudMissionMessage;
    public GameObject hudMissionIconBkg;
    public GameObject hudMissionObjectiveLabel;
    public GameObject hudMissionStatusLabel;

    public GameObject hudWeaponButton;
    public GameObject hudWeaponTimer;
    public GameObject hudWeaponTimerIcon;

    public GameObject hudDialogueBox;
    public GameObject hudCommanderText;
    public GameObject hudCommanderIcon;

    public GameObject hudTimerSlot1;    // Top, furthest left timer slot
    public GameObject hudTimerSlot2;    // Next best slot for timers


    // Labels for the multiplier bonuses 
    public UILabel coinMultLabel;
    public UILabel orbMultLabel;

    public GameObject hudHealthIcon;
    public GameObject hudBeginSuitIcon;
    public Transform[] scoreFlierRefs;

    #endregion

    #region _variables
    
    /// <summary>
    /// Every UIWidget under this HUD, including inactive ones, as collected by TryInit; SetHUDAlpha
    /// walks this list.
    /// </summary>
    List<UIWidget> _uiWidgets = new List<UIWidget>();
    Dictionary<UIWidget, float> _pauseWidgets = new Dictionary<UIWidget, float>();
    Dictionary<UIWidget, float> _dialogueWidgets = new Dictionary<UIWidget, float>();
    List<UIPanelAlpha> _uiPanelAlphas = new List<UIPanelAlpha>();

    /// <summary>
    /// 1.1 lies outside the 0 to 1 alpha range, so the first SetHUDAlpha call never matches it and
    /// always applies.
    /// </summary>
    private float _hudAlpha = 1.1f;
    private bool _hudIsStatic = false;
    #endregion

    #region Properties
    public List<UIWidget> uiWidgets { get { return _uiWidgets; } }

    public float hudAlpha { get { return _hudAlpha; } }
    public bool hudIsStatic { get { return _hudIsStatic; } }
    #endregion

    protected override void Start()
    {
        base.Start();

        // The level-start event is static, so OnDestroy removes this handler to stop a destroyed
        // HUD from being called.
        Railrider.onStartLevelEvent += onStartLevelEvent;

        TryInit(false);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // TryInit(false) runs on Start and on every enable; each cache is rebuilt only while it is
        // empty, so repeated calls cost little.
        TryInit(false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        Railrider.onStartLevelEvent -= onStartLevelEvent;

        // Restores the atlas material held by Railrider to opaque white, so it does not keep a
        // faded alpha after this HUD is destroyed.
        if( null != railrider && null != railrider.hudAtlasMaterial )
            railrider.hudAtlasMaterial.SetColor( "_Color", Color.white );
    }

    protected override void onPostScreenshotShareScreenEvent()
    {
        base.onPostScreenshotShareScreenEvent();

        // The pause button is hidden while a screenshot is shared, and the flag records that it
        // must be shown again when the share screen closes.
        if( gameObject.active && null != hudPauseButton )
        {
            hudPauseButton.gameObject.DeactivateRecursively();
            _shouldActivateOnClosedShareScreenEvent = true;
        }
    }

    protected override void onClosedShareScreenEvent()
    {
        base.onClosedShareScreenEvent();

        if( _shouldActivateOnClosedShareScreenEvent && null != hudPauseButton )
        {
            hudPauseButton.gameObject.ActivateRecursively();
        }
    }

    // When StartLevel occurs, don't tween everything back onscreen
    // cuz we were already onscreen.
    void onStartLevelEvent()
    {
        // Resetting first matters: if _hudAlpha is already 1.0, SetHUDAlpha(1.0) would return at
        // once, but set to 1.1 it rewrites the material and every widget.
        ResetHUDAlphaVar();
        SetHUDAlpha( 1.0f );
    }

    public void SetPanelsAsStatic( bool bStatic )
    {
    }

    /// <summary>
    /// With shouldForceIt true, every cache is rebuilt and the HUD is made opaque; with false, each
    /// part is built only when it is still empty or unset.
    /// </summary>
    public void TryInit( bool shouldForceIt )
    {
        // Cache list of UIWidgets used.
        if( uiWidgets.Count <= 0 || shouldForceIt )
        {
            uiWidgets.Clear();

            // Passing true includes inactive children, so widgets that are hidden now still get
            // faded once they appear.
            UIWidget[] widgets = GetComponentsInChildren<UIWidget>( true );
            if( null != widgets && widgets.Length > 0 )
                uiWidgets.AddRange( widgets );
        }

        if( ( _pauseWidgets.Count < 1 && null != hudPauseButton ) || shouldForceIt )
        {
            _pauseWidgets.Clear();
            UIWidget[] pauseWidgets = hudPauseButton.GetComponentsInChildren<UIWidget>( true );
            if( null != pauseWidgets && pauseWidgets.Length > 0 )
                foreach( UIWidget pWidget in pauseWidgets )
                    _pauseWidgets.Add( pWidget, 1.0f );
        }

        if( ( _dialogueWidgets.Count < 1 && null != hudDialogueBox ) || shouldForceIt )
        {
            _dialogueWidgets.Clear();
            UIWidget[] dialWidgets = hudDialogueBox.GetComponentsInChildren<UIWidget>( true );
            if( null != dialWidgets && dialWidgets.Length > 0 )
                foreach( UIWidget dWidget in dialWidgets )
                    _dialogueWidgets.Add( dWidget, 1.0f );
        }

        if( null == railrider || shouldForceIt )
        {
            railrider = Railrider.Instance;
            ResetHUDAlphaVar();
            SetHUDAlpha( 1.0f );
        }
    }

    public void ResetHUDAlphaVar()
    {
        _hudAlpha = 1.1f;
    }

    public void SetHUDAlpha( float alpha )
    {
        // Example: after SetHUDAlpha(0.5), another call with 0.5 returns here without changing
        // anything, while 0.6 goes on to update the material and widgets.
        if( Mathf.Approximately( _hudAlpha, alpha ) )
            return;

        _hudAlpha = alpha;

        // Special fix to show fire ammo if weapon is fire
        Color hudColor;
        if( null != railrider && null != railrider.input && null != railrider.hudAtlasMaterial )
        {
            hudColor = Color.white;
            // While the input is charged outside the credits, only the atlas material's alpha
            // changes and the widgets keep their last alpha. _hudAlpha has already been updated,
            // so a repeat of the same value is still skipped.
            if( railrider.input.wasCharged &&
                !railrider.isInCredits )
            {
                hudColor.a = alpha;
                railrider.hudAtlasMaterial.SetColor( "_Color", hudColor );
                // Correct to this alpha.
                return;
            }
            else
                railrider.hudAtlasMaterial.SetColor( "_Color", hudColor );
        }

        foreach( UIWidget widget in uiWidgets )
        {
            // Root-level widgets, dialogue widgets and, during credits, pause widgets are forced
            // to alpha 1; all other widgets take the requested alpha, and only the alpha channel
            // of each color changes.
            if( null == widget || null == widget.transform || null == widget.transform.parent ||
                _dialogueWidgets.ContainsKey(widget) ||
                ( null != railrider && railrider.isInCredits && _pauseWidgets.ContainsKey( widget ) ) )// override for dialogue       
            {
                hudColor = widget.color;
                hudColor.a = 1.0f;
                widget.color = hudColor;
            }
            else
            {
                hudColor = widget.color;
                hudColor.a = alpha;
                widget.color = hudColor;
            }
        }
    }

    void LateUpdate()
    {
        // LateUpdate runs after every Update, so during credits it restores the pause widgets to
        // full alpha over any fade applied earlier in the frame; it requires Railrider.Instance to
        // exist.
        if( Railrider.Instance.isInCredits )
        {
            // special case to fix pauseButton 
            // because its widget is within dialogue.
            foreach( var pbw in _pauseWidgets )
            {
                var pause = pbw.Key;
                var c = pause.color;
                c.a = 1.0f;
                pause.color = c;
            }
        }
    }
}
