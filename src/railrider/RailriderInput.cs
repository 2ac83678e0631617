/*
 * Turns mouse or touch input into a virtual analog stick, a charge meter and swipe events that
 * other components read each frame. Awake registers the component on the Railrider singleton and
 * keeps it across scene loads. Start and ResetVars put the stick at a resting corner position.
 * Each Update runs UpdateTouch, which reads the touch or mouse button, fills or drains
 * powerUpTimer, voids touches that begin on the HUD pause or weapon button, keeps the finger
 * inside a circle around touchOrigin and derives touchOffset, touchMoveSpeed and swipe state. The
 * flags didTouchBegin, didTouchEnd and didSwipe are cleared at the start of the next UpdateTouch,
 * so readers see each one for a single frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class RailriderInput : RailriderBase
{
	public bool didTouchOnce;
	
	private bool _isTouching;
	private bool _didTouchBegin;
	private bool _didTouchEnd;
	/// <summary>
	/// Set when a touch begins on a HUD button. While it is set, the isTouching and didTouchBegin
	/// setters store false, so the stick ignores that finger until it lifts.
	/// </summary>
	private bool _touchIsInvalid;
	
	public bool isTouching
	{
		get { return _isTouching; }
		set
		{
			if (!touchIsInvalid)
			{
				_isTouching = value;
			}
			else
			{
				_isTouching = false;
			}
		}
	}
	
	public bool didTouchBegin
	{
		get { return _didTouchBegin; }
		set
		{
			if (!touchIsInvalid)
			{
				_didTouchBegin = value;
			}
			else
			{
				_didTouchBegin = false;
			}
		}
	}
	/// <summary>
	/// Has no invalid guard, so UpdateTouch can still report the end of a voided touch.
	/// </summary>
	public bool didTouchEnd
	{
		get { return _didTouchEnd; }
		set { _didTouchEnd = value; }
	}
	
	public bool touchIsInvalid
	{
		get { return _touchIsInvalid; }
	}
	
	protected bool _didSwipe;
	protected int _swipeTick;
	/// <summary>
	/// A value of -1 marks that no swipe has happened since the last ResetVars.
	/// </summary>
	protected float _lastSwipeTime = -1;
	/// <summary>
	/// The earliest r.time at which another swipe may register. Each swipe sets it 0.25 s ahead.
	/// </summary>
	protected float _nextSwipeTime;
	protected Vector3 _lastSwipeDir = Vector3.zero;
	
	public bool didSwipe
	{
		get { return _didSwipe; }
	}
	
	public int swipeTick
	{
		get { return _swipeTick; }
	}
	
	public float lastSwipeTime
	{
		get { return _lastSwipeTime; }
	}
	
	public float nextSwipeTime
	{
		get { return _nextSwipeTime; }
	}
	
	public Vector3 lastSwipeDir
	{
		get { return _lastSwipeDir; }
	}
	
	public float touchMoveSpeed;
	public float swipeSpeed;
	
	public Vector2 rawTouchPos = Vector2.zero;
	public Vector2 rawTouchVP = Vector2.zero;
	public Vector2 lastRawTouchVP = Vector2.zero;
	public Vector2 deltaRawTouchVP = Vector2.zero;
	public Vector2 touchPos = Vector2.zero;
	public Vector2 touchOrigin = Vector2.zero;
	public Vector2 touchOffset = Vector2.zero;
	
	public Vector2 oldTouchOffset = Vector2.zero;
	public Vector2 deltaTouchOffset = Vector2.zero;
	
	public bool isCharged;
	public bool wasCharged;
	public float powerUpTime = 0.5f;
	private float _powerUpTimer;
	public AudioSource powerUpAudioSource;
	public Camera hudCamera;

	public float powerUpTimer
	{
		get { return _powerUpTimer; }
		set
		{
			// Clamping keeps the timer in [0, powerUpTime], so the += dt and -= dt steps in
			// UpdateTouch stop at the ends instead of overshooting. With powerUpTime 0.5,
			// assigning 0.7 stores 0.5.
			_powerUpTimer = MathS.Clamp(value, 0, powerUpTime);
		}
	}
	
	public override void Awake()
	{
		base.Awake();
		
		DontDestroyOnLoad(gameObject);
		
		// Hands this component to the singleton only if one already exists.
		var r = Railrider.Instance;
		
		if ((bool) r)
		{
			r.input = this;
		}
		
		isCharged = false;
		wasCharged = false;
	}
	
	public override void Start()
	{
		base.Start();
		
		ResetVars();
	}
	
	private void Update()
	{
		UpdateTouch(AverageDeltaTime.DtOnUpdate);
	}
	
	public float GetPowerUpDifference()
	{
		// Returns the charge fraction from 0 to 1. It returns 0 before the first touch, and also
		// when powerUpTime is near zero, which avoids dividing by zero. Example: a timer of 0.2
		// with powerUpTime 0.5 gives 0.4.
		if (!didTouchOnce || powerUpTime < float.Epsilon)
		{
			return 0;
		}
		
		return Mathf.Clamp01(powerUpTimer / powerUpTime);
	}
	
	private void UpdateRawTouchVP(RailriderCamera rc)
	{
		lastRawTouchVP = rawTouchVP;
		// Converts the screen position to viewport units (0 to 1 across the camera) and keeps the
		// change since last frame for swipeSpeed.
		rawTouchVP = rc.camera.ScreenToViewportPoint(rawTouchPos);
		deltaRawTouchVP = rawTouchVP - lastRawTouchVP;
	}
	
	private void UpdateTouchPos(RailriderCamera rc)
	{
		// Maps the screen position to native-resolution units by dividing by resolutionScale, then
		// clamps it inside the native screen.
		touchPos.x = Mathf.Clamp(rawTouchPos.x / rc.resolutionScale.x, 0, rc.nativeResolution.x);
		touchPos.y = Mathf.Clamp(rawTouchPos.y / rc.resolutionScale.y, 0, rc.nativeResolution.y);
	}

	private void UpdateTouchOrigin(RailriderCamera rc)
	{
		// Places the stick center so the finger sits touchOffset times stickRadius away from it.
		// The center is clamped at least stickRadius from every edge, so the whole stick circle
		// stays on screen.
		touchOrigin.x = Mathf.Clamp(touchPos.x - touchOffset.x * rc.stickRadius, rc.stickRadius, rc.nativeResolution.x - rc.stickRadius);
		touchOrigin.y = Mathf.Clamp(touchPos.y - touchOffset.y * rc.stickRadius, rc.stickRadius, rc.nativeResolution.y - rc.stickRadius);
	}
	
	public void ResetTouchVars(Railrider _rr)
	{
		// The invalid flag is cleared even when _rr is null.
		_touchIsInvalid = false;
		
		if (null == _rr) { return; }
		
		if (null != _rr.camComp)
		{
			// s and t are 1.5 stick radii as a fraction of the native width and height, or 0.15
			// without a HUD. Example: a radius of 40 on a 960-wide screen gives s = 0.0625.
			var s = null != _rr.hudComp ? (_rr.hudComp.stickBaseRadius * 1.5f) / _rr.camComp.nativeResolution.x : 0.15f;
			var t = null != _rr.hudComp ? (_rr.hudComp.stickBaseRadius * 1.5f) / _rr.camComp.nativeResolution.y : 0.15f;
			
			// When leftRightControls is 0, the rest position is bottom right; any other value puts
			// it bottom left.
			if (0 == _rr.leftRightControls)
			{
				rawTouchPos = _rr.camComp.camera.ViewportToScreenPoint(new Vector3(1f - s, t, 0));
			}
			else
			{
				rawTouchPos = _rr.camComp.camera.ViewportToScreenPoint(new Vector3(s, t, 0));
			}

			UpdateRawTouchVP(_rr.camComp);
			UpdateTouchPos(_rr.camComp);
			
			UpdateTouchOrigin(_rr.camComp);
		}
		else
		{
			rawTouchPos = Vector2.zero;
			touchPos = Vector2.zero;
			rawTouchVP = Vector2.zero;
			lastRawTouchVP = rawTouchVP;
			deltaRawTouchVP = Vector2.zero;
		}
		
		// At rest the offset points a quarter of the stick radius downward.
		touchOffset = Vector2.up * -0.25f;
		oldTouchOffset = touchOffset;
		deltaTouchOffset = Vector2.zero;
		
		touchMoveSpeed = 0;
	}
	
	public void ResetVars()
	{
		var r = Railrider.Instance;
		
		ResetTouchVars(r);
		
		powerUpTimer = 0;
		
		if ((null == r) || !r.isInCredits)
		{
			ResetCharge();
		}
		else
		{
			ForceCharge();
		}
		
		didTouchOnce = false;
		
		_didSwipe = false;
		_swipeTick = 0;
		_lastSwipeTime = -1;
		_nextSwipeTime = 0;
	}
	
	public void ResetCharge()
	{
		isCharged = false;
		wasCharged = false;
	}
	
	public void ForceCharge()
	{
		isCharged = true;
		wasCharged = true;
	}
	
	private void UpdateTouch(float dt)
	{
		// Swipe is a one-frame signal, so it and the begin and end flags are cleared before the
		// early return below.
		if (_didSwipe)
		{
			_didSwipe = false;
		}
		
		didTouchBegin = false;
		didTouchEnd = false;
		
		var r = Railrider.Instance;
		
		// While paused, in a menu, in the shop, in startup, loading or ready mode, or before the
		// HUD, camera and character exist, no input is read and stick and charge state stay
		// frozen.
		if (null == r || null == r.hudComp || null == r.camComp || null == r.charComp || r.isPaused || r.isInMenu || r.isInShop || r.isInStartup || r.isLoadingLevel || r.isInReadyMode) { return; }
		
		if (RuntimePlatform.IPhonePlayer == Application.platform)
		{
			if (Input.touchCount > 0)
			{
				isTouching = true;
				rawTouchPos = Input.touches[0].position;
				
				if (TouchPhase.Began == Input.touches[0].phase)
				{
					didTouchBegin = true;
				}
				else
				{
					didTouchBegin = false;
					
					// Holding a touch past its first frame fills the charge meter while uncharged,
					// and the suit glow alpha follows at 75% of the fill.
					if (!isCharged)
					{
						SpawnSoundOnSuitPowerup();
						
						powerUpTimer += dt;
						r.modComp.SetMatIllumColorAlpha(powerUpTimer / powerUpTime * 0.75f);
					}
				}
			}
			else
			{
				// A touch ends when the finger lifts after an active or a voided touch. The voided
				// case is what later clears _touchIsInvalid.
				if (isTouching || touchIsInvalid)
				{
					didTouchEnd = true;
				}
				
				isTouching = false;
				didTouchBegin = false;
				
				// Releasing while uncharged and alive stops the charge sound and drains the meter
				// at the same rate it filled.
				if (!isCharged && r.charComp.alive)
				{
					if (null != powerUpAudioSource)
					{
						powerUpAudioSource.Stop();
						powerUpAudioSource = null;
					}
					
					if (powerUpTimer < powerUpTime)
					{
						powerUpTimer -= dt;
					}
					
					r.modComp.SetMatIllumColorAlpha(powerUpTimer / powerUpTime * 0.75f);
				}
			}
		}
		else
		{
			if (RuntimePlatform.IPhonePlayer != Application.platform)
			{
				// A right mouse press triggers the weapon button when weapons are available and
				// the button is active.
				if (Input.GetMouseButtonDown(1) && !r.isPaused && r.charComp.AreWeaponsAvailable() && r.hudComp.IsWeaponButtonActive())
				{
					r.hudComp.TappedWeaponButton(null);
				}
				
				// Holding the middle mouse button makes the character invincible and sets
				// baseTimeScale to 5. Releasing it restores 1.
				if (Input.GetMouseButtonDown(2))
				{
					r.charComp.invincible = true;
					r.baseTimeScale = 5;
				}
				else if (Input.GetMouseButtonUp(2))
				{
					r.charComp.invincible = false;
					r.baseTimeScale = 1;
				}
			}
			
			if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))
			{
				isTouching = true;
				rawTouchPos = Input.mousePosition;
				
				if (Input.GetMouseButtonDown(0))
				{
					didTouchBegin = true;
				}
				else
				{
					didTouchBegin = false;

					if (!isCharged)
					{
						SpawnSoundOnSuitPowerup();

						powerUpTimer += dt;
						r.modComp.SetMatIllumColorAlpha(powerUpTimer / powerUpTime * 0.75f);
					}
				}
			}
			else
			{
				if (isTouching || touchIsInvalid)
				{
					didTouchEnd = true;
				}
				
				isTouching = false;
				didTouchBegin = false;

				if (!isCharged && r.charComp.alive)
				{
					if (null != powerUpAudioSource)
					{
						powerUpAudioSource.Stop();
						powerUpAudioSource = null;
					}

					if (powerUpTimer < powerUpTime)
					{
						powerUpTimer -= dt;
					}

					r.modComp.SetMatIllumColorAlpha(powerUpTimer / powerUpTime * 0.75f);
				}
			}
		}

		// On the frame a touch begins, a ray is cast through the HUD camera. Hitting the active
		// pause button, or the active weapon button while charged, marks the touch invalid so it
		// does not also move the stick.
		if (didTouchBegin && null != hudCamera)
		{
			var ray = hudCamera.ScreenPointToRay(rawTouchPos);
			
			var raycastHits = Physics.RaycastAll(ray);
			
			if (null != raycastHits && raycastHits.Length > 0)
			{
				foreach (var raycastHit in raycastHits)
				{
					if (isCharged && null != r.hudComp.hudElements.hudWeaponButton && r.hudComp.hudElements.hudWeaponButton.active && null != r.hudComp.hudElements.hudWeaponButton.collider && raycastHit.collider.transform == r.hudComp.hudElements.hudWeaponButton.transform)
					{
						_touchIsInvalid = true;
						break;
					}

					if (null != r.hudComp.hudElements.hudPauseButton && r.hudComp.hudElements.hudPauseButton.active && null != r.hudComp.hudElements.hudPauseButton.collider && raycastHit.collider.transform == r.hudComp.hudElements.hudPauseButton.transform)
					{
						_touchIsInvalid = true;
						break;
					}
				}
			}
		}

		// How a voided touch plays out: on the begin frame the touch is ended at once and its
		// flags are cleared. While the finger stays down, the setters keep it off. When the finger
		// lifts, didTouchEnd is set and this branch clears the flag for the next touch.
		if (touchIsInvalid)
		{
			if (!didTouchEnd)
			{
				if (isTouching)
				{
					_didTouchEnd = true;
				}

				didTouchBegin = false;
				isTouching = false;
			}
			else
			{
				_touchIsInvalid = false;
			}
		}
		
		if (isCharged && !wasCharged)
		{
			wasCharged = true;
		}
		
		// When the meter is full, the change to charged spawns thruster particles, sets full glow,
		// and shows the dialogue if its stored PlayCount is below 1. The HUD suit icon is spawned
		// on every frame the timer is full.
		if (powerUpTimer >= powerUpTime)
		{
			if (!isCharged)
			{
				r.charComp.CreateThrusterParticles(0);

				r.modComp.SetMatIllumColorAlpha(1);
				
				if (FastPlayerPrefs.GetInt(EDialogueID.dialogue_stop_the_obliterators.ToString()+"PlayCount",0)<1)
				{
					r.dialogueController.ShowDialogue(EDialogueID.dialogue_stop_the_obliterators,true);
				}
			}
			
			powerUpAudioSource = null;
			isCharged = true;
			r.hudComp.SpawnBeginSuitIcon();
		}
		
		// Once charged, the timer drains by dt each frame, so GetPowerUpDifference falls while
		// isCharged stays true.
		if (isCharged)
		{
			powerUpTimer -= dt;
		}
		
		oldTouchOffset = touchOffset;
		
		if (isTouching)
		{
			UpdateRawTouchVP(r.camComp);
			UpdateTouchPos(r.camComp);

			// Only the first frame of a touch moves the stick center, so the stick stays anchored
			// where the finger landed while dragging.
			if (didTouchBegin)
			{
				if (!didTouchOnce)
				{
					didTouchOnce = true;
				}
				
				UpdateTouchOrigin(r.camComp);
				
				if (null != r.fallingGuide && r.charComp.alive)
				{
					var dictionary = new Dictionary<string, string>();

					Vector2 oVec;
					// Buckets the viewport position into a 9x9 grid of cells 1 to 9. Cells 1-3 are
					// Left or Bottom, 7-9 are Right or Top, and the rest are Center. Example: x
					// 0.5 gives ceil(4.5) = 5, which is Center; x 0 gives 0, clamped to 1, which
					// is Left.
					oVec.x = MathS.Clamp(Mathf.CeilToInt(rawTouchVP.x * 9), 1, 9);
					oVec.y = MathS.Clamp(Mathf.CeilToInt(rawTouchVP.y * 9), 1, 9);

					var oStr = oVec.x.ToString("F0") + " " + oVec.y.ToString("F0");

					string oH;
					if (oVec.x < 4)
					{
						oH = "Left";
					}
					else if (oVec.x > 6)
					{
						oH = "Right";
					}
					else
					{
						oH = "Center";
					}

					string oV;
					if (oVec.y < 4)
					{
						oV = "Bottom";
					}
					else if (oVec.y > 6)
					{
						oV = "Top";
					}
					else
					{
						oV = "Center";
					}
					
					// Applies the same bucketing to the player's viewport position, so the logged
					// diff compares where the stick was placed with where the player was.
					Vector2 pVec = r.camComp.camera.WorldToViewportPoint(r.movComp.transform.position);
					pVec.x = MathS.Clamp(Mathf.CeilToInt(pVec.x * 9), 1, 9);
					pVec.y = MathS.Clamp(Mathf.CeilToInt(pVec.y * 9), 1, 9);

					var pStr = pVec.x.ToString("F0") + " " + pVec.y.ToString("F0");

					string pH;
					if (pVec.x < 4)
					{
						pH = "Left";
					}
					else if (pVec.x > 6)
					{
						pH = "Right";
					}
					else
					{
						pH = "Center";
					}

					string pV;
					if (pVec.y < 4)
					{
						pV = "Bottom";
					}
					else if (pVec.y > 6)
					{
						pV = "Top";
					}
					else
					{
						pV = "Center";
					}
					
					var diffVec = oVec - pVec;
					var diffStr = diffVec.x.ToString("F0") + " " + diffVec.y.ToString("F0");
					
					dictionary.Add("Origin Summary", oV + "-" + oH);
					dictionary.Add("Origin Section", oStr);
					dictionary.Add("Origin Horizontal", oH);
					dictionary.Add("Origin Vertical", oV);
					dictionary.Add("Player Summary", pV + "-" + pH);
					dictionary.Add("Player Section", pStr);
					dictionary.Add("Player Horizontal", pH);
					dictionary.Add("Player Vertical", pV);
					dictionary.Add("Diff Origin Player", diffStr);
					// Reports the configured hand side (leftRightControls 0 is Right) together
					// with the touch's horizontal bucket.
					dictionary.Add("Hand Setting", (r.leftRightControls == 0 ? "Right" : "Left") + "-" + oH);
					FlurryBinding.logEventWithParameters("Stick Placed", dictionary, true);
				}
			}
			
			// Keeps the finger inside the stick circle. A point 2 radii away is pulled back to 1
			// radius in the same direction.
			if ((touchPos - touchOrigin).magnitude > r.camComp.stickRadius)
			{
				touchPos = touchOrigin + (touchPos - touchOrigin).normalized * r.camComp.stickRadius;
			}
			
			// The offset is the finger position in stick radii, with length at most 1. It is
			// scaled by 1 when charged, by -1 when charged and stunned, and by the fill fraction
			// otherwise. Example: a timer of 0.24 with powerUpTime 0.5 gives about 0.5.
			touchOffset = (touchPos - touchOrigin) / r.camComp.stickRadius * (isCharged ? (r.charComp.stunned ? -1f : 1f) : (powerUpTimer + 0.01f) / powerUpTime);
		}
		else
		{
			FlurryBinding.endTimedEvent("Stick Placed", null);
			
			// After release the stick snaps back to its rest corner only while uncharged. When
			// charged, the last offset is kept.
			if (didTouchEnd && !isCharged)
			{
				ResetTouchVars(r);
			}
		}
		
		// Blends touchOffset toward the animRefBase position divided by movComp.maxOffset,
		// weighted by animRefFactor. A missing or inactive animRefBase gives weight 0 and leaves
		// touch control alone.
		animRefFactor = (null == animRefBase || !animRefBase.gameObject.active) ? 0 : animRefBase.animRefFactor;
		
		if (null != animRefBase && animRefFactor > float.Epsilon)
		{
			touchOffset.x = MathS.Lerp(touchOffset.x, animRefBase.transform.position.x / r.movComp.maxOffset, animRefFactor);
			touchOffset.y = MathS.Lerp(touchOffset.y, animRefBase.transform.position.y / r.movComp.maxOffset, animRefFactor);
		}
		
		deltaTouchOffset = touchOffset - oldTouchOffset;

		float pct;
		
		if (deltaTouchOffset.sqrMagnitude > 1e-05f)
		{
			// Offset speed per second, scaled by 0.01 and clamped to 0 to 1. Example: a change of
			// 0.5 over a dt of 0.02 is 25/s, which gives 0.25. Changes shorter than about 0.003
			// count as no movement.
			pct = MathS.Clamp(deltaTouchOffset.magnitude / Mathf.Max(dt, float.Epsilon) * 0.01f, 0f,1f);
		}
		else
		{
			pct = 0;
		}
		
		// Rises toward the target faster (rate 40) than it falls (rate 8), so a quick flick
		// registers before it decays.
		touchMoveSpeed = MathS.SmoothStep(touchMoveSpeed, pct, dt * (pct > touchMoveSpeed ? 40f : 8f));
		
		float pct2;
		
		if (deltaRawTouchVP.sqrMagnitude > 1e-05f)
		{
			// The same measure for raw viewport movement, but clamped to 0 to 2 and rising at rate
			// 48.
			pct2 = MathS.Clamp(deltaRawTouchVP.magnitude / Mathf.Max(dt, float.Epsilon) * 0.01f, 0f,2f);
		}
		else
		{
			pct2 = 0;
		}
		
		swipeSpeed = MathS.SmoothStep(swipeSpeed, pct2, dt * (pct2 > swipeSpeed ? 48f : 8f));
		
		// A swipe fires when the smoothed stick speed reaches 0.35 and the 0.25 s cooldown since
		// the last swipe has passed. Its direction is the last offset change, normalized.
		if (touchMoveSpeed >= 0.35f && _nextSwipeTime <= r.time)
		{
			Debug.Log("swiped. touchMoveSpeed: " + touchMoveSpeed);
			
			_didSwipe = true;
			_swipeTick++;
			_lastSwipeTime = r.time;
			_nextSwipeTime = _lastSwipeTime + 0.25f;
			_lastSwipeDir = deltaTouchOffset.normalized;
		}
	}
	
	public void SpawnSoundOnSuitPowerup()
	{
		var r = Railrider.Instance;
		
		// The charge sound spawns only once per hold. A set powerUpAudioSource blocks a new spawn
		// until a release stops and clears it.
		if ((null != r) && !r.sfxMute && (null == powerUpAudioSource) && (null != r.fallingGuide) && r.charComp.alive && !r.isLoadingLevel)
		{
			var t1 = r.prefabManager.Spawn(r.charComp.soundOnSuitPowerup,r.movComp.transform.position,r.movComp.transform.rotation);
			
			if (null != t1)
			{
				if (t1.parent != r.movComp.transform)
				{
					// Parenting the sound to the mover makes it follow the player.
					t1.parent = r.movComp.transform;
				}
				
				powerUpAudioSource = t1.GetComponent<AudioSource>();
				
				if (null != powerUpAudioSource)
				{
					// Volume scales the sound's own initialVolume by the global effects volume.
					powerUpAudioSource.volume = r.sfxVolume * powerUpAudioSource.GetComponent<AudioSettingsController>().initialVolume;
				}
			}
		}
	}
}

public class RailriderInputAnimHelper : MonoBehaviour
{
	public AudioSettingsController wooshPlayer;
	
	/// <summary>
	/// Activates the woosh object tree, enables its sound and plays it through the Railrider
	/// singleton. Does nothing if no player is assigned.
	/// </summary>
	public void PlayWooshPlayer()
	{
		if (null != wooshPlayer)
		{
			wooshPlayer.gameObject.ActivateRecursively();
			wooshPlayer.TryEnableSound();
			wooshPlayer.PlayAudio(Railrider.Instance);
		}
	}
}
