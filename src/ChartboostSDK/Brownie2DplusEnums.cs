/*
 * Declares the enums shared across the slot game, one Unity-serializable struct, a static table of
 * string ids, and three ad enums in a ChartboostSDK namespace. None of these types has behaviour.
 * Most enums use implicit numbering from 0, so a member's number depends on its position. A few
 * enums pin explicit numbers, and some end in a Count or Total member whose value equals the
 * number of members before it. Because Unity saves enum fields as their numbers, inserting or
 * reordering members changes what those saved numbers mean.
 */
using UnityEngine;

/// <summary>
/// All reel match animations.
/// </summary>
public enum ReelMatchAnimation
{
	ScaleUp_Default,
	ScaleUp_Serial_LineDisplay,
	ScaleUp_Serial_Highlighting,
}

/// <summary>
/// Members take implicit values 0 to 6, with DefaultEaseInOutSine3Sec at 0 as the default;
/// inserting a member renumbers every member after it.
/// </summary>
public enum ReelSpinStopAnimationSet
{
	DefaultEaseInOutSine3Sec,
	InOutSine2Secs,
	InOutCirc3Secs,
	InOutQuad3Secs,
	EaseInSine2SecsFastBounce,
	EaseInCubic2SecsFastBounce,
	EaseInQuad3SecsSlowBounce
}

/// <summary>
/// How the reel stop sound should be used.
/// </summary>
public enum ReelStopSoundType
{
	Combined, // 1 reelstop sound for all reels
	Individual // 1 reelstop sound for each reel
}

public enum WinAnimationSet
{
    Default,
    Halloween,
    Oriental,
    Bunny_Eggs,
    Default2,
    XMas
}

/// <summary>
/// None is 0, so a new SlotAnims field starts out as None.
/// </summary>
public enum SlotAnims
{
    None,
    Jackpot,
    Freespin,
    BigWin,
    MegaWin,
}

/// <summary>
/// None is 0, so default(GameState) is None, not Started.
/// </summary>
public enum GameState
{
	None,
    Started,
    Paused,
    ShowingPopup,
    Spinning
}

/// <summary>
/// None is 0 and NewYearBallPopup is 40; adding popups only at the end keeps existing numbers
/// unchanged.
/// </summary>
public enum PopUpType
{
    None,
    AutoSpins,
	CoinStore,
	Stats,
	DailyBonus,
    OutOfCoins,
    Quit,
    IAPConsumePending,
    Leaderboards,
    Achievements,
    Menu,
    Welcome,
    MoreApps,
    GPSLogin,
    PayTable,
    RateUs,
    Share,
    Settings,
    Help,
	LoyaltyBonus,
    UpgradePopup,
	WhatsNew,
	Lobby,
	UnlockTheme,
	HackPopup,
	RewardVideoSuccess,
	RewardVideoFailure,
    BoostMenu,
    SessionMPopup,
    ProfileMenu,
    MiniGame,
    IAPPromoPopup,
    LevelUpPopup,
    LevelInfoPopup,
    DataSyncPopup,
    SaleBanner,
    MiniGameList,
    SpecialReward,
    EarnCandy,
    PotOGoldPayout,
    NewYearBallPopup
}

public enum IntAdsPlacement
{
    None,
    Spins10,
    Jackpot,
    LBClose,
    ACHClose,
    MenuClose,
    CoinStoreClose,
    PaytableClose,
    ACHUnlock,
    FreeCoinsClaim,
    LobbyClose,
    PlayNewMachine,
    NewSession,
    AutoSpinOver,
    StatsClose,
    MiniGameOver,

    /// <summary>
    /// TotalPlacements is 16, the count of members before it, None included, so it can size an
    /// array indexed by placement.
    /// </summary>
    TotalPlacements,
}

public enum Leaderboards
{
	None,
	Coins,
	Jackpots,
	Spins,
	BiggestWin
}

