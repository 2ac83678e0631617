using UnityEngine;

/// <summary>This class is a run time helper for <see cref="GraphicManager"/>.</summary>
public class GraphicHelper : MonoBehaviour
{
	/// <summary>If not <see langword="null"/>, keeps track of the graphic triggering an active non-zero time scale effect.<br/></summary>	
	protected static GraphicHelper activeForTimeScale = null;

	/// <summary>An optional prefab that, if not <see langword="null"/> and found, will be spawned through <see cref="Railrider.prefabManager"/> at this transform when this instance enables.<br/></summary>
	public GameObject extraObjectPrefab = null;

	/// <summary>The <see cref="RailriderObject"/> or equivalent transform of a spawned <see cref="GraphicHelper.extraObjectPrefab"/>.<br/></summary>
	protected Transform _extraObjectTransformer = null;
	/// <summary>The <see cref="RailriderObject"/> of the extra object.<br/>When an extra object is spawned, this gets cached to update the interp.<br/></summary>
	protected RailriderObject _extraObjectRO = null;

	/// <summary>Cached reference to the <see cref="Railrider.Instance"/>.</summary>
	protected Railrider _rr = null;
	/// <summary>Cached reference to the <see cref="RailriderObject"/> on this <see cref="GameObject"/>.</summary>
	protected RailriderObject _ro = null;

	/// <summary>Cached reference to the <see cref="GraphicHelper"/>'s <see cref="UIPanel"/>.</summary>
	protected UIPanel _panel = null;
	/// <summary>Cached reference to the <see cref="GraphicHelper"/>'s <see cref="UIPanelAlpha"/>.</summary>
	protected UIPanelAlpha _panelAlpha = null;

	/// <summary>Cached value to make player collision between mods and players more accurate for what the artist expects.</summary>
	protected float _interpOffset = 0f;

	/// <summary>Cached value of whether the <see cref="Railrider.movComp"/> is overlapping <see cref="_radius"/>.</summary>
	protected bool _playerInRange = false;
	
	/// <summary>The object type.</summary>
	public ObjectType type = ObjectType.Graphic;

	/// <summary>The time scale that, once the player enters this graphic's range, the <see cref="Railrider.extraTimeScale"/> gets lerped toward.<br/></summary>
	public float timeScale = 0.5f;
	/// <summary>The fade time.<br/></summary>
	public float fadeTime = 0.5f;
	/// <summary>The flier time.<br/></summary>
	public float flierTime = 4f;
	/// <summary>The flier power.<br/></summary>
	public float flierPow = 5f;
	/// <summary>The lerp speed.<br/></summary>
	public float lerpSpeed = 2f;

	/// <summary>The collider radius.<br/></summary>
	protected float _radius = 10f;
	/// <summary>The distance to player.<br/></summary>
	protected float _distToPlayer = float.MaxValue;
	/// <summary>The player range factor.<br/></summary>
	protected float _playerRangeFactor = 1f;

	/// <summary>Characterizes whether a HUD flier is active and animating.<br/></summary>
	public bool hudFlierActive { get; private set; }
	/// <summary>A timer to track the HUD flier animation.<br/></summary>
	public float hudFlierTimer { get; private set; }
	
	/// <summary>Invoked by Unity when enabled.<br/>
	/// Runs <see cref="Init"/> and then <see cref="PostInit"/>.</summary>
	public virtual void OnEnable() 
	{
		// Init must run first because PostInit reads _rr and _ro, which Init caches.
		Init();
		PostInit();
	}

	/// <summary>Invoked by Unity when disabled.</summary>
	public virtual void OnDisable() 
	{
		// Restore time scale:
		if (this == activeForTimeScale)
		{
			// Clear the static owner before resetting, so another graphic in range can claim the
			// time scale on its next Think.
			activeForTimeScale = null;

			if (null != _rr)
			{
				// 1 is the neutral extra time scale. Leaving the old value would keep the slowdown
				// after this graphic is gone.
				_rr.extraTimeScale = 1f;
			}
		}

		// Reset interp:
		if (null != _ro)
		{
			// Zero the interp so the next enable does not start from this run's spline position.
			_ro.interp = 0d;
		
			// A HUD flier disables the RailriderObject, so it is turned back on for reuse.
			if (!_ro.enabled)
			{
				_ro.enabled = true;
			}
		}
		
		// Only the references are dropped here; the spawned extra object is left as it is.
		_extraObjectTransformer = null;
		_extraObjectRO = null;
	}
	
	/// <summary>Invoked by Unity.</summary>
	public virtual void Update()
	{
		Think(AverageDeltaTime.DtOnUpdate);
	}
	
