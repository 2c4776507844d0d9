/*
 * Keeps one scene-wide instance that wraps the Chartboost static API for the more-apps page and
 * rewarded videos, and turns callbacks forwarded by ChartBoostEventListener into its own events. A
 * finished rewarded video credits its reward as candy before subscribers hear of it.
 */
using UnityEngine;
using ChartboostSDK;

public class ChartBoostManager : MonoBehaviour
{
	private static ChartBoostManager _instance;
	
	#region delegate_events	
	public delegate void MoreGamesClosed ();
	public event MoreGamesClosed OnMoreGamesClosed;
	
	public delegate void RewardVideoFinished(CBLocation location,int reward);
	public event RewardVideoFinished OnRewardVideoFinished;
	
	public delegate void RewardVideoCached (CBLocation location);
	public event RewardVideoCached OnRewardVideoCached;
	#endregion
			
	void Awake ()
	{
		// A later copy destroys its whole GameObject, so Instance stays the first manager created.
		if (null != _instance) {
			Destroy (this.gameObject);
		} else {
			_instance = this;
		}
	}
	
	public static ChartBoostManager Instance {
		get { 
			return _instance;
		}
	}
	
	public void CacheMoreGames(CBLocation location)
	{
		Chartboost.cacheMoreApps (location);
	}
	
	public void ShowMoreGames(CBLocation location)
	{
		Chartboost.showMoreApps (location);
	}
	
	/// <summary>
	/// Returns the SDK's answer for whether a more-apps page is ready at this location.
	/// </summary>
	public bool HasMoreGames(CBLocation location)
	{
		if (Chartboost.hasMoreApps (location)) {
			return true;
		}
		
		return false;
	}

	public void MoreGamesClosedEvent()
	{
		ObsatixLogger.Log ("before Event execute");
		// Raised only when someone has subscribed to OnMoreGamesClosed.
		if (null != OnMoreGamesClosed) OnMoreGamesClosed ();
		ObsatixLogger.Log ("after Event execute");
	}

	// Rewared video 

	public bool HasRewardedVideo (CBLocation location)
	{
		if (Chartboost.hasRewardedVideo (location)) {
			return true;
		}

		return false;

	}

	public void ShowRewardVideo(CBLocation location)
	{
		if(null != GPServicesManager.Instance)
		{
			// Counts a watch in the play-services event each time a video is requested, whether or
			// not one then plays.
			GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.WatchRewardVideo, 1);
		}
		ObsatixLogger.Log("ChartBoostManager::ShowRewardVideo() called ");
		Chartboost.showRewardedVideo (location);
	}

	public void CacheRewardVideo(CBLocation location)
	{
		Chartboost.cacheRewardedVideo (location);

	}

	public void RewardVideoCacheComplete(CBLocation location)
	{
		// Raised only if someone subscribed to OnRewardVideoCached.
		if (null != OnRewardVideoCached) OnRewardVideoCached (location);
	}

	public void RewardVideoFinishedEvent(CBLocation location, int reward)
	{
		ObsatixLogger.Log ("ChartBoostManager::RewardVideoFinishedEvent() called ,giving user "+reward+" candy");
		// Saved candy is credited first, then stats, subscribers and music resume; a reward of 5
		// raises TotalCandy by 5 before OnRewardVideoFinished runs.
		GameSaveManager.Instance.TotalCandy += reward;
		if(null != GameStatsManager.Instance)
		{
			GameStatsManager.Instance.UpdateCandyEarned(reward);
		}
		if (null != OnRewardVideoFinished) OnRewardVideoFinished (location,reward);
		if(null != AudioManager.Instance)
		{
			AudioManager.Instance.ResumeMusic ();
		}

	}

	public void RewardVideoDisplayedEvent(CBLocation location)
	{
		if(null != AudioManager.Instance)
		{
		}
	}

	public void RewardVideoDismissedEvent(CBLocation location)
	{
		if(null != AudioManager.Instance)
		{
		}
	}
}
