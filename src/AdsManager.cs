/*
 * A single persistent MonoBehaviour decides when interstitial, launch and banner ads and AdColony
 * reward videos may be requested or shown, and sends each call to the network chosen by
 * m_adProvider (Fyber, AdMob or Adecco). Every public request or show first passes a chain of
 * gates: the remove-ads purchase, switches from the config dictionary, a skip-days period after
 * first launch, per-launch session counters, a per-session frequency cap and a growing minimum gap
 * between interstitials. Counters, intervals and the last-ad timestamp are kept in PlayerPrefs, so
 * they carry over between app launches. Load results come back through Fyber plugin events, AdMob
 * ad events and bool flags, and with m_bFyberFallback on, a missing Fyber or Adecco ad falls back
 * to a preloaded AdMob interstitial. Start calls Init at once and runs StartSession 1.5 seconds
 * later; UpdateAdConfigParamsFromDictionary must have run before ads can appear, because the
 * interstitial, launch and banner switches default to off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour {
	
	/// <summary>
	/// Set by the first Awake; any later AdsManager destroys its own GameObject, so Instance always
	/// refers to the first one.
	/// </summary>
	private static AdsManager _instance = null;
	/// <summary>
	/// Cached from GameSaveManager in Init and set by OnRemoveAdsPurchased; every request and show
	/// path checks it first and returns early when true.
	/// </summary>
	private bool m_IsRemoveAdsPurchased = false;

	/// <summary>
	/// The launch ad is created anew by each RequestLaunchAdAdMob and destroyed by
	/// HandleLaunchAdClosed, so after a close the field points at a destroyed ad until the next
	/// request.
	/// </summary>
	InterstitialAd m_launchAdAdMob;
	BannerView m_bannerAdAdMob;
	/// <summary>
	/// Replaced by a new InterstitialAd on each RequestInterstitialAdAdMob; the Fyber and Adecco
	/// fallback paths also show this object when it is loaded.
	/// </summary>
	InterstitialAd m_interstitialAdAdMob;

	/// <summary>
	/// Stays null until the config supplies adTestDeviceIds; both AdMob request builders loop over
	/// it when m_testMode is on, so test mode needs that key too.
	/// </summary>
	private List<string> m_testDevices = null;

	private bool m_testMode = false;
	private bool m_showBannerAds = false;
	/// <summary>
	/// Seconds since the last stored ad time beyond which IsNewSessionStarted reports a new
	/// session; set from adSessionThreshold.
	/// </summary>
	private int m_adsSessionThreshold = 900;		//in sec
	
	/// <summary>
	/// When true, Fyber and Adecco show paths that find no ad try the AdMob interstitial, their
	/// failure handlers request one, and HandleInterstitialAdClosed stops re-requesting AdMob for
	/// those providers.
	/// </summary>
	private bool m_bFyberFallback;
	
	private bool m_showAdOnLaunch = false;
	private bool m_showInterstitial = false;
	/// <summary>
	/// Set when a launch ad was wanted but not loaded and cleared once one is shown; read by
	/// callers through IsLaunchPending so they can retry.
	/// </summary>
	private bool m_launchLoadPending = false;
	
	/// <summary>
	/// Days after first launch during which no ad of any kind is requested or shown; the check is
	/// inclusive, so with 2 a player 2.0 days in still sees none.
	/// </summary>
	private int m_skipDays = 2;
	
	/// <summary>
	/// Launch ads (and banners) stay off until the launch session counter passes this value; after
	/// that, the launch ad appears every (m_launchSkipStep + 1)th session.
	/// </summary>
	private int m_launchInitialSkipCounter = 3;
	private int m_launchSkipStep = 1;
	private AdProvider m_adProvider = AdProvider.Fyber;

	/// <summary>
	/// Interval values are seconds. The first interstitial of a session needs 90 s since the last
	/// ad; after that the required gap grows by the delta on each show, 90 to 120, 150, 180, 210,
	/// 240, and then stays at the max.
	/// </summary>
	private int m_interstitialInitialInterval = 90;			// first interstitial interval
	private int m_interstitialAdInterval = 90;				// min interstitial interval
	private int m_interstitialMaxInterval = 240;			// max interstitial interval
	private int m_interstitialDeltaInterval = 30;			// incremental interval
	/// <summary>
	/// ShowInterstitialAd uses the Max cap when IsIntMaxCap is true and the Low cap otherwise; once
	/// CurrentSessionIntAdCount equals the cap, no further interstitial is shown this session.
	/// </summary>
	private int m_interstitialFrequencyCapLow = 2;			// max ad in one sessions
	private int m_interstitialFrequencyCapMax = 2;			// max ad in one sessions
	private int m_interstitialInitialSkipCounter = 3;		// initial skip counter per session
	private int m_interstitialSkipStep = 1;					// skip counter per session
	/// <summary>
	/// Null means no placement is excluded; filled from intExcludedPlacementIds.
	/// </summary>
	private List<IntAdsPlacement> m_adsExcludedPlacements = null;
	
	/// <summary>
	/// Per-network load state. A request is skipped while one is in progress or an ad is already
	/// loaded, and showing an ad clears the loaded flag so the next request can go out.
	/// </summary>
	private bool m_isInterstitialAdLoadedFyber = false;
	private bool m_isFyberRequestInProgress = false;
	private bool m_isInterstitialAdLoadedAdecco = false;
	private bool m_isAdeccoRequestInProgress = false;
	
	
	/// <summary>
	/// PlayerPrefs key for the launch session counter. PlayerPrefs.GetInt returns 0 for a missing
	/// key, so on a fresh install every counter below starts at 0.
	/// </summary>
	private string CURRENT_LAUNCH_SKIP_COUNTER = "Ads_CurrLaunchSkipCounter";
	/// <summary>
	/// Incremented once in each StartSession and not reset anywhere in this class, so it counts
	/// sessions across all launches.
	/// </summary>
	private int CurrSessionCounterLaunchAds
	{
		get{ return PlayerPrefs.GetInt( CURRENT_LAUNCH_SKIP_COUNTER ) ;}
		set{ PlayerPrefs.SetInt( CURRENT_LAUNCH_SKIP_COUNTER, value ) ;}
	}
	/// <summary>
	/// Interstitial counterpart of the launch session counter, incremented once per StartSession
	/// and compared against m_interstitialInitialSkipCounter and m_interstitialSkipStep.
	/// </summary>
	private int CurrSessionCounterIntAds
	{
		get{ return PlayerPrefs.GetInt( CURRENT_INT_SKIP_COUNTER ) ;}
		set{ PlayerPrefs.SetInt( CURRENT_INT_SKIP_COUNTER, value ) ;}
	}

	/// <summary>
	/// Number of interstitials shown this session. StartSession resets it to 0, and each successful
	/// show path increments it.
	/// </summary>
	private int CurrentSessionIntAdCount
	{
		get{ return PlayerPrefs.GetInt( CURRENT_INT_ADD_COUNT ) ;}
		set{ PlayerPrefs.SetInt( CURRENT_INT_ADD_COUNT, value ) ;}
	}

	/// <summary>
	/// Holds DateTime.Now.ToString() in the device's culture; GetLastAdShownTimeDiff parses it back
	/// with the same local culture.
	/// </summary>
	private readonly string LAST_AD_SHOWN = "Ads_LastAdTime";
	private readonly string SESSION_TIME = "Ads_SessionTime";
	private readonly string CURRENT_INT_AD_INTERVAL = "Ads_CurrIntInterval";
	private readonly string CURRENT_INT_SKIP_COUNTER = "Ads_CurrIntSkipCounter";
	private readonly string CURRENT_INT_ADD_COUNT = "Ads_CurrIntAddCounter";
	private readonly string CURRENT_INT_ADD_CAP = "Ads_CurrIntAddCap";

	/// <summary>
	/// Time.time at StartSession; SessionTime is written as seconds elapsed since this value.
	/// </summary>
	private float m_sessionStartTime = 0.0f;
	
	private bool m_sessionStarted = false;
	
	
	/// <summary>
	/// Assign OnRewardResult before any reward video can finish: OnAdColonyV4VCResult invokes it
	/// directly, and an unassigned delegate throws there.
	/// </summary>
	public delegate void OnRewardVideoResult( bool success, string rewardName, int rewardAmount );
	public OnRewardVideoResult OnRewardResult;


	/// <summary>
	/// Singleton guard. A duplicate created by a scene reload destroys itself before it can hook
	/// any events.
	/// </summary>
	void Awake()
	{
		if ( _instance != null )
		{
			Destroy(this.gameObject);
			return;
		}
		
		_instance = this;
		// Keeps the manager alive across scene loads, so session state and ad objects survive
		// level changes.
		DontDestroyOnLoad( this );
	}
	
	
	/// <summary>
	/// Fyber events are hooked only when FyberManager exists; OnDisable removes the same handlers
	/// so re-enabling does not subscribe them twice.
	/// </summary>
	void OnEnable ()
	{
		// Hook event handlers
		if(FyberManager.Instance != null)
		{
			FyberPluginMonoBehaviour.PluginInstance.OnInterstitialRequestResponseReceived += HandleInterstitialRequestResponseRecdFyber;
			FyberPluginMonoBehaviour.PluginInstance.OnInterstitialRequestErrorReceived += HandleInterstitialRequestErrorRecdFyber;
			FyberPluginMonoBehaviour.PluginInstance.OnInterstitialStatusCloseReceived += HandleInterstitialStatusCloseRecdFyber;
			FyberPluginMonoBehaviour.PluginInstance.OnInterstitialStatusErrorReceived += HandleInterstitialStatusErrorRecdFyber;
		}
	}
	
	void OnDisable ()
	{
		// Unhook event handlers
		if(FyberManager.Instance != null)
		{
			FyberPluginMonoBehaviour.PluginInstance.OnInterstitialRequestResponseReceived -= HandleInterstitialRequestResponseRecdFyber;
			FyberPluginMonoBehaviour.PluginInstance.OnInterstitialRequestErrorReceived -= HandleInterstitialRequestErrorRecdFyber;
			FyberPluginMonoBehaviour.PluginInstance.OnInterstitialStatusCloseReceived -= HandleInterstitialStatusCloseRecdFyber;
			FyberPluginMonoBehaviour.PluginInstance.OnInterstitialStatusErrorReceived -= HandleInterstitialStatusErrorRecdFyber;
		}
	}
	
	
	
	// ----------- PUBLIC METHODS -----------
	public static AdsManager Instance
	{
		get
		{
			return _instance;
		}
	}
	
	
	void Start()
	{
		
		// Application.loadedLevelName is the older Unity scene API; it is used here only for the
		// log.
		ObsatixLogger.Log( "AdsManager :: Start() :: Scene = " + Application.loadedLevelName );
		m_sessionStarted = true;
		if ( m_sessionStarted )
		{
			// StartSession is invoked by its name string, so renaming that method silently stops
			// sessions from starting. Init below runs first, 1.5 s before the session counters
			// move.
			Invoke ( "StartSession", 1.5f );
		}
		
		Init();
	}
	
	/// <summary>
	/// Starts a new ad session. It resets SessionTime to 0 so the first ShowInterstitialAd takes
	/// the initial-interval branch, advances both persistent session counters, and zeroes the
	/// per-session ad count.
	/// </summary>
	public void StartSession()
	{
		m_sessionStartTime = Time.time;
		
		SessionTime = 0;
		CurrSessionCounterLaunchAds++;
		
		CurrentSessionIntAdCount = 0;
		CurrSessionCounterIntAds++;
		
		if (m_interstitialSkipStep == 0 && m_interstitialSkipStep > 0 && (CurrSessionCounterIntAds - (m_interstitialInitialSkipCounter))% (m_interstitialSkipStep + 1) == 0)
		{
			IsIntMaxCap = !IsIntMaxCap;
			
			ObsatixLogger.Log("Max CAP :: " + IsIntMaxCap);
		}
		
		// Stamping the last-ad time at session start means the first interstitial must wait the
		// full initial interval from now, not from an ad in an earlier launch.
		PlayerPrefs.SetString(LAST_AD_SHOWN, DateTime.Now.ToString());
	}
	
	/// <summary>
	/// Call only once. Each call adds the AdColony handlers again with +=, so a second call would
	/// run every callback twice.
	/// </summary>
	public void Init()
	{
		m_IsRemoveAdsPurchased = GameSaveManager.Instance.RemoveAdsPurchased;
		
		AdColony.OnVideoFinished += OnAdColonyVideoFinished;
		AdColony.OnV4VCResult += OnAdColonyV4VCResult;
		AdColony.OnVideoStarted += OnAdColonyVideoStarted;
		
		AdColony.Configure ( D88Utils.GetCurrentGameVersion(), "YOUR_ADCOLONY_APP_ID", AdsConfigs.AdColonyZonalIDs);
	}
	
	/// <summary>
	/// AdColony start and finish callbacks pause and resume music around a video.
	/// </summary>
	public void OnAdColonyVideoFinished( bool ad_shown )
	{
		ResumeMusic();
	}
	
	public void OnAdColonyVideoStarted()
	{
		PauseMusic();
	}
	
	void PauseMusic()
	{
		if ( AudioManager.Instance != null )
		{
		}
	}
	
	void ResumeMusic()
	{
		if ( AudioManager.Instance != null )
		{
		}
	}

	/// <summary>
	/// Saves the purchase through GameSaveManager so later Init calls pick it up, and hides any
	/// banner that is already up. From then on, every request and show method returns before
	/// contacting a network.
	/// </summary>
	public void OnRemoveAdsPurchased()
	{
		m_IsRemoveAdsPurchased = true;
		GameSaveManager.Instance.RemoveAdsPurchased = true;
		
		HideBannerAd();
		
		ObsatixLogger.Log("AdsManager :: OnRemoveAdsPurchased()");
	}


	
	
	// Callback Methods 
	public void OnAdColonyV4VCResult( bool success, string name, int amount )
	{
		ObsatixLogger.Log("AdsManager :: OnV4VCResult :: success :: " + success + " name :: " + name + " amount :: " + amount );
		// Forwards the AdColony result (success flag, reward name and amount) unchanged to
		// OnRewardResult.
		OnRewardResult ( success, name, amount );
	}
	
	/// <summary>
	/// Each Is...Available and Show... pair targets one AdColony zone. Check availability before
	/// showing; the outcome arrives later through OnAdColonyV4VCResult, not through the bool
	/// returned here.
	/// </summary>
	public bool IsASRewardVideoAvailable()
	{
		return AdColony.IsV4VCAvailable("YOUR_ADCOLONY_AS_ZONE_ID");
	}
	
	public bool ShowASRewardVideo()
	{
		return AdColony.ShowV4VC( false, "YOUR_ADCOLONY_AS_ZONE_ID");
	}
	
	
	public bool IsFSRewardVideoAvailable()
	{
		return AdColony.IsV4VCAvailable("YOUR_ADCOLONY_FS_ZONE_ID");
	}
	
	public bool ShowFSRewardVideo()
	{
		return AdColony.ShowV4VC( false, "YOUR_ADCOLONY_FS_ZONE_ID");
	}
	
	public bool IsCandyRewardVideoAvailable()
	{
		return AdColony.IsV4VCAvailable("YOUR_ADCOLONY_CANDY_ZONE_ID");
	}
	
	public bool ShowCandyRewardVideo()
	{
		return AdColony.ShowV4VC( false, "YOUR_ADCOLONY_CANDY_ZONE_ID");
	}
	
	
	
	/// <summary>
	/// Seconds from session start to the last time ShowInterstitialAd passed its timing gate; 0
	/// right after StartSession.
	/// </summary>
	private int SessionTime
	{
		get{ return PlayerPrefs.GetInt( SESSION_TIME ) ;}
		set{ PlayerPrefs.SetInt( SESSION_TIME, value ) ;}
	}
	
	/// <summary>
	/// Minimum gap in seconds between interstitials, grown by ShowInterstitialAd; it persists
	/// across launches.
	/// </summary>
	private int CurrentIntAdInterval
	{
		get{ return PlayerPrefs.GetInt( CURRENT_INT_AD_INTERVAL ) ;}
		set{ PlayerPrefs.SetInt( CURRENT_INT_AD_INTERVAL, value ) ;}
	}

	/// <summary>
	/// Stored inverted: 0 means true and 1 means false. A missing key reads as 0, so a fresh
	/// install uses the Max frequency cap.
	/// </summary>
	private bool IsIntMaxCap
	{
		get{ if(PlayerPrefs.GetInt( CURRENT_INT_ADD_CAP ) == 0){return true;}else{return false; }}
		set{ int val = 1; if(value){val=0;} PlayerPrefs.SetInt( CURRENT_INT_ADD_CAP, val ) ;}
	}

	#region Parse Config Data

	// Check if config is updated
	private bool CheckConfigUpdated()
	{
		bool retVal = false;

		return retVal;
	}

	private void UpdateFromConfig( string configData )
	{
	}

	public void LoadConfigFromSavedData()
	{
		string configData = string.Empty;
		UpdateFromConfig( configData );
	}

	private void SaveConfigInfo()
	{
	}
	
	public void ParseConfig( string configData )
	{
		if ( CheckConfigUpdated() )
		{
			UpdateFromConfig( configData );
			
			SaveConfigInfo();
		}
		else
		{
			LoadConfigFromSavedData();
		}
	}
	
	#endregion
	
	#region Ads Helper functions

	/// <summary>
	/// Compares days since first launch with m_skipDays inclusively. With m_skipDays 2, 1.5 days
	/// returns true (block ads) and 2.5 days returns false.
	/// </summary>
	private bool IsInsideSkipDaysPeriod()
	{
		return GameStatsManager.Instance.GetTimeSinceFirstLaunch().TotalDays <= m_skipDays;
	}

	#endregion


	#region Interstitial Ad public methods
	/// <summary>
	/// Gates run in order: purchase, the adInterstitialOn switch, then skip days; only then is the
	/// provider-specific preload started. It returns false if any gate blocks or the provider is
	/// none of the three. Fyber and Adecco still return true when their request was skipped because
	/// one is already pending or loaded.
	/// </summary>
	public bool RequestInterstitialAd()
	{
		ObsatixLogger.Log ("AdsManager RequestInterstitialAd called" + Time.time);

		if(m_IsRemoveAdsPurchased)
		{
			ObsatixLogger.Log ("AdsManager RequestInterstitialAd CANNOT REQUEST AS REMOVE ADS is PURCHASED" + Time.time);
			return false;
		}
		if ( !m_showInterstitial )
		{

			ObsatixLogger.Log ("AdsManager RequestInterstitialAd CANNOT REQUEST AS IT IS OFF" + Time.time);
			return false;
		}
		if ( IsInsideSkipDaysPeriod() )
		{
			{
				ObsatixLogger.Log ("AdsManager::RequestInterstitialAd() CANNOT REQUEST AS IT IS IN INITIAL SKIP DAYS :: Days remaining :" + (m_skipDays - GameStatsManager.Instance.GetTimeSinceFirstLaunch().TotalDays).ToString());
			}
			return false;
		}
		
		bool retVal = false;
		if(m_adProvider == AdProvider.Fyber)
		{
			retVal = RequestInterstitialAdFyber();
		}
		else if(m_adProvider == AdProvider.AdMob)
		{
			retVal = RequestInterstitialAdAdMob();
		}
		else if(m_adProvider == AdProvider.Adecco)
		{
			retVal = RequestInterstitialAdAdecco();
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Shows an interstitial only after every gate passes in order: purchase, switch, skip days,
	/// session counters, frequency cap, excluded placement, then time since the last ad. It returns
	/// true only if the chosen provider reports a shown ad.
	/// </summary>
	public bool ShowInterstitialAd(IntAdsPlacement adPlacement)
	{
		ObsatixLogger.Log ("AdsManager ShowInterstitialAd called" + Time.time + " :: AD Placement :: " + adPlacement.ToString());

		if(m_IsRemoveAdsPurchased)
		{
			ObsatixLogger.Log ("AdsManager::ShowInterstitialAd CANNOT SHOW AS REMOVE ADS is PURCHASED" + Time.time);
			return false;
		}
		if ( !m_showInterstitial )
		{
			ObsatixLogger.Log ("AdsManager::ShowInterstitialAd CANNOT SHOW AS m_showInterstitial is OFF" + Time.time);
			return false;
		}
		if ( IsInsideSkipDaysPeriod() )
		{
			{
				ObsatixLogger.Log ("AdsManager::ShowInterstitialAd() CANNOT SHOW AS IT IS IN INITIAL SKIP DAYS :: Days remaining :" + (m_skipDays - GameStatsManager.Instance.GetTimeSinceFirstLaunch().TotalDays).ToString());
			}
			return false;
		}

		// With an initial skip counter of 3, sessions 1 to 3 show no interstitials.
		if ( CurrSessionCounterIntAds <= m_interstitialInitialSkipCounter )
		{
			ObsatixLogger.Log ("AdsManager ShowInterstitialAd CANNOT SHOW AS IT IS IN INIT SKIP STEP : session remaining :  " + ( m_interstitialInitialSkipCounter - CurrSessionCounterIntAds ).ToString() );
			return false;
		}

		// Skip-step check. With initial 3 and step 1: session 4 gives (4-4)%2 = 0 and shows;
		// session 5 gives 1 and skips; session 6 shows again. A step of 0 disables this check.
		if ( m_interstitialSkipStep > 0 && (CurrSessionCounterIntAds - (m_interstitialInitialSkipCounter + 1)) % ( m_interstitialSkipStep + 1 ) != 0 )
		{
			ObsatixLogger.Log ("AdsManager ShowInterstitialAd CANNOT SHOW AS IT IS IN SKIP STEP" + Time.time);
			return false;
		}
		
		ObsatixLogger.Log ("AdsManager ShowInterstitialAd called 1");
		int cap = (IsIntMaxCap) ? m_interstitialFrequencyCapMax : m_interstitialFrequencyCapLow;
		
		// Equality test against the cap that IsIntMaxCap selects. With cap 2, the third call in a
		// session is refused here.
		if ( CurrentSessionIntAdCount == cap )
		{
			return false;
		}
		
		if ( m_adsExcludedPlacements != null && m_adsExcludedPlacements.Contains( adPlacement ) )
		{
			ObsatixLogger.Log ("AdsManager ShowInterstitialAd CANNOT SHOW AS THE PLACEMENT IS IN EXCLUDED PLACEMENT : " + adPlacement.ToString());
			return false;
		}
		
		ObsatixLogger.Log ("AdsManager ShowInterstitialAd called 1");
		TimeSpan timeDiff = GetLastAdShownTimeDiff();
		ObsatixLogger.Log ("AdsManager ShowInterstitialAd called 2");
		
		
		// Seconds since LAST_AD_SHOWN, which StartSession and each shown ad update.
		int timeDiffSec = (int) timeDiff.TotalSeconds;
		
		// First interstitial of the session: SessionTime is still below the initial interval, as
		// it is 0 after StartSession. Once 90 s (by default) have passed, the gap resets to the
		// base interval and SessionTime is recorded. These writes happen before the provider is
		// asked, so they stay even if no ad is actually shown.
		if ( SessionTime < m_interstitialInitialInterval )
		{
			ObsatixLogger.Log ("AdsManager ShowInterstitialAd called 3");
			if ( timeDiffSec >= m_interstitialInitialInterval )
			{
				CurrentIntAdInterval = m_interstitialAdInterval;
				SessionTime = (int)(Time.time - m_sessionStartTime);
			}
			else
			{
				return false;
			}
		}
		else
		{
			// Later interstitials need the current gap. Each pass grows it: below the base it
			// jumps to base+delta (e.g. 0 to 120), below max it adds delta (90 to 120, 210 to
			// 240), and at or above max it is clamped to max.
			if ( timeDiffSec >= CurrentIntAdInterval )
			{
				ObsatixLogger.Log ("AdsManager ShowInterstitialAd called 4");
				if ( CurrentIntAdInterval < m_interstitialAdInterval )
				{
					CurrentIntAdInterval = m_interstitialAdInterval + m_interstitialDeltaInterval;
				}
				else if ( CurrentIntAdInterval < m_interstitialMaxInterval )
				{
					CurrentIntAdInterval += m_interstitialDeltaInterval;
				}
				else
				{
					CurrentIntAdInterval = m_interstitialMaxInterval;
				}
				
				SessionTime = (int)(Time.time - m_sessionStartTime);
			}
			else
			{
				ObsatixLogger.Log ("AdsManager ShowInterstitialAd called 5");
				return false;
			}
		}



		// Provider dispatch. Each Show...(adPlacement) method handles its own count, timestamp and
		// analytics bookkeeping.
		bool retVal = false;
		if(m_adProvider == AdProvider.Fyber)
		{
			retVal = ShowInterstitialAdFyber(adPlacement);
		}
		else if(m_adProvider == AdProvider.AdMob)
		{
			retVal = ShowInterstitialAdAdMob(adPlacement);
		}
		else if(m_adProvider == AdProvider.Adecco)
		{
			retVal = ShowInterstitialAdAdecco(adPlacement);
		}
		
		
		ObsatixLogger.Log ("AdsManager ShowInterstitialAd called :: m_adProvider :: " + m_adProvider.ToString() + "bAdShown :" + retVal);

		return retVal;
	}
	
	#endregion
	
	#region Launch Ad Methods
    /// <summary>
    /// Same purchase, switch (adLaunchIntOn) and skip-days gates as RequestInterstitialAd, with no
    /// session-counter checks, then starts the provider's launch-ad load.
    /// </summary>
    public bool RequestLaunchAd()
	{
		ObsatixLogger.Log ("AdsManager::RequestLaunchAd called" + Time.time);

		if(m_IsRemoveAdsPurchased)
		{
			ObsatixLogger.Log ("AdsManager::RequestLaunchAd CANNOT REQUEST AS REMOVE ADS is PURCHASED" + Time.time);
			return false;
		}
		if ( !m_showAdOnLaunch )
		{
			ObsatixLogger.Log ("AdsManager::RequestLaunchAd() CANNOT REQUEST AS IT IS OFF" + Time.time);
			return false;
		}
		if ( IsInsideSkipDaysPeriod() )
		{
			{
				ObsatixLogger.Log ("AdsManager::RequestLaunchAd() CANNOT REQUEST AS IT IS IN INITIAL SKIP DAYS :: Days remaining :" + (m_skipDays - GameStatsManager.Instance.GetTimeSinceFirstLaunch().TotalDays).ToString());
			}
			return false;
		}
		
		
		bool retVal = false;
		if(m_adProvider == AdProvider.Fyber)
		{
			retVal = RequestLaunchAdFyber();
		}
		else if(m_adProvider == AdProvider.AdMob)
		{
			retVal = RequestLaunchAdAdMob();
		}
		else if(m_adProvider == AdProvider.Adecco)
		{
			retVal = RequestLaunchAdAdecco();
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Applies the launch-ad gates and the launch session counters (same arithmetic as the
	/// interstitial skip step). It has no frequency cap or time interval and does not update
	/// LAST_AD_SHOWN or CurrentSessionIntAdCount.
	/// </summary>
	public bool ShowLaunchAd()
	{
		ObsatixLogger.Log ("AdsManager ShowLaunchAd called" + Time.time);

		bool retVal = false;
		if(m_IsRemoveAdsPurchased)
		{
			ObsatixLogger.Log ("AdsManager::ShowLaunchAd CANNOT SHOW AS REMOVE ADS is PURCHASED" + Time.time);
			return false;
		}
		if ( !m_showAdOnLaunch )
		{
			ObsatixLogger.Log ("AdsManager ShowLaunchAd CANNOT SHOW AS IT IS OFF" + Time.time);
			return false;
		}
		
		if ( IsInsideSkipDaysPeriod() )
		{
			{
				ObsatixLogger.Log ("AdsManager::ShowLaunchAd() CANNOT REQUEST AS IT IS IN INITIAL SKIP DAYS :: Days remaining :" + (m_skipDays - GameStatsManager.Instance.GetTimeSinceFirstLaunch().TotalDays).ToString());
			}
			return false;
		}
		
		if ( CurrSessionCounterLaunchAds <= m_launchInitialSkipCounter )
		{
			ObsatixLogger.Log ("AdsManager ShowLaunchAd CANNOT SHOW AS IT IS IN INITIAL SKIP : session remaining : " + ( m_launchInitialSkipCounter - CurrSessionCounterLaunchAds).ToString());
			return false;
		}
		
		if ( m_launchSkipStep > 0 && (CurrSessionCounterLaunchAds - (m_launchInitialSkipCounter + 1)) % ( m_launchSkipStep + 1 ) != 0 )
		{
			ObsatixLogger.Log ("AdsManager ShowLaunchAd CANNOT SHOW AS IT IS IN SKIP STEP" + Time.time);
			return false;
		}


		if(m_adProvider == AdProvider.Fyber)
		{
			retVal = ShowLaunchAdFyber();
		}
		else if(m_adProvider == AdProvider.AdMob)
		{
			retVal = ShowLaunchAdAdMob();
		}
		else if(m_adProvider == AdProvider.Adecco)
		{
			retVal = ShowLaunchAdAdecco();
		}
		return retVal;
	}
	#endregion
	
	#region AdMob Implementation
	/// <summary>
	/// Also attached to regular AdMob interstitials in RequestInterstitialAdAdMob, so it logs load
	/// failures for both kinds.
	/// </summary>
	void HandleLaunchAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{
		ObsatixLogger.Log ("AdsManager:: HandleLaunchAdFailedToLoad Failed to load AdMob ad :: " + e.Message + " - " + Time.time);
	}

	void HandleInterstitialAdLoaded(object sender, EventArgs e)
	{
		ObsatixLogger.Log ("AdsManager:: HandleInterstitialAdLoaded called. Success to load Admob ad :: " + Time.time);
	}

	void HandleInterstitialAdOpened(object sender, EventArgs e)
	{
		ObsatixLogger.Log ("AdsManager:: HandleInterstitialAdOpened called. AdMob Ad opened:: ");
		PauseMusic();
	}

	/// <summary>
	/// After an AdMob interstitial closes, a replacement is preloaded when AdMob is the provider or
	/// when Fyber or Adecco run without fallback.
	/// </summary>
	void HandleInterstitialAdClosed(object sender, EventArgs e)
	{
		ObsatixLogger.Log ("AdsManager:: HandleInterstitialAdClosed called. Admob Ad closed:: ");
		
		ResumeMusic();

		if ( m_adProvider == AdProvider.AdMob || (m_adProvider == AdProvider.Fyber && !m_bFyberFallback) || (m_adProvider == AdProvider.Adecco && !m_bFyberFallback))
		{
			RequestInterstitialAdAdMob();
		}
	}

	void HandleLaunchAdClosed(object sender, EventArgs e)
	{
		ObsatixLogger.Log("AdsManager:: HandleLaunchAdClosed called. Ad closed:: ");
		ResumeMusic();
		// Destroys the native launch ad; ShowLaunchAdAdMob will still see a non-null field until
		// RequestLaunchAdAdMob creates a new one.
		m_launchAdAdMob.Destroy();
	}
	
	/// <summary>
	/// Creates a fresh launch ad each call and starts loading it with the launch close handler
	/// attached.
	/// </summary>
	private bool RequestLaunchAdAdMob ()
	{
		ObsatixLogger.Log ("AdsManager::RequestLaunchAdAdMob called" + Time.time);
		m_launchAdAdMob = new InterstitialAd("YOUR_ADMOB_LAUNCH_AD_UNIT_ID");
		RequestInterstitialAdAdMob(m_launchAdAdMob, true);
		return true;
	}
	
	/// <summary>
	/// Replaces any previous AdMob interstitial object with a new one and loads it. Fallback paths
	/// call this too.
	/// </summary>
	private bool RequestInterstitialAdAdMob ()
	{
		ObsatixLogger.Log ("AdsManager RequestInterstitialAdAdMob called" + Time.time);
		m_interstitialAdAdMob = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID");
		RequestInterstitialAdAdMob(m_interstitialAdAdMob, false);
		return true;
	}

	/// <summary>
	/// Builds the request and starts the load. In test mode, every id in m_testDevices is
	/// registered, so m_testDevices must be non-null when adTestModeOn is set. Handlers are
	/// attached to the object just created, so each ad gets one set. Launch ads get the close
	/// handler that destroys them; interstitials get the one that preloads a replacement.
	/// </summary>
	private void RequestInterstitialAdAdMob (InterstitialAd interstitialAd, bool showingLaunchAd )
	{
		AdRequest request = null;

		if ( m_testMode == true )
		{
			ObsatixLogger.Log ("RequestInterstitialAdAdMob :: TestMode ON");
			AdRequest.Builder builder =  new AdRequest.Builder();
			for ( int count = 0; count < m_testDevices.Count; count++ )
			{
				builder.AddTestDevice ( m_testDevices[count] );
			}
			request = builder.Build();
		}
		else
		{
			request = new AdRequest.Builder().Build();
		}

		
		interstitialAd.LoadAd(request);
		interstitialAd.OnAdFailedToLoad += HandleLaunchAdFailedToLoad;
		interstitialAd.OnAdLoaded += HandleInterstitialAdLoaded;
		interstitialAd.OnAdOpening += HandleInterstitialAdOpened;
		if ( showingLaunchAd )
		{
			interstitialAd.OnAdClosed += HandleLaunchAdClosed;
		}
		else
		{
			interstitialAd.OnAdClosed += HandleInterstitialAdClosed;
		}
	}

	private void HandleBannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{
		ObsatixLogger.Log ("Failed to banner ad :: " + e.Message);
	}

	private void HandleBannerAdLoaded(object sender, EventArgs e)
	{
		ObsatixLogger.Log ("success to banner ad :: ");
	}

	/// <summary>
	/// Besides the purchase, switch and skip-days gates, banners reuse the launch initial-skip
	/// counter, with no step check. Only AdMob is handled.
	/// </summary>
	public void RequestBannerAd ()
	{
		if(m_IsRemoveAdsPurchased)
		{
			ObsatixLogger.Log ("AdsManager RequestBannerAd CANNOT REQUEST AS REMOVE ADS is PURCHASED" + Time.time);
			return;
		}
		if ( !m_showBannerAds )
		{
			ObsatixLogger.Log ("AdsManager::RequestBannerAd CANNOT REQUEST AS m_showBannerAds = FALSE " + Time.time);
			return;
		}
		
		if ( IsInsideSkipDaysPeriod() )
		{
			{
				ObsatixLogger.Log ("AdsManager::RequestBannerAd CANNOT REQUEST AS IT IS IN INITIAL SKIP DAYS :: Days remaining :" + (m_skipDays - GameStatsManager.Instance.GetTimeSinceFirstLaunch().TotalDays).ToString());
			}
			return;
		}
		
		if ( CurrSessionCounterLaunchAds <= m_launchInitialSkipCounter )
		{
			ObsatixLogger.Log ("AdsManager::RequestBannerAd CANNOT REQUEST AS IT IS IN INITIAL SKIP : session remaining : " + ( m_launchInitialSkipCounter - CurrSessionCounterLaunchAds).ToString());
			return;
		}
		
		ObsatixLogger.Log ("Requesting banner add");


		if(m_adProvider == AdProvider.AdMob)
		{
			// The BannerView is created once and reused; later calls show the existing banner and
			// load a new request into it.
			if(null == m_bannerAdAdMob)
			{
				m_bannerAdAdMob = new BannerView("YOUR_ADMOB_BANNER_AD_UNIT_ID", AdSize.SmartBanner, AdPosition.Bottom);
			}
			else
			{
				m_bannerAdAdMob.Show();
			}
			
			AdRequest request = null;

			if ( m_testMode == true )
			{
				ObsatixLogger.Log ("RequestBannerAd :: TestMode ON");
				AdRequest.Builder builder =  new AdRequest.Builder();
				for ( int count = 0; count < m_testDevices.Count; count++ )
				{
					builder.AddTestDevice ( m_testDevices[count] );
				}
				request = builder.Build();
			}
			else
			{
				request = new AdRequest.Builder().Build();
			}

			m_bannerAdAdMob.LoadAd(request);
			m_bannerAdAdMob.OnAdFailedToLoad += HandleBannerAdFailedToLoad;
			m_bannerAdAdMob.OnAdLoaded +=HandleBannerAdLoaded;
		}
		else if (m_adProvider == AdProvider.Adecco)
		{
			
		}
	}
	
	/// <summary>
	/// Hides only when banners are enabled in config and a banner was created.
	/// </summary>
	public void HideBannerAd ()
	{
		if(m_adProvider == AdProvider.AdMob)
		{
			if ( m_showBannerAds && null != m_bannerAdAdMob )
			{ 
				m_bannerAdAdMob.Hide();
			}
		}
		else if (m_adProvider == AdProvider.Adecco)
		{
			
		}
	}
	
	/// <summary>
	/// showBanner is fixed at true, so the banner is shown when banners are enabled by config and
	/// one already exists; this never creates or loads one.
	/// </summary>
	public void ShowBannerAd ()
	{
		bool showBanner = true;
		
		if(m_IsRemoveAdsPurchased)
		{
			ObsatixLogger.Log ("AdsManager::ShowBannerAd CANNOT REQUEST AS REMOVE ADS is PURCHASED" + Time.time);
			return;
		}
		
		if(m_adProvider == AdProvider.AdMob)
		{
			if ( null != m_bannerAdAdMob && m_showBannerAds == showBanner )
			{ 
				m_bannerAdAdMob.Show();
			}
		}
		else if (m_adProvider == AdProvider.Adecco)
		{
			
		}
	}
	
	public void DestroyBannerAd ()
	{

	}
	
	/// <summary>
	/// Returns true whenever a launch ad was requested, even if it has not loaded yet. In that case
	/// it only marks the launch as pending, and the caller is expected to retry via
	/// IsLaunchPending.
	/// </summary>
	private bool ShowLaunchAdAdMob()
	{
		{
			ObsatixLogger.Log ("AdsManager ShowLaunchAdAdMob called" + Time.time);
		}
		bool retVal = false;
		if ( null != m_launchAdAdMob )
		{
			if(m_launchAdAdMob.IsLoaded())
			{
				ObsatixLogger.Log ("m_launchInterstitialAd Loaded");
				
				m_launchAdAdMob.Show();
				
				m_launchLoadPending = false;
				
				Flurry.logEvent("Launch Ad Displayed");
			}
			else
			{
				m_launchLoadPending = true;
				ObsatixLogger.Log ("m_launchInterstitialAd not Loaded");
			}
			
			retVal = true;
		}
		return retVal;
	}
	
	private bool ShowInterstitialAdAdMob()
	{
		return ShowInterstitialAdAdMob( IntAdsPlacement.None );
	}
	
	/// <summary>
	/// Fails without side effects when no AdMob interstitial exists or it is not loaded. On success
	/// it counts the ad toward the cap, shows it, stamps LAST_AD_SHOWN and logs a Flurry event
	/// tagged with the placement name.
	/// </summary>
	private bool ShowInterstitialAdAdMob(IntAdsPlacement adPlacement)
	{
		{
			ObsatixLogger.Log ("AdsManager ShowInterstitialAdAdMob called" + Time.time + " :: AD Placement :: " + adPlacement.ToString());
		}
		if ( null == m_interstitialAdAdMob )
		{
			ObsatixLogger.Log ("AdsManager::ShowInterstitialAdAdMob CANNOT SHOW AS Rm_interstitialAd is NULL" + Time.time);
			return false;
		}
		if(!m_interstitialAdAdMob.IsLoaded())
		{
			ObsatixLogger.Log ("AdsManager::ShowInterstitialAdAdMob - AdMob m_interstitialAd not Loaded");
			return false;
		}
		
		CurrentSessionIntAdCount++;
		
		ObsatixLogger.Log ("AdsManager::ShowInterstitialAdAdMob - m_intermediateInterstitialAd Loaded");
		m_interstitialAdAdMob.Show();

		
		PlayerPrefs.SetString(LAST_AD_SHOWN, DateTime.Now.ToString());
		
		Dictionary<string,string> eventParams = new Dictionary<string,string>();
		eventParams.Add("Placement", adPlacement.ToString());
		Flurry.logEvent("Interstitial Ad Displayed", eventParams);

		return true;
	}
	#endregion
	
	/// <summary>
	/// True after a launch show found no loaded ad; cleared when a launch ad (or its AdMob
	/// fallback) is shown.
	/// </summary>
	public bool IsLaunchPending
	{
		get{ return m_launchLoadPending; }
	}
	
	#region Adecco Methods
	/// <summary>
	/// With fallback on, requests a new AdMob interstitial only when none is loaded, so a ready ad
	/// is not thrown away.
	/// </summary>
	private void RequestAdMobOnAdeccoFallback()
	{
		if(m_bFyberFallback)
		{
			// New changes: Incents call AdMob if Fyber noOffers
			if(null == m_interstitialAdAdMob || !m_interstitialAdAdMob.IsLoaded())
			{
				ObsatixLogger.Log ("AdsManager:: RequestAdMobOnAdeccoFallback - No Adecco ad available requesting AdMob.....");
				
				RequestInterstitialAdAdMob();
			}
		}
	}
	
	/// <summary>
	/// Adecco load outcome handlers: success marks an ad loaded; failure clears both flags and,
	/// with fallback on, preloads AdMob.
	/// </summary>
	void HandleOnAdReadyAdecco()
	{
		m_isAdeccoRequestInProgress = false;
		ObsatixLogger.Log ("AdsManager:: HandleOnAdReadyFailedAdecco called. ");
		m_isInterstitialAdLoadedAdecco = true;
	}
	
	void HandleOnAdReadyFailedAdecco()
	{
		ObsatixLogger.Log ("AdsManager:: HandleOnAdReadyFailedAdecco called. ");
		m_isAdeccoRequestInProgress = false;
		m_isInterstitialAdLoadedAdecco = false;
		
		RequestAdMobOnAdeccoFallback();
	}
	
	void HandleInterstitialOnAdShowAdecco()
	{
		ObsatixLogger.Log ("AdsManager:: HandleInterstitialOnAdShowAdecco called. Adecco Ad displayed");
		PauseMusic();
	}
	
	/// <summary>
	/// After an Adecco ad closes, it resumes music and asks for the next ad, so one is ready for
	/// the following show.
	/// </summary>
	void HandleInterstitialOnDismissAdecco()
	{
		ObsatixLogger.Log ("AdsManager:: HandleInterstitialOnDismissAdecco called. Fyber Ad closed:: ");
		ResumeMusic();
		RequestInterstitialAdAdecco();
	}
	
	#region Launch Ad Methods

	private bool RequestLaunchAdAdecco ()
	{
		ObsatixLogger.Log ("AdsManager::RequestLaunchAdAdecco() called" + Time.time);
		RequestInterstitialAdAdecco(true);
		return true;
	}

	private bool RequestInterstitialAdAdecco ()
	{
		ObsatixLogger.Log ("AdsManager RequestInterstitialAdAdecco() called" + Time.time);
		RequestInterstitialAdAdecco( false );
		return true;
	}

	/// <summary>
	/// The guard prevents overlapping requests. The in-progress flag set here is cleared only by
	/// the ready or failed handlers above.
	/// </summary>
	private void RequestInterstitialAdAdecco ( bool showingLaunchAd )
	{
		if( m_isAdeccoRequestInProgress || m_isInterstitialAdLoadedAdecco)
		{
			ObsatixLogger.Log ("AdsManager::RequestInterstitialAdAdecco() NOT REQUESTED as m_isAdeccoRequestInProgress = " 
			                   + m_isAdeccoRequestInProgress + " m_isInterstitialAdLoadedAdecco = " + m_isInterstitialAdLoadedAdecco 
			                   + " Time = " + Time.time);
			return;
		}
		ObsatixLogger.Log ("AdsManager::RequestInterstitialAdAdecco requesting Adecco Interstitial Ad....." + Time.time);
		
		m_isAdeccoRequestInProgress = true;
		
	}

	/// <summary>
	/// Consumes a loaded Adecco ad if there is one. Otherwise it marks the launch pending, returns
	/// false while a request is outstanding, and else issues a new request and, with fallback on,
	/// shows a loaded AdMob interstitial instead. The Flurry launch event is logged only when
	/// something was shown.
	/// </summary>
	private bool ShowLaunchAdAdecco()
	{
		{
			ObsatixLogger.Log ("AdsManager ShowLaunchAdAdecco() called" + Time.time);
		}
		bool retVal = false;
		
		if( m_isInterstitialAdLoadedAdecco )
		{
			ObsatixLogger.Log ("AdsManager ShowLaunchAdAdecco()  m_isInterstitialAdLoadedAdecco true. Launching Adecco Ad");
			
			ObsatixLogger.Log ("show interstitial method called");
			m_launchLoadPending = false;
			m_isInterstitialAdLoadedAdecco = false;
			retVal = true;
		}
		else
		{
			ObsatixLogger.Log ("AdsManager ShowLaunchAdAdecco() m_isInterstitialAdLoadedAdecco false. Adecco Ad not Loaded");
			m_launchLoadPending = true;
			if ( m_isAdeccoRequestInProgress )
			{
				ObsatixLogger.Log ("AdsManager ShowLaunchAdAdecco() returning as Adecco Request is still in progress..."+ Time.time);
				
				return false;
			}
			
			RequestLaunchAdAdecco();
			
			// Incent : Requestand showing AdMob ad
			if(m_bFyberFallback)
			{
				ObsatixLogger.Log ("AdsManager ShowLaunchAdAdecco() - Adecco Ad not Loaded. Going into Fallback - AdMob");
				
				if(null != m_interstitialAdAdMob && m_interstitialAdAdMob.IsLoaded())
				{
					m_interstitialAdAdMob.Show();
					m_launchLoadPending = false;
					retVal = true;
				}
				else
				{
					ObsatixLogger.Log ("AdsManager ShowLaunchAdAdecco() - Fallback - AdMob. AdMob ad NOT loaded.");
				}
			}
			
		}
		
		if ( retVal )
		{
			Flurry.logEvent("Launch Ad Displayed");
		}
		return retVal;
	}
	#endregion

	#region Interstitial Ad Methods
	private bool ShowInterstitialAdAdecco()
	{
		return ShowInterstitialAdAdecco( IntAdsPlacement.None );
	}
	
	/// <summary>
	/// Returns false at once while a request is outstanding, before trying any fallback. Count,
	/// timestamp and Flurry bookkeeping run only when an ad (Adecco or the AdMob fallback) was
	/// shown.
	/// </summary>
	private bool ShowInterstitialAdAdecco( IntAdsPlacement adPlacement )
	{
		{
			ObsatixLogger.Log ("AdsManager ShowInterstitialAdAdecco() called" + Time.time + " :: AD Placement :: " + adPlacement.ToString());
		}
		
		bool retVal = false;

		if ( m_isAdeccoRequestInProgress )
		{
			ObsatixLogger.Log ("AdsManager ShowInterstitialAdAdecco() returning as Adecco Request is still in progress" + Time.time);
			return false;
		}
		
		if( m_isInterstitialAdLoadedAdecco)
		{
			ObsatixLogger.Log ("AdsManager::ShowInterstitialAdAdecco() m_isInterstitialAdLoadedAdecco true. Launching Adecco Ad");
			m_isInterstitialAdLoadedAdecco = false;
			
			retVal = true;
		}
		else
		{
			ObsatixLogger.Log ("AdsManager::ShowInterstitialAdAdecco() m_isInterstitialAdLoadedAdecco FALSE. Adecco Ad not Loaded. Requesting again...");
			RequestInterstitialAdFyber();
			
			// Incent : Requestand showing AdMob ad
			if(m_bFyberFallback)
			{
				ObsatixLogger.Log ("AdsManager ShowInterstitialAdAdecco() - Adecco Ad not Loaded. Going into Fallback - AdMob");
				
				if(null != m_interstitialAdAdMob && m_interstitialAdAdMob.IsLoaded())
				{
					m_interstitialAdAdMob.Show();
					retVal = true;
				}
				else
				{
					ObsatixLogger.Log ("AdsManager ShowInterstitialAdAdecco() - Fallback - AdMob. AdMob ad NOT loaded.");
				}
			}
		}
		
		if ( retVal )
		{
			CurrentSessionIntAdCount++;

			PlayerPrefs.SetString(LAST_AD_SHOWN, DateTime.Now.ToString());

			Dictionary<string,string> eventParams = new Dictionary<string,string>();
			eventParams.Add("Placement", adPlacement.ToString());
			Flurry.logEvent("Interstitial Ad Displayed", eventParams);
		}
		return retVal;
	}
	#endregion
	

	#endregion


	#region Fyber Methods
	/// <summary>
	/// Same as the Adecco variant: with fallback on, request AdMob only if no AdMob interstitial is
	/// already loaded.
	/// </summary>
	private void RequestAdMobOnFyberFallback()
	{
		if(m_bFyberFallback)
		{
			// New changes: Incents call AdMob if Fyber noOffers
			if(null == m_interstitialAdAdMob || !m_interstitialAdAdMob.IsLoaded())
			{
				ObsatixLogger.Log ("AdsManager:: RequestAdMobOnFyberFallback - No Fyber ad available requesting AdMob.....");
				
				RequestInterstitialAdAdMob();
			}
		}
	}
	
	/// <summary>
	/// Fyber request callback. It always clears the in-progress flag, so a later request can go
	/// out. With offers, the ad is marked loaded; with none, it falls back to preloading AdMob.
	/// </summary>
	void HandleInterstitialRequestResponseRecdFyber (bool offersAvailable)
	{
		m_isFyberRequestInProgress = false;
		ObsatixLogger.Log ("AdsManager:: HandleInterstitialRequestResponseRecdFyber called. offersAvailable:: " + offersAvailable);
		if( offersAvailable )
		{
			m_isInterstitialAdLoadedFyber = true;
		}
		else
		{
			RequestAdMobOnFyberFallback();
		}
	}
	
	/// <summary>
	/// A request error leaves no ad loaded and triggers the same AdMob fallback preload as a
	/// no-offers response.
	/// </summary>
	void HandleInterstitialRequestErrorRecdFyber(string message)
	{
		ObsatixLogger.Log ("AdsManager:: HandleInterstitialRequestErrorRecdFyber called. Fyber ERROR: " + message);
		m_isFyberRequestInProgress = false;
		m_isInterstitialAdLoadedFyber = false;
		
		RequestAdMobOnFyberFallback();
	}
	
	/// <summary>
	/// Display error and close both restore music and preload the next Fyber ad so one is ready for
	/// the next show.
	/// </summary>
	void HandleInterstitialStatusErrorRecdFyber(string message)
	{
		ObsatixLogger.Log ("AdsManager:: HandleInterstitialStatusErrorRecdFyber called. Fyber ERROR: " + message);
		ResumeMusic();
		RequestInterstitialAdFyber();
	}
	
	void HandleInterstitialStatusCloseRecdFyber( string closeReason )
	{
		ObsatixLogger.Log ("AdsManager:: HandleInterstitialStatusCloseRecdFyber called. Fyber Ad closed:: ");
		ResumeMusic();
		RequestInterstitialAdFyber();
	}
	
	/// <summary>
	/// Called right after ShowInterstitial rather than from a plugin open event, so music pauses as
	/// soon as the show is issued.
	/// </summary>
	void ProcessInterstitialAdOpenedFyber()
	{
		ObsatixLogger.Log ("AdsManager:: HandleInterstitialAdOpened called. Fyber Ad opened:: ");
		PauseMusic();
	}

	#region Launch Ad Methods
	/// <summary>
	/// Launch and interstitial requests share one Fyber request and one loaded flag, so a launch ad
	/// and an interstitial use the same preloaded ad.
	/// </summary>
	private bool RequestLaunchAdFyber ()
	{
		ObsatixLogger.Log ("AdsManager::RequestLaunchAdFyber() called" + Time.time);
		RequestInterstitialAdFyber( true );
		return true;
	}
	#endregion
	
	#region Interstitial Ad Methods
	private bool RequestInterstitialAdFyber ()
	{
		ObsatixLogger.Log ("AdsManager RequestInterstitialAdFyber() called" + Time.time);
		RequestInterstitialAdFyber( false );
		return true;
	}

	/// <summary>
	/// Skipped while a request is pending or an ad is already loaded. The in-progress flag is
	/// cleared only by the Fyber response or error handlers.
	/// </summary>
	private void RequestInterstitialAdFyber ( bool showingLaunchAd )
	{
		if( m_isFyberRequestInProgress || m_isInterstitialAdLoadedFyber)
		{
			ObsatixLogger.Log ("AdsManager::RequestInterstitialAdFyber() NOT REQUESTED as m_isFyberRequestInProgress = " 
				+ m_isFyberRequestInProgress + " m_isInterstitialAdLoadedFyber = " + m_isInterstitialAdLoadedFyber 
				+ " Time = " + Time.time);
			return;
		}
		ObsatixLogger.Log ("AdsManager::RequestInterstitialAdFyber requesting Fyber Interstitial Ad....." + Time.time);
		
		m_isFyberRequestInProgress = true;

		if(FyberManager.Instance != null)
		{
			FyberPluginMonoBehaviour.PluginInstance.RequestInterstitial();
		}
	}
	#endregion
	
	
	#region Launch Ad Methods
	/// <summary>
	/// Mirrors ShowLaunchAdAdecco. It uses a loaded Fyber ad if there is one; otherwise it marks
	/// the launch pending, bails out while a request runs, and else re-requests and may show the
	/// AdMob fallback. Either show clears the pending flag.
	/// </summary>
	private bool ShowLaunchAdFyber()
	{
		{
			ObsatixLogger.Log ("AdsManager ShowLaunchAdFyber() called" + Time.time);
		}
		bool retVal = false;
		
		if( m_isInterstitialAdLoadedFyber )
		{
			ObsatixLogger.Log ("AdsManager ShowLaunchAdFyber()  m_isInterstitialAdLoadedFyber true. Launching Fyber Ad");
			if(FyberManager.Instance != null)
			{
				FyberPluginMonoBehaviour.PluginInstance.ShowInterstitial();
			}
			
			ProcessInterstitialAdOpenedFyber();
			m_launchLoadPending = false;
			// Clearing the loaded flag lets the next RequestInterstitialAdFyber go out; the close
			// handler relies on this.
			m_isInterstitialAdLoadedFyber = false;
			retVal = true;
		}
		else
		{
			ObsatixLogger.Log ("AdsManager ShowLaunchAdFyber() m_isInterstitialAdLoadedFyber false. Fyber Ad not Loaded");
			m_launchLoadPending = true;
			if ( m_isFyberRequestInProgress )
			{
				ObsatixLogger.Log ("AdsManager ShowLaunchAdFyber() returning as Fyber Request is still in progress..."+ Time.time);
				
				return false;
			}
			
			RequestLaunchAdFyber();
			
			// Incent : Requestand showing AdMob ad
			if(m_bFyberFallback)
			{
				ObsatixLogger.Log ("AdsManager ShowLaunchAdFyber() - Fyber Ad not Loaded. Going into Fallback - AdMob");
				
				if(null != m_interstitialAdAdMob && m_interstitialAdAdMob.IsLoaded())
				{
					m_interstitialAdAdMob.Show();
					m_launchLoadPending = false;
					retVal = true;
				}
				else
				{
					ObsatixLogger.Log ("AdsManager ShowLaunchAdFyber() - FyberFallback - AdMob. AdMob ad NOT loaded.");
				}
			}
			
		}
		
		if ( retVal )
		{
			Flurry.logEvent("Launch Ad Displayed");
		}
		return retVal;
	}
	#endregion
	
	#region Interstitial Ad Methods
	
	private bool ShowInterstitialAdFyber()
	{
		return ShowInterstitialAdFyber( IntAdsPlacement.None );
	}
	
	/// <summary>
	/// Returns false while a Fyber request is pending, before any fallback. If no ad is loaded it
	/// re-requests and, with fallback on, shows a loaded AdMob interstitial. Cap count, timestamp
	/// and Flurry event are recorded only when something was shown.
	/// </summary>
	private bool ShowInterstitialAdFyber( IntAdsPlacement adPlacement )
	{
		{
			ObsatixLogger.Log ("AdsManager ShowInterstitialAdFyber() called" + Time.time + " :: AD Placement :: " + adPlacement.ToString());
		}
		
		bool retVal = false;

		if ( m_isFyberRequestInProgress )
		{
			ObsatixLogger.Log ("AdsManager ShowInterstitialAdFyber() returning as Fyber Request is still in progress" + Time.time);
			return false;
		}
		
		if( m_isInterstitialAdLoadedFyber)
		{
			ObsatixLogger.Log ("AdsManager::ShowInterstitialAdFyber() m_isInterstitialAdLoadedFyber true. Launching fyber Ad");
			
			if(FyberManager.Instance != null)
			{
				FyberPluginMonoBehaviour.PluginInstance.ShowInterstitial();
			}
			
			ProcessInterstitialAdOpenedFyber();
			m_isInterstitialAdLoadedFyber = false;
			
			retVal = true;
		}
		else
		{
			ObsatixLogger.Log ("AdsManager::ShowInterstitialAdFyber() m_isInterstitialAdLoadedFyber FALSE. Fyber Ad not Loaded. Requesting again...");
			RequestInterstitialAdFyber();
			
			// Incent : Requestand showing AdMob ad
			if(m_bFyberFallback)
			{
				ObsatixLogger.Log ("AdsManager ShowInterstitialAdFyber() - Fyber Ad not Loaded. Going into Fallback - AdMob");
				
				if(null != m_interstitialAdAdMob && m_interstitialAdAdMob.IsLoaded())
				{
					m_interstitialAdAdMob.Show();
					retVal = true;
				}
				else
				{
					ObsatixLogger.Log ("AdsManager ShowInterstitialAdFyber() - FyberFallback - AdMob. AdMob ad NOT loaded.");
				}
			}
		}
		
		if ( retVal )
		{
			CurrentSessionIntAdCount++;
		
			PlayerPrefs.SetString(LAST_AD_SHOWN, DateTime.Now.ToString());

			Dictionary<string,string> eventParams = new Dictionary<string,string>();
			eventParams.Add("Placement", adPlacement.ToString());
			Flurry.logEvent("Interstitial Ad Displayed", eventParams);
		}
		return retVal;
	}
	#endregion
	
	#endregion

	#region Public methods
	/// <summary>
	/// Every key is optional; missing keys keep current values. Flags are cast with (bool) and
	/// throw if the value is not a bool, while numbers go through Convert.ToInt32 and accept any
	/// numeric type. Interstitial sub-keys that are missing are logged, not defaulted.
	/// </summary>
	public void UpdateAdConfigParamsFromDictionary ( Dictionary<string, object> adConfig )
	{
		if ( adConfig.ContainsKey ( "adTestModeOn" ) )
		{
			m_testMode = (bool) adConfig[ "adTestModeOn" ];
		}
		if ( adConfig.ContainsKey ( "adBannerOn" ) )
		{
			m_showBannerAds = (bool) adConfig[ "adBannerOn" ];
		}
		if ( adConfig.ContainsKey ( "adInterstitialOn" ) )
		{
			m_showInterstitial = (bool) adConfig[ "adInterstitialOn" ];
		}
		if ( adConfig.ContainsKey ( "adLaunchIntOn" ) )
		{
			m_showAdOnLaunch = (bool)adConfig[ "adLaunchIntOn" ];
		}

		if ( adConfig.ContainsKey ( "adSessionThreshold" ) )
		{
			m_adsSessionThreshold = Convert.ToInt32(adConfig[ "adSessionThreshold" ]);
		}
		
		// The new device list replaces the old one entirely; each entry must be a string.
		if ( adConfig.ContainsKey ( "adTestDeviceIds" ) )
		{
			
			List<object> listOfDevices = new List<object> ();
			
			listOfDevices = (List<object>)adConfig[ "adTestDeviceIds" ];
			
			if(null == m_testDevices)
			{
				m_testDevices = new List<string> ();
			}
			else
			{
				m_testDevices.Clear();
			}
			
			for ( int count = 0; count < listOfDevices.Count; count++ )
			{
				m_testDevices.Add ( (string) listOfDevices[ count ] );
			}
		}
		
		if ( adConfig.ContainsKey ( "adProvider" ) )
		{
			// An unknown adProvider name is ignored and the previous provider stays in effect.
			try
			{
				m_adProvider = (AdProvider) Enum.Parse(typeof(AdProvider), adConfig[ "adProvider" ].ToString());
			}
			catch ( Exception )
			{
			}
		}
		if ( adConfig.ContainsKey ( "adSkipDays" ) )
		{
			m_skipDays = Convert.ToInt32(adConfig[ "adSkipDays" ]);
		}
		
		
		
		if ( adConfig.ContainsKey ( "fyberFallback" ) )
		{
			m_bFyberFallback = (bool)adConfig[ "fyberFallback" ];
		}
		
		// ---------- Launch Ad Configuration
		if ( adConfig.ContainsKey ( "launchAdConfig" ) )
		{
			Dictionary<string, object> launchAdConfig = new Dictionary<string, object> ();
			
			launchAdConfig = (Dictionary<string, object>) adConfig[ "launchAdConfig" ];
			
			if ( launchAdConfig.ContainsKey ( "launchInitialSkipCounter" ) )
			{
				m_launchInitialSkipCounter = 	Convert.ToInt32( launchAdConfig[ "launchInitialSkipCounter" ]);
			}
			
			if ( launchAdConfig.ContainsKey ( "launchSkipStep" ) )
			{
				m_launchSkipStep = 				Convert.ToInt32( launchAdConfig[ "launchSkipStep" ] );
			}
		}

		// ---------- Interstitial Ad Configuration
		if ( adConfig.ContainsKey ( "interstitialAdConfig" ) )
		{
			Dictionary<string, object> interstitialAdConfig = new Dictionary<string, object> ();
			
			interstitialAdConfig = (Dictionary<string, object>) adConfig[ "interstitialAdConfig" ];
			
			if ( interstitialAdConfig.ContainsKey ( "intInitialAdInterval" ) )
			{
				m_interstitialInitialInterval = Convert.ToInt32( interstitialAdConfig[ "intInitialAdInterval" ]);
			}
			else
			{
				ObsatixLogger.Log ( "Unable to parse KEY_ADS_INTERSTITIAL_INITIAL_AD_INTERVAL :: " + Time.time);
			}
			
			if ( interstitialAdConfig.ContainsKey ( "intAdInterval" ) )
			{
				m_interstitialAdInterval = Convert.ToInt32( interstitialAdConfig[ "intAdInterval" ] );
			}
			else
			{
				ObsatixLogger.Log ( "Unable to parse KEY_ADS_INTERSTITIAL_AD_INTERVAL :: " + Time.time);
			}
			
			if ( interstitialAdConfig.ContainsKey ( "intDeltaInterval" ) )
			{
				m_interstitialDeltaInterval = Convert.ToInt32( interstitialAdConfig[ "intDeltaInterval" ]);
			}
			else
			{
				ObsatixLogger.Log ( "Unable to parse KEY_ADS_INTERSTITIAL_DELTA_INTERVAL :: " + Time.time);
			}
			
			if ( interstitialAdConfig.ContainsKey ( "intMaxInterval" ) )
			{
				m_interstitialMaxInterval = Convert.ToInt32( interstitialAdConfig[ "intMaxInterval" ] );
			}
			else
			{
				ObsatixLogger.Log ( "Unable to parse KEY_ADS_INTERSTITIAL_MAX_INTERVAL :: " + Time.time);
			}
			
			if ( interstitialAdConfig.ContainsKey ( "intFrequencyCap" ) )
			{
				m_interstitialFrequencyCapMax = Convert.ToInt32(interstitialAdConfig[ "intFrequencyCap" ] );
			}
			else
			{
				ObsatixLogger.Log ( "Unable to parse KEY_ADS_INTERSTITIAL_FREQUENCY_CAP :: " + Time.time);
			}
			
			if ( interstitialAdConfig.ContainsKey ( "intFrequencyCapLow" ) )
			{
				m_interstitialFrequencyCapLow = Convert.ToInt32(interstitialAdConfig[ "intFrequencyCapLow" ] );
			}
			else
			{
				ObsatixLogger.Log ( "Unable to parse KEY_ADS_INTERSTITIAL_FREQUENCY_CAP_LOW :: " + Time.time);
			}
			
			if ( interstitialAdConfig.ContainsKey ( "intInitialSkipCounter" ) )
			{
				m_interstitialInitialSkipCounter = Convert.ToInt32( interstitialAdConfig[ "intInitialSkipCounter" ]);
			}
			else
			{
				ObsatixLogger.Log ( "Unable to parse KEY_ADS_INTERSTITIAL_INITIAL_SKIP_COUNTER :: " + Time.time);
			}
			
			if ( interstitialAdConfig.ContainsKey ( "intSkipStep" ) )
			{
				m_interstitialSkipStep = Convert.ToInt32( interstitialAdConfig[ "intSkipStep" ] );
			}
			else
			{
				ObsatixLogger.Log ( "Unable to parse KEY_ADS_INTERSTITIAL_SKIP_STEP :: " + Time.time);
			}
			
			// The excluded list is rebuilt from scratch. Each name is compared case-insensitively
			// with IntAdsPlacement values 1 through 15; names that match none of them are dropped.
			if ( interstitialAdConfig.ContainsKey ( "intExcludedPlacementIds" ) )
			{
				List<object> excludedPlacementList = new List<object> ();
				excludedPlacementList = (List<object>) interstitialAdConfig[ "intExcludedPlacementIds" ];
				
				if(null == m_adsExcludedPlacements)
				{
					m_adsExcludedPlacements = new List<IntAdsPlacement> ();
				}
				else
				{
					m_adsExcludedPlacements.Clear();
				}
				
				for ( int count = 0; count < excludedPlacementList.Count; count++ )
				{
					string placement = (string) excludedPlacementList[ count ];
					
					for ( int ii = 1; ii < 16; ii++ )
					{
						IntAdsPlacement en = (IntAdsPlacement)ii;
						if( string.Compare(placement, en.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0 )
						{
							m_adsExcludedPlacements.Add ( en );
						}
					}
				}
			}
			else
			{
				ObsatixLogger.Log ( "Unable to parse KEY_ADS_EXCLUDED_PLACEMENTS :: " + Time.time);
			}
		}
		
		ObsatixLogger.Log ( "Succesfully parsed dictionary :: " + Time.time);
	}
	#endregion
	
	#region Ad session checking
	/// <summary>
	/// Local-time span since LAST_AD_SHOWN. If the key is missing or unparsable, TryParse leaves
	/// DateTime.MinValue, so the span is huge and every time gate passes. Changing the device clock
	/// shifts the result.
	/// </summary>
	private TimeSpan GetLastAdShownTimeDiff()
	{
		DateTime curTime = DateTime.Now;
		
		string lastAdShownAt = PlayerPrefs.GetString( LAST_AD_SHOWN );
		
		DateTime time = DateTime.MinValue;
		DateTime.TryParse(lastAdShownAt, out time);
		
		TimeSpan timeDiff = curTime.Subtract ( time );
		
		return timeDiff;
	}
	/// <summary>
	/// When more than m_adsSessionThreshold seconds (900 by default) have passed since the last ad,
	/// it re-stamps the time and reports true. Otherwise it returns false without side effects.
	/// </summary>
	private bool IsNewSessionStarted()
	{
		if ( GetLastAdShownTimeDiff().TotalSeconds > m_adsSessionThreshold )
		{
			PlayerPrefs.SetString(LAST_AD_SHOWN, DateTime.Now.ToString());
			return true;
		}
		
		return false;
	}
	#endregion
	
	
	void OnApplicationPause(bool pauseStatus)
	{
	}
}
