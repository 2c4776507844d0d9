/*
 * Runs the game's store as a singleton: it buys Google Play items through the GoogleIAB plugin,
 * moves each purchase through a PurchaseState machine that Update checks every frame, and credits
 * coins, candy, ad removal, VIP tier or combo contents once a purchase succeeds, or once its
 * consume step succeeds for consumables. Purchase records the item, price and sku before it starts
 * the request. The states it does not set itself are written through CurrentPurchaseState. The
 * same object opens and animates the coin, candy and booster tabs, restyles packs and combo cards
 * for config-driven sales, rotates combo cards on a timer, and sells multiplier boosters for candy
 * through a confirmation popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

/* Class handling all store purchases of coins and candies.
 * This object has to be a singleton
 */ 
public class StoreManager : MonoBehaviour
{
    // Singleton instance
    private static StoreManager _instance;

    // Makes StoreManager a singleton
    public static StoreManager Instance
    {
        // Returns the instance that Awake registered first. It is null until a StoreManager has
        // woken, so callers that run earlier get null.
        get
        {
            return _instance;
        }
    }

#region IAP VARIABLES
    /// <summary>
    /// Start creates this list and the purchases list empty, and Skus and Purchases expose both.
    /// RestorePurchases walks Purchases, so whatever fills that list decides what gets restored.
    /// </summary>
    private List<GoogleSkuInfo> m_skus;
    private List<GooglePurchase> m_purchases;

    // Enum describing the purchase state
    public enum PurchaseState
    {
        None,
        PurchaseStarted,
        PurchaseSuccessful,
        PurchaseFailed,
        /// <summary>
        /// Update has no case for ConsumeStarted, so the machine idles here until the state is
        /// changed to ConsumeSuccesful or ConsumeFailed.
        /// </summary>
        ConsumeStarted,
        ConsumeSuccesful,
        ConsumeFailed,
        /// <summary>
        /// Update credits non-consumables directly for this state and sends consumables through a
        /// consume step, as on the successful path.
        /// </summary>
        AlreadyOwned
    }

    // Current state of the purchase
    private PurchaseState m_purchaseState;

    // Currently purchased item
    private string m_currentPurchase;
    /// <summary>
    /// Enum value of the item being bought. Purchase(IAPItems) uses its integer value as the index
    /// into both m_productIDs and m_productPrices, so the enum order, the id list and the price
    /// list must stay aligned position for position.
    /// </summary>
    private IAPItems m_currentIAPItem;
    /// <summary>
    /// Whole-number price taken from m_productPrices when the purchase starts. Analytics log it as
    /// it is, while the stats use it minus PRICE_DELTA, so a price of 5 is recorded as 4.99.
    /// </summary>
    private int m_currentPrice;

    // Property for accessing PurchaseState. 
    public PurchaseState CurrentPurchaseState
    {
        get { return m_purchaseState; }
        // Writing here is how the failure, consume-result, already-owned and externally reported
        // success states reach the machine. Update reads the new value on its next frame.
        set { m_purchaseState = value; }
    }

    public List<GoogleSkuInfo> Skus
    {
        get { return m_skus; }
        set { m_skus = value; }
    }

    public List<GooglePurchase> Purchases
    {
        get { return m_purchases; }
        set { m_purchases = value; }
    }

    // Event for VIP Tier purchase completed
    public delegate void VIPTierPurchasedEvent(bool success);
    /// <summary>
    /// Raised with true from HandleVIPTierSuccess, which runs for VIP tier purchases and restores
    /// and for VIP and mega combos. Raised with false from CheckAndNotifyVIPTierFailed when a VIP
    /// tier sku fails or its consume step fails.
    /// </summary>
    public event VIPTierPurchasedEvent OnVIPTierPurchased;

    // Popup gameobject to show status info
    public GameObject m_genericPopupGO;
    /// <summary>
    /// Cached in Start from m_genericPopupGO. It is used for the booster and out-of-candy
    /// confirmation popups, and CloseStore closes it if it is showing.
    /// </summary>
    private GenericPopup m_genericPopup;

    // Popup back overlay
    public GameObject m_popupOverlay;

    // Main store object
    public GameObject m_storeGO;

    // Store page objects
    public GameObject m_CoinStoreArea;
    public GameObject m_CandyStoreArea;
    public GameObject m_BoosterStoreArea;
    /// <summary>
    /// Shared buy bar. ShowHideCommonBuyArea shows it for the coin and candy tabs and hides it for
    /// the booster tab.
    /// </summary>
    public GameObject m_CommonBuyArea;

    //Store overlay multiplier counts
    public TextMesh[] m_BoosterButtonAreaTextMultiplers;

    // Coin and candy balance count text objects
    public TextMesh m_CoinCountCoinStoreTextUI;
    /// <summary>
    /// Candy balance text shared by the candy and booster tabs. Both UpdateCandyStoreUI and
    /// UpdateMultiplierBoosterCountUI write to it.
    /// </summary>
    public TextMesh m_CandyCountCandyStoreTextUI;

    // holder objects for x amounts of containers
    public GameObject m_CoinButtonsCointainers;
    /// <summary>
    /// Start gathers every child transform of these two holders, and of
    /// BoosterStoreContentHolderObj, once into the content lists, in hierarchy order.
    /// </summary>
    public GameObject m_CandyButtonsCointainers;
    public GameObject m_CoinSectionButton;
    public GameObject m_CandySectionButton;
    public GameObject m_BoosterSectionButton;
    /// <summary>
    /// Tab label colors. Each Open*Store method paints the active tab's text with the pressed color
    /// and the other two tabs with the default color.
    /// </summary>
    Color sectionPressedColor = new Color(253f/255f, 238f/255f, 161f/255f);
    Color sectionDefaultColor= new Color(95f/255f, 41f/255f, 2f/255f);

    // enum for current selected store tab
    public enum StoreSection
    {
        CoinStore,
        CandyStore,
        BoosterStore
    };
    private StoreSection m_currentStoreSection;

    // currently selected booster pack to be purchased
    private BoosterPackContainer m_boosterPackToPurchase;

    // all products used for the game  (same as PRODUCT_NAMES) this has to be in the same order
    private string[] m_productIDs =
    {
        "com.obsatix.carnivalslots.removeads",           // [0]
        "com.obsatix.carnivalslots.autospins",           // [1]
        "com.obsatix.carnivalslots.coinpack1",           // [2]
        "com.obsatix.carnivalslots.coinpack2",           // [3]
        "com.obsatix.carnivalslots.coinpack3",           // [4]
        "com.obsatix.carnivalslots.coinpack3_50disc",    // [5]
        "com.obsatix.carnivalslots.coinpack4",           // [6]
        "com.obsatix.carnivalslots.coinpack5",           // [7]
        "com.obsatix.carnivalslots.coinpack6",           // [8]
        "com.obsatix.carnivalslots.candypack1",          // [9]
        "com.obsatix.carnivalslots.candypack2",          // [10]
        "com.obsatix.carnivalslots.candypack3",          // [11]
        "com.obsatix.carnivalslots.candypack3.discounted",// [12]
        "com.obsatix.carnivalslots.candypack3.megadiscount",// [13]
        "com.obsatix.carnivalslots.candypack4",          // [14]
        "com.obsatix.carnivalslots.candypack5",          // [15]
        "com.obsatix.carnivalslots.candypack6",          // [16]
        "com.obsatix.carnivalslots.mardigras",           // [17]
        "com.obsatix.carnivalslots.riocraze",            // [18]
        "com.obsatix.carnivalslots.stpatricks",          // [19]
        "com.obsatix.carnivalslots.viptier",             // [20]
        "com.obsatix.carnivalslots.viptier.disc50",      // [21]
        "com.obsatix.carnivalslots.newusercombo1",       // [22]
        "com.obsatix.carnivalslots.storecombo1",         // [23]
        "com.obsatix.carnivalslots.storecombo1.disc",    // [24]
        "com.obsatix.carnivalslots.storecombo1.megadisc",// [25]
        "com.obsatix.carnivalslots.vipcombo.full",       // [26]
        "com.obsatix.carnivalslots.vipcombo.disc",       // [27]
        "com.obsatix.carnivalslots.vipcombo.megadisc",   // [28]
        "com.obsatix.carnivalslots.supercombo",          // [29]
        "com.obsatix.carnivalslots.supercombo.disc",     // [30]
        "com.obsatix.carnivalslots.supercombo.megadisc", // [31]
        "com.obsatix.carnivalslots.megacombo",           // [32]
        "com.obsatix.carnivalslots.megacombo.disc",      // [33]
        "com.obsatix.carnivalslots.megacombo.megadisc"   // [34]

    };

    // Cost of the all the items which has it's id registered in PRODUCT_IDs.
    // Note that this should be synced with the prices on the Itunes store
    private int[] m_productPrices =
    {
        1,                 // [0]
        1,                 // [1]
        1,                 // [2]
        2,                 // [3]
        5,                 // [4]
        3,                 // [5]
        10,                // [6]
        20,                // [7]
        30,                // [8]
        1,                 // [9]
        2,                 // [10]
        5,                 // [11]
        4,                 // [12]
        3,                 // [13]
        10,                // [14]
        20,                // [15]
        50,                // [16]
        1,                 // [17]
        1,                 // [18]
        1,                 // [19]
        10,                // [20]
        5,                 // [21]
        2,                 // [22]
        15,                // [23]
        10,                // [24]
        7,                 // [25]
        12,                // [26]
        8,                 // [27]
        6,                 // [28]
        30,                // [29]
        15,                // [30]
        10,                // [31]
        50,                // [32]
        25,                // [33]
        13                 // [34]
    };
    // small value is substracted while SDK callback to make up of differences of fraction
    private readonly float PRICE_DELTA = 0.01f;

    private readonly string GoogleIABStoreKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
#endregion

    /// <summary>
    /// These content lists keep hierarchy child order, and AnimatePackContainers grows the
    /// containers in that order. CloseStore and CheckForSaleAndChangeStore expect each coin and
    /// candy entry to carry a StoreContainerLogic.
    /// </summary>
    private List<GameObject> CoinStoreContentList = new List<GameObject>();
    private List<GameObject> CandyStoreContentList = new List<GameObject>();
    private List<GameObject> BoosterStoreContentList = new List<GameObject>();

    // Parent gameobect that holds all the BoosterPack to be shown in the Booster store
    public GameObject BoosterStoreContentHolderObj;

    // UI rotator for wait sink
    public GameObject m_LoadingRotator;

    // Reference to the main slotGame obj (for updating info)
    public GameObject m_slotGameGO;

    // Active booster gameobject ids
    public GameObject m_boosterBalance2XGO;
    /// <summary>
    /// Booster balance slots, one per multiplier. GetCurrentBoosterGO picks the one matching the
    /// pending pack as the target of the fly-to-balance animation.
    /// </summary>
    public GameObject m_boosterBalance3XGO;
    public GameObject m_boosterBalance5XGO;
    public GameObject m_boosterBalance10XGO;
    public GameObject m_coinStoreSectionTextGO;
    public GameObject m_candyStoreSectionTextGO;
    public GameObject m_boosterStoreSectionTextGO;
    
    /// <summary>
    /// Candy header, shown on the candy and booster tabs and hidden on the coin tab.
    /// </summary>
    public GameObject m_CommonCandyHeaderArea;

