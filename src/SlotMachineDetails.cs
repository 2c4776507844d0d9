using System;
using System.Collections.Generic;

public class PayLineWinInfo
{
	public int m_paylineIndex;
	public string m_payLine;
	public string m_payLineScenarioString;
	public int m_payAmount;
	public List<int> m_payLineIndicesList;
	public string m_actualSequence;
	public PayScenarioInfo.PaylineScenarioType m_paylineScenarioType;
	public List<int> m_actualPayItems;
}

// This class hold all the slot machine specific information
public class SlotMachineDetails
{	
	// Reel tile indices
	private Dictionary<int,string> m_reelItems;

	// Holds the set of values that will be used for random number generator
	private VirtualReelInfo m_virtualReelInfo;

	// PayTable related information
	private PayTable m_payTableDetails;
	
	// All available payline scenarios
	private Dictionary<int,string> m_payLines;   
    
	// Number of reels available for this slot machine
	private int m_slotReels;

	// This is the maximum number of payliness available for this slot machine.
	private int m_maxPayLines;
	
	// Bet Values for this slot machine.
	private int[] m_betValues;
	private int[] m_betValuesPremium;
	private int m_randomSeed;
	private int m_scatterIndex;
	private int m_wildCardIndex;
	private int m_bonusIndex;

	// Jackpot Info
	private MatchType m_jackpotType;

	// Free spin data
	private MatchType m_freeSpinType;
	private List<FreeSpinsRewardsInfo> m_freeSpinsRewardsList;

	// Bonus config and rewards
	private MatchType m_bonusType;
	private List<BonusRewardsInfo> m_bonusRewardsList;

	// Methods,Properties
	public SlotMachineDetails()
	{
		// All the collections start empty rather than null, so callers can add items straight away
		// through the getter-only properties.
		m_reelItems = new Dictionary<int, string>();
		m_virtualReelInfo = new VirtualReelInfo();
		m_payTableDetails = new PayTable();
		m_payLines = new Dictionary<int, string>();
		m_freeSpinsRewardsList = new List<FreeSpinsRewardsInfo>();
		m_bonusRewardsList = new List<BonusRewardsInfo>();
	}	
	
	// Reel items, keyed by their index
	public Dictionary<int,string> ReelItems
	{
		get { return m_reelItems; } 
	}
	
	// Set of values that will be used for Random Number Generator
	public VirtualReelInfo VirtualReelInfoForMachine
	{
		get { return m_virtualReelInfo; }
	}	
	
	// PayTable information
	public PayTable PayTableDetails
	{
		get { return m_payTableDetails; }
	}
	
	// Set of pay lines applicable
	public Dictionary<int,string> PayLines
	{
		get { return m_payLines; }
	}
	
	// Returns the total reels available.
	public int TotalReels
	{
		get { return m_slotReels; }
		set { m_slotReels = value;}
	}
	
	public int RandomSeed
	{
		get { return m_randomSeed; }
		set { m_randomSeed = value; }
	}
	
	// Returns the available bet values
	public int[] BetValues
	{
		get { return m_betValues; }
		set { m_betValues = value; }
	}
	
	public int[] PremiumBetValues
	{
		get { return m_betValuesPremium; }
		set { m_betValuesPremium = value; }
	}
	
	public int ScatterIndex
	{
		get { return m_scatterIndex; }
		set { m_scatterIndex = value; }
	}
	public int WildCardIndex
	{
		get { return m_wildCardIndex; }
		set { m_wildCardIndex = value; }
	}
	public int BonusIndex
	{
		get { return m_bonusIndex; }
		set { m_bonusIndex = value; }
	}

	public int MaxPayLines
	{
		get { return m_maxPayLines; }
		set { m_maxPayLines = value; }
	}

	public MatchType JackpotType
	{
		get { return m_jackpotType; }
		set { m_jackpotType = value; }
	}

	public MatchType FreeSpinType
	{
		get { return m_freeSpinType; }
		set { m_freeSpinType = value; }
	}

	public List<FreeSpinsRewardsInfo> FreeSpinsRewardsList
	{
		get { return m_freeSpinsRewardsList; }
	}

	public MatchType BonusType
	{
		get { return m_bonusType; }
		set { m_bonusType = value; }
	}

	
	public List<BonusRewardsInfo> BonusRewardsList
	{
		get { return m_bonusRewardsList; }
	}

	// Given a reel item, return the index where it appears
	public int GetReelItemIndex(string reelItem)
	{
		// -1 is returned when the item is not found, including when the dictionary is empty.
		int retVal = -1;
		
		// Keys are assumed to run from 0 to Count - 1 without gaps; a missing key makes the
		// indexer throw KeyNotFoundException.
		for (int itr = 0; itr < m_reelItems.Count; itr++)
		{
			// The match ignores case and culture, so "Wild" and "WILD" find the same item. The
			// first matching key wins, and -1 means no match.
			if (string.Compare(m_reelItems[itr], reelItem, StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				retVal = itr;
				break;
			}
		}
		
		return retVal;
	}	
	
	private void Init()
	{	
	}
}

/// <summary>
/// One free-spin reward rule: the match type, how many matches are needed and how many spins are
/// awarded.
/// </summary>
public class FreeSpinsRewardsInfo
{
	public MatchType m_spinType;
	public int m_noOfMatches;
	public int m_rewardSpins;
}

/// <summary>
/// One bonus reward rule: the match type, how many matches are needed, which mini-game runs and how
/// many chances it gives.
/// </summary>
public class BonusRewardsInfo
{
	public MatchType m_bonusType;
	public int m_noOfMatches;
	public MiniGameType m_miniGameType;
	public int m_numChances;
}
