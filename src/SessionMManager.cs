/*
 * Persistent singleton for the SessionM integration. It decides whether the SessionM GameObject
 * should be switched on, records engagement in PlayerPrefs, and relays notifications to game code
 * through events. SessionMListenerSlots feeds it state, error, dismissal and achievement
 * callbacks, which it republishes as OnAvailableStateChange, OnActivityDismissed and
 * OnNotifyUnclaimedAchDataUpdated. The first and last of these are raised by the property setters
 * and the achievement path only once GameController and its GameRefObject exist. SDK calls are
 * skipped unless m_SessionMGO is active and SessionM.GetInstance returns an object. Because
 * m_SessionMGO is dereferenced directly, it must be assigned before these methods run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SessionMManager : MonoBehaviour
{
	private static SessionMManager _instance;
    public delegate void StateChanged();
    public event StateChanged OnAvailableStateChange;

	public GameObject m_SessionMGO;
	public delegate void SessionMDismissed();
	public event SessionMDismissed OnActivityDismissed;
	
	public delegate void NotifyUnclaimedAchDataUpdated(IAchievementData achievementData);
	public event NotifyUnclaimedAchDataUpdated OnNotifyUnclaimedAchDataUpdated;
	
	/// <summary>
	/// The player key holds 1 once the user has been active. The date key holds
	/// DateTime.Now.ToString() from the last recorded activity. The setting key holds 1 for on and
	/// 0 for off, and is absent until the user chooses.
	/// </summary>
	string PLAYERPREFS_KEY_SESSIONM_PLAYER = "SESSIONM_PLAYER";
	string PLAYERPREFS_KEY_LASTACTIVEDATE = "SESSIONM_LASTACTIVE_DATE";
	string PLAYERPREFS_KEY_SESSIONM_USEROFF = "SESSIONM_SETTINGS_USEROFF";

	bool m_isInternationalUser;
	/// <summary>
	/// Cached count, changed only by UpdateUnclaimedAchCount.
	/// </summary>
	int m_unclaimedAchCount ;
	bool m_isAvailable;

	public static SessionMManager Instance
	{
		get 
		{
			return _instance;
		}
	}

    void Awake()
    {
		ObsatixLogger.Log("SessionMManager ::  Awake : " + this.gameObject.name);

		if (null != _instance)
		{
			Destroy(gameObject);
		}
		else
		{
			_instance = this;
			// Only the first instance survives scene loads; any later copy destroys its own
			// GameObject.
			DontDestroyOnLoad(this);
        }
		m_isInternationalUser = false;
		m_isAvailable = false;
    }

	void Start () 
	{

	}
	
	void OnApplicationPause(bool pause)
	{
	}

	#region TESTING THE TRIGGERS LOCALLY
	/// <summary>
	/// Debug coroutine that feeds two hand-built achievements through the normal notification path
	/// every 15 seconds. Even iterations send login_test and odd iterations send jackpot_test.
	/// </summary>
	IEnumerator TestTriggers()
	{
		int i = 0;
		while(true)
		{
			var achievementData = new AchievementData("login_test", "csv_id_login_test", "just login once", string.Empty, "login_test", 
			                                          "You Signed In!", "Woo hoo... Signin", string.Empty, 3, true, DateTime.Now, 5, 3, 5);
			
			AchievementData achievementData_jp = new AchievementData( "jackpot_test", "csv_id_jackpot_test", "get a jackpot", string.Empty, "jackpot_test", 
			                                                         "Get A Test Jackpot", "Woo hoo... jackpot", string.Empty, 10, true, DateTime.Now, 5, 3, 5);

			if(i%2 == 0)
			{
				ObsatixLogger.Log("SessionMManager::TestTriggers - Showing Small Banner");
				NotifyUnclaimedAchievementDataUpdated(achievementData);
			}
			else
			{
				ObsatixLogger.Log("SessionMManager::TestTriggers - Showing Big Overlay Banner");
				NotifyUnclaimedAchievementDataUpdated(achievementData_jp);
			}
			i++;

			yield return new WaitForSeconds(15);
		}
	}
	#endregion

	int GetDaysSinceLastActive()
	{
		// Returns -1 when no activity date is stored. Otherwise it returns whole days since that
		// date, truncated by the int cast, so 2.9 days gives 2.
		int daysSinceActive = -1;
		if(PlayerPrefs.HasKey(PLAYERPREFS_KEY_LASTACTIVEDATE))
		{
			daysSinceActive = (int)(D88Utils.GetTimeDiffForStoredTimerKey(PLAYERPREFS_KEY_LASTACTIVEDATE).TotalDays);
		}	
		return daysSinceActive;
	}

	/// <summary>
	/// Applies the user's on/off choice. On activates the SessionM object, records activity and
	/// stores 1; off deactivates it and stores 0. OnAvailableStateChange fires in both cases,
	/// without the GameController check that the property setters use.
	/// </summary>
	public void SetSessionMUserSetting(bool bOn)
	{
		if(bOn)
		{
			m_SessionMGO.SetActive(true);
			SetPlayerActive();
			PlayerPrefs.SetInt(PLAYERPREFS_KEY_SESSIONM_USEROFF, 1);
		}
		else
		{
			m_SessionMGO.SetActive(false);
			PlayerPrefs.SetInt(PLAYERPREFS_KEY_SESSIONM_USEROFF, 0);
		}
		if(OnAvailableStateChange != null)
		{
			OnAvailableStateChange();
		}
	}
	
	bool IsPrevActiveSessionMPlayer()
	{
		if(PlayerPrefs.GetInt(PLAYERPREFS_KEY_SESSIONM_PLAYER) == 1)
		{
			return true;
		}
		return false;
	}

	public void SetPlayerActive()
	{
		PlayerPrefs.SetInt(PLAYERPREFS_KEY_SESSIONM_PLAYER, 1);
		PlayerPrefs.SetString(PLAYERPREFS_KEY_LASTACTIVEDATE, DateTime.Now.ToString());
	}

	public bool IsSessionMActive()
	{
		return m_SessionMGO.activeSelf;
	}
	
	/// <summary>
	/// With the -1 default, an unset key makes both this method and IsSessionMSettingOFF return
	/// false.
	/// </summary>
	bool IsSessionMSettingOn()
	{
		if(PlayerPrefs.GetInt(PLAYERPREFS_KEY_SESSIONM_USEROFF, -1) == 1)
		{
			return true;
		}
		return false;
	}
	
	bool IsSessionMSettingOFF()
	{
		if(PlayerPrefs.GetInt(PLAYERPREFS_KEY_SESSIONM_USEROFF, -1) == 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Decides whether SessionM should be on, switches it on if so, and returns whether it is on.
	/// An explicit user off or a config master switch that is off gives false, and an already
	/// active object gives true. New users pass when the delay is off, or when their stats meet the
	/// delay rule. Returning users pass unless the inactivity cutoff is on and they have been
	/// inactive too long.
	/// </summary>
	public bool CheckAndEnableSessionM()
	{
		ObsatixLogger.Log("SessionMManager::CheckAndEnableSessionM Called");
		
		bool result = false;

		// An unset setting counts as not off, so first-time users go on to the config checks.
		if(!IsSessionMSettingOFF())
		{
			if(!m_SessionMGO.activeSelf)
			{
				if(ConfigManager.Instance.IsSessionMEnabled == true)
				{
					ObsatixLogger.Log("PlayerPrefs.GetInt(PLAYERPREFS_KEY_SESSIONM_PLAYER)" + PlayerPrefs.GetInt(PLAYERPREFS_KEY_SESSIONM_PLAYER));
					
					bool isPrevActiveSessionMPlayer = IsPrevActiveSessionMPlayer();

					if(!isPrevActiveSessionMPlayer)
					{ 
						if(ConfigManager.Instance.IsSessionMDelayOn)
						{
							ObsatixLogger.Log("SessionMManager::CheckAndEnableSessionM - IsSessionMDelayOn TRUE ... CHECKING...");
							StatsRecord _stats = GameStatsManager.Instance.GetOverallStats();
							if(_stats != null)
							{
								TimeSpan timeSinceFirstPlay = GameStatsManager.Instance.GetTimeSinceFirstLaunch();
								ObsatixLogger.Log("SessionMManager::CheckAndEnableSessionM CHECKING TimeDiffSince1stPlay:" + timeSinceFirstPlay.TotalDays + "cfgDays:" + ConfigManager.Instance.SessionMDelayDays);
								ObsatixLogger.Log("SessionMManager::CheckAndEnableSessionM CHECKING TotalSessions:" + _stats._sessionCount + "cfgSessions:" + ConfigManager.Instance.SessionMDelaySessions ); 		
								ObsatixLogger.Log("SessionMManager::CheckAndEnableSessionM CHECKING TotalSpins:" + _stats._spinsCount + "cfgSpins:" + ConfigManager.Instance.SessionMDelaySpins );
								ObsatixLogger.Log("SessionMManager::CheckAndEnableSessionM CHECKING INAPPS:" + _stats._iAPPurchasesAmt );

								// Passing needs both the days and sessions thresholds, or more
								// spins than the limit, or any purchase. For example, with 3 days,
								// 5 sessions and 100 spins configured, a player at 4 days, 2
								// sessions, 80 spins and no purchases fails, and the same player
								// at 101 spins passes.
								if( (timeSinceFirstPlay.TotalDays >= ConfigManager.Instance.SessionMDelayDays &&
								   _stats._sessionCount >= ConfigManager.Instance.SessionMDelaySessions) ||
								   (_stats._spinsCount > ConfigManager.Instance.SessionMDelaySpins) ||
								   (_stats._iAPPurchasesAmt > 0.0f)
								   )
								{
									result = true;
								}
							}
							else
							{
								ObsatixLogger.Log("SessionMManager::CheckAndEnableSessionM - OverallStats is NULL. SessionM will be off");
							}
						}
						else
						{
							ObsatixLogger.Log("SessionMManager::CheckAndEnableSessionM - Delay/Block is OFF");
							result = true;
						}
					}
					else 
					{
						ObsatixLogger.Log("SessionMManager::CheckAndEnableSessionM - Prev SessionM valid user");
						
						ObsatixLogger.Log("SessionMManager::CheckAndEnableSessionM CHECKING SessionMDisableInactiveOn:" + ConfigManager.Instance.SessionMDisableInactiveOn); 		
						ObsatixLogger.Log("SessionMManager::CheckAndEnableSessionM CHECKING GetDaysSinceLastActive:" + GetDaysSinceLastActive() + " inActiveDays:" + ConfigManager.Instance.SessionMDisableAfterInactiveDays); 		
						
						// A missing activity date gives -1, which passes any threshold of zero or
						// more.
						if(!ConfigManager.Instance.SessionMDisableInactiveOn || ( GetDaysSinceLastActive() <= ConfigManager.Instance.SessionMDisableAfterInactiveDays))
						{
							result = true;
						}
						else
						{
							ObsatixLogger.Log("SessionMManager::CheckAndEnableSessionM - Prev SessionM valid user. DaysSinceActive > InactiveDaysThreshold. DO NOT ENABLE");
						}
					}
					
					
					if( result == true && m_SessionMGO != null)
					{
						ObsatixLogger.Log("SessionMManager::CheckAndEnableSessionM - SESSIONM TURNED ON"); 
						m_SessionMGO.SetActive(true);

						// Only new users are stamped here. Returning users keep their stored date,
						// so inactivity is measured from their last recorded action.
						if(!isPrevActiveSessionMPlayer)
						{
							SetPlayerActive();
						}
					}
				}
				else
				{
					ObsatixLogger.Log("SessionMManager::CheckAndEnableSessionM - SESSIONM MASTER OFF. ALL USERS");
				}
			}
			else
			{
				// An object that is already active counts as enabled, so the other checks are
				// skipped.
				result = true;
			}
		}
		else
		{
			ObsatixLogger.Log("SessionMManager::CheckAndEnableSessionM - SessionM Settings OFF.");
		}
		return result;
	}

	public void ShowPortal()
    {
		if (m_SessionMGO.activeSelf && SessionM.GetInstance() != null)
		{
			ObsatixLogger.Log("SessionMManager :: Show Portal");
			SessionM.GetInstance().ShowPortal();
		}
    }

	public void LogAction(string action)
    {
        if (m_SessionMGO.activeSelf && SessionM.GetInstance() != null)
		{
			ObsatixLogger.Log("SessionMManager :: LogAction :: "+action);
            SessionM.GetInstance().LogAction(action);
		}
		else
		{
			ObsatixLogger.LogWarning("SessionMManager :: LogAction FAILED as SessionMGO is inactive or null :: "+action);
		}
    }
    
    /// <summary>
    /// Unlike the single-argument overload, this overload logs nothing when the call is skipped.
    /// </summary>
    public void LogAction(string action, int count)
    {
        if (m_SessionMGO.activeSelf && SessionM.GetInstance() != null)
		{
			ObsatixLogger.Log("SessionMManager :: LogAction :: "+action);
            SessionM.GetInstance().LogAction(action,count);
		}
    }
	

	public bool IsInternationalUser 
	{
		get 
		{
			return m_isInternationalUser;
		} 
		// Raises OnAvailableStateChange on every assignment, even when the value is unchanged, but
		// only once GameController.Instance and its GameRefObject exist. Earlier changes are
		// stored without any notification.
		set 
		{
			m_isInternationalUser = value;

			if( null != GameController.Instance && null != GameController.Instance.GameRefObject)
			{
				if (OnAvailableStateChange != null)
				{
		            OnAvailableStateChange();
		        }
			}
			
		}
	}
	
	public bool IsAvailable 
	{
		get 
		{
			return m_isAvailable;
		} 
		// Follows the same notification rule as IsInternationalUser. SessionMListenerSlots sets it
		// from session state changes.
		set 
		{
			m_isAvailable = value;
			
			if( null != GameController.Instance && null != GameController.Instance.GameRefObject)
			{
				if (OnAvailableStateChange != null)
				{
		            OnAvailableStateChange();
		        }
			}
		}
	}
	
	
	public int UnclaimedAchCount 
	{
		get 
		{
			return m_unclaimedAchCount;
		} 
	}

	/// <summary>
	/// Refreshes the cached count from the SDK. While SessionM is inactive, the previous value
	/// stays.
	/// </summary>
	public void UpdateUnclaimedAchCount() 
	{
		if (m_SessionMGO.activeSelf && SessionM.GetInstance() != null)
		{
			m_unclaimedAchCount = SessionM.GetInstance().GetUnclaimedAchievementCount();
		}	
	}

	public void NotifyActivityDismissed() 
	{
		if (OnActivityDismissed != null)
		{
			OnActivityDismissed();
		}
	}
	
	/// <summary>
	/// StartCoroutine needs this GameObject to be active. The coroutine runs up to its yield inside
	/// the StartCoroutine call, so subscribers are notified before this method returns.
	/// </summary>
	internal void NotifyUnclaimedAchievementDataUpdated(IAchievementData achievementData)
	{
		ObsatixLogger.Log("SessionMManager::NotifyUnclaimedAchievementDataUpdated Called. Starting Coroutine to process it");
		StartCoroutine(ProcessAchievementData(achievementData));	
	}
	
	IEnumerator ProcessAchievementData(IAchievementData achievementData)
	{
		// Updates that arrive before GameController and its GameRefObject exist are dropped, not
		// queued.
		if( null != GameController.Instance && null != GameController.Instance.GameRefObject)
		{
			if (OnNotifyUnclaimedAchDataUpdated != null)
			{
				OnNotifyUnclaimedAchDataUpdated(achievementData);
			}
		}		
		yield return null;
	}


}
