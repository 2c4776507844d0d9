/*
 * Decides per session whether a prompt for a named feature may be shown. Its state lives in
 * PlayerPrefs under keys prefixed with the feature name and an underscore. Initialize must run
 * before any other member, because the prefix and the skip settings come from it. CanShowFeature
 * checks the done flag and the initial skip. It then applies either the normal interval or, after
 * a Later, the later-skip and the minimum hours since SetShowDialog recorded the last showing.
 */
using UnityEngine;
using System;

public class ShowFeatureUtils : MonoBehaviour
{
	private readonly string LAST_SHOWN_SESSION_ID = "LastShown";
	private readonly string LAST_SHOWN_DATETIME   = "LastShownTime";
	private readonly string IS_DONE               = "IsDone";
	private readonly string LATER                 = "Later";
	private readonly string CURR_SKIP_COUNT       = "CurrSkipCount";

	private int m_initialSkip = 3;
	private int m_interval    = 3;
	private int m_laterSkip   = 3;
	/// <summary>
	/// A value of -1 or zero disables the Later limit, and a positive value marks the feature done
	/// after that many Laters.
	/// </summary>
	private int m_maxLater    = -1;
	private double m_minDisplayHrs = 0;
	private bool m_bCountSkips = false;
	
	//should be unique to the feature
	private string m_featureName = string.Empty;

	public void Initialize(string featureName, int initialSkip, int interval, int laterSkip,
	                       double minDisplayHrs, bool bCountLaterSkips)
	{
		Initialize(featureName, initialSkip, interval, laterSkip, -1, minDisplayHrs, bCountLaterSkips);
	}

	public void Initialize(string featureName, int initialSkip, int interval, int laterSkip, double minDisplayHrs = 0)
	{
		Initialize(featureName, initialSkip, interval, laterSkip, -1, minDisplayHrs, false);
	}

	public void Initialize(string featureName, int initialSkip, int interval, int laterSkip,
	                       int maxLaterSkips, double minDisplayHrs, bool bCountLaterSkips)
	{
		m_featureName  = featureName + "_";
		m_initialSkip  = initialSkip;
		m_interval     = interval;
		m_laterSkip    = laterSkip;
		m_maxLater     = maxLaterSkips;
		m_minDisplayHrs = minDisplayHrs;
		m_bCountSkips = bCountLaterSkips;
	}

	public bool IsDone
	{
		get
		{
			int nValue = PlayerPrefs.GetInt(m_featureName + IS_DONE);
			if(nValue == 0)
				return false;
			else
				return true;
		}
		set
		{
			int nValue = value ? 1 : 0;
			PlayerPrefs.SetInt(m_featureName + IS_DONE, nValue);
		}
	}

	public bool IsLater
	{
		get
		{
			int nValue = PlayerPrefs.GetInt(m_featureName + LATER);
			if(nValue == 0)
				return false;
			else
				return true;
		}
		set
		{
			int nValue = value ? 1 : 0;
			if(value)
			{
				// A positive limit counts skips even when m_bCountSkips is false. With a limit of
				// 2, the second Later sets IsDone.
				if (m_maxLater > 0)
				{
					int nCount = PlayerPrefs.GetInt(m_featureName + CURR_SKIP_COUNT);
					++nCount;
					
					PlayerPrefs.SetInt(m_featureName + CURR_SKIP_COUNT, nCount);
					
					if(nCount >= m_maxLater)
					{
						IsDone = true;
					}
				}
				else if(m_bCountSkips)
				{
					int nCount = PlayerPrefs.GetInt(m_featureName + CURR_SKIP_COUNT);
					++nCount;
					PlayerPrefs.SetInt(m_featureName + CURR_SKIP_COUNT, nCount);					
				}
			}
			PlayerPrefs.SetInt(m_featureName + LATER, nValue);
		}
	}

	public bool CanShowFeature(int sessionID)
	{
		bool bCanShow = false;

		// Sessions up to m_initialSkip never show: with 3, session 4 is the first eligible, and a
		// feature never shown (stored session 0) shows at once.
		if(!IsDone && sessionID > m_initialSkip)
		{
			int nLastShown = PlayerPrefs.GetInt (m_featureName + LAST_SHOWN_SESSION_ID);

			if(IsLater)
			{
				if(sessionID - nLastShown >= m_laterSkip)
				{
					// After a Later, both the session gap and the elapsed hours must pass, and
					// meeting them clears the Later flag.
					TimeSpan tSpan = D88Utils.GetTimeDiffForStoredTimerKey(m_featureName + LAST_SHOWN_DATETIME);
					if(tSpan.TotalHours >= m_minDisplayHrs)
					{
						bCanShow = true;
						IsLater = false;
					}
				}
			}
			else if(nLastShown == 0 || sessionID - nLastShown >= m_interval)
			{
				bCanShow = true;
				IsLater = false;
			}
		}

		return bCanShow;
	}
	
	public void SetShowDialog(int sessionID)
	{
		PlayerPrefs.SetInt (m_featureName + LAST_SHOWN_SESSION_ID, sessionID);
		PlayerPrefs.SetString(m_featureName + LAST_SHOWN_DATETIME,
		                      DateTime.Now.ToString());
	}

	public int GetSkippedCount()
	{
		return PlayerPrefs.GetInt(m_featureName + CURR_SKIP_COUNT, 0);
	}
}
