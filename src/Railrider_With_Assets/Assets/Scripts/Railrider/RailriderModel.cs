/*
 * Builds and animates the rider's visible suit model and keeps every on-screen copy of the suit in
 * the chosen material. Awake instantiates the selected prefab under this object, and InitAnimComp
 * finds its Animation component and puts each named clip on a layer at weight zero. Each frame,
 * Update moves the rider through movComp, orients and banks this transform from changes in spline
 * offset, and turns speed, banking, charge and swipes into animation weights. materialIndex is
 * saved through FastPlayerPrefs; ChangeMaterial can swap between the regular and heavy prefab and
 * pushes the material and attachments to the menu, shop and ready-screen models. State is shared
 * with other components through Railrider.Instance, so Awake must run before Update or the SetMat
 * methods, which depend on customMat.
 */
using System;
using UnityEngine;
using Badge;
using P31;

/// <summary>
/// Registers itself as Railrider.Instance.modComp in Awake and survives scene loads, so its fields
/// carry over between levels and OnLevelWasLoaded prepares them again.
/// </summary>
public class RailriderModel : RailriderBase {

	// Model
	public GameObject modelRegular;
	/// <summary>
	/// modelRegular and modelHeavy are prefabs; ChangeMaterial picks one of them into _model
	/// according to the suit index.
	/// </summary>
	public GameObject modelHeavy;
	/// <summary>
	/// Holds the chosen prefab, not an instance; the live, death and shop copies are each
	/// instantiated from it.
	/// </summary>
	private GameObject _model;
	public GameObject model { get { return _model; } }
	protected GameObject _currentModelInst;
	public GameObject currentModelInst {
		get {
			return _currentModelInst;
		}
		// The event fires before the field changes, with the new instance first and the previous
		// one second, so handlers can still see the old instance through the getter. Destroying
		// the model in ChangeMaterial raises it with a null new value.
		protected set {
			if(onCurrentModelInstSetEvent != null)
				onCurrentModelInstSetEvent(value, _currentModelInst);
			_currentModelInst = value;
		}
	}
	/// <summary>
	/// Every array here is indexed by the same suit index. ChangeMaterial checks the index only
	/// against altMaterials.Length, so each of the other arrays needs an entry at every index that
	/// altMaterials has.
	/// </summary>
	public Material[] altMaterials;
	public Material[] mainMenuMaterials;
	public Material[] mainMenuHelmetMaterials;
	public Material[] upgradesMaterials;
	public Material[] missionMaterials;
	protected int _materialIndex;
	public int materialIndex {
		get { return _materialIndex; }
		// Each assignment is written to FastPlayerPrefs at once, so Awake in a later session reads
		// back the last suit that was not a preview.
		set {
			_materialIndex = value;
			FastPlayerPrefs.SetInt("materialIndex", value);
		}
	}
	/// <summary>
	/// Bit set rebuilt from scratch by ChangeSuitAttribute each time the material changes; each bit
	/// that is tested switches on one set of movement or character attributes.
	/// </summary>
	protected uint _suitAttribute;
	public uint suitAttribute { get { return _suitAttribute; } }
	protected Transform _modelTransform;
	public Transform modelTransform { get { return _modelTransform; } }
	protected Renderer _modelRenderer;
	public Renderer modelRenderer { get { return _modelRenderer; } }
	/// <summary>
	/// Material instance taken from the live renderer in UpdateCustomMat. The SetMat methods write
	/// to it without checking for null, so they need UpdateCustomMat to have found a renderer
	/// first.
	/// </summary>
	protected Material _customMat;
	public  Material customMat { get { return _customMat; } }
	/// <summary>
	/// Separate instances made by PlayDeathAnimation and SpawnShopModel. They are parented to this
	/// object but animated apart from the live model.
	/// </summary>
	protected Transform deathModelTransform;
	protected Transform shopModelTransform;
	
	// Target
	protected Vector3 targetBank = Vector3.zero;
	/// <summary>
	/// targetBank is the bank target for the current frame, with each axis in [-1, 1].
	/// absTargetBank holds the magnitudes, which are compared to decide whether a swipe twitches
	/// vertically or sideways.
	/// </summary>
	protected Vector3 absTargetBank = Vector3.zero;
	
	// Speed
	public Quaternion railRot;
	
	// Animation
	protected string _matMainColorPropertyName = "_Color",
			_matReflectColorPropertyName = "_ReflectColor",
			_matIllumColorPropertyName = "_IllumColor";
	/// <summary>
	/// These names are checked with HasProperty before being read, because not every suit shader
	/// exposes the reflect or illumination colors.
	/// </summary>
	public string matMainColorPropertyName { get { return _matMainColorPropertyName; } }
	public string matReflectColorPropertyName { get { return _matReflectColorPropertyName; } }
	public string matIllumColorPropertyName { get { return _matIllumColorPropertyName; } }
	/// <summary>
	/// The matInitial colors are captured from the material by UpdateCustomMat and used as restore
	/// points; the mat colors are working copies that the SetMat methods change.
	/// </summary>
	[HideInInspector]
	public Color matInitialMainColor = Color.black;
	[HideInInspector]
	public Color matMainColor = Color.black;
	[HideInInspector]
	public Color matInitialReflectColor = Color.cyan;
	[HideInInspector]
	public Color matReflectColor = Color.cyan;
	[HideInInspector]
	public Color matInitialIllumColor = Color.cyan;
	[HideInInspector]
	public Color matIllumColor = Color.cyan;
	/// <summary>
	/// Set by InitAnimComp to the first Animation found on the live model, or null if none is
	/// found.
	/// </summary>
	protected Animation _animComp;
	public Animation animComp {
		get { return _animComp; }
		set { _animComp = value; }
	}
	/// <summary>
	/// rot holds the smoothed bank angles in degrees, x from sideways motion and y from vertical
	/// motion, reaching at most _maxRotation (15) when the target is at its limit.
	/// </summary>
	protected Vector3 rot = Vector3.zero;
	protected float _maxRotation = 15f;
	/// <summary>
	/// The events are static, so listeners can subscribe without holding a reference to this
	/// component.
	/// </summary>
	public static event Action<GameObject, GameObject> onCurrentModelInstSetEvent;
	public static event Action onHitBoostEvent;
	/// <summary>
	/// immunityBitThing alternates 0 and 1 to switch the flash between white and black every
	/// intervalForDefiningImmunity seconds. A nextTimeForDefiningImmunity of -1 means no flash is
	/// running.
	/// </summary>
	protected int immunityBitThing = 0;
	protected float intervalForDefiningImmunity = 0.0333f;
	protected float nextTimeForDefiningImmunity = -1f;
	/// <summary>
	/// Set once BlendInIdleAnims has started the looping states. It is cleared on level load and on
	/// revival so that they start again.
	/// </summary>
	protected bool idleAnimsPlayed = false;
	/// <summary>
	/// AnimationStates cached by clip name in InitAnimComp. Each stays null when the clip is
	/// missing, and every later use checks for that.
	/// </summary>
	protected AnimationState _animState_idle;
	protected AnimationState _animState_speedy_idle;
	protected AnimationState _animState_slow_idle;
	protected AnimationState _animState_boost_idle;
	protected AnimationState _animState_slow_bank_down;
	protected AnimationState _animState_slow_bank_left;
	protected AnimationState _animState_slow_bank_right;
	protected AnimationState _animState_slow_bank_up;
	protected AnimationState _animState_speedy_bank_down;
	protected AnimationState _animState_speedy_bank_left;
	protected AnimationState _animState_speedy_bank_right;
	protected AnimationState _animState_speedy_bank_up;
	protected AnimationState _animState_twitch_bank_down;
	protected AnimationState _animState_twitch_bank_left;
	protected AnimationState _animState_twitch_bank_right;
	protected AnimationState _animState_twitch_bank_up;
	protected AnimationState _animState_doabarrelroll_left;
	protected AnimationState _animState_doabarrelroll_right;
	protected AnimationState _animState_falling;
	protected AnimationState _animState_suit_power_up;
	protected AnimationState _animState_apex;
	protected AnimationState _animState_cosmic_fuse_pickup;
	protected AnimationState _animState_cosmic_fuse_toss;
	/// <summary>
	/// Weights worked out in Update each frame and copied onto the matching states at the end of
	/// the animation block.
	/// </summary>
	protected float _weight_idle;
	protected float _weight_speedy_idle;
	protected float _weight_slow_idle;
	protected float _weight_boost_idle;
	protected float _weight_slow_bank_down;
	protected float _weight_slow_bank_left;
	protected float _weight_slow_bank_right;
	protected float _weight_slow_bank_up;
	protected float _weight_speedy_bank_down;
	protected float _weight_speedy_bank_left;
	protected float _weight_speedy_bank_right;
	protected float _weight_speedy_bank_up;
	protected float _weight_twitch_bank_down;
	protected float _weight_twitch_bank_left;
	protected float _weight_twitch_bank_right;
	protected float _weight_twitch_bank_up;
	protected float _weight_falling;
	public float weight_falling { get { return _weight_falling; } }
	/// <summary>
	/// OnHitBoost sets this to 1. Update decays it toward 0 while _weight_boost_idle follows it, so
	/// a boost swells quickly and then fades.
	/// </summary>
	protected float _target_weight_boost_idle;
	/// <summary>
	/// Non-negative shares of the current bank angle per direction, from 0 to 1; on each axis at
	/// most one of the pair is non-zero.
	/// </summary>
	protected float _bank_down_factor;
	protected float _bank_left_factor;
	protected float _bank_right_factor;
	protected float _bank_up_factor;
	/// <summary>
	/// Earliest _rr.time at which a swipe may start another twitch; each twitch pushes it 0.9 s
	/// ahead.
	/// </summary>
	protected float _nextTwitchBankTime;
	/// <summary>
	/// Swipe count at or beyond which the next sideways twitch is forced to be a barrel roll.
	/// </summary>
	protected int _forceBarrelRollOnSwipeTick;
	/// <summary>
	/// The bone fields are filled by GetThrusterTransforms from fixed hierarchy paths and are kept
	/// out of serialization.
	/// </summary>
	[NonSerialized]
	/* BONES */
	public Transform rightArmBone;
	[NonSerialized]
	public Transform leftArmBone;
	[NonSerialized]
	public Transform rightLegBone;
	[NonSerialized]
	public Transform leftLegBone;
	[NonSerialized]
	public Transform spineBone;
	[NonSerialized]
	public Transform headBone;
	[NonSerialized]
	public Transform rightForearmBone;
	
