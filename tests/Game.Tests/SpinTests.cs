// A player spins a machine and is paid for what lands; the machine table it rests on.
using UnityEngine;
using Xunit;

public class SpinTests
{
	const string ToTheMachine = "wait 3;tap m_LaterBtnGO;wait 6;tap m_collectBtn;wait 2;";

	[Fact]
	public void AWinningSpinPaysWhatItsLinesPay()
	{
		// The debug panel forces the next spin's stops to a mega win: three SEVENs on the middle line
		// (1000 x 25 a line) and a pair on another line (5 x 25); the win's XP also reaches level 2 (+1,000).
		var run = new GameRun();
		run.Play("wait 1;type 4 50000;tap 14;tap Save;wait 0.5;tap LoadGame;wait 6;tap m_collectBtn;wait 2;"
			+ "tap m_btnSpinGO;wait 12;screen", "GameTest");
		Assert.Equal("25,125", run.ScreenText("HUD/m_txtWinAmountGO"));
		Assert.Equal("25,125", run.ScreenText("m_megaWinAnimGO/Amount/Canvas/AmountText"));
		Assert.Equal("76,050", run.ScreenText("HUD/m_txtTotalCoinsGO"));
	}

	[Fact]
	public void BetAndLinesChangeTheTotalBetAndAreKeptPerMachine()
	{
		var run = new GameRun();
		run.Play(ToTheMachine + "tap m_btnIncreaseBetGO;tap m_btnIncreasePayLinesGO;wait 1;screen");
		Assert.Equal("50", run.ScreenText("HUD/m_txtBetAmountGO"));
		Assert.Equal("4", run.ScreenText("HUD/m_txtPayLinesGO"));
		Assert.Equal("200", run.ScreenText("HUD/m_txtTotalBetAmountGO"));

		run.Play("wait 3;tap m_LaterBtnGO;wait 6;screen");
		Assert.Equal("200", run.ScreenText("HUD/m_txtTotalBetAmountGO"));
	}

	[Fact]
	public void WithFewerCoinsThanTheBetTheOutOfCoinsPopupOpensInsteadOfASpin()
	{
		var run = new GameRun("{\"startingBalance\": 100}");
		run.Play(ToTheMachine + "tap m_btnBetMaxGO;wait 2;screen");
		Assert.Contains("OUT OF COINS", run.Output);
		Assert.Equal("100", run.ScreenText("HUD/m_txtTotalCoinsGO"));
	}

	[Fact]
	public void AnAutoSpinPackPaidInCandyRunsItsSpinsByThemselvesAndStops()
	{
		// 10 candy: the 50-spin pack (20) is refused, the 10-spin pack (5) is bought; the tenth spin
		// reaches level 2 (+1 candy), and auto spin ends once its popup is collected.
		var run = new GameRun();
		run.Play(ToTheMachine + "hold m_btnSpinGO 1.5;wait 1;tap m_autoSpinPack3;wait 0.5;screen;tap m_autoSpinPack1;wait 60;"
			+ "tap LevelManager/m_levelUpPopupGO/CollectBtn;wait 3;screen");
		Assert.Contains("m_toastGO/text: Not Enough Candy!", run.Output);
		Assert.Equal("6", run.ScreenText("HUD/m_txtTotalCandyGO"));
		Assert.Contains("Auto Spin Completed", run.Output);
		Assert.Equal("SPIN #  <color=#00ffffff>10</color>", run.ScreenText("HUD/m_txtInfoGO"));
		Assert.NotNull(run.ScreenText("HUD/m_btnSpinGO/m_txtSpinBtnGO"));
	}

	[Fact]
	public void TheTableParserReadsEverySection()
	{
		var table = (TextAsset)Resources.Load("MachineConfigs/fun_fair", typeof(TextAsset));
		var details = new SlotMachineDetails();
		Assert.True(new SlotMachineDetailsParser().ReadMachineDetailsFromFile(table, ref details));
		Assert.Equal("JACKPOT", details.ReelItems[0]);
		Assert.Equal(8, details.ReelItems.Count);
		Assert.Equal(3, details.TotalReels);
		Assert.Equal(51, details.RandomSeed);
		Assert.Equal(5, details.PayLines.Count);
		Assert.Equal(new[] { 25, 50, 75, 100 }, details.BetValues);
		Assert.Equal(6, details.ScatterIndex);
		Assert.Equal(MatchType.Both, details.FreeSpinType);
		Assert.Equal(10, details.FreeSpinsRewardsList[0].m_rewardSpins);
		Assert.Equal(MiniGameType.Spinner, details.BonusRewardsList[0].m_miniGameType);
		Assert.True(details.PayTableDetails.PayAmountPerScenarioInfo.ContainsKey("000"));
	}
}
