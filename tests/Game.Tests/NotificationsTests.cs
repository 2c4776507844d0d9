// Notifications from the program's start: reminders scheduled on pause or quit, kept by the
// push stand-in in the data folder's notifications.json, and opened from the tray with `notification N`.
using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

public class NotificationsTests
{
	const string Start = "wait 3;tap m_LaterBtnGO;wait 5;";

	/// <summary>
	/// Builds a run for a returning player by writing its prefs before any Play, so the first start
	/// reads them: WelcomeScreen is already 1 and DB_LPDate holds GameRun.Day's date. moreStrings
	/// is spliced in verbatim after that entry, so it must begin with a comma and be complete JSON
	/// members, as the flagged-player test passes.
	/// </summary>
	static GameRun Returning(string moreStrings = "")
	{
		var run = new GameRun();
		// The date is written with DateTime.ToString() in the current culture, the same format
		// that DaysPass writes back into triggerTime.
		File.WriteAllText(Path.Combine(run.DataDir, "playerprefs.json"), "{\"ints\":{\"WelcomeScreen\":1},\"floats\":{},\"strings\":{\"DB_LPDate\":\""
			+ GameRun.Day.Date.ToString() + "\"" + moreStrings + "}}");
		return run;
	}

	// Days pass: every kept notification, and the trigger time the game wrote in it, moves days back
	static void DaysPass(GameRun run, int days)
	{
		string file = Path.Combine(run.DataDir, "notifications.json");
		// notifications.json must already exist as a JSON array, so a Play that scheduled
		// reminders has to come first; AsArray throws on any other root.
		JsonArray tray = JsonNode.Parse(File.ReadAllText(file)).AsArray();
		foreach (JsonNode k in tray)
		{
			// The explicit DateTime conversion reads the stored due value; assigning the shifted
			// DateTime back writes it as a JSON date string.
			k["due"] = ((DateTime)k["due"]).AddDays(-days);
			// userData is a JSON document stored as a string, so it is parsed, edited and
			// serialised back into a string; an entry whose userData is null would make Parse
			// throw.
			JsonNode data = JsonNode.Parse((string)k["userData"]);
			data["triggerTime"] = DateTime.Parse((string)data["triggerTime"]).AddDays(-days).ToString();
			k["userData"] = data.ToJsonString();
		}
		File.WriteAllText(file, tray.ToJsonString());
	}

	[Fact]
	public void OpenedReminderGivesItsLoyaltyRewardOnce()
	{
		GameRun run = Returning();
		run.Play(Start + "pause;quit");
		Assert.Contains("[Push] notification 10 in", run.Output);
		// Shifting everything 31 days back puts the 30-day reminder in the past, so it counts as
		// due when opened.
		DaysPass(run, 31);
		// the 30-day reminder (8th) carries the 200K coins that its texts promise
		run.Play("notification 8;" + Start + "screen;tap Theme2_Btn1;wait 3;screen");
		Assert.Contains("LOYALTY REWARD", run.Output);
		Assert.Contains("m_valueTxt: 200,000", run.Output);
		// The 5,000 starting coins plus the 200,000 reward.
		Assert.Equal("205,000", run.ScreenText("m_txtTotalCoinsGO"));
	}

	[Fact]
	public void ReminderOpenedBeforeItsTimeGivesNothing()
	{
		GameRun run = Returning();
		// The reminder is opened right after the pause, in the same session and long before its
		// trigger time.
		run.Play(Start + "pause;notification 5;wait 2;screen;resume;wait 1");
		Assert.Contains("HACKER. Reward Popup Not Shown", run.Output);
		Assert.DoesNotContain("LOYALTY REWARD", run.Output);
		Assert.Contains("[Push] 9 notifications cleared", run.Output);
	}

	[Fact]
	public void RemindersDueBeforeSevenInTheMorningMoveToSeven()
	{
		// The game starts at 4 in the morning
		GameRun run = Returning();
		// Now is set before Play so that the scheduling on pause sees 4:00; each of the ten
		// trigger times must then land at hour 7.
		run.Now = GameRun.Day.Date.AddHours(4);
		run.Play(Start + "pause;quit");
		JsonArray tray = JsonNode.Parse(File.ReadAllText(Path.Combine(run.DataDir, "notifications.json"))).AsArray();
		Assert.Equal(10, tray.Count);
		foreach (JsonNode k in tray)
			Assert.Equal(7, DateTime.Parse((string)JsonNode.Parse((string)k["userData"])["triggerTime"]).Hour);
	}

	[Fact]
	public void FlaggedPlayerGetsOnlyRewardlessReminders()
	{
		// The last-played date is two days after GameRun.Day, which this test expects to flag the
		// player.
		GameRun run = Returning(",\"Stats_LastPlayedDate\":\"" + GameRun.Day.AddDays(2) + "\"");
		run.Play(Start + "pause;quit");
		string tray = File.ReadAllText(Path.Combine(run.DataDir, "notifications.json"));
		Assert.Contains("PRR1d", tray);
		// The check is case-sensitive and covers the whole file, message texts and userData
		// included.
		Assert.DoesNotContain("reward", tray);
	}

	[Fact]
	public void PushPayloadFromConfigIsHandledOnce()
	{
		// notifPayload is a JSON string inside the config's JSON, hence the double escaping; its
		// id is push7 and navto is 1.
		var run = new GameRun("{\"notifPayload\":\"{\\\"id\\\":\\\"push7\\\",\\\"navto\\\":1}\"}");
		File.WriteAllText(Path.Combine(run.DataDir, "playerprefs.json"), "{\"ints\":{\"WelcomeScreen\":1},\"floats\":{},\"strings\":{}}");
		// Two identical remote entries, due now in the sortable "s" format, with no userData.
		string push = "{\"message\":\"New machines!\",\"due\":\"" + run.Now.ToString("s") + "\",\"userData\":null,\"remote\":true}";
		File.WriteAllText(Path.Combine(run.DataDir, "notifications.json"), "[" + push + "," + push + "]");
		run.Play("notification 1;" + Start + "screen");
		Assert.Contains("Notification NavTo {Type=Push, Screen=CoinStore}", run.Output);
		Assert.NotNull(run.ScreenText("m_storeGO/m_CoinCountCoinStoreTextUI"));
		// The handled id is kept in the prefs, and the second start compares the same payload
		// against it.
		Assert.Equal("push7", run.Prefs()["Notif_LastPush_Id"]);
		run.Play("notification 1;" + Start + "screen");
		Assert.Contains("NotifID ALREADY USED", run.Output);
		Assert.Null(run.ScreenText("m_storeGO/m_CoinCountCoinStoreTextUI"));
	}
}