    // Store Combo objects
    public GameObject m_buyAreaStoreCombo1;
    /// <summary>
    /// Default contents per base combo, filled in Start. HandleComboPurchaseSuccess looks up the
    /// base entry for every sale variant and overwrites its amounts with any positive config
    /// values. Because the entries are objects held by reference, those overrides stay in the
    /// dictionary for later purchases.
    /// </summary>
    Dictionary<IAPItems, IAPComboPack> m_comboPacks = new Dictionary<IAPItems, IAPComboPack>();
    /// <summary>
    /// DisableStoreButtons clears this flag and EnableStoreButtons sets it. Update checks it so the
    /// store is locked once per purchase instead of on every frame while PurchaseStarted holds.
    /// </summary>
    bool m_IsButtonEnabled = true;
    public GameObject m_VIPcomboStoreGO;
    public GameObject m_normalComboStoreGO;
    public GameObject m_superComboStoreGO;
    public GameObject m_megaComboStoreGO;
    /// <summary>
    /// Pending sale sources for the current purchase. Purchase(SaleBanner) sets the banner and
    /// OnBuyBtnClick sets the pack; GetSaleMxValueForCurrentIAP consumes them. Both are cleared
    /// when a purchase fails or its consume step ends.
    /// </summary>
    SaleBanner m_currentIAPSaleBanner = null;
    StoreContainerLogic m_currentIAPStorePack = null;
    public GameObject m_comboRightArrowGO;
    public GameObject m_comboLeftArrowGO;
    /// <summary>
    /// Combo cards in display order, each paired by index with a page-dot object in
    /// m_storeComboPageViewerGOlist. The switching code expects one active card at a time and two
    /// lists of equal length.
    /// </summary>
    public List<GameObject> m_storeComboGOlist = new List<GameObject>();
    public List<GameObject> m_storeComboPageViewerGOlist = new List<GameObject>();

