using UnityEngine;
using System;

/// <summary>
/// The HUD bonus on the bonus bar: a countdown (ConfigManager.GetHUDBonusTimer) after which the
/// Collect button pays the HUD bonus coins and candy from the config, scaled by the player's tier.
/// While the countdown runs, the Collect button is hidden and the earn-candy button opens the Earn
/// Candy popup instead. The last collect time is kept in PlayerPrefs, so the countdown goes on
/// while the game is closed; the first bonus is ready at once.
/// </summary>
public class BonusManager : MonoBehaviour
{
	private static BonusManager _instance;

	public static BonusManager Instance
	{
		get { return _instance; }
	}

	private const string PK_HUD_BONUS_COLLECT_TIME = "HUDBonusCollectTime";
	private const string EARN_CANDY_FEATURE = "invite-hudbonus";

	// True while the countdown runs and the bonus can't be collected yet
	public bool isTimerRuning;

	// Buttons on the HUD bonus bar (SlotGame enables and disables them with DisableButton)
	public GameObject m_bonusCollectButtonGO;
	public GameObject m_candyEarButtonGO;
	// Countdown text
	public TextMesh m_timerText;

	// Countdown length, read from the config at start and at each collect
	private TimeSpan m_bonusTimer;

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		m_bonusCollectButtonGO.GetComponent<Button>().OnClick += OnCollectBonusClick;
		m_candyEarButtonGO.GetComponent<Button>().OnClick += OnEarnCandyClick;
		m_bonusTimer = ConfigManager.Instance.GetHUDBonusTimer();
		isTimerRuning = GetTimeLeft() > TimeSpan.Zero;
		ShowButtons();
	}

	void Update()
	{
		TimeSpan timeLeft = GetTimeLeft();
		bool running = timeLeft > TimeSpan.Zero;
		if (null != m_timerText)
		{
			m_timerText.text = running ? D88Utils.GetTimeDurationAsString(timeLeft) : string.Empty;
		}
		if (running != isTimerRuning)
		{
			isTimerRuning = running;
			ShowButtons();
		}
	}

	TimeSpan GetTimeLeft()
	{
		TimeSpan elapsed = D88Utils.GetTimeDiffForStoredTimerKey(PK_HUD_BONUS_COLLECT_TIME);
		return (elapsed < m_bonusTimer) ? m_bonusTimer - elapsed : TimeSpan.Zero;
	}

	void ShowButtons()
	{
		m_bonusCollectButtonGO.SetActive(!isTimerRuning);
		m_candyEarButtonGO.SetActive(isTimerRuning);
	}

	void OnCollectBonusClick()
	{
		if (isTimerRuning)
		{
			return;
		}

		int coins = ConfigManager.Instance.GetHUDBonusCoinsAmount() * LevelManager.Instance.GetCoinsRewardMultiplierByTier();
		int candy = ConfigManager.Instance.GetHUDBonusCandyAmount() * LevelManager.Instance.GetCandyRewardMultiplierByTierLow();
		ObsatixLogger.Log("BonusManager::OnCollectBonusClick() coins=" + coins + " candy=" + candy);

		PlayerPrefs.SetString(PK_HUD_BONUS_COLLECT_TIME, DateTime.Now.ToString());
		m_bonusTimer = ConfigManager.Instance.GetHUDBonusTimer();
		isTimerRuning = true;
		ShowButtons();

		GameObject slotGameGO = GameController.Instance.GameRefObject;
		if (coins > 0)
		{
			GameSaveManager.Instance.TotalCoins += coins;
			if (null != slotGameGO)
			{
				slotGameGO.SendMessage("UpdateTotalCoinsTextWithAnimation", coins);
			}
		}
		if (candy > 0)
		{
			GameSaveManager.Instance.TotalCandy += candy;
			GameStatsManager.Instance.UpdateCandyEarned(candy);
			if (null != slotGameGO)
			{
				slotGameGO.SendMessage("UpdateTotalCandyTextWithAnimation", candy);
			}
		}
	}

	void OnEarnCandyClick()
	{
		if (GameController.Instance.CurrentGameState != GameState.Started || null == GameController.Instance.GameRefObject)
		{
			return;
		}
		GameController.Instance.GameRefObject.GetComponent<SlotGame>().ShowEarnCandyPopup(EARN_CANDY_FEATURE);
	}
}
