using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Only Enter leaves Inactive and only Exit returns to it. TryKillEarth starts Heat, and Heat
/// ending calls Splode.
/// </summary>
public enum SplosionSceneState
{
	Inactive,
	Idle,
	Heat,
	Splode,
}

/// <summary>
/// Earth-destruction cutscene and continue prompt. Enter takes over fog, ambient light, camera and
/// audio; Exit restores them. Update runs Idle, then Heat, then Splode, each timed from 0.
/// </summary>
public class SplosionScene : MonoBehaviour
{
    private struct ContinueScreen
    {
        public string screenID;
        public string continueLabel;
        public string yesButtonLabel;
        public string noButtonLabel;
    }

    private bool _tappedToSkip;
    private float _timer = -1f;
    private SplosionSceneState _state;
    private bool _playerKilledEarth;

	public bool tappedToSkip { get { return _tappedToSkip; } }
	public float timer { get { return _timer; } }
	public SplosionSceneState state { get { return _state; } }
	public bool playerKilledEarth { get { return _playerKilledEarth; } }

	public Camera cam;
	public Light sunLight;
	public Light coreLight;
	public Transform axis;
	public Material heatMat;
	public Material splodeMat;
	public Material nebulaMat;
	public PrefabSpawner bgSpawner;
	public PrefabSpawner sunSpawner;
	public PrefabSpawner flaresSpawner;
	public PrefabSpawner atmosphereSpawner;
	public PrefabSpawner earthSpawner;
	public Transform earthIdleFx;
	public PrefabSpawner raysSpawner;
	public PrefabSpawner brokenSpawner;
	public GameObject splodeFxPrefab;
	public GameObject nebulaFxPrefab;
	public Color ambientLightColor = new Color(44f / 256f, 44f / 256f, 44f / 256f, 1f);
	public float heatDuration = 2f;
	public float preSplodeDuration = 1.5f;
	public float axisRotationSpeed = -0.5f;
	public float raysRotationSpeed = -5f;
	public float nebulafxSpawnDelay = .5f;
	public float nebulaMaxAlpha = 70f;
	public float nebulaMinAlpha = 35f;
	public float nebulaFadeInDuration = .5f;
	public float nebulaFadeInSpeed = .667f;
	public float nebulaFadeOutDuration = 8f;
	public float nebulaFadeOutSpeed = .01f;
	public Vector3 raysScaleDefault = Vector3.one;
	public Vector3 raysScaleHeat = Vector3.one;
	public Vector3 raysScaleSplode = Vector3.one;
	public Vector3 raysScaleShrink = Vector3.one;

	private bool _oldFog;
	private Event_SchemeChange _oldSmoothSchemeChange;
	private AudioSettingsController _audioOldEnvController;
	public AudioSettingsController audioEnvController;
	private int _audioOldMusicTimeSamples;
	private AudioSettingsController _audioOldMusicController;
	public AudioSettingsController audioMusicController;
	public GameObject soundOnSplode;
	private Transform _splodeFxTransformer;
	private Transform _nebulaFxTransformer;
	private Color _originalAmbientLight = Color.grey;
	private Camera _originalCamera;
	private float _heatMatBlend = 1f;
	private float _splodeMatBlend = 1f;
	private float _originalHeatMatBlend = 1f;
	private float _originalSplodeMatBlend = 1f;
	private Color _originalNebulaMatTintColor = Color.white;

	private InteractiveOrbReward _orbRewardElements;
	private InteractiveCoinReward _coinRewardElements;
	private InteractiveContinue _continueElements;
	public static SplosionScene current = null;

	// Phoenix Suit Stuff
	private GameObject phoenixActivationPrefab;
	private GameObject phoenixActivationInstance;
	public GameObject phoenixOrbReduction;
	private GameObject orbReductionInstance;

	public float phoenixAttributePercentDifference = 0.15f;

	public int minOrbCost = 1;
	public float curveCoefficient = 2.5f;
	private int _orbCost;
	private int _phoenixOrbBonus;
	private int _continueCount;
	private int _distFactor;
	public int continueCount { get { return _continueCount; } }

	private ContinueScreen[] continueScreenOptions;
	private int screenIndex;

    RailriderCamera junlin;
    public bool _jun = false;
    public bool _you = false;
    int i = 0;

