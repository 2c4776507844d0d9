// The store, boosters and purchases. Billing answers unpaid; only the in-process test below
// makes purchases succeed, through the billing stand-in's test-only call.
using System;
using System.IO;
using System.Text.Json.Nodes;
using Prime31;
using UnityEngine;
using Xunit;

public class StoreTests
{
	const string Play = "wait 3;tap m_LaterBtnGO;wait 5;tap m_collectBtn;wait 3;";

	[Fact]
	public void UnpaidPackPurchaseCreditsNothingWhileABoosterIsBoughtWithCandy()
	{
		var run = new GameRun();
		run.Play(Play + "tap m_btnAddCoinsGO;wait 2;screen;tap CoinPack2;wait 2;screen;tap m_BoosterSectionButton;wait 1;"
			+ "tap BoosterPack_M_2x;wait 1;tap Theme3_Btn2;wait 3;screen;tap m_closeAddCoinsPopupBtn;wait 2;"
			+ "tap m_btnMenuGO;wait 1;tap m_settingsBtn;wait 1;tap RestoreBtn;wait 2;screen");
		Assert.Contains("coinpack2 failed: user cancelled", run.Output);
		Assert.Equal("250,000", run.ScreenText("CoinPack2/MainArea/FinalAmount"));
		Assert.Equal("$2", run.ScreenText("CoinPack2/MainArea/FinalPrice"));
		Assert.Equal("5,000", run.ScreenText("HUD/m_txtTotalCoinsGO"));
		Assert.Equal("0", run.ScreenText("HUD/m_txtTotalCandyGO"));
		Assert.Equal("5", run.ScreenText("m_boosterBalanceM_2x/Count"));
		string removeAds;
		Assert.False(run.Prefs().TryGetValue("RemoveAdsPurchased", out removeAds) && removeAds == "true");
	}

	[Fact]
	public void ABoosterSwitchedOnDoublesTheNextWinAndOneIsUsed()
	{
		// The debug panel gives 100 candy and forces a big win (Fun Fair: 100 x 25 + 10 x 25 = 2,750);
		// five 2x boosters are bought from the booster menu's Buy, and one is switched on.
		var run = new GameRun();
		run.Play("wait 1;type 4 50000;type 6 100;tap 16;tap Save;wait 0.5;tap LoadGame;wait 6;tap m_collectBtn;wait 2;"
			+ "tap m_BoosterMenuBtn;wait 1;tap m_buyBoostersButtonGO;wait 2;tap BoosterPack_M_2x;wait 1;tap Theme3_Btn2;wait 3;"
			+ "tap m_closeAddCoinsPopupBtn;wait 2;tap m_BoosterMenuBtn;wait 1;tap M_2x;wait 1;tap m_btnSpinGO;wait 10;screen;"
			+ "tap m_BoosterMenuBtn;wait 1;screen", "GameTest");
		Assert.Equal("5,500", run.ScreenText("HUD/m_txtWinAmountGO"));
		Assert.Equal("55,425", run.ScreenText("HUD/m_txtTotalCoinsGO"));
		Assert.Equal("90", run.ScreenText("HUD/m_txtTotalCandyGO"));
		Assert.Equal("4", run.ScreenText("m_boosterMenuGO/M_2x/Count"));
	}

	// The engine runs in this process (billing's test-only call works only here); game singletons
	// live for the process, so this is the one in-process start.
	[Fact]
	public void PaidPurchasesCreditThePackTimesTheSaleSetVipAndRemoveAdsWhichStopsAdsAndIsRestored()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		// The sale, with interstitials on at every placement, and sync on with no save interval
		File.WriteAllText(Path.Combine(dir, "parse-config.json"), PromosTests.SaleConfig.Substring(0, PromosTests.SaleConfig.Length - 1) + ", " + AdsOn
			+ ", \"sync\": {\"on\": true, \"useObjId\": false, \"type\": \"auto\", \"spins\": 5, \"saveInterval\": 0}}");
		File.WriteAllText(Path.Combine(dir, "playerprefs.json"), "{\"ints\":{\"SessionId\":5},\"floats\":{},\"strings\":{}}");
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Environment.SetEnvironmentVariable("PARSE_DATA_DIR", Path.Combine(dir, "parse"));
		Scenes.RegisterAll();
		StandIn.Reset();
		// Online (the local responder) for the sign-in's probe: Start takes the proxy from the environment
		Environment.SetEnvironmentVariable("GAME_HTTP_PROXY", SyncTests.Online["GAME_HTTP_PROXY"]);
		try
		{
			StandIn.Start("SplashScreen");
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_HTTP_PROXY", null);
		}
		StandIn.Wait(3);
		Tap("m_GPLoginBtnGO", 8);
		Tap("m_collectBtn", 3);
		Tap("BuyBtn", 2);		// the x2 coin sale banner opens the coin store

