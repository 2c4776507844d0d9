// Each machine's own feature (ThemeSpecificHandler) and the New Year jackpot ball, played from the
// start: a first start makes the player, then the saved theme (and candy) is written to the prefs.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Xunit;

public class ThemeFeaturesTests
{
	const string Intro = "wait 3;tap m_LaterBtnGO;wait 5;tap m_skipBtn;wait 3;";

	static GameRun OnTheme(int theme, int candy = -1, bool ballUnlocked = false, DateTime? day = null)
	{
		GameRun run = new GameRun();
		run.Now = day ?? run.Now;
		run.Play("wait 3;tap m_LaterBtnGO;wait 3;quit");
		string file = Path.Combine(run.DataDir, "playerprefs.json");
		JsonNode prefs = JsonNode.Parse(File.ReadAllText(file));
		prefs["ints"]["Theme"] = theme;
		JsonObject machines = new JsonObject();
		foreach (string name in Enum.GetNames(typeof(Theme)))
			machines[name] = new JsonObject { ["Unlocked"] = "True" };
		prefs["strings"]["ThemeDetails"] = machines.ToJsonString();
		if (candy >= 0)
			prefs["strings"]["TotalCandy"] = Convert.ToBase64String(Encoding.UTF8.GetBytes("Candy," + candy));
		if (ballUnlocked)
			prefs["ints"]["NYJkpt_Unlocked"] = 1;
		File.WriteAllText(file, prefs.ToJsonString());
		return run;
	}

	// Spins, each followed by a tap on the feature and the closing of what a win may show
	// The debug panel with 50,000 coins and the next spin forced (12: jackpot, 16: big win), then the machine
	static string Forced(int toggle)
	{
		return "wait 1;type 4 50000;tap " + toggle + ";tap Save;wait 0.5;tap LoadGame;wait 5;tap m_skipBtn;wait 3;";
	}

	static string Spins(int n, string tap = null)
	{
		StringBuilder s = new StringBuilder();
		for (int i = 0; i < n; i++)
		{
			s.Append("tap m_btnSpinGO;");
			if (tap != null) s.Append(tap + ";");
			s.Append("wait 5;tap m_freeSpinGO;tap LevelManager/m_levelUpPopupGO/CollectBtn;tap m_bigWinAnimGO;tap BigWinAnimGO;tap MegaWinAnimGO;tap JackPotAnimGO;wait 1;");
		}
		return s.ToString();
	}

	static long Coins(string text) { return long.Parse(text.Trim().Replace(",", "")); }

	// The balance that the last `screen` before (or the first after) a place in the output showed
	static long BalanceBefore(string output, int pos)
	{
		int i = output.LastIndexOf("m_txtTotalCoinsGO: ", pos);
		return Coins(output.Substring(i + 19, output.IndexOf('\n', i) - i - 19));
	}
	static long BalanceAfter(string output, int pos)
	{
		int i = output.IndexOf("m_txtTotalCoinsGO: ", pos);
		return Coins(output.Substring(i + 19, output.IndexOf('\n', i) - i - 19));
	}
	static long PreviousScreenBalance(string output, int pos)
	{
		return BalanceBefore(output, output.LastIndexOf("m_txtTotalCoinsGO: ", pos) - 1);
	}
	static long Amount(string output, int pos, string prefix)
	{
		int i = output.IndexOf(prefix, pos) + prefix.Length;
		return Coins(output.Substring(i, output.IndexOf('\n', i) - i));
	}

	[Fact]
	public void PretzelGrowsEveryFifthSpinAndPaysTheConfigAmountWhenTapped()
	{
		GameRun run = OnTheme((int)Theme.Oktoberfest);
		string output = run.Play(Intro + Spins(20, "tap pretzel") + "tap m_btnSpinGO;wait 4;screen;tap pretzel;wait 1;screen;wait 3;screen");
		int pay = output.IndexOf("CoinsAddText(Clone): +");
		Assert.True(pay > 0);
		Assert.Equal(pay, output.LastIndexOf("CoinsAddText(Clone): +")); // no pay before the 21st spin (grow level 5)
		Assert.Equal(10000, Amount(output, pay, "CoinsAddText(Clone): +")); // the larger default (5000), doubled as a reel bonus
		Assert.Equal(PreviousScreenBalance(output, pay) + 10000, BalanceAfter(output, pay));
		Assert.DoesNotContain("SpiderSystem", output); // the Halloween spider stays on its own theme in December
		Assert.Contains("HUD lights", output); // the Christmas HUD lights on any theme from Dec 10 to 28
	}

