// The store of the "SlotGame" scene, described for the engine stand-in: the HUD buttons that open
// the coin and candy stores, and StoreManager with its Android billing listener and its store
// screen (section tabs, the coin and candy packs as StoreContainerLogic, the booster packs as
// BoosterPackContainer, the store combos). StoreManager's inspector reference to the game
// are objects of this scene, so it lives here; its Awake keeps it across scenes. Pack amounts and
// prices are the ones the code credits and charges (GameConstants, StoreManager's price table).
using UnityEngine;

public static partial class Scenes
{
	static readonly IAPItems[] StoreCoinPacks = { IAPItems.CoinPack1, IAPItems.CoinPack2, IAPItems.CoinPack3, IAPItems.CoinPack4, IAPItems.CoinPack5, IAPItems.CoinPack6 };
	static readonly IAPItems[] StoreCandyPacks = { IAPItems.CandyPack1, IAPItems.CandyPack2, IAPItems.CandyPack3, IAPItems.CandyPack4, IAPItems.CandyPack5, IAPItems.CandyPack6 };
	static readonly float[] StoreCoinPrices = { 1, 2, 5, 10, 20, 30 };
	static readonly float[] StoreCandyPrices = { 1, 2, 5, 10, 20, 50 };
	// Booster packs bought with candy: type, pack size, candy price
	static readonly MultiplierType[] StoreBoosterTypes = { MultiplierType.M_2x, MultiplierType.M_3x, MultiplierType.M_5x, MultiplierType.M_10x };
	static readonly int[] StoreBoosterQuantities = { 5, 5, 3, 1 };
	static readonly int[] StoreBoosterPrices = { 10, 20, 25, 20 };

