// Ads, rewarded videos, earning candy, free coins, the HUD bonus and sharing, from the program's start.
using System;
using System.IO;
using Xunit;

public class AdsAndRewardsTests
{
	/// <summary>
	/// Script prefix used by most tests to reach the slot machine before their own steps. Steps are
	/// separated by semicolons, and wait takes seconds.
	/// </summary>
	const string ToTheMachine = "wait 3;tap m_LaterBtnGO;wait 6;tap m_collectBtn;wait 2;";
	/// <summary>
	/// Zero intervals and skip counters let every gate open at once. That leaves only the frequency
	/// cap of 2 and the StatsClose exclusion to stop interstitials.
	/// </summary>
	const string AdConfig = @"{""adConfig"": {""adInterstitialOn"": true, ""adLaunchIntOn"": true, ""adBannerOn"": true, ""adSkipDays"": 0,
		""adProvider"": ""AdMob"", ""launchAdConfig"": {""launchInitialSkipCounter"": 0, ""launchSkipStep"": 0},
		""interstitialAdConfig"": {""intInitialAdInterval"": 0, ""intAdInterval"": 0, ""intDeltaInterval"": 0, ""intMaxInterval"": 0,
		""intFrequencyCap"": 2, ""intFrequencyCapLow"": 1, ""intInitialSkipCounter"": 0, ""intSkipStep"": 0, ""intExcludedPlacementIds"": [""StatsClose""]}}}";
	/// <summary>
	/// The values are picked so the sums can be traced: 10 starting candy + hudCnd 2 + watchVid 5 +
	/// fbLike 7 + twFollow 8 + rateGame 9 = 41.
	/// </summary>
	const string Rewards = @"{""rwdInfo"": {""hudCoi"": 300, ""hudCnd"": 2, ""watchVid"": 5, ""fbLike"": 7, ""twFollow"": 8, ""rateGame"": 9, ""shareSrc"": 20, ""shareTgt"": 15}}";

	[Fact]
	public void InterstitialsShowAsTheGatesAllowAndTheBannerShowsAndHides()
	{
		// The JSON given to GameRun is the game config for that run.
		var run = new GameRun(AdConfig);
		run.Play(ToTheMachine + "tap m_lobbyBtn;wait 2;tap CloseBtn;wait 2;tap m_statsBtn;wait 1;tap m_closeStatsPopupBtn;wait 2;" +
			"tap m_btnMenuGO;wait 1;tap m_btnMenuGO;wait 2;tap m_lobbyBtn;wait 1;tap CloseBtn;wait 2");
		Assert.Contains("[Ads] AdMob interstitial shown: YOUR_ADMOB_LAUNCH_AD_UNIT_ID", run.Output);
		Assert.Contains("[Ads] AdMob banner shown at Bottom", run.Output);
		Assert.Contains("[Ads] AdMob banner hidden", run.Output);
		Assert.Contains("CANNOT SHOW AS THE PLACEMENT IS IN EXCLUDED PLACEMENT : StatsClose", run.Output);
		// LobbyClose and MenuClose show; the cap of 2 stops the second LobbyClose
		Assert.Equal(2, Count(run.Output, "[Ads] AdMob interstitial shown: YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID"));
	}

	[Fact]
	public void NoAdShowsInsideTheFirstDaysOfPlay()
	{
		// Removing the key together with its comma keeps the JSON valid. Without adSkipDays, the
		// assertions show the game treats the player as inside the initial skip days.
		var run = new GameRun(AdConfig.Replace(@"""adSkipDays"": 0,", ""));
		run.Play(ToTheMachine + "tap m_lobbyBtn;wait 2;tap CloseBtn;wait 2");
		Assert.Contains("CANNOT SHOW AS IT IS IN INITIAL SKIP DAYS", run.Output);
		Assert.DoesNotContain("[Ads] AdMob interstitial shown", run.Output);
		Assert.DoesNotContain("[Ads] AdMob banner shown", run.Output);
	}

	[Fact]
	public void AVideoFromTheAutoSpinPopupGrantsTheAutoSpinsItNames()
	{
		var run = new GameRun();
		// hold presses for 1.5 seconds. screen records the visible texts that ScreenText reads
		// later.
		run.Play(ToTheMachine + "hold m_btnSpinGO 1.5;wait 1;tap m_aSRewardVideoGO;wait 1;screen;tap Theme2_Btn1;wait 1;screen");
		Assert.Contains("[Ads] AdColony rewarded video finished: YOUR_ADCOLONY_AS_ZONE_ID, reward 10 Auto Spins", run.Output);
		Assert.Contains("m_titleTxtGO: 10 AUTO SPINS", run.Output);
		Assert.StartsWith("AUTO SPINS", run.ScreenText("HUD/m_txtInfoGO"));
	}

	[Fact]
	public void AVideoWithNoRewardShowsTheUnavailableMessage()
	{
		var run = new GameRun();
		// An empty zones object is written before Play, so the video finishes with no reward and
		// the OOPS popup shows instead of auto spins.
		File.WriteAllText(Path.Combine(run.DataDir, "adcolony-zones.json"), "{}");
		run.Play(ToTheMachine + "hold m_btnSpinGO 1.5;wait 1;tap m_aSRewardVideoGO;wait 1;screen");
		Assert.Equal("OOPS!", run.ScreenText("m_genericPopupGO/m_titleTxtGO"));
		Assert.Contains("unavailable!", run.ScreenText("m_genericPopupGO/m_msgTxtGO"));
		Assert.DoesNotContain("AUTO SPINS", run.ScreenText("HUD/m_txtInfoGO"));
	}

	[Fact]
	public void EarnCandyCreditsEachWayOnceAndOpensItsPage()
	{
		var run = new GameRun(Rewards);
		// Saved prefs written before Play are what the run starts from.
		File.WriteAllText(Path.Combine(run.DataDir, "playerprefs.json"), "{\"ints\":{\"SessionId\":5},\"floats\":{},\"strings\":{}}");
		// Twitter, Facebook and RateUs are each tapped twice. The counts of 1 below show that the
		// second tap neither opens a page again nor credits again. SyncTests.Online gives the run
		// a connection; without it (as in the next test) Facebook only shows a toast.
		string output = run.Play(ToTheMachine + "wait 5;tap CollectButton;wait 1;tap CandyEarnButton;wait 2;tap RewardedVideo;wait 2;" +
			"tap Twitter;wait 1;tap Twitter;wait 1;tap Facebook;wait 1;tap Facebook;wait 1;tap RateUs;wait 1;tap RateUs;wait 1;" +
			"tap OfferWall;wait 2;tap InviteFriends;wait 2;screen", env: SyncTests.Online);
		Assert.Contains("[Ads] Chartboost rewarded video completed: Default, reward 5", output);
		Assert.Equal(1, Count(output, "OpenURL: fb://page/"));
		Assert.Equal(1, Count(output, "OpenURL: https://twitter.com/"));
		Assert.Equal(1, Count(output, "OpenURL: market://details"));
		Assert.Contains("[Ads] Fyber offer wall shown: Candy", output);
		Assert.Contains("[Branch] link http://localhost/branch/1 (invite-hudbonus, share-dialog)", output);
		// 10 at start, 2 from the HUD bonus, then 5 + 7 + 8 + 9
		Assert.Equal("41", run.ScreenText("HUD/m_txtTotalCandyGO"));
	}

	[Fact]
	public void WithoutInternetALikeGivesNothing()
	{
		var run = new GameRun(Rewards);
		File.WriteAllText(Path.Combine(run.DataDir, "playerprefs.json"), "{\"ints\":{\"SessionId\":5},\"floats\":{},\"strings\":{}}");
		run.Play(ToTheMachine + "wait 5;tap CollectButton;wait 1;tap CandyEarnButton;wait 2;tap Facebook;wait 1;screen");
		Assert.DoesNotContain("OpenURL: fb://", run.Output);
		Assert.Equal("No Internet! Try again later", run.ScreenText("m_toastGO/text"));
		// 10 starting candy + 2 from the HUD bonus. The Facebook tap adds nothing.
		Assert.Equal("12", run.ScreenText("HUD/m_txtTotalCandyGO"));
	}

	[Fact]
	public void FreeCoinsPayTheConfigTimesTheTierThenWaitForTheirTimer()
	{
		var run = new GameRun("{\"startingBalance\": 100, \"freeCoins\": 300, \"freeCoinsTimer\": 60}");
		// 100 + 300 from the first tap = 400. The second tap pays nothing while the timer runs.
		run.Play(ToTheMachine + "tap m_btnBetMaxGO;wait 2;tap m_freeCoinsBtn;wait 3;tap m_freeCoinsBtn;wait 3;screen");
		Assert.Equal("400", run.ScreenText("HUD/m_txtTotalCoinsGO"));
		Assert.Matches("^00:0[01]:", run.ScreenText("m_freeCoinsTimerValueTxtGO"));

		// Its timer over, the button pays again
		string prefs = File.ReadAllText(Path.Combine(run.DataDir, "playerprefs.json"));
		// Two minutes before the run's clock, in DateTime.ToString form. The regex puts this into
		// the saved FreeCoinsTime so the next Play finds the timer over.
		string past = run.Now.AddMinutes(-2).ToString();
		File.WriteAllText(Path.Combine(run.DataDir, "playerprefs.json"),
			System.Text.RegularExpressions.Regex.Replace(prefs, "\"FreeCoinsTime\": \"[^\"]*\"", "\"FreeCoinsTime\": \"" + past + "\""));
		// The second Play skips the m_collectBtn tap of ToTheMachine. One more payment of 300
		// makes 700.
		run.Play("wait 3;tap m_LaterBtnGO;wait 6;tap m_btnBetMaxGO;wait 2;tap m_freeCoinsBtn;wait 3;screen");
		Assert.Equal("700", run.ScreenText("HUD/m_txtTotalCoinsGO"));
	}

	[Fact]
	public void TheHudBonusPaysWhenItsTimerHasEnded()
	{
		var run = new GameRun(Rewards);
		// A last collect three hours ago leaves the HUD bonus ready at start. After collecting,
		// the timer restarts near two hours, hence 1h:59m.
		File.WriteAllText(Path.Combine(run.DataDir, "playerprefs.json"),
			"{\"ints\":{},\"floats\":{},\"strings\":{\"HUDBonusCollectTime\":\"" + run.Now.AddHours(-3) + "\"}}");
		run.Play(ToTheMachine + "wait 5;tap CollectButton;wait 1;screen;wait 3;screen");
		Assert.Contains("BonusManager::OnCollectBonusClick() coins=300 candy=2", run.Output);
		// 300 bonus coins on a balance that was 5,000 before.
		Assert.Equal("5,300", run.ScreenText("HUD/m_txtTotalCoinsGO"));
		Assert.Equal("12", run.ScreenText("HUD/m_txtTotalCandyGO"));
		Assert.StartsWith("1h:59m:", run.ScreenText("m_bonusBarHUDGO/m_timerText"));
	}

	[Fact]
	public void TheShareSliderAndTheMenuShareALink()
	{
		var run = new GameRun();
		// seed 1 fixes the spin result, so the share slider text is the same each run.
		run.Play(ToTheMachine + "tap m_btnSpinGO;wait 5;screen;tap m_shareRemainderGO/ShareBtn;wait 1;tap m_btnMenuGO;wait 1;tap m_shareBtn;wait 1;tap ShareViaBtn;wait 1", seed: 1);
		Assert.Contains("Carnival Begins", run.ScreenText("m_shareRemainderGO/m_shareTxt"));
		Assert.Contains("[Branch] link http://localhost/branch/1 (Share-Slider-Ach, share-dialog)", run.Output);
		Assert.Contains("[Branch] link http://localhost/branch/2 (Share-Menu, share-dialog)", run.Output);
	}

	[Fact]
	public void SharingAJackpotSendsItsScreenshotWithTheLink()
	{
		// The debug panel forces a jackpot of 62,500
		var run = new GameRun();
		run.Play("wait 1;type 4 50000;tap 12;tap Save;wait 0.5;tap LoadGame;wait 6;tap m_collectBtn;wait 2;tap m_btnSpinGO;wait 12;tap m_shareRemainderGO/ShareBtn;wait 2", "GameTest");
		Assert.Contains("image=" + Path.Combine(run.DataDir, "Screenshot.png"), run.Output);
		Assert.Contains("[Branch] link http://localhost/branch/1 (Share-Slider-Jackpot, share-dialog)", run.Output);
		// Percent-encoded "$62,500 JACKPOT" in the shared link text.
		Assert.Contains("%2462%2C500%20JACKPOT", run.Output);
	}

	[Fact]
	public void AReferralRewardIsCreditedOnce()
	{
		var run = new GameRun();
		// 25 candy waiting as a referral credit at start. With the 10 starting candy, the total
		// reaches 35.
		File.WriteAllText(Path.Combine(run.DataDir, "branch-credits.json"), "{\"Candy\": 25}");
		run.Play(ToTheMachine + "wait 1;screen;tap CollectBtn;wait 3;screen");
		Assert.Equal("25", run.ScreenText("ShareRewardPopup(Clone)/Info/Quantity"));
		Assert.Equal("35", run.ScreenText("HUD/m_txtTotalCandyGO"));
		// The same data folder is played again. No popup and an unchanged 35 show the credit was
		// used up by the first run.
		run.Play("wait 3;tap m_LaterBtnGO;wait 6;screen");
		Assert.DoesNotContain("ShareRewardPopup", run.Output);
		Assert.Equal("35", run.ScreenText("HUD/m_txtTotalCandyGO"));
	}

	/// <summary>
	/// Counts overlapping matches, because each search starts one character after the last hit:
	/// "aa" in "aaa" gives 2.
	/// </summary>
	static int Count(string text, string part)
	{
		int n = 0;
		for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1)) n++;
		return n;
	}
}
