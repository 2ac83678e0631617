/*
 * When triggered, recursively activates the GameObject of every non-null target.
 */
using UnityEngine;

public class Event_EnableObjects : StageEvent
{
	public Transform[] targets;

	public override void TriggerEvent(int alt)
	{
		base.TriggerEvent(alt);

		foreach(var t in targets)
			if(null != t)
				t.gameObject.ActivateRecursively();
	}
}
