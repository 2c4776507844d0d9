// Saving the signed-in player's data to the server (the Parse stand-in's store) and syncing it
// on another device. A responder on 127.0.0.1 stands for the internet where the code probes it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

public class SyncTests
{
	/// <summary>
	/// Sync saves every 5 spins, at most once per saveInterval; the tests move
	/// PlayerData_UploadTime two hours back to get past that interval.
	/// </summary>
	const string Config = "{\"sync\":{\"on\":true,\"useObjId\":false,\"type\":\"auto\",\"spins\":5,\"saveInterval\":3600}}";
	const string SignIn = "wait 3;tap m_GPLoginBtnGO;wait 3;";
	/// <summary>
	/// A static field, so the responder starts once for the whole test process; internal so that
	/// PromosTests and StoreTests can pass it as env. The game sends its requests through this
	/// proxy to the responder.
	/// </summary>
	internal static readonly Dictionary<string, string> Online = new Dictionary<string, string> { { "GAME_HTTP_PROXY", "http://127.0.0.1:" + Responder() } };

	// Answers every request with 200 and a page the probe accepts
	static int Responder()
	{
		// Port 0 lets the system pick a free loopback port, which is read back and returned.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		// A background thread serves one connection at a time and loops forever; IsBackground
		// keeps it from holding the process open.
		new Thread(() =>
		{
			while (true)
			{
				using (TcpClient c = listener.AcceptTcpClient())
				{
					NetworkStream s = c.GetStream();
					// Reads up to 4096 bytes of the request, at least one, and ignores them.
					// Passing false means a connection closed early does not throw.
					s.ReadAtLeast(new byte[4096], 1, false);
					byte[] body = Encoding.ASCII.GetBytes("<html itemtype=\"http://schema.org/WebPage\"></html>");
					// Content-Length and Connection: close let the client read the body and stop.
					// The using block closes the connection after each answer.
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					s.Write(head, 0, head.Length);
					s.Write(body, 0, body.Length);
				}
			}
		}) { IsBackground = true }.Start();
		return ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	static string PlayerFile(GameRun run)
	{
		string dir = Path.Combine(run.ParseDir, "PlayerData");
		// Returns null when no player has been saved yet. Single throws if the folder holds more
		// than one file, so each test expects one server record.
		return Directory.Exists(dir) ? Directory.GetFiles(dir).Single() : null;
	}

	static JsonNode Player(GameRun run)
	{
		// Requires the record to exist; PlayerFile's null would make File.ReadAllText throw.
		return JsonNode.Parse(File.ReadAllText(PlayerFile(run)));
	}

	/// <summary>
	/// A read-modify-write of the server record between runs, standing for a change made on another
	/// device.
	/// </summary>
	static void EditPlayer(GameRun run, Action<JsonNode> edit)
	{
		JsonNode player = Player(run);
		edit(player);
		File.WriteAllText(PlayerFile(run), player.ToJsonString());
	}

	static void WritePrefs(GameRun run, string key, string value)
	{
		string file = Path.Combine(run.DataDir, "playerprefs.json");
		// A missing prefs file starts from the empty three-section skeleton; only the strings
		// section is written to.
		JsonNode prefs = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) : JsonNode.Parse("{\"ints\":{},\"floats\":{},\"strings\":{}}");
		prefs["strings"][key] = value;
		File.WriteAllText(file, prefs.ToJsonString());
	}

	[Fact]
	public void SignedInPlayerIsSavedAndASecondDeviceTakesTheServerScore()
	{
		var first = new GameRun(Config);
		first.Play(SignIn + "wait 5;tap m_collectBtn;wait 2", env: Online);
		JsonNode saved = Player(first);
		Assert.Equal("local-player", (string)saved["playerID"]);
		Assert.Equal(5000, (long)saved["totalCoins"]);
		Assert.Equal(1, (int)saved["level"]);
		// The secondary record sits in its own folder, named by the objectId that the main record
		// points to.
		string secondary = Path.Combine(first.ParseDir, "PlayerDataSecondary", (string)saved["secondaryObjectId"]["objectId"] + ".json");
		Assert.Contains("\"dailyBonus\"", File.ReadAllText(secondary));
		EditPlayer(first, p => { p["totalCoins"] = 77777; p["totalCandy"] = 33; });

		// A fresh data folder that shares the first run's ParseDir acts as a second device with
		// the same server data.
		var second = new GameRun(Config) { ParseDir = first.ParseDir };
		second.Play(SignIn + "screen;tap ServerBtn;wait 5;screen", env: Online);
		// The merge popup shows the device's 5,000 against the server's edited 77,777 before
		// ServerBtn takes the server's data.
		Assert.Equal("5,000", second.ScreenText("m_mergePopupDeviceCoinsTextGO"));
		Assert.Equal("77,777", second.ScreenText("m_mergePopupServerCoinsTextGO"));
		Assert.Equal("77,777", second.ScreenText("HUD/m_txtTotalCoinsGO"));
		Assert.Equal("33", second.ScreenText("HUD/m_txtTotalCandyGO"));
		Assert.Equal(77777, (long)Player(first)["totalCoins"]);
	}