	/// <summary>
	/// Stays false until the falling weight has faded to zero after a charge. Until then bank
	/// animations are zeroed and OnHitBoost does nothing.
	/// </summary>
	protected bool _exitedFallingAnim;
	public bool exitedFallingAnim { get { return _exitedFallingAnim; } }
				
	/// <summary>
	/// Taken from this GameObject in Awake; it spawns and clears the suit's attachments on every
	/// model copy.
	/// </summary>
	private AttachmentManager attachmentManager;
	
	/// <summary>
	/// Finds the live model's Animation, caches each clip's state and places it on its own layer,
	/// enabled at weight 0. All states then run at once, and Update controls the mix only through
	/// weights. It must run after the prefab spawners, because the Animation may sit on a spawned
	/// child.
	/// </summary>
	public void InitAnimComp() {
		// Cleared first so that a missing model leaves animComp null instead of pointing at the
		// previous instance's component.
		animComp = null;
		
		if(null == _modelTransform)
			return;
		
		animComp = _modelTransform.animation;
		/* Probably not going to have to go this deep but whatever... */
		if(null == animComp) foreach(Transform childTransform in _modelTransform)  {
			animComp = childTransform.animation;
			if(animComp) { break; } /* Got one */
			foreach(Transform grandchildTransform in childTransform) {
				animComp = grandchildTransform.animation;
				if(animComp) { break; } /* Got one */
				foreach(Transform greatgrandchildTransform in grandchildTransform) {	
					animComp = greatgrandchildTransform.animation;
					if(animComp) { break; } /* Got one */
				}
				if(animComp) { break; } /* Got one */
			}
			if(animComp) { break; } /* Got one */
		}
		// Returns before the states are cached and before the bones are looked up.
		if(null == animComp) {
			Debug.LogWarning("[RailriderModel::InitAnimComp] animComp null!");
			return;
		}
		
		// The indexer yields null for a clip name the Animation lacks; the checks below turn that
		// into a warning.
		_animState_idle = animComp["idle"];
		_animState_speedy_idle = animComp["speedy_idle"];
		_animState_slow_idle = animComp["slow_idle"];
		_animState_boost_idle = animComp["boost_idle"];
		_animState_slow_bank_down = animComp["slow_bank_down"];
		_animState_slow_bank_left = animComp["slow_bank_left"];
		_animState_slow_bank_right = animComp["slow_bank_right"];
		_animState_slow_bank_up = animComp["slow_bank_up"];
		_animState_speedy_bank_down = animComp["speedy_bank_down"];
		_animState_speedy_bank_left = animComp["speedy_bank_left"];
		_animState_speedy_bank_right = animComp["speedy_bank_right"];
		_animState_speedy_bank_up = animComp["speedy_bank_up"];
		_animState_twitch_bank_down = animComp["twitch_bank_down"];
		_animState_twitch_bank_left = animComp["twitch_bank_left"];
		_animState_twitch_bank_right = animComp["twitch_bank_right"];
		_animState_twitch_bank_up = animComp["twitch_bank_up"];
		_animState_doabarrelroll_left = animComp["doabarrelroll_left"];
		_animState_doabarrelroll_right = animComp["doabarrelroll_right"];
		_animState_falling = animComp["falling"];
		_animState_suit_power_up = animComp["suit_power_up"];
		_animState_apex = animComp["apex"];
		_animState_cosmic_fuse_pickup = animComp["cosmic_fuse_pickup"];
		_animState_cosmic_fuse_toss = animComp["cosmic_fuse_toss"];
		// In Unity's blending, higher layers take their weight first, so the numbers chosen here
		// decide which clips override which when several have weight.
		if(null != _animState_idle) {
			_animState_idle.layer = 0;
			_animState_idle.enabled = true;
			_animState_idle.weight = 0f;
		} else
			Debug.LogWarning("idle anim not found!");
		if(null != _animState_speedy_idle) {
			_animState_speedy_idle.layer = 1;
			_animState_speedy_idle.enabled = true;
			_animState_speedy_idle.weight = 0f;
		} else
			Debug.LogWarning("speedy_idle anim not found!");
		if(null != _animState_slow_idle) {
			_animState_slow_idle.layer = 2;
			_animState_slow_idle.enabled = true;
			_animState_slow_idle.weight = 0f;
		} else
			Debug.LogWarning("slow_idle anim not found!");
		if(null != _animState_boost_idle) {
			_animState_boost_idle.layer = 3;
			_animState_boost_idle.enabled = true;
			_animState_boost_idle.weight = 0f;
		} else
			Debug.LogWarning("boost_idle anim not found!");
		if(null != _animState_slow_bank_down) {
			_animState_slow_bank_down.layer = 5;
			_animState_slow_bank_down.enabled = true;
			_animState_slow_bank_down.weight = 0f;
		} else
			Debug.LogWarning("slow_bank_down anim not found!");
		if(null != _animState_slow_bank_left) {
			_animState_slow_bank_left.layer = 6;
			_animState_slow_bank_left.enabled = true;
			_animState_slow_bank_left.weight = 0f;
		} else
			Debug.LogWarning("slow_bank_left anim not found!");
		if(null != _animState_slow_bank_right) {
			_animState_slow_bank_right.layer = 7;
			_animState_slow_bank_right.enabled = true;
			_animState_slow_bank_right.weight = 0f;
		} else
			Debug.LogWarning("slow_bank_right anim not found!");
		if(null != _animState_slow_bank_up) {
			_animState_slow_bank_up.layer = 8;
			_animState_slow_bank_up.enabled = true;
			_animState_slow_bank_up.weight = 0f;
		} else
			Debug.LogWarning("slow_bank_up anim not found!");
		if(null != _animState_speedy_bank_down) {
			_animState_speedy_bank_down.layer = 9;
			_animState_speedy_bank_down.enabled = true;
			_animState_speedy_bank_down.weight = 0f;
		} else
			Debug.LogWarning("speedy_bank_down anim not found!");
		if(null != _animState_speedy_bank_left) {
			_animState_speedy_bank_left.layer = 10;
			_animState_speedy_bank_left.enabled = true;
			_animState_speedy_bank_left.weight = 0f;
		} else
			Debug.LogWarning("speedy_bank_left anim not found!");
		if(null != _animState_speedy_bank_right) {
			_animState_speedy_bank_right.layer = 11;
			_animState_speedy_bank_right.enabled = true;
			_animState_speedy_bank_right.weight = 0f;
		} else
			Debug.LogWarning("speedy_bank_right anim not found!");
		if(null != _animState_speedy_bank_up) {
			_animState_speedy_bank_up.layer = 12;
			_animState_speedy_bank_up.enabled = true;
			_animState_speedy_bank_up.weight = 0f;
		} else
			Debug.LogWarning("speedy_bank_up anim not found!");
		if(null != _animState_twitch_bank_down) {
			_animState_twitch_bank_down.layer = 13;
			_animState_twitch_bank_down.enabled = true;
			_animState_twitch_bank_down.weight = 0f;
		} else
			Debug.LogWarning("twitch_bank_down anim not found!");
		if(null != _animState_twitch_bank_left) {
			_animState_twitch_bank_left.layer = 14;
			_animState_twitch_bank_left.enabled = true;
			_animState_twitch_bank_left.weight = 0f;
		} else
			Debug.LogWarning("twitch_bank_left anim not found!");
		if(null != _animState_twitch_bank_right) {
			_animState_twitch_bank_right.layer = 15;
			_animState_twitch_bank_right.enabled = true;
			_animState_twitch_bank_right.weight = 0f;
		} else
			Debug.LogWarning("twitch_bank_right anim not found!");
		if(null != _animState_twitch_bank_up) {
			_animState_twitch_bank_up.layer = 16;
			_animState_twitch_bank_up.enabled = true;
			_animState_twitch_bank_up.weight = 0f;
		} else
			Debug.LogWarning("twitch_bank_up anim not found!");
		// Barrel rolls reuse layers 14 and 15, the same layers as twitch_bank_left and
		// twitch_bank_right.
		if(null != _animState_doabarrelroll_left) {
			_animState_doabarrelroll_left.layer = 14;
			_animState_doabarrelroll_left.enabled = true;
			_animState_doabarrelroll_left.weight = 0f;
		} else
			Debug.LogWarning("doabarrelroll_left anim not found!");
		if(null != _animState_doabarrelroll_right) {
			_animState_doabarrelroll_right.layer = 15;
			_animState_doabarrelroll_right.enabled = true;
			_animState_doabarrelroll_right.weight = 0f;
		} else
			Debug.LogWarning("doabarrelroll_right anim not found!");
		if(null != _animState_falling) {
			_animState_falling.layer = 19;
			_animState_falling.enabled = true;
			_animState_falling.weight = 0f;
		} else
			Debug.LogWarning("falling anim not found!");
		if(null != _animState_suit_power_up) {
			_animState_suit_power_up.layer = 20;
			_animState_suit_power_up.enabled = true;
			_animState_suit_power_up.weight = 0f;
		} else
			Debug.LogWarning("suit_power_up anim not found!");
		if(null != _animState_apex) {
			_animState_apex.layer = 21;
			_animState_apex.enabled = true;
			_animState_apex.weight = 0f;
		} else
			Debug.LogWarning("apex anim not found!");
		if(null != _animState_cosmic_fuse_pickup) {
			_animState_cosmic_fuse_pickup.layer = 23;
			_animState_cosmic_fuse_pickup.enabled = true;
			_animState_cosmic_fuse_pickup.weight = 0f;
		} else
			Debug.LogWarning("cosmic_fuse_pickup anim not found!");
		if(null != _animState_cosmic_fuse_toss) {
			_animState_cosmic_fuse_toss.layer = 24;
			_animState_cosmic_fuse_toss.enabled = true;
			_animState_cosmic_fuse_toss.weight = 0f;
		} else
			Debug.LogWarning("cosmic_fuse_toss anim not found!");
		
		// Bone lookup needs _modelTransform, which this method has already confirmed is set.
		GetThrusterTransforms();
		
		
	}
	
