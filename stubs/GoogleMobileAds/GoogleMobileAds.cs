// Stand-in for the Google Mobile Ads (AdMob) SDK (namespace GoogleMobileAds.Api), written from AdsManager:
// InterstitialAd, BannerView, AdRequest.Builder, AdSize, AdPosition and AdFailedToLoadEventArgs.
// A plain stand-in, no ad network: LoadAd is answered on the next frame with OnAdLoaded (AdsManager subscribes
// after calling LoadAd); Show() of a loaded interstitial opens it on the next frame (a printed line) and closes it
// on the frame after; a banner prints when it is shown or hidden.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		readonly string m_name;
		AdSize(string name) { m_name = name; }
		public override string ToString() { return m_name; }
		public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
	}

	public class AdRequest
	{
		readonly List<string> m_testDevices;
		AdRequest(List<string> testDevices) { m_testDevices = testDevices; }
		public IList<string> TestDevices { get { return m_testDevices; } }

		public class Builder
		{
			readonly List<string> m_testDevices = new List<string>();
			public Builder AddTestDevice(string deviceId) { m_testDevices.Add(deviceId); return this; }
			public AdRequest Build() { return new AdRequest(new List<string>(m_testDevices)); }
		}
	}

	public class InterstitialAd
	{
		readonly string m_adUnitId;
		bool m_loaded, m_destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { m_adUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			StandInLater.Run(0f, () =>
			{
				if (m_destroyed) return;
				m_loaded = true;
				if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded() { return m_loaded && !m_destroyed; }

		public void Show()
		{
			if (!IsLoaded()) return;
			m_loaded = false;
			StandInLater.Run(0f, () =>
			{
				Console.WriteLine("[Ads] AdMob interstitial shown: " + m_adUnitId);
				if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
				StandInLater.Run(0f, () =>
				{
					Console.WriteLine("[Ads] AdMob interstitial closed: " + m_adUnitId);
					if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
				});
			});
		}

		public void Destroy()
		{
			m_destroyed = true;
			m_loaded = false;
		}
	}

	public class BannerView
	{
		readonly string m_adUnitId;
		readonly AdPosition m_position;
		bool m_loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public BannerView(string adUnitId, AdSize size, AdPosition position)
		{
			m_adUnitId = adUnitId;
			m_position = position;
		}

		public void LoadAd(AdRequest request)
		{
			StandInLater.Run(0f, () =>
			{
				if (!m_loaded) Console.WriteLine("[Ads] AdMob banner shown at " + m_position + ": " + m_adUnitId);
				m_loaded = true;
				if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
			});
		}

		public void Show() { if (m_loaded) Console.WriteLine("[Ads] AdMob banner shown at " + m_position + ": " + m_adUnitId); }
		public void Hide() { Console.WriteLine("[Ads] AdMob banner hidden: " + m_adUnitId); }
	}
}
