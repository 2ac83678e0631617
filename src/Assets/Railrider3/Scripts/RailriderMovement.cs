/*
 * Drives the rider along the falling spline and turns that motion into distance, mission progress
 * and score. Update smooths a base speed from base speed, suit charge, touch, distance and
 * multiplier boosts. UpdatePos, called with a delta time, combines that base speed with a decaying
 * boost and moves interp along rider.fallingGuide. It then places the model at a sideways offset
 * from the spline centre, taken from a falling wobble or from touch input. Finally it sphere-casts
 * the motion to deliver OnTriggerEnter messages. Awake snapshots the inspector tuning values,
 * InitInterp resets the per-run state, and the attribute methods set the speed and agility scales
 * that UpdatePos reads.
 */
using UnityEngine;

public class RailriderMovement : RailriderBase
{
    /// <summary>
    /// The radius.
    /// </summary>
    public float radius = 0.333f;

    /// <summary>
    /// The max offset.
    /// </summary>
    public float maxOffset = 1.75f;

    /// <summary>
    /// The speed boost from distance.
    /// </summary>
    public float speedBoostFromDistance;

    /// <summary>
    /// The base speed.
    /// </summary>
    public float baseSpeed = 10.0f;
    /// <summary>
    /// minSpeed and maxSpeed bound both the targetBoost setter range and the clamp on _speed in
    /// UpdatePos.
    /// </summary>
    public float minSpeed = 1.0f;
    public float maxSpeed = 50.0f;
    public float speedBoostFromMultiplier = 1.0f;
    public float speedBoostFromSuitCharge = 10.0f;
    public float speedBoostFromTouch = 10.0f;

    /// <summary>
    /// The speed offset factor.
    /// </summary>
    public float baseMoveSpeedOffsetFactor = 1.333f;
    /// <summary>
    /// Added to baseMoveSpeedOffsetFactor after scaling by input.touchMoveSpeed; the sum, times
    /// wraithAgilityScale, is the rate at which splineOffset chases its target. For example,
    /// touchMoveSpeed 1 and scale 1 give 1.333 + 2.667 = 4 per second.
    /// </summary>
    public float touchMoveSpeedOffsetFactor = 2.667f;

    /// <summary>
    /// The initial base speed.
    /// </summary>
    protected float initialBaseSpeed = 10.0f;
    /// <summary>
    /// These hold the Awake snapshot of the inspector values; InitInterp restores base, max and
    /// multiplier boost from them unless the suit attribute is AGILITY.
    /// </summary>
    protected float initialMaxSpeed = 50.0f;
    protected float initialSpeedBoostFromMultiplier = 1.0f;
    protected float initialSpeedBoostFromTouch = 0f;
    protected float initialMinSpeed  = 0f;

    /// <summary>
    /// The target point in the spline's cross-section plane; the inherited splineOffset eases
    /// toward it, and _lastSplineOffset yields the per-call change.
    /// </summary>
    private Vector3 _targetSplineOffset = Vector3.zero;
    private Vector3 _lastSplineOffset = Vector3.zero;
    protected Vector3 _deltaSplineOffset = Vector3.zero;

    private Vector3 newCenter = Vector3.zero;
    /// <summary>
    /// One random phase per cosine or sine term, set in InitInterp so the falling wobble differs
    /// between runs.
    /// </summary>
    private Vector4 _fallingAnimTimeOffsetX = Vector4.zero;
    private Vector4 _fallingAnimTimeOffsetY = Vector4.zero;

    public float icarusAttributeSpeedScale = 2.0f;
    public float wraithAttributeAgilityScale = 1.5f;
    /// <summary>
    /// icarusSpeedScale multiplies the clamped speed and wraithAgilityScale multiplies the offset
    /// easing rate; both are 1 while no attribute is active.
    /// </summary>
    private float icarusSpeedScale = 1.0f;
    private float wraithAgilityScale = 1.0f;
    public float icarusAgilityBonus = 1.5f;

    /// <summary>
    /// Smoothed values written by Update; UpdatePos reads actualBaseSpeed as the speed before
    /// boost.
    /// </summary>
    private float actualBaseSpeed = 0f, actualSpeedBoostFromTouch = 0f;

    private Collider _collider = null;
    protected CharacterController _controller = null;

    /// <summary>
    /// Holds rider.distance at the last score update, so only newly covered distance earns score.
    /// </summary>
    private double _prevDistance = 0;
    private double _prevInterp = 0;