	/// <summary>
	/// Uses the same three-level search as InitAnimComp on the shop copy, then plays shop_idle
	/// alone in place of the normal idle. It returns early when no shop copy exists.
	/// </summary>
	public void ShopInitAnim() {
		if(!shopModelTransform)
			return;
		
		Animation shop_animComp = shopModelTransform.animation;
		
		if(null == shop_animComp) {
			foreach(Transform childTransform in shopModelTransform)  {
				shop_animComp = childTransform.animation;
				if(shop_animComp) { break; } /* Got one */
				foreach(Transform grandchildTransform in childTransform) {
					shop_animComp = grandchildTransform.animation;
					if(shop_animComp) { break; } /* Got one */
					foreach(Transform greatgrandchildTransform in grandchildTransform) {	
						shop_animComp = greatgrandchildTransform.animation;
						if(shop_animComp) { break; } /* Got one */
					}
					if(shop_animComp) { break; } /* Got one */
				}
				if(shop_animComp) { break; } /* Got one */
			}
		}
		shop_animComp.Stop("idle");
		shop_animComp.Play("shop_idle", PlayMode.StopAll);
	}
	
	/// <summary>
	/// Plays the death clip on the death copy with all other clips stopped, then dresses that copy
	/// with the current suit's attachments.
	/// </summary>
	public void DeathInitAnimComp() {
		if(!deathModelTransform)
			return;
		
		Animation death_animComp = deathModelTransform.animation;
		
		if(null == death_animComp) {
			foreach(Transform childTransform in deathModelTransform)  {
				death_animComp = childTransform.animation;
				if(death_animComp) { break; } /* Got one */
				foreach(Transform grandchildTransform in childTransform) {
					death_animComp = grandchildTransform.animation;
					if(death_animComp) { break; } /* Got one */
					foreach(Transform greatgrandchildTransform in grandchildTransform) {	
						death_animComp = greatgrandchildTransform.animation;
						if(death_animComp) { break; } /* Got one */
					}
					if(death_animComp) { break; } /* Got one */
				}
				if(death_animComp) { break; } /* Got one */
			}
		}
		death_animComp.Play("death", PlayMode.StopAll);
		// Example: materialIndex 2 gives (UNLOCKS)15 and altMaterials[2].
		attachmentManager.SpawnAttachments(death_animComp.transform, (UNLOCKS)(materialIndex + 13), altMaterials[materialIndex]);
	}
	
	/// <summary>
	/// Outside the credits, the forced-roll mark is set a random 2 to 4 swipes ahead, because the
	/// integer Range excludes its maximum. For example, swipeTick 10 plus 3 gives 13. In the
	/// credits the offset is 0, so the next sideways twitch is a roll.
	/// </summary>
	private void UpdateForceBarrelRollOnSwipeTick(Railrider _rr) {
		_forceBarrelRollOnSwipeTick = _rr.input.swipeTick + ((null == _rr || !_rr.isInCredits) ? UnityEngine.Random.Range(2, 5) : 0);
	}
	
	/// <summary>
	/// Resets the per-run state after the base class. railRot snaps to the start rotation so that
	/// Update's Slerp does not swing in from the previous run's orientation.
	/// </summary>
	public override void InitInterp( double initialInterp, Vector3 initialPos, Quaternion initialRot ) {
		base.InitInterp(initialInterp, initialPos, initialRot);
		
		Railrider _rr = Railrider.Instance;
		
		railRot = initialRot;
		InitializeIllumeColor();
		// Marks that no immunity flash is running, so the next damage window starts from white.
		nextTimeForDefiningImmunity = -1f;
		// Zero lets the first swipe of the run twitch at once.
		_nextTwitchBankTime = 0f;
		
		UpdateForceBarrelRollOnSwipeTick(_rr);
	}
	
