// The start: describes the scenes, loads the first one (SplashScreen, or the one named as the
// argument, as pressing play on a scene in the editor) and runs the player loop on typed commands.
using System;
using System.Net;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// The code probes the internet at a fixed outside address; its web requests go through a proxy on
		// this machine instead (GAME_HTTP_PROXY), where nothing answers, so the probe takes its offline branch.
		WebRequest.DefaultWebProxy = new WebProxy(Environment.GetEnvironmentVariable("GAME_HTTP_PROXY") ?? "http://127.0.0.1:9");
		Scenes.RegisterAll();
		StandIn.Start(args.Length > 0 ? args[0] : "SplashScreen");
		StandIn.Frame();
		new Commands().Run(Console.In);
	}
}
