/*
 * Holds one named set of slot statistics and converts it to and from a single semicolon-separated
 * line, alongside a plain per-spin data holder. GetRecordString writes eighteen fields in a fixed
 * order, and ParseRecord reads them back by position. Shorter lines that end after index 9, 10 or
 * 16 are accepted, so records carrying fewer fields still load. ResetRecordValues and
 * CopyRecordValuesFrom touch every counter but leave _recordID alone. The two percent helpers
 * format the win rate and the return-to-player value for display.
 */
using System;
using UnityEngine;

/// <summary>
/// Data holder for one spin's bet, win, pay-line results and coin balance; it has no behaviour of
/// its own.
/// </summary>
public class SpinInfo
{
	public int m_currentSpinNumber;
	public float m_currentBet;
	public float m_amountWon;

	public string[] m_payLinesString;
	public float[] m_payLinesAmountWin;
	public int m_payLinesBet;
	public int m_payLinesWon;
	public float m_coinsAfterSpin;
}

public class StatsRecord 
{
	#region defines
	/// <summary>
	/// Value seeded into each target before parsing; a field whose text is exactly -1 rejects the
	/// record. A failed parse does not keep this value, because TryParse resets its out value to 0.
	/// </summary>
	private readonly int m_defaultIntValue = -1;
	
	/// <summary>
	/// Field separator shared by ParseRecord and GetRecordString; changing it breaks reading of
	/// lines already stored with the old one.
	/// </summary>
	private readonly string m_fieldDelimiter = ";";
	#endregion
	
	#region properties
	/// <summary>
	/// Compared with GameStatsManager.ALL_TIME_STATS in GetRTPPercentAsString to decide whether RTP
	/// can be shown.
	/// </summary>
	public string _recordID;
	public int _spinsCount;
	public int _spinsWinCount;
	public int _jackpots;
	
	public long _betAmount;
	public long _winnings;
	
	public int _freeSpins;
	public long _freeCoinsEarned;
	public long _freeCoinsWon;	
	
	public int _iAPPurchasesCount;
	public float _iAPPurchasesAmt;
	
	public int _iAPCandyPurchasesCount;
	public float _iAPCandyPurchasesAmt;
	
	public long _candyEarned;
	public int _bonusGames;
	
	public int _megaWins;
	public int _bigWins;

	public int _sessionCount;
	#endregion
	
	#region constructors
	public StatsRecord ()
	{

	}
	#endregion
	
