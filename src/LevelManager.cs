using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Player level, XP and tier. Game events earn XP by the tier's TierXP table; after each spin
/// CheckLevelData raises the level while the XP reaches the next level, credits the level's coins
/// and candy (scaled by the tier multipliers), unlocks the machine mapped to that level and asks
/// SlotGame to show the level-up popup. The tier follows the level (Tier1..Tier5) unless the VIP
/// tier was bought. Kept in PlayerPrefs LEVEL, XP, TIER and LEVEL_HISTORY.
/// </summary>
public class LevelManager : MonoBehaviour
{
	private const string LEVEL = "LEVEL";
	private const string XP = "XP";
	private const string TIER = "TIER";
	private const string LEVEL_HISTORY = "LEVEL_HISTORY";

	// LEVEL_HISTORY holds "level=date" entries, one a level-up, separated by ','.
	private const char HISTORY_SEPARATOR = ',';
	private const string HISTORY_DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

	private const int MAX_LEVEL = 100;
	// XP needed to reach level L is XP_PER_LEVEL_STEP * L * (L - 1) / 2: 100 for level 2, 300 for 3...
	private const int XP_PER_LEVEL_STEP = 100;

	// Level reward before the tier multipliers: coins per level reached, candy every level plus a
	// bonus every 5th level.
	private const int REWARD_COINS_PER_LEVEL = 500;
	private const int REWARD_CANDY = 1;
	private const int REWARD_CANDY_BONUS = 5;
	private const int REWARD_CANDY_BONUS_EVERY = 5;

	private const int VIP_TIER_MULTIPLIER = 10;

	// First level of Tier2..Tier5.
	private static readonly int[] TIER_START_LEVELS = { 10, 25, 45, 70 };

	// Level at which each machine unlocks, by Theme index.
	private static readonly int[] MACHINE_UNLOCK_LEVELS = { 1, 3, 5, 8, 11, 14, 17, 20, 24, 28, 32, 36 };

	public GameObject m_levelUpPopupGO;
	public GameObject m_levelInfoPopupGO;

	private static LevelManager _instance;

	private int m_currentLevel;
	private int m_totalXP;
	private PlayerLevelTier m_currentTier;

	private LevelInfo[] m_levelInfo;
	private Dictionary<PlayerLevelTier, TierXP> m_tierXP;

	private bool m_levelUpDisplayPending;
	// What the level-up popup shows: the rewards of the level-ups since it was last closed.
	private int m_rewardCoinsToShow;
	private int m_rewardCandyToShow;
	private Theme m_unlockedThemeToShow = Theme.Count;

	public static LevelManager Instance
	{
		get { return _instance; }
	}

	public int CurrentLevel
	{
		get { return m_currentLevel; }
		set
		{
			m_currentLevel = Math.Min(Math.Max(value, 1), MAX_LEVEL);
			PlayerPrefs.SetInt(LEVEL, m_currentLevel);
			UpdateLevelBar();
		}
	}

	public int TotalXP
	{
		get { return m_totalXP; }
		set
		{
			m_totalXP = Math.Max(0, value);
			PlayerPrefs.SetInt(XP, m_totalXP);
			UpdateLevelBar();
		}
	}

	public PlayerLevelTier CurrentTier
	{
		get { return m_currentTier; }
		set
		{
			m_currentTier = value;
			PlayerPrefs.SetInt(TIER, (int)m_currentTier);
		}
	}

	void Awake()
	{
		_instance = this;
		InitLevelTables();

		m_currentLevel = Math.Min(Math.Max(PlayerPrefs.GetInt(LEVEL, 1), 1), MAX_LEVEL);
		m_totalXP = Math.Max(0, PlayerPrefs.GetInt(XP));
		m_currentTier = (PlayerLevelTier)PlayerPrefs.GetInt(TIER);
		if (m_currentTier != PlayerLevelTier.TierVIP)
		{
			m_currentTier = GetTierForLevel(m_currentLevel);
		}
		ObsatixLogger.Log("LevelManager::Awake - Level: " + m_currentLevel + " XP: " + m_totalXP + " Tier: " + m_currentTier);
	}

