/*
 * Runs a single persistent slider that shows one stats message at a time. A shuffled queue of
 * StatsSliderItems values is popped from the front by UpdateAndShowSliderItem until GetStatsInfo
 * yields non-empty text, and it is refilled when it runs dry. ShowSliderItem then places the stats
 * button after the text, plays an enter animation and schedules CheckAndHideSlider six seconds
 * later. The slider is found again by tag after each scene load, because the manager itself
 * survives loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/** This Class is responsible for managing and displaying the Stat Info on the StatsSlider.
*
*   The Stats Slider is found by its Tag and shown/hidden through Animations. 
*
*/
public enum StatsSliderItems
{
	/// <summary>
	/// IntialiseStatsList adds every value from SessRTPPer to FreeCandyToday by integer, so TapMsg
	/// must stay first, FreeCandyToday last, and new items go between them to be included.
	/// </summary>
	TapMsg,
	SessRTPPer,
	TodayRTPPer,
	SesWinPer,
	TodayWinPer,
	LongestWinStreak,
	LongestLoseStreak,
	TodayWinnings,
	HighestDayWinnings,
	BiggestWin,
	JackpotsToday,
	JackpotsThisWeek,
	JackpotsThisMonth,
	MegaWinsThisWeek,
	BigWinsToday,
	FreeSpinsWonToday,
	FreeSpinsWonThisWeek,
	FreeSpinsWonThisMonth,
	TimeSinceLastJackpot,
	TimeSinceLastFreeSpin,
	FreeCandyAllTime,
	FreeCandyToday
}

public class StatsSliderManager : MonoBehaviour
{
	#region Public Members
		/// <summary>
		/// Set by the first instance to run Awake; later instances destroy themselves instead.
		/// </summary>
		public static StatsSliderManager _instance;
	#endregion

	#region Private Members
		/// <summary>
		/// Consumed from the front, then refilled and reshuffled once empty. Only the very first
		/// fill puts TapMsg at the head.
		/// </summary>
		private List<StatsSliderItems> m_sliderItems;	//List of all Items that can be shown on the Stats Slider

		#region Tags and Anim Names
		/// <summary>
		/// Tags on Button components inside the slider that let SetSliderGORef tell the stats
		/// button from the close button.
		/// </summary>
		private readonly string SLIDER_BTN_TAG = "SliderBtn";
		private readonly string SLIDER_BG_TAG = "SliderBg";

		/// <summary>
		/// Base clip names; GetAnimName may append 1 to either, picking between two variants.
		/// </summary>
		private readonly string SLIDER_ANIM_ENTER = "StatsEnter";
		private readonly string SLIDER_ANIM_EXIT = "StatsExit";
		#endregion

		#region Game Objects in the Slider Prefab
		private GameObject m_sliderGO = null;	//Game Object which contains the renderer for the Stats Slider
		private TextMesh m_sliderTxt = null;	//TextMesh in the Stats Slider to be used to show text on the Slider
		private Button m_btnStats = null;		//Button placed after the Slider Text
		private Button m_btnClose = null;		//Button to Close the Slider
		#endregion

