/// <summary>
/// Plain data holders for player levelling: each level pairs the XP it requires with a reward and a
/// tier, TierXP holds one XP amount per kind of player event, and LevelUpReward bundles coins,
/// candy, a booster, a multiplier and a theme to unlock.
/// </summary>
public class LevelInfo
{
	public int xpRequired;
	public LevelUpReward reward;
	public PlayerLevelTier tier;
}

public class TierXP
{
	public int REEL_SPIN;
	public int BIG_WIN;
	public int MEGA_WIN;
	public int JACKPOT;
	public int POWERUP_USED;
	public int IAP_SUCCESS;
	public int WATCH_VIDEO;
	public int SOCIAL_ACTION;

	/// <summary>
	/// Arguments map in order onto the same-named fields; since all eight are ints, swapped
	/// arguments still compile.
	/// </summary>
	public TierXP( int _REEL_SPIN, int _BIG_WIN, int _MEGA_WIN, int _JACKPOT, int _POWERUP_USED, int _IAP_SUCCESS, int _WATCH_VIDEO, int _SOCIAL_ACTION )
	{
		REEL_SPIN = _REEL_SPIN;
		BIG_WIN = _BIG_WIN;
		MEGA_WIN = _MEGA_WIN;
		JACKPOT = _JACKPOT;
		POWERUP_USED = _POWERUP_USED;
		IAP_SUCCESS = _IAP_SUCCESS;
		WATCH_VIDEO = _WATCH_VIDEO;
		SOCIAL_ACTION = _SOCIAL_ACTION;
	}
}

public class LevelUpReward
{
	public int							coins;
	public int							candy;
	public Booster						booster;
	public MultiplierType				multiplierType;
	public Theme						unlockThemeIndex = Theme.Count;
}
