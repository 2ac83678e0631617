/*
 * Drives the More Games screen from the main menu in a fresh game process. Each look's text is
 * split out on the separator and checked for which screen's objects are present. This lets the
 * tests follow control from the menu to the hero list, its join form and the notice, and back
 * again.
 */
using Xunit;

public class HeroListTests
{
	[Fact]
	public void MoreGamesOpensTheHeroListItsFormAndBack()
	{
		using Game game = new Game();
		string[] looks = game.Play("wait 40; tap moreGamesButton; wait 1; look; tap HeroList/backbutton; wait 1; look; tap moreGamesButton; tap joinButton; wait 1; look; "
			+ "tap Background/no; wait 1; look; tap MainMenu/shareButton; look").Split("--\n");
		Assert.Contains("HeroList/joinButton", looks[0]);
		Assert.DoesNotContain("HeroList/", looks[1]);
		Assert.Contains("MainMenu/PlayButton", looks[1]);
		Assert.Contains("Background/yes", looks[2]);
		Assert.DoesNotContain("HeroList/", looks[2]);
		// The notice has not been dismissed yet, so closing the form shows it.
		Assert.DoesNotContain("Background/", looks[3]);
		Assert.Contains("Notice/jionbutton", looks[3]);
		// The share button shows up in the output as a java call rather than as a new screen.
		Assert.Contains("java currentActivity.More()", looks[4]);
	}

	[Fact]
	public void AfterTheNoticeTheFormReturnsToTheHeroList()
	{
		using Game game = new Game();
		CheckInTests.Seed(game, "");
		string screen = game.Play("wait 40; tap Notice/backbutton; wait 1; tap getButton; tap Meiriqiandao/backButton; wait 1; tap FreeSuitScreen/noButton; wait 1; "
			+ "tap moreGamesButton; tap joinButton; wait 1; tap yes; wait 1; look");
		Assert.Contains("HeroList/joinButton", screen);
		Assert.DoesNotContain("Notice/", screen);
		Assert.DoesNotContain("Background/", screen);
	}
}