	/// <summary>
	/// Outside the credits, illumination alpha starts at 0 and the falling animation must play out
	/// before banking. In the credits, alpha is 1 and the falling phase is treated as already
	/// finished. It runs again whenever the ready screen is shown or hidden.
	/// </summary>
	private void InitializeIllumeColor() {
		Railrider _rr = Railrider.Instance;
		
		matIllumColor = matInitialIllumColor;
		if(null == _rr || !_rr.isInCredits) {
			matIllumColor.a = 0f;
			_exitedFallingAnim = false;
		} else {
			matIllumColor.a = 1f;
			_exitedFallingAnim = true;
		}
		SetMatIllumColor(matIllumColor);
	}
	
	/// <summary>
	/// Builds the live model once: it registers with Railrider, restores the saved suit, writes its
	/// material into the prefab and then instantiates, spawns, animates and reads colors in that
	/// order.
	/// </summary>
	public override void Awake() {
		ReadyScreen.Event_ReadyScreenEnabled += InitializeIllumeColor;
		ReadyScreen.Event_ReadyScreenDisabled += InitializeIllumeColor;
		
		base.Awake();
		
		// The object survives scene changes, so OnLevelWasLoaded has to re-run the level-dependent
		// setup.
		DontDestroyOnLoad(gameObject);
		
		railRot = new Quaternion();
		
		Railrider _rr = Railrider.Instance;
		if(_rr)
			_rr.modComp = this;
		
		// Reading through the property writes the value straight back to FastPlayerPrefs.
		materialIndex = FastPlayerPrefs.GetInt("materialIndex", 0);
		
		attachmentManager = GetComponent<AttachmentManager>();
				
		// A saved index outside altMaterials falls back to 0, and that value is saved too.
		if(materialIndex < 0 || materialIndex >= altMaterials.Length) {
			materialIndex = 0;
		}
		
		_model = modelRegular;
		
		if(model) {
			// The material is set on the prefab's body011 before instantiating, so the spawned
			// body already carries the saved suit.
			Transform bodyModelTransform = model.GetComponent<PrefabSpawner>().prefab.transform.FindChild("body011");
			bodyModelTransform.renderer.material = altMaterials[materialIndex];
			
			// The property setter raises onCurrentModelInstSetEvent here, with null as the
			// previous instance on first creation.
			currentModelInst = Instantiate(model, transform.position, transform.rotation) as GameObject;
			if(currentModelInst) {
				currentModelInst.name = model.name;
				_modelTransform = currentModelInst.transform;
				_modelTransform.parent = transform;
				// PrefabSpawners on the direct children run first and those on the root after;
				// each receives its own destroyOnSpawn flag.
				foreach(Transform child in _modelTransform) {
					PrefabSpawner[] prefabSpawners = child.GetComponents<PrefabSpawner>();
					foreach(PrefabSpawner prefabSpawn in prefabSpawners)
						if(null != prefabSpawn)
							prefabSpawn.Spawn(prefabSpawn.destroyOnSpawn);
				}
				PrefabSpawner[] modelPrefabSpawners = _modelTransform.GetComponents<PrefabSpawner>();
				foreach(PrefabSpawner prefabSpawn in modelPrefabSpawners)
					if(null != prefabSpawn)
						prefabSpawn.Spawn(prefabSpawn.destroyOnSpawn);
					
				// Runs after spawning, because the Animation and the bones may belong to the
				// spawned parts.
				InitAnimComp();
				
				/* FIND MODEL SECTION OF SCENE HIERARCHY, GRAB RENDERER */
				_modelRenderer = currentModelInst.transform.GetChild(0).FindChild("body011").renderer;
				
				UpdateCustomMat();
			}
		}
	}
	
	/// <summary>
	/// Reads the renderer's material, which Unity returns as a per-renderer instance, and records
	/// its starting colors. When there is no illumination property, the main color is used as the
	/// illumination color. It then reattaches the instance and spawns attachments beside the body.
	/// </summary>
	void UpdateCustomMat() {
		_customMat = null;
		
		if(null == _modelRenderer)
			return;
		
		_customMat = _modelRenderer.material;
		
		if(null == _customMat)
			return;
		
		if(_customMat.HasProperty(matMainColorPropertyName)) {
			matInitialMainColor = _customMat.GetColor(matMainColorPropertyName);
		}
		if(_customMat.HasProperty(matReflectColorPropertyName)) {
			matInitialReflectColor = _customMat.GetColor(matReflectColorPropertyName);
		}
		if(_customMat.HasProperty(matIllumColorPropertyName)) {
			matInitialIllumColor = _customMat.GetColor(matIllumColorPropertyName);
		} else {
			matInitialIllumColor = matInitialMainColor;
		}
		matMainColor = matInitialMainColor;
		matReflectColor = matInitialReflectColor;
		matIllumColor = matInitialIllumColor;
		
		_modelRenderer.material = _customMat;
		attachmentManager.SpawnAttachments(_modelRenderer.transform.parent, (UNLOCKS)(materialIndex + 13), _customMat);
	}
	
	/// <summary>
	/// Level load clears the idle flag so that the looping states restart. Bones are re-found only
	/// for gameplay scenes, not menu_scene or empty. Any death copy is removed and the live model
	/// shown, and the suit is re-applied without preview when a camera exists. The local transform
	/// is zeroed.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		idleAnimsPlayed = false;
		
		/* NECESSARY BECAUSE ANIM EVENTS SEEM TO RESET ON LEVEL LOAD.... WEIRD? */
		Railrider _rr = Railrider.Instance;
		if(null != _rr && !String.IsNullOrEmpty(_rr.levelToLoad) && 
			(_rr.levelToLoad.CompareTo("menu_scene") != 0 && 
			_rr.levelToLoad.CompareTo("empty") != 0)) {
			GetThrusterTransforms();
		}
		if(deathModelTransform && deathModelTransform.gameObject) {
			Destroy(deathModelTransform.gameObject);
		}
		if(currentModelInst) {
			currentModelInst.ActivateRecursively();
		}
		if(null != _rr && _rr.camComp) {
			_rr.camComp.SearchForMenu();
			ChangeMaterial(materialIndex, false);
		}
		
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Moves the live model to world position (0, 0, -5), whatever its parent is.
	/// </summary>
	public void ResetTransform() {
		_modelTransform.position = new Vector3(0f, 0f, -5f);
	}
	
	/// <summary>
	/// Moves the death copy along its own up axis at a tenth of the rider's speed per second; at
	/// speed 50 that is 5 units per second. It also keeps the flash timer cleared so that revival
	/// starts without a flash.
	/// </summary>
	private void DeathUpdate() {
		Railrider _rr = Railrider.Instance;
		
		deathModelTransform.position += deathModelTransform.up * (_rr.movComp.speed * 0.1f * Time.deltaTime);
		
		nextTimeForDefiningImmunity = -1f;		
	}

