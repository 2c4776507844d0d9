/*
 * Handles the slot screen's interruptions: a daily bonus, mini-game and HUD rewards, notification
 * rewards and navigation, a new-machine unlock popup, a tutorial restart, and SessionM achievement
 * popups or banners. The daily bonus runs in stages. CheckAndLaunchDailyBonus arms a flag and a
 * timer, CheckStartDailyBonus counts frame time until the delay passes, and LaunchDailyBonus
 * spawns the prefab. OnDailyBonusDone then tears it down and pays out through OnDailyBonusReward.
 * Notification data goes through HandleNotification, which may fill in userdata from config, and
 * ends either in a reward popup whose Collect button calls CollectClick or in a direct
 * NavigateToScreen. m_rewardType, m_rewardValue and m_screenToShow carry state from a popup
 * opening to its button handler, several steps run later by name through Invoke, and every popup
 * is opened with EnablePopup, which sets the ShowingPopup state that other paths check.
 */
using UnityEngine;
using System;

using System.Collections.Generic;

public partial class SlotGame : MonoBehaviour
{
    /// <summary>
    /// Decides whether a daily bonus should start but does not open it. When a popup may open now,
    /// it sets m_toStartDailyBonus and zeroes m_dailyBonusTimer so that CheckStartDailyBonus
    /// launches the bonus after m_dailyBonusDelayTime. When a popup may not open, it only sets
    /// m_isDailyBonusPending. Nothing happens when IsHacker is true or DailyBonus.ShouldLaunch
    /// returns false.
    /// </summary>
    private void CheckAndLaunchDailyBonus()
    {
        ObsatixLogger.Log("SlotGame::CheckAndLaunchDailyBonus - Start");
        if(!GameStatsManager.Instance.IsHacker)
        {
            if( DailyBonus.ShouldLaunch() )
            {
                // An earlier daily bonus object still exists, so it is skipped first to keep a
                // single bonus live. The skip is logged with the value "Prev Skipped" so it can be
                // told apart from a back-button skip.
                if(m_dailyBonusObj != null)
                {
                    ObsatixLogger.Log("SlotGame::CheckAndLaunchDailyBonus - Terminating Prev Daily Bonus to start new one");
                    DailyBonus db = m_dailyBonusObj.GetComponent<DailyBonus>();
                    db.onSkipClicked();

                    Dictionary<string, string> eventSpendStatus = new Dictionary<string, string>();
                    eventSpendStatus.Add("Skipped", "Prev Skipped");

                    Flurry.logEvent("Daily Bonus Events", eventSpendStatus);
                    // The Google Analytics logger is optional: both the manager and its analytics
                    // object are null-checked, so a missing setup only drops the event instead of
                    // throwing.
                    if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
                    {
                        GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Daily Bonus").SetEventAction("Previous Skipped"));
                    }
                }

                // The GameController flag is raised here, before the popup exists. It is cleared
                // again in OnDailyBonusDone and OnDailyBonusReward.
                if ( CanLaunchNewPopupTask(PopUpType.DailyBonus) )
                {
                    ObsatixLogger.Log("SlotGame::CheckAndLaunchDailyBonus - m_isHandlingDailyBonus: true, m_toStartDailyBonus: true");
                    GameController.Instance.m_isHandlingDailyBonus = true;
                    m_toStartDailyBonus = true;
                    m_dailyBonusTimer = 0.0f;
                }
                else
                {
                    ObsatixLogger.Log("SlotGame::CheckAndLaunchDailyBonus - m_isDailyBonusPending = true");
                    m_isDailyBonusPending = true;
                }
            }
        }
        else
        {
            ObsatixLogger.Log("SlotGame::CheckAndLaunchDailyBonus - HACKER. DailyBonus not triggered");
        }

        ObsatixLogger.Log("SlotGame::CheckAndLaunchDailyBonus - End");
    }

    /// <summary>
    /// Builds the daily bonus popup. It closes any user-opened popup, hides the banner ad, spawns
    /// the prefab, subscribes to its completion event, marks the popup as current and switches to
    /// the welcome music.
    /// </summary>
    private void LaunchDailyBonus()
    {
        ObsatixLogger.Log("SlotGame::LaunchDailyBonus - Start");

        ForceCloseUserTriggeredOpenPopup(false);

        if(AdsManager.Instance != null)
        {
            AdsManager.Instance.HideBannerAd();
        }

        // Uses the device's local clock. When the month is 12 and the day is above 15 (the 16th
        // through the 31st), the XMAS prefab is loaded instead of the default one; both are placed
        // at z = -1.
        if (System.DateTime.Now.Month == 12 && System.DateTime.Now.Day > 15)
        {
            m_dailyBonusObj = ResourceManager.InstantiatePrefab("DailyBonusPrefabs/PrefabDailyBonusUIXMAS", new Vector3(0f, 0f, -1f));
        }
        else
        {
            m_dailyBonusObj = ResourceManager.InstantiatePrefab("DailyBonusPrefabs/PrefabDailyBonusUI", new Vector3(0f, 0f, -1f));
        }


        // This subscription is what brings control back to SlotGame when the bonus finishes.
        // OnDailyBonusDone removes it again before destroying the object.
        if (m_dailyBonusObj.GetComponent<DailyBonus>() != null)
        {
            m_dailyBonusObj.GetComponent<DailyBonus>().OnDailyBonusDone += OnDailyBonusDone;
        }

        EnablePopup(PopUpType.DailyBonus);
        AudioManager.Instance.PlayMusic(AudioManager.MusicFile.Welcome, true);
        
        ObsatixLogger.Log("SlotGame::LaunchDailyBonus - End");
    }