    /// <summary>
    /// The first instance becomes the singleton and survives scene loads. Any later copy destroys
    /// its whole GameObject, so only one store keeps handling purchase state.
    /// </summary>
    void Awake()
    {
        if (null == _instance)
        {
            _instance = this;

            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Setup order matters: the combo defaults, content lists and popup must exist before any store
    /// UI or purchase state is processed. GoogleIAB.init runs before queryInventory asks about
    /// every id in m_productIDs.
    /// </summary>
    void Start()
    {
        //
        // Setup necessary info for comboPacks
        //
        if (null != m_comboPacks)
        {
            // Each base combo gets default amounts here. Sale variants share their base entry, so
            // five entries cover all combos.
            IAPComboPack p1 = new IAPComboPack(IAPItems.NewUserCombo1, 500000, 250);
            m_comboPacks.Add(IAPItems.NewUserCombo1, p1);

            IAPComboPack p2 = new IAPComboPack(IAPItems.StoreCombo, 1000000, 1000);
            m_comboPacks.Add(IAPItems.StoreCombo, p2);

            IAPComboPack p3 = new IAPComboPack(IAPItems.VIPCombo, 0, 500);
            m_comboPacks.Add(IAPItems.VIPCombo, p3);

            IAPComboPack p4 = new IAPComboPack(IAPItems.SuperCombo, 5000000, 5000);
            m_comboPacks.Add(IAPItems.SuperCombo, p4);

            IAPComboPack p5 = new IAPComboPack(IAPItems.MegaCombo, 50000000, 10000);
            m_comboPacks.Add(IAPItems.MegaCombo, p5);
        }

        m_purchases = new List<GooglePurchase>();
        m_skus = new List<GoogleSkuInfo>();

        GoogleIAB.init(GoogleIABStoreKey);

        // Queries every id in one call, so an id added to m_productIDs is included without further
        // changes.
        GoogleIAB.queryInventory(m_productIDs);

        m_purchaseState = PurchaseState.None;

        // If the component is missing, only an error is logged and the popup object keeps its
        // current active state.
        m_genericPopup = m_genericPopupGO.GetComponent<GenericPopup>();
        if (null == m_genericPopup)
        {
            ObsatixLogger.LogError("Generic popup not found");
        }
        else
        {
            m_genericPopupGO.SetActive(false);
        }

        // Load child objects into a list from container Gameobject
        foreach (Transform BTNGO in m_CoinButtonsCointainers.transform)
        {
            CoinStoreContentList.Add(BTNGO.gameObject);
        }

        foreach (Transform BTNGO in m_CandyButtonsCointainers.transform)
        {
            CandyStoreContentList.Add(BTNGO.gameObject);
        }

        foreach (Transform BTNGO in BoosterStoreContentHolderObj.transform)
        {
            BoosterStoreContentList.Add(BTNGO.gameObject);
        }
    }

    /// <summary>
    /// Returns the offset of item from start in enum order; for example, values 11 and 9 give 2. A
    /// negative offset, or one at or past the number of IAPItems names, logs an error and returns
    /// 0, which maps to the first container.
    /// </summary>
    int GetContainerIndexFromIAPItemIndex(IAPItems item, IAPItems start)
    {
        int retVal = (int)item - (int)start;

        if (retVal < 0 || retVal >= System.Enum.GetNames(typeof(IAPItems)).Length)
        {
            ObsatixLogger.LogError("StoreManager::IAPItemToLocalIndex worng item specified or Start iteam needs to be updated");
            return 0;
        }
        return retVal;
    }
    
        /// <summary>
        /// Shows each owned multiplier's count on the booster buttons, indexing
        /// m_BoosterButtonAreaTextMultiplers by the multiplier type's integer value. That array
        /// therefore needs one entry per type value, in the same order. Only multipliers in the
        /// list are written.
        /// </summary>
        void UpdateMultiplierBoosterCountUI()
    {
        foreach (Multiplier multiplier in BoosterManager.Instance.GetMultiplierList)
        {
            m_BoosterButtonAreaTextMultiplers[(int)multiplier.Type].gameObject.GetComponent<MeshRenderer>().enabled = true;
            m_BoosterButtonAreaTextMultiplers[(int)multiplier.Type].text = multiplier.Quantity.ToString();
        }

        // update candy amout on the booster store
        m_CandyCountCandyStoreTextUI.text = D88Utils.GetFormattedCurrency(GameSaveManager.Instance.TotalCandy);
    }

    /// <summary>
    /// The overlay and the spinner are toggled together here and in DisableOverlayAndRotator, which
    /// blocks input while a purchase is pending.
    /// </summary>
    void EnableOverlayAndRotator()
    {
        m_popupOverlay.SetActive(true);
        m_LoadingRotator.SetActive(true);
    }

    void DisableOverlayAndRotator()
    {
        m_popupOverlay.SetActive(false);
        m_LoadingRotator.SetActive(false);
    }

    /// <summary>
    /// Polls the purchase state once per frame; None is the idle state and returns at once. Most
    /// branches below leave the state at None or ConsumeStarted, so each transition is handled a
    /// single time.
    /// </summary>
    void Update()
    {
        // NO CHANGE IN PURCHASE STATE
        if (PurchaseState.None == m_purchaseState)
        {
            return;
        }

        // Simulate purchase state in editor
        if (Application.isEditor)
        {
            // The editor has no store to answer, so a started purchase becomes a success in the
            // same frame and the PurchaseStarted case below is never reached there.
            if (m_purchaseState == PurchaseState.PurchaseStarted)
            {
                m_purchaseState = PurchaseState.PurchaseSuccessful;
            }
        }

        switch (m_purchaseState)
        {
            case PurchaseState.PurchaseStarted:
            {
                // This case runs every frame while waiting. The m_IsButtonEnabled guard means the
                // overlay, spinner and button lock are applied on the first frame only.
                if (m_IsButtonEnabled)
                {
                    EnableOverlayAndRotator();
                    DisableStoreButtons();
                }
                break;
            }

            case PurchaseState.PurchaseSuccessful:
                {
                    // bContinue stays true for handled items and enables the shared analytics and
                    // stats block below. bIsCandyPack is passed to UpdatePurchases and is also set
                    // for combos.
                    bool bContinue = true;      // default value is true
                    bool bIsCandyPack = false;
                    // The spinner is hidden as soon as payment is confirmed, even for consumables
                    // whose consume step is still pending. Buttons are re-enabled only when the
                    // store is open, because EnableStoreButtons works on the store's active
                    // children.
                    DisableOverlayAndRotator();

                    if (m_storeGO.activeSelf)
                    {
                        EnableStoreButtons();
                    }

                    // Ad removal and VIP tier are not consumed, so they are credited right away
                    // through UpdatePurchase, which also resets the state to None.
                    if (IAPItems.RemoveAds == m_currentIAPItem)
                    {
                        // This will update purchase state.
                        UpdatePurchase();

                        // Log SessionM action
                        if (null != SessionMManager.Instance)
                        {
                            SessionMManager.Instance.LogAction("remove ads");
                        }
                    }
                    else if (IAPItems.VIPTier == m_currentIAPItem ||
                        IAPItems.VIPTier_Disc == m_currentIAPItem)
                    {
                        // This will update purchase state.
                        UpdatePurchase();

                        // Log SessionM action
                        if (null != SessionMManager.Instance)
                        {
                            SessionMManager.Instance.LogAction("vip tier iap");
                        }
                    }
                    // COIN PACK items ids should lie between [2](COINPACK_1) and [8] (COINPACK_6)
                    else if (m_currentIAPItem >= IAPItems.CoinPack1
                        && m_currentIAPItem <= IAPItems.CoinPack6)
                    {
                        // consume the product
                        GoogleIAB.consumeProduct(m_currentPurchase);
                        // Consumables are consumed before the reward is granted. The coins arrive
                        // only when the state later becomes ConsumeSuccesful, and ConsumeFailed
                        // grants nothing.
                        m_purchaseState = PurchaseState.ConsumeStarted;

                        // Log SessionM action
                        if (null != SessionMManager.Instance)
                        {
                            SessionMManager.Instance.LogAction("buy coins");
                        }
                    }
                    // CANDY PACK items ids should lie between [9](CANDYPACK_1) and [16] (CANDYPACK_6)
                    else if (m_currentIAPItem >= IAPItems.CandyPack1
                        && m_currentIAPItem <= IAPItems.CandyPack6)
                    {
                        // consume the product
                        GoogleIAB.consumeProduct(m_currentPurchase);
                        // Candy packs use the same consume-then-credit path, and the purchase is
                        // flagged as a candy pack for the stats update.
                        m_purchaseState = PurchaseState.ConsumeStarted;

                        // Log SessionM action
                        if (null != SessionMManager.Instance)
                        {
                            SessionMManager.Instance.LogAction("buy candy");
                        }

                        // Candy pack purchase may carry Booster item to add or VIP Puzzle tile to assign.
                        bIsCandyPack = true;
                    }
                        // COMBO PACK items ids should lie between [22] (NewUserCombo) and [34] (ComboPack7)
                    else if (m_currentIAPItem >= IAPItems.NewUserCombo1
                        && m_currentIAPItem <= IAPItems.MegaCombo_MegaSale)
                    {
                        // consume the product
                        GoogleIAB.consumeProduct(m_currentPurchase);
                        // Combos also go through the consume step. They are logged with the candy
                        // action and counted as candy packs in the purchase stats.
                        m_purchaseState = PurchaseState.ConsumeStarted;

                        // Log SessionM action
                        if (null != SessionMManager.Instance)
                        {
                            SessionMManager.Instance.LogAction("buy candy");
                        }
                        // Candy pack purchase may carry Booster item to add or VIP Puzzle tile to assign.
                        bIsCandyPack = true;
                    }
                    else
                    {
                        // Any other item is not credited here, returns the machine to idle and
                        // skips the analytics block below.
                        m_purchaseState = PurchaseState.None;
                        bContinue = false;
                    }

                    if (bContinue)
                    {
                        // Flurry logging
                        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
                        flurryParams.Add("PackId", m_currentPurchase);
                        flurryParams.Add("Price", m_currentPrice.ToString());
                        // Flurry and Google Analytics receive the sku and the whole-number price,
                        // without PRICE_DELTA.
                        Flurry.logEvent("Store - Purchase Success", flurryParams);

                        // Log GA event
                        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
                        {
                            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                                .SetEventCategory("IAP")
                                .SetEventAction("Store - Purchase Success")
                                .SetEventLabel(m_currentPurchase)
                                .SetEventValue(m_currentPrice));
                        }

                        // Total purchase amount
                        float purchaseAmount = m_currentPrice - PRICE_DELTA;

                        // Update purchase amount
                        if (null != GameStatsManager.Instance)
                        {
                            // The stats amount is the price minus PRICE_DELTA; for example, a
                            // price of 10 becomes 9.99. The same amount feeds the XP report and
                            // the Branch event below.
                            GameStatsManager.Instance.UpdatePurchases(purchaseAmount, bIsCandyPack);
                        }

                        // Report IAP event
                        LevelManager.Instance.reportGameXPEvent(XPEventType.IAPSuccess, purchaseAmount);
                        // Call promo manager
                        PromoManager.Instance.reportGameEvent(GameEventType.IAPSuccess, 0);

                        // Check if VIP pormo to be shown
                        if(GameStatsManager.Instance.TotalPurchaseAmount >= 2.0f)
                        {
                            // This threshold check reads the lifetime total after UpdatePurchases
                            // has run above, so the current purchase can be the one that reaches
                            // 2.0.
                            PromoManager.Instance.CheckAndShowVIPpromo();
                        }

                        //Branch IAP call
                        if (BranchManager.Instance != null)
                        {
                            BranchManager.Instance.BranchRegisterEventIAP(purchaseAmount);    
                        } 
                    }

                    break;
                }
            case PurchaseState.PurchaseFailed:
                {
                    // The failure notifications run first, while m_currentPurchase still holds the
                    // sku they compare against. All per-purchase fields are cleared after them.
                    CheckAndNotifyRemoveAdsFailed();
                    CheckAndNotifyVIPTierFailed();

                    m_purchaseState = PurchaseState.None;
                    m_currentPurchase = string.Empty;
                    m_currentIAPItem = IAPItems.None;
                    m_currentIAPSaleBanner = null;
                    m_currentIAPStorePack = null;

                    DisableOverlayAndRotator();
                    EnableStoreButtons();
                    break;
                }
            case PurchaseState.ConsumeSuccesful:
                {
                    // UpdatePurchase must run before the fields below are cleared, because it
                    // reads m_currentIAPItem, m_currentPurchase and the pending sale sources to
                    // decide what to credit and how much.
                    UpdatePurchase();

                    m_purchaseState = PurchaseState.None;
                    m_currentPurchase = string.Empty;
                    m_currentIAPItem = IAPItems.None;
                    m_currentIAPSaleBanner = null;
                    m_currentIAPStorePack = null;

                    DisableOverlayAndRotator();
                    EnableStoreButtons();
                    break;
                }
            case PurchaseState.ConsumeFailed:
                {
                    // The notifications run before the reset, for the same reason as in the
                    // failure case. The toast then asks the player to retry.
                    CheckAndNotifyRemoveAdsFailed();
                    CheckAndNotifyVIPTierFailed();

                    m_purchaseState = PurchaseState.None;
                    m_currentPurchase = string.Empty;
                    m_currentIAPItem = IAPItems.None;
                    m_currentIAPSaleBanner = null;
                    m_currentIAPStorePack = null;

                    // display toast notification for failure
                    DisableOverlayAndRotator();
                    EnableStoreButtons();
                    string strMsg = "Purchase Confirmation Pending...\nRetry purchase to get your item!";
                    Toast.GetInstance.ShowToast(strMsg, 2f, 3f, 2.5f);

                    break;
                }
            case PurchaseState.AlreadyOwned:
                {
                    // display toast notification for already purchased
                    DisableOverlayAndRotator();
                    // The store reports that the item is already owned. Non-consumables are
                    // credited directly. Consumables still held by the store are consumed and then
                    // credited through the normal ConsumeSuccesful path.
                    EnableStoreButtons();

                    // NOTE: For non-consumable items, there is no consume call
                    // Update balance to gamesavemanager
                    if ((IAPItems.RemoveAds == m_currentIAPItem)
                        || (IAPItems.VIPTier == m_currentIAPItem)
                        || (IAPItems.VIPTier_Disc == m_currentIAPItem))
                    {
                        m_purchaseState = PurchaseState.None; /* need to update state to None. Consume wont be called for restorePurchases. 
                                                                as a result the flag would be stuck with AlreadyOwned */

                        UpdatePurchase();

                    }
                        // COIN PACK items ids should lie between [2](COINPACK_1) and [8] (COINPACK_6)
                    else if (m_currentIAPItem >= IAPItems.CoinPack1
                        && m_currentIAPItem <= IAPItems.CoinPack6)
                    {
                        ObsatixLogger.Log("consume Called");
                        GoogleIAB.consumeProduct(m_currentPurchase);
                        m_purchaseState = PurchaseState.ConsumeStarted; 
                    }
                        // CANDY PACK items ids should lie between [9](CANDYPACK_1) and [16] (CANDYPACK_6)
                    else if (m_currentIAPItem >= IAPItems.CandyPack1
                        && m_currentIAPItem <= IAPItems.CandyPack6)
                    {
                        ObsatixLogger.Log("consume Called");
                        GoogleIAB.consumeProduct(m_currentPurchase);
                        m_purchaseState = PurchaseState.ConsumeStarted; 
                    }
                        // COMBO PACK items ids should lie between [22] (NewUserCombo) and [34] (ComboPack7)
                    else if (m_currentIAPItem >= IAPItems.NewUserCombo1
                        && m_currentIAPItem <= IAPItems.MegaCombo_MegaSale)
                    {
                        ObsatixLogger.Log("consume Called");
                        GoogleIAB.consumeProduct(m_currentPurchase);
                        m_purchaseState = PurchaseState.ConsumeStarted;
                    }
                    break;
                }
        }
    }
    /// <summary>
    /// The switch has only a default branch, so the result is 0 for every item.
    /// </summary>
    int GetPurchaseQuantity(IAPItems itemId)
    {
        int QuantityPurchased = 0;
        switch (itemId)
        {

            default:
                break;
        }
        return QuantityPurchased;
    }

    /// <summary>
    /// Called for ad-removal purchases and restores, for VIP, super and mega combos, and from
    /// UpdatePurchase for players past the spending threshold. The toast is skipped when the saved
    /// flag already says ads are removed. That flag is read before AdsManager.OnRemoveAdsPurchased
    /// runs, and the UI and AdsManager updates run every time.
    /// </summary>
    void HandleRemoveAdsSuccess(bool bShowToast = true)
    {
        // Display toast msg only if ads are not purchased already
        if (bShowToast && !GameSaveManager.Instance.RemoveAdsPurchased)
        {
            Toast.GetInstance.ShowCustomToastGO(Resources.Load("PopupPrefabs/NoAdsCongoPopup") as GameObject,
                AudioManager.SfxFile.Applause_WithPopup, 4.0f);
        }

        // Update ui
        if (null != m_slotGameGO)
        {
            m_slotGameGO.SendMessage("UpdateRemoveAdsPurchase", true);
        }

        // Update setting
        AdsManager.Instance.OnRemoveAdsPurchased();
    }

    void CheckAndNotifyRemoveAdsFailed()
    {
        // Matches by sku string rather than by m_currentIAPItem. On a match,
        // UpdateRemoveAdsPurchase is sent to the slot game with false.
        if (m_productIDs[0].Equals(m_currentPurchase))
        {
            if (null != m_slotGameGO)
            {
                m_slotGameGO.SendMessage("UpdateRemoveAdsPurchase", false);
            }
        }
    }

    /// <summary>
    /// Comboes packs sucesss handlinng
    /// </summary>
    /// 
    void HandleComboPurchaseSuccess()
    {
        // Retrieve combo pack info
        IAPComboPack pack = null;
        // pack receives the default amounts from m_comboPacks, and storeComboUIpack, when config
        // returns one, supplies replacement amounts. The new user combo is matched by its sku at
        // position 22 and gets neither config overrides nor the combo analytics below.
        SaleBanner storeComboUIpack = null;
        // NEW USER COMBO 1
        if (m_productIDs[22].Equals(m_currentPurchase))
        {
            m_comboPacks.TryGetValue(IAPItems.NewUserCombo1, out pack);
            // Start the new user combo checkpoint
            GameController.Instance.SetNewUserCombo1IAPCompleted();
        }
        else if (m_currentIAPItem >= IAPItems.StoreCombo
                && m_currentIAPItem <= IAPItems.MegaCombo_MegaSale)
        {
            // All three price variants of a combo map to the same base entry and config type. VIP
            // and mega combos also grant VIP tier and ad removal, while super combos grant only ad
            // removal.
            switch (m_currentIAPItem)
            {
                case IAPItems.StoreCombo:
                case IAPItems.StoreCombo_Sale:
                case IAPItems.StoreCombo_MegaSale:
                    {
                        m_comboPacks.TryGetValue(IAPItems.StoreCombo, out pack);
                        storeComboUIpack = ConfigManager.Instance.GetStoreComboFromConfig(ValueComboType.NormalCombo);
                    }
                    break;
                case IAPItems.VIPCombo:
                case IAPItems.VIPCombo_Sale:
                case IAPItems.VIPCombo_MegaSale:
                    {
                        HandleVIPTierSuccess();
                        HandleRemoveAdsSuccess();    // also handle ad removal
                        m_comboPacks.TryGetValue(IAPItems.VIPCombo, out pack);
                        storeComboUIpack = ConfigManager.Instance.GetStoreComboFromConfig(ValueComboType.VIPCombo);
                    }
                    break;
                case IAPItems.SuperCombo:
                case IAPItems.SuperCombo_Sale:
                case IAPItems.SuperCombo_MegaSale:
                    {
                        HandleRemoveAdsSuccess();    // also handle ad removal
                        m_comboPacks.TryGetValue(IAPItems.SuperCombo, out pack);
                        storeComboUIpack = ConfigManager.Instance.GetStoreComboFromConfig(ValueComboType.SuperCombo);
                    }
                    break;
                case IAPItems.MegaCombo:
                case IAPItems.MegaCombo_Sale:
                case IAPItems.MegaCombo_MegaSale:
                    {
                        HandleVIPTierSuccess();
                        HandleRemoveAdsSuccess();    // also handle ad removal
                        m_comboPacks.TryGetValue(IAPItems.MegaCombo, out pack);
                        storeComboUIpack = ConfigManager.Instance.GetStoreComboFromConfig(ValueComboType.MegaCombo);
                    }
                    break;
            }
            // Only positive config amounts replace the defaults. For example, default amounts of
            // 1000 coins and 100 candy with config values of 2000 coins and 0 candy yield 2000
            // coins and 100 candy.
            if (storeComboUIpack != null)
            {
                if (storeComboUIpack.candyQuantity > 0)
                    pack.m_candy = storeComboUIpack.candyQuantity;
                if (storeComboUIpack.coinQuantity > 0)
                    pack.m_coins = storeComboUIpack.coinQuantity;
            }
            Dictionary<string, string> flurryParams = new Dictionary<string, string>();
            flurryParams.Add("Placement", "Store");
            flurryParams.Add("ComboPack", m_currentPurchase);
            Flurry.logEvent("IAP Combo Purchased Successful", flurryParams);
            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("IAP Combo")
                .SetEventAction("IAP Combo Purchased Successful - " + m_currentPurchase)
                .SetEventLabel(m_currentIAPItem.ToString()));
            }
        }

