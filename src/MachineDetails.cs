using System;

/// <summary>
/// Serializable so that Unity can edit and store these fields. Private fields are not serialized,
/// so unlock state and times must be saved some other way.
/// </summary>
[Serializable]
public class MachineDetails
{
	public int m_minBet;														// Minimum bet of this machine
	public int m_maxBet;														// Maximum bet of this machine
	public CustomLong m_maxPayout;												// Maximum payout of this machine

	public int m_priceInCandy = 100;

	/// <summary>
	/// A value of -1 means no unlock level has been set.
	/// </summary>
	private int m_unlockLevel = -1;

	public CustomLong m_unlockBalance;											// Unlock balance

	public string m_displayName;												// Machine Theme name, displayed in the lobby

	private bool m_isUnlocked;													// Whether this machine is unlocked or not
	public bool IsUnlocked { get { return m_isUnlocked; } set { m_isUnlocked = value; } } 

	public int UnlockLevel
	{
		get { return m_unlockLevel; }
		set { m_unlockLevel = value; }
	}

	private bool m_isUnlockedByTime;											// Whether this machine is unlocked by time or not
	public bool IsUnlockedByTime { get { return m_isUnlockedByTime; } set { m_isUnlockedByTime = value; } }

	/// <summary>
	/// This is kept as a string rather than a DateTime, so callers must parse it themselves.
	/// </summary>
	private string m_unlockedTime;												// Last time player unlocked machine

	public string UnlockedTime 
	{ 
		get { return m_unlockedTime; } 
		set { m_unlockedTime = value; } 
	}

	private bool m_isUnlockPopupShown;											// Whether this machine's unlock popup shown or not
	public bool IsUnlockPopupShown { get { return m_isUnlockPopupShown; } set { m_isUnlockPopupShown = value; } }

	private string m_lastPlayedTime;											// Last time player played the machine

	public string LastPlayedTime 
	{ 
		get { return m_lastPlayedTime; } 
		set { m_lastPlayedTime = value; } 
	}

	/// <summary>
	/// Both bounds use the day/month formats read by GetTimeFromFormattedString.
	/// </summary>
	public string m_startTime;													// Start time for unlocking magine
	public string m_endTime;													// End time for unlocking magine

	/// <summary>
	/// The order of the formats does not matter, because TryParseExact accepts a match against any
	/// of them.
	/// </summary>
	string [] m_dateFormats = { "dd-MM", "dd/MM" };

	/// <summary>
	/// Parses "dd-MM" or "dd/MM" with the invariant culture. No year is given, so the current year is
	/// used: "25/12" becomes 25 December of this year. Any other text, including null, returns
	/// DateTime.MaxValue, so an unparsable date compares as never reached.
	/// </summary>
	public DateTime GetTimeFromFormattedString(string timeString)
	{
		DateTime time;

		if(DateTime.TryParseExact(timeString, m_dateFormats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out time))
			return time;
		else
			return DateTime.MaxValue;
	}

	public MachineAnimAudioProperties m_animAudioProperties;					// Machine animation and audio properties
}

[Serializable]
public class MachineAnimAudioProperties
{
	public AudioManager.MusicFile m_bgMusic = AudioManager.MusicFile.SlotGameBg;		// Machine game background music

	public AudioManager.SfxFile m_reelSpiningStartSfx = AudioManager.SfxFile.None;		// Reel Spinning start sound
	public AudioManager.SfxFile m_reelSpinningSfx = AudioManager.SfxFile.SpinningLoop;	// Reel Spinning sound
	public AudioManager.SfxFile m_reelSpinningStopSfx = AudioManager.SfxFile.SpinningStop; // Reel Spinning stop sound	
	public AudioManager.SfxFile m_reelMatchSfx = AudioManager.SfxFile.None;				// Reel Match sound

	public AudioManager.SfxFile m_normalWinSfx = AudioManager.SfxFile.None;			// Normal win sound
	public AudioManager.SfxFile m_bigWinSfx = AudioManager.SfxFile.BigWin;			 	// Big win sound
	public AudioManager.SfxFile m_megaWinSfx = AudioManager.SfxFile.MegaWin;			// Mega win sound
	public AudioManager.SfxFile m_jackpotSfx = AudioManager.SfxFile.Jackpot;			// Jackpot sound
	public AudioManager.SfxFile m_freeSpinSfx = AudioManager.SfxFile.FreeSpin;	 		// Free spin sound

	public ReelSpinStopAnimationSet reelSpinStopAnim;							// Reel Spin Stop animation set
	public ReelStopSoundType m_reelStopSoundType;								// Reel Stop sound type
	public ReelMatchAnimation m_reelMatchAnimation;								// Reel match animation type
	public bool m_bReelAnimOverlayOn = false;									// On reel spin stop animation on reel side or all over
	public WinAnimationSet m_winAnimationSet;									// Machine Reel win animation sets
}
