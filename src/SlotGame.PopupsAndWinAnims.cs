using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using FyberPlugin;
using System.Linq;

public partial class SlotGame : MonoBehaviour
{
		#region CHECK FOR POPUPS
		private string GetFormattedCurrency (long number)
		{
				string formattedCurrency = string.Empty;
				System.Globalization.CultureInfo localCulture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone ();
				localCulture.NumberFormat.CurrencySymbol = string.Empty;
				formattedCurrency = string.Format (localCulture, "{0:C0}", number);
				return formattedCurrency;
		}

		//WOOBLE EFFECT
		private void AddWoobleEffect (GameObject effectGO, string name, float time, Vector3 scale)
		{
		Hashtable effectParams = new Hashtable ();
		effectParams.Add ("name", name);
		effectParams.Add ("looptype", iTween.LoopType.pingPong);
		effectParams.Add ("time", time);
		effectParams.Add ("easetype", iTween.EaseType.easeInOutSine);
		effectParams.Add ("scale", scale);
		iTween.ScaleTo (effectGO, effectParams);
		}


		private void ForceCloseUserTriggeredOpenPopup (bool bCloseAutoTriggers = false)
		{
				ObsatixLogger.Log ("SlotGame::ForceCloseUserTriggeredOpenPopup() - Start. m_currentPopUpType:" + m_currentPopUpType.ToString ());
				
				//auto Spin Popup is only user triggered
				switch (m_currentPopUpType) {
				case PopUpType.AutoSpins:
						OnCloseAutoSpinsClick ();
						break;

				case PopUpType.CoinStore:
						OnCoinsStoreCloseClick ();
						break;

				case PopUpType.Stats:
						OnCloseStatsPopupClick ();
						break;

				case PopUpType.OutOfCoins:
						OnCloseOutOfCoinsClick ();
						break;

				case PopUpType.Quit:
						QuitCancelClick ();
						break;

				case PopUpType.GPSLogin:
						CancelGPSLogin ();
						break;

				case PopUpType.Menu:
				case PopUpType.Share:
				case PopUpType.Settings:
				case PopUpType.Help:
						OnMenuClick ();
						break;

				case PopUpType.BoostMenu:
						CloseBoosterMenu ();
						break;

				case PopUpType.ProfileMenu:
						CloseProfileMenu ();
						break;

				case PopUpType.PayTable:
						OnClosePaytableClick ();
						break;

				case PopUpType.Lobby:
						CloseLobbyPopup ();
						break;

				case PopUpType.UnlockTheme:
						ThemeLaterClick ();
						break;

				case PopUpType.RewardVideoFailure:
						RewardVideoClose ();
						break;
				
				case PopUpType.RewardVideoSuccess:
						RewardVideoOk ();
						break;

				case PopUpType.Welcome:
						OnWelcomeCollectClick ();
						break;

				case PopUpType.RateUs:
						RateLaterClick ();
						break;

				case PopUpType.SessionMPopup:
						CloseSessionMPopup ();
						break;

				// BELOW IS FOR AUTO POPUPS
				case PopUpType.DailyBonus:
						if (bCloseAutoTriggers) {
								OnCloseDailyBonusClick ();	
						}
						break;

				case PopUpType.UpgradePopup:
						if (bCloseAutoTriggers) {
								RemindLaterClick ();
						}
						break;

				case PopUpType.MiniGame:
						if (bCloseAutoTriggers) {
								CloseMiniGame (m_currentMiniGame);
						}
						break;

				case PopUpType.WhatsNew:
						if (bCloseAutoTriggers) {
								CloseWhatsNew ();
						}
						break;

				case PopUpType.IAPPromoPopup:
						CloseIAPPromoPopup ();
						break;

				case PopUpType.LevelUpPopup:
						CloseLevelUpPopup ();
						break;

				case PopUpType.LevelInfoPopup:
						CloseLevelInfoPopup ();
						break;

				case PopUpType.SaleBanner:
						if (bCloseAutoTriggers) {
								PromoManager.Instance.ForceCloseSaleBannerAndVIPPromo ();
						}
						break;

				case PopUpType.MiniGameList:
						CloseMiniGameListPopup ();
						break;

				case PopUpType.EarnCandy:
						CloseEarnCandyPopup ();
						break;

				case PopUpType.SpecialReward:
						if(bCloseAutoTriggers){
								CloseSpecialRewardPopup();
						}
						break;

				case PopUpType.PotOGoldPayout:
						if (bCloseAutoTriggers) {
								ThemeSpecificHandler.Instance.ClosePotOGoldPopup ();
						}
						break;

				case PopUpType.NewYearBallPopup:
						NewYearJackpotLogic.Instance.CloseNewYearJackpotPopup ();
						break;
				}
		}

