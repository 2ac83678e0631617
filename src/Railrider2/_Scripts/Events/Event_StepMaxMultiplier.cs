/*
 * When fired, asks the Railrider's character component to show the stepped max multiplier, if both
 * exist.
 */
using UnityEngine;

public class Event_StepMaxMultiplier : StageEvent
{
	public override void TriggerEvent( int alt )
	{
        Railrider rr = Railrider.Instance;

        if (null == rr ||
            null == rr.charComp)
        {
			return;
		}

        rr.charComp.TryShowSteppedMaxMultiplier();
    }
}
