/*
 * Handles the slot screen's HUD clicks that open and close the coin, candy and booster stores, the
 * lobby, stats, paytable and auto-spin popups, and builds and spins the reels. Each popup change
 * is logged to Flurry and Google Analytics, hides or restores the banner ad, and may request an
 * interstitial. Popup handling relies on EnablePopup and ClearPopup, and on GameController's game
 * state, which several handlers check so nothing opens during a spin or over another popup. Reel
 * setup runs in a fixed order: LoadSlotMachineAssets instantiates the theme prefab,
 * LoadSlotMachine creates one list per "Reel_N" key, UpdateReelItems fills those lists, and
 * InitializeReelItemsPos lays the items out under per-reel parents. SpinReels then tweens each
 * parent downward, and iTween calls SpinningUpdate each frame to wrap items back to the top and,
 * once, to apply the random stop results.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public partial class SlotGame : MonoBehaviour
{
    /// <summary>
    /// Returns from any store section to the main game. Coins are refreshed because a purchase may
    /// have changed them, the popup state is cleared, and the screen is logged. The banner ad is
    /// restored, the pending mini-game check runs, and the promo manager is told the store closed.
    /// </summary>
    private void OnCoinsStoreCloseClick()
    {
		StoreManager.Instance.CloseStore ();
        UpdateTotalCoinsText();
        ClearPopup();
        Flurry.logEvent("Main Game Screen");
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogScreen("Main Game");
        }

        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.ShowBannerAd();
            // The interstitial is requested only when today's recorded in-app purchase amount is
            // exactly zero, so a player who bought something today sees no interstitial on close.
            if (GameStatsManager.Instance.GetDayStats()._iAPPurchasesAmt == 0) AdsManager.Instance.ShowInterstitialAd(IntAdsPlacement.CoinStoreClose);   
        }

        // This runs after ClearPopup and the ad requests, so the popup state is already reset when
        // the pending mini-game is checked.
        CheckAndLaunchPendingMiniGame();

        PromoManager.Instance.reportGameEvent(GameEventType.StoreClosed);
    }

    /// <summary>
    /// Closing the stats popup follows the same steps as closing the store, but it leaves the
    /// banner alone and always requests the StatsClose interstitial when an AdsManager exists.
    /// </summary>
    private void OnCloseStatsPopupClick()
    {
        m_statsPopupGO.SetActive(false);
        UpdateTotalCoinsText();
        ClearPopup();
        Flurry.logEvent("Main Game Screen");
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogScreen("Main Game");
        }

        if (AdsManager.Instance != null) AdsManager.Instance.ShowInterstitialAd(IntAdsPlacement.StatsClose);
    }

    /// <summary>
    /// Returns false and leaves the lobby untouched while GameController is showing the UnlockTheme
    /// popup. Otherwise it notifies LobbyScreen, plays the slide-back animation, clears the popup
    /// state, logs the main screen and returns true. Callers use the result to decide whether ads
    /// should follow.
    /// </summary>
    private bool CloseLobbyPopup()
    {
        // don't close lobby if unlock popup is enabled unless it was popped up automatically while at machine selection scene
        if (null != GameController.Instance && GameController.Instance.CurrentGameState == GameState.ShowingPopup && GameController.Instance.CurrentPopup == PopUpType.UnlockTheme)
            return false;

        m_lobbyPopupGO.GetComponent<LobbyScreen>().OnCloseLobbyPopup();
        // The lobby GameObject is not deactivated here; only the "SlideTopBack" animation is
        // played on it.
        m_lobbyPopupGO.GetComponent<Animation>().Play("SlideTopBack");
        ClearPopup();

        Flurry.logEvent("Main Game Screen");
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogScreen("Main Game");
        }
        return true;
    }

    private void OnCloseLobbyClick()
    {
        // click listeners on "start" and "close" buttons
        if(CloseLobbyPopup())
        {
            // Both ad calls sit inside the success branch, so a lobby kept open by the unlock
            // popup triggers no ads.
            if (AdsManager.Instance != null) AdsManager.Instance.ShowInterstitialAd(IntAdsPlacement.LobbyClose);
            if (null != AdsManager.Instance) AdsManager.Instance.ShowBannerAd();
        }
    }

	private void CheckThemeChange()
	{
		// SendMessage calls "CheckThemeSwitch" on every component of the lobby object. With
		// Unity's default options, an error is logged if no component has that method.
		m_lobbyPopupGO.SendMessage("CheckThemeSwitch");
	}

    private void OnLobbyClick()
    {
        // The lobby cannot be opened during a spin or while any popup is shown.
        if (GameController.Instance.CurrentGameState == GameState.Spinning || GameController.Instance.CurrentGameState == GameState.ShowingPopup) 
            return;

        ShowLobbyPopup();
    }

    private void ShowLobbyPopup() {
        // Empty theme and position strings are handed on unchanged to
        // LobbyScreen.UpdateLobbyScreen.
        ShowLobbyPopup(string.Empty, string.Empty);
    }

    private void ShowLobbyPopup(string themeToSelect, string themePosition)
    {
        if (AdsManager.Instance != null) AdsManager.Instance.HideBannerAd();
        // The object is activated before UpdateLobbyScreen and the "SlideTop" animation run,
        // because Unity does not play Animation clips on an inactive GameObject.
        m_lobbyPopupGO.SetActive(true);
        m_lobbyPopupGO.GetComponent<LobbyScreen>().UpdateLobbyScreen(themeToSelect, themePosition);
        m_lobbyPopupGO.GetComponent<Animation>().Play("SlideTop");
        // Registering the Lobby popup is what makes later state checks reject other HUD clicks
        // until ClearPopup runs.
        EnablePopup(PopUpType.Lobby);

        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogScreen("Machines Screen");            
        }
        Flurry.logEvent("Machines Screen");
    }

    void OnCoinStoreClick()
    {
        // The same guard as the lobby: a spin or an open popup blocks the coin store.
        if (GameController.Instance.CurrentGameState == GameState.Spinning || GameController.Instance.CurrentGameState == GameState.ShowingPopup)
            return;

        ShowCoinStorePopup();

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("Placement", "Main Game");
        Flurry.logEvent("Add Coins Btn Pressed", dic);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(
               new EventHitBuilder()
               .SetEventCategory("Main Game")
               .SetEventAction("Add Coins Btn Pressed")
            );
        }
    }

    void OnBuyBoosterClick()
    {
        // The booster menu is closed and the HUD disabled right away, and the store opens 0.3
        // seconds later through the coroutine.
        CloseBoosterMenu();
        DisableHudBtns(true);

        // Starting the coroutine by its string name passes the delay as its single object
        // argument.
        StartCoroutine("OpenBoosterStoreWithDelay", .3f);

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("Placement", "Booster Menu");
        Flurry.logEvent("Buy Boosters Btn", dic);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(
               new EventHitBuilder()
               .SetEventCategory("Booster Menu")
               .SetEventAction("Booster Menu - Buy Boosters Btn")
            );
        }
    }

    IEnumerator OpenBoosterStoreWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        // The state is checked again after the wait, because a spin or another popup may have
        // started during the 0.3 seconds. In that case the booster store is not opened.
        if (GameController.Instance.CurrentGameState == GameState.Spinning || GameController.Instance.CurrentGameState == GameState.ShowingPopup)
            yield break;

        ShowBoosterStorePopup();
    }

    void OnCandyStoreClick()
    {
        // The candy store uses the same spinning and popup guard as the coin store.
        if (GameController.Instance.CurrentGameState == GameState.Spinning || GameController.Instance.CurrentGameState == GameState.ShowingPopup)
            return;

        ShowCandyStorePopup();

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("Placement", "Main Game");
        Flurry.logEvent("Add Candy Btn Pressed", dic);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(
               new EventHitBuilder()
               .SetEventCategory("Main Game")
               .SetEventAction("Add Candy Btn Pressed")
            );
        }

    }

    /// <summary>
    /// Only the coin-store path refreshes the coin text and asks Fyber for coins with the "candy"
    /// argument. The optional sale banner is passed through to StoreManager.OpenStore.
    /// </summary>
    private void ShowCoinStorePopup(SaleBanner banner=null)
    {
        if (AdsManager.Instance != null) AdsManager.Instance.HideBannerAd();

		StoreManager.Instance.OpenStore (StoreManager.StoreSection.CoinStore, banner);
        UpdateTotalCoinsText();
        // The coin, candy and booster popups all register PopUpType.CoinStore, so the popup state
        // does not tell the three store sections apart.
        EnablePopup(PopUpType.CoinStore);

        if (null != FyberManager.Instance) FyberManager.Instance.RequestCoins("candy");
    }

    private void ShowCandyStorePopup(SaleBanner banner = null)
    {
        if (AdsManager.Instance != null) AdsManager.Instance.HideBannerAd();

		StoreManager.Instance.OpenStore(StoreManager.StoreSection.CandyStore, banner);
        EnablePopup(PopUpType.CoinStore);
    }

    private void ShowBoosterStorePopup()
    {
        if (AdsManager.Instance != null) AdsManager.Instance.HideBannerAd();

		StoreManager.Instance.OpenStore(StoreManager.StoreSection.BoosterStore, null);
        EnablePopup(PopUpType.CoinStore);
    }

    // called from lobby scene
    public void SwitchLobbyToCandyStore()
    {  
        // The return value is ignored, so the candy store opens even when CloseLobbyPopup left the
        // lobby open.
        CloseLobbyPopup();

        ShowCandyStorePopup();
    }

    void OnStatsClick(string Location)
    {
        // When the request comes from the level info popup, that popup is closed before the
        // ShowingPopup check below. Unlike the store handlers, this one does not check for a spin.
        if (Location == "LevelInfoPopup")
            CloseLevelInfoPopup();

        if (GameController.Instance.CurrentGameState == GameState.ShowingPopup)
            return;

        m_statsPopupGO.SetActive(true);
        // "LoadAndDisplayStats" goes through SendMessage after activation, so the stats component
        // receives it on an active object.
        m_statsPopupGO.SendMessage("LoadAndDisplayStats");
        EnablePopup(PopUpType.Stats);

        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogScreen("Stats");
        }

        Dictionary<string, string> dic = new Dictionary<string, string>();
        // The caller's Location string becomes the Flurry "Placement" parameter as is.
        dic.Add("Placement", Location);
        Flurry.logEvent("Stats Btn Pressed", dic);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(
               new EventHitBuilder()
               .SetEventCategory("Main Game")
               .SetEventAction("Stats Btn Pressed")
            );
        }
    }

    private void SetPopupOverlayOrder(string layer)
    {
        SpriteRenderer sr = m_popupOverlay.GetComponent<SpriteRenderer>();
        // This changes only the overlay's sorting layer; its order within the layer is set
        // separately by SetPopupOverlayOrderID.
        sr.sortingLayerName = layer;
    }

    private void SetPopupOverlayOrderID(int id)
    {
        SpriteRenderer sr = m_popupOverlay.GetComponent<SpriteRenderer>();
        sr.sortingOrder = id;
    }

    private void ShowPopupOverlay(bool show)
    {
        m_popupOverlay.SetActive(show);
    }

    void UpdatePayTable()
    {
        ObsatixLogger.Log("Entered here UpdatePayTable");
        // SendMessage takes a single argument, so the machine details, the asset list and the
        // UpdateTable flag (false here) are packed into one dictionary for "InitializeTable".
        Dictionary<string, object> dicParams = new Dictionary<string, object>();
        dicParams.Add("SlotDetails", m_slotMachineDetails);
        dicParams.Add("SlotAssetsList", m_slotAssetsList);
        dicParams.Add("UpdateTable", false);

        m_payTablePopupGO.SendMessage("InitializeTable", dicParams);
    }

    private void OnPayTableClick()
    {
        m_payTablePopupGO.SetActive(true);
        // Invoke delays the table setup by twice the last frame's duration. At 60 fps, deltaTime
        // is about 0.0167 s, so the call runs about 0.033 s after the popup is activated.
        Invoke("UpdatePayTable", Time.deltaTime * 2.0f);
        EnablePopup(PopUpType.PayTable);

        Flurry.logEvent("Paytable");
        Flurry.logEvent("Paytable Btn Pressed");
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(
               new EventHitBuilder()
               .SetEventCategory("Main Game")
               .SetEventAction("Paytable Btn Pressed")
            );
            GAManager.Instance.m_googleAnalytics.LogScreen("Paytable");
        }
    }

    void OnBetMaxClicked()
    {
        // Bet Max does nothing during a spin or while a popup is open.
        if (GameController.Instance.CurrentGameState == GameState.Spinning || GameController.Instance.CurrentGameState == GameState.ShowingPopup) return;
        // Bet Per Line

        m_linesBet = m_slotMachineDetails.MaxPayLines;
        // At the maximum line count, only the decrease button stays usable.
        m_btnIncreasePayLinesGO.SetActive(false);
        m_btnDecreasePayLinesGO.SetActive(true);
        m_txtPayLines.text = m_linesBet.ToString();
        UpdatePayLines();

        //Bet Amount
        m_betValueIndex = m_betValues.Length - 1;
        // This takes the last entry of m_betValues, so that array must not be empty; a length of 0
        // would give index -1.
        m_betAmountPerLine = m_betValues[m_betValueIndex];
        m_btnIncreaseBetGO.SetActive(false);
        m_btnDecreaseBetGO.SetActive(true);
        m_txtBetAmount.text = m_betAmountPerLine.ToString();
        UpdateTotalBetAmount();

        Flurry.logEvent("MaxBet Btn Pressed");
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("Source", "Bet Max");
        Flurry.logEvent("Reel Spin", dic);
		if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
			GAManager.Instance.m_googleAnalytics.LogEvent(
                new EventHitBuilder()
					.SetEventCategory("Main Game")
					.SetEventAction("MaxBet Btn Pressed")
            );
			GAManager.Instance.m_googleAnalytics.LogEvent(
				new EventHitBuilder()
				.SetEventCategory("Main Game")
				.SetEventAction("Reel Spin")
				.SetEventLabel("Source - Bet Max")
			);
        }
        // Bet Max spins right after the maximum lines and bet are applied, then notifies the
        // tutorial.
        HandleSpin();
        SendEventToTutorial();
    }

    void OnTournamentsClick()
    {
    }

    private void OnAutoSpinPackClick(string packNumber)
    {      
        // packNumber is 1-based text, and null or empty selects the first pack. For example, "3"
        // gives index 2. Non-numeric text makes int.Parse throw.
        int packIndex = 0;
        if (!string.IsNullOrEmpty(packNumber))
            packIndex = (int.Parse(packNumber) - 1);

        // Price equal to the balance is allowed. The spins are activated first, then the candy is
        // deducted, the balance text is animated and the popup is closed.
        if (m_autoSpinPackInfo[packIndex].priceInCandy <= GameSaveManager.Instance.TotalCandy)
        {
            ActivateAutoSpinWithSpins(m_autoSpinPackInfo[packIndex].spins);
            GameSaveManager.Instance.TotalCandy -= m_autoSpinPackInfo[packIndex].priceInCandy;
            UpdateTotalCandyTextWithAnimation(0);
            OnCloseAutoSpinsClick();

            if (null != GPServicesManager.Instance)
                GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.CandySpent, (uint)m_autoSpinPackInfo[packIndex].priceInCandy);
        }
        else
            ShowOutOfCandyToast();
    }

    private void OnCloseAutoSpinsClick()
    {
        m_autoSpinPopupGO.SetActive(false);
        ClearPopup();
    }

    private void OnAutoSpinAddCandyClick()
    {
        // The auto-spin popup is closed before the candy store opens, so ClearPopup runs before
        // EnablePopup registers the store.
        OnCloseAutoSpinsClick();
        ShowCandyStorePopup();

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("Placement", "Auto Spin");
        Flurry.logEvent("Add Candy Btn Pressed", dic);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(
               new EventHitBuilder()
               .SetEventCategory("Auto Spin")
               .SetEventAction("Add Candy Btn Pressed")
            );
        }
    }

    #region MISC FUNCTIONS
    void SetSpinsBtnText()
    {
        string spinsText = string.Empty;
        // While auto spin is active, the button reads STOP, or RESUME when paused (in a smaller
        // size, 54 instead of 72). Otherwise it shows SPIN with the hold-for-auto-spin hint.
        if (m_autoSpinActive)
        {
            string textToShow = "STOP";
            if (IsAutoSpinPaused())
            {
                textToShow = "RESUME";
                spinsText = string.Format("<color=#FFF0B3><size=54>{0}</size></color>", textToShow);
            }
            else
                spinsText = string.Format("<color=#FFF0B3><size=72>{0}</size></color>", textToShow);
        }
        else
            spinsText = "<size=80>SPIN</size>\n<color=#045335><size=32>Hold for\nAuto Spin</size></color>";

        m_txtSpinBtn.text = spinsText;
    }

    string GetSpinsInfoText()
    {
        // With zero spins the text is "GOOD LUCK!". With a win streak of 2 or less it shows the
        // spin count. Above that it shows the streak, so 15 spins and a streak of 3 give the
        // streak text.
        if (GameStatsManager.Instance.TotalSpins == 0) {
            return "GOOD LUCK!";
        } else if (GameStatsManager.Instance.CurrentWinStreak <= 2) {
            return GetInfoText(GameStatsManager.Instance.TotalSpins, "SPIN # ");
        }

        return GetWinStreakInfoText();
	}
    string GetWinStreakInfoText() {
        return GetInfoText(GameStatsManager.Instance.CurrentWinStreak, "WIN STREAK - ");
    }
    string GetInfoText(int number, string text) {
        string spinsText = string.Empty;
        spinsText += text;
        // A negative number is left out and only the label is returned. Labels end with a space
        // and the number is prefixed with one, so "SPIN # " with 7 gives two spaces before the
        // colored 7.
        if (number >= 0)
            spinsText += " <color=#00ffffff>" + number + "</color>";
        return spinsText;
    }

    #region PAYLINES
    void UpdatePayLines()
    {
        // The numbers and disabled arrays are indexed with the same i as the draw array, so they
        // must be at least as long; m_linesBet must not exceed the draw array length.
        if ((m_slotAssetsList.m_payLinesDrawGO != null) && (m_slotAssetsList.m_payLinesDrawGO.Length > 0))
        {
            int i = 0;
            // Lines up to the current bet show their drawing and number and hide the disabled
            // marker.
            while (i < m_linesBet)
            {
                m_slotAssetsList.m_payLinesDrawGO[i].SetActive(true);
                m_slotAssetsList.m_payLinesNumbersGO[i].SetActive(true);
                m_slotAssetsList.m_payLinesDisGO[i].SetActive(false);
                i++;
            }

            while (i < m_slotAssetsList.m_payLinesDrawGO.Length)
            {
                m_slotAssetsList.m_payLinesDrawGO[i].SetActive(false);
                m_slotAssetsList.m_payLinesNumbersGO[i].SetActive(false);

                // Lines above the bet hide their drawing and number, and show the disabled marker
                // only if the machine supports them. For example, with 30 draw objects,
                // MaxPayLines 25 and a bet of 10 lines: 0–9 are active, 10–24 show the disabled
                // marker, and 25–29 show nothing.
                if (i < m_slotMachineDetails.MaxPayLines)
                    m_slotAssetsList.m_payLinesDisGO[i].SetActive(true);
                else
                    m_slotAssetsList.m_payLinesDisGO[i].SetActive(false);

                i++;
            }

        }
    }

    void HidePayLines()
    {
        if ((m_slotAssetsList.m_payLinesDrawGO != null) && (m_slotAssetsList.m_payLinesDrawGO.Length > 0))
        {
            // Only the first m_linesBet line drawings are hidden; the numbers and disabled markers
            // keep their state.
            for (int i = 0; i < m_linesBet; i++)
            {
                m_slotAssetsList.m_payLinesDrawGO[i].SetActive(false);
            }
        }
    }
    #endregion

    #endregion

    #region THEME_HANDLING
    private string GetThemeInGameSaveKey()
    {
        // An unmatched theme makes the id null, and C# string concatenation treats null as empty,
        // so the key becomes just "MachineState_".
        return "MachineState_" + GetCurrentThemeId();
    }

    private string GetCurrentThemeId()
    {
        switch (GameSaveManager.Instance.Theme)
		{
			case Theme.Fun_Fair: return "fun_fair";
			case Theme.Mardi_Gras: return "mardi_gras";
			case Theme.Rio_Craze: return "rio_craze";
			case Theme.St_Patricks: return "st_patricks";
			case Theme.July_4th: return "july_4th";
			case Theme.Town_Circus: return "town_circus";
            case Theme.Oktoberfest: return "oktoberfest";
            case Theme.Trick_Or_Treat: return "trick_or_treat";
			case Theme.Winter_Carnival: return "winter_carnival";
            case Theme.Oriental_Temple: return "oriental_temple";
			// Bunnies_And_Eggs uses the id "easter_magic". Themes not listed return null.
			case Theme.Bunnies_And_Eggs: return "easter_magic";
			case Theme.Turkey_Roast: return "turkey_roast";
        }

        return null;
    }
    string GetThemePrefabPath()
    {
        ObsatixLogger.Log("SlotGame :: GetThemePrefabPath :: " + GameSaveManager.Instance.Theme + " :: " + Time.time);
        // The Resources paths under "MachinePrefabs/" use the same ids as GetCurrentThemeId,
        // including "easter_magic" for Bunnies_And_Eggs.
        switch (GameSaveManager.Instance.Theme)
        {
			case Theme.Fun_Fair: return "MachinePrefabs/fun_fair";
			case Theme.Mardi_Gras: return "MachinePrefabs/mardi_gras";
			case Theme.Rio_Craze: return "MachinePrefabs/rio_craze";
			case Theme.St_Patricks: return "MachinePrefabs/st_patricks";
			case Theme.July_4th: return "MachinePrefabs/july_4th";
			case Theme.Town_Circus: return "MachinePrefabs/town_circus";
            case Theme.Oktoberfest: return "MachinePrefabs/oktoberfest";
            case Theme.Trick_Or_Treat: return "MachinePrefabs/trick_or_treat";
			case Theme.Winter_Carnival: return "MachinePrefabs/winter_carnival";
            case Theme.Oriental_Temple: return "MachinePrefabs/oriental_temple";
			case Theme.Bunnies_And_Eggs: return "MachinePrefabs/easter_magic";
			case Theme.Turkey_Roast: return "MachinePrefabs/turkey_roast";
        }

        return null;
    }
    #endregion

    #region SPIN_FUNCTIONS
    void LoadSlotMachineAssets()
    {
        string themePath = GetThemePrefabPath();

        //load asset gameobject from resources and instantiate it
        m_slotAssetsListGO = Instantiate(Resources.Load(themePath)) as GameObject;

        ObsatixLogger.Log("SlotGame ::  Theme :: " + themePath + " :: " + Time.time);
        if (null != m_slotAssetsListGO)
        {
            //Get slot asset list component
            m_slotAssetsList = m_slotAssetsListGO.GetComponent<SlotAssetList>();

            //Get reel boundary component
            m_slotReelBoundary = m_slotAssetsListGO.GetComponentInChildren<SlotReelBoundary>();

            if (null == m_slotReelBoundary)
            {
                ObsatixLogger.LogError("Couldn't find asset list prefab for slot");
            }
        }
        else
        {
            ObsatixLogger.LogError("Couldn't find asset list prefab for slot");
        }
    }
    
    void LoadSlotMachine()
    {
        // The dictionary is created only when it is missing. Dictionary.Add throws if a "Reel_N"
        // key already exists, so the key loop can run only once per dictionary.
        if (null == m_slotReels)
			m_slotReels = new Dictionary<string,List<GameObject>>();

        //create Reel objects
        for (int i = 1; i <= m_maxReels; i++)
        {
            string reel_ikey = "Reel_" + i;
            List <GameObject> itemGOList = new List<GameObject>();
            m_slotReels.Add(reel_ikey, itemGOList);
        }

        //update items
        UpdateReelItems();
    }

    void InitializeReelItemsPos()
    {        
        // Item width is the reel rectangle's width divided by the reel count, and item height is
        // its height divided by the reel count as well.
        Rect reelRect = m_slotReelBoundary.m_reelRect;

        float itemWidth = reelRect.width / m_maxReels;
        float itemHeight = reelRect.height / m_maxReels;
        int numItems = m_slotMachineDetails.ReelItems.Count;

        // m_reelYMax is the center of the top item and m_reelYMin lies one slot below the bottom
        // item, so the wrap span is numItems × itemHeight. Example: height 5, 5 reels, 8 items,
        // center y 0 gives itemHeight 1, YMax 3.5, YMin −4.5 and items at 3.5 down to −3.5.
        m_reelYMax = reelRect.center.y + itemHeight * (numItems * 0.5f) - itemHeight * 0.5f;
        m_reelYMin = m_reelYMax - itemHeight * numItems;

        for (int i = 1; i <= m_maxReels; i++)
        {
            string reel_ikey = "Reel_" + i;
			// Each reel gets a new parent GameObject at the origin. Later tweens move this parent
			// rather than the individual items.
			GameObject reelParent = new GameObject (reel_ikey);

			reelParent.transform.position = Vector3.zero;

            //reshuffle to add randomness to reels
            D88Utils.Shuffle(m_slotReels[reel_ikey]);

            for (int j = 0; j < numItems; j++)
            {
                Vector2 itemPos = Vector2.zero;
                // The x position is the reel's column center. For example, with xMin −2.5, width 5
                // and 5 reels, reel 1 sits at −2 and reel 5 at 2.
                itemPos.x = reelRect.xMin + itemWidth * (i - 0.5f);
				// Every item is raised by 1.21 only when there are exactly ten reel items.
				if (numItems == 10) {
					// hardcoded y offest for oriental theme since it has 8+2 icons to hide heart at top and bottom
					itemPos.y = 1.21f + m_reelYMax - itemHeight * j;
				} else {
					itemPos.y = m_reelYMax - itemHeight * j;
				}

                m_slotReels[reel_ikey][j].transform.position = itemPos;

                m_slotReels[reel_ikey][j].transform.parent = reelParent.transform;

            }

        }
    }

    /// <summary>
    /// Repeats the layout math of InitializeReelItemsPos without creating parents or reshuffling.
    /// Each parent goes back to local zero and every item back to its slot, keeping the current
    /// shuffled order.
    /// </summary>
    void ResetReelsPos()
    {
        Rect reelRect = m_slotReelBoundary.m_reelRect;

        float itemWidth = reelRect.width / m_maxReels;
        float itemHeight = reelRect.height / m_maxReels;
        int numItems = m_slotMachineDetails.ReelItems.Count;

        m_reelYMax = reelRect.center.y + itemHeight * (numItems * 0.5f) - itemHeight * 0.5f;
        m_reelYMin = m_reelYMax - itemHeight * numItems;

        for (int i = 1; i <= m_maxReels; i++)
        {
            string reel_ikey = "Reel_" + i;

            // The parent is reached through item 0, so every reel list must have at least one
            // item.
            m_slotReels [reel_ikey][0].transform.parent.transform.localPosition = Vector3.zero;

            for (int j = 0; j < numItems; j++)
            {
                Vector2 itemPos = Vector2.zero;
                itemPos.x = reelRect.xMin + itemWidth * (i - 0.5f);
                if (numItems == 10) {
					// hardcoded y offest for oriental theme since it has 8+2 icons to hide heart at top and bottom
					itemPos.y = 1.21f + m_reelYMax - itemHeight * j;
				} else {
					itemPos.y = m_reelYMax - itemHeight * j;
                }

				m_slotReels[reel_ikey][j].transform.position = itemPos;
            }
        }
    }

    /// <summary>
    /// For every reel symbol, one sprite object is added to each reel, so each list ends up with
    /// ReelItems.Count items in symbol order until InitializeReelItemsPos shuffles them.
    /// </summary>
    void UpdateReelItems()
    {
        //get list of assets needed from the new list 
        for (int iInd = 0; iInd < m_slotMachineDetails.ReelItems.Count; iInd++)
        {
            string itemChar = m_slotMachineDetails.ReelItems[iInd];
            for (int i = 1; i <= m_maxReels; i++)
            {
                string reel_ikey = "Reel_" + i;

                GameObject newGO = new GameObject("Reel_icon_" + itemChar);
                SpriteRenderer sr = newGO.AddComponent<SpriteRenderer>();
				sr.sprite = m_slotAssetsList.GetReelSprite("icon_" + m_slotMachineDetails.ReelItems[iInd]);
				sr.sortingLayerName = "Reel_Icons";

                m_slotReels[reel_ikey].Add(newGO);
            }
        }

        InitializeReelItemsPos();

        // Setting the state to None is what allows SpinReels to start a spin.
        m_spinState = SpinState.None;
    }

	void SpinReels()
    {
        MachineAnimAudioProperties properties = GetMachineAnimAudioProps();

        float delayToStartSpinning = 0;

        if (null != AudioManager.Instance)
        {
            // Unless sound effects are muted, the music is lowered to 0.2 and any pending
            // ResetMusicVolume call is cancelled so it cannot restore the volume mid-spin.
            if (!AudioManager.Instance.SFXMuteStatus)
            {
                CancelInvoke("ResetMusicVolume");
                AudioManager.Instance.SetMusicVolume(0.2f);
            }
            // play the start spinning sfx and let the spinning sfx wait for it
			if (properties.m_reelSpiningStartSfx != AudioManager.SfxFile.None) {
                AudioManager.Instance.PlaySfx(properties.m_reelSpiningStartSfx, true, false);
                // The start sound's clip length becomes the delay before the looping spin sound
                // plays.
                delayToStartSpinning = AudioManager.Instance.GetAudioClipTime(properties.m_reelSpiningStartSfx);
			}
        }

        ReelSpinStopAnimationSet animationSet = GetMachineAnimAudioProps().reelSpinStopAnim;

        // The tweens start only from SpinState.None, so a call during a spin starts no tweens.
        if (m_spinState == SpinState.None)
        {
            int numLoops = 12;
            float duration = 3.0f;
            float delay = 0.6f; // stagger before reel3,4,5 to stop spinning
            // duration2 is computed from the default 3 seconds before the switch, so it stays 2
            // seconds for every animation set.
            float duration2 = duration * 2.0f/3.0f;
            iTween.EaseType easetype = iTween.EaseType.easeInOutSine;			
		
            switch (animationSet)
            {
                case ReelSpinStopAnimationSet.DefaultEaseInOutSine3Sec:
                    delay = 0.5f;
                    break;
                case ReelSpinStopAnimationSet.InOutSine2Secs:
                    duration = 2.0f;
                    delay = 0.6f;
                    easetype = iTween.EaseType.easeInOutSine;
                    break;
                case ReelSpinStopAnimationSet.InOutCirc3Secs:
                    delay = 0.6f;
                    easetype = iTween.EaseType.easeInOutCirc;
                    break;
                case ReelSpinStopAnimationSet.InOutQuad3Secs:
                    delay = 0.6f;
                    easetype = iTween.EaseType.easeInOutQuad;
                    break;
                case ReelSpinStopAnimationSet.EaseInSine2SecsFastBounce:
                    duration = 2.0f;
                    delay = 1.0f;
                    easetype = iTween.EaseType.easeInSine;
                    break;
                case ReelSpinStopAnimationSet.EaseInCubic2SecsFastBounce:
                    duration = 2.0f;
                    delay = 0.6f;
                    easetype = iTween.EaseType.easeInCubic;
                    break;
                case ReelSpinStopAnimationSet.EaseInQuad3SecsSlowBounce:
                    duration = 2.0f;
                    numLoops = 8;
                    delay = 0.6f;
                    easetype = iTween.EaseType.easeInQuad;
                    break;
            }

            // Every reel travels the same distance of numLoops wrap spans. With 12 loops and a
            // span of 8, that is 96 units down.
            float spinReelOffset = numLoops * (m_reelYMax - m_reelYMin);

            // With auto spin and testing both on, tween times drop to zero.
            if (m_autoSpinActive && m_testing)
            {
                duration = 0;
                delay = 0;
            }

			// The reels are reset first, so every tween starts from the standard layout with the
			// parents at zero.
			ResetReelsPos ();

            for (int i = 1; i <= m_maxReels; i++)
            {
                string reel_ikey = "Reel_" + i;

                Hashtable tweenParams = new Hashtable();
                tweenParams.Add("y", -1*spinReelOffset);
                tweenParams.Add("easetype", easetype );
				// Later reels get longer times, so they stop one after another. The default set
				// gives 3 + 0.5·i seconds: reel 1 takes 3.5 s and reel 5 takes 5.5 s.
				tweenParams.Add("time", (duration+i*delay));
                // iTween calls SpinningFinished on this object when the reel's tween ends and
                // SpinningUpdate every frame while it runs, each time with the reel key.
                tweenParams.Add("oncomplete", "SpinningFinished");
                tweenParams.Add("oncompleteparams", reel_ikey);
                tweenParams.Add("oncompletetarget", gameObject);
                tweenParams.Add("onupdate", "SpinningUpdate");
                tweenParams.Add("onupdateparams", reel_ikey);
                tweenParams.Add("onupdatetarget", gameObject);

                iTween.MoveBy(m_slotReels[reel_ikey][0].transform.parent.gameObject, tweenParams);
            }
            
            m_reelsStopped = 0;
            m_spinUpdated = false;
            // Stop results are applied in SpinningUpdate once this time passes.
            m_spinReelSwitchTime = Time.timeSinceLevelLoad + duration2;

            m_spinState = SpinState.Spining;
            // The Spinning game state is what makes the guarded click handlers above ignore input
            // until the spin ends.
            GameController.Instance.SetGameState(GameState.Spinning);

            if (null != AudioManager.Instance) {
                AudioManager.Instance.PlaySfxWithDelay(properties.m_reelSpinningSfx,loopMusic:false, loopDuringTween:true, delay: delayToStartSpinning);
            }            

            SetDisabledStateForButtons(true);
            DisableHudBtns(true);
            m_payLinesObtainedList.Clear();
            m_payLinesWinAmountList.Clear();
        }
    }

    void UpdateReel(string reelKey)
    {
        // Adds the parent's local y offset to each item's local position, then zeroes the parent's
        // y, so the parent returns to zero.
        Vector3 parentPos = m_slotReels[reelKey] [0].transform.parent.transform.localPosition;
        for (int j = 0; j < m_slotMachineDetails.ReelItems.Count; j++)
        {
            Vector3 itempPos = this.m_slotReels [reelKey] [j].transform.localPosition;
            itempPos.y += parentPos.y;
            m_slotReels[reelKey][j].transform.localPosition = itempPos;
        }

        parentPos.y = 0.0f;
        m_slotReels [reelKey] [0].transform.parent.transform.localPosition = parentPos;
    }

    void ResetReelItemsToTop(string reelKey)
    {
        for (int j = 0; j < m_slotMachineDetails.ReelItems.Count; j++)
        {
            Vector3 itemPos = m_slotReels[reelKey][j].transform.position;
            // Uses world position, so the parent's tweened movement counts. An item at or below
            // m_reelYMin moves up by one span: with a span of 8, an item at −4.5 goes to 3.5.
            if (itemPos.y <= m_reelYMin)
            {
                itemPos.y += (m_reelYMax - m_reelYMin);
                m_slotReels[reelKey][j].transform.position = itemPos;
            }
        }
    }

    void SpinningUpdate(string reelKey)
    {
        // Each running reel tween calls this every frame with its own key, so with five reels it
        // runs five times per frame.
        if ((m_spinState == SpinState.Spining) || m_testing)
        {
			ResetReelItemsToTop (reelKey);

            //adjust the wait time based on the number of reels to switch spinning images.
            if (!m_spinUpdated)
            {
                // With auto spin and testing on, the switch time is set to now, so the results
                // apply on the first update.
                if (m_autoSpinActive && m_testing)
                {
                    m_spinReelSwitchTime = Time.timeSinceLevelLoad;
                }

                if (Time.timeSinceLevelLoad >= m_spinReelSwitchTime)
                {
                    // Once the switch time has passed, one random number per reel is drawn from
                    // m_slotSeed and adjusted by UpdateRandomList. m_spinUpdated makes sure this
                    // happens only once per spin; SpinReels resets it.
                    int[] randomNumbers = D88Utils.GetRandomNumbers(m_slotSeed, m_maxReels);
                    UpdateRandomList(ref randomNumbers);
                    m_spinUpdated = true;
                    for (int i = 0; i < m_maxReels; i++)
                    {
                        UpdateReel(randomNumbers[i], i);             
                    }
                }
            }
        }
    }
    #endregion
}