	#region functions
	/// <summary>
	/// Returns false at the first field it rejects, and fields assigned before that point keep
	/// their new values. The input line is logged before it is split.
	/// </summary>
	public bool ParseRecord (string recordString)
	{
		ObsatixLogger.Log("Record :: " + recordString);
		bool retValue = true;
		// RemoveEmptyEntries drops the empty entry after GetRecordString's trailing ";". It also
		// drops empty fields in the middle, which shifts every later field to a lower index.
		string[] statsFields = recordString.Split(new string[]{this.m_fieldDelimiter},
					                                          StringSplitOptions.RemoveEmptyEntries);
		// Indices 0 through 9 are read without a length check, so the line must hold at least 10
		// entries.
		this._recordID = statsFields[0];
		
		int intValue = this.m_defaultIntValue;
		int.TryParse(statsFields[1], out intValue);
		if (intValue == this.m_defaultIntValue) {
			retValue = false;
			return retValue;
		}
		this._spinsCount = intValue;
		
		intValue = this.m_defaultIntValue;
		int.TryParse(statsFields[2], out intValue);
		if (intValue == this.m_defaultIntValue) {
			retValue = false;
			return retValue;
		}
		this._spinsWinCount = intValue;
		
		intValue = this.m_defaultIntValue;
		int.TryParse(statsFields[3], out intValue);
		if (intValue == this.m_defaultIntValue) {
			retValue = false;
			return retValue;
		}
		this._jackpots = intValue;
		
		// Winnings are rejected only when the text is exactly -1, while the free-coin fields below
		// reject any negative value.
		long winValue = this.m_defaultIntValue;
		long.TryParse(statsFields[4], out winValue);
		if (winValue == -1) {
			retValue = false;
			return retValue;
		}
		this._winnings = winValue;
		
		intValue = this.m_defaultIntValue;
		int.TryParse(statsFields[5], out intValue);
		if (intValue == this.m_defaultIntValue) {
			retValue = false;
			return retValue;
		}
		this._freeSpins = intValue;
		
		winValue = this.m_defaultIntValue;
		long.TryParse(statsFields[6], out winValue);
		if (winValue < 0) {
			retValue = false;
			return retValue;
		}
		this._freeCoinsEarned = winValue;
		
		winValue = this.m_defaultIntValue;
		long.TryParse(statsFields[7], out winValue);
		if (winValue < 0) {
			retValue = false;
			return retValue;
		}
		this._freeCoinsWon = winValue;
		
		int coinsValue = this.m_defaultIntValue;
		int.TryParse(statsFields[8], out coinsValue);
		if (coinsValue < 0) {
			retValue = false;
			return retValue;
		}
		this._iAPPurchasesCount = coinsValue;
		
		// IAP amounts are parsed as float; a negative amount rejects the record.
		float currencyValue = this.m_defaultIntValue;
		float.TryParse(statsFields[9], out currencyValue);
		if (currencyValue < 0) {
			retValue = false;
			return retValue;
		}
		this._iAPPurchasesAmt = currencyValue;
		
		// Bet amount at index 10 is optional; without it _betAmount keeps its previous value.
		if(statsFields.Length > 10)
		{
			winValue = this.m_defaultIntValue;
			long.TryParse(statsFields[10], out winValue);
			if ( winValue < 0) {
				retValue = false;
				return retValue;
			}
			this._betAmount = winValue;
		}
		
		// Once more than 11 entries are present, this block reads indices 11 through 16, so such a
		// line must carry all of them.
		if (statsFields.Length > 11)
		{
			coinsValue = this.m_defaultIntValue;
			int.TryParse(statsFields[11], out coinsValue);
			if (coinsValue < 0) {
				retValue = false;
				return retValue;
			}
			this._iAPCandyPurchasesCount = coinsValue;
			
			currencyValue = this.m_defaultIntValue;
			float.TryParse(statsFields[12], out currencyValue);
			if (currencyValue < 0) {
				retValue = false;
				return retValue;
			}
			this._iAPCandyPurchasesAmt = currencyValue;
			
			winValue = this.m_defaultIntValue;
			long.TryParse(statsFields[13], out winValue);
			if (winValue < 0) {
				retValue = false;
				return retValue;
			}
			this._candyEarned = winValue;
			
			intValue = this.m_defaultIntValue;
			int.TryParse(statsFields[14], out intValue);
			if (intValue == this.m_defaultIntValue) {
				retValue = false;
				return retValue;
			}
			this._bonusGames = intValue;
			
			intValue = this.m_defaultIntValue;
			int.TryParse(statsFields[15], out intValue);
			if (intValue == this.m_defaultIntValue) {
				retValue = false;
				return retValue;
			}
			this._megaWins = intValue;
			
			intValue = this.m_defaultIntValue;
			int.TryParse(statsFields[16], out intValue);
			if (intValue == this.m_defaultIntValue) {
				retValue = false;
				return retValue;
			}
			this._bigWins = intValue;
		}

		// Session count at index 17 is read only when present; a negative value rejects the
		// record.
		if(statsFields.Length > 17)
		{
			coinsValue = this.m_defaultIntValue;
			int.TryParse(statsFields[17], out coinsValue);
			if (coinsValue < 0) {
				retValue = false;
				return retValue;
			}
			this._sessionCount = coinsValue;
		}

		return retValue;
	}

	/// <summary>
	/// Writes fields in the exact index order ParseRecord expects, with a delimiter after every
	/// value including the last. For example, a record starting with ID "A" and 5 spins begins
	/// "A;5;" and ends with ";".
	/// </summary>
	public string GetRecordString ()
	{
		string mystring = string.Empty + this._recordID + this.m_fieldDelimiter;
		mystring += this._spinsCount + this.m_fieldDelimiter;
		mystring += this._spinsWinCount + this.m_fieldDelimiter;
		mystring += this._jackpots + this.m_fieldDelimiter;
		mystring += this._winnings + this.m_fieldDelimiter;
		
		mystring += this._freeSpins + this.m_fieldDelimiter;
		mystring += this._freeCoinsEarned + this.m_fieldDelimiter;
		mystring += this._freeCoinsWon + this.m_fieldDelimiter;
		
		mystring += this._iAPPurchasesCount + this.m_fieldDelimiter;
		mystring += this._iAPPurchasesAmt + this.m_fieldDelimiter;
		
		mystring += this._betAmount + this.m_fieldDelimiter;
		
		mystring += this._iAPCandyPurchasesCount + this.m_fieldDelimiter;
		mystring += this._iAPCandyPurchasesAmt + this.m_fieldDelimiter;
		
		mystring += this._candyEarned + this.m_fieldDelimiter;
		
		mystring += this._bonusGames + this.m_fieldDelimiter;
		
		mystring += this._megaWins + this.m_fieldDelimiter;
		mystring += this._bigWins + this.m_fieldDelimiter;

		mystring += this._sessionCount + this.m_fieldDelimiter;
		return mystring;
	}
	
