/*
 * Sets the sequence manager's current sequence to the assigned sequence when the event fires. If
 * endOnEnd is set, it clears that sequence to null when the event ends, before the base class
 * shifts the interp window.
 */
using UnityEngine;

public class Event_Sequence : StageEvent
{
	public Sequence sequence;
	public bool endOnEnd;
	
	public override void TriggerEvent( int alt )
	{
		base.TriggerEvent( alt );

        Railrider rr = Railrider.Instance;

        if (null == rr ||
            null == rr.sequenceManager ||
            sequence == rr.sequenceManager.CurrentSequence)
        {
			return;
		}

		rr.sequenceManager.CurrentSequence = sequence;
	}

	public override void EndEvent( double lengthToAdd )
	{
		Railrider rr = Railrider.Instance;
        if (endOnEnd)
        {
            rr.sequenceManager.CurrentSequence = null;
        }
		
		base.EndEvent( lengthToAdd );
	}
}
