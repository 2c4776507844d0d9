// Stand-in for the Unity engine: Social with one local player that always signs in; scores,
// achievements and their screens print a line.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile { string id { get; } string userName { get; } }
	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
	public class LocalUser : ILocalUser
	{
		bool m_auth;
		public string id { get { return "local-player"; } }
		public string userName { get { return "Player"; } }
		public bool authenticated { get { return m_auth; } }
		/// <summary>
		/// Always succeeds and calls back with true; in Unity the outcome depends on the platform's
		/// sign-in.
		/// </summary>
		public void Authenticate(Action<bool> callback) { m_auth = true; Console.WriteLine("[Social] signed in: Player"); if (callback != null) callback(true); }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		static LocalUser s_user = new LocalUser();
		public static ILocalUser localUser { get { return s_user; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Console.WriteLine("[Social] score " + score + " reported to " + board); if (callback != null) callback(true); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Console.WriteLine("[Social] achievement " + achievementID + " progress " + progress); if (callback != null) callback(true); }
		public static void ShowAchievementsUI() { Console.WriteLine("[Social] achievements shown"); }
		public static void ShowLeaderboardUI() { Console.WriteLine("[Social] leaderboard shown"); }
	}
}
