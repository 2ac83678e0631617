/*
 * Each test seeds prefs through With, plays Run, often with Charge and Cheat, then takes a look
 * every step with Looks, and Runs reduces the output to one run line per look. First finds when
 * each state shows, and tests prove an order of events by starting each search at the index the
 * previous one found.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

// Obstacles, enemies and damage; weapons and missiles; the robot boss and the cosmic fuse: a run on level01, watched through look's run line.
public class FightTests
{
	// A returning player (intro and how-to-play seen) taps through to the run.
	const string Run = "wait 1; tap TapToSkip; wait 4; tap PlayButton; wait 5; tap goButton; ";
	// The finger held down charges the suit.
	const string Charge = "hold 480 320; ";
	// The middle mouse button: the game's desktop cheat, invincible and five times as fast.
	const string Cheat = "hold 480 320 2; ";

	// Saved ints "key=value" (the unlocks bought, the suit worn) before the game starts.
	static Game With(params string[] prefs)
	{
		// Each pair becomes "i key value" by replacing the equals sign, as "Health_Ability=1"
		// gives "i Health_Ability 1", with the three seen-it flags listed ahead of the test's own.
		return new Game(new[] { "bFirstHowToPlay=1", "hasWatchedCutscene=1", "bFirstWeaponTutorial=1" }.Concat(prefs).Select(p => "i " + p.Replace("=", " ")).ToArray());
	}

	static string Looks(int count, string step = "1")
	{
		// Looks(2) gives "wait 1; look; wait 1; look; "; step "0.25" samples four times a second.
		return string.Concat(Enumerable.Repeat("wait " + step + "; look; ", count));
	}

	// The run line of each look ("" when there is none), in order.
	static string[] Runs(string screen)
	{
		// Keeping an empty entry for a look without a run line keeps each index equal to its
		// look's position.
		return screen.Split("\n--\n").Select(l => l.Split('\n').FirstOrDefault(s => s.StartsWith("run: ")) ?? "").ToArray();
	}

	// The first look from index from on whose run line holds part, or -1.
	static int First(string[] runs, string part, int from = 0)
	{
		int i = Array.FindIndex(runs, Math.Max(from, 0), r => r.Contains(part));
		// Math.Max keeps FindIndex from throwing on a negative start, and a negative from returns
		// -1, so once one search in a chain misses, every search started from it misses too:
		// First(runs, x, -1) is -1.
		return from < 0 ? -1 : i;
	}

	[Fact]
	public void ArmorTakesTheHitsAndTheRunGoesOnUntilNothingIsLeft()
	{
		using Game game = With("Health_Ability=1", "Armor_Ability Stage=2");
		string[] runs = Runs(game.Play(Run + Charge + Looks(20)));
		int armorHit = First(runs, "run: health 1, armor 1");
		Assert.True(armorHit > 0);
		// Armor must fall to 0 within the four looks after the first armor hit.
		Assert.Contains("run: health 1, armor 0", runs[armorHit + 1] + runs[armorHit + 2] + runs[armorHit + 3] + runs[armorHit + 4]);
		Assert.DoesNotContain("health", runs.Last());
		Assert.True(int.Parse(game.Saved("LocalHighScore")) > 0);
		Assert.True(float.Parse(game.Saved("LocalHighDistance"), System.Globalization.CultureInfo.InvariantCulture) > 100f);
		Assert.Equal("0", game.Saved("firstTimePlayed"));
	}

	[Theory]
	[InlineData(7, "Alt_Costume_Seven", "health 1, colossus 1")]
	[InlineData(2, "Alt_Costume_Two", "gaia 1, armor 1")]
	public void TheSuitsCapacityGoesBeforeArmorAndArmorBeforeHealth(int suit, string unlock, string suitHit)
	{
		using Game game = With("Health_Ability=1", "Armor_Ability Stage=1", "materialIndex=" + suit, unlock + " Stage=2");
		string[] runs = Runs(game.Play(Run + Charge + Looks(25)));
		// Each search starts where the previous one matched, so the suit's capacity line must come
		// first, then health 1 with armor 1 still whole, then armor 0, then health 0.
		int suitUsed = First(runs, suitHit), armorLeft = First(runs, "run: health 1, armor 1", suitUsed);
		int armorUsed = First(runs, "run: health 1, armor 0", armorLeft);
		Assert.True(suitUsed >= 0 && armorLeft > suitUsed && armorUsed > armorLeft);
		Assert.True(First(runs, "run: health 0", armorUsed) > armorUsed);
	}

	[Fact]
	public void AnUnchargedSuitDiesAtTheFirstHitWhateverArmorItHas()
	{
		using Game game = With("Health_Ability=1", "Armor_Ability Stage=5");
		// No Charge here: armor 5 shows and never reads 3, yet the run still ends.
		string screen = game.Play(Run + Looks(15));
		Assert.Contains("run: health 1, armor 5", screen);
		Assert.DoesNotContain("armor 3", screen);
		Assert.DoesNotContain("health", Runs(screen).Last());
		Assert.NotNull(game.Saved("LocalHighScore"));
	}

	[Fact]
	public void LostHealthRechargesOnTheHud()
	{
		using Game game = With("Health_Ability=1", "Health_BarRegen=1", "Health_Bar Stage=1");
		string screen = game.Play(Run + Charge + Looks(12));
		Assert.Contains("run: health 2, armor 0", screen);
		Assert.Contains("run: health 1, armor 0, health recharging", screen);
	}

	[Fact]
	public void EmpStunsThePlayerAndGatorBotsFire()
	{
		using Game game = With("Health_Ability=1", "Armor_Ability Stage=5");
		string screen = game.Play(Run + Charge + "move 480 220; " + Looks(25));
		Assert.Contains("stunned", screen);
		Assert.Contains("HUD/hudMissionObjectiveLabel: ERROR ---EMP DETECTED---", screen);
		Assert.Contains("enemy fire", screen);
	}

	[Fact]
	public void TheWeaponButtonArmsMissilesThatShootWhatLiesAhead()
	{
		using Game game = With("Shoot_Missile=1", "Health_Ability=1", "Armor_Ability Stage=5");
		// Five seconds of holding charge the suit before the weapon button is tapped.
		string screen = game.Play(Run + Charge + "wait 5; tap hudWeaponButton; " + Looks(12));
		Assert.Contains("HUD/hudMaxMultiplier: Missiles Activated", screen);
		Assert.Contains("weapon Missile", screen);
		Assert.Matches("shot [1-9]", screen);
	}

	[Fact]
	public void TheWeaponButtonWaitsForTheChargedSuit()
	{
		using Game game = With("Shoot_Missile=1");
		// Without Charge the tap arms nothing, though the button is on the HUD.
		string screen = game.Play(Run + "wait 1; tap hudWeaponButton; wait 1; look");
		Assert.Contains("HUD/hudRightSide/hudWeaponButton/Label", screen);
		Assert.DoesNotContain("weapon Missile", screen);
		Assert.DoesNotContain("Missiles Activated", screen);
	}

	[Fact]
	public void TheMissileTutorialPausesTheFirstRunUntilContinue()
	{
		using Game game = With("Shoot_Missile=1");
		// Appended after With's line setting it to 1; prefs load line by line with later lines
		// overwriting earlier ones, so the 0 wins and the tutorial runs.
		File.AppendAllText(game.Prefs, "i\tbFirstWeaponTutorial\t0\n");
		string[] looks = game.Play(Run + "wait 1; look; wait 2; look; tap MissileTutorial/continueButton; wait 2; look").Split("--");
		Assert.Contains("MissileTutorial/continueButton/Label", looks[0]);
		Assert.Contains("HUD/hudMeterCount: 0", looks[1]);
		Assert.DoesNotContain("MissileTutorial", looks[2]);
		Assert.DoesNotContain("HUD/hudMeterCount: 0", looks[2]);
		Assert.Equal("1", game.Saved("bFirstWeaponTutorial"));
	}

	[Fact]
	public void TheBossFightsAtTheCoreAndDiesLeavingTheCosmicFuse()
	{
		using Game game = With("Kill_Boss_X_Times1Assigned=1");
		// Cheat speeds the run toward the boss; the 25 looks start after a further 25 seconds.
		string screen = game.Play(Run + Charge + Cheat + "wait 25; " + Looks(25));
		string[] runs = Runs(screen);
		int intro = First(runs, "boss Intro"), death = First(runs, "boss Death");
		Assert.True(intro >= 0 && death > intro);
		// the first fight opens with the claws
		Assert.Contains("boss Arm", runs.Skip(intro).First(r => r.Contains("boss ") && !r.Contains("boss Intro")));
		Assert.True(First(runs, "cosmic fuse Carry") >= death);
		int letterbox = First(runs, "letterbox");
		Assert.True(letterbox > death);
		// The letterbox must also go away again in a later look.
		Assert.True(Array.FindIndex(runs, letterbox, r => !r.Contains("letterbox")) > letterbox);
		Assert.Contains("HUD/hudMissionObjectiveLabel: Defeat the boss", screen);
		Assert.Equal("1", game.Saved("Kill_Boss_X_Times1"));
	}

	[Theory]
	[InlineData("Health", "Health_Ability=1")]
	[InlineData("Armor", "Health_Ability=1", "Health_BarRegen=1", "Armor_Ability Stage=1")]
	public void TheDyingBossDropsWhatThePlayerLacks(string drop, params string[] unlocks)
	{
		using Game game = With(unlocks);
		// 120 looks at 0.25 s sample thirty seconds after the wait.
		string[] runs = Runs(game.Play(Run + Charge + Cheat + "wait 25; " + Looks(120, "0.25")));
		int death = First(runs, "boss Death");
		Assert.True(death > 0);
		Assert.True(First(runs, "drop " + drop, death) > 0);
		// Searched from the start, so the other drop may not appear at any point.
		Assert.Equal(-1, First(runs, "drop " + (drop == "Health" ? "Armor" : "Health")));
	}
}
