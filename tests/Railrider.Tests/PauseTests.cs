using System.Text.RegularExpressions;
using Xunit;

// The pause panel (HUD pause button or Escape) and the OnGUI quit box, whose 是/否 are pressed with the finger
// inside the HUD's quit-box rects (native 720x480 on the 960x640 screen).
public class PauseTests
{
	/// <summary>
	/// Points inside the quit box's rects on the 960x640 screen, which is the native 720x480 scaled
	/// by 4/3. Yes is the lower button, no the upper.
	/// </summary>
	const string QuitYes = "hold 440 341; release; wait 3; ";
	const string QuitNo = "hold 440 261; release; wait 1; ";

	static string Meters(string look)
	{
		// An empty string when the look shows no meter count.
		return Regex.Match(look, "HUD/hudMeterCount: (\\d+)").Groups[1].Value;
	}

	[Fact]
	public void PauseListsTheMissionsTogglesSoundAndResumes()
	{
		using Game game = new Game("i Go_X_Meters1000Assigned 1");
		// looks[0] is paused, looks[1] has music off, looks[2] has music back on and sfx off,
		// looks[3] is after resume.
		string[] looks = game.Play(DeathTests.Run + "tap hudPauseButton; wait 1; look; wait 2; tap musicToggle; look; tap musicToggle; tap sfxToggle; look; "
			+ "tap resumeButton; wait 2; look").Split("--\n");
		Assert.Contains("Pause/missionDescription1: Fly 1,000 meters\n", looks[0]);
		Assert.Contains("Pause/missionReward1Group/missionReward1: 250\n", looks[0]);
		// The mission's progress matches the HUD's meter count while paused.
		Assert.Contains("Pause/missionProgress1: " + Meters(looks[0]) + "/1,000\n", looks[0]);
		Assert.Contains("Pause/musicToggle/Label: MUSIC ON\n", looks[0]);
		// The distance is the same across the three seconds of pause.
		Assert.Equal(Meters(looks[0]), Meters(looks[1]));
		Assert.Contains("Pause/musicToggle/Label: MUSIC OFF\n", looks[1]);
		Assert.Contains("Pause/musicToggle/Label: MUSIC ON\n", looks[2]);
		Assert.Contains("Pause/sfxToggle/Label: SFX OFF\n", looks[2]);
		Assert.DoesNotContain("Pause/", looks[3]);
		// After resume, the run moves on again.
		Assert.True(int.Parse(Meters(looks[3])) > int.Parse(Meters(looks[2])));
		// Music was toggled twice, so it ends unmuted.
		Assert.Equal("0", game.Saved("musicMute"));
		Assert.Equal("1", game.Saved("sfxMute"));
	}

	[Fact]
	public void QuitAsksFirstNoGoesBackAndYesReturnsToTheMenu()
	{
		using Game game = new Game();
		// Escape pauses just as the pause button does. Quit then puts up the OnGUI box instead of
		// the pause panel.
		string[] looks = game.Play(DeathTests.Run + "key Escape; tap quitButton; look; " + QuitNo + "look; tap quitButton; " + QuitYes + "look").Split("--\n");
		Assert.Contains("gui box: 退出\n", looks[0]);
		Assert.DoesNotContain("Pause/", looks[0]);
		Assert.DoesNotContain("退出", looks[1]);
		Assert.Contains("Pause/resumeButton", looks[1]);
		Assert.StartsWith("level: menu_scene", looks[2]);
		Assert.Contains("MainMenu/PlayButton", looks[2]);
		Assert.Equal("0", game.Saved("firstTimePlayed"));
	}

	// The pause button's handler is added again when a continue resets the HUD; death took the first one away.
	[Fact]
	public void AfterAContinueThePauseButtonPausesOnce()
	{
		using Game game = new Game();
		// Die, dismiss with ok, continue, then one tap on pause must bring up the pause panel.
		string screen = game.Play(DeathTests.Run + DeathTests.Die + "tap okButton; wait 1; tap continueButton; wait 1; tap hudPauseButton; wait 1; look");
		Assert.Contains("Pause/resumeButton", screen);
		Assert.DoesNotContain("ContinueScreen", screen);
	}
}