		#region Stats Msg
		/// <summary>
		/// Message templates for string.Format: {0} takes the value, {1} a month name or a time
		/// unit, and the color tags tint that value.
		/// </summary>
		private readonly string TAP_TO_VIEW_MSG = "Tap To View Stats";
		private readonly string SES_RTP_PER = "Session Return To Player <color=#d8c882>{0}%</color>";
		private readonly string TODAY_RTP_PER = "Todayâ€™s Return To Player <color=#d8c882>{0}%</color>";
		private readonly string SES_WIN_PER = "Session Win <color=#d8c882>{0}%</color>";
		private readonly string TODAY_WIN_PER = "Todayâ€™s Win <color=#d8c882>{0}%</color>";
		private readonly string LONGEST_WIN_STREAK = "Best Win Streak <color=#d8c882>{0}</color>";
		private readonly string LONGEST_LOSE_STREAK = 
										"Longest Losing Streak <color=#d8c882>{0}</color>";
		private readonly string TODAY_WINNINGS = "Winnings Today <color=#d8c882>{0} Coins</color>";
		private readonly string HIGHEST_DAY_WINNINGS = 
										"Best Day Winnings <color=#d8c882>{0} Coins</color>";
		private readonly string BIGGEST_WIN = "Biggest Win <color=#d8c882>{0} Coins</color>";
		private readonly string JACKPOTS_TODAY = "<color=#d8c882>{0}</color> Jackpots Today";
		private readonly string JACKPOTS_THIS_WEEK = "<color=#d8c882>{0}</color> Jackpots This Week";
		private readonly string JACKPOTS_THIS_MONTH = 
										"<color=#d8c882>{0}</color> Jackpots in {1}";
		private readonly string MEGAWINS_THIS_WEEK = "<color=#d8c882>{0}</color> MegaWins This Week";
		private readonly string BIGWINS_TODAY = "<color=#d8c882>{0}</color> BigWins Today";
		private readonly string FREESPINS_WON_TODAY = "<color=#d8c882>{0}</color> Free Spins Today";
		private readonly string FREESPINS_WON_THIS_WEEK = 
										"<color=#d8c882>{0}</color> Free Spins This Week";
		private readonly string FREESPINS_WON_THIS_MONTH = 
										"<color=#d8c882>{0}</color> Free Spins in {1}";
		/// <summary>
		/// {0} is a whole number of days or hours and {1} is the unit word chosen in GetStatsInfo.
		/// </summary>
		private readonly string TIME_SINCE_LAST_JACKPOT = 
										"Last Jackpot <color=#d8c882>{0} {1}</color> Ago!";
		private readonly string TIME_SINCE_LAST_FREESPIN_WON = 
										"Last Free Spin <color=#d8c882>{0} {1}</color> Ago!";
		private readonly string CANDY_EARNED_ALLTIME = 
										"<color=#d8c882>{0}</color> Free Candy Earned";
		private readonly string CANDY_EARNED_TODAY = "Free Candy Today <color=#d8c882>{0}</color>";
		private readonly string GPS_ACH_UNLOCKED = 
										"<color=#d8c882>{0}/{1}</color> Achievements Unlocked";
		#endregion

	#endregion

	#region MONO
		/**
		*	@brief: This function checks if there is already another interface of this class created. 
		*	If not, we initialize the interface object. This object is not destroyed on moving between scenes
		*/
		void Awake()
		{
			// A second manager, such as one in a newly loaded scene, destroys its own GameObject
			// and returns before touching the singleton or the slider references.
			if (_instance != null)
			{
				Destroy(this.gameObject);
				return;
			}

			_instance = this;
			// Keeps this manager and its queue across scene loads; OnLevelWasLoaded then rebinds
			// the slider references.
			DontDestroyOnLoad(this);

			//Intialise the GameObjects
			SetSliderGORef();
		}
	#endregion

	#region Singleton Instance Variable
		public static StatsSliderManager Instance
		{
			get 
			{
				return _instance;
			}
		}
	#endregion

	#region Public Methods
		//get the List used to store the different stat items that need to be shown
		public void IntialiseStatsList()
		{
			//Setup the list of all stat items that can be shown
			bool isFirstTime = false;
			// The first call builds the list and raises the flag; later calls clear and rebuild
			// it, so the TapMsg entry appears only once in the manager's lifetime.
			if(null == m_sliderItems)
			{
				m_sliderItems = new List<StatsSliderItems>();
				isFirstTime = true;
			}
			else
			{
				m_sliderItems.Clear();
			}

			// Adds 21 items, values 1 through 21. After the shuffle, the first fill holds 22
			// entries with TapMsg at index 0, and every refill holds 21.
			for(int i = ((int)StatsSliderItems.SessRTPPer); 
					i <= ((int)StatsSliderItems.FreeCandyToday); i++)
			{
				m_sliderItems.Add((StatsSliderItems)i);
			}

			//Shuffle next for each list pick
			D88Utils.Shuffle<StatsSliderItems>(m_sliderItems);

			//Add the Tap msg now to the front
			if(isFirstTime)
				m_sliderItems.Insert(0, StatsSliderItems.TapMsg);
		}