		void ProcessPopupState ()
		{
				if (GameController.Instance.IsBackClicked) {
						ObsatixLogger.Log ("SlotGame:: BACK HANDLE :: m_currentPopUpType = " + m_currentPopUpType);
						GameController.Instance.IsBackClicked = false;
						switch (m_currentPopUpType) {
						case PopUpType.AutoSpins:
								OnCloseAutoSpinsClick ();	
								break;

						case PopUpType.CoinStore:
								OnCoinsStoreCloseClick ();
								break;
				
						case PopUpType.Stats:
								OnCloseStatsPopupClick ();
								break;
				
						case PopUpType.DailyBonus:
								OnCloseDailyBonusClick ();
								break;
				
						case PopUpType.OutOfCoins:
								OnCloseOutOfCoinsClick ();
								break;
				
						case PopUpType.Quit:
								QuitCancelClick ();
								break;
				
						case PopUpType.Menu:
								OnMenuClick ();
								break;
				
						case PopUpType.PayTable:
								OnClosePaytableClick ();
								break;
				
						case PopUpType.RateUs:
								RateLaterClick ();
								break;
				
						case PopUpType.GPSLogin:
								CancelGPSLogin ();
								break;

						case PopUpType.Share:
								HandleSubMenu (PopUpType.Share);
								break;

						case PopUpType.Help:
								HandleSubMenu (PopUpType.Help);
								break;

						case PopUpType.Settings:
								HandleSubMenu (PopUpType.Settings);
								break;

						case PopUpType.UpgradePopup:
								HandleBackForUpgrade ();
								break;

						case PopUpType.WhatsNew:
								CloseWhatsNew ();
								break;

						case PopUpType.Lobby:
								OnCloseLobbyClick ();
								break;

						case PopUpType.UnlockTheme:
								ThemeLaterClick ();
								break;

						case PopUpType.HackPopup:
								HackOkayClick ();
								break;

						case PopUpType.RewardVideoFailure:
								RewardVideoClose ();
								break;

						case PopUpType.RewardVideoSuccess:
								Toast.GetInstance.ShowToast ("Claim Reward & Retry...", 0.75f);
								break;

						case PopUpType.BoostMenu:
								CloseBoosterMenu ();
								break;

						case PopUpType.ProfileMenu:
								CloseProfileMenu ();
								break;

						case PopUpType.SessionMPopup:
								CloseSessionMPopup ();
								break;

						case PopUpType.LevelUpPopup:
								CloseLevelUpPopup ();
								break;

						case PopUpType.LevelInfoPopup:
								CloseLevelInfoPopup ();
								break;

						case PopUpType.DataSyncPopup:
								Toast.GetInstance.ShowToast ("Complete Data Sync...", 0.75f);
								break;

						case PopUpType.MiniGameList:
								CloseMiniGameListPopup ();
								break;

						case PopUpType.EarnCandy:
								CloseEarnCandyPopup ();
								break;

						case PopUpType.NewYearBallPopup:
								NewYearJackpotLogic.Instance.CloseNewYearJackpotPopup ();
								break;
			
						}
			
				} else if (GameController.Instance.IsAnyWhereClick) {
						ObsatixLogger.Log ("SlotGame:: ANYWHERE HANDLE :: ");
						GameController.Instance.IsAnyWhereClick = false;
						switch (m_currentPopUpType) {
						case PopUpType.Menu:
								OnMenuClick ();
								break;
				
						case PopUpType.Share:
								HandleSubMenu (PopUpType.Share);
								break;
				
						case PopUpType.Help:
								HandleSubMenu (PopUpType.Help);
								break;
				
						case PopUpType.Settings:
								HandleSubMenu (PopUpType.Settings);
								break;

						case PopUpType.BoostMenu:
								CloseBoosterMenu ();
								break;

						case PopUpType.ProfileMenu:
								CloseProfileMenu ();
								break;
						}
				}

				if (m_currentPopUpType == PopUpType.OutOfCoins) {
						UpdateFreeCoinsTimerText ();
				}
		}

