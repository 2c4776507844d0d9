// Stand-in for the Fyber ad and offer-wall plugin: FyberPluginMonoBehaviour (global, as AdsManager and FyberManager
// name it) and the plugin's callback types (namespace FyberPlugin, which SlotGame files import). Written from
// AdsManager (interstitials) and FyberManager (StartSDK, offer wall, virtual currency).
// A plain stand-in, no ad network: an interstitial request is answered on the next frame with an offer available;
// a show prints a line and the ad closes on the next frame. The offer wall prints a line and closes on the next
// frame with no offer completed, so a virtual currency request answers a delta of 0.
// PluginInstance is made (on an object kept across scenes) when first asked for.
using System;
using FyberPlugin;
using UnityEngine;

namespace FyberPlugin
{
	public delegate void BoolHandler(bool value);
	public delegate void MessageHandler(string message);
	public delegate void CurrencyHandler(string currencyId, double deltaOfCoins);
}

public class FyberPluginMonoBehaviour : MonoBehaviour
{
	static FyberPluginMonoBehaviour s_instance;
	bool m_offerReady, m_started;

	public event BoolHandler OnInterstitialRequestResponseReceived;
	public event MessageHandler OnInterstitialRequestErrorReceived;
	public event MessageHandler OnInterstitialStatusCloseReceived;
	public event MessageHandler OnInterstitialStatusErrorReceived;
	public event MessageHandler OnOfferWallClosed;
	public event CurrencyHandler OnVirtualCurrencyResponseReceived;
	public event MessageHandler OnVirtualCurrencyErrorReceived;

	public static FyberPluginMonoBehaviour PluginInstance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("FyberPlugin");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<FyberPluginMonoBehaviour>();
			}
			return s_instance;
		}
	}

	public void StartSDK(string appId, string userId, string securityToken)
	{
		m_started = true;
		Console.WriteLine("[Ads] Fyber started: " + appId);
	}

	public void RequestInterstitial()
	{
		StandInLater.Run(0f, () =>
		{
			m_offerReady = true;
			if (OnInterstitialRequestResponseReceived != null) OnInterstitialRequestResponseReceived(true);
		});
	}

	public void ShowInterstitial()
	{
		if (!m_offerReady)
		{
			StandInLater.Run(0f, () => { if (OnInterstitialStatusErrorReceived != null) OnInterstitialStatusErrorReceived("no interstitial loaded"); });
			return;
		}
		m_offerReady = false;
		Console.WriteLine("[Ads] Fyber interstitial shown");
		StandInLater.Run(0f, () =>
		{
			Console.WriteLine("[Ads] Fyber interstitial closed");
			if (OnInterstitialStatusCloseReceived != null) OnInterstitialStatusCloseReceived("CLOSE_FINISHED");
		});
	}

	public void ShowOfferWall(string currencyName)
	{
		Console.WriteLine("[Ads] Fyber offer wall shown: " + currencyName);
		StandInLater.Run(0f, () =>
		{
			Console.WriteLine("[Ads] Fyber offer wall closed");
			if (OnOfferWallClosed != null) OnOfferWallClosed("CLOSE_FINISHED");
		});
	}

	public void RequestVirtualCurrency(string currencyId)
	{
		StandInLater.Run(0f, () =>
		{
			if (!m_started)
			{
				if (OnVirtualCurrencyErrorReceived != null) OnVirtualCurrencyErrorReceived("SDK not started");
				return;
			}
			if (OnVirtualCurrencyResponseReceived != null) OnVirtualCurrencyResponseReceived(currencyId, 0.0);
		});
	}
}
