/*
 * Exercises the Twitter, Facebook and Game Center buttons and the startup interstitial counter
 * through scripted play. The checks read the printed alerts and composer text and the saved
 * values.
 */
using Xunit;

// Twitter and Facebook from the settings and the game-over screen (each of their buttons acts on its press), and the ads at start.
public class SocialTests
{
	const string Menu = "wait 40; ";
	const string Settings = "tap settingsButton; wait 2; ";
	// The first run from the menu, through the how-to-play pages and the first death (with its free-orbs tutorial), to the game-over screen.
	const string FirstRun = "tap PlayButton; wait 5; tap goButton; wait 3; tap continueButton; wait 2; tap continueButton; wait 2; tap continueButton; wait 2; tap continueButton; wait 40; tap okButton; wait 2; "
		+ "tap noButton; wait 5; tap TapToContinue/continueButton; wait 3; ";
	const string RequiresRestart = "alert: Requires Restart | You'll be asked to connect with Facebook next time you start Verticus. | [OK]";

	[Fact]
	public void TwitterLoginInSettingsThenAPostFromGameOver()
	{
		using Game game = new Game();
		// The login in settings is what lets the game-over tap open the composer; the regex
		// accepts any comma-grouped score and distance. The Facebook tap afterwards shows the same
		// restart alert as settings does.
		string[] screens = game.Play(Menu + Settings + "tap twitterButton; wait 1; tap backButton; wait 2; " + FirstRun + "tap twitterButton; wait 1; look; tap facebookButton; look").Split("--\n");
		Assert.Matches("twitter composer @GarvivioMobile I scored [\\d,]+ points & went [\\d,]+ meters saving Earth", screens[0]);
		Assert.DoesNotContain("activity:", screens[0]);
		Assert.Contains(RequiresRestart, screens[1]);
	}

	[Fact]
	public void TwitterPostWithoutLoginAsksForIt()
	{
		using Game game = new Game();
		// Without that login, the game-over tap shows only the log-in message and no composer.
		string screen = game.Play(Menu + FirstRun + "tap twitterButton; wait 1; look");
		Assert.Contains("activity: Requires Twitter Log in to post...", screen);
		Assert.DoesNotContain("twitter ", screen);
	}

	[Fact]
	public void SettingsFacebookReallowsTheConnectAlertAndGameCenterShowsTheLeaderboard()
	{
		using Game game = new Game();
		// "alert OK" dismisses the restart alert, so the second look shows none before the
		// leaderboard opens.
		string[] screens = game.Play(Menu + Settings + "tap fbButton; wait 1; look; alert OK; tap gcButton; wait 1; look").Split("--\n");
		Assert.Contains(RequiresRestart, screens[0]);
		Assert.DoesNotContain("alert:", screens[1]);
		Assert.Contains("gamecenter showLeaderboard AllTime", screens[1]);
		Assert.Equal("1", game.Saved("shouldAskToConnectWithFacebook"));
	}

	[Fact]
	public void TheInterstitialIsTriedFromTheSecondStartAndTheMenuGoesOn()
	{
		using Game game = new Game();
		game.Play("wait 40");
		Assert.Equal("1", game.Saved("Num_Chartboost_Startups"));
		// Each Play on the same Game is a new start that reads the saved count. The count is 1
		// after the first Play and 2 after this one, and the menu still comes up.
		string screen = game.Play("wait 1; tap TapToSkip; wait 6; look");
		Assert.Equal("2", game.Saved("Num_Chartboost_Startups"));
		Assert.Contains("MainMenu/PlayButton", screen);
	}
}
