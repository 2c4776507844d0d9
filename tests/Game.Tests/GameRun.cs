// Runs the game from its start (the host, as `dotnet run --project host` does) on typed commands,
// with a data folder of its own, and gives back what it printed and the prefs it kept.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = false, MaxParallelThreads = 4)]

public sealed class GameRun
{
	public readonly string DataDir;
	public string ParseDir;
	public string Output = "";

	public GameRun(string parseConfigJson = null)
	{
		DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		ParseDir = Path.Combine(DataDir, "parse");
		if (parseConfigJson != null)
		{
			File.WriteAllText(Path.Combine(DataDir, "parse-config.json"), parseConfigJson);
		}
	}

	/// <summary>The day and time that every start begins at unless a test gives its own.</summary>
	public static readonly DateTime Day = new DateTime(2026, 12, 13, 12, 0, 0);
	/// <summary>The time the next start begins at: the game runs under faketime, its clock running on
	/// from there, and each start moves this on by the time it took, as the real clock would.</summary>
	public DateTime Now = Day;

	/// <summary>Starts the game (the named scene, or SplashScreen) and types the commands, one a line;
	/// with a pause, the player then waits that many seconds of real clock before typing the rest.</summary>
	public string Play(string commands, string scene = null, int seed = 1, IDictionary<string, string> env = null, int pauseSeconds = 0, string after = null)
	{
		string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
		var psi = new ProcessStartInfo("faketime") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false, WorkingDirectory = DataDir };
		psi.ArgumentList.Add("-f");
		psi.ArgumentList.Add("@" + Now.ToString("yyyy-MM-dd HH:mm:ss"));
		psi.ArgumentList.Add("dotnet");
		psi.ArgumentList.Add(host);
		if (scene != null)
		{
			psi.ArgumentList.Add(scene);
		}
		psi.Environment["GAME_DATA_DIR"] = DataDir;
		psi.Environment["PARSE_DATA_DIR"] = ParseDir;
		psi.Environment["GAME_SEED"] = seed.ToString();
		psi.Environment["GAME_HTTP_PROXY"] = "http://127.0.0.1:9";
		if (env != null)
		{
			foreach (var kv in env)
			{
				psi.Environment[kv.Key] = kv.Value;
			}
		}
		Stopwatch took = Stopwatch.StartNew();
		using (Process p = Process.Start(psi))
		{
			var err = p.StandardError.ReadToEndAsync();
			var outp = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(commands.Replace(";", "\n") + "\n");
			if (after != null)
			{
				p.StandardInput.Flush();
				Thread.Sleep(pauseSeconds * 1000);
				p.StandardInput.Write(after.Replace(";", "\n") + "\n");
			}
			p.StandardInput.Close();
			if (!p.WaitForExit(240000))
			{
				p.Kill(true);
				throw new TimeoutException("the game did not finish: " + commands);
			}
			Output = outp.Result + err.Result;
		}
		Now += took.Elapsed + TimeSpan.FromSeconds(1);
		return Output;
	}

	/// <summary>The prefs the game kept (PlayerPrefs), as the data folder's playerprefs.json holds them.</summary>
	public Dictionary<string, string> Prefs()
	{
		var prefs = new Dictionary<string, string>();
		string file = Path.Combine(DataDir, "playerprefs.json");
		if (!File.Exists(file))
		{
			return prefs;
		}
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
		{
			foreach (JsonProperty kind in doc.RootElement.EnumerateObject())
			{
				foreach (JsonProperty kv in kind.Value.EnumerateObject())
				{
					prefs[kv.Name] = kv.Value.ValueKind == JsonValueKind.String ? kv.Value.GetString() : kv.Value.GetRawText();
				}
			}
		}
		return prefs;
	}

	public int PrefInt(string key)
	{
		string v;
		return Prefs().TryGetValue(key, out v) ? int.Parse(v) : 0;
	}

	/// <summary>The text that `screen` printed last for the object whose path ends with the given name.</summary>
	public string ScreenText(string pathEnd)
	{
		string found = null;
		foreach (string line in Output.Split('\n'))
		{
			int colon = line.IndexOf(": ");
			if (colon > 0 && line.Substring(0, colon).EndsWith(pathEnd))
			{
				found = line.Substring(colon + 2).TrimEnd('\r');
			}
		}
		return found;
	}
}
