// Stand-in for the Unity engine: WWW as one GET, done at once, through the host's web proxy
// (GAME_HTTP_PROXY; where nothing answers there, the request fails with an error).
using System;
using System.IO;
using System.Net;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		public string url;
		byte[] m_bytes = new byte[0];
		string m_error;
		public WWW(string url) { this.url = url; Get(); }
		public WWW(string url, byte[] postData) { this.url = url; Get(); }
		void Get()
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				request.Timeout = 5000;
				using (WebResponse response = request.GetResponse())
				using (MemoryStream ms = new MemoryStream())
				{
					response.GetResponseStream().CopyTo(ms);
					m_bytes = ms.ToArray();
				}
			}
			catch (Exception e) { m_error = e.Message; }
		}
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string error { get { return m_error; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(m_bytes); } }
		public byte[] bytes { get { return m_bytes; } }
		public int size { get { return m_bytes.Length; } }
		public Texture2D texture { get { return null; } }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		public void Dispose() { }
	}
}