public enum Achievements  // Should be same id in GamePlayId android studios
{
	/// <summary>
	/// Explicit values 0 to 17 keep each achievement's number fixed even if its line moves.
	/// </summary>
	CarnivalBegins = 0,
	SpinAway = 1,
	SpinFiesta = 2,
	CarnivalSpinner = 3,
	JackpotJoy = 4,
	JackpotsJoker = 5,
	JackpotRush = 6,
	JackpotCarnival = 7,
	MerryGoRound = 8,
	PopcornWinner = 9,
	CarnivalMillionaire = 10,
	Whale = 11,
	CarnivalChampion = 12,
	FreeSpinner = 13,
	TopCoinWinner = 14,

    // Themed (2.17)
	CarnivalJoker = 15,
	OutOfLuck = 16,
	CarnivalWeek = 17,

	/// <summary>
	/// Implicitly 18, one past CarnivalWeek, which equals the achievement count and can serve as an
	/// array length or loop bound.
	/// </summary>
	Total
}

/// <summary>
/// Holds const string ids; the name prefixes achievement_, event_, leaderboard_ and quest_ give
/// each id's kind, because ids of different kinds are mixed together in the list.
/// </summary>
public static class GPGConst 
{	// Achievements
	public const string achievement_out_of_luck = "CgkIquG_r_4eEAIQFA";
	public const string event_server_reward_recd = "CgkIquG_r_4eEAIQLA";
	public const string achievement_free_spinner = "CgkIquG_r_4eEAIQCQ";
	public const string achievement_carnival_spinner = "CgkIquG_r_4eEAIQCA";
	public const string achievement_jackpot_joker = "CgkIquG_r_4eEAIQCw";
	public const string event_mini_game_free = "CgkIquG_r_4eEAIQKQ";
	public const string event_free_coins_earned = "CgkIquG_r_4eEAIQFw";
	public const string quest_1_jackpot_today = "CgkIquG_r_4eEAIQIA";
	public const string event_play_a_5_minute_session = "CgkIquG_r_4eEAIQLg";
	public const string event_share_reward_recd__referreduser = "CgkIquG_r_4eEAIQLQ";
	public const string event_mini_game_paid = "CgkIquG_r_4eEAIQKg";
	public const string achievement_whale = "CgkIquG_r_4eEAIQEA";
	public const string event_bonus_game_played = "CgkIquG_r_4eEAIQJQ";
	public const string event_play_a_10_minute_session = "CgkIquG_r_4eEAIQJg";
	
    // Main leaderboards iaw lvl/xp feature (2.17)
	public const string leaderboard_coin_winners = "CgkIquG_r_4eEAIQAQ";
	public const string achievement_spin_away = "CgkIquG_r_4eEAIQBg";
	public const string leaderboard_jackpot_leaders = "CgkIquG_r_4eEAIQAw";
	public const string achievement_merrygoround = "CgkIquG_r_4eEAIQBQ";
	public const string event_jackpot_won = "CgkIquG_r_4eEAIQGA";
	public const string leaderboard_top_spinners = "CgkIquG_r_4eEAIQAg";
	public const string achievement_carnival_champion = "CgkIquG_r_4eEAIQEQ";
	public const string achievement_carnival_millionaire = "CgkIquG_r_4eEAIQDw";
	public const string leaderboard_biggest_wins = "CgkIquG_r_4eEAIQIQ";
	public const string event_share_with_friend = "CgkIquG_r_4eEAIQJw";
	public const string event_free_spin_won = "CgkIquG_r_4eEAIQGw";
	public const string achievement_jackpot_joy = "CgkIquG_r_4eEAIQCg";
	public const string achievement_popcorn_winner = "CgkIquG_r_4eEAIQDg";
	public const string event_big_win = "CgkIquG_r_4eEAIQGQ";
	public const string achievement_jackpot_carnival = "CgkIquG_r_4eEAIQDQ";
	public const string event_candy_spent = "CgkIquG_r_4eEAIQJA";
	public const string event_share_reward_recd__referrer = "CgkIquG_r_4eEAIQKw";
	public const string event_mega_win = "CgkIquG_r_4eEAIQGg";
	public const string quest_10000_coins_in_a_day = "CgkIquG_r_4eEAIQHw";
	public const string event_watch_a_reward_video = "CgkIquG_r_4eEAIQKA"; 
	public const string event_spin_reels = "CgkIquG_r_4eEAIQHA";
	public const string achievement_spin_fiesta = "CgkIquG_r_4eEAIQBw";
	public const string achievement_jackpot_rush = "CgkIquG_r_4eEAIQDA"; 
	public const string event_candy_earned = "CgkIquG_r_4eEAIQIw";
	public const string achievement_carnival_begins = "CgkIquG_r_4eEAIQBA";
	public const string event_coins_won = "CgkIquG_r_4eEAIQFg";
	public const string event_unlock_new_machine = "CgkIquG_r_4eEAIQHg";
}

