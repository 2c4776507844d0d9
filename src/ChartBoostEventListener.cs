/*
 * Forwards Chartboost SDK callbacks to ChartBoostManager. Handlers are attached to the SDK's
 * static events in OnEnable and detached in OnDisable, so callbacks arrive only while this
 * component is enabled. Rewarded-video display, completion, dismissal and caching, and the closing
 * of the more-apps page, are passed on; every other callback is only logged. The forwarding
 * handlers need ChartBoostManager.Instance to exist.
 */
using UnityEngine;
using ChartboostSDK;

public class ChartBoostEventListener : MonoBehaviour {

	void OnEnable() {
		// Listen to all impression-related events
		Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
		Chartboost.didDismissMoreApps += didDismissMoreApps;
		Chartboost.didCloseMoreApps += didCloseMoreApps;
		Chartboost.didClickMoreApps += didClickMoreApps;
		Chartboost.didCacheMoreApps += didCacheMoreApps;
		Chartboost.shouldDisplayMoreApps += shouldDisplayMoreApps;
		Chartboost.didDisplayMoreApps += didDisplayMoreApps;

		// Each rewarded-video subscription below has a matching removal in OnDisable.
		Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardVideo;
		Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
	}

	/// <summary>
	/// Removing the same handlers keeps a re-enable from subscribing twice and stops the static
	/// events from reaching a disabled listener.
	/// </summary>
	void OnDisable() {
		Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
		Chartboost.didDismissMoreApps -= didDismissMoreApps;
		Chartboost.didCloseMoreApps -= didCloseMoreApps;
		Chartboost.didClickMoreApps -= didClickMoreApps;
		Chartboost.didCacheMoreApps -= didCacheMoreApps;
		Chartboost.shouldDisplayMoreApps -= shouldDisplayMoreApps;
		Chartboost.didDisplayMoreApps -= didDisplayMoreApps;

		Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardVideo;
		Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
		Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
		Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
	}

	// custom events
	#region CustomEvents
	void didDisplayRewardedVideo (CBLocation location)
	{
		ObsatixLogger.Log (string.Format ("ChartBoost::didDisplayRewardedVideo Rewrad video finished , at location: {0}", location));
		ChartBoostManager.Instance.RewardVideoDisplayedEvent(location);
	}

	/// <summary>
	/// The SDK's reward amount is passed on unchanged; the manager credits it as candy.
	/// </summary>
	void didCompleteRewardVideo(CBLocation location, int reward) {
		ObsatixLogger.Log(string.Format("ChartBoost::didCompleteRewardVideo Rewrad video finished , at location: {0}", location));
		ChartBoostManager.Instance.RewardVideoFinishedEvent(location,reward);
	}

	void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
		// The error fills the first placeholder and the location the second.
		ObsatixLogger.Log(string.Format("ChartBoost::didFailToLoadRewardedVideo location: {0} at location: {1}", error, location));
	}

	void didDismissRewardedVideo(CBLocation location) {
		ObsatixLogger.Log(string.Format("ChartBoost::didDismissRewardedVideo Rewrad video finished , at location: {0}", location));
		ChartBoostManager.Instance.RewardVideoDismissedEvent(location);
	}

	/// <summary>
	/// Lets the manager raise OnRewardVideoCached for code waiting on a cached video.
	/// </summary>
	void didCacheRewardedVideo(CBLocation location) {
		ObsatixLogger.Log(string.Format("ChartBoost::didCacheRewardedVideo location: {0} at location", location));
		ChartBoostManager.Instance.RewardVideoCacheComplete(location);
	}

	#endregion
	#region MoreGames
	// Called when an impression fails to load.
	void didFailToLoadMoreApps(CBLocation location, CBImpressionError error) {
		// More-apps load failures are logged only; the manager is not told.
		ObsatixLogger.Log(string.Format("didFailToLoadMoreApps: {0} at location: {1}", error, location));
	}
	
	// Called the MoreAppsPage for the specified location is dismissed.
	void didDismissMoreApps(CBLocation location) {
		ObsatixLogger.Log(string.Format("didDismissMoreApps at location: {0}", location));
	}
	
	// Called when the MoreAppsPage has been closed.
	void didCloseMoreApps(CBLocation location) {
		ObsatixLogger.Log(string.Format("didCloseMoreApps at location: {0}", location));
		// The only more-apps callback forwarded; the manager raises OnMoreGamesClosed from it.
		ChartBoostManager.Instance.MoreGamesClosedEvent();
	}
	
	// Called when the MoreAppsPage has been clicked.
	void didClickMoreApps(CBLocation location) {
		ObsatixLogger.Log(string.Format("didClickMoreApps at location: {0}", location));
	}
	
	// Called when the MoreAppsPage has been received.
	void didCacheMoreApps(CBLocation location) {
		ObsatixLogger.Log(string.Format("didCacheMoreApps at location: {0}", location));
	}
	
	// Called when the MoreAppsPage has a close button to be rendered.
	bool shouldDisplayMoreApps(CBLocation location) {
		ObsatixLogger.Log(string.Format("shouldDisplayMoreApps at location: {0}", location));
		return true;
	}
	
	void didDisplayMoreApps(CBLocation location) {
		ObsatixLogger.Log("didDisplayMoreApps: " + location);
	}
	#endregion

}
