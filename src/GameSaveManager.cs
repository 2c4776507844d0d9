using UnityEngine;
using System;
using System.Text;

/// <summary>
/// Singleton MonoBehaviour that keeps coin and candy balances in memory and mirrors them, along
/// with theme, version and flag values, into PlayerPrefs.
/// </summary>
public class GameSaveManager : MonoBehaviour
{
    private readonly string FIRST_LAUNCH = "FirstLaunch";
	private readonly string TOTAL_COINS = "TotalCoins";
	private readonly string TOTAL_CANDY = "TotalCandy";
	private readonly string THEME = "Theme";
	private readonly string FIRST_INSTALL_VERSION_NUMBER = "FirstInstallVersion";
	private const string VERSION_NUMBER = "GameCurrVersion";
	private readonly string GAME_LAST_UPGRADED_DATE = "Stats_LastUpgradedDate";
	private readonly string WELCOME_SCREEN_SHOWED = "WelcomeScreen";

	/// <summary>
	/// In-memory balances that only Init loads, so they read zero until the config fetch completes
	/// and Init has run.
	/// </summary>
	private long m_totalCoins;
	private long m_totalCandy;

	const string REMOVE_ADS = "RemoveAdsPurchased";

    /// <summary>
    /// Set by the first instance to wake; any later copy destroys itself in Awake.
    /// </summary>
    private static GameSaveManager _instance;
	
	
	public static string GetVersionNumberKey
	{
		get{return VERSION_NUMBER;}
	}

    /// <summary>
    /// Keeps one instance across scene loads: a second copy destroys its own GameObject, and the
    /// first is kept with DontDestroyOnLoad.
    /// </summary>
    void Awake()
    {
        ObsatixLogger.Log("GameSaveManager :: Awake() :: Scene = " + Application.loadedLevelName);
		if (null != _instance) 
		{
			GameObject.Destroy(gameObject);
		} 
		else
		{
			_instance = this;
			GameObject.DontDestroyOnLoad(this);
		}
    }

	void Start()
	{
		ObsatixLogger.Log ("GameSaveManager :: Start :: "+Time.time);
		// Init is deferred and polled because it reads starting balances from ConfigManager, which
		// must finish fetching first.
		Invoke ("CheckForConfigAndInit", 0.5f);
	}

	/// <summary>
	/// Retries every 0.2 seconds until the config fetch reports complete, then calls Init; there is
	/// no limit on retries.
	/// </summary>
	private void CheckForConfigAndInit()
	{
		ObsatixLogger.Log ("GameSaveManager::CheckForConfigAndInit() called. Checking isConfigFetchComplete "+Time.time);
		bool bConfigReady =ConfigManager.Instance.IsConfigFetchComplete ();
		if (bConfigReady)
		{
			ObsatixLogger.Log("GameSaveManager::CheckForConfigAndInit() bConfigReady = true. Saving defaults.... "+Time.time);
			Init();

		}
		else 
		{
			ObsatixLogger.Log ("GameSaveManager::CheckForConfigAndInit() - bConfigReady FALSE. Wait 0.2 sec "+Time.time);
			Invoke ("CheckForConfigAndInit", 0.2f);
		}
	}

