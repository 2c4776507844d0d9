using UnityEngine;

/// <summary>
/// The profile popup opened from the HUD profile button: shows the player's name and level.
/// SlotGame keeps the popup state; this only shows and hides the popup object.
/// </summary>
public class ProfileManager : MonoBehaviour
{
	private static ProfileManager _instance;

	public static ProfileManager Instance
	{
		get { return _instance; }
	}

	// Popup root, inactive while closed
	public GameObject m_profilePopupGO;
	public TextMesh m_playerNameText;
	public TextMesh m_levelText;

	private const string GUEST_NAME = "Guest";

	void Awake()
	{
		_instance = this;
	}

	public void OpenProfilePopup()
	{
		ObsatixLogger.Log("ProfileManager::OpenProfilePopup()");
		if (null != m_playerNameText)
		{
			bool isLoggedIn = (null != GPServicesManager.Instance) && GPServicesManager.Instance.IsLoggedIn
				&& !string.IsNullOrEmpty(GPServicesManager.Instance.GPSDisplayName);
			m_playerNameText.text = isLoggedIn ? GPServicesManager.Instance.GPSDisplayName : GUEST_NAME;
		}
		if (null != m_levelText && null != LevelManager.Instance)
		{
			m_levelText.text = "LEVEL " + LevelManager.Instance.CurrentLevel;
		}
		m_profilePopupGO.SetActive(true);
	}

	public void CloseProfilePopup()
	{
		ObsatixLogger.Log("ProfileManager::CloseProfilePopup()");
		m_profilePopupGO.SetActive(false);
	}
}
