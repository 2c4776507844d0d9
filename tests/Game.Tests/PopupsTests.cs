// Rate us, quit, What's New, the clock check, and the debug scenes (GameTest, Loading).
using System;
using Xunit;

public class PopupsTests
{
	[Fact]
	public void TheFifthSessionAsksForARatingAndLaterPutsItOff()
	{
		var run = new GameRun();
		// The GameTest debug scene saves 100,000 coins and 20 candy; setting the last bonus date
		// to today keeps the daily bonus screen shut, so each start script reaches the lobby.
		run.Play("wait 1;type 4 100000;type 6 20;tap Save;wait 0.5", "GameTest");
		LobbyTests.SetPrefs(run, "SessionId", 3, "WelcomeScreen", 1, "DB_LPDate", run.Now.Date.ToString());
		run.Play("wait 3;tap m_LaterBtnGO;wait 8;screen");
		Assert.Null(run.ScreenText("m_genericPopupGO/m_titleTxtGO"));

		// Only this second start shows the rating popup, and tapping Theme4_Btn1 on it sets
		// Rate_Later to 1 while Rate_IsDone stays 0.
		run.Play("wait 3;tap m_LaterBtnGO;wait 8;screen;tap Theme4_Btn1;wait 1");
		Assert.Equal("RATE GAME!", run.ScreenText("m_genericPopupGO/m_titleTxtGO"));
		Assert.Equal(1, run.PrefInt("Rate_Later"));
		Assert.Equal(0, run.PrefInt("Rate_IsDone"));
	}

	[Fact]
	public void BackAsksToQuitNoStaysAndYesQuits()
	{
		var run = LobbyTests.Player(null, 10);
		// Back opens the QUIT popup twice: Theme3_Btn1 answers No and the lobby stays, Theme3_Btn2
		// answers Yes and the game quits.
		string output = run.Play("wait 3;tap m_LaterBtnGO;wait 6;back;wait 1;screen;tap Theme3_Btn1;wait 1;back;wait 1;tap Theme3_Btn2;wait 1;screen");
		Assert.Equal("QUIT", run.ScreenText("m_genericPopupGO/m_titleTxtGO"));
		Assert.Contains("Quit Button Action {Name=No}", output);
		Assert.Contains("Quit Button Action {Name=Yes}", output);
		Assert.Contains("GameStats ::  Application Quit Called", output);
		// The last screen command prints no HUD after Yes, which shows the lobby is gone.
		Assert.DoesNotContain("HUD/m_txtTotalCoinsGO", output.Substring(output.IndexOf("{Name=Yes}")));
	}

	[Fact]
	public void ANewerVersionOffersTheUpgradeAndBelowTheForcedVersionOnlyUpdate()
	{
		GameRun offered = SecondStartWith("1.0.0");
		Assert.Equal("NEW VERSION", offered.ScreenText("m_genericPopupGO/m_titleTxtGO"));
		Assert.Equal("Later", offered.ScreenText("m_genericPopupGO/Theme3_Btn1/Label"));
		Assert.Equal("Update", offered.ScreenText("m_genericPopupGO/Theme3_Btn2/Label"));

		GameRun forced = SecondStartWith("2.0");
		Assert.Equal("Update", forced.ScreenText("m_genericPopupGO/Theme3_Btn1/Label"));
		Assert.Null(forced.ScreenText("m_genericPopupGO/Theme3_Btn2/Label"));
		Assert.Contains("OpenURL: market://details", forced.Output);
	}

	/// <summary>
	/// latestVersion 9.9.9 is above the installed 1.5.8, so the update popup opens. Against
	/// forceBelowVersion 1.0.0 the game is newer, so Later and Update are offered. Against 2.0 it
	/// is older, so the sole button is Update, and tapping it opens the store link.
	/// </summary>
	static GameRun SecondStartWith(string forceBelowVersion)
	{
		var run = new GameRun("{\"versionInfo\":{\"latestVersion\":\"9.9.9\",\"forceBelowVersion\":\"" + forceBelowVersion + "\"}}");
		// The first start goes through the new-player screens; the popup is read on the second
		// start.
		run.Play("wait 3;tap m_LaterBtnGO;wait 6;tap m_collectBtn;wait 3");
		run.Play("wait 3;tap m_LaterBtnGO;wait 8;screen;tap Theme3_Btn1;wait 1");
		return run;
	}