	/// <summary>          Polls the scene and caches any references as necessary.<br/> Invoked by <see cref="OnEnable"/>.          </summary>
	public virtual void Init()
	{
		if (null == _rr)
		{
			_rr = Railrider.Instance;
		}
		if (null == _ro)
		{
			_ro = GetComponent<RailriderObject>();
		}
		// A disabled RailriderObject means this instance was last used as a HUD flier, so the
		// flier state is reset with it.
		if (null != _ro && !_ro.enabled)
		{
			_ro.enabled = true;
			hudFlierActive = false;
			hudFlierTimer = -1f;
		}
		if (null == _panel)
		{
			_panel = GetComponent<UIPanel>();
		}
		if (null == _panelAlpha)
		{
			_panelAlpha = GetComponent<UIPanelAlpha>();
		}
		if (null != _panelAlpha)
		{
			// With a fade time, start invisible and let Think fade in; with none, show at full
			// alpha at once.
			if (fadeTime > float.Epsilon)
			{
				_panelAlpha.alpha = 0f;
			}
			else
			{
				_panelAlpha.alpha = 1f;
			}
		}
		// If this instance still owns the time scale when enabled, hand it back, the same as in
		// OnDisable.
		if (this == activeForTimeScale)
		{
			activeForTimeScale = null;

			if (null != _rr)
			{
				_rr.extraTimeScale = 1f;
			}
		}

		if (null != collider)
		{
			// For a capsule or sphere, the local z of the collider center is used directly as the
			// interp offset added to this object's interp in Think.
			if (collider is CapsuleCollider)
			{
				_radius = (collider as CapsuleCollider).radius;
				_interpOffset = (collider as CapsuleCollider).center.z;
			}
			else if (collider is SphereCollider)
			{
				_radius = (collider as SphereCollider).radius;
				_interpOffset = (collider as SphereCollider).center.z;
			}
			else
			{
				// Other colliders use the largest bounds half extent, e.g. extents (2, 5, 3) give
				// radius 5. The offset is the interp gap between the bounds center and this
				// object.
				_radius = Mathf.Max(collider.bounds.extents.x, Mathf.Max(collider.bounds.extents.y,collider.bounds.extents.z));
				if (null != _ro)
				{
					_interpOffset = (float)(_ro.GetInterpForWorldPos(collider.bounds.center)-_ro.interp);
				}
				else
				{
					_interpOffset = 0f;
				}
			}
		}
		else
		{
			_interpOffset = 0f;
		}
	}

	/// <summary>After all other initializations have run.</summary>
	public virtual void PostInit()
	{
		if (null != extraObjectPrefab && null != _rr && null != _rr.prefabManager)
		{
			_extraObjectTransformer = _rr.prefabManager.Spawn(extraObjectPrefab, transform.position, transform.rotation);
			if (null != _extraObjectTransformer)
			{
				_extraObjectRO = _extraObjectTransformer.GetComponent<RailriderObject>();
				if (null != _extraObjectRO)
				{
					_extraObjectRO.interp = _ro.interp;
				}
			}
		}
	}