		// The welcome collect adds the starting balance once more for a signed-in player (SlotGame.OnWelcomeCollectClick)
		const int Coins = 2 * 5000 + 2 * 250000;
		int xp = LevelManager.Instance.TotalXP;
		GoogleIAB.TestOnlySucceedNextPurchase();
		Tap("CoinPack2", 2);
		Assert.Equal(Coins, GameSaveManager.Instance.TotalCoins);
		// The purchase saves the signed-in player's data to the server (StoreManager.UpdatePurchase)
		string saved = File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "parse", "PlayerData"), "*.json")[0]);
		Assert.Equal(Coins, (long)JsonNode.Parse(saved)["totalCoins"]);
		Assert.Equal(1.99f, GameStatsManager.Instance.TotalPurchaseAmount, 3);
		Assert.True(LevelManager.Instance.TotalXP > xp);
		Assert.Null(StandIn.Find("PromoBannerVIP(Clone)"));

		// No candy sale: exactly the pack; the purchase total passes 2, so the VIP promo shows
		Tap("m_CandySectionButton", 1);
		GoogleIAB.TestOnlySucceedNextPurchase();
		Tap("CandyPack2", 2);
		Assert.Equal(10 + 220, GameSaveManager.Instance.TotalCandy);
		Tap("m_closeAddCoinsPopupBtn", 3);
		Assert.NotNull(StandIn.Find("PromoBannerVIP(Clone)"));

		GoogleIAB.TestOnlySucceedNextPurchase();
		Tap("PromoBannerVIP(Clone)/MainCanvas/BuyBtn", 2);
		Assert.Equal(PlayerLevelTier.TierVIP, LevelManager.Instance.CurrentTier);

		Tap("PromoBannerVIP(Clone)/MainCanvas/CloseButton", 1);
		Tap("m_btnMenuGO", 1);
		GoogleIAB.TestOnlySucceedNextPurchase();
		// Remove Ads: its toast shows, and closing the menu, a placement that shows an ad, shows none
		TextWriter console = Console.Out;
		var seen = new StringWriter();
		Console.SetOut(seen);
		try
		{
			Tap("m_RemoveAdsBtn", 2);
			Assert.NotNull(StandIn.Find("NoAdsCongoPopup(Clone)"));
			Tap("m_btnMenuGO", 1);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.True(GameSaveManager.Instance.RemoveAdsPurchased);
		Assert.Equal(Coins, GameSaveManager.Instance.TotalCoins);
		Assert.Contains("AD Placement :: MenuClose", seen.ToString());
		Assert.Contains("CANNOT SHOW AS REMOVE ADS is PURCHASED", seen.ToString());
		Assert.DoesNotContain("interstitial shown", seen.ToString());

		// Restore Purchases from the settings re-grants the owned Remove Ads (no second toast) and
		// VIP; the consumed coin and candy packs are not re-granted
		Tap("Theme4_Btn1", 1);		// the rate popup that shows instead of the ad: later
		Tap("m_btnMenuGO", 1);
		Tap("m_settingsBtn", 1);
		seen = new StringWriter();
		Console.SetOut(seen);
		try
		{
			Tap("RestoreBtn", 2);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("AdsManager :: OnRemoveAdsPurchased()", seen.ToString());
		Assert.Null(StandIn.Find("NoAdsCongoPopup(Clone)"));
		Assert.Contains("OnVIPTierPurchased - success: True", seen.ToString());
		Assert.Equal(Coins, GameSaveManager.Instance.TotalCoins);
		Assert.Equal(10 + 220, GameSaveManager.Instance.TotalCandy);
	}

	const string AdsOn = @"""adConfig"": {""adInterstitialOn"": true, ""adBannerOn"": true, ""adSkipDays"": 0, ""adProvider"": ""AdMob"",
		""interstitialAdConfig"": {""intInitialAdInterval"": 0, ""intAdInterval"": 0, ""intDeltaInterval"": 0, ""intMaxInterval"": 0,
		""intFrequencyCap"": 9, ""intFrequencyCapLow"": 9, ""intInitialSkipCounter"": 0, ""intSkipStep"": 0}}";

	static void Tap(string name, float wait)
	{
		GameObject go = StandIn.Find(name);
		Assert.True(go != null, "not on screen: " + name);
		StandIn.Tap(go);
		StandIn.Wait(wait);
	}
}