	[Fact]
	public void SpiderComesOnTheFirstSpinAndASquishPaysOnce()
	{
		GameRun run = OnTheme((int)Theme.Trick_Or_Treat);
		string output = run.Play(Intro + "tap Spider;tap m_btnSpinGO;wait 4;screen;tap Spider;tap Spider;wait 0.3;screen;wait 5;screen");
		int alive = output.IndexOf("Spider/Alive: SPIDER");
		Assert.True(alive > output.IndexOf("not found: Spider"));
		int pay = output.IndexOf("CoinsAddText(Clone): +");
		Assert.Equal(pay, output.LastIndexOf("CoinsAddText(Clone): +"));
		Assert.Contains("Spider/Dead: SQUISHED SPIDER", output);
		Assert.Equal(PreviousScreenBalance(output, pay) + Amount(output, pay, "CoinsAddText(Clone): +"), BalanceAfter(output, pay));
	}

	[Fact]
	public void InTheHalloweenWindowTheSpiderComesBesideTheMachinesOwnFeatures()
	{
		// Oriental Temple's lantern count is set up with its machine: without it the spin ends in a division by zero
		GameRun run = OnTheme((int)Theme.Oriental_Temple, day: new DateTime(2026, 10, 20, 12, 0, 0));
		string output = run.Play(Intro + "tap m_btnSpinGO;wait 5;screen");
		Assert.Contains("SpiderSystem/Spider/Alive: SPIDER", output);
		Assert.DoesNotContain("[Exception]", output);
	}

	[Fact]
	public void PotOfGoldKeepsTheCollectedReward()
	{
		// seed 3 draws the last of the prizes, 100
		GameRun run = OnTheme((int)Theme.St_Patricks);
		run.Play(Intro + "tap m_btnSpinGO;wait 0.5;tap RewardGO;tap RewardGO;wait 5;tap InfoBtn;wait 0.5;screen", null, 3);
		Assert.Equal("100", run.ScreenText("PotOfGold/InfoPopup/AmountText"));
		Assert.Equal(100, run.PrefInt("PotOfGoldCoins"));
	}

	[Fact]
	public void FerrisWheelCoinShowsOnThe25thSpinAndATapAddsToTheBalance()
	{
		GameRun run = OnTheme((int)Theme.Fun_Fair);
		string step = Spins(1) + "screen;tap Coin0;tap Coin1;tap Coin2;tap Coin3;wait 3.3;screen;";
		string output = run.Play(Intro + string.Concat(Enumerable.Repeat(step, 27)));
		int coin = output.IndexOf("WHEEL COIN");
		Assert.Equal(coin, output.LastIndexOf("WHEEL COIN"));
		Assert.Contains("SPIN #  <color=#00ffffff>25</color>", output.Substring(0, coin));
		int pay = output.IndexOf("RewardText(Clone): +", coin);
		Assert.Equal(BalanceBefore(output, coin) + Amount(output, pay, "RewardText(Clone): +"), BalanceBefore(output, pay));
	}

	[Fact]
	public void LanternBonusComesAfterItsSpinCountAndATapCanPay()
	{
		GameRun run = OnTheme((int)Theme.Oriental_Temple);
		string step = Spins(1) + "tap Lantern0;wait 0.6;screen;";
		string output = run.Play(Intro + string.Concat(Enumerable.Repeat(step, 40)), null, 6);
		int pay = output.IndexOf("Lantern0/Reward/Amount: +50K");
		Assert.True(pay > 0);
		Assert.Equal(BalanceBefore(output, pay) - 75 + 50000, BalanceAfter(output, pay));
	}

	[Fact]
	public void NewYearBallRefusesTooLittleCandyAndUnlocksFor200()
	{
		GameRun run = OnTheme((int)Theme.Oktoberfest);
		run.Play(Intro + "tap m_ballGO;wait 0.5;tap m_mainPopupUnlockBtnGO;wait 0.5;screen");
		Assert.Equal("Not Enough Candy! Visit Store...", run.ScreenText("m_toastGO/text"));
		Assert.Equal("STORE", run.ScreenText("m_mainPopupLockStoreBtnGO/Label"));
		Assert.Equal(0, run.PrefInt("NYJkpt_Unlocked"));

		run = OnTheme((int)Theme.Oktoberfest, 250);
		run.Play(Intro + "tap m_ballGO;wait 0.5;tap m_mainPopupUnlockBtnGO;wait 0.5;tap m_mainPopupUnlockConfirmBtnGO;wait 2;screen");
		Assert.Equal("50", run.ScreenText("m_txtTotalCandyGO"));
		Assert.Null(run.ScreenText("m_ballLockSignGO"));
		Assert.Equal(1, run.PrefInt("NYJkpt_Unlocked"));
		// the pool grows with what play brings: 1,000 each new session (three starts here) and two
		// level-ups of 5,000; in December a jackpot only adds to it, the payout screen opens on a
		// jackpot from Jan 1 to 7
		run.Play(Intro + Spins(30) + "tap m_ballGO;wait 0.5;screen");
		Assert.Equal("13,000", run.ScreenText("m_mainPopupCounterTextGO"));
		Assert.Equal(13000, run.PrefInt("NYJkpt_Collected_Amount"));
		// the season runs through the whole of Dec 31
		run.Now = new DateTime(2026, 12, 31, 18, 0, 0);
		run.Play(Intro + "screen");
		Assert.NotNull(run.ScreenText("m_ballTimerTextGO"));
		Assert.Equal(1, run.PrefInt("NYJkpt_Unlocked"));
	}