        // Process all consumables
        if (null != pack)
        {
            // Coins 

            int totalCoins = pack.m_coins;

            // Coins, then candy, are added to the saved totals, and the slot game is sent each
            // added amount to animate.
            GameSaveManager.Instance.TotalCoins += totalCoins;

            // Update UI
            if (null != m_slotGameGO)
            {
                m_slotGameGO.SendMessage("UpdateTotalCoinsTextWithAnimation", totalCoins);
            }

            // Candy

            int totalCandy = pack.m_candy;

            GameSaveManager.Instance.TotalCandy += totalCandy;

            // Update UI
            if (null != m_slotGameGO)
            {
                m_slotGameGO.SendMessage("UpdateTotalCandyTextWithAnimation", totalCandy);
            }
        }
    }

    /// <summary>
    /// Grants VIP tier locally through LevelManager, then raises OnVIPTierPurchased(true) if
    /// anything is subscribed.
    /// </summary>
    void HandleVIPTierSuccess()
    {
        // Local update
        LevelManager.Instance.OnVIPTierPurchased(true);

        // Notify if anyone is listening
        if (null != OnVIPTierPurchased)
        {
            OnVIPTierPurchased(true);
        }
    }

    void CheckAndNotifyVIPTierFailed()
    {
        // Only the two VIP tier skus trigger this. A failed combo that includes VIP sends no false
        // notification.
        if (m_productIDs[20].Equals(m_currentPurchase) || m_productIDs[21].Equals(m_currentPurchase))
        {
            LevelManager.Instance.OnVIPTierPurchased(false);

            // Notify if anyone is listening
            if (null != OnVIPTierPurchased)
            {
                OnVIPTierPurchased(false);
            }
        }
    }

    /// <summary>
    /// Returns the reward multiplier for the current purchase and clears the source it used, so a
    /// pack or banner boosts a single credit. A container chosen through OnBuyBtnClick takes
    /// precedence over a banner. A banner counts only for CoinExtra or CandyExtra sales with an IAP
    /// click action whose iapItemId equals the item being bought. With neither, the multiplier is
    /// 1.
    /// </summary>
    float GetSaleMxValueForCurrentIAP()
    {
        float saleMx = 1;
        if (m_currentIAPStorePack != null)
        {
            saleMx = m_currentIAPStorePack.SaleMx;
            m_currentIAPStorePack = null;

        }
        else if (m_currentIAPSaleBanner != null)
        {
            if (m_currentIAPSaleBanner.saleType == SaleType.CandyExtra || m_currentIAPSaleBanner.saleType == SaleType.CoinExtra)
            {
                if (m_currentIAPSaleBanner.clickAction == SaleClickAction.IAP
                     && m_currentIAPItem == m_currentIAPSaleBanner.iapItemId)
                {
                    saleMx = m_currentIAPSaleBanner.saleMx;
                    m_currentIAPSaleBanner = null;
                }
            }
        }
        return saleMx;
    }

    /// <summary>
    /// Credits the current item, checking in this order: coin and candy packs by enum range, ad
    /// removal by sku, combos by enum range, then VIP tier by sku. It then sets the state to None,
    /// saves player data to the server, and applies ad removal for players whose lifetime purchases
    /// exceed 5.0 and who are not in the VIP tier.
    /// </summary>
    void UpdatePurchase()
    {
        // COIN PACK  S
        // items ids should lie between [2](COINPACK_1) and [8] (COINPACK_6)
        if (m_currentIAPItem >= IAPItems.CoinPack1 && m_currentIAPItem <= IAPItems.CoinPack6)
        {
            // Coin packs start at position 2, so subtracting 2 gives a 0-based row in
            // COINPACKS_QUANTITY. The discounted third pack at position 5 reads row 3, so the
            // table needs a row for every position up to 8.
            int quantity = GameConstants.COINPACKS_QUANTITY[(int)m_currentIAPItem - 2];

            //if any sale check if cash extra 100% or not
            quantity = (int)(quantity * GetSaleMxValueForCurrentIAP());

            // The multiplier is applied and then truncated by the int cast. For example, 1000 at
            // 1.5 gives 1500, and 333 at 1.5 gives 499.
            GameSaveManager.Instance.TotalCoins = GameSaveManager.Instance.TotalCoins + quantity;
            if (null != m_slotGameGO)
            {
                m_slotGameGO.SendMessage("UpdateTotalCoinsTextWithAnimation", quantity);
            }
        }
            // CANDY PACK
            // items ids should lie between [9](CANDYPACK_1) and [16] (CANDYPACK_6)
        else if (m_currentIAPItem >= IAPItems.CandyPack1
                && m_currentIAPItem <= IAPItems.CandyPack6)
        {
            // Candy packs start at position 9. Position 12 reads row 3 and position 16 reads row
            // 7, so CANDYPACKS_QUANTITY needs rows for the discounted variants too.
            int quantity = GameConstants.CANDYPACKS_QUANTITY[(int)m_currentIAPItem - 9];

            //if any sale check if cash extra 100% or not
            quantity = (int)(quantity * GetSaleMxValueForCurrentIAP());

            GameSaveManager.Instance.TotalCandy += quantity;

            // Update UI
            if (null != m_slotGameGO)
            {
                m_slotGameGO.SendMessage("UpdateTotalCandyTextWithAnimation", quantity);
            }
        }
            // REMOVE ADS
        else if (m_productIDs[0].Equals(m_currentPurchase))
        {
            // Reached only for non-pack items, because the pack ranges are tested first. The
            // remaining checks compare skus for ad removal and VIP, and the enum range for combos.
            HandleRemoveAdsSuccess();
        }
            // COMBO PACK
            // items ids should lie between [22] (NewUserCombo1) and [34] (MegaCombo_MegaSale)
        else if (m_currentIAPItem >= IAPItems.NewUserCombo1
                && m_currentIAPItem <= IAPItems.MegaCombo_MegaSale)
        {
            HandleComboPurchaseSuccess();
        }
            // VIP TIER
        else if (m_productIDs[20].Equals(m_currentPurchase) || m_productIDs[21].Equals(m_currentPurchase))
        {
            HandleVIPTierSuccess();
        }

        // Setting None here covers the direct calls from the success and already-owned paths,
        // which do not reset the state themselves.
        m_purchaseState = PurchaseState.None;

        // Save player data to the server
        PlayerDataSyncManager.Instance.SaveDataToServer(false);

        // Temp to restore ad removal for existing users
        if (GameStatsManager.Instance.TotalPurchaseAmount > 5.0f
            && LevelManager.Instance.CurrentTier != PlayerLevelTier.TierVIP)
        {
            // Applies ad removal again after any credited purchase for these players, not only for
            // ad-removal purchases.
            HandleRemoveAdsSuccess();
        }
    }

    /// <summary>
    /// Sets the item and price before the sku overload runs, because that overload logs
    /// m_currentPrice. The enum's integer value indexes both arrays, so a value beyond the last
    /// position throws IndexOutOfRangeException.
    /// </summary>
    public void Purchase(IAPItems item)
    {
        ObsatixLogger.Log("Purchase called for  :: " + item + "ProductId=" + m_productIDs[(int)item]);

        m_currentIAPItem = item;
        m_currentPrice = m_productPrices[(int)item];
        Purchase(m_productIDs[(int)item]);
    }

    public void Purchase(SaleBanner saleBanner)
    {
        ObsatixLogger.Log("Purchase called from Banner:: " + saleBanner.saleType);
        // The banner is stored first, so GetSaleMxValueForCurrentIAP can apply its multiplier when
        // the purchase is credited. The banner's iapItemId decides what is bought.
        m_currentIAPSaleBanner = saleBanner;
        Purchase(saleBanner.iapItemId);
    }

    public void RestorePurchases()
    {
        // Re-applies non-consumable entitlements from Purchases. Only entries in the Purchased
        // state count; they are matched by sku to ad removal, VIP tier (full or discounted), auto
        // spins, or one of three theme unlocks sent to the slot game. Other skus are ignored, and
        // m_purchaseState is left unchanged.
        foreach (GooglePurchase purchase in Purchases)
        {
            if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
            {
                if (m_productIDs[0].Equals(purchase.productId))
                {
                    HandleRemoveAdsSuccess();
                }
                else if (m_productIDs[20].Equals(purchase.productId) || m_productIDs[21].Equals(purchase.productId))
                {
                    HandleVIPTierSuccess();
                }
                else if (m_productIDs[1].Equals(purchase.productId))
                {
                    GameStatsManager.Instance.IsAutoSpinsPackUnlocked = true;
                }
                else if (m_productIDs[17].Equals(purchase.productId))
                {
                    m_slotGameGO.SendMessage("ReportMachineUnlockViaRestore", Theme.Mardi_Gras);
                }
                else if (m_productIDs[18].Equals(purchase.productId))
                {
                    m_slotGameGO.SendMessage("ReportMachineUnlockViaRestore", Theme.Rio_Craze);
                }
                else if (m_productIDs[19].Equals(purchase.productId))
                {
                    m_slotGameGO.SendMessage("ReportMachineUnlockViaRestore", Theme.St_Patricks);
                }
            }
        }
    }

    // 
    // Used by OnPurchaseRestorediOS 
    // 
    public void OnPurchaseRestorediOS(string productId) 
    {
        // Handles one restored sku. Only ad removal and the two VIP tier skus have an effect here.
        if (productId == m_productIDs[0])
        {
            HandleRemoveAdsSuccess();
        }
        else if (productId == m_productIDs[20] || productId == m_productIDs[21])
        {
            HandleVIPTierSuccess();
        }
    }

    // 
    // Used by OnRestoreCompletediOS
    // 
    public void OnRestoreCompletediOS(bool bSuccess) 
    {
        // Forwards the restore result to the slot game object as OnRestoreCompletediOS.
        m_slotGameGO.SendMessage("OnRestoreCompletediOS", bSuccess);
    }

    
    public void OpenStore(StoreSection area, SaleBanner banner = null)
    {
        // Does nothing when m_storeGO is unset. Otherwise the open clip is rewound to time 0 at
        // normal speed, because CloseStore leaves it at speed -1. Sale styling is applied, the
        // combo rotation restarts, the requested tab opens and the screen is logged.
        if (m_storeGO != null)
        {

            m_storeGO.SetActive(true);
            m_storeGO.GetComponent<Animation>()["StoreOpen"].speed = 1;
            m_storeGO.GetComponent<Animation>()["StoreOpen"].time = 0;
            m_storeGO.GetComponent<Animation>().Play("StoreOpen");

            //report store to promo manager
            PromoManager.Instance.reportGameEvent(GameEventType.StoreOpen, 0);

            //Change UI of iap if any sale or other hourly sale 
            if (ConfigManager.Instance.IsAnySaleOn)
            {
                // Pack containers are restyled only while a sale is on. The combo check below
                // always runs but restyles cards only when config is loaded and a sale is on.
                CheckForSaleAndChangeStore(area, banner);
            }
            CheckForComboSaleAndChangeStore(ConfigManager.Instance.IsAnySaleOn);

            //Start the auto switch coroutine
            StopCoroutine("AutoSwitchComboPacks");
            // Stopping by name before starting keeps a single rotation running when the store is
            // reopened. Both calls use the string form, and that is what lets the name-based stops
            // elsewhere find this coroutine.
            StartCoroutine("AutoSwitchComboPacks");

            switch (area)
            {
                case StoreSection.CoinStore:
                    OpenCoinStore();
                    break;

                case StoreSection.CandyStore:
                    OpenCandyStore();
                    break;

                case StoreSection.BoosterStore:
                    OpenBoostStore();
                    break;

                default:
                    break;
            }

            // Report to Google Analytics
            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogScreen("Store");
            }

            // Report to Flurry
            Flurry.logEvent("Store");
        }
    }
    
   
    public void CheckForSaleAndChangeStore(StoreSection area, SaleBanner clickedBanner)
    {
        // With a clicked banner, only that banner is applied, without further checks. Without one,
        // each banner the config returns for SaleType.None applies only if it is marked
        // directStore and is either not VIP-only or shown to a VIP-tier player.
        List<SaleBanner> listOfBanner = new List<SaleBanner>();
        //list of candy store contents
        if (clickedBanner != null)
        { 
            //go inside only when there is a clicked banner from header /direct
            listOfBanner.Add(clickedBanner);
        }
        else
        {
            listOfBanner = ConfigManager.Instance.GetSaleBannersListFromConfig(SaleType.None);
        }
        foreach (SaleBanner banner in listOfBanner)
        {
           
            bool isChangeStore = false;

            //if from banner click call do not check any thing 
            if (clickedBanner != null)
            {
                //if banner is clicked go to store 
                isChangeStore = true;
            }
            else //direct stores does not have start end time to be checked or is direct is not set in config 
            {
                if ((banner.vipOnly && LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP) || !banner.vipOnly)
                {
                    if (banner.directStore)
                    {
                        isChangeStore = true;

                    }
                }
            }

            if (isChangeStore)
            {
                List<GameObject> listOfStore = null;
                // CandyDisc banners restyle candy containers only when they name exactly one store
                // index. CandyExtra and CoinExtra pick the candy or coin list. Any other type
                // leaves listOfStore null and changes nothing.
                if (banner.saleType == SaleType.CandyDisc && banner.storeIndex.Count == 1)
                {
                    listOfStore = CandyStoreContentList;
                }
                else if (banner.saleType == SaleType.CandyExtra)
                {
                    listOfStore = CandyStoreContentList;
                }
                else if (banner.saleType == SaleType.CoinExtra)
                {
                    listOfStore = CoinStoreContentList;
                }
                if (listOfStore != null)
                {
                    foreach (GameObject candyCont in listOfStore)
                    {
                        
                        // An empty storeIndex selects every container in the list; otherwise only
                        // containers whose m_storeSaleIndex is listed are restyled.
                        if (banner.storeIndex.Count == 0 || banner.storeIndex.Contains(candyCont.GetComponent<StoreContainerLogic>().m_storeSaleIndex))
                        {
                            candyCont.GetComponent<StoreContainerLogic>().ChangeThemeForSale(banner);
                        }
                        
                    }

                }

            }

        }
    }

    private void CheckForComboSaleAndChangeStore(bool isAnySaleOn)
    {
        //Get combo detail from config
        SaleBanner vipCombo = ConfigManager.Instance.GetStoreComboFromConfig(ValueComboType.VIPCombo);
        SaleBanner normalCombo = ConfigManager.Instance.GetStoreComboFromConfig(ValueComboType.NormalCombo);
        SaleBanner superCombo = ConfigManager.Instance.GetStoreComboFromConfig(ValueComboType.SuperCombo);
        SaleBanner megaCombo = ConfigManager.Instance.GetStoreComboFromConfig(ValueComboType.MegaCombo);

        //if player vlevel is VIPTier user and did not get vip, remove  index 0 = vipcombo

        if (LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP
            && m_storeComboGOlist[0].name.Contains(ValueComboType.VIPCombo.ToString())
            )
        {
            // VIP-tier players do not get the VIP combo card. If it is first in the list, it and
            // its page dot are removed from the rotation; if it was the visible card, the next
            // card is shown first. The removal lasts for this object's lifetime, so later calls
            // find another card at index 0 and skip this block.
            if (m_storeComboGOlist[0].activeSelf)
            {
                m_storeComboGOlist[0].SetActive(false);
                m_storeComboGOlist[1].SetActive(true);
            }
            m_storeComboGOlist.RemoveAt(0);

            m_storeComboPageViewerGOlist[0].SetActive(false);
            m_storeComboPageViewerGOlist.RemoveAt(0);
        }

        // Cards are restyled only when config is loaded and a sale is on. Otherwise each card
        // keeps whatever styling it last had.
        if (!ConfigManager.Instance.IsParseConfigNull() && isAnySaleOn)
        {
             if (vipCombo != null)
            {
                // Sale styling shows the badge and the original price, shows finalPrice, plays the
                // price animation and points the card's click parameter at the sale item. The
                // default branch hides the badge and the original price, shows origPrice at full
                // alpha and points back at the base item.
                if (IsComboSaleAllowed(vipCombo)) // if combo has combo sale show all info with sale
                {
                    //if sale on set the display for banner and image 
                    m_VIPcomboStoreGO.transform.FindChild("SaleBadge").gameObject.SetActive(true);
                    m_VIPcomboStoreGO.transform.FindChild("PriceOriginal").gameObject.SetActive(true);
                    m_VIPcomboStoreGO.transform.Find("PriceOriginal/Price").GetComponent<Text>().text =
                            "$" + vipCombo.origPrice;
                    m_VIPcomboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().text =
                             "$" + vipCombo.finalPrice;
                    m_VIPcomboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Animation>().Play();
                    //Change the on click combo 
                    m_VIPcomboStoreGO.GetComponent<Button>().m_onClickParam = vipCombo.iapItemId.ToString();


                }
                else // else reset to defaults 
                {
                    m_VIPcomboStoreGO.transform.FindChild("SaleBadge").gameObject.SetActive(false);
                    m_VIPcomboStoreGO.transform.FindChild("PriceOriginal").gameObject.SetActive(false);
                    m_VIPcomboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().text =
                        "$" + vipCombo.origPrice;
                    Color s = m_VIPcomboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().color;
                    m_VIPcomboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().color = new Color(s.r, s.g, s.b, 1f);

                    // OnComboPackClick later parses this string back into IAPItems, so it must be
                    // an enum member name.
                    m_VIPcomboStoreGO.GetComponent<Button>().m_onClickParam = IAPItems.VIPCombo.ToString();

                }
                // The VIP card shows only a candy amount from config, in both the sale and default
                // styling.
                m_VIPcomboStoreGO.transform.Find("Info/Info3").GetComponent<Text>().text =
                       "GET " + vipCombo.candyQuantity;

            }


            if (normalCombo != null)
            {
                if (IsComboSaleAllowed(normalCombo)) // if combo has combo sale show all info with sale
                {
                    //if sale on set the display for banner and image 
                    m_normalComboStoreGO.transform.FindChild("SaleBadge").gameObject.SetActive(true);
                    m_normalComboStoreGO.transform.FindChild("PriceOriginal").gameObject.SetActive(true);
                    m_normalComboStoreGO.transform.Find("PriceOriginal/Price").GetComponent<Text>().text =
                            "$" + normalCombo.origPrice;
                    m_normalComboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().text =
                            "$" + normalCombo.finalPrice;

                    // The final price's x position differs between the sale and default layouts.
                    // Both branches set it, so a card that leaves a sale returns to the default
                    // place.
                    m_normalComboStoreGO.transform.Find("PriceFinal/Price").transform.localPosition
                            = new Vector3(0.15f, m_normalComboStoreGO.transform.Find("PriceFinal/Price").transform.localPosition.y, 0);

                    m_normalComboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Animation>().Play();

                    //Change the on click combo 
                    m_normalComboStoreGO.GetComponent<Button>().m_onClickParam = normalCombo.iapItemId.ToString();

                }
                else // else reset to defaults 
                {
                    m_normalComboStoreGO.transform.FindChild("SaleBadge").gameObject.SetActive(false);
                    m_normalComboStoreGO.transform.FindChild("PriceOriginal").gameObject.SetActive(false);
                    m_normalComboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().text =
                        "$" + normalCombo.origPrice;
                    m_normalComboStoreGO.transform.Find("PriceFinal/Price").transform.localPosition
                       = new Vector3(-0.55f, m_normalComboStoreGO.transform.Find("PriceFinal/Price").transform.localPosition.y, 0);
                    Color s = m_normalComboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().color;
                    m_normalComboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().color = new Color(s.r, s.g, s.b, 1f);
                    //Change the on click combo 
                    m_normalComboStoreGO.GetComponent<Button>().m_onClickParam = IAPItems.StoreCombo.ToString();

                }
                // Amounts are formatted with CustomLong.GetLongValueString, and candy is appended
                // with a leading plus.
                m_normalComboStoreGO.transform.Find("Info/CoinAmount").GetComponent<Text>().text =
                       CustomLong.GetLongValueString(normalCombo.coinQuantity).ToString();
                m_normalComboStoreGO.transform.Find("Info/CandyAmount").GetComponent<Text>().text =
                       " + " + CustomLong.GetLongValueString(normalCombo.candyQuantity);

            }

            if (superCombo != null)
            {
                if (IsComboSaleAllowed(superCombo)) // if combo has combo sale show all info with sale
                {
                    //if sale on set the display for banner and image 
                    m_superComboStoreGO.transform.FindChild("SaleBadge").gameObject.SetActive(true);
                    m_superComboStoreGO.transform.FindChild("PriceOriginal").gameObject.SetActive(true);
                    m_superComboStoreGO.transform.Find("PriceOriginal/Price").GetComponent<Text>().text =
                            "$" + superCombo.origPrice;
                    // This card shifts its prices vertically instead of horizontally. The final
                    // price's y is set in both branches, so leaving a sale restores its default
                    // height.
                    m_superComboStoreGO.transform.Find("PriceOriginal/Price").transform.localPosition =
                         new Vector3(m_superComboStoreGO.transform.Find("PriceOriginal/Price").transform.localPosition.x, 0.3f, 0);

                    m_superComboStoreGO.transform.Find("PriceFinal/Price").transform.localPosition =
                        new Vector3(m_superComboStoreGO.transform.Find("PriceFinal/Price").transform.localPosition.x, 0.14f, 0);


                    m_superComboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().text =
                            "$" + superCombo.finalPrice;

                    m_superComboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Animation>().Play();

                    //Change the on click combo 
                    m_superComboStoreGO.GetComponent<Button>().m_onClickParam = superCombo.iapItemId.ToString();

                }
                else // else reset to defaults 
                {
                    m_superComboStoreGO.transform.FindChild("SaleBadge").gameObject.SetActive(false);
                    m_superComboStoreGO.transform.FindChild("PriceOriginal").gameObject.SetActive(false);
                    m_superComboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().text =
                        "$" + superCombo.origPrice;
                    m_superComboStoreGO.transform.Find("PriceFinal/Price").transform.localPosition = new Vector3(m_superComboStoreGO.transform.Find("PriceFinal/Price").transform.localPosition.x, 0.45f, 0);

                    Color s = m_superComboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().color;
                    m_superComboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().color = new Color(s.r, s.g, s.b, 1f);
                    //Change the on click combo 
                    m_superComboStoreGO.GetComponent<Button>().m_onClickParam = IAPItems.SuperCombo.ToString();

                }
                m_superComboStoreGO.transform.Find("Info/CoinAmount").GetComponent<Text>().text =
                       CustomLong.GetLongValueString(superCombo.coinQuantity).ToString();
                m_superComboStoreGO.transform.Find("Info/CandyAmount").GetComponent<Text>().text =
                       " + " + CustomLong.GetLongValueString(superCombo.candyQuantity);

            }

            if (megaCombo != null)
            {
                if (IsComboSaleAllowed(megaCombo)) // if combo has combo sale show all info with sale
                {
                    //if sale on set the display for banner and image 
                    m_megaComboStoreGO.transform.FindChild("SaleBadge").gameObject.SetActive(true);
                    m_megaComboStoreGO.transform.FindChild("PriceOriginal").gameObject.SetActive(true);
                    m_megaComboStoreGO.transform.Find("PriceOriginal/Price").GetComponent<Text>().text =
                            "$" + megaCombo.origPrice;
                    m_megaComboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().text =
                            "$" + megaCombo.finalPrice;
                    // The mega card uses its own x positions for the sale and default layouts,
                    // again set in both branches.
                    m_megaComboStoreGO.transform.Find("PriceFinal/Price").transform.localPosition
                            = new Vector3(0.45f, m_megaComboStoreGO.transform.Find("PriceFinal/Price").transform.localPosition.y, 0);

                    m_megaComboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Animation>().Play();

                    //Change the on click combo 
                    m_megaComboStoreGO.GetComponent<Button>().m_onClickParam = megaCombo.iapItemId.ToString();

                }
                else // else reset to defaults 
                {
                    m_megaComboStoreGO.transform.FindChild("SaleBadge").gameObject.SetActive(false);
                    m_megaComboStoreGO.transform.FindChild("PriceOriginal").gameObject.SetActive(false);
                    m_megaComboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().text =
                        "$" + megaCombo.origPrice;
                    m_megaComboStoreGO.transform.Find("PriceFinal/Price").transform.localPosition
                        = new Vector3(-0.35f, m_megaComboStoreGO.transform.Find("PriceFinal/Price").transform.localPosition.y, 0);

                    Color s = m_megaComboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().color;
                    m_megaComboStoreGO.transform.Find("PriceFinal/Price").GetComponent<Text>().color = new Color(s.r, s.g, s.b, 1f);
                    //Change the on click combo 
                    m_megaComboStoreGO.GetComponent<Button>().m_onClickParam = IAPItems.MegaCombo.ToString();

                }
                m_megaComboStoreGO.transform.Find("Info/CoinAmount").GetComponent<Text>().text =
                       CustomLong.GetLongValueString(megaCombo.coinQuantity).ToString();
                m_megaComboStoreGO.transform.Find("Info/CandyAmount").GetComponent<Text>().text =
                       " + " + CustomLong.GetLongValueString(megaCombo.candyQuantity);

            }
        }

    }

    IEnumerator AutoSwitchComboPacks()
    {
        // Rotates combo cards every 5 seconds, with the first change 5 seconds after start. It
        // runs until it is stopped by name from OpenStore, CloseStore, ShowCombo,
        // ShowPreviousCombo, OnComboPackClick or a user-driven ShowNextCombo.
        int switchGap = 5; //switch every 5 sec
        yield return new WaitForSeconds(switchGap);
        while (true)
        {
            // When the last card is showing, the rotation wraps to the first card. The page dots
            // and arrows are set to the first-card layout, with the left arrow hidden and the
            // right arrow shown.
            if (m_storeComboGOlist[m_storeComboGOlist.Count - 1].activeSelf)
            {
                m_storeComboGOlist[0].SetActive(true);
                m_storeComboGOlist[0].transform.Find("PriceFinal/Price").GetComponent<Animation>().Play();

                m_storeComboPageViewerGOlist[0].GetComponent<SpriteRenderer>().color = Color.grey;

                m_storeComboGOlist[m_storeComboGOlist.Count - 1].SetActive(false);
                // The last dot is found with the card list's count, which relies on both lists
                // keeping equal length.
                m_storeComboPageViewerGOlist[m_storeComboGOlist.Count - 1].GetComponent<SpriteRenderer>().color = Color.white;

                m_comboLeftArrowGO.SetActive(false);
                m_comboRightArrowGO.SetActive(true);

            }
            else
            {
                // Otherwise the rotation advances one card. It passes true so that ShowNextCombo
                // does not stop this coroutine.
                ShowNextCombo(true);
            }
            yield return new WaitForSeconds(switchGap);
        }
    }

    /// <summary>
    /// called from diferent location/ no switch called
    /// </summary>
    /// <param name="type"></param>
    public void ShowCombo(ValueComboType type)
    {


        // Shows only the card whose GameObject name parses to type, and stops the rotation.
        // Enum.Parse throws ArgumentException if a card's name is not a ValueComboType member.
        StopCoroutine("AutoSwitchComboPacks"); //stop the coroutine
        foreach (GameObject go in m_storeComboGOlist)
        {
            ValueComboType iapCombo = (ValueComboType)System.Enum.Parse(typeof(ValueComboType), go.name);

            if (iapCombo != type)
            {
                go.SetActive(false);
            }
            else
            {
                go.SetActive(true);

                // Arrows follow the index: the first card hides the left arrow, the last card
                // hides the right arrow, and any other card shows both. The dot at the index turns
                // grey and the rest turn white.
                int index = m_storeComboGOlist.IndexOf(go);
                if (index == m_storeComboGOlist.Count - 1)
                {
                    m_comboLeftArrowGO.SetActive(true);
                    m_comboRightArrowGO.SetActive(false);
                }
                else if (index == 0)
                {
                    m_comboRightArrowGO.SetActive(true);
                    m_comboLeftArrowGO.SetActive(false);
                }
                else
                {
                    m_comboRightArrowGO.SetActive(true);
                    m_comboLeftArrowGO.SetActive(true);
                }

                for (int i = 0; i < m_storeComboPageViewerGOlist.Count; i++)

                {
                    if (index == i)
                    {
                        m_storeComboPageViewerGOlist[i].GetComponent<SpriteRenderer>().color = Color.grey;

                    }
                    else
                    {
                        m_storeComboPageViewerGOlist[i].GetComponent<SpriteRenderer>().color = Color.white;

                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the first active card and shows the next one, playing its price animation and moving
    /// the grey dot along. It indexes i + 1, so the active card should not be the last:
    /// AutoSwitchComboPacks checks this before calling, and the right arrow is hidden here once the
    /// last card is reached.
    /// </summary>
    void ShowNextCombo(bool autoSwitch = false)
    {

        if (!autoSwitch)
        {
            
            //if called from user interaction dont auto switch
            StopCoroutine("AutoSwitchComboPacks"); //stop the coroutine
        }


        // The left arrow is always shown, because the newly shown card can never be the first.
        m_comboLeftArrowGO.SetActive(true);
        for (int i = 0; i < m_storeComboGOlist.Count; i++)
        {
            if (m_storeComboGOlist[i].activeSelf)
            {

                m_storeComboGOlist[i].SetActive(false);
                m_storeComboGOlist[i + 1].SetActive(true);
                m_storeComboGOlist[i + 1].transform.Find("PriceFinal/Price").GetComponent<Animation>().Play();

                m_storeComboPageViewerGOlist[i].GetComponent<SpriteRenderer>().color = Color.white;
                m_storeComboPageViewerGOlist[i + 1].GetComponent<SpriteRenderer>().color = Color.grey;

                if (i + 1 == m_storeComboGOlist.Count - 1)
                {
                    m_comboRightArrowGO.SetActive(false);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Mirror of ShowNextCombo that always stops the rotation. It indexes i - 1, so the active card
    /// should not be the first, which matches the left arrow being hidden at index 0.
    /// </summary>
    void ShowPreviousCombo()
    {

        StopCoroutine("AutoSwitchComboPacks"); //stop the coroutine

        m_comboRightArrowGO.SetActive(true);
        for (int i = 0; i < m_storeComboGOlist.Count; i++)
        {
            if (m_storeComboGOlist[i].activeSelf)
            {

                m_storeComboGOlist[i].SetActive(false);
                m_storeComboGOlist[i - 1].SetActive(true);
                m_storeComboGOlist[i - 1].transform.Find("PriceFinal/Price").GetComponent<Animation>().Play();
                m_storeComboPageViewerGOlist[i].GetComponent<SpriteRenderer>().color = Color.white;
                m_storeComboPageViewerGOlist[i - 1].GetComponent<SpriteRenderer>().color = Color.grey;

                // i == 1 means the card now shown is at index 0, so the left arrow is hidden.
                if (i == 1)
                {
                    m_comboLeftArrowGO.SetActive(false);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Combo card click handler. The string is the card's m_onClickParam, which
    /// CheckForComboSaleAndChangeStore sets to a sale or base IAPItems name. The rotation is
    /// stopped so the cards stop switching once one is chosen.
    /// </summary>
    void OnComboPackClick(string iapItemStr)
    {

        //stop the coroutine to disable auto switch on selection
        StopCoroutine("AutoSwitchComboPacks");


        IAPItems itemSelected = (IAPItems)System.Enum.Parse(typeof(IAPItems), iapItemStr);
        Purchase((IAPItems)itemSelected);

    }

    bool IsComboSaleAllowed(SaleBanner comboType)
    {
        bool isSaleAllowed = false;
        // A combo sale counts only when config flags it on and directStore, the current local time
        // lies within startTime to endTime inclusive, and isInIAPLimit holds. The banner must also
        // be either not VIP-only or shown to a VIP-tier player.
        if (comboType.isSaleOn && comboType.directStore && comboType.startTime <= DateTime.Now && DateTime.Now <= comboType.endTime && comboType.isInIAPLimit)
        {
            if ((LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP && comboType.vipOnly) || !comboType.vipOnly)
            {
                isSaleAllowed = true;
            }
        }
        return isSaleAllowed;
    }


    /// <summary>
    /// Resets each coin and candy container to its default, closes a visible popup, unlocks the
    /// buttons and hides the overlay. It then plays the open clip backwards from its end, hides the
    /// store object once the clip length has passed, and stops the combo rotation.
    /// </summary>
    public void CloseStore()
    {

        // reset container back to default state
        foreach (GameObject CandyCont in CandyStoreContentList)
        {
            CandyCont.GetComponent<StoreContainerLogic>().ResetContainersToDefault();
        }
        foreach (GameObject CoinCont in CoinStoreContentList)
        {
            CoinCont.GetComponent<StoreContainerLogic>().ResetContainersToDefault();
        }

        if (m_genericPopupGO.activeSelf && m_genericPopupGO.activeInHierarchy)
            m_genericPopup.ClosePopup();

        m_popupOverlay.SetActive(false);
        EnableStoreButtons();
        // Speed -1 with the time set to the clip length plays StoreOpen in reverse from its last
        // frame.
        m_storeGO.GetComponent<Animation>()["StoreOpen"].speed = -1;
        m_storeGO.GetComponent<Animation>()["StoreOpen"].time = m_storeGO.GetComponent<Animation>()["StoreOpen"].length;
        m_storeGO.GetComponent<Animation>().Play("StoreOpen");
        // Invoke waits the clip length before hiding m_storeGO, so the reversed animation can
        // finish first.
        Invoke("DisableStoreGO",m_storeGO.GetComponent<Animation>()["StoreOpen"].length);

        StopCoroutine("AutoSwitchComboPacks");
    }

    void DisableStoreGO()
    {
        if (m_storeGO != null)
        {
            m_storeGO.SetActive(false);
        }
    }
    
    /// <summary>
    /// Common path for all purchases: it stores the sku, asks GoogleIAB to buy it, and sets
    /// PurchaseStarted so Update locks the store on the next frame. Callers set m_currentIAPItem
    /// and m_currentPrice first, because the analytics here and the later crediting read them.
    /// </summary>
    private void Purchase(string skuID)
    {
        // Update state and initiate purchase
        m_currentPurchase = skuID;
        GoogleIAB.purchaseProduct(m_currentPurchase);
        m_purchaseState = PurchaseState.PurchaseStarted;

        // Flurry logging
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("PackId", m_currentPurchase);
        flurryParams.Add("Price", m_currentPrice.ToString());
        Flurry.logEvent("Store - Purchase", flurryParams);

        // Log GA event
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("IAP")
                .SetEventAction("Store - Purchase")
                .SetEventLabel(m_currentPurchase)
                .SetEventValue(m_currentPrice));
        }
    }

    // 
    // Used by PurchaseCancel
    // 
    public void PurchaseCancelledEvent()
    {
        // Flurry logging
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        // Logs the cancel with the sku and price left by the most recent Purchase call.
        flurryParams.Add("PackId", m_currentPurchase);
        flurryParams.Add("Price", m_currentPrice.ToString());
        Flurry.logEvent("Store - Purchase Cancelled", flurryParams);

        // Log GA event
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("IAP")
                .SetEventAction("Store - Purchase Cancelled")
                .SetEventLabel(m_currentPurchase)
                .SetEventValue(m_currentPrice));
        }
    }

    // Overloaded function that extracts params from purchase variable
    public void LogEcommerceEvent(GooglePurchase purchase)
    {
        // Passes the purchase's order id, package name and sku. The category, affiliation and
        // price still come from the current item fields, so the logged values describe this
        // purchase only while those fields are unchanged.
        LogEcommerceEvent(purchase.orderId, purchase.packageName, purchase.productId);
    }

    private void LogEcommerceEvent(string txnId, string name, string sku)
    {
        // In test mode, nothing is sent to Google Analytics.
        if (GameConstants.IsTestModeOn())
        {
            ObsatixLogger.LogWarning("StoreManager::LogEcommerceEvent() - TEST MODE ON. NOT LOGGING TXN");
            return;
        }

        // The defaults describe a coin pack. Ad removal and VIP tier override both fields, while
        // candy packs and combos override only the category. Combos are tested only up to
        // StoreCombo_MegaSale, so later combo items keep the CoinPack category.
        string category = "CoinPack";
        string affiliation = "Coin Store";

        // REMOVE ADS
        if (IAPItems.RemoveAds == m_currentIAPItem)
        {
            category = "Item";
            affiliation = "RemoveAds";
        }
            // VIP TIER
        else if (IAPItems.VIPTier == m_currentIAPItem ||
            IAPItems.VIPTier_Disc == m_currentIAPItem)
        {
            category = "Item";
            affiliation = "VIPTier";
        }
            // CANDY PACK items ids should lie between [9](CANDYPACK_1) and [16] (CANDYPACK_6)
        else if (m_currentIAPItem >= IAPItems.CandyPack1
            && m_currentIAPItem <= IAPItems.CandyPack6)
        {
            category = "CandyPack";
        }
            // COMBO PACK items ids should lie between [22] (NewUserCombo) and [25] (StoreCombo_MegaSale)
        else if (m_currentIAPItem >= IAPItems.NewUserCombo1
            && m_currentIAPItem <= IAPItems.StoreCombo_MegaSale)
        {
            category = "ComboPack";
        }

        // One item hit and one transaction hit share the order id. Price and revenue are the
        // whole-number m_currentPrice in USD, with no PRICE_DELTA applied.
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogItem(new ItemHitBuilder()
                .SetTransactionID(txnId)
                .SetName(name)
                .SetSKU(sku)
                .SetCategory(category)
                .SetPrice(m_currentPrice)
                .SetQuantity(1)
                .SetCurrencyCode("USD"));

            GAManager.Instance.m_googleAnalytics.LogTransaction(new TransactionHitBuilder()
                .SetTransactionID(txnId)
                .SetAffiliation(affiliation)
                .SetRevenue(m_currentPrice)
                .SetTax(0.0)
                .SetShipping(0.0)
                .SetCurrencyCode("USD"));
        }
    }

    // 
    // Button callbacks
    // NOTE :: Add in button click action string - StoreManager.cs/MethodName
    // 

    private void HideBannerAd()
    {
        // The banner ad is hidden whenever any tab opens, provided an AdsManager instance exists.
        if (null != AdsManager.Instance)
        {
            AdsManager.Instance.HideBannerAd();
        }
    }
    
    
    private void SwitchToCandyStore()
    {
        // Tab callback: opens the candy tab and logs the switch. SwitchToCoinStore and
        // SwitchToBoostStore follow the same pattern.
        OpenCandyStore();

        // Flurry logging
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Tab", "Candy");
        Flurry.logEvent("Switch Store Tab", flurryParams);

        // Log GA event
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("Store")
                .SetEventAction("Switch Store Tab - Candy"));
        }
    }

    /// <summary>
    /// True while the current time lies within the config's combo sale window and the configured
    /// sale id is not the base StoreCombo item.
    /// </summary>
    bool IsStoreComboSaleOn()
    {
        // Check if allowed
        return (ConfigManager.Instance.ComboSaleStartTime <= DateTime.Now &&
            DateTime.Now <= ConfigManager.Instance.ComboSaleEndTime &&
            ConfigManager.Instance.StoreComboSaleId != IAPItems.StoreCombo);
    }

    /// <summary>
    /// Shows the shared buy bar with the store combo's price; for example, position 23, priced 15,
    /// displays $14.99. When any sale is on and the combo sale window is active, the sale badge
    /// appears and the price of StoreComboSaleId is shown instead; for example, position 24, priced
    /// 10, displays $9.99.
    /// </summary>
    void ShowHideCommonBuyArea(bool bDisplay)
    {
        if (bDisplay)
        {
            // Retrieve comps
            GameObject sale = m_buyAreaStoreCombo1.transform.FindChild("BuyButton/SaleArea").gameObject;
            GameObject priceText = m_buyAreaStoreCombo1.transform.FindChild("BuyButton/PriceText").gameObject;

            // Reset state
            sale.SetActive(false);

            // Substract delta to nullify price conversions effects from userInfo dictionary
            float finalPrice = m_productPrices[(int)IAPItems.StoreCombo] - PRICE_DELTA;

            // Update UI to reflect default 
            priceText.GetComponent<TextMesh>().text = "$" + finalPrice.ToString();

            // Check if valid
            if (ConfigManager.Instance.IsAnySaleOn && IsStoreComboSaleOn())
            {
                // The sale price is shown to everyone unless config limits sales to VIP, in which
                // case only VIP-tier players see it.
                if (!ConfigManager.Instance.IsSaleForVIPOnly
                    || LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP)
                {
                    // Sub delta
                    float sFinalPrice = m_productPrices[(int)ConfigManager.Instance.StoreComboSaleId]
                        - PRICE_DELTA;

                    // Update UI
                    sale.SetActive(true);
                    priceText.GetComponent<TextMesh>().text = "$" + sFinalPrice.ToString();
                }
            }

            // Enable
            m_CommonBuyArea.SetActive(true);
        }
        else
        {
            // Disable
            m_CommonBuyArea.SetActive(false);
        }
    }

    /// <summary>
    /// Switches to the candy tab. It hides the banner ad, shows only the candy area with the buy
    /// bar and candy header, colors the tab labels, refreshes the candy balance and animates the
    /// containers in.
    /// </summary>
    void OpenCandyStore()
    {
        HideBannerAd();

        m_currentStoreSection = StoreSection.CandyStore;
        // hide other containers
        foreach (GameObject candyCont in CandyStoreContentList)
        {
            candyCont.transform.localScale = Vector3.one;
        }
        StopCoroutine("AnimatePackContainers");
        m_CoinStoreArea.SetActive(false);
        m_BoosterStoreArea.SetActive(false);
        m_CandyStoreArea.SetActive(true);
        ShowHideCommonBuyArea(true);
        m_CommonCandyHeaderArea.SetActive(true);

        m_coinStoreSectionTextGO.GetComponent<TextMesh>().color = sectionDefaultColor;
        m_candyStoreSectionTextGO.GetComponent<TextMesh>().color = sectionPressedColor;
        m_boosterStoreSectionTextGO.GetComponent<TextMesh>().color = sectionDefaultColor;
        m_CandySectionButton.GetComponent<New_ButtonLogic>().EnableSectionButton();
        UpdateCandyStoreUI();
        // animate whole container in
        StartCoroutine(AnimatePackContainers(CandyStoreContentList));
    }

    private void SwitchToCoinStore()
    {
        OpenCoinStore();

        // Flurry logging
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Tab", "Coin");
        Flurry.logEvent("Switch Store Tab", flurryParams);

        // Log GA event
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("Store")
                .SetEventAction("Switch Store Tab - Coin"));
        }
    }

    /// <summary>
    /// Switches to the coin tab the same way, but hides the candy header and refreshes the coin
    /// balance.
    /// </summary>
    void OpenCoinStore()
    {
        HideBannerAd();

        m_currentStoreSection = StoreSection.CoinStore;
        // hide other containers
        foreach (GameObject coinCont in CoinStoreContentList)
        {
            coinCont.transform.localScale = Vector3.one;
        }
        StopCoroutine("AnimatePackContainers");
        m_CandyStoreArea.SetActive(false);
        m_BoosterStoreArea.SetActive(false);
        m_CoinStoreArea.SetActive(true);
        m_CommonCandyHeaderArea.SetActive(false);
        ShowHideCommonBuyArea(true);
        m_coinStoreSectionTextGO.GetComponent<TextMesh>().color = sectionPressedColor;
        m_candyStoreSectionTextGO.GetComponent<TextMesh>().color = sectionDefaultColor;
        m_boosterStoreSectionTextGO.GetComponent<TextMesh>().color = sectionDefaultColor;
        m_CoinSectionButton.GetComponent<New_ButtonLogic>().EnableSectionButton();

        UpdateCoinStoreUI();
        // animate whole container in
        StartCoroutine(AnimatePackContainers(CoinStoreContentList));
    }

    private void SwitchToBoostStore()
    {
        OpenBoostStore();

        // Flurry logging
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Tab", "Boost");
        Flurry.logEvent("Switch Store Tab", flurryParams);

        // Log GA event
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("Store")
                .SetEventAction("Switch Store Tab - Boost"));
        }
    }

    /// <summary>
    /// Switches to the booster tab. The buy bar is hidden, the candy header is shown, and the
    /// multiplier counts and candy balance are refreshed.
    /// </summary>
    void OpenBoostStore()
    {
        HideBannerAd();

        m_currentStoreSection = StoreSection.BoosterStore;
        // Clears any pending booster, so the confirmation callbacks cannot act on a selection from
        // before the tab opened.
        m_boosterPackToPurchase = null;
        // hide other containers
        foreach (GameObject boosterCont in BoosterStoreContentList)
        {
            boosterCont.transform.localScale = Vector3.one;
        }
        StopCoroutine("AnimatePackContainers");
        m_CandyStoreArea.SetActive(false);
        m_CoinStoreArea.SetActive(false);
        m_BoosterStoreArea.SetActive(true);
        ShowHideCommonBuyArea(false);
        m_CommonCandyHeaderArea.SetActive(true);
        m_coinStoreSectionTextGO.GetComponent<TextMesh>().color = sectionDefaultColor;
        m_candyStoreSectionTextGO.GetComponent<TextMesh>().color = sectionDefaultColor;
        m_boosterStoreSectionTextGO.GetComponent<TextMesh>().color = sectionPressedColor;
        m_BoosterSectionButton.GetComponent<New_ButtonLogic>().EnableSectionButton();
        UpdateMultiplierBoosterCountUI();

        StartCoroutine(AnimatePackContainers(BoosterStoreContentList));
    }

    /// <summary>
    /// Shrinks every item to zero first, then grows the items one at a time. Each frame the current
    /// item moves a deltaTime × 35 fraction toward full size, about 0.58 at 60 frames per second.
    /// Once within 0.1 of Vector3.one it snaps to full size and the next item starts. An empty list
    /// ends at once.
    /// </summary>
    IEnumerator AnimatePackContainers(List<GameObject> list)
    {
        int index = 0;
        foreach (GameObject item in list)
        {
            item.transform.localScale = Vector3.zero;
        }

        while (index < list.Count)
        {
            if (Vector3.Distance(Vector3.one, list[index].transform.localScale) >= 0.1f)
            {
                list[index].transform.localScale = Vector3.Lerp(list[index].transform.localScale, Vector3.one, Time.deltaTime * 35.0f);
            }
            else
            {
                list[index].transform.localScale = Vector3.one;
                if (index < list.Count)
                    index++;
            }
            yield return null;
        }
    }

    /// <summary>
    /// 0 is the sentinel for reading the saved total, so an actual zero argument also shows the
    /// saved coin balance. Any other value is shown as given.
    /// </summary>
    public void UpdateCoinStoreUI(long coins = 0)
    {
        if (0 == coins)
        {
            m_CoinCountCoinStoreTextUI.text = D88Utils.GetFormattedCurrency(GameSaveManager.Instance.TotalCoins);
        }
        else
        {
            m_CoinCountCoinStoreTextUI.text = D88Utils.GetFormattedCurrency(coins);
        }
    }

    /// <summary>
    /// Same sentinel rule for candy: 0 shows the saved candy total, and any other value is shown as
    /// given.
    /// </summary>
    public void UpdateCandyStoreUI(long candy = 0)
    {
        if (0 == candy)
        {
            m_CandyCountCandyStoreTextUI.text = D88Utils.GetFormattedCurrency(GameSaveManager.Instance.TotalCandy);
        }
        else
        {
            m_CandyCountCandyStoreTextUI.text = D88Utils.GetFormattedCurrency(candy);
        }
    }

    /// <summary>
    /// Locks the store while a purchase or popup is pending and records the lock in
    /// m_IsButtonEnabled. Both this method and EnableStoreButtons touch only objects that are
    /// active when they are called.
    /// </summary>
    void DisableStoreButtons()
    {
        // Disable all buttons in store
        var store = m_storeGO.transform;
        var buttons0 = store.GetComponentsInChildren<New_ButtonLogic>(false);
        var buttons = store.GetComponentsInChildren<Button>(false);
        var scrollViews = store.GetComponentsInChildren<ScrollRect>(false);

        foreach (New_ButtonLogic b in buttons0)
        {
            b.DisableButton();
        }

        foreach (Button b in buttons)
        {
            // Button components are toggled by message, so whichever component on the button
            // object defines DisableButton(bool) receives true here and false in
            // EnableStoreButtons.
            b.SendMessage("DisableButton", true);
        }


        
        foreach (ScrollRect skv in scrollViews)
        {
            skv.enabled = false;
        }

        m_IsButtonEnabled = false;
    }

    void EnableStoreButtons()
    {
        m_IsButtonEnabled = true;

        var store = m_storeGO.transform;
        // Enable all buttons in store
        var buttons0 = store.GetComponentsInChildren<New_ButtonLogic>();
        var buttons = store.GetComponentsInChildren<Button>();
        var scrollViews = store.GetComponentsInChildren<ScrollRect>();

        foreach (New_ButtonLogic b in buttons0)
        {
            b.EnableButton();
        }

        foreach (Button b in buttons)
        {
            b.SendMessage("DisableButton", false);
        }

        foreach (ScrollRect skv in scrollViews)
        {
            skv.enabled = true;
        }
    }

    /// <summary>
    /// Builds the display name as the pack name from Multiplier.getMultiplierPackName followed by
    /// "Multiplier".
    /// </summary>
    private string getMultiplierPackName(MultiplierType type)
    {
        return string.Format("{0} Multiplier", Multiplier.getMultiplierPackName(type));
    }

    /// <summary>
    /// Logs the attempt, then asks for confirmation when the saved candy covers the price, or
    /// offers the candy store when it does not. Either way the outcome comes back through the popup
    /// callbacks, and the returned success stays false.
    /// </summary>
    public bool BuyBooster(BoosterPackContainer boosterPack)
    {
        bool success = false;
        string boosterName = boosterPack.GetBoosterName();

        // Flurry logging
        string BuyBooster = "Buy Booster";
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("BoosterName", boosterName);
        flurryParams.Add("BoosterNameQuantity", boosterName + "-" + boosterPack.quantity);
        Flurry.logEvent(BuyBooster, flurryParams);

        // Log GA event
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("BoosterStore")
                .SetEventAction("Buy Booster - " + boosterName));
        }

        // Equality is enough: a balance exactly equal to priceInCandy can buy the pack.
        if (GameSaveManager.Instance.TotalCandy >= boosterPack.priceInCandy)
        {
            m_boosterPackToPurchase = boosterPack; /* save the selected booster to be purchased for callback function*/

            string message = String.Format("Do you want to buy {0} \n'{1}' for {2} Candy?",
                boosterPack.quantity, getMultiplierPackName(boosterPack.multiplierType), boosterPack.priceInCandy);

            m_popupOverlay.SetActive(true);
            DisableStoreButtons();
            // The popup receives this object and the names of the callbacks on it, so renaming
            // OnBuyBoosterNo or OnBuyBoosterYes, or OnOutOfCandyClose or OnOutOfCandyBuy below,
            // breaks the buttons.
            m_genericPopup.ShowPopupWithtwoBtns(gameObject,
                "BUY POWER-UP", message, "Cancel", "Buy", "OnBuyBoosterNo", "OnBuyBoosterYes", GenericPopup.Theme.Theme3);
            m_genericPopup.SetPopupLayer("AlertTopmost");
        }
        else    // not enough candy amount to buy the powerups - send user to buy candy store
        {
            ObsatixLogger.Log("StoreManger::BuyBooster() Out of candy , candy balance=" + GameSaveManager.Instance.TotalCandy);

            m_popupOverlay.SetActive(true);
            DisableStoreButtons();
            string msg = "You're Low on Candy!\nBuy more to continue...";
            m_genericPopup.ShowPopupWithtwoBtns(gameObject,
                "GET MORE CANDY!", msg, "Later", "Buy Now", "OnOutOfCandyClose", "OnOutOfCandyBuy", GenericPopup.Theme.Theme3);
            m_genericPopup.SetPopupLayer("AlertTopmost");

            // Flurry logging
            string OutOfCandyPopup = "Out of Candy Popup";
            Dictionary<string, string> flurryParams2 = new Dictionary<string, string>();
            flurryParams2.Add("Placement", "BoosterStore");
            Flurry.logEvent(OutOfCandyPopup, flurryParams2);

            // Log GA event
            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                    .SetEventCategory("BoosterStore")
                    .SetEventAction("Out of Candy Popup - BoosterStore"));
            }
        }
        return success;
    }

    /// <summary>
    /// Confirm callback. It unlocks the store, closes the popup, deducts priceInCandy, has the slot
    /// game animate a negative candy delta, records the spend, adds the multipliers and flies a
    /// copy of the pack image to its balance slot. It relies on BuyBooster having stored
    /// m_boosterPackToPurchase after checking the balance.
    /// </summary>
    public void OnBuyBoosterYes()
    {
        EnableStoreButtons();
        m_genericPopup.ClosePopup();
        m_popupOverlay.SetActive(false);

        // Subtract candies from inventory
        GameSaveManager.Instance.TotalCandy -= m_boosterPackToPurchase.priceInCandy;

        // FV update
        if (null != m_slotGameGO)
        {
            m_slotGameGO.SendMessage("UpdateTotalCandyTextWithAnimation", -m_boosterPackToPurchase.priceInCandy);
        }

        // Google play services
        if (null != GPServicesManager.Instance)
        {
            // The candy price is cast to uint for the Google Play events counter.
            GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.CandySpent, (uint)m_boosterPackToPurchase.priceInCandy);
        }

        // Game action
        if (BoosterType.Multiplier == m_boosterPackToPurchase.boosterType)
        {
            BoosterManager.Instance.AddMultiplier(m_boosterPackToPurchase.multiplierType, m_boosterPackToPurchase.quantity);

            // Log SessionM action
            if (null != SessionMManager.Instance)
            {
                SessionMManager.Instance.LogAction("multiplier");
            }
        }
        else
        {
            ObsatixLogger.Log("BoosterPackContainer::Buy - UNSUPPORTED BOOSTER TYPE");
        }

        // The clone is created at the pack's BoosterImg child and must carry a SpriteRenderer. Its
        // target is the balance slot position at this moment.
        if (m_boosterPackToPurchase.gameObject != null)
        {
            StopCoroutine("BoosterToBalanceAnimation");
            GameObject boosterObj = Instantiate(m_boosterPackToPurchase.gameObject.transform.FindChild("BoosterImg").gameObject,
                                m_boosterPackToPurchase.gameObject.transform.FindChild("BoosterImg").transform.position,
                                Quaternion.identity) as GameObject;
            // Gives the flying clone a higher sorting order than the store sprites that use lower
            // values, so it draws above them.
            boosterObj.GetComponent<SpriteRenderer>().sortingOrder = 17;
            StartCoroutine(BoosterToBalanceAnimation(boosterObj, GetCurrentBoosterGO().transform.position));
            AudioManager.Instance.PlaySfx(AudioManager.SfxFile.CandyAdding);
        }

        // Flurry logging
        string BuyBoosterSuccess = "Buy Booster Success";
        string boosterName = m_boosterPackToPurchase.GetBoosterName();
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("BoosterName", boosterName);
        flurryParams.Add("BoosterNameQuantity", boosterName + "-" + m_boosterPackToPurchase.quantity);
        Flurry.logEvent(BuyBoosterSuccess, flurryParams);

        // Log GA event
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("BoosterStore")
                .SetEventAction("Buy Booster Success - " + boosterName));
        }
    }

    /// <summary>
    /// At 60 frames per second each step covers about a sixth of the remaining distance. Within 0.1
    /// of the target, the clone is destroyed, the counts are refreshed and the slot's child
    /// animation plays.
    /// </summary>
    IEnumerator BoosterToBalanceAnimation(GameObject ObjToMove, Vector3 dest)
    {
        while (Vector3.Distance(ObjToMove.transform.position, dest) > 0.1f)
        {
            ObjToMove.transform.position = Vector3.Lerp(ObjToMove.transform.position, dest, Time.deltaTime * 10.0f);
            yield return null;
        }
        Destroy(ObjToMove);
        UpdateMultiplierBoosterCountUI();
        // GetCurrentBoosterGO is read again here, so the pulse plays on the slot for whichever
        // pack is pending when the flight ends.
        GetCurrentBoosterGO().transform.GetChild(0).GetChild(0).GetComponent<Animation>().Play();
    }
    /// <summary>
    /// Returns the balance slot for the pending pack's multiplier type. It returns null when no
    /// pack is pending or the type is not 2x, 3x, 5x or 10x. The unbraced else-if chain sits under
    /// the null check.
    /// </summary>
    GameObject GetCurrentBoosterGO()
    {
        GameObject boosterGOnSlot = null;
        if (m_boosterPackToPurchase != null)
            if (m_boosterPackToPurchase.GetComponent<BoosterPackContainer>().multiplierType == MultiplierType.M_2x)
            {
                boosterGOnSlot = m_boosterBalance2XGO;
            }
            else if (m_boosterPackToPurchase.GetComponent<BoosterPackContainer>().multiplierType == MultiplierType.M_3x)
            {
                boosterGOnSlot = m_boosterBalance3XGO;
            }
            else if (m_boosterPackToPurchase.GetComponent<BoosterPackContainer>().multiplierType == MultiplierType.M_5x)
            {
                boosterGOnSlot = m_boosterBalance5XGO;
            }
            else if (m_boosterPackToPurchase.GetComponent<BoosterPackContainer>().multiplierType == MultiplierType.M_10x)
            {
                boosterGOnSlot = m_boosterBalance10XGO;
            }
        return boosterGOnSlot;
    }

    /// <summary>
    /// Cancel callback: drops the pending pack before closing the popup and unlocking the store.
    /// </summary>
    private void OnBuyBoosterNo() // callback when booster purchase is cancelled
    {
        m_boosterPackToPurchase = null;
        m_genericPopup.ClosePopup();
        EnableStoreButtons();
        m_popupOverlay.SetActive(false);
    }

    /// <summary>
    /// "Later" callback of the out-of-candy popup: it only closes the popup and unlocks the store.
    /// </summary>
    private void OnOutOfCandyClose()
    {
        m_popupOverlay.SetActive(false);
        EnableStoreButtons();
        m_genericPopup.ClosePopup();
    }

    /// <summary>
    /// Opens the candy tab through OpenStore, which also reapplies sale styling and restarts the
    /// combo rotation, then logs where the request came from.
    /// </summary>
    private void OnOutOfCandyBuy()
    {
        m_popupOverlay.SetActive(false);
        m_genericPopup.ClosePopup();
        EnableStoreButtons();
        OpenStore(StoreSection.CandyStore);

        // Flurry logging
        string AddCandyButtonPressed = "Add Candy Btn Pressed";
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Placement", "Out of Candy - BoosterStore");
        Flurry.logEvent(AddCandyButtonPressed, flurryParams);

        // Log GA event
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("BoosterStore")
                .SetEventAction("Out of Candy - Add Candy Btn Pressed"));
        }
    }

    /// <summary>
    /// Buy button for coin and candy packs. The container's StoreContainerLogic is kept so that its
    /// SaleMx applies when the purchase is credited.
    /// </summary>
    public void OnBuyBtnClick(GameObject iapItemSelected)
    {
        //reset storeitem selected
        m_currentIAPStorePack = iapItemSelected.GetComponent<StoreContainerLogic>();
        // m_IAPPackId is converted to IAPItems by name, so its text must match an enum member or
        // Enum.Parse throws.
        IAPItems itemSelected = (IAPItems)System.Enum.Parse(typeof(IAPItems), m_currentIAPStorePack.m_IAPPackId.ToString());

        Purchase((IAPItems)itemSelected);
    }

    public void OnEarnCandyBtnClick()
    {
        // Delegates to the SlotGame component on m_slotGameGO to show the earn-candy popup.
        m_slotGameGO.GetComponent<SlotGame>().ShowEarnCandyPopup(string.Empty);
    }
}
