/*
 * Runs the machine-selection lobby of a slot game. Per-machine unlock state lives in
 * m_machineDetails, is saved as one JSON string in PlayerPrefs, and is mirrored into the parallel
 * m_themesInfo display rows. Start runs Init, which loads the saved JSON and overlays free-window
 * and unlock values from ConfigManager and unlock levels from LevelManager. Init then re-evaluates
 * locks and time-limited free windows, draws every row, and selects the previously played theme.
 * Clicks flow through OnThemeClick and SelectTheme into CheckThemeSwitch, which writes the chosen
 * theme to GameSaveManager and reloads the SlotGame scene. Popups answer through method names
 * invoked by SendMessage, and Theme.Count marks "no theme" in the selection and pending-unlock
 * fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using  SimpleJSON;
using Prime31;

public class LobbyScreen : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key holding the serialized per-machine JSON, written by SaveThemedetails, read
    /// in Init, and exposed raw through ThemeDetailsInPlayerPref.
    /// </summary>
    private const string THEME_DETAILS = "ThemeDetails";
    /// <summary>
    /// Display rows indexed by (int)Theme, parallel to m_machineDetails. Every loop indexes both
    /// arrays with the same index, so this array needs at least as many entries as the loops visit.
    /// </summary>
    public ThemeDisplayInfo[] m_themesInfo;
    /// <summary>
    /// Per-machine state indexed by (int)Theme. Several loops clamp their count to this array's
    /// length when it is shorter than Theme.Count.
    /// </summary>
    public MachineDetails[] m_machineDetails;
    /// <summary>
    /// Theme whose row is currently highlighted. It is Theme.Count until the first SelectTheme call
    /// in Init.
    /// </summary>
    private Theme m_themeSelected;
    /// <summary>
    /// Theme that was active when Init ran. CheckThemeSwitch compares against it so that selecting
    /// the starting theme again does not reload the scene.
    /// </summary>
    private Theme m_prevThemeSelected;
	/// <summary>
	/// Property names inside each machine's JSON object, shared by Init (read) and SaveThemedetails
	/// (write).
	/// </summary>
	private readonly string THEME_UNLOCKED = "Unlocked";
	private readonly string THEME_LAST_PLAYED_TIME = "LastPlayedTime";
	private readonly string THEME_UNLOCKED_TIME = "UnlockedTime";
    private readonly string THEME_TIME_FREE_POPUP = "TimeFreePopupShown";
    
    /// <summary>
    /// Keys looked up in each machine's entry of ConfigManager.m_machinesInfo. Both free-window
    /// values are kept as strings and parsed later by GetTimeFromFormattedString.
    /// </summary>
    private readonly string KEY_MACHINE_INFO_FREE_START = "free-start";
    private readonly string KEY_MACHINE_INFO_FREE_END = "free-end";
    private readonly string KEY_MACHINE_INFO_UNLOCK = "unlocks";

    /// <summary>
    /// Theme whose unlock is waiting to be announced, or Theme.Count when none is pending.
    /// SendUnlockInfo(ThemeUnlockType) and ShowUnlockMachinePopUp consume it and reset it.
    /// </summary>
    private Theme m_unlockedTheme;
    private GameObject m_gameRef;
    /// <summary>
    /// Marker that CheckThemeSwitch and UpdateLobbyScreen move to 1.1 world units above the chosen
    /// row.
    /// </summary>
    public GameObject m_indicator;
    public GameObject m_loading;
    public Color m_selectColor;
    public GameObject m_genericPopUpGO;
    private GenericPopup m_genericPopUp;
    public GameObject m_popupOverlay;
	public GameObject m_lobbyTotalCandyTextGO;
    public GameObject m_contentScrollArea;

    public GameObject m_InfoCameraGO;

    void Start()
    {
        // Init fills every row and may start unlock coroutines before the popup component below is
        // fetched.
        Init();
        m_genericPopUp = m_genericPopUpGO.GetComponent<GenericPopup>();
        Camera infoCamera = m_InfoCameraGO.GetComponent<Camera>();
        // Narrows the info camera's viewport width in inverse proportion to the screen aspect
        // ratio and keeps x, y and height. At 1920x1080 (aspect 1.778) the width becomes about
        // 0.153; at 4:3 (aspect 1.333) it becomes about 0.204.
        Rect cameraRect = new Rect(infoCamera.rect.x, infoCamera.rect.y, 0.27197266f / ((float)Screen.width / (float)Screen.height), infoCamera.rect.height);
        infoCamera.rect = cameraRect;
    }

    /// <summary>
    /// Overwrites inspector values with remote config per machine, matching entries by the enum
    /// name. Missing machines or keys leave the serialized values in place, and an empty "unlocks"
    /// string is ignored rather than applied.
    /// </summary>
    void UpdateMachineDetailsFromConfig()
    {
        if ((null != ConfigManager.Instance) && (null != ConfigManager.Instance.m_machinesInfo))
        {
            Dictionary<string, object> machinesInfo = ConfigManager.Instance.m_machinesInfo;
            // This loop runs to Theme.Count without the length clamp used elsewhere, so it expects
            // m_machineDetails to have an entry for every theme.
            for (int index = 0; index < (int)Theme.Count; index++)
            {
                string machineName = ((Theme)index).ToString();

                if (machinesInfo.ContainsKey(machineName))
                {
                    ObsatixLogger.Log("Lobby :: Exits Machine Info for :: " + machineName);
                    Dictionary<string, object> machineInfo = (Dictionary<string, object>)machinesInfo[machineName];
                    if (machineInfo.ContainsKey(KEY_MACHINE_INFO_FREE_START))
                    {
                        m_machineDetails[index].m_startTime = (string)machineInfo[KEY_MACHINE_INFO_FREE_START];                        
                    }

                    if (machineInfo.ContainsKey(KEY_MACHINE_INFO_FREE_END))
                    {
                        m_machineDetails[index].m_endTime = (string)machineInfo[KEY_MACHINE_INFO_FREE_END];                        
                    }

                    if (machineInfo.ContainsKey(KEY_MACHINE_INFO_UNLOCK))
                    {
                        string unlockBalString = (string)machineInfo[KEY_MACHINE_INFO_UNLOCK];
                        if (!string.IsNullOrEmpty(unlockBalString))
                        {
                            ObsatixLogger.Log("Lobby :: Exits Unlock :: " + unlockBalString);
                            // The unlock balance arrives as a string and is converted by
                            // SetValuesFromLong, so config can carry values too large for plain
                            // JSON numbers.
                            m_machineDetails[index].m_unlockBalance.SetValuesFromLong(unlockBalString);
                        }                        
                    }
                }
            }
        }
    }

    /// <summary>
    /// Order matters here. Saved flags load first, config and level data overlay them,
    /// UpdateThemeLockStatus applies unlock and time rules and saves, then rows are drawn and the
    /// prior theme is selected. The final step is a check that the starting theme is still
    /// playable.
    /// </summary>
    private void Init()
    {
        ObsatixLogger.Log("Lobby Screen ::Init() - Start");
        if (PlayerPrefs.HasKey(THEME_DETAILS))
        {
            JSONNode machines = JSONNode.Parse(PlayerPrefs.GetString(THEME_DETAILS));
            int macCount = (int)Theme.Count;
            // Visiting only min(Theme.Count, m_machineDetails.Length) entries keeps a short
            // inspector array from throwing IndexOutOfRangeException. SaveThemedetails,
            // InitLobbyScreen, UpdateThemeLockStatus and UpdateLobbyScreen use the same clamp.
            if(m_machineDetails.Length < (int)Theme.Count)
            {
                macCount = m_machineDetails.Length;
            }

            for(int index = 0; index < macCount; index++)
            {
				string machineName = ((Theme)index).ToString();
				// Booleans were saved with bool.ToString ("True"/"False") in SaveThemedetails and
				// are read back here with AsBool. Times stay as the raw strings that were written.
				m_machineDetails[index].IsUnlocked = machines[machineName][THEME_UNLOCKED].AsBool;
                m_machineDetails[index].UnlockedTime = machines[machineName][THEME_UNLOCKED_TIME].Value; 
				m_machineDetails[index].LastPlayedTime = machines[machineName][THEME_LAST_PLAYED_TIME].Value;
                m_machineDetails[index].IsUnlockPopupShown = machines[machineName][THEME_TIME_FREE_POPUP].AsBool;
            }

            string serializedJSON = machines.ToString();
            ObsatixLogger.Log("Lobby :: Init ::  " + serializedJSON);  
        }

        // Both fields start at the sentinel, so the first SelectTheme sees a change of selection
        // and no unlock is pending.
        m_themeSelected = Theme.Count;
        m_unlockedTheme = Theme.Count;

        UpdateMachineDetailsFromConfig();

        UpdateMachineLevelInfo();

        // Any machine this auto-unlocks with a positive unlock balance is recorded as pending.
        // UpdateThemeLockStatus returns Theme.Count when nothing qualifies.
        Theme machineLockstatus = UpdateThemeLockStatus();
        if(machineLockstatus != Theme.Count)
        {
            m_unlockedTheme = machineLockstatus;
        }

        InitLobbyScreen();

        if(null != GameSaveManager.Instance)
        {
            // Without a save manager the lobby falls back to the Fun_Fair theme, the same theme
            // LoadDefaultTheme forces.
            m_prevThemeSelected = GameSaveManager.Instance.Theme;
        }
        else
        {
            m_prevThemeSelected = Theme.Fun_Fair;
        }
        
        // isInit=true skips SelectTheme's early return for the already-saved theme. Because
        // m_prevThemeSelected equals the new selection, CheckThemeSwitch does not reload the
        // scene.
        SelectTheme(m_prevThemeSelected, true);

        if (m_unlockedTheme != Theme.Count)
        {
            SendUnlockInfo(ThemeUnlockType.Auto);
        }

        // Reverts to the default machine if the starting theme is neither bought nor inside a free
        // window.
        CheckExpiredF2PThemeAndSwitch(m_prevThemeSelected);
    }

    /// <summary>
    /// Target of Invoke in CheckExpiredF2PThemeAndSwitch. It resets the saved theme before
    /// reloading the slot scene, so the scene opens on Fun_Fair.
    /// </summary>
    void LoadDefaultTheme()
    {
        GameSaveManager.Instance.Theme = Theme.Fun_Fair;
        Application.LoadLevel("SlotGame");
    }

    /// <summary>
    /// Rebuilds the full JSON object from scratch on every call instead of patching it. Any machine
    /// past the clamped count is dropped from the saved string.
    /// </summary>
    public void SaveThemedetails()
    {
        JSONClass machines = new JSONClass();

        int macCount = (int)Theme.Count;
        if (m_machineDetails.Length < (int)Theme.Count)
        {
            macCount = m_machineDetails.Length;
        }

        for (int index = 0; index < macCount; index++)
        {
            string machineName = ((Theme)index).ToString();
            machines[machineName][THEME_UNLOCKED] = m_machineDetails[index].IsUnlocked.ToString();
            // Null or empty times are written as empty strings, so Init reads the same empty
            // values back.
            string timestr = string.Empty;
            if (!string.IsNullOrEmpty(m_machineDetails[index].UnlockedTime))
            {
                timestr = m_machineDetails[index].UnlockedTime;
            }
            machines[machineName][THEME_UNLOCKED_TIME] = timestr;
            timestr = string.Empty;
            if (!string.IsNullOrEmpty(m_machineDetails[index].LastPlayedTime))
            {
                timestr = m_machineDetails[index].LastPlayedTime;
            }
            machines[machineName][THEME_LAST_PLAYED_TIME] = timestr;
            machines[machineName][THEME_TIME_FREE_POPUP] = m_machineDetails[index].IsUnlockPopupShown.ToString();
        }

        string serializedJSON = machines.ToString();
        ObsatixLogger.Log("Lobby :: SaveThemedetails ::  " + serializedJSON);    
		PlayerPrefs.SetString(THEME_DETAILS, serializedJSON);
    }

    /// <summary>
    /// Announces the pending m_unlockedTheme, then clears it so the same unlock cannot be announced
    /// twice. Callers must set m_unlockedTheme first, as UnlockMachine and CheckAndUnlockTheme do.
    /// </summary>
    void SendUnlockInfo(ThemeUnlockType unlockType)
    {
        SendUnlockInfo(unlockType, m_unlockedTheme, string.Empty);
        m_unlockedTheme = Theme.Count;
    }

    /// <summary>
    /// Packs the unlock kind, theme and free-until text into a dictionary and hands it by
    /// SendMessage to the game object that shows the unlock popup. Nothing happens, including the
    /// achievement log, when GameController or its GameRefObject is missing.
    /// </summary>
    void SendUnlockInfo(ThemeUnlockType unlockType, Theme themeUnlocked, string freeTime)
    {
        ObsatixLogger.Log("LobbyScreen::SendUnlockInfo - unlockType=" + unlockType + "  themeUnlocked=" + themeUnlocked + "  freeTime=" + freeTime);
        Dictionary<string, object> stateInfo = new Dictionary<string, object>();
        stateInfo["Unlock"] = unlockType;
        stateInfo["Theme"] = themeUnlocked;
        stateInfo["FreeTime"] = freeTime;

        if(null != GameController.Instance && null != GameController.Instance.GameRefObject)
        {
            GameController.Instance.GameRefObject.SendMessage("ShowMachineUnlockPopup", stateInfo); 
            SendSessionMAchievements(themeUnlocked);
        }
    }
    
    /// <summary>
    /// Strips underscores from the enum name before logging, so Fun_Fair is logged as "FunFair".
    /// </summary>
    void SendSessionMAchievements(Theme themeUnlocked)
    {
        if(null != SessionMManager.Instance)
        {            
            string themeName = themeUnlocked.ToString().Replace("_", string.Empty);     	
            SessionMManager.Instance.LogAction(themeName);
        }
    }
    
	/// <summary>
	/// Fills each row's static text and lock visuals from machine data, then runs the free-window
	/// check for locked machines. A row shows its "new" badge only when it is unlocked, its unlock
	/// balance is positive, and it has never been played.
	/// </summary>
	void InitLobbyScreen()
	{
        ObsatixLogger.Log("LobbyScreen::InitLobbyScreen - start");
		int macCount = (int)Theme.Count;
		if(m_machineDetails.Length < (int)Theme.Count)
		{
			macCount = m_machineDetails.Length;
		}
		for(int index = 0; index < macCount; index++)
		{
			MachineDetails machineDetails = m_machineDetails[index];
			// Produces text such as "Bet 100 - 5000", using CustomLong's formatting for both
			// limits.
			string bet = string.Format ("Bet {0} - {1}",  CustomLong.GetLongValueString(machineDetails.m_minBet), CustomLong.GetLongValueString(machineDetails.m_maxBet));
			m_themesInfo[index].m_betInfo.text = bet;
			string payout = machineDetails.m_maxPayout.GetLongValueString();
			m_themesInfo[index].m_payoutInfo.text = payout;

            // An UnlockLevel of -1 means no level gate and is shown as "N. A". Otherwise the row
            // shows, for example, "Lvl 12".
            string unlockBalText = m_machineDetails[index].UnlockLevel != -1? ("Lvl " + m_machineDetails[index].UnlockLevel.ToString()) : "N. A";
            m_themesInfo[index].m_unlockBalInfo.text = unlockBalText;
			string priceText = machineDetails.m_priceInCandy.ToString();
			m_themesInfo[index].m_priceInCandy.text = priceText;

            m_themesInfo[index].m_lockIcon.gameObject.SetActive(!machineDetails.IsUnlocked);
            m_themesInfo[index].m_lockBg.gameObject.SetActive(!machineDetails.IsUnlocked);
            if (!machineDetails.IsUnlocked)
            {
                if (string.IsNullOrEmpty(machineDetails.m_startTime))
                {
                    ObsatixLogger.Log("InitLobbyScreen :: no start Time " + (Theme)index);
                }
                else
                {
                    ObsatixLogger.Log("InitLobbyScreen :: start Time :: " + machineDetails.GetTimeFromFormattedString(machineDetails.m_startTime));
                    // The free-window popup is announced only once per window. IsUnlockPopupShown
                    // is set before the delayed coroutine runs, so later redraws skip it;
                    // UpdateLobbyScreen clears the flag when the window closes.
                    if (CheckTimeUnlocking(machineDetails, m_themesInfo[index], index) && !machineDetails.IsUnlockPopupShown)
                    {
                        machineDetails.IsUnlockPopupShown = true;
                        Theme timeUnlockTheme = (Theme)index;
                        ObsatixLogger.Log("InitLobbyScreen :: Time unlocked Theme :: " + timeUnlockTheme);
                        // DateTime.MaxValue stands for "no end configured". In that case freeTime
                        // stays empty, and the popup gets no end date.
                        DateTime endTime = DateTime.MaxValue;
                        if (!string.IsNullOrEmpty(machineDetails.m_endTime))
                        {
                            endTime = machineDetails.GetTimeFromFormattedString(machineDetails.m_endTime);
                        }

                        string freeTime = string.Empty;
                        if(endTime != DateTime.MaxValue)
                        {
                            // "dd MMM" yields a two-digit day and the abbreviated month name in
                            // the current culture.
                            freeTime = endTime.ToString("dd MMM");
                        }                        
                        StartCoroutine(ShowUnlockThemeWithDelay(0.5f, ThemeUnlockType.TimeFree, timeUnlockTheme, freeTime));
                    }
                }
            }

            if (machineDetails.IsUnlocked && machineDetails.m_unlockBalance.GetLongValue() > 0 && string.IsNullOrEmpty(machineDetails.LastPlayedTime))
            {
                m_themesInfo[index].m_newBadge.gameObject.SetActive(true);
            }
            else
            {
                m_themesInfo[index].m_newBadge.gameObject.SetActive(false);
            }
		}        
	}

    /// <summary>
    /// Classifies a machine's free window against the local clock and updates its row. The result
    /// is true only when the start has passed, meaning the machine is free now, either until a set
    /// end or permanently. A start in the future, an expired window, or a start more than 30 days
    /// away all return false.
    /// </summary>
    bool CheckTimeUnlocking(MachineDetails machine, ThemeDisplayInfo themeDisplayInfo, int indexTheme)
    {
        ObsatixLogger.Log("LobbyScreen::CheckTimeUnlocking - called for machine Index: "+ indexTheme + "IsUnlocked: " + machine.IsUnlocked + " IsUnlockedByTime: " + machine.IsUnlockedByTime + " LastPlayedTime:" + machine.LastPlayedTime);
        bool updateInfo = false;
        DateTime startTime = machine.GetTimeFromFormattedString(machine.m_startTime);
        DateTime endTime;
        if (string.IsNullOrEmpty(machine.m_endTime))
        {
            endTime = DateTime.MaxValue;
        }
        else
        {
            endTime = machine.GetTimeFromFormattedString(machine.m_endTime);
        }

        DateTime currentTime = DateTime.Now;

        string counter = string.Empty;
        string info = string.Empty;
        // A positive span means the window has not opened yet. The countdown then uses the largest
        // useful pair of units: 2 days 5 hours shows "2d : 5h", 3 h 10 min shows "3h : 10m", and
        // 45 min 20 s shows "45m : 20s".
        TimeSpan span = startTime.Subtract(currentTime);
        if (span.TotalSeconds > 0)
        {
            ObsatixLogger.Log("LobbyScreen::CheckTimeUnlocking startTime in FUTURE");
            machine.IsUnlockedByTime = false;
            // Starts 30 or more whole days away return before any text, visibility or lock change,
            // so the row keeps whatever it showed before.
            if (span.Days < 30)
            {
                if (span.Days > 0)
                {
                    counter = string.Format("{0}d : {1}h", span.Days, span.Hours);
                }
                else if (span.Hours > 0)
                {
                    counter = string.Format("{0}h : {1}m", span.Hours, span.Minutes);
                }
                else
                {
                    counter = string.Format("{0}m : {1}s", span.Minutes, span.Seconds);
                }
                info = "Free in";
                themeDisplayInfo.m_freeTimeInfoGO.SetActive(true);

                // NotificationManager keeps only the soonest upcoming free window across machines.
                // The stored entry is replaced when none exists or when this machine starts
                // earlier than the stored StartTime.
                if (null != NotificationManager.Instance)
                {
                    var unlockMachineInfo = NotificationManager.Instance.m_unlockMachineinfo;
                    bool replaceInfo = false;
                    if (null == unlockMachineInfo)
                    {
                        replaceInfo = true;
                        ObsatixLogger.Log("LobbyScreen::CheckTimeUnlocking - updateInfo = true1. Index:" + indexTheme);
                    }
                    else
                    {
                        DateTime storedStartTime = (DateTime)unlockMachineInfo["StartTime"];
                        TimeSpan startTimeDiff = startTime.Subtract(storedStartTime);
                        if(startTimeDiff.TotalSeconds < 0)
                        {
                            replaceInfo = true;
                            ObsatixLogger.Log("LobbyScreen::CheckTimeUnlocking - updateInfo = true2. Replaced Index:" + indexTheme);
                        }
                        else
                        {
                            ObsatixLogger.Log("LobbyScreen::CheckTimeUnlocking - UpdateInfo IGNORED for Index:"+ indexTheme);
                        }
                    }

                    if (replaceInfo)
                    {                        
                        Dictionary<string, object> machineTimeUnlockInfo = new Dictionary<string, object>();
                        machineTimeUnlockInfo["Theme"] = (Theme)indexTheme;
                        machineTimeUnlockInfo["StartTime"] = startTime;
                        NotificationManager.Instance.m_unlockMachineinfo = machineTimeUnlockInfo;
                        ObsatixLogger.Log("LobbyScreen::CheckTimeUnlocking - UnlockMachineInfo UPDATED. Index:"+ indexTheme + " startTime:"+ startTime);
                    }
                }
            }
            else
            {
                ObsatixLogger.Log("LobbyScreen::CheckTimeUnlocking startTime in FUTURE. MORE THAN 30 Days. IGNORED");

                return false;
            }
        }
        else if (endTime != DateTime.MaxValue)
        {
            // The configured end is moved one day later before comparing, so the machine stays
            // free until one day after the stored end time. For example, with 30 hours left to
            // that moved deadline the timer reads "1d : 6h".
            endTime = endTime.AddDays(1);
            span = endTime.Subtract(currentTime);
            // When the moved end has already passed, the timer is hidden and the method returns
            // early. The lock icons are left untouched.
            if(span.TotalHours <= 0)
            {
                ObsatixLogger.Log("LobbyScreen::CheckTimeUnlocking startTime in PAST. EndTime in PAST IGNORED");
                themeDisplayInfo.m_freeTimeInfoGO.SetActive(false);

                return false;
            }

            ObsatixLogger.Log("LobbyScreen::CheckTimeUnlocking startTime in PAST. EndTime in FUTURE. CURRENTLY FREE");
            machine.IsUnlockedByTime = true;
            updateInfo = true;

            if (span.Days > 0)
            {
                counter = string.Format("{0}d : {1}h", span.Days, span.Hours);
            }
            else if (span.Hours > 0)
            {
                counter = string.Format("{0}h : {1}m", span.Hours, span.Minutes);
            }
            else
            {
                counter = string.Format("{0}m : {1}s", span.Minutes, span.Seconds);
            }

            info = "Free for";
            themeDisplayInfo.m_freeTimeInfoGO.SetActive(true);
        }
        else if (endTime == DateTime.MaxValue)
        {
            ObsatixLogger.Log("LobbyScreen::CheckTimeUnlocking startTime in PAST. EndTime Not Specified. FREE PERMANENTLY");
            // Only a window with no end sets IsUnlocked itself. Bounded windows set just
            // IsUnlockedByTime, so the machine relocks once the window closes.
            machine.IsUnlocked = true;
            machine.IsUnlockedByTime = true;
            updateInfo = true;
            themeDisplayInfo.m_newBadge.gameObject.SetActive(true);
            themeDisplayInfo.m_freeTimeInfoGO.SetActive(false);			
        }

        themeDisplayInfo.m_freeInfoText.text = info;
        themeDisplayInfo.m_freeInfoTimerText.text = counter;

        // The lock icon follows IsUnlockedByTime, not IsUnlocked. A future window therefore keeps
        // or restores the lock even if an earlier pass hid it.
        themeDisplayInfo.m_lockIcon.gameObject.SetActive(!machine.IsUnlockedByTime);
		themeDisplayInfo.m_lockBg.gameObject.SetActive(!machine.IsUnlockedByTime);

        return updateInfo;
    }

    /// <summary>
    /// Waits before announcing so the lobby finishes building first, then saves to store the
    /// IsUnlockPopupShown flag that was already set.
    /// </summary>
    IEnumerator ShowUnlockThemeWithDelay(float delay, ThemeUnlockType unlockType, Theme themeUnlocked, string freeTime)
    {        
		yield return new WaitForSeconds(delay);
        SendUnlockInfo(unlockType, themeUnlocked, freeTime);
        SaveThemedetails();
    }

    /// <summary>
    /// Unlocks a locked machine for good, plays the slide-back animation, logs it as a Restore or a
    /// Purchase, and announces it with ThemeUnlockType.IAP. Calls for an already unlocked machine
    /// do nothing, so restoring twice is harmless.
    /// </summary>
    public void UnlockMachine(Theme themeUnlocked, bool bIsRestore = false)
	{
		var machineDetails = m_machineDetails[(int)themeUnlocked];
        if (machineDetails.IsUnlocked == false)
        {
            machineDetails.IsUnlocked = true;
            machineDetails.UnlockedTime = DateTime.Now.ToString();
            m_themesInfo[(int)themeUnlocked].m_newBadge.gameObject.SetActive(true);
            m_themesInfo[(int)themeUnlocked].m_unlockInfoGO.GetComponent<Animation>().Play("UnlockSlideBack");
            m_themesInfo[(int)themeUnlocked].m_lockIcon.gameObject.SetActive(!machineDetails.IsUnlocked);
            m_themesInfo[(int)themeUnlocked].m_lockBg.gameObject.SetActive(!machineDetails.IsUnlocked);
            // Must be set before SendUnlockInfo(ThemeUnlockType.IAP) below, because that overload
            // announces this field and then clears it.
            m_unlockedTheme = themeUnlocked;

            string machineUnlocked = m_unlockedTheme.ToString().Replace("_", " ");
            string eventName = "Machine Unlocked";
            Dictionary<string, string> parametersDict = new Dictionary<string, string>();
            parametersDict.Add("Name", machineUnlocked);
            string bookmark = bIsRestore ? "Restore" : "Purchase";
            parametersDict.Add("UnlockType", bookmark);
            Flurry.logEvent(eventName, parametersDict);
            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Machines").SetEventAction("Machine Unlocked").SetEventLabel(machineUnlocked + " - " + bookmark));
            }
            SendUnlockInfo(ThemeUnlockType.IAP);

            if (GPServicesManager.Instance != null)
                GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.UnlockNewMachine, 1);
			
            // The local save comes first and the server sync second, so the server receives the
            // new unlock state.
            SaveThemedetails();
            PlayerDataSyncManager.Instance.SaveDataToServer(false);
		}
	}

    /// <summary>
    /// Re-checks every locked machine, unlocks those whose balance test passes, and otherwise runs
    /// the free-window check for machines not already free by time. It returns the last
    /// (highest-index) machine unlocked with a positive balance, or Theme.Count, and always saves
    /// before returning unless GameSaveManager is missing.
    /// </summary>
    Theme UpdateThemeLockStatus()
    {
        Theme unlockedThemeByScore = Theme.Count;
        if(null == GameSaveManager.Instance)
        {
            return unlockedThemeByScore;
        }
        int macCount = (int)Theme.Count;
        if (m_machineDetails.Length < (int)Theme.Count)
		{
			macCount = m_machineDetails.Length;
		}
		for(int index = 0; index < macCount; index++)
		{
			MachineDetails machineDetails = m_machineDetails[index];
            if (machineDetails.IsUnlocked == false)
            {
                long totalCoins = GameSaveManager.Instance.TotalCoins;
                totalCoins = 0;
                // Each machine that passes is unlocked and badged. Only a positive unlock balance
                // makes it the returned theme and logs analytics, so a machine with a zero balance
                // unlocks without any announcement.
                if (totalCoins >= machineDetails.m_unlockBalance.GetLongValue())
                {
                    machineDetails.IsUnlocked = true;
                    machineDetails.UnlockedTime = DateTime.Now.ToString();
                    m_themesInfo[index].m_newBadge.gameObject.SetActive(true);                    
                    if (machineDetails.m_unlockBalance.GetLongValue() > 0)
                    {
                        unlockedThemeByScore = (Theme)index;
                        
                        string machineUnlocked = unlockedThemeByScore.ToString().Replace("_", " ");
                        string eventName = "Machine Unlocked";
                        Dictionary<string, string> parametersDict = new Dictionary<string, string>();
                        parametersDict.Add("Name", machineUnlocked);
                        parametersDict.Add("UnlockType", "Auto");
                        Flurry.logEvent(eventName, parametersDict);
                        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
                        {
                            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Machines").SetEventAction("Machine Unlocked").SetEventLabel(machineUnlocked + " - Auto"));
                        }
                    }
                }
                else if (!machineDetails.IsUnlockedByTime)
                {
                    if (string.IsNullOrEmpty(machineDetails.m_startTime))
                    {
                        ObsatixLogger.Log("UpdateThemeLockStatus :: no start Time " + (Theme)index);
                    }
                    else
                    {
                        ObsatixLogger.Log("UpdateThemeLockStatus :: start Time :: " + machineDetails.GetTimeFromFormattedString(machineDetails.m_startTime));
                        if (CheckTimeUnlocking(machineDetails, m_themesInfo[index], index) && !machineDetails.IsUnlockPopupShown)
                        {
                            machineDetails.IsUnlockPopupShown = true;
                            Theme timeUnlockTheme = (Theme)index;
                            ObsatixLogger.Log("UpdateThemeLockStatus :: Time unlocked Theme :: " + timeUnlockTheme);
                            DateTime endTime = DateTime.MaxValue;
                            if (!string.IsNullOrEmpty(machineDetails.m_endTime))
                            {
                                endTime = machineDetails.GetTimeFromFormattedString(machineDetails.m_endTime);
                            }

                            string freeTime = string.Empty;
                            if (endTime != DateTime.MaxValue)
                            {
                                freeTime = endTime.ToString("dd MMM");
                            }
                            StartCoroutine(ShowUnlockThemeWithDelay(0.5f, ThemeUnlockType.TimeFree, timeUnlockTheme, freeTime));
                        }
                    }
                }
            }			
        }
        SaveThemedetails();

        return unlockedThemeByScore; 
    }

    /// <summary>
    /// Runs the lock re-check and, when a machine with a positive balance unlocked, records it as
    /// pending and announces it as an automatic unlock.
    /// </summary>
    void CheckAndUnlockTheme()
    {
        ObsatixLogger.Log("Lobby :: CheckAndUnlockTheme m_unlockedTheme = " + m_unlockedTheme);
        Theme unlockedThemeByScore = UpdateThemeLockStatus();
        ObsatixLogger.Log("Lobby :: CheckAndUnlockTheme  :: unlockedThemeByScore =" + unlockedThemeByScore);
        if (unlockedThemeByScore != Theme.Count)
        {
            m_unlockedTheme = unlockedThemeByScore;

            SendUnlockInfo(ThemeUnlockType.Auto);
        }
    }

    /// <summary>
    /// Stamps the current time on the theme held in GameSaveManager and saves. It runs on pause and
    /// on quit, so an interrupted session still counts as played.
    /// </summary>
    void UpdateLastPlayedStatus()
    {
		if(null != GameSaveManager.Instance)
		{
			m_machineDetails[(int)GameSaveManager.Instance.Theme].LastPlayedTime = System.DateTime.Now.ToString();
			SaveThemedetails();
		}
    }

    /// <summary>
    /// Expects m_themeSelected to be a real theme, since it is used as an array index. Depending on
    /// the candy balance it shows either a purchase confirmation or an out-of-candy prompt, and
    /// either way disables the lobby until a popup callback re-enables it.
    /// </summary>
    void PurchaseTheme()
    {
        ObsatixLogger.Log("PurchaseTheme :: " + m_themeSelected);		
        MachineDetails machineDetails = m_machineDetails[(int)m_themeSelected];

		if(GameSaveManager.Instance.TotalCandy >= machineDetails.m_priceInCandy)
		{
			m_popupOverlay.SetActive(true);			
			string msg = string.Format("Do you want to buy \n '{0}' \n Theme for {1} Candy?", machineDetails.m_displayName, machineDetails.m_priceInCandy);
			// The last two method names are invoked on this game object when the buttons are
			// pressed. OnBuyThemeYes and OnBuyThemeNo must keep these exact names.
			m_genericPopUp.ShowPopupWithtwoBtns(this.gameObject, "BUY THEME", msg, "Cancel", "Buy", "OnBuyThemeNo", "OnBuyThemeYes", GenericPopup.Theme.Theme3);
            m_genericPopUp.SetPopupLayer("AlertTopmost");
		}
		else
		{
			ObsatixLogger.Log("LobbyScreen::PurchaseTheme() Out of candy , candy balance=" + GameSaveManager.Instance.TotalCandy);
			m_popupOverlay.SetActive(true);
            string msg = "You're Low on Candy!\nBuy more to continue...";
			m_genericPopUp.ShowPopupWithtwoBtns(this.gameObject, "GET MORE CANDY!", msg, "Later", "Buy Now", "OnOutOfCandyClose", "OnOutOfCandyBuy", GenericPopup.Theme.Theme3);
            m_genericPopUp.SetPopupLayer("AlertTopmost");
			string eventName = "Out of Candy Popup";
			Dictionary<string, string> parametersDict = new Dictionary<string, string>();
			parametersDict.Add("Placement", "Machines");		
			Flurry.logEvent(eventName, parametersDict);
			if(null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
			{
				GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory( "Machines" ).SetEventAction( "Out of Candy Popup - Machines" ));
			}
		}
        DisableLobbyButtons();
    }

    /// <summary>
    /// Each child Button gets a "DisableButton" message with true, and scrolling is turned off, so
    /// nothing behind an open popup reacts. EnableLobbyButtons reverses both.
    /// </summary>
    void DisableLobbyButtons()
    {
        Button[] buttonList = GetComponentsInChildren<Button>();
        foreach (Button btn in buttonList)
        {
            btn.transform.SendMessage("DisableButton", true);
        }
        this.m_contentScrollArea.GetComponent<UnityEngine.UI.ScrollRect>().enabled = false;
    }

    void EnableLobbyButtons()
    {
        Button[] buttonList = GetComponentsInChildren<Button>();
        foreach (Button btn in buttonList)
        {
            btn.transform.SendMessage("DisableButton", false);
        }
        this.m_contentScrollArea.GetComponent<UnityEngine.UI.ScrollRect>().enabled = true;
    }

    /// <summary>
    /// Unlocks before deducting candy. UnlockMachine clears m_unlockedTheme but leaves
    /// m_themeSelected alone, so the price lookup below still refers to the machine just bought.
    /// </summary>
    void OnBuyThemeYes()
    {
        UnlockMachine(m_themeSelected, false);
        m_popupOverlay.SetActive(false);
        m_genericPopUp.ClosePopup();
        
        MachineDetails machineDetails = m_machineDetails[(int)m_themeSelected];
        GameSaveManager.Instance.TotalCandy -= machineDetails.m_priceInCandy;
		m_lobbyTotalCandyTextGO.GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(GameSaveManager.Instance.TotalCandy);
        EnableLobbyButtons();
        GameController.Instance.GameRefObject.SendMessage("UpdateTotalCandyText");


        if (GPServicesManager.Instance != null)
            GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.CandySpent, (uint)machineDetails.m_priceInCandy);

        PromoManager.Instance.CheckAndShowVIPpromo();
    }

    void OnBuyThemeNo()
    {
        m_popupOverlay.SetActive(false);
        m_genericPopUp.ClosePopup();
        EnableLobbyButtons();
    }

    void OnOutOfCandyClose()
    {
        m_popupOverlay.SetActive(false);
        m_genericPopUp.ClosePopup();
        EnableLobbyButtons();
    }

    /// <summary>
    /// Closes the prompt, asks the game object to switch to the candy store, re-enables the lobby,
    /// and logs the button press under the out-of-candy placement.
    /// </summary>
    public void OnOutOfCandyBuy()
    {
        m_popupOverlay.SetActive(false);
        m_genericPopUp.ClosePopup();
        if(null != GameController.Instance && null != GameController.Instance.GameRefObject)
        {
            GameController.Instance.GameRefObject.SendMessage("SwitchLobbyToCandyStore");
        }
        EnableLobbyButtons();
		string eventName = "Add Candy Btn Pressed";
		Dictionary<string, string> parametersDict = new Dictionary<string, string>();
		parametersDict.Add("Placement", "Out of Candy - Machines");		
		Flurry.logEvent(eventName, parametersDict);
		if(null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory( "Machines" ).SetEventAction( "Out of Candy - Add Candy Btn Pressed" ));
		}
    }
    
    /// <summary>
    /// Same store switch as OnOutOfCandyBuy, but reached from the lobby's own button. Nothing
    /// happens, including analytics, when GameRefObject is missing.
    /// </summary>
    public void OnBuyCandyBtnClicked()
    {
        if (null != GameController.Instance && null != GameController.Instance.GameRefObject)
        {
            GameController.Instance.GameRefObject.SendMessage("SwitchLobbyToCandyStore");
			string eventName = "Add Candy Btn Pressed";
			Dictionary<string, string> parametersDict = new Dictionary<string, string>();
			parametersDict.Add("Placement", "Machines");		
			Flurry.logEvent(eventName, parametersDict);
			if(null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
			{
				GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory( "Machines" ).SetEventAction( "Add Candy Btn Pressed" ));
			}
        }
    }    

    /// <summary>
    /// Ignores clicks while the unlock-theme popup is up. A string that fails to parse leaves
    /// themeIndex at 0 and selects the first theme.
    /// </summary>
    void OnThemeClick(string themeIndexString)
    {
        if (null != GameController.Instance && GameController.Instance.CurrentGameState == GameState.ShowingPopup
            && GameController.Instance.CurrentPopup == PopUpType.UnlockTheme)
        {
            return;
        }

        int themeIndex = 0;
        int.TryParse(themeIndexString, out themeIndex);
        SelectTheme((Theme)themeIndex);
    }

    void SelectTheme(Theme theme)
    {
        SelectTheme(theme, false);
    }

    /// <summary>
    /// Re-choosing the theme already saved in GameSaveManager just closes the lobby popup.
    /// Re-clicking the highlighted row toggles its unlock panel. Any other theme moves the
    /// highlight and may start a scene switch.
    /// </summary>
    void SelectTheme(Theme theme, bool isInit)
    {
        ObsatixLogger.Log("Lobby :: SelectTheme :: " + theme + " count :: " + m_themesInfo.Length);

		if(!isInit && null != GameSaveManager.Instance && GameSaveManager.Instance.Theme == theme)
		{
			if (null != GameController.Instance && null != GameController.Instance.GameRefObject)
            {
				GameController.Instance.GameRefObject.SendMessage("CloseLobbyPopup");
            }
			return;
		}
		
        // Clearing the pending unlock here means CheckThemeSwitch(null) below can only switch
        // through its second branch, which compares against m_prevThemeSelected.
        m_unlockedTheme = Theme.Count;
        if (m_themeSelected == theme)
        {
            UpdateSlectedTheme();            
            CheckThemeSwitch(null);            
            return;
        }

        ShowSelectedThemeDetails(false, m_themeSelected);
        m_themeSelected = theme;
        ShowSelectedThemeDetails(true, m_themeSelected);
        
        CheckThemeSwitch(null);
    }

    /// <summary>
    /// Resets the button tint of the theme held in m_themeSelected. For a locked theme it also
    /// slides the unlock panel in or out; unlocked themes have no panel to move.
    /// </summary>
    void ShowSelectedThemeDetails(bool show, Theme themeSelected)
    {
        SetThemeBtnColor(m_themeSelected, UnityEngine.Color.white);
        if(themeSelected != Theme.Count)
        {
            if(m_machineDetails[(int)themeSelected].IsUnlocked == false)
            {                
                ShowUnlockInfo(show, themeSelected);
            }
        }
    }

    /// <summary>
    /// Uses the panel's x scale as its open state. A scale of exactly 0 counts as collapsed and is
    /// slid open; any other scale is slid closed.
    /// </summary>
    void UpdateSlectedTheme()
    {
        if (m_themeSelected != Theme.Count)
        {
            if (m_machineDetails[(int)m_themeSelected].IsUnlocked == false)
            {
                bool showInfo = false;
                if (m_themesInfo[(int)m_themeSelected].m_unlockInfoGO.transform.localScale.x == 0.0f)
                {
                    showInfo = true;
                }
                ShowUnlockInfo(showInfo, m_themeSelected);
            }
        }
    }

    /// <summary>
    /// Showing activates the panel, plays "UnlockSlide" and logs the view. Hiding plays
    /// "UnlockSlideBack" only when the panel is not already at zero scale.
    /// </summary>
    void ShowUnlockInfo(bool show, Theme theme)
    {
        if (show)
        {
            m_themesInfo[(int)theme].m_unlockInfoGO.SetActive(true);
            m_themesInfo[(int)theme].m_unlockInfoGO.GetComponent<UnityEngine.Animation>().Play("UnlockSlide");
            string machineUnlocked = m_unlockedTheme.ToString().Replace("_", " ");
            string eventName = "Machine Unlock Info Displayed";
            Dictionary<string, string> parametersDict = new Dictionary<string, string>();
            parametersDict.Add("Name", machineUnlocked);
            Flurry.logEvent(eventName, parametersDict);
            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Machines").SetEventAction("Machine Unlock Info Displayed").SetEventLabel(machineUnlocked));
            }
        }
        else
        {
            if (m_themesInfo[(int)m_themeSelected].m_unlockInfoGO.transform.localScale.x != 0.0f)
            {
                m_themesInfo[(int)theme].m_unlockInfoGO.GetComponent<UnityEngine.Animation>().Play("UnlockSlideBack");
            }
        }
    }

    void SetThemeBtnColor(Theme themeSelected, Color color)
    {
		if(m_themeSelected != Theme.Count)
		{
			m_themesInfo[(int)themeSelected].m_bg.color = color;
			m_themesInfo[(int)themeSelected].m_logo.color = color;
		}
    }
    
    /// <summary>
    /// Switches to a theme when an unlock is pending, or when the highlighted theme differs from
    /// the starting one. In both cases the highlighted theme must be bought or currently free. A
    /// switch moves the indicator, stamps play times, saves the new theme and queues the scene
    /// load.
    /// </summary>
    void CheckThemeSwitch(Dictionary<string, object> info)
    {
        bool showIndicator = false;
        Theme indicatorTheme = Theme.Count;
        if (info != null)
        {
            // An info dictionary supplied through SendMessage names the theme to switch to under
            // its "Theme" key, and that theme replaces the pending unlock.
            m_unlockedTheme = (Theme)info["Theme"];
            ObsatixLogger.Log("CheckThemeSwitch  :: " + m_unlockedTheme);
        }
        if (m_unlockedTheme != Theme.Count
            && (m_machineDetails[(int)m_themeSelected].IsUnlocked || m_machineDetails[(int)m_themeSelected].IsUnlockedByTime))
        {
            showIndicator = true;
            indicatorTheme = m_unlockedTheme;
            m_themesInfo[(int)indicatorTheme].m_newBadge.gameObject.SetActive(false);
        }
        else if(m_themeSelected != Theme.Count && m_prevThemeSelected != m_themeSelected)
        {
            if (m_machineDetails[(int)m_themeSelected].IsUnlocked || m_machineDetails[(int)m_themeSelected].IsUnlockedByTime)
            {
                showIndicator = true;
                indicatorTheme = m_themeSelected;
                m_themesInfo[(int)m_themeSelected].m_newBadge.gameObject.SetActive(false);
            }
        }
        if (showIndicator)
        {
            Vector3 indicatorPos = m_indicator.transform.position;
            indicatorPos.y = m_themesInfo[(int)indicatorTheme].transform.position.y + 1.1f;
            m_indicator.transform.position = indicatorPos;

            //save played time
            m_machineDetails[(int)indicatorTheme].LastPlayedTime = System.DateTime.Now.ToString();
            m_machineDetails[(int)GameSaveManager.Instance.Theme].LastPlayedTime = System.DateTime.Now.ToString();
            SaveThemedetails();

            GameSaveManager.Instance.Theme = indicatorTheme;
            GameController.Instance.m_triggerChangeThemeAd = true;
            string machineUnlocked = m_unlockedTheme.ToString().Replace("_", " ");
            string eventName = "Machine Btn Pressed";
			Dictionary<string, string> parametersDict = new Dictionary<string, string>();
			parametersDict.Add("Name", machineUnlocked);		
			Flurry.logEvent(eventName, parametersDict);
			if(null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
			{
				GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory( "Machines" ).SetEventAction( "Machine Btn Pressed" ).SetEventLabel(machineUnlocked));
			}
            transform.FindChild("SceneLoadMsgGO").gameObject.SetActive(true);
            transform.Find("SceneLoadMsgGO/Text").GetComponent<TextMesh>().text = string.Format("Loading {0}...", m_machineDetails[(int)GameSaveManager.Instance.Theme].m_displayName);
            // The half-second delay leaves time for the loading message to appear before
            // LoadSlotGame loads the scene.
            Invoke("LoadSlotGame", 0.5f);
        }
    }

    void LoadSlotGame()
    {
        Application.LoadLevel("SlotGame");
    }

    /// <summary>
    /// Refreshes the lobby when it is shown again. It redraws the candy total, adopts the saved
    /// theme as the selection, refreshes locks, badges and free windows, and repositions the
    /// indicator. A non-empty themeToSelect then also scrolls to and clicks that row.
    /// </summary>
    public void UpdateLobbyScreen(string themeToSelect, string themePosition)
	{
		m_lobbyTotalCandyTextGO.GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(GameSaveManager.Instance.TotalCandy);
		if(null != GameSaveManager.Instance)
		{
            ShowSelectedThemeDetails(false, m_themeSelected);
			m_themeSelected = GameSaveManager.Instance.Theme;
		}

        int macCount = (int)Theme.Count;
        if (m_machineDetails.Length < (int)Theme.Count)
        {
            macCount = m_machineDetails.Length;
        }
        for (int index = 0; index < macCount; index++)
		{
			MachineDetails machineDetails = m_machineDetails[index];
			m_themesInfo[index].m_lockIcon.gameObject.SetActive(!machineDetails.IsUnlocked);
			m_themesInfo[index].m_lockBg.gameObject.SetActive(!machineDetails.IsUnlocked);
            // Same badge rule as InitLobbyScreen, except the currently selected row never shows
            // the badge.
            if (machineDetails.IsUnlocked && index != (int)m_themeSelected && machineDetails.m_unlockBalance.GetLongValue() > 0 && string.IsNullOrEmpty(machineDetails.LastPlayedTime))
            {
                m_themesInfo[index].m_newBadge.gameObject.SetActive(true);
            }
            else
            {
                m_themesInfo[index].m_newBadge.gameObject.SetActive(false);
            }

            if (!machineDetails.IsUnlocked)
            {
                if (string.IsNullOrEmpty(machineDetails.m_startTime))
                {
                    ObsatixLogger.Log("UpdateLobbyScreen :: no start Time " + (Theme)index);
                }
                else
                {
                    ObsatixLogger.Log("UpdateLobbyScreen :: start Time :: " + machineDetails.GetTimeFromFormattedString(machineDetails.m_startTime));
                    if (CheckTimeUnlocking(machineDetails, m_themesInfo[index], index))
                    {
                        // A machine that is currently free keeps the state CheckTimeUnlocking just
                        // set.
                        continue;
                    }
                    else if (machineDetails.IsUnlockedByTime)
                    {
                        // Theme is no longer free by time, update its unlock info.
                        machineDetails.IsUnlockPopupShown = false;
                        // Clearing IsUnlockPopupShown lets a later free window for this machine
                        // announce itself again.
                        machineDetails.IsUnlockedByTime = false;
                        m_themesInfo[index].m_freeTimeInfoGO.SetActive(false);
                        m_themesInfo[index].m_lockIcon.gameObject.SetActive(!machineDetails.IsUnlockedByTime);
                        m_themesInfo[index].m_lockBg.gameObject.SetActive(!machineDetails.IsUnlockedByTime);
                    }                    
                }
            }
        }

        Vector3 indicatorPos = m_indicator.transform.position;
		indicatorPos.y = m_themesInfo[(int)m_themeSelected].transform.position.y + 1.1f;
		m_indicator.transform.position = indicatorPos;

        if (!string.IsNullOrEmpty(themeToSelect))
        {
            // themePosition must parse as a float whenever themeToSelect is non-empty, or
            // float.Parse throws. For row 3 of 10 machines the scroll becomes 1 - 3/10 = 0.7,
            // where 1 is the top of the list.
            float lobbyPos = float.Parse(themePosition);
            float scrollpos = 1.0f - lobbyPos / m_machineDetails.Length;
            m_contentScrollArea.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition = scrollpos;

            OnThemeClick(themeToSelect);
        }	
    }

    public void OnCloseLobbyPopup()
    {
        m_popupOverlay.SetActive(false);
        if (m_genericPopUpGO.activeSelf && m_genericPopUpGO.activeInHierarchy)
        {
            m_genericPopUp.ClosePopup();
        }
        EnableLobbyButtons();
    }

    /// <summary>
    /// Waits 1.1 times the length of this object's animation clip before toggling the button. For
    /// example, a 0.5 s clip gives a 0.55 s wait.
    /// </summary>
    IEnumerator DisableBtn(GameObject btnObj, bool disable)
    { 
        ObsatixLogger.Log("Lobby :: btnObj name :: " + btnObj.transform.parent.name + " :: " + disable);
        float seconds = GetComponent<Animation>().clip.length * 1.1f;        
        yield return new WaitForSeconds(seconds);        
        btnObj.transform.SendMessage("DisableButton",disable);
    }

    /// <summary>
    /// Pausing records play time. Resuming refreshes the lobby and re-checks the starting theme
    /// only when ConfigManager reports a new session, since a free window may have closed in the
    /// meantime.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            UpdateLastPlayedStatus();
        }
        else
        {
            if (ConfigManager.Instance.IsNewSessionStarted())
            {
                UpdateLobbyScreen(string.Empty, string.Empty);
                ObsatixLogger.Log("LobbyScreen::OnApplicationPause() RESUME CASE - NEW SESSION started. Checking F2P machine");
                CheckExpiredF2PThemeAndSwitch(m_prevThemeSelected);
            }
        }
    }

    /// <summary>
    /// Returns true when the given theme is neither bought nor free by time. In that case it also
    /// schedules LoadDefaultTheme two fixed timesteps later; otherwise it changes nothing.
    /// </summary>
    bool CheckExpiredF2PThemeAndSwitch(Theme theme)
    {
        bool bIsVaildMachine = false;

        ObsatixLogger.Log("LobbyScreen::CheckExpiredF2PThemeAndSwitch() IsUnlocked=" + m_machineDetails[(int)theme].IsUnlocked + "IsUnlockedByTime=" + m_machineDetails[(int)theme].IsUnlockedByTime);

        if(!m_machineDetails[(int)theme].IsUnlocked && !m_machineDetails[(int)theme].IsUnlockedByTime)
        {
            ObsatixLogger.Log(string.Format("LobbyScreen::CheckExpiredF2PThemeAndSwitch() ThemeIndex:{0} expired. Switching to Default Theme", theme));
            Invoke("LoadDefaultTheme", Time.fixedDeltaTime*2);
            bIsVaildMachine = true;
        }

        return bIsVaildMachine;
    }

    void OnApplicationQuit()
    {
        UpdateLastPlayedStatus();
    }

    /// <summary>
    /// Unlocks and saves like UnlockMachine, but without the animation, popup or server sync. It
    /// leaves m_unlockedTheme set, so a later ShowUnlockMachinePopUp can announce the unlock.
    /// Returns true only if the machine was locked before the call.
    /// </summary>
    public bool UnlockMachineWithNoPopup(Theme themeUnlocked)
    {
        bool themeUnlocked_bool = false;
        var machineDetails = m_machineDetails[(int)themeUnlocked];
        if (machineDetails.IsUnlocked == false)
        {
            themeUnlocked_bool = true;
            machineDetails.IsUnlocked = true;
            machineDetails.UnlockedTime = DateTime.Now.ToString();
            m_themesInfo[(int)themeUnlocked].m_newBadge.gameObject.SetActive(true);
            m_themesInfo[(int)themeUnlocked].m_lockIcon.gameObject.SetActive(!machineDetails.IsUnlocked);
            m_themesInfo[(int)themeUnlocked].m_lockBg.gameObject.SetActive(!machineDetails.IsUnlocked);
            m_unlockedTheme = themeUnlocked;
            SaveThemedetails();
            if (GPServicesManager.Instance != null)
                GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.UnlockNewMachine, 1);
            string machineUnlocked = m_unlockedTheme.ToString().Replace("_", " ");
            string eventName = "Machine Unlocked";
            Dictionary<string, string> parametersDict = new Dictionary<string, string>();
            parametersDict.Add("Name", machineUnlocked);
            parametersDict.Add("UnlockType", "Auto");
            Flurry.logEvent(eventName, parametersDict);
            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Machines").SetEventAction("Machine Unlocked").SetEventLabel(machineUnlocked + " - Auto"));
            }
        }

        return themeUnlocked_bool;
    }

    /// <summary>
    /// Announces whatever unlock is pending as automatic, then clears it. With nothing pending it
    /// sends Theme.Count as the theme.
    /// </summary>
    public void ShowUnlockMachinePopUp()
    {
        SendUnlockInfo(ThemeUnlockType.Auto, m_unlockedTheme, string.Empty);
        m_unlockedTheme = Theme.Count;
    }

    /// <summary>
    /// Copies unlock levels from LevelManager's index-to-level map. A size mismatch only logs a
    /// warning, and indices missing from the map keep their current UnlockLevel.
    /// </summary>
    void UpdateMachineLevelInfo()
    {
        Dictionary<int, int> machineUnlockLevelMap = LevelManager.Instance.GetMachineUnlockLevelMap();
        if(machineUnlockLevelMap.Count != m_machineDetails.Length)
        {
            Debug.LogWarning("LobbyScreen::UpdateMachineLevelInfo - Lobby MachineDetails and LevelManager Machine Unlock # Mismatch machineLevelList.Length:" + machineUnlockLevelMap.Count + " m_machineDetails.Length:" + m_machineDetails.Length);
        }
        for (int index = 0; index < m_machineDetails.Length; index++)
        {
            if(machineUnlockLevelMap.ContainsKey(index))
            {
                m_machineDetails[index].UnlockLevel = machineUnlockLevelMap[index];
            }
        }
    }

    /// <summary>
    /// Direct access to the saved JSON string. A value set here takes effect the next time Init
    /// reads it, not on the live m_machineDetails.
    /// </summary>
    public static string ThemeDetailsInPlayerPref
    {
        get
        {
            return PlayerPrefs.GetString(LobbyScreen.THEME_DETAILS);
        }
        set
        {
            PlayerPrefs.SetString(LobbyScreen.THEME_DETAILS, value);
        }        
    }
}
