// Stats, settings, help, tutorial, levels and XP, achievements, leaderboards, profile,
// reached from the slot game's HUD and menu.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Most tests begin as a new player. FirstStart adds the collect tap that a first start needs, and
/// Start alone serves the starts that follow on the same data folder.
/// </summary>
public class MenusTests
{
	const string Start = "wait 3;tap m_LaterBtnGO;wait 5;";
	const string FirstStart = Start + "tap m_collectBtn;wait 3;";

	/// <summary>
	/// Each of the n spins is followed by taps on the level-up popup's CollectBtn and on closebtn.
	/// This lets the same string serve whichever spins happen to reach a new level.
	/// </summary>
	static string Spins(int n)
	{
		return string.Concat(Enumerable.Repeat("tap m_btnSpinGO;wait 5;tap LevelManager/m_levelUpPopupGO/CollectBtn;wait 1;tap closebtn;", n));
	}

	/// <summary>
	/// Regex.Escape makes the text match literally. The tests use this count to show that a popup
	/// printed by one screen command is absent from the next, once it has been closed.
	/// </summary>
	static int Count(string output, string text)
	{
		return Regex.Matches(output, Regex.Escape(text)).Count;
	}

	[Fact]
	public void StatsShowTheSessionAndAllTimeSpinsKeptAcrossStarts()
	{
		var run = new GameRun();
		// 23:00 on the test day, so the three spins fall on that day.
		run.Now = GameRun.Day.Date.AddHours(23);
		run.Play(FirstStart + Spins(3) + "tap m_statsBtn;wait 1;screen");
		Assert.Equal("3", run.ScreenText("m_statsPopupGO/spinsSessionValue"));
		Assert.Equal("Longest Losing Streak", run.ScreenText("m_statsPopupGO/miscStatFiveLabel"));

		// the next morning, yesterday holds the 3 spins of last night
		run.Now = GameRun.Day.Date.AddHours(32);
		run.Play(Start + "wait 3;tap Jar2;wait 8;tap m_collectButton;wait 3;" + Spins(2) + "tap m_statsBtn;wait 1;screen;tap m_closeStatsPopupBtn;wait 1;screen");
		Assert.Equal("2", run.ScreenText("m_statsPopupGO/spinsSessionValue"));
		Assert.Equal("5", run.ScreenText("m_statsPopupGO/spinsTotalValue"));
		// The second screen, taken after the stats popup is closed, no longer lists the popup, so
		// the count is 1.
		Assert.Equal(1, Count(run.Output, "m_statsPopupGO/spinsTotalValue"));
		// Stats_StatsData holds each period as a name followed by semicolon-separated values. The
		// all-time spins are 3 + 2, and Yesterday keeps the previous night's 3.
		Assert.Contains("AllTime;5;", run.Prefs()["Stats_StatsData"]);
		Assert.Contains("Yesterday;3;", run.Prefs()["Stats_StatsData"]);
	}

	[Fact]
	public void FromTheThirdStartTheStatsSliderShowsItsItemsAndOpensTheStats()
	{
		var run = new GameRun();
		run.Play(Start + "wait 1");
		run.Play(Start + "wait 1");
		// On the third start, the first screen still shows the slider's prompt. After tapping
		// SliderBg, the last screen shows other text.
		run.Play(Start + Spins(40) + "screen;tap SliderBg;wait 1;screen;tap SliderStatsBtn;wait 1;screen");
		Assert.Contains("StatsSlider/SliderText: Tap To View Stats", run.Output);
		Assert.NotEqual("Tap To View Stats", run.ScreenText("StatsSlider/SliderText"));
		Assert.Contains("Stats Btn Pressed {Placement=StatsSlider}", run.Output);
		Assert.NotNull(run.ScreenText("m_statsPopupGO/spinsSessionValue"));
	}

	[Fact]
	public void SettingsTogglesMuteAndSetTheirPrefsAndTheMuteIsKept()
	{
		var run = new GameRun();
		// SoundBtn is tapped twice, so sound returns to on and SFXMute is 0, while music stays
		// muted.
		run.Play(FirstStart + "tap m_btnMenuGO;wait 1;tap m_settingsBtn;wait 1;tap MusicBtn;tap SoundBtn;tap SoundBtn;tap NotificationsBtn;tap SessionMBtn;wait 1;screen");
		Assert.Equal("OFF", run.ScreenText("m_settingsPopupGO/MusicBtn/Off"));
		Assert.Null(run.ScreenText("m_settingsPopupGO/SoundBtn/Off"));
		Assert.Equal(1, run.PrefInt("MusicMute"));
		Assert.Equal(0, run.PrefInt("SFXMute"));
		Assert.Equal(1, run.PrefInt("Notif_Enabled"));
		Assert.Equal(1, run.PrefInt("SESSIONM_SETTINGS_USEROFF"));

		run.Play(Start + "tap m_btnMenuGO;wait 1;tap m_settingsBtn;wait 1;screen");
		// The next start reads MusicMute back at Awake, and the settings popup shows music off
		// again.
		Assert.Contains("AudioManager::Awake - MusicMute: True", run.Output);
		Assert.Equal("OFF", run.ScreenText("m_settingsPopupGO/MusicBtn/Off"));
	}

