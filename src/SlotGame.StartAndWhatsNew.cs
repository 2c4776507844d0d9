/*
 * Builds the slot machine screen for the current theme at startup. It reads the machine config
 * text asset and swaps theme prefabs into the reel overlay, bottom bar, info bar, background and
 * win animations. It then restores the saved bet and line choices from PlayerPrefs, wires button
 * handlers, and chooses between the first-run welcome popup and the normal music, daily bonus and
 * free coin flow. Several steps are deferred with Invoke or StartCoroutine by method name, so
 * those strings must match the method names exactly. The rest covers the delayed launch ad, the
 * debounced SessionM unclaimed-achievement badge, the new-version prompt, and the What's New
 * popup, whose pending state lives in GameController.Instance.m_bIsNewVersion until
 * CanLaunchNewPopupTask lets it open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class SlotGame : MonoBehaviour
{
	/// <summary>
	/// Unity calls this once before the first frame. Everything below depends on
	/// m_slotMachineDetails, so the config must be read first.
	/// </summary>
	void Start()
	{
		SlotMachineDetailsParser slotMachineDetailsParser = new SlotMachineDetailsParser ();
		// The config asset path is "MachineConfigs/" plus the current theme id, and the parser
		// fills m_slotMachineDetails through the ref argument.
		slotMachineDetailsParser.ReadMachineDetailsFromFile (Resources.Load ("MachineConfigs/" + GetCurrentThemeId (), typeof(TextAsset)) as TextAsset, ref m_slotMachineDetails);
		m_loadedSlot = false;
		m_maxReels = m_slotMachineDetails.TotalReels;
		m_slotSeed = m_slotMachineDetails.RandomSeed;

		//Slot Bottom Reel overlay
		Transform reelOverlayTransform = m_slotReelOverlay.transform.FindChild ("Overlay");
		// Any overlay left from an earlier theme is destroyed before the new prefab is added, so
		// only one "Overlay" child stays under the reel overlay.
		if (reelOverlayTransform)
		{
			Destroy (reelOverlayTransform.gameObject);
		}
		GameObject overlayGO = (GameObject)Instantiate (m_slotAssetsList.m_slotReelOverlayPrefab);
		overlayGO.transform.parent = m_slotReelOverlay.transform;
		overlayGO.transform.localPosition = Vector3.zero;
		// The instance takes the prefab's name instead of Unity's "(Clone)" suffix, so a later
		// FindChild by that name can match it.
		overlayGO.name = m_slotAssetsList.m_slotReelOverlayPrefab.name;

		//Slot Bottom Part
		Transform bottomPartTransform = m_slotBtmUIGO.transform.FindChild ("BtmPart");
		if (bottomPartTransform)
		{
			Destroy (bottomPartTransform.gameObject);
		}
		GameObject bottomPartGO = (GameObject)Instantiate (m_slotAssetsList.m_slotBtmBgPrefab);
		bottomPartGO.transform.parent = m_slotBtmUIGO.transform;
		bottomPartGO.transform.localPosition = Vector3.zero;
		bottomPartGO.name = m_slotAssetsList.m_slotBtmBgPrefab.name;

		//Slot Top info Bar
		if (m_slotAssetsList.m_slotInfoBarPrefab != null)
		{
			// The parent is kept before the old info bar is destroyed, so the replacement sits in
			// the same place in the hierarchy at the configured local position.
			Transform parentTransform = m_slotInfoBar.transform.parent;
			Destroy (m_slotInfoBar.gameObject);
			GameObject infoBarGO = (GameObject)Instantiate (m_slotAssetsList.m_slotInfoBarPrefab); 
			m_slotInfoBar = infoBarGO;
			infoBarGO.transform.parent = parentTransform;
			infoBarGO.transform.localPosition = m_slotAssetsList.m_slotInfoBarPos;
			infoBarGO.name = m_slotAssetsList.m_slotInfoBarPrefab.name;
		}
		else
		{
			// Themes without an info bar prefab keep the scene's bar but hide it. m_txtInfo is
			// still positioned from it further down.
			m_slotInfoBar.gameObject.SetActive(false);
		}
		//Slot BG
		GameObject bgGO = Instantiate (m_slotAssetsList.m_slotBGPrefab, m_slotBGGO.transform.position, Quaternion.identity) as GameObject;
		bgGO.transform.parent = m_slotBGGO.transform;
		GameObject oldBGGO = m_slotBGGO.transform.FindChild ("BG").gameObject;
		if (oldBGGO != null)
			Destroy (oldBGGO);
		bgGO.name = "BG";

		//Reel BG
		if (m_slotAssetsList.m_reelBGGO != null) 
		{
			// A theme with its own reel background prefab hides the plain frame sprite. Otherwise
			// the frame is shown and tinted with the theme's frame color.
			m_slotFrameBg.gameObject.SetActive(false);
			Transform reelBGTransform = m_slotReelOverlay.transform.FindChild ("ReelBG");
			if (reelBGTransform) 
			{
				Destroy (reelBGTransform.gameObject);
			}
			GameObject reelBGGO = (GameObject)Instantiate (m_slotAssetsList.m_reelBGGO);
			reelBGGO.transform.parent = m_slotReelOverlay.transform;
			reelBGGO.transform.localPosition = Vector3.zero;
			reelBGGO.name = m_slotAssetsList.m_reelBGGO.name;
		} 
		else 
		{
			m_slotFrameBg.gameObject.SetActive(true);
			m_slotFrameBg.color = m_slotAssetsList.m_slotReelFrameBgColor;
		}

		MachineAnimAudioProperties tmpMachineAnimAudioProperties = GetMachineAnimAudioProps ();	
		// During the short Christmas period the folder becomes the XMas set. Otherwise it is the
		// machine's own set, for example "SlotAnimPrefabs/" plus the set name.
		string winAnimationPath = "SlotAnimPrefabs/" + ((ConfigManager.Instance.IsChristmasPeriodShort ()) ? WinAnimationSet.XMas.ToString () : tmpMachineAnimAudioProperties.m_winAnimationSet.ToString ());
		// This test uses the machine's own set, not the resolved folder. A machine on the Default
		// set keeps the scene's existing win animations, even in the Christmas period.
		if (tmpMachineAnimAudioProperties.m_winAnimationSet != WinAnimationSet.Default) {
			GameObject jackPotAsset = Resources.Load (winAnimationPath + "/JackPotAnimGO") as GameObject;
			GameObject bigWinAsset = Resources.Load (winAnimationPath + "/BigWinAnimGO") as GameObject;
			GameObject megaWinAsset = Resources.Load (winAnimationPath + "/MegaWinAnimGO") as GameObject;
			// Each of the three animations is replaced only when its asset was found in the
			// folder. The old object is destroyed, and the new one is parented under
			// m_animHolderGO. Its Button click target is this GameObject, and its amount text is
			// cached only if the "Amount/Canvas/AmountText" path exists.
			if (jackPotAsset != null) {
				Destroy (m_jackPotAnimGO);
				GameObject tmpGameObject = Instantiate (jackPotAsset, jackPotAsset.transform.position, Quaternion.identity) as GameObject;
				tmpGameObject.name = jackPotAsset.name;
				tmpGameObject.transform.parent = m_animHolderGO.transform;
				m_jackPotAnimGO = tmpGameObject;
				m_jackPotAnimGO.GetComponent<Button> ().m_onClickGO = gameObject;
				if (m_jackPotAnimGO.transform.Find("Amount/Canvas/AmountText") != null) {
					m_jackpotWinCoinsTxt = m_jackPotAnimGO.transform.Find("Amount/Canvas/AmountText").GetComponent<UnityEngine.UI.Text>();
				}
			}
			if (bigWinAsset != null) {
				Destroy (m_bigWinAnimGO);
				GameObject tmpGameObject = Instantiate (bigWinAsset, bigWinAsset.transform.position, Quaternion.identity) as GameObject;
				tmpGameObject.name = bigWinAsset.name;
				tmpGameObject.transform.parent = m_animHolderGO.transform;
				m_bigWinAnimGO = tmpGameObject;
				m_bigWinAnimGO.GetComponent<Button> ().m_onClickGO = gameObject;
				if (m_bigWinAnimGO.transform.Find("Amount/Canvas/AmountText") != null) {
					m_bigWinCoinsTxt = m_bigWinAnimGO.transform.Find("Amount/Canvas/AmountText").GetComponent<UnityEngine.UI.Text>();
				}
			}
			if (megaWinAsset != null) {
				Destroy (m_megaWinAnimGO);
				GameObject tmpGameObject = Instantiate (megaWinAsset, megaWinAsset.transform.position, Quaternion.identity) as GameObject;
				tmpGameObject.name = megaWinAsset.name;
				tmpGameObject.transform.parent = m_animHolderGO.transform;
				m_megaWinAnimGO = tmpGameObject;
				m_megaWinAnimGO.GetComponent<Button> ().m_onClickGO = gameObject;
				if (m_megaWinAnimGO.transform.Find("Amount/Canvas/AmountText") != null) {
					m_megaWinCoinsTxt = m_megaWinAnimGO.transform.Find("Amount/Canvas/AmountText").GetComponent<UnityEngine.UI.Text>();
				}
			}
		}

		// With nAddBetValues at 0, the array has exactly BetValues.Length entries and the
		// PremiumBetValues loop does not run. Raising it appends that many premium values after
		// the regular ones.
		int nAddBetValues = 0;

		m_betValues = new int[m_slotMachineDetails.BetValues.Length + nAddBetValues];
		int betValueIndex = 0;
		for (; betValueIndex < m_slotMachineDetails.BetValues.Length; ++betValueIndex)
			m_betValues [betValueIndex] = m_slotMachineDetails.BetValues [betValueIndex];
		for (int i = 0; i < nAddBetValues; ++i) {
			m_betValues [betValueIndex] = m_slotMachineDetails.PremiumBetValues [i];
			++betValueIndex;
		}

		m_wildIndex = m_slotMachineDetails.WildCardIndex;
		m_scatterIndex = m_slotMachineDetails.ScatterIndex;
		if (PlayerPrefs.HasKey (GetThemeInGameSaveKey () + "_BetIndex")) {
			m_betValueIndex = PlayerPrefs.GetInt (GetThemeInGameSaveKey () + "_BetIndex");
			// A saved index past the end is clamped to the last bet and saved back. For example, a
			// saved index of 7 with 5 bet values becomes 4.
			if (m_betValueIndex >= m_betValues.Length) {
				m_betValueIndex = m_betValues.Length - 1;
				PlayerPrefs.SetInt (GetThemeInGameSaveKey () + "_BetIndex", m_betValueIndex);
			}
		} else {
			m_betValueIndex = 0;
		}
		// The per-line bet always comes from the possibly clamped index, so it is a value in
		// m_betValues.
		m_betAmountPerLine = m_betValues [m_betValueIndex];
		m_freeSpinsAvailable = 0;
		m_isFreeSpin = false;
		if (PlayerPrefs.HasKey (GetThemeInGameSaveKey () + "_Lines")) {
			m_linesBet = PlayerPrefs.GetInt (GetThemeInGameSaveKey () + "_Lines");
		} else {
			// When no line count has been saved, 3 is the default. The next check still caps it,
			// so a machine with 1 pay line gets 1.
			m_linesBet = 3;
		}
		if (m_linesBet > m_slotMachineDetails.MaxPayLines) {
			m_linesBet = m_slotMachineDetails.MaxPayLines;
			PlayerPrefs.SetInt (GetThemeInGameSaveKey () + "_Lines", m_linesBet);
		}
		// Bet max overrides both saved choices with the highest line count and the last entry of
		// m_betValues.
		if(m_betMax) {
			m_linesBet = m_slotMachineDetails.MaxPayLines;
			m_betAmountPerLine = m_betValues[m_betValues.Length - 1];
		}
		UpdateBetBtns ();
		UpdatePayLinesBtns ();
		
		// Setting the pay lines method to non consequtive
		m_payLineMethod = PayLineMethod.NonConsecutive;
		// Visible Pay Line Indices
		m_visibleIndicesArray = new int[3][];
		// Three rows of m_maxReels entries each. For example, a 5-reel machine gets a 3 by 5 grid
		// of visible pay line indices.
		for(int j = 0; j < 3; ++j)
			m_visibleIndicesArray[j] = new int[m_maxReels];
		// Hiding spin stop button
		m_btnSpinStopGO.SetActive (false);
		m_btnSpinGO.GetComponent<Button>().OnClick += new Button.ClickEventHandler(OnSpinClick);
		m_btnSpinGO.GetComponent<Button>().OnHold += new Button.ClickEventHandler(OnSpinHold);
        // The stop button is hidden at start and shares OnSpinClick with the spin button, so one
        // handler covers both spin and stop.
        m_btnSpinStopGO.GetComponent<Button>().OnClick += new Button.ClickEventHandler(OnSpinClick);
		m_btnIncreasePayLinesGO.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (IncreasePayLines);
		m_btnDecreasePayLinesGO.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (DecreasePayLines);
		m_btnIncreaseBetGO.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (IncreaseBetAmount);
		m_btnDecreaseBetGO.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (DecreaseBetAmount);
		m_txtPayLines = m_txtPayLinesGO.GetComponent<TextMesh> ();
		m_txtPayLines.text = m_linesBet.ToString ();
		m_txtTotalBetAmount = m_txtTotalBetAmountGO.GetComponent<TextMesh> ();
		m_txtBetAmount = m_txtBetAmountGO.GetComponent<TextMesh> ();
		m_txtBetAmount.text = m_betAmountPerLine.ToString ();
		m_txtWinAmount = m_txtWinAmountGO.GetComponent<TextMesh> ();
		m_txtTotalCoins = m_txtTotalCoinsGO.GetComponent<TextMesh> ();
        m_txtTotalCandy = m_txtTotalCandyGO.GetComponent<TextMesh>();
		// The coin and candy text meshes must be fetched before these updates run, since the
		// updates write into them.
		UpdateTotalCoinsText ();
        UpdateTotalCandyTextWithAnimation(0);
		m_txtInfo = m_txtInfoGO.GetComponent<TextMesh> ();
		// The info text follows the info bar, which by now may be the newly created theme bar.
		m_txtInfo.transform.position = m_slotInfoBar.transform.position;
		m_txtInfo.text = GetSpinsInfoText ();
		m_txtSpinBtn = m_txtSpinBtnGO.GetComponent<TextMesh> ();
		SetSpinsBtnText ();
		UpdateTotalBetAmount ();
		m_payLinesObtainedList = new List<string>();
		m_payLinesWinAmountList = new List<float>();
		m_autoSpinsAvailable = 0;

		m_btnBetMaxGO.GetComponent<Button>().OnClick += new Button.ClickEventHandler (OnBetMaxClicked);
		m_btnTournamentsGO.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnTournamentsClick);
		m_btnPayTableGO.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnPayTableClick);
		m_btnAddCoinsGO.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnCoinStoreClick);
        m_CandyStoreBtnGO.GetComponent<Button>().OnClick += new Button.ClickEventHandler(OnCandyStoreClick);
		m_btnAchievementsGO.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnAchievementsClick);
		m_btnLeaderBoardsGO.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnLeaderboardsClick);
		m_btnMenuGO.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnMenuClick);
        m_BoosterMenuBtn.GetComponent<Button>().OnClick += new Button.ClickEventHandler(OnBoostMenuClick);
        m_ProfileMenuBtn.GetComponent<Button>().OnClick += new Button.ClickEventHandler(OnProfileClick);

		UpdatePayLines ();
		m_closeAutoSpinsPopupBtn.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnCloseAutoSpinsClick);
        m_autoSpinCandyStoreBtn.GetComponent<Button>().OnClick += new Button.ClickEventHandler(OnAutoSpinAddCandyClick);
		m_closeAddCoinsPopupBtn.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnCoinsStoreCloseClick);
		m_closePaytableBtn.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnClosePaytableClick);
		m_closeStatsPopupBtn.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnCloseStatsPopupClick);
        m_closeoutOfCoinsPopupBtn.GetComponent<Button>().OnClick += new Button.ClickEventHandler(OnCloseOutOfCoinsClick);
		m_freeCoinsBtn.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnFreeCoinsClick);
		UpdateOutOfCoinsValueTxt ();
		m_outOfCoinsBuyBtn.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnOutOfCoinsBuyClick);
		m_freeCoinsTimerStartTxt = m_freeCoinsTimerStartTxtGO.GetComponent<TextMesh> ();
		m_freeCoinsTimerValueTxt = m_freeCoinsTimerValueTxtGO.GetComponent<TextMesh> ();
		m_pendingPopup = PopUpType.None;
		// A missing GenericPopup component is only logged. The popup object is hidden only when
		// the component exists.
		m_genericPopup = m_genericPopupGO.GetComponent<GenericPopup>();

		if(null == m_genericPopup)
		{
			ObsatixLogger.LogError("Generic popup not found");
		}
		else
		{
			m_genericPopupGO.SetActive(false);
		}

		//Menu associated
		m_menuAnim = m_menuPopupGO.GetComponent<Animation>();
		m_rateUsBtn.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnRateUsClick);
		m_shareBtn.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnShareClick);
        m_settingsBtn.GetComponent<Button>().OnClick += new Button.ClickEventHandler(OnSettingsClick);
		m_helpBtn.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnHelpClick);
		m_GPSSignInBtn.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnGPSButtonClick);

		m_RemoveAdsBtn.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnRemoveAdsClick);	
		if(GameSaveManager.Instance.RemoveAdsPurchased)
		{
			m_RemoveAdsBtn.SetActive(false);
		}
		
		m_lobbyBtn.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnLobbyClick);
		if(null != m_lobbyPopupGO)
		{
            LobbyScreen lobbyScreen = m_lobbyPopupGO.GetComponent<LobbyScreen>();
			// The lobby's machine details array is indexed by the current theme's enum value, so
			// its order must follow the Theme enum.
			m_machineInfoDetails = lobbyScreen.m_machineDetails[(int)GameSaveManager.Instance.Theme];
		}
		m_sessionMBtn.GetComponent<Button> ().OnClick += new Button.ClickEventHandler (OnSessionMClick);
		if(null != SessionMManager.Instance)
		{
			// The SessionM button is shown only when the service is available, the user is not
			// international, and SessionM is active. SetSMTrigger runs whenever the manager
			// exists.
			if(true == SessionMManager.Instance.IsAvailable && false == SessionMManager.Instance.IsInternationalUser  && true == SessionMManager.Instance.IsSessionMActive())
			{
				m_sessionMBtn.SetActive(true);
				UpdateSessionMUnclaimedACHCount();
			}

			SetSMTrigger();
		}

		if(null != ChartBoostManager.Instance)
		{
            ChartBoostManager.Instance.CacheMoreGames(ChartboostSDK.CBLocation.Default);
		}

		// The game state is set to Started before ads, callbacks and popups are set up below.
		GameController.Instance.SetGameState (GameState.Started);
		if (AdsManager.Instance != null) 
		{
			AdsManager.Instance.RequestInterstitialAd ();
			// Reward video results from the ads manager are routed to RewardVideoResult.
			AdsManager.Instance.OnRewardResult = RewardVideoResult;
		}		
		RegisterGPSCallbacks ();

        ObsatixLogger.Log("Requesting Banner Ad here instead of in SplashScreen (if eligible)..... " + Time.time);
		AdsManager.Instance.RequestBannerAd(); 

        //First check if the welcome screen needs to appear
        EnableTutorial (false);
		// A WelcomeScreenShowed value of 0 takes the first-run path. Setting it to 1 sends later
		// starts to the else branch while the flag stays 1.
		if (GameSaveManager.Instance.WelcomeScreenShowed == 0)
		{
			EnablePopup(PopUpType.Welcome);

			AudioManager.Instance.PlayMusic(AudioManager.MusicFile.Welcome, true);
			GameSaveManager.Instance.WelcomeScreenShowed = 1;
			m_welcomePopup.SetActive(true);
			// The HUD shows 0 coins while the welcome popup shows the formatted starting total.
			m_txtTotalCoins.text = "" + 0;
			m_welcomeCoinsTxt = m_welcomeCoinsTxtGO.GetComponent<TextMesh>();
			m_welcomeCoinsTxt.text = D88Utils.GetFormattedCurrency(GameSaveManager.Instance.TotalCoins);
            if(null != GPServicesManager.Instance && GPServicesManager.Instance.IsLoggedIn)
            {
                // The 2X welcome text appears only when the player is logged in to the game
                // services manager.
                m_welcome2XTxtGO.SetActive(true);
            }
			m_collectBtn.GetComponent<Button>().OnClick += new Button.ClickEventHandler(OnWelcomeCollectClick);
		}
		else 
		{
			//Music
			PlaySlotGameBGMusic();

            if (DailyBonus.ShouldLaunch())
            {
                CheckAndLaunchDailyBonus();
            }

            //Checking for free coins
            Invoke("RequestFreeCoinsAndCandy", Time.deltaTime);
         
		}

		// Chartboost event registration is delayed by one second.
		Invoke ("RegisterForChartboostEvents", 1.0f);
		Flurry.logEvent ("Main Game Screen");
		
		if(null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.DispatchHits();
			GAManager.Instance.m_googleAnalytics.StartSession();
			GAManager.Instance.m_googleAnalytics.LogScreen ("Main Game");
		
			if(null != GameSaveManager.Instance)
			{
				// Underscores in the theme enum name become spaces for the analytics label. For
				// example, Bunnies_And_Eggs is logged as "Bunnies And Eggs".
				string themeName = GameSaveManager.Instance.Theme.ToString().Replace("_", " ");
				GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
			          .SetEventCategory("Machines")
					  .SetEventAction("Machine Played")
					  .SetEventLabel(themeName));

				Flurry.logEvent("Machine Played",	new Dictionary<string, string> { {"Name", themeName } } );
			}
		}
		m_playLBAnim = true;
		Invoke ("PlayAchBtnAnimation", 2.0f);
		Invoke ("PlayLbBtnAnimation", 2.0f);

		OnSessionMStateChange ();

        CheckNewVersion();

		//Check for hacker
		if(GameStatsManager.Instance.IsHacker)
		{
			// Start only flags the hack popup as pending and does not show it here.
			m_hackPopupPending = true;
		}

			 // The launch ad is scheduled only when no notification or daily bonus is being
			 // handled and the launch-ad flag is still set. TriggerLaunchAd clears that flag.
			 if (!GameController.Instance.IsHandlingNotification && !GameController.Instance.m_isHandlingDailyBonus && GameController.Instance.m_bTriggerLaunchAd) 
			 {
                ObsatixLogger.Log("Requesting Launch Ad(if eligible)..... " + Time.time);
				Invoke ("TriggerLaunchAd", 1.0f);
             }

        UpdateBoosterMenuHud();

		// x is the world x of the screen's bottom-left corner plus the x offset. y is the negated
		// world y of that corner plus the y offset. z is kept unchanged.
		m_fSRewardVideoGO.transform.position = new Vector3((Camera.main.ScreenToWorldPoint(Vector3.zero) + Vector3.right * m_fSRewardVideoGOPos.x).x,
		                                                   (-Camera.main.ScreenToWorldPoint(Vector3.zero) + Vector3.up * m_fSRewardVideoGOPos.y).y,
		                                                   m_fSRewardVideoGO.transform.position.z);

		InitializeFakeWinCheckCounter ();

		StartCoroutine(ToggleHUDBtns());

		// x is the world x of the point Screen.width / 23 from the left edge. For example, on a
		// 1150-pixel-wide screen that point is 50 pixels in. y is the negated world y of the point
		// Screen.height / 9.64 up from the bottom.
		m_btnBee7EarnCoinHUDGO.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width/23.0f).x,
		                                                        -Camera.main.ScreenToWorldPoint(Vector3.zero + Vector3.up * Screen.height/9.64f).y,
		                                                        m_btnBee7EarnCoinHUDGO.transform.position.z);
		m_btnMoreGamesHUDGO.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width/23.0f).x,
		                                                     -Camera.main.ScreenToWorldPoint(Vector3.zero + Vector3.up * Screen.height/9.64f).y,
		                                                     m_btnMoreGamesHUDGO.transform.position.z);
        // Same vertical placement as the two buttons above, with x at 4.3/5 of the screen width.
        // For example, on a 1000-pixel-wide screen that point is 860 pixels in.
        m_btnTutorialHUDGO.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * 4.3f/5.0f).x,
                                                             -Camera.main.ScreenToWorldPoint(Vector3.zero + Vector3.up * Screen.height / 9.64f).y,
                                                             m_btnMoreGamesHUDGO.transform.position.z);
	}

	private void UpdateOutOfCoinsValueTxt()
	{
		// The offer is the configured free coins times the player's tier multiplier. For example,
		// 1000 coins at a multiplier of 2 shows "GET " followed by 2000 formatted.
		m_freeCoinsTxt.GetComponent<TextMesh> ().text = "GET " + GetFormattedCurrency (ConfigManager.Instance.FreeCoins * LevelManager.Instance.GetCoinsRewardMultiplierByTier());
	}

	/// <summary>
	/// Runs through Invoke from Start. The launch-ad flag is cleared only when the ads manager
	/// exists, but CheckLaunchPending is scheduled half a second later in either case.
	/// </summary>
	void TriggerLaunchAd()
	{
		if (AdsManager.Instance != null) 
		{
			GameController.Instance.m_bTriggerLaunchAd = false;
			ObsatixLogger.Log("SlotGame Start :: AdsManager.RequestLaunchAd() called" + Time.time);
			AdsManager.Instance.ShowLaunchAd();
		}			

		Invoke ("CheckLaunchPending", 0.5f);
	}
	
	#region Sessionm Functions & Coroutine
	/// <summary>
	/// Cancelling before rescheduling means several calls within three seconds produce a single
	/// refresh, three seconds after the last call.
	/// </summary>
	void UpdateSessionMUnclaimedACHCountWithDelay()
	{
		ObsatixLogger.Log("Slot Game :: UpdateSessionMUnclaimedACHCountWithDelay :: called");
		CancelInvoke("UpdateSessionMUnclaimedACHCount");
		Invoke("UpdateSessionMUnclaimedACHCount", 3.0f);
	}
	
	/// <summary>
	/// Shows the unclaimed-achievement count badge and returns early when the count is above zero.
	/// A zero count, an unsupported user, or a missing manager all fall through to hiding the badge
	/// text and background.
	/// </summary>
	void UpdateSessionMUnclaimedACHCount()
	{
		ObsatixLogger.Log("Slot Game :: UpdateSessionMUnclaimedACHCount :: called");
		if(null != SessionMManager.Instance)
		{
			if(true == SessionMManager.Instance.IsAvailable && false == SessionMManager.Instance.IsInternationalUser)
			{
				SessionMManager.Instance.UpdateUnclaimedAchCount();
				int unclaimedAchCount = SessionMManager.Instance.UnclaimedAchCount;
				if(0 < unclaimedAchCount)
				{
					TextMesh unclaimedText = m_sessionMUnclaimedTextGO.GetComponent<TextMesh>();
					unclaimedText.text = string.Format("{0}",unclaimedAchCount);
					m_sessionMUnclaimedTextGO.GetComponent<Renderer>().enabled = true;
					m_sessionMUnclaimedBg.enabled = true;
					ObsatixLogger.Log("Slot Game :: UpdateSessionMUnclaimedACHCount :: " + unclaimedAchCount + " :: text  ::{" + unclaimedText.text + "}");
					return;
				}
				else
				{
					ObsatixLogger.Log("Slot Game :: UpdateSessionMUnclaimedACHCount :: zero ");
				}
			}
			else
			{
				ObsatixLogger.Log("Slot Game :: UpdateSessionMUnclaimedACHCount :: User Not Supported/SessionM Unavailable");
			}
		}
		else
		{
			ObsatixLogger.Log("Slot Game :: UpdateSessionMUnclaimedACHCount :: null SessionMManager.Instance");
		}
		
		
		//Disable the dot
		m_sessionMUnclaimedTextGO.GetComponent<Renderer>().enabled = false;
		m_sessionMUnclaimedBg.enabled = false;
	}
	
	void RequestFreeCoinsAndCandy()
	{
        if (null != FyberManager.Instance)
		{
            // The request asks the FyberManager for the "candy" currency, and only when the
            // manager exists.
            FyberManager.Instance.RequestCoins("candy");
		}
	}
	
	void OnSessionMClick()
	{
		// Open achievement popups are dismissed first. The portal opens after a 0.1 second delay
		// in a coroutine started by name.
		DismissAchievementPopups();
		StartCoroutine("ShowSessionMPortalWithDelay");
		Flurry.logEvent ("SessionM Btn Pressed");
		if(null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
				.SetEventCategory("Menu")
					.SetEventAction("SessionM Btn Pressed"));
		}
	}
	
	/// <summary>
	/// The 0.1 second wait lets the popup dismissal above take effect before ShowPortal runs.
	/// </summary>
	IEnumerator ShowSessionMPortalWithDelay()
	{
		yield return new WaitForSeconds(0.1f);
		SessionMManager.Instance.ShowPortal();
	}
	#endregion
    void CheckNewVersion()
    {
        if (null != ConfigManager.Instance)
        {
            if (ConfigManager.Instance.IsShowNewVerPrompt)
            {
                // Whether the prompt is forced is passed through, so the popup can show either a
                // forced upgrade or an optional one.
                ShowUpgradePopup(ConfigManager.Instance.IsForceUpgrade());
            }
        }
    }

    bool IsWhatsNewInPrgOrPending()
    {
        // Returns true while the What's New popup is on screen or still waiting to be shown
        // because another popup blocked it.
        return (GameController.Instance.CurrentGameState == GameState.ShowingPopup && m_currentPopUpType == PopUpType.WhatsNew ) || GameController.Instance.m_bIsNewVersion;
    }
    void ShowWhatsNewPopup()
    {
        // When another popup blocks it, the else branch only sets m_bIsNewVersion. The popup
        // counts as pending until a later call gets through.
        if (CanLaunchNewPopupTask(PopUpType.WhatsNew))
        {
            // Clearing the pending flag and closing any popup the user opened comes before
            // EnablePopup, so only one popup is active. EnablePopup has already run if the prefab
            // load below fails and the method returns.
            GameController.Instance.m_bIsNewVersion = false;
            ForceCloseUserTriggeredOpenPopup(false);
            EnablePopup(PopUpType.WhatsNew);
            m_whatsNewGOPrefab = Resources.Load("PopupPrefabs/WhatsNew") as GameObject;
            if (m_whatsNewGOPrefab == null)
            {
                ObsatixLogger.Log("SlotGame :: ShowWhatsNewPopup :: Couldn't find WhatsNew prefab in resource folder");
                return;
            }
            m_currentWhatsNewGO = Instantiate(m_whatsNewGOPrefab, m_whatsNewGOPrefab.transform.position, Quaternion.identity) as GameObject;
            m_currentWhatsNewGO.SetActive(true);
            // The close and try buttons report clicks to this GameObject, so their handlers must
            // be defined on this class.
            m_currentWhatsNewGO.transform.FindChild("CloseBtn").GetComponent<Button>().m_onClickGO = gameObject;
            m_currentWhatsNewGO.transform.Find("NewMachine1/UnlockBtn/Button").GetComponent<Button>().m_onClickGO = gameObject;
            m_currentWhatsNewGO.transform.Find("NewBonusGame/TryBtn/Button").GetComponent<Button>().m_onClickGO = gameObject;

           m_currentWhatsNewGO.transform.Find("NewMachine2/UnlockBtn/Button").GetComponent<Button>().m_onClickGO = gameObject;

            // Each machine entry is looked up by its Theme enum value. Its unlock button title
            // changes to "Play" when the machine is unlocked outright or by time.
            MachineDetails machineDetail = m_lobbyPopupGO.GetComponent<LobbyScreen>().m_machineDetails[(int)Theme.Bunnies_And_Eggs];
            if (machineDetail != null)
            {
                if (machineDetail.IsUnlocked || machineDetail.IsUnlockedByTime)
                {
                    m_currentWhatsNewGO.transform.Find("NewMachine1/UnlockBtn/Title").GetComponent<TextMesh>().text = "Play";
                }
            }

            machineDetail = m_lobbyPopupGO.GetComponent<LobbyScreen>().m_machineDetails[(int)Theme.Oriental_Temple];
            if (machineDetail != null)
            {
                if (machineDetail.IsUnlocked || machineDetail.IsUnlockedByTime)
                {
                    m_currentWhatsNewGO.transform.Find("NewMachine2/UnlockBtn/Title").GetComponent<TextMesh>().text = "Play";
                }
            }
        }
        else
        {
            GameController.Instance.m_bIsNewVersion = true;
        }
    }

    void OnCloseWhatsNewClick()
    {
        CloseWhatsNew();
    }
    /// <summary>
    /// The popup overlay order goes back to "Popup" and the popup state is cleared. The What's New
    /// instance is only deactivated, not destroyed.
    /// </summary>
    void CloseWhatsNew()
    {
       SetPopupOverlayOrder("Popup");
       ClearPopup();
       m_currentWhatsNewGO.SetActive(false);
    }
}
