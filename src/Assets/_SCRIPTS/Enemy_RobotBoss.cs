/*
 * Runs a flying boss enemy as a state machine of Intro, Arm, Door and Death states, with an
 * eye-laser attack that runs alongside Arm and Door, and a stream of shootable targets spawned
 * from the eyelids. ResetVars clears every stage field, sizes the prefab pools and enters Intro.
 * Each frame, PreThink finds the ModelHelper_RobotBoss and measures the player's distance to the
 * fuse pickup; PostThink then advances the active state and eye stage, timing each step against
 * _next*Time fields compared with the Railrider clock. Assigning currentState runs
 * EndedCurrentState for the old state, then StartCurrentState for the new one, and SwitchState
 * alternates Arm and Door. The Update* overrides blend interp, spline offset and rotation toward
 * fixed targets or an animated reference weighted by animRefFactor; during Death they follow the
 * fuse curves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Enemy_RobotBoss : Enemy_Fly
{
    #region RobotBoss Vars
    /// <summary>
    /// InitModelHelper reads the ModelHelper_RobotBoss component from this spawner's transformer;
    /// without a spawner no helper is found and PreThink keeps returning false.
    /// </summary>
    public PrefabSpawner modelSpawner;
    /// <summary>
    /// When set, OnEnable derives _introDuration from its length, the sequenceRobotBoss setter
    /// loads it rewound on animRefBase, and the Intro state skips its own interp-offset tween.
    /// </summary>
    public AnimationClip introClip;
    /// <summary>
    /// Played by TryPlayClip on entering Death; when it is null, UpdateSplineOffset and
    /// UpdateInterpOffset steer the dying boss with the fuse curves instead.
    /// </summary>
    public AnimationClip outroClip;
    /// <summary>
    /// Instantiated once per arm hand bone in InitModelHelper, parented to that bone, and stored in
    /// the matching _armAttackObjects slot with its collider disabled.
    /// </summary>
    public GameObject armAttackPrefab;
    /// <summary>
    /// Spawned at PreSweep as a child of the boss, then repositioned every Sweep frame at the look
    /// target and turned toward the eye.
    /// </summary>
    public GameObject eyeLaserFxPrefab;
    /// <summary>
    /// Spawned on the eye spawner at PreSweep, pushed 0.9 forward and reparented to the eyelids'
    /// parent, and used as the parent for the guide effect.
    /// </summary>
    public GameObject eyeLaserStartFxPrefab;
    /// <summary>
    /// Spawned under the start effect at PreSweep, then moved to just behind the player's alignment
    /// and reparented to it so it follows the player.
    /// </summary>
    public GameObject eyeLaserGuideFxPrefab;
    /// <summary>
    /// Its RailriderObject is moved to the look target during Sweep and activated near the ends of
    /// each swing; CleanupEyeTransformers destroys it.
    /// </summary>
    public GameObject eyeLaserDamagePrefab;
    public GameObject[] soundOnDeath;

    /// <summary>
    /// Found lazily by InitModelHelper and set back to null in OnDisable, so the next PreThink
    /// after re-enabling looks it up again.
    /// </summary>
    protected ModelHelper_RobotBoss _modelHelper;
    /// <summary>
    /// Backing field for sequenceRobotBoss; assign through the property so animRefBase and the
    /// intro clip are set up with it.
    /// </summary>
    protected Sequence_RobotBoss _sequenceRobotBoss;

    // Helps us spin the boss's base when there's no animation playing
    protected float baseRotSpeed = 40f;
    /// <summary>
    /// PostThink eases baseRotSpeed toward this at a rate of dt * 4 and spins the base about its
    /// forward axis by baseRotSpeed degrees per second; negative values spin the other way.
    /// </summary>
    protected float targetBaseRotSpeed = 40f;
    
    /// <summary>
    /// One slot per hand bone; InitModelHelper only fills slots that are null, so ResetVars swaps
    /// in a fresh array to get new instances.
    /// </summary>
    protected RailriderObject[] _armAttackObjects = new RailriderObject[3];

    /// <summary>
    /// Maps each live shoot target to the Railrider time it was spawned; PostThink drops
    /// deactivated targets and the count caps further spawning.
    /// </summary>
    protected Dictionary<RailriderObject, float> _shootTargetObjects = new Dictionary<RailriderObject, float>();
    /// <summary>
    /// Removals are buffered here because a Dictionary can't be changed while its Keys are being
    /// enumerated; the list is cleared after each removal pass.
    /// </summary>
    protected List<RailriderObject> _shootTargetObjectsToRemove = new List<RailriderObject>();
    #endregion RobotBoss Vars

    #region RobotBoss Common Vars
    // Default to show intro clip length if no intro animation was specified
    protected float _introDuration = 6f;
    /// <summary>
    /// Seconds between the eyelids opening and the switch out of Intro; OnEnable subtracts it from
    /// the intro clip length, so an 8 s clip gives _introDuration 6 s and the switch lands at 8 s.
    /// </summary>
    protected float _introEndDuration = 2f;
    #endregion RobotBoss Common Vars

    #region Intro Stage Vars
    /// <summary>
    /// Target interp offset for Intro, only used when there is no introClip; it is reached over
    /// _introDuration seconds.
    /// </summary>
    public double introInterp = 4.0;
    #endregion Intro Stage Vars

    #region Arm Stage Vars
    /// <summary>
    /// Target interp offset for the Arm state, approached over 5 seconds when the state starts.
    /// </summary>
    public double armInterp = 8.0;

    /// <summary>
    /// Runs from 0 to twice the arm count minus one; the first half of the range punches and the
    /// second half swings, so with three arms 0-2 punch and 3-5 swing.
    /// </summary>
    protected int _currentArmIndex = -1;
    /// <summary>
    /// _currentArmIndex modulo the arm count, used to pick the arm's anim state and its
    /// _armAttackObjects slot; with three arms, index 4 gives 1.
    /// </summary>
    protected int _currentArmIndexClamped = -1;
    #endregion Arm Stage Vars

    #region Door Stage Vars
    /// <summary>
    /// Target interp offset for the Door state, approached over 5 seconds when the state starts.
    /// </summary>
    public double doorInterp = 30.0;

    /// <summary>
    /// Position in _openedDoors of the door objects spawn from; -1 when no doors are open, which
    /// makes GetObjectSpawnPosition fall back to the boss's own position.
    /// </summary>
    protected int _nextDoorIndex = -1;
    #endregion Door Stage Vars

    #region Eye Attack Vars
    /// <summary>
    /// Percent chance, rolled against Random.Range(0, 100), of starting an eye attack at a state
    /// step; each miss raises it and StartEyeAttack puts it back to 20.
    /// </summary>
    protected float _eyeAttackChance = 20f;

    /// <summary>
    /// World point the eye turns toward; during Sweep it is also where the laser effect and damage
    /// object are placed.
    /// </summary>
    protected Vector3 _eyeLookTarget = Vector3.zero;

    protected Interpolate.EaseType _eyelidsEaseType = Interpolate.EaseType.EaseInOutSine;

    /// <summary>
    /// Eyelid-ring Euler angles captured when the Aim stage begins; the spin is eased from here by
    /// _eyelidsInterpolateDistance.
    /// </summary>
    protected Vector3 _eyelidsInterpolateStart = Vector3.zero;
    /// <summary>
    /// Only the y component is set, to 1440-3600 degrees with a random sign, so the ring makes four
    /// to ten full turns in either direction.
    /// </summary>
    protected Vector3 _eyelidsInterpolateDistance = Vector3.zero;
    /// <summary>
    /// Length of the eyelid spin in seconds; -1 marks no spin in progress, and the Aim branch sets
    /// it back to -1 once the elapsed time reaches it.
    /// </summary>
    protected float _eyelidsInterpolateDuration = -1f;

    /// <summary>
    /// Ease function built from _eyelidsEaseType at the end of ResetVars.
    /// </summary>
    protected Interpolate.Function _eyelidsEase;

    /// <summary>
    /// Total length of the current laser sweep, rolled between 3.167 and 3.667 seconds at PreSweep.
    /// </summary>
    protected float _eyeSweepTime = 0f;
    /// <summary>
    /// Seconds left in the sweep, recomputed each Sweep frame from _nextEyeTime and fed to
    /// UpdateEyeSweepCos.
    /// </summary>
    protected float _eyeSweepTimeLeft = 0f;
    /// <summary>
    /// Sideways sweep position in the range -1 to 1; it scales the look target's offset, and a
    /// magnitude above 0.9 arms the damage object.
    /// </summary>
    protected float _eyeSweepCos = 0f;

    /// <summary>
    /// Seconds since the eyelid spin began, advanced by dt in the Aim stage.
    /// </summary>
    protected float _eyelidsInterpolateElapsedTime = 0f;
    #endregion Eye Attack Vars

    #region Attack Transformers
    /// <summary>
    /// Deactivated when Aim ends and destroyed by CleanupEyeTransformers.
    /// </summary>
    protected Transform _eyeRotateSoundTransformer = null;
    protected Transform _eyeLaserFxTransformer = null;
    protected Transform _eyeLaserStartFxTransformer = null;
    protected Transform _eyeLaserGuideFxTransformer = null;
    protected Transform _eyeLaserDamageTransformer = null;
    /// <summary>
    /// RailriderObject of the laser damage instance; PreSweep only spawns a new damage prefab while
    /// this is null.
    /// </summary>
    protected RailriderObject _eyeLaserDamageObject = null;
    #endregion Attack Transformers

    #region Death Stage Vars
    /// <summary>
    /// Fuse pickup interp minus the player's interp, refreshed in PreThink; it is the input for the
    /// three fuse curves.
    /// </summary>
    protected float _playerDistToFusePickup;

    /// <summary>
    /// Gives the interp offset the dying boss eases toward, as a function of the player's distance
    /// to the fuse pickup; its earliest key time also sets _maxDeathInterp in ResetVars.
    /// </summary>
    public AnimationCurve fuseInterpCurve;
    /// <summary>
    /// Gives the vertical spline offset during Death when there is no outroClip.
    /// </summary>
    public AnimationCurve fuseUpCurve;
    /// <summary>
    /// Gives the sideways spline offset during Death when there is no outroClip.
    /// </summary>
    public AnimationCurve fuseRightCurve;

    /// <summary>
    /// Grows by 50 per second in FlySpawnerParents, so the flying parts speed up the longer it is
    /// called.
    /// </summary>
    protected float _deathPartsFlySpeedFactor = 1f;

    /// <summary>
    /// World-space velocity for the eye spawner's parent, scaled in FlySpawnerParents by dt and
    /// _deathPartsFlySpeedFactor.
    /// </summary>
    protected Vector3 _deathVelocityEyeSpawner = Vector3.zero;
    protected Vector3 _deathVelocityEyelidsSpawner = Vector3.zero;
    protected Vector3 _deathVelocityDrillSpawner = Vector3.zero;
    protected Vector3 _deathVelocityBaseSpawner = Vector3.zero;
    /// <summary>
    /// Element i pairs with modelHelper.armSpawners[i] in FlySpawnerParents.
    /// </summary>
    protected Vector3[] _deathVelocityArmSpawners = new Vector3[3];
    /// <summary>
    /// Element i pairs with modelHelper.doorSpawners[i] in FlySpawnerParents.
    /// </summary>
    protected Vector3[] _deathVelocityDoorSpawners = new Vector3[3];

    /// <summary>
    /// Set by ResetVars; the first PostThink after that resets the spawner parents and schedules
    /// the heave sound, then clears it.
    /// </summary>
    protected bool firstRobotBossThink = true;

    /// <summary>
    /// Interp of the cosmic fuse pickup, copied from the player's character component in ResetVars.
    /// </summary>
    protected double _fusePickupInterp;
    /// <summary>
    /// Fuse pickup interp stepped back along the falling guide by the earliest fuse curve key time;
    /// once the player is no longer behind it, the death stage becomes Explode.
    /// </summary>
    protected double _maxDeathInterp;

    /// <summary>
    /// Rate used for the death-time offset blends; it rises by 2 per second up to 8 while
    /// UpdateInterpOffset follows the fuse curve, so the boss settles in gradually.
    /// </summary>
    protected float _deathInterpSpeed;
    #endregion Death Stage Vars

    #region RobotBoss Vars and Properties
    /// <summary>
    /// Null until InitModelHelper finds the component, and again after OnDisable.
    /// </summary>
    public ModelHelper_RobotBoss modelHelper
    {
        get { return _modelHelper; }
    }
    public Sequence_RobotBoss sequenceRobotBoss
    {
        get { return _sequenceRobotBoss; }
        // Besides storing the sequence, a non-null value takes animRefBase from it, loads the
        // intro clip rewound but not playing, and activates the reference's parent hierarchy;
        // assigning null leaves animRefBase as it was.
        set
        {
            _sequenceRobotBoss = value;
            if (null != _sequenceRobotBoss)
            {
                this.animRefBase = _sequenceRobotBoss.robotBossAnimRefBase;

                if (null != this.animRefBase)
                {
                    if (null != this.animRefBase.animation)
                    {
                        this.animRefBase.animation.clip = this.introClip;
                        this.animRefBase.animation.Rewind();
                    }
                    if (null != this.animRefBase.transform.parent)
                    {
                        this.animRefBase.transform.parent.gameObject.ActivateRecursively();
                    }
                    else
                    {
                        Debug.LogWarning(this.name + "::Enemy_RobotBoss::sequenceRobotBoss::set] null animRefBase parent");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Backing state for the machine; the setter is where all state entry and exit work happens.
    /// </summary>
    public RobotBossState currentState
    {
        get { return _currentState; }
        // Cleanup runs while _currentState still holds the old value, and start-up runs after the
        // new one is stored; EndCurrentState reaches here through SwitchState, so a state change
        // nests inside the call that requested it.
        protected set
        {
            EndedCurrentState();
            _currentState = value;
            StartCurrentState();
        }
    }
    public RailriderObject[] armAttackObjects
    {
        get { return _armAttackObjects; }
    }
    public int nextDoorIndex
    {
        get { return _nextDoorIndex; }
    }
    /// <summary>
    /// True while doors are open in the Door state; it blocks new shoot targets and makes the next
    /// Door step close the doors.
    /// </summary>
    public bool doorIsReady
    {
        get { return _doorIsReady; }
    }
    #endregion RobotBoss Vars and Properties

    public override void OnEnable()
    {
        base.OnEnable();

        // must be in OnEnable, otherwise the minimap gets confused when activating/deactivating enemy
        this.isBoss = true;

        // With a clip, intro lasts the clip length less _introEndDuration; without one it stays at
        // 6 seconds.
        if (null != this.introClip)
        {
            this._introDuration = this.introClip.length - this._introEndDuration;
        }
        else
        {
            this._introDuration = 6f;
        }
    }

    /// <summary>
    /// Tears the encounter down: hides the animation reference, disables arm colliders, destroys
    /// laser effects, leaves the current state, and releases the boss sequence.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();

        if (null != this.animRefBase)
        {
            if (null != this.animRefBase.transform.parent)
            {
                this.animRefBase.transform.parent.gameObject.DeactivateRecursively();
            }
            else
            {
                Debug.LogWarning(name + "::Enemy_RobotBoss::OnDisable] null animRefBase parent");
            }

            // Zeroing the factor stops the rotation, offset and interp blends from following the
            // reference.
            this.animRefBase.animRefFactor = 0f;
        }

        CleanupArmTransformers();
        CleanupEyeTransformers();

        // Assigning None runs EndedCurrentState for the state being left; StartCurrentState has no
        // case for None.
        this.currentState = RobotBossState.None;

        Railrider railrider = Railrider.Instance;
        // Only clears the sequence manager when the current sequence is a boss sequence; the back
        // reference from the sequence to this boss is dropped first.
        if (null != railrider
            && null != railrider.sequenceManager
            && null != railrider.sequenceManager.CurrentSequence
            && railrider.sequenceManager.CurrentSequence.isBoss
            )
        {
            if (null != this.sequenceRobotBoss)
            {
                this.sequenceRobotBoss.robotBoss = null;
            }

            railrider.sequenceManager.CurrentSequence = null;
        }

        // Forces InitModelHelper to find the helper again next time PreThink runs.
        this._modelHelper = null;
    }

    /// <summary>
    /// Restores every field for a fresh fight, prepares the prefab pools, and enters Intro as its
    /// final step so StartCurrentState sees the new values.
    /// </summary>
    public override void ResetVars()
    {
        base.ResetVars();

        _interpOffsetInterpSpeed = 1f;
        _splineOffsetInterpSpeed = 1f;

        // The base starts still; the first Arm or Door step sets a new target speed.
        this.targetBaseRotSpeed = 0f;
        this.baseRotSpeed = 0f;

        // A fresh array leaves every slot null, so InitModelHelper instantiates new arm attack
        // objects.
        _armAttackObjects = new RailriderObject[3];

        _introDuration = 6f;
        _introEndDuration = 2f;
        _nextIntroTime = 0f;

        _nextArmTime = 0f;
        _currentArmIndex = -1;
        _currentArmIndexClamped = -1;
        _nextArmAttackEnableTime = 0f;

        _nextDoorTime = 0f;
        _nextDoorIndex = -1;
        _randomNextDoor = false;
        _doorIsOpen = false;
        _doorIsReady = false;
        _openedDoors = null;

        _nextEyeTime = 0f;

        _eyeAttackCount = 0;
        _eyeHitCount = 0;

        _eyeAttackChance = 20f;

        _eyeLookTarget = Vector3.zero;
        _eyelidsEaseType = Interpolate.EaseType.EaseInOutSine;
        _eyelidsEase = null;
        _eyeSweepTimeLeft = 0f;
        _eyeSweepCos = 0f;
        _eyelidsInterpolateStart = Vector3.zero;
        _eyelidsInterpolateDistance = Vector3.zero;
        _eyelidsInterpolateElapsedTime = 0f;

        _nextJetTime = 0f;

        _jetAttackCount = 0;

        this._nextDeathTime = 0f;

        firstRobotBossThink = true;

        CleanupArmTransformers();
        CleanupEyeTransformers();

        Railrider railrider = Railrider.Instance;
        if (null != railrider
            && null != railrider.fallingGuide
            && null != railrider.charComp
            )
        {
            // Searches the fuse curve for its smallest key time, starting from 400 so that a curve
            // with no keys, or only later keys, yields 400.
            float fuseKeysMinInterp = 400f;

            if (this.fuseInterpCurve.length > 0)
            {
                for (int i = 0; i < this.fuseInterpCurve.keys.Length; ++i)
                {
                    if (this.fuseInterpCurve.keys[i].time < fuseKeysMinInterp)
                    {
                        fuseKeysMinInterp = this.fuseInterpCurve.keys[i].time;
                    }
                }
            }

            this._fusePickupInterp = railrider.charComp.cosmicFuse.pickupInterp;
            // For example, a pickup interp of 1000 and an earliest key at 50 give
            // IncrementInterp(1000, -50).
            this._maxDeathInterp = (double)(railrider.fallingGuide.IncrementInterp(this._fusePickupInterp, -fuseKeysMinInterp));
        }

        // Deactivates every leftover shoot target and then removes it in a second pass, because
        // the dictionary can't change while its keys are enumerated.
        foreach (RailriderObject railriderObject in this._shootTargetObjects.Keys)
        {
            if (null != railriderObject)
            {
                if (railriderObject.gameObject.active)
                {
                    railriderObject.gameObject.DeactivateRecursively();
                }

                this._shootTargetObjectsToRemove.Add(railriderObject);
            }
        }
        foreach (RailriderObject railriderObjectToRemove in this._shootTargetObjectsToRemove)
        {
            this._shootTargetObjects.Remove(railriderObjectToRemove);
        }
        _shootTargetObjectsToRemove.Clear();
        _nextShootTargetTime = 0f;
        _shootTargetShotCount = 0;

        // One pooled instance each for the laser effects and 32 for shoot targets, matching the
        // cap in PostThink that stops spawning above 31 live targets.
        railrider.prefabManager.SetupPrefabPool(this.eyeLaserFxPrefab, 1, false);
        railrider.prefabManager.SetupPrefabPool(this.eyeLaserStartFxPrefab, 1, false);
        railrider.prefabManager.SetupPrefabPool(this.eyeLaserGuideFxPrefab, 1, false);
        railrider.prefabManager.SetupPrefabPool(this.eyeLaserDamagePrefab, 1, false);
        railrider.prefabManager.SetupPrefabPool(this.shootTargetPrefab, 32, false);

        firstRobotBossThink = true;
        _introStage = RobotBossIntroStage.Idle;
        _armStage = RobotBossArmStage.Idle;
        _doorStage = RobotBossDoorStage.Idle;
        _eyeStage = RobotBossEyeStage.Idle;
        _jetStage = RobotBossJetStage.Idle;
        _deathStage = RobotBossDeathStage.Idle;

        _introStateCount = 0;
        _armStateCount = 0;
        _doorStateCount = 0;
        _deathStateCount = 0;

        _eyeAttackCount = 0;
        _jetAttackCount = 0;
        _eyeHitCount = 0;

        if (null != railrider.cycleStats)
        {
            // Before any cycle is complete the eye attack never starts from the first rolls; later
            // cycles start at a 20 percent chance.
            _eyeAttackChance = (railrider.cycleStats.cyclesComplete > 0 ? 20f : 0f);
        }
        else
        {
            _eyeAttackChance = 0f;
        }

        _currentArmIndex = -1;
        // The clamped arm index starts at 0 while the running index starts at -1, so the first arm
        // step moves the running index to 0.
        _currentArmIndexClamped = 0;

        _nextDoorIndex = -1;
        _randomNextDoor = false;
        _openedDoors = null;

        _deathInterpSpeed = 0f;

        // Built here, after _eyelidsEaseType is reset, so the ease always matches the type.
        _eyelidsEase = Interpolate.Ease(this._eyelidsEaseType);
        // Entering Intro schedules the eye opening and may show a dialogue line; it is done last
        // so the fields above are already reset.
        currentState = RobotBossState.Intro;
    }

    // Took this out so the robot stays on screen in case it's still projectiles (debugging helper)
    public override void OnProjectilesDepleted()
    {
    }
    
    /// <summary>
    /// Moves each part spawner's parent in world space by its death velocity times dt times
    /// _deathPartsFlySpeedFactor. The factor gains dt * 50 per call, so at dt 0.02 it goes 1, 2, 3
    /// and each step moves farther than the last. Missing helper, spawners or parents are skipped.
    /// </summary>
    public void FlySpawnerParents(float dt)
    {
        if (null == this.modelHelper)
        {
            return;
        }

        this._deathPartsFlySpeedFactor += dt * 50f;

        Transform partSpawnerTransformParent = ((null != this.modelHelper.eyeSpawner) ? this.modelHelper.eyeSpawner.transform.parent : null);
        if (null != partSpawnerTransformParent)
        {
            partSpawnerTransformParent.Translate(this._deathVelocityEyeSpawner * (dt * this._deathPartsFlySpeedFactor), Space.World);
        }

        partSpawnerTransformParent = ((null != this.modelHelper.eyelidsSpawner) ? this.modelHelper.eyelidsSpawner.transform.parent : null);
        if (null != partSpawnerTransformParent)
        {
            partSpawnerTransformParent.Translate(this._deathVelocityEyelidsSpawner * (dt * this._deathPartsFlySpeedFactor), Space.World);
        }

        partSpawnerTransformParent = ((null != this.modelHelper.drillSpawner) ? this.modelHelper.drillSpawner.transform.parent : null);
        if (null != partSpawnerTransformParent)
        {
            partSpawnerTransformParent.Translate(this._deathVelocityDrillSpawner * (dt * this._deathPartsFlySpeedFactor), Space.World);
        }

        partSpawnerTransformParent = ((null != this.modelHelper.baseSpawner) ? this.modelHelper.baseSpawner.transform.parent : null);
        if (null != partSpawnerTransformParent)
        {
            partSpawnerTransformParent.Translate(this._deathVelocityBaseSpawner * (dt * this._deathPartsFlySpeedFactor), Space.World);
        }
        
        int armSpawnersLength = this.modelHelper.armSpawners.Length;
        for (int i = 0; i < armSpawnersLength; ++i)
        {
            partSpawnerTransformParent = ((null != this.modelHelper.armSpawners[i]) ? this.modelHelper.armSpawners[i].transform.parent : null);
            if (null != partSpawnerTransformParent)
            {
                partSpawnerTransformParent.Translate(this._deathVelocityArmSpawners[i] * (dt * this._deathPartsFlySpeedFactor), Space.World);
            }
        }

        int doorSpawnersLength = this.modelHelper.doorSpawners.Length;
        for (int i = 0; i < doorSpawnersLength; ++i)
        {
            partSpawnerTransformParent = ((null != this.modelHelper.doorSpawners[i]) ? this.modelHelper.doorSpawners[i].transform.parent : null);
            if (null != partSpawnerTransformParent)
            {
                partSpawnerTransformParent.Translate(this._deathVelocityDoorSpawners[i] * (dt * this._deathPartsFlySpeedFactor), Space.World);
            }
        }
    }

    #region RobotBoss Methods
    /// <summary>
    /// In Death, during the Explode or None stage, the base interp update is skipped; once the
    /// stage is None and the animation weight is 0 the boss deactivates itself.
    /// </summary>
    public override void UpdateInterp(Railrider _rr, float dt)
    {
        if (this.currentState == RobotBossState.Death
            && (this._deathStage == RobotBossDeathStage.Explode || this._deathStage == RobotBossDeathStage.None)
            )
        {
            // Inside this branch the stage is Explode or None, so this test is true only for None
            // with no animation weight left.
            if (this._deathStage != RobotBossDeathStage.Explode && this.animRefFactor <= 0f)
            {
                this.gameObject.DeactivateRecursively();
            }
        }
        else
        {
            base.UpdateInterp(_rr, dt);
        }
    }
    /// <summary>
    /// First eases toward the guide's orientation at this interp at dt * 8, then blends toward the
    /// animation reference's rotation by animRefFactor, so a factor of 1 gives the reference
    /// rotation exactly.
    /// </summary>
    public override void UpdateRotation(Railrider _rr, float dt)
    {
        base.transform.rotation = Quaternion.Slerp(base.transform.rotation, _rr.fallingGuide.GetSplineOrientation(this.railriderObject.interp), dt * 8.0f);

        if (null != this.animRefBase
            && this.animRefFactor > float.Epsilon
            )
        {
            base.transform.rotation = Quaternion.Slerp(base.transform.rotation, this.animRefBase.transform.rotation, this.animRefFactor);
        }
    }
    /// <summary>
    /// Picks a target offset: a vertical 3 * sin(time) bob in the Door state when _eyeStage is
    /// None, the fuse curves in Death without an outro clip, and zero otherwise. Death with an
    /// outro clip keeps the previous target. The offset is then eased toward it and blended toward
    /// the animation reference by animRefFactor.
    /// </summary>
    public override void UpdateSplineOffset(Railrider _rr, float dt)
    {
        if (this.currentState == RobotBossState.Door
            && this._eyeStage == RobotBossEyeStage.None
            )
        {
            this._toSplineOffset = new Vector2(0f, 3f * Mathf.Sin(_rr.time));
        }
        else if (this.currentState == RobotBossState.Death)
        {
            if (null == this.outroClip)
            {
                this._toSplineOffset.x = this.fuseRightCurve.Evaluate(this._playerDistToFusePickup);
                this._toSplineOffset.y = this.fuseUpCurve.Evaluate(this._playerDistToFusePickup);
            }
        }
        else
        {
            this._toSplineOffset = Vector2.zero;
        }
        
        // Death uses _deathInterpSpeed, which starts at 0 and only rises in UpdateInterpOffset, so
        // the dying boss starts from its current offset and picks up speed.
        this.railriderObject.splineOffset = MathS.Vector2Lerp(
            this.railriderObject.splineOffset,
            this._toSplineOffset,
            dt * (currentState != RobotBossState.Death ? this._splineOffsetInterpSpeed : this._deathInterpSpeed)
            );

        if (null != this.animRefBase
            && this.animRefFactor > float.Epsilon
            )
        {
            this.railriderObject.splineOffset = MathS.Vector2Lerp(this.railriderObject.splineOffset,
                this.animRefBase.transform.localPosition,
                this.animRefFactor
                );
        }
    }
    /// <summary>
    /// Outside Death the base behaviour runs; in Death the boss trails the fuse curve while the
    /// player is still behind _maxDeathInterp, and after that the death stage becomes Explode.
    /// </summary>
    public override void UpdateInterpOffset(Railrider _rr, float dt)
    {
        // Both tests are required for the base path, so a Fall death stage also selects the death
        // path.
        if (this.currentState != RobotBossState.Death
            && this._deathStage != RobotBossDeathStage.Fall
            )
        {
            base.UpdateInterpOffset(_rr, dt);
        }
        else if (_rr.fallingGuide.InterpIsBehind(_rr.movComp.interp, this._maxDeathInterp))
        {
            if (null == this.outroClip)
            {
                this._deathInterpSpeed = Mathf.Min(8.0f, this._deathInterpSpeed + (dt * 2.0f));

                // Multiplying by (1 - animRefFactor) fades the curve's pull as the animation takes
                // over; at factor 1 only the reference's z position below applies.
                this._interpOffset = MathS.Lerp(this._interpOffset,
                    this.fuseInterpCurve.Evaluate(this._playerDistToFusePickup),
                    dt * this._deathInterpSpeed * (1.0f - this.animRefFactor)
                    );

            }
            if (null != this.animRefBase
                && this.animRefFactor > float.Epsilon
                )
            {
                this._interpOffset = MathS.Lerp(this._interpOffset,
                    this.animRefBase.transform.localPosition.z,
                    this.animRefFactor
                    );
            }
        }
        else
        {
            this._deathStage = RobotBossDeathStage.Explode;
        }
    }
    #endregion RobotBoss Methods

    #region RobotBoss Logic
    /// <summary>
    /// With doors open, steps through _openedDoors in order or picks one at random, as chosen for
    /// that opening. With 3 open doors and index 2, the ordered step gives (2 + 1) % 3 = 0.
    /// </summary>
    public void UpdateNextDoorIndex()
    {
        if (null == this._openedDoors)
        {
            this._nextDoorIndex = -1;
            return;
        }

        if (this._randomNextDoor)
        {
            // The integer Range excludes its maximum, so the result is a valid index from 0 to
            // Length - 1.
            this._nextDoorIndex = UnityEngine.Random.Range(0, this._openedDoors.Length);
        }
        else
        {
            this._nextDoorIndex = (this._nextDoorIndex + 1) % this._openedDoors.Length;
        }
    }

    /// <summary>
    /// Returns the world center of the door chosen by _nextDoorIndex, or the boss's own position
    /// when there is no helper, no open doors, no chosen index, or no spawner for that door.
    /// </summary>
    public Vector3 GetObjectSpawnPosition()
    {
        if (null == this.modelHelper
            || this._nextDoorIndex < 0
            || null == this._openedDoors
            || null == this.modelHelper.doorSpawners[this._openedDoors[this._nextDoorIndex]]
            )
        {
            return base.transform.position;
        }

        return this.modelHelper.GetDoorWorldCenter(this._openedDoors[this._nextDoorIndex]);
    }

    /// <summary>
    /// Returns false only when no helper can be found, which stops PreThink. Otherwise it
    /// initializes the helper once, links it back to this boss, resets its animations, and gives
    /// each hand bone an arm attack object. A helper whose InitVars leaves it uninitialized still
    /// returns true, and later calls try again.
    /// </summary>
    bool InitModelHelper()
    {
        if ((null == this.modelHelper || !this.modelHelper.varsInitialized))
        {
            if (null != this.modelSpawner)
            {
                if (null != this.modelSpawner.transformer
                    && (null == this.modelHelper)
                    )
                {
                    this._modelHelper = this.modelSpawner.transformer.GetComponent<ModelHelper_RobotBoss>();
                }
            }
            else
            {
                Debug.LogWarning(this.name + "::Start] null modelSpawner");
            }

            if (null == this.modelHelper)
            {
                return false;
            }
            
            if (!this.modelHelper.varsInitialized)
            {
                this.modelHelper.InitVars();
            }
            if (this.modelHelper.varsInitialized)
            {
                this.modelHelper.robotBoss = this;
                this.modelHelper.armIdleState = RobotBossArmIdleState.Normal;
                this.modelHelper.ResetAnims(true, true, true, true);

                int armHandBonesLength = this.modelHelper.armHandBones.Length;
                if (armHandBonesLength > 0)
                {
                    for (int i = 0; i < this.modelHelper.armHandBones.Length; ++i)
                    {
                        // Only slots that are still empty get a new instance, so repeated calls
                        // don't duplicate arm attacks.
                        if (null == this._armAttackObjects[i]
                            && null != this.modelHelper.armHandBones[i]
                            && null != this.armAttackPrefab
                            )
                        {
                            GameObject newArmAttack = (GameObject)GameObject.Instantiate(this.armAttackPrefab, this.modelHelper.armHandBones[i].transform.position, this.modelHelper.armHandBones[i].transform.rotation);
                            if (null != newArmAttack)
                            {
                                newArmAttack.ActivateRecursively();
                                newArmAttack.name = this.armAttackPrefab.name;

                                RailriderObject newRailriderObject = newArmAttack.GetComponent<RailriderObject>();
                                if (null != newRailriderObject)
                                {
                                    // Parented to the hand bone so the attack follows the arm
                                    // animation, then nudged 0.5 along the bone's local negative
                                    // x.
                                    newArmAttack.transform.parent = this.modelHelper.armHandBones[i];
                                    newArmAttack.transform.Translate(-0.5f, 0f, 0f);

                                    this._armAttackObjects[i] = newRailriderObject;
                                    // The boss's transform is its observer, and the collider
                                    // starts disabled.
                                    this._armAttackObjects[i].observerTransformer = base.transform;
                                    if (null != newRailriderObject.collider)
                                    {
                                        this._armAttackObjects[i].collider.enabled = false;
                                    }
                                }
                                else
                                {
                                    Debug.LogWarning(this.name + "::InitModelHelper] could not instantiate armAttackPrefab");
                                    // An instance without a RailriderObject can't be tracked, so
                                    // it is destroyed and the slot stays empty for the next
                                    // attempt.
                                    GameObject.Destroy(newArmAttack);
                                }
                            }
                            else
                            {
                                Debug.LogWarning(this.name + "::InitModelHelper] could not instantiate armAttackPrefab");
                            }
                        }
                    }
                }
                else
                {
                    Debug.LogWarning(this.name + "::InitModelHelper] armHandBones.Length <= 0");
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Adds the helper lookup to the base checks and stores the player's distance to the fuse
    /// pickup for the death curves.
    /// </summary>
    public override bool PreThink(Railrider _rr, float dt)
    {
        if (!base.PreThink(_rr, dt))
            return false;

        if (!InitModelHelper())
            return false;

        // Positive while the player is still before the pickup; for example, a pickup at 1000 and
        // a player at 940 give 60.
        this._playerDistToFusePickup = (float)(this._fusePickupInterp - _rr.movComp.interp);

        return true;
    }

    /// <summary>
    /// Advances the whole fight for one frame: one-time setup, intro timing, shoot targets, base
    /// spin and eye aim, the Arm, Door or Death step, and then the eye attack stage. All timing
    /// compares _next*Time fields with _rr.time.
    /// </summary>
    public override bool PostThink(Railrider _rr, float dt)
    {
        if (!base.PostThink(_rr, dt))
            return false;

        // Runs on the first PostThink after ResetVars; the heave sound is only scheduled when it
        // isn't already pending on the helper.
        if (this.firstRobotBossThink)
        {
            this.firstRobotBossThink = false;
            this.modelHelper.ResetSpawnerParents();

            if (!this.modelHelper.IsInvoking("SpawnSoundOnDeathHeave"))
            {
                this.modelHelper.Invoke("SpawnSoundOnDeathHeave", 2f);
            }
        }

        // Everything below reads modelHelper, so the frame ends here without one.
        if (null == this.modelHelper)
        {
            return false;
        }

        // Intro runs in two timed steps: when _nextIntroTime is reached, the eyelids open and the
        // stage becomes Active; _introEndDuration later, SwitchState picks Arm or Door. With no
        // clip that is 6 s and then 8 s.
        if (this.currentState == RobotBossState.Intro)
        {
            if (this._nextIntroTime <= _rr.time)
            {
                if (_introStage == RobotBossIntroStage.Active)
                {
                    this._introStateCount++;
                    SwitchState();
                }
                else if (_introStage == RobotBossIntroStage.Idle)
                {
                    this.modelHelper.CreepyEyelids();
                    this.modelHelper.SpawnSoundOnEyeOpen();
                    this.modelHelper.Invoke("SpawnSoundOnDeathGroan", 0.333f);

                    this._introStage = RobotBossIntroStage.Active;

                    this._nextIntroTime = _rr.time + this._introEndDuration;
                }
            }
        }
        else if (this.currentState != RobotBossState.Death)
        {
            #region RobotBoss Shoot Targets

            // A new target may spawn when none exist, when one has been deactivated, or when one
            // is currently targeted; too many live targets or open doors block it.
            bool shouldStartShootTargets = false;
            if (this._shootTargetObjects.Keys.Count > 0)
            {
                foreach (RailriderObject shootTargetObject in this._shootTargetObjects.Keys)
                {
                    if (null != shootTargetObject)
                    {
                        // Deactivated targets lose their observer and are queued for removal; live
                        // ones keep their interp and offset updated.
                        if (!shootTargetObject.gameObject.active)
                        {
                            shouldStartShootTargets = true;
                            shootTargetObject.observerTransformer = null;
                            this._shootTargetObjectsToRemove.Add(shootTargetObject);
                        }
                        else
                        {
                            if (shootTargetObject.isTargeted)
                            {
                                shouldStartShootTargets = true;
                            }

                            this.UpdateObjectInterpAndSplineOffset(shootTargetObject);
                        }
                    }
                }

                foreach (RailriderObject shootTargetObjectToRemove in this._shootTargetObjectsToRemove)
                {
                    if (this._shootTargetObjects.ContainsKey(shootTargetObjectToRemove))
                    {
                        this._shootTargetObjects.Remove(shootTargetObjectToRemove);
                    }
                }
                this._shootTargetObjectsToRemove.Clear();
            }
            else
            {
                shouldStartShootTargets = true;
            }
            // More than 31 live targets matches the pool of 32 set in ResetVars.
            if (this._shootTargetObjects.Keys.Count > 31
                || this._doorIsReady)
            {
                shouldStartShootTargets = false;
            }

            if (shouldStartShootTargets && this._nextShootTargetTime <= _rr.time)
            {
                // Spawns are spaced 0.111 to 0.333 seconds apart.
                this._nextShootTargetTime = _rr.time + UnityEngine.Random.Range(0.111f, 0.333f);

                Transform newShootTargetTransform = _rr.prefabManager.SpawnOnTransform(this.shootTargetPrefab, modelHelper.transform);
                if (null != newShootTargetTransform)
                {
                    RailriderObject newShootTarget = newShootTargetTransform.GetComponent<RailriderObject>();


                    if (null != this.modelHelper
                        && null != this.modelHelper.eyelidsSpawner
                        && null != this.modelHelper.eyelidsSpawner.transformer
                        )
                    {
                        // A random point within 1.333 units is placed 2.667 units back. The
                        // components are passed as (x, z, y), so the circle lies in the eyelid
                        // spawner's local x-z plane and the depth runs along its y axis. The
                        // result is converted into modelHelper's local space before being set as
                        // localPosition.
                        Vector3 offsetPos = UnityEngine.Random.insideUnitCircle
                            * 1.333f;
                        offsetPos.z = -2.667f;

                        offsetPos = this.modelHelper.eyelidsSpawner.transformer.TransformPoint(new Vector3(
                            offsetPos.x,
                            offsetPos.z,
                            offsetPos.y
                            ));
                        offsetPos = this.modelHelper.transform.InverseTransformPoint(offsetPos);

                        newShootTargetTransform.localPosition = offsetPos;

                    }

                    if (null != newShootTarget)
                    {
                        newShootTarget.observerTransformer = base.transform;
                        this._shootTargetObjects[newShootTarget] = _rr.time;

                        this.UpdateObjectInterpAndSplineOffset(newShootTarget);
                    }
                }
            }
            #endregion RobotBoss Shoot Targets
        }

        #region RobotBoss Animations

        // Without a base spawner the speed still decays toward 0, so the base doesn't jump when
        // the spawner returns.
        if (null != this.modelHelper.baseSpawner
            && null != this.modelHelper.baseSpawner.transformer)
        {
            this.baseRotSpeed = MathS.Lerp(this.baseRotSpeed, targetBaseRotSpeed, dt * 4f);
            this.modelHelper.baseSpawner.transform.Rotate(Vector3.forward, this.baseRotSpeed * dt);
        }
        else
        {

            this.baseRotSpeed = MathS.Lerp(this.baseRotSpeed, 0f, dt * 4f);
        }

        if (null != this.modelHelper.eyeSpawner
            && null != this.modelHelper.eyeSpawner.transformer
            )
        {
            // A negative factor means the eye isn't tracking anything; the branch below then turns
            // it 180 degrees about the spawner's up axis.
            float slerpFactor = -1f;

            // EyeAttack.Sweep
            if (this._eyeStage == RobotBossEyeStage.Sweep)
            {
                slerpFactor = 20f;

                // The target sits just behind the player's alignment and moves sideways along the
                // eyelid ring's forward axis by _eyeSweepCos times 1.5 times the player's maximum
                // offset, so the sweep reaches past the widest position the player can take.
                this._eyeLookTarget = _rr.movComp.alignment.transform.position
                    - _rr.movComp.alignment.transform.forward * 0.25f
                    + modelHelper.eyelidsSpawner.transform.parent.transform.forward * (this._eyeSweepCos * _rr.movComp.maxOffset * 1.5f)
                    ;
            }
            else
            {
                // Outside Intro the eye follows quickly at factor 8; in Intro it only starts
                // following once the timer reaches _introDuration, and then more slowly at 3.
                if (this.currentState != RobotBossState.Intro
                    || this.timer >= this._introDuration
                    )
                {
                    if (this.currentState != RobotBossState.Intro)
                    {
                        slerpFactor = 8f;
                    }
                    else
                    {
                        slerpFactor = 3f;
                    }

                    if (null != _rr
                        && null != _rr.modComp
                        )
                    {
                        this._eyeLookTarget = _rr.modComp.transform.position;
                    }
                    else
                    {
                        // With no modComp the eye watches Camera.main, and the camera is moved
                        // along a small cos/sin path over time.
                        this._eyeLookTarget = Camera.main.transform.position;
                        Camera.main.transform.position =
                            new Vector3(
                                Mathf.Cos(_rr.time * 1f) * 3f,
                                Mathf.Sin(_rr.time * 1.1f) * 1f,
                                Camera.main.transform.position.z
                                );
                    }
                }
            }

            if (slerpFactor >= 0)
            {
                this.modelHelper.eyeSpawner.transformer.rotation =
                    Quaternion.Slerp(
                    this.modelHelper.eyeSpawner.transformer.rotation,
                    Quaternion.LookRotation((this._eyeLookTarget - this.modelHelper.eyeSpawner.transform.position).normalized, this.modelHelper.eyeSpawner.transform.up),
                    dt * slerpFactor)
                    ;
            }
            else
            {
                this.modelHelper.eyeSpawner.transformer.rotation =
                    this.modelHelper.eyeSpawner.transform.rotation
                    * Quaternion.AngleAxis(180f, Vector3.up)
                    ;
            }
        }

        #endregion RobotBoss Animations

        #region RobotBoss States
        switch (currentState)
        {
            #region RobotBoss Arm Attack
            // Each due arm step may end the state, and otherwise swings or punches the next arm,
            // picks a new base spin, schedules the next step 2 to 4 seconds out, and rolls for an
            // eye attack. Between steps, the active arm attack objects are kept on the rails.
            case RobotBossState.Arm:
                {
                    if (this._nextArmTime <= _rr.time)
                    {
                        bool endedCurrentState = false;

                        // After three steps the state may end: a 50 percent roll each step,
                        // certain at 5 steps, or 6 once a cycle is complete. It only ends when no
                        // eye attack runs or the eye attack has passed its first round.
                        if (_armStateCount >= 3)
                        {
                            if (_armStateCount >= (_rr.cycleStats.cyclesComplete > 0 ? 6 : 5)
                                || UnityEngine.Random.Range(0f, 100f) <= 50f
                                )
                            {
                                if (this._eyeStage == RobotBossEyeStage.None || this._eyeAttackCount > 1)
                                {
                                    EndCurrentState();
                                    
                                    this.targetBaseRotSpeed = 0f;
                                    endedCurrentState = true;
                                }
                            }
                        }

                        if (!endedCurrentState)
                        {
                            // On the first step SnapYoFingers is set and falls straight through to
                            // Active in this same pass, so the eyelid change happens right away.
                            if (this._armStage == RobotBossArmStage.None)
                            {
                                this._nextArmTime = _rr.time + 1.667f;

                                this._armStage = RobotBossArmStage.SnapYoFingers;
                                this.modelHelper.StartCoroutine(modelHelper.IdleSpecialArmsWithInterval(0.167f));
                            }

                            if (this._armStage == RobotBossArmStage.SnapYoFingers)
                            {
                                this._armStage = RobotBossArmStage.Active;

                                if (this._eyeStage == RobotBossEyeStage.None)
                                {
                                    this.modelHelper.ArmStartEyelids();
                                }
                            }


                            // About one step in three stops the base; otherwise it turns at 30 to
                            // 50 degrees per second in a random direction.
                            if (UnityEngine.Random.Range(0f, 100f) <= 33f)
                            {
                                this.targetBaseRotSpeed = 0f;
                            }
                            else
                            {
                                this.targetBaseRotSpeed = UnityEngine.Random.Range(30f, 50f);
                                if (UnityEngine.Random.Range(0f, 100f) <= 50f)
                                {
                                    this.targetBaseRotSpeed *= -1f;
                                }
                            }

                            this._armStateCount++;

                            this._nextArmTime = _rr.time + UnityEngine.Random.Range(2f, 4f);

                            // With three arm animations the running index cycles 0-5: 0-2 punch
                            // those arms, 3-5 swing with the unclamped index, and the clamped
                            // index 0-2 selects the arm state and attack slot.
                            this._currentArmIndex = (this._currentArmIndex + 1) % (this.modelHelper.armAnims.Length * 2);
                            this._currentArmIndexClamped = this._currentArmIndex % this.modelHelper.armAnims.Length;
                            // An arm that is still busy skips its attack this step, although the
                            // index has already moved on.
                            if (this.modelHelper.armAnimStates[this._currentArmIndexClamped] == RobotBossArmAnimState.Idle
                                || this.modelHelper.armAnimStates[this._currentArmIndexClamped] == RobotBossArmAnimState.IdleSpecial
                                )
                            {
                                this.modelHelper.SpawnSoundOnArmOut();

                                if (this._currentArmIndex < this.modelHelper.armAnims.Length)
                                {
                                    this.modelHelper.PunchArm(this._currentArmIndex);
                                }
                                else
                                {
                                    this.modelHelper.SwingArm(this._currentArmIndex);
                                }

                                RailriderObject armAttackObject = this._armAttackObjects[this._currentArmIndexClamped];

                                this.UpdateArmAttackObject(_rr, armAttackObject);
                            }
                        }

                        // Inside this case the second test fails only when EndCurrentState just
                        // switched state, so during the first cycle an ending Arm state also ends
                        // a running eye attack.
                        if (_rr.cycleStats.cyclesComplete > 0
                            || this.currentState == RobotBossState.Arm
                            )
                        {
                            if (this._eyeStage == RobotBossEyeStage.None)
                            {
                                if (UnityEngine.Random.Range(0f, 100f) <= this._eyeAttackChance)
                                {
                                    this.StartEyeAttack();
                                }
                                else
                                {
                                    // Each miss raises the chance by 20 plus 5 per completed
                                    // cycle, capped at four cycles: +20 on the first cycle, +30
                                    // after two, +40 from four on.
                                    this._eyeAttackChance += 20f + 5f * MathS.Clamp(_rr.cycleStats.cyclesComplete, 0, 4);
                                }
                            }
                        }
                        else if (this._eyeStage != RobotBossEyeStage.None)
                        {
                            this.EndEyeAttack();
                        }
                    }
                    else
                    {
                        foreach (RailriderObject armAttackObject in this._armAttackObjects)
                        {
                            this.UpdateArmAttackObject(_rr, armAttackObject);
                        }
                    }

                    break;
                }
            #endregion RobotBoss Arm Attack
            #region RobotBoss Door Attack
            // Door steps alternate: a closed step opens a random run of doors and waits 5 to 10
            // seconds, and an open step closes them and waits 2 to 3. A closing step may end the
            // state instead, once at least two openings have happened.
            case RobotBossState.Door:
                {
                    if (this._nextDoorTime <= _rr.time)
                    {
                        if (this._doorIsReady)
                        {
                            this.targetBaseRotSpeed = 0f;

                            bool endedCurrentState = false;

                            // Ends on a 50 percent roll or for certain at 3 openings, or 4 once a
                            // cycle is complete.
                            if (this._doorStateCount >= 2)
                            {
                                if (_doorStateCount >= (_rr.cycleStats.cyclesComplete > 0 ? 4 : 3)
                                    || UnityEngine.Random.Range(0f, 100f) <= 50f
                                    )
                                {
                                    EndCurrentState();
                                    endedCurrentState = true;
                                }
                            }

                            if (!endedCurrentState)
                            {
                                this._nextDoorTime = _rr.time + UnityEngine.Random.Range(2f, 3f);
                                this._doorIsReady = false;

                                this.modelHelper.CloseDoors();
                                this.modelHelper.SpawnSoundOnDoorClose();
                            }

                        }
                        else
                        {
                            if (this._doorStage == RobotBossDoorStage.None)
                            {
                                this._doorStage = RobotBossDoorStage.Active;

                                if (this._eyeStage == RobotBossEyeStage.None)
                                {
                                    this.modelHelper.DoorsStartEyelids();
                                    this.modelHelper.armIdleState = RobotBossArmIdleState.Down;
                                    this.modelHelper.IdleArms();
                                }
                            }

                            this._doorIsReady = true;
                            // Open doors spin the base fast, at 80 to 120 degrees per second in a
                            // random direction.
                            this.targetBaseRotSpeed = UnityEngine.Random.Range(80f, 120f);
                            if (UnityEngine.Random.Range(0f, 100f) <= 50f)
                            {
                                this.targetBaseRotSpeed *= -1f;
                            }

                            this._doorStateCount++;

                            this._nextDoorTime = _rr.time + UnityEngine.Random.Range(5f, 10f);

                            // The door count is an integer Range with an exclusive maximum. With 3
                            // doors: first cycle gives min 1 and max 2, so always one door; one
                            // completed cycle gives min 1 and max 4, so one to three; two give two
                            // or three; three or more give all three.
                            this._openedDoors = new int[UnityEngine.Random.Range(MathS.Clamp(_rr.cycleStats.cyclesComplete, 1, this.modelHelper.doorAnims.Length), this.modelHelper.doorAnims.Length + (_rr.cycleStats.cyclesComplete > 0 ? 1 : -1))];
                            int openedDoorsLength = this._openedDoors.Length;
                            // Doors form a run of neighbours that wraps around from a random first
                            // door, so a start of 2 with three doors gives 2, 0, 1.
                            for (int i = 0; i < openedDoorsLength; ++i)
                            {
                                if (i == 0)
                                {
                                    this._openedDoors[i] = UnityEngine.Random.Range(0, this.modelHelper.doorAnims.Length);
                                }
                                else
                                {
                                    this._openedDoors[i] = (this._openedDoors[0] + i) % this.modelHelper.doorAnims.Length;
                                }

                                this.modelHelper.OpenDoor(this._openedDoors[i]);
                            }
                            if (UnityEngine.Random.Range(0f, 100f) <= 50f)
                            {
                                this._randomNextDoor = true;
                            }
                            else
                            {
                                this._randomNextDoor = false;
                            }
                            // Index 0 is the first door of the run; UpdateNextDoorIndex moves it
                            // on from there.
                            this._nextDoorIndex = 0;

                            this.modelHelper.SpawnSoundOnDoorOpen();

                            if (null != this.sequenceRobotBoss)
                            {
                                // Moves the sequence's next spawn to spawnAhead plus 33 ahead of
                                // the player's interp.
                                this.sequenceRobotBoss.SetNextSpawnInterp(_rr.fallingGuide.IncrementInterp(_rr.movComp.interp, this.sequenceRobotBoss.spawnAhead + 33.0));

                            }
                        }

                        // Here the eye attack only starts once a cycle is complete; during the
                        // first cycle any running eye attack is ended instead.
                        if (_rr.cycleStats.cyclesComplete > 0)
                        {
                            if (this._eyeStage == RobotBossEyeStage.None)
                            {
                                if (UnityEngine.Random.Range(0f, 100f) <= this._eyeAttackChance)
                                {
                                    this.StartEyeAttack();
                                }
                                else
                                {
                                    this._eyeAttackChance += 20f + 5f * MathS.Clamp(_rr.cycleStats.cyclesComplete, 0, 4);
                                }
                            }
                        }
                        else if (this._eyeStage != RobotBossEyeStage.None)
                        {
                            this.EndEyeAttack();
                        }
                    }

                    break;
                }
            #endregion RobotBoss Door Attack
            #region RobotBoss Death
            case RobotBossState.Death:
                {
                    switch (this._deathStage)
                    {
                        #region RobotBoss Death Explode
                        // Each time _nextDeathTime is reached, the stage moves to Idle and the
                        // next death time is set one second on.
                        case RobotBossDeathStage.Explode:
                            {
                                if (this._nextDeathTime <= _rr.time)
                                {
                                    this._nextDeathTime = _rr.time + 1f;
                                    this._deathStage = RobotBossDeathStage.Idle;
                                }

                                break;
                            }
                        #endregion RobotBoss Death Explode
                        default:
                            {
                                break;
                            }
                    }

                    break;
                }
            #endregion RobotBoss Death
            default:
                {
                    break;
                }
        }
        #endregion RobotBoss States

        #region RobotBoss Eye Attack
        // The eye attack runs as timed stages: Prepare, Slit (0.9-1.1 s), Aim (3.2-3.5 s eyelid
        // spin), PreSweep (0.5-0.6 s), Sweep (3.167-3.667 s), and Fire (1-1.2 s), which repeats
        // from Prepare or ends the attack.
        if (this._eyeStage != RobotBossEyeStage.None)
        {
            switch (this._eyeStage)
            {
                #region RobotBoss Eye Attack Prepare
                case RobotBossEyeStage.Prepare:
                    {
                        if (this._nextEyeTime <= _rr.time)
                        {
                            this._eyeStage = RobotBossEyeStage.Slit;

                            this.modelHelper.CreepyEyelids();
                            this.modelHelper.SpawnSoundOnEyeClose();


                            // During Arm the arms are busy attacking, so only other states push
                            // them out for the eye attack.
                            if (this.currentState != RobotBossState.Arm)
                            {
                                this.modelHelper.armIdleState = RobotBossArmIdleState.Out;
                                this.modelHelper.IdleArms();
                            }

                            this._nextEyeTime = _rr.time + UnityEngine.Random.Range(0.9f, 1.1f);
                        }

                        break;
                    }
                #endregion RobotBoss Eye Attack Prepare
                #region RobotBoss Eye Attack Slit
                case RobotBossEyeStage.Slit:
                    {
                        if (this._nextEyeTime <= _rr.time)
                        {
                            this._eyeStage = RobotBossEyeStage.Aim;

                            this.modelHelper.CloseEyelids();

                            this._eyelidsInterpolateStart = this.modelHelper.eyelidsSpawner.transform.parent.localEulerAngles;
                            // A random 1440 to 3600 degrees about y with a random sign; the Aim
                            // branch eases this spin over _eyelidsInterpolateDuration, which also
                            // sets the end of the Aim stage.
                            this._eyelidsInterpolateDistance =
                                new Vector3(0f,
                                    UnityEngine.Random.Range(1440f, 3600f)
                                        * (UnityEngine.Random.Range(0f, 100f) <= 50f ? -1f : 1f),
                                    0f);
                            this._eyelidsInterpolateElapsedTime = 0f;
                            this._eyelidsInterpolateDuration = UnityEngine.Random.Range(3.2f, 3.5f);

                            this.modelHelper.SpawnSoundOnEyeWarning();

                            this._nextEyeTime = _rr.time + this._eyelidsInterpolateDuration;

                        }

                        break;
                    }
                #endregion RobotBoss Eye Attack Slit
                #region RobotBoss Eye Attack Aim
                case RobotBossEyeStage.Aim:
                    {
                        if (this._nextEyeTime <= _rr.time)
                        {
                            this._eyeStage = RobotBossEyeStage.PreSweep;

                            this.modelHelper.LaserStartEyelids();

                            if (null != this._eyeRotateSoundTransformer)
                            {
                                this._eyeRotateSoundTransformer.gameObject.DeactivateRecursively();
                            }

                            this._nextEyeTime = _rr.time + UnityEngine.Random.Range(0.5f, 0.6f);
                        }
                        else
                        {
                            // Until the spin duration runs out, the eyelid ring's angles are eased
                            // from the start angle by the stored distance; afterwards the duration
                            // is set to -1 and the ring stays put.
                            if (this._eyelidsInterpolateDuration > 0f)
                            {
                                this._eyelidsInterpolateElapsedTime += dt;
                                modelHelper.eyelidsSpawner.transform.parent.localEulerAngles =
                                    Interpolate.Ease(this._interpolateEase,
                                    this._eyelidsInterpolateStart,
                                    this._eyelidsInterpolateDistance,
                                    this._eyelidsInterpolateElapsedTime,
                                    this._eyelidsInterpolateDuration
                                    );

                                if (this._eyelidsInterpolateElapsedTime >= this._eyelidsInterpolateDuration)
                                {
                                    this._eyelidsInterpolateDuration = -1f;
                                }
                            }
                        }

                        break;
                    }
                #endregion RobotBoss Eye Attack Aim
                #region RobotBoss Eye Attack Pre-Sweep
                case RobotBossEyeStage.PreSweep:
                    {
                        if (this._nextEyeTime <= _rr.time)
                        {
                            this._eyeStage = RobotBossEyeStage.Sweep;

                            this.modelHelper.SpawnSoundOnEyeSweep();

                            // Each laser effect is only spawned while its field is null, and
                            // CleanupEyeTransformers nulls them, so each sweep gets one set.
                            if (null == this._eyeLaserFxTransformer)
                            {
                                this._eyeLaserFxTransformer = _rr.prefabManager.SpawnOnTransform(this.eyeLaserFxPrefab, base.transform);

                            }
                            if (null == this._eyeLaserStartFxTransformer)
                            {
                                this._eyeLaserStartFxTransformer = _rr.prefabManager.SpawnOnTransform(this.eyeLaserStartFxPrefab, this.modelHelper.eyeSpawner.transform);

                            }
                            
                            if (null == this._eyeLaserDamageObject)
                            {
                                this._eyeLaserDamageTransformer = _rr.prefabManager.SpawnOnTransform(eyeLaserDamagePrefab, base.transform);
                                if (null != this._eyeLaserDamageTransformer)
                                {
                                    this._eyeLaserDamageObject = this._eyeLaserDamageTransformer.GetComponent<RailriderObject>();
                                }
                            }

                            if (null != this._eyeLaserStartFxTransformer)
                            {
                                // The start effect moves 0.9 forward from the eye, moves onto the
                                // eyelid ring, and is tilted 90 degrees about x.
                                this._eyeLaserStartFxTransformer.Translate(0f, 0f, 0.9f);
                                this._eyeLaserStartFxTransformer.parent = modelHelper.eyelidsSpawner.transform.parent;
                                this._eyeLaserStartFxTransformer.localEulerAngles = new Vector3(90f, 0f, 0f);

                                this._eyeLaserGuideFxTransformer = _rr.prefabManager.SpawnOnTransform(this.eyeLaserGuideFxPrefab, this._eyeLaserStartFxTransformer);
                                if (null != this._eyeLaserGuideFxTransformer)
                                {
                                    // The guide is placed just behind the player's alignment and
                                    // parented to it, so it stays with the player rather than the
                                    // boss.
                                    this._eyeLaserGuideFxTransformer.position = _rr.movComp.alignment.position - _rr.movComp.alignment.transform.forward * 0.25f;
                                    this._eyeLaserGuideFxTransformer.parent = _rr.movComp.alignment;
                                }
                            }

                            this._eyeHitCount = 0;
                            this._eyeSweepTime = UnityEngine.Random.Range(3.167f, 3.667f);
                            this._eyeSweepTimeLeft = this._eyeSweepTime;
                            // At the start no time has passed, so the cosine is cos(0) = 1 and the
                            // sweep begins at one side.
                            UpdateEyeSweepCos();

                            this._nextEyeTime = _rr.time + this._eyeSweepTime;
                        }

                        break;
                    }
                #endregion RobotBoss Eye Attack Pre-Sweep
                #region RobotBoss Eye Attack Sweep
                case RobotBossEyeStage.Sweep:
                    {
                        // When the sweep ends, effects are destroyed, the eyelids go back to the
                        // look for the current state, and the fire sound plays.
                        if (this._nextEyeTime <= _rr.time)
                        {
                            this._eyeStage = RobotBossEyeStage.Fire;

                            this.modelHelper.LaserEndEyelids();
                            this.CleanupEyeTransformers();
                            if (this.currentState == RobotBossState.Arm && _armStage == RobotBossArmStage.Active)
                            {
                                this.modelHelper.ArmStartEyelids();
                            }
                            else if (this.currentState == RobotBossState.Door && _doorStage == RobotBossDoorStage.Active)
                            {
                                this.modelHelper.DoorsStartEyelids();
                            }
                            else
                            {
                                this.modelHelper.OpenEyelids();
                            }
                            this.modelHelper.SpawnSoundOnEyeFire();

                            this._nextEyeTime = _rr.time + UnityEngine.Random.Range(1f, 1.2f);
                        }
                        else
                        {
                            // The time left is taken from the stage deadline each frame, so the
                            // sweep position follows game time and not the number of frames.
                            this._eyeSweepTimeLeft = this._nextEyeTime - _rr.time;
                            UpdateEyeSweepCos();

                            if (null != this._eyeLaserFxTransformer)
                            {
                                this._eyeLaserFxTransformer.position = this._eyeLookTarget;
                                // The laser effect sits on the target and faces back toward the
                                // eye, using the player's up as its up axis.
                                this._eyeLaserFxTransformer.rotation = Quaternion.LookRotation(modelHelper.eyeSpawner.transformer.position - this._eyeLookTarget, _rr.movComp.alignment.transform.up);
                            }

                            if (null != this._eyeLaserDamageObject)
                            {
                                this._eyeLaserDamageObject.transform.position = this._eyeLookTarget;

                                // The inactive damage object is reactivated whenever the sweep is
                                // near either side, with |cos| above 0.9; each activation counts
                                // one eye hit.
                                if (!this._eyeLaserDamageObject.gameObject.active && Mathf.Abs(this._eyeSweepCos) > 0.9f)
                                {
                                    this._eyeHitCount++;
                                    this._eyeLaserDamageObject.gameObject.ActivateRecursively(true);
                                }

                                _rr.movComp.UpdateObjectInterpAndSplineOffset(this._eyeLaserDamageObject);
                            }
                        }

                        break;
                    }
                #endregion RobotBoss Eye Attack Sweep
                #region RobotBoss Eye Attack Fire
                case RobotBossEyeStage.Fire:
                    {
                        if (this._nextEyeTime <= _rr.time)
                        {
                            // After at least two rounds the attack ends on a 50 percent roll, or
                            // for certain at 3 rounds, or 4 once a cycle is complete; otherwise
                            // another round starts 1.6 to 1.8 seconds later.
                            if (_eyeAttackCount >= 2
                                && (this._eyeAttackCount >= (_rr.cycleStats.cyclesComplete > 0 ? 4 : 3) || UnityEngine.Random.Range(0f, 100f) <= 50f))
                            {

                                EndEyeAttack();
                            }
                            else
                            {
                                this._eyeStage = RobotBossEyeStage.Prepare;

                                this._eyeAttackCount++;
                                this._nextEyeTime = _rr.time + UnityEngine.Random.Range(1.6f, 1.8f);
                            }
                        }

                        break;
                    }
                #endregion RobotBoss Eye Attack Fire
                default:
                    {
                        break;
                    }
            }
        }
        else
        {
            // With no eye attack, the eyelid ring eases back to the base's local yaw at dt * 32,
            // so it lines up again after a spin.
            modelHelper.eyelidsSpawner.transform.parent.localRotation =
                Quaternion.Slerp(
                modelHelper.eyelidsSpawner.transform.parent.localRotation,
                Quaternion.AngleAxis(modelHelper.baseSpawner.transform.localEulerAngles.y, Vector3.up),
                dt * 32f);
        }
        #endregion RobotBoss Eye Attack

        return true;
    }

    /// <summary>
    /// Keeps an active arm attack on the rails; null or inactive objects are skipped.
    /// </summary>
    void UpdateArmAttackObject(Railrider _rr, RailriderObject armAttackObject)
    {
        if (null == armAttackObject)
            return;

        if (armAttackObject.gameObject.active)
        {
            this.UpdateObjectInterpAndSplineOffset(armAttackObject);
        }
    }

    /// <summary>
    /// Only disables the colliders; the arm attack objects stay attached to the hand bones and can
    /// be used again.
    /// </summary>
    void CleanupArmTransformers()
    {
        foreach (RailriderObject armAttackObject in this._armAttackObjects)
        {
            if (null != armAttackObject)
            {
                armAttackObject.collider.enabled = false;
            }
        }
    }
    /// <summary>
    /// Deactivates and destroys every eye-laser object and nulls its field, so the next PreSweep
    /// spawns fresh ones; the guide effect sits under the player's alignment and needs this to be
    /// removed.
    /// </summary>
    void CleanupEyeTransformers()
    {
        if (null != this._eyeRotateSoundTransformer)
        {
            this._eyeRotateSoundTransformer.gameObject.DeactivateRecursively(true);
            GameObject.Destroy(this._eyeRotateSoundTransformer.gameObject);
            this._eyeRotateSoundTransformer = null;
        }

        if (null != this._eyeLaserFxTransformer)
        {
            this._eyeLaserFxTransformer.gameObject.DeactivateRecursively(true);
            GameObject.Destroy(this._eyeLaserFxTransformer.gameObject);
            this._eyeLaserFxTransformer = null;
        }
        if (null != this._eyeLaserStartFxTransformer)
        {
            this._eyeLaserStartFxTransformer.gameObject.DeactivateRecursively(true);
            GameObject.Destroy(this._eyeLaserStartFxTransformer.gameObject);
            this._eyeLaserStartFxTransformer = null;
        }
        if (null != this._eyeLaserGuideFxTransformer)
        {
            this._eyeLaserGuideFxTransformer.gameObject.DeactivateRecursively(true);
            GameObject.Destroy(this._eyeLaserGuideFxTransformer.gameObject);
            this._eyeLaserGuideFxTransformer = null;
        }
        if (null != this._eyeLaserDamageTransformer)
        {
            this._eyeLaserDamageTransformer.gameObject.DeactivateRecursively(true);
            GameObject.Destroy(this._eyeLaserDamageTransformer.gameObject);
            this._eyeLaserDamageTransformer = null;
        }
        if (null != this._eyeLaserDamageObject)
        {
            this._eyeLaserDamageObject.gameObject.DeactivateRecursively(true);
            GameObject.Destroy(this._eyeLaserDamageObject.gameObject);
            this._eyeLaserDamageObject = null;
        }
    }

    /// <summary>
    /// Ending the eye attack first restores eyelids and arms and removes laser objects before the
    /// Death state starts.
    /// </summary>
    public void StartDying()
    {
        EndEyeAttack();

        currentState = RobotBossState.Death;
    }

    /// <summary>
    /// Intro goes to Arm during the first cycle and to Arm or Door with equal odds after that; Arm
    /// and Door swap; Death and others stay. Each change goes through the currentState setter.
    /// </summary>
    void SwitchState()
    {
        Railrider railrider = Railrider.Instance;

        switch (this.currentState)
        {
            case RobotBossState.Intro:
                {
                    if (railrider.cycleStats.cyclesComplete < 1)
                    {
                        currentState = RobotBossState.Arm;
                    }
                    else
                    {
                        float startDoorChance = UnityEngine.Random.Range(0f, 100f);
                        if (startDoorChance <= 50f)
                        {
                            currentState = RobotBossState.Arm;
                        }
                        else
                        {
                            currentState = RobotBossState.Door;
                        }
                    }

                    break;
                }
            case RobotBossState.Arm:
                {
                    currentState = RobotBossState.Door;

                    break;
                }
            case RobotBossState.Door:
                {
                    currentState = RobotBossState.Arm;

                    break;
                }
            case RobotBossState.Death:
                {
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Requests the transition out of Arm or Door; the cleanup itself happens in EndedCurrentState,
    /// which the setter calls.
    /// </summary>
    void EndCurrentState()
    {
        switch (this.currentState)
        {
            case RobotBossState.Intro:
                {
                    break;
                }
            case RobotBossState.Arm:
                {
                    SwitchState();

                    break;
                }
            case RobotBossState.Door:
                {
                    SwitchState();

                    break;
                }
            case RobotBossState.Death:
                {
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Exit cleanup for the state being left, called by the setter before the new state is stored.
    /// Arm disables arm colliders, and Door closes the doors and clears the door flags. The eyelids
    /// change only when no eye attack is running.
    /// </summary>
    void EndedCurrentState()
    {
        switch (this.currentState)
        {
            case RobotBossState.Intro:
                {
                    break;
                }
            case RobotBossState.Arm:
                {
                    CleanupArmTransformers();

                    if (null != this.modelHelper)
                    {
                        if (this._eyeStage == RobotBossEyeStage.None)
                        {
                            this.modelHelper.ArmEndEyelids();
                        }
                        else
                        {
                            this.modelHelper.armIdleState = RobotBossArmIdleState.Out;
                            this.modelHelper.IdleArms();
                        }
                    }

                    break;
                }
            case RobotBossState.Door:
                {
                    if (null != this.modelHelper)
                    {
                        this.modelHelper.CloseDoors();

                        if (this._eyeStage == RobotBossEyeStage.None)
                        {
                            this.modelHelper.ArmEndEyelids();
                        }
                    }

                    this._doorIsOpen = false;
                    this._doorIsReady = false;

                    break;
                }
            case RobotBossState.Death:
                {
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Entry work for the newly stored state: it sets the target interp offset, schedules the first
    /// step once that move has had _interpolateDuration seconds, resets the stage and step count,
    /// and may show a dialogue line.
    /// </summary>
    void StartCurrentState()
    {
        Railrider railrider = Railrider.Instance;

        switch (this.currentState)
        {
            case RobotBossState.Intro:
                {

                    if (null != this.introClip)
                    {
                        this._interpolateDuration = -1f;
                    }
                    else
                    {
                        this.UpdateTargetInterpOffset(Railrider.Instance, (float)this.introInterp, this._introDuration);
                    }

                    this._nextIntroTime = railrider.time + this._introDuration;

                    this._introStage = RobotBossIntroStage.Idle;

                    this._introStateCount = 0;

                    // Range(0, 100) gives 0-99, so 0-4 is a 5 percent chance, forced until the
                    // hurry dialogue's PlayCount pref reaches 1; 5-8, 9-12 and 13-16 are 4 percent
                    // each for the other lines.
                    int randomChance = UnityEngine.Random.Range(0, 100);
                    if (randomChance <= 4
                        || FastPlayerPrefs.GetInt(EDialogueID.dialogue_hurry_before_they_set_off_cosmic_fuse + "PlayCount", 0) < 1
                        )
                    {
                        railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_hurry_before_they_set_off_cosmic_fuse, false);
                    }
                    else if (randomChance <= 8)
                    {
                        railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_time_to_be_a_hero, false);
                    }
                    else if (randomChance <= 12)
                    {
                        railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_obliterator_awaits, false);
                    }
                    else if (randomChance <= 16)
                    {
                        railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_timing_is_key, false);
                    }

                    break;
                }
            case RobotBossState.Arm:
                {
                    this.UpdateTargetInterpOffset(Railrider.Instance, (float)this.armInterp, 5f);

                    this._nextArmTime = railrider.time + this._interpolateDuration;

                    if (null != this.modelHelper)
                    {
                        modelHelper.SpawnSoundOnDeathHeave();
                        this.modelHelper.armIdleState = RobotBossArmIdleState.Normal;
                        this.modelHelper.IdleArms();
                    }

                    this._armStage = RobotBossArmStage.Idle;
                    this._armStateCount = 0;

                    int randomChance = UnityEngine.Random.Range(0, 100);
                    if (randomChance <= 4)
                    {
                        railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_watch_out_for_the_claws, false);
                    }

                    break;
                }
            case RobotBossState.Door:
                {
                    this.UpdateTargetInterpOffset(Railrider.Instance, (float)this.doorInterp, 5f);

                    this._nextDoorTime = railrider.time + this._interpolateDuration;

                    if (null != this.modelHelper)
                    {
                        this.modelHelper.SpawnSoundOnDeathHeave();
                    }

                    this._doorIsOpen = false;
                    this._doorIsReady = false;
                    this._openedDoors = null;

                    this._doorStage = RobotBossDoorStage.Idle;
                    this._doorStateCount = 0;

                    int randomChance = UnityEngine.Random.Range(0, 100);
                    if (randomChance <= 4)
                    {
                        railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_now_we_know, false);
                    }

                    break;
                }
            case RobotBossState.Death:
                {
                    if (null != this.sequenceRobotBoss)
                    {
                        this.sequenceRobotBoss.TrySpawnHealthOrArmor();
                    }

                    TryPlayClip(this.outroClip);

                    CleanupArmTransformers();
                    CleanupEyeTransformers();

                    // CancelInvoke here only covers invokes on this behaviour; calls scheduled on
                    // the helper stay pending.
                    base.CancelInvoke();
                    if (null != this.modelHelper)
                    {
                        this.modelHelper.SpawnSoundOnDeathFalling();
                    }

                    this.targetBaseRotSpeed = 0f;

                    // The Fall stage starts here; UpdateInterpOffset later changes it to Explode
                    // once the player has passed _maxDeathInterp.
                    this._nextDeathTime = railrider.time + this._interpolateDuration;

                    this._deathStage = RobotBossDeathStage.Fall;
                    this._deathStateCount = 0;

                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Elapsed sweep time e = total minus left gives cos(1.75 * e * e), a swing that speeds up over
    /// the sweep: e = 0 gives 1, e = 1 gives about -0.18, and e = 2 gives about 0.75.
    /// </summary>
    void UpdateEyeSweepCos()
    {
        this._eyeSweepCos = Mathf.Cos((this._eyeSweepTime * 1.75f - this._eyeSweepTimeLeft * 1.75f) * (this._eyeSweepTime - this._eyeSweepTimeLeft));
    }

    /// <summary>
    /// Resets the chance to 20 for the next attack and starts at Prepare with one round counted;
    /// the first stage waits _interpolateDuration seconds.
    /// </summary>
    void StartEyeAttack()
    {
        this._eyeAttackChance = 20f;

        Railrider railrider = Railrider.Instance;
        this._nextEyeTime = railrider.time + this._interpolateDuration;

        if (null != this.modelHelper)
        {
            this.modelHelper.OpenEyelids();
            this.modelHelper.SpawnSoundOnDeathHeave();
        }

        this._eyeStage = RobotBossEyeStage.Prepare;
        this._eyeAttackCount = 1;
    }
    /// <summary>
    /// Restores eyelids and arm pose for the current state, destroys laser objects, and leaves the
    /// eye attack in the Idle stage; the Door state with an active door stage keeps the arms down.
    /// </summary>
    void EndEyeAttack()
    {
        if (null != this.modelHelper)
        {
            if (this.currentState == RobotBossState.Arm && this._armStage == RobotBossArmStage.Active)
            {
                this.modelHelper.ArmStartEyelids();
            }
            else if (this.currentState == RobotBossState.Door && _doorStage == RobotBossDoorStage.Active)
            {
                this.modelHelper.DoorsStartEyelids();
            }
            else
            {
                this.modelHelper.OpenEyelids();
            }
            this.CleanupEyeTransformers();

            if (this.currentState == RobotBossState.Door && this._doorStage == RobotBossDoorStage.Active)
            {

                this.modelHelper.armIdleState = RobotBossArmIdleState.Down;
            }
            else
            {
                this.modelHelper.armIdleState = RobotBossArmIdleState.Normal;
            }
            this.modelHelper.IdleArms();
        }

        this._eyeStage = RobotBossEyeStage.Idle;
    }
    void StartJetAttack()
    {
        this._jetAttackCount = 1;
    }
    void EndJetAttack()
    {
    }

    /// <summary>
    /// Does nothing when the animation reference, its Animation component, or the clip is missing.
    /// </summary>
    void TryPlayClip(AnimationClip clip)
    {
        if (null == this.animRefBase
            || null == this.animRefBase.animation
            || null == clip
            )
        {
            return;
        }

        this.animRefBase.animation.clip = clip;
        this.animRefBase.animation.Rewind();
        this.animRefBase.animation.Play();
    }
    #endregion RobotBoss Logic

    #region Debugging
    /// <summary>
    /// Editor gizmo for enabled arm attack colliders: a red wire box with a translucent fill in the
    /// object's local space, and a unit cube at the origin for colliders that aren't boxes.
    /// </summary>
    void OnDrawGizmos()
    {
        foreach (RailriderObject armAttackObject in this._armAttackObjects)
        {
            if (null != armAttackObject
                && armAttackObject.gameObject.active
                && null != armAttackObject.collider
                && armAttackObject.collider.enabled
                )
            {
                Gizmos.matrix = armAttackObject.transform.localToWorldMatrix;

                Vector3 center;
                Vector3 size;
                BoxCollider boxCollider = armAttackObject.collider as BoxCollider;
                if (null != boxCollider)
                {
                    center = boxCollider.center;
                    size = boxCollider.size;
                }
                else
                {
                    center = Vector3.zero;
                    size = Vector3.one;
                }


                Color colliderColor = Color.red;
                Gizmos.color = colliderColor;
                Gizmos.DrawWireCube(center, size);

                colliderColor.a = 0.25f;
                Gizmos.color = colliderColor;
                Gizmos.DrawCube(center, size);
            }
        }
    }
    #endregion Debugging

    #region Callback Handling
    void OnRailriderObjectEnabled(RailriderObject ro)
    {
        if (null == ro)
        {
            return;
        }
    }
    void OnRailriderObjectDisabled(RailriderObject ro)
    {
        if (null == ro)
        {
            return;
        }
    }
    /// <summary>
    /// Only shots on this boss's shoot targets count; the threshold is rolled again from 7 to 11 on
    /// each hit, so a counter fires by the eleventh counted hit at the latest.
    /// </summary>
    void OnRailriderObjectShotByPlayer(RailriderObject ro)
    {
        if (null == ro)
        {
            return;
        }

        if (this._shootTargetObjects.ContainsKey(ro))
        {
            this._shootTargetShotCount++;
            if (_shootTargetShotCount >= UnityEngine.Random.Range(7, 12))
            {
                _shootTargetShotCount = 0;

                this.OnPlayerCounteredAttack();
            }
        }
    }

    /// <summary>
    /// Ends a running eye attack and, outside Door, runs the current state's exit cleanup without
    /// changing currentState, then resets part of the helper's animations.
    /// </summary>
    void OnPlayerCounteredAttack()
    {
        if (this._eyeStage != RobotBossEyeStage.None)
        {
            this.EndEyeAttack();
        }

        if (this.currentState != RobotBossState.Door)
        {
            this.EndedCurrentState();
        }

        if (null != this.modelHelper)
        {
            this.modelHelper.ResetAnims(true, false, false, true);
        }
    }
    #endregion Callback Handling

    #region RobotBoss Vars
    #region Common Vars
    protected RobotBossState _currentState;
    #endregion Common Vars
    #region Shoot Target Vars
    /// <summary>
    /// Pooled 32 times in ResetVars; spawned under the helper's transform in PostThink.
    /// </summary>
    public GameObject shootTargetPrefab;

    protected float _nextShootTargetTime = 0f;
    /// <summary>
    /// Counts hits on shoot targets since the last counter; it goes back to 0 when
    /// OnPlayerCounteredAttack fires.
    /// </summary>
    protected int _shootTargetShotCount = 0;
    #endregion Shoot Target Vars
    #region Intro Vars
    protected RobotBossIntroStage _introStage;

    protected float _nextIntroTime = 0f;

    protected int _introStateCount = 0;
    #endregion Intro Vars
    #region Arm Vars
    protected RobotBossArmStage _armStage;

    protected float _nextArmTime = 0f;
    protected float _nextArmAttackEnableTime = 0f;

    /// <summary>
    /// Arm steps taken since the state started; it drives the end checks at 3 and at 5 or 6.
    /// </summary>
    protected int _armStateCount = 0;
    #endregion Arm Vars
    #region Door Vars
    protected RobotBossDoorStage _doorStage;

    protected float _nextDoorTime = 0f;

    /// <summary>
    /// Door openings since the state started; it drives the end checks at 2 and at 3 or 4.
    /// </summary>
    protected int _doorStateCount = 0;

    /// <summary>
    /// Chosen with equal odds at each opening, this decides whether UpdateNextDoorIndex picks doors
    /// at random or in order.
    /// </summary>
    protected bool _randomNextDoor = false;
    protected bool _doorIsOpen = false;
    protected bool _doorIsReady = false;
    /// <summary>
    /// Indices of the doors opened by the last Door step; null outside the Door state's open phase.
    /// </summary>
    protected int[] _openedDoors = null;
    #endregion Door Vars
    #region Eye Attack Vars
    protected RobotBossEyeStage _eyeStage;

    protected float _nextEyeTime = 0f;

    /// <summary>
    /// Rounds of the current eye attack, starting at 1 in StartEyeAttack; the Fire stage and the
    /// Arm end check read it.
    /// </summary>
    protected int _eyeAttackCount = 0;
    /// <summary>
    /// Times the damage object was activated during the current sweep; it goes back to 0 at each
    /// PreSweep.
    /// </summary>
    protected int _eyeHitCount = 0;
    #endregion Eye Attack Vars
    #region Jet Attack Vars
    protected RobotBossJetStage _jetStage;

    protected float _nextJetTime = 0f;

    protected int _jetAttackCount = 0;
    #endregion Jet Attack Vars
    #region Death Vars
    protected RobotBossDeathStage _deathStage;

    protected float _nextDeathTime = 0f;

    protected int _deathStateCount = 0;
    #endregion Death Vars
    #endregion RobotBoss Vars
}