		/**
		*	@brief: Show random stats on the slider
		*/
		public void ShowSliderItem()
		{	

			//Cancel any old invoke
			CancelInvoke("ShowSliderItem");

			//Show a different stat every time
			if (this.UpdateAndShowSliderItem())
			{
				//Bring in the SLider
				if(!m_sliderGO.activeSelf)
				{
					// When m_btnStats is set, UpdateSize leaves the slider inactive, so a freshly
					// found message always reaches this branch and replays the enter animation.
					m_sliderGO.SetActive(true);
					// The enter clip is picked at random between its two variants. The hide goes
					// through Invoke so that an earlier manual CheckAndHideSlider call can cancel
					// it.
					m_sliderGO.GetComponent<Animation>().Play
														(GetAnimName(true));

					//Hide After 6 seconds
					Invoke("CheckAndHideSlider", 6.0f);
				}
			}
		}
			
		/**
		*	@brief: Hide the Stat Slider
		*/
		public bool CheckAndHideSlider()
		{
			// Drops any pending timed call, so an early manual hide is not followed by a second
			// exit animation six seconds later.
			CancelInvoke("CheckAndHideSlider");

			bool hiddenNow = false;
			// Only an active slider gets the exit clip. The GameObject is left active here, and
			// the return value reports whether an exit was started.
			if(m_sliderGO.activeSelf)
			{
				m_sliderGO.GetComponent<Animation>().Play(GetAnimName(false));
				hiddenNow = true;
			}

			return hiddenNow;
		}

		/**
		*	@brief: Return the Winning Stats Info in formatted money
		*/
		public string GetWinningsString(long winnings)
		{
			string formattedMoneyValue = D88Utils.GetCustomLongOrFormattedCurrency(
										winnings, D88Utils.SEVENZEROS);
			return formattedMoneyValue;
		}
	#endregion

