/*
 * Tracks which automated play-test run is active (cycle, test number and simulated user) and reads
 * spin counts from GameStatsManager to decide when a run ends. When called, UpdateTestCase writes
 * spin stats every 10 spins. At the end of a run it writes a summary, resets the spin counter and
 * moves the counters on through TestCaseScenarios. The Get*PerCase methods give settings by cycle,
 * and Awake keeps the first instance as the shared one.
 */
using UnityEngine;

public class TestCaseManager : MonoBehaviour{
	
	public static TestCaseManager _instance;
	
	public int m_userNumber = 1;
	public int m_testNo = 1;
	public int m_testCycle = 1;
	public bool m_allTestsDone = false;
	
	
	void Awake()
	{
		if(_instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			_instance = this;
		}
	}
	
	public static TestCaseManager Instance
	{
		get {return _instance;}
	}
	
	/// <summary>
	/// Works like an odometer: users go from 1 to 10. With m_testNo at 1 the cycle then goes up and
	/// the user returns to 1, and after cycle 3 m_allTestsDone is set.
	/// </summary>
	private void TestCaseScenarios()
	{
		if(m_userNumber < 10)
		{
			m_userNumber ++;
		}
		else
		{
			if(m_testNo < 1)
			{
				m_testNo ++;
			}
			else
			{
				if(m_testCycle < 3)
				{
					m_testCycle ++;
				}
				else
				{
					m_allTestsDone = true;
				}
				
				m_testNo = 1;
			}
			m_userNumber = 1;
			if (m_testNo == 3)
			{
				m_userNumber = 1;
			}
		}
	}
	
	public void UpdateTestCase()
	{
		
		if(IsTestCaseFinished())
		{
			// A run label looks like _Cycle2_Test1_User4. The CSV name puts today's date in front,
			// so runs with the same counters on the same day get the same file name.
			string tableName = "_Cycle" + m_testCycle + "_Test" + m_testNo + "_User" + m_userNumber;
			string sdFileName = System.DateTime.Today.ToString("yyyy_MMM_dd") + tableName + ".csv";
			
			GameStatsManager.Instance.EndingBalance  = GameSaveManager.Instance.TotalCoins;
			GameStatsManager.Instance.WriteSummary(tableName);
			GameStatsManager.Instance.WriteSpinInfoToFile(sdFileName,tableName);
			// The counter is reset before the counters move on, so the next run's
			// IsTestCaseFinished counts from zero.
			GameStatsManager.Instance.LastSpinID = 0;
			TestCaseScenarios();
			
		}
		else if((GameStatsManager.Instance.LastSpinID % 10) == 0)
		{
			// A partial dump on every 10th spin; a spin count of 0 also matches.
			string tableName = "_Cycle" + m_testCycle + "_Test" + m_testNo + "_User" + m_userNumber;
			string sdFileName = System.DateTime.Today.ToString("yyyy_MMM_dd") + tableName + ".csv";
			GameStatsManager.Instance.WriteSpinInfoToFile(sdFileName, tableName);
		}
	}
	
	public int GetMaxLinesPerCase()
	{
		int ret = 0;
		switch(m_testCycle)
		{
		case 1:
			ret = 5;
			break;
			
		case 2:
			ret = 5;
			break;
			
		case 3:
			ret = 5;
			break;
		}
		return ret;
	}
	
	public int GetMaxBetIndexPerCase()
	{
		int ret = 0;
		switch (m_testCycle) {
		case 1:
			ret = 0;
			break;
			
		case 2:
			ret = 3;
			break;
			
		case 3:
			ret = 5;
			break;
		}
		return ret;
	}
	
	public int GetInitialCoinsPerCase()
	{
		int ret = 0;
		switch(m_testCycle)
		{
		case 1:
			ret = 2000;
			break;
			
		case 2:
			ret = 10000;
			break;
			
		case 3:
			ret = 10000;
			break;
		}
		return ret;
	}
	
	/// <summary>
	/// A run ends at a spin limit set by m_testNo (300, 500, 10000, 3000 and 10000 for tests 1 to
	/// 5), or when the player is out of coins; any other test number ends only on the coin check.
	/// </summary>
	public bool IsTestCaseFinished()
	{
		bool ret = false;
		
		int spinCount = GameStatsManager.Instance.LastSpinID;
		switch(m_testNo)
		{
		case 1:
			if(spinCount >= 300)
			{
				ret = true;
			}
			break;
			
		case 2:
			if(spinCount >= 500)
			{
				ret = true;
			}
			break;
			
		case 3:
			if(spinCount >= 10000)
			{
				ret = true;
			}
			break;
		case 4:
			if(spinCount >= 3000)
			{
				ret = true;
			}
			break;
		case 5:
			if(spinCount >= 10000)
			{
				ret = true;
			}
			break;
		}
		
		if(!ret && GameStatsManager.Instance.IsOutOfCoins)
		{
			ret = true;
		}
		return ret;
	}


	public void TakeScreenShot()
	{
		float ratio = D88Utils.RoundToFloat((float)Screen.height / (float) Screen.width,2);
		// The height-to-width ratio goes into the file name, so a 1080x1920 portrait screen gives
		// about 1.78. Screenshots of different screen shapes therefore get different names.
		Application.CaptureScreenshot("Screenshots/" + System.DateTime.Today.ToString("MMM_dd") + "_A_"  + ratio + "_screenshot.png");
	}
	
}
