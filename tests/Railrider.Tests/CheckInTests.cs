using System;
using System.IO;
using Xunit;

public class CheckInTests
{
	// The prefs a finished run leaves (a high score, ended through the game over screen's menu button), and more.
	internal static void Seed(Game game, string more)
	{
		File.WriteAllText(game.Prefs, "i\tLocalHighScore\t1200\ni\tdiyicwan\t0\ni\thasWatchedCutscene\t1\n" + more);
	}

	static string Before(int days, int day)
	{
		// oldtime is the current time less days, written in the current culture's format by string
		// concatenation.
		return "i\tFirstGift\t0\ni\tdiyiqiandao\t0\ni\tqiandaojiange\t0\ni\tqiandaotians\t" + day + "\ns\toldtime\t" + DateTime.Now.AddDays(-days) + "\n";
	}

	[Fact]
	public void NoticeJoinGivesTheFirstGiftAndTheDaysReward()
	{
		using Game game = new Game();
		Seed(game, "");
		// Back does nothing before Get; Get pressed twice.
		string[] looks = game.Play("wait 40; look; tap jionbutton; tap Meiriqiandao/backButton; wait 1; look; tap getButton; wait 1; look; "
			+ "tap getButton; tap Meiriqiandao/backButton; wait 1; look").Split("--\n");
		Assert.Contains("Notice/jionbutton", looks[0]);
		Assert.Contains("Meiriqiandao/getButton", looks[1]);
		Assert.DoesNotContain("Notice/", looks[1]);
		Assert.DoesNotContain("getButton", looks[2]);
		Assert.DoesNotContain("Meiriqiandao/", looks[3]);
		Assert.Equal("5500", game.Saved("coins"));
		Assert.Equal("1000", game.Saved("powerOrbs"));
		Assert.Equal("0", game.Saved("FirstGift"));
		Assert.Equal("1", game.Saved("qiandaotians"));

		// Back the same day: the notice again, but neither the check-in nor the gift.
		string again = game.Play("wait 40; tap jionbutton; wait 1; look");
		Assert.DoesNotContain("Meiriqiandao/", again);
		Assert.Equal("5500", game.Saved("coins"));
		Assert.Equal("1", game.Saved("qiandaotians"));
	}

	[Fact]
	public void NoticeWaitsForAHighScore()
	{
		using Game game = new Game();
		// Unlike Seed, this sets no LocalHighScore, so the notice must stay hidden.
		File.WriteAllText(game.Prefs, "i\tdiyicwan\t0\ni\thasWatchedCutscene\t1\n");
		string screen = game.Play("wait 40; look");
		Assert.Contains("MainMenu/PlayButton", screen);
		Assert.DoesNotContain("Notice/", screen);
	}

	[Fact]
	public void TheSeventhDayInARowGivesTheSuit()
	{
		using Game game = new Game();
		// The last check-in was yesterday with six days counted, so today is the seventh in a row.
		Seed(game, Before(1, 6));
		game.Play("wait 40; tap jionbutton; wait 1; tap getButton; wait 1");
		Assert.Equal("7", game.Saved("qiandaotians"));
		Assert.Equal("3", game.Saved("Alt_Costume Stage"));
	}

	[Fact]
	public void AMissedDayStartsTheCountAgain()
	{
		using Game game = new Game();
		// The last check-in was three days back, so the run is broken.
		Seed(game, Before(3, 3));
		game.Play("wait 40; tap jionbutton; wait 1; tap getButton; wait 1; tap Meiriqiandao/backButton; wait 1");
		// Day 1's reward, not day 4's, and day 1 kept.
		Assert.Equal("500", game.Saved("coins"));
		Assert.Equal("1", game.Saved("qiandaotians"));
	}
}
