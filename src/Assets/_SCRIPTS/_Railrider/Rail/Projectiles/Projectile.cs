/*
 * Flies a fired projectile along the falling guide's rail from a shooter to a target over a set
 * duration, then applies the hit and retires itself. Fire caches the shooter and target
 * components, snaps the projectile to the launch point and picks the flight time. Update then
 * calls Think each frame. Think refreshes the shooter data (and the target data when homing),
 * eases the rail interp, blends the 2D spline offset, and places and turns the transform. The
 * interp and offset setters copy their values onto the attached RailriderObject. Pooled instances
 * are deactivated and reset in OnDisable; all others are destroyed.
 */
using System;
using UnityEngine;

public class Projectile : RailriderBase
{
	/// <summary>
	/// Built from _interpEaseType in OnEnable; it eases the interp distance from 0 to _targetInterp
	/// over the flight.
	/// </summary>
	protected Interpolate.Function _interpEase;
	protected Interpolate.EaseType _interpEaseType = Interpolate.EaseType.EaseInSine;

	/// <summary>
	/// Used only by the Default offset mode; it is rebuilt from _splineOffsetEaseType in OnEnable.
	/// </summary>
	protected Interpolate.Function _splineOffsetEase;
	protected Interpolate.EaseType _splineOffsetEaseType = Interpolate.EaseType.EaseInOutSine;

	/// <summary>
	/// Curve blends the offset along a cubic Bezier; any other value uses the eased straight blend
	/// in UpdateSplineOffset.
	/// </summary>
	public ProjectileSplineOffsetMoveType splineOffsetMoveType = ProjectileSplineOffsetMoveType.Curve;
	/// <summary>
	/// Scales the two Bezier control points: x scales the first and y the second.
	/// </summary>
	public Vector2 splineOffsetCurveFactors = Vector2.one;

    protected float _interpolateElapsedTime = 0.0f;
    /// <summary>
    /// Flight length in seconds, set by Fire. It stays -1 until then and is reset to -1 by
    /// OnDisable; Think ends the flight once the elapsed time reaches it.
    /// </summary>
    protected float _interpolateDuration = -1.0f;
	/// <summary>
	/// Every interp change is also written to the attached RailriderObject, so it follows the
	/// projectile's rail position.
	/// </summary>
	public override double interp
	{
		get
		{
			return base.interp;
		}
		set
		{
			base.interp = value;

			if(null != _ro)
			{
				_ro.interp = interp;
			}
		}
	}
	public override Vector3 splineOffset
	{
		get
		{
			return base.splineOffset;
		}
		set
		{
			base.splineOffset = value;

			if(null != _ro)
			{
				_ro.splineOffset = splineOffset;
			}
		}
	}

	/// <summary>
	/// Shooter interp sampled by UpdateShooterVars; UpdateInterp adds the eased distance to it.
	/// </summary>
	private double _shooterInterp = 0.0;
	private RailriderBase _shooterRB = null;
	private RailriderObject _shooterRO = null;
	private Enemy _shooterEnemy = null;
	private Vector3 _shooterPos = Vector3.zero;
	/// <summary>
	/// Launch offset passed to Fire; it is the start point of both offset blends.
	/// </summary>
	private Vector3 _shooterSplineOffset = Vector3.zero;
	protected Transform _shooterTransformer = null;
	public Transform shooterTransformer
	{
		get
		{
			return _shooterTransformer;
		}
		// Caches the shooter's components once per assignment for the per-frame updates. A
		// RailriderObject serves as the RailriderBase and supplies the enemy; otherwise each is
		// looked up separately.
		set
		{
			_shooterTransformer = value;

			if(null != value)
			{
				_shooterRO = value.GetComponent<RailriderObject>();
				if(_shooterRO)
				{
					_shooterRB = _shooterRO;
					_shooterEnemy = _shooterRO.enemy;
				}
				else
				{
					_shooterRB = value.GetComponent<RailriderBase>();
					_shooterEnemy = value.GetComponent<Enemy>();
				}
			}
			else
			{
				_shooterRB = null;
				_shooterRO = null;
			}
		}
	}

