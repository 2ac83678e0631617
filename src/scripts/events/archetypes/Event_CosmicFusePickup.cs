/*
 * Places and resets the cosmic fuse pickup. Init and EndEvent set its pickupInterp to the guide
 * interp 50 past this event's interpBegin, Init also returns the fuse to Idle, and triggering
 * notifies modComp.
 */
using UnityEngine;

public class Event_CosmicFusePickup : StageEvent
{
	public override void Init(FallingGuide _fg)
	{
		base.Init(_fg);

		var rr = Railrider.Instance;
		if(null != rr && null != rr.charComp && null != rr.charComp.cosmicFuse)
		{
			if(null != rr.fallingGuide)
				rr.charComp.cosmicFuse.pickupInterp = rr.fallingGuide.IncrementInterp(interpBegin, 50);
			// Idle is set even without a fallingGuide, in which case pickupInterp keeps its
			// previous value.
			rr.charComp.cosmicFuse.currentState = CosmicFuseState.Idle;
		}
	}

	public override void TriggerEvent(int alt)
	{
		var rr = Railrider.Instance;
		if(null == rr || null == rr.modComp)
			return;

		rr.modComp.OnCosmicFusePickup();
	}

	public override void EndEvent (double lengthToAdd)
	{
		base.EndEvent (lengthToAdd);

		var rr = Railrider.Instance;
		if(null != rr && null != rr.charComp && null != rr.charComp.cosmicFuse)
		{
			rr.charComp.cosmicFuse.pickupInterp = rr.fallingGuide.IncrementInterp(interpBegin, 50);
		}
	}
}
