/*
 * Collects the game's fixed tuning numbers, store and share links, service keys, share texts and
 * version values as constants and static arrays. It also defines two small data carriers:
 * IAPComboPack pairs a purchase item with coin and candy amounts, and GameEventWithData pairs an
 * event type with a win amount. Nothing here keeps state; callers such as GameController read the
 * constants directly.
 */
using UnityEngine;

public class GameConstants : MonoBehaviour 
{
	public const int RATE_MIN_COINS = 75000;
	public const int RATE_MIN_SPINS = 100;
	public const int RATE_MINIGAME_TRIGGER_MIN_COINS = 5000;
	public const int RATE_MINIGAME_TRIGGER_MIN_CANDY = 2;
	public const int SHARE_SLIDER_MIN_COINS = 50000;
	public const int SHARE_SLIDER_MIN_SPINS = 100;
	public const int MIN_SESSIONS_FOR_FEATUREPROMO = 2;
	/// <summary>
	/// Each mini game has its own play-again price constant, from 5 to 15 candy, so changing one
	/// leaves the others as they are.
	/// </summary>
	public const int SPINNER_MINI_GAME_PLAY_AGAIN_CANDY_PRICE = 5;
	public const int SCRATCHER_MINI_GAME_PLAY_AGAIN_CANDY_PRICE = 10;
	public const int WITCH_MINI_GAME_PLAY_AGAIN_CANDY_PRICE = 5;
	public const int CANDY_HUNT_PLAY_AGAIN_CANDY_PRICE = 5;
	public const int MATCH_TEMPLE_PLAY_AGAIN_CANDY_PRICE = 15;
	public const int TURKEY_SMASH_PLAY_AGAIN_CANDY_PRICE = 10;

	public const int DIGIT_ANIMATE_STEPS = 25;
	public const int DIGIT_ANIMATE_STEPS_LONG = 50;
	public const int DIGIT_ANIMATE_STEPS_LONG_SCORELIMIT = 200000;
	public const int DAILY_BONUS_SIGNIN_COIN = 1000;
	public const string KEY_MACHINE_STATE = "MachineState_";

	/// <summary>
	/// static readonly fixes the array reference but not its elements, so any code can still
	/// overwrite an entry. The lengths differ: coin packs use indices 0 to 6 and candy packs 0 to
	/// 7, so index 7 is valid only for candy packs.
	/// </summary>
	public static readonly int[] COINPACKS_QUANTITY = new int[7] {100000, 250000, 750000, 750000, 2000000, 5000000, 10000000};
	public static readonly int[] CANDYPACKS_QUANTITY = new int[8] {100, 220, 625, 625, 625, 1500, 3500, 10000};
	
	public const string ANDROID_APP_LINK = "market://details?id=com.example.slotsgame";
	public const string ANDROID_WEB_LINK = "http://play.google.com/store/apps/details?id=com.example.slotsgame";
	public const string ANDROID_INTENT_LINK = "http://links.example/and_slots";
	
	public const string IOS_APP_LINK = "itms-apps://itunes.apple.com/app/id000000000";
	public const string IOS_WEB_LINK="https://itunes.apple.com/app/id000000000?mt=8";
	public const string IOS_INTENT_LINK = "http://links.example/ios_slots";

	public const string CB_APP_ID_ANDROID = "YOUR_CHARTBOOST_APP_ID_ANDROID";
	public const string CB_APP_SIG_ANDROID = "YOUR_CHARTBOOST_APP_SIGNATURE_ANDROID";
	
	public const string CB_APP_ID_IOS = "YOUR_CHARTBOOST_APP_ID_IOS";
	public const string CB_APP_SIG_IOS = "YOUR_CHARTBOOST_APP_SIGNATURE_IOS";

	public const string FLURRY_ID_ANDROID = "YOUR_FLURRY_API_KEY_ANDROID";
	public const string FLURRY_ID_IOS = "YOUR_FLURRY_API_KEY_IOS";

	public const string SP_APP_ID = "YOUR_FYBER_APP_ID";
	public const string SP_SECRET_TOKEN = "YOUR_FYBER_SECRET_TOKEN";
	/// <summary>
	/// The display names are capitalized and the ids are lowercase, so a case-sensitive comparison
	/// of a name with an id never matches.
	/// </summary>
	public const string SP_GAME_CURRENCY_COIN = "Coins";
	public const string SP_GAME_CURRENCY_CANDY = "Candy";
	public const string SP_GAME_CURRENCYID_COIN = "coins";
	public const string SP_GAME_CURRENCYID_CANDY = "candy";
	
	public const string SP_APP_ID_IOS = "YOUR_FYBER_APP_ID_IOS";
	public const string SP_SECRET_TOKEN_IOS = "YOUR_FYBER_SECRET_TOKEN_IOS";

	public const string NATIVEX_APP_ID_ANDROID = "YOUR_NATIVEX_APP_ID_ANDROID";
	public const string NATIVEX_APP_ID_IOS = "YOUR_NATIVEX_APP_ID_IOS";

