/*
 * Plays an animation clip from its start on a target Transform chosen when the event fires. The
 * target is the player model, or the object selected by targetOther (player model, input or camera
 * animation reference), or else the assigned target.
 */
using UnityEngine;

public class Event_PlayAnimation : StageEvent
{
	public bool targetPlayer;
	public AnimationEventTargetType targetOther;
	public Transform target;
	public AnimationClip clip;
	public string clipName = string.Empty;		// used if no clip

	public override void TriggerEvent(int alt)
	{
		base.TriggerEvent(alt);

		var rr = Railrider.Instance;
		if(null != rr)
		{
			// The resolved object is stored in target, so if a lookup finds nothing, the
			// previously held target is used.
			if(targetPlayer)
			{
				if(null != rr.modComp)
					target = rr.modComp.modelTransform;
			}
			else
			{
				switch(targetOther)
				{
					case AnimationEventTargetType.PlayerModel:
						if(null != rr.modComp)
							target = rr.modComp.modelTransform;
						break;

					case AnimationEventTargetType.InputAnimRef:
						if(null != rr.input && null != rr.input.animRefBase)
							target = rr.input.animRefBase.transform;
						break;

					case AnimationEventTargetType.CameraAnimRef:
						if(null != rr.camComp && null != rr.camComp.animRefBase)
							target = rr.camComp.animRefBase.transform;
						break;

					default:
						break;
				}
			}
		}

		if(null != target && null != target.animation)
		{
			// An assigned clip overwrites clipName, and a name that the Animation component lacks
			// plays nothing.
			if(null != clip)
				clipName = clip.name;
			if(!string.IsNullOrEmpty(clipName) && null != target.animation.GetClip(clipName))
			{
				target.animation.Rewind (clipName);
				target.animation.Play (clipName);
			}
		}
	}
}
