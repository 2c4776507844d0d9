// The typed commands of the start, one a line: tap NAME|PATH|GUI-LABEL|GUI-NUMBER · hold NAME SECONDS ·
// back · wait SECONDS · pause · resume · notification N · screen · type N TEXT · quit.
// Each command runs a frame or more so its effects show; end of input quits.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public class Commands
{
	public void Run(TextReader input)
	{
		string line;
		while (!StandIn.HasQuit && (line = input.ReadLine()) != null) Execute(line);
		// Both ways out of the loop reach this call, so the end of input quits the same as a quit
		// command.
		StandIn.Quit();
	}

	public void Execute(string line)
	{
		// A count of two leaves the first word as the command and everything after it as one
		// argument, so names may hold spaces; for example "tap Main Camera" gives "tap" and "Main
		// Camera".
		string[] w = line.Trim().Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines whose first word begins with "#" are skipped.
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		string arg = w.Length > 1 ? w[1].Trim() : "";
		float f;
		int n;
		// Command words match in any letter case.
		switch (w[0].ToLowerInvariant())
		{
			case "tap":
				// An object found by name or path is tapped first; a GUI control is tried only
				// when no object is found, and "not found" is printed only when both fail.
				GameObject go = StandIn.Find(arg);
				if (go != null) StandIn.Tap(go);
				else if (!StandIn.PressGui(arg)) Console.WriteLine("not found: " + arg);
				break;
			case "hold":
				// The last space separates the name from the seconds, so "hold Spin Button 2.5"
				// holds "Spin Button" for 2.5 seconds; "hold 2" has no space, so sp is -1 and the
				// usage line prints.
				int sp = arg.LastIndexOf(' ');
				GameObject held = sp > 0 ? StandIn.Find(arg.Substring(0, sp)) : null;
				if (sp <= 0 || !float.TryParse(arg.Substring(sp + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out f)) Console.WriteLine("usage: hold NAME SECONDS");
				else if (held == null) Console.WriteLine("not found: " + arg.Substring(0, sp));
				else StandIn.Hold(held, f);
				break;
			case "back": StandIn.Back(); break;
			case "wait":
				if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) StandIn.Wait(f);
				else Console.WriteLine("usage: wait SECONDS");
				break;
			case "pause": StandIn.Pause(true); break;
			case "resume": StandIn.Pause(false); break;
			case "notification":
				// The number is parsed before the hook is checked, so "no notification N" means
				// the number was valid but nothing is assigned to OpenNotification.
				if (!int.TryParse(arg, out n)) Console.WriteLine("usage: notification N");
				else if (StandIn.OpenNotification == null) Console.WriteLine("no notification " + n);
				else { StandIn.OpenNotification(n); StandIn.Frame(); }
				break;
			case "screen":
				foreach (string s in StandIn.ScreenLines()) Console.WriteLine(s);
				StandIn.Frame();
				break;
			case "type":
				// "type 3 hello world" gives n = 3 and the text "hello world"; "type 3" types an
				// empty string.
				string[] t = arg.Split(new char[] { ' ' }, 2);
				if (!int.TryParse(t[0], out n)) Console.WriteLine("usage: type N TEXT");
				else StandIn.TypeGui(n, t.Length > 1 ? t[1] : "");
				break;
			case "quit": StandIn.Quit(); break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
	}
}
