using Xunit;

public class StartupTests
{
	[Fact]
	public void IntroRunsThenTheMainMenuComesUp()
	{
		using Game game = new Game();
		string screen = game.Play("wait 5; look; wait 30; look");
		Assert.Contains("UI Root (2D)/Camera/Title", screen);
		Assert.Contains("level: menu_scene", screen);
		Assert.Contains("MainMenu/PlayButton", screen);
		Assert.Equal("1", game.Saved("hasWatchedCutscene"));
	}
}
