using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Parse;
using SimpleJSON;

public partial class SlotGame : MonoBehaviour
{
    //Start of slot specific variables

    private int m_wildIndex = -1;
    /// <summary>
    /// The wild and scatter symbol indices stay -1 until a slot machine is loaded, so no symbol
    /// matches them before then.
    /// </summary>
    private int m_scatterIndex = -1;

    private SlotAssetList m_slotAssetsList;

    /// <summary>
    /// this slot machine contains all the assets required to play the slot game like background game object.
    /// </summary>
    private GameObject m_slotAssetsListGO;

    /// <summary>
    /// this boundary contains all the reel icons inside its boundary.
    /// </summary>
    private SlotReelBoundary m_slotReelBoundary;

    //Each element inside this list refer to reels. Each gameobject inside list are item in a particular reel
    //0- W      		1- flower   	2 - coffee	 	3 - dobe		4- idol		5- stone lion		6 -wall
    //7 -j    		8 - Q			9 - K			10 - A		11 - idol2	12 -ava		13 -bug		14 -jump
    private Dictionary<string, List<GameObject>> m_slotReels = null;

    private bool m_loadedSlot;

    public GameObject m_btnSpinGO;
    public GameObject m_btnSpinStopGO;
    public GameObject m_txtSpinBtnGO;
    private TextMesh m_txtSpinBtn;

    public GameObject m_btnIncreasePayLinesGO;
    public GameObject m_btnDecreasePayLinesGO;
    public GameObject m_txtPayLinesGO;
    private TextMesh m_txtPayLines;

    public GameObject m_btnIncreaseBetGO;
    public GameObject m_btnDecreaseBetGO;
    public GameObject m_txtBetAmountGO;
    private TextMesh m_txtBetAmount;

    public GameObject m_txtTotalBetAmountGO;
    private TextMesh m_txtTotalBetAmount;

    public GameObject m_txtWinAmountGO;
    private TextMesh m_txtWinAmount;

    public GameObject m_txtTotalCoinsGO;
    private TextMesh m_txtTotalCoins;

    public GameObject m_txtTotalCandyGO;
    private TextMesh m_txtTotalCandy;

    public GameObject m_txtInfoGO;
    private TextMesh m_txtInfo;

    private int m_maxReels;

    private SlotMachineDetails m_slotMachineDetails;

    //contains actual xPos of the items inside boundary to avoid extensive checking
    private List<float> m_visibleReelItemsXPositions;

    //contains actual yPos of the items inside boundary to avoid extensive checking
    private List<float> m_visibleReelItemsYPositions;

    private SpinState m_spinState;

    /// <summary>
    /// minimum Y position of icons.
    /// </summary>
    private float m_reelYMin;

    /// <summary>
    /// maximum Y position of icons.
    /// </summary>
    private float m_reelYMax;

    /// <summary>
    /// Counts reels that have come to rest in the current spin; the spin can only finalize once
    /// every reel has stopped.
    /// </summary>
    private int m_reelsStopped;
    /// <summary>
    /// Delay in seconds between showing each winning pay line's animation while cycling through the
    /// wins.
    /// </summary>
    private readonly float WIN_LINEANIM_DELAY = 1.0f;

    private float m_itemScale = 1.0f;

    /// <summary>
    /// Seed for the slot's random results; the same seed repeats the same sequence of symbols.
    /// </summary>
    private int m_slotSeed;

    //time for a reel to spin after a reel has stopped
    private float m_spinReelSwitchTime;

    //spin should be updated only after a certain amount of delay has been achieved. spinUpdate is continuous function
    private bool m_spinUpdated;

    /// <summary>
    /// Symbol indices currently visible inside the reel boundary, one inner array per reel; pay
    /// lines are checked against these.
    /// </summary>
    private int[][] m_visibleIndicesArray;
    /// <summary>
    /// Total bet is lines bet times m_betAmountPerLine, for example 20 lines at 50 coins each is
    /// 1000 coins per spin.
    /// </summary>
    private int m_linesBet;
    private int m_betAmountPerLine;

    /// <summary>
    /// Number of steps used to count the coin total up to a new value after a win.
    /// </summary>
    private readonly int COINS_ANIMATE_STEPS = 25;
    /// <summary>
    /// Wins of at least 200000 coins use the longer 50 step count-up so the larger jump is shown
    /// more gradually.
    /// </summary>
    private readonly int COINS_ANIMATE_STEPS_LONG_SCORELIMIT = 200000;
    private readonly int COINS_ANIMATE_STEPS_LONG = 50;
    /// <summary>
    /// Popups tied to points are shown only once at least 10 points have been gained.
    /// </summary>
    private readonly int MPOINTS_LOWERLIMIT_FOR_POPUP = 10;

    private List<PayLineWinInfo> m_payLineWinInfo;

    private PayLineMethod m_payLineMethod;

