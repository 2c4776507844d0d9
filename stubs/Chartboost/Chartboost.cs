// Stand-in for the Chartboost ad SDK (namespace ChartboostSDK): the Chartboost class with the calls and events that
// ChartBoostManager and ChartBoostEventListener use, CBLocation and CBImpressionError. (The game's own
// ChartboostSDK/Brownie2DplusEnums.cs already holds CBLevelType, CBClickError and CBStatusBarBehavior.)
// A plain stand-in, no ad network: a cache request is answered on the next frame; a show of a cached ad is
// displayed (a printed line) on the next frame and closed on the one after, a rewarded video then completes with
// the reward of RewardPerVideo; a show of nothing cached fails to load.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	public class CBLocation
	{
		readonly string m_name;
		CBLocation(string name) { m_name = name; }
		public override string ToString() { return m_name; }

		public static readonly CBLocation Default = new CBLocation("Default");
		public static readonly CBLocation GameScreen = new CBLocation("Game Screen");
	}

	public enum CBImpressionError
	{
		Internal,
		NoAdFound
	}

	public static class Chartboost
	{
		/// <summary>The reward the stand-in's network hands for each rewarded video watched to the end.</summary>
		public const int RewardPerVideo = 5;

		public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
		public static event Action<CBLocation> didDismissMoreApps;
		public static event Action<CBLocation> didCloseMoreApps;
		public static event Action<CBLocation> didClickMoreApps;
		public static event Action<CBLocation> didCacheMoreApps;
		public static event Func<CBLocation, bool> shouldDisplayMoreApps;
		public static event Action<CBLocation> didDisplayMoreApps;

		public static event Action<CBLocation> didDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;

		static readonly HashSet<CBLocation> s_moreApps = new HashSet<CBLocation>();
		static readonly HashSet<CBLocation> s_videos = new HashSet<CBLocation>();

		public static void cacheMoreApps(CBLocation location)
		{
			StandInLater.Run(0f, () =>
			{
				s_moreApps.Add(location);
				if (didCacheMoreApps != null) didCacheMoreApps(location);
			});
		}

		public static bool hasMoreApps(CBLocation location) { return s_moreApps.Contains(location); }

		public static void showMoreApps(CBLocation location)
		{
			StandInLater.Run(0f, () =>
			{
				if (!s_moreApps.Remove(location))
				{
					if (didFailToLoadMoreApps != null) didFailToLoadMoreApps(location, CBImpressionError.NoAdFound);
					return;
				}
				if (shouldDisplayMoreApps != null)
					foreach (Func<CBLocation, bool> ask in shouldDisplayMoreApps.GetInvocationList())
						if (!ask(location)) return;
				Console.WriteLine("[Ads] Chartboost more apps shown: " + location);
				if (didDisplayMoreApps != null) didDisplayMoreApps(location);
				StandInLater.Run(0f, () =>
				{
					Console.WriteLine("[Ads] Chartboost more apps closed: " + location);
					if (didCloseMoreApps != null) didCloseMoreApps(location);
					if (didDismissMoreApps != null) didDismissMoreApps(location);
				});
			});
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			StandInLater.Run(0f, () =>
			{
				s_videos.Add(location);
				if (didCacheRewardedVideo != null) didCacheRewardedVideo(location);
			});
		}

		public static bool hasRewardedVideo(CBLocation location) { return s_videos.Contains(location); }

		public static void showRewardedVideo(CBLocation location)
		{
			StandInLater.Run(0f, () =>
			{
				if (!s_videos.Remove(location))
				{
					if (didFailToLoadRewardedVideo != null) didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
					return;
				}
				Console.WriteLine("[Ads] Chartboost rewarded video shown: " + location);
				if (didDisplayRewardedVideo != null) didDisplayRewardedVideo(location);
				StandInLater.Run(0f, () =>
				{
					Console.WriteLine("[Ads] Chartboost rewarded video completed: " + location + ", reward " + RewardPerVideo);
					if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, RewardPerVideo);
					if (didDismissRewardedVideo != null) didDismissRewardedVideo(location);
				});
			});
		}
	}
}