		void Update ()
		{
			if (GameController.Instance.CurrentGameState == GameState.ShowingPopup) {
				ProcessPopupState ();
			} else {
				if (!m_loadedSlot) {
					LoadSlotMachine ();
					m_loadedSlot = true;
				}

				if (GameController.Instance.IsWaitForLoginDataSyncOn) {
					return;
				}
			
				//Notification Handling
				if (GameController.Instance.IsHandlingNotification) {
					return;
				}
			
				if (m_upgradePending) {
					Invoke ("CheckNewVersion", 0.05f);
					return;
				}
			
				//HACK POPUP 
				if (GameController.Instance.m_showHackPopup) {
					m_hackPopupPending = true;
					GameController.Instance.m_showHackPopup = false;
				
				}
				if (m_hackPopupPending) {
					ShowHackPopup ();
					return;
				}

				//OnResume - Start Daily B onus If pending
				if (m_isDailyBonusPending) {
					m_isDailyBonusPending = false;
					CheckAndLaunchDailyBonus ();
					return;
				}

				if (m_toStartDailyBonus) {
					CheckStartDailyBonus ();
				}

				if (GameController.Instance.m_isHandlingDailyBonus) {
					return;
				}

				if (GameController.Instance.m_bIsNewVersion) {
					ShowWhatsNewPopup ();
					return;
				}
			
				if (m_machineUnlockPending) {
					m_machineUnlockPending = false;
					ShowMachineUnlockPopup (m_machineUnlockInfo);
					return;
				}

				if (GameController.Instance.m_bSalePromoDisplayPending) {
					if (PromoManager.Instance.TriggerPendingPromoDisplay ()) {
						return;
					}
				}
			
				if (GameController.Instance.m_showRateUsPopup) {
					GameController.Instance.m_showRateUsPopup = false;
					ShowRateUsPopup ();
				}
			
				if (m_autoSpinActive) {
					if (m_spinState == SpinState.Stopped) {
						if (m_autoSpinsAvailable > 0) {
							m_autoSpinsAvailable--;
							if (m_freeSpinsAvailable == 0 && m_autoSpinsAvailable > 0) {
								m_txtInfo.text = GetAutoSpinsText ();
							}
						}
					} else if (m_spinState == SpinState.None) {
						if (m_autoSpinsAvailable > 0) {
							if (!IsAutoSpinPaused ()) {
								HandleSpin ();
							
				                 //flurry - auto spin spon
								string eventName = "Reel Spin";
								Dictionary<string,string> param = new Dictionary<string, string> ();
								param.Add ("Source", "Auto Spin");
								Flurry.logEvent (eventName, param);
								if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics) {
									GAManager.Instance.m_googleAnalytics.LogEvent (new EventHitBuilder ()
											.SetEventCategory ("Main Game")
											.SetEventAction ("Reel Spin")
											.SetEventLabel ("Source - Auto Spin"));
								}
							}
						} else {
							StopAutoSpin ();
							ShowADForAutoSpinStop ();
							string eventName = "Auto Spin Completed";
							Flurry.logEvent (eventName);
							if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics) {
								GAManager.Instance.m_googleAnalytics.LogEvent (new EventHitBuilder ()
										.SetEventCategory ("Auto Spin")
										.SetEventAction ("Auto Spin Completed"));
							}
						}
					}
				}
			
