/*
 * Plays a randomly chosen armor-damage sound at the rider's alignment transform each time the
 * ability is really used. The base Ability handling always runs first.
 */
using UnityEngine;

public class Ability_Armor : Ability {

	public Ability_Armor(){
		
	}
	
	public override void Think(float dt){
		base.Think (dt);
	}
	
	public override AbilityType OnUsed(bool baseOnly){
		AbilityType returnValue = base.OnUsed(baseOnly);
		
		if(baseOnly) return returnValue;
		
		// Do normal abilities happy action here and return:
		Railrider rr = Railrider.Instance;
		if(manager == null || null == rr || null == rr.charComp)
			return returnValue;
		
		RailriderCharacter charComp = rr.charComp;
		
		//ABYSM Armor AUDIO
		if(charComp.soundOnArmorDamage.Length > 0){
			// Random.Range with int bounds excludes the upper bound, so the index stays within
			// 0..Length-1.
			rr.prefabManager.SpawnOnTransform(charComp.soundOnArmorDamage[Random.Range(0,charComp.soundOnArmorDamage.Length)], rr.movComp.alignment);
		}
		return returnValue;
	}
}
