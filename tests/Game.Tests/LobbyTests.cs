// The lobby: each machine's bet, payout, price and lock; buying a machine with candy and
// switching to it; the time-free window from the config and its expiry; the lock states across starts.
using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>
/// Each test gets its player from Player. The saved prefs skip the welcome screen and mark today's
/// daily bonus as taken, so the start commands lead straight to the slot game and its lobby button.
/// </summary>
public class LobbyTests
{
	/// <summary>
	/// Interstitial ad settings with every interval, skip day and skip counter at zero. They are
	/// spliced into a config object so that the first switch to a newly bought machine logs the
	/// PlayNewMachine interstitial.
	/// </summary>
	const string Ads = "\"adConfig\":{\"adInterstitialOn\":true,\"adSkipDays\":0,\"interstitialAdConfig\":{\"intInitialAdInterval\":0,\"intAdInterval\":0,\"intDeltaInterval\":0,\"intMaxInterval\":0,\"intFrequencyCap\":10,\"intFrequencyCapLow\":10,\"intInitialSkipCounter\":0,\"intSkipStep\":0}}";

	// Candy and coins through the debug panel, then prefs that keep the welcome and daily bonus away
	internal static GameRun Player(string config, int candy)
	{
		// When a config is given, the constructor writes it as parse-config.json before this first
		// start.
		var run = new GameRun(config);
		// In the GameTest debug scene, field 4 takes the coins and field 6 the candy. Save writes
		// them into playerprefs.json, which SetPrefs then reads back.
		run.Play("wait 1;type 4 5000;type 6 " + candy + ";tap Save;wait 0.5", "GameTest");
		// Now has already moved past the first start, so its date is the day the next start runs
		// on. An int value lands under ints and the date string under strings.
		SetPrefs(run, "WelcomeScreen", 1, "DB_LPDate", run.Now.Date.ToString());
		return run;
	}

	internal static void SetPrefs(GameRun run, params object[] kv)
	{
		// playerprefs.json must already exist, which the Save above ensures; File.ReadAllText
		// throws otherwise.
		string file = Path.Combine(run.DataDir, "playerprefs.json");
		JsonNode prefs = JsonNode.Parse(File.ReadAllText(file));
		// kv alternates key and value, so it must hold whole pairs. An int value goes under ints
		// and anything else under strings, replacing any entry already there.
		for (int i = 0; i < kv.Length; i += 2)
		{
			prefs[kv[i + 1] is int ? "ints" : "strings"][(string)kv[i]] = JsonValue.Create(kv[i + 1]);
		}
		File.WriteAllText(file, prefs.ToJsonString());
	}

	[Fact]
	public void BuyingALockedMachineWithCandyUnlocksItSwitchesToItAndKeepsIt()
	{
		// 200 candy against Rio Craze's price of 60 leaves the 140 checked after the purchase.
		var run = Player("{" + Ads + "}", 200);
		run.Play("wait 3;tap m_LaterBtnGO;wait 5;tap m_lobbyBtn;wait 2;screen");
		Assert.Equal("Bet 25 - 500", run.ScreenText("Rio Craze/m_betInfo"));
		Assert.Equal("100K", run.ScreenText("Rio Craze/m_payoutInfo"));
		Assert.Equal("60", run.ScreenText("Rio Craze/m_priceInCandy"));
		Assert.Equal("LOCKED", run.ScreenText("Rio Craze/m_lockIcon/Label"));

		// This second start buys the machine and confirms the switch with Theme3_Btn2. It closes
		// the lobby and plays, so the machine's table and the interstitial are both logged.
		string output = run.Play("wait 3;tap m_LaterBtnGO;wait 5;tap m_lobbyBtn;wait 2;tap Rio Craze/m_themeBtn;wait 1;"
			+ "tap Rio Craze/m_unlockInfoGO/BuyBtn;wait 1;screen;tap Theme3_Btn2;wait 2;tap m_lobbyPopupGO/CloseBtn;wait 2;screen;tap playbtn;wait 4;screen");
		Assert.Contains("Do you want to buy", output);
		Assert.Equal("Hurray, New Slots!", run.ScreenText("MachineUnlockPopup(Clone)/m_titleText"));
		Assert.Equal("140", run.ScreenText("HUD/m_txtTotalCandyGO"));
		Assert.Contains("MachinePrefabs/rio_craze", output);
		Assert.Contains("[Flurry] Interstitial Ad Displayed {Placement=PlayNewMachine}", output);
		Assert.Equal(2, run.PrefInt("Theme"));

		// A third start shows the unlock was kept in the prefs, while Mardi Gras stays locked.
		run.Play("wait 3;tap m_LaterBtnGO;wait 5;screen");
		Assert.Null(run.ScreenText("Rio Craze/m_lockIcon/Label"));
		Assert.Equal("LOCKED", run.ScreenText("Mardi Gras/m_lockIcon/Label"));
	}

