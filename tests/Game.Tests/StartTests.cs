// The game starts, reaches a machine and pays the welcome bonus.
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstLaunchPaysTheConfiguredWelcomeBalanceAndASecondStartKeepsIt()
	{
		// The config overrides the starting balance; freeCoins is set but not asserted on.
		var run = new GameRun("{\"startingBalance\": 7000, \"freeCoins\": 300}");
		run.Play("wait 3;tap m_LaterBtnGO;wait 6;screen;tap m_collectBtn;wait 3;screen");
		Assert.Equal("7,000", run.ScreenText("m_welcomeCoinsTxtGO"));
		Assert.Equal("7,000", run.ScreenText("HUD/m_txtTotalCoinsGO"));

		// The second Play reuses the same data folder, so the first start's prefs carry over and
		// the welcome text is not shown again.
		run.Play("wait 3;tap m_LaterBtnGO;wait 6;screen");
		Assert.Equal("7,000", run.ScreenText("HUD/m_txtTotalCoinsGO"));
		Assert.Null(run.ScreenText("m_welcomeCoinsTxtGO"));
	}

	[Fact]
	public void WithoutAServerConfigTheCodeDefaultsStand()
	{
		var run = new GameRun();
		run.Play("wait 3;tap m_LaterBtnGO;wait 6;tap m_collectBtn;wait 3;screen");
		// No config is given, so 5,000 is the code's default balance.
		Assert.Equal("5,000", run.ScreenText("HUD/m_txtTotalCoinsGO"));
	}

	[Fact]
	public void SignInLoadsTheGameAndTheNextStartSignsInByItself()
	{
		var run = new GameRun();
		// Play returns the output of that start alone, so each start's output is checked
		// separately.
		string first = run.Play("wait 3;tap m_GPLoginBtnGO;wait 8;screen");
		Assert.Contains("[Social] signed in", first);
		Assert.NotNull(run.ScreenText("HUD/m_txtTotalCoinsGO"));

		// The script has no sign-in tap; the second start signs in by itself.
		string second = run.Play("wait 8;screen");
		Assert.Contains("Auto Sign In", second);
		Assert.NotNull(run.ScreenText("HUD/m_txtTotalCoinsGO"));
	}

	[Fact]
	public void BackOnTheSplashAsksToQuit()
	{
		var run = new GameRun();
		run.Play("wait 3;back;wait 1;screen");
		Assert.Contains("QUIT", run.Output);
	}
}