    /// <summary>
    /// Index into m_betValues for the current per line bet; it must stay inside that array's
    /// bounds.
    /// </summary>
    private int m_betValueIndex;
    private int[] m_betValues;
    private float m_winAnimElapsedTime;

    /// <summary>
    /// Index of the won pay line whose animation is showing; it steps through m_payLineWinInfo in
    /// turn.
    /// </summary>
    private int m_currentWonPayLineAnim;
    /// <summary>
    /// Auto spin stays active only while m_autoSpinsAvailable is above zero.
    /// </summary>
    private bool m_autoSpinActive;
    private int m_autoSpinsAvailable;
    private bool m_betMax;

    private List<string> m_payLinesObtainedList;
    private List<float> m_payLinesWinAmountList;

    /// <summary>
    /// Remaining free spins; while m_isFreeSpin is set, a spin is meant not to charge the bet.
    /// </summary>
    private int m_freeSpinsAvailable;

    private bool m_isFreeSpin;

    private bool m_testing = false;

    public AutoSpinPack[] m_autoSpinPackInfo;
    public GameObject m_autoSpinPopupGO;
    public GameObject m_closeAutoSpinsPopupBtn;
    public TextMesh m_autoSpinCandyCount;
    public GameObject m_autoSpinCandyStoreBtn;

    public GameObject m_CandyBalanceGO;

    /// <summary>
    /// Candy changes of at least 2000 use the longer count-up animation, in the same way as large
    /// coin wins.
    /// </summary>
    private readonly int CANDY_ANIMATE_STEPS_LONG_CANDYLIMIT = 2000;

    public GameObject m_btnBetMaxGO;
    public GameObject m_btnTournamentsGO;
    public GameObject m_btnPayTableGO;
    public GameObject m_btnAchievementsGO;
    public GameObject m_btnLeaderBoardsGO;
    public GameObject m_miniGameHUDBtnGO;
    private MiniGameType m_currentMiniGame = MiniGameType.None;
    public GameObject m_btnMenuGO;

    public GameObject m_BoosterMenuBtn;
    public GameObject m_BoosterMenuBtn_Overlay_Sprite;
    public TextMesh m_BoosterMenuBtn_overlay_countText;
    public Sprite[] m_MultiplierIconSprites;

    public GameObject m_ProfileMenuBtn;

    public GameObject m_btnAddCoinsGO;
    public GameObject m_closeAddCoinsPopupBtn;
    public GameObject m_CandyStoreBtnGO;

    public GameObject m_outOfCoinsPopupGO;
    public GameObject m_closeoutOfCoinsPopupBtn;
	public GameObject m_freeCoinsBtn;
    public GameObject m_freeCoinsTxt;
    public GameObject m_freeCoinsTimerStartTxtGO;
    private TextMesh m_freeCoinsTimerStartTxt;
    public GameObject m_freeCoinsTimerIcon;
    public GameObject m_freeCoinsTimerValueTxtGO;
    private TextMesh m_freeCoinsTimerValueTxt;

    public GameObject m_outOfCoinsBuyBtn;

    public GameObject m_genericPopupGO;
    private GenericPopup m_genericPopup;

    //overlay popup
    public GameObject m_popupOverlay;
    
    //to show the frame downloading status
    public GameObject m_LoadingStatusGO;
    
	/// <summary>
	/// Number of checks made after launch before deferred startup work runs.
	/// </summary>
	private readonly int LAUNCH_COUNTER = 10;
    private int m_launchCheckCounter;
    private bool m_playLBAnim;
    
    //current displaying popup type
    private PopUpType m_currentPopUpType;

    //message type before generic popup
    private PopUpType m_prevPopUpType;
    

    public GameObject m_menuPopupGO;
    private Animation m_menuAnim;
    //message popup type waiting or yet to come
    private PopUpType m_pendingPopup;

    public GameObject m_settingsBtn;
    public GameObject m_helpBtn;
    public GameObject m_shareBtn;
    public GameObject m_rateUsBtn;
    public GameObject m_GPSSignInBtn;
    public GameObject m_RemoveAdsBtn;

    public GameObject m_sharePopupGO;
    public GameObject m_settingsPopupGO;
    public GameObject m_helpPopupGO;

	//popup to show hack applied
    private bool m_hackPopupPending;
    /// <summary>
    /// Flags for work held back until the spin or popup flow reaches a point where it can run.
    /// </summary>
    private bool m_autoSpinAdPending;
    private bool m_quitPending;
    private bool m_upgradePending;

    public GameObject m_jackPotAnimGO;
    public GameObject m_bigWinAnimGO;
    public GameObject m_megaWinAnimGO;

    public UnityEngine.UI.Text m_megaWinCoinsTxt;
    public UnityEngine.UI.Text m_bigWinCoinsTxt;
    public UnityEngine.UI.Text m_jackpotWinCoinsTxt;

