using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the player's multiplier boosters: bought in the booster store, switched on in the booster
/// menu, and used up one per spin while on. At most one multiplier is on at a time; a spin's win is
/// multiplied by its factor (2, 3, 5 or 10). Stocks and the active one are kept in PlayerPrefs and
/// synced with the server as a dictionary.
/// </summary>
public class BoosterManager : MonoBehaviour
{
	private static BoosterManager _instance;

	public static BoosterManager Instance
	{
		get { return _instance; }
	}

	// PlayerPrefs: one quantity per multiplier type ("Booster_M_2x" ...), and the active type
	private const string PK_MULTIPLIER_QUANTITY = "Booster_{0}";
	private const string PK_ACTIVE_MULTIPLIER = "Booster_Active";
	// Booster data written before 1.4.3 on Android: quantities in MultiplierType order, comma separated
	private const string PK_ANDROID_BOOSTER_DATA = "BoosterData";
	// Server dictionary key for the active type (the quantities use the type names)
	private const string SK_ACTIVE_MULTIPLIER = "Active";
	private const int NO_ACTIVE_MULTIPLIER = -1;

	// Booster menu opened from the HUD booster button; inactive while closed
	public GameObject m_boosterMenuGO;
	// One entry per MultiplierType, in enum order: the button that switches it on, its count text
	// and the glow shown while it is on
	public MenuBoosterButton[] m_multiplierButtons;
	// "Buy" button of the menu, leads to the booster store
	public GameObject m_buyBoostersButtonGO;

	private List<Multiplier> m_multipliers = new List<Multiplier>();
	private Multiplier m_activeMultiplier;

	public List<Multiplier> GetMultiplierList
	{
		get { return m_multipliers; }
	}

	/// <summary>
	/// The multiplier that is on, or null.
	/// </summary>
	public Multiplier GetActiveMultiplerData
	{
		get { return m_activeMultiplier; }
	}

