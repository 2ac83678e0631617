/*
 * Player character component: it holds the persistent economy (coins, shards, orbs, perk charges,
 * max multiplier), writing each value to FastPlayerPrefs whenever it is set, and it also holds the
 * state of one run (score, multiplier, health, stun, perk timers, weapon). Awake builds the
 * unlock, ability and mission managers and loads saved values; InitInterp resets run state at the
 * start of each run; Update ticks abilities, missions, stun and perk timers on every frame that is
 * not paused. HitObject is the main collision entry point. It applies pickups, multiplier,
 * currency and speed boost, and sends damaging hits to TakeDamage. TakeDamage spends Colossus,
 * Gaia, armor or health charges, and calls Die when none of them absorbs the hit. Most methods
 * reach through Railrider.Instance for HUD, camera, sequences and analytics, so they expect that
 * singleton to exist.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake marks this object DontDestroyOnLoad and registers it as rr.charComp, so one instance
/// carries saved values and run state across scene loads.
/// </summary>
public class RailriderCharacter : RailriderBase {
	
	public CosmicFuse cosmicFuse { get; set; }
	
	/// <summary>
	/// While true, the alive setter turns any false into true, and Die only resets the multiplier
	/// instead of running the death sequence.
	/// </summary>
	public bool invincible = false;
	/// <summary>
	/// Die checks this only when invincible is false; if set, Die returns after its HUD and
	/// analytics bookkeeping and never sets alive to false.
	/// </summary>
	private bool DeveloperInvincible = false;
	
	/// <summary>
	/// Set by stun objects in HitObject; Update clears it once fStunnedTimer reaches fStunnedTime,
	/// which is three seconds.
	/// </summary>
	public bool stunned = false;
	private float fStunnedTimer;
	private float fStunnedTime = 3.0f;
	
	/// <summary>
	/// The serialized minimum times the Abysm scale, e.g. 1 * 2 = 2 while Abysm attributes are
	/// active, so every reset drops the multiplier to 2 instead of 1.
	/// </summary>
	public int minMultiplier {
		get { return this._minMultiplier * this.abysmMinMultiplierScale; }
	}
	[SerializeField] private int _minMultiplier = 1;
	/// <summary>
	/// The getter adds the Abysm bonus to the stored value, but the setter stores its argument
	/// without that bonus, capped at _maxMultiplierCap and persisted; e.g. stored 98 plus a step of
	/// 5 gives 103, which is capped to 100.
	/// </summary>
	public int maxMultiplier {
		get { return (this._maxMultiplier + this.abysmMaxMultiplierAddition); }
		set {
			this._maxMultiplier = Mathf.Min(value, this._maxMultiplierCap);
			FastPlayerPrefs.SetInt("maxMultiplier", this._maxMultiplier);
			// Running the multiplier setter again also clamps the current multiplier to the new
			// bounds, e.g. a multiplier of 8 drops to 5 when the maximum falls to 5.
			this.multiplier = this.multiplier; // reset value so presentation renderers notice a change.
		}
	}
	[SerializeField] private int _maxMultiplier = 5;
	
	/// <summary>
	/// Temporary label text set by AssignWeapon and TryShowSteppedMaxMultiplier; each of them
	/// schedules EmptyMaxMultiplierLabelText three seconds later to clear it.
	/// </summary>
	private string _maxMultiplierLabelText = string.Empty;
	public string maxMultiplierLabelText { get { return this._maxMultiplierLabelText; } }
	/// <summary>
	/// Raised by TryStepMaxMultiplier and consumed by TryShowSteppedMaxMultiplier, so the increase
	/// is announced once.
	/// </summary>
	protected bool _wasMaxMultiplierStepped = false;
	public bool wasMaxMultiplierStepped { get { return this._wasMaxMultiplierStepped; } }
	/// <summary>
	/// Amount added to the stored max multiplier each time a run beats the saved record of
	/// completed cycles.
	/// </summary>
	public int maxMultiplierStep = 5;
	[SerializeField] private int _maxMultiplierCap = 100;
	
	public GameObject soundOnSuitPowerup;
	public GameObject soundOnActivateMagnet;
	public GameObject soundOnMultiplierLose;
	public GameObject soundOnMultiplierMax;
	public GameObject soundOnThrusters;
	/// <summary>
	/// Transform of the spawned thruster sound; CreateThrusterParticles parents it to the movement
	/// transform so the sound follows the player.
	/// </summary>
	protected Transform soundOnThrustersTransformer;
	public GameObject soundOnDailyBonus;
	public GameObject soundOnMissionComplete;
	public GameObject soundOnRegenHealth;
	public GameObject soundOnRepairArmor;
	public GameObject soundOnChargePunch;
	public GameObject soundOnCycleCompleteA;
	public GameObject soundOnCycleCompleteB;
	public GameObject[] soundOnPassBy;
	public GameObject[] soundOnArmorDamage;
	/// <summary>
	/// True only after CreateThrusterParticles runs with index 1 while alive and not loading a
	/// level; DestroyThrusterParticles clears it.
	/// </summary>
	[HideInInspector] public bool isSuperThrusterOn;
	
	/// <summary>
	/// The private setter writes to FastPlayerPrefs on every change, and SetCoins is the public way
	/// in; FastPlayerPrefs.Save is called separately, e.g. in Die and in the reward handlers.
	/// </summary>
	[SerializeField] private int _coins = 0;
	public int coins {
		get { return this._coins; }
		private set { 
			this._coins = value; 
			FastPlayerPrefs.SetInt("coins", this._coins);
		}
	}
	public void SetCoins(int newCoins) {
		this.coins = newCoins;

	}
	
	/// <summary>
	/// Same pattern as coins: every set is written to prefs, and the public route is
	/// SetArmorShards.
	/// </summary>
	[SerializeField] private int _armorShards = 0;
	public int armorShards {
		get { return this._armorShards; }
		private set { this._armorShards = value; FastPlayerPrefs.SetInt("armorShards", this._armorShards); }
	}
	public void SetArmorShards(int newArmorShards) {
		this.armorShards = newArmorShards;
	}

	/// <summary>
	/// Same persisted pattern; Awake loads it through SetHealthOrbs, which also prints a log line.
	/// </summary>
	[SerializeField] private int _healthOrbs = 0;
	public int healthOrbs {
		get { return this._healthOrbs; }
		private set { 
			this._healthOrbs = value;
			FastPlayerPrefs.SetInt("healthOrbs", this._healthOrbs); 
		}
	}
	public void SetHealthOrbs(int newHealthOrbs) {
		print ("SetHealthOrbs");
		this.healthOrbs = newHealthOrbs;
	}
	
	/// <summary>
	/// Same persisted pattern; TrySaveEarth compares this against the cost of a continue.
	/// </summary>
	[SerializeField] private int _powerOrbs = 0;
	public int powerOrbs {
		get { return this._powerOrbs; }
		private set { this._powerOrbs = value; FastPlayerPrefs.SetInt("powerOrbs", this._powerOrbs); }
	}
	public void SetPowerOrbs (int newPowerOrbs) {
		this.powerOrbs = newPowerOrbs;
	}
	
	/// <summary>
	/// Per-run counter that is not persisted.
	/// </summary>
	private int _coinsThisGame = 0;
	public int coinsThisGame {
		get { return this._coinsThisGame; }
		set { this._coinsThisGame = value; }
	}
	/// <summary>
	/// Kept in memory only and never written to prefs.
	/// </summary>
	private int _orbsThisGame = 0; // counts power orbs collected during a RunStart/GameOver interval
	public int orbsThisGame {	// used to save Missions progress during a run.
		get { return this._orbsThisGame; }
		set { this._orbsThisGame = value; }
	}
	
	/// <summary>
	/// Awake initializes each weapon that is assigned, but UpdateAvailableUnlocks writes
	/// isAvailable on all four without null checks, so all four must be assigned in the inspector.
	/// </summary>
	public Weapon_GatlingGun weapon_GatlingGun;
	public Weapon_FlameThrower weapon_FlameThrower;
	public Weapon_Laser weapon_Laser;
	public Weapon_Missile weapon_Missile;
	/// <summary>
	/// Set by AssignWeapon to the missile weapon or to null; Die, HitObject and FireWeapon act on
	/// it only while it is active.
	/// </summary>
	private Weapon _currentWeapon;
	public Weapon currentWeapon {
		get { return this._currentWeapon; }
		set { this._currentWeapon = value; }
	}
	
	public bool gatlingAvailable = false;
	public bool flameAvailable = false;
	public bool laserAvailable = false;
	public bool missileAvailable = false;
	/// <summary>
	/// True only when Shoot_Missile is unlocked; AssignWeapon and AreWeaponsAvailable read it.
	/// </summary>
	private bool weaponAvailable = false;

	/// <summary>
	/// Persisted as 0 or 1; Awake loads the backing field directly, so loading does not rewrite the
	/// pref.
	/// </summary>
	private bool _enoughToBuyPerk = false;
	public bool enoughToBuyPerk {
		get { return this._enoughToBuyPerk; }
		set {
			this._enoughToBuyPerk = value;
			FastPlayerPrefs.SetInt("enoughToBuyPerk", value ? 1 : 0);
		}
	}
	private bool _enoughToBuyRefill = false;
	public bool enoughToBuyRefill {
		get { return this._enoughToBuyRefill; }
		set {
			this._enoughToBuyRefill = value;
			FastPlayerPrefs.SetInt("enoughToBuyRefill", value ? 1 : 0);
		}
	}
	
	// no longer attached to the player model
	public GameObject[] punchParticlePool;
	/// <summary>
	/// Indexed by CreateThrusterParticles; slot 1 also starts the super thruster sound.
	/// </summary>
	public GameObject[] thrusterParticlePool;
	/// <summary>
	/// Slot 0 is spawned on the player when Colossus or armor absorbs a hit.
	/// </summary>
	public GameObject[] damageParticlePool;
	/// <summary>
	/// Slots used in this class: 0 for the magnet, 1 for the uber effect on the player, 2 for the
	/// uber effect in front of the camera, 3 for Gaia, 4 for Colossus.
	/// </summary>
	public GameObject[] effectParticlePool;
	
	/// <summary>
	/// Kept so the Deactivate methods can destroy these effects and the Activate methods do not
	/// spawn a second copy while one exists.
	/// </summary>
	private GameObject magnetEffect;
	private GameObject uberEffect;
	private GameObject uberCamEffect;
	
	/// <summary>
	/// Runtime instances that are excluded from Unity serialization; CreateThrusterParticles fills
	/// spineInst, and DestroyThrusterParticles tears all of them down.
	/// </summary>
	[System.NonSerialized] public GameObject spineInst;
	[System.NonSerialized] public GameObject spineLeftInst;
	[System.NonSerialized] public GameObject spineRightInst;
	[System.NonSerialized] public GameObject leftArmInst;
	[System.NonSerialized] public GameObject rightArmInst;
	[System.NonSerialized] public GameObject leftLegInst;
	[System.NonSerialized] public GameObject rightLegInst;
	
	/// <summary>
	/// Refreshed from the ability manager by UpdateShootLevel.
	/// </summary>
	[SerializeField] private int _shootLevel = 0;
	public int shootLevel { get { return this._shootLevel; } }
	
	[SerializeField] private float _shootDistance = 5.0f;
	/// <summary>
	/// Grows the base distance by up to half with speed; at speed 60 the clamp gives 0.5, so 5 *
	/// 1.25 = 6.25, and at speed 120 or more the result is 5 * 1.5 = 7.5.
	/// </summary>
	public float shootDistance { get { return this._shootDistance * (1.0f + 0.5f * MathS.Clamp(Railrider.Instance.movComp.speed / 120f, 0.0f, 1.0f)); } }
	
	public RailriderObject lockedTarget;
	
	/// <summary>
	/// Returns false until Awake has created the unlock manager.
	/// </summary>
	public bool hasCoinDoubler {
		get {
			if (this.unlockManager == null) {
				return false;
			}
			return this.unlockManager.QueryUnlock(UNLOCKS.Purchase_Coin_Doubler);
		}
	}
	
	public bool hasOrbDoubler {
		get {
			if (this.unlockManager == null) {
				return false;
			}
			return this.unlockManager.QueryUnlock(UNLOCKS.Purchase_Orb_Doubler);
		}
	}
	
	/// <summary>
	/// Because of the setter, alive can become false only while invincible is false.
	/// </summary>
	[SerializeField] private bool _alive = true;
	public bool alive { 
		get { return this._alive; }
		set { this._alive = !this.invincible ? value : true; } 
	}
	
	/// <summary>
	/// Damage grace deadline, measured on rr.time; TakeDamage and stun hits set it to now plus
	/// delayBeforeNextDamage, and damage or stun hits before then are ignored.
	/// </summary>
	protected float _nextDamageTime;
	public float nextDamageTime {
		get { return this._nextDamageTime; }
		set { this._nextDamageTime = value; }
	}

	public float delayBeforeNextDamage = 3.0f;
	
	/// <summary>
	/// The setter clamps the stored value to 0..100, so the 200 assigned by the refill paths ends
	/// up as 100; the pref key comes from GetSaveKeyForCharacterHealth.
	/// </summary>
	protected int _health = 100;
	public int health {
		get { return this._health; }
		set {
			this._health = Mathf.Clamp(value, 0, 100);
			FastPlayerPrefs.SetInt(this.GetSaveKeyForCharacterHealth(), value);
		}
	}
	
	/// <summary>
	/// When it reaches 100 or more, this counter turns into one extra health charge (if
	/// Health_Ability is unlocked and a health ability exists) and drops back to 0; it needs both
	/// managers, so it is usable only after Awake.
	/// </summary>
	private int _vampAmount;
	public int vampAmount {
		get {
			return this._vampAmount;
		}
		set {
			this._vampAmount = value;
			FastPlayerPrefs.SetInt("vampAmount", this._vampAmount);
			
			if (this._vampAmount >= 100) {
				Ability_Health health = this.abilityManager.abilities[AbilityType.Health] as Ability_Health;
				if (this.unlockManager.QueryUnlock(UNLOCKS.Health_Ability) && health != null) {
					health.amount += 1;
				}
				this._vampAmount = 0;
			}
		}
	}
	
	/// <summary>
	/// Cooldown for increases driven by danger; dangerMultiplierInterval sets its length in rr.time
	/// units.
	/// </summary>
	protected float _nextDangerMultiplierTime;
	public float nextDangerMultiplierTime {
		get { return this._nextDangerMultiplierTime; }
		set { this._nextDangerMultiplierTime = value; }
	}
	public float dangerMultiplierInterval = 1.0f;
	
	[SerializeField] private int _multiplier = 1;
	/// <summary>
	/// Side effects run only while the singleton and fallingGuide exist and the current value is
	/// below the maximum; the clamp at the end always runs.
	/// </summary>
	public int multiplier {
		get { return this._multiplier; }
		set {
			Railrider rr = Railrider.Instance;
			if (null != rr && null != rr.fallingGuide) {
				if (this._multiplier < this.maxMultiplier) {
					// The log and the flash use the old value; a request equal to minMultiplier is
					// never announced as an increase.
					if (value > this._multiplier && value != this.minMultiplier) {
						rr.LogEventMultiplier("Multiplier Increased", this.multiplier, this.maxMultiplier, false);
						if (null != rr.hudComp) {
							rr.hudComp.FlashMultiplier();
						}
					}
					// Example: min 1, max 5, current 4, setting 5 logs an increase, plays the max
					// sound and selects dialogue; a later setting of 6 while at 5 skips all of
					// this and stays at 5.
					if (value == this.maxMultiplier) {
						Transform sourceTransform = rr.prefabManager.Spawn(
							this.soundOnMultiplierMax, rr.movComp.transform.position, rr.movComp.transform.rotation
						);
						if (null != sourceTransform) {
							sourceTransform.parent = rr.movComp.transform;
						}
						rr.LogEventMultiplier("Multiplier Maxed", this.multiplier, this.maxMultiplier, true);

						rr.dialogueController.SelectContextualDialogue(DialogueContext.max_multiplier);
					}
					// Any requested value of 5 or more, even one the clamp will reduce, is
					// reported through SetMultiplier10X.
					if (value >= 5 && null != this.missionManager) {
						this.missionManager.SetMultiplier10X();
					}
				}
			}
			// This clamp runs even without the singleton, so values set during Awake or InitInterp
			// stay within bounds.
			this._multiplier = Mathf.Clamp(value, this.minMultiplier, this.maxMultiplier);
		}
	}
	
	/// <summary>
	/// The multiplier just before the last reset that lowered it, recorded by ResetMultiplier.
	/// </summary>
	private int _lastMultiplier = 1;
	public int lastMultiplier {
		get { return this._lastMultiplier; }
	}
	
	/// <summary>
	/// Stays at 1 until UpdateAvailableUnlocks finds the magnet unlocked; it is then 8, or 16 with
	/// the magnet upgrade.
	/// </summary>
	private float _fMagnetRadius = 1.0f;
	public float fMagnetRadius {
		get { return this._fMagnetRadius; }
	}
	
	/// <summary>
	/// Persisted on every set; Awake loads the backing fields directly so loading does not rewrite
	/// them.
	/// </summary>
	private int _nMagnetCharge;
	public int nMagnetCharge {
		get { return _nMagnetCharge; }
		set { _nMagnetCharge = value; FastPlayerPrefs.SetInt("MagnetCharge", _nMagnetCharge); }
	}
	private int _nUberCharge;
	public int nUberCharge {
		get { return _nUberCharge; }
		set { _nUberCharge = value; FastPlayerPrefs.SetInt("UberCharge", _nUberCharge); }
	}
	
	public GameObject magnetCollider;
	private GameObject magnetInst;
	
	/// <summary>
	/// Overwritten by ActivateUberCoin from the unlock stage, and 0 when no stage is unlocked.
	/// </summary>
	private float fUberTime = 5.0f;
		
	/// <summary>
	/// The Available flags are recomputed by UpdateAvailableUnlocks; the Active flags are set by
	/// the Activate methods and cleared by the Deactivate methods or PerkTimerComplete.
	/// </summary>
	private bool bMagnetAvailable;		
	private bool bMagnetActive;
	private float fMagnetTime = 0.0f; 
	
	private bool bUberCoinAvailable;
	private bool bUberCoinActive = false;

    /// <summary>
    /// Update advances a slot's timer only while its Time is nonzero; on expiry it calls
    /// PerkTimerComplete with that slot's perk and zeroes the slot.
    /// </summary>
    public float perkSlot1Timer = 0f;
    public float perkSlot1Time = 0f;
    UNLOCKS perkTimed1 = UNLOCKS.Invalid;
    public float perkSlot2Time = 0f;
    public float perkSlot2Timer = 0f;
    UNLOCKS perkTimed2 = UNLOCKS.Invalid;
    public float perkSlot3Time = 0f;
    public float perkSlot3Timer = 0f;
    UNLOCKS perkTimed3 = UNLOCKS.Invalid;

	private UnlockManager _unlockManager;
	public UnlockManager unlockManager { get { return this._unlockManager; } }
	
    private PerkUnlock[] curAssignedPerks = null;
    
	private AbilityManager _abilityManager;
	public AbilityManager abilityManager { get { return this._abilityManager; } }
	
	private MissionManager _missionManager;
	public MissionManager missionManager { get { return this._missionManager; } }

	/// <summary>
	/// Cleared in InitInterp and raised on the first high-score pass of a run, so the high-score
	/// dialogue plays once per run.
	/// </summary>
	public bool wasLocalHighScoreBroken { get; private set; }
	private int _LocalHighScore = 0;
	public int LocalHighScore {
		get { return this._LocalHighScore; }
		set { this._LocalHighScore = value; }
	}
	/// <summary>
	/// Writes the value without flushing; flushing needs FastPlayerPrefs.Save.
	/// </summary>
	public void SaveLocalHighScore() {
		FastPlayerPrefs.SetInt("LocalHighScore", this.LocalHighScore);
	}
	
	private int _score = 0;
	/// <summary>
	/// Outside active play (no singleton, in credits, or no fallingGuide) the setter zeroes the
	/// score and returns, so nothing is counted there and InitInterp's reset works at any time.
	/// </summary>
	public int score {
		get { return this._score; }
		set { 
			Railrider rr = Railrider.Instance;
			if (null == rr || true == rr.isInCredits || null == rr.fallingGuide) {
				this._score = 0;
				return;
			}
			
			int lastScore = this._score;
			this._score = value;
			// Missions receive the difference, e.g. 40 to 100 reports 60; the mission manager must
			// exist, so the score must not be set before Awake.
			this._missionManager.SetPointsEarned(this._score - lastScore);
			
			// lastScore > 0 means the first points of a run never count as a record; with
			// LocalHighScore 0, going 0 to 50 changes nothing, and 50 to 60 sets it to 60.
			if (lastScore > 0 && value > lastScore && value > this.LocalHighScore) {
				if (!this.wasLocalHighScoreBroken) {
					this.wasLocalHighScoreBroken = true;

					rr.dialogueController.SelectContextualDialogue(DialogueContext.breaking_personal_high_score);
					// Only when the old record exceeds 499 and no score graphic is pending (table
					// value below zero) does this queue Graphic_PlayerScore at the current interp
					// and reset the auto-spawn interp.
					if (this.LocalHighScore > 499 && null != rr.graphicManager && 
						rr.graphicManager.shouldSpawnGraphicTable[ObjectType.Graphic_PlayerScore] < 0
					) {
						rr.graphicManager.shouldSpawnGraphicTable[ObjectType.Graphic_PlayerScore] = rr.movComp.interp;
						rr.graphicManager.nextAutoSpawnInterp = 0.0;
					}
				}
				this.LocalHighScore = value;
			}
		}
	}
	
	private int _deathCount = 0;
	public int deathCount {
		get { return this._deathCount; }
		set { this._deathCount = value; }
	}
	
	/// <summary>
	/// IncreaseMultiplier sets these to 1, and Update lowers them by 2 per second, so each glow
	/// fades in about half a second.
	/// </summary>
	protected float _boostGlowMult = 0.0f;
	public float boostGlowMult { get { return this._boostGlowMult; } }
	
	protected float _missGlowMult = 0.0f;
	public float missGlowMult { get { return this._missGlowMult; } }
	
	// Fall Ability
	private bool _bRecordFreefall = true;
	public bool bRecordFreefall {
		get { return this._bRecordFreefall; }
		set { this._bRecordFreefall = value; }
	}
	
	public float vulcanusDurationAttributeScale = 1.5f;
	public float vulcanusRechargeAttributeScale = 0.95f;
	/// <summary>
	/// Applied in AssignWeapon; set by ActivateVulcanusAttributes and restored to 1 by
	/// DeactivateVulcanusAttributes.
	/// </summary>
	float vulcanusWeaponDurationScale = 1.0f;
	float vulcanusWeaponRechargeScale = 1.0f;
	
	public int abysmMinMultiplierAttribute = 2;
	public int abysmMaxMultiplierAttribute = 5;
	/// <summary>
	/// These feed minMultiplier and maxMultiplier; the Abysm activate and deactivate methods write
	/// them.
	/// </summary>
	int abysmMinMultiplierScale = 1;
	int abysmMaxMultiplierAddition = 0;
	
	bool _usingGaiaAttribute = false;
	/// <summary>
	/// While true, TakeDamage spends Gaia charges before armor or health.
	/// </summary>
	public bool usingGaiaAttribute {
		get { return this._usingGaiaAttribute; }
		set { this._usingGaiaAttribute = value; }
	}
	bool _usingColossusAttribute = false;
	/// <summary>
	/// While true, TakeDamage spends Colossus charges first; InitInterp clears it through
	/// ResetColossusAttributeUsed.
	/// </summary>
	public bool usingColossusAttribute {
		get { return this._usingColossusAttribute; }
		set { this._usingColossusAttribute = value; }
	}
	/// <summary>
	/// Cleared when a boss arm hits during a boss sequence; CheckDodgedArmSwing reports a dodge if
	/// it is still true and then sets it back to true.
	/// </summary>
	bool dodgedArm = true;
	bool colossusAttributeUsed = false;
	
	/// <summary>
	/// Run-start reset, called after the base class has placed the rider; it restores life, health,
	/// score, multiplier and timers, then recomputes unlocked perks and clears thruster effects and
	/// labels.
	/// </summary>
	public override void InitInterp(double initialInterp, Vector3 initialPos, Quaternion initialRot) {
		base.InitInterp(initialInterp, initialPos, initialRot);
		this.alive = true;
		this.wasLocalHighScoreBroken = false;
		this._wasMaxMultiplierStepped = false;

		// Fills health and health charges before the run; health 200 is stored as 100 by the
		// clamp.
		this.CompletelyAndRetardedlyRefillHealth();
		// Goes through the score setter, which also zeroes the score when play is not active.
		this.score = 0;
		this.deathCount = 0;
		// Clamped up to minMultiplier, e.g. to 2 under Abysm.
		this.multiplier = 1;
		this.nextDamageTime = 0.0f;
		this.nextDangerMultiplierTime = 0.0f;
		
		this.DestroyThrusterParticles();
		
		// Also ejects any active weapon and recomputes magnet radius, shoot level and distance.
		this.UpdateAvailableUnlocks();
		
		this.EmptyMaxMultiplierLabelText();
		
		this.ResetColossusAttributeUsed();
	}
	
	/// <summary>
	/// Static, so listeners need no reference to the instance; it is raised on every Die call,
	/// including invincible ones.
	/// </summary>
	public static event System.Action onDeathEvent;

	/// <summary>
	/// Order matters here: the unlock manager is built before the ability manager that takes it,
	/// and both exist before any setter that reads them.
	/// </summary>
	public override void Awake () {
		base.Awake();
		
		print("railrider character awake");
		Railrider rr = Railrider.Instance;
		this._unlockManager = new UnlockManager();
		this._abilityManager = new AbilityManager(this.unlockManager);
		this._missionManager = new MissionManager();
		
		if (rr) {
			rr.charComp = this;
		}
		// Writes the backing fields so loading does not write the same values straight back.
		this._enoughToBuyPerk = FastPlayerPrefs.GetInt("enoughToBuyPerk", 0) == 0 ? false : true;
		this._enoughToBuyRefill = FastPlayerPrefs.GetInt("enoughToBuyRefill", 0) == 0 ? false : true;
		
		DontDestroyOnLoad(this.gameObject);
		
		// Goes through the setter: the saved value is capped, written back, and the current
		// multiplier is re-clamped.
		this.maxMultiplier = FastPlayerPrefs.GetInt("maxMultiplier", 5);
		// These loaders go through setters, so each one also rewrites its pref.
		this.SetCoins(FastPlayerPrefs.GetInt("coins", 0));
		this.SetArmorShards(FastPlayerPrefs.GetInt("armorShards", 0));
		this.SetHealthOrbs(FastPlayerPrefs.GetInt("healthOrbs", 0));
		this.SetPowerOrbs(FastPlayerPrefs.GetInt("powerOrbs", 0));
		
		this._nMagnetCharge = FastPlayerPrefs.GetInt("MagnetCharge", 0);
		this._nUberCharge = FastPlayerPrefs.GetInt("UberCharge", 0);
		
		this._vampAmount = FastPlayerPrefs.GetInt("vampAmount", 0);
		
		// Set directly to bypass the score setter and its mission reporting.
		this._score = 0;
		this._deathCount = 0;
		
		// Each weapon is initialized only if it is assigned.
		if (null != this.weapon_GatlingGun) {
			this.weapon_GatlingGun.Initialize(false);
		}
		if (null != this.weapon_FlameThrower) {
			this.weapon_FlameThrower.Initialize(false);
		}
		if (null != this.weapon_Laser) {
			this.weapon_Laser.Initialize(false);
		}
		if (null != this.weapon_Missile) {
			this.weapon_Missile.Initialize(false);
		}
		this.LocalHighScore = FastPlayerPrefs.GetInt("LocalHighScore", 0);
	}

	/// <summary>
	/// Uses Railrider.Instance without a null check; nothing in this method runs while paused or in
	/// ready mode.
	/// </summary>
	void Update () {
		Railrider rr = Railrider.Instance;
		if (rr.isPaused || rr.isInReadyMode) {
			return;
		}
		
		// Abilities tick even during credits; mission timing below does not.
		this.abilityManager.Think();
		if (false == rr.isInCredits) {
			// Survival time for the one-health mission accumulates only during live play;
			// TakeDamage zeroes it.
			if (this.alive &&
				null != rr.fallingGuide && 
				false == rr.isLoadingRailrider && 
				false == rr.isLoadingLevel && 
				false == rr.isPaused && 
				false == rr.isInStartup && 
				false == rr.isInMenu && 
				false == rr.isInSettings && 
				false == rr.isInShop && 
				false == rr.isInMissions &&
				false == rr.isInReadyMode
			) {
				this._missionManager.SetSurviveSecondsOneHealth(Time.deltaTime);
			}
			this._missionManager.CheckMissionComplete();
		}
		
		// The timer keeps counting after stun ends; stunned turns false once three seconds have
		// passed since the last stun hit.
		this.fStunnedTimer += Time.deltaTime;
		if (fStunnedTimer >= fStunnedTime) { stunned = false; }
		
        // The three perk slots are handled the same way; after a slot completes, its perk is reset
        // to Invalid so a stale id cannot fire again.
        if (perkSlot1Time != 0f)
        {
            perkSlot1Timer += Time.deltaTime;
            if (perkSlot1Timer >= perkSlot1Time)
            {
                this.PerkTimerComplete(perkTimed1);
                perkSlot1Timer = 0f;
                perkSlot1Time = 0f;
                perkTimed1 = UNLOCKS.Invalid; 
            }
        }

        if (perkSlot2Time != 0f)
        {
            perkSlot2Timer += Time.deltaTime;
            if (perkSlot2Timer >= perkSlot2Time)
            {
                PerkTimerComplete(perkTimed2);
                perkSlot2Timer = 0f;
                perkSlot2Time = 0f;
                perkTimed2 = UNLOCKS.Invalid;
            }
        }

        if (perkSlot3Time != 0f)
        {
            perkSlot3Timer += Time.deltaTime;
            if (perkSlot3Timer >= perkSlot3Time)
            {
                PerkTimerComplete(perkTimed3);
                perkSlot3Timer = 0f;
                perkSlot3Time = 0f;
                perkTimed3 = UNLOCKS.Invalid;
            }
        }
		// Accumulates time spent at a multiplier of 10 or more for missions.
		if (multiplier >= 10) {
			this.missionManager.SetSecondsWithTenMultiplier(Time.deltaTime);
		}
		
		// Decays each glow only while it is positive.
		if (this._boostGlowMult > 0.0f) { this._boostGlowMult -= Time.deltaTime * 2.0f; }
		if (this._missGlowMult > 0.0f) { this._missGlowMult -= Time.deltaTime * 2.0f; }
	}
	
	/// <summary>
	/// With a health ability present, sets health to 200 (stored as 100), fills charges to maximum
	/// and restarts regen; without one, health goes to 0.
	/// </summary>
	public void CompletelyAndRetardedlyRefillHealth() {
		Ability_Health health = this.abilityManager.abilities[AbilityType.Health] as Ability_Health;
		if (health != null) {
			this.health = 200;
			health.amount = health.maxAmount;
			health.ResetRegen();
		} else {
			this.health = 0;
		}
	}

	/// <summary>
	/// Counts the death, raises the event, restores HUD alpha, closes analytics timers, fills the
	/// game-over stats and removes the perk timers; only after that does it choose between a
	/// multiplier reset (invincible), an early return (DeveloperInvincible) and a full death.
	/// </summary>
	public void Die () {
		this._deathCount++;
		
		if (null != onDeathEvent) {
			onDeathEvent();
		}
		
		// need this because game over screen makes buttons look dark when healthbar is meant to be red 
		// and gem appears to be pressed on game end.
		Railrider rr = Railrider.Instance;
		if (null != rr.hudComp && null != rr.hudComp.hudElements) {
			rr.hudComp.hudElements.SetHUDAlpha(1.0f);
		}
		
		FlurryBinding.endTimedEvent("New Run", null);
		rr.cycleStats.ResetValues();
		// Game-over slots in use: 0 is score, 1 is distance, 2 is completed cycles.
		rr.gameOverStats[0].statValue = this.score;
		rr.gameOverStats[1].statValue = (float)rr.distance;
		rr.gameOverStats[2].statValue = rr.cycleStats.cyclesComplete;

		FlurryBinding.endTimedEvent("Multiplier Maxed");
		
		rr.hudComp.DespawnUberTimer();
		rr.hudComp.DespawnMagnetTimer();

		if (this.invincible == false) {
			if (this.DeveloperInvincible) {
				return;
			}
			
			Ability_Health ability = this.abilityManager.abilities[AbilityType.Health] as Ability_Health;
			if (ability != null) {
				ability.ResetRegen ();
			}
		
			this.DestroyThrusterParticles();

			// Untargets and forgets all locked targets so none stay marked after death.
			if (currentWeapon != null && currentWeapon.isActive) {
				foreach (RailriderObject target in currentWeapon.roTargets.Keys) {
					if (null != target) {
						target.isTargeted = false;
					}
				}
				currentWeapon.roTargets.Clear();
			}

			// flurry death event before isAlive is set to false
			string exactCycle = rr.GetFlurryParameterValueCycle(rr.cycleStats.cyclesComplete);
			string exactStageName = rr.fallingGuide.activeStage.stageName;

			Dictionary<string, string> eventParams = new Dictionary<string, string>();
			// F0 formats without decimals, e.g. a distance of 123.6 becomes "124".
			eventParams.Add("Count", this.deathCount.ToString("F0"));
			eventParams.Add("Score", this.score.ToString("F0"));
			eventParams.Add("Distance", rr.distance.ToString("F0"));
			eventParams.Add("Cycle", exactCycle);
			eventParams.Add("Stage Name", exactStageName);
			eventParams.Add("Exact Stage", exactStageName + " " + exactCycle);
			eventParams.Add("Run Count", rr.runCount.ToString("F0"));
			FlurryBinding.logEventWithParameters("Death", eventParams, false);
			// InitInterp resets deathCount, so these milestones count deaths within one run,
			// including deaths after continues through TrySaveEarth; past five, only "Death" is
			// logged.
			if (this.deathCount == 1) {
				FlurryBinding.logEventWithParameters("First Death", eventParams, false);
			} else if (this.deathCount == 2) {
				FlurryBinding.logEventWithParameters("Second Death", eventParams, false);
			} else if (this.deathCount == 3) {
				FlurryBinding.logEventWithParameters("Third Death", eventParams, false);
			} else if (this.deathCount == 4) {
				FlurryBinding.logEventWithParameters("Fourth Death", eventParams, false);
			} else if (this.deathCount == 5) {
				FlurryBinding.logEventWithParameters("Fifth Death", eventParams, false);
			}
			
			this.alive = false;
			
			rr.modComp.PlayDeathAnimation();
			
			if (null != rr.splosionScene) {
				// Enters the explosion scene two seconds later, after the death animation has
				// started.
				rr.splosionScene.Invoke("Enter", 2.0f);
			}
			FastPlayerPrefs.Save();
			rr.firstTimePlayed = false;
			FastPlayerPrefs.SetInt("firstTimePlayed", 0);
			rr.SaveLocalHighDistance();
			this.SaveLocalHighScore();
			
			rr.hudComp.ClearRegenBlocks(true);
			rr.hudComp.DeactivateHUDButtons();
		} else {
			this.ResetMultiplier();
		}
	}
	/// <summary>
	/// Handles the end of a timed perk; the magnet case destroys only the collider, the uber case
	/// clears the uber sequence only if it is current, and any other id does nothing.
	/// </summary>
	void PerkTimerComplete(UNLOCKS id) {
        if (id == UNLOCKS.Pickup_Magnet) {
            // DEACTIVATE THE MAGNET
			bMagnetActive = false;
			Destroy(magnetInst);
			magnetInst = null;
        } else if (id == UNLOCKS.Uber_Coin) {
            // DEACTIVATE THE UBER
			bUberCoinActive = false;
			Railrider rr = Railrider.Instance;
			if (null != rr) {
				if (rr.sequenceManager.uberSequence == rr.sequenceManager.CurrentSequence || 
					rr.sequenceManager.uberStreamSequence == rr.sequenceManager.CurrentSequence
				   ) {
					rr.sequenceManager.CurrentSequence = null;
				}
			}
        }
	}
	/// <summary>
	/// Random.Range with int bounds excludes 100, so randIndex &lt;= 4 matches 5 of 100 values,
	/// which gives the upgrade dialogue a 5% chance.
	/// </summary>
	public void DeactivateMagnet(bool withDialog) {
		bMagnetActive = false;
		
		Destroy(magnetInst);
		magnetInst = null;
		
		Railrider rr = Railrider.Instance;
		
		int randIndex = UnityEngine.Random.Range(0, 100);
		if (randIndex <= 4 && this.unlockManager.QueryUnlock(UNLOCKS.Pickup_Magnet_Upgrade) && withDialog) {
			rr.dialogueController.ShowDialogue(EDialogueID.dialogue_upgrade_powerup_duration, true); 
		}

		if (magnetEffect) {
			DestroyImmediate(magnetEffect);
			this.magnetEffect = null;
		}
	}
	/// <summary>
	/// Clears the current sequence only when it is one of the two uber sequences; the 5% upgrade
	/// dialogue is rolled only in that case.
	/// </summary>
	public void DeactivateUberCoin(bool withDialog) {
		bUberCoinActive = false;
		
		Railrider rr = Railrider.Instance;
		if (null != rr) {
			if (rr.sequenceManager.uberSequence == rr.sequenceManager.CurrentSequence || 
				rr.sequenceManager.uberStreamSequence == rr.sequenceManager.CurrentSequence
			   ) {
				rr.sequenceManager.CurrentSequence = null;

				int randIndex = UnityEngine.Random.Range(0, 100);
				if (randIndex <= 4 && this.unlockManager.QueryUnlock(UNLOCKS.Uber_Upgrade) && withDialog) {
					rr.dialogueController.ShowDialogue(EDialogueID.dialogue_upgrade_powerup_duration, true);
				}
				
			}
		}

		if (null != this.uberEffect) {
			// DestroyImmediate removes the effects at once, so a reactivation in the same frame
			// sees null and spawns fresh ones.
			DestroyImmediate(uberEffect);
			this.uberEffect = null;
		}
		if (null != this.uberCamEffect) {
			DestroyImmediate(uberCamEffect);
			this.uberCamEffect = null;
		}
	}
	
	/// <summary>
	/// Returns Invalid during the grace period; otherwise it starts a new grace period and, when
	/// the suit is charged, spends the first available protection in this order: Colossus, Gaia,
	/// armor, health. It returns the ability type that absorbed the hit, or calls Die and returns
	/// Invalid.
	/// </summary>
	public AbilityType TakeDamage (RailriderObject obj) {
		print("TakeDamage, current health = " + this.health);
		Railrider rr = Railrider.Instance;
		if (this.nextDamageTime > rr.time) { return AbilityType.Invalid; }
		this.nextDamageTime = rr.time + this.delayBeforeNextDamage;
		this._missionManager.ZeroOutSurviveSecondsOneHealth();
		rr.camComp.OnTakeDamage();

		// An uncharged suit skips every protection and goes straight to Die.
		if (rr.input.isCharged) {
			Ability_Armor armor = this.abilityManager.abilities[AbilityType.Armor] as Ability_Armor;
			Ability_Health health = this.abilityManager.abilities[AbilityType.Health] as Ability_Health;
			Ability_Gaia gaia = this.abilityManager.abilities[AbilityType.Gaia] as Ability_Gaia;
			Ability_Colossus colossus = this.abilityManager.abilities[AbilityType.Colossus] as Ability_Colossus;

			if (this.usingColossusAttribute && colossus != null) {
				this.ResetMultiplier();
				this._nextDangerMultiplierTime = rr.time + this.dangerMultiplierInterval;
				
				// visual
				GameObject dmge = Instantiate(this.damageParticlePool[0], rr.movComp.transform.position, rr.movComp.alignment.rotation) as GameObject;
				if (null != dmge) {
					dmge.transform.parent = rr.movComp.transform;
					rr.transformDeactivateTimes[dmge.transform] = Time.time + 5.0f; // in case of a weird condition where no damage is done in a sequence and then a grabber destroys it while in a different sequence
				}
				this._missionManager.SetDamageBlocked(1);
				obj.LogEvent("Object Damaged Armor");
				
				// The result is ignored and Armor is returned either way; when charges run out,
				// the HUD colour and the attribute are cleared so later hits fall through to armor
				// or health.
				AbilityType abType = colossus.OnUsed(false);
				if (colossus.amount <= 0) {
					rr.hudComp.ResetArmorBarColor();
					this.usingColossusAttribute = false;
					return AbilityType.Armor;
				} else {
					return AbilityType.Armor;
				}
			} else if (this.usingGaiaAttribute && gaia != null) {
				this.ResetMultiplier();
				
				obj.LogEvent("Object Damaged Health");
				
				// Returns Health either way; when Gaia runs out, health regen restarts and later
				// hits use the normal order.
				AbilityType abType = gaia.OnUsed(false);
				if (gaia.amount <= 0) {
					rr.hudComp.ResetHealthBarColor();
					if (health != null) {
						health.ResetRegen();
					}
					this.usingGaiaAttribute = false;
					return AbilityType.Health;
				} else {
					return AbilityType.Health;
				}
			} else if (this.unlockManager.QueryUnlock(UNLOCKS.Armor_Ability) && armor != null && armor.amount > 0) {
				this.ResetMultiplier();
				
				this._nextDangerMultiplierTime = rr.time + this.dangerMultiplierInterval;
				
				// visual
				GameObject dmge = Instantiate(this.damageParticlePool[0], rr.movComp.transform.position, rr.movComp.alignment.rotation) as GameObject;
				if (null != dmge) {
					dmge.transform.parent = rr.movComp.transform;
					rr.transformDeactivateTimes[dmge.transform] = Time.time + 5.0f; // in case of a weird condition where no damage is done in a sequence and then a grabber destroys it while in a different sequence
				}
				this._missionManager.SetDamageBlocked(1);
				obj.LogEvent("Object Damaged Armor");
				
				AbilityType abType = armor.OnUsed(false);
				return abType;
			} else if (this.unlockManager.QueryUnlock(UNLOCKS.Health_Ability) && health != null) { 
				this.ResetMultiplier();
				print ("Object Damaged Health");
				// With health charges left, one is spent; with none and health above zero, the
				// first hit only drops health to 0 and returns Invalid without dying, and the next
				// hit after the grace period reaches Die.
				if (health.amount > 0) {
					print ("health amount = " + health.amount);
					AbilityType abType = health.OnUsed(false);
					return abType;
				} else {
					if (this.health > 0) {
						this.health = 0;
					
						health.ResetRegen();
						return AbilityType.Invalid;
					}
				}
			}
		}
		print("Object Killed Player");
		this.Die ();
		return AbilityType.Invalid;
	}
	/// <summary>
	/// Log, sound and lastMultiplier happen only when the multiplier is above the minimum; the HUD
	/// reset is skipped while Abysm raises the minimum. The danger cooldown restarts in every case.
	/// </summary>
	public void ResetMultiplier()
	{
		Railrider rr = Railrider.Instance;
		if (this.multiplier > this.minMultiplier) {
			rr.LogEventMultiplier("Multiplier Reset", this.multiplier, this.maxMultiplier, false);
			rr.prefabManager.SpawnOnTransform(this.soundOnMultiplierLose, rr.movComp.transform);
			this._lastMultiplier = this.multiplier;
			if (this.abysmMinMultiplierScale <= 1) {
				rr.hudComp.currentMultTextColor = Color.black;
				rr.hudComp.OnMultiplierReset();
			}
		}
		this._nextDangerMultiplierTime = rr.time + this.dangerMultiplierInterval;
		this.multiplier = this.minMultiplier;
	}
	/// <summary>
	/// Danger increases are blocked while the cooldown runs (strictly later deadline); with a 1 s
	/// interval, danger at t=10 counts, at 10.5 is ignored, and at 11.0 counts. Boost increases are
	/// never blocked but do restart the cooldown.
	/// </summary>
	public void IncreaseMultiplier(bool fromDanger) {
		Railrider rr = Railrider.Instance;
		if (fromDanger && this._nextDangerMultiplierTime > rr.time) {
			return;
		}
		
		this._nextDangerMultiplierTime = rr.time + this.dangerMultiplierInterval;
		// The setter clamps the result, so at the maximum this changes nothing.
		this.multiplier += 1;
		if (fromDanger) { this._missGlowMult = 1.0f; }
		else { this._boostGlowMult = 1.0f; }
		rr.hudComp.currentMultTextColor = rr.hudComp.multiplierColor;
	}
	/// <summary>
	/// Clears every perk and weapon flag, ejects an active weapon, then grants again from the
	/// current unlocks; the missile is the only weapon this can make available.
	/// </summary>
	public void UpdateAvailableUnlocks() {
		this.bMagnetAvailable = false;
		this.bUberCoinAvailable = false;
		this.weaponAvailable = false;
		this.weapon_GatlingGun.isAvailable = false;
		this.weapon_FlameThrower.isAvailable = false;
		this.weapon_Laser.isAvailable = false;
		this.weapon_Missile.isAvailable = false;

		if (null != this.currentWeapon && this.currentWeapon.isActive) {
			currentWeapon.EjectWeapon(this.transform);
		}
		
        if (this._unlockManager.QueryUnlock(UNLOCKS.Pickup_Magnet))
        {
            this.bMagnetAvailable = true;
			if (this._unlockManager.QueryUnlock(UNLOCKS.Pickup_Magnet_Upgrade)) {
				this._fMagnetRadius = 16.0f;
			} else {
				this._fMagnetRadius = 8.0f;
			}
		}
        if (this._unlockManager.QueryUnlock(UNLOCKS.Uber_Coin))
        {
            this.bUberCoinAvailable = true;
        }
        if (this._unlockManager.QueryUnlock(UNLOCKS.Shoot_Missile))
        {
            this.weaponAvailable = true;
            this.weapon_Missile.isAvailable = this.weaponAvailable;
        }
        // Shoot level is refreshed before distance, because UpdateShootDistance reads shootLevel.
        this.UpdateShootLevel();
		this.UpdateShootDistance();
		
		// Restarts health regen only for a health ability that allows regen.
		Ability health = this.abilityManager.abilities[AbilityType.Health];
		if (health != null && health.allowRegen)
		{
			health.ResetRegen();
		}
	}
	public void UpdateShootLevel()
	{
		
        this._shootLevel = this.abilityManager.QueryAbilityLevel(AbilityType.Shoot);
	}
	/// <summary>
	/// The stored distance is the ability manager's value; shootDistance then scales it by speed.
	/// </summary>
	public void UpdateShootDistance()
	{
		if (this.shootLevel <= 0) {
			this._shootDistance = -1;
		}
		this._shootDistance = this.abilityManager.QueryShootDistance();
	}
	/// <summary>
	/// Does nothing without the magnet perk; if a magnet collider already exists, it only marks the
	/// magnet active and keeps the running timer.
	/// </summary>
	public void ActivateMagnet()
	{	
		if (bMagnetAvailable)
		{
			bMagnetActive = true;
			
			if (magnetInst == null)
			{
				Railrider rr = Railrider.Instance;
				if (null != this.soundOnActivateMagnet) {
					rr.prefabManager.SpawnOnTransform(this.soundOnActivateMagnet, rr.movComp.transform);
				}
				// The collider is spawned at the world origin.
				magnetInst = Instantiate(magnetCollider, Vector3.zero, Quaternion.identity) as GameObject;
				// Unlock stages count from 1, so stage 2 reads stageValues[1], and stage 0 gives a
				// duration of 0.
				int sLevel = ((this.unlockManager.unlocks[12]) as MultiStageUnlock).currentStage;
				if (sLevel > 0) {
					this.fMagnetTime = (this.unlockManager.unlocks[12] as MultiStageUnlock).stageValues[sLevel-1];
				} else {
					fMagnetTime = 0.0f;
				}
				if (magnetEffect == null) {
					magnetEffect = Instantiate(this.effectParticlePool[0], rr.movComp.transform.position, rr.movComp.alignment.rotation) as GameObject;
					if(null != magnetEffect) {
						magnetEffect.transform.parent = rr.movComp.transform;
						// The effect is scheduled to deactivate when the magnet duration ends.
						rr.transformDeactivateTimes[magnetEffect.transform] = Time.time + fMagnetTime;
					}
				}
				rr.hudComp.SpawnMagnetTimer(fMagnetTime);
			}
		}
	}

	/// <summary>
	/// Does nothing without the uber perk; otherwise it picks one of two uber sequences with
	/// roughly equal chance.
	/// </summary>
	public void ActivateUberCoin()
	{
		if (bUberCoinAvailable)
		{
			Railrider rr = Railrider.Instance;
			Sequence uSequence = (Random.Range(0.0f, 100.0f) <= 50.0f) ? rr.sequenceManager.uberSequence : rr.sequenceManager.uberStreamSequence;
			rr.sequenceManager.CurrentSequence = uSequence;

			// Checks that the sequence manager kept the assignment before marking uber active and
			// starting timers.
			if (uSequence == rr.sequenceManager.CurrentSequence) {
				bUberCoinActive = true;
				
				int sLevel = ((this.unlockManager.unlocks[10]) as MultiStageUnlock).currentStage;
				if (sLevel > 0) {
					this.fUberTime = (this.unlockManager.unlocks[10] as MultiStageUnlock).stageValues[sLevel-1];
				} else {
					fUberTime = 0.0f;
				}
				
				if (uberEffect == null) {
					uberEffect = Instantiate(this.effectParticlePool[1], rr.movComp.transform.position, rr.movComp.alignment.rotation) as GameObject;
					if(null != uberEffect) {
						uberEffect.transform.parent = rr.movComp.transform;
						rr.transformDeactivateTimes[uberEffect.transform] = Time.time + fUberTime;
					}
					Vector3 railForward = rr.camComp.transform.forward;
					// Places the camera effect 12 units ahead along the camera's forward vector.
					uberCamEffect = Instantiate(this.effectParticlePool[2], rr.camComp.transform.position + new Vector3(12.0f * railForward.x, 12.0f * railForward.y, 12.0f * railForward.z), rr.camComp.alignment.rotation) as GameObject;
					if(null != uberCamEffect) {
						uberCamEffect.transform.parent = rr.camComp.transform;
						rr.transformDeactivateTimes[uberCamEffect.transform] = Time.time + fUberTime;
					}
				}
				
				rr.hudComp.SpawnUberTimer(fUberTime);
			}
		}
	}
	
	public bool GetUberActive () { return bUberCoinActive; }
	public bool GetMagnetActive () { return bMagnetActive; }
	public bool GetMagnetAvailable () { return bMagnetAvailable; }
	public int GetMagnetCharge() { return nMagnetCharge; }
	public bool GetUberAvailable () { return bUberCoinAvailable; }
	public int GetUberCharge () { return nUberCharge; }
	
	/// <summary>
	/// Fixed key used by the health setter.
	/// </summary>
	public string GetSaveKeyForCharacterHealth() {
		return "Character Health";
	}
	
	/// <summary>
	/// True only when both the Health_Ability unlock and a health ability instance exist.
	/// </summary>
	public bool GetHealthActive () { 
		Ability_Health healthAbility = this.abilityManager.abilities[AbilityType.Health] as Ability_Health;
		if (this.unlockManager.QueryUnlock(UNLOCKS.Health_Ability) && healthAbility != null)
			return true;
		return false;
	}
	
	public bool GetArmorActive () { 
		Ability_Armor armorAbility = this.abilityManager.abilities[AbilityType.Armor] as Ability_Armor;
		if (this.unlockManager.QueryUnlock(UNLOCKS.Armor_Ability) && armorAbility != null)
			return true;
		return false;
	}
	
	/// <summary>
	/// Missiles report a fixed charge of 1; Invalid and any perk not listed report 0.
	/// </summary>
	public int GetPerkCharge(UNLOCKS unlock) {
        switch (unlock)
        {
            case UNLOCKS.Invalid:
                return 0;
            case UNLOCKS.Pickup_Magnet:
                return nMagnetCharge;
            case UNLOCKS.Uber_Coin:
                return nUberCharge;
            case UNLOCKS.Shoot_Missile:
                return 1;
            default:
                return 0;
        }
    }

	/// <summary>
	/// Equips the missile when weapons are available, otherwise clears currentWeapon; the analytics
	/// coroutine runs on the singleton even when no weapon was equipped.
	/// </summary>
	public void AssignWeapon()
    {
		if (this.weaponAvailable) {
			Railrider rr = Railrider.Instance;
			if(this.weapon_Missile.isAvailable)
			{
				this._currentWeapon = this.weapon_Missile;
				currentWeapon.SpawnWeapon(rr.modComp.spineBone);
				// Stages count from 1, so stage 0 gives -1 and falls back to the base unlock at
				// index 6; stage 3 reads stageValues[2].
				int currentStage = ((this.unlockManager.unlocks[7]) as MultiStageUnlock).currentStage - 1;
				if (currentStage < 0) {
					currentWeapon.duration = this.unlockManager.unlocks[6].unlockDuration;
				} else { 
					currentWeapon.duration = ((this.unlockManager.unlocks[7]) as MultiStageUnlock).stageValues[currentStage];
				}
				// Only maxDuration gets the Vulcanus scale; duration keeps the unscaled value.
				this.currentWeapon.maxDuration = this.currentWeapon.duration * this.vulcanusWeaponDurationScale;
				
				currentStage = ((this.unlockManager.unlocks[8]) as MultiStageUnlock).currentStage - 1;
				if (currentStage < 0) {
					// Recharge gets the Vulcanus scale in both branches.
					currentWeapon.rechargeTime = this.unlockManager.unlocks[6].unlockRecharge * this.vulcanusWeaponRechargeScale;
				} else { 
					currentWeapon.rechargeTime = ((this.unlockManager.unlocks[8]) as MultiStageUnlock).stageValues[currentStage] * this.vulcanusWeaponRechargeScale;
				}
				// Bit test on suitAttribute; when the bit is set, the suit icon appears.
				if ((rr.modComp.suitAttribute & 8u) == 8u) {
					rr.hudComp.SpawnActivateSuitIcon();
				}

				this._maxMultiplierLabelText = "Missiles Activated";
				this.Invoke("EmptyMaxMultiplierLabelText", 3.0f);
			} else {
				this._currentWeapon = null;
			}
			rr.StartCoroutine(
				rr.LogEventWeapon("Weapon Activated", this._currentWeapon, null)
			);
		} else {
			this._currentWeapon = null;
		}
	}
	/// <summary>
	/// A true result means the object should not spawn; a type disabled in the object manager is
	/// always skipped, and types not listed in the switch depend only on that check.
	/// </summary>
	public bool ShouldAvoidSpawningObjectType(ObjectType objectType) {
		Railrider rr = Railrider.Instance;
		
		if (!rr.objectManager.objectTypesEnabled[objectType]) {
			return true;
		}
		
		switch (objectType) {
			case ObjectType.Coin:
				// Coins and power orbs stop spawning once the cyclonic count reaches the target
				// rate.
				if (rr.coinRateCyclonicCount >= rr.coinRateTarget) {
					return true;
				}
				break;
			case ObjectType.Power:
				if (rr.powerOrbRateCyclonicCount >= rr.powerOrbRateTarget) {
					return true;
				}
				break;
			case ObjectType.Magnet:
				// Requires a current sequence; magnet and uber are skipped while active, while
				// unavailable, or when the sequence disallows them.
				if (this.GetMagnetActive() || !this.GetMagnetAvailable() || rr.sequenceManager.CurrentSequence.DisallowOnTicks(objectType)) {
					return true;
				}
				break;
			case ObjectType.UberCoin:
				if (!this.GetUberAvailable() || this.GetUberActive() || rr.sequenceManager.CurrentSequence.DisallowOnTicks(objectType)) {
					return true;
				}
				break;
			case ObjectType.Mission:
				// At most three missions are assigned, so mission pickups stop at three.
				if (this.missionManager.GetAssignedMissionCount() >= 3) {
					return true;
				}
				break;
			case ObjectType.Weapon:
				if (!this.AreWeaponsAvailable()) {
					return true;
				}
				break;
			case ObjectType.Health:
				// Health and armor pickups stop when the ability is inactive or already at its
				// maximum.
				if (!this.GetHealthActive() || this.abilityManager.QueryAbilityAmount(AbilityType.Health) >= this.abilityManager.QueryAbilityMaxAmount(AbilityType.Health)) {
					return true;
				}
				break;
			case ObjectType.Armor:
				if (!this.GetArmorActive() || this.abilityManager.QueryAbilityAmount(AbilityType.Armor) >= this.abilityManager.QueryAbilityMaxAmount(AbilityType.Armor)) {
					return true;
				}
				break;
		}
		return false;
	}
	/// <summary>
	/// Applies one collision in a fixed order: log, hit animation and sound, pickup effect,
	/// multiplier, currency, speed boost, then damage, stun or points, damage animation, and
	/// finally disabling the object.
	/// </summary>
	public void HitObject(RailriderObject obj, bool fromMagnet) {
		Railrider rr = Railrider.Instance;
		if (null == rr || null == obj) { return; }
		
		if (fromMagnet) {
			obj.LogEvent("Object Hit via Magnet");
		} else {
			obj.LogEvent("Object Hit");
		}
		
		AnimationClip clip = null;
		if ((false == string.IsNullOrEmpty(obj.playClipOnHit)) && 
			null != obj.modelSpawner && 
			null != obj.modelSpawner.transformer && 
			null != obj.modelSpawner.transformer.animation
		) {
			// The clip is kept so that disabling can wait until the hit animation has played.
			clip = obj.modelSpawner.transformer.animation.GetClip(obj.playClipOnHit);
			if (null != clip) {
				obj.modelSpawner.transformer.animation.Play(obj.playClipOnHit);
			}
		}
		obj.SpawnSoundOnHit();

		switch (obj.objectType) {
			case ObjectType.Magnet:
				this.ActivateMagnet();
				break;
			case ObjectType.UberCoin:
				this.ActivateUberCoin();
				break;
			case ObjectType.Mission:
				this._missionManager.GetNewMission();
				this._missionManager.SetCollectMission(1);
				break;
			case ObjectType.Boost:
				rr.cycleStats.boostsHit += 1;
				this._missionManager.SetFlyThroughXBoostsInARow(1);
				// Credits twice the current speed as meters boosted.
				this._missionManager.SetMetersWhileBoosting(2.0f * rr.movComp.speed);
				rr.modComp.OnHitBoost();
				break;
			case ObjectType.Weapon:
				AssignWeapon();
				this._missionManager.SetWeaponsUsed(1);
				break;
			case ObjectType.Health:
				if (this.abilityManager.abilities[AbilityType.Health] != null) {
					Ability_Health health = (Ability_Health)this.abilityManager.abilities[AbilityType.Health];
					// A health pickup does nothing at maximum charges; on an empty bar it also
					// triggers dialogue, then regen is completed or one charge is added with
					// health set to 200 (stored as 100).
					if (health.amount < health.maxAmount) {
						if (health.amount == 0) {
							rr.dialogueController.SelectContextualDialogue(DialogueContext.collecting_health_armor);
						}
						if (health.allowRegen) {
							health.CompleteRegen();
						} else {
							this.health = 200;
							health.amount++;
						}
						rr.camComp.HealHealth();
					}
				}
				break;
			case ObjectType.Armor:
				if (this.abilityManager.abilities[AbilityType.Armor] != null) {
					Ability_Armor armor = (Ability_Armor)this.abilityManager.abilities[AbilityType.Armor];
					// The dialogue fires on an empty armor bar even when no charge is added.
					if (armor.amount == 0) {
						rr.dialogueController.SelectContextualDialogue(DialogueContext.collecting_health_armor);	
					}
					if (armor.amount < armor.maxAmount) {
						armor.amount++;
						rr.camComp.RepairArmor();
					}
				}
				break;
		}
		
		if (obj.increasesMultiplier) {
			this.IncreaseMultiplier(false);
			if (rr.camComp) {
				rr.camComp.GlowMult();
			}
		}
		
		// coinCount means currency of the kind matching the object type; other types with a
		// nonzero count only get the glow.
		if (obj.coinCount != 0) {
			switch (obj.objectType) {
				case ObjectType.Coin:
					rr.AddCoins(obj.coinCount, "Object", false, false, false);
					rr.dialogueController.SelectContextualDialogue(DialogueContext.collecting_coins_orbs);
					break;
				case ObjectType.Armor:
					rr.AddArmorShards(obj.coinCount, "Object", false, false, false);
					break;
				case ObjectType.Health:
					rr.AddHealthOrbs(obj.coinCount, "Object", false, false, false);
					break;
				case ObjectType.Power:
					rr.AddPowerOrbs(obj.coinCount, "Object", false, false, false);
					rr.dialogueController.SelectContextualDialogue(DialogueContext.collecting_coins_orbs);
					break;
			}
			if (rr.camComp) {
				rr.camComp.GlowCoins();
			}
            if (bMagnetActive && obj.bSpawnedByUber)
            {
                this.missionManager.SetMagnetWithStarCoin();
            }
		}
		
		if (null != rr.movComp) {
			// Boost applies when the object carries a positive boost or no grace period is
			// running; e.g. outside grace, a zero boost with addSpeedBoost false sets targetBoost
			// to 0.
			if (obj.speedBoost > 0.0f || this.nextDamageTime <= rr.time) {
				if (obj.addSpeedBoost) {
					rr.movComp.targetBoost += obj.speedBoost;
				} else {
					rr.movComp.targetBoost = obj.speedBoost;
				}
			}
		}
		
		AbilityType takeDamageResult = AbilityType.Invalid;
		
		if (obj.doesDamage) {
			// Mission counters are updated before TakeDamage; weapon targets are cleared after
			// every damaging hit, even one the armor absorbed.
			if (this.nextDamageTime <= rr.time) {
				if (rr.sequenceManager.bOnBossSeq) {
					this._missionManager.SetDamageBossAttacks(1);
					if (obj.obstacleType == ObstacleType.BossArm) {
						dodgedArm = false;
					}
				}
				if (obj.obstacleType == ObstacleType.Projectile) {
					this._missionManager.SetDamageEnemyAttacks(1);
				}
				takeDamageResult = this.TakeDamage(obj);
				if(this.currentWeapon != null && this.currentWeapon.isActive) {
					foreach (RailriderObject target in this.currentWeapon.roTargets.Keys) {
						if (null != target) {
							target.isTargeted = false;
						}
					}
					this.currentWeapon.roTargets.Clear();
				}
				this.missionManager.SetCrashAmount(1);
			}
		} else if (obj.doesStun) {
			// Stun shares the damage grace timer, so a stun also blocks damage for
			// delayBeforeNextDamage, and restarts the stun countdown.
			if (this.nextDamageTime <= rr.time) {
				this.nextDamageTime = rr.time + this.delayBeforeNextDamage;
				this.stunned = true;
				fStunnedTimer = 0.0f;
				this._missionManager.SetEMPStun(1);		
				this.missionManager.SetCrashAmount(1);
			}
		} else if (false == rr.isInCredits) {
			// Points only come from objects that neither damage nor stun; e.g. a value of 10 at x4
			// adds 40 to the score and to the cycle stats.
			this.score += (obj.pointValue * this.multiplier);
			rr.cycleStats.pointsInCycle += (obj.pointValue * this.multiplier);
		}

		// The back-flip plays only when a protection absorbed the hit and the falling animation
		// has ended.
		if ((AbilityType.Invalid != takeDamageResult) && 
			null != rr.modComp && 
			null != rr.modComp.animComp && 
			rr.modComp.exitedFallingAnim
		) {
			rr.modComp.animComp.Rewind("dmg_back_flip");
			rr.modComp.animComp.Blend("dmg_back_flip");
			rr.dialogueController.SelectContextualDialogue(DialogueContext.take_damage);
		}
		
		// Disables the object at once, or after the hit clip's length so the animation can finish.
		if (obj.destroyOnHit) {
			obj.SpawnDestroyEffects(obj.spawnDestroyEffectsOnPlayer, obj.spawnDestroyEffectsOnAlignment);
			if (null == clip) {
				obj.DisableObject();
			} else {
				obj.Invoke("DisableObject", clip.length);
			}
		} else {
			// The two checks are independent; disabling the collider stops the same object from
			// hitting again.
			if (obj.playDestroyEffectsOnAnyHit) {
				obj.SpawnDestroyEffects(obj.spawnDestroyEffectsOnPlayer, obj.spawnDestroyEffectsOnAlignment);
			} if (obj.disableColliderOnHit && null != obj.collider) {
				obj.collider.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Reports a dodged arm swing only if no boss arm hit since the last check, then arms the check
	/// again.
	/// </summary>
	public void CheckDodgedArmSwing() {
		if (this.dodgedArm) {
			this._missionManager.SetAvoidBossArmSwing(1);
		}
		this.dodgedArm = true;
	}
	
	public void UpdatePunchParticle (int partIndex) {
	}
	
	public void UpdateShootParticle (int partIndex) {
	}
	
	public void UpdateThrusters() {
	}
	
	/// <summary>
	/// Always false during credits; otherwise it follows the missile unlock.
	/// </summary>
	public bool AreWeaponsAvailable() {
		Railrider rr = Railrider.Instance;
		if (null != rr && rr.isInCredits) {
			return false;
		}
		return this.weaponAvailable;
	}

	/// <summary>
	/// Each instance is deactivated first because Destroy only takes effect at the end of the
	/// frame; clears the super thruster flag.
	/// </summary>
	public void DestroyThrusterParticles() {
		
		if (null != this.spineInst) {
			this.spineInst.DeactivateRecursively(true);
			Destroy(this.spineInst);
		}
		if (null != this.spineLeftInst) {
			this.spineLeftInst.DeactivateRecursively(true);
			Destroy(this.spineLeftInst);
		}
		if (null != this.spineRightInst) {
			this.spineRightInst.DeactivateRecursively(true);
			Destroy(this.spineRightInst);
		}
		
		if (null != this.leftLegInst) {
			this.leftLegInst.DeactivateRecursively(true);
			Destroy(this.leftLegInst);
		}
		if (null != this.rightLegInst) {
			this.rightLegInst.DeactivateRecursively(true);
			Destroy(this.rightLegInst);
		}
		
		if (null != this.leftArmInst) {
			this.leftArmInst.DeactivateRecursively(true);
			Destroy(this.leftArmInst);
		}
		if (null != rightArmInst) {
			this.rightArmInst.DeactivateRecursively(true);
			Destroy(this.rightArmInst);
		}
		this.isSuperThrusterOn = false;
	}
	
	/// <summary>
	/// Always clears existing thrusters first, so an index out of range or an empty slot leaves no
	/// thruster particles.
	/// </summary>
	public void CreateThrusterParticles(int thrusterParticleIndex) {
		this.DestroyThrusterParticles();
		if (thrusterParticleIndex < 0 || 
			thrusterParticleIndex >= this.thrusterParticlePool.Length || 
			null == this.thrusterParticlePool[thrusterParticleIndex]
		) {
			return;
		}
		Railrider rr = Railrider.Instance;
		
		if (thrusterParticleIndex == 1 && this.alive && !rr.isLoadingLevel) {
			this.isSuperThrusterOn = true;
			this.soundOnThrustersTransformer = rr.prefabManager.Spawn(
				this.soundOnThrusters, rr.movComp.transform.position, rr.movComp.transform.rotation
			);
			if (null != this.soundOnThrustersTransformer && this.soundOnThrustersTransformer.parent != rr.movComp.transform) {
				this.soundOnThrustersTransformer.parent = rr.movComp.transform;
			}
		}
		
		if (rr.modComp.spineBone) {
			this.spineInst = Instantiate(this.thrusterParticlePool[thrusterParticleIndex], rr.modComp.spineBone.position, Quaternion.identity) as GameObject;
			this.spineInst.transform.parent = rr.modComp.spineBone;
			this.spineInst.transform.localPosition = Vector3.zero;
			this.spineInst.transform.localRotation = Quaternion.identity;
			
			// Sets the final offset and tilt relative to the spine bone.
			this.spineInst.transform.localPosition = new Vector3(0.0f, -0.09f, 0.0f);
			this.spineInst.transform.localEulerAngles = new Vector3(-25.0f, -90.0f, 0.0f);
		} else {
			Debug.Log ("RailriderModel [GetThrusterTransforms]: No spineThruster bone found");
		}
	}
	/// <summary>
	/// Goes from 1 at stun start to 0 at three seconds, e.g. 0.75 after 0.75 s.
	/// </summary>
	public float GetStunTimePer() {
		return 1.0f - this.fStunnedTimer / this.fStunnedTime;
	}
	
	/// <summary>
	/// Pays for a continue with power orbs and revives; when short, it opens the coin prompt and
	/// turns off the continue instead. The return value is alive, which stays false in that case
	/// unless invincible.
	/// </summary>
	public bool TrySaveEarth(int orbCost) {
		if (this.powerOrbs >= orbCost) {
			this.alive = true;
			Railrider rr = Railrider.Instance;
			if (null != rr) {
				rr.RemovePowerOrbs(orbCost, "Continue");
				if (null != rr.modComp) {
					rr.modComp.Zombify();
				}
				// Restarts the suit power-up when the suit is not charged and plays its sound 0.2
				// s later.
				if (null != rr.input && !rr.input.isCharged) {
					rr.input.powerUpTimer = rr.input.powerUpTime;
					rr.input.Invoke("SpawnSoundOnSuitPowerup", 0.2f);
				}
				if (null != rr.hudComp && null != rr.hudComp.hudElements) {
					rr.hudComp.hudElements.SetHUDAlpha(1.0f);
				}
				rr.UpdatePausedTimeScale(false);
			}
		} else {
			Railrider rr = Railrider.Instance;
			rr.camComp.EnableShop(false);
			rr.camComp.DisplayGetMoreCoinsPrompt();
			rr.splosionScene.DisableContinue();
		}
		return this.alive;
	}
	
	/// <summary>
	/// Fires only while a weapon is equipped and active; the firing coroutine runs on this
	/// component.
	/// </summary>
	public void FireWeapon(RailriderObject targetObject) {
		if (null == currentWeapon || !currentWeapon.isActive) {
			return;
		}
		StartCoroutine(currentWeapon.Fire(targetObject));
	}

	/// <summary>
	/// Steps the maximum only when this run's completed cycles beat the saved record, which is
	/// updated first; e.g. record 2, now 3, stored max 5 becomes 10.
	/// </summary>
	public void TryStepMaxMultiplier() {
		Railrider rr = Railrider.Instance;
		if (null == rr) {
			return;
		}
		if (rr.cycleStats.cyclesComplete <= FastPlayerPrefs.GetInt("mostCyclesComplete", 0)) {
			return;
		}
		FastPlayerPrefs.SetInt("mostCyclesComplete", rr.cycleStats.cyclesComplete);
		int oldMaxMult = this.maxMultiplier;
		// Uses the stored value without the Abysm bonus so the bonus is not saved into prefs.
		this.maxMultiplier = this._maxMultiplier + this.maxMultiplierStep;
		// At the cap the maximum does not rise and no announcement is queued.
		if (this.maxMultiplier > oldMaxMult) {
			this._wasMaxMultiplierStepped = true;
		}
	}
	public void TryShowSteppedMaxMultiplier() {
		if (!this.wasMaxMultiplierStepped) {
			return;
		}
		this._wasMaxMultiplierStepped = false;

		// Shows the stored maximum without the Abysm bonus, e.g. "x10".
		this._maxMultiplierLabelText = string.Format("Max Multiplier\nincreased to:\nx{0}", this._maxMultiplier.ToString());
		this.Invoke("EmptyMaxMultiplierLabelText", 3.0f);
	}
	public void EmptyMaxMultiplierLabelText() {
		this._maxMultiplierLabelText = string.Empty;
	}
	
	/// <summary>
	/// Requires an unlocked stage of at least 1; stage 2 reads index 1 of both value lists from the
	/// unlock at index 16.
	/// </summary>
	public void ActivateVulcanusAttributes() {
		int currentStage = this.unlockManager.GetCurrentUnlockedStage(UNLOCKS.Alt_Costume_Three);
		MultiStageUnlock vulcanusAttribute = this.unlockManager.unlocks[16] as MultiStageUnlock;
		this.vulcanusWeaponDurationScale = vulcanusAttribute.stageValues[currentStage - 1];
		this.vulcanusWeaponRechargeScale = vulcanusAttribute.secondStageValues[currentStage - 1];
	}
	public void DeactivateVulcanusAttributes() {
		this.vulcanusWeaponDurationScale = 1.0f;
		this.vulcanusWeaponRechargeScale = 1.0f;
	}
	
	public void ActivateAbysmAttributes() {
		int currentStage = this.unlockManager.GetCurrentUnlockedStage(UNLOCKS.Alt_Costume_Five);
		MultiStageUnlock abysmAttribute = this.unlockManager.unlocks[18] as MultiStageUnlock;
		// The cast to int drops any fraction, e.g. 2.0 becomes 2.
		this.abysmMinMultiplierScale = (int)abysmAttribute.stageValues[currentStage - 1];
		this.abysmMaxMultiplierAddition = (int)abysmAttribute.secondStageValues[currentStage - 1];
		
	}
	public void DeactivateAbysmAttributes() {
		this.abysmMinMultiplierScale = 1;
		this.abysmMaxMultiplierAddition = 0;
	}
	
	/// <summary>
	/// Turns on Gaia absorption; its effect deactivates after five seconds, and the health bar is
	/// recoloured.
	/// </summary>
	void ActivateGaiaAttributes() {
		Railrider rr = Railrider.Instance;
		this._usingGaiaAttribute = true;
		GameObject gaia = Instantiate(this.effectParticlePool[3], 
			rr.movComp.transform.position, 
			rr.movComp.alignment.rotation
		) as GameObject;
		if (null != gaia) {
			gaia.transform.parent = rr.movComp.transform;
			rr.transformDeactivateTimes[gaia.transform] = Time.time + 5.0f;
		}
		rr.hudComp.SpawnActivateSuitIcon();
		rr.hudComp.ColorHealthBar();
	}
	/// <summary>
	/// Turns on Colossus absorption with a five-second effect and an armor bar recolour.
	/// </summary>
	void ActivateColossusAttributes() {
		this._usingColossusAttribute = true;
		Railrider rr = Railrider.Instance;
		GameObject colossus = Instantiate(this.effectParticlePool[4], 
			rr.movComp.transform.position, 
			rr.movComp.alignment.rotation
		) as GameObject;
		if (null != colossus) {
			colossus.transform.parent = rr.movComp.transform;
			rr.transformDeactivateTimes[colossus.transform] = Time.time + 5.0f;
		}
		rr.hudComp.SpawnActivateSuitIcon();
		rr.hudComp.ColorArmorBar();
	}
	public void ResetColossusAttributeUsed() {
		this._usingColossusAttribute = false;
	}
	
	/// <summary>
	/// Colossus (bit 128) takes precedence over Gaia (bit 4); each starts with charges equal to its
	/// costume's unlocked stage, and is skipped while already active so its charges are not
	/// refilled.
	/// </summary>
	public void CheckStartSuitAttribute() {
		Railrider rr = Railrider.Instance;
		if ((rr.modComp.suitAttribute & 128u) == 128u && !this._usingColossusAttribute){
			Ability_Armor armor = this.abilityManager.abilities[AbilityType.Armor] as Ability_Armor;
			Ability_Colossus colossus = this.abilityManager.abilities[AbilityType.Colossus] as Ability_Colossus;
			colossus.maxAmount = this.unlockManager.GetCurrentUnlockedStage(UNLOCKS.Alt_Costume_Seven);
			colossus.amount = colossus.maxAmount;
			this.ActivateColossusAttributes();
			
		} else if ((rr.modComp.suitAttribute & 4u) == 4u && !this._usingGaiaAttribute) {
			Ability_Health health = this.abilityManager.abilities[AbilityType.Health] as Ability_Health;
			Ability_Gaia gaia = this.abilityManager.abilities[AbilityType.Gaia] as Ability_Gaia;
			gaia.maxAmount  = this.unlockManager.GetCurrentUnlockedStage(UNLOCKS.Alt_Costume_Two);
			gaia.amount = gaia.maxAmount;
			this.ActivateGaiaAttributes();
		}
	}
	
	
	
    /// <summary>
    /// Ignores non-positive amounts and a missing singleton; after converting, it spends the same
    /// amount through the tapjoyHandler.
    /// </summary>
    public void tapPointsReceived(int totalPoints) {
        //check for valid parameter
        if (totalPoints <= 0) {
            return;
        }
		Railrider rr = Railrider.Instance;
		if (null == rr) {
			return;
		}
		
		int coinsConverted = this.ConvertTapjoyPoints(rr, totalPoints);
		if (coinsConverted <= 0) {
			return;
		}
		
		if (null != rr.tapjoyHandler) {
			rr.tapjoyHandler.SpendCurrency(coinsConverted);
		}
    }
	/// <summary>
	/// Converts points to coins one for one, flushes prefs, refreshes the shop coin label (N0 adds
	/// group separators) and returns the converted amount.
	/// </summary>
	private int ConvertTapjoyPoints(Railrider _rr, int totalPoints) {
		if (totalPoints <= 0) {
			return 0;
		}
		
		if (null == _rr) {
			return 0;
		}
		
		_rr.UpdateCoinsFromTapjoy(totalPoints);

        _rr.AddCoins(totalPoints, "Tapjoy", true, true, true);
		FastPlayerPrefs.Save();

        if (null != _rr.camComp && null != _rr.camComp.rrShop && null != _rr.camComp.rrShop.interactiveIAP) {
            _rr.camComp.rrShop.interactiveIAP.coinsCountLabel.text = _rr.charComp.coins.ToString("N0");
        }
		return totalPoints;
	}

	/// <summary>
	/// Same crediting as ConvertTapjoyPoints for AdColony rewards, without any spend call
	/// afterwards.
	/// </summary>
	public void AdColonyPointsReceived(int _amount) {
		if (_amount <= 0) {
			return;
		}
		Railrider rr = Railrider.Instance;
		if (null == rr) {
			return;
		}
		
		rr.UpdateCoinsFromAdColony(_amount);
		rr.AddCoins(_amount, "AdColony", true, true, true);
		FastPlayerPrefs.Save();
		
		if (null != rr.camComp && null != rr.camComp.rrShop && null != rr.camComp.rrShop.interactiveIAP) {
			rr.camComp.rrShop.interactiveIAP.coinsCountLabel.text = rr.charComp.coins.ToString("N0");
		}
	}
}
