/*
 * Checks the startup flow: the intro, the skip rule, the bounce from a level through startup, and
 * the loading screen. Also covers the background and foreground handling, and the saved progress
 * read on the next start. A second Play on the same Game counts as a new start of the saved game.
 */
using Xunit;

public class StartupTests
{
	// What the last look printed.
	static string Last(string screen)
	{
		// Every look's output begins with "level: ", so this keeps only the final look. If no look
		// was printed, LastIndexOf gives -1 and Substring throws.
		return screen.Substring(screen.LastIndexOf("level: "));
	}

	[Fact]
	public void IntroRunsThenTheMainMenuComesUp()
	{
		using Game game = new Game();
		string screen = game.Play("wait 5; look; wait 30; look");
		Assert.Contains("UI Root (2D)/Camera/Title", screen);
		Assert.Contains("music StartupMusic volume 0.85", screen);
		Assert.Contains("level: menu_scene", screen);
		Assert.Contains("MainMenu/PlayButton", screen);
		Assert.Equal("1", game.Saved("hasWatchedCutscene"));
	}

	[Fact]
	public void FirstIntroIgnoresATap()
	{
		using Game game = new Game();
		// Two seconds into a first start, the tap leaves the intro on load_startup.
		string screen = game.Play("wait 1; tap TapToSkip; wait 1; look");
		Assert.Contains("level: load_startup", screen);
		Assert.Contains("UI Root (2D)/Camera/Studio/Label: Studio", screen);
	}

	[Fact]
	public void ReturningPlayerTapsThroughTheIntro()
	{
		using Game game = new Game();
		game.Play("wait 30");
		// After the first Play has saved the watched intro, the same tap skips to the menu.
		string screen = game.Play("wait 1; tap TapToSkip; wait 4; look");
		Assert.Contains("level: menu_scene", screen);
		Assert.Contains("MainMenu/PlayButton", screen);
	}

	[Fact]
	public void StartingOnTheLevelBouncesThroughStartupAndBack()
	{
		using Game game = new Game();
		// Play's second argument is the starting level; a start on level01 first shows startup,
		// then ends back on level01.
		string screen = game.Play("wait 1; look; wait 30; look", "level01");
		Assert.Contains("level: startup", screen);
		Assert.StartsWith("level: level01", Last(screen));
		Assert.Contains("ReadyScreen/SuitSelectionUI/suitTitleLabel: Verticus", Last(screen));
	}

	[Fact]
	public void LoadingScreenCoversTheLevelLoad()
	{
		using Game game = new Game();
		// The look 0.3 s after the tap catches the loading label, and it is gone once the level is
		// up.
		string screen = game.Play("wait 30; look; tap PlayButton; wait 0.3; look; wait 3; look");
		string[] looks = screen.Split("--");
		Assert.DoesNotContain("LoadingScreen/Label: Loading", looks[0]);
		Assert.Contains("UI Root (3D)/Camera/LoadingScreen/Label: Loading", looks[1]);
		Assert.StartsWith("level: level01", Last(screen));
		Assert.DoesNotContain("Loading", Last(screen));
	}

	[Fact]
	public void BackgroundSchedulesTheBonusNotificationAndForegroundCancelsIt()
	{
		using Game game = new Game();
		string screen = game.Play("wait 30; background; look; foreground; look");
		string[] looks = screen.Split("--");
		// The notification is printed while in the background, and the foreground look no longer
		// shows it.
		Assert.Contains("notification: 5400 Your Coin Bonus Bar is full", looks[0]);
		Assert.DoesNotContain("notification:", looks[1]);
		Assert.NotNull(game.Saved("lastTimePlayedInSeconds"));
	}

	[Fact]
	public void BackgroundPausesAnActiveRun()
	{
		using Game game = new Game();
		string screen = game.Play("wait 30; tap PlayButton; wait 3; tap goButton; wait 3; tap continueButton; wait 2; tap continueButton; wait 2; tap continueButton; wait 2; tap continueButton; wait 2;"
			+ " look; background; foreground; wait 2; look");
		// The run is past the four how-to-play pages before backgrounding, so the resume button
		// appears only in the last look.
		Assert.DoesNotContain("Pause/resumeButton", screen.Split("--")[0]);
		Assert.Contains("UI Root (3D)/Camera/Pause/resumeButton", Last(screen));
	}

	[Fact]
	public void BackgroundOnTheReadyScreenDoesNotPause()
	{
		using Game game = new Game();
		string screen = game.Play("wait 30; tap PlayButton; wait 3; background; foreground; wait 1; look");
		Assert.Contains("ReadyScreen/goButton", Last(screen));
		Assert.DoesNotContain("Pause/resumeButton", Last(screen));
	}

	[Fact]
	public void QuitDropsTheViperRoomTimer()
	{
		using Game game = new Game("f timeForViperRoom 100000");
		// The seeded unlock time is no longer saved once this session ends.
		game.Play("wait 30");
		Assert.Null(game.Saved("timeForViperRoom"));
	}

	[Fact]
	public void ProgressIsReadBackOnTheNextStart()
	{
		using Game game = new Game();
		game.Play("wait 30; tap PlayButton; wait 3; tap goButton; wait 1");
		Assert.Equal("1", game.Saved("runCount"));
		game.Play("wait 1; tap TapToSkip; wait 5; tap PlayButton; wait 3; tap goButton; wait 1");
		Assert.Equal("2", game.Saved("runCount"));
	}
}
