/*
 * Using the ability sets the rider's health to zero and, if regen is allowed, shows a HUD recharge
 * widget. CompleteRegen later plays a sound, restores health to 100, heals the HUD and then
 * decides whether to regenerate again.
 */
using UnityEngine;

public class Ability_Health : Ability {

	public Ability_Health(){
		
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
		
		rr.charComp.health = 0;
		
		if(allowRegen)
			rr.hudComp.SpawnHealthRechargeGUI(this);
		
		
		return returnValue;
	}
	
	public override void CompleteRegen(){
		
		Railrider rr = Railrider.Instance;
		if(manager != null && null != rr) {
			if(null != rr.prefabManager)
				rr.prefabManager.SpawnOnTransform(rr.charComp.soundOnRegenHealth, rr.movComp.alignment);
			if(null != rr.charComp)
				rr.charComp.health = 100;
		}
		
		base.CompleteRegen ();
		
		if(null != rr && null != rr.hudComp) {
			rr.hudComp.HUDHealHealth();
		}
		
		// Calls StartRegen(0) again while amount is still below maxAmount, and otherwise
		// ResetRegen.
		if(amount < maxAmount)
			StartRegen(0.0f);
		else
			ResetRegen();
	}
}
