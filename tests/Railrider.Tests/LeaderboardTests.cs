/*
 * Each session is built from the shared command strings, so a script reaches the main menu, plays
 * the forced first run to its death and declines the continue before the score screens are read.
 * Other players are written to the Game Center file before Play starts the process. The asserts
 * compare the ready screen's score rows and the achievement and notification lines printed on the
 * output.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// Game Center leaderboards and achievements, the score tracker, the friend-score notifications and the in-world score markers.
// Other players on the server come from the game's Game Center file (Game.GameCenterScores).
public class LeaderboardTests
{
	const string Ready = "UI Root (Ready)/Camera/ReadyScreen/ScoreUI/";
	// From the intro through the how-to-play pages into the first run, then to its death (with the free-orbs tutorial).
	const string Run = "wait 40; tap PlayButton; wait 5; tap goButton; wait 3; tap continueButton; wait 2; tap continueButton; wait 2; tap continueButton; wait 2; tap continueButton; wait 2; ";
	/// <summary>
	/// After the first death the free-orbs tutorial's ok is tapped, which leaves the continue
	/// screen up for GiveUp or KeepContinuing.
	/// </summary>
	const string FirstRun = Run + "wait 38; tap okButton; wait 2; ";
	const string GiveUp = "tap noButton; wait 5; tap TapToContinue/continueButton; wait 3; ";
	/// <summary>
	/// Restarts from the game-over screen. The how-to-play is done by now, so Go starts the run at
	/// once, and 40 s are left for it to die.
	/// </summary>
	const string NextRun = "tap restartButton; wait 8; tap goButton; wait 40; ";

	/// <summary>
	/// Returns the score as printed, thousands commas included (12,345), or an empty string when
	/// the output has no game-over score.
	/// </summary>
	static string Score(string screen)
	{
		return Regex.Match(screen, "GameOverScreen/currentScore: (\\S+)").Groups[1].Value;
	}

	/// <summary>
	/// Each argument is leaderboardId, playerId, alias and value separated by single spaces. Every
	/// space becomes a tab, so no part may contain a space.
	/// </summary>
	static Game WithPlayers(params string[] scores)
	{
		Game game = new Game();
		File.WriteAllLines(game.GameCenterScores, scores.Select(s => s.Replace(" ", "\t")));
		return game;
	}

	// Keeps continuing the run (the seeded orbs pay for it) and looks every second.
	static string KeepContinuing(int seconds)
	{
		// Starts at the continue screen of the first death. Each step buys another continue and
		// looks once, giving one look per second asked for.
		StringBuilder sb = new StringBuilder(FirstRun);
		for (int i = 0; i < seconds; i++)
			sb.Append("tap ContinueScreen/continueButton; wait 1; look; ");
		return sb.ToString();
	}

	[Fact]
	public void TwoRunsReportTheirScoresAndTheBestComesBackInEveryTab()
	{
		using Game game = new Game();
		// Looks 0 and 1 are the two game-over screens, 2 is the ready screen after a restart, and
		// 3 and 4 are its weekly and all-time tabs.
		string[] screens = game.Play(FirstRun + GiveUp + "look; " + NextRun + GiveUp + "look; tap restartButton; wait 8; look; tap WeeklyButton; look; tap AllTimeButton; look").Split("--\n");
		long first = long.Parse(Score(screens[0]).Replace(",", ""));
		long second = long.Parse(Score(screens[1]).Replace(",", ""));
		// N0 groups thousands as the labels do, so 12345 is compared as 12,345.
		string best = System.Math.Max(first, second).ToString("N0");
		for (int i = 2; i < 5; i++)
		{
			Assert.Contains(Ready + "FriendScore0/nameLabel: Player\n" + Ready + "FriendScore0/scoreLabel: " + best + "\n", screens[i]);
			Assert.Contains(Ready + "RegularScore0/nameLabel: Player\n" + Ready + "RegularScore0/scoreLabel: " + best + "\n", screens[i]);
			Assert.DoesNotContain("FriendScore1", screens[i]);
		}
		// Two deaths toward a Crashes goal of 100 give 2%.
		Assert.Contains("achievement com.railrider.achievement.Crashes 2%", screens[4]);
	}

	[Fact]
	public void PauseReportsTheRunSoFarAfterItsDelay()
	{
		using Game game = new Game();
		string[] screens = game.Play(Run + "tap hudPauseButton; wait 4; look; wait 4; look").Split("--\n");
		Assert.Contains("Pause/resumeButton", screens[0]);
		// Four seconds after pausing nothing has been reported yet; by eight seconds the run so
		// far has been.
		Assert.DoesNotContain("achievement ", screens[0]);
		Assert.Contains("achievement com.railrider.achievement.Free_Fall ", screens[1]);
	}

	[Fact]
	public void AFriendAheadIsListedFirstAndTheGameSchedulesBeatingThem()
	{
		using Game game = WithPlayers("TotalPoints G:alice Alice 5000");
		string[] screens = game.Play(FirstRun + GiveUp + "tap restartButton; wait 8; look; background; look").Split("--\n");
		Assert.Contains(Ready + "FriendScore0/nameLabel: Alice\n" + Ready + "FriendScore0/scoreLabel: 5,000\n", screens[0]);
		Assert.Contains(Ready + "FriendScore1/numberLabel: 2\n" + Ready + "FriendScore1/nameLabel: Player\n", screens[0]);
		Assert.Contains("notification: 86400 Come back and try to beat Alice's previous high score of 5,000!", screens[1]);
	}

	[Fact]
	public void ACheaterStaysAmongFriendsButLeavesTheOverallList()
	{
		using Game game = WithPlayers("TotalPoints G:cheat Cheater 2000000000", "TotalPoints G:alice Alice 5000");
		string screen = game.Play(FirstRun + GiveUp + "tap restartButton; wait 8; look");
		Assert.Contains(Ready + "FriendScore0/nameLabel: Cheater\n", screen);
		Assert.Contains(Ready + "RegularScore0/numberLabel: 1\n" + Ready + "RegularScore0/nameLabel: Alice\n", screen);
		Assert.Contains(Ready + "RegularScore1/numberLabel: 2\n" + Ready + "RegularScore1/nameLabel: Player\n", screen);
		Assert.DoesNotContain("RegularScore2", screen);
	}

	[Fact]
	public void PassingTheOwnBestDistancePutsUpItsMarker()
	{
		using Game game = new Game("f LocalHighDistance 500", "i powerOrbs 1000");
		string screen = game.Play(KeepContinuing(300));
		// The regex accepts any marker distance from 500 to 999 meters.
		Assert.Matches("Graphic_PlayerDistance\\(Clone\\)/label: Best distance (5\\d\\d|[6-9]\\d\\d)m", screen);
	}

	[Fact]
	public void NearingAFriendsDistancePutsUpTheirMarker()
	{
		using Game game = WithPlayers("TotalDistance G:alice Alice 800");
		// Writes the whole prefs file in the tab-separated form Game uses, since WithPlayers
		// passes it no prefs.
		File.WriteAllText(game.Prefs, "i\tpowerOrbs\t1000\n");
		string screen = game.Play(KeepContinuing(300));
		Assert.Matches("Graphic_FriendDistance_Today\\(Clone\\)/label: #1 Alice 800", screen);
	}
}