	#region Private Methods
		#region Helper Functions
		/**
		*	@brief: Get the StatsInfo Msg using the passed in stat item
		*/
		private string GetStatsInfo(StatsSliderItems item)
		{
			// An empty result means the item has nothing to show, and UpdateAndShowSliderItem then
			// discards it and tries the next one. Every case except TapMsg also yields empty when
			// GameStatsManager.Instance is null.
			string msg = string.Empty;
			switch(item)
			{
				case StatsSliderItems.TapMsg:
				{
					msg = TAP_TO_VIEW_MSG;
					break;
				}

				case StatsSliderItems.SessRTPPer:
				{
					if(null != GameStatsManager.Instance)
					{
						// Return-to-player percentages are shown even with zero spins, unlike the
						// win percentages below.
						msg = (GameStatsManager.Instance.GetCurSesStats().GetRTPPercentAsString(SES_RTP_PER));
					}
					break;
				}

				case StatsSliderItems.TodayRTPPer:
				{
					if(null != GameStatsManager.Instance)
					{
						msg = (GameStatsManager.Instance.GetDayStats().GetRTPPercentAsString(TODAY_RTP_PER));
					}
					break;
				}

				case StatsSliderItems.SesWinPer:
				{
					if(null != GameStatsManager.Instance)
					{
						StatsRecord statsRecord = GameStatsManager.Instance.GetCurSesStats();
						// A session with no spins yet is skipped rather than showing a win
						// percentage.
						if(null != statsRecord && statsRecord._spinsCount > 0)
						{
							msg = (statsRecord.GetWinPercentAsString(SES_WIN_PER));
						}
					}

					break;
				}

				case StatsSliderItems.TodayWinPer:
				{
					if(null != GameStatsManager.Instance)
					{
						StatsRecord statsRecord = GameStatsManager.Instance.GetDayStats();
						if(null != statsRecord && statsRecord._spinsCount > 0)
						{
							msg = (statsRecord.GetWinPercentAsString(TODAY_WIN_PER));
						}
					}
					break;
				}

				case StatsSliderItems.LongestWinStreak:
				{
					if(null != GameStatsManager.Instance)
					{
						msg = string.Format(LONGEST_WIN_STREAK, GameStatsManager.Instance.LongestWinStreak);
					}
					break;
				}

				case StatsSliderItems.LongestLoseStreak:
				{
					if(null != GameStatsManager.Instance)
					{
						msg = string.Format(LONGEST_LOSE_STREAK, GameStatsManager.Instance.LongestLoseStreak);
					}
					break;
				}

				case StatsSliderItems.TodayWinnings:
				{
					if(null != GameStatsManager.Instance)
					{
						StatsRecord record = GameStatsManager.Instance.GetDayStats();
						if(null != record)
						{
							long winnings = record._winnings;
							msg = string.Format(TODAY_WINNINGS, GetWinningsString(winnings));
						}
					}
					break;
				}

				case StatsSliderItems.HighestDayWinnings:
				{
					if(null != GameStatsManager.Instance)
					{
						long highestDayWinnings = GameStatsManager.Instance.HighestDailyWinnings();
						// Zero highest-day winnings, like a zero biggest win below, count as
						// nothing to show.
						if(0 != highestDayWinnings)
						{
							msg = string.Format(HIGHEST_DAY_WINNINGS, 
												GetWinningsString(highestDayWinnings));
						}
					}

					break;
				}

				case StatsSliderItems.BiggestWin:
				{
					if(null != GameStatsManager.Instance)
					{
						long biggestWin = GameStatsManager.Instance.GetBiggestWin();

						if(0 != biggestWin)
						{
							msg = string.Format(BIGGEST_WIN, GetWinningsString(biggestWin));
						}
					}
					break;
				}

				case StatsSliderItems.JackpotsToday:
				{
					if(null != GameStatsManager.Instance)
					{
						StatsRecord record = GameStatsManager.Instance.GetDayStats();
						if(null != record)
						{
							msg = string.Format(JACKPOTS_TODAY, record._jackpots);
						}
					}
					break;
				}

				case StatsSliderItems.JackpotsThisWeek:
				{
					if(null != GameStatsManager.Instance)
					{
						StatsRecord record = GameStatsManager.Instance.GetCurWeekStats();
						if(null != record)
						{
							msg = string.Format(JACKPOTS_THIS_WEEK, record._jackpots);
						}
					}

					break;
				}

				case StatsSliderItems.JackpotsThisMonth:
				{
					if(null != GameStatsManager.Instance)
					{
						StatsRecord record = GameStatsManager.Instance.GetCurMonthStats();
						if(null != record)
						{
							string monthName = DateTime.Now.ToString("MMMM");
							msg = string.Format(JACKPOTS_THIS_MONTH, record._jackpots, monthName);
						}
					}
					break;
				}

				case StatsSliderItems.MegaWinsThisWeek:
				{
					if(null != GameStatsManager.Instance)
					{
						StatsRecord record = GameStatsManager.Instance.GetCurWeekStats();
						if(null != record)
						{
							msg = string.Format(MEGAWINS_THIS_WEEK, record._megaWins);
						}
					}
					break;
				}

				case StatsSliderItems.BigWinsToday:
				{
					if(null != GameStatsManager.Instance)
					{
						StatsRecord record = GameStatsManager.Instance.GetDayStats();
						if(null != record)
						{
							msg = string.Format(BIGWINS_TODAY, record._bigWins);
						}
					}
					break;
				}

				case StatsSliderItems.FreeSpinsWonToday:
				{
					if(null != GameStatsManager.Instance)
					{
						StatsRecord record = GameStatsManager.Instance.GetDayStats();
						if(null != record)
						{
							msg = string.Format(FREESPINS_WON_TODAY, record._freeSpins);
						}
					}
					break;
				}

				case StatsSliderItems.FreeSpinsWonThisWeek:
				{
					if(null != GameStatsManager.Instance)
					{
						StatsRecord record = GameStatsManager.Instance.GetCurWeekStats();
						if(null != record)
						{
							msg = string.Format(FREESPINS_WON_THIS_WEEK, record._freeSpins);
						}
					}

					break;
				}

				case StatsSliderItems.FreeSpinsWonThisMonth:
				{
					if(null != GameStatsManager.Instance)
					{
						StatsRecord record = GameStatsManager.Instance.GetCurMonthStats();
						if(null != record)
						{
							string monthName = DateTime.Now.ToString("MMMM");
							msg = string.Format(FREESPINS_WON_THIS_MONTH, record._freeSpins, 
														monthName);
						}
					}
					break;
				}

				case StatsSliderItems.TimeSinceLastJackpot:
				{
					// Skipped until at least one jackpot exists, so GetTimeSinceLastJackpot is
					// read only when there is a last jackpot.
					if(null != GameStatsManager.Instance &&
					   0 < GameStatsManager.Instance.TotalJackpots)
					{
						TimeSpan duration = GameStatsManager.Instance.GetTimeSinceLastJackpot();

						// Days take priority over hours: 2 days 5 hours gives 2 Days, 0 days 3
						// hours gives 3 Hrs, and anything under one hour leaves the message empty,
						// so the item is skipped.
						if(0 < duration.Days)
						{
							msg = string.Format(TIME_SINCE_LAST_JACKPOT, 
														duration.Days, "Days");
						}
						else if(0 < duration.Hours)
						{
							msg = string.Format(TIME_SINCE_LAST_JACKPOT, 
														duration.Hours, "Hrs");
						}
					}

					break;
				}

				case StatsSliderItems.TimeSinceLastFreeSpin:
				{
					if(null != GameStatsManager.Instance &&
					   0 < GameStatsManager.Instance.TotalFreeSpinsWon)
					{
						TimeSpan duration = GameStatsManager.Instance.
														GetTimeSinceLastFreeSpinTime();

						// Same day-then-hour rule as the jackpot case, gated on at least one free
						// spin won.
						if(0 < duration.Days)
						{
							msg = string.Format(TIME_SINCE_LAST_FREESPIN_WON, 
														duration.Days, "Days");
						}
						else if(0 < duration.Hours)
						{
							msg = string.Format(TIME_SINCE_LAST_FREESPIN_WON, 
														duration.Hours, "Hrs");
						}
					}

					break;
				}

				case StatsSliderItems.FreeCandyAllTime:
				{
					if(null != GameStatsManager.Instance)
					{
						StatsRecord record = GameStatsManager.Instance.GetOverallStats();
						if(null != record)
						{
							// The all-time candy count goes through the currency formatter, while
							// today's count below is inserted as a raw number.
							msg = string.Format(CANDY_EARNED_ALLTIME, 
												D88Utils.GetFormattedCurrency(record._candyEarned));
						}
					}
					break;
				}

				case StatsSliderItems.FreeCandyToday:
				{
					if(null != GameStatsManager.Instance)
					{
						StatsRecord record = GameStatsManager.Instance.GetDayStats();
						if(null != record)
						{
							msg = string.Format(CANDY_EARNED_TODAY, record._candyEarned);
						}
					}
					break;
				}
			};

			return msg;
		}

