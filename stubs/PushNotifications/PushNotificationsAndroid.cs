// Stand-in for the Android push/local notification plugin's PushNotificationsAndroid component, written from
// NotificationManager: RegisterNotifications, SetNotifManagerGO, scheduleLocalNotification, clearLocalNotifications.
// A plain stand-in, no device tray: scheduled local notifications are kept (in scheduling order, for the whole
// process, as the device keeps them) and each is printed. OpenNotification(n) is the player opening the n-th kept
// notification (1 = first) from the tray: it leaves the tray and its payload {"local":true,"userdata":<the user
// data the game wrote>} is sent as "NotificationReceived" to the object given to SetNotifManagerGO.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PushNotificationsAndroid : MonoBehaviour
{
	class Kept
	{
		public string message;
		public DateTime due;
		public string userData;
	}

	static readonly List<Kept> s_tray = new List<Kept>();
	static GameObject s_receiver;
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
	}

	public void scheduleLocalNotification(string message, int seconds, string userData)
	{
		var kept = new Kept { message = message, due = DateTime.Now.AddSeconds(seconds), userData = userData };
		s_tray.Add(kept);
		Console.WriteLine("[Push] notification " + s_tray.Count + " in " + seconds + " s: " + message);
	}

	public void clearLocalNotifications()
	{
		if (s_tray.Count > 0) Console.WriteLine("[Push] " + s_tray.Count + " notifications cleared");
		s_tray.Clear();
	}

	/// <summary>The kept notifications, as "due time: message" lines.</summary>
	public static IList<string> Notifications()
	{
		var lines = new List<string>();
		foreach (Kept k in s_tray) lines.Add(k.due.ToString("yyyy-MM-dd HH:mm:ss") + ": " + k.message);
		return lines;
	}

	/// <summary>The player opens the n-th kept notification (1 = first) from the device tray.</summary>
	public static void OpenNotification(int n)
	{
		if (n < 1 || n > s_tray.Count)
		{
			Console.WriteLine("[Push] no notification " + n + " (" + s_tray.Count + " kept)");
			return;
		}
		Kept k = s_tray[n - 1];
		s_tray.RemoveAt(n - 1);
		Console.WriteLine("[Push] notification " + n + " opened: " + k.message);
		string payload = string.IsNullOrEmpty(k.userData) ? "{\"local\":true}" : "{\"local\":true,\"userdata\":" + k.userData + "}";
		if (s_receiver != null) s_receiver.SendMessage("NotificationReceived", payload);
	}
}
