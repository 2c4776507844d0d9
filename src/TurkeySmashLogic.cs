/*
 * Runs one round of the turkey mini-game, from the start screen through a clock-based countdown
 * and waves of turkeys to the end screens and the coin reward. Turkeys call back into the
 * singleton Instance through OnTurkeyTapped, OnTurkeyDestroyed and OnTurkeyLeave, which update tap
 * counts, health and m_spawnedTurkeyList. CheckGameOver ends the round when the timer expires or
 * when a leave drops health to zero. It sets m_isGameOver, clears the turkeys and shows the win or
 * lose screen. Three quick taps make a combo, three combos arm the golden egg, and tapping the egg
 * kills every listed turkey. Rewards are computed from the tap counts and sent to the main game
 * with SendMessage.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Collections;

public class TurkeySmashLogic : MonoBehaviour
{

    /// <summary>
    /// Set in Start; TurkeyLogic reads it through Instance and checks it for null.
    /// </summary>
    private static TurkeySmashLogic _instance;
    public static TurkeySmashLogic Instance { get { return _instance; } }

    /// <summary>
    /// Starts at 100 and only falls; the health bar width is this value divided by 100.
    /// </summary>
    private int m_totalHealth = 100;
    private int m_brownTurkeyMissHealthPenalty = 10;
    private int m_blackTurkeyMissHealthPenalty = 20;
    /// <summary>
    /// Per-type kill counts; the brown count also sets the black-spawn odds, and both feed every
    /// score and reward.
    /// </summary>
    private int m_currentBrownTurkeyTapCount, m_currentBlackTurkeyTapCount;
    /// <summary>
    /// Taps since the last golden-egg use; combo checks compare its values over time.
    /// </summary>
    private int m_currentTotalTurkeyTapCount;

    /// <summary>
    /// Live turkeys; each one removes itself through OnTurkeyDestroyed when it dies or leaves.
    /// </summary>
    public List<GameObject> m_spawnedTurkeyList = new List<GameObject>();
    private const int m_turkeySpanNoLow = 3;
    private const int m_turkeySpanNoHigh = 6;
    /// <summary>
    /// The wave interval comes from an int Random.Range, whose upper bound is exclusive, so it is 2
    /// or 3 seconds.
    /// </summary>
    private const int m_spanwIntervalLow = 2;
    private const int m_spanwIntervalHigh = 4;
    /// <summary>
    /// Public because TurkeyLogic draws each turkey's walking speed from this float range.
    /// </summary>
    public const float m_turkeySpeedLow = 1.5f;
    public const float m_turkeySpeedHigh = 3.5f;
    /// <summary>
    /// Black-spawn odds per difficulty tier, compared with a 0 to 99 roll in GetTurkeyToSpawn.
    /// </summary>
    private const int m_blackTurkeySpanChance1 = 10;
    private const int m_blackTurkeySpanChance2 = 25;
    private const int m_blackTurkeySpanChance3 = 40;
    /// <summary>
    /// Brown-kill thresholds that select the odds tier above.
    /// </summary>
    private const int m_difficultyPoint1 = 8;
    private const int m_difficultyPoint2 = 16;
    private const int m_difficultyPoint3 = 25;
    private const int m_brownTurkeyPoints = 100;
    private const int m_blackTurkeyPoints = 300;
    private const int m_gameDurationSecs = 60;
    private int m_totalPointCollected;
    /// <summary>
    /// Time left; its Ticks decide when the timer loop, the spawn loop and CheckGameOver treat the
    /// round as over.
    /// </summary>
    private TimeSpan m_gameTimer;
    private GameObject m_turkeyPrefab;
    public Transform m_spawnPoint;
    public GameObject m_blackTurkeyCounterTextGO;
    public GameObject m_brownTurkeyCounterTextGO;
    public GameObject m_turkeyTimerTextGO;
    public GameObject m_turkeyHealthBarGO;
    public GameObject m_gameOverScreenOverlayGO;
    public GameObject m_gameOverScreenWinGO;
    public GameObject m_gameOverScreenLooseGO;
    public GameObject m_gameStartScreenGO;
    public GameObject m_gameOverWinBrownTurkeyCounterGO;
    public GameObject m_gameOverWinBlackTurkeyCounterGO;
    public GameObject m_gameOverWinVIPCounterGO;
    public GameObject m_gameOverWinVIPCounterBtnGO;
    public GameObject m_gameOverWinTotalCounterGO;
    public GameObject m_comboHitTextGO;
    public GameObject m_goldenEggGO;

    private string m_gameOverCounterTextFormat = "{0} x {1}";
    private string m_gameRulesStringFormat = "1.          {0} secs\n2.          1 Tap {1}\n3.          2 Taps {2}\n4.          Smashes all turkeys";

    /// <summary>
    /// Combos earned so far, capped at 3; the third arms the golden egg.
    /// </summary>
    private int m_currentComboCount = 0;
    private bool m_isEggPowerUpReady;
    public bool m_isGameOver = false;

    private float m_tapComboCheckDuration = 1f;
    private int m_tapComboCheckCount = 3;

    void Start()
    {
        // Assigned first so turkeys and handlers can reach the controller.
        _instance = this;
        AudioManager.Instance.PauseMusic();
        SetTimerValue(new TimeSpan(0, 0, m_gameDurationSecs));
        m_turkeyPrefab = Resources.Load("MiniGames/TurkeySmash/Turkey") as GameObject;
        SetStartScreenRulesText();
    }

    private void OnStartBtnClick()
    {
        StartGame();
    }

    private void SetStartScreenRulesText()
    {
        m_gameStartScreenGO.transform.Find("Rules/Text1").GetComponent<TextMesh>().text =
            string.Format(m_gameRulesStringFormat, m_gameDurationSecs, m_brownTurkeyPoints, m_blackTurkeyPoints);
    }

    private void StartGame()
    {
        m_gameStartScreenGO.SetActive(false);
        // Started by name so CheckGameOver can stop it by name. It runs to its first yield before
        // SpawnTurkeys starts, so m_gameTimer is already positive when the spawn loop checks it.
        StartCoroutine("StartGameTimer");
        StartCoroutine(SpawnTurkeys());
    }


    private IEnumerator StartGameTimer()
    {
        // The end time is fixed against the system clock, so the remaining time does not depend on
        // frame rate.
        DateTime gameEndTime = DateTime.Now.Add(new TimeSpan(0, 0, m_gameDurationSecs));
        m_gameTimer = gameEndTime - DateTime.Now;
        while (m_gameTimer.Ticks > 0)
        {
            m_gameTimer = gameEndTime - DateTime.Now;
            SetTimerValue(m_gameTimer);
            // Polled every half second, so the last reading can be slightly negative, which ends
            // the loop.
            yield return new WaitForSeconds(.5f);
        }
        CheckGameOver();
    }

    private void SetTimerValue(TimeSpan timer)
    {
        // Pads single digits, e.g. 7.8 s shows as 07s; the int cast truncates rather than rounds.
        string prefix = timer.TotalSeconds < 10 ? "0" : string.Empty;
        m_turkeyTimerTextGO.GetComponent<TextMesh>().text = string.Format("{0}{1}s", prefix, (int)timer.TotalSeconds);
    }

    private IEnumerator SpawnTurkeys()
    {
        int spawnInterval = UnityEngine.Random.Range(m_spanwIntervalLow, m_spanwIntervalHigh);
        while (m_gameTimer.Ticks > 0 && !m_isGameOver)
        {
            AudioManager.Instance.PlayPromoSfx(AudioManager.PromoSfxFile.TurkeySmashTurkeySpawn, false);
            // The bound is re-rolled on every check. The first 3 turkeys always spawn, a fourth
            // needs a draw of 4 or 5, and a fifth needs a draw of 5, so each wave has 3 to 5
            // turkeys.
            for (int i = 0; i < UnityEngine.Random.Range(m_turkeySpanNoLow, m_turkeySpanNoHigh); i++)
            {
                GameObject tempTurkey = Instantiate(m_turkeyPrefab, m_spawnPoint.transform.position, m_turkeyPrefab.transform.rotation) as GameObject;
                m_spawnedTurkeyList.Add(tempTurkey);

                // The type is set right after Instantiate; TurkeyLogic reads it in its Start,
                // which runs later.
                switch (GetTurkeyToSpawn())
                {
                    case TurkeyType.BrownTurkey:
                        tempTurkey.GetComponent<TurkeyLogic>().m_type = TurkeyType.BrownTurkey;
                        break;
                    case TurkeyType.BlackTurkey:
                        tempTurkey.GetComponent<TurkeyLogic>().m_type = TurkeyType.BlackTurkey;
                        break;
                }
                yield return new WaitForSeconds(.3f);
            }
            yield return new WaitForSeconds(spawnInterval);
            spawnInterval = UnityEngine.Random.Range(m_spanwIntervalLow, m_spanwIntervalHigh);
        }
    }

    private TurkeyType GetTurkeyToSpawn()
    {
        TurkeyType turkeyToSpawn = TurkeyType.BrownTurkey;
        int factor = 0;
        // Example: with 12 brown kills the factor is 25, so rolls 0 to 25 give black, which is 26
        // of 100 values. Above 25 kills the factor stays 0, and only a roll of 0 gives black.
        if (m_currentBrownTurkeyTapCount <= m_difficultyPoint1)
            factor = m_blackTurkeySpanChance1;
        else if (m_currentBrownTurkeyTapCount <= m_difficultyPoint2)
            factor = m_blackTurkeySpanChance2;
        else if (m_currentBrownTurkeyTapCount <= m_difficultyPoint3)
            factor = m_blackTurkeySpanChance3;

        int randomVal = UnityEngine.Random.Range(0, 100);
        if (randomVal <= factor)
            turkeyToSpawn = TurkeyType.BlackTurkey;
        return turkeyToSpawn;
    }

    public void OnTurkeyDestroyed(GameObject turkeyGO)
    {
        // Called for tapped and departing turkeys before they are destroyed, which lets the
        // clearing loops shrink the list.
        m_spawnedTurkeyList.Remove(turkeyGO);
    }

    public void OnTurkeyTapped(TurkeyType type, bool bKillAll = false)
    {
        if (!m_isGameOver)
        {
            AudioManager.Instance.PlaySfx(AudioManager.SfxFile.TurkeySmashTurkeyKill, true);

            switch (type)
            {
                case TurkeyType.BrownTurkey:
                    m_currentBrownTurkeyTapCount++;
                    // Score uses the tier multiplier, e.g. 100 points with a multiplier of 2 adds
                    // 200.
                    m_totalPointCollected += m_brownTurkeyPoints * LevelManager.Instance.GetCoinsRewardMultiplierByTier();
                    m_brownTurkeyCounterTextGO.GetComponent<TextMesh>().text = m_currentBrownTurkeyTapCount.ToString();
                    break;
                case TurkeyType.BlackTurkey:
                    m_currentBlackTurkeyTapCount++;
                    m_totalPointCollected += m_blackTurkeyPoints * LevelManager.Instance.GetCoinsRewardMultiplierByTier();
                    m_blackTurkeyCounterTextGO.GetComponent<TextMesh>().text = m_currentBlackTurkeyTapCount.ToString();
                    break;
            }
            m_currentTotalTurkeyTapCount++;
            // Each normal tap starts its own check by name; egg kills are left out so a mass kill
            // cannot build a combo.
            if (!bKillAll) StartCoroutine("CheckForTapCombo");
        }
    }

    private IEnumerator CheckForTapCombo()
    {
        float tempDuration = m_tapComboCheckDuration;
        // The baseline is the count before this tap, so this tap already counts as 1.
        int lastTurkeyTapCount = m_currentTotalTurkeyTapCount - 1;
        bool comboHit = false;
        // No checks run while the egg is armed, and each check lasts about one second of frame
        // time.
        while (!m_isEggPowerUpReady && tempDuration > 0)
        {
            tempDuration -= Time.deltaTime;
            // With a check count of 3, two more taps inside the window make a combo.
            if (m_currentTotalTurkeyTapCount - lastTurkeyTapCount >= m_tapComboCheckCount)
            {
                comboHit = true;
                break;
            }
            yield return null;
        }

        // Combos beyond 3 are ignored until an egg tap resets the count.
        if (m_currentComboCount < 3 && comboHit)
        {
            m_currentComboCount++;
            OnComboHit();
        }
    }

    private void OnComboHit()
    {
        ObsatixLogger.Log("OnComboHit: " + m_currentComboCount);
        // Stops every check started by name, so overlapping checks cannot count the same taps as a
        // second combo.
        StopCoroutine("CheckForTapCombo");
        m_comboHitTextGO.GetComponent<Animation>().Play();
        // Moves the combo text to the last pointer position and keeps its own z.
        Vector2 point = Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
        m_comboHitTextGO.transform.position = new Vector3(point.x, point.y, m_comboHitTextGO.transform.position.z);

        switch (m_currentComboCount)
        {
            case 1:
                // Lights the egg segment matching the combo count; the third also arms the
                // power-up and starts its reminder loop.
                m_goldenEggGO.transform.FindChild("1").gameObject.SetActive(true);
                break;
            case 2:
                m_goldenEggGO.transform.FindChild("2").gameObject.SetActive(true);
                break;
            case 3:
                m_goldenEggGO.transform.FindChild("3").gameObject.SetActive(true);
                m_isEggPowerUpReady = true;
                StartCoroutine(OnGoldenEggActive());
                break;
        }
    }

    private IEnumerator OnGoldenEggActive()
    {
        // Bounces the egg with a sound every 3 s until the egg tap clears the flag.
        while (m_isEggPowerUpReady)
        {
            AudioManager.Instance.PlayPromoSfx(AudioManager.PromoSfxFile.Boink, false);
            m_goldenEggGO.transform.parent.gameObject.GetComponent<Animation>().Play();
            yield return new WaitForSeconds(3f);
        }
    }

    private void ClearComboHit()
    {
        m_goldenEggGO.transform.FindChild("1").gameObject.SetActive(false);
        m_goldenEggGO.transform.FindChild("2").gameObject.SetActive(false);
        m_goldenEggGO.transform.FindChild("3").gameObject.SetActive(false);
    }

    private void OnGoldenEggTap()
    {
        if (m_isEggPowerUpReady && !m_isGameOver)
        {
            AudioManager.Instance.PlayPromoSfx(AudioManager.PromoSfxFile.Boink, false);
            // Resets the counters before the kill loop so combos restart from zero.
            m_isEggPowerUpReady = false;
            m_currentTotalTurkeyTapCount = 0;
            m_currentComboCount = 0;
            ClearComboHit();
            KillAllTurkeys();
        }
    }

    private void KillAllTurkeys()
    {
        // Each TapAndDestroy(true) ends in OnTurkeyDestroyed, which removes index 0. The caller's
        // game-over check keeps those calls from being ignored, so the list shrinks on every pass.
        while (m_spawnedTurkeyList.Count > 0)
        {
            GameObject currentTurkey = m_spawnedTurkeyList[0];
            currentTurkey.GetComponent<TurkeyLogic>().TapAndDestroy(true);
        }
        m_spawnedTurkeyList.Clear();
    }

    private void RemoveAllTurkeyFromScene()
    {
        // Tapped turkeys have already left the list, so each listed one is untapped and
        // DestroyTurkey removes and destroys it at once.
        while (m_spawnedTurkeyList.Count > 0)
        {
            GameObject currentTurkey = m_spawnedTurkeyList[0];
            currentTurkey.GetComponent<TurkeyLogic>().DestroyTurkey();
        }
        m_spawnedTurkeyList.Clear();
        AudioManager.Instance.StopSfx(true);
    }

    public void OnTurkeyLeave(TurkeyType type)
    {
        if (!m_isGameOver)
        {
            AudioManager.Instance.PlaySfx(AudioManager.SfxFile.TurkeySmashHealthDown, true);
            // Plays the Animation on the object two levels above the health bar.
            m_turkeyHealthBarGO.transform.parent.parent.gameObject.GetComponent<Animation>().Play();
            switch (type)
            {
                case TurkeyType.BrownTurkey:
                    m_totalHealth -= m_brownTurkeyMissHealthPenalty;
                    break;
                case TurkeyType.BlackTurkey:
                    m_totalHealth -= m_blackTurkeyMissHealthPenalty;
                    break;
            }
            // Example: a brown leave at 80 health leaves 70, giving a bar width of 0.7.
            m_turkeyHealthBarGO.transform.localScale = new Vector3((float)m_totalHealth / 100, 1, 1);
            CheckGameOver();
        }
    }

    private void CheckGameOver()
    {
        // Timer expiry is checked first, so a round that times out counts as a win even if health
        // is also gone.
        if (m_gameTimer.Ticks <= 0)
        {
            AudioManager.Instance.PlaySfx(AudioManager.SfxFile.TurkeySmashGameOver, false);
            m_isGameOver = true;
            StopCoroutine("StartGameTimer");
            RemoveAllTurkeyFromScene();
            ShowGameOverScreenWin();
        }
        else if (m_totalHealth <= 0)
        {
            AudioManager.Instance.PlaySfx(AudioManager.SfxFile.FastFalling, false);
            m_isGameOver = true;
            StopCoroutine("StartGameTimer");
            RemoveAllTurkeyFromScene();
            ShowGameOverScreenLoose();
        }
    }

    private void ShowGameOverScreenWin()
    {
        m_gameOverScreenOverlayGO.SetActive(true);
        m_gameOverScreenWinGO.SetActive(true);
        m_gameOverWinBrownTurkeyCounterGO.transform.FindChild("CounterText1").GetComponent<TextMesh>().text =
            string.Format(m_gameOverCounterTextFormat, m_currentBrownTurkeyTapCount, m_brownTurkeyPoints);
        m_gameOverWinBlackTurkeyCounterGO.transform.FindChild("CounterText1").GetComponent<TextMesh>().text =
            string.Format(m_gameOverCounterTextFormat, m_currentBlackTurkeyTapCount, m_blackTurkeyPoints);

        // Non-VIP players keep multiplier 1; VIP uses the tier multiplier and hides the upgrade
        // button.
        int vipCoinMultiplier = 1;
        if (LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP)
        {
            vipCoinMultiplier = LevelManager.Instance.GetCoinsRewardMultiplierByTier();
            m_gameOverWinVIPCounterBtnGO.SetActive(false);
        }
        // Base points times the multiplier, e.g. 10 brown and 2 black kills give 1600, or 4800
        // with a multiplier of 3.
        m_gameOverWinTotalCounterGO.transform.FindChild("CounterText1").GetComponent<TextMesh>().text =
            D88Utils.GetCustomLongOrFormattedCurrency((m_currentBrownTurkeyTapCount * m_brownTurkeyPoints + m_currentBlackTurkeyTapCount * m_blackTurkeyPoints) * vipCoinMultiplier, 99999);
        m_gameOverScreenWinGO.transform.Find("PlayAgainBtn/ValueText").GetComponent<TextMesh>().text =
            m_blackTurkeySpanChance1.ToString();
        StartCoroutine(AnimateGameOverWinScreen());
    }

    private IEnumerator AnimateGameOverWinScreen()
    {
        yield return new WaitForSeconds(.4f);
        m_gameOverWinBrownTurkeyCounterGO.transform.FindChild("CounterText1").gameObject.GetComponent<Animation>().Play();
        m_gameOverWinBlackTurkeyCounterGO.transform.FindChild("CounterText1").gameObject.GetComponent<Animation>().Play();
        m_gameOverWinVIPCounterGO.transform.FindChild("CounterText1").gameObject.GetComponent<Animation>().Play();
        yield return new WaitForSeconds(.3f);

        int totalBrownTurkeyPoint = m_currentBrownTurkeyTapCount * m_brownTurkeyPoints;
        int totalBlackTurkeyPoint = m_currentBlackTurkeyTapCount * m_blackTurkeyPoints;

        int brownSteps = 0;
        // Counts up in 0.03 s steps, e.g. 12 brown kills show 100, 200 up to 1200 over about 0.36
        // s.
        while (brownSteps < m_currentBrownTurkeyTapCount)
        {
            brownSteps++;
            m_gameOverWinBrownTurkeyCounterGO.transform.FindChild("CounterText2").GetComponent<TextMesh>().text = (brownSteps * m_brownTurkeyPoints).ToString();
            yield return new WaitForSeconds(.03f);
        }
        int blackSteps = 0;
        while (blackSteps < m_currentBlackTurkeyTapCount)
        {
            blackSteps++;
            m_gameOverWinBlackTurkeyCounterGO.transform.FindChild("CounterText2").GetComponent<TextMesh>().text = (blackSteps * m_blackTurkeyPoints).ToString();
            yield return new WaitForSeconds(.03f);
        }

        int vipBonus = 0;
        if (LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP)
        {
            int VIPSteps = 0;
            // Steps the VIP line up by one base total each time, for multiplier minus one steps.
            while (VIPSteps < LevelManager.Instance.GetCoinsRewardMultiplierByTier() - 1)
            {
                VIPSteps++;
                m_gameOverWinVIPCounterGO.transform.FindChild("CounterText2").GetComponent<TextMesh>().text =
                    (VIPSteps * (m_currentBrownTurkeyTapCount * m_brownTurkeyPoints + blackSteps * m_blackTurkeyPoints)).ToString();
                yield return new WaitForSeconds(.03f);
            }
            // The bonus is the extra over base, e.g. a multiplier of 3 on a base of 1600 gives
            // 3200, so base plus bonus equals the total shown.
            vipBonus = ((LevelManager.Instance.GetCoinsRewardMultiplierByTier() - 1) * (totalBrownTurkeyPoint + totalBlackTurkeyPoint));
        }
        // Final values are written after the loops so zero counts, whose loops never run, still
        // show 0.
        m_gameOverWinVIPCounterGO.transform.FindChild("CounterText2").GetComponent<TextMesh>().text = vipBonus.ToString();

        m_gameOverWinBrownTurkeyCounterGO.transform.FindChild("CounterText2").GetComponent<TextMesh>().text =
            totalBrownTurkeyPoint.ToString();
        m_gameOverWinBlackTurkeyCounterGO.transform.FindChild("CounterText2").GetComponent<TextMesh>().text =
            totalBlackTurkeyPoint.ToString();
        yield return new WaitForSeconds(.15f);
        m_gameOverWinTotalCounterGO.GetComponent<Animation>().Play();
    }

    private void ShowGameOverScreenLoose()
    {
        m_gameOverScreenOverlayGO.SetActive(true);
        m_gameOverScreenLooseGO.SetActive(true);
        m_gameOverScreenLooseGO.transform.Find("PlayAgainBtn/ValueText").GetComponent<TextMesh>().text =
            m_blackTurkeySpanChance1.ToString();
    }

    private void OnCollectClick()
    {
        DailyBonus.Reward reward = new DailyBonus.Reward();
        int vipCoinMultiplier = 1;
        if (LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP)
        {
            vipCoinMultiplier = LevelManager.Instance.GetCoinsRewardMultiplierByTier();
        }

        // Same formula as the win-screen total, so the coins paid match the figure shown.
        reward.Coins = (m_currentBrownTurkeyTapCount * m_brownTurkeyPoints + m_currentBlackTurkeyTapCount * m_blackTurkeyPoints) * vipCoinMultiplier;
        // Closes first, then hands the reward to the main game through SendMessage by method name.
        CloseMiniGame();
        GameController.Instance.GameRefObject.SendMessage("OnMiniGameReward", reward);
    }

    private void OnLaterClick()
    {
        CloseMiniGame();
    }

    private void OnPlayAgainClick()
    {
        // A round that did not end on health has its coins collected first, which also closes the
        // mini-game.
        if (m_totalHealth > 0)
        { OnCollectClick(); }
        // A replay costs 10 candy; the spent-candy event is only recorded when GPServicesManager
        // has an instance.
        if (GameSaveManager.Instance.TotalCandy >= 10)
        {
            GameSaveManager.Instance.TotalCandy -= 10;
            GameController.Instance.GameRefObject.SendMessage("UpdateTotalCandyText");
            if (GPServicesManager.Instance != null)
                GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.CandySpent, (uint)10);
            PromoManager.Instance.CheckAndShowVIPpromo();
            GameController.Instance.GameRefObject.GetComponent<SlotGame>().LaunchMiniGameWithDelay(MiniGameType.TurkeySmash);
        }
        else
        {
            string content = "Not Enough Candy! Visit Store ...";
            Toast.GetInstance.ShowToast(content, 1f, 2f, 2f);
        }
    }

    public void CloseMiniGame()
    {
        // Hides the mini-game and clears its turkeys before telling the main game it closed.
        gameObject.SetActive(false);
        RemoveAllTurkeyFromScene();
        GameController.Instance.GameRefObject.SendMessage("OnMiniGameClosed", MiniGameType.TurkeySmash);
    }

    private void OnEndScreenStoreBtnClick()
    {
        StopCoroutine("StartPlayAgainTimer");
        GameController.Instance.GameRefObject.SendMessage("SwitchMiniGameToCandyStore", MiniGameType.TurkeySmash);
    }

    public void ResumeMiniGame()
    {
        AudioManager.Instance.PauseMusic();
        gameObject.SetActive(true);
    }

    private void OnVIPPurchaseClick()
    {
        StoreManager.Instance.Purchase(IAPItems.VIPTier);
    }
}