public enum ValueComboType
{
    NormalCombo,
    SuperCombo,
    MegaCombo,
    VIPCombo
}

/// <summary>
/// None is last (4), so default(RewardType) is Coins, not None; a field meant to start as None must
/// be set to it.
/// </summary>
public enum RewardType
{
	Coins,
	Spins,
	Candy,
	AutoSpins,
	None
}

/// <summary>
/// Each value is the payout itself, so (int)Coins_7_5k is 7500 and (int)Candy_2 is 2. No two
/// members share a value, so casting an amount back yields at most one member, and 0 matches none.
/// </summary>
public enum ScratchersWinType
{
	Coins_1k = 1000,
	Coins_2k = 2000,
	Coins_3k = 3000,
	Coins_4k = 4000,
	Coins_5k = 5000,
	Coins_7_5k = 7500,
	Coins_10k = 10000,
	Candy_2 = 2,
	Candy_Max = 15,
}

public enum GameEventType
{
	WelcomeBonusCollect,
	SpinStarted,
	SpinEnded,
	AutoSpinStarted,
	AutoSpinEnded,
	Jackpot,
	MegaWin,
	BigWin,
	NormalWin,
	DailyBonusComplete,
	MiniGameComplete,
	OutOfCoinsClosed,
	StoreOpen,
	StoreClosed,
	BoosterMenuOpen,
	BoosterMenuClosed,
	NewSession,
	IAPSuccess,
	InviteSuccess,
    LevelUp
}

public enum BoosterType
{
	Multiplier,
	PowerSpin
}

public enum MultiplierType
{
	/// <summary>
	/// Values are ordinals 0 to 3, not the factors: (int)M_5x is 2, not 5.
	/// </summary>
	M_2x,
	M_3x,
	M_5x,
	M_10x
}

/// <summary>
/// Serializable lets Unity show and save this struct when it is a field of a component, so its
/// three references can be set in the Inspector.
/// </summary>
[System.Serializable]
public struct MenuBoosterButton
{
	public GameObject btn;
	public TextMesh Text;
	public GameObject glow_prefab;
}

/// <summary>
/// None is last, so default(SaleType) is CoinExtra; SaleClickAction, IAPItems, IAPLimitType and
/// ScreenNames follow the same pattern.
/// </summary>
public enum SaleType
{
	CoinExtra,
	CandyExtra,
	CandyDisc,
	VIPDisc,
	StoreComboDisc,
	None
}

public enum SaleClickAction
{
	IAP,
	CoinStore,
	CandyStore,
	None
}

public enum ShareType
{
	None,
	Jackpot,
	MegaWin,
	Ach,
	Tell_A_Friend
}

public enum BannerTheme
{
	LimitedTime1,
	MegaSaleX,
	CandySale,
	VIP,
	RemoteUrl,
	VIP_Promo
}

public enum SpinnerType
{
	a, b, c
}

