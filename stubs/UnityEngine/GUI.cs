// Stand-in for the Unity engine: IMGUI. Nothing is drawn; the controls of the last frame are
// recorded with a number and label (StandIn.ScreenLines), and the host presses or types into them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState { public Color textColor = Color.black; public Texture2D background; }
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public GUIStyle() { }
		/// <summary>
		/// This copy takes only the text color, font, size and alignment, and leaves out fontStyle,
		/// wordWrap and the background, while Unity's copy constructor copies every property of the
		/// other style.
		/// </summary>
		public GUIStyle(GUIStyle other) { normal.textColor = other.normal.textColor; font = other.font; fontSize = other.fontSize; alignment = other.alignment; }
		/// <summary>
		/// Any name gives a new blank style here, while Unity looks the name up among the current
		/// skin's styles.
		/// </summary>
		public static implicit operator GUIStyle(string name) { return new GUIStyle(); }
	}
	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), textField = new GUIStyle(), toggle = new GUIStyle(), box = new GUIStyle();
	}
	public sealed class GUILayoutOption { }

	public static class GUI
	{
		internal class Control { public string kind, label, state; }
		static List<Control> s_now = new List<Control>(), s_last = new List<Control>();
		static string s_press;
		static Dictionary<int, string> s_typed = new Dictionary<int, string>();
		public static GUISkin skin = new GUISkin();
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;
		public static bool enabled = true;

		internal static void BeginFrame() { s_now = new List<Control>(); }
		internal static void EndFrame() { s_last = s_now; s_press = null; s_typed.Clear(); }
		internal static void Reset() { s_now = new List<Control>(); s_last = new List<Control>(); s_press = null; s_typed.Clear(); }
		internal static List<string> Lines()
		{
			List<string> l = new List<string>();
			for (int i = 0; i < s_last.Count; i++) l.Add("#" + (i + 1) + " " + s_last[i].kind + ": " + s_last[i].label + s_last[i].state);
			return l;
		}
		internal static bool Has(string labelOrNumber) { return Match(s_last, labelOrNumber) >= 0; }
		static int Match(List<Control> l, string x)
		{
			int n;
			if (int.TryParse(x, out n)) return n >= 1 && n <= l.Count ? n - 1 : -1;
			for (int i = 0; i < l.Count; i++) if (l[i].kind != "label" && string.Equals(l[i].label, x, StringComparison.OrdinalIgnoreCase)) return i;
			return -1;
		}
		internal static void Press(string labelOrNumber) { s_press = labelOrNumber; }
		internal static void Type(int n, string text) { s_typed[n] = text; }

		/// <summary>Records a control; true when the host pressed it this frame.</summary>
		static bool Add(string kind, string label) { return Add(kind, label, ""); }
		static bool Add(string kind, string label, string state)
		{
			Control c = new Control();
			c.kind = kind; c.label = label ?? ""; c.state = state;
			s_now.Add(c);
			return s_press != null && enabled && kind != "label" && Match(s_now, s_press) == s_now.Count - 1;
		}

		public static void Label(Rect r, string text) { Add("label", text); }
		public static void Label(Rect r, string text, GUIStyle style) { Add("label", text); }
		public static bool Button(Rect r, string text) { return Add("button", text); }
		public static bool Button(Rect r, string text, GUIStyle style) { return Add("button", text); }
		public static bool Toggle(Rect r, bool value, string text) { return Add("toggle", text, value ? " [x]" : " [ ]") ? !value : value; }
		public static string TextField(Rect r, string text)
		{
			Add("textfield", text);
			string t;
			return s_typed.TryGetValue(s_now.Count, out t) ? t : text;
		}
		public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount)
		{
			int result = selected;
			for (int i = 0; i < texts.Length; i++) if (Add("option", texts[i], i == selected ? " [x]" : " [ ]")) result = i;
			return result;
		}
		public static void BeginGroup(Rect r) { }
		public static void EndGroup() { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
		internal static bool LayoutButton(string text) { return Add("button", text); }
		internal static void LayoutLabel(string text) { Add("label", text); }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.LayoutButton(text); }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.LayoutLabel(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.LayoutLabel(text); }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
	}
}