    public GameObject m_freeSpinGO;
    public TextMesh m_freeSpinsTxt;

    private SlotAnims m_currentSlotAnim;

	//tutorial object
    public GameObject m_tutorial;

    public Animation m_coinAnim;
    
    //welcome popup scene object
	public GameObject m_welcomePopup;
	public GameObject m_collectBtn;
    public GameObject m_welcomeCoinsTxtGO;
    private TextMesh m_welcomeCoinsTxt;
    public GameObject m_welcome2XTxtGO;
	
	//paytable popup
	public GameObject m_payTablePopupGO;
	public GameObject m_closePaytableBtn;

    public GameObject m_gpsManagerGO;
    
    public GameObject m_statsPopupGO;
    public GameObject m_statsBtn;
    public GameObject m_closeStatsPopupBtn;

    //some variables which communicate achievements that are unlocked and what kind of reward is pending etc
    private int m_rewardValue;
    private ScreenNames m_screenToShow;
    private RewardType m_rewardType;

    //session m gameobject
    public GameObject m_sessionMBtn;
    public GameObject m_sessionMUnclaimedTextGO;
    public SpriteRenderer m_sessionMUnclaimedBg;

    public GameObject SessionMAchBannerGO;
    
    public GameObject SessionMAchOverlayGO;
    
    private GameObject m_activeAchDisplayGO;

    public GameObject m_lobbyBtn;
    public GameObject m_lobbyPopupGO;

    private GameObject m_machineUnlockPopupPrefab;
    private GameObject m_currentMachineUnlockPopupGO;
    private MachineUnlockPopup m_machineUnlockPopup;
    private Dictionary<string, System.Object> m_machineUnlockInfo;

    private bool m_machineUnlockPending;

    private bool m_captureScreenShotPending;

    public GameObject m_slotBGGO;
    public GameObject m_slotBtmUIGO;
    public GameObject m_slotReelOverlay;
    public SpriteRenderer m_slotFrameBg;

    public GameObject m_slotInfoBar;

    public bool m_isLocal = false;

    private MachineDetails m_machineInfoDetails;

    public GameObject m_fSRewardVideoGO;
    public Vector3 m_fSRewardVideoGOPos;
    public GameObject m_fSRVBtnGO;
    public GameObject m_aSRewardVideoGO;
    public Animation m_fSRewardVideoAnim;
    private bool m_rewardVideoEnabled = false;

    public GameObject m_winningsInfo;
    public TextMesh m_winningsInfoTxt;
    public TextMesh m_winningsInfoAmtTxt;
    public Transform m_winningsInfoCoinIcon;
    /// <summary>
    /// Coins won during the current auto spin run and free spin run, shown as a summary when the
    /// run ends.
    /// </summary>
    private long m_autoSpinWinnings;
    private long m_freeSpinWinnings;
    private bool m_autoSpinStatsPending;

    public GameObject m_shareRemainderGO;
    public TextMesh m_shareTxt;
    private ShareType m_currShareType;
    private Achievements m_curAchUnlocked;

    public GameObject m_shareLockIconGO;

    private GameObject m_dailyBonusObj;
    private float m_dailyBonusTimer;
    /// <summary>
    /// Daily bonus display waits this many seconds, counted by m_dailyBonusTimer, after it is
    /// requested.
    /// </summary>
    private float m_dailyBonusDelayTime = .5f;
    private bool m_toStartDailyBonus;
    private bool m_isDailyBonusPending;
	
    /// <summary>
    /// Spin count at which the next fake win check is due.
    /// </summary>
    private int m_NextFakeWinCheckSpinCounter;
    
    public GameObject m_miniGameStartImgGO;

    private GameObject m_currentMiniGameObj;

    private GameObject m_whatsNewGOPrefab;
    private GameObject m_currentWhatsNewGO;

    public AnimationClip m_reelBounceAnimClip;

    public GameObject m_newUserCombo1PopupGO;
    public GameObject m_newUserComboBadgeGO;
    public GameObject m_bee7HUDBadgeGO;
    public GameObject m_btnMoreGamesHUDGO;
    public GameObject m_btnBee7EarnCoinHUDGO;
    public GameObject m_btnTutorialHUDGO;
    public GameObject m_bonusBarHUDGO;
    public GameObject m_levelInfoBarHUDGO;

    public GameObject m_animHolderGO;

    private GameObject m_currentMiniGameListPopup;

    private GameObject m_currentSpecialRewardPopup;
    private List<System.Object> m_specialRewardList;

    /// <summary>
    /// -1 means no booster multiplier has been active yet, so the first change always updates the
    /// multiplier icon.
    /// </summary>
    private int m_last_active_multiplier = -1;
    private bool m_bIsReelMatchAnimationOn;

    void Awake()
    {
        // Slot assets load in Awake so they are ready before any Start method uses the reels.
        LoadSlotMachineAssets();
    }
}