    /// <summary>
    /// On first launch it seeds flags and starting balances; otherwise it loads the saved balances.
    /// It then compares the stored version with the current one to flag upgrades and run data
    /// migrations.
    /// </summary>
    public void Init()
    {
		ObsatixLogger.Log ("GameSaveManager :: Init :: Starting Bal :: "+ConfigManager.Instance.StartingBalance + " :: "+Time.time);
        // GetInt returns 0 for a missing key, so an absent FirstLaunch counts as a first launch.
        if ((PlayerPrefs.GetInt(FIRST_LAUNCH)) == 0)
        {
			PlayerPrefs.SetInt(FIRST_LAUNCH, 1);
			PlayerPrefs.SetInt(THEME, 0);
			PlayerPrefs.SetString(FIRST_INSTALL_VERSION_NUMBER, D88Utils.GetCurrentGameVersion());
			m_totalCoins = ConfigManager.Instance.StartingBalance;
			SaveCoins();
			m_totalCandy = ConfigManager.Instance.StartingCandyBalance;
			SaveCandy ();

			if(null != BranchManager.Instance)
			{
				BranchManager.Instance.BranchRegisterEventFirstLaunch();
			}
        }
		else 
		{
			m_totalCoins = 0;
			string valueStr = PlayerPrefs.GetString(TOTAL_COINS);  // decode the value now
			byte[] data = Convert.FromBase64String(valueStr);
			string decodedString =  System.Text.Encoding.Default.GetString(data);
			// The stored text has the form "Coins,<n>", so the number is the second field; for
			// example "Coins,250" splits into "Coins" and "250" and gives 250. A failed parse
			// leaves m_totalCoins at 0.
			string[] md = decodedString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			long.TryParse(md[1], out m_totalCoins);

			m_totalCandy = 0;
			// Saves without a candy key are seeded from the config starting value, which is
			// written back so later launches load it.
			if (PlayerPrefs.HasKey(TOTAL_CANDY))
			{
				string valueStr1 = PlayerPrefs.GetString(TOTAL_CANDY);  // decode the value now
				byte[] data1 = Convert.FromBase64String(valueStr1);
				string decodedString1 =  System.Text.Encoding.Default.GetString(data1);
				string[] md1 = decodedString1.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				long.TryParse(md1[1], out m_totalCandy);
			}
		else
			{
				m_totalCandy = ConfigManager.Instance.StartingCandyBalance;
				SaveCandy();
			}
		}

		// A missing version key means no version has been recorded, so the current version is
		// stored without running any migrations.
		if (PlayerPrefs.HasKey(VERSION_NUMBER))
		{
			string currVersion = PlayerPrefs.GetString(VERSION_NUMBER);
			if (String.Compare(currVersion, D88Utils.GetCurrentGameVersion(), StringComparison.InvariantCultureIgnoreCase) != 0) 
			{
				// Marks a new version only when the stored version is older than the what's-new
				// version, so upgrades past that point skip the flag.
				if (CompareVersions(currVersion, D88Utils.GetCurrentWhatsNewVersion()) < 0)
				{
					GameController.Instance.m_bIsNewVersion = true;
				}
				GameController.Instance.m_bRecalculateLevelOnStart = true;
				PlayerPrefs.SetString(GAME_LAST_UPGRADED_DATE, DateTime.Now.ToString());
				PlayerPrefs.SetString(VERSION_NUMBER, D88Utils.GetCurrentGameVersion());
				if (!PlayerPrefs.HasKey(FIRST_INSTALL_VERSION_NUMBER))
				{
					PlayerPrefs.SetString(FIRST_INSTALL_VERSION_NUMBER, "1.1.3"); //1.1.3 is the first version where DailyBonus Event was added
					TimeSpan TS1 = D88Utils.GetTimeDiffForStoredTimerString(GameStatsManager.Instance.GetFirstPlayedDate);
					if (0 == TS1.Days)
					{
						DailyBonus.reportInstallBonus();
					}
				}
				// Migrations run in ascending version order; a save from 1.4.2 runs both steps,
				// while one from 1.4.3 runs only the 1.4.4 step.
				if (CompareVersions(currVersion, "1.4.3") < 0)
				{
					ObsatixLogger.Log("GameSaveManager::Init() - Migrating Booster Store DATA from pre 1.4.3 to new format");
					BoosterManager.ConvertAndroidBoosterDataToCommonFormat();
				}
				if (CompareVersions(currVersion, "1.4.4") < 0)
				{
					ObsatixLogger.Log("GameSaveManager::Init() - Migrating DailyBonus PLAYERPREF Key Names from pre 1.4.4 to new names");
					DailyBonus.MigrateDailyBonusPrefKeys();
				}
			}
		}
		else 
		{
			PlayerPrefs.SetString(VERSION_NUMBER, D88Utils.GetCurrentGameVersion());
		}
	}

