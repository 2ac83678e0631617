/*
 * Opens the credits from the settings menu, checks that the credits level shows its text with a
 * zero score and distance on the HUD, then that the menu comes back and the credits achievement is
 * saved.
 */
using Xunit;

public class CreditsTests
{
	[Fact]
	public void CreditsRollWithoutScoreThenTheMenuReturns()
	{
		using Game game = new Game();
		string[] looks = game.Play("wait 40; tap settingsButton; wait 2; tap creditControlButton; wait 7; look; wait 40; look").Split("--\n");
		Assert.Contains("level: credits", looks[0]);
		Assert.Contains("Graphic(Clone)/header: Railrider", looks[0]);
		Assert.Contains("Graphic(Clone)/body: Version 1.0.1", looks[0]);
		Assert.Contains("categoryLabel: Railrider", looks[0]);
		Assert.Contains("HUD/hudPointCount: 0", looks[0]);
		Assert.Contains("HUD/hudMeterCount: 0", looks[0]);
		Assert.Contains("level: menu_scene", looks[1]);
		Assert.Contains("MainMenu/PlayButton", looks[1]);
		Assert.Equal("1", game.Saved("com.railrider.achievement.Credits_Played"));
	}
}
