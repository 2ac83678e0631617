/*
 * Adds one to cycleStats.obstaclesPunched for each real use of the ability. baseOnly calls run
 * only the base handling.
 */
using UnityEngine;

public class Ability_Punch : Ability {
	
	public Ability_Punch() {}
	
	public override void Think(float dt) {
		base.Think(dt);		
	}

	public override AbilityType OnUsed(bool baseOnly) {
		AbilityType returnType = base.OnUsed(baseOnly);
		if(baseOnly)
			return returnType;
		
		Railrider rr = Railrider.Instance;
		rr.cycleStats.obstaclesPunched++;
		
		return returnType;
	}
}
