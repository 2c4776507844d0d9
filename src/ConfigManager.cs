/*
 * Loads game settings from Parse Config and exposes them as typed properties and lookups that fall
 * back to built-in defaults. Start calls FetchConfig, which either starts the FetchConfigFromParse
 * coroutine to download a fresh config (first run, expired TTL or new install) or reuses Parse's
 * cached config once AdsManager exists. ParseDictionary then copies values into the m_ fields that
 * most properties return. Reward, sale banner, store combo, push payload and what's-new lookups
 * instead read m_parseConfig on every call, so they reflect whichever config was last assigned.
 * Fetch state, the last fetch time and the background time persist in PlayerPrefs, and
 * OnApplicationPause refreshes config when a resume counts as a new session.
 */
using Parse;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Single persistent component that other code reaches through Instance; the fields below start at
/// built-in defaults, and ParseDictionary overwrites only those whose keys it finds in config.
/// </summary>
public class ConfigManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to run Awake; any later instance destroys its own GameObject
	/// instead of replacing it.
	/// </summary>
	private static ConfigManager _instance;
	/// <summary>
	/// PlayerPrefs key for the first-fetch flag; the stored value is inverted, see
	/// FirstConfigFetch.
	/// </summary>
	private string FIRST_CONFIG_FETCH = "CfgFirstFetch";
	/// <summary>
	/// PlayerPrefs key holding DateTime.Now.ToString() from the last successful download;
	/// CheckConfigFetchTimeElapsed parses it back with DateTime.TryParse.
	/// </summary>
	private string LAST_CONFIG_FETCH_TIMESTAMP = "CfgFetchTime";
	/// <summary>
	/// Hours a cached config stays fresh when no configFetchTTL value is available; FetchConfig
	/// replaces it with the cached config's own value when there is one.
	/// </summary>
	private readonly int CONFIG_FILE_TTL_DEFAULT = 72; // in hours

	public delegate void ConfigFetchCompleteEvent();
	/// <summary>
	/// Raised at the end of FetchConfigFromParse whether or not the download succeeded, so
	/// listeners must not assume new values arrived.
	/// </summary>
	public event ConfigFetchCompleteEvent OnConfigFetchComplete;
	
	/// <summary>
	/// Top-level keys are looked up directly in m_parseConfig, while short nested keys such as "on"
	/// or "type" are looked up only inside their parent dictionary, which is why the same string
	/// can appear under several constants without clashing.
	/// </summary>
	const string KEY_ADS_CONFIG 		= "adConfig";
	const string KEY_CONFIG_FETCH_TTL 	= "configFetchTTL";
	const string KEY_MACHINE_CONFIG 	= "machineConfig";
	const string KEY_MACHINE_INFO 		= "machineInfo";
	const string KEY_PRIVACY_POLICY_URL = "privacyPolicyUrl";
	const string KEY_FREE_COINS 		= "freeCoins";
	const string KEY_FREE_COINS_TIMER 	= "freeCoinsTimer";
	const string KEY_STARTING_BALANCE 	= "startingBalance";
	const string KEY_SESSION_THRESHOLD 	= "sessionThreshold";
	const string KEY_LOCAL_NOTIFICATIONS= "localNotifications";
	const string KEY_VERSION_CONFIG 	= "versionInfo";
	const string KEY_VERSION_CONFIG_CURR_VER = "latestVersion";
	const string KEY_VERSION_CONFIG_FORCE_VER = "forceBelowVersion";
	const string KEY_VERSION_CONFIG_WHATSNEW = "whatsNew";
	const string KEY_IOS 				= "ios_";
	const string KEY_MOTIVATIONAL_TRIGGERS = "motivTrigs";
	const string KEY_MOTIVATIONAL_TRIGGERS_MASTER = "master";
	const string KEY_MOTIVATIONAL_TRIGGERS_BONUS = "minig";
	const string KEY_MOTIVATIONAL_TRIGGERS_BIGWIN = "bigw";
	const string KEY_MOTIVATIONAL_TRIGGERS_MEGAWIN = "megaw";
	const string KEY_MOTIVATIONAL_TRIGGERS_JACKPOT = "jkpt";
	const string KEY_MOTIVATIONAL_TRIGGERS_MAXTHEME = "theme";
	const string KEY_MOTIVATIONAL_TRIGGERS_AUTOSPIN = "autospin";
	const string KEY_BEE7_ENABLED = "bee7On";
	const string KEY_SESSIONM_MAIN = "sessm";
	const string KEY_SESSIONM_ENABLED = "on";
	const string KEY_SESSIONM_STARTDELAY = "delay";
	const string KEY_SESSIONM_DELAYSESSIONS = "sess";
	const string KEY_SESSIONM_DELAYDAYS = "days";
	const string KEY_SESSIONM_DELAYSPINS = "spins";
	const string KEY_SESSIONM_DISABLE_INACTIVE = "disableInactive";
	const string KEY_SESSIONM_DISABLE_INACTIVEDAYS = "inactiveDays";
	const string KEY_SALE 				= "sale2";
	const string KEY_SALE_ON 			= "on";
	const string KEY_SALE_STARTTIME 	= "start";
	const string KEY_SALE_ENDTIME 		= "end";
	const string KEY_SALE_DIRECT 		= "showDirect";
	const string KEY_SALE_SHOW_BANNER 	= "showBanner";
	const string KEY_SALE_STOREINDEX 	= "storeIndex";
	const string KEY_SALE_SALEARRAY 	= "sales";
	const string KEY_SALE_COMBOARRAY 	= "storecombo";
	const string KEY_SALE_COIN_QUANTITY = "qtyCoins";
	const string KEY_SALE_CANDY_QUANTITY = "qtyCandy";
	const string KEY_SALE_BANNER_THEME 	= "theme";
	const string KEY_SALE_SALETYPE 		= "type";
	const string KEY_SALE_METADATA 		= "metaData";
	const string KEY_SALE_ORIG_QUANTITY = "oQty";
	const string KEY_SALE_FINAL_QUANTITY= "fQty";
	const string KEY_SALE_ORIG_PRICE 	= "oPrc";
	const string KEY_SALE_FINAL_PRICE 	= "fPrc";
	const string KEY_SALE_SALE_MX 		= "saleMx";
	const string KEY_SALE_EXPIRY_TIME 	= "expSecs";
	const string KEY_SALE_CLICK_ACTION 	= "target";
	const string KEY_SALE_IAP_ITEM 		= "itemId";
	const string KEY_SALE_STORECOMBO 	= "storecombo";
	const string KEY_SALE_STORECOMBO_TYPE= "type";
	const string KEY_SALE_VIPONLY 		= "viponly";
	const string KEY_SALE_BANNER_URL 	= "url";
	const string KEY_SALE_BANNER_IAP_LIMIT = "iapLimit";
	const string KEY_SALE_BANNER_IAP_LIMIT_MIN = "min";
	const string KEY_SALE_BANNER_IAP_LIMIT_MAX = "max";
	const string KEY_SALE_BANNER_IAP_LIMIT_TYPE = "type";
	const string KEY_COMBO_SALE_ON 		= "sale";
	const string KEY_VIP_COMBO 			= "vipcombo";
	const string KEY_NORMAL_COMBO 		= "combo";
	const string KEY_SUPER_COMBO 		= "supercombo";
	const string KEY_MEGA_COMBO 		= "megacombo";
	const string KEY_DATASYNC_MAIN 		= "sync";
	const string KEY_DATASYNC_ENABLED 	= "on";
	const string KEY_DATASYNC_TYPE 		= "type";
	const string KEY_DATASYNC_SPINS 	= "spins";
	const string KEY_DATASYNC_SAVEINTERVAL 	= "saveInterval";
	const string KEY_DATASYNC_USE_OBJECTID 	= "useObjId";
	const string KEY_PUSHNOTIFICATION_PAYLOAD = "notifPayload";
	const string KEY_REWARDINFO 		= "rwdInfo"; 			// Extremely IMPORTANT PLEASE FOLLOW THE CAPITALIZATION
	const string KEY_REWARDINFO_HUD_TIMER = "hudTimer";
	const string KEY_REWARDINFO_HUD_CANDY = "hudCnd";
	const string KEY_REWARDINFO_HUD_COINS = "hudCoi";
	const string KEY_REWARDINFO_SHARE_SOURCE = "shareSrc";
	const string KEY_REWARDINFO_SHARE_TARGET = "shareTgt";
	const string KEY_REWARDINFO_WATCH_VIDEO 	= "watchVid";
	const string KEY_REWARDINFO_FB_LIKE 		= "fbLike";
	const string KEY_REWARDINFO_TW_FOLLOW	= "twFollow";
	const string KEY_REWARDINFO_RATE_GAME 		= "rateGame";
	const string KEY_REWARDINFO_PRETZEL_COINS = "pretzCoi";
	const string KEY_REWARDINFO_SPIDER_COINS = "spiderCoi";

	/// <summary>
	/// Cap applied by ParseDictionary to both the configured free coins and the starting balance,
	/// e.g. a config value of 80000 becomes 50000.
	/// </summary>
	readonly int FREE_COINS_UPPERLIMIT 	= 50000;
	/// <summary>
	/// These fallbacks are what the reward getters return when there is no config, no rwdInfo
	/// section or no matching sub-key.
	/// </summary>
	readonly int HUDBONUS_CANDY_AMOUNT = 1;
	readonly int HUDBONUS_COINS_AMOUNT = 500;
	readonly int SHARE_SOURCE_REWARD_AMOUNT = 50;
	readonly int SHARE_TARGET_REWARD_AMOUNT = 25;
	readonly int WATCH_VIDEO_REWARD_AMOUNT 	= 2;
	readonly int FB_LIKE_REWARD_AMOUNT 		= 5;
	readonly int TW_FOLLOW_REWARD_AMOUNT 	= 5;
	readonly int RATE_US_REWARD_AMOUNT 		= 5;

	/// <summary>
	/// Config currently in use; null until FetchConfig or FetchConfigFromParse assigns one, so most
	/// readers check it for null before use.
	/// </summary>
	Parse.ParseConfig m_parseConfig = null;
	/// <summary>
	/// Replaced only by a non-empty privacyPolicyUrl from config.
	/// </summary>
	string m_privacyURL = "http://www.games-site.example/games/privacy.html";
	/// <summary>
	/// True while FetchConfigFromParse waits for the download; both the download callback and the
	/// coroutine's timeout path clear it, so IsConfigFetchComplete reports true once either
	/// happens.
	/// </summary>
	bool m_fetchInProgress = false;
	/// <summary>
	/// Set by the download callback; FetchConfigFromParse reads it after waiting to decide whether
	/// to adopt the downloaded config.
	/// </summary>
	bool m_succesfullyFetchedConfig = false;
	/// <summary>
	/// Values in effect until ParseDictionary finds the matching keys; the free coins timer and
	/// session threshold are in seconds, e.g. 1800 is 30 minutes and 900 is 15 minutes.
	/// </summary>
	int m_freeCoins = 2000;
	int m_freeCoinsTimer = 1800;
	int m_startingBalance = 5000;
	int m_startingCandyBalance = 10;
	int m_sessionThreshold = 900;
	bool m_isLocalNotificationsEnabled = true;
	/// <summary>
	/// Recomputed from IsNewVersionAvailable by ParseDictionary and on each new session; other code
	/// can change it through IsShowNewVerPrompt.
	/// </summary>
	bool m_showNewVerPrompt = false;

	/// <summary>
	/// PlayerPrefs key behind IsParseConfigAvailable; a missing key reads as 0, meaning false.
	/// </summary>
	readonly string PARSE_CONFIG_STATUS = "ParseConfigAvailable";
	/// <summary>
	/// Lets FetchConfigFromParse call ParseDictionary only on its first run after Start resets this
	/// to true; later runs of that coroutine leave it false.
	/// </summary>
	bool m_parseConfigFromParse = true;

	/// <summary>
	/// PlayerPrefs key where DateTime.Now.ToString() is stored when the app pauses or quits, read
	/// back by IsNewSessionStarted.
	/// </summary>
	readonly string APP_BCKGRND_TIME = "AppBckgrndTime";

	/// <summary>
	/// Latest and force-below versions from versionInfo, compared with the installed version by
	/// IsNewVersionAvailable and IsForceUpgrade; each comparison is true only when the config value
	/// is above the installed version.
	/// </summary>
	string m_currVersion = "1.0.0";
	string m_forcebelowVer = "1.0.0";

	/// <summary>
	/// Holds the machineInfo dictionary from config as it arrives; null until a config containing
	/// that key has been parsed.
	/// </summary>
	public Dictionary<string, object> m_machinesInfo = null;

	bool m_bIsMotiveTriggersEnabled = false;
	bool m_bIsMotiveTrigBonusGameEnabled = false;
	bool m_bIsMotiveTrigBigWinEnabled = false;
	bool m_bIsMotiveTrigMegaWinEnabled = false;
	bool m_bIsMotiveTrigJackpotEnabled = false;
	/// <summary>
	/// Replaced by Enum.Parse of the theme name in config, so config must use the exact enum member
	/// name.
	/// </summary>
	Theme m_motiveTrigMaxAllowedTheme = Theme.Rio_Craze;
	bool m_bMotiveTrigInAutoSpin = false;
	bool m_bIsBee7On = false;
	bool m_bIsSessionMEnabled = false;
	bool m_bIsSessionMDelayOn = true;
	int m_sessionMDelaySessions = 6;
	int m_sessionMDelayDays = 3;
	int m_sessionMDelaySpins = 100;
	bool m_bIsSessionMDisableInactive = true;
	int m_sessionMInActiveDays = 15;
	bool m_bIsAnySaleOn = false;
	bool m_bIsSaleVIPOnly = false;
	/// <summary>
	/// Start defaults to construction time and end to DateTime.MaxValue, so a sale switched on
	/// without valid times counts as running at once and never ending in IsAnySaleOn.
	/// </summary>
	DateTime m_saleStartTime = System.DateTime.Now;
	DateTime m_saleEndTime = System.DateTime.MaxValue;
	DateTime m_comboSaleStartTime = System.DateTime.Now;
	DateTime m_comboSaleEndTime = System.DateTime.MaxValue;
	IAPItems m_StoreComboSaleId = IAPItems.StoreCombo;
	bool m_bIsDataSyncOn = false;
	string m_dataSyncType = "auto";
	int m_dataSyncSpins = 50;
	int m_dataSyncSaveInterval = 120;
	bool m_bUseObjectId = true;

	/// <summary>
	/// Both bounds are built once, at construction, from the current year; IsChristmasPeriod and
	/// IsChristmasPeriodShort compare DateTime.Now against them.
	/// </summary>
	private DateTime m_christamsStartTime = new DateTime(System.DateTime.Now.Year, 12, 10);
	private DateTime m_christamsEndTime = new DateTime(System.DateTime.Now.Year, 12, 28);

	/// <summary>
	/// Persisted flag set true after a successful download and cleared once OnApplicationPause has
	/// re-applied the cached config, so the next new session goes through FetchConfig instead.
	/// </summary>
	public bool IsParseConfigAvailable
	{
		get{
			if(PlayerPrefs.GetInt(PARSE_CONFIG_STATUS) == 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		set{
			int flag = 0;
			if(value)
			{
				flag = 1;
			}

			PlayerPrefs.SetInt(PARSE_CONFIG_STATUS,flag);
		}
	}

	public bool IsParseConfigNull()
	{
		return (null == m_parseConfig)?true:false;
	}


	/// <summary>
	/// Returns the latest version string from config, not the installed version.
	/// </summary>
	public string NewVersionNumber 
	{
		get {
			return m_currVersion;	
		}
	}

	public int StartingBalance
	{
		get {
			return m_startingBalance;
		}
	}

	public int StartingCandyBalance
	{
		get {
			return m_startingCandyBalance;
		}
	}

	public int FreeCoins
	{
		get {
			return m_freeCoins;
		}
	}

	public int FreeCoinsTimerInSecs
	{
		get {
			return m_freeCoinsTimer;
		}
	}

	/// <summary>
	/// Keeps the first instance alive across scene loads and destroys the GameObject of any later
	/// duplicate, so only one fetch cycle is driven by the instance that Instance returns.
	/// </summary>
	void Awake () 
	{
		if (null != _instance) 
		{
			Destroy (gameObject);
		} 
		else 
		{
			_instance = this;
			// The component is passed in; Unity keeps the GameObject it belongs to when scenes
			// change.
			DontDestroyOnLoad(this);
		}
	}
	
	public static ConfigManager Instance 
	{
		get 
		{
			return _instance;
		}
	}

	/// <summary>
	/// Stored inverted: a PlayerPrefs value of 0, which is also what GetInt returns for a missing
	/// key, means the first fetch is still pending, so a fresh install reads true; setting false
	/// writes 1 and setting true writes 0.
	/// </summary>
	public bool FirstConfigFetch
	{
		get{

			if(PlayerPrefs.GetInt(FIRST_CONFIG_FETCH) == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		set{
			
			int flag = 1;
			if(value)
			{
				flag = 0;
			}
			
			PlayerPrefs.SetInt(FIRST_CONFIG_FETCH,flag);
		}
	}
	
	public bool IsLocalNotificationsEnabled
	{
		get {
			return m_isLocalNotificationsEnabled;
		}
	}

	/// <summary>
	/// Returns the rwdInfo dictionary read from m_parseConfig on each call. With no config it
	/// returns the empty dictionary, so callers fall through to their defaults; when the key is
	/// missing, TryGetValue's out argument replaces the preallocated dictionary, which is why each
	/// caller also checks for null.
	/// </summary>
	Dictionary<string, object> GetRewardInfo()
	{
		Dictionary<string, object> rwdInfoDict = new Dictionary<string, object>();
		if (m_parseConfig != null)
		{
			if (!m_parseConfig.TryGetValue<Dictionary<string, object>> (KEY_REWARDINFO, out rwdInfoDict)) {
				ObsatixLogger.LogError ("KEY_REWARDINFO could not get fetched. Please check");
			}
		}
		return rwdInfoDict;
	}

	/// <summary>
	/// Starts from the readonly default and replaces it with Convert.ToInt32 of the rwdInfo entry,
	/// so numeric values stored as long or double in config are accepted; a missing entry logs a
	/// warning and keeps the default. The other single-value reward getters below follow the same
	/// pattern.
	/// </summary>
	public int GetHUDBonusCandyAmount()
	{
		int quantity = HUDBONUS_CANDY_AMOUNT;
		
		Dictionary<string, object> rwdInfoDict = GetRewardInfo ();
		if (rwdInfoDict != null) {
			if(rwdInfoDict.ContainsKey(KEY_REWARDINFO_HUD_CANDY))
				quantity = Convert.ToInt32(rwdInfoDict[KEY_REWARDINFO_HUD_CANDY]);
			else {
				ObsatixLogger.LogWarning("KEY_REWARDINFO_HUD_CANDY could not get fetched. Please check");
			}
		}
		return quantity;
	}

	public int GetHUDBonusCoinsAmount()
	{
		int quantity = HUDBONUS_COINS_AMOUNT;
		
		Dictionary<string, object> rwdInfoDict = GetRewardInfo ();
		if (rwdInfoDict != null) {
			if(rwdInfoDict.ContainsKey(KEY_REWARDINFO_HUD_COINS))
				quantity = Convert.ToInt32(rwdInfoDict[KEY_REWARDINFO_HUD_COINS]);
			else {
				ObsatixLogger.LogWarning("KEY_REWARDINFO_HUD_COINS could not get fetched. Please check");
			}
		}
		return quantity;
	}

	/// <summary>
	/// Reads hudTimer as a list of hours, minutes and seconds, e.g. [1, 30, 0] gives 1:30:00. A
	/// list of any other length, a null list or a missing key keeps the default [2, 0, 0], a
	/// two-hour timer.
	/// </summary>
	public TimeSpan GetHUDBonusTimer()
	{
		int[] timerArray = new int[]{2,0,0};
		
		Dictionary<string, object> rwdInfoDict = GetRewardInfo ();
		if (rwdInfoDict != null) {
			if(rwdInfoDict.ContainsKey(KEY_REWARDINFO_HUD_TIMER))
			{
				// The cast expects config to store the value as a list; any other type throws
				// InvalidCastException here.
				List<object> timerInConfig = (List<object>) rwdInfoDict[KEY_REWARDINFO_HUD_TIMER];
				if ((null != timerInConfig) && (timerInConfig.Count == timerArray.Length))
				{
					timerArray[0] = Convert.ToInt32(timerInConfig[0]);
					timerArray[1] = Convert.ToInt32(timerInConfig[1]);
					timerArray[2] = Convert.ToInt32(timerInConfig[2]);
				}
				else
				{
					ObsatixLogger.LogWarning("HUD Timer In Config Null Or Malformed");
				}
			}
			else {
				ObsatixLogger.LogWarning("KEY_REWARDINFO_HUD_TIMER could not get fetched. Please check");
			}
		}
		return new TimeSpan (timerArray[0], timerArray[1], timerArray[2]);
	}
	
	/// <summary>
	/// Default 50 unless rwdInfo holds shareSrc.
	/// </summary>
	public int GetShareSourceRewardAmount()
	{
		int quantity = SHARE_SOURCE_REWARD_AMOUNT;
		
		Dictionary<string, object> rwdInfoDict = GetRewardInfo ();
		if (rwdInfoDict != null) {
			if(rwdInfoDict.ContainsKey(KEY_REWARDINFO_SHARE_SOURCE))
				quantity = Convert.ToInt32(rwdInfoDict[KEY_REWARDINFO_SHARE_SOURCE]);
			else {
				ObsatixLogger.LogWarning("KEY_REWARDINFO_SHARE_SOURCE could not get fetched. Please check");
			}
		}
		return quantity;
	}
	
	/// <summary>
	/// Default 25 unless rwdInfo holds shareTgt.
	/// </summary>
	public int GetShareTargetRewardAmount()
	{
		int quantity = SHARE_TARGET_REWARD_AMOUNT;
		
		Dictionary<string, object> rwdInfoDict = GetRewardInfo ();
		if (rwdInfoDict != null) {
			if(rwdInfoDict.ContainsKey(KEY_REWARDINFO_SHARE_TARGET))
				quantity = Convert.ToInt32(rwdInfoDict[KEY_REWARDINFO_SHARE_TARGET]);
			else {
				ObsatixLogger.LogWarning("KEY_REWARDINFO_SHARE_TARGET could not get fetched. Please check");
			}
		}
		return quantity;
	}
	
	/// <summary>
	/// Default 2 unless rwdInfo holds watchVid.
	/// </summary>
	public int GetWatchVideoRewardAmount()
	{
		int quantity = WATCH_VIDEO_REWARD_AMOUNT;
		
		Dictionary<string, object> rwdInfoDict = GetRewardInfo ();
		if (rwdInfoDict != null) {
			if(rwdInfoDict.ContainsKey(KEY_REWARDINFO_WATCH_VIDEO))
				quantity = Convert.ToInt32(rwdInfoDict[KEY_REWARDINFO_WATCH_VIDEO]);
			else {
				ObsatixLogger.LogWarning("KEY_REWARDINFO_WATCH_VIDEO could not get fetched. Please check");
			}
		}
		return quantity;
	}
	
	public int GetFBLikeRewardAmount()
	{
		int quantity = FB_LIKE_REWARD_AMOUNT;
		
		Dictionary<string, object> rwdInfoDict = GetRewardInfo ();
		if (rwdInfoDict != null) {
			if(rwdInfoDict.ContainsKey(KEY_REWARDINFO_FB_LIKE))
				quantity = Convert.ToInt32(rwdInfoDict[KEY_REWARDINFO_FB_LIKE]);
			else {
				ObsatixLogger.LogWarning("KEY_REWARDINFO_FB_LIKE could not get fetched. Please check");
			}
		}
		return quantity;
	}
	
	public int GetTWFollowRewardAmount()
	{
		int quantity = TW_FOLLOW_REWARD_AMOUNT;
		
		Dictionary<string, object> rwdInfoDict = GetRewardInfo ();
		if (rwdInfoDict != null) {
			if(rwdInfoDict.ContainsKey(KEY_REWARDINFO_TW_FOLLOW))
				quantity = Convert.ToInt32(rwdInfoDict[KEY_REWARDINFO_TW_FOLLOW]);
			else {
				ObsatixLogger.LogWarning("KEY_REWARDINFO_TW_FOLLOW could not get fetched. Please check");
			}
		}
		return quantity;
	}
	
	public int GetRateUsRewardAmount()
	{
		int quantity = RATE_US_REWARD_AMOUNT;
		
		Dictionary<string, object> rwdInfoDict = GetRewardInfo ();
		if (rwdInfoDict != null) {
			if(rwdInfoDict.ContainsKey(KEY_REWARDINFO_RATE_GAME))
				quantity = Convert.ToInt32(rwdInfoDict[KEY_REWARDINFO_RATE_GAME]);
			else {
				ObsatixLogger.LogWarning("KEY_REWARDINFO_RATE_GAME could not get fetched. Please check");
			}
		}
		return quantity;
	}

	/// <summary>
	/// Returns a two-element array that starts at [1000, 5000]; when pretzCoi is present, its first
	/// two entries replace both values.
	/// </summary>
	public int[] GetPretzelRewardAmount()
	{
		int[] quantityArray = new int[]{1000,5000};
		
		Dictionary<string, object> rwdInfoDict = GetRewardInfo ();
		if (rwdInfoDict != null) {
			if(rwdInfoDict.ContainsKey(KEY_REWARDINFO_PRETZEL_COINS))
			{
				// The value must be a list in config; any other type makes this cast throw.
				List<object> coinsInConfig = (List<object>) rwdInfoDict[KEY_REWARDINFO_PRETZEL_COINS];
				if (null != coinsInConfig)
				{
					quantityArray[0] = Convert.ToInt32(coinsInConfig[0]);
					quantityArray[1] = Convert.ToInt32(coinsInConfig[1]);
				}
				else
				{
					ObsatixLogger.LogWarning("KEY_REWARDINFO_PRETZEL_COINS In Config Null");
				}
			}
			else {
				ObsatixLogger.LogWarning("KEY_REWARDINFO_PRETZEL_COINS could not get fetched. Please check");
			}
		}
		return quantityArray;
	}

	/// <summary>
	/// Same shape as GetPretzelRewardAmount, reading spiderCoi instead.
	/// </summary>
	public int[] GetSpiderRewardAmount()
	{
		int[] quantityArray = new int[]{1000,5000};
		
		Dictionary<string, object> rwdInfoDict = GetRewardInfo ();
		if (rwdInfoDict != null) {
			if(rwdInfoDict.ContainsKey(KEY_REWARDINFO_SPIDER_COINS))
			{
				List<object> coinsInConfig = (List<object>) rwdInfoDict[KEY_REWARDINFO_SPIDER_COINS];
				if (null != coinsInConfig)
				{
					quantityArray[0] = Convert.ToInt32(coinsInConfig[0]);
					quantityArray[1] = Convert.ToInt32(coinsInConfig[1]);
				}
				else
				{
					ObsatixLogger.LogWarning("KEY_REWARDINFO_SPIDER_COINS In Config Null");
				}
			}
			else {
				ObsatixLogger.LogWarning("KEY_REWARDINFO_SPIDER_COINS could not get fetched. Please check");
			}
		}
		return quantityArray;
	}
	
	public bool IsMotiveTriggersEnabled
	{
		get {
			return m_bIsMotiveTriggersEnabled;
		}
	}
	
	public bool IsMotiveTrigBonusGameEnabled
	{
		get {
			return m_bIsMotiveTrigBonusGameEnabled;
		}
	}
	
	public bool IsMotiveTrigBigWinEnabled
	{
		get {
			return m_bIsMotiveTrigBigWinEnabled;
		}
	}
	
	public bool IsMotiveTrigMegaWinEnabled
	{
		get {
			return m_bIsMotiveTrigMegaWinEnabled;
		}
	}
	
	public bool IsMotiveTrigJackpotEnabled
	{
		get {
			return m_bIsMotiveTrigJackpotEnabled;
		}
	}

	public Theme MotiveTriggerMaxAllowedTheme
	{
		get {
			return m_motiveTrigMaxAllowedTheme;
		}
	}
	
	public bool MotiveTrigInAutoSpin
	{
		get {
			return m_bMotiveTrigInAutoSpin;
		}
	}
	
	public bool IsBee7Enabled
	{
		get {
			return m_bIsBee7On;
		}
	}
	
	public bool IsSessionMEnabled
	{
		get {
			return m_bIsSessionMEnabled;
		}
	}
	
	public bool IsSessionMDelayOn
	{
		get {
			return m_bIsSessionMDelayOn;
		}
	}
	
	public int SessionMDelaySessions
	{
		get {
			return m_sessionMDelaySessions;
		}
	}
	
	public int SessionMDelayDays
	{
		get {
			return m_sessionMDelayDays;
		}
	}
	
	public int SessionMDelaySpins
	{
		get {
			return m_sessionMDelaySpins;
		}
	}
	
	public bool SessionMDisableInactiveOn
	{
		get {
			return m_bIsSessionMDisableInactive;
		}
	}
	
	public int SessionMDisableAfterInactiveDays
	{
		get {
			return m_sessionMInActiveDays;
		}
	}

	/// <summary>
	/// Combines the config switch, which ParseDictionary has already forced off when the IAP limit
	/// check fails, with the master window, read through the static Instance. With start yesterday
	/// and end tomorrow it returns true; it turns false once now passes the end, even without a new
	/// fetch.
	/// </summary>
	public bool IsAnySaleOn
	{
		get {
			return (m_bIsAnySaleOn && (Instance.MasterSaleStartTime <= System.DateTime.Now) 
			                       && (System.DateTime.Now <= Instance.MasterSaleEndTime));
		}
	}
	
	public DateTime MasterSaleStartTime
	{
		get {
			return m_saleStartTime;
		}
	}
	
	public DateTime MasterSaleEndTime
	{
		get {
			return m_saleEndTime;
		}
	}

	public DateTime ComboSaleStartTime
	{
		get {
			return m_comboSaleStartTime;
		}
	}
	
	public DateTime ComboSaleEndTime
	{
		get {
			return m_comboSaleEndTime;
		}
	}

	public IAPItems StoreComboSaleId
	{
		get {
			return m_StoreComboSaleId;
		}
	}
	
	public bool IsSaleForVIPOnly
	{
		get {
			return m_bIsSaleVIPOnly;
		}
	}
	
	public bool IsDataSyncEnabled
	{
		get {
			return m_bIsDataSyncOn;
		}
	}

	public bool DataSyncIsUseObjectId
	{
		get{
			return m_bUseObjectId;
		}
	}

	public string DataSyncType
	{
		get{
			return m_dataSyncType;
		}
	}

	public int DataSyncSpins
	{
		get{
			return m_dataSyncSpins;
		}
	}

	public int DataSyncSaveInterval
	{
		get{
			return m_dataSyncSaveInterval;
		}
	}

	/// <summary>
	/// Reads notifPayload from the current config on each call and returns it trimmed; a missing
	/// config, a missing key or a null value all give an empty string, the last through the ??
	/// below.
	/// </summary>
	public string GetPushNotificationPayload()
	{
		string PayloadConfiguration = KEY_PUSHNOTIFICATION_PAYLOAD;
		string payloadNotification = string.Empty;
		if (null != m_parseConfig)
		{
			if(!m_parseConfig.TryGetValue<string>(PayloadConfiguration, out payloadNotification))
			{
				ObsatixLogger.Log("ConfigManager::GetPushNotificationPayload() - KEY_PUSHNOTIFICATION_PAYLOAD Not Specified.");
			}
		}
		else
		{
			ObsatixLogger.Log ("ConfigManager::GetPushNotificationPayload() - m_parseConfig is NULL! CHECK!!");
		}
		return (payloadNotification ?? string.Empty).Trim();

	}

	/// <summary>
	/// Returns true when the saved fetch time is missing or more than cfgFileTTL hours old. With a
	/// TTL of 72, a fetch 80 hours ago gives true, while one exactly 72 hours ago gives false
	/// because the test is strictly greater.
	/// </summary>
	private bool CheckConfigFetchTimeElapsed(int cfgFileTTL)
	{
		bool ret = false;

		string timeString = PlayerPrefs.GetString (LAST_CONFIG_FETCH_TIMESTAMP);

		ObsatixLogger.Log ("ConfigManager::CheckConfigFetchTimeElapsed() LAST_CONFIG_FETCH_TIMESTAMP =  " + timeString);

		if (!string.IsNullOrEmpty (timeString)) {

			DateTime lastConfigFetchTime = DateTime.MinValue ;
			// On a parse failure TryParse leaves DateTime.MinValue, so the elapsed span is huge
			// and a download is triggered.
			DateTime.TryParse(timeString,out lastConfigFetchTime);
			
			TimeSpan timeSpan = DateTime.Now.Subtract(lastConfigFetchTime);

			if(timeSpan.TotalHours > cfgFileTTL)
			{
				ret = true;
			}
		
		}else {
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// Clears any config and re-arms m_parseConfigFromParse so the first download is followed by
	/// ParseDictionary, then starts the fetch decision.
	/// </summary>
	void Start()
	{
		ObsatixLogger.Log ("ConfigManager Start() :: " + Time.time);
		m_parseConfig = null;
		m_parseConfigFromParse = true;
		FetchConfig ();
	}
	
	/// <summary>
	/// True whenever FetchConfigFromParse is not waiting, which also covers the time before any
	/// fetch and the cached path, since that path never sets the flag.
	/// </summary>
	public bool IsConfigFetchComplete()
	{
		return !m_fetchInProgress;
	}

	/// <summary>
	/// Chooses between downloading and reusing the cached config. After the first successful fetch
	/// it loads Parse's CurrentConfig and its configFetchTTL, so the age check uses the TTL set in
	/// config. It downloads when this is the first fetch, the TTL has elapsed or GameController
	/// reports a newly installed version; otherwise it defers ParseDictionary until AdsManager
	/// exists.
	/// </summary>
	private void FetchConfig()
	{
		m_succesfullyFetchedConfig = false;
		int configFileTTL = CONFIG_FILE_TTL_DEFAULT;
		// TryGetConfigValue dereferences m_parseConfig, so the TTL is read only after the cached
		// config has been assigned here; on a first fetch the default of 72 hours is kept.
		if (!FirstConfigFetch) {
			m_parseConfig = Parse.ParseConfig.CurrentConfig;
			
			string key = string.Empty;
			key = KEY_CONFIG_FETCH_TTL;
			TryGetConfigValue<int>(key, ref configFileTTL);
		}
				
		if (FirstConfigFetch ||
			CheckConfigFetchTimeElapsed(configFileTTL) ||
			GameController.Instance.HasInstalledNewVersion()) 
		{
			StartCoroutine("FetchConfigFromParse");
		} else {
			// A short delay before the cached config is applied; CheckAndParseDictionary then
			// keeps waiting until AdsManager exists.
			Invoke ("CheckAndParseDictionary", 0.1f);
		}

	}

	/// <summary>
	/// Re-invokes itself every 0.1 seconds until AdsManager.Instance exists, so ParseDictionary can
	/// hand the ad settings over; it has no retry limit.
	/// </summary>
	private void CheckAndParseDictionary()
	{
		if(null == AdsManager.Instance)
		{
			Invoke ("CheckAndParseDictionary", 0.1f);
		}
		else
		{
			ParseDictionary();
		}
	}

	// Parse Config
	IEnumerator FetchConfigFromParse()
	{
		// Downloads a fresh config and waits up to 60 polls of 0.1 seconds for the result. On
		// success it adopts the download, marks it available, stamps the fetch time and clears the
		// first-fetch flag. On failure after an earlier fetch it falls back to Parse's
		// CurrentConfig, while a failed first fetch leaves m_parseConfig unchanged.
		ObsatixLogger.Log ("ConfigManager FetchConfigFromParse() Called. m_fetchInProgress = true " + Time.time);
		m_fetchInProgress = true;
		// Local holder, so the download becomes m_parseConfig only after the wait and only on
		// success.
		ParseConfig m_parseConfig_Parse = null;
		Parse.ParseConfig.GetAsync().ContinueWith(fetchingData =>
		                                           {
			// The continuation only records the outcome in fields; the coroutine body below, which
			// Unity runs on the main thread, acts on them.
			if(fetchingData.IsFaulted)
			{
				m_succesfullyFetchedConfig = false;
				ObsatixLogger.Log ("ConfigManager GetAsync.ParseFetch Over. m_fetchInProgress = false. m_succesfullyFetchedConfig = FALSE ");
			}
			else
			{
				m_parseConfig_Parse = fetchingData.Result;
				m_succesfullyFetchedConfig = true;
				ObsatixLogger.Log ("ConfigManager GetAsync.ParseFetch Over. m_fetchInProgress = false. m_succesfullyFetchedConfig = TRUE ");
			}
			m_fetchInProgress = false;
		});

		ObsatixLogger.Log ("ConfigManager FetchConfigFromParse(). Checking Parse FetchComplete or not " + Time.time);  
		
		// Wait until no longer in progress
		int checkCounter = 0;
		// Ends as soon as the callback clears the flag or after 60 polls, about 6 seconds; e.g. a
		// reply arriving after 1.25 seconds ends the loop with checkCounter at 13.
		while (m_fetchInProgress && checkCounter < 60)
		{
			yield return new WaitForSeconds(0.1f);
			checkCounter++;
		}
		// Forced false so IsConfigFetchComplete reports completion even when the wait timed out.
		m_fetchInProgress = false;
		
		ObsatixLogger.Log ("ConfigManager FetchConfigFromParse(). After While Loop. Waiting for EOF. checkCounter = " + checkCounter+ " time = " + Time.time);  

		// Waits for the end of the frame before the result is applied.
		yield return new WaitForEndOfFrame();

		ObsatixLogger.Log ("ConfigManager FetchConfigFromParse(). After WaitForEndofFrame " + Time.time);
		
		if (m_succesfullyFetchedConfig) 
		{
			m_parseConfig = m_parseConfig_Parse;
			IsParseConfigAvailable = true; 
			// The timestamp is written only on success, so a failed download leaves the previous
			// age in place and the next FetchConfig tries again.
			PlayerPrefs.SetString(LAST_CONFIG_FETCH_TIMESTAMP,System.DateTime.Now.ToString());
			FirstConfigFetch = false;
		}
		else 
		{
			// On a failed first fetch nothing is cached yet, so m_parseConfig is left as it was;
			// if it is null, ParseDictionary below only logs and returns.
			if(!FirstConfigFetch)
			{
				m_parseConfig = Parse.ParseConfig.CurrentConfig;
			}
		}

		// Only the first run of this coroutine after Start parses here; a later download started
		// through OnApplicationPause's FetchConfig call updates m_parseConfig without re-running
		// ParseDictionary.
		if (m_parseConfigFromParse) {
			ObsatixLogger.Log ("ConfigManager FetchParseConfig(). m_parseConfigFromParse TRUE. Calling ParseDictionary() ....");  
			ParseDictionary();
			m_parseConfigFromParse = false;
		}

		// Fires after any parse, on success and on failure alike.
		if (null != OnConfigFetchComplete) {
			OnConfigFetchComplete();
		}
	}

	/// <summary>
	/// Sets the field only when the config holds the key, so a missing key keeps the field's value.
	/// </summary>
	private bool TryGetConfigValue<T>(string key, ref T field)
	{
		T value;
		// m_parseConfig must be non-null here; every caller assigns it or checks it first.
		if (!m_parseConfig.TryGetValue<T>(key, out value))
		{
			return false;
		}
		field = value;
		return true;
	}

	/// <summary>
	/// Copies each top-level setting from m_parseConfig into fields, one section at a time. A
	/// missing section or key logs an error and leaves the field's current value, so values from an
	/// earlier parse or the built-in defaults survive. Casts such as (bool) and (string) expect the
	/// config types to match; a mismatched type throws and skips the remaining sections.
	/// </summary>
	private void ParseDictionary()
	{
		ObsatixLogger.Log("Time A$ :: " + Time.time);

		ObsatixLogger.Log ("Parse Config");

		if (null == m_parseConfig) 
		{
			ObsatixLogger.Log("ParseDictionary :: Cannot parse the dictionary null parseConfig");
			return;
		}
		else
		{
			ObsatixLogger.Log("ParseDictionary :: parsing the dictionary parseConfig");
		}

		string key = string.Empty;
		key = KEY_ADS_CONFIG;

		Dictionary<string, object> AdsDictionary = new Dictionary<string, object>();

		// Ad settings go straight to AdsManager. CheckAndParseDictionary waits for it on the
		// cached path, but the download path can reach here before it exists, and then this step
		// only logs.
		if (m_parseConfig.TryGetValue<Dictionary<string, object>> (key, out AdsDictionary)) 
		{ 
			if(null != AdsManager.Instance)
				AdsManager.Instance.UpdateAdConfigParamsFromDictionary (AdsDictionary);
			else
				ObsatixLogger.LogError("Ads Manager not get intialised Please check");
		} else {
			ObsatixLogger.LogError("KEY_ADS_CONFIG could not get fetched Please check");
		}

		string urlString = string.Empty;
		if (m_parseConfig.TryGetValue<string>(KEY_PRIVACY_POLICY_URL, out urlString)) 
		{ 
			// An empty URL from config is ignored so the default link stays usable.
			if (!string.IsNullOrEmpty(urlString))
			{
				m_privacyURL = urlString;
			}
		} else {
			ObsatixLogger.LogError("KEY_PRIVACY_POLICY_URL could not get fetched Please check");
		}
		
		key = KEY_FREE_COINS;
		// Capped after reading, e.g. 60000 becomes 50000; values at or below the cap pass
		// unchanged.
		if (!TryGetConfigValue<int>(key, ref m_freeCoins)) 
		{
			ObsatixLogger.LogError("KEY_FREE_COINS could not get fetched Please check");
		}
		else
		{
			if(m_freeCoins > FREE_COINS_UPPERLIMIT)
				m_freeCoins = FREE_COINS_UPPERLIMIT;
		}
		
		key = KEY_FREE_COINS_TIMER;
		// In test mode the config value is ignored and the timer is fixed at 30 seconds.
		if (!GameConstants.IsTestModeOn()) 
			
		{
			if (!TryGetConfigValue<int>(key, ref m_freeCoinsTimer)) 
			{
				ObsatixLogger.LogError("KEY_FREE_COINS_TIMER could not get fetched Please check");
			}
		}
		else 
		{
			m_freeCoinsTimer = 30;
		}
		key = KEY_STARTING_BALANCE;
		if (!TryGetConfigValue<int>(key, ref m_startingBalance)) 
		{
			ObsatixLogger.LogError("KEY_STARTING_BALANCE could not get fetched Please check");
		}
		else
		{
			if(m_startingBalance > FREE_COINS_UPPERLIMIT)
				m_startingBalance = FREE_COINS_UPPERLIMIT;
		}
		
		// m_sessionThreshold feeds IsNewSessionStarted, which compares it with seconds spent in
		// the background.
		if (!TryGetConfigValue<int>(KEY_SESSION_THRESHOLD, ref m_sessionThreshold)) 
		{
			ObsatixLogger.LogError("KEY_SESSION_THRESHOLD could not get fetched Please check");
		}
		
		key = KEY_LOCAL_NOTIFICATIONS;
		if (!TryGetConfigValue<bool>(key, ref m_isLocalNotificationsEnabled)) 
		{
			ObsatixLogger.LogError("KEY_LOCAL_NOTIFICATIONS could not get fetched Please check");
		}
		

		Dictionary<string, object> machineConfigDict = new Dictionary<string, object>();
		// The machineConfig dictionary is only checked for presence; its contents are not stored.
		if (m_parseConfig.TryGetValue<Dictionary<string, object>> (KEY_MACHINE_CONFIG, out machineConfigDict)) {
		} else {
			ObsatixLogger.LogError("KEY_MACHINE_CONFIG could not get fetched Please check");
		}

		Dictionary<string, object> machineInfoDict = new Dictionary<string, object>();
		if (m_parseConfig.TryGetValue<Dictionary<string, object>> (KEY_MACHINE_INFO, out machineInfoDict)) {
			// Replaced only when present, so a missing key keeps the dictionary from an earlier
			// parse.
			m_machinesInfo = machineInfoDict;
		} else {
			ObsatixLogger.LogError("KEY_MACHINE_INFO could not get fetched Please check");
		}
		
		
		key = KEY_VERSION_CONFIG;
		Dictionary<string, object> versioninfoDict = new Dictionary<string, object>();
		if(m_parseConfig.TryGetValue<Dictionary<string, object>>(key,out versioninfoDict))
		{
			if(versioninfoDict.ContainsKey(KEY_VERSION_CONFIG_CURR_VER))
			{
				m_currVersion = (string)versioninfoDict[KEY_VERSION_CONFIG_CURR_VER];
			}else {
				ObsatixLogger.LogError("KEY_VERSION_CONFIG_CURR_VER could not get fetched Please check");
			}
			
			if(versioninfoDict.ContainsKey(KEY_VERSION_CONFIG_FORCE_VER))
			{
				m_forcebelowVer = (string)versioninfoDict[KEY_VERSION_CONFIG_FORCE_VER];
			}else {
				ObsatixLogger.LogError("KEY_VERSION_CONFIG_FORCE_VER could not get fetched Please check");
			}
			
			IsForceUpgrade();
		}
		else {
			ObsatixLogger.LogError("KEY_VERSION_CONFIG could not get fetched Please check :: ");
		}
		
		// Runs even when versionInfo is missing, using whichever versions are currently held.
		m_showNewVerPrompt = IsNewVersionAvailable();
		

		Dictionary<string, object> motiveTriggerConfigDict = new Dictionary<string, object>();
		if(m_parseConfig.TryGetValue<Dictionary<string, object>>(KEY_MOTIVATIONAL_TRIGGERS,out motiveTriggerConfigDict))
		{
			if(motiveTriggerConfigDict.ContainsKey(KEY_MOTIVATIONAL_TRIGGERS_MASTER))
			{
				// Each motivational trigger flag is cast straight to bool, so config must hold
				// real booleans, not numbers or strings.
				m_bIsMotiveTriggersEnabled = (bool)motiveTriggerConfigDict[KEY_MOTIVATIONAL_TRIGGERS_MASTER];
			}else {
				ObsatixLogger.LogError("KEY_MOTIVATIONAL_TRIGGERS_MASTER could not get fetched. Please check");
			}
			
			if(motiveTriggerConfigDict.ContainsKey(KEY_MOTIVATIONAL_TRIGGERS_BONUS))
			{
				m_bIsMotiveTrigBonusGameEnabled = (bool)motiveTriggerConfigDict[KEY_MOTIVATIONAL_TRIGGERS_BONUS];
			}else {
				ObsatixLogger.LogError("KEY_MOTIVATIONAL_TRIGGERS_BONUS could not get fetched. Please check");
			}
			
			if(motiveTriggerConfigDict.ContainsKey(KEY_MOTIVATIONAL_TRIGGERS_BIGWIN))
			{
				m_bIsMotiveTrigBigWinEnabled = (bool)motiveTriggerConfigDict[KEY_MOTIVATIONAL_TRIGGERS_BIGWIN];
			}else {
				ObsatixLogger.LogError("KEY_MOTIVATIONAL_TRIGGERS_BIGWIN could not get fetched. Please check");
			}
			
			if(motiveTriggerConfigDict.ContainsKey(KEY_MOTIVATIONAL_TRIGGERS_MEGAWIN))
			{
				m_bIsMotiveTrigMegaWinEnabled = (bool)motiveTriggerConfigDict[KEY_MOTIVATIONAL_TRIGGERS_MEGAWIN];
			}else {
				ObsatixLogger.LogError("KEY_MOTIVATIONAL_TRIGGERS_MEGAWIN could not get fetched. Please check");
			}
			
			if(motiveTriggerConfigDict.ContainsKey(KEY_MOTIVATIONAL_TRIGGERS_JACKPOT))
			{
				m_bIsMotiveTrigJackpotEnabled = (bool)motiveTriggerConfigDict[KEY_MOTIVATIONAL_TRIGGERS_JACKPOT];
			}else {
				ObsatixLogger.LogError("KEY_MOTIVATIONAL_TRIGGERS_JACKPOT could not get fetched. Please check");
			}
			
			if(motiveTriggerConfigDict.ContainsKey(KEY_MOTIVATIONAL_TRIGGERS_MAXTHEME))
			{
				// Enum.Parse is case-sensitive and throws on an unknown name, which would stop the
				// rest of ParseDictionary.
				m_motiveTrigMaxAllowedTheme = (Theme)Enum.Parse (typeof (Theme), motiveTriggerConfigDict[KEY_MOTIVATIONAL_TRIGGERS_MAXTHEME].ToString());
			}else {
				ObsatixLogger.LogError("KEY_MOTIVATIONAL_TRIGGERS_MAXTHEME could not get fetched. Please check");
			}
			
			if(motiveTriggerConfigDict.ContainsKey(KEY_MOTIVATIONAL_TRIGGERS_AUTOSPIN))
			{
				m_bMotiveTrigInAutoSpin = (bool)motiveTriggerConfigDict[KEY_MOTIVATIONAL_TRIGGERS_AUTOSPIN];
			}else {
				ObsatixLogger.LogError("KEY_MOTIVATIONAL_TRIGGERS_AUTOSPIN could not get fetched. Please check");
			}
		}
		else {
			ObsatixLogger.LogError("KEY_MOTIVATIONAL_TRIGGERS could not get fetched Please check");
		}

		key = KEY_BEE7_ENABLED;
		if (!TryGetConfigValue<bool>(key, ref m_bIsBee7On)) 
		{
			ObsatixLogger.LogError("KEY_BEE7_ENABLED could not get fetched Please check");
		}
		
		key = KEY_SESSIONM_MAIN;
		Dictionary<string, object> sessionMConfigDict = new Dictionary<string, object>();
		if(m_parseConfig.TryGetValue<Dictionary<string, object>>(key,out sessionMConfigDict))
		{
			if(sessionMConfigDict.ContainsKey(KEY_SESSIONM_ENABLED))
			{
				// SessionM flags are cast to bool and counts go through Convert.ToInt32, so counts
				// may arrive as long or double.
				m_bIsSessionMEnabled = (bool)sessionMConfigDict[KEY_SESSIONM_ENABLED];
			}else {
				ObsatixLogger.LogError("KEY_SESSIONM_ENABLED could not get fetched. Please check");
			}
			
			if(sessionMConfigDict.ContainsKey(KEY_SESSIONM_STARTDELAY))
			{
				m_bIsSessionMDelayOn = (bool)sessionMConfigDict[KEY_SESSIONM_STARTDELAY];
			}else {
				ObsatixLogger.LogError("KEY_SESSIONM_STARTDELAY could not get fetched. Please check");
			}
			
			if(sessionMConfigDict.ContainsKey(KEY_SESSIONM_DELAYSESSIONS))
			{
				m_sessionMDelaySessions = Convert.ToInt32(sessionMConfigDict[KEY_SESSIONM_DELAYSESSIONS]);
			}else {
				ObsatixLogger.LogError("KEY_SESSIONM_DELAYSESSIONS could not get fetched. Please check");
			}
			
			if(sessionMConfigDict.ContainsKey(KEY_SESSIONM_DELAYDAYS))
			{
				m_sessionMDelayDays = Convert.ToInt32(sessionMConfigDict[KEY_SESSIONM_DELAYDAYS]);
			}else {
				ObsatixLogger.LogError("KEY_SESSIONM_DELAYDAYS could not get fetched. Please check");
			}
			
			if(sessionMConfigDict.ContainsKey(KEY_SESSIONM_DELAYSPINS))
			{
				m_sessionMDelaySpins = Convert.ToInt32(sessionMConfigDict[KEY_SESSIONM_DELAYSPINS]);
			}else {
				ObsatixLogger.LogError("KEY_SESSIONM_DELAYSPINS could not get fetched. Please check");
			}

			if(sessionMConfigDict.ContainsKey(KEY_SESSIONM_DISABLE_INACTIVE))
			{
				m_bIsSessionMDisableInactive = (bool)sessionMConfigDict[KEY_SESSIONM_DISABLE_INACTIVE];
				ObsatixLogger.Log("m_bIsSessionMDisableInactive = " +m_bIsSessionMDisableInactive);
			}else {
				ObsatixLogger.LogError("KEY_SESSIONM_DISABLE_INACTIVE could not get fetched. Please check");
			}
			
			if(sessionMConfigDict.ContainsKey(KEY_SESSIONM_DISABLE_INACTIVEDAYS))
			{
				m_sessionMInActiveDays = Convert.ToInt32(sessionMConfigDict[KEY_SESSIONM_DISABLE_INACTIVEDAYS]);
				ObsatixLogger.Log("m_sessionMInActiveDays = " + m_sessionMInActiveDays);
			}else {
				ObsatixLogger.LogError("KEY_SESSIONM_DISABLE_INACTIVEDAYS could not get fetched. Please check");
			}
		}
		else {
			ObsatixLogger.LogError("KEY_SESSIONM_MAIN could not get fetched Please check");
		}
		
		key = KEY_SALE;
		Dictionary<string, object> saleConfigDict = new Dictionary<string, object>();
		if(m_parseConfig.TryGetValue<Dictionary<string, object>>(key,out saleConfigDict))
		{
			if(saleConfigDict.ContainsKey(KEY_SALE_ON))
			{
				m_bIsAnySaleOn = (bool)saleConfigDict[KEY_SALE_ON];
				// A sale switched on in config is forced off when the player's IAP spend falls
				// outside the sale's iapLimit ranges; with no iapLimit list the check passes.
				bool bInIAPLimit = IsInIAPLimit(saleConfigDict);
				if(m_bIsAnySaleOn && !bInIAPLimit){
					m_bIsAnySaleOn = false;
				}
				ObsatixLogger.Log("m_bIsAnySaleOn = " + m_bIsAnySaleOn+ ":: IsInIAPLimit = " + bInIAPLimit);
			}else {
				ObsatixLogger.LogError("KEY_SALE_ON could not get fetched. Please check");
			}
			
			// Times and the store combo sale are read only while the sale is on, so a sale turned
			// off keeps the window values from the last parse.
			if(m_bIsAnySaleOn)
			{
				if(saleConfigDict.ContainsKey(KEY_SALE_STARTTIME))
				{
					string timeString = (string) saleConfigDict [KEY_SALE_STARTTIME];
					if (!string.IsNullOrEmpty (timeString)) {
						// The parsed time goes straight into the field through the out argument.
						if (!D88Utils.GetTimeFromFormattedString ((string)saleConfigDict [KEY_SALE_STARTTIME], out m_saleStartTime)) {
							ObsatixLogger.LogWarning ("KEY_SALE_STARTTIME format is incorrect. Please check");
						}
					}
					else {
						ObsatixLogger.LogWarning ("KEY_SALE_STARTTIME is NULL OR EMPTY. Please check");
					}
				}else {
					ObsatixLogger.LogError("KEY_SALE_STARTTIME could not get fetched. Please check");
				}
				
				if(saleConfigDict.ContainsKey(KEY_SALE_ENDTIME))
				{
					string timeString = (string) saleConfigDict [KEY_SALE_ENDTIME];
					if (!string.IsNullOrEmpty (timeString)) {
						if (!D88Utils.GetTimeFromFormattedString ((string)saleConfigDict [KEY_SALE_ENDTIME], out m_saleEndTime)) {
							ObsatixLogger.LogWarning ("KEY_SALE_ENDTIME format is incorrect. Please check");
						}
					}
					else {
						ObsatixLogger.LogWarning ("KEY_SALE_ENDTIME is NULL OR EMPTY. Please check");
					}
				}else {
					ObsatixLogger.LogError("KEY_SALE_ENDTIME could not get fetched. Please check");
				}

				if(saleConfigDict.ContainsKey(KEY_SALE_COMBOARRAY)){

					Dictionary<string, object> storecomboDict = new Dictionary<string, object>();
					// The storecombo entry must be a dictionary; it supplies the combo item by
					// IAPItems name, its own time window and its VIP flag.
					storecomboDict = (Dictionary<string, object>)saleConfigDict[KEY_SALE_COMBOARRAY];

					if(storecomboDict.ContainsKey(KEY_SALE_STORECOMBO_TYPE))
					{
						string typeString = (string) storecomboDict [KEY_SALE_STORECOMBO_TYPE];
						if (!string.IsNullOrEmpty (typeString)) {
							// Enum.Parse throws on an item name that IAPItems does not define.
							m_StoreComboSaleId = (IAPItems)Enum.Parse (typeof (IAPItems), typeString);
							ObsatixLogger.Log("m_StoreComboSaleId = "+ m_StoreComboSaleId.ToString());
						}
						else {
							ObsatixLogger.LogWarning ("KEY_SALE_STORECOMBO_TYPE is NULL OR EMPTY. Please check");
						}
					}else {
						ObsatixLogger.LogError("KEY_SALE_STORECOMBO_TYPE could not get fetched. Please check");
					}

					if(storecomboDict.ContainsKey(KEY_SALE_STARTTIME))
					{
						string timeString = (string) storecomboDict [KEY_SALE_STARTTIME];
						if (!string.IsNullOrEmpty (timeString)) {
							if (!D88Utils.GetTimeFromFormattedString ((string)storecomboDict [KEY_SALE_STARTTIME], out m_comboSaleStartTime)) {
								ObsatixLogger.LogWarning ("KEY_SALE_STARTTIME - STORECOMBO format is incorrect. Please check");
							}
						}
						else {
							ObsatixLogger.LogWarning ("KEY_SALE_STARTTIME - STORECOMBO is NULL OR EMPTY. Please check");
						}
					}else {
						ObsatixLogger.LogError("KEY_SALE_STARTTIME - STORECOMBO could not get fetched. Please check");
					}
					
					if(storecomboDict.ContainsKey(KEY_SALE_ENDTIME))
					{
						string timeString = (string) storecomboDict [KEY_SALE_ENDTIME];
						if (!string.IsNullOrEmpty (timeString)) {
							if (!D88Utils.GetTimeFromFormattedString ((string)storecomboDict [KEY_SALE_ENDTIME], out m_comboSaleEndTime)) {
								ObsatixLogger.LogWarning ("KEY_SALE_ENDTIME - STORECOMBO format is incorrect. Please check");
							}
						}
						else {
							ObsatixLogger.LogWarning ("KEY_SALE_ENDTIME - STORECOMBO is NULL OR EMPTY. Please check");
						}
					}else {
						ObsatixLogger.LogError("KEY_SALE_ENDTIME - STORECOMBO could not get fetched. Please check");
					}

					if(storecomboDict.ContainsKey(KEY_SALE_VIPONLY))
					{
						m_bIsSaleVIPOnly = (bool)storecomboDict[KEY_SALE_VIPONLY];
						ObsatixLogger.Log("m_bIsSaleVIPOnly = "+ m_bIsSaleVIPOnly);
					}else {
						ObsatixLogger.LogError("KEY_SALE_VIPONLY could not get fetched. Please check");
					}
				}else{
					ObsatixLogger.LogError("KEY_SALE_STORECOMBO could not get fetched. Please check");
				}
			}
		}
		else {
			ObsatixLogger.LogError("KEY_SALE could not get fetched Please check");
		}

		key = KEY_DATASYNC_MAIN;
		Dictionary<string, object> dataSyncConfigDict = new Dictionary<string, object>();
		if(m_parseConfig.TryGetValue<Dictionary<string, object>>(key,out dataSyncConfigDict))
		{
			if(dataSyncConfigDict.ContainsKey(KEY_DATASYNC_ENABLED))
			{
				// The sync flags and type are cast directly, and the spin count and save interval
				// go through Convert.ToInt32.
				m_bIsDataSyncOn = (bool)dataSyncConfigDict[KEY_DATASYNC_ENABLED];
				ObsatixLogger.Log("m_bIsDataSyncOn = " + m_bIsDataSyncOn);
			}else {
				ObsatixLogger.LogError("KEY_DATASYNC_ENABLED could not get fetched. Please check");
			}

			if(dataSyncConfigDict.ContainsKey(KEY_DATASYNC_USE_OBJECTID))
			{
				m_bUseObjectId = (bool)dataSyncConfigDict[KEY_DATASYNC_USE_OBJECTID];
				ObsatixLogger.Log("m_bUseObjectId = " + m_bUseObjectId);
			}else {
				ObsatixLogger.LogError("KEY_DATASYNC_USE_OBJECTID could not get fetched. Please check");
			}
			
			if(dataSyncConfigDict.ContainsKey(KEY_DATASYNC_TYPE))
			{
				m_dataSyncType = (string)dataSyncConfigDict[KEY_DATASYNC_TYPE];
				ObsatixLogger.Log("m_dataSyncType = " + m_dataSyncType);
			}else {
				ObsatixLogger.LogError("KEY_DATASYNC_TYPE could not get fetched. Please check");
			}
			
			if(dataSyncConfigDict.ContainsKey(KEY_DATASYNC_SPINS))
			{
				m_dataSyncSpins = Convert.ToInt32(dataSyncConfigDict[KEY_DATASYNC_SPINS]);
				ObsatixLogger.Log("m_spins = " + m_dataSyncSpins);
			}else {
				ObsatixLogger.LogError("KEY_DATASYNC_SPINS could not get fetched. Please check");
			}
			
			if(dataSyncConfigDict.ContainsKey(KEY_DATASYNC_SAVEINTERVAL))
			{
				m_dataSyncSaveInterval = Convert.ToInt32(dataSyncConfigDict[KEY_DATASYNC_SAVEINTERVAL]);
				ObsatixLogger.Log("m_saveInterval = "+m_dataSyncSaveInterval);
			}else {
				ObsatixLogger.LogError("KEY_DATASYNC_SAVEINTERVAL could not get fetched. Please check");
			}
			
		}
		else {
			ObsatixLogger.LogError("KEY_DATASYNC_MAIN could not get fetched Please check");
		}

	}
	
	/// <summary>
	/// Builds banners from the sale2 sales list on each call. A banner is kept only if now lies
	/// within its start and end times, it passes IsInIAPLimit, its type parses and, unless saleType
	/// is None, it matches the request. A type, theme or IAP item that does not parse drops just
	/// that banner through continue, and fields with missing keys keep SaleBanner's own defaults.
	/// </summary>
	public List<SaleBanner> GetSaleBannersListFromConfig(SaleType saleType = SaleType.None)
	{
		List<SaleBanner> saleBannerList = new List<SaleBanner> ();
		
		if(m_parseConfig!= null)
		{
			string key =  string.Empty;
			key = KEY_SALE;
			
			Dictionary<string, object> saleConfigDict = new Dictionary<string, object>();
			
			List<object> saleDictList = new List<object>();
			
			if(m_parseConfig.TryGetValue<Dictionary<string, object>>(key,out saleConfigDict))
			{
				if(saleConfigDict.ContainsKey(KEY_SALE_SALEARRAY))
				{
					// With no sales key the empty list above stays in place and no banners are
					// returned.
					saleDictList = (List<object>) saleConfigDict [KEY_SALE_SALEARRAY];
				} else {
					ObsatixLogger.LogError("KEY_SALE_SALEARRAY could not get fetched. Please check");
				}
			}
			
			foreach (object saleDictObject in saleDictList) {
				
				Dictionary<string, object> saleDict = new Dictionary<string, object>();
				
				saleDict = (Dictionary<string, object>)saleDictObject;
				
				SaleBanner saleBanner = new SaleBanner();
				
				if(saleDict.ContainsKey(KEY_SALE_STARTTIME))
				{
					string timeString = (string) saleDict [KEY_SALE_STARTTIME];
					if (!string.IsNullOrEmpty (timeString)) {
						if (!D88Utils.GetTimeFromFormattedString ((string)saleDict [KEY_SALE_STARTTIME], out saleBanner.startTime)) {
							ObsatixLogger.LogWarning ("KEY_SALE_STARTTIME format is incorrect. Please check");
						}
					}
					else {
						ObsatixLogger.LogWarning ("KEY_SALE_STARTTIME is NULL OR EMPTY. Please check");
					}
				}else {
					ObsatixLogger.LogError("KEY_SALE_STARTTIME could not get fetched. Please check");
				}
				
				if(saleDict.ContainsKey(KEY_SALE_ENDTIME))
				{
					string timeString = (string) saleDict [KEY_SALE_ENDTIME];
					if (!string.IsNullOrEmpty (timeString)) {
						if (!D88Utils.GetTimeFromFormattedString ((string)saleDict [KEY_SALE_ENDTIME], out saleBanner.endTime)) {
							ObsatixLogger.LogWarning ("KEY_SALE_ENDTIME format is incorrect. Please check");
						}
					}
					else {
						ObsatixLogger.LogWarning ("KEY_SALE_ENDTIME is NULL OR EMPTY. Please check");
					}
				}else {
					ObsatixLogger.LogError("KEY_SALE_ENDTIME could not get fetched. Please check");
				}
				
				// Times that are missing or do not parse keep the banner's initial values, which
				// then decide this window test.
				if ((saleBanner.startTime <= System.DateTime.Now) && (System.DateTime.Now <= saleBanner.endTime) && IsInIAPLimit(saleDict)) {
					
					try
					{
						if(saleDict.ContainsKey(KEY_SALE_SALETYPE))
						{
							saleBanner.saleType =  (SaleType)Enum.Parse (typeof (SaleType), (string)saleDict [KEY_SALE_SALETYPE]);
						}else {
							ObsatixLogger.LogError("KEY_SALE_SALETYPE could not get fetched. Please check");
						}
					} 
					catch(Exception exception)
					{
						ObsatixLogger.Log(exception.ToString());
						continue;
					}
					
					// SaleType.None acts as a wildcard, e.g. None returns every live banner while
					// VIPDisc returns only VIP discount ones.
					if(saleType == SaleType.None || saleBanner.saleType == saleType)
					{
						try
						{
							if(saleDict.ContainsKey(KEY_SALE_BANNER_THEME))
							{
								string themeString = (string)saleDict [KEY_SALE_BANNER_THEME];
								saleBanner.bannerTheme = (BannerTheme)Enum.Parse (typeof (BannerTheme), themeString);
							}else {
								ObsatixLogger.LogError("KEY_SALE_BANNER_THEME could not get fetched. Please check");
							}
						} 
						catch(Exception exception)
						{
							ObsatixLogger.Log(exception.ToString());
							continue;
						}
						
						if(saleDict.ContainsKey(KEY_SALE_VIPONLY))
						{
							saleBanner.vipOnly = (bool)saleDict [KEY_SALE_VIPONLY];
						}else {
							ObsatixLogger.LogError("KEY_SALE_VIPONLY could not get fetched. Please check");
						}
						
						if(saleDict.ContainsKey(KEY_SALE_DIRECT))
						{
							saleBanner.directStore = (bool)saleDict [KEY_SALE_DIRECT];
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_DIRECT could not get fetched. Please check");
						}

						if(saleDict.ContainsKey(KEY_SALE_STOREINDEX))
						{
							List<object> storeIndexList = (List<object>)saleDict[KEY_SALE_STOREINDEX];
							foreach(object obj in storeIndexList)
							{
								// Each entry is converted to int, so store indices may arrive as
								// long or double.
								saleBanner.storeIndex.Add((Convert.ToInt32(obj)));
							}
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_STOREINDEX could not get fetched. Please check");
						}

						if(saleDict.ContainsKey(KEY_SALE_METADATA))
						{
							saleBanner.metaData = (string)saleDict[KEY_SALE_METADATA];
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_METADATA could not get fetched. Please check");
						}

						if(saleDict.ContainsKey(KEY_SALE_ORIG_QUANTITY))
						{
							saleBanner.origQuantity = Convert.ToInt32(saleDict[KEY_SALE_ORIG_QUANTITY]);
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_ORIG_QUANTITY could not get fetched. Please check");
						}

						if(saleDict.ContainsKey(KEY_SALE_FINAL_QUANTITY))
						{
							saleBanner.finalQuantity = Convert.ToInt32(saleDict[KEY_SALE_FINAL_QUANTITY]);
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_FINAL_QUANTITY could not get fetched. Please check");
						}

						if(saleDict.ContainsKey(KEY_SALE_ORIG_PRICE))
						{
							saleBanner.origPrice = Convert.ToSingle(saleDict[KEY_SALE_ORIG_PRICE]);
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_ORIG_PRICE could not get fetched. Please check");
						}

						if(saleDict.ContainsKey(KEY_SALE_FINAL_PRICE))
						{
							saleBanner.finalPrice = Convert.ToSingle(saleDict[KEY_SALE_FINAL_PRICE]);
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_FINAL_PRICE could not get fetched. Please check");
						}

						if(saleDict.ContainsKey(KEY_SALE_SALE_MX))
						{
							saleBanner.saleMx = Convert.ToSingle(saleDict[KEY_SALE_SALE_MX]);
							// Multipliers below 1 are raised to 1, e.g. 0.5 becomes 1 while 1.5
							// stays.
							saleBanner.saleMx = Mathf.Max(1f, saleBanner.saleMx);
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_SALE_MX could not get fetched. Please check");
						}

						if(saleDict.ContainsKey(KEY_SALE_EXPIRY_TIME))
						{
							// expSecs is read as seconds through its string form, e.g. 5400 gives
							// a 1:30:00 expiry.
							saleBanner.expiryTime = new TimeSpan(0,0, Convert.ToInt32(saleDict[KEY_SALE_EXPIRY_TIME].ToString()));
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_EXPIRY_TIME could not get fetched. Please check");
						}

						if(saleDict.ContainsKey(KEY_SALE_CLICK_ACTION))
						{
							// Enum.Parse throws on an action name that SaleClickAction does not
							// define.
							saleBanner.clickAction = (SaleClickAction)Enum.Parse(typeof (SaleClickAction), (string)saleDict[KEY_SALE_CLICK_ACTION]);
						}else {
							ObsatixLogger.LogError("KEY_SALE_CLICK_ACTION could not get fetched. Please check");
						}

						try
						{
							if(saleDict.ContainsKey(KEY_SALE_IAP_ITEM))
							{
								saleBanner.iapItemId = (IAPItems)Enum.Parse(typeof (IAPItems), (string)saleDict[KEY_SALE_IAP_ITEM]);
							}else {
								ObsatixLogger.LogWarning("KEY_SALE_IAP_ITEM could not get fetched. Please check");
							}

						} 
						catch(Exception exception)
						{
							ObsatixLogger.Log(exception.ToString());
							continue;
						}

						if(saleDict.ContainsKey(KEY_SALE_BANNER_URL))
						{
							saleBanner.bannerUrl = (string)saleDict[KEY_SALE_BANNER_URL];
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_Banner_URL could not get fetched. Please check");
						}

						saleBannerList.Add(saleBanner);
					}
				}
			}
		}
		return saleBannerList;
	}

	/// <summary>
	/// Returns true when the sale has no iapLimit list. Otherwise each entry must hold the player's
	/// IAP purchase amount for its period within min and max inclusive, and the first entry that
	/// fails returns false. A missing min or max counts as 0, so an entry without max fails for any
	/// positive spend, and a missing or unknown type falls back to AllTime.
	/// </summary>
	private bool IsInIAPLimit(Dictionary<string, object> SaleDict)
	{
		bool bRetValue = true;
		List<object> iapLimitList = new List<object>();
		if (SaleDict.ContainsKey (KEY_SALE_BANNER_IAP_LIMIT)) {
			iapLimitList = (List<object>)SaleDict[KEY_SALE_BANNER_IAP_LIMIT];

			foreach(object iapCheckObject in iapLimitList)
			{
				Dictionary<string, object> iapLimitDict = new Dictionary<string, object>();
				
				iapLimitDict = (Dictionary<string, object>)iapCheckObject;
				float minimum = 0;
				float maximum = 0;
				IAPLimitType limitType = IAPLimitType.AllTime; 
			
				if(iapLimitDict.ContainsKey (KEY_SALE_BANNER_IAP_LIMIT_MIN))
				{
					minimum = Convert.ToSingle(iapLimitDict[KEY_SALE_BANNER_IAP_LIMIT_MIN]);
				} else {
					ObsatixLogger.LogWarning ("KEY_SALE_BANNER_IAP_LIMIT_MIN could not get fetched. Please check");
				}

				if(iapLimitDict.ContainsKey (KEY_SALE_BANNER_IAP_LIMIT_MAX))
				{
					maximum = Convert.ToSingle(iapLimitDict[KEY_SALE_BANNER_IAP_LIMIT_MAX]);
				} else {
					ObsatixLogger.LogWarning ("KEY_SALE_BANNER_IAP_LIMIT_MAX could not get fetched. Please check");
				}

				try
				{
					if(iapLimitDict.ContainsKey(KEY_SALE_BANNER_IAP_LIMIT_TYPE))
					{
						limitType =  (IAPLimitType)Enum.Parse (typeof (IAPLimitType), (string)iapLimitDict [KEY_SALE_BANNER_IAP_LIMIT_TYPE]);
					}else {
						ObsatixLogger.LogWarning ("KEY_SALE_BANNER_IAP_LIMIT_TYPE could not get fetched. Please check");
					}
				} 
				catch(Exception exception)
				{
					ObsatixLogger.Log(exception.ToString());
				}

				StatsRecord iapStats = new StatsRecord ();
				switch (limitType) 
				{
					case IAPLimitType.AllTime:
						iapStats = GameStatsManager.Instance.GetOverallStats ();
						break;
					case IAPLimitType.Today:
						iapStats = GameStatsManager.Instance.GetDayStats ();
						break;
					case IAPLimitType.Yesterday:
						iapStats = GameStatsManager.Instance.GetYesterdayStats ();
						break;
					case IAPLimitType.ThisWeek:
						iapStats = GameStatsManager.Instance.GetCurWeekStats ();
						break;
					case IAPLimitType.LastWeek:
						iapStats = GameStatsManager.Instance.GetLastWeekStats ();
						break;
					case IAPLimitType.ThisMonth:
						iapStats = GameStatsManager.Instance.GetCurMonthStats ();
						break;
					case IAPLimitType.LastMonth:
						iapStats = GameStatsManager.Instance.GetLastMonthStats ();
						break;
				}
				// A null stats record counts as zero spend.
				float stat = (iapStats != null)? iapStats._iAPPurchasesAmt:0;

				// Example: min 0 and max 100 with 120 spent this week fails; exactly 100 passes
				// because both bounds are inclusive.
				if(stat < minimum || stat > maximum){
					bRetValue = false;
					break;
				}
			}
		} else {
			ObsatixLogger.LogWarning ("KEY_SALE_BANNER_IAP_LIMIT could not get fetched. Please check");
		}
		return bRetValue;
	}

	/// <summary>
	/// Returns null when there is no config, no sale2 section or no entry for the requested combo,
	/// and a SaleBanner with its defaults when the entry has no sale key. isInIAPLimit and isSaleOn
	/// are filled separately and the time window is not checked here, so the caller has to combine
	/// them.
	/// </summary>
	public SaleBanner GetStoreComboFromConfig(ValueComboType comboType)
	{
		SaleBanner storeCombo = null;

		if(m_parseConfig!= null)
		{
			string key =  string.Empty;
			key = KEY_SALE;

			string typeKey =  string.Empty;

			// A combo type not listed here leaves typeKey empty, so the lookup below finds the
			// entry only if config has an empty key.
			switch(comboType)
			{
			case ValueComboType.NormalCombo:
				typeKey = 	KEY_NORMAL_COMBO;
				break;
			case ValueComboType.SuperCombo:
				typeKey = 	KEY_SUPER_COMBO;
				break;
			case ValueComboType.MegaCombo:
				typeKey = 	KEY_MEGA_COMBO;
				break;
			case ValueComboType.VIPCombo:
				typeKey = 	KEY_VIP_COMBO;
				break;
			}

			Dictionary<string, object> saleConfigDict = new Dictionary<string, object>();

			if(m_parseConfig.TryGetValue<Dictionary<string, object>>(key,out saleConfigDict))
			{
				if(saleConfigDict.ContainsKey(typeKey))
				{

					storeCombo = new SaleBanner();

					Dictionary<string, object> storecomboDict = new Dictionary<string, object>();
			
					storecomboDict = (Dictionary<string, object>)saleConfigDict[typeKey];
			
					if(storecomboDict.ContainsKey(KEY_COMBO_SALE_ON))
					{
						storeCombo.isInIAPLimit = IsInIAPLimit(storecomboDict);
						storeCombo.isSaleOn = (bool)storecomboDict [KEY_COMBO_SALE_ON];

						if(storecomboDict.ContainsKey(KEY_SALE_STARTTIME))
						{
							string timeString = (string) storecomboDict [KEY_SALE_STARTTIME];
							if (!string.IsNullOrEmpty (timeString)) {
								if (!D88Utils.GetTimeFromFormattedString ((string)storecomboDict [KEY_SALE_STARTTIME], out storeCombo.startTime)) {
									ObsatixLogger.LogWarning ("KEY_SALE_STARTTIME format is incorrect. Please check");
								}
							}
							else {
								ObsatixLogger.LogWarning ("KEY_SALE_STARTTIME is NULL OR EMPTY. Please check");
							}
						}else {
							ObsatixLogger.LogError("KEY_SALE_STARTTIME could not get fetched. Please check");
						}
						
						if(storecomboDict.ContainsKey(KEY_SALE_ENDTIME))
						{
							string timeString = (string) storecomboDict [KEY_SALE_ENDTIME];
							if (!string.IsNullOrEmpty (timeString)) {
								if (!D88Utils.GetTimeFromFormattedString ((string)storecomboDict [KEY_SALE_ENDTIME], out storeCombo.endTime)) {
									ObsatixLogger.LogWarning ("KEY_SALE_ENDTIME format is incorrect. Please check");
								}
							}
							else {
								ObsatixLogger.LogWarning ("KEY_SALE_ENDTIME is NULL OR EMPTY. Please check");
							}
						}else {
							ObsatixLogger.LogError("KEY_SALE_ENDTIME could not get fetched. Please check");
						}
				
						if(storecomboDict.ContainsKey(KEY_SALE_VIPONLY))
						{
							storeCombo.vipOnly = (bool)storecomboDict[KEY_SALE_VIPONLY];
						}else {
							ObsatixLogger.LogError("KEY_SALE_VIPONLY could not get fetched. Please check");
						}
						
						if(storecomboDict.ContainsKey(KEY_SALE_DIRECT))
						{
							storeCombo.directStore = (bool)storecomboDict [KEY_SALE_DIRECT];
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_DIRECT could not get fetched. Please check");
						}
				
						if(storecomboDict.ContainsKey(KEY_SALE_ORIG_PRICE))
						{
							storeCombo.origPrice = Convert.ToSingle(storecomboDict[KEY_SALE_ORIG_PRICE]);
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_ORIG_PRICE could not get fetched. Please check");
						}
				
						if(storecomboDict.ContainsKey(KEY_SALE_FINAL_PRICE))
						{
							storeCombo.finalPrice = Convert.ToSingle(storecomboDict[KEY_SALE_FINAL_PRICE]);
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_FINAL_PRICE could not get fetched. Please check");
						}

						if(storecomboDict.ContainsKey(KEY_SALE_IAP_ITEM))
						{
							// Enum.Parse throws on an unknown item name, and nothing in this
							// method catches it.
							storeCombo.iapItemId = (IAPItems)Enum.Parse(typeof (IAPItems), (string)storecomboDict[KEY_SALE_IAP_ITEM]);
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_IAP_ITEM could not get fetched. Please check");
						}
				
						
						if(storecomboDict.ContainsKey(KEY_SALE_COIN_QUANTITY))
						{
							storeCombo.coinQuantity = Convert.ToInt32(storecomboDict[KEY_SALE_COIN_QUANTITY]);
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_COIN_QUANTITY could not get fetched. Please check");
						}
						
						if(storecomboDict.ContainsKey(KEY_SALE_CANDY_QUANTITY))
						{
							storeCombo.candyQuantity =  Convert.ToInt32(storecomboDict[KEY_SALE_CANDY_QUANTITY]);
						}else {
							ObsatixLogger.LogWarning("KEY_SALE_CANDY_QUANTITY could not get fetched. Please check");
						}
					}
				}
				else{
					ObsatixLogger.LogError("KEY_SALE_SALEARRAY could not get fetched. Please check");
				}
			}
		}
		
		return storeCombo;
	}

	public string PrivacyURL
	{
		get {
			return m_privacyURL;
		}
	}

	/// <summary>
	/// True when forceBelowVersion is above the installed version, e.g. a force-below of "1.2.0"
	/// with "1.1.9" installed returns true, while an equal version returns false.
	/// </summary>
	public bool IsForceUpgrade()
	{		
		if(CompareVersions(m_forcebelowVer,D88Utils.GetCurrentGameVersion()) > 0)
			return true;
				
		return false;
	}

	/// <summary>
	/// Same comparison against latestVersion; this feeds m_showNewVerPrompt.
	/// </summary>
	public bool IsNewVersionAvailable()
	{		
		if(CompareVersions(m_currVersion,D88Utils.GetCurrentGameVersion()) > 0)
			return true;
		
		return false;
	}

	/// <summary>
	/// Compares the dot-separated parts as integers from the left, as GameSaveManager does for the
	/// stored version, so "1.10.0" is above "1.9.5" and "2.0" is above "1.5.8".
	/// </summary>
	private int CompareVersions(string Ver1, string Ver2)
	{
		return GameSaveManager.CompareVersions(Ver1, Ver2);
	}

	/// <summary>
	/// Read from versionInfo on each call; empty when the config, the section or the key is
	/// missing.
	/// </summary>
	public string GetWhatsNewData()
	{
		string whatsNew = string.Empty;
		if (null != m_parseConfig) 
		{
			string key = string.Empty;
			key = KEY_VERSION_CONFIG;
			Dictionary<string, object> versioninfoDict = new Dictionary<string, object>();
			if(m_parseConfig.TryGetValue<Dictionary<string, object>>(key,out versioninfoDict))
			{
				if(versioninfoDict.ContainsKey(KEY_VERSION_CONFIG_WHATSNEW))
				{
					whatsNew = (string)versioninfoDict[KEY_VERSION_CONFIG_WHATSNEW];
				}else {
					ObsatixLogger.LogError("KEY_VERSION_CONFIG_WHATSNEW could not get fetched Please check");
				}
			}
			else {
				ObsatixLogger.LogError("KEY_VERSION_CONFIG could not get fetched Please check :: ");
			}
		}
		return whatsNew;
	}

	/// <summary>
	/// Counts a resume as a new session when no background time was stored, or when the stored time
	/// is more than m_sessionThreshold seconds ago; with the 900-second default, 20 minutes away
	/// (1200 seconds) is a new session and 10 minutes is not.
	/// </summary>
	public bool IsNewSessionStarted()
	{
		bool bRetVal = false;
		if (PlayerPrefs.HasKey(APP_BCKGRND_TIME)) 
		{
			TimeSpan diff = D88Utils.GetTimeDiffForStoredTimerString(PlayerPrefs.GetString(APP_BCKGRND_TIME));
			ObsatixLogger.Log("ConfigManager.IsNewSessionStarted: TimeDiff:[" + diff + "] SessionThreshold:" + m_sessionThreshold);
			if (diff.TotalSeconds > m_sessionThreshold) 
			{
				bRetVal = true;
			}
		}
		else 
		{
			bRetVal = true;
		}
		return bRetVal;
	}

	public bool IsShowNewVerPrompt
	{
		set {
			m_showNewVerPrompt = value;
		}
		get {
			return m_showNewVerPrompt;
		}
	}

	/// <summary>
	/// Builds the filtered banner list on each call and reports whether any VIP discount banner
	/// passed its time and IAP checks.
	/// </summary>
	public bool IsVIPSaleOn()
	{
		bool bRetVal = false;
		List<SaleBanner> saleBannersList = GetSaleBannersListFromConfig(SaleType.VIPDisc);
		foreach(SaleBanner banner in saleBannersList)
		{
			if(banner.saleType == SaleType.VIPDisc)
			{
				bRetVal = true;
				break;
			}
		}
		return bRetVal;
	}

	/// <summary>
	/// Returns the first such banner, or null when none is live.
	/// </summary>
	public SaleBanner GetVIPSaleInfoBanner()
	{
		SaleBanner vipBanner = null;
		List<SaleBanner> saleBannersList = GetSaleBannersListFromConfig(SaleType.VIPDisc);
		foreach(SaleBanner banner in saleBannersList)
		{
			if(banner.saleType == SaleType.VIPDisc)
			{
				vipBanner = banner;
				break;
			}
		}
		return vipBanner;
	}

	public bool IsChristmasPeriod()
	{
		// Both bounds are inclusive.
		if (System.DateTime.Now <= m_christamsEndTime && System.DateTime.Now >= m_christamsStartTime) {
			return true;
		}
		return false;
	}

	public bool IsChristmasPeriodShort()
	{
		// The short window runs from four days before the end bound up to and including it, inside
		// the full period window.
		DateTime xmasVIPPriceend = m_christamsEndTime - new TimeSpan(4,0,0,0);
		if (System.DateTime.Now >= xmasVIPPriceend && System.DateTime.Now <= m_christamsEndTime) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Stores the time on pause. On a resume after a gap longer than the session threshold, it
	/// parses Parse's cached CurrentConfig and clears the flag if a download succeeded since the
	/// last such refresh; otherwise FetchConfig decides whether to download.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			PlayerPrefs.SetString(APP_BCKGRND_TIME, DateTime.Now.ToString());
		}
		else
		{
			if (IsNewSessionStarted()) 
			{
				ObsatixLogger.Log ("ConfigManager::OnApplicationPause(false) - New session Started " + Time.time);
				if(IsParseConfigAvailable)
				{
					m_parseConfig = Parse.ParseConfig.CurrentConfig;
					ParseDictionary();
					// Cleared so the next new session goes through FetchConfig and its TTL check
					// rather than re-reading the same cache.
					IsParseConfigAvailable = false;
				}
				else
				{
					FetchConfig();
				}
				if(null != SessionMManager.Instance)
				{
					// Logged only when that manager exists.
					SessionMManager.Instance.LogAction("visit");
				}
				m_showNewVerPrompt = IsNewVersionAvailable();
			}
		}
	}

	void OnApplicationQuit()
	{
		// Stores the quit time under the background key, so the stored value matches when the app
		// closed.
		PlayerPrefs.SetString(APP_BCKGRND_TIME, DateTime.Now.ToString());
	}
}
