// Job [H], second half: Candy Hunt, Match 2 Temple and Turkey Smash, opened from the HUD mini game list,
// played with taps to their reward, which SlotGame.OnMiniGameReward credits to the HUD balance.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

public class MiniGames2Tests
{
	const string ToTheMachine = "wait 3;tap m_LaterBtnGO;wait 6;tap m_collectBtn;wait 2;";
	const string OpenCandyHunt = ToTheMachine + "tap m_miniGameHUDBtnGO;wait 1;tap CandyHunt/PaidGameArea/PlayBtn;wait 3;";
	// the debug scene gives the player 100,000 coins and 100 candy (Match 2 Temple costs 15)
	const string OpenTemple = "wait 1;type 4 100000;type 6 100;tap Save;wait 1;tap LoadGame;wait 5;tap m_collectBtn;wait 2;"
		+ "tap m_miniGameHUDBtnGO;wait 1;tap Match2Temple/PaidGameArea/PlayBtn;wait 2;tap PlayBtn;wait 8;";
	const string OpenTurkeySmash = ToTheMachine + "tap m_miniGameHUDBtnGO;wait 1;tap TurkeySmash/PaidGameArea/PlayBtn;wait 2;tap StartBtn;wait 1;";

	static int Number(string text)
	{
		return text == null ? -1 : int.Parse(text.Replace(",", "").Replace("K", "000"));
	}

	[Fact]
	public void CandyHuntPaysThePairFoundAndTheTimeBonus()
	{
		// three tries turn six cards; with no pair among them the player is out of luck and gets nothing
		var run = new GameRun();
		run.Play(OpenCandyHunt + "tap Card1;wait 1;tap Card2;wait 1;screen;wait 3;tap Card3;wait 1;tap Card4;wait 1;screen;wait 3;"
			+ "tap Card5;wait 1;tap Card6;wait 1;screen;wait 3;screen;tap CollectBtn;wait 2;screen");
		string[] seen = new string[10];
		for (int i = 1; i <= 6; i++) seen[i] = run.ScreenText("InGame/Card" + i + "/Unlocked/Amount");
		int a = 0, b = 0;
		for (int i = 1; i <= 6 && a == 0; i++)
			for (int j = i + 1; j <= 6; j++)
				if (seen[i] != null && seen[i] == seen[j]) { a = i; b = j; break; }
		if (b - a != 1 || a % 2 == 0)
		{
			Assert.Equal("OUT OF LUCK", run.ScreenText("m_rewardScreenTitleTextGO"));
			Assert.Equal("5,000", run.ScreenText("HUD/m_txtTotalCoinsGO"));
			Assert.Equal("5", run.ScreenText("HUD/m_txtTotalCandyGO"));
		}
		if (a == 0)
		{
			// six different prizes: card 7 pairs with one of them
			var peek = new GameRun();
			peek.Play(OpenCandyHunt + "tap Card7;wait 1;screen");
			a = 7;
			b = Array.IndexOf(seen, peek.ScreenText("InGame/Card7/Unlocked/Amount"));
			seen[7] = seen[b];
		}

		// the same deal again (same seed): the player turns the pair at once
		var win = new GameRun();
		win.Play(OpenCandyHunt + "tap Card" + a + ";wait 1;tap Card" + b + ";wait 3;screen;tap CollectBtn;wait 3;screen");
		Assert.Equal("YOU WON!", win.ScreenText("m_rewardScreenTitleTextGO"));
		int bonus = Number(win.ScreenText("m_rewardScreenBonusCoinsTextGO"));
		Assert.True(bonus > 0 && bonus % 1000 == 0, "time bonus " + bonus);
		int prize = Number(seen[a]);
		bool coins = seen[a].Contains("K");
		Assert.Equal(5000 + bonus + (coins ? prize : 0), Number(win.ScreenText("HUD/m_txtTotalCoinsGO")));
		Assert.Equal(10 - 5 + (coins ? 0 : prize), Number(win.ScreenText("HUD/m_txtTotalCandyGO")));
		Assert.DoesNotContain("CandyHunt(Clone)", win.Output.Substring(win.Output.LastIndexOf("HUD/m_txtTotalCoinsGO")));
	}

