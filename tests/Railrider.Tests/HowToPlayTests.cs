using Xunit;

public class HowToPlayTests
{
	/// <summary>
	/// Prefix of every how-to-play label in a look.
	/// </summary>
	const string Page = "UI Root (3D)/Camera/HowToPlay/";
	// Continue hides itself while the showcases tween (1 s) and comes back 0.25 s later.
	const string Pages = "tap continueButton; wait 2; tap continueButton; wait 2; tap continueButton; wait 2; tap continueButton; wait 2; look";

	// From the menu: the pages advance, finishing saves the flag and brings the menu back; the first run then starts without it.
	[Fact]
	public void HowToPlayFromTheMenuPagesThroughAndIsNotForcedAgain()
	{
		using Game game = new Game();
		// screens[0] is page 1, screens[1] is after one continue, screens[2] is back on the menu,
		// and screens[3] is the first run.
		string[] screens = game.Play("wait 40; tap howToPlayButton; wait 1; look; tap continueButton; wait 2; look; " + Pages + "; tap PlayButton; wait 5; tap goButton; wait 3; look").Split("--\n");
		Assert.Contains(Page + "pageLabel: 1 / 4", screens[0]);
		Assert.Contains(Page + "descriptionLabel: instructions 1", screens[0]);
		Assert.Contains(Page + "pageLabel: 2 / 4", screens[1]);
		Assert.Contains(Page + "descriptionLabel: instructions 2", screens[1]);
		Assert.Contains("MainMenu/PlayButton", screens[2]);
		Assert.DoesNotContain(Page, screens[2]);
		// The flag is saved as int 1 once the last page is passed.
		Assert.Equal("1", game.Saved("bFirstHowToPlay"));
		Assert.Contains("HUD/hudMeterCount", screens[3]);
		Assert.DoesNotContain(Page, screens[3]);
	}

	// The first run of level01 shows it before the run; finishing it resumes the HUD load.
	[Fact]
	public void FirstRunIsHeldForHowToPlayThenStarts()
	{
		using Game game = new Game();
		// Three seconds after Go, the how-to-play page is up and the HUD is held back until Pages
		// finishes it.
		string[] screens = game.Play("wait 40; tap PlayButton; wait 5; tap goButton; wait 3; look; " + Pages).Split("--\n");
		Assert.Contains(Page + "pageLabel: 1 / 4", screens[0]);
		Assert.DoesNotContain("HUD/hudMeterCount", screens[0]);
		Assert.Contains("HUD/hudMeterCount", screens[1]);
		Assert.DoesNotContain(Page, screens[1]);
		Assert.Equal("1", game.Saved("bFirstHowToPlay"));
	}
}
