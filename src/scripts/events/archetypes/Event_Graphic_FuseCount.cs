/*
 * Three stage events for on-track graphics. The first spawns a fuse-count graphic through the
 * graphics object manager at a spline point ahead of the player, and the other two switch
 * graphicManager's isSpawningAllowed on or off.
 */
using UnityEngine;

public class Event_Graphic_FuseCount : StageEvent
{
	public override void TriggerEvent(int alt)
	{
		var rr = Railrider.Instance;
		// Any missing manager, guide or sequence ends the call without spawning.
		if(null == rr || null == rr.fallingGuide || null == rr.movComp || null == rr.objectManager || null == rr.sequenceManager || null == rr.sequenceManager.defaultSequence)
			return;

		var gfxOM = rr.objectManager.graphicsObjectManager;
		if(null == gfxOM)
			return;

		// Looks the default sequence's spawnAhead past the player's current interp, then takes
		// that point's position and raw orientation.
		var lt = rr.fallingGuide.IncrementInterp(rr.movComp.interp, rr.sequenceManager.defaultSequence.spawnAhead);
		var pos = rr.fallingGuide.GetSplinePosition(lt);
		var rot = rr.fallingGuide.GetRawSplineOrientation(lt);
		// use regular spawning path
		var transformer = gfxOM.SpawnObject(ObjectType.Graphic_FuseCount, pos, rot, lt, true, 0);
		if(null == transformer)
		{
			Debug.LogWarning(name + "::TriggerEvent] null transformer");
			return;
		}
	}
}

public class Event_Graphic_SpawningAllowed : StageEvent
{
	public override void TriggerEvent(int alt)
	{
		var rr = Railrider.Instance;
		if(null == rr || null == rr.graphicManager)
			return;

		rr.graphicManager.isSpawningAllowed = true;
	}
}

public class Event_Graphic_SpawningDisallowed : StageEvent
{
	public override void TriggerEvent(int alt)
	{
		var rr = Railrider.Instance;
		if(null == rr || null == rr.graphicManager)
			return;
		
		rr.graphicManager.isSpawningAllowed = false;
	}
}