	/// <summary>
	/// Zeroes every counter but leaves _recordID, so the record keeps its identity after a reset.
	/// </summary>
	public void ResetRecordValues ()
	{
		this._spinsCount = 0;
		this._spinsWinCount = 0;
		this._jackpots = 0;
		this._winnings = 0;
		
		this._betAmount = 0;
		
		this._freeSpins = 0;
		this._freeCoinsEarned = 0;
		this._freeCoinsWon = 0;
		
		this._iAPPurchasesCount = 0;
		this._iAPPurchasesAmt = 0;
		
		this._iAPCandyPurchasesCount = 0;
		this._iAPCandyPurchasesAmt = 0;
		
		this._candyEarned = 0;
		
		this._bonusGames = 0;
		this._megaWins = 0;
		this._bigWins = 0;

		this._sessionCount = 0;
	}
	
	/// <summary>
	/// Copies every counter from record but not its _recordID; record must not be null.
	/// </summary>
	public void CopyRecordValuesFrom (StatsRecord record)
	{
		this._spinsCount = record._spinsCount;
		this._spinsWinCount = record._spinsWinCount;
		this._jackpots = record._jackpots;
		this._winnings = record._winnings;
		
		this._betAmount = record._betAmount;
		
		this._freeSpins = record._freeSpins;
		this._freeCoinsEarned = record._freeCoinsEarned;
		this._freeCoinsWon = record._freeCoinsWon;
		
		this._iAPPurchasesCount = record._iAPPurchasesCount;
		this._iAPPurchasesAmt = record._iAPPurchasesAmt;
		
		this._iAPCandyPurchasesCount = record._iAPCandyPurchasesCount;
		this._iAPCandyPurchasesAmt = record._iAPCandyPurchasesAmt;
		
		this._candyEarned = record._candyEarned;
		
		this._bonusGames = record._bonusGames;
		this._megaWins = record._megaWins;
		this._bigWins = record._bigWins;

		this._sessionCount = record._sessionCount;
	}
	
	/// <summary>
	/// formatMsg receives the rounded percentage as argument 0. For example, 3 wins in 7 spins
	/// gives 42.857, which is shown as 43; with no spins it receives "-" instead.
	/// </summary>
	public string GetWinPercentAsString (string formatMsg)
	{
		string valueStr = string.Empty;
		
		if (this._spinsCount > 0) {
			float winPercent = ((this._spinsWinCount * 100f) / this._spinsCount);
			valueStr = string.Format(formatMsg, Mathf.RoundToInt(winPercent).ToString());
		}
		else {
			valueStr = string.Format(formatMsg, "-");
		}
		
		return valueStr;
	}

	public string GetRTPPercentAsString (string formatMsg)
	{
		string valueStr = string.Empty;

		bool bCheckRTP = true;
		string installedVersion = GameSaveManager.Instance.FirstInstallVersion;
		// An empty install version is treated as 1.0.0, which is below 1.1.4, so the all-time
		// record then shows "-".
		if(installedVersion == string.Empty)
			installedVersion = "1.0.0";
		// Version needs dotted numeric text; any other non-empty value makes this constructor
		// throw.
		Version installVersion = new Version(installedVersion);
		Version targetVersion = new Version("1.1.4");
		ObsatixLogger.Log("#### DEVTAG this._recordID:" + this._recordID);
		ObsatixLogger.Log("#### DEVTAG installVersion:" + installVersion.ToString());
		ObsatixLogger.Log("#### DEVTAG currentVersion:" + D88Utils.GetCurrentGameVersion());
		ObsatixLogger.Log("#### DEVTAG targetVersion:" + targetVersion.ToString());
		// installed over 1.1.4, then all stats are valid : RTP > 0
		// installed under 1.1.4 and updated over 1.1.4, then alltime stats is not valid : show '-' 
		if(this._recordID == GameStatsManager.ALL_TIME_STATS && installVersion < targetVersion)
			bCheckRTP = false;

		// Winnings 450 against bets of 500 gives 90. A zero bet, or an all-time record from an
		// install below 1.1.4, shows "-" instead.
		if (bCheckRTP && this._betAmount > 0) {
			float rtpPercent = ((this._winnings * 100f) / this._betAmount);
			valueStr = string.Format(formatMsg, Mathf.RoundToInt(rtpPercent).ToString());
		}
		else {
			valueStr = string.Format(formatMsg, "-");
		}
	
		return valueStr;
	}
	#endregion
}