public enum IAPItems
{
    RemoveAds,
    AutoSpin100_Legacy,
    CoinPack1,
    CoinPack2,
    CoinPack3,
    CoinPack3_50Disc,
    CoinPack4,
    CoinPack5,
    CoinPack6,
    CandyPack1,
    CandyPack2,
    CandyPack3,
    CandyPack3_SuperSale,
    CandyPack3_MegaSale,
    CandyPack4,
    CandyPack5,
    CandyPack6,
    MardiGras,
    RioCraze,
    StPatricks,
    VIPTier,
    VIPTier_Disc,
    NewUserCombo1,
    StoreCombo,
    StoreCombo_Sale,
    StoreCombo_MegaSale,
    VIPCombo,
    VIPCombo_Sale,
    VIPCombo_MegaSale,
    SuperCombo,
    SuperCombo_Sale,
    SuperCombo_MegaSale,
    MegaCombo,
    MegaCombo_Sale,
    MegaCombo_MegaSale,
    None
}

public enum IAPLimitType
{
    AllTime,
    Today,
    Yesterday,
    ThisWeek,
    LastWeek,
    ThisMonth,
    LastMonth,
    None
}

public enum ScreenNames
{
	OutOfCoins,
	CoinStore,
	Leaderboard,
	Achievements,
	RateDialog,
	MachinesLobby,
	CandyStore,
	BoosterStore,
    LevelInfo,
	None
}

public enum Theme
{
    Fun_Fair,
    Mardi_Gras,
    Rio_Craze,
    St_Patricks,
    July_4th,
    Town_Circus,
    Oktoberfest,
    Trick_Or_Treat,
    Winter_Carnival,
    Oriental_Temple,
    Bunnies_And_Eggs,
    Turkey_Roast,
    /// <summary>
    /// Count is 12, the number of themes before it, and can serve as a loop bound or array length.
    /// </summary>
    Count
}

public enum ThemeUnlockType
{
	Auto,
	IAP,
	TimeFree
}

public enum MatchType
{
	Normal,
	Scattered,
    Both
}

public enum PayLineMethod
{
    NonConsecutive,
    Consecutive
}

// for mini games
public enum TurkeyType
{
	BlackTurkey,
	BrownTurkey
}

public enum MiniGameType
{
    Spinner,
    Scratchers,
    TrickOrTreat,
    CandyHunt,
    Match2Temple,
    TurkeySmash,
    None
}

public enum ADCVideoZoneType
{
    None,
    Interstitial,
    V4VC
}

public enum DataSyncError
{
    NoError,
    SyncOff,
    DataVersionHigh,
    ServerDataError,
    NoInternet,
    Hacker
}

/// <summary>
/// Tier1 to Tier5 are 0 to 4, so a tier can index a five-element table. TierVIP is pinned at 100,
/// outside that range, so Tier5 + 1 gives an unnamed value, not TierVIP.
/// </summary>
public enum PlayerLevelTier
{
    Tier1     = 0,
    Tier2     = 1,
    Tier3     = 2,
    Tier4     = 3,
    Tier5     = 4,
    TierVIP   = 100
};

public enum XPEventType
{
    ReelSpin,
    BigWin,
    MegaWin,
    JackPot,
    PowerUpUsed,
    IAPSuccess,
    WatchVideo_CB,
    FBLike,
    TwitterFollow,
    RateUs
};

// Unity chartboost ad player enums and structs
namespace ChartboostSDK
{
	/// <summary>
	/// Numbering starts at 1, so default(CBLevelType), which is 0, names no level type.
	/// </summary>
	public enum CBLevelType
    {
        HIGHEST_LEVEL_REACHED = 1,
        CURRENT_AREA = 2,
        CHARACTER_LEVEL = 3,
        OTHER_SEQUENTIAL = 4,
        OTHER_NONSEQUENTIAL = 5
    }
	
	 /// <summary>
	 /// Explicit values 0 to 3 keep each click error's number fixed.
	 /// </summary>
	 public enum CBClickError {
        UriInvalid = 0,
        UriUnrecognized = 1,
        AgeGateFailure = 2,
        Internal = 3
    }

    /// <summary>
    /// Ignore is 0 and so the default behavior.
    /// </summary>
    public enum CBStatusBarBehavior
    {
        Ignore,
        RespectButtons,
        Respect
    }
}

public enum AdProvider
{
	AdMob,
	Fyber,
	Adecco
}
