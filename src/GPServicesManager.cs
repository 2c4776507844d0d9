/*
 * Wraps Play Games sign-in, leaderboard, achievement and event calls behind one persistent
 * instance that other objects reach through Instance. Login starts an attempt that the
 * authentication callback and a scheduled timeout race to end. m_isLoginInProgress decides which
 * of them acts, and both paths end in FinishLogin, which raises OnGPSLoginComplete. The sign-in
 * flag and a run of failed attempts live in PlayerPrefs, so they carry over between sessions.
 * Leaderboard, achievement and event calls do nothing, or report false, until a sign-in has
 * succeeded in this session.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Google Play Games sign-in, leaderboards, achievements and events, through the engine's Social
/// API. A successful sign-in is remembered in PlayerPrefs so the next start signs in on its own
/// (SplashScreen); signing out forgets it. A sign-in attempt ends in OnGPSLoginComplete, with
/// false on failure or when no answer comes within LOGIN_TIMEOUT seconds. After
/// LOGIN_FAIL_LIMIT failed attempts in a row the sign-in prompt is hidden for good and
/// OnGPSHideLoginForever asks the game to offer its own sign-in dialog.
/// </summary>
public class GPServicesManager : MonoBehaviour
{
	/// <summary>
	/// Each value maps to one Play Games event id in GetEventId; a value without a case there gets
	/// an empty id.
	/// </summary>
	public enum GPGSEvent
	{
		SpinReels,
		CoinsWon,
		FreeCoinsEarned,
		FreeSpinWon,
		BigWin,
		MegaWin,
		JackpotWon,
		BonusGamePlayed,
		CandyEarned,
		CandySpent,
		MiniGameFree,
		MiniGamePaid,
		UnlockNewMachine,
		WatchRewardVideo,
		Played5MinSession,
		Played10MinSession,
		ServerRewardRecd,
		ShareRewardRecd_Referrer,
		ShareRewardRecd_ReferredUser
	}

	public delegate void LoginCompleteHandler(bool bSuccess);
	public delegate void AchievementUnlockedHandler(Achievements achievement);
	public delegate void HideLoginForeverHandler();

	public event LoginCompleteHandler OnGPSLoginComplete;
	public event AchievementUnlockedHandler OnAchievementUnlocked;
	public event HideLoginForeverHandler OnGPSHideLoginForever;

	/// <summary>
	/// PlayerPrefs keys. The success flag holds 1 or is deleted, and the fail count is reset to 0
	/// only by a successful sign-in.
	/// </summary>
	private const string GPS_LOGIN_SUCCESS = "GPSLoginSuccess";
	private const string GPS_LOGIN_FAIL_COUNT = "GPSLoginFailCount";

	private const float LOGIN_TIMEOUT = 20f;
	private const int LOGIN_FAIL_LIMIT = 3;

	private static GPServicesManager _instance;

	/// <summary>
	/// Set only by OnAuthenticated on success and cleared by FailLogin and Logout, so it reflects
	/// this session alone.
	/// </summary>
	private bool m_isLoggedIn;
	private bool m_isLoginInProgress;
	private string m_userId = string.Empty;
	private string m_userName = string.Empty;
	private string m_userEmail = string.Empty;

	// Running totals of the Play Games events, as sent this session.
	private Dictionary<GPGSEvent, uint> m_eventCounts = new Dictionary<GPGSEvent, uint>();

	public static GPServicesManager Instance
	{
		get { return _instance; }
	}

	public bool IsLoggedIn
	{
		get { return m_isLoggedIn; }
	}

	public bool IsLoginInProgress
	{
		get { return m_isLoginInProgress; }
	}

	public string GPSUserId
	{
		get { return m_userId; }
	}

	public string GPSDisplayName
	{
		get { return m_userName; }
	}

	public string GPSUserEmail
	{
		get { return m_userEmail; }
	}

	/// <summary>
	/// A second copy of the manager destroys its whole GameObject, so the first instance stays the
	/// one behind Instance.
	/// </summary>
	void Awake()
	{
		if (null != _instance)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(this);
	}

	#region LOGIN
	/// <summary>
	/// GetInt falls back to 0 when the key is missing, so a device that has never signed in, or has
	/// signed out, reads as false.
	/// </summary>
	public bool IsPreviousGPSLoginSuccessful()
	{
		return PlayerPrefs.GetInt(GPS_LOGIN_SUCCESS) == 1;
	}

	/// <summary>
	/// A second call during an attempt is dropped rather than queued. Its caller hears only the
	/// result of the first attempt through OnGPSLoginComplete.
	/// </summary>
	public void Login()
	{
		if (m_isLoginInProgress)
		{
			ObsatixLogger.Log("GPServicesManager::Login - login already in progress");
			return;
		}

		ObsatixLogger.Log("GPServicesManager::Login - Authenticating...");
		m_isLoginInProgress = true;
		// The timeout is scheduled before Authenticate, so the attempt ends even if the callback
		// never comes.
		Invoke("OnLoginTimeout", LOGIN_TIMEOUT);
		Social.localUser.Authenticate(OnAuthenticated);
	}

	/// <summary>
	/// Clearing the in-progress flag makes a late Authenticate callback return early. The fail
	/// count is left as it is.
	/// </summary>
	public void Logout()
	{
		ObsatixLogger.Log("GPServicesManager::Logout - Signing out " + m_userId);
		CancelInvoke("OnLoginTimeout");
		m_isLoginInProgress = false;
		m_isLoggedIn = false;
		m_userId = string.Empty;
		m_userName = string.Empty;
		m_userEmail = string.Empty;
		PlayerPrefs.DeleteKey(GPS_LOGIN_SUCCESS);
	}

	/// <summary>
	/// Called by the Social API. Returns at once when the timeout or Logout has already ended this
	/// attempt, so each attempt is finished only once.
	/// </summary>
	void OnAuthenticated(bool bSuccess)
	{
		if (!m_isLoginInProgress)
		{
			// The attempt already ended by timeout or sign-out.
			return;
		}
		CancelInvoke("OnLoginTimeout");
		m_isLoginInProgress = false;

		// Both the callback's flag and the local user's authenticated state must be true; either
		// false counts as a failure.
		if (bSuccess && Social.localUser.authenticated)
		{
			m_isLoggedIn = true;
			m_userId = Social.localUser.id;
			m_userName = Social.localUser.userName;
			PlayerPrefs.SetInt(GPS_LOGIN_SUCCESS, 1);
			PlayerPrefs.SetInt(GPS_LOGIN_FAIL_COUNT, 0);
			ObsatixLogger.Log("GPServicesManager::OnAuthenticated - Signed in as " + m_userId + " (" + m_userName + ")");

			FinishLogin(true);
		}
		else
		{
			ObsatixLogger.Log("GPServicesManager::OnAuthenticated - Sign-in failed");
			FailLogin();
		}
	}

	/// <summary>
	/// Runs LOGIN_TIMEOUT seconds after Login through Invoke. It does nothing when OnAuthenticated
	/// has already ended the attempt.
	/// </summary>
	void OnLoginTimeout()
	{
		if (!m_isLoginInProgress)
		{
			return;
		}
		ObsatixLogger.Log("GPServicesManager::OnLoginTimeout - no answer in " + LOGIN_TIMEOUT + " secs");
		m_isLoginInProgress = false;
		FailLogin();
	}

	/// <summary>
	/// Shared by a failed callback and the timeout. Each call raises the stored count by one, so
	/// failures add up across sessions until a success resets them.
	/// </summary>
	void FailLogin()
	{
		m_isLoggedIn = false;
		PlayerPrefs.DeleteKey(GPS_LOGIN_SUCCESS);
		int failCount = PlayerPrefs.GetInt(GPS_LOGIN_FAIL_COUNT) + 1;
		PlayerPrefs.SetInt(GPS_LOGIN_FAIL_COUNT, failCount);

		FinishLogin(false);

		// The test is for equality, so the request fires once, on the third failure in a row. For
		// example, a stored 2 becomes 3 and fires, while a later 4 does not.
		if (failCount == LOGIN_FAIL_LIMIT && null != OnGPSHideLoginForever)
		{
			OnGPSHideLoginForever();
		}
	}

	void FinishLogin(bool bSuccess)
	{
		if (null != OnGPSLoginComplete)
		{
			OnGPSLoginComplete(bSuccess);
		}
	}
	#endregion

	#region LEADERBOARDS
	public bool ShowLeaderBoards()
	{
		if (!m_isLoggedIn)
		{
			return false;
		}
		Social.ShowLeaderboardUI();
		return true;
	}

	/// <summary>
	/// Sends the coin balance, jackpot and spin totals to their leaderboards.
	/// </summary>
	public void UploadLeaderboardScores()
	{
		if (!m_isLoggedIn)
		{
			return;
		}
		if (null != GameSaveManager.Instance)
		{
			ReportScore(Leaderboards.Coins, GameSaveManager.Instance.TotalCoins);
		}
		if (null != GameStatsManager.Instance)
		{
			ReportScore(Leaderboards.Jackpots, GameStatsManager.Instance.TotalJackpots);
			ReportScore(Leaderboards.Spins, GameStatsManager.Instance.TotalSpins);
		}
	}

	public void UploadLBScore(Leaderboards leaderboard, int score)
	{
		if (!m_isLoggedIn)
		{
			return;
		}
		ReportScore(leaderboard, score);
	}

	/// <summary>
	/// Int scores from UploadLBScore widen to long here. A board with no id in GetLeaderboardId is
	/// skipped without a call.
	/// </summary>
	void ReportScore(Leaderboards leaderboard, long score)
	{
		string leaderboardId = GetLeaderboardId(leaderboard);
		if (string.IsNullOrEmpty(leaderboardId))
		{
			return;
		}
		// The result only goes to the log, and nothing is retried on failure.
		Social.ReportScore(score, leaderboardId, bSuccess =>
		{
			ObsatixLogger.Log("GPServicesManager::ReportScore - " + leaderboard + " = " + score + " success: " + bSuccess);
		});
	}

	/// <summary>
	/// BiggestWin has an id but is not in UploadLeaderboardScores; it is reached only through
	/// UploadLBScore.
	/// </summary>
	static string GetLeaderboardId(Leaderboards leaderboard)
	{
		switch (leaderboard)
		{
			case Leaderboards.Coins: return GPGConst.leaderboard_coin_winners;
			case Leaderboards.Jackpots: return GPGConst.leaderboard_jackpot_leaders;
			case Leaderboards.Spins: return GPGConst.leaderboard_top_spinners;
			case Leaderboards.BiggestWin: return GPGConst.leaderboard_biggest_wins;
		}
		return string.Empty;
	}
	#endregion

	#region ACHIEVEMENTS
	public bool ShowAchievements()
	{
		if (!m_isLoggedIn)
		{
			return false;
		}
		Social.ShowAchievementsUI();
		return true;
	}

	/// <summary>
	/// Reports a completed achievement to Play Games; the callback gets whether it was accepted.
	/// </summary>
	public void ReportAchievement(string achievementId, Action<bool> onReported)
	{
		// When signed out or given no id, the callback still runs, with false and at once, so
		// callers always hear back.
		if (!m_isLoggedIn || string.IsNullOrEmpty(achievementId))
		{
			onReported(false);
			return;
		}
		// Progress 100.0 asks Play Games to unlock the achievement in full.
		Social.ReportProgress(achievementId, 100.0, onReported);
	}

	public void NotifyAchievementUnlocked(Achievements achievement)
	{
		if (null != OnAchievementUnlocked)
		{
			OnAchievementUnlocked(achievement);
		}
	}
	#endregion

	#region EVENTS
	/// <summary>
	/// A count of 0 is ignored, so no entry is made for it.
	/// </summary>
	public void IncrementEvent(GPGSEvent gpgsEvent, uint count)
	{
		if (!m_isLoggedIn || count == 0)
		{
			return;
		}

		// TryGetValue leaves total at 0 for an event not seen yet. For example, SpinReels +1 gives
		// 1, and a later +3 gives 4. The total lives only in this dictionary and is logged with
		// the event id.
		uint total;
		m_eventCounts.TryGetValue(gpgsEvent, out total);
		m_eventCounts[gpgsEvent] = total + count;
		ObsatixLogger.Log("GPServicesManager::IncrementEvent - " + gpgsEvent + " (" + GetEventId(gpgsEvent) + ") +" + count + " = " + (total + count));
	}

	/// <summary>
	/// Turns the enum into the Play Games id from GPGConst, or an empty string when a value has no
	/// case.
	/// </summary>
	static string GetEventId(GPGSEvent gpgsEvent)
	{
		switch (gpgsEvent)
		{
			case GPGSEvent.SpinReels: return GPGConst.event_spin_reels;
			case GPGSEvent.CoinsWon: return GPGConst.event_coins_won;
			case GPGSEvent.FreeCoinsEarned: return GPGConst.event_free_coins_earned;
			case GPGSEvent.FreeSpinWon: return GPGConst.event_free_spin_won;
			case GPGSEvent.BigWin: return GPGConst.event_big_win;
			case GPGSEvent.MegaWin: return GPGConst.event_mega_win;
			case GPGSEvent.JackpotWon: return GPGConst.event_jackpot_won;
			case GPGSEvent.BonusGamePlayed: return GPGConst.event_bonus_game_played;
			case GPGSEvent.CandyEarned: return GPGConst.event_candy_earned;
			case GPGSEvent.CandySpent: return GPGConst.event_candy_spent;
			case GPGSEvent.MiniGameFree: return GPGConst.event_mini_game_free;
			case GPGSEvent.MiniGamePaid: return GPGConst.event_mini_game_paid;
			case GPGSEvent.UnlockNewMachine: return GPGConst.event_unlock_new_machine;
			case GPGSEvent.WatchRewardVideo: return GPGConst.event_watch_a_reward_video;
			case GPGSEvent.Played5MinSession: return GPGConst.event_play_a_5_minute_session;
			case GPGSEvent.Played10MinSession: return GPGConst.event_play_a_10_minute_session;
			case GPGSEvent.ServerRewardRecd: return GPGConst.event_server_reward_recd;
			case GPGSEvent.ShareRewardRecd_Referrer: return GPGConst.event_share_reward_recd__referrer;
			case GPGSEvent.ShareRewardRecd_ReferredUser: return GPGConst.event_share_reward_recd__referreduser;
		}
		return string.Empty;
	}
	#endregion
}