	void Awake()
	{
		if (null == _instance)
		{
			_instance = this;
			DontDestroyOnLoad(this);
			LoadBoosters();
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	void Start()
	{
		for (int i = 0; null != m_multiplierButtons && i < m_multiplierButtons.Length; i++)
		{
			MultiplierType type = (MultiplierType)i;
			if (null != m_multiplierButtons[i].btn)
			{
				m_multiplierButtons[i].btn.GetComponent<Button>().OnClick += () => OnMultiplierClick(type);
			}
		}
		if (null != m_buyBoostersButtonGO)
		{
			m_buyBoostersButtonGO.GetComponent<Button>().OnClick += OnBuyBoostersClick;
		}
		if (null != m_boosterMenuGO)
		{
			m_boosterMenuGO.SetActive(false);
		}
	}

	#region Booster menu
	/// <summary>
	/// Opens the menu when closed and closes it when open. SlotGame keeps the popup state.
	/// </summary>
	public void OpenCloseBoosterMenu()
	{
		bool open = !m_boosterMenuGO.activeSelf;
		ObsatixLogger.Log("BoosterManager::OpenCloseBoosterMenu() open=" + open);
		m_boosterMenuGO.SetActive(open);
		if (open)
		{
			UpdateMenuButtons();
		}
	}

	void UpdateMenuButtons()
	{
		for (int i = 0; null != m_multiplierButtons && i < m_multiplierButtons.Length && i < m_multipliers.Count; i++)
		{
			Multiplier multiplier = m_multipliers[i];
			if (null != m_multiplierButtons[i].Text)
			{
				m_multiplierButtons[i].Text.text = multiplier.Quantity.ToString();
			}
			if (null != m_multiplierButtons[i].glow_prefab)
			{
				m_multiplierButtons[i].glow_prefab.SetActive(multiplier == m_activeMultiplier);
			}
			if (null != m_multiplierButtons[i].btn)
			{
				m_multiplierButtons[i].btn.SendMessage("DisableButton", multiplier.Quantity <= 0);
			}
		}
	}

	/// <summary>
	/// Tapping a multiplier in stock switches it on (and any other off); tapping the one that is on
	/// switches it off. SlotGame then closes the menu and updates the HUD.
	/// </summary>
	void OnMultiplierClick(MultiplierType type)
	{
		Multiplier multiplier = GetMultipler(type);
		if (multiplier == m_activeMultiplier)
		{
			m_activeMultiplier = null;
		}
		else if (multiplier.Quantity > 0)
		{
			m_activeMultiplier = multiplier;
		}
		else
		{
			ObsatixLogger.Log("BoosterManager::OnMultiplierClick() no " + type + " left");
			return;
		}
		ObsatixLogger.Log("BoosterManager::OnMultiplierClick() active=" + ((null != m_activeMultiplier) ? m_activeMultiplier.Type.ToString() : "none"));
		SaveBoosters();
		UpdateMenuButtons();

		if (null != GameController.Instance && null != GameController.Instance.GameRefObject)
		{
			GameController.Instance.GameRefObject.SendMessage("OnBoosterActivated");
		}
	}

	void OnBuyBoostersClick()
	{
		if (null != GameController.Instance && null != GameController.Instance.GameRefObject)
		{
			GameController.Instance.GameRefObject.SendMessage("OnBuyBoosterClick");
		}
	}
	#endregion

	#region Balance
	public Multiplier GetMultipler(MultiplierType type)
	{
		return m_multipliers[(int)type];
	}

	public void AddMultiplier(MultiplierType type, int quantity)
	{
		GetMultipler(type).Quantity += quantity;
		SaveBoosters();
		ObsatixLogger.Log("BoosterManager::AddMultiplier() " + type + " +" + quantity + " = " + GetMultipler(type).Quantity);
	}

	public int GetTotalMultiplierBalance()
	{
		int total = 0;
		foreach (Multiplier multiplier in m_multipliers)
		{
			total += multiplier.Quantity;
		}
		return total;
	}

	public bool IsAnyMultiplierActive()
	{
		return null != m_activeMultiplier;
	}

	/// <summary>
	/// Called once per spin: returns the factor of the multiplier that is on and uses one of it, or
	/// 1 when none is on. The last use switches it off.
	/// </summary>
	public int GetActiveMultiplierFactorAndConsume()
	{
		if (null == m_activeMultiplier)
		{
			return 1;
		}

		int factor = GetMultiplierFactor(m_activeMultiplier.Type);
		m_activeMultiplier.Quantity--;
		if (m_activeMultiplier.Quantity <= 0)
		{
			m_activeMultiplier.Quantity = 0;
			m_activeMultiplier = null;
		}
		SaveBoosters();

		if (null != LevelManager.Instance)
		{
			LevelManager.Instance.reportGameXPEvent(XPEventType.PowerUpUsed);
		}
		return factor;
	}

	static int GetMultiplierFactor(MultiplierType type)
	{
		switch (type)
		{
			case MultiplierType.M_2x:
				return 2;
			case MultiplierType.M_3x:
				return 3;
			case MultiplierType.M_5x:
				return 5;
			case MultiplierType.M_10x:
				return 10;
		}
		return 1;
	}
	#endregion

	#region Save / load
	static int MultiplierTypeCount
	{
		get { return Enum.GetValues(typeof(MultiplierType)).Length; }
	}

	static string QuantityKey(MultiplierType type)
	{
		return string.Format(PK_MULTIPLIER_QUANTITY, type.ToString());
	}

	void LoadBoosters()
	{
		m_multipliers.Clear();
		for (int i = 0; i < MultiplierTypeCount; i++)
		{
			MultiplierType type = (MultiplierType)i;
			m_multipliers.Add(new Multiplier(type, PlayerPrefs.GetInt(QuantityKey(type), 0)));
		}

		m_activeMultiplier = null;
		int activeType = PlayerPrefs.GetInt(PK_ACTIVE_MULTIPLIER, NO_ACTIVE_MULTIPLIER);
		if (activeType >= 0 && activeType < m_multipliers.Count && m_multipliers[activeType].Quantity > 0)
		{
			m_activeMultiplier = m_multipliers[activeType];
		}
	}

	void SaveBoosters()
	{
		foreach (Multiplier multiplier in m_multipliers)
		{
			PlayerPrefs.SetInt(QuantityKey(multiplier.Type), multiplier.Quantity);
		}
		PlayerPrefs.SetInt(PK_ACTIVE_MULTIPLIER, (null != m_activeMultiplier) ? (int)m_activeMultiplier.Type : NO_ACTIVE_MULTIPLIER);
	}

	public Dictionary<string, object> GetBoostersDictionaryForServer()
	{
		Dictionary<string, object> retDict = new Dictionary<string, object>();
		foreach (Multiplier multiplier in m_multipliers)
		{
			retDict.Add(multiplier.Type.ToString(), multiplier.Quantity);
		}
		retDict.Add(SK_ACTIVE_MULTIPLIER, (null != m_activeMultiplier) ? (int)m_activeMultiplier.Type : NO_ACTIVE_MULTIPLIER);
		return retDict;
	}

	/// <summary>
	/// Saves the server copy to PlayerPrefs. With bAddToLocal the server quantities are added to the
	/// ones on this device (merging a guest's progress into the account) and the local active one is
	/// kept; otherwise the server copy replaces them. A missing key counts as 0.
	/// </summary>
	public static void ConvertServerDictionaryToBoosters(Dictionary<string, object> boosterDict, bool bAddToLocal)
	{
		ObsatixLogger.Log("BoosterManager::ConvertServerDictionaryToBoosters() add=" + bAddToLocal);
		for (int i = 0; i < MultiplierTypeCount; i++)
		{
			MultiplierType type = (MultiplierType)i;
			int serverQuantity = 0;
			if (boosterDict.ContainsKey(type.ToString()))
			{
				serverQuantity = Convert.ToInt32(boosterDict[type.ToString()]);
			}
			int localQuantity = bAddToLocal ? PlayerPrefs.GetInt(QuantityKey(type), 0) : 0;
			PlayerPrefs.SetInt(QuantityKey(type), localQuantity + serverQuantity);
		}

		if (!bAddToLocal)
		{
			int activeType = NO_ACTIVE_MULTIPLIER;
			if (boosterDict.ContainsKey(SK_ACTIVE_MULTIPLIER))
			{
				activeType = Convert.ToInt32(boosterDict[SK_ACTIVE_MULTIPLIER]);
			}
			PlayerPrefs.SetInt(PK_ACTIVE_MULTIPLIER, activeType);
		}

		if (null != _instance)
		{
			_instance.LoadBoosters();
		}
	}

	/// <summary>
	/// Moves booster data saved before 1.4.3 on Android to the per-type keys and deletes the old
	/// key. Does nothing when the old key is absent.
	/// </summary>
	public static void ConvertAndroidBoosterDataToCommonFormat()
	{
		if (!PlayerPrefs.HasKey(PK_ANDROID_BOOSTER_DATA))
		{
			return;
		}

		string[] quantities = PlayerPrefs.GetString(PK_ANDROID_BOOSTER_DATA).Split(',');
		for (int i = 0; i < MultiplierTypeCount && i < quantities.Length; i++)
		{
			int quantity = 0;
			if (!int.TryParse(quantities[i], out quantity))
			{
				ObsatixLogger.LogError("BoosterManager::ConvertAndroidBoosterDataToCommonFormat() bad quantity: " + quantities[i]);
			}
			PlayerPrefs.SetInt(QuantityKey((MultiplierType)i), quantity);
		}
		PlayerPrefs.DeleteKey(PK_ANDROID_BOOSTER_DATA);

		if (null != _instance)
		{
			_instance.LoadBoosters();
		}
	}

	public static void ResetBoosterPlayerPref()
	{
		for (int i = 0; i < MultiplierTypeCount; i++)
		{
			PlayerPrefs.DeleteKey(QuantityKey((MultiplierType)i));
		}
		PlayerPrefs.DeleteKey(PK_ACTIVE_MULTIPLIER);

		if (null != _instance)
		{
			_instance.LoadBoosters();
		}
	}
	#endregion
}
