/*
 * Each test starts a Game with prefs seeded as "i key value" strings, plays a script of waits,
 * taps and looks, splits the output into looks on "--\n" and checks screen texts and saved prefs.
 * Scripts are built from the constants in order: Run reaches a run, Die ends it, then GiveUp or
 * PromptNo answer what follows. Tests seeding shouldShowOrbRewardScreen as 0 tap the continue
 * screen straight away, while the others first close the free-orbs tutorial with okButton.
 */
using System.Text.RegularExpressions;
using Xunit;

// Death (the player flies into the level's obstacles), the free orbs, the continue screen, giving up and the game-over screen.
public class DeathTests
{
	internal const string Run = "wait 30; tap PlayButton; wait 3; tap goButton; wait 3; tap continueButton; wait 2; tap continueButton; wait 2; tap continueButton; wait 2; tap continueButton; wait 2; ";
	/// <summary>
	/// Thirty seconds without input; every test that uses this expects the run already over and a
	/// death screen up.
	/// </summary>
	internal const string Die = "wait 30; ";
	/// <summary>
	/// Used only by tests seeding shouldShowOrbRewardScreen as 0, so noButton is tapped on the
	/// continue screen itself rather than behind the free-orbs tutorial.
	/// </summary>
	const string GiveUp = "tap noButton; wait 4; tap TapToContinue/continueButton; wait 1; ";
	// The GET ORBS? prompt's NO, pressed with the finger inside the HUD's quit-box rects (native 720x480 on the 960x640 screen).
	const string PromptNo = "hold 440 261; release; wait 1; ";

	[Fact]
	public void FirstDeathGivesFiftyOrbsThenOffersAContinue()
	{
		using Game game = new Game("i PlayerID 2");
		string[] looks = game.Play(Run + Die + "look; tap okButton; wait 1; look").Split("--\n");
		Assert.Contains("UI Root (3D)/Camera/Tutorial_FreeOrbs/okButton", looks[0]);
		Assert.DoesNotContain("HUD/", looks[0]);
		Assert.DoesNotContain("Tutorial_FreeOrbs", looks[1]);
		// The trailing newline keeps a longer number such as Cost: 10 from matching.
		Assert.Contains("ContinueScreen/orbCostLabel: Cost: 1\n", looks[1]);
		Assert.Contains("ContinueScreen/totalOrbCount: " + game.Saved("powerOrbs") + "\n", looks[1]);
		// The texts of the third ContinueSyntax screen: PlayerID 2 % 3.
		Assert.Contains("ContinueScreen/continueLabel: Don't let it end like this. Keep going?", looks[1]);
		Assert.Contains("ContinueScreen/continueButtonLabel: Keep going", looks[1]);
		Assert.Contains("ContinueScreen/quitButtonLabel: End run", looks[1]);
		// After the tutorial the flag is saved as 0, and the balance holds at least the fifty free
		// orbs plus any picked up.
		Assert.Equal("0", game.Saved("shouldShowOrbRewardScreen"));
		Assert.True(int.Parse(game.Saved("powerOrbs")) >= 50);
	}

	[Fact]
	public void EachContinueCostsMoreOrbs()
	{
		using Game game = new Game();
		string[] looks = game.Play(Run + Die + "tap okButton; wait 1; tap continueButton; look; wait 15; look; tap continueButton; look; wait 15; look").Split("--\n");
		// Fifty free orbs less the first continue's cost of 1.
		Assert.Contains("HUD/hudOrbCount: 49\n", looks[0]);
		Assert.DoesNotContain("ContinueScreen", looks[0]);
		// minOrbCost 1 + floor(2.5 * continues²): 1, 3, 11; the orbs picked up on the way count too.
		Assert.Contains("ContinueScreen/orbCostLabel: Cost: 3\n", looks[1]);
		// The balance is read off the screen because the orbs collected since the first continue
		// vary; the HUD must then show it less the cost of 3.
		int orbs = int.Parse(Regex.Match(looks[1], "ContinueScreen/totalOrbCount: (\\d+)\n").Groups[1].Value);
		Assert.Contains("HUD/hudOrbCount: " + (orbs - 3) + "\n", looks[2]);
		Assert.Contains("ContinueScreen/orbCostLabel: Cost: 11\n", looks[3]);
	}