	[Fact]
	public void ABigWinDropsAnEggThatHatchesOnTheGroundAndTheWalkingTurkeyPays100WhenTapped()
	{
		GameRun run = OnTheme((int)Theme.Turkey_Roast);
		string output = run.Play(Forced(16) + "tap m_btnSpinGO;wait 7;screen;"
			+ string.Concat(Enumerable.Repeat("tap TurkeyEgg(Clone);wait 0.3;", 12)) + "screen", "GameTest");
		int egg = output.IndexOf("TurkeyEgg(Clone): TURKEY EGG");
		Assert.True(egg > 0);
		Assert.Contains("turkey_tapped", output); // a tap counts only once it hatched and walks
		Assert.Equal(BalanceBefore(output, egg) + 100, BalanceAfter(output, egg));
	}

	[Fact]
	public void AShakePushesAnEggOffTheShelfAndATapWhileItFallsCollectsIt()
	{
		GameRun run = OnTheme((int)Theme.Bunnies_And_Eggs);
		string output = run.Play(Intro + string.Concat(Enumerable.Repeat("tap m_btnSpinGO;wait 1.3;screen;tap Egg0;tap Egg5;wait 5;", 4)) + "screen");
		Assert.Contains("Overlay/InfoText: Tap!", output);
		Assert.Equal("EGG 1", run.ScreenText("EggRewardCounter/Slot0/Icon"));
	}

	[Fact]
	public void AJackpotPaysThePotOfGoldOutAndInDecemberOnlyFillsTheNewYearBall()
	{
		GameRun run = OnTheme((int)Theme.St_Patricks, -1, true);
		string output = run.Play(Forced(12) + "tap m_btnSpinGO;wait 0.5;tap RewardGO;wait 10;screen;"
			+ "tap PotOGoldPayoutPopup(Clone)/CollectBtn;wait 4;screen;tap m_ballGO;wait 0.5;screen", "GameTest");
		int popup = output.IndexOf("PotOGoldPayoutPopup(Clone)/Info/Quantity: ");
		long pot = Amount(output, popup, "PotOGoldPayoutPopup(Clone)/Info/Quantity: ");
		Assert.True(pot > 0);
		// the pot, and the jackpot's level-up (1,000) that waited for the popup to close
		Assert.Equal(BalanceBefore(output, popup) + pot + 1000, BalanceAfter(output, popup));
		Assert.Equal(0, run.PrefInt("PotOfGoldCoins"));
		// the ball keeps 5% of the 62,500 jackpot, 5,000 for the level-up and 1,000 for each of the two
		// new sessions; no payout screen before Jan 1
		Assert.Equal("10,125", run.ScreenText("m_mainPopupCounterTextGO"));
		Assert.DoesNotContain("m_finalPayoutScreenGO/CollectBtn", output);
	}

	[Fact]
	public void FromJanuaryFirstAJackpotOpensTheNewYearBallsPayoutAndCollectPaysThePool()
	{
		GameRun run = OnTheme((int)Theme.Fun_Fair, -1, true);
		LobbyTests.SetPrefs(run, "NYJkpt_Collected_Amount", 10000);
		run.Now = new DateTime(2027, 1, 3, 12, 0, 0);
		string output = run.Play(Forced(12) + "tap m_btnSpinGO;wait 10;screen;tap m_finalPayoutScreenGO/CollectBtn;tap m_finalPayoutScreenGO/CollectBtn;wait 5;screen", "GameTest");
		// the pool, 5% of the 62,500 jackpot, 1,000 for the new session and 5,000 for the jackpot's level-up
		int payout = output.IndexOf("m_finalPayoutScreenGO/Winning/Value: ");
		Assert.Equal(19125, Amount(output, payout, "m_finalPayoutScreenGO/Winning/Value: "));
		Assert.Equal(BalanceBefore(output, payout) + 19125, BalanceAfter(output, payout));
		Assert.Equal(1, run.PrefInt("NYJkpt_PaidOut"));
	}
}
