// Candy Hunt, Match 2 Temple and Turkey Smash, opened from the HUD mini game list,
// played with taps to their reward, which SlotGame.OnMiniGameReward credits to the HUD balance.
using System;
using System.IO;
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
		// seed 1 deals six different prizes to cards 1 to 6: three tries turn them, the player is out of luck and gets nothing
		var run = new GameRun();
		run.Play(OpenCandyHunt + "tap Card1;wait 1;tap Card2;wait 4;tap Card3;wait 1;tap Card4;wait 4;"
			+ "tap Card5;wait 1;tap Card6;wait 4;screen;tap CollectBtn;wait 2;screen");
		Assert.Equal("OUT OF LUCK", run.ScreenText("m_rewardScreenTitleTextGO"));
		Assert.Equal("5,000", run.ScreenText("HUD/m_txtTotalCoinsGO"));
		Assert.Equal("5", run.ScreenText("HUD/m_txtTotalCandyGO"));

		// seed 5 deals 10K to cards 1 and 3: the player turns the pair at once and gets it and the time bonus
		var win = new GameRun();
		win.Play(OpenCandyHunt + "tap Card1;wait 1;tap Card3;wait 3;screen;tap CollectBtn;wait 3;screen", seed: 5);
		Assert.Equal("YOU WON!", win.ScreenText("m_rewardScreenTitleTextGO"));
		Assert.Equal("10,000", win.ScreenText("m_rewardsScreenTextGO"));
		Assert.Equal("13,000", win.ScreenText("m_rewardScreenBonusCoinsTextGO"));
		Assert.Equal("28,000", win.ScreenText("HUD/m_txtTotalCoinsGO"));
		Assert.Equal("5", win.ScreenText("HUD/m_txtTotalCandyGO"));
		Assert.DoesNotContain("CandyHunt(Clone)", win.Output.Substring(win.Output.LastIndexOf("HUD/m_txtTotalCoinsGO")));
	}

	[Fact]
	public void Match2TempleDoublesTheWagerOnAMatchAndTakesItOnAMiss()
	{
		// seed 5 puts the target under card 1
		var run = new GameRun();
		run.Play(OpenTemple + "screen;tap Card1;wait 4;screen;tap QuitBtn;wait 3;screen", "GameTest", 5);
		Assert.Equal("4,000", run.ScreenText("m_mainGameScreenWagerTextGO"));
		Assert.Equal("85", run.ScreenText("HUD/m_txtTotalCandyGO"));
		Assert.Equal("It’s a Match!", run.ScreenText("m_endGameScreenTitleTextGO"));
		Assert.Equal("8,000", run.ScreenText("m_endGameScreenWinningTextGO"));
		Assert.Equal("104,000", run.ScreenText("HUD/m_txtTotalCoinsGO"));
		Assert.DoesNotContain("Match2TempleGame(Clone)", run.Output.Substring(run.Output.LastIndexOf("HUD/m_txtTotalCoinsGO")));

		// seed 1 puts it under neither card 1 nor card 2: the wager is lost
		var miss = new GameRun();
		miss.Play(OpenTemple + "tap Card1;wait 4;tap Card2;wait 5;screen;tap QuitBtn;wait 3;screen", "GameTest", 1);
		Assert.Equal("Game Over!", miss.ScreenText("m_endGameScreenTitleTextGO"));
		Assert.Equal("96,000", miss.ScreenText("HUD/m_txtTotalCoinsGO"));
	}

	[Fact]
	public void Match2TempleReplayGivesBackWhatTheLossTook()
	{
		// seed 5: a match in round 1, then two misses in round 2 take the 4,000 wager; the paid replay gives
		// it back and two more misses take it again
		var run = new GameRun();
		run.Play(OpenTemple + "tap Card1;wait 4;tap NextRoundBtn;wait 8;tap Card1;wait 4;tap Card2;wait 5;screen;"
			+ "tap PlayAgainButton;wait 8;tap Card3;wait 4;tap Card4;wait 5;screen", "GameTest", 5);
		Assert.Equal("Game Over!", run.ScreenText("m_endGameScreenTitleTextGO"));
		Assert.Equal("70", run.ScreenText("HUD/m_txtTotalCandyGO"));
		Assert.Equal("96,000", run.ScreenText("HUD/m_txtTotalCoinsGO"));

		// seed 1 at a 5M wager: two misses lose round 1, the replay costs 10 and a match there keeps round 2 at 10
		var big = new GameRun();
		big.Play(OpenTemple.Replace("type 4 100000", "type 4 250000000") + "tap Card1;wait 4;tap Card2;wait 5;"
			+ "tap PlayAgainButton;wait 8;tap Card1;wait 4;tap Card2;wait 5;screen", "GameTest", 1);
		Assert.Equal("75", big.ScreenText("HUD/m_txtTotalCandyGO"));
		Assert.Equal("Play with 10", big.ScreenText("m_endGameScreenNextRoundBtnCandyPriceTextGO"));
	}

	[Fact]
	public void TurkeySmashPaysTheTurkeysSmashedWhenTheMinuteIsUp()
	{
		var run = new GameRun();
		string taps = "";
		for (int i = 0; i < 10; i++) taps += "tap Turkey(Clone);wait 0.5;";
		// Turkey Smash times its minute on the real clock: the player waits it out between the commands
		run.Play(OpenTurkeySmash + taps + "screen", pauseSeconds: 66, after: "wait 1;screen;tap CollectBtn;wait 3;screen");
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
}
