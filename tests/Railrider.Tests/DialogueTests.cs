/*
 * Checks in a run that the commander's first line shows on the HUD, that after F and five seconds
 * the text box stays with other text, and that one play is saved.
 */
using Xunit;

public class DialogueTests
{
	[Fact]
	public void CommanderLinesPlayInARunAndFDoesNotSilenceThemOnAndroid()
	{
		using Game game = MissionsTests.Returning();
		string[] looks = game.Play("wait 40; tap PlayButton; wait 5; tap goButton; look; key F; wait 5; look").Split("--\n");
		Assert.Contains("HUD/dialoguePanel/hudDialogueBox/hudCommanderText: Wake up, kid! The Earth needs you.", looks[0]);
		Assert.Contains("hudDialogueBox/hudCommanderText: ", looks[1]);
		Assert.DoesNotContain("Wake up, kid!", looks[1]);
		Assert.Equal("1", game.Saved("dialogue_wake_up_kidPlayCount"));
	}

}
