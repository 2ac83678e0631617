using System.Linq;
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// The ready screen, the run, its HUD, spawning and pickups, the coin bonus bar and the stage audio (jobs J4-J8, J17, J30).
public class RunTests
{
	// Menu, ready screen, Go, the four how-to-play pages of the first run; the finger then goes down at the screen's middle.
	const string Start = "wait 40; tap PlayButton; wait 5; tap goButton; wait 1.5; tap continueButton; wait 1.5; tap continueButton; wait 1.5; tap continueButton; wait 1.5; tap continueButton; hold 400 300";

	// The finger circles round the stick's origin, sweeping the tube where the pickups spawn.
	static string Circle(int steps)
	{
		// The finger circles with a radius of 60 points round (400, 300), where Start puts it
		// down. At 0.5 rad a step, a lap takes about 12.6 steps, so 60 steps take 12 s, about 4.8
		// laps.
		StringBuilder s = new StringBuilder();
		for (int i = 0; i < steps; i++)
			s.Append("; move " + (int)(400 + 60 * Math.Cos(i * 0.5)) + " " + (int)(300 + 60 * Math.Sin(i * 0.5)) + "; wait 0.2");
		return s.ToString();
	}

	// A returning player with health and armor, who survives a few hits.
	static readonly string[] Durable = { "i\tHealth_Ability\t1", "i\tHealth_Bar Stage\t4", "i\tArmor_Ability Stage\t5" };

	// The game's clock: seconds since 0001-01-01.
	static long Now => DateTime.UtcNow.Ticks / 10000000;

	/// <summary>
	/// Uses the label's last occurrence, so the latest value in the screen counts. The test fails
	/// when the label is absent.
	/// </summary>
	static int Number(string screen, string label)
	{
		MatchCollection m = Regex.Matches(screen, Regex.Escape(label) + ": ([0-9,]+)");
		Assert.NotEmpty(m);
		return int.Parse(m[m.Count - 1].Groups[1].Value.Replace(",", ""));
	}

	[Fact]
	public void ReadyScreenShowsTheSuitAndGoStartsTheRun()
	{
		using Game game = new Game();
		// The run count is saved as soon as Go starts the run.
		string screen = game.Play("wait 40; tap PlayButton; wait 5; look; tap goButton; wait 1; look");
		Assert.Contains("ReadyScreen/readyTitleLabel: READY", screen);
		Assert.Contains("SuitSelectionUI/suitTitleLabel: Verticus", screen);
		Assert.Contains("SuitSelectionUI/abilityDescriptionLabel: The standard suit", screen);
		Assert.Contains("HowToPlay/pageLabel: 1 / 4", screen);
		Assert.Equal("1", game.Saved("runCount"));
	}

	[Fact]
	public void SuitArrowsStepThroughTheOwnedSuitsOnly()
	{
		using Game game = new Game("i\tAlt_Costume Stage\t1", "i\tAlt_Costume_Four Stage\t1");
		// Only the two seeded suits and Verticus are owned. Next goes Phoenix, Icarus, then wraps
		// to Verticus, and Previous goes back to Icarus for the run.
		string screen = game.Play("wait 40; tap PlayButton; wait 5; tap NextSuitButton; look; tap NextSuitButton; look; tap NextSuitButton; look; tap PreviousSuitButton; look; tap goButton; wait 1");
		string[] looks = screen.Split("--");
		Assert.Contains("suitTitleLabel: Phoenix", looks[0]);
		Assert.Contains("suitTitleLabel: Icarus", looks[1]);
		Assert.Contains("suitTitleLabel: Verticus", looks[2]);
		Assert.Contains("abilityDescriptionLabel: Speed x1.02, agility x1.05", looks[3]);
		Assert.Equal("4", game.Saved("materialIndex"));
	}

	[Fact]
	public void ReadyScreenBackReturnsToTheMenu()
	{
		using Game game = new Game();
		string screen = game.Play("wait 40; tap PlayButton; wait 5; tap quitButton; wait 5; look");
		Assert.Contains("level: menu_scene", screen);
		Assert.Contains("MainMenu/PlayButton", screen);
	}

	[Fact]
	public void SteeringTheRunChargesTheSuitAndDistanceAndScoreGrow()
	{
		using Game game = new Game();
		// Steering left and then right, a second each, between the two looks.
		string screen = game.Play(Start + "; wait 1; look; move 300 300; wait 1; move 500 300; wait 1; look");
		string[] looks = screen.Split("--");
		Assert.Contains("HUD/hudBeginSuitIcon/SuitIcon(Clone)/Label: Verticus", looks[0]);
		int meters = Number(looks[0], "HUD/hudMeterCount");
		Assert.True(meters > 0);
		// More than 30 m flown in the two seconds between looks.
		Assert.True(Number(looks[1], "HUD/hudMeterCount") > meters + 30);
		Assert.True(Number(looks[1], "HUD/hudPointCount") > Number(looks[0], "HUD/hudPointCount"));
		// the stage's first building slice, nearest at the start, is passed and streamed ahead of the others
		int[] before = Slices(looks[0]), after = Slices(looks[1]);
		// The first slice starts out nearest. Once passed, it is placed ahead of the third.
		Assert.True(before[0] < before[2] && after[0] > after[2]);
	}

