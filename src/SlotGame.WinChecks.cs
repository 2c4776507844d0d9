/*
 * Part of the slot machine behaviour that runs after a spin's reels stop: it turns the winning
 * paylines and visible symbol grid into a coin total, chooses a celebration (big win, mega win,
 * free spins or jackpot), and updates stats, achievements, analytics and saved coins.
 * CalculateTotalWinAmount is the entry point; it sets m_currentSlotAnim, then
 * CalculateSpecialCases checks bonus, free spins and jackpots, and each check may overwrite that
 * field. ActivateAnim later reads m_currentSlotAnim to show the matching visual and, for jackpots
 * and mega wins, opens a share slider. The share slider's state lives in m_currShareType and
 * m_shareRemainderGO, and the share handlers read both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

public partial class SlotGame : MonoBehaviour
{
	/// <summary>
	/// Shows the share slider for the pending m_currShareType; it returns early when nothing is
	/// pending or the slider is already up, so repeated triggers keep the first text and timer. The
	/// lock icon shows only for achievement shares, and a 10 second Invoke hides the slider if the
	/// player does nothing.
	/// </summary>
	void ShowShareReminder ()
	{
		if(ShareType.None==m_currShareType)
			return;

		if(m_shareRemainderGO.activeSelf)
			return;

		if(ShareType.Ach==m_currShareType)
			m_shareLockIconGO.SetActive(true);
		else
			m_shareLockIconGO.SetActive(false);

		m_shareRemainderGO.SetActive(true);
		m_shareTxt.text = GetShareText();
		m_shareRemainderGO.GetComponent<Animation>().Play("ShareSlideIn");
		Invoke("HideShareReminderWithDelay",10.0f);
	}
	/// <summary>
	/// Close button handler; it hides the slider for any share type.
	/// </summary>
	void OnShareHideClick ()
	{
		HideShareReminder();
	}
	/// <summary>
	/// Waits 0.2 seconds before RefreshStatsSlider, so the slider's own page change can run first.
	/// </summary>
	void OnStatsSliderNext()
	{
		ObsatixLogger.Log("OnStatsSliderNext ####### Entered");

		Invoke("RefreshStatsSlider",0.2f);
	}
	/// <summary>
	/// Sends the share for the current slider type, then logs a click event tagged with that type.
	/// The analytics event is logged even when the type is None and no share branch ran.
	/// </summary>
	void OnShareGameClick ()
	{
		if(ShareType.Jackpot == m_currShareType || ShareType.MegaWin == m_currShareType)
		{
			StartCoroutine(ShareJackpotOrMegaWin());
		}
		else if(ShareType.Ach == m_currShareType)
		{
			ShareAch();
		}
		else if(ShareType.Tell_A_Friend == m_currShareType)
		{
			ShareTellAFriend();
		}
		
		var trackingEvent = "Share Btn Click";
		var flurryEventRecord = new Dictionary<string, string>();
		flurryEventRecord.Add("Placement", "Slider-"+ m_currShareType.ToString());
		Flurry.logEvent(trackingEvent, flurryEventRecord);
		
		if(null!=GAManager.Instance && null!=GAManager.Instance.m_googleAnalytics)
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Share")
			                                              .SetEventLabel("Share Btn Click")
			                                              .SetEventLabel("ShareSlider-"+ m_currShareType.ToString()));	
	}

	/// <summary>
	/// Invoke target from ShowShareReminder, called by name, so renaming it breaks the timed
	/// auto-hide.
	/// </summary>
	void HideShareReminderWithDelay ()
	{
		// if user aint clicked anything hide it
		HideShareReminder();
	}
	/// <summary>
	/// With bJackpotMegaOnly true, only a jackpot or mega win slider is hidden, so clearing the win
	/// animations does not dismiss an achievement or tell-a-friend prompt. A hide plays the
	/// slide-out and resets m_currShareType to None.
	/// </summary>
	void HideShareReminder (bool bJackpotMegaOnly=false)
	{
		if(m_shareRemainderGO.activeSelf)
		{
			if(!bJackpotMegaOnly ||
			   (bJackpotMegaOnly && (ShareType.Jackpot==m_currShareType || ShareType.MegaWin==m_currShareType)))
			{
				m_shareRemainderGO.GetComponent<Animation>().Play("ShareSlideOut");
				m_currShareType = ShareType.None;
			}
		}
	}
	/// <summary>
	/// Coroutine that hides the slider so it is not in the picture, takes a screenshot, and polls
	/// every 0.1 seconds until the file exists at the persistent path. Only then does it build the
	/// message and pass the image path to the share link.
	/// </summary>
	IEnumerator ShareJackpotOrMegaWin ()
	{
		Debug.Log(m_currShareType);
		
		m_shareRemainderGO.SetActive(false);
		// capture (hide the popups) cannot capture in removebbfromscene as anim is getting halted in between
		string filePath = D88Utils.GetScreenshotPersistentDataPath();
		
		CaptureScreenShot(0f);
		
		while(!File.Exists(filePath))
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		ObsatixLogger.Log ("CaptureScreenShot :: "+filePath);
		string msg=string.Empty;
		if(ShareType.Jackpot == m_currShareType)
		{
			// The amount shown is GameStatsManager.LastWinAmount. CalculateTotalWinAmount sets
			// that value before any scattered jackpot payout is added.
			msg = string.Format("Yay! Got a ${0} JACKPOT in Carnival Slots. You can get it too!",D88Utils.GetCustomLongOrFormattedCurrency(GameStatsManager.Instance.LastWinAmount));
		}
		else
		{
			msg = "Woo Hoo! Got a MEGA WIN in Carnival Slots. Download FREE!";
		}
		
		if(null!=BranchManager.Instance)
		{
			BranchManager.Instance.ShareLink(string.Format("Share-Slider-{0}",m_currShareType.ToString()),false,false,
			                                     "Download Bet Spin!",
			                                     msg,
			                                     filePath);
		}
		
		HideShareReminder();
	}
	
	/// <summary>
	/// Falls back to the literal "Achievement" when the achievements manager is absent; otherwise
	/// it looks up m_curAchUnlocked.
	/// </summary>
	string GetUnlockedAchName()
	{
		string achText = "Achievement";
		if(null!=AchievementsManager.Instance)
		{			
			achText = AchievementsManager.Instance.GetAchievementName(m_curAchUnlocked);
		}
		return achText;
	}
	/// <summary>
	/// Achievement shares pass an empty image path, so unlike jackpot shares no screenshot is
	/// attached.
	/// </summary>
	void ShareAch ()
	{
		string tmpStr = string.Format("Unlocked '{0}' trophy in Carnival Slots! Get the fun @",GetUnlockedAchName());
		if(null!=BranchManager.Instance)
		{
			BranchManager.Instance.ShareLink("Share-Slider-Ach",false,false,
			                                 "Download Bet Spin!",
			                                 tmpStr
			                                 ,string.Empty);		
		}
	}
	
	void ShareTellAFriend ()
	{
		if(null!=BranchManager.Instance)
		{
			BranchManager.Instance.ShareLink("Share-Slider-TAF",false,false,
			                                 "Checkout Carnival Slots!",
			                                 "10+ Fantastic Slots with Mini Games! Get the '24/7 Celebration' on your phone NOW!",
			                                 string.Empty);
		}
	}
	
	/// <summary>
	/// Returns the length of the sound clip for the current celebration, so a follow-up action can
	/// wait for the sound to finish. It returns 0 for None or any other state, and it calls
	/// AudioManager.Instance without a null check.
	/// </summary>
	public float GetDelayForCurrentSlotAnim ()
	{
		float delay=0.0f;
		
		MachineAnimAudioProperties machAnimAudioProp = GetMachineAnimAudioProps();
		
		switch (m_currentSlotAnim)
		{
			case SlotAnims.BigWin: delay = AudioManager.Instance.GetAudioClipTime(machAnimAudioProp.m_bigWinSfx); break;
			case SlotAnims.MegaWin: delay = AudioManager.Instance.GetAudioClipTime(machAnimAudioProp.m_megaWinSfx); break;
			case SlotAnims.Freespin: delay = AudioManager.Instance.GetAudioClipTime(machAnimAudioProp.m_freeSpinSfx); break;
			case SlotAnims.Jackpot: delay = AudioManager.Instance.GetAudioClipTime(machAnimAudioProp.m_jackpotSfx); break;
		}
		
		return delay;
	}
	/// <summary>
	/// A tap on the celebration closes it and resets the state, which also hides any jackpot or
	/// mega win share slider. It then resumes an autospin that the win paused.
	/// </summary>
	void OnSlotGameAnimClicked ()
	{
		DeactivateAllAnims(true);
		
		// resume autospin if active
		if(m_autoSpinActive)
		{
			OnAutoSpinResume();
		}
	}
	/// <summary>
	/// With bResetState false, only the four visuals are hidden and m_currentSlotAnim is kept;
	/// ActivateAnim relies on this to clear an older visual before showing the new one.
	/// </summary>
	void DeactivateAllAnims (bool bResetState)
	{
		m_jackPotAnimGO.SetActive(false);
		m_freeSpinGO.SetActive(false);
		m_bigWinAnimGO.SetActive(false);
		m_megaWinAnimGO.SetActive(false);
		
		if(bResetState)
		{
			m_currentSlotAnim=SlotAnims.None;
			
			//FB : Hide Share Reminder for Jackpot/MegaWin
			HideShareReminder(true);
		}
	}
	/// <summary>
	/// Shows the visual for m_currentSlotAnim. When bResume is true only the visual is shown again,
	/// so sound, stats, saves, leaderboard uploads and event reports are not repeated for the same
	/// win. totalWinAmount is forwarded to the theme event reports.
	/// </summary>
	void ActivateAnim (bool bResume, int totalWinAmount=0)
	{
		//Standard code for showing animations
		MachineAnimAudioProperties machAnimAudioProp = GetMachineAnimAudioProps();
		
		if(m_currentSlotAnim != SlotAnims.None)
			DeactivateAllAnims(false); // in case any other running
		
		if(m_currentSlotAnim == SlotAnims.Jackpot)
		{
			m_jackPotAnimGO.SetActive(true);
			
			if(!bResume)
			{
				// 0.5 seconds is the ad delay used when there is no AudioManager; otherwise the
				// delay is the jackpot clip's length.
				float delay=0.5f;
				
				if(null!=AudioManager.Instance)
				{
					AudioManager.Instance.PlaySfx(machAnimAudioProp.m_jackpotSfx);
					delay = GetDelayForCurrentSlotAnim();
				}
					
				
				// Ad Logic
				
				if(!m_autoSpinActive)
					Invoke("ShowAdForJackpot",delay);
				
				// Show jackpot share reminder
				TriggerShareSlider(ShareType.Jackpot);
				
				// Stats are updated before PlayerPrefs.Save and the server sync below, so the
				// saved and synced data include this jackpot.
				if(null!=GameStatsManager.Instance)
				{
					GameStatsManager.Instance.UpdateJackpotDetails();
				}
				
				if(null!=GPServicesManager.Instance)
				{
					GPServicesManager.Instance.UploadLeaderboardScores();
				}				
				
				PlayerPrefs.Save();
				
				PlayerDataSyncManager.Instance.SaveDataToServer(false);
				
				// Session M
				if((null!=SessionMManager.Instance))
				{
					SessionMManager.Instance.LogAction("jackpot");
					UpdateSessionMUnclaimedACHCountWithDelay();
				}
				
				PromoManager.Instance.reportGameEvent(GameEventType.Jackpot, 0);
				ThemeSpecificHandler.Instance.reportGameEvent(GameEventType.Jackpot, totalWinAmount);
				LevelManager.Instance.reportGameXPEvent(XPEventType.JackPot);
			}
		}
		else if(m_currentSlotAnim == SlotAnims.Freespin)
		{
			// The free spins branch saves nothing and opens no share slider; it only refreshes the
			// info text, plays sound and updates stats.
			m_freeSpinGO.SetActive(true);
			
			if(!bResume)
			{
				m_txtInfo.text = GetFreeSpinsText();

				if(null!=AudioManager.Instance)
					AudioManager.Instance.PlaySfx(machAnimAudioProp.m_freeSpinSfx);
				
				if(null!=GameStatsManager.Instance)
				{
					GameStatsManager.Instance.UpdateFreespinDetails();
				}
				
				// Session M
				if((null!=SessionMManager.Instance))
				{
					SessionMManager.Instance.LogAction("free spin");
					UpdateSessionMUnclaimedACHCountWithDelay();
				}
			}
		}
		else if(m_currentSlotAnim == SlotAnims.BigWin)
		{
			// A big win uploads leaderboard scores and saves prefs but, unlike jackpot and mega
			// win, does not sync to the server or open a share slider.
			m_bigWinAnimGO.SetActive(true);
			
			if(!bResume)
			{
				if(null!=AudioManager.Instance)
					AudioManager.Instance.PlaySfx(machAnimAudioProp.m_bigWinSfx);
				
				if(null!=GPServicesManager.Instance)
				{
					GPServicesManager.Instance.UploadLeaderboardScores();
				}					
				
				PlayerPrefs.Save();
				
				// Session M
				if((null!=SessionMManager.Instance))
				{
					SessionMManager.Instance.LogAction("big win");
					UpdateSessionMUnclaimedACHCountWithDelay();
				}
				
				ThemeSpecificHandler.Instance.reportGameEvent(GameEventType.BigWin, totalWinAmount);
				LevelManager.Instance.reportGameXPEvent(XPEventType.BigWin);
			}
		}
		else if(m_currentSlotAnim == SlotAnims.MegaWin)
		{
			m_megaWinAnimGO.SetActive(true);
			
			if(!bResume)
			{
				if(null!=AudioManager.Instance)
					AudioManager.Instance.PlaySfx(machAnimAudioProp.m_megaWinSfx);

				if(null!=GPServicesManager.Instance)
				{
					GPServicesManager.Instance.UploadLeaderboardScores();
				}					
				
				PlayerPrefs.Save();
				
				PlayerDataSyncManager.Instance.SaveDataToServer(false);
				
				// Session M
				if((null!=SessionMManager.Instance))
				{
					SessionMManager.Instance.LogAction("mega win");
					UpdateSessionMUnclaimedACHCountWithDelay();
				}
				
				// FB: Show remainder for megawin
				TriggerShareSlider(ShareType.MegaWin);
					
				PromoManager.Instance.reportGameEvent(GameEventType.MegaWin, 0);
				ThemeSpecificHandler.Instance.reportGameEvent(GameEventType.MegaWin, totalWinAmount);
				LevelManager.Instance.reportGameXPEvent(XPEventType.MegaWin);
			}
		}
	}
	/// <summary>
	/// Scans the winning paylines for free spin scenarios. For each one it adds the spins of the
	/// first Normal or Both reward entry whose match count equals m_maxReels, so only full-line
	/// matches pay; two such paylines with a 10 spin entry give 20. It returns whether any entry
	/// matched, and the Both mode of CheckForFreeSpins uses that to skip the scattered check.
	/// </summary>
	bool CheckForNormalFreeSpins ()
	{
		bool foundFreeSpins=false;
		int freeSpins=0;
		
		List<FreeSpinsRewardsInfo> freeSpinsList = m_slotMachineDetails.FreeSpinsRewardsList;
		
		for(int i=0;i<m_payLineWinInfo.Count;i++)
		{
			if(PayScenarioInfo.PaylineScenarioType.FreeSpins==m_payLineWinInfo[i].m_paylineScenarioType)
			{
				for(int j=0;j<freeSpinsList.Count;j++)
				{
					if(MatchType.Normal==freeSpinsList[j].m_spinType ||
					   MatchType.Both==freeSpinsList[j].m_spinType)
					{
						if(freeSpinsList[j].m_noOfMatches == m_maxReels)
						{
							freeSpins += freeSpinsList[j].m_rewardSpins;
							foundFreeSpins = true;
							break;
						}
					}
				}
			}
		}
		// Awarding happens only for a positive total, though the return value can be true when a
		// matching entry grants 0 spins.
		if(freeSpins>0)
		{
			m_currentSlotAnim=SlotAnims.Freespin;			
			if(null!=AchievementsManager.Instance)
			{
				AchievementsManager.Instance.UpdateFreeSpinnerAchievement();
			}
			
			// New spins are added to any still left from an earlier award.
			m_freeSpinsAvailable+=freeSpins;
			
			m_freeSpinsTxt.text = freeSpins.ToString();
			
			m_txtInfo.text = GetFreeSpinsText();
			
			GameStatsManager.Instance.UpdateFreeSpinsInfo(freeSpins);
			
			var trackingEvent = "Free Spins Won";
			var flurryEventRecord = new Dictionary<string, string>();
			flurryEventRecord.Add("Spins", freeSpins.ToString());
			flurryEventRecord.Add("Theme", GameSaveManager.Instance.Theme.ToString());
			Flurry.logEvent(trackingEvent, flurryEventRecord);
			
			if(null!=GAManager.Instance && null!=GAManager.Instance.m_googleAnalytics)
				GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Free Spins")
				                                              .SetEventAction("Free Spins Won")
				                                              .SetEventLabel("Spins - "+ freeSpins)
				                                              .SetEventValue(freeSpins));
		}
		return foundFreeSpins;
	}
	/// <summary>
	/// A negative m_freeSpinsAvailable falls back to the normal spins info text.
	/// </summary>
	string GetFreeSpinsText()
	{
		if(m_freeSpinsAvailable>=0)
			return GetInfoText(m_freeSpinsAvailable,"FREE SPINS");
		else
			return GetSpinsInfoText();
	}
	/// <summary>
	/// Counts cells in the 3 visible rows that hold m_scatterIndex, stopping once the count reaches
	/// m_maxReels. At least 3 scatters are needed. It then takes the first Scattered reward entry
	/// whose match count is at most the scatter count, so list order decides the prize: with 4
	/// scatters and entries ordered 3 then 4, the 3-match reward is paid.
	/// </summary>
	void CheckForScatteredFreeSpins ()
	{
		int numScatteredFreeSpins=0;
		for(int i=0;i<3 && numScatteredFreeSpins<m_maxReels;i++)
		{
			for(int j=0;j<m_maxReels && numScatteredFreeSpins<m_maxReels;j++)
			{
				if(m_visibleIndicesArray[i][j] == m_scatterIndex)
				{
					numScatteredFreeSpins++;
				}
			}
		}
		if(numScatteredFreeSpins>=3)
		{
			int freeSpins=0;
			
			List<FreeSpinsRewardsInfo> freeSpinsList = m_slotMachineDetails.FreeSpinsRewardsList;
			for(int j=0;j<freeSpinsList.Count;j++)
			{
				if(MatchType.Scattered==freeSpinsList[j].m_spinType)
				{
					if(numScatteredFreeSpins >= freeSpinsList[j].m_noOfMatches)
					{
						
						freeSpins += freeSpinsList[j].m_rewardSpins;
						break;
					}
				}
			}
			if(freeSpins>0)
			{
				m_currentSlotAnim=SlotAnims.Freespin;
				
				if(null!=AchievementsManager.Instance)
				{
					AchievementsManager.Instance.UpdateFreeSpinnerAchievement();
				}
				
				m_freeSpinsAvailable+=freeSpins;
				m_freeSpinsTxt.text = freeSpins.ToString();
				
				m_txtInfo.text = GetFreeSpinsText();
				
				GameStatsManager.Instance.UpdateFreeSpinsInfo(freeSpins);
				
				var trackingEvent = "Free Spins Won";
				var flurryEventRecord = new Dictionary<string, string>();
				flurryEventRecord.Add("Spins", freeSpins.ToString());
				flurryEventRecord.Add("Theme", GameSaveManager.Instance.Theme.ToString());
				Flurry.logEvent(trackingEvent, flurryEventRecord);
				
				if(null!=GAManager.Instance && null!=GAManager.Instance.m_googleAnalytics)
					GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Free Spins")
					                                              .SetEventLabel("Free Spins Won")
					                                              .SetEventLabel("Spins - "+ freeSpins)
					                                              .SetEventValue(freeSpins));				
			}
		}
	}
	
	/// <summary>
	/// Both mode checks scattered free spins only when the normal check found none, so one spin
	/// never gets both awards.
	/// </summary>
	void CheckForFreeSpins ()
	{
		if(MatchType.Normal == m_slotMachineDetails.FreeSpinType)
		{
			CheckForNormalFreeSpins();
		}
		else if(MatchType.Scattered == m_slotMachineDetails.FreeSpinType)
		{
			CheckForScatteredFreeSpins();
		}
		else if(MatchType.Both == m_slotMachineDetails.FreeSpinType)
		{
			if(!CheckForNormalFreeSpins())
				CheckForScatteredFreeSpins();
		}
	}
	
	/// <summary>
	/// Jackpot detection dispatch. In Both mode both checks run, and each can increment the jackpot
	/// count and set the jackpot state. The jackpot coin text is then animated from 0 to the
	/// current total, whether or not a jackpot was found.
	/// </summary>
	void CheckForJackpots (ref int totalWinAmount)
	{
		if(MatchType.Normal == m_slotMachineDetails.JackpotType)
		{
			CheckForNormalJackpots();
		}
		else if(MatchType.Scattered == m_slotMachineDetails.JackpotType)
		{
			CheckForScatteredJackpots(ref totalWinAmount);
		}
		else if(MatchType.Both == m_slotMachineDetails.JackpotType)
		{
			CheckForNormalJackpots();
			CheckForScatteredJackpots(ref totalWinAmount);
		}
		
		if(null!=m_jackpotWinCoinsTxt)
		{
			AnimateDigitsOnText(m_jackpotWinCoinsTxt.gameObject,0,totalWinAmount,true);
		}
	}
	
	/// <summary>
	/// Each jackpot payline increments the jackpot stat once. No amount is added here because
	/// payline pay amounts are already counted in the total.
	/// </summary>
	void CheckForNormalJackpots ()
	{
		for(int i=0;i<m_payLineWinInfo.Count;i++)
		{
			if(PayScenarioInfo.PaylineScenarioType.Jackpot == m_payLineWinInfo[i].m_paylineScenarioType)
			{
				GameStatsManager.Instance.IncrementJackPots();
				
				if(null!=AchievementsManager.Instance)
				{
					AchievementsManager.Instance.CheckJackpotsAchievements();
				}
				
				m_currentSlotAnim=SlotAnims.Jackpot;
			}
		}
	}
	/// <summary>
	/// Counts symbol index 0 across the 3 visible rows. A row filled entirely with 0 counts only
	/// when JackpotType is Scattered; in Both mode such a row is left to the payline check. The
	/// total must equal m_maxReels exactly: with 5 reels, rows holding 2, 2 and 1 zeros give a
	/// jackpot, and 6 zeros give none.
	/// </summary>
	void CheckForScatteredJackpots (ref int totalWinAmount)
	{
		int numJackpotChances=0;
		for(int i=0;i<3;i++)
		{
			int numJackpotMatchedUptoThisRowOnly=0;
			int numJackpotMatchesPerRow=0;
			
			for(int j=0;j<m_maxReels;j++)
			{
				if(m_visibleIndicesArray[i][j] == 0)
				{
					numJackpotMatchesPerRow++;
				}
				if(j == m_maxReels-1)
				{
					if(numJackpotMatchesPerRow != m_maxReels)
					{
						numJackpotChances+=numJackpotMatchesPerRow;
					}
					else if(MatchType.Scattered == m_slotMachineDetails.JackpotType)
					{
						numJackpotChances+=numJackpotMatchesPerRow;
					}
				}
			}
		}
		if(numJackpotChances == m_maxReels)
		{
			// Builds the pay table key of m_maxReels zeros, for example "00000" for 5 reels, and
			// adds that amount. It is added after the booster multiplier was applied, so this
			// payout is not multiplied.
			string jackpotScenario = string.Empty;
			
			for(int i=0;i<m_maxReels;i++)
			{
				jackpotScenario += "0";
			}
			
			totalWinAmount += m_slotMachineDetails.PayTableDetails.PayAmountPerScenarioInfo[jackpotScenario].Amount;
			GameStatsManager.Instance.IncrementJackPots();
			
			if(null!=AchievementsManager.Instance)
			{
				AchievementsManager.Instance.CheckJackpotsAchievements();
			}
			
			m_currentSlotAnim=SlotAnims.Jackpot;
		}
	}
	/// <summary>
	/// Same dispatch rules as free spins: in Both mode the scattered bonus is checked only if no
	/// normal bonus was found.
	/// </summary>
	void CheckForBonusGame ()
	{
		if(MatchType.Normal == m_slotMachineDetails.BonusType)
		{
			CheckForNormalBonus();
		}
		else if(MatchType.Scattered == m_slotMachineDetails.BonusType)
		{
			CheckForScatteredBonus();
		}
		else if(MatchType.Both == m_slotMachineDetails.BonusType)
		{
			if(!CheckForNormalBonus())
				CheckForScatteredBonus();
		}
	}
	/// <summary>
	/// For each bonus payline it takes the first Normal or Both reward whose match count equals
	/// m_maxReels. Later bonus paylines overwrite earlier picks, so at most one mini game is
	/// launched per spin.
	/// </summary>
	bool CheckForNormalBonus ()
	{
		bool foundBonusGame=false;
		MiniGameType miniGameType=MiniGameType.None;
		int numChances=0;
		
		List<BonusRewardsInfo> bonusRewardsList = m_slotMachineDetails.BonusRewardsList;
		
		for(int i=0;i<m_payLineWinInfo.Count;i++)
		{
			if(PayScenarioInfo.PaylineScenarioType.Bonus == m_payLineWinInfo[i].m_paylineScenarioType)
			{
				for(int j=0;j<bonusRewardsList.Count;j++)
				{
					if(MatchType.Normal==bonusRewardsList[j].m_bonusType ||
					   MatchType.Both==bonusRewardsList[j].m_bonusType)
					{
						if(bonusRewardsList[j].m_noOfMatches == m_maxReels)
						{
							numChances = bonusRewardsList[j].m_numChances;
							miniGameType = bonusRewardsList[j].m_miniGameType;							
							foundBonusGame = true;
							break;
						}
					}
				}
			}
		}
		if(foundBonusGame)
		{
			// Any pending bonus launch is stopped before a new one starts, so only one launch
			// coroutine runs.
			StopCoroutine("LaunchBonusGameCR");
			StartCoroutine(LaunchBonusGameCR(miniGameType,numChances));
			
			var trackingEvent = "Bonus Game Won";
			var flurryEventRecord = new Dictionary<string, string>();
			flurryEventRecord.Add("MatchType", "Normal");
			flurryEventRecord.Add("Theme", GameSaveManager.Instance.Theme.ToString());
			flurryEventRecord.Add("Game", miniGameType.ToString());
			Flurry.logEvent(trackingEvent, flurryEventRecord);

			if(null!=GAManager.Instance && null!=GAManager.Instance.m_googleAnalytics)
				GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Bonus")
				                                              .SetEventLabel("Bonus Game Won"));
		}
		return foundBonusGame;
	}
	/// <summary>
	/// Counts bonus symbols (BonusIndex) in the 3 visible rows, capped at m_maxReels, and needs at
	/// least 3. The first Scattered reward with a match count at or below that count is chosen. A
	/// launch happens only if that reward grants chances.
	/// </summary>
	void CheckForScatteredBonus ()
	{
		int numScatteredBonus=0;
		for(int i=0;i<3 && numScatteredBonus<m_maxReels;i++)
		{
			for(int j=0;j<m_maxReels && numScatteredBonus<m_maxReels;j++)
			{
				if(m_visibleIndicesArray[i][j] == m_slotMachineDetails.BonusIndex)
				{
					numScatteredBonus++;
				}
			}
		}
		if(numScatteredBonus>=3)
		{
			MiniGameType miniGameType=MiniGameType.None;
			int numChances=0;
			
			List<BonusRewardsInfo> bonusRewardsList = m_slotMachineDetails.BonusRewardsList;
			for(int j=0;j<bonusRewardsList.Count;j++)
			{
				if(MatchType.Scattered==bonusRewardsList[j].m_bonusType)
				{
					if(numScatteredBonus >= bonusRewardsList[j].m_noOfMatches)
					{
						numChances = bonusRewardsList[j].m_numChances;
						miniGameType = bonusRewardsList[j].m_miniGameType;
						break;
					}
				}
			}
			if(numChances>0)
			{
				StopCoroutine("LaunchBonusGameCR");
				StartCoroutine(LaunchBonusGameCR(miniGameType,numChances));
				
				var trackingEvent = "Bonus Game Won";
				var flurryEventRecord = new Dictionary<string, string>();
				flurryEventRecord.Add("MatchType", "Scattered");
				flurryEventRecord.Add("Theme", GameSaveManager.Instance.Theme.ToString());
				flurryEventRecord.Add("Game", miniGameType.ToString());
				Flurry.logEvent(trackingEvent, flurryEventRecord);
				
				if(null!=GAManager.Instance && null!=GAManager.Instance.m_googleAnalytics)
					GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Bonus")
					                                              .SetEventLabel("Bonus Game Won"));
			}
		}
	}
	
	/// <summary>
	/// Order matters: jackpot runs last, so its state overrides free spins, and free spins override
	/// the big or mega state set earlier. The bonus check does not change m_currentSlotAnim.
	/// </summary>
	void CalculateSpecialCases (ref int totalWinAmount)
	{
		CheckForBonusGame();
		CheckForFreeSpins();
		CheckForJackpots(ref totalWinAmount);
	}
	/// <summary>
	/// Computes the spin's win and applies all its side effects; the returned value is the final
	/// total, including any scattered jackpot payout.
	/// </summary>
	int CalculateTotalWinAmount()
	{
		int totalWinAmount=0;
		int actualLinesBet = m_linesBet;
		int actualBetAmountPerline = m_betAmountPerLine;
		
		// Bet max ignores the player's line and bet choices and uses all pay lines at the highest
		// bet value.
		if(m_betMax)
		{
			actualLinesBet = m_slotMachineDetails.MaxPayLines;
			actualBetAmountPerline = m_betValues[(m_betValues.Length)-1];
		}
		
		GameStatsManager.Instance.IncrementSpins();
		
		if(null!=AchievementsManager.Instance)
		{
			AchievementsManager.Instance.CheckSpinAchievements();
		}
		
		m_txtInfo.text = GetSpinsInfoText();
		
		for(int i=0;i<m_payLineWinInfo.Count;i++)
		{
			// Payline pay amounts are per unit bet. A line paying 5 at 10 per line adds 50,
			// whatever the number of lines bet.
			int amountPerPayLine = m_payLineWinInfo[i].m_payAmount * actualBetAmountPerline;
			totalWinAmount += amountPerPayLine;
		}
		
		// after calculating multiply with boosters
		
		int activeMultiFactor = BoosterManager.Instance.GetActiveMultiplierFactorAndConsume();
		totalWinAmount *= activeMultiFactor;
		
		GameStatsManager.Instance.LastWinAmount = totalWinAmount;
		
		int totalBetForCurrSpin = actualLinesBet * actualBetAmountPerline;
		long maxPayout = m_machineInfoDetails.m_maxPayout.GetLongValue();
		// Mega win is a share of the machine's max payout and is checked first: with a 1,000,000
		// max payout, 200,000 or more is a mega win. Otherwise 5 times the total bet is a big win:
		// 20 lines at 10 is 200 bet, so 1,000 qualifies. The big win text shows the amount before
		// the multiplier, and the mega win text shows it after.
		if(totalWinAmount>=(int)(0.2f * maxPayout))
		{
			m_currentSlotAnim=SlotAnims.MegaWin;
			if(null!=m_megaWinCoinsTxt)
			{
				AnimateDigitsOnText(m_megaWinCoinsTxt.gameObject,0,totalWinAmount,true);
			}			
		}
		else if(totalWinAmount>=(5 * totalBetForCurrSpin))
		{
			m_currentSlotAnim=SlotAnims.BigWin;
			if(null!=m_bigWinCoinsTxt)
			{
				AnimateDigitsOnText(m_bigWinCoinsTxt.gameObject,0,(totalWinAmount / activeMultiFactor),true);
			}
		}
		
		CalculateSpecialCases(ref totalWinAmount);
		
		if(totalWinAmount > 0)
		{
			if(GameStatsManager.Instance.MaxWinAmt < totalWinAmount)
			{
				GameStatsManager.Instance.MaxWinAmt = totalWinAmount;
			}
			
			// A MinWinAmt of 0 means no win has been recorded yet, so the first win sets it.
			if(GameStatsManager.Instance.MinWinAmt > totalWinAmount || GameStatsManager.Instance.MinWinAmt == 0.0f)
			{
				GameStatsManager.Instance.MinWinAmt = totalWinAmount;
			}
			GameStatsManager.Instance.Wins++;
			
			// The streak counters are mutually exclusive: a win after losses restarts the win
			// streak at 1, and a loss after wins restarts the lose streak at 1.
			if(GameStatsManager.Instance.CurrentLoseStreak != 0)//a win just happened, so it was a loseStreak before, reset it
			{
				GameStatsManager.Instance.CurrentWinStreak = 1;
				GameStatsManager.Instance.CurrentLoseStreak = 0;
			}
			else
			{
				GameStatsManager.Instance.CurrentWinStreak++;
			}

			bool bAmazingeventtime=false;
			string flurryWinTypeStr="Normal Win";
			// Only jackpot and mega win pause autospin; a big win does not. All three upload the
			// total to the biggest win leaderboard.
			if(m_currentSlotAnim == SlotAnims.Jackpot)
			{
				flurryWinTypeStr = "Jackpot";
				bAmazingeventtime=true;
				CheckAndHandleAutoSpinPause();
			}
			else if(m_currentSlotAnim == SlotAnims.MegaWin)
			{
				flurryWinTypeStr = "Mega Win";
				bAmazingeventtime=true;
				GameStatsManager.Instance.IncrementMegaWins();	
				CheckAndHandleAutoSpinPause();
			}
			else if(m_currentSlotAnim == SlotAnims.BigWin)
			{
				flurryWinTypeStr = "Big Win";
				bAmazingeventtime=true;
				GameStatsManager.Instance.IncrementBigWins();			
			}
			
			if(bAmazingeventtime && null!=GPServicesManager.Instance)
			{
				ObsatixLogger.Log("Logging BiggestWin Score to Leaderboard");
				GPServicesManager.Instance.UploadLBScore(Leaderboards.BiggestWin, totalWinAmount);
			}
			
			var trackingEvent = "Won";
			var flurryEventRecord = new Dictionary<string, string>();
			flurryEventRecord.Add("WinType", flurryWinTypeStr);
			Flurry.logEvent(trackingEvent, flurryEventRecord);
			
			if(null!=GAManager.Instance && null!=GAManager.Instance.m_googleAnalytics)
				GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Wins")
				                                              .SetEventAction("Won")
	                                                          .SetEventLabel(flurryWinTypeStr)
	                                                          .SetEventValue(totalWinAmount));
			
			m_txtInfo.text = GetSpinsInfoText();
		}
		else
		{
			GameStatsManager.Instance.Blanks++;
			if(GameStatsManager.Instance.CurrentWinStreak != 0) // Last States were win, so this is the first move of the loseStreak
			{
				GameStatsManager.Instance.CurrentWinStreak = 0;
				GameStatsManager.Instance.CurrentLoseStreak = 1;
			}
			else
			{
				GameStatsManager.Instance.CurrentLoseStreak++;
			}
			
			// The equality check fires the out-of-luck achievement once per streak, on its 5th
			// consecutive blank.
			if(GameStatsManager.Instance.CurrentLoseStreak == 5)
			{
				if(null!=AchievementsManager.Instance)
				{
					AchievementsManager.Instance.UpdateOutofLuckAchievement();
				}
			}
			
			m_txtInfo.text = GetSpinsInfoText();
		}
		
		// A paid spin's net result subtracts its bet: 150 won on a 200 bet gives -50. A free spin
		// counts the whole win as net, adds it to the free spin winnings, and reports a bet of 0
		// to stats.
		int netWin = totalWinAmount;
		
		if(!m_isFreeSpin)
		{
			netWin -= totalBetForCurrSpin;
		}
		else
		{
			m_freeSpinWinnings += netWin;
			
			totalBetForCurrSpin=0;
		}
		
		
		if(m_autoSpinActive || m_autoSpinStatsPending)
		{
			m_autoSpinWinnings += netWin;
		}
		
		GameStatsManager.Instance.UpdateWinnings(netWin,totalWinAmount, totalBetForCurrSpin);
		GameStatsManager.Instance.UpdateBiggestWin(totalWinAmount);

		// The gross win is added to the coins; the 200 bet in the example above is not deducted
		// here.
		GameSaveManager.Instance.TotalCoins += totalWinAmount;
				
		{	
			if(null!=GPServicesManager.Instance)
			{
				// The cast is safe here because the total cannot be negative, and a blank spin
				// reports 0.
				GPServicesManager.Instance.IncrementEvent(
					GPServicesManager.GPGSEvent.CoinsWon,(uint)totalWinAmount);
			}
		}
		
		// Three display paths. With a booster, a win is first shown without the multiplier and the
		// coroutine later swaps in the full amount. A celebration updates the coin text only. A
		// plain win plays the coin and win text animations.
		if(activeMultiFactor>1)
		{
			m_BoosterMenuBtn_Overlay_Sprite.GetComponent<Animation>().Play();
			UpdateBoosterMenuHud();
	
			if(totalWinAmount>0)
			{
				StartCoroutine(AnimateWinTextAndMultipler(totalWinAmount));	
				UpdateTotalCoinsText(totalWinAmount);
			}						
		}
		else if(m_currentSlotAnim == SlotAnims.Jackpot
			|| m_currentSlotAnim == SlotAnims.BigWin
			|| m_currentSlotAnim == SlotAnims.MegaWin)
		{
			UpdateTotalCoinsText(totalWinAmount);
		}
		else if(totalWinAmount>0)
		{
			m_coinAnim.Play();
			m_txtWinAmountGO.GetComponent<Animation>().Play();
			UpdateTotalCoinsText();
			UpdateTotalCandyTextWithAnimation(0);
		}
		
		if(null!=AchievementsManager.Instance)
		{
			AchievementsManager.Instance.CheckCoinsAchievements();
		}
		
		// Divides by the factor so the text first shows the base win: 300 won with a 2x booster
		// shows 150 until AnimateWinTextAndMultipler replaces it with 300.
		m_txtWinAmount.text = GetFormattedCurrency(totalWinAmount/activeMultiFactor);
		return totalWinAmount;
	}
	
	/// <summary>
	/// Copies the booster overlay sprite onto the win text's child. It fades the text out by 0.05
	/// per frame (about 19 frames from full alpha), plays the child animation and waits for it to
	/// end. It then shows the multiplied amount and fades back in by 0.1 per frame.
	/// </summary>
	IEnumerator AnimateWinTextAndMultipler (long totalWinAmount)
	{
		m_txtWinAmountGO.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = m_BoosterMenuBtn_Overlay_Sprite.GetComponent<SpriteRenderer>().sprite;
		while(m_txtWinAmount.color.a>0.05)
		{
			yield return null;
			m_txtWinAmount.color = new Color(m_txtWinAmount.color.r,m_txtWinAmount.color.g,m_txtWinAmount.color.b,m_txtWinAmount.color.a - 0.05f);
		}
		m_txtWinAmountGO.transform.GetChild(0).GetComponent<Animation>().Play();
		while(m_txtWinAmountGO.transform.GetChild(0).GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}
		m_txtWinAmount.text = GetFormattedCurrency(totalWinAmount);
		while(m_txtWinAmount.color.a<0.99)
		{
			yield return null;
			m_txtWinAmount.color = new Color(m_txtWinAmount.color.r,m_txtWinAmount.color.g,m_txtWinAmount.color.b,m_txtWinAmount.color.a + 0.1f);
		}
		m_txtWinAmountGO.GetComponent<Animation>().Play();
	}

	/// <summary>
	/// Delays the theme unlock check until the celebration sound ends, or 0.5 seconds when there is
	/// no celebration.
	/// </summary>
	void CheckThemeUnlockStatusWithDelay ()
	{
		float delay = 0.5f;
		if(m_currentSlotAnim != SlotAnims.None)
			delay = GetDelayForCurrentSlotAnim();
		
		Invoke("CheckThemeUnlockStatus", delay);
	}
	/// <summary>
	/// Skipped while a popup is showing, so the unlock check does not stack on another popup. The
	/// lobby receives it through SendMessage by method name.
	/// </summary>
	void CheckThemeUnlockStatus ()
	{
		if(GameController.Instance.CurrentGameState == GameState.ShowingPopup)
			return;
		
		if(m_lobbyPopupGO != null)
			m_lobbyPopupGO.SendMessage("CheckAndUnlockTheme");
	}

	/// <summary>
	/// Unlocks the restored theme through the lobby screen with its second flag set to true.
	/// </summary>
	void ReportMachineUnlockViaRestore (Theme unlockedTheme)
	{
		m_lobbyPopupGO.GetComponent<LobbyScreen>().UnlockMachine(unlockedTheme,true);
	}
	
	/// <summary>
	/// Forwards the iOS restore result to the settings popup by message name.
	/// </summary>
	public void OnRestoreCompletediOS (bool bSuccess)
	{
		m_settingsPopupGO.SendMessage("OnRestoreCompletediOS",bSuccess);
	}
	/// <summary>
	/// Debug dump: the 3 visible rows as a tab-separated grid, then one line per winning payline
	/// with its line, scenario, indices, sequence and pay amount.
	/// </summary>
	void LogVisibleIndexArray ()
    {
		string visibleIndexText=string.Empty;
		for(int i=0;i<3;i++)
		{
			for(int j=0;j<m_maxReels;j++)
			{
				visibleIndexText += m_visibleIndicesArray[i][j]+"\t";
			}
			visibleIndexText += "\n";
		}
		for(int j=0;j<m_payLineWinInfo.Count;j++)
		{
			visibleIndexText += m_payLineWinInfo[j].m_payLine+"\t"+ m_payLineWinInfo[j].m_payLineScenarioString
			+"\t"+m_payLineWinInfo[j].m_payLineIndicesList+"\t"+m_payLineWinInfo[j].m_actualSequence
			+"\t"+m_payLineWinInfo[j].m_payAmount+"\n";
		}
		ObsatixLogger.Log(visibleIndexText);
    }
	/// <summary>
	/// Thin wrappers so callers without arguments can step pay lines up (true) or down (false)
	/// through the same handler.
	/// </summary>
	void IncreasePayLines ()
	{
		OnIncreasePayLinesClick(true);
	}
	void DecreasePayLines ()
	{
		OnIncreasePayLinesClick(false);
	}
}