	/// <summary>
	/// Skips while loading, paused, or with no falling guide. Once the rider is dead, only the
	/// death copy moves. Otherwise the order is: advance the movement, place the guide, orient and
	/// bank this transform, then update the animation weights and the damage flash.
	/// </summary>
	void Update () { 
		Railrider _rr = Railrider.Instance;
		if(!_rr || _rr.isLoadingLevel) { return; }
		if(!_rr.fallingGuide || _rr.isPaused) { return; }
		
		if(!_rr.charComp.alive) {
			DeathUpdate();
			return;
		}
		
		// Smoothed frame time, used for every rate below so that one uneven frame does not jerk
		// the model.
		float _dt = AverageDeltaTime.DtOnUpdate;
		
		BlendInIdleAnims();
		
		// Movement is advanced here, so the rider's rail position moves only while this Update
		// passes its early returns.
		_rr.movComp.UpdatePos(_dt);

		/* Update fallingGuide */
		_rr.fallingGuide.LoadTransform(_rr.movComp.interp, _rr.movComp.alignment);
		
		// Follows the rail alignment with a rate of dt times 4; at 60 fps that closes about 6.7%
		// of the gap each frame.
		railRot = Quaternion.Slerp(railRot, _rr.movComp.alignment.rotation, _dt * 4f);
	
		transform.rotation = railRot;
		// The extra 90 degrees about the right axis turns the model to face along the rail.
		transform.Rotate(Vector3.right, 90f);

		/* Rotate the ModifierContainer */	
		targetBank.x = (_rr.movComp.deltaSplineOffset.x / Mathf.Max(_dt, float.Epsilon)) * (.333f);
		targetBank.y = (_rr.movComp.deltaSplineOffset.y / Mathf.Max(_dt, float.Epsilon)) * (.333f);
		targetBank.x = MathS.Clamp(targetBank.x, -1f, 1f);
		targetBank.y = MathS.Clamp(targetBank.y, -1f, 1f);
		
		absTargetBank.x = Mathf.Abs(targetBank.x);
		absTargetBank.y = Mathf.Abs(targetBank.y);
		
		// Each bank angle moves toward target times 15 degrees at a rate of dt times 12, so it
		// takes about a tenth of a second to catch up.
		rot.x = MathS.Lerp(rot.x, targetBank.x * _maxRotation, _dt * 12f);
		rot.y = MathS.Lerp(rot.y, targetBank.y * _maxRotation, _dt * 12f);
				
		// Splits each signed angle into a non-negative factor per side. For example, rot.x = -6
		// gives a left factor of 0.4 and a right factor of 0.
		_bank_down_factor = rot.y >= 0 ? 0 : -rot.y / _maxRotation;
		_bank_left_factor = rot.x >= 0 ? 0 : -rot.x / _maxRotation;
		_bank_right_factor = rot.x <= 0 ? 0 : rot.x / _maxRotation;
		_bank_up_factor = rot.y <= 0 ? 0 : rot.y / _maxRotation;
		
		// Sideways banking both rolls the model and yaws it 1.333 times as far; vertical banking
		// pitches it.
		transform.Rotate(Vector3.back, rot.x);
		transform.Rotate(Vector3.down, rot.x * 1.333f);
		transform.Rotate(Vector3.left, rot.y);
	
		/* Update Animations */
		if(animComp) {
			/* idle (includes speedy_idle and boost_idle anims) */
			_weight_speedy_idle = Mathf.Pow(Mathf.Clamp01(_rr.movComp.speedFactor + .2f), 3f);
			// The boost weight follows its target at dt times 16, while the target decays toward 0
			// at dt times 0.5, so a boost peaks quickly and fades over a few seconds.
			_weight_boost_idle = MathS.Lerp(_weight_boost_idle, _target_weight_boost_idle, _dt * 16f);
			_target_weight_boost_idle = MathS.Lerp(_target_weight_boost_idle, 0f, _dt * .5f);
			
			/* falling */
			if(_rr.input.isCharged) {
				// While charged, a falling weight of exactly 1 marks the first charged frame. That
				// frame plays suit_power_up once and nudges the weight just below 1, and after
				// that the weight drops by dt each second. For example, 0.998 reaches 0 in about a
				// second, which sets exitedFallingAnim.
				if(!exitedFallingAnim || weight_falling > 0f) {
					if(weight_falling < 1f) {
						_weight_falling -= _dt;
						if(weight_falling <= 0) {
							_exitedFallingAnim = true;
							_weight_falling = 0f;
						}
					} else {
						animComp.Rewind("suit_power_up");
						animComp.Blend("suit_power_up");
						_weight_falling -= _dt * .1f;
					}
				}
			} else {
				// Losing the charge outside the credits puts the falling pose back to full weight.
				// In the credits the weight is left as it is.
				if(!_rr.isInCredits)
					_weight_falling = 1f;
			}
			
			/* bank animations */
			if(exitedFallingAnim) {
				/* slow_bank and speedy_bank */
				float weight_speedy_bank = _weight_speedy_idle;
				// Speedy banking uses the speedy idle weight, which is (speedFactor + 0.2) clamped
				// to [0, 1] and then cubed. For example, speedFactor 0.5 gives 0.343, and a left
				// factor of 0.4 then gives a speedy left weight of about 0.137.
				_weight_speedy_bank_down = weight_speedy_bank * _bank_down_factor;
				_weight_speedy_bank_left = weight_speedy_bank * _bank_left_factor;
				_weight_speedy_bank_right = weight_speedy_bank * _bank_right_factor;
				_weight_speedy_bank_up = weight_speedy_bank * _bank_up_factor;
				// Slow banking takes the remainder of the weight, so slow and speedy banking in
				// one direction always add up to that direction's factor.
				float weight_slow_bank = (1f - weight_speedy_bank);
				_weight_slow_bank_down = weight_slow_bank * _bank_down_factor;
				_weight_slow_bank_left = weight_slow_bank * _bank_left_factor;
				_weight_slow_bank_right = weight_slow_bank * _bank_right_factor;
				_weight_slow_bank_up = weight_slow_bank * _bank_up_factor;
				/* twitch_bank and doabarrelroll */
				if(!_rr.charComp.stunned &&_rr.input.didSwipe && _nextTwitchBankTime <= _rr.time) {
					_nextTwitchBankTime = _rr.time + .9f;
					/* twitch_down and up */
					if(targetBank.y <= -float.Epsilon) {
						_weight_twitch_bank_down = absTargetBank.y > absTargetBank.x ? 1f : 0f;
						_weight_twitch_bank_up = 0f;
						animComp.Rewind("twitch_bank_down");
						animComp.Blend("twitch_bank_down", _weight_twitch_bank_down);
					} else if(targetBank.y >= float.Epsilon) {
						_weight_twitch_bank_up = absTargetBank.y > absTargetBank.x ? 1f : 0f;
						_weight_twitch_bank_down = 0f;
						animComp.Rewind("twitch_bank_up");
						animComp.Blend("twitch_bank_up", _weight_twitch_bank_up);
					}
					/* twitch_left and right (doabarrelroll_left and right) */
					if(targetBank.x <= -float.Epsilon) {
						// A sideways twitch gets weight 1 only if neither vertical twitch took
						// weight. For example, targetBank (-0.8, -0.3) gives down weight 0 and
						// left weight 1.
						_weight_twitch_bank_left = _weight_twitch_bank_down + _weight_twitch_bank_up < float.Epsilon ? 1f : 0f;
						_weight_twitch_bank_right = 0f;
						// A roll plays when the forced mark is reached. Otherwise it plays when a
						// uniform draw from 0 to 100 falls at or below a threshold drawn between
						// 33.333 and 66.667, which is about an even chance. After each roll the
						// forced mark is scheduled again.
						if(_forceBarrelRollOnSwipeTick <= _rr.input.swipeTick || UnityEngine.Random.Range(0f, 100f) <= UnityEngine.Random.Range(33.333f, 66.667f))  {
							animComp.Rewind("doabarrelroll_left");
							animComp.Blend("doabarrelroll_left", _weight_twitch_bank_left);
							UpdateForceBarrelRollOnSwipeTick(_rr);
						} else {
							animComp.Rewind("twitch_bank_left");
							animComp.Blend("twitch_bank_left", _weight_twitch_bank_left);
						}
					} else if(targetBank.x >= float.Epsilon) {
						_weight_twitch_bank_right = _weight_twitch_bank_down + _weight_twitch_bank_up < float.Epsilon ? 1f : 0f;
						_weight_twitch_bank_left = 0f;
						if(_forceBarrelRollOnSwipeTick <= _rr.input.swipeTick || UnityEngine.Random.Range(0f, 100f) <= UnityEngine.Random.Range(33.333f, 66.667f)) {
							animComp.Rewind("doabarrelroll_right");
							animComp.Blend("doabarrelroll_right", _weight_twitch_bank_right);
							UpdateForceBarrelRollOnSwipeTick(_rr);
						} else {
							animComp.Rewind("twitch_bank_right");
							animComp.Blend("twitch_bank_right", _weight_twitch_bank_right);
						}
					}
				}
			} else {
				/* Turn off bank anims */
				_weight_slow_bank_down = 0f;
				// Until the falling phase ends, every bank and twitch weight is held at zero.
				_weight_slow_bank_left = 0f;
				_weight_slow_bank_right = 0f;
				_weight_slow_bank_up = 0f;
				_weight_speedy_bank_down = 0f;
				_weight_speedy_bank_left = 0f;
				_weight_speedy_bank_right = 0f;
				_weight_speedy_bank_up = 0f;
				_weight_twitch_bank_down = 0f;
				_weight_twitch_bank_left = 0f;
				_weight_twitch_bank_right = 0f;
				_weight_twitch_bank_up = 0f;
			}
			
			/* Set weights */
			if(_animState_idle) {
				// idle and speedy_idle share one unit of weight, so the rider moves smoothly from
				// the calm to the fast loop as speed rises.
				_animState_idle.weight = 1f - _weight_speedy_idle;
			}
			if(_animState_speedy_idle) {
				_animState_speedy_idle.weight = _weight_speedy_idle;
			}
			if(_animState_slow_idle) {
				_animState_slow_idle.weight = _weight_slow_idle;
			}
			if(_animState_boost_idle) {
				_animState_boost_idle.weight = _weight_boost_idle;
			}
			// Twitch and barrel-roll states are not set here; their weights come only from the
			// Blend calls when a swipe triggers them.
			if(null != _animState_slow_bank_down) {
				_animState_slow_bank_down.weight = _weight_slow_bank_down;
			}
			if(null != _animState_slow_bank_left) {
				_animState_slow_bank_left.weight = _weight_slow_bank_left;
			}
			if(null != _animState_slow_bank_right) {
				_animState_slow_bank_right.weight = _weight_slow_bank_right;
			}
			if(null != _animState_slow_bank_up) {
				_animState_slow_bank_up.weight = _weight_slow_bank_up;
			}
			if(null != _animState_speedy_bank_down) {
				_animState_speedy_bank_down.weight = _weight_speedy_bank_down;
			}
			if(null != _animState_speedy_bank_left) {
				_animState_speedy_bank_left.weight = _weight_speedy_bank_left;
			}
			if(null != _animState_speedy_bank_right) {
				_animState_speedy_bank_right.weight = _weight_speedy_bank_right;
			}
			if(null != _animState_speedy_bank_up) {
				_animState_speedy_bank_up.weight = _weight_speedy_bank_up;
			}
			if(_animState_falling) {
				_animState_falling.weight = _weight_falling;
			}
		}
		
		/* HULL STUFF */
		/* Immunity Flash */
		if(_rr.charComp.nextDamageTime > _rr.time) {
			if(nextTimeForDefiningImmunity <= _rr.time) {
				if(nextTimeForDefiningImmunity < 0f) {
					immunityBitThing = 0;
				}
				nextTimeForDefiningImmunity = _rr.time + intervalForDefiningImmunity;
				if(immunityBitThing == 0) {
					SetMatIllumColor(Color.white);
				} else {
					SetMatIllumColor(Color.black);
				}
				immunityBitThing = (immunityBitThing + 1) % 2;
			}
		} else {
			// Only a running flash sets the timer to a positive value, so the initial color is
			// restored once when immunity ends and not every frame.
			if(nextTimeForDefiningImmunity >= float.Epsilon) {
				nextTimeForDefiningImmunity = -1f;
				SetMatIllumColor(matInitialIllumColor);
			}
		}
	}