	[Fact]
	public void TooFewOrbsAsksToGetOrbsAndNoReturnsToTheContinueScreen()
	{
		using Game game = new Game("i shouldShowOrbRewardScreen 0");
		string[] looks = game.Play(Run + Die + "tap continueButton; wait 1; look; " + PromptNo + "look").Split("--\n");
		Assert.Contains("gui box: GET ORBS?", looks[0]);
		Assert.DoesNotContain("ContinueScreen", looks[0]);
		Assert.DoesNotContain("GET ORBS?", looks[1]);
		Assert.Contains("ContinueScreen/orbCostLabel: Cost: 1\n", looks[1]);
		Assert.Contains("ContinueScreen/totalOrbCount: 0\n", looks[1]);
	}

	[Fact]
	public void GivingUpDestroysTheEarthAndShowsTheRunsStats()
	{
		using Game game = new Game();
		string[] looks = game.Play(Run + Die + "tap okButton; wait 1; tap noButton; wait 4; look; tap TapToContinue/continueButton; wait 1; look").Split("--\n");
		Assert.Contains("TapToContinue/continueButton", looks[0]);
		Assert.DoesNotContain("ContinueScreen", looks[0]);
		// The score shown on the game-over screen; the personal-best line must repeat it because
		// no earlier high score was seeded, and LocalHighScore must save it.
		string score = Regex.Match(looks[1], "GameOverScreen/currentScore: (\\d+)\n").Groups[1].Value;
		Assert.NotEqual("", score);
		Assert.Contains("GameOverScreen/personalBestScore: 个人最佳: " + score + " 分\n", looks[1]);
		Assert.Matches("GameOverScreen/meterCount: \\d+m\n", looks[1]);
		Assert.Contains("GameOverScreen/coinCount: 0\n", looks[1]);
		Assert.Contains("GameOverScreen/orbCount: 0\n", looks[1]);
		Assert.Contains("GameOverScreen/destroyedCount: 0 个宇宙装导器\n", looks[1]);
		Assert.Matches("GameOverScreen/commanderDialogueLabel: .+\n", looks[1]);
		Assert.DoesNotContain("TapToContinue", looks[1]);
		// the first give-up's reward (diyicwan)
		Assert.Equal("1000", game.Saved("coins"));
		Assert.Equal(score, game.Saved("LocalHighScore"));
	}

	[Fact]
	public void GameOverRestartReloadsTheLevelToTheReadyScreen()
	{
		using Game game = new Game("i shouldShowOrbRewardScreen 0");
		// Five seconds let the reload finish before the look.
		string screen = game.Play(Run + Die + GiveUp + "tap restartButton; wait 5; look");
		Assert.StartsWith("level: level01", screen);
		Assert.Contains("ReadyScreen/goButton", screen);
		Assert.DoesNotContain("GameOverScreen", screen);
	}

	[Fact]
	public void GameOverMainMenuReturnsToTheMenu()
	{
		using Game game = new Game("i shouldShowOrbRewardScreen 0");
		string screen = game.Play(Run + Die + GiveUp + "tap mainMenuButton; wait 5; look");
		Assert.StartsWith("level: menu_scene", screen);
		Assert.Contains("MainMenu/PlayButton", screen);
		Assert.Equal("0", game.Saved("diyicwan"));
		Assert.Equal("0", game.Saved("zhiyin"));
	}

	[Fact]
	public void GameOverUpgradesOpensTheHeroList()
	{
		using Game game = new Game("i shouldShowOrbRewardScreen 0");
		string screen = game.Play(Run + Die + GiveUp + "tap upgradesButton; wait 1; look");
		Assert.Contains("HeroList/joinButton", screen);
		Assert.DoesNotContain("GameOverScreen", screen);
	}

	[Fact]
	public void AfterTheFirstGameGivingUpOffersAGiftPackAnsweredUnpaid()
	{
		using Game game = new Game("i shouldShowOrbRewardScreen 0;i diyicwan 0");
		// Tapping both screens' upgradesButton presses whichever pack was drawn.
		string[] looks = game.Play(Run + Die + "tap noButton; wait 1; look; tap YoulinScreen/upgradesButton; tap JunlinScreen/upgradesButton; wait 1; look").Split("--\n");
		// one of the two packs, drawn at random
		Assert.Matches("(Youlin|Junlin)Screen/upgradesButton", looks[0]);
		Assert.DoesNotContain("TapToContinue", looks[0]);
		// The purchase goes out as a logged pay call and no payment comes back, so neither costume
		// stage is unlocked and the TapToContinue screen follows.
		Assert.Matches(@"java currentActivity\.pay\((Specter|Newbie)", looks[1]);
		Assert.DoesNotMatch("Camera/(Youlin|Junlin)Screen", looks[1]);
		Assert.Contains("TapToContinue/continueButton", looks[1]);
		Assert.Equal("0", game.Saved("Alt_Costume_Six Stage"));
		Assert.Equal("0", game.Saved("Alt_Costume_Four Stage"));
	}
}
