/*
 * Shows its object only in the area it is set for, using the cave guide's above-ground check each
 * frame: active above ground with enableAboveGround set, otherwise active below.
 */
using UnityEngine;

public class StateToggler : RailriderBase {
	public bool enableAboveGround;
	public GameObject obj;
	
	[HideInInspector]
	public FallingGuide_Cave fg;
	
	public override void Awake() {
		base.Awake();
		
		obj.active = enableAboveGround;
	}
	
	
	void Update() {
		Railrider rr = Railrider.Instance;
		if (null == rr)
			return;
		if (null == fg)
			fg = rr.fallingGuide as FallingGuide_Cave;
		if (fg.IsAboveGround()) {
			if (!enableAboveGround && obj.active)
				obj.DeactivateRecursively();
			if (enableAboveGround && !obj.active)
				obj.ActivateRecursively();
		} else {
			if (!enableAboveGround && !obj.active)
				obj.ActivateRecursively();
			if (enableAboveGround && obj.active)
				obj.DeactivateRecursively();
		} 
	}
}
