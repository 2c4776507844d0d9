// Stand-in for the Unity engine: the player's side that the host drives (not a Unity API).
// Scenes and prefabs are described in code by the host; input comes from typed commands.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class StandIn
	{
		/// <summary>Set by the push-notification stand-in: opens the N-th held notification.</summary>
		public static Action<int> OpenNotification;

		/// <summary>Scene index = registration order; registering a name again replaces its description.</summary>
		public static void RegisterScene(string name, Action build)
		{
			if (!Engine.s_sceneNames.Contains(name)) Engine.s_sceneNames.Add(name);
			Engine.s_scenes[name] = build;
		}
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			Engine.s_prefabs[path] = build;
			Engine.s_prefabCache.Remove(path);
		}

		public static void Start(string sceneName)
		{
			// The device's web requests (the code's internet probe, WWW) go through a proxy on this machine
			// (GAME_HTTP_PROXY); by default nothing answers there, so nothing leaves the machine.
			System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy(Environment.GetEnvironmentVariable("GAME_HTTP_PROXY") ?? "http://127.0.0.1:9");
			Engine.s_level = Engine.s_sceneNames.IndexOf(sceneName);
			Engine.s_levelName = sceneName;
			Engine.s_levelStart = Engine.s_time;
			Engine.BuildScene(sceneName);
		}
		public static void Frame() { if (!Engine.s_quit) Engine.Frame(); }
		public static void Wait(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds * 30f - 1e-3));
			for (int i = 0; i < frames && !Engine.s_quit; i++) Engine.Frame();
		}
		public static GameObject Find(string nameOrPath) { return Engine.FindActive(nameOrPath); }

		public static void Tap(GameObject go) { Press(go, 0f); }
		/// <summary>Keeps the mouse button down on the object for that much virtual time; OnMouseOver
		/// and OnMouseDrag run each held frame.</summary>
		public static void Hold(GameObject go, float seconds) { Press(go, seconds); }

		static bool Tappable(GameObject go)
		{
			if (ReferenceEquals(go, null) || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.m_components)
			{
				Collider2D col = c as Collider2D;
				if (col == null) continue;
				if (col.enabled) return true;
				any = true;
			}
			return !any;
		}
		static void Send(GameObject go, string message)
		{
			if (Tappable(go)) Engine.SendMessage(go, message, null, false, false);
		}
		static void Press(GameObject go, float seconds)
		{
			if (ReferenceEquals(go, null) || Engine.s_quit) return;
			Input.s_pointer = go;
			Camera cam = Camera.main;
			Input.mousePosition = cam.WorldToScreenPoint(go.transform.position);
			Input.mousePosition.z = 0;
			Input.s_held = true; Input.s_down = true;
			Send(go, "OnMouseDown");
			int frames = Math.Max(1, (int)Math.Ceiling(seconds * 30f - 1e-3));
			for (int i = 0; i < frames && !Engine.s_quit; i++)
			{
				if (seconds > 0) { Send(go, "OnMouseOver"); Send(go, "OnMouseDrag"); }
				Engine.Frame();
			}
			Send(go, "OnMouseUpAsButton");
			Send(go, "OnMouseUp");
			if (Tappable(go))
			{
				UI.Button b = go.FindComp(typeof(UI.Button)) as UI.Button;
				if (b != null && b.enabled && b.interactable)
				{
					try { b.onClick.Invoke(); } catch (Exception e) { Engine.LogException(e); }
				}
			}
			Input.s_held = false; Input.s_up = true;
			Frame();
			Input.s_pointer = null;
		}

		/// <summary>The Android back key: down for one frame, up the next.</summary>
		public static void Back()
		{
			Input.s_keyDown.Add(KeyCode.Escape);
			Frame();
			Input.s_keyUp.Add(KeyCode.Escape);
			Frame();
		}
		public static void Pause(bool paused) { Engine.Pause(paused); Frame(); }
		public static void Quit() { if (!Engine.s_quit) Engine.Quit(); }
		public static bool HasQuit { get { return Engine.s_quit; } }

		/// <summary>"path: text" of every active TextMesh and UI Text with text, then the numbered IMGUI
		/// controls of the last frame.</summary>
		public static IList<string> ScreenLines()
		{
			List<string> l = new List<string>();
			foreach (GameObject go in Engine.Ordered())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_components)
				{
					string text = null;
					if (c is TextMesh) text = ((TextMesh)c).text;
					else if (c is UI.Text && ((UI.Text)c).enabled) text = ((UI.Text)c).text;
					if (!string.IsNullOrEmpty(text) && text.Trim().Length > 0) l.Add(Engine.Path(go) + ": " + text.Replace("\n", " / "));
				}
			}
			l.AddRange(GUI.Lines());
			return l;
		}
		/// <summary>Presses the IMGUI button, toggle or option with that label or number in the next
		/// frame; false when the last frame drew none such.</summary>
		public static bool PressGui(string labelOrNumber)
		{
			if (!GUI.Has(labelOrNumber)) return false;
			GUI.Press(labelOrNumber);
			Frame();
			return true;
		}
		public static void TypeGui(int n, string text) { GUI.Type(n, text); Frame(); }

		/// <summary>Sets a field (private or [SerializeField] too) by reflection, for inspector values.</summary>
		public static void Set(object component, string field, object value)
		{
			for (Type t = component.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) { f.SetValue(component, value); return; }
			}
			throw new ArgumentException("no field " + field + " in " + component.GetType().Name);
		}

		/// <summary>Fresh engine state: no objects, time 0, PlayerPrefs and seed read again.
		/// Scene and prefab descriptions stay registered.</summary>
		public static void Reset() { Engine.Reset(); }
	}
}
