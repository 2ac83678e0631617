/*
 * On firing, writes toggle into the object manager's enabled flag for objectType.
 */
using UnityEngine;

public class Event_ToggleObjectType : StageEvent
{
	public bool toggle;
	public Sequence sequence;
    public ObjectType objectType = ObjectType.Invalid;
	
	public override void TriggerEvent( int alt )
	{
		base.TriggerEvent( alt );

        Railrider rr = Railrider.Instance;

        if (null == rr ||
            null == rr.sequenceManager)
        {
			return;
		}

        // Only a type already present as a key is changed; any other type, including the default
        // Invalid, adds no entry.
        if (rr.objectManager.objectTypesEnabled.ContainsKey(objectType))
        {
			rr.objectManager.objectTypesEnabled[ objectType ] = toggle;
		}
	}
}
