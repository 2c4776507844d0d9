/*
 * Runs the slot screen's mini games, reward popups and some promo banners as one part of SlotGame.
 * It shares that class's popup state through EnablePopup and ClearPopup, and the fields
 * m_currentMiniGame, m_currentMiniGameObj and m_specialRewardList. A bonus trigger runs
 * LaunchBonusGameCR, which opens the mini game list. LaunchMiniGame creates the chosen game's
 * prefab, while CloseMiniGame and OnMiniGameClosed take it down. Leaving a game for a store
 * records it in GameController.PendingMiniGameType, which keeps its object alive so
 * CheckAndLaunchPendingMiniGame can resume it. Server gifts and share rewards wait on
 * CanLaunchNewPopupTask, and each is credited from the quantity string its collect button passes
 * back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FyberPlugin;

public partial class SlotGame : MonoBehaviour
{
    #region Achievement Banner

    /// <summary>
    /// Handles the achievement banner's collect button. It first cancels the scheduled
    /// DismissAchievementPopups invoke so that timer cannot fire after the banner is handled here.
    /// It then hides the active banner only if it is still showing, and tells SessionM of the claim
    /// only when its instance exists.
    /// </summary>
    public void OnAchBannerCollectClick()
    {
        ObsatixLogger.Log("OnAchBannerCollectClick - called. m_activeAchDisplayGO = "+m_activeAchDisplayGO);
        CancelInvoke("DismissAchievementPopups");
        OnSessionMPopupDismissed();
        if (m_activeAchDisplayGO && m_activeAchDisplayGO.activeInHierarchy)
        {
            m_activeAchDisplayGO.SetActive(false);
        }
        if(SessionM.GetInstance() != null)
        {
            ObsatixLogger.Log("OnAchBannerCollectClick - going to notifyclaimed");
            SessionM.GetInstance().NotifyClaimed();
        }
    }

    /// <summary>
    /// Closing without collecting goes straight through DismissAchievementPopups, so SessionM hears
    /// of no claim on this path.
    /// </summary>
    public void OnAchBannerCloseClick()
    {
        ObsatixLogger.Log("OnAchBannerCloseClick - called. m_activeAchDisplayGO = ");
        DismissAchievementPopups();
    }

    /// <summary>
    /// Detaches this component's handlers from the Google Play services, Chartboost and SessionM
    /// manager singletons, so their events stop calling into it while it is disabled. Each manager
    /// is null-checked on its own, so a missing one only skips its own unsubscriptions.
    /// </summary>
    void OnDisable()
    {
        if(null != GPServicesManager.Instance)
        {
            GPServicesManager.Instance.OnAchievementUnlocked -= OnAchievementUnlock;
            GPServicesManager.Instance.OnGPSHideLoginForever -= OnGPSHideForever;
        }


        if(null != ChartBoostManager.Instance)
        {
            ChartBoostManager.Instance.OnMoreGamesClosed -= OnMoreGamesClosed;
            ChartBoostManager.Instance.OnRewardVideoFinished -= OnCBRewardVideoFinished;
        }


        if (null != SessionMManager.Instance)
        {
            SessionMManager.Instance.OnAvailableStateChange -= OnSessionMStateChange;
            SessionMManager.Instance.OnActivityDismissed -= OnSessionMActivityDismissed;
            SessionMManager.Instance.OnNotifyUnclaimedAchDataUpdated -= OnSessionMAchDataReceived;
        }

    }

    #endregion



    #region MiniGame

    /// <summary>
    /// Waits out the current slot animation before it checks m_currentMiniGame, so a mini game that
    /// became active during the wait stops this run. Otherwise it clears animations, promos and any
    /// user-opened popup, then shows the start image for one second, during which
    /// IsMiniGameInPrgOrPending already returns true. Finally it opens the list popup with miniGame
    /// highlighted as a free, bonus-triggered choice.
    /// </summary>
    IEnumerator LaunchBonusGameCR(MiniGameType miniGame, int chances)
    {
        ObsatixLogger.Log("SlotGame::LaunchBonusGameCR() miniGame:" + miniGame.ToString());
        float delay = GetDelayForCurrentSlotAnim();
        if(delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        if (m_currentMiniGame == MiniGameType.None)
        {
            DeactivateAllAnims(true);
            StopPromoBanners();
            ForceCloseUserTriggeredOpenPopup(false);
            AudioManager.Instance.PlaySfx(AudioManager.SfxFile.FreeSpin);
            m_miniGameStartImgGO.SetActive(true);
            yield return new WaitForSeconds(1.0f);
            m_miniGameStartImgGO.SetActive(false);
            ShowMiniGameListPopup(miniGame, chances, true);
        }     
    }


    /// <summary>
    /// Starts miniGame and returns whether its type has a case in the switch. Only the Spinner uses
    /// chances. bBonusTrigger picks the free or paid stats and, for Match2Temple, sets the
    /// IsBonusGame flag. m_currentMiniGame, the cleared pending type and the MiniGame popup state
    /// are all set before the switch, so they are in place even when false is returned.
    /// </summary>
    public bool LaunchMiniGame(MiniGameType miniGame, int chances, bool bBonusTrigger = true)
    {
        ObsatixLogger.Log("SlotGame::LaunchMiniGame() called. miniGame:" + miniGame.ToString()+" bBonusTrigger:"+bBonusTrigger);

        ForceCloseUserTriggeredOpenPopup(false);

        // A running game is closed through its own logic before the new type is stored in
        // m_currentMiniGame.
        if (m_currentMiniGame != MiniGameType.None)
        {
            CloseMiniGame(m_currentMiniGame);
        }

        m_currentMiniGame = miniGame;

        bool bGameStarted = false;

        // Launching a game drops any game parked for a store visit; the old object is destroyed
        // just below rather than resumed.
        GameController.Instance.PendingMiniGameType = MiniGameType.None;

        if (m_currentMiniGameObj)
        {
            Destroy(m_currentMiniGameObj);
            m_currentMiniGameObj = null;
        }            

        EnablePopup(PopUpType.MiniGame);

        switch (miniGame)
        {
            case MiniGameType.Spinner:
                AudioManager.Instance.PlayMusicWithFade(AudioManager.MusicFile.SpinnerGameBg);
                // Only the Spinner spawns at y = -1 and is given its chance count; the other
                // prefabs spawn at the origin and get no start call here.
                m_currentMiniGameObj = ResourceManager.InstantiatePrefab("MiniGames/Spinner/SpinnerGameLogic", new Vector3(0, -1, 0));
                m_currentMiniGameObj.GetComponent<SpinnerGameLogic>().StartSpinner(chances);
                SessionMManager.Instance.LogAction("carnival_spinner");
                bGameStarted = true;
                break;
            case MiniGameType.Scratchers:
                AudioManager.Instance.PlayMusicWithFade(AudioManager.MusicFile.SpinnerGameBg);
                m_currentMiniGameObj = ResourceManager.InstantiatePrefab("MiniGames/Scratcher/ScratcherLogic", Vector3.zero);
                SessionMManager.Instance.LogAction("scratchers");
                bGameStarted = true;
                break;
            case MiniGameType.TrickOrTreat:
                m_currentMiniGameObj = ResourceManager.InstantiatePrefab("MiniGames/TrickOrTreat/WitchMiniGameGO", Vector3.zero);
                SessionMManager.Instance.LogAction("trick_or_treat");
                bGameStarted = true;
                break;
            case MiniGameType.CandyHunt:
                m_currentMiniGameObj = ResourceManager.InstantiatePrefab("MiniGames/CandyHunt/CandyHunt", Vector3.zero);
                SessionMManager.Instance.LogAction("candy_hunt");
                bGameStarted = true;
                break;
            case MiniGameType.Match2Temple:
                m_currentMiniGameObj = ResourceManager.InstantiatePrefab("MiniGames/Match2Temple/Match2TempleGame", Vector3.zero);
                // Match2TempleLogic.Instance is read right after the prefab is created, so the
                // flag goes to whatever instance is registered at that moment.
                Match2TempleLogic.Instance.IsBonusGame = bBonusTrigger;
                SessionMManager.Instance.LogAction("match_temple");
                bGameStarted = true;
                break;
            case MiniGameType.TurkeySmash:
                m_currentMiniGameObj = ResourceManager.InstantiatePrefab("MiniGames/TurkeySmash/TurkeySmash", Vector3.zero);
                SessionMManager.Instance.LogAction("match_temple");
                bGameStarted = true;
                break;
        }

        // For example, a bonus-triggered Spinner bumps the bonus-games stat and the free counter.
        // It then logs the Flurry event "MiniGame Spinner Events" with EventName Started, and a
        // Google Analytics hit in category "MiniGame - Spinner" with action "MiniGame Spinner
        // Events - Started".
        if (bGameStarted)
        {
            if (bBonusTrigger)
            {
                GameStatsManager.Instance.IncrementBonusGames();
                if (GPServicesManager.Instance != null)
                {
                    GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.MiniGameFree, 1);
                }
            }
            else
            {
                if (GPServicesManager.Instance != null)
                {
                    GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.MiniGamePaid, 1);
                }
            }

            string strGACategory = string.Format("MiniGame - {0}", miniGame.ToString());
            string miniGameEvent = string.Format("MiniGame {0} Events", miniGame.ToString());
            Dictionary<string, string> eventParams = new Dictionary<string, string>();
            eventParams.Add("EventName", "Started");
            Flurry.logEvent(miniGameEvent, eventParams);
            

            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                    .SetEventCategory(strGACategory)
                    .SetEventAction(miniGameEvent+" - Started")
                    .SetEventLabel("MiniGame-Started"));
            }
        }
        
        return bGameStarted;
    }

    /// <summary>
    /// Launches miniGame after 0.2 seconds, with 3 chances and bBonusTrigger left at its default of
    /// true.
    /// </summary>
    public void LaunchMiniGameWithDelay(MiniGameType miniGame)
    {
        StartCoroutine(LaunchMiniGameWithDelayCR(miniGame));
    }

    IEnumerator LaunchMiniGameWithDelayCR(MiniGameType miniGame)
    {
        yield return new WaitForSeconds(0.2f);
        LaunchMiniGame(miniGame,3);
    }

    /// <summary>
    /// Leaves a running mini game for the candy store without losing it. PendingMiniGameType is set
    /// before CloseMiniGame, and while it is set OnMiniGameClosed keeps m_currentMiniGameObj alive,
    /// so CheckAndLaunchPendingMiniGame can resume the game later. None is ignored. The Google
    /// Analytics hit reuses the launch action, and only the Flurry EventName marks the switch.
    /// </summary>
    void SwitchMiniGameToCandyStore(MiniGameType gameType)
    {
        ObsatixLogger.Log("SlotGame::SwitchMiniGameToCandyStore: Mini Game:" + gameType.ToString());
        if (gameType != MiniGameType.None)
        {
            GameController.Instance.PendingMiniGameType = gameType;
            CloseMiniGame(gameType);
            ShowCandyStorePopup(null);

            string strGACategory = string.Format("MiniGame - {0}", gameType.ToString());
            string miniGameEvent = string.Format("MiniGame {0} Events", gameType.ToString());
            Dictionary<string, string> eventParams = new Dictionary<string, string>();
            eventParams.Add("EventName", "SwitchToCandyStore");

            Flurry.logEvent(miniGameEvent, eventParams);

            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                    .SetEventCategory(strGACategory)
                    .SetEventAction(miniGameEvent + " - Started")
                    .SetEventLabel("MiniGame-Started"));
            }
        }
    }

    /// <summary>
    /// Same order of steps as SwitchMiniGameToCandyStore, but it opens the coin store and logs
    /// EventName SwitchToCoinStore.
    /// </summary>
    void SwitchMiniGameToCoinStore(MiniGameType gameType)
    {
        ObsatixLogger.Log("SlotGame::SwitchMiniGameToCandyStore: Mini Game:" + gameType.ToString());
        if (gameType != MiniGameType.None)
        {
            GameController.Instance.PendingMiniGameType = gameType;
            CloseMiniGame(gameType);
            ShowCoinStorePopup(null);

            string strGACategory = string.Format("MiniGame - {0}", gameType.ToString());
            string miniGameEvent = string.Format("MiniGame {0} Events", gameType.ToString());
            Dictionary<string, string> eventParams = new Dictionary<string, string>();
            eventParams.Add("EventName", "SwitchToCoinStore");

            Flurry.logEvent(miniGameEvent, eventParams);

            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                    .SetEventCategory(strGACategory)
                    .SetEventAction(miniGameEvent + " - Started")
                    .SetEventLabel("MiniGame-Started"));
            }
        }
    }

    /// <summary>
    /// Resumes the game parked by a store switch through that game's singleton. It restores
    /// m_currentMiniGame and the MiniGame popup state and restarts that game's music, except
    /// TurkeySmash, which changes no music. A pending CandyHunt or other type has no case here and
    /// is only cleared. The pending type is reset to None on every path, so a second call does
    /// nothing.
    /// </summary>
    void CheckAndLaunchPendingMiniGame()
    {
        if (GameController.Instance.PendingMiniGameType != MiniGameType.None)
        {
            switch (GameController.Instance.PendingMiniGameType)
            {
                case MiniGameType.Spinner:
                    AudioManager.Instance.PlayMusicWithFade(AudioManager.MusicFile.SpinnerGameBg);
                    m_currentMiniGame = MiniGameType.Spinner;
                    SpinnerGameLogic.GetInstance.ResumeSpinner();
                    EnablePopup(PopUpType.MiniGame);
                    break;
                case MiniGameType.TrickOrTreat:
                    AudioManager.Instance.PlayMusicWithFade(AudioManager.MusicFile.TrickOrTreatBG);
                    m_currentMiniGame = MiniGameType.TrickOrTreat;
                    WitchMiniGame.Instance.ResumeMiniGame();
                    EnablePopup(PopUpType.MiniGame);
                    break;
                case MiniGameType.Scratchers:
                    AudioManager.Instance.PlayMusicWithFade(AudioManager.MusicFile.SpinnerGameBg);
                    m_currentMiniGame = MiniGameType.Scratchers;
                    ScratchersGame.GetInstance.ResumeGame();
                    EnablePopup(PopUpType.MiniGame);
                    break;
                case MiniGameType.Match2Temple:
                    AudioManager.Instance.PlayMusicWithFade(AudioManager.MusicFile.Match2TempleBG);
                    m_currentMiniGame = MiniGameType.Match2Temple;
                    Match2TempleLogic.Instance.ResumeMiniGame();
                    EnablePopup(PopUpType.MiniGame);
                    break;
                case MiniGameType.TurkeySmash:                    
                    TurkeySmashLogic.Instance.ResumeMiniGame();
                    m_currentMiniGame = MiniGameType.TurkeySmash;
                    EnablePopup(PopUpType.MiniGame);
                    break;
            }
            GameController.Instance.PendingMiniGameType = MiniGameType.None;
        }
    }

    /// <summary>
    /// Stops the given game through its own singleton, then clears the popup state; None or an
    /// unlisted type only clears the popup. m_currentMiniGame is not reset here: LaunchMiniGame
    /// overwrites it and OnMiniGameClosed resets it.
    /// </summary>
    void CloseMiniGame(MiniGameType gameType)
    {
        ObsatixLogger.Log("SlotGame:: CloseMiniGame. MiniGame = " + gameType.ToString());

        switch(gameType)
        {
            case MiniGameType.Spinner:
                SpinnerGameLogic.GetInstance.CloseSpinnerPopup();
                break;

            case MiniGameType.Scratchers:
                ScratchersGame.GetInstance.StopGame();
                break;
            
            case MiniGameType.TrickOrTreat:
                WitchMiniGame.Instance.StopMiniGame(false);
                break;

            case MiniGameType.CandyHunt:
                CandyHuntLogic.Instance.CloseMiniGame();
                break;

            case MiniGameType.Match2Temple:
                Match2TempleLogic.Instance.StopMiniGame();
                break;

            case MiniGameType.TurkeySmash:
                TurkeySmashLogic.Instance.CloseMiniGame();
                break;
        }
        ClearPopup();
    }

    /// <summary>
    /// Popup state and m_currentMiniGame are reset only when the closed game is the one now shown,
    /// so a late notice from a replaced game leaves the new one alone. Slot music resumes in every
    /// case. The game object is destroyed unless a store switch has parked it as pending.
    /// </summary>
    void OnMiniGameClosed(MiniGameType miniGameType)
    {
        if (m_currentPopUpType == PopUpType.MiniGame && m_currentMiniGame == miniGameType)
        {
            m_currentMiniGame = MiniGameType.None;
            ClearPopup();
        }

        PlaySlotGameBGMusic();
        if (m_currentMiniGameObj && GameController.Instance.PendingMiniGameType == MiniGameType.None)
        {
            Destroy(m_currentMiniGameObj);
            m_currentMiniGameObj = null;
        }
    }

    /// <summary>
    /// True in three cases. The first is while the one-second start image from LaunchBonusGameCR is
    /// visible. The second is while the game state is ShowingPopup with the list or a mini game as
    /// the current popup. The third is while a game is parked as pending for a store visit.
    /// </summary>
    bool IsMiniGameInPrgOrPending()
    {             
        return m_miniGameStartImgGO.activeSelf || 
               ( GameController.Instance.CurrentGameState == GameState.ShowingPopup &&
                 (m_currentPopUpType == PopUpType.MiniGameList || m_currentPopUpType == PopUpType.MiniGame) ) ||
                 GameController.Instance.PendingMiniGameType != MiniGameType.None;
    }

    #endregion



    #region Sale Popup

    /// <summary>
    /// Any other open popup is force-closed first. If the sale banner is already current, that step
    /// is skipped and its popup state is only enabled again.
    /// </summary>
    public void ForceClosePopupAndShowSaleBanner()
    {
        if (m_currentPopUpType != PopUpType.SaleBanner)
        {
            ForceCloseUserTriggeredOpenPopup(true);
        }

        EnablePopup(PopUpType.SaleBanner);
    }

    public void OnCloseSaleBanner()
    {
        ClearPopup();
    }

    /// <summary>
    /// The banner is handed on to the store popup, whereas the mini game and list paths pass null.
    /// </summary>
    public void SwitchFromSaleToCoinStore(SaleBanner banner)
    {
        ShowCoinStorePopup(banner);
    }

    public void SwitchFromSaleToCandyStore(SaleBanner banner)
    {
        ShowCandyStorePopup(banner);
    }

    #endregion



    #region Mini Games List Popup   

    /// <summary>
    /// Opens the list with None, chances -1 and no bonus flag, so every entry keeps its own chances
    /// and nothing is highlighted unless an entry's type is None. It then logs the press to Flurry
    /// and Google Analytics.
    /// </summary>
    public void OnMiniGameButtonClick()
    {
        ShowMiniGameListPopup(MiniGameType.None, -1, false);
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("Placement", "Main Game");
        Flurry.logEvent("MiniGame Btn Pressed", eventParams);

        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("Main Game")
                .SetEventAction("MiniGame Btn Pressed")
                .SetEventLabel("Placement - Main Game"));
        }
    }

    /// <summary>
    /// Enables the list popup state, instantiates the prefab at y = 15 and bounces it down to y = 0
    /// over 0.5 seconds with iTween. The candy total is written before the popup moves.
    /// </summary>
    void ShowMiniGameListPopup(MiniGameType miniGame, int chances, bool bBonusTrigger)
    {        
        EnablePopup(PopUpType.MiniGameList);

        GameObject popup = Resources.Load("PopupPrefabs/MiniGameListPopup") as GameObject;
        m_currentMiniGameListPopup = Instantiate(popup, new Vector3(0f, 15f, 0f), Quaternion.identity) as GameObject;
        m_currentMiniGameListPopup.transform.Find("Canvas/TotalCandyInfo/CandyAmount").GetComponent<Text>().text = D88Utils.GetFormattedCurrency(GameSaveManager.Instance.TotalCandy);
        Hashtable moveToHash = new Hashtable();
        Vector3 finalPos = Vector3.zero;
        moveToHash.Add("y", finalPos.y);
        moveToHash.Add("easetype", iTween.EaseType.easeOutBounce);
        moveToHash.Add("time", 0.5f);
        iTween.MoveTo(m_currentMiniGameListPopup, moveToHash);

        // Each child of the scroll container is expected to carry a MiniGamePopupContainer. The
        // entry whose type equals miniGame gets the glow and is marked free with the given bonus
        // flag; all other entries only lose the glow.
        foreach (Transform thisTransform in m_currentMiniGameListPopup.transform.Find("Canvas/ContentPanel/ScrollArea/ScrollContainer"))
        {
            if (thisTransform.GetComponent<MiniGamePopupContainer>().m_miniGameType == miniGame)
            {
                thisTransform.transform.FindChild("Glow_BG").gameObject.SetActive(true);
                thisTransform.GetComponent<MiniGamePopupContainer>().IsPaidGame = false;
                thisTransform.GetComponent<MiniGamePopupContainer>().IsBonusTriggered = bBonusTrigger;
            }
            else
            {
                thisTransform.transform.FindChild("Glow_BG").gameObject.SetActive(false);
            }

            // A positive chance count goes to every entry, not only the highlighted one. For
            // example, a bonus trigger with 3 chances sets 3 on all entries, while -1 from the
            // menu button leaves each entry unchanged.
            if (chances > 0)
            {
                thisTransform.GetComponent<MiniGamePopupContainer>().Chances = chances;
            }
        }            
    }

    /// <summary>
    /// Clears the popup state before destroying the list; the destroy is skipped when no list
    /// exists.
    /// </summary>
    public void CloseMiniGameListPopup()
    {
        ClearPopup();
        if (m_currentMiniGameListPopup != null)
        {
            GameObject.Destroy(m_currentMiniGameListPopup);
        }
    }

    /// <summary>
    /// Opens the candy store with no sale banner attached.
    /// </summary>
    public void SwitchToCandyStore()
    {
        ShowCandyStorePopup(null);
    }

    #endregion



    #region SpecialRewardPopup

    /// <summary>
    /// Does nothing while a special reward popup is current, so no second showing loop starts then.
    /// Otherwise it starts the showing loop and counts one received server reward per list,
    /// whatever the list's length.
    /// </summary>
    public void ShowRewardPopup(List<System.Object> giftDictList)
    {
        if (m_currentPopUpType != PopUpType.SpecialReward)
        {           
            StartCoroutine(CheckAndShowSpecialRewardPopup(giftDictList));

            if (GPServicesManager.Instance != null)
            {
                GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.ServerRewardRecd, 1);
            }
        }
    }

    /// <summary>
    /// Keeps the list in m_specialRewardList, which OnCollectSpecialReward shrinks from the front,
    /// so index 0 is always the gift on screen. Before each RewardPopup opens,
    /// CanLaunchNewPopupTask is polled every 0.25 seconds.
    /// </summary>
    IEnumerator CheckAndShowSpecialRewardPopup(List<System.Object> giftDictList)
    {
        m_specialRewardList = giftDictList;

        // The first gift always shows; each next one waits for the open popup to be collected
        do
        {
            while (!CanLaunchNewPopupTask(PopUpType.SpecialReward))
            {
                yield return new WaitForSeconds(0.25f);
            }

            ForceCloseUserTriggeredOpenPopup(false);
            EnablePopup(PopUpType.SpecialReward);
            GameObject popupPrefab = Resources.Load("PopupPrefabs/RewardPopup") as GameObject;
            m_currentSpecialRewardPopup = Instantiate(popupPrefab, popupPrefab.transform.position, Quaternion.identity) as GameObject;
            m_currentSpecialRewardPopup.transform.FindChild("CollectBtn").GetComponent<Button>().m_onClickGO = this.gameObject;
            AudioManager.Instance.PlaySfx(AudioManager.SfxFile.Applause_WithPopup, true);
            // Each gift is a dictionary keyed by a RewardType name. Coins is checked before Candy
            // and Candy before Spins, so only the first key found is shown. If none of the three
            // keys is present, no image is shown and the quantity stays 0.
            object currentGift = m_specialRewardList[0];
            Dictionary<string, System.Object> rewardDict = new Dictionary<string, object>();
            rewardDict = (Dictionary<string, System.Object>)currentGift;
            int rewardQuantity = 0;
			if (rewardDict.ContainsKey(RewardType.Coins.ToString()))
			{
				m_currentSpecialRewardPopup.transform.Find ("Info/RewardImg/Coin").gameObject.SetActive (true);
				// When the gift's tierMx is true, the amount is multiplied by the player's tier
				// multiplier. For example, 1000 coins with a multiplier of 3 shows and later
				// credits 3000. Candy uses the low-tier candy multiplier, and spins are never
				// multiplied.
				rewardQuantity = System.Convert.ToInt32 (rewardDict [RewardType.Coins.ToString ()]) * (rewardDict.ContainsKey ("tierMx") && (bool)rewardDict ["tierMx"] ? LevelManager.Instance.GetCoinsRewardMultiplierByTier () : 1);
			}
			else if (rewardDict.ContainsKey(RewardType.Candy.ToString()))
			{
				m_currentSpecialRewardPopup.transform.Find("Info/RewardImg/Candy").gameObject.SetActive(true);
				rewardQuantity = System.Convert.ToInt32(rewardDict[RewardType.Candy.ToString()]) * (rewardDict.ContainsKey ("tierMx") && (bool)rewardDict ["tierMx"] ? LevelManager.Instance.GetCandyRewardMultiplierByTierLow () : 1);
			}
			else if (rewardDict.ContainsKey(RewardType.Spins.ToString()))
			{
				m_currentSpecialRewardPopup.transform.Find("Info/RewardImg/FreeSpin").gameObject.SetActive(true);
				rewardQuantity = System.Convert.ToInt32(rewardDict[RewardType.Spins.ToString()]);
			}

            // The multiplied amount reaches the collect handler as the button's string parameter,
            // so the amount credited equals the amount displayed.
            m_currentSpecialRewardPopup.transform.FindChild("CollectBtn").GetComponent<Button>().m_onClickParam = rewardQuantity.ToString();
            m_currentSpecialRewardPopup.transform.Find("Info/Quantity").GetComponent<TextMesh>().text = CustomLong.GetLongValueString(rewardQuantity);

            // The loop test runs one frame after a popup opens, before that gift is collected.
            // With three gifts, the first shows at count 3 and the second at count 2 after one
            // collection. The third shows at count 1, then the loop ends, leaving the last
            // collection to OnCollectSpecialReward.
            yield return null;
        } while (m_specialRewardList.Count > 1);
    }

    /// <summary>
    /// Credits the gift at index 0 from the button's quantity string rather than the raw dictionary
    /// value, then removes it. The type is read from the keys in the same order used when the gift
    /// was shown. Only after the last gift is removed is the server command reset and saved.
    /// </summary>
    void OnCollectSpecialReward(string QuantityString)
    {
        DailyBonus.Reward reward = new DailyBonus.Reward();
        object currentGift = m_specialRewardList[0];
        Dictionary<string, System.Object> giftDict = new Dictionary<string, object>();
        giftDict = (Dictionary<string, System.Object>)currentGift;
        int quantity = System.Convert.ToInt32(QuantityString);

        if (giftDict.ContainsKey(RewardType.Coins.ToString()))
		{
			reward.Coins = quantity;
			GameSaveManager.Instance.TotalCoins += quantity;
			UpdateTotalCoinsTextWithAnimation(quantity);
            StartCoroutine(AnimateCoinsAndCloseRewardPopup(m_currentSpecialRewardPopup.transform.Find("Info/RewardImg/Coin").position, reward, 4));
		}		
		else if (giftDict.ContainsKey (RewardType.Candy.ToString ()))
		{
			reward.Candy = quantity;
			GameSaveManager.Instance.TotalCandy += quantity;
			UpdateTotalCandyTextWithAnimation(quantity);
            GameStatsManager.Instance.UpdateCandyEarned(reward.Candy);
            StartCoroutine(AnimateCoinsAndCloseRewardPopup(m_currentSpecialRewardPopup.transform.Find("Info/RewardImg/Candy").position, reward, 4));
        }
        else if (giftDict.ContainsKey(RewardType.Spins.ToString()))
		{
			m_rewardValue = quantity;
			RewardFreeSpins();
			reward.FreeSpins = quantity;
            StartCoroutine(AnimateCoinsAndCloseRewardPopup (m_currentSpecialRewardPopup.transform.Find ("Info/RewardImg/FreeSpin").position, reward, 4));
		}

		m_specialRewardList.RemoveAt(0);
		if (m_specialRewardList.Count == 0)
		{
			PlayerDataSyncManager.Instance.ResetServerCommandAndSaveToServer();
		}
    }

    /// <summary>
    /// Spawns one flying reward animation per 0.1-second step at TargetPos, five steps for coins or
    /// candy. It then waits 0.5 seconds and closes the popup, about one second in all. For free
    /// spins, steps is set to 0 and then decremented to -1, so the loop ends after a single
    /// 0.1-second wait and the popup closes with no extra delay.
    /// </summary>
    IEnumerator AnimateCoinsAndCloseRewardPopup(Vector3 TargetPos, DailyBonus.Reward Reward, int Speed)
    {
        int steps = 5;
        float delay = 0;

        while (steps > 0)
        {
            if (Reward.Coins > 0)
            {
                delay = 0.5f;
                // Coins and candy are checked separately, so a reward holding both spawns two
                // animations per step; the candy ones switch to the candy image.
                AnimationRewardBehaviour instance = (Instantiate(ThemeSpecificHandler.Instance.m_rewardAnimGO, TargetPos, Quaternion.identity) as GameObject).GetComponent<AnimationRewardBehaviour>();
                instance.speed = Speed;
                instance.m_useLerp = true;
            }

            if (Reward.Candy > 0)
            {
                delay = 0.5f;
                AnimationRewardBehaviour instance = (Instantiate(ThemeSpecificHandler.Instance.m_rewardAnimGO, TargetPos, Quaternion.identity) as GameObject).GetComponent<AnimationRewardBehaviour>();
                instance.speed = Speed;
                instance.m_useLerp = true;
                instance.UseImage(AnimationRewardBehaviour.ItemType.Candy);
            }

            if (Reward.FreeSpins > 0)
            {
                delay = 0;
                steps = 0;
            }

            yield return new WaitForSeconds(0.1f);
            steps--;
        }

        yield return new WaitForSeconds(delay);
        CloseSpecialRewardPopup();
    }

    /// <summary>
    /// Clears the popup state, then destroys the popup object that server gifts and share rewards
    /// both keep in m_currentSpecialRewardPopup.
    /// </summary>
    void CloseSpecialRewardPopup ()
	{
        ClearPopup();
        if (m_currentSpecialRewardPopup != null)
        {
            GameObject.Destroy(m_currentSpecialRewardPopup);
        }
    }    

    #endregion



    #region ShareRewardPopup
    /// <summary>
    /// Uses the same SpecialReward popup type as server gifts, so nothing starts while one of those
    /// popups is current.
    /// </summary>
    public void ShowShareRewardPopup(int candyAmount, BranchUniversalObject branchObj)
    {
        if (m_currentPopUpType != PopUpType.SpecialReward)
        {
            StartCoroutine(CheckAndShowShareRewardPopup(candyAmount, branchObj));
        }
    }

    /// <summary>
    /// Polls CanLaunchNewPopupTask every 0.5 seconds, then opens ShareRewardPopup and routes its
    /// collect button by name to OnCollectShareReward on this object. The text depends only on
    /// whether the Branch metadata contains the key IsSender, not on its value. With the key, the
    /// player is the invited user, and the sender is named when SenderName is present. Without it,
    /// the player is the one who shared, which also reports an InviteSuccess game event.
    /// </summary>
    IEnumerator CheckAndShowShareRewardPopup(int candyAmount, BranchUniversalObject branchObj)
    {
        while (!CanLaunchNewPopupTask(PopUpType.SpecialReward))
        {
            yield return new WaitForSeconds(0.5f);
        }

        ForceCloseUserTriggeredOpenPopup(false);
        EnablePopup(PopUpType.SpecialReward);
        GameObject popupPrefab = Resources.Load("PopupPrefabs/ShareRewardPopup") as GameObject;
        m_currentSpecialRewardPopup = Instantiate(popupPrefab, popupPrefab.transform.position, Quaternion.identity) as GameObject;
        m_currentSpecialRewardPopup.transform.FindChild("CollectBtn").GetComponent<Button>().m_onClickFun = "OnCollectShareReward";
        m_currentSpecialRewardPopup.transform.FindChild("CollectBtn").GetComponent<Button>().m_onClickGO = this.gameObject;
        
        if (branchObj.metadata.ContainsKey("IsSender"))
        {
            if (branchObj.metadata.ContainsKey("SenderName"))
            {
                m_currentSpecialRewardPopup.transform.FindChild("Title").GetComponent<TextMesh>().text = "Gift From A Friend!";
                m_currentSpecialRewardPopup.transform.FindChild("MsgCanvas/Panel/MsgText").GetComponent<Text>().text = string.Format("Thank you for accepting {0}â€™s invite!\n Collect your free Candy!", branchObj.metadata["SenderName"]);
            }
            else
            {
                m_currentSpecialRewardPopup.transform.FindChild("MsgCanvas/Panel/MsgText").GetComponent<Text>().text = "You just earned free Candy for downloading Carnival Slots!";
            }

            if (GPServicesManager.Instance != null)
            {
                GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.ShareRewardRecd_ReferredUser, 1);
            }
        }
        else
        {
            m_currentSpecialRewardPopup.transform.FindChild("Title").GetComponent<TextMesh>().text = "Share Reward";
            m_currentSpecialRewardPopup.transform.FindChild("MsgCanvas/Panel/MsgText").GetComponent<Text>().text = "Thank you for sharing Carnival Slots.\n You just earned free Candy!";

            ThemeSpecificHandler.Instance.reportGameEvent(GameEventType.InviteSuccess, 0);

            if(GPServicesManager.Instance != null)
            {
                GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.ShareRewardRecd_Referrer, 1);
            }
        }
		AudioManager.Instance.PlaySfx(AudioManager.SfxFile.Applause_WithPopup, true);
		m_currentSpecialRewardPopup.transform.Find("Info/RewardImg/Candy").gameObject.SetActive(true);
		// The candy amount is passed through the button as a string and shown as given, with no
		// tier multiplier.
		m_currentSpecialRewardPopup.transform.FindChild("CollectBtn").GetComponent<Button>().m_onClickParam = candyAmount.ToString();
		m_currentSpecialRewardPopup.transform.Find("Info/Quantity").GetComponent<TextMesh>().text = CustomLong.GetLongValueString(candyAmount);
	}

    // Called as OnClickHandler from Button's onClick event
    void OnCollectShareReward(string quantityString)
    {
        // Credits the share candy locally, redeems the same amount through BranchManager and
        // updates candy stats. It then plays the candy animation, which also closes the popup.
        // There is no list to shrink, unlike server gifts.
        DailyBonus.Reward reward = new DailyBonus.Reward();        
        int quantity = System.Convert.ToInt32(quantityString);
        reward.Candy = quantity;
        GameSaveManager.Instance.TotalCandy += quantity;
        BranchManager.Instance.RedeemCandy(quantity);
        GameStatsManager.Instance.UpdateCandyEarned(reward.Candy);
        UpdateTotalCandyTextWithAnimation(quantity);
        StartCoroutine(AnimateCoinsAndCloseRewardPopup(m_currentSpecialRewardPopup.transform.Find("Info/RewardImg/Candy").position, reward, 4));       
    }

    #endregion



    #region Earn Candy Promo
    /// <summary>
    /// Closes the earn-candy promo badge and opens the earn-candy popup for feature, which is
    /// "invite-girlpromo" when no argument is passed.
    /// </summary>
    void OnEarnCandyPromoClick(string feature = "invite-girlpromo")
    {
        PromoManager.Instance.CloseEarnCandyPromoBadge();
        ShowEarnCandyPopup(feature);
    }

    /// <summary>
    /// Closes the badge without opening the popup and logs the close to Flurry and Google Analytics
    /// under the HUD category.
    /// </summary>
    void OnEarnCandyPromoCloseBtnClicked()
    {
        PromoManager.Instance.CloseEarnCandyPromoBadge();

        Flurry.logEvent("Earn Candy Girl Promo Closed");
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("HUD")
                .SetEventAction("Earn Candy Girl Promo Closed"));
        }
    }
    #endregion
}