    /// <summary>
    /// Carries the fractional score between calls so small increments are not lost to int
    /// truncation.
    /// </summary>
    private float _scoreSum = 0;

    protected float _speed = 0;
    protected float _speedFactor = 0;

    /// <summary>
    /// boost eases toward _targetBoost while _targetBoost itself decays toward 0, so a one-off
    /// boost rises and then fades.
    /// </summary>
    protected float boost = 0;
    protected float _targetBoost = 0;


    #region Getters and Setters

    public CharacterController controller
    {
        get { return _controller; }
    }

    public Vector3 targetSplineOffset
    {
        get { return _targetSplineOffset; }
    }

    public Vector3 deltaSplineOffset
    {
        get { return _deltaSplineOffset; }
    }

    public double prevInterp
    {
        get { return _prevInterp; }
    }

    public float speed
    {
        get { return _speed; }
    }

    public float speedFactor
    {
        get { return _speedFactor; }
    }

    public float targetBoost
    {
        get { return _targetBoost; }
        // Keeps boost plus actualBaseSpeed inside minSpeed..maxSpeed at the moment of setting. For
        // example, actualBaseSpeed 30 with the defaults gives a range of -29..20.
        set { _targetBoost = Mathf.Clamp(value, minSpeed - actualBaseSpeed, maxSpeed - actualBaseSpeed); }
    }
    #endregion
    #region IMonoBehaviours

    public override void InitInterp(double initialInterp, Vector3 initialPos, Quaternion initialRot)
    {
        // Base state is set first, then this class clears its own speed, offset and score state.
        base.InitInterp(initialInterp, initialPos, initialRot);

        this._prevDistance = 0;
        this._prevInterp = initialInterp;

        Railrider rider = Railrider.Instance;

        // With the AGILITY suit the current tuning fields are kept; other suits get the Awake
        // snapshot back.
        if (rider.modComp.suitAttribute != (uint) SUIT_ABILITY.AGILITY)
        {
            baseSpeed = initialBaseSpeed;
            maxSpeed = initialMaxSpeed;
            speedBoostFromMultiplier = initialSpeedBoostFromMultiplier;
        }
        actualBaseSpeed = 0;

        // NOTE: set up the animation offsets in falling anim.
        _fallingAnimTimeOffsetX.x = Random.Range(0, 1080.0f);
        _fallingAnimTimeOffsetX.y = Random.Range(0, 1080.0f);
        _fallingAnimTimeOffsetX.z = Random.Range(0, 1080.0f);
        _fallingAnimTimeOffsetX.w = Random.Range(0, 1080.0f);

        _fallingAnimTimeOffsetY.x = Random.Range(0, 1080.0f);
        _fallingAnimTimeOffsetY.y = Random.Range(0, 1080.0f);
        _fallingAnimTimeOffsetY.z = Random.Range(0, 1080.0f);
        _fallingAnimTimeOffsetY.w = Random.Range(0, 1080.0f);

        // Zeroed offsets and speeds put the rider on the spline centre at rest, and Update then
        // ramps actualBaseSpeed up again.
        this.splineOffset = Vector3.zero;
        this._deltaSplineOffset = Vector3.zero;
        this._targetSplineOffset = Vector3.zero;

        this._speed = 0f;
        this.actualBaseSpeed = 0f;
        this.actualSpeedBoostFromTouch = 0f;

        this._scoreSum = 0f;
        this._speedFactor = 0f;

        this.boost = 0f;
        // Goes through the clamping setter; with actualBaseSpeed 0 the range is
        // minSpeed..maxSpeed, so 0 is stored only when minSpeed is at most 0.
        this.targetBoost = 0f;

        this.newCenter = Vector3.zero;
    }

    private void OnEnable()
    {
        // NOTE: Enforce physx to recalculate boundries. Where you put a collider, it can apply damage! :)
        if (null != collider)
        {
            collider.enabled = false;
        }
    }

