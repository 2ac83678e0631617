// The game's Weapon (missing from the decompile): base of the player's weapons. Equipped from a weapon pickup, it fires a Projectile at each
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// object RailriderObject targets while active, and ejects itself when its duration runs out.
public class Weapon : MonoBehaviour {
	public GameObject weaponPrefab;
	public GameObject projectilePrefab;
	/// <summary>
	/// Passed by ref to Projectile.Fire on every shot.
	/// </summary>
	public Vector2 projectileDurationRange = new Vector2(0.3f, 0.6f);
	public float fireInterval = 0.5f;
	/// <summary>
	/// A second shot at the same target replaces its entry.
	/// </summary>
	public Dictionary<RailriderObject, Projectile> roTargets = new Dictionary<RailriderObject, Projectile>();
	public bool isActive = false;
	public bool isAvailable = false;
	public float duration = 0.0f;
	public float maxDuration = 0.0f;
	public float rechargeTime = 0.0f;
	public float nextFireTime = 0.0f;
	protected GameObject weaponInst;
	protected ModelHelper_Weapon modelHelper;

	public virtual void Initialize(bool active) {
		isActive = active;
		// With duration at 0, an active weapon ejects on its next Update unless duration is set
		// first.
		duration = 0.0f;
		roTargets.Clear();
	}

	public virtual WeaponType GetWeaponType() {
		return WeaponType.Base;
	}

	// Attaches the weapon model (a ModelHelper_Weapon whose effectTranny is the muzzle) to the bone and arms the weapon.
	public virtual void SpawnWeapon(Transform attachBone) {
		// The model is created only once. A repeat call only re-arms the weapon.
		if (null == weaponInst && null != weaponPrefab && null != attachBone) {
			weaponInst = Instantiate(weaponPrefab, attachBone.position, attachBone.rotation) as GameObject;
			if (null != weaponInst) {
				weaponInst.transform.parent = attachBone;
				modelHelper = weaponInst.GetComponent<ModelHelper_Weapon>();
			}
		}
		isActive = true;
		// Resetting nextFireTime means the first shot is not held back by an earlier interval.
		nextFireTime = 0.0f;
	}

	// Drops the model at t and disarms; the HUD then counts down the recharge.
	public virtual void EjectWeapon(Transform t) {
		// This is read before clearing, so the HUD hears only of an active-to-inactive change, and
		// only for the character's current weapon.
		bool wasActive = isActive;
		isActive = false;
		duration = 0.0f;
		if (null != weaponInst) {
			weaponInst.transform.parent = null;
			if (null != t) {
				weaponInst.transform.position = t.position;
			}
			// The dropped model is destroyed 2 s later.
			Destroy(weaponInst, 2.0f);
			weaponInst = null;
			modelHelper = null;
		}
		Railrider rr = Railrider.Instance;
		if (wasActive && null != rr && null != rr.hudComp && null != rr.charComp && this == rr.charComp.currentWeapon) {
			rr.hudComp.OnEjectWeapon();
		}
	}

	void Update() {
		if (!isActive) {
			return;
		}
		// Duration counts down in scaled time. At 0 the weapon ejects at this object's position.
		duration -= Time.deltaTime;
		if (duration <= 0.0f) {
			EjectWeapon(transform);
		}
	}

	// Launches a projectile at the target; the Projectile reports the hit to the target on arrival. Without one the target is hit at once.
	public virtual IEnumerator Fire(RailriderObject target) {
		Railrider rr = Railrider.Instance;
		// The interval is spent even when the target turns out to be gone.
		nextFireTime = rr.time + fireInterval;
		if (null == target || !target.gameObject.active) {
			yield break;
		}
		Transform muzzle = (null != modelHelper && null != modelHelper.effectTranny) ? modelHelper.effectTranny : rr.movComp.transform;
		Transform shot = (null != projectilePrefab && null != rr.prefabManager) ? rr.prefabManager.Spawn(projectilePrefab, muzzle.position, muzzle.rotation) : null;
		Projectile projectile = (null != shot) ? shot.GetComponent<Projectile>() : null;
		if (null == projectile) {
			// Without a projectile the target is hit at once with a null projectile.
			target.OnShotByPlayer(this, null);
			yield break;
		}
		roTargets[target] = projectile;
		projectile.Fire(rr.movComp.transform, rr.movComp.splineOffset, target.transform, true, this, ref projectileDurationRange);
	}
}