    /// <summary>
    /// Accumulates frame time toward the delay. For example, with m_dailyBonusDelayTime of 2 and
    /// frames of 0.5 s, the launch happens on the fourth call. Clearing m_toStartDailyBonus
    /// afterwards stops a second launch, and zeroing the timer readies it for the next arming.
    /// </summary>
    private void CheckStartDailyBonus()
    {
        m_dailyBonusTimer += Time.deltaTime;
        if( m_dailyBonusTimer >= m_dailyBonusDelayTime)
        {
            ObsatixLogger.Log("SlotGame::CheckStartDailyBonus - Timer over. Going to launch DailyBonus");

            LaunchDailyBonus();

            m_toStartDailyBonus = false;
            m_dailyBonusTimer = 0.0f;
        }
    }

    /// <summary>
    /// Back-button close. Like CheckAndLaunchDailyBonus, it ends the bonus through the component's
    /// skip rather than destroying the object, and it logs the skip with the value Skip_Back_Btn.
    /// It does nothing when no bonus object exists.
    /// </summary>
    void OnCloseDailyBonusClick()
    {
        if(m_dailyBonusObj != null)
        {
            DailyBonus db = m_dailyBonusObj.GetComponent<DailyBonus>();
            db.onSkipClicked();

            Dictionary<string, string> eventSpendStatus = new Dictionary<string, string>();
            eventSpendStatus.Add("Skipped", "Skip_Back_Btn");

            Flurry.logEvent("Daily Bonus Events", eventSpendStatus);
            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Daily Bonus").SetEventAction("Daily Bonus Skip_Back Btn"));
            }

        }
    }

    /// <summary>
    /// Handler for the DailyBonus completion event. Order matters: the handler unsubscribes while
    /// m_dailyBonusObj still points at the object, then destroys it, then nulls the field so that
    /// CheckAndLaunchDailyBonus does not try to skip a destroyed object. After that it clears the
    /// popup, restores the music, pays the reward, drops the handling flag, reshows the banner ad
    /// and schedules TriggerLaunchAd by name 0.5 s later.
    /// </summary>
    public void OnDailyBonusDone(DailyBonus.Reward reward)
    {
        ObsatixLogger.Log("SlotGame::OnDailyBonusDone - Start");
        m_dailyBonusObj.GetComponent<DailyBonus>().OnDailyBonusDone -= OnDailyBonusDone;
        Destroy(m_dailyBonusObj);
        m_dailyBonusObj = null;

        ClearPopup();
        PlaySlotGameBGMusic();
        OnDailyBonusReward(reward);
        GameController.Instance.m_isHandlingDailyBonus = false;
        if(null != AdsManager.Instance)
        {
            AdsManager.Instance.ShowBannerAd();
        }
        Invoke("TriggerLaunchAd", 0.5f);
        ObsatixLogger.Log("SlotGame::OnDailyBonusDone - End");
    }

    /// <summary>
    /// Applies each positive part of a daily bonus reward on its own, so one reward can give coins,
    /// candy and free spins together. A null reward only clears the handling flag.
    /// </summary>
    void OnDailyBonusReward(DailyBonus.Reward reward)
    {
        //REWARD FOR DAILY BONUS
        if (reward != null)
        {
            if (reward.Coins > 0)
            {
                // Coins pass through the shared m_rewardType and m_rewardValue fields.
                // m_rewardValue is reset to 0 after use so that a later CollectClick, which
                // requires a positive value, finds nothing pending.
                m_rewardType = RewardType.Coins;
                m_rewardValue = reward.Coins;

                GameSaveManager.Instance.TotalCoins += m_rewardValue;
                UpdateTotalCoinsText(m_rewardValue);

                if(GPServicesManager.Instance != null)
                {
                    // The cast to uint only ever sees a positive amount, because this branch
                    // requires Coins > 0.
                    GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.FreeCoinsEarned, (uint)m_rewardValue);
                }
                

                m_rewardValue = 0;
            }

            // Candy goes straight into the save data and its display, without touching
            // m_rewardType or m_rewardValue.
            if (reward.Candy > 0)
            {
                GameSaveManager.Instance.TotalCandy += reward.Candy;
                UpdateTotalCandyTextWithAnimation(reward.Candy);
                GameStatsManager.Instance.UpdateCandyEarned(reward.Candy);
            }

            // m_rewardValue is left holding the spin count because RewardFreeSpins reads it, and
            // nothing here resets it afterwards.
            if (reward.FreeSpins > 0)
            {
                m_rewardType = RewardType.Spins;
                m_rewardValue = reward.FreeSpins;
                RewardFreeSpins();
            }
        }

        GameController.Instance.m_isHandlingDailyBonus = false;
    }

    
    /// <summary>
    /// Works like OnDailyBonusReward with three differences. Coins count toward CoinsWon rather
    /// than FreeCoinsEarned, candy also passes through m_rewardType and m_rewardValue, and
    /// afterwards an ad or a rate-us prompt is queued. The reward is dereferenced without a null
    /// check, so callers must pass one.
    /// </summary>
    public void OnMiniGameReward(DailyBonus.Reward reward)
    {
        if (reward.Coins > 0)
        {
            m_rewardType = RewardType.Coins;
            m_rewardValue = reward.Coins;

            GameSaveManager.Instance.TotalCoins += m_rewardValue;
            UpdateTotalCoinsText(m_rewardValue);

            if(GPServicesManager.Instance != null)
            {
                GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.CoinsWon, (uint)m_rewardValue);
            }

            m_rewardValue = 0;
        }

        if (reward.Candy > 0)
        {
            m_rewardType = RewardType.Candy;
            m_rewardValue = reward.Candy;

            GameSaveManager.Instance.TotalCandy += m_rewardValue;
            UpdateTotalCandyTextWithAnimation(m_rewardValue);

            if (null != GameStatsManager.Instance)
                GameStatsManager.Instance.UpdateCandyEarned(m_rewardValue);
            m_rewardValue = 0;
        }

        if (reward.FreeSpins > 0)
        {
            m_rewardType = RewardType.Spins;
            m_rewardValue = reward.FreeSpins;
            RewardFreeSpins();
        }

        // Large wins try the rate-us prompt first, with thresholds that scale by tier. With a coin
        // multiplier of 2, a win of 10000 coins or more qualifies; with a low candy multiplier of
        // 3, 6 candy qualify; either condition is enough. Both branches fire one second later by
        // method name, so renaming a target method silently breaks the call.
        float delayTime = 1.0f;
        if( reward.Coins >= (5000) * LevelManager.Instance.GetCoinsRewardMultiplierByTier() ||
            reward.Candy >= 2 * LevelManager.Instance.GetCandyRewardMultiplierByTierLow() )
        {
            Invoke("ShowRateUsOrAdForMiniGameOver", delayTime);
        }
        else
        {
            Invoke("ShowAdForMiniGameOver", delayTime);
        }

    }


    /// <summary>
    /// Falls back to the interstitial ad only when ShowRateUsPopup reports that it showed nothing,
    /// so this path leads to at most one of the two.
    /// </summary>
    void ShowRateUsOrAdForMiniGameOver()
    {
        bool showPopup = ShowRateUsPopup();
        if (!showPopup)
        {
            ShowAdForMiniGameOver();
        }
    }

    void ShowAdForMiniGameOver()
    {
        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.ShowInterstitialAd(IntAdsPlacement.MiniGameOver);
        }
    }

    /// <summary>
    /// Adds m_rewardValue to the free spin count, refreshes the counter and info text, switches to
    /// the Freespin animation and locks the bet buttons. Callers must set m_rewardValue first, and
    /// it is left unchanged here.
    /// </summary>
    void RewardFreeSpins()
    {
        m_freeSpinsAvailable += m_rewardValue;

        m_freeSpinsTxt.text = m_freeSpinsAvailable.ToString();
        m_txtInfo.text = GetFreeSpinsText();
        m_currentSlotAnim = SlotAnims.Freespin;
        ActivateAnim(false, 0);
        SetDisabledStateForBetButtons(true);
    }

    /// <summary>
    /// Gives either candy or coins, never both: when Candy is positive, any coins in the reward are
    /// ignored. The shared m_reward fields are not touched.
    /// </summary>
    public void OnHUDBonusCollect(DailyBonus.Reward reward)
    {
        ObsatixLogger.Log("SlotGame::OnHUDBonusCollect - Start");
        if (reward.Candy > 0)
        {
            GameSaveManager.Instance.TotalCandy += reward.Candy;
            UpdateTotalCandyTextWithAnimation(reward.Candy);
            GameStatsManager.Instance.UpdateCandyEarned(reward.Candy);
           
        }
        else if (reward.Coins > 0)
        {
            GameSaveManager.Instance.TotalCoins += reward.Coins;
            UpdateTotalCoinsText(reward.Coins);

            if(GPServicesManager.Instance != null)
            {
                GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.FreeCoinsEarned, (uint)reward.Coins);
            }
        }

        ObsatixLogger.Log("SlotGame::OnHUDBonusCollect - End");
    }

    /// <summary>
    /// Collect-button target of the loyalty reward popup opened in HandleNotification, wired by the
    /// name "CollectClick". It grants the pending m_rewardType and m_rewardValue, logs the
    /// collection, and then navigates if the notification also carried a navto target. Nothing is
    /// granted or logged when m_rewardValue is 0 or less.
    /// </summary>
    void CollectClick()
    {
        // The launch ad is queued 1 s out, and the popup state is cleared before the grant is
        // applied.
        Invoke("TriggerLaunchAd", 1.0f);
        ClearPopup();
        m_genericPopup.ClosePopup();

        if (m_rewardValue > 0)
        {
            if (m_rewardType == RewardType.Coins)
            {
                GameSaveManager.Instance.TotalCoins += m_rewardValue;
                UpdateTotalCoinsText(m_rewardValue);

                if(GPServicesManager.Instance != null)
                {
                    GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.FreeCoinsEarned, (uint)m_rewardValue);
                }

                m_rewardValue = 0;
            }
            else if (m_rewardType == RewardType.Spins)
            {
                // RewardFreeSpins reads m_rewardValue, so the value is not reset in this branch.
                RewardFreeSpins();
            }
            else if (m_rewardType == RewardType.Candy)
            {
                GameSaveManager.Instance.TotalCandy += m_rewardValue;
                UpdateTotalCandyTextWithAnimation(m_rewardValue);
                GameStatsManager.Instance.UpdateCandyEarned(m_rewardValue);
                m_rewardValue = 0;
            }
            else if (m_rewardType == RewardType.AutoSpins)
            {
                // m_rewardValue is the number of auto spins to start; for example, a payload with
                // "value":15 starts 15.
                ActivateAutoSpinWithSpins(m_rewardValue);
                m_rewardValue = 0;
            }


            //Flurry
            string notiType = "Local";
            // m_isLocal was set by HandleNotification when this reward popup was opened.
            if (!m_isLocal)
            {
                notiType = "Push";
            }
                
            string flurryEventName = "Notification Reward Collected";
            Dictionary<string, string> eventCollected = new Dictionary<string, string>();
            eventCollected.Add("Type", notiType);
            eventCollected.Add("Reward Type", m_rewardType.ToString());
            eventCollected.Add("Reward Value", m_rewardValue.ToString());
            
            Flurry.logEvent(flurryEventName, eventCollected);

            //GA
            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(notiType + " Notification").SetEventAction(flurryEventName).SetEventLabel(m_rewardType + ": " + m_rewardValue));
            }
        }
        
        // Navigation waits 0.5 s, until after the popup has been cleared. m_screenToShow keeps its
        // value until NavigateToScreen resets it.
        if (m_screenToShow != ScreenNames.None)
        {
            Invoke("NavigateToScreenWithDelayOnClick", 0.5f);
        }
    }

    private void NavigateToScreenWithDelayOnClick()
    {
        NavigateToScreen(m_screenToShow, "FromRewardScreen");
    }

    /// <summary>
    /// Fills in missing userdata for a push notification from the payload held by ConfigManager.
    /// The payload's id is compared with the last id saved in PlayerPrefs under Notif_LastPush_Id,
    /// so each id is attached only once. A repeated id, an empty payload or a local notification
    /// leaves notifJSON without userdata, and HandleNotification then only clears its handling
    /// flag.
    /// </summary>
    void CheckAndProcessNotifDataFromConfig(ref SimpleJSON.JSONNode notifJSON)
    {
        ObsatixLogger.Log("SlotGame :: CheckAndProcessNotifDataFromConfig() notifJSON:" + notifJSON.ToString());

        bool isLocal = notifJSON["local"].AsBool;

        if(isLocal == false) // only if isLocal is false
        {
            string notifPayload = ConfigManager.Instance.GetPushNotificationPayload();

            if(!string.IsNullOrEmpty(notifPayload))
            {
                SimpleJSON.JSONNode configJson = SimpleJSON.JSONNode.Parse(notifPayload);
                string newNotifId = configJson["id"].Value;
                string prevNotifId = PlayerPrefs.GetString("Notif_LastPush_Id", string.Empty);

                // Check if the  two ids are same then invalid
                if(string.Compare( prevNotifId, newNotifId) != 0)
                {
                    notifJSON["userdata"] = configJson;
                    // The id is saved as soon as the payload is attached, before any reward is
                    // shown, so the same payload is not attached again on a later open.
                    PlayerPrefs.SetString("Notif_LastPush_Id", newNotifId);
                }
                else
                {
                    ObsatixLogger.Log("SlotGame :: CheckAndProcessNotifDataFromConfig() NotifID ALREADY USED");
                    //notif is already opened once. so do nothing
                }
            }
            else
            {
                ObsatixLogger.Log("SlotGame :: CheckAndProcessNotifDataFromConfig() Notif Payload From Config is Empty");
            }
        }
        else
        {
            ObsatixLogger.Log("SlotGame :: CheckAndProcessNotifDataFromConfig()  Local but there is no USERDATA! Check!");
        }
    }

    /// <summary>
    /// Entry point for notification JSON. It fills in userdata if missing, checks triggerTime for
    /// local notifications, and then shows a reward popup, navigates, or does nothing before
    /// logging Notification Opened. GameController.IsHandlingNotification is cleared on every
    /// return path, including the two early returns.
    /// </summary>
    void HandleNotification(string data)
    {
        ObsatixLogger.Log("SlotGame :: HandleNotification. notification data:" + data);
        //{
            //"local":true,
            //"userdata":
            //{
                //"id":"NOTIF_ID",
                //"navto":4,
                //"reward":{"item":"Auto-Spins","value":15}
            //}
        //}

        SimpleJSON.JSONNode notifJSON = SimpleJSON.JSONNode.Parse(data);
        // A push opened without userdata gets a chance to take it from the config payload.
        if(notifJSON["userdata"] == null)
        {
            // this is scenario from google where there is no notif data.
            CheckAndProcessNotifDataFromConfig(ref notifJSON);
        }

        if (notifJSON["userdata"] != null)
        {
            SimpleJSON.JSONNode userDataNode = notifJSON["userdata"];
            
            m_isLocal = notifJSON["local"].AsBool;

            ObsatixLogger.Log("Slot Game :: HandleNotification :: m_isLocal " + m_isLocal);
            
            string notifId = userDataNode["id"].Value;
            string notifType = "Local";
            

            string actionType = "normal";
            if (!m_isLocal)
            {
                notifType = "Push";
            }
            else
            {
                // A local notification must carry a triggerTime; without one it is rejected
                // outright.
                if (!string.IsNullOrEmpty(userDataNode["triggerTime"].Value))
                {
                    System.DateTime currentTime = System.DateTime.Now;
                    string triggerTimeString = userDataNode["triggerTime"].Value;
                    System.DateTime triggerTime = System.DateTime.MaxValue;
                    System.DateTime.TryParse(triggerTimeString, out triggerTime);
                    System.TimeSpan diffTime = currentTime.Subtract(triggerTime);
                    ObsatixLogger.Log("Slot Game :: HandleNotification :: triggerTimeString " + triggerTimeString);
                    ObsatixLogger.Log("Slot Game :: HandleNotification :: triggerTime " + triggerTime);
                    ObsatixLogger.Log("Slot Game :: HandleNotification :: DiffTime " + diffTime.TotalSeconds);
                    ObsatixLogger.Log("Slot Game :: HandleNotification :: currentTime " + currentTime);
                    // Rejects a local notification opened less than one second after its trigger
                    // time. For example, a triggerTime of 10:00:00 opened at 09:59:30 gives -30 s
                    // and is rejected, while opening it at 10:05:00 gives 300 s and is accepted.
                    // Both times come from the local clock.
                    if (diffTime.TotalSeconds < 1.0)
                    {
                        ObsatixLogger.Log("Slot Game :: HandleNotification :: HACKER. Reward Popup Not Shown");
                        string flurryEventName = "Notification Hacker Detected";
                        Dictionary<string, string> eventCollected = new Dictionary<string, string>();
                        eventCollected.Add("Id", notifId);
                        Flurry.logEvent(flurryEventName, eventCollected);

                        //GA
                        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
                        {
                            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(notifType + " Notification").SetEventAction(flurryEventName).SetEventLabel("Id" + notifId));
                        }
                        GameController.Instance.IsHandlingNotification = false;
                        return;
                    }
                }
                else
                {
                    ObsatixLogger.Log("Slot Game :: HandleNotification :: triggerTimeString null. INVALID");
                    GameController.Instance.IsHandlingNotification = false;
                    return;
                }
            }

            
            
            // Reset so that a navto target from an earlier notification does not carry over. navto
            // is an integer cast straight to ScreenNames, and a value that NavigateToScreen's
            // switch does not list opens nothing but is still logged.
            m_screenToShow = ScreenNames.None;
            if (userDataNode["navto"] != null)
            {
                m_screenToShow = (ScreenNames)userDataNode["navto"].AsInt;
                actionType = "navto";
            }
            // When a reward is present, navigation is left for CollectClick to perform after
            // collection. Only without a reward does a navto navigate immediately.
            if (userDataNode["reward"] != null)
            {
                string reward = userDataNode["reward"]["item"].Value;
                ObsatixLogger.Log("SlotGame :: HandleNotification() :: Reward Item :: " + reward);
                actionType = "rewards";
                m_rewardType = RewardType.None;
                // An item that GetRewardType does not recognise gives None, so no popup appears,
                // but the open event is still logged with actionType "rewards".
                m_rewardType = GetRewardType(reward);
                // Dashes become spaces for display, so "Auto-Spins" is shown as Auto Spins. This
                // runs after the type lookup, so the lookup sees the raw string.
                reward = reward.Replace('-', ' ');
                if (m_rewardType != RewardType.None)
                {
                    ForceCloseUserTriggeredOpenPopup(true);
                    m_rewardValue = 0;
                    ObsatixLogger.Log("SlotGame :: HandleNotification() before :: m_rewardValue " + m_rewardValue);
                    // The value stays in m_rewardValue until the user presses Collect, when
                    // CollectClick reads it.
                    m_rewardValue = userDataNode["reward"]["value"].AsInt;
                    ObsatixLogger.Log("SlotGame :: HandleNotification() after :: m_rewardValue " + m_rewardValue);
                    string title = string.Format("Thank you for returning.\nCollect your FREE '{0}'!", reward);

                    
                    EnablePopup(PopUpType.LoyaltyBonus);
                    // GenericPopup calls back into this gameObject by the method name
                    // "CollectClick".
                    m_genericPopup.ShowPopup(gameObject, "LOYALTY REWARD", title, "Collect", "CollectClick", GenericPopup.Theme.Theme2);
                    m_genericPopup.UpdateAndShowValue(GetFormattedCurrency(m_rewardValue), (int)m_rewardType);

                    //Flurry
                    string flurryEventName = "Notification RewardScreen Displayed";
                    Dictionary<string, string> eventCollected = new Dictionary<string, string>();
                    eventCollected.Add("Type", notifType);
                    eventCollected.Add("Reward Type", m_rewardType.ToString());
                    eventCollected.Add("Reward Value", m_rewardValue.ToString());
                    eventCollected.Add("Id", notifId);

                    Flurry.logEvent(flurryEventName, eventCollected);

                    //GA
                    if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
                    {
                        GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(notifType + " Notification").SetEventAction(flurryEventName).SetEventLabel(reward + ": " + m_rewardValue));
                    }
                }
                

            }
            else if (m_screenToShow != ScreenNames.None)
            {
                NavigateToScreen(m_screenToShow, notifType);
            }
            
            //Flurry
            string flurryNotifOpenEventName = "Notification Opened";
            Dictionary<string, string> notifOpenEventCollected = new Dictionary<string, string>();
            notifOpenEventCollected.Add("Type", notifType);
            notifOpenEventCollected.Add("Id", notifId);
            notifOpenEventCollected.Add("ActionType", actionType);

            Flurry.logEvent(flurryNotifOpenEventName, notifOpenEventCollected);

            //GA
            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(notifType + " Notification").SetEventAction("NotificationOpened").SetEventLabel(notifId + "Type - " + actionType));
            }
        }

        GameController.Instance.IsHandlingNotification = false;
    }


    /// <summary>
    /// Closes user-opened popups and opens the screen that matches screenToShow. The logged Screen
    /// comes from m_screenToShow, which both callers in this class pass as screenToShow.
    /// </summary>
    void NavigateToScreen(ScreenNames screenToShow, string notifType )
    {
        ForceCloseUserTriggeredOpenPopup(true);

        switch (screenToShow)
        {
            case ScreenNames.Achievements:
                OnAchievementsClick();
                break;
            case ScreenNames.CoinStore:
                {
                    ShowCoinStorePopup(null);
                }
                break;
            case ScreenNames.CandyStore:
                {
                    ShowCandyStorePopup(null);
                }
                break;
            case ScreenNames.BoosterStore:
                {
                    ShowBoosterStorePopup();
                }
                break;
            case ScreenNames.Leaderboard:
                OnLeaderboardsClick();
                break;
            case ScreenNames.OutOfCoins:
                ShowOutOfCoins();
                break;
            case ScreenNames.RateDialog:
                DisplayRateUsPopup();
                break;
            case ScreenNames.MachinesLobby:
                ShowLobbyPopup();
                break;
            case ScreenNames.LevelInfo:
                DisplayLevelInfoPopup();
                break;
        }

        //Flurry
        string flurryEventName = "Notification NavTo";
        Dictionary<string, string> eventCollected = new Dictionary<string, string>();
        eventCollected.Add("Type", notifType);
        eventCollected.Add("Screen", m_screenToShow.ToString());

        Flurry.logEvent(flurryEventName, eventCollected);

        //GA
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(notifType + " Notification").SetEventAction(flurryEventName));
        }

        // Clearing the target ends the pending navigation, so a later CollectClick does not
        // navigate again.
        m_screenToShow = ScreenNames.None;
    }

    /// <summary>
    /// Sends the Blink message by name, and only when the tutorial object exists and is active.
    /// </summary>
    void SendEventToTutorial()
    {
        if( null != m_tutorial &&  m_tutorial.activeSelf)
        {
            ObsatixLogger.Log("SlotGame ::  Blink message sent");
            m_tutorial.SendMessage("Blink");
        }
    }

    void SendTutorialStartEvent()
    {
        EnableTutorial(true);
        m_tutorial.SendMessage("RestartTutorial");
    }

    /// <summary>
    /// Restarts the tutorial only when the Help popup is current; otherwise it turns the tutorial
    /// flag off. The three calls are staggered by multiples of the last frame time so that help,
    /// menu and restart run in that order. At 60 fps the delays are about 0.017, 0.033 and 0.067 s.
    /// </summary>
    void StartTutorial()
    {
        if (m_currentPopUpType == PopUpType.Help)
        {
            ObsatixLogger.Log("SlotGame ::  StartTutorial :::::::::");
            Invoke("OnHelpClick", Time.deltaTime);
            Invoke("OnMenuClick", Time.deltaTime * 2);
            Invoke("SendTutorialStartEvent", Time.deltaTime * 4);
        }
        else
        {
            GameController.Instance.IsTutorialOn = false;
        }
        
    }



    /// <summary>
    /// Invoke target that defers the unlock popup while a screenshot is pending.
    /// </summary>
    void SetMachineUnlockPopupPending()
    {
        m_machineUnlockPending = true;
    }

    /// <summary>
    /// info must hold an int "Theme", an int "Unlock" and a string "FreeTime", or the casts throw.
    /// It is stored in m_machineUnlockInfo for ThemePlayNowClick before any early return. While a
    /// popup is already up, or a screenshot is pending, the method only marks the unlock popup as
    /// pending; in the screenshot case it does so 1.2 s later.
    /// </summary>
    void ShowMachineUnlockPopup(Dictionary<string, object> info)
    {
        ObsatixLogger.Log("SlotGame :: ShowMachineUnlockPopup");
        Theme theme = (Theme)((int)info["Theme"]);
        ThemeUnlockType unlockType = (ThemeUnlockType)(int)info["Unlock"];
        string freeTime = (string)info["FreeTime"];
        m_machineUnlockInfo = info;

        if (GameController.Instance.CurrentGameState == GameState.ShowingPopup)
        {
            m_machineUnlockPending = true;
            return;
        }
        if (IsScreenshotPending())
        {
            Invoke("SetMachineUnlockPopupPending", 1.2f);
            return;
        }
        
        // Records the previous popup so that ThemeLaterClick can reopen the lobby when that is
        // where the user came from.
        m_prevPopUpType = m_currentPopUpType;
        EnablePopup(PopUpType.UnlockTheme);
        m_machineUnlockPopupPrefab = Resources.Load("PopupPrefabs/MachineUnlockPopup") as GameObject;
        if (m_machineUnlockPopupPrefab == null)
        {
            ObsatixLogger.Log("SlotGame :: ShowMachineUnlockPopup :: Couldn't find m_machineUnlockPopup prefab in resource folder");
            return;
        }

        m_currentMachineUnlockPopupGO = Instantiate(m_machineUnlockPopupPrefab, m_machineUnlockPopupPrefab.transform.position, Quaternion.identity) as GameObject;

        m_currentMachineUnlockPopupGO.SetActive(true);

        m_currentMachineUnlockPopupGO.transform.FindChild("playbtn").GetComponent<Button>().m_onClickGO = gameObject;
        m_currentMachineUnlockPopupGO.transform.FindChild("closebtn").GetComponent<Button>().m_onClickGO = gameObject;

        if (m_machineUnlockPopup == null)
        {
            m_machineUnlockPopup = m_currentMachineUnlockPopupGO.GetComponent<MachineUnlockPopup>();
        }

        // The theme value is offset by one to index the icons, so theme 3 shows icon 2.
        m_machineUnlockPopup.ShowIcon((int)theme - 1);

        string titleText = "Hurray, New Slots!";
        string bodyText = "New Slots" + System.Environment.NewLine + "Unlocked!";
        string footerText = string.Empty;
        // TimeFree unlocks use different title and body texts, and when FreeTime is non-empty they
        // add a footer such as "(Ends <FreeTime>! )".
        if (unlockType == ThemeUnlockType.TimeFree)
        {
            titleText = "Hurray, Play Free!";
            bodyText = "New Slots" + System.Environment.NewLine + "FREE to PLAY";
            if(!string.IsNullOrEmpty(freeTime))
                footerText = "(Ends " + freeTime + "! )";
        }

        AudioManager.Instance.PlaySfx(AudioManager.SfxFile.Fireworks1, true);
        m_machineUnlockPopup.UpdateText(titleText, bodyText, footerText);
        // Raises the overlay order to 11 while this popup is up. ThemeLaterClick and
        // ThemePlayNowClick set it back to -1.
        SetPopupOverlayOrderID(11);

    }

    /// <summary>
    /// Later/close handler. It clears the popup and destroys the instance, and if the lobby was
    /// open before, it reopens the lobby and re-enables its buttons.
    /// </summary>
    void ThemeLaterClick()
    {
        ClearPopup();
        Destroy(m_currentMachineUnlockPopupGO);
        SetPopupOverlayOrderID(-1);
        if (m_prevPopUpType == PopUpType.Lobby)
        {

            m_prevPopUpType = PopUpType.None;
            EnablePopup(PopUpType.Lobby);
            m_lobbyPopupGO.SendMessage("EnableLobbyButtons");
        }
        Dictionary<string, string> eventDict = new Dictionary<string, string>();
        eventDict.Add("Name", "Close");
        Flurry.logEvent("Machine Unlocked Button Action", eventDict);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Machines").SetEventAction("New Machine Dialog").SetEventLabel("Close"));
        }
    }

    /// <summary>
    /// Popups in this class are opened through here. It records the type locally and on
    /// GameController and sets the ShowingPopup state, which ShowMachineUnlockPopup checks in order
    /// to defer itself. It also disables the HUD and other buttons behind the overlay.
    /// </summary>
    void EnablePopup(PopUpType popup)
    {
        m_currentPopUpType = popup;
        GameController.Instance.SetGameState(GameState.ShowingPopup);
        GameController.Instance.CurrentPopup = m_currentPopUpType;

        DisableHudBtns(true);
        SetDisabledStateForButtons(true);
        ShowPopupOverlay(true);

    }

    /// <summary>
    /// Play Now hands the stored unlock info to the lobby object by message, and the lobby decides
    /// on the theme switch. This method neither clears the popup nor destroys the instance.
    /// </summary>
    void ThemePlayNowClick()
    {
        SetPopupOverlayOrderID(-1);
        m_lobbyPopupGO.SendMessage("CheckThemeSwitch", m_machineUnlockInfo);
        Dictionary<string, string> eventDict = new Dictionary<string, string>();
        eventDict.Add("Name", "Play Now");
        Flurry.logEvent("Machine Unlocked Button Action", eventDict);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Machines").SetEventAction("New Machine Dialog").SetEventLabel("Play Now"));
        }

    }


    /// <summary>
    /// Shows the SessionM button only when the manager exists, is available, the user is not
    /// international and SessionM is active. Every other case falls through to hide it.
    /// </summary>
    void OnSessionMStateChange()
    {
        ObsatixLogger.Log("SlotGame::OnSessionMStateChange() called");

        if(SessionMManager.Instance != null)
        {
            if(SessionMManager.Instance.IsAvailable && !SessionMManager.Instance.IsInternationalUser && SessionMManager.Instance.IsSessionMActive())
            {
                ObsatixLogger.Log("SlotGame::OnSessionMStateChange() AVAILABLE & VALID USER. SHOW BUTTONS");
                m_sessionMBtn.SetActive(true);
                UpdateSessionMUnclaimedACHCount();
                return;
            }
        }
        else
        {
            ObsatixLogger.Log("SlotGame::OnSessionMStateChange() NULL SessionMManager.Instance");
        }

        ObsatixLogger.Log("SlotGame::OnSessionMStateChange() NOT AVAILABLE OR INVALID USER. HIDE BUTTONS");
        m_sessionMBtn.SetActive(false);
    }

    void OnSessionMActivityDismissed()
    {
        ObsatixLogger.Log("SlotGame::OnSessionMActivityDismissed() called");
        
        UpdateSessionMUnclaimedACHCount();
    }

    /// <summary>
    /// Chooses between the full overlay and the small banner. The overlay is used only when the
    /// M-point value reaches MPOINTS_LOWERLIMIT_FOR_POPUP and CanDisplaySessionMPopup allows it. A
    /// display that is already visible is dismissed first, so its texts are not overwritten while
    /// it is on screen.
    /// </summary>
    void OnSessionMAchDataReceived(IAchievementData achievementData)
    {
        if(achievementData != null)
        {
            // Check if already showing any ach popup/banner. if yes dismiss it first
            if(m_activeAchDisplayGO != null && m_activeAchDisplayGO.activeInHierarchy)
            {
                ObsatixLogger.Log("SlotGame::OnSessionMAchDataReceived - Recd while prev active. Dismissing older notification");
                DismissAchievementPopups();
            }

            if(achievementData.GetMpointValue() >= MPOINTS_LOWERLIMIT_FOR_POPUP)
            {
                if(CanDisplaySessionMPopup())
                {
                    m_activeAchDisplayGO = SessionMAchOverlayGO;
                }
                else
                {
                    // Try to show banner
                    ObsatixLogger.Log("SlotGame::OnSessionMAchDataReceived - Using small banner due to Popup not allowed");
                    m_activeAchDisplayGO = SessionMAchBannerGO;
                }
            }
            else
            {
                m_activeAchDisplayGO = SessionMAchBannerGO;
            }
            
            if(m_activeAchDisplayGO != null)
            {
                m_activeAchDisplayGO.GetComponent<SessionMBannerData>().m_achNameTextGO.GetComponent<TextMesh>().text = achievementData.GetName();
                m_activeAchDisplayGO.GetComponent<SessionMBannerData>().m_achRewardValueTextGO.GetComponent<TextMesh>().text = "+" + achievementData.GetMpointValue().ToString();
                // During a spin the display waits 3 s. CancelInvoke runs first so that only the
                // latest scheduled show remains, which means rapid achievements produce a single
                // delayed call.
                if(m_currentSlotAnim == SlotAnims.None) // Not spinning. we can display
                {
                    ShowSessionMAchievementPopup();
                }
                else // spinning. so wait for the spin to complete
                {
                    ObsatixLogger.Log("SlotGame::OnSessionMAchDataReceived - Popup Going To be Triggered with Delay");
                    CancelInvoke("ShowSessionMAchievementPopup");
                    Invoke("ShowSessionMAchievementPopup", 3.0f);
                }
            }
            else
            {
                ObsatixLogger.Log("SlotGame::OnSessionMAchDataReceived - Banner Object Not Found.");
            }
        }

        
    }

    /// <summary>
    /// Can return without showing anything: while a promo banner is active, or for the overlay when
    /// CanDisplaySessionMPopup refuses at this moment. NotifyPresented is sent only after the
    /// object has been activated.
    /// </summary>
    void ShowSessionMAchievementPopup()
    {
        if(PromoManager.Instance.IsPromoBannerActive())
        {
            // Do not call NotifyPresented because pop is not presented
            return;
        }

        if (m_activeAchDisplayGO == SessionMAchOverlayGO)
        {
            // Check for snapshot and show pending cases. because of which my popup may not be shown
            if(CanDisplaySessionMPopup())
            {
                EnablePopup(PopUpType.SessionMPopup);
            }
            else
            {
                return;
            }
        }

        // immediately set the game object active and then wait for the data rendering.
        m_activeAchDisplayGO.SetActive(true);
        // notify sessionM of the ACH presented
        if(SessionM.GetInstance() != null)
        {
            SessionM.GetInstance().NotifyPresented();
        }

        // Banners hide themselves after 6 s, whereas the overlay stays up until
        // DismissAchievementPopups is called.
        if(m_activeAchDisplayGO == SessionMAchBannerGO)
        {
            // Banner. so hide it in 6 seconds
            CancelInvoke("DismissAchievementPopups");
            Invoke("DismissAchievementPopups", 6.0f);
        }
        UpdateSessionMUnclaimedACHCountWithDelay();
    }

    /// <summary>
    /// Acts only on a visible display, so a second call does nothing. It cancels any pending
    /// auto-hide so that a manual dismiss is not followed by another one, calls
    /// OnSessionMPopupDismissed, then hides the object and notifies SessionM.
    /// </summary>
    public void DismissAchievementPopups()
    {
        ObsatixLogger.Log("SlotGame::DismissAchievementPopups called");
        if(m_activeAchDisplayGO != null && m_activeAchDisplayGO.activeInHierarchy)
        {
            //Means if i dismiss manually hide call can be triggered. Hence cancelling
            CancelInvoke("DismissAchievementPopups");

            OnSessionMPopupDismissed();

            m_activeAchDisplayGO.SetActive(false);
            // notify sessionM of the ACHPopup dismissed
            if(SessionM.GetInstance() != null)
            {
                SessionM.GetInstance().NotifyDismissed();
            }
        }
    }
}
