/*
 * Overwrites objectManager's max pool index for one ObjectType when triggered; types not already
 * in maxPoolIndices are ignored.
 */
using UnityEngine;

public class Event_MaxPoolIndex : StageEvent
{
	public ObjectType objectType = ObjectType.Invalid;
	public int poolIndex = -1;

	public override void TriggerEvent(int alt)
	{
		base.TriggerEvent(alt);
		
		var rr = Railrider.Instance;
		if(null == rr || null == rr.objectManager)
			return;
		
		if(rr.objectManager.maxPoolIndices.ContainsKey(objectType))
			// hard set
			rr.objectManager.maxPoolIndices[objectType] = poolIndex;
	}
}
