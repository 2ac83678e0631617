/*
 * Runs a camera that persists across scenes and follows the rider along the falling-guide spline,
 * with speed-driven field of view and shake, and also serves as the switchboard for the NGUI menu
 * screens. Awake registers the component on the Railrider singleton and derives a virtual
 * resolution 720 units wide. Start hooks click and press handlers onto the screen prefabs, then
 * Load picks GUI skins by quality tier and computes legacy IMGUI rects in that virtual space. Each
 * LateUpdate first applies screen-gating rules driven by FastPlayerPrefs keys and the daily
 * check-in counter, then positions the camera, while OnGUI draws the in-game HUD through
 * RailriderHUD. The menu flags on railrider decide which screen is live, and opening the shop
 * disables this component so that LateUpdate and OnGUI stop.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handles the game's camera and UI.
/// </summary>
public class RailriderCamera : RailriderBase {
	
	//HUD assets for Menus
	GUISkin menuSkin;
	GUISkin bkgTileSkin;
	/// <summary>
	/// Load fills these by fixed index 0 to 20 from bkgTileSkin.customStyles, in declaration order,
	/// so the skin's custom style list must keep that order. DrawBackgroundWindow assembles a
	/// framed tile window from them.
	/// </summary>
	GUIStyle bkgTileBottom;
	GUIStyle bkgTileLeftAngleBottom;
	GUIStyle bkgTileLeftAngleTop;
	GUIStyle bkgTileLeftBottomCorner;
	GUIStyle bkgTileLeftThin;
	GUIStyle bkgTileLeftTopCorner;
	GUIStyle bkgTileLeftWide;
	GUIStyle bkgTileMiddle;
	GUIStyle bkgTileRightAngleBottom;
	GUIStyle bkgTileRightAngleTop;
	GUIStyle bkgTileRightBottomCorner;
	GUIStyle bkgTileRightThin;
	GUIStyle bkgTileRightTopCorner;
	GUIStyle bkgTileRightWide;
	GUIStyle bkgTileTopAngleLeftShort;
	GUIStyle bkgTileTopAngleLeftTall;
	GUIStyle bkgTileTopAngleRightShort;
	GUIStyle bkgTileTopAngleRightTall;
	GUIStyle bkgTileTopShort;
	GUIStyle bkgTileTopTall;
	GUIStyle bkgTileTopThin;
	
	//HUD GUI Rects (values)
	public Rect playButton;
	/// <summary>
	/// These rects are in the virtual resolution set in Awake (720 units wide, with height
	/// following the screen aspect). Load sizes them from skin textures and positions them as
	/// fractions of that resolution. SetGUIMatrix later scales them to real pixels through
	/// GUI.matrix.
	/// </summary>
	public Rect upgradeButton;
	Rect optionsButton;
	Rect optionsIcon;
	public Rect missionButton;
	Rect achievementsButton;
	Rect achievementsIcon;
	Rect leaderboardButton;
	Rect leaderboardIcon;
	Vector2 perkIconOne;
	Vector2 perkIconTwo;
	Vector2 perkIconThree;
	Rect bkgTileRect;
	/// <summary>
	/// Unlike the rects, this is set in Awake from raw screen pixels, with separate factors for
	/// iPad and other devices. Both y factors exceed 1, so the pivot lies below the bottom edge of
	/// the screen.
	/// </summary>
	public Vector2 perkPivot;
	Rect settingsBackground;
	public Rect settingsLabel;
	Rect gcButton;
	Rect fbButton;
	Rect backIcon;
	Rect gcIcon;
	Rect fbIcon;
	Rect musicVolumeLabel;
	Rect sfxVolumeLabel;
	Rect controlLabel;
	Rect leftControlButton;
	Rect rightControlButton;
	Rect creditButton;
	/// <summary>
	/// The actual* rects copy the origin of a visible rect but use fixed sizes. They serve as
	/// GUI.Button hit areas, while the matching visible rect is drawn with GUI.Box and its own
	/// style.
	/// </summary>
	Rect actualCreditButton;
	Rect actualMuteMusic;
	Rect actualMuteSfx;
	Rect actualLeft;
	Rect actualRight;
	Rect gcActual;
	Rect fbActual;
	Rect musicFrame;
	Rect sfxFrame;
	Rect muteMusicButton;
	Rect muteSfxButton;
	Rect musicSlider;
	Rect sfxSlider;
	Rect musicFill;
	Rect sfxFill;
	Rect musicThumb;
	Rect sfxThumb;
	/// <summary>
	/// Holds the Time.time before which another volume-adjust analytics event is suppressed.
	/// DrawSettingsScreen pushes it 5 s ahead on each logged change, so dragging a slider logs at
	/// most once per 5 s.
	/// </summary>
	float nextMusicVolumeLog;
	float nextSfxVolumeLog;
	
	GUIStyle volumeThumb;
	GUIStyle slider;

	/// <summary>
	/// Stays 0 until displayTimer reaches displayTime, then rises 1.5 per second of LateUpdate dt
	/// and is clamped to 1. With displayTime at 3, it reaches 1 about 3.67 s into unpaused camera
	/// updates.
	/// </summary>
	float startupAlpha = 0.0f;
	public float baseGlowTime = 0.75f;

	//Cached components
	RailriderHUD _rrHud;
	/// <summary>
	/// Found on this GameObject in Awake. Load, the shop toggles, the purchase hooks and msg all
	/// use this same instance.
	/// </summary>
	RailriderShop _rrShop;
	
	public MenuCamera menuCam;
	
	//GameCenter Leaderboard arrays
	GameCenterScore[] pointLeaderBoardGlobal, pointLeaderBoardFriends, distanceLeaderBoardGlobal, distanceLeaderBoardFriends;
	/// <summary>
	/// Positioned in Load, 138 virtual units (4.3125 * 32) above the leaderboard button and near
	/// the left edge.
	/// </summary>
	public Rect leaderBoard;
	float leaderBoardInc;
	
	/// <summary>
	/// Seconds of accumulated LateUpdate dt before startupAlpha starts to rise.
	/// </summary>
	float displayTime = 3.0f;
	float displayTimer = 0.0f;
	
	/// <summary>
	/// Taken from Railrider.Instance in Awake and used as the shared state hub. The menu flags
	/// (isInMenu, isInShop, isInSettings, isInMissions, isLoadingLevel), the volumes, the control
	/// side and the currencies are all read and written through it.
	/// </summary>
	protected Railrider railrider;

	//Loading Screen
	public UIPanel loadingScreenPanel;

	//How to play screen
	public GameObject howToPlayPrefab;

	//Main Menu Screen
	public GameObject mainMenuPrefab;
	
	//Mission Screen
	public GameObject missionScreenPrefab;
	
	//settings screen
	public GameObject settingsScreenPrefab;
	
	//viper room
	public GameObject viperRoomScreenPrefab;
	
	//share screen
	public GameObject shareScreenPrefab;

	//ready screen
	public GameObject readyScreenPrefab;

	//set back publi
	public GameObject setbackButton;
	/// <summary>
	/// The share-button reference sits next to setbackButton; neither is read anywhere in this
	/// class.
	/// </summary>
	public GameObject setshareButton;
	
	/// <summary>
	/// Each of these is fetched in Start by GetComponent on its screen prefab, and only then are
	/// its buttons wired. If a prefab lacks the component, that screen's handlers are never hooked.
	/// </summary>
	InteractiveMenu interactiveMenu = null;
	InteractiveMissionScreen interactiveMissions = null;
	InteractiveSettings interactiveSetting = null;
	InteractiveViperRoom interactiveViperRoom = null;
	InteractiveBonus interactiveBonus = null;
	InteractiveShareScreen _interactiveShareScreen;
	
	bool haveShownBonus = false;
	/// <summary>
	/// These implement a two-step press for the settings social buttons. At most one flag is armed
	/// at a time, because each Press handler clears the other three when it arms its own, and it
	/// returns early while another flag is armed.
	/// </summary>
	bool onTwitterHover, onFacebookHover, onGameCenterHover, onViperRoomHover;

	public InteractiveCoinReward interactiveFreeSuitScreen;
	public InteractiveCoinReward junlinScreen;
	public InteractiveCoinReward youlinScreen;
	/// <summary>
	/// Set to true in LateUpdate when the free-suit offer is shown. It is one of the conditions
	/// that keeps the offer from being shown again in the same run.
	/// </summary>
	public bool isjurenlibao = false;

	/// <summary>
	/// Holds the Time.time at which the viper room screen was opened. TappedViperRoomBackButton
	/// ignores taps until 5 s after this.
	/// </summary>
	float _viperRoomOpenTime = 0.0f;
	/// <summary>
	/// In LateUpdate, the target field of view is fovBase + fovExtraFromSpeed * speedFactor, so at
	/// half speed it is 40 + 20 * 0.5 = 50. The camera trails offsetBehind + offsetFromSpeed *
	/// speedFactor along the spline, which is 1.75 at full speed. aimAhead scales how far ahead
	/// along the spline the camera looks.
	/// </summary>
	public float fovBase = 40.0f, fovExtraFromSpeed = 20.0f, fovInterpSpeed = 8.0f, offsetBehind = 1.25f, offsetFromSpeed = 0.5f, offsetInCredits = 1.0f, maxOffsetOffsetInCredits = 1.0f, aimAhead = 8.0f;
	/// <summary>
	/// Snapshots taken in Awake and restored in InitInterp, so any runtime change to fovBase or
	/// fovExtraFromSpeed lasts only until the next interp init.
	/// </summary>
	[HideInInspector] public float initialFovBase = 40.0f, initialFovExtraFromSpeed = 20.0f;
	public Vector3 followSplineOffsetOffset = Vector3.up;
	public bool disableShakyCam = false;
	/// <summary>
	/// At or below float.Epsilon, spline-offset following is off and splineOffset is forced to
	/// zero. Otherwise this is the per-second lerp rate toward the rider's own offset.
	/// </summary>
	public float followSplineOffsetFactor;
	/// <summary>
	/// Re-randomised to a value between 0 and 1080 on every InitInterp.
	/// </summary>
	float _creditsTimeOffset;
	
	/// <summary>
	/// Each pair holds a current value and the target it eases toward. LateUpdate picks a new
	/// random target every 0.1 to 0.4 s of railrider.time.
	/// </summary>
	Vector3 shakyPos = Vector3.zero, targetShakyPos = Vector3.zero, shakyRot = Vector3.zero, targetShakyRot = Vector3.zero;
	float nextTargetShakyPosChange, nextTargetShakyRotChange;
	
	/// <summary>
	/// The x value is fixed at 720 in Awake, and y follows the aspect ratio. On a 1136x640 screen,
	/// y = 720 * 640 / 1136 ≈ 405.6, and resolutionScale is about 1.578 on both axes.
	/// </summary>
	public Vector2 nativeResolution = Vector2.one;	
	public Vector3 resolutionScale = Vector3.one;
	/// <summary>
	/// Returns three quarters of the HUD stick base radius, or a fixed 72 when no RailriderHUD was
	/// found.
	/// </summary>
	public float stickRadius{get{return (null != _rrHud) ? 0.75f * _rrHud.stickBaseRadius : 72.0f;}}

	/// <summary>
	/// A negative value means no timer is pending. TappedSettingsButton sets both timers, and
	/// LateUpdate fires and clears them while isInSettings is true.
	/// </summary>
	float _timeToShowViperRoomButton = -1.0f;
	float _timeToHideViperRoomButton = -1.0f;

	Rect rect = default(Rect);

	public ScoreTracker scoreTracker;
	
	public RailriderHUD rrHud{get{return _rrHud;}}
	public RailriderShop rrShop{get{return _rrShop;}}
	public InteractiveShareScreen interactiveShareScreen{get{return(_interactiveShareScreen);}}

	public GameObject herolist;

	/// <summary>
	/// Awake sets this from the stored int, where 1 means false. Any other stored value, or a
	/// missing key, leaves it true.
	/// </summary>
	public bool bFirstHowToPlay = true;
	bool bAreFriends = true;
	
	private HeroList list ;
	
	public override void Awake () {
		base.Awake();
		
		_timeToShowViperRoomButton = -1.0f;
		_timeToHideViperRoomButton = -1.0f;
		railrider = Railrider.Instance;
		if (railrider) {
			railrider.camComp = this;
			// Marking the level as loading makes both OnGUI and LateUpdate return early until
			// other code clears the flag.
			railrider.isLoadingLevel = true;
		}
		bFirstHowToPlay = FastPlayerPrefs.GetInt("bFirstHowToPlay",0)==1?false:true;
		// OnGUI places everything with absolute rects, so turning off GUILayout lets Unity skip
		// the layout pass.
		useGUILayout = false;
		// The camera outlives scene loads. OnLevelWasLoaded then re-enables or reconfigures it
		// according to the scene name.
		Object.DontDestroyOnLoad(gameObject);
		
		initialFovBase = fovBase;
		initialFovExtraFromSpeed = fovExtraFromSpeed;
		// The animation reference camera must not render. LateUpdate only blends toward its
		// transform and reads its fov.
		if (null != animRefBase && null != animRefBase.camera) {
			animRefBase.camera.enabled = false;
		}
		camera.fov = fovBase;
		
		if (_rrHud == null) {
			_rrHud = GetComponent<RailriderHUD>();
		}
		if (_rrShop == null) {
			_rrShop = GetComponent<RailriderShop>();
		}		
		// The alignment object is also kept across loads, because LateUpdate places the camera
		// through it in every scene.
		CreateAlignment("CameraAlignment");
		if (alignment) {
			Object.DontDestroyOnLoad(alignment);
		}

		float screenX = (float)Screen.width;
		float screenY = (float)Screen.height;
		nativeResolution.x = 720.0f;
		// The virtual height keeps the screen's aspect ratio. A 2048x1536 screen gives 720 * 1536
		// / 2048 = 540.
		nativeResolution.y = nativeResolution.x * screenY / screenX;
		
		if(SystemInfo.deviceModel.Contains("iPad"))
		{
			perkPivot = new Vector2(0.34995297f * screenX, 1.1819322f * screenY);
		}
		else
		{
			perkPivot = new Vector2(0.36770833f * screenX, 1.2640625f * screenY);
		}
		// Both scale factors come out equal, because the virtual height was derived from the same
		// aspect. SetGUIMatrix recomputes them on each OnGUI call.
		resolutionScale.x = screenX / nativeResolution.x;
		resolutionScale.y = screenY / nativeResolution.y;
		resolutionScale.z = 1.0f;
	}
	/// <summary>
	/// True until the notice screen is dismissed with either of its buttons. LateUpdate keeps
	/// showing the notice while this is true and the other notice conditions hold.
	/// </summary>
	bool isnotice = true;
	/// <summary>
	/// Cleared once the stored check-in counter reaches 7.
	/// </summary>
	bool ismeiriqiandaoPrefabs = true;
	public GameObject backgroundScreenPrefabs;
	public GameObject noticeScreenPrefabs;
	public UILabel shoujiLabel;
	Background background;

	notice _notice;
	
	public UISprite ground;
	
	private GameObject menuscene;

	public GameObject meiriqiandaoPrefabs;

	private Meiriqiandao meiriqiandao;
	bool ismeiriqiandao = true;
	/// <summary>
	/// A cached copy of the "qiandaotians" counter. It is also passed as the default whenever that
	/// key is read.
	/// </summary>
	int daycount = 0;

	System.DateTime oldTime;
	System.DateTime newTime;
	string shijianjiange;
	/// <summary>
	/// Recomputed every LateUpdate from the stored "oldtime". 0 means the same day of the month, 1
	/// means the next day, and 2 means any other day.
	/// </summary>
	int timespan;
	string _oldTime;

	public UIPanel load;
	public SplosionScene ss;
	public GameObject gameoverScreen;
	public GameObject splosionScreen;
	/// <summary>
	/// Starts true, so a session that begins while paused returns immediately from the camera
	/// update. The first unpaused frame clears it.
	/// </summary>
	bool _wasPaused = true;
	
	public override void Start () {
		base.Start ();

		// Writes the key only when it already reads true, and a missing key reads true through the
		// default. This stores an explicit true on first launch and leaves a stored false
		// untouched.
		if(FastPlayerPrefs.GetBool("diyicwan",true))
		{
			FastPlayerPrefs.SetBool("diyicwan",true);
		}

		if(meiriqiandaoPrefabs)
		{
			if (meiriqiandao == null) {
				meiriqiandao = meiriqiandaoPrefabs.GetComponent<Meiriqiandao>();
			}
			
			if (meiriqiandao) {
				if (null != meiriqiandao.backButton) {
					BoxCollider bc = meiriqiandao.backButton.GetComponent<BoxCollider>();
					// The check-in back button begins with its collider off, so it cannot be
					// tapped yet. The reward branches of meiriqiandaogetbutton turn it back on.
					bc.enabled = false;
				}
				if (null != meiriqiandao.backButton) {
					UIEventListener.Get(meiriqiandao.backButton).onClick += meiriqiandaobackbutton;
				}
				
				if (null != meiriqiandao.getButton) {
					UIEventListener.Get(meiriqiandao.getButton).onClick += meiriqiandaogetbutton;
				}
			}
		}
		
		if (noticeScreenPrefabs) {
			if (_notice == null) {
				_notice = noticeScreenPrefabs.GetComponent<notice>();
			}
			
			if (_notice) {
				if (null != _notice.backbutton) {
					UIEventListener.Get(_notice.backbutton).onClick += noticebackbutton;
				}
				
				if (null != _notice.jionbutton) {
					UIEventListener.Get(_notice.jionbutton).onClick += noticejoinbutton;
				}
			}
			
		}
		
		
		if (backgroundScreenPrefabs) {
			if (background == null) {
				background = backgroundScreenPrefabs.GetComponent<Background>();
			}
			
			if (background) {
				if (null != background.no) {
					// Both the yes and the no button route to backGround, which closes this screen
					// whichever is pressed.
					UIEventListener.Get(background.no).onClick += backGround;
				}
				
				if (null != background.yes) {
					UIEventListener.Get(background.yes).onClick += backGround;
				}
			}
		}
		
		
		if (herolist) {
			if (list == null) {
				list = herolist.GetComponent<HeroList>();
			}
			
			if (list) {
				if (null != list.backbutton) {
					UIEventListener.Get(list.backbutton).onClick += herolistScreen;
				}
				
				if (null != list.joinButton) {
					// The join button on the hero list opens the background screen;
					// backgroundScreen hides the list.
					UIEventListener.Get(list.joinButton).onClick += backgroundScreen;
				}
			}
		}
		
		
		
		//Find interactive objects on Start
		if (mainMenuPrefab) {
			if (interactiveMenu == null) {
				interactiveMenu = mainMenuPrefab.GetComponent<InteractiveMenu>();
			}
			
			if (interactiveMenu) {
				if (null != interactiveMenu.howToPlayButton) {
					UIEventListener.Get(interactiveMenu.howToPlayButton).onClick += ActivateHowToPlayScreen;
				}
				
				if (null != interactiveMenu.settingsButton) {
					UIEventListener.Get(interactiveMenu.settingsButton).onClick += TappedSettingsButton;
				}
				
				if (null != interactiveMenu.playButton) {
					UIEventListener.Get(interactiveMenu.playButton).onClick += TappedPlay;
				}
				
				if (null != interactiveMenu.missionsButton) {
					UIEventListener.Get(interactiveMenu.missionsButton).onClick += TappedMissions;
				}
				
				if (null != interactiveMenu.upgradesButton) {
					UIEventListener.Get(interactiveMenu.upgradesButton).onClick += TappedUpgrades;
				}
				
				if (null != interactiveMenu.iapButton) {
					UIEventListener.Get(interactiveMenu.iapButton).onClick += TappedIAP;
				}
				
				if (null != interactiveMenu.moreGamesButton) {
					UIEventListener.Get(interactiveMenu.moreGamesButton).onClick += TappedMoreGamesButton;
				}

			}
		}

		if (missionScreenPrefab) {
			// Unlike interactiveMenu, this is fetched again unconditionally on every Start.
			interactiveMissions = missionScreenPrefab.GetComponent<InteractiveMissionScreen>();
			
			if (interactiveMissions) {
				if (null != interactiveMissions.missionBackButton) {
					UIEventListener.Get(interactiveMissions.missionBackButton).onClick += TappedMissionBackButton;
				}
			}
		}
		
		if (settingsScreenPrefab) {
			interactiveSetting = settingsScreenPrefab.GetComponent<InteractiveSettings>();

			if(interactiveSetting)
			{
				// These buttons are wired without per-button null checks, so a missing reference
				// on the settings prefab throws here and stops the rest of Start, including Load.
				UIEventListener.Get(interactiveSetting.backButton).onClick += TappedSettingsBackButton;
				UIEventListener.Get(interactiveSetting.creditControlButton).onClick += TappedCreditsButton;
				UIEventListener.Get(interactiveSetting.leftControlButton.gameObject).onClick += TappedLeftButton;
				UIEventListener.Get(interactiveSetting.rightControlButton.gameObject).onClick += TappedRightButton;	
				UIEventListener.Get(interactiveSetting.gcButton).onClick += TappedGCButton;
				UIEventListener.Get(interactiveSetting.fbButton).onClick += TappedFBButton;
				UIEventListener.Get(interactiveSetting.twitterButton).onClick += TappedTwitterButton;
				UIEventListener.Get(interactiveSetting.viperRoomButton).onClick += TappedViperRoomButton;
				
				// The social buttons get both onClick and onPress. The Press handlers do the real
				// work, and the Tapped handlers only clear an armed flag.
				UIEventListener.Get(interactiveSetting.gcButton).onPress += PressGCButton;
				UIEventListener.Get(interactiveSetting.fbButton).onPress += PressFBButton;
				UIEventListener.Get(interactiveSetting.twitterButton).onPress += PressTwitterButton;
				UIEventListener.Get(interactiveSetting.viperRoomButton).onPress += PressViperRoomButton;
				
				UIEventListener.Get(interactiveSetting.bonusNotificationToggle.gameObject).onClick += TappedBonusNotificationToggle;
				UIEventListener.Get(interactiveSetting.scoreNotificationToggle.gameObject).onClick += TappedScoreNotificationToggle;
				
				interactiveSetting.bonusNotificationToggle.isChecked = FastPlayerPrefs.GetBool("bonusNotificationEnabled", true);
				interactiveSetting.scoreNotificationToggle.isChecked = FastPlayerPrefs.GetBool("scoreNotificationEnabled", true);
				
				// These are called with a null sender to sync the toggle labels and stored prefs
				// with the loaded state. Each call also plays a menu sound through rrHud when one
				// is present.
				TappedBonusNotificationToggle(null);
				TappedScoreNotificationToggle(null);
				
				// When already logged in to Facebook, the icon sprite on the first child of the
				// button is drawn white.
				if (Railrider.isFacebookLoggedIn) {
					Transform t = interactiveSetting.fbButton.transform.GetChild(0);
					if (t) {
						UISprite sprite = t.GetComponent<UISprite>();
						sprite.color = Color.white;
					}
				}
			}
		}

		if (viperRoomScreenPrefab) {
			interactiveViperRoom = viperRoomScreenPrefab.GetComponent<InteractiveViperRoom>();
			
			if (interactiveViperRoom) {
				UIEventListener.Get(interactiveViperRoom.backButton).onClick += TappedViperRoomBackButton;
			}
		}
		
		if (shareScreenPrefab) {
			_interactiveShareScreen = shareScreenPrefab.GetComponent<InteractiveShareScreen>();
		}

		if (interactiveFreeSuitScreen) {
			UIEventListener.Get(interactiveFreeSuitScreen.noButton).onClick += TappedFreeSuitContinue;
			UIEventListener.Get(interactiveFreeSuitScreen.upgradesButton).onClick += Goumaijurenlibao;
		}
		
		if (youlinScreen) {
			UIEventListener.Get(youlinScreen.noButton).onClick += Tappedyoulin;
			UIEventListener.Get(youlinScreen.upgradesButton).onClick += youlinlibao;
		}
		
		if (junlinScreen) {
			UIEventListener.Get(junlinScreen.noButton).onClick += Tappedjunlin;
			UIEventListener.Get(junlinScreen.upgradesButton).onClick += junlinlibao;
		}
		
		// Load must run after the Awake setup, since it reads nativeResolution, _rrHud and
		// _rrShop. It also dereferences railrider without a null check.
		Load ();
	}
	
	void Load() {
		// The HUD, icon and shop skins are chosen by quality tier: HD, then default unless
		// shouldBeLD, and otherwise LD. In the LD branch the shop still loads the default-tier
		// ShopSkin.
		if (railrider.shouldBeHD) {
			if (null != _rrHud) {
				railrider.prefabManager.PrecacheGUISkin(_rrHud.hudSkin = (GUISkin)Resources.Load("guiHD/HUDSkinHD"));
				railrider.prefabManager.PrecacheGUISkin(_rrHud.iconSkin = (GUISkin)Resources.Load("guiHD/IconSkinHD"));
			}
			if (null != _rrShop) {
				railrider.prefabManager.PrecacheGUISkin(_rrShop.shopSkin = (GUISkin)Resources.Load("guiHD/ShopSkinHD"));
			}
		} else if(!railrider.shouldBeLD) {
			if (null != _rrHud) {
				railrider.prefabManager.PrecacheGUISkin(_rrHud.hudSkin = (GUISkin)Resources.Load("gui/HUDSkin"));
				railrider.prefabManager.PrecacheGUISkin(_rrHud.iconSkin = (GUISkin)Resources.Load("gui/IconSkin"));
			}
			if (null != _rrShop) {
				railrider.prefabManager.PrecacheGUISkin(_rrShop.shopSkin = (GUISkin)Resources.Load("gui/ShopSkin"));
			}
		} else {
			if (null != _rrHud) {
				railrider.prefabManager.PrecacheGUISkin(_rrHud.hudSkin = (GUISkin)Resources.Load("guiLD/HUDSkinLD"));
				railrider.prefabManager.PrecacheGUISkin(_rrHud.iconSkin = (GUISkin)Resources.Load("guiLD/IconSkinLD"));
			}
			if (null != _rrShop) {
				railrider.prefabManager.PrecacheGUISkin(_rrShop.shopSkin = (GUISkin)Resources.Load("gui/ShopSkin"));
			}
		}
		if (null != _rrHud) {
			// Init and SetupShop run only after the skins above have been assigned to the HUD and
			// the shop.
			_rrHud.Init();
		}
		if (null != _rrShop) {
			_rrShop.SetupShop();
		}

		//MainMenu
		float resScaleX, resScaleY;
		float scaleUp = 1.0f;
		if (railrider.shouldBeHD) {
			scaleUp = 2.0f;
		}
		// The skin textures are authored against a 480x320 layout at twice the size, or four times
		// in HD. For the 720-wide virtual screen, resScaleX = 720 / 960 = 0.75, or 720 / 1920 =
		// 0.375 in HD.
		resScaleX = nativeResolution.x / (480.0f * scaleUp * 2);
		// The virtual height cancels out here: y / ((y / 480) * 640) = 0.75, or 0.375 in HD. The
		// vertical texture scale therefore matches the horizontal one for any aspect ratio.
		resScaleY = nativeResolution.y / ((nativeResolution.y / 480.0f) * (320.0f * scaleUp * 2));
		// Fixed offsets such as the +10 and +14 below are added in virtual units without texture
		// scaling, because this factor stays 1.
		float offsetScale = 1.0f;
		
		//BackgroundTile
		if (null != bkgTileSkin) {
			bkgTileBottom = bkgTileSkin.customStyles[0];	
			bkgTileLeftAngleBottom = bkgTileSkin.customStyles[1];	
			bkgTileLeftAngleTop = bkgTileSkin.customStyles[2];	
			bkgTileLeftBottomCorner = bkgTileSkin.customStyles[3];	
			bkgTileLeftThin = bkgTileSkin.customStyles[4];	
			bkgTileLeftTopCorner = bkgTileSkin.customStyles[5];	
			bkgTileLeftWide = bkgTileSkin.customStyles[6];	
			bkgTileMiddle = bkgTileSkin.customStyles[7];	
			bkgTileRightAngleBottom = bkgTileSkin.customStyles[8];	
			bkgTileRightAngleTop = bkgTileSkin.customStyles[9];	
			bkgTileRightBottomCorner = bkgTileSkin.customStyles[10];	
			bkgTileRightThin = bkgTileSkin.customStyles[11];	
			bkgTileRightTopCorner = bkgTileSkin.customStyles[12];	
			bkgTileRightWide = bkgTileSkin.customStyles[13];	
			bkgTileTopAngleLeftShort = bkgTileSkin.customStyles[14];	
			bkgTileTopAngleLeftTall = bkgTileSkin.customStyles[15];	
			bkgTileTopAngleRightShort = bkgTileSkin.customStyles[16];	
			bkgTileTopAngleRightTall = bkgTileSkin.customStyles[17];	
			bkgTileTopShort = bkgTileSkin.customStyles[18];	
			bkgTileTopTall = bkgTileSkin.customStyles[19];	
			bkgTileTopThin = bkgTileSkin.customStyles[20];
		}
		
		GUIStyle s;
		
		//ButtonRects
		if (null != menuSkin) {
			// Each block runs only when the named style exists and has a normal background
			// texture. If it is missing, that rect keeps its default of all zeros, and every rect
			// positioned relative to it shifts with it.
			s = menuSkin.GetStyle("main_play_button");
			if (null != s && null != s.normal.background) {
				playButton.width = s.normal.background.width * resScaleX;
				playButton.height = s.normal.background.height * resScaleY;
				playButton.x = 0.75f * nativeResolution.x;
				playButton.y = 0.45833334f * nativeResolution.y;
			}
			
			s = menuSkin.GetStyle("main_missions_button");
			if (null != s && null != s.normal.background) {
				missionButton.width = s.normal.background.width * resScaleX;
				missionButton.height = s.normal.background.height * resScaleY;
				missionButton.x = 0.6527778f * nativeResolution.x;
				missionButton.y = 0.6354167f * nativeResolution.y;
			}
			
			s = menuSkin.GetStyle("main_upgrades_button");
			if (null != s && null != s.normal.background) {
				upgradeButton.width = s.normal.background.width * resScaleX;
				upgradeButton.height = s.normal.background.height * resScaleY;
				upgradeButton.x = 0.6111111f * nativeResolution.x;
				upgradeButton.y = 0.8125f * nativeResolution.y;
			}
			
			s = menuSkin.GetStyle("main_settings");
			if (null != s && null != s.normal.background) {
				optionsButton.width = s.normal.background.width * resScaleX;
				optionsButton.height = s.normal.background.height * resScaleY;
				// The options button keeps x = 0, so it sits against the left edge.
				optionsButton.y = 0.03125f * nativeResolution.y;
			}
			
			s = menuSkin.GetStyle("main_settings_icon");
			if (null != s && null != s.normal.background) {
				optionsIcon.width = s.normal.background.width * resScaleX;
				optionsIcon.height = s.normal.background.height * resScaleY;
				optionsIcon.x = 0.0125f * nativeResolution.x;
				// The icon is placed 10 units below the top of its button and is slightly inset
				// from the left.
				optionsIcon.y = optionsButton.y + (10.0f * offsetScale);
			}
			
			s = menuSkin.GetStyle("main_leaderboard_achievements_button");
			if (null != s && null != s.normal.background) {
				achievementsButton.width = s.normal.background.width * resScaleX;
				achievementsButton.height = s.normal.background.height * resScaleY;
				achievementsButton.x = 0.0f;
				achievementsButton.y = 0.8333333f * nativeResolution.y;
				leaderboardButton.width = achievementsButton.width;
				leaderboardButton.height = achievementsButton.height;
				leaderboardButton.x = 0.11805555f * nativeResolution.x;
				leaderboardButton.y = 0.8333333f * nativeResolution.y;
			}
			
			s = menuSkin.GetStyle("main_leaderboard_icon");
			if (null != s && null != s.normal.background) {
				leaderboardIcon.width = s.normal.background.width * resScaleX;
				leaderboardIcon.height = s.normal.background.height * resScaleY;
				leaderboardIcon.x = 0.13611111f * nativeResolution.x;
				// The achievements icon below copies this y, so both icons sit 14 units below the
				// top of the leaderboard button.
				leaderboardIcon.y = leaderboardButton.y + (14.0f * offsetScale);
			}
			
			s = menuSkin.GetStyle("main_achievements_icon");
			if (null != s && null != s.normal.background) {
				achievementsIcon.width = s.normal.background.width * resScaleX;
				achievementsIcon.height = s.normal.background.height * resScaleY;
				achievementsIcon.x = 0.018055556f * nativeResolution.x;
				achievementsIcon.y = leaderboardIcon.y;
			}
			
			perkIconOne.x = 0.6722222f * nativeResolution.x;
			perkIconOne.y = 0.74583334f * nativeResolution.y;
			perkIconTwo.x = 0.78055555f * nativeResolution.x;
			// The middle perk icon sits 38 units lower than the two outer icons.
			perkIconTwo.y = perkIconOne.y + (38.0f * offsetScale);
			perkIconThree.x = 0.8819444f * nativeResolution.x;
			perkIconThree.y = 0.74583334f * nativeResolution.y;
			
			s = menuSkin.GetStyle("settings_back_icon");
			if (null != s && null != s.normal.background) {
				backIcon.width = s.normal.background.width * resScaleX;
				backIcon.height = s.normal.background.height * resScaleY;
				backIcon.x = 0.015277778f * nativeResolution.x;
				backIcon.y = 0.058333334f * nativeResolution.y;
			}
			
			settingsBackground.x = 0.28055555f * nativeResolution.x;
			settingsBackground.y = 0.020833334f * nativeResolution.y;
			settingsLabel.x = 0.5138889f * nativeResolution.x;
			// The label shares the window's top edge; DrawSettingsScreen draws it over the tile
			// window placed at settingsBackground.
			settingsLabel.y = settingsBackground.y;
			
			s = menuSkin.GetStyle("settings_category_bkg");
			if (null != s && null != s.normal.background) {
				musicVolumeLabel.width = s.normal.background.width * resScaleX;
				musicVolumeLabel.height = s.normal.background.height * resScaleY;		
				musicVolumeLabel.x = 0.38194445f * nativeResolution.x;
				musicVolumeLabel.y = settingsBackground.y + (120.0f * offsetScale);
				sfxVolumeLabel.width = musicVolumeLabel.width;
				sfxVolumeLabel.height = musicVolumeLabel.height;	
				sfxVolumeLabel.x = 0.38194445f * nativeResolution.x;
				// 3.125 * 24 = 75 virtual units between rows: music, then SFX, then controls.
				sfxVolumeLabel.y = musicVolumeLabel.y + (3.125f * 24.0f * offsetScale);
				controlLabel.width = musicVolumeLabel.width;
				controlLabel.height = musicVolumeLabel.height;	
				controlLabel.x = 0.38194445f * nativeResolution.x;
				controlLabel.y = sfxVolumeLabel.y + (3.125f * 24.0f * offsetScale);
			}
			
			s = menuSkin.GetStyle("settings_gc_fb_button");
			if (null != s && null != s.normal.background) {
				gcButton.width = s.normal.background.width * resScaleX;
				gcButton.height = s.normal.background.height * resScaleY;		
				gcButton.x = 0.39583334f * nativeResolution.x;
				// The Game Center and Facebook buttons share a row 40 units below the top of the
				// settings window.
				gcButton.y = settingsBackground.y + (40.0f * offsetScale);
				fbButton.width = s.normal.background.width * resScaleX;
				fbButton.height = s.normal.background.height * resScaleY;		
				fbButton.x = 0.5277778f * nativeResolution.x;
				fbButton.y = gcButton.y;
			}
			
			s = menuSkin.GetStyle("settings_controls_left_off");
			if (null != s && null != s.normal.background) {
				leftControlButton.width = s.normal.background.width * resScaleX;
				leftControlButton.height = s.normal.background.height * resScaleY;		
				leftControlButton.x = 0.34305555f * nativeResolution.x;
				leftControlButton.y = settingsBackground.y + (305.0f * offsetScale);
			}
			
			s = menuSkin.GetStyle("settings_controls_right_off");
			if (null != s && null != s.normal.background) {
				rightControlButton.width = s.normal.background.width * resScaleX;
				rightControlButton.height = s.normal.background.height * resScaleY;		
				rightControlButton.x = 0.525f * nativeResolution.x;
				rightControlButton.y = leftControlButton.y;
			}
			
			s = menuSkin.GetStyle("settings_credits_button");
			if (null != s && null != s.normal.background) {
				creditButton.width = s.normal.background.width * resScaleX;
				creditButton.height = s.normal.background.height * resScaleY;		
				creditButton.x = 0.3402778f * nativeResolution.x;
				creditButton.y = settingsBackground.y + (365.0f * offsetScale);
			}
			
			s = menuSkin.GetStyle("settings_fb_icon");
			if (null != s && null != s.normal.background) {
				fbIcon.width = s.normal.background.width * resScaleX;
				fbIcon.height = s.normal.background.height * resScaleY;		
				fbIcon.x = 0.5777778f * nativeResolution.x;
				fbIcon.y = fbButton.y + (16.0f * offsetScale);
			}
			
			s = menuSkin.GetStyle("settings_gc_icon");
			if (null != s && null != s.normal.background) {
				gcIcon.width = s.normal.background.width * resScaleX;
				gcIcon.height = s.normal.background.height * resScaleY;		
				gcIcon.x = 0.41666666f * nativeResolution.x;
				gcIcon.y = fbIcon.y;
			}
			
			s = menuSkin.GetStyle("settings_volume_frame");
			if (null != s && null != s.normal.background) {
				musicFrame.width = s.normal.background.width * resScaleX;
				musicFrame.height = s.normal.background.height * resScaleY;		
				musicFrame.x = 0.33333334f * nativeResolution.x;
				musicFrame.y = musicVolumeLabel.y + (20.0f * offsetScale);
				sfxFrame.width = s.normal.background.width * resScaleX;
				sfxFrame.height = s.normal.background.height * resScaleY;		
				sfxFrame.x = 0.33333334f * nativeResolution.x;
				sfxFrame.y = musicFrame.y + (80.0f * offsetScale);
			}
			
			s = menuSkin.GetStyle("settings_volume_mute");
			if (null != s && null != s.normal.background) {
				muteMusicButton.width = s.normal.background.width * resScaleX;
				muteMusicButton.height = s.normal.background.height * resScaleY;		
				muteMusicButton.x = 0.35f * nativeResolution.x;
				muteMusicButton.y = musicFrame.y + (12.0f * offsetScale);
				muteSfxButton.width = muteMusicButton.width;
				muteSfxButton.height = muteMusicButton.height;	
				muteSfxButton.x = 0.35f * nativeResolution.x;
				muteSfxButton.y = muteMusicButton.y + (80.0f * offsetScale);
				musicSlider.width = 286.66666f * scaleUp * resScaleX;
				// The slider height is also scaled by resScaleX. That gives the same result as
				// resScaleY, because Load makes the two equal.
				musicSlider.height= 26.66666f * scaleUp * resScaleX;		
				musicSlider.x = 0.37916666f * nativeResolution.x;
				musicSlider.y = muteMusicButton.y;
				sfxSlider.width = musicSlider.width;
				sfxSlider.height= musicSlider.height;				
				sfxSlider.x = 0.37916666f * nativeResolution.x;
				sfxSlider.y = muteSfxButton.y;
			}
			
			s = menuSkin.GetStyle("settings_volume_bar");
			if (null != s && null != s.normal.background) {
				musicFill.width = s.normal.background.width * resScaleX;
				musicFill.height = s.normal.background.height * resScaleY;		
				musicFill.x = musicSlider.x;
				musicFill.y = musicSlider.y;
				sfxFill.width = musicFill.width;
				sfxFill.height = musicFill.height;	
				sfxFill.x = sfxSlider.x;
				sfxFill.y = sfxSlider.y;
			}
			
			// Only the style is null-checked here; the thumb size reads normal.background
			// directly.
			volumeThumb = menuSkin.GetStyle("settings_volume_slider");
			if (volumeThumb != null) {
				musicThumb.width = volumeThumb.normal.background.width * resScaleX;
				musicThumb.height = volumeThumb.normal.background.height * resScaleY;
				sfxThumb.width = musicThumb.width;
				sfxThumb.height = musicThumb.height;
			}
			slider = menuSkin.horizontalSlider;
		}
		// These run even when menuSkin is null, in which case they copy zeroed origins. Their
		// sizes are fixed 480x320-layout sizes, e.g. the credits hit area is 333.33 * 1 * 0.75 =
		// 250 units wide outside HD.
		actualCreditButton.x = creditButton.x;
		actualCreditButton.y = creditButton.y;
		actualCreditButton.width = 333.33334f * scaleUp * resScaleX;
		actualCreditButton.height = 64.0f * scaleUp * resScaleY;
		actualLeft.x = leftControlButton.x;
		actualLeft.y = leftControlButton.y;
		actualLeft.width = 154.66666f * scaleUp * resScaleX;
		actualLeft.height = 64.0f * scaleUp * resScaleY;
		actualMuteMusic.x = muteMusicButton.x;
		actualMuteMusic.y = muteMusicButton.y;
		actualMuteMusic.width = 26.66666f * scaleUp * resScaleX;
		actualMuteMusic.height = 26.66666f * scaleUp * resScaleY;
		actualMuteSfx.x = muteSfxButton.x;
		actualMuteSfx.y = muteSfxButton.y;
		actualMuteSfx.width = 26.66666f * scaleUp * resScaleX;
		actualMuteSfx.height = 26.66666f * scaleUp * resScaleY;
		actualRight.x = rightControlButton.x;
		actualRight.y = rightControlButton.y;
		actualRight.width = actualLeft.width;
		actualRight.height = actualLeft.height;
		gcActual.x = gcButton.x;
		gcActual.y = gcButton.y;
		gcActual.width = 92.0f * scaleUp * resScaleX;
		gcActual.height = 93.333336f * scaleUp * resScaleY;
		fbActual.x = fbButton.x;
		fbActual.y = fbButton.y;
		fbActual.width = gcActual.width;
		fbActual.height = gcActual.height;
		leaderBoard.x = 0.0069444445f * nativeResolution.x;
		// 4.3125 * 32 = 138 units above the leaderboard button.
		leaderBoard.y = leaderboardButton.y - (4.3125f * 32.0f * offsetScale);
		
		if (null != bkgTileSkin) {
			s = bkgTileSkin.GetStyle("bkg_tile_bottom");
			if (null != s && null != s.normal.background) {
				// One tile cell is sized from the bottom tile's texture. DrawBackgroundWindow
				// measures every window in multiples of this cell.
				bkgTileRect.width = s.normal.background.width * resScaleX;
				bkgTileRect.height = s.normal.background.height * resScaleY;
			}
		}
	}
	
	public override void InitInterp(double initialInterp, Vector3 initialPos, Quaternion initialRot) {
		base.InitInterp(initialInterp, initialPos, initialRot);
		
		// Restores the field of view set up in Awake, so a previous run's changes to fovBase or
		// fovExtraFromSpeed do not carry into the new interp.
		fovBase = initialFovBase;
		fovExtraFromSpeed = initialFovExtraFromSpeed;
		
		_creditsTimeOffset = Random.Range(0.0f, 1080.0f);
	}
	
	void OnLevelWasLoaded(int level) {
		// The camera is switched on for every scene except the loader, the menu and the empty
		// scene, compared case-insensitively.
		if (string.Compare(Application.loadedLevelName, "load_default", true) != 0 && string.Compare(Application.loadedLevelName, "menu_scene", true) != 0 && string.Compare(Application.loadedLevelName, "empty", true) != 0 && camera) {
			camera.enabled = true;
		}
		
		if (string.Compare(Application.loadedLevelName, "menu_scene", true) == 0) {
			GameObject g = GameObject.Find("MenuTransform");
			if (g) {
				menuCam = g.GetComponent<MenuCamera>();
			}
			// menuCam is dereferenced even if no MenuTransform object was found above.
			if (railrider.isInShop) {
				menuCam.shopEquipTransform.gameObject.ActivateRecursively();
			} else if (railrider.isInMenu) {
				menuCam.menuTransform.gameObject.ActivateRecursively();
				menuCam.SetCharacterModel(0, false);
				
				// True once the recovery bonus has already been shown.
				bool haveShown = (0 != FastPlayerPrefs.GetInt ("haveShownBonus", 0));
				
				// This is the negation of the free-suit conditions LateUpdate uses, without the
				// gonggaojiemian and background-screen checks. The bonus and score handling runs
				// unless all of them hold.
				if (!(railrider.charComp.unlockManager.GetCurrentUnlockedStage (UNLOCKS.Alt_Costume_Seven) < 1 && !isjurenlibao && !FastPlayerPrefs.GetBool("diyicwan",false) && !FastPlayerPrefs.GetBool("zhiyin",false) && !FastPlayerPrefs.GetBool("discizhiyin",false) && !isnotice && !meiriqiandaoPrefabs.active)) {
					// With recovery at its cap and the bonus not yet shown, the main menu is
					// hidden and the flag is stored, so this happens once. Otherwise the main-menu
					// score labels are blanked.
					if (railrider.recovery == railrider.recoveryCap && !haveShown) {
						mainMenuPrefab.DeactivateRecursively();
						FastPlayerPrefs.SetInt ("haveShownBonus", 1);
					} else if(interactiveMenu){
						interactiveMenu.allTimeScoreOne.text = string.Empty;
						interactiveMenu.allTimeScoreTwo.text = string.Empty;
						interactiveMenu.allTimeScoreThree.text = string.Empty;
						interactiveMenu.friendScoreOne.text = string.Empty;
						interactiveMenu.friendScoreTwo.text = string.Empty;
						interactiveMenu.friendScoreThree.text = string.Empty;
					}
				}
			}
		} else {
			if (mainMenuPrefab != null && mainMenuPrefab.active) {
				mainMenuPrefab.DeactivateRecursively();
			}
		}
		
		// && binds tighter than ||, so this reads as "mock_shop scene, or railrider present and in
		// the shop". The shop component then takes over and this component stops updating.
		if (string.Compare(Application.loadedLevelName, "mock_shop", true) == 0 || railrider != null && railrider.isInShop) {
			GetComponent<RailriderShop>().enabled = true;
			enabled = false;
		}
		
		// The HUD is set up again after every scene load, whichever branch ran.
		if (_rrHud != null) {
			_rrHud.Setup();
		}
	}
	
	public void SearchForMenu() {
		// Same lookup as in OnLevelWasLoaded, for callers that need menuCam refreshed outside a
		// scene load.
		GameObject g = GameObject.Find("MenuTransform");
		if (g) {
			menuCam = g.GetComponent<MenuCamera>();
		}
	}
	
	public void EnableGameCenterItems() {
		// Despite its name, this only blanks the six score labels of the main menu.
		if (interactiveMenu) {
			interactiveMenu.allTimeScoreOne.text = string.Empty;
			interactiveMenu.allTimeScoreTwo.text = string.Empty;
			interactiveMenu.allTimeScoreThree.text = string.Empty;
			interactiveMenu.friendScoreOne.text = string.Empty;
			interactiveMenu.friendScoreTwo.text = string.Empty;
			interactiveMenu.friendScoreThree.text = string.Empty;
		}
	}
	
	void ActivateHowToPlayScreen(GameObject sender) {
		// The screen returns to whatever sender is stored on HowToPlayScreen. The other three NGUI
		// screens are hidden first.
		if (howToPlayPrefab) {
			if (null != rrHud) {
				rrHud.SpawnSoundOnMenuSelect();
			}
			NGUITools.SetActive(mainMenuPrefab, false);
			NGUITools.SetActive(settingsScreenPrefab, false);
			NGUITools.SetActive(missionScreenPrefab, false);
			NGUITools.SetActive(howToPlayPrefab, true);
			
			HowToPlayScreen htp = howToPlayPrefab.GetComponent<HowToPlayScreen>();
			if (htp) {
				htp.senderObj = sender;
			}
		}
	}
	
	/// <summary>
	/// More explicit version of above; called from menu camera
	/// </summary>
	public void ShowHowToPlay() {
		// Passes the play button as the sender, so HowToPlayScreen treats the play button as its
		// origin.
		ActivateHowToPlayScreen(interactiveMenu.playButton);
	}
	
	void TappedSettingsButton(GameObject sender) {
		FlurryBinding.logEvent("Tapped Settings via Main Menu");
		_rrHud.SpawnSoundOnMenuSelect();
		
		// When a positive viper room time is stored, the button is hidden now, then shown from 5 s
		// to 10 s later. For a tap at Time.time 100, LateUpdate shows it at 105 and resets
		// everything at 110, deleting the key.
		if (FastPlayerPrefs.GetFloat("timeForViperRoom", -1.0f) > 0.0f) {
			_timeToShowViperRoomButton = Time.time + 5.0f;
			_timeToHideViperRoomButton = Time.time + 10.0f;
			HideViperRoomButton();
		}
		
		menuCam.menuTransform.gameObject.DeactivateRecursively();
		menuCam.optionsTransform.gameObject.ActivateRecursively();
		menuCam.SetCharacterModel(0, false);
		
		NGUITools.SetActive(mainMenuPrefab, false);
		NGUITools.SetActive(settingsScreenPrefab, true);
		NGUITools.SetActive(missionScreenPrefab, false);
		NGUITools.SetActive(howToPlayPrefab, false);
		
		if (interactiveSetting) {
			if (interactiveSetting.musicMute) {
				interactiveSetting.musicMute.isChecked = railrider.musicMute;
			}
			if (interactiveSetting.sfxMute) {
				interactiveSetting.sfxMute.isChecked = railrider.sfxMute;
			}
			if (interactiveSetting.commanderMute) {
				interactiveSetting.commanderMute.isChecked = railrider.voMute;
			}
			if (interactiveSetting.musicVolumeSlider) {
				// Volumes are stored as 0 to 100 and the sliders use 0 to 1, so a volume of 75
				// becomes 0.75.
				interactiveSetting.musicVolumeSlider.sliderValue = railrider.musicVolume / 100.0f;
			}
			if (interactiveSetting.sfxVolumeSlider) {
				interactiveSetting.sfxVolumeSlider.sliderValue = railrider.sfxVolume / 100.0f;
			}
			if (interactiveSetting.commanderVolumeSlider) {
				interactiveSetting.commanderVolumeSlider.sliderValue = railrider.voVolume / 100.0f;
			}
			if (interactiveSetting.leftControlButton) {
				// leftRightControls 1 means left-side controls, so the left toggle is checked only
				// for 1.
				if (railrider.leftRightControls == 1) {
					interactiveSetting.leftControlButton.isChecked = true;
				} else {
					interactiveSetting.leftControlButton.isChecked = false;
				}
			}
			if (Railrider.isFacebookLoggedIn) {
				// When the player is already logged in to Facebook, the settings screen does not
				// offer the Facebook button.
				NGUITools.SetActive(interactiveSetting.fbButton, false);
			}
		}
		
		railrider.isInSettings = true;
		
		Debug.Log (settingsScreenPrefab.transform.localPosition);
	}
	
	public void ResetViperRoomStuffs(bool shouldDeleteKey) {
		// Clears both pending timers so LateUpdate stops firing them. Deleting the stored key also
		// makes ShowViperRoomButton return early until the key is written again.
		HideViperRoomButton();
		_timeToShowViperRoomButton = -1.0f;
		_timeToHideViperRoomButton = -1.0f;
		if (shouldDeleteKey) {
			FastPlayerPrefs.DeleteKey("timeForViperRoom");
		}
	}
	
	/// <summary>
	/// Counts closes in prefs and reports them with the close event. Then it swaps back to the
	/// settings transform and screen and clears the viper room key so the button does not return.
	/// </summary>
	void TappedViperRoomBackButton(GameObject sender) {   // Hide the screen
		if (Time.time - _viperRoomOpenTime < 5) {     // If screen has been open less than 5 seconds, do nothing. 
			return;
		}
		
		_viperRoomOpenTime = 0f;     // reset so that it doesn't mess up the next time the user opens it now that the close animation is done
		
		FlurryBinding.endTimedEvent("Prior Move Opened");
		
		// collect info about the closing of the screen
		int closeCount = FastPlayerPrefs.GetInt("viperRoomCloseCount", 0);
		closeCount++;
		FastPlayerPrefs.SetInt("viperRoomCloseCount", closeCount);
		FastPlayerPrefs.Save();
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		// F0 formats the int with no decimals, so a third close sends "3".
		eventParams.Add("Count",closeCount.ToString("F0"));
		FlurryBinding.logEventWithParameters("Prior Move Closed",eventParams);
		
		
		_rrHud.SpawnSoundOnMenuBack();
		if (null != menuCam.viperRoomTransform) {
			menuCam.viperRoomTransform.gameObject.DeactivateRecursively();
		}
		if (null != menuCam.optionsTransform) {
			menuCam.optionsTransform.gameObject.ActivateRecursively();
		}
		
		NGUITools.SetActive(viperRoomScreenPrefab, false);
		NGUITools.SetActive(settingsScreenPrefab, true);
		
		ResetViperRoomStuffs(true);
	}
	
	public void ShowViperRoomButton() {
		// Showing requires a stored viper room time of 0 or more; hiding has no such check.
		if (null == interactiveSetting || null == interactiveSetting.viperRoomButton || FastPlayerPrefs.GetFloat("timeForViperRoom", -1.0f) < 0.0f) {
			return;
		}
		
		if (null != interactiveSetting.viperRoomButton.collider) {
			interactiveSetting.viperRoomButton.collider.enabled = true;
		}
		// Passing true includes widgets on inactive children, so every widget under the button is
		// toggled together with the collider.
		UIWidget[] widgets = interactiveSetting.viperRoomButton.GetComponentsInChildren<UIWidget>(true);
		
		if (null != widgets && widgets.Length > 0) {
			foreach(UIWidget w in widgets) {
				w.enabled = true;
			}
		}
	}
	
	public void HideViperRoomButton() {
		if (null == interactiveSetting || null == interactiveSetting.viperRoomButton) {
			return;
		}
		
		if (null != interactiveSetting.viperRoomButton.collider) {
			interactiveSetting.viperRoomButton.collider.enabled = false;
		}
		UIWidget[] widgets = interactiveSetting.viperRoomButton.GetComponentsInChildren<UIWidget>(true);
		
		if (null != widgets && widgets.Length > 0) {
			foreach(UIWidget w in widgets) {
				w.enabled = false;
			}
		}
	}
	
	void TappedAchievements(GameObject sender) {
		// Acts only while the main menu is live, then opens the Game Center achievements view.
		if (!railrider.isInMenu) {
			return;
		}
		FlurryBinding.logEvent("Tapped Achievements via Main Menu");
		_rrHud.SpawnSoundOnMenuSelect();
		GameCenterBinding.showAchievements();
	}
	
	void TappedLeaderboard(GameObject sender) {
		if (!railrider.isInMenu) {
			return;
		}
		FlurryBinding.logEvent("Tapped Leaderboard via Main Menu");
		_rrHud.SpawnSoundOnMenuSelect();
		GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
	}
	
	public void TappedPlay(GameObject sender) {
		FlurryBinding.logEvent("Tapped Play via Main Menu");
		_rrHud.SpawnSoundOnMenuSelect();
		NGUITools.SetActive(mainMenuPrefab, false);
		NGUITools.SetActive(settingsScreenPrefab, false);
		NGUITools.SetActive(missionScreenPrefab, false);
		NGUITools.SetActive(howToPlayPrefab, false);
		// Prefs are flushed before the level load starts, and the menu flags are cleared so OnGUI
		// does not re-show the main menu.
		FastPlayerPrefs.Save();
		railrider.isInMenu = false;
		railrider.isInShop = false;
		railrider.LoadEmptyLevel("level01");
		
		// This key is set after the load request, once play has been chosen.
		FastPlayerPrefs.SetBool("dierczhiyin" , true);
	}
	
	void TappedMissions(GameObject sender) {
		FlurryBinding.logEvent("Tapped Missions via Main Menu");
		_rrHud.SpawnSoundOnMenuSelect();
		// Mission items are built fresh on each entry by FillMissionList. TappedMissionBackButton
		// destroys them, so entering twice without going back would list every mission twice.
		menuCam.SetMissionTransform();
		NGUITools.SetActive(mainMenuPrefab, false);
		NGUITools.SetActive(settingsScreenPrefab, false);
		NGUITools.SetActive(missionScreenPrefab, true);
		NGUITools.SetActive(howToPlayPrefab, false);
		
		menuCam.missionTransform.gameObject.ActivateRecursively();
		menuCam.menuTransform.gameObject.DeactivateRecursively();
		menuCam.SetCharacterModel(0, false);
		
		railrider.isInMenu = false;
		railrider.isInShop = false;
		railrider.isInMissions = true;
		
		FillMissionList();
	}
	
	void OpenUpgrades() {
		menuCam.menuTransform.gameObject.DeactivateRecursively();
		menuCam.shopEquipTransform.gameObject.ActivateRecursively();
		menuCam.SetCharacterModel(0, false);
		NGUITools.SetActive(mainMenuPrefab, false);
		NGUITools.SetActive(settingsScreenPrefab, false);
		NGUITools.SetActive(missionScreenPrefab, false);
		NGUITools.SetActive(howToPlayPrefab, false);
		
		// EnableShop also disables this component, which stops LateUpdate and OnGUI while the shop
		// is open.
		EnableShop(false);
		
		enabled = false;
		railrider.isInMenu = false;
		railrider.isInShop = true;
	}
	
	void TappedUpgrades(GameObject sender) {
		FlurryBinding.logEvent("Tapped Upgrades via Main Menu");
		_rrHud.SpawnSoundOnMenuSelect();
		OpenUpgrades();
		Debug.Log("zhangjing");

		FastPlayerPrefs.SetBool("discizhiyin" , false);
	}
	
	void TappedIAP(GameObject sender) {
		FlurryBinding.logEvent("Tapped IAP via Main Menu");
		_rrHud.SpawnSoundOnMenuSelect();
		OpenUpgrades();
		
		if (null != _rrShop) {
			// The tab is set after the shop opens. Tab 2 is what the IAP button selects.
			_rrShop.tabSelect = 2;
		}
	}
	
	void TappedMoreGamesButton(GameObject sender) {
		if(mainMenuPrefab.active)
		{
			// The menu scene object is cached only when the main menu is active. herolistScreen
			// later uses it to decide whether to return to the main menu or to the game-over
			// screen.
			menuscene = GameObject.Find("menu_scene");
		}
	
		NGUITools.SetActive(herolist , true);
		// list comes from herolist in Start and is dereferenced without a null check.
		list.isbool = true;
		
		Debug.Log("zhangjingzuiqiang");
	}
	
	public void GlowMult() {
	}
	
	public void GlowCoins() {
	}
	
	void LateUpdate() {
		// The notice screen is forced on while the main menu is visible and the load panel is
		// disabled. This happens only when the notice is still pending, the "diyicwan" and
		// "discizhiyin" prefs are false, and a local high score exists; it hides the check-in
		// screen at the same time.
		if(isnotice && !FastPlayerPrefs.GetBool("diyicwan",false) && railrider.charComp.LocalHighScore > 0 && !FastPlayerPrefs.GetBool("discizhiyin",false))
		{
			if(mainMenuPrefab.active)
			{
				if(!load.enabled)
				{
					NGUITools.SetActive(noticeScreenPrefabs, true);
					NGUITools.SetActive(meiriqiandaoPrefabs , false);
				}
				
			}
			else
			{
				NGUITools.SetActive(noticeScreenPrefabs , false);
			}
		}
		
		// The free-suit offer appears only if the unlock is below stage 1, it has not been shown
		// this run, all three tutorial prefs are false, the notice has been dismissed, and neither
		// the check-in nor the background screen is showing.
		if (railrider.charComp.unlockManager.GetCurrentUnlockedStage (UNLOCKS.Alt_Costume_Seven) < 1 && !isjurenlibao && !FastPlayerPrefs.GetBool("diyicwan",false) && !FastPlayerPrefs.GetBool("zhiyin",false) && !FastPlayerPrefs.GetBool("discizhiyin",false) && !isnotice && !meiriqiandaoPrefabs.active && !gonggaojiemian && !backgroundScreenPrefabs.active ) {
			
			NGUITools.SetActive(mainMenuPrefab, false);
			NGUITools.SetActive(interactiveFreeSuitScreen.gameObject, true);
			
			isjurenlibao = true;
		}
		
		newTime = System.DateTime.Now;
		
		// The "qiandaojiange" flag asks for a new baseline. Its default of true stamps the first
		// launch, and both check-in buttons set it again, so the next frame stores the current
		// time as "oldtime".
		if(FastPlayerPrefs.GetBool("qiandaojiange", true))
		{
			FastPlayerPrefs.SetBool("qiandaojiange", false);
			oldTime = System.DateTime.Now;
			
			_oldTime = oldTime.ToString();
			
			FastPlayerPrefs.SetString("oldtime", _oldTime);
		}
		
		// Only the day-of-month fields are compared. For a stored 5th: today the 6th gives 1,
		// today the 9th gives 2, and today the 5th gives 0. Reading falls back to the cached
		// _oldTime string when the key is missing.
		if(System.DateTime.Parse(FastPlayerPrefs.GetString("oldtime", _oldTime)).AddDays(1).Day == newTime.Day)
		{
			timespan = 1;
		}
		else if(System.DateTime.Parse(FastPlayerPrefs.GetString("oldtime", _oldTime)).Day != newTime.Day)
		{
			timespan = 2;
		}
		else
		{
			timespan = 0;
		}
		
		// If a day was skipped, the streak counter is reset to 0 and "diyiqiandao" is cleared, so
		// the next claim is not treated as the first one.
		if(timespan >= 2)
		{
			daycount  = 0;
			FastPlayerPrefs.SetInt("qiandaotians", daycount);
			FastPlayerPrefs.SetBool("diyiqiandao", false);
		}
		
				if(meiriqiandaoPrefabs && meiriqiandaoPrefabs.active)
				{
					// A counter of N lights the day markers 1 to N. 0 turns all seven off, and
					// values above 7 change nothing.
					if(FastPlayerPrefs.GetInt("qiandaotians", daycount) == 0)
					{
						meiriqiandao = meiriqiandaoPrefabs.GetComponent<Meiriqiandao>();
						meiriqiandao.oneButton.GetComponentInChildren<UISprite>().enabled = false;
						meiriqiandao.twoButton.GetComponentInChildren<UISprite>().enabled = false;
						meiriqiandao.threeButton.GetComponentInChildren<UISprite>().enabled = false;
						meiriqiandao.fourButton.GetComponentInChildren<UISprite>().enabled = false;
						meiriqiandao.fiveButton.GetComponentInChildren<UISprite>().enabled = false;
						meiriqiandao.sixButton.GetComponentInChildren<UISprite>().enabled = false;
						meiriqiandao.sevenButton.GetComponentInChildren<UISprite>().enabled = false;
					}
			
					if(FastPlayerPrefs.GetInt("qiandaotians", daycount) == 1)
					{
						meiriqiandao = meiriqiandaoPrefabs.GetComponent<Meiriqiandao>();
						meiriqiandao.oneButton.GetComponentInChildren<UISprite>().enabled = true;
					}
			
					if(FastPlayerPrefs.GetInt("qiandaotians", daycount) == 2)
					{
						meiriqiandao = meiriqiandaoPrefabs.GetComponent<Meiriqiandao>();
						meiriqiandao.oneButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.twoButton.GetComponentInChildren<UISprite>().enabled = true;
					}
			
					if(FastPlayerPrefs.GetInt("qiandaotians", daycount) == 3)
					{
						meiriqiandao = meiriqiandaoPrefabs.GetComponent<Meiriqiandao>();
						meiriqiandao.oneButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.twoButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.threeButton.GetComponentInChildren<UISprite>().enabled = true;
					}
			
					if(FastPlayerPrefs.GetInt("qiandaotians", daycount) == 4)
					{
						meiriqiandao = meiriqiandaoPrefabs.GetComponent<Meiriqiandao>();
						meiriqiandao.oneButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.twoButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.threeButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.fourButton.GetComponentInChildren<UISprite>().enabled = true;
					}
			
					if(FastPlayerPrefs.GetInt("qiandaotians", daycount) == 5)
					{
				
						meiriqiandao = meiriqiandaoPrefabs.GetComponent<Meiriqiandao>();
						meiriqiandao.oneButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.twoButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.threeButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.fourButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.fiveButton.GetComponentInChildren<UISprite>().enabled = true;
					}
			
					if(FastPlayerPrefs.GetInt("qiandaotians", daycount) == 6)
					{
						meiriqiandao = meiriqiandaoPrefabs.GetComponent<Meiriqiandao>();
						meiriqiandao.oneButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.twoButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.threeButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.fourButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.fiveButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.sixButton.GetComponentInChildren<UISprite>().enabled = true;
					}
			
					if(FastPlayerPrefs.GetInt("qiandaotians", daycount) == 7)
					{
						meiriqiandao = meiriqiandaoPrefabs.GetComponent<Meiriqiandao>();
						meiriqiandao.oneButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.twoButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.threeButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.fourButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.fiveButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.sixButton.GetComponentInChildren<UISprite>().enabled = true;
						meiriqiandao.sevenButton.GetComponentInChildren<UISprite>().enabled = true;
					}
			
				}
		
		// A counter of 7 marks the seven-day streak as finished.
		if(FastPlayerPrefs.GetInt("qiandaotians" , daycount) == 7)
		{
			ismeiriqiandaoPrefabs = false;
		}
		
		// While the check-in or notice screen is up, the main menu is hidden and the ground sprite
		// is reset to the origin at unit scale every frame.
		if(!FastPlayerPrefs.GetBool("diyicwan",false) && railrider.charComp.LocalHighScore > 0 && !FastPlayerPrefs.GetBool("discizhiyin",false))
		{
		if(meiriqiandaoPrefabs.active)
		{
			mainMenuPrefab.active = false;
			ground.transform.localPosition = new Vector3(0,0,0);
			ground.transform.localScale = new Vector3(1,1,1);
			}
			if(noticeScreenPrefabs.active)
			{
				mainMenuPrefab.active = false;
				ground.transform.localPosition = new Vector3(0,0,0);
				ground.transform.localScale = new Vector3(1,1,1);
			}
		}
		
		// The hero list and background screens also hide the main menu. They are read without null
		// checks.
		if(herolist.active || backgroundScreenPrefabs.active)
		{
			mainMenuPrefab.active = false;
			ground.transform.localPosition = new Vector3(0,0,0);
			ground.transform.localScale = new Vector3(1,1,1);
		}

		if(settingsScreenPrefab && settingsScreenPrefab.active)
		{
			// The settings panel is pinned to z = 544 on every frame it is active.
			settingsScreenPrefab.transform.localPosition = new Vector3(0,0,544);
		}

		if (!railrider) {
			return;
		}
		
		// Viper room timers only advance while in settings. Leaving settings pauses them until the
		// next visit, unless another handler resets them.
		if (railrider.isInSettings) {
			if (_timeToShowViperRoomButton > 0.0f && _timeToShowViperRoomButton <= Time.time) {
				_timeToShowViperRoomButton = -1.0f;
				ShowViperRoomButton();
			}
			
			if (_timeToHideViperRoomButton > 0.0f && _timeToHideViperRoomButton <= Time.time) {
				ResetViperRoomStuffs(true);
			}
		}
		
		// Camera motion needs a loaded level, a falling guide and a live character; otherwise the
		// current transform stays as it is.
		if (railrider.isLoadingLevel || !railrider.fallingGuide || !railrider.charComp.alive) {
			return;
		}
		
		// The first paused frame still runs the update and records the pause, and later paused
		// frames skip it. A frame without pause clears the record.
		if (railrider.isPaused) {
			if (_wasPaused) {
				return;
			}
			_wasPaused = true;
		} else if(_wasPaused) {
			_wasPaused = false;
		}
		
		// 0 means pure gameplay camera and 1 means fully locked to the animation reference. It
		// scales down each chase rate below and drives the final blend.
		animRefFactor = (null == animRefBase || !animRefBase.gameObject.active) ? 0.0f : animRefBase.animRefFactor;
		float dt = AverageDeltaTime.DtOnLateUpdate;
		
		// displayTimer only advances on frames that reach this point, so paused or loading time is
		// not counted.
		displayTimer += dt;
		if (displayTimer >= displayTime) {
			startupAlpha += dt * 1.5f;
			startupAlpha = Mathf.Clamp01(startupAlpha);
		}
		
		// The field of view eases toward the speed-based target at fovInterpSpeed per second.
		// Multiplying by (1 - animRefFactor) freezes that chase while an animation reference is
		// fully engaged.
		float speedFactorToUse = railrider.movComp.speedFactor;
		
		//FOV
		camera.fov = MathS.Lerp(camera.fov, fovBase + fovExtraFromSpeed * speedFactorToUse, dt * fovInterpSpeed * (1.0f - animRefFactor));
		
		//
		//	Camera shakiness calculations
		//
		if (nextTargetShakyPosChange <= railrider.time) {
			// Position shake radius grows with speed, from 0.02 at rest to 0.12 at full speed.
			// Rotation shake goes from 0.25 to 0.75, with each target held for 0.1 to 0.4 s.
			targetShakyPos = Random.insideUnitSphere * (0.02f + speedFactorToUse * 0.1f);
			nextTargetShakyPosChange = railrider.time + Random.Range(0.1f, 0.4f);
		}
		if (nextTargetShakyRotChange <= railrider.time) {
			targetShakyRot = Random.insideUnitSphere * (0.25f + speedFactorToUse * 0.5f);
			nextTargetShakyRotChange = railrider.time + Random.Range(0.1f, 0.4f);
		}
		
		//Position
		railrider.fallingGuide.LoadTransform (railrider.fallingGuide.IncrementInterp(railrider.movComp.interp, (1.0f - animRefFactor) * (-offsetBehind - offsetFromSpeed * speedFactorToUse)), alignment);
		
		// LoadTransform above has placed the alignment offsetBehind + offsetFromSpeed * speed
		// behind the rider on the spline, for example 1.75 at full speed, shrunk by (1 -
		// animRefFactor). The camera position is that alignment plus a lagging copy of the rider's
		// lateral spline offset, raised by followSplineOffsetOffset.
		if (followSplineOffsetFactor <= float.Epsilon) {
			splineOffset = Vector3.zero;
		} else {
			splineOffset = Vector3.Lerp(splineOffset, railrider.movComp.splineOffset + followSplineOffsetOffset, dt * followSplineOffsetFactor);
		}
		transform.position = alignment.TransformPoint(splineOffset);
		
		// In ready mode the camera looks straight at the rider with no easing or shake.
		if (railrider.isInReadyMode) {
			transform.rotation = Quaternion.LookRotation(railrider.movComp.transform.position - transform.position);
		} else {
			shakyPos = disableShakyCam ? Vector3.zero : MathS.Vector3Lerp(shakyPos, targetShakyPos, 0.09f * (1.25f + speedFactorToUse * 0.5f) * dt);
			shakyRot = disableShakyCam ? Vector3.zero : MathS.Vector3Lerp(shakyRot, targetShakyRot, 0.9f * (1.25f + speedFactorToUse * 0.5f) * dt);
			// The look target is a spline point (0.333 + 0.667 * speed) * aimAhead ahead of the
			// rider, which is about 2.66 at rest and 8 at full speed with aimAhead 8. It is pushed
			// by the rider's x and y offsets times 1.75 * (1 - speed / 2), plus shake. The up
			// vector tilts with the x offset to bank, and rotation eases at 4 * dt.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(railrider.fallingGuide.GetSplinePosition(railrider.fallingGuide.IncrementInterp(railrider.movComp.interp, (0.333f + speedFactorToUse * 0.667f) * aimAhead)) - transform.position + 
					(railrider.movComp.alignment.up * railrider.movComp.splineOffset.y * (1.75f * (1.0f - speedFactorToUse * 0.5f))) + 
						(railrider.movComp.alignment.right * railrider.movComp.splineOffset.x * (1.75f * (1.0f - speedFactorToUse * 0.5f))) + shakyRot, railrider.movComp.alignment.up + railrider.movComp.alignment.right * railrider.movComp.splineOffset.x * 0.1f * (1.0f - speedFactorToUse * 0.5f)), dt * 4.0f * (1.0f - animRefFactor));
			
			//camera depicting a relevant object in the comic, for example
			if (null != animRefBase && animRefFactor > float.Epsilon) {
				// When an animation reference is active, position, rotation and field of view are
				// blended toward it by animRefFactor after the gameplay camera has been computed.
				transform.position = MathS.Vector3Lerp(transform.position, animRefBase.transform.position, animRefFactor);
				transform.rotation = Quaternion.Slerp(transform.rotation, animRefBase.transform.rotation, animRefFactor);
				if (null != animRefBase.camera) {
					camera.fov = MathS.Lerp(camera.fov, animRefBase.camera.fov, animRefFactor);
				}
			}
			
			// The Facebook settings button is kept hidden on every frame while logged in, because
			// other code can re-enable it.
			if(settingsScreenPrefab && settingsScreenPrefab.active && Railrider.isFacebookLoggedIn) {
				NGUITools.SetActive (interactiveSetting.fbButton, false);
			}
		}
	}
	
	/// <summary>
	/// Get nicely formatted time string from time (int) in seconds.
	/// </summary>
	/// <returns>
	/// The time text.
	/// </returns>
	/// <param name='time'>
	/// Time.
	/// </param>
	public string GetTimeText(int time) {
		// Hours are printed unpadded and only from 3600 s, while minutes wrap modulo 60 and are
		// zero-padded. For example, 3725 gives "1:02:05", 59 gives "00:59" and 0 gives "00:00".
		string s = string.Empty;
		
		if (time >= 3600) {
			s += (time / 3600).ToString() + ":";
		}
		if (time >= 60) {
			if ((time / 60) % 60 < 10) {
				s += "0";
			}
			s += ((time / 60) % 60).ToString() + ":";
		} else {
			s += "00:";
		}
		if (time % 60 < 10) {
			s += "0";
		}
		s += (time % 60).ToString();
		return s;
	}
	
	public void SetLatestMissionMsg(string msg, string icon, int reward, int typeReward, bool complete) {
		// Forwards the mission message to the HUD unchanged.
		_rrHud.SetLatestMissionMsg(msg, icon, reward, typeReward, complete);
	}
	
	public void SetGUIMatrix() {
		// The scale is recomputed on each call so it follows the current screen size. Clamping to
		// float.Epsilon keeps the GUI matrix from having a zero scale.
		resolutionScale.x = Mathf.Max(Screen.width / nativeResolution.x, float.Epsilon);
		resolutionScale.y = Mathf.Max(Screen.height / nativeResolution.y, float.Epsilon);
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, resolutionScale);
	}
	
	public void SetupHUD() {
		// Re-runs HUD setup. EnableShop calls this before handing control to the shop.
		_rrHud.Setup();
	}
	
	/// <summary>
	/// Draws the IMGUI settings layout from the rects built in Load. Unlike the NGUI settings
	/// handlers, its back button only flips the flags and the 3D menu transforms.
	/// </summary>
	void DrawSettingsScreen() {

		GUI.Box(optionsButton, string.Empty, "settings_back_button");
		
		// A settings window 7 tiles wide and 10 tall. The label gap spans tile columns 1 to 5, and
		// the narrow side section spans rows 2 to 7.
		DrawBackgroundWindow(new Vector2(settingsBackground.x, settingsBackground.y), 7, 10, 1, 5, 2, 7, true);
		
		GUI.skin = menuSkin;
		GUI.Label(settingsLabel, "Settings", "settings_label");
		
		GUI.Box(fbButton, string.Empty, "settings_gc_fb_button");
		GUI.Box(gcButton, string.Empty, "settings_gc_fb_button");
		
		
		GUI.backgroundColor = Color.white;
		// Leaving settings from here does not toggle any NGUI screen; OnGUI re-shows the main menu
		// once isInSettings is false.
		if (GUI.Button(backIcon, string.Empty, "settings_back_icon")) {
			FlurryBinding.logEvent("Tapped Back via Settings");
			_rrHud.Invoke("SpawnSoundOnMenuBack", 0.0f);
			
			railrider.isInSettings = false;
			
			menuCam.menuTransform.gameObject.ActivateRecursively();
			menuCam.optionsTransform.gameObject.DeactivateRecursively();
			menuCam.SetCharacterModel(0, false);
		}
		
		GUI.Box(gcIcon, string.Empty, "settings_gc_icon");
		GUI.Box(fbIcon, string.Empty, "settings_fb_icon");
		
		// The Game Center and Facebook hit areas here only play a sound and log an event.
		if (GUI.Button(gcActual, string.Empty)) {
			FlurryBinding.logEvent("Tapped Game Center via Settings");
			_rrHud.SpawnSoundOnMenuSelect();
		}
		
		if (GUI.Button(fbActual, string.Empty)) {
			FlurryBinding.logEvent("Tapped Facebook via Settings");
			_rrHud.SpawnSoundOnMenuSelect();
		}
		
		GUI.backgroundColor = _rrHud.hudBgColor;
		GUI.Box(musicVolumeLabel, "Music Volume", "settings_category_bkg");
		GUI.Box(sfxVolumeLabel, "SFX Volume", "settings_category_bkg");
		GUI.Box(controlLabel, "Controls", "settings_category_bkg");
		
		// Only the inactive side is a button, so tapping it switches leftRightControls between 1
		// (left) and 0 (right).
		if (railrider.leftRightControls == 1) {
			GUI.Box(leftControlButton, "LEFT", "settings_controls_left_on");
			if (GUI.Button(rightControlButton, "RIGHT", "settings_controls_right_off")) {
				FlurryBinding.logEvent("Tapped Right Controls via Settings");
				_rrHud.SpawnSoundOnMenuSelect();
				railrider.leftRightControls = 0;
			}
		} else {
			if (GUI.Button(leftControlButton, "LEFT", "settings_controls_left_off")) {
				FlurryBinding.logEvent("Tapped Left Controls via Settings");
				_rrHud.SpawnSoundOnMenuSelect();
				railrider.leftRightControls = 1;
			}
			GUI.Box(rightControlButton, "RIGHT", "settings_controls_right_on");
		}
		
		// The mouse position is converted to virtual coordinates, with y flipped because Input
		// counts from the bottom and GUI from the top. On 1136x640 with a 405.6 virtual height,
		// mouse (568, 160) maps to (360, 304.2). Outside the hit area the credits button is drawn
		// as an inert box.
		if (actualCreditButton.Contains(new Vector3((Input.mousePosition.x / Screen.width) * nativeResolution.x, ((Screen.height - Input.mousePosition.y) / Screen.height) * nativeResolution.y, 0.0f))) {
			if (GUI.Button(creditButton, "CREDITS", "settings_credits_button")) {
				_rrHud.SpawnSoundOnMenuSelect();
				FlurryBinding.logEvent("Tapped Credits via Settings");
				FastPlayerPrefs.Save();
				railrider.isInMenu = false;
				railrider.isInShop = false;
				railrider.LoadEmptyLevel("credits");
			}
		} else {
			GUI.Box(creditButton, "CREDITS", "settings_credits_button");
		}
		
		GUI.Box(musicFrame, string.Empty, "settings_volume_frame");
		GUI.Box(sfxFrame, string.Empty, "settings_volume_frame");
		
		// The thumb width comes from the style's fixed width, or from its horizontal padding when
		// no fixed width is set. adjWidth is the slider travel per volume unit, excluding slider
		// padding and thumb width.
		float thumbWidth = (volumeThumb.fixedWidth != 0) ? volumeThumb.fixedWidth : volumeThumb.padding.horizontal;
		float adjWidth = (musicSlider.width - slider.padding.horizontal - thumbWidth) / 100.0f;
		// The built-in slider handles input over 0 to 100, and a custom thumb and fill bar are
		// drawn on top of it.
		float newVol = GUI.HorizontalSlider(musicSlider, railrider.musicVolume, 0.0f, 100.0f);
		if (newVol != railrider.musicVolume) {
			railrider.musicVolume = newVol;
			if (nextMusicVolumeLog <= Time.time) {
				nextMusicVolumeLog = Time.time + 5.0f;
				FlurryBinding.logEvent("Adjusted Music Volume via Settings");
			}
		}
		
		newVol = GUI.HorizontalSlider(sfxSlider, railrider.sfxVolume, 0.0f, 100.0f);
		if (newVol != railrider.sfxVolume) {
			railrider.sfxVolume = newVol;
			if (nextSfxVolumeLog <= Time.time) {
				nextSfxVolumeLog = Time.time + 5.0f;
				FlurryBinding.logEvent("Adjusted SFX Volume via Settings");
			}
		}
		// The fill bar width is proportional to the volume, so 40 gives 40% of the full bar width.
		GUI.Box(new Rect(musicFill.x, musicFill.y, musicFill.width * (railrider.musicVolume / 100.0f), musicFill.height), string.Empty, "settings_volume_bar");
		GUI.Box(new Rect(sfxFill.x, sfxFill.y, sfxFill.width * (railrider.sfxVolume / 100.0f), sfxFill.height), string.Empty, "settings_volume_bar");
		
		// At volume 0 the thumb sits at the slider's x plus its left padding. At 100 it is shifted
		// right by the full track travel, minus one thumb width.
		musicThumb.x = railrider.musicVolume * adjWidth + musicSlider.x + slider.padding.left - musicThumb.width * (railrider.musicVolume / 100.0f);
		musicThumb.y = musicSlider.y + slider.padding.top + musicSlider.height * 0.050f;
		GUI.Box(musicThumb, string.Empty, "settings_volume_slider");
		sfxThumb.x = railrider.sfxVolume * adjWidth + sfxSlider.x + slider.padding.left - sfxThumb.width * (railrider.sfxVolume / 100.0f);
		sfxThumb.y = sfxSlider.y + slider.padding.top + sfxSlider.height * 0.050f;
		GUI.Box(sfxThumb, string.Empty, "settings_volume_slider");
		
		// When music is muted the box keeps the hudBgColor set earlier; when not muted it is
		// tinted gray.
		if (!railrider.musicMute) {
			GUI.backgroundColor = Color.gray;
		}
		GUI.Box(muteMusicButton, string.Empty, "settings_volume_mute");
		if (GUI.Button(actualMuteMusic, string.Empty)) {
			_rrHud.TappedMusicMute("HUD", !railrider.musicMute);
		}
		
		if (!railrider.sfxMute) {
			GUI.backgroundColor = Color.gray;
		} else {
			GUI.backgroundColor = _rrHud.hudBgColor;
		}
		GUI.Box(muteSfxButton, string.Empty, "settings_volume_mute");
		if (GUI.Button(actualMuteSfx, string.Empty)) {
			_rrHud.TappedSfxMute("HUD", !railrider.sfxMute);
		}
		GUI.backgroundColor = _rrHud.hudBgColor;
	}
	
	void DrawCredits() {
		GUI.Box(optionsButton, string.Empty, "settings_back_button");
		
		GUI.backgroundColor = Color.white;
		if (GUI.Button(backIcon, string.Empty, "settings_back_icon")) {
			FlurryBinding.logEvent("Tapped Back via Credits");
			_rrHud.Invoke("SpawnSoundOnMenuBack", 0.0f);
		}
		GUI.backgroundColor = _rrHud.hudBgColor;
		
		Rect tempRect = new Rect(nativeResolution.x * 0.5f - 100.0f, nativeResolution.y * 0.1f, 300.0f, 50.0f);
		// Seven fixed credit entries are drawn one per tenth of the virtual height, starting 10%
		// down from the top of a 300-unit-wide label strip. The loop bound must match the array
		// length.
		string[] names = new string[] { "Avery Stone", "Blake Rowan", "Casey Finch", "Drew Hollis", "Emery Vance", "Finley Crane", "Gray Ellison"};
		for (int i = 0; i < 7; i++) {
			GUI.Label(tempRect, names[i]);
			tempRect.y += nativeResolution.y * 0.1f;
		}
	} 
	
	public void EnableShop(bool withTutorial) {
		// The open event is logged only on the transition from disabled to enabled.
		if (!_rrShop.enabled) {
			FlurryBinding.logEvent("Shop Opened");
		}
		
		SetupHUD();
		_rrShop.shopTutorial = withTutorial;
		_rrShop.enabled = true;
		// Disabling this component stops LateUpdate and OnGUI while the shop runs; DisableShop
		// restores it.
		enabled = false;
		if (_rrHud.gameOverPrefab.active) {
			_rrHud.gameOverPrefab.DeactivateRecursively();
		}
	}
	
	public void DisableShop() {
		if (_rrShop.enabled) {
			FlurryBinding.logEvent("Shop Closed");
		}
		
		_rrShop.enabled = false;
		enabled = true;
	}
	
	public int GetShopTutorialStage() {
		// Reports the shop's current tutorial stage.
		return _rrShop.shopTutorialStage;
	}
	
	public void OnTakeDamage() {
		// Forwards damage, healing, armor and recovery updates to the HUD.
		_rrHud.HUDTakeDamage();
	}
	
	public void HealHealth() {
		_rrHud.HUDHealHealth();
	}
	
	public void RepairArmor() {
		_rrHud.HUDRepairArmor();
	}
	
	public void ClearRecovery() {
		_rrHud.ClearRecoveryBar();
	}
	
	public void UpdateHUDRecovery(bool withEffects, bool ignoreLastCount) {
		_rrHud.UpdateRecoveryBarCount(withEffects, ignoreLastCount);
	}
	
	void OnGUI() {
		// Nothing is drawn while the how-to-play screen or the free-suit offer is up.
		if (howToPlayPrefab != null && howToPlayPrefab.active) {
			return;
		}

		if (interactiveFreeSuitScreen != null && interactiveFreeSuitScreen.gameObject.active) {
			return;
		}
		
		// When the main menu is hidden but the state says "in menu" outside settings, missions and
		// loading, it is brought back unless the share screen is showing.
		if (!mainMenuPrefab.active && railrider.isInMenu && !railrider.isInSettings && !railrider.isInMissions && !railrider.isLoadingLevel) {
			if (null == interactiveShareScreen || !interactiveShareScreen.gameObject.active) {
				mainMenuPrefab.ActivateRecursively();
				EnableGameCenterItems();
			}
		}
		
		if (railrider.isLoadingLevel) {
			return;
		}
		
		// The main menu is drawn by NGUI, so the IMGUI HUD is skipped while it is active.
		if (mainMenuPrefab.active) {
			return; //shouldn't be drawing in-game GUI elements anyway
		}
		
		// The scale matrix must be set before drawing, so the HUD can use virtual-resolution
		// coordinates.
		SetGUIMatrix();
		
		if (!railrider.isLoadingLevel) {
			_rrHud.Draw();
			if (null!=railrider.charComp.currentWeapon && railrider.charComp.currentWeapon.isActive) {
				// Draws one reticule per object currently targeted by the active weapon.
				foreach(RailriderObject o in railrider.charComp.currentWeapon.roTargets.Keys) {
					_rrHud.DrawReticule(o.transform.position);
				}
			}
			
			rect.x = 0.0f;
			rect.y = 0.0f;
			rect.width = 0.0f;
			rect.height = nativeResolution.y * 0.075f;
		}
	}
	
	/// <summary>
	/// All sizes are in tile cells of bkgTileRect. The middle fills the interior, corners sit at
	/// the four extremes, and angle tiles mark the label span on the top row and the thin span on
	/// the sides. Zero-length strips are skipped by the guards below.
	/// </summary>
	public void DrawBackgroundWindow(Vector2 windowPosition, int width, int height, int labelStart, int labelEnd, int heightThinStart, int heightThinEnd, bool bTall) {
		GUI.skin = bkgTileSkin;
		Rect windowRect = new Rect(windowPosition.x + bkgTileRect.width, windowPosition.y + bkgTileRect.height,
		                           bkgTileRect.width * (width - 2), bkgTileRect.height * (height - 2));
		GUI.Box(windowRect, string.Empty, bkgTileMiddle);

		windowRect = new Rect(windowPosition.x, windowPosition.y, bkgTileRect.width, bkgTileRect.height);
		GUI.Box(windowRect, string.Empty, bkgTileLeftTopCorner);

		windowRect = new Rect(windowPosition.x + labelStart * bkgTileRect.width, windowPosition.y, bkgTileRect.width, bkgTileRect.height);
		// bTall chooses between the tall and short variants of the label-edge tiles and the strip
		// between them.
		if (bTall) GUI.Box(windowRect, string.Empty, bkgTileTopAngleLeftTall);
		else GUI.Box(windowRect, string.Empty, bkgTileTopAngleLeftShort);
		
		windowRect = new Rect(windowPosition.x + labelEnd * bkgTileRect.width, windowPosition.y, bkgTileRect.width, bkgTileRect.height);
		if (bTall) GUI.Box(windowRect, string.Empty, bkgTileTopAngleRightTall);
		else GUI.Box(windowRect, string.Empty, bkgTileTopAngleRightShort);

		windowRect = new Rect(windowPosition.x + bkgTileRect.width * (width - 1), windowPosition.y, bkgTileRect.width, bkgTileRect.height);
		GUI.Box(windowRect, string.Empty, bkgTileRightTopCorner);

		windowRect = new Rect(windowPosition.x, windowPosition.y + bkgTileRect.height * heightThinStart, bkgTileRect.width, bkgTileRect.height);
		GUI.Box(windowRect, string.Empty, bkgTileLeftAngleTop);
		windowRect.x = windowPosition.x + bkgTileRect.width * (width - 1);
		GUI.Box(windowRect, string.Empty, bkgTileRightAngleTop);

		windowRect = new Rect(windowPosition.x, windowPosition.y + bkgTileRect.height * heightThinEnd, bkgTileRect.width, bkgTileRect.height);
		GUI.Box(windowRect, string.Empty, bkgTileLeftAngleBottom);
		windowRect.x = windowPosition.x + bkgTileRect.width * (width - 1);
		GUI.Box(windowRect, string.Empty, bkgTileRightAngleBottom);
		
		windowRect = new Rect(windowPosition.x, windowPosition.y + bkgTileRect.height * (height - 1), bkgTileRect.width, bkgTileRect.height);
		GUI.Box(windowRect, string.Empty, bkgTileLeftBottomCorner);
		windowRect.x = windowPosition.x + bkgTileRect.width * (width - 1);
		GUI.Box(windowRect, string.Empty, bkgTileRightBottomCorner);
		
		windowRect = new Rect(windowPosition.x + bkgTileRect.width, windowPosition.y + bkgTileRect.height * (height - 1), bkgTileRect.width * (width - 2), bkgTileRect.height);	
		GUI.Box(windowRect, string.Empty, bkgTileBottom);
		
		// The thin side strips cover the rows strictly between heightThinStart and heightThinEnd.
		// For the settings window (2 to 7) that is rows 3 to 6, four tiles.
		windowRect = new Rect(windowPosition.x, windowPosition.y + bkgTileRect.height * (heightThinStart + 1), bkgTileRect.width, bkgTileRect.height * (heightThinEnd - heightThinStart - 1));
		GUI.Box(windowRect, string.Empty, bkgTileLeftThin);
		windowRect.x = windowPosition.x + bkgTileRect.width * (width - 1);
		GUI.Box(windowRect, string.Empty, bkgTileRightThin);

		// The label strip fills the columns strictly between labelStart and labelEnd. For the
		// settings window (1 to 5) that is columns 2 to 4.
		windowRect = new Rect(windowPosition.x + bkgTileRect.width * (labelStart + 1), windowPosition.y, bkgTileRect.width * (labelEnd - labelStart - 1), bkgTileRect.height);
		if (bTall) GUI.Box(windowRect, string.Empty, bkgTileTopTall);
		else GUI.Box(windowRect, string.Empty, bkgTileTopShort);
		
		// Thin top strips fill the row 0 columns outside the label span. For the settings window
		// both have zero width (labelStart - 1 = 0 and 7 - 2 - 5 = 0), so neither is drawn.
		windowRect = new Rect(windowPosition.x + bkgTileRect.width, windowPosition.y, bkgTileRect.width * (labelStart - 1), bkgTileRect.height);
		if (windowRect.width > 0) GUI.Box(windowRect, string.Empty, bkgTileTopThin);

		windowRect = new Rect(windowPosition.x + bkgTileRect.width * (labelEnd + 1), windowPosition.y, bkgTileRect.width * (width - 2 - labelEnd), bkgTileRect.height);
		if (windowRect.width > 0) GUI.Box(windowRect, string.Empty, bkgTileTopThin);
		
		// Wide side pieces fill rows above the thin span and below it. For the settings window
		// each is one tile tall, rows 1 and 8.
		windowRect = new Rect(windowPosition.x, windowPosition.y + bkgTileRect.height, bkgTileRect.width, bkgTileRect.height * (heightThinStart - 1));
		if (windowRect.height > 0) GUI.Box(windowRect, string.Empty, bkgTileLeftWide);
		windowRect.x = windowPosition.x + bkgTileRect.width * (width - 1);
		if (windowRect.height > 0) GUI.Box(windowRect, string.Empty, bkgTileRightWide);
		
		windowRect = new Rect(windowPosition.x, windowPosition.y + bkgTileRect.height * (heightThinEnd + 1), bkgTileRect.width, bkgTileRect.height * (height - 2 - heightThinEnd));
		if (windowRect.height > 0) GUI.Box(windowRect, string.Empty, bkgTileLeftWide);
		windowRect.x = windowPosition.x + bkgTileRect.width * (width - 1);
		if (windowRect.height > 0) GUI.Box(windowRect, string.Empty, bkgTileRightWide);
		
	}
	
	/// <summary>
	/// Tells the shop to show the "You need more coins" message
	/// </summary>
	public void DisplayGetMoreCoinsPrompt() {
		// The prompt flag is set only while the shop is open; otherwise the call does nothing.
		if (_rrShop.enabled) {
			_rrShop.displayPrompt = true;
		}
	}
	
	/// <summary>
	/// Determines if cached shop can afford unlock
	/// </summary>
	/// <returns>
	/// true if the shop can afford the unlock
	/// </returns>
	/// <param name='id'>
	/// The unlock to check
	/// </param>
	public bool AffordUnlock(UNLOCKS id) {
		// The enum value is used directly as the array index, so UNLOCKS values must match the
		// order of unlockManager.unlocks.
		UnlockItem u = railrider.charComp.unlockManager.unlocks[(int)id];
		return (_rrShop.CanAffordUnlock(u));
	}
	
	/// <summary>
	/// Determines if cached shop can afford any unowned unlock
	/// </summary>
	/// <returns>
	/// true if the player can afford any unowned unlock
	/// </returns>
	public bool AffordSomething() {
		// Consumables are skipped, and the first affordable non-consumable returns true. An empty
		// unlock array returns false.
		for (int i = 0; i < railrider.charComp.unlockManager.unlocks.Length; i++) {
			UnlockItem u = railrider.charComp.unlockManager.unlocks[i];
			
			if (u.GetUnlockType() != UNLOCKTYPE.CONSUMABLE) {
				bool b = _rrShop.CanAffordUnlock(u);
				if (b) {
					return b;
				}
			}
		}
		return false;
	}
	
	void TappedMissionBackButton(GameObject sender) {
		FlurryBinding.logEvent("Tapped Back via Missions");
		_rrHud.Invoke("SpawnSoundOnMenuBack", 0f);
		
		railrider.isInMissions = false;
		railrider.isInMenu = true;
		railrider.isInShop = false;
		railrider.isInSettings = false;
		
		menuCam.missionTransform.gameObject.DeactivateRecursively();
		menuCam.menuTransform.gameObject.ActivateRecursively();
		
		if (missionScreenPrefab) {
			missionScreenPrefab.DeactivateRecursively();
		}
		if (mainMenuPrefab) {
			mainMenuPrefab.ActivateRecursively();
			EnableGameCenterItems();
		}
		menuCam.SetCharacterModel(0, false);
		
		//don't leak destroyable prefabs; child instances are destroyed from inspector added slot as a list but need destruction in code on return to scene:
		Transform child = null;
		// Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
		// and indexing visits every item built by FillMissionList.
		for (int i = 0; i < interactiveMissions.missionListObj.transform.childCount; i++) {
			child = interactiveMissions.missionListObj.transform.GetChild(i);
			if (child) {
				Destroy(child.gameObject);
			}
		}
		if (interactiveMissions.missionListObj.transform.parent) {
			// The scroll panel is reset to its start position and clip window, so the next opening
			// starts at the top of the list.
			interactiveMissions.missionListObj.transform.parent.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
			UIPanel p = interactiveMissions.missionListObj.transform.parent.GetComponent<UIPanel>();
			if (p) {
				p.Refresh();
				p.clipRange = new Vector4(0.0f, 0.0f, 768.0f, 440.0f);
			}
		}
	}
	
	void TappedFreeSuitContinue(GameObject sender) {
		if (interactiveFreeSuitScreen) {
			NGUITools.SetActive(interactiveFreeSuitScreen.gameObject, false);
		}
		if (null != mainMenuPrefab) {
			mainMenuPrefab.DeactivateRecursively();
			// Deactivating and then activating again re-runs the enable path of the main menu's
			// components before the score labels are blanked.
			mainMenuPrefab.ActivateRecursively();
			EnableGameCenterItems();
		}
	}
	
	void Tappedyoulin(GameObject sender)
	{
		if (youlinScreen) {
			// The explosion scene is looked up by name on each tap and dereferenced without a null
			// check.
			ss = GameObject.Find("SplosionScene").GetComponent<SplosionScene>();
			NGUITools.SetActive(youlinScreen.gameObject, false);
			
			ss.TryKillEarth();
		}
	}
	void Tappedjunlin(GameObject sender)
	{
		if (junlinScreen) {
			ss = GameObject.Find("SplosionScene").GetComponent<SplosionScene>();
			NGUITools.SetActive(junlinScreen.gameObject, false);
			
			ss.TryKillEarth();
		}
	}

	void msg(string str) {
		// Dispatches on an exact string match. A bare product name grants its rewards, while a -1
		// or -2 prefix only closes the matching offer. Titan gives 5000 coins and unlock 20,
		// Specter gives 10000 orbs and unlock 19 at stage 5, and Newbie gives 10000 coins, 1000
		// orbs and unlock 17.
		Debug.Log("gift" + str);
		
		if (str == "Titan" )
		{
			if (interactiveFreeSuitScreen) {
				NGUITools.SetActive(interactiveFreeSuitScreen.gameObject, false);
				railrider.AddCoins(5000, "Purchase", true, true, true);
			    // The unlock is appended to the suit list first, so Count - 1 is its index there.
			    rrShop.unlocksInSuits.Add(railrider.charComp.unlockManager.unlocks[20]);
			    railrider.charComp.unlockManager.unlocks[20].shopContentIndex = rrShop.unlocksInSuits.Count - 1;
			
				MultiStageUnlock u = railrider.charComp.unlockManager.unlocks[20] as MultiStageUnlock;
				// The stage is set on the unlock itself before PurchasedUnlock runs. The fixed
				// indices 17, 19 and 20 must match the costume enum values passed alongside them.
				u.currentStage = 1;
				railrider.charComp.unlockManager.PurchasedUnlock (UNLOCKS.Alt_Costume_Seven, true, false);
			}
			if (null != mainMenuPrefab) {
				mainMenuPrefab.DeactivateRecursively();
				mainMenuPrefab.ActivateRecursively();
				EnableGameCenterItems();
			}
			Debug.Log("titan success!!!");
		}
		
		if (str == "Specter" )
		{
			if (youlinScreen) {
				ss = GameObject.Find("SplosionScene").GetComponent<SplosionScene>();
				NGUITools.SetActive(youlinScreen.gameObject, false);
				railrider.AddPowerOrbs(10000, "Purchase", true, true, true);
				ss.TryKillEarth();
			
			    rrShop.unlocksInSuits.Add(railrider.charComp.unlockManager.unlocks[19]);
			    railrider.charComp.unlockManager.unlocks[19].shopContentIndex = rrShop.unlocksInSuits.Count - 1;
			
				MultiStageUnlock u = railrider.charComp.unlockManager.unlocks[19] as MultiStageUnlock;
				u.currentStage = 5;
				railrider.charComp.unlockManager.PurchasedUnlock (UNLOCKS.Alt_Costume_Six, true, false);
			}
			Debug.Log("Specter success!!!");
		}
		
		if (str == "Newbie" )
		{
			if (junlinScreen) {
				ss = GameObject.Find("SplosionScene").GetComponent<SplosionScene>();
				NGUITools.SetActive(junlinScreen.gameObject, false);
				railrider.AddCoins(10000, "Purchase", true, true, true);
				railrider.AddPowerOrbs(1000, "Purchase", true, true, true);
				ss.TryKillEarth();
			
			    rrShop.unlocksInSuits.Add(railrider.charComp.unlockManager.unlocks[17]);
			    railrider.charComp.unlockManager.unlocks[17].shopContentIndex = rrShop.unlocksInSuits.Count - 1;
			
				MultiStageUnlock u = railrider.charComp.unlockManager.unlocks[17] as MultiStageUnlock;
				u.currentStage = 1;
				railrider.charComp.unlockManager.PurchasedUnlock (UNLOCKS.Alt_Costume_Four, true, false);
			}
			Debug.Log("Newbie success!!!");
		}
		
		if (str == "-1Titan" )
		{
			if (interactiveFreeSuitScreen) {
				NGUITools.SetActive(interactiveFreeSuitScreen.gameObject, false);
			}
			if (null != mainMenuPrefab) {
				mainMenuPrefab.DeactivateRecursively();
				mainMenuPrefab.ActivateRecursively();
				EnableGameCenterItems();
			}
			Debug.Log("unity.-1titan");
			
		}
		
		if (str == "-1Specter" )
		{
			if (youlinScreen) {
				ss = GameObject.Find("SplosionScene").GetComponent<SplosionScene>();
				NGUITools.SetActive(youlinScreen.gameObject, false);
				ss.TryKillEarth();
			}
			Debug.Log("unity.-1Specter");
			
		}
		
		if (str == "-1Newbie" )
		{
			if (junlinScreen) {
				ss = GameObject.Find("SplosionScene").GetComponent<SplosionScene>();
				NGUITools.SetActive(junlinScreen.gameObject, false);
				ss.TryKillEarth();
			}
			Debug.Log("unity.-1Newbie");
			
		}
		
		if (str == "-2Titan" )
		{
			if (interactiveFreeSuitScreen) {
				NGUITools.SetActive(interactiveFreeSuitScreen.gameObject, false);
			}
			if (null != mainMenuPrefab) {
				mainMenuPrefab.DeactivateRecursively();
				mainMenuPrefab.ActivateRecursively();
				EnableGameCenterItems();
			}
			Debug.Log("unity.-2titan");
			
		}
		
		if (str == "-2Specter" )
		{
			if (youlinScreen) {
				ss = GameObject.Find("SplosionScene").GetComponent<SplosionScene>();
				NGUITools.SetActive(youlinScreen.gameObject, false);
				ss.TryKillEarth();
			}
			Debug.Log("unity.-2Specter");
			
		}
		
		if (str == "-2Newbie" )
		{
			if (junlinScreen) {
				ss = GameObject.Find("SplosionScene").GetComponent<SplosionScene>();
				NGUITools.SetActive(junlinScreen.gameObject, false);
				ss.TryKillEarth();
			}
			Debug.Log("unity.-2Newbie");
			
		}
	}
	
	void Goumaijurenlibao(GameObject sender) {
		// Calls a pay method on the current Android activity through JNI. The product name passed
		// is the same string msg compares against, and the remaining arguments are fixed codes.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject current = jc.GetStatic<AndroidJavaObject>("currentActivity");
		current.Call("pay", "Titan", "009","020","5168833");
		Debug.Log("Unity_Titan");
		Debug.Log("unity.Titan");
	}
	
	void youlinlibao(GameObject sender) {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject current = jc.GetStatic<AndroidJavaObject>("currentActivity");
		current.Call("pay", "Specter", "011", "022","5168835");
		Debug.Log("Unity_Specter");
		Debug.Log("unity.Specter");
	}
	void junlinlibao(GameObject sender) {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject current = jc.GetStatic<AndroidJavaObject>("currentActivity");
		current.Call("pay", "Newbie", "012", "023","5168836");
		Debug.Log("Unity_Newbie");
		Debug.Log("unity.Newbie");
	}
	
	void FillMissionList() {
		// For each non-null mission in the pool, adds an item under the list object and attaches
		// any HUD mission icon whose name equals the mission's style name (case-sensitive). It
		// fills the status, description and reward labels.
		if (interactiveMissions == null) {
			return;
		}
		
		int missionCount = railrider.charComp.missionManager.pool.missionPool.Length;
		for (int i = 0; i < missionCount; i++) {
			Mission m = railrider.charComp.missionManager.pool.missionPool[i];
			
			//create the MissionListItem, parent it to [Missions List]/Grid
			if (null != m) {
				if (interactiveMissions.missionListItemPrefab && interactiveMissions.missionListObj) {
					GameObject temp = NGUITools.AddChild(interactiveMissions.missionListObj, interactiveMissions.missionListItemPrefab);
					if (temp) {
						MissionListItem mli = temp.GetComponent<MissionListItem>();
						if (mli) {
							int count = _rrHud.hudMissionIcons.Length;
							for (int j = 0; j < count; j++) {
								// Every icon with a matching name is added, so duplicate names
								// would stack several icons in the slot.
								if (string.Compare(_rrHud.hudMissionIcons[j].name, m.styleName) == 0) {
									GameObject tempGO = NGUITools.AddChild(mli.gameObject, _rrHud.hudMissionIcons[j]);
									tempGO.transform.localPosition = mli.missionIconSlot.transform.localPosition;
									tempGO.transform.localScale = _rrHud.hudMissionIcons[j].transform.localScale;
								}
							}
							
							//Status Name
							if (m.isComplete) {
								// Complete takes precedence over assigned, and anything else reads
								// INCOMPLETE. The reward uses N0 grouping, so 2500 prints as
								// "2,500" under a culture that groups with commas.
								mli.missionStatusLabel.text = "COMPLETE";
							} else if (m.isAssigned) {
								mli.missionStatusLabel.text = "ASSIGNED";
							} else {
								mli.missionStatusLabel.text = "INCOMPLETE";
							}
							
							//Description
							mli.missionDescriptionLabel.text = m.sDescription;
							
							//Reward
							mli.missionRewardLabel.text = "Reward: " + m.coinReward.ToString("N0");
						}
					}
				}
			}
		}
		
		// Items are added at the default position, so the grid must reposition once after all of
		// them are added.
		UIGrid grid = interactiveMissions.missionListObj.GetComponent<UIGrid>();
		if (grid) {
			grid.Reposition();
		}
	}
	
	void TappedSettingsBackButton(GameObject sender) {
		FlurryBinding.logEvent("Tapped Back via Settings");
		_rrHud.Invoke("SpawnSoundOnMenuBack", 0.0f);
		// Leaving settings clears the viper room timers and deletes the key, so a pending button
		// does not reappear on the next visit.
		ResetViperRoomStuffs(true);
		
		railrider.isInSettings = false;
		
		menuCam.menuTransform.gameObject.ActivateRecursively();
		menuCam.optionsTransform.gameObject.DeactivateRecursively();
		menuCam.SetCharacterModel(0, false);
		
		if (mainMenuPrefab) {
			mainMenuPrefab.ActivateRecursively();
			EnableGameCenterItems();
		}
		if (settingsScreenPrefab) {
			settingsScreenPrefab.DeactivateRecursively();
		}
	}
	
	void TappedCreditsButton(GameObject sender) {
		// Credits leave the menu entirely: prefs are saved and the credits level is loaded through
		// LoadEmptyLevel.
		if (settingsScreenPrefab) {
			settingsScreenPrefab.DeactivateRecursively();
		}
		
		ResetViperRoomStuffs(true);
		_rrHud.SpawnSoundOnMenuSelect();
		FlurryBinding.logEvent("Tapped Credits via Settings");
		FastPlayerPrefs.Save();
		railrider.isInMenu = false;
		railrider.isInShop = false;
		railrider.LoadEmptyLevel("credits");
	}
	
	void TappedLeftButton(GameObject sender) {
		FlurryBinding.logEvent("Tapped Left Controls via Settings");
		_rrHud.SpawnSoundOnMenuSelect();
		// Stores the side, then rebuilds the HUD layout for it.
		railrider.leftRightControls = 1;
		if (_rrHud) {
			_rrHud.SetLeftRightSideHud();
		}
	}
	
	void TappedRightButton(GameObject sender) {
		FlurryBinding.logEvent("Tapped Right Controls via Settings");
		_rrHud.SpawnSoundOnMenuSelect();
		railrider.leftRightControls = 0;
		if (_rrHud) {
			_rrHud.SetLeftRightSideHud();
		}
	}
	
	void TappedBonusNotificationToggle(GameObject sender) {
		// Works out the new state from the toggle's isChecked, not from the sender, which lets
		// Start call it with null to sync. It plays a select or back sound and stores the state.
		if (interactiveSetting == null) {
			return;
		}
		
		if (null == interactiveSetting.bonusNotificationToggle || null == interactiveSetting.bonusNotificationToggleLabel) {
			return;
		}
		
		if (interactiveSetting.bonusNotificationToggle.isChecked) {
			if (null != rrHud) {
				rrHud.SpawnSoundOnMenuSelect();
			}
			interactiveSetting.bonusNotificationToggleLabel.text = "Bonus\nNotifications ON";
		} else {
			if (null != rrHud) {
				rrHud.SpawnSoundOnMenuBack();
			}
			interactiveSetting.bonusNotificationToggleLabel.text = "Bonus\nNotifications OFF";
		}
		
		FastPlayerPrefs.SetBool("bonusNotificationEnabled", interactiveSetting.bonusNotificationToggle.isChecked);
	}
	
	void TappedScoreNotificationToggle(GameObject sender) {
		if (interactiveSetting == null) {
			return;
		}
		
		if (null == interactiveSetting.scoreNotificationToggle || null == interactiveSetting.scoreNotificationToggleLabel) {
			return;
		}
		
		if (interactiveSetting.scoreNotificationToggle.isChecked) {
			if (null != rrHud) {
				rrHud.SpawnSoundOnMenuSelect();
			}
			interactiveSetting.scoreNotificationToggleLabel.text = "Score\nNotifications ON";
		} else {
			if (null != rrHud) {
				rrHud.SpawnSoundOnMenuBack();
			}
			interactiveSetting.scoreNotificationToggleLabel.text = "Score\nNotifications OFF";
		}
		
		FastPlayerPrefs.SetBool("scoreNotificationEnabled", interactiveSetting.scoreNotificationToggle.isChecked);
	}
	
	//Buttons now going to behave as HoverButton: sound and particles will fire onTap; action only occurs,
	//	when finger is over button on release
	void TappedGCButton(GameObject sender) {   //Handled in PressGCButton
		// The action happens in PressGCButton. By the time the click arrives, the release press
		// has usually disarmed the flag already, so this returns.
		if (!onGameCenterHover) {
			return;
		}
		
		onGameCenterHover = false;
	}
	
	void TappedFBButton(GameObject sender) {    //Handled in PressFBButton
		if (!onFacebookHover) {
			return;
		}
		
		onFacebookHover = false;
	}
	
	void TappedTwitterButton(GameObject sender) {    //Handled in PressTwitterButton
		if (!onTwitterHover) {
			return;
		}
		
		onTwitterHover = false;
	}
	
	void TappedViperRoomButton(GameObject sender) {
		if (!onViperRoomHover) {
			return;
		}
		
		onViperRoomHover = false;
	}
	
	void PressGCButton(GameObject sender, bool state) {    //Action
		// NGUI raises onPress on touch-down and again on release. The state argument is ignored:
		// the first call arms the flag and the second runs the action and disarms it. While
		// another social button is armed, or outside settings, presses do nothing.
		if (onFacebookHover || onTwitterHover || onViperRoomHover || !railrider.isInSettings) {
			return;
		}
		
		if (onGameCenterHover) {
			if (null != rrHud) {
				rrHud.SpawnSoundOnMenuSelect();
			}
			
			// The leaderboard opens only if Game Center authentication succeeded; otherwise only
			// the sound plays.
			if (railrider.isPlayerAuthenticatedViaGameCenter) {
				GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
			}
		
			onGameCenterHover = false;
		} else {
			onGameCenterHover = true;
			onFacebookHover = false;
			onTwitterHover = false;
			onViperRoomHover = false;
		}
	}
	
	void PressFBButton(GameObject sender, bool state) {    //Action
		if (onGameCenterHover || onTwitterHover || onViperRoomHover || !railrider.isInSettings) {
			return;
		}
		
		if (onFacebookHover) {
			if (null != rrHud) {
				rrHud.SpawnSoundOnMenuSelect();
			}
			
			// When not logged in, Facebook connection prompts are allowed again; when logged in,
			// only the sound plays.
			if (!Railrider.isFacebookLoggedIn) {
				railrider.ReallowAskToConnectWithFacebook();
			}
			
			onFacebookHover = false;
		} else {
			onFacebookHover = true;
			onGameCenterHover = false;
			onTwitterHover = false;
			onViperRoomHover = false;
		}
	}
	
	void PressTwitterButton(GameObject sender, bool state) {    //Action
		if (onFacebookHover || onGameCenterHover || onViperRoomHover || !railrider.isInSettings) {
			return;
		}
		
		if (onTwitterHover) {
			if (null != rrHud) {
				rrHud.SpawnSoundOnMenuSelect();
			}
			
			// Shows the Twitter login dialog only if not already logged in.
			if (!TwitterBinding.isLoggedIn()) {
				TwitterBinding.showOauthLoginDialog();
			}
			
			onTwitterHover = false;
		} else {
			onTwitterHover = true;
			onFacebookHover = false;
			onGameCenterHover = false;
			onViperRoomHover = false;
		}
	}
	
	void PressViperRoomButton(GameObject sender, bool state) {    //Hover FX
		if (onFacebookHover || onGameCenterHover || onTwitterHover || !railrider.isInSettings) {
			return;
		}
		
		if (onViperRoomHover) {
			if (null != rrHud) {
				rrHud.SpawnSoundOnMenuSelect();
			}
			
			// Opening clears the viper room timers and key, then counts the open in prefs.
			ResetViperRoomStuffs(true);
			onViperRoomHover = false;
			
			int openCount = FastPlayerPrefs.GetInt("viperRoomOpenCount", 0);
			openCount++;
			FastPlayerPrefs.SetInt("viperRoomOpenCount", openCount);
			FastPlayerPrefs.Save();
			Dictionary<string, string> eventParams = new Dictionary<string, string>();
			eventParams.Add("Count",openCount.ToString("F0"));
			// The final true starts a timed analytics event, which TappedViperRoomBackButton ends.
			FlurryBinding.logEventWithParameters("Prior Move Opened",eventParams, true);
			
			if (null != rrHud) {
				rrHud.SpawnSoundOnMenuSelect();
			}
			if (null != menuCam.optionsTransform) {
				menuCam.optionsTransform.gameObject.DeactivateRecursively();
			}
			if (null != menuCam.viperRoomTransform) {
				menuCam.viperRoomTransform.gameObject.ActivateRecursively();
			}
			
			NGUITools.SetActive(settingsScreenPrefab, false);
			NGUITools.SetActive(viperRoomScreenPrefab, true);
			
			// Stamps the opening time; the back button stays inert for 5 s afterwards.
			_viperRoomOpenTime = Time.time;
		} else {
			onViperRoomHover = true;
			onTwitterHover = false;
			onFacebookHover = false;
			onGameCenterHover = false;
		}   
	}
	
	void onPostMessageComplete(string s, object o) {
		
	}
	
	public void BrightenFacebookButton() {
		if (interactiveSetting) {
			// The sprite on the button's first child is tinted white and the settings button is
			// then hidden, and the HUD's game-over button is brightened as well.
			Transform t = interactiveSetting.fbButton.transform.GetChild(0);
			if (t) {
				UISprite tempSprite = t.GetComponent<UISprite>();
				if (tempSprite) {
					tempSprite.color = Color.white;
				}
			}
			
			NGUITools.SetActive(interactiveSetting.fbButton, false);
		}
		
		if (_rrHud) {
			_rrHud.BrightenGameOverFCButton();
		}
	}
	
	public void DarkenFacebookButton() {
		// Nothing is darkened when the Facebook composer is usable.
		if (FacebookBinding.canUserUseFacebookComposer()) {
			return;
		}
		
		if (interactiveSetting) {
			Transform t = interactiveSetting.fbButton.transform.GetChild(0);
			if (t) {
				UISprite tempSprite = t.GetComponent<UISprite>();
				if (tempSprite) {
					tempSprite.color = Color.gray;
				}
			}
		}
		
		if (_rrHud) {
			_rrHud.DarkenGameOverFCButton();
		}
	}
	
	/// <summary>
	/// Event sent by interactiveSettings
	/// </summary>
	/// <param name='muted'>
	/// is muted?
	/// </param>
	void OnActivateMusicMute(bool muted) {
		// These relay the mute toggles from the NGUI settings to the HUD, tagged "MENU", whereas
		// the IMGUI settings tag theirs "HUD".
		_rrHud.TappedMusicMute("MENU", muted);
	}
	
	/// <summary>
	/// Event sent by interactiveSettings
	/// </summary>
	/// <param name='muted'>
	/// is muted?
	/// </param>
	void OnActivateSFXMute(bool muted) {
		_rrHud.TappedSfxMute("MENU", muted);
	}
	
	/// <summary>
	/// Event sent by interactiveSettings
	/// </summary>
	/// <param name='muted'>
	/// is muted?
	/// </param>
	void OnActivateCommanderMute(bool muted) {
		_rrHud.TappedVoMute("MENU", muted);
	}
	
	/// <summary>
	/// Event for music slider in interactiveSettings
	/// </summary>
	void OnSliderChangeMusic() {
		// Slider values in 0 to 1 become the stored 0 to 100 volume scale, so 0.4 gives 40.
		railrider.musicVolume = interactiveSetting.musicVolumeSlider.sliderValue * 100.0f;
	}
	
	/// <summary>
	/// Event for sfx slider in interactiveSettings
	/// </summary>
	void OnSliderChangeSfx() {
		railrider.sfxVolume = interactiveSetting.sfxVolumeSlider.sliderValue * 100.0f;
	}
	
	/// <summary>
	/// Event for commander slider in interactiveSettings
	/// </summary>
	void OnSliderChangeCommander() {
		railrider.voVolume = interactiveSetting.commanderVolumeSlider.sliderValue * 100.0f;
	}
	
	public void FillProductsInShop(System.Collections.Generic.List<StoreKitProduct> productList) {
		// Pass StoreKit product lists and transactions on to the shop, if one exists.
		if (_rrShop) {
			_rrShop.FillProducts(productList);
		}
	}
	
	public void PurchasedItem(StoreKitTransaction transaction) {
		if (_rrShop) {
			_rrShop.ProductPurchased(transaction);
		}
	}

	public void herolistScreen(GameObject sender)
	{
		NGUITools.SetActive(herolist , false);
		
		// If the More Games tap happened outside the main menu, menuscene was never cached, so
		// closing the list shows the game-over screen instead. The menu is re-shown only when it
		// is hidden and the cached menu scene object is active.
		if(null != menuscene)
		{
			if(!mainMenuPrefab.active && menuscene.active)
			{
				NGUITools.SetActive(mainMenuPrefab , true);
			}
		}
		else
		{
			gameoverScreen.active = true;
		}
		
	}
	public void backgroundScreen(GameObject sender)
	{
		// Swaps the hero list for the background screen, but only if the background screen is not
		// already open.
		if(!backgroundScreenPrefabs.active)
		{
			NGUITools.SetActive(backgroundScreenPrefabs, true);
			NGUITools.SetActive(herolist , false);
			
		}
	}
	public void noticejoinbutton(GameObject sender)
	{
		NGUITools.SetActive(noticeScreenPrefabs , false);
		isnotice = false;
		gonggaojiemian = false;
		// The check-in screen opens if no claim has ever been made or the stored day differs from
		// today (timespan 1 or 2).
		if(FastPlayerPrefs.GetBool("diyiqiandao", true) || timespan >=1)
		{
			NGUITools.SetActive(meiriqiandaoPrefabs , true);
		}
		
		// A one-time gift of 5000 coins and 1000 power orbs, guarded by the "FirstGift" pref.
		if(FastPlayerPrefs.GetBool("FirstGift", true))
		{
			railrider.AddCoins(5000, "Purchase", true, true, true);
			railrider.AddPowerOrbs(1000, "Purchase", true, true, true);
			FastPlayerPrefs.SetBool("FirstGift", false);
		}
		
	}
	
	/// <summary>
	/// Stays true until the notice screen is dismissed. backGround uses it to decide which screen
	/// to return to, and LateUpdate's free-suit check requires it to be false.
	/// </summary>
	bool gonggaojiemian = true;
	public void backGround(GameObject sender)
	{
		NGUITools.SetActive(backgroundScreenPrefabs , false);
		// The hero list is shown only after the notice has been dismissed; otherwise the notice
		// returns. The phone label is cleared either way.
		if(!isnotice && !gonggaojiemian)
		{
			NGUITools.SetActive(herolist, true);
		}
		else
		{
			NGUITools.SetActive(noticeScreenPrefabs, true);
		}
		
		shoujiLabel.text = string.Empty;
	}
	
	public void noticebackbutton(GameObject sender)
	{
		// The same dismissal as noticejoinbutton, without the first-time gift.
		NGUITools.SetActive(noticeScreenPrefabs , false);
		isnotice = false;
		gonggaojiemian = false;
		if(FastPlayerPrefs.GetBool("diyiqiandao", true) || timespan >=1)
		{
			NGUITools.SetActive(meiriqiandaoPrefabs , true);
		}
		
	}
	
	public void meiriqiandaobackbutton(GameObject sender)
	{
		NGUITools.SetActive(meiriqiandaoPrefabs , false);
		ismeiriqiandao = false;
		
		// The next LateUpdate restamps "oldtime" to now, so the day comparison starts from this
		// close.
		FastPlayerPrefs.SetBool("qiandaojiange" , true);
	}
	
	
	public void meiriqiandaogetbutton(GameObject sender)
	{
		FastPlayerPrefs.SetBool("qiandaojiange" , true);
		
		// The counter is never negative on this path, so this always increments.
		if(FastPlayerPrefs.GetInt("qiandaotians", daycount) >= 0)
		{
			daycount = FastPlayerPrefs.GetInt("qiandaotians", daycount);
			daycount++;
			FastPlayerPrefs.SetInt("qiandaotians", daycount);
		}
		
		if(FastPlayerPrefs.GetBool("diyiqiandao", true))
		{
			daycount = 1;
			FastPlayerPrefs.SetInt("qiandaotians", daycount);
			
			meiriqiandao.backButton.GetComponent<BoxCollider>().enabled = true;
		}
		
		if(FastPlayerPrefs.GetInt("qiandaotians", daycount) == 1)
		{
			railrider.AddCoins(500, "Purchase", true, true, true);
			FastPlayerPrefs.SetBool("diyiqiandao", false);
			meiriqiandao.backButton.GetComponent<BoxCollider>().enabled = true;
			Debug.Log("+500");
		}
		
		if(FastPlayerPrefs.GetInt("qiandaotians", daycount) == 2)
		{
			railrider.AddCoins(800, "Purchase", true, true, true);
			meiriqiandao.backButton.GetComponent<BoxCollider>().enabled = true;
			Debug.Log("+800");
		}
		
		if(FastPlayerPrefs.GetInt("qiandaotians", daycount) == 3)
		{
			railrider.AddCoins(1000, "Purchase", true, true, true);
			meiriqiandao.backButton.GetComponent<BoxCollider>().enabled = true;
			Debug.Log("+1000");
		}
		
		if(FastPlayerPrefs.GetInt("qiandaotians", daycount) == 4)
		{
			railrider.AddCoins(1500, "Purchase", true, true, true);
			meiriqiandao.backButton.GetComponent<BoxCollider>().enabled = true;
			Debug.Log("+1500");
		}
		
		if(FastPlayerPrefs.GetInt("qiandaotians", daycount) == 5)
		{
			railrider.AddPowerOrbs(100, "Purchase", true, true, true);
			meiriqiandao.backButton.GetComponent<BoxCollider>().enabled = true;
			Debug.Log("+100");
		}
		
		if(FastPlayerPrefs.GetInt("qiandaotians", daycount) == 6)
		{
			railrider.AddPowerOrbs(200, "Purchase", true, true, true);
			meiriqiandao.backButton.GetComponent<BoxCollider>().enabled = true;
			Debug.Log("+200");
		}
		
		// On day 7 the costume is raised to stage 3 only if its current stage is below 3. Unlock
		// index 14 must correspond to Alt_Costume.
		if(FastPlayerPrefs.GetInt("qiandaotians", daycount) == 7 && railrider.charComp.unlockManager.GetCurrentUnlockedStage(UNLOCKS.Alt_Costume) < 3)
		{
			MultiStageUnlock u = railrider.charComp.unlockManager.unlocks[14] as MultiStageUnlock;
			u.currentStage = 3;
			railrider.charComp.unlockManager.PurchasedUnlock (UNLOCKS.Alt_Costume, true, false);
			
			meiriqiandao.backButton.GetComponent<BoxCollider>().enabled = true;
			Debug.Log("+3jizhuangjia");
		}
		
		// Deactivates the tapped claim button, so it cannot be tapped again until something else
		// activates it.
		sender.active = false;
		Debug.Log(daycount);
	}
}