	static partial void DescribeStore(SlotGame slot)
	{
		GameObject hud = slot.transform.Find("HUD").gameObject;
		slot.m_btnAddCoinsGO = SlotBtn("m_btnAddCoinsGO", hud, "+ COINS").gameObject;
		slot.m_CandyStoreBtnGO = SlotBtn("m_CandyStoreBtnGO", hud, "+ CANDY").gameObject;
		// The booster button shows the multiplier that is on (icon by MultiplierType) and its count
		slot.m_MultiplierIconSprites = new Sprite[StoreBoosterTypes.Length];
		for (int i = 0; i < StoreBoosterTypes.Length; i++)
			slot.m_MultiplierIconSprites[i] = SlotSprite("icon_" + StoreBoosterTypes[i]);
		slot.m_BoosterMenuBtn_Overlay_Sprite = SlotGo("m_BoosterMenuBtn_Overlay_Sprite", slot.m_BoosterMenuBtn);
		slot.m_BoosterMenuBtn_Overlay_Sprite.AddComponent<SpriteRenderer>();
		slot.m_BoosterMenuBtn_overlay_countText = SlotText("m_BoosterMenuBtn_overlay_countText", slot.m_BoosterMenuBtn, "", false);

		GameObject root = new GameObject("StoreManager");
		root.AddComponent<GoogleIABEventListener>();
		StoreManager store = root.AddComponent<StoreManager>();
		store.m_slotGameGO = slot.gameObject;
		// The store's own popup (its Start hides it), kept with it across loads
		store.m_genericPopupGO = SlotGenericPopup(root);
		store.m_popupOverlay = SlotGo("m_popupOverlay", root, false);
		store.m_LoadingRotator = SlotGo("m_LoadingRotator", root, false);
		GameObject st = SlotGo("m_storeGO", root, false);
		store.m_storeGO = st;
		st.AddComponent<Animation>().AddClip(new AnimationClip { name = "StoreOpen", length = 0.3f }, "StoreOpen");
		// SlotGame's own close button: a SlotGame object, since a reloaded scene's StoreManager leaves
		slot.m_closeAddCoinsPopupBtn = SlotBtn("m_closeAddCoinsPopupBtn", slot.gameObject, "X").gameObject;
		store.m_CoinCountCoinStoreTextUI = SlotText("m_CoinCountCoinStoreTextUI", st);
		store.m_CommonCandyHeaderArea = SlotGo("m_CommonCandyHeaderArea", st);
		store.m_CandyCountCandyStoreTextUI = SlotText("m_CandyCountCandyStoreTextUI", store.m_CommonCandyHeaderArea);

		// Section tabs
		store.m_CoinSectionButton = StoreSection("m_CoinSectionButton", st, "COINS", store, "SwitchToCoinStore");
		store.m_CandySectionButton = StoreSection("m_CandySectionButton", st, "CANDY", store, "SwitchToCandyStore");
		store.m_BoosterSectionButton = StoreSection("m_BoosterSectionButton", st, "BOOSTERS", store, "SwitchToBoostStore");
		store.m_coinStoreSectionTextGO = store.m_CoinSectionButton.transform.Find("Label").gameObject;
		store.m_candyStoreSectionTextGO = store.m_CandySectionButton.transform.Find("Label").gameObject;
		store.m_boosterStoreSectionTextGO = store.m_BoosterSectionButton.transform.Find("Label").gameObject;
		var tabs = new System.Collections.Generic.List<GameObject> { store.m_CoinSectionButton, store.m_CandySectionButton, store.m_BoosterSectionButton };
		foreach (GameObject tab in tabs)
			tab.GetComponent<New_ButtonLogic>().SectionsButtonList = tabs;

		// Coin and candy packs: tap one (e.g. "CoinPack1") to buy it
		store.m_CoinStoreArea = SlotGo("m_CoinStoreArea", st, false);
		store.m_CoinButtonsCointainers = SlotGo("m_CoinButtonsCointainers", store.m_CoinStoreArea);
		for (int i = 0; i < StoreCoinPacks.Length; i++)
			StorePack(store, store.m_CoinButtonsCointainers, StoreCoinPacks[i], StoreContainerLogic.ContainerType.Coins,
				GameConstants.COINPACKS_QUANTITY[(int)StoreCoinPacks[i] - 2], StoreCoinPrices[i], i);
		store.m_CandyStoreArea = SlotGo("m_CandyStoreArea", st, false);
		store.m_CandyButtonsCointainers = SlotGo("m_CandyButtonsCointainers", store.m_CandyStoreArea);
		for (int i = 0; i < StoreCandyPacks.Length; i++)
			StorePack(store, store.m_CandyButtonsCointainers, StoreCandyPacks[i], StoreContainerLogic.ContainerType.Candy,
				GameConstants.CANDYPACKS_QUANTITY[(int)StoreCandyPacks[i] - 9], StoreCandyPrices[i], i);

		// The combo shown under the coin and candy packs
		store.m_CommonBuyArea = SlotGo("m_CommonBuyArea", st, false);
		store.m_buyAreaStoreCombo1 = SlotGo("m_buyAreaStoreCombo1", store.m_CommonBuyArea);
		GameObject buy = SlotBtn("BuyButton", store.m_buyAreaStoreCombo1, "", root, "OnComboPackClick", IAPItems.StoreCombo.ToString()).gameObject;
		SlotGo("SaleArea", buy, false);
		SlotText("PriceText", buy);
		store.m_VIPcomboStoreGO = StoreCombo(store, ValueComboType.VIPCombo, IAPItems.VIPCombo, true);
		store.m_normalComboStoreGO = StoreCombo(store, ValueComboType.NormalCombo, IAPItems.StoreCombo, false);
		store.m_superComboStoreGO = StoreCombo(store, ValueComboType.SuperCombo, IAPItems.SuperCombo, false);
		store.m_megaComboStoreGO = StoreCombo(store, ValueComboType.MegaCombo, IAPItems.MegaCombo, false);
		store.m_comboLeftArrowGO = SlotBtn("m_comboLeftArrowGO", store.m_CommonBuyArea, "<", root, "ShowPreviousCombo").gameObject;
		store.m_comboLeftArrowGO.SetActive(false);
		store.m_comboRightArrowGO = SlotBtn("m_comboRightArrowGO", store.m_CommonBuyArea, ">", root, "ShowNextCombo").gameObject;

		// Booster packs bought with candy (tap e.g. "BoosterPack_M_2x", then the popup's "Buy"),
		// and the balance of each multiplier
		store.m_BoosterStoreArea = SlotGo("m_BoosterStoreArea", st, false);
		store.BoosterStoreContentHolderObj = SlotGo("BoosterStoreContentHolderObj", store.m_BoosterStoreArea);
		store.m_BoosterButtonAreaTextMultiplers = new TextMesh[StoreBoosterTypes.Length];
		GameObject[] balances = new GameObject[StoreBoosterTypes.Length];
		for (int i = 0; i < StoreBoosterTypes.Length; i++)
		{
			GameObject pack = SlotBtn("BoosterPack_" + StoreBoosterTypes[i], store.BoosterStoreContentHolderObj).gameObject;
			Button packBtn = pack.GetComponent<Button>();
			packBtn.m_onClickGO = pack;
			packBtn.m_onClickFun = "Buy";
			BoosterPackContainer container = pack.AddComponent<BoosterPackContainer>();
			container.boosterType = BoosterType.Multiplier;
			container.multiplierType = StoreBoosterTypes[i];
			container.quantity = StoreBoosterQuantities[i];
			container.priceInCandy = StoreBoosterPrices[i];
			SlotText("Price", SlotGo("PriceArea", pack));
			SlotText("PackInfo", pack);
			SlotText("Name", pack, Multiplier.getMultiplierPackName(StoreBoosterTypes[i]));
			SlotGo("BoosterImg", pack).AddComponent<SpriteRenderer>();

			balances[i] = SlotGo("m_boosterBalance" + StoreBoosterTypes[i], store.m_BoosterStoreArea);
			SlotGo("Glow", SlotGo("Icon", balances[i])).AddComponent<Animation>();
			store.m_BoosterButtonAreaTextMultiplers[i] = SlotText("Count", balances[i]);
			store.m_BoosterButtonAreaTextMultiplers[i].gameObject.AddComponent<MeshRenderer>();
		}
		store.m_boosterBalance2XGO = balances[0];
		store.m_boosterBalance3XGO = balances[1];
		store.m_boosterBalance5XGO = balances[2];
		store.m_boosterBalance10XGO = balances[3];
	}