	[Fact]
	public void LoyaltyRewardsComePastTheConfiguredSpinsOpenThePortalAndStayOffOnceTurnedOff()
	{
		// Loyalty rewards turn on after 2 spins, but the first start with 3 spins neither turns
		// them on nor shows the portal.
		var run = new GameRun("{\"sessm\": {\"on\": true, \"delay\": true, \"sess\": 99, \"days\": 99, \"spins\": 2}}");
		run.Play(FirstStart + Spins(3) + "tap m_sessionMBtn;wait 1");
		Assert.DoesNotContain("SESSIONM TURNED ON", run.Output);
		Assert.DoesNotContain("[SessionM] portal shown", run.Output);

		run.Play(Start + "tap m_sessionMBtn;wait 1;tap m_btnMenuGO;wait 1;tap m_settingsBtn;wait 1;tap SessionMBtn;wait 1");
		Assert.Contains("[SessionM] action visit x1", run.Output);
		Assert.Contains("AVAILABLE & VALID USER. SHOW BUTTONS", run.Output);
		Assert.Contains("[SessionM] portal shown", run.Output);
		Assert.Equal(0, run.PrefInt("SESSIONM_SETTINGS_USEROFF"));

		run.Play(Start + "tap m_sessionMBtn;wait 1");
		Assert.Contains("SessionM Settings OFF.", run.Output);
		Assert.DoesNotContain("[SessionM] portal shown", run.Output);
	}

	[Fact]
	public void HelpSupportOpensTheMailWithThePlayersDetails()
	{
		var run = new GameRun();
		run.Play(FirstStart + Spins(1) + "tap m_btnMenuGO;wait 1;tap m_helpBtn;wait 1;tap SupportBtn;wait 1");
		// Single throws unless exactly one mailto line was printed. The body is URL-encoded, so
		// "Total Spins: 1" appears as percent escapes.
		string url = run.Output.Split('\n').Single(l => l.StartsWith("OpenURL: mailto:"));
		Assert.Contains("Total%20Spins%3A%201", url);
	}

	[Fact]
	public void TheTutorialKeepsItsStepAndFromHelpRestartsSkipsTheLoyaltyStepAndEnds()
	{
		var run = new GameRun();
		// Two Next taps show the third step while CurrTutorialStep holds 2, and that step stays
		// saved for the next start.
		run.Play(FirstStart + "tap m_btnTutorialHUDGO;wait 2;tap TutorialNextBtn;wait 1;tap TutorialNextBtn;wait 1;screen");
		Assert.Equal("Spins give XP: level up for coins and candy", run.ScreenText("m_tutorial/Step3/Text"));
		Assert.Equal(2, run.PrefInt("CurrTutorialStep"));
		Assert.Equal(0, run.PrefInt("TutorialFinished"));

		// Started from help, the tutorial begins again at Step1. The three Next taps reach Step5
		// without Step4 being shown, and one more tap ends it.
		run.Play(Start + "tap m_btnMenuGO;wait 1;tap m_helpBtn;wait 1;tap TutorialBtn;wait 2;screen;" +
			"tap TutorialNextBtn;wait 1;tap TutorialNextBtn;wait 1;tap TutorialNextBtn;wait 1;screen;tap TutorialNextBtn;wait 1");
		Assert.Contains("m_tutorial/Step1/Text", run.Output);
		Assert.DoesNotContain("m_tutorial/Step4/Text", run.Output);
		Assert.Contains("m_tutorial/Step5/Text", run.Output);
		Assert.Contains("Tutorial Done", run.Output);
		Assert.Equal(1, run.PrefInt("TutorialFinished"));
		Assert.Equal(0, run.PrefInt("CurrTutorialStep"));
	}