	/// <summary>
	/// Holds the target's interp minus the shooter's, which is the distance the ease covers.
	/// </summary>
	private double _targetInterp = 0.0;
	private RailriderBase _targetRB = null;
	private RailriderObject _targetRO = null;
	private Enemy _targetEnemy = null;
	private Vector3 _targetPos = Vector3.zero;
	private Vector3 _targetSplineOffset = Vector3.zero;
	/// <summary>
	/// Assigning this caches the target's components; the flight ends once it is null or inactive.
	/// </summary>
	private Transform _effectTransformer = null;
	public Transform effectTransformer
	{
		get
		{
			return _effectTransformer;
		}
		set
		{
			_effectTransformer = value;

			if(null != value)
			{
				_targetRO = value.GetComponent<RailriderObject>();
				if(_targetRO)
				{
					_targetRB = _targetRO;
					_targetEnemy = _targetRO.enemy;
				}
				else
				{
					_targetRB = value.GetComponent<RailriderBase>();
					_targetEnemy = value.GetComponent<Enemy>();
				}
			}
			else
			{
				_targetRB = null;
				_targetRO = null;
			}
		}
	}

	/// <summary>
	/// When false, Think leaves the target values captured in Fire unchanged, so the shot does not
	/// follow a moving target.
	/// </summary>
	protected bool _isHoming = false;
	/// <summary>
	/// Gates Think: nothing moves until Fire sets it, and OnDisable clears it.
	/// </summary>
	protected bool _wasFired = false;
	public bool wasFired
	{
		get
		{
			return _wasFired;
		}
		set
		{
			_wasFired = value;
		}
	}

	protected Vector3 lastPos = Vector3.zero;

    protected RailriderObject _ro = null;
	/// <summary>
	/// When present, the projectile is pooled: it is parented under the prefab manager and
	/// deactivated instead of destroyed.
	/// </summary>
	protected ManagedPrefab _mp = null;