	[Fact]
	public void Match2TempleDoublesTheWagerOnAMatchAndTakesItOnAMiss()
	{
		// the target card is the same on each replay of the same deal: try the cards two at a time
		for (int first = 1; first <= 5; first += 2)
		{
			var run = new GameRun();
			string second = first < 5 ? "tap Card" + (first + 1) + ";wait 5;" : "";
			run.Play(OpenTemple + "screen;tap Card" + first + ";wait 4;" + second + "screen;tap QuitBtn;wait 3;screen", "GameTest");
			Assert.Equal("4,000", run.ScreenText("m_mainGameScreenWagerTextGO"));
			Assert.Equal("85", run.ScreenText("HUD/m_txtTotalCandyGO"));
			if (run.Output.Contains("m_endGameScreenTitleTextGO: Game Over!"))
			{
				Assert.Equal("96,000", run.ScreenText("HUD/m_txtTotalCoinsGO"));
				continue;
			}
			Assert.Equal("8,000", run.ScreenText("m_endGameScreenWinningTextGO"));
			Assert.Equal("104,000", run.ScreenText("HUD/m_txtTotalCoinsGO"));
			Assert.DoesNotContain("Match2TempleGame(Clone)", run.Output.Substring(run.Output.LastIndexOf("HUD/m_txtTotalCoinsGO")));
			return;
		}
		Assert.Fail("no card matched");
	}

	[Fact]
	public void TurkeySmashPaysTheTurkeysSmashedWhenTheMinuteIsUp()
	{
		var run = new GameRun();
		string taps = "";
		for (int i = 0; i < 10; i++) taps += "tap Turkey(Clone);wait 0.5;";
		PlayWithPause(run, OpenTurkeySmash + taps + "screen", 66, "wait 1;screen;tap CollectBtn;wait 3;screen");
		int brown = Number(run.ScreenText("m_brownTurkeyCounterTextGO")), black = Number(run.ScreenText("m_blackTurkeyCounterTextGO"));
		Assert.True(brown + black > 0);
		Assert.Equal(brown + " x 100", run.ScreenText("BrownCounter/CounterText1"));
		Assert.Equal(5000 + brown * 100 + black * 300, Number(run.ScreenText("HUD/m_txtTotalCoinsGO")));
		Assert.DoesNotContain("TurkeySmash(Clone)", run.Output.Substring(run.Output.LastIndexOf("HUD/m_txtTotalCoinsGO")));
	}

	[Fact]
	public void TurkeysThatGetAwayEndTheGameWithNothingWon()
	{
		var run = new GameRun();
		run.Play(OpenTurkeySmash + "wait 30;screen;tap LaterBtn;wait 2;screen");
		Assert.Equal("OUT OF HEALTH!", run.ScreenText("m_gameOverScreenLooseGO/Title"));
		Assert.Equal("5,000", run.ScreenText("HUD/m_txtTotalCoinsGO"));
		Assert.Equal("0", run.ScreenText("HUD/m_txtTotalCandyGO"));
		Assert.DoesNotContain("TurkeySmash(Clone)", run.Output.Substring(run.Output.LastIndexOf("HUD/m_txtTotalCoinsGO")));
	}

	// Turkey Smash times its minute on the real clock: the player waits it out between the commands
	static void PlayWithPause(GameRun run, string before, int seconds, string after)
	{
		var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false, WorkingDirectory = run.DataDir };
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		psi.Environment["GAME_DATA_DIR"] = run.DataDir;
		psi.Environment["PARSE_DATA_DIR"] = run.ParseDir;
		psi.Environment["GAME_SEED"] = "1";
		using (Process p = Process.Start(psi))
		{
			var err = p.StandardError.ReadToEndAsync();
			var outp = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(before.Replace(";", "\n") + "\n");
			p.StandardInput.Flush();
			Thread.Sleep(seconds * 1000);
			p.StandardInput.Write(after.Replace(";", "\n") + "\n");
			p.StandardInput.Close();
			if (!p.WaitForExit(240000)) p.Kill(true);
			run.Output = outp.Result + err.Result;
		}
	}
}
