// The game's MagnetAttract (missing from the decompile): on the magnet (the instance of RailriderCharacter.magnetCollider) it switches on a
// MagnetAttract on each coin and orb within fMagnetRadius of the player; on such a pickup, while enabled, it pulls the pickup to the
// player, and RailriderObject counts the pickup as collected by the magnet.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the magnet this finds coin and orb pickups in range and enables their own MagnetAttract. On a
/// pickup it pulls the pickup to the player.
/// </summary>
public class MagnetAttract : MonoBehaviour {
	public float pullSpeed = 10.0f;
	private RailriderObject pickup;
	private List<MagnetAttract> pulled = new List<MagnetAttract>();

	/// <summary>
	/// A pickup's copy starts disabled until the magnet enables it. The magnet's own copy stays
	/// enabled.
	/// </summary>
	void Awake() {
		pickup = GetComponent<RailriderObject>();
		if (null != pickup) {
			enabled = false;
		}
	}

	void Update() {
		Railrider rr = Railrider.Instance;
		if (null == rr || null == rr.movComp || null == rr.charComp) {
			return;
		}
		Vector3 player = rr.movComp.transform.position;
		if (null != pickup) {
			// The factor is clamped to 1 so a long frame lands on the player without overshooting.
			// For example, pullSpeed 10 over a 0.05 s frame closes half the gap.
			transform.position = Vector3.Lerp(transform.position, player, Mathf.Clamp01(pullSpeed * Time.deltaTime));
			return;
		}
		transform.position = player;
		float radius = rr.charComp.fMagnetRadius;
		foreach (Object found in FindObjectsOfType(typeof(RailriderObject))) {
			RailriderObject ro = found as RailriderObject;
			// Squared distances are compared, so no square root is needed.
			if (null == ro || (ObjectType.Coin != ro.objectType && ObjectType.Power != ro.objectType) ||
				(ro.transform.position - player).sqrMagnitude > radius * radius) {
				continue;
			}
			MagnetAttract ma = ro.GetComponent<MagnetAttract>();
			if (null == ma) {
				ma = ro.gameObject.AddComponent<MagnetAttract>();
			}
			// Only pickups this magnet switches on are recorded, so each is listed at most once.
			if (!ma.enabled) {
				ma.enabled = true;
				pulled.Add(ma);
			}
		}
	}

	// The magnet is destroyed when it runs out: its pickups stop being pulled.
	void OnDestroy() {
		foreach (MagnetAttract ma in pulled) {
			if (null != ma) {
				ma.enabled = false;
			}
		}
	}
}