		/**
		*	@brief: Update the slide with text using 1 of the Stat Items
		*/
		private bool UpdateAndShowSliderItem()
		{
			// Assumes m_sliderItems exists, which is true only after SetSliderGORef has found a
			// slider and filled the list.
			bool gotMsg = true;
			string msg = string.Empty;
			// Pops items until one produces text. For example, if the head is BiggestWin with no
			// win yet and the next is SessRTPPer, the first is removed and discarded and the
			// second is shown.
			while(string.IsNullOrEmpty(msg))
			{
				if(0 < m_sliderItems.Count)
				{
					msg = GetStatsInfo(m_sliderItems[0]);
					// Removed whether or not it produced text, so each item is shown or dropped at
					// most once per fill.
					m_sliderItems.RemoveAt(0);
				}
				else
				{
					//Reload list
					if(m_sliderItems.Count == 0)
						IntialiseStatsList();

					// When the queue runs dry it is refilled, but nothing is shown on this call;
					// the next ShowSliderItem starts on the fresh shuffle.
					gotMsg = false;
					break;
				}
			}

			if(gotMsg)
			{
				// The text is set before UpdateSize so that the renderer bounds it measures match
				// the new message.
				m_sliderTxt.text = msg;

				//Move the Stats button depending on the Msg text size
				UpdateSize();
			}

			return gotMsg;
		}