    /// <summary>
    ///  Called after Railrider.Awake
    /// </summary>
    public override void Awake()
    {
        // Both this object and the alignment created below survive scene loads.
        base.Awake();
        DontDestroyOnLoad(base.gameObject);

        CreateAlignment("RailriderAlignment");

        if (alignment)
        {
            DontDestroyOnLoad(alignment);
        }

        // The snapshot is taken here so the serialized inspector values become the values
        // InitInterp restores.
        this.initialBaseSpeed = this.baseSpeed;
        this.initialMaxSpeed = this.maxSpeed;
        this.initialSpeedBoostFromMultiplier = this.speedBoostFromMultiplier;
        this.initialSpeedBoostFromTouch = this.speedBoostFromTouch;
        this.initialMinSpeed = this.minSpeed;

        this._controller = GetComponent<CharacterController>();
        
        Railrider rider = Railrider.Instance;

        if (rider)
        {
            rider.movComp = this;
        }

        this._collider = this.collider;

        // WARNING: Throw a collider on this in case the user messes up.
        if (null == this._collider)
        {
            // The fallback is a disabled zero-radius trigger sphere, so UpdatePos always has a
            // Collider to pass to OnTriggerEnter receivers.
            SphereCollider sc = gameObject.AddComponent<SphereCollider>();
            if (null != sc)
            {
                sc.enabled = false;
                sc.isTrigger = true;
                sc.radius = 0;
                this._collider = sc;
            }
        }
    }

    private void Update()
    {
        Railrider rider = Railrider.Instance;

        // While dead, paused, in the shop or in ready mode, the smoothed speeds keep their last
        // values.
        if (null == rider || !rider.charComp.alive || rider.isPaused || rider.isInShop || rider.isInReadyMode)
        {
            return;
        }

        float dtOnUpdate = AverageDeltaTime.DtOnUpdate;

        // When the current sequence disables the multiplier, the touch and charge boosts apply
        // even without input. The touch boost rises at rate 20 while touching and decays at rate 1
        // otherwise.
        bool disableMultiplier = null != rider.sequenceManager.CurrentSequence && rider.sequenceManager.CurrentSequence.disableMultiplier;

        // NOTE: Run the smoothing from the default MonoBehaviour.Update (for boost speed)
        actualSpeedBoostFromTouch = MathS.Lerp(actualSpeedBoostFromTouch, 
                                                rider.input.isTouching || disableMultiplier ? speedBoostFromTouch : 0f, 
                                                dtOnUpdate * ( rider.input.isTouching ? 20f : 1f ));
        // Target is baseSpeed + charge boost + smoothed touch boost + distance boost ×
        // distanceFactor + multiplier boost × multiplier. For example, 10 + 0 + 10 + 0 + 1 × 3
        // gives 23, approached at rate dt.
        actualBaseSpeed = MathS.Lerp(actualBaseSpeed,
                                        this.baseSpeed + 
                                        ( rider.input.isCharged || disableMultiplier ? speedBoostFromSuitCharge : 0f) + 
                                        actualSpeedBoostFromTouch+
                                        this.speedBoostFromDistance * (disableMultiplier ? 1f : rider.distanceFactor) +
                                        this.speedBoostFromMultiplier * (disableMultiplier ? rider.charComp.minMultiplier : rider.charComp.multiplier),
                                        dtOnUpdate);
    }
    #endregion
    #region Base Functions

