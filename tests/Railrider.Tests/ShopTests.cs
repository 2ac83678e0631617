/*
 * Drives the upgrade shop, the IAP store and the gift packs with scripted input, then checks the
 * printed screens and the saved values. Each test seeds a Game, builds a script from the constants
 * below and runs it with Play. Splitting the output on "--\n" gives one screen per look, in script
 * order. Purchases press a row point and then the Buy button, and PayAnswersPaid decides whether
 * the store's pay call comes back paid.
 */
using Xunit;

// The upgrade shop (IMGUI), the IAP store and the gift packs. The shop's buttons without text are pressed with the finger:
// screen points (origin bottom-left) inside RailriderShop.ManualStart's rects on the blank skin's 64 px textures.
public class ShopTests
{
	const string Menu = "wait 40; ";
	const string OpenShop = "tap upgradesButton; wait 1; ";
	/// <summary>
	/// These are finger presses at fixed points, so they land on their buttons only while the rects
	/// and the 64 px textures keep their current layout.
	/// </summary>
	const string Back = "hold 45 598; release; wait 1; ";
	const string RefillsTab = "hold 530 541; release; ";
	const string SuitsTab = "hold 866 541; release; ";
	const string CoinIcon = "hold 520 477; release; wait 1; ";
	const string PromptYes = "hold 439 341; release; wait 1; ";
	const string PromptNo = "hold 439 261; release; ";
	/// <summary>
	/// This is pressed by its label text rather than by a point, so the text must match the button
	/// exactly, currency sign included.
	/// </summary>
	const string OneClickUpgrade = "button 一键升级￥10.00; wait 1; ";
	// Rows of the upgrades tab: Health, Health Bar, Health Regenerator, Armor, Missiles; of the suits tab: Verticus, Phoenix.
	static readonly int[] upgradeRows = { 384, 313, 253, 192, 124 };
	static readonly int[] suitRows = { 391, 330 };

	/// <summary>
	/// Presses x 498 on row y, releases, then presses the Buy button; for example,
	/// Buy(upgradeRows[0]) gives "hold 498 384; release; button Buy; ". No wait follows, so chained
	/// buys run back to back.
	/// </summary>
	static string Buy(int y) => "hold 498 " + y + "; release; button Buy; ";

	[Fact]
	public void BuyingUpgradesAndASuitChargesAndSavesThem()
	{
		using Game game = new Game("i coins 3000;i powerOrbs 600");
		// Health (500 coins, as the orb test shows) and Armor take 3000 down to 1500. Missiles
		// then raises GET COINS?, and PromptNo dismisses it before the suit is bought, which takes
		// orbs from 600 to 350.
		string[] screens = game.Play(Menu + OpenShop + Buy(upgradeRows[0]) + Buy(upgradeRows[3]) + Buy(upgradeRows[4]) + "look; "
			+ PromptNo + SuitsTab + Buy(suitRows[1]) + "look; " + Back + "look").Split("--\n");
		Assert.Contains("gui label: 1,500\n", screens[0]);
		Assert.Contains("gui label: MAXED\ngui label: Health\n", screens[0]);
		Assert.Contains("gui label: Holds 2 armor\ngui label: 2,500\ngui label: Armor\n", screens[0]);
		Assert.Contains("gui box: GET COINS?", screens[0]);
		Assert.DoesNotContain("GET COINS?", screens[1]);
		Assert.Contains("gui label: Phoenix 已选择", screens[1]);
		Assert.Contains("MainMenu/PlayButton", screens[2]);
		Assert.Equal("1500", game.Saved("coins"));
		Assert.Equal("350", game.Saved("powerOrbs"));
		Assert.Equal("1", game.Saved("Health_Ability"));
		Assert.Equal("1", game.Saved("Armor_Ability Stage"));
		Assert.Equal("1", game.Saved("Alt_Costume Stage"));
		Assert.Equal("1", game.Saved("materialIndex"));
	}

	[Fact]
	public void AnUpgradeWaitsForTheOneItDependsOn()
	{
		using Game game = new Game("i coins 3000");
		// The first Health Bar buy is ignored while Health is unowned: the balance stays 3,000 and
		// no prompt appears. After Health (500) the second Health Bar buy goes through and leaves
		// 1500.
		string screen = game.Play(Menu + OpenShop + Buy(upgradeRows[1]) + "look; " + Buy(upgradeRows[0]) + Buy(upgradeRows[1]));
		Assert.Contains("gui label: 3,000\n", screen);
		Assert.DoesNotContain("GET COINS?", screen);
		Assert.Equal("1500", game.Saved("coins"));
		Assert.Equal("1", game.Saved("Health_Bar Stage"));
	}

	[Fact]
	public void AnOrbItemWithoutOrbsOffersTheOrbStore()
	{
		using Game game = new Game("i coins 3000");
		// Health takes 3000 to 2500. The regenerator then needs orbs the player lacks, so GET
		// ORBS? appears, and PromptYes opens the store on its orb list alone.
		string[] screens = game.Play(Menu + OpenShop + Buy(upgradeRows[0]) + Buy(upgradeRows[2]) + "look; " + PromptYes + "look").Split("--\n");
		Assert.Contains("gui box: GET ORBS?", screens[0]);
		Assert.Contains("IAPStore/orbClippingPanel/orbList/IAPStoreItem(Clone)/countLabel: 300", screens[1]);
		Assert.DoesNotContain("coinList", screens[1]);
		Assert.Equal("2500", game.Saved("coins"));
		Assert.NotEqual("1", game.Saved("Health_BarRegen"));
	}

