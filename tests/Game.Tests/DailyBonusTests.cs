// The daily bonus from the program's start, with the last bonus date written into the prefs.
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class DailyBonusTests
{
	const string Start = "wait 3;tap m_LaterBtnGO;wait 8;";

	// A returning player whose last bonus was daysAgo days ago, on streak day `day`
	static GameRun Returning(int day, int daysAgo, string moreStrings = "")
	{
		var run = new GameRun();
		string date = GameRun.Day.Date.AddDays(-daysAgo).ToString();
		File.WriteAllText(Path.Combine(run.DataDir, "playerprefs.json"),
			"{\"ints\":{\"WelcomeScreen\":1,\"DB_CurrentDay\":" + day + "},\"floats\":{},\"strings\":{\"DB_LPDate\":\"" + date + "\"" + moreStrings + "}}");
		return run;
	}

	[Fact]
	public void NextDayOpensAndCollectCreditsTheJar()
	{
		GameRun run = Returning(1, 1);
		run.Play(Start + "tap Jar2;wait 8;screen;tap m_collectButton;wait 3;screen");
		Assert.Equal("2", run.ScreenText("m_collectPopupHeaderDaytextGO"));
		string coins = run.ScreenText("Jar2/m_rewardStringGO/m_rewardString1");
		Assert.Equal("2,000", coins);
		Assert.Equal("7,000", run.ScreenText("m_txtTotalCoinsGO"));
		Assert.Equal(2, run.PrefInt("DB_CurrentDay"));
		Assert.Equal(GameRun.Day.Date, DateTime.Parse(run.Prefs()["DB_LPDate"]));

		// the next day on a device set to another culture (day before month): the kept date still reads
		run.Now = GameRun.Day.AddDays(1);
		var british = new Dictionary<string, string> { { "LANG", "en_GB.UTF-8" }, { "LC_ALL", "en_GB.UTF-8" } };
		run.Play(Start + "tap Jar2;wait 8;screen", env: british);
		Assert.Equal("3", run.ScreenText("m_collectPopupHeaderDaytextGO"));
	}

	[Fact]
	public void FreeSpinsAndCandyOfTheJarAreCredited()
	{
		GameRun run = Returning(1, 1);
		run.Play(Start + "tap Jar3;wait 8;tap m_collectButton;wait 3;screen");
		Assert.Equal("5,000", run.ScreenText("m_txtTotalCoinsGO"));
		Assert.Equal("12", run.ScreenText("m_txtTotalCandyGO"));
		Assert.Equal("5", run.ScreenText("m_freeSpinsTxt"));
	}

	[Fact]
	public void SameDayDoesNotOpen()
	{
		GameRun run = Returning(3, 0);
		run.Play(Start + "screen");
		Assert.DoesNotContain("LaunchDailyBonus", run.Output);
		Assert.Equal(3, run.PrefInt("DB_CurrentDay"));
	}

	[Fact]
	public void MissedDayStartsAgainAtDayOne()
	{
		GameRun run = Returning(5, 3);
		run.Play(Start + "screen");
		Assert.Equal("MAX BONUS", run.ScreenText("m_rewardAreaTitleGO"));
		// quitting with the screen open counts as a skip: the day is used up
		Assert.Equal(1, run.PrefInt("DB_CurrentDay"));
	}

	[Fact]
	public void PlayerFlaggedByTheClockCheckGetsNone()
	{
		string future = GameRun.Day.AddDays(2).ToString();
		GameRun run = Returning(1, 1, ",\"Stats_LastPlayedDate\":\"" + future + "\"");
		run.Play(Start + "screen");
		Assert.Contains("HACKER. DailyBonus not triggered", run.Output);
		Assert.Null(run.ScreenText("m_rewardAreaTitleGO"));
		Assert.Equal(1, run.PrefInt("DB_CurrentDay"));
	}
}