	/// <summary>
	/// Compares dotted versions numerically part by part, treating missing or non-numeric parts as
	/// 0: "1.4.10" against "1.4.9" gives 1, and "1.4" equals "1.4.0". Returns -1, 0 or 1.
	/// </summary>
	public static int CompareVersions(string a, string b)
	{
		string[] pa = a.Split('.');
		string[] pb = b.Split('.');
		int n = Math.Max(pa.Length, pb.Length);
		for (int i = 0; i < n; i++)
		{
			int va = 0;
			int vb = 0;
			if (i < pa.Length) int.TryParse(pa[i], out va);
			if (i < pb.Length) int.TryParse(pb[i], out vb);
			if (va != vb) return va < vb ? -1 : 1;
		}
		return 0;
	}

    /// <summary>
    /// Writes the balance as Base64 of "Coins,&lt;n&gt;", the format Init reads back; nothing is
    /// written when GameStatsManager reports IsHacker.
    /// </summary>
    private void SaveCoins()
    {
		if ((null != GameStatsManager.Instance) && (GameStatsManager.Instance.IsHacker))
		{
			return;
		}
		string valueToEncrypt = "Coins,"+ m_totalCoins;
		byte[] data = System.Text.Encoding.Default.GetBytes(valueToEncrypt);
		string base64encodedString = Convert.ToBase64String(data);
		PlayerPrefs.SetString(TOTAL_COINS, base64encodedString);
    }
	
	private void SaveCandy()
	{
		if ((null != GameStatsManager.Instance) && (GameStatsManager.Instance.IsHacker))
		{
			return;
		}
		string valueToEncrypt = "Candy," + m_totalCandy;
		byte[] data = System.Text.Encoding.Default.GetBytes(valueToEncrypt);
		string base64encodedString = Convert.ToBase64String(data);
		PlayerPrefs.SetString(TOTAL_CANDY, base64encodedString);
	}
	
	public int WelcomeScreenShowed
	{
		get
		{
			return PlayerPrefs.GetInt(WELCOME_SCREEN_SHOWED);
		}
		set{ PlayerPrefs.SetInt(WELCOME_SCREEN_SHOWED, value);}
	}

	public string FirstInstallVersion
	{
		get{ return PlayerPrefs.GetString(FIRST_INSTALL_VERSION_NUMBER);}
	}

	public long TotalCoins
	{
		get { return m_totalCoins; }
		set 
		{
			m_totalCoins = value;
			// Negative totals are clamped to 0 before saving; TotalCandy has no such clamp.
			if (m_totalCoins < 0) 
			{
				m_totalCoins = 0;
			}
			SaveCoins(); 
		}
	}

	public long TotalCandy
	{
		get{return m_totalCandy; }
		set 
		{
			m_totalCandy = value; 
			SaveCandy();
		}
	}
	
	/// <summary>
	/// Stored as the enum's integer value, so a missing key reads back as the member with value 0.
	/// </summary>
	public Theme Theme
	{
		get
		{
			return (Theme) PlayerPrefs.GetInt(THEME);
		}
		set
		{
			PlayerPrefs.SetInt(THEME, (int)value);
		}
	}
	
	public static GameSaveManager Instance
	{
		get
		{
			return _instance;
		}
	}

	public bool RemoveAdsPurchased
	{
		get
		{
			// Only the exact string "true" counts as purchased; a missing key reads as false.
			if (PlayerPrefs.GetString(REMOVE_ADS) == "true")
				return true;
			else
				return false;
		}
		set
		{
			if(value)
			{
				PlayerPrefs.SetString(REMOVE_ADS, "true");
			}
			else
			{
				PlayerPrefs.SetString(REMOVE_ADS, "false");
			}
		}
	}
}
