/*
 * Checks that the main menu's buttons lead where they should by searching each look's text for the
 * target screen's objects. Each starting point gets its own fresh game process.
 */
using Xunit;

public class MenuTests
{
	[Fact]
	public void MenuButtonsReachTheirScreens()
	{
		using Game game = new Game();
		string[] screens = game.Play("wait 40; tap missionsButton; look; tap missionBackButton; tap moreGamesButton; look; tap PlayButton; wait 5; look").Split("--\n");
		Assert.Contains("Missions/missionListObj/MissionListItem(Clone)/missionDescriptionLabel: Fly 1,000 meters", screens[0]);
		Assert.Contains("HeroList/joinButton", screens[1]);
		// The hero list opens over the menu, whose Play button is still listed and is tapped next.
		Assert.Contains("MainMenu/PlayButton", screens[1]);
		Assert.Contains("level: level01", screens[2]);
		Assert.Contains("ReadyScreen/readyTitleLabel: READY", screens[2]);
	}

	// Upgrades opens the shop on its upgrades tab, IAP on the suits tab.
	[Fact]
	public void UpgradesAndIapOpenTheShopOnTheirTabs()
	{
		using Game upgrades = new Game();
		string shop = upgrades.Play("wait 40; tap upgradesButton; wait 1; look");
		Assert.Contains("gui label: Health Bar", shop);
		Assert.DoesNotContain("gui label: Phoenix", shop);
		using Game iap = new Game();
		string suits = iap.Play("wait 40; tap iapButton; wait 1; look");
		Assert.Contains("gui label: Phoenix", suits);
		Assert.DoesNotContain("gui label: Health Bar", suits);
	}
}
