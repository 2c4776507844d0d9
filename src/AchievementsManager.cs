/*
 * Unlocks achievements when the game calls the check and update methods, which compare stats read
 * from GameStatsManager and GameSaveManager against fixed thresholds. Every status change rereads
 * the whole PlayerPrefs string, changes one digit and writes it back. An unlock marks the digit,
 * logs analytics, notifies GPServicesManager and tries to report at once. A digit reaches 2 only
 * after a successful report, or straight away when the achievement has no Play Games id. Start and
 * each successful sign-in retry every digit still at 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The game's 18 achievements, checked from the stats the game keeps (spins, jackpots, coins,
/// free spins, losing streaks). An achievement is unlocked once, announced through
/// GPServicesManager.OnAchievementUnlocked and reported to Google Play Games; one earned while
/// signed out is reported at the next sign-in. The status is kept in PlayerPrefs "ACHStatus" as
/// one digit an achievement, in enum order: 0 locked, 1 unlocked but not yet reported, 2 unlocked
/// and reported. The same string is what the cloud save stores; PlayerPrefs is read on each use,
/// so a reset or a restore from the cloud save takes effect at once.
/// </summary>
public class AchievementsManager : MonoBehaviour
{
	private const string ACH_STATUS = "ACHStatus";

	/// <summary>
	/// The digits rise as an achievement advances, so SetAchievementInfo can merge two status
	/// strings by taking the larger character.
	/// </summary>
	private const char LOCKED = '0';
	private const char UNLOCKED = '1';
	private const char REPORTED = '2';

	// Total spins for CarnivalBegins, SpinAway, SpinFiesta, CarnivalSpinner.
	private const int SPINS_CARNIVAL_BEGINS = 1;
	private const int SPINS_SPIN_AWAY = 100;
	private const int SPINS_SPIN_FIESTA = 1000;
	private const int SPINS_CARNIVAL_SPINNER = 10000;
	// Days since the first launch for CarnivalWeek.
	private const int DAYS_CARNIVAL_WEEK = 7;

	// Total jackpots for JackpotJoy, JackpotsJoker, JackpotRush, JackpotCarnival.
	private const int JACKPOTS_JOY = 1;
	private const int JACKPOTS_JOKER = 5;
	private const int JACKPOTS_RUSH = 25;
	private const int JACKPOTS_CARNIVAL = 100;
	// Jackpots in one session for CarnivalJoker.
	private const int SESSION_JACKPOTS_CARNIVAL_JOKER = 3;

	// Coin balance for MerryGoRound, PopcornWinner, CarnivalMillionaire, Whale, CarnivalChampion.
	private const long COINS_MERRY_GO_ROUND = 50000;
	private const long COINS_POPCORN_WINNER = 250000;
	private const long COINS_CARNIVAL_MILLIONAIRE = 1000000;
	private const long COINS_WHALE = 10000000;
	private const long COINS_CARNIVAL_CHAMPION = 100000000;
	// Biggest single win for TopCoinWinner.
	private const int BIGGEST_WIN_TOP_COIN_WINNER = 1000000;

	/// <summary>
	/// Awake sets this on every instance, so the last one to wake wins; OnDestroy clears it only if
	/// it still points at this object.
	/// </summary>
	private static AchievementsManager _instance;

	public static AchievementsManager Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		// Subscription happens only if GPServicesManager.Instance exists when Start runs.
		if (null != GPServicesManager.Instance)
		{
			GPServicesManager.Instance.OnGPSLoginComplete += OnGPSLoginComplete;
		}
		// Reports only while signed in; otherwise the digits stay at 1 until OnGPSLoginComplete
		// succeeds.
		ReportPendingAchievements();
	}

	void OnDestroy()
	{
		if (null != GPServicesManager.Instance)
		{
			GPServicesManager.Instance.OnGPSLoginComplete -= OnGPSLoginComplete;
		}
		if (_instance == this)
		{
			_instance = null;
		}
	}

	void OnGPSLoginComplete(bool bSuccess)
	{
		if (bSuccess)
		{
			ReportPendingAchievements();
		}
	}

	#region STATUS
	public static string GetAchStatusInfoFromPrefs()
	{
		// Normalize makes the result exactly Achievements.Total characters long, so callers can
		// index it by any achievement below Total.
		return Normalize(PlayerPrefs.GetString(ACH_STATUS));
	}

	/// <summary>
	/// Takes the status from the cloud save. An achievement unlocked on either side stays unlocked.
	/// </summary>
	public static void SetAchievementInfo(string achInfo)
	{
		// Both strings are normalized to the same length, so server[i] cannot go out of range. For
		// example, local "120" and cloud "012" merge to "122". A lower cloud digit never lowers a
		// local one.
		char[] local = GetAchStatusInfoFromPrefs().ToCharArray();
		string server = Normalize(achInfo);
		for (int i = 0; i < local.Length; i++)
		{
			if (server[i] > local[i])
			{
				local[i] = server[i];
			}
		}
		PlayerPrefs.SetString(ACH_STATUS, new string(local));
	}

	public string GetAchStatusString()
	{
		return GetAchStatusInfoFromPrefs();
	}

	static void SetStatus(Achievements achievement, char state)
	{
		char[] status = GetAchStatusInfoFromPrefs().ToCharArray();
		// The enum value is the index, so achievement must be below Achievements.Total.
		status[(int)achievement] = state;
		PlayerPrefs.SetString(ACH_STATUS, new string(status));
	}

	static string Normalize(string achInfo)
	{
		StringBuilder status = new StringBuilder();
		for (int i = 0; i < (int)Achievements.Total; i++)
		{
			// Null or short input is padded with locked digits, characters past Total are dropped,
			// and any character other than 1 or 2 becomes 0. For example, "1x2" gives "102"
			// followed by zeros.
			char state = (null != achInfo && i < achInfo.Length) ? achInfo[i] : LOCKED;
			status.Append((state == UNLOCKED || state == REPORTED) ? state : LOCKED);
		}
		return status.ToString();
	}

	static bool IsUnlocked(Achievements achievement)
	{
		// Both 1 and 2 count as unlocked.
		return GetAchStatusInfoFromPrefs()[(int)achievement] != LOCKED;
	}
	#endregion

	#region CHECKS
	public void CheckSpinAchievements()
	{
		int totalSpins = GameStatsManager.Instance.TotalSpins;
		CheckThreshold(Achievements.CarnivalBegins, totalSpins, SPINS_CARNIVAL_BEGINS);
		CheckThreshold(Achievements.SpinAway, totalSpins, SPINS_SPIN_AWAY);
		CheckThreshold(Achievements.SpinFiesta, totalSpins, SPINS_SPIN_FIESTA);
		CheckThreshold(Achievements.CarnivalSpinner, totalSpins, SPINS_CARNIVAL_SPINNER);
		// The cast truncates TotalDays, so 6.9 days gives 6 and CarnivalWeek stays locked. This
		// achievement is checked only when the spin checks run.
		CheckThreshold(Achievements.CarnivalWeek, (long)GameStatsManager.Instance.GetTimeSinceFirstLaunch().TotalDays, DAYS_CARNIVAL_WEEK);
	}

	public void CheckJackpotsAchievements()
	{
		int totalJackpots = GameStatsManager.Instance.TotalJackpots;
		CheckThreshold(Achievements.JackpotJoy, totalJackpots, JACKPOTS_JOY);
		CheckThreshold(Achievements.JackpotsJoker, totalJackpots, JACKPOTS_JOKER);
		CheckThreshold(Achievements.JackpotRush, totalJackpots, JACKPOTS_RUSH);
		CheckThreshold(Achievements.JackpotCarnival, totalJackpots, JACKPOTS_CARNIVAL);

		StatsRecord sessionStats = GameStatsManager.Instance.GetCurSesStats();
		// CarnivalJoker is skipped while there is no current session record.
		if (null != sessionStats)
		{
			CheckThreshold(Achievements.CarnivalJoker, sessionStats._jackpots, SESSION_JACKPOTS_CARNIVAL_JOKER);
		}
	}

	public void CheckCoinsAchievements()
	{
		long totalCoins = GameSaveManager.Instance.TotalCoins;
		CheckThreshold(Achievements.MerryGoRound, totalCoins, COINS_MERRY_GO_ROUND);
		CheckThreshold(Achievements.PopcornWinner, totalCoins, COINS_POPCORN_WINNER);
		CheckThreshold(Achievements.CarnivalMillionaire, totalCoins, COINS_CARNIVAL_MILLIONAIRE);
		CheckThreshold(Achievements.Whale, totalCoins, COINS_WHALE);
		CheckThreshold(Achievements.CarnivalChampion, totalCoins, COINS_CARNIVAL_CHAMPION);
		// TopCoinWinner uses the biggest single win, not the balance, but is checked together with
		// the coin achievements.
		CheckThreshold(Achievements.TopCoinWinner, GameStatsManager.Instance.GetBiggestWin(), BIGGEST_WIN_TOP_COIN_WINNER);
	}

	public void UpdateFreeSpinnerAchievement()
	{
		UnlockAchievement(Achievements.FreeSpinner);
	}

	public void UpdateOutofLuckAchievement()
	{
		UnlockAchievement(Achievements.OutOfLuck);
	}

	void CheckThreshold(Achievements achievement, long value, long threshold)
	{
		// The threshold is inclusive. For example, exactly 100 spins unlocks SpinAway.
		if (value >= threshold)
		{
			UnlockAchievement(achievement);
		}
	}

	void UnlockAchievement(Achievements achievement)
	{
		// This guard lets checks run repeatedly while the events below fire only once for each
		// achievement.
		if (IsUnlocked(achievement))
		{
			return;
		}

		// The digit is written before the notifications, so anything they trigger already sees the
		// achievement as unlocked.
		SetStatus(achievement, UNLOCKED);
		ObsatixLogger.Log("AchievementsManager::UnlockAchievement - " + achievement + " unlocked");

		Flurry.logEvent("Achievement Unlocked", new Dictionary<string, string>() { { "Name", GetAchievementName(achievement) } });
		if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
				.SetEventCategory("Achievements")
				.SetEventAction("Achievement Unlocked")
				.SetEventLabel(GetAchievementName(achievement)));
		}

		if (null != GPServicesManager.Instance)
		{
			GPServicesManager.Instance.NotifyAchievementUnlocked(achievement);
		}
		ReportAchievement(achievement);
	}
	#endregion

	#region REPORTING
	void ReportPendingAchievements()
	{
		string status = GetAchStatusInfoFromPrefs();
		for (int i = 0; i < status.Length; i++)
		{
			if (status[i] == UNLOCKED)
			{
				// The string index is cast back to the enum, which relies on status order matching
				// enum order.
				ReportAchievement((Achievements)i);
			}
		}
	}

	void ReportAchievement(Achievements achievement)
	{
		string achievementId = GetAchievementId(achievement);
		// TopCoinWinner, CarnivalJoker and CarnivalWeek have no case in GetAchievementId and take
		// this path, going straight to 2.
		if (string.IsNullOrEmpty(achievementId))
		{
			// No Play Games entry: nothing to report.
			SetStatus(achievement, REPORTED);
			return;
		}

		if (null == GPServicesManager.Instance || !GPServicesManager.Instance.IsLoggedIn)
		{
			// The digit stays at 1, so ReportPendingAchievements picks it up at the next Start or
			// successful sign-in.
			return;
		}

		GPServicesManager.Instance.ReportAchievement(achievementId, bSuccess =>
		{
			ObsatixLogger.Log("AchievementsManager::ReportAchievement - " + achievement + " reported: " + bSuccess);
			// On failure the digit stays at 1 and the report is retried later, at Start or the
			// next successful sign-in.
			if (bSuccess)
			{
				SetStatus(achievement, REPORTED);
			}
		});
	}


	static string GetAchievementId(Achievements achievement)
	{
		switch (achievement)
		{
			case Achievements.CarnivalBegins: return GPGConst.achievement_carnival_begins;
			case Achievements.SpinAway: return GPGConst.achievement_spin_away;
			case Achievements.SpinFiesta: return GPGConst.achievement_spin_fiesta;
			case Achievements.CarnivalSpinner: return GPGConst.achievement_carnival_spinner;
			case Achievements.JackpotJoy: return GPGConst.achievement_jackpot_joy;
			case Achievements.JackpotsJoker: return GPGConst.achievement_jackpot_joker;
			case Achievements.JackpotRush: return GPGConst.achievement_jackpot_rush;
			case Achievements.JackpotCarnival: return GPGConst.achievement_jackpot_carnival;
			case Achievements.MerryGoRound: return GPGConst.achievement_merrygoround;
			case Achievements.PopcornWinner: return GPGConst.achievement_popcorn_winner;
			case Achievements.CarnivalMillionaire: return GPGConst.achievement_carnival_millionaire;
			case Achievements.Whale: return GPGConst.achievement_whale;
			case Achievements.CarnivalChampion: return GPGConst.achievement_carnival_champion;
			case Achievements.FreeSpinner: return GPGConst.achievement_free_spinner;
			case Achievements.OutOfLuck: return GPGConst.achievement_out_of_luck;
		}
		return string.Empty;
	}
	#endregion

	#region NAMES
	public string GetAchievementName(Achievements achievement)
	{
		switch (achievement)
		{
			case Achievements.CarnivalBegins: return "Carnival Begins";
			case Achievements.SpinAway: return "Spin Away";
			case Achievements.SpinFiesta: return "Spin Fiesta";
			case Achievements.CarnivalSpinner: return "Carnival Spinner";
			case Achievements.JackpotJoy: return "Jackpot Joy";
			case Achievements.JackpotsJoker: return "Jackpots Joker";
			case Achievements.JackpotRush: return "Jackpot Rush";
			case Achievements.JackpotCarnival: return "Jackpot Carnival";
			case Achievements.MerryGoRound: return "Merry-Go-Round";
			case Achievements.PopcornWinner: return "Popcorn Winner";
			case Achievements.CarnivalMillionaire: return "Carnival Millionaire";
			case Achievements.Whale: return "Whale";
			case Achievements.CarnivalChampion: return "Carnival Champion";
			case Achievements.FreeSpinner: return "Free Spinner";
			case Achievements.TopCoinWinner: return "Top Coin Winner";
			case Achievements.CarnivalJoker: return "Carnival Joker";
			case Achievements.OutOfLuck: return "Out of Luck";
			case Achievements.CarnivalWeek: return "Carnival Week";
		}
		// This covers values without a case, such as Achievements.Total.
		return "Achievement";
	}

	/// <summary>
	/// The first achievement still locked, in enum order; empty when all are unlocked.
	/// </summary>
	public string GetUnClaimedAchievementName()
	{
		string status = GetAchStatusInfoFromPrefs();
		for (int i = 0; i < status.Length; i++)
		{
			// Only locked achievements match; both unlocked states are passed over.
			if (status[i] == LOCKED)
			{
				return GetAchievementName((Achievements)i);
			}
		}
		return string.Empty;
	}
	#endregion
}
