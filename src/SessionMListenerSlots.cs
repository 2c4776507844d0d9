/*
 * While enabled, subscribes to the static SessionMEventListener events and forwards the relevant
 * ones to the SessionMManager singleton. Every subscription in OnEnable is removed in OnDisable,
 * so a disabled or destroyed component leaves no handler on the static events. Session state
 * changes set SessionMManager.IsAvailable, and error code 100 marks the user as international.
 * Dismissals and unclaimed achievement updates are passed through. A fixed set of user actions
 * records the player as active. Presentation and user info events are only logged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SessionMListenerSlots : MonoBehaviour
{
	void OnEnable()
	{
		SessionMEventListener.NotifySessionStateChanged +=NotifySessionStateChanged;
		SessionMEventListener.NotifySessionError +=NotifySessionError;
		SessionMEventListener.NotifyActivityPresented +=NotifyActivityPresented;
		SessionMEventListener.NotifyActivityDismissed +=NotifyActivityDismissed;
		SessionMEventListener.NotifyUserInfoChanged +=NotifyUserInfoChanged;
		SessionMEventListener.NotifyUnclaimedAchievementDataUpdated +=NotifyUnclaimedAchievementDataUpdated;
		SessionMEventListener.NotifyUserAction +=NotifyUserAction;
	}
	
	void OnDisable()
	{
		SessionMEventListener.NotifySessionStateChanged -=NotifySessionStateChanged;
		SessionMEventListener.NotifySessionError -=NotifySessionError;
		SessionMEventListener.NotifyActivityPresented -=NotifyActivityPresented;
		SessionMEventListener.NotifyActivityDismissed -=NotifyActivityDismissed;
		SessionMEventListener.NotifyUserInfoChanged -=NotifyUserInfoChanged;
		SessionMEventListener.NotifyUnclaimedAchievementDataUpdated -=NotifyUnclaimedAchievementDataUpdated;
		SessionMEventListener.NotifyUserAction -=NotifyUserAction;
	}

	void NotifyActivityPresented (ActivityType activityPresented)
	{
		ObsatixLogger.Log("Event: NotifyActivityPresented Fired");
	}
	
	void NotifyActivityDismissed (ActivityType activityDismissed)
	{
		ObsatixLogger.Log("Event: NotifyActivityDismissed Fired");
		if(null != SessionMManager.Instance) 
		{
			SessionMManager.Instance.NotifyActivityDismissed();
		}
	}
	
	void NotifySessionError (int errorCode, string error)
	{
		ObsatixLogger.Log("Event: NotifySessionError Fired :: "+errorCode);

		// Only error code 100 has an effect; any other code is just logged. The null check skips
		// the update when no manager instance exists yet.
		if(errorCode == 100 &&  null != SessionMManager.Instance) 
		{
			SessionMManager.Instance.IsInternationalUser = true;
		}
	}
	
	void NotifySessionStateChanged (SessionState state)
	{
		ObsatixLogger.Log("Event: NotifySessionStateChanged Fired :: "+state);
		if(null != SessionMManager.Instance) 
		{
			// Closed sets IsAvailable to false and every other state sets it to true. The inner
			// comparisons avoid reassigning an unchanged value, because each assignment can raise
			// OnAvailableStateChange on the manager.
			if(state == SessionState.Closed )
			{
				if(SessionMManager.Instance.IsAvailable == true)
				{
					SessionMManager.Instance.IsAvailable = false;
				}
			}
			else
			{
				if(SessionMManager.Instance.IsAvailable == false)
				{
					SessionMManager.Instance.IsAvailable = true;
				}
			}
		}
	}
	
	void NotifyUnclaimedAchievementDataUpdated (IAchievementData achievementData)
	{
		ObsatixLogger.Log("Event: NotifyUnclaimedAchievementDataUpdated Fired");
		if(null != SessionMManager.Instance) 
		{
			SessionMManager.Instance.NotifyUnclaimedAchievementDataUpdated(achievementData);
		}
	}
	
	void NotifyUserAction (UserAction arg1, IDictionary<string, object> arg2)
	{
		ObsatixLogger.Log("Event: NotifyUserAction Fired UserAction = " + arg1.ToString());

		// These eight actions count as engagement. SetPlayerActive stores the player flag and the
		// current time in PlayerPrefs, and CheckAndEnableSessionM later reads both.
		if(arg1 == UserAction.RewardAchievementButtonClicked || arg1 == UserAction.ClickedAchievementCoupon || arg1 == UserAction.OpenedCoupon
			||	arg1 == UserAction.RewardBalanceBadgeButtonClicked ||	arg1 == UserAction.Banner		||	arg1 == UserAction.Badge 
			||	arg1 == UserAction.CouponWallet	|| arg1 == UserAction.CouponDialog )
		{
			ObsatixLogger.Log("Event: NotifyUserAction Setting SetPlayerActive for UserAction = " + arg1.ToString());
			SessionMManager.Instance.SetPlayerActive ();
		}
	}
	
	void NotifyUserInfoChanged (IDictionary<string, object> newUserInfo)
	{
		ObsatixLogger.Log("Event: NotifyUserInfoChanged Fired :: ");
	}
}