	[Fact]
	public void SyncAfter25DeviceSpinsAddsBothScoresAndKeepDeviceOverwritesTheServer()
	{
		var first = new GameRun(Config);
		first.Play(SignIn + "wait 2", env: Online);
		EditPlayer(first, p => { p["totalCoins"] = 77777; });

		var merged = new GameRun(Config) { ParseDir = first.ParseDir };
		merged.Play("wait 3;tap m_LaterBtnGO;wait 5;tap m_collectBtn;wait 2");
		string stats = merged.Prefs()["Stats_StatsData"];
		// Every all-time counter in the stats string is set to 30, over the 25 device spins of the
		// test name. The sync then adds both balances: 77,777 + 5,000 = 82,777.
		WritePrefs(merged, "Stats_StatsData", Regex.Replace(stats, "AllTime;\\d+;", "AllTime;30;"));
		merged.Play(SignIn + "tap ServerBtn;wait 5;screen", env: Online);
		Assert.Equal("82,777", merged.ScreenText("HUD/m_txtTotalCoinsGO"));
		Assert.Equal(82777, (long)Player(first)["totalCoins"]);

		var kept = new GameRun(Config) { ParseDir = first.ParseDir };
		// A fresh device with 5,000 coins and no XP picks DeviceBtn, which overwrites the merged
		// server record.
		kept.Play(SignIn + "tap DeviceBtn;wait 5", env: Online);
		Assert.Equal(5000, (long)Player(first)["totalCoins"]);
		Assert.Equal(0, (int)Player(first)["XP"]);
	}

	[Fact]
	public void SpinsSaveAtTheConfiguredCountOnlyOnceTheSaveIntervalHasPassed()
	{
		const string Spins5 = "tap m_btnSpinGO;wait 5;tap m_btnSpinGO;wait 5;tap m_btnSpinGO;wait 5;tap m_btnSpinGO;wait 5;tap m_btnSpinGO;wait 5;";
		var run = new GameRun(Config);
		run.Play(SignIn + "wait 5;tap m_collectBtn;wait 2;" + Spins5, env: Online);
		// The first save is refused: the upload time recorded at sign-in is less than saveInterval
		// ago.
		Assert.Contains("Not SAVED as DataSyncInterval not crossed!", run.Output);
		Assert.Equal(5000, (long)Player(run)["totalCoins"]);

		string before = (string)Player(run)["updatedAt"];
		// Two hours back passes the 3600-second interval, so the next five spins save.
		WritePrefs(run, "PlayerData_UploadTime", run.Now.AddHours(-2).ToString());
		// The wait lets the automatic sign-in finish before the spins.
		run.Play("wait 8;" + Spins5, env: Online);
		Assert.Contains("Data saved to server successfully!", run.Output);
		Assert.NotEqual(before, (string)Player(run)["updatedAt"]);
	}

	[Fact]
	public void AJackpotSavesOnItsFirstSpinOnceTheSaveIntervalHasPassed()
	{
		// The debug panel forces a jackpot, then Home goes through the splash, where the player is signed in.
		const string Jackpot = "wait 2;type 4 50000;tap 12;tap Save;wait 0.5;tap Home;wait 8;tap m_btnSpinGO;wait 10;screen";
		var run = new GameRun(Config);
		run.Play(SignIn + "wait 5;tap m_collectBtn;wait 2", env: Online);
		// The debug panel's tap 12 forces a jackpot, which asks for a save on its first spin,
		// before the 5-spin count.
		run.Play(Jackpot, "GameTest", env: Online);
		Assert.Contains("Won {WinType=Jackpot}", run.Output);
		Assert.Contains("Not SAVED as DataSyncInterval not crossed!", run.Output);
		Assert.Equal(5000, (long)Player(run)["totalCoins"]);

		WritePrefs(run, "PlayerData_UploadTime", run.Now.AddHours(-2).ToString());
		run.Play(Jackpot, "GameTest", env: Online);
		Assert.Contains("Data saved to server successfully!", run.Output);
		// 50,000 - 75 + 2,500 x 25, saved before the jackpot's XP adds the level-up coins
		Assert.Equal(112425, (long)Player(run)["totalCoins"]);
	}

