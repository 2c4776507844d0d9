using UnityEngine;

/// <summary>
/// Holds the Google Analytics tracker that the game logs its screens, events and purchases to.
/// The tracker is the GoogleAnalyticsV3 component on this object, added when the scene has none.
/// </summary>
public class GAManager : MonoBehaviour
{
	public GoogleAnalyticsV3 m_googleAnalytics;

	private static GAManager _instance;

	public static GAManager Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		if (null != _instance)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(this);

		if (null == m_googleAnalytics)
		{
			m_googleAnalytics = GetComponent<GoogleAnalyticsV3>();
		}
		if (null == m_googleAnalytics)
		{
			m_googleAnalytics = gameObject.AddComponent<GoogleAnalyticsV3>();
		}
		ObsatixLogger.Log("GAManager::Awake - Google Analytics tracker ready");
	}
}
