// Promotions and sale banners, from the program's start with a config holding sales
// (one live, one past its dates, one outside its spend limit) and a store combo on sale.
using Xunit;

public class PromosTests
{
	/// <summary>
	/// Public so that StoreTests reuses it. Dates read day-month-year. LimitedTime1 runs to 2035
	/// and doubles 250,000 coins to 500,000 at $2 with a 3600-second expiry. CandySale ended in
	/// 2021. MegaSaleX is not shown directly and asks for at least 5 in all-time purchases. The
	/// combo sells for 9.99 instead of 14.99.
	/// </summary>
	public const string SaleConfig = @"{""sale2"": {""on"": true, ""start"": ""01-01-20 00:00"", ""end"": ""31-12-35 23:59"", ""sales"": [{""start"": ""01-01-20 00:00"", ""end"": ""31-12-35 23:59"", ""type"": ""CoinExtra"", ""theme"": ""LimitedTime1"", ""viponly"": false, ""showDirect"": true, ""storeIndex"": [], ""metaData"": """", ""oQty"": 250000, ""fQty"": 500000, ""oPrc"": 2, ""fPrc"": 2, ""saleMx"": 2, ""expSecs"": 3600, ""target"": ""CoinStore"", ""itemId"": ""CoinPack2"", ""url"": """", ""iapLimit"": [{""min"": 0, ""max"": 100, ""type"": ""AllTime""}]}, {""start"": ""01-01-20 00:00"", ""end"": ""01-01-21 00:00"", ""type"": ""CandyExtra"", ""theme"": ""CandySale"", ""viponly"": false, ""showDirect"": true, ""storeIndex"": [], ""metaData"": """", ""oQty"": 100, ""fQty"": 300, ""oPrc"": 1, ""fPrc"": 1, ""saleMx"": 3, ""expSecs"": 3600, ""target"": ""CandyStore"", ""itemId"": ""CandyPack1"", ""url"": """"}, {""start"": ""01-01-20 00:00"", ""end"": ""31-12-35 23:59"", ""type"": ""CandyExtra"", ""theme"": ""MegaSaleX"", ""viponly"": false, ""showDirect"": false, ""storeIndex"": [], ""metaData"": """", ""oQty"": 100, ""fQty"": 300, ""oPrc"": 1, ""fPrc"": 1, ""saleMx"": 3, ""expSecs"": 3600, ""target"": ""CandyStore"", ""itemId"": ""CandyPack1"", ""url"": """", ""iapLimit"": [{""min"": 5, ""max"": 100, ""type"": ""AllTime""}]}], ""storecombo"": {""type"": ""StoreCombo_Sale"", ""start"": ""01-01-20 00:00"", ""end"": ""31-12-35 23:59"", ""viponly"": false}, ""combo"": {""sale"": true, ""start"": ""01-01-20 00:00"", ""end"": ""31-12-35 23:59"", ""viponly"": false, ""showDirect"": true, ""oPrc"": 14.99, ""fPrc"": 9.99, ""itemId"": ""StoreCombo_Sale"", ""qtyCoins"": 1000000, ""qtyCandy"": 1000}}}";
	// The same, with a remote-image banner first
	const string RemoteConfig = @"{""sale2"": {""on"": true, ""start"": ""01-01-20 00:00"", ""end"": ""31-12-35 23:59"", ""sales"": [{""start"": ""01-01-20 00:00"", ""end"": ""31-12-35 23:59"", ""type"": ""CoinExtra"", ""theme"": ""RemoteUrl"", ""viponly"": false, ""showDirect"": false, ""storeIndex"": [], ""metaData"": """", ""oQty"": 0, ""fQty"": 0, ""oPrc"": 0, ""fPrc"": 0, ""saleMx"": 1, ""expSecs"": 3600, ""target"": ""CoinStore"", ""itemId"": ""CoinPack2"", ""url"": ""example.invalid/sale/banner.png""}, {""start"": ""01-01-20 00:00"", ""end"": ""31-12-35 23:59"", ""type"": ""CoinExtra"", ""theme"": ""LimitedTime1"", ""viponly"": false, ""showDirect"": true, ""storeIndex"": [], ""metaData"": """", ""oQty"": 250000, ""fQty"": 500000, ""oPrc"": 2, ""fPrc"": 2, ""saleMx"": 2, ""expSecs"": 3600, ""target"": ""CoinStore"", ""itemId"": ""CoinPack2"", ""url"": """", ""iapLimit"": [{""min"": 0, ""max"": 100, ""type"": ""AllTime""}]}, {""start"": ""01-01-20 00:00"", ""end"": ""01-01-21 00:00"", ""type"": ""CandyExtra"", ""theme"": ""CandySale"", ""viponly"": false, ""showDirect"": true, ""storeIndex"": [], ""metaData"": """", ""oQty"": 100, ""fQty"": 300, ""oPrc"": 1, ""fPrc"": 1, ""saleMx"": 3, ""expSecs"": 3600, ""target"": ""CandyStore"", ""itemId"": ""CandyPack1"", ""url"": """"}, {""start"": ""01-01-20 00:00"", ""end"": ""31-12-35 23:59"", ""type"": ""CandyExtra"", ""theme"": ""MegaSaleX"", ""viponly"": false, ""showDirect"": false, ""storeIndex"": [], ""metaData"": """", ""oQty"": 100, ""fQty"": 300, ""oPrc"": 1, ""fPrc"": 1, ""saleMx"": 3, ""expSecs"": 3600, ""target"": ""CandyStore"", ""itemId"": ""CandyPack1"", ""url"": """", ""iapLimit"": [{""min"": 5, ""max"": 100, ""type"": ""AllTime""}]}], ""storecombo"": {""type"": ""StoreCombo_Sale"", ""start"": ""01-01-20 00:00"", ""end"": ""31-12-35 23:59"", ""viponly"": false}, ""combo"": {""sale"": true, ""start"": ""01-01-20 00:00"", ""end"": ""31-12-35 23:59"", ""viponly"": false, ""showDirect"": true, ""oPrc"": 14.99, ""fPrc"": 9.99, ""itemId"": ""StoreCombo_Sale"", ""qtyCoins"": 1000000, ""qtyCandy"": 1000}}}";
	/// <summary>
	/// Prefs with only SessionId 5, so the scripts that use them still tap m_collectBtn.
	/// </summary>
	const string SixthSession = "{\"ints\":{\"SessionId\":5},\"floats\":{},\"strings\":{}}";
	// From the debug panel: saves the spin count typed first, loads the game and spins once
	const string To = "wait 1;type 4 50000;tap Save;wait 0.5;tap LoadGame;wait 6;tap m_collectBtn;wait 2;tap m_btnSpinGO;wait 5;";

	[Fact]
	public void LiveSaleShowsItsBannerAndOpensTheStoreWithItsMultiplier()
	{
		var run = new GameRun(SaleConfig);
		System.IO.File.WriteAllText(System.IO.Path.Combine(run.DataDir, "playerprefs.json"), SixthSession);
		run.Play("wait 3;tap m_LaterBtnGO;wait 5;tap m_collectBtn;wait 4;screen;tap BuyBtn;wait 2;screen;tap CoinPack2;wait 2;screen");
		// oQty 250,000 times saleMx 2, which equals fQty.
		Assert.Equal("500,000", run.ScreenText("SaleBannerLimitedTime1(Clone)/MainCanvas/InfoArea/FinalValue"));
		Assert.Equal("Only $2.00", run.ScreenText("InfoArea/Price"));
		// expSecs 3600 is one hour, so a few seconds after the banner opens the timer reads
		// 0:59:xx.
		Assert.StartsWith("0:59:", run.ScreenText("TimerArea/Text"));
		// CandySale's end date has passed, and MegaSaleX is neither shown directly nor within its
		// purchase limit for a player with no purchases.
		Assert.DoesNotContain("BannerType=CandySale", run.Output);
		Assert.DoesNotContain("BannerType=MegaSaleX", run.Output);
		Assert.Equal("500,000", run.ScreenText("CoinPack2/ExtraSaleArea/FinalAmount2"));
		// The combo's sale price fPrc 9.99, not oPrc 14.99.
		Assert.Equal("$9.99", run.ScreenText("m_buyAreaStoreCombo1/BuyButton/PriceText"));
		// Billing refuses the pack, so nothing is credited and the HUD keeps the default 5,000.
		Assert.Contains("coinpack2 failed: user cancelled", run.Output);
		Assert.Equal("5,000", run.ScreenText("HUD/m_txtTotalCoinsGO"));
	}

	[Fact]
	public void ARemoteBannerThatCannotBeFetchedGivesWayToTheNext()
	{
		// This run has no Online environment, so RemoteUrl's image cannot be fetched and the
		// LimitedTime1 banner takes its place.
		var run = new GameRun(RemoteConfig);
		System.IO.File.WriteAllText(System.IO.Path.Combine(run.DataDir, "playerprefs.json"), SixthSession);
		run.Play("wait 3;tap m_LaterBtnGO;wait 5;tap m_collectBtn;wait 4;screen");
		Assert.DoesNotContain("BannerType=RemoteUrl", run.Output);
		Assert.Equal("500,000", run.ScreenText("SaleBannerLimitedTime1(Clone)/MainCanvas/InfoArea/FinalValue"));
	}

	[Fact]
	public void TheTwentiethSpinBringsTheComboBadgeAndTheThirtyThirdTheEarnCandyBadge()
	{
		var combo = new GameRun();
		// 19 is typed into the debug panel's field 2, and the one spin in To makes the twentieth
		// that the test name counts.
		combo.Play("type 2 19;" + To + "tap NewUserOfferBadge;wait 1;screen;tap BuyComboBtn;wait 2", "GameTest");
		Assert.Equal("NEW PLAYER COMBO", combo.ScreenText("m_newUserCombo1PopupGO/Title"));
		Assert.Contains("newusercombo1 failed: user cancelled", combo.Output);

		var candy = new GameRun();
		// 32 typed plus To's single spin gives the thirty-third spin.
		candy.Play("type 2 32;" + To + "tap m_bee7OwnPromoGO;wait 2", "GameTest");
		Assert.Contains("Earn Candy Popup {Placement=invite-girlpromo}", candy.Output);
	}

	[Fact]
	public void TheEarnCandyBadgeLeavesOnceTappedOrClosed()
	{
		var tapped = new GameRun();
		tapped.Play("type 2 32;" + To + "screen;tap m_bee7OwnPromoGO;wait 2;tap CloseButton;wait 1;tap m_btnSpinGO;wait 5;screen", "GameTest");
		// The label appears in only one screen dump: after the badge is tapped, the later dump no
		// longer shows it.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(tapped.Output, "m_bee7OwnPromoGO/Label"));

		var closed = new GameRun();
		// The badge is closed with its own CloseBtn instead of being tapped.
		closed.Play("type 2 32;" + To + "tap m_bee7OwnPromoGO/CloseBtn;wait 1;tap m_btnSpinGO;wait 5;screen", "GameTest");
		Assert.Contains("Earn Candy Girl Promo Closed", closed.Output);
		Assert.DoesNotContain("m_bee7OwnPromoGO/Label", closed.Output);
		// Closing the badge must not open the Earn Candy popup.
		Assert.DoesNotContain("EarnCandyPopup", closed.Output);
	}

	[Fact]
	public void ThePlaneCarriesTheRateBannerWhoseTapCreditsItsCandyOnce()
	{
		// With this seed the plane's first promo of the sixth session is the rate banner, up after the 15th spin
		// (the level-up, machine-unlock and rate popups that come on the way are closed or put off)
		var run = new GameRun();
		System.IO.File.WriteAllText(System.IO.Path.Combine(run.DataDir, "playerprefs.json"), SixthSession);
		// One spin, followed by taps that close a level-up popup, a machine-unlock popup and the
		// generic popup when they come up.
		string spin = "tap m_btnSpinGO;wait 5;tap LevelManager/m_levelUpPopupGO/CollectBtn;tap MachineUnlockPopup(Clone)/closebtn;tap m_genericPopupGO/Theme4_Btn1;wait 1;";
		// Fifteen repeats reach the spin that the rate banner follows; Online lets the game's
		// internet probe succeed. The banner is tapped twice.
		run.Play("wait 1;type 4 90000;tap Save;wait 0.5;tap LoadGame;wait 6;tap m_collectBtn;wait 2;" + string.Concat(System.Linq.Enumerable.Repeat(spin, 15)) +
			"screen;tap m_rateUsBannerGO;wait 3;tap m_rateUsBannerGO;wait 1;screen", "GameTest", env: SyncTests.Online);
		Assert.Equal("RATE GAME!", run.ScreenText("m_planeBannerGO/Banners/m_rateUsBannerGO/TextPre"));
		// Two taps open the store link only once.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(run.Output, "OpenURL: market://details"));
		Assert.Equal("6", run.ScreenText("HUD/m_txtTotalCandyGO"));
		// Rate_IsDone is the pref that records the finished rate, which keeps the second tap from
		// crediting candy again.
		Assert.Equal(1, run.PrefInt("Rate_IsDone"));
	}
}
