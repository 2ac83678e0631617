/*
 * Forwards the trigger to Railrider's modComp OnApex when both exist.
 */
using UnityEngine;

public class Event_Apex : StageEvent
{
	public override void TriggerEvent(int alt)
	{
		var rr = Railrider.Instance;
		if(null == rr || null == rr.modComp)
			return;

		rr.modComp.OnApex();
	}
}