	[Fact]
	public void WhatsNewShowsOnceAfterAnUpdateFromAnOlderVersion()
	{
		var run = LobbyTests.Player(null, 10);
		// 1.4.0 is older than 1.5.8, so What's New opens once and 1.5.8 is written back, which
		// keeps it shut on the next start.
		LobbyTests.SetPrefs(run, "GameCurrVersion", "1.4.0");
		run.Play("wait 3;tap m_LaterBtnGO;wait 6;screen;tap WhatsNew(Clone)/CloseBtn;wait 1");
		Assert.Equal("WHAT'S NEW", run.ScreenText("WhatsNew(Clone)/Title"));
		Assert.Equal("1.5.8", run.Prefs()["GameCurrVersion"]);

		run.Play("wait 3;tap m_LaterBtnGO;wait 6;screen");
		Assert.Null(run.ScreenText("WhatsNew(Clone)/Title"));
	}

	[Fact]
	public void ALastPlayedDateInTheFutureFlagsThePlayerAndNoCoinsAreKept()
	{
		var run = LobbyTests.Player(null, 10);
		// A last played date three days ahead raises SCORE/DATE ERROR. The coins from the spin
		// show on screen, but the next start is back at 5,000 and flagged again.
		LobbyTests.SetPrefs(run, "Stats_LastPlayedDate", run.Now.AddDays(3).ToString());
		run.Play("wait 3;tap m_LaterBtnGO;wait 6;screen;tap Theme3_Btn1;wait 1;tap m_btnSpinGO;wait 6;screen");
		Assert.Equal("SCORE/DATE ERROR!", run.ScreenText("m_genericPopupGO/m_titleTxtGO"));
		Assert.NotEqual("5,000", run.ScreenText("HUD/m_txtTotalCoinsGO"));

		run.Play("wait 3;tap m_LaterBtnGO;wait 6;screen");
		Assert.Equal("5,000", run.ScreenText("HUD/m_txtTotalCoinsGO"));
		Assert.Equal("SCORE/DATE ERROR!", run.ScreenText("m_genericPopupGO/m_titleTxtGO"));
	}

	[Fact]
	public void TheDebugPanelSavesItsValuesForcesAJackpotAndLoadsTheGame()
	{
		var run = new GameRun();
		run.Play("wait 1;type 10 250;tap Save;wait 0.5", "GameTest");
		Assert.Equal(250, run.PrefInt("XP"));
		// Per the Wins/Jackpot event and the JACKPOT! label, tapping 12 before Save makes the next
		// spin a jackpot.
		string output = run.Play("wait 1;type 4 50000;tap 12;tap Save;wait 0.5;tap LoadGame;wait 6;tap m_collectBtn;wait 2;tap m_btnSpinGO;wait 8;screen", "GameTest");
		Assert.Contains("{category=Wins, action=Won, label=Jackpot", output);
		Assert.Equal("JACKPOT!", run.ScreenText("m_jackPotAnimGO/Label"));
		Assert.Contains("[Flurry] Splash Screen", run.Play("wait 1;tap Home;wait 2", "GameTest"));
	}

	[Fact]
	public void TheLoadingSceneAddsTheSlotGameAfterASecond()
	{
		var run = new GameRun();
		// At 0.5 seconds the HUD is not there yet; a run that waits 2 seconds finds it.
		run.Play("wait 0.5;screen", "Loading");
		Assert.Null(run.ScreenText("HUD/m_txtTotalCoinsGO"));
		run.Play("wait 2;screen", "Loading");
		Assert.Equal("Loading ...", run.ScreenText("Loading/m_loading/Text"));
		Assert.NotNull(run.ScreenText("HUD/m_txtTotalCoinsGO"));
	}
}