	[Fact]
	public void RefillsTabListsTheCharges()
	{
		using Game game = new Game("i coins 3000");
		string screen = game.Play(Menu + OpenShop + RefillsTab + "look");
		Assert.Contains("gui label: Armor Repair\ngui label: Fills the bonus bar\ngui label: 2,000\ngui label: Bonus Bar Refill\n", screen);
	}

	// The level's shop model wears the suit chosen in the shop.
	[Fact]
	public void ReadyScreenUpgradesOpensTheShopAndBackReturns()
	{
		using Game game = new Game("i coins 3000;i powerOrbs 600");
		string[] screens = game.Play(Menu + "tap PlayButton; wait 5; tap openUpgrades; wait 1; look; " + SuitsTab + Buy(suitRows[1]) + "look; " + Back + "look").Split("--\n");
		Assert.Contains("gui box: 升级", screens[0]);
		Assert.DoesNotContain("ReadyScreen/goButton", screens[0]);
		Assert.Contains("shop model altMaterial0", screens[0]);
		Assert.Contains("shop model altMaterial1", screens[1]);
		Assert.Contains("ReadyScreen/goButton", screens[2]);
		Assert.DoesNotContain("gui box: 升级", screens[2]);
		Assert.DoesNotContain("shop model", screens[2]);
	}

	[Fact]
	public void CoinIconOpensTheAndroidProductList()
	{
		using Game game = new Game("i coins 3000");
		string[] screens = game.Play(Menu + OpenShop + CoinIcon + "look; tap orbsTabButton; look; tap IAPStore/backButton; look").Split("--\n");
		Assert.Contains("coinClippingPanel/coinList/IAPStoreItem(Clone)/countLabel: 4,000\n", screens[0]);
		Assert.Contains("coinClippingPanel/coinList/IAPStoreItem(Clone)/priceLabel: ¥4.00\n", screens[0]);
		Assert.Contains("IAPStore/coinsCountLabel: 3,000", screens[0]);
		Assert.DoesNotContain("orbList", screens[0]);
		Assert.Contains("orbClippingPanel/orbList/IAPStoreItem(Clone)/priceLabel: ¥20.00\n", screens[1]);
		Assert.DoesNotContain("coinList", screens[1]);
		Assert.DoesNotContain("IAPStore", screens[2]);
		Assert.Contains("gui box: 升级", screens[2]);
	}

	[Fact]
	public void OneClickUpgradeIsAnsweredUnpaid()
	{
		using Game game = new Game("i coins 3000");
		string screen = game.Play(Menu + OpenShop + OneClickUpgrade + "look");
		// Unpaid, the pay call is made but nothing is granted: Armor stays at stage 0 and missiles
		// stay locked.
		Assert.Contains("java currentActivity.pay(Updata", screen);
		Assert.Contains("gui label: Holds 1 armor\n", screen);
		Assert.Equal("0", game.Saved("Armor_Ability Stage"));
		Assert.NotEqual("1", game.Saved("Shoot_Missile"));
	}

	[Fact]
	public void OneClickUpgradePaidSetsTheStages()
	{
		using Game game = new Game("i coins 3000");
		game.PayAnswersPaid = true;
		// Paid, Armor goes to stage 5 (MAXED) and missiles unlock, while coins stay at 3000.
		string screen = game.Play(Menu + OpenShop + OneClickUpgrade + "look");
		Assert.Contains("gui label: Holds 5 armor\ngui label: MAXED\ngui label: Armor\n", screen);
		Assert.Equal("5", game.Saved("Armor_Ability Stage"));
		Assert.Equal("1", game.Saved("Shoot_Missile"));
		Assert.Equal("3000", game.Saved("coins"));
	}

	// A returning player (a high score, back to the menu from game over): after the notice and the day's check-in (+500), the Titan pack.
	const string TitanPack = "i LocalHighScore 5000;i diyicwan 0";
	const string ToTitanPack = Menu + "tap Notice/backbutton; tap getButton; tap Meiriqiandao/backButton; wait 1; ";

	[Fact]
	public void TitanPackIsAnsweredUnpaid()
	{
		using Game game = new Game(TitanPack);
		// Unpaid, the pack screen gives way to the main menu, coins are saved as the check-in's
		// 500, and Colossus stays at stage 0.
		string[] screens = game.Play(ToTitanPack + "look; tap FreeSuitScreen/upgradesButton; wait 1; look").Split("--\n");
		Assert.Contains("FreeSuitScreen/upgradesButton", screens[0]);
		Assert.DoesNotContain("MainMenu", screens[0]);
		Assert.Contains("java currentActivity.pay(Titan", screens[1]);
		Assert.DoesNotContain("FreeSuitScreen", screens[1]);
		Assert.Contains("MainMenu/PlayButton", screens[1]);
		Assert.Equal("500", game.Saved("coins"));
		Assert.Equal("0", game.Saved("Alt_Costume_Seven Stage"));
	}

	[Fact]
	public void TitanPackPaidGivesColossusAndCoins()
	{
		using Game game = new Game(TitanPack);
		game.PayAnswersPaid = true;
		// Paid, the shop's labels read 5,500, which is the check-in's 500 plus 5000 from the pack,
		// and Colossus is owned.
		string screen = game.Play(ToTitanPack + "tap FreeSuitScreen/upgradesButton; wait 1; tap iapButton; wait 1; look");
		Assert.Contains("gui label: 5,500\n", screen);
		Assert.Contains("gui label: Colossus\n", screen);
		Assert.Equal("1", game.Saved("Alt_Costume_Seven Stage"));
	}
}