	void Start()
	{
		UpdateLevelBar();
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	void InitLevelTables()
	{
		m_tierXP = new Dictionary<PlayerLevelTier, TierXP>();
		//                                             spin  big  mega  jackpot power  iap$ video social
		m_tierXP[PlayerLevelTier.Tier1] = new TierXP(10, 50, 100, 250, 25, 100, 25, 50);
		m_tierXP[PlayerLevelTier.Tier2] = new TierXP(15, 75, 150, 375, 40, 150, 40, 75);
		m_tierXP[PlayerLevelTier.Tier3] = new TierXP(20, 100, 200, 500, 50, 200, 50, 100);
		m_tierXP[PlayerLevelTier.Tier4] = new TierXP(25, 125, 250, 625, 60, 250, 60, 125);
		m_tierXP[PlayerLevelTier.Tier5] = new TierXP(30, 150, 300, 750, 75, 300, 75, 150);
		m_tierXP[PlayerLevelTier.TierVIP] = new TierXP(40, 200, 400, 1000, 100, 400, 100, 200);

		m_levelInfo = new LevelInfo[MAX_LEVEL + 1];
		for (int level = 1; level <= MAX_LEVEL; level++)
		{
			LevelInfo info = new LevelInfo();
			info.xpRequired = XP_PER_LEVEL_STEP * level * (level - 1) / 2;
			info.tier = GetTierForLevel(level);
			info.reward = new LevelUpReward();
			info.reward.coins = REWARD_COINS_PER_LEVEL * level;
			info.reward.candy = (level % REWARD_CANDY_BONUS_EVERY == 0) ? REWARD_CANDY_BONUS : REWARD_CANDY;
			m_levelInfo[level] = info;
		}
		for (int theme = 0; theme < MACHINE_UNLOCK_LEVELS.Length; theme++)
		{
			int level = MACHINE_UNLOCK_LEVELS[theme];
			if (level > 1)
			{
				m_levelInfo[level].reward.unlockThemeIndex = (Theme)theme;
			}
		}
	}

	static PlayerLevelTier GetTierForLevel(int level)
	{
		PlayerLevelTier tier = PlayerLevelTier.Tier1;
		for (int i = 0; i < TIER_START_LEVELS.Length; i++)
		{
			if (level >= TIER_START_LEVELS[i])
			{
				tier = (PlayerLevelTier)(i + 1);
			}
		}
		return tier;
	}

	#region XP
	public void reportGameXPEvent(XPEventType eventType)
	{
		reportGameXPEvent(eventType, 1f);
	}

	/// <summary>
	/// Adds the XP the current tier gives for the event; for IAPSuccess, value is the amount paid and
	/// the XP is per unit of it. The level itself is checked by CheckLevelData after the spin.
	/// </summary>
	public void reportGameXPEvent(XPEventType eventType, float value)
	{
		TierXP tierXP = m_tierXP[m_tierXP.ContainsKey(m_currentTier) ? m_currentTier : PlayerLevelTier.Tier1];
		int xp = 0;
		switch (eventType)
		{
			case XPEventType.ReelSpin: xp = tierXP.REEL_SPIN; break;
			case XPEventType.BigWin: xp = tierXP.BIG_WIN; break;
			case XPEventType.MegaWin: xp = tierXP.MEGA_WIN; break;
			case XPEventType.JackPot: xp = tierXP.JACKPOT; break;
			case XPEventType.PowerUpUsed: xp = tierXP.POWERUP_USED; break;
			case XPEventType.IAPSuccess: xp = (int)Math.Round(tierXP.IAP_SUCCESS * value); break;
			case XPEventType.WatchVideo_CB: xp = tierXP.WATCH_VIDEO; break;
			case XPEventType.FBLike:
			case XPEventType.TwitterFollow:
			case XPEventType.RateUs: xp = tierXP.SOCIAL_ACTION; break;
		}

		TotalXP = m_totalXP + xp;
		ObsatixLogger.Log("LevelManager::reportGameXPEvent - " + eventType + " +" + xp + " XP. Total XP: " + m_totalXP);
	}

	/// <summary>
	/// Raises the level while the XP reaches the next one, then has the level-up popup shown (or
	/// kept pending until SlotGame can show it).
	/// </summary>
	public void CheckLevelData()
	{
		bool bLevelUp = false;
		while (m_currentLevel < MAX_LEVEL && m_totalXP >= m_levelInfo[m_currentLevel + 1].xpRequired)
		{
			LevelUp();
			bLevelUp = true;
		}

		if (bLevelUp)
		{
			SaveLevelData();
		}

		if (bLevelUp || m_levelUpDisplayPending)
		{
			SlotGame slotGame = GetSlotGame();
			m_levelUpDisplayPending = (null == slotGame) || !slotGame.CheckAndDisplayLevelUpPopup();
		}
		UpdateLevelBar();
	}

	void LevelUp()
	{
		m_currentLevel++;
		if (m_currentTier != PlayerLevelTier.TierVIP)
		{
			m_currentTier = m_levelInfo[m_currentLevel].tier;
		}

		LevelUpReward reward = m_levelInfo[m_currentLevel].reward;
		int coins = reward.coins * GetCoinsRewardMultiplierByTier();
		int candy = reward.candy * GetCandyRewardMultiplierByTierLow();
		GameSaveManager.Instance.TotalCoins += coins;
		GameSaveManager.Instance.TotalCandy += candy;
		m_rewardCoinsToShow += coins;
		m_rewardCandyToShow += candy;

		if (reward.unlockThemeIndex != Theme.Count)
		{
			LobbyScreen lobby = GetLobbyScreen();
			if (null != lobby && lobby.UnlockMachineWithNoPopup(reward.unlockThemeIndex))
			{
				m_unlockedThemeToShow = reward.unlockThemeIndex;
			}
		}

		AddLevelHistory(m_currentLevel);
		ObsatixLogger.Log("LevelManager::LevelUp - Level: " + m_currentLevel + " Tier: " + m_currentTier + " Reward coins: " + coins + " candy: " + candy);

		if (null != ThemeSpecificHandler.Instance)
		{
			ThemeSpecificHandler.Instance.reportGameEvent(GameEventType.LevelUp);
		}

		Flurry.logEvent("Level Up", new Dictionary<string, string>() { { "Level", m_currentLevel.ToString() } });
		if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
				.SetEventCategory("Level")
				.SetEventAction("Level Up")
				.SetEventLabel("Level " + m_currentLevel));
		}
	}

	public void SaveLevelData()
	{
		PlayerPrefs.SetInt(LEVEL, m_currentLevel);
		PlayerPrefs.SetInt(XP, m_totalXP);
		PlayerPrefs.SetInt(TIER, (int)m_currentTier);
		UpdateLevelBar();
	}

	public string GetLevelHistory()
	{
		return PlayerPrefs.GetString(LEVEL_HISTORY);
	}

	void AddLevelHistory(int level)
	{
		string history = GetLevelHistory();
		string entry = level + "=" + DateTime.Now.ToString(HISTORY_DATE_FORMAT);
		history = string.IsNullOrEmpty(history) ? entry : history + HISTORY_SEPARATOR + entry;
		PlayerPrefs.SetString(LEVEL_HISTORY, history);
	}
	#endregion

	#region TIER
	public int GetCoinsRewardMultiplierByTier()
	{
		switch (m_currentTier)
		{
			case PlayerLevelTier.Tier2: return 2;
			case PlayerLevelTier.Tier3: return 3;
			case PlayerLevelTier.Tier4: return 4;
			case PlayerLevelTier.Tier5: return 5;
			case PlayerLevelTier.TierVIP: return GetVIPTierMultiplier();
		}
		return 1;
	}

	public int GetCandyRewardMultiplierByTierLow()
	{
		switch (m_currentTier)
		{
			case PlayerLevelTier.Tier3:
			case PlayerLevelTier.Tier4: return 2;
			case PlayerLevelTier.Tier5:
			case PlayerLevelTier.TierVIP: return 3;
		}
		return 1;
	}

	public int GetVIPTierMultiplier()
	{
		return VIP_TIER_MULTIPLIER;
	}

	public void OnVIPTierPurchased(bool bSuccess)
	{
		ObsatixLogger.Log("LevelManager::OnVIPTierPurchased - success: " + bSuccess);
		if (bSuccess)
		{
			CurrentTier = PlayerLevelTier.TierVIP;
		}
	}

	public Dictionary<int, int> GetMachineUnlockLevelMap()
	{
		Dictionary<int, int> machineUnlockLevelMap = new Dictionary<int, int>();
		for (int theme = 0; theme < MACHINE_UNLOCK_LEVELS.Length; theme++)
		{
			machineUnlockLevelMap[theme] = MACHINE_UNLOCK_LEVELS[theme];
		}
		return machineUnlockLevelMap;
	}
	#endregion

	#region POPUPS
	public void SetLevelUpDisplayPending()
	{
		m_levelUpDisplayPending = true;
	}

	/// <summary>
	/// Shows the level reached and the rewards credited since the popup was last closed. SlotGame
	/// has already set its popup state.
	/// </summary>
	public void DisplayLevelUpPopup()
	{
		m_levelUpDisplayPending = false;
		if (null == m_levelUpPopupGO)
		{
			return;
		}

		m_levelUpPopupGO.SetActive(true);
		SetChildText(m_levelUpPopupGO, "LevelText", "LEVEL " + m_currentLevel);
		SetChildText(m_levelUpPopupGO, "CoinsText", D88Utils.GetFormattedCurrency((long)m_rewardCoinsToShow));
		SetChildText(m_levelUpPopupGO, "CandyText", m_rewardCandyToShow.ToString());
		SetChildText(m_levelUpPopupGO, "TierText", GetTierName());
		SetChildText(m_levelUpPopupGO, "UnlockText", (m_unlockedThemeToShow != Theme.Count) ?
			m_unlockedThemeToShow.ToString().Replace("_", " ") + " Unlocked!" : string.Empty);

		if (null != AudioManager.Instance)
		{
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.Applause_WithPopup);
		}
	}

	/// <summary>
	/// Closes the level-up popup: the balances count up to the credited rewards, SlotGame clears
	/// its popup, and a machine unlocked by the level is announced.
	/// </summary>
	public void CloseRewardPopup()
	{
		if (null != m_levelUpPopupGO)
		{
			m_levelUpPopupGO.SetActive(false);
		}

		SlotGame slotGame = GetSlotGame();
		if (null != slotGame)
		{
			if (m_rewardCoinsToShow > 0)
			{
				slotGame.SendMessage("UpdateTotalCoinsTextWithAnimation", m_rewardCoinsToShow);
			}
			if (m_rewardCandyToShow > 0)
			{
				slotGame.SendMessage("UpdateTotalCandyTextWithAnimation", m_rewardCandyToShow);
			}
			slotGame.SendMessage("OnLevelUpPopupClosed");
		}
		m_rewardCoinsToShow = 0;
		m_rewardCandyToShow = 0;

		if (m_unlockedThemeToShow != Theme.Count)
		{
			m_unlockedThemeToShow = Theme.Count;
			LobbyScreen lobby = GetLobbyScreen();
			if (null != lobby)
			{
				lobby.ShowUnlockMachinePopUp();
			}
		}
	}

	public void DisplayLevelInfoPopup()
	{
		SlotGame slotGame = GetSlotGame();
		if (null != slotGame)
		{
			slotGame.SendMessage("EnablePopup", PopUpType.LevelInfoPopup);
		}
		if (null == m_levelInfoPopupGO)
		{
			return;
		}

		m_levelInfoPopupGO.SetActive(true);
		SetChildText(m_levelInfoPopupGO, "LevelText", "LEVEL " + m_currentLevel);
		SetChildText(m_levelInfoPopupGO, "XPText", GetXPProgressText());
		SetChildText(m_levelInfoPopupGO, "TierText", GetTierName());
		SetChildText(m_levelInfoPopupGO, "MultiplierText", "Coin Rewards x" + GetCoinsRewardMultiplierByTier() +
			"  Candy Rewards x" + GetCandyRewardMultiplierByTierLow());

		if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogScreen("Level Info Screen");
		}
	}

	public void CloseLevelInfoPopup()
	{
		if (null != m_levelInfoPopupGO)
		{
			m_levelInfoPopupGO.SetActive(false);
		}

		SlotGame slotGame = GetSlotGame();
		if (null != slotGame)
		{
			slotGame.SendMessage("OnLevelInfoPopupClosed");
		}
	}

	/// <summary>
	/// The level bar on SlotGame's HUD shows the level and the XP towards the next one.
	/// </summary>
	void UpdateLevelBar()
	{
		SlotGame slotGame = GetSlotGame();
		if (null == slotGame || null == slotGame.m_levelInfoBarHUDGO)
		{
			return;
		}
		SetChildText(slotGame.m_levelInfoBarHUDGO, "LevelText", "LVL " + m_currentLevel);
		SetChildText(slotGame.m_levelInfoBarHUDGO, "XPText", GetXPProgressText());
	}

	string GetXPProgressText()
	{
		if (m_currentLevel >= MAX_LEVEL)
		{
			return "XP " + m_totalXP;
		}
		return "XP " + m_totalXP + " / " + m_levelInfo[m_currentLevel + 1].xpRequired;
	}

	string GetTierName()
	{
		return (m_currentTier == PlayerLevelTier.TierVIP) ? "VIP" : "Tier " + ((int)m_currentTier + 1);
	}

	static void SetChildText(GameObject parent, string childName, string text)
	{
		Transform child = parent.transform.FindChild(childName);
		if (null == child)
		{
			return;
		}
		TextMesh textMesh = child.GetComponent<TextMesh>();
		if (null != textMesh)
		{
			textMesh.text = text;
		}
	}
	#endregion

	static SlotGame GetSlotGame()
	{
		if (null == GameController.Instance || null == GameController.Instance.GameRefObject)
		{
			return null;
		}
		return GameController.Instance.GameRefObject.GetComponent<SlotGame>();
	}

	static LobbyScreen GetLobbyScreen()
	{
		SlotGame slotGame = GetSlotGame();
		if (null == slotGame || null == slotGame.m_lobbyPopupGO)
		{
			return null;
		}
		return slotGame.m_lobbyPopupGO.GetComponent<LobbyScreen>();
	}
}