	static int[] Slices(string look)
	{
		// The look line holds the stage's three slice distances in metres.
		Match m = Regex.Match(look, "stage Clouds slices (\\d+) (\\d+) (\\d+) m");
		Assert.True(m.Success);
		return new[] { int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value) };
	}

	[Fact]
	public void CoinsPickedUpOnTheWayAreCountedAndSaved()
	{
		using Game game = new Game(Durable);
		// Escape pauses before the look, and the saved coin total matches the HUD.
		string screen = game.Play(Start + Circle(60) + "; key Escape; look");
		int coins = Number(screen, "HUD/hudCoinCount");
		Assert.True(coins > 0);
		Assert.Equal(coins.ToString(), game.Saved("coins"));
	}

	[Fact]
	public void NearMissesAndBoostsRaiseTheMultiplierAndAHitResetsIt()
	{
		using Game game = new Game(Durable);
		StringBuilder commands = new StringBuilder(Start);
		// 40 looks half a second apart cover 20 s of the run.
		for (int i = 0; i < 40; i++)
			commands.Append("; wait 0.5; look");
		string[] looks = game.Play(commands.ToString()).Split("--");
		Assert.DoesNotContain("HUD/hudMultiplier", looks[0]);
		int raised = Array.FindIndex(looks, l => l.Contains("HUD/hudMultiplier: "));
		Assert.True(raised > 0);
		// A later look still showing the HUD but no multiplier means a hit reset it.
		Assert.True(Array.FindIndex(looks, raised, l => l.Contains("HUD/hudMeterCount") && !l.Contains("HUD/hudMultiplier")) > raised);
	}

	[Fact]
	public void TheBonusBarDoublesCoinsAndEachPickupDrainsIt()
	{
		string commands = Start + Circle(60) + "; look";
		using Game empty = new Game(Durable);
		// An empty bar that does not refill: no regen, and last played now, so no time has passed
		// while closed. The other game keeps the default bar.
		File.AppendAllLines(empty.Prefs, new[] { "f\trecovery\t0", "f\trecoveryRegen\t0", "s\tlastTimePlayedInSeconds\t" + Now });
		string plain = empty.Play(commands);
		using Game full = new Game(Durable);
		string doubled = full.Play(commands);

		int coins = int.Parse(empty.Saved("coins"));
		Assert.True(coins > 0);
		// Both games run the same commands and pick up the same coins, so the full bar shows as
		// exactly twice the total.
		Assert.Equal(2 * coins, int.Parse(full.Saved("coins")));
		Assert.DoesNotContain("HUD/coinMultLabel: x2", plain);
		Assert.Contains("HUD/coinMultLabel: x2", doubled);
		// 5 off the bar for a coin, at most once a second: fewer drains than pickups.
		float drained = 100f - float.Parse(full.Saved("recovery"), System.Globalization.CultureInfo.InvariantCulture);
		// Each drain takes 5 off the bar, at most once a second, so there are fewer drains than
		// coins picked up.
		Assert.True(drained > 0f && drained % 5f == 0f && drained / 5f < coins);
		Assert.Equal("0", empty.Saved("recovery"));
	}

	[Fact]
	public void TheBonusBarRefillsWhileTheGameIsClosed()
	{
		using Game game = new Game("f\trecovery\t0", "f\trecoveryRegen\t0", "s\tlastTimePlayedInSeconds\t" + (Now - 3600));
		// An hour closed refills the empty bar to 100 at start and counts one refill.
		game.Play("wait 40");
		Assert.Equal("100", game.Saved("recovery"));
		Assert.Equal("1", game.Saved("recoveryBarCount"));
	}

	[Fact]
	public void StageMusicAndAmbienceFollowTheVolumeSettings()
	{
		using Game game = new Game("f\tmusicVolume\t40", "f\tsfxVolume\t50");
		string screen = game.Play("wait 40; tap PlayButton; wait 5; look");
		// Saved volumes are percentages: 40 plays at 0.40.
		Assert.Contains("music LevelMusic volume 0.40", screen);
		Assert.Contains("ambience CloudsWind volume 0.50", screen);

		using Game muted = new Game("i\tmusicMute\t1");
		screen = muted.Play("wait 40; tap PlayButton; wait 5; look");
		Assert.DoesNotContain("music LevelMusic", screen);
		// Muted music is not started at all. Without a saved sfx volume, the ambience plays at
		// full volume.
		Assert.Contains("ambience CloudsWind volume 1.00", screen);
	}

	// A new player dies at the first hit; the death scene has its own music until the run goes on.
	[Fact]
	public void TheDeathSceneSwapsTheMusicUntilTheRunGoesOn()
	{
		using Game game = new Game();
		// Holding still for 20 s runs into the first hit. The music swaps during the death and is
		// back after the continue.
		string[] looks = game.Play(Start + "; wait 20; release; look; tap okButton; wait 3; tap ContinueScreen/continueButton; wait 1; look").Split("--");
		Assert.Contains("music audioMusicController", looks[0]);
		Assert.Contains("music LevelMusic", looks[1]);
	}

	// A lap of the planet (about 9 km, flown with the game's own desktop cheat, the middle button: invincible and fast) saves the world once and raises the max multiplier.
	[Fact]
	public void ACompletedLapCountsACycle()
	{
		using Game game = new Game("i bFirstHowToPlay 1");
		// The second hold, with button 2, is the middle button that turns on the cheat. The lap
		// then takes up to 40 s plus 20 looks.
		string screen = game.Play("wait 40; tap PlayButton; wait 5; tap goButton; hold 480 320; hold 480 320 2; wait 40; " + string.Concat(Enumerable.Repeat("wait 1; look; ", 20)));
		// The label holds a backslash-n as printed, not a line break.
		Assert.Contains("HUD/hudMaxMultiplier: Max Multiplier\\nincreased to:\\nx10", screen);
		Assert.Equal("1", game.Saved("totalWorldSaves"));
		Assert.Equal("1", game.Saved("mostCyclesComplete"));
		Assert.Equal("10", game.Saved("maxMultiplier"));
	}
}
