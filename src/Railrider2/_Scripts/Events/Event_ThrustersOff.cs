/*
 * On firing, calls CreateThrusterParticles with 0 on the Railrider's character component, when
 * both exist.
 */
using UnityEngine;

public class Event_ThrustersOff : StageEvent
{
	public override void TriggerEvent( int alt )
	{
		base.TriggerEvent( alt );

        Railrider rr = Railrider.Instance;
        if( null != rr && null != rr.charComp )
        {
            rr.charComp.CreateThrusterParticles(0);
		}
	}
}
