/*
 * Central game singleton that keeps app-wide state, saves settings and progress through
 * FastPlayerPrefs, and routes platform plugin callbacks into the game. The first instance becomes
 * Instance, and that setter runs PreInitialize. PreInitialize starts analytics, picks HD/SD/LD
 * assets, loads saved settings and subscribes the plugin events. Initialize then sets up the
 * coin-bonus meter (the recovery fields) and schedules the first scene load a few frames ahead.
 * From then on, Update smooths the time scale, regenerates and rolls over the meter, tracks cycles
 * and spawn-rate windows, and runs deferred level loads. Most state changes are written to prefs
 * in property setters, and the flag setters raise static events so other components can react.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;

/// <summary>
/// Only one instance is meant to act: Awake and OnEnable claim Instance only while it is null, and
/// the handlers that react to application events return early when no instance is set.
/// </summary>
public class Railrider : MonoBehaviour
{
	//Instance & Deinstance
	#region Properties

	protected static Railrider _instance = null;
	/// <summary>
	/// Setting Instance to a non-null value boots that object by calling PreInitialize.
	/// PreInitialize ignores repeat calls, so re-claiming the same object does not initialize it
	/// twice.
	/// </summary>
	public static Railrider Instance
	{
		get { return _instance; }
		private set
		{
			_instance = value;
			if (null != _instance)
			{
				_instance.PreInitialize();
			}
		}
	}

	/// <summary>
	/// True if either an access token string is present or the plugin reports a valid session.
	/// CheckFacebookLogin polls this until it becomes true.
	/// </summary>
	public static bool isFacebookLoggedIn
	{
		get
		{
			return !string.IsNullOrEmpty(FacebookBinding.getAccessToken()) || FacebookBinding.isSessionValid();
		}
	}

	/// <summary>
	/// Stays null until the "me" graph request started by CheckFacebookLogin answers with an id.
	/// </summary>
	protected string _facebookUserId = null;
	public string facebookUserId
	{
		get
		{
			return _facebookUserId;
		}
	}

	/// <summary>
	/// Builds a new array on every read. alertButtonClicked matches the clicked label against these
	/// entries by position (0 connect, 1 never ask again, 2 remind later), so reordering them
	/// changes what each button does.
	/// </summary>
	public string[] facebookConnectButtons
	{
		get
		{
			return new string[]{ "Yes, connect!", "No, thanks!", "Remind me later..." };
		}
	}

	/// <summary>
	/// Records which native alert is open so alertButtonClicked can interpret the button. Invalid
	/// means no alert is open, and AskToConnectWithFacebook refuses to open a second one while this
	/// is set.
	/// </summary>
	protected AlertScreenType _alertScreenType = AlertScreenType.Invalid;

	public bool isLoadingRailrider
	{
		get
		{
			return _isLoadingRailrider;
		}
	}

	/// <summary>
	/// True only while the PreInitialize or Initialize body is running.
	/// </summary>
	private bool _isLoadingRailrider = false;
	/// <summary>
	/// Guards that make PreInitialize and Initialize run at most once per instance.
	/// CheckFacebookLogin also reads _wasInitialized to decide when to start counting its retries.
	/// </summary>
	private bool _wasPreInitialized = false;
	private bool _wasInitialized = false;
	protected bool _isPlayerAuthenticatedViaGameCenter = false;
	public bool isPlayerAuthenticatedViaGameCenter
	{
		get { return _isPlayerAuthenticatedViaGameCenter; }
	}

	// COIN RACK
	protected int _coinRateCyclonicCount = 0;
	/// <summary>
	/// Coin spawn-rate tracking: the count of coins spawned in the current distance window, the
	/// factor computed from it in Update, the current bucket index, and the per-bucket counts.
	/// </summary>
	protected float _coinRateFactor = 0;
	protected int _coinRateCyclonicIndex = 0;
	protected int[] _coinRateSegments = null;

	// ORB GOD
	protected int _powerOrbRateCyclonicCount = 0;
	/// <summary>
	/// Same bookkeeping as the coin fields, for power orbs, with its own window length and target.
	/// </summary>
	protected float _powerOrbRateFactor = 0;
	protected int _powerOrbRateCyclonicIndex = 0;
	protected int[] _powerOrbRateSegments = null;

	public ObjectTypeChance[] coinishPickupTypeChances;

	private FallingGuide _fallingGuide;
	/// <summary>
	/// Raises onFallingGuideSetEvent with (new, old) before storing, so handlers can still read the
	/// old guide. isInCredits follows the new guide's isCredits and is false when the guide is
	/// null.
	/// </summary>
	public FallingGuide fallingGuide
	{
		get { return _fallingGuide; }
		set
		{
			if (null != onFallingGuideSetEvent)
				onFallingGuideSetEvent(value, _fallingGuide);
			_fallingGuide = value;
			if (null != _fallingGuide)
			{
				isInCredits = _fallingGuide.isCredits;
			}
			else
			{
				isInCredits = false;
			}
		}
	}

	protected int _runCount;
	/// <summary>
	/// Every write is persisted immediately. ReadyScreenSaysGo increments it once per run.
	/// </summary>
	public int runCount
	{
		get { return _runCount; }
		protected set { _runCount = value; FastPlayerPrefs.SetInt("runCount", _runCount); }
	}

	/// <summary>
	/// Time.time at which Update next checks the viper room timestamp. It is pushed 1 to 2 seconds
	/// ahead after each check.
	/// </summary>
	protected float _timeToCheckViperRoomButton = 0f;

	protected long _lastTimePlayedInSeconds;
	/// <summary>
	/// Seconds since the DateTime epoch, saved as a string because the value is a long. Update
	/// rewrites it whenever the wall-clock second changes, and UpdateLastTimePlayedInSeconds reads
	/// it back to find how long the app was away.
	/// </summary>
	public long lastTimePlayedInSeconds
	{
		get { return _lastTimePlayedInSeconds; }
		protected set { _lastTimePlayedInSeconds = value; FastPlayerPrefs.SetString("lastTimePlayedInSeconds", _lastTimePlayedInSeconds.ToString()); }
	}

	/// <summary>
	/// _recoveryIsReady stays false from PreInitialize until InitVars, so offline credit and bonus
	/// notifications are skipped before the meter is loaded. _recoveryWasInitialized gates the
	/// per-frame meter work in Update.
	/// </summary>
	protected bool _recoveryIsReady = false;
	protected bool _recoveryWasInitialized = false;
	/// <summary>
	/// The cap is 300 and each bar is worth 100, so InitVars derives a maximum of round(300 / 100)
	/// = 3 bars.
	/// </summary>
	protected int _recoveryCap = 300;
	public int recoveryCap { get { return _recoveryCap; } }
	protected float _recoveryCapFloat = (float)300;
	public float recoveryCapFloat { get { return _recoveryCapFloat; } }
	protected int _recoveryRollover = 100;
	public int recoveryRollover { get { return _recoveryRollover; } }
	protected float _recovery = (float)100;
	/// <summary>
	/// Clamps to [0, cap], saves, then recomputes the bar count as ceil(recovery / rollover),
	/// clamped to the maximum. Examples: 150 gives ceil(1.5) = 2 bars, 0 gives 0 bars and 300 gives
	/// 3 bars. The bar count setter saves that value too.
	/// </summary>
	public float recovery
	{
		get { return _recovery; }
		protected set { _recovery = Mathf.Clamp(value, (float)0, (float)_recoveryCapFloat); FastPlayerPrefs.SetFloat("recovery", (float)_recovery); recoveryBarCount = Mathf.CeilToInt(Mathf.Clamp((float)recovery / (float)recoveryRollover, 0, (float)_maxRecoveryBarCount)); }
	}
	protected int _maxRecoveryBarCount = 3;
	protected int _recoveryBarCount = 1;
	public int recoveryBarCount
	{
		get { return _recoveryBarCount; }
		protected set { _recoveryBarCount = value; FastPlayerPrefs.SetInt("recoveryBarCount", _recoveryBarCount); }
	}
	/// <summary>
	/// The partial meter that fills over time. PerformRecoveryRollover moves it into recovery once
	/// it reaches the rollover amount (100). It is clamped to [0, cap] and saved on every write.
	/// </summary>
	protected float _recoveryRegen = (float)50;
	public float recoveryRegen
	{
		get { return _recoveryRegen; }
		protected set { _recoveryRegen = MathS.Clamp(value, (float)0, (float)_recoveryCapFloat); FastPlayerPrefs.SetFloat("recoveryRegen", (float)_recoveryRegen); }
	}

	/// <summary>
	/// These arrays are indexed by the RECOVERY_REGEN unlock stage. When a stage is past the end of
	/// an array, the getters below fall back to hard-coded switch values.
	/// </summary>
	public float[] recoveryRegenPerSecondArray;
	public float[] recoveryRemovalIntervalArray;
	public float[] recoveryRemovalAmountArray;

	/// <summary>
	/// AddCoins drains recovery at most once before this time. Coins keep the multiplier until this
	/// time passes, even after the meter reaches zero.
	/// </summary>
	protected float _nextRecoveryRemovalTime = 0f;
	public float nextRecoveryRemovalTime { get { return _nextRecoveryRemovalTime; } }

	/// <summary>
	/// Points of regen gained per real second. The stage-0 fallback of 0.03472 gives about 125
	/// points an hour, so one 100-point bar takes about 2880 seconds (48 minutes).
	/// </summary>
	protected float _recoveryRegenPerSecond = 0f;
	public float recoveryRegenPerSecond
	{
		get { return _recoveryRegenPerSecond; }
		set { _recoveryRegenPerSecond = value; }
	}

	protected int _recoveryMultiple = 0;
	public int recoveryMultiple
	{
		get { return _recoveryMultiple; }
		// Values below 2 are raised to 2, so the bonus multiplier never drops under doubling.
		set { _recoveryMultiple = Mathf.Max(2, (int)value); }
	}

	protected int _recoveryStage = 0;
	public int recoveryStage
	{
		get { return _recoveryStage; }
		// Clamped to the range 0 to 4, whatever the unlock stage reports.
		set { _recoveryStage = Mathf.Clamp((int)value, 0, 4); }
	}

	protected float _musicVolume = 85;
	public float musicVolume
	{
		get { return _musicVolume; }
		// Volumes are kept on a 0 to 100 scale and saved on every write. The other two volume
		// setters work the same way.
		set { _musicVolume = Mathf.Clamp((float)value, (float)0, (float)100); FastPlayerPrefs.SetFloat("musicVolume", _musicVolume); }
	}

	protected float _sfxVolume = 100;
	public float sfxVolume
	{
		get { return _sfxVolume; }
		set { _sfxVolume = Mathf.Clamp((float)value, (float)0, (float)100); FastPlayerPrefs.SetFloat("sfxVolume", _sfxVolume); }
	}

	protected float _voVolume = 100;
	public float voVolume
	{
		get { return _voVolume; }
		set { _voVolume = Mathf.Clamp((float)value, (float)0, (float)100); FastPlayerPrefs.SetFloat("voVolume", _voVolume); }
	}


	protected bool _musicMute = false;
	public bool musicMute
	{
		get { return _musicMute; }
		// Mute flags are saved as the ints 1 and 0. PreInitialize reads them back by comparing
		// with 1.
		set { _musicMute = value; FastPlayerPrefs.SetInt("musicMute", _musicMute ? 1 : 0); }
	}

	protected bool _sfxMute = false;
	public bool sfxMute
	{
		get { return _sfxMute; }
		set { _sfxMute = value; FastPlayerPrefs.SetInt("sfxMute", _sfxMute ? 1 : 0); }
	}

	protected bool _voMute = false;
	public bool voMute
	{
		get { return _voMute; }
		set { _voMute = value; FastPlayerPrefs.SetInt("voMute", _voMute ? 1 : 0); }
	}

	protected int _leftRightControls;
	public int leftRightControls
	{
		get { return _leftRightControls; }
		set { _leftRightControls = value; FastPlayerPrefs.SetInt("leftRightControls", _leftRightControls); }
	}

	/// <summary>
	/// Run clock that advances only while a level is active and the character is alive. ResetVars
	/// sets it back to zero, and deactivation times in transformDeactivateTimes are compared
	/// against it.
	/// </summary>
	protected float _time = 0f;
	public float time
	{
		get { return _time; }
	}

	/// <summary>
	/// The target time scale is the product of these three factors. AskToConnectWithFacebook sets
	/// baseTimeScale to 0 to freeze play and alertButtonClicked sets it back to 1. pausedTimeScale
	/// ramps back in after a pause.
	/// </summary>
	public float baseTimeScale = 1f;
	public float extraTimeScale = 1f;
	public float pausedTimeScale = 1f;
	/// <summary>
	/// _targetTimeScale is the value being approached, _timeScale is the smoothed current value,
	/// and _oldTimeScale is what was last compared before writing Time.timeScale.
	/// </summary>
	protected float _targetTimeScale = 1f;
	protected float _timeScale = 1f;
	protected float _oldTimeScale = 1f;

	/// <summary>
	/// -1 means no deferred load. Initialize sets it 10 frames ahead, Update calls LoadEmptyLevel
	/// once that frame is reached and no manager is still loading, and LoadLevel resets it to -1.
	/// </summary>
	protected int _frameToLoadEmptyLevel = -1;
	public int frameToLoadEmptyLevel
	{
		get { return _frameToLoadEmptyLevel; }
		set { _frameToLoadEmptyLevel = value; }
	}

	public float timeScale
	{
		get { return _timeScale; }
	}

	/// <summary>
	/// Loaded in PreInitialize and written to prefs only by SaveLocalHighDistance. It is stored as
	/// a float in prefs.
	/// </summary>
	private double _LocalHighDistance = 0;
	/// <summary>
	/// Set the first time a run beats the stored record. ResetVars clears it.
	/// </summary>
	public bool wasLocalHighDistanceBroken { get; private set; }
	public double LocalHighDistance
	{
		get
		{
			return _LocalHighDistance;
		}
		
		set
		{
			_LocalHighDistance = value;
		}
	}
	
	/// <summary>
	/// Writes the record to prefs but does not call Save. It relies on a later FastPlayerPrefs.Save
	/// to flush it.
	/// </summary>
	public void SaveLocalHighDistance()
	{
		FastPlayerPrefs.SetFloat("LocalHighDistance",(float)LocalHighDistance);
	}

	protected double _distance = 0;
	/// <summary>
	/// In credits or without a guide, distance is forced to 0 and no record logic runs.
	/// </summary>
	public double distance
	{
		get { return _distance; }
		set {
			if (isInCredits || null == fallingGuide)
			{
				_distance = 0;
				return;
			}

			double prevDistance = _distance;
			_distance = value;
			// A write from 0 never counts, so the reset to 0 and the first movement after it
			// cannot set a record. Example: previous 600, new 610, record 605 passes the test, and
			// the record becomes 610.
			if (0 < prevDistance && value > prevDistance && value > LocalHighDistance)
			{
				if (!wasLocalHighDistanceBroken)
				{
					wasLocalHighDistanceBroken = true;
					// The distance graphic is queued only the first time per run and only when the
					// old record was above 499. A negative table entry means it is not already
					// queued. It is queued at the mover's current interp, and resetting
					// nextAutoSpawnInterp to 0 lets it spawn at once.
					if (499 < LocalHighDistance && null != graphicManager && graphicManager.shouldSpawnGraphicTable[ObjectType.Graphic_PlayerDistance] < 0)
					{
						graphicManager.shouldSpawnGraphicTable[ObjectType.Graphic_PlayerDistance] = movComp.interp;
						graphicManager.nextAutoSpawnInterp = 0;
					}
				}
				LocalHighDistance = value;
			}
		}
	}

	/// <summary>
	/// Recomputed at the end of Update from distance and the guide length.
	/// </summary>
	public float distanceFactor { get; set; }

	protected string _levelToLoad;
	public string levelToLoad
	{
		get { return _levelToLoad; }
		// Null or empty values are stored as "menu_scene", so once set this property is never
		// empty.
		set { if (!string.IsNullOrEmpty(value)) _levelToLoad = value; else _levelToLoad = "menu_scene"; }
	}

	private bool _firstTimePlayed = true;
	public bool firstTimePlayed
	{
		get { return _firstTimePlayed; }
		set { _firstTimePlayed = value; }
	}

	private bool _isLoadingLevel = false;
	public bool isLoadingLevel
	{
		get { return _isLoadingLevel; }
		// Like the flags that follow, this raises its static event with (new, old) before storing,
		// so handlers see the old value through the property while they run.
		set { if (null != onIsLoadingLevelSetEvent) onIsLoadingLevelSetEvent(value, _isLoadingLevel); _isLoadingLevel = value; }
	}

	private bool _isInStartup = false;
	public bool isInStartup
	{
		get { return _isInStartup; }
		set { if (null != onIsInStartupSetEvent) onIsInStartupSetEvent(value, _isInStartup); _isInStartup = value; }
	}

	private bool _isInMenu = false;
	public bool isInMenu
	{
		get { return _isInMenu; }
		set { if (null != onIsInMenuSetEvent) onIsInMenuSetEvent(value, _isInMenu); _isInMenu = value; }
	}

	private bool _isInSettings = false;
	public bool isInSettings
	{
		get { return _isInSettings; }
		set { if (null != onIsInSettingsSetEvent) onIsInSettingsSetEvent(value, _isInSettings); _isInSettings = value; }
	}

	private bool _isInCredits = false;
	public bool isInCredits
	{
		get { return _isInCredits; }
		set { if (null != onIsInCreditsSetEvent) onIsInCreditsSetEvent(value, _isInCredits); _isInCredits = value; }
	}

	private bool _isInShop = false;
	public bool isInShop
	{
		get { return _isInShop; }
		set { if (null != onIsInShopSetEvent) onIsInShopSetEvent(value, _isInShop); _isInShop = value; }
	}

	private bool _isInMissions = false;
	public bool isInMissions
	{
		get { return _isInMissions; }
		set { if (null != onIsInMissionsSetEvent) onIsInMissionsSetEvent(value, _isInMissions); _isInMissions = value; }
	}

	private bool _isApplicationQuitting = false;
	public bool isApplicationQuitting
	{
		get { return _isApplicationQuitting; }
		set { if (null != onIsApplicationQuittingSetEvent) onIsApplicationQuittingSetEvent(value, _isApplicationQuitting); _isApplicationQuitting = value; }
	}
	private bool _isPaused = false;
	public bool isPaused
	{
		get { return _isPaused; }
		set { if (null != onIsPausedSetEvent) onIsPausedSetEvent(value, _isPaused); _isPaused = value; }
	}

	private bool _isInReadyMode = false;
	public bool isInReadyMode
	{
		get { return _isInReadyMode; }
		set { if (null != onIsInReadyModeSetEvent) onIsInReadyModeSetEvent(value, _isInReadyMode); _isInReadyMode = value; }
	}

	private bool _hasWatchedCutscene = false;
	public bool hasWatchedCutscene
	{
		get { return _hasWatchedCutscene; }
		// Unlike the other setters, this one also calls FastPlayerPrefs.Save at once.
		set { _hasWatchedCutscene = value; FastPlayerPrefs.SetInt("hasWatchedCutscene", _hasWatchedCutscene ? 1 : 0); FastPlayerPrefs.Save(); }
	}

	private bool _shopTutorialComplete = false;
	public bool shopTutorialComplete
	{
		get { return _shopTutorialComplete; }
		set { _shopTutorialComplete = value; FastPlayerPrefs.SetInt("shopTutorialComplete", _shopTutorialComplete ? 1 : 0); }
	}
	
	/// <summary>
	/// Created in Initialize. LoadLevel sets cyclesComplete back to 0 on each load.
	/// </summary>
	public CycleStatTracker cycleStats = null;
	/// <summary>
	/// Interp thresholds on the falling guide. StartLevel sets them from the stage list, and Update
	/// moves each one forward by one guide length every time the tracker passes it.
	/// </summary>
	public double cycleLength { get; set; }
	public double cycleTracker {get; set;}
	public double volcanoExitLength {get; set;}
	public double volcanoEntranceLength {get; set;}

	public bool bInVolcano {get; set;}
	public bool turnOffTutorial {get; set;}

	/// <summary>
	/// InitVars fills three entries named Points, Distance and Cycles.
	/// </summary>
	public GameOverStatTracker[] gameOverStats = null;
	/// <summary>
	/// Deactivation schedule: each transform maps to a value of the run clock (time).
	/// CheckTransformDeactivateTimes disables transforms whose time has come, and disables all of
	/// them on a level load. The map is created on first access.
	/// </summary>
	protected float nextTransformDeactivateTime = 0f;
	protected Dictionary<Transform, float> _transformDeactivateTimes = null;
	public Dictionary<Transform, float> transformDeactivateTimes
	{
		get
		{
			if (null == _transformDeactivateTimes)
				_transformDeactivateTimes = new Dictionary<Transform, float>();
			return _transformDeactivateTimes;
		}
	}

	//Must be public for the build system to set these.
	public bool shouldBeHD = false;
	/// <summary>
	/// The inspector sets these, but outside the editor PreInitialize overrides them from the
	/// platform and screen size before any asset choice is made.
	/// </summary>
	public bool shouldBeLD = false;
	public bool shouldAvoidGameCenterBanners = false;

	/// <summary>
	/// Static events, so subscribers outlive any single scene.
	/// </summary>
	public static event Action onStartLevelEvent;
	public static event Action<bool, bool> onIsLoadingLevelSetEvent;
	public static event Action<FallingGuide, FallingGuide> onFallingGuideSetEvent;
	public static event Action<bool, bool> onIsInStartupSetEvent;
	public static event Action<bool, bool> onIsInMenuSetEvent;
	public static event Action<bool, bool> onIsInSettingsSetEvent;
	public static event Action<bool, bool> onIsInCreditsSetEvent;
	public static event Action<bool, bool> onIsInShopSetEvent;
	public static event Action<bool, bool> onIsInMissionsSetEvent;
	public static event Action<bool, bool> onIsApplicationQuittingSetEvent;
	public static event Action<bool, bool> onIsPausedSetEvent;
	public static event Action<bool, bool> onIsInReadyModeSetEvent;

	/// <summary>
	/// Resume work in OnApplicationPause runs only after a real pause has been seen, so an unpause
	/// that arrives without an earlier pause does nothing.
	/// </summary>
	private bool _appWasPaused = false;

	/// <summary>
	/// Polled by ChartBoostTryShowInterstitial to give up. LoadLevel clears it only on the first
	/// arrival at the menu from the default scene.
	/// </summary>
	private bool _shouldChartBoostStopTryingToShowInterstitial = false;
	/// <summary>
	/// categoriesLoaded puts the TotalPoints board at index 0 and the other board at index 1.
	/// Scores are reported only when the array has exactly two entries.
	/// </summary>
	public GameCenterLeaderboard[] gcLeaderBoards = null;

	//Must be public for the build system to set this.
	public bool loadMaterialModManager;
	/// <summary>
	/// Set once mods or definitions have been applied, so the quit and destroy handlers know to
	/// restore them in the editor.
	/// </summary>
	protected bool _wereMaterialModsApplied = false;
	public bool loadDefinitionManager = true;
	protected bool _wereDefinitionsChanged = false;

	/// <summary>
	/// Snapshot of the original atlas and font replacements, taken in the editor by
	/// ChangeAtlasDefinitions and put back by ResetAtlasDefinitions.
	/// </summary>
	private UIAtlas[] _initialAtlasPanels;
	private UIAtlas _initialAtlasLoading;
	private UIAtlas _initialAtlasInapp;
	private UIAtlas _initialAtlas;
	private UIFont _initialFontOptimus;
	private UIFont _initialFontReadable;
	private MaterialModManager _materialModManager = null;
	private DefinitionManager _definitionManager = null;

	/// <summary>
	/// Sprite material of whichever main atlas variant ChangeAtlasDefinitions last selected.
	/// </summary>
	private Material _hudAtlasMaterial;
	public Material hudAtlasMaterial
	{
		get { return _hudAtlasMaterial; }
	}

	/// <summary>
	/// State shared by the score and achievement reporting coroutines. The cancel flags are what
	/// the running loops poll to stop early.
	/// </summary>
	public bool isWaitingToStartReportingScoresAndAchievements { get; private set; }
	public bool cancelReportingScoresAndAchievements { get; private set; }
	public bool cancelReportingAchievements { get; private set; }
	public bool isReportingScoresAndAchievements { get; private set; }
	public float nextTimeToReportAllAchievements { get; private set; }
	public bool isReportingAchievements { get; private set; }

	private VersionChecker _versionChecker;

	/// <summary>
	/// Schedules one local notification for when the bonus meter should be full. Nothing is
	/// scheduled before InitVars, when the player turned the notification off, or when the meter is
	/// already at the cap.
	/// </summary>
	private void ScheduleLocalPushNotificationForRecovery()
	{
		if (!_recoveryIsReady)
			return;
		
		if (!FastPlayerPrefs.GetBool("bonusNotificationEnabled", true))
			return;
		
		if (recovery < _recoveryCapFloat)
		{
			// This is the number of points still missing, not seconds. Example: recovery 100 and
			// regen 50 leave 300 − 150 = 150 points.
			float timeToCapInSeconds = _recoveryCapFloat - (recovery + recoveryRegen);
			
			// Points are divided by the per-second rate (Mathf.Max with one argument returns that
			// value), 5 seconds are added, and the result is never less than 90 minutes. Example:
			// 150 / 0.03472 ≈ 4320, plus 5 is 4325, so 5400 seconds is used.
			int secondsUntilPush = Mathf.Max(60 * 90, 5 + (int)(timeToCapInSeconds / Mathf.Max(recoveryRegenPerSecond)));
			
			EtceteraTwoBinding.scheduleLocalNotification(
				secondsUntilPush,
				"Your Coin Bonus Bar is full. Each coin you grab is " + GetRecoveryMultiplePushText() + "!",
				"Grab 'em!",
				0, "vo_stan_excelsior", string.Empty);
		}
	}

	/// <summary>
	/// Schedules friend high-score reminders. It needs an authenticated Game Center player, a
	/// ScoreTracker, the notification setting turned on, and a friend list from the tracker.
	/// </summary>
	private void ScheduleLocalPushNotificationForScores()
	{
		if (!GameCenterBinding.isPlayerAuthenticated() || null == camComp.scoreTracker)
			return;
		
		if (!FastPlayerPrefs.GetBool("scoreNotificationEnabled", true))
			return;

		GameCenterScore userScore = camComp.scoreTracker.SelectFriendHighScoresForPush();
		List<GameCenterScore> friendScores = camComp.scoreTracker.friendNotificationScores;
		if (null == friendScores)
			return;

		// Only 1 to 3 friends are handled. The reminders fire after 1, 3 and 15 days, in list
		// order.
		if (0 < friendScores.Count && 3 >= friendScores.Count)
		{
			int timeToNotify = 0;
			for (int i = 0; i < friendScores.Count; i++)
			{
				if (0 == i)
				{
					timeToNotify = 60 * 60 * 24;
				}
				else
				{
					if (1 == i)
					{
						timeToNotify = 60 * 60 * 24 * 3;
					}
					else
					{
						timeToNotify = 60 * 60 * 24 * 15;
					}
				}
				
				// A larger rank number is a lower placing. With no user score, or when the user
				// ranks below the friend, the message dares the player to beat the friend.
				// Otherwise it reports the gap, for example 5000 − 4200 = "800" points behind.
				if ((null != userScore && userScore.rank > friendScores[i].rank) || null == userScore)
				{
					EtceteraTwoBinding.scheduleLocalNotification(
						timeToNotify,
						"Come back and try to beat " + friendScores[i].alias + "'s previous high score of " + friendScores[i].value.ToString("N0") + "!",
						"Beat 'em!",
						0, "vo_stan_excelsior", string.Empty);
				}
				else
				{
					EtceteraTwoBinding.scheduleLocalNotification(
						timeToNotify,
						friendScores[i].alias + " is only " + (userScore.value - friendScores[i].value).ToString("N0") + " points behind your high score!",
						"Beat 'em!",
						0, "vo_stan_excelsior", string.Empty);
				}
			}
		}
	}

	/// <summary>
	/// Reads the saved last-played second. When rolloverRecovery is true, it credits regen for the
	/// time away and logs how long the player was gone. The saved value is not moved to now here;
	/// Update does that every second afterwards.
	/// </summary>
	private void UpdateLastTimePlayedInSeconds(bool rolloverRecovery)
	{
		if (!_recoveryIsReady)
			return;

		// DateTime ticks are 100 ns, so dividing by 10,000,000 gives whole seconds.
		long newLastTimePlayedInSeconds = DateTime.UtcNow.Ticks / 10000000;

		string storedLastTimePlayed = FastPlayerPrefs.GetString("lastTimePlayedInSeconds", null);
		// With no saved value, the current second is used, so the gap below is zero. The property
		// setter saves the value straight back.
		lastTimePlayedInSeconds = string.IsNullOrEmpty(storedLastTimePlayed) ? newLastTimePlayedInSeconds : long.Parse(storedLastTimePlayed);

		if (rolloverRecovery)
		{
			// Only positive gaps are credited, so a clock set backwards adds nothing.
			double secondsSinceLastTimePlayed = newLastTimePlayedInSeconds - (double)lastTimePlayedInSeconds;
			if (secondsSinceLastTimePlayed > 0)
			{
				// The credit is capped at recoveryCap (300). Example: 3600 s × 0.03472 ≈ 125 is
				// added, while 100,000 s would give 3472 and is capped to 300. The regen setter
				// then clamps the total to the cap as well.
				double addRecoveryRegen = secondsSinceLastTimePlayed * recoveryRegenPerSecond;
				double cap = recoveryCap;
				recoveryRegen += (float)(addRecoveryRegen > cap ? cap : addRecoveryRegen);

				double secondsSinceLastTimePlayedAsMinutes = secondsSinceLastTimePlayed / 60d;
				
				Dictionary<string, string> paramDict = new Dictionary<string, string>();
				paramDict.Add("Seconds", secondsSinceLastTimePlayed.ToString("F0"));
				// Absences under 5 minutes are logged in one-minute buckets with the raw seconds.
				// Longer ones are logged with minutes, hours, days, weeks and years.
				if (1d > secondsSinceLastTimePlayedAsMinutes)
				{
					FlurryBinding.logEventWithParameters("Return to Play < 1min", paramDict, false);
				}
				else if (2d > secondsSinceLastTimePlayedAsMinutes)
				{
					FlurryBinding.logEventWithParameters("Return to Play < 2min", paramDict, false);
				}
				else if (3d > secondsSinceLastTimePlayedAsMinutes)
				{
					FlurryBinding.logEventWithParameters("Return to Play < 3min", paramDict, false);
				}
				else if (4d > secondsSinceLastTimePlayedAsMinutes)
				{
					FlurryBinding.logEventWithParameters("Return to Play < 4min", paramDict, false);
				}
				else if (5d > secondsSinceLastTimePlayedAsMinutes)
				{
					FlurryBinding.logEventWithParameters("Return to Play < 5min", paramDict, false);
				}
				else
				{
					double secondsSinceLastTimePlayedAsHours = secondsSinceLastTimePlayedAsMinutes / 60d;
					double secondsSinceLastTimePlayedAsDays = secondsSinceLastTimePlayedAsHours / 24d;
					double secondsSinceLastTimePlayedAsWeeks = secondsSinceLastTimePlayedAsDays / 7d;
					double secondsSinceLastTimePlayedAsYears = secondsSinceLastTimePlayedAsDays / 365d;

					paramDict.Clear();
					paramDict.Add("Minutes", secondsSinceLastTimePlayedAsMinutes.ToString("F0"));
					paramDict.Add("Hours", secondsSinceLastTimePlayedAsHours.ToString("F0"));
					paramDict.Add("Days", secondsSinceLastTimePlayedAsDays.ToString("F0"));
					paramDict.Add("Weeks", secondsSinceLastTimePlayedAsWeeks.ToString("F0"));
					paramDict.Add("Years", secondsSinceLastTimePlayedAsYears.ToString("F0"));
					FlurryBinding.logEventWithParameters("Return to Play", paramDict, false);

					// After 14 days or more away, the bonus-shown flag is cleared so that flag
					// reads as unset again.
					if (2d <= secondsSinceLastTimePlayedAsWeeks)
					{
						FastPlayerPrefs.SetInt("haveShownBonus", 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Passes the HD/LD choice to each non-null mod. A missing manager or an empty mod list does
	/// nothing.
	/// </summary>
	private void ApplyMaterialMods()
	{
		if (null == _materialModManager || null == _materialModManager.mods || 1 > _materialModManager.mods.Length)
			return;
		foreach (MaterialMod mod in _materialModManager.mods)
		{
			if (null != mod)
			{
				mod.ApplyMods(shouldBeHD, shouldBeLD);
			}
		}
	}

	/// <summary>
	/// Runs only in the editor. Changes to assets loaded from Resources persist in the editor after
	/// play stops, so the mods are undone there.
	/// </summary>
	private void ResetMaterialMods()
	{
		if (!Application.isEditor)
			return;
		if (null == _materialModManager || null == _materialModManager.mods || 1 > _materialModManager.mods.Length)
			return;
		foreach (MaterialMod mod in _materialModManager.mods)
		{
			if (null != mod)
			{
				mod.ResetMods();
			}
		}
	}

	/// <summary>
	/// Points each reference atlas and font at its HD, SD or LD variant, chosen by the resolution
	/// flags. It returns at once for LD devices or when no definition manager is loaded.
	/// </summary>
	public void ChangeAtlasDefinitions()
	{
		if (shouldBeLD)
			return;
		
		if (null == _definitionManager)
			return;

		// In the editor the current replacements are saved first, so ResetAtlasDefinitions can
		// restore the assets after play.
		if (Application.isEditor)
		{
			if (null != _definitionManager.referenceAtlasPanels && _definitionManager.referenceAtlasPanels.Length > 0)
			{
				// A new snapshot array is allocated only when there are panels. With an empty
				// panel list the earlier snapshot, or null, is kept.
				_initialAtlasPanels = new UIAtlas[_definitionManager.referenceAtlasPanels.Length];
			}
			
			if (null != _definitionManager.referenceAtlasPanels && null != _initialAtlasPanels)
			{
				for (int i = 0; i < _definitionManager.referenceAtlasPanels.Length; i++)
				{
					_initialAtlasPanels[i] = _definitionManager.referenceAtlasPanels[i].replacement;
				}
			}
			
			if (null != _definitionManager.referenceAtlasLoading)
			{
				_initialAtlasLoading = _definitionManager.referenceAtlasLoading.replacement;
			}
			
			if (null != _definitionManager.referenceAtlasInapp)
			{
				_initialAtlasInapp = _definitionManager.referenceAtlasInapp.replacement;
			}
			
			if (null != _definitionManager.referenceAtlas)
			{
				_initialAtlas = _definitionManager.referenceAtlas.replacement;
			}
			
			if (null != _definitionManager.referenceFontOptimus)
			{
				_initialFontOptimus = _definitionManager.referenceFontOptimus.replacement;
			}
			
			if (null != _definitionManager.referenceFontReadable)
			{
				_initialFontReadable = _definitionManager.referenceFontReadable.replacement;
			}
		}
		
		if (shouldBeHD)
		{
			if (null != _definitionManager.referenceAtlasPanels)
			{
				for (int i = 0; i < _definitionManager.referenceAtlasPanels.Length; i++)
				{
					// The HD, SD and LD panel arrays are read by the same index as
					// referenceAtlasPanels, so each must be at least as long. A slot is replaced
					// only when both its reference and its variant exist.
					if (null != _definitionManager.referenceAtlasPanels[i] && null != _definitionManager.hdAtlasPanels[i])
					{
						_definitionManager.referenceAtlasPanels[i].replacement = _definitionManager.hdAtlasPanels[i];
					}
				}
			}
			
			if (null != _definitionManager.referenceAtlasLoading && null != _definitionManager.hdAtlasLoading)
			{
				_definitionManager.referenceAtlasLoading.replacement = _definitionManager.hdAtlasLoading;
			}
			
			if (null != _definitionManager.referenceAtlasInapp && null != _definitionManager.hdAtlasInapp)
			{
				_definitionManager.referenceAtlasInapp.replacement = _definitionManager.hdAtlasInapp;
			}
			
			if (null != _definitionManager.referenceAtlas && null != _definitionManager.hdAtlas)
			{
				_definitionManager.referenceAtlas.replacement = _definitionManager.hdAtlas;
			}
			
			if (null != _definitionManager.referenceFontOptimus && null != _definitionManager.hdFontOptimus)
			{
				_definitionManager.referenceFontOptimus.replacement = _definitionManager.hdFontOptimus;
			}
			
			if (null != _definitionManager.referenceFontReadable && null != _definitionManager.hdFontReadable)
			{
				_definitionManager.referenceFontReadable.replacement = _definitionManager.hdFontReadable;
			}
		}
		else if (!shouldBeLD)
		{
			if (null != _definitionManager.referenceAtlasPanels)
			{
				for (int i = 0; i < _definitionManager.referenceAtlasPanels.Length; i++)
				{
					if (null != _definitionManager.referenceAtlasPanels[i] && null != _definitionManager.sdAtlasPanels[i])
					{
						_definitionManager.referenceAtlasPanels[i].replacement = _definitionManager.sdAtlasPanels[i];
					}
				}
			}
			
			if (null != _definitionManager.referenceAtlasLoading && null != _definitionManager.sdAtlasLoading)
			{
				_definitionManager.referenceAtlasLoading.replacement = _definitionManager.sdAtlasLoading;
			}
			
			if (null != _definitionManager.referenceAtlasInapp && null != _definitionManager.sdAtlasInapp)
			{
				_definitionManager.referenceAtlasInapp.replacement = _definitionManager.sdAtlasInapp;
			}
			
			if (null != _definitionManager.referenceAtlas && null != _definitionManager.sdAtlas)
			{
				_definitionManager.referenceAtlas.replacement = _definitionManager.sdAtlas;
			}
			
			if (null != _definitionManager.referenceFontOptimus && null != _definitionManager.sdFontOptimus)
			{
				_definitionManager.referenceFontOptimus.replacement = _definitionManager.sdFontOptimus;
			}
			
			if (null != _definitionManager.referenceFontReadable && null != _definitionManager.sdFontReadable)
			{
				_definitionManager.referenceFontReadable.replacement = _definitionManager.sdFontReadable;
			}
		}
		else
		{
			if (null != _definitionManager.referenceAtlasPanels)
			{
				for (int i = 0; i < _definitionManager.referenceAtlasPanels.Length; i++)
				{
					if (null != _definitionManager.referenceAtlasPanels[i] && null != _definitionManager.ldAtlasPanels[i])
					{
						_definitionManager.referenceAtlasPanels[i].replacement = _definitionManager.ldAtlasPanels[i];
					}
				}
			}
			
			if (null != _definitionManager.referenceAtlasLoading && null != _definitionManager.ldAtlasLoading)
			{
				_definitionManager.referenceAtlasLoading.replacement = _definitionManager.ldAtlasLoading;
			}
			
			if (null != _definitionManager.referenceAtlasInapp && null != _definitionManager.ldAtlasInapp)
			{
				_definitionManager.referenceAtlasInapp.replacement = _definitionManager.ldAtlasInapp;
			}
			
			if (null != _definitionManager.referenceAtlas && null != _definitionManager.ldAtlas)
			{
				_definitionManager.referenceAtlas.replacement = _definitionManager.ldAtlas;
			}
			
			if (null != _definitionManager.referenceFontOptimus && null != _definitionManager.ldFontOptimus)
			{
				_definitionManager.referenceFontOptimus.replacement = _definitionManager.ldFontOptimus;
			}
			
			if (null != _definitionManager.referenceFontReadable && null != _definitionManager.ldFontReadable)
			{
				_definitionManager.referenceFontReadable.replacement = _definitionManager.ldFontReadable;
			}
		}
		
		// Caches the material of whichever main atlas is now active, for code that draws HUD
		// sprites.
		if (null != _definitionManager.referenceAtlas && null != _definitionManager.referenceAtlas.replacement)
		{
			_hudAtlasMaterial = _definitionManager.referenceAtlas.replacement.spriteMaterial;
		}
	}

	/// <summary>
	/// Editor-only restore of the snapshot taken in ChangeAtlasDefinitions. A slot whose snapshot
	/// is null keeps its current replacement.
	/// </summary>
	public void ResetAtlasDefinitions()
	{
		if (!Application.isEditor)
			return;
		if (shouldBeLD || null == _definitionManager)
			return;

		if (null != _definitionManager.referenceAtlasPanels && null != _initialAtlasPanels)
		{
			for (int i = 0; i < _definitionManager.referenceAtlasPanels.Length; i++)
			{
				if (null != _definitionManager.referenceAtlasPanels[i] && null != _initialAtlasPanels[i])
				{
					_definitionManager.referenceAtlasPanels[i].replacement = _initialAtlasPanels[i];
				}
			}
		}
		
		if (null != _definitionManager.referenceAtlasLoading && null != _initialAtlasLoading)
		{
			_definitionManager.referenceAtlasLoading.replacement = _initialAtlasLoading;
		}
		
		if (null != _definitionManager.referenceAtlasInapp && null != _initialAtlasInapp)
		{
			_definitionManager.referenceAtlasInapp.replacement = _initialAtlasInapp;
		}
		
		if (null != _definitionManager.referenceAtlas && null != _initialAtlas)
		{
			_definitionManager.referenceAtlas.replacement = _initialAtlas;
		}
		
		if (null != _definitionManager.referenceFontOptimus && null != _initialFontOptimus)
		{
			_definitionManager.referenceFontOptimus.replacement = _initialFontOptimus;
		}
		
		if (null != _definitionManager.referenceFontReadable && null != _initialFontReadable)
		{
			_definitionManager.referenceFontReadable.replacement = _initialFontReadable;
		}
	}

	public VersionChecker versionChecker { get { return _versionChecker; } }

	/// <summary>
	/// After at least 5 completed cycles, with at most 5 continues (or no explosion scene), this
	/// counts one more unlock and stamps the current Time.time. Update clears the unlock state once
	/// that stamp is 300 seconds old.
	/// </summary>
	public void TryTimeForViperRoom()
	{
		if (null != cycleStats && 5 <= cycleStats.cyclesComplete)
		{
			if (null == splosionScene || 5 >= splosionScene.continueCount)
			{
				int viperRoomUnlockCount = 1 + FastPlayerPrefs.GetInt("viperRoomUnlockCount", 0);
				FastPlayerPrefs.SetInt("viperRoomUnlockCount", viperRoomUnlockCount);
				FastPlayerPrefs.Save();
				
				FastPlayerPrefs.SetFloat("timeForViperRoom", Time.time);
				Dictionary<string, string> paramDict = new Dictionary<string, string>();
				paramDict.Add("Count", viperRoomUnlockCount.ToString("F0"));
				FlurryBinding.logEventWithParameters("Prior Move Unlocked", paramDict, false);
			}
		}
	}

	/// <summary>
	/// Runs in this order: cancel pending notifications, save the last-played second without
	/// crediting regen, schedule fresh notifications, then save. The editor asset swaps are undone
	/// last.
	/// </summary>
	void OnApplicationQuit()
	{
		if (null == Instance)
			return;

		FlurryBinding.logEvent("App Quit", false);
		isApplicationQuitting = true;
		
		EtceteraTwoBinding.cancelAllLocalNotifications();
		
		UpdateLastTimePlayedInSeconds(false);
		
		ScheduleLocalPushNotificationForRecovery();
		
		ScheduleLocalPushNotificationForScores();
		
		// The viper room stamp is a Time.time value that restarts on the next launch, so it is
		// dropped rather than carried over.
		FastPlayerPrefs.DeleteKey("timeForViperRoom");
		FastPlayerPrefs.Save();

		if (_wereMaterialModsApplied)
			ResetMaterialMods();

		if (_wereDefinitionsChanged)
			ResetAtlasDefinitions();
	}

	/// <summary>
	/// Notifications are cleared on both pause and resume. A pause schedules new ones and a resume
	/// leaves none pending while the game runs.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (null == Instance)
			return;

		Debug.Log("[Railrider::OnApplicationPause] " + pause.ToString());
		
		EtceteraTwoBinding.cancelAllLocalNotifications();
		
		// Resume path: refresh the analytics segments, credit regen for the time away,
		// re-initialize ad plugins, and possibly re-authenticate Game Center.
		if (!pause)
		{
			if (_appWasPaused)
			{
				FlurryBinding.logEvent("App Resume", false);
				
				UpdatePurchaserType(true);
				UpdateAdWatcherType(true);

				if (null != charComp && null != charComp.unlockManager)
				{
					charComp.unlockManager.UpdateSuitPurchaserType(true);
					foreach (UnlockItem unlock in charComp.unlockManager.unlocks)
					{
						if (unlock.isUnlocked)
						{
							unlock.LogEventPlayerSegment();
						}
					}
				}

				UpdateLastTimePlayedInSeconds(true);
				
				InitPlugins();

				// Re-authentication needs Initialize done, Game Center available, no authenticated
				// player, a matching bundle id, network access, and a pause that was not caused by
				// an interstitial ad.
				if (_wasInitialized && GameCenterBinding.isGameCenterAvailable() && !isPlayerAuthenticatedViaGameCenter && !string.IsNullOrEmpty(bundleIdLower) && bundleIdLower.Contains("verticus") && NetworkReachability.NotReachable != Application.internetReachability && !_bPauseFromInterstitial)
				{
					GameCenterBinding.authenticateLocalPlayer();
				}
				
				// Cleared on every resume, so only the pause that directly follows showing the
				// interstitial is ignored.
				_bPauseFromInterstitial = false;
			}
		}
		else
		{
			FlurryBinding.logEvent("App Pause", false);
			
			_appWasPaused = true;
			UpdateLastTimePlayedInSeconds(false);
			
			ScheduleLocalPushNotificationForRecovery();
			
			ScheduleLocalPushNotificationForScores();
			
			_versionChecker.SaveLastVersion();

			// Scores and achievements are pushed straight away. ignoreNextTime bypasses the
			// 6-second throttle in ReportAllAchievements.
			if (null != gcLeaderBoards && 2 == gcLeaderBoards.Length)
			{
				GameCenterBinding.reportScore((long)distance, gcLeaderBoards[1].leaderboardId);
				GameCenterBinding.reportScore((long)charComp.score, gcLeaderBoards[0].leaderboardId);
			}
			
			StartCoroutine(ReportAllAchievements(false, true));
			
			// During live play the in-game pause menu is opened instead. In every other case prefs
			// are saved here.
			if (!isPaused && null != fallingGuide && null != charComp && charComp.alive && null != hudComp && !isInReadyMode)
			{
				hudComp.TappedPause(null);
			}
			else
			{
				FastPlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// The first Railrider to wake claims the singleton, which runs PreInitialize through the
	/// setter. Later instances leave Instance as it is.
	/// </summary>
	private void Awake()
	{
		print("railrider awake");
		if (null == Instance)
		{
			Instance = this;

			initAppPay();
		}
	}

	/// <summary>
	/// In the editor this only logs and returns.
	/// </summary>
	void initAdMogo()
	{
		print("initAdMogo");
		if (Application.isEditor)
			return;
	}

	/// <summary>
	/// Logs the request and returns at once in the editor. Elsewhere only the "full" mode logs an
	/// extra line.
	/// </summary>
	public void openAdMogo(string adMode, string location)
	{
		print("openAdMogo = " + adMode + "," + location);
		if (Application.isEditor)
			return;

		if (adMode == "full")
		{
			print("openAdMogo: showFullscreenAd");
		}
	}
	
	public void closeAdMogo()
	{
		print("closeAdMogo");
		if (Application.isEditor)
			return;
	}
	
	public void initAppPay()
	{
		print("initAppPay");
	}
	
	/// <summary>
	/// Closes the ad view before a payment starts.
	/// </summary>
	public void startIAppPayPayment()
	{
		print("startIAppPayPayment");
		closeAdMogo();
	}

	
	// 异步结果回调，需要传入一个 GameObject 进行结果返回
	public void OnIAppPayPaymentResult (string result)
	{
		// Forwards the raw result string to the shop. Unity's bool test on camComp and rrShop also
		// treats destroyed objects as absent.
		print ("paymentResult = " + result);
        if (camComp && camComp.rrShop)
        {
            camComp.rrShop.OnAndroidPaymentResult(result);
        }
	}

	/// <summary>
	/// Re-claims the singleton when Instance is null, for example after DestroyEVERYONE has cleared
	/// it. PreInitialize then runs for this object unless it already has.
	/// </summary>
	private void OnEnable()
	{
		if (null == Instance)
		{
			Instance = this;
		}
	}
	
	#endregion

	#region Public Variables

	/// <summary>
	/// Read from the Info.plist on iPhone and fixed on other platforms. The lowercase copy is used
	/// for the case-insensitive check before Game Center authentication.
	/// </summary>
	private string _bundleId;
	public string bundleId
	{
		get{
			return _bundleId;
		}
	}

	private string _bundleIdLower;
	public string bundleIdLower
	{
		get{
			return _bundleIdLower;
		}
	}

	private string _bundleVersion;
	public string bundleVersion
	{
		get{
			return _bundleVersion;
		}
	}

	/// <summary>
	/// Detected once in PreInitialize. The code shown here uses these only for analytics events.
	/// </summary>
	private bool _deviceIsJailBroken = false;
	public bool deviceIsJailBroken
	{
		get { return _deviceIsJailBroken; }
	}

	private bool _deviceIsCracked = false;
	public bool deviceIsCracked
	{
		get { return _deviceIsCracked; }
	}

	/// <summary>
	/// -1 means unset. PreInitialize then draws a random id from 0 to 999,999 and saves it.
	/// </summary>
	private int _playerID = -1;
	public int playerID
	{
		get { return _playerID; }
	}

	private bool _christmasPlayer = false;
	public bool christmasPlayer
	{
		get { return _christmasPlayer; }
	}
	//Component References
	public RailriderCamera camComp { get; set; }
	public RailriderHUD hudComp { get; set; }
	public RailriderModel modComp { get; set; }
	public RailriderMovement movComp { get; set; }
	public RailriderCharacter charComp { get; set; }
	public PrefabManager prefabManager { get; set; }
	public ObjectManager objectManager { get; set; }
	public GraphicManager graphicManager { get; set; }
	public SequenceManager sequenceManager { get; set; }
	public RailriderInput input { get; set; }
	public Streamer streamer { get; set; }
	public MapTracker mapTracker { get; set; }
	public SplosionScene splosionScene { get; set; }
	public InGameShop inGameShop { get; set; }
	public ReadyScreen_Background readyScreenBackground { get; set; }
	public DialogueController dialogueController { get; set; }
	public TapjoyHandler tapjoyHandler { get; set; }
	public AdColonyHandler adColonyHandler { get; set; }
	#endregion
	#region Public Methods
	/// <summary>
	/// Runs once per instance, on the first Instance assignment or from Initialize. It starts
	/// analytics and social plugins, works out bundle info and the resolution tier, subscribes
	/// plugin events, loads saved settings and applies atlas definitions.
	/// </summary>
	public void PreInitialize()
	{
		print("rr: PreInitialize");

		if (_wasPreInitialized)
			return;
		_isLoadingRailrider = true;
		_wasPreInitialized = true;

		// The analytics session starts before anything else logs an event.
		FlurryBinding.startSession("YOUR_FLURRY_API_KEY");
		FlurryBinding.setSessionReportsOnPauseEnabled(true);
		FlurryBinding.logEvent("App Start", false);
		
		// Clears reminders from the previous session so none fire while the app is open.
		EtceteraTwoBinding.cancelAllLocalNotifications();
		
		FacebookBinding.init("YOUR_FACEBOOK_APP_ID");
		// Polls for a Facebook login in the background; see CheckFacebookLogin.
		StartCoroutine(CheckFacebookLogin());
		TwitterBinding.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");

		// An optional scene object. Its absence is allowed and only skips its setup.
		tapjoyHandler = FindObjectOfType(typeof(TapjoyHandler)) as TapjoyHandler;
		if (null != tapjoyHandler)
		{
			tapjoyHandler.Initialize(shouldBeLD);
		}
		
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_bundleId = EtceteraTwoBinding.getInfoPlistValue("CFBundleIdentifier");
		}
		else
		{
			_bundleId = "com.garvivio.verticus";
		}
		
		_bundleIdLower = bundleId.ToLower();
		
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_bundleVersion = EtceteraTwoBinding.getInfoPlistValue("CFBundleVersion");
		}
		else
		{
			_bundleVersion = "1.0.1";
		}
		
		_versionChecker = new VersionChecker(_bundleVersion);
		
		// The first bundle version is recorded only once. If prefs show the cutscene was already
		// watched, the install is older than this record, so a fixed older version string is
		// stored instead of the current one.
		string firstBundleVersion = FastPlayerPrefs.GetString("firstBundleVersion", null);
		if (string.IsNullOrEmpty(firstBundleVersion))
		{
			bool hasWatchedCutscene = FastPlayerPrefs.GetBool("hasWatchedCutscene", false);
			if (hasWatchedCutscene)
			{
				firstBundleVersion = "1.0.2";
			}
			else
			{
				firstBundleVersion = bundleVersion;
			}
			FastPlayerPrefs.SetString("firstBundleVersion", firstBundleVersion);
			FastPlayerPrefs.Save();

			Dictionary<string, string> paramDict = new Dictionary<string, string>();
			paramDict.Add("Version", firstBundleVersion);
			FlurryBinding.logEventWithParameters("First Bundle Version", paramDict, false);
		}

		_playerID = FastPlayerPrefs.GetInt("PlayerID", -1);
		if (0 > _playerID)
		{
			// Random.Range with ints excludes the upper bound, so ids run from 0 to 999,999.
			_playerID = UnityEngine.Random.Range(0, 1000 * 1000);
			FastPlayerPrefs.SetInt("PlayerID", _playerID);
		}

		_christmasPlayer = versionChecker.IsChristmasPlayer();
		
		// Keeps this object alive across LoadLevel calls, which is what lets it drive every scene
		// change.
		DontDestroyOnLoad(gameObject);
		AverageDeltaTime.Instance.enabled = true;
		
		// Resolution tier, outside the editor only. Android is always LD. Either side above 1900
		// px gives HD, for example 2048×1536. Either side below 400 px gives LD, for example
		// 320×480. Anything else keeps the inspector values.
		if (!Application.isEditor)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				shouldBeLD = true;
			}
			else if (Screen.width > 1900 || Screen.height > 1900)
			{
				shouldBeHD = true;
			}
			else if (Screen.width < 400 || Screen.height < 400)
			{
				shouldBeLD = true;
			}
		}
		
		// LD builds skip Game Center banners and drop the definition manager, and
		// TryLoadDefinitionManager does not load it again while shouldBeLD is set.
		if (shouldBeLD)
		{
			shouldAvoidGameCenterBanners = true;
			_definitionManager = null;
		}
		
		print("Railrider active");
		
		Debug.Log("shouldBeHD: " + shouldBeHD.ToString() + " || shouldBeLD: " + shouldBeLD.ToString() + " || shouldAvoidGameCenterBanners: " + shouldAvoidGameCenterBanners.ToString());
		Application.targetFrameRate = 60;
		
		// Keeps the meter code idle until InitVars has loaded the meter.
		_recoveryIsReady = false;
		
		isInStartup = true;
		
		Input.multiTouchEnabled = true;
		
		// These static plugin events route platform callbacks into the handlers below. OnDestroy
		// unsubscribes them with -= lines.
		ChartBoostManager.didFailToLoadInterstitialEvent +=didFailToLoadInterstitialEvent;
		ChartBoostManager.didDismissInterstitialEvent +=didDismissInterstitialEvent;
		ChartBoostManager.didCloseInterstitialEvent +=didCloseInterstitialEvent;
		ChartBoostManager.didClickInterstitialEvent +=didClickInterstitialEvent;
		ChartBoostManager.didCacheInterstitialEvent +=didCacheInterstitialEvent;
		ChartBoostManager.didFailToLoadMoreAppsEvent +=didFailToLoadMoreAppsEvent;
		ChartBoostManager.didFinishMoreAppsEvent +=didFinishMoreAppsEvent;
		ChartBoostManager.didCacheMoreAppsEvent +=didCacheMoreAppsEvent;
		EtceteraManager.dismissingViewControllerEvent +=dismissingViewControllerEvent;
		EtceteraManager.imagePickerCancelled +=imagePickerCancelled;
		EtceteraManager.imagePickerChoseImage +=imagePickerChoseImage;
		EtceteraManager.alertButtonClicked +=alertButtonClicked;
		EtceteraManager.promptCancelled +=promptCancelled;
		EtceteraManager.singleFieldPromptTextEntered +=singleFieldPromptTextEntered;
		EtceteraManager.twoFieldPromptTextEntered +=twoFieldPromptTextEntered;
		EtceteraManager.remoteRegistrationSucceeded +=remoteRegistrationSucceeded;
		EtceteraManager.remoteRegistrationFailed +=remoteRegistrationFailed;
		EtceteraManager.urbanAirshipRegistrationSucceeded +=urbanAirshipRegistrationSucceeded;
		EtceteraManager.urbanAirshipRegistrationFailed +=urbanAirshipRegistrationFailed;
		EtceteraManager.remoteNotificationReceived +=remoteNotificationReceived;
		EtceteraManager.mailComposerFinished +=mailComposerFinished;
		EtceteraManager.smsComposerFinished +=smsComposerFinished;
		EtceteraTwoManager.screenMirroringDidStartEvent +=screenMirroringDidStartEvent;
		EtceteraTwoManager.screenMirroringDidStopEvent +=screenMirroringDidStopEvent;
		FacebookManager.loginSucceededEvent +=facebookLogin;
		FacebookManager.loginFailedEvent +=facebookLoginFailed;
		FacebookManager.loggedOutEvent +=facebookDidLogoutEvent;
		FacebookManager.accessTokenExtendedEvent +=facebookDidExtendTokenEvent;
		FacebookManager.sessionInvalidatedEvent +=facebookSessionInvalidatedEvent;
		FacebookManager.dialogCompletedEvent +=facebokDialogCompleted;
		FacebookManager.dialogCompletedWithUrlEvent +=facebookDialogCompletedWithUrl;
		FacebookManager.dialogDidNotCompleteEvent +=facebookDialogDidntComplete;
		FacebookManager.dialogFailedEvent +=facebookDialogFailed;
		FacebookManager.customRequestReceivedEvent +=facebookReceivedCustomRequest;
		FacebookManager.customRequestFailedEvent +=facebookCustomRequestFailed;
		FacebookManager.facebookComposerCompletedEvent +=facebookComposerCompletedEvent;
		FacebookManager.facebookReauthorizationWithReadPermissionsFailedEvent +=facebookReauthorizationWithReadPermissionsFailedEvent;
		FacebookManager.facebookReauthorizationWithReadPermissionsSucceededEvent +=facebookReauthorizationWithReadPermissionsSucceededEvent;
		FacebookManager.facebookReauthorizationWithPublishPermissionsFailedEvent +=facebookReauthorizationWithPublishPermissionsFailedEvent;
		FacebookManager.facebookReauthorizationWithPublishPermissionsSucceededEvent +=facebookReauthorizationWithPublishPermissionsSucceededEvent;
		FlurryManager.spaceDidDismissEvent += spaceDidDismissEvent;
		FlurryManager.spaceWillLeaveApplicationEvent += spaceWillLeaveApplicationEvent;
		FlurryManager.spaceDidRewardEvent += spaceDidRewardEvent;
		FlurryManager.spaceDidFailToRenderEvent += spaceDidFailToRenderEvent;
		FlurryManager.spaceDidReceiveAdEvent += spaceDidReceiveAdEvent;
		FlurryManager.spaceDidFailToReceiveAdEvent += spaceDidFailToReceiveAdEvent;
		GameCenterManager.loadPlayerDataFailed +=loadPlayerDataFailed;
		GameCenterManager.playerDataLoaded +=playerDataLoaded;
		GameCenterManager.playerAuthenticated +=playerAuthenticated;
		GameCenterManager.playerFailedToAuthenticate += playerFailedToAuthenticate;
		GameCenterManager.playerLoggedOut +=playerLoggedOut;
		GameCenterManager.profilePhotoLoaded +=profilePhotoLoaded;
		GameCenterManager.profilePhotoFailed +=profilePhotoFailed;
		GameCenterManager.loadCategoryTitlesFailed +=loadCategoryTitlesFailed;
		GameCenterManager.categoriesLoaded +=categoriesLoaded;
		GameCenterManager.reportScoreFailed +=reportScoreFailed;
		GameCenterManager.reportScoreFinished +=reportScoreFinished;
		GameCenterManager.retrieveScoresFailed +=retrieveScoresFailed;
		GameCenterManager.scoresLoaded +=scoresLoaded;
		GameCenterManager.retrieveScoresForPlayerIdFailed +=retrieveScoresForPlayerIdFailed;
		GameCenterManager.scoresForPlayerIdLoaded +=scoresForPlayerIdLoaded;
		GameCenterManager.reportAchievementFailed +=reportAchievementFailed;
		GameCenterManager.reportAchievementFinished +=reportAchievementFinished;
		GameCenterManager.loadAchievementsFailed +=loadAchievementsFailed;
		GameCenterManager.achievementsLoaded +=achievementsLoaded;
		GameCenterManager.resetAchievementsFailed +=resetAchievementsFailed;
		GameCenterManager.resetAchievementsFinished +=resetAchievementsFinished;
		GameCenterManager.retrieveAchievementMetadataFailed +=retrieveAchievementMetadataFailed;
		GameCenterManager.achievementMetadataLoaded +=achievementMetadataLoaded;
		GameCenterManager.localPlayerDidSelectChallengeEvent +=localPlayerDidSelectChallengeEvent;
		GameCenterManager.localPlayerDidCompleteChallengeEvent +=localPlayerDidCompleteChallengeEvent;
		GameCenterManager.remotePlayerDidCompleteChallengeEvent +=remotePlayerDidCompleteChallengeEvent;
		iCloudManager.keyValueStoreDidChangeEvent +=keyValueStoreDidChangeEvent;
		iCloudManager.entitlementsMissingEvent +=entitlementsMissingEvent;
		iCloudManager.documentStoreUpdatedEvent +=documentStoreUpdatedEvent;
		StoreKitManager.productPurchaseAwaitingConfirmationEvent +=productPurchaseAwaitingConfirmationEvent;
		StoreKitManager.purchaseSuccessfulEvent +=purchaseSuccessful;
		StoreKitManager.purchaseCancelledEvent +=purchaseCancelled;
		StoreKitManager.purchaseFailedEvent +=purchaseFailed;
		StoreKitManager.receiptValidationFailedEvent +=receiptValidationFailed;
		StoreKitManager.receiptValidationRawResponseReceivedEvent +=receiptValidationRawResponseReceived;
		StoreKitManager.receiptValidationSuccessfulEvent +=receiptValidationSuccessful;
		StoreKitManager.productListReceivedEvent +=productListReceived;
		StoreKitManager.productListRequestFailedEvent +=productListRequestFailed;
		StoreKitManager.restoreTransactionsFailedEvent +=restoreTransactionsFailed;
		StoreKitManager.restoreTransactionsFinishedEvent +=restoreTransactionsFinished;
		StoreKitManager.paymentQueueUpdatedDownloadsEvent +=paymentQueueUpdatedDownloadsEvent;
		TwitterManager.loginSucceededEvent +=loginSucceeded;
		TwitterManager.loginFailedEvent +=loginFailed;
		TwitterManager.postSucceededEvent +=postSucceeded;
		TwitterManager.postFailedEvent +=postFailed;
		TwitterManager.homeTimelineReceivedEvent +=homeTimelineReceived;
		TwitterManager.homeTimelineFailedEvent +=homeTimelineFailed;
		TwitterManager.requestDidFinishEvent +=requestDidFinishEvent;
		TwitterManager.requestDidFailEvent +=requestDidFailEvent;
		TwitterManager.tweetSheetCompletedEvent +=tweetSheetCompletedEvent;

		// forceLog makes both segment events log on every startup, even when unchanged.
		UpdatePurchaserType(true);
		UpdateAdWatcherType(true);
		
		// Seeds each key once so Update can overwrite its value in place before logging.
		coinRateCyclonicResetEventDict.Add("Coin", "Init");
		powerOrbRateCyclonicResetEventDict.Add("Power Orb", "Init");
		
		EtceteraTwoBinding.startListeningForExternalScreens(15);
		
		if (EtceteraTwoBinding.isJailBroken())
		{
			_deviceIsJailBroken = true;
			FlurryBinding.logEvent("Start Session - Jail Broken", false);
		}
		else
		{
			FlurryBinding.logEvent("Start Session - Not Jail Broken", false);
		}
		
		if (EtceteraTwoBinding.isCracked())
		{
			_deviceIsCracked = true;
			FlurryBinding.logEvent("Start Session - Cracked", false);
		}
		else
		{
			FlurryBinding.logEvent("Start Session - Not Cracked", false);
		}

		if (deviceIsJailBroken || deviceIsCracked)
		{
			Dictionary<string, string> paramDict = new Dictionary<string, string>();
			if (deviceIsJailBroken && deviceIsCracked)
			{
				paramDict.Add("Type", "Both");
			}
			else if (deviceIsJailBroken)
			{
				paramDict.Add("Type", "Jail Broken");
			}
			else
			{
				paramDict.Add("Type", "Cracked");
			}
			
			FlurryBinding.logEventWithParameters("Start Session - Jail Broken or Cracked", paramDict, false);
		}
		else
		{
			FlurryBinding.logEvent("Start Session - Not Jail Broken or Cracked", false);
		}
		
		FlurryBinding.logEvent("Load Default Scene", false);
		
		// Loading through the property setters writes each value straight back to prefs. The
		// first-time flag defaults to true when it was never saved.
		_firstTimePlayed = FastPlayerPrefs.GetInt("firstTimePlayed", 1) == 1 ? true : false;
		LocalHighDistance = FastPlayerPrefs.GetFloat("LocalHighDistance", 0.0f);
		hasWatchedCutscene = FastPlayerPrefs.GetInt("hasWatchedCutscene", 0) != 0 ? true : false;
		runCount = FastPlayerPrefs.GetInt("runCount", 0);
		
		musicVolume = FastPlayerPrefs.GetFloat("musicVolume", 85f);
		sfxVolume = FastPlayerPrefs.GetFloat("sfxVolume", 100f);
		voVolume = FastPlayerPrefs.GetFloat("voVolume", 100f);
		musicMute = FastPlayerPrefs.GetInt("musicMute", 0) == 1 ? true : false;
		sfxMute = FastPlayerPrefs.GetInt("sfxMute", 0) == 1 ? true : false;
		voMute = FastPlayerPrefs.GetInt("voMute", 0) == 1 ? true : false;
		leftRightControls = FastPlayerPrefs.GetInt("leftRightControls", 0);

		// A missing key sets turnOffTutorial, which InitVars turns into a saved "complete". The
		// backing field is set to true here without saving, so the shop tutorial starts out marked
		// complete.
		if (!FastPlayerPrefs.HasKey("shopTutorialComplete"))
			turnOffTutorial = true;
		_shopTutorialComplete = true;
		
		// Loads the definition manager, if needed, and applies the atlas variant in one step.
		TryLoadDefinitionManager(true);
		
		_isLoadingRailrider = false;
	}
	
	/// <summary>
	/// Polls every 0.111 to 0.333 seconds. Before Initialize it waits without limit. After
	/// Initialize it gives up after 101 polls, roughly 11 to 34 seconds. Once logged in, it asks
	/// the Graph API for "me" and stores the returned id.
	/// </summary>
	private IEnumerator CheckFacebookLogin()
	{
		int countWhileInitialized = 0;
		while (!isFacebookLoggedIn)
		{
			if (_wasInitialized)
			{
				countWhileInitialized++;
				if (100 < countWhileInitialized)
				{
					yield break;
				}
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.111f, 0.333f));
		}

		FlurryBinding.logEvent("Start Session - Facebook Logged In", false);
		Facebook.instance.graphRequest("me", Prime31.HTTPVerb.GET, (string error, object obj) => {
			if (null != error)
			{
				Debug.Log("[Railrider::CheckFacebookOnInitialize] error");
				return;
			}
			if (null == obj)
			{
				Debug.Log("[Railrider::CheckFacebookOnInitialize] null obj");
				return;
			}

			// The reply is expected to be a Hashtable with an "id" entry.
			Hashtable hash = obj as Hashtable;
			_facebookUserId = hash["id"].ToString();
			Debug.Log("[Railrider::CheckFacebookOnInitialize] Facebook graphRequest, me id: " + facebookUserId);
		});
	}

	/// <summary>
	/// No-op once mods were applied. It loads the manager prefab from Resources only when the
	/// inspector flag allows it. alsoChange marks the mods applied and applies them.
	/// </summary>
	public void TryLoadMaterialModManager(bool alsoChange)
	{
		if (_wereMaterialModsApplied)
			return;

		if (loadMaterialModManager)
		{
			if (null == _materialModManager)
			{
				GameObject go = Resources.Load("prefabs/MaterialModManager") as GameObject;
				if (null != go)
				{
					_materialModManager = go.GetComponent<MaterialModManager>();
				}
			}

			if (alsoChange)
			{
				_wereMaterialModsApplied = true;
				ApplyMaterialMods();
			}
		}
	}

	/// <summary>
	/// Loads the manager at most once, never for LD. alsoChange marks the definitions changed, even
	/// when no manager was found, so later calls return early.
	/// </summary>
	public void TryLoadDefinitionManager(bool alsoChange)
	{
		if (_wereDefinitionsChanged)
			return;

		if (loadDefinitionManager && !shouldBeLD && null == _definitionManager)
		{
			GameObject go = Resources.Load("prefabs/DefinitionManager") as GameObject;
			if (null != go)
			{
				_definitionManager = go.GetComponent<DefinitionManager>();
			}
		}

		if (alsoChange)
		{
			_wereDefinitionsChanged = true;
			ChangeAtlasDefinitions();
		}
	}

	/// <summary>
	/// Runs PreInitialize first if needed and stops if that did not complete. It then loads the
	/// meter and run state and decides which scene to open first.
	/// </summary>
	public void Initialize()
	{
		if (_wasInitialized)
			return;
		if (!_wasPreInitialized)
		{
			PreInitialize();
			if (!_wasPreInitialized)
				return;
		}
		
		_isLoadingRailrider = true;
		_wasInitialized = true;
		
		// InitVars reads charComp and camComp, so those components must already be registered.
		InitVars();
		ResetVars();
		
		InitPlugins();

		RailriderLevelProperties rrlp = null;
		GameObject go = GameObject.FindWithTag("RailriderLevelProperties");
		if (null != go)
		{
			rrlp = go.GetComponent<RailriderLevelProperties>();
		}

		// A scene carrying level properties chooses the next level itself and is consumed. Its
		// main camera is disabled so it does not render while the load is pending.
		if (null != rrlp)
		{
			if ((bool)Camera.main)
			{
				Camera.main.enabled = false;
			}
			levelToLoad = rrlp.nextLevel;
			Destroy(rrlp.gameObject);
		}
		else
		{
			levelToLoad = "menu_scene";
		}

		// The load is deferred by 10 frames. Update starts it once no manager reports it is still
		// loading.
		frameToLoadEmptyLevel = Time.frameCount + 10;
		cycleStats = new CycleStatTracker();

		_isLoadingRailrider = false;
	}

	/// <summary>
	/// Does nothing before Initialize or without network access, so a resume after reconnecting
	/// tries again.
	/// </summary>
	private void InitPlugins()
	{
		if (!_wasInitialized)
			return;
		
		if (NetworkReachability.NotReachable == Application.internetReachability)
			return;
		
		ChartBoostBinding.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
		if (!shouldBeLD)
			ChartBoostBinding.cacheMoreApps();
	}
	
	/// <summary>
	/// The order matters. The unlock-driven rates need charComp.unlockManager, the offline credit
	/// needs the rate, and the rollover needs the credited regen.
	/// </summary>
	public void InitVars()
	{
		print("rr: InitVars");
		_recoveryIsReady = true;
		
		_maxRecoveryBarCount = Mathf.RoundToInt(_recoveryCapFloat / (float)recoveryRollover);
		// The saved value is rounded to a whole number, for example 149.6 becomes 150.
		recovery = Mathf.RoundToInt(FastPlayerPrefs.GetFloat("recovery", 100.0f));
		recoveryRegen = FastPlayerPrefs.GetFloat("recoveryRegen", 50.0f);
		UpdateRecoveryRegenPerSecond();
		UpdateRecoveryMultiple();
		UpdateRecoveryStage();
		
		UpdateLastTimePlayedInSeconds(true);
		
		// Turns credited regen into bars. Example: saved regen 50 plus 125 offline gives 175,
		// which adds 100 to recovery and leaves 75 while fewer than 3 bars are full.
		PerformRecoveryRollover();
		
		_recoveryWasInitialized = true;
		
		gameOverStats = new GameOverStatTracker[3];
		for (int i = 0; i < 3; i++)
		{
			gameOverStats[i] = new GameOverStatTracker();
		}
		gameOverStats[0].statName = "Points";
		gameOverStats[1].statName = "Distance";
		gameOverStats[2].statName = "Cycles";
		
		// When the tutorial key was missing at startup, the completed state is saved now. The shop
		// then skips its tutorial.
		if (turnOffTutorial)
			shopTutorialComplete = true;
		if (shopTutorialComplete)
			camComp.GetComponent<RailriderShop>().shopTutorialStage = RailriderShop.SHOP_TUTORIAL_STAGES.PASSED;
	}
	
	public void ResetVars()
	{
		ResetVars(0, Vector3.zero, Quaternion.identity);
	}
	
	/// <summary>
	/// Clears per-run counters and places the character at the given spline position. distance goes
	/// through its setter, which ends at 0 whatever path it takes.
	/// </summary>
	public void ResetVars(double initialInterp, Vector3 initialPos, Quaternion initialRot)
	{
		print("rr: ResetVars");
		_time = 0f;
		wasLocalHighDistanceBroken = false;
		nextTransformDeactivateTime = 0f;
		distance = 0;
		distanceFactor = 0;
		baseTimeScale = 1f;
		
		if (null != charComp)
		{
			charComp.InitInterp(initialInterp, initialPos, initialRot);
		}
		else
		{
			Debug.LogWarning("null charComp!");
		}
	}

	/// <summary>
	/// The stage comes from the RECOVERY_REGEN unlock, with negatives treated as 0. The inspector
	/// array wins when it covers the stage. Otherwise the switch is used. Example: stage 2 with an
	/// empty array gives 0.04167, and stage 7 hits default and gives 0.03472.
	/// </summary>
	public void UpdateRecoveryRegenPerSecond()
	{
		int upgradeStage = Mathf.Max(0, (charComp.unlockManager.unlocks[(int)(UNLOCKS.RECOVERY_REGEN)] as MultiStageUnlock).currentStage);
		
		if (upgradeStage < recoveryRegenPerSecondArray.Length)
		{
			recoveryRegenPerSecond = recoveryRegenPerSecondArray[upgradeStage];
		}
		else
		{
			switch (upgradeStage)
			{
			case 0:
			default: recoveryRegenPerSecond = 0.03472f; break;
			case 1: recoveryRegenPerSecond = 0.037878f; break;
			case 2: recoveryRegenPerSecond = 0.04167f; break;
			case 3: recoveryRegenPerSecond = 0.04629f; break;
			case 4: recoveryRegenPerSecond = 0.05208f; break;
			case 5: recoveryRegenPerSecond = 0.05952f; break;
			}
		}
	}
	
	/// <summary>
	/// Only multiples 2 to 5 have a word. Anything else reads "multiplied".
	/// </summary>
	public string GetRecoveryMultiplePushText()
	{
		switch (recoveryMultiple)
		{
			case 2: return "doubled";
			case 3: return "tripled";
			case 4: return "quadrupled";
			case 5: return "quintupled";
			default: return "multiplied";
		}
	}
	
	/// <summary>
	/// Same stage lookup as the regen rate. The fallback interval is 1 second at every stage.
	/// </summary>
	public float GetRecoveryRemovalInterval()
	{
		int upgradeStage = Mathf.Max(0, (charComp.unlockManager.unlocks[(int)(UNLOCKS.RECOVERY_REGEN)] as MultiStageUnlock).currentStage);
		
		if (upgradeStage < recoveryRemovalIntervalArray.Length)
		{
			return recoveryRemovalIntervalArray[upgradeStage];
		}
		else
		{
			switch (upgradeStage)
			{
			case 0:
			default: return 1f;
			case 1: return 1f;
			case 2: return 1f;
			case 3: return 1f;
			case 4: return 1f;
			case 5: return 1f;
			}
		}
	}
	
	/// <summary>
	/// Fallback drain per interval goes from 5 at stage 0 down to 2.5 at stage 5. Example: stage 3
	/// drains 3.5 points per second.
	/// </summary>
	public float GetRecoveryRemovalAmount()
	{
		int upgradeStage = Mathf.Max(0, (charComp.unlockManager.unlocks[(int)(UNLOCKS.RECOVERY_REGEN)] as MultiStageUnlock).currentStage);
		
		if (upgradeStage < recoveryRemovalAmountArray.Length)
		{
			return recoveryRemovalAmountArray[upgradeStage];
		}
		else
		{
			switch (upgradeStage)
			{
			case 0:
			default: return 5f;
			case 1: return 4.5f;
			case 2: return 4f;
			case 3: return 3.5f;
			case 4: return 3f;
			case 5: return 2.5f;
			}
		}
	}
	
	public void UpdateRecoveryMultiple()
	{
		// The setter floors this at 2, so the bonus is always doubling here.
		recoveryMultiple = 2;
	}
	
	public void UpdateRecoveryStage()
	{
		// The setter clamps the unlock stage to the range 0 to 4.
		recoveryStage = (charComp.unlockManager.unlocks[(int)(UNLOCKS.RECOVERY_AQUISITION)] as MultiStageUnlock).currentStage;
	}
	
	public float GetCurrentRecoveryPercentage()
	{
		// Example: 150 out of a cap of 300 returns 0.5.
		return (float)recovery / (float)_recoveryCapFloat;
	}
	
	public void InstantRecovery()
	{
		// Fills the meter to the cap. The setter saves it and shows 3 bars.
		recovery = _recoveryCapFloat;
	}
	
	private void didFailToLoadInterstitialEvent( string location )
	{}
	private void didDismissInterstitialEvent( string location )
	{}
	private void didCloseInterstitialEvent( string location )
	{}
	private void didClickInterstitialEvent( string location )
	{}
	private void didCacheInterstitialEvent( string location )
	{}
	private void didFailToLoadMoreAppsEvent()
	{ StartCoroutine(displayMessage("Failed to load more apps", 3f)); }
	private void didFinishMoreAppsEvent( string param )
	{}
	private void didCacheMoreAppsEvent()
	{}
	private void dismissingViewControllerEvent()
	{}
	private void imagePickerCancelled()
	{}
	private void imagePickerChoseImage( string imagePath )
	{ }
	
	/// <summary>
	/// Interprets the clicked label for whichever alert is open. The match ignores case. If no
	/// label matches, the analytics event is logged without a Selection entry.
	/// </summary>
	private void alertButtonClicked( string text )
	{
		switch (_alertScreenType)
		{
		case AlertScreenType.ConnectWithFacebook:
			Dictionary<string, string> flurryParamDict = new Dictionary<string, string>();
			string[] buttons = facebookConnectButtons;
			if (null != buttons && 0 < buttons.Length)
			{
				for(int i = 0; i < buttons.Length; i++)
				{
					if (0 == string.Compare(text, buttons[i], true))
					{
						switch (i)
						{
							case 0: FacebookBinding.login(); flurryParamDict.Add("Selection", "Yes"); break;
							// "No" disables future prompts and saves at once.
							// ReallowAskToConnectWithFacebook turns them back on.
							case 1: FastPlayerPrefs.SetBool("shouldAskToConnectWithFacebook", false); FastPlayerPrefs.Save(); flurryParamDict.Add("Selection", "No"); break;
							case 2: flurryParamDict.Add("Selection", "Remind"); break;
							default: flurryParamDict.Add("Selection", "Invalid"); break;
						}
					}
				}
			}
			else
			{
				flurryParamDict.Add("Selection", "Invalid");
			}
			FlurryBinding.logEventWithParameters("Connect with Facebook Selection", flurryParamDict, false);
			break;
		}

		// Always clears the alert state and restores game speed, which AskToConnectWithFacebook
		// froze through baseTimeScale.
		_alertScreenType = AlertScreenType.Invalid;
		baseTimeScale = 1f;
	}
	
	private void promptCancelled()
	{}
	private void singleFieldPromptTextEntered( string text )
	{}
	private void twoFieldPromptTextEntered( string textOne, string textTwo )
	{}
	private void remoteRegistrationSucceeded( string deviceToken )
	{}
	private void remoteRegistrationFailed( string error )
	{}
	private void urbanAirshipRegistrationSucceeded()
	{}
	private void urbanAirshipRegistrationFailed( string error )
	{}
	private void remoteNotificationReceived( Hashtable notification )
	{}
	private void mailComposerFinished( string result )
	{}
	private void smsComposerFinished( string result )
	{}
	
	public void screenMirroringDidStartEvent()
	{
	}
	
	public void screenMirroringDidStopEvent()
	{
	}
	
	private void facebookLogin()
	{
		if (camComp)
		{
			camComp.BrightenFacebookButton();
		}
	}
	
	/// <summary>
	/// After a failed login the button is still shown bright when the native composer can post
	/// without a login.
	/// </summary>
	private void facebookLoginFailed( string error )
	{
		if (null != camComp)
		{
			if (!FacebookBinding.canUserUseFacebookComposer())
			{
				camComp.DarkenFacebookButton();
			}
			else
			{
				camComp.BrightenFacebookButton();
			}
		}
	}
	
	private void facebookDidLogoutEvent()
	{
		if (null != camComp)
		{
			if (!FacebookBinding.canUserUseFacebookComposer())
			{
				camComp.DarkenFacebookButton();
			}
			else
			{
				camComp.BrightenFacebookButton();
			}
		}
	}
	
	private void facebookDidExtendTokenEvent( DateTime newExpiry )
	{
	}
	
	private void facebookSessionInvalidatedEvent()
	{
	}
	
	private void facebokDialogCompleted()
	{
	}
	
	private void facebookDialogCompletedWithUrl( string url )
	{
	}
	
	private void facebookDialogDidntComplete()
	{
	}
	
	private void facebookDialogFailed( string error )
	{
	}
	
	private void facebookReceivedCustomRequest( object obj )
	{
	}
	
	private void facebookCustomRequestFailed( string error )
	{
	}
	
	private void facebookComposerCompletedEvent(bool didSucceed)
	{
	}
	
	private void facebookReauthorizationWithReadPermissionsFailedEvent(string error)
	{
	}
	
	private void facebookReauthorizationWithReadPermissionsSucceededEvent()
	{
	}
	
	/// <summary>
	/// A failed publish reauthorization starts a fresh login.
	/// </summary>
	private void facebookReauthorizationWithPublishPermissionsFailedEvent(string error)
	{
		FacebookBinding.login();
	}
	
	private void facebookReauthorizationWithPublishPermissionsSucceededEvent()
	{
	}
	
	private void spaceDidDismissEvent(string space)
	{
		Debug.Log("spaceDidDismissEvent: " + space);
	}
	
	private void spaceWillLeaveApplicationEvent(string space)
	{
		Debug.Log("spaceWillLeaveApplicationEvent: " + space);
	}
	
	private void spaceDidRewardEvent(Hashtable userCookies)
	{
		Debug.Log("spaceDidRewardEvent: " + userCookies.Count);
	}
	
	private void spaceDidFailToRenderEvent(string space)
	{
		Debug.Log("spaceDidFailToRenderEvent: " + space);
	}
	
	private void spaceDidReceiveAdEvent(string space)
	{
		Debug.Log("spaceDidReceiveAdEvent: " + space);
	}
	
	private void spaceDidFailToReceiveAdEvent(string space)
	{
		Debug.Log("spaceDidFailToReceiveAdEvent: " + space);
	}

	/// <summary>
	/// Marks the player authenticated, loads leaderboard titles (answered in categoriesLoaded), and
	/// enables Game Center UI.
	/// </summary>
	private void playerAuthenticated()
	{
		Debug.Log("playerAuthenticated");
		_isPlayerAuthenticatedViaGameCenter = true;
		
		if (!shouldAvoidGameCenterBanners)
			GameCenterBinding.showCompletionBannerForAchievements();
		
		GameCenterBinding.loadLeaderboardTitles();

		if (camComp)
		{
			camComp.EnableGameCenterItems();
		}

		// StartCoroutine runs the coroutine up to its first yield before returning, so its opening
		// checks see the flag as it was. Setting the flag right after makes its wait loop exit on
		// the next pass. Only the first authentication result tries this.
		if (!_bHasTriedShowInterstitial)
			StartCoroutine(ChartBoostTryShowInterstitial());
		_shouldChartBoostStopTryingToShowInterstitial = true;

	}
	
	private void playerFailedToAuthenticate(string error)
	{
		Debug.Log("playerFailedToAuthenticate: " + error);

		if (!_bHasTriedShowInterstitial)
			StartCoroutine(ChartBoostTryShowInterstitial());

		_shouldChartBoostStopTryingToShowInterstitial = true;
	}
	
	private void playerLoggedOut()
	{}
	private void playerDataLoaded( List<GameCenterPlayer> players )
	{}
	private void loadPlayerDataFailed( string error )
	{}
	private void profilePhotoLoaded( string path )
	{}
	private void profilePhotoFailed( string error )
	{}
	
	/// <summary>
	/// Allocates two slots. Ids containing "TotalPoints" go to slot 0 and every other id goes to
	/// slot 1, where the last one wins.
	/// </summary>
	private void categoriesLoaded( List<GameCenterLeaderboard> leaderboards )
	{
		gcLeaderBoards = new GameCenterLeaderboard[2];
		for (int i = 0; i < leaderboards.Count; i++)
		{
			if (leaderboards[i].leaderboardId.Contains("TotalPoints"))
			{
				gcLeaderBoards[0] = leaderboards[i];
			}
			else
			{
				gcLeaderBoards[1] = leaderboards[i];
			}
		}

		// Creates the score tracker lazily. The score handlers below do the same before using
		// ScoreTracker.instance.
		if (camComp && camComp.scoreTracker == null)
		{
			camComp.scoreTracker = new ScoreTracker();
		}
	}
	private void loadCategoryTitlesFailed( string error )
	{}

	private void scoresLoaded( List<GameCenterScore> scores )
	{
		if (camComp && camComp.scoreTracker == null)
		{
			camComp.scoreTracker = new ScoreTracker();
		}

		if (null != ScoreTracker.instance)
			ScoreTracker.instance.FillLeaderboard(scores);
	}
	
	/// <summary>
	/// After a failed fetch, moves on to the tracker's next score request.
	/// </summary>
	private void retrieveScoresFailed( string error )
	{
		if (camComp && camComp.scoreTracker == null)
		{
			camComp.scoreTracker = new ScoreTracker();
		}

		if (null != ScoreTracker.instance)
			ScoreTracker.instance.TryRequestNextGameCenterScores();
	}

	private void retrieveScoresForPlayerIdFailed( string error )
	{
		if (camComp && camComp.scoreTracker == null)
		{
			camComp.scoreTracker = new ScoreTracker();
		}

		if (null != ScoreTracker.instance)
			ScoreTracker.instance.TryRequestNextGameCenterScores();
	}
	
	private void scoresForPlayerIdLoaded( List<GameCenterScore> scores )
	{
		Debug.Log("scoresForPlayerIdLoaded");
		foreach (var s in scores)
		{
			Debug.Log(s);
		}

		if (camComp && camComp.scoreTracker == null)
		{
			camComp.scoreTracker = new ScoreTracker();
		}

		if (null != ScoreTracker.instance)
			ScoreTracker.instance.FillPlayerScores(scores);
	}
	
	private void reportScoreFinished( string category )
	{
		Debug.Log("reportScoreFinished for category: " + category);
	}
	
	private void reportScoreFailed( string error )
	{
		Debug.Log("reportScoreFailed: " + error);
	}
	
	private void achievementMetadataLoaded( List<GameCenterAchievementMetadata> achievementMetadata )
	{
	}
	
	private void retrieveAchievementMetadataFailed( string error )
	{}
	private void resetAchievementsFinished()
	{}
	private void resetAchievementsFailed( string error )
	{}
	
	private void achievementsLoaded( List<GameCenterAchievement> achievements )
	{}
	private void loadAchievementsFailed( string error )
	{}
	
	private void reportAchievementFinished( string identifier )
	{
	}
	
	private void reportAchievementFailed( string error )
	{
	}
	
	public void localPlayerDidSelectChallengeEvent( GameCenterChallenge challenge )
	{}
	public void localPlayerDidCompleteChallengeEvent( GameCenterChallenge challenge )
	{}
	public void remotePlayerDidCompleteChallengeEvent( GameCenterChallenge challenge )
	{}

	private void keyValueStoreDidChangeEvent( ArrayList keys )
	{}
	
	private void entitlementsMissingEvent()
	{}
	
	private void documentStoreUpdatedEvent( List<iCloudManager.iCloudDocument> files )
	{}

	/// <summary>
	/// An empty list still goes through to the shop after the message is shown. In both cases the
	/// spinner is hidden and the shop prompt flag is cleared.
	/// </summary>
	private void productListReceived(List<StoreKitProduct> productList)
	{
		if (productList.Count <= 0)
			StartCoroutine(displayMessage("No connection to store...", 3f));

		foreach (StoreKitProduct product in productList)
		{
			Debug.Log(product.ToString() + "\n");
		}

		if (camComp)
		{
			camComp.FillProductsInShop(productList);
		}

		EtceteraBinding.hideActivityView();
		if (null != camComp && null != camComp.rrShop)
		{
			camComp.rrShop.bDisplayShopPrompt = false;
		}
	}

	private void productListRequestFailed(string error)
	{
		StartCoroutine(displayMessage("Failed to retrieve items from App Store", 3f));
		if (null != camComp && null != camComp.rrShop)
		{
			camComp.rrShop.bDisplayShopPrompt = false;
		}
	}

	private void receiptValidationSuccessful()
	{
	}

	private void receiptValidationFailed(string error)
	{
	}

	private void receiptValidationRawResponseReceived(string response)
	{
	}

	private void purchaseFailed(string error)
	{
		EtceteraBinding.hideActivityView();
		StartCoroutine(displayMessage("Purchase Failed...", 3f));
		if (null != camComp && null != camComp.rrShop)
		{
			camComp.rrShop.bDisplayShopPrompt = false;
		}
	}

	private void purchaseCancelled(string error)
	{
		EtceteraBinding.hideActivityView();
		StartCoroutine(displayMessage("Purchase Cancelled...", 3f));
		if (null != camComp && null != camComp.rrShop)
		{
			camComp.rrShop.bDisplayShopPrompt = false;
		}
	}

	private void productPurchaseAwaitingConfirmationEvent(StoreKitTransaction transaction)
	{
		EtceteraBinding.hideActivityView();
	}

	/// <summary>
	/// The transaction goes to the camera component to grant the item before the success message
	/// shows.
	/// </summary>
	private void purchaseSuccessful(StoreKitTransaction transaction)
	{
		EtceteraBinding.hideActivityView();

		if (camComp)
		{
			camComp.PurchasedItem(transaction);
		}

		StartCoroutine(displayMessage("Success", 3f));
		if (null != camComp && null != camComp.rrShop)
		{
			camComp.rrShop.bDisplayShopPrompt = false;
		}
	}
	
	
	private void restoreTransactionsFailed(string error)
	{
		StartCoroutine(displayMessage("Restore Failed...", 3f));
		if (null != camComp && null != camComp.rrShop)
		{
			camComp.rrShop.bDisplayShopPrompt = false;
		}
	}
	
	private void restoreTransactionsFinished()
	{
		StartCoroutine(displayMessage("Restore Complete", 3f));
		if (null != camComp && null != camComp.rrShop)
		{
			camComp.rrShop.bDisplayShopPrompt = false;
		}
	}

	private void paymentQueueUpdatedDownloadsEvent(List<StoreKitDownload> downloads)
	{}
	
	private void loginSucceeded()
	{}
	private void loginFailed( string error )
	{}
	
	private void postSucceeded()
	{
		EtceteraBinding.hideActivityView();
		StartCoroutine(displayMessage("Successfully posted to Twitter", 2f));
		EtceteraBinding.hideActivityView();
	}
	
	private void postFailed( string error )
	{
		EtceteraBinding.hideActivityView();
		StartCoroutine(displayMessage("Twitter post failed: " + error, 2f));
		EtceteraBinding.hideActivityView();
	}
	
	private void homeTimelineFailed( string error )
	{}
	
	private void homeTimelineReceived( ArrayList result )
	{}
	
	private void requestDidFailEvent( string error )
	{
	}
	
	private void requestDidFinishEvent( object result )
	{
	}
	
	private void tweetSheetCompletedEvent( bool didSucceed )
	{
	}
	
	/// <summary>
	/// Convenience overload with no image.
	/// </summary>
	public IEnumerator displayMessage( string msg, float time )
	{
		yield return StartCoroutine(displayMessage(msg, time, null));
	}

	/// <summary>
	/// Shows a bezel for the given time, counted in real seconds, so it still closes while
	/// Time.timeScale is 0.
	/// </summary>
	public IEnumerator displayMessage( string msg, float time, string imagePath )
	{
		if (null == imagePath)
		{
			EtceteraBinding.showBezelActivityViewWithLabel(msg);
		}
		else
		{
			EtceteraBinding.showBezelActivityViewWithImage(msg, imagePath); // shows bezel activity spinner with a custom image
		}

		float lastRealTime = Time.realtimeSinceStartup;
		float realTimer = time;
		// Example: time 3 subtracts each frame's real elapsed time and hides the bezel after about
		// 3 seconds.
		while (realTimer > 0f)
		{
			realTimer -= Time.realtimeSinceStartup - lastRealTime;
			lastRealTime = Time.realtimeSinceStartup;
			yield return null;
		}

		EtceteraBinding.hideActivityView();
	}
	
	#region Counter Additions

	/// <summary>
	/// Spawns during a coin-themed sequence are not counted. Other spawns add to the window total
	/// and to the current bucket.
	/// </summary>
	public void SpawnedCoin()
	{
		if (null != sequenceManager.CurrentSequence && sequenceManager.CurrentSequence.mainObjectType == ObjectType.Coin)
			return;
		
		_coinRateCyclonicCount++;
		coinRateSegments[_coinRateCyclonicIndex]++;
	}

	/// <summary>
	/// Same rule as SpawnedCoin, for power orb sequences.
	/// </summary>
	public void SpawnedPowerOrb()
	{
		if (null != sequenceManager.CurrentSequence && sequenceManager.CurrentSequence.mainObjectType == ObjectType.Power)
			return;

		_powerOrbRateCyclonicCount++;
		powerOrbRateSegments[_powerOrbRateCyclonicIndex]++;
	}

	/// <summary>
	/// Creates 20 buckets on first access and resets the counters with them, so the count and index
	/// always refer to the current array.
	/// </summary>
	public int[] coinRateSegments
	{
		get
		{
			if (null == _coinRateSegments || 1 > _coinRateSegments.Length)
			{
				_coinRateSegments = new int[20];
				_coinRateCyclonicCount = 0;
				_coinRateFactor = 0;
				_coinRateCyclonicIndex = 0;
			}
			return _coinRateSegments;
		}
	}

	public int[] powerOrbRateSegments
	{
		get
		{
			if (null == _powerOrbRateSegments || 1 > _powerOrbRateSegments.Length)
			{
				_powerOrbRateSegments = new int[20];
				_powerOrbRateCyclonicCount = 0;
				_powerOrbRateFactor = 0;
				_powerOrbRateCyclonicIndex = 0;
			}
			return _powerOrbRateSegments;
		}
	}

	public int coinRateCyclonicCount
	{
		get { return _coinRateCyclonicCount; }
	}

	public float coinRateFactor
	{
		get { return _coinRateFactor; }
	}

	public int coinRateCyclonicIndex
	{
		get { return _coinRateCyclonicIndex; }
	}

	public int powerOrbRateCyclonicCount
	{
		get { return _powerOrbRateCyclonicCount; }
	}
	
	public float powerOrbRateFactor
	{
		get { return _powerOrbRateFactor; }
	}
	
	public int powerOrbRateCyclonicIndex
	{
		get { return _powerOrbRateCyclonicIndex; }
	}

	/// <summary>
	/// Window length in distance and the expected spawns per window: 90 coins per 2000, or 20 orbs
	/// per 3000.
	/// </summary>
	public double coinRateDistance = 2000;
	public int coinRateTarget = 90;
	public double powerOrbRateDistance = 3000;
	public int powerOrbRateTarget = 20;
	public Dictionary<string, string> coinRateCyclonicResetEventDict = new Dictionary<string, string>();
	public Dictionary<string, string> powerOrbRateCyclonicResetEventDict = new Dictionary<string, string>();
	
	/// <summary>
	/// Example: interp 7500 gives 1 + 2 = "3".
	/// </summary>
	public string GetFlurryParameterValueSegment(double interpyterp)
	{
		return (1 + (int)(interpyterp / 3000)).ToString("F0");
	}
	
	/// <summary>
	/// One-based cycle label: 0 completed cycles gives "1".
	/// </summary>
	public string GetFlurryParameterValueCycle(int numCompletedCycles)
	{
		return (1 + numCompletedCycles).ToString("F0");
	}
	
	public string GetFlurryParameterValueRun(int numRuns)
	{
		return numRuns.ToString("F0");
	}

	/// <summary>
	/// Rounds count/amount down to a whole ten percent before bucketing. Example: 45 of 90 gives
	/// 50, so "41-60%". 100 of 90 gives 1.11, so 110 and "101-110%".
	/// </summary>
	private string GetFlurryParameterValueRateCyclonicReset(float count, float amount)
	{
		int perc = 10 * Mathf.FloorToInt(10 * (count / amount));
		string parameter = null;
		if (perc <= 20)
		{
			parameter = "0-20%";
		}
		else if (perc <= 40)
		{
			parameter = "21-40%";
		}
		else if (perc <= 60)
		{
			parameter = "41-60%";
		}
		else if (perc <= 80)
		{
			parameter = "61-80%";
		}
		else if (perc <= 90)
		{
			parameter = "81-90%";
		}
		else if (perc <= 100)
		{
			parameter = "91-100%";
		}
		else if (perc <= 110)
		{
			parameter = "101-110%";
		}
		else if (perc <= 120)
		{
			parameter = "111-120%";
		}
		else if (perc <= 140)
		{
			parameter = "121-140%";
		}
		else if (perc <= 160)
		{
			parameter = "141-160%";
		}
		else if (perc <= 180)
		{
			parameter = "161-180%";
		}
		else if (perc <= 200)
		{
			parameter = "181-200%";
		}
		else
		{
			parameter = ">= 201%";
		}
		return parameter;
	}
	
	#endregion

	// Update is called once per frame
	private void Update()
	{
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity");

		// The viper room stamp is checked every 1 to 2 seconds instead of every frame.
		if (_timeToCheckViperRoomButton <= Time.time)
		{
			_timeToCheckViperRoomButton = Time.time + UnityEngine.Random.Range(1f, 2f);
			float timeForViperRoom = FastPlayerPrefs.GetFloat("timeForViperRoom", -1);
			// Once the stamp is 300 seconds old, the camera resets the viper room state. Without a
			// camera only the stamp is removed.
			if (0 < timeForViperRoom && 300 <= (Time.time - timeForViperRoom))
			{
				if (null != camComp)
				{
					camComp.ResetViperRoomStuffs(true);
				}
				else
				{
					FastPlayerPrefs.DeleteKey("timeForViperRoom");
				}
			}
		}

		// On non-iPhone platforms, Escape in the menu calls Quit on the current Android activity.
		if (Application.platform != RuntimePlatform.IPhonePlayer && Input.GetKeyDown(KeyCode.Escape) && isInMenu && !isApplicationQuitting)
		{
			activity.Call("Quit");
			Debug.Log("unity.Quit");
		}
		
		// Runs before any code that reads the time scale this frame.
		UpdateTimeScale();

		// The deferred load waits until every registered manager has finished loading. Absent
		// managers do not block it.
		if (0 <= frameToLoadEmptyLevel && frameToLoadEmptyLevel <= Time.frameCount)
		{
			if (null == prefabManager || !prefabManager.isLoading)
			{
				if (null == camComp || !camComp.isLoading)
				{
					if (null == objectManager || !objectManager.isLoading)
					{
						if (null == dialogueController || !dialogueController.isLoading)
						{
							LoadEmptyLevel(null);
						}
					}
				}
			}
		}

		// Starts a pass that disables transforms whose scheduled time has come.
		if (nextTransformDeactivateTime <= time)
		{
			StartCoroutine(CheckTransformDeactivateTimes(false));
		}
		
		if (_recoveryWasInitialized)
		{
			// Called without rollover, so this only reloads the saved second. Regen is credited in
			// real time below.
			UpdateLastTimePlayedInSeconds(false);
			
			if (recovery < _recoveryCapFloat)
			{
				int originalRecoveryBarCount = recoveryBarCount;

				// Regen grows by rate × frame time only while it is under one bar. It is capped so
				// recovery plus regen never exceeds the cap, for example at most 50 when recovery
				// is 250.
				if (recoveryRegen < recoveryRollover)
				{
					recoveryRegen = Mathf.Clamp(recoveryRegen + recoveryRegenPerSecond * Time.deltaTime, 0, recoveryCap - recovery);
				}
				
				PerformRecoveryRollover();
				
				// A change in the bar count refreshes the HUD. A lower count also plays the daily
				// bonus sound on the mover's alignment.
				if (recoveryBarCount != originalRecoveryBarCount)
				{
					if (null != hudComp)
					{
						hudComp.UpdateRecoveryBarCount(true, true);
					}

					if (recoveryBarCount < originalRecoveryBarCount && null != prefabManager && null != charComp && null != charComp.soundOnDailyBonus)
					{
						prefabManager.SpawnOnTransform(charComp.soundOnDailyBonus, movComp.alignment);
					}
				}
			}

			// Saving the current second each time it changes is what lets the next launch measure
			// the time away.
			long newLastTimePlayedInSeconds = DateTime.UtcNow.Ticks / 10000000;
			if (newLastTimePlayedInSeconds != lastTimePlayedInSeconds)
			{
				lastTimePlayedInSeconds = newLastTimePlayedInSeconds;
			}

		}

		// Nothing below runs while paused, including the run clock and cycle tracking.
		if (isPaused)
			return;

		if (fallingGuide != null && !isInCredits)
		{
			// Assumes the guide is a FallingGuide_Circle.
			cycleTracker = (fallingGuide as FallingGuide_Circle).GetTracker().interp;
			// Passing the threshold counts a cycle as the rounded number of guide lengths.
			// Example: length 10000 and first threshold 9000 give round(0.9) = 1, and the next
			// threshold is 19000, which gives 2.
			if (cycleTracker >= cycleLength)
			{
				cycleStats.cyclesComplete = Mathf.RoundToInt((float)(cycleLength / fallingGuide.length));

				// World-save missions are credited only in level01.
				if (0 == string.Compare(Application.loadedLevelName, "level01"))
				{
					charComp.missionManager.AddWorldSaves(1);
				}
				cycleLength += fallingGuide.length;
				if (mapTracker != null)
				{
					mapTracker.SetFullLength(cycleLength);
				}

				Dictionary<string, string> paramDict = new Dictionary<string, string>();
				paramDict.Add("Cycle Number", cycleStats.cyclesComplete.ToString("F0"));
				paramDict.Add("Run Count", GetFlurryParameterValueRun(runCount));
				FlurryBinding.logEventWithParameters("Cycle Complete", paramDict, false);

				// Show the hud cycle display on cycle completion
				(camComp.gameObject.GetComponent<RailriderHUD>()).SetCycleDisplay();
				charComp.TryStepMaxMultiplier();
			}
			// Entering and leaving the volcano use thresholds of their own, each moved forward one
			// guide length after it fires. The exit also credits the escape mission.
			if (cycleTracker >= volcanoEntranceLength)
			{
				volcanoEntranceLength += fallingGuide.length;
				bInVolcano = true;
			}
			if (cycleTracker >= volcanoExitLength)
			{
				volcanoExitLength += fallingGuide.length;
				charComp.missionManager.SetEscapeVolcano(1);
				bInVolcano = false;
			}
		}
		
		// Spawn-rate tracking and distanceFactor need a loaded level with a guide.
		if (isLoadingLevel || null == fallingGuide)
			return;

		if (null != charComp && charComp.alive)
		{
			_time += Time.deltaTime;
			
			if (null != sequenceManager.CurrentSequence)
			{
				// Bucket index is distance since the sequence began, wrapped to the window, scaled
				// to 20 buckets. Example: distance 5300 with begin 1000 gives 4300 % 2000 = 300,
				// and 300 / 2000 × 20 = bucket 3.
				int newRateIndex = (int)MathS.Clamp((distance - sequenceManager.CurrentSequence.interpBegin) % coinRateDistance / coinRateDistance * coinRateSegments.Length, 0, coinRateSegments.Length - 1);
				if (_coinRateCyclonicIndex != newRateIndex)
				{
					// A wrap back to bucket 0 starts a new window. The old one is logged if it had
					// more than 10 coins outside a boss sequence, then all buckets and the count
					// are cleared.
					if (0 == newRateIndex)
					{
						if (10 < _coinRateCyclonicCount && null != sequenceManager.CurrentSequence && !sequenceManager.CurrentSequence.isBoss)
						{
							coinRateCyclonicResetEventDict["Coin"] = GetFlurryParameterValueRateCyclonicReset(coinRateCyclonicCount, coinRateTarget);
							FlurryBinding.logEventWithParameters("Rate Cyclonic Reset", coinRateCyclonicResetEventDict, false);
						}
						for (int i = 0, count = coinRateSegments.Length; i < count; i++)
						{
							coinRateSegments[i] = 0;
						}
						_coinRateCyclonicCount = 0;
					}
					_coinRateCyclonicIndex = newRateIndex;
				}
				
				newRateIndex = (int)MathS.Clamp((distance - sequenceManager.CurrentSequence.interpBegin) % powerOrbRateDistance / powerOrbRateDistance * powerOrbRateSegments.Length, 0, powerOrbRateSegments.Length - 1);
				if (_powerOrbRateCyclonicIndex != newRateIndex)
				{
					if (0 == newRateIndex)
					{
						// Same reset for orbs, which are logged only when more than 5 spawned.
						if (5 < _powerOrbRateCyclonicCount && null != sequenceManager.CurrentSequence && !sequenceManager.CurrentSequence.isBoss)
						{
							powerOrbRateCyclonicResetEventDict["Power Orb"] = GetFlurryParameterValueRateCyclonicReset(powerOrbRateCyclonicCount, powerOrbRateTarget);
							FlurryBinding.logEventWithParameters("Rate Cyclonic Reset", powerOrbRateCyclonicResetEventDict, false);
						}
						for (int i = 0, count = powerOrbRateSegments.Length; i < count; i++)
						{
							powerOrbRateSegments[i] = 0;
						}
						_powerOrbRateCyclonicCount = 0;
					}
					_powerOrbRateCyclonicIndex = newRateIndex;
				}
				
				// Factor = (1 − share of target already spawned) × how far through the window we
				// are, offset by half the buckets. Example: 45 of 90 coins in bucket 5 gives 0.5 ×
				// 15/20 = 0.375.
				_coinRateFactor = (1 - MathS.Clamp((float)coinRateCyclonicCount / (float)coinRateTarget, 0, 1))
					* MathS.Clamp((float)(coinRateCyclonicIndex + coinRateSegments.Length / 2) / (float)coinRateSegments.Length, 0, 1);
				
				_powerOrbRateFactor = (1 - MathS.Clamp((float)powerOrbRateCyclonicCount / (float)powerOrbRateTarget, 0, 1))
					* MathS.Clamp((float)(powerOrbRateCyclonicIndex + coinRateSegments.Length / 2) / (float)powerOrbRateSegments.Length, 0, 1);
			}
		}

		// Fraction of one guide length covered past distance 500, clamped to [0, 1]. Example: 2500
		// on a 10000 guide gives 0.2.
		distanceFactor = null != fallingGuide ? (float)MathS.Clamp((distance - 500) / fallingGuide.length, 0, 1) : 0;
	}

	/// <summary>
	/// With deactivateAll, the keys are copied first so the dictionary is not enumerated across
	/// yields, and one object is disabled per frame. Otherwise due entries are disabled in one
	/// pass. Entries are not removed from the map here.
	/// </summary>
	private IEnumerator CheckTransformDeactivateTimes(bool deactivateAll)
	{
		if (deactivateAll)
		{
			List<Transform> trans = new List<Transform>();
			foreach (var kvp in transformDeactivateTimes)
			{
				trans.Add(kvp.Key);
			}
			foreach (Transform t in trans)
			{
				if (null != t)
				{
					t.gameObject.SetActive(false);
				}
				yield return null;
			}
		}
		else
		{
			foreach (var kvp in transformDeactivateTimes)
			{
				if (kvp.Value <= time)
				{
					if (null != kvp.Key)
					{
						kvp.Key.gameObject.SetActive(false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// After every scene load: disable all tracked transforms and pooled prefab objects, leave
	/// settings, and save mission stats.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		if (null == Instance)
			return;

		StartCoroutine(CheckTransformDeactivateTimes(true));
		
		isInSettings = false;
		
		PrefabManager[] pms = FindObjectsOfType(typeof(PrefabManager)) as PrefabManager[];
		foreach (PrefabManager pm in pms)
		{
			if (null != pm)
			{
				pm.DisableAllObjects();
			}
		}

		// Only the menu and mock shop clear the loading flag here. Game levels clear it in
		// StartLevel or at the end of LoadLevel.
		if (0 == string.Compare(Application.loadedLevelName, "menu_scene", true))
		{
			isLoadingLevel = false;
		}
		else if (0 == string.Compare(Application.loadedLevelName, "mock_shop", true))
		{
			isLoadingLevel = false;
		}

		if (null != charComp && charComp.missionManager != null)
		{
			charComp.missionManager.SaveMissionStats();
		}
	}

	/// <summary>
	/// Ignored when no instance is set. Otherwise it saves in the editor, undoes editor asset
	/// swaps, and unsubscribes the plugin handlers.
	/// </summary>
	private void OnDestroy()
	{
		if (null == Instance)
			return;
		if (Application.isEditor)
		{
			FastPlayerPrefs.Save();
		}

		if (_wereMaterialModsApplied)
			ResetMaterialMods();

		if (_wereDefinitionsChanged)
			ResetAtlasDefinitions();

		ChartBoostManager.didFailToLoadInterstitialEvent -=didFailToLoadInterstitialEvent;
		ChartBoostManager.didDismissInterstitialEvent -=didDismissInterstitialEvent;
		ChartBoostManager.didCloseInterstitialEvent -=didCloseInterstitialEvent;
		ChartBoostManager.didClickInterstitialEvent -=didClickInterstitialEvent;
		ChartBoostManager.didCacheInterstitialEvent -=didCacheInterstitialEvent;
		ChartBoostManager.didFailToLoadMoreAppsEvent -=didFailToLoadMoreAppsEvent;
		ChartBoostManager.didFinishMoreAppsEvent -=didFinishMoreAppsEvent;
		ChartBoostManager.didCacheMoreAppsEvent -=didCacheMoreAppsEvent;
		EtceteraManager.dismissingViewControllerEvent -=dismissingViewControllerEvent;
		EtceteraManager.imagePickerCancelled -=imagePickerCancelled;
		EtceteraManager.imagePickerChoseImage -=imagePickerChoseImage;
		EtceteraManager.alertButtonClicked -=alertButtonClicked;
		EtceteraManager.promptCancelled -=promptCancelled;
		EtceteraManager.singleFieldPromptTextEntered -=singleFieldPromptTextEntered;
		EtceteraManager.twoFieldPromptTextEntered -=twoFieldPromptTextEntered;
		EtceteraManager.remoteRegistrationSucceeded -=remoteRegistrationSucceeded;
		EtceteraManager.remoteRegistrationFailed -=remoteRegistrationFailed;
		EtceteraManager.urbanAirshipRegistrationSucceeded -=urbanAirshipRegistrationSucceeded;
		EtceteraManager.urbanAirshipRegistrationFailed -=urbanAirshipRegistrationFailed;
		EtceteraManager.mailComposerFinished -=mailComposerFinished;
		EtceteraManager.smsComposerFinished -=smsComposerFinished;
		EtceteraTwoManager.screenMirroringDidStartEvent -=screenMirroringDidStartEvent;
		EtceteraTwoManager.screenMirroringDidStopEvent -=screenMirroringDidStopEvent;
		FacebookManager.loginSucceededEvent -=facebookLogin;
		FacebookManager.loginFailedEvent -=facebookLoginFailed;
		FacebookManager.loggedOutEvent -=facebookDidLogoutEvent;
		FacebookManager.accessTokenExtendedEvent -=facebookDidExtendTokenEvent;
		FacebookManager.sessionInvalidatedEvent -=facebookSessionInvalidatedEvent;
		FacebookManager.dialogCompletedEvent -=facebokDialogCompleted;
		FacebookManager.dialogCompletedWithUrlEvent -=facebookDialogCompletedWithUrl;
		FacebookManager.dialogDidNotCompleteEvent -=facebookDialogDidntComplete;
		FacebookManager.dialogFailedEvent -=facebookDialogFailed;
		FacebookManager.customRequestReceivedEvent -=facebookReceivedCustomRequest;
		FacebookManager.customRequestFailedEvent -=facebookCustomRequestFailed;
		FacebookManager.facebookComposerCompletedEvent -=facebookComposerCompletedEvent;
		FacebookManager.facebookReauthorizationWithReadPermissionsFailedEvent -=facebookReauthorizationWithReadPermissionsFailedEvent;
		FacebookManager.facebookReauthorizationWithReadPermissionsSucceededEvent -=facebookReauthorizationWithReadPermissionsSucceededEvent;
		FacebookManager.facebookReauthorizationWithPublishPermissionsFailedEvent -=facebookReauthorizationWithPublishPermissionsFailedEvent;
		FacebookManager.facebookReauthorizationWithPublishPermissionsSucceededEvent -=facebookReauthorizationWithPublishPermissionsSucceededEvent;
		FlurryManager.spaceDidDismissEvent -= spaceDidDismissEvent;
		FlurryManager.spaceWillLeaveApplicationEvent -= spaceWillLeaveApplicationEvent;
		FlurryManager.spaceDidRewardEvent -= spaceDidRewardEvent;
		FlurryManager.spaceDidFailToRenderEvent -= spaceDidFailToRenderEvent;
		FlurryManager.spaceDidReceiveAdEvent -= spaceDidReceiveAdEvent;
		FlurryManager.spaceDidFailToReceiveAdEvent -= spaceDidFailToReceiveAdEvent;
		GameCenterManager.loadPlayerDataFailed -=loadPlayerDataFailed;
		GameCenterManager.playerDataLoaded -=playerDataLoaded;
		GameCenterManager.playerAuthenticated -=playerAuthenticated;
		GameCenterManager.playerLoggedOut -=playerLoggedOut;
		GameCenterManager.profilePhotoLoaded -=profilePhotoLoaded;
		GameCenterManager.profilePhotoFailed -=profilePhotoFailed;
		GameCenterManager.loadCategoryTitlesFailed -=loadCategoryTitlesFailed;
		GameCenterManager.categoriesLoaded -=categoriesLoaded;
		GameCenterManager.reportScoreFailed -=reportScoreFailed;
		GameCenterManager.reportScoreFinished -=reportScoreFinished;
		GameCenterManager.retrieveScoresFailed -=retrieveScoresFailed;
		GameCenterManager.scoresLoaded -=scoresLoaded;
		GameCenterManager.retrieveScoresForPlayerIdFailed -=retrieveScoresForPlayerIdFailed;
		GameCenterManager.scoresForPlayerIdLoaded -=scoresForPlayerIdLoaded;
		GameCenterManager.reportAchievementFailed -=reportAchievementFailed;
		GameCenterManager.reportAchievementFinished -=reportAchievementFinished;
		GameCenterManager.loadAchievementsFailed -=loadAchievementsFailed;
		GameCenterManager.achievementsLoaded -=achievementsLoaded;
		GameCenterManager.resetAchievementsFailed -=resetAchievementsFailed;
		GameCenterManager.resetAchievementsFinished -=resetAchievementsFinished;
		GameCenterManager.retrieveAchievementMetadataFailed -=retrieveAchievementMetadataFailed;
		GameCenterManager.achievementMetadataLoaded -=achievementMetadataLoaded;
		GameCenterManager.localPlayerDidSelectChallengeEvent -=localPlayerDidSelectChallengeEvent;
		GameCenterManager.localPlayerDidCompleteChallengeEvent -=localPlayerDidCompleteChallengeEvent;
		GameCenterManager.remotePlayerDidCompleteChallengeEvent -=remotePlayerDidCompleteChallengeEvent;
		iCloudManager.keyValueStoreDidChangeEvent -=keyValueStoreDidChangeEvent;
		iCloudManager.entitlementsMissingEvent -=entitlementsMissingEvent;
		iCloudManager.documentStoreUpdatedEvent -=documentStoreUpdatedEvent;
		StoreKitManager.productPurchaseAwaitingConfirmationEvent -=productPurchaseAwaitingConfirmationEvent;
		StoreKitManager.purchaseSuccessfulEvent -=purchaseSuccessful;
		StoreKitManager.purchaseCancelledEvent -=purchaseCancelled;
		StoreKitManager.purchaseFailedEvent -=purchaseFailed;
		StoreKitManager.receiptValidationFailedEvent -=receiptValidationFailed;
		StoreKitManager.receiptValidationRawResponseReceivedEvent -=receiptValidationRawResponseReceived;
		StoreKitManager.receiptValidationSuccessfulEvent -=receiptValidationSuccessful;
		StoreKitManager.productListReceivedEvent -=productListReceived;
		StoreKitManager.productListRequestFailedEvent -=productListRequestFailed;
		StoreKitManager.restoreTransactionsFailedEvent -=restoreTransactionsFailed;
		StoreKitManager.restoreTransactionsFinishedEvent -=restoreTransactionsFinished;
		StoreKitManager.paymentQueueUpdatedDownloadsEvent -=paymentQueueUpdatedDownloadsEvent;
		TwitterManager.loginSucceededEvent -=loginSucceeded;
		TwitterManager.loginFailedEvent -=loginFailed;
		TwitterManager.postSucceededEvent -=postSucceeded;
		TwitterManager.postFailedEvent -=postFailed;
		TwitterManager.homeTimelineReceivedEvent -=homeTimelineReceived;
		TwitterManager.homeTimelineFailedEvent -=homeTimelineFailed;
		TwitterManager.requestDidFinishEvent -=requestDidFinishEvent;
		TwitterManager.requestDidFailEvent -=requestDidFailEvent;
		TwitterManager.tweetSheetCompletedEvent -=tweetSheetCompletedEvent;
	}

	#region Monetization Calls
	/// <summary>
	/// Zero does nothing and negative amounts are removed instead. With justAddAmount (the default)
	/// the amount is credited as is, without multipliers or mission and cycle stats.
	/// </summary>
	public void AddCoins(int amount, string type, bool ignoreDoubler, bool ignoreRecovery, bool justAddAmount = true)
	{
		if (0 == amount)
			return;
		if (0 > amount)
		{
			RemoveCoins(-amount, type);
			return;
		}

		int baseAmount = amount;
		bool withDoubler = false;
		bool withRecovery = false;
		
		if (!justAddAmount && amount > 0)
		{
			if (!ignoreDoubler && charComp.hasCoinDoubler)
			{
				withDoubler = true;
				amount *= 2;
			}

			// The bonus applies while the meter has points or the current drain interval has not
			// yet ended.
			if (!ignoreRecovery && (recovery > 0 || nextRecoveryRemovalTime > Time.time))
			{
				// The meter is drained at most once per interval. Example: 1 coin with the
				// doubler, recovery 50 and multiple 2 gives 1 × 2 × 2 = 4 coins. Recovery drops by
				// 5 to 45, and it cannot drain again for 1 second.
				if (nextRecoveryRemovalTime <= Time.time)
				{
					_nextRecoveryRemovalTime = Time.time + GetRecoveryRemovalInterval();
					if (recovery > 0)
					{
						recovery = Mathf.Max(0, recovery - GetRecoveryRemovalAmount());
						if (recovery <= 0)
						{
							camComp.ClearRecovery();
						}
					}
				}
				
				amount *= recoveryMultiple;
				withRecovery = true;
			}

			charComp.missionManager.SetCollectedCoins(amount);
			cycleStats.coinCycleActual += amount;
			
			if (charComp.GetMagnetActive())
			{
				charComp.missionManager.SetCollectCoinsMagnet(amount);
			}
			
			if (charComp.GetUberActive())
			{
				charComp.missionManager.SetCoinsWithUber(amount);
			}
			
			// Bonus-collection credit is given only when the meter still has points after this
			// call's drain.
			if (recovery > 0)
			{
				charComp.missionManager.SetCollectCoinsBonus(amount);
			}
		}
		
		charComp.SetCoins(charComp.coins + amount);
		if (!justAddAmount)
			charComp.coinsThisGame += amount;
		
		StartCoroutine(LogEventCurrencyAdd("Add Coins", amount, type, baseAmount, withDoubler, withRecovery));
	}
	
	/// <summary>
	/// Negative amounts are added back with every modifier ignored. This method does not floor the
	/// balance at zero.
	/// </summary>
	public void RemoveCoins(int amount, string type)
	{
		if (0 == amount)
			return;
		if (0 > amount)
		{
			AddCoins(-amount, type, true, true, true);
			return;
		}

		charComp.SetCoins(charComp.coins - amount);
		
		StartCoroutine(LogEventCurrencyRemove("Remove Coins", amount, type));
	}
	
	/// <summary>
	/// The amount is credited unchanged. When not justAddAmount, the mission and cycle counters
	/// grow by 1 per call, whatever the amount.
	/// </summary>
	public void AddHealthOrbs(int amount, string type, bool ignoreDoubler, bool ignoreRecovery, bool justAddAmount)
	{
		if (0 == amount)
			return;
		if (0 > amount)
		{
			RemoveHealthOrbs(-amount, type);
			return;
		}
		
		int baseAmount = amount;
		bool withDoubler = false;
		bool withRecovery = false;
		
		charComp.SetHealthOrbs(charComp.healthOrbs + amount);
		if (!justAddAmount)
		{
			charComp.missionManager.SetCollectedHealthOrbs(1);
			cycleStats.healthCycleActual++;
		}
		
		StartCoroutine(LogEventCurrencyAdd("Add Health Orbs", amount, type, baseAmount, withDoubler, withRecovery));
	}
	
	public void RemoveHealthOrbs(int amount, string type)
	{
		if (0 == amount)
			return;
		if (0 > amount)
		{
			AddHealthOrbs(-amount, type, true, true, true);
			return;
		}
		
		charComp.SetHealthOrbs(charComp.healthOrbs - amount);
		
		StartCoroutine(LogEventCurrencyRemove("Remove Health Orbs", amount, type));
	}
	
	public void AddArmorShards(int amount, string type, bool ignoreDoubler, bool ignoreRecovery, bool justAddAmount)
	{
		if (0 == amount)
			return;
		if (0 > amount)
		{
			RemoveArmorShards(-amount, type);
			return;
		}
		
		int baseAmount = amount;
		bool withDoubler = false;
		bool withRecovery = false;
		
		charComp.SetArmorShards(charComp.armorShards + amount);
		if (!justAddAmount)
		{
			charComp.missionManager.SetCollectedArmorShards(1);
			cycleStats.armorCycleActual++;
		}
		
		StartCoroutine(LogEventCurrencyAdd("Add Armor Shards", amount, type, baseAmount, withDoubler, withRecovery));
	}
	
	public void RemoveArmorShards(int amount, string type)
	{
		if (0 == amount)
			return;
		if (0 > amount)
		{
			AddArmorShards(-amount, type, true, true, true);
			return;
		}
		
		charComp.SetArmorShards(charComp.armorShards - amount);
		
		StartCoroutine(LogEventCurrencyRemove("Remove Armor Shards", amount, type));
	}
	
	/// <summary>
	/// Only the orb doubler applies here. The meter bonus is never used for orbs.
	/// </summary>
	public void AddPowerOrbs(int amount, string type, bool ignoreDoubler, bool ignoreRecovery, bool justAddAmount = true)
	{
		if (0 == amount)
			return;
		if (0 > amount)
		{
			RemovePowerOrbs(-amount, type);
			return;
		}
		
		int baseAmount = amount;
		bool withDoubler = false;
		bool withRecovery = false;

		if (!justAddAmount && amount > 0 && !ignoreDoubler && charComp.hasOrbDoubler)
		{
			amount *= 2;
			withDoubler = true;
		}

		charComp.SetPowerOrbs(charComp.powerOrbs + amount);
		if (!justAddAmount)
		{
			charComp.orbsThisGame += amount;
			charComp.missionManager.SetCollectedPowerOrbs(1);
			cycleStats.powerCycleActual++;
		}

		StartCoroutine(LogEventCurrencyAdd("Add Power Orbs", amount, type, baseAmount, withDoubler, withRecovery));
	}
	
	public void RemovePowerOrbs(int amount, string type)
	{
		if (0 == amount)
			return;
		if (0 > amount)
		{
			AddPowerOrbs(-amount, type, true, true, true);
			return;
		}
		
		charComp.SetPowerOrbs(charComp.powerOrbs - amount);
		
		StartCoroutine(LogEventCurrencyRemove("Remove Power Orbs", amount, type));
	}
	#endregion

	/// <summary>
	/// Needs at least one full bar of regen. It adds whole hundreds, at least 100. Example: regen
	/// 250 adds 200, then leaves 150 while bars are below the maximum, or 0 at the maximum.
	/// </summary>
	void PerformRecoveryRollover()
	{
		if (recoveryRegen < recoveryRollover)
			return;
		float remainder = Mathf.Round(Mathf.Max((Mathf.Floor(0.01f * recoveryRegen) * 100), 100));
		AddRecovery(remainder);
		// The bar count was already updated by AddRecovery. Example: 200 + 100 reaches 300 = 3
		// bars, so regen is zeroed.
		if (recoveryBarCount < _maxRecoveryBarCount)
		{
			recoveryRegen = Mathf.Max(recoveryRegen - recoveryRollover, 0);
		}
		else
		{
			recoveryRegen = 0;
		}
	}

	/// <summary>
	/// Clamps to [0, cap] and refreshes the HUD, so camComp must be set.
	/// </summary>
	public void AddRecovery(float amount)
	{
		recovery = (float)MathS.Clamp((float)recovery + amount, 0, (float)_recoveryCapFloat);
		camComp.UpdateHUDRecovery(true, false);
	}

	/// <summary>
	/// Leaves a run for the menu. The load starts before the run state is reset and the HUD buttons
	/// are turned off.
	/// </summary>
	public void LoadMainMenuFromInGame()
	{
		print("LoadMainMenuFromInGame");
		
		closeAdMogo();
		
		if (null != input)
		{
			input.isCharged = false;
		}
		isPaused = false;
		
		isInMenu = true;
		LoadEmptyLevel("menu_scene");
		
		ResetVars(0f, Vector3.zero, Quaternion.identity);
		
		if (null != hudComp)
		{
			hudComp.DeactivateHUDButtons();
		}
		
		if (null != charComp)
		{
			charComp.missionManager.ResetMissionValues();
		}
		
		openAdMogo("full", "middle");
	}
	
	/// <summary>
	/// A non-empty argument replaces the target. The levelToLoad setter never stores an empty
	/// value, so the check below stops only when no level was ever set.
	/// </summary>
	public void LoadEmptyLevel(string _newLevelToLoad)
	{
		print("LoadEmptyLevel");
		
		if (!string.IsNullOrEmpty(_newLevelToLoad))
		{
			levelToLoad = _newLevelToLoad;
		}
		if (string.IsNullOrEmpty(levelToLoad))
			return;
		StartCoroutine(LoadLevel());
	}
	
	/// <summary>
	/// Loads the "empty" scene and unloads unused assets first, so the old scene's assets can be
	/// freed before the next one loads.
	/// </summary>
	IEnumerator LoadLevel()
	{
		frameToLoadEmptyLevel = -1;
		
		if (string.IsNullOrEmpty(levelToLoad))
		{
			isLoadingLevel = false;
			yield break;
		}

		// Captured before leaving, because the active scene name changes during the load.
		bool wasInDefaultScene = 0 == string.Compare(Application.loadedLevelName, "load_default", true);
		
		isLoadingLevel = true;

		if (null != cycleStats)
			cycleStats.cyclesComplete = 0;
		
		if (0 == string.Compare(levelToLoad, "menu_scene", true))
		{
			FlurryBinding.logEvent("Load Menu Scene", false);
			isInMenu = true;
			// The intro interstitial is cached only after the first counted startup, matching
			// ChartBoostTryShowInterstitial, which never shows it on that first one.
			if (0 < FastPlayerPrefs.GetInt("Num_Chartboost_Startups", 0) && !ChartBoostBinding.hasCachedInterstitial("On_Intro"))
			{
				ChartBoostBinding.cacheInterstitial("On_Intro");
			}
		}
		else if (0 == string.Compare(levelToLoad, "level01", true))
		{
			FlurryBinding.logEvent("Load Level Scene", false);
		}
		else if (0 == string.Compare(levelToLoad, "credits", true))
		{
			FlurryBinding.logEvent("Load Credits Scene", false);
		}
		
		yield return Application.LoadLevelAsync("empty");
		while (Application.isLoadingLevel)
			yield return null;
		yield return Resources.UnloadUnusedAssets();
		yield return new WaitForSeconds(0.5f);
		
		yield return Application.LoadLevelAsync(levelToLoad);
		while (Application.isLoadingLevel)
			yield return null;
		// Waits an extra second after the load before clearing the loading flag.
		yield return new WaitForSeconds(1f);
		
		if (isLoadingLevel)
		{
			isLoadingLevel = false;
		}
		
		if (isInMenu)
		{
			// Only the first arrival at the menu from the default scene may authenticate Game
			// Center and allow the interstitial. Every other load blocks it.
			if (wasInDefaultScene)
			{
				if (GameCenterBinding.isGameCenterAvailable() && !isPlayerAuthenticatedViaGameCenter && !string.IsNullOrEmpty(bundleIdLower) && bundleIdLower.Contains("verticus") && NetworkReachability.NotReachable != Application.internetReachability)
				{
					GameCenterBinding.authenticateLocalPlayer();
				}

				_shouldChartBoostStopTryingToShowInterstitial = false;
				yield return null;
			}
			else
			{
				_shouldChartBoostStopTryingToShowInterstitial = true;
			}
		}
		else
		{
			_shouldChartBoostStopTryingToShowInterstitial = true;
		}
	}
	
	/// <summary>
	/// Clears buckets and counters for both spawn kinds. The rate factors keep their last values
	/// until Update recomputes them.
	/// </summary>
	public void ResetObjectRateStats()
	{
		for (int i = coinRateSegments.Length, count = 0; count < i; count++)
		{
			coinRateSegments[count] = 0;
		}
		
		_coinRateCyclonicCount = 0;
		_coinRateCyclonicIndex = 0;

		for (int i = powerOrbRateSegments.Length, count = 0; count < i; count++)
		{
			powerOrbRateSegments[count] = 0;
		}
		
		_powerOrbRateCyclonicCount = 0;
		_powerOrbRateCyclonicIndex = 0;
	}
	
	/// <summary>
	/// Sets up a run on the current guide: stops reporting, places every component at the guide's
	/// start, builds the map tracker, then announces the start and clears the loading flag.
	/// </summary>
	public void StartLevel()
	{
		print("rr: StartLevel");
		
		ResetObjectRateStats();
		
		if (null != input)
		{
			input.ResetVars();
		}
		
		if (null != objectManager)
		{
			objectManager.SubObjectManager = null;
		}
		else
		{
			Debug.LogWarning("null objectManager!");
		}
		
		if (null != fallingGuide)
		{
			StopReportingScoresAndAchievements();
			
			if (isInCredits)
			{
				FlurryBinding.logEvent("Credits Started", false);
			}
			
			Vector3 initialPos = fallingGuide.GetSplinePosition(fallingGuide.initialInterp);
			Quaternion initialRot = fallingGuide.GetSplineOrientation(fallingGuide.initialInterp);
			
			if (!isInCredits)
			{
				isInReadyMode = true;
				// Cycle threshold is the last stage's start. The volcano bounds come from the
				// fourth-last stage's start and the third-last stage's end, so the guide needs at
				// least four stages.
				cycleLength = fallingGuide.stages[fallingGuide.stages.Count() - 1].interpBegin;
				volcanoEntranceLength = fallingGuide.stages[fallingGuide.stages.Count() - 4].interpBegin;
				volcanoExitLength = fallingGuide.stages[fallingGuide.stages.Count() - 3].interpEnd;
			}
			else
			{
				isInReadyMode = false;
				// The -1 thresholds are never tested, because Update skips cycle tracking during
				// credits.
				cycleLength = fallingGuide.length;
				volcanoEntranceLength = -1;
				volcanoExitLength = -1;
			}
			bInVolcano = false;
			ResetVars(fallingGuide.initialInterp, initialPos, initialRot);

			if (null != movComp)
			{
				movComp.InitInterp(fallingGuide.initialInterp, initialPos, initialRot);
			}
			else
			{
				Debug.LogWarning("null movComp!");
			}
			
			if (null != modComp)
			{
				modComp.InitInterp(fallingGuide.initialInterp, initialPos, initialRot);
			}
			else
			{
				Debug.LogWarning("null modComp!");
			}
			
			if (null != camComp)
			{
				camComp.InitInterp(fallingGuide.initialInterp, initialPos, initialRot);
			}
			else
			{
				Debug.LogWarning("null camComp!");
			}
			
			if (null != sequenceManager)
			{
				sequenceManager.CurrentSequence = sequenceManager.defaultSequence;
			}
			else
			{
				Debug.LogWarning("null sequenceManager!");
			}

			double totalSegmentLength = fallingGuide.length;
			double clworldSegmentBegin = 0;
			double cityViewSegmentBegin = 0;
			double caveViewSegmentBegin = 0;
			double coreViewSegmentBegin = 0;
			double clworldViewSegmentEnd = 0;
			double cityViewSegmentEnd = 0;
			double caveViewSegmentEnd = 0;
			double coreViewSegmentEnd = 0;
			double coreViewSegmentEnd2 = 0;
			// Boundaries are picked by exact, case-sensitive stage name. A later stage with the
			// same name overwrites an earlier one.
			for (int i = 0, count = fallingGuide.stages.Count(); i < count; i++)
			{
				if (!string.IsNullOrEmpty(fallingGuide.stages[i].stageName) && 0 == string.Compare(fallingGuide.stages[i].stageName, "CaveEscape"))
				{
					clworldSegmentBegin = fallingGuide.stages[i].interpBegin;
					clworldViewSegmentEnd = fallingGuide.stages[i].interpEnd;
				}
				else if (!string.IsNullOrEmpty(fallingGuide.stages[i].stageName) && 0 == string.Compare(fallingGuide.stages[i].stageName, "Clouds"))
				{
					cityViewSegmentBegin = fallingGuide.stages[i].interpEnd;
				}
				else if (!string.IsNullOrEmpty(fallingGuide.stages[i].stageName) && 0 == string.Compare(fallingGuide.stages[i].stageName, "City"))
				{
					caveViewSegmentBegin = fallingGuide.stages[i].interpEnd;
				}
				else if (!string.IsNullOrEmpty(fallingGuide.stages[i].stageName) && 0 == string.Compare(fallingGuide.stages[i].stageName, "Cave"))
				{
					coreViewSegmentBegin = fallingGuide.stages[i].interpEnd;
				}
				else if (!string.IsNullOrEmpty(fallingGuide.stages[i].stageName) && 0 == string.Compare(fallingGuide.stages[i].stageName, "Core"))
				{
					coreViewSegmentEnd = fallingGuide.stages[i].interpEnd;
				}
				else if (!string.IsNullOrEmpty(fallingGuide.stages[i].stageName) && 0 == string.Compare(fallingGuide.stages[i].stageName, "CaveEscapeSeeSky"))
				{
					coreViewSegmentEnd2 = fallingGuide.stages[i].interpEnd;
				}
				else if (!string.IsNullOrEmpty(fallingGuide.stages[i].stageName) && 0 == string.Compare(fallingGuide.stages[i].stageName, "CloudsEnd"))
				{
					cityViewSegmentEnd = fallingGuide.stages[i].interpEnd;
				}
			}
			
			// Converted to distance from the end. Example: length 10000 with CaveEscape starting
			// at 9200 gives 800, and the next argument gives back 9200.
			clworldSegmentBegin = totalSegmentLength - clworldSegmentBegin;
			
			mapTracker = new MapTracker(
				totalSegmentLength,
				clworldSegmentBegin,
				totalSegmentLength - clworldSegmentBegin,
				cityViewSegmentBegin,
				caveViewSegmentBegin,
				coreViewSegmentBegin,
				coreViewSegmentEnd,
				clworldViewSegmentEnd,
				coreViewSegmentEnd2,
				cityViewSegmentEnd);
		}
		else
		{
			Debug.LogWarning("null fallingGuide!");
		}
		
		if (null != hudComp)
		{
			hudComp.OnLevelStarted();
		}
		
		if (null != streamer)
		{
			streamer.InitStreamer();
		}

		if (null != onStartLevelEvent)
		{
			onStartLevelEvent();
		}
		
		isLoadingLevel = false;
	}

	/// <summary>
	/// After a pause, pausedTimeScale ramps from 0 to 1 over 2 real seconds. Example: 1 second
	/// after unpausing it is 0.5.
	/// </summary>
	private const float PAUSE_TIME_SCALE_LERP_DURATION = 2;
	private float pauseTimeScaleLerp = PAUSE_TIME_SCALE_LERP_DURATION;
	private void UpdateTargetTimeScale()
	{
		_targetTimeScale = baseTimeScale * extraTimeScale * pausedTimeScale;
		if (!isPaused)
		{
			if (PAUSE_TIME_SCALE_LERP_DURATION >= pauseTimeScaleLerp)
				pauseTimeScaleLerp += AverageDeltaTime.RealDtOnUpdate;
			pausedTimeScale = Mathf.Lerp(0, 1, pauseTimeScaleLerp / PAUSE_TIME_SCALE_LERP_DURATION);
		}
	}

	/// <summary>
	/// Snaps the time scale to the new target at once, bypassing the smoothing. pausedTimeScale
	/// restarts at 0, so play resumes from a standstill.
	/// </summary>
	public void UpdatePausedTimeScale(bool paused)
	{
		pausedTimeScale = 0;
		pauseTimeScaleLerp = 0;
		UpdateTargetTimeScale();
		_timeScale = _targetTimeScale;
		Time.timeScale = timeScale;
	}

	/// <summary>
	/// Moves the scale toward the target by realDt × 24 of the gap each frame, about 40% per frame
	/// at 60 fps. Time.timeScale is written only when the value changed.
	/// </summary>
	private void UpdateTimeScale()
	{
		UpdateTargetTimeScale();

		if (!Mathf.Approximately(timeScale, _targetTimeScale))
		{
			_timeScale = Mathf.Lerp(timeScale, _targetTimeScale, AverageDeltaTime.RealDtOnUpdate * 24);
		}
		else
		{
			_timeScale = _targetTimeScale;
		}

		if (!Mathf.Approximately(timeScale, _oldTimeScale))
		{
			Time.timeScale = timeScale;
		}

		_oldTimeScale = timeScale;
	}
	
	/// <summary>
	/// Saves prefs, then destroys every object that has a Transform, this one included. It clears
	/// the singleton so the next Railrider to wake takes over.
	/// </summary>
	public static void DestroyEVERYONE()
	{
		print("DestroyEVERYONE");
		
		FastPlayerPrefs.Save();
		
		Transform[] allObjs = FindObjectsOfType(typeof(Transform)) as Transform[];
		foreach (Transform o in allObjs)
		{
			Destroy(o.gameObject);
		}
		
		_instance = null;
	}
	
	/// <summary>
	/// Sets the loading flag first so listeners see it before everything is torn down.
	/// </summary>
	public static void LoadStartup()
	{
		if (null != Instance)
			Instance.isLoadingLevel = true;
		
		DestroyEVERYONE();
		Application.LoadLevel("load_startup");
	}

	/// <summary>
	/// Set just before the interstitial shows, so the app pause it causes does not trigger Game
	/// Center re-authentication on resume.
	/// </summary>
	private bool _bPauseFromInterstitial = false;
	private bool _bHasTriedShowInterstitial = false; // Flag so that we only attempt to display the interstitial once

	/// <summary>
	/// Counts startups in prefs and never shows on the first one. It then waits until an
	/// interstitial is cached or the loading screen panel is hidden, giving up if a level load
	/// starts or the stop flag is set.
	/// </summary>
	private IEnumerator ChartBoostTryShowInterstitial()
	{
		_bHasTriedShowInterstitial = true;
		if (!isInMenu || isLoadingLevel || _shouldChartBoostStopTryingToShowInterstitial)
			yield break;
		
		int numTimesLaunched = FastPlayerPrefs.GetInt("Num_Chartboost_Startups", 0);
		numTimesLaunched++;
		FastPlayerPrefs.SetInt("Num_Chartboost_Startups", numTimesLaunched);
		
		if (1 >= numTimesLaunched)
			yield break;
		
		// Polls every 0.1 to 0.15 seconds plus one frame.
		while (!ChartBoostBinding.hasCachedInterstitial("On_Intro") && (null == camComp || null == camComp.loadingScreenPanel || camComp.loadingScreenPanel.enabled))
		{
			if (isLoadingLevel || _shouldChartBoostStopTryingToShowInterstitial)
				yield break;
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.15f));
			yield return null;
		}
		
		_bPauseFromInterstitial = true;
		ChartBoostBinding.showInterstitial("On_Intro");
	}
	
	/// <summary>
	/// Skips when not authenticated, already reporting, cancelled, or inside the 6-second throttle
	/// (unless ignoreNextTime), or when the achievement pool is missing.
	/// </summary>
	public IEnumerator ReportAllAchievements(bool waitAfterEach, bool ignoreNextTime)
	{
		if (!isPlayerAuthenticatedViaGameCenter || isReportingAchievements || cancelReportingAchievements || ((!ignoreNextTime && nextTimeToReportAllAchievements > Time.realtimeSinceStartup) || null == charComp || charComp.missionManager == null || charComp.missionManager.pool == null || charComp.missionManager.pool.achievePool == null))
			yield break;

		nextTimeToReportAllAchievements = Time.realtimeSinceStartup + 6f;
		cancelReportingAchievements = false;
		isReportingAchievements = true;
		if (isPlayerAuthenticatedViaGameCenter)
		{
			Achievement[] achievements = charComp.missionManager.pool.achievePool;
			for (int i = 0; i < achievements.Length; i++)
			{
				achievements[i].ReportAchievement(this);
				// With waitAfterEach, reports are spaced 75 to 125 ms apart in real time. The
				// cancel flag ends the loop and is consumed.
				if (waitAfterEach)
				{
					float timeToMoveOn = Time.realtimeSinceStartup + UnityEngine.Random.Range(0.075f, 0.125f);
					while (timeToMoveOn > Time.realtimeSinceStartup)
					{
						if (cancelReportingAchievements)
						{
							cancelReportingAchievements = false;
							yield break;
						}
						yield return null;
					}
				}
			}
		}

		isReportingAchievements = false;
	}
	
	/// <summary>
	/// Reports distance to board 1 and points to board 0, then all achievements with spacing.
	/// </summary>
	private IEnumerator ReportScoresAndAchievements()
	{
		if (isReportingScoresAndAchievements || cancelReportingScoresAndAchievements)
		{
			yield break;
		}
		
		isReportingScoresAndAchievements = true;

		if (null != gcLeaderBoards && 2 == gcLeaderBoards.Length)
		{
			GameCenterBinding.reportScore((long)distance, gcLeaderBoards[1].leaderboardId);
			GameCenterBinding.reportScore((long)charComp.score, gcLeaderBoards[0].leaderboardId);
		}
		
		yield return StartCoroutine(ReportAllAchievements(true, false));

		isReportingScoresAndAchievements = false;
	}
	
	/// <summary>
	/// The cancel flags are what the running coroutines poll, so setting them ends each one at its
	/// next check.
	/// </summary>
	public void StopReportingScoresAndAchievements()
	{
		StopCoroutine("ReportScoresAndAchievements");
		StopCoroutine("ReportAllAchievements");
		isReportingScoresAndAchievements = false;
		isReportingAchievements = false;
		cancelReportingScoresAndAchievements = true;
		cancelReportingAchievements = true;
	}
	
	/// <summary>
	/// Only one delayed start can wait at a time. The delay counts in real seconds and is cancelled
	/// by StopReportingScoresAndAchievements.
	/// </summary>
	public IEnumerator StartReportingScoresAndAchievements(float delay)
	{
		if (isWaitingToStartReportingScoresAndAchievements)
			yield break;
		
		StopReportingScoresAndAchievements();
		cancelReportingScoresAndAchievements = false;
		cancelReportingAchievements = false;
		
		if (0 < delay)
		{
			isWaitingToStartReportingScoresAndAchievements = true;
			
			float timeToMoveOn = Time.realtimeSinceStartup + delay;
			
			while (timeToMoveOn > Time.realtimeSinceStartup)
			{
				if (cancelReportingScoresAndAchievements)
				{
					cancelReportingScoresAndAchievements = false;
					isWaitingToStartReportingScoresAndAchievements = false;
					yield break;
				}
				yield return null;
			}
			
			isWaitingToStartReportingScoresAndAchievements = false;
		}
		
		StartCoroutine_ReportScoresAndAchievements();
	}
	
	/// <summary>
	/// Starts reporting only when it was not cancelled during the delay.
	/// </summary>
	private void StartCoroutine_ReportScoresAndAchievements()
	{
		if (cancelReportingScoresAndAchievements)
			return;
		StartCoroutine(ReportScoresAndAchievements());
	}
	
	public enum PurchaserType
	{
		Moocher = 0,
		Trout = 1,
		Tuna = 2,
		Whale = 3,
	}

	public enum AdWatcherType
	{
		Never = 0,
		Low = 1,
		Medium = 2,
		High = 3,
	}
	
	/// <summary>
	/// Classifies total spend in USD: 0 or less is Moocher, up to 1 is Trout, up to 10 is Tuna,
	/// more is Whale. Example: 4.99 is Tuna. It logs when forced or when the class changes, and
	/// Whale logs both the Any and Whale events.
	/// </summary>
	public PurchaserType UpdatePurchaserType(bool forceLog)
	{
		float dollarsSpent = FastPlayerPrefs.GetFloat("dollarsSpent", 0f);
		int dollarPurchaseCount = FastPlayerPrefs.GetInt("dollarPurchaseCount", 0);
		string savedCurrencySymbol = FastPlayerPrefs.GetString("savedCurrencySymbol", "n/a");
		string savedCurrencyCode = FastPlayerPrefs.GetString("savedCurrencyCode", "n/a");
		PurchaserType fromPrefs = (PurchaserType)FastPlayerPrefs.GetInt("purchaserType", (int)PurchaserType.Moocher);
		
		PurchaserType newPurchaserType;
		if (dollarsSpent < 0 || Mathf.Approximately(dollarsSpent, 0f))
		{
			newPurchaserType = PurchaserType.Moocher;
		}
		else if (dollarsSpent <= 1f)
		{
			newPurchaserType = PurchaserType.Trout;
		}
		else if (dollarsSpent <= 10f)
		{
			newPurchaserType = PurchaserType.Tuna;
		}
		else
		{
			newPurchaserType = PurchaserType.Whale;
		}
		
		if (forceLog || newPurchaserType != fromPrefs)
		{

			FastPlayerPrefs.SetInt("purchaserType", (int)newPurchaserType);
			
			Dictionary<string, string> paramDict = new Dictionary<string, string>();
			paramDict.Add("Money Spent", dollarsSpent.ToString("F2"));
			paramDict.Add("Purchase Count", dollarPurchaseCount.ToString("F0"));
			paramDict.Add("Currency Symbol", savedCurrencySymbol);
			paramDict.Add("Currency Code", savedCurrencyCode);
			paramDict.Add("Raw Type", newPurchaserType.ToString());
			
			string assembledFlurryEvent;
			if (PurchaserType.Moocher == newPurchaserType)
			{
				assembledFlurryEvent = "Player Segment - Purchaser Type - Never";
				FlurryBinding.logEvent(assembledFlurryEvent, false);
			}
			else
			{
				assembledFlurryEvent = "Player Segment - Purchaser Type - Any";
				FlurryBinding.logEventWithParameters(assembledFlurryEvent, paramDict, false);
			}
			
			if (PurchaserType.Whale == newPurchaserType)
			{
				assembledFlurryEvent = "Player Segment - Purchaser Type - Whale";
				FlurryBinding.logEventWithParameters(assembledFlurryEvent, paramDict, false);
			}
		}
		
		return newPurchaserType;
	}

	/// <summary>
	/// A purchase is counted only when its USD price is non-zero. Example: spent 1.99 plus 4.99
	/// gives 6.98 and moves the player to Tuna.
	/// </summary>
	public float UpdateDollarsSpent(string priceText, string currencySymbol, string currencyCode, string productIdentifier)
	{
		int dollarPurchaseCount = FastPlayerPrefs.GetInt("dollarPurchaseCount", 0);
		float dollarsSpent = FastPlayerPrefs.GetFloat("dollarsSpent", 0f);
		
		FastPlayerPrefs.SetString("savedCurrencySymbol", currencySymbol);
		FastPlayerPrefs.SetString("savedCurrencyCode", currencyCode);
		
		float priceInUsd = GetUsdPriceForProductData(priceText, currencySymbol, currencyCode, productIdentifier);
		
		if (!Mathf.Approximately(priceInUsd, 0))
		{
			dollarPurchaseCount++;
			dollarsSpent += priceInUsd;
		}
		
		FastPlayerPrefs.SetInt("dollarPurchaseCount", dollarPurchaseCount);
		FastPlayerPrefs.SetFloat("dollarsSpent", dollarsSpent);
		
		UpdatePurchaserType(false);
		
		return dollarsSpent;
	}

	/// <summary>
	/// Maps the unlock to its product id, then looks for the product in the coin, orb and gadget
	/// catalogs, in that order. Anything unmapped returns 0.
	/// </summary>
	public float GetUsdPriceForUnlock(UNLOCKS id)
	{
		if (null == camComp || null == camComp.rrShop || !camComp.rrShop.unlocksToIap.ContainsKey(id))
			return (float)0;

		string productIdentifier = camComp.rrShop.unlocksToIap[id];
		if (string.IsNullOrEmpty(productIdentifier))
			return (float)0;

		if (camComp.rrShop.coinProducts.ContainsKey(productIdentifier))
		{
			return GetUsdPriceForProduct(camComp.rrShop.coinProducts[productIdentifier]);
		}
		else if (camComp.rrShop.orbProducts.ContainsKey(productIdentifier))
		{
			return GetUsdPriceForProduct(camComp.rrShop.orbProducts[productIdentifier]);
		}
		else if (camComp.rrShop.gadgetProducts.ContainsKey(productIdentifier))
		{
			return GetUsdPriceForProduct(camComp.rrShop.gadgetProducts[productIdentifier]);
		}

		return (float)0;
	}

	public float GetUsdPriceForProduct(StoreKitProduct product)
	{
		if (null == product)
			return (float)0;

		return GetUsdPriceForProductData(product.price, product.currencySymbol, product.currencyCode, product.productIdentifier);
	}

	/// <summary>
	/// Parses the price text as a float, and a failed parse leaves 0. For any currency other than
	/// USD (a null code counts as other), a mapped unlock's non-zero default price replaces it.
	/// Example: "600" in JPY with a default of 4.99 returns 4.99.
	/// </summary>
	public float GetUsdPriceForProductData(string priceText, string currencySymbol, string currencyCode, string productIdentifier)
	{
		float priceInUsd = (float)0;
		
		if (!string.IsNullOrEmpty(priceText))
		{
			float.TryParse(priceText, out priceInUsd);
		}
		
		if (0 != string.Compare("usd", currencyCode, true) && !string.IsNullOrEmpty(productIdentifier) && null != camComp && null != camComp.rrShop && camComp.rrShop.iapToUnlocks.ContainsKey(productIdentifier))
		{
			float defaultPrice = charComp.unlockManager.GetDefaultPriceForUnlock(camComp.rrShop.iapToUnlocks[productIdentifier]);
			if (!Mathf.Approximately(0f, defaultPrice))
			{
				priceInUsd = defaultPrice;
			}
		}

		return priceInUsd;
	}
	
	/// <summary>
	/// Total ads watched: 0 is Never, 1 to 8 is Low, 9 to 16 is Medium, 17 or more is High. Logging
	/// follows the same rules as the purchaser type.
	/// </summary>
	public AdWatcherType UpdateAdWatcherType(bool forceLog)
	{
		int adsFromAdColony = FastPlayerPrefs.GetInt("adsFromAdColony", 0);
		int adsFromTapjoy = FastPlayerPrefs.GetInt("adsFromTapjoy", 0);
		int totalAds = adsFromAdColony + adsFromTapjoy;
		AdWatcherType fromPrefs = (AdWatcherType)FastPlayerPrefs.GetInt("adWatcherType", (int)AdWatcherType.Never);
		
		AdWatcherType newAdWatcherType;
		if (totalAds <= 0)
		{
			newAdWatcherType = AdWatcherType.Never;
		}
		else if (totalAds <= 8)
		{
			newAdWatcherType = AdWatcherType.Low;
		}
		else if (totalAds <= 16)
		{
			newAdWatcherType = AdWatcherType.Medium;
		}
		else
		{
			newAdWatcherType = AdWatcherType.High;
		}
		
		if (forceLog || newAdWatcherType != fromPrefs)
		{
			FastPlayerPrefs.SetInt("adWatcherType", (int)newAdWatcherType);
			
			Dictionary<string, string> paramDict = new Dictionary<string, string>();
			paramDict.Add("Total Ads", totalAds.ToString("F0"));
			paramDict.Add("AdColony", adsFromAdColony.ToString("F0"));
			paramDict.Add("Tapjoy", adsFromTapjoy.ToString("F0"));
			paramDict.Add("Raw Type", newAdWatcherType.ToString());
			
			string assembledFlurryEvent;
			if (AdWatcherType.Never == newAdWatcherType)
			{
				assembledFlurryEvent = "Player Segment - Ad Watcher Type - Never";
				FlurryBinding.logEvent(assembledFlurryEvent, false);
			}
			else
			{
				assembledFlurryEvent = "Player Segment - Ad Watcher Type - Any";
				FlurryBinding.logEventWithParameters(assembledFlurryEvent, paramDict, false);
			}
			
			if (AdWatcherType.High == newAdWatcherType)
			{
				assembledFlurryEvent = "Player Segment - Ad Watcher Type - High";
				FlurryBinding.logEventWithParameters(assembledFlurryEvent, paramDict, false);
			}
		}
		
		return newAdWatcherType;
	}

	/// <summary>
	/// Non-positive amounts are not counted, but the totals are still saved and the segment
	/// re-evaluated.
	/// </summary>
	public int UpdateCoinsFromAdColony(int positiveAmountToAdd)
	{
		int adsFromAdColony = FastPlayerPrefs.GetInt("adsFromAdColony", 0);
		int coinsFromAdColony = FastPlayerPrefs.GetInt("coinsFromAdColony", 0);

		if (0 < positiveAmountToAdd)
		{
			adsFromAdColony++;
			coinsFromAdColony += positiveAmountToAdd;
		}

		FastPlayerPrefs.SetInt("adsFromAdColony", adsFromAdColony);
		FastPlayerPrefs.SetInt("coinsFromAdColony", coinsFromAdColony);
		
		UpdateAdWatcherType(false);

		return coinsFromAdColony;
	}

	public int UpdateCoinsFromTapjoy(int positiveAmountToAdd)
	{
		int adsFromTapjoy = FastPlayerPrefs.GetInt("adsFromTapjoy", 0);
		int coinsFromTapjoy = FastPlayerPrefs.GetInt("coinsFromTapjoy", 0);

		if (0 < positiveAmountToAdd)
		{
			adsFromTapjoy++;
			coinsFromTapjoy += positiveAmountToAdd;
		}

		FastPlayerPrefs.SetInt("adsFromTapjoy", adsFromTapjoy);
		FastPlayerPrefs.SetInt("coinsFromTapjoy", coinsFromTapjoy);
		
		UpdateAdWatcherType(false);

		return coinsFromTapjoy;
	}

	/// <summary>
	/// Summary reads like "3 / 5".
	/// </summary>
	public void LogEventMultiplier(string eventName, int multiplier, int maxMultiplier, bool shouldBeTimed)
	{
		string multiplierStr = multiplier.ToString("F0");
		string maxMultiplierStr = maxMultiplier.ToString("F0");
		
		Dictionary<string, string> paramDict = new Dictionary<string, string>();
		paramDict.Add("Multiplier", multiplierStr);
		paramDict.Add("Max", maxMultiplierStr);
		paramDict.Add("Summary", multiplierStr + " / " + maxMultiplierStr);
		FlurryBinding.logEventWithParameters(eventName, paramDict, false);
	}
	
	/// <summary>
	/// Reads every value before the first yield, so the logged event describes this moment. The
	/// parameters are then added one per frame.
	/// </summary>
	public IEnumerator LogEventWeapon(string eventName, Weapon weapon, RailriderObject victim)
	{
		if (null == weapon)
			yield break;
		
		string weaponName = weapon.name;
		float weaponDuration = weapon.duration;
		float weaponRechargeTime = weapon.rechargeTime;
		int playerScore = charComp.score;
		double playerDistance = distance;
		string cycleText = GetFlurryParameterValueCycle(cycleStats.cyclesComplete);
		string stageName = null != fallingGuide.activeStage ? fallingGuide.activeStage.stageName : "NULL";
		int numRuns = runCount;
		string victimName = null == victim ? null : victim.name;
		
		yield return null;
		Dictionary<string, string> paramDict = new Dictionary<string, string>();
		
		yield return null;
		paramDict.Add("Name", weaponName);
		
		yield return null;
		paramDict.Add("Duration", weaponDuration.ToString("F0"));
		
		yield return null;
		paramDict.Add("Recharge", weaponRechargeTime.ToString("F0"));
		
		yield return null;
		paramDict.Add("Score", playerScore.ToString("F0"));
		
		yield return null;
		paramDict.Add("Distance", playerDistance.ToString("F0"));
		
		yield return null;
		paramDict.Add("Cycle", cycleText);
		
		yield return null;
		paramDict.Add("Stage Name", stageName);
		
		yield return null;
		paramDict.Add("Exact Stage", stageName + " " + cycleText);
		
		yield return null;
		paramDict.Add("Run Count", GetFlurryParameterValueRun(numRuns));

		yield return null;
		if (null != victimName)
		{
			paramDict.Add("Victim", victimName);
			yield return null;
		}

		FlurryBinding.logEventWithParameters(eventName, paramDict, false);
	}
	
	/// <summary>
	/// Skips objects flagged to ignore logging, and skips when there is no guide, since the stage
	/// name comes from it.
	/// </summary>
	public IEnumerator LogEventObject(string eventName, RailriderObject ro)
	{
		if (null == ro || ro.ignoreLogEvent || null == fallingGuide)
			yield break;
		
		string objectName = ro.name;
		ObjectType objectType = ro.objectType;
		ObstacleType obstacleType = ro.obstacleType;
		bool fromBoss = ro.fromBoss;
		double playerDistance = distance;
		string cycleText = GetFlurryParameterValueCycle(cycleStats.cyclesComplete);
		string stageName = null != fallingGuide.activeStage ? fallingGuide.activeStage.stageName : "NULL";
		int numRuns = runCount;
		
		yield return null;
		Dictionary<string, string> paramDict = new Dictionary<string, string>();
		
		yield return null;
		paramDict.Add("Name", objectName);
		
		yield return null;
		paramDict.Add("Type", objectType.ToString());
		
		yield return null;
		paramDict.Add("Obstacle Type", obstacleType.ToString());

		yield return null;
		paramDict.Add("From Boss", fromBoss ? "Yes" : "No");
		
		yield return null;
		paramDict.Add("Distance", playerDistance.ToString("F0"));
		
		yield return null;
		paramDict.Add("Cycle", cycleText);
		
		yield return null;
		paramDict.Add("Stage Name", stageName);
		
		yield return null;
		paramDict.Add("Exact Stage", stageName + " " + cycleText);
		
		yield return null;
		paramDict.Add("Run Count", GetFlurryParameterValueRun(runCount));
		
		yield return null;
		FlurryBinding.logEventWithParameters(eventName, paramDict, false);
	}
	
	/// <summary>
	/// Takes a snapshot of the mission fields first, then builds the event across frames like the
	/// other loggers.
	/// </summary>
	public IEnumerator LogEventMission(string eventName, Mission mission)
	{
		if (null == mission)
			yield break;
		
		MISSIONS mission_missionType = mission.missionType;
		float mission_completeValue = mission.completeValue;
		string mission_sDescription = mission.sDescription;
		int mission_coinReward = mission.coinReward;
		ObjectType mission_rewardType = mission.rewardType;
		int mission_difficultyFactor = mission.difficultyFactor;
		bool mission_bPersist = mission.bPersist;
		
		yield return null;
		Dictionary<string, string> paramDict = new Dictionary<string, string>();
		
		yield return null;
		paramDict.Add("Type", mission_missionType.ToString());
		
		yield return null;
		paramDict.Add("Value", ((int)mission_completeValue).ToString("F0"));
		
		yield return null;
		paramDict.Add("Description", null != mission_sDescription ? mission_sDescription : "null");
		
		yield return null;
		paramDict.Add("Reward", mission_coinReward.ToString("F0"));
		
		yield return null;
		paramDict.Add("Reward Type", mission_rewardType.ToString());
		
		yield return null;
		paramDict.Add("Difficulty", mission_difficultyFactor.ToString("F0"));
		
		yield return null;
		paramDict.Add("Persist", mission_bPersist ? "Yes" : "No");
		
		yield return null;
		FlurryBinding.logEventWithParameters(eventName, paramDict, false);
	}
	
	/// <summary>
	/// Builds the parameters one per frame and logs on the last frame.
	/// </summary>
	public IEnumerator LogEventCurrencyAdd(string eventName, int amount, string type, int baseAmount, bool withDoubler, bool withRecovery)
	{
		Dictionary<string, string> paramDict = new Dictionary<string, string>();
		
		yield return null;
		paramDict.Add("Amount", amount.ToString("F0"));
		
		yield return null;
		paramDict.Add("Type", type);
		
		yield return null;
		paramDict.Add("Base Amount", baseAmount.ToString("F0"));
		
		yield return null;
		paramDict.Add("With Doubler?", withDoubler ? "Yes" : "No");
		
		yield return null;
		paramDict.Add("With Bonus?", withRecovery ? "Yes" : "No");
		
		yield return null;
		FlurryBinding.logEventWithParameters(eventName, paramDict, false);
	}
	
	public IEnumerator LogEventCurrencyRemove(string eventName, int amount, string type)
	{
		Dictionary<string, string> paramDict = new Dictionary<string, string>();
		
		yield return null;
		paramDict.Add("Amount", amount.ToString("F0"));
		
		yield return null;
		paramDict.Add("Type", type);
		
		yield return null;
		FlurryBinding.logEventWithParameters(eventName, paramDict, false);
	}
	
	/// <summary>
	/// Counts a new run (saved through the setter) and starts a timed analytics event for it.
	/// </summary>
	public void ReadyScreenSaysGo()
	{
		print("rr: ReadyScreenSaysGo = game is starting");
		
		openAdMogo("banner", "topLeft");
		
		FlurryBinding.logEvent("Tapped Ready via Ready Screen", false);
		
		if (null != hudComp)
		{
			hudComp.SpawnSoundOnMenuSelect();
		}
		isInReadyMode = false;
		
		runCount++;
		
		Dictionary<string, string> paramDict = new Dictionary<string, string>();
		paramDict.Add("Run Count", GetFlurryParameterValueRun(runCount));
		FlurryBinding.logEventWithParameters("New Run", paramDict, true);
		
		hudComp.OnLevelStarted();
	}
	
	/// <summary>
	/// Refreshes scores before going back to the menu.
	/// </summary>
	public void ReadyScreenSaysExitToMenu()
	{
		Debug.Log("jdoe");
		FlurryBinding.logEvent("Tapped Back via Ready Screen", false);
		
		if (null != hudComp)
		{
			hudComp.SpawnSoundOnMenuBack();
		}
		isInReadyMode = false;
		
		if (null != ScoreTracker.instance)
		{
			ScoreTracker.instance.RefreshScores();
		}
		LoadMainMenuFromInGame();
	}

	/// <summary>
	/// Off iPhone, asking is turned off for good. While an alert is open it returns. Otherwise it
	/// freezes play through baseTimeScale until alertButtonClicked restores it.
	/// </summary>
	public void AskToConnectWithFacebook()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			FastPlayerPrefs.SetBool("shouldAskToConnectWithFacebook", false);
			FastPlayerPrefs.Save();
			return;
		}
		if (AlertScreenType.Invalid != _alertScreenType)
			return;
		baseTimeScale = 0f;

		_alertScreenType = AlertScreenType.ConnectWithFacebook;
		EtceteraBinding.showAlertWithTitleMessageAndButtons("Connect with Facebook?", "Enhance Verticus with additional Facebook features.", facebookConnectButtons);
	}

	/// <summary>
	/// Re-enables the prompt and tells the player it appears after a restart.
	/// </summary>
	public void ReallowAskToConnectWithFacebook()
	{
		FastPlayerPrefs.SetBool("shouldAskToConnectWithFacebook", true);
		FastPlayerPrefs.Save();

		EtceteraBinding.showAlertWithTitleMessageAndButtons("Requires Restart", "You'll be asked to connect with Facebook next time you start Verticus.", new string[]{ "OK" });
		FlurryBinding.logEvent("Reallow Connect with Facebook", false);
	}

	#endregion
}