	/// <summary>
	/// Hides the live model every time it is called, but builds the death copy only once; later
	/// calls find the copy and return.
	/// </summary>
	public void PlayDeathAnimation() {
		currentModelInst.DeactivateRecursively();
		if(deathModelTransform != null)
			return;
		
		if(model) {
			GameObject deathModelInst = (GameObject)Instantiate(model, _modelTransform.position, _modelTransform.rotation);
			if(deathModelInst) {
				deathModelTransform = deathModelInst.transform;
				deathModelTransform.parent = transform;
				foreach(Transform child in deathModelTransform) {
					PrefabSpawner[] prefabSpawners = child.GetComponents<PrefabSpawner>();
					foreach(PrefabSpawner prefabSpawn in prefabSpawners) {
						if(null != prefabSpawn) {
							prefabSpawn.Spawn(prefabSpawn.destroyOnSpawn);
						}
					}
				}
				PrefabSpawner[] modelPrefabSpawners = deathModelTransform.GetComponents<PrefabSpawner>();
				foreach(PrefabSpawner prefabSpawn in modelPrefabSpawners) {
					if(null != prefabSpawn) {
						prefabSpawn.Spawn(prefabSpawn.destroyOnSpawn);
					}
				}
				
				DeathInitAnimComp();
			}
		}
	}
	
	/// <summary>
	/// Revival: removes the death copy, shows the live model and lets the idle loops restart. It
	/// also stops score reporting, rebuilds the thrusters with the current super flag, and sets
	/// health to 1 when the Health ability exists with a positive maximum.
	/// </summary>
	public void Zombify() {
		if(deathModelTransform) {
			Destroy(deathModelTransform.gameObject);
		}
		if(currentModelInst) {
			currentModelInst.ActivateRecursively();
		}
		idleAnimsPlayed = false;
		Railrider _rr = Railrider.Instance;
		if(null != _rr) {
			_rr.StopReportingScoresAndAchievements();
			if(null != _rr.charComp) {
				_rr.charComp.CreateThrusterParticles(_rr.charComp.isSuperThrusterOn ? 1 : 0); /* THRUSTER PARTICLE RE-INIT */
				if(_rr.charComp.abilityManager.abilities[AbilityType.Health] != null && _rr.charComp.abilityManager.abilities[AbilityType.Health].maxAmount > 0) {
					_rr.charComp.abilityManager.abilities[AbilityType.Health].amount = 1;
					_rr.hudComp.HUDHealHealth(); /* Heal HUD */
				}
			}
		}
	}
	
	/// <summary>
	/// Instantiates the chosen prefab at the given pose under this object, runs its spawners, and
	/// starts shop_idle on it. Each call makes a new copy and points shopModelTransform at it.
	/// </summary>
	public void SpawnShopModel(Vector3 pos, Quaternion rot) {
		if(model) {
			GameObject shopModelInst = (GameObject)Instantiate(model, pos, rot);
			if(shopModelInst) {
				shopModelTransform = shopModelInst.transform;
				shopModelTransform.parent = transform;
				foreach(Transform child in shopModelTransform) {
					PrefabSpawner[] prefabSpawners = child.GetComponents<PrefabSpawner>();
					foreach(PrefabSpawner prefabSpawn in prefabSpawners) {
						if(null != prefabSpawn) {
							prefabSpawn.Spawn(prefabSpawn.destroyOnSpawn);
						}
					}
				}
				PrefabSpawner[] modelPrefabSpawners = shopModelTransform.GetComponents<PrefabSpawner>();
				foreach(PrefabSpawner prefabSpawn in modelPrefabSpawners) {
					if(null != prefabSpawn) {
						prefabSpawn.Spawn(prefabSpawn.destroyOnSpawn);
					}
				}
				
				ShopInitAnim();
			}
		}
	}
	
	/// <summary>
	/// After destruction, Unity's overloaded equality makes shopModelTransform compare equal to
	/// null, which the shop check in ChangeMaterial depends on.
	/// </summary>
	public void DestroyShopModel() {
		Destroy(shopModelTransform.gameObject);
	}
	
	public void SetSphereColliderRadius(float radius) {
	}
	
