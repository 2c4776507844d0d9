/*
 * Keeps one long-lived GameStatsManager that adds slot-play statistics into named StatsRecord
 * buckets and stores them in PlayerPrefs as one newline-separated string. The buckets are current
 * and last session, longest session, today, yesterday, this and last week, per month and all time.
 * Awake creates the singleton and Init runs start-up in order: CheckForHacking sets m_isHacker,
 * CheckLastSavedDate fixes m_currentDate and m_newDayStarted, ReadStatsData parses and rolls the
 * day, week and month buckets, and UpdateSessionStats moves the previous session into the
 * last-session bucket. The Increment and Update methods always change the current-session bucket,
 * but change the period buckets and save only while m_isHacker is false. Session lengths, streaks,
 * records and time stamps live in their own PlayerPrefs keys, updated on pause, resume and quit,
 * and can be exported to and imported from a string dictionary or written as CSV.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Other code reaches the single live instance through Instance. Most bucket lookups index
/// m_statsRecords without a check, so the buckets made by InitializeStatsRecords and
/// UpdateSessionStats must exist before any Increment or Update call.
/// </summary>
public class GameStatsManager : MonoBehaviour
{
    /// <summary>
    /// Date the stats buckets are keyed against. On a later open within the same calendar day it is
    /// the stored first-open time of that day rather than the current time, and its Month picks the
    /// month bucket.
    /// </summary>
    private DateTime m_currentDate;
	/// <summary>
	/// Parsed from LAST_OPENED_DATE when a day change is found. ReadStatsData compares it with
	/// m_currentDate to decide how far the yesterday, week and month buckets roll, and it
	/// time-stamps the highest-winnings records of the period that just ended.
	/// </summary>
	private DateTime m_lastOpenedDate;
    /// <summary>
    /// Spin details keyed by spin number. AddSpinInfo fills it only in testing mode, and
    /// WriteSpinInfoToFile empties it after writing.
    /// </summary>
    private Dictionary<int, SpinInfo> m_currentSessionSpinInfoList;
    /// <summary>
    /// Set by the first Awake; later copies destroy themselves, so Instance is null until one Awake
    /// has run.
    /// </summary>
    private static GameStatsManager _instance;

    /// <summary>
    /// Summary figures that game code sets through the properties below; WriteSummary writes them
    /// as one CSV row and ResetSummaryParams zeroes most of them.
    /// </summary>
    private float m_startingBalance;
    private float m_endingBalance;
    private float m_maxWinAmt;
    private float m_minWinAmt;
    private int m_lastWinAmt;
    private bool m_outOfCoins;
    private int m_outOfCoinsCount;
    private int m_spinsOutOfCoins;
    private int m_wins;
    private int m_blanks;
    /// <summary>
    /// Every stats bucket keyed by its record ID, which ReadStatsData takes from the parsed
    /// record's _recordID. Month buckets use MONTH_STATS followed by the month number.
    /// </summary>
    private Dictionary<string, StatsRecord> m_statsRecords;

    /// <summary>
    /// True only when CheckLastSavedDate found a stored open date on a different calendar day; it
    /// gates all day, week and month rollover in ReadStatsData.
    /// </summary>
    private bool m_newDayStarted;

    // Debug data for testing..
    public bool m_getJackPot;
    public bool m_getBigWin;
    public bool m_getMegaWin;
    public bool m_freeSpins;
    public MatchType m_freeSpinsType;
    public bool m_bonusGame;
    public MatchType m_bonusMatchType;

    /// <summary>
    /// Time.time in whole seconds taken as the start of the current session: 0 after Init, and the
    /// rounded Time.time at a resume that starts a new session. It is mirrored in
    /// CUR_SESSION_START_TIME and used by UpdateSessionTime.
    /// </summary>
    private int m_sessionStartTime;
    /// <summary>
    /// Result of CheckForHacking. While it is set, the period and all-time buckets stop changing,
    /// SaveStatsData writes nothing, and CheckLastSavedDate leaves the date fields alone.
    /// </summary>
    private bool m_isHacker;

    /// <summary>
    /// PlayerPrefs key names. Several also serve as the dictionary keys in the server export and
    /// import below, so renaming one changes both the stored and the exported name.
    /// </summary>
    private readonly string STATS_VERSION = "StatsVersion";
    private readonly string TOTAL_SPIN_NO = "TotalSpinNo";
    private readonly string GAME_FIRST_OPENED_DATE = "Stats_FirstOpenedDate";
    private readonly string LAST_OPENED_DATE = "LastOpenedDate";
	private readonly string LAST_PLAYED_DATE = "Stats_LastPlayedDate";
    private readonly string HACKED_DATE = "Stats_HackDate";
    private readonly string LONGEST_PLAYED_SESSION_LEN = "Stats_LongestSessionLen";
    private readonly string TOTAL_PLAYED_DURATION = "Stats_TotalPlayedDuration";
    private readonly string CUR_SESSION_LEN = "CurrSessionLen";
    private readonly string LAST_SESSION_LEN = "Stats_LastSessionLen";
    private readonly string CUR_SESSION_START_TIME = "CurrSessionStartTime";

    private readonly string BIGGEST_WIN = "Stats_BiggestWin";
    private readonly string BIGGEST_WIN_TIME = "Stats_BiggestWinTime";

    /// <summary>
    /// Record IDs of the stats buckets, saved inside the stats string. After a rename, a saved
    /// record keeps loading under its old ID, and a new empty bucket is created under the new one.
    /// </summary>
    private readonly string CUR_SESSION_STATS = "CurrSession";
    private readonly string LAST_SESSION_STATS = "LastSession";
    private readonly string LONGEST_SESSION_STATS = "LongestSession";
    /// <summary>
    /// Public and static so other classes can find the all-time bucket in StatRecordDictionary by
    /// name.
    /// </summary>
    public static string ALL_TIME_STATS = "AllTime";
    private readonly string TODAY_STATS = "Today";
    private readonly string YESTERDAY_STATS = "Yesterday";
    private readonly string THIS_WEEK_STATS = "ThisWeek";
    private readonly string LAST_WEEK_STATS = "LastWeek";
    /// <summary>
    /// Joined with DateTime.Month (1 to 12), so March gives the key Month_3; the year is not part
    /// of the key.
    /// </summary>
    private readonly string MONTH_STATS = "Month_";

    /// <summary>
    /// These records are stored as strings so they can hold a long, which PlayerPrefs has no type
    /// for; the matching Highest...Winnings methods parse them back.
    /// </summary>
    private readonly string HIGHEST_DAILY_WINNINGS = "Stats_HighestDailyWinnings";
    private readonly string HIGHEST_SESSION_WINNINGS = "Stats_HighestSessionWinnings";
    private readonly string HIGHEST_WEEKLY_WINNINGS = "Stats_HighestWeeklyWinnings";
    private readonly string HIGHEST_MONTHLY_WINNINGS = "Stats_HighestMonthlyWinnings";

    private readonly string HIGHEST_DAILY_WINNINGS_TIME = "Stats_HighestDailyWinningsTime";
    private readonly string HIGHEST_SESSION_WINNINGS_TIME = "Stats_HighestSessionWinningsTime";
    private readonly string HIGHEST_WEEKLY_WINNINGS_TIME = "Stats_HighestWeeklyWinningsTime";
    private readonly string HIGHEST_MONTHLY_WINNINGS_TIME = "Stats_HighestMonthlyWinningsTime";

    private readonly string LAST_JACKPOT_TIME = "Stats_LastJackpotTime";
    private readonly string LAST_JACKPOT_SPIN_NO = "Stats_LastJackpotSpinNo";
    private readonly string LAST_FREESPIN_TIME = "Stats_LastFreespinTime";
    private readonly string LAST_FREESPIN_SPIN_NO = "Stats_LastFreespinSpinNo";

    private readonly string STATS_DATA = "Stats_StatsData";

    private readonly string LONGEST_WIN_STREAK = "Stats_LongWinStreak";
    private readonly string LONGEST_LOSE_STREAK = "Stats_LongLoseStreak";
    private readonly string CURRENT_WIN_STREAK = "Stats_CurrWinStreak";
    private readonly string CURRENT_LOSE_STREAK = "Stats_CurrLoseStreak";

    private readonly string AUTO_SPINS_PACK_3_UNLOCK = "AutoSpinsPack";
    private readonly string LAST_FREE_COINS_EARNED_TIME = "FreeCoinsTime";

    /// <summary>
    /// Written to STATS_VERSION at start-up when the stored value differs; the shown code does
    /// nothing else with the old value.
    /// </summary>
    private readonly int m_versionCode = 7;
    
    #region UNITY_INIT_FUNCTIONS
    /// <summary>
    /// Keeps the first instance across scene loads and runs Init once. Any later instance destroys
    /// its whole GameObject before Init, so Init's PlayerPrefs changes happen once per run of the
    /// app.
    /// </summary>
    void Awake()
    {
        ObsatixLogger.Log("GameStatsManager :: Awake() :: Scene = " + Application.loadedLevelName);
        if (null != _instance)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(this);
            Init();
        }
    }

    /// <summary>
    /// The order matters. The clock check must set m_isHacker before CheckLastSavedDate and
    /// ReadStatsData, which both skip work while it is set. ReadStatsData must create the buckets
    /// before UpdateSessionStats copies into LAST_SESSION_STATS.
    /// </summary>
    void Init()
    {
        // check for last opened date and give alert if user tries to current time up..
        CheckForHacking();
        // Recorded only on the very first run; GetTimeSinceFirstLaunch measures from it.
        if (!PlayerPrefs.HasKey(GAME_FIRST_OPENED_DATE))
        {
            PlayerPrefs.SetString(GAME_FIRST_OPENED_DATE, DateTime.Now.ToString());
        }
        CheckLastSavedDate();

        if (PlayerPrefs.GetInt(STATS_VERSION) != m_versionCode)
        {
            PlayerPrefs.SetInt(STATS_VERSION, m_versionCode);
        }

        // Both dictionaries start empty here, and ReadStatsData fills m_statsRecords from
        // PlayerPrefs.
        m_currentSessionSpinInfoList = new Dictionary<int, SpinInfo>();
        m_statsRecords = new Dictionary<string, StatsRecord>();
        ReadStatsData();
        
        bool isLongestSession = false;
        // CUR_SESSION_LEN still holds the length saved by the last pause or quit, so the previous
        // session is folded into the totals here. Example: a total of 3600 and a saved length of
        // 900 give 4500; if the longest was 600 it becomes 900 and isLongestSession is true.
        int newSessionLen = PlayerPrefs.GetInt(TOTAL_PLAYED_DURATION) + PlayerPrefs.GetInt(CUR_SESSION_LEN);
        ObsatixLogger.Log("Game Stats:: Current Session Time :: " + PlayerPrefs.GetInt(CUR_SESSION_LEN));
        if (PlayerPrefs.GetInt(CUR_SESSION_LEN) > PlayerPrefs.GetInt(LONGEST_PLAYED_SESSION_LEN))
        { 
            PlayerPrefs.SetInt(LONGEST_PLAYED_SESSION_LEN, PlayerPrefs.GetInt(CUR_SESSION_LEN));
            isLongestSession = true;
        }
        PlayerPrefs.SetInt(TOTAL_PLAYED_DURATION, Mathf.RoundToInt(newSessionLen));
        PlayerPrefs.SetInt(LAST_SESSION_LEN, PlayerPrefs.GetInt(CUR_SESSION_LEN));

        // Time.time restarts at zero on each launch, so the new session starts at 0;
        // GetSessionTime and the pause and quit handlers subtract this stored value from
        // Time.time.
        m_sessionStartTime = 0;
        PlayerPrefs.SetInt(CUR_SESSION_START_TIME, m_sessionStartTime);
        PlayerPrefs.SetInt(CUR_SESSION_LEN, 0);

        // Runs after the lengths are rolled, so it knows whether the session just closed was the
        // longest.
        UpdateSessionStats(isLongestSession);

        // The first tick comes 180 seconds after Init, then every 60 seconds (180, 240, 300, ...);
        // UpdateSessionTime acts only when a tick falls inside one of its windows.
        InvokeRepeating("UpdateSessionTime", 180f, 60f);
    }

    /// <summary>
    /// Closes the session whose bucket was loaded from storage and opens a fresh one.
    /// LAST_SESSION_STATS must already exist, which InitializeStatsRecords ensures.
    /// </summary>
    private void UpdateSessionStats(bool isLongestSession)
    {
        // Update Current Session to last Session if current session already exists..
        if (m_statsRecords.ContainsKey(CUR_SESSION_STATS))
        {
            // copy current stats to last session..
            m_statsRecords[LAST_SESSION_STATS].CopyRecordValuesFrom(m_statsRecords[CUR_SESSION_STATS]);
            // isLongestSession was decided from session seconds, so this bucket holds the stats of
            // the session that lasted longest, not the one that won most.
            if (isLongestSession)
            {
                InitRecord(LONGEST_SESSION_STATS);
                m_statsRecords[LONGEST_SESSION_STATS].CopyRecordValuesFrom(m_statsRecords[CUR_SESSION_STATS]);
            }

            // Check for Highest Winnings Record and update..
            if (m_statsRecords[CUR_SESSION_STATS]._winnings > HighestSessionWinnings())
            {
                // Stored as a string so it can hold a long. The time stamp is m_lastOpenedDate as
                // CheckLastSavedDate last set it.
                PlayerPrefs.SetString(HIGHEST_SESSION_WINNINGS, m_statsRecords[CUR_SESSION_STATS]._winnings.ToString());
                PlayerPrefs.SetString(HIGHEST_SESSION_WINNINGS_TIME, m_lastOpenedDate.ToString());
            }
            // Reset and then set to 1 so the new session counts itself; the period buckets get
            // their increment below.
            m_statsRecords[CUR_SESSION_STATS].ResetRecordValues();
            m_statsRecords[CUR_SESSION_STATS]._sessionCount = 1;

            // While m_isHacker is set the period counters are left alone; SaveStatsData still runs
            // but returns at its own check.
            if (m_isHacker)
            {
                return;
            }
            m_statsRecords[TODAY_STATS]._sessionCount++;
            m_statsRecords[MONTH_STATS + m_currentDate.Month]._sessionCount++;
            m_statsRecords[THIS_WEEK_STATS]._sessionCount++;
            m_statsRecords[ALL_TIME_STATS]._sessionCount++;
        }
        else
        {
            // Reached only when nothing was saved before, as on the very first run. The new bucket
            // starts at its defaults and no period bucket's session count is raised.
            InitRecord(CUR_SESSION_STATS);
        }

        // Persists the rolled buckets; does nothing while m_isHacker is set.
        SaveStatsData();
    }

    /// <summary>
    /// Rebuilds m_statsRecords from the saved string and, on a new day, rolls the yesterday, week
    /// and month buckets. CheckLastSavedDate must have run first to set m_currentDate,
    /// m_lastOpenedDate and m_newDayStarted.
    /// </summary>
    private void ReadStatsData()
    {
        // Start formatting the data properly and keeping it stored...
        string statsData = PlayerPrefs.GetString(STATS_DATA);
        // One record per line, as SaveStatsData joins them; RemoveEmptyEntries drops the blank
        // result of an empty or missing save, so a first run parses nothing.
        string[] records = statsData.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        for (int index = 0; index < records.Length; index++)
        {
            records[index].Trim();
            if (!string.IsNullOrEmpty(records[index]))
            {
                StatsRecord statsRecord = new StatsRecord();
                statsRecord.ParseRecord(records[index]);
                // Dictionary.Add throws ArgumentException if two saved lines carry the same record
                // ID, so each ID must appear only once in the stored string.
                m_statsRecords.Add(statsRecord._recordID, statsRecord);
            }
        }
        // Adds any bucket the save lacked, including a new month's bucket, so the day and week
        // lookups below always find their keys.
        InitializeStatsRecords();
        if (m_isHacker)
        {
            return;
        }
        // Rollover happens once per calendar day, at the first open of that day.
        if (m_newDayStarted)
        {
            // Whole-day difference of the calendar dates. Example: last open Monday 23:00 and now
            // Tuesday 08:00 gives 1, so today's totals become yesterday's; a gap of three days
            // gives 3 and yesterday is emptied.
            if ((int)m_currentDate.Date.Subtract(m_lastOpenedDate.Date).TotalDays == 1)
            {
                m_statsRecords[YESTERDAY_STATS].CopyRecordValuesFrom(m_statsRecords[TODAY_STATS]);
            }
            else
            {
                m_statsRecords[YESTERDAY_STATS].ResetRecordValues();
            }
            // check and update the Highest Daily Winnings..
            if (m_statsRecords[TODAY_STATS]._winnings > HighestDailyWinnings())
            {
                // Compared and stamped before TODAY_STATS is reset below; doing it after the reset
                // would lose the finished day's total.
                PlayerPrefs.SetString(HIGHEST_DAILY_WINNINGS, m_statsRecords[TODAY_STATS]._winnings.ToString());
                PlayerPrefs.SetString(HIGHEST_DAILY_WINNINGS_TIME, m_lastOpenedDate.ToString());

                if (null != SessionMManager.Instance)
                {
                    SessionMManager.Instance.LogAction("dayhigh");
                }
            }
            m_statsRecords[TODAY_STATS].ResetRecordValues();

            // IsNewWeek copies or clears LAST_WEEK_STATS itself, which must happen before
            // THIS_WEEK_STATS is reset here.
            if (IsNewWeek())
            {
                if (m_statsRecords[THIS_WEEK_STATS]._winnings > HighestWeeklyWinnings())
                {
                    PlayerPrefs.SetString(HIGHEST_WEEKLY_WINNINGS, m_statsRecords[THIS_WEEK_STATS]._winnings.ToString());
                    PlayerPrefs.SetString(HIGHEST_WEEKLY_WINNINGS_TIME, m_lastOpenedDate.ToString());

                    if (null != SessionMManager.Instance)
                    {
                        SessionMManager.Instance.LogAction("weekhigh");
                    }
                }
                m_statsRecords[THIS_WEEK_STATS].ResetRecordValues();
            }

            // Only checks the month record; a new month gets its own bucket key, so no month
            // bucket is reset.
            CheckForMonth();
        }
    }

    /// <summary>
    /// Decides whether a Sunday-based week boundary lies between the two dates and, if so, fills
    /// LAST_WEEK_STATS as a side effect. It is called only after a day change was found.
    /// </summary>
    private bool IsNewWeek()
    {
        bool newWeek = false;
        TimeSpan timeDiff = m_currentDate.Subtract(m_lastOpenedDate);
        // DayOfWeek runs from Sunday = 0 to Saturday = 6, so a day number no higher than the last
        // one means a Sunday was passed. Example: last open Friday (5) and now Monday (1), about 3
        // days apart, so this week becomes last week; at 8 days or more last week is cleared
        // instead.
        if (m_currentDate.DayOfWeek <= m_lastOpenedDate.DayOfWeek)
        {
            // start the new Week..
            if (timeDiff.TotalDays < 8)
            {
                m_statsRecords[LAST_WEEK_STATS].CopyRecordValuesFrom(m_statsRecords[THIS_WEEK_STATS]);
            }
            else
            {
                m_statsRecords[LAST_WEEK_STATS].ResetRecordValues();
            }
            newWeek = true;
        }
        else if (timeDiff.TotalDays > 7)
        {
            // Reached when the day number rose but more than 7 days passed, as from a Monday to a
            // Wednesday 9 days later. Under 13 days, last week is taken from the stored this-week
            // bucket; otherwise it is cleared.
            if (timeDiff.TotalDays < 13)
            {
                m_statsRecords[LAST_WEEK_STATS].CopyRecordValuesFrom(m_statsRecords[THIS_WEEK_STATS]);
            }
            else
            {
                m_statsRecords[LAST_WEEK_STATS].ResetRecordValues();
            }
            newWeek = true;
        }

        return newWeek;
    }

    /// <summary>
    /// Compares month numbers only. On a change, the record of the month last opened is checked
    /// against the stored highest monthly winnings.
    /// </summary>
    private void CheckForMonth()
	{
        if (m_currentDate.Month != m_lastOpenedDate.Month)
        {
            // check and update Highest monthly winnings
            if (m_statsRecords[MONTH_STATS + m_lastOpenedDate.Month]._winnings > HighestMonthlyWinnings())
            {
                // Stamped with m_lastOpenedDate, a date inside the month that just ended.
                PlayerPrefs.SetString(HIGHEST_MONTHLY_WINNINGS, m_statsRecords[MONTH_STATS + m_lastOpenedDate.Month]._winnings.ToString());
                PlayerPrefs.SetString(HIGHEST_MONTHLY_WINNINGS_TIME, m_lastOpenedDate.ToString());

                if (null != SessionMManager.Instance)
                {
                    SessionMManager.Instance.LogAction("monthhigh");
                }
            }
        }
	}

	/// <summary>
	/// Adds an empty bucket under keyValue only if none exists, so calling it again never wipes
	/// loaded data.
	/// </summary>
	void InitRecord(string keyValue)
    {
        if (!m_statsRecords.ContainsKey(keyValue))
        {
            StatsRecord statsRecord = new StatsRecord();
            statsRecord._recordID = keyValue;
            m_statsRecords.Add(keyValue, statsRecord);
        }
    }

    /// <summary>
    /// Creates the buckets that SaveStatsData and the Increment and Update methods index without a
    /// check. CUR_SESSION_STATS comes from UpdateSessionStats, and LONGEST_SESSION_STATS from the
    /// first recorded longest session.
    /// </summary>
    void InitializeStatsRecords()
    {
        InitRecord(LAST_SESSION_STATS);
        InitRecord(TODAY_STATS);
        InitRecord(YESTERDAY_STATS);
        // Uses the month of m_currentDate, so this must run after CheckLastSavedDate.
        InitRecord(MONTH_STATS + m_currentDate.Month);
        InitRecord(THIS_WEEK_STATS);
        InitRecord(LAST_WEEK_STATS);
        InitRecord(ALL_TIME_STATS);
    }

    #endregion UNITY_INIT_FUNCTIONS



    #region PROPERTIES

    /// <summary>
    /// The summary properties below only store values; game code sets them and WriteSummary reads
    /// them.
    /// </summary>
    public float StartingBalance
    {
        get { return m_startingBalance; }
        set { m_startingBalance = value; }
    }

    public float EndingBalance
    {
        get { return m_endingBalance; }
        set { m_endingBalance = value; }
    }

    public float MaxWinAmt
    {
        get { return m_maxWinAmt; }
        set { m_maxWinAmt = value; }
    }

    public float MinWinAmt
    {
        get { return m_minWinAmt; }
        set { m_minWinAmt = value; }
    }
    public int LastWinAmount
    {
        get { return m_lastWinAmt; }
        set { m_lastWinAmt = value; }
    }

    public bool IsOutOfCoins
    {
        get { return m_outOfCoins; }
        set { m_outOfCoins = value; }
    }

    public int OutOfCoinsCount
    {
        get { return m_outOfCoinsCount; }
        set { m_outOfCoinsCount = value; }
    }

    public int SpinsOutOfCoins
    {
        get { return m_spinsOutOfCoins; }
        set { m_spinsOutOfCoins = value; }
    }

    public int Wins
    {
        get { return m_wins; }
        set { m_wins = value; }
    }

    public int Blanks
    {
        get { return m_blanks; }
        set { m_blanks = value; }
    }

    #endregion PROPERTIES

    /// <summary>
    /// Works out whether this launch begins a new calendar day. With no stored date it stores now;
    /// with a date from today it reuses that stored time as m_currentDate; otherwise it flags a new
    /// day and stores now.
    /// </summary>
    private void CheckLastSavedDate()
    {
        // Returns before touching m_currentDate, so while m_isHacker is set the date fields keep
        // their earlier values; on the first Init that is the default DateTime.
        if (m_isHacker)
        {
            return;
        }

        string lastSavedDateString = PlayerPrefs.GetString(LAST_OPENED_DATE);
        m_currentDate = DateTime.Now;
        if (!string.IsNullOrEmpty(lastSavedDateString))
		{
            m_lastOpenedDate = m_currentDate.AddDays(-1d);
            DateTime.TryParse(lastSavedDateString, out m_lastOpenedDate);
            // Same calendar day: keep the stored first-open time, so every open on one day keys
            // the same buckets and LAST_OPENED_DATE is not rewritten.
            if (DateTime.Compare(m_lastOpenedDate.Date, m_currentDate.Date) == 0)
            {
                m_currentDate = m_lastOpenedDate;
                ObsatixLogger.Log("Loaded current date from saved data :: " + m_currentDate);
            }
            else
            {
                ObsatixLogger.Log("Saving todays date :: " + m_currentDate);
                // Rewritten only on a day change, so LAST_OPENED_DATE holds the first open of the
                // latest day played.
                m_newDayStarted = true;
                PlayerPrefs.SetString(LAST_OPENED_DATE, m_currentDate.ToString());
            }
		}
		else
		{
			// First run: nothing to roll, m_newDayStarted stays false and m_lastOpenedDate keeps
			// its default.
			PlayerPrefs.SetString(LAST_OPENED_DATE, m_currentDate.ToString());
		}
	}

    /// <summary>
    /// Exposes the live dictionary. The setter replaces it whole, so a replacement must still
    /// contain every bucket the other methods index directly.
    /// </summary>
    public Dictionary<string, StatsRecord> StatRecordDictionary
    {
        get { return m_statsRecords; }
        set { m_statsRecords = value; }
    }

    /// <summary>
    /// Each get and set goes straight to PlayerPrefs, so the spin counter lasts across restarts.
    /// </summary>
    public int LastSpinID
    {
        get { return PlayerPrefs.GetInt(TOTAL_SPIN_NO); }
        set { PlayerPrefs.SetInt(TOTAL_SPIN_NO, value); }
    }

    /// <summary>
    /// Null until a GameStatsManager has run Awake.
    /// </summary>
    public static GameStatsManager Instance
    {
        get {
            return _instance;
        }
    }

    public Dictionary<int, SpinInfo> SpinInfoList
    {
        get { return m_currentSessionSpinInfoList; }
    }

    public DateTime CurrentDate
    {
        get { return m_currentDate; }
    }

    /// <summary>
    /// Gives each spin the next number from the persisted counter. The spin is stored only when
    /// testing is true, so WriteSummary and WriteSpinInfoToFile see only spins added in testing
    /// mode.
    /// </summary>
    public void AddSpinInfo(SpinInfo spininfo, bool testing)
    {
        LastSpinID++;
        spininfo.m_currentSpinNumber = LastSpinID;
        if (testing)
        {
            SpinInfoList.Add(LastSpinID, spininfo);
        }
    }

    // Supports save to custom file.. 
    public void WriteSpinInfoToFile(string fileName)
    {
        // Uses the device identifier Unity reports as the first CSV column in place of a user
        // name.
        string uniqueDeviceID = SystemInfo.deviceUniqueIdentifier;
        WriteSpinInfoToFile(fileName, uniqueDeviceID);
    }

    /// <summary>
    /// Appends one row to Summary.csv under persistentDataPath, adding a header when the file is
    /// new, then zeroes the summary fields. It reads the spin stored under LastSpinID, so that spin
    /// must have been added in testing mode and not yet cleared by WriteSpinInfoToFile; otherwise
    /// the indexer throws KeyNotFoundException.
    /// </summary>
    public void WriteSummary(string userName)
    {
        string fileName = "Summary.csv";
        string filePath = System.IO.Path.Combine(Application.persistentDataPath, fileName);
                
        string dataString = String.Empty;

        dataString += userName + ","; // 1st column
        dataString += m_startingBalance + ","; // 2nd column
        dataString += m_endingBalance + ", "; // 3rd column
        dataString += m_currentSessionSpinInfoList[LastSpinID].m_payLinesBet + ", "; // 4th column
        dataString += m_currentSessionSpinInfoList[LastSpinID].m_currentBet + ", ";// 5th column
        dataString += LastSpinID + ","; // 6th Column
        dataString += m_outOfCoinsCount + ","; // 7th coulmn..
        dataString += m_maxWinAmt + ","; // 8th coulmn..
        dataString += m_minWinAmt + ","; // 9th coulmn..
        dataString += m_wins + ","; // 10th coulmn..
        dataString += m_blanks + Environment.NewLine; // 11th coulmn..

        System.IO.StreamWriter testStreamWriter;
        // The header is written only when the file is created; later calls open in append mode, so
        // rows build up across runs.
        if (!System.IO.File.Exists(filePath))
        {
            testStreamWriter = new System.IO.StreamWriter(System.IO.File.Create(filePath));

            string headerText = string.Empty;
            headerText += "UserName,";
            headerText += "Starting Balance,";
            headerText += "Ending Balance, ";
            headerText += "PayLinesBet, ";
            headerText += "CurrentBet, ";
            headerText += "Spin ID,";
            headerText += "OutOfCoinsCount,";
            headerText += "Max Win,";
            headerText += "Min Win,";
            headerText += "Wins,";
            headerText += "Blanks" + Environment.NewLine;

            dataString = headerText + dataString;
        }
        else
        {
            testStreamWriter = new System.IO.StreamWriter(filePath, true);
        }
        testStreamWriter.Write(dataString);
        testStreamWriter.Close();
        // Zeroes the summary fields so the next row starts fresh; m_lastWinAmt is not among them.
        ResetSummaryParams();
    }

    public void ResetSummaryParams()
    {
        m_startingBalance = 0f;
        m_endingBalance = 0f;
        m_maxWinAmt = 0f;
        m_minWinAmt = 0f;
        m_outOfCoins = false;
        m_outOfCoinsCount = 0;
        m_spinsOutOfCoins = 0;
        m_wins = 0;
        m_blanks = 0;
    }
    

    /// <summary>
    /// Writes every stored spin as a CSV row, then empties the stored list. The loop expects the
    /// stored keys to be the consecutive numbers ending at LastSpinID. Example: LastSpinID 120 with
    /// 20 stored spins writes spins 101 to 120.
    /// </summary>
    public void WriteSpinInfoToFile(string fileName, string userName)
    {
        string filePath = System.IO.Path.Combine(Application.persistentDataPath, fileName);

        string dataString = string.Empty;
        for (int index = LastSpinID - m_currentSessionSpinInfoList.Count + 1; index <= LastSpinID; index++)
        {
            dataString += userName + ","; // 1st column
            dataString += m_currentSessionSpinInfoList[index].m_currentSpinNumber + ","; // 2nd column
            // The starting balance is rebuilt from the spin as coins after, minus amount won, plus
            // bet. Example: 1000 after, 50 won and a bet of 20 give 970.
            dataString += (m_currentSessionSpinInfoList[index].m_coinsAfterSpin - m_currentSessionSpinInfoList[index].m_amountWon + m_currentSessionSpinInfoList[index].m_currentBet) + ", ";// 3rd Column
            dataString += m_currentSessionSpinInfoList[index].m_amountWon + ",";// 4th Column
            dataString += m_currentSessionSpinInfoList[index].m_coinsAfterSpin + ",";// 5th Column
            dataString += m_currentSessionSpinInfoList[index].m_currentBet + ",";// 6th Column
            dataString += m_currentSessionSpinInfoList[index].m_payLinesBet + ",";// 7th Column
            dataString += m_currentSessionSpinInfoList[index].m_payLinesWon + ",";// 8th Column
            // One column per payline entry, then one per payline win amount. Rows line up with the
            // header only when each spin's arrays have the lengths of the last spin's.
            for (int payLineIndex = 0; payLineIndex < m_currentSessionSpinInfoList[index].m_payLinesString.Length; payLineIndex++)
            {
                dataString += m_currentSessionSpinInfoList[index].m_payLinesString[payLineIndex] + ",";
            }
            for (int payLineIndex = 0; payLineIndex < m_currentSessionSpinInfoList[index].m_payLinesAmountWin.Length; payLineIndex++)
            {
                dataString += m_currentSessionSpinInfoList[index].m_payLinesAmountWin[payLineIndex] + ",";
            }
            dataString += Environment.NewLine;
        }

        System.IO.StreamWriter testStreamWriter;
        if (!System.IO.File.Exists(filePath))
        {
            testStreamWriter = new System.IO.StreamWriter(System.IO.File.Create(filePath));

            string headerText = string.Empty;
            headerText += "UserName,";
            headerText += "Spin ID,";
            headerText += "Starting Balance,";
            headerText += "Win Amount,";
            headerText += "Ending Balance,";
            headerText += "Current Bet,";
            headerText += "# PlayLines Bet,";
            headerText += "# PlayLines Won,";
            // The count of payline header columns comes from the last spin's m_payLinesString
            // length and is used for both header groups.
            for (int payLineIndex = 1; payLineIndex <= m_currentSessionSpinInfoList[LastSpinID].m_payLinesString.Length; payLineIndex++)
            {
                headerText += "PayLine " + payLineIndex + ",";
            }
            for (int payLineIndex = 1; payLineIndex <= m_currentSessionSpinInfoList[LastSpinID].m_payLinesString.Length; payLineIndex++)
            {
                headerText += "PayLine " + payLineIndex + " win Amount,";
            }
            headerText += Environment.NewLine;

            dataString = headerText + dataString;
        }
        else
        {
            testStreamWriter = new System.IO.StreamWriter(filePath, true);
        }
        testStreamWriter.Write(dataString);
        testStreamWriter.Close();

        // Cleared after writing, so a later WriteSummary finds no spin under LastSpinID.
        m_currentSessionSpinInfoList.Clear();
    }

    /// <summary>
    /// Copies the text of the app's shared-preferences XML file, read from a fixed platform path,
    /// into playerprefs.xml under persistentDataPath, appending when that file already exists. When
    /// the source is absent only a log line is written.
    /// </summary>
    private void SavePlayerPrefInFile()
    {
        string samsungFilePath = "/data/data/com.obsatix.carnivalslots/shared_prefs/com.obsatix.carnivalslots.xml";
        string fileName = "playerprefs.xml";
        string filePath = System.IO.Path.Combine(Application.persistentDataPath, fileName);

        System.IO.StreamWriter testStreamWriter;
        if (!System.IO.File.Exists(filePath))
        {
            testStreamWriter = new System.IO.StreamWriter(System.IO.File.Create(filePath));
        }
        else
        {
            testStreamWriter = new System.IO.StreamWriter(filePath, true);  
        }
        ObsatixLogger.Log(" before file");
        if (System.IO.File.Exists(samsungFilePath))
        {
            string dataString = System.IO.File.ReadAllText(samsungFilePath);
            ObsatixLogger.Log("Contents file :: " + dataString);
            testStreamWriter.Write(dataString);
            testStreamWriter.Close();

            ObsatixLogger.Log("Contents Written :: " + filePath);      
        }
        else
        {
            ObsatixLogger.Log("Cant find pp file");
        }
    }

    /// <summary>
    /// Returns the text of the same shared-preferences file, or an empty string when nothing exists
    /// at that path.
    /// </summary>
    public string GetPlayerPrefString()
    {
        string filePath = string.Empty;
        filePath = "/data/data/com.obsatix.carnivalslots/shared_prefs/com.obsatix.carnivalslots.xml";

        string dataString = string.Empty;

        if (System.IO.File.Exists(filePath))
        {
            dataString = System.IO.File.ReadAllText(filePath);
            ObsatixLogger.Log("Contents file :: " + dataString);
        }
        else
        {
            ObsatixLogger.Log("Cant find pp file");        
        }
        return dataString;
    }

    #region STATS_FUNCTIONS

    /// <summary>
    /// Pattern shared by the Increment and Update methods: the current-session bucket always
    /// changes, the period and all-time buckets only while m_isHacker is false. This one does not
    /// save; the counts reach PlayerPrefs at the next SaveStatsData call.
    /// </summary>
    public void IncrementSpins()
    {
        m_statsRecords[CUR_SESSION_STATS]._spinsCount++;
        if (m_isHacker)
        {
            return;
        }
        m_statsRecords[TODAY_STATS]._spinsCount++;
        m_statsRecords[MONTH_STATS + m_currentDate.Month]._spinsCount++;
        m_statsRecords[THIS_WEEK_STATS]._spinsCount++;
        m_statsRecords[ALL_TIME_STATS]._spinsCount++;
    }

    /// <summary>
    /// Adds to the free-spin totals without saving, and reports the same count to GPServicesManager
    /// when an instance exists.
    /// </summary>
    public void UpdateFreeSpinsInfo(int totalFreeSpins)
    {
        m_statsRecords[CUR_SESSION_STATS]._freeSpins += totalFreeSpins;
        if (m_isHacker)
        {
            return;
        }
        m_statsRecords[TODAY_STATS]._freeSpins += totalFreeSpins;
        m_statsRecords[MONTH_STATS + m_currentDate.Month]._freeSpins += totalFreeSpins;
        m_statsRecords[THIS_WEEK_STATS]._freeSpins += totalFreeSpins;
        m_statsRecords[ALL_TIME_STATS]._freeSpins += totalFreeSpins;
        if (GPServicesManager.Instance != null)
        {
            GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.FreeSpinWon, (uint)totalFreeSpins);
        }
    }

    /// <summary>
    /// The three arguments act separately: winnings is added to the winnings totals, betAmount only
    /// when positive, and a positive winAmount counts one winning spin.
    /// </summary>
    public void UpdateWinnings(int winnings, int winAmount, int betAmount)
    {
        m_statsRecords[CUR_SESSION_STATS]._winnings += winnings;
        if (!m_isHacker)
        {
            m_statsRecords[TODAY_STATS]._winnings += winnings;
            m_statsRecords[MONTH_STATS + m_currentDate.Month]._winnings += winnings;
            m_statsRecords[THIS_WEEK_STATS]._winnings += winnings;
            m_statsRecords[ALL_TIME_STATS]._winnings += winnings;
        }

        if (betAmount > 0)
        {
            m_statsRecords[CUR_SESSION_STATS]._betAmount += betAmount;
            if (!m_isHacker)
            {
                m_statsRecords[TODAY_STATS]._betAmount += betAmount;
                m_statsRecords[MONTH_STATS + m_currentDate.Month]._betAmount += betAmount;
                m_statsRecords[THIS_WEEK_STATS]._betAmount += betAmount;
                m_statsRecords[ALL_TIME_STATS]._betAmount += betAmount;
            }
        }

        if (winAmount > 0)
        {
            m_statsRecords[CUR_SESSION_STATS]._spinsWinCount++;
            if (!m_isHacker)
            {
                m_statsRecords[TODAY_STATS]._spinsWinCount++;
                m_statsRecords[MONTH_STATS + m_currentDate.Month]._spinsWinCount++;
                m_statsRecords[THIS_WEEK_STATS]._spinsWinCount++;
                m_statsRecords[ALL_TIME_STATS]._spinsWinCount++;
            }
        }
        // Saving and milestone logging happen only while m_isHacker is false.
        if (m_isHacker)
        {
            return;
        }

        SaveStatsData();
        // Only the first matching tier is logged. Today's winnings keep growing, so the same
        // action is logged again on each later call that day. Example: at level 20 with 150000
        // today, the 10m and 1m tests fail and win 100k is logged; at level 40 the same total logs
        // nothing, since the lower tiers need level 30 or below.
        if (null != SessionMManager.Instance)
        {
            // check the Highest Winnings and log the action accordingly..
            if (m_statsRecords[TODAY_STATS]._winnings > 10000000)
            {
                SessionMManager.Instance.LogAction("win 10m");
            }
            else if (m_statsRecords[TODAY_STATS]._winnings > 1000000 && LevelManager.Instance.CurrentLevel <= 75)
            {
                SessionMManager.Instance.LogAction("win 1m");
            }
            else if (m_statsRecords[TODAY_STATS]._winnings > 100000 && LevelManager.Instance.CurrentLevel <= 30)
            {
                SessionMManager.Instance.LogAction("win 100k");
            }
            else if (m_statsRecords[TODAY_STATS]._winnings > 10000 && LevelManager.Instance.CurrentLevel <= 10)
            {
                SessionMManager.Instance.LogAction("win 10k");
            }
        }
    }

    /// <summary>
    /// Adds and saves the free-coin totals under the same m_isHacker rule.
    /// </summary>
    public void UpdateFreeCoinsEarned(int totalFreeCoins)
    {
        m_statsRecords[CUR_SESSION_STATS]._freeCoinsEarned += totalFreeCoins;
        if (m_isHacker)
        {
            return;
        }
        m_statsRecords[TODAY_STATS]._freeCoinsEarned += totalFreeCoins;
        m_statsRecords[MONTH_STATS + m_currentDate.Month]._freeCoinsEarned += totalFreeCoins;
        m_statsRecords[THIS_WEEK_STATS]._freeCoinsEarned += totalFreeCoins;
        m_statsRecords[ALL_TIME_STATS]._freeCoinsEarned += totalFreeCoins;
        SaveStatsData();
    }

    /// <summary>
    /// Counts one jackpot in each bucket, saves, and reports one JackpotWon event when
    /// GPServicesManager exists.
    /// </summary>
    public void IncrementJackPots()
    {
        m_statsRecords[CUR_SESSION_STATS]._jackpots++;
        if (m_isHacker)
        {
            return;
        }
        m_statsRecords[TODAY_STATS]._jackpots++;
        m_statsRecords[MONTH_STATS + m_currentDate.Month]._jackpots++;
        m_statsRecords[THIS_WEEK_STATS]._jackpots++;
        m_statsRecords[ALL_TIME_STATS]._jackpots++;
        SaveStatsData();

        if (GPServicesManager.Instance != null)
        {
            GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.JackpotWon, 1);
        }
    }

    /// <summary>
    /// A candy purchase counts in both the general purchase totals and the separate candy totals,
    /// so the candy figures are a part of the general ones.
    /// </summary>
    public void UpdatePurchases(float PurchaseAmount, bool bIsCandy = false)
    {
        m_statsRecords[CUR_SESSION_STATS]._iAPPurchasesAmt += PurchaseAmount;
        m_statsRecords[CUR_SESSION_STATS]._iAPPurchasesCount ++;

        if (bIsCandy)
        {
            m_statsRecords[CUR_SESSION_STATS]._iAPCandyPurchasesAmt += PurchaseAmount;
            m_statsRecords[CUR_SESSION_STATS]._iAPCandyPurchasesCount++;
		}
        if (m_isHacker)
        {
            return;
        }
        m_statsRecords[TODAY_STATS]._iAPPurchasesAmt += PurchaseAmount;
        m_statsRecords[MONTH_STATS + m_currentDate.Month]._iAPPurchasesAmt += PurchaseAmount;
        m_statsRecords[THIS_WEEK_STATS]._iAPPurchasesAmt += PurchaseAmount;
        m_statsRecords[ALL_TIME_STATS]._iAPPurchasesAmt += PurchaseAmount;

        m_statsRecords[TODAY_STATS]._iAPPurchasesCount++;
        m_statsRecords[MONTH_STATS + m_currentDate.Month]._iAPPurchasesCount++;
        m_statsRecords[THIS_WEEK_STATS]._iAPPurchasesCount++;
        m_statsRecords[ALL_TIME_STATS]._iAPPurchasesCount++;

		if (bIsCandy)
		{
            m_statsRecords[TODAY_STATS]._iAPCandyPurchasesAmt += PurchaseAmount;
            m_statsRecords[MONTH_STATS + m_currentDate.Month]._iAPCandyPurchasesAmt += PurchaseAmount;
            m_statsRecords[THIS_WEEK_STATS]._iAPCandyPurchasesAmt += PurchaseAmount;
            m_statsRecords[ALL_TIME_STATS]._iAPCandyPurchasesAmt += PurchaseAmount;

            m_statsRecords[TODAY_STATS]._iAPCandyPurchasesCount++;
            m_statsRecords[MONTH_STATS + m_currentDate.Month]._iAPCandyPurchasesCount++;
            m_statsRecords[THIS_WEEK_STATS]._iAPCandyPurchasesCount++;
            m_statsRecords[ALL_TIME_STATS]._iAPCandyPurchasesCount++;
		}
        SaveStatsData();
    }

    /// <summary>
    /// Adds and saves candy totals, then reports the same amount as a CandyEarned event.
    /// </summary>
    public void UpdateCandyEarned(int candyEarned)
    {
        m_statsRecords[CUR_SESSION_STATS]._candyEarned += candyEarned;
        if (m_isHacker)
        {
            return;
        }
        m_statsRecords[TODAY_STATS]._candyEarned += candyEarned;
        m_statsRecords[MONTH_STATS + m_currentDate.Month]._candyEarned += candyEarned;
        m_statsRecords[THIS_WEEK_STATS]._candyEarned += candyEarned;
        m_statsRecords[ALL_TIME_STATS]._candyEarned += candyEarned;
        SaveStatsData();

        if (GPServicesManager.Instance != null)
        {
            GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.CandyEarned, (uint)candyEarned);
        }
    }

    /// <summary>
    /// Counts one bonus game per call in each bucket, saves, and reports it.
    /// </summary>
    public void IncrementBonusGames()
    {
        m_statsRecords[CUR_SESSION_STATS]._bonusGames++;
        if (m_isHacker)
        {
            return;
        }
        m_statsRecords[TODAY_STATS]._bonusGames++;
        m_statsRecords[MONTH_STATS + m_currentDate.Month]._bonusGames++;
        m_statsRecords[THIS_WEEK_STATS]._bonusGames++;
        m_statsRecords[ALL_TIME_STATS]._bonusGames++;
        SaveStatsData();

        if (GPServicesManager.Instance != null)
        {
            GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.BonusGamePlayed, 1);
        }
    }

    /// <summary>
    /// Counts one mega win per call in each bucket, saves, and reports it.
    /// </summary>
    public void IncrementMegaWins()
    {
        m_statsRecords[CUR_SESSION_STATS]._megaWins++;
        if (m_isHacker)
        {
            return;
        }
        m_statsRecords[TODAY_STATS]._megaWins++;
        m_statsRecords[MONTH_STATS + m_currentDate.Month]._megaWins++;
        m_statsRecords[THIS_WEEK_STATS]._megaWins++;
        m_statsRecords[ALL_TIME_STATS]._megaWins++;
        SaveStatsData();

        if (GPServicesManager.Instance != null)
        {
            GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.MegaWin, 1);
        }
    }

    /// <summary>
    /// Counts one big win per call in each bucket, saves, and reports it.
    /// </summary>
    public void IncrementBigWins()
    {
        m_statsRecords[CUR_SESSION_STATS]._bigWins++;
        if (m_isHacker)
        {
            return;
        }
        m_statsRecords[TODAY_STATS]._bigWins++;
        m_statsRecords[MONTH_STATS + m_currentDate.Month]._bigWins++;
        m_statsRecords[THIS_WEEK_STATS]._bigWins++;
        m_statsRecords[ALL_TIME_STATS]._bigWins++;
        SaveStatsData();

        if (GPServicesManager.Instance != null)
        {
            GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.BigWin, 1);
        }
    }

    /// <summary>
    /// Serialises the buckets into one newline-separated string under STATS_DATA. Current session,
    /// today, this week, all time and the current month are indexed without a check and must exist;
    /// the others are written when present. Only the current month and the two before it are kept,
    /// so older month buckets are gone at the next load.
    /// </summary>
    public void SaveStatsData()
    {
        if (m_isHacker)
        {
            return;
        }

        string dataString = string.Empty;
        dataString += m_statsRecords[CUR_SESSION_STATS].GetRecordString() + Environment.NewLine;
        if (m_statsRecords.ContainsKey(LAST_SESSION_STATS))
        {
            dataString += m_statsRecords[LAST_SESSION_STATS].GetRecordString() + Environment.NewLine;
        }
        if (m_statsRecords.ContainsKey(LONGEST_SESSION_STATS))
        {
            dataString += m_statsRecords[LONGEST_SESSION_STATS].GetRecordString() + Environment.NewLine;
        }
        dataString += m_statsRecords[TODAY_STATS].GetRecordString() + Environment.NewLine;
        if (m_statsRecords.ContainsKey(YESTERDAY_STATS))
        {
            dataString += m_statsRecords[YESTERDAY_STATS].GetRecordString() + Environment.NewLine;
        }
        dataString += m_statsRecords[THIS_WEEK_STATS].GetRecordString() + Environment.NewLine;
        if (m_statsRecords.ContainsKey(LAST_WEEK_STATS))
        {
            dataString += m_statsRecords[LAST_WEEK_STATS].GetRecordString() + Environment.NewLine;
        }

        dataString += m_statsRecords[ALL_TIME_STATS].GetRecordString() + Environment.NewLine;

        //add current month
        dataString += m_statsRecords[MONTH_STATS + m_currentDate.Month].GetRecordString();

        //add last month
        string lastMonth = MONTH_STATS + m_currentDate.AddMonths(-1).Month;
        // AddMonths wraps the year, so in January the extra keys are Month_12 and Month_11. The
        // current-month line has no trailing newline, so each further month adds a leading one.
        if (m_statsRecords.ContainsKey(lastMonth))
        {
            dataString += Environment.NewLine + m_statsRecords[lastMonth].GetRecordString();
        }
        //add the month before last month
        lastMonth = MONTH_STATS + m_currentDate.AddMonths(-2).Month;
        if (m_statsRecords.ContainsKey(lastMonth))
        {
            dataString += Environment.NewLine + m_statsRecords[lastMonth].GetRecordString();
        }

        // Only the in-memory PlayerPrefs value changes here; OnApplicationPause is where
        // PlayerPrefs.Save is called.
        PlayerPrefs.SetString(STATS_DATA, dataString);
    }

    /// <summary>
    /// The Get...Stats methods return the live bucket, or null when the key is missing, so changes
    /// made to a returned record appear in the next save.
    /// </summary>
    public StatsRecord GetCurSesStats()
    {
        if (m_statsRecords.ContainsKey(CUR_SESSION_STATS))
        {
            return m_statsRecords[CUR_SESSION_STATS];
        }
        return null;
    }

    public StatsRecord GetLastSesStats()
    {
        if (m_statsRecords.ContainsKey(LAST_SESSION_STATS))
        {
            return m_statsRecords[LAST_SESSION_STATS];
        }
        return null;
    }

    public StatsRecord GetDayStats()
    {
        if (m_statsRecords.ContainsKey(TODAY_STATS))
        {
            return m_statsRecords[TODAY_STATS];
        }
        return null;
    }

    public StatsRecord GetYesterdayStats()
    {
        if (m_statsRecords.ContainsKey(YESTERDAY_STATS))
        {
            return m_statsRecords[YESTERDAY_STATS];
        }
        return null;
    }

    public StatsRecord GetCurWeekStats()
    {
        if (m_statsRecords.ContainsKey(THIS_WEEK_STATS))
        {
            return m_statsRecords[THIS_WEEK_STATS];
        }
        return null;
    }

    public StatsRecord GetLastWeekStats()
    {
        if (m_statsRecords.ContainsKey(LAST_WEEK_STATS))
        {
            return m_statsRecords[LAST_WEEK_STATS];
        }
        return null;
    }

    public StatsRecord GetCurMonthStats()
    {
        string monthKey = MONTH_STATS + m_currentDate.Month;
        if (m_statsRecords.ContainsKey(monthKey))
        {
            return m_statsRecords[monthKey];
        }
        return null;
    }

    /// <summary>
    /// AddMonths(-1) wraps the year, so in January this looks up Month_12.
    /// </summary>
    public StatsRecord GetLastMonthStats()
    {
        string monthKey = MONTH_STATS + m_currentDate.AddMonths(-1).Month;
        if (m_statsRecords.ContainsKey(monthKey))
        {
            return m_statsRecords[monthKey];
        }
        return null;
    }

    public StatsRecord GetOverallStats()
    {
        if (m_statsRecords.ContainsKey(ALL_TIME_STATS))
        {
            return m_statsRecords[ALL_TIME_STATS];
        }
        return null;
    }
    
    /// <summary>
    /// A missing or unparsable value reads as 0, since TryParse sets its out value to 0 on failure;
    /// the other three Highest methods work the same way.
    /// </summary>
    public long HighestDailyWinnings()
    {
        string highestDailyWinningsValue = PlayerPrefs.GetString(HIGHEST_DAILY_WINNINGS);
        long highestDailyWinnings = 0;
        long.TryParse(highestDailyWinningsValue, out highestDailyWinnings);
        return highestDailyWinnings;
    }

    public long HighestSessionWinnings()
    {
        string highestSessionWinningsValue = PlayerPrefs.GetString(HIGHEST_SESSION_WINNINGS);
        long highestSessionWinnings = 0;
        long.TryParse(highestSessionWinningsValue, out highestSessionWinnings);
        return highestSessionWinnings;
    }

    public long HighestWeeklyWinnings()
    {
        string highestWeeklyWinningsValue = PlayerPrefs.GetString(HIGHEST_WEEKLY_WINNINGS);
        long highestWeeklyWinnings = 0;
        long.TryParse(highestWeeklyWinningsValue, out highestWeeklyWinnings);
        return highestWeeklyWinnings;
    }

    public long HighestMonthlyWinnings()
    {
        string highestMonthlyWinningsValue = PlayerPrefs.GetString(HIGHEST_MONTHLY_WINNINGS);
        long highestMonthlyWinnings = 0;
        long.TryParse(highestMonthlyWinningsValue, out highestMonthlyWinnings);
        return highestMonthlyWinnings;
    }

    /// <summary>
    /// These totals index buckets directly and throw KeyNotFoundException if one is absent;
    /// InitializeStatsRecords creates the all-time and current-month buckets, and
    /// UpdateSessionStats the current-session one.
    /// </summary>
    public float TotalPurchaseAmount
    {
        get { return m_statsRecords[ALL_TIME_STATS]._iAPPurchasesAmt; }
    }
    public float TotalCandyPurchaseAmount
    {
        get { return m_statsRecords[ALL_TIME_STATS]._iAPCandyPurchasesAmt; }
    }
    public int TotalSpins
    {
        get { return m_statsRecords[ALL_TIME_STATS]._spinsCount; }
    }

    public int CurrSessionSpins
    {
        get { return m_statsRecords[CUR_SESSION_STATS]._spinsCount; }
    }

    public long TotalWinnings
    {
        get { return m_statsRecords[ALL_TIME_STATS]._winnings; }
    }

    public int TotalJackpots
    {
        get { return m_statsRecords[ALL_TIME_STATS]._jackpots; }
    }

    public int TotalFreeSpinsWon
    {
        get { return m_statsRecords[ALL_TIME_STATS]._freeSpins; }
    }

    public int TotalBonusGamesWon
    {
        get { return m_statsRecords[ALL_TIME_STATS]._bonusGames; }
    }

    public int TotalJackpotsInMonth
	{
        get { return m_statsRecords[MONTH_STATS + m_currentDate.Month]._jackpots; }
	}

    public int TotalMegaWins
	{
        get { return m_statsRecords[ALL_TIME_STATS]._megaWins; }
	}

    public int TotalBigWins
	{
        get { return m_statsRecords[ALL_TIME_STATS]._bigWins; }
	}

    public int TotalSessions
	{
        get { return m_statsRecords[ALL_TIME_STATS]._sessionCount; }
	}

    public int LongestWinStreak
	{
        get { return PlayerPrefs.GetInt(LONGEST_WIN_STREAK); }
	}

    public int LongestLoseStreak
	{
        get { return PlayerPrefs.GetInt(LONGEST_LOSE_STREAK); }
	}

    /// <summary>
    /// The setter also raises the stored longest streak when the new value beats it. Example: with
    /// a longest of 4, setting 5 makes the longest 5, and setting 0 leaves it at 4; the lose streak
    /// below works the same way.
    /// </summary>
    public int CurrentWinStreak
    {
        get { return PlayerPrefs.GetInt(CURRENT_WIN_STREAK); }
        set
        {
            PlayerPrefs.SetInt(CURRENT_WIN_STREAK, value);
            if (LongestWinStreak < value)
            {
                PlayerPrefs.SetInt(LONGEST_WIN_STREAK, value);
            }
        }
    }
    
    public int CurrentLoseStreak
    {
        get { return PlayerPrefs.GetInt(CURRENT_LOSE_STREAK); }
        set
        {
            PlayerPrefs.SetInt(CURRENT_LOSE_STREAK, value);
            if (LongestLoseStreak < value)
            {
                PlayerPrefs.SetInt(LONGEST_LOSE_STREAK, value);
            }
        }
    }

    /// <summary>
    /// Stored as 0 or 1. Any nonzero stored value reads as unlocked, and an absent key reads as 0,
    /// so locked.
    /// </summary>
    public bool IsAutoSpinsPackUnlocked
	{
        get
        {
            if (PlayerPrefs.GetInt(AUTO_SPINS_PACK_3_UNLOCK) == 0)
			{
                return false;
			}
			return true;
        }
        set
        {
            int unlock = 0;
            if (value)
            {
                unlock = 1;
            }
            PlayerPrefs.SetInt(AUTO_SPINS_PACK_3_UNLOCK, unlock);
        }
	}

    /// <summary>
    /// Overwrites the all-time jackpot and spin counts directly, even while m_isHacker is set,
    /// though the save is then skipped.
    /// </summary>
    public void SaveTestInfo(int spins, int jackpots)
    {
        m_statsRecords[ALL_TIME_STATS]._jackpots = jackpots;
        m_statsRecords[ALL_TIME_STATS]._spinsCount = spins;
        SaveStatsData();
    }

    /// <summary>
    /// Seconds left on the free-coins timer: the configured length minus the whole seconds D88Utils
    /// gives for the stored key. Example: 3600 configured and 1000 reported gives 2600, while 4000
    /// reported gives -400, so zero or less means the timer has run out. Returns 0 when no time was
    /// ever stored.
    /// </summary>
    public int GetSecondsLeftForFreeCoins()
    {
        if (PlayerPrefs.HasKey(LAST_FREE_COINS_EARNED_TIME))
        {            
            return ConfigManager.Instance.FreeCoinsTimerInSecs - (int)D88Utils.GetTimeDiffForStoredTimerKey(LAST_FREE_COINS_EARNED_TIME).TotalSeconds;
        }
		return 0;
    }

    /// <summary>
    /// Stored with DateTime.ToString in the current culture's format, like the other time keys,
    /// which are read back with DateTime.TryParse.
    /// </summary>
    public void SetLastFreeCoinsEarnedTime(DateTime time)
	{
        PlayerPrefs.SetString(LAST_FREE_COINS_EARNED_TIME, time.ToString());
	}

    #endregion STATS_FUNCTIONS

    /// <summary>
    /// Seconds since the session start held in CUR_SESSION_START_TIME, measured on Time.time, which
    /// counts from app launch.
    /// </summary>
    public TimeSpan GetSessionTime()
    {
        float curTime = Time.time;
        float sessionStartTime = PlayerPrefs.GetInt(CUR_SESSION_START_TIME);
        float sessionTime = curTime - sessionStartTime;

        return TimeSpan.FromSeconds(sessionTime);
    }

    /// <summary>
    /// Zero when no session length was ever recorded.
    /// </summary>
    public TimeSpan GetLongestSessionDuration()
    {
        int longestSessionTime = 0;
        if (PlayerPrefs.HasKey(LONGEST_PLAYED_SESSION_LEN))
        {
            longestSessionTime = PlayerPrefs.GetInt(LONGEST_PLAYED_SESSION_LEN);
        }
        return TimeSpan.FromSeconds(longestSessionTime);
    }

    public int GetBiggestWin()
    {
        int biggestWin = 0;
        if (PlayerPrefs.HasKey(BIGGEST_WIN))
        {
            biggestWin = PlayerPrefs.GetInt(BIGGEST_WIN);
        }
        return biggestWin;
    }

    /// <summary>
    /// Only a strictly larger amount replaces the record and its time stamp.
    /// </summary>
    public void UpdateBiggestWin(int winAmount)
    {
        if (PlayerPrefs.GetInt(BIGGEST_WIN) < winAmount)
        {
            PlayerPrefs.SetInt(BIGGEST_WIN, winAmount);
            PlayerPrefs.SetString(BIGGEST_WIN_TIME, DateTime.Now.ToString());
        }
    }
    
    /// <summary>
    /// Records the all-time spin count and the current time at the latest free-spin win;
    /// UpdateJackpotDetails below does the same for jackpots.
    /// </summary>
    public void UpdateFreespinDetails()
    {
        PlayerPrefs.SetInt(LAST_FREESPIN_SPIN_NO, TotalSpins);
        PlayerPrefs.SetString(LAST_FREESPIN_TIME, DateTime.Now.ToString());
    }

    public TimeSpan GetTimeSinceLastFreeSpinTime()
    {
        return D88Utils.GetTimeDiffForStoredTimerKey(LAST_FREESPIN_TIME);
    }

    public void UpdateJackpotDetails()
    {
        PlayerPrefs.SetInt(LAST_JACKPOT_SPIN_NO, TotalSpins);
        PlayerPrefs.SetString(LAST_JACKPOT_TIME, DateTime.Now.ToString());
    }

    public TimeSpan GetTimeSinceLastJackpot()
    {
        return D88Utils.GetTimeDiffForStoredTimerKey(LAST_JACKPOT_TIME);
    }

    public DateTime GetTimeOfLastJackpot()
    {
        return GetTimeOfTimerKey(LAST_JACKPOT_TIME);
    }

    public DateTime GetTimeOfBiggestWin()
    {
        return GetTimeOfTimerKey(BIGGEST_WIN_TIME);
    }

    public TimeSpan GetTimeSinceFirstLaunch()
    {
        return D88Utils.GetTimeDiffForStoredTimerKey(GAME_FIRST_OPENED_DATE);
    }

    /// <summary>
    /// Returns DateTime.MinValue when the key is missing or its string does not parse.
    /// </summary>
    DateTime GetTimeOfTimerKey(string key)
    {
        DateTime dateTimeValue = DateTime.MinValue;
        if (PlayerPrefs.HasKey(key))
        {
            string timerString = PlayerPrefs.GetString(key);
            DateTime.TryParse(timerString, out dateTimeValue);
        }
        return dateTimeValue;
    }

    /// <summary>
    /// Pausing saves the last-played time and the current session length. Resuming may start a new
    /// session and then reruns the clock check.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            ObsatixLogger.Log("GameStats ::  Application Pause Called ");
            PlayerPrefs.SetString(LAST_PLAYED_DATE, DateTime.Now.ToString());

            int sessionStartTime = PlayerPrefs.GetInt(CUR_SESSION_START_TIME);
            // Seconds since the session start; Init reads this back on the next launch to update
            // the totals.
            PlayerPrefs.SetInt(CUR_SESSION_LEN, Mathf.RoundToInt(Time.time - sessionStartTime));
            // PlayerPrefs.Save is skipped while GameController reports that the app is quitting.
            if (null != GameController.Instance && !GameController.Instance.IsApplicationQuit)
            {
                PlayerPrefs.Save();
            }
        }
        else
        {
            // Same rollover as Init, except that the new session starts at the current Time.time
            // instead of 0, because the app keeps running.
            if(ConfigManager.Instance.IsNewSessionStarted())
            {
                bool isLongestSession = false;
                int newSessionLen = PlayerPrefs.GetInt(TOTAL_PLAYED_DURATION) + PlayerPrefs.GetInt(CUR_SESSION_LEN);
                PlayerPrefs.SetInt(TOTAL_PLAYED_DURATION, Mathf.RoundToInt(newSessionLen));
                if (PlayerPrefs.GetInt(CUR_SESSION_LEN) > PlayerPrefs.GetInt(LONGEST_PLAYED_SESSION_LEN))
                {
                    isLongestSession = true;
                    PlayerPrefs.SetInt(LONGEST_PLAYED_SESSION_LEN, PlayerPrefs.GetInt(CUR_SESSION_LEN));
                }
                PlayerPrefs.SetInt(LAST_SESSION_LEN, PlayerPrefs.GetInt(CUR_SESSION_LEN));

                // Rounded because CUR_SESSION_START_TIME is an int key.
                m_sessionStartTime = Mathf.RoundToInt(Time.time);
                PlayerPrefs.SetInt(CUR_SESSION_START_TIME, m_sessionStartTime);
                PlayerPrefs.SetInt(CUR_SESSION_LEN, 0);

                // Runs before the CheckForHacking call below, so this rollover uses the m_isHacker
                // value from the previous check.
                UpdateSessionStats(isLongestSession);
            }
            CheckForHacking();
        }
    }

    /// <summary>
    /// Sets m_isHacker when the span D88Utils returns for LAST_PLAYED_DATE or for HACKED_DATE is
    /// negative. In that case, a positive hack span with an empty stored hack date raises
    /// GameController's popup flag and copies the last-played time in, while an already stored hack
    /// date is moved to now. Passing the check clears HACKED_DATE to an empty string.
    /// </summary>
    void CheckForHacking()
    {
        // Check if the last played time is bigger than current time. It should be lesser..
        TimeSpan timeDiffSinceLastPlayed = D88Utils.GetTimeDiffForStoredTimerKey(LAST_PLAYED_DATE);
        // Check if last hack time is lesser than current time..
        TimeSpan timeDiffSinceLastHacked = D88Utils.GetTimeDiffForStoredTimerKey(HACKED_DATE);
        
        // Check if user is a hacker..
        if (timeDiffSinceLastPlayed.TotalSeconds < 0 || timeDiffSinceLastHacked.TotalSeconds < 0)
        {
            if (timeDiffSinceLastHacked.TotalSeconds > 0)
            {
                if (string.IsNullOrEmpty(PlayerPrefs.GetString(HACKED_DATE)))
                {
                    GameController.Instance.m_showHackPopup = true;
                    PlayerPrefs.SetString(HACKED_DATE, PlayerPrefs.GetString(LAST_PLAYED_DATE));
                }
                else
                {
                    PlayerPrefs.SetString(HACKED_DATE, DateTime.Now.ToString());
                }
            }
            ObsatixLogger.Log("Hacker");
            m_isHacker = true;
        }
        else
        {
            // Written as an empty string rather than deleted, so GetHackTime still finds the key.
            PlayerPrefs.SetString(HACKED_DATE, string.Empty);
            ObsatixLogger.Log("Not Hacker");
            m_isHacker = false;
        }
    }

    /// <summary>
    /// DateTime.MaxValue when the key was never set. An empty stored value, as written by a passed
    /// check, fails to parse, and TryParse leaves DateTime.MinValue instead.
    /// </summary>
    public DateTime GetHackTime()
    {
        DateTime dateTimeValue = DateTime.MaxValue;
        if (PlayerPrefs.HasKey(HACKED_DATE))
        {
            string lastHackedString = PlayerPrefs.GetString(HACKED_DATE);
            DateTime.TryParse(lastHackedString, out dateTimeValue);
        }
        return dateTimeValue;
    }

    public bool IsHacker
    {
        get { return m_isHacker; }
    }

    public string GetFirstPlayedDate
    {
        get{ return PlayerPrefs.GetString(GAME_FIRST_OPENED_DATE); }
    }

    public string GetLastPlayedDate
    {
        get { return PlayerPrefs.GetString(LAST_PLAYED_DATE); }
    }

    /// <summary>
    /// Logs the 5- and 10-minute milestones when a tick lands in the 300 to 320 or the 600 to 620
    /// second window after m_sessionStartTime. Example: with Init at Time.time 5 and a start of 0,
    /// the ticks at 305 and 605 seconds log both. After a resume the start moves but the tick
    /// schedule does not, so a window can be skipped.
    /// </summary>
    private void UpdateSessionTime()
    {
        float sessionTime = Time.time - m_sessionStartTime;
        if (null != SessionMManager.Instance)
        {
            if (sessionTime >= 300 && sessionTime <= 320)
            {
                SessionMManager.Instance.LogAction("5mins session");
                if (GPServicesManager.Instance != null)
                {
                    GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.Played5MinSession, 1);
                }
            }
            else if (sessionTime >= 600 && sessionTime < 620)
            {
                SessionMManager.Instance.LogAction("10mins session");
                if (GPServicesManager.Instance != null)
                {
                    GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.Played10MinSession, 1);
                }
            }
        }
    }

    /// <summary>
    /// Stores the last-played time and the session length for Init to fold into the totals at the
    /// next launch; unlike pause, it makes no explicit PlayerPrefs.Save call.
    /// </summary>
    void OnApplicationQuit()
    {
        ObsatixLogger.Log("GameStats ::  Application Quit Called ");
        PlayerPrefs.SetString(LAST_PLAYED_DATE, DateTime.Now.ToString());
        int sessionTime = Mathf.RoundToInt(Time.time - PlayerPrefs.GetInt(CUR_SESSION_START_TIME));

        ObsatixLogger.Log("SessionTime :: " + sessionTime);
        PlayerPrefs.SetInt(CUR_SESSION_LEN, sessionTime);
    }

    // Functions used in sync class..
    public int StatsTotalPlayedDuration
    {
        get { return PlayerPrefs.GetInt(TOTAL_PLAYED_DURATION); }
        set { PlayerPrefs.SetInt(TOTAL_PLAYED_DURATION, value); }
    }
    public int StatsLongestPlayedSessionLength
    {
        get { return PlayerPrefs.GetInt(LONGEST_PLAYED_SESSION_LEN); }
        set { PlayerPrefs.SetInt(LONGEST_PLAYED_SESSION_LEN, value); }
    }
    public int StatsLastSessionLength
    {
        get { return PlayerPrefs.GetInt(LAST_SESSION_LEN); }
        set { PlayerPrefs.SetInt(LAST_SESSION_LEN, value); }
    }
    
    /// <summary>
    /// Reading returns the raw saved stats string. Writing replaces it and rebuilds everything in
    /// start-up order: clear the new-day flag, work out the dates again, parse into a fresh
    /// dictionary, then roll the loaded current session into the last-session bucket.
    /// </summary>
    public string StatsDataForSyncing
    {
        get { return PlayerPrefs.GetString(STATS_DATA); }
        set
        {
            PlayerPrefs.SetString(STATS_DATA, value);
            m_newDayStarted = false;
            CheckLastSavedDate();
            m_statsRecords = new Dictionary<string, StatsRecord>();
            ReadStatsData();
            // Passes false because no session lengths were compared. If the incoming data has a
            // current-session bucket, the session counts of the period buckets still go up by one.
            UpdateSessionStats(false);
        }
    }
    
    /// <summary>
    /// Exports selected keys as strings; int keys that were never set export as 0 and string keys
    /// as empty. The highest-winnings records and the current streaks are not included.
    /// </summary>
    public Dictionary<string, string> GetStatsInfoAsServerDictionary()
    {
        Dictionary<string, string> statsDict = new Dictionary<string, string>();
        statsDict.Add(TOTAL_SPIN_NO, PlayerPrefs.GetInt(TOTAL_SPIN_NO).ToString());
        statsDict.Add(LAST_SESSION_LEN, PlayerPrefs.GetInt(LAST_SESSION_LEN).ToString());
        statsDict.Add(LONGEST_PLAYED_SESSION_LEN, PlayerPrefs.GetInt(LONGEST_PLAYED_SESSION_LEN).ToString());
        statsDict.Add(TOTAL_PLAYED_DURATION, PlayerPrefs.GetInt(TOTAL_PLAYED_DURATION).ToString());
        statsDict.Add(LAST_OPENED_DATE, PlayerPrefs.GetString(LAST_OPENED_DATE).ToString());
        statsDict.Add(LAST_JACKPOT_TIME, PlayerPrefs.GetString(LAST_JACKPOT_TIME).ToString());
        statsDict.Add(LAST_JACKPOT_SPIN_NO, PlayerPrefs.GetInt(LAST_JACKPOT_SPIN_NO).ToString());
        statsDict.Add(LAST_FREESPIN_TIME, PlayerPrefs.GetString(LAST_FREESPIN_TIME).ToString());
        statsDict.Add(LAST_FREESPIN_SPIN_NO, PlayerPrefs.GetInt(LAST_FREESPIN_SPIN_NO).ToString());
        statsDict.Add(LONGEST_WIN_STREAK, PlayerPrefs.GetInt(LONGEST_WIN_STREAK).ToString());
        statsDict.Add(LONGEST_LOSE_STREAK, PlayerPrefs.GetInt(LONGEST_LOSE_STREAK).ToString());
        statsDict.Add(BIGGEST_WIN, PlayerPrefs.GetInt(BIGGEST_WIN).ToString());
        statsDict.Add(BIGGEST_WIN_TIME, PlayerPrefs.GetString(BIGGEST_WIN_TIME).ToString());
        return statsDict;
    }

    /// <summary>
    /// Each value is cast to string, so a value of another type throws InvalidCastException. Values
    /// that parse as int are stored with SetInt and the rest with SetString, so spin numbers and
    /// lengths come back as ints and dates as strings.
    /// </summary>
    public void SaveServerDictionaryToPrefs(Dictionary<string, object> statsDict)
    {
        foreach (string key in statsDict.Keys)
        {
            int val = -1;
            if (int.TryParse((string)statsDict[key], out val))
            {
                PlayerPrefs.SetInt(key, val);
            }
            else
            {
                PlayerPrefs.SetString(key, (string)statsDict[key]);
            }
        }        
    }

    /// <summary>
    /// Removes the exported keys except TOTAL_SPIN_NO; the stats string under STATS_DATA stays in
    /// place.
    /// </summary>
    public void DeleteStatsPlayerPref()
    {
        PlayerPrefs.DeleteKey(LAST_SESSION_LEN);
        PlayerPrefs.DeleteKey(LONGEST_PLAYED_SESSION_LEN);
        PlayerPrefs.DeleteKey(TOTAL_PLAYED_DURATION);
        PlayerPrefs.DeleteKey(LAST_OPENED_DATE);
        PlayerPrefs.DeleteKey(LAST_JACKPOT_TIME);
        PlayerPrefs.DeleteKey(LAST_JACKPOT_SPIN_NO);
        PlayerPrefs.DeleteKey(LAST_FREESPIN_TIME);
        PlayerPrefs.DeleteKey(LAST_FREESPIN_SPIN_NO);
        PlayerPrefs.DeleteKey(LONGEST_WIN_STREAK);
        PlayerPrefs.DeleteKey(LONGEST_LOSE_STREAK);
        PlayerPrefs.DeleteKey(BIGGEST_WIN);
        PlayerPrefs.DeleteKey(BIGGEST_WIN_TIME);
    }

}