	public const string SHARE_SUBJECT = "Download Bet Spin!";
	public const string SHARE_SUBJECT2 = "Checkout Carnival Slots!";
	public const string SHARE_SUBJECT3 = "Carnival Slots Free Candy From a Friend!";
	public const string SHARE_SUBJECT_NY_JACKPOT = "Checkout My New Year Jackpot Ball!";

	/// <summary>
	/// Texts containing {0} or {1} are composite format strings for string.Format. Each needs one
	/// argument per placeholder, and any literal brace added later must be doubled.
	/// </summary>
	public const string SHARE_MSG = "Checkout Carnival Slots! The most addictive mini casino for your phone!\nGet Free!"; 
	public const string SHARE_MSG2 = "10+ Fantastic Slots with Mini Games! Get the '24/7 Celebration' on your phone NOW!"; 
	/// <summary>
	/// The dollar sign is literal text because this is not an interpolated string, so an argument
	/// of 5000 yields "$5000 JACKPOT".
	/// </summary>
	public const string SHARE_MSG_JACKPOT = "Yay! Got a ${0} JACKPOT in Carnival Slots. You can get it too!"; 
	public const string SHARE_MSG_MEGAWIN = "Woo Hoo! Got a MEGA WIN in Carnival Slots. Download FREE!";
	public const string SHARE_MSG_ACH = "Unlocked '{0}' trophy in Carnival Slots! Get the fun @";
	public const string SHARE_MSG_LEVELUP = "Hurray! Reached Level {0} in Carnival Slots. Join me now!";
	/// <summary>
	/// Slider texts use Unity rich-text color tags, which render only where rich text is enabled
	/// and otherwise show as plain markup.
	/// </summary>
	public const string SHARE_SLIDER_MSG = "<color=#ffc70f>Having Fun?</color><color=#d8c882> Tell A Friend!</color>";
	public const string SHARE_SLIDER_MSG_JACKPOT = "<color=#ffc70f>Yay!</color><color=#d8c882> Share Your Jackpot!</color>";
	public const string SHARE_SLIDER_MSG_MEGAWIN = "<color=#ffc70f>MEGA WIN!</color><color=#d8c882> Brag about it!</color>";
	public const string SHARE_SLIDER_MSG_ACH = "<color=#ffc70f>{0}</color><color=#d8c882>        Brag?</color>";
	public const string SHARE_MSG_BRANCH = "Checkout Carnival Slots! Download using my link to get {0} Candy absolutely FREE! Get {1} for each share!";
	public const string SHARE_MSG_NY_JACKPOT = "Like & Share my New Year Jackpot Ball in Carnival Slots! Download too for a chance to win $5M Coins!";

	public const string FB_PAGE_WEB_LINK = "https://www.facebook.com/000000000000000";
	public const string FB_PAGE_APP_LINK_IOS = "fb://profile/000000000000000";
	public const string FB_PAGE_APP_LINK_ANDROID = "fb://page/000000000000000";
	public const string FB_PAGE_ID = "000000000000000";
	public const string TWITTER_PAGE_WEB_LINK = "https://twitter.com/exampleslotsgame";

	/// <summary>
	/// Versions are strings, so they compare as text rather than as numbers: "1.10" sorts before
	/// "1.9". The int data versions compare numerically.
	/// </summary>
	public const string GameVersion = "1.5.8";
	public const string iOSGameVersion = "1.5.8";
	public const string WhatsNewVersion = "1.4.5";
	public const string iOSWhatsNewVersion = "1.4.5";
	public const int DataVersion = 2;
	public const int iOSDataVersion = 2;
	public const string CopyRight = "©{0} Obsatix Games";

	/// <summary>
	/// GameController passes this as the bucket name to Branch.getCredits, so it must match the
	/// bucket the candy credits are recorded under.
	/// </summary>
	public const string BRANCH_BUCKET_CANDY = "Candy";

	public const string TOAST_MSG_NO_INTERNET = "No Internet! Try again later";

	/// <summary>
	/// Reports test mode as off: the local starts false and is returned unchanged.
	/// </summary>
	public static bool IsTestModeOn()
	{
		bool isTestOn = false;
		return isTestOn;
	}
}

/// <summary>
/// Reference type whose three public fields are set once by the constructor but stay writable
/// afterwards.
/// </summary>
public class IAPComboPack
{
	public IAPItems m_IAPItem;
	public int m_coins;
	public int m_candy;
	public IAPComboPack(IAPItems iapItem, int coins, int candy)
	{
		m_IAPItem = iapItem;
		m_coins = coins;
		m_candy = candy;
	}
}

/// <summary>
/// Value type, so assigning or passing it copies both fields, and a change made to a copy leaves
/// the original alone. The win amount is a long, so values above int's 2,147,483,647 fit.
/// </summary>
public struct GameEventWithData 
{
	public GameEventType eventType;
	public long winAmount;
	public GameEventWithData(GameEventType EventType, long WinAmount)
	{
		eventType = EventType;
		winAmount = WinAmount;
	}
}
