using UnityEngine;

public class HelpPopup : MonoBehaviour
{
    public TextMesh m_versionNo;
    public TextMesh m_copyRight;

	void Start()
	{
		m_versionNo.text = "v" + D88Utils.GetCurrentGameVersion();
		m_copyRight.text = string.Format("©{0} Obsatix Games", System.DateTime.Now.Year);
	}

	void OnTutorialClick()
	{
		if(null != GameController.Instance)
		{
			GameController.Instance.StartTutorial();
		}
	}

	void OnSupportClick()
	{
        string email = "support@obsatix.example";

        string platformString = "N.A";

#if UNITY_IOS
        platformString = "iOS";
#elif UNITY_ANDROID
        platformString = "Android";
#endif
        string subject = "Support Query - Carnival Slots " + platformString;
        string subjectEscaped = WWW.EscapeURL(subject).Replace("+","%20");
        string text = "Type your query or concern here:";

        text += "\n\n\n\n\n\n\n\nNote: Below information may be needed for troubleshooting purposes. Please do not change below this line\n";
        text += "———————————————————————————\n";
        text += "App Name: Carnival Slots " + platformString + System.Environment.NewLine;
        text += "Version: " + D88Utils.GetCurrentGameVersion() + System.Environment.NewLine;

        if(string.IsNullOrEmpty(GPServicesManager.Instance.GPSDisplayName))
		{
            text += "GPS User Id: " + GPServicesManager.Instance.GPSUserId + System.Environment.NewLine;
        }
        else
        {
            text += "GPS User Id: " + GPServicesManager.Instance.GPSUserId + " | " + GPServicesManager.Instance.GPSDisplayName + System.Environment.NewLine;
        }

		text += "Coins: " + GameSaveManager.Instance.TotalCoins + System.Environment.NewLine;
		text += "Candy: " + GameSaveManager.Instance.TotalCandy + System.Environment.NewLine;

		text += "Level: " + LevelManager.Instance.CurrentLevel + " (XP: " + 
			LevelManager.Instance.TotalXP + ")  Tier: " + 
				LevelManager.Instance.CurrentTier + System.Environment.NewLine;

		text += "Total Sessions: " + GameStatsManager.Instance.GetOverallStats()._sessionCount + System.Environment.NewLine;
		text += "Total Spins: " + GameStatsManager.Instance.GetOverallStats()._spinsCount + System.Environment.NewLine;
		text += "Total Jackpots: " + GameStatsManager.Instance.GetOverallStats()._jackpots + System.Environment.NewLine;
		text += "First Played: " + GetLongFormatTime(GameStatsManager.Instance.GetFirstPlayedDate) + System.Environment.NewLine;
		text += "Last Played: " + GetLongFormatTime(GameStatsManager.Instance.GetLastPlayedDate) + System.Environment.NewLine;

		text += "IAPs: " + string.Format("TC:{0} TA:{1} CC:{2} CA:{3}", 
			GameStatsManager.Instance.GetOverallStats()._iAPPurchasesCount, 
			GameStatsManager.Instance.GetOverallStats()._iAPPurchasesAmt, 
			GameStatsManager.Instance.GetOverallStats()._iAPCandyPurchasesCount, 
			GameStatsManager.Instance.GetOverallStats()._iAPCandyPurchasesAmt) + System.Environment.NewLine;

        text += "Device Model: " + SystemInfo.deviceModel + System.Environment.NewLine;
        text += "OS: " + SystemInfo.operatingSystem + System.Environment.NewLine;
        text += "Device Id: " + SystemInfo.deviceUniqueIdentifier + System.Environment.NewLine;
        text += "System Memory: " + SystemInfo.systemMemorySize + System.Environment.NewLine;

        string bodyEscaped = WWW.EscapeURL(text).Replace("+","%20");

        Application.OpenURL("mailto:" + email + "?subject=" + subjectEscaped + "&body=" + bodyEscaped);

		Flurry.logEvent("Support Email Dialog");
		if(null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogScreen("Support Email Dialog");
		}
    }

	string GetLongFormatTime(string timeString)
	{
		if(string.IsNullOrEmpty(timeString))
		{
			return System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
		}

        string timeValue = string.Empty;
        System.DateTime date = System.DateTime.MinValue;
        System.DateTime.TryParse(timeString, out date);

        timeValue = date.ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

        return timeValue;
	}
}
