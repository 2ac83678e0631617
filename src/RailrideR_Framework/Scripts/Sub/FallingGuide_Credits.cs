using UnityEngine;


using P31;

#pragma warning disable 219

/// <summary>
/// A FallingGuide_Circle that returns to the menu once the credits length is reached
/// </summary>
public class FallingGuide_Credits : FallingGuide_Circle {
	public double creditsLength = -1.0;
	
	public override bool Think () {
		if(!base.Think()) {
			return false;
		}
		
		// A negative creditsLength, the default, disables this. Once movComp.interp reaches it,
		// the menu scene loads and the credits are marked as played.
		if (creditsLength >= 0) {
			Railrider rr = Railrider.Instance;
			if (InterpIsBehind(creditsLength, rr.movComp.interp)) {
				FlurryBinding.logEvent("Credits Ended", false);
				rr.input.ResetCharge();
				rr.isPaused = false;
				rr.isInMenu = true;
				rr.LoadEmptyLevel("menu_scene");
				rr.ResetVars();
				rr.charComp.missionManager.SetCreditsPlayed();
			}
		}
		return true;
	}
}

#pragma warning restore 219
