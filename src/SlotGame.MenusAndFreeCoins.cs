/*
 * Runs the slot game's menu, profile, booster, achievement, leaderboard, free-coins and in-app
 * promo popups, and keeps the free-coins countdown banner up to date. Click handlers read the
 * shared game state held by GameController and the local m_currentPopUpType before they open or
 * close a popup. Opening paths call EnablePopup or set ShowingPopup, and closing paths call
 * ClearPopup. Achievement and leaderboard clicks go through a sign-in dialog when the player is
 * logged out, and m_pendingPopup records which screen to open once sign-in finishes. Most handlers
 * end by logging an event to Flurry and, when its manager and tracker exist, to Google Analytics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class SlotGame : MonoBehaviour
{
    /// <summary>
    /// Rate button handler. If a submenu is open inside the menu popup, CheckForSubMenuAndClose
    /// closes it, and the tracked popup falls back to Menu both here and in GameController. The
    /// menu itself still counts as open after that.
    /// </summary>
    public void OnRateUsClick()
    {
        if (CheckForSubMenuAndClose(m_currentPopUpType))
        {
            m_currentPopUpType = PopUpType.Menu;
            GameController.Instance.CurrentPopup = m_currentPopUpType;
            ObsatixLogger.Log("SubMenuClosed");
        }

        // Both analytics calls run before the store is opened. The Google Analytics call is
        // guarded because either the manager or its tracker object can be null.
        Flurry.logEvent("Rate Btn Pressed");
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogEvent(
                new EventHitBuilder().SetEventCategory("Menu")
                    .SetEventAction("Rate Btn Pressed"));

        OpenAppLink();
        // The coroutine is started by its string name, so a renamed CheckInternetAndRate fails
        // only at run time, not at compile time.
        StartCoroutine("CheckInternetAndRate");
    }

    private void OpenAppLink()
    {
        // Opens the game's listing through the Android market URI scheme rather than a web
        // address.
        Application.OpenURL("market://details?id=com.obsatix.carnivalslots");
    }

    #region ACHIEVEMENTS
    /// <summary>
    /// Reacts to an unlocked achievement. Outside auto-spin it schedules the button animation after
    /// 0.5 s and a rate-us-or-ad prompt after a possibly longer delay. During auto-spin neither is
    /// scheduled. The share step below runs in both cases.
    /// </summary>
    private void OnAchievementUnlock(Achievements Ach)
    {
        if (!m_autoSpinActive)
        {
            Invoke("PlayAchBtnAnimation", 0.5f);

            float delay = 0.5f;

            // The delay is passed by reference so UpdateDelayIfAnimActive can replace it. The
            // result applies only to the ad prompt; the button animation keeps its fixed 0.5 s.
            UpdateDelayIfAnimActive(ref delay);

            Invoke("ShowAdForAchUnlock", delay);
        }

        // OutOfLuck never triggers sharing. Every other achievement is stored in m_curAchUnlocked,
        // where the share slider reads it, and this happens even during auto-spin.
        if (Ach != Achievements.OutOfLuck)
        {
            m_curAchUnlocked = Ach;
            TriggerShareSlider(ShareType.Ach);
        }
    }

    /// <summary>
    /// Called through Invoke, so another popup may have opened by the time it fires, and in that
    /// case it does nothing. Otherwise an interstitial is tried only when ShowRateUsPopup returns
    /// false, so at most one of the two prompts appears.
    /// </summary>
    private void ShowAdForAchUnlock()
    {
        ObsatixLogger.Log("Showing Rate us Or Ad for Achievement");

        if (GameController.Instance.CurrentGameState == GameState.ShowingPopup)
            return;

        if (!ShowRateUsPopup())
            if (AdsManager.Instance != null)
                AdsManager.Instance.ShowInterstitialAd(IntAdsPlacement.ACHUnlock);
    }

    private void PlayAchBtnAnimation()
    {
        // The animation plays only when the achievements button object is active; a hidden button
        // is skipped.
        if (m_btnAchievementsGO.activeSelf)
        {
            m_btnAchievementsGO.GetComponent<Animation>().Play();
        }
    }
    #endregion

    #region Leader_Board
    private void PlayLbBtnAnimation()
    {
        // Plays the default clip of the leaderboard button's Animation component, with no
        // active-state check.
        m_btnLeaderBoardsGO.GetComponent<Animation>().Play();
    }

    #endregion

    #region helper functions

    /// <summary>
    /// Formats a number of seconds as HH:MM:SS with zero padding. Example: 3725 gives hr 1 and 125
    /// left, then min 2 and 5 left, so the result is "01:02:05". Hours are not capped: 360000
    /// seconds gives "100:00:00".
    /// </summary>
    string GetTimerText(int totalSec)
    {
        int hr = totalSec / (60 * 60);
        totalSec = totalSec % (60 * 60);
        int min = totalSec / 60;
        totalSec = totalSec % 60;
        // Hours and minutes get a trailing colon, but seconds are passed false so the string ends
        // without one.
        string timerString = string.Empty + GetTimerSpecificText(hr) + GetTimerSpecificText(min) + GetTimerSpecificText(totalSec, false);

        return timerString;
    }

    /// <summary>
    /// Shorthand overload that always appends a colon.
    /// </summary>
    string GetTimerSpecificText(int timerValue)
    {
        return GetTimerSpecificText(timerValue, true);
    }

    string GetTimerSpecificText(int timerValue, bool addColon)
    {
        string timerColon = string.Empty;

        if (addColon)
        {
            timerColon = ":";
        }

        // Values from 0 to 9 get a leading zero, so 7 becomes "07"; two or more digits are used as
        // they are.
        if (timerValue < 10)
        {
            return "0" + timerValue + timerColon;
        }

        return string.Empty + timerValue + timerColon;
    }

    /// <summary>
    /// Called through Invoke. SendMessage passes true to a DisableButton method on m_freeCoinsBtn's
    /// components, and with default options Unity logs an error if no component has that method.
    /// </summary>
    void DisableFreeClaimCoinsBtn()
    {
        m_freeCoinsBtn.SendMessage("DisableButton", true);
    }

    void EnableFreeClaimCoinsBtn()
    {
        m_freeCoinsBtn.SendMessage("DisableButton", false);
    }

    /// <summary>
    /// Refreshes the free-coins banner. While the cooldown runs it shows the countdown; once the
    /// cooldown reaches zero it shows the claim message. The active flag of
    /// m_freeCoinsTimerValueTxtGO acts as the state marker, so layout moves and button enable or
    /// disable happen only on the call where the state flips, not on every call.
    /// </summary>
    void UpdateFreeCoinsTimerText()
    {
        int remainingTime = GameStatsManager.Instance.GetSecondsLeftForFreeCoins();

        if (remainingTime > 0)
        {
            m_freeCoinsTimerStartTxt.text = "MORE <color=#c24144>FREE</color> COINS IN";
            if (!m_freeCoinsTimerIcon.activeSelf)
            {
                m_freeCoinsTimerIcon.SetActive(true);
            }
            // Entered only on the first countdown call after the claim state, because the value
            // text is still hidden then. It shows the text, moves the caption to x = -2.28, and
            // schedules disabling the claim button.
            if (!m_freeCoinsTimerValueTxtGO.activeSelf)
            {
                m_freeCoinsTimerValueTxtGO.SetActive(true);
                Vector3 tempPos = m_freeCoinsTimerStartTxtGO.transform.localPosition;
                tempPos.x = -2.28f;
                m_freeCoinsTimerStartTxtGO.transform.localPosition = tempPos;

                // The delay is five times the current frame's deltaTime, so the button is disabled
                // a few frames later rather than at once.
                Invoke("DisableFreeClaimCoinsBtn", 5 * Time.deltaTime);
            }

            // Updated on every call so the countdown ticks; with 59 seconds left it reads
            // "00:00:59".
            m_freeCoinsTimerValueTxt.text = GetTimerText(remainingTime);
        }
        else
        {
            // Runs once when the countdown ends, because the value text is deactivated at the end
            // of this block and the check then fails on later calls.
            if (m_freeCoinsTimerValueTxtGO.activeSelf)
            {
                m_freeCoinsTimerIcon.SetActive(false);
                m_freeCoinsTimerStartTxt.text = "<color=#7c4900>Claim Your Free Coins Now!</color>";
                Vector3 tempPos = m_freeCoinsTimerStartTxtGO.transform.localPosition;
                tempPos.x = -0.37f;
                m_freeCoinsTimerStartTxtGO.transform.localPosition = tempPos;

                // The claim button is re-enabled three frame durations later, while the value text
                // is hidden immediately.
                Invoke("EnableFreeClaimCoinsBtn", 3 * Time.deltaTime);
                m_freeCoinsTimerValueTxtGO.SetActive(false);
            }
        }
    }
    #endregion

    #region SlotGame_Code

    // out of coins buy button click
    private void OnOutOfCoinsBuyClick()
    {
        // Closes the out-of-coins popup first, which also clears popup state, and then opens the
        // coin store with a null argument.
        OnCloseOutOfCoinsClick();
        ShowCoinStorePopup(null);

        Flurry.logEvent("Add Coins Btn Pressed", new Dictionary<string, string>() { { "Placement", "Out of Coins" } });
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogEvent(
                new EventHitBuilder().SetEventCategory("Out of Coins")
                .SetEventAction("Out of Coins - Buy Btn Pressed"));
    }

    private void OnMoreFreeCoinsClick()
    {
        // When the Fyber manager is absent the offer wall is skipped, but the press is still
        // logged.
        if (null != FyberManager.Instance)
            FyberManager.Instance.LaunchOfferWall("Candy");

        Flurry.logEvent("Earn Candy Btn Pressed", new Dictionary<string, string>() { { "Placement", "Coin Store" } });
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("Earn Candy")
                .SetEventAction("Earn Candy Btn Pressed")
                .SetEventLabel("Coin Store"));
    }

    private void OnOOCBuyPromoPack()
    {
        // The purchase is started before the popup closes and before logging; this method does not
        // wait for the purchase result.
        StoreManager.Instance.Purchase(IAPItems.CoinPack3_50Disc);
        OnCloseOutOfCoinsClick();
        Flurry.logEvent("IAP Promo Btn Pressed", new Dictionary<string, string>() { { "Placement", "Out of Coins" }, { "PromoPack", "CoinPack3_2XPromo-OutOfCoins" } });
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogEvent(
                new EventHitBuilder().SetEventCategory("IAP Promo")
                .SetEventAction("IAP Promo Btn Pressed - CoinPack3_2XPromo-OOC")
                .SetEventLabel("Out of Coins"));
    }

    /// <summary>
    /// Badge tap: hides the badge, shows the combo popup, registers it as IAPPromoPopup, and tells
    /// GameController the offer was displayed.
    /// </summary>
    void OnNewUserCombo1BadgeClicked()
    {
        m_newUserCombo1PopupGO.SetActive(true);
        m_newUserComboBadgeGO.SetActive(false);
        EnablePopup(PopUpType.IAPPromoPopup);
        GameController.Instance.SetNewUserCombo1IAPDisplayed();

        Flurry.logEvent("IAP Promo Displayed", new Dictionary<string, string>() { { "Placement", "NewUserCombo1" }, { "PromoPack", IAPItems.NewUserCombo1.ToString() } });
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogEvent(
                new EventHitBuilder().SetEventCategory("IAP Promo")
                .SetEventAction("IAP Promo Displayed - NewUserCombo1")
                .SetEventLabel("NewUserCombo1"));
    }

    void OnNewUserCombo1CloseBtnClicked()
    {
        // Dismissing the badge only hides it. Unlike closing the opened popup, it does not call
        // NewUserCombo1IAPShowLater.
        m_newUserComboBadgeGO.SetActive(false);

        Flurry.logEvent("IAP Promo Badge Dismissed", new Dictionary<string, string>() { { "Placement", "NewUserCombo1" }, { "PromoPack", IAPItems.NewUserCombo1.ToString() } });
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogEvent(
                new EventHitBuilder().SetEventCategory("IAP Promo")
                .SetEventAction("IAP Promo Badge Dismissed - NewUserCombo1")
                .SetEventLabel("NewUserCombo1"));
    }

    void OnNewUserCombo1PopupClose()
    {
        CloseIAPPromoPopup();
        // Only the cancel path calls NewUserCombo1IAPShowLater; the purchase path below does not.
        GameController.Instance.NewUserCombo1IAPShowLater();

        Flurry.logEvent("IAP Promo Cancelled", new Dictionary<string, string>() { { "Placement", "NewUserCombo1" }, { "PromoPack", IAPItems.NewUserCombo1.ToString() } });
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogEvent(
                new EventHitBuilder().SetEventCategory("IAP Promo")
                .SetEventAction("IAP Promo Cancelled - NewUserCombo1")
                .SetEventLabel("NewUserCombo1"));
    }

    void OnNewUserCombo1Purchase()
    {
        // Starts the combo purchase, then closes the popup through the same helper the cancel path
        // uses.
        StoreManager.Instance.Purchase(IAPItems.NewUserCombo1);
        CloseIAPPromoPopup();

        Flurry.logEvent("IAP Promo Btn Pressed", new Dictionary<string, string>() { { "Placement", "NewUserCombo1" }, { "PromoPack", IAPItems.NewUserCombo1.ToString() } });
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogEvent(
                new EventHitBuilder().SetEventCategory("IAP Promo")
                .SetEventAction("IAP Promo Btn Pressed - NewUserCombo1")
                .SetEventLabel("NewUserCombo1"));
    }

    private void CloseIAPPromoPopup()
    {
        // Clears popup state first, then hides the combo popup object. Both the cancel and
        // purchase handlers rely on this order.
        ClearPopup();
        m_newUserCombo1PopupGO.SetActive(false);
    }

    private void CloseLevelUpPopup()
    {
        // Closing is delegated to LevelManager. The matching ClearPopup happens in
        // OnLevelUpPopupClosed.
        LevelManager.Instance.CloseRewardPopup();
    }

    private void CloseLevelInfoPopup()
    {
        // Delegates to LevelManager. Popup state is cleared separately in OnLevelInfoPopupClosed.
        LevelManager.Instance.CloseLevelInfoPopup();
    }
    
    /// <summary>
    /// Returns true if the level up popup was launched (now or after a delay), false otherwise
    /// </summary>
    public bool CheckAndDisplayLevelUpPopup()
    {
        bool levelUpPopupLaunched = false;
        if (CanLaunchNewPopupTask(PopUpType.LevelUpPopup))
        {
            ObsatixLogger.Log("SlotGame::CanDisplayLevelUpPopup - CanDisplay = true");
            // During auto-spin the popup is shown at once. Otherwise it waits 0.5 s, or the delay
            // from GetDelayForCurrentSlotAnim when a slot animation is playing. A true result
            // means only that a launch was scheduled, because ClosePopupsAndShowLevelUp checks
            // again.
            if (m_autoSpinActive)
            {
                ClosePopupsAndShowLevelUp();
            }
            else
            {
                float delay = 0.5f;
                if (m_currentSlotAnim != SlotAnims.None)
                    delay = GetDelayForCurrentSlotAnim();

                Invoke("ClosePopupsAndShowLevelUp", delay);
            }
            levelUpPopupLaunched = true;
        }
        else
        {
            ObsatixLogger.Log("SlotGame::CanDisplayLevelUpPopup - CanDisplay = false");
        }

        return levelUpPopupLaunched;
    }

    /// <summary>
    /// Can run later through Invoke, so it checks again whether a level-up popup may launch. If it
    /// may not, LevelManager is told the display is pending, so the level-up is deferred rather
    /// than lost.
    /// </summary>
    void ClosePopupsAndShowLevelUp()
    {
        if (CanLaunchNewPopupTask(PopUpType.LevelUpPopup))
        {
            // A level-up popup that is already current is left open. Any other popup opened by the
            // user is force-closed before the level-up popup is enabled.
            if (m_currentPopUpType != PopUpType.LevelUpPopup)
                ForceCloseUserTriggeredOpenPopup(false);
            EnablePopup(PopUpType.LevelUpPopup);
            LevelManager.Instance.DisplayLevelUpPopup();
        }
        else
        {
            LevelManager.Instance.SetLevelUpDisplayPending();
        }
    }

    void OnLevelUpPopupClosed()
    {
        // Resets the shared popup state after LevelManager closes the level-up reward popup.
        ClearPopup();
    }

    void DisplayLevelInfoPopup()
    {
        // Force-closes any user-opened popup and then lets LevelManager show the info popup; this
        // path makes no EnablePopup call.
        ForceCloseUserTriggeredOpenPopup(false);
        LevelManager.Instance.DisplayLevelInfoPopup();
    }

    void OnLevelInfoPopupClosed()
    {
        // Resets shared popup state once the level info popup has closed.
        ClearPopup();
    }

    private void OnEarnMoreFreeCoinsClick()
    {
        // Same flow as OnMoreFreeCoinsClick, but logged under the Out of Coins placement.
        if (null != FyberManager.Instance)
            FyberManager.Instance.LaunchOfferWall("Candy");

        Flurry.logEvent("Earn Candy Btn Pressed", new Dictionary<string, string>() { { "Placement", "Out of Coins" } });
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("Earn Candy")
                .SetEventAction("Earn Candy Btn Pressed")
                .SetEventLabel("Out of Coins"));
    }

    // free coins on click
    private void OnFreeCoinsClick()
    {
        // Ignores the tap while the cooldown still has seconds left, so coins are granted only
        // when it reaches zero or below.
        if (GameStatsManager.Instance.GetSecondsLeftForFreeCoins() > 0)
        {
            return;
        }

        int freeCoins = ConfigManager.Instance.FreeCoins;
        // The base amount is scaled by the tier multiplier. For example, a configured 1000 with a
        // multiplier of 3 credits 3000 coins.
        freeCoins *= LevelManager.Instance.GetCoinsRewardMultiplierByTier();

        GameSaveManager.Instance.TotalCoins += freeCoins;

        if (GPServicesManager.Instance != null)
            GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.FreeCoinsEarned, (uint)freeCoins);

        // Stores the claim moment as local DateTime.Now in GameStatsManager, which supplies the
        // seconds-left value checked at the top of this method.
        GameStatsManager.Instance.SetLastFreeCoinsEarnedTime(System.DateTime.Now);

        // Refreshes the coin display and passes the amount just added.
        UpdateTotalCoinsText(freeCoins);
        if (AdsManager.Instance != null)
            AdsManager.Instance.ShowInterstitialAd(IntAdsPlacement.FreeCoinsClaim);

        string logId = "Out of Coins - Free Coins Pressed";
        Flurry.logEvent(logId, new Dictionary<string, string>() { { "Coins", freeCoins.ToString() } });

        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogEvent(
                new EventHitBuilder().SetEventCategory("Out of Coins")
                .SetEventAction("Out of Coins - Free Coins Pressed")
                .SetEventLabel("Free Coins - " + freeCoins));
    }

    // close out of coins button click
    private void OnCloseOutOfCoinsClick()
    {
        // Hides the popup, refreshes the coin display with no amount, clears popup state, and then
        // reports the close to PromoManager with a value of 0.
        m_outOfCoinsPopupGO.SetActive(false);
        UpdateTotalCoinsText();
        ClearPopup();

        PromoManager.Instance.reportGameEvent(GameEventType.OutOfCoinsClosed, 0);
    }
    
    // menu button click
    private void OnMenuClick()
    {
        // Toggles the main menu. In Started state it opens the menu, switches the game to
        // ShowingPopup with Menu as current popup, and moves the menu button and its first child
        // to the Popup sorting layer. In ShowingPopup state it closes any submenu, hides the menu,
        // clears popup state and restores the HUD layer. The ShowingPopup branch does not check
        // which popup is current, and the tutorial event is sent whatever the state.
        ObsatixLogger.Log("SlotGame:: OnMenuClick :: ");

        if (GameController.Instance.CurrentGameState == GameState.Started)
        {
            m_menuPopupGO.SetActive(true);

            if (null != GPServicesManager.Instance)
            {
                // The first child's TextMesh label shows Sign Out when logged in and Sign In
                // otherwise. When the services manager is missing the label is left unchanged.
                if (GPServicesManager.Instance.IsLoggedIn)
                    m_GPSSignInBtn.transform.GetChild(0).GetComponent<TextMesh>().text = "Sign Out";
                else
                    m_GPSSignInBtn.transform.GetChild(0).GetComponent<TextMesh>().text = "Sign In";
            }
            else
            {
                ObsatixLogger.Log("SlotGame:: OnMenuClick :: GPServicesManager.Instance IS NULL");
            }

            ShowPopupOverlay(true);

            m_menuAnim.Play("MenuShow");
            GameController.Instance.SetGameState(GameState.ShowingPopup);
            m_currentPopUpType = PopUpType.Menu;
            GameController.Instance.CurrentPopup = m_currentPopUpType;

            m_btnMenuGO.GetComponent<Renderer>().sortingLayerName = "Popup";
            m_btnMenuGO.transform.GetChild(0).GetComponent<Renderer>().sortingLayerName = "Popup";

            Flurry.logEvent("Menu Btn Pressed");
            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
                GAManager.Instance.m_googleAnalytics.LogEvent(
                    new EventHitBuilder().SetEventCategory("Main Game")
                        .SetEventAction("Menu Btn Pressed"));
        }
        else if (GameController.Instance.CurrentGameState == GameState.ShowingPopup)
        {
            if (CheckForSubMenuAndClose(m_currentPopUpType))
            {
                m_currentPopUpType = PopUpType.Menu;
                GameController.Instance.CurrentPopup = m_currentPopUpType;
                ObsatixLogger.Log("SubMenuClosed");
            }

            m_menuAnim.Play("MenuHide");
            ClearPopup();
            m_btnMenuGO.GetComponent<Renderer>().sortingLayerName = "HUD";
            m_btnMenuGO.transform.GetChild(0).GetComponent<Renderer>().sortingLayerName = "HUD";

            // After the menu closes, an interstitial is tried only when no player-data fetch is in
            // progress. The rate-us prompt is offered only if no ad was shown.
            if (!PlayerDataSyncManager.Instance.IsFetchInProgress)
            {
                bool isAdShowing = false;
                if (AdsManager.Instance != null)
                    isAdShowing = AdsManager.Instance.ShowInterstitialAd(IntAdsPlacement.MenuClose);

                if (!isAdShowing)
                    ShowRateUsPopup();
            }
        }

        SendEventToTutorial();
    }

    void OnBoostMenuClick()
    {
        // Toggle: opens from Started state, and closes only when the booster menu is the current
        // popup. Any other state is ignored.
        if (GameController.Instance.CurrentGameState == GameState.Started)
        {
            ObsatixLogger.Log("SlotGame:: OnBoostMenuClick :: Opened");
            OpenBoosterMenu("Main Game");
        }
        else if (GameController.Instance.CurrentGameState == GameState.ShowingPopup && m_currentPopUpType == PopUpType.BoostMenu)
        {
            CloseBoosterMenu();

            PromoManager.Instance.reportGameEvent(GameEventType.BoosterMenuClosed, 0);
        }
    }

    private void OpenBoosterMenu(string placement)
    {
        EnablePopup(PopUpType.BoostMenu);
        // The same BoosterManager call is used here and in CloseBoosterMenu, so it works as a
        // toggle. Each open must be matched by exactly one close, or the menu and the popup state
        // fall out of step.
        BoosterManager.Instance.OpenCloseBoosterMenu();

        Flurry.logEvent("Boost Menu Open", new Dictionary<string, string>() { { "Placement", placement } });
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogEvent(
                new EventHitBuilder().SetEventCategory("Main Game")
                .SetEventAction("Boost Menu Open"));
    }

    private void CloseBoosterMenu()
    {
        ObsatixLogger.Log("SlotGame:: CloseBoosterMenu");
        BoosterManager.Instance.OpenCloseBoosterMenu();
        // The HUD overlay is refreshed before popup state is cleared, so it reflects whatever
        // booster was just chosen.
        UpdateBoosterMenuHud();
        ClearPopup();
    }

    void OnBoosterActivated()
    {
        // Activating a booster while the booster menu is open closes that menu and reports the
        // close, just as pressing the button would.
        if (GameController.Instance.CurrentGameState == GameState.ShowingPopup && m_currentPopUpType == PopUpType.BoostMenu)
        {
            CloseBoosterMenu();

            PromoManager.Instance.reportGameEvent(GameEventType.BoosterMenuClosed, 0);
        }
    }

    void UpdateBoosterMenuHud()
    {
        // Mirrors the active multiplier on the booster button. m_last_active_multiplier caches the
        // last shown type, with -1 meaning none, so once no multiplier is active the overlay is
        // cleared only once: animated out after showing "0" when that booster ran out, or cleared
        // at once if it still has stock.
        if (BoosterManager.Instance.GetActiveMultiplerData != null)
        {
            // The integer value of the multiplier type indexes m_MultiplierIconSprites, so the
            // array order must match the enum order.
            m_BoosterMenuBtn_Overlay_Sprite.GetComponent<SpriteRenderer>().sprite = m_MultiplierIconSprites[(int)BoosterManager.Instance.GetActiveMultiplerData.Type];
            m_BoosterMenuBtn_overlay_countText.gameObject.SetActive(true);
            m_BoosterMenuBtn_overlay_countText.text = BoosterManager.Instance.GetActiveMultiplerData.Quantity.ToString();
            m_last_active_multiplier = (int)BoosterManager.Instance.GetActiveMultiplerData.Type;
        }
        else if (m_last_active_multiplier != -1) // Last cached booster is not active
        {
            if (BoosterManager.Instance.GetMultipler((MultiplierType)m_last_active_multiplier).Quantity == 0)
            {
                if (m_BoosterMenuBtn_overlay_countText.gameObject.activeInHierarchy)
                {
                    m_BoosterMenuBtn_overlay_countText.text = "0";
                }

                StartCoroutine("AnimateAndTurnOffSpriteAfterDelayBoosterMenuHUD");
            }
            else
            {
                m_BoosterMenuBtn_Overlay_Sprite.GetComponent<SpriteRenderer>().sprite = null;
                m_BoosterMenuBtn_overlay_countText.gameObject.SetActive(false);
            }

            // Resetting to -1 makes later calls with no active multiplier skip this branch
            // entirely.
            m_last_active_multiplier = -1;
        }
    }

    IEnumerator AnimateAndTurnOffSpriteAfterDelayBoosterMenuHUD()
    {
        m_BoosterMenuBtn_overlay_countText.GetComponent<Animation>().Play();
        // Waits the clip length plus 0.1 s before clearing the icon and count, so a 0.5 s clip
        // clears after 0.6 s.
        yield return new WaitForSeconds(m_BoosterMenuBtn_overlay_countText.GetComponent<Animation>().clip.length + 0.1f);
        m_BoosterMenuBtn_Overlay_Sprite.GetComponent<SpriteRenderer>().sprite = null;
        m_BoosterMenuBtn_overlay_countText.gameObject.SetActive(false);
    }

    void OnProfileClick()
    {
        ObsatixLogger.Log("SlotGame::OnProfileClick() Opening Profile menu");

        // Toggle like the booster menu: opens from Started state, and closes only when the profile
        // menu is the current popup.
        if (GameController.Instance.CurrentGameState == GameState.Started)
        {
            EnablePopup(PopUpType.ProfileMenu);
            ProfileManager.Instance.OpenProfilePopup();

            Flurry.logEvent("Profile Open", new Dictionary<string, string>() { { "Placement", "Main Game" } });
            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
                GAManager.Instance.m_googleAnalytics.LogEvent(
                    new EventHitBuilder().SetEventCategory("Main Game")
                    .SetEventAction("Profile Open"));
        }
        else if (GameController.Instance.CurrentGameState == GameState.ShowingPopup && m_currentPopUpType == PopUpType.ProfileMenu)
        {
            CloseProfileMenu();
        }
    }

    void CloseProfileMenu()
    {
        ObsatixLogger.Log("SlotGame:: CloseProfileMenu() Closing Profile Menu");
        ProfileManager.Instance.CloseProfilePopup();
        // The profile popup is closed before popup state is cleared.
        ClearPopup();
    }

    void OpenStatsFromProfileMenu()
    {
        CloseProfileMenu();
        // The profile menu closes first, and stats open 0.3 s later through a coroutine, tagged
        // with the ProfileMenu placement.
        StartCoroutine(OpenStatsWithDelay(0.3f));
    }

    IEnumerator OpenStatsWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        OnStatsClick("ProfileMenu");
    }

    void OnAchievementsClick()
    {
        // Ignored while spinning or while a popup is shown. When logged in it opens the
        // achievements UI; otherwise it stores Achievements in m_pendingPopup and asks for
        // sign-in. The tutorial event and analytics still run when GPServicesManager is null.
        if (GameController.Instance.CurrentGameState == GameState.Spinning ||
            GameController.Instance.CurrentGameState == GameState.ShowingPopup)
            return;

        if (null != GPServicesManager.Instance)
        {
            if (GPServicesManager.Instance.IsLoggedIn)
            {
                ShowGPSAch();
            }
            else
            {
                m_pendingPopup = PopUpType.Achievements;
                ShowGPSLogin();
            }
        }

        SendEventToTutorial();

        Flurry.logEvent("Achievements Btn Pressed", new Dictionary<string, string>() { { "Placement", "Main Game" } });
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogEvent(
                new EventHitBuilder().SetEventCategory("Main Game")
                .SetEventAction("Achievements Btn Pressed")
                .SetEventLabel("Placement - Main Game"));
    }

    void OnGPSHideForever()
    {
        // Applies the same spinning and popup guard as the achievements button, but clears
        // m_pendingPopup. A successful login then opens no screen through
        // CheckAndShowPendingAchLBScreen.
        if (GameController.Instance.CurrentGameState == GameState.Spinning ||
            GameController.Instance.CurrentGameState == GameState.ShowingPopup)
            return;

        m_pendingPopup = PopUpType.None;
        ShowGPSLogin();
    }

    void ShowGPSLogin()
    {
        // Shows the overlay, sets ShowingPopup with GPSLogin as the current popup, and disables
        // the HUD buttons before the dialog appears.
        ShowPopupOverlay(true);

        GameController.Instance.SetGameState(GameState.ShowingPopup);
        m_currentPopUpType = PopUpType.GPSLogin;

        DisableHudBtns(true);
        SetDisabledStateForButtons(true);

        string body = "Sign-in for Achievements" + System.Environment.NewLine + "and Leaderboards!" +
            System.Environment.NewLine + "<size=70>Login Now?</size>";

        // The handler names are passed as strings together with this.gameObject, so CancelGPSLogin
        // and LoginGPS must keep exactly these names.
        m_genericPopup.ShowPopupWithtwoBtns(this.gameObject, "GET ONLINE!", body, "No", "Yes",
            "CancelGPSLogin", "LoginGPS", GenericPopup.Theme.Theme3);

        // Both log calls sit inside the Google Analytics check, so the Flurry event is skipped as
        // well when that manager or tracker is missing.
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            string logId = "GPS Dialog Displayed";
            Flurry.logEvent(logId);
            GAManager.Instance.m_googleAnalytics.LogEvent(
                new EventHitBuilder().SetEventCategory("GPS Dialog")
                .SetEventAction("GPS Dialog Displayed"));
        }
    }

    void CancelGPSLogin()
    {
        // Popup state is cleared before the dialog closes, and the pending screen is left as it
        // was.
        ClearPopup();
        m_genericPopup.ClosePopup();

        string logId = "GPS Button Action";
        Flurry.logEvent(logId, new Dictionary<string, string>() { { "Name", "No" } });

        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogEvent(
                new EventHitBuilder().SetEventCategory("GPS Dialog")
                .SetEventAction("GPS-No Btn"));
    }

    void LoginGPS()
    {
        ClearPopup();
        m_genericPopup.ClosePopup();

        if (null != GPServicesManager.Instance)
        {
            // The completion handler is subscribed before Login is called, so the completion event
            // has a listener when it fires.
            GPServicesManager.Instance.OnGPSLoginComplete += HandleOnGPSLoginComplete;
            GPServicesManager.Instance.Login();
        }

        string logId = "GPS Button Action";
        Flurry.logEvent(logId, new Dictionary<string, string>() { { "Name", "Yes" } });

        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogEvent(
                new EventHitBuilder().SetEventCategory("GPS Dialog")
                .SetEventAction("GPS-Yes Btn"));
    }

    void CheckAndShowPendingAchLBScreen()
    {
        // Opens whichever screen was waiting for sign-in and only then resets m_pendingPopup to
        // None. When nothing is pending it does nothing.
        if (m_pendingPopup == PopUpType.Leaderboards)
        {
            ShowGPSLB();
            m_pendingPopup = PopUpType.None;
        }
        else if (m_pendingPopup == PopUpType.Achievements)
        {
            ShowGPSAch();
            m_pendingPopup = PopUpType.None;
        }
    }

    void ShowGPSLB()
    {
        // The popup type is recorded only when ShowLeaderBoards returns true; otherwise popup
        // state stays unchanged. Unlike the callers, this method does not null-check
        // GPServicesManager.
        if (GPServicesManager.Instance.ShowLeaderBoards())
        {
            m_currentPopUpType = PopUpType.Leaderboards;
            GameController.Instance.CurrentPopup = m_currentPopUpType;

            // The SessionM action and the delayed update of unclaimed achievements run only when
            // that manager exists.
            if (null != SessionMManager.Instance)
            {
                SessionMManager.Instance.LogAction("visit lb");
                UpdateSessionMUnclaimedACHCountWithDelay();
            }

            Flurry.logEvent("Leaderboard Screen");
            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
                GAManager.Instance.m_googleAnalytics.LogScreen("Leaderboard Screen");
        }
    }

    void ShowGPSAch()
    {
        // Achievements is recorded as the current popup only when ShowAchievements returns true.
        if (GPServicesManager.Instance.ShowAchievements())
        {
            m_currentPopUpType = PopUpType.Achievements;
            GameController.Instance.CurrentPopup = m_currentPopUpType;

            Flurry.logEvent("Achievements Screen");
            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
                GAManager.Instance.m_googleAnalytics.LogScreen("Achievements Screen");
        }
    }

    void OnLeaderboardsClick()
    {
        // Mirrors OnAchievementsClick: blocked while spinning or while a popup is shown. If the
        // player is logged out, Leaderboards is stored as pending before the sign-in dialog opens.
        if (GameController.Instance.CurrentGameState == GameState.Spinning ||
            GameController.Instance.CurrentGameState == GameState.ShowingPopup)
            return;

        if (null != GPServicesManager.Instance)
        {
            if (GPServicesManager.Instance.IsLoggedIn)
            {
                ShowGPSLB();
            }
            else
            {
                m_pendingPopup = PopUpType.Leaderboards;
                ShowGPSLogin();
            }
        }

        SendEventToTutorial();

        Flurry.logEvent("Leaderboards Btn Pressed", new Dictionary<string, string>() { { "Placement", "Main Game" } });
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogEvent(
                new EventHitBuilder().SetEventCategory("Main Game")
                .SetEventAction("Leaderboards Btn Pressed")
                .SetEventLabel("Placement - Main Game"));
    }

    void OnClosePaytableClick()
    {
        // Hides the paytable, clears popup state, and logs the main game screen as viewed again.
        m_payTablePopupGO.SetActive(false);
        ClearPopup();
        Flurry.logEvent("Main Game Screen");
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            GAManager.Instance.m_googleAnalytics.LogScreen("Main Game");
    }
    #endregion
}