   void Awake()
	{
		Railrider rr = Railrider.Instance;
		if (null != rr)
		{
			rr.splosionScene = this;
			if (null != rr.prefabManager)
			{
				if (null != splodeFxPrefab)
				{
					// Pools of one: only one explosion and one nebula effect exist at a time.
					rr.prefabManager.SetupPrefabPool(splodeFxPrefab, 1, true);
				}
				if (null != nebulaFxPrefab)
				{
					rr.prefabManager.SetupPrefabPool(nebulaFxPrefab, 1, true);
				}
				if (null != bgSpawner)
				{
					rr.prefabManager.SetupPrefabPool(bgSpawner.prefab, bgSpawner.poolCount);
				}
				if (null != sunSpawner)
				{
					rr.prefabManager.SetupPrefabPool(sunSpawner.prefab, sunSpawner.poolCount);
				}
				if (null != flaresSpawner)
				{
					rr.prefabManager.SetupPrefabPool(flaresSpawner.prefab, flaresSpawner.poolCount);
				}
				if (null != atmosphereSpawner)
				{
					rr.prefabManager.SetupPrefabPool(atmosphereSpawner.prefab, atmosphereSpawner.poolCount);
				}
				if (null != earthSpawner)
				{
					rr.prefabManager.SetupPrefabPool(earthSpawner.prefab, earthSpawner.poolCount);
				}
				if (null != raysSpawner)
				{
					rr.prefabManager.SetupPrefabPool(raysSpawner.prefab, raysSpawner.poolCount);
				}
				if (null != brokenSpawner)
				{
					rr.prefabManager.SetupPrefabPool(brokenSpawner.prefab, brokenSpawner.poolCount);
				}
        	}
		}
		// The scene's lights and camera stay off until Enter, so the scene does not render over
		// the game beforehand.
		if (null != sunLight)
		{
			sunLight.enabled = false;
		}
		if (null != coreLight)
		{
			coreLight.enabled = false;
		}
		if (null != cam)
		{
			cam.enabled = false;
		}
		// These materials are changed in place while the scene plays. Their starting values are
		// read once here and written back in Enter and Exit, so each run starts from the same
		// look.
		if (null != heatMat && heatMat.HasProperty("_Blend"))
		{
			_originalHeatMatBlend = heatMat.GetFloat("_Blend");
		}
		if (null != splodeMat && splodeMat.HasProperty("_Blend"))
		{
			_originalSplodeMatBlend = splodeMat.GetFloat("_Blend");
		}
		if (null != nebulaMat && nebulaMat.HasProperty("_TintColor"))
		{
			_originalNebulaMatTintColor = nebulaMat.GetColor("_TintColor");
		}

		// Get Prefab for phoenix suit activation
        // And Continue
		if (null != rr && null != rr.hudComp)
		{
			phoenixActivationPrefab = rr.hudComp.suitActivationPrefab;
		}

        LoadContinueScreen();
        if (continueScreenOptions.Length > 0)
        {
            // The same player ID always maps to the same screen option, so a player sees one
            // wording for every continue prompt. The analytics events below report which one.
            screenIndex = rr.playerID % continueScreenOptions.Length;
        }
	}
	void Update()
	{
		switch (_state)
		{
			case SplosionSceneState.Inactive:
			{
				// Returning here skips the axis spin, background jitter and timer, so nothing
				// moves while the scene is off.
				return;
			}
			case SplosionSceneState.Idle:
			{
				break;
			}
			case SplosionSceneState.Heat:
			{
				if (!_tappedToSkip)
				{
					if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began))
					{
						_tappedToSkip = true;
					}
				}
				if (_timer < heatDuration)
				{
					// Blend runs from 1 down to 0 over heatDuration. Example: heatDuration 2,
					// timer 0.5: blend 0.75, shader value 1 - 0.25^3 ≈ 0.984. The curve keeps the
					// material near 1 early and drops fast at the end.
					_heatMatBlend = MathS.Clamp(Mathf.Abs(heatDuration - _timer) / heatDuration, 0f, 1f);
					if (null != heatMat && heatMat.HasProperty("_Blend"))
					{
						heatMat.SetFloat("_Blend", 1f - Mathf.Pow(1f - _heatMatBlend, 3f));
					}
					if (null != raysSpawner)
					{
						raysSpawner.transform.localScale = MathS.Vector3Lerp(raysScaleDefault, raysScaleHeat, 1f - _heatMatBlend);
					}
				}
				else
				{
					Splode();
				}
				break;
			}
			case SplosionSceneState.Splode:
			{
				if (!_tappedToSkip)
				{
					if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began))
					{
						_tappedToSkip = true;
					}
				}
				if (_timer < preSplodeDuration)
				{
					_splodeMatBlend = MathS.Clamp(Mathf.Abs(preSplodeDuration - _timer) / preSplodeDuration, 0f, 1f);
					if (null != splodeMat && splodeMat.HasProperty("_Blend"))
					{
						splodeMat.SetFloat("_Blend", _splodeMatBlend);
					}
					if (null != raysSpawner)
					{
						raysSpawner.transform.localScale = MathS.Vector3Lerp(raysScaleHeat, raysScaleSplode, 1f - _splodeMatBlend);
					}
					// With the default preSplodeDuration of 1.5, the explosion effect spawns once
					// the timer passes 1.0. The null check makes it spawn once per run.
					if (null == _splodeFxTransformer && _timer > (preSplodeDuration - .5f))
					{
						_splodeFxTransformer = SpawnFx(splodeFxPrefab);
						if (null != _splodeFxTransformer)
						{
							_splodeFxTransformer.gameObject.SetLayerRecursively(gameObject.layer);
						}
					}
				}
				else
				{
					// Runs once per Splode phase. _playerKilledEarth is cleared again only by
					// Enter and Exit.
					if (!_playerKilledEarth)
					{
						_playerKilledEarth = true;
						if (null != atmosphereSpawner)
						{
							atmosphereSpawner.gameObject.DeactivateRecursively();
						}
					}
					if (null != raysSpawner)
					{
						if (_timer < (preSplodeDuration + nebulafxSpawnDelay))
						{
							// Divided by preSplodeDuration, not the delay. The rays reach
							// raysScaleShrink exactly when the timer reaches preSplodeDuration +
							// nebulafxSpawnDelay (2.0 with defaults).
							float blendScaleToShrink = MathS.Clamp(Mathf.Abs(preSplodeDuration + nebulafxSpawnDelay - _timer) / preSplodeDuration, 0f, 1f);
							raysSpawner.transform.localScale = MathS.Vector3Lerp(raysScaleSplode, raysScaleShrink, 1f - blendScaleToShrink);
						}
						raysSpawner.transform.Rotate(Vector3.right, AverageDeltaTime.DtOnUpdate * raysRotationSpeed);
					}
					if (null == _nebulaFxTransformer)
					{
						if(_timer > (preSplodeDuration + nebulafxSpawnDelay))
						{
							if (null != nebulaMat && nebulaMat.HasProperty("_TintColor"))
							{
								Color newNMTC = nebulaMat.GetColor("_TintColor");
								// Alpha is zeroed before spawning so the nebula fades in from
								// transparent.
								newNMTC.a = 0f;
								nebulaMat.SetColor("_TintColor", newNMTC);
							}
							_nebulaFxTransformer = SpawnFx(nebulaFxPrefab);
							if (null != _nebulaFxTransformer)
							{
								_nebulaFxTransformer.gameObject.SetLayerRecursively(gameObject.layer);
							}
						}
					}
					else if (null != nebulaMat && nebulaMat.HasProperty("_TintColor"))
					{
						Color c = nebulaMat.GetColor("_TintColor");
						if (_timer < (preSplodeDuration + nebulafxSpawnDelay + nebulaFadeInDuration))
						{
							// Alpha values are given out of 256. The default maximum of 70 is
							// about 0.273. The check comes before the step, so one frame can
							// overshoot slightly.
							if (c.a < ((float) nebulaMaxAlpha / 256f))
							{
								c.a = Mathf.Clamp01(c.a + (Time.deltaTime * nebulaFadeInSpeed));
								nebulaMat.SetColor("_TintColor", c);
							}
						}
						else if (_timer < (preSplodeDuration + nebulafxSpawnDelay + nebulaFadeInDuration + nebulaFadeOutDuration))
						{
							// The fade-out lowers alpha by at most nebulaFadeOutSpeed *
							// nebulaFadeOutDuration (0.08 with defaults) and never below
							// nebulaMinAlpha/256 (about 0.137). After this window the alpha stays
							// where it is.
							if (c.a > ((float) nebulaMinAlpha / 256f))
							{
								c.a = Mathf.Clamp01(c.a - (Time.deltaTime * nebulaFadeOutSpeed));
								nebulaMat.SetColor("_TintColor", c);
							}
						}
					}
				}
				break;
			}
		}

		if (null != axis)
		{
			axis.Rotate(Vector3.up, AverageDeltaTime.DtOnUpdate * axisRotationSpeed);
		}
		if (null != bgSpawner)
		{
			// A small random wobble, amplitude 0.001 to 0.0011, re-rolled every frame.
			bgSpawner.transform.localPosition = new Vector3(Mathf.Sin(Time.time * .88f) * UnityEngine.Random.Range(.001f, .0011f), Mathf.Cos(Time.time * .84f) * UnityEngine.Random.Range(.001f, .0011f), 0f);
		}
		// Each state change resets the timer to 0 first, so the first frame of a phase sees 0 and
		// this frame's time counts toward the next.
		_timer += Time.deltaTime;
	}
	/// <summary>
	/// Returns null if the prefab is null or Instantiate gives no GameObject. Either way, the
	/// effect is parented to this object.
	/// </summary>
	public Transform SpawnFx(GameObject fxPrefab)
	{
		Transform ret = null;
		if (null != fxPrefab)
		{
			Railrider rr = Railrider.Instance;
			if (null != rr && null != rr.prefabManager)
			{
                ret = rr.prefabManager.SpawnOnTransform(fxPrefab, transform);
			}
			else
			{
                GameObject go = Instantiate(fxPrefab, transform.position, transform.rotation) as GameObject;
				if (null != go)
				{
					ret = go.transform;
                    ret.parent = transform;
				}
			}
		}
		return ret;
	}
	void OnDestroy()
	{
		if (SplosionSceneState.Inactive != _state)
		{
			// Enter changes global fog, ambient light, cameras and audio. This undoes them if the
			// object is destroyed mid-scene.
			Exit();
		}
	}
	public void Exit()
	{
		current = null;
		Railrider rr = Railrider.Instance;
		RenderSettings.fog = _oldFog;
		Event_SchemeChange.activeSmoothSchemeChange = _oldSmoothSchemeChange;
		if (null != audioEnvController)
		{
			audioEnvController.StopAudio();
		}
		if (null != _audioOldEnvController)
		{
			_audioOldEnvController.PlayAudio(rr);
		}
		_audioOldEnvController = null;
		if (null != audioMusicController)
		{
			audioMusicController.StopAudio();
		}
		if (null != _audioOldMusicController)
		{
			_audioOldMusicController.PlayAudio(rr);
			_audioOldMusicController.audio.timeSamples = _audioOldMusicTimeSamples;
		}
		_audioOldMusicController = null;
		_timer = -1f;
		_state = SplosionSceneState.Inactive;
		_playerKilledEarth = false;
		_tappedToSkip = false;
		if (null != bgSpawner)
		{
			bgSpawner.gameObject.DeactivateRecursively();
		}
		if (null != sunSpawner)
		{
			sunSpawner.gameObject.DeactivateRecursively();
		}
		if (null != flaresSpawner)
		{
			flaresSpawner.gameObject.DeactivateRecursively();
		}
		if (null != atmosphereSpawner)
		{
			atmosphereSpawner.gameObject.DeactivateRecursively();
		}
		if (null != earthSpawner)
		{
			earthSpawner.gameObject.DeactivateRecursively();
		}
		if (null != earthIdleFx)
		{
			earthIdleFx.gameObject.DeactivateRecursively();
		}
		if (null != raysSpawner)
		{
			raysSpawner.gameObject.DeactivateRecursively();
			raysSpawner.transform.localScale = raysScaleDefault;
		}
		if (null != brokenSpawner)
		{
			brokenSpawner.gameObject.DeactivateRecursively();
		}
		if (null != sunLight)
		{
			sunLight.enabled = false;
		}
		if (null != coreLight)
		{
			coreLight.enabled = false;
		}
		if (null != _nebulaFxTransformer)
		{
			// Pooled effects are returned by deactivating them. Effects made with Instantiate have
			// no pool and are destroyed.
			if (null == rr || null == rr.prefabManager)
			{
				Destroy(_nebulaFxTransformer.gameObject);
			}
			else
			{
				_nebulaFxTransformer.gameObject.DeactivateRecursively();
			}
		}
		if (null != _splodeFxTransformer)
		{
			if (null == rr || null == rr.prefabManager)
			{
				Destroy(_splodeFxTransformer.gameObject);
			}
			else
			{
				_splodeFxTransformer.gameObject.DeactivateRecursively();
			}
		}
		RenderSettings.ambientLight = _originalAmbientLight;
		if (null != cam)
		{
			cam.enabled = false;
		}
		if (null != _originalCamera)
		{
			_originalCamera.enabled = true;
		}
		_originalCamera = null;
		if (null != heatMat && heatMat.HasProperty("_Blend"))
		{
			heatMat.SetFloat("_Blend", _originalHeatMatBlend);
		}
		if (null != splodeMat && splodeMat.HasProperty("_Blend"))
		{
			splodeMat.SetFloat("_Blend", _originalSplodeMatBlend);
		}
		if (null != nebulaMat && nebulaMat.HasProperty("_TintColor"))
		{
			nebulaMat.SetColor("_TintColor", _originalNebulaMatTintColor);
		}
		if (null != _continueElements)
		{
			UIEventListener.Get(_continueElements.continueButton).onClick -= TappedContinue;
			UIEventListener.Get(_continueElements.noButton).onClick -= TappedNo;
			UIEventListener.Get(_continueElements.totalOrbsButton).onClick -= TappedOrbTotal;
		}
	}
	public void Enter()
	{
		// The static reference is set here and cleared in Exit.
		current = this;
		Railrider rr = Railrider.Instance;
		_oldFog = RenderSettings.fog;
		RenderSettings.fog = false;
		_oldSmoothSchemeChange = Event_SchemeChange.activeSmoothSchemeChange;
		// Saved only when empty. Entering again before Exit would otherwise save this scene's own
		// controller, and Exit would then restore the wrong one.
		if (null == _audioOldEnvController)
		{
			_audioOldEnvController = AudioSettingsController.activeEnvController;
			if (null != _audioOldEnvController)
			{
				_audioOldEnvController.StopAudio();
			}
		}
		if (null != audioEnvController)
		{
			audioEnvController.PlayAudio(rr);
		}
		if (null == _audioOldMusicController)
		{
			_audioOldMusicController = AudioSettingsController.activeMusicController;
			if (null != _audioOldMusicController)
			{
				// Stores the playback position so Exit can resume the previous music where it
				// stopped, not from the start.
				_audioOldMusicTimeSamples = _audioOldMusicController.audio.timeSamples;
				_audioOldMusicController.StopAudio();
			}
		}
		if (null != audioMusicController)
		{
			audioMusicController.PlayAudio(rr);
		}
		_timer = 0f;
		_state = SplosionSceneState.Idle;
		_playerKilledEarth = false;
		_tappedToSkip = false;
		if (null != bgSpawner)
		{
			bgSpawner.gameObject.ActivateAndSetLayerRecursively(gameObject.layer);
		}
		if (null != sunSpawner)
		{
			sunSpawner.gameObject.ActivateAndSetLayerRecursively(gameObject.layer);
		}
		if (null != flaresSpawner)
		{
			flaresSpawner.gameObject.ActivateAndSetLayerRecursively(gameObject.layer);
		}
		if (null != atmosphereSpawner)
		{
			atmosphereSpawner.gameObject.ActivateAndSetLayerRecursively(gameObject.layer);
		}
		if (null != earthSpawner)
		{
			earthSpawner.gameObject.ActivateAndSetLayerRecursively(gameObject.layer);
		}
		if (null != earthIdleFx)
		{
			earthIdleFx.gameObject.ActivateAndSetLayerRecursively(gameObject.layer);
		}
		if (null != raysSpawner)
		{
			raysSpawner.gameObject.ActivateAndSetLayerRecursively(gameObject.layer);
			raysSpawner.transform.localScale = raysScaleDefault;
		}
		if (null != brokenSpawner)
		{
			brokenSpawner.gameObject.DeactivateRecursively();
		}
		if (null != sunLight)
		{
			sunLight.enabled = true;
		}
		if (null != coreLight)
		{
			coreLight.enabled = true;
		}
		if (null != _nebulaFxTransformer)
		{
			if (null == rr || null == rr.prefabManager)
			{
				Destroy(_nebulaFxTransformer.gameObject);
			}
			else
			{
				_nebulaFxTransformer.gameObject.DeactivateRecursively();
			}
		}
		if (null != _splodeFxTransformer)
		{
			if (null == rr || null == rr.prefabManager)
			{
				Destroy(_splodeFxTransformer.gameObject);
			}
			else
			{
				_splodeFxTransformer.gameObject.DeactivateRecursively();
			}
		}
		_originalAmbientLight = RenderSettings.ambientLight;
		RenderSettings.ambientLight = ambientLightColor;
		if (null != cam)
		{
			cam.enabled = true;
		}
		// Same rule as the audio: the first camera saved is the one Exit re-enables.
		if (null == _originalCamera)
		{
			_originalCamera = (null != rr && null != rr.camComp) ? rr.camComp.camera : Camera.current;
		}
		if (null != _originalCamera)
		{
			_originalCamera.enabled = false;
		}
		if (null != heatMat && heatMat.HasProperty("_Blend"))
		{
			heatMat.SetFloat("_Blend", _originalHeatMatBlend);
		}
		if (null != splodeMat && splodeMat.HasProperty("_Blend"))
		{
			splodeMat.SetFloat("_Blend", _originalSplodeMatBlend);
		}
		if (null != nebulaMat && nebulaMat.HasProperty("_TintColor"))
		{
			nebulaMat.SetColor("_TintColor", _originalNebulaMatTintColor);
		}

		// Keeps the divisor above 2, so a zero-length guide cannot divide by zero. The factor is
		// one step per two guide lengths travelled.
		if (rr.fallingGuide.length > 1)
		{
			_distFactor = Mathf.FloorToInt((float)(rr.distance / (rr.fallingGuide.length * 2)));
		}
		else
		{
			_distFactor = 0;
		}

		int c = _continueCount + _distFactor;
		// Cost grows with the square of continues plus distance factor. Example: 1 continue,
		// distance factor 2, curveCoefficient 2.5: c = 3, cost = 1 + floor(2.5 * 9) = 1 + 22 = 23.
		_orbCost = minOrbCost + Mathf.FloorToInt(curveCoefficient * ((float)(c * c)));

		if (rr.hudComp.hudPrefab.active)
		{
			rr.hudComp.hudPrefab.DeactivateRecursively();
		}
		if (null != rr.hudComp.letterboxHelper && null != rr.hudComp.letterboxHelper.uiPanel)
		{
			rr.hudComp.letterboxHelper.Disallow();
		}

		FastPlayerPrefs.Save();

		// Wait a few seconds after the player's run is complete to send their score to the leaderboard and the
		// "Run complete" achievements.
		rr.StartCoroutine(rr.StartReportingScoresAndAchievements(6f));
		
		// Give user option to spend Orbs to save Earth
		TryShowContinueScreen();
	}

	public void TryKillEarth()
	{
		// Enter runs when coming from any state other than Idle, so the earth can be destroyed
		// without the continue screen shown first.
		if (_state != SplosionSceneState.Idle)
		{
			Enter();
		}

        Railrider rr = Railrider.Instance;

        if (rr != null)
        {
            rr.TryTimeForViperRoom();
        }

        if (rr != null && rr.hudComp != null && rr.hudComp.tapToContinuePrefab != null)
        {
            NGUITools.SetActive(rr.hudComp.tapToContinuePrefab, true);
        }

		// The sound is started by name after 0.75 s; renaming SpawnSoundOnSplode breaks it
		// silently.
		Invoke("SpawnSoundOnSplode", .75f);
		_timer = 0f;
		_state = SplosionSceneState.Heat;
	}
	private void DeactivateEarthIdleFx()
	{
		if (null != earthIdleFx)
		{
			earthIdleFx.gameObject.DeactivateRecursively();
		}
	}
	public void Splode()
	{
		_timer = 0f;
		_state = SplosionSceneState.Splode;

		if (null != earthSpawner)
		{
			earthSpawner.gameObject.DeactivateRecursively();
		}
		// Also invoked by method name. The idle effect stays visible for heatDuration into the
		// explosion.
		Invoke("DeactivateEarthIdleFx", heatDuration);
		if (null != brokenSpawner)
		{
			brokenSpawner.gameObject.ActivateAndSetLayerRecursively(gameObject.layer);
			if (null != cam && null != cam.animation)
			{
				cam.animation.Play("death_camera_shake");
			}
		}
	}
	Dictionary<string, string> GetFlurryParamDictForContinuing(Railrider _rr)
	{
		string cycle = _rr.GetFlurryParameterValueCycle(_rr.cycleStats.cyclesComplete);
		string stageName = _rr.fallingGuide.activeStage.stageName;
		int orbTotal = _rr.charComp.powerOrbs;
		float percentage;
		// No orbs gives 0 rather than dividing by zero. Example: cost 23 of 200 orbs is "11.50".
		if (orbTotal != 0)
		{
			percentage = 100f * ((float) _orbCost / (float) orbTotal);
		}
		else
		{
			percentage = 0f;
		}

		Dictionary <string, string> payload = new Dictionary<string, string>();
		payload.Add("Count", _continueCount.ToString("F0"));
		payload.Add("Cost", _orbCost.ToString("F0"));
		payload.Add("Total Orbs", orbTotal.ToString("F0"));
		payload.Add("Percentage of Total", percentage.ToString("F2"));
		payload.Add("Score", _rr.charComp.score.ToString("F0"));
		payload.Add("Distance", _rr.distance.ToString("F0"));
		payload.Add("Cycle", cycle);
		payload.Add("Stage Name", stageName);
		payload.Add("Exact Stage", stageName + " " + cycle);
		payload.Add("Run Count", _rr.runCount.ToString("F0"));
		return payload;
	}

	Dictionary<string, string> GetFlurryParamDictForContinueScreen(Railrider _rr)
	{
		Dictionary<string, string> payload = new Dictionary<string, string>();
		payload.Add("ScreenID", continueScreenOptions[screenIndex].screenID);	// What screen option was displayed
		payload.Add("ScreenLabel", continueScreenOptions[screenIndex].continueLabel);	// What is the question the user was asked
		payload.Add("LeftButtonLabel", continueScreenOptions[screenIndex].yesButtonLabel);		// The label on the button that brings user to Commander screen
		payload.Add("RightButtonLabel", continueScreenOptions[screenIndex].noButtonLabel);	// The label on the button to continue through run sequence
		return payload;
	}

	void TappedContinue(GameObject sender)
	{
		Railrider rr = Railrider.Instance;
		if (null == rr || null == rr.camComp || !rr.camComp.enabled || null == rr.charComp)
		{
			return;
		}

		Dictionary<string, string> paramDict = GetFlurryParamDictForContinuing(rr);
		Dictionary<string, string> paramDict2 = GetFlurryParamDictForContinueScreen(rr);
		FlurryBinding.logEventWithParameters("Did Try Continue", paramDict);
		FlurryBinding.logEventWithParameters("Did Try Continue Screen Type", paramDict2);

		// The amount charged is the same reduced cost that ShowOrbCostReduction displays.
		if (rr.charComp.TrySaveEarth(_orbCost - _phoenixOrbBonus))
		{
			// Turn off continue screen and destroy instantiated suit activation prefab
			if (_continueElements)
			{
				_continueElements.gameObject.DeactivateRecursively();
				if (phoenixActivationInstance != null)
					Destroy(phoenixActivationInstance);
				DestroyOrbReduction();
			}

			rr.hudComp.SpawnSoundOnMenuSelect();
			FlurryBinding.logEventWithParameters("Did Continue", paramDict);
			FlurryBinding.logEventWithParameters("Did Continue Screen Type", paramDict2);
			// Separate events are logged only for the first five continues; later ones log only
			// the general events.
			if (_continueCount == 0)
			{
				FlurryBinding.logEventWithParameters("First Continue", paramDict);
			}
			else if (_continueCount == 1)
			{
				FlurryBinding.logEventWithParameters("Second Continue", paramDict);
			}
			else if (_continueCount == 2)
			{
				FlurryBinding.logEventWithParameters("Third Continue", paramDict);
			}
			else if (_continueCount == 3)
			{
				FlurryBinding.logEventWithParameters("Fourth Continue", paramDict);
			}
			else if (_continueCount == 4)
			{
				FlurryBinding.logEventWithParameters("Fifth Continue", paramDict);
			}

			Exit();
			rr.charComp.missionManager.SetContinueAmount(1);
			if (rr.charComp.currentWeapon)
			{
				rr.charComp.currentWeapon.EjectWeapon(rr.modComp.model.transform);
			}
			if (!rr.hudComp.hudPrefab.active)
			{
				rr.hudComp.hudPrefab.ActivateRecursively();
				rr.hudComp.ResetHud();
			}
			_continueCount++;
		}
		else
		{
			FlurryBinding.logEventWithParameters("Did Fail Continue", paramDict);
			FlurryBinding.logEventWithParameters("Did Fail Continue Screen Type", paramDict2);
		}
	}
	void TappedNo(GameObject sender)
	{
		Railrider rr = Railrider.Instance;

		if (FastPlayerPrefs.GetBool("diyicwan", true))
            rr.AddCoins(1000, "Reward", true, true);
        
		if (rr.charComp.unlockManager.GetCurrentUnlockedStage(UNLOCKS.Alt_Costume_Six) < 1)
        {
            _you = true;
        }
        else
        {
            _you = false;
        }

        if (rr.charComp.unlockManager.GetCurrentUnlockedStage(UNLOCKS.Alt_Costume_Four) < 1)
        {
            _jun = true;
        }
        else
        {
            _jun = false;
        }

        if (_jun && _you)
        {
            // Range with int arguments excludes the upper bound, so this picks 0 or 1.
            i = UnityEngine.Random.Range(0, 2);
        }

        if (_jun && !_you)
        {
            i = 0;
        }

        if (!_jun && _you)
        {
            i = 1;
        }

        if (!_jun && !_you)
        {
            i = 2;
        }

        junlin = GameObject.Find("RailriderCamera").GetComponent<RailriderCamera>();
        if (i == 0 && _jun && !FastPlayerPrefs.GetBool("diyicwan", false) && !FastPlayerPrefs.GetBool("zhiyin", false))
            NGUITools.SetActive(junlin.junlinScreen.gameObject, true);
        else if (i == 1 && _you && !FastPlayerPrefs.GetBool("diyicwan", false) && !FastPlayerPrefs.GetBool("zhiyin", false))
            NGUITools.SetActive(junlin.youlinScreen.gameObject, true);

        // Everything above this check runs even when the early return is taken.
        if (null == rr || null == rr.camComp || !rr.camComp.enabled)
		{
			return;
		}
		rr.hudComp.SpawnSoundOnMenuBack();
		FlurryBinding.logEventWithParameters("Did Not Continue", GetFlurryParamDictForContinuing(rr));
		FlurryBinding.logEventWithParameters("Did Not Continue Screen Type", GetFlurryParamDictForContinueScreen(rr));
		if (null != _continueElements)
		{
			_continueElements.gameObject.DeactivateRecursively();
			if (phoenixActivationInstance != null)
				Destroy(phoenixActivationInstance);
			DestroyOrbReduction();
		}

		rr.charComp.missionManager.ResetMissionValues();
		rr.charComp.missionManager.SetEarthLoses(1);

		// TryKillEarth runs here only when i is 2 or the "diyicwan" flag is true (unset counts as
		// true).
		if (i == 2 || FastPlayerPrefs.GetBool("diyicwan", true))
			TryKillEarth();

        if (ScoreTracker.instance != null)
        {
            ScoreTracker.instance.RefreshScores();
        }
    }

	void TappedOrbTotal(GameObject sender)
	{
		Railrider rr = Railrider.Instance;
		rr.camComp.EnableShop(false);
		rr.camComp.DisplayGetMoreCoinsPrompt();
		rr.splosionScene.DisableContinue();
	}

	public void DisableContinue()
	{
		if (_continueElements)
		{
			NGUITools.SetActive(_continueElements.gameObject, false);
		}
	}

	public void EnableContinue()
	{
		if (_continueElements)
		{
			NGUITools.SetActive(_continueElements.gameObject, true);
		}
	}

	public void UpdateTotalOrbsLabel()
	{
		Railrider rr = Railrider.Instance;
		if (_continueElements)
		{
			_continueElements.totalOrbCount.text = rr.charComp.powerOrbs.ToString("N0");
		}
	}
	InteractiveContinue GetContinueScreen()
	{
		GameObject uiroot = GameObject.Find("UI Root (3D)");
		if (uiroot)
		{
			Transform scriptRoot = uiroot.transform.GetChild(0);
			if (scriptRoot)
			{
				Transform screen = scriptRoot.FindChild("ContinueScreen");
				if (screen)
				{
					// Finding the screen also activates it, so callers get a visible screen.
					if (!screen.gameObject.active)
					{
						screen.gameObject.ActivateRecursively();
					}
					return screen.GetComponent<InteractiveContinue>();
				}
			}
		}
		return null;
	}

    private void TryShowContinueScreen()
    {
        // The one-time orb reward screen comes first. Its OK handler calls back here once the flag
        // is 0.
        if (FastPlayerPrefs.GetInt("shouldShowOrbRewardScreen", 1) == 1)
        {
            TryShowOrbRewardScreen();
            return;
        }
        if (null == _continueElements)
        {
            _continueElements = GetContinueScreen();
            if (null == _continueElements)
            {
                return;
            }
        }
        if (_continueElements.continueLabel)
        {
            _continueElements.continueLabel.text = continueScreenOptions[screenIndex].continueLabel;
        }
        if (_continueElements.continueButtonLabel)
        {
            _continueElements.continueButtonLabel.text = continueScreenOptions[screenIndex].yesButtonLabel;
        }
        if (_continueElements.quitButtonLabel)
        {
            _continueElements.quitButtonLabel.text = continueScreenOptions[screenIndex].noButtonLabel;
        }

        Railrider rr = Railrider.Instance;

        if (rr != null)
        {
            rr.dialogueController.ClearQueue();
            // The upper bound is excluded: 0 to 6, one value per case below.
            int next = UnityEngine.Random.Range(0, 7);
            switch (next)
            {
                case 0:
                    rr.dialogueController.ShowDialogue(EDialogueID.dialogue_dont_let_it_end_like_this);
                    break;
                case 1:
                    rr.dialogueController.ShowDialogue(EDialogueID.dialogue_keep_trying);
                    break;
                case 2:
                    rr.dialogueController.ShowDialogue(EDialogueID.dialogue_earth_still_needs);
                    break;
                case 3:
                    rr.dialogueController.ShowDialogue(EDialogueID.dialogue_not_too_late);
                    break;
                case 4:
                    rr.dialogueController.ShowDialogue(EDialogueID.dialogue_dont_give_up);
                    break;
                case 5:
                    rr.dialogueController.ShowDialogue(EDialogueID.dialogue_keep_going);
                    break;
                case 6:
                    rr.dialogueController.ShowDialogue(EDialogueID.dialogue_i_didnt_train_a_quitter);
                    break;
            }
        }

        // Bit value 2 of suitAttribute turns on the phoenix cost reduction for this prompt.
        if ((rr.modComp.suitAttribute & 0x00000002) == 0x00000002)
        {
            ActivatePhoenixAttributes();
        }

        if (null != _continueElements)
        {
            _continueElements.orbCostLabel.text = "Cost: " + _orbCost.ToString("N0");
            // Falls back to "0" when no Railrider instance exists.
            _continueElements.totalOrbCount.text = null != Railrider.Instance ? Railrider.Instance.charComp.powerOrbs.ToString("N0") : "0";
        }
        if (!_continueElements.gameObject.active)
        {
            _continueElements.gameObject.ActivateRecursively();
        }

        // Exit removes these same three handlers.
        UIEventListener.Get(_continueElements.continueButton).onClick += TappedContinue;
        UIEventListener.Get(_continueElements.noButton).onClick += TappedNo;
        UIEventListener.Get(_continueElements.totalOrbsButton).onClick += TappedOrbTotal;
    }

	InteractiveOrbReward GetOrbRewardScreen()
	{
		GameObject uiroot = GameObject.Find("UI Root (3D)");
		if (uiroot)
		{
			Transform scriptRoot = uiroot.transform.GetChild(0);
			if (scriptRoot)
			{
				Transform screen = scriptRoot.FindChild("Tutorial_FreeOrbs");
				if (screen)
				{
					if (!screen.gameObject.active)
					{
						screen.gameObject.ActivateRecursively();
					}
					return screen.GetComponent<InteractiveOrbReward>();
				}
			}
		}
		return null;
	}

	void TryShowOrbRewardScreen()
	{
		if (FastPlayerPrefs.GetInt("shouldShowOrbRewardScreen", 1) != 1)
		{
			TryShowContinueScreen();
			return;
		}
		// The flag is cleared before any path that calls TryShowContinueScreen. That call then
		// skips this method, so the two methods cannot call each other forever.
		FastPlayerPrefs.SetInt("shouldShowOrbRewardScreen", 0);
		if (null == _orbRewardElements)
        {
			_orbRewardElements = GetOrbRewardScreen();
			if (null == _orbRewardElements)
            {
                TryShowContinueScreen();
                return;
			}
		}
		if (!_orbRewardElements.gameObject.active)
		{
			_orbRewardElements.gameObject.ActivateRecursively();
		}
		int rewardAmt = 50;
		Railrider rr = Railrider.Instance;
		if (null != rr)
		{
			rr.AddPowerOrbs(rewardAmt, "Reward", true, true);
		}

		//Save PlayerPrefs immediately so that user does not edit PlayerPrefs to earn ability to collect reward again
		FastPlayerPrefs.Save();

		Dictionary<string, string> rewardDict = new Dictionary<string,string>();
		rewardDict.Add("Amount", rewardAmt.ToString("F0"));
		FlurryBinding.logEventWithParameters("Rewarded Orbs",rewardDict);

		UIEventListener.Get(_orbRewardElements.okButton).onClick += TappedOrbRewardOK;
	}

	void TappedOrbRewardOK(GameObject sender)
	{
		if (null == _orbRewardElements)
        {
			_orbRewardElements = GetOrbRewardScreen();
		}

		if (null != _orbRewardElements)
        {
			UIEventListener.Get(_orbRewardElements.okButton).onClick -= TappedOrbRewardOK;
			if (_orbRewardElements.gameObject.active)
            {
				_orbRewardElements.gameObject.DeactivateRecursively();
			}
		}

		//Lastly....
		FastPlayerPrefs.SetInt("shouldShowOrbRewardScreen", 0);

		Railrider rr = Railrider.Instance;
		if (null != rr)
		{
			rr.hudComp.SpawnSoundOnMenuSelect();
		}
		TryShowContinueScreen();
	}

	InteractiveCoinReward GetCoinRewardScreen() {
		GameObject uiroot = GameObject.Find("UI Root (3D)");
		if (uiroot)
		{
			Transform scriptRoot = uiroot.transform.GetChild(0);
			if (scriptRoot)
			{
				Transform screen = scriptRoot.FindChild("Tutorial_FreeCoins");
				if (screen)
				{
					if (!screen.gameObject.active)
					{
						screen.gameObject.ActivateRecursively();
					}
					return screen.GetComponent<InteractiveCoinReward>();
				}
			}
		}
		return null;
	}

	void TryShowCoinRewardScreen()
	{
		if (FastPlayerPrefs.GetInt("shouldShowCoinRewardScreen", 1) != 1)
		{
			TryKillEarth();
			return;
		}
		// Cleared before either fallback to TryKillEarth, so the free-coin screen shows at most
		// once.
		FastPlayerPrefs.SetInt("shouldShowCoinRewardScreen", 0);
		if (null == _coinRewardElements)
        {
			_coinRewardElements = GetCoinRewardScreen();
			if (null == _coinRewardElements)
            {
				TryKillEarth();
				return;
			}
		}
		if (!_coinRewardElements.gameObject.active)
		{
			_coinRewardElements.gameObject.ActivateRecursively();
		}
		int rewardAmt = 1000;
		Railrider rr = Railrider.Instance;
		if (null != rr)
		{
			rr.AddCoins(rewardAmt, "Reward", true, true);
		}

		Dictionary<string,string> rewardDict = new Dictionary<string, string>();
		rewardDict.Add("Amount", rewardAmt.ToString("F0"));
		FlurryBinding.logEventWithParameters("Rewarded Coins", rewardDict);

		//Save PlayerPrefs immediately so that user does not edit PlayerPrefs to earn ability to collect reward again
		FastPlayerPrefs.Save();
		
		UIEventListener.Get(_coinRewardElements.upgradesButton).onClick += TappedCoinRewardUpgrades;
	}
	
	void TappedCoinRewardUpgrades(GameObject sender)
	{
		if (null == _coinRewardElements)
        {
			_coinRewardElements = GetCoinRewardScreen();
		}
		if (null != _coinRewardElements) 
        {
			UIEventListener.Get(_coinRewardElements.upgradesButton).onClick -= TappedCoinRewardUpgrades;
			if (_coinRewardElements.gameObject.active)
            {
				_coinRewardElements.gameObject.DeactivateRecursively();
			}
		}
		
		//MUST set as 0 or will repeatedly loop through this tutorial and never leave
		FastPlayerPrefs.SetInt("shouldShowCoinRewardScreen", 0);

		Railrider rr = Railrider.Instance;
		if (null != rr && null != rr.hudComp)
		{
			rr.hudComp.OpenShop();
			rr.hudComp.SpawnSoundOnMenuSelect();
		}
		else
		{
			TryKillEarth();
		}
	}

	public void TappedBackViaUpgrades()
	{
		//Regardless of outcome, the player needs to be put out of his misery.  Fast.
		if (state == SplosionSceneState.Idle)
		{
			// Only acts while still Idle, so returning from upgrades after the earth is already
			// gone does nothing.
			Invoke("TryKillEarth", .5f);
		}
	}

	public void ActivatePhoenixAttributes()
	{
		Railrider rr = Railrider.Instance;

		int i = rr.charComp.unlockManager.GetCurrentUnlockedStage(UNLOCKS.Alt_Costume);
		MultiStageUnlock o = (rr.charComp.unlockManager.unlocks[(int)(UNLOCKS.Alt_Costume)] as MultiStageUnlock);
		// Requires the Alt_Costume unlock stage to be at least 1, since stage N reads
		// stageValues[N - 1].
		phoenixAttributePercentDifference = o.stageValues[i - 1];
		float f = o.stageValues[i - 1];
		int continueNum = _continueCount + _distFactor;
		// The bonus is the normal cost minus the cost recomputed with the stage value in place of
		// curveCoefficient. Example: c = 3, cost 23, stage value 2.0: 23 - (1 + 18) = 4 orbs off.
		_phoenixOrbBonus = _orbCost - (minOrbCost + Mathf.FloorToInt(f * ((float)(continueNum * continueNum))));

		// The bonus is never below 1, even when the stage value makes the recomputed cost equal to
		// or higher than the normal cost.
		if (_phoenixOrbBonus <= 0)
		{
			_phoenixOrbBonus = 1;
		}

		if (null == _continueElements)
        {
			_continueElements = GetContinueScreen();
			if (null == _continueElements)
            {
				return;
			}
		}
		if (_continueElements.phoenixSpawn)
		{
			if (phoenixActivationPrefab)
			{
				phoenixActivationInstance = NGUITools.AddChild(_continueElements.phoenixSpawn, phoenixActivationPrefab);
			}
		}
	}

	private void ShowOrbCostReduction()
	{
		//If there is a prefab for floating text, and a continue screen instance to contain it....
		if (null != _continueElements)
		{
			// Shows the reduced cost the continue button charges.
			_continueElements.orbCostLabel.text = "Cost: " + ((_orbCost - _phoenixOrbBonus).ToString("N0"));
		}

		//Deactivate the activate phoenix suit attribute instance
		if (phoenixActivationInstance != null)
			Destroy(phoenixActivationInstance);

		if (_continueElements.phoenixSpawn)
		{
			if (phoenixOrbReduction)
			{
				orbReductionInstance = NGUITools.AddChild(_continueElements.phoenixSpawn, phoenixOrbReduction);
				if (orbReductionInstance)
				{
					TweenPosition orbReductionTween = orbReductionInstance.GetComponent<TweenPosition>();
					orbReductionTween.eventReceiver = this.gameObject;
					// The tween calls DestroyOrbReduction by name on this object when it finishes.
					orbReductionTween.callWhenFinished = "DestroyOrbReduction";

					UILabel orbReductionLabel = orbReductionInstance.GetComponentInChildren<UILabel>();
					if (orbReductionLabel)
					{
						orbReductionLabel.text = "-" + _phoenixOrbBonus.ToString("N0");
					}
				}
			}
		}
	}

	void DestroyOrbReduction()
	{
		//Destroy orb reduction prefab instance
		if (orbReductionInstance)
		{
			Destroy(orbReductionInstance);
		}
	}

	private void SpawnSoundOnSplode()
	{
		// The sound plays at the earth's position when there is one, else at this object.
		Vector3 soundPos = (null != earthSpawner) ? earthSpawner.transform.position : transform.position;
		Railrider rr = Railrider.Instance;
		if (null != rr)
		{
			rr.prefabManager.Spawn(soundOnSplode, soundPos, Quaternion.identity);
		}
	}

	private void LoadContinueScreen()
	{
		TextAsset xmlFile = (TextAsset)Resources.Load("ContinueSyntax", typeof(TextAsset));

		// Create stream reader using the loaded .xml file.
		MemoryStream streamer = new MemoryStream(xmlFile.bytes);
		XmlTextReader reader = new XmlTextReader(streamer);
		// With no resolver, external entities and DTDs named in the XML are not fetched; only the
		// asset's own bytes are read.
		reader.XmlResolver = null;
		
		int index = 0;
		// Screens are stored in document order. A "continue" element with a positive "count" must
		// come before any "screen" element, and that count must be at least the number of screens.
		// Otherwise the array is missing or too short when the first screens are written.
		while (reader.Read())
		{
			if (reader.IsStartElement("continue"))
			{
				int numContinue = 0;
				int.TryParse(reader.GetAttribute("count"), out numContinue);
				// A missing or unparsable count leaves numContinue at 0 and the array is not
				// created.
				if (numContinue > 0) { continueScreenOptions = new ContinueScreen[numContinue]; }
			}
			
			else if (reader.IsStartElement("screen"))
			{
				ContinueScreen screen = new ContinueScreen();
				screen.screenID = reader.GetAttribute("screenID");
				screen.continueLabel = reader.GetAttribute("continueLabel");
				screen.yesButtonLabel = reader.GetAttribute("yesButton");
				screen.noButtonLabel = reader.GetAttribute("noButton");

				continueScreenOptions[index] = screen;
				index++;
			}
		}
	}
}
