using UnityEngine;

/// <summary>
/// The Fyber offer wall: the player completes offers there and earns candy, which Fyber's virtual
/// currency server holds until the game asks for it. RequestCoins asks for what was earned since
/// the last request; it is credited to the candy balance and shown on the slot game's HUD (the
/// object set with SetRefGO). The offer wall asks on its own when it closes.
/// </summary>
public class FyberManager : MonoBehaviour
{
	private static FyberManager _instance;

	public static FyberManager Instance
	{
		get { return _instance; }
	}

	// Virtual currency that the offer wall pays in
	private const string CANDY_CURRENCY = "candy";

	private GameObject m_refGO;
	private bool m_isStarted;

	void Awake()
	{
		if (null == _instance)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// The slot game object that shows the candy balance, or null outside the slot game scene.
	/// </summary>
	public void SetRefGO(GameObject refGO)
	{
		m_refGO = refGO;
	}

	public void StartFyber()
	{
		if (m_isStarted)
		{
			return;
		}
		m_isStarted = true;
		ObsatixLogger.Log("FyberManager::StartFyber()");
		FyberPluginMonoBehaviour.PluginInstance.OnOfferWallClosed += OnOfferWallClosed;
		FyberPluginMonoBehaviour.PluginInstance.OnVirtualCurrencyResponseReceived += OnVirtualCurrencyResponse;
		FyberPluginMonoBehaviour.PluginInstance.OnVirtualCurrencyErrorReceived += OnVirtualCurrencyError;
		FyberPluginMonoBehaviour.PluginInstance.StartSDK(GameConstants.SP_APP_ID, SystemInfo.deviceUniqueIdentifier, GameConstants.SP_SECRET_TOKEN);
	}

	public void LaunchOfferWall(string currencyName)
	{
		if (!m_isStarted)
		{
			ObsatixLogger.LogWarning("FyberManager::LaunchOfferWall() Fyber not started");
			return;
		}
		ObsatixLogger.Log("FyberManager::LaunchOfferWall() " + currencyName);
		FyberPluginMonoBehaviour.PluginInstance.ShowOfferWall(currencyName);
	}

	public void RequestCoins(string currencyId)
	{
		if (!m_isStarted)
		{
			ObsatixLogger.LogWarning("FyberManager::RequestCoins() Fyber not started");
			return;
		}
		FyberPluginMonoBehaviour.PluginInstance.RequestVirtualCurrency(currencyId);
	}

	void OnOfferWallClosed(string status)
	{
		ObsatixLogger.Log("FyberManager::OnOfferWallClosed() " + status);
		RequestCoins(CANDY_CURRENCY);
	}

	/// <summary>
	/// deltaOfCoins is what was earned since the last request, so each amount is credited once.
	/// </summary>
	void OnVirtualCurrencyResponse(string currencyId, double deltaOfCoins)
	{
		int candy = (int)deltaOfCoins;
		ObsatixLogger.Log("FyberManager::OnVirtualCurrencyResponse() " + currencyId + " delta=" + candy);
		if (candy <= 0)
		{
			return;
		}

		GameSaveManager.Instance.TotalCandy += candy;
		GameStatsManager.Instance.UpdateCandyEarned(candy);
		if (null != m_refGO)
		{
			m_refGO.SendMessage("UpdateTotalCandyTextWithAnimation", candy);
		}
		Toast.GetInstance.ShowToast(string.Format("You earned {0} Candy!", candy), 1f, 2f, 2f);
	}

	void OnVirtualCurrencyError(string error)
	{
		ObsatixLogger.LogWarning("FyberManager::OnVirtualCurrencyError() " + error);
	}
}
