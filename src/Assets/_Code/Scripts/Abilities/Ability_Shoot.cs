/*
 * Adds one to cycleStats.enemiesShot for each real use of the ability. baseOnly calls run only the
 * base handling.
 */
using UnityEngine;

public class Ability_Shoot : Ability {
	
	public Ability_Shoot() {}
	
	public override void Think(float dt) {
		base.Think(dt);
	}

	public override AbilityType OnUsed(bool baseOnly) {
		AbilityType returnType = base.OnUsed(baseOnly);
		if(baseOnly)
			return returnType;
		
		Railrider rr = Railrider.Instance;
		rr.cycleStats.enemiesShot++;
		
		return returnType;
	}
}