	/// <summary>
	/// Runs once per flag. The first Play stops every clip; the rest use the default mode, which
	/// stops clips only on the same layer, and each clip has its own layer, so they all loop
	/// together at the weights Update sets. Twitch and roll clips are stopped so that they play
	/// only when a swipe blends them in.
	/// </summary>
	public void BlendInIdleAnims() {
		if(idleAnimsPlayed || null == animComp)
			return;
		
		idleAnimsPlayed = true;
		/* idle (includes speedy_idle and boost_idle anims) */
		animComp.Play("idle", PlayMode.StopAll);
		animComp.Play("speedy_idle");
		animComp.Play("slow_idle");
		animComp.Play("boost_idle");
		/* slow_bank and speedy_bank */
		animComp.Play("slow_bank_down");
		animComp.Play("slow_bank_left");
		animComp.Play("slow_bank_right");
		animComp.Play("slow_bank_up");
		animComp.Play("speedy_bank_down");
		animComp.Play("speedy_bank_left");
		animComp.Play("speedy_bank_right");
		animComp.Play("speedy_bank_up");
		/* twitch bank and doabarrelroll */
		animComp.Stop("twitch_bank_down");
		animComp.Stop("twitch_bank_left");
		animComp.Stop("twitch_bank_right");
		animComp.Stop("twitch_bank_up");
		animComp.Stop("doabarrelroll_left");
		animComp.Stop("doabarrelroll_right");
		/* falling */
		animComp.Play("falling");
	}
	
	/// <summary>
	/// Applies suit index newMaterialIndex everywhere it is shown. A preview changes the visuals
	/// but leaves the saved materialIndex alone. Index 7 selects the heavy prefab, and changing
	/// prefab rebuilds the live instance and its animation setup.
	/// </summary>
	public void ChangeMaterial(int newMaterialIndex, bool preview) {
		if(newMaterialIndex < 0 || newMaterialIndex >= altMaterials.Length) {
			newMaterialIndex = 0;
		}
        
		// ChangeSuitAttribute reads materialIndex, so during a preview the attributes follow the
		// saved suit, not the previewed one.
		if(materialIndex != newMaterialIndex && !preview)
			materialIndex = newMaterialIndex;
		
		GameObject oldModel = _model;
		
		switch(newMaterialIndex) {
			case 7:
				_model = modelHeavy;
				break;
			default:
				_model = modelRegular;
				break;
		}
		
		// All attachments are cleared once here and then spawned again on each model updated
		// below.
		attachmentManager.DestroyExistingAttachments();
		
		// Example: index 3 gives (UNLOCKS)16.
		UNLOCKS matIndex = (UNLOCKS)(13 + newMaterialIndex);
		
		ChangeSuitAttribute();
		
		// Updates the prefab's body so that instances created later already wear the new suit.
		Transform bodyModelTransform = model.GetComponent<PrefabSpawner>().prefab.transform.FindChild("body011");
		bodyModelTransform.renderer.material = altMaterials[newMaterialIndex];
		
		Railrider _rr = Railrider.Instance;
		
		// Renderer.materials hands back a copy of the array, so slot 0 is changed and the whole
		// array is assigned back. The heavy menu variants receive the same array.
		if(_rr.camComp.menuCam) {
			Material[] mats = _rr.camComp.menuCam.mainMenuModel.renderer.materials;
			mats[0] = mainMenuMaterials[newMaterialIndex];
			_rr.camComp.menuCam.mainMenuModel.renderer.materials = mats;
			if(_rr.camComp.menuCam.mainMenuHeavyModel != null)
				_rr.camComp.menuCam.mainMenuHeavyModel.renderer.materials = mats;
			attachmentManager.SpawnAttachments(_rr.camComp.menuCam.mainMenuModel.transform.parent, matIndex, mainMenuMaterials[newMaterialIndex]);
			
			mats = _rr.camComp.menuCam.mainMenuHelmetModel.renderer.materials;
			mats[0] = mainMenuHelmetMaterials[newMaterialIndex];
			_rr.camComp.menuCam.mainMenuHelmetModel.renderer.materials = mats;
			
			mats = _rr.camComp.menuCam.upgradesModel.renderer.materials;
			mats[0] = upgradesMaterials[newMaterialIndex];
			_rr.camComp.menuCam.upgradesModel.renderer.materials = mats;
			if(_rr.camComp.menuCam.upgradesHeavyModel != null)
				_rr.camComp.menuCam.upgradesHeavyModel.renderer.materials = mats;
			attachmentManager.SpawnAttachments(_rr.camComp.menuCam.upgradesModel.transform.parent, matIndex, upgradesMaterials[newMaterialIndex]);
				
			mats = _rr.camComp.menuCam.missionModel.renderer.materials;
			mats[0] = missionMaterials[newMaterialIndex];
			_rr.camComp.menuCam.missionModel.renderer.materials = mats;
			if(_rr.camComp.menuCam.missionHeavyModel != null)
				_rr.camComp.menuCam.missionHeavyModel.renderer.materials = mats;
			attachmentManager.SpawnAttachments(_rr.camComp.menuCam.missionModel.transform.parent, matIndex, missionMaterials[newMaterialIndex]);
			
			mats = _rr.camComp.menuCam.optionsModel.renderer.materials;
			mats[0] = altMaterials[newMaterialIndex];
			_rr.camComp.menuCam.optionsModel.renderer.materials = mats;
			if(_rr.camComp.menuCam.optionsHeavyModel != null)
				_rr.camComp.menuCam.optionsHeavyModel.renderer.materials = mats;
			attachmentManager.SpawnAttachments(_rr.camComp.menuCam.optionsModel.transform.parent, matIndex, altMaterials[newMaterialIndex]);
		}
		
		// The shop copy is updated only while it exists; its body is assumed to be body011 under
		// its first child.
		if(shopModelTransform != null && shopModelTransform.gameObject) {
			bodyModelTransform = shopModelTransform.GetChild(0).FindChild("body011");
			bodyModelTransform.renderer.material = altMaterials[newMaterialIndex];
			attachmentManager.SpawnAttachments(bodyModelTransform.parent, matIndex, altMaterials[newMaterialIndex]);
		}
		
		if(_rr.inGameShop != null) {
			_rr.inGameShop.SetCharacterModelInGameShop(newMaterialIndex, preview);
			_rr.inGameShop.shopModel.renderer.material = altMaterials[newMaterialIndex];
			attachmentManager.SpawnAttachments(_rr.inGameShop.shopModel.transform.parent, matIndex, altMaterials[newMaterialIndex]);
		}
		
		// The ready-screen models are updated only while ready mode is active; DisableUnusedSuit
		// runs first.
		if(_rr.readyScreenBackground && _rr.isInReadyMode) {
			_rr.readyScreenBackground.DisableUnusedSuit();
			_rr.readyScreenBackground.regularPlayerModel.renderer.material = altMaterials[newMaterialIndex];
			if(_rr.readyScreenBackground.heavyPlayerModel != null)
				_rr.readyScreenBackground.heavyPlayerModel.renderer.material = altMaterials[newMaterialIndex];
			attachmentManager.SpawnAttachments(_rr.readyScreenBackground.regularPlayerModel.transform.parent, matIndex, altMaterials[newMaterialIndex]);
		}
		
		// When the prefab changes, the old live instance is destroyed. Setting currentModelInst to
		// null raises the event with the old instance as the previous value.
		if(oldModel != _model) {
			Destroy(currentModelInst);
			currentModelInst = null;
		}

		// Rebuilds the live model in the same way as Awake, then sets up its animation and
		// renderer again.
		if((model) && (currentModelInst == null)) {
			currentModelInst = Instantiate(model, transform.position, transform.rotation) as GameObject;
			if(currentModelInst) {
				_modelTransform = currentModelInst.transform;
				_modelTransform.parent = transform;
				foreach(Transform child in _modelTransform) {
					PrefabSpawner[] prefabSpawners = child.GetComponents<PrefabSpawner>();
					foreach(PrefabSpawner prefabSpawn in prefabSpawners)
						if(null != prefabSpawn)
							prefabSpawn.Spawn(prefabSpawn.destroyOnSpawn);
				}
				PrefabSpawner[] modelPrefabSpawners = _modelTransform.GetComponents<PrefabSpawner>();
				foreach(PrefabSpawner prefabSpawn in modelPrefabSpawners)
					if(null != prefabSpawn)
						prefabSpawn.Spawn(prefabSpawn.destroyOnSpawn);
				
				InitAnimComp();
				
				/* FIND MODEL SECTION OF SCENE HIERARCHY, GRAB RENDERER */
				_modelRenderer = currentModelInst.transform.GetChild(0).FindChild("body011").renderer;
			}
		}
		// Assigning the material comes first so that UpdateCustomMat captures the new suit's
		// colors and spawns attachments on the live model.
		if(null != _modelRenderer) {
			_modelRenderer.material = altMaterials[newMaterialIndex];
			UpdateCustomMat();
		}
		if(_rr.camComp.menuCam != null && _rr.camComp.menuCam.shopEquipTransform.gameObject.active) {
			_rr.camComp.menuCam.SetCharacterModel(newMaterialIndex, preview);
		}
	}
	
