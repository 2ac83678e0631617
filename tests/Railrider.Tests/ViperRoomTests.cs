using Xunit;

public class ViperRoomTests
{
	const string Button = "Settings/viperRoomButton/Label";
	const string Room = "ViperRoom/backButton";

	// The state a run of 5+ cycles leaves (TryTimeForViperRoom): the unlock time, here second 1 of the session.
	static Game Unlocked()
	{
		// The f entry saves a float preference; 1 puts the unlock at second 1 of the session.
		return new Game("f timeForViperRoom 1");
	}

	// The button shows 5 s after settings open; a tap opens the room; Back before 5 s is ignored.
	[Fact]
	public void ViperRoomOpensFromSettingsAndClosesAfterFiveSeconds()
	{
		using Game game = Unlocked();
		// At 1 s the button is hidden and the tap does nothing; at 5 s it shows and a tap opens
		// the room. Back 1 s after opening is ignored, and works 5 s later.
		string[] screens = game.Play("wait 40; tap settingsButton; wait 1; look; tap viperRoomButton; wait 4; look; tap viperRoomButton; look; "
			+ "tap backButton; wait 1; look; wait 5; tap backButton; wait 1; look").Split("--\n");
		Assert.DoesNotContain(Button, screens[0]);
		Assert.Contains(Button, screens[1]);
		Assert.Contains(Room, screens[2]);
		Assert.DoesNotContain("Camera/Settings/", screens[2]);
		Assert.Contains(Room, screens[3]);
		Assert.Contains("Settings/backButton", screens[4]);
		Assert.DoesNotContain(Room, screens[4]);
		Assert.DoesNotContain(Button, screens[4]);
		Assert.Equal("1", game.Saved("viperRoomOpenCount"));
		Assert.Equal("1", game.Saved("viperRoomCloseCount"));
		Assert.Null(game.Saved("timeForViperRoom"));
	}

	// Ten seconds after settings open the button hides and the unlock is spent.
	[Fact]
	public void ViperRoomButtonHidesAfterTenSeconds()
	{
		using Game game = Unlocked();
		string screen = game.Play("wait 40; tap settingsButton; wait 11; tap viperRoomButton; look");
		Assert.DoesNotContain(Button, screen);
		Assert.DoesNotContain(Room, screen);
		Assert.Null(game.Saved("viperRoomOpenCount"));
	}

	[Fact]
	public void ViperRoomUnlockExpiresAfter300Seconds()
	{
		using Game game = Unlocked();
		// Settings opens 305 s after the unlock at second 1, past the 300 s limit, so the button
		// never shows and the saved time is dropped.
		string screen = game.Play("wait 305; tap settingsButton; wait 6; look");
		Assert.DoesNotContain(Button, screen);
		Assert.Null(game.Saved("timeForViperRoom"));
	}

	// Five laps of the planet in one run (flown with the game's desktop cheat, the middle button), then quitting the run, unlock the room.
	[Fact]
	public void FiveLapsInOneRunUnlockTheViperRoom()
	{
		using Game game = new Game("i bFirstHowToPlay 1");
		// "hold 480 320 2" presses the middle button at screen centre. The 250 s wait flies the
		// five laps before Escape quits the run.
		string screen = game.Play("wait 40; tap PlayButton; wait 5; tap goButton; hold 480 320; hold 480 320 2; wait 250; key Escape; tap quitButton; key Return; wait 5; tap settingsButton; wait 6; look");
		Assert.Contains(Button, screen);
		Assert.Equal("1", game.Saved("viperRoomUnlockCount"));
	}
}
