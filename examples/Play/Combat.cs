// The start: what look shows of the run that has no label: the HUD's health and armor bars, the armed weapon, the robot boss, the cosmic fuse, the letterbox, the stage's building slices, the shop's suit model.
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
	/// <summary>
	/// Builds one "run:" line from whatever of the run exists in the scene. Each check adds a part
	/// only when its objects are found, so the line lists just the pieces present.
	/// </summary>
	public static void LookCombat()
	{
		List<string> parts = new List<string>();
		// The HUD bars and the recharge check depend on an InteractiveHUD being found. Without
		// one, none of them are reported, even if recharge objects exist.
		InteractiveHUD hud = (InteractiveHUD)Object.FindObjectOfType(typeof(InteractiveHUD));
		if (hud)
		{
			Bar(parts, "health", hud.hudHealthBar, hud.hudHealthBarFill);
			Bar(parts, "gaia", hud.hudGaiaHealthBar, hud.hudGaiaFill);
			Bar(parts, "armor", hud.hudArmorBar, hud.hudArmorBarFill);
			Bar(parts, "colossus", hud.hudColossusArmorBar, hud.hudColossusFill);
			// Any RechargeHealthBlock or RechargeHealthCenter anywhere in the scene is enough;
			// nothing ties it to the bars above.
			if (Object.FindObjectOfType(typeof(RechargeHealthBlock)) || Object.FindObjectOfType(typeof(RechargeHealthCenter)))
				parts.Add("health recharging");
		}
		Railrider rr = Railrider.Instance;
		RailriderCharacter ch = rr ? rr.charComp : null;
		// Both checks are needed: an inactive weapon is not reported even when one is equipped.
		if (ch && ch.currentWeapon != null && ch.currentWeapon.isActive)
			parts.Add("weapon " + ch.currentWeapon.GetWeaponType() + " targets " + ch.currentWeapon.roTargets.Count);
		int fired = 0;
		foreach (Projectile p in Object.FindObjectsOfType(typeof(Projectile)))
			fired += p.wasFired && p.weapon == null ? 1 : 0;
		if (fired > 0)
			parts.Add("enemy fire " + fired);
		if (ch && ch.stunned)
			parts.Add("stunned");
		if (rr && rr.cycleStats != null && rr.cycleStats.enemiesShot > 0)
			parts.Add("shot " + rr.cycleStats.enemiesShot);
		foreach (Enemy_RobotBoss boss in Object.FindObjectsOfType(typeof(Enemy_RobotBoss)))
		{
			// Every RailriderObject in the scene is scanned again for each boss. The else-if chain
			// puts an object in at most one bucket, with the first match winning. A claw counts
			// only while its collider is enabled, so a claw whose collider was switched off after
			// a hit is left out. Only targets are tied to this particular boss; for drops, the
			// last Health or Armor object found sets the text.
			int claws = 0, lasers = 0, targets = 0, thrown = 0;
			string drop = "";
			foreach (RailriderObject o in Object.FindObjectsOfType(typeof(RailriderObject)))
			{
				if (o.obstacleType == ObstacleType.BossArm)
					claws += o.collider.enabled ? 1 : 0;
				else if (o.obstacleType == ObstacleType.BossLaser)
					lasers++;
				else if (o.observerTransformer == boss.transform)
					targets++;
				else if (o.fromBoss && o.objectType == ObjectType.FloatObstacle)
					thrown++;
				else if (o.objectType == ObjectType.Health || o.objectType == ObjectType.Armor)
					drop = ", drop " + o.objectType;
			}
			parts.Add("boss " + boss.currentState + " (claws " + claws + ", laser " + lasers + ", targets " + targets + ", thrown " + thrown + drop + ")");
		}
		if (ch && ch.cosmicFuse && (ch.cosmicFuse.currentState == CosmicFuseState.Carry || ch.cosmicFuse.currentState == CosmicFuseState.Toss))
			parts.Add("cosmic fuse " + ch.cosmicFuse.currentState);
		if (rr && rr.hudComp && rr.hudComp.letterboxHelper && rr.hudComp.letterboxHelper.currentState == HUDLetterboxState.On)
			parts.Add("letterbox");
		FallingGuide_Circle fg = rr ? rr.fallingGuide as FallingGuide_Circle : null;
		// The pattern test both checks that the active stage is a Stage_Prefab and binds it, so
		// the slice report is skipped for any other stage type.
		if (fg && fg.activeStage is Stage_Prefab sp && sp._instances != null)
		{
			List<string> at = new List<string>();
			foreach (GameObject b in sp._instances)
				at.Add(Mathf.RoundToInt((b.transform.position - fg.tracker.transform.position).magnitude).ToString());
			parts.Add("stage " + sp.stageName + " slices " + string.Join(" ", at) + " m");
		}
		if (rr && rr.isInShop && rr.inGameShop && rr.inGameShop.shopModel)
			parts.Add("shop model " + rr.inGameShop.shopModel.renderer.material.name);
		// Prints nothing at all when no part was collected.
		if (parts.Count > 0)
			System.Console.WriteLine("run: " + string.Join(", ", parts));
	}

	/// <summary>
	/// Adds "name n", where n is the number of fills that exist and are active. The bar is skipped
	/// when the bar object is missing or inactive, or when there is no fill array. For example, 3
	/// of 5 fills active gives "health 3".
	/// </summary>
	static void Bar(List<string> parts, string name, GameObject bar, GameObject[] fills)
	{
		if (!bar || !bar.active || fills == null)
			return;
		int n = 0;
		foreach (GameObject f in fills)
		{
			if (f && f.active)
				n++;
		}
		parts.Add(name + " " + n);
	}
}