	/// <summary>Fades the graphic, applies the time scale while the player is in range, and animates the HUD flier.</summary>
	public virtual void Think(float dt)
	{
		if (null == _rr)
		{
			return;
		}

		if (false == hudFlierActive)
		{
			// Fade me in:
			if (null != _panelAlpha && fadeTime > float.Epsilon && false == Mathf.Approximately(1f, _panelAlpha.alpha))
			{
				_panelAlpha.alpha = Mathf.Clamp(_panelAlpha.alpha + dt/fadeTime, 0f, 1f);
			}
			
			if (null == _rr || null == _rr.movComp)
			{
				return;
			}
			
			// Range check:
			var adjustedInterp = _rr.fallingGuide.IncrementInterp(_ro.interp, _interpOffset);
			// Distance is the interp gap between the player and this graphic's offset interp.
			_distToPlayer = Mathf.Abs((float)(_rr.movComp.interp - adjustedInterp));
			// A radius near zero skips all range handling, which also avoids dividing by zero.
			if (_radius >= float.Epsilon)
			{
				// 0 at the center, 1 at or beyond the radius, e.g. distance 5 with radius 10 gives
				// 0.5.
				_playerRangeFactor = Mathf.Clamp01(_distToPlayer/_radius);
				// A clamped 1 means out of range: release the time scale, but only if this graphic
				// owns it.
				if (Mathf.Approximately(1f, _playerRangeFactor))
				{
					if (_playerInRange)
					{
						_playerInRange = false;
					}
					if (this == activeForTimeScale)
					{
						activeForTimeScale = null;
						_rr.extraTimeScale = 1f;
					}
				}
				else
				{ // In range:
					if (false == _playerInRange)
					{
						_playerInRange = true;
						// The flier is tried once per entry into range, not every frame.
						TryInitHudFlier();
					}
					if (false == hudFlierActive)
					{
						// Only one graphic drives extraTimeScale at a time. The first to claim it
						// keeps it until it leaves range or is disabled.
						if (null == activeForTimeScale)
						{
							activeForTimeScale = this;
						}
						if (this == activeForTimeScale)
						{
							// The weight grows toward the center, e.g. a factor of 0.25 moves the
							// scale 75% of the way to timeScale this frame.
							_rr.extraTimeScale = Mathf.Lerp(_rr.extraTimeScale, timeScale, 1f - _playerRangeFactor);
						}
					}
				}
			}
		}
		else if (ShouldHudFlierStop())
		{ // Stop HUD flier because HUD was hidden etc.:
			StopHudFlier();
		}
		else if (hudFlierTimer < flierTime)
		{
			hudFlierTimer += dt;

			// Fade me out:
			if (hudFlierTimer >= flierTime-fadeTime && false == Mathf.Approximately(0f, _panelAlpha.alpha))
			{
				// The fade-out covers the last fadeTime seconds, e.g. flierTime 4 and fadeTime 0.5
				// start it at 3.5 s.
				_panelAlpha.alpha = Mathf.Clamp(_panelAlpha.alpha - dt/fadeTime, 0f, 1f);
			}
			
			// Animate HUD flier:
			transform.localPosition = Vector3.Lerp(transform.localPosition, GetHudFlierPos(Mathf.Clamp01(hudFlierTimer/flierTime)), dt*lerpSpeed);
			transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.identity, dt*lerpSpeed);
		}
		else
		{
			StopHudFlier();
		}
	}

	/// <summary>Attempts to init <see cref="hudFlierActive"/>.</summary>
	protected virtual void TryInitHudFlier()
	{
		// Reset first, so an early return leaves no flier active.
		hudFlierActive = false;
		hudFlierTimer = 0f;

		if (ShouldHudFlierStop())
		{
			return;
		}

		// Replace me with a flier?
		if (null != _ro)
		{
			// Only leaderboard and player score/distance types become fliers; all others stay in
			// the world.
			switch (type)
			{
				case ObjectType.Graphic_FriendScore_Today:
				case ObjectType.Graphic_FriendScore_Week:
				case ObjectType.Graphic_FriendScore_AllTime:
				case ObjectType.Graphic_FriendDistance_Today:
				case ObjectType.Graphic_FriendDistance_Week:
				case ObjectType.Graphic_FriendDistance_AllTime:
				case ObjectType.Graphic_OverallScore_Today:
				case ObjectType.Graphic_OverallScore_Week:
				case ObjectType.Graphic_OverallScore_AllTime:
				case ObjectType.Graphic_OverallDistance_Today:
				case ObjectType.Graphic_OverallDistance_Week:
				case ObjectType.Graphic_OverallDistance_AllTime:
				case ObjectType.Graphic_PlayerScore:
				case ObjectType.Graphic_PlayerDistance:
					hudFlierActive = true;
					break;
			}

			if (hudFlierActive)
			{
				if (_ro.enabled)
				{
					_ro.enabled = false;
				}
				// Parenting to the camera makes localPosition camera-relative, which matches the
				// camera-local point GetHudFlierPos returns.
				transform.parent = _rr.camComp.transform;
			}
		}
	}

	/// <summary>Gets whether <see cref="hudFlierActive"/> should be stopped.<br/></summary>
	protected virtual bool ShouldHudFlierStop()
	{
		return flierTime <= float.Epsilon || null == _rr.camComp || null == _rr.hudComp || null == _rr.hudComp.uiCameraObj || null == _rr.hudComp.hudElements || null == _rr.hudComp.hudElements.scoreFlierRefs || _rr.hudComp.hudElements.scoreFlierRefs.Length < 1;
	}

	/// <summary>Stops the <see cref="hudFlierActive"/>.</summary>
	protected virtual void StopHudFlier()
	{
		hudFlierActive = false;
		hudFlierTimer = 0f;

		// Unparent before deactivating, so the object leaves the camera hierarchy.
		transform.parent = null;
		
		gameObject.DeactivateRecursively();
	}

	/// <summary>Get the HUD flier's position for flier animation.<br/> Starts at [0] and should end at [3].</summary>
	protected virtual Vector3 GetHudFlierPos(float t)
	{
		var p0 = _rr.hudComp.hudElements.scoreFlierRefs[0].position;
		var p1 = _rr.hudComp.hudElements.scoreFlierRefs[1].position;
		var p2 = _rr.hudComp.hudElements.scoreFlierRefs[2].position;
		var p3 = _rr.hudComp.hudElements.scoreFlierRefs[3].position;
		
		// Ease-out: t' = 1-(1-t)^flierPow, e.g. t 0.5 with power 5 gives 0.96875, so most travel
		// happens early.
		t = 1f-Mathf.Pow(1f-t, flierPow);

		var invT = 1f-t;
		// Cubic Bezier from p0 to p3, with p1 and p2 as control points.
		var pos = invT*invT*invT*p0 + 3f*(invT*invT)*t*p1 + 3f*invT*t*t*p2 + t*t*t*p3;
		
		// Project from UI camera space into the main camera at the depth of ref [3], so the flier
		// lines up on screen with the HUD element.
		var uiCamPoint = _rr.hudComp.uiCameraObj.camera.WorldToViewportPoint(pos);
		uiCamPoint.z = _rr.hudComp.hudElements.scoreFlierRefs[3].localPosition.z;
		var worldPoint = _rr.camComp.camera.ViewportToWorldPoint(uiCamPoint);
		return _rr.camComp.camera.transform.InverseTransformPoint(worldPoint);
	}
}