	[Fact]
	public void TooLittleCandyIsRefusedAndNothingUnlocks()
	{
		// 10 candy is below Mardi Gras's price, so the buy is refused.
		var run = Player(null, 10);
		run.Play("wait 3;tap m_LaterBtnGO;wait 5;tap m_lobbyBtn;wait 2;tap Mardi Gras/m_themeBtn;wait 1;tap Mardi Gras/m_unlockInfoGO/BuyBtn;wait 1;screen");
		Assert.Equal("GET MORE CANDY!", run.ScreenText("m_genericPopupGO/m_titleTxtGO"));
		Assert.Equal("LOCKED", run.ScreenText("Mardi Gras/m_lockIcon/Label"));
		// ThemeDetails is stored as one JSON string per player, and each machine keeps its
		// Unlocked flag as text.
		Assert.Contains("\"Mardi_Gras\":{\"Unlocked\":\"False\"", run.Prefs()["ThemeDetails"]);
	}

	[Fact]
	public void AMachineFreeTodayCanBePlayedAndOnceItsWindowEndsTheGameGoesBackToFunFair()
	{
		string today = GameRun.Day.ToString("dd-MM");
		// Today's day-month as both ends of the window makes Mardi Gras free for this day only. A
		// configFetchTTL of 0 makes each start read the config file again.
		var run = Player("{\"configFetchTTL\":0,\"machineInfo\":{\"Mardi_Gras\":{\"free-start\":\"" + today + "\",\"free-end\":\"" + today + "\"}}}", 10);
		run.Play("wait 3;tap m_LaterBtnGO;wait 5;screen;tap playbtn;wait 4");
		Assert.Equal("Hurray, Play Free!", run.ScreenText("MachineUnlockPopup(Clone)/m_titleText"));
		Assert.Equal("Free for", run.ScreenText("Mardi Gras/m_freeTimeInfoGO/m_freeInfoText"));
		Assert.Equal(1, run.PrefInt("Theme"));

		// The rewritten window no longer holds today, so the next start finds the machine expired
		// and sets Theme back to 0.
		File.WriteAllText(Path.Combine(run.DataDir, "parse-config.json"), "{\"configFetchTTL\":0,\"machineInfo\":{\"Mardi_Gras\":{\"free-start\":\"01-01\",\"free-end\":\"01-01\"}}}");
		string output = run.Play("wait 3;tap m_LaterBtnGO;wait 6;screen");
		Assert.Contains("Mardi_Gras expired. Switching to Default Theme", output);
		Assert.Equal(0, run.PrefInt("Theme"));
		Assert.Equal("LOCKED", run.ScreenText("Mardi Gras/m_lockIcon/Label"));
	}

	[Fact]
	public void ReachingTheMachinesLevelUnlocksIt()
	{
		var run = new GameRun();
		// The saved debug values leave one spin after the start bonus enough to bring the player
		// to level 3, where Mardi Gras unlocks and Rio Craze does not.
		run.Play("wait 1;type 4 5000;type 10 300;tap Save;wait 0.5", "GameTest");
		run.Play("wait 3;tap m_LaterBtnGO;wait 5;tap m_collectBtn;wait 3;tap m_btnSpinGO;wait 8;screen;tap m_lobbyBtn;wait 2;tap Mardi Gras/m_themeBtn;wait 5");
		Assert.Equal("LVL 3", run.ScreenText("m_levelInfoBarHUDGO/LevelText"));
		Assert.Null(run.ScreenText("Mardi Gras/m_lockIcon/Label"));
		Assert.Equal("LOCKED", run.ScreenText("Rio Craze/m_lockIcon/Label"));
		// Its tile now switches to it: the scene reloads with its table
		Assert.Contains("Theme :: MachinePrefabs/mardi_gras", run.Output);
		Assert.Equal(1, run.PrefInt("Theme"));
	}
}
