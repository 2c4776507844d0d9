/*
 * Runs the bet controls, the spin and auto-spin buttons, the reward-video offers and the
 * counting-up coin and candy displays for the slot game. Bet state has three parts: the player's
 * own line count, a per-line bet that is an index into m_betValues, and m_betMax. When m_betMax is
 * on, the maximum pay lines and the top bet value replace the player's choice. Each bet change is
 * saved to PlayerPrefs under the theme save key and pushed to the text fields. A spin press goes
 * through OnSpinClick to HandleSpin, which takes the coins or uses up a free spin, starts the
 * reels, clears the last win highlighting and reports the spin. A reward-video click arms
 * m_rewardVideoEnabled before AdsManager shows the video, so the later RewardVideoResult callback
 * can open a claim popup that RewardVideoOk completes.
 */
using D88Maths;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Mathf = D88Maths.D88Mathf;
using FyberPlugin;
using Parse;

public partial class SlotGame : MonoBehaviour
{
    
    /// <summary>
    /// Moves the line count up or down by one and keeps it in the range 1 to MaxPayLines. The press
    /// is ignored while spinning or while a popup is open. Example: MaxPayLines 20 and m_linesBet
    /// 20, increase gives 21, which is clamped back to 20.
    /// </summary>
    void OnIncreasePayLinesClick(bool increase)
    {
        if(GameController.Instance.CurrentGameState == GameState.Spinning ||
            GameController.Instance.CurrentGameState == GameState.ShowingPopup)
        {
            return;
        }
        int numPayLines = m_linesBet;
        // With bet max on, counting starts from the maximum. An increase stays at the maximum, and
        // a decrease shows one less but changes only the label.
        if (m_betMax)
        {
            numPayLines = m_slotMachineDetails.MaxPayLines;
        }
        if (increase)
        {
            numPayLines++;
            if(numPayLines > m_slotMachineDetails.MaxPayLines)
            {
                numPayLines = m_slotMachineDetails.MaxPayLines;
            }
        }
        else
        {
            numPayLines--;
            if(numPayLines < 1)
            {
                numPayLines = 1;
            }
        }

        // The value is stored and saved under the "_Lines" key only when bet max is off, so the
        // player's own choice survives bet max.
        if(m_betMax == false)
        {
            m_linesBet = numPayLines;
            PlayerPrefs.SetInt(GetThemeInGameSaveKey() + "_Lines", m_linesBet);
        }
        
        // UpdatePayLinesBtns reads m_linesBet, so it has to run after the store above.
        UpdatePayLinesBtns();
        // The label shows numPayLines, which can differ from m_linesBet while bet max is on.
        m_txtPayLines.text = numPayLines.ToString();
        UpdateTotalBetAmount();
        UpdatePayLines();
        SendEventToTutorial();
    }

    /// <summary>
    /// Hides the decrease button at one line and the increase button at the maximum, and shows both
    /// in between. Each end branch only changes its own button.
    /// </summary>
    void UpdatePayLinesBtns()
    {
        if(m_linesBet == 1)
        {
            m_btnDecreasePayLinesGO.SetActive(false);
        }
        else if(m_linesBet == m_slotMachineDetails.MaxPayLines)
        {
            m_btnIncreasePayLinesGO.SetActive(false);
        }
        else
        {
            m_btnDecreasePayLinesGO.SetActive(true);
            m_btnIncreasePayLinesGO.SetActive(true);            
        }
    }

    /// <summary>
    /// Entry point that takes no argument and raises the per-line bet by one index.
    /// </summary>
    void IncreaseBetAmount()
    {
        OnIncreaseBetAmountClick(true);        
    }

    /// <summary>
    /// Entry point that takes no argument and lowers the per-line bet by one index.
    /// </summary>
    void DecreaseBetAmount()
    {
        OnIncreaseBetAmountClick(false);        
    }

    /// <summary>
    /// Moves m_betValueIndex by one inside 0 to Length-1 and undoes a step that goes past either
    /// end. Example: with five bet values, index 4 plus one gives 5, which equals Length, so it
    /// goes back to 4. Unlike the line count, the index is saved even while bet max is on.
    /// </summary>
    void OnIncreaseBetAmountClick(bool increase)
    {
        if (GameController.Instance.CurrentGameState == GameState.Spinning ||
            GameController.Instance.CurrentGameState == GameState.ShowingPopup)
        {
            return;
        }
        if(increase)
        {
            m_betValueIndex++;
            if(m_betValueIndex == m_betValues.Length)
            {
                m_betValueIndex--;
            }
        }
        else
        {
            m_betValueIndex--;
            if(m_betValueIndex == -1)
            {
                m_betValueIndex++;
            }
        }

        // The buttons must see the clamped index. The per-line amount is then read from the table
        // at that index.
        UpdateBetBtns();

        m_betAmountPerLine = m_betValues[m_betValueIndex];

        // Saved under the theme key plus "_BetIndex".
        PlayerPrefs.SetInt(GetThemeInGameSaveKey() + "_BetIndex", m_betValueIndex);

        m_txtBetAmount.text = m_betAmountPerLine.ToString();
        UpdateTotalBetAmount();
        SendEventToTutorial();
    }

    /// <summary>
    /// Same end rule as the pay-line buttons: index 0 hides decrease, the last index hides
    /// increase, and any index in between shows both.
    /// </summary>
    void UpdateBetBtns()
    {
        if(m_betValueIndex == 0)
        {
            m_btnDecreaseBetGO.SetActive(false);
        }
        else if(m_betValueIndex == m_betValues.Length - 1)
        {
            m_btnIncreaseBetGO.SetActive(false);
        }
        else
        {
            m_btnDecreaseBetGO.SetActive(true);
            m_btnIncreaseBetGO.SetActive(true);
        }
    }

