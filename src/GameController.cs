/*
 * Keeps one persistent controller alive across scene loads and ties scene changes, input and
 * deferred events to the SlotGame scene. Awake enforces a single instance, and Start counts the
 * session, initializes the feature trackers, and starts Fyber, Flurry and the Branch callback.
 * OnLevelWasLoaded resets the state, looks up the tagged game object again and retries any queued
 * notification. Notifications, Branch share rewards and gift rewards wait until the SlotGame scene
 * is loaded before reaching its SlotGame component, using timed retries, a config-fetch event or
 * half-second polling coroutines. The stored session number is what every CanShowFeature check
 * receives.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GameController : MonoBehaviour 
{
    private const string m_newUserComboFeatureUtilKey = "UserCombo1";
    /// <summary>
    /// Set by the first Awake; Instance stays null until that Awake has run.
    /// </summary>
    private static GameController _instance;

    private GameState m_gameState;
    private PopUpType m_currPopup;
    private MiniGameType m_miniGamePendingType;
	private bool m_backClicked;
	private bool m_isApplicationQuit;
	private int m_sessionId;
	private bool m_anyWhereClick;
	private bool m_isTutorialOn;

    public bool m_showHackPopup;
	public bool m_showRateUsPopup;
	public bool m_bSalePromoDisplayPending;
	private bool m_bWaitForLoginDataSync;

	/// <summary>
	/// These are public and serialized by Unity, and Start calls Initialize on each without a null
	/// check, so all five must be set before Start runs.
	/// </summary>
	public ShowFeatureUtils m_rateUtils;
   	public ShowFeatureUtils m_promoFBLikeUtils;
	public ShowFeatureUtils m_promoTwitterUtils;
	public ShowFeatureUtils m_newUserCombo1Utils;
    public ShowFeatureUtils m_nyJackpotPromoUtils;

	/// <summary>
	/// When this is true during a load of the SlotGame scene, OnLevelWasLoaded clears it and
	/// schedules one interstitial ad. Loads of other scenes leave it set.
	/// </summary>
	public bool m_triggerChangeThemeAd;
	public int m_lastBetValue;

	private readonly string SESSION_ID = "SessionId";
	private bool m_bNewLaunchForStart = true;
	private readonly string GAME_SCENE = "SlotGame";
	private readonly string GAME_SCRIPT_TAG = "SlotGame";

	/// <summary>
	/// Starts at 0, so the first load of level 1 counts as a new launch.
	/// </summary>
	private int m_lastLoadedLevel;
	/// <summary>
	/// Assigned only while the SlotGame scene is loaded. After that scene unloads, the stale
	/// reference compares equal to null in Unity.
	/// </summary>
	private GameObject m_gameObjref;

	/// <summary>
	/// Set when a notification arrives and cleared only when it is actually forwarded, so later
	/// level loads or config-fetch callbacks retry it.
	/// </summary>
	private bool m_pendingSend;
	private bool m_isHandlingNotification;
	private string m_notifData = string.Empty;

	public bool m_isHandlingDailyBonus;	
	public bool m_bIsNewVersion;
	public bool m_bRecalculateLevelOnStart;

	public bool m_bTriggerLaunchAd;

	public bool IsNewLaunchForStart
	{
		get{ return m_bNewLaunchForStart;}
	}
	public bool IsBackClicked
	{
		get{ return m_backClicked; }
		set{ m_backClicked = value;}
	}
	public bool IsApplicationQuit
	{
		get{ return m_isApplicationQuit;}
		set{ m_isApplicationQuit = value;}
	}
	public bool IsAnyWhereClick
	{
		get{ return m_anyWhereClick; }
		set{ m_anyWhereClick = value; }
	}
	public bool IsTutorialOn
	{
		get{return m_isTutorialOn; }
		set{m_isTutorialOn = value; }
	}
	public bool IsHandlingNotification
	{
		get { return m_isHandlingNotification; }
		set { m_isHandlingNotification = value; }
	}
	public bool IsWaitForLoginDataSyncOn
	{
		get { return m_bWaitForLoginDataSync; }
		// Writes are dropped unless ConfigManager reports data sync enabled, so with sync off the
		// flag keeps its last value, which is false by default.
		set 
		{
			if (ConfigManager.Instance.IsDataSyncEnabled)
			m_bWaitForLoginDataSync = value; 
		}
	}

	/// <summary>
	/// Returns true when no version is stored, and otherwise when the stored version differs from
	/// D88Utils.GetCurrentGameVersion, ignoring case. For example, "1.5.7" against "1.5.8" gives
	/// true, and "1.5.8" against "1.5.8" gives false. The method only reads PlayerPrefs and never
	/// writes the version.
	/// </summary>
	public bool HasInstalledNewVersion()
	{
		bool isNewVersion = false;
		if (PlayerPrefs.HasKey(GameSaveManager.GetVersionNumberKey))
		{
			string currVersion = PlayerPrefs.GetString(GameSaveManager.GetVersionNumberKey);
			if (String.Compare(currVersion, D88Utils.GetCurrentGameVersion(), StringComparison.InvariantCultureIgnoreCase) != 0) 
			{
				isNewVersion = true;
			}
		}
		else 
		{
			isNewVersion = true;
		}
		return isNewVersion;
	}

    void Awake()
    {
		m_miniGamePendingType = MiniGameType.None;
		// The first copy becomes the singleton and persists across scene loads; any later copy
		// destroys its whole GameObject.
		if (null != _instance) 
		{
			GameObject.Destroy(gameObject);
		} 
		else
		{
			_instance = this;
			GameObject.DontDestroyOnLoad(this);
		}
    }

    public static GameController Instance
    {
        get
        {
            return _instance;
        }
    }

    public GameState CurrentGameState
    {
        get
        {
            return m_gameState;
        }
    }

    public PopUpType CurrentPopup
    {
        get
        {
            return m_currPopup;
        }
        set { m_currPopup = value; }
    }

    public void SetGameState(GameState state)
    {
        // The early return means the popup sound and tutorial messages fire only on a real state
        // change. The tutorial is enabled only on Started and disabled on Spinning and
        // ShowingPopup.
        if (state == m_gameState)
            return;
        m_gameState = state;
        switch (m_gameState)
        {
            case GameState.Started:
				if ((m_isTutorialOn) && ((null != m_gameObjref)))
				{
					m_gameObjref.SendMessage("EnableTutorial",true);
				}        
				break;

            case GameState.Spinning:
				if ((m_isTutorialOn) && ((null != m_gameObjref)))
				{		
					m_gameObjref.SendMessage("EnableTutorial",false);
				}        
				break;

            case GameState.ShowingPopup:
				if (AudioManager.Instance != null)
				{
                	AudioManager.Instance.PlaySfx(AudioManager.SfxFile.PopupDisplay);
				}
				if ((m_isTutorialOn) && ((null != m_gameObjref)))
				{					
					m_gameObjref.SendMessage("EnableTutorial",false);
				}        
                break;
        }
    }

    public MiniGameType PendingMiniGameType
    {
        get
        {
            return m_miniGamePendingType;
        }
        set
        {
            m_miniGamePendingType = value;
        }
    }

	private void OnLevelWasLoaded(int level)
	{
		// setGameRef runs here, before the delayed notification retry below, so that
		// SendNotifDataToGame reads the new scene's object.
		SetGameState(GameState.Started);
		setGameRef ();

		CurrentPopup = PopUpType.None;

		if (m_triggerChangeThemeAd && String.Compare(Application.loadedLevelName, GAME_SCENE, StringComparison.InvariantCulture) == 0) 
		{
			GameController.Instance.m_triggerChangeThemeAd = false;
			// The delay is ten times the last frame's duration, for example about 0.17 s at 60
			// fps.
			Invoke("ShowAdForNewMachine", Time.deltaTime*10);
		}
	
		if (m_pendingSend)
		{
			ObsatixLogger.Log("GameController :: OnLevelWasLoaded. m_m_pendingSend TRUE. Calling SendNotifDataToGame:"+m_notifData);
			Invoke ("SendNotifDataToGame",0.2f);
		}

		// A load of level 1 right after level 0 gives true. Going from 1 to 2, from 2 to 1, or
		// reloading level 1 gives false.
		if ((m_lastLoadedLevel == 0) && (level == 1))
		{
			m_bNewLaunchForStart = true;
		}
		else 
		{
			m_bNewLaunchForStart = false;
		}
		m_lastLoadedLevel = level;
	}

	private void ShowAdForNewMachine()
	{
		if (AdsManager.Instance != null)
		{
			AdsManager.Instance.ShowInterstitialAd(IntAdsPlacement.PlayNewMachine);
		}
	}

	/// <summary>
	/// The tag search happens only in the SlotGame scene, but the reference is handed to Fyber in
	/// every scene, including whatever was kept from before.
	/// </summary>
	private void setGameRef()
	{
		if (String.Compare(Application.loadedLevelName, GAME_SCENE, StringComparison.InvariantCulture) == 0)
		{
			m_gameObjref = GameObject.FindGameObjectWithTag(GAME_SCRIPT_TAG);
		}
		if (null != FyberManager.Instance)  
		{
			FyberManager.Instance.SetRefGO(m_gameObjref);
		}
		if (null != PlayerDataSyncManager.Instance)
		{
			PlayerDataSyncManager.Instance.SetGenericPopupOfSlotGame();
		}
	}

    void Start()
    {
        m_gameState = GameState.Started;
        m_isApplicationQuit = false;
		// The session is counted before the trackers are initialized, so their checks already see
		// the new number.
		IncrementSession();

		m_rateUtils.Initialize  ("Rate", 3, 1, 1, 24);
		m_promoFBLikeUtils.Initialize ("FB_Like_Promo", 1, 1, 1, 0);
		m_promoTwitterUtils.Initialize ("Twitter_Follow_Promo", 1, 1, 1, 0);
 		m_newUserCombo1Utils.Initialize (m_newUserComboFeatureUtilKey, 0, 1, 1, 0.25, true);
        m_nyJackpotPromoUtils.Initialize ("NY_Jackpot_Promo", 0, 1, 1, 0.05f);
        
        Invoke("FyberStart", 1f);
		// Runs after about two frames' time, once the first scene's objects exist.
		Invoke("setGameRef", Time.deltaTime * 2);
		StartFlurrySession();
		BranchManager.Instance.onBranchCallback += OnBranchCallback;
    }

	private void StartFlurrySession()
	{
		Flurry.onStartSession (GameConstants.FLURRY_ID_ANDROID);
	}
	private void FyberStart()
	{
		if (null != FyberManager.Instance) 
		{
			FyberManager.Instance.StartFyber ();
		}
	}
 
	/// <summary>
	/// A missing key reads as 0, so the first run is session 1. Every fifth session raises
	/// m_showRateUsPopup: a stored 4 becomes 5 and sets it, while 5 becoming 6 does not. The flag
	/// is never lowered here.
	/// </summary>
	void IncrementSession()
	{
		m_sessionId = PlayerPrefs.GetInt (SESSION_ID) + 1;;
		PlayerPrefs.SetInt(SESSION_ID, m_sessionId);
		if ((m_sessionId % 5) == 0)
		{
			m_showRateUsPopup = true;
		}
	}

	public int SessionID
	{
		get{return m_sessionId; }
	}
    
    // Update is called once per frame
    void Update()
    {
		// Escape, which Android's back button also reports, is checked first; in a frame where
		// Escape is released, the anywhere-click check is skipped.
		if (Input.GetKeyUp (KeyCode.Escape))
		{
			IsBackClicked = true;
		}
		else
		{
			CheckForAnyWhereClick();
		}
    }

	/// <summary>
	/// The payload is stored and marked pending before the first attempt, so a deferred send can be
	/// repeated later with the same data. A newer notification overwrites one that has not been
	/// sent.
	/// </summary>
	void HandleNotification(string notifData)
	{
		ObsatixLogger.Log ("GameController :: HandleNotification() notifData "+notifData);
		m_pendingSend = true;
		IsHandlingNotification = true;
		m_notifData = notifData;
		SendNotifDataToGame ();
	}

	/// <summary>
	/// Forwards only if the SlotGame scene is loaded, its SlotGame component accepts a LoyaltyBonus
	/// popup, and the config fetch is complete. An unfinished fetch subscribes
	/// TriggerPendingNotification to the fetch event. A refused popup only logs, leaving the send
	/// pending for the next level load or trigger.
	/// </summary>
	void SendNotifDataToGame()
	{
		ObsatixLogger.Log ("GameController :: SendNotifDataToGame() m_notifData " +m_notifData);
		if ((String.Compare(Application.loadedLevelName, GAME_SCENE, StringComparison.InvariantCulture) == 0))
		{
			if (m_gameObjref.GetComponent<SlotGame>().CanLaunchNewPopupTask(PopUpType.LoyaltyBonus))
			{
				if (ConfigManager.Instance.IsConfigFetchComplete())
				{
					m_pendingSend = false;
					GameObject gameobj = GameObject.FindGameObjectWithTag(GAME_SCRIPT_TAG);
					gameobj.SendMessage("HandleNotification", m_notifData);
				}
				else 
				{
					ConfigManager.Instance.OnConfigFetchComplete += TriggerPendingNotification;
				}
			}
			else 
			{
				ObsatixLogger.Log ("GameController :: SendNotifDataToGame() Login/DataSync Pending. DELAY NOTIFY SEND ");
			}
		}
		else
		{
			ObsatixLogger.Log ("GameController :: SendNotifDataToGame() SlotGame scene is not ready yet. DELAY NOTIFY SEND");
		}
	}

	/// <summary>
	/// A fetch-complete event that arrives after delivery does nothing, because the pending flag is
	/// already cleared.
	/// </summary>
	public void TriggerPendingNotification()
	{
		if (m_pendingSend)
		{
			SendNotifDataToGame();
		}
		else 
		{
			ObsatixLogger.Log ("GameController :: TriggerPendingNotification() m_pendingSend = FALSE. DO NOTHING");
		}
	}

	void CheckForAnyWhereClick()
	{
		// A zero vector means no release this frame, so a release exactly at screen position (0,0)
		// is ignored.
		Vector2 touchPos = Vector2.zero;
		if (Input.touchCount > 0)
		{
			if (Input.touches[0].phase == TouchPhase.Ended)
			{
				touchPos = Input.touches[0].position;
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			touchPos = Input.mousePosition;
		}
		if (touchPos != Vector2.zero)
		{
			Vector3 pos = Camera.main.ScreenToWorldPoint( Input.mousePosition);
			RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero);
			// A point raycast sets the flag only for a collider on an object named AnyWhereClick,
			// in any letter case. The flag then stays set until other code clears it.
			if ((null != hit.collider) && (String.Compare(hit.collider.gameObject.name, "AnyWhereClick", StringComparison.InvariantCultureIgnoreCase) == 0))
			{
				m_anyWhereClick = true;
			}
		}
		
	}
	public void TriggerSpecialRewardPopup(List<object> GiftDictList)
	{
		// The coroutine runs on this persistent object, so it keeps waiting through scene changes.
		StartCoroutine(CheckAndTriggerSpecialReward(GiftDictList));
	}

	/// <summary>
	/// Polls every 0.5 s until SlotGame is the loaded scene, then hands the gift list to
	/// SlotGame.ShowRewardPopup through the reference that setGameRef found.
	/// </summary>
	IEnumerator CheckAndTriggerSpecialReward(List<object> GiftDictList)
	{
		while(String.Compare(Application.loadedLevelName, GAME_SCENE, StringComparison.InvariantCulture) != 0)
		{
			yield return new WaitForSeconds(0.5f);
		}
		GameRefObject.GetComponent<SlotGame>().ShowRewardPopup(GiftDictList);
	}

	/// <summary>
	/// Reloads Branch rewards and then reads the Candy bucket credits. A positive count queues a
	/// share-reward popup with that amount and the link's universal object; zero does nothing, and
	/// errors are only logged.
	/// </summary>
	private void OnBranchCallback (BranchUniversalObject currentBUO, BranchLinkProperties currentBLP)
	{
		Branch.loadRewards((changed, error) => 
		{
			if (null != error)
			{
				Debug.LogError("GameController :: OnBranchCallBanck :: Branch.loadRewards failed: " + error);
			}
			else 
			{
				Debug.Log("GameController :: OnBranchCallBanck :: Branch.loadRewards changed: " + changed);
				Debug.Log ("GameController :: OnBranchCallBanck :: Credits :: "+Branch.getCredits(GameConstants.BRANCH_BUCKET_CANDY));
				if (Branch.getCredits(GameConstants.BRANCH_BUCKET_CANDY) > 0)
				{
					StartCoroutine(CheckAndTriggerShareReward(Branch.getCredits(GameConstants.BRANCH_BUCKET_CANDY),currentBUO));
				}
			}
		});
	}
	IEnumerator CheckAndTriggerShareReward(int candyAmount, BranchUniversalObject branchObj)
	{
			while(String.Compare(Application.loadedLevelName, GAME_SCENE, StringComparison.InvariantCulture) != 0)
			{
					yield return new WaitForSeconds(0.5f);
			}
			// The candy amount is the one read when the coroutine started, not the count at
			// display time.
			GameRefObject.GetComponent<SlotGame>().ShowShareRewardPopup(candyAmount, branchObj);
	}

	/// <summary>
	/// Each Can* wrapper below passes the current session number to its tracker. The Later methods
	/// set IsLater, and the done, liked and followed methods set IsDone.
	/// </summary>
	public bool CanShowRateDialog()
	{
		return m_rateUtils.CanShowFeature(m_sessionId);
	}
	public void RateLater()
	{
		m_rateUtils.IsLater = true;
	}
	public void RateDontShow()
	{
		m_rateUtils.IsDone = true;
	}
	public void SetGameRated()
	{
		// The rate action is logged only when a SessionMManager exists, but the tracker is marked
		// done either way.
		if(null != SessionMManager.Instance)
		{
			SessionMManager.Instance.LogAction("rate");
		}
		m_rateUtils.IsDone = true;
	}
	public void SetShowRateSession()
	{
		m_rateUtils.SetShowDialog(m_sessionId);
	}
	public bool CanShowFBBanner()
	{
   		return m_promoFBLikeUtils.CanShowFeature(m_sessionId);
	}
	public void SetFBLiked()
	{
		m_promoFBLikeUtils.IsDone = true;
	}
	public bool CanShowTwitterBanner()
	{
		return m_promoTwitterUtils.CanShowFeature(m_sessionId);
	}
	public void SetTwitterFollowed()
	{
		m_promoTwitterUtils.IsDone = true;
	}
    public bool CanShowNewUserCombo1()
    {
        return m_newUserCombo1Utils.CanShowFeature(m_sessionId);
    }
    public void SetNewUserCombo1IAPDisplayed()
    {
        m_newUserCombo1Utils.SetShowDialog(m_sessionId);
    }
    public void NewUserCombo1IAPShowLater()
    {
        m_newUserCombo1Utils.IsLater = true;
    }
    public void SetNewUserCombo1IAPCompleted()
    {
        m_newUserCombo1Utils.IsDone = true;
    }
    public int GetNewUserCombo1IAPSkipCounter()
    {
        return m_newUserCombo1Utils.GetSkippedCount();
    }
    public bool CanShowNYJackpotPromo()
    {
        return m_nyJackpotPromoUtils.CanShowFeature(m_sessionId);
    }
    public void NYJackpotPromoLater()
    {
        m_nyJackpotPromoUtils.IsLater = true;
    }
	public void StartTutorial()
	{
		// Before the SlotGame object has been found, this does nothing and the tutorial flag stays
		// off.
		if ((null != m_gameObjref))
		{
			m_isTutorialOn = true;
			m_gameObjref.SendMessage("StartTutorial");
		}
	}
	public GameObject GameRefObject
	{
		get{ return m_gameObjref; }
	}

	void OnApplicationPause(bool pauseStatus) 
	{
		// Only resuming is handled. A new session is counted and Flurry restarted only when
		// ConfigManager reports a new session; otherwise the session number stays as it was.
		if (!pauseStatus) 
		{
			if (ConfigManager.Instance.IsNewSessionStarted())
			{
				IncrementSession();
				StartFlurrySession();
			}
		}
	}
}
