/*
 * Handles the slot HUD between spins. When a spin ends, SetSpinState restores the buttons and
 * checks the coin balance. It then uses total or session spin counts to schedule ads, leaderboard
 * uploads, saves, winnings panels and reward-video banners. Most follow-ups go through Unity's
 * Invoke, which takes method names as strings and a fixed delay, so what appears on screen first
 * depends on those delays rather than on call order. Buttons are switched by sending a
 * DisableButton message to each active HUD object. OnApplicationPause handles returning from the
 * leaderboard or achievement screens and starting a new session, and CanLaunchNewPopupTask decides
 * whether a given popup type may open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GoogleMobileAds;

public partial class SlotGame : MonoBehaviour
{
    /// <summary>
    /// Shows the stats slider at irregular session spin counts, but only when no share slider is
    /// active, no promo banner is up and a slider manager exists in the scene.
    /// </summary>
    private void CheckForStatsSlider()
    {
        // SHOW SHARE STATS ONLY WHEN IT IS NOT ALREADY DISPLAYED AND ALSO WHEN THE PROMO BANNER IS NOT DISPLAYED
        int randomNum = GameConstants.IsTestModeOn() ? 2 : UnityEngine.Random.Range(8, 12);        
        // Fires when the count is one short of a multiple. With 10 that is spins 9, 19 and 29, and
        // with the test value 2 it is every odd count. Because the modulus is redrawn on each
        // call, the gap between showings varies.
        if (GameStatsManager.Instance.CurrSessionSpins % randomNum == (randomNum - 1) &&
             m_currShareType == ShareType.None && 
             PromoManager.Instance.IsPromoBannerActive() == false &&
            null != StatsSliderManager.Instance)
        {
            StatsSliderManager.Instance.ShowSliderItem();
        }  
    }

    /// <summary>
    /// Swaps the content of a slider that is already on screen without opening a new one.
    /// </summary>
    private void RefreshStatsSlider()
    {
        // Only when the existing statsslider is visible and we need to change the stats to new ACHIEVEMENT UNLOCKED, PROMO ACHIEVEMNTS/REWARDS CLAIMED, etc
        if (m_currShareType == ShareType.None && null != StatsSliderManager.Instance && StatsSliderManager.Instance.CheckAndHideSlider())
        {
            // Reached only when CheckAndHideSlider returns true. The && order means that call is
            // not made at all while a share is active or when no slider manager exists.
            StatsSliderManager.Instance.ShowSliderItem();       
        }
    }

    /// <summary>
    /// Uses the same one-below-a-multiple rule as the stats slider, with a modulus of 7 to 14
    /// (Range excludes 15). In test mode the modulus is 3, which triggers at session spins 2, 5, 8
    /// and so on.
    /// </summary>
    private void CheckAndTriggerPromo()
    {
        int randomNum = GameConstants.IsTestModeOn() ? 3 : UnityEngine.Random.Range(7, 15);        
        if (GameStatsManager.Instance.CurrSessionSpins % randomNum == (randomNum - 1))
        {
            PromoManager.Instance.ShowPromo();   
        }
    }

    private void StopPromoBanners()
    {
        PromoManager.Instance.StopPromoBanners(false);
    }   

    /// <summary>
    /// Clears the share reminder, stats slider and achievement popups before a promo banner so they
    /// don't stack, then reschedules the music restore.
    /// </summary>
    private void OnPromoBannerTriggerInHUD(float displayDuration = 10.0f)
    {
        HideShareReminder(false);
        if (null != StatsSliderManager.Instance)
        {
            // The return value is ignored here, since the slider is hidden whether or not it was
            // showing.
            StatsSliderManager.Instance.CheckAndHideSlider();
        }        
		DismissAchievementPopups();
        if (!AudioManager.Instance.SFXMuteStatus)
        {
			// Cancelling before rescheduling leaves only one ResetMusicVolume pending. With the
			// default 10 s, banners at 0 s and 4 s give one call at 14 s instead of calls at 10 s
			// and 14 s. Invoke finds the method by its name string, so renaming ResetMusicVolume
			// breaks this without a compile error.
			CancelInvoke("ResetMusicVolume");
            Invoke("ResetMusicVolume", displayDuration);
        }
    }    
    
    /// <summary>
    /// Runs when a spin finishes and turns its outcome into follow-up HUD work. The order is: state
    /// reset and button re-enable, then coin and ad checks, periodic saves, free-spin and auto-spin
    /// summaries, and finally the theme, level and reward checks.
    /// </summary>
    private void SetSpinState()
    {
        m_spinState = SpinState.None;     
        
        GameController.Instance.SetGameState(GameState.Started);

        // Buttons are re-enabled when no auto spin is running. While auto spin runs they are left
        // as they are, unless the current popup is RateUs or UnlockTheme.
        if (!m_autoSpinActive || m_currentPopUpType == PopUpType.RateUs || m_currentPopUpType == PopUpType.UnlockTheme)
        {
            SetDisabledStateForButtons(false);
            DisableHudBtns(false);
        }

        //If auto spin is not runing restore the status of pay lines & test pop up
        if (m_autoSpinActive == false)
        {
            int bettedLines = m_linesBet;
            int currentBettedAmountPerLine = m_betAmountPerLine; 
            // Total cost of the next spin; for example, 20 lines at 50 per line is 1000 coins.
            int totalBet = bettedLines * currentBettedAmountPerLine;
            
            // Running out of coins takes priority over the ad. With no free spins left and 999
            // coins against a 1000 bet, HandleOutOfCoins is scheduled and the every-tenth-spin ad
            // is skipped for that spin.
            if (m_freeSpinsAvailable <= 0 && GameSaveManager.Instance.TotalCoins < totalBet)
            {
                float showGap = 0.5f;
                // The 0.5 s gap is passed by reference so UpdateDelayIfAnimActive can change it
                // before it is used.
                UpdateDelayIfAnimActive(ref showGap);
                Invoke("HandleOutOfCoins", showGap);
            } 
            else if (GameStatsManager.Instance.TotalSpins % 10 == 0)
            {
                // Uses the lifetime spin count, so the interstitial comes on spins 10, 20, 30
                // across sessions. It appears only when auto spin is off and the player can afford
                // the next spin.
                ObsatixLogger.Log("Showing intermediate at 10");
                float showGap = 0.5f;
                UpdateDelayIfAnimActive(ref showGap);
                Invoke("ShowAdForSpins", showGap);
            }
        }  

        // On every fifth lifetime spin, scores are uploaded, PlayerPrefs are written to disk, and
        // data may be pushed to the server.
        if (GameStatsManager.Instance.TotalSpins % 5 == 0)
        {
            if (null != GPServicesManager.Instance)
            {
                GPServicesManager.Instance.UploadLeaderboardScores();
            }
            PlayerPrefs.Save();
            if (m_playLBAnim)
            {
                Invoke("PlayLbBtnAnimation", 0.5f);
            }
            // Flipping the flag plays the leaderboard button animation on every other fifth spin,
            // so once per ten spins. Whether that is 5, 15, 25 or 10, 20, 30 depends on the flag's
            // starting value.
            m_playLBAnim = !m_playLBAnim;
            // This is checked only inside the multiple-of-5 branch, so a server save needs
            // TotalSpins divisible by both numbers. With DataSyncSpins 20 it happens at 20, 40 and
            // 60, but with 7 only at 35 and 70.
            if(GameStatsManager.Instance.TotalSpins % ConfigManager.Instance.DataSyncSpins == 0)
            {
                PlayerDataSyncManager.Instance.SaveDataToServer();
            }
        }

        // SHOW AC win info during freeSpins - end
        if (m_isFreeSpin && m_freeSpinsAvailable == 0)
        {
            // Free spins have just run out, so the free-spin total is shown. GetWinningsText reads
            // m_freeSpinWinnings before it is zeroed on the line after, so these lines must stay
            // in this order.
            ActivateWinningsInfo();
            GetWinningsText(false);
            m_freeSpinWinnings = 0;
        }

        if (m_autoSpinsAvailable == 0)
        {
            if (m_autoSpinAdPending)
            {
                // The flag is cleared before the call, so the auto-spin stop ad is requested once
                // even if this method runs again with zero auto spins left.
                m_autoSpinAdPending = false;
                ShowADForAutoSpinStop();
            }
            if (m_autoSpinStatsPending)
            {
                // The default delay is two frames; the large win animations below get 0.8 s so the
                // summary does not appear over them.
                float displayDelay = Time.deltaTime * 2;
                if (m_currentSlotAnim != SlotAnims.None)
                {
                    if (m_currentSlotAnim == SlotAnims.Jackpot || m_currentSlotAnim == SlotAnims.MegaWin )
                    {
                        displayDelay = 0.8f;
                    }
                    else if (  m_currentSlotAnim == SlotAnims.BigWin || m_currentSlotAnim == SlotAnims.Freespin)
                    {
                        displayDelay = 0.8f;
                    }                                        
                }

                // DisplayAutoSpinsStats checks the pending flag again and waits for any winnings
                // panel already on screen, such as a free-spin total shown earlier in this same
                // call.
                Invoke("DisplayAutoSpinsStats", displayDelay);
            }
        }
 
        CheckThemeUnlockStatusWithDelay();
        LevelManager.Instance.CheckLevelData();
        // The reward-video banner and tell-a-friend slider are offered only from the third session
        // onwards.
        if (GameStatsManager.Instance.TotalSessions > 2)
        {
            CheckForFreeSpinsRewardVideo();
            CheckForShareTellAFriend();
        }
    }

    /// <summary>
    /// Triggers the tell-a-friend share slider at exactly session spins 18 and 41; every other
    /// count, including later ones, does nothing.
    /// </summary>
    private void CheckForShareTellAFriend()
    {   
        if (GameStatsManager.Instance.CurrSessionSpins == 18 ||
            GameStatsManager.Instance.CurrSessionSpins == 41)
        {
            TriggerShareSlider(ShareType.Tell_A_Friend);
        }
    }

    // Activate the WinningsInfo Text Anim
    private void ActivateWinningsInfo()
    {
        // Shows the winnings panel for a fixed 2 seconds. The other slot animations are hidden
        // while it is up and brought back by DeactivateWinningsInfo.
        m_winningsInfo.SetActive(true);
        Invoke("DeactivateWinningsInfo", 2f);
        DeactivateAllAnims(false);
    }

    // Deavtivate the WinningsInfo Text Anim
    private void DeactivateWinningsInfo()
    {
        m_winningsInfo.SetActive(false);
        // If a new spin has already started, the slot UI is not restored here.
        if (m_spinState != SpinState.Spining)
        {
            ActivateAnim(true);     // To display the SlotUIs if all the Anims are currently hidden from a just completed autospin/freespin info winanim display 
        }
    }

    // Callback from ucc for Auto Spin Winning Info
    private void DisplayAutoSpinsStats()
    {
        if (m_autoSpinStatsPending)
        {
            if (!m_winningsInfo.activeSelf)
            {
                // Clearing the flag when the panel is shown makes any later duplicate Invoke of
                // this method do nothing.
                m_autoSpinStatsPending = false;
                ActivateWinningsInfo();
                GetWinningsText(true);
            }
            else
            {
                // The panel is busy, for example with the 2 s free-spin total, so this retries
                // every second until it is free, as long as the flag stays set.
                Invoke("DisplayAutoSpinsStats", 1);
            }
        }
    }

    /// <summary>
    /// Fills the shared winnings panel with a title and the colored amount for either the auto-spin
    /// or the free-spin total. It does not show the panel itself.
    /// </summary>
    private void GetWinningsText(bool isAutoSpin)
    {
        string fmtTxt = string.Empty;
        long winAmt = 0;

        if (isAutoSpin)
        {
            // Set the Common Txt
            m_winningsInfoTxt.text = "<color=#ffc70f>Auto Spin Winnings</color>";
            winAmt = m_autoSpinWinnings;
            fmtTxt += "<color=#d8c882>";
        }
        else
        {
            m_winningsInfoTxt.text = "<color=#92ff00>Free Spin Winnings</color>";
            winAmt = m_freeSpinWinnings;
            fmtTxt += "<color=#98f49e>";
        }
        // A net loss is shown as a minus sign followed by the formatted absolute value. For
        // example, -1500 becomes "-" plus GetFormattedCurrency(1500), inside the color tag opened
        // above.
        if (winAmt < 0)
        {
            winAmt = 0 - winAmt;
            fmtTxt += "-";
        }
        
        fmtTxt += GetFormattedCurrency(winAmt) + "</color>";
        
        m_winningsInfoAmtTxt.text = fmtTxt;
        // Set the pos for the coin icon
        Vector3 pos = m_winningsInfoCoinIcon.localPosition;
        // Places the coin icon just past the text, at the renderer's bounds extent (half its
        // width) plus 0.5 units. The amount text is assigned first so the bounds match the new
        // value.
        pos.x = m_winningsInfoAmtTxt.GetComponent<Renderer>().bounds.extents.x + 0.5f;
        m_winningsInfoCoinIcon.localPosition = pos;
    }

    /// <summary>
    /// Decides whether to show the free-spins reward-video banner. It returns early if the banner
    /// is already visible, if either HUD offer badge is visible, or if no reward video is
    /// available. Otherwise it shows the banner at fixed session milestones or on a losing run.
    /// </summary>
    private void CheckForFreeSpinsRewardVideo()
    {
        if (m_fSRewardVideoGO.activeSelf && m_fSRewardVideoGO.activeInHierarchy)
        {
            return;
        }

        if ((m_newUserComboBadgeGO.activeSelf && m_newUserComboBadgeGO.activeInHierarchy) ||
            (m_bee7HUDBadgeGO.activeSelf && m_bee7HUDBadgeGO.activeInHierarchy))
        {
            return;
        }

        bool canShowVideo = false;

        if (null != AdsManager.Instance)
        {
            canShowVideo = AdsManager.Instance.IsFSRewardVideoAvailable();
        }

        if (!canShowVideo)
        {
            return;
        }

        // The milestones are session spin 13 and every multiple of 27 session spins; test mode
        // shortens these to 2 and 5.
        int sesSpins13 = 13;
        int totalSpins13 = 27;
        if (GameConstants.IsTestModeOn() == true)
        {
            sesSpins13 = 2;
            totalSpins13 = 5;
        }

        bool displayRV = false;
        if (GameStatsManager.Instance.CurrSessionSpins == sesSpins13 ||
            GameStatsManager.Instance.CurrSessionSpins % totalSpins13 == 0)
        {
            StatsRecord stats = GameStatsManager.Instance.GetCurSesStats();
            if (stats != null)
            {
                // At a milestone, the banner is offered only when the session is weak: no free
                // spins so far, or winnings under 25,000 at Tier1 or below, or under 250,000 above
                // Tier1. A null stats record means no banner.
                if ((stats._freeSpins == 0) ||
                    (LevelManager.Instance.CurrentTier <= PlayerLevelTier.Tier1 && stats._winnings < 25000) ||
                    (LevelManager.Instance.CurrentTier > PlayerLevelTier.Tier1 && stats._winnings < 250000))
                {
                    displayRV = true;
                }
            }
        }
        else if (GameStatsManager.Instance.CurrentLoseStreak == 5)
        {
            // Away from milestones, a lose streak of exactly 5 triggers it; counts of 6 or more do
            // not fire on this path.
            displayRV = true;
        }
        
        // SetActive(false) here also turns off a banner that was active itself but hidden by an
        // inactive parent.
        m_fSRewardVideoGO.SetActive(displayRV);
        
        if (displayRV)
        {
            LogRewardVideoEvents("Watch Video Banner Displayed", RewardType.Spins);
            // The banner is hidden again by HideFreeSpinsRV after 12 seconds.
            Invoke("HideFreeSpinsRV", 12f);
        }
    }

    private void ShowAdForSpins()
    {
        // Scheduled from SetSpinState on every tenth lifetime spin; nothing happens if no ads
        // manager exists.
        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.ShowInterstitialAd(IntAdsPlacement.Spins10);
        }
    }

    private void SetDisabledStateForBetButtons(bool disable)
    {
        // While free spins remain, requests to enable are ignored so the bet and line count stay
        // fixed; requests to disable always go through.
        if (m_freeSpinsAvailable > 0 && disable == false)
        {
            return;
        }
        if (m_btnIncreasePayLinesGO.activeSelf)
        {
            m_btnIncreasePayLinesGO.SendMessage("DisableButton", disable);
        }
        if (m_btnDecreasePayLinesGO.activeSelf)
        {
            m_btnDecreasePayLinesGO.SendMessage("DisableButton", disable);
        }
        
        if (m_btnIncreaseBetGO.activeSelf)
        {
            m_btnIncreaseBetGO.SendMessage("DisableButton", disable);
        }
        if (m_btnDecreaseBetGO.activeSelf)
        {
            m_btnDecreaseBetGO.SendMessage("DisableButton", disable);
        }
        
        // Every bet button is messaged only while active, but the bet-max button must also be
        // active in the hierarchy.
        if (m_btnBetMaxGO.activeSelf && m_btnBetMaxGO.activeInHierarchy)
        {
            m_btnBetMaxGO.SendMessage("DisableButton", disable);
        }
    }

    /// <summary>
    /// Sets the spin, pay table and session buttons, then the bet buttons. The spin button is never
    /// touched while auto spin is running, so it keeps whatever state auto spin left it in.
    /// </summary>
    private void SetDisabledStateForButtons(bool disable)
    {
        if (m_autoSpinActive == false)
        {
            if (m_btnSpinGO.activeSelf)
            {
                m_btnSpinGO.SendMessage("DisableButton", disable);

                //Reset button is required since we have crapped animations for Disable button state
                if (disable == false)
                {
                    // When enabling, the ResetButton coroutine resets the spin button three frames
                    // later to clear the visual left by the disabled state.
                    StartCoroutine(ResetButton(m_btnSpinGO, Time.deltaTime * 3));
                }
            }
        }       	
        
        if (m_btnPayTableGO.activeSelf)
        {
            m_btnPayTableGO.SendMessage("DisableButton", disable);
        }

        if (null != m_sessionMBtn && m_sessionMBtn.activeSelf)
        {
            m_sessionMBtn.SendMessage("DisableButton", disable);
        }
        
        SetDisabledStateForBetButtons(disable);
    }

    /// <summary>
    /// Sets the HUD menu buttons, then the popup-area buttons, badges and win animations, and
    /// finally the free-spin reward video and promo controls.
    /// </summary>
    private void DisableHudBtns(bool disable)
    {
        if (m_btnAchievementsGO.activeSelf)
        {
            m_btnAchievementsGO.SendMessage("DisableButton", disable);
        }
        
        if (m_btnLeaderBoardsGO.activeSelf)
        {
            m_btnLeaderBoardsGO.SendMessage("DisableButton", disable);
        }

        if (m_ProfileMenuBtn.activeSelf)
        {
            m_ProfileMenuBtn.SendMessage("DisableButton", disable);
        }

        if (m_btnMenuGO.activeSelf)
        {
            m_btnMenuGO.SendMessage("DisableButton", disable);
        }

        if (m_BoosterMenuBtn.activeSelf)
        {
            m_BoosterMenuBtn.SendMessage("DisableButton", disable);
        }
        
        if (m_CandyStoreBtnGO.activeSelf)
        {
            m_CandyStoreBtnGO.SendMessage("DisableButton", disable);
        }

        if (m_btnAddCoinsGO.activeSelf)
        {
            m_btnAddCoinsGO.SendMessage("DisableButton", disable);
        }      

        if (m_lobbyBtn.activeSelf)
        {
            m_lobbyBtn.SendMessage("DisableButton", disable);
        }
        
        if (m_miniGameHUDBtnGO.activeSelf)
        {
            m_miniGameHUDBtnGO.SendMessage("DisableButton", disable);
        }

        // For all the HUD buttons in the Popups
        if (disable == true)
        {
            // When disabling, the popup-area controls are reached only while a popup is showing;
            // the else branch always reaches them when enabling. Calling this with true in any
            // other game state leaves those controls as they were.
            if (GameController.Instance.CurrentGameState == GameState.ShowingPopup)
            {
                // Disable the HUD BTNS in the HUD POPUP
                if (m_btnMoreGamesHUDGO.activeSelf)
                {
                    m_btnMoreGamesHUDGO.SendMessage("DisableButton", disable);
                }
                if (m_btnBee7EarnCoinHUDGO.activeSelf)
                {
                    m_btnBee7EarnCoinHUDGO.SendMessage("DisableButton", disable);
                }

                // FindChild looks up a child of the badge by name, so renaming NewUserOfferBadge,
                // OfferBadge or Collider in the scene changes what these lines find.
                GameObject newUserComboBadgeAccessorGO = m_newUserComboBadgeGO.transform.FindChild("NewUserOfferBadge").gameObject;
                if (newUserComboBadgeAccessorGO.activeInHierarchy && newUserComboBadgeAccessorGO.activeSelf)
                {
                    newUserComboBadgeAccessorGO.SendMessage("DisableButton", disable);
                }

                GameObject bee7BadgeAccessorGO = m_bee7HUDBadgeGO.transform.FindChild("OfferBadge").gameObject;
                if (bee7BadgeAccessorGO.activeInHierarchy && bee7BadgeAccessorGO.activeSelf)
                {
                    bee7BadgeAccessorGO.SendMessage("DisableButton", disable);
                }

                if (m_statsBtn.activeInHierarchy && m_statsBtn.activeSelf)
                {
                    m_statsBtn.SendMessage("DisableButton", disable);
                }

                if (BonusManager.Instance.m_bonusCollectButtonGO.activeInHierarchy && BonusManager.Instance.m_bonusCollectButtonGO.activeSelf)
                {
                    BonusManager.Instance.m_bonusCollectButtonGO.SendMessage("DisableButton", disable);
                }

                if (BonusManager.Instance.m_candyEarButtonGO.activeInHierarchy && BonusManager.Instance.m_candyEarButtonGO.activeSelf)
                {
                    BonusManager.Instance.m_candyEarButtonGO.SendMessage("DisableButton", disable);
                }

                GameObject levelColliderAccessorGO = m_levelInfoBarHUDGO.transform.FindChild("Collider").gameObject;
                if (levelColliderAccessorGO.activeInHierarchy && levelColliderAccessorGO.activeSelf)
                {
                    levelColliderAccessorGO.SendMessage("DisableButton", disable);
                }

                if (m_btnSpinStopGO.activeInHierarchy && m_btnSpinStopGO.activeSelf)
                {
                    m_btnSpinStopGO.SendMessage("DisableButton", disable);
                }

                //Included tutorial button in the hud
                if (m_btnTutorialHUDGO.activeInHierarchy && m_btnTutorialHUDGO.activeSelf)
                {
                    m_btnTutorialHUDGO.SendMessage("DisableButton", disable);
                }

                if (ThemeSpecificHandler.Instance != null && 
                    ThemeSpecificHandler.Instance.m_gamebleHUDBtn.activeInHierarchy && 
                    ThemeSpecificHandler.Instance.m_gamebleHUDBtn.activeSelf)
                {
                    ThemeSpecificHandler.Instance.m_gamebleHUDBtn.SendMessage("DisableButton", disable);
                }

                if (NewYearJackpotLogic.Instance != null)
                {
                    // This button is set through a method call rather than a message, and only
                    // when that logic object exists in the scene.
                    NewYearJackpotLogic.Instance.DisableNYBallBtn(disable);
                }

                if (m_jackPotAnimGO.activeInHierarchy && m_jackPotAnimGO.activeSelf)
                {
                    m_jackPotAnimGO.SendMessage("DisableButton", disable);
                }

                if (m_megaWinAnimGO.activeInHierarchy && m_megaWinAnimGO.activeSelf)
                {
                    m_megaWinAnimGO.SendMessage("DisableButton", disable);
                }
            }
        }
        else
        {
            // Disable the HUD BTNS in the HUD POPUP
            if (m_btnMoreGamesHUDGO.activeSelf)
            {
                m_btnMoreGamesHUDGO.SendMessage("DisableButton", disable);
            }
            if (m_btnBee7EarnCoinHUDGO.activeSelf)
            {
                m_btnBee7EarnCoinHUDGO.SendMessage("DisableButton", disable);
            }

            // The same controls as in the disable branch, listed again so that enabling does not
            // depend on the game state.
            GameObject newUserComboBadgeAccessorGO = m_newUserComboBadgeGO.transform.FindChild("NewUserOfferBadge").gameObject;
            if (newUserComboBadgeAccessorGO.activeInHierarchy && newUserComboBadgeAccessorGO.activeSelf)
            {
                newUserComboBadgeAccessorGO.SendMessage("DisableButton", disable);
            }

            GameObject bee7BadgeAccessorGO = m_bee7HUDBadgeGO.transform.FindChild("OfferBadge").gameObject;
            if (bee7BadgeAccessorGO.activeInHierarchy && bee7BadgeAccessorGO.activeSelf)
            {
                bee7BadgeAccessorGO.SendMessage("DisableButton", disable);
            }

            if (m_statsBtn.activeInHierarchy && m_statsBtn.activeSelf)
            {
                m_statsBtn.SendMessage("DisableButton", disable);
            }

            if (BonusManager.Instance.m_bonusCollectButtonGO.activeInHierarchy && BonusManager.Instance.m_bonusCollectButtonGO.activeSelf)
            {
                BonusManager.Instance.m_bonusCollectButtonGO.SendMessage("DisableButton", disable);
            }

            if (BonusManager.Instance.m_candyEarButtonGO.activeInHierarchy && BonusManager.Instance.m_candyEarButtonGO.activeSelf)
            {
                BonusManager.Instance.m_candyEarButtonGO.SendMessage("DisableButton", disable);
            }

            GameObject levelColliderAccessorGO = m_levelInfoBarHUDGO.transform.FindChild("Collider").gameObject;
            if (levelColliderAccessorGO.activeInHierarchy && levelColliderAccessorGO.activeSelf)
            {
                levelColliderAccessorGO.SendMessage("DisableButton", disable);
            }

            if (m_btnSpinStopGO.activeInHierarchy && m_btnSpinStopGO.activeSelf)
            {
                m_btnSpinStopGO.SendMessage("DisableButton", disable);
            }

            //Included tutorial button in the hud
            if (m_btnTutorialHUDGO.activeInHierarchy && m_btnTutorialHUDGO.activeSelf)
            {
                m_btnTutorialHUDGO.SendMessage("DisableButton", disable);
            }

            if (ThemeSpecificHandler.Instance != null &&
                ThemeSpecificHandler.Instance.m_gamebleHUDBtn.activeInHierarchy &&
                ThemeSpecificHandler.Instance.m_gamebleHUDBtn.activeSelf)
            {
                ThemeSpecificHandler.Instance.m_gamebleHUDBtn.SendMessage("DisableButton", disable);
            }

            if (NewYearJackpotLogic.Instance != null)
            {
                NewYearJackpotLogic.Instance.DisableNYBallBtn(disable);
            }

            if (m_jackPotAnimGO.activeInHierarchy && m_jackPotAnimGO.activeSelf)
            {
                m_jackPotAnimGO.SendMessage("DisableButton", disable);
            }

            if (m_megaWinAnimGO.activeInHierarchy && m_megaWinAnimGO.activeSelf)
            {
                m_megaWinAnimGO.SendMessage("DisableButton", disable);
            }
        }

        //Disable in game buttons
        DisableFreeSpinRV(disable);
        // The free-spin reward video and promo controls follow the same flag in both directions.
        PromoManager.Instance.DisablePromo(disable);
    }
    
    /// <summary>
    /// Shows or hides the tutorial. Showing is refused mid-spin, and in that case
    /// SendEventToTutorial is not scheduled either. Hiding is always allowed.
    /// </summary>
    private void EnableTutorial(bool enable)
    {
        // DC-53 - Fix - do not show tutorial when in between spins
        if (m_spinState == SpinState.Spining && enable)
        {
            return;
        }
        if (null != m_tutorial)
        {
            m_tutorial.SetActive(enable);
        }
		// Scheduled one second later whether or not m_tutorial exists.
		Invoke("SendEventToTutorial",1f);
    }
    
    /// <summary>
    /// Unity calls this with true when the app goes to the background and false when it returns.
    /// Pausing only dismisses achievement popups. Resuming handles returns from the leaderboard or
    /// achievement screens and the start of a new session.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            DismissAchievementPopups();
            return;
        }

        #region [Trigger Leaderboards/Achievements/Ad]
        //This event is triggered once user comes back to game from LeaderBoators
        //You have to show rate us app pop up here
        if (m_currentPopUpType == PopUpType.Leaderboards)
        {
            // Back from the leaderboard screen, an interstitial is tried first. The rate-us popup
            // is shown only when ShowInterstitialAd returns false.
            bool triggerVideoAd = false;
            if (AdsManager.Instance != null)
            {
                triggerVideoAd = AdsManager.Instance.ShowInterstitialAd(IntAdsPlacement.LBClose);
            }

            // DC-288 - This callback is received multiple times - reset the popup once the popup has been triggered and marked status as completed
            m_currentPopUpType = PopUpType.None;
            // Both the local and the controller popup state are cleared before anything is shown.
            // A repeated resume callback then skips both branches instead of showing the ad or
            // rate-us again.
            GameController.Instance.CurrentPopup = m_currentPopUpType;
            if (GAManager.Instance != null && GAManager.Instance.m_googleAnalytics != null)
            {
                GAManager.Instance.m_googleAnalytics.LogScreen("Main Game");
            }
            Flurry.logEvent("Main Game Screen");
 
            if (!triggerVideoAd)
            {               
               ShowRateUsPopup();
            }
        }
        //This event is triggered once user comes back to game from Achievements
        //You have to show rate us app pop up here
        else if (m_currentPopUpType == PopUpType.Achievements)
        {
            // Same flow for the achievements screen, using the ACHClose ad placement.
            bool triggerVideoAd = false;
            if (AdsManager.Instance != null)
            {
                triggerVideoAd = AdsManager.Instance.ShowInterstitialAd(IntAdsPlacement.ACHClose);
            }
            // DC-288 - This callback is received multiple times - reset the popup once the popup has been triggered and marked status as completed
            m_currentPopUpType = PopUpType.None;
            GameController.Instance.CurrentPopup = m_currentPopUpType;
            if (GAManager.Instance != null && GAManager.Instance.m_googleAnalytics != null)
            {
                GAManager.Instance.m_googleAnalytics.LogScreen("Main Game");
            }
            Flurry.logEvent("Main Game Screen");

            if(!triggerVideoAd)
            {               
                 ShowRateUsPopup();
            }
        }
        #endregion [Trigger Leaderboards/Achievements/Ad]

        // Game Session Val Changed
	    if (ConfigManager.Instance.IsNewSessionStarted() == true)
        {
            // Re-login to GPS on start of new session
            ObsatixLogger.Log("SlotGame::OnApplicationPause - New Session Started ...");
            if (null != GPServicesManager.Instance)
            {
                if (GPServicesManager.Instance.IsLoggedIn == true)
                {
                    ObsatixLogger.Log("SlotGame::OnApplicationPause - GPSSManager::IsLoggedIn = TRUE. Calling GPS Login/DataSync Again");
                    // While this flag is set, CanLaunchNewPopupTask holds back the loyalty,
                    // upgrade, what's-new, daily bonus, level-up, sale and special reward popups.
                    // The completion handler is attached before Login so a completion raised
                    // during that call is not missed.
                    GameController.Instance.IsWaitForLoginDataSyncOn = true;
                    GPServicesManager.Instance.OnGPSLoginComplete += HandleOnGPSLoginComplete;
                    GPServicesManager.Instance.Login();
                }
                else if (GPServicesManager.Instance.IsPreviousGPSLoginSuccessful() == true)
                {
                    // Only logs; no login is started on this path.
                    ObsatixLogger.Log("SlotGame::OnApplicationPause - GPSSManager::IsPreviousGPSLoginSuccessful = TRUE. Calling Login Again");
                }
            }

            // Runs for every new session, whether or not a login was started above.
            PerformNewSessionTriggers();
        }
    }

    /// <summary>
    /// Restarts per-session work after a resume. This covers the more-games cache, the analytics
    /// session and screen logging, the ads session, the version check, the hacked-device flag, the
    /// daily bonus and the free coin and candy request.
    /// </summary>
    private void PerformNewSessionTriggers()
    {
        // Reload Chartboost cache
        if (null != ChartBoostManager.Instance)
        {
            ChartBoostManager.Instance.CacheMoreGames(ChartboostSDK.CBLocation.Default);
        }
        // Log time to Google Analytics
        if (GAManager.Instance != null && GAManager.Instance.m_googleAnalytics != null)
        {
            GAManager.Instance.m_googleAnalytics.StartSession();
            GAManager.Instance.m_googleAnalytics.LogScreen("Main Game");
            if (null != GameSaveManager.Instance)
            {
                // Underscores in the theme enum name become spaces, so a value written A_B is
                // logged as "A B" in both analytics calls.
                string machinesPlayed = GameSaveManager.Instance.Theme.ToString().Replace("_", " ");
                GAManager.Instance.m_googleAnalytics.LogEvent(new
                            EventHitBuilder()
                            .SetEventCategory("Machines")
                            .SetEventAction("Machine Played")
                            .SetEventLabel(machinesPlayed));
                // Log Flurry Event
                Flurry.logEvent("Machine Played", new Dictionary<string, string>() { { "Name", machinesPlayed } });
            }
        }
        if (null != AdsManager.Instance)
        {
            AdsManager.Instance.StartSession();
        }

        // Message displayed based on application version - Don not reset the value coz we need check for new version on lobby screen
        CheckNewVersion();
    
        //Is cracked device
        if (GameStatsManager.Instance.IsHacker)
        {
            // Only marks the hack popup as pending; it is shown elsewhere.
            m_hackPopupPending = true;
        }

        // Log Game screen
        Flurry.logEvent("Main Game Screen");
        // Check for DailyBonus once again
        if (DailyBonus.ShouldLaunch())
        {
            CheckAndLaunchDailyBonus();
        }

        // Deferred by one frame's duration rather than called directly.
        Invoke("RequestFreeCoinsAndCandy", Time.deltaTime);
        InitializeFakeWinCheckCounter();

        //ACHIEVEMENTS-MISSION
        UpdateSessionMUnclaimedACHCount();
    }

    /// <summary>
    /// Gate for opening a popup of the given type: true lets the request go ahead, false tells the
    /// caller to skip it. Types with no case here, and HackPopup, are always allowed.
    /// </summary>
    public bool CanLaunchNewPopupTask(PopUpType newPopupType)
    {
        bool shouldProcessRequest = true;

        switch (newPopupType)
        {
            case PopUpType.LoyaltyBonus:
                // The loyalty bonus waits only for the login data sync; the other values in the
                // log message are there for diagnosis.
                if (GameController.Instance.IsWaitForLoginDataSyncOn) 
                {
                    ObsatixLogger.Log("SlotGame::CanLaunchNewPopupTask - newPopupType = LoyaltyBonus. IsWaitForLoginDataSyncOn: " + GameController.Instance.IsWaitForLoginDataSyncOn
                    + " IsLoginInProgress: " + GPServicesManager.Instance.IsLoginInProgress + " DataSync.IsFetchInProgress" + PlayerDataSyncManager.Instance.IsFetchInProgress);
                    shouldProcessRequest = false;
                }
                break;

            case PopUpType.UpgradePopup:
            case PopUpType.WhatsNew:
                // Upgrade and what's-new prompts share one rule: they are blocked during login
                // sync, notification handling or daily bonus handling.
                if (GameController.Instance.IsWaitForLoginDataSyncOn || GameController.Instance.IsHandlingNotification ||
                GameController.Instance.m_isHandlingDailyBonus)
                {
                    ObsatixLogger.Log("SlotGame::CanLaunchNewPopupTask - newPopupType = Upgrade/What's New. IsWaitForLoginDataSyncOn: " + GameController.Instance.IsWaitForLoginDataSyncOn 
                    + " IsHandlingNotification: " + GameController.Instance.IsHandlingNotification + " m_isHandlingDailyBonus" + GameController.Instance.m_isHandlingDailyBonus);
                    shouldProcessRequest = false;
                }
                break;

            case PopUpType.DailyBonus:
                // The daily bonus is blocked during login sync or notification handling, or while
                // the new-version prompt is due.
                if (GameController.Instance.IsWaitForLoginDataSyncOn || GameController.Instance.IsHandlingNotification || 
                    (null != ConfigManager.Instance && ConfigManager.Instance.IsShowNewVerPrompt))
                {
                    ObsatixLogger.Log("SlotGame::CanLaunchNewPopupTask - newPopupType = DailyBonus. IsWaitForLoginDataSyncOn: " + GameController.Instance.IsWaitForLoginDataSyncOn 
                    + " IsHandlingNotification: " + GameController.Instance.IsHandlingNotification + " IsShowNewVerPrompt" + ConfigManager.Instance.IsShowNewVerPrompt);
                    shouldProcessRequest = false;
                }
                break;
            
            case PopUpType.LevelUpPopup:
                // Level-up is the most restricted type. It also waits for a pending or running
                // mini game, a what's-new prompt, and the sale banner, coin store or pot payout
                // popups.
                if (GameController.Instance.IsWaitForLoginDataSyncOn ||
                    IsMiniGameInPrgOrPending() || 
                    GameController.Instance.m_isHandlingDailyBonus ||
                    GameController.Instance.IsHandlingNotification ||
                    (null != ConfigManager.Instance && ConfigManager.Instance.IsShowNewVerPrompt || IsWhatsNewInPrgOrPending() || 
                    m_currentPopUpType == PopUpType.SaleBanner || m_currentPopUpType == PopUpType.CoinStore || 
                    m_currentPopUpType == PopUpType.PotOGoldPayout))
                {
                    ObsatixLogger.Log("SlotGame::CanLaunchNewPopupTask - newPopupType = LevelUpPopup. IsWaitForLoginDataSyncOn: " + GameController.Instance.IsWaitForLoginDataSyncOn 
                    + " IsMiniGame In Progress:" + IsMiniGameInPrgOrPending() + " m_isHandlingDailyBonus" + GameController.Instance.m_isHandlingDailyBonus 
                    + " IsHandlingNotification: " + GameController.Instance.IsHandlingNotification +  " IsShowNewVerPrompt" + ConfigManager.Instance.IsShowNewVerPrompt 
                    + " IsShowWhatsNew:" + IsWhatsNewInPrgOrPending());
                    shouldProcessRequest = false;
                }
                break;
            
            case PopUpType.RateUs:
                // Rate-us never opens during auto spin, during a data fetch, or while any other
                // popup is showing.
                if (m_autoSpinActive || PlayerDataSyncManager.Instance.IsFetchInProgress || GameController.Instance.CurrentGameState == GameState.ShowingPopup)
                {
                    ObsatixLogger.Log("SlotGame::CanLaunchNewPopupTask - newPopupType = RateUs. m_autoSpinActive: " + m_autoSpinActive 
                    + " DataSync:IsFetchInProgress:" + PlayerDataSyncManager.Instance.IsFetchInProgress + " GameController.Instance.CurrentGameState:" + GameController.Instance.CurrentGameState.ToString());
                    shouldProcessRequest = false;
                }
            break;
            
            case PopUpType.MiniGame:
                // Only one mini game may run or be pending at a time.
                if (IsMiniGameInPrgOrPending())
                {
                    ObsatixLogger.Log("SlotGame::CanLaunchNewPopupTask - newPopupType = MiniGame. IsMiniGame In Progress:" + IsMiniGameInPrgOrPending());
                    shouldProcessRequest = false;
                }
                break;
            
            case PopUpType.HackPopup:
                break;

            case PopUpType.SaleBanner:
                // The sale banner is blocked by login sync, daily bonus and notification handling.
                // It is also blocked by any of the listed popups while a popup is on screen;
                // unlisted popups such as RateUs do not block it.
                if(GameController.Instance.IsWaitForLoginDataSyncOn || GameController.Instance.m_isHandlingDailyBonus ||
                    GameController.Instance.IsHandlingNotification || 
                    (GameController.Instance.CurrentGameState == GameState.ShowingPopup && 
                    (m_currentPopUpType == PopUpType.Welcome || m_currentPopUpType == PopUpType.LoyaltyBonus || 
                    m_currentPopUpType == PopUpType.WhatsNew || m_currentPopUpType == PopUpType.UpgradePopup ||
                    m_currentPopUpType == PopUpType.IAPPromoPopup || m_currentPopUpType == PopUpType.LevelUpPopup ||
                    m_currentPopUpType == PopUpType.MiniGame || m_currentPopUpType == PopUpType.CoinStore ||
                    m_currentPopUpType == PopUpType.MiniGameList || m_currentPopUpType == PopUpType.EarnCandy ||
                    m_currentPopUpType == PopUpType.HackPopup || m_currentPopUpType == PopUpType.SpecialReward)))
                {
                    ObsatixLogger.Log("SlotGame::CanLaunchNewPopupTask - newPopupType = SaleBanner. Showing other Popup");
                    shouldProcessRequest = false;
                }
                break;

            case PopUpType.SpecialReward:
                // Special reward waits for any popup on screen, not only the ones listed for the
                // sale banner.
                if (GameController.Instance.IsWaitForLoginDataSyncOn || GameController.Instance.m_isHandlingDailyBonus ||
                    GameController.Instance.IsHandlingNotification || GameController.Instance.CurrentGameState == GameState.ShowingPopup)
                {
                    ObsatixLogger.Log("SlotGame::CanLaunchNewPopupTask - newPopupType = SaleBanner. Showing other Popup");
                    shouldProcessRequest = false;
                }
                break;
        }

        return shouldProcessRequest;
    }
    

    private bool CanDisplaySessionMPopup()
    {
        ObsatixLogger.Log("SlotGame::CanDisplaySessionMPopup called");
        // Popups of this kind are allowed only once the game state is Started; a missing
        // GameController counts as not allowed.
        if (null != GameController.Instance && GameController.Instance.CurrentGameState == GameState.Started)
        {
            return true;
        }
        // What's New dialog might be shown before any session begin
        ObsatixLogger.Log("SlotGame::CanDisplaySessionMPopup return FALSE. SessionM popup cannot be displayed");
        return false;
    }

    private void OnSessionMPopupDismissed()
    {
        // Clears the popup only if the one on screen is the SessionM popup, so a late dismissal
        // callback does not close a different popup that took over.
        if (GameController.Instance.CurrentGameState == GameState.ShowingPopup && GameController.Instance.CurrentPopup == PopUpType.SessionMPopup)
        {
			ClearPopup();
        }
    }

    private void CloseSessionMPopup()
    {
        ObsatixLogger.Log("SlotGame::CloseSessionMPopup called");

        if (GameController.Instance.CurrentGameState == GameState.ShowingPopup && GameController.Instance.CurrentPopup == PopUpType.SessionMPopup)
        {
            // If the active achievement overlay is the SessionM one, it is dismissed before the
            // popup state is cleared.
            if (m_activeAchDisplayGO == SessionMAchOverlayGO)
            {
                DismissAchievementPopups();
            }
            ClearPopup();		
        }
    }
}
