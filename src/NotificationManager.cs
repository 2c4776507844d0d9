/*
 * Schedules a set of local re-engagement notifications when the app is paused or quits, and clears
 * pending ones when it resumes. A single persistent instance reads an opt-in flag from
 * PlayerPrefs. CreateNotifications checks the remote config switch and that flag before calling
 * each per-schedule builder. Most builders pick a message from a list, write an id, an optional
 * reward and a trigger time into a JSON payload, and pass it to CreateNotification, which turns
 * the time into a delay in seconds for m_androidPush and logs analytics events. Incoming
 * notification payloads are forwarded to GameController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class NotificationManager : MonoBehaviour 
{
	#region KeyConstants
	public const string USER_DATA                     = "userdata";
	public const string NOTIFY_TYPE_LOCAL             = "local";
	
	/// <summary>
	/// Keys of the JSON payload attached to each notification; a built payload looks like
	/// {"id":"PRR7d_msg3","reward":{"item":"Coins","value":25000},"triggerTime":"..."}.
	/// </summary>
	public const string UD_NOTIF_ID                   = "id";
	public const string UD_NAVTO                      = "navto";
	public const string UD_REWARDS                    = "reward";
	public const string UD_REWARDS_ITEM               = "item";
	public const string UD_REWARDS_VALUE              = "value";
	
	public const string UD_TRIGGER_TIME				  = "triggerTime";
	
	public const string NOTIF_LAST_PUSH_ID            = "Notif_LastPush_Id";
	#endregion
	
    #region loal methods

    /// <summary>
    /// PlayerPrefs key holding the opt-out flag, stored inverted: 0 means enabled, so a missing key
    /// (GetInt returns 0) leaves notifications on.
    /// </summary>
    private readonly string NOTIF_ENABLED = "Notif_Enabled";
    /// <summary>
    /// PlayerPrefs key storing the date the competitive notification was last scheduled, so it is
    /// built at most once per calendar day.
    /// </summary>
    private readonly string NOTIF_COMP_TODAY_TIME = "Notif_CompTodayTime";
    
    /// <summary>
    /// Hour of day (24-hour clock) before which trigger times are moved forward to this hour.
    /// </summary>
    private readonly int NOTIFICATION_ALLOWEDTIME_START = 7;
    private readonly int NOTIFICATION_ALLOWEDTIME_END   = 24;
	
	/// <summary>
	/// Offsets in days from now for the retention notifications, passed to
	/// GetAdjustedNotificationTime.
	/// </summary>
	private readonly int m_notifDay1 = 1;
    private readonly int m_notifDay3 = 3;
    private readonly int m_notifDay4 = 4;
    private readonly int m_notifDay7 = 7;
    private readonly int m_notifDay15 = 15;
    private readonly int m_notifDay17 = 17;
    private readonly int m_notifDay21 = 21;
    private readonly int m_notifDay30 = 30;
    private readonly int m_notifDay35 = 35;
    private readonly int m_notifDay45 = 45;
    
    
    /// <summary>
    /// Read as hours, not days, because CreateTodaysCompetitive passes isDays false.
    /// </summary>
    private readonly int m_notifCompToday = 1;
    /// <summary>
    /// Percent of the best daily winnings that today's winnings must exceed before the competitive
    /// message is sent.
    /// </summary>
    private readonly int m_notifCompTodayMinPercent = 80;
    /// <summary>
    /// Seconds; the out-of-coins delay used when the free-coin timer is too short or longer than
    /// the configured timer.
    /// </summary>
    private readonly int m_notifOutOfCoins = 180;
	#endregion
	
	#region global members
	/// <summary>
	/// Set by the first Awake; later copies destroy themselves, so Instance returns the one
	/// surviving object.
	/// </summary>
	private static NotificationManager _instance;
	/// <summary>
	/// Holds the flag in its normal sense, unlike the inverted PlayerPrefs value.
	/// </summary>
	private bool m_isLocalNotificationEnabled = false;
	
	public PushNotificationsIOS m_iOSPush;
	public PushNotificationsAndroid m_androidPush;
	
	/// <summary>
	/// Public; expected to hold "Theme" (a Theme) and "StartTime" (a DateTime).
	/// CreateNotificationUnlockMachine consumes it and resets it to null, so each unlock is
	/// scheduled once.
	/// </summary>
	public Dictionary<string, object> m_unlockMachineinfo;
	/// <summary>
	/// True once notifications were scheduled on pause, so OnApplicationQuit does not schedule a
	/// second set.
	/// </summary>
	private bool m_bCreatedOnPause = false;
	
	#endregion
	
	#region global methods
	void Awake()
	{
		ObsatixLogger.Log("NotificationManager :: Awake() :: Scene = " + Application.loadedLevelName);
        
		if (null == _instance)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			// Destroys the whole duplicate GameObject, not just this component.
			Destroy(gameObject);
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// Only a warning; Init runs anyway.
		if(null == GameObject.Find("NotifyHandlersContainer"))
		{
			ObsatixLogger.Log("NotificationManager :: Start() :: NotifyHandlersContainer is NULL #### Check Scene");
		}
		
        Init();
	}
       
    void Init()
    {
		ObsatixLogger.Log("NotificationManager :: Init() called Scene = " + Application.loadedLevelName);
		
		ObsatixLogger.Log("NotificationManager :: Init::ANDROID :: m_androidPush.clearLocalNotifications()");
			// Clears pending local notifications at startup before the opt-in flag is read.
			m_androidPush.clearLocalNotifications();
		
		m_bCreatedOnPause = false;
		
        ObsatixLogger.Log("NotificationManager :: Enabled :: " + PlayerPrefs.GetInt(NOTIF_ENABLED));
        // Inverted storage: 0 (or no saved value) means enabled, 1 means the player opted out.
        if(PlayerPrefs.GetInt(NOTIF_ENABLED) == 0)
        {
            m_isLocalNotificationEnabled = true;
        }
        else
        {
            m_isLocalNotificationEnabled = false;
        }
			
		ObsatixLogger.Log("NotificationManager :: Init::IOS :: SetNotifManagerGO(gameObject)");
			// Hands this GameObject to the push component.
			m_androidPush.SetNotifManagerGO(gameObject);
		
		// Start with no pending unlock notification.
		m_unlockMachineinfo = null;
    }
	
	public bool IsLocalNotificationsEnabled
	{
		get{return m_isLocalNotificationEnabled;}
	}
    
    public void EnableNotifications(bool enable)
    {
		ObsatixLogger.Log("######NotificationManager::EnableNotifications() - start enable:" + enable);
        ObsatixLogger.Log("Scene Name = " + Application.loadedLevelName);
        m_isLocalNotificationEnabled = enable;
        
        // Written inverted to match Init: enable true stores 0, false stores 1.
        int isEnabled = 1;
        if (m_isLocalNotificationEnabled == true)
        {
            isEnabled = 0;
        }
        
        PlayerPrefs.SetInt(NOTIF_ENABLED, isEnabled);

		ObsatixLogger.Log("######NotificationManager::EnableNotifications() - ANDROID & !EDITOR: calling m_androidPush.RegisterNotifications");
		// Passes the new choice to the push component at once instead of waiting for the next
		// pause.
		m_androidPush.RegisterNotifications(m_isLocalNotificationEnabled);
    }

	public static NotificationManager Instance
	{
		get
		{
			return _instance;
		}
	}
	
	void CreateNotifications()
	{
		ObsatixLogger.Log("######NotificationManager::CreateNotifications() - Start");
		
		// The config switch takes priority: when it is off, nothing is registered or scheduled.
		// When ConfigManager is absent this check is skipped.
		if(null != ConfigManager.Instance && false == ConfigManager.Instance.IsLocalNotificationsEnabled)
		{
			ObsatixLogger.Log("######NotificationManager::CreateNotifications() - LocalNotifications Config OFF. Returning....");
			return;
		}
		
		// Registration happens before the opt-out check, so the push component also receives a
		// false value.
		m_androidPush.RegisterNotifications(m_isLocalNotificationEnabled);
		
		if (false == m_isLocalNotificationEnabled)
		{
			ObsatixLogger.Log("######NotificationManager::CreateNotifications() - LocalNotifications Opted Out. Returning....");
			return;
		}
		
		// Several builders return early under IsHacker or when their conditions fail, so the
		// number scheduled varies.
		CreateNotificationDay1();
		CreateNotificationDay3();
		CreateNotificationDay4();
		CreateNotificationDay7();
		CreateNotificationDay15();
		CreateNotificationDay17();
		CreateNotificationDay21();
		CreateNotificationDay30();
		CreateNotificationDay35();
		CreateNotificationDay45();
		CreateTodaysCompetitive();
		CreateNotificationFreeCoins();
		CreateNotificationUnlockMachine();
	}
	
	void CreateNotificationUnlockMachine()
	{
		if(null != m_unlockMachineinfo)
		{
			// The casts throw if a value has another type, and the Dictionary indexer throws
			// KeyNotFoundException for a missing key.
			Theme theme = (Theme)m_unlockMachineinfo["Theme"];
			DateTime triggerTime = (DateTime)m_unlockMachineinfo["StartTime"];
            ObsatixLogger.Log("NotificationManager::CreateNotificationUnlockMachine triggerTime:" + triggerTime.ToString());
			
			// An enum name such as A_B is shown as "A B" in the message.
			string themeName = theme.ToString().Replace("_", " ");
			string msg = string.Format("{0} is now available FREE 2 PLAY!  Spin Now!", themeName);
			
			JSONClass userdata = new JSONClass ();
			
			userdata[UD_NOTIF_ID] = "UnlockMachine_msg1";
			// Only the early-hours shift applies; StartTime is not offset by days.
			DateTime adjustedTriggerTime = GetAdjustedNotificationTime(triggerTime);
            ObsatixLogger.Log("NotificationManager::CreateNotificationUnlockMachine Adjusted Trigger Time:" + adjustedTriggerTime.ToString());
			
			userdata[UD_TRIGGER_TIME] = adjustedTriggerTime.ToString();
			
			string userdataStr = userdata.ToString(); 
			
			CreateNotification(adjustedTriggerTime, msg, userdataStr, userdata[UD_NOTIF_ID].Value);
			// Cleared after scheduling so the next pause does not repeat it.
			m_unlockMachineinfo = null;
            ObsatixLogger.Log("NotificationManager::CreateNotificationUnlockMachine. Notification Created. Set m_unlockMachineinfo = null");
		}
        else
        {
            ObsatixLogger.Log("NotificationManager::CreateNotificationUnlockMachine: Notification Not Created as m_unlockMachineinfo = null");
        }
	}
	
	void CreateNotificationFreeCoins()
	{
		if(null != GameSaveManager.Instance && null != GameController.Instance)
		{
			// Only scheduled when the player cannot afford the last bet, e.g. 400 coins against a
			// last bet of 500.
			if (GameSaveManager.Instance.TotalCoins >= GameController.Instance.m_lastBetValue)
			 	return;
			
			if(null != GameStatsManager.Instance && null != ConfigManager.Instance)
			{
				int timeInSeconds = GameStatsManager.Instance.GetSecondsLeftForFreeCoins();
				// Clamp example with a timer of 3600: 60 seconds left becomes 180, 7200 becomes
				// 180, and 900 is kept.
				if (timeInSeconds < m_notifOutOfCoins ||
	                (null != ConfigManager.Instance && 
	                 timeInSeconds > ConfigManager.Instance.FreeCoinsTimerInSecs))
				{
					timeInSeconds = m_notifOutOfCoins;
				}
				
				// Reads LevelManager.Instance without a null check, unlike the guards above.
				string strCoins = string.Format("Your {0} Free Coins are Ready! Play Now!", D88Utils.GetFormattedCurrency((long)(ConfigManager.Instance.FreeCoins * LevelManager.Instance.GetCoinsRewardMultiplierByTier())));
				
				JSONClass userdata = new JSONClass ();
				
				userdata[UD_NOTIF_ID] = "OOC_msg1";
				userdata[UD_NAVTO] = "OOC";
				
				// The trigger time goes only into the payload; scheduling below uses the raw
				// seconds, so no early-hours shift is applied here.
				DateTime triggerTime = DateTime.Now;
				triggerTime = triggerTime.AddSeconds(timeInSeconds);
				
				userdata[UD_TRIGGER_TIME] = triggerTime.ToString();
				string userdataStr = userdata.ToString(); 
				// Calls the push component directly instead of CreateNotification, so the
				// analytics logging below repeats what CreateNotification does.
				m_androidPush.scheduleLocalNotification(strCoins, timeInSeconds, userdataStr);
				
				string flurryNotificationEventCreated = "Local Notification Created";
				
				Dictionary<string, string> flurryParams = 
					new Dictionary<string, string>();
				flurryParams.Add("Id", userdata[UD_NOTIF_ID].Value);
				
				Flurry.logEvent(flurryNotificationEventCreated, flurryParams);
				
				if(null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
				{
					GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
					.SetEventCategory("Local Notification")
					.SetEventAction("NotificationCreated")
					.SetEventLabel(userdata[UD_NOTIF_ID].Value));
				}
			}
		}
	}
	
	/// <summary>
	/// Moves a time forward when its hour is before NOTIFICATION_ALLOWEDTIME_START, keeping the
	/// minutes: 03:20 gets 7 - 3 = 4 hours added and becomes 07:20 the same day. Hours from 7
	/// onward come back unchanged.
	/// </summary>
	private DateTime GetAdjustedNotificationTime(DateTime triggerTime)
	{
		int adjustedHoursOfDay = 0;
		
		if(triggerTime.Hour < NOTIFICATION_ALLOWEDTIME_START)
		{
			adjustedHoursOfDay = (NOTIFICATION_ALLOWEDTIME_START - triggerTime.Hour);
		}
		else if (triggerTime.Hour > NOTIFICATION_ALLOWEDTIME_END)
		{
			adjustedHoursOfDay = ((24 - triggerTime.Hour) + NOTIFICATION_ALLOWEDTIME_START); 
		}
		
		triggerTime = triggerTime.AddHours(adjustedHoursOfDay);	
		
		return triggerTime;
	}
	
	/// <summary>
	/// Starts from now, applies the same early-hours shift, then adds time as days or hours. At
	/// 02:30 with time 3 and isDays true: 07:30 today, then 07:30 three days later. At 15:00 with 1
	/// hour: 16:00.
	/// </summary>
	private DateTime GetAdjustedNotificationTime(int time, bool isDays)
	{
		DateTime date = DateTime.Now;

		if(date.Hour < NOTIFICATION_ALLOWEDTIME_START)
		{
			int adjustedHoursOfDay = NOTIFICATION_ALLOWEDTIME_START - date.Hour;
			date = date.AddHours(adjustedHoursOfDay);
		}
		else if (date.Hour > NOTIFICATION_ALLOWEDTIME_END)
		{
			int adjustedHoursOfDay = (24 - date.Hour) + NOTIFICATION_ALLOWEDTIME_START; 
			date = date.AddHours(adjustedHoursOfDay);
		}
	
		if(isDays)
		{
			date = date.AddDays(time);
		}
		else
		{
			date = date.AddHours(time);
		}
		
		return date;
	}
	
	/// <summary>
	/// Days variant used by the day-N builders.
	/// </summary>
	private DateTime GetAdjustedNotificationTime(int time)
	{
		return GetAdjustedNotificationTime(time, true);
	}
	
	void CreateNotificationDay1 ()
	{
		// The id suffix is choice+1, the message's position in allMsgs, so optional entries shift
		// later ids. With the yesterday-winnings message the candy-jar message is msg6; without
		// it, msg5.
		string tmpMsg = string.Empty;
		List<string> allMsgs = new List<string>();
		
		tmpMsg = "Your Daily Carnival Rewards are waiting! Tap 'Collect' to Claim Your Free Candy!";
		allMsgs.Add(tmpMsg);
		
		tmpMsg = "It's Time to Play! Win big on the leaderboards!";
		allMsgs.Add(tmpMsg);
		
		// Either text fills the same slot, index 2, so its id is msg3 in both cases.
		if(null != SessionMManager.Instance && SessionMManager.Instance.IsAvailable)
		{
			tmpMsg = "Play Carnival Slots everyday to earn mPOINTS!";
		}
		else
		{
			tmpMsg = "Play Everyday for a Shot at $100K Candy Jar Bonus!";
		}
		allMsgs.Add(tmpMsg);
		
		tmpMsg = "Did you win any coins today? Tap to play now!";
		allMsgs.Add(tmpMsg);
		
		if(null != GameStatsManager.Instance)
		{
			StatsRecord statsDay;
			statsDay = GameStatsManager.Instance.GetDayStats();
			if(null != statsDay)
			{
				if(statsDay._winnings > 5000) // since anyway we get 5K at minimum each day.
				{
					tmpMsg = string.Format("You won {0} coins yesterday. Play NOW to beat that!", D88Utils.GetFormattedCurrency(statsDay._winnings));
					allMsgs.Add(tmpMsg);
				}
			}
		}
		
		tmpMsg = "Don't Forget to Dip Into the CANDY JAR Every Day for your Fantastic Daily Bonus! Tap Here to Claim it NOW!";
		allMsgs.Add(tmpMsg);
		
		// choice indexes allMsgs directly, so GetRandomNumber must return a value below Count.
		int choice = D88Utils.GetRandomNumber(allMsgs.Count);
		
		JSONClass userdata = new JSONClass ();
		
		userdata[UD_NOTIF_ID] = "PRR1d_msg" + (choice+1);
		
		DateTime time = GetAdjustedNotificationTime(m_notifDay1);
		userdata[UD_TRIGGER_TIME] = time.ToString();
		
		string userdataStr = userdata.ToString(); 
		
		CreateNotification(time, allMsgs[choice], userdataStr, userdata[UD_NOTIF_ID].Value);
	}
	
	void CreateNotificationDay3 ()
	{
		string tmpMsg = string.Empty;
		List<string> allMsgs = new List<string>();
		
		tmpMsg = "Daily Rewards are waiting! Tap to Claim Your 5 Free Candy!";
		allMsgs.Add(tmpMsg);
		
		tmpMsg = "Feeling Lucky? Get cracking and win some coins now!";
		allMsgs.Add(tmpMsg);
		
		tmpMsg = "Claim your Daily 'Candy Jar' bonus now!";
		allMsgs.Add(tmpMsg);
		
		if(null != AchievementsManager.Instance)
		{
			string achieveName = AchievementsManager.Instance.GetUnClaimedAchievementName();
			
			if(false == string.IsNullOrEmpty(achieveName))
			{
				tmpMsg = string.Format("Return to Carnival Slots to Unlock '{0}'", achieveName);
				allMsgs.Add(tmpMsg);
			}
		}
		
		tmpMsg = "Play Everyday for a chance to win $100K Candy Jar Bonus!";
		allMsgs.Add(tmpMsg);
		
		int choice = D88Utils.GetRandomNumber(allMsgs.Count);
		
		// Under IsHacker the pick is forced to index 1, which never carries the candy reward
		// attached to index 0 below.
		if(null != GameStatsManager.Instance && GameStatsManager.Instance.IsHacker)
		{
			if(allMsgs.Count > 1)
			{
				choice = 1;
			}
			else
			{
				return;
			}
		}
		
		JSONClass userdata = new JSONClass ();
		
		userdata[UD_NOTIF_ID] = "PRR3d_msg" + (choice+1);
		
		// Only the first message promises free candy. The SimpleJSON indexers build a nested
		// "reward" object holding "item" and "value".
		if(0 == choice)
		{
			userdata[UD_REWARDS][UD_REWARDS_ITEM] = RewardType.Candy.ToString();
			userdata[UD_REWARDS][UD_REWARDS_VALUE].AsInt = 5;
		}
		
		DateTime time = GetAdjustedNotificationTime(m_notifDay3);
		userdata[UD_TRIGGER_TIME] = time.ToString();
		
		string userdataStr = userdata.ToString(); 
		
		CreateNotification(time, allMsgs[choice], userdataStr, userdata[UD_NOTIF_ID].Value);
	}
	
	void CreateNotificationDay4 ()
	{
		DateTime curTimeDate = DateTime.Now;
		// The trigger time is computed first because the week choice below depends on its weekday.
		DateTime time = GetAdjustedNotificationTime(m_notifDay4);
		
		string tmpMsg = string.Empty;
		List<string> allMsgs = new List<string>();
		
		tmpMsg = "Woo Hoo! Your Next 10 Spins are FREE! Get Now!";
		allMsgs.Add(tmpMsg);
		
		if(null != GameStatsManager.Instance)
		{
			StatsRecord statsWeek = null;
			StatsRecord statsCurWeek = null;
			
			statsCurWeek = GameStatsManager.Instance.GetCurWeekStats();
			// DayOfWeek counts from Sunday = 0. Monday (1) plus 4 days is Friday (5), still this
			// week, so last week is used only when the player is behind it. Thursday (4) to Monday
			// (1) crosses into next week, so the current week's stats are used.
			if((int)curTimeDate.DayOfWeek < (int)time.DayOfWeek)
			{
				StatsRecord statsLastWeek = GameStatsManager.Instance.GetLastWeekStats();
				if(null != statsLastWeek && null != statsCurWeek)
				{
					// if both available then take the one for which the player didnt already beat his high score
					if(statsCurWeek._winnings < statsLastWeek._winnings)
					{
						statsWeek = statsLastWeek;
					}
				}
			}
			else
			{
				statsWeek = statsCurWeek;
			}
			
			// Without a record only the free-spins message is offered.
			if(null != statsWeek)
			{
				if(statsWeek._winnings > 5000) // since anyway we get 5K at minimum each day.
				{
					tmpMsg = string.Format("Your winnings last week: {0} Coins. Play now and beat that!", 
						D88Utils.GetFormattedCurrency(statsWeek._winnings));
					allMsgs.Add(tmpMsg);
				}
			}
		}
		
		
		int choice = D88Utils.GetRandomNumber(allMsgs.Count);
		
		// Under IsHacker the winnings message (index 1) is forced, so no spins reward is attached;
		// if that message is absent nothing is scheduled.
		if(null != GameStatsManager.Instance && GameStatsManager.Instance.IsHacker)
		{
			if(allMsgs.Count > 1)
			{
				choice = 1;
			}
			else
			{
				return;
			}
		}
		
		JSONClass userdata = new JSONClass ();
		
		userdata[UD_NOTIF_ID] = "PRR4d_msg"+(choice+1);
		
		// Only the free-spins message carries a reward, 10 spins.
		if(0 == choice)
		{
			userdata[UD_REWARDS][UD_REWARDS_ITEM] = RewardType.Spins.ToString();
			userdata[UD_REWARDS][UD_REWARDS_VALUE].AsInt = 10;
		}
		
		userdata[UD_TRIGGER_TIME] = time.ToString();
		
		string userdataStr = userdata.ToString(); 
		
		CreateNotification(time, allMsgs[choice], userdataStr, userdata[UD_NOTIF_ID].Value);
	}
	
	void CreateNotificationDay7 ()
	{
		string tmpMsg = string.Empty;
		List<string> allMsgs = new List<string>();
		
		tmpMsg = "Carnival Slots Hasn't Seen You in a Week! Tap Now & Get 10 Candy ABSOLUTELY FREE!";
		allMsgs.Add(tmpMsg);
		
		tmpMsg = "Your Daily Rewards are waiting! Play Now & Get XTRA 10 Candy FREE!";
		allMsgs.Add(tmpMsg);
		
		tmpMsg = "Mega Win Special on Carnival Slots! Tap to Play NOW & get $25K COINS FREE to blow up today!";
		allMsgs.Add(tmpMsg);
		
		tmpMsg = "Awesome Slot Machines await you. Millions of Coins to be Won!";
		allMsgs.Add(tmpMsg);
		
		int choice = D88Utils.GetRandomNumber(allMsgs.Count);
		
		// Under IsHacker index 3 is forced, the only message here without a reward; this list
		// always has four entries.
		if(null != GameStatsManager.Instance && GameStatsManager.Instance.IsHacker)
		{
			if(allMsgs.Count > 3)
			{
				choice = 3;
			}
			else
			{
				return;
			}
		}
		
		JSONClass userdata = new JSONClass ();
		
		userdata[UD_NOTIF_ID] = "PRR7d_msg"+(choice+1);
		
		// Indexes 0 and 1 promise 10 candy, index 2 promises 25,000 coins, and index 3 has no
		// reward.
		if(0 == choice || 1 == choice)
		{
			userdata[UD_REWARDS][UD_REWARDS_ITEM] = RewardType.Candy.ToString();
			userdata[UD_REWARDS][UD_REWARDS_VALUE].AsInt = 10;
		}
		else if(2 == choice)
		{
			userdata[UD_REWARDS][UD_REWARDS_ITEM] = RewardType.Coins.ToString();
			userdata[UD_REWARDS][UD_REWARDS_VALUE].AsInt = 25000;
		}
		
		DateTime time = GetAdjustedNotificationTime(m_notifDay7);
		userdata[UD_TRIGGER_TIME] = time.ToString();
		
		string userdataStr = userdata.ToString(); 
		
		CreateNotification(time, allMsgs[choice], userdataStr, userdata[UD_NOTIF_ID].Value);
	}
	
	void CreateNotificationDay15()
	{
		// Skipped entirely under IsHacker, as are the day 17, 21, 30, 35 and 45 notifications.
		if(null != GameStatsManager.Instance && GameStatsManager.Instance.IsHacker)
		{
			return;
		}
		
		string tmpMsg = string.Empty;
		List<string> allMsgs = new List<string>();
		
		tmpMsg = "Played all exciting Carnival Machines yet? How about $50K COINS FREE to blow up today?";
		allMsgs.Add(tmpMsg);
		
		DateTime curTimeDate = DateTime.Now;
		DateTime time = GetAdjustedNotificationTime(m_notifDay15);
		
		if(null != GameStatsManager.Instance)
		{
			StatsRecord statsMonth = null;
			StatsRecord statsCurMonth = null;
			
			statsCurMonth = GameStatsManager.Instance.GetCurMonthStats();
			// On the 5th the trigger lands on the 20th, the same month, so last month is used when
			// this month's winnings are lower, and curTimeDate moves back a month so the message
			// names it. Near month end the trigger falls in the next month and this month's stats
			// are used. Only Month is compared, not year.
			if(curTimeDate.Month == time.Month)
			{
				StatsRecord statsLastMonth = GameStatsManager.Instance.GetLastMonthStats();
				if(null != statsLastMonth && null != statsCurMonth)
				{
					// if both available then take the one for which the player didnt already beat his high score
					if(statsCurMonth._winnings < statsLastMonth._winnings)
					{
						curTimeDate = curTimeDate.AddMonths(-1);
						statsMonth = statsLastMonth;
					}
				}
			}
			else
			{
				statsMonth = statsCurMonth;
			}
			
			// "MMMM" gives the full month name in the current culture.
			string monthName = curTimeDate.ToString("MMMM");
			
			if(null != statsMonth)
			{
				if(statsMonth._winnings > 0)
				{
					tmpMsg = string.Format("$50K COINS FREE to help you beat your {0} winnings of {1} coins", 
						monthName, D88Utils.GetFormattedCurrency(statsMonth._winnings));
					allMsgs.Add(tmpMsg);
				}
			}
		}
		
		int choice = D88Utils.GetRandomNumber(allMsgs.Count);
		
		JSONClass userdata = new JSONClass ();
		
		userdata[UD_NOTIF_ID] = "PRR15d_msg"+(choice+1);
		// Both messages carry the 50,000-coin reward whatever the choice.
		userdata[UD_REWARDS][UD_REWARDS_ITEM] = RewardType.Coins.ToString();
		userdata[UD_REWARDS][UD_REWARDS_VALUE].AsInt = 50000;
		
		userdata[UD_TRIGGER_TIME] = time.ToString();
		
		string userdataStr = userdata.ToString();
		
		CreateNotification(time, allMsgs[choice], userdataStr, userdata[UD_NOTIF_ID].Value);
	}
	
	void CreateNotificationDay17()
	{
		if(null != GameStatsManager.Instance && GameStatsManager.Instance.IsHacker)
		{
			return;
		}
		
		string tmpMsg = string.Empty;
		List<string> allMsgs = new List<string>();
		
		tmpMsg = "BONUS $50K COINS FREE. PLAY CARNIVAL SLOTS NOW!";
		allMsgs.Add(tmpMsg);
		
		tmpMsg = "Get 25 SPINS FREE Instantly! Keep on Winning!";
		allMsgs.Add(tmpMsg);
		
		int choice = D88Utils.GetRandomNumber(allMsgs.Count);
		
		JSONClass userdata = new JSONClass ();
		
		userdata[UD_NOTIF_ID] = "PRR17d_msg"+(choice+1);
		
		// Choice 0 pays 50,000 coins, choice 1 pays 25 spins.
		if(0 == choice)
		{
			userdata[UD_REWARDS][UD_REWARDS_ITEM] = RewardType.Coins.ToString();
			userdata[UD_REWARDS][UD_REWARDS_VALUE].AsInt = 50000;
		}
		else
		{
			userdata[UD_REWARDS][UD_REWARDS_ITEM] = RewardType.Spins.ToString();
			userdata[UD_REWARDS][UD_REWARDS_VALUE].AsInt = 25;
		}
		
		DateTime time = GetAdjustedNotificationTime(m_notifDay17);
		userdata[UD_TRIGGER_TIME] = time.ToString();
		
		string userdataStr = userdata.ToString();
		
		CreateNotification(time, allMsgs[choice], userdataStr, userdata[UD_NOTIF_ID].Value);
	}
	
	void CreateNotificationDay21()
	{
		if(null != GameStatsManager.Instance && GameStatsManager.Instance.IsHacker)
		{
			return;
		}
		
		DateTime curTimeDate = DateTime.Now;
		DateTime time = GetAdjustedNotificationTime(m_notifDay21);
		
		string tmpMsg = string.Empty;
		List<string> allMsgs = new List<string>();
		
		tmpMsg = "Get Your $100,000 FREE Coins to help you conquer Mardi Gras, Rio Craze, Town Circus and many more exciting themes!";
		allMsgs.Add(tmpMsg);
		
		if(null != GameStatsManager.Instance)
		{
			long diffWinnings = 0;
			StatsRecord statsCurMonth = GameStatsManager.Instance.GetCurMonthStats();
			
			StatsRecord statsMonth4Msg = null;
			// Last month 120,000 against this month 30,000 gives a gap of 90,000. When the trigger
			// falls in the next month, the whole current-month total is both the target and the
			// gap.
			if(curTimeDate.Month == time.Month)
			{
				StatsRecord statsLastMonth = GameStatsManager.Instance.GetLastMonthStats();
				if(null != statsLastMonth && null != statsCurMonth)
				{
					// if both available then take the one for which the player didnt already beat his high score
					if(statsCurMonth._winnings < statsLastMonth._winnings)
					{
						curTimeDate = curTimeDate.AddMonths(-1);
						diffWinnings = statsLastMonth._winnings - statsCurMonth._winnings;
						statsMonth4Msg = statsLastMonth;
					}
				}
			}
			else if(null != statsCurMonth)
			{
				diffWinnings = statsCurMonth._winnings;
				statsMonth4Msg = statsCurMonth;
			}
			
			// Needs a positive gap and a record; otherwise only the 100,000-coin message remains.
			if(diffWinnings > 0 && null != statsMonth4Msg)
			{
				string monthName = curTimeDate.ToString("MMMM");
				if(statsMonth4Msg._winnings > 0)
				{
					tmpMsg = string.Format("{0} Winnings: {1} COINS. Need {2} COINS to beat that! PLAY NOW!", monthName, 
						D88Utils.GetFormattedCurrency(statsMonth4Msg._winnings), 
						D88Utils.GetFormattedCurrency(diffWinnings));
					allMsgs.Add(tmpMsg);
				}
			}
		}
		
		int choice = D88Utils.GetRandomNumber(allMsgs.Count);
		
		JSONClass userdata = new JSONClass ();
		
		userdata[UD_NOTIF_ID] = "PRR21d_msg"+(choice+1);
		
		// Only the first message carries the 100,000-coin reward; the winnings message has none.
		if(0 == choice)
		{
			userdata[UD_REWARDS][UD_REWARDS_ITEM] = RewardType.Coins.ToString();
			userdata[UD_REWARDS][UD_REWARDS_VALUE].AsInt = 100000;			
		}
		
		userdata[UD_TRIGGER_TIME] = time.ToString();
		
		string userdataStr = userdata.ToString();
		
		CreateNotification(time, allMsgs[choice], userdataStr, userdata[UD_NOTIF_ID].Value);
	}
	
	void CreateNotificationDay30()
	{
		if(null != GameStatsManager.Instance && GameStatsManager.Instance.IsHacker)
		{
			return;
		}
		
		List<string> allMsgs = new List<string>();
		
		string tmpMsg = "200K COINS WORTH $9.99 TOTALLY FREE. CLAIM YOUR SUPER BONUS NOW!";
		allMsgs.Add(tmpMsg);

		tmpMsg = "You've Missed a Month's Play. Here's $200K FREE COINS to get you started again!";
		allMsgs.Add(tmpMsg);
		
		int choice = D88Utils.GetRandomNumber(allMsgs.Count);
		
		JSONClass userdata = new JSONClass ();
		
		userdata[UD_NOTIF_ID] = "PRR30d_msg"+(choice+1);
		// Both variants carry the same 200,000-coin reward.
		userdata[UD_REWARDS][UD_REWARDS_ITEM] = RewardType.Coins.ToString();
		userdata[UD_REWARDS][UD_REWARDS_VALUE].AsInt = 200000;
		
		DateTime time = GetAdjustedNotificationTime(m_notifDay30);
		userdata[UD_TRIGGER_TIME] = time.ToString();
		
		string userdataStr = userdata.ToString(); 
		
		CreateNotification(time, allMsgs[choice], userdataStr, userdata[UD_NOTIF_ID].Value);
	}
	
	void CreateNotificationDay35()
	{
		if(null != GameStatsManager.Instance && GameStatsManager.Instance.IsHacker)
		{
			return;
		}
		
		List<string> allMsgs = new List<string>();
		
		string tmpMsg = "Would Love To Have You Back! FREE $250K Coins Specially For You!";
		allMsgs.Add(tmpMsg);
		
		tmpMsg = "What would it take to bring you back? $250K FREE COINS? You have it! TAP TO CLAIM NOW";
		allMsgs.Add(tmpMsg);
		
		int choice = D88Utils.GetRandomNumber(allMsgs.Count);
		
		JSONClass userdata = new JSONClass ();
		
		userdata[UD_NOTIF_ID] = "PRR35d_msg"+(choice+1);
		// Both variants carry the same 250,000-coin reward.
		userdata[UD_REWARDS][UD_REWARDS_ITEM] = RewardType.Coins.ToString();
		userdata[UD_REWARDS][UD_REWARDS_VALUE].AsInt = 250000;
		
		DateTime time = GetAdjustedNotificationTime(m_notifDay35);
		userdata[UD_TRIGGER_TIME] = time.ToString();
		
		string userdataStr = userdata.ToString(); 
		
		CreateNotification(time, allMsgs[choice], userdataStr, userdata[UD_NOTIF_ID].Value);
	}
	
	void CreateNotificationDay45()
	{
		if(null != GameStatsManager.Instance && GameStatsManager.Instance.IsHacker)
		{
			return;
		}
		
		List<string> allMsgs = new List<string>();
		
		string tmpMsg = "Fantastic One-time Offer Specially For You! Tap to Claim $1 MILLION FREE COINS instantly!";
		allMsgs.Add(tmpMsg);
		
		int choice = D88Utils.GetRandomNumber(allMsgs.Count);
		
		JSONClass userdata = new JSONClass ();
		
		// The list has one entry, so the id is PRR45d_msg1.
		userdata[UD_NOTIF_ID] = "PRR45d_msg"+(choice+1);
		userdata[UD_REWARDS][UD_REWARDS_ITEM] = RewardType.Coins.ToString();
		userdata[UD_REWARDS][UD_REWARDS_VALUE].AsInt = 1000000;
		
		DateTime time = GetAdjustedNotificationTime(m_notifDay45);
		userdata[UD_TRIGGER_TIME] = time.ToString();
		
		string userdataStr = userdata.ToString(); 
		
		CreateNotification(time, allMsgs[choice], userdataStr, userdata[UD_NOTIF_ID].Value);
	}
	
	void CreateTodaysCompetitive()
	{
        DateTime curTimeDate = DateTime.Now;
		DateTime lastNotifDismissTime = DateTime.MinValue;
        
        // TryParse leaves DateTime.MinValue when the key is missing or unreadable, so the first
        // run proceeds. When the stored date is today, nothing is built again.
        DateTime.TryParse(PlayerPrefs.GetString(NOTIF_COMP_TODAY_TIME), out lastNotifDismissTime);
		if(DateTime.Compare(lastNotifDismissTime.Date, curTimeDate.Date) == 0)
        {
            return;
        }
		
		if(null != GameStatsManager.Instance)
		{
			long highestDailyWinnigs = GameStatsManager.Instance.HighestDailyWinnings();
			
			if (highestDailyWinnigs > 0)
			{
				// Multiplying before dividing keeps integer precision. With a best of 100,000 the
				// threshold is 80,000; today's 85,000 passes, and the message says 15,000 short.
				long oneHourEarnings = (highestDailyWinnigs * m_notifCompTodayMinPercent / 100);
				
				StatsRecord statsDay = GameStatsManager.Instance.GetDayStats();
                if (null != statsDay)
                {
                    if(statsDay._winnings > 0 && (oneHourEarnings < statsDay._winnings))
                    {
                        string notifMessage = string.Empty;
                        notifMessage = string.Format ("You're {0} short of your best daily winnings. Play now to beat that!", D88Utils.GetFormattedCurrency(highestDailyWinnigs - statsDay._winnings));
						// One hour after now, with the shift applied to now first: at 03:00 this
						// gives 07:00 + 1 = 08:00.
						DateTime time = GetAdjustedNotificationTime(m_notifCompToday, false);

						JSONClass userdata = new JSONClass ();
						
						userdata[UD_NOTIF_ID] = "CRD2h_msg1";
						
						userdata[UD_TRIGGER_TIME] = time.ToString();
						string userdataStr = userdata.ToString(); 
						
						CreateNotification(time, notifMessage, userdataStr, userdata[UD_NOTIF_ID].Value);
                        // The date is saved only after scheduling, so a day that misses the
                        // threshold is retried on the next pause.
                        PlayerPrefs.SetString(NOTIF_COMP_TODAY_TIME, curTimeDate.ToString());
                    }
                }
			}
		}
	}
	
	/// <summary>
	/// Turns the absolute trigger time into a delay: a trigger 2 days ahead gives 172,800 seconds,
	/// and the cast drops fractions of a second. It then logs a creation event with the id, the
	/// second tracker only when its manager and tracker exist.
	/// </summary>
	void CreateNotification(DateTime triggerTime, string msg,string userdata, string notifID)
	{
		DateTime now = DateTime.Now;
		TimeSpan ts = triggerTime.Subtract(now);
		
		m_androidPush.scheduleLocalNotification(msg, (int)ts.TotalSeconds, userdata);

		string flurryNotificationEventCreated = "Local Notification Created";
		
		Dictionary<string, string> flurryParams = 
			new Dictionary<string, string>();
		flurryParams.Add("Id", notifID);
		
		Flurry.logEvent(flurryNotificationEventCreated, flurryParams);
		
		if(null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
				  .SetEventCategory("Local Notification")
				  .SetEventAction("NotificationCreated")
				  .SetEventLabel(notifID));
		}
	}
    
	void OnApplicationPause (bool pause) 
	{
        ObsatixLogger.Log("NotificationManager::OnApplicationPause(): pause : " + pause);
        
		// Pausing schedules the whole set. Resuming clears pending notifications so they are
		// rebuilt with fresh stats at the next pause.
		if (pause) 
		{
			CreateNotifications();
			m_bCreatedOnPause = true;
		}
		else 
		{
			m_androidPush.clearLocalNotifications();
			m_bCreatedOnPause = false;
		}
	}
	
	void CheckAndProcessiOSLocalNotifications()
	{
	}
	
	/// <summary>
	/// Forwards the payload string unchanged to GameController's HandleNotification via
	/// SendMessage; if no GameController exists, it is dropped with a log.
	/// </summary>
	void NotificationReceived(string notifInfo)
	{
		ObsatixLogger.Log("NotificationManager :: NotificationReceived() notifyInfo [" + notifInfo + "]");
		
		if(null != GameController.Instance)
		{
			GameController.Instance.SendMessage("HandleNotification", notifInfo);
		}
		else
		{
			ObsatixLogger.Log("NotificationManager :: NotificationReceived() GameController.Instance is NULL");
		}
	}
	
	void OnApplicationQuit()
	{
        ObsatixLogger.Log("NotificationManager::OnApplicationQuit() called");
        // Schedules only if the last pause did not, avoiding a duplicate set.
        if (false == m_bCreatedOnPause) 
		{
            ObsatixLogger.Log("NotificationManager::OnApplicationQuit() - Creating Notifications as m_bCreatedOnPause = false");
			CreateNotifications();
		}
	} 
	#endregion
}
