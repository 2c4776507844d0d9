/*
 * Runs the game's promotions: a plane that flies a banner across the screen, two slide-in badges,
 * launch sale banners loaded from config, and a VIP promo popup. Game events come in through
 * reportGameEvent, which uses spin, jackpot, mega-win and session counts to pick a badge or to
 * schedule a delayed sale or VIP check. ShowPromo takes entries from the front of a shuffled
 * static PromoType queue until CheckAndShowPromo accepts one. That entry's banner is then filled
 * in and flown by the PlaneEnter and PlaneLeave coroutines, which share m_isShowingBanner. Sale
 * banners sit in m_saleBannersList with the displayed one at index 0, and closing it moves on to
 * the next. Many steps retry themselves with Invoke until config, a popup slot or a cached video
 * is ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ChartboostSDK;
using UnityEngine.UI;
using System;
using System.IO;


#region defines
/// <summary>
/// Kinds of promotion that can sit in the plane banner queue. InitialisePromoTypeList never adds
/// None, and CheckAndShowPromo has no case for it.
/// </summary>
public enum PromoType
{
	None,
	FacebookLike,
	TwitterFollow,
	MachineInfoUnlockAsk,
	MachineInfoUnlockRemind,
	WatchVideoCandy,
	EarnCandy,
	MultiplierPromo,
	RateUs,
	RemoveAds,
	UnlockVIP,
}

#endregion

/// <summary>
/// Scene singleton that owns every promo display. Awake keeps the first instance and destroys the
/// GameObject of any later copy, so Instance always points at the first one.
/// </summary>
public class PromoManager : MonoBehaviour {
	
	#region vars

	/// <summary>
	/// Key passed to the sale-banner ShowFeatureUtils in Start; it names that gate's records.
	/// </summary>
	private const string m_launchSaleBannerFeatureUtilKey = "Sale_Popups";
	/// <summary>
	/// Key for the VIP promo gate. It has its own records, so the two features are throttled
	/// separately.
	/// </summary>
	private const string m_VIPPromoBannerUtilslKey = "VIP_Promo";

	/// <summary>
	/// The {0} in the Earn format is filled by string.Format with a reward amount from
	/// ConfigManager, e.g. 500 gives "Earn 500".
	/// </summary>
	private string PROMO_MSG_EARN_CANDY = "Earn {0}";
	private string PROMO_MSG_WATCH = "Watch";

	/// <summary>
	/// The {0} gets the locked machine's m_maxPayout as formatted by GetLongValueString; the dollar
	/// sign is literal in the format.
	/// </summary>
	private string PROMO_MSG_JACKPOTS = "${0} Jackpots!";
	private string PROMO_MSG_MACHINE_ASK_1 = "Win Bigger!";
	private string PROMO_MSG_MACHINE_ASK_2_PART1 = "Go For New!";
	private string PROMO_MSG_MACHINE_ASK_2_PART2 = "Only!";
	private string PROMO_MSG_MACHINE_ASK_3_PART1 = "Try New Slots!";
	private string PROMO_MSG_MACHINE_ASK_3_PART2 = "Bets";
	
	/// <summary>
	/// Remind texts: banner 0 shows the unlock level under "Unlocks at", and banner 1 shows how
	/// many levels are left using the format below.
	/// </summary>
	private string PROMO_MSG_MACHINE_REMIND_1 = "Unlocks at";
	private string PROMO_MSG_MACHINE_REMIND_2 = "Tap to Unlock Now!";
	/// <summary>
	/// The {0} is the level difference computed in SetInfoInMachineRemindBannerGO, e.g. 30 - 28
	/// gives "2 Levels to Go".
	/// </summary>
	private string PROMO_MSG_MACHINE_REMIND_2_LEVELSTEXT = "{0} Levels to Go";

	private string PROMO_MSG_EARN_COINS_1 = "Need More Candy?";
	private string PROMO_MSG_EARN_COINS_2 = "Tap for Offers...";

	/// <summary>
	/// Line pairs for the multiplier promo. CheckAndShowPromo mixes them by booster balance: an
	/// empty balance uses both lines of set 1, and a small balance pairs set 2's first line with
	/// set 1's second line.
	/// </summary>
	private string PROMO_MSG_BUY_BOOSTER_1_LINE1 = "Youâ€™re Out of Boosts!";
	private string PROMO_MSG_BUY_BOOSTER_1_LINE2 = "Tap to Get More...";

	private string PROMO_MSG_BUY_BOOSTER_2_LINE1 = "Power Your Wins";
	private string PROMO_MSG_BUY_BOOSTER_2_LINE2 = "Tap Here to Buy";

	private string PROMO_RATEUS_LINE1 = "RATE GAME!";
	/// <summary>
	/// The {0} gets the rate-us reward amount. The spaces in the format are kept as given.
	/// </summary>
	private string PROMO_RATEUS_LINE2 = "Get {0}     Now!";

	private string PROMO_REMOVE_ADS_LINE1 = "REMOVE ADS!";
	private string PROMO_REMOVE_ADS_LINE2 = "Tap For Ad-Free!";

	/// <summary>
	/// The VIP banner text is fixed. CheckAndShowPromo only toggles the banner's SaleBadge child.
	/// </summary>
	private string PROMO_UNLOCK_VIP_LINE1 = "Become a ";
	private string PROMO_UNLOCK_VIP_LINE2 = "Unlock Higher Rewards!";

	//public vars

	public LobbyScreen m_lobbyScreenGO;
	/// <summary>
	/// CheckAndShowPromo picks one of these banners, and PlaneEnter activates it. When the plane
	/// leaves, PlaneLeave deactivates every child of m_bannerGO, so a banner is hidden after its
	/// flight only if it sits under that object.
	/// </summary>
	public GameObject m_watchVideoBannerGO;
	public GameObject m_facebookLikeBannerGO;
	public GameObject m_twitterFollowBannerGO;
	public GameObject m_earnCoinsBannerGO;
	public GameObject m_buyBoosterBannerGO;
	public GameObject m_rateUsBannerGO;
	public GameObject m_removeAdsBannerGO;
	public GameObject m_unlockVIPBannerGO;
	/// <summary>
	/// Both lists are used by index. The ask list gets a random index from 0 to Count-1, but
	/// SetInfoInMachineAskBannerGO only fills text for indices 0 to 2. The remind list is read at
	/// indices 0 and 1, so it needs at least two entries.
	/// </summary>
	public List<GameObject> m_machineUnlockAskBannersGOList;
	public List<GameObject> m_machineUnlockRemindBannersGOList;


	/// <summary>
	/// Seconds the plane hovers at m_planeStoppingPos before PlaneLeave starts. It is an int handed
	/// to WaitForSeconds.
	/// </summary>
	public int m_bannerWaitDelay = 3;
	/// <summary>
	/// True from the start of PlaneEnter until PlaneLeave has moved the plane back to the left
	/// edge. ShowPromo refuses to start a new flight while it is set, and ResetPlane only flies the
	/// plane out when it is set.
	/// </summary>
	bool m_isShowingBanner;

	/// <summary>
	/// The plane root that both coroutines move. Start caches its "Banners" child in m_bannerGO,
	/// and its "Blocker" child's BoxCollider2D is switched by DisablePromo and PlaneLeave.
	/// </summary>
	public GameObject m_planeBannerGO;
	GameObject m_bannerGO;

	/// <summary>
	/// World x positions. The plane is reset to the left edge after each flight, flies in until it
	/// passes the stopping position, and leaves once it passes the right edge.
	/// </summary>
	public float m_screenRightEdgePos;
	public float m_screenLeftEdgePos;
	public float m_planeStoppingPos;

	static PromoManager _instance;
	public static PromoManager Instance{
		get{
			return _instance;
		}
	}


	/// <summary>
	/// Static, so every PromoManager instance shares it and it outlives the object. ShowPromo
	/// removes entries from index 0, and InitialisePromoTypeList clears, refills and reshuffles it
	/// once it runs empty.
	/// </summary>
	static List<PromoType> m_availablePromoList = new List<PromoType>();
	/// <summary>
	/// Written by ShouldShowMachineUnlockAskBanner and read by SetInfoInMachineAskBannerGO and
	/// ShowLobby. A value of 0 means no locked machine was found, so a locked machine at index 0 is
	/// never promoted.
	/// </summary>
	int m_randomLockedMachineIndex;
	/// <summary>
	/// Written by IsAnyMachineLocked with the first locked machine's index, or 0 when none is
	/// locked. The remind banners and ShowLobby read it afterwards.
	/// </summary>
	int m_nextLockedMachineIndex;

	#endregion

	#region self Refs

	/// <summary>
	/// Slide-in earn-candy badge. DisplayEarnCandyPromoBadge shows it, and CloseEarnCandyPromoBadge
	/// or a new-user combo badge hides it.
	/// </summary>
	public GameObject m_bee7OwnPromoGO;

	#endregion

	#region launch sale feature
	/// <summary>
	/// Store sale tag, kept in step with ConfigManager.IsAnySaleOn by CheckForStoreSale.
	/// </summary>
	public GameObject m_storeSaleTagGO;
	/// <summary>
	/// Queue of sale banners from config, with the displayed one at index 0. Each entry's bannerGO
	/// is created on its first display and destroyed when CloseSaleBanner removes the entry.
	/// </summary>
	private List<SaleBanner> m_saleBannersList = new List<SaleBanner>();
	public ShowFeatureUtils m_launchSaleBannerUtils;
	/// <summary>
	/// Cache folder for downloaded remote sale images, set in Start.
	/// CheckForConfigAndLoadSaleBanner deletes it when no sale is running.
	/// </summary>
	private string m_saleImageDirPath;
	#endregion

	#region vip promo feature
	public ShowFeatureUtils m_VIPPromoBannerUtils;
	/// <summary>
	/// The VIP promo popup that is live now, or null. Unity's overloaded == makes a destroyed
	/// object compare equal to null, so the null checks also work after Destroy.
	/// </summary>
	private GameObject m_currentVIPpromoGO;
	#endregion

	#region Unity methods

	/// <summary>
	/// Runs before Start. If an earlier instance exists, this duplicate removes itself and returns,
	/// so none of its Start setup applies to the singleton.
	/// </summary>
	void Awake () {
		if(_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		else{
			_instance = this;
		}
	}
	
	// Use this for initialization
	void Start () {
		// Must be set before anything can call SaveTextureToFile, GetSavedImage or the cache
		// delete, since all three build paths from it.
		m_saleImageDirPath = Application.persistentDataPath + "/SaleImages";
		// Test mode and normal play pass different argument sets to both feature gates. The VIP
		// gate's Initialize takes one more argument than the sale gate's.
		if (GameConstants.IsTestModeOn())
		{
			m_launchSaleBannerUtils.Initialize(m_launchSaleBannerFeatureUtilKey, 1, 1, 1, 0, true);
			m_VIPPromoBannerUtils.Initialize(m_VIPPromoBannerUtilslKey, 1, 2, 2, 2, 4, true);
		}
		else
		{
			m_launchSaleBannerUtils.Initialize(m_launchSaleBannerFeatureUtilKey, 2, 1, 1, 4, true);
			m_VIPPromoBannerUtils.Initialize(m_VIPPromoBannerUtilslKey, 4, 2, 2, 7, 96, true);
		}
		
		// Must run before any flight, because PlaneLeave iterates the children of m_bannerGO to
		// hide them.
		m_bannerGO = m_planeBannerGO.transform.FindChild("Banners").gameObject;
		// Builds the first shuffled queue so the first ShowPromo call has entries to pick from.
		InitialisePromoTypeList();
		// Writes reward amounts into the static banners once. Amounts that change in config later
		// are not picked up, because this method is called only here.
		SetRewardValuesInStaticBannerGO();
		
		// Silences any promo sound left playing, so a new flight starts from silence.
		if (AudioManager.Instance != null)
			AudioManager.Instance.StopPromoSfx();

		// Subscribes to the reward-video-cached event; OnDisable removes the same handler.
		RegisterForChartboostEvents();
		// Asks for a rewarded video ahead of time, so the WatchVideoCandy case can pass its
		// HasRewardedVideo check when that entry comes up.
		ChartBoostManager.Instance.CacheRewardVideo(CBLocation.GameScreen);
		CheckForStoreSale();

		// On a fresh launch, NewSession goes both to this class and to ThemeSpecificHandler.
		// Sessions that start after a resume are reported from OnApplicationPause.
		if( GameController.Instance.IsNewLaunchForStart ) {
			this.reportGameEvent( GameEventType.NewSession );

			ThemeSpecificHandler.Instance.reportGameEvent( GameEventType.NewSession )
				;
		}
	}

	// pause / resume
	void OnApplicationPause(bool pause) {
		// Only resume (pause false) does anything. It refreshes the sale tag and reports
		// NewSession only when ConfigManager says a new session began during the pause.
		if (!pause) {
			this.CheckForStoreSale();
			
			if( ConfigManager.Instance.IsNewSessionStarted() ) {
				
				this.reportGameEvent( GameEventType.NewSession );

				ThemeSpecificHandler.Instance.reportGameEvent( GameEventType.NewSession );
			}
		}
	}

	/// <summary>
	/// Shows or hides the store sale tag. It runs at Start, on resume and on StoreOpen, so the tag
	/// follows config changes.
	/// </summary>
	void CheckForStoreSale()
	{
		if (ConfigManager.Instance.IsAnySaleOn)
		{
			m_storeSaleTagGO.SetActive(true);
		}
		else
		{
			m_storeSaleTagGO.SetActive(false);
		}
	}

	/// <summary>
	/// Removes the handler added in RegisterForChartboostEvents, so the event no longer calls into
	/// a disabled object.
	/// </summary>
	void OnDisable()
	{
		if (null != ChartBoostManager.Instance)
		{
			ChartBoostManager.Instance.OnRewardVideoCached -= OnCBRewardVideoCached;
		}
	}

	void RegisterForChartboostEvents()
	{
		if(null!= ChartBoostManager.Instance)
		{
			ChartBoostManager.Instance.OnRewardVideoCached += OnCBRewardVideoCached;
		}
	}

	void OnCBRewardVideoCached(CBLocation location)
	{
	}
	

	/// <summary>
	/// Logs one key/value pair twice: to Flurry under a fixed event name, and to Google Analytics
	/// when GAManager and its tracker exist. For example, ("Promo Displayed", "RateUs") becomes the
	/// GA action "Promo Displayed - RateUs", and an empty value gives "Promo Triggered - ".
	/// </summary>
	void LogAnalyticsEvent(string strEventParamName, string strEventParamValue)
	{

		Dictionary<string, string> paramMap = new Dictionary<string, string>();
		paramMap.Add (strEventParamName, strEventParamValue);
		Flurry.logEvent("Promo Events Test", paramMap);

		if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
				.SetEventCategory("Promo-SlotGame")
				.SetEventAction(string.Format("{0} - {1}", strEventParamName, strEventParamValue)));
		}
	}

	/// <summary>
	/// Rebuilds the promo queue from current player state. Facebook, Twitter and RateUs enter only
	/// while GameController still allows them, RemoveAds only before that purchase, and UnlockVIP
	/// only below the VIP tier. The other five types are always added, so a VIP player with ads
	/// removed who has already liked, followed and rated gets a five-entry queue.
	/// </summary>
	void InitialisePromoTypeList()
	{
		m_availablePromoList.Clear();

		if(!HasClickedFB()){
			m_availablePromoList.Add(PromoType.FacebookLike);
		}

		if(!HasFollowedTwitter()){
			m_availablePromoList.Add(PromoType.TwitterFollow);
		}

		if(!HasRatedBefore())
		{
			// RateUs also needs real play: more than 75000 coins or more than 100 spins. For
			// example, 80000 coins with 20 spins qualifies.
			if(GameSaveManager.Instance.TotalCoins > 75000L || GameStatsManager.Instance.TotalSpins > 100)
			{
				m_availablePromoList.Add(PromoType.RateUs);
			}
		}

		// These five types are always queued. CheckAndShowPromo still checks each one again when
		// it comes up.
		m_availablePromoList.Add(PromoType.MachineInfoUnlockAsk);
		m_availablePromoList.Add(PromoType.MachineInfoUnlockRemind);
		m_availablePromoList.Add(PromoType.WatchVideoCandy);
		m_availablePromoList.Add(PromoType.EarnCandy);
		m_availablePromoList.Add(PromoType.MultiplierPromo);
		if (!GameSaveManager.Instance.RemoveAdsPurchased)
		{
			m_availablePromoList.Add(PromoType.RemoveAds);
		}
		if (LevelManager.Instance.CurrentTier != PlayerLevelTier.TierVIP)
		{
			m_availablePromoList.Add(PromoType.UnlockVIP);
		}

		// Shuffling makes ShowPromo's take-from-front order random for each rebuilt queue.
		D88Utils.Shuffle(m_availablePromoList);
	}

	/// <summary>
	/// Writes fixed texts and config reward amounts into the static banners' TextMesh children. The
	/// Facebook and Twitter banners use one "Text" child, and the others use a "TextPre"/"TextPost"
	/// pair.
	/// </summary>
	void SetRewardValuesInStaticBannerGO()
	{
		//set plain text
		m_facebookLikeBannerGO.transform.FindChild ("Text").GetComponent<TextMesh> ().text = string.Format(PROMO_MSG_EARN_CANDY, ConfigManager.Instance.GetFBLikeRewardAmount ().ToString ());
		m_twitterFollowBannerGO.transform.FindChild ("Text").GetComponent<TextMesh> ().text = string.Format(PROMO_MSG_EARN_CANDY, ConfigManager.Instance.GetTWFollowRewardAmount().ToString ());

		m_watchVideoBannerGO.transform.FindChild ("TextPre").GetComponent<TextMesh> ().text = PROMO_MSG_WATCH;
		m_watchVideoBannerGO.transform.FindChild ("TextPost").GetComponent<TextMesh> ().text = string.Format(PROMO_MSG_EARN_CANDY, ConfigManager.Instance.GetWatchVideoRewardAmount ().ToString ());

		m_earnCoinsBannerGO.transform.FindChild ("TextPre").GetComponent<TextMesh> ().text = PROMO_MSG_EARN_COINS_1;
		m_earnCoinsBannerGO.transform.FindChild ("TextPost").GetComponent<TextMesh> ().text = PROMO_MSG_EARN_COINS_2;

		m_rateUsBannerGO.transform.FindChild ("TextPre").GetComponent<TextMesh> ().text = PROMO_RATEUS_LINE1;
		m_rateUsBannerGO.transform.FindChild ("TextPost").GetComponent<TextMesh> ().text = string.Format(PROMO_RATEUS_LINE2, ConfigManager.Instance.GetRateUsRewardAmount ().ToString ());

		m_removeAdsBannerGO.transform.FindChild("TextPre").GetComponent<TextMesh>().text = PROMO_REMOVE_ADS_LINE1;
		m_removeAdsBannerGO.transform.FindChild("TextPost").GetComponent<TextMesh>().text = PROMO_REMOVE_ADS_LINE2;

		m_unlockVIPBannerGO.transform.FindChild("TextPre").GetComponent<TextMesh>().text = PROMO_UNLOCK_VIP_LINE1;
		m_unlockVIPBannerGO.transform.FindChild("TextPost").GetComponent<TextMesh>().text = PROMO_UNLOCK_VIP_LINE2;
	}

	/// <summary>
	/// Shared by all three multiplier-promo tiers in CheckAndShowPromo. It writes both lines of the
	/// booster banner.
	/// </summary>
	void SetBuyBoosterValues(string Msg1, string Msg2)
	{
		m_buyBoosterBannerGO.transform.FindChild("TextPre").GetComponent<TextMesh>().text = Msg1;
		m_buyBoosterBannerGO.transform.FindChild("TextPost").GetComponent<TextMesh>().text = Msg2;
	}

	/// <summary>
	/// Uses m_nextLockedMachineIndex, so a ShouldShowMachineUnlockRemindBanner call (which runs
	/// IsAnyMachineLocked) must come first. Index 0 shows the unlock level, and index 1 shows the
	/// levels left.
	/// </summary>
	void SetInfoInMachineRemindBannerGO(int bannerIndex)
	{
		GameObject curBannerGO = m_machineUnlockRemindBannersGOList[bannerIndex];
		if(curBannerGO)
		{
			Transform image = curBannerGO.transform.FindChild("MachineIcon");
			if(image){
				// Takes the logo from m_themesInfo at the same index used for m_machineDetails, so
				// both arrays must list machines in the same order.
				Sprite machineSprite = m_lobbyScreenGO.m_themesInfo[m_nextLockedMachineIndex].GetComponent<ThemeDisplayInfo>().m_logo.GetComponent<SpriteRenderer>().sprite;
				image.GetComponent<SpriteRenderer> ().sprite = machineSprite;
			}
			// Unlike the icon, this child is used without a null check in both cases, so every
			// remind banner needs a LevelRemainingText child.
			Transform remainingText = curBannerGO.transform.FindChild("LevelRemainingText");

			switch (bannerIndex) {
			case 0:
				//Unlocks at
				//750

				string strLvl = m_lobbyScreenGO.m_machineDetails[m_nextLockedMachineIndex].UnlockLevel.ToString();

				curBannerGO.transform.FindChild("DetailText").GetComponent<TextMesh>().text = PROMO_MSG_MACHINE_REMIND_1;
				remainingText.GetComponent<TextMesh>().text = strLvl;

				break;

			// Level difference example: a machine that unlocks at level 30, seen at level 28,
			// shows "2 Levels to Go".
			case 1:
				
				//Tap to Unlock Now!
				//150 Levels to Go!
				
				string strRemainingLvl = (m_lobbyScreenGO.m_machineDetails[m_nextLockedMachineIndex].UnlockLevel - LevelManager.Instance.CurrentLevel).ToString();

				curBannerGO.transform.FindChild("DetailText").GetComponent<TextMesh>().text = PROMO_MSG_MACHINE_REMIND_2;
				remainingText.GetComponent<TextMesh>().text = string.Format(PROMO_MSG_MACHINE_REMIND_2_LEVELSTEXT, strRemainingLvl);

				break;
			}

		}
	}

	/// <summary>
	/// Uses m_randomLockedMachineIndex as set by ShouldShowMachineUnlockAskBanner. A banner index
	/// above 2 still gets the machine icon but no text.
	/// </summary>
	void SetInfoInMachineAskBannerGO(int bannerIndex)
	{
		GameObject curBannerGO = m_machineUnlockAskBannersGOList[bannerIndex];
		if(curBannerGO)
		{
			Transform image = curBannerGO.transform.FindChild("MachineIcon");
			if(image){
				Sprite machineSprite = m_lobbyScreenGO.m_themesInfo[m_randomLockedMachineIndex].GetComponent<ThemeDisplayInfo>().m_logo.GetComponent<SpriteRenderer>().sprite;
				image.GetComponent<SpriteRenderer> ().sprite = machineSprite;
			}

			switch (bannerIndex) {
			case 0:

				//Win Bigger!
				//$1 Billion Jackpots!
				
				curBannerGO.transform.FindChild("Text").GetComponent<TextMesh>().text = PROMO_MSG_MACHINE_ASK_1;
				// The jackpot line is optional: it is written only when the banner has a
				// JackpotValue child.
				Transform jackPotValueText = curBannerGO.transform.FindChild("JackpotValue");
				if(jackPotValueText){
					string strJackpot = m_lobbyScreenGO.m_machineDetails[m_randomLockedMachineIndex].m_maxPayout.GetLongValueString();
					jackPotValueText.GetComponent<TextMesh>().text = string.Format(PROMO_MSG_JACKPOTS, strJackpot);
				}
				break;

			case 1:

				//Go For New!
				//50k Only!
				
				curBannerGO.transform.FindChild("Text").GetComponent<TextMesh>().text = PROMO_MSG_MACHINE_ASK_2_PART1;
				curBannerGO.transform.FindChild("Text2").GetComponent<TextMesh>().text = PROMO_MSG_MACHINE_ASK_2_PART2;
				Transform candyValue = curBannerGO.transform.FindChild("CandyValue");
				if(candyValue){
					// The candy price is shown as a plain integer, without the abbreviated
					// formatting used for jackpots and bets.
					int iCandy = m_lobbyScreenGO.m_machineDetails[m_randomLockedMachineIndex].m_priceInCandy;
					candyValue.GetComponent<TextMesh>().text = iCandy.ToString();
				}
				break;

			case 2:

				//Try New Slots!
				//$50k Bets!
				
				curBannerGO.transform.FindChild("Text").GetComponent<TextMesh>().text = PROMO_MSG_MACHINE_ASK_3_PART1;
				curBannerGO.transform.FindChild("Text2").GetComponent<TextMesh>().text = PROMO_MSG_MACHINE_ASK_3_PART2;
				Transform maxBetText = curBannerGO.transform.FindChild("MaxBetValue");
				if(maxBetText){
					// The machine's max bet goes through CustomLong's abbreviated formatting.
					string strBet = CustomLong.GetLongValueString( m_lobbyScreenGO.m_machineDetails[m_randomLockedMachineIndex].m_maxBet);
					maxBetText.GetComponent<TextMesh>().text = strBet;
				}
				break;
			}
		}
	}

	/// <summary>
	/// A player counts as new with 200 or fewer spins, or with less than 5 days since first launch.
	/// Either one is enough: 500 spins on day 2 counts as new, and so does 150 spins on day 30.
	/// </summary>
	bool IsNewUserForPromo()
	{
		return (GameStatsManager.Instance.TotalSpins <= 200 || GameStatsManager.Instance.GetTimeSinceFirstLaunch().TotalDays < 5);
	}

	/// <summary>
	/// Entry point for game events. Each case decides whether to show a badge, refresh the sale
	/// tag, schedule a sale or VIP check, or clear sale banners.
	/// </summary>
	public bool reportGameEvent( GameEventType eventType, long winAmount = 0 )
	{
		bool isPromoBannerDisplayed = false;
		switch(eventType)
		{

		case GameEventType.WelcomeBonusCollect:
			break;

		case GameEventType.StoreOpen:
			this.CheckForStoreSale();
			break;

		case GameEventType.Jackpot:

			// Fires only on the very first jackpot, and only for a new user.
			if(IsNewUserForPromo() && GameStatsManager.Instance.TotalJackpots == 1)
			{
				DisplayNewUserComboPromoBadge();
			}
			break;

		case GameEventType.MegaWin:
			int totalMegaWins = GameStatsManager.Instance.TotalMegaWins;
			// Fires on the first and third mega win, whether or not the player is new.
			if (totalMegaWins == 1 || totalMegaWins == 3)
			{
				DisplayNewUserComboPromoBadge();
			}
			break;

		case GameEventType.SpinEnded:

			// Test mode uses small spin counts and an 11-spin cycle with a 4-minute session limit.
			// Live play uses 20, 50, 99 and 199 spins and a 33-spin cycle under 6 minutes. The
			// listed counts are checked first, so spin 99, though a multiple of 33, takes the
			// combo branch. Spin 66 at 5 minutes into the session shows the earn-candy badge, and
			// at 7 minutes nothing.
			if ( GameConstants.IsTestModeOn() )
			{
				if( GameStatsManager.Instance.TotalSpins == 4
					|| GameStatsManager.Instance.TotalSpins == 10
					|| GameStatsManager.Instance.TotalSpins == 15)
				{
					DisplayNewUserComboPromoBadge();
				}
				else if ( GameStatsManager.Instance.TotalSpins % 11 == 0 )
				{
					if ( GameStatsManager.Instance.GetSessionTime().TotalMinutes < 4 )
					{
						DisplayEarnCandyPromoBadge();
					}
				}
			}
			else
			{
				if( GameStatsManager.Instance.TotalSpins == 20
				|| GameStatsManager.Instance.TotalSpins == 50
				|| GameStatsManager.Instance.TotalSpins == 99
				|| GameStatsManager.Instance.TotalSpins == 199)
				{
					DisplayNewUserComboPromoBadge();
				}
				else if ( GameStatsManager.Instance.TotalSpins % 33 == 0 )
				{
					if ( GameStatsManager.Instance.GetSessionTime().TotalMinutes < 6 )
					{
						DisplayEarnCandyPromoBadge();
					}
				}
			}
			break;

		case GameEventType.OutOfCoinsClosed:
			// Tries the combo badge for new users first. The earn-candy badge follows whenever the
			// combo was not shown: the player is not new, the combo rules failed, or a popup
			// deferred it.
			bool newUserComboBadgeDisplayed = false;
			if(IsNewUserForPromo()){
				newUserComboBadgeDisplayed = DisplayNewUserComboPromoBadge();
			}
			if( !newUserComboBadgeDisplayed ){
				DisplayEarnCandyPromoBadge();
			}
			break;

		case GameEventType.BoosterMenuClosed:
			// Shown only to new users low on both multipliers (under 10) and candy (under 50).
			if(IsNewUserForPromo() && BoosterManager.Instance.GetTotalMultiplierBalance() < 10 && GameSaveManager.Instance.TotalCandy < 50)
			{
				DisplayNewUserComboPromoBadge();
			}
			break;

		case GameEventType.StoreClosed:
			bool newUserComboBadgeDisplayed2 = false;
			// Limited to new users who have made no purchase in the current session.
			if(IsNewUserForPromo() && (GameStatsManager.Instance.GetCurSesStats ()._iAPPurchasesCount == 0))
			{
				newUserComboBadgeDisplayed2 = DisplayNewUserComboPromoBadge();
			}
			break;

		// Sale loading is delayed by 0.1 s through Invoke, which finds the method by name, so
		// renaming CheckForConfigAndLoadSaleBanner breaks this call.
		case GameEventType.NewSession:

			////launch sale feature zone
			Invoke("CheckForConfigAndLoadSaleBanner", 0.1f);
			////launch sale feature zone

			#region VIP promo feature
			if (GameConstants.IsTestModeOn())
			{
				// Days is whole days, so 1.9 days gives 1 and fails this check. Sessions 2, 4 and
				// 6, and any multiple of 6, then schedule the VIP check.
				if (GameStatsManager.Instance.GetTimeSinceFirstLaunch().Days > 1)
				{
					if (GameStatsManager.Instance.TotalSessions == 2 || GameStatsManager.Instance.TotalSessions == 4
						|| GameStatsManager.Instance.TotalSessions == 6 || GameStatsManager.Instance.TotalSessions%6 == 0)
					{
						Invoke("CheckAndShowVIPpromo", 0.5f);
					}
				}
			}
			else
			{
				// Live rule: more than 3 whole days since first launch, and session 10, 15 or 25,
				// or any multiple of 25. For example, session 50 on day 10 schedules the VIP check
				// 0.5 s later.
				if (GameStatsManager.Instance.GetTimeSinceFirstLaunch().Days > 3)
				{
					if (GameStatsManager.Instance.TotalSessions == 10 || GameStatsManager.Instance.TotalSessions == 15
						|| GameStatsManager.Instance.TotalSessions == 25 || GameStatsManager.Instance.TotalSessions%25 == 0)
					{
						Invoke("CheckAndShowVIPpromo", 0.5f);
					}
				}
			}
			#endregion

			break;

		case GameEventType.IAPSuccess:
			// After any purchase, every queued sale banner is closed and dropped, and the sale
			// gate is marked as "later".
			HideAndClearSaleBanners();
			break;

		default:
			break;
		}

		return isPromoBannerDisplayed;
	}

	/// <summary>
	/// Retries a combo badge that an earlier call deferred because a popup was open at the time.
	/// </summary>
	public bool TriggerPendingPromoDisplay() {
		bool promoComboTriggered = false;
		if(GameController.Instance.m_bSalePromoDisplayPending){
			promoComboTriggered = DisplayNewUserComboPromoBadge();
		}
		return promoComboTriggered;
	}

	/// <summary>
	/// Shows the combo badge only when GameController allows it and total purchases are at most
	/// 2.0. If a popup is open, it sets the pending flag and returns false so
	/// TriggerPendingPromoDisplay can retry. Otherwise it hides the earn-candy badge and the
	/// free-spins video offer, slides the combo badge in and clears the flag. It returns true only
	/// when the badge actually appeared.
	/// </summary>
	bool DisplayNewUserComboPromoBadge()
	{
		bool isDisplayed = false;
		float fPurchaseVal = GameStatsManager.Instance.TotalPurchaseAmount;
		if(GameController.Instance.CanShowNewUserCombo1() && fPurchaseVal <= 2.0f)
		{
			if(GameController.Instance.CurrentGameState != GameState.ShowingPopup)
			{
				// The earn-candy badge and the combo badge share the slide-in spot, so only one is
				// kept visible.
				if(m_bee7OwnPromoGO.activeInHierarchy)
				{
					CloseEarnCandyPromoBadge();
				}
				if(GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_fSRewardVideoGO.activeInHierarchy){
					GameController.Instance.GameRefObject.SendMessage("HideFreeSpinsRV");
				}
				
				SlotGame sGO = GameController.Instance.GameRefObject.GetComponent<SlotGame>();
				GameObject curBannerGO =  sGO.m_newUserComboBadgeGO;
				curBannerGO.SetActive(true);
				// Sends DisableButton with false to the badge's NewUserOfferBadge child before it
				// slides in.
				curBannerGO.transform.FindChild("NewUserOfferBadge").SendMessage("DisableButton", false);
				
				// Puts the badge at a fixed x of -9.86, keeping y and z, so every slide starts
				// from the same point.
				curBannerGO.transform.position = new Vector3(-9.86f, curBannerGO.transform.position.y, curBannerGO.transform.position.z);
				SlideInPromoBadge(sGO.m_newUserComboBadgeGO);
				AudioManager.Instance.PlaySfx (AudioManager.SfxFile.CandyAdding, true);

				GameController.Instance.m_bSalePromoDisplayPending = false;
				isDisplayed = true;
			}
			else
			{
				GameController.Instance.m_bSalePromoDisplayPending = true;
			}
		}
		return isDisplayed;
	}

	/// <summary>
	/// Target x is the world x of a screen point Screen.width/15 pixels from the left edge. That is
	/// integer division, so 1000 px gives 66 px. Only "x" goes to iTween, so the moving object
	/// keeps its own y and z even though vMovePos copies them from the combo badge. The move eases
	/// out over 0.5 s.
	/// </summary>
	void SlideInPromoBadge(GameObject GO){
		SlotGame sGO = GameController.Instance.GameRefObject.GetComponent<SlotGame>();
		
		var screenStartX = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0) + Vector3.right * (Screen.width/15)).x;
		Vector3 vMovePos= new Vector3(screenStartX, sGO.m_newUserComboBadgeGO.transform.position.y, sGO.m_newUserComboBadgeGO.transform.position.z);
		Hashtable moveToParams = new Hashtable();
		moveToParams.Add ("x", vMovePos.x);	
		moveToParams.Add ("easetype",iTween.EaseType.easeOutQuad);
		moveToParams.Add ("time",0.5f);	
		iTween.MoveTo (GO, moveToParams);
	}

	/// <summary>
	/// Returns false only while the new-user combo popup is open as the IAP promo popup. Otherwise
	/// it hides the combo badge and the free-spins video offer, then slides in the earn-candy badge
	/// from wherever that badge currently sits.
	/// </summary>
	bool DisplayEarnCandyPromoBadge()
	{
		if(GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_newUserCombo1PopupGO.activeInHierarchy && GameController.Instance.CurrentPopup == PopUpType.IAPPromoPopup){
			return false;
		}

		GameObject newComboBadge = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_newUserComboBadgeGO;
		if(newComboBadge.activeInHierarchy){
			newComboBadge.SetActive(false);
		}
		if(GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_fSRewardVideoGO.activeInHierarchy){
			GameController.Instance.GameRefObject.SendMessage("HideFreeSpinsRV");
		}

		m_bee7OwnPromoGO.SetActive(true);
		SlideInPromoBadge(m_bee7OwnPromoGO);
		AudioManager.Instance.PlaySfx (AudioManager.SfxFile.CandyAdding, true);
		
		return true;
	}

	public void CloseEarnCandyPromoBadge()
	{
		m_bee7OwnPromoGO.SetActive(false);
	}
	#endregion

	#region Public Funcs

	/// <summary>
	/// Does nothing while the plane is flying. Otherwise it takes entries from the front of the
	/// queue until CheckAndShowPromo accepts one, and rebuilds the queue whenever it runs dry. The
	/// loop breaks after a second rebuild. Every rebuilt queue holds EarnCandy, which
	/// CheckAndShowPromo always accepts, so a fresh queue always produces a banner.
	/// </summary>
	public void ShowPromo()
	{
		if (!IsPromoBannerActive ()) {
			
			LogAnalyticsEvent("Promo Triggered", string.Empty);
			// The plane is idle here, so ResetPlane does nothing. This call only stops any
			// leftover PlaneEnter and the promo sounds.
			StopPromoBanners (false);

			int iLoopCount = 0;
			bool bPageOut = true;

			while (bPageOut) {
				if( iLoopCount > 1 )
					break;
				if (m_availablePromoList.Count > 0) {
					PromoType promoToShow = m_availablePromoList [0];
					// Each entry is removed whether it shows or not. A rejected type does not come
					// back until the next rebuild.
					m_availablePromoList.RemoveAt (0);
					if (CheckAndShowPromo (promoToShow)) {
						bPageOut = false;
					}


				} else {
					//out of all promos in list!
					InitialisePromoTypeList ();
					iLoopCount++;
				}
			}
		}
	}

	/// <summary>
	/// Checks each condition again at display time, since the queue may be stale. It picks and
	/// fills the banner, then on success starts the flight and logs it. The return value tells
	/// ShowPromo whether to stop looking.
	/// </summary>
	private bool CheckAndShowPromo(PromoType promoToShow){
		bool isPromoDisplayed = false;

		GameObject promoContentGO = null;

		switch(promoToShow)
		{
		case PromoType.FacebookLike:
			if(!HasClickedFB())
			{
				promoContentGO = m_facebookLikeBannerGO;
				isPromoDisplayed = true;
			}
			break;

		case PromoType.TwitterFollow:
			if(!HasFollowedTwitter())
			{
				promoContentGO = m_twitterFollowBannerGO;
				isPromoDisplayed = true;
			}
			break;

		case PromoType.MachineInfoUnlockAsk:
			if(ShouldShowMachineUnlockAskBanner())
			{
				// Random.Range with ints excludes the upper bound, so any index from 0 to Count-1
				// can be picked.
				int bannerIndex = UnityEngine.Random.Range( 0, m_machineUnlockAskBannersGOList.Count );

				promoContentGO = m_machineUnlockAskBannersGOList[ bannerIndex ];
				SetInfoInMachineAskBannerGO( bannerIndex );

				isPromoDisplayed = true;
			}
			break;

		case PromoType.MachineInfoUnlockRemind:
			// Banner 0 is used when the next locked machine is 2 or fewer levels away (a negative
			// gap also counts); otherwise banner 1 is used whenever any machine is locked. With an
			// unlock level of 30, level 28 gives banner 0 showing "30", and level 20 gives banner
			// 1 showing "10 Levels to Go".
			if(ShouldShowMachineUnlockRemindBanner1()){
				int bannerIndex = 0;
				promoContentGO = m_machineUnlockRemindBannersGOList[ bannerIndex ];
				SetInfoInMachineRemindBannerGO( bannerIndex );
				isPromoDisplayed = true;
			} else if(ShouldShowMachineUnlockRemindBanner2()){
				int bannerIndex = 1;
				promoContentGO = m_machineUnlockRemindBannersGOList[ bannerIndex ];
				SetInfoInMachineRemindBannerGO( bannerIndex );
				isPromoDisplayed = true;
			}
			break;

		case PromoType.WatchVideoCandy:
			// Without a cached video this entry is skipped and a cache request goes out, so the
			// entry can succeed after the next rebuild.
			if(ChartBoostManager.Instance.HasRewardedVideo(CBLocation.GameScreen))
			{
				promoContentGO = m_watchVideoBannerGO;
				isPromoDisplayed = true;
			}else{
				ChartBoostManager.Instance.CacheRewardVideo(CBLocation.GameScreen);
			}
			break;

		case PromoType.EarnCandy:
			promoContentGO = m_earnCoinsBannerGO;
			isPromoDisplayed = true;
			break;

		case PromoType.MultiplierPromo:
			// Three tiers by multiplier balance. 0 uses out-of-boosts text with a buy action, 1 to
			// 9 uses mixed text with a buy action, and 10 or more with no active multiplier uses
			// an activate action. A balance of 10 or more while a multiplier is active keeps the
			// text and action from the last time, and the banner still shows.
			if(BoosterManager.Instance.GetTotalMultiplierBalance() == 0)
			{
				SetBuyBoosterValues(PROMO_MSG_BUY_BOOSTER_1_LINE1, PROMO_MSG_BUY_BOOSTER_1_LINE2);
				// m_onClickFun holds a method name as a string, so it must match a method such as
				// OnBuyBoosterClick below.
				m_buyBoosterBannerGO.transform.FindChild("TapBtn").GetComponent<Button>().m_onClickFun = "OnBuyBoosterClick";
				
			}
			else if(BoosterManager.Instance.GetTotalMultiplierBalance() < 10)
			{
				SetBuyBoosterValues(PROMO_MSG_BUY_BOOSTER_2_LINE1, PROMO_MSG_BUY_BOOSTER_1_LINE2);
				m_buyBoosterBannerGO.transform.FindChild("TapBtn").GetComponent<Button>().m_onClickFun = "OnBuyBoosterClick";
				
			}
			else if(BoosterManager.Instance.GetTotalMultiplierBalance() >= 10 && !BoosterManager.Instance.IsAnyMultiplierActive())
			{
				SetBuyBoosterValues(PROMO_MSG_BUY_BOOSTER_2_LINE1, PROMO_MSG_BUY_BOOSTER_2_LINE2);
				m_buyBoosterBannerGO.transform.FindChild("TapBtn").GetComponent<Button>().m_onClickFun = "OnActivateBoosterClick";
			}
			promoContentGO = m_buyBoosterBannerGO;
			isPromoDisplayed = true;
			break;

		case PromoType.RateUs:
			promoContentGO = m_rateUsBannerGO;
			isPromoDisplayed = true;
			break;

		case PromoType.RemoveAds:
			if (!GameSaveManager.Instance.RemoveAdsPurchased)
			{
				promoContentGO = m_removeAdsBannerGO;
				isPromoDisplayed = true;
			}
			break;

		case PromoType.UnlockVIP:
			if (LevelManager.Instance.CurrentTier != PlayerLevelTier.TierVIP)
			{
				promoContentGO = m_unlockVIPBannerGO;
				// The sale badge is set on every display so it follows the current VIP sale state.
				if (ConfigManager.Instance.IsVIPSaleOn())
				{
					m_unlockVIPBannerGO.transform.FindChild("SaleBadge").gameObject.SetActive(true);
				}
				else
				{
					m_unlockVIPBannerGO.transform.FindChild("SaleBadge").gameObject.SetActive(false);
				}
				isPromoDisplayed = true;
			}
			break;
		}
		
		if(isPromoDisplayed){
			float bannerEnableDelay = 10f;
			// Tells the game object, through SendMessage, that a banner was triggered, passing a
			// 10-second delay.
			GameController.Instance.GameRefObject.SendMessage("OnPromoBannerTriggerInHUD", bannerEnableDelay);


			// Starting and stopping PlaneEnter by its string name is what lets StopCoroutine find
			// it, here and in StopPromoBanners.
			StopCoroutine ("PlaneEnter");
			StartCoroutine ("PlaneEnter", promoContentGO);
			
			LogAnalyticsEvent("Promo Displayed", promoToShow.ToString());
		}
		return isPromoDisplayed;
	}

	/// <summary>
	/// Activates the chosen banner and moves the plane right by 1/15 unit per frame until it passes
	/// the stopping position. It then hovers for m_bannerWaitDelay seconds and hands off to
	/// PlaneLeave. The speed depends on frame rate: at 60 fps the plane covers 4 units per second,
	/// so a 12-unit entry takes about 3 s.
	/// </summary>
	IEnumerator PlaneEnter(GameObject promoContentGO){
		
		promoContentGO.SetActive(true);

		m_planeBannerGO.GetComponent<Animator>().SetTrigger("Fly");
		
		m_isShowingBanner = true;
		AudioManager.Instance.PlayPromoSfx (AudioManager.PromoSfxFile.PlaneFlyStart, true );

		// plane in
		while(m_planeBannerGO.transform.position.x < m_planeStoppingPos) {
			m_planeBannerGO.transform.position += Vector3.right / 15f;
			yield return null;
		}

		AudioManager.Instance.PlayPromoSfx (AudioManager.PromoSfxFile.PlaneStill, true );

		m_planeBannerGO.GetComponent<Animator>().SetTrigger("Hover");
		
		// pause
		yield return new WaitForSeconds(m_bannerWaitDelay);

		StopCoroutine(PlaneLeave(3));
		// The exit uses speed 3, i.e. 3/45 = 1/15 unit per frame, the same pace as the entry.
		StartCoroutine(PlaneLeave(3));
	}

	/// <summary>
	/// Moves the plane speed/45 units per frame until it passes the right edge. It then hides every
	/// banner under m_bannerGO, snaps the plane back to the left edge, clears the showing flag and
	/// turns the blocker collider off. ResetPlane uses speed 10 (about 0.22 per frame) or 15 (about
	/// 0.33).
	/// </summary>
	IEnumerator PlaneLeave(int speed){
		// plane out
		AudioManager.Instance.PlayPromoSfx (AudioManager.PromoSfxFile.PlaneFlyEnd, false );
		
		m_planeBannerGO.GetComponent<Animator>().SetTrigger("Fly");
		while(m_planeBannerGO.transform.position.x < m_screenRightEdgePos) {
			m_planeBannerGO.transform.position += Vector3.right / 45f * speed;
			yield return null;
		}
		
		// disable all banners
		foreach(Transform PromoBannerGO in m_bannerGO.transform) {
			PromoBannerGO.gameObject.SetActive(false);
		}
		
		// move plane back to start
		m_planeBannerGO.transform.position = new Vector3(m_screenLeftEdgePos, m_planeBannerGO.transform.position.y, m_planeBannerGO.transform.position.z);
		m_isShowingBanner = false;
		// Turns off the blocker that DisablePromo may have enabled during the flight.
		m_planeBannerGO.transform.FindChild ("Blocker").GetComponent<BoxCollider2D> ().enabled = false;
	}

	public bool IsPromoBannerActive(){
		return m_isShowingBanner;
	}

	/// <summary>
	/// Starts a faster exit only when a banner is flying. An idle plane is left where it is.
	/// </summary>
	void ResetPlane(bool bExtraFast=false) {
		if (IsPromoBannerActive ()) {
			int speed = bExtraFast ? 15 : 10;
			StopCoroutine (PlaneLeave (speed));
			StartCoroutine (PlaneLeave (speed));
		}
	}

	/// <summary>
	/// Stops PlaneEnter, including its hover wait, flies the plane out if it is up, and stops promo
	/// sounds. Every button handler below calls it first, so a tap clears the banner.
	/// </summary>
	public void StopPromoBanners(bool bExtraFast=false)
	{
		StopCoroutine ("PlaneEnter");
		ResetPlane (bExtraFast);
		AudioManager.Instance.StopPromoSfx ();
	}
	/// <summary>
	/// The blocker collider goes on only when a banner is flying while a popup is shown. Passing
	/// false always turns it off.
	/// </summary>
	public void DisablePromo(bool disable){
		if(disable){
			if(IsPromoBannerActive() && GameController.Instance.CurrentGameState == GameState.ShowingPopup){
				m_planeBannerGO.transform.FindChild ("Blocker").GetComponent<BoxCollider2D> ().enabled = true;
			}
		}else{
			m_planeBannerGO.transform.FindChild ("Blocker").GetComponent<BoxCollider2D> ().enabled = false;
		}
	}

	/// <summary>
	/// The video is requested after the plane is sent away, so the banner is leaving while the
	/// video starts.
	/// </summary>
	public void OnWatchEarnCandyBtnClick()
	{
		AudioManager.Instance.PlaySfx (AudioManager.SfxFile.ButtonPress );

		StopPromoBanners (false);
		ChartBoostManager.Instance.ShowRewardVideo(CBLocation.GameScreen);
		LogAnalyticsEvent("Promo Clicked", PromoType.WatchVideoCandy.ToString());
	}
	/// <summary>
	/// strPromoType must be a PromoType member name; Enum.Parse throws on anything else. A machine
	/// index is passed to the lobby only for the two machine promos and only when it is above 0;
	/// otherwise an empty string is sent.
	/// </summary>
	void ShowLobby (string strPromoType) {
		AudioManager.Instance.PlaySfx (AudioManager.SfxFile.ButtonPress );
		PromoType promoType = (PromoType)System.Enum.Parse(typeof(PromoType), strPromoType);
		string strInitialToShow = string.Empty;
		if (promoType == PromoType.MachineInfoUnlockAsk && m_randomLockedMachineIndex > 0) {
			strInitialToShow = m_randomLockedMachineIndex.ToString();
		} else if (promoType == PromoType.MachineInfoUnlockRemind && m_nextLockedMachineIndex > 0) {
			strInitialToShow = m_nextLockedMachineIndex.ToString();
		}
		GameController.Instance.GameRefObject.SendMessage ("ShowLobbyPopup", strInitialToShow);

		
		LogAnalyticsEvent("Promo Clicked", promoType.ToString());
	}

	/// <summary>
	/// The banner closes and the click is logged only when D88Utils reports the link was opened.
	/// </summary>
	void OpenFBLink() {
		AudioManager.Instance.PlaySfx (AudioManager.SfxFile.ButtonPress );
		if(D88Utils.OpenFBLink()){
			StopPromoBanners (false);
			LogAnalyticsEvent("Promo Clicked", PromoType.FacebookLike.ToString());
		}
	}

	void OpenTwitterLink() {
		AudioManager.Instance.PlaySfx (AudioManager.SfxFile.ButtonPress );
		if(D88Utils.OpenTwitterLink()){
			StopPromoBanners (false);
			LogAnalyticsEvent("Promo Clicked", PromoType.TwitterFollow.ToString());
		}
	}
	
	void OnRateUsClicked()
	{
		AudioManager.Instance.PlaySfx (AudioManager.SfxFile.ButtonPress );
		if(D88Utils.HandleRateGame())
		{
			StopPromoBanners(false);
			LogAnalyticsEvent("Promo Clicked", PromoType.RateUs.ToString());
		}
	}

	void OnEarnCandyBtnClick()
	{
		AudioManager.Instance.PlaySfx (AudioManager.SfxFile.ButtonPress );
		if(D88Utils.ShowFyberOfferWall())
		{
			StopPromoBanners (false);
			LogAnalyticsEvent("Promo Clicked", PromoType.EarnCandy.ToString());
		}
	}

	void OnBuyBoosterClick(){
		AudioManager.Instance.PlaySfx (AudioManager.SfxFile.ButtonPress );
		StopPromoBanners (false);
		GameController.Instance.GameRefObject.SendMessage ("ShowBoosterStorePopup");
		LogAnalyticsEvent("Promo Clicked", PromoType.MultiplierPromo.ToString());
	}

	void OnActivateBoosterClick(){
		AudioManager.Instance.PlaySfx (AudioManager.SfxFile.ButtonPress );
		StopPromoBanners (false);
		GameController.Instance.GameRefObject.SendMessage ("OpenBoosterMenu", "PlanePromo");
		LogAnalyticsEvent("Promo Clicked", PromoType.MultiplierPromo.ToString());
	}

	/// <summary>
	/// During a VIP sale the sale banner's IAP item is bought; otherwise the regular VIP tier item.
	/// </summary>
	void OnVIPTierPackClick()
	{
		AudioManager.Instance.PlaySfx (AudioManager.SfxFile.ButtonPress );
		StopPromoBanners(false);

		if (ConfigManager.Instance.IsVIPSaleOn())
		{
			StoreManager.Instance.Purchase(ConfigManager.Instance.GetVIPSaleInfoBanner().iapItemId);
		}
		else
		{
			StoreManager.Instance.Purchase (IAPItems.VIPTier);
		}
		LogAnalyticsEvent("Promo Clicked", PromoType.UnlockVIP.ToString());
	}

	void OnRemoveAdsClick()
	{
		AudioManager.Instance.PlaySfx (AudioManager.SfxFile.ButtonPress );
		StopPromoBanners (false);
		StoreManager.Instance.Purchase(IAPItems.RemoveAds);
		LogAnalyticsEvent("Promo Clicked", PromoType.RemoveAds.ToString());
	}
	#endregion

	#region social link functions

	/// <summary>
	/// Inverts CanShowFBBanner: once GameController stops allowing the banner, the player counts as
	/// having clicked. The rate and Twitter checks below follow the same pattern.
	/// </summary>
	bool HasClickedFB()
	{
		if(GameController.Instance.CanShowFBBanner())
		{
			return false;
		}
		return true;
	}
	
	bool HasRatedBefore()
	{
		if(GameController.Instance.CanShowRateDialog())
		{
			return false;
		}
		return true;
	}
	
	bool HasFollowedTwitter()
	{
		if(GameController.Instance.CanShowTwitterBanner())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Has a side effect: it stores the random locked machine in m_randomLockedMachineIndex for
	/// SetInfoInMachineAskBannerGO and ShowLobby.
	/// </summary>
	bool ShouldShowMachineUnlockAskBanner() {
		bool res = false;
		m_randomLockedMachineIndex = GetRandomLockedMachineIndex ();
		if (m_randomLockedMachineIndex > 0) {
			res = true;
		}

		return res;
	}

	/// <summary>
	/// &amp;&amp; short-circuits, so IsAnyMachineLocked updates m_nextLockedMachineIndex before the
	/// array is indexed with it.
	/// </summary>
	bool ShouldShowMachineUnlockRemindBanner1() {
		bool res = false;
		if (IsAnyMachineLocked () && (m_lobbyScreenGO.m_machineDetails[m_nextLockedMachineIndex].UnlockLevel - LevelManager.Instance.CurrentLevel) <= 2) {
			res = true;
		}
		return res;
	}
	bool ShouldShowMachineUnlockRemindBanner2() {
		bool res = false;
		if (IsAnyMachineLocked ()) {
			res = true;
		}
		return res;
	}

	/// <summary>
	/// Resets m_nextLockedMachineIndex to 0, then stores the first machine that is not unlocked and
	/// whose UnlockLevel is not -1. Machines with -1 never count as locked here.
	/// </summary>
	bool IsAnyMachineLocked() {
		bool res = false;
		m_nextLockedMachineIndex=0;

		for (int index = 0; index < m_lobbyScreenGO.m_machineDetails.Length; ++index) {
			if (!m_lobbyScreenGO.m_machineDetails[index].IsUnlocked && m_lobbyScreenGO.m_machineDetails[index].UnlockLevel != -1)
			{
				m_nextLockedMachineIndex = index;
				res = true;
				break;
			}
		}
		return res;
	}

	/// <summary>
	/// Gathers every locked machine by the same rule as IsAnyMachineLocked and returns one at
	/// random, or 0 when none qualifies.
	/// </summary>
	int GetRandomLockedMachineIndex() {
		List<int> lockedIndex = new List<int>();
		for (int index = 0; index < m_lobbyScreenGO.m_machineDetails.Length; ++index) {
			if (!m_lobbyScreenGO.m_machineDetails[index].IsUnlocked && m_lobbyScreenGO.m_machineDetails[index].UnlockLevel != -1)
			{
				lockedIndex.Add(index);
			}
		}
		
		if (lockedIndex.Count > 0) {
			return lockedIndex[UnityEngine.Random.Range(0, lockedIndex.Count)];
		}
		return 0;
	}

	#endregion

	#region launch sale feature



	/// <summary>
	/// Runs only while the sale gate is open. If config is not fetched yet it retries every 0.5 s,
	/// and if a sale is on but the popup slot is busy it retries every 1 s. With the slot free it
	/// clears old banners and any VIP promo, loads the new list and shows its head. With no sale on
	/// it deletes the image cache.
	/// </summary>
	private void CheckForConfigAndLoadSaleBanner()
	{
		bool isConfigLoadComplete = ConfigManager.Instance.IsConfigFetchComplete();
		if (CanTriggerLaunchSaleFeature())
		{
			if (isConfigLoadComplete)
			{
				if (ConfigManager.Instance.IsAnySaleOn)
				{
					if (GameController.Instance.GameRefObject.GetComponent<SlotGame>().CanLaunchNewPopupTask(PopUpType.SaleBanner))
					{
						//reset the existing saleBannerList when new list is available
						if (m_saleBannersList.Count > 0)
						{
							// CloseSaleBanner destroys and logs the current head first, then Clear
							// drops the rest before the list is replaced.
							CloseSaleBanner();
							m_saleBannersList.Clear();
						}

						if (m_currentVIPpromoGO != null)
						{
							// A forced close, so the VIP gate is not marked as "later".
							CloseVIPPromo(true);
						}

						m_saleBannersList = ConfigManager.Instance.GetSaleBannersListFromConfig(SaleType.None);
						CheckAndDisplaySaleBanner();
						// Only a multi-banner sequence plays the start sound and sends the
						// display-start events; a single banner skips them.
						if (m_saleBannersList.Count > 1)
						{
							AudioManager.Instance.PlaySfx(AudioManager.SfxFile.FreeSpin, true);
							Dictionary<string, string> paramMap = new Dictionary<string, string>();
							paramMap.Add("Placement", "Launch");
							Flurry.logEvent("Sale Banner Display Start", paramMap);

							if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
							{
								GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
									.SetEventCategory("IAP Sale Promo")
									.SetEventAction("SaleBanner - DisplayStart"));
							}
						}
					}
					else
					{
						Invoke("CheckForConfigAndLoadSaleBanner", 1f);
					}
				}
				else
				{
					//if no active sale running(for user) remove existing cache.
					if (Directory.Exists(m_saleImageDirPath))
					{
						// Recursive delete, so no cached image from an ended sale is left behind.
						Directory.Delete(m_saleImageDirPath, true);
					}
				}
			}
			else
			{
				Invoke("CheckForConfigAndLoadSaleBanner", 0.5f);
			}
		}
	}

	/// <summary>
	/// VIP players lose only VIPDisc banners. Non-VIP players lose VIP-only banners, CandyDisc
	/// banners without exactly one store index, and remote-image banners with no URL or no
	/// connection. The URL is read from the list head, which is the banner the only caller passes
	/// in.
	/// </summary>
	bool IsSaleBannerValid(SaleBanner banner)
	{
		bool isSaleBannerValid = true;

		if (LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP)
		{
			if (banner.saleType == SaleType.VIPDisc)
			{
				isSaleBannerValid = false;
			}
		}
		else
		{
			if (banner.vipOnly)
			{
				isSaleBannerValid = false;
			}
			else if (banner.saleType == SaleType.CandyDisc && (banner.storeIndex.Count != 1))
			{
				isSaleBannerValid = false;
			}
			else if (banner.bannerTheme == BannerTheme.RemoteUrl)
			{
				if (m_saleBannersList[0].bannerUrl == string.Empty || !D88Utils.IsConnectedToInternet("http://google.com", 5000))
				{
					isSaleBannerValid = false;
				}
			}
		}

		return isSaleBannerValid;
	}

	/// <summary>
	/// Shows the list head when the popup slot is free, retrying every second otherwise. Invalid
	/// heads are dropped one per 0.1 s. A head with no bannerGO gets one built from its theme's
	/// prefab; a head that was only hidden is reactivated. Each display marks the sale gate and is
	/// logged.
	/// </summary>
	private void CheckAndDisplaySaleBanner()
	{
		if (m_saleBannersList.Count > 0)
		{
			if (GameController.Instance.GameRefObject.GetComponent<SlotGame>().CanLaunchNewPopupTask(PopUpType.SaleBanner))
			{
				if (!IsSaleBannerValid(m_saleBannersList[0]))
				{
					// Drops the invalid head and checks the new one in 0.1 s instead of recursing.
					m_saleBannersList.RemoveAt(0);
					Invoke("CheckAndDisplaySaleBanner", 0.1f);
					return;
				}

				GameController.Instance.GameRefObject.GetComponent<SlotGame>().ForceClosePopupAndShowSaleBanner();
				SetLaunchSaleBannerDisplayed();
				GameObject bannerPrefab = null;
				string purchaseQtyType = string.Empty;
				// Label for the amount line: candy for both candy sale types, coins for CoinExtra,
				// and empty for the rest.
				if (m_saleBannersList[0].saleType == SaleType.CandyExtra || m_saleBannersList[0].saleType == SaleType.CandyDisc)
				{
					purchaseQtyType = "Candy";
				}
				else if (m_saleBannersList[0].saleType == SaleType.CoinExtra)
				{
					purchaseQtyType = "Coins";
				}
				// A null bannerGO means this head has never been displayed. A non-null one was
				// hidden by ForceCloseSaleBannerAndVIPPromo and is reused.
				if (m_saleBannersList[0].bannerGO == null)
				{
					switch (m_saleBannersList[0].bannerTheme)
					{
						case BannerTheme.LimitedTime1:
							bannerPrefab = Resources.Load("SalePrefabs/SaleBannerLimitedTime1", typeof(GameObject)) as GameObject;
							m_saleBannersList[0].bannerGO = (GameObject)GameObject.Instantiate(bannerPrefab, bannerPrefab.transform.position, bannerPrefab.transform.rotation);

							if (m_saleBannersList[0].saleType == SaleType.CandyExtra || m_saleBannersList[0].saleType == SaleType.CoinExtra)
							{
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/FinalValue").GetComponent<Text>().text = D88Utils.GetFormattedCurrency((long)m_saleBannersList[0].finalQuantity);
								if (purchaseQtyType == "Candy")
								{
									m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/TypeImg/CandyImg").gameObject.SetActive(true);
								}
								else if (purchaseQtyType == "Coins")
								{
									m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/TypeImg/CoinImg").gameObject.SetActive(true);
								}
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/OriginalValue").GetComponent<Text>().text = D88Utils.GetFormattedCurrency((long)m_saleBannersList[0].origQuantity);
								// The badge below shows the bonus as (final − orig) / orig × 100,
								// cut to an int, e.g. 1200 against 1000 gives 20%.
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/Price").GetComponent<Text>().text = "Only $" + D88Utils.GetFormattedCurrency(m_saleBannersList[0].finalPrice);

								(m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/OffBadge/ValueText")).GetComponent<Text>().text = (int)((((float)m_saleBannersList[0].finalQuantity) - ((float)m_saleBannersList[0].origQuantity)) / ((float)m_saleBannersList[0].origQuantity) * 100) + "%";
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/OffBadge/OffText").GetComponent<Text>().text = "Extra";
							}
							else if (m_saleBannersList[0].saleType == SaleType.CandyDisc)
							{
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/FinalValue").GetComponent<Text>().text = "Only " + D88Utils.GetFormattedCurrency(m_saleBannersList[0].finalPrice) + "$";
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/FinalValue").GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/FinalValue").GetComponent<RectTransform>().localPosition = new Vector3(0, 3.0f, 0.0f);
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/OriginalValue").GetComponent<Text>().text = D88Utils.GetFormattedCurrency(m_saleBannersList[0].origPrice) + "$";
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/Price").GetComponent<Text>().text = string.Format("{0} {1}", D88Utils.GetFormattedCurrency((long)m_saleBannersList[0].finalQuantity), purchaseQtyType);
								// Discount from prices, cut to an int: 4.99 down to 2.99 gives 2 /
								// 4.99 × 100 = 40.08, shown as 40%.
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/OffBadge/ValueText").GetComponent<Text>().text = (int)(((m_saleBannersList[0].origPrice) - (m_saleBannersList[0].finalPrice)) / (m_saleBannersList[0].origPrice) * 100) + "%";
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/OffBadge/OffText").GetComponent<Text>().text = "OFF";
							}
							else if (m_saleBannersList[0].saleType == SaleType.StoreComboDisc)
							{
								// metaData must be a ValueComboType member name, or Enum.Parse
								// throws. The combo's amounts and prices come from a separate
								// config lookup, and VIPCombo writes nothing.
								ValueComboType comboType = (ValueComboType)Enum.Parse(typeof(ValueComboType), m_saleBannersList[0].metaData);
								SaleBanner comboToDispaly = ConfigManager.Instance.GetStoreComboFromConfig(comboType);
								switch (comboType)
								{
									case ValueComboType.NormalCombo:
									case ValueComboType.SuperCombo:
									case ValueComboType.MegaCombo:
										// Coins use CustomLong's abbreviated formatting, while
										// candy is shown as a plain number.
										m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/FinalValue").GetComponent<Text>().text = CustomLong.GetLongValueString(comboToDispaly.coinQuantity) + " + " + comboToDispaly.candyQuantity.ToString();
										m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/FinalValue").GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
										m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/FinalValue").GetComponent<RectTransform>().localPosition = new Vector3(0, 3.0f, 0.0f);
										m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/OriginalValue").gameObject.SetActive(false);
										m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/Price").GetComponent<Text>().text = string.Format("${0}", D88Utils.GetFormattedCurrency(comboToDispaly.finalPrice)); ;
										m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/OffBadge/ValueText").GetComponent<Text>().text = (int)(((comboToDispaly.origPrice) - (comboToDispaly.finalPrice)) / (comboToDispaly.origPrice) * 100) + "%";
										m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/OffBadge/OffText").GetComponent<Text>().text = "OFF";
										m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/TypeImg/CoinImg").gameObject.SetActive(true);
										// Both currency icons are turned on and moved to either
										// side of the combined amount.
										m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/TypeImg/CoinImg").transform.localPosition = new Vector3(-1.62f, 1.64f, 0);
										m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/TypeImg/CandyImg").gameObject.SetActive(true);
										m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/TypeImg/CandyImg").transform.localPosition = new Vector3(1.40f, 1.7f, 0);
										break;

									case ValueComboType.VIPCombo:

										break;
								}
							}

							// Starts the countdown shown in the banner's TimerArea.
							// RunSaleExpiryTimer only drives LimitedTime1 and CandySale banners.
							StartCoroutine("RunSaleExpiryTimer");
							break;

						case BannerTheme.MegaSaleX:
							bannerPrefab = Resources.Load("SalePrefabs/SaleBannerMegaSale2X", typeof(GameObject)) as GameObject;
							m_saleBannersList[0].bannerGO = (GameObject)GameObject.Instantiate(bannerPrefab, bannerPrefab.transform.position, bannerPrefab.transform.rotation);
							// The multiplier is followed by "X", so 2 gives "2X". The note prints
							// endTime as day and full month name in the current culture.
							m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/TopInfoArea/Value").GetComponent<Text>().text = m_saleBannersList[0].saleMx.ToString() + "X";
							m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/NOTE_text").GetComponent<Text>().text = string.Format("*Sale Valid Till {0}", m_saleBannersList[0].endTime.ToString("dd MMMM"));
							if (m_saleBannersList[0].saleType == SaleType.CandyExtra)
							{
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/TopInfoArea/ValueType").GetComponent<Text>().text = "CANDY";
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/BottomInfoArea/Candy_pack_img").gameObject.SetActive(true);
							}
							else if (m_saleBannersList[0].saleType == SaleType.CoinExtra)
							{
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/TopInfoArea/ValueType").GetComponent<Text>().text = "COINS";
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/BottomInfoArea/Coin_pack_img").gameObject.SetActive(true);
							}
							break;

						case BannerTheme.CandySale:
							bannerPrefab = Resources.Load("SalePrefabs/SaleBannerCandy", typeof(GameObject)) as GameObject;
							m_saleBannersList[0].bannerGO = (GameObject)GameObject.Instantiate(bannerPrefab, bannerPrefab.transform.position, bannerPrefab.transform.rotation);

							if (m_saleBannersList[0].saleType == SaleType.CandyExtra || m_saleBannersList[0].saleType == SaleType.CoinExtra)
							{
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/FinalValue").GetComponent<Text>().text = D88Utils.GetFormattedCurrency((long)m_saleBannersList[0].finalQuantity);
								if (purchaseQtyType == "Candy")
								{
									m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/CandyImgPair").gameObject.SetActive(true);
								}
								else if (purchaseQtyType == "Coins")
								{
									m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/CoinImgPair").gameObject.SetActive(true);
								}
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/OriginalValue").GetComponent<Text>().text = D88Utils.GetFormattedCurrency((long)m_saleBannersList[0].origQuantity);
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/Price").GetComponent<Text>().text = "Only $" + D88Utils.GetFormattedCurrency(m_saleBannersList[0].finalPrice);

								(m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/OffBadge/ValueText")).GetComponent<Text>().text = (int)((((float)m_saleBannersList[0].finalQuantity) - ((float)m_saleBannersList[0].origQuantity)) / ((float)m_saleBannersList[0].origQuantity) * 100) + "%";
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/OffBadge/OffText").GetComponent<Text>().text = "Extra";
							}

							else if (m_saleBannersList[0].saleType == SaleType.CandyDisc)
							{
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/FinalValue").GetComponent<Text>().text = "Only " + D88Utils.GetFormattedCurrency(m_saleBannersList[0].finalPrice) + "$";
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/FinalValue").GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/FinalValue").GetComponent<RectTransform>().position = new Vector3(0, 3.0f, 0.0f);
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/OriginalValue").GetComponent<Text>().text = D88Utils.GetFormattedCurrency(m_saleBannersList[0].origPrice) + "$";
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/Price").GetComponent<Text>().text = string.Format("{0} {1}", D88Utils.GetFormattedCurrency((long)m_saleBannersList[0].finalQuantity), purchaseQtyType);
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/OffBadge/ValueText").GetComponent<Text>().text = (int)(((m_saleBannersList[0].origPrice) - (m_saleBannersList[0].finalPrice)) / (m_saleBannersList[0].origPrice) * 100) + "%";
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/OffBadge/OffText").GetComponent<Text>().text = "OFF";
							}

							StartCoroutine("RunSaleExpiryTimer");
							StartCoroutine("RunSaleExpiryTimer");
							break;

						case BannerTheme.VIP:
							#region VIP
							// For a player already at the VIP tier this theme builds no banner
							// object.
							if (LevelManager.Instance.CurrentTier != PlayerLevelTier.TierVIP)
							{
								bannerPrefab = Resources.Load("SalePrefabs/SaleBannerVIP", typeof(GameObject)) as GameObject;
								m_saleBannersList[0].bannerGO = (GameObject)GameObject.Instantiate(bannerPrefab, bannerPrefab.transform.position, bannerPrefab.transform.rotation);
								// Prices go in through default float-to-string conversion, so 9.99
								// shows as "$9.99". The discount text spans two lines.
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/OriginalPrice").GetComponent<Text>().text = "$" + m_saleBannersList[0].origPrice;
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/FinalPrice").GetComponent<Text>().text = "$" + m_saleBannersList[0].finalPrice;
								m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/InfoArea/OffInfo").GetComponent<Text>().text = (int)(((m_saleBannersList[0].origPrice) - (m_saleBannersList[0].finalPrice)) / (m_saleBannersList[0].origPrice) * 100) + "%\nOFF";
							}
							#endregion
							break;

						case BannerTheme.RemoteUrl:
							#region Remote URL
							bannerPrefab = Resources.Load("SalePrefabs/SaleBannerRemote", typeof(GameObject)) as GameObject;
							m_saleBannersList[0].bannerGO = (GameObject)GameObject.Instantiate(bannerPrefab, bannerPrefab.transform.position, bannerPrefab.transform.rotation);
							// Restarted by name, so any earlier download is stopped before the new
							// one begins.
							StopCoroutine("DownloadAndSetRemoteImg");
							StartCoroutine("DownloadAndSetRemoteImg");
							#endregion
							break;

						case BannerTheme.VIP_Promo:
							#region vip Promo
							// Same prefab as CheckAndShowVIPpromo, but here it belongs to the sale
							// list and closes through the sale banner path.
							bannerPrefab = Resources.Load("SalePrefabs/PromoBannerVIP", typeof(GameObject)) as GameObject;
							m_saleBannersList[0].bannerGO = (GameObject)GameObject.Instantiate(bannerPrefab, bannerPrefab.transform.position, bannerPrefab.transform.rotation);
							#endregion
							break;
						default:
							break;

					}
					// Points the prefab's close and buy buttons at this component, so their
					// configured handlers run on PromoManager.
					m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/CloseButton").GetComponent<Button>().m_onClickGO = gameObject;

					m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/BuyBtn").GetComponent<New_ButtonLogic>().onClick[0].target = this;
				}
				else
				{
					// Reshowing restarts the countdown. RunSaleExpiryTimer computes expiry from
					// the current time, so the timer starts again at the full expiryTime.
					m_saleBannersList[0].bannerGO.SetActive(true);
					if (m_saleBannersList[0].bannerTheme == BannerTheme.LimitedTime1 || m_saleBannersList[0].bannerTheme == BannerTheme.CandySale)
					{
						StartCoroutine("RunSaleExpiryTimer");
					}
				}

				Dictionary<string, string> paramMap = new Dictionary<string, string>();
				paramMap.Add("SaleType", m_saleBannersList[0].saleType.ToString());
				paramMap.Add("BannerType", m_saleBannersList[0].bannerTheme.ToString());
				paramMap.Add("Placement", "Launch");
				Flurry.logEvent("Sale Banner Displayed", paramMap);

				if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
				{
					GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
						.SetEventCategory("IAP Sale Promo")
						.SetEventAction("SaleBanner - Displayed - " + m_saleBannersList[0].saleType.ToString()));
				}
			}
			else
			{
				Invoke("CheckAndDisplaySaleBanner", 1f);
			}
		}
	}
	/// <summary>
	/// The cache file name is the last URL segment. A cached file is loaded from disk; otherwise
	/// the image is downloaded and kept only if it arrived complete, non-empty and taller than 200
	/// px, and then saved. With a texture the banner gets the image; without one it closes after
	/// 0.1 s.
	/// </summary>
	private IEnumerator DownloadAndSetRemoteImg()
	{
		Texture2D texture = null;
		string imageName = GetImageNameFromUrl(m_saleBannersList[0].bannerUrl);
		GameObject loadingScreen = m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/LoadingScreen").gameObject;
		// The same folder as m_saleImageDirPath. Two URLs ending in the same file name share one
		// cache entry.
		if (!File.Exists(Application.persistentDataPath + "/SaleImages/" + imageName))
		{
			WWW www = new WWW(GetUrlString(m_saleBannersList[0]));
			while (!www.isDone)
			{
				loadingScreen.gameObject.SetActive(true);
				// Yielding the WWW waits until the request is done, so the loading screen is shown
				// while it downloads.
				yield return www;
			}
			if (www.progress == 1 && www.size > 0 && www.texture != null && www.texture.height > 200)
			{
				SaveTextureToFile(www.texture, imageName);
				texture = www.texture;
			}
		}

		else
		{
			texture = GetSavedImage(imageName);
		}

		if (loadingScreen != null && texture != null)
		{
			loadingScreen.gameObject.SetActive(false);
			SetRemoteImageIntoBanner(texture);
		}
		else
		{
			Invoke("CloseSaleBanner", 0.1f);
		}
	}
	private string GetUrlString(SaleBanner banner)
	{
		string url = m_saleBannersList[0].bannerUrl;
		if (!(url.StartsWith("http://") || url.StartsWith("https://")))
		{
			return "http://" + url;
		}
		return url;
	}

	/// <summary>
	/// The folder is created only when there are PNG bytes to write.
	/// </summary>
	private void SaveTextureToFile(Texture2D texture, string fileName)
	{
		byte[] bytes = texture.EncodeToPNG();
		if (bytes.Length > 0)
		{
			if (!Directory.Exists(m_saleImageDirPath))
			{
				Directory.CreateDirectory(m_saleImageDirPath);
			}
			File.WriteAllBytes(m_saleImageDirPath + "/" + fileName, bytes);
		}
	}

	/// <summary>
	/// The 100×100 size is a placeholder; LoadImage resizes the texture to the file's dimensions.
	/// </summary>
	private Texture2D GetSavedImage(string fileName)
	{
		Texture2D tex;
		byte[] fileData;

		fileData = File.ReadAllBytes(m_saleImageDirPath + "/" + fileName);
		tex = new Texture2D(100, 100);
		tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
		return tex;
	}

	/// <summary>
	/// Returns the text after the last '/', e.g. "a/b/c.png" gives "c.png". A URL without a slash
	/// comes back whole, and a trailing slash gives an empty name.
	/// </summary>
	private string GetImageNameFromUrl(string url)
	{
		string[] splitUrlArray = url.Split('/');
		return splitUrlArray[splitUrlArray.Length - 1];
	}
	/// <summary>
	/// Builds a centre-pivoted sprite from the whole texture and lays the banner out around it. The
	/// close button goes to the image's top-right corner, and the buy button is centred on the
	/// image. At the default 100 pixels per unit, a 1000×600 image is 10×6 units, giving a 10×5.4
	/// collider offset down by 0.3.
	/// </summary>
	private void SetRemoteImageIntoBanner(Texture2D texture)
	{
		if (m_saleBannersList[0].bannerTheme == BannerTheme.RemoteUrl)
		{
			GameObject bannerImage = m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/MainImage").gameObject;

			bannerImage.GetComponent<SpriteRenderer>().sprite =
				Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f));


			m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/CloseButton").transform.position =
				new Vector3(bannerImage.transform.position.x + (bannerImage.GetComponent<SpriteRenderer>().bounds.size.x / 2), bannerImage.transform.position.y + (bannerImage.GetComponent<SpriteRenderer>().bounds.size.y / 2), 0);

			GameObject buyBtn = m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/BuyBtn").gameObject;
			buyBtn.transform.position = bannerImage.transform.position;
			buyBtn.GetComponent<BoxCollider2D>().offset = Vector2.zero - new Vector2(0, (bannerImage.GetComponent<SpriteRenderer>().sprite.bounds.size * 0.05f).y);
			buyBtn.GetComponent<BoxCollider2D>().size = new Vector2(bannerImage.GetComponent<SpriteRenderer>().sprite.bounds.size.x, bannerImage.GetComponent<SpriteRenderer>().sprite.bounds.size.y * 0.9f);

		}
	}

	/// <summary>
	/// Counts down to the start time plus the banner's expiryTime, rewriting the timer text every
	/// frame, and closes the banner when time is up. It runs only for LimitedTime1 and CandySale
	/// banners. The remaining time becomes a DateTime formatted "H:mm:ss", so 1 h 5 min 3 s shows
	/// "1:05:03" and hours wrap past a day.
	/// </summary>
	private IEnumerator RunSaleExpiryTimer()
	{
		DateTime expiryTime = System.DateTime.Now + m_saleBannersList[0].expiryTime;
		TimeSpan timeRemaining = new TimeSpan(0, 0, 0);

		Text bannerSaleText = null;
		if (m_saleBannersList[0].bannerTheme == BannerTheme.LimitedTime1 || m_saleBannersList[0].bannerTheme == BannerTheme.CandySale)
		{
			bannerSaleText = m_saleBannersList[0].bannerGO.transform.Find("MainCanvas/TimerArea/Text").GetComponent<Text>();
		}

		if (bannerSaleText != null)
		{
			while (((TimeSpan)(expiryTime - System.DateTime.Now)).Ticks > 0)
			{
				timeRemaining = expiryTime - System.DateTime.Now;
				bannerSaleText.text = new DateTime(timeRemaining.Ticks).ToString("H:mm:ss");
				yield return null;
			}
			if (timeRemaining.Seconds <= 0)
			{
				CloseSaleBanner();
			}
		}
	}

	/// <summary>
	/// Closes the head, drops every queued banner and marks the sale gate as "later".
	/// </summary>
	private void HideAndClearSaleBanners()
	{
		CloseSaleBanner();
		m_saleBannersList.Clear();
		OnLaunchSaleBannerShowLater();
	}

	/// <summary>
	/// Hides the current banner without destroying it and brings it back through
	/// CheckAndDisplaySaleBanner after 3 s. Any VIP promo is destroyed without marking "later".
	/// </summary>
	public void ForceCloseSaleBannerAndVIPPromo()
	{
		if (m_saleBannersList.Count > 0 && m_saleBannersList[0].bannerGO != null)
		{
			m_saleBannersList[0].bannerGO.SetActive(false);
			StopCoroutine("RunSaleExpiryTimer");

			Invoke("CheckAndDisplaySaleBanner", 3f);
			GameController.Instance.GameRefObject.GetComponent<SlotGame>().OnCloseSaleBanner();
		}

		if (m_currentVIPpromoGO != null)
		{
			CloseVIPPromo(true);
		}
	}

	/// <summary>
	/// Marks "later" before closing, so the gate records the dismissal even if more banners follow.
	/// </summary>
	private void OnCloseSaleBannerClick()
	{
		OnLaunchSaleBannerShowLater();
		CloseSaleBanner();
	}
	/// <summary>
	/// Destroys the head's object, stops its timer, logs the dismissal and removes the head. It
	/// then tells the game the banner closed and shows the next banner after 0.75 s if any remain.
	/// An empty list is left as it is.
	/// </summary>
	private void CloseSaleBanner()
	{
		if (m_saleBannersList.Count > 0)
		{
			GameObject.Destroy(m_saleBannersList[0].bannerGO);
			StopCoroutine("RunSaleExpiryTimer");

			Dictionary<string, string> paramMap = new Dictionary<string, string>();
			paramMap.Add("SaleType", m_saleBannersList[0].saleType.ToString());
			paramMap.Add("BannerType", m_saleBannersList[0].bannerTheme.ToString());
			paramMap.Add("Placement", "Launch");
			Flurry.logEvent("Sale Banner Dismissed", paramMap);

			if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
			{
				GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
					.SetEventCategory("IAP Sale Promo")
					.SetEventAction("SaleBanner - Dismissed - " + m_saleBannersList[0].saleType.ToString()));
			}
			m_saleBannersList.RemoveAt(0);
			GameController.Instance.GameRefObject.GetComponent<SlotGame>().OnCloseSaleBanner();

			if (m_saleBannersList.Count > 0)
			{
				Invoke("CheckAndDisplaySaleBanner", 0.75f);
			}
		}
	}

	private void OnSaleBannerAction()
	{
		// The head is copied before CloseSaleBanner removes it, because the click routing and the
		// logs below still need it.
		SaleBanner bannerListItem = m_saleBannersList[0];
		CloseSaleBanner();

		switch (bannerListItem.clickAction)
		{
			case SaleClickAction.CandyStore:
				GameController.Instance.GameRefObject.GetComponent<SlotGame>().SwitchFromSaleToCandyStore(bannerListItem);
				if (bannerListItem.saleType == SaleType.StoreComboDisc)
				{
					StoreManager.Instance.ShowCombo((ValueComboType)Enum.Parse(typeof(ValueComboType), bannerListItem.metaData));
				}
				break;

			case SaleClickAction.CoinStore:
				GameController.Instance.GameRefObject.GetComponent<SlotGame>().SwitchFromSaleToCoinStore(bannerListItem);
				break;

			case SaleClickAction.IAP:
				StoreManager.Instance.Purchase(bannerListItem);
				break;

			default:
				break;

		}

		//send flurry event for banner clicked
		Dictionary<string, string> paramMap = new Dictionary<string, string>();
		paramMap.Add("SaleType", bannerListItem.saleType.ToString());
		paramMap.Add("BannerType", bannerListItem.bannerTheme.ToString());
		paramMap.Add("Placement", "Launch");
		paramMap.Add("ClickAction", bannerListItem.clickAction.ToString());
		Flurry.logEvent("Sale Banner Clicked", paramMap);

		if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
				.SetEventCategory("IAP Sale Promo")
				.SetEventAction("SaleBanner - Clicked - " + bannerListItem.saleType.ToString()));
		}
	}

	/// <summary>
	/// Asks the sale gate whether it may show this session; CheckForConfigAndLoadSaleBanner runs
	/// only while it allows.
	/// </summary>
	public bool CanTriggerLaunchSaleFeature()
	{
		return m_launchSaleBannerUtils.CanShowFeature(GameController.Instance.SessionID);
	}

	public void SetLaunchSaleBannerDisplayed()
	{
		m_launchSaleBannerUtils.SetShowDialog(GameController.Instance.SessionID);
	}

	public void OnLaunchSaleBannerShowLater()
	{
		m_launchSaleBannerUtils.IsLater = true;
	}
	#endregion

	#region VIP Promo
	/// <summary>
	/// Only for non-VIP players while the VIP gate is open and no VIP sale runs. It shows once
	/// config is fetched, no sale banner is queued and the popup slot is free; otherwise it retries
	/// every 1.5 s. An existing popup object is reused, and its buttons are wired to this class by
	/// method name.
	/// </summary>
	public void CheckAndShowVIPpromo()
	{
		bool isConfigLoadComplete = ConfigManager.Instance.IsConfigFetchComplete();
		bool bNewVIPPromo = true;

		if (LevelManager.Instance.CurrentTier != PlayerLevelTier.TierVIP && (CanTriggerVIPPromoFeature()) && !ConfigManager.Instance.IsVIPSaleOn())
		{
			if (isConfigLoadComplete && m_saleBannersList.Count == 0 && GameController.Instance.GameRefObject.GetComponent<SlotGame>().CanLaunchNewPopupTask(PopUpType.SaleBanner))
			{
				GameController.Instance.GameRefObject.GetComponent<SlotGame>().ForceClosePopupAndShowSaleBanner();
				SetVIPPromoDisplayed();
				GameObject bannerPrefab = Resources.Load("SalePrefabs/PromoBannerVIP", typeof(GameObject)) as GameObject;
				if (null == m_currentVIPpromoGO)
				{
					// Created at the origin, not at the prefab's own position the way sale banners
					// are.
					m_currentVIPpromoGO = (GameObject)GameObject.Instantiate(bannerPrefab, Vector3.zero, Quaternion.identity);
				}
				m_currentVIPpromoGO.transform.Find("MainCanvas/CloseButton").GetComponent<Button>().m_onClickGO = gameObject;
				// These strings must match the private OnCloseVIPBtnClicked and OnVIPPromoClicked
				// below.
				m_currentVIPpromoGO.transform.Find("MainCanvas/CloseButton").GetComponent<Button>().m_onClickFun = "OnCloseVIPBtnClicked";

				m_currentVIPpromoGO.transform.Find("MainCanvas/BuyBtn").GetComponent<New_ButtonLogic>().onClick[0].methodName = "OnVIPPromoClicked";
				m_currentVIPpromoGO.transform.Find("MainCanvas/BuyBtn").GetComponent<New_ButtonLogic>().onClick[0].target = this;

				bNewVIPPromo = false;
			}
			if (bNewVIPPromo)
			{
				Invoke("CheckAndShowVIPpromo", 1.5f);
			}
		}
	}

	private void OnVIPPromoClicked()
	{
		StoreManager.Instance.Purchase(IAPItems.VIPTier);
	}

	private void OnCloseVIPBtnClicked()
	{
		CloseVIPPromo();
	}

	/// <summary>
	/// Destroys the popup if present and tells the game a sale-type banner closed, even when there
	/// was no popup. A user close also marks the gate as "later".
	/// </summary>
	private void CloseVIPPromo(bool bForceClose = false)
	{
		if (m_currentVIPpromoGO != null)
		{
			GameObject.Destroy(m_currentVIPpromoGO);
		}

		if (!bForceClose) //a forced close does not postpone the next promo
		{
			OnVIPPromoLater();
		}

		GameController.Instance.GameRefObject.GetComponent<SlotGame>().OnCloseSaleBanner();
	}

	/// <summary>
	/// Same session-based gating as CanTriggerLaunchSaleFeature, but kept in the VIP gate's own
	/// records.
	/// </summary>
	public bool CanTriggerVIPPromoFeature()
	{
		return m_VIPPromoBannerUtils.CanShowFeature(GameController.Instance.SessionID);
	}

	public void SetVIPPromoDisplayed()
	{
		m_VIPPromoBannerUtils.SetShowDialog(GameController.Instance.SessionID);
	}

	public void OnVIPPromoLater()
	{
		m_VIPPromoBannerUtils.IsLater = true;
	}

	#endregion
}
