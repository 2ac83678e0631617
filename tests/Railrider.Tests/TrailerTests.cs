/*
 * Plays the trailer scene, checks that both splash labels show and then clear on their timers, and
 * requires exactly four looks, the last taken after Escape.
 */
using Xunit;

public class TrailerTests
{
	[Fact]
	public void SplashPanelsFollowTheirTimersAndEscapeQuits()
	{
		using Game game = new Game();
		string[] looks = game.Play("wait 1; look; wait 3; look; wait 3; look; key Escape; look", "trailer").Split("--\n");
		Assert.Contains("level: trailer", looks[0]);
		Assert.Contains("Splash1/Label: Splash 1", looks[0]);
		Assert.Contains("Splash2/Label: Splash 2", looks[1]);
		Assert.DoesNotContain("Splash", looks[2]);
		Assert.Equal(4, looks.Length);
	}
}