    /// <summary>
    /// The shown total uses the maximum lines and the top bet value when bet max is on. Example: 20
    /// lines × a top value of 500 shows 10000. m_lastBetValue always stores the player's own
    /// per-line bet × lines, whatever bet max is set to.
    /// </summary>
    void UpdateTotalBetAmount()
    {
        int numPayLines = m_linesBet;
        int betAmount = m_betAmountPerLine;
        if (m_betMax)
        {
            numPayLines = m_slotMachineDetails.MaxPayLines;
            betAmount = m_betValues[m_betValues.Length - 1];
        }
        m_txtTotalBetAmount.text = GetFormattedCurrency((numPayLines * betAmount));
        GameController.Instance.m_lastBetValue = m_betAmountPerLine * m_linesBet;
    }

    /// <summary>
    /// Writes all three bet labels straight from the stored values and ignores m_betMax. HandleSpin
    /// calls it after loading test-case values.
    /// </summary>
    void UpdateBetLinesText()
    {
        m_txtPayLines.text = m_linesBet.ToString();
        m_txtBetAmount.text = m_betAmountPerLine.ToString();
        m_txtTotalBetAmount.text = GetFormattedCurrency((m_linesBet * m_betAmountPerLine));
    }

    /// <summary>
    /// Maps the reward type to a readable source label; any other type leaves the label empty. The
    /// event goes to Flurry, and to Google Analytics only when both the manager and its tracker
    /// exist.
    /// </summary>
    void LogRewardVideoEvents(string eventName, RewardType rewardType)
    {
        string rewardTypeStr = string.Empty;
        switch (rewardType)
        {
            case RewardType.AutoSpins:
                rewardTypeStr = "Auto Spins";
                break;
            case RewardType.Spins:
                rewardTypeStr = "Free Spins";
                break;
            case RewardType.Candy:
                rewardTypeStr = "Candy";
                break;
        }
        //log event to Flurry
        Dictionary<string, string> softSpinEvent = new Dictionary<string, string>();
        softSpinEvent.Add("Source", rewardTypeStr);
        Flurry.logEvent(eventName, softSpinEvent);

        //log event to GoogleAnalytics
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
               .SetEventCategory("Watch Video Banner")
               .SetEventAction(eventName)
               .SetEventLabel("Source - " + rewardTypeStr));
        }
    }

    /// <summary>
    /// Only a running spin blocks this; an open popup does not. The string goes through Enum.Parse,
    /// which is case-sensitive here and throws if no RewardType has that name.
    /// </summary>
    void OnRewardVideoClick(string rewardTypeStr)
    {
        ObsatixLogger.Log("SlotGame :: OnRewardVideoClick ");

        if(GameController.Instance.CurrentGameState == GameState.Spinning)
        {
            return;
        }

        RewardType rewardType = (RewardType)Enum.Parse(typeof(RewardType), rewardTypeStr);

        if (rewardType == RewardType.AutoSpins)
        {
            AdsManager.Instance.ShowASRewardVideo();
        }
        else if (rewardType == RewardType.Spins)
        {
            // A spins video first cancels any pending delayed HideFreeSpinsRV and hides the
            // free-spins banner now, so a late Invoke cannot fire while the video plays.
            CancelInvoke("HideFreeSpinsRV");
            HideFreeSpinsRV();
            AdsManager.Instance.ShowFSRewardVideo();
        }
        if (GPServicesManager.Instance != null)
            GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.WatchRewardVideo, 1);
        // Arms RewardVideoResult. Without this flag the result callback returns without doing
        // anything.
        m_rewardVideoEnabled = true;
        LogRewardVideoEvents("Watch Video Banner Clicked", rewardType);
    }

    /// <summary>
    /// Ad callback. The reward name is mapped through GetRewardType, and a name it does not know is
    /// treated as a failure whatever success says. On success the type and amount are stored for
    /// RewardVideoOk and a Claim popup is shown. On failure an "OOPS!" popup appears. Both popups
    /// close through RewardVideoClose.
    /// </summary>
    void RewardVideoResult(bool success, string name, int amount)
    {
        //If the control is came here then autospin ad/claim popup is not handled by this script
        //This condition fail safe was added, in case callback is invoked twice for any reason
        //We want only one instance of Auto Spin Popup to be opened at any point in time        
        if (!m_rewardVideoEnabled)
        {
            return;
        }

        ObsatixLogger.Log("SlotGame :: RewardVideoResult :: success :: "+success+" name :: "+name+" amount :: "+amount);
        
        // Kept in a field so RewardVideoOk knows which reward to grant after the player taps
        // Claim.
        m_rewardType = GetRewardType(name);
        if(m_rewardType == RewardType.None)
        {
            success = false;
        }
        // Default failure text, kept when success is false or the name did not match.
        string subtitle = "\nRewards are currently\nunavailable! Please \nretry later";
        string title = "OOPS!";
        if (success)
        {
            // {0} is the amount and {1} the reward label. Example: amount 10 for AutoSpins gives
            // the line "Claim <b>10</b> Auto Spins Now!" and the title "10 AUTO SPINS".
            string claimPopHeader = "\nThanks for watching the\nsponsored video. \nClaim <b>{0}</b> {1} Now!";
            if (m_rewardType == RewardType.AutoSpins)
            {
                subtitle = string.Format(claimPopHeader, amount, "Auto Spins");
                title = string.Format("{0} AUTO SPINS", amount);
                // The auto-spin popup is closed before the claim popup opens, so the two are never
                // on screen together.
                OnCloseAutoSpinsClick();
            }
            else if (m_rewardType == RewardType.Spins)
            {
                subtitle = string.Format(claimPopHeader, amount, "Free Spins");
                title = string.Format("{0} FREE SPINS", amount);
            }
            else if(m_rewardType == RewardType.Candy)
            {
                subtitle = string.Format(claimPopHeader, amount, "Free Candy");
                title = string.Format("{0} FREE CANDY", amount);
            }
            LogRewardVideoEvents("Watch Video Completed", m_rewardType);
            // Read by RewardVideoOk when it grants the reward.
            m_rewardValue = amount;
            EnablePopup(PopUpType.RewardVideoSuccess);
            // The button handlers are named by string, so renaming RewardVideoOk or
            // RewardVideoClose means changing these strings as well.
            m_genericPopup.ShowPopup(gameObject, title, subtitle, "Claim",
                "RewardVideoOk", GenericPopup.Theme.Theme2);
            m_genericPopup.EnableCloseBtn("RewardVideoClose");
        }
        else
        {
            // On failure, the auto-spin popup is closed only if it is the current popup.
            if (m_currentPopUpType == PopUpType.AutoSpins)
            {
                OnCloseAutoSpinsClick();
            }
            EnablePopup(PopUpType.RewardVideoFailure);
            m_genericPopup.ShowPopup(gameObject, title, subtitle, "Okay",
                "RewardVideoClose", GenericPopup.Theme.Theme2);
            m_genericPopup.EnableCloseBtn("RewardVideoClose");
        }
    }

    /// <summary>
    /// Removes spaces and compares the result, ignoring case, with the names of enum values 0 to 3.
    /// Example: "Auto Spins" becomes "AutoSpins" and matches RewardType.AutoSpins. Returns None
    /// when nothing matches.
    /// </summary>
    RewardType GetRewardType(string name)
    {
        name = name.Replace(" ", string.Empty);
        RewardType rewardType = RewardType.None;
        // Only underlying values 0 to 3 are tried, so an enum value past those can never be
        // returned.
        for(int i = 0; i < 4; i++)
        {
            RewardType _rewardType = (RewardType)i;
            if(string.Compare(name, _rewardType.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                rewardType = _rewardType;
                break;
            }
        }
        return rewardType;
    }

    /// <summary>
    /// Grants the stored reward: auto spins start with m_rewardValue spins, and free spins go
    /// through RewardFreeSpins. A Candy reward does nothing in this method. Afterwards the popup
    /// state is cleared and the generic popup closes.
    /// </summary>
    void RewardVideoOk()
    {
        if (m_rewardType == RewardType.AutoSpins)
        {
            ActivateAutoSpinWithSpins(m_rewardValue);
        }
        else if (m_rewardType == RewardType.Spins)
        {
            RewardFreeSpins();
        }
        else if(m_rewardType == RewardType.Candy)
        {
        }
        ClearPopup();
        m_genericPopup.ClosePopup();
    }

    /// <summary>
    /// Closes the reward popup without granting anything.
    /// </summary>
    void RewardVideoClose()
    {
        ClearPopup();
        m_genericPopup.ClosePopup();
    }

    
    /// <summary>
    /// Coroutine that fills in the auto-spin popup. When the auto-spins pack is unlocked, every
    /// pack except the last two gets a candy price of 0 before each pack refreshes its price and
    /// quantity. Example: with five packs, indices 0 to 2 become free and 3 and 4 keep their
    /// prices.
    /// </summary>
    IEnumerator UpdateAutoSpinPopoup()
    {
        //available mcoins for cur Game mode
        for (int i = 0; i < m_autoSpinPackInfo.Length; i++)
        {
            if (GameStatsManager.Instance.IsAutoSpinsPackUnlocked == true
                && i < m_autoSpinPackInfo.Length - 2)
            {
                m_autoSpinPackInfo[i].priceInCandy = 0;
            }

            m_autoSpinPackInfo[i].SetPrice();
            m_autoSpinPackInfo[i].SetQuantity();
        }
        // Shows the player's current candy total in the popup.
        long mCandy = GameSaveManager.Instance.TotalCandy;
        m_autoSpinCandyCount.text = D88Utils.GetFormattedCurrency(mCandy);

        bool mAnimateBuyBtn = false;
        // Touches the balance animation only at the end of the frame. With mAnimateBuyBtn set to
        // false above, the Stop branch is the one that runs.
        yield return new WaitForEndOfFrame();
        if (mAnimateBuyBtn == true)
        {
            m_CandyBalanceGO.GetComponent<Animation>().Play();
        }
        else
        {
            m_CandyBalanceGO.GetComponent<Animation>().Stop();
        }        
    }

    private void ShowOutOfCandyToast()
    {
        Toast.GetInstance.ShowToast("Not Enough Candy! Buy Some More...", 1f, 2f, 2f);
    }
    
    /// <summary>
    /// Opens the auto-spin popup, records it as the current popup type and logs the view.
    /// </summary>
    void OpenAutoSpinPopup()
    {
        m_autoSpinPopupGO.SetActive(true);
        EnablePopup(PopUpType.AutoSpins);
        // Started by name, so StopCoroutine("UpdateAutoSpinPopoup") can stop it.
        StartCoroutine("UpdateAutoSpinPopoup");

        string eventName = "Auto Spin Popup";
        Flurry.logEvent(eventName);

        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
             .SetEventCategory("Auto Spin")
             .SetEventAction("Auto Spin Popup"));
        }
    }

    /// <summary>
    /// Holding the spin button opens the auto-spin popup. The watch-video banner appears only when
    /// AdsManager exists and reports an auto-spin reward video as available. The hold is ignored
    /// while spinning or while a popup is open.
    /// </summary>
    void OnSpinHold()
    {
        if(GameController.Instance.CurrentGameState == GameState.Spinning ||
            GameController.Instance.CurrentGameState == GameState.ShowingPopup)
        {
            return;
        }
        bool isRewardVideoAvailable = false;
        if (null != AdsManager.Instance)
        {
            isRewardVideoAvailable = AdsManager.Instance.IsASRewardVideoAvailable();
        }
        ObsatixLogger.Log("SlotGame :: OnSpinHold :: Reward video available :: " + isRewardVideoAvailable);
        if (isRewardVideoAvailable)
        {
            ObsatixLogger.Log("SlotGame :: m_aSRewardVideoGO :: WatchVideo Banner Displayed :: ");
            m_aSRewardVideoGO.SetActive(true);
            LogRewardVideoEvents("Watch Video Banner Displayed", RewardType.AutoSpins);
        }
        else
        {
            ObsatixLogger.Log("SlotGame :: m_aSRewardVideoGO :: Watch Video Banner NOT Displayed");
            m_aSRewardVideoGO.SetActive(false);
        }
        OpenAutoSpinPopup();
    }
    
    /// <summary>
    /// Waits the given seconds, then sends "Reset" to the button object. With default options,
    /// Unity reports an error if no component on that object has Reset.
    /// </summary>
    IEnumerator ResetButton(GameObject btnGO, float time)
    {
        yield return new WaitForSeconds(time);
        btnGO.SendMessage("Reset");
    }

    /// <summary>
    /// Same as above, but waits until the end of the current frame.
    /// </summary>
    IEnumerator ResetButton(GameObject btnGO)
    {
        yield return new WaitForEndOfFrame();
        btnGO.SendMessage("Reset");
    }
    
    /// <summary>
    /// Shows the AutoSpinOver interstitial ad, if an AdsManager exists.
    /// </summary>
    void ShowADForAutoSpinStop()
    {
        if (null != AdsManager.Instance)
        {
            AdsManager.Instance.ShowInterstitialAd(IntAdsPlacement.AutoSpinOver);
        }
    }
    /// <summary>
    /// The same button either stops auto spin or starts one spin.
    /// </summary>
    void OnSpinClick()
    {
        
        // Checked before the state check so auto spin can be stopped mid-spin. m_autoSpinAdPending
        // is set for whatever code reads it later.
        if(m_autoSpinActive)
        {
            StopAutoSpin();            
            m_autoSpinAdPending = true;

            string eventName = "Auto Spin Stopped";
            Dictionary<string, string> softSpinEvent = new Dictionary<string, string>();
            softSpinEvent.Add("Source", "User");
            softSpinEvent.Add("Spins Left", m_autoSpinsAvailable.ToString());
            Flurry.logEvent(eventName, softSpinEvent);
            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                 .SetEventCategory("Auto Spin")
                 .SetEventAction("Auto Spin Stopped - User")
                 .SetEventLabel("Spins Left")
                 .SetEventValue(m_autoSpinsAvailable));
            }

            return;
        }
        if (GameController.Instance.CurrentGameState == GameState.Spinning ||
            GameController.Instance.CurrentGameState == GameState.ShowingPopup)
        {
            return;
        }
        // These events are logged even when HandleSpin returns early, for example when out of
        // coins.
        Flurry.logEvent("Spin Btn Pressed");
        HandleSpin();

        string evtName = "Reel Spin";
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("Source", "Spin Btn");
        Flurry.logEvent(evtName, param);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
             .SetEventCategory("Main Game")
             .SetEventAction("Spin Btn Pressed"));
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("Main Game")
                .SetEventAction("Reel Spin")
                .SetEventLabel("Source - Spin Btn"));
        }
    }

    /// <summary>
    /// Auto spin counts as paused during a jackpot or mega-win animation, while a mini game is
    /// running or pending, or while any popup other than the auto-spin or reward-success popup is
    /// open.
    /// </summary>
    bool IsAutoSpinPaused()
    {
        bool isASPaused = false;
        if (m_currentSlotAnim == SlotAnims.Jackpot
                    || m_currentSlotAnim == SlotAnims.MegaWin
                    || IsMiniGameInPrgOrPending()
                    || (GameController.Instance.CurrentGameState == GameState.ShowingPopup && 
                    m_currentPopUpType != PopUpType.AutoSpins && m_currentPopUpType != PopUpType.RewardVideoSuccess))
        {
            isASPaused = true;
        }
        return isASPaused;
    }
    /// <summary>
    /// Swaps the button's handler back to OnSpinClick, ends any running slot animation and
    /// refreshes the button label. Removing before adding keeps a single OnSpinClick handler after
    /// one pause-and-resume cycle.
    /// </summary>
    void OnAutoSpinResume()
    {
        m_btnSpinStopGO.GetComponent<Button>().OnClick -= OnAutoSpinResume;
        m_btnSpinStopGO.GetComponent<Button>().OnClick += OnSpinClick;
        if(m_currentSlotAnim != SlotAnims.None)
        {
            DeactivateAllAnims(true);
        }
        SetSpinsBtnText();
    }

    /// <summary>
    /// Pauses only when IsAutoSpinPaused is true and more than one auto spin is left. Example: with
    /// one spin left, the button keeps OnSpinClick. Pressing the button then calls
    /// OnAutoSpinResume.
    /// </summary>
    void CheckAndHandleAutoSpinPause()
    {
        if (IsAutoSpinPaused() == true
            && m_autoSpinsAvailable > 1)
        {
            m_btnSpinStopGO.GetComponent<Button>().OnClick -= OnSpinClick;
            m_btnSpinStopGO.GetComponent<Button>().OnClick += OnAutoSpinResume;
            SetSpinsBtnText();
        }
    }

    /// <summary>
    /// Does nothing if any popup type is already set, so the out-of-coins popup never opens on top
    /// of another popup.
    /// </summary>
    void HandleOutOfCoins()
    {
        if(m_currentPopUpType != PopUpType.None)
        {
            return;
        }
        ShowOutOfCoins();
        
        string eventName = "Out of Coins Popup";
        Dictionary<string, string> softSpinEvent = new Dictionary<string, string>();
        softSpinEvent.Add("Balance", GameSaveManager.Instance.TotalCoins.ToString());
        softSpinEvent.Add("Theme", GameSaveManager.Instance.Theme.ToString());
        Flurry.logEvent(eventName, softSpinEvent);

        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
             .SetEventCategory("Out of Coins")
             .SetEventAction("Out of Coins Popup")
             .SetEventLabel("Balance")
             .SetEventValue(GameSaveManager.Instance.TotalCoins));
        }
    }

    /// <summary>
    /// Acts only when the free-spins banner is active in the hierarchy. It re-enables the banner's
    /// button through DisableFreeSpinRV(false) before deactivating the banner.
    /// </summary>
    void HideFreeSpinsRV()
    {
        if (m_fSRewardVideoGO.activeSelf
            && m_fSRewardVideoGO.activeInHierarchy)
        {
            DisableFreeSpinRV(false);
            m_fSRewardVideoGO.SetActive(false);
        }
    }
    /// <summary>
    /// Only while the banner is visible: the flag is passed on as "DisableButton". Disabling stops
    /// VideoAnim and puts the animation back at local zero; enabling plays VideoAnim if no clip is
    /// running.
    /// </summary>
    void DisableFreeSpinRV(bool disable)
    {
        if(m_fSRewardVideoGO.activeSelf
            && m_fSRewardVideoGO.activeInHierarchy)
        {
            m_fSRVBtnGO.SendMessage("DisableButton", disable);
            if(disable)
            {
                if (m_fSRewardVideoAnim.GetComponent<Animation>().IsPlaying("VideoAnim"))
                {
                    m_fSRewardVideoAnim.Stop();
                    m_fSRewardVideoAnim.transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                if (!m_fSRewardVideoAnim.GetComponent<Animation>().isPlaying)
                {
                    m_fSRewardVideoAnim.Play("VideoAnim");
                }
            }
        }
    }
    /// <summary>
    /// Finds the CollectButton and CloseButton children of the active achievement display and
    /// disables or enables both through New_ButtonLogic. It does nothing when no display is active.
    /// </summary>
    private void DisableEnableSessionMUIBtns(bool disable)
    {
        if(m_activeAchDisplayGO != null && m_activeAchDisplayGO.activeInHierarchy)
        {
            GameObject CollectButtonGO = m_activeAchDisplayGO.transform.FindChild("CollectButton").gameObject;
            GameObject CloseButtonGO = m_activeAchDisplayGO.transform.FindChild("CloseButton").gameObject;
            if (disable)
            {
                if (CollectButtonGO != null) CollectButtonGO.GetComponent<New_ButtonLogic>().DisableButton();
                if (CloseButtonGO != null) CloseButtonGO.GetComponent<New_ButtonLogic>().DisableButton();
            }
            else
            {
                if (CollectButtonGO != null) CollectButtonGO.GetComponent<New_ButtonLogic>().EnableButton();
                if (CloseButtonGO != null) CloseButtonGO.GetComponent<New_ButtonLogic>().EnableButton();
            }
        }
    }


    /// <summary>
    /// Toggles the "ReelAnimOverlay" child only on machines whose animation properties turn the
    /// overlay on. The bool cast is Unity's check that the object exists.
    /// </summary>
    private void SetReelMatchAnimOverlay(bool bEnable)
    {
        MachineAnimAudioProperties sAnimAudProp = GetMachineAnimAudioProps();
        if (sAnimAudProp.m_bReelAnimOverlayOn == false)
            return;

        Transform sOverlayAnimTrgf = m_slotReelOverlay.transform.FindChild("ReelAnimOverlay");
        if ((bool)sOverlayAnimTrgf)
            sOverlayAnimTrgf.gameObject.SetActive(bEnable);

    }

    /// <summary>
    /// Starts a paid or free spin. It does nothing while a popup is showing or while the previous
    /// spin has not come back to None, so a second press during a spin never charges twice.
    /// </summary>
    void HandleSpin()
    {
        if(GameController.Instance.CurrentGameState == GameState.ShowingPopup)
        {
            return;
        }
        if(m_spinState != SpinState.None)
        {
            return;
        }
        // Old win animations and drawn pay lines are cleared before the reels move.
        DeactivateAllAnims(true);
        HidePayLines();
        // Test mode, on the first spin only: coins, bet index and lines come from TestCaseManager,
        // and the labels are refreshed from them.
        if (GameStatsManager.Instance.LastSpinID == 0 && TestCaseManager.Instance != null && m_testing == true)
        {
            GameSaveManager.Instance.TotalCoins = TestCaseManager.Instance.GetInitialCoinsPerCase();
            GameStatsManager.Instance.StartingBalance = GameSaveManager.Instance.TotalCoins;
            m_betValueIndex = TestCaseManager._instance.GetMaxBetIndexPerCase();
            m_betAmountPerLine = m_betValues[m_betValueIndex];
            m_linesBet = TestCaseManager._instance.GetMaxLinesPerCase();
            UpdateBetLinesText();
        }

        // Same effective bet as UpdateTotalBetAmount. Example: bet max with 20 lines and a top
        // value of 500 costs 10000.
        int numPayLines = m_linesBet;
        int betAmount = m_betAmountPerLine;
        if(m_betMax)
        {
            numPayLines = m_slotMachineDetails.MaxPayLines;
            betAmount = m_betValues[m_betValues.Length - 1];
        }

        int totalBetAmount = numPayLines * betAmount;
        // A free spin uses one spin and charges nothing. Otherwise the bet is charged only if the
        // balance covers it.
        if(m_freeSpinsAvailable <= 0)
        {
            m_isFreeSpin = false;
            // Strictly less than. A balance of 100 against a bet of 100 still spins and leaves 0.
            if (GameSaveManager.Instance.TotalCoins < totalBetAmount)
            {
                // The out-of-coins count goes up, and the current spin ID is recorded as the point
                // where coins ran out.
                GameStatsManager.Instance.OutOfCoinsCount++;
                GameStatsManager.Instance.SpinsOutOfCoins = GameStatsManager.Instance.LastSpinID;
                // In test mode the balance is topped up and this press ends without a spin. The
                // next press spins.
                if (TestCaseManager.Instance != null && m_testing == true)
                {
                    GameSaveManager.Instance.TotalCoins += TestCaseManager.Instance.GetInitialCoinsPerCase();
                    return;
                }
                if(m_autoSpinActive)
                {
                    StopAutoSpin();
                }
                HandleOutOfCoins();

                // This stop event is logged every time coins run out, whether or not auto spin was
                // running.
                string eventName = "Auto Spin Stopped";
                Dictionary<string, string> softSpinEvent = new Dictionary<string, string>();
                softSpinEvent.Add("Source", "CoinsOver");
                softSpinEvent.Add("Spins Left", m_autoSpinsAvailable.ToString());
                Flurry.logEvent(eventName, softSpinEvent);
                if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
                {
                    GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                     .SetEventCategory("Auto Spin")
                     .SetEventAction("Auto Spin Stopped - CoinsOver")
                     .SetEventLabel("Spins Left")
                     .SetEventValue(m_autoSpinsAvailable));
                }
                
                if (FyberManager.Instance != null)
                {
                    FyberManager.Instance.RequestCoins("candy");
                }
                return;
            }
            else
            {
                // Coins are taken before the reels spin, so the spin itself cannot fail to charge.
                GameSaveManager.Instance.TotalCoins -= totalBetAmount;
            }
        }
        else
        {
            m_freeSpinsAvailable--;
            m_isFreeSpin = true;
            m_txtInfo.text = GetFreeSpinsText();
        }
        UpdateTotalCoinsText();
        
        SpinReels();
                
        string eventName_ = GameSaveManager.Instance.Theme + " - Bet";

        Dictionary<string, string> parms = new Dictionary<string, string>();
        // TotalBet reflects bet max, while BetPerLine and Lines report the player's own stored
        // values.
        parms.Add("TotalBet", totalBetAmount.ToString());
        parms.Add("BetPerLine", m_betAmountPerLine.ToString());
        parms.Add("Lines", m_linesBet.ToString());
        Flurry.logEvent(eventName_, parms);

        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
             .SetEventCategory("Main Game")
             .SetEventAction("Total Bet")
             .SetEventLabel("Value")
             .SetEventValue(totalBetAmount));
        }

        // During Reel Spin click ......
        if (m_payLineWinInfo != null )
        {
            // Clears the highlighting from the previous win. How it does this depends on the
            // machine's reel-match animation mode.
            if ( m_payLineWinInfo.Count > 0  )
            {
                ReelMatchAnimation eScalingReels = GetMachineAnimAudioProps().m_reelMatchAnimation;
                if (eScalingReels == ReelMatchAnimation.ScaleUp_Default )
                {
                    // Start seek to scale down previous scaled icons....
                    int nIndexOffset = m_slotMachineDetails.ReelItems.Count / 2;
                    m_itemScale = 1.0f;
                    for ( int nReelID = 0; nReelID < m_maxReels; ++nReelID)
                    {
                        // Reel keys start at 1: "Reel_1", "Reel_2", and so on.
                        string lReelKey = "Reel_" + (nReelID + 1);
                        // reset Last Non-dynamic sacling of previous animation tiule click ...
                        int nLastIndex = m_payLineWinInfo[m_currentWonPayLineAnim].m_payLineIndicesList[nReelID];
                        m_slotReels[lReelKey][nIndexOffset + nLastIndex].transform.localScale = Vector3.one;
                    }
                }else if (eScalingReels == ReelMatchAnimation.ScaleUp_Serial_LineDisplay ) 
                {
                    // Start seek to scale down previous scaled icons....
                    if ( m_bIsReelMatchAnimationOn == true)
                    {
                        // Reset Overlay...
                        SetReelMatchAnimOverlay(false);

                        int nIndexOffset = m_slotMachineDetails.ReelItems.Count / 2;

                        PayLineWinInfo lPayLineInfo = m_payLineWinInfo[m_currentWonPayLineAnim];


                        // Stopped by name, which only works if the coroutine was started with the
                        // same string.
                        StopCoroutine("AnimateWinLineItemsWithBounce");

                        // m_paylineIndex starts at 1, so 1 is subtracted to index the drawn-line
                        // list.
                        m_slotAssetsList.m_payLinesDrawGO[lPayLineInfo.m_paylineIndex - 1].SetActive(false);

                        for ( int nReelID = 0; nReelID < m_maxReels; ++nReelID)
                        {
                            string lReelKey = "Reel_" + (nReelID + 1);
                            int nTrueIndex = lPayLineInfo.m_payLineIndicesList[nReelID];
                            
                            GameObject mCurrObj = m_slotReels[lReelKey][nIndexOffset + nTrueIndex];
                            // Puts each symbol back on the "Reel_Icons" layer at order 0 and at
                            // normal scale, and stops any symbol animation.
                            mCurrObj.GetComponent<SpriteRenderer>().sortingLayerName = "Reel_Icons";
                            mCurrObj.GetComponent<SpriteRenderer>().sortingOrder = 0;
                            mCurrObj.transform.localScale = Vector3.one;
                            if (mCurrObj.GetComponent<Animation>())
                            {
                                mCurrObj.GetComponent<Animation>().Stop();
                            }

                        }
                    }
                    // Reset Flag...
                    m_bIsReelMatchAnimationOn = false;

                }
            }
        }
        if (GPServicesManager.Instance != null)
            GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.SpinReels, 1);        
        // Delayed calls by method name. The stats slider check runs only from the second session
        // on.
        Invoke("CheckAndTriggerPromo", 0.2f);
        if (GameStatsManager.Instance.TotalSessions >= 2)
        {
            Invoke("CheckForStatsSlider", 0.3f);
        }

        ThemeSpecificHandler.Instance.reportGameEvent(GameEventType.SpinStarted);
        PromoManager.Instance.reportGameEvent(GameEventType.SpinStarted);
        LevelManager.Instance.reportGameXPEvent(XPEventType.ReelSpin);
    }
    
    /// <summary>
    /// Shows the out-of-coins popup. The free-claim button is enabled or disabled about three
    /// frames later, depending on whether the free-coins timer still has seconds left.
    /// </summary>
    void ShowOutOfCoins()
    {
        m_outOfCoinsPopupGO.SetActive(true);
        EnablePopup(PopUpType.OutOfCoins);
        UpdateOutOfCoinsValueTxt();

        // setting up the freeclaim now....
        if (GameStatsManager.Instance.GetSecondsLeftForFreeCoins() > 0)
        {
            Invoke("DisableFreeClaimCoinsBtn", Time.deltaTime * 3);
        }
        else
        {
            // else see that it is active and show it....
            Invoke("EnableFreeClaimCoinsBtn", Time.deltaTime * 3); 
        }
    }
    
    /// <summary>
    /// Shows the balance with no count-up animation.
    /// </summary>
    void UpdateTotalCoinsText()
    {
        UpdateTotalCoinsTextWithAnimation(0);
    }

    void UpdateTotalCoinsText(int coinsToAnimate)
    {
        UpdateTotalCoinsTextWithAnimation(coinsToAnimate);
    }

    /// <summary>
    /// coinsToAnimate must already be in TotalCoins; the count runs from TotalCoins minus that
    /// amount up to TotalCoins. Example: TotalCoins 1500 and 500 to animate counts from 1000 to
    /// 1500. Zero sets the label at once and passes 0 to the store UI.
    /// </summary>
    void UpdateTotalCoinsTextWithAnimation(int coinsToAnimate)
    {
        if(coinsToAnimate == 0)
        {
            m_txtTotalCoins.text = GetFormattedCurrency(GameSaveManager.Instance.TotalCoins);
            StoreManager.Instance.UpdateCoinStoreUI(0);
        }
        else
        {
            if (null != AudioManager.Instance)
            {
                AudioManager.Instance.PlaySfx(AudioManager.SfxFile.CoinsAdding, true);
            }
            StartCoroutine(AddCoinsAnimation(GameSaveManager.Instance.TotalCoins - coinsToAnimate, coinsToAnimate));
        }
    }

    /// <summary>
    /// Splits the added coins into equal integer steps, using COINS_ANIMATE_STEPS or
    /// COINS_ANIMATE_STEPS_LONG above the limit. Every value is capped at the final amount, and the
    /// last line always writes the exact final total.
    /// </summary>
    IEnumerator AddCoinsAnimation(long startingCoins, int coinsToAdd)
    {
        long finalCoins = startingCoins + coinsToAdd;
        int coinsAnimateSteps = COINS_ANIMATE_STEPS;
        if (coinsToAdd > COINS_ANIMATE_STEPS_LONG_SCORELIMIT)
        {
            coinsAnimateSteps = COINS_ANIMATE_STEPS_LONG;
        }
        // Integer division. Example with 10 steps and 1003 coins: the step is 100, the display
        // goes start, +100 … +800, and then the exact +1003 once the loop ends. With fewer coins
        // than steps the step is 0 and the display holds still until the end.
        int stepCoins = coinsToAdd / coinsAnimateSteps;
        int step = 1;
        bool boolUpdate = true;
        while(step < coinsAnimateSteps)
        {
            if(boolUpdate)
            {
                m_txtTotalCoins.text = GetFormattedCurrency(startingCoins);
                StoreManager.Instance.UpdateCoinStoreUI(startingCoins);
                boolUpdate = false;
            }
            // Each step waits two fixed timesteps of scaled game time.
            yield return new WaitForSeconds(Time.fixedDeltaTime * 2);
            if(!boolUpdate)
            {
                boolUpdate = true;
                startingCoins += stepCoins;
                if(startingCoins >= finalCoins)
                {
                    startingCoins = finalCoins;
                }
                step++;
            }
        }
        m_txtTotalCoins.text = GetFormattedCurrency(finalCoins);
        StoreManager.Instance.UpdateCoinStoreUI(finalCoins);
    }

    void UpdateTotalCandyText()
    {
        UpdateTotalCandyTextWithAnimation(0);
    }

    /// <summary>
    /// Candy version of the coin display. The amount must already be in TotalCandy and may be
    /// negative; 0 sets the label at once.
    /// </summary>
    void UpdateTotalCandyTextWithAnimation(int candyAmount)
    {
        if (candyAmount == 0)
        {
            m_txtTotalCandy.text = GetFormattedCurrency(GameSaveManager.Instance.TotalCandy);
            StoreManager.Instance.UpdateCandyStoreUI(0);
        }
        else
        {
            if (null != AudioManager.Instance)
            {
                AudioManager.Instance.PlaySfx(AudioManager.SfxFile.CandyAdding, true);
            }
            StartCoroutine(AddCandyAnimation(GameSaveManager.Instance.TotalCandy - candyAmount, candyAmount));
        }
    }

    /// <summary>
    /// Like AddCoinsAnimation, but it also handles negative amounts, so spending counts down. This
    /// path is never reached with 0, which would divide by zero below.
    /// </summary>
    IEnumerator AddCandyAnimation(long startingCandy, int candyToAdd)
    {
        long finalCandy = startingCandy + candyToAdd;
        int candyAnimateSteps = COINS_ANIMATE_STEPS;
        if (candyToAdd > CANDY_ANIMATE_STEPS_LONG_CANDYLIMIT)
        {
            candyAnimateSteps = COINS_ANIMATE_STEPS_LONG;                        
        }
        // Fewer units than steps means one unit per step. Example: +3 gives 3 steps of 1, and -40
        // gives 40 steps of -1.
        if (candyToAdd < candyAnimateSteps)
        {
            candyAnimateSteps = UnityEngine.Mathf.Abs(candyToAdd);
        }
        int stepCandy = candyToAdd / candyAnimateSteps;
        int step = 1;
        bool boolUpdate = true;
        while (step < candyAnimateSteps)
        {
            if (boolUpdate)
            {
                m_txtTotalCandy.text = GetFormattedCurrency(startingCandy);
                StoreManager.Instance.UpdateCandyStoreUI(startingCandy);
                boolUpdate = false;
            }
            yield return new WaitForSeconds(Time.fixedDeltaTime * 2);
            if (!boolUpdate)
            {
                boolUpdate = true;
                startingCandy += stepCandy;
                // The cap follows the direction of change: the upper bound for gains, the lower
                // bound for losses.
                if(candyToAdd >= 0)
                {
                    if (startingCandy >= finalCandy)
                    {
                        startingCandy = finalCandy;
                    }
                }
                else if(startingCandy < finalCandy)
                {
                    startingCandy = finalCandy;
                }
                step++;
            }
        }
        m_txtTotalCandy.text = GetFormattedCurrency(finalCandy);
        StoreManager.Instance.UpdateCandyStoreUI(finalCandy);
    }

    /// <summary>
    /// Public entry point. The coroutine runs on this component, not on textGO.
    /// </summary>
    public void AnimateDigitsOnText(GameObject textGO, long startingAmt, int amtToAdd, bool bIsUnityUI)
    {
        StartCoroutine(AnimateDigitsOnTextCR(textGO, startingAmt, amtToAdd, bIsUnityUI));
    }

    /// <summary>
    /// Uses a fixed 25 steps, or 50 above 200000. bIsUnityUI chooses between a UI Text and a
    /// TextMesh. Example: adding 1000 uses steps of 40, shows start up to +920, then writes the
    /// exact final amount.
    /// </summary>
    IEnumerator AnimateDigitsOnTextCR(GameObject textGO, long startingAmt, int amtToAdd, bool bIsUnityUI)
    {
        long finalAmount = startingAmt + amtToAdd;
        int animateSteps = 25;
        if (amtToAdd > 200000)
        {
            animateSteps = 50;            
        }
        int stepAmount = amtToAdd / animateSteps;
        int step = 1;
        bool boolUpdate = true;
        while (step < animateSteps)
        {
            if (boolUpdate)
            {
                if (bIsUnityUI == true)
                    textGO.GetComponent<Text>().text = GetFormattedCurrency(startingAmt);
                else
                    textGO.GetComponent<TextMesh>().text = GetFormattedCurrency(startingAmt);
                boolUpdate = false;
            }
            yield return new WaitForSeconds(Time.fixedDeltaTime * 2);
            if (!boolUpdate)
            {
                boolUpdate = true;
                startingAmt += stepAmount;
                if (startingAmt >= finalAmount)
                {
                    startingAmt = finalAmount;
                }
                step++;
            }
        }
        if (bIsUnityUI == false)
            textGO.GetComponent<TextMesh>().text = GetFormattedCurrency(finalAmount);
        else
            textGO.GetComponent<Text>().text = GetFormattedCurrency(finalAmount);
    }
}
