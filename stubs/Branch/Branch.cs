// Stand-in for the Branch deep-linking and referral SDK (global Branch, BranchUniversalObject,
// BranchLinkProperties and the callback delegates), written from GameController and SlotGame.MiniGamesAndRewards, plus what the
// game's BranchManager needs to share a link and report events. A plain stand-in, no Branch service:
// - initSession answers on the next frame with no link opened (an empty universal object);
// - credits are kept per bucket where the Branch service would hold them: branch-credits.json in the game's data
//   folder ({"<bucket>": count}, none: no credits); loadRewards reads it, redeemRewards takes credits and writes it;
// - getShortURL answers a local link http://localhost/branch/<n> that carries nothing;
// - userCompletedAction prints the event.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public delegate void BranchCallbackWithStatus(bool changed, string error);
public delegate void BranchCallbackWithUrl(string url, string error);
public delegate void BranchCallbackWithBranchUniversalObject(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string error);

public class BranchUniversalObject
{
	public string canonicalIdentifier = string.Empty;
	public string title = string.Empty;
	public string contentDescription = string.Empty;
	public Dictionary<string, string> metadata = new Dictionary<string, string>();
}

public class BranchLinkProperties
{
	public string feature = string.Empty;
	public string channel = string.Empty;
}

public static class Branch
{
	static Dictionary<string, int> s_credits = new Dictionary<string, int>();
	static int s_links;

	public static void initSession(BranchCallbackWithBranchUniversalObject callback)
	{
		StandInLater.Run(0f, () => callback(new BranchUniversalObject(), new BranchLinkProperties(), null));
	}

	static string CreditsFile { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "branch-credits.json"); } }

	public static void loadRewards(BranchCallbackWithStatus callback)
	{
		Dictionary<string, int> held = File.Exists(CreditsFile)
			? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(CreditsFile)) : new Dictionary<string, int>();
		bool changed = JsonSerializer.Serialize(held) != JsonSerializer.Serialize(s_credits);
		s_credits = held;
		callback(changed, null);
	}

	public static int getCredits(string bucket)
	{
		int credits;
		s_credits.TryGetValue(bucket, out credits);
		return credits;
	}

	public static void redeemRewards(string bucket, int count)
	{
		int have = getCredits(bucket);
		s_credits[bucket] = Math.Max(0, have - count);
		File.WriteAllText(CreditsFile, JsonSerializer.Serialize(s_credits));
		Console.WriteLine("[Branch] redeemed " + Math.Min(have, count) + " " + bucket);
	}

	public static void userCompletedAction(string action)
	{
		Console.WriteLine("[Branch] event " + action);
	}

	public static void getShortURL(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, BranchCallbackWithUrl callback)
	{
		s_links++;
		string url = "http://localhost/branch/" + s_links;
		Console.WriteLine("[Branch] link " + url + " (" + linkProperties.feature + ", " + linkProperties.channel + "): " + universalObject.title);
		callback(url, null);
	}
}