    /// <summary>
    /// Updates the player position to circulate around the FallingGuide spline.
    /// </summary>
    /// <param name='dt'>
    /// Delta Time
    /// </param>
    public void UpdatePos(float dt)
    {
        Railrider rider = Railrider.Instance;

        // Nothing moves while loading, paused, in ready mode or without a falling guide.
        if (!rider || rider.isLoadingLevel || !rider.fallingGuide || rider.isPaused || rider.isInReadyMode)
        {
            return;
        }

        Transform trans = rider.modComp.transform;

        // Negative boosts ease in faster. For positive boosts the rates fall with _speedFactor to
        // the fifth power, from 8 and 4 down to 7 and 3 at full speed factor.
        if (this._targetBoost < 0)
        {
            boost = Mathf.SmoothStep(boost, this._targetBoost, dt * 16f);
            this._targetBoost = Mathf.SmoothStep(this._targetBoost, 0, dt * 8f);
        }
        else
        {
            boost = Mathf.SmoothStep(boost, this._targetBoost, dt * (8f - Mathf.Pow(this._speedFactor, 5f)));
            this._targetBoost = Mathf.SmoothStep(this._targetBoost, 0, dt * (4f - Mathf.Pow(this._speedFactor, 5f)));
        }

        if (!rider.input.isTouching && rider.charComp.bRecordFreefall)
        {
            rider.charComp.missionManager.SetFallWithoutTouch(dt);
        }

        bool disableMultiplier = null != rider.sequenceManager.CurrentSequence && rider.sequenceManager.CurrentSequence.disableMultiplier;

        // NOTE: the player's full speed
        // NOTE: Clamp it and adjust according to the Icarus attribute in place
        _speed = (disableMultiplier ?
            Mathf.Clamp(boost + actualBaseSpeed, minSpeed, maxSpeed)
            : Mathf.Clamp(boost + actualBaseSpeed, minSpeed, maxSpeed)*icarusSpeedScale);

        // _speed above is boost plus actualBaseSpeed clamped to minSpeed..maxSpeed. Unless the
        // multiplier is disabled it is then scaled by icarusSpeedScale, so with scale 2 a clamped
        // 28 becomes 56. The average uses Time.deltaTime, not dt.
        rider.cycleStats.UpdateAvgSpeed(_speed, Time.deltaTime);
        // 16 is arbitrary I think, just because it was what looked nicest.
        _speedFactor = MathS.Lerp(_speedFactor, Mathf.Clamp01((!rider.charComp.isSuperThrusterOn ? _speed : _speed*1.5f) / Mathf.Max(maxSpeed, float.Epsilon)), dt * 16f);

        // For non-negative dt and _speedFactor this is at least 8, so how MathS.Lerp treats t
        // above 1 decides where interp lands relative to newInterp.
        float speedModifier = 8.0f + dt * _speedFactor * 16f;

        // NOTE: Calculate the new interp and set the position and orientation.
        double newInterp = interp;
        // Only the copy is advanced, by _speed × dt; interp changes solely through the lerp below.
        rider.fallingGuide.IncrementInterp(ref newInterp, _speed * dt);
        // Saved before interp changes, so meters below measures this call's step.
        this._prevInterp = this.interp;
        this.interp = MathS.Lerp(this.interp, newInterp, speedModifier);
        
        // The alignment frame at the new interp supplies the right and up axes that span the
        // offset plane.
        newCenter = rider.fallingGuide.GetSplinePosition(interp);
        this.alignment.position = newCenter;
        this.alignment.rotation = rider.fallingGuide.GetSplineOrientation(interp);

        this._targetSplineOffset.z = 0f;
        // Each wobble sum of four terms lies in -4..4, and 0.125 scales it to -0.5..0.5, so the
        // target stays within ±maxOffset/2 (±0.875 by default).
        if (!rider.modComp.exitedFallingAnim || (rider.modComp.weight_falling >= 1))
        {
            this._targetSplineOffset.x = MathS.Lerp(this._targetSplineOffset.x, maxOffset * (0.125f * ( Mathf.Cos((rider.time + this._fallingAnimTimeOffsetX.x) * 0.5f)
                                                                                                        + Mathf.Cos((rider.time + this._fallingAnimTimeOffsetX.y) * 1.0f)
                                                                                                        + Mathf.Cos((rider.time + this._fallingAnimTimeOffsetX.z) * 1.5f)
                                                                                                        + Mathf.Cos((rider.time + this._fallingAnimTimeOffsetX.w) * 2.0f) )), dt*8);
            this._targetSplineOffset.y = MathS.Lerp(this._targetSplineOffset.y, maxOffset * (0.125f * ( Mathf.Sin((rider.time + this._fallingAnimTimeOffsetX.x) * 0.5f)
                                                                                                        + Mathf.Sin((rider.time + this._fallingAnimTimeOffsetY.y) * 1.0f)
                                                                                                        + Mathf.Sin((rider.time + this._fallingAnimTimeOffsetY.z) * 1.5f)
                                                                                                        + Mathf.Sin((rider.time + this._fallingAnimTimeOffsetY.w) * 2.0f) )), dt*8);
        }
        else
        {
            // Touch offset is scaled by maxOffset; while the falling weight is above 0 the target
            // eases at rate dt × 10, otherwise it snaps.
            float actualXPosOffset = maxOffset * rider.input.touchOffset.x;
            float actualYPosOffset = maxOffset * rider.input.touchOffset.y;

            if (rider.modComp.weight_falling > 0)
            {
                this._targetSplineOffset.x = MathS.Lerp(this._targetSplineOffset.x, actualXPosOffset, dt*10);
                this._targetSplineOffset.y = MathS.Lerp(this._targetSplineOffset.y, actualYPosOffset, dt*10);
            }
            else
            {
                this._targetSplineOffset.x = (actualXPosOffset);
                this._targetSplineOffset.y = (actualYPosOffset);
            }
        }

        float offsetFac = (this.baseMoveSpeedOffsetFactor + this.touchMoveSpeedOffsetFactor * rider.input.touchMoveSpeed) * wraithAgilityScale;
        this.splineOffset = MathS.Vector3Lerp(this.splineOffset, this._targetSplineOffset, dt * offsetFac);

        // Read through deltaSplineOffset as the offset movement of this call.
        this._deltaSplineOffset = this.splineOffset - this._lastSplineOffset;
        this._lastSplineOffset = this.splineOffset;

        trans.position = this.alignment.position + this.alignment.right * this.splineOffset.x + this.alignment.up * this.splineOffset.y;

        // Only forward motion along the spline adds distance and mission meters.
        float meters = (float) (interp - _prevInterp);
        if (meters > 0)
        {
            rider.distance += meters;

            // missions - add missions on movement whenever movment is occuring 
            rider.charComp.missionManager.SetMeterCount(meters);
            rider.charComp.missionManager.SetMetersWithoutDanger(meters);
            if (rider.charComp.stunned)
            {
                rider.charComp.missionManager.SetMeterStunned(meters);
            }
        }

        if (!rider.isInCredits)
        {
            // Adds 0.1 × new distance × multiplier. For example, 3 m at multiplier 2 adds 0.6;
            // after two such calls the sum is 1.2, so 1 point is awarded and 0.2 is kept. During
            // credits _prevDistance is not advanced, so that distance is scored once credits end.
            _scoreSum += 0.1f * (float)(rider.distance - _prevDistance) * rider.charComp.multiplier;
            rider.charComp.score += (int)_scoreSum;
            rider.cycleStats.pointsInCycle += (int)_scoreSum;
            _scoreSum %= 1f;

            _prevDistance = rider.distance;
        }

        // The target point is 0.25 below the model along its up axis. The sphere cast sweeps from
        // the current position to it, and each hit receives OnTriggerEnter with _collider. A
        // zero-length move skips the cast, which avoids dividing by zero.
        Vector3 newPos = trans.position - trans.up * 0.25f;
        Vector3 collisionDir = (newPos - transform.position);
        float mag = collisionDir.magnitude;

        if (mag > 0)
        {
            RaycastHit[] hits = Physics.SphereCastAll(transform.position, this.radius, collisionDir / mag, mag);

            if (hits.Length > 0)
            {
                foreach (RaycastHit hit in hits)
                {
                    hit.transform.gameObject.SendMessage("OnTriggerEnter", _collider, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // Moved only after the cast, so the sweep covers the whole step.
        transform.position = newPos;
        // NOTE: Spline direction is always forward on the rails.
        transform.rotation = this.alignment.rotation;
    }
    #endregion

    #region Attribute Functions

    public void ActivateIcarusAttributes()
    {
        // NOTE: In Context, we can not assume Railrider.Instance is non-null on Awake, so we need to apply it here.
        Railrider rider = Railrider.Instance;

        // Stages are 1-based: stage 1 reads element 0 of each value array.
        int stage = rider.charComp.unlockManager.GetCurrentUnlockedStage(UNLOCKS.Alt_Costume_Four);
        MultiStageUnlock us = rider.charComp.unlockManager.unlocks[(int)global::UNLOCKS.Alt_Costume_Four] as MultiStageUnlock;

        // NOTE: We use celestial_kite_rt suit's attribute to modify speed
        icarusSpeedScale = us.stageValues[stage - 1];
        // Icarus also sets the agility scale, from the second value array.
        wraithAgilityScale = us.secondStageValues[stage - 1];
    }

    public void ActivateWraithAttributes()
    {
        Railrider rider = Railrider.Instance;

        int stage = rider.charComp.unlockManager.GetCurrentUnlockedStage(UNLOCKS.Alt_Costume_Six);
        MultiStageUnlock us = rider.charComp.unlockManager.unlocks[(int)global::UNLOCKS.Alt_Costume_Six] as MultiStageUnlock;

        // Only the agility scale is set; the speed scale keeps its value.
        wraithAgilityScale = us.stageValues[stage - 1];
    }

    public void DeactivateIcarusAttributes()
    {
        // Deactivating Icarus also resets agility, because Icarus set it too.
        icarusSpeedScale = 1.0f;

        DeactivateWraithAttributes();
    }

    public void DeactivateWraithAttributes()
    {
        wraithAgilityScale = 1.0f;
    }

    #endregion

    #region Gizmos

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0, 1, 1, 0.2f);
        // Shows the sphere-cast radius used in UpdatePos.
        Gizmos.DrawSphere(transform.position, radius);
        Gizmos.DrawWireSphere(transform.position, radius);
    }

    #endregion
}
