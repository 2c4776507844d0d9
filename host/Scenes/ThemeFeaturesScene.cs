// Each machine's own features in the "SlotGame" scene, described for the engine stand-in: the
// ThemeSpecificHandler's inspector data (the +coins text, the gamble button, the Christmas HUD lights,
// the egg hunt rewards, the reward prefabs), the New Year jackpot ball with its popups
// (NewYearJackpotLogic), the parts of the machines' reel overlay and background that the handler
// looks up (pot of gold, lanterns, eggs, snowman, Ferris wheel coins), and the prefabs it loads from
// Resources: "ThemeSpecificPrefabs/{pretzel,SpiderSystem,Firecracker,LanternGO}" and
// "PopupPrefabs/PotOGoldPayoutPopup". Art is left out; what a player reads or taps has a text.
using UnityEngine;

public static partial class Scenes
{
	const string ThemeAssetPath = "ThemeFeatureAssets/";
	// The layer of the falling eggs and what they land on (the stand-in's colliders meet only on one layer)
	const int ThemePhysicsLayer = 8;

	static partial void DescribeThemeFeatures(SlotGame slot)
	{
		ThemeSpecificHandler theme = GameObject.Find("ThemeSpecificHandler").GetComponent<ThemeSpecificHandler>();
		GameObject hud = slot.transform.Find("HUD").gameObject;
		if (GameObject.FindGameObjectWithTag("CoinSign") == null)
			SlotGo("CoinSign", hud).tag = "CoinSign";
		if (GameObject.FindGameObjectWithTag("CandySign") == null)
			SlotGo("CandySign", hud).tag = "CandySign";

		theme.m_CoinsAddTextGO = Resources.Load(ThemeAssetPath + "CoinsAddText") as GameObject;
		theme.m_rewardAnimGO = Resources.Load(ThemeAssetPath + "RewardAnim") as GameObject;
		theme.m_rewardTextPrefab = Resources.Load(ThemeAssetPath + "RewardText") as GameObject;
		theme.m_eggGOPrefab = Resources.Load(ThemeAssetPath + "TurkeyEgg") as GameObject;
		theme.m_rewardCandySprite = SlotSprite("candy");
		// The egg hunt's final reward: coins or candy (times the tier multiplier)
		int[,] eggRewards = { { 5000, 0 }, { 10000, 0 }, { 0, 5 } };
		for (int i = 0; i < eggRewards.GetLength(0); i++)
		{
			DailyBonus.Reward r = new DailyBonus.Reward();
			r.Coins = eggRewards[i, 0];
			r.Candy = eggRewards[i, 1];
			theme.m_eggHuntRewardsList.Add(r);
		}

		// The gamble button that takes the bet-max button's place after a big win
		theme.m_gamebleHUDBtn = SlotBtn("m_gamebleHUDBtn", hud, "GAMBLE", theme.gameObject, "OnGambleBtnClick").gameObject;
		SlotGo("GambleText", theme.m_gamebleHUDBtn).AddComponent<Animation>();
		SlotBtn("CloseBtn", theme.m_gamebleHUDBtn, "X", theme.gameObject, "OnGambleCloseBtnClick");
		theme.m_gamebleHUDBtn.SetActive(false);

		// Christmas: the HUD lights that blink between on and off, and Santa
		theme.m_HUDlightMainGO = SlotGo("m_HUDlightMainGO", hud, false);
		theme.m_HUDlightOnGO = SlotText("m_HUDlightOnGO", theme.m_HUDlightMainGO, "* * * HUD lights on * * *").gameObject;
		theme.m_HUDlightOffGO = SlotText("m_HUDlightOffGO", theme.m_HUDlightMainGO, ". . . HUD lights off . . .", false).gameObject;
		theme.m_PromoManagerSantaGO = SlotText("m_PromoManagerSantaGO", hud, "SANTA", false).gameObject;

		ThemeNewYearBall(hud);
	}

