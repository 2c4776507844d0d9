// Stand-in for the Flurry analytics plugin (global class Flurry), written from its callers: onStartSession and
// logEvent with or without a Dictionary<string, string> of parameters. Nothing is sent anywhere: each call prints
// a line "[Flurry] ...".
using System;
using System.Collections.Generic;
using System.Linq;

public static class Flurry
{
	public static void onStartSession(string apiKey)
	{
		Console.WriteLine("[Flurry] session started");
	}

	public static void logEvent(string eventName)
	{
		Console.WriteLine("[Flurry] " + eventName);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		string args = parameters == null ? string.Empty : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
		Console.WriteLine("[Flurry] " + eventName + " {" + args + "}");
	}
}
