/*
 * Sets the settings screen's controls by tapping and holding at screen points, then reads back the
 * labels and the values saved in prefs. The second test restarts on the same prefs file to check
 * that the values reload.
 */
using Xunit;

public class SettingsTests
{
	const string Settings = "UI Root (3D)/Camera/Settings/";

	// A slider moves to where the finger presses it (the slider spans the screen's 960 points).
	[Fact]
	public void SettingsSetVolumesMutesControlsAndNotifications()
	{
		using Game game = new Game();
		// A held finger's x picks the slider value out of 960 points: 240 gives 25 and 720 gives
		// 75. Both the sfx and commander sliders take 75 before the release.
		string[] screens = game.Play("wait 40; tap settingsButton; wait 1; hold 240 100; tap musicVolumeSlider; release; hold 720 100; tap sfxVolumeSlider; tap commanderVolumeSlider; release; "
			+ "tap musicMute; tap leftControlButton; tap bonusNotificationToggle; tap scoreNotificationToggle; look; tap bonusNotificationToggle; look; "
			+ "tap rightControlButton; look; tap backButton; wait 1; look; tap settingsButton; tap creditControlButton; wait 5; look").Split("--\n");
		Assert.Contains(Settings + "bonusNotificationToggleLabel: Bonus\\nNotifications OFF", screens[0]);
		Assert.Contains(Settings + "scoreNotificationToggleLabel: Score\\nNotifications OFF", screens[0]);
		Assert.Contains(Settings + "leftControlButton/Label: on", screens[0]);
		Assert.Contains(Settings + "rightControlButton/Label: off", screens[0]);
		Assert.Contains(Settings + "bonusNotificationToggleLabel: Bonus\\nNotifications ON", screens[1]);
		Assert.Contains(Settings + "leftControlButton/Label: off", screens[2]);
		Assert.Contains(Settings + "rightControlButton/Label: on", screens[2]);
		Assert.Contains("MainMenu/PlayButton", screens[3]);
		Assert.DoesNotContain("Camera/Settings/", screens[3]);
		Assert.Contains("level: credits", screens[4]);
		Assert.Equal("25", game.Saved("musicVolume"));
		Assert.Equal("75", game.Saved("sfxVolume"));
		// The commander slider's value is saved under voVolume.
		Assert.Equal("75", game.Saved("voVolume"));
		Assert.Equal("1", game.Saved("musicMute"));
		Assert.Equal("0", game.Saved("sfxMute"));
		Assert.Equal("0", game.Saved("leftRightControls"));
		// Bonus notifications were toggled twice and end on; score notifications were toggled once
		// and end off.
		Assert.Equal("1", game.Saved("bonusNotificationEnabled"));
		Assert.Equal("0", game.Saved("scoreNotificationEnabled"));
	}

	// Opening settings loads the saved values into the sliders and checkboxes, which send them back; a new player's controls are on the right.
	[Fact]
	public void SettingsComeBackAfterARestart()
	{
		using Game game = new Game();
		// Here 480 of 960 sets 50. The first look comes before the left tap, so it shows a new
		// player's default.
		string first = game.Play("wait 40; tap settingsButton; wait 1; look; hold 480 100; tap musicVolumeSlider; release; tap leftControlButton; tap sfxMute");
		Assert.Contains(Settings + "leftControlButton/Label: off", first);
		Assert.Contains(Settings + "rightControlButton/Label: on", first);
		string[] again = game.Play("wait 40; tap settingsButton; wait 1; look; tap rightControlButton; look").Split("--\n");
		Assert.Contains(Settings + "leftControlButton/Label: on", again[0]);
		Assert.Contains(Settings + "rightControlButton/Label: off", again[0]);
		Assert.Contains(Settings + "leftControlButton/Label: off", again[1]);
		Assert.Contains(Settings + "rightControlButton/Label: on", again[1]);
		Assert.Equal("50", game.Saved("musicVolume"));
		Assert.Equal("1", game.Saved("sfxMute"));
		// The right control was chosen last, and that saves 0, as in the first test.
		Assert.Equal("0", game.Saved("leftRightControls"));
	}

}
