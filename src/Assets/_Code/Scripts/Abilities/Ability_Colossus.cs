using UnityEngine;

public class Ability_Colossus : Ability {

	public Ability_Colossus(){
		
	}
	
	public override void Think(float dt){
		base.Think (dt);
	}
	
	public override AbilityType OnUsed(bool baseOnly){
		AbilityType returnValue = base.OnUsed(baseOnly);
		
		// No effect beyond the base ability, whether or not baseOnly is set.
		if(baseOnly) return returnValue;
		
		// Do normal abilities happy action here and return:
		return returnValue;
	}
}