		/*
		*	@brief: Update the Button position to the end of the Slider text so we can tap on the Slider to show stats
		*/
		private void UpdateSize()
		{
			if(null != m_btnStats)
			{
				// The slider is switched on to measure the text renderer and switched off
				// afterwards, whatever its state before the call.
				m_sliderGO.SetActive(true);

				ObsatixLogger.Log("Ren :: " + 
					m_sliderTxt.GetComponent<Renderer>().bounds.extents + 
					"mesh :: " + 
					m_sliderTxt.GetComponent<Renderer>().bounds.size);
				Vector3 buttonPos = m_btnStats.transform.localPosition;

				// The button goes half the text's world-space width plus 0.6 to the right of the
				// slider's local origin; with extents.x of 2.4 it lands at x 3.0, and y and z are
				// kept.
				buttonPos.x = m_sliderTxt.GetComponent<Renderer>().bounds.extents.x + 0.6f;
				m_btnStats.transform.localPosition = buttonPos;

				m_sliderGO.SetActive(false);
			}
		}

		/**
		*	@brief: Called to setup the game objects reference
		*/
		private void SetSliderGORef()
		{
			// Looks for the tagged container in the loaded scene; if there is none, the earlier
			// references are left as they were.
			GameObject sliderContainer = GameObject.FindGameObjectWithTag("StatsSlider");

			// The slider is taken as the container's first child, so the container needs at least
			// one child.
			if(null != sliderContainer)
			{
				//Use the First Child
				m_sliderGO = sliderContainer.transform.GetChild(0).gameObject;
			}

			//Setup References
			if(null != (m_sliderGO))
			{
				// The slider is briefly activated because GetComponentsInChildren and
				// GetComponentInChildren without includeInactive skip inactive objects; its
				// earlier active state is restored afterwards.
				bool wasActveNow = m_sliderGO.activeSelf;
				m_sliderGO.SetActive(true);
				ObsatixLogger.Log("Slider Name :: " + m_sliderGO.name);

				Button[] btns = m_sliderGO.GetComponentsInChildren<Button>();
				for(int i = 0; i < btns.Length; i++)
				{
					// If several buttons share a tag, the last one found wins; buttons with
					// neither tag are ignored.
					if(btns[i].tag == SLIDER_BTN_TAG)
					{
						m_btnStats = btns[i];
						ObsatixLogger.Log("Slider m_btnStats :: " + m_btnStats.name);
					}
					else if (btns[i].tag == SLIDER_BG_TAG)
					{
						m_btnClose = btns[i];
						ObsatixLogger.Log("Slider m_btnClose :: " + m_btnClose.name);
					}
				}

				m_sliderTxt = m_sliderGO.GetComponentInChildren<TextMesh>();
				ObsatixLogger.Log("Slider m_sliderTxt :: " + m_sliderTxt.name);
				m_sliderGO.SetActive(wasActveNow);

				// Runs on every successful bind, including after each scene load, and after the
				// first time it clears and reshuffles the queue without the TapMsg entry.
				IntialiseStatsList();
			}
			else
			{
				ObsatixLogger.Log("No Slider Name :: ");
			}
		}

		/**
		*	@brief: OnLevelWasLoaded of Unity Callback to find the Stats Slider
		*/
		void OnLevelWasLoaded(int level)
		{
			//Get the reference to the Items : TAG
			SetSliderGORef();
		}

		/**
		*	@brief: Get the next In or Out Anim to be used
		*/
		private string GetAnimName(bool enter)
		{
			string animName = SLIDER_ANIM_ENTER;
			if(!enter)
				animName = SLIDER_ANIM_EXIT;

			// Random.Range(0, 1000) returns 0 to 999, and odd values append 1. StatsEnter becomes
			// StatsEnter1 about half the time, so the Animation component is asked for either
			// name.
			if(UnityEngine.Random.Range(0, 1000) % 2 == 1)
			{
				animName += 1;
			}

			return animName;
		}
		#endregion
	#endregion
}