	/// <summary>
	/// Turns off all four attribute sets, then turns back on those whose bits appear in the suit's
	/// ability value, looked up by materialIndex plus 13. Any number of bits can be set at once.
	/// </summary>
	private void ChangeSuitAttribute() {
		Railrider _rr = Railrider.Instance;
		_rr.movComp.DeactivateIcarusAttributes();
		_rr.movComp.DeactivateWraithAttributes();
		_rr.charComp.DeactivateAbysmAttributes();
		_rr.charComp.DeactivateVulcanusAttributes();
		
		// Cleared before the OR, so bits from the previous suit are not carried over.
		_suitAttribute = 0U;
		
		UNLOCKS unlock = (UNLOCKS)(13 + materialIndex);
		_suitAttribute = _suitAttribute | (uint)_rr.charComp.unlockManager.suitAbilities[unlock];
		if((_suitAttribute & 0x10U) == 0x10U)
			_rr.movComp.ActivateIcarusAttributes();
		if((_suitAttribute & 0x40U) == 0x40U)
			_rr.movComp.ActivateWraithAttributes();
		if((_suitAttribute & 0x20U) == 0x20U)
			_rr.charComp.ActivateAbysmAttributes();
		if((_suitAttribute & 0x8U) == 0x8U)
			_rr.charComp.ActivateVulcanusAttributes();
	}
	
	/// <summary>
	/// Looks up the bones by fixed paths under the body's first child; a path that is not found
	/// leaves that bone field null.
	/// </summary>
	private void GetThrusterTransforms() {
		if(_modelTransform) {
			Transform bodyModel = _modelTransform.GetChild(0);
			/* BONES */
			spineBone = bodyModel.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
			leftLegBone = bodyModel.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 L Thigh/Bip001 L Calf");
			rightLegBone = bodyModel.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 R Thigh/Bip001 R Calf");
			leftArmBone = bodyModel.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm");
			rightArmBone = bodyModel.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm");
			headBone = bodyModel.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head");
			rightForearmBone = bodyModel.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm");
		}
	}
	
	/// <summary>
	/// Ignored until the falling phase has ended; otherwise it notifies listeners and sets the
	/// boost target to full weight.
	/// </summary>
	public void OnHitBoost() {
		if(!exitedFallingAnim || null == animComp)
			return;
		
		if(onHitBoostEvent != null)
			onHitBoostEvent();
		
		_target_weight_boost_idle = 1f;
	}
	
	/// <summary>
	/// The pickup clip plays even without a fuse. When a fuse exists, the mission is updated,
	/// freefall recording stops, and the fuse switches to carrying after half a second.
	/// </summary>
	public void OnCosmicFusePickup() {
		if(null == animComp)
			return;
		
		animComp.Rewind("cosmic_fuse_pickup");
		animComp.Blend("cosmic_fuse_pickup");
		
		Railrider _rr = Railrider.Instance;
		
		if(null == _rr || null == _rr.charComp)
			return;
		
		if(null == _rr.charComp.cosmicFuse)
			return;
			
		_rr.charComp.missionManager.SetKillBoss(1);
		_rr.charComp.bRecordFreefall = false;
		_rr.charComp.cosmicFuse.Invoke("ChangeStateToCarry", .5f);
	}
	
	/// <summary>
	/// The fuse switches to tossing after 1.667 s, while the HUD starts fading out on the next
	/// Invoke, which has no delay.
	/// </summary>
	public void OnCosmicFuseToss() {
		if(null == animComp)
			return;
		
		animComp.Rewind("cosmic_fuse_toss");
		animComp.Blend("cosmic_fuse_toss");
		
		Railrider _rr = Railrider.Instance;
		
		if(null == _rr || null == _rr.charComp || null == _rr.charComp.cosmicFuse)
			return;
		
		_rr.charComp.cosmicFuse.Invoke("ChangeStateToToss", 1.667f);
		Invoke("FadeOutHud", 0f);
	}
	
	/// <summary>
	/// Brings the HUD back 4 s after the apex clip starts; FadeInHud also turns freefall recording
	/// back on.
	/// </summary>
	public void OnApex() {
		if(null == animComp)
			return;
		
		animComp.Rewind("apex");
		animComp.Blend("apex");
		Invoke("FadeInHud", 4f);
	}
	
	/// <summary>
	/// The fade runs as a coroutine on this object, and the letterbox coroutine runs on its own
	/// helper; both take 2 s.
	/// </summary>
	private void FadeOutHud() {
		Railrider _rr = Railrider.Instance;
		
		if(null == _rr)
			return;
		
		float fadeDuration = 2f;
		StartCoroutine(_rr.hudComp.FadeOutHud(fadeDuration));
		if(null != _rr.hudComp.letterboxHelper)
			_rr.hudComp.letterboxHelper.StartCoroutine(_rr.hudComp.letterboxHelper.ShowLetterbox(fadeDuration));
	}
	
	/// <summary>
	/// Mirrors FadeOutHud and also sets bRecordFreefall again, which OnCosmicFusePickup cleared.
	/// </summary>
	private void FadeInHud() {
		Railrider _rr = Railrider.Instance;
		
		if(null == _rr)
			return;
		
		float fadeDuration = 2f;
		StartCoroutine(_rr.hudComp.FadeInHud(fadeDuration));
		if(null != _rr.hudComp.letterboxHelper)
			_rr.hudComp.letterboxHelper.StartCoroutine(_rr.hudComp.letterboxHelper.HideLetterbox(fadeDuration));
		_rr.charComp.bRecordFreefall = true;
	}

	/// <summary>
	/// Only red, green and blue are copied; alpha stays under SetMatMainColorAlpha.
	/// </summary>
	public void SetMatMainColor(Color c) {
		matMainColor.r = c.r;
		matMainColor.g = c.g;
		matMainColor.b = c.b;
		customMat.SetColor(matMainColorPropertyName, matMainColor);
	}
	/// <summary>
	/// Alpha is clamped to [0, 1] before it is written.
	/// </summary>
	public void SetMatMainColorAlpha(float a) {
		matMainColor.a = Mathf.Clamp01(a);
		customMat.SetColor(matMainColorPropertyName, matMainColor);
	}
    public void SetMatReflectColor(Color c) {
        matReflectColor.r = c.r;
        matReflectColor.g = c.g;
        matReflectColor.b = c.b;
        customMat.SetColor(matReflectColorPropertyName, matReflectColor);
    }
	/// <summary>
	/// Shaders without an illumination color fall back to the main color, so the damage flash shows
	/// on the main color instead. The stored illumination color is updated in either case.
	/// </summary>
	public void SetMatIllumColor(Color c) { 
        matIllumColor.r = c.r;
        matIllumColor.g = c.g;
        matIllumColor.b = c.b;
		if(!customMat.HasProperty(matIllumColorPropertyName)) {
			SetMatMainColor(c);
			return;
		}
        customMat.SetColor(matIllumColorPropertyName, matIllumColor);
	}
	/// <summary>
	/// Sends the alpha to the main color when the illumination property is missing, in the same way
	/// as SetMatIllumColor.
	/// </summary>
	public void SetMatIllumColorAlpha(float a) {
		matIllumColor.a = Mathf.Clamp01(a);
		if(!customMat.HasProperty(matIllumColorPropertyName)) {
			SetMatMainColorAlpha(a);
			return;
		}
        customMat.SetColor(matIllumColorPropertyName, matIllumColor);
	}
}
