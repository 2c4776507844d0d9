/*
 * Turns a CSV text asset into a SlotMachineDetails object. ReadMachineDetailsFromFile strips every
 * double quote, splits the text into non-empty lines and splits each line into comma-separated
 * cells. When a line's first cell matches a section title, it switches m_currentSection. Every
 * line, title rows included, is then handed to UpdateSlotMachineDetails, which routes the row by
 * that field and skips title and column-header rows itself. Because the section lives in a field
 * between calls, the order of rows in the file decides where each row is stored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One instance carries the section state from line to line, so rows are only read correctly when
/// fed in file order through ReadMachineDetailsFromFile.
/// </summary>
public class SlotMachineDetailsParser
{
	//Slot details enums for specifing the reading file section
	public enum SlotDetailSection{
		/// <summary>
		/// This is the starting state and also the state after a row whose first cell is empty.
		/// UpdateSlotMachineDetails has no case for it, so rows are ignored until the next section
		/// title.
		/// </summary>
		None,
		ReelItems,
		VirtualReel,
		PayTable,
		PayScenario,
		PayLines,
		SlotAttributes,
		FreeSpinRewards,
		BonusRewards,
	};
	
	/// <summary>
	/// Defaults to None, so rows that appear before the first recognized title are dropped.
	/// </summary>
	private SlotDetailSection m_currentSection;
	
	//Reading constants
	readonly string REEL_ITEMS = "Reel Items";
	readonly string VIRTUAL_REEL = "Virtual Reel";
	/// <summary>
	/// Header row of the virtual reel section; its cell count fixes the number of reels.
	/// </summary>
	readonly string VIRTUAL_STOP = "Stop";
	readonly string PAY_TABLE = "Pay Table";
	/// <summary>
	/// Column-header row of the pay table, skipped like the section title.
	/// </summary>
	readonly string PAY_TABLE_SYMBOL = "Symbol";
	readonly string PAY_SCENARIO = "Pay Scenarios";
	readonly string PAY_LINES = "Pay Lines";
	readonly string SLOT_ATTRIBUTES = "Slot Attributes";
	/// <summary>
	/// Keys of the Slot Attributes section; each such row is the key followed by its value in the
	/// second cell.
	/// </summary>
	readonly string REELS = "Reels";
	readonly string MAX_PAY_LINES = "MaxPayLines";
	readonly string BET_VALUES = "BetValues";
	readonly string BET_VALUES_PREMIUM = "BetValuesPremium";
	readonly string RANDOM_SEED = "randomSeed";
	readonly string SCATTER = "FreeSpinIndex";
	readonly string WILD_CARD = "WildCardIndex";
	readonly string BONUS_INDEX = "BonusIndex";
	readonly string JACKPOT_TYPE = "JackpotType";
	readonly string FREE_SPIN_TYPE = "FreeSpinType";
	readonly string BONUS_TYPE = "BonusType";
	readonly string FREE_SPIN_REWARDS = "Free Spin Reward";
	/// <summary>
	/// Column-header row, skipped in both reward sections.
	/// </summary>
	readonly string MATCH_TYPE = "Match Type";
	readonly string BONUS_REWARDS = "Bonus Reward";
	
	/// <summary>
	/// Environment.NewLine is tried first, so on Windows a "\r\n" pair counts as one break. Where
	/// the pair is instead split as "\r" then "\n", the empty piece between them is removed by
	/// RemoveEmptyEntries.
	/// </summary>
	readonly string[] LINE_DELIMITER = {Environment.NewLine , "\n", "\r"};
	/// <summary>
	/// Only commas separate cells, and quotes are already stripped, so a cell cannot hold a comma;
	/// lists inside one cell use ";" instead.
	/// </summary>
	readonly char[] VALUE_DELIMITER = {','};
	readonly string STRING_DELIMITER = "\"";
	//END

	public SlotMachineDetailsParser()
	{
	}

	/// <summary>
	/// Replaces whatever the caller passed with a fresh SlotMachineDetails before reading. Bad
	/// values are only logged, and the returned flag is never set to false.
	/// </summary>
	public bool ReadMachineDetailsFromFile(TextAsset machineDetailsCSV ,ref SlotMachineDetails slotDetails)
	{
		//Create new machine details
		slotDetails = new SlotMachineDetails();

		//read result
		bool bReadSuccess = true;
		
		//get string contents of text asset: machineDetailsCSV file with newline delimiter
		string entireText = machineDetailsCSV.text;
		
		//Remove all the extra double-quote from the file
		entireText = entireText.Replace(STRING_DELIMITER, string.Empty);
		
		//Split entire CSV text by NewLine characters to get Individual Lines
		//Also Remove Empty Lines, Since we are using Different characters for Newline. So no need to handle any row empty values
		string[] lines = entireText.Split(LINE_DELIMITER,StringSplitOptions.RemoveEmptyEntries);
	
		//loop through all lines got from text file
		for(int lineInd = 0; lineInd < lines.Length; lineInd++)
		{
			// split the Line
			string[] details = lines[lineInd].Split(VALUE_DELIMITER,StringSplitOptions.None);
			
			//if the values are not found
			if(details == null || string.IsNullOrEmpty(details[0]))
			{
				//invalid value
				m_currentSection = SlotDetailSection.None;
				// A row such as ",,," splits into empty cells, so it closes the current section
				// and is not passed on.
				continue;
			}
			else if(string.Compare(details[0],REEL_ITEMS,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					//change the detail section being read to reel items
					m_currentSection = SlotDetailSection.ReelItems;
				}
				else if(string.Compare(details[0],VIRTUAL_REEL,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					//change the detail section being read to virtual reel
					m_currentSection = SlotDetailSection.VirtualReel;
				}
				else if(string.Compare(details[0],PAY_TABLE,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					//change the detail section being read to pay table
					m_currentSection = SlotDetailSection.PayTable;
				}
				else if(string.Compare(details[0],PAY_SCENARIO,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					//change the detail section being read to payscenario
					m_currentSection = SlotDetailSection.PayScenario;
				}
				else if(string.Compare(details[0],PAY_LINES,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					//change the detail section being read to paylines
					m_currentSection = SlotDetailSection.PayLines;
				}
				else if(string.Compare(details[0],SLOT_ATTRIBUTES,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					//change the detail section being read to slot attributes
					m_currentSection = SlotDetailSection.SlotAttributes;
				}
				else if(string.Compare(details[0],FREE_SPIN_REWARDS,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					//change the detail section being read to free spin rewards
					m_currentSection = SlotDetailSection.FreeSpinRewards;
				}
				else if(string.Compare(details[0],BONUS_REWARDS,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					//change the detail section being read to bonus rewards
					m_currentSection = SlotDetailSection.BonusRewards;
				}

			// Title rows reach here too, right after the section switch; each case in
			// UpdateSlotMachineDetails skips its own title row.
			UpdateSlotMachineDetails(details,ref slotDetails);
		}
		return bReadSuccess;
	}

	/// <summary>
	/// Dispatches one split row by m_currentSection. Several cases index details[1] or beyond
	/// outside any try block, so a row with too few cells throws out of ReadMachineDetailsFromFile.
	/// </summary>
	void UpdateSlotMachineDetails(string[] details, ref SlotMachineDetails slotDetails)
	{
		switch(m_currentSection)
		{
			case SlotDetailSection.ReelItems:
				if(string.Compare(details[0],REEL_ITEMS, StringComparison.InvariantCultureIgnoreCase) != 0)
				{
					int itemInd = -1;
					int.TryParse(details[0],out itemInd);
					if(itemInd == -1)
						ObsatixLogger.LogError("Error reading reel index");
					
					//Add Reel index - Value
					slotDetails.ReelItems.Add(itemInd,details[1].ToString().ToUpperInvariant());
				}
				break;
			case SlotDetailSection.VirtualReel:
				if(string.Compare(details[0],VIRTUAL_REEL, StringComparison.InvariantCultureIgnoreCase) != 0)
				{
					// For "Stop,R1,R2,R3" the count passed is 4 - 1 = 3, one per reel after the
					// label cell. The stop rows that follow are written across ReelsStopArray.
					if(string.Compare(details[0],VIRTUAL_STOP,StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						//Init Virtual Reel Info for that number of Stops in First Line
						slotDetails.VirtualReelInfoForMachine.InitVirtualReelInfo(details.Length -1);
					}
					else
					{
						int stopIndex = -1;
						int.TryParse(details[0],out stopIndex);
						if(stopIndex == -1)
							ObsatixLogger.LogError("Error reading virtual stop index");
						
						try
						{
							//Fill per stop details of virtual reel
							var reelsStopArray = slotDetails.VirtualReelInfoForMachine.ReelsStopArray;
							// Reads one cell per reel after the stop index. With 3 reels and the
							// row "5,A,B", reels 0 and 1 receive A and B, then details[3] throws
							// and is logged, and the first two additions stay in place.
							for(int reelInd = 0; reelInd < reelsStopArray.Length; reelInd++)
							{
								//Add Reel index - Value
								reelsStopArray[reelInd].Add(stopIndex,details[reelInd+1]);
							}
						}
						catch
						{
							ObsatixLogger.LogError("Error reading virtual stop reel details at index : " +stopIndex);
						}
					}
				}
				break;
			case SlotDetailSection.PayTable:
				if((string.Compare(details[0],PAY_TABLE, StringComparison.InvariantCultureIgnoreCase) != 0) &&
				   (string.Compare(details[0],PAY_TABLE_SYMBOL, StringComparison.InvariantCultureIgnoreCase) != 0))
				{
					try
					{
						//Init List with the Reel Item index and Values
						List<int> itemValues = new List<int>();
						// Every cell after the symbol becomes one pay amount, in order, so
						// "CHERRY,0,5,20" stores [0,5,20] under "CHERRY". The symbol key keeps its
						// case from the file. An empty or non-numeric cell becomes 0, since
						// int.TryParse writes 0 when it fails.
						for(int valueInd = 1; valueInd < details.Length ; valueInd++)
						{
							int payAmount = -1;
							int.TryParse(details[valueInd],out payAmount);
							if(payAmount == -1)
								ObsatixLogger.LogError("Error reading payAmount");
							itemValues.Add(payAmount);
						}
						//Add Reel index - Value
						slotDetails.PayTableDetails.PayTableInfo.Add(details[0],itemValues);
					}
					catch
					{
						ObsatixLogger.LogError("Error reading Paytable details for symbol : " +details[0]);
					}
				}
				break;
			case SlotDetailSection.PayScenario:
				// Rows are a scenario name, an amount, then the scenario type as an integer, which
				// is cast to PaylineScenarioType without a range check.
				if(string.Compare(details[0],PAY_SCENARIO, StringComparison.InvariantCultureIgnoreCase) != 0)
				{
					int payAmount = -1;
					int.TryParse(details[1],out payAmount);
					if(payAmount == -1)
						ObsatixLogger.LogError("Error reading pay amount");

					int payScenarioType = -1;
					int.TryParse(details[2],out payScenarioType);
					if(payScenarioType == -1)
						ObsatixLogger.LogError("Error reading pay amount");

					PayScenarioInfo payScenarioInfo = new PayScenarioInfo();
					payScenarioInfo.Amount = payAmount;
					payScenarioInfo.Type = (PayScenarioInfo.PaylineScenarioType) payScenarioType;

					slotDetails.PayTableDetails.PayAmountPerScenarioInfo.Add(details[0] , payScenarioInfo);
				}
				break;
			case SlotDetailSection.PayLines:
				// Rows are an index and a pattern cell; the second cell is stored as text without
				// parsing.
				if(string.Compare(details[0],PAY_LINES, StringComparison.InvariantCultureIgnoreCase) != 0)
				{
					//Add Payline index - Value
					int paylineInd = -1;
					int.TryParse(details[0],out paylineInd);
					if(paylineInd == -1)
						ObsatixLogger.LogError("Error reading payline index");
					slotDetails.PayLines.Add(paylineInd,details[1]);
				}
				break;
			case SlotDetailSection.SlotAttributes:
				// The section title row matches none of these keys, so it falls through; unknown
				// keys are ignored the same way.
				if(string.Compare(details[0],REELS,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					int totalReels = -1;
					int.TryParse(details[1],out totalReels);
					if(totalReels == -1)
						ObsatixLogger.LogError("Error reading reels");
					slotDetails.TotalReels = totalReels;
				}
				else if(string.Compare(details[0],RANDOM_SEED,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					int seed = -1;
					int.TryParse(details[1],out seed);
					if(seed == -1)
						ObsatixLogger.LogError("Error reading seed");
					slotDetails.RandomSeed = seed;
				}
				else if(string.Compare(details[0],MAX_PAY_LINES,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					int maxPayLines = -1;
					int.TryParse(details[1],out maxPayLines);
					if(maxPayLines == -1)
						ObsatixLogger.LogError("Error reading max paylines");
					slotDetails.MaxPayLines = maxPayLines;
				}
				else if(string.Compare(details[0],BET_VALUES,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					// Bet lists sit in one cell separated by ";", so "BetValues,10;20;50" gives
					// [10,20,50].
					slotDetails.BetValues = GetIntValuesFromString(details[1],";");
				}
				else if(string.Compare(details[0],BET_VALUES_PREMIUM,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					slotDetails.PremiumBetValues = GetIntValuesFromString(details[1],";");
				}
				else if(string.Compare(details[0],SCATTER,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					int scatter = -2;
					int.TryParse(details[1],out scatter);
					if(scatter == -2)
						ObsatixLogger.LogError("Error reading scatter");
					slotDetails.ScatterIndex = scatter;
				}
				else if(string.Compare(details[0],WILD_CARD,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					int wildCardIndex = -2;
					int.TryParse(details[1],out wildCardIndex);
					if(wildCardIndex == -2)
						ObsatixLogger.LogError("Error reading wildCard");
					slotDetails.WildCardIndex = wildCardIndex;
				}
				else if(string.Compare(details[0],BONUS_INDEX,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					int bonusIndex = -2;
					int.TryParse(details[1],out bonusIndex);
					if(bonusIndex == -2)
						ObsatixLogger.LogError("Error reading Bonus Index");
					slotDetails.BonusIndex = bonusIndex;
				}
				
				else if(string.Compare(details[0],JACKPOT_TYPE,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					int jackpotType = -1;
					int.TryParse(details[1],out jackpotType);
					if(jackpotType == -1)
						ObsatixLogger.LogError("Error reading Jackpot Type");
					// The integer is cast to MatchType as is; the free spin and bonus types below
					// work the same way.
					slotDetails.JackpotType = (MatchType)jackpotType;
				}
				else if(string.Compare(details[0],FREE_SPIN_TYPE,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					int freeSpinType = -1;
					int.TryParse(details[1],out freeSpinType);
					if(freeSpinType == -1)
						ObsatixLogger.LogError("Error reading freeSpin Type");
					slotDetails.FreeSpinType = (MatchType)freeSpinType;
				}
				else if(string.Compare(details[0],BONUS_TYPE,StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					int bonusType = -1;
					int.TryParse(details[1],out bonusType);
					if(bonusType == -1)
						ObsatixLogger.LogError("Error reading Bonus Type");
					slotDetails.BonusType = (MatchType)bonusType;
				}
				break;
			case SlotDetailSection.FreeSpinRewards:
				// Rows are match type, number of matches and reward spins.
				if(string.Compare(details[0],FREE_SPIN_REWARDS,StringComparison.InvariantCultureIgnoreCase) != 0
				   && string.Compare(details[0],MATCH_TYPE , StringComparison.InvariantCultureIgnoreCase) != 0)
				{
					try
					{
						int matchType = -1;
						int.TryParse(details[0],out matchType);
						if(matchType == -1)
							ObsatixLogger.LogError("Error reading matchType");
						
						int matches = -1;
						int.TryParse(details[1],out matches);
						if(matches == -1)
							ObsatixLogger.LogError("Error reading matches");
						
						int rewardSpins = -1;
						int.TryParse(details[2],out rewardSpins);
						if(rewardSpins == -1)
							ObsatixLogger.LogError("Error reading rewardSpins");
						
						FreeSpinsRewardsInfo freeSpinsInfo = new FreeSpinsRewardsInfo();
						freeSpinsInfo.m_spinType =(MatchType) matchType;
						freeSpinsInfo.m_noOfMatches = matches;
						freeSpinsInfo.m_rewardSpins = rewardSpins;
						// Entries are appended, so file order is kept and a repeated match type
						// produces a separate entry.
						slotDetails.FreeSpinsRewardsList.Add(freeSpinsInfo);
					}
					catch
					{
						ObsatixLogger.LogError("Error reading freespin rewards");
					}
				}
			break;
			case SlotDetailSection.BonusRewards:
				if(string.Compare(details[0],BONUS_REWARDS,StringComparison.InvariantCultureIgnoreCase) != 0
				   && string.Compare(details[0],MATCH_TYPE , StringComparison.InvariantCultureIgnoreCase) != 0)
				{
					try
					{
						int bonusType = -1;
						int.TryParse(details[0],out bonusType);
						if(bonusType == -1)
							ObsatixLogger.LogError("Error reading matchType");

						int matches = -1;
						int.TryParse(details[1],out matches);
						if(matches == -1)
							ObsatixLogger.LogError("Error reading matches");

						MiniGameType gameType = MiniGameType.None ;
						// Enum.Parse matches the name case-sensitively and also accepts a numeric
						// string. An unknown name throws, and the catch below logs it and drops
						// the whole row.
						gameType = (MiniGameType)Enum.Parse(typeof(MiniGameType), details[2]);
						if(gameType == MiniGameType.None)
							ObsatixLogger.LogError("Error reading gameType");

						int numChances = -1;
						int.TryParse(details[3],out numChances);
						if(numChances == -1)
							ObsatixLogger.LogError("Error reading numChances");

						BonusRewardsInfo bonusRewardInfo = new BonusRewardsInfo();
						bonusRewardInfo.m_bonusType = (MatchType)bonusType;
						bonusRewardInfo.m_noOfMatches = matches;
						bonusRewardInfo.m_miniGameType = gameType;
						bonusRewardInfo.m_numChances = numChances;
						slotDetails.BonusRewardsList.Add(bonusRewardInfo);
					}
					catch
					{
						ObsatixLogger.LogError("Error reading bonus rewards");
					}
				}
				break;
		}

	}

	/// <summary>
	/// Splits one cell on the given delimiter and parses each piece. Empty pieces are dropped, so
	/// "10;;20;" yields [10,20], and an empty string yields an empty array after the log.
	/// </summary>
	int[] GetIntValuesFromString(string fullString,string delimiter)
	{
		if(string.IsNullOrEmpty(fullString))
			ObsatixLogger.LogError("Error reading Bet Values");

		string[] str = fullString.Split(new string[]{delimiter} , StringSplitOptions.RemoveEmptyEntries);
		int[] output = new int[str.Length];

		for(int ind = 0; ind < str.Length; ind++)
		{
			int val = -1;
			int.TryParse(str[ind] , out val);
			if(val == -1)
				ObsatixLogger.LogError("Error reading values");
			output[ind] = val;
		}

		return output;
	}
}
