/*
 * Runs a daily login bonus screen: it works out which consecutive day the player is on from dates
 * kept in PlayerPrefs, lays out a row of day bars and a set of jars holding shuffled rewards for
 * that day, and lets the player pick one jar. Start calls SetCurrentDay first because the jar
 * rewards and the bar layout both read m_currentDay. A jar tap fills m_achievedReward, reveals the
 * other jars and builds m_finalReward in the collect popup by adding sign-in and VIP extras.
 * Collecting or skipping rolls the last three rewards forward, saves them with today's date and
 * day count, destroys this object and raises OnDailyBonusDone. Static helpers let other code test
 * eligibility, seed the date at install, and copy, restore, delete or migrate the same PlayerPrefs
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class DailyBonus : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs keys for the rewards of up to three earlier days, stored as delimited strings;
    /// the server dictionary built and read below uses these same strings as its keys.
    /// </summary>
    private const string PK_PREV_REWARD_DAY1 = "DB_PDR1";
    private const string PK_PREV_REWARD_DAY2 = "DB_PDR2";
    private const string PK_PREV_REWARD_DAY3 = "DB_PDR3";
    /// <summary>
    /// Consecutive-day count saved after each collect or skip; SetCurrentDay reads it back.
    /// </summary>
    private const string PK_CURRENTDAY = "DB_CurrentDay";
    /// <summary>
    /// Date written on install, collect or skip; its gap to today decides whether the bonus
    /// launches and whether the streak continues.
    /// </summary>
    private const string PK_LASTPLAYEDDATE = "DB_LPDate";

    /// <summary>
    /// Raised once from EndDailyBonus with m_finalReward, which is still null when the screen ends
    /// before the collect popup has built it.
    /// </summary>
    public delegate void DailyBonusDone(Reward reward);
    public event DailyBonusDone OnDailyBonusDone;

    /// <summary>
    /// Jar count; InitializeJars makes one BonusJarInfo per jar and PlaceJars reads m_jars and
    /// m_jarPlaceHolders over the same range, so both arrays need at least this many entries.
    /// </summary>
    public int m_numJars = 3;
    private BonusJarInfo[] m_bonusJars;
    /// <summary>
    /// Cap on where today's bar sits: up to this day the bars show days 1 onward, after it the row
    /// shifts so today stays at index m_middleBar - 1.
    /// </summary>
    public int m_middleBar = 4;
    /// <summary>
    /// Today's bar, ticked and given the picked reward by OnCollect.
    /// </summary>
    private BounusBar m_currentDayBar;
    /// <summary>
    /// Zero-based bar index of today, min(m_currentDay, m_middleBar) - 1; it also decides which of
    /// the three stored reward slots are read, shifted and saved.
    /// </summary>
    private int m_highlightBarIndex;
    private DailyReward m_dailyReward;
    /// <summary>
    /// Static so reportInstallBonus can set it without an instance; UpdatePreviousDayRewards sets
    /// it to today before SavePreviousDayValues writes it.
    /// </summary>
    private static string m_lastPlayedDate;
    /// <summary>
    /// Rewards shown on the bars for earlier days, filled from PlayerPrefs by ReadPreviousRewards
    /// and rolled forward by UpdatePreviousDayRewards.
    /// </summary>
    private Reward m_day1Reward = null, m_day2Reward = null, m_day3Reward = null;

    /// <summary>
    /// Static, one-based day of the streak; SetCurrentDay makes it at least 1 before the jars and
    /// bars read it.
    /// </summary>
    private static int m_currentDay = 0;
    /// <summary>
    /// Reward of the chosen jar, or an all-zero Reward after a skip; it is the value stored for
    /// today.
    /// </summary>
    private Reward m_achievedReward = null;
    /// <summary>
    /// Jar reward plus sign-in and VIP extras, set only inside ShowCollectPopup.
    /// </summary>
    private Reward m_finalReward = null;
    private int m_selectedJarIndex;
    // Input flags - Jar Tapped
    private bool m_JarTapped;
    /// <summary>
    /// Cleared by the first accepted jar tap so later taps are ignored.
    /// </summary>
    private bool m_jarButtonsEnabled = true;
    // Animation
    public string m_collectButtonPopAnim = "CollectButtonPop";
    public string m_collectButtonWobbleAnim = "ButtonWooble";
    public GameObject m_rewardAreaTitleGO;
    public GameObject m_rewardAreaSingleRewardGO;
    public GameObject m_rewardAreaSingleRewarAmountGO;
    public GameObject m_rewardAreaSingleRewardCoinImgGo;
    public GameObject m_rewardAreaSingleRewardCandyImgGo;
    public GameObject m_rewardAreaSingleRewardFSImgGo;
    public GameObject m_rewardAreaDoubleRewardGO;
    public GameObject m_rewardAreaDoubleRewardAmount1GO;
    public GameObject m_rewardAreaDoubleRewardAmount2GO;
    public GameObject m_rewardAreaDoubleRewardAmountImgPos1GO;
    public GameObject m_rewardAreaDoubleRewardAmountImgPos2GO;
    public GameObject m_rewardAreaDoubleRewardCoinImgGo;
    public GameObject m_rewardAreaDoubleRewardCandyImgGo;
    public GameObject m_rewardAreaDoubleRewardFSImgGo;
    public GameObject m_rewardAreaVIPBtnGo;
    public GameObject m_rewardAreaVIPFootNoteGo;

    // Collect Popup UI
    public GameObject m_collectPopupGO;
    public GameObject m_collectPopupHeaderDaytextGO;
    public GameObject m_collectPopupDayBonusDaytextGO;
    public GameObject m_collectPopupDayAreaGO;
    public GameObject m_collectPopupVIPAreaGO;
    public GameObject m_collectPopupSignInAmountGO;
    public GameObject m_collectPopupSignInAreaGO;
    public GameObject m_collectPopupTotalAreaGO;
    public GameObject m_collectButton;

    // Rewards GUI
    public GameObject US_flag;
    public GameObject cake;

    /// <summary>
    /// Reward tables indexed by day minus one; days past the end reuse the last table (see
    /// GetDailyReward).
    /// </summary>
    public DailyReward[] m_dayRewards;

    /// <summary>
    /// m_jars[k] is jar object k and m_jarPlaceHolders[i] is screen slot i; PlaceJars pairs them
    /// through the shuffle in m_bonusJars.
    /// </summary>
    public GameObject[] m_jars;
    public GameObject[] m_jarPlaceHolders;

    // Bars
    public GameObject m_bonusBars;
    /// <summary>
    /// One bar is built per position, so this length sets how many day bars appear.
    /// </summary>
    public Transform[] m_bonusBarPositions;
    List<GameObject> m_barsList = new List<GameObject>();

    public GameObject m_skipBtn;

    // seperator for a reward
    public char m_rewardDelimiter = ':';
    /// <summary>
    /// Order matters: SetCurrentDay must precede InitializeJars and InitializeBonusBars, which both
    /// read m_currentDay, and AnimateBars starts last because it expects the bars list already
    /// filled.
    /// </summary>
    void Start()
    {
        // From the first to the fifth of July the flag object is shown; on every other date the
        // cake is shown.
        if (DateTime.Now.Month == 7)
        {
            if (DateTime.Now.Day >= 1 && DateTime.Now.Day < 6)
            {
                US_flag.SetActive(true);
            }
            else
            {
                cake.SetActive(true);
            }
        }
        else
        {
            cake.SetActive(true);
        }

        D88Utils.SetObjectToScreenPosition(m_skipBtn, D88Utils.ScreenPosition.TopRight);
        SetCurrentDay();
        InitializeJars();
        InitializeBonusBars();

        // VIP players see the footnote and everyone else sees the VIP button, so exactly one of
        // the two is active.
        m_rewardAreaVIPFootNoteGo.SetActive(LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP);
        m_rewardAreaVIPBtnGo.SetActive(LevelManager.Instance.CurrentTier != PlayerLevelTier.TierVIP);

        // Analytics
        var eventParams = new Dictionary<string, string>();
        var dayOfReturn = string.Format(@"Day {0}", m_currentDay);
        ObsatixLogger.Log("DailyBonus::OnCollect :: dayOfReturn:" + dayOfReturn);
        eventParams.Add("Started", dayOfReturn);
        Flurry.logEvent("Daily Bonus Events", eventParams);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("Daily Bonus")
                .SetEventAction("Daily Bonus Started"));
        }

        StartCoroutine(AnimateBars());
    }

    /// <summary>
    /// Slides the bars in one at a time: each bar starts at local x 11 and eases toward its saved
    /// position each frame, snapping once within 0.1 units, then the next bar starts. It reads
    /// index 0 straight away, so the list must hold at least one bar.
    /// </summary>
    IEnumerator AnimateBars()
    {
        yield return new WaitForSeconds(0.2f);
        int index = 0;
        GameObject CurrentBar = m_barsList[index];
        Vector3 DefaultPos = CurrentBar.transform.localPosition;
        CurrentBar.transform.localPosition = new Vector3(11.0f, DefaultPos.y, DefaultPos.z);
        CurrentBar.SetActive(true);
        while (index < m_barsList.Count)
        {
            if (Vector3.Distance(CurrentBar.transform.localPosition, DefaultPos) > 0.1f)
            {
                // Lerp by deltaTime * 40 covers a fixed fraction of the remaining gap per frame;
                // at 60 fps that is about two thirds, so the gap shrinks geometrically rather than
                // at constant speed.
                CurrentBar.transform.localPosition = Vector3.Lerp(CurrentBar.transform.localPosition, DefaultPos, Time.deltaTime * 40.0f);
            }
            else
            {
                CurrentBar.transform.localPosition = DefaultPos;
                index++;
                if (index < m_barsList.Count)
                {
                    CurrentBar = m_barsList[index];
                    DefaultPos = CurrentBar.transform.localPosition;
                    CurrentBar.transform.localPosition = new Vector3(11.0f, DefaultPos.y, DefaultPos.z);
                    CurrentBar.SetActive(true);
                }
            }
            yield return null;
        }
    }

    #region public API
    /// <summary>
    /// Records today as played with an all-zero reward so the streak and date still advance;
    /// CollectionDone then passes m_finalReward, which is null unless the collect popup already
    /// built it.
    /// </summary>
    public void onSkipClicked()
    {
        m_achievedReward = new Reward();
        // Update must run before Save: it rolls the reward slots and sets today's date, which Save
        // then writes.
        try
        {
            UpdatePreviousDayRewards();
            SavePreviousDayValues();
        }
        catch (UnityException e)
        {
            Debug.LogError(e.Message);
        }
        CollectionDone();
    }

    /// <summary>
    /// True when at least one calendar day has passed since the stored date, or when no date is
    /// stored; a stored date later than today gives a negative gap and false.
    /// </summary>
    public static bool ShouldLaunch()
    {
        ObsatixLogger.Log("LastBonusDateDiff: " + GetLastBonusDateDiff());
        if (GetLastBonusDateDiff() >= 1)
        {
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// A gap of 1 day continues the streak, a larger gap restarts it at day 1, and a gap of 0 or
    /// less keeps the stored day (raised to 1 if none) and logs an error. Example: stored day 3 and
    /// last played yesterday gives day 4; last played three days ago gives day 1.
    /// </summary>
    void SetCurrentDay()
    {
        //get the day from playerprefs
        m_currentDay = PlayerPrefs.GetInt(PK_CURRENTDAY, 0);

        int lastBonusDateDiff = GetLastBonusDateDiff();
        if (lastBonusDateDiff == 1)
        {
            m_currentDay++;
        }
        else if (lastBonusDateDiff > 1)
        {
            m_currentDay = 1;
        }
        else
        {
            if (m_currentDay == 0)
            {
                m_currentDay = 1;
            }

            ObsatixLogger.LogError("DailyBonus started when it should not be");
        }
    }

    /// <summary>
    /// Stamps today as the last played date at install, so ShouldLaunch stays false until the next
    /// calendar day.
    /// </summary>
    public static void reportInstallBonus()
    {
        m_lastPlayedDate = System.DateTime.Today.ToString("s");
        PlayerPrefs.SetString(PK_LASTPLAYEDDATE, m_lastPlayedDate);
    }

    /// <summary>
    /// Returns whole calendar days between today and the stored date. No stored date counts as 1,
    /// so a first launch is eligible. The date is written in the sortable form ("s"), which reads the
    /// same under any culture; a date stored in the current culture's form is still read.
    /// </summary>
    private static int GetLastBonusDateDiff()
    {
        string lpDate = PlayerPrefs.GetString(PK_LASTPLAYEDDATE, string.Empty);
        if (lpDate == string.Empty)
        {
            return 1;
        }
        DateTime lpDateTime;
        // DateTime.Parse, the fallback, reads the current culture and throws FormatException if
        // the string fits neither form.
        if (!DateTime.TryParseExact(lpDate, "s", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out lpDateTime))
        {
            lpDateTime = DateTime.Parse(lpDate);
        }
        DateTime currDayDateTime = DateTime.Today;
        // Only the date parts are compared, so 23:59 yesterday to 00:01 today still counts as 1
        // day.
        TimeSpan dateDiff = currDayDateTime - lpDateTime.Date;

        ObsatixLogger.Log("###### GetLastBonusDateDiff - dateDiff = " + dateDiff.Days);
        return dateDiff.Days;
    }

    private void ResetRecords()
    {
        ClearPreviousDayRewards();
    }

    /// <summary>
    /// Writes coins, free spins and candy in that order joined by m_rewardDelimiter, e.g. 500
    /// coins, 0 spins, 2 candy gives "500:0:2"; a null reward gives an empty string, which
    /// StringToReward reads back as null.
    /// </summary>
    private string RewardToString(Reward reward)
    {
        string value = string.Empty;
        if (reward != null)
        {
            value = reward.Coins + m_rewardDelimiter.ToString() + reward.FreeSpins + m_rewardDelimiter.ToString() + reward.Candy;
        }
        return value;
    }

    /// <summary>
    /// Each jar button also sets m_JarTapped, which stops the idle BounceJar loop.
    /// </summary>
    public void OnJar1Clicked()
    {
        OnJarClicked(0);
        m_JarTapped = true;
    }

    public void OnJar2Clicked()
    {
        OnJarClicked(1);
        m_JarTapped = true;
    }

    public void OnJar3Clicked()
    {
        OnJarClicked(2);
        m_JarTapped = true;
    }

    /// <summary>
    /// Looks up the BonusJarInfo whose JarIndex matches the tapped jar, hands its reward to that
    /// Jar and locks further taps; the other jars reveal their rewards after 1 second and the
    /// collect popup starts after 2.
    /// </summary>
    public void OnJarClicked(int jarIndex)
    {
        if (m_jarButtonsEnabled)
        {
            AudioManager.Instance.PlaySfx(AudioManager.SfxFile.Boink);
            // find the rewardinfo
            foreach (BonusJarInfo jarInfo in m_bonusJars)
            {
                if (jarInfo.JarIndex == jarIndex)
                {
                    m_selectedJarIndex = jarIndex;
                    m_achievedReward = jarInfo.reward;
                    var winningJar = m_jars[jarIndex].GetComponent<Jar>();
                    winningJar.p_reward = m_achievedReward;
                    winningJar.SetWinningJar();
                    m_jarButtonsEnabled = false;
                    Invoke("RevealUnCollectedRewards", 1.0f);
                    StartCoroutine(ShowCollectPopup(2));
                    return;
                }
            }
        }
        ObsatixLogger.LogError("Jar Bonus Info not found for jar " + jarIndex);
    }

    /// <summary>
    /// Opens the popup areas 0.2 seconds apart, then computes the final reward: the sign-in bonus
    /// is 1000 coins per streak day when signed in, and VIP adds the jar amounts times (multiplier
    /// - 1). Example: day 3, signed in, a 500-coin jar, VIP coin multiplier 2: 3000 + 500 + 500 =
    /// 4000 coins. After one more second the total is shown and the collect button appears.
    /// </summary>
    private IEnumerator ShowCollectPopup(int delay)
    {
        yield return new WaitForSeconds(delay);
        m_collectPopupGO.SetActive(true);
        m_collectPopupHeaderDaytextGO.GetComponent<TextMesh>().text = m_currentDay.ToString();
        // Day Bonus
        m_collectPopupDayAreaGO.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        // VIP Bonus
        m_collectPopupVIPAreaGO.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        // SignIn Bonus
        m_collectPopupSignInAreaGO.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        var signInBonus = (GPServicesManager.Instance.IsLoggedIn) ? (1000 * m_currentDay) : 0;
        var VIPBonusCoin = (LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP) ? m_achievedReward.Coins * (LevelManager.Instance.GetCoinsRewardMultiplierByTier() - 1) : 0;
        var VIPBonuscandy =  (LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP) ? m_achievedReward.Candy * (LevelManager.Instance.GetCandyRewardMultiplierByTierLow() - 1) : 0;
        int totalCoins = signInBonus + VIPBonusCoin + m_achievedReward.Coins;
        int totalCandy = VIPBonuscandy + m_achievedReward.Candy;
        m_finalReward = new Reward();
        m_finalReward.Coins = totalCoins;
        m_finalReward.Candy = totalCandy;
        // Free spins get no sign-in or VIP extra; they pass through unchanged.
        m_finalReward.FreeSpins = m_achievedReward.FreeSpins;
        // vipReward holds only the extra part shown in the VIP area, so it never carries free
        // spins.
        var vipReward = new Reward();
        vipReward.Coins = VIPBonusCoin;
        vipReward.Candy = VIPBonuscandy;

        m_collectPopupDayBonusDaytextGO.GetComponent<TextMesh>().text = m_currentDay.ToString();
        SetRewardValue(m_collectPopupDayAreaGO, m_achievedReward);
        m_collectPopupSignInAmountGO.GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency((long)signInBonus);
        GameController.Instance.GameRefObject.GetComponent<SlotGame>().AnimateDigitsOnText(m_collectPopupSignInAmountGO, 0, signInBonus, false);
        // The sign-in footnote shows only when the player is not signed in, that is when the
        // sign-in bonus is 0.
        m_collectPopupSignInAreaGO.transform.FindChild("FootNote").gameObject.SetActive(!GPServicesManager.Instance.IsLoggedIn);
        if (LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP)
        {
            SetRewardValue(m_collectPopupVIPAreaGO, vipReward);
            m_collectPopupVIPAreaGO.transform.FindChild("VIPBtn").gameObject.SetActive(false);
        }
        else
        {
            m_collectPopupVIPAreaGO.transform.FindChild("VIPBtn").gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(1.0f);
        SetRewardValue(m_collectPopupTotalAreaGO, m_finalReward);
        RewardSelected();
    }

    /// <summary>
    /// Buys the sale item while a VIP sale is on, otherwise the standard VIP tier, then listens for
    /// the result; OnVIPTierPurchased removes the listener once it fires.
    /// </summary>
    private void OnVIPBtnClick(string location)
    {
        if (ConfigManager.Instance.IsVIPSaleOn())
        {
            StoreManager.Instance.Purchase(ConfigManager.Instance.GetVIPSaleInfoBanner().iapItemId);
        }
        else
        {
            StoreManager.Instance.Purchase(IAPItems.VIPTier);
        }
        StoreManager.Instance.OnVIPTierPurchased += OnVIPTierPurchased;

        // Analytics
        var eventParams = new Dictionary<string, string>();
        eventParams.Add("VIPBtnPress", location);
        Flurry.logEvent("Daily Bonus Events", eventParams);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("DailyBonus-Events")
                .SetEventAction(string.Format(@"{0} - {1}", "VIPBtnPress", location)));
        }
    }

    /// <summary>
    /// On success the VIP button is hidden in both the reward area and the popup and the footnote
    /// shown, matching what Start sets up for VIP players; the amounts already computed in the
    /// popup are not recalculated here.
    /// </summary>
    public void OnVIPTierPurchased(bool success)
    {
        StoreManager.Instance.OnVIPTierPurchased -= OnVIPTierPurchased;
        if (success)
        {
            m_rewardAreaVIPBtnGo.SetActive(false);
            m_rewardAreaVIPFootNoteGo.SetActive(true);
            m_collectPopupVIPAreaGO.transform.FindChild("VIPBtn").gameObject.SetActive(false);
        }
        // Analytics
        var eventParams = new Dictionary<string, string>();
        eventParams.Add("VIPPurchased", success.ToString());
        Flurry.logEvent("Daily Bonus Events", eventParams);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("DailyBonus-Events")
                .SetEventAction(string.Format("{0} - {1}", "VIPPurchased", success.ToString())));
        }
    }

    /// <summary>
    /// Fills an area's amount texts with counting animations. Areas whose name lacks "VIP" use the
    /// DoubleReward layout when two or more kinds are positive, otherwise SingleReward; VIP areas
    /// always use SingleReward. The single layout shows only the first positive kind in the order
    /// coins, candy, free spins, and an all-zero reward shows "0" with the coin icon.
    /// </summary>
    private void SetRewardValue(GameObject AreaGO, Reward reward)
    {
        if (!AreaGO.name.Contains("VIP"))
        {
            // Two or more of coins, candy and free spins positive; e.g. 0 coins, 3 candy, 5 spins
            // takes the double layout.
            if (((reward.Coins > 0) && (reward.Candy > 0 || reward.FreeSpins > 0)) || ((reward.Candy > 0) && (reward.FreeSpins > 0)))
            {
                var RewardGO = AreaGO.transform.Find(@"AmountArea/DoubleReward").gameObject;
                AreaGO.transform.Find(@"AmountArea/SingleReward").gameObject.SetActive(false);
                RewardGO.SetActive(true);
                RewardGO.transform.FindChild("CoinImg").gameObject.SetActive(false);
                RewardGO.transform.FindChild("CandyImg").gameObject.SetActive(false);
                // All icons are hidden first so that only those for the kinds present are turned
                // back on.
                RewardGO.transform.FindChild("FSImg").gameObject.SetActive(false);

                if (reward.Coins > 0)
                {
                    GameController.Instance.GameRefObject.GetComponent<SlotGame>().AnimateDigitsOnText(RewardGO.transform.FindChild("RewardCoinText").GetComponent<TextMesh>().gameObject, 0, reward.Coins, false);
                    RewardGO.transform.FindChild("CoinImg").gameObject.SetActive(true);
                }

                if (reward.Candy > 0)
                {
                    // With coins in the first text, the candy count goes in the second.
                    GameController.Instance.GameRefObject.GetComponent<SlotGame>().AnimateDigitsOnText(RewardGO.transform.FindChild(reward.Coins > 0 ? "RewardFSText" : "RewardCoinText").GetComponent<TextMesh>().gameObject, 0, reward.Candy, false);
                    RewardGO.transform.FindChild("CandyImg").gameObject.SetActive(true);
                }

                // Free spins always use the second text, so with candy but no coins the candy sits
                // in the first text and the spins in the second.
                if (reward.FreeSpins > 0)
                {
                    GameController.Instance.GameRefObject.GetComponent<SlotGame>().AnimateDigitsOnText(RewardGO.transform.FindChild("RewardFSText").GetComponent<TextMesh>().gameObject, 0, reward.FreeSpins, false);
                    RewardGO.transform.FindChild("FSImg").gameObject.SetActive(true);
                }
            }
            else
            {
                var RewardGO = AreaGO.transform.Find(@"AmountArea/SingleReward").gameObject;
                // DoubleReward and FSImg are checked before use because some areas lack them.
                if (AreaGO.transform.Find(@"AmountArea/DoubleReward") != null)
                {
                    AreaGO.transform.Find(@"AmountArea/DoubleReward").gameObject.SetActive(false);
                }
                RewardGO.SetActive(true);
                RewardGO.transform.FindChild("CoinImg").gameObject.SetActive(false);
                RewardGO.transform.FindChild("CandyImg").gameObject.SetActive(false);
                if (RewardGO.transform.FindChild("FSImg"))
                {
                    RewardGO.transform.FindChild("FSImg").gameObject.SetActive(false);
                }
                if (reward.Coins > 0)
                {
                    GameController.Instance.GameRefObject.GetComponent<SlotGame>().AnimateDigitsOnText(RewardGO.transform.FindChild("RewardCoinText").GetComponent<TextMesh>().gameObject, 0, reward.Coins, false);
                    RewardGO.transform.FindChild("CoinImg").gameObject.SetActive(true);
                }
                else if (reward.Candy > 0)
                {
                    GameController.Instance.GameRefObject.GetComponent<SlotGame>().AnimateDigitsOnText(RewardGO.transform.FindChild("RewardCoinText").GetComponent<TextMesh>().gameObject, 0, reward.Candy, false);
                    RewardGO.transform.FindChild("CandyImg").gameObject.SetActive(true);
                }
                else if (reward.FreeSpins > 0)
                {
                    GameController.Instance.GameRefObject.GetComponent<SlotGame>().AnimateDigitsOnText(RewardGO.transform.FindChild("RewardCoinText").GetComponent<TextMesh>().gameObject, 0, reward.FreeSpins, false);
                    if (RewardGO.transform.FindChild("FSImg"))
                    {
                        RewardGO.transform.FindChild("FSImg").gameObject.SetActive(true);
                    }
                }
                else
                {
                    RewardGO.transform.FindChild("RewardCoinText").GetComponent<TextMesh>().text = "0";
                    RewardGO.transform.FindChild("CoinImg").gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // VIP areas always take the single layout, so when the extra holds both coins and
            // candy only the coins are shown.
            var RewardGO = AreaGO.transform.Find(@"AmountArea/SingleReward").gameObject;
            if (AreaGO.transform.Find(@"AmountArea/DoubleReward") != null)
            {
                AreaGO.transform.Find(@"AmountArea/DoubleReward").gameObject.SetActive(false);
            }
            RewardGO.SetActive(true);
            RewardGO.transform.FindChild("CoinImg").gameObject.SetActive(false);
            RewardGO.transform.FindChild("CandyImg").gameObject.SetActive(false);
            if (RewardGO.transform.FindChild("FSImg"))
            {
                RewardGO.transform.FindChild("FSImg").gameObject.SetActive(false);
            }
            if (reward.Coins > 0)
            {
                GameController.Instance.GameRefObject.GetComponent<SlotGame>().AnimateDigitsOnText(RewardGO.transform.FindChild("RewardCoinText").GetComponent<TextMesh>().gameObject, 0, reward.Coins, false);
                RewardGO.transform.FindChild("CoinImg").gameObject.SetActive(true);
            }
            else if (reward.Candy > 0)
            {
                GameController.Instance.GameRefObject.GetComponent<SlotGame>().AnimateDigitsOnText(RewardGO.transform.FindChild("RewardCoinText").GetComponent<TextMesh>().gameObject, 0, reward.Candy, false);
                RewardGO.transform.FindChild("CandyImg").gameObject.SetActive(true);
            }
            else if (reward.FreeSpins > 0)
            {
                GameController.Instance.GameRefObject.GetComponent<SlotGame>().AnimateDigitsOnText(RewardGO.transform.FindChild("RewardCoinText").GetComponent<TextMesh>().gameObject, 0, reward.FreeSpins, false);
                if (RewardGO.transform.FindChild("FSImg"))
                {
                    RewardGO.transform.FindChild("FSImg").gameObject.SetActive(true);
                }
            }
            else
            {
                RewardGO.transform.FindChild("RewardCoinText").GetComponent<TextMesh>().text = "0";
                RewardGO.transform.FindChild("CoinImg").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows the collect button with its pop clip, then switches to the wobble clip once the pop
    /// ends. The delay is read from the clip named "CollectButtonPop", not from
    /// m_collectButtonPopAnim, so changing the field leaves the timing tied to that name.
    /// </summary>
    public void RewardSelected()
    {
        m_collectButton.SetActive(true);
        m_collectButton.GetComponent<Animation>().Play(m_collectButtonPopAnim);
        Invoke("PlayWobbleAnim", m_collectButton.GetComponent<Animation>().GetClip("CollectButtonPop").length);
    }

    private void PlayWobbleAnim()
    {
        m_collectButton.GetComponent<Animation>().Play(m_collectButtonWobbleAnim);
    }

    /// <summary>
    /// Shows the rewards of every jar the player did not pick, taken from the same m_bonusJars
    /// table.
    /// </summary>
    void RevealUnCollectedRewards()
    {
        foreach (BonusJarInfo jarInfo in m_bonusJars)
        {
            if (jarInfo.JarIndex != m_selectedJarIndex)
            {
                var jar = m_jars[jarInfo.JarIndex].GetComponent<Jar>();
                jar.p_reward = jarInfo.reward;
                jar.RevealReward();
            }
        }
    }

    /// <summary>
    /// Fills the top reward area for a tapped bar: its won reward when it has one, otherwise its
    /// max reward under the MAX BONUS title. Two or more positive kinds use the double layout, with
    /// coins in slot 1, candy in slot 1 if there are no coins and slot 2 otherwise, and free spins
    /// in slot 2. Finally only the tapped bar is marked selected.
    /// </summary>
    public void OnBonusBarTap(GameObject barGo, Reward winReward, Reward maxReward)
    {
        string title = (winReward == null) ? "MAX BONUS" : "YOUR WINNINGS";
        m_rewardAreaTitleGO.GetComponent<TextMesh>().text = title;
        var isCoinImageSet = false;

        Reward reward;
        if (winReward != null)
        {
            reward = winReward;
        }
        else
        {
            reward = maxReward;
        }

        if (((reward.Coins > 0) && (reward.Candy > 0 || reward.FreeSpins > 0)) || ((reward.Candy > 0) && (reward.Coins > 0 || reward.FreeSpins > 0)))
        {
            m_rewardAreaSingleRewardGO.SetActive(false);
            m_rewardAreaDoubleRewardGO.SetActive(true);
            m_rewardAreaDoubleRewardCoinImgGo.SetActive(false);
            m_rewardAreaDoubleRewardCandyImgGo.SetActive(false);
            m_rewardAreaDoubleRewardFSImgGo.SetActive(false);

            if (reward.Coins > 0)
            {
                m_rewardAreaDoubleRewardCoinImgGo.SetActive(true);
                // Coins go through GetFormattedCurrency; candy and free spins in this layout are
                // printed as plain integers.
                m_rewardAreaDoubleRewardAmount1GO.GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(reward.Coins);
                m_rewardAreaDoubleRewardCoinImgGo.transform.position = m_rewardAreaDoubleRewardAmountImgPos1GO.transform.position;
                // isCoinImageSet records that slot 1 is taken, whatever icon took it.
                isCoinImageSet = true;
            }

            if (reward.Candy > 0)
            {
                m_rewardAreaDoubleRewardCandyImgGo.SetActive(true);
                if (!isCoinImageSet)
                {
                    m_rewardAreaDoubleRewardCandyImgGo.transform.position = m_rewardAreaDoubleRewardAmountImgPos1GO.transform.position;
                    m_rewardAreaDoubleRewardAmount1GO.GetComponent<TextMesh>().text = reward.Candy.ToString();
                    isCoinImageSet = true;
                }
                else
                {
                    m_rewardAreaDoubleRewardCandyImgGo.transform.position = m_rewardAreaDoubleRewardAmountImgPos2GO.transform.position;
                    m_rewardAreaDoubleRewardAmount2GO.GetComponent<TextMesh>().text = reward.Candy.ToString();
                }
            }

            if (reward.FreeSpins > 0)
            {
                m_rewardAreaDoubleRewardFSImgGo.SetActive(true);
                m_rewardAreaDoubleRewardAmount2GO.GetComponent<TextMesh>().text = reward.FreeSpins.ToString();
                m_rewardAreaDoubleRewardFSImgGo.transform.position = m_rewardAreaDoubleRewardAmountImgPos2GO.transform.position;
            }
        }
        else
        {
            m_rewardAreaSingleRewardGO.SetActive(true);
            m_rewardAreaDoubleRewardGO.SetActive(false);
            m_rewardAreaSingleRewardCoinImgGo.SetActive(false);
            m_rewardAreaSingleRewardCandyImgGo.SetActive(false);
            m_rewardAreaSingleRewardFSImgGo.SetActive(false);

            if (reward.Coins > 0)
            {
                m_rewardAreaSingleRewarAmountGO.GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(reward.Coins);
                m_rewardAreaSingleRewardCoinImgGo.SetActive(true);
            }
            else if (reward.Candy > 0)
            {
                m_rewardAreaSingleRewarAmountGO.GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(reward.Candy);
                m_rewardAreaSingleRewardCandyImgGo.SetActive(true);
            }
            else if (reward.FreeSpins > 0)
            {
                m_rewardAreaSingleRewarAmountGO.GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(reward.FreeSpins);
                m_rewardAreaSingleRewardFSImgGo.SetActive(true);
            }
            else
            {
                m_rewardAreaSingleRewarAmountGO.GetComponent<TextMesh>().text = "0";
                m_rewardAreaSingleRewardCoinImgGo.SetActive(true);
            }
        }

        foreach (GameObject bar in m_barsList)
        {
            if (bar != barGo)
            {
                bar.GetComponent<BounusBar>().SetSelected(false);
            }
            else
            {
                bar.GetComponent<BounusBar>().SetSelected(true);
            }
        }
    }

    /// <summary>
    /// While this object is still alive at quit, the day is saved as skipped so the streak and date
    /// are kept.
    /// </summary>
    public void OnApplicationQuit()
    {
        ObsatixLogger.Log("Application Quit");
        onSkipClicked();
    }

    /// <summary>
    /// Saves the picked reward for today, ticks today's bar and gives it the reward, then ends the
    /// screen with m_finalReward. A UnityException in the save steps is logged and the screen still
    /// closes.
    /// </summary>
    public void OnCollect()
    {
        try
        {
            AudioManager.Instance.PlayPromoSfx(AudioManager.SfxFile.Applause_WithPopup);
            UpdatePreviousDayRewards();
            SavePreviousDayValues();
            m_currentDayBar.SetChecked(true);
            m_currentDayBar.p_YourReward = m_achievedReward;
        }
        catch (UnityException e)
        {
            Debug.LogError(e.Message);
        }
        CollectionDone();

        // Analytics
        var eventParams = new Dictionary<string, string>();
        var dayOfReturn = string.Format(@"Day {0}", m_currentDay);
        ObsatixLogger.Log("DailyBonus::OnCollect :: dayOfReturn:" + dayOfReturn);
        eventParams.Add("RewardCollected", dayOfReturn);
        Flurry.logEvent("Daily Bonus Events", eventParams);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("Daily Bonus")
                .SetEventAction("Reward Collected"));
        }
    }

    private void CollectionDone()
    {
        EndDailyBonus(m_finalReward);
    }

    /// <summary>
    /// Destroy only marks the object for removal at the end of the frame, so raising the event
    /// afterwards still runs on a live component; listeners get the reward, which may be null.
    /// </summary>
    private void EndDailyBonus(Reward reward)
    {
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();

        if (OnDailyBonusDone != null)
        {
            OnDailyBonusDone(reward);
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Parses the delimited form RewardToString writes, in the order coins, free spins, candy; null
    /// or empty input returns null. Parsing stops at the first field that fails, which is then 0,
    /// and the later fields stay 0: "500:x:2" gives 500 coins, 0 spins, 0 candy.
    /// </summary>
    Reward StringToReward(string rewardStr)
    {
        if (rewardStr == null || rewardStr == string.Empty)
        {
            return null;
        }
        string[] reward = rewardStr.Split(new char[] { m_rewardDelimiter });
        if (reward.Length < 3)
        {
            ObsatixLogger.LogError("Cannot convert string to reward");
        }
        //default values if the parsing fails;
        int coins = 0, freeSpins = 0, candy = 0;
        //try parsing each value.
        if (!int.TryParse(reward[0], out coins) || !int.TryParse(reward[1], out freeSpins) || !int.TryParse(reward[2], out candy))
        {
            ObsatixLogger.LogError("Cannot convert string to reward");
        }
        return new Reward() { Coins = coins, FreeSpins = freeSpins, Candy = candy };
    }

    /// <summary>
    /// For each placeholder slot i it chooses a distinct jar and a distinct reward from today's
    /// table. Each first pick is Random.Range(0, 2), which yields 0 or 1, and a taken value steps
    /// forward modulo m_numJars until free. Example with 3 jars: slot 0 draws 1, slot 1 draws 1 and
    /// steps to 2, slot 2 draws 1, steps to 2, then to 0.
    /// </summary>
    void InitializeJars()
    {
        m_bonusJars = new BonusJarInfo[m_numJars];
        ObsatixLogger.Log("Initialize Jars");
        for (int i = 0; i < m_numJars; i++)
        {
            m_bonusJars[i] = new BonusJarInfo();
            // pick a random number for index
            int jarIndex = UnityEngine.Random.Range(0, 2);
            // make sure this jar does not conflict with a previous one.
            if (i > 0)
            {
                while (true)
                {
                    bool conflict = false;
                    // search through the previous.
                    for (int j = i - 1; j >= 0; j--)
                    {
                        if (m_bonusJars[j].JarIndex == jarIndex)
                        {
                            conflict = true;
                            break;
                        }
                    }
                    if (conflict)
                    {
                        jarIndex = (jarIndex + 1) % m_numJars;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            m_bonusJars[i].JarIndex = jarIndex;

            // The same table on every pass; it depends only on m_currentDay.
            m_dailyReward = GetDailyReward(m_currentDay);
            int rewardIndex = UnityEngine.Random.Range(0, 2);
            Reward reward = m_dailyReward.rewards[rewardIndex];
            if (i > 0)
            {
                while (true)
                {
                    bool conflict = false;
                    for (int j = i - 1; j >= 0; j--)
                    {
                        // Rewards are compared by reference and rewardIndex cycles through 0 to
                        // m_numJars - 1, so the day's table needs at least m_numJars distinct
                        // Reward objects for the stepping to find a free one.
                        if (reward == m_bonusJars[j].reward)
                        {
                            conflict = true;
                            break;
                        }
                    }
                    if (conflict)
                    {
                        rewardIndex = (rewardIndex + 1) % m_numJars;
                        reward = m_dailyReward.rewards[rewardIndex];
                    }
                    else
                    {
                        break;
                    }
                }
            }
            m_bonusJars[i].reward = reward;
        }
        PlaceJars();
    }

    /// <summary>
    /// Puts jar m_bonusJars[i].JarIndex on placeholder i and stores that spot as the Jar's
    /// DefaultPos, so the shuffle decides which jar object sits where.
    /// </summary>
    void PlaceJars()
    {
        for (int i = 0; i < m_numJars; i++)
        {
            int actualJarIndex = m_bonusJars[i].JarIndex;
            m_jars[actualJarIndex].transform.position = m_jarPlaceHolders[i].transform.position;
            m_jars[actualJarIndex].GetComponent<Jar>().DefaultPos = m_jarPlaceHolders[i].transform.position;
            m_jars[actualJarIndex].SetActive(true);
        }
        StartCoroutine(PunchJars());
    }

    /// <summary>
    /// Shakes each jar once, 0.2 seconds apart in slot order, then hands over to the idle loop.
    /// </summary>
    IEnumerator PunchJars()
    {
        yield return new WaitForSeconds(0.25f);
        for (int i = 0; i < m_jars.Length; i++)
        {
            iTween.ShakeRotation(m_jars[m_bonusJars[i].JarIndex], Vector3.forward * 10, 1.0f);
            yield return new WaitForSeconds(0.2f);
        }
        StartCoroutine(BounceJar());
    }

    /// <summary>
    /// After 3 seconds, shakes the jars in array order every 2 seconds, wrapping to the first,
    /// until a jar button sets m_JarTapped.
    /// </summary>
    IEnumerator BounceJar()
    {
        yield return new WaitForSeconds(3f);
        int index = 0;
        while (!m_JarTapped)
        {
            iTween.ShakeRotation(m_jars[index], Vector3.forward * 10, 1.0f);
            yield return new WaitForSeconds(2.0f);
            index = index + 1;
            if (index > (m_jars.Length - 1))
            {
                index = 0;
            }
        }
    }

    private enum BonusBarType
    {
        BarBlue,
        BarGrey
    }
    /// <summary>
    /// dayIndex is one-based: day 1 reads entry 0, and any day past the table's length reads the
    /// last entry, e.g. 5 entries and day 9 gives entry 4.
    /// </summary>
    private DailyReward GetDailyReward(int dayIndex)
    {
        if ((dayIndex - 1) >= m_dayRewards.Length)
        {
            return m_dayRewards[m_dayRewards.Length - 1];
        }
        return m_dayRewards[dayIndex - 1];
    }


    /// <summary>
    /// Loads only the slots for days before today: with today at bar index 2, slots 1 and 2 are
    /// read and slot 3 stays null. Missing keys give empty strings, which become null.
    /// </summary>
    void ReadPreviousRewards()
    {
        if (m_highlightBarIndex >= 1)
        {
            m_day1Reward = StringToReward(PlayerPrefs.GetString(PK_PREV_REWARD_DAY1));
        }
        if (m_highlightBarIndex >= 2)
        {
            m_day2Reward = StringToReward(PlayerPrefs.GetString(PK_PREV_REWARD_DAY2));
        }
        if (m_highlightBarIndex >= 3)
        {
            m_day3Reward = StringToReward(PlayerPrefs.GetString(PK_PREV_REWARD_DAY3));
        }
    }

    void ClearPreviousDayRewards()
    {
        PlayerPrefs.DeleteKey(PK_PREV_REWARD_DAY1);
        PlayerPrefs.DeleteKey(PK_PREV_REWARD_DAY2);
        PlayerPrefs.DeleteKey(PK_PREV_REWARD_DAY3);
    }

    /// <summary>
    /// Writes slot 1 at any bar index, slot 2 from index 1 and slot 3 from index 2, so each slot up
    /// to today's is saved, then the streak day and m_lastPlayedDate.
    /// </summary>
    void SavePreviousDayValues()
    {
        if (m_highlightBarIndex >= 0)
        {
            PlayerPrefs.SetString(PK_PREV_REWARD_DAY1, RewardToString(m_day1Reward));
        }
        if (m_highlightBarIndex >= 1)
        {
            PlayerPrefs.SetString(PK_PREV_REWARD_DAY2, RewardToString(m_day2Reward));
        }
        if (m_highlightBarIndex >= 2)
        {
            PlayerPrefs.SetString(PK_PREV_REWARD_DAY3, RewardToString(m_day3Reward));
        }
        PlayerPrefs.SetInt(PK_CURRENTDAY, m_currentDay);
        PlayerPrefs.SetString(PK_LASTPLAYEDDATE, m_lastPlayedDate);
    }

    /// <summary>
    /// Puts today's reward into the slot for today's bar. At bar index 3 or more all three slots
    /// are already in use, so they shift down one and the newest goes to slot 3: slots A, B, C
    /// become B, C, today. The keys are deleted first and SavePreviousDayValues rewrites them from
    /// these fields.
    /// </summary>
    void UpdatePreviousDayRewards()
    {
        ClearPreviousDayRewards();
        if (m_highlightBarIndex >= 3)
        {
            m_day1Reward = m_day2Reward;
            m_day2Reward = m_day3Reward;
            m_day3Reward = m_achievedReward;
        }
        else if (m_highlightBarIndex == 2)
        {
            m_day3Reward = m_achievedReward;
        }
        else if (m_highlightBarIndex == 1)
        {
            m_day2Reward = m_achievedReward;
        }
        else if (m_highlightBarIndex == 0)
        {
            m_day1Reward = m_achievedReward;
        }
        m_lastPlayedDate = System.DateTime.Today.ToString("s");
    }
    /// <summary>
    /// Bars up to today's index are blue, earlier ones ticked and given their stored reward;
    /// today's bar is selected through OnBarClick and animated. Later bars are gray, unticked
    /// future days. Example with m_middleBar 4 and day 6: today's index is 3, bars 0 to 3 show days
    /// 3 to 6 and bar 4 onward show day 7 on.
    /// </summary>
    void InitializeBonusBars()
    {
        m_highlightBarIndex = (m_currentDay > m_middleBar) ? m_middleBar - 1 : m_currentDay - 1;
        var BarBlue = ResourceManager.LoadPrefab("DailyBonusPrefabs/PrefabBlueBar");
        var BarGray = ResourceManager.LoadPrefab("DailyBonusPrefabs/PrefabGrayBar");
        // Must follow the index calculation, since ReadPreviousRewards uses it to choose which
        // slots to load.
        ReadPreviousRewards();
        for (int i = 0; i < m_bonusBarPositions.Length; i++)
        {
            if (i <= m_highlightBarIndex)
            {
                var bar = AddBonusBar(BarBlue, i, i < m_highlightBarIndex, GetPreviousDayReward(i));
                if (i == m_highlightBarIndex)
                {
                    m_currentDayBar = bar;
                    m_currentDayBar.GetComponent<BounusBar>().OnBarClick();
                    bar.gameObject.GetComponent<Animation>().enabled = true;
                }
            }
            else
            {
                AddBonusBar(BarGray, i, false);
            }
        }
    }
    /// <summary>
    /// Bar indices 0 to 2 map to the three stored slots; any other index, including today's bar at
    /// 3, gets null.
    /// </summary>
    private Reward GetPreviousDayReward(int index)
    {
        if (index == 0)
        {
            return m_day1Reward;
        }
        else if (index == 1)
        {
            return m_day2Reward;
        }
        else if (index == 2)
        {
            return m_day3Reward;
        }

        return null;
    }
    /// <summary>
    /// The bar's max reward is whatever sits first in the day's table.
    /// </summary>
    private Reward GetMaxReward(DailyReward dailyReward)
    {
        return dailyReward.rewards[0];
    }

    /// <summary>
    /// Creates a bar at its position under m_bonusBars, inactive until AnimateBars slides it in,
    /// and appends it to m_barsList in index order, the order AnimateBars follows.
    /// </summary>
    private BounusBar AddBonusBar(GameObject prefab, int index, bool check, Reward yourReward = null)
    {

        GameObject barGo = Instantiate(prefab, m_bonusBarPositions[index].position, Quaternion.identity) as GameObject;
        barGo.transform.parent = m_bonusBars.transform;
        m_barsList.Add(barGo);
        barGo.SetActive(false);
        BounusBar bonusBar = barGo.GetComponent<BounusBar>();
        bonusBar.m_dailyBonusGO = this.gameObject;
        int dayNo = GetDayFromIndex(index);
        Reward maxReward = GetMaxReward(GetDailyReward(dayNo));
        bonusBar.p_MaxReward = maxReward;
        bonusBar.SetChecked(check);
        ObsatixLogger.Log("Adding Reward " + index);
        ObsatixLogger.Log("Max Reward: " + RewardToString(bonusBar.p_MaxReward));
        if (yourReward != null)
        {
            bonusBar.p_YourReward = yourReward;
        }
        bonusBar.pCurrentDay = dayNo;
        return bonusBar;
    }

    /// <summary>
    /// Maps a bar index to a streak day: while the streak is within m_middleBar, index 0 is day 1;
    /// after that the row shifts by m_currentDay - m_middleBar. Example: m_middleBar 4 and day 6
    /// give day 3 for index 0.
    /// </summary>
    private int GetDayFromIndex(int index)
    {
        if (m_currentDay <= m_middleBar)
        {
            return index + 1;//index is zero based List so first is Day 1
        }
        //else m_currentDay is greater than the middle bar
        int diff = m_currentDay - m_middleBar;
        return index + diff + 1;
    }

    /// <summary>
    /// Scales the serialized day tables in place: coins by the tier coin multiplier, or candy only
    /// when the entry has no coins. Because it changes the shared Reward objects, each call
    /// compounds on the previous one.
    /// </summary>
    private void ApplyTierMultiplierToDayRewards()
    {
        for (int i = 0; i < m_dayRewards.Length; i++)
        {
            for (int j = 0; j < m_dayRewards[i].rewards.Length; j++)
            {
                Reward rw = m_dayRewards[i].rewards[j];
                //multiply any coins or candy by the tier multiplier
                if (rw.Coins > 0)
                {
                    rw.Coins *= LevelManager.Instance.GetCoinsRewardMultiplierByTier();
                }
                else if (rw.Candy > 0)
                {
                    rw.Candy *= LevelManager.Instance.GetCandyRewardMultiplierByTierLow();
                }
            }
        }
    }

    /// <summary>
    /// Restores the five keys from a dictionary shaped like the one GetBonusInfoAsServerDictionary
    /// builds; all five keys must be present or the indexer throws KeyNotFoundException. A current
    /// day that fails to parse is stored as 0.
    /// </summary>
    public static void SaveDailyBonusToPrefs(Dictionary<string, object> dailyBonusDict)
    {
        ObsatixLogger.Log("DailyBonus::SaveDailyBonusToPrefs - saving Daily bonus data to playerPref");

        //save all the prefs
        PlayerPrefs.SetString(PK_PREV_REWARD_DAY1, dailyBonusDict[PK_PREV_REWARD_DAY1].ToString());
        PlayerPrefs.SetString(PK_PREV_REWARD_DAY2, dailyBonusDict[PK_PREV_REWARD_DAY2].ToString());
        PlayerPrefs.SetString(PK_PREV_REWARD_DAY3, dailyBonusDict[PK_PREV_REWARD_DAY3].ToString());
        int dayIndex = 0; Int32.TryParse(dailyBonusDict[PK_CURRENTDAY].ToString(), out dayIndex);
        PlayerPrefs.SetInt(PK_CURRENTDAY, dayIndex);
        PlayerPrefs.SetString(PK_LASTPLAYEDDATE, dailyBonusDict[PK_LASTPLAYEDDATE].ToString());
    }

    /// <summary>
    /// Reads the five keys as they stand; absent keys give empty strings and a day of 0.
    /// </summary>
    public static Dictionary<string, object> GetBonusInfoAsServerDictionary()
    {
        Dictionary<string, object> retDict = new Dictionary<string, object>();
        retDict.Add(PK_PREV_REWARD_DAY1, PlayerPrefs.GetString(PK_PREV_REWARD_DAY1));
        retDict.Add(PK_PREV_REWARD_DAY2, PlayerPrefs.GetString(PK_PREV_REWARD_DAY2));
        retDict.Add(PK_PREV_REWARD_DAY3, PlayerPrefs.GetString(PK_PREV_REWARD_DAY3));
        retDict.Add(PK_CURRENTDAY, PlayerPrefs.GetInt(PK_CURRENTDAY));
        retDict.Add(PK_LASTPLAYEDDATE, PlayerPrefs.GetString(PK_LASTPLAYEDDATE));

        return retDict;
    }

    /// <summary>
    /// With the date gone GetLastBonusDateDiff returns 1, so ShouldLaunch is true next time and
    /// SetCurrentDay starts again at day 1.
    /// </summary>
    public static void DeleteDailyBonusPlayerPref()
    {
        PlayerPrefs.DeleteKey(PK_PREV_REWARD_DAY1);
        PlayerPrefs.DeleteKey(PK_PREV_REWARD_DAY2);
        PlayerPrefs.DeleteKey(PK_PREV_REWARD_DAY3);
        PlayerPrefs.DeleteKey(PK_CURRENTDAY);
        PlayerPrefs.DeleteKey(PK_LASTPLAYEDDATE);
    }

    /// <summary>
    /// Copies each older-named key that exists into its current key, overwriting any value there,
    /// and deletes the old key; absent keys are left alone, so repeat calls change nothing.
    /// </summary>
    public static void MigrateDailyBonusPrefKeys()
    {
        const string day1Key = "day1Key";
        const string day2Key = "day2Key";
        const string day3Key = "day3Key";
        const string currentDayDailyBonusKey = "CurrentDayDailyBonusKey";
        const string lastDateDailyBonusKey = "LastDateDailyBonusKey";

        if (PlayerPrefs.HasKey(day1Key))
        {
            PlayerPrefs.SetString(PK_PREV_REWARD_DAY1, PlayerPrefs.GetString(day1Key));
            PlayerPrefs.DeleteKey(day1Key);
        }

        if(PlayerPrefs.HasKey(day2Key))
        {
            PlayerPrefs.SetString(PK_PREV_REWARD_DAY2, PlayerPrefs.GetString(day2Key));
            PlayerPrefs.DeleteKey(day2Key);
        }

        if(PlayerPrefs.HasKey(day3Key))
        {
            PlayerPrefs.SetString(PK_PREV_REWARD_DAY3, PlayerPrefs.GetString(day3Key));
            PlayerPrefs.DeleteKey(day3Key);
        }

        if(PlayerPrefs.HasKey(currentDayDailyBonusKey))
        {
            PlayerPrefs.SetInt(PK_CURRENTDAY, PlayerPrefs.GetInt(currentDayDailyBonusKey));
            PlayerPrefs.DeleteKey(currentDayDailyBonusKey);
        }

        if(PlayerPrefs.HasKey(lastDateDailyBonusKey))
        {
            PlayerPrefs.SetString(PK_LASTPLAYEDDATE, PlayerPrefs.GetString(lastDateDailyBonusKey));
            PlayerPrefs.DeleteKey(lastDateDailyBonusKey);
        }
    }

    #region helper classes
    /// <summary>
    /// A day's reward table, one entry per jar choice; entry 0 also serves as the bar's max reward.
    /// </summary>
    [Serializable]
    public class DailyReward
    {
        public Reward[] rewards;
    }

    /// <summary>
    /// Amounts of each kind, where zero means the kind is absent; the stored string keeps the order
    /// coins, free spins, candy.
    /// </summary>
    [Serializable]
    public class Reward
    {
        public int Coins;
        public int FreeSpins;
        public int Candy;
    }

    // Jar info details
    public class BonusJarInfo
    {
        /// <summary>
        /// JarIndex names the jar object in m_jars; the position of this entry in m_bonusJars is
        /// the placeholder slot.
        /// </summary>
        public int JarIndex;
        public Reward reward;
    }
    #endregion
}
