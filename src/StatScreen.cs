/*
 * Fills a statistics panel from GameStatsManager. LoadAndDisplayStats writes winnings and the win
 * and return-to-player percentages for the current session, all time and today, then jackpot and
 * spin counts for those same three periods, then nine misc label/value pairs. The first five misc
 * pairs are fixed. Pairs six to nine show either session and biggest-win facts or current-month
 * facts, chosen at random on each call. Every TextMesh field is dereferenced without a null check,
 * so all of them must be assigned before it runs.
 */
using UnityEngine;
using System;

public class StatScreen : MonoBehaviour {
	#region Misc States Title
	/// <summary>
	/// Titles with {0} are filled via string.Format with the current month's full name from
	/// DateTime.Now.ToString("MMMM"); the rest are used as they stand.
	/// </summary>
	public const string MISC_STAT_TITLE_CURMONTH_WINS = "{0} Winnings";
	public const string MISC_STAT_TITLE_CURMONTH_JKPOT = "Jackpots in {0}";
	public const string MISC_STAT_TITLE_CURMONTH_COINSEARNED = "Coins Earned in {0}";
	public const string MISC_STAT_TITLE_CURMONTH_FREESPINS = "{0} Free Spins";
	public const string MISC_STAT_TITLE_BESTMONTH_WINS = "Best Monthly Winnings";
	public const string MISC_STAT_TITLE_BESTDAILY_WINS = "Best Daily Winnings";
	public const string MISC_STAT_TITLE_TIMELASTJACKPOT = "Time of Last Jackpot";
	public const string MISC_STAT_TITLE_TODAY_JACKPOTS = "Jackpots Today";
	public const string MISC_STAT_TITLE_TODAY_FREESPINS = "Free Spins Today";
	public const string MISC_STAT_TITLE_BESTWINSTREAK = "Best Winning Streak";
	public const string MISC_STAT_TITLE_BESTLOSESTREAK = "Longest Losing Streak";
	public const string MISC_STAT_TITLE_LONGESTSESSIONLEN = "Longest Session";
	public const string MISC_STAT_TITLE_CURRENTSESSLEN = "Current Session Duration";
	public const string MISC_STAT_TITLE_BIGGESTWIN = "Biggest Win";
	public const string MISC_STAT_TITLE_BIGGESTWINTIME = "Biggest Win Time";
	#endregion

	#region Current Session Stat
	/// <summary>
	/// Text targets for winnings and the two percentages; the Total and Current Day regions below
	/// follow the same three-field pattern for other periods.
	/// </summary>
	public TextMesh sessionValue = null;
	public TextMesh sessionWinPercentage = null;
	public TextMesh sessionRTPPercentage = null;
	#endregion

	#region Total Stat
	public TextMesh totalValue = null;
	public TextMesh totalWinPercentage = null;
	public TextMesh totalRTPPercentage = null;
	#endregion

	#region Current Day Stat
	public TextMesh todayValue = null;
	public TextMesh todayWinPercentage = null;
	public TextMesh todayRTPPercentage = null;
	#endregion

	#region Jack Pot Total Session Today
	public TextMesh jackpotTotalValue = null;
	public TextMesh jackpotSessionValue = null;
	public TextMesh jackpotTodayValue = null;
	#endregion

	#region Spins Total Session Today
	public TextMesh spinsTotalValue = null;
	public TextMesh spinsSessionValue = null;
	public TextMesh spinsTodayValue = null;
	#endregion

	#region Misc Stats Labels
	/// <summary>
	/// Nine label slots, paired by number with the nine value slots below; LoadAndDisplayStats
	/// always writes a label and its value together.
	/// </summary>
	public TextMesh miscStatOneLabel = null;
	public TextMesh miscStatTwoLabel = null;
	public TextMesh miscStatThreeLabel = null;
	public TextMesh miscStatFourLabel = null;
	public TextMesh miscStatFiveLabel = null;
	public TextMesh miscStatSixLabel = null;
	public TextMesh miscStatSevenLabel = null;
	public TextMesh miscStatEightLabel = null;
	public TextMesh miscStatNineLabel = null;
	#endregion

