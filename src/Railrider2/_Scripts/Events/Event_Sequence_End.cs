/*
 * Ends the assigned sequence when the event fires, and skips a null sequence.
 */
using UnityEngine;

public class Event_Sequence_End : StageEvent
{
	public Sequence sequence;
	
	public override void TriggerEvent( int alt )
	{
		base.TriggerEvent( alt );

        if (null != sequence)
        {
            sequence.End();
        }
    }
}
