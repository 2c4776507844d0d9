/*
 * Decides where the reels stop, lays out reel sprites around those stops, scores the bet paylines
 * and reacts as each reel finishes spinning. UpdateRandomList may call CheckAndGenerateFakeWin,
 * which on a scheduled session spin can raise one outcome flag in GameStatsManager.
 * UpdateRandomList then consumes whichever flag is set and overwrites the first three stop
 * positions with a per-theme preset. UpdateReel turns a stop position into three visible symbols,
 * fills the other slots with shuffled leftovers and records symbol indices in
 * m_visibleIndicesArray, the grid that CheckWinConditionForPayline reads for each payline.
 * SpinningFinished counts stopped reels, scores all lines once the first reel stops, and ends the
 * spin when m_reelsStopped reaches m_maxReels.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public partial class SlotGame: MonoBehaviour
{
    // Fake Win Provision
    void UpdateRandomList(ref int[] randomList)
    {
		// The scheduled check runs only when no outcome flag is already pending, so
		// CheckAndGenerateFakeWin can raise at most one new flag per call, and that flag is
		// consumed further down in this same call. Flags are then tested in a fixed priority:
		// jackpot, mega win, big win, free spins, bonus game. Only the first true one is handled
		// and cleared, and any other stays set for a later call.
		if (!GameStatsManager.Instance.m_getJackPot && !GameStatsManager.Instance.m_getMegaWin && !GameStatsManager.Instance.m_getBigWin && !GameStatsManager.Instance.m_bonusGame && !GameStatsManager.Instance.m_freeSpins)
        {
            // Any flag raised here is picked up by the branches below before this method returns,
            // so the forced stops apply to the current spin.
            CheckAndGenerateFakeWin();
        }
        
        // Each branch clears its flag before writing, which makes the forced outcome one-shot. The
        // switch then writes preset stop positions into only the first three entries of
        // randomList, one per reel. A theme with no case leaves the list as it was.
        if(GameStatsManager.Instance.m_getJackPot)
        {
            GameStatsManager.Instance.m_getJackPot = false;
			switch ((Theme)GameSaveManager.Instance.Theme)
            {
				case Theme.Fun_Fair:
					{
						// Several themes share an identical stop triple, such as Rio_Craze,
						// St_Patricks and July_4th in this block; each case is separate, so
						// editing one does not change the others.
						randomList[0] = 2;
						randomList[1] = 4;
						randomList[2] = 6;
					}
					break;
				case Theme.Mardi_Gras:
					{
						randomList[0] = 6;
						randomList[1] = 1;
						randomList[2] = 1;
					}
					break;
				case Theme.Rio_Craze:
					{
						randomList[0] = 20;
						randomList[1] = 1;
						randomList[2] = 26;
					}
					break;
				case Theme.St_Patricks:
					{
						randomList[0] = 20;
						randomList[1] = 1;
						randomList[2] = 26;
					}
					break;
				case Theme.July_4th:
					{
						randomList[0] = 20;
						randomList[1] = 1;
						randomList[2] = 26;
					}
					break;
				case Theme.Town_Circus:
					{
						randomList[0] = 2;
						randomList[1] = 4;
						randomList[2] = 15;
					}
					break;
				case Theme.Oktoberfest:
					{
						randomList[0] = 2;
						randomList[1] = 4;
						randomList[2] = 15;
					}
					break;
                case Theme.Trick_Or_Treat:
					{
						randomList[0] = 2;
						randomList[1] = 4;
						randomList[2] = 15;
					}
					break;
                case Theme.Winter_Carnival:
					{
						randomList[0] = 2;
						randomList[1] = 4;
						randomList[2] = 15;
					}
					break;
                case Theme.Oriental_Temple:
					{
						randomList[0] = 2;
						randomList[1] = 4;
						randomList[2] = 15;
					}
					break;
                case Theme.Bunnies_And_Eggs:
					{
						randomList[0] = 20;
						randomList[1] = 1;
						randomList[2] = 14;
					}
					break;
				case Theme.Turkey_Roast:
					{
						randomList[0] = 13;
						randomList[1] = 14;
						randomList[2] = 14;
					}break;
            }  
        }
        else if(GameStatsManager.Instance.m_getMegaWin)
        {
            // Mega-win presets use the same clear-then-overwrite pattern, with a different stop
            // triple per theme.
            GameStatsManager.Instance.m_getMegaWin = false;
			switch ((Theme)GameSaveManager.Instance.Theme)
            {
				case Theme.Fun_Fair:
					{
						randomList[0] = 15;
						randomList[1] = 10;
						randomList[2] = 32;
					}
					break;
				case Theme.Mardi_Gras:
					{
						randomList[0] = 23;
						randomList[1] = 26;
						randomList[2] = 21;
					}
					break;
				case Theme.Rio_Craze:
					{
						randomList[0] = 3;
						randomList[1] = 7;
						randomList[2] = 8;
					}
					break;
				case Theme.St_Patricks:
					{
						randomList[0] = 25;
						randomList[1] = 26;
						randomList[2] = 32;
					}
					break;
				case Theme.July_4th:
					{
						randomList[0] = 25;
						randomList[1] = 10;
						randomList[2] = 11;
					}
					break;
				case Theme.Town_Circus:
					{
						randomList[0] = 15;
						randomList[1] = 10;
						randomList[2] = 32;
					}
					break;
				case Theme.Oktoberfest:
					{
						randomList[0] = 15;
						randomList[1] = 10;
						randomList[2] = 32;
					}
					break;
                case Theme.Trick_Or_Treat:
					{
						randomList[0] = 15;
						randomList[1] = 10;
						randomList[2] = 32;
					}
					break;
                case Theme.Winter_Carnival:
					{
						randomList[0] = 15;
						randomList[1] = 10;
						randomList[2] = 32;
					}
					break;
                case Theme.Oriental_Temple:
					{
						randomList[0] = 11;
						randomList[1] = 2;
						randomList[2] = 1;
					}
					break;
                case Theme.Bunnies_And_Eggs:
					{
						randomList[0] = 25;
						randomList[1] = 10;
						randomList[2] = 11;
					}
					break;
				case Theme.Turkey_Roast:
					{
						randomList[0] = 15;
						randomList[1] = 10;
						randomList[2] = 32;
					}break;
            }        
        }
        else if(GameStatsManager.Instance.m_getBigWin)
        {
            // Big-win presets follow the same pattern; several themes again share one triple.
            GameStatsManager.Instance.m_getBigWin = false;
			switch((Theme)GameSaveManager.Instance.Theme)
            {
				case Theme.Fun_Fair:
					{
						randomList[0] = 3;
						randomList[1] = 2;
						randomList[2] = 1;
					}
					break;
				case Theme.Mardi_Gras:
					{
						randomList[0] = 16;
						randomList[1] = 36;
						randomList[2] = 35;
					}
					break;
				case Theme.Rio_Craze:
					{
						randomList[0] = 4;
						randomList[1] = 4;
						randomList[2] = 16;
					}
					break;
				case Theme.St_Patricks:
					{
						randomList[0] = 4;
						randomList[1] = 11;
						randomList[2] = 9;
					}
					break;
				case Theme.July_4th:
					{
						randomList[0] = 16;
						randomList[1] = 19;
						randomList[2] = 16;
					}
					break;
				case Theme.Town_Circus:
					{
						randomList[0] = 4;
						randomList[1] = 11;
						randomList[2] = 9;
					}
					break;
				case Theme.Oktoberfest:
					{
						randomList[0] = 4;
						randomList[1] = 11;
						randomList[2] = 9;
					}
					break;
                case Theme.Trick_Or_Treat:
					{
						randomList[0] = 4;
						randomList[1] = 11;
						randomList[2] = 9;
					}
					break;
                case Theme.Winter_Carnival:
					{
						randomList[0] = 4;
						randomList[1] = 11;
						randomList[2] = 9;
					}
					break;
                case Theme.Oriental_Temple:
					{
						randomList[0] = 6;
						randomList[1] = 8;
						randomList[2] = 7;
					}
					break;
                case Theme.Bunnies_And_Eggs:
					{
						randomList[0] = 16;
						randomList[1] = 19;
						randomList[2] = 16;
					}
					break;
				case Theme.Turkey_Roast:
					{
						randomList[0] = 4;
						randomList[1] = 11;
						randomList[2] = 9;
					}break;
            }  
		}
        else if (GameStatsManager.Instance.m_freeSpins)
        {
            GameStatsManager.Instance.m_freeSpins = false;

            // m_freeSpinsType chooses between the Normal table and the Scattered table below.
            var matchType = GameStatsManager.Instance.m_freeSpinsType;
            // Both uses the same values as Normal. Any other match type consumes the flag but
            // leaves the reels unchanged.
            if (matchType == MatchType.Normal || matchType == MatchType.Both)
            {
                // Each case again writes only the first three stop positions.
                switch (GameSaveManager.Instance.Theme)
                {
                    case Theme.Fun_Fair:
                        {
                            randomList[0] = 12;
                            randomList[1] = 32;
                            randomList[2] = 4;
                        }
                        break;
                    case Theme.Mardi_Gras:
                        {
                            randomList[0] = 26;
                            randomList[1] = 12;
                            randomList[2] = 17;
                        }
                        break;
                    case Theme.Rio_Craze:
                        {
                            randomList[0] = 1;
                            randomList[1] = 12;
                            randomList[2] = 17;
                        }
                        break;
                    case Theme.St_Patricks:
                        {
                            randomList[0] = 12;
                            randomList[1] = 12;
                            randomList[2] = 25;
                        }
                        break;
                    case Theme.July_4th:
                        {
                            randomList[0] = 12;
                            randomList[1] = 12;
                            randomList[2] = 25;
                        }
                        break;
                    case Theme.Town_Circus:
                        {
                            randomList[0] = 12;
                            randomList[1] = 32;
                            randomList[2] = 27;
                        }
                        break;
                    case Theme.Oktoberfest:
                        {
                            randomList[0] = 12;
                            randomList[1] = 32;
                            randomList[2] = 36;
                        }
                        break;
                    case Theme.Trick_Or_Treat:
                        {
                            randomList[0] = 12;
                            randomList[1] = 32;
                            randomList[2] = 4;
                        }
                        break;
                    case Theme.Winter_Carnival:
                        {
                            randomList[0] = 12;
                            randomList[1] = 32;
                            randomList[2] = 4;
                        }
                        break;
                    case Theme.Oriental_Temple:
                        {
                            randomList[0] = 12;
                            randomList[1] = 26;
                            randomList[2] = 4;
                        }
                        break;
                    case Theme.Bunnies_And_Eggs:
                        {
                            randomList[0] = 12;
                            randomList[1] = 21;
                            randomList[2] = 25;
                        }
                        break;
					case Theme.Turkey_Roast:
						{
							randomList[0] = 7;
							randomList[1] = 6;
							randomList[2] = 6;
						}break;
                }
            }
            else if (matchType == MatchType.Scattered)
            {
                // Scattered free spins use their own per-theme table, separate from the Normal one
                // above.
                switch (GameSaveManager.Instance.Theme)
                {
                    case Theme.Fun_Fair:
                        {
                            randomList[0] = 33;
                            randomList[1] = 32;
                            randomList[2] = 35;
                        }
                        break;
                    case Theme.Mardi_Gras:
                        {
                            randomList[0] = 26;
                            randomList[1] = 12;
                            randomList[2] = 16;
                        }
                        break;
                    case Theme.Rio_Craze:
                        {
                            randomList[0] = 1;
                            randomList[1] = 12;
                            randomList[2] = 16;
                        }
                        break;
                    case Theme.St_Patricks:
                        {
                            randomList[0] = 1;
                            randomList[1] = 12;
                            randomList[2] = 24;
                        }
                        break;
                    case Theme.July_4th:
                        {
                            randomList[0] = 12;
                            randomList[1] = 12;
                            randomList[2] = 26;
                        }
                        break;
                    case Theme.Town_Circus:
                        {
                            randomList[0] = 44;
                            randomList[1] = 43;
                            randomList[2] = 37;
                        }
                        break;
                    case Theme.Oktoberfest:
                        {
                            randomList[0] = 12;
                            randomList[1] = 32;
                            randomList[2] = 37;
                        }
                        break;
                    case Theme.Trick_Or_Treat:
                        {
                            randomList[0] = 44;
                            randomList[1] = 43;
                            randomList[2] = 37;
                        }
                        break;
                    case Theme.Winter_Carnival:
                        {
                            randomList[0] = 44;
                            randomList[1] = 43;
                            randomList[2] = 37;
                        }
                        break;
                    case Theme.Oriental_Temple:
                        {
                            randomList[0] = 44;
                            randomList[1] = 43;
                            randomList[2] = 37;
                        }
                        break;
                    case Theme.Bunnies_And_Eggs:
                        {
                            randomList[0] = 12;
                            randomList[1] = 21;
                            randomList[2] = 26;
                        }
                        break;
					case Theme.Turkey_Roast:
						{
							randomList[0] = 6;
							randomList[1] = 28;
							randomList[2] = 28;
						}break;
                }
            }
        }
        else if (GameStatsManager.Instance.m_bonusGame)
        {
            GameStatsManager.Instance.m_bonusGame = false;

            // m_bonusMatchType, not the free-spins type, selects the bonus table here.
            var matchType = GameStatsManager.Instance.m_bonusMatchType;
            // As with free spins, Both shares the Normal values, and an unmatched type leaves the
            // reels unchanged.
            if (matchType == MatchType.Normal || matchType == MatchType.Both)
            {
                switch (GameSaveManager.Instance.Theme)
                {
                    case Theme.Fun_Fair:
                        {
                            randomList[0] = 21;
                            randomList[1] = 12;
                            randomList[2] = 25;
                        }
                        break;
                    case Theme.Mardi_Gras:
                        {
                            randomList[0] = 12;
                            randomList[1] = 5;
                            randomList[2] = 24;
                        }
                        break;
                    case Theme.Rio_Craze:
                        {
                            randomList[0] = 12;
                            randomList[1] = 2;
                            randomList[2] = 3;
                        }
                        break;
                    case Theme.St_Patricks:
                        {
                            randomList[0] = 5;
                            randomList[1] = 18;
                            randomList[2] = 7;
                        }
                        break;
                    case Theme.July_4th:
                        {
                            randomList[0] = 5;
                            randomList[1] = 9;
                            randomList[2] = 10;
                        }
                        break;
                    case Theme.Town_Circus:
                        {
                            randomList[0] = 21;
                            randomList[1] = 12;
                            randomList[2] = 25;
                        }
                        break;
                    case Theme.Oktoberfest:
                        {
                            randomList[0] = 21;
                            randomList[1] = 12;
                            randomList[2] = 25;
                        }
                        break;
                    case Theme.Trick_Or_Treat:
                        {
                            randomList[0] = 21;
                            randomList[1] = 12;
                            randomList[2] = 25;
                        }
                        break;
                    case Theme.Winter_Carnival:
                        {
                            randomList[0] = 21;
                            randomList[1] = 12;
                            randomList[2] = 25;
                        }
                        break;
                    case Theme.Oriental_Temple:
                        {
                            randomList[0] = 21;
                            randomList[1] = 12;
                            randomList[2] = 25;
                        }
                        break;
                    case Theme.Bunnies_And_Eggs:
                        {
                            randomList[0] = 5;
                            randomList[1] = 9;
                            randomList[2] = 10;
                        }
                        break;
					case Theme.Turkey_Roast:
						{
							randomList[0] = 26;
							randomList[1] = 21;
							randomList[2] = 7;
						}break;
                }
            }
            else if (matchType == MatchType.Scattered)
            {
                // Scattered bonus presets form a separate per-theme table from the Normal bonus
                // presets.
                switch (GameSaveManager.Instance.Theme)
                {
                    case Theme.Fun_Fair:
                        {
                            randomList[0] = 1;
                            randomList[1] = 41;
                            randomList[2] = 51;
                        }
                        break;
                    case Theme.Mardi_Gras:
                        {
                            randomList[0] = 3;
                            randomList[1] = 5;
                            randomList[2] = 23;
                        }
                        break;
                    case Theme.Rio_Craze:
                        {
                            randomList[0] = 12;
                            randomList[1] = 2;
                            randomList[2] = 4;
                        }
                        break;
                    case Theme.St_Patricks:
                        {
                            randomList[0] = 14;
                            randomList[1] = 18;
                            randomList[2] = 8;
                        }
                        break;
                    case Theme.July_4th:
                        {
                            randomList[0] = 5;
                            randomList[1] = 9;
                            randomList[2] = 11;
                        }
                        break;
                    case Theme.Town_Circus:
                        {
                            randomList[0] = 1;
                            randomList[1] = 42;
                            randomList[2] = 51;
                        }
                        break;
                    case Theme.Oktoberfest:
                        {
                            randomList[0] = 21;
                            randomList[1] = 12;
                            randomList[2] = 26;
                        }
                        break;
                    case Theme.Trick_Or_Treat:
                        {
                            randomList[0] = 1;
                            randomList[1] = 42;
                            randomList[2] = 51;
                        }
                        break;
                    case Theme.Winter_Carnival:
                        {
                            randomList[0] = 1;
                            randomList[1] = 42;
                            randomList[2] = 51;
                        }
                        break;
                    case Theme.Oriental_Temple:
                        {
                            randomList[0] = 1;
                            randomList[1] = 42;
                            randomList[2] = 51;
                        }
                        break;
                    case Theme.Bunnies_And_Eggs:
                        {
                            randomList[0] = 5;
                            randomList[1] = 9;
                            randomList[2] = 11;
                        }
                        break;
					case Theme.Turkey_Roast:
						{
							randomList[0] = 25;
							randomList[1] = 21;
							randomList[2] = 6;
						}break;
                }
            }
        }
    }

    /// <summary>
    /// Sets the first session spin count at which CheckAndGenerateFakeWin evaluates its conditions.
    /// Random.Range with int arguments excludes the upper bound, so test mode gives 4 or 5 and
    /// normal play gives 15 to 20.
    /// </summary>
    void InitializeFakeWinCheckCounter()
    {
        m_NextFakeWinCheckSpinCounter = GameConstants.IsTestModeOn() ? UnityEngine.Random.Range(4, 6) : UnityEngine.Random.Range(15, 21);
    }

    /// <summary>
    /// Reports a forced outcome to Flurry with the win type and the spin count, then to Google
    /// Analytics under the Machines category with the type appended to the action name. The caller
    /// passes m_NextFakeWinCheckSpinCounter, which equals CurrSessionSpins at that moment because
    /// the check only runs on an exact match.
    /// </summary>
    void LogAnalyticsEventForFakeWin(string winType, int spinCounter)
    {
        string eventName = "FakeWinTriggered";
        Dictionary<string, string> articleParams = new Dictionary<string, string>();
        articleParams.Add("WinType", winType);
        articleParams.Add("SessionSpinCounter", spinCounter.ToString());
        Flurry.logEvent(eventName, articleParams);

        // Google Analytics logging is skipped when the manager or its tracker is missing; the
        // Flurry event above is sent regardless.
        if(null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent
            (
                new EventHitBuilder()
                .SetEventCategory("Machines")
                .SetEventAction("FakeWinTriggered-" + winType)
            );
        }
    }

    /// <summary>
    /// Evaluates the outcome rules only on the exact session spin held in
    /// m_NextFakeWinCheckSpinCounter, and only if the remote switch, theme limit and autospin rule
    /// allow it. At most one flag is raised, chosen by the first matching rule in the order bonus
    /// game, big win, mega win, jackpot. Each rule needs its own enable switch and an absence of
    /// that outcome in recent stats.
    /// </summary>
    void CheckAndGenerateFakeWin()
    {
        ObsatixLogger.Log("SlotGame::CheckAndGenerateFakeWin() called at CurrSessionSpins" + GameStatsManager.Instance.CurrSessionSpins + " " + m_NextFakeWinCheckSpinCounter);

        if(ConfigManager.Instance.IsMotiveTriggersEnabled)
        {
            // Equality, not greater-or-equal: if the spin count never equals the counter there is
            // no check and no rescheduling.
            if(GameStatsManager.Instance.CurrSessionSpins == m_NextFakeWinCheckSpinCounter)
            {
                // Themes are compared by enum value, so only themes declared at or before
                // MotiveTriggerMaxAllowedTheme qualify.
                if((int)GameSaveManager.Instance.Theme <= (int)ConfigManager.Instance.MotiveTriggerMaxAllowedTheme)
                {
                        // During autospin the check proceeds only when MotiveTrigInAutoSpin is
                        // set.
                        if(!m_autoSpinActive || ConfigManager.Instance.MotiveTrigInAutoSpin)
                        {
                        ObsatixLogger.Log("SlotGame::CheckAndGenerateFakeWin() - Going to check conditions. m_NextFakeWinCheckSpinCounter = " + m_NextFakeWinCheckSpinCounter);
                        // Session stats drive the bonus and big-win rules; the mega-win and
                        // jackpot rules also consult day and week stats.
                        StatsRecord todaysTotalWin = GameStatsManager.Instance.GetCurSesStats();
                        StatsRecord yesterdayTotalWin = GameStatsManager.Instance.GetLastSesStats();

                        // Bonus game: neither the current nor the last session recorded a bonus
                        // game.
                        if (ConfigManager.Instance.IsMotiveTrigBonusGameEnabled && todaysTotalWin._bonusGames == 0 && yesterdayTotalWin._bonusGames == 0)
                        { 
                            GameStatsManager.Instance.m_bonusGame = true;
                            LogAnalyticsEventForFakeWin("BonusGame", m_NextFakeWinCheckSpinCounter);
                        }
                        else if (ConfigManager.Instance.IsMotiveTrigBigWinEnabled && todaysTotalWin._jackpots == 0 && todaysTotalWin._megaWins == 0 && todaysTotalWin._bigWins == 0 && yesterdayTotalWin._bigWins == 0)
                        {
                            // Reached only when the bonus rule failed; requires no jackpot, mega
                            // win or big win this session and no big win last session.
                            GameStatsManager.Instance.m_getBigWin = true;
                            LogAnalyticsEventForFakeWin("BigWin", m_NextFakeWinCheckSpinCounter);
                        }
                        else if (ConfigManager.Instance.IsMotiveTrigMegaWinEnabled && todaysTotalWin._jackpots == 0 && todaysTotalWin._bigWins <= 2 && GameStatsManager.Instance.GetDayStats()._megaWins == 0 && GameStatsManager.Instance.GetYesterdayStats()._megaWins == 0)
                        {
                            // Mega win: no jackpot this session, at most two big wins this
                            // session, and no mega win in today's or yesterday's stats.
                            GameStatsManager.Instance.m_getMegaWin = true;
                            LogAnalyticsEventForFakeWin("MegaWin", m_NextFakeWinCheckSpinCounter);
                        }
                        else if (ConfigManager.Instance.IsMotiveTrigJackpotEnabled && GameStatsManager.Instance.GetLastWeekStats()._jackpots == 0 && GameStatsManager.Instance.GetCurWeekStats()._jackpots == 0)
                        {
                            // Jackpot: none recorded in the current or the last week.
                            GameStatsManager.Instance.m_getJackPot = true;
                            LogAnalyticsEventForFakeWin("Jackpot", m_NextFakeWinCheckSpinCounter);
                        }
                        else
                        {
                            ObsatixLogger.Log("SlotGame::CheckAndGenerateFakeWin() - No Conditions Met for Fake Trigger!");
                        }

                    }
                    else  
                    {
                        ObsatixLogger.Log("SlotGame::CheckAndGenerateFakeWin() MotivTriggers NOT ALLOWED FOR AUTOSPIN"); 
                    }
                }
                else
                {
                    ObsatixLogger.Log("SlotGame::CheckAndGenerateFakeWin() MotivTriggers NOT ALLOWED FOR THEME"); 
                }

                // Rescheduling happens on every matching spin, including when the theme or
                // autospin rule blocked the check or no rule matched. Normal play moves through
                // three checkpoints: 15–20, then 40–50, then 80–100. For example, a check at spin
                // 18 sets the next check to somewhere in 40–50, and one at 45 sets it to 80–100.
                if(GameConstants.IsTestModeOn())
                {
                   // Test mode uses the same three-step schedule on a shorter scale: 4–5, then
                   // 10–12, then 20–22.
                   if (m_NextFakeWinCheckSpinCounter <= 5)
                   {
                       m_NextFakeWinCheckSpinCounter = UnityEngine.Random.Range(10, 13);
                       ObsatixLogger.Log("SlotGame::CheckAndGenerateFakeWin() TEST Next Check at CurrSessionSpins = " + m_NextFakeWinCheckSpinCounter);
                   }
                   else if (m_NextFakeWinCheckSpinCounter <= 12)
                   {
                       m_NextFakeWinCheckSpinCounter = UnityEngine.Random.Range(20, 23);
                       ObsatixLogger.Log("SlotGame::CheckAndGenerateFakeWin() TEST Next Check at CurrSessionSpins = " + m_NextFakeWinCheckSpinCounter);
                   }
                }
                else
                {
                    // A counter above 50, or above 12 in test mode, is left unchanged, so after
                    // the last checkpoint no further check runs unless CurrSessionSpins again
                    // equals it.
                    if (m_NextFakeWinCheckSpinCounter <= 20)
                   {
                       m_NextFakeWinCheckSpinCounter = UnityEngine.Random.Range(40, 51);
                       ObsatixLogger.Log("SlotGame::CheckAndGenerateFakeWin() Next Check at CurrSessionSpins = " + m_NextFakeWinCheckSpinCounter);
                   }
                   else if (m_NextFakeWinCheckSpinCounter <= 50)
                   {
                       m_NextFakeWinCheckSpinCounter = UnityEngine.Random.Range(80, 101);
                       ObsatixLogger.Log("SlotGame::CheckAndGenerateFakeWin() Next Check at CurrSessionSpins = " + m_NextFakeWinCheckSpinCounter);
                   }
                }

            }
        }
        else
        {
            ObsatixLogger.Log("SlotGame::CheckAndGenerateFakeWin() MotivTriggers OFF"); 
        }
    }

    /// <summary>
    /// Builds the symbol column for one reel so that the three symbols around stop randomIndex sit
    /// in the slots starting at middleIndex, with every other slot filled from a shuffled list of
    /// the machine's symbols that are not visible. It ends by recording the visible symbols'
    /// indices for payline scoring.
    /// </summary>
    private void UpdateReel(int randomIndex, int reelIndex)
    {
        List<string> reelVisibleItems = new List<string>();
        List<string> reelRemainingItems = new List<string>();
        // With 10 reel items middleIndex is 4, so slots 4, 5 and 6 show the visible symbols, slots
        // 0–3 take leftovers 0–3 and slots 7–9 take leftovers 4–6.
        int middleIndex = (m_slotMachineDetails.ReelItems.Count / 2) - 1;
        
        for(int i = 0; i < 3; ++i)
        {
            // The three stops are randomIndex-1, randomIndex and randomIndex+1, wrapped into
            // 1..m_slotSeed. With m_slotSeed 64, randomIndex 1 reads stops 64, 1, 2 and
            // randomIndex 64 reads 63, 64, 1. Only one adjustment is applied, and index m_slotSeed
            // itself is read, so ReelsStopArray rows need at least m_slotSeed + 1 entries.
            int actualIndex = randomIndex + i - 1;
            if(actualIndex <= 0)
            {
				actualIndex += m_slotSeed;
            }
			else if(actualIndex > m_slotSeed)
            {
				actualIndex -= m_slotSeed;
            }
            
            string reelItem = m_slotMachineDetails.VirtualReelInfoForMachine.ReelsStopArray[reelIndex][actualIndex];
            reelVisibleItems.Add(reelItem);
        }
        
		// Collects every reel item whose name matches none of the three visible names, ignoring
		// case. The fill below reads up to Count - 3 leftovers, so it relies on the visible names
		// removing no more than three entries from ReelItems.
		for(int i = 0; i < m_slotMachineDetails.ReelItems.Count; ++i)
		{
			string item = m_slotMachineDetails.ReelItems[i];
			bool matchFound = false;
			for(int j = 0; j < reelVisibleItems.Count; j++)
			{
				if(string.Compare(reelVisibleItems[j].ToUpperInvariant(), item.ToUpperInvariant(), StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					matchFound = true;
				}
			}
			if(matchFound == false)
			{
				reelRemainingItems.Add(item);
			}
		}
		
		// Shuffling randomizes only the off-screen symbols; the visible three keep their order
		// from the stop array.
		D88Utils.Shuffle(reelRemainingItems);
        string reelKey = "Reel_" + (reelIndex + 1);
        
        for(int i = 0; i < m_slotMachineDetails.ReelItems.Count; ++i)
        {
            string iconName = string.Empty;
            
            if(i >= middleIndex)
            {
                if((i - middleIndex) < reelVisibleItems.Count)
                {
                    iconName = reelVisibleItems[i - middleIndex];
                }
                else
                {
                    // Past the visible block, the leftover index subtracts the three visible slots
                    // and so continues where the lower slots stopped.
                    iconName = reelRemainingItems[i - reelVisibleItems.Count];
                }
            }
            else
            {
				iconName = reelRemainingItems[i];
            }
        
            // The sprite lookup and the GameObject name both use the icon_ prefix with the same
            // symbol name.
            GameObject slotIcon = m_slotReels[reelKey][i];
            SpriteRenderer sr = slotIcon.GetComponent<SpriteRenderer>();
            sr.sprite = m_slotAssetsList.GetReelSprite("icon_" + iconName);
            sr.sortingLayerName = "Reel_Icons";
            
            slotIcon.name = "icon_" + iconName;
        }
        
		UpdateVisibleReelItemsIndices(reelVisibleItems, reelIndex);
    }
        
    /// <summary>
    /// Stores the pay-table index of each visible symbol in m_visibleIndicesArray[row][reelIndex]:
    /// row 0 is the stop before randomIndex, row 1 the stop itself and row 2 the one after.
    /// </summary>
    private void UpdateVisibleReelItemsIndices(List< string > reelVisibleItems, int reelIndex)
    {
        for(int i = 0; i < 3; ++i)
        {
            m_visibleIndicesArray[i][reelIndex] = m_slotMachineDetails.GetReelItemIndex(reelVisibleItems[i]);
        }
    }
    
    /// <summary>
    /// Scores one payline against m_visibleIndicesArray. The payline string lists one row offset
    /// per reel, separated by semicolons; offset -1, 0 or 1 selects row 0, 1 or 2, so "0;0;0" reads
    /// row 1 of every reel. Every call appends exactly one amount to m_payLinesWinAmountList and
    /// one raw sequence to m_payLinesObtainedList, keeping both aligned with payline order.
    /// m_payLineWinInfo only gains an entry for a paying line.
    /// </summary>
    private void CheckWinConditionForPayline(string payLine, int paylineIndex)
    {
        string[] valueFormatChecker = payLine.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        // A count mismatch is logged, but scoring continues with however many values the string
        // holds.
        if(valueFormatChecker.Length != m_visibleIndicesArray[0].Length)
        {
            ObsatixLogger.LogError("Invalid payline");
        }
        
        string payItemsKey = string.Empty;
        string payItemsKeyActual = string.Empty;
        
        List<int> localActualPayItems = new List<int>();
        List<int> payLineIndices = new List<int>();
        List<int> paylineValues = new List<int>();
        for(int i = 0; i < valueFormatChecker.Length; ++i)
        {
            int currentReelIndex = -10;
            int.TryParse(valueFormatChecker[i], out currentReelIndex);
            if(currentReelIndex == -10)
            {
                ObsatixLogger.LogError("Error reading payline index");
            }
            // The offset is shifted by one to become a row index; for example offset -1 on reel 2
            // reads m_visibleIndicesArray[0][2].
            paylineValues.Add(m_visibleIndicesArray[(int)(currentReelIndex + 1)][i]);

			payLineIndices.Add(currentReelIndex);
			
            // payItemsKeyActual concatenates the raw symbol indices in reel order, so indices 3,
            // 12, 3 give "3123".
            payItemsKeyActual += m_visibleIndicesArray[(int)(currentReelIndex + 1)][i];
			
			localActualPayItems.Add(m_visibleIndicesArray[(int)(currentReelIndex + 1)][i]);	
        }
        
        List<int> tmpReelItemsList = null;
        
        switch(m_payLineMethod)
        {
            // Sorting groups equal symbol indices regardless of which reel they sit on, so the run
            // below counts matches anywhere on the line. The run starts with the smallest index. A
            // later value extends it when equal to the run's last entry, when it is the wild (the
            // last entry is repeated) or when the last entry is the wild. A mismatch that is not
            // the final value restarts the run, and a final mismatch is dropped.
            case PayLineMethod.NonConsecutive: 
                paylineValues.Sort();
            
                tmpReelItemsList = new List<int>();
                
                tmpReelItemsList.Add(paylineValues[0]);
                localActualPayItems.Add(0);
                
                // Sorted values 2, 2, 5 with no wild give the run 2, 2 and the key "22". If the
                // wild index were 9, sorted values 3, 9, 9 would give 3, 3, 3 and the key "333".
                for(int i = 1; i < paylineValues.Count; ++i)
                {   
                    int lastIndex = tmpReelItemsList.Count - 1;
                    if(tmpReelItemsList[lastIndex] == paylineValues[i])
                    {
                        tmpReelItemsList.Add(paylineValues[i]);
                    }
                    else if( m_wildIndex == paylineValues[i])
                    {
                       tmpReelItemsList.Add(tmpReelItemsList[lastIndex]);
                    }
                    else if(m_wildIndex == tmpReelItemsList[lastIndex])
                    {
                       tmpReelItemsList.Add(paylineValues[i]);
                    }
                    else if(paylineValues.Count - i > 1)
                    {
                        tmpReelItemsList.Clear();
                        tmpReelItemsList.Add(paylineValues[i]);
                    }
                }
                
                for(int i = 0; i < tmpReelItemsList.Count; ++i)
                {
                    payItemsKey += tmpReelItemsList[i];
                }
                
                // With a run of two or more, localActualPayItems is rewritten from symbol indices
                // to reel positions. Walking in reel order, each value equal to the next expected
                // run value becomes its position, and everything else becomes -1 and is removed.
                // For example, values 5, 2, 5 give the run 5, 5 and the positions 0 and 2. A wild
                // whose index differs from the run value is not kept.
                if(tmpReelItemsList.Count > 1)
                {
                    int listIndex = 0;
                    for(int i = 0; i < localActualPayItems.Count; ++i)
                    {
                        if(tmpReelItemsList.Count > listIndex)
                        {
                            if(tmpReelItemsList[listIndex] == localActualPayItems[i])
                            {
                                localActualPayItems[i] = i;
                                ++listIndex;
                            }
                            else
                            {
                                localActualPayItems[i] = -1;
                            }
                        }
                        else
                        {
                            localActualPayItems[i] = -1;
                        }
                    }
                    localActualPayItems.RemoveAll(item => item == -1);
                }
            break;
        }
        
        // A line pays when its key is in the pay table and either the amount is positive or the
        // scenario is free spins or bonus, so a zero-amount trigger line is still recorded as a
        // win.
        if(m_slotMachineDetails.PayTableDetails.PayAmountPerScenarioInfo.ContainsKey(payItemsKey))
        {
            PayLineWinInfo currentWiningLine = new PayLineWinInfo();
            PayScenarioInfo paylinePayInfo = m_slotMachineDetails.PayTableDetails.PayAmountPerScenarioInfo[payItemsKey];
            if(paylinePayInfo.Amount > 0 || paylinePayInfo.Type == PayScenarioInfo.PaylineScenarioType.FreeSpins || paylinePayInfo.Type == PayScenarioInfo.PaylineScenarioType.Bonus)
            {
                currentWiningLine.m_paylineIndex = paylineIndex;
                currentWiningLine.m_payLineScenarioString = payItemsKey;
                currentWiningLine.m_payAmount = paylinePayInfo.Amount;
                currentWiningLine.m_payLine = payLine;
                // The win record keeps the lists built in this call; each call creates its own
                // lists.
                currentWiningLine.m_payLineIndicesList = payLineIndices;
                currentWiningLine.m_actualSequence = payItemsKeyActual;
                currentWiningLine.m_paylineScenarioType = paylinePayInfo.Type;
                currentWiningLine.m_actualPayItems = localActualPayItems;
                
                m_payLineWinInfo.Add(currentWiningLine);
                
                m_payLinesWinAmountList.Add(currentWiningLine.m_payAmount);
            }
            else
            {
                m_payLinesWinAmountList.Add(0);
            }
        }
        else
        {
            m_payLinesWinAmountList.Add(0);
        }
        
        m_payLinesObtainedList.Add(payItemsKeyActual);
    }
    
    /// <summary>
    /// Rescores all bet lines from scratch. Only m_payLineWinInfo is cleared here;
    /// m_payLinesWinAmountList and m_payLinesObtainedList are only appended to by each payline
    /// check.
    /// </summary>
    private void CalculateWinAmount()
    {
        
        if(m_payLineWinInfo == null)
        {
            m_payLineWinInfo = new List< PayLineWinInfo >();
        }
        else 
        {
            m_payLineWinInfo.Clear();
        }
        // With max bet, every line up to MaxPayLines is checked regardless of m_linesBet. PayLines
        // is read from index 1, so for 20 lines entries 1 through 20 are used, and that 1-based
        // number becomes the stored payline index.
        int numLines = m_linesBet;
        if(m_betMax)
        {
            numLines = m_slotMachineDetails.MaxPayLines;
        }
        
        for(int i = 1; i <= numLines; ++i)
        {
            CheckWinConditionForPayline(m_slotMachineDetails.PayLines[i], i);
        }
        
        // Resetting the animation cursor and timer makes win-line playback start from the first
        // entry of the freshly built list.
        m_currentWonPayLineAnim = 0;
        m_winAnimElapsedTime = 0;
    }
    
    /// <summary>
    /// Fades the current music back in over one second. SpinningFinished schedules this by name
    /// through Invoke, so renaming the method breaks that call.
    /// </summary>
    private void ResetMusicVolume()
    {
        AudioManager.Instance.FadeInCurrentMusic(1.0f);
    }
    
    /// <summary>
    /// Fades the current music out over 0.2 seconds.
    /// </summary>
    private void LowerMusicVolume()
    {
        AudioManager.Instance.FadeOutCurrentMusic(0.2f);
    }
    
    /// <summary>
    /// Starts the theme's background music from its per-machine audio properties; nothing plays
    /// when no AudioManager exists.
    /// </summary>
    private void PlaySlotGameBGMusic()
    {
        if(AudioManager.Instance != null)
        {
            MachineAnimAudioProperties machineAudioProps = GetMachineAnimAudioProps();
            AudioManager.Instance.PlayMusicWithFade(machineAudioProps.m_bgMusic);
        }
    }

    /// <summary>
    /// Reads the current theme's animation and audio settings from the lobby screen.
    /// m_machineDetails is indexed by the theme's integer value, so that array must be ordered like
    /// the Theme enum.
    /// </summary>
    MachineAnimAudioProperties GetMachineAnimAudioProps()
    {
        LobbyScreen lobbyScreenScript = m_lobbyPopupGO.GetComponent<LobbyScreen>();
        return lobbyScreenScript.m_machineDetails[(int)GameSaveManager.Instance.Theme].m_animAudioProperties;
    }
    
    /// <summary>
    /// Runs once per reel as it finishes, with m_reelsStopped counting the calls within a spin.
    /// Lines are scored on the first stop rather than the last, so m_visibleIndicesArray must
    /// already hold every reel's final symbols by then. The spin completes, with total win,
    /// animations and event reports, only when the count reaches m_maxReels.
    /// </summary>
    void SpinningFinished(string reelKey)
    {
        ++m_reelsStopped;
        ResetReelItemsToTop(reelKey);

        MachineAnimAudioProperties machineAudioProps = GetMachineAnimAudioProps();
        
        if(m_reelsStopped == 1)
        {
            CalculateWinAmount();
            
            if(AudioManager.Instance != null)            
            {
                if(!m_autoSpinActive)
                {
                    // Unless autospin is running, music returns 2.5 seconds after the first stop.
                    Invoke("ResetMusicVolume" , 2.5f);
                }
                // Combined sound mode plays a single stop sound, on the first reel only.
                if(machineAudioProps.m_reelStopSoundType == ReelStopSoundType.Combined)
                {
                    // Combined mode plays its single stop sound here, inside the AudioManager null
                    // check.
                    AudioManager.Instance.PlaySfx(machineAudioProps.m_reelSpinningStopSfx); 
                }
            }
        }
            
        // Individual mode plays a stop sound for every reel; on the last reel StopSfx is called
        // before that reel's sound.
        if(machineAudioProps.m_reelStopSoundType == ReelStopSoundType.Individual)
        {
            if(m_reelsStopped == m_maxReels)
            {
                AudioManager.Instance.StopSfx(false);
            }

            AudioManager.Instance.PlaySfx(machineAudioProps.m_reelSpinningStopSfx, true, false); 
        }
        
        // Bounce direction and size depend on the theme's stop animation set. iTween.PunchPosition
        // shakes the reel's parent object for one second, and any other set gets no bounce.
        switch(machineAudioProps.reelSpinStopAnim)
        {
            case ReelSpinStopAnimationSet.EaseInSine2SecsFastBounce:
            iTween.PunchPosition(m_slotReels[reelKey][0].transform.parent.gameObject, -Vector3.up, 1.0f);
            break;
            case ReelSpinStopAnimationSet.EaseInCubic2SecsFastBounce:
            iTween.PunchPosition(m_slotReels[reelKey][0].transform.parent.gameObject, Vector3.up * 0.5f, 1.0f);
            break;
            case ReelSpinStopAnimationSet.EaseInQuad3SecsSlowBounce:
            iTween.PunchPosition(m_slotReels[reelKey][0].transform.parent.gameObject, -Vector3.up, 1.0f);
            break;
        }

        if(m_reelsStopped == m_maxReels)
        {
            // The spin state changes to Stopped before the tutorial event, win animation and
            // game-event reports run.
            m_spinState = SpinState.Stopped;
            SendEventToTutorial();
            LogVisibleIndexArray();
            
            int totalWinAmount = CalculateTotalWinAmount();
            ActivateAnim(false, totalWinAmount);
            ThemeSpecificHandler.Instance.reportGameEvent(GameEventType.SpinEnded, 0);
            PromoManager.Instance.reportGameEvent(GameEventType.SpinEnded, 0);
        }
    }

    /// <summary>
    /// Shows an interstitial at the jackpot placement when an ads manager exists.
    /// </summary>
    void ShowAdForJackpot()
    {
        if(AdsManager.Instance != null)
        {
            AdsManager.Instance.ShowInterstitialAd(IntAdsPlacement.Jackpot);
        }
    }

    /// <summary>
    /// Keeps m_captureScreenShotPending true through the delay and the capture, which is what
    /// IsScreenshotPending reports.
    /// </summary>
    IEnumerator CaptureScreenShotCR(float delay)
    {
        m_captureScreenShotPending = true;
        yield return new WaitForSeconds (delay);
        D88Utils.TakeScreenShot("Screenshot");
        m_captureScreenShotPending = false;
    }

    public bool IsScreenshotPending()
    {
        return m_captureScreenShotPending;
    }

    /// <summary>
    /// Deletes any file already at the screenshot path before starting the delayed capture. Calling
    /// it again while a capture is pending starts a second coroutine, and the first one to finish
    /// clears the pending flag.
    /// </summary>
    public void CaptureScreenShot(float delay)
    {
        if(File.Exists(D88Utils.GetScreenshotPersistentDataPath()))
        {
            File.Delete(D88Utils.GetScreenshotPersistentDataPath());
        }

        StartCoroutine(CaptureScreenShotCR(delay));
    }

    /// <summary>
    /// Queues the share reminder for a win, achievement or tell-a-friend prompt. When a reminder is
    /// already visible, only a type with a lower enum value replaces it. The slider is then hidden,
    /// its pending auto-hide is cancelled, and it reappears after 0.2 seconds.
    /// </summary>
    void TriggerShareSlider(ShareType type)
    {
        if(type == ShareType.None) { return; } // ignore

        if(PromoManager.Instance.IsPromoBannerActive()) { return; } // Dont show share slider when promo banner is active
        if(m_shareRemainderGO.activeSelf ) 
        {
            if(type < m_currShareType)
            {
                m_shareRemainderGO.SetActive(false);
                CancelInvoke("HideShareReminderWithDelay");
                m_currShareType = type;
                Invoke("ShowShareReminder", 0.2f);
            }
        }
        else
        {
            if(type == ShareType.Tell_A_Friend)
            {
                // Tell_A_Friend is adopted only with at least 50000 coins or 100 total spins.
                // Otherwise m_currShareType keeps its previous value, but ShowShareReminder is
                // still scheduled.
                if(GameSaveManager.Instance.TotalCoins >= 50000 || GameStatsManager.Instance.TotalSpins >= 100)
                {
                    m_currShareType = type;
                }
            }
            else
            {
                m_currShareType = type;
            }
            
            // 0.4 seconds normally, or 0.6 when a stats slider had to be hidden first.
            float showSlideDelay = 0.4f;
            
            if(null != StatsSliderManager.Instance && StatsSliderManager.Instance.CheckAndHideSlider()) // hide stat slider if it is being shown
            {
                showSlideDelay = 0.6f;
            }

            Invoke("ShowShareReminder", showSlideDelay);
        }
    }

    /// <summary>
    /// Builds the reminder caption as Unity rich text with two colour spans. The achievement
    /// caption inserts the unlocked achievement's name, and types other than the four handled
    /// return no text.
    /// </summary>
    string GetShareText()
    {
        string retText = string.Empty;

        if(m_currShareType == ShareType.Jackpot)
        {
            retText = "<color=#ffc70f>Yay!</color><color=#d8c882> Share Your Jackpot!</color>";
        }
        else if(m_currShareType == ShareType.MegaWin)
        {
            retText = "<color=#ffc70f>MEGA WIN!</color><color=#d8c882> Brag about it!</color>";
        }
        else if(m_currShareType == ShareType.Ach)
        {
            retText = string.Format("<color=#ffc70f>{0}</color><color=#d8c882>        Brag?</color>", GetUnlockedAchName());
        }
        else if(m_currShareType == ShareType.Tell_A_Friend)
        {
            retText = "<color=#ffc70f>Having Fun?</color><color=#d8c882> Tell A Friend!</color>";
        }
    
        
        return retText;
    }

    
}
