// Stand-in for the AdColony video ad SDK (global class AdColony), written from AdsManager: Configure, the V4VC
// (rewarded video) calls and the OnVideoStarted/OnVideoFinished/OnV4VCResult events.
// A plain stand-in, no ad network: after Configure every zone has a video; ShowV4VC plays it on the next frame
// (a printed line), and on the frame after it finishes and reports the zone's reward. The rewards are what the
// network's dashboard would hold for the zones AdsManager shows; adcolony-zones.json in the game's data folder
// ({"<zone id>": {"name": "<currency>", "amount": n}}), when present, is the dashboard instead: a zone it leaves out
// plays with no reward.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public static class AdColony
{
	public delegate void VideoStartedDelegate();
	public delegate void VideoFinishedDelegate(bool adShown);
	public delegate void V4VCResultDelegate(bool success, string name, int amount);

	public static event VideoStartedDelegate OnVideoStarted;
	public static event VideoFinishedDelegate OnVideoFinished;
	public static event V4VCResultDelegate OnV4VCResult;

	// zone id -> (virtual currency name, amount per video)
	static Dictionary<string, KeyValuePair<string, int>> s_zoneRewards = new Dictionary<string, KeyValuePair<string, int>>
	{
		{ "YOUR_ADCOLONY_AS_ZONE_ID", new KeyValuePair<string, int>("Auto Spins", 10) },
		{ "YOUR_ADCOLONY_FS_ZONE_ID", new KeyValuePair<string, int>("Spins", 5) },
		{ "YOUR_ADCOLONY_CANDY_ZONE_ID", new KeyValuePair<string, int>("Candy", 5) },
	};

	static bool s_configured;

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
		s_configured = true;
		string dashboard = Path.Combine(UnityEngine.Application.persistentDataPath, "adcolony-zones.json");
		if (File.Exists(dashboard))
		{
			s_zoneRewards = new Dictionary<string, KeyValuePair<string, int>>();
			foreach (JsonProperty zone in JsonDocument.Parse(File.ReadAllText(dashboard)).RootElement.EnumerateObject())
				s_zoneRewards[zone.Name] = new KeyValuePair<string, int>(zone.Value.GetProperty("name").GetString(), zone.Value.GetProperty("amount").GetInt32());
		}
		Console.WriteLine("[Ads] AdColony configured: " + appId + " (" + string.Join(", ", zoneIds ?? new string[0]) + ")");
	}

	public static bool IsV4VCAvailable(string zoneId)
	{
		return s_configured && !string.IsNullOrEmpty(zoneId);
	}

	public static bool ShowV4VC(bool popup, string zoneId)
	{
		if (!IsV4VCAvailable(zoneId)) return false;
		StandInLater.Run(0f, () =>
		{
			Console.WriteLine("[Ads] AdColony rewarded video shown: " + zoneId);
			if (OnVideoStarted != null) OnVideoStarted();
			StandInLater.Run(0f, () =>
			{
				KeyValuePair<string, int> reward;
				bool rewarded = s_zoneRewards.TryGetValue(zoneId, out reward);
				Console.WriteLine("[Ads] AdColony rewarded video finished: " + zoneId + (rewarded ? ", reward " + reward.Value + " " + reward.Key : ", no reward"));
				if (OnVideoFinished != null) OnVideoFinished(true);
				if (OnV4VCResult != null) OnV4VCResult(rewarded, rewarded ? reward.Key : string.Empty, rewarded ? reward.Value : 0);
			});
		});
		return true;
	}
}
