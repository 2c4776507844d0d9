// Stand-in for the SessionM rewards SDK (global SessionM component, SessionMEventListener static events,
// SessionState, UserAction, ActivityType, IAchievementData, AchievementData), written from SessionMManager,
// SessionMListenerSlots and SlotGame.DailyBonusAndNotifications. A plain stand-in, no SessionM service: the SessionM component (on the
// scene's SessionM object) opens a session when enabled and closes it when disabled; actions are counted and
// printed; the portal prints a line, is presented, and is dismissed on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum SessionState { StartedOnline, Closed }

public enum ActivityType { Portal, Achievement }

public enum UserAction
{
	RewardAchievementButtonClicked,
	ClickedAchievementCoupon,
	OpenedCoupon,
	RewardBalanceBadgeButtonClicked,
	Banner,
	Badge,
	CouponWallet,
	CouponDialog
}

public interface IAchievementData
{
	string GetName();
	int GetMpointValue();
}

public class AchievementData : IAchievementData
{
	readonly string m_name;
	readonly int m_mpointValue;

	public AchievementData(string identifier, string importId, string instructions, string iconUrl, string action,
		string name, string message, string actionUrl, int mpointValue, bool isCustom, DateTime lastEarned,
		int timesEarned, int unclaimedCount, int limit)
	{
		m_name = name;
		m_mpointValue = mpointValue;
	}

	public string GetName() { return m_name; }
	public int GetMpointValue() { return m_mpointValue; }
}

public static class SessionMEventListener
{
	public static event Action<SessionState> NotifySessionStateChanged;
	public static event Action<int, string> NotifySessionError;
	public static event Action<ActivityType> NotifyActivityPresented;
	public static event Action<ActivityType> NotifyActivityDismissed;
	public static event Action<IDictionary<string, object>> NotifyUserInfoChanged;
	public static event Action<IAchievementData> NotifyUnclaimedAchievementDataUpdated;
	public static event Action<UserAction, IDictionary<string, object>> NotifyUserAction;

	internal static void SessionStateChanged(SessionState state) { if (NotifySessionStateChanged != null) NotifySessionStateChanged(state); }
	internal static void ActivityPresented(ActivityType type) { if (NotifyActivityPresented != null) NotifyActivityPresented(type); }
	internal static void ActivityDismissed(ActivityType type) { if (NotifyActivityDismissed != null) NotifyActivityDismissed(type); }
}

public class SessionM : MonoBehaviour
{
	static SessionM s_instance;
	readonly Dictionary<string, int> m_actions = new Dictionary<string, int>();

	/// <summary>The enabled SessionM component, or null when there is none.</summary>
	public static SessionM GetInstance() { return s_instance; }

	void OnEnable()
	{
		s_instance = this;
		StandInLater.Run(0f, () => SessionMEventListener.SessionStateChanged(SessionState.StartedOnline));
	}

	void OnDisable()
	{
		if (s_instance == this) s_instance = null;
		SessionMEventListener.SessionStateChanged(SessionState.Closed);
	}

	public void LogAction(string action) { LogAction(action, 1); }

	public void LogAction(string action, int count)
	{
		int total;
		m_actions.TryGetValue(action, out total);
		m_actions[action] = total + count;
		Console.WriteLine("[SessionM] action " + action + " x" + count);
	}

	public int GetUnclaimedAchievementCount() { return 0; }

	// The game's own achievement banner was shown, closed, or collected.
	public void NotifyPresented() { Console.WriteLine("[SessionM] achievement presented"); }
	public void NotifyDismissed() { Console.WriteLine("[SessionM] achievement dismissed"); }
	public void NotifyClaimed() { Console.WriteLine("[SessionM] achievement claimed"); }

	public void ShowPortal()
	{
		Console.WriteLine("[SessionM] portal shown");
		SessionMEventListener.ActivityPresented(ActivityType.Portal);
		StandInLater.Run(0f, () =>
		{
			Console.WriteLine("[SessionM] portal dismissed");
			SessionMEventListener.ActivityDismissed(ActivityType.Portal);
		});
	}
}