	// A store tab: New_ButtonLogic of the section kind, calling the StoreManager method on tap
	static GameObject StoreSection(string name, GameObject parent, string label, StoreManager store, string method)
	{
		GameObject go = SlotGo(name, parent);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>();
		SlotText("Label", go, label);
		New_ButtonLogic tab = go.AddComponent<New_ButtonLogic>();
		tab.CurrentType = New_ButtonLogic.TypeOfButton.SectionType;
		tab.SwitchSpritesUp = SlotGo("Up", go);
		tab.SwitchSpritesDown = SlotGo("Down", go, false);
		tab.onClick.Add(new EventDelegate(store, method));
		return go;
	}

	// A coin or candy pack: its amount and price (MainArea), the two sale layouts, and the button
	// that hands the pack to StoreManager.OnBuyBtnClick
	static void StorePack(StoreManager store, GameObject parent, IAPItems item, StoreContainerLogic.ContainerType type, int amount, float price, int index)
	{
		GameObject go = SlotGo(item.ToString(), parent);
		StoreContainerLogic pack = go.AddComponent<StoreContainerLogic>();
		pack.m_currentType = type;
		pack.m_originalAmount = amount;
		pack.m_finalAmount = amount;
		pack.m_price = price;
		pack.m_IAPPackId = item;
		pack.m_storeSaleIndex = index;
		GameObject main = SlotGo("MainArea", go);
		SlotGo("FinalAmount", main).AddComponent<UnityEngine.UI.Text>();
		SlotGo("FinalPrice", main).AddComponent<UnityEngine.UI.Text>();
		GameObject extra = SlotGo("ExtraSaleArea", go, false);
		foreach (string t in new[] { "FinalAmount1", "FinalAmount2", "FinalPrice" })
			SlotGo(t, extra).AddComponent<UnityEngine.UI.Text>();
		SlotGo("Text", SlotGo("SaleBadge", extra)).AddComponent<UnityEngine.UI.Text>();
		GameObject disc = SlotGo("DiscSaleArea", go, false);
		foreach (string t in new[] { "OriginalPrice", "FinalPrice", "FinalAmount" })
			SlotGo(t, disc).AddComponent<UnityEngine.UI.Text>();
		SlotGo("Text", SlotGo("OffBadge", disc)).AddComponent<UnityEngine.UI.Text>();
		go.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => store.OnBuyBtnClick(go));
	}

	// A store combo page, named after its ValueComboType (ShowCombo parses the name); a tap buys it
	static GameObject StoreCombo(StoreManager store, ValueComboType type, IAPItems item, bool active)
	{
		GameObject go = SlotBtn(type.ToString(), store.m_CommonBuyArea, "", store.gameObject, "OnComboPackClick", item.ToString()).gameObject;
		go.SetActive(active);
		SlotGo("SaleBadge", go, false);
		SlotGo("Price", SlotGo("PriceOriginal", go, false)).AddComponent<UnityEngine.UI.Text>();
		GameObject final = SlotGo("Price", SlotGo("PriceFinal", go));
		final.AddComponent<UnityEngine.UI.Text>();
		final.AddComponent<Animation>();
		GameObject info = SlotGo("Info", go);
		foreach (string t in new[] { "Info3", "CoinAmount", "CandyAmount" })
			SlotGo(t, info).AddComponent<UnityEngine.UI.Text>();
		store.m_storeComboGOlist.Add(go);
		GameObject page = SlotGo("Page" + type, store.m_CommonBuyArea);
		page.AddComponent<SpriteRenderer>();
		store.m_storeComboPageViewerGOlist.Add(page);
		return go;
	}

	static partial void RegisterStorePrefabs()
	{
		// The toast StoreManager shows once Remove Ads is bought
		StandIn.RegisterPrefab("PopupPrefabs/NoAdsCongoPopup", () =>
		{
			GameObject root = new GameObject("NoAdsCongoPopup");
			SlotText("Text", root, "CONGRATULATIONS! NO MORE ADS");
			return root;
		});
	}
}