	[Fact]
	public void ASpinThatReachesTier2PaysTheDoubledLevelRewardAndTheLevelIsKept()
	{
		var run = new GameRun();
		// Seeded at level 9 with 4495 XP, one spin's 10 XP brings the total to 4505. That reaches
		// level 10 and tier 2, where the level reward is doubled to 10,000.
		System.IO.File.WriteAllText(System.IO.Path.Combine(run.DataDir, "playerprefs.json"),
			"{\"ints\":{\"LEVEL\":9,\"XP\":4495},\"floats\":{},\"strings\":{}}");
		run.Play(FirstStart + "tap m_btnSpinGO;wait 6;screen;tap CollectBtn;wait 3;tap m_levelInfoBarHUDGO/Collider;wait 1;screen;" +
			"tap LevelManager/m_levelInfoPopupGO/CloseBtn;wait 1;screen");
		Assert.Contains("ReelSpin +10 XP. Total XP: 4505", run.Output);
		Assert.Equal("LEVEL 10", run.ScreenText("m_levelUpPopupGO/LevelText"));
		Assert.Equal("10,000", run.ScreenText("m_levelUpPopupGO/CoinsText"));
		Assert.Equal("Tier 2", run.ScreenText("m_levelUpPopupGO/TierText"));
		Assert.Equal("Coin Rewards x2  Candy Rewards x1", run.ScreenText("m_levelInfoPopupGO/MultiplierText"));
		Assert.Equal(1, Count(run.Output, "m_levelInfoPopupGO/MultiplierText"));
		// The Tier 2 shown in the popup is kept as TIER 1.
		Assert.Equal(1, run.PrefInt("TIER"));

		run.Play(Start + "screen");
		Assert.Equal("LVL 10", run.ScreenText("m_levelInfoBarHUDGO/LevelText"));
		Assert.Equal("XP 4505 / 5500", run.ScreenText("m_levelInfoBarHUDGO/XPText"));
	}

	[Fact]
	public void AchievementsAskForSignInThenShowAndAnAchievementEarnedSignedOutIsReportedAtSignIn()
	{
		var run = new GameRun();
		// Opened while signed out, the leaderboard brings the GET ONLINE popup. After the taps
		// that follow, both the leaderboard and the achievements are shown.
		run.Play(FirstStart + Spins(1) + "tap m_btnLeaderBoardsGO;wait 1;screen;tap Theme3_Btn2;wait 5;resume;wait 1;tap m_btnAchievementsGO;wait 1");
		Assert.Equal("GET ONLINE!", run.ScreenText("m_genericPopupGO/m_titleTxtGO"));
		Assert.Contains("[Social] leaderboard shown", run.Output);
		Assert.Contains("[Social] achievements shown", run.Output);
		// The achievement earned while signed out is unlocked first and reported only later, at
		// sign-in.
		Assert.True(run.Output.IndexOf("CarnivalBegins unlocked") < run.Output.IndexOf("[Social] achievement "));
		Assert.StartsWith("2", run.Prefs()["ACHStatus"]);
	}

	[Fact]
	public void TheFirstJackpotWonSignedInReportsJackpotJoyAtOnce()
	{
		// The debug panel forces a jackpot; the player signs in from the menu, closes it and spins
		var run = new GameRun();
		// Field 4 gives 50,000 coins and tap 12 forces the jackpot. LoadGame then opens the slot
		// game from the debug scene.
		run.Play("wait 1;type 4 50000;tap 12;tap Save;wait 0.5;tap LoadGame;wait 6;tap m_collectBtn;wait 2;"
			+ "tap m_btnMenuGO;wait 1;tap m_GPSSignInBtn;wait 3;tap m_btnMenuGO;wait 2;tap m_btnSpinGO;wait 12;screen", "GameTest");
		Assert.Equal("JACKPOT!", run.ScreenText("m_jackPotAnimGO/Label"));
		int unlocked = run.Output.IndexOf("JackpotJoy unlocked");
		Assert.True(unlocked > run.Output.IndexOf("[Social] signed in"));
		// The search starts at the unlock, so this checks that a report follows it in the same
		// start.
		Assert.True(run.Output.IndexOf("[Social] achievement ", unlocked) > unlocked);
		Assert.Contains("JackpotJoy reported: True", run.Output);
	}

	[Fact]
	public void TheProfilePopupOpensAndCloses()
	{
		var run = new GameRun();
		run.Play(FirstStart + "tap m_ProfileMenuBtn;wait 1;screen;tap ProfileManager/m_profilePopupGO/CloseBtn;wait 1;screen");
		Assert.Equal("LEVEL 1", run.ScreenText("m_profilePopupGO/m_levelText"));
		// After CloseBtn, the second screen no longer lists the profile popup, so the count is 1.
		Assert.Equal(1, Count(run.Output, "m_profilePopupGO/m_levelText"));
	}
}