	protected Weapon _weapon = null;
	public Weapon weapon
	{
		get
		{
			return _weapon;
		}
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Awake()
	{
		base.Awake();

		Railrider _rr = Railrider.Instance;
		_ro = GetComponent<RailriderObject>();
		_mp = GetComponent<ManagedPrefab>();

		// The guide writes the rail pose into this helper transform, which is parented under
		// Railrider rather than under the projectile it positions.
		CreateAlignment(name + "_alignment");
		if(null != _rr)
		{
			alignment.parent = _rr.transform;
		}
	}

	private void OnEnable()
	{
		// Looked up on every enable, so they exist before Think first uses them.
		_interpEase = Interpolate.Ease(_interpEaseType);
		_splineOffsetEase = Interpolate.Ease(_splineOffsetEaseType);
	}

	private void OnDisable()
	{
		// Resets state so a pooled instance starts clean on its next Fire. The shooter is notified
		// first, while shooterTransformer is still set.
		CancelInvoke();
		if(null != shooterTransformer)
		{
			shooterTransformer.gameObject.BroadcastMessage("OnProjectileDisabled", transform, SendMessageOptions.DontRequireReceiver);
		}
		shooterTransformer = null;
		effectTransformer = null;
		_interpolateElapsedTime = 0.0f;
		_interpolateDuration = -1.0f;
		_wasFired = false;
	}

	private void OnDestroy()
	{
		// Only non-pooled projectiles destroy their alignment, which lives under Railrider.
		if(null == _mp && null != alignment)
		{
			GameObject.Destroy(alignment.gameObject);
		}
	}

	private void Update()
	{
		Think(AverageDeltaTime.DtOnUpdate);
	}

	protected virtual void Think(float dt)
	{
		if(true != wasFired)
		{
			return;
		}

		Railrider _rr = Railrider.Instance;
		// The flight is frozen in these cases. Elapsed time does not advance, so the remaining
		// duration pauses too.
		if(false == _rr || _rr.isLoadingLevel || false == _rr.fallingGuide || false == _rr.charComp.alive)
		{
			return;
		}

		_interpolateElapsedTime += dt;

		// Refreshed every frame so the start point follows a moving shooter.
		UpdateShooterVars(true);
		if(_isHoming)
		{
			UpdateTargetVars(true, true);
		}

		// Order matters: interp and offset must be set before UpdatePosition reads them, and the
		// position must be set before rotation aims from it.
		UpdateInterp(_rr, dt);
		UpdateSplineOffset(_rr, dt);
		UpdatePosition(_rr, dt);
		UpdateRotation(_rr, dt);

		// The flight ends here. The target's OnShotByPlayer runs in each of these cases, including
		// when its object has only been deactivated.
		if(null == _effectTransformer || false == _effectTransformer.gameObject.active || _interpolateElapsedTime >= _interpolateDuration)
		{
			if(null != _targetRO)
			{
				_targetRO.OnShotByPlayer(_weapon, this);
			}

			if(null != _ro)
			{
				_ro.SpawnDestroyEffects(_ro.spawnDestroyEffectsOnPlayer, _ro.spawnDestroyEffectsOnAlignment);

				// When Hit returns false for a Projectile obstacle, the mission manager's
				// close-projectile count is raised by one.
				if(false == _ro.Hit())
				{
					if(ObstacleType.Projectile == _ro.obstacleType)
					{
						_rr.charComp.missionManager.SetGetCloseProjectile(1);
					}
				}
			}

			if(null != _mp)
			{
				// Deactivation triggers OnDisable, which resets the instance for reuse.
				GameObjectExtensions.DeactivateRecursively(gameObject, true);
			}
			else
			{
				GameObject.Destroy(gameObject);
			}
		}
	}

	protected virtual void UpdateInterp(Railrider _rr, float dt)
	{
		// Eased rail distance from the shooter: 0 at launch and _targetInterp at the end of the
		// flight.
		float interpDelta = _interpEase(0.0f, (float)_targetInterp, _interpolateElapsedTime, _interpolateDuration);

		interp = _rr.fallingGuide.IncrementInterp(_shooterInterp, (double)interpDelta);
	}

	protected virtual void UpdateSplineOffset(Railrider _rr, float dt)
	{
		switch(splineOffsetMoveType)
		{
		case ProjectileSplineOffsetMoveType.Curve:
			// Normalised flight time t; for example, 0.5 s elapsed of a 2 s flight gives t = 0.25.
			float timeAlpha = MathS.Clamp(_interpolateElapsedTime/_interpolateDuration, 0.0f, 1.0f);
			float invTimeAlpha = 1.0f - timeAlpha;

			Vector3 shooterSplineOffset = _shooterSplineOffset;
			// The control direction comes from the launch offset. x is doubled and y is pushed one
			// unit away from zero, so (0.3, 0) becomes (0.6, 1) before it is normalised.
			shooterSplineOffset.x *= 2.0f;
			if(shooterSplineOffset.y < 0)
			{
				shooterSplineOffset.y -= 1;
			}
			else
			{
				shooterSplineOffset.y += 1;
			}

			shooterSplineOffset = (shooterSplineOffset.sqrMagnitude > 0.00001f) ?
				shooterSplineOffset.normalized : new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? -1.0f : 1.0f, 1.0f, 0.0f).normalized;

			// Never aim down...
			if(shooterSplineOffset.y < 0.0f)
			{
				shooterSplineOffset.y *= -1.0f;
			}

			// Cubic Bezier from the launch offset (P0) to the target offset (P3), with both middle
			// points along the control direction. At t = 0.5 the weights are 0.125, 0.375, 0.375
			// and 0.125.
			splineOffset =
				//((1 - t)^3)*P0 +
				(invTimeAlpha * invTimeAlpha * invTimeAlpha) * _shooterSplineOffset +

				//3*((1 - t)^2)*t*P1 +
				(3.0f * (invTimeAlpha * invTimeAlpha) * timeAlpha) * (shooterSplineOffset * splineOffsetCurveFactors.x) +

				//3*(1-t)*(t^2)*P2 +
				(3.0f * invTimeAlpha * timeAlpha * timeAlpha) * (shooterSplineOffset * splineOffsetCurveFactors.y) +

				//(t^3)*P3
				(timeAlpha * timeAlpha * timeAlpha) * _targetSplineOffset;
			break;
		case ProjectileSplineOffsetMoveType.Default:
		default:
			// Eased straight line from the launch offset to the target offset over the same
			// duration.
			splineOffset = Interpolate.Ease(_splineOffsetEase, _shooterSplineOffset, _targetSplineOffset-_shooterSplineOffset, _interpolateElapsedTime, _interpolateDuration);
			break;
		}
	}

