// Stand-in for the Unity engine: WWW with no network. Every request is done at once and failed.
using System;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		public string url;
		public WWW(string url) { this.url = url; }
		public WWW(string url, byte[] postData) { this.url = url; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string error { get { return "no network (stand-in): " + url; } }
		public string text { get { return ""; } }
		public byte[] bytes { get { return new byte[0]; } }
		public int size { get { return 0; } }
		public Texture2D texture { get { return null; } }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		public void Dispose() { }
	}
}
