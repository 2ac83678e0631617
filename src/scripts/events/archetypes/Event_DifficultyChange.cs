/*
 * Adds its configured deltas to the player's movement and camera tuning each time it fires, so the
 * changes stack across repeated triggers and a zero delta leaves its field untouched.
 */
using UnityEngine;

public class Event_DifficultyChange : StageEvent
{
	public float changeMaxOffset;
	public float changeBaseSpeed;
	public float changeMaxSpeed;
	public float changeMultiplierSpeed;
	public float changeFovBase;
	public float changeFovExtraFromSpeed;

	public override void TriggerEvent(int alt)
	{
		base.TriggerEvent(alt);

		var rr = Railrider.Instance;
		if(null != rr)
		{
			if(null != rr.movComp)
			{
				// A value within float.Epsilon of zero counts as no change, and a negative delta
				// lowers the setting.
				if(Mathf.Abs(changeBaseSpeed) > float.Epsilon)
					rr.movComp.baseSpeed += changeBaseSpeed;
				if(Mathf.Abs(changeMaxSpeed) > float.Epsilon)
					rr.movComp.maxSpeed += changeMaxSpeed;
				if(Mathf.Abs(changeMultiplierSpeed) > float.Epsilon)
					rr.movComp.speedBoostFromMultiplier += changeMultiplierSpeed;
				if(Mathf.Abs(changeMaxOffset) > float.Epsilon)
					rr.movComp.maxOffset += changeMaxOffset;
			}
			if(null != rr.camComp)
			{
				if(Mathf.Abs(changeFovBase) > float.Epsilon)
					rr.camComp.fovBase += changeFovBase;
				if(Mathf.Abs(changeFovExtraFromSpeed) > float.Epsilon)
					rr.camComp.fovExtraFromSpeed += changeFovExtraFromSpeed;
			}
		}
	}
}