	[Fact]
	public void ALaterSessionsStatsReachTheServerAndASecondDeviceKeepsThem()
	{
		var first = new GameRun(Config);
		first.Play(SignIn + "wait 5;tap m_collectBtn;wait 2", env: Online);
		WritePrefs(first, "PlayerData_UploadTime", first.Now.AddHours(-2).ToString());
		// Five spins reach the configured count after the interval has been moved back.
		first.Play("wait 8;" + string.Concat(Enumerable.Repeat("tap m_btnSpinGO;wait 5;", 5)), env: Online);
		Assert.Contains("Data saved to server successfully!", first.Output);

		var second = new GameRun(Config) { ParseDir = first.ParseDir };
		second.Play(SignIn + "tap ServerBtn;wait 5;tap m_statsBtn;wait 1;screen", env: Online);
		Assert.Equal("5", second.ScreenText("m_statsPopupGO/spinsTotalValue"));
		Assert.Equal(5, (int)Player(first)["totalSpins"]);
	}

	[Fact]
	public void ServerRewardsShowThePopupAndAreCreditedOnce()
	{
		var run = new GameRun(Config);
		run.Play(SignIn + "wait 5;tap m_collectBtn;wait 2", env: Online);
		// A server command holding a single reward of 1,000 coins, written as if the server had
		// sent it.
		EditPlayer(run, p => { p["serverCommand"] = JsonNode.Parse("{\"rewards\":[{\"Coins\":1000}]}"); });

		run.Play("wait 8;screen;tap CollectBtn;wait 3;screen", env: Online);
		// Reads the HUD coin value from each screen dump in order: before the reward is collected,
		// then after.
		long[] coins = Regex.Matches(run.Output, "HUD/m_txtTotalCoinsGO: ([0-9,]+)").Select(m => long.Parse(m.Groups[1].Value.Replace(",", ""))).ToArray();
		Assert.Equal("1K", run.ScreenText("RewardPopup(Clone)/Info/Quantity"));
		Assert.Equal(coins[0] + 1000, coins[1]);
		Assert.Equal(coins[1], (long)Player(run)["totalCoins"]);
		// The command is removed from the record once credited, so the next start shows no reward
		// popup.
		Assert.Null(Player(run)["serverCommand"]);

		run.Play("wait 8;screen", env: Online);
		Assert.Null(run.ScreenText("RewardPopup(Clone)/Info/Quantity"));
		// N0 formats with the current culture's group separator, the same one the HUD showed in
		// the earlier dumps.
		Assert.Equal(coins[1].ToString("N0"), run.ScreenText("HUD/m_txtTotalCoinsGO"));
	}

	[Fact]
	public void NewerServerDataVersionIsRefusedAndLeftAsItWas()
	{
		var run = new GameRun(Config);
		Directory.CreateDirectory(Path.Combine(run.ParseDir, "PlayerData"));
		string file = Path.Combine(run.ParseDir, "PlayerData", "newer.json");
		// A record for the same player with dataVersion 99, newer than the game handles.
		string server = "{\"objectId\":\"newer\",\"playerID\":\"local-player\",\"dataVersion\":99,\"totalCoins\":123}";
		File.WriteAllText(file, server);
		run.Play("wait 3;tap m_GPLoginBtnGO;wait 1;screen;wait 5", env: Online);
		Assert.Equal("Data Sync Not Possible! Update App!", run.ScreenText("m_toastGO/text"));
		// The refused record is left exactly as written.
		Assert.Equal(server, File.ReadAllText(file));
	}

	[Fact]
	public void OfflineOrFlaggedPlayersAreNotSaved()
	{
		var offline = new GameRun(Config);
		// Without the Online env there is no proxy, the internet probe fails and nothing is saved.
		offline.Play("wait 3;tap m_GPLoginBtnGO;wait 1;screen;wait 5");
		Assert.Equal("Data Sync Not Done! Check Internet!", offline.ScreenText("m_toastGO/text"));
		Assert.Null(PlayerFile(offline));

		var flagged = new GameRun(Config);
		// A hack date two days ahead of now flags the player, and the save is refused with the
		// Hacker error.
		WritePrefs(flagged, "Stats_HackDate", flagged.Now.AddDays(2).ToString());
		flagged.Play("wait 3;tap m_GPLoginBtnGO;wait 1;screen;wait 5", env: Online);
		Assert.Contains("errorCode: Hacker", flagged.Output);
		Assert.Null(PlayerFile(flagged));
	}
}