	// The New Year jackpot: the HUD ball (tap: the popup), the popup with the unlock for candy, the
	// rules page and the final payout screen; every button sends its message to the logic
	static void ThemeNewYearBall(GameObject hud)
	{
		GameObject go = SlotGo("NewYearJackpot", null);
		NewYearJackpotLogic ny = go.AddComponent<NewYearJackpotLogic>();
		ny.m_ballGO = SlotBtn("m_ballGO", hud, "NEW YEAR BALL", go, "OnHUDBallTap").gameObject;
		ny.m_ballGlowGO = SlotGo("m_ballGlowGO", ny.m_ballGO);
		ny.m_ballGlowGO.AddComponent<Animation>();
		ny.m_ballTwinkeGO = SlotGo("m_ballTwinkeGO", ny.m_ballGO);
		ny.m_ballTwinkeGO.AddComponent<Animation>();
		ny.m_ballLockSignGO = SlotText("m_ballLockSignGO", ny.m_ballGO, "LOCKED").gameObject;
		ny.m_ballTimerTextGO = SlotText("m_ballTimerTextGO", ny.m_ballGO).gameObject;
		ny.m_ballCoinRewardTextGO = SlotGo("Text", SlotGo("RewardText", ny.m_ballGO, false));
		ny.m_ballCoinRewardTextGO.AddComponent<UnityEngine.UI.Text>();
		ny.m_ballCoinRewardCoinPrefab = Resources.Load(ThemeAssetPath + "BallCoin") as GameObject;
		ny.m_rewardCoinGO = Resources.Load(ThemeAssetPath + "RewardAnim") as GameObject;
		ny.m_ballGO.SetActive(false);

		ny.m_popupGO = SlotGo("m_popupGO", go, false);
		GameObject main = ny.m_mainPopupGO = SlotGo("m_mainPopupGO", ny.m_popupGO);
		SlotText("Title", main, "NEW YEAR JACKPOT");
		ny.m_mainPopupCounterTextGO = ThemeUiText("m_mainPopupCounterTextGO", main);
		ny.m_mainPopupTimerTextGO = ThemeUiText("m_mainPopupTimerTextGO", main);
		ny.m_mainPopupVIPLockedGO = SlotBtn("m_mainPopupVIPLockedGO", main, "BECOME VIP", go, "OnBecomeVIPButtonTap").gameObject;
		ny.m_mainPopupVIPLockedRotatorGO = SlotGo("m_mainPopupVIPLockedRotatorGO", ny.m_mainPopupVIPLockedGO, false);
		ny.m_mainPopupVIPUnlockedGO = SlotGo("m_mainPopupVIPUnlockedGO", main, false);
		ThemeUiText("Text", ny.m_mainPopupVIPUnlockedGO);
		ny.m_mainPopupLockGO = SlotGo("m_mainPopupLockGO", main);
		ny.m_mainPopupUnlockBtnGO = SlotBtn("m_mainPopupUnlockBtnGO", ny.m_mainPopupLockGO, "UNLOCK", go, "OnUnlockFeatureBtnTap").gameObject;
		ny.m_mainPopupUnlockConfirmBtnGO = SlotBtn("m_mainPopupUnlockConfirmBtnGO", ny.m_mainPopupLockGO, "UNLOCK FOR 200 CANDY", go, "OnPurchaseFeatureBtnTap").gameObject;
		ny.m_mainPopupLockStoreBtnGO = SlotBtn("m_mainPopupLockStoreBtnGO", ny.m_mainPopupLockGO, "STORE", go, "OnStoreBtnClick").gameObject;
		ny.m_mainPopupParticleGO = SlotGo("m_mainPopupParticleGO", main, false);
		SlotBtn("RulesBtn", main, "RULES", go, "ShowRules");
		SlotBtn("CloseBtn", ny.m_popupGO, "X", go, "OnCloseNewYearJackpotPopupBtn");

		GameObject rules = ny.m_rulesPopupGO = SlotGo("m_rulesPopupGO", ny.m_popupGO, false);
		ny.m_rulesPopupJackpotValueGO = ThemeUiText("m_rulesPopupJackpotValueGO", rules);
		ny.m_rulesPopupMegawinValueGO = ThemeUiText("m_rulesPopupMegawinValueGO", rules);
		ny.m_rulesPopupBigwinValueGO = ThemeUiText("m_rulesPopupBigwinValueGO", rules);
		ny.m_rulesPopupSessionValueGO = ThemeUiText("m_rulesPopupSessionValueGO", rules);
		ny.m_rulesPopupInviteValueGO = ThemeUiText("m_rulesPopupInviteValueGO", rules);
		ny.m_rulesPopupLevelUpValueGO = ThemeUiText("m_rulesPopupLevelUpValueGO", rules);
		ny.m_rulesPopupVIPValueGO = ThemeUiText("m_rulesPopupVIPValueGO", rules);
		SlotBtn("BackBtn", rules, "BACK", go, "OnRulesBackBtnTap");

		GameObject payout = ny.m_finalPayoutScreenGO = SlotGo("m_finalPayoutScreenGO", ny.m_popupGO, false);
		ny.m_finalPayoutScreenWinnningValueGO = ThemeUiText("Value", ThemeAnimated("Winning", payout));
		ny.m_finalPayoutScreenVIPBonusValueGO = ThemeUiText("Value", ThemeAnimated("VIPBonus", payout));
		ny.m_finalPayoutScreenFinalWinningValueGO = ThemeUiText("Value", ThemeAnimated("FinalWinning", payout));
		SlotBtn("CollectBtn", payout, "COLLECT", go, "OnFinalPayoutCollectTap");
		SlotBtn("ShareBtn", payout, "SHARE", go, "OnFinalScreenShareBtnTap");
	}