				if (m_spinState == SpinState.Stopped) {
					m_spinState = SpinState.Initialising;
					if (m_autoSpinActive) {
						float delay = 0.5f;
						if (m_currentSlotAnim != SlotAnims.None) {
							delay = GetDelayForCurrentSlotAnim ();
						}
						Invoke ("SetSpinState", delay);
					} else {
						Invoke ("SetSpinState", 0);
					}
				}
			
				if (m_spinState != SpinState.Spining) {
					ReelMatchAnimation reelAnimType = GetMachineAnimAudioProps ().m_reelMatchAnimation;
					if (reelAnimType == ReelMatchAnimation.ScaleUp_Serial_LineDisplay) {
						AnimateWinLines_SerialWithLineDisplay ();
					} else {
						AnimateWinLines ();
					}
				}

				if (GameController.Instance.IsBackClicked) {
					GameController.Instance.IsBackClicked = false;
					Invoke ("ShowQuitPopup", Time.deltaTime);
				}
			}
		}

		bool ShowRateUsPopup ()
		{
				ObsatixLogger.Log ("SlotGame::ShowRateUsPopup() called");
				bool bGoingToDisplay = false;
				if (m_currShareType == ShareType.None) {
						if (GameSaveManager.Instance.TotalCoins > 75000 || GameStatsManager.Instance.TotalSpins > 100) { 
								if (GameController.Instance.CanShowRateDialog () == true) {
										if (CanLaunchNewPopupTask (PopUpType.RateUs)) {
											ObsatixLogger.Log ("SlotGame::ShowRateUsPopup() - CanLaunchNewPopupTask TRUE. Going to Display RateUs");
												DisplayRateUsPopup ();
												bGoingToDisplay = true;
										} else {
											ObsatixLogger.Log ("SlotGame::ShowRateUsPopup() - CanLaunchNewPopupTask FALSE. RateUs Pending");
											//Show this later
											GameController.Instance.m_showRateUsPopup = true;
										}
								}
						}
				}
				return bGoingToDisplay;
		}

		void DisplayRateUsPopup ()
		{
				if (m_autoSpinActive) {
						StopAutoSpin ();

						string eventName = "Auto Spin Stopped";
						Dictionary<string,string> param = new Dictionary<string, string> ();
						param.Add ("Source", "Rate Popup");
						param.Add ("Spins Left", m_autoSpinsAvailable.ToString ());
						Flurry.logEvent (eventName, param);
				}

				GameController.Instance.SetShowRateSession ();
				EnablePopup (PopUpType.RateUs);
				string message = "<size=54>Liked Carnival Slots?</size>" + System.Environment.NewLine + "<size=45>Please Rate Now And Let</size>" + System.Environment.NewLine + "<size=45>The World Know!</size>";
				m_genericPopup.ShowPopupWithtwoBtns (gameObject, "RATE GAME!", message, "Later", "Rate", "Do Not Show again", 
						"RateLaterClick", "RateNowClick", "DontShowClick", GenericPopup.Theme.Theme4);
				Flurry.logEvent ("Rate Dialog Displayed");
				if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics) {
						GAManager.Instance.m_googleAnalytics.LogEvent (new EventHitBuilder ()
								.SetEventCategory ("Rate Dialog")
								.SetEventAction ("Rate Dialog Displayed"));
				}
		}
	
		void DontShowClick ()
		{
				GameController.Instance.RateDontShow ();
				ClearPopup ();
				m_genericPopup.ClosePopup ();
		
				if (m_quitPending == true) {
						HandleQuitPopup ();
						m_quitPending = false;
				}
		
				/* Flurry */
				Dictionary<string,string> param = new Dictionary<string, string> ();
				param.Add ("Name", "Never");
				Flurry.logEvent ("Rate Button Action", param);
				if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics) {
						GAManager.Instance.m_googleAnalytics.LogEvent (new EventHitBuilder ()
								.SetEventCategory ("Rate Dialog")
								.SetEventAction ("Rate-Never Btn"));
				}
		}

		void RateNowClick ()
		{
				m_genericPopup.ClosePopup ();
		
				Dictionary<string,string> param = new Dictionary<string, string> ();
				param.Add ("Name", "Rate Now");
				Flurry.logEvent ("Rate Button Action", param);
				if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics) {
						GAManager.Instance.m_googleAnalytics.LogEvent (new EventHitBuilder ()
								.SetEventCategory ("Rate Dialog")
								.SetEventAction ("Rate Now Btn"));
				}
		
				if (m_quitPending == true) {
						m_quitPending = false;
				}
		
				ClearPopup ();
				m_genericPopup.ClosePopup ();
				StartCoroutine ("CheckInternetAndRate");
				OpenAppLink ();
		}

		IEnumerator CheckInternetAndRate ()
		{
		#if UNITY_IPHONE
		string rateUrl = "https://itunes.apple.com/us/app/carnival-slots-free-vegas-casino/id898374461?mt=8";
		#elif UNITY_ANDROID
				string rateUrl = "http://play.google.com/store/apps/details?id=com.obsatix.carnivalslots";
		#endif
				WWW www = new WWW (rateUrl);
				yield return www;
				string label = "Internet On";
				if (string.IsNullOrEmpty (www.error)) {
						ObsatixLogger.Log ("CheckInternetAndRate :: Connection available");
						GameController.Instance.SetGameRated ();

						LevelManager.Instance.reportGameXPEvent (XPEventType.RateUs);
				} else {
						ObsatixLogger.Log (www.error);
						ObsatixLogger.Log ("CheckInternetAndRate :: Connection not available");
						label = "Internet Off";
				}

				string eventName1 = "Rate-Internet";
				Dictionary<string,string> param1 = new Dictionary<string, string> ();
				param1.Add ("State", label);
				Flurry.logEvent (eventName1, param1);
				if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics) {
						GAManager.Instance.m_googleAnalytics.LogEvent (new EventHitBuilder ()
								.SetEventCategory ("Rate Dialog")
								.SetEventAction ("Rate-Internet")
								.SetEventLabel (label));
				}
		}

		void ClearPopup ()
		{
				GameController.Instance.SetGameState (GameState.Started);
				m_currentPopUpType = PopUpType.None;
				GameController.Instance.CurrentPopup = m_currentPopUpType;
				if (!m_upgradePending) {
						ShowPopupOverlay (false);
						DisableHudBtns (false);
						SetDisabledStateForButtons (false);
				}
		}

		void RateLaterClick ()
		{
				GameController.Instance.RateLater ();
				ClearPopup ();
				m_genericPopup.ClosePopup ();

				if (m_quitPending == true) {
						HandleQuitPopup ();
						m_quitPending = false;
				}

				/* Flurry */
				Dictionary<string,string> param = new Dictionary<string, string> ();
				param.Add ("Name", "Later");
				Flurry.logEvent ("Rate Button Action", param);
				if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics) {
						GAManager.Instance.m_googleAnalytics.LogEvent (new EventHitBuilder ()
								.SetEventCategory ("Rate Dialog")
								.SetEventAction ("Rate-Later Btn"));
				}
		}

		void HandleQuitPopup ()
		{
				if (null != GameStatsManager.Instance) {
						if (GameStatsManager.Instance.GetSessionTime ().TotalMinutes > 2) {
								if (ShowRateUsPopup ()) {
										m_quitPending = true;
										return;
								}
						}
				}
				ShowQuitPopup ();
		}
	
		void ShowQuitPopup ()
		{
				ObsatixLogger.Log ("SlotGame::ShowQuitPopup() Called");
			if (PlayerDataSyncManager.Instance.IsFetchInProgress) {
					Toast.GetInstance.ShowToast ("Data Sync In Progress. Retry Later...", 0.75f);
				ObsatixLogger.Log ("SlotGame::ShowQuitPopup() DataSync in Progress. Do Nothing");
					return;
			}

		EnablePopup (PopUpType.Quit);
			string message = "Carnival Slots will miss you!" + System.Environment.NewLine + "Don't forget to return for" + System.Environment.NewLine + "your daily fix." + System.Environment.NewLine + "<size=70>Quit Now?</size>";
		m_genericPopup.ShowPopupWithtwoBtns (gameObject, "QUIT", message, "No", "Yes", "QuitCancelClick", "QuitOkClick", GenericPopup.Theme.Theme3);

		if (GPServicesManager.Instance != null) {
			GPServicesManager.Instance.UploadLeaderboardScores ();
		}
		PlayerPrefs.Save ();

		//Save Data To Cloud
		PlayerDataSyncManager.Instance.SaveDataToServer (false);

		/* Flurry */
		string eventName = "Quit Dialog Displayed";
		Flurry.logEvent (eventName);
	
		if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics) {
				GAManager.Instance.m_googleAnalytics.LogEvent (new EventHitBuilder ()
								.SetEventCategory ("Game Quit")
								.SetEventAction ("Quit Dialog Displayed"));
		}
		}
	
		void QuitOkClick ()
		{
				m_genericPopup.ClosePopup ();

				if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics) {
						GAManager.Instance.m_googleAnalytics.StopSession ();
				}
				// application QUIT
				if (Application.isEditor) {
				} else {
						GameController.Instance.IsApplicationQuit = true;
						Application.Quit ();
				}

				Dictionary<string,string> param = new Dictionary<string, string> ();
				param.Add ("Name", "Yes");
				Flurry.logEvent ("Quit Button Action", param);
				if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics) {
						GAManager.Instance.m_googleAnalytics.LogEvent (new EventHitBuilder ()
								.SetEventCategory ("Game Quit")
								.SetEventAction ("Quit-Yes Btn"));
				}
		}

		void QuitCancelClick ()
		{
				ClearPopup ();
				m_genericPopup.ClosePopup ();

				Dictionary<string,string> param = new Dictionary<string, string> ();
				param.Add ("Name", "No");
				Flurry.logEvent ("Quit Button Action", param);
				if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics) {
						GAManager.Instance.m_googleAnalytics.LogEvent (new EventHitBuilder ()
								.SetEventCategory ("Game Quit")
								.SetEventAction ("Quit-No Btn"));
				}
		}
		#endregion
		#region SPIN ANIM AND AUDIO
		private void AnimateWinLines ()
		{
				if (m_payLineWinInfo != null && m_payLineWinInfo.Count > 0) {

						int centerIndex = (m_slotMachineDetails.ReelItems.Count / 2);
						if (m_winAnimElapsedTime >= WIN_LINEANIM_DELAY) {
								//Small Hack - when we swicth line set to 1 to avoid getting of size.
								m_itemScale = 1;
								for (int count = 0; count < m_maxReels; count++) {
										if (m_payLineWinInfo [m_currentWonPayLineAnim].m_actualPayItems.Contains (count)) {
												string reelName = "Reel_" + (count + 1);
												int payLineIndex = m_payLineWinInfo [m_currentWonPayLineAnim].m_payLineIndicesList [count];
												m_slotReels [reelName] [centerIndex + payLineIndex].transform.localScale = Vector3.one * m_itemScale;
										}
								}
								m_currentWonPayLineAnim++;
								if (m_currentWonPayLineAnim == m_payLineWinInfo.Count) {
										m_currentWonPayLineAnim = 0;
								}
								m_winAnimElapsedTime = 0;
						} else {
								m_winAnimElapsedTime += Time.deltaTime;
					
								//Adding Small Change so that We scale down or scale up based on modulo.
								int modSecond = (int)(m_winAnimElapsedTime * 10);
								if (modSecond % 2 == 0) {
										m_itemScale -= Time.deltaTime * 1.3f;
								} else {
										m_itemScale += Time.deltaTime * 1.3f;
								}
						}
						for (int count = 0; count < m_maxReels; count++) {
								if (m_payLineWinInfo [m_currentWonPayLineAnim].m_actualPayItems.Contains (count)) {
										string reelName = "Reel_" + (count + 1);
										int payLineIndex = m_payLineWinInfo [m_currentWonPayLineAnim].m_payLineIndicesList [count];
										m_slotReels [reelName] [centerIndex + payLineIndex].transform.localScale = Vector3.one * m_itemScale;
								}
						}
				}
		}

		private void AnimateWinLines_SerialWithLineDisplay ()
		{
				if (m_payLineWinInfo != null && m_payLineWinInfo.Count > 0 && m_bIsReelMatchAnimationOn == false) {
						StopCoroutine ("AnimateWinLineItemsWithBounce");
						StartCoroutine ("AnimateWinLineItemsWithBounce");
				}
		}

		IEnumerator AnimateWinLineItemsWithBounce ()
		{
				m_bIsReelMatchAnimationOn = true;
				SetReelMatchAnimOverlay (true);
				while (m_currentWonPayLineAnim < m_payLineWinInfo.Count) {
					int centerIndex = (m_slotMachineDetails.ReelItems.Count / 2);
					PayLineWinInfo winInfo = m_payLineWinInfo [m_currentWonPayLineAnim];
					GameObject[] tempAnimatingReelItems = new GameObject[m_maxReels];
					for (int count = 0; count < m_maxReels; count++) {
							if (winInfo.m_actualPayItems.Contains (count)) {
									string reelName = "Reel_" + (count + 1);
									int payLineIndex = winInfo.m_payLineIndicesList [count];
									GameObject currentItem = m_slotReels [reelName] [centerIndex + payLineIndex];
									tempAnimatingReelItems [count] = currentItem;
									//Move object to centralized reserved grid
									currentItem.GetComponent <SpriteRenderer> ().sortingLayerName = "HUD";
									currentItem.GetComponent <SpriteRenderer> ().sortingOrder = 5;
							}
					}

					m_slotAssetsList.m_payLinesDrawGO [winInfo.m_paylineIndex - 1].SetActive (true);

					for (int count = 0; count < tempAnimatingReelItems.Length; count++) {
							GameObject currentItem = tempAnimatingReelItems [count];
							if (currentItem != null) {
									string clipName = "Bounce";
									if (currentItem.GetComponent <Animation> () == null) {
											currentItem.AddComponent <Animation> ();
									}
									Animation currentItemAnim = currentItem.GetComponent <Animation> ();
									if (currentItemAnim.GetClip (clipName) == null) {
											currentItem.GetComponent <Animation> ().AddClip (m_reelBounceAnimClip, clipName);
									}
									currentItem.GetComponent <Animation> ().Play (clipName);
									yield return new WaitForSeconds (currentItemAnim.GetClip (clipName).length / 2);
							}
					}
					float delayBwLines = 1.5f;
					if (m_payLineWinInfo.Count > 1) {
							delayBwLines = 0.75f;
					}
					yield return new WaitForSeconds (delayBwLines);

					//For Multiple lines display, change line animation
					if (m_payLineWinInfo.Count > 1) {
							//Reset pay line to Starting position
							m_slotAssetsList.m_payLinesDrawGO [winInfo.m_paylineIndex - 1].SetActive (false);

							//Reset all reels position back again to its sorting layer
							for (int count = 0; count < tempAnimatingReelItems.Length; count++) {
									if (tempAnimatingReelItems [count] != null) {
											tempAnimatingReelItems [count].GetComponent <SpriteRenderer> ().sortingLayerName = "Reel_Icons";
											tempAnimatingReelItems [count].GetComponent <SpriteRenderer> ().sortingOrder = 0;
											tempAnimatingReelItems [count].transform.localScale = Vector3.one;
											if (tempAnimatingReelItems [count].GetComponent <Animation> ()) {
													tempAnimatingReelItems [count].GetComponent <Animation> ().Stop ();
											}
									}
							}

							m_currentWonPayLineAnim++;
					}
					yield return null;
				}
				m_currentWonPayLineAnim = 0;
				m_bIsReelMatchAnimationOn = false;
		}

		private void StopAutoSpin ()
		{
				Screen.sleepTimeout = SleepTimeout.SystemSetting;

				UpdateAutoSpins (false, 0);
				SetSpinsBtnText ();
				m_btnSpinStopGO.SetActive (false);
				m_btnSpinGO.SetActive (true);
				SetDisabledStateForButtons (false);
				DisableHudBtns (false);
		
				// set back music
				if (m_spinState == SpinState.Stopped || m_spinState == SpinState.Initialising) {
						Invoke ("ResetMusicVolume", 5);
				}
		}

		private void ActivateAutoSpinWithSpins (int spins)
		{
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
				DeactivateAllAnims (true);
				UpdateAutoSpins (true, spins);
				SetSpinsBtnText ();
				m_btnSpinStopGO.SetActive (true);
				m_btnSpinGO.SetActive (false);

				//open auto spin stats
				m_autoSpinWinnings = 0;
				m_autoSpinStatsPending = true;
				//track session m
				if (null != SessionMManager.Instance) {
						SessionMManager.Instance.LogAction ("auto spin");
						UpdateSessionMUnclaimedACHCountWithDelay ();
				}
		
				/* Flurry */
				string eventName = "Auto Spin Started";
				Dictionary<string,string> param = new Dictionary<string, string> ();
				param.Add ("Spins", spins.ToString ());
				Flurry.logEvent (eventName, param);
				if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics) {
						GAManager.Instance.m_googleAnalytics.LogEvent (new EventHitBuilder ()
								.SetEventCategory ("Auto Spin")
								.SetEventAction ("Auto Spin Started")
								.SetEventLabel ("Spins - " + spins)
								.SetEventValue (spins));
				}
		}

		private void UpdateAutoSpins (bool active, int spins)
		{
				m_autoSpinsAvailable = spins;
				m_autoSpinActive = active;
				if (m_autoSpinActive) {
						m_txtInfo.text = GetAutoSpinsText ();
				} else if (m_freeSpinsAvailable > 0) {
						m_txtInfo.text = GetFreeSpinsText ();
				} else {
						m_txtInfo.text = GetSpinsInfoText ();
				}
		}

		private string GetAutoSpinsText ()
		{
				return GetInfoText (m_autoSpinsAvailable - 1, "AUTO SPINS");
		}

		#endregion
		#region MENU

		void OnThemesClick ()
		{
				Application.LoadLevel ("Themes");
		}

  

		#endregion
	
		//BIG WIN FROM LAST SLOT ANIMATION OR SPIN ANIMATION 
		private void UpdateDelayIfAnimActive (ref float delay)
		{
				if (m_currentSlotAnim != SlotAnims.None) {
						if (AudioManager.Instance != null) {
								MachineAnimAudioProperties audioProp = GetMachineAnimAudioProps ();
								if (m_currentSlotAnim == SlotAnims.Jackpot) {
										delay = AudioManager.Instance.GetAudioClipTime (audioProp.m_jackpotSfx);
								} else if (m_currentSlotAnim == SlotAnims.BigWin) {
										delay = AudioManager.Instance.GetAudioClipTime (audioProp.m_bigWinSfx);
								} else if (m_currentSlotAnim == SlotAnims.MegaWin) {
										delay = AudioManager.Instance.GetAudioClipTime (audioProp.m_megaWinSfx);
								} else if (m_currentSlotAnim == SlotAnims.Freespin) {
										delay = AudioManager.Instance.GetAudioClipTime (audioProp.m_freeSpinSfx);
								}
						} else {
								delay = 2f;
						}
				}
		}
}
