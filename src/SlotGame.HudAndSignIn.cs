/*
 * Handles the slot game's HUD and menu reactions. It covers deep-link actions from the what's-new
 * screen, the upgrade and date-error popups, ad and more-games callbacks, the welcome bonus
 * collect, the rotating HUD buttons and bars, sign-in and sign-out with a follow-up score sync,
 * and the Share, Help and Settings sub-menus. Most methods are reached by name through Invoke,
 * SendMessage, popup callback strings or manager events rather than direct calls. They share
 * m_currentPopUpType and m_prevPopUpType with the rest of the class, mirror each change into
 * GameController.Instance.CurrentPopup, and read the game state to decide whether newly shown
 * buttons start disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class SlotGame : MonoBehaviour
{
    /// <summary>
    /// Routes an action string from the what's-new screen. "MiniGame" launches the Match2Temple
    /// mini game, and strings containing "lobby_" are mapped to a machine and a welcome popup id.
    /// Any other string does nothing.
    /// </summary>
    private void OnWhatsNewButtonAction(string strAction)
    {
        if (strAction == "MiniGame")
        {
            // The lookup is guarded, so if the path is missing the screen still closes and the
            // mini game still launches.
            Transform whatsNewMGButton = m_currentWhatsNewGO.transform.Find("NewBonusGame/TryBtn/Button");
            if (whatsNewMGButton)
            {
                whatsNewMGButton.gameObject.SendMessage("DisableButton", true);
                whatsNewMGButton.parent.GetComponent<Animation>().enabled = false;
            }
            CloseWhatsNew();
            LaunchMiniGame(MiniGameType.Match2Temple, 0, true);
            GameController.Instance.m_bIsNewVersion = true;
        }
        else if (strAction.Contains("lobby_"))
        {
            // Deep-linked for MG or Theme
            int machineID = (int)MachineType.Invalid;
            // Both ids start at Invalid, and only the two recognised lobby strings change them.
            // Any other "lobby_" string fails the check below and leaves the what's-new screen
            // open.
            int welcomePopupId = (int)MachineType.Invalid;

            if (strAction == "lobby_bunnies_eggs")
            {
                machineID = (int)MachineType.BunniesNEggs;
                welcomePopupId = 2;
            }
            else if (strAction == "lobby_oriental_temple")
            {
                machineID = (int)MachineType.OrientalTemple;
                // This popup id is derived from the machine id: if OrientalTemple were 5, the
                // popup id would be 7. The bunnies entry uses the fixed id 2 instead.
                welcomePopupId = machineID + 2;
            }

            if (machineID != (int)MachineType.Invalid)
            {
                CloseWhatsNew();
                MachineDetails mdtls = m_lobbyPopupGO.GetComponent<LobbyScreen>().m_machineDetails[machineID];
                // An unlocked machine, permanently or by time, is switched to directly through the
                // lobby's OnThemeClick, which is skipped when it is already the current theme. A
                // locked or null entry opens the lobby with the welcome popup instead.
                if (null != mdtls && (mdtls.IsUnlocked || mdtls.IsUnlockedByTime))
                {
                    if (machineID != (int)GameSaveManager.Instance.Theme)
                    {
                        m_lobbyPopupGO.GetComponent<LobbyScreen>().SendMessage("OnThemeClick", machineID.ToString());
                    }
                }
                else
                {
                    ShowLobbyPopup(machineID.ToString(), welcomePopupId.ToString());
                    GameController.Instance.m_bIsNewVersion = true;
                }
            }
        }
    }

    /// <summary>
    /// Polls every 0.5 seconds for a pending launch ad. Each call re-schedules itself until the
    /// counter passes LAUNCH_COUNTER, so with a limit of 10 and a counter starting at 0 it runs 11
    /// times. The ad is shown only once the game state is Started. While AdsManager.Instance is
    /// null, polling simply continues until the limit.
    /// </summary>
    private void CheckLaunchPending()
    {
        m_launchCheckCounter++;
        if (LAUNCH_COUNTER >= m_launchCheckCounter)
        {
            Invoke("CheckLaunchPending", 0.5f);
        }

        if (null != AdsManager.Instance)
        {
            if (AdsManager.Instance.IsLaunchPending)
            {
                if (GameController.Instance.CurrentGameState == GameState.Started)
                {
                    AdsManager.Instance.ShowLaunchAd();
                }
            }
            else
            {
                // Cancels the call already queued earlier in this same pass, so polling stops as
                // soon as no launch ad is pending.
                CancelInvoke("CheckLaunchPending");
            }
        }
    }

    /// <summary>
    /// Shows the date-error popup with the date from GetHackTime, formatted as day, abbreviated
    /// month and four-digit year.
    /// </summary>
    private void ShowHackPopup()
    {
        ForceCloseUserTriggeredOpenPopup(false);

        // If a popup is still up after the force-close, the request is recorded in
        // m_hackPopupPending and nothing is shown now.
        if (GameController.Instance.CurrentGameState == GameState.ShowingPopup)
        {
            m_hackPopupPending = true;
            return;
        }

        m_hackPopupPending = false;
        EnablePopup(PopUpType.HackPopup);

        DateTime hackTime = GameStatsManager.Instance.GetHackTime();
        string strDate = hackTime.ToString("d MMM yyyy");

        string strMsg = string.Format("Full game benefits\n resume on {0}!\nIf this message is shown in\nerror, please contact support.", strDate);

        // The callback name HackOkayClick is sent back to this object, which clears the popup
        // state and closes the generic popup.
        m_genericPopup.ShowPopup(this.gameObject, "SCORE/DATE ERROR!", strMsg, "Okay", "HackOkayClick", GenericPopup.Theme.Theme3);
    }

    private void HackOkayClick()
    {
        ClearPopup();
        m_genericPopup.ClosePopup();
    }

    /// <summary>
    /// Shows the new-version prompt. force=true gives a single Update button, and otherwise Later
    /// and Update are offered. If CanLaunchNewPopupTask refuses, only m_upgradePending is set.
    /// </summary>
    private void ShowUpgradePopup(bool force)
    {
        if (!CanLaunchNewPopupTask(PopUpType.UpgradePopup))
        {
            m_upgradePending = true;
            return;
        }

        ObsatixLogger.Log("SlotGAme::ShowUpgradePopup - Showing New Version Popup. First ForceClose...");
        ForceCloseUserTriggeredOpenPopup(false);

        string strMsg = string.Format("Get the newest version {0} now!", ConfigManager.Instance.NewVersionNumber);

        string strWhatsNewData = ConfigManager.Instance.GetWhatsNewData();

        if (!string.IsNullOrEmpty(strWhatsNewData))
        {
            // The what's-new text goes directly in front with no separator, so any spacing must
            // come from the config data.
            strMsg = strWhatsNewData + strMsg;
        }

        EnablePopup(PopUpType.UpgradePopup);

        // Both the overlay order and the popup layer are raised to AlertTopmost. RemindLaterClick
        // and HandleBackForUpgrade later set the overlay back to Popup.
        SetPopupOverlayOrder("AlertTopmost");

        if (force)
        {
            m_genericPopup.ShowPopup(this.gameObject, "NEW VERSION", strMsg, "Update", "UpgradeClick", GenericPopup.Theme.Theme3);
        }
        else
        {
            m_genericPopup.ShowPopupWithtwoBtns(this.gameObject, "NEW VERSION", strMsg, "Later", "Update", "RemindLaterClick", "UpgradeClick", GenericPopup.Theme.Theme3);
        }
        m_genericPopup.SetPopupLayer("AlertTopmost");

        // Both flags are cleared once the prompt is shown; HandleBackForUpgrade sets them back to
        // true.
        m_upgradePending = false;
        ConfigManager.Instance.IsShowNewVerPrompt = false;
    }

    /// <summary>
    /// The Update button only opens the app link; it leaves the popup and its AlertTopmost overlay
    /// in place.
    /// </summary>
    private void UpgradeClick()
    {
        OpenAppLink();
    }

    private void RemindLaterClick()
    {
        SetPopupOverlayOrder("Popup");
        ClearPopup();
        m_genericPopup.ClosePopup();
    }

    /// <summary>
    /// Handles Back while the upgrade prompt is up. It closes the prompt like Later, re-arms
    /// m_upgradePending and IsShowNewVerPrompt so the prompt can be offered again, then shows the
    /// quit popup.
    /// </summary>
    private void HandleBackForUpgrade()
    {
        SetPopupOverlayOrder("Popup");
        ClearPopup();
        m_genericPopup.ClosePopup();

        m_upgradePending = true;
        ConfigManager.Instance.IsShowNewVerPrompt = true;
        ShowQuitPopup();
    }

    /// <summary>
    /// Each call adds the handlers with +=, so every extra call adds one more invocation per event.
    /// If the manager instance is null, nothing is subscribed. The same applies to the two
    /// registration methods below.
    /// </summary>
    private void RegisterGPSCallbacks()
    {
        if (null != GPServicesManager.Instance)
        {
            GPServicesManager.Instance.OnAchievementUnlocked += OnAchievementUnlock;
            GPServicesManager.Instance.OnGPSHideLoginForever += OnGPSHideForever;
        }
    }

    private void RegisterForChartboostEvents()
    {
        if (null != ChartBoostManager.Instance)
        {
            ChartBoostManager.Instance.OnMoreGamesClosed += OnMoreGamesClosed;
            ChartBoostManager.Instance.OnRewardVideoFinished += OnCBRewardVideoFinished;
        }
    }

    private void SetSMTrigger()
    {
        if (null != SessionMManager.Instance)
        {
            SessionMManager.Instance.OnAvailableStateChange += OnSessionMStateChange;
            SessionMManager.Instance.OnActivityDismissed += OnSessionMActivityDismissed;
            SessionMManager.Instance.OnNotifyUnclaimedAchDataUpdated += OnSessionMAchDataReceived;
        }
    }

    /// <summary>
    /// Runs when a reward video finishes. A positive candy amount animates the candy total, logs
    /// the earn with its location, caches another video for that location and reports an XP event.
    /// Zero or negative amounts are only written to the log.
    /// </summary>
    void OnCBRewardVideoFinished(ChartboostSDK.CBLocation location, int candy)
    {
        ObsatixLogger.Log("SlotGame::OnCBRewardVideoFinished - Location = " + location.ToString() + " Candy = " + candy);
        if (candy > 0)
        {
            UpdateTotalCandyTextWithAnimation(candy);
            Dictionary<string, string> screenParam = new Dictionary<string, string>();
            screenParam.Add("Location", location.ToString());
            Flurry.logEvent("Earn Candy - Reward Recd", screenParam);

            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                                                                .SetEventCategory("Earn Candy")
                                                                .SetEventAction("Earn Candy - Reward Recd"));
            }

            if (null != ChartBoostManager.Instance)
            {
                ChartBoostManager.Instance.CacheRewardVideo(location);
            }

            LevelManager.Instance.reportGameXPEvent(XPEventType.WatchVideo_CB);
        }
    }

    /// <summary>
    /// Closes the welcome popup and starts the first-session HUD: coin text, music, bonus requests,
    /// reports, and the tutorial button with its bounce and timed hide.
    /// </summary>
    private void OnWelcomeCollectClick()
    {
        ClearPopup();
        m_txtTotalCoinsGO.SetActive(true);
        PlaySlotGameBGMusic();

        m_welcomePopup.SetActive(false);

        if (null != GPServicesManager.Instance && GPServicesManager.Instance.IsLoggedIn)
        {
            // When signed in, one starting balance is added to the saved total, while
            // UpdateTotalCoinsText is passed twice the balance: with 1000, the save gains 1000
            // here and the text call gets 2000. When signed out, the text call gets just the
            // balance.
            GameSaveManager.Instance.TotalCoins += ConfigManager.Instance.StartingBalance;
            UpdateTotalCoinsText(ConfigManager.Instance.StartingBalance * 2);
        }
        else
        {
            UpdateTotalCoinsText(ConfigManager.Instance.StartingBalance);
        }

        // The delay is one frame's duration, so RequestFreeCoinsAndCandy runs after this handler
        // returns instead of inside it.
        Invoke("RequestFreeCoinsAndCandy", Time.deltaTime);

        DailyBonus.reportInstallBonus();

        PromoManager.Instance.reportGameEvent(GameEventType.WelcomeBonusCollect, 0L);

        m_btnTutorialHUDGO.SetActive(true);

        // The tutorial button starts disabled when a popup is showing and enabled otherwise.
        if (GameController.Instance.CurrentGameState == GameState.ShowingPopup)
        {
            m_btnTutorialHUDGO.SendMessage("DisableButton", true);
        }
        else
        {
            m_btnTutorialHUDGO.SendMessage("DisableButton", false);
        }

        // After 30 seconds the button hides itself with a toast, unless OnHUDTutorialClick cancels
        // that Invoke first.
        StartCoroutine(BounceHUDTutorialBtn());

        //Timed Toast
        Invoke("HideHUDTutorialBtnWithToast", 30f);

        //Branch Events
        if (BranchManager.Instance != null)
        {
            BranchManager.Instance.BranchRegisterEventWelcomeBonusCollected();
        }
    }

    /// <summary>
    /// Opens the more-games screen. From "Menu", the menu is remembered in m_prevPopUpType so
    /// OnMoreGamesClosed returns to it. From any other location, the game enters ShowingPopup with
    /// no previous popup, so closing returns to Started.
    /// </summary>
    private void OnMoreGamesClick(string btnLocation = "Menu")
    {
        // An open Share, Help or Settings sub-menu is hidden first and the current popup is reset
        // to Menu.
        if (CheckForSubMenuAndClose(m_currentPopUpType))
        {
            m_currentPopUpType = PopUpType.Menu;
            GameController.Instance.CurrentPopup = m_currentPopUpType;

            ObsatixLogger.Log("SubMenuClosed");
        }

        Dictionary<string, string> screenParam = new Dictionary<string, string>();
        screenParam.Add("Location", btnLocation);
        Flurry.logEvent("More Games Btn Pressed", screenParam);

        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                                                            .SetEventCategory("Menu")
                                                            .SetEventAction("More Games Btn Pressed"));
        }

        if (null != ChartBoostManager.Instance)
        {
            ObsatixLogger.Log("SlotGame :: OnMoreGamesClick");
            ChartboostSDK.CBLocation location = ChartboostSDK.CBLocation.Default;
            if (ChartBoostManager.Instance.HasMoreGames(location))
            {
                ObsatixLogger.Log("SlotGame :: OnMoreGamesClick - HasMoreGames true");
                if (btnLocation != "Menu")
                {
                    GameController.Instance.SetGameState(GameState.ShowingPopup);
                    m_prevPopUpType = PopUpType.None;
                }
                else
                {
                    m_prevPopUpType = m_currentPopUpType;
                }
                m_currentPopUpType = PopUpType.MoreApps;
                GameController.Instance.CurrentPopup = m_currentPopUpType;

                ChartBoostManager.Instance.ShowMoreGames(location);

                if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
                {
                    GAManager.Instance.m_googleAnalytics.LogScreen("More Apps Screen");
                }

                Flurry.logEvent("More Apps Screen");
            }
            else
            {
                // When nothing is ready, a cache request is made so a later tap may succeed, and
                // the player gets a toast.
                ChartBoostManager.Instance.CacheMoreGames(location);
                Toast.GetInstance.ShowToast("Not Available! Try again later..", 1f, 2f, 2f);
            }
        }
    }

    /// <summary>
    /// Acts only while MoreApps is the recorded popup. It returns to the menu or to Started
    /// according to m_prevPopUpType, then resets that field to None.
    /// </summary>
    private void OnMoreGamesClosed()
    {
        ObsatixLogger.Log("OnMoreGamesClosed Called m_currentPopUpType =" + m_currentPopUpType.ToString());
        if (m_currentPopUpType == PopUpType.MoreApps)
        {
            if (m_prevPopUpType == PopUpType.Menu)
            {
                m_currentPopUpType = PopUpType.Menu;
                GameController.Instance.CurrentPopup = m_currentPopUpType;
            }
            else
            {
                GameController.Instance.SetGameState(GameState.Started);
            }
            m_prevPopUpType = PopUpType.None;

            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogScreen("Main Game");
            }

            Flurry.logEvent("Main Game Screen");
        }
    }

    /// <summary>
    /// The timed hide is cancelled first so its toast cannot appear after the tutorial has started.
    /// </summary>
    private void OnHUDTutorialClick()
    {
        CancelInvoke("HideHUDTutorialBtnWithToast");
        m_btnTutorialHUDGO.SetActive(false);
        EnableTutorial(true);
        m_tutorial.SendMessage("StartTutorialFromHUD");
    }

    private void HideHUDTutorialBtnWithToast()
    {
        m_btnTutorialHUDGO.SetActive(false);
        Toast.GetInstance.ShowToast("Use Help Menu For Tutorial!", 1f, 2f, 2f);
    }

    /// <summary>
    /// Plays the bounce animation one second after starting and then every 4 seconds. The loop ends
    /// once the button is deactivated, either by a click or by the timed hide.
    /// </summary>
    IEnumerator BounceHUDTutorialBtn()
    {
        yield return new WaitForSeconds(1f);

        while (m_btnTutorialHUDGO.activeInHierarchy)
        {
            m_btnTutorialHUDGO.GetComponent<Animation>().Play();
            yield return new WaitForSeconds(4f);
        }
    }

    //HUD
    IEnumerator ToggleHUDBtns()
    {
        m_levelInfoBarHUDGO.SetActive(false);
        // Runs forever, ticking every 5 seconds. flipLevelInfo skips one tick after switching to
        // level info, so level info stays up for about 10 seconds and the bonus bar for about 5.
        // If neither bar is active, no switch happens.
        bool flipLevelInfo = true;

        while (true)
        {
            //Coins and Candy
            if (m_btnBee7EarnCoinHUDGO.activeInHierarchy)
            {
                // Whichever of the two buttons is active is swapped for the other, and its enabled
                // state follows the popup state. If neither is active, both stay hidden.
                m_btnBee7EarnCoinHUDGO.SetActive(false);
                m_btnMoreGamesHUDGO.SetActive(true);
                if (GameController.Instance.CurrentGameState == GameState.ShowingPopup)
                {
                    m_btnMoreGamesHUDGO.SendMessage("DisableButton", true);
                }
                else
                {
                    m_btnMoreGamesHUDGO.SendMessage("DisableButton", false);
                }
            }
            else if (m_btnMoreGamesHUDGO.activeInHierarchy)
            {
                m_btnMoreGamesHUDGO.SetActive(false);
                m_btnBee7EarnCoinHUDGO.SetActive(true);
                if (GameController.Instance.CurrentGameState == GameState.ShowingPopup)
                {
                    m_btnBee7EarnCoinHUDGO.SendMessage("DisableButton", true);
                }
                else
                {
                    m_btnBee7EarnCoinHUDGO.SendMessage("DisableButton", false);
                }
            }


            //Level Info, Bonus Timer
            if (flipLevelInfo)
            {
                if (m_bonusBarHUDGO.activeInHierarchy)
                {
                    StartCoroutine(SwitchHUDBars(m_levelInfoBarHUDGO));
                    flipLevelInfo = false;
                }
                else if (m_levelInfoBarHUDGO.activeInHierarchy)
                {
                    StartCoroutine(SwitchHUDBars(m_bonusBarHUDGO));
                }
            }
            else
            {
                flipLevelInfo = true;
            }
            yield return new WaitForSeconds(5f);
        }
    }

    /// <summary>
    /// Flips between the two HUD bars like a turning card. The outgoing bar turns about Y from 0 to
    /// past 90 degrees, then the incoming bar is shown at 90 and turned back to 0. At 60 fps each
    /// frame adds (int)(250 * 0.0167) = 4 degrees, so each half takes about 23 frames, plus the
    /// 0.25 s pause.
    /// </summary>
    IEnumerator SwitchHUDBars(GameObject GOtoSwitchTo)
    {
        // Before the pause the outgoing bar stays visible, and the incoming bar is hidden with its
        // rotation reset.
        if (GOtoSwitchTo == m_levelInfoBarHUDGO)
        {
            m_bonusBarHUDGO.SetActive(true);
            m_levelInfoBarHUDGO.SetActive(false);
            m_levelInfoBarHUDGO.GetComponent<RectTransform>().eulerAngles = Vector3.zero;
        }
        else if (GOtoSwitchTo == m_bonusBarHUDGO)
        {
            m_levelInfoBarHUDGO.SetActive(true);
            m_bonusBarHUDGO.SetActive(false);
            m_bonusBarHUDGO.GetComponent<RectTransform>().eulerAngles = Vector3.zero;

        }

        // When turning away from the bonus bar while no bonus timer is running, the collect button
        // plays its push-up animation first.
        if (GOtoSwitchTo == m_levelInfoBarHUDGO && !BonusManager.Instance.isTimerRuning)
        {
            m_bonusBarHUDGO.transform.FindChild("CollectButton").GetComponent<Animation>().Play("CollectPushUp");
        }

        yield return new WaitForSeconds(0.25f);

        for (int rot = 0; rot <= 90;)
        {
            if (GOtoSwitchTo == m_levelInfoBarHUDGO)
            {
                rot += (int)(250 * Time.deltaTime);
                m_bonusBarHUDGO.GetComponent<RectTransform>().eulerAngles = Vector3.up * rot;
            }
            else if (GOtoSwitchTo == m_bonusBarHUDGO)
            {
                rot += (int)(250 * Time.deltaTime);
                m_levelInfoBarHUDGO.GetComponent<RectTransform>().eulerAngles = Vector3.up * rot;
            }
            yield return null;
        }

        // At the halfway point the bars swap visibility. The incoming bar's button is enabled or
        // disabled to match the popup state, and the bonus bar's collect button is shown only when
        // no timer is running.
        if (GOtoSwitchTo == m_levelInfoBarHUDGO)
        {
            m_bonusBarHUDGO.SetActive(false);
            m_levelInfoBarHUDGO.SetActive(true);
            if (GameController.Instance.CurrentGameState == GameState.ShowingPopup)
            {
                m_levelInfoBarHUDGO.transform.FindChild("Collider").gameObject.SendMessage("DisableButton", true);
            }
            else
            {
                m_levelInfoBarHUDGO.transform.FindChild("Collider").gameObject.SendMessage("DisableButton", false);
            }

            m_levelInfoBarHUDGO.GetComponent<RectTransform>().eulerAngles = Vector3.up * 90f;
        }
        else if (GOtoSwitchTo == m_bonusBarHUDGO)
        {
            m_levelInfoBarHUDGO.SetActive(false);
            m_bonusBarHUDGO.SetActive(true);
            if (BonusManager.Instance.isTimerRuning)
            {
                m_bonusBarHUDGO.transform.FindChild("CollectButton").gameObject.SetActive(false);
            }
            else
            {
                m_bonusBarHUDGO.transform.FindChild("CollectButton").gameObject.SetActive(true);
                if (GameController.Instance.CurrentGameState == GameState.ShowingPopup)
                {
                    m_bonusBarHUDGO.transform.FindChild("CollectButton").gameObject.SendMessage("DisableButton", true);
                }
                else
                {
                    m_bonusBarHUDGO.transform.FindChild("CollectButton").gameObject.SendMessage("DisableButton", false);
                }
            }

            m_bonusBarHUDGO.GetComponent<RectTransform>().eulerAngles = Vector3.up * 90f;
        }

        // rot is applied after subtracting, so the last step can leave a small negative angle; for
        // example, 2 minus 4 gives -2.
        for (int rot = 90; rot >= 0;)
        {
            if (GOtoSwitchTo == m_levelInfoBarHUDGO)
            {
                rot -= (int)(250 * Time.deltaTime);
                m_levelInfoBarHUDGO.GetComponent<RectTransform>().eulerAngles = Vector3.up * rot;
            }
            else if (GOtoSwitchTo == m_bonusBarHUDGO)
            {
                rot -= (int)(250 * Time.deltaTime);
                m_bonusBarHUDGO.GetComponent<RectTransform>().eulerAngles = Vector3.up * rot;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Starts the purchase and disables the button until UpdateRemoveAdsPurchase reports back.
    /// Success hides the button and failure re-enables it.
    /// </summary>
    private void OnRemoveAdsClick()
    {
        StoreManager.Instance.Purchase(IAPItems.RemoveAds);
        m_RemoveAdsBtn.GetComponent<Button>().SendMessage("DisableButton", true);

        Flurry.logEvent("RemoveAds Btn Pressed");

        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                                                            .SetEventCategory("Menu")
                                                            .SetEventAction("RemoveAds Btn Pressed"));
        }
    }

    private void UpdateRemoveAdsPurchase(bool bSuccess)
    {
        if (bSuccess)
        {
            m_RemoveAdsBtn.SetActive(false);

        }
        else
        {
            m_RemoveAdsBtn.GetComponent<Button>().SendMessage("DisableButton", false);
        }
    }

    /// <summary>
    /// With a positive duration, the status object is hidden again after that many seconds. With 0,
    /// it stays as set.
    /// </summary>
    public void ShowAndHideLoadingStatusWithText(bool bShow, float duration = 0, string text = null)
    {
        StartCoroutine(ShowAndHideLoadingStatusWithTextCR(bShow, duration, text));
    }

    IEnumerator ShowAndHideLoadingStatusWithTextCR(bool bShow, float duration = 0, string text = null)
    {
        ShowOrHideLoadingStatusWithText(bShow, text);
        if (duration > 0)
        {
            yield return new WaitForSeconds(duration);
            m_LoadingStatusGO.SetActive(false);
        }
    }

    public void ShowOrHideLoadingStatusWithText(bool bShow, string text = null)
    {
        if (bShow)
        {
            m_LoadingStatusGO.SetActive(true);
        }
        else
        {
            m_LoadingStatusGO.SetActive(false);
        }

        // A null text keeps the previous label, and a non-null text replaces it even when hiding.
        if (text != null)
        {
            m_LoadingStatusGO.GetComponent<TextMesh>().text = text;
        }

    }

    /// <summary>
    /// Toggles sign-in from the menu button and logs either SignIn-Menu or SignOut-Menu. When
    /// Instance is null, it only writes to the log.
    /// </summary>
    private void OnGPSButtonClick()
    {
        ObsatixLogger.Log("SlotGame :: OnGPSButtonClick");
        if (null != GPServicesManager.Instance)
        {
            string btnClickEventStr = string.Empty;
            if (GPServicesManager.Instance.IsLoggedIn)
            {
                // Save Data
                ObsatixLogger.Log("SlotGame :: OnGPSButtonClick - Signing Out. Save Data First");
                // ParseLogOut is called while still signed in, before Logout.
                PlayerDataSyncManager.Instance.ParseLogOut();

                GPServicesManager.Instance.Logout();

                btnClickEventStr = "SignOut";

                ((Behaviour)m_GPSSignInBtn.GetComponent<Button>()).enabled = false;
                ShowOrHideLoadingStatusWithText(true, "Signing Out...");

                // The label reset and re-enable run on a fixed two-second delay, not on a logout
                // callback.
                Invoke("ActivateAndChangeSignInBtn", 2f);

            }
            else
            {
                ObsatixLogger.Log("SlotGame :: OnGPSButtonClick - Signing In");
                // The completion handler is subscribed before Login is called so a fast result is
                // not missed. The handler removes itself when it runs.
                GPServicesManager.Instance.OnGPSLoginComplete += HandleOnGPSLoginComplete;
                GPServicesManager.Instance.Login();

                btnClickEventStr = "SignIn";
            }

            Dictionary<string, string> loginParam = new Dictionary<string, string>();
            string strEvent = string.Format("{0}-Menu", btnClickEventStr);
            loginParam.Add("EventName", strEvent);
            Flurry.logEvent("GPS Login Events", loginParam);

            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                string strGWEvent = string.Format("GPS Btn Pressed - {0}", btnClickEventStr);
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                                                                .SetEventCategory("Menu")
                                                                .SetEventAction(strGWEvent));
            }
        }
        else
        {
            ObsatixLogger.Log("SlotGame:: OnGPSButtonClick :: GPServicesManager.Instance IS NULL");
        }
    }

    private void ActivateAndChangeSignInBtn()
    {
        ((Transform)(m_GPSSignInBtn.transform.GetChild(0))).GetComponent<TextMesh>().text = "Sign In";
        Toast.GetInstance.ShowToast("Signed Out Successfully!", 0.5f, 2f, 2f);

        ((Behaviour)m_GPSSignInBtn.GetComponent<Button>()).enabled = true;
        m_LoadingStatusGO.SetActive(false);
    }


    /// <summary>
    /// Waits 0.1 s, then checks connectivity with a 5000 timeout. With a connection it hides the
    /// status and banner ad and starts login through the same completion handler; otherwise it
    /// shows a no-internet toast.
    /// </summary>
    IEnumerator CheckInternetAndLogin()
    {
        yield return new WaitForSeconds(0.1f);

        if (D88Utils.IsConnectedToInternet("http://google.com", 5000))
        {
            ObsatixLogger.Log("SlotGame :: CheckInternetAndLogin::iOS: INTERNET ON. Calling GPServicesManager::Login");
            m_LoadingStatusGO.SetActive(false);

            if (null != AdsManager.Instance)
            {
                AdsManager.Instance.HideBannerAd();
            }

            GPServicesManager.Instance.OnGPSLoginComplete += HandleOnGPSLoginComplete;
            GPServicesManager.Instance.Login();
        }
        else
        {
            m_LoadingStatusGO.SetActive(false);
            Toast.GetInstance.ShowToast("No Internet! Try again later", 0.75f, 2f, 2f);
        }
    }

    /// <summary>
    /// Unsubscribes first so each Login gets one callback. Success is taken from either the flag or
    /// the current IsLoggedIn. On success the label becomes Sign Out and sync starts 0.1 s later;
    /// on failure IsWaitForLoginDataSyncOn is cleared.
    /// </summary>
    void HandleOnGPSLoginComplete(bool bSuccess)
    {
        GPServicesManager.Instance.OnGPSLoginComplete -= HandleOnGPSLoginComplete;
        if (bSuccess || GPServicesManager.Instance.IsLoggedIn)
        {
            ((Transform)(m_GPSSignInBtn.transform.GetChild(0))).GetComponent<TextMesh>().text = "Sign Out";
            Invoke("InitiateDataSync", 0.1f);
            //Branch Events
            if (BranchManager.Instance != null)
            {
                BranchManager.Instance.BranchRegisterEventLoggedIn();
            }
        }
        else
        {
            Toast.GetInstance.ShowToast("Sign-in Failed! Try again later", 0.75f, 2f, 2f);
            GameController.Instance.IsWaitForLoginDataSyncOn = false;
        }
    }

    private void InitiateDataSync()
    {
        // When IsHacker is set, no sync starts and no loading status is shown.
        if (GameStatsManager.Instance.IsHacker)
        {
            ObsatixLogger.Log("SlotGame ::InitiateDataSync()  - NOT INITIALIZING! HACKER");
            return;
        }

        ShowOrHideLoadingStatusWithText(true, "Syncing Scores");
        // The callback is assigned with =, replacing any earlier handler, before the sync starts.
        PlayerDataSyncManager.Instance.OnSyncCompleted = OnPlayerDataSyncCompleted;
        PlayerDataSyncManager.Instance.CheckAndSyncPlayerData();
    }

    /// <summary>
    /// On success, a toast is shown and the scene reloads 0.8 s later. On failure, the login wait
    /// is released and pending notifications and screens are shown. Either way the loading status
    /// is hidden.
    /// </summary>
    void OnPlayerDataSyncCompleted(bool bSuccess, DataSyncError errorCode)
    {
        ObsatixLogger.Log("SlotGame :: OnPlayerDataSyncCompleted:: bSuccess:" + bSuccess + " errorCode:" + errorCode.ToString());
        if (bSuccess)
        {
            Toast.GetInstance.ShowToast("Scores Synced Successfully!", 0.75f, 2f, 2f);
            Invoke("ReloadSlotGameAfterSync", 0.8f);
        }
        else
        {
            // A failure with DataSyncError.NoError shows no toast, but it still releases the wait and
            // shows any pending notifications and screens.
            if (errorCode != DataSyncError.NoError)
            {
                Toast.GetInstance.ShowToast(D88Utils.GetDataSyncErrorMsg(errorCode), 0.75f, 2f, 2f);
            }
            GameController.Instance.IsWaitForLoginDataSyncOn = false;
            GameController.Instance.TriggerPendingNotification();
            CheckAndShowPendingAchLBScreen();
        }

        m_LoadingStatusGO.SetActive(false);
    }

    private void ReloadSlotGameAfterSync()
    {
        ObsatixLogger.Log("SlotGame :: ReloadSlotGameAfterSync() called");
        Application.LoadLevel("SlotGame");
        // The wait flag is cleared only after the scene load is requested.
        GameController.Instance.IsWaitForLoginDataSyncOn = false;
    }

    /// <summary>
    /// Pairs with OnCloseDataSyncPopup: this hides the loading status while the sync popup is up,
    /// and closing the popup shows it again.
    /// </summary>
    public void ForceCloseAndEnableDataSyncPopup()
    {
        ForceCloseUserTriggeredOpenPopup(true);
        m_LoadingStatusGO.SetActive(false);
        EnablePopup(PopUpType.DataSyncPopup);
    }

    public void OnCloseDataSyncPopup()
    {
        ClearPopup();
        m_LoadingStatusGO.SetActive(true);
    }

    /// <summary>
    /// Opens, closes or swaps the Share, Help and Settings sub-menus, and only while a popup is
    /// showing. Any other type returns at once.
    /// </summary>
    private void HandleSubMenu(PopUpType type)
    {
        GameObject subMenu = null;

        switch (type)
        {
            case PopUpType.Share:
                subMenu = m_sharePopupGO;
                break;
            case PopUpType.Help:
                subMenu = m_helpPopupGO;
                break;
            case PopUpType.Settings:
                subMenu = m_settingsPopupGO;
                break;
        }

        if (subMenu == null)
        {
            return;
        }

        if (GameController.Instance.CurrentGameState == GameState.ShowingPopup)
        {
            // From Menu, the requested sub-menu opens. Tapping the open one closes it back to
            // Menu, and tapping another swaps them.
            if (m_currentPopUpType == PopUpType.Menu)
            {
                //Open
                subMenu.SetActive(true);
                m_currentPopUpType = type;
                GameController.Instance.CurrentPopup = m_currentPopUpType;
            }
            else if (m_currentPopUpType == type)
            {
                // Close
                if (m_currentPopUpType == PopUpType.Settings)
                {
                    // Settings gets HandleSubMenuClose before it is hidden, as in
                    // CheckForSubMenuAndClose.
                    m_settingsPopupGO.SendMessage("HandleSubMenuClose");
                }
                m_currentPopUpType = PopUpType.Menu;
                GameController.Instance.CurrentPopup = m_currentPopUpType;
                subMenu.SetActive(false);
            }
            else if (m_currentPopUpType != type)
            {
                // If the current popup is neither Menu nor a sub-menu, for example MoreApps, this
                // returns false and nothing opens.
                if (CheckForSubMenuAndClose(m_currentPopUpType))
                {
                    subMenu.SetActive(true);
                    m_currentPopUpType = type;
                    GameController.Instance.CurrentPopup = m_currentPopUpType;
                }
            }
        }
    }

    /// <summary>
    /// Returns true only for Share, Help or Settings, after hiding that sub-menu. Callers update
    /// m_currentPopUpType themselves.
    /// </summary>
    private bool CheckForSubMenuAndClose(PopUpType type)
    {
        bool bSubMenu = false;
        GameObject subMenu = null;

        switch (type)
        {
            case PopUpType.Share:
                subMenu = m_sharePopupGO;
                bSubMenu = true;
                break;
            case PopUpType.Help:
                subMenu = m_helpPopupGO;
                bSubMenu = true;
                break;
            case PopUpType.Settings:
                subMenu = m_settingsPopupGO;
                bSubMenu = true;
                break;
        }

        if (bSubMenu)
        {
            if(type == PopUpType.Settings)
            {
                m_settingsPopupGO.SendMessage("HandleSubMenuClose");
            }

            subMenu.SetActive(false);
        }

        return bSubMenu;
    }

    /// <summary>
    /// Share, Help and Settings clicks all toggle through HandleSubMenu, then log the press even
    /// when HandleSubMenu changed nothing.
    /// </summary>
    private void OnShareClick()
    {
        ObsatixLogger.Log("SlotGame:: OnShareClick :: ");
        HandleSubMenu(PopUpType.Share);
        Flurry.logEvent("Share Btn Pressed");

        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                                                            .SetEventCategory("Menu")
                                                            .SetEventAction("Share Btn Pressed"));
        }
    }

    private void OnHelpClick()
    {
        HandleSubMenu(PopUpType.Help);
        Flurry.logEvent("Help Btn Pressed");

        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                                                            .SetEventCategory("Menu")
                                                            .SetEventAction("Help Btn Pressed"));
        }
    }

    private void OnSettingsClick()
    {
        HandleSubMenu(PopUpType.Settings);
        Flurry.logEvent("Settings Btn Pressed");

        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                                                            .SetEventCategory("Menu")
                                                            .SetEventAction("Settings Btn Pressed"));
        }
    }
}