	static GameObject ThemeUiText(string name, GameObject parent)
	{
		GameObject go = SlotGo(name, parent);
		go.AddComponent<UnityEngine.UI.Text>();
		return go;
	}

	static GameObject ThemeAnimated(string name, GameObject parent)
	{
		GameObject go = SlotGo(name, parent);
		go.AddComponent<Animation>();
		return go;
	}

	static partial void RegisterThemeFeaturePrefabs()
	{
		StandIn.RegisterPrefab("ThemeSpecificPrefabs/pretzel", ThemePretzel);
		StandIn.RegisterPrefab("ThemeSpecificPrefabs/SpiderSystem", ThemeSpiderSystem);
		StandIn.RegisterPrefab("ThemeSpecificPrefabs/Firecracker", ThemeFirecracker);
		StandIn.RegisterPrefab("ThemeSpecificPrefabs/LanternGO", ThemeLantern);
		StandIn.RegisterPrefab("PopupPrefabs/PotOGoldPayoutPopup", ThemePotOGoldPopup);
		// The handler's and the ball's prefab references (the code instantiates them)
		StandIn.RegisterPrefab(ThemeAssetPath + "CoinsAddText", () =>
		{
			TextMesh t = SlotText("CoinsAddText", null);
			t.gameObject.AddComponent<CustomSortingLayer>();
			SlotText("ShadowText", t.gameObject);
			SlotGo("Img", t.gameObject).AddComponent<SpriteRenderer>();
			return t.gameObject;
		});
		StandIn.RegisterPrefab(ThemeAssetPath + "RewardAnim", () =>
		{
			GameObject go = SlotGo("RewardAnim", null);
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<AnimationRewardBehaviour>();
			return go;
		});
		StandIn.RegisterPrefab(ThemeAssetPath + "BallCoin", () =>
		{
			GameObject go = SlotGo("BallCoin", null);
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<BonusCoinsAnim>();
			return go;
		});
		StandIn.RegisterPrefab(ThemeAssetPath + "RewardText", () => SlotText("RewardText", null).gameObject);
		StandIn.RegisterPrefab(ThemeAssetPath + "TurkeyEgg", () =>
		{
			GameObject go = SlotText("TurkeyEgg", null, "TURKEY EGG").gameObject;
			go.layer = ThemePhysicsLayer;
			go.AddComponent<Rigidbody2D>();
			go.AddComponent<CircleCollider2D>();
			go.AddComponent<BoxCollider2D>().enabled = false;
			go.AddComponent<Animator>();
			go.AddComponent<TurkeyRoastEggLogic>();
			return go;
		});
		// Each machine with the parts of its overlay and background that the handler looks up
		foreach (string id in SlotThemeIds)
		{
			string themeId = id;
			StandIn.RegisterPrefab("MachinePrefabs/" + themeId, () => ThemeMachineParts(themeId, BuildSlotMachinePrefab(themeId)));
		}
	}

	// Tapped when grown (the handler enables its collider and routes the tap to OnPretzelTap)
	static GameObject ThemePretzel()
	{
		GameObject go = SlotBtn("pretzel", null).gameObject;
		go.AddComponent<Animator>();
		return go;
	}

