// The mini games (Carnival Spinner, Scratchers, Trick or Treat), opened from a bonus on the
// reels or from the HUD's mini game list, played with taps and paid out through SlotGame.OnMiniGameReward.
using System;
using System.Globalization;
using Xunit;

/// <summary>
/// The tests compare HUD balances with the fresh player's 5,000 coins and the candy left after the
/// start bonus.
/// </summary>
public class MiniGamesTests
{
	const string Start = "wait 3;tap m_LaterBtnGO;wait 6;tap m_collectBtn;wait 3;";

	/// <summary>
	/// Only comma thousands separators are accepted, so "2,000" gives 2000. A null, or text like
	/// "10K", throws.
	/// </summary>
	static long Amount(string text)
	{
		return long.Parse(text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
	}

	[Fact]
	public void ABonusOnTheReelsOpensTheSpinnerFreeAndItsThreeTurnsPayTheHud()
	{
		var run = new GameRun();
		// With the default seed, fourteen spins reach the reel bonus that launches the spinner
		// free.
		string spins = string.Concat(System.Linq.Enumerable.Repeat("tap m_btnSpinGO;wait 4;", 14));
		string output = run.Play(Start + spins + "wait 3;screen;tap Spinner/FreeGameArea/PlayBtn;wait 2;"
			+ "tap SpinButtonObj;wait 9;tap SpinButtonObj;wait 9;tap SpinButtonObj;wait 9;screen;tap CollectButtonObj;wait 3;screen");
		Assert.Contains("LaunchMiniGame() called. miniGame:Spinner bBonusTrigger:True", output);
		Assert.Equal("PLAY FREE", run.ScreenText("Spinner/FreeGameArea/PlayBtn/Label"));
		// The coins before the game are read from the first HUD coin line printed after the
		// LaunchBonusGameCR log: the text after "m_txtTotalCoinsGO: " up to the end of that line.
		long before = Amount(output.Split(new[] { "LaunchBonusGameCR" }, StringSplitOptions.None)[1].Split(new[] { "m_txtTotalCoinsGO: " }, StringSplitOptions.None)[1].Split('\n')[0]);
		long won = Amount(run.ScreenText("FinalResultStarObj/CoinsWon"));
		Assert.Equal(before + won, Amount(run.ScreenText("HUD/m_txtTotalCoinsGO")));
		// A free launch takes no candy, unlike the paid one that leaves 5.
		Assert.Equal("10", run.ScreenText("HUD/m_txtTotalCandyGO"));
		// After the last coin line, no spinner clone is listed, so collecting closed the game.
		Assert.DoesNotContain("SpinnerGameLogic(Clone)", output.Substring(output.LastIndexOf("m_txtTotalCoinsGO")));
	}

	[Fact]
	public void TheListSellsTheSpinnerForFiveCandyAndPaysItsTotal()
	{
		var run = new GameRun();
		string output = run.Play(Start + "tap m_miniGameHUDBtnGO;wait 2;tap Spinner/PaidGameArea/PlayBtn;wait 2;"
			+ "tap SpinButtonObj;wait 9;tap SpinButtonObj;wait 9;tap SpinButtonObj;wait 9;screen;tap CollectButtonObj;wait 3;screen", seed: 3);
		Assert.Contains("bBonusTrigger:False", output);
		long won = Amount(run.ScreenText("FinalResultStarObj/CoinsWon"));
		Assert.Equal(5000 + won, Amount(run.ScreenText("HUD/m_txtTotalCoinsGO")));
		// The list charges 5 of the 10 candy held after the start bonus.
		Assert.Equal("5", run.ScreenText("HUD/m_txtTotalCandyGO"));
	}

	[Fact]
	public void AScratchedTicketPaysItsPrizeAndTheNextTicketWantsCandy()
	{
		var run = new GameRun();
		run.Play(Start + "tap m_miniGameHUDBtnGO;wait 2;tap Scratchers/PaidGameArea/PlayBtn;wait 2;tap Card2/TapArea;wait 1;"
			+ "tap Card1/TapArea;wait 2;hold Card_Dummy/ScratchArea 1;wait 2;screen;tap Card2/TapArea;wait 1;screen");
		Assert.Equal("0", run.ScreenText("HUD/m_txtTotalCandyGO"));
		Assert.Equal("Out of Candy! Buy More...", run.ScreenText("m_toastGO/text"));
		// With the same default seed, the second run's Card1 shows the same prize as the first
		// run's.
		string prize = run.ScreenText("Card1/TitleText");

		run = new GameRun();
		run.Play(Start + "tap m_miniGameHUDBtnGO;wait 2;tap Scratchers/PaidGameArea/PlayBtn;wait 2;"
			+ "tap Card1/TapArea;wait 2;hold Card_Dummy/ScratchArea 1;wait 2;screen;tap CollectButton;wait 2;screen");
		long won = Amount(run.ScreenText("m_coinsWonText"));
		Assert.Equal(prize, run.ScreenText("Card1/TitleText"));
		Assert.True(won >= 1000);
		Assert.Equal(5000 + won, Amount(run.ScreenText("HUD/m_txtTotalCoinsGO")));
	}

	[Fact]
	public void TooLittleCandyForAGameShowsTheRefusalAndOpensNothing()
	{
		var run = new GameRun();
		// The first ticket uses up the candy, so Trick or Treat is then refused. Its list entry
		// stays on screen and no launch is logged.
		string output = run.Play(Start + "tap m_miniGameHUDBtnGO;wait 2;tap Scratchers/PaidGameArea/PlayBtn;wait 2;tap m_closeBtn;wait 1;"
			+ "tap m_miniGameHUDBtnGO;wait 2;tap TrickOrTreat/PaidGameArea/PlayBtn;wait 1;screen");
		Assert.Equal("Not Enough Candy! Visit Store ...", run.ScreenText("m_toastGO/text"));
		Assert.Equal("0", run.ScreenText("HUD/m_txtTotalCandyGO"));
		Assert.DoesNotContain("miniGame:TrickOrTreat", output);
		Assert.NotNull(run.ScreenText("TrickOrTreat/PaidGameArea/PlayBtn/Label"));
	}

	[Fact]
	public void TappedCandiesFromTheWitchAddUpAndAreCollectedAsCoins()
	{
		var run = new GameRun();
		string taps = "tap candy1;tap candy2;tap candy4;wait 1;";
		run.Play(Start + "tap m_miniGameHUDBtnGO;wait 2;tap TrickOrTreat/PaidGameArea/PlayBtn;wait 2;tap PlayBtn;wait 3;"
			+ taps + taps + taps + taps + "wait 25;screen;tap m_collectBtnGO;wait 3;screen");
		long score = Amount(run.ScreenText("m_finalCoinScore"));
		int green = int.Parse(run.ScreenText("m_finalGreenCandyScore").TrimStart('x'));
		int purple = int.Parse(run.ScreenText("m_finalPurpleCandyScore").TrimStart('x'));
		int blue = int.Parse(run.ScreenText("m_finalBlueCandyScore").TrimStart('x'));
		Assert.True(score > 0);
		// Each green candy is worth 300 coins, each purple 50 and each blue 100, and the score is
		// their sum.
		Assert.Equal(300 * green + 50 * purple + 100 * blue, score);
		Assert.Equal(5000 + score, Amount(run.ScreenText("HUD/m_txtTotalCoinsGO")));
		Assert.Equal("5", run.ScreenText("HUD/m_txtTotalCandyGO"));
	}

	[Fact]
	public void APaidPlayAgainWithNothingWonStartsTheWitchGameAgain()
	{
		var run = new GameRun();
		// The 28-second wait lets the game end with nothing won before the play again tap.
		run.Play(Start + "tap m_miniGameHUDBtnGO;wait 2;tap TrickOrTreat/PaidGameArea/PlayBtn;wait 2;tap PlayBtn;wait 28;tap PlayAgainBtn;wait 5;screen");
		Assert.Equal("0", run.ScreenText("HUD/m_txtTotalCandyGO"));
		Assert.Equal("TRICK OR TREAT", run.ScreenText("WitchMiniGameGO(Clone)/m_startScreenGO/Title"));
	}

	[Fact]
	public void TheUnlockUpgradeBoughtWithCandyGivesSevenTurnsAndRefusesWhatCandyCannotCover()
	{
		var run = new GameRun();
		string turn = "tap SpinButtonObj;wait 9;";
		// The two upgrades cost more candy than the player holds, so a refusal toast appears. The
		// upgrade that was bought still gives seven turns, read across two screens.
		run.Play(Start + "tap m_miniGameHUDBtnGO;wait 2;tap Spinner/PaidGameArea/PlayBtn;wait 2;tap m_upgradeBtnGO;wait 1;"
			+ "tap Upgrade1GO;tap Upgrade6GO;wait 1;screen;tap apply_btn;wait 3;" + turn + turn + turn + "screen;" + turn + turn + turn + turn + "screen");
		Assert.Equal("Not Enough Candy!", run.ScreenText("m_toastGO/text"));
		Assert.Equal("0", run.ScreenText("HUD/m_txtTotalCandyGO"));
		Assert.NotNull(run.ScreenText("FinalResultStarObj/CoinsWon"));
		Assert.True(run.Output.IndexOf("Card4/Result/") > 0);
		// Card4's result is printed before the final total, so the total comes only after the
		// later turns.
		Assert.True(run.Output.IndexOf("FinalResultStarObj/CoinsWon") > run.Output.IndexOf("Card4/Result/"));
	}
}
