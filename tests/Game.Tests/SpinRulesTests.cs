// The rules a spin rests on (wild, scatter, free spins, forced outcomes), played on July 4th,
// the machine whose table has a wild (WILD, item 8). A first start makes the player; the saved theme is then written to the prefs.
using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

public class SpinRulesTests
{
	const string Forced = "wait 1;type 4 50000;{0}tap Save;wait 0.5;tap LoadGame;wait 6;tap m_skipBtn;wait 2;tap m_btnSpinGO;wait 10;screen;";

	static GameRun OnJuly4th()
	{
		GameRun run = new GameRun();
		run.Play("wait 3;tap m_LaterBtnGO;wait 3;quit");
		string file = Path.Combine(run.DataDir, "playerprefs.json");
		JsonNode prefs = JsonNode.Parse(File.ReadAllText(file));
		prefs["ints"]["Theme"] = (int)Theme.July_4th;
		JsonObject machines = new JsonObject();
		foreach (string name in Enum.GetNames(typeof(Theme)))
			machines[name] = new JsonObject { ["Unlocked"] = "True" };
		prefs["strings"]["ThemeDetails"] = machines.ToJsonString();
		File.WriteAllText(file, prefs.ToJsonString());
		return run;
	}

	[Fact]
	public void AWildOnALinePaysAsTheSymbolItCompletes()
	{
		// Seed 41 stops the bottom line on BELL BELL WILD: the run is "333" (10 x 25), not the pair "33" (0).
		GameRun run = OnJuly4th();
		run.Play("wait 3;tap m_LaterBtnGO;wait 5;tap m_skipBtn;wait 3;tap m_btnSpinGO;wait 6;screen", seed: 41);
		Assert.Contains("1;1;1\t333\t", run.Output);
		Assert.Contains("\t338\t10", run.Output);
		Assert.Equal("250", run.ScreenText("HUD/m_txtWinAmountGO"));
		Assert.Equal("5,175", run.ScreenText("HUD/m_txtTotalCoinsGO"));
	}

	[Fact]
	public void ThreeScattersAnywhereGiveTheScatteredFreeSpinsWhichCountDownAndTakeNoBet()
	{
		// Scatters on three reels, none on one line: the scattered row of the table (8), not the line row (10).
		GameRun run = OnJuly4th();
		run.Play(string.Format(Forced, "tap 18;tap 20;") + "tap m_freeSpinGO;wait 1;tap m_btnSpinGO;wait 1;screen", "GameTest");
		Assert.Contains("Free Spins Won {Spins=8, Theme=July_4th}", run.Output);
		Assert.Equal("FREE SPINS <color=#00ffffff>7</color>", run.ScreenText("HUD/m_txtInfoGO"));
		Assert.Equal("49,925", run.ScreenText("HUD/m_txtTotalCoinsGO"));
	}

	[Fact]
	public void AForcedBigWinPaysItsLineAsTheTableSays()
	{
		// BAR BAR BAR on the middle line: 100 x 25
		GameRun run = OnJuly4th();
		run.Play(string.Format(Forced, "tap 16;"), "GameTest");
		Assert.Equal("2,500", run.ScreenText("BigWinAnimGO/Amount/Canvas/AmountText"));
		Assert.Equal("52,425", run.ScreenText("HUD/m_txtTotalCoinsGO"));
	}

	[Fact]
	public void AForcedScatteredBonusOpensTheTablesMiniGame()
	{
		GameRun run = OnJuly4th();
		run.Play(string.Format(Forced, "tap 20;tap 22;"), "GameTest");
		Assert.Contains("Bonus Game Won {MatchType=Scattered, Theme=July_4th, Game=Spinner}", run.Output);
		Assert.Equal("PLAY FREE", run.ScreenText("Spinner/FreeGameArea/PlayBtn/Label"));
	}
}
