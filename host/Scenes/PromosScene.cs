// Promotions of the "SlotGame" scene, described for the engine stand-in: PromoManager's plane banner
// (the promo banners it carries), the earn-candy badge, the store's sale tag and the feature
// counters of the launch sale and VIP promo; SlotGame's new-user combo badge and offer popup; and the
// sale banner prefabs that PromoManager loads from "SalePrefabs/": each a "MainCanvas" with its
// texts, a CloseButton (Button) and a BuyBtn (New_ButtonLogic calling OnSaleBannerAction on the
// target PromoManager sets). Tap "BuyBtn" or "CloseButton" while a banner is up.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void DescribePromos(SlotGame slot)
	{
		PromoManager promo = Object.FindObjectOfType<PromoManager>();
		GameObject pm = promo.gameObject;
		promo.m_launchSaleBannerUtils = pm.AddComponent<ShowFeatureUtils>();
		promo.m_VIPPromoBannerUtils = pm.AddComponent<ShowFeatureUtils>();
		promo.m_storeSaleTagGO = SlotText("m_storeSaleTagGO", slot.m_btnAddCoinsGO, "SALE!", false).gameObject;

		// The plane flies in from the left edge with one promo banner, hovers, and leaves right
		promo.m_screenLeftEdgePos = -10f;
		promo.m_planeStoppingPos = 0f;
		promo.m_screenRightEdgePos = 10f;
		promo.m_planeBannerGO = SlotGo("m_planeBannerGO", pm);
		promo.m_planeBannerGO.transform.position = new Vector3(-10f, 4f, 0f);
		promo.m_planeBannerGO.AddComponent<Animator>();
		SlotGo("Blocker", promo.m_planeBannerGO).AddComponent<BoxCollider2D>();
		GameObject banners = SlotGo("Banners", promo.m_planeBannerGO);
		promo.m_watchVideoBannerGO = PromoPlaneBanner("m_watchVideoBannerGO", banners, pm, "OnWatchEarnCandyBtnClick");
		promo.m_facebookLikeBannerGO = PromoPlaneBanner("m_facebookLikeBannerGO", banners, pm, "OpenFBLink");
		promo.m_twitterFollowBannerGO = PromoPlaneBanner("m_twitterFollowBannerGO", banners, pm, "OpenTwitterLink");
		promo.m_earnCoinsBannerGO = PromoPlaneBanner("m_earnCoinsBannerGO", banners, pm, "OnEarnCandyBtnClick");
		promo.m_buyBoosterBannerGO = PromoPlaneBanner("m_buyBoosterBannerGO", banners, null, null);
		SlotBtn("TapBtn", promo.m_buyBoosterBannerGO, "", pm, "OnBuyBoosterClick");
		promo.m_rateUsBannerGO = PromoPlaneBanner("m_rateUsBannerGO", banners, pm, "OnRateUsClicked");
		promo.m_removeAdsBannerGO = PromoPlaneBanner("m_removeAdsBannerGO", banners, pm, "OnRemoveAdsClick");
		promo.m_unlockVIPBannerGO = PromoPlaneBanner("m_unlockVIPBannerGO", banners, pm, "OnVIPTierPackClick");
		SlotGo("SaleBadge", promo.m_unlockVIPBannerGO, false);
		promo.m_machineUnlockAskBannersGOList = new System.Collections.Generic.List<GameObject>();
		for (int i = 0; i < 3; i++)
			promo.m_machineUnlockAskBannersGOList.Add(PromoPlaneBanner("MachineUnlockAsk" + i, banners, pm, "ShowLobby", "MachineInfoUnlockAsk"));
		promo.m_machineUnlockRemindBannersGOList = new System.Collections.Generic.List<GameObject>();
		for (int i = 0; i < 2; i++)
			promo.m_machineUnlockRemindBannersGOList.Add(PromoPlaneBanner("MachineUnlockRemind" + i, banners, pm, "ShowLobby", "MachineInfoUnlockRemind"));

		// Earn-candy badge (slides in from the left; tap it, or its "CloseBtn")
		promo.m_bee7OwnPromoGO = SlotBtn("m_bee7OwnPromoGO", pm, "EARN FREE CANDY", slot.gameObject, "OnEarnCandyPromoClick", "invite-girlpromo").gameObject;
		SlotBtn("CloseBtn", promo.m_bee7OwnPromoGO, "X", slot.gameObject, "OnEarnCandyPromoCloseBtnClicked");
		promo.m_bee7OwnPromoGO.SetActive(false);

		// New-user combo: the badge (tap "NewUserOfferBadge") and the offer popup (tap "BuyComboBtn")
		slot.m_newUserComboBadgeGO = SlotGo("m_newUserComboBadgeGO", slot.gameObject, false);
		SlotBtn("NewUserOfferBadge", slot.m_newUserComboBadgeGO, "SPECIAL OFFER", slot.gameObject, "OnNewUserCombo1BadgeClicked");
		SlotBtn("CloseBadgeBtn", slot.m_newUserComboBadgeGO, "X", slot.gameObject, "OnNewUserCombo1CloseBtnClicked");
		slot.m_newUserCombo1PopupGO = SlotGo("m_newUserCombo1PopupGO", slot.gameObject, false);
		SlotText("Title", slot.m_newUserCombo1PopupGO, "NEW PLAYER COMBO");
		SlotText("Info", slot.m_newUserCombo1PopupGO, "500,000 COINS + 250 CANDY");
		SlotText("Price", slot.m_newUserCombo1PopupGO, "$1.99");
		SlotBtn("BuyComboBtn", slot.m_newUserCombo1PopupGO, "BUY", slot.gameObject, "OnNewUserCombo1Purchase");
		SlotBtn("CloseComboBtn", slot.m_newUserCombo1PopupGO, "X", slot.gameObject, "OnNewUserCombo1PopupClose");
	}

	// A promo banner carried by the plane, inactive until shown; a tap sends its message
	static GameObject PromoPlaneBanner(string name, GameObject parent, GameObject target, string message, string param = null)
	{
		GameObject go = SlotBtn(name, parent, "", target, message, param).gameObject;
		go.SetActive(false);
		return go;
	}

	static partial void RegisterPromoPrefabs()
	{
		StandIn.RegisterPrefab("SalePrefabs/SaleBannerLimitedTime1", () => PromoSaleBanner("SaleBannerLimitedTime1",
			"InfoArea/FinalValue", "InfoArea/OriginalValue", "InfoArea/Price", "OffBadge/ValueText", "OffBadge/OffText", "TimerArea/Text",
			"-InfoArea/TypeImg/CandyImg", "-InfoArea/TypeImg/CoinImg"));
		StandIn.RegisterPrefab("SalePrefabs/SaleBannerMegaSale2X", () => PromoSaleBanner("SaleBannerMegaSale2X",
			"TopInfoArea/Value", "TopInfoArea/ValueType", "NOTE_text", "-BottomInfoArea/Candy_pack_img", "-BottomInfoArea/Coin_pack_img"));
		StandIn.RegisterPrefab("SalePrefabs/SaleBannerCandy", () => PromoSaleBanner("SaleBannerCandy",
			"InfoArea/FinalValue", "InfoArea/OriginalValue", "InfoArea/Price", "OffBadge/ValueText", "OffBadge/OffText", "TimerArea/Text",
			"-InfoArea/CandyImgPair", "-InfoArea/CoinImgPair"));
		StandIn.RegisterPrefab("SalePrefabs/SaleBannerVIP", () => PromoSaleBanner("SaleBannerVIP",
			"InfoArea/OriginalPrice", "InfoArea/FinalPrice", "InfoArea/OffInfo"));
		StandIn.RegisterPrefab("SalePrefabs/SaleBannerRemote", () => PromoSaleBanner("SaleBannerRemote", "-LoadingScreen", "MainImage"));
		StandIn.RegisterPrefab("SalePrefabs/PromoBannerVIP", () => PromoSaleBanner("PromoBannerVIP", "Title"));
	}

	// A sale banner: MainCanvas with the given Text paths ("-path": an inactive image), a close
	// button and a buy button
	static GameObject PromoSaleBanner(string name, params string[] paths)
	{
		GameObject root = new GameObject(name);
		GameObject canvas = SlotGo("MainCanvas", root);
		foreach (string path in paths)
		{
			bool image = path.StartsWith("-");
			GameObject parent = canvas;
			string[] parts = path.TrimStart('-').Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				Transform t = parent.transform.Find(parts[i]);
				parent = t != null ? t.gameObject : SlotGo(parts[i], parent);
			}
			GameObject go = SlotGo(parts[parts.Length - 1], parent, !image);
			if (image) go.AddComponent<SpriteRenderer>();
			else if (parts[parts.Length - 1] == "MainImage") go.AddComponent<SpriteRenderer>();
			else go.AddComponent<Text>();
		}
		SlotBtn("CloseButton", canvas, "X", null, "OnCloseSaleBannerClick");
		GameObject buy = SlotGo("BuyBtn", canvas);
		buy.AddComponent<SpriteRenderer>();
		buy.AddComponent<BoxCollider2D>();
		SlotText("Label", buy, "BUY NOW");
		buy.AddComponent<New_ButtonLogic>().onClick.Add(new EventDelegate(null, "OnSaleBannerAction"));
		return root;
	}
}
