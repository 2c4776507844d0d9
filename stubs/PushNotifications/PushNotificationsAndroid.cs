// Stand-in for the Android push/local notification plugin's PushNotificationsAndroid component, written from
// NotificationManager: RegisterNotifications, SetNotifManagerGO, scheduleLocalNotification, clearLocalNotifications.
// A plain stand-in, no device tray: scheduled local notifications are kept (in scheduling order, in the data
// folder's notifications.json, as the device keeps them across starts) and each is printed. A kept entry with
// "remote": true stands for a push sent from the server's console (no data of its own). OpenNotification(n) is the
// player opening the n-th kept notification (1 = first) from the tray: it leaves the tray and its payload
// {"local":true,"userdata":<the user data the game wrote>} (a push: {"local":false}) is sent as
// "NotificationReceived" to the object given to SetNotifManagerGO; opened before the game has set it (the game
// started from the tray), it is handed on when the game sets it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class PushNotificationsAndroid : MonoBehaviour
{
	class Kept
	{
		public string message;
		public DateTime due;
		public string userData;
		public bool remote;
	}

	static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
	static List<Kept> s_kept;
	static GameObject s_receiver;
	static string s_opened;
	static bool s_registered;

	// The engine stand-in's StandIn.OpenNotification (the host's "notification N") opens through this stand-in.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void WireHost() { StandIn.OpenNotification = OpenNotification; }

	public void RegisterNotifications(bool enabled)
	{
		s_registered = enabled;
		Console.WriteLine("[Push] notifications " + (enabled ? "registered" : "unregistered"));
	}

	public void SetNotifManagerGO(GameObject receiver)
	{
		s_receiver = receiver;
		if (s_opened != null && s_receiver != null)
		{
			string payload = s_opened;
			s_opened = null;
			s_receiver.SendMessage("NotificationReceived", payload);
		}
	}

	static string TrayFile { get { return Path.Combine(Application.persistentDataPath, "notifications.json"); } }

	static List<Kept> Tray
	{
		get
		{
			if (s_kept == null) s_kept = File.Exists(TrayFile) ? JsonSerializer.Deserialize<List<Kept>>(File.ReadAllText(TrayFile), s_json) : new List<Kept>();
			return s_kept;
		}
	}

	static void Save()
	{
		File.WriteAllText(TrayFile, JsonSerializer.Serialize(Tray, s_json));
	}

	public void scheduleLocalNotification(string message, int seconds, string userData)
	{
		var kept = new Kept { message = message, due = DateTime.Now.AddSeconds(seconds), userData = userData };
		Tray.Add(kept);
		Save();
		Console.WriteLine("[Push] notification " + Tray.Count + " in " + seconds + " s: " + message);
	}

	public void clearLocalNotifications()
	{
		int cleared = Tray.RemoveAll(k => !k.remote);
		if (cleared > 0) Console.WriteLine("[Push] " + cleared + " notifications cleared");
		Save();
	}

	/// <summary>The kept notifications, as "due time: message" lines.</summary>
	public static IList<string> Notifications()
	{
		var lines = new List<string>();
		foreach (Kept k in Tray) lines.Add(k.due.ToString("yyyy-MM-dd HH:mm:ss") + ": " + k.message);
		return lines;
	}

	/// <summary>The player opens the n-th kept notification (1 = first) from the device tray.</summary>
	public static void OpenNotification(int n)
	{
		if (n < 1 || n > Tray.Count)
		{
			Console.WriteLine("[Push] no notification " + n + " (" + Tray.Count + " kept)");
			return;
		}
		Kept k = Tray[n - 1];
		Tray.RemoveAt(n - 1);
		Save();
		Console.WriteLine("[Push] notification " + n + " opened: " + k.message);
		string payload = k.remote ? "{\"local\":false}" : string.IsNullOrEmpty(k.userData) ? "{\"local\":true}" : "{\"local\":true,\"userdata\":" + k.userData + "}";
		if (s_receiver != null) s_receiver.SendMessage("NotificationReceived", payload);
		else s_opened = payload;
	}
}