	#region Misc Stats Values
	public TextMesh miscStatOneValue = null;
	public TextMesh miscStatTwoValue = null;
	public TextMesh miscStatThreeValue = null;
	public TextMesh miscStatFourValue = null;
	public TextMesh miscStatFiveValue = null;
	public TextMesh miscStatSixValue = null;
	public TextMesh miscStatSevenValue = null;
	public TextMesh miscStatEightValue = null;
	public TextMesh miscStatNineValue = null;
	#endregion

	void Start () 
	{
	}

	/// <summary>
	/// Each line asks GameStatsManager.Instance again for the record it needs, so a missing
	/// instance throws at the first access and no later field is updated.
	/// </summary>
	private void LoadAndDisplayStats()
	{
		#region Current Session Stat
		// Winnings are formatted through D88Utils with the SEVENZEROS setting, as are all coin
		// amounts on this screen; the percent strings pass "{0}%" as the format for the record to
		// fill.
		sessionValue.text = D88Utils.GetCustomLongOrFormattedCurrency(
										GameStatsManager.Instance.GetCurSesStats()._winnings, 
										D88Utils.SEVENZEROS);
		sessionWinPercentage.text = GameStatsManager.Instance.GetCurSesStats().GetWinPercentAsString("{0}%");
		sessionRTPPercentage.text = GameStatsManager.Instance.GetCurSesStats().GetRTPPercentAsString("{0}%");
		#endregion

		#region Total 
		totalValue.text = D88Utils.GetCustomLongOrFormattedCurrency(
										GameStatsManager.Instance.GetOverallStats()._winnings, 
										D88Utils.SEVENZEROS);
		totalWinPercentage.text = GameStatsManager.Instance.GetOverallStats().GetWinPercentAsString("{0}%");
		totalRTPPercentage.text = GameStatsManager.Instance.GetOverallStats().GetRTPPercentAsString("{0}%");
		#endregion

		#region Today Stat
		todayValue.text = D88Utils.GetCustomLongOrFormattedCurrency(
										GameStatsManager.Instance.GetDayStats()._winnings, 
										D88Utils.SEVENZEROS);
		todayWinPercentage.text = GameStatsManager.Instance.GetDayStats().GetWinPercentAsString("{0}%");
		todayRTPPercentage.text = GameStatsManager.Instance.GetDayStats().GetRTPPercentAsString("{0}%");
		#endregion

		#region Jackpots
		// Jackpot and spin counts go through the currency formatter after a cast to long, unlike
		// the misc counts below, which use plain ToString.
		jackpotTotalValue.text = D88Utils.GetFormattedCurrency(
									(long)GameStatsManager.Instance.GetOverallStats()._jackpots);
		jackpotSessionValue.text = D88Utils.GetFormattedCurrency(
									(long)GameStatsManager.Instance.GetCurSesStats()._jackpots);
		jackpotTodayValue.text = D88Utils.GetFormattedCurrency(
									(long)GameStatsManager.Instance.GetDayStats()._jackpots);
		#endregion

		#region Spins
		spinsTotalValue.text = D88Utils.GetFormattedCurrency(
									(long)GameStatsManager.Instance.GetOverallStats()._spinsCount);
		spinsSessionValue.text = D88Utils.GetFormattedCurrency(
									(long)GameStatsManager.Instance.GetCurSesStats()._spinsCount);
		spinsTodayValue.text = D88Utils.GetFormattedCurrency(
									(long)GameStatsManager.Instance.GetDayStats()._spinsCount);
		#endregion

		#region misc Stat
		miscStatOneLabel.text = MISC_STAT_TITLE_TODAY_JACKPOTS;
		miscStatOneValue.text = GameStatsManager.Instance.GetDayStats()._jackpots.ToString();

		miscStatTwoLabel.text = MISC_STAT_TITLE_TIMELASTJACKPOT;
		// DateTime.MinValue serves as the marker for no jackpot yet and is shown as N.A; any other
		// time is shown as day, short month, two-digit year and 24-hour time.
		DateTime timeOfLastJackpot = GameStatsManager.Instance.GetTimeOfLastJackpot();

		if(DateTime.MinValue == timeOfLastJackpot)
			miscStatTwoValue.text = "N.A";
		else
			miscStatTwoValue.text = timeOfLastJackpot.ToString("dd MMM yy HH:mm");

		miscStatThreeLabel.text = MISC_STAT_TITLE_BESTDAILY_WINS;
		miscStatThreeValue.text = D88Utils.GetCustomLongOrFormattedCurrency(
										GameStatsManager.Instance.HighestDailyWinnings(), 
										D88Utils.SEVENZEROS);

		miscStatFourLabel.text = MISC_STAT_TITLE_BESTWINSTREAK;
		miscStatFourValue.text = GameStatsManager.Instance.LongestWinStreak.ToString();

		miscStatFiveLabel.text = MISC_STAT_TITLE_BESTLOSESTREAK;
		miscStatFiveValue.text = GameStatsManager.Instance.LongestLoseStreak.ToString();

		// The integer overload of Random.Range excludes its upper bound, so this yields 1 or 2
		// with equal odds; 1 picks the session set and 2 falls through to default, the
		// current-month set.
		int randomNum = UnityEngine.Random.Range(1, 3);
		switch(randomNum)
		{
			case 1:
			{
				miscStatSixLabel.text = MISC_STAT_TITLE_LONGESTSESSIONLEN;
				miscStatSixValue.text = D88Utils.GetTimeDurationAsString(
												GameStatsManager.Instance.GetLongestSessionDuration());

				miscStatSevenLabel.text = MISC_STAT_TITLE_CURRENTSESSLEN;
				miscStatSevenValue.text = D88Utils.GetTimeDurationAsString(
												GameStatsManager.Instance.GetSessionTime());

				miscStatEightLabel.text = MISC_STAT_TITLE_BIGGESTWIN;
				miscStatEightValue.text = D88Utils.GetCustomLongOrFormattedCurrency(
												GameStatsManager.Instance.GetBiggestWin(), 
												D88Utils.SEVENZEROS);

				miscStatNineLabel.text = MISC_STAT_TITLE_BIGGESTWINTIME;

				DateTime timeOfBiggestWin = GameStatsManager.Instance.GetTimeOfBiggestWin();
				// Preset to N.A and overwritten only when a biggest-win time other than
				// DateTime.MinValue exists.
				miscStatNineValue.text = "N.A";
			
				if(DateTime.MinValue != timeOfBiggestWin)
					miscStatNineValue.text = timeOfBiggestWin.ToString("dd MMM yy HH:mm");
				
				break;
			}

			default:
			{
				// Each title here takes the current month's full name, while the values come from
				// the current-month record.
				miscStatSixLabel.text = string.Format(MISC_STAT_TITLE_CURMONTH_WINS, 
											DateTime.Now.ToString("MMMM"));
				miscStatSixValue.text = D88Utils.GetCustomLongOrFormattedCurrency(
												GameStatsManager.Instance.GetCurMonthStats()._winnings, 
												D88Utils.SEVENZEROS);

				miscStatSevenLabel.text = string.Format(MISC_STAT_TITLE_CURMONTH_JKPOT, 
											DateTime.Now.ToString("MMMM"));
				miscStatSevenValue.text = (GameStatsManager.Instance.GetCurMonthStats()._jackpots.ToString());

				miscStatEightLabel.text = string.Format(MISC_STAT_TITLE_CURMONTH_FREESPINS, 
										DateTime.Now.ToString("MMMM"));
				miscStatEightValue.text = (GameStatsManager.Instance.GetCurMonthStats()._freeSpins.ToString());

				miscStatNineLabel.text = string.Format(MISC_STAT_TITLE_CURMONTH_COINSEARNED, 
										DateTime.Now.ToString("MMMM"));
				// The coins-earned slot reads _freeCoinsEarned from the month record and formats
				// it like the other coin amounts.
				miscStatNineValue.text = D88Utils.GetCustomLongOrFormattedCurrency(
												GameStatsManager.Instance.GetCurMonthStats()._freeCoinsEarned, 
												D88Utils.SEVENZEROS);
				break;
			}
		}
		#endregion
	}
}
