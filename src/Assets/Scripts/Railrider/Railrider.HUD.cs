/*
 * Drives the in-game HUD on two layers at once: immediate-mode drawing done from Draw with GUISkin
 * styles and Rects laid out in native-resolution pixels, and NGUI prefab objects (HUD, pause, game
 * over) whose widgets are looked up once and then updated each frame. Awake reads saved flags.
 * Init caches the Railrider singleton, fills the style references and computes every Rect, so it
 * must run before Draw. OnLevelStarted then calls Setup, which grabs the ability objects, before
 * Load, which builds the bars and hooks the button handlers. Update refreshes labels, the map
 * marker, the stun flip-out, the recovery bar, health regen and the ability timers from the shared
 * _rr state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Public fields are filled in the Inspector. Most methods read _rr, hudElements and the prefab
/// references without null checks, so Init and GetHudObjects must have succeeded before those
/// methods run.
/// </summary>
public class RailriderHUD : MonoBehaviour
{
    public GUISkin hudSkin;

    public GUISkin iconSkin;

    /// <summary>
    /// Cached in Init and also written back as _rr.hudComp, so other components reach this HUD
    /// through the singleton. Nearly every method dereferences it directly.
    /// </summary>
    Railrider _rr;

    /// <summary>
    /// Sound prefabs spawned by the SpawnSound* methods at the player's alignment transform. A null
    /// entry makes the matching method return without playing anything.
    /// </summary>
    public GameObject soundOnMenuBack;
    public GameObject soundOnMenuPause;
    public GameObject soundOnMenuScroll;
    public GameObject soundOnMenuSelect;
    public GameObject soundOnShopPurchase;
    public GameObject soundOnShopScroll;
    public GameObject soundOnShopSelect;
    public GameObject soundOnShopUpgrade;

    #region Colors
	public Color hudBgColor;
	public Color healthBarColor;
    public Color armorBarColor;
    public Color recoveryBarColor;

    public Color currencyCoinsColor;
    public Color currencyHealthColor;
    public Color currencyArmorColor;
    public Color currencyPowerColor;

    public Color multiplierColor;
    public Color boostMultiplierColor;
    public Color missMultiplierColor;

    public Color currentMultTextColor;

    public Color gaiaHealthColor;

    Color[] oldBarColors;
    /// <summary>
    /// Faded copy of hudBgColor. DrawDpadStick scales it by the power-up fraction, FlipOutHUD
    /// jitters its alpha, and Update lerps the alpha back to 1 once the stun ends. Its alpha is
    /// what gets pushed to hudElements.SetHUDAlpha.
    /// </summary>
    Color currentHudBgColor;
	Color currentIconColor;

    GUIStyleState currencyLabelStyle;

    GUIStyleState scoreLabelStyle;
    /// <summary>
    /// Defaults only. Init overwrites both radii with half the scaled texture height of the stick
    /// base and thumb styles, and DrawDpadStick sizes its boxes as twice these radii.
    /// </summary>
    float _stickBaseRadius = 100.0f;
    float _stickThumbRadius = 100.0f;
    #endregion

    public Material matWeaponTimer;
    public Texture2D weaponTimerMask;


	/// <summary>
	/// Degrees per second for the two rotary dpad rings, multiplied by the power-up fraction, so
	/// the rings stand still at zero charge.
	/// </summary>
	float fRotSpeed = 250.0f;
    /// <summary>
    /// Seconds DrawCycleComplete keeps the cycle summary up before it clears bCycleComplete and the
    /// completed-mission list.
    /// </summary>
    float fCycleCompleteTime = 10.0f;
    /// <summary>
    /// Timer starts equal to the display time, so no mission message slides in at startup.
    /// SetLatestMissionMsg sets it to 0, and Update then slides the message in for 4 seconds before
    /// sliding it back out.
    /// </summary>
    float missionMsgDisplayTimer = 4.0f;
    float missionMsgDisplayTime = 4.0f;
    /// <summary>
    /// Horizontal HUD offset factor where 1 is the resting position. FlipOutHUD pulls it toward a
    /// random stunnedOffset value and Update lerps it back to 1 after the stun.
    /// </summary>
    float fOffsetX = 1.0f;
    float fPauseOffsetX = 1.0f;
    /// <summary>
    /// Bounds for the pulsing map marker. Update adds min to a PingPong over (max - min), so the
    /// scale sweeps 0.75 to 1.25 and back once per second.
    /// </summary>
    float maxPointScale = 1.25f;
    float minPointScale = 0.75f;    
    /// <summary>
    /// Marker scale captured in GetHudObjects. The pulse multiplies this stored value rather than
    /// the current scale, so the scaling never compounds across frames.
    /// </summary>
    Vector3 origPlayerLocScale = Vector3.zero;

    bool _displayedDailyBonus = false;
    /// <summary>
    /// The setter persists the flag immediately as 1 or 0 under the same key Awake reads, so
    /// assigning it is enough to save it.
    /// </summary>
    public bool displayedDailyBonus
    {
        get
        {
            return _displayedDailyBonus;
        }
        set
        {
            _displayedDailyBonus = value;
            FastPlayerPrefs.SetInt("displayedDailyBonus", _displayedDailyBonus ? 1 : 0);
        }
    }

    public float stickBaseRadius
    {
        get { return _stickBaseRadius; }
    }
    public float stickThumbRadius
    {
        get { return _stickThumbRadius; }
    }
    /// <summary>
    /// Exposes the cycle-summary flag that SetCycleDisplay sets and DrawCycleComplete clears after
    /// fCycleCompleteTime.
    /// </summary>
    public bool bIsCycleComplete
    {
        get { return bCycleComplete; }
    }

    GUIStyleState multLabelStyle;
    GUIStyleState meterLabelStyle;
    GUIStyleState missionLabelStyle;
    GUIStyleState currencyCountLabelStyle;
    bool displayingBonusMsg;

    #region HUD Rect Defines
    /// <summary>
    /// Every Rect in these regions is in native-resolution pixels. Init sets positions as fractions
    /// of nativeRes and sizes as texture size times resFactor and resFactorY.
    /// </summary>
    Rect hudTopBg; 				// Placement of HUD Background.
    Rect hudBottomBg; 			// Placement of HUD Background.
    Rect hudPauseButton;		// Placement of HUD Button.
    Rect hudCurrency;			// Placement of HUD currency.
    Rect hudPerkBg;				// Placement of Perk BG.
    Rect hudDialogueBox;		// Placement of dialogue.
    Rect hudCycleComplete;		// Placement of Cycle Complete Window
    Rect hudCycleCompleteLabel;
    Rect hudMissionBg;			// Placement of the mission bg
    Rect hudDpadBase;			// Placement of Dpad.
    Rect hudDpadThumb;			// Placement of Dpad.

    Rect hudPauseBg;    		// Placement of Pause BG
    Rect hudPauseLabel; 		// Placement of Pause Label
    Rect hudPauseMissionBg; 	// Placement of Pause Mission BG
    Rect hudResumeButton;		// Placement of Resume
    Rect hudMusicMute;  		// Placement of Music Mute
    Rect hudSfxMute;    		// Placement of SFX Mute
    Rect hudQuitButton; 		// Placement of Quit

    Rect hudMissionObjSlot; 	// Placement of Mission Slot
    Rect hudMissionDescription; // Placement of Mission Text
    Rect hudQuitBg; 			// Placement of Quit
    Rect hudYesBtn; 			// Placement of Yes
    Rect hudNoBtn;      		// Placement of No


    // For proper placement of actual button zones.
    Rect hudYesActual; 			// Placement of the actual YES button
    Rect hudNoActual;  			// Placement of the actual NO button

    Rect hudCurrencyCoin; 		// Placement of the coins icon
    Rect hudCurrencyPower; 		// Placement of the power icons
    Rect hudCoinLabel; 			// Placement of the coins text box
    Rect hudPowerLabel; 		// Placement of the power texts

    // HUD Dpad effect variables
    Rect hudDpadFill01;			// Rect of new stick part
    Rect hudDpadFill02;			// Rect of new stick part
    Rect hudDpadFill03;			// Rect of new stick part
    Rect hudDpadFill04;			// Rect of new stick part
    Rect hudDpadRotary01;		// Rect of rotary part

    Rect hudDpadRotary02;		// Rect of rotary part
    /// <summary>
    /// Running angles for the two rotary dpad layers. DrawDpadStick adds to the first and subtracts
    /// from the second, so the layers spin in opposite directions.
    /// </summary>
    float fAngle01;				// angle for rotary dpad parts
    float fAngle02;				// angle for rotary dpad parts

    #endregion

    #region Health Bar Rect Defines
    Rect coinFill;
    Rect healthFill;
    Rect armorFill;
    Rect powerFill;
    Rect coinLabel;
    Rect healthLabel;
    Rect armorLabel;
    Rect powerLabel;

    Rect hudMeterLabel; 					// Placement of the distance hud label
    Rect hudScoreLabel; 					// Placement of the score hud label
    Rect hudMultLabel; 						// Placement of the multiplier hud label
    Rect hudCurrencyLabel; 					// Placement of the currency count hud label

    Rect hudObjectiveMsg; 					// Placement of miss obj label
    Rect hudChargeLabel01; 					// Placement of the leftmost charge cell label.
    Rect hudChargeLabel02; 					// Placement of the middle charge cell label.
    Rect hudChargeLabel03; 					// Placement of the rightmost charge cell label.

    Rect hudObjectiveIcon; 					// Placement of mission icon
    Rect hudObjectiveSlot;

    string rewardAmount;
    int rewardType;
    string missionObjective;

    Rect hudMissionLabelRev;

    // Offset distances for armor bar position.
    float armorOffset;

    #endregion

    #region Recovery Bar Rect Defines

    Rect hudRecoveryBg;						// Placement of the Recovery Bar
    Rect hudRecoveryCenterFill;				// Placement of the Recovery Bar
    Rect hudRecoveryFill01;					// Placement of the Recovery Bar
    Rect hudRecoveryFill02;					// Placement of the Recovery Bar
    Rect hudRecoveryEmpty; 					// Placement of the Recovery Bar - Empty
    Rect hudRecoveryFull; 					// Placement of the Recovery Bar - Full
    Rect hudRecoveryEmptyGroup; 			// Placement of the Recovery Bar - Empty (Group)
    Rect hudRecoveryActiveGroup; 			// Placement of the Recovery Bar - On (Group)
    Rect hudRecoveryFillGroup; 				// Placement of the Recovery Bar - On (Group)
    Rect hudRecoveryTextBg; 				// Placement of the Slider
    Rect hudRecoverySlider; 				// Placement of the Slider
    float sliderBgMid; 						// Midpoint location of the slider

    #endregion

    /// <summary>
    /// Last recovery-bar count that UpdateRecoveryBarCount acted on. Equal counts skip the work
    /// unless the caller passes ignoreLastCount.
    /// </summary>
    int _lastRecoveryBarCount = 0;

    #region Misc Hud Elements
    Rect reticle; 							// For Orb Reticle
    /// <summary>
    /// Copied from camComp.nativeResolution in Init. All immediate-mode Rects live in this space,
    /// and mouse and world positions are converted into it before hit tests and drawing.
    /// </summary>
    Vector2 nativeRes; 						// For supporting differing resolutions.
    bool bHealthActive; 					// For use if we have a health ability.

    bool bArmorActive; 						// For use if we have an armor ability.
    Ability_Health healthAbility;  			// For use if we have a health ability.

    Ability_Armor armorAbility;    			// For use if we have an armor ability.

    Ability_Gaia gaiaAbility;				// For use if we have an gaia ability.

    Ability_Colossus colossusAbility;		// For use if we have an armor ability.

    bool bCycleComplete;
    float fCycleCompleteTimer;

    /// <summary>
    /// Set in Init. _resFactor is native width over 960, or over 1920 in HD, so a 960-wide non-HD
    /// screen gives 1.0. _resFactorY simplifies to 480 / (640 × sizeFactor): 0.75 without HD and
    /// 0.375 with it, whatever the native height, except that a native height of 0 yields 0/0.
    /// </summary>
    float _resFactor;
    float _resFactorY;

    public float resFactor
    {
        get { return _resFactor; }
    }
    public float resFactorY
    {
        get { return _resFactorY; }
    }
    #endregion

    #region New Interactive HUD Variables
    public float shadowOffset;
    #endregion

    #region Cycle Display Defines
    /// <summary>
    /// Snapshot of the cycle statistics. SetCycleDisplay copies the live values here before
    /// resetting _rr.cycleStats, so DrawCycleComplete still shows the finished cycle's numbers.
    /// </summary>
    CycleStatTracker cycleStatsDisplay;

    Rect cyclePoints;
    Rect cyclePointsLabel;
    Rect cycleCountLabel;
    Rect cycleCount;
    Rect cycleTotalPoints;
    Rect cycleTotalPointsLabel;
    Rect cycleTotalDistance;
    Rect cycleTotalDistanceLabel;
    Rect cyclePickupsLabel;

    Rect cycleCoinIcon;
    Rect cycleOrbIcon;
    Rect cycleObjSlot1;
    Rect cycleObjSlot2;
    Rect cycleObjSlot3;

    Rect cycleFrameTopLeft;
    Rect cycleFrameTopRight;
    Rect cycleFrameBottomLeft;
    Rect cycleFrameBottomRight;
    Rect cycleFrameDivider1;
    Rect cycleFrameDivider2;
    Rect cycleFrameDivider3;
    Rect cycleFrameDivider4;

    Rect cycleMissionDescription1;
    Rect cycleMissionDescription2;
    Rect cycleMissionDescription3;
    #endregion

    // For displaying gameover stats.
    float fDisplayGameOverTimer;
    float fDisplayGameOverTime = 3.0f;
    Rect gameOverBg;
    Rect gameOverLabel;
    Rect scrollStatsView;
    Vector2 gameOverStatScroll = Vector2.zero;
    Rect statListItem;
    Rect statLabel;

    Rect restartButton,
         upgradesButton,
         mainMenuButton,
         gcButton,
         gcIcon,
         gcActualButton,
         fbButton,
         fbIcon,
         fbActualButton;

    #region Map GUI Defines
    Rect mapKeyGroup;
    Rect mapBaseRect;
    Rect mapRingCaveRect;
    Rect mapRingCityRect;
    Rect mapRingCloudsRect;
    Rect mapRingCoreRect;
    Rect characterPointRect;
    #endregion

    #region Mission Icons
    Rect hudMissionIcon;
    Rect pauseMissionIcon;

    // For Weapons
    Rect hudWeaponButton;
    Rect hudWeaponIcon;

    // For Missions
    string missionIcon1;
    string missionIcon2;
    string missionIcon3;
    #endregion

    public GUIStyle transBg;
    /// <summary>
    /// Set by TappedQuit. While true, Draw paints the quit dialog on top of everything else, and
    /// the Yes or No choice clears it.
    /// </summary>
    bool quitConfirm = false;

    Rect pauseScreenObj01Rev;
    Rect pauseScreenObj02Rev;
    Rect pauseScreenObj03Rev;
    Rect pauseMissionLabel;
    Rect missionRewardIcon;
    Rect missionRewardLabel;

    /// <summary>
    /// Set each frame by FlipOutHUD while stunned. After the stun, Update keeps easing the offset
    /// and alpha back while this stays true, then clears it once both pass 0.95.
    /// </summary>
    bool bHudFlipOut = false;
    /// <summary>
    /// Random 0 to 1 targets for fOffsetX, one per third of the stun time. They are re-rolled each
    /// time the HUD finishes recovering, so successive stuns shake differently.
    /// </summary>
    float stunnedOffset1;
    float stunnedOffset2;
    float stunnedOffset3;

    float alphaPerkSlot1;
    float alphaPerkSlot2;
    float alphaPerkSlot3;

    public Rect tutorialUpgradesButton;

    #region Custom GUIStyles
    GUIStyle gsHudDpad;
    GUIStyle gsHudDpadBase;
    GUIStyle gsHudDpadFill01;
    GUIStyle gsHudDpadFill02;
    GUIStyle gsHudDpadFill03;
    GUIStyle gsHudDpadFill04;
    GUIStyle gsHudDpadSpin01;
    GUIStyle gsHudDpadSpin02;

    GUIStyle gsHudPause;
    GUIStyle gsHudMeterLabel;
    GUIStyle gsHudScoreLabel;
    GUIStyle gsHudCurrencyLabel;
    GUIStyle gsHudObjectiveLabel;
    GUIStyle gsHudMultLabel;
    GUIStyle gsHudCurrencyCountLabel;
    GUIStyle gsHudStatsLabel;

    GUIStyle gsHudReticle;
    GUIStyle gsHudCoinLabel;
    GUIStyle gsHudPowerLabel;

    GUIStyle gsHudGoLabel;
    GUIStyle gsHudGoStatBg;
    GUIStyle gsHudButton;
    GUIStyle gsHudGcFbButton;
    GUIStyle gsHudGcIcon;
    GUIStyle gsHudFbIcon;
    GUIStyle gsHudGoStats;

    GUIStyle gsHudPauseLabel;
    GUIStyle gsHudPauseMissionBg;
    GUIStyle gsHudButtonOn;

    GUIStyle gsHudQuitBg;
    GUIStyle gsHudQuitButton;

    GUIStyle gsHudRecoverySliderBg;
    GUIStyle gsHudRecoverySlider;

    GUIStyle gsHudMissionLabelRev;

    GUIStyle gsHudCycleLabel;
    GUIStyle gsHudCycleFrameBottomLeft;
    GUIStyle gsHudCycleFrameBottomRight;
    GUIStyle gsHudCycleFrameDivider;
    GUIStyle gsHudCycleFrameTopLeft;
    GUIStyle gsHudCycleFrameTopRight;
    GUIStyle gsHudCycleCategoryLabel;
    GUIStyle gsHudCycleValueLabel;
    GUIStyle gsHudCycleCountLabel;

    GUIStyle gsHudObjectiveBg;

    GUIStyle gsHudCurrencyCoin;
    GUIStyle gsHudCurrencyPower;
    #endregion

    /// <summary>
    /// Length of the missile recharge phase shown on the weapon timer. OnEjectWeapon sets it from
    /// the weapon's rechargeTime, and UpdateTimers puts it back to 1 when the recharge completes.
    /// </summary>
    float fMaxMissileRechargeTime = 1.0f;
    float fMissileRechargeTimer = 0.0f;

    #region New Interactive HUD Support
    /// <summary>
    /// InteractiveHUD component on hudPrefab, fetched only in GetHudObjects. Load uses a null value
    /// here as its cue to fetch all HUD widgets.
    /// </summary>
    InteractiveHUD _hudElements;
    public InteractiveHUD hudElements
    {
        get { return _hudElements; }
    }

    // multiplier label
    private UILabel hudMultiplierLabel;
    private UILabel hudMaxMultiplierLabel;
    private UILabel hudMaxMultiplierShadowLabel;

    // counter labels
    private UILabel hudCoinsLabel;
    private UILabel hudOrbsLabel;
    private UILabel hudPointsLabel;
    private UILabel hudMeterCountLabel;

    // ability bar lists
    private GameObject[] hudHealthBarEmpty;
    private GameObject[] hudArmorBarEmpty;
    private GameObject[] hudHealthBarFill;
    private GameObject[] hudArmorBarFill;
    private GameObject[] hudGaiaBarEmpty;
    private GameObject[] hudGaiaBarFill;
    private GameObject[] hudColossusBarEmpty;
    private GameObject[] hudColossusBarFill;

    // map symbols
    private GameObject[] hudMapSections;
    private GameObject hudPlayerLocation;

    // recovery bar sliders
    private GameObject hudRecoveryLeft;
    private GameObject hudRecoveryMiddle;
    private GameObject hudRecoveryRight;
    private UISlider recoveryLeftSlider;
    private UISlider recoveryMiddleSlider;
    private UISlider recoveryRightSlider;
    /// <summary>
    /// The bonus thumb lives under the left recovery bar. It is attached to the left slider only
    /// once the slider reaches 0.2, and origRecoveryThumbPos restores its place when the bar
    /// resets.
    /// </summary>
    private BonusThumb recoveryLeftThumb;
    private Vector3 origRecoveryThumbPos;

    // mission message
    private float origMissionMsgPos;
    private GameObject hudMissionMsgObj;
    private UILabel hudMissionStatusLabel;
    private UILabel hudMissionObjectiveLabel;
    private GameObject hudMissionIconBkg;
    /// <summary>
    /// Icon templates matched by GameObject name, against a mission's styleName in ProcessPause and
    /// case-insensitively against the icon string in SetLatestMissionMsg. Matches are cloned, never
    /// moved.
    /// </summary>
    public GameObject[] hudMissionIcons;
    private GameObject hudCurMissionIcon;

    // hud button
    private GameObject hudWeaponButtonObj;

    // weapon timer
    private GameObject hudWeaponTimerObj;
    private GameObject hudWeaponTimerIconObj;
    private UISlider hudWeaponTimerProgress;
    private UISlider hudWeaponTimerIconProgress;

    // ui root and camera
    public GameObject uiRootObj;
    public GameObject uiCameraObj;

    // game over screen
    InteractiveGameOver _gameOverElements;
    public InteractiveGameOver gameOverElements
    {
        get { return _gameOverElements; }
    }
    private UILabel currentScoreLabel;
    private UILabel personalBestLabel;
    private UILabel coinsCountLabel;
    private UILabel orbsCountLabel;
    private UILabel destroyedCountLabel;
    private UILabel meterCountLabel;

    // pause screen
    InteractivePause _pauseElements;
    public InteractivePause pauseElements
    {
        get { return _pauseElements; }
    }
    private UICheckbox musicToggle;
    private UICheckbox sfxToggle;
    private UICheckbox voToggle;

    // hud abilities
    public GameObject hudPrefab;
    public GameObject gameOverPrefab;
    public GameObject pausePrefab;
    public GameObject magnetTimerPrefab;
    public GameObject uberTimerPrefab;
    public GameObject abilityTimerPrefab;
    private UISlider uberAbilityTimer;
    private UISlider uberIconTimer;
    private UISlider magnetAbilityTimer;
    private UISlider magnetIconTimer;
    /// <summary>
    /// Magnet countdown in seconds, set by SpawnMagnetTimer and drained by UpdateTimers. The uber
    /// pair is kept the same way, but the uber slider is driven by track interpolation, not by
    /// fCurUberTime.
    /// </summary>
    private float fTotalMagnetTime = 0.0f;
    private float fTotalUberTime = 0.0f;
    private float fCurMagnetTime = 0.0f;
    private float fCurUberTime = 0.0f;

    /// <summary>
    /// Uber progress is measured along the track. UpdateTimers divides (lastUberCoinInterp -
    /// current interp) by maxUberInterpDiff, clamped to 0..1.
    /// </summary>
    public double lastUberCoinInterp { get; set; }
    public double initialUberInterp { get; set; }
    public float maxUberInterpDiff { get; set; }

    public GameObject healthRechargeBlockPrefab;
    public GameObject healthRechargeCenterPrefab;
    /// <summary>
    /// Health regen display holds either a left/right pair of RechargeHealthBlock objects or a
    /// single RechargeHealthCenter, never both. SpawnHealthRechargeGUI creates them, and
    /// ClearRegenBlocks and OnRestartPressed destroy them.
    /// </summary>
    RechargeHealthBlock _leftBlock = null;
    RechargeHealthBlock _rightBlock = null;
    RechargeHealthCenter _centerBlock = null;
    /// <summary>
    /// Next regen threshold on healthAbility.regen, which is compared as a 0 to 100 value. Each
    /// increment adds one step: 100 / rechargeFill.Length for the pair, or 20 for the center block.
    /// </summary>
    float healthRechargeIntervals = 0.0f;

    public RechargeHealthBlock leftBlock { get { return _leftBlock; } }
    public RechargeHealthBlock rightBlock { get { return _rightBlock; } }
    public RechargeHealthCenter centerBlock { get { return _centerBlock; } }

    public UIAnchor weaponButtonAnchor;

    #endregion

    /// <summary>
    /// Time spent uncharged. Update shows the touch-the-screen dialogue once after 4.5 seconds, and
    /// Load resets both fields for each run.
    /// </summary>
    private float powerUpSuitVOTimer = 0.0f;
    private bool playedPowerUpSuitVO = false;

    /// <summary>
    /// Two-step press state for the game-over share buttons. The first press event arms a button
    /// and disarms the others, and the next press event on the armed button performs the action.
    /// </summary>
    bool onPressFacebook;
    bool onPressGameCenter;
    bool onPressTwitter;

    public GameObject missileTutoiralPrefab;
    public GameObject tapToContinuePrefab;
    public HUDLetterboxHelper letterboxHelper;
    public GameObject herolist;

    /// <summary>
    /// Stored inverted: a saved value of 1 means the weapon tutorial has already been shown, so
    /// this field becomes false.
    /// </summary>
    bool bFirstWeaponTutorial = true;

    private void Awake()
    {
        // Created here so SetCycleDisplay always has a snapshot object to fill, even before Init
        // runs.
        cycleStatsDisplay = new CycleStatTracker();
        
        // Maps the saved integer to a bool: 0 gives false and any other value gives true.
        _displayedDailyBonus = FastPlayerPrefs.GetInt("displayedDailyBonus", 0) == 0 ? false : true;
        _displayedDailyBonus = true;

        base.useGUILayout = false; // Fixes weird serialization calculation bug from Unity.
        
        // A saved 1 marks the tutorial as seen. Load writes that 1 the first time it shows the
        // missile tutorial.
        bFirstWeaponTutorial = (FastPlayerPrefs.GetInt("bFirstWeaponTutorial", 0) == 1) ? false : true;
    }

    /// <summary>
    /// An attempt to fix a NGUI undo bug that was causing the HUD to disappear in certain instances.
    /// </summary>
    private void Start()
    {
        // Passing true to GetComponentsInChildren also finds inactive HUD objects. Each one gets
        // TryInit(false) here, and GetHudObjects later calls TryInit(true) on the one it actually
        // uses.
        if (null != uiRootObj)
        {
            InteractiveHUD[] allHudElements = uiRootObj.GetComponentsInChildren<InteractiveHUD>(true);
            if (allHudElements != null && allHudElements.Length > 0)
            {
                foreach (InteractiveHUD go in allHudElements)
                {
                    go.TryInit(false);
                }
            }
        }
    }

    /// <summary>
    /// Must run before Draw and before OnLevelStarted. It links this HUD to the singleton, fills
    /// the style references and computes every immediate-mode Rect from the native resolution.
    /// </summary>
    public void Init()
    {
        _rr = Railrider.Instance;
        if (_rr == null)
        {
            Debug.Log("[RailriderHUD]: no railrider");
        }
        else
        {
            _rr.hudComp = this;
        }
        // Called before the skin check. FillGUIStyles returns on a null skin, and then Init
        // returns too, leaving every Rect at zero.
        FillGUIStyles();

        if (null == hudSkin)
        {
            return;
        }

        // Random stun targets for FlipOutHUD, re-rolled in Update after each stun recovery.
        stunnedOffset1 = UnityEngine.Random.value;
        stunnedOffset2 = UnityEngine.Random.value;
        stunnedOffset3 = UnityEngine.Random.value;

        alphaPerkSlot1 = 0.0f;
        alphaPerkSlot2 = 0.0f;
        alphaPerkSlot3 = 0.0f;

        nativeRes = _rr.camComp.nativeResolution;

        // HD doubles the reference design sizes. Fixed widths such as 266.67 × sizeFactor ×
        // resFactor therefore grow with both the HD flag and the native width.
        float sizeFactor = 1.0f;

        if (_rr.shouldBeHD)
        {
            sizeFactor = 2.0f;
        }

        _resFactor = nativeRes.x / (960 * sizeFactor);
        _resFactorY = nativeRes.y / ((nativeRes.y / 480) * (640 * sizeFactor));

        float containerDefScale = 1.0f;

        GUIStyle style;

        #region GUIStyle Initialize
        // Sizes come from the style's background texture times the resolution factors. For
        // example, a 200-pixel-tall base texture with resFactorY 0.75 gives a height of 150 and a
        // stick radius of 75.
        style = gsHudDpadBase;
        if (null != style && null != style.normal.background)
        {
            hudDpadBase.width 	= style.normal.background.width * resFactor;
            hudDpadBase.height 	= style.normal.background.height * resFactorY;
            _stickBaseRadius 	= hudDpadBase.height * 0.5f;
        }

        style = gsHudDpad;
        if (null != style && null != style.normal.background)
        {
            hudDpadThumb.width 	= style.normal.background.width * resFactor;
            hudDpadThumb.height = style.normal.background.height * resFactorY;
            _stickThumbRadius	= hudDpadThumb.height * 0.5f;
        }

        style = gsHudPause;
        if (null != style && null != style.normal.background)
        {
            hudPauseButton.width 	= style.normal.background.width * resFactor;
            hudPauseButton.height 	= style.normal.background.height * resFactorY;
        }
        // Rect is a struct, so this copies the size as it stands now. The pause button's later x
        // and y assignments do not carry over to hudWeaponButton.
        hudWeaponButton = hudPauseButton;

        style = hudSkin.GetStyle("hud_currency_coin");
        if (null != style && null != style.normal.background)
        {
            hudCurrencyCoin.width 	= style.normal.background.width * resFactor;
            hudCurrencyCoin.height 	= style.normal.background.height * resFactorY;
        }

        style = hudSkin.GetStyle("hud_currency_power");
        if (null != style && null != style.normal.background)
        {
            hudCurrencyPower.width 	= style.normal.background.width * resFactor;
            hudCurrencyPower.height = style.normal.background.height * resFactorY;
        }

        style = gsHudObjectiveBg;
        if (null != style && null != style.normal.background)
        {
            hudObjectiveSlot.width 	= style.normal.background.width * resFactor;
            hudObjectiveSlot.height = style.normal.background.height * resFactorY;
            hudObjectiveIcon.width 	= hudObjectiveSlot.width;
            hudObjectiveIcon.height = hudObjectiveSlot.height;
            // Positions are fractions of nativeRes so the layout follows the screen size. The icon
            // rect copies the slot rect so the icon sits exactly over its background.
            hudObjectiveSlot.x 		= 0.49305555f * nativeRes.x;
            hudObjectiveSlot.y 		= 0.17291667f * nativeRes.y;
            hudObjectiveIcon.x 		= hudObjectiveSlot.x;
            hudObjectiveIcon.y 		= hudObjectiveSlot.y;
        }

        // Repeats the base and thumb sizing from the start of the region with the same formula.
        // The stick radii computed earlier are left as they were.
        style = gsHudDpadBase;
        if (null != style && null != style.normal.background)
        {
            hudDpadBase.width 	= style.normal.background.width * resFactor;
            hudDpadBase.height 	= style.normal.background.height * resFactorY;
        }

        style = gsHudDpad;
        if (null != style && null != style.normal.background)
        {
            hudDpadThumb.width 	= style.normal.background.width * resFactor;
            hudDpadThumb.height = style.normal.background.height * resFactorY;
        }

        style = gsHudDpadFill01;
        if (null != style && null != style.normal.background)
        {
            hudDpadFill01.width 	= style.normal.background.width * resFactor;
            hudDpadFill01.height 	= style.normal.background.height * resFactorY;
            hudDpadFill01.x			= 0.119444445f * nativeRes.x;
            hudDpadFill01.y			= 0.045833334f * nativeRes.y;
        }

        style = gsHudDpadFill02;
        if (null != style && null != style.normal.background)
        {
            hudDpadFill02.width 	= style.normal.background.width * resFactor;
            hudDpadFill02.height 	= style.normal.background.height * resFactorY;
            hudDpadFill02.x			= 0.10972222f * nativeRes.x;
            hudDpadFill02.y			= 0.11666667f * nativeRes.y;
        }

        style = gsHudDpadFill03;
        if (null != style && null != style.normal.background)
        {
            hudDpadFill03.width 	= style.normal.background.width * resFactor;
            hudDpadFill03.height 	= style.normal.background.height * resFactorY;
            hudDpadFill03.x			= 0.079166666f * nativeRes.x;
            hudDpadFill03.y			= 0.16458334f * nativeRes.y;
        }

        style = gsHudDpadFill04;
        if (null != style && null != style.normal.background)
        {
            hudDpadFill04.width 	= style.normal.background.width * resFactor;
            hudDpadFill04.height 	= style.normal.background.height * resFactorY;
            hudDpadFill04.x			= 0.033333335f * nativeRes.x;
            hudDpadFill04.y			= 0.18333334f * nativeRes.y;
        }

        style = gsHudDpadSpin01;
        if (null != style && null != style.normal.background)
        {
            hudDpadRotary01.width 	= style.normal.background.width * resFactor;
            hudDpadRotary01.height 	= style.normal.background.height * resFactor;
            hudDpadRotary01.x		= hudDpadRotary01.width * 0.5f;
            hudDpadRotary01.y		= hudDpadRotary01.y * 0.5f;
        }

        style = gsHudDpadSpin02;
        if (null != style && null != style.normal.background)
        {
            hudDpadRotary02.width 	= style.normal.background.width * resFactor;
            hudDpadRotary02.height 	= style.normal.background.height * resFactorY;
            hudDpadRotary02.x		= hudDpadRotary02.width * 0.5f;
            hudDpadRotary02.y		= hudDpadRotary02.y * 0.5f;
        }

        // GUIStyleState is a reference type, so multLabelStyle and the other label states below
        // alias the skin's own style states. DrawDpadStick's textColor writes therefore change the
        // skin itself.
        style = gsHudMultLabel;
        if (null != style && null != style.normal.background)
        {
            multLabelStyle = style.normal;
        }
        #endregion

        #region HUD Rect - CurrencyCoins
        // Vertical offsets added to hudTopBg.y are multiplied by containerDefScale, which is fixed
        // at 1, so these offsets are raw native pixels that do not scale with resolution.
        hudCurrencyCoin.x = 0.097222224f * nativeRes.x;
        hudCurrencyCoin.y = hudTopBg.y + (containerDefScale * 45);
        #endregion

        #region HUD Rect - CurrencyPower
        hudCurrencyPower.x = 0.8819444f * nativeRes.x;
        hudCurrencyPower.y = hudTopBg.y + (containerDefScale * 43);
        #endregion

        hudBottomBg.y = 0.96875f * nativeRes.y;
        hudPauseButton.x = 0.0f;
        hudPauseButton.y = 0.14583333f * nativeRes.y;
        hudCurrency.y = 0.23958333f * nativeRes.y;
        hudDialogueBox.x = 0.24305555f * nativeRes.x;
        hudDialogueBox.y = 0.7916667f * nativeRes.y;

        // Pertaining to the new mission redesign.
        hudMissionBg.x = 0.46666667f * nativeRes.x;
        hudMissionBg.y = 0.125f * nativeRes.y;

        #region HUD Rect - ScoreLabel
        // Example without HD at 960 pixels wide: 266.67 × 1 × 1 gives a width of 266.67, and the
        // height is 66.67 × 1 × 0.75 = 50.
        hudScoreLabel.width = 266.66666f * sizeFactor * resFactor;
        hudScoreLabel.height = 66.66666f * sizeFactor * resFactorY;
        hudScoreLabel.x = 0.7152778f * nativeRes.x;
        hudScoreLabel.y = 0.0125f * nativeRes.y;
        #endregion

        #region HUD Rect - MeterLabel
        hudMeterLabel.width = 266.66666f * sizeFactor * resFactor;
        hudMeterLabel.height = 66.66666f * sizeFactor * resFactorY;
        hudMeterLabel.x = 0.0f;
        hudMeterLabel.y = 0.0125f * nativeRes.y;
        #endregion

        #region HUD Rect - CurrencyLabel
        hudCurrencyLabel.width = hudCurrency.width * 0.83333f;
        hudCurrencyLabel.height = hudCurrency.height * 0.52083f;
        #endregion

        #region HUD Rect - MultLabel
        hudMultLabel.width = 266.66666f * sizeFactor * resFactor;
        hudMultLabel.height = 66.66666f * sizeFactor * resFactorY;
        hudMultLabel.x = 0.35416666f * nativeRes.x;
        hudMultLabel.y = hudMeterLabel.y;
        #endregion

        #region HUD Rect - ChargeLabelCells
        // Label Cells Rect Defines
        hudChargeLabel01.width = 66.66666f * sizeFactor * resFactor;
        hudChargeLabel01.height = 66.66666f * sizeFactor * resFactorY;
        hudChargeLabel02.width = 66.66666f * sizeFactor * resFactor;
        hudChargeLabel02.height = 66.66666f * sizeFactor * resFactorY;
        hudChargeLabel03.width = 66.66666f * sizeFactor * resFactor;
        hudChargeLabel03.height = 66.66666f * sizeFactor * resFactorY;
        hudChargeLabel01.x = 0.041666668f * nativeRes.x;
        hudChargeLabel01.y = hudPerkBg.y + (containerDefScale * 60);
        hudChargeLabel02.x = 0.097222224f * nativeRes.x;
        hudChargeLabel02.y = hudPerkBg.y + (containerDefScale * 135);
        hudChargeLabel03.x = 0.041666668f * nativeRes.x;
        hudChargeLabel03.y = hudPerkBg.y + (containerDefScale * 210);
        #endregion

        #region HUD Rect - ObjectiveMessage
        hudObjectiveMsg.width 	= 406.66666f * sizeFactor * resFactor;
        hudObjectiveMsg.height 	= 66.66666f * sizeFactor * resFactorY;
        hudObjectiveMsg.x 		= 0.55972224f * nativeRes.x;
        hudObjectiveMsg.y 		= 0.1875f * nativeRes.y;
        #endregion

        if (null != gsHudMeterLabel)
        {
            meterLabelStyle = gsHudMeterLabel.normal;
        }

        if (null != gsHudScoreLabel)
        {
            scoreLabelStyle = gsHudScoreLabel.normal;
        }

        // Assigned without the null test used for the meter and score styles. It relies on
        // FillGUIStyles having filled index 14, which is what also keeps DrawDpadStick's null
        // check true.
        currencyCountLabelStyle = gsHudCurrencyCountLabel.normal;

        #region HUD Rect - RecoveryBar
        // Recovery fills start at zero width. The NGUI sliders, not these Rects, show the recovery
        // progress.
        hudRecoveryCenterFill.width 	= 0.0f;
        hudRecoveryFill01.width 		= 0.0f;
        hudRecoveryFill02.width 		= 0.0f;
        #endregion

        #region HUD Rect - MissionObjSlot
        // Pertaining to the new mission system.
        hudMissionObjSlot.width = hudObjectiveSlot.width;
        hudMissionObjSlot.height = hudObjectiveSlot.height;
        hudMissionObjSlot.x = 0.7291667f * nativeRes.x;
        hudMissionObjSlot.y = 0.35416666f * nativeRes.y;
        #endregion

        #region HUD Rect - ResumeButton
        // Provisional values. The pause-screen region further down assigns all four fields again,
        // and those later values are the ones Init leaves behind.
        hudResumeButton.width = 133.33333f * sizeFactor * resFactor;
        hudResumeButton.height = 66.66666f * sizeFactor * resFactorY;
        hudResumeButton.x = 0.41666666f * nativeRes.x;
        hudResumeButton.y = 0.3125f * nativeRes.y;
        #endregion

        #region HUD Rect - Reticle
        style = gsHudReticle;
        if (null != style && null != style.normal.background)
        {
            reticle.width 	= style.normal.background.width * resFactor;
            reticle.height 	= style.normal.background.height * resFactorY;
        }
        #endregion

        // Coin
        coinLabel.width = coinFill.width;
        coinLabel.height = coinFill.height;
        coinLabel.x = 0.4722222f * nativeRes.x;
        coinLabel.y = hudTopBg.y + (containerDefScale * 168);

        // Armor
        armorLabel.width = coinFill.width;
        armorLabel.height = coinFill.height;
        armorLabel.x = coinLabel.x;
        armorLabel.y = 0.39166668f * nativeRes.y;

        // Health
        healthLabel.width = coinFill.width;
        healthLabel.height = coinFill.height;
        healthLabel.x = coinLabel.x;
        healthLabel.y = 0.43333334f * nativeRes.y;

        // Orbs
        powerLabel.width = coinFill.width;
        powerLabel.height = coinFill.height;
        powerLabel.x = coinLabel.x;
        powerLabel.y = coinLabel.y;

        #region HUD Rect - CoinLabel
        hudCoinLabel.x = 0.125f * nativeRes.x;
        hudCoinLabel.y = hudTopBg.y + (containerDefScale * 50);
        #endregion

        #region HUD Rect - PowerLabel
        hudPowerLabel.x = 0.87222224f * nativeRes.x;
        hudPowerLabel.y = hudCoinLabel.y;
        #endregion

        #region GameOver Screen - Rects
        gameOverBg.x = 0.10555556f * nativeRes.x;
        gameOverBg.y = 0.125f * nativeRes.y;

        gameOverLabel.x = 0.5069444f * nativeRes.x;
        gameOverLabel.y = gameOverBg.y + (containerDefScale * 5);

        style = gsHudGoStatBg;
        if (null != style && null != style.normal.background)
        {
            statListItem.width = style.normal.background.width * resFactor;
            statListItem.height = style.normal.background.height * resFactorY;
        }

        style = gsHudButton;
        if (null != style && null != style.normal.background)
        {
            restartButton.width = style.normal.background.width * resFactor;
            restartButton.height = style.normal.background.height * resFactorY;
        }

        restartButton.x = 0.5972222f * nativeRes.x;
        restartButton.y = gameOverBg.y + (containerDefScale * 60);

        // Upgrade Button
        upgradesButton.width = restartButton.width;
        upgradesButton.height = restartButton.height;
        upgradesButton.x = restartButton.x;
        upgradesButton.y = gameOverBg.y + (containerDefScale * 130);

        // Tutorial Upgrade Button
        tutorialUpgradesButton.width = restartButton.width;
        tutorialUpgradesButton.height = restartButton.height;
        tutorialUpgradesButton.x = 0.38194445f * nativeRes.x;
        tutorialUpgradesButton.y = gameOverBg.y + (containerDefScale * 245);

        // MainMenu Button
        mainMenuButton.width = restartButton.width;
        mainMenuButton.height = restartButton.height;
        mainMenuButton.x = restartButton.x;
        mainMenuButton.y = gameOverBg.y + (containerDefScale * 200);

        #region GC Bkg Button
        style = gsHudGcFbButton;
        if (null != style && null != style.normal.background)
        {
            gcButton.width = style.normal.background.width * resFactor;
            gcButton.height = style.normal.background.height * resFactorY;
        }

        gcButton.x = 0.6111111f * nativeRes.x;
        gcButton.y = gameOverBg.y + (containerDefScale * 260);
        #endregion

        #region GC ACTUAL BUTTON
        // for proper sizing and placement of an Actual button zone.
        gcActualButton.width = 92 * sizeFactor * resFactor;
        // Both sides use resFactor, so the touch zone stays square while the drawn button art uses
        // resFactorY for its height.
        gcActualButton.height = 92 * sizeFactor * resFactor;
        gcActualButton.x = gcButton.x;
        gcActualButton.y = gcButton.y;
        #endregion

        #region FB Bkg Button
        style = gsHudGcFbButton;
        if (null != style && null != style.normal.background)
        {
            fbButton.width = style.normal.background.width * resFactor;
            fbButton.height = style.normal.background.height * resFactorY;
        }

        fbButton.x = 0.7430556f * nativeRes.x;
        fbButton.y = gcButton.y;
        #endregion

        #region FB ACTUAL BUTTON
        // for proper sizing and placement of an Actual button zone.
        fbActualButton.width = 92 * sizeFactor * resFactor;
        fbActualButton.height = 92 * sizeFactor * resFactor;
        fbActualButton.x = fbButton.x;
        fbActualButton.y = fbButton.y;
        #endregion

        #region GC Icon
        style = gsHudGcIcon;
        if (null != style && null != style.normal.background)
        {
            gcIcon.width = style.normal.background.width * resFactor;
            gcIcon.height = style.normal.background.height * resFactorY;
        }

        gcIcon.x = 0.6333333f * nativeRes.x;
        gcIcon.y = gcButton.y + (containerDefScale * 16);
        #endregion

        #region FB Icon
        style = gsHudFbIcon;
        if (null != style && null != style.normal.background)
        {
            fbIcon.width = style.normal.background.width * resFactor;
            fbIcon.height = style.normal.background.height * resFactorY;
        }

        fbIcon.x = 0.7916667f * nativeRes.x;
        fbIcon.y = gcIcon.y;

        // Stats Scroll View.
        scrollStatsView.x = 0.1875f * nativeRes.x;
        scrollStatsView.y = 0.25f * nativeRes.y;
        scrollStatsView.width = 346.66666f * sizeFactor * resFactor;
        scrollStatsView.height = 353.33334f * sizeFactor * resFactorY;

        // Stat Label
        statLabel.x = 0.034722224f * nativeRes.x;
        statLabel.y = 0.072916664f * nativeRes.y * resFactorY;
        #endregion
        #endregion

        #region Pause Screen - Rects
        hudPauseBg.x = 0.3402778f * nativeRes.x;
        hudPauseBg.y = 0.15f * nativeRes.y;

        hudPauseLabel.x = 0.5069444f * nativeRes.x;
        hudPauseLabel.y = hudPauseBg.y + (containerDefScale * 3);

        style = gsHudPauseMissionBg;
        if (null != style && null != style.normal.background)
        {
            hudPauseMissionBg.width = style.normal.background.width * resFactor;
            hudPauseMissionBg.height = style.normal.background.height * resFactorY;
        }

        hudPauseMissionBg.x = 0.69305557f * nativeRes.x;
        hudPauseMissionBg.y = 0.29166666f * nativeRes.y;

        // Pause buttons share the restart button's size and stack down the pause panel at raw
        // offsets of 48, 118, 188 and 258 pixels from its top.
        hudResumeButton.width = restartButton.width;
        hudResumeButton.height = restartButton.height;
        hudResumeButton.x = 0.38194445f * nativeRes.x;
        hudResumeButton.y = hudPauseBg.y + (containerDefScale * 48);

        hudMusicMute.width = restartButton.width;
        hudMusicMute.height = restartButton.height;
        hudMusicMute.x = hudResumeButton.x;
        hudMusicMute.y = hudPauseBg.y + (containerDefScale * 118);

        hudSfxMute.width = restartButton.width;
        hudSfxMute.height = restartButton.height;
        hudSfxMute.x = hudResumeButton.x;
        hudSfxMute.y = hudPauseBg.y + (containerDefScale * 188);

        hudQuitButton.width = restartButton.width;
        hudQuitButton.height = restartButton.height;
        hudQuitButton.x = hudResumeButton.x;
        hudQuitButton.y = hudPauseBg.y + (containerDefScale * 258);
        #endregion

        #region Quit Screen - Rects
        style = gsHudQuitBg;
        if (null != style && null != style.normal.background)
        {
            hudQuitBg.width = style.normal.background.width * resFactor;
            hudQuitBg.height = style.normal.background.height * resFactorY;
        }

        hudQuitBg.x = 0.35555556f * nativeRes.x;
        hudQuitBg.y = 0.33333334f * nativeRes.y;

        style = gsHudQuitButton;
        if (null != style && null != style.normal.background)
        {
            hudYesBtn.width = style.normal.background.width * resFactor;
            hudYesBtn.height = style.normal.background.height * resFactorY;
        }

        hudYesBtn.x = 0.4236111f * nativeRes.x;
        hudYesBtn.y = hudQuitBg.y + (containerDefScale * 40);

        hudNoBtn.width = hudYesBtn.width;
        hudNoBtn.height = hudYesBtn.height;
        hudNoBtn.x = 0.4236111f * nativeRes.x;
        hudNoBtn.y = hudQuitBg.y + (containerDefScale * 100);

        // for proper sizing and placement of an Actual button zone.
        hudYesActual.width = 168 * sizeFactor * resFactor;
        hudYesActual.height = 64 * sizeFactor * resFactor;
        hudYesActual.x = hudYesBtn.x;
        hudYesActual.y = hudYesBtn.y;

        hudNoActual.width = hudYesActual.width;
        hudNoActual.height = hudYesActual.height;
        hudNoActual.x = hudNoBtn.x;
        hudNoActual.y = hudNoBtn.y;

        #endregion

        #region Recovery Bar - Recovery Bar and Slider
        // Locations of the recovery cells. If location of the parent game objects change, we should
        // probably know that non-programatically...

        style = gsHudRecoverySliderBg;
        if (null != style && null != style.normal.background)
        {
            hudRecoveryTextBg.width = style.normal.background.width * resFactor;
            hudRecoveryTextBg.height = style.normal.background.height * resFactorY;
        }

        hudRecoveryTextBg.y = 0.9291667f * nativeRes.y;

        sliderBgMid = (115.0f * resFactor) * 0.5f;

        style = gsHudRecoverySlider;
        if (null != style && null != style.normal.background)
        {
            hudRecoverySlider.width = style.normal.background.width * resFactor;
            hudRecoverySlider.height = style.normal.background.height * resFactorY;
        }

        hudRecoverySlider.y = 0.97083336f * nativeRes.y;

        hudRecoverySlider.x = 0.0f;
        #endregion

        #region Mission - Rects
        hudMissionLabelRev.x = 0.104166664f * nativeRes.x;
        hudMissionLabelRev.y = hudMissionBg.y + (containerDefScale * 2);

        pauseMissionLabel.x = 0.013888889f * nativeRes.x;
        pauseMissionLabel.y = 0.30208334f * nativeRes.y;

        hudMissionIcon.width = 64 * sizeFactor * resFactor;
        hudMissionIcon.height = 64 * sizeFactor * resFactorY;

        hudMissionIcon.x = 0.49305555f * nativeRes.x;
        hudMissionIcon.y = hudObjectiveSlot.y;

        pauseMissionIcon.width = 64 * sizeFactor * resFactor;
        pauseMissionIcon.height = 64 * sizeFactor * resFactorY;
        pauseMissionIcon.x = 0.7291667f * nativeRes.x;
        pauseMissionIcon.y = hudPauseMissionBg.y + (containerDefScale * 30);
        #endregion

        #region Cycle Complete Display - Rects
        // The cycle summary is anchored at the origin, so every offset below is a raw pixel
        // distance from the top-left of the native screen.
        hudCycleComplete.x = 0.0f * nativeRes.x;
        hudCycleComplete.y = 0.0f * nativeRes.y;

        hudCycleCompleteLabel.x = 0.5f * nativeRes.x;
        hudCycleCompleteLabel.y = hudCycleComplete.y + (containerDefScale * -7);

        style = gsHudCycleFrameTopLeft;
        if (null != style && null != style.normal.background)
        {
            cycleFrameTopLeft.width = style.normal.background.width * resFactor;
            cycleFrameTopLeft.height = style.normal.background.height * resFactorY;
        }

        cycleFrameTopLeft.x = 0.08888889f * nativeRes.x;
        cycleFrameTopLeft.y = hudCycleComplete.y + (containerDefScale * 60);

        style = gsHudCycleFrameTopRight;
        if (null != style && null != style.normal.background)
        {
            cycleFrameTopRight.width = style.normal.background.width * resFactor;
            cycleFrameTopRight.height = style.normal.background.height * resFactorY;
        }

        cycleFrameTopRight.x = 0.5902778f * nativeRes.x;
        cycleFrameTopRight.y = cycleFrameTopLeft.y;

        style = gsHudCycleFrameBottomLeft;
        if (null != style && null != style.normal.background)
        {
            cycleFrameBottomLeft.width = style.normal.background.width * resFactor;
            cycleFrameBottomLeft.height = style.normal.background.height * resFactorY;
        }

        cycleFrameBottomLeft.x = cycleFrameTopLeft.x;
        cycleFrameBottomLeft.y = hudCycleComplete.y + (containerDefScale * 385);

        style = gsHudCycleFrameBottomRight;
        if (null != style && null != style.normal.background)
        {
            cycleFrameBottomRight.width = style.normal.background.width * resFactor;
            cycleFrameBottomRight.height = style.normal.background.height * resFactorY;
        }

        cycleFrameBottomRight.x = cycleFrameTopRight.x;
        cycleFrameBottomRight.y = cycleFrameBottomLeft.y;

        style = gsHudCycleFrameDivider;
        if (null != style && null != style.normal.background)
        {
            cycleFrameDivider1.width = style.normal.background.width * resFactor;
            cycleFrameDivider1.height = style.normal.background.height * resFactorY;
        }

        cycleFrameDivider1.x = cycleFrameTopLeft.x;
        cycleFrameDivider1.y = hudCycleComplete.y + (containerDefScale * 155);

        cycleFrameDivider2.width = cycleFrameDivider1.width;
        cycleFrameDivider2.height = cycleFrameDivider1.height;
        cycleFrameDivider2.x = 0.08888889f * nativeRes.x;
        cycleFrameDivider2.y = hudCycleComplete.y + (containerDefScale * 310);

        cycleFrameDivider3.width = cycleFrameDivider1.width;
        cycleFrameDivider3.height = cycleFrameDivider1.height;
        cycleFrameDivider3.x = 0.5902778f * nativeRes.x;
        cycleFrameDivider3.y = hudCycleComplete.y + (containerDefScale * 175);

        cycleFrameDivider4.width = cycleFrameDivider1.width;
        cycleFrameDivider4.height = cycleFrameDivider1.height;
        cycleFrameDivider4.x = 0.5902778f * nativeRes.x;
        cycleFrameDivider4.y = hudCycleComplete.y + (containerDefScale * 275);


        // cycleCountLabel and cycleCount
        cycleObjSlot1.width = 64 * sizeFactor * resFactor;
        cycleObjSlot1.height = cycleObjSlot1.width;
        cycleObjSlot1.x = 0.625f * nativeRes.x;
        cycleObjSlot1.y = hudCycleComplete.y + (containerDefScale * 100);

        cycleObjSlot2.width = cycleObjSlot1.width;
        cycleObjSlot2.height = cycleObjSlot1.width;
        cycleObjSlot2.x = cycleObjSlot1.x;
        cycleObjSlot2.y = hudCycleComplete.y + (containerDefScale * 200);

        cycleObjSlot3.width = cycleObjSlot1.width;
        cycleObjSlot3.height = cycleObjSlot1.height;
        cycleObjSlot3.x = cycleObjSlot1.x;
        cycleObjSlot3.y = hudCycleComplete.y + (containerDefScale * 300);

        cycleCoinIcon.width = hudCurrencyCoin.width;
        cycleCoinIcon.height = hudCurrencyCoin.height;
        cycleCoinIcon.x = 0.2013889f * nativeRes.x;
        cycleCoinIcon.y = hudCycleComplete.y + (containerDefScale * 337);

        cycleOrbIcon.width = hudCurrencyPower.width;
        cycleOrbIcon.height = hudCurrencyPower.height;
        cycleOrbIcon.x = cycleCoinIcon.x;
        cycleOrbIcon.y = hudCycleComplete.y + (containerDefScale * 365);

        cyclePoints.x = 0.29166666f * nativeRes.x;
        cyclePoints.y = hudCycleComplete.y + (containerDefScale * 195);
        cyclePointsLabel.x = 0.29166666f * nativeRes.x;
        cyclePointsLabel.y = hudCycleComplete.y + (containerDefScale * 175);

        cycleCountLabel.x = 0.2986111f * nativeRes.x;
        cycleCountLabel.y = hudCycleComplete.y + (containerDefScale * 85);
        cycleCount.x = 0.29166666f * nativeRes.x;
        cycleCount.y = hudCycleComplete.y + (containerDefScale * 125);

        cycleTotalPoints.x = 0.29166666f * nativeRes.x;
        cycleTotalPoints.y = hudCycleComplete.y + (containerDefScale * 245);
        cycleTotalPointsLabel.x = 0.29166666f * nativeRes.x;
        cycleTotalPointsLabel.y = hudCycleComplete.y + (containerDefScale * 225);

        cycleTotalDistanceLabel.x = 0.29166666f * nativeRes.x;
        cycleTotalDistanceLabel.y = hudCycleComplete.y + (containerDefScale * 275);
        cycleTotalDistance.x = 0.29166666f * nativeRes.x;
        cycleTotalDistance.y = hudCycleComplete.y + (containerDefScale * 295);

        cyclePickupsLabel.x = 0.29166666f * nativeRes.x;
        cyclePickupsLabel.y = hudCycleComplete.y + (containerDefScale * 325);

        cycleMissionDescription1.x = 0.6597222f * nativeRes.x;
        cycleMissionDescription1.y = hudCycleComplete.y + (containerDefScale * 95);
        cycleMissionDescription1.width = 233.33333f * sizeFactor * resFactor;
        cycleMissionDescription2.x = cycleMissionDescription1.x;
        cycleMissionDescription2.y = hudCycleComplete.y + (containerDefScale * 195);
        cycleMissionDescription2.width = 233.33333f * sizeFactor * resFactor;
        cycleMissionDescription3.x = cycleMissionDescription1.x;
        cycleMissionDescription3.y = hudCycleComplete.y + (containerDefScale * 295);
        cycleMissionDescription3.width = 233.33333f * sizeFactor * resFactor;
        #endregion

        #region Pause Screen - Mission Rect
        missionRewardIcon.width = 32 * sizeFactor * resFactor;
        missionRewardIcon.height = 32 * sizeFactor * resFactorY;
        missionRewardIcon.x = 0.9722222f * nativeRes.x;
        missionRewardIcon.y = hudMissionBg.y + (containerDefScale * 60);

        missionRewardLabel.x = 0.9652778f * nativeRes.x;
        missionRewardLabel.y = hudMissionBg.y + (containerDefScale * 65);
        #endregion
    }

    /// <summary>
    /// Initializes the locations of the map symbols.
    /// </summary>
    public void SetupMap()
    {
        // Without a map tracker there is nothing to place, and the section and marker objects are
        // left untouched.
        if (_rr.mapTracker == null)
        {
            return;
        }
        
        Vector2 startPoint = new Vector2(-80.0f, -120.0f);

        _rr.mapTracker.SetRadiusPoints(65.0f, 50.0f, 30.0f, startPoint);
        // Hides every section, forces the tracker to CLOUDS and shows only that section, so each
        // run starts on the cloud part of the map.
        for (int i = 0; i < hudMapSections.Length; i++)
        {
            hudMapSections[i].DeactivateRecursively();
        }
        _rr.mapTracker.currentArea = MapTracker.Area.CLOUDS;
        hudMapSections[(int)_rr.mapTracker.currentArea].ActivateRecursively();

        // Just in case we accidentally offset this, relocate the map symbol back to origin.
        hudPlayerLocation.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Event triggered when a new level is loaded.
    /// </summary>
    /// <param name="level"></param>
    private void OnLevelWasLoaded(int level)
    {
        // Unity message sent after a scene load. It hides the game-over, pause and HUD prefabs and
        // stops dialogue. All three prefab fields must be assigned, since they are read without
        // null checks.
        if (gameOverPrefab.active)
        {
            gameOverPrefab.DeactivateRecursively();
        }
        if (pausePrefab.active)
        {
            pausePrefab.DeactivateRecursively();
        }
        if (hudPrefab.active)
        {
            hudPrefab.DeactivateRecursively();
        }
        
        if (null != letterboxHelper)
        {
            letterboxHelper.Disallow(true);
        }

        if (_rr && _rr.dialogueController)
        {
            _rr.dialogueController.StopDialogue();
        }
    }

    public void OnLevelStarted()
    {
        // Skipped in ready mode. Setup must come before Load because Load's bar builders read the
        // ability references that Setup stores.
        if (!Railrider.Instance.isInReadyMode)
        {
            Setup();
            Load();
        }
    }

    /// <summary>
    /// Launches HUD setup and loads up probable needed resources.
    /// </summary>
    void Load()
    {
        // Case-insensitive name match that marks the tutorial level. It gates both the first
        // how-to-play screen and the one-time missile tutorial.
        bool levelIsTutorial = string.Compare("level01", Application.loadedLevelName, true) == 0;
        if (_rr.camComp.bFirstHowToPlay && levelIsTutorial)
        {
            // The first how-to-play screen pauses the game and returns early, so none of the HUD
            // setup below happens on that pass.
            _rr.camComp.ShowHowToPlay();
            _rr.isPaused = true;
            return;
        }

        // Passing false removes leftover regen blocks without re-showing empty health segments,
        // since CreateHealthBar rebuilds every segment shortly after.
        ClearRegenBlocks(false);

        // The first Load fetches all HUD widgets. Later loads only reset the HUD's alpha
        // bookkeeping.
        if (null == hudElements)
        {
            GetHudObjects();
        }
        else
        {
            hudElements.ResetHUDAlphaVar();
        }
        
        // Check for weapon tutorial.
        if(_rr.charComp.AreWeaponsAvailable() && bFirstWeaponTutorial && missileTutoiralPrefab != null && levelIsTutorial && !_rr.camComp.bFirstHowToPlay)
        {
            _rr.isPaused = true;
            NGUITools.SetActive(missileTutoiralPrefab, true);
            bFirstWeaponTutorial = false;
            FastPlayerPrefs.SetInt("bFirstWeaponTutorial", 1);
            _rr.modComp.transform.position = Vector3.zero;
            
            NGUITools.SetActive(_rr.camComp.mainMenuPrefab, false);
            NGUITools.SetActive(_rr.camComp.settingsScreenPrefab, false);
            NGUITools.SetActive(_rr.camComp.missionScreenPrefab, false);
            NGUITools.SetActive(_rr.camComp.howToPlayPrefab, false);
        }

		// Everything in this region needs a falling guide, so levels without one never get the HUD
		// activated or their handlers hooked.
		if (null != _rr.fallingGuide)
        {
            #region Setup Functions
            if (hudElements != null)
            {
                // Handlers are added with +=. DeactivateHUDButtons and the Yes-to-quit path remove
                // them with -=, which pairs with this subscription.
                UIEventListener.Get(hudElements.hudPauseButton).onClick += TappedPause;
                UIEventListener.Get(hudElements.hudWeaponButton).onClick += TappedWeaponButton;
            }


            if (!hudPrefab.active)
            {
                hudPrefab.ActivateRecursively();
            }

            if (null != letterboxHelper)
            {
                letterboxHelper.Allow(true);
            }

            SetupMap();

            #region Setup left side or right hud
            SetLeftRightSideHud();
            #endregion

            // Create a health bar fit for how much health the player has.
            CreateHealthBar();

            // Do the same thing for armor if we're using it.
            CreateArmorBar();

            // Setup recover bar
            UpdateRecoveryBarCount(false, true);
            recoveryLeftThumb.SetThumbAlpha(0.0f);

            // Setup weapons - Missile only for now.
            if (_rr.charComp.AreWeaponsAvailable())
            {
                // Set the cooldown between missiles.
                fMaxMissileRechargeTime = 1.0f;
                fMissileRechargeTimer = 0.0f;

                // Reset the missile timer - who know what might be in there.
                if (hudWeaponTimerObj != null && hudWeaponTimerObj.active)
                {
                    hudWeaponTimerObj.DeactivateRecursively();
                    hudWeaponTimerIconObj.DeactivateRecursively();
                }
            }
            else
            {
                hudWeaponButtonObj.DeactivateRecursively();
            }

            // Both weapon timers start hidden. TappedWeaponButton shows them and UpdateTimers
            // hides them again when the recharge completes.
            NGUITools.SetActive(hudWeaponTimerObj, false);
            NGUITools.SetActive(hudWeaponTimerIconObj, false);

            // Play some intro dialogue.
            _rr.dialogueController.ShowDialogue(EDialogueID.dialogue_wake_up_kid, true);

            powerUpSuitVOTimer = 0.0f;
            playedPowerUpSuitVO = false;

            if (hudElements != null)
            {
                hudElements.coinMultLabel.text = string.Empty;
                hudElements.orbMultLabel.text = string.Empty;
            }

            // Coin label rules: a doubler alone gives "x2", recovery bars alone give "x2", and
            // both together give "x4". The later assignment wins, so the order of these checks
            // matters.
            if (_rr.charComp.hasCoinDoubler)
            {
                hudElements.coinMultLabel.text = "x2";
            }
            if (_rr.recoveryBarCount > 0)
            {
                if (_rr.charComp.hasCoinDoubler)
                {
                    hudElements.coinMultLabel.text = "x4";
                }
                else
                {
                    hudElements.coinMultLabel.text = "x2";
                }
            }

            if (_rr.charComp.hasOrbDoubler)
            {
                hudElements.orbMultLabel.text = "x2";
            }

            // Both despawn methods also tell the character to deactivate the matching power-up, so
            // no magnet or uber state carries into a new run.
            DespawnMagnetTimer();
            DespawnUberTimer();

            _rr.charComp.orbsThisGame = 0;
            _rr.charComp.coinsThisGame = 0;

            _rr.charComp.bRecordFreefall = true;
            #endregion
        }

        // Case-sensitive comparison. The credits scene hides the map and the weapon button after
        // the rest of the setup has run.
        if (string.Compare("credits", Application.loadedLevelName) == 0)
        {
            NGUITools.SetActive(hudElements.hudMap, false);
            NGUITools.SetActive(hudElements.hudWeaponButton, false);
        }
    }

    public void SetLeftRightSideHud()
    {
        // A control setting of 1 means right-handed. The weapon anchor moves to the bottom-right
        // corner and is turned 180 degrees about Y, which mirrors its contents.
        bool isRightSided = (_rr.leftRightControls == 1);
        
        if (weaponButtonAnchor == null)
        {
            return;
        }

        if (isRightSided)
        {
            weaponButtonAnchor.side = UIAnchor.Side.BottomRight;
            weaponButtonAnchor.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
        }
        else
        {
            weaponButtonAnchor.side = UIAnchor.Side.BottomLeft;
            weaponButtonAnchor.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        }
    }

    /// <summary>
    /// Re-entry path for a HUD that already exists. It re-applies the map section, the bars, the
    /// weapon button state and the multiplier labels, then subscribes the button handlers again.
    /// </summary>
    public void ResetHud()
    {
        if (null != letterboxHelper)
        {
            letterboxHelper.Allow(false);
        }

        if (hudElements != null)
        {
            hudElements.coinMultLabel.text = string.Empty;
            hudElements.orbMultLabel.text = string.Empty;
        }

        for (int i = 0; i < hudMapSections.Length; i++)
        {
            hudMapSections[i].DeactivateRecursively();
        }
        hudMapSections[(int)_rr.mapTracker.currentArea].ActivateRecursively();
        CreateHealthBar();
        CreateArmorBar();

        if (_rr.charComp.AreWeaponsAvailable())
        {
            NGUITools.SetActive(hudWeaponButtonObj, true);
        }
        else
        {
            NGUITools.SetActive(hudWeaponButtonObj, false);
        }

        NGUITools.SetActive(hudWeaponTimerObj, false);
        NGUITools.SetActive(hudWeaponTimerIconObj, false);
        
        if (_rr.charComp.hasCoinDoubler)
        {
            hudElements.coinMultLabel.text = "x2";
        }
        if (_rr.recoveryBarCount > 0)
        {
            if (_rr.charComp.hasCoinDoubler)
            {
                hudElements.coinMultLabel.text = "x4";
            }
            else
            {
                hudElements.coinMultLabel.text = "x2";
            }
        }

        if (_rr.charComp.hasOrbDoubler)
        {
            hudElements.orbMultLabel.text = "x2";
        }

        UIEventListener.Get(hudElements.hudPauseButton).onClick += TappedPause;
        UIEventListener.Get(hudElements.hudWeaponButton).onClick += TappedWeaponButton;
    }

    private void GetHudObjects()
    {
        if (null == uiRootObj)
        {
            // Falls back to the most recently registered UIRoot and, failing that, to a scene
            // object found by name.
            uiRootObj = (UIRoot.list.Count > 0) ? UIRoot.list[UIRoot.list.Count - 1].gameObject : GameObject.Find("UI Root (3D)");
        }

        if (null != uiRootObj)
        {
            if (null == uiCameraObj)
            {
                // cameras ui is expected to be the only child object in ui root.
                Transform t = uiRootObj.transform.GetChild(0);
                if (null != t)
                {
                    uiCameraObj = t.gameObject;
                }
            }

            if (null != _rr.input && null != uiCameraObj)
            {
                // Gives the input component the UI camera so touches can be tested against NGUI
                // widgets.
                _rr.input.hudCamera = uiCameraObj.camera;
            }

            // Import all GUI Stat Labels
            if (hudPrefab)
            {
                hudPrefab.ActivateRecursively();

                if (null == hudElements)
                {
                    _hudElements = hudPrefab.GetComponent<InteractiveHUD>();
                }

                if (null != hudElements)
                {
                    // The HUD starts fully transparent. DrawDpadStick raises its alpha in step
                    // with the power-up fraction while the player charges.
                    hudElements.TryInit(true);
                    hudElements.ResetHUDAlphaVar();
                    hudElements.SetHUDAlpha(0.0f);
                }
            }

            if (null != letterboxHelper)
            {
                letterboxHelper.Allow(true);
            }

            // Read without a null check, so hudPrefab must carry an InteractiveHUD for everything
            // below to work.
            if (!hudElements.gameObject.active)
            {
                hudElements.gameObject.ActivateRecursively();
            }

            hudHealthBarEmpty    = hudElements.hudHealthBarEmpty;
            hudArmorBarEmpty     = hudElements.hudArmorBarEmpty;
            hudHealthBarFill     = hudElements.hudHealthBarFill;
            hudArmorBarFill      = hudElements.hudArmorBarFill;
            hudGaiaBarEmpty      = hudElements.hudGaiaEmpty;
            hudGaiaBarFill       = hudElements.hudGaiaFill;
            hudColossusBarEmpty  = hudElements.hudColossusEmpty;
            hudColossusBarFill   = hudElements.hudColossusFill;

            hudMultiplierLabel     = hudElements.hudMultiplier.GetComponent<UILabel>();
            hudMaxMultiplierLabel  = hudElements.hudMaxMultiplier.GetComponent<UILabel>();
            hudMaxMultiplierShadowLabel = hudElements.hudMaxMultiplierShadow.GetComponent<UILabel>();
            hudCoinsLabel          = hudElements.hudCoinCount.GetComponent<UILabel>();
            hudMeterCountLabel     = hudElements.hudMeterCount.GetComponent<UILabel>();
            hudOrbsLabel           = hudElements.hudOrbCount.GetComponent<UILabel>();
            hudPointsLabel         = hudElements.hudPointCount.GetComponent<UILabel>();

            if (_rr.shouldBeHD)
            {
                hudCoinsLabel.transform.localScale.Scale(new Vector3(1.5f, 1.5f, 1.5f));
                hudMeterCountLabel.transform.localScale.Scale(new Vector3(1.5f, 1.5f, 1.5f));
                hudPointsLabel.transform.localScale.Scale(new Vector3(1.5f, 1.5f, 1.5f));
                hudOrbsLabel.transform.localScale.Scale(new Vector3(1.5f, 1.5f, 1.5f));
            }

            // Filled in the enum order of MapTracker.Area, since SetupMap, ResetHud and Update
            // index this array by casting the area.
            hudMapSections    = new GameObject[4];
            hudMapSections[0] = hudElements.hudCloudMapSection;
            hudMapSections[1] = hudElements.hudCityMapSection;
            hudMapSections[2] = hudElements.hudCaveMapSection;
            hudMapSections[3] = hudElements.hudCoreMapSection;
            
            hudPlayerLocation   = hudElements.hudPlayerLocation;
            origPlayerLocScale  = hudPlayerLocation.transform.localScale;

            hudRecoveryLeft       = hudElements.hudRecoveryBarLeft;
            hudRecoveryMiddle     = hudElements.hudRecoveryBarMiddle;
            hudRecoveryRight      = hudElements.hudRecoveryBarRight;
            // The bonus thumb is searched among the left bar's children only. The middle and right
            // bars have no thumb.
            recoveryLeftThumb     = hudRecoveryLeft.GetComponentInChildren<BonusThumb>();

            if (recoveryLeftThumb)
            {
                origRecoveryThumbPos = recoveryLeftThumb.transform.localPosition;
            }

            recoveryLeftSlider    = hudRecoveryLeft.GetComponent<UISlider>();
            recoveryMiddleSlider  = hudRecoveryMiddle.GetComponent<UISlider>();
            recoveryRightSlider   = hudRecoveryRight.GetComponent<UISlider>();

            // Ensure that the thumb isn't set to this slider by default - messes everything up.
            recoveryLeftSlider.thumb = null;

            hudMissionMsgObj      = hudElements.hudMissionMessage;
            // The x position at this moment becomes the hidden resting place for the mission
            // message slide.
            origMissionMsgPos     = hudMissionMsgObj.transform.localPosition.x;
            hudMissionIconBkg     = hudElements.hudMissionIconBkg;
            GameObject go         = hudElements.hudMissionStatusLabel;
            hudMissionStatusLabel = go.GetComponent<UILabel>();
            go                    = hudElements.hudMissionObjectiveLabel;
            hudMissionObjectiveLabel = go.GetComponent<UILabel>();

            // get weapon activation button
            hudWeaponButtonObj    = hudElements.hudWeaponButton;

            // get weapon timers
            hudWeaponTimerObj            = hudElements.hudWeaponTimer;
            hudWeaponTimerIconObj        = hudElements.hudWeaponTimerIcon;

            if (hudWeaponTimerObj != null)
            {
                hudWeaponTimerProgress       = hudWeaponTimerObj.GetComponent<UISlider>();
                hudWeaponTimerObj.DeactivateRecursively();
            }

            if (hudWeaponTimerIconObj != null)
            {
                hudWeaponTimerIconProgress   = hudWeaponTimerIconObj.GetComponent<UISlider>();
                hudWeaponTimerIconObj.DeactivateRecursively();
            }

            hudMultiplierLabel.text = string.Empty;
            hudMaxMultiplierLabel.text = string.Empty;
            hudMaxMultiplierShadowLabel.text = string.Empty;
            hudPointsLabel.text = string.Empty;
            hudCoinsLabel.text = string.Empty;
            hudMeterCountLabel.text = string.Empty;
            hudMissionStatusLabel.text = string.Empty;
            hudMissionObjectiveLabel.text = string.Empty;

            // For right-handed controls, the weapon button's parent anchor is mirrored the same
            // way SetLeftRightSideHud does it.
            if (_rr.leftRightControls == 1)
            {
                GameObject hudRightSide = hudWeaponButtonObj.transform.parent.gameObject;
                UIAnchor rightSide = hudRightSide.GetComponent<UIAnchor>();
                rightSide.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            }

            // Hands the dialogue controller the NGUI dialogue box, commander icon and text label,
            // so dialogue renders inside this HUD.
            if (_rr.dialogueController)
            {
                _rr.dialogueController.dialogueBox = hudElements.hudDialogueBox;
                _rr.dialogueController.commanderIconPlacement = hudElements.hudCommanderIcon;
                _rr.dialogueController.commanderText = hudElements.hudCommanderText.GetComponent<UILabel>();
            }

            if (pausePrefab)
            {
                _pauseElements = pausePrefab.GetComponent<InteractivePause>();
            }
            
            // Subscribed only when GetHudObjects runs, which Load triggers only while hudElements
            // is still null, so these handlers are added once per HUD instance.
            UIEventListener.Get(pauseElements.resumeButton).onClick += TappedResume;
            UIEventListener.Get(pauseElements.musicToggle).onClick += TappedMusicToggle;
            UIEventListener.Get(pauseElements.sfxToggle).onClick += TappedSfxToggle;
            UIEventListener.Get(pauseElements.voToggle).onClick += TappedVoToggle;
            UIEventListener.Get(pauseElements.quitButton).onClick += TappedQuit;
            musicToggle = pauseElements.musicToggle.GetComponent<UICheckbox>();
            // Each checkbox is ticked when its channel is not muted, and its child label text is
            // picked by the current mute state.
            if (musicToggle)
            {
                musicToggle.isChecked = !_rr.musicMute;
                UILabel checkboxLabel = musicToggle.transform.GetComponentInChildren<UILabel>();
                if (checkboxLabel != null)
                {
                    checkboxLabel.text = _rr.musicMute ? "量 开" : "量 关";
                }
            }
            sfxToggle = pauseElements.sfxToggle.GetComponent<UICheckbox>();
            if (sfxToggle)
            {
                sfxToggle.isChecked = !_rr.sfxMute;
                UILabel checkboxLabel = sfxToggle.transform.GetComponentInChildren<UILabel>();
                if (checkboxLabel != null)
                {
                    checkboxLabel.text = _rr.sfxMute ? "特殊音效 关" : "特殊音效 开";
                }
            }
            voToggle = pauseElements.voToggle.GetComponent<UICheckbox>();
            if (voToggle)
            {
                voToggle.isChecked = !_rr.voMute;
                UILabel checkboxLabel = voToggle.transform.GetComponentInChildren<UILabel>();
                if (checkboxLabel != null)
                {
                    checkboxLabel.text = _rr.voMute ? "音量 关" : "音量 开";
                }
            }

            // get game over elements
            Transform tt = uiCameraObj.transform.FindChild("GameOverScreen");
            if (tt)
            {
                gameOverPrefab = tt.gameObject;
            }
        }
    }

    // Disengages HUD buttons when menus load
    public void DeactivateHUDButtons()
    {
        // Removes the handlers Load and ResetHud added, so taps on the HUD do nothing while menus
        // are open.
        if (hudElements != null)
        {
            UIEventListener.Get(hudElements.hudPauseButton).onClick -= TappedPause;
            UIEventListener.Get(hudElements.hudWeaponButton).onClick -= TappedWeaponButton;
        }
    }

    #region Health and Armor Bars
    /// <summary>
    /// Creates the health bar.
    /// </summary>
    void CreateHealthBar()
    {
        // All segments are hidden first, then the first maxAmount empty and the first amount fill
        // segments are shown. Counts beyond the arrays are skipped: maxAmount 5, amount 3 and
        // 4-slot arrays show empties 0 to 3 and fills 0 to 2.
        if (hudHealthBarEmpty != null)
        {
            for (int i = 0; i < hudHealthBarEmpty.Length; i++)
            {
                hudHealthBarEmpty[i].DeactivateRecursively();
            }
        }

        if (hudHealthBarFill != null)
        {
            for (int i = 0; i < hudHealthBarFill.Length; i++)
            {
                hudHealthBarFill[i].DeactivateRecursively();
            }
        }

        if (healthAbility != null && hudHealthBarEmpty != null && hudHealthBarFill != null)
        {
            for (int i = 0; i < healthAbility.maxAmount; i++)
            {
                if (i >= hudHealthBarEmpty.Length)
                {
                    continue;
                }
                hudHealthBarEmpty[i].ActivateRecursively();
            }

            for (int i = 0; i < healthAbility.amount; i++)
            {
                if (i >= hudHealthBarFill.Length)
                {
                    continue;
                }
                hudHealthBarFill[i].ActivateRecursively();
            }
        }
        // A normal health bar hides the Gaia-colored bar. ColorHealthBar does the reverse.
        NGUITools.SetActive(hudElements.hudGaiaHealthBar, false);
    }

    /// <summary>
    /// Same rebuild as CreateHealthBar, applied to the Gaia bar. It does not toggle the parent bar
    /// objects; ColorHealthBar handles that.
    /// </summary>
    void CreateGaiaBar()
    {
        if (hudGaiaBarEmpty != null)
        {
            for (int i = 0; i < hudGaiaBarEmpty.Length; i++)
            {
                hudGaiaBarEmpty[i].DeactivateRecursively();
            }
        }

        if (hudGaiaBarFill != null)
        {
            for (int i = 0; i < hudGaiaBarFill.Length; i++)
            {
                hudGaiaBarFill[i].DeactivateRecursively();
            }
        }
        
        if (gaiaAbility != null && hudGaiaBarEmpty != null && hudGaiaBarFill != null)
        {
            for (int i = 0; i < gaiaAbility.maxAmount; i++)
            {
                if (i >= hudGaiaBarEmpty.Length)
                {
                    continue;
                }
                hudGaiaBarEmpty[i].ActivateRecursively();
            }

            for (int i = 0; i < gaiaAbility.amount; i++)
            {
                if (i >= hudGaiaBarFill.Length)
                {
                    continue;
                }
                hudGaiaBarFill[i].ActivateRecursively();
            }
        }
    }

    /// <summary>
    /// Creates the armor bar.
    /// </summary>
    void CreateArmorBar()
    {
        // Same rebuild as CreateHealthBar, applied to armor, and it also makes sure the Colossus
        // armor bar is hidden.
        if (hudArmorBarEmpty != null)
        {
            for (int i = 0; i < hudArmorBarEmpty.Length; i++)
            {
                hudArmorBarEmpty[i].DeactivateRecursively();
            }
        }

        if (hudArmorBarFill != null)
        {
            for (int i = 0; i < hudArmorBarFill.Length; i++)
            {
                hudArmorBarFill[i].DeactivateRecursively();
            }
        }

        if (armorAbility != null && hudArmorBarEmpty != null && hudArmorBarFill != null)
        {
            for (int i = 0; i < armorAbility.maxAmount; i++)
            {
                if (i >= hudArmorBarEmpty.Length)
                {
                    continue;
                }
                hudArmorBarEmpty[i].ActivateRecursively();
            }

            for (int i = 0; i < armorAbility.amount; i++)
            {
                if (i >= hudArmorBarFill.Length)
                {
                    continue;
                }
                hudArmorBarFill[i].ActivateRecursively();
            }
        }

        // Ensure Colossus armor bar is deactivated
        NGUITools.SetActive(hudElements.hudColossusArmorBar, false);
    }

    /// <summary>
    /// Same rebuild for the Colossus bar, called from ColorArmorBar after that method swaps the
    /// visible bar objects.
    /// </summary>
    void CreateColossusBar()
    {
        if (hudColossusBarEmpty != null)
        {
            for (int i = 0; i < hudColossusBarEmpty.Length; i++)
            {
                hudColossusBarEmpty[i].DeactivateRecursively();
            }
        }

        if (hudColossusBarFill != null)
        {
            for (int i = 0; i < hudColossusBarFill.Length; i++)
            {
                hudColossusBarFill[i].DeactivateRecursively();
            }
        }

        if (colossusAbility != null && hudColossusBarEmpty != null && hudColossusBarFill != null)
        {
            for (int i = 0; i < colossusAbility.maxAmount; i++)
            {
                if (i >= hudColossusBarEmpty.Length)
                {
                    continue;
                }
                hudColossusBarEmpty[i].ActivateRecursively();
            }

            for (int i = 0; i < colossusAbility.amount; i++)
            {
                if (i >= hudColossusBarFill.Length)
                {
                    continue;
                }
                hudColossusBarFill[i].ActivateRecursively();
            }
        }
    }
    #endregion

    #region Recovery Bar Functions
    /// <summary>
    /// Sets how many recovery blocks we have.
    /// </summary>
    public void UpdateRecoveryBarCount(bool withEffects, bool ignoreLastCount)
    {
        // Bars are hidden by a negative local y and shown by flipping y to positive. This method
        // only reveals bars; UpdateRecoveryBar and ClearRecoveryBar hide them again.
        if (hudRecoveryLeft == null || hudRecoveryMiddle == null || hudRecoveryRight == null)
        {
            return;
        }

        // && binds tighter than ||, so this returns when _rr is null, or when the count is
        // unchanged and ignoreLastCount is false.
        if (null == _rr || !ignoreLastCount && _lastRecoveryBarCount == _rr.recoveryBarCount)
        {
            return;
        }
        _lastRecoveryBarCount = _rr.recoveryBarCount;

        Vector3 pos;

        // A count of 3 reveals the right bar, 2 or more the middle one, and 1 or more the left one
        // but only while recovery is above 0.
        if (_rr.recoveryBarCount == 3)
        {
            pos = hudRecoveryRight.transform.localPosition;
            if (pos.y < 0.0f)
            {
                hudRecoveryRight.transform.localPosition = new Vector3(pos.x, pos.y * -1.0f, pos.z);
            }
        }

        if (_rr.recoveryBarCount >= 2)
        {
            pos = hudRecoveryMiddle.transform.localPosition;
            if (pos.y < 0.0f)
            {
                hudRecoveryMiddle.transform.localPosition = new Vector3(pos.x, pos.y * -1.0f, pos.z);
            }
        }

        if (_rr.recoveryBarCount >= 1 && _rr.recovery > 0)
        {
            pos = hudRecoveryLeft.transform.localPosition;
            if (pos.y < 0.0f)
            {
                hudRecoveryLeft.transform.localPosition = new Vector3(pos.x, pos.y * -1.0f, pos.z);
            }
        }
    }
    #endregion
    // Check to see if we get any info for taking damage.
    public void HUDTakeDamage()
    {
        // Reads the current amounts and hides the fill segment at index amount - 1. Armor is hit
        // before health: armor 2 hides armor fill 1, while armor 0 and health 3 hides health fill
        // 2.
        int armorTaken = 0;
        int healthTaken = 0;

        if (armorAbility != null)
        {
            armorTaken = armorAbility.amount;
        }

        if (healthAbility != null)
        {
            healthTaken = healthAbility.amount;
        }


        // If we aren't using armor - set health display...
        if (!_rr.charComp.usingGaiaAttribute && !_rr.charComp.usingColossusAttribute)
        {
            if (armorTaken > 0)
            {
                if (armorTaken - 1 < hudArmorBarFill.Length)
                {
                    hudArmorBarFill[armorTaken - 1].DeactivateRecursively();
                }
            }
            else if (healthTaken > 0)
            {
                if (healthTaken - 1 < hudHealthBarFill.Length)
                {
                    hudHealthBarFill[healthTaken - 1].DeactivateRecursively();
                }

            }
        }
        else if (_rr.charComp.usingGaiaAttribute)
        {
            // Colorized Health Bar!
            int gaiaTaken = 0;
            if (gaiaAbility != null)
            {
                gaiaTaken = gaiaAbility.amount;
            }
            
            if (gaiaTaken > 0)
            {
                if (gaiaTaken - 1 < hudGaiaBarFill.Length)
                {
                    hudGaiaBarFill[gaiaTaken - 1].DeactivateRecursively();
                }
            }
        }
        else if (_rr.charComp.usingColossusAttribute)
        {
            int colossusTaken = 0;
            if (colossusAbility != null)
            {
                colossusTaken = colossusAbility.amount;
            }

            if (colossusTaken > 0)
            {
                if (colossusTaken - 1 < hudColossusBarFill.Length)
                {
                    hudColossusBarFill[colossusTaken - 1].DeactivateRecursively();
                }
            }
        }
    }

    /// <summary>
    /// Unity objects test false once destroyed, so these checks pick whichever regen form exists.
    /// DestroyImmediate removes the blocks this frame, before any new ones are spawned.
    /// </summary>
    public void ClearRegenBlocks(bool activateEmptyBars)
    {
        if (leftBlock && rightBlock)
        {
            if (activateEmptyBars && healthAbility != null && healthAbility.maxAmount > 0)
            {
                // With activateEmptyBars set, the empty segment at max(0, amount - 1) is shown
                // again. For example, amount 0 re-shows segment 0.
                hudHealthBarEmpty[Mathf.Max(0, healthAbility.amount - 1)].ActivateRecursively();
            }
            DestroyImmediate(leftBlock.gameObject);
            DestroyImmediate(rightBlock.gameObject);
            _leftBlock = null;
            _rightBlock = null;
        }
        else if (centerBlock)
        {
            if (activateEmptyBars && healthAbility != null && healthAbility.maxAmount > 0)
            {
                hudHealthBarEmpty[Mathf.Max(0, healthAbility.amount - 1)].ActivateRecursively();
                // At one health or less, the center form also restores the health icon, which
                // SpawnHealthRechargeGUI hid.
                if (healthAbility.amount <= 1)
                {
                    NGUITools.SetActive(hudElements.hudHealthIcon, true);
                }
            }
            DestroyImmediate(centerBlock.gameObject);
            _centerBlock = null;
        }
    }

    /// <summary>
    /// Does nothing in Gaia mode. Otherwise healthAbility must be set: it shows fill amount - 1,
    /// clears the regen blocks and starts a new regen display while health is still below max and
    /// regen is allowed.
    /// </summary>
    public void HUDHealHealth()
    {
        if (_rr.charComp.usingGaiaAttribute)
        {
            return;
        }

        int healthTaken = healthAbility.amount;

        if (healthTaken - 1 < hudHealthBarFill.Length)
        {
            hudHealthBarFill[healthTaken - 1].ActivateRecursively();
            ClearRegenBlocks(true);

                if (healthAbility.amount < healthAbility.maxAmount && healthAbility.allowRegen)
                {
                    SpawnHealthRechargeGUI(healthAbility);
                }
            }
        }

	/// <summary>
	/// Shows armor fill amount - 1. Like HUDTakeDamage, it only checks the upper bound of the
	/// index.
	/// </summary>
	public void HUDRepairArmor()
	{
		int repairAmount = armorAbility.amount;

		if (repairAmount - 1 < hudArmorBarFill.Length)
		{
			hudArmorBarFill[repairAmount - 1].ActivateRecursively();
		}
	}

    /// <summary>
    /// Fills all HUD gui style references from our gui skin.
    /// </summary>
    void FillGUIStyles()
    {
        // Style references are read by fixed index 0 to 45 of customStyles, so the skin must keep
        // all 46 custom styles in exactly this order.
        if (null == hudSkin)
        {
            return;
        }

        gsHudDpad = hudSkin.customStyles[0];
        gsHudDpadBase = hudSkin.customStyles[1];
        gsHudDpadFill01 = hudSkin.customStyles[2];
        gsHudDpadFill02 = hudSkin.customStyles[3];
        gsHudDpadFill03 = hudSkin.customStyles[4];
        gsHudDpadFill04 = hudSkin.customStyles[5];
        gsHudDpadSpin01 = hudSkin.customStyles[6];
        gsHudDpadSpin02 = hudSkin.customStyles[7];

        gsHudPause = hudSkin.customStyles[8];
        gsHudMeterLabel = hudSkin.customStyles[9];
        gsHudScoreLabel = hudSkin.customStyles[10];
        gsHudCurrencyLabel = hudSkin.customStyles[11];
        gsHudObjectiveLabel = hudSkin.customStyles[12];
        gsHudMultLabel = hudSkin.customStyles[13];
        gsHudCurrencyCountLabel = hudSkin.customStyles[14];
        gsHudStatsLabel = hudSkin.customStyles[15];

        gsHudReticle = hudSkin.customStyles[16];
        gsHudCoinLabel = hudSkin.customStyles[17];
        gsHudPowerLabel = hudSkin.customStyles[18];

        gsHudGoLabel = hudSkin.customStyles[19];
        gsHudGoStatBg = hudSkin.customStyles[20];
        gsHudButton = hudSkin.customStyles[21];
        gsHudGcFbButton = hudSkin.customStyles[22];
        gsHudGcIcon = hudSkin.customStyles[23];
        gsHudFbIcon = hudSkin.customStyles[24];
        gsHudGoStats = hudSkin.customStyles[25];

        gsHudPauseLabel = hudSkin.customStyles[26];
        gsHudPauseMissionBg = hudSkin.customStyles[27];
        gsHudButtonOn = hudSkin.customStyles[28];

        gsHudQuitBg = hudSkin.customStyles[29];
        gsHudQuitButton = hudSkin.customStyles[30];

        gsHudRecoverySliderBg = hudSkin.customStyles[31];
        gsHudRecoverySlider = hudSkin.customStyles[32];

        gsHudMissionLabelRev = hudSkin.customStyles[33];

        gsHudCycleLabel = hudSkin.customStyles[34];
        gsHudCycleFrameBottomLeft = hudSkin.customStyles[35];
        gsHudCycleFrameBottomRight = hudSkin.customStyles[36];
        gsHudCycleFrameDivider = hudSkin.customStyles[37];
        gsHudCycleFrameTopLeft = hudSkin.customStyles[38];
        gsHudCycleFrameTopRight = hudSkin.customStyles[39];
        gsHudCycleCategoryLabel = hudSkin.customStyles[40];
        gsHudCycleValueLabel = hudSkin.customStyles[41];
        gsHudCycleCountLabel = hudSkin.customStyles[42];

        gsHudObjectiveBg = hudSkin.customStyles[43];

        gsHudCurrencyCoin = hudSkin.customStyles[44];
        gsHudCurrencyPower = hudSkin.customStyles[45];
    }

    /// <summary>
    /// Initializes HUD functionality based on player abilities.
    /// </summary>
    public void Setup()
    {
        // Health and armor references are refreshed only while active, so a run without them keeps
        // whatever references were stored before. Gaia and Colossus use as, which gives null when
        // the stored ability has another type.
        bHealthActive = _rr.charComp.GetHealthActive();
        bArmorActive = _rr.charComp.GetArmorActive();

        if (bHealthActive)
        {
            healthAbility = _rr.charComp.abilityManager.abilities[AbilityType.Health] as Ability_Health;
        }

        if (bArmorActive)
        {
            armorAbility = _rr.charComp.abilityManager.abilities[AbilityType.Armor] as Ability_Armor;
        }

        gaiaAbility = _rr.charComp.abilityManager.abilities[AbilityType.Gaia] as Ability_Gaia;
        colossusAbility = _rr.charComp.abilityManager.abilities[AbilityType.Colossus] as Ability_Colossus;
    }

    /// <summary>
    /// Processes all time based updates for HUD functionality.
    /// </summary>
    private void Update()
    {
        // Nothing happens until Init has found the singleton and its camera component.
        if (null == _rr || null == _rr.camComp)
        {
            return;
        }

        // Escape toggles pause through the same path as the pause button, but only while the HUD
        // object is active.
        if (hudElements && hudElements.gameObject.active && Input.GetKeyDown(KeyCode.Escape))
        {
            TappedPause(null);
        }

        float dt = Time.deltaTime;

        #region Mission Msg Displayer
        // Slides in at 2000 units per second, capped at x = 0: at 60 frames per second that is
        // about 33 per frame. After the display time it slides back to the resting x, except while
        // stunned, when FlipOutHUD moves the message.
        if (missionMsgDisplayTimer < missionMsgDisplayTime && null != hudMissionMsgObj)
        {
            Vector3 curPos = hudMissionMsgObj.transform.localPosition;
            hudMissionMsgObj.transform.localPosition = new Vector3(Mathf.Min(curPos.x + (2000 * dt), 0.0f), curPos.y, curPos.z);
            missionMsgDisplayTimer += dt;
        }
        else if (!_rr.charComp.stunned && hudMissionMsgObj != null)
        {
            if (hudMissionMsgObj.transform.localPosition.x > origMissionMsgPos)
            {
                Vector3 curPos = hudMissionMsgObj.transform.localPosition;
                hudMissionMsgObj.transform.localPosition = new Vector3(Mathf.Max(curPos.x - (2000 * dt), origMissionMsgPos), curPos.y, curPos.z);
            }
        }
        #endregion

        #region GameOver Update
        if (!_rr.charComp.alive)
        {
            if (null == _rr.splosionScene || _rr.splosionScene.state == SplosionSceneState.Splode)
            {
                fDisplayGameOverTimer += dt;
            }
        }
        #endregion

        #region HUD Flip Out Animation
        // Stun shakes the HUD every frame. Afterwards, offset and alpha ease toward 1 at rate dt ×
        // 2, snap to 1 past 0.95 and re-roll the stun targets.
        if (_rr.charComp.stunned)
        {
            FlipOutHUD();
        }
        else if (bHudFlipOut)
        {
            fOffsetX = Mathf.Lerp(fOffsetX, 1.0f, dt * 2.0f);
            currentHudBgColor.a = Mathf.Lerp(currentHudBgColor.a, 1.0f, dt * 2.0f);
            hudElements.SetHUDAlpha(currentHudBgColor.a);

            if (currentHudBgColor.a >= 0.95f && fOffsetX >= 0.95f)
            {
                bHudFlipOut = false;
                currentHudBgColor.a = 1.0f;
                hudElements.SetHUDAlpha(currentHudBgColor.a);
                fOffsetX = 1.0f;
                stunnedOffset1 = UnityEngine.Random.value;
                stunnedOffset2 = UnityEngine.Random.value;
                stunnedOffset3 = UnityEngine.Random.value;
            }
        }
        #endregion

        Vector3 fallingGuidePos = Vector3.zero;
        #region Map Update
        if (_rr.mapTracker != null && hudPlayerLocation != null)
        {
            fallingGuidePos = Vector3.zero;
            // The area is sampled before UpdateMapTracker runs, so a change made by that call
            // shows up as a difference from tempArea.
            MapTracker.Area tempArea = _rr.mapTracker.currentArea;
            if (null != _rr.fallingGuide)
            {
                // Position within the current fall: total distance of all runs minus the completed falls.
                fallingGuidePos = _rr.mapTracker.UpdateMapTracker(_rr.cycleTracker - _rr.cycleStats.cyclesComplete * _rr.fallingGuide.length);
            }

            // This only works on the first run of a cycle because we're using cycleTracker - add a function within this to fix issue.
            if (tempArea != _rr.mapTracker.currentArea || hudPlayerLocation.transform.localPosition == Vector3.zero || (tempArea == 0 && _rr.mapTracker.currentArea == 0))
            {
                // Set the player position on the map to final location.
                if (tempArea != _rr.mapTracker.currentArea)
                {
                    hudMapSections[(int)tempArea].DeactivateRecursively();
                    hudMapSections[(int)_rr.mapTracker.currentArea].ActivateRecursively();
                }
                hudPlayerLocation.transform.localPosition = fallingGuidePos;
            }

            // Determine distance of player location from mapSection
            // Default dist of 30, slider value is constantly sliding between 15 and 30 distances. 
            float pointScale = Mathf.PingPong(Time.time, maxPointScale - minPointScale) + minPointScale;
            hudPlayerLocation.transform.localScale = new Vector3(origPlayerLocScale.x * pointScale, origPlayerLocScale.y * pointScale, origPlayerLocScale.z * pointScale);
        }
        #endregion

        #region HUD Update Text and Variable Displays
        // Values above 1 show as a number with "x", for example 3 gives "3x". Below that, the text
        // is cleared only when no fade-to-black tweens are pending, so a running fade stays
        // visible until it finishes.
        if (hudMultiplierLabel != null)
        {
            if (_rr.charComp.multiplier > 1)
            {
                hudMultiplierLabel.text = _rr.charComp.multiplier.ToString("N0") + "x";
            }
            else
            {
                if (hudMultiplierTweenColors.Count <= 0)
                {
                    hudMultiplierLabel.text = string.Empty;
                }
            }
        }

        if (hudMaxMultiplierLabel != null)
        {
            hudMaxMultiplierLabel.text = _rr.charComp.maxMultiplierLabelText;
        }

        if (hudMaxMultiplierShadowLabel != null)
        {
            hudMaxMultiplierShadowLabel.text = _rr.charComp.maxMultiplierLabelText;
        }

        // "N0" adds group separators in the current culture and drops decimals, for example 12345
        // becomes "12,345".
        if (hudCoinsLabel != null)
        {
            hudCoinsLabel.text = _rr.charComp.coins.ToString("N0");
        }

        if (hudOrbsLabel != null)
        {
            hudOrbsLabel.text = _rr.charComp.powerOrbs.ToString("N0");
        }

        if (hudPointsLabel != null)
        {
            hudPointsLabel.text = _rr.charComp.score.ToString("N0");
        }

        if (hudMeterCountLabel != null)
        {
            hudMeterCountLabel.text = _rr.distance.ToString("N0");
        }
        #endregion

        // Runs before the pause check, so health regen keeps advancing while paused. Everything
        // after the check is skipped while paused.
        UpdateHealthRecharge();

        #region Handle System Alert for Tutorial
        if (_rr.isPaused)
        {
            return;
        }

        if (!_rr.input.isCharged)
        {
            powerUpSuitVOTimer += dt;
        }

        // The touch prompt needs 4.5 accumulated uncharged seconds, a living player, no touch or
        // charge and no ready mode. It plays at most once until Load resets the flag.
        if (null != _rr.fallingGuide && _rr.charComp.alive && powerUpSuitVOTimer >= 4.5f && !playedPowerUpSuitVO && !_rr.input.isCharged && !_rr.input.isTouching && !_rr.isInReadyMode)
        {
            _rr.dialogueController.ShowDialogue(EDialogueID.dialogue_touch_the_screen, true);
            playedPowerUpSuitVO = true;
        }
        #endregion

        UpdateRecoveryBar();

        UpdateTimers();
    }

    void UpdateHealthRecharge()
    {
        // Advances at most one regen step per frame once regen reaches the threshold. The pair
        // form steps by 100 / rechargeFill.Length, so 4 fills give thresholds 25, 50, 75 and 100.
        // The center form steps by 20 and shows the health icon at 100.
        if (leftBlock == null && rightBlock == null && centerBlock == null)
        {
            return;
        }

        if (_rr.charComp.usingGaiaAttribute)
        {
            return;
        }

        if (healthAbility != null && healthAbility.regen >= healthRechargeIntervals)
        {
            if ((leftBlock) && (rightBlock))
            {
                leftBlock.IncrementRecharge();
                rightBlock.IncrementRecharge();
                healthRechargeIntervals += (100.0f / leftBlock.rechargeFill.Length);
            }
            else
            {
                // Reached when the pair is incomplete, so the center block must exist here. The
                // guard at the top ensures at least one block is present.
                centerBlock.IncrementRecharge();
                healthRechargeIntervals += (100.0f / 5);

                if (healthRechargeIntervals >= 100)
                {
                    NGUITools.SetActive(hudElements.hudHealthIcon, true);
                }
            }
        }
    }

    /// <summary>
    /// While the weapon timer is visible it shows either the weapon's remaining duration or the
    /// recharge progress. Once recharge reaches its maximum, the timers hide and the weapon button
    /// returns. With a maximum of 1 and dt of 0.25, that takes four frames.
    /// </summary>
    void UpdateTimers()
    {
        float dt = Time.deltaTime;

        // Check missile HUD timers
        if (_rr.charComp.AreWeaponsAvailable())
        {
            if (hudWeaponTimerObj != null && hudWeaponTimerObj.active)
            {
                if (_rr.charComp.weapon_Missile.duration > 0.0f)
                {
                    float scaledProgress = _rr.charComp.currentWeapon.duration / _rr.charComp.currentWeapon.maxDuration;
                    hudWeaponTimerProgress.sliderValue = scaledProgress;
                    hudWeaponTimerIconProgress.sliderValue = scaledProgress;
                }
                else
                {
                    fMissileRechargeTimer += dt;
                    float scaledProgress = fMissileRechargeTimer / fMaxMissileRechargeTime;

                    hudWeaponTimerProgress.sliderValue = scaledProgress;
                    hudWeaponTimerIconProgress.sliderValue = scaledProgress;
                }
            }

            // Check timer
            if (fMissileRechargeTimer >= fMaxMissileRechargeTime)
            {
                hudWeaponTimerObj.DeactivateRecursively();
                hudWeaponTimerIconObj.DeactivateRecursively();
                hudWeaponButtonObj.ActivateRecursively();
                fMissileRechargeTimer = 0.0f;
                fMaxMissileRechargeTime = 1.0f;
            }
        }

        // Magnet & Uber Timers

        if (magnetIconTimer)
        {
            fCurMagnetTime -= dt;
            float progress = Mathf.InverseLerp(0.0f, fTotalMagnetTime, fCurMagnetTime);
            magnetIconTimer.sliderValue = progress;
            magnetAbilityTimer.sliderValue = progress;
            
            if (progress <= 0.0f)
            {
                Destroy(magnetIconTimer.gameObject);
                Destroy(magnetAbilityTimer.gameObject);
                fTotalMagnetTime = 0.0f;
                fCurMagnetTime = 0.0f;
                _rr.charComp.DeactivateMagnet(true);
            }
        }

        if (uberIconTimer)
        {
            fCurUberTime -= dt;
            // Max with float.Epsilon keeps a zero maxUberInterpDiff from dividing by zero. For
            // example, last 120, interp 100 and max difference 40 give 0.5.
            float progress = Mathf.Clamp01((float)(lastUberCoinInterp - _rr.movComp.interp) / Mathf.Max(float.Epsilon, maxUberInterpDiff));
            uberIconTimer.sliderValue = progress;
            uberAbilityTimer.sliderValue = progress;
            if (progress <= 0.0f)
            {
                Destroy(uberIconTimer.gameObject);
                Destroy(uberAbilityTimer.gameObject);
                fTotalUberTime = 0.0f;
                fCurUberTime = 0.0f;
                _rr.charComp.DeactivateUberCoin(true);
            }
        }
    }

    /// <summary>
    /// Only zeroes fCurUberTime. The uber slider reads track interpolation, so this does not change
    /// the displayed progress.
    /// </summary>
    public void ResetUberTimer()
    {
        if (fCurUberTime > float.Epsilon)
        {
            fCurUberTime = 0.0f;
        }
    }

    void UpdateRecoveryBar()
    {
        UpdateRecoveryBarCount(true, false);

        // Let's slide the thumbs up!
        float recoveryFillAmount = _rr.recovery % _rr.recoveryRollover;
        float fillProgress = recoveryFillAmount == 0.0f ? 1.0f : MathS.Clamp(recoveryFillAmount / _rr.recoveryRollover, 0.0f, 1.0f);

        // Empty recovery hides the thumb and drops the coin label to "x2" with a doubler, or to
        // nothing without one.
        if (_rr.recovery <= 0.0f)
        {
            if (recoveryLeftThumb != null && recoveryLeftThumb.gameObject.active)
            {
                recoveryLeftThumb.gameObject.DeactivateRecursively();
                if (_rr.charComp.hasCoinDoubler)
                {
                    hudElements.coinMultLabel.text = "x2";
                }
                else
                {
                    hudElements.coinMultLabel.text = string.Empty;
                }
            }
        }

        if (recoveryLeftSlider != null && recoveryLeftSlider.sliderValue < 1.0f)
        {
            if (recoveryLeftThumb.thumbAlpha <= 0.0f || !recoveryLeftThumb.gameObject.active)
            {
                recoveryLeftThumb.gameObject.ActivateRecursively();
                recoveryLeftThumb.SetBonusLabel("Bonus x" + _rr.recoveryMultiple.ToString("N0"));
            }

            // Clamping from below at the previous value means the slider never moves back during a
            // fill. If a fill is under way and progress reads 1, it becomes 0, the slider jumps to
            // 1, and the reset branch runs on the next frame.
            float backup = recoveryLeftSlider.sliderValue;
            if (backup > 0.0f && fillProgress == 1.0f)
            {
                fillProgress = 0.0f;
            }

            recoveryLeftSlider.sliderValue = Mathf.Clamp(Mathf.Lerp(1.0f, 0.0f, fillProgress), backup, 1.0f);

            // attach the thumb once the slider has moved far enough
            if (recoveryLeftSlider.thumb == null && recoveryLeftSlider.sliderValue >= 0.2f)
            {
                recoveryLeftSlider.thumb = recoveryLeftThumb.transform;
                recoveryLeftSlider.sliderValue = Mathf.Clamp(Mathf.Lerp(1.0f, 0.0f, fillProgress), backup, 1.0f);
                recoveryLeftSlider.ForceUpdate();
            }
        }
        // Reset
        else if (recoveryLeftSlider != null && recoveryLeftSlider.thumb != null )
        {
            // At a full slider the thumb is detached and restored, and one visible bar is hidden,
            // right first, then middle, by negating its y. Each rollover therefore removes one
            // bar.
            recoveryLeftSlider.thumb = null; // detaches thumb
            recoveryLeftSlider.sliderValue = 0.0f;
            recoveryLeftThumb.transform.localPosition = origRecoveryThumbPos;

            Vector3 pos;
            if (hudRecoveryRight.transform.localPosition.y > 0.0f)
            {
                pos = hudRecoveryRight.transform.localPosition;
                hudRecoveryRight.transform.localPosition = new Vector3(pos.x, pos.y * -1.0f, pos.z);
            }
            else if (hudRecoveryMiddle.transform.localPosition.y > 0.0f)
            {
                pos = hudRecoveryMiddle.transform.localPosition;
                hudRecoveryMiddle.transform.localPosition = new Vector3(pos.x, pos.y * -1.0f, pos.z);
            }
        }
    }

    /// <summary>
    /// Empties all three sliders, hides the thumb and hides every visible bar, unlike
    /// UpdateRecoveryBar, which hides one bar per rollover.
    /// </summary>
    public void ClearRecoveryBar()
    {
        if (recoveryLeftSlider.thumb != null)
        {
            recoveryLeftSlider.thumb = null; // detaches thumb
        }

        recoveryLeftSlider.sliderValue = 0.0f;
        recoveryMiddleSlider.sliderValue = 0.0f;
        recoveryRightSlider.sliderValue = 0.0f;
        recoveryLeftThumb.gameObject.DeactivateRecursively();

        Vector3 pos;
        if (hudRecoveryLeft.transform.localPosition.y > 0.0f)
        {
            pos = hudRecoveryLeft.transform.localPosition;
            hudRecoveryLeft.transform.localPosition = new Vector3(pos.x, pos.y * -1.0f, pos.z);
        }

        if (hudRecoveryMiddle.transform.localPosition.y > 0.0f)
        {
            pos = hudRecoveryMiddle.transform.localPosition;
            hudRecoveryMiddle.transform.localPosition = new Vector3(pos.x, pos.y * -1.0f, pos.z);
        }

        if (hudRecoveryRight.transform.localPosition.y > 0.0f)
        {
            pos = hudRecoveryRight.transform.localPosition;
            hudRecoveryRight.transform.localPosition = new Vector3(pos.x, pos.y * -1.0f, pos.z);
        }
    }

    #region Hud Animation Functions - Hud Flip Out

    void FlipOutHUD()
    {
        bHudFlipOut = true;
        // The stun fraction picks one of three bands. Each band eases toward its own random offset
        // and drifts the message with a random speed. With int arguments, Random.Range excludes
        // the maximum, so the first band draws -100 to 749.
        float timePer = _rr.charComp.GetStunTimePer();
        float moveRange = 0.0f;
        if (timePer >= 0.66666f)
        {
            fOffsetX = Mathf.Lerp(fOffsetX, stunnedOffset1, Time.deltaTime * 2);
            moveRange = UnityEngine.Random.Range(-100, 750);
        }
        else if (timePer >= 0.333333f)
        {
            fOffsetX = Mathf.Lerp(fOffsetX, stunnedOffset2, Time.deltaTime * 2);
            moveRange = UnityEngine.Random.Range(-500, -100);
        }
        else
        {
            fOffsetX = Mathf.Lerp(fOffsetX, stunnedOffset3, Time.deltaTime * 2);
            moveRange = UnityEngine.Random.Range(100, 750);            
        }
        fOffsetX = Mathf.Clamp01(fOffsetX);

        // Alpha jitters by up to ±0.5 scaled by the stun fraction and is clamped to 0..1, so the
        // shaking fades as the fraction drops.
        currentHudBgColor.a += UnityEngine.Random.Range(-0.5f, 0.5f) * timePer;
        currentHudBgColor.a = Mathf.Clamp01(currentHudBgColor.a);
        hudElements.SetHUDAlpha(currentHudBgColor.a);

        // The mission labels are overwritten every stunned frame, and the next SetLatestMissionMsg
        // replaces them.
        hudMissionObjectiveLabel.text = "ERROR ---EMP DETECTED---";
        hudMissionStatusLabel.text = "MALFUNCTION";

        Vector3 temp = hudMissionMsgObj.transform.localPosition;
        float dt = Time.deltaTime;
        float newX = temp.x + moveRange * dt;       
        // Drift stays between the hidden resting x and 0, so the message never leaves its slide
        // track.
        hudMissionMsgObj.transform.localPosition = new Vector3(Mathf.Clamp(newX, origMissionMsgPos, 0.0f), temp.y, temp.z);
    }
    #endregion

    /// <summary>
    /// Draws and processes all time based updates for HUD visual functionality.
    /// </summary>
    public void Draw()
    {
        // Uses GUI calls, so it must be called during an OnGUI pass. Later calls draw on top,
        // which keeps the quit dialog above the stick and the other screens.
        float deltaTime = AverageDeltaTime.DtOnGUI;

        if (hudSkin)
        {
            GUI.skin = hudSkin;
        }

        if (!_rr.isPaused)
        {
            DrawDpadStick();
        }
        else if (!displayingBonusMsg && _rr.charComp.alive)
        {
            DrawPauseScreen();
        }

        if (!_rr.charComp.alive)
        {
            if (null != _rr.splosionScene && _rr.splosionScene.state == SplosionSceneState.Splode || null == _rr.splosionScene)
            {
                if (gameOverPrefab.active)
                {
                    UpdateGameOverScreen();
                }
            }
        }

        if (quitConfirm)
        {
            DrawQuitConfirmation();
        }
    }

    #region Feedback Functions
    /// <summary>
    /// Plays the select sound when unmuting and the back sound when muting, then stores the flag. A
    /// null source skips the analytics event.
    /// </summary>
    public void TappedMusicMute(string viaWhat, bool muted)
    {
        if (!muted)
        {
            SpawnSoundOnMenuSelect();
        }
        else
        {
            SpawnSoundOnMenuBack();
        }

        _rr.musicMute = muted;

        if (viaWhat != null)
        {
            if (_rr.musicMute)
            {
                FlurryBinding.logEvent("Tapped Music Mute via " + viaWhat, false);
            }
            else
            {
                FlurryBinding.logEvent("Tapped Music Unmute via " + viaWhat, false);
            }
        }
    }

    /// <summary>
    /// Stores the flag before playing any sound, and plays the select sound only when unmuting.
    /// Muting plays no sound here.
    /// </summary>
    public void TappedSfxMute(string viaWhat, bool muted)
    {
        _rr.sfxMute = muted;

        if (viaWhat != null)
        {
            if (_rr.sfxMute)
            {
                FlurryBinding.logEvent("Tapped SFX Mute via " + viaWhat, false);
            }
            else
            {
                FlurryBinding.logEvent("Tapped SFX Unmute via " + viaWhat, false);
            }
        }

        if (!muted)
        {
            SpawnSoundOnMenuSelect();
        }
    }

    /// <summary>
    /// Same order as TappedMusicMute: sound first, then the voice-over flag, then the analytics
    /// event when a source is given.
    /// </summary>
    public void TappedVoMute(string viaWhat, bool muted)
    {
        if (!muted)
        {
            SpawnSoundOnMenuSelect();
        }
        else
        {
            SpawnSoundOnMenuBack();
        }

        _rr.voMute = muted;

        if (viaWhat != null)
        {
            if (_rr.voMute)
            {
                FlurryBinding.logEvent("Tapped SFX Mute via " + viaWhat, false);
            }
            else
            {
                FlurryBinding.logEvent("Tapped SFX Unmute via " + viaWhat, false);
            }
        }
    }
    #endregion

    #region Pause and Unpause, Resume, Quit, etc... Functions
    /// <summary>
    /// Processes game state ramifications for pause and unpause.
    /// </summary>
    /// <param name="shouldPause"></param>
    public void ProcessPause(bool shouldPause)
    {
        // Pausing saves the local high distance and score, slows time, activates the pause panel,
        // fills the mission slots, saves prefs and starts score reporting. Unpausing reverses
        // these steps and removes the cloned mission icons.
        _rr.isPaused = shouldPause;

        if (_rr.isPaused)
        {
			_rr.SaveLocalHighDistance();
            if (null != _rr.charComp)
            {
				_rr.charComp.SaveLocalHighScore();
            }

            _rr.UpdatePausedTimeScale(true);

            if (null != letterboxHelper)
            {
                letterboxHelper.Disallow(false);
            }

            if (pauseElements)
            {
                if (!pauseElements.gameObject.active)
                {
                    pauseElements.gameObject.ActivateRecursively();
                }

                if (pauseElements.pauseMissionsObj)
                {
                    TweenPosition tp = pauseElements.pauseMissionsObj.GetComponent<TweenPosition>();
                    if (tp)
                    {
                        tp.Play(true);
                    }
                }

                int i = 0;
                int nullMissions = 0;
                // Slots 1 to 3 map to array entries 0 to 2. The reward and progress labels are
                // cleared first so values from a previous pause never linger.
                for (i = 0; i < _rr.charComp.missionManager.assignedMissions.Length; i++)
                {
                    GameObject parent = null;
                    UILabel missionDescription = null;
                    UILabel missionRewardLabel = null;
                    UILabel missionProgressLabel = null;

                    if (i == 0)
                    {
                        parent = pauseElements.missionIconSlot1;
                        missionDescription = pauseElements.missionDescription1;
                        missionRewardLabel = pauseElements.missionReward1;
                        missionProgressLabel = pauseElements.missionProgress1;

                        //Reset
                        missionRewardLabel.text = string.Empty;
                        missionProgressLabel.text = string.Empty;
                    }
                    else if (i == 1)
                    {
                        parent = pauseElements.missionIconSlot2;
                        missionDescription = pauseElements.missionDescription2;
                        missionRewardLabel = pauseElements.missionReward2;
                        missionProgressLabel = pauseElements.missionProgress2;

                        //Reset
                        missionRewardLabel.text = string.Empty;
                        missionProgressLabel.text = string.Empty;
                    }
                    else if (i == 2)
                    {
                        parent = pauseElements.missionIconSlot3;
                        missionDescription = pauseElements.missionDescription3;
                        missionRewardLabel = pauseElements.missionReward3;
                        missionProgressLabel = pauseElements.missionProgress3;

                        //Reset
                        missionRewardLabel.text = string.Empty;
                        missionProgressLabel.text = string.Empty;
                    }

                    // Process mission display states.
                    if (_rr.charComp.missionManager.assignedMissions[i] != null)
                    {
                        // Every template whose name equals the mission's styleName is cloned into
                        // the slot and made pixel-perfect.
                        for (int z = 0; z < hudMissionIcons.Length; z++)
                        {
                            GameObject go = null;
                            if (string.Compare(hudMissionIcons[z].name, _rr.charComp.missionManager.assignedMissions[i].styleName) == 0)
                            {
                                go = NGUITools.AddChild(parent, hudMissionIcons[z]);
                            }

                            if (go)
                            {
                                UISprite sprite = go.GetComponent<UISprite>();
                                if (sprite)
                                {
                                    sprite.MakePixelPerfect();
                                }
                            }
                        }

                        missionDescription.text = _rr.charComp.missionManager.assignedMissions[i].sDescription;
                        missionRewardLabel.text = _rr.charComp.missionManager.assignedMissions[i].coinReward.ToString("N0");

                        // Progress appears only when there is a positive target, for example
                        // "3/10". Otherwise the label stays cleared.
                        if (_rr.charComp.missionManager.assignedMissions[i].completeValue > 0.0f)
                        {
                            missionProgressLabel.text = _rr.charComp.missionManager.assignedMissions[i].currentValue.ToString("N0") + "/" + _rr.charComp.missionManager.assignedMissions[i].completeValue.ToString("N0");
                        }
                    }
                    else
                    {
                        missionDescription.text = string.Empty;

                        // If none of our missions are activated, let's activate something else!
                        nullMissions++;
                        NGUITools.SetActive(missionRewardLabel.transform.parent.gameObject, false);
                        NGUITools.SetActive(missionProgressLabel.gameObject, false);

                        if (nullMissions >= 3)
                        {
                            pauseElements.missionDescription1.text = "Watch out for mission pickups and collect them! Completing missions will reward you with orbs!";
                        }
                    }
                }
            }

            FastPlayerPrefs.Save();

            _rr.StartCoroutine(_rr.StartReportingScoresAndAchievements(6));
        }
        else
        {
            fPauseOffsetX = 1.0f;

            _rr.UpdatePausedTimeScale(false);

            _rr.StopReportingScoresAndAchievements();
            if (null != hudPrefab && hudPrefab.active && null != letterboxHelper)
            {
                letterboxHelper.Allow(false);
            }

            if (pauseElements)
            {
                if (pauseElements.gameObject.active)
                {
                    pauseElements.gameObject.DeactivateRecursively();
                }

                // Destroy takes effect at the end of the frame, so the child count and indices
                // stay stable while this loop removes every cloned icon.
                if (pauseElements.missionIconSlot1 && pauseElements.missionIconSlot1.transform.GetChildCount() > 0)
                {
                    for (int iT = pauseElements.missionIconSlot1.transform.GetChildCount(), i = 0; i < iT; i++)
                    {
                        Destroy(pauseElements.missionIconSlot1.transform.GetChild(i).gameObject);
                    }
                }

                if (pauseElements.missionIconSlot2 && pauseElements.missionIconSlot2.transform.GetChildCount() > 0)
                {
                    for (int iT = pauseElements.missionIconSlot2.transform.GetChildCount(), i = 0; i < iT; i++)
                    {
                        Destroy(pauseElements.missionIconSlot2.transform.GetChild(i).gameObject);
                    }
                }

                if (pauseElements.missionIconSlot3 && pauseElements.missionIconSlot3.transform.GetChildCount() > 0)
                {
                    for (int iT = pauseElements.missionIconSlot3.transform.GetChildCount(), i = 0; i < iT; i++)
                    {
                        Destroy(pauseElements.missionIconSlot3.transform.GetChild(i).gameObject);
                    }
                }

                TweenPosition tp = pauseElements.pauseMissionsObj.GetComponent<TweenPosition>();
                if (tp)
                {
                    tp.Reset();
                }
            }
        }
    }

    public void TappedPause(GameObject sender)
    {
        if (null == _rr)
        {
            return;
        }

        // While the first how-to-play screen holds the pause, taps are ignored so the screen
        // cannot be dismissed this way.
        if (_rr.camComp && _rr.camComp.bFirstHowToPlay && _rr.isPaused)
        {
            return;
        }

        SpawnSoundOnMenuPause();

        if (_rr.isPaused)
        {
            FastPlayerPrefs.Save();
        }
        else
        {
            // A charged run with the HUD almost invisible (alpha under 0.1) ignores pause taps,
            // except in credits.
            if (null != hudElements && hudElements.hudAlpha < 0.1f && _rr.input.isCharged && !_rr.isInCredits)
            {
                return;
            }
        }

        #region Flurry
        if (_rr.isPaused)
        {
            FlurryBinding.logEvent("Tapped Pause via HUD", false);
        }
        else
        {
            FlurryBinding.logEvent("Tapped Unpause via HUD", false);
        }
        #endregion

        // The toggle itself happens here, after the analytics event. The checkboxes are then
        // re-synced to the mute flags with their labels.
        ProcessPause(!_rr.isPaused);

        UICheckbox musicToggle = pauseElements.musicToggle.GetComponent<UICheckbox>();
        if (musicToggle)
        {
            musicToggle.isChecked = !_rr.musicMute;
            UILabel checkboxLabel = musicToggle.transform.GetComponentInChildren<UILabel>();
            if (checkboxLabel != null)
            {
                checkboxLabel.text = _rr.musicMute ? "MUSIC OFF" : "MUSIC ON";
            }
        }
        UICheckbox sfxToggle = pauseElements.sfxToggle.GetComponent<UICheckbox>();
        if (sfxToggle)
        {
            sfxToggle.isChecked = !_rr.sfxMute;
            UILabel checkboxLabel = sfxToggle.transform.GetComponentInChildren<UILabel>();
            if (checkboxLabel != null)
            {
                checkboxLabel.text = _rr.sfxMute ? "SFX OFF" : "SFX ON";
            }
        }
        UICheckbox voToggle = pauseElements.voToggle.GetComponent<UICheckbox>();
        if (voToggle)
        {
            voToggle.isChecked = !_rr.voMute;
            UILabel checkboxLabel = voToggle.transform.GetComponentInChildren<UILabel>();
            if (checkboxLabel != null)
            {
                checkboxLabel.text = _rr.voMute ? "VO OFF" : "VO ON";
            }
        }
    }
	#endregion

    #region Weapon Buttons and Events
    /// <summary>
    /// True only when the button object exists and is active, which is the state UpdateTimers
    /// restores after a recharge.
    /// </summary>
    public bool IsWeaponButtonActive()
    {
        return hudWeaponButtonObj != null && hudWeaponButtonObj.active;
    }

    public void TappedWeaponButton(GameObject sender)
    {
        // This sound is played by the player when we attempt pressing the button.
        if (!_rr.input.isCharged)
        {
            // Uncharged taps are ignored, so no weapon is assigned and the button stays visible.
            return;
        }

        _rr.charComp.AssignWeapon();
        _rr.charComp.missionManager.SetWeaponsUsed(1);
        hudWeaponButtonObj.DeactivateRecursively();

        // Random.Range(0, 100) yields 0 to 99, so values up to 2 give a 3% chance. The dialogue
        // also always plays while its saved play count is below 1.
        int dialoguePercent = UnityEngine.Random.Range(0, 100);
        if (dialoguePercent <= 2 || FastPlayerPrefs.GetInt(EDialogueID.dialogue_use_your_weapon_wisely + "PlayCount", 0) < 1)
        {
            _rr.dialogueController.ShowDialogue(EDialogueID.dialogue_use_your_weapon_wisely, true);
        }
        // The timers show the weapon duration and then the recharge. UpdateTimers hides them and
        // brings the button back.
        hudWeaponTimerObj.ActivateRecursively();
        hudWeaponTimerIconObj.ActivateRecursively();
    }

    /// <summary>
    /// Restarts the recharge phase with the current weapon's own recharge time instead of the
    /// default 1 second.
    /// </summary>
    public void OnEjectWeapon()
    {
        fMaxMissileRechargeTime = _rr.charComp.currentWeapon.rechargeTime;
        fMissileRechargeTimer = 0.0f;
    }
    #endregion

    /// <summary>
    /// Tapped resume via any mechanism.
    /// </summary>
    /// <param name="sender"></param>
    public void TappedResume(GameObject sender)
    {
        FlurryBinding.logEvent("Tapped Resume via HUD", false);
        SpawnSoundOnMenuSelect();
        ProcessPause(false);
    }

    /// <summary>
    /// Tapped music toggle via HUD
    /// </summary>
    /// <param name="sender"></param>
    public void TappedMusicToggle(GameObject sender)
    {
        // Flips the stored mute state and relabels the tapped checkbox from the new value. The
        // sender must have the UILabel as a child.
        TappedMusicMute("HUD", !_rr.musicMute);

        UILabel checkboxLabel = sender.transform.GetComponentInChildren<UILabel>();
        if (checkboxLabel != null)
        {
            checkboxLabel.text = _rr.musicMute ? "MUSIC OFF" : "MUSIC ON";
        }
    }

    /// <summary>
    /// Tapped sfx toggle via HUD
    /// </summary>
    /// <param name="sender"></param>
    public void TappedSfxToggle(GameObject sender)
    {
        TappedSfxMute("HUD", !_rr.sfxMute);

        UILabel checkboxLabel = sender.transform.GetComponentInChildren<UILabel>();
        if (checkboxLabel != null)
        {
            checkboxLabel.text = _rr.sfxMute ? "SFX OFF" : "SFX ON";
        }
    }

    /// <summary>
    /// Tapped voice-over toggle via HUD
    /// </summary>
    /// <param name="sender"></param>
    public void TappedVoToggle(GameObject sender)
    {
        TappedVoMute("HUD", !_rr.voMute);

        UILabel checkboxLabel = sender.transform.GetComponentInChildren<UILabel>();
        if (checkboxLabel != null)
        {
            checkboxLabel.text = _rr.voMute ? "VO OFF" : "VO ON";
        }
    }

    /// <summary>
    /// Tapped quit via any mechanism.
    /// </summary>
    /// <param name="sender"></param>
    public void TappedQuit(GameObject sender)
    {
        FlurryBinding.logEvent("Tapped Quit via HUD", false);
        // Invoke with 0 delay plays the back sound on a later frame instead of inside this click
        // callback.
        Invoke("SpawnSoundOnMenuBack", 0.0f);
        // The game stays paused while the pause panel is hidden, so Draw shows only the quit
        // dialog.
        quitConfirm = true;
        if (pausePrefab)
        {
            pausePrefab.DeactivateRecursively();
        }
    }

    /// <summary>
    /// Launch game over screen activity - score gen, achievements, leaderboards, etc.
    /// </summary>
    public void CreateGameOverScreen()
    {
        // Starts score reporting only when none is running or waiting, so a pause-started report
        // is not restarted.
        FastPlayerPrefs.Save();

        if (!_rr.isReportingScoresAndAchievements && !_rr.isWaitingToStartReportingScoresAndAchievements)
        {
            _rr.StartCoroutine(_rr.StartReportingScoresAndAchievements(-1));
        }

        if (null != gameOverPrefab)
        {
            if (!gameOverPrefab.active)
            {
                gameOverPrefab.ActivateRecursively();
            }

            UIPanel go = gameOverPrefab.GetComponent<UIPanel>();
            if (null != go)
            {
                go.enabled = true;
            }

            _gameOverElements = gameOverPrefab.GetComponent<InteractiveGameOver>();
        }

        if (null != gameOverElements)
        {
            // The Facebook icon is drawn white when the player is logged in or the share composer
            // is available. DarkenGameOverFCButton can grey it again.
            if (Railrider.isFacebookLoggedIn || FacebookBinding.canUserUseFacebookComposer())
            {
                Transform child = gameOverElements.facebookButton.transform.GetChild(0);
                if (child)
                {
                    UISprite sprite = child.GetComponent<UISprite>();
                    if (sprite)
                    {
                        sprite.color = Color.white;
                    }
                }
            }
        }

        if (null != hudPrefab)
        {
            hudPrefab.DeactivateRecursively();
        }
        if (null != letterboxHelper)
        {
            letterboxHelper.Disallow(false);
        }

        if (null != uiCameraObj)
        {
            uiCameraObj.camera.enabled = true;
        }

        // These handlers stay subscribed until OnRestartPressed or OnMainMenuPressed removes them
        // with -=.
        UIEventListener.Get(gameOverElements.restartButton).onClick += OnRestartPressed;
        UIEventListener.Get(gameOverElements.upgradesButton).onClick += OnUpgradesPressed;
        UIEventListener.Get(gameOverElements.mainMenuButton).onClick += OnMainMenuPressed;
        UIEventListener.Get(gameOverElements.facebookButton).onClick += TappedGameOverFBButton;
        UIEventListener.Get(gameOverElements.twitterButton).onClick += TappedGameOverTwitterButton;
        UIEventListener.Get(gameOverElements.facebookButton).onPress += PressGameOverFBButton;
        UIEventListener.Get(gameOverElements.twitterButton).onPress += PressGameOverTwitterButton;

        currentScoreLabel = gameOverElements.currentScore.GetComponent<UILabel>();
        personalBestLabel = gameOverElements.personalBestScore.GetComponent<UILabel>();
        meterCountLabel = gameOverElements.meterCount.GetComponent<UILabel>();
        coinsCountLabel = gameOverElements.coinCount.GetComponent<UILabel>();
        destroyedCountLabel = gameOverElements.destroyedCount.GetComponent<UILabel>();
        orbsCountLabel = gameOverElements.orbCount.GetComponent<UILabel>();

        currentScoreLabel.text = _rr.charComp.score.ToString("N0");
        personalBestLabel.text = "个人最佳: " + _rr.charComp.LocalHighScore.ToString("N0") + " 分";
        meterCountLabel.text = _rr.distance.ToString("N0") + "m";
        coinsCountLabel.text = _rr.charComp.coinsThisGame.ToString("N0");
        orbsCountLabel.text = _rr.charComp.orbsThisGame.ToString("N0");

        // The label shows the number of completed cycles.
        if (_rr.cycleStats.cyclesComplete == 1)
        {
            destroyedCountLabel.text = _rr.cycleStats.cyclesComplete.ToString("N0") + " 个宇宙装导器";
        }
        else
        {
            destroyedCountLabel.text = _rr.cycleStats.cyclesComplete.ToString("N0") + " 个宇宙装导器";
        }

        // The game-over commander label is handed to the dialogue controller only once, then a
        // game-over line is chosen.
        if (!_rr.dialogueController.goCommanderText)
        {
            _rr.dialogueController.goCommanderText = gameOverElements.commanderDialogueLabel.GetComponent<UILabel>();
        }
        _rr.dialogueController.ChooseGameOverDialogue();
    }

    void UpdateGameOverScreen()
    {
    }

    void DrawGameOverScreen()
    {
        // A half-black box over the whole native screen dims the game behind the panel.
        GUI.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);
        GUI.Box(new Rect(0, 0, nativeRes.x, nativeRes.y), string.Empty, transBg);

        GUI.backgroundColor = hudBgColor;
        _rr.camComp.DrawBackgroundWindow(new Vector2(gameOverBg.x, gameOverBg.y), 12, 8, 3, 8, 2, 6, true);

        GUI.skin = hudSkin;
        GUI.Label(gameOverLabel, "IT'S NOT OVER YET!", gsHudGoLabel);

        // The content height is the view height × 0.33333 × 3, just under the view height, so the
        // three stat rows fit without scrolling. _rr.gameOverStats must hold at least three
        // entries.
        gameOverStatScroll = GUI.BeginScrollView(scrollStatsView, gameOverStatScroll, new Rect(0, 0, scrollStatsView.width, scrollStatsView.height * 0.33333f * 3.0f));
        Rect rectTemp = new Rect(0, 0, statListItem.width, statListItem.height);
        Rect rectLabel = statLabel;
        for (int i = 0; i < 3; i++)
        {
            GUI.Box(rectTemp, _rr.gameOverStats[i].statName, gsHudGoStatBg);
            GUI.Label(rectLabel, _rr.gameOverStats[i].statValue.ToString("N0"), gsHudGoStats);
            rectTemp.y += statListItem.height * 0.95f;
            rectLabel.y += statListItem.height * 0.95f;
        }
        GUI.EndScrollView();

        // Game over button behavior issue
        if (!_rr.shopTutorialComplete && _rr.charComp.enoughToBuyRefill && _rr.charComp.GetHealthActive() && healthAbility != null && healthAbility.amount < healthAbility.maxAmount && _rr.camComp.GetShopTutorialStage() == 5)
        {
            GUI.Box(restartButton, "RESTART", gsHudButton);
            GUI.Box(mainMenuButton, "MAIN MENU", gsHudButton);
			GUI.Box(gcButton, string.Empty, gsHudGcFbButton);
			GUI.Box(fbButton, string.Empty, gsHudGcFbButton);
			GUI.backgroundColor = Color.white;
			GUI.Box(gcIcon, string.Empty, gsHudGcIcon);
			GUI.Box(fbIcon, string.Empty, gsHudFbIcon);
			GUI.backgroundColor = hudBgColor;
        }
        else
        {
            if (GUI.Button(restartButton, "RESTART", gsHudButton))
            {
                SpawnSoundOnMenuSelect();
                FlurryBinding.logEvent("Tapped Restart via HUD", false);
                _rr.isPaused = false;
                _rr.input.ResetCharge();
                _rr.LoadEmptyLevel(Application.loadedLevelName);
                _rr.ResetVars();
                fDisplayGameOverTimer = 0.0f;
                _rr.input.ResetVars();
            }

            if (GUI.Button(mainMenuButton, "MAIN MENU", gsHudButton))
            {
                FlurryBinding.logEvent("Tapped Main Menu via HUD", false);
                Invoke("SpawnSoundOnMenuBack", 0.0f);
                _rr.LoadMainMenuFromInGame();
                fDisplayGameOverTimer = 0.0f;
            }

			GUI.Box(gcButton, string.Empty, gsHudGcFbButton);
			GUI.Box(fbButton, string.Empty, gsHudGcFbButton);
			GUI.backgroundColor = Color.white;
			GUI.Box(gcIcon, string.Empty, gsHudGcIcon);
			GUI.Box(fbIcon, string.Empty, gsHudFbIcon);
			GUI.backgroundColor = hudBgColor;

            if (GUI.Button(gcActualButton, string.Empty))
            {
                // GC Behavior
                FlurryBinding.logEvent("Tapped Game Center via HUD", false);
                SpawnSoundOnMenuSelect();
            }

            if (GUI.Button(fbActualButton, string.Empty))
            {
                // FB Behavior
                FlurryBinding.logEvent("Tapped Facebook via HUD", false);
                SpawnSoundOnMenuSelect();
            }
        }

        if (hudSkin)
        {
            GUI.skin = hudSkin;
        }

        GUI.backgroundColor = hudBgColor;

        // Upgrade Button

        if (_rr.camComp.GetShopTutorialStage() < 5)
        {
            GUI.backgroundColor = Color.gray;
        }

        if (GUI.Button(upgradesButton, "UPGRADES", gsHudButton))
        {
            if (_rr.camComp.GetShopTutorialStage() >= 5)
            {
                FlurryBinding.logEvent("Tapped Upgrades via HUD", false);
                OpenShop();
            }
        }
    }

    /// <summary>
    /// Launch all activities for shopping.
    /// </summary>
    public void OpenShop()
    {
        // Flags the shop state before enabling the shop, so code reading isInShop sees it right
        // away.
        SpawnSoundOnShopSelect();

        _rr.isInMenu = false;
        _rr.isInShop = true;

        Vector3 newShopPos = _rr.camComp.transform.position
            + _rr.camComp.transform.forward * 1.0f
            + _rr.camComp.transform.right * -0.4f
            + _rr.camComp.transform.up * 0.25f;

        // Let's save up the refill for the shop right now...
        if (!_rr.shopTutorialComplete && _rr.charComp.enoughToBuyRefill && _rr.charComp.GetHealthActive() && healthAbility != null && healthAbility.amount < healthAbility.maxAmount && _rr.camComp.GetShopTutorialStage() == 5)
        {
            _rr.camComp.EnableShop(true);
        }
        else
        {
            _rr.camComp.EnableShop(false);
        }

        if (_rr.inGameShop != null)
        {
            _rr.inGameShop.gameObject.ActivateRecursively();
        }

        _rr.modComp.ChangeMaterial(_rr.modComp.materialIndex, false);

        // The explosion scene's camera is turned off while the shop is open.
        if (_rr.splosionScene.cam.enabled)
        {
            _rr.splosionScene.cam.enabled = false;
        }
    }

	/// <summary>
	/// Click handler paired with PressGameOverFBButton. NGUI raises onPress on both touch down and
	/// release. Down arms the flag, release performs the share and disarms it, so this click
	/// usually finds the flag already cleared.
	/// </summary>
	public void TappedGameOverFBButton(GameObject sender)
    {
        if (false == onPressFacebook)
        {
            return;
        }

        onPressFacebook = false;
    }

	/// <summary>
	/// Deletes any old screenshot, waits for a new one to be taken, then opens the composer with
	/// that path. A null path skips the screenshot step entirely.
	/// </summary>
	private IEnumerator ShowFacebookComposer(string message)
	{
		EtceteraBinding.showBezelActivityViewWithLabel("Preparing Facebook...");
		string screenshotFullPath = InteractiveShareScreen.screenshotFullPath;
		if (screenshotFullPath != null)
		{
			if (System.IO.File.Exists(screenshotFullPath))
			{
				System.IO.File.Delete(screenshotFullPath);
			}
			yield return StartCoroutine(EtceteraBinding.takeScreenShot(InteractiveShareScreen.screenshotFilename));
		}
		EtceteraBinding.hideActivityView();
		FacebookBinding.showFacebookComposer(message, screenshotFullPath, "http://page.example/game");
	}

	/// <summary>
	/// Opens the hero list and hides the game-over panel, the same as OnUpgradesPressed.
	/// </summary>
	public void TappedGameOverGCButton(GameObject sender)
    {
        NGUITools.SetActive(herolist, true);
        gameOverElements.gameObject.active = false;
    }

    public void TappedGameOverTwitterButton(GameObject sender)
    {
        if (false == onPressTwitter)
        {
            return;
        }

        onPressTwitter = false;
    }

    /// <summary>
    /// A press is ignored while another share button is armed. The first press arms Facebook. The
    /// next one shares through the composer if available, else through the feed dialog when logged
    /// in, else offers to connect.
    /// </summary>
    public void PressGameOverFBButton(GameObject sender, bool state)
    {
        if (onPressGameCenter || onPressTwitter)
        {
            return;
        }

        if (onPressFacebook)
        {
            FlurryBinding.logEvent("Tapped Facebook via HUD", false);
            SpawnSoundOnMenuSelect();

            string pres = InteractiveShareScreen.GetFacebookCaption();
            string stock = InteractiveShareScreen.GetFacebookCaption();

			if (FacebookBinding.canUserUseFacebookComposer())
			{
				StartCoroutine(ShowFacebookComposer(stock));
			}
			else if (Railrider.isFacebookLoggedIn)
            {
				FacebookBinding.showDialog("feed", InteractiveShareScreen.GetFacebookOptions(pres, stock));
            }
            else
            {
                _rr.ReallowAskToConnectWithFacebook();
            }

            onPressFacebook = false;
        }
        else
        {
            onPressFacebook = true;
            onPressGameCenter = false;
            onPressTwitter = false;
        }
    }

    /// <summary>
    /// Same two-step press pattern. The armed press shows the all-time leaderboard only when the
    /// player is authenticated.
    /// </summary>
    public void PressGameOverGCButton(GameObject sender, bool state)
    {
        if (onPressFacebook || onPressTwitter)
        {
            return;
        }

        if (onPressGameCenter)
        {
            FlurryBinding.logEvent("Tapped Game Center via HUD", false);
            SpawnSoundOnMenuSelect();

            if (_rr.isPlayerAuthenticatedViaGameCenter)
            {
                GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
            }
            onPressGameCenter = false;
        }
        else
        {
            onPressGameCenter = true;
            onPressFacebook = false;
            onPressTwitter = false;
        }
    }

    /// <summary>
    /// Same two-step press pattern. It shares with a screenshot when tweeting is supported, else
    /// shows a login message for 3 seconds.
    /// </summary>
    public void PressGameOverTwitterButton(GameObject sender, bool state)
    {
        if (onPressGameCenter || onPressFacebook)
        {
            return;
        }

        if (onPressTwitter)
        {
            FlurryBinding.logEvent("Tapped Twitter via HUD", false);
            SpawnSoundOnMenuSelect();

			if (TwitterBinding.canUserTweet() && TwitterBinding.isTweetSheetSupported())
            {
                StartCoroutine(PostScreenShotToTwitter());
            }
            else
            {
                _rr.StartCoroutine(_rr.displayMessage("Requires Twitter Log in to post...", 3.0f));
            }

            onPressTwitter = false;
        }
        else if (onPressTwitter == false)
        {
            onPressTwitter = true;
            onPressFacebook = false;
            onPressGameCenter = false;
        }
    }

    /// <summary>
    /// Takes a fresh screenshot when a path is known. Without a path, a link is appended to the
    /// message. It then prefers the composer, falls back to a direct status post when logged in,
    /// and otherwise shows a message.
    /// </summary>
    private IEnumerator PostScreenShotToTwitter()
    {
        EtceteraBinding.showBezelActivityViewWithLabel("Preparing Twitter...");

		string screenshotFullPath = InteractiveShareScreen.screenshotFullPath;
        if (screenshotFullPath != null)
        {
            if (System.IO.File.Exists(screenshotFullPath))
            {
                System.IO.File.Delete(screenshotFullPath);
            }
			yield return StartCoroutine(EtceteraBinding.takeScreenShot(InteractiveShareScreen.screenshotFilename));
        }

		string message = InteractiveShareScreen.GetTwitterMessage();
		if (screenshotFullPath == null)
		{
			message += " http://store.example/app";
		}

        EtceteraBinding.hideActivityView();

        // if SocialKit is available we can do the tweet without the user even leaving the app(assuming they are logged into Twitter, of course)
        if (TwitterBinding.canUserTweet())
        {
			TwitterBinding.showTweetComposer(message, screenshotFullPath);
        }
        else if (TwitterBinding.isLoggedIn())
        {
			TwitterBinding.postStatusUpdate(message, screenshotFullPath);
        }
        else
        {
            _rr.StartCoroutine(_rr.displayMessage("Requires Twitter Log in to post...", 3.0f));
        }
    }

    /// <summary>
    /// Restarts the current level and resets run state. It also removes every game-over handler so
    /// the next CreateGameOverScreen does not stack duplicates.
    /// </summary>
    public void OnRestartPressed(GameObject sender)
    {
        SpawnSoundOnMenuSelect();
        FlurryBinding.logEvent("Tapped Restart via HUD", false);
        _rr.isPaused = false;
        _rr.input.ResetCharge();
        _rr.LoadEmptyLevel(Application.loadedLevelName);
        _rr.ResetVars();
        fDisplayGameOverTimer = 0.0f;
        _rr.input.ResetVars();


        UIEventListener.Get(gameOverElements.restartButton).onClick -= OnRestartPressed;
        UIEventListener.Get(gameOverElements.upgradesButton).onClick -= OnUpgradesPressed;
        UIEventListener.Get(gameOverElements.mainMenuButton).onClick -= OnMainMenuPressed;
        UIEventListener.Get(gameOverElements.facebookButton).onClick -= TappedGameOverFBButton;
        UIEventListener.Get(gameOverElements.twitterButton).onClick -= TappedGameOverTwitterButton;
        UIEventListener.Get(gameOverElements.facebookButton).onPress -= PressGameOverFBButton;
        UIEventListener.Get(gameOverElements.twitterButton).onPress -= PressGameOverTwitterButton;

        #region Reset Refills
        _rr.charComp.coinsThisGame = 0;
        _rr.charComp.orbsThisGame = 0;

        // Destroyed blocks test false afterwards through Unity's null comparison, so the fields
        // need not be cleared for later checks.
        if (leftBlock)
        {
            DestroyImmediate(leftBlock.gameObject);
        }

        if (rightBlock)
        {
            DestroyImmediate(rightBlock.gameObject);
        }

        if (centerBlock)
        {
            DestroyImmediate(centerBlock.gameObject);
        }
        #endregion
    }

    public void OnUpgradesPressed(GameObject sender)
    {
        NGUITools.SetActive(herolist, true);
        gameOverElements.gameObject.active = false;
    }

    public void OnMainMenuPressed(GameObject sender)
    {
        // Besides loading the main menu, it clears two saved flags and unsubscribes every
        // game-over handler, like the restart path.
        FlurryBinding.logEvent("Tapped Main Menu via HUD", false);
        Invoke("SpawnSoundOnMenuBack", 0.0f);
        FastPlayerPrefs.SetBool("zhiyin", false);
        FastPlayerPrefs.SetBool("diyicwan", false);
        _rr.LoadMainMenuFromInGame();
        fDisplayGameOverTimer = 0.0f;
        UIEventListener.Get(gameOverElements.restartButton).onClick -= OnRestartPressed;
        UIEventListener.Get(gameOverElements.upgradesButton).onClick -= OnUpgradesPressed;
        UIEventListener.Get(gameOverElements.mainMenuButton).onClick -= OnMainMenuPressed;
        UIEventListener.Get(gameOverElements.facebookButton).onClick -= TappedGameOverFBButton;
        UIEventListener.Get(gameOverElements.twitterButton).onClick -= TappedGameOverTwitterButton;
        UIEventListener.Get(gameOverElements.facebookButton).onPress -= PressGameOverFBButton;
        UIEventListener.Get(gameOverElements.twitterButton).onPress -= PressGameOverTwitterButton;
    }

    /// <summary>
    /// Draws each count twice: first a black copy shifted by shadowOffset, then the colored text on
    /// top. Both copies use currentIconColor's alpha, so they fade with the HUD.
    /// </summary>
    public void DrawCurrency(float offset, bool white)
    {
        if (white)
        {
            GUI.backgroundColor = new Color(hudBgColor.r, hudBgColor.g, hudBgColor.b, 1.0f);
        }

        if (white)
        {
            GUI.backgroundColor = Color.white;
        }
        else
        {
            GUI.backgroundColor = currentIconColor;
        }

        GUI.Box(hudCurrencyCoin, string.Empty, gsHudCurrencyCoin);
        GUI.Box(hudCurrencyPower, string.Empty, gsHudCurrencyPower);

        GUI.contentColor = new Color(0, 0, 0, currentIconColor.a);
        GUI.Label(new Rect(hudCoinLabel.x + shadowOffset, hudCoinLabel.y + shadowOffset, hudCoinLabel.width, hudCoinLabel.height), _rr.charComp.coins.ToString("N0"), gsHudCoinLabel);
        GUI.contentColor = currentIconColor;
        GUI.Label(hudCoinLabel, _rr.charComp.coins.ToString("N0"), gsHudCoinLabel);

        GUI.contentColor = new Color(0, 0, 0, currentIconColor.a);
        GUI.Label(new Rect(hudPowerLabel.x + shadowOffset, hudPowerLabel.y + shadowOffset, hudPowerLabel.width, hudPowerLabel.height), _rr.charComp.powerOrbs.ToString("N0"), gsHudPowerLabel);
        GUI.contentColor = currentIconColor;
        GUI.Label(hudPowerLabel, _rr.charComp.powerOrbs.ToString("N0"), gsHudPowerLabel);

        // Revert to HUD color.
        if (!white)
        {
            GUI.backgroundColor = currentHudBgColor;
        }
    }

    void DrawQuitConfirmation()
    {
        GUI.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);
        GUI.Box(new Rect(0, 0, nativeRes.x, nativeRes.y), string.Empty, transBg);

        GUI.backgroundColor = hudBgColor;
        GUI.Box(hudQuitBg, "退出", gsHudQuitBg);

        // Hack for the device not considering the enter key as a submit key.
        bool isIPhone = Application.platform == RuntimePlatform.IPhonePlayer;
        // Off iPhone, keys can answer too. Enter or Y confirms while held, and Escape or N cancels
        // on the frame it is pressed.
        bool inputForYes = (!isIPhone && (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter) || Input.GetKey(KeyCode.Y)));

        // The mouse is converted to native space with y flipped. For example, a 1280×720 screen, a
        // 960×640 native size and a mouse at (640, 180) give (480, 480). A real button is drawn
        // only while the pointer is inside the hit zone; otherwise a plain box is drawn.
        if (inputForYes || hudYesActual.Contains(new Vector3((Input.mousePosition.x / Screen.width) * nativeRes.x, ((Screen.height - Input.mousePosition.y) / Screen.height) * nativeRes.y, 0)))
        {
            if (inputForYes || GUI.Button(hudYesBtn, "是", gsHudQuitButton))
            {
                if (null != _rr)
                {
                    _rr.TryTimeForViperRoom();
                }
                // Confirming restores normal time, ends the timed analytics event, loads the main
                // menu, hides the HUD, refreshes scores and unsubscribes the HUD buttons.
                _rr.UpdatePausedTimeScale(false);
                FlurryBinding.endTimedEvent("New Run", null);
                FlurryBinding.logEvent("Tapped Yes to Quit via HUD", false);
                Invoke("SpawnSoundOnMenuBack", 0.0f);
                _rr.LoadMainMenuFromInGame();
                quitConfirm = false;
                fPauseOffsetX = 1.0f;

                if (!_rr.isInCredits)
                {
                    _rr.firstTimePlayed = false;
                    FastPlayerPrefs.SetInt("firstTimePlayed", 0);
                }

                if (hudPrefab.active)
                {
                    hudPrefab.DeactivateRecursively();
                    _rr.dialogueController.ClearQueue();
                    if (null != letterboxHelper)
                    {
                        letterboxHelper.Disallow(false);
                    }
                }

                if (ScoreTracker.instance != null)
                {
                    ScoreTracker.instance.RefreshScores();
                }

                UIEventListener.Get(hudElements.hudPauseButton).onClick -= TappedPause;
                UIEventListener.Get(hudElements.hudWeaponButton).onClick -= TappedWeaponButton;
            }
        }
        else
        {
            GUI.Box(hudYesBtn, "是", gsHudQuitButton);
        }

        // Hack for the device not considering the escape/back key as the same
        inputForYes = (!isIPhone && (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.N)));
        if (inputForYes || hudNoActual.Contains(new Vector3((Input.mousePosition.x / Screen.width) * nativeRes.x, ((Screen.height - Input.mousePosition.y) / Screen.height) * nativeRes.y, 0)))
        {
            if (inputForYes || GUI.Button(hudNoBtn, "否", gsHudQuitButton))
            {
                FlurryBinding.logEvent("Tapped No to Quit via HUD", false);
                SpawnSoundOnMenuSelect();
                quitConfirm = false;

                // Cancelling brings the pause panel back, and the game stays paused.
                if (pausePrefab)
                {
                    pausePrefab.ActivateRecursively();
                }
            }
        }
        else
        {
            GUI.Box(hudNoBtn, "否", gsHudQuitButton);
        }
    }

    /// <summary>
    /// Returns 1 for Yes, -1 for No and 0 while undecided, so the caller must call it on every GUI
    /// pass until it gets a non-zero result.
    /// </summary>
    public int DrawMoreCoinsPrompt(bool coins, bool convert)
    {
        if (hudSkin)
        {
            GUI.skin = hudSkin;
        }

        GUI.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);
        GUI.Box(new Rect(0, 0, nativeRes.x, nativeRes.y), string.Empty, transBg);

        GUI.backgroundColor = hudBgColor;

        // Convert takes priority over coins for the title. The log text names the other currency
        // as the target: coins set gives "Convert Coins to Orbs."
        if (convert)
        {
            GUI.Box(hudQuitBg, "CONVERT?", gsHudQuitBg);
        }
        else if (coins)
        {
            GUI.Box(hudQuitBg, "GET COINS?", gsHudQuitBg);
        }
        else
        {
            GUI.Box(hudQuitBg, "GET ORBS?", gsHudQuitBg);
        }

        if (hudYesActual.Contains(new Vector3((Input.mousePosition.x / Screen.width) * nativeRes.x, ((Screen.height - Input.mousePosition.y) / Screen.height) * nativeRes.y, 0)))
        {
            if (GUI.Button(hudYesBtn, "YES", gsHudQuitButton))
            {
                if (!convert)
                {
                    FlurryBinding.logEvent("Tapped Yes to Get " + (coins ? "Coins" : "Orbs") + " via HUD", false);
                }
                else
                {
                    FlurryBinding.logEvent("Tapped Yes to Convert " + (coins ? "Coins" : "Orbs") + " to " + (!coins ? "Coins." : "Orbs."), false);
                }
                Invoke("SpawnSoundOnMenuBack", 0.0f);
                return 1;
            }
        }
        else
        {
            GUI.Box(hudYesBtn, "YES", gsHudQuitButton);
        }

        if (hudNoActual.Contains(new Vector3((Input.mousePosition.x / Screen.width) * nativeRes.x, ((Screen.height - Input.mousePosition.y) / Screen.height) * nativeRes.y, 0)))
        {
            if (GUI.Button(hudNoBtn, "NO", gsHudQuitButton))
            {
                FlurryBinding.logEvent("Tapped No to Get " + (coins ? "Coins" : "Orbs") + " via HUD", false);
                Invoke("SpawnSoundOnMenuBack", 0.0f);
                return -1;
            }
        }
        else
        {
            GUI.Box(hudNoBtn, "NO", gsHudQuitButton);
        }

        return 0;
    }
    #region Cycle Complete Functions
    void DrawPauseScreen()
    {
    }

    private void DrawCycleComplete(float dt)
    {
        // Once the display time has passed, the flag and the completed-mission list are cleared.
        // The summary is still drawn on this pass.
        fCycleCompleteTimer += dt;

        // If we should have completed the cycle by now...
        if (fCycleCompleteTimer >= fCycleCompleteTime)
        {
            bCycleComplete = false;
            fCycleCompleteTimer = 0.0f;
            _rr.charComp.missionManager.cycleCompletedMissions.Clear();
        }


        GUI.backgroundColor = hudBgColor;
        _rr.camComp.DrawBackgroundWindow(new Vector2(hudCycleComplete.x, hudCycleComplete.y), 15, 10, 3, 11, 2, 7, true);

        GUI.skin = hudSkin;
        GUI.Label(hudCycleCompleteLabel, "CYCLE COMPLETE!", gsHudCycleLabel);

        GUI.Box(cycleFrameTopLeft, string.Empty, gsHudCycleFrameTopLeft);
        GUI.Box(cycleFrameTopRight, string.Empty, gsHudCycleFrameTopRight);
        GUI.Box(cycleFrameBottomLeft, string.Empty, gsHudCycleFrameBottomLeft);
        GUI.Box(cycleFrameBottomRight, string.Empty, gsHudCycleFrameBottomRight);
        GUI.Box(cycleFrameDivider1, string.Empty, gsHudCycleFrameDivider);
        GUI.Box(cycleFrameDivider2, string.Empty, gsHudCycleFrameDivider);
        GUI.Box(cycleFrameDivider3, string.Empty, gsHudCycleFrameDivider);
        GUI.Box(cycleFrameDivider4, string.Empty, gsHudCycleFrameDivider);

        GUI.contentColor = currentHudBgColor;
        GUI.Label(cycleCountLabel, "CYCLES COMPLETED", gsHudCycleCategoryLabel);
        GUI.Label(cyclePointsLabel, "POINTS THIS CYCLE", gsHudCycleCategoryLabel);
        GUI.Label(cycleTotalPointsLabel, "TOTAL POINTS", gsHudCycleCategoryLabel);
        GUI.Label(cycleTotalDistanceLabel, "距离", gsHudCycleCategoryLabel);
        GUI.Label(cyclePickupsLabel, "THIS RUN:", gsHudCycleCategoryLabel);

        GUI.contentColor = currentIconColor;

        GUI.backgroundColor = currentIconColor;
        GUI.Box(cycleCoinIcon, string.Empty, gsHudCurrencyCoin);
        GUI.Box(cycleOrbIcon, string.Empty, gsHudCurrencyPower);

        GUI.backgroundColor = currentHudBgColor;
        GUI.Label(cycleTotalPoints, cycleStatsDisplay.totalPoints.ToString("N0"), gsHudCycleValueLabel);
        GUI.Label(cyclePoints, cycleStatsDisplay.pointsInCycle.ToString("N0"), gsHudCycleValueLabel);
        GUI.Label(cycleTotalDistance, cycleStatsDisplay.totalDistance.ToString("N0"), gsHudCycleValueLabel);
        GUI.Label(cycleCount, cycleStatsDisplay.cyclesComplete.ToString("N0"), gsHudCycleCountLabel);

        GUI.Label(new Rect(cycleCoinIcon.x + (nativeRes.x * 0.05f), cycleCoinIcon.y - (cycleCoinIcon.height * 0.25f), cycleCoinIcon.width, cycleCoinIcon.height), cycleStatsDisplay.coinCycleActual.ToString("N0"), gsHudCoinLabel);
        GUI.Label(new Rect(cycleOrbIcon.x + (nativeRes.x * 0.05f), cycleOrbIcon.y - (cycleOrbIcon.height * 0.25f), cycleOrbIcon.width, cycleOrbIcon.height), cycleStatsDisplay.powerCycleActual.ToString("N0"), gsHudCoinLabel);

        // Up to three completed missions get a slot, an icon and a description. Entries must be
        // Mission objects, because the cast with as would otherwise yield null.
        if (_rr.charComp.missionManager.cycleCompletedMissions.Count >= 1)
        {
            GUI.Box(cycleObjSlot1, string.Empty, gsHudObjectiveBg);
            GUI.Label(cycleMissionDescription1, (_rr.charComp.missionManager.cycleCompletedMissions[0] as Mission).sDescription + "\nMISSION COMPLETE", gsHudObjectiveLabel);
        }

        if (_rr.charComp.missionManager.cycleCompletedMissions.Count >= 2)
        {
            GUI.Box(cycleObjSlot2, string.Empty, gsHudObjectiveBg);
            GUI.Label(cycleMissionDescription2, (_rr.charComp.missionManager.cycleCompletedMissions[1] as Mission).sDescription + "\nMISSION COMPLETE", gsHudObjectiveLabel);
        }

        if (_rr.charComp.missionManager.cycleCompletedMissions.Count >= 3)
        {
            GUI.Box(cycleObjSlot3, string.Empty, gsHudObjectiveBg);
            GUI.Label(cycleMissionDescription3, (_rr.charComp.missionManager.cycleCompletedMissions[2] as Mission).sDescription + "\nMISSION COMPLETE", gsHudObjectiveLabel);
        }

        // Icons come from a separate skin by style name. The HUD skin is restored afterwards so
        // later drawing uses the right styles.
        if (iconSkin)
        {
            GUI.skin = iconSkin;
        }

        GUI.backgroundColor = Color.white;

        if (_rr.charComp.missionManager.cycleCompletedMissions.Count >= 1)
        {
            GUI.Box(cycleObjSlot1, string.Empty, "icon_mission_boost");
        }

        if (_rr.charComp.missionManager.cycleCompletedMissions.Count >= 2)
        {
            GUI.Box(cycleObjSlot2, string.Empty, "icon_mission_boost");
        }

        if (_rr.charComp.missionManager.cycleCompletedMissions.Count >= 3)
        {
            GUI.Box(cycleObjSlot3, string.Empty, "icon_mission_boost");
        }

        GUI.backgroundColor = currentHudBgColor;

        if (hudSkin)
        {
            GUI.skin = hudSkin;
        }
    }
    #endregion

    #region Draw Dpad and Other Visual Functions
    /// <summary>
    /// Returns while dead, in any menu, shop, missions or settings screen, in ready mode, or while
    /// the letterbox is on.
    /// </summary>
    void DrawDpadStick()
    {
        if (null == hudElements || null == _rr || !_rr.charComp.alive || _rr.isInMenu || _rr.isInMissions || _rr.isInSettings || _rr.isInShop || _rr.isInReadyMode || (letterboxHelper && letterboxHelper.currentState == HUDLetterboxState.On))
        {
            return;
        }

        GUI.backgroundColor = hudBgColor;

        // The power-up fraction drives HUD alpha, colors and ring speed. In credits it is 0.
        float posDif = _rr.isInCredits ? 0 : _rr.input.GetPowerUpDifference();

        // Flash stick while not charged
        Color tempColor = GUI.color;
        float prevAlpha = tempColor.a;
        if (!_rr.input.isCharged)
        {
            // The alpha swings between 0.334 and 1.0 with a period of about 0.63 seconds, and the
            // previous alpha is restored right after the base is drawn.
            tempColor.a = 0.667f + (0.333f * Mathf.Sin(Time.time * 10f));
            GUI.color = tempColor;
        }

        if (!_rr.isInCredits)
        {
            // Draw center
            if (_rr.input.isTouching || (_rr.input.didTouchOnce && !_rr.input.isCharged))
            {
                // Input y grows upward and GUI y grows downward, so y is flipped against the
                // native height before the box is centered on the touch point.
                GUI.Box(new Rect(_rr.input.touchOrigin.x - stickBaseRadius, nativeRes.y - _rr.input.touchOrigin.y - stickBaseRadius, stickBaseRadius * 2, stickBaseRadius * 2), string.Empty, gsHudDpadBase);  
            }
        }

        // Restore alpha color
        if (!_rr.input.isCharged)
        {
            tempColor.a = prevAlpha;
            GUI.color = tempColor;
        }

        // Calculate rotations...
        if (!_rr.isInCredits && _rr.input.isTouching)
        {
            // if we can have hud display, and player is charged, activate it!
            if (!_rr.input.isCharged)
            {
                // While charging, HUD alpha and colors scale with the fraction. For example, 0.5
                // turns a background of (0.2, 0.8, 1, 1) into (0.1, 0.4, 0.5, 0.5). The label
                // style states are shared with the skin, so the skin's colors change too.
                hudElements.SetHUDAlpha(1.0f * posDif);

                currentHudBgColor = new Color(
                    hudBgColor.r * posDif,
                    hudBgColor.g * posDif,
                    hudBgColor.b * posDif,
                    hudBgColor.a * posDif);
                currentIconColor = new Color(1.0f * posDif, 1.0f * posDif, 1.0f * posDif, 1.0f * posDif);

                if (null != multLabelStyle)
                {
                    multLabelStyle.textColor = currentHudBgColor;
                }
                if (null != scoreLabelStyle)
                {
                    scoreLabelStyle.textColor = currentHudBgColor;
                }
                if (null != meterLabelStyle)
                {
                    meterLabelStyle.textColor = currentHudBgColor;
                }
                if (null != currencyCountLabelStyle)
                {
                    currencyCountLabelStyle.textColor = currentIconColor;
                }
            }
            
            fAngle01 += fRotSpeed * posDif * Time.deltaTime;
            fAngle02 -= fRotSpeed * posDif * Time.deltaTime;

            // First layer
            Matrix4x4 backupMatrix2 = GUI.matrix;
            // RotateAroundPivot takes its pivot in real screen pixels, so the native touch point
            // is rescaled by Screen size over nativeRes. The saved matrix is restored after each
            // layer so the two rotations do not stack.
            GUIUtility.RotateAroundPivot(fAngle01, new Vector2(Screen.width * (_rr.input.touchOrigin.x / nativeRes.x), Screen.height * ((nativeRes.y - _rr.input.touchOrigin.y) / nativeRes.y)));
            GUI.Box(new Rect(_rr.input.touchOrigin.x - stickBaseRadius, nativeRes.y - _rr.input.touchOrigin.y - stickBaseRadius, stickBaseRadius * 2, stickBaseRadius * 2), string.Empty, gsHudDpadSpin01);
            GUI.matrix = backupMatrix2;

            // Second layer
            GUIUtility.RotateAroundPivot(fAngle02, new Vector2(Screen.width * (_rr.input.touchOrigin.x / nativeRes.x), Screen.height * ((nativeRes.y - _rr.input.touchOrigin.y) / nativeRes.y)));
            GUI.Box(new Rect(_rr.input.touchOrigin.x - stickBaseRadius, nativeRes.y - _rr.input.touchOrigin.y - stickBaseRadius, stickBaseRadius * 2, stickBaseRadius * 2), string.Empty, gsHudDpadSpin02);
            GUI.matrix = backupMatrix2;

            // Draw thumb
            GUI.Box(new Rect(_rr.input.touchPos.x - stickThumbRadius, nativeRes.y - _rr.input.touchPos.y - stickThumbRadius, stickThumbRadius * 2, stickThumbRadius * 2), string.Empty, gsHudDpad);
        }
        else
        {
            if (!_rr.input.isCharged && null != hudElements)
            {
                hudElements.SetHUDAlpha(1.0f * posDif);
            }
        }
    }
    #endregion

    #region Super Gadget Functions
    /// <summary>
    /// Order matters: the live cycle stats are copied into the snapshot before ResetValues clears
    /// them. Prefs are then saved and score reporting starts. Credits are skipped.
    /// </summary>
    public void SetCycleDisplay()
    {
        
        if (_rr.isInCredits)
        {
            return;
        }

        bCycleComplete = true;
        fCycleCompleteTimer = 0.0f;

        _rr.prefabManager.SpawnOnTransform(_rr.charComp.soundOnCycleCompleteA, _rr.movComp.alignment);
        _rr.prefabManager.SpawnOnTransform(_rr.charComp.soundOnCycleCompleteB, _rr.movComp.alignment);

        // Set the variables.
        cycleStatsDisplay.powerCycleActual = _rr.cycleStats.powerCycleActual;
        cycleStatsDisplay.coinCycleActual = _rr.cycleStats.coinCycleActual;
        cycleStatsDisplay.totalDistance = (int)_rr.distance;
        cycleStatsDisplay.pointsInCycle = _rr.cycleStats.pointsInCycle;
        cycleStatsDisplay.totalPoints = _rr.charComp.score;
        cycleStatsDisplay.cyclesComplete = _rr.cycleStats.cyclesComplete;
        _rr.cycleStats.ResetValues();

		FastPlayerPrefs.Save();
        _rr.StartCoroutine(_rr.StartReportingScoresAndAchievements(-1));
    }
    #endregion

    #region Reticule Functions
    /// <summary>
    /// Draws the reticle at the original object's position.
    /// </summary>
    /// <param name="targetPos">Target position.</param>
    public void DrawReticule(Vector3 targetPos)
    {
        if (hudSkin)
        {
            GUI.skin = hudSkin;
        }

        GUI.backgroundColor = hudBgColor;

        // WorldToScreenPoint gives pixels with y growing upward. The x and y are rescaled to
        // native space, y is flipped, and half the reticle size is subtracted to center it.
        Vector3 screenPos = Camera.mainCamera.WorldToScreenPoint(targetPos);

        GUI.Box(new Rect((screenPos.x / Screen.width) * nativeRes.x - reticle.width * 0.5f, nativeRes.y - (screenPos.y / Screen.height) * nativeRes.y - reticle.height * 0.5f, reticle.width, reticle.height), string.Empty, gsHudReticle);
    }

    /// <summary>
    /// Sets the latest mission message.
    /// </summary>
    /// <param name="msg">Mission objective message.</param>
    /// <param name="icon">Mission icon name.</param>
    public void SetLatestMissionMsg(string msg, string icon, int reward, int typeReward, bool complete)
    {
        // Empty text or icon, or a missing message object, leaves the current message untouched.
        if (string.IsNullOrEmpty(msg) || string.IsNullOrEmpty(icon) || null == hudMissionMsgObj )
        {
            return;
        }
        
        // Resetting the timer makes Update slide the message in for the display time. The previous
        // icon clone is destroyed first.
        missionMsgDisplayTimer = 0.0f;

        if (null != hudCurMissionIcon)
        {
            Destroy(hudCurMissionIcon);
        }

        if (null != hudMissionStatusLabel)
        {
            if (complete)
            {
                hudMissionStatusLabel.text = "MISSION COMPLETE";
            }
            else
            {
                hudMissionStatusLabel.text = "NEW MISSION";
            }
        }

        if (null != hudMissionObjectiveLabel)
        {
            hudMissionObjectiveLabel.text = msg;
        }

        // store which current icon it is for the purposes of destruction later. The icons within the array are
        //	the "default" icons that may get destroyed when needed to be replaced with new.
        if (hudMissionIcons != null)
        {
            // The match ignores case. Every matching template is cloned, but only the last clone
            // stays referenced for destruction, and it is placed at the icon background's world
            // position.
            for (int i = 0; i < hudMissionIcons.Length; i++)
            {
                if (null != hudMissionIcons[i] && !string.IsNullOrEmpty(hudMissionIcons[i].name) && string.Compare(icon, hudMissionIcons[i].name, true) == 0)
                {
                    hudCurMissionIcon = NGUITools.AddChild(hudMissionMsgObj, hudMissionIcons[i]);

                    if ( null != hudCurMissionIcon)
                    {
                        // Original - add the cur mission icon at the right spot
                        hudCurMissionIcon.transform.position = hudMissionIconBkg.transform.position;
                        hudCurMissionIcon.transform.localScale = hudMissionIcons[i].transform.localScale;
                    }
                }
            }
        }
    }
    #endregion

    #region Abilities Timers
    /// <summary>
    /// Any existing magnet timer is removed with DestroyImmediate so its slot is already empty for
    /// the child-count checks. The new timer takes slot 1 if empty, else slot 2. With both full,
    /// nothing spawns.
    /// </summary>
    public void SpawnMagnetTimer(float duration)
    {
        if (hudElements && hudElements.hudTimerSlot1)
        {
            if (magnetAbilityTimer && magnetIconTimer)
            {
                DestroyImmediate(magnetAbilityTimer.gameObject);
                DestroyImmediate(magnetIconTimer.gameObject);
            }

            GameObject gAbilTemp = null;
            GameObject gIconTemp = null;

            if (hudElements.hudTimerSlot1.transform.GetChildCount() == 0)
            {
                gIconTemp = NGUITools.AddChild(hudElements.hudTimerSlot1, magnetTimerPrefab);
                gAbilTemp = NGUITools.AddChild(hudElements.hudTimerSlot1, abilityTimerPrefab);
            }
            else if (hudElements.hudTimerSlot2.transform.GetChildCount() == 0)
            {
                gIconTemp = NGUITools.AddChild(hudElements.hudTimerSlot2, magnetTimerPrefab);
                gAbilTemp = NGUITools.AddChild(hudElements.hudTimerSlot2, abilityTimerPrefab);
            }

            if (gAbilTemp != null && gIconTemp != null)
            {
                magnetAbilityTimer = gAbilTemp.GetComponent<UISlider>();
                magnetIconTimer = gIconTemp.GetComponent<UISlider>();
                fTotalMagnetTime = duration;
                fCurMagnetTime = duration;
            }
        }
    }

    /// <summary>
    /// Removes the timer objects if present, and always deactivates the magnet with false, unlike
    /// the expiry path in UpdateTimers, which passes true.
    /// </summary>
    public void DespawnMagnetTimer()
    {
        if (magnetAbilityTimer && magnetIconTimer)
        {
            DestroyImmediate(magnetAbilityTimer.gameObject);
            DestroyImmediate(magnetIconTimer.gameObject);
        }

        _rr.charComp.DeactivateMagnet(false);
    }

    public void DespawnUberTimer()
    {
        if (uberAbilityTimer && uberIconTimer)
        {
            DestroyImmediate(uberAbilityTimer.gameObject);
            DestroyImmediate(uberIconTimer.gameObject);
        }

        _rr.charComp.DeactivateUberCoin(false);
    }

    /// <summary>
    /// Same slot logic as SpawnMagnetTimer, using the uber icon prefab and the uber fields.
    /// </summary>
    public void SpawnUberTimer(float duration)
    {
        if (hudElements && hudElements.hudTimerSlot1)
        {
            if (uberAbilityTimer && uberIconTimer)
            {
                DestroyImmediate(uberAbilityTimer.gameObject);
                DestroyImmediate(uberIconTimer.gameObject);
            }

            GameObject gAbilTemp = null;
            GameObject gIconTemp = null;

            if (hudElements.hudTimerSlot1.transform.GetChildCount() == 0)
            {
                gIconTemp = NGUITools.AddChild(hudElements.hudTimerSlot1, uberTimerPrefab);
                gAbilTemp = NGUITools.AddChild(hudElements.hudTimerSlot1, abilityTimerPrefab);
            }
            else if (hudElements.hudTimerSlot2.transform.GetChildCount() == 0)
            {
                gIconTemp = NGUITools.AddChild(hudElements.hudTimerSlot2, uberTimerPrefab);
                gAbilTemp = NGUITools.AddChild(hudElements.hudTimerSlot2, abilityTimerPrefab);
            }

            if (gAbilTemp != null && gIconTemp != null)
            {
                uberAbilityTimer = gAbilTemp.GetComponent<UISlider>();
                uberIconTimer = gIconTemp.GetComponent<UISlider>();
                fTotalUberTime = duration;
                fCurUberTime = duration;
            }
        }
    }
    #endregion

    /// <summary>
    /// The segment at index amount is the next one to refill, so amount must be below the array
    /// length. The segment above it is shown when still under max, and the chosen segment is hidden
    /// before the regen pieces are built on it.
    /// </summary>
    public void SpawnHealthRechargeGUI(Ability_Health ability)
    {
        healthAbility = ability;
        GameObject go = hudElements.hudHealthBarEmpty[healthAbility.amount];
        if ((healthAbility.amount + 1) < healthAbility.maxAmount)
        {
            NGUITools.SetActive(hudElements.hudHealthBarEmpty[healthAbility.amount + 1], true);
        }

        if (go)
        {
            NGUITools.SetActive(go, false);
        }
        else
        {
            return;
        }

        UISlicedSprite left = null;
        UISlicedSprite right = null;

        // Clear out the regen blocks before starting over
        if (leftBlock)
        {
            DestroyImmediate(leftBlock.gameObject);
        }
        if (rightBlock)
        {
            DestroyImmediate(rightBlock.gameObject);
        }
        if (centerBlock)
        {
            DestroyImmediate(centerBlock.gameObject);
        }

        // With children, the first two are sorted into left and right halves by the sign of their
        // local x. Each half gets a regen block with its color, position and rotation, and the
        // original halves are hidden.
        if (go.transform.childCount > 0)
        {
            Transform child = go.transform.GetChild(0);
            if (child.localPosition.x < 0)
            {
                left = child.GetComponent<UISlicedSprite>();
            }
            else
            {
                right = child.GetComponent<UISlicedSprite>();
            }

            child = go.transform.GetChild(1);
            if (child.localPosition.x < 0)
            {
                left = child.GetComponent<UISlicedSprite>();
            }
            else
            {
                right = child.GetComponent<UISlicedSprite>();
            }

            GameObject leftObject = NGUITools.AddChild(go, healthRechargeBlockPrefab);
            _leftBlock = leftObject.GetComponent<RechargeHealthBlock>();

            GameObject rightObject = NGUITools.AddChild(go, healthRechargeBlockPrefab);
            _rightBlock = rightObject.GetComponent<RechargeHealthBlock>();

            leftBlock.SetSpriteColor(left.color);
            rightBlock.SetSpriteColor(right.color);

            leftBlock.transform.localPosition = left.transform.localPosition;
            rightBlock.transform.localPosition = right.transform.localPosition;
            rightBlock.transform.localRotation = right.transform.localRotation;

            NGUITools.SetActive(left.gameObject, false);
            NGUITools.SetActive(right.gameObject, false);

            healthRechargeIntervals = 100.0f / leftBlock.rechargeFill.Length;
        }
        else
        {
            // Spawn center block
            GameObject center = NGUITools.AddChild(go.transform.parent.gameObject, healthRechargeCenterPrefab);

            if (center)
            {
                _centerBlock = center.GetComponent<RechargeHealthCenter>();

                UISlicedSprite backup = go.GetComponent<UISlicedSprite>();
                if (backup != null)
                {
                    centerBlock.SetSpriteColor(backup.color);
                    NGUITools.SetActive(backup.gameObject, false);
                }

                healthRechargeIntervals = 20.0f;
                NGUITools.SetActive(hudElements.hudHealthIcon, false);
            }
        }
    }

    /// <summary>
    /// Turns the first child sprite of the Facebook button white, the same highlight
    /// CreateGameOverScreen applies. DarkenGameOverFCButton greys it instead.
    /// </summary>
    public void BrightenGameOverFCButton()
    {
        if (null != gameOverElements)
        {
            Transform child = gameOverElements.facebookButton.transform.GetChild(0);
            if (child)
            {
                UISprite sprite = child.GetComponent<UISprite>();
                if (sprite)
                {
                    sprite.color = Color.white;
                }
            }
        }
    }

    public void DarkenGameOverFCButton()
    {
        if (null != gameOverElements)
        {
            Transform child = gameOverElements.facebookButton.transform.GetChild(0);
            if (child)
            {
                UISprite sprite = child.GetComponent<UISprite>();
                if (sprite)
                {
                    sprite.color = Color.gray;
                }
            }
        }
    }

    /// <summary>
    /// Each SpawnSound method follows the same pattern: it returns when its prefab or the singleton
    /// is missing, otherwise it spawns the prefab at the player's alignment transform.
    /// </summary>
    public void SpawnSoundOnMenuBack()
    {
        if (null == soundOnMenuBack || null == _rr)
        {
            return;
        }
        _rr.prefabManager.SpawnOnTransform(soundOnMenuBack, _rr.movComp.alignment);
    }

    public void SpawnSoundOnMenuPause()
    {
        if (null == soundOnMenuPause || null == _rr)
        {
            return;
        }
        _rr.prefabManager.SpawnOnTransform(soundOnMenuPause, _rr.movComp.alignment);
    }

    public void SpawnSoundOnMenuScroll()
    {
        if (null == soundOnMenuScroll || null == _rr)
        {
            return;
        }
        _rr.prefabManager.SpawnOnTransform(soundOnMenuScroll, _rr.movComp.alignment);
    }

    public void SpawnSoundOnMenuSelect()
    {
        if (null == soundOnMenuSelect || null == _rr)
        {
            return;
        }
        _rr.prefabManager.SpawnOnTransform(soundOnMenuSelect, _rr.movComp.alignment);
    }

    public void SpawnSoundOnShopPurchase()
    {
        if (null == soundOnShopPurchase || null == _rr)
        {
            return;
        }

        _rr.prefabManager.SpawnOnTransform(soundOnShopPurchase, _rr.movComp.alignment);
    }

    public void SpawnSoundOnShopScroll()
    {
        if (null == soundOnShopScroll || null == _rr)
        {
            return;
        }

        _rr.prefabManager.SpawnOnTransform(soundOnShopScroll, _rr.movComp.alignment);
    }

    public void SpawnSoundOnShopSelect()
    {
        if (null == soundOnShopSelect || null == _rr)
        {
            return;
        }
        
        _rr.prefabManager.SpawnOnTransform(soundOnShopSelect, _rr.movComp.alignment);
    }

    public void SpawnSoundOnShopUpgrade()
    {
        if (null == soundOnShopUpgrade || null == _rr)
        {
            return;
        }

        _rr.prefabManager.SpawnOnTransform(soundOnShopUpgrade, _rr.movComp.alignment);
    }

    /// <summary>
    /// TweenColor components added by OnMultiplierReset. While any remain, Update keeps the
    /// multiplier text so the fade to black stays visible.
    /// </summary>
    Dictionary<TweenColor, bool> hudMultiplierTweenColors = new Dictionary<TweenColor, bool>();

    /// <summary>
    /// Cancels pending fades by resetting and destroying them, then clears the dictionary after the
    /// loop. When charged it sends Play to the label's components; otherwise, with the HUD fully
    /// transparent, it hides the label.
    /// </summary>
    public void FlashMultiplier()
    {
        foreach (TweenColor tweenColor in hudMultiplierTweenColors.Keys)
        {
            tweenColor.Reset();
            Destroy(tweenColor);
        }

        hudMultiplierTweenColors.Clear();

        if (null != hudMultiplierLabel && _rr.input.isCharged)
        {
            hudMultiplierLabel.gameObject.SendMessage("Play", true, SendMessageOptions.DontRequireReceiver);
        }
        else if (Mathf.Approximately(0.0f, hudElements.hudAlpha))
        {
            hudMultiplierLabel.alpha = 0.0f;
        }
    }

    /// <summary>
    /// Adds a fade from the label's current color to black. NGUI calls DestroyMultiplierTweenColor
    /// on this object when the fade finishes.
    /// </summary>
    public void OnMultiplierReset()
    {
        if (null != hudMultiplierLabel && _rr.input.isCharged)
        {
            TweenColor tweenColor = hudMultiplierLabel.gameObject.AddComponent<TweenColor>();

            if (null != tweenColor)
            {
                hudMultiplierTweenColors.Add(tweenColor, true);
                tweenColor.from = hudMultiplierLabel.color;
                tweenColor.to = Color.black;
                tweenColor.eventReceiver = base.gameObject;
                tweenColor.callWhenFinished = "DestroyMultiplierTweenColor";
            }
        }
    }

    float fadeTime = 0.0f;
    /// <summary>
    /// Sets alpha to remaining time over duration, so at 0.5 seconds into a 2-second fade it is
    /// 0.75. Duration must be positive because it is the divisor, and both fade coroutines share
    /// fadeTime, so starting one moves the other's end time.
    /// </summary>
    public IEnumerator FadeOutHud(float duration)
    {
        if (hudElements == null)
        {
            yield break;
        }

        fadeTime = duration + Time.time;
        while (hudElements.hudAlpha > 0.0f)
        {
            // WaitForSeconds with the last frame's delta waits about one frame between alpha
            // updates.
            yield return new WaitForSeconds(Time.deltaTime);
            hudElements.SetHUDAlpha((fadeTime - Time.time) / duration);
        }
    }

    public IEnumerator FadeInHud(float duration)
    {
        if (hudElements == null)
        {
            yield break;
        }

        fadeTime = duration + Time.time;
        while (hudElements.hudAlpha < 1.0f)
        {
            yield return new WaitForSeconds(Time.deltaTime);
            hudElements.SetHUDAlpha(1.0f - ((fadeTime - Time.time) / duration));
        }
    }

    /// <summary>
    /// Removes the finished fade from the dictionary, so Update can clear the multiplier text once
    /// none remain.
    /// </summary>
    public void DestroyMultiplierTweenColor(TweenColor tweenColor)
    {
        if (null == tweenColor)
        {
            return;
        }

        Destroy(tweenColor);

        if (hudMultiplierTweenColors.ContainsKey(tweenColor))
        {
            hudMultiplierTweenColors.Remove(tweenColor);
        }
    }

    // The shwack bit that appears at the start of the player's run.
    public void SpawnBeginSuitIcon()
    {
        if (hudElements == null || suitIconPrefab == null)
        {
            return;
        }

        if (hudElements.hudBeginSuitIcon == null)
        {
            return;
        }

        // The badge spawns under the begin-suit anchor, and its sprite and name come from the
        // unlock entry at materialIndex + 13. When the tween ends, DestroyBeginSuitDisplay removes
        // it and checks the start suit attribute.
        currentSuitIcon = NGUITools.AddChild(hudElements.hudBeginSuitIcon, suitIconPrefab);

        if (currentSuitIcon)
        {
            Transform child = currentSuitIcon.transform.FindChild("SuitIcon");
            UISprite sprite = child ? child.GetComponent<UISprite>() : null;

            if (sprite)
            {
                int index = _rr.modComp.materialIndex + 13; // because modMaterials has 13 non-suit options.
                string spriteName = _rr.charComp.unlockManager.unlocks[index].styleName;
                sprite.spriteName = spriteName;
            }

            UILabel label = currentSuitIcon.GetComponentInChildren<UILabel>();

            if (label)
            {
                int index = _rr.modComp.materialIndex + 13;
                string spriteName = _rr.charComp.unlockManager.unlocks[index].sName;
                label.text = spriteName;
            }

            TweenColor tweenColor = currentSuitIcon.GetComponentInChildren<TweenColor>();
            if (tweenColor)
            {
                tweenColor.eventReceiver = base.gameObject;
                tweenColor.callWhenFinished = "DestroyBeginSuitDisplay";
            }
        }
    }

    #region Gaia and Colossus Complete Special Effects
    /// <summary>
    /// Swaps in the Gaia-colored health bar and rebuilds its segments from the Gaia ability.
    /// </summary>
    public void ColorHealthBar()
    {
        NGUITools.SetActive(hudElements.hudGaiaHealthBar, true);
        NGUITools.SetActive(hudElements.hudHealthBar, false);
        CreateGaiaBar();
    }

    /// <summary>
    /// Restores the normal health bar and rebuilds it. With regen allowed and no health left, the
    /// health icon is hidden.
    /// </summary>
    public void ResetHealthBarColor()
    {
        NGUITools.SetActive(hudElements.hudGaiaHealthBar, false);
        NGUITools.SetActive(hudElements.hudHealthBar, true);
        CreateHealthBar(); // Refills health bar and destroys remaining regen blocks.
        if (healthAbility != null && healthAbility.allowRegen && healthAbility.amount <= 0)
        {
            NGUITools.SetActive(hudElements.hudHealthIcon, false);
        }
    }

    /// <summary>
    /// Swaps in the Colossus armor bar and rebuilds its segments. ResetArmorBarColor reverses both
    /// steps.
    /// </summary>
    public void ColorArmorBar()
    {
        NGUITools.SetActive(hudElements.hudColossusArmorBar, true);
        NGUITools.SetActive(hudElements.hudArmorBar, false);
        CreateColossusBar();
    }

    public void ResetArmorBarColor()
    {
        NGUITools.SetActive(hudElements.hudColossusArmorBar, false);
        NGUITools.SetActive(hudElements.hudArmorBar, true);
        CreateArmorBar();
    }

    public GameObject suitIconPrefab;
    public GameObject suitActivationPrefab;
    /// <summary>
    /// Shared by both suit displays, so spawning one replaces the reference to the other, and only
    /// the latest display gets destroyed.
    /// </summary>
    GameObject currentSuitIcon;

    public void SpawnActivateSuitIcon()
    {
        if (hudElements == null || suitActivationPrefab == null)
        {
            return;
        }
        
        // If the gameObject exists, we can just pop that bad boy onto the centerAnchor and let is animate.
        // Set sprite name and label name via unlock array.

        if (hudElements.centerAnchor == null)
        {
            return;
        }

        // The activation badge spawns on the center anchor. Its sprite and label come from the
        // same unlock entry as the begin-suit icon.
        currentSuitIcon = NGUITools.AddChild(hudElements.centerAnchor, suitActivationPrefab);

        if (currentSuitIcon)
        {
            UISprite sprite = currentSuitIcon.GetComponentInChildren<UISprite>();
            string labelName = string.Empty;

            if (sprite)
            {
                int index = _rr.modComp.materialIndex + 13; // because modMaterials has 13 non-suit options.
                string spriteName = _rr.charComp.unlockManager.unlocks[index].styleName;
                sprite.spriteName = spriteName;
                labelName = _rr.charComp.unlockManager.unlocks[index].sName;
            }

            UILabel[] labels = currentSuitIcon.GetComponentsInChildren<UILabel>();
            foreach (UILabel label in labels)
            {
                string newLabel = labelName;
                // A line break is inserted five characters before the end: "ABCDEFGH" becomes
                // "ABC" and "DEFGH" on two lines, and a name of exactly five characters gets the
                // break before its first letter.
                if (!string.IsNullOrEmpty(labelName) && labelName.Length >= 5)
                {
                    newLabel = labelName.Insert(labelName.Length - 5, "\n");
                }
                label.text = newLabel;
            }

            // The prefab must carry a TweenScale at its root, since it is used without a null
            // check. Its finish callback destroys the badge.
            TweenScale tweenScale = currentSuitIcon.GetComponent<TweenScale>();
            tweenScale.eventReceiver = base.gameObject;
            tweenScale.callWhenFinished = "DestroySuitDisplay";
        }
    }

    public void DestroySuitDisplay()
    {
        if (currentSuitIcon == null)
        {
            return;
        }
        Destroy(currentSuitIcon);
    }

    /// <summary>
    /// Besides removing the badge, it lets the character check its start suit attribute once the
    /// intro animation has finished.
    /// </summary>
    public void DestroyBeginSuitDisplay()
    {
        if (currentSuitIcon == null)
        {
            return;
        }
        Destroy(currentSuitIcon);
        _rr.charComp.CheckStartSuitAttribute();
    }

    #endregion
}