	// The spider hangs from its web; a tap on it squishes it (OnSpiderSquished)
	static GameObject ThemeSpiderSystem()
	{
		GameObject root = SlotGo("SpiderSystem", null);
		GameObject spider = SlotBtn("Spider", root, "", null, "OnSpiderSquished").gameObject;
		spider.transform.position = new Vector3(0f, 8f, 0f);
		spider.AddComponent<Rigidbody2D>();
		spider.AddComponent<Animator>();
		SlotText("Alive", spider, "SPIDER");
		SlotText("Dead", spider, "SQUISHED SPIDER", false);
		GameObject web = SlotGo("SpiderWeb", root);
		web.transform.position = new Vector3(0f, 10f, 0f);
		web.AddComponent<LineRenderer>();
		SpringJoint2D thread = web.AddComponent<SpringJoint2D>();
		thread.distance = 2f;
		thread.connectedBody = spider.GetComponent<Rigidbody2D>();
		return root;
	}

	static GameObject ThemeFirecracker()
	{
		GameObject root = SlotText("Firecracker", null, "FIRECRACKER").gameObject;
		root.AddComponent<Rigidbody2D>();
		root.AddComponent<SpringJoint2D>().distance = 0f; // it hangs at its anchor
		FirecrackerBehaviour fire = root.AddComponent<FirecrackerBehaviour>();
		GameObject crackers = SlotGo("Firecrackers", root);
		for (int i = 0; i < 3; i++)
		{
			GameObject c = SlotGo("Cracker" + i, crackers);
			c.AddComponent<SpriteRenderer>();
			c.AddComponent<Animator>();
			fire.m_layerChangeSpriteRendererList.Add(c);
		}
		return root;
	}

	// A lantern of the bonus game: it rises, a tap opens it and shows its reward (coins, candy or spins)
	static GameObject ThemeLantern()
	{
		GameObject root = SlotText("LanternGO", null, "LANTERN").gameObject;
		root.AddComponent<Rigidbody2D>();
		root.AddComponent<BoxCollider2D>();
		root.AddComponent<Animator>();
		LanternBehaviour lantern = root.AddComponent<LanternBehaviour>();
		lantern.m_rewardGO = SlotGo("Reward", root, false);
		lantern.m_rewardAmountGO = SlotText("Amount", lantern.m_rewardGO).gameObject;
		lantern.m_rewardImagesGO = new GameObject[3];
		string[] kinds = { "Coins", "Candy", "FreeSpins" };
		for (int i = 0; i < kinds.Length; i++)
		{
			lantern.m_rewardImagesGO[i] = SlotText(kinds[i], lantern.m_rewardGO, kinds[i], false).gameObject;
			lantern.m_rewardImagesGO[i].AddComponent<SpriteRenderer>();
		}
		return root;
	}

	// The pot's payout popup: the amount and the collect button (its target is set by the handler)
	static GameObject ThemePotOGoldPopup()
	{
		GameObject root = SlotGo("PotOGoldPayoutPopup", null);
		SlotText("Title", root, "POT O' GOLD");
		SlotText("Quantity", SlotGo("Info", root));
		SlotBtn("CollectBtn", root, "COLLECT", null, "OnCollectPotOGoldPayout");
		return root;
	}