	protected virtual void UpdatePosition(Railrider _rr, float dt)
	{
		lastPos = transform.position;

		_rr.fallingGuide.LoadTransform(interp, alignment);
		// The guide writes the rail pose at interp into alignment. The offset is applied along its
		// right and up axes, and its z is not used.
		transform.position = alignment.position + alignment.right*splineOffset.x + alignment.up*splineOffset.y;
	}

	protected virtual void UpdateRotation(Railrider _rr, float dt)
	{
		if(null == _effectTransformer)
		{
			return;
		}

		Vector3 dirToTarget = _effectTransformer.position - transform.position;
		if(dirToTarget.sqrMagnitude > 0.00001f)
		{
			// Turns toward the target by dt*8 each frame, with the rail's up as the roll
			// reference; the length check keeps LookRotation off a zero vector.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dirToTarget, alignment.up), dt*8.0f);
		}
	}

	protected virtual void UpdateShooterVars(bool bInterp)
	{
		if(null == _shooterRB || false == _shooterRB.gameObject.active)
		{
			return;
		}

		if(bInterp)
		{
			// With a projectile origin, the shooter interp is taken at that origin's world
			// position.
			if(_shooterEnemy && _shooterEnemy.projectileOrigin)
			{
				_shooterInterp = (double)_shooterEnemy.GetInterpForWorldPos(_shooterEnemy.projectileOrigin.position);
			}
			else
			{
				_shooterInterp = _shooterRB.interp;
			}
		}
	}

	protected virtual void UpdateTargetVars(bool bInterp, bool bSplineOffset)
	{
		// A missing or inactive target keeps the last captured values as the destination.
		if(null == _targetRB || false == _targetRB.gameObject.active)
		{
			return;
		}

		if(bInterp)
		{
			// Measured from the shooter's own interp, not from the origin-adjusted _shooterInterp.
			_targetInterp = _targetRB.interp-_shooterRB.interp;
		}

		if(bSplineOffset)
		{
			_targetSplineOffset = _targetRB.splineOffset;
		}
	}

	/// <summary>
	/// durationRange holds the minimum (x) and maximum (y) flight time. The chosen time moves
	/// toward y with player speed and with rail distance to the target.
	/// </summary>
	public void Fire(Transform newShooterTransformer, Vector3 newShooterSplineOffset, Transform newTargetTransformer, bool newIsHoming, Weapon newWeapon, ref Vector2 durationRange)
	{
		Railrider _rr = Railrider.Instance;
		if(null == _rr)
		{
			return;
		}

		if(null == _mp)
		{
			_mp = GetComponent<ManagedPrefab>();
		}

		// Pooled instances go under the prefab manager; all others are detached to the scene root.
		if(null != _mp)
		{
            transform.parent = _rr.prefabManager.transform;
		}
		else
		{
			transform.parent = null;
		}

		shooterTransformer = newShooterTransformer;
		effectTransformer = newTargetTransformer;
		_isHoming = newIsHoming;
		_weapon = newWeapon;
		_shooterSplineOffset = newShooterSplineOffset;

		// Both refreshes run regardless of homing, so a non-homing shot flies to where the target
		// was at launch.
		UpdateShooterVars(true);
		UpdateTargetVars(true, true);

		float deltaInterp = 1.0f;

		{
			// Snaps to the launch point and faces the target at once, because a dt of 1 makes the
			// Slerp factor 8, which clamps to a full turn.
			interp = _shooterInterp;
			// For example, an interp gap of 40 gives 0.4 and a gap of 150 clamps to 1.
			deltaInterp = MathS.Clamp(Mathf.Abs(0.01f*(float)_targetInterp), 0.0f, 1.0f);
			splineOffset = _shooterSplineOffset;
			UpdatePosition(_rr, 1.0f);
			UpdateRotation(_rr, 1.0f);
		}

		float speedAlpha = MathS.Clamp(_rr.movComp.speed/120.0f, 0.0f, 1.0f);
		float durationModAlpha = (0.25f*deltaInterp + 0.75f*speedAlpha);

		_interpolateElapsedTime = 0.0f;
		// With speed 60 and deltaInterp 0.4, alpha is 0.25*0.4 + 0.75*0.5 = 0.475, so a range of
		// (1, 3) gives 1.95 s.
		_interpolateDuration = MathS.Lerp(durationRange.x, durationRange.y, durationModAlpha);
		// Set last, so Think starts moving the projectile only after the duration is valid.
		_wasFired = true;
	}
}
