// Stand-in for the Unity engine: Application, Time (virtual), Screen, Input (fed by the host's
// typed commands), PlayerPrefs (a JSON file in the data folder), Random, Debug, Resources,
// SystemInfo and small enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Fixed values: the stub always reports an Android player and never the editor, whatever
		/// it runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int loadedLevel { get { return Engine.s_level; } }
		public static string loadedLevelName { get { return Engine.s_levelName; } }
		public static string persistentDataPath
		{
			get
			{
				string d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(d)) d = Path.Combine(Directory.GetCurrentDirectory(), "gamedata");
				d = Path.GetFullPath(d);
				Directory.CreateDirectory(d);
				return d;
			}
		}
		/// <summary>Loads at the end of the frame, as Unity does.</summary>
		public static void LoadLevel(string name) { Engine.s_loads.Add(new KeyValuePair<string, bool>(name, false)); }
		public static void LoadLevel(int index) { if (index >= 0 && index < Engine.s_sceneNames.Count) LoadLevel(Engine.s_sceneNames[index]); }
		public static void LoadLevelAdditive(string name) { Engine.s_loads.Add(new KeyValuePair<string, bool>(name, true)); }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { Engine.s_quitRequested = true; }
		/// <summary>As on Android: a relative name is written under persistentDataPath; a blank PNG, nothing is rendered.</summary>
		public static void CaptureScreenshot(string filename)
		{
			Console.WriteLine("CaptureScreenshot: " + filename);
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new Texture2D(1, 1).EncodeToPNG());
		}
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }

	public static class Time
	{
		internal static float s_deltaTime;
		public static float time { get { return (float)Engine.s_time; } }
		public static float deltaTime { get { return s_deltaTime; } }
		/// <summary>
		/// Assignments are ignored; in Unity they change the fixed step.
		/// </summary>
		public static float fixedDeltaTime { get { return Engine.Step; } set { } }
		public static float timeSinceLevelLoad { get { return (float)(Engine.s_time - Engine.s_levelStart); } }
		/// <summary>
		/// Virtual time, the same as time here; Unity counts real elapsed seconds.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)Engine.s_time; } }
		public static int frameCount { get { return Engine.s_frame; } }
		public static float timeScale = 1f;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed portrait size whatever the machine; Unity reports the device's screen.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static bool fullScreen = true;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
		public int fingerId;
	}

	public static class Input
	{
		internal static bool s_held, s_down, s_up;
		internal static GameObject s_pointer;
		internal static HashSet<KeyCode> s_keyDown = new HashSet<KeyCode>(), s_keyUp = new HashSet<KeyCode>();
		public static Vector3 mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }
		public static bool GetKeyDown(KeyCode key) { return s_keyDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_keyUp.Contains(key); }
		/// <summary>
		/// Same as GetKeyDown: true only in the frame the key went down, whereas Unity reports true
		/// for as long as it is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return s_keyDown.Contains(key); }
		internal static void EndFrame() { s_down = false; s_up = false; s_keyDown.Clear(); s_keyUp.Clear(); }
		internal static void Reset() { EndFrame(); s_held = false; s_pointer = null; mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0); }
	}

	/// <summary>Kept in memory and written to &lt;data&gt;/playerprefs.json on every change.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; }
			public Dictionary<string, float> floats { get; set; }
			public Dictionary<string, string> strings { get; set; }
		}
		static Store s;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
		internal static void Load()
		{
			s = null;
			try { if (File.Exists(FilePath)) s = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)); }
			catch (Exception e) { Debug.LogError("PlayerPrefs: " + e.Message); }
			if (s == null) s = new Store();
			if (s.ints == null) s.ints = new Dictionary<string, int>();
			if (s.floats == null) s.floats = new Dictionary<string, float>();
			if (s.strings == null) s.strings = new Dictionary<string, string>();
		}
		static Store S { get { if (s == null) Load(); return s; } }
		static void Write()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(s, new JsonSerializerOptions { WriteIndented = true }));
		}
		static void Remove(string k) { S.ints.Remove(k); S.floats.Remove(k); S.strings.Remove(k); }
		/// <summary>
		/// Each setter writes the file straight away, whereas Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; Write(); }
		public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; Write(); }
		public static void SetString(string key, string value) { Remove(key); S.strings[key] = value ?? ""; Write(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return S.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { float v; return S.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return S.strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static bool HasKey(string key) { return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { if (HasKey(key)) { Remove(key); Write(); } }
		public static void DeleteAll() { S.ints.Clear(); S.floats.Clear(); S.strings.Clear(); Write(); }
		public static void Save() { Write(); }
	}

	/// <summary>Draws from System.Random; env GAME_SEED makes a run repeatable.</summary>
	public static class Random
	{
		static System.Random r;
		internal static void Reset()
		{
			int seed;
			string e = Environment.GetEnvironmentVariable("GAME_SEED");
			r = !string.IsNullOrEmpty(e) && int.TryParse(e, out seed) ? new System.Random(seed) : new System.Random();
		}
		static System.Random R { get { if (r == null) Reset(); return r; } }
		public static int Range(int min, int max) { return max <= min ? min : R.Next(min, max); }
		/// <summary>
		/// NextDouble stays below one, so max itself never comes back; Unity's float Range can
		/// return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)R.NextDouble() * (max - min); }
		public static float value { get { return (float)R.NextDouble(); } }
		public static Vector2 insideUnitCircle
		{
			get { double a = R.NextDouble() * Math.PI * 2, d = Math.Sqrt(R.NextDouble()); return new Vector2((float)(Math.Cos(a) * d), (float)(Math.Sin(a) * d)); }
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
		public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
		public static void LogException(Exception e) { Engine.LogException(e); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	public class TextAsset : Object
	{
		internal string m_text = "";
		public string text { get { return m_text; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(m_text); } }
		public override string ToString() { return m_text; }
	}

	/// <summary>TextAssets come from &lt;output&gt;/Resources/&lt;path&gt;.csv|.txt|.json, GameObjects from
	/// the host's prefab descriptions; art is a blank placeholder.</summary>
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type t = systemTypeInstance ?? typeof(Object);
			string leaf = path.Substring(path.LastIndexOf('/') + 1);
			if (t.IsAssignableFrom(typeof(GameObject)))
			{
				GameObject go = Engine.Prefab(path);
				if (go != null) return go;
			}
			if (t.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string ext in new string[] { ".csv", ".txt", ".json", ".bytes", ".xml" })
				{
					string f = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
					if (File.Exists(f)) { TextAsset ta = new TextAsset(); ta.name = leaf; ta.m_text = File.ReadAllText(f); return ta; }
				}
			}
			// For these art types a missing asset still gives a blank placeholder, where Unity
			// returns null for a path with no asset.
			Object art = null;
			if (t == typeof(Sprite)) art = Sprite.Blank();
			else if (t == typeof(Texture2D) || t == typeof(Texture)) art = new Texture2D(100, 100);
			else if (t == typeof(AudioClip)) art = new AudioClip();
			else if (t == typeof(Font)) art = new Font();
			else if (t == typeof(Material)) art = new Material();
			if (art != null) art.name = leaf;
			return art;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
		public static int systemMemorySize { get { return 2048; } }
		/// <summary>A stable id per data folder, kept in &lt;data&gt;/device-id.txt.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string f = System.IO.Path.Combine(Application.persistentDataPath, "device-id.txt");
				if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(f).Trim();
			}
		}
	}

	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Scratchers" };
		public int value;
		public static int NameToLayer(string layerName) { return Array.IndexOf(s_names, layerName); }
		public static implicit operator int(LayerMask m) { return m.value; }
	}
}