	// Adds to a machine prefab the overlay and background parts of its own feature
	static GameObject ThemeMachineParts(string themeId, GameObject machine)
	{
		SlotAssetList assets = machine.GetComponent<SlotAssetList>();
		if (assets.m_slotReelOverlayPrefab == null)
			assets.m_slotReelOverlayPrefab = SlotGo("Overlay", machine, false);
		GameObject overlay = assets.m_slotReelOverlayPrefab;
		if (themeId == "fun_fair" && assets.m_slotBGPrefab != null)
		{
			// The Ferris wheel's coins: one shows every 25th spin, a tap on it pays
			Transform wheelTop = assets.m_slotBGPrefab.transform.Find("Bot/Wheel/wheelTop");
			if (wheelTop != null)
				foreach (Transform coin in wheelTop)
				{
					coin.gameObject.AddComponent<BoxCollider2D>();
					coin.gameObject.AddComponent<TextMesh>().text = "WHEEL COIN";
				}
		}
		else if (themeId == "st_patricks")
		{
			GameObject reward = SlotBtn("RewardGO", overlay, "", null, "OnPotOfGoldRewardCollect").gameObject;
			reward.AddComponent<Animation>();
			SlotText("Value", reward, "", false);
			SlotGo("Image", ThemeAnimated("MushroomMain", reward));
			GameObject pot = SlotGo("PotOfGold", overlay);
			GameObject info = ThemeAnimated("InfoPopup", pot);
			SlotText("Title", info, "POT OF GOLD");
			SlotText("AmountText", info);
			info.SetActive(false);
			SlotBtn("InfoBtn", pot, "i", null, "OnInfoBtnClick");
			SlotGo("Stash", SlotGo("FillGO", SlotGo("PotGO", pot)));
			SlotGo("Particle", pot, false);
		}
		else if (themeId == "oriental_temple")
		{
			SlotGo("LanternGO", SlotGo("HeaderL", overlay));
			SlotGo("LanternGO", SlotGo("HeaderR", overlay));
		}
		else if (themeId == "winter_carnival")
		{
			GameObject snowman = SlotGo("Snowman", overlay);
			SlotGo("SnowmanHandL", snowman);
			SlotGo("SnowmanHandR", snowman);
		}
		else if (themeId == "easter_magic")
		{
			ThemeEasterEggs(overlay);
		}
		else if (themeId == "turkey_roast")
		{
			// The ground that a big win's falling egg hatches on
			ThemeCollider("ThemeSpecificCollider", overlay, new Vector3(0f, -3.5f, 0f), new Vector2(20f, 1f));
		}
		return machine;
	}

	static GameObject ThemeCollider(string name, GameObject parent, Vector3 position, Vector2 size)
	{
		GameObject go = SlotGo(name, parent);
		go.layer = ThemePhysicsLayer;
		go.transform.localPosition = position;
		go.AddComponent<BoxCollider2D>().size = size;
		return go;
	}

	// The egg hunt: eggs in a row on a shelf above the reels; a shake pushes the inner egg of a side
	// outward, which knocks the outer one off the shelf's end; a falling egg is tapped to collect it
	// (one that reaches the ground cracks); five collected show the final egg with its reward. The
	// eggs rest just above local y 4.25 (where the code freezes them again) and leave the shelf below it.
	static void ThemeEasterEggs(GameObject overlay)
	{
		GameObject eggs = SlotGo("EggsTop", overlay);
		float[] xs = { -2.6f, -1.8f, -1f, 1f, 1.8f, 2.6f };
		for (int i = 0; i < xs.Length; i++)
		{
			GameObject egg = SlotText("Egg" + i, eggs, "EGG").gameObject;
			egg.layer = ThemePhysicsLayer;
			egg.transform.localPosition = new Vector3(xs[i], 4.4f, 0f);
			egg.AddComponent<SpriteRenderer>();
			egg.AddComponent<CircleCollider2D>().radius = 0.35f;
			egg.AddComponent<Rigidbody2D>().isKinematic = true;
			egg.AddComponent<Animator>();
			egg.AddComponent<EasterEggBehaviour>();
		}
		// The side walls stand at the screen's edges (the code moves them there) below the shelf
		ThemeCollider("EggLeftRestrictoinCollider", overlay, new Vector3(-2.8125f, -2f, 0f), new Vector2(0.1f, 5f));
		ThemeCollider("EggRightRestrictoinCollider", overlay, new Vector3(2.8125f, -2f, 0f), new Vector2(0.1f, 5f));
		ThemeCollider("EggTopBaseCollider", overlay, new Vector3(0f, 3.805f, 0f), new Vector2(5.4f, 0.2f));
		ThemeCollider("EggCentreRestrictoinCollider", overlay, new Vector3(0f, 4.4f, 0f), new Vector2(0.2f, 1f));
		ThemeCollider("EggGroundCollider", overlay, new Vector3(0f, -4.5f, 0f), new Vector2(20f, 1f));
		SlotText("InfoText", overlay, "", false);
		GameObject counter = SlotGo("EggRewardCounter", overlay);
		for (int i = 0; i < 5; i++)
			SlotText("Icon", SlotGo("Slot" + i, counter), "EGG " + (i + 1), false).gameObject.AddComponent<SpriteRenderer>();
		GameObject final = SlotGo("FinalRewardEgg", overlay);
		SlotBtn("EggMain", final, "FINAL EGG", null, "OnFinalRewardCollect");
		SlotText("RewardText", final, "TAP FOR YOUR REWARD");
		final.SetActive(false);
	}
}
