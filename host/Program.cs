// The start: describes the scenes, loads the first one (SplashScreen, or the one named as the
// argument, as pressing play on a scene in the editor) and runs the player loop on typed commands.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.RegisterAll();
		StandIn.Start(args.Length > 0 ? args[0] : "SplashScreen");
		StandIn.Frame();
		new Commands().Run(Console.In);
	}
}
