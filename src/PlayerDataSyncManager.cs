/*
 * Keeps a player's game progress in step between this device and a Parse backend, and stores a few
 * markers in PlayerPrefs to tell new devices and switched users apart. CheckAndSyncPlayerData
 * starts a sync by querying the player's row. The Parse task callbacks only push work onto
 * actionQueue, and the ExecuteActions coroutine runs that work on Unity's main thread while
 * m_bIsSyncInProgress is true. Depending on whether the row exists, whether this device synced
 * before and whether the same user signed in, the flow logs in directly, asks the player through a
 * popup, or fetches and writes server data locally. Every path ends in ReportSyncComplete, which
 * fires OnSyncCompleted. Later, SaveDataToServer copies local state back into the two cached
 * ParseObjects and saves them, throttled by a configured interval.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Parse;

public class PlayerDataSyncManager : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set by the first instance's Awake; any later copy destroys itself, so
    /// this always points at the surviving object.
    /// </summary>
    public static PlayerDataSyncManager Instance = null;
    /// <summary>
    /// Raised by ReportSyncComplete with the outcome and an error code. It is invoked without a
    /// null check, so a listener must be attached before a sync can finish.
    /// </summary>
    public Action<bool, DataSyncError> OnSyncCompleted;
    #region CONSTANTS

    /// <summary>
    /// Class and column names of the primary server object, the row the query in
    /// FetchParseDataAndSync finds by player ID or object ID.
    /// </summary>
    const string PPK_CLASS_NAME = "PlayerData";
    const string PPK_PLAYER_ID = "playerID";
    const string PPK_PLAYER_ID_TYPE = "playerIdType";
    const string PPK_PLAYER_NAME = "playerName";
    const string PPK_PLAYER_EMAIL = "playerEmail";
    const string PPK_DEVICE_ID = "deviceID";
    const string PPK_PLATFORM = "platform";
    const string PPK_DEVICE_NAME = "deviceName";
    const string PPK_DEVICE_MODEL = "deviceModel";
    const string PPK_PLAYER_ISMULTIDEVICE = "isMultiDevice";
    const string PPK_GAME_VERSION = "gameVersion";
    const string PPK_DATA_VERSION = "dataVersion";
    const string PPK_IS_PLAYING = "isPlaying";
    const string PPK_FORCE_RECOVER = "forceRecover";
    const string PPK_PLAYER_SUSPENDED = "isSuspended";
    const string PPK_SECONDARY_OBJECT_ID = "secondaryObjectId";
    const string PPK_TOTAL_COINS = "totalCoins";
    const string PPK_TOTAL_CANDY = "totalCandy";
    const string PPK_LEVEL = "level";
    const string PPK_XP = "XP";
    const string PPK_TIER = "tier";
    const string PPK_TOTALSPINS = "totalSpins";
    const string PPK_IAP_TOTAL = "totalIAP";
    const string PPK_IAP_THISWEEK = "thisWeekIAP";
    const string PPK_IAP_LASTWEEK = "lastWeekIAP";
    const string PPK_IAP_THISMONTH = "thisMonthIAP";
    const string PPK_IAP_LASTMONTH = "lastMonthIAP";

    /// <summary>
    /// serverCommand is a dictionary column read in ParseLoginAndPlay; its "rewards" entry holds a
    /// list that is passed to the special reward popup.
    /// </summary>
    const string PPK_SERVER_COMMAND = "serverCommand";
    const string SERVER_COMMAND_REWARD_KEY = "rewards";

// Secondary Server Object Keys
    const string PSK_CLASS_NAME = "PlayerDataSecondary";
    /// <summary>
    /// Columns of the secondary object, which the primary object links to through its
    /// secondaryObjectId pointer column.
    /// </summary>
    const string PSK_FIRST_PLAYED_DATE = "firstPlayedDate";
    const string PSK_LAST_PLAYED_DATE = "lastPlayedDate";
    const string PSK_THEME = "theme";
    const string PSK_THEME_DETAILS = "themeDetails";
    const string PSK_LEVEL_UP_HISTORY = "levelUpHistory";
    const string PSK_BOOSTER = "booster";
    const string PSK_HUD_BONUS_TIME = "hudBonusTime";
    const string PSK_FIRST_INSTALL_VERSION = "firstInstallVersion";
    const string PSK_STATS_DATA = "statsData";
    const string PSK_STATS_GENERAL_INFO = "stats_GeneralInfo";
    const string PSK_STATS_TOTAL_PLAY_DURATION = "stats_TotalPlayedDuration";
    const string PSK_STATS_LONGEST_SESSION_LENGTH = "stats_LongestSessionLength";
    const string PSK_STATS_LAST_SESSION_LENGTH = "stats_LastSessionLength";
    const string PSK_ACHIEVEMENT_DATA = "achievementData";
    const string PSK_DAILY_BONUS = "dailyBonus";

    /// <summary>
    /// PlayerPrefs keys on the device. The object ID and upload time are written only after a
    /// successful save, and the user ID and name are written on each successful login.
    /// </summary>
    const string PK_LAST_LOGIN_USER_OBJECT_ID = "PlayerData_ParseObjectID";
    const string PK_LAST_UPLOAD_TIME = "PlayerData_UploadTime";
    const string PK_LOGGEDIN_USERID = "PlayerData_LastLoginUserID";
    const string PK_LOGGEDIN_USERNAME = "PlayerData_LastLoginUserName";

    /// <summary>
    /// Last signed-in user ID kept in PlayerPrefs; reads as an empty string when never set.
    /// IsSameUserAgain compares it with the current user.
    /// </summary>
    public string LastLoginUserID{
        get{
            return PlayerPrefs.GetString(PK_LOGGEDIN_USERID);
        }
        set{
            PlayerPrefs.SetString(PK_LOGGEDIN_USERID, value);
        }
    }

    public string LastLoginUserName{
        get{
            return PlayerPrefs.GetString(PK_LOGGEDIN_USERNAME);
        }
        set{
            PlayerPrefs.SetString(PK_LOGGEDIN_USERNAME, value);
        }
    }
    /// <summary>
    /// Returns the text before the first space, for example "Ann Lee" gives "Ann". Null, empty,
    /// single-word names, and names that start with a space (index 0) come back unchanged.
    /// </summary>
    string ExtractFirstName(string strDisplayName)
    {
        string strFirstName = strDisplayName;
        
        if(!string.IsNullOrEmpty(strDisplayName))
        {
            int spaceIndex = strDisplayName.IndexOf(" ");
            
            if (spaceIndex > 0)
            {
                strFirstName = strDisplayName.Substring(0, spaceIndex);
            }
        }
        
        return strFirstName;
    }

    /// <summary>
    /// True while a sync is running; it reads the same flag that keeps ExecuteActions looping and
    /// that makes SaveDataToServer refuse to save.
    /// </summary>
    public bool IsFetchInProgress{
        get{
            return m_bIsSyncInProgress;
        }
    }

    #endregion
    #region INBUILT UNITY METHODS

    /// <summary>
    /// Keeps a single instance that survives scene loads, so sync state and cached server objects
    /// carry over from the splash scene into the game scene.
    /// </summary>
    void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    // Use this for initialization
    void Start() 
    {
        ObsatixLogger.Log("PlayerDataSyncManager::Start() Called");
        // The queue must exist before CheckAndSyncPlayerData runs, because the task callbacks and
        // ExecuteActions both use it.
        actionQueue = new Queue<Action>();
        m_currentDeviceID = SystemInfo.deviceUniqueIdentifier;
        // m_genericPopupGO must already be set at this point; in scene 1 SetGenericPopupOfSlotGame
        // can fill it in later only when it is still null.
        m_genericPopupObj = m_genericPopupGO.GetComponent<GenericPopup>();
    }

    /// <summary>
    /// Takes the popup and overlay objects from the SlotGame component, but only when no popup is
    /// set yet and the game reference exists, so inspector-set objects are never replaced.
    /// </summary>
    public void SetGenericPopupOfSlotGame(){
        if(m_genericPopupGO == null && GameController.Instance.GameRefObject != null){
            m_genericPopupGO = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_genericPopupGO;
            m_genericPopupObj = m_genericPopupGO.GetComponent<GenericPopup>();
            m_overlayGO = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_popupOverlay;
        }
    }

    void OnLevelWasLoaded(int level)
    {
        // Scene 1 is the scene where ParseLoginAndPlay saves at once; a save requested while scene
        // 0 was loaded was deferred to this point through m_bSaveToServerPending.
        if (level == 1)
        {
            if (m_bSaveToServerPending)
            {
                ObsatixLogger.Log("PlayerDataSyncManager::OnLevelWasLoaded() m_bSaveToServerPending is TRUE. Calling SaveDataToServer with 1s Delay");
                // Invoke by name reaches the parameterless SaveDataToServer, so this save is not
                // forced and still obeys the upload interval and the other guards.
                Invoke("SaveDataToServer", 1.0f);
                m_bSaveToServerPending = false;
            }
            SetGenericPopupOfSlotGame();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        ObsatixLogger.Log("PlayerDataSyncManager::OnApplicationPause() called. pauseStatus = " + pauseStatus);
    }

    #endregion
    #region PRIVATE METHODS

    #region INITIAL CHECK, FETCH AND SYNC


    /// <summary>
    /// Main-thread pump for the queue. It runs at most one queued action every 0.05 s, so three
    /// queued steps take about 0.15 s. It stops once ReportSyncComplete clears m_bIsSyncInProgress,
    /// and anything still queued waits for the next sync's coroutine.
    /// </summary>
    IEnumerator ExecuteActions()
    {
        ObsatixLogger.Log("PlayerDataSyncManager::ExecuteActions CR Started");
        while(m_bIsSyncInProgress)
        {
            if(actionQueue.Count > 0){
                Action methodToInvoke = actionQueue.Dequeue();
                methodToInvoke();
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Entry point of a sync. The coroutine must be started before the query, because the query
    /// callback delivers its results only through actionQueue.
    /// </summary>
    public void CheckAndSyncPlayerData()
    {
        ObsatixLogger.Log("Thread debug: CheckAndSyncPlayerData running on: thread " + Thread.CurrentThread.ManagedThreadId);
        
        if (!ConfigManager.Instance.IsDataSyncEnabled)
        {
            ObsatixLogger.Log("PlayerDataSyncManager::CheckAndSyncPlayerData - NOT STARTED! DATA SYNC IS OFF");
            ReportSyncComplete(false, DataSyncError.NoError);
            return;
        }

        if (GameStatsManager.Instance.IsHacker)
        {
            ObsatixLogger.Log("PlayerDataSyncManager ::InitiateDataSync()  - NOT INITIALIZING! HACKER");
            ReportSyncComplete(false, DataSyncError.Hacker);
            return;
        }

        m_bIsSyncInProgress = true;
        StartCoroutine(ExecuteActions());

        bool useObjectID = false;

        // A stored object ID exists only after a successful save on this device, so its absence
        // marks the device as new. A lookup by object ID is used only when the config allows it
        // and the signed-in user matches the stored one; otherwise the lookup is by player ID.
        if (PlayerPrefs.HasKey(PK_LAST_LOGIN_USER_OBJECT_ID))
        {
            m_bIsNewDevice = false;
            if (ConfigManager.Instance.DataSyncIsUseObjectId)
            {
                if (IsSameUserAgain())
                {
                    useObjectID = true;
                }
            }
        }
        else
        {
            m_bIsNewDevice = true;
        }

        FetchParseDataAndSync(useObjectID);
    }

    /// <summary>
    /// Sends one name/value pair to Flurry under "DataSyncEvents". When the Google Analytics
    /// wrapper exists, it also sends the pair as an event action joined with " - ", for example
    /// "SyncStarted - OU-ND".
    /// </summary>
    void LogAnalyticsEvent(string strEventParamName, string strEventParamValue)
    {
        Dictionary<string, string> eventDictionary = new Dictionary<string, string>();
        eventDictionary.Add(strEventParamName, strEventParamValue);
        Flurry.logEvent("DataSyncEvents", eventDictionary);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory("DataSync")
            .SetEventAction(String.Format("{0} - {1}",strEventParamName,strEventParamValue))
            );
        }


    }

    void FetchParseDataAndSync(bool useObjectID)
    {
        ObsatixLogger.Log("Thread debug: FetchParseDataAndSync() running on: thread " + Thread.CurrentThread.ManagedThreadId);
        ParseQuery<ParseObject> findUserQuery = null;

        if (useObjectID)
        {
            ObsatixLogger.Log("PlayerDataSyncManager::FetchParseDataAndSync() Using Object ID for query");
            findUserQuery = ParseObject.GetQuery(PPK_CLASS_NAME).WhereEqualTo("objectId", PlayerPrefs.GetString(PK_LAST_LOGIN_USER_OBJECT_ID));
        }
        else
        {
            ObsatixLogger.Log("PlayerDataSyncManager::FetchParseDataAndSync() Using GP User ID for query");
            findUserQuery = ParseObject.GetQuery(PPK_CLASS_NAME).WhereEqualTo(PPK_PLAYER_ID, GPServicesManager.Instance.GPSUserId);
        }

        ObsatixLogger.Log("PlayerDataSyncManager::FetchParseDataAndSync() Finding user on server.....");

        // The continuation may run off Unity's main thread. So apart from reading the result and
        // comparing versions, it only enqueues the next step for ExecuteActions to run.
        findUserQuery.FirstAsync().ContinueWith(findUserTask =>
        {
            ObsatixLogger.Log("PlayerDataSyncManager::FetchParseDataAndSync()  query.FirstAsync().ContinueWith callback");
            if (!findUserTask.IsFaulted)
            {
                ObsatixLogger.Log("PlayerDataSyncManager::FetchParseDataAndSync() OLD_USER" );
                m_parsePlayerObject = findUserTask.Result;

                int nSynVersion = m_parsePlayerObject.Get<int>(PPK_DATA_VERSION);
                
                // A server row written by a newer data version is never applied. For example,
                // server version 3 against device version 2 fails with DataVersionHigh, while
                // equal versions go ahead.
                if (nSynVersion > D88Utils.GetSyncDataVersionOnDevice())
                {
                    ObsatixLogger.Log("PlayerDataSyncManager::FetchParseDataAndSync() SYNC NOT DONE - Server Data Version > Device Data Version");
                    actionQueue.Enqueue( () => { ReportSyncComplete(false, DataSyncError.DataVersionHigh); } );
                    return;
                }

                if(m_bIsNewDevice){
                    ObsatixLogger.Log("PlayerDataSyncManager::FetchParseDataAndSync() NEW_DEVICE");
                    actionQueue.Enqueue(HandleOldUserNewDeviceCase);
                }
                else
                {
                    ObsatixLogger.Log("PlayerDataSyncManager::FetchParseDataAndSync() OLD_DEVICE");
                    actionQueue.Enqueue(HandleOldUserOldDeviceCase);
                }

               
            }
            else
            {
                ObsatixLogger.Log("PlayerDataSyncManager::FetchParseDataAndSync() findUserTask.IsFaulted. Exception: " + findUserTask.Exception);
                // Every faulted lookup goes down the new-user path; that handler probes
                // connectivity to tell an offline device from a player with no row.
                actionQueue.Enqueue(CheckInternetAndHandleNewUserCases);
            }

        });

        ObsatixLogger.Log("PlayerDataSyncManager::FetchParseDataAndSync() End");
    }

    /// <summary>
    /// Clearing m_bIsSyncInProgress ends the ExecuteActions loop and allows SaveDataToServer again.
    /// On an error code, both cached objects are dropped so that no later save can push a
    /// half-synced state, and a SyncFailed analytics event is logged.
    /// </summary>
    void ReportSyncComplete(bool bSuccess, DataSyncError errorCode = DataSyncError.NoError)
    {
        ObsatixLogger.Log("PlayerDataSyncManager::ReportSyncComplete() bSuccess:" + bSuccess + " errorCode: " + errorCode.ToString());
        m_bIsSyncInProgress = false;
        OnSyncCompleted(bSuccess, errorCode);

        if (errorCode != DataSyncError.NoError)
        {
            m_parsePlayerObject = null;
            m_parsePlayerSecondaryData = null;
            LogAnalyticsEvent("SyncFailed",errorCode.ToString());
        }

        ObsatixLogger.Log("PlayerDataSyncManager::ReportSyncComplete() End");

    }

    #region CHECK CASES

    /// <summary>
    /// Runs when the row exists and this device has synced before. If a different user signed in,
    /// the player is asked about switching. If the same user last played on another device, the
    /// server data is fetched. If on this device, the player logs straight in unless the server set
    /// forceRecover.
    /// </summary>
    void HandleOldUserOldDeviceCase()
    {
        if (IsSameUserAgain())
        {
            ObsatixLogger.Log("PlayerDataSyncManager::HandleOldUserOldDeviceCase() Same User as previous one");
            if (IsLastDeviceIdCurrentDeviceMatch())
            {
                ObsatixLogger.Log("PlayerDataSyncManager::HandleOldUserOldDeviceCase() User played last session on current device");

                bool bForceRecoverFlag = false;
                // A missing forceRecover column is only logged, and the flag stays false, so the
                // player logs in without a fetch.
                if (!m_parsePlayerObject.TryGetValue<bool>(PPK_FORCE_RECOVER,out bForceRecoverFlag))
                {
                    ObsatixLogger.LogError("PlayerDataSyncManager::HandleOldUserOldDeviceCase() PPK_FORCE_RECOVER could not get fetched Please check");
                }

                if(bForceRecoverFlag){
                    ObsatixLogger.Log("PlayerDataSyncManager::HandleOldUserOldDeviceCase() Force Recover is ON. Need to Fetch Data");
                    LogAnalyticsEvent("SyncStarted","OU-OD-Force");
                    // Fetch with bSaveToServerASAP true, so the recovered data is written back and
                    // ParseLoginAndPlay clears forceRecover on the server.
                    FetchUserDataFromParse(true,false);
                }
                else{
                    ObsatixLogger.Log("PlayerDataSyncManager::HandleOldUserOldDeviceCase() Login and play....");
                    LogAnalyticsEvent("SyncStarted","OU-OD-SameDevice");
                    actionQueue.Enqueue(() => {ParseLoginAndPlay(false, false);});
                }
            }
            else
            {
                ObsatixLogger.Log("PlayerDataSyncManager::HandleOldUserOldDeviceCase() User played last session on different device. Need to fetch data.");
                LogAnalyticsEvent("SyncStarted","OU-OD-DiffDevice");
                // The fetch only starts an async task. The multi-device flag below is set on the
                // cached object at once, and a later SaveDataToServer stores it.
                FetchUserDataFromParse(false,false);
                m_parsePlayerObject[PPK_PLAYER_ISMULTIDEVICE] = true;
            }
        }
        else
        {
            ObsatixLogger.Log("PlayerDataSyncManager::HandleOldUserOldDeviceCase() Different user from last logged in user. Ask to retrieve data");
            LogAnalyticsEvent("SyncStarted","OU-OD-SwitchUser");
            actionQueue.Enqueue(() => { WantToSwipeSwitchedUser(false); });
        }
    }

    /// <summary>
    /// Row exists but this device never synced: the merge popup lets the player choose between
    /// server and device data.
    /// </summary>
    void HandleOldUserNewDeviceCase()
    {
        ObsatixLogger.Log("PlayerDataSyncManager::HandleOldUserNewDeviceCase() NEW_DEVICE");
        ObsatixLogger.Log("PlayerDataSyncManager::HandleOldUserNewDeviceCase() Ask user to retrieve/merge data. Passing to unity main thread..");
        actionQueue.Enqueue(WantToRetrieveWithMerge);
        LogAnalyticsEvent("SyncStarted","OU-ND");
    }

    /// <summary>
    /// Reached only through the queue, so it runs on the main thread. The connectivity check
    /// returns its result directly, which makes the coroutine wait for it.
    /// </summary>
    void CheckInternetAndHandleNewUserCases()
    {
        ObsatixLogger.Log("PlayerDataSyncManager::CheckInternetAndHandleNewUserCases Called");
        bool isConnectedToInternet = true;
        
       
        isConnectedToInternet = D88Utils.IsConnectedToInternet("http://google.com", 5000);
        
        if (isConnectedToInternet)
        {
            ObsatixLogger.Log("PlayerDataSyncManager::CheckInternetAndHandleNewUserCases INTERNET ON. MakeNewUserProfile and proceed");
            // The new profile is built before branching, so both follow-up handlers find a
            // non-null m_parsePlayerObject; nothing is saved until SaveDataToServer.
            MakeNewUserProfile();
            if (m_bIsNewDevice)
            {
                actionQueue.Enqueue(HandleNewUserNewDeviceCase);
            }
            else
            {
                actionQueue.Enqueue(HandleNewUserOldDeviceCase);
            }
        }
        else
        {
            ObsatixLogger.Log("PlayerDataSyncManager::CheckInternetAndHandleNewUserCases INTERNET OFF. Report failure");
            actionQueue.Enqueue( () => { ReportSyncComplete(false, DataSyncError.NoInternet); } );
        }
    }

    /// <summary>
    /// New server player on a device that synced before. If another user last signed in here, local
    /// data belongs to that user and the player is asked before erasing it. Otherwise the device
    /// data is uploaded as the new row.
    /// </summary>
    void HandleNewUserOldDeviceCase()
    {
        if (!IsSameUserAgain())
        {
            actionQueue.Enqueue(() => { WantToSwipeSwitchedUser(true); });
            LogAnalyticsEvent("SyncStarted","NU-OD-SwitchUser");
        }
        else
        {
            actionQueue.Enqueue(() => { ParseLoginAndPlay(false, true); });
            LogAnalyticsEvent("SyncStarted","NU-OD-SameUser");
        }
    }

    void HandleNewUserNewDeviceCase()
    {  
        actionQueue.Enqueue(() => { ParseLoginAndPlay(false, true); });
        LogAnalyticsEvent("SyncStarted","NU-ND");
    }


    #endregion

    #region WANT TO POPUPS & ANSWER

    #region SWIPE DATA OF SWITCHED USER

    /// <summary>
    /// Shows a yes/no popup. bNewUser true asks to erase the previous user's local data; false asks
    /// to replace it with the current user's server data. The answers go to the handler methods
    /// whose names are passed to the popup as strings, so renaming them would disconnect the
    /// buttons.
    /// </summary>
    void WantToSwipeSwitchedUser(bool bNewUser)
    {
        ObsatixLogger.Log("PlayerDataSyncManager::WantToSwipeSwitchedUser()  called");
        
        // In scene 1 the slot game closes its own popups and prepares for this one; in other
        // scenes a plain overlay is shown instead.
        if(Application.loadedLevel == 1)
        {
            GameController.Instance.GameRefObject.GetComponent<SlotGame>().ForceCloseAndEnableDataSyncPopup();
        }
        else{
            m_overlayGO.SetActive(true);
        }

        if (bNewUser)
        {
            m_genericPopupObj.ShowPopupWithtwoBtns(gameObject,
            "Erase Previous Score?",
            String.Format("{0}'s Last Score \n on this device will be erased!\nContinue?",ExtractFirstName(LastLoginUserName)),
            "NO",
            "YES",
            "OnSwipeLastUserDataPopupNo",
            "OnSwipeLastUserDataPopupYes",
            GenericPopup.Theme.Theme3);
            LogAnalyticsEvent("SwipeUserPopup","NewUser");
        }
        else
        {
            m_genericPopupObj.ShowPopupWithtwoBtns(gameObject,
            "Erase & Sync Scores?",
            String.Format("{0}, Your Server\nScore Will Replace\n{1}'s Score!\nContinue Sync?",ExtractFirstName(GPServicesManager.Instance.GPSDisplayName),ExtractFirstName(LastLoginUserName)),
            "NO",
            "YES",
            "OnSwipeLastUserDataPopupNo",
            "OnRetrieveSwitchedUserYes",
            GenericPopup.Theme.Theme3);
            LogAnalyticsEvent("SwipeUserPopup","ExistingUser");
        }
    }

    /// <summary>
    /// Erases local progress, then the queued ParseLoginAndPlay(true, true) uploads the fresh state
    /// under the current user and refreshes the game.
    /// </summary>
    void OnSwipeLastUserDataPopupYes()
    {
        ObsatixLogger.Log("PlayerDataSyncManager::OnSwipeLastUserDataPopupYes()  User want to RESET Old Player Data");
        if(Application.loadedLevel == 1)
        {
            GameController.Instance.GameRefObject.GetComponent<SlotGame>().OnCloseDataSyncPopup();
        }
        else{
            m_overlayGO.SetActive(false);
        }
        m_genericPopupObj.ClosePopup();
        ResetPlayerprefPlayerDataAndContinue(true);
        LogAnalyticsEvent("SwipeUserAction","Yes-NewUser");
    }

    /// <summary>
    /// Fetches the current user's server data, overwrites local data without merging, and saves it
    /// back as soon as login finishes.
    /// </summary>
    void OnRetrieveSwitchedUserYes()
    {
        ObsatixLogger.Log("PlayerDataSyncManager::OnRetrieveSwitchedUserYes()  User wants to retrieve data from server and RESET Old player. Fetching data.");
        if(Application.loadedLevel == 1)
        {
            GameController.Instance.GameRefObject.GetComponent<SlotGame>().OnCloseDataSyncPopup();
        }
        else{
            m_overlayGO.SetActive(false);
        }
        m_genericPopupObj.ClosePopup();
        FetchUserDataFromParse(true);
        LogAnalyticsEvent("SwipeUserAction","Yes-ExistingUser");

    }

    /// <summary>
    /// Declining signs the player out completely. The cached objects are cleared here because
    /// ReportSyncComplete with NoError does not clear them, and SaveDataToServer then refuses to
    /// save.
    /// </summary>
    void OnSwipeLastUserDataPopupNo()
    {
        if(Application.loadedLevel == 1)
        {
            GameController.Instance.GameRefObject.GetComponent<SlotGame>().OnCloseDataSyncPopup();
        }
        else{
            m_overlayGO.SetActive(false);
        }
        m_genericPopupObj.ClosePopup();
        m_bIsLoggedInParse = false;
        m_parsePlayerObject = null;
        m_parsePlayerSecondaryData = null;
        GPServicesManager.Instance.Logout();
        Toast.GetInstance.ShowToast("You Have Been Signed Out...", 0.75f, 2f, 2f);
        ReportSyncComplete(false, DataSyncError.NoError);
        LogAnalyticsEvent("SwipeUserAction","No");

    }
    #endregion

    #region MERGE OLD AND NEW USER SCORES

    /// <summary>
    /// Fills the merge popup with device totals and server totals. A server field missing from the
    /// row leaves its text object as it already was.
    /// </summary>
    void WantToRetrieveWithMerge(){
        ObsatixLogger.Log("PlayerDataSyncManager::WantToRetrieveWithMerge()  called");
        m_mergePopupGO.SetActive(true);
        
        if(Application.loadedLevel == 1)
        {
            GameController.Instance.GameRefObject.GetComponent<SlotGame>().ForceCloseAndEnableDataSyncPopup();
        }
        else{
            m_overlayGO.SetActive(true);
        }

        m_mergePopupDeviceCoinsTextGO.GetComponent<TextMesh>().text = D88Utils.GetCustomLongOrFormattedCurrency(GameSaveManager.Instance.TotalCoins, 99999);
        m_mergePopupDeviceCandyTextGO.GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(GameSaveManager.Instance.TotalCandy);

        if (m_parsePlayerObject.ContainsKey(PPK_TOTAL_COINS))
        {
            long lServerCoins = m_parsePlayerObject.Get<long>(PPK_TOTAL_COINS);
            m_mergePopupServerCoinsTextGO.GetComponent<TextMesh>().text = D88Utils.GetCustomLongOrFormattedCurrency(lServerCoins, 99999);
        }

        if (m_parsePlayerObject.ContainsKey(PPK_TOTAL_CANDY))
        {
            m_mergePopupServerCandyTextGO.GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_parsePlayerObject.Get<long>(PPK_TOTAL_CANDY));
        }

        LogAnalyticsEvent("SyncScorePopup","OldUser-NewDevice");

    }

    /// <summary>
    /// Fetches server data with merging requested. ChangePlayerprefPlayerDataAndContinue adds the
    /// totals only when the device has at least 25 spins; otherwise server values simply replace
    /// local ones.
    /// </summary>
    void OnRetrieveMergeServer(){
        ObsatixLogger.Log("PlayerDataSyncManager::OnRetrieveMergeServer()  User Wants to Retrieve Data from server. Close Popup & Fetch data.");
        if(Application.loadedLevel == 1)
        {
            GameController.Instance.GameRefObject.GetComponent<SlotGame>().OnCloseDataSyncPopup();
        }
        else{
            m_overlayGO.SetActive(false);
        }

        m_mergePopupGO.SetActive(false);
        FetchUserDataFromParse(true, bMergeLocalData:true);
        LogAnalyticsEvent("SyncUserAction","Server-Yes");


    }

    /// <summary>
    /// Keeps device data. ParseLoginAndPlay(false, true) uploads it, and SaveDataToServer
    /// overwrites the server's coins, level and other fields with local values.
    /// </summary>
    void OnRetrieveMergeDevice()
    {
        ObsatixLogger.Log("PlayerDataSyncManager::OnRetrieveMergeDevice() User Does not want to retrieve. Reset Local Scores To Default");
        if(Application.loadedLevel == 1)
        {
            GameController.Instance.GameRefObject.GetComponent<SlotGame>().OnCloseDataSyncPopup();
        }
        else{
            m_overlayGO.SetActive(false);
        }
        m_mergePopupGO.SetActive(false);
        actionQueue.Enqueue( () => { ParseLoginAndPlay(false, true); });//save device data to server
        LogAnalyticsEvent("SyncUserAction","KeepDevice-No");

    }

    #endregion

    #region ARE SAME CHECK
    /// <summary>
    /// False when the row has no deviceID column; otherwise true only for an exact string match
    /// with this device's unique identifier.
    /// </summary>
    bool IsLastDeviceIdCurrentDeviceMatch()
    {
        bool bIsCurrentDeviceMatched = false;
        string strLastDeviceId = string.Empty;

        if (m_parsePlayerObject.TryGetValue<string>(PPK_DEVICE_ID, out strLastDeviceId))
        {
            if (m_currentDeviceID.CompareTo(strLastDeviceId) == 0)
            {
                bIsCurrentDeviceMatched = true;
            }
        }

        return bIsCurrentDeviceMatched;
    }

    /// <summary>
    /// Compares the stored last user ID with the current one. On a device with no stored ID the
    /// empty string never matches a real user ID, so the result is false.
    /// </summary>
    bool IsSameUserAgain()
    {
        bool bIsSameUser = false;
        if (LastLoginUserID.CompareTo(GPServicesManager.Instance.GPSUserId) == 0)
        {
            bIsSameUser = true;
        }
        return bIsSameUser;
    }
    #endregion

    #region RESET ON SERVER & LOCALLY
    /// <summary>
    /// Puts starting values on the cached server object only; nothing here saves it, and local
    /// PlayerPrefs are not touched.
    /// </summary>
    void ResetUserDataOnParseServer()
    {
        ObsatixLogger.Log("PlayerDataSyncManager::ResetUserDataOnParseServer()  Resetting all user data on ParseObject");
        m_parsePlayerSecondaryData = m_parsePlayerObject.Get<ParseObject>(PPK_SECONDARY_OBJECT_ID);
        m_parsePlayerObject[PPK_TOTAL_COINS] = ConfigManager.Instance.StartingBalance;
        m_parsePlayerObject[PPK_TOTAL_CANDY] = ConfigManager.Instance.StartingCandyBalance;
        m_parsePlayerObject[PPK_LEVEL] = 1;
        m_parsePlayerObject[PPK_XP] = 0;
        m_parsePlayerObject[PPK_TIER] = 0;
        m_parsePlayerObject[PPK_TOTALSPINS] = 0;
        m_parsePlayerObject[PPK_IAP_TOTAL] = 0;
        m_parsePlayerObject[PPK_IAP_THISWEEK] = 0;
        m_parsePlayerObject[PPK_IAP_LASTWEEK] = 0;
        m_parsePlayerObject[PPK_IAP_THISMONTH] = 0;
        m_parsePlayerObject[PPK_IAP_LASTMONTH] = 0;
    }

     /// <summary>
     /// Resets local progress to starting values. Level, XP and tier go through LevelManager when
     /// it exists, otherwise straight to the PlayerPrefs keys it would use. History, theme details,
     /// stats, achievements, daily bonus and boosters are deleted. The login step is queued so it
     /// runs on a later pump tick.
     /// </summary>
     void ResetPlayerprefPlayerDataAndContinue(bool refreshGame)
    {
        ObsatixLogger.Log("PlayerDataSyncManager::ResetUserDataOnParseServer() Reset data on devive");
        GameSaveManager.Instance.TotalCoins = ConfigManager.Instance.StartingBalance;
        GameSaveManager.Instance.TotalCandy = ConfigManager.Instance.StartingCandyBalance;
        GameSaveManager.Instance.Theme = Theme.Fun_Fair;
        GameSaveManager.Instance.WelcomeScreenShowed = 0;

        if (LevelManager.Instance != null)
        {
            LevelManager.Instance.CurrentLevel = initialLevel;
            LevelManager.Instance.TotalXP = initialXP;
            LevelManager.Instance.CurrentTier = PlayerLevelTier.Tier1;
        }
        else
        {
            PlayerPrefs.SetInt("LEVEL", initialLevel);
            PlayerPrefs.SetInt("XP", initialXP);
            PlayerPrefs.SetInt("TIER", (int)PlayerLevelTier.Tier1);
        }

        PlayerPrefs.DeleteKey("LEVEL_HISTORY");

        PlayerPrefs.DeleteKey("ThemeDetails");
        GameStatsManager.Instance.DeleteStatsPlayerPref();
        GameStatsManager.Instance.StatsDataForSyncing = "";
        PlayerPrefs.DeleteKey("ACHStatus");
        DailyBonus.DeleteDailyBonusPlayerPref();
        BoosterManager.ResetBoosterPlayerPref();

        actionQueue.Enqueue(() => { ParseLoginAndPlay(refreshGame, refreshGame); });
    }
    #endregion

    #region FETCH & SAVE DATA TO/FROM PARSE SERVER

    /// <summary>
    /// Loads the secondary object through the primary's pointer, then applies it locally. If the
    /// pointer column is missing, the current m_parsePlayerSecondaryData is used as is, so it must
    /// already be set.
    /// </summary>
    void FetchUserDataFromParse(bool bSaveToServerASAP, bool bMergeLocalData = false)
    {
        if ((m_parsePlayerObject.ContainsKey(PPK_SECONDARY_OBJECT_ID)))
        {
             m_parsePlayerSecondaryData = m_parsePlayerObject.Get<ParseObject>(PPK_SECONDARY_OBJECT_ID);   
        }

        ObsatixLogger.Log("PlayerDataSyncManager::FetchUserDataFromParse() Fetching user full data......");

        // FetchIfNeededAsync loads the linked object's fields only if they are not loaded yet. The
        // continuation only logs, then enqueues either the write to device or a ServerDataError
        // failure.
        m_parsePlayerSecondaryData.FetchIfNeededAsync().ContinueWith(fetchTask =>
        {
            if (!fetchTask.IsFaulted)
            {
                ObsatixLogger.Log("PlayerDataSyncManager::FetchUserDataFromParse() - Seconday Data Fetched");
                ObsatixLogger.Log("Player data: " +
                "\n Total Coin: " + m_parsePlayerObject.Get<long>(PPK_TOTAL_COINS) +
                "\n Total Candy: " + m_parsePlayerObject.Get<int>(PPK_TOTAL_CANDY) +
                "\n Level: " + m_parsePlayerObject.Get<int>(PPK_LEVEL) +
                "\n XP: " + m_parsePlayerObject.Get<int>(PPK_XP) +
                "\n Tier: " + m_parsePlayerObject.Get<int>(PPK_TIER) +

                "\n Theme: " + m_parsePlayerSecondaryData.Get<int>(PSK_THEME) +
                "\n statsData: " + m_parsePlayerSecondaryData.Get<string>(PSK_STATS_DATA) +
                "\n LevelUpHistory: " + m_parsePlayerSecondaryData.Get<string>(PSK_LEVEL_UP_HISTORY));

                ObsatixLogger.Log("PlayerDataSyncManager::FetchUserDataFromParse() Write fetched data in device");

                actionQueue.Enqueue(() => { ChangePlayerprefPlayerDataAndContinue(bSaveToServerASAP, bMergeLocalData); });
            }
            else
            {
                ObsatixLogger.Log("PlayerDataSyncManager::FetchUserDataFromParse() - Seconday Data Fetch FAILED!");
                actionQueue.Enqueue(() => { ReportSyncComplete(false, DataSyncError.ServerDataError); } );

            }

        });
    }

    /// <summary>
    /// Writes fetched server values into local storage, field by field, skipping columns the row
    /// lacks. With merging active, coins, candy, XP and boosters are added to local values while
    /// level, tier and theme are replaced. For example, 10,000 device coins with 30 spins plus
    /// 50,000 server coins gives 60,000; with 20 spins it gives 50,000.
    /// </summary>
    void ChangePlayerprefPlayerDataAndContinue(bool bSaveDataToServerASAP, bool bMergeLocalData)
    {
        ObsatixLogger.Log("PlayerDataSyncManager::ChangePlayerprefPlayerDataAndContinue() called. Writing fetched data to device.....");

        bool bAddCoinsCandyXP = false;

        if(bMergeLocalData && GameStatsManager.Instance.TotalSpins >= 25) //Data must have at least 25 spins to trigger Merge
        {
            ObsatixLogger.Log("PlayerDataSyncManager::ChangePlayerprefPlayerDataAndContinue() bAddCoinsCandyXP = TRUE");
            bAddCoinsCandyXP = true;
        }

        if (m_parsePlayerObject.ContainsKey(PPK_TOTAL_COINS))
        {
            if(bAddCoinsCandyXP)
                GameSaveManager.Instance.TotalCoins += m_parsePlayerObject.Get<long>(PPK_TOTAL_COINS);
            else
                GameSaveManager.Instance.TotalCoins = m_parsePlayerObject.Get<long>(PPK_TOTAL_COINS);
        }

        if (m_parsePlayerObject.ContainsKey(PPK_TOTAL_CANDY))
        {
            if(bAddCoinsCandyXP)
                GameSaveManager.Instance.TotalCandy += m_parsePlayerObject.Get<long>(PPK_TOTAL_CANDY);
            else
                GameSaveManager.Instance.TotalCandy = m_parsePlayerObject.Get<long>(PPK_TOTAL_CANDY);
        }

        if (m_parsePlayerSecondaryData.ContainsKey(PSK_THEME))
        {
            GameSaveManager.Instance.Theme = (Theme)m_parsePlayerSecondaryData.Get<int>(PSK_THEME);
        }

        // Marks the welcome screen as seen, so a player restored from the server does not get the
        // first-run welcome again.
        GameSaveManager.Instance.WelcomeScreenShowed = 1;

        if (m_parsePlayerSecondaryData.ContainsKey(PSK_THEME_DETAILS))
        {
            LobbyScreen.ThemeDetailsInPlayerPref = m_parsePlayerSecondaryData.Get<string>(PSK_THEME_DETAILS);
        }

        // LevelManager may not exist yet, for instance on the splash scene; the else branch writes
        // the same values straight into the PlayerPrefs keys it reads.
        if (LevelManager.Instance != null)
        {
            if (m_parsePlayerObject.ContainsKey(PPK_LEVEL))
            {
                LevelManager.Instance.CurrentLevel = m_parsePlayerObject.Get<int>(PPK_LEVEL);
            }

            if (m_parsePlayerObject.ContainsKey(PPK_XP))
            {
                if(bAddCoinsCandyXP)
                {
                    LevelManager.Instance.TotalXP += m_parsePlayerObject.Get<int>(PPK_XP);
                }
                else
                {
                    LevelManager.Instance.TotalXP = m_parsePlayerObject.Get<int>(PPK_XP);
                }
            }

            if (m_parsePlayerObject.ContainsKey(PPK_TIER))
            {
                LevelManager.Instance.CurrentTier = (PlayerLevelTier)m_parsePlayerObject.Get<int>(PPK_TIER);
            }
        }
        else
        {
            if (m_parsePlayerObject.ContainsKey(PPK_LEVEL))
            {
                PlayerPrefs.SetInt("LEVEL", m_parsePlayerObject.Get<int>(PPK_LEVEL));
            }

            if (m_parsePlayerObject.ContainsKey(PPK_XP))
            {
                if(bAddCoinsCandyXP)
                {
                   
                    PlayerPrefs.SetInt("XP", (PlayerPrefs.GetInt("XP") + m_parsePlayerObject.Get<int>(PPK_XP)));
                }
                else
                {
                    PlayerPrefs.SetInt("XP", m_parsePlayerObject.Get<int>(PPK_XP));
                }
            }

            if (m_parsePlayerObject.ContainsKey(PPK_TIER))
            {
                PlayerPrefs.SetInt("TIER", m_parsePlayerObject.Get<int>(PPK_TIER));
            }
        }

        if (m_parsePlayerSecondaryData.ContainsKey(PSK_LEVEL_UP_HISTORY))
        {
            PlayerPrefs.SetString("LEVEL_HISTORY", m_parsePlayerSecondaryData.Get<string>(PSK_LEVEL_UP_HISTORY));
        }

        if (m_parsePlayerSecondaryData.ContainsKey(PSK_BOOSTER))
        {
            Dictionary<string, object> boosterSaveData = m_parsePlayerSecondaryData.Get<Dictionary<string, object>>(PSK_BOOSTER);
           
            BoosterManager.ConvertServerDictionaryToBoosters(boosterSaveData, bAddCoinsCandyXP);
        }

        if (m_parsePlayerSecondaryData.ContainsKey(PSK_STATS_DATA))
        {
            GameStatsManager.Instance.StatsDataForSyncing = m_parsePlayerSecondaryData.Get<string>(PSK_STATS_DATA);
        }

        if (m_parsePlayerSecondaryData.ContainsKey(PSK_STATS_GENERAL_INFO))
        {
            Dictionary<string, object> statsDictionary = m_parsePlayerSecondaryData.Get<Dictionary<string, object>>(PSK_STATS_GENERAL_INFO);
            GameStatsManager.Instance.SaveServerDictionaryToPrefs(statsDictionary);
        }

        if (m_parsePlayerSecondaryData.ContainsKey(PSK_ACHIEVEMENT_DATA))
        {
            AchievementsManager.SetAchievementInfo(m_parsePlayerSecondaryData.Get<string>(PSK_ACHIEVEMENT_DATA));
        }

        if (m_parsePlayerSecondaryData.ContainsKey(PSK_DAILY_BONUS))
        {
            DailyBonus.SaveDailyBonusToPrefs(m_parsePlayerSecondaryData.Get<Dictionary<string, object>>(PSK_DAILY_BONUS));
        }

        ObsatixLogger.Log("PlayerDataSyncManager::ChangePlayerprefPlayerDataAndContinue() Data Fetched and Sync with Server. Login and play..");

        // bSyncDone is true because server data was applied; the save flag decides whether the
        // merged or restored state is written back right away.
        actionQueue.Enqueue(() => { ParseLoginAndPlay(true, bSaveDataToServerASAP); });
    }

    /// <summary>
    /// Builds fresh, unsaved primary and secondary objects for the signed-in user from current
    /// local data, linking the secondary through the pointer column. The new ID and upload time
    /// reach PlayerPrefs only after the first successful save.
    /// </summary>
    void MakeNewUserProfile()
    {
        ObsatixLogger.Log("PlayerDataSyncManager::MakeNewUserProfile() Thread debug: MakeNewUserProfile running on: thread " + Thread.CurrentThread.ManagedThreadId);

        m_parsePlayerObject = new ParseObject(PPK_CLASS_NAME);
        m_parsePlayerObject[PPK_PLAYER_ID] = GPServicesManager.Instance.GPSUserId;
        m_parsePlayerObject[PPK_PLAYER_ID_TYPE] = "GP";
        m_parsePlayerObject[PPK_PLAYER_NAME] = GPServicesManager.Instance.GPSDisplayName;
        m_parsePlayerObject[PPK_PLAYER_EMAIL] = GPServicesManager.Instance.GPSUserEmail;
        m_parsePlayerObject[PPK_DEVICE_ID] = m_currentDeviceID;
        m_parsePlayerObject[PPK_PLAYER_ISMULTIDEVICE] = false;
        m_parsePlayerObject[PPK_FORCE_RECOVER] = false;
        m_parsePlayerObject[PPK_PLAYER_SUSPENDED] = false;

        //Fresh user Data for player secondary data
        m_parsePlayerSecondaryData = new ParseObject(PSK_CLASS_NAME);
        m_parsePlayerObject[PPK_SECONDARY_OBJECT_ID] = m_parsePlayerSecondaryData;

        DateTime initialPlayedDate = DateTime.MinValue;
        // If the stored first-played date does not parse, TryParse leaves DateTime.MinValue, which
        // is then converted to UTC and stored.
        DateTime.TryParse(GameStatsManager.Instance.GetFirstPlayedDate, out initialPlayedDate);
        m_parsePlayerSecondaryData[PSK_FIRST_PLAYED_DATE] = initialPlayedDate.ToUniversalTime();
        m_parsePlayerSecondaryData[PSK_STATS_DATA] = GameStatsManager.Instance.StatsDataForSyncing;
        m_parsePlayerSecondaryData[PSK_STATS_GENERAL_INFO] = GameStatsManager.Instance.GetStatsInfoAsServerDictionary();
        // When no AchievementsManager instance exists, the achievement string is read from
        // PlayerPrefs instead.
        if (AchievementsManager.Instance != null)
        {
            m_parsePlayerSecondaryData[PSK_ACHIEVEMENT_DATA] = AchievementsManager.Instance.GetAchStatusString();
        }
        else
        {
            m_parsePlayerSecondaryData[PSK_ACHIEVEMENT_DATA] = AchievementsManager.GetAchStatusInfoFromPrefs();
        }
        m_parsePlayerSecondaryData[PSK_DAILY_BONUS] = DailyBonus.GetBonusInfoAsServerDictionary();
    }

    // The form that Invoke("SaveDataToServer", ..) calls: a message by name carries no argument
    void SaveDataToServer()
    {
        SaveDataToServer(false);
    }

     /// <summary>
     /// Copies all local progress into the cached objects and starts an async save. The guards run
     /// in order: sync enabled, not flagged as a hacker, logged in to both services, no login, save
     /// or sync running, and an object present. Then the interval is checked: with an interval of
     /// 300 s and a last upload 120 s ago, the save is skipped unless bForceSave is true.
     /// </summary>
     public void SaveDataToServer(bool bForceSave = false)
    {
        ObsatixLogger.Log("PlayerDataSyncManager::SaveDataToServer() called.");
        if (!ConfigManager.Instance.IsDataSyncEnabled)
        {
            ObsatixLogger.Log("PlayerDataSyncManager::SaveDataToServer()  - NOT SAVED! DATA SYNC IS OFF");
            return;
        }

        if (GameStatsManager.Instance.IsHacker)
        {
            ObsatixLogger.Log("PlayerDataSyncManager::SaveDataToServer()  - NOT SAVED! HACKER");
            return;
        }

        if(!m_bIsLoggedInParse || !GPServicesManager.Instance.IsLoggedIn)
        {
            ObsatixLogger.Log("PlayerDataSyncManager::SaveDataToServer()  - NOT SAVED! NOT LOGGED IN to PARSE or GPS");
            return;
        }

        if (GPServicesManager.Instance.IsLoginInProgress)
        {
            ObsatixLogger.Log("PlayerDataSyncManager::SaveDataToServer() PlayerDataSyncManager::SaveDataToServer - NOT SAVED! GPS LOGIN IN PROGRESS");
            return;
        }
        
        if(m_bIsSaveInProgress)
        {
            ObsatixLogger.Log("PlayerDataSyncManager::SaveDataToServer() - NOT SAVED! SAVE IN PROGRESS");
            return;
        }
        
        if(m_bIsSyncInProgress)
        {
            ObsatixLogger.Log("PlayerDataSyncManager::SaveDataToServer() - NOT SAVED! FETCH IS IN PROGRESS");
            return;
        }
        
        if(m_parsePlayerObject == null)
        {
            ObsatixLogger.Log("PlayerDataSyncManager::SaveDataToServer() - NOT SAVED! m_parsePlayerObject is NULL");
            return;
        }
        
        TimeSpan tDiff = D88Utils.GetTimeDiffForStoredTimerKey(PK_LAST_UPLOAD_TIME);
        if (tDiff.TotalSeconds <= ConfigManager.Instance.DataSyncSaveInterval && !bForceSave)
        {
            ObsatixLogger.Log("PlayerDataSyncManager::SaveDataToServer() PlayerDataSyncManager::SaveDataToServer - Not SAVED as DataSyncInterval not crossed!");
            return;
        }

        // After a sync that found an existing row without fetching, the secondary object is only
        // known through the pointer, so it is taken from there.
        if (m_parsePlayerSecondaryData == null)
        {
            m_parsePlayerSecondaryData = m_parsePlayerObject.Get<ParseObject>(PPK_SECONDARY_OBJECT_ID);
        }

        m_parsePlayerObject[PPK_DEVICE_ID] = m_currentDeviceID;
        DateTime date = DateTime.MinValue;
        // An unparsable last-played date leaves DateTime.MinValue, which is stored after UTC
        // conversion.
        DateTime.TryParse(GameStatsManager.Instance.GetLastPlayedDate, out date);
        ObsatixLogger.Log("LAST_PLAYED_DATE: " + date);
        ObsatixLogger.Log("LAST_PLAYED_DATE (UTC): " + date.ToUniversalTime());
        m_parsePlayerSecondaryData[PSK_LAST_PLAYED_DATE] = date.ToUniversalTime();

        m_parsePlayerObject[PPK_DATA_VERSION] = D88Utils.GetSyncDataVersionOnDevice();
        m_parsePlayerSecondaryData[PSK_THEME] = (int)GameSaveManager.Instance.Theme;
        
        m_parsePlayerObject[PPK_TOTAL_COINS] = GameSaveManager.Instance.TotalCoins;
        m_parsePlayerObject[PPK_TOTAL_CANDY] = GameSaveManager.Instance.TotalCandy;
        m_parsePlayerObject[PPK_TOTALSPINS] = GameStatsManager.Instance.TotalSpins;
        m_parsePlayerObject[PPK_IAP_TOTAL] = GameStatsManager.Instance.TotalPurchaseAmount;
        m_parsePlayerObject[PPK_IAP_THISWEEK] = GameStatsManager.Instance.GetCurWeekStats()._iAPPurchasesAmt;
        m_parsePlayerObject[PPK_IAP_LASTWEEK] = GameStatsManager.Instance.GetLastWeekStats()._iAPPurchasesAmt;
        m_parsePlayerObject[PPK_IAP_THISMONTH] = GameStatsManager.Instance.GetCurMonthStats()._iAPPurchasesAmt;
        // Last-month stats can be null, for example before a full month of play; the IAP value
        // then becomes 0.
        m_parsePlayerObject[PPK_IAP_LASTMONTH] = (GameStatsManager.Instance.GetLastMonthStats() != null)?GameStatsManager.Instance.GetLastMonthStats()._iAPPurchasesAmt : 0f;
        m_parsePlayerSecondaryData[PSK_THEME_DETAILS] = LobbyScreen.ThemeDetailsInPlayerPref;

        m_parsePlayerObject[PPK_LEVEL] = LevelManager.Instance.CurrentLevel;
        m_parsePlayerObject[PPK_XP] = LevelManager.Instance.TotalXP;
        m_parsePlayerObject[PPK_TIER] = (int)LevelManager.Instance.CurrentTier;
        m_parsePlayerSecondaryData[PSK_LEVEL_UP_HISTORY] = LevelManager.Instance.GetLevelHistory();

        m_parsePlayerSecondaryData[PSK_BOOSTER] = BoosterManager.Instance.GetBoostersDictionaryForServer();
        m_parsePlayerSecondaryData[PSK_STATS_DATA] = GameStatsManager.Instance.StatsDataForSyncing;
        m_parsePlayerSecondaryData[PSK_STATS_GENERAL_INFO] = GameStatsManager.Instance.GetStatsInfoAsServerDictionary();
        m_parsePlayerSecondaryData[PSK_ACHIEVEMENT_DATA] = AchievementsManager.Instance.GetAchStatusString();


        m_parsePlayerSecondaryData[PSK_DAILY_BONUS] = DailyBonus.GetBonusInfoAsServerDictionary();

        ObsatixLogger.Log("PlayerDataSyncManager::SaveDataToServer - GOING TO SAVE DATA to PARSE SERVER!");
        // Set before the save starts so that calls made while it is running are rejected by the
        // guard above; FinishSaveDataToServer clears it.
        m_bIsSaveInProgress = true;
        m_parsePlayerObject[PPK_SECONDARY_OBJECT_ID] = m_parsePlayerSecondaryData;
        StartCoroutine(FinishSaveDataToServer(m_parsePlayerObject.SaveAsync()));
    }

    /// <summary>
    /// Polls the save task once a frame so the result is handled on the main thread. Only a
    /// successful save stores the object ID, which marks this device as synced, and the upload time
    /// used for throttling. After a failure the interval does not delay the next attempt.
    /// </summary>
    private IEnumerator FinishSaveDataToServer(System.Threading.Tasks.Task saveSecondaryData)
    {
        while (!saveSecondaryData.IsCompleted)
        {
            yield return null;
        }

        if (!(saveSecondaryData.IsFaulted))
        {
            ObsatixLogger.Log("PlayerDataSyncManager::SaveDataToServer - Data saved to server successfully!");
            PlayerPrefs.SetString(PK_LAST_LOGIN_USER_OBJECT_ID, m_parsePlayerObject.ObjectId);
            PlayerPrefs.SetString(PK_LAST_UPLOAD_TIME, DateTime.Now.ToString());
        }

        m_bIsSaveInProgress = false;
    }
    #endregion

    #endregion

    #region ACTIONS AFTER SYNC

    /// <summary>
    /// Finishes a sync. It stamps device and player info on the row, clears forceRecover, shows any
    /// server-sent rewards, records this user as the last login and reports completion. bSyncDone
    /// is reported as success; bSaveDataToServer requests an upload. If no object is cached it
    /// returns without doing anything.
    /// </summary>
    public void ParseLoginAndPlay(bool bSyncDone, bool bSaveDataToServer)
    {
        ObsatixLogger.Log("PlayerDataSyncManager::ParseLoginAndPlay()  Thread debug: ParseLoginAndPlay running on: thread " + Thread.CurrentThread.ManagedThreadId);

        if (m_parsePlayerObject == null)
        {
            return;
        }

        m_parsePlayerObject[PPK_IS_PLAYING] = true;
        m_parsePlayerObject[PPK_DEVICE_ID] = m_currentDeviceID;
        m_parsePlayerObject[PPK_PLAYER_ID] = GPServicesManager.Instance.GPSUserId;
        m_parsePlayerObject[PPK_PLAYER_NAME] = GPServicesManager.Instance.GPSDisplayName;
        m_parsePlayerObject[PPK_PLATFORM] = "A";
        m_parsePlayerObject[PPK_DEVICE_NAME] = string.Empty;
        m_parsePlayerObject[PPK_DEVICE_MODEL] = SystemInfo.deviceModel;
        m_parsePlayerObject[PPK_GAME_VERSION] = "1.5.8";
        
        //Reset forceRecover flag
        bool bForcedRecover = false;
        if (m_parsePlayerObject.TryGetValue<bool>(PPK_FORCE_RECOVER, out bForcedRecover))
        {
            if (bForcedRecover)
            {
                m_parsePlayerObject[PPK_FORCE_RECOVER] = false;
            }
        }

        List<object> rewardList = new List<object>();

        // IsKeyDirty is false only when the command has not been changed locally since it was
        // loaded, so only commands that came from the server produce rewards.
        if (m_parsePlayerObject.ContainsKey(PPK_SERVER_COMMAND) && !m_parsePlayerObject.IsKeyDirty(PPK_SERVER_COMMAND))
        {
            Dictionary<string, object> serverCommand = m_parsePlayerObject.Get<Dictionary<string, object>>(PPK_SERVER_COMMAND);
      
            if (serverCommand.ContainsKey(SERVER_COMMAND_REWARD_KEY))
            {
                rewardList = (List<object>)serverCommand[SERVER_COMMAND_REWARD_KEY];
            }
        }

        if (rewardList.Count > 0)
        {
            GameController.Instance.TriggerSpecialRewardPopup(rewardList);
        }

        m_bIsLoggedInParse = true;
        // Stored so that the next sync's IsSameUserAgain, and the switch-user popup text, refer to
        // this player.
        LastLoginUserID = GPServicesManager.Instance.GPSUserId;
        LastLoginUserName = GPServicesManager.Instance.GPSDisplayName;
        // Completion must be reported before saving: it clears m_bIsSyncInProgress, and
        // SaveDataToServer refuses to run while that flag is set.
        ReportSyncComplete(bSyncDone);
        ObsatixLogger.Log("PlayerDataSyncManager::ParseLoginAndPlay() DataSync Complete. Play Now");

        if (bSaveDataToServer)
        {
              // On scene 0 the save is put off with m_bSaveToServerPending, and OnLevelWasLoaded
              // starts it one second after scene 1 loads.
              if (Application.loadedLevel == 0)
              {
                ObsatixLogger.Log("PlayerDataSyncManager::ParseLoginAndPlay() DataSync Done. bSaveDataToServer = true. SPLASH SCREEN. Set Pending Flag");
                m_bSaveToServerPending = true;
              }
              else
              {
                ObsatixLogger.Log("PlayerDataSyncManager::ParseLoginAndPlay() DataSync Done. bSaveDataToServer = true. Calling SaveDataToServer()...");
                m_bSaveToServerPending = false;
                SaveDataToServer();
              }   
        }
        LogAnalyticsEvent("SyncCompleted",bSyncDone?"SyncDone":"NoSync");
    }

    /// <summary>
    /// Marks the player as not playing and tries a save before clearing the login flag, because
    /// SaveDataToServer refuses to run once m_bIsLoggedInParse is false. This save is not forced,
    /// so the upload interval can still skip it.
    /// </summary>
    public void ParseLogOut()
    {
        ObsatixLogger.Log("PlayerDataSyncManager::ParseLogOut()  Thread debug: ParseLogOut running on: thread " + Thread.CurrentThread.ManagedThreadId);

        if (m_parsePlayerObject == null)
        {
            return;
        }
        m_parsePlayerObject[PPK_IS_PLAYING] = false;
        SaveDataToServer();

        m_bIsLoggedInParse = false;
    }

    /// <summary>
    /// Removes the server command locally and forces a save past the interval, so the same rewards
    /// are not read again at the next login. It assumes a cached object exists.
    /// </summary>
    public void ResetServerCommandAndSaveToServer()
    {
        m_parsePlayerObject.Remove(PPK_SERVER_COMMAND);
        SaveDataToServer(true);
    }

    #endregion
    #endregion
    #endregion

    /// <summary>
    /// Set at sync start from whether a stored object ID exists; it picks between the new-device
    /// and old-device handlers.
    /// </summary>
    private bool m_bIsNewDevice;
    /// <summary>
    /// Set by ParseLoginAndPlay and cleared on logout or a declined switch; SaveDataToServer
    /// requires it.
    /// </summary>
    private bool m_bIsLoggedInParse;
    private bool m_bIsSaveInProgress;
    /// <summary>
    /// True from sync start until ReportSyncComplete. It keeps ExecuteActions running and blocks
    /// saves meanwhile.
    /// </summary>
    private bool m_bIsSyncInProgress;
    /// <summary>
    /// Records a save that was requested while scene 0 was loaded, so that OnLevelWasLoaded can run
    /// it once scene 1 loads.
    /// </summary>
    private bool m_bSaveToServerPending;

    private string m_currentDeviceID;

    private GenericPopup m_genericPopupObj;

    /// <summary>
    /// Filled from Parse task callbacks and by queued steps themselves, and drained one action per
    /// tick on the main thread by ExecuteActions.
    /// </summary>
    Queue<Action> actionQueue;
    public GameObject m_genericPopupGO, m_mergePopupGO, m_mergePopupDeviceCoinsTextGO, m_mergePopupDeviceCandyTextGO, m_mergePopupServerCoinsTextGO, m_mergePopupServerCandyTextGO, m_overlayGO;
    /// <summary>
    /// Cached server rows for the current player: the primary object and the secondary it points
    /// to. They are null before a sync, after a sync error and after a declined switch.
    /// </summary>
    private ParseObject m_parsePlayerObject, m_parsePlayerSecondaryData;
    /// <summary>
    /// Starting level and XP that ResetPlayerprefPlayerDataAndContinue writes when local progress
    /// is erased.
    /// </summary>
    private int initialLevel = 1;
    private int initialXP = 0;
    private string dummyID;
}
