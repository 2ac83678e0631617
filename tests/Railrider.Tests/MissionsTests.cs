/*
 * Seeds a returning player's prefs with mission keys: a key is the mission's type and value
 * joined, with Assigned and Value suffixes for the assignment flag and its progress. Each test
 * then plays a short session and checks the ready screen, HUD and mission list text, along with
 * the values saved afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MissionsTests
{
	const string ToReady = "wait 40; tap PlayButton; wait 5; ";

	// A returning player (past the how-to-play) whose saved progress holds the given prefs, each "type key value" (i, f or s).
	internal static Game Returning(params string[] prefs)
	{
		// Prepending the how-to-play flag makes Go start the run at once, so a few seconds of play
		// already count toward the seeded missions.
		return new Game(prefs.Prepend("i bFirstHowToPlay 1").ToArray());
	}

	[Fact]
	public void DistanceMissionCompletesWithMessageAndCoinReward()
	{
		using Game game = Returning("i Go_X_Meters1000Assigned 1", "f Go_X_Meters1000Value 990");
		// 990 of 1000 meters are seeded, so the 3 s after Go pass 1000 and the HUD shows the
		// mission complete.
		string[] looks = game.Play(ToReady + "look; tap goButton; wait 3; look").Split("--\n");
		Assert.Contains("MissionStatusUI/Mission0/descriptionLabel: Fly 1,000 meters", looks[0]);
		Assert.Contains("MissionStatusUI/Mission0/statusLabel: 990/1000", looks[0]);
		Assert.Contains("HUD/hudMissionStatusLabel: MISSION COMPLETE", looks[1]);
		Assert.Contains("HUD/hudMissionObjectiveLabel: Fly 1,000 meters", looks[1]);
		Assert.Contains("HUD/hudCoinCount: 250", looks[1]);
		// Completion pays 250 coins, sets the mission's flag to 1 and clears its assignment.
		Assert.Equal("250", game.Saved("coins"));
		Assert.Equal("1", game.Saved("Go_X_Meters1000"));
		Assert.Equal("0", game.Saved("Go_X_Meters1000Assigned"));
	}

	[Fact]
	public void OrbMissionPaysOrbs()
	{
		using Game game = Returning("i Go_X_Meters5000Assigned 1", "f Go_X_Meters5000Value 4990");
		string screen = game.Play(ToReady + "tap goButton; wait 3; look");
		Assert.Contains("HUD/hudMissionObjectiveLabel: Fly 5,000 meters", screen);
		Assert.Contains("HUD/hudOrbCount: 3", screen);
		Assert.Equal("3", game.Saved("powerOrbs"));
	}

	[Fact]
	public void MenuListsEveryMissionWithStatusAndRewardThenBackReturns()
	{
		using Game game = Returning("i Collect_X_Coins250 1", "i Go_X_Meters5000Assigned 1");
		string[] looks = game.Play("wait 40; tap missionsButton; wait 1; look; tap missionBackButton; wait 1; look").Split("--\n");
		string item = "UI Root (3D)/Camera/Missions/missionListObj/MissionListItem(Clone)/";
		// The list has one description label per mission, 32 of them.
		Assert.Equal(32, Regex.Matches(looks[0], "missionDescriptionLabel: ").Count);
		Assert.Contains(item + "missionStatusLabel: INCOMPLETE\n" + item + "missionDescriptionLabel: Fly 1,000 meters\n" + item + "missionRewardLabel: Reward: 250", looks[0]);
		Assert.Contains(item + "missionStatusLabel: COMPLETE\n" + item + "missionDescriptionLabel: Collect 250 coins", looks[0]);
		Assert.Contains(item + "missionStatusLabel: ASSIGNED\n" + item + "missionDescriptionLabel: Fly 5,000 meters\n" + item + "missionRewardLabel: Reward: 3", looks[0]);
		Assert.Contains("MainMenu/PlayButton", looks[1]);
		Assert.DoesNotContain("MissionListItem", looks[1]);
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		using Game game = Returning("i Go_X_Meters5000Assigned 1");
		// The first process runs for 3 s and exits. The second reads the saved progress back, so
		// its ready screen shows a nonzero count out of 5000.
		game.Play(ToReady + "tap goButton; wait 3");
		Assert.True(float.Parse(game.Saved("Go_X_Meters5000Value"), System.Globalization.CultureInfo.InvariantCulture) > 10f);
		string screen = game.Play(ToReady + "look");
		Assert.Matches(@"Mission0/statusLabel: [1-9]\d*/5000", screen);
	}

	[Fact]
	public void LastMissionDoneResetsThePoolAndCompletesTheChamp()
	{
		string xml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Missions.xml"));
		// Every type and value pair in Missions.xml becomes a completed flag; for example,
		// Collect_X_Coins with 5000 gives i Collect_X_Coins5000 1. Leaving out Go_X_Meters1000
		// makes it the last mission open, and it is seeded 10 meters short.
		string[] done = Regex.Matches(xml, "type=\"(\\w+)\" value=\"(\\d+)\"").Select(m => "i " + m.Groups[1].Value + m.Groups[2].Value + " 1").Where(p => p != "i Go_X_Meters1000 1").ToArray();
		using Game game = Returning(done.Concat(new[] { "i Go_X_Meters1000Assigned 1", "f Go_X_Meters1000Value 990" }).ToArray());
		string screen = game.Play(ToReady + "tap goButton; wait 3; look");
		Assert.Contains("HUD/hudMissionStatusLabel: MISSION COMPLETE", screen);
		Assert.Equal("1", game.Saved("com.railrider.achievement.The_Champ"));
		// The pool reset clears the completed flags, including the one just finished.
		Assert.Equal("0", game.Saved("Go_X_Meters1000"));
		Assert.Equal("0", game.Saved("Collect_X_Coins5000"));
	}

	[Fact]
	public void AchievementCompletesWhenItsCountReachesTheGoal()
	{
		using Game game = Returning("f CrashesCount 99");
		game.Play(ToReady + "tap goButton; wait 40");
		// 99 plus this run's crash reaches the goal of 100.
		Assert.Equal("100", game.Saved("CrashesCount"));
		Assert.Equal("1", game.Saved("com.railrider.achievement.Crashes"));
	}

	// Steered into a lane where the run hands out mission pickups, a new player gets the first easy mission.
	[Fact]
	public void AMissionPickupAssignsANewMission()
	{
		using Game game = Returning("i Health_Ability 1", "i Armor_Ability Stage 5");
		// The finger goes down mid-screen and moves 100 points up to steer. Thirty looks a second
		// apart then give the pickup time to come, and Contains passes if any of them shows it.
		string screen = game.Play("wait 40; tap PlayButton; wait 5; tap goButton; hold 480 320; move 480 220; " + string.Concat(Enumerable.Repeat("wait 1; look; ", 30)));
		Assert.Contains("HUD/hudMissionStatusLabel: NEW MISSION", screen);
		Assert.Contains("HUD/hudMissionObjectiveLabel: Fly 20,000 meters", screen);
		Assert.Equal("1", game.Saved("Go_X_Meters1000Assigned"));
	}
}
