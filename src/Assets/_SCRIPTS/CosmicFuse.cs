// The game's CosmicFuse (missing from the decompile): the fuse the player picks up from the robot boss, carries, and throws at the end of a cycle.
using UnityEngine;

public class CosmicFuse : MonoBehaviour {
	public double pickupInterp = 0.0;
	public double tossInterp = 0.0;
	public CosmicFuseState currentState = CosmicFuseState.Inactive;
	public float explodeDelay = 1.0f;

	void Awake() {
		Railrider rr = Railrider.Instance;
		if (null != rr && null != rr.charComp) {
			// Registration happens only in Awake. A fuse created before Railrider exists stays
			// unregistered.
			rr.charComp.cosmicFuse = this;
		}
	}

	void Update() {
		Railrider rr = Railrider.Instance;
		// Only while carried does the fuse follow the forearm bone. Other states leave its
		// position alone.
		if (CosmicFuseState.Carry == currentState && null != rr && null != rr.modComp && null != rr.modComp.rightForearmBone) {
			transform.position = rr.modComp.rightForearmBone.position;
		}
	}

	// Invoked by name from RailriderModel.OnCosmicFusePickup.
	public void ChangeStateToCarry() {
		currentState = CosmicFuseState.Carry;
	}

	// Invoked by name from RailriderModel.OnCosmicFuseToss.
	public void ChangeStateToToss() {
		currentState = CosmicFuseState.Toss;
		// The state becomes Explode explodeDelay seconds later, in scaled time.
		Invoke("Explode", explodeDelay);
	}

	void Explode() {
		currentState = CosmicFuseState.Explode;
	}
}
