/*
 * Sets its ObjectManager as the main manager's SubObjectManager when triggered and, if endOnEnd is
 * set, clears it to null when the event ends.
 */
using UnityEngine;

public class Event_ObjectManager : StageEvent
{
	public ObjectManager objectManager;
	public bool endOnEnd;

	public override void TriggerEvent(int alt)
	{
		base.TriggerEvent(alt);

		var rr = Railrider.Instance;
		if(null != rr && null != rr.objectManager)
			rr.objectManager.SubObjectManager = objectManager;
	}

	public override void EndEvent (double lengthToAdd)
	{
		var rr = Railrider.Instance;
		if(endOnEnd && null != rr && null != rr.objectManager)
			rr.objectManager.SubObjectManager = null;

		base.EndEvent (lengthToAdd);
	}
}
