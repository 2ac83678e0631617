/*
 * Marks where the cosmic fuse is tossed. Init and EndEvent set its tossInterp to this event's
 * interpBegin, and triggering notifies modComp and may show a dialogue line.
 */
using UnityEngine;

public class Event_CosmicFuseToss : StageEvent
{
	public override void Init(FallingGuide _fg)
	{
		base.Init(_fg);

		var rr = Railrider.Instance;
		if(null != rr && null != rr.charComp && null != rr.charComp.cosmicFuse)
			rr.charComp.cosmicFuse.tossInterp = interpBegin;
	}

	public override void TriggerEvent(int alt)
	{
		var rr = Railrider.Instance;
		if(null == rr || null == rr.modComp)
			return;

		rr.modComp.OnCosmicFuseToss();

		// weighted coupling w/ dialogue...
		var rand = Random.Range(0, 5);
		// rand is 0 to 4; a 0 or 1 (two in five), or a stored PlayCount below 1, shows
		// dialogue_you_did_it, a 4 (one in five) shows dialogue_excelsior, and a 2 or 3 shows
		// nothing.
		if(rand <= 1 || FastPlayerPrefs.GetInt(EDialogueID.dialogue_you_did_it + "PlayCount", 0) < 1)
			rr.dialogueController.ShowDialogue(EDialogueID.dialogue_you_did_it, false);
		else if(rand >= 4)
			rr.dialogueController.ShowDialogue(EDialogueID.dialogue_excelsior, false);
	}

	public override void EndEvent (double lengthToAdd)
	{
		base.EndEvent (lengthToAdd);

		var rr = Railrider.Instance;
		if(null != rr && null != rr.charComp && null != rr.charComp.cosmicFuse)
			rr.charComp.cosmicFuse.tossInterp = interpBegin;
	}
}
