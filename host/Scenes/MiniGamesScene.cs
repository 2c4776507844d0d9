// The mini games of the "SlotGame" scene, described for the engine stand-in: the HUD's mini game
// button, the start image of a bonus game and the HUD candy sign that the reward icons fly to, the
// "PopupPrefabs/MiniGameListPopup" prefab (one row a game, paid in candy or free for a bonus), and the
// prefabs of the Carnival Spinner ("MiniGames/Spinner/SpinnerGameLogic"), the Scratchers
// ("MiniGames/Scratcher/ScratcherLogic") and Trick or Treat ("MiniGames/TrickOrTreat/WitchMiniGameGO").
// CandyHunt, Match2Temple and TurkeySmash are described in a file of their own, through
// MiniGames2Describe and MiniGames2Prefabs. Objects are named after the inspector field that holds them.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// C# drops a partial void method that has no implementing declaration, and it drops every call
	/// to it too, so without the other file this call does nothing and the build still compiles.
	/// </summary>
	static partial void MiniGames2Describe(SlotGame slot);
	static partial void MiniGames2Prefabs();

	/// <summary>
	/// The row index is also cast to MiniGameType when the popup is built, so this order must
	/// follow the enum's values. The array's length sets how many rows there are.
	/// </summary>
	static readonly string[] MgListNames = { "Carnival Spinner", "Scratchers", "Trick or Treat", "Candy Hunt", "Match 2 Temple", "Turkey Smash" };

	static partial void DescribeMiniGames(SlotGame slot)
	{
		// Transform.Find only looks at direct children and returns null when none matches, so a
		// SlotGame without a child named HUD throws here.
		GameObject hud = slot.transform.Find("HUD").gameObject;
		// The click handler is given only as a string, so the compiler will not catch a rename of
		// OnMiniGameButtonClick.
		slot.m_miniGameHUDBtnGO = SlotBtn("m_miniGameHUDBtnGO", hud, "MINI GAMES", slot.gameObject, "OnMiniGameButtonClick").gameObject;
		slot.m_miniGameStartImgGO = SlotGo("m_miniGameStartImgGO", slot.gameObject, false);
		SlotText("Text", slot.m_miniGameStartImgGO, "BONUS GAME!");
		// FindGameObjectWithTag returns null when no active object carries the tag, so the sign is
		// made only once. The CandySign tag has to be defined in the project, or both the lookup
		// and the assignment throw.
		if (GameObject.FindGameObjectWithTag("CandySign") == null)
			SlotGo("CandySign", hud).tag = "CandySign";
		// Called last, after the HUD button, the start image and the candy sign already exist.
		MiniGames2Describe(slot);
	}

	static partial void RegisterMiniGamePrefabs()
	{
		// Each key is the resource path of a prefab, and the factory method is registered for it.
		StandIn.RegisterPrefab("PopupPrefabs/MiniGameListPopup", MgListPopup);
		StandIn.RegisterPrefab("MiniGames/Spinner/SpinnerGameLogic", MgSpinner);
		StandIn.RegisterPrefab("MiniGames/Scratcher/ScratcherLogic", MgScratchers);
		StandIn.RegisterPrefab("MiniGames/TrickOrTreat/WitchMiniGameGO", MgWitch);
		MiniGames2Prefabs();
	}

	/// <summary>
	/// Builds on a plain UnityEngine.UI.Text, unlike SlotText. The list popup uses it for its
	/// labels.
	/// </summary>
	static UnityEngine.UI.Text MgUiText(string name, GameObject parent, string text = "")
	{
		UnityEngine.UI.Text t = SlotGo(name, parent).AddComponent<UnityEngine.UI.Text>();
		t.text = text;
		return t;
	}

	// The list: one row a game (named after MiniGameType), its price or FREE, and a play button
	static GameObject MgListPopup()
	{
		GameObject root = new GameObject("MiniGameListPopup");
		GameObject canvas = SlotGo("Canvas", root);
		MgUiText("Title", canvas, "MINI GAMES");
		MgUiText("CandyAmount", SlotGo("TotalCandyInfo", canvas));
		// The rows go under the innermost object of the chain
		// ContentPanel/ScrollArea/ScrollContainer.
		GameObject rows = SlotGo("ScrollContainer", SlotGo("ScrollArea", SlotGo("ContentPanel", canvas)));
		MiniGamePopupContainer first = null;
		for (int i = 0; i < MgListNames.Length; i++)
		{
			// The row's name and its m_miniGameType come from the same index, so for example row 2
			// is named after (MiniGameType)2 and shows "Trick or Treat".
			GameObject row = SlotGo(((MiniGameType)i).ToString(), rows);
			// Rows start at y 3 and step down by 1.5, so the six rows sit at 3, 1.5, 0, -1.5, -3
			// and -4.5.
			row.transform.localPosition = new Vector3(0f, 3f - 1.5f * i, 0f);
			MiniGamePopupContainer c = row.AddComponent<MiniGamePopupContainer>();
			c.m_miniGameType = (MiniGameType)i;
			// The first container is kept so the close button has a target. If MgListNames were
			// empty, first would stay null and the CloseBtn line would throw.
			if (first == null) first = c;
			SlotGo("Glow_BG", row, false).AddComponent<SpriteRenderer>();
			MgUiText("Name", row, MgListNames[i]);
			GameObject paid = SlotGo("PaidGameArea", row);
			MgUiText("CandyAmountText", paid);
			// The paid and the free play buttons both call OnPlayClick on the same row, so the
			// handler has to tell the two cases apart on its own.
			SlotBtn("PlayBtn", paid, "PLAY", row, "OnPlayClick");
			GameObject free = SlotGo("FreeGameArea", row, false);
			SlotBtn("PlayBtn", free, "PLAY FREE", row, "OnPlayClick");
		}
		// The popup root carries no component, so closing goes through the first row's
		// MiniGamePopupContainer.
		SlotBtn("CloseBtn", canvas, "X", first.gameObject, "OnCloseClick");
		return root;
	}

	// The Carnival Spinner: a wheel of 12 plates (30 degrees each) that slows to a stop, seven
	// cards for the turns, the turn result, the totals, the final result with its collect button and
	// the upgrade popup (bought with candy)
	static GameObject MgSpinner()
	{
		GameObject root = new GameObject("SpinnerGameLogic");
		// Like CandySign, the SpinnerGameLogic tag must exist in the project's tag list.
		root.tag = "SpinnerGameLogic";
		SpinnerGameLogic sp = root.AddComponent<SpinnerGameLogic>();
		root.AddComponent<SwipeDetector>();
		GameObject game = SlotGo("m_spinnerGameGO", root);
		sp.m_spinnerGameGO = game;
		SlotText("Title", game, "CARNIVAL SPINNER");
		SlotGo("overlay", game, false);
		GameObject boost = SlotGo("Boost_2x_icon", game, false);
		boost.AddComponent<SpriteRenderer>();
		boost.AddComponent<Animation>();

		sp.WheelMainObj = SlotGo("WheelMainObj", game);
		Rigidbody2D body = sp.WheelMainObj.AddComponent<Rigidbody2D>();
		// With zero gravity the wheel body does not fall.
		body.gravityScale = 0f;
		// The angular drag damps the spin. At 0 a spun wheel would keep turning.
		body.angularDrag = 1f;
		// There are twelve plates at 30 degrees each. WipeOut appears twice, so two children share
		// that name and a lookup by name finds only one of them.
		string[] plates = { "WipeOut", "100", "FreeSpins3", "250", "LooseTurn", "500", "FreeSpins5", "1000", "Oops", "2000", "WipeOut", "10000" };
		GameObject points = SlotGo("WheelPoints", sp.WheelMainObj);
		for (int i = 0; i < plates.Length; i++)
		{
			SlotGo(plates[i], sp.WheelMainObj).AddComponent<SpriteRenderer>();
			// Plate i gets a point at its centre, 15 degrees past its edge: point 0 lies at 105
			// degrees, about (-0.78, 2.90) on a radius of 3, and point 11 at 435, which is 75
			// degrees. The needle at (0, 3) sits at 90 degrees, on the edge between those two
			// plates.
			float a = (90f + 30f * i + 15f) * Mathf.Deg2Rad;
			SlotGo("Point" + i, points).transform.localPosition = new Vector3(3f * Mathf.Cos(a), 3f * Mathf.Sin(a), 0f);
		}
		// The 750 and 20k sprites are the values that the "Replace 100 & 250 with 750" and
		// "Replace Oops with 20K" upgrades show on the wheel.
		sp.m_100ValueSprite = SlotSprite("100");
		sp.m_250ValueSprite = SlotSprite("250");
		sp.m_750ValueSprite = SlotSprite("750");
		sp.m_20kValueSprite = SlotSprite("20k");
		sp.m_oopsSprite = SlotSprite("oops");
		sp.DollarSprite = SlotSprite("dollar");
		sp.FreeSpinSprite = SlotSprite("freespin");
		sp.CrossSprite = SlotSprite("cross");
		GameObject needleGO = SlotGo("Needle", game);
		needleGO.AddComponent<Animator>();
		// The needle logic sits on the Arrow child. It gets both the wheel and the points that
		// mark each plate's centre.
		NeedleLogic needle = SlotGo("Arrow", needleGO).AddComponent<NeedleLogic>();
		needle.transform.localPosition = new Vector3(0f, 3f, 0f);
		needle.WheelPointsObj = points;
		needle.MainWheelObj = sp.WheelMainObj;

		WheelLightBehaviour lights = SlotGo("WheelLightBehaviourObj", game).AddComponent<WheelLightBehaviour>();
		sp.WheelLightBehaviourObj = lights.gameObject;
		lights.LightBlueContainerObj = SlotGo("Blue", lights.gameObject);
		lights.LightPinkContainerObj = SlotGo("Pink", lights.gameObject);
		// Each colour container gets eight lights, Light0 to Light7. The names repeat across the
		// blue and pink containers.
		for (int i = 0; i < 8; i++)
		{
			SlotGo("Light" + i, lights.LightBlueContainerObj).AddComponent<SpriteRenderer>();
			SlotGo("Light" + i, lights.LightPinkContainerObj).AddComponent<SpriteRenderer>();
		}

		// The spin button calls Spin on the root, where SpinnerGameLogic lives.
		Button spin = SlotBtn("SpinButtonObj", game, "SPIN", root, "Spin");
		spin.gameObject.AddComponent<Animator>();
		sp.SpinButtonObj = spin.gameObject;
		sp.m_upgradeBtnGO = SlotBtn("m_upgradeBtnGO", game, "UPGRADE", root, "OnUpgradeClick").gameObject;
		GameObject closeArea = SlotGo("CloseArea", game);
		// Unlike the other buttons, this one uses New_ButtonLogic through MgNewBtn, and its
		// EventDelegate targets the SpinnerGameLogic component itself.
		sp.m_closeBtnGO = MgNewBtn("m_closeBtnGO", closeArea, "X", sp, "OnSpinnerQuit");

		// The cards: a cover (child 0), the played look, the result and the lock of cards 4 to 7
		sp.CardsListObj = SlotGo("CardsListObj", game);
		for (int i = 0; i < 7; i++)
		{
			// Cards are placed at x = -4.5 + 1.5·i, so Card1 is at -4.5 and Card7 at 4.5, all at y
			// -4. Cover is created first so that it stays child 0, and reordering these lines
			// would change that.
			GameObject card = SlotGo("Card" + (i + 1), sp.CardsListObj);
			card.transform.localPosition = new Vector3(-4.5f + 1.5f * i, -4f, 0f);
			SlotGo("Cover", card).AddComponent<SpriteRenderer>();
			GameObject bg = SlotGo("BG", card);
			SlotGo("Frame", bg).AddComponent<SpriteRenderer>();
			SlotGo("Fill", bg).AddComponent<SpriteRenderer>();
			GameObject result = SlotGo("Result", card);
			SlotText("TextLine1", result);
			SlotText("TextLine2", result);
			SlotText("TextLine3", result);
			SlotGo("Image", result).AddComponent<SpriteRenderer>();
			// Every card gets a lock here, not only cards 4 to 7.
			SlotGo("lock", card, false).AddComponent<SpriteRenderer>();
		}

		sp.TurnResultObj = SlotGo("TurnResultObj", game, false);
		GameObject turnBg = SlotGo("BG", sp.TurnResultObj);
		for (int i = 0; i < 3; i++) SlotGo("Ray" + i, turnBg).AddComponent<SpriteRenderer>();
		// The child name DiabledObj sits under WipeOut and is kept as spelled, since lookups by
		// name depend on it.
		SlotGo("DiabledObj", SlotGo("WipeOut", sp.TurnResultObj, false), false);
		SlotText("Text", SlotGo("CoinWin", sp.TurnResultObj, false));
		SlotText("Text", SlotGo("FreeSpins", sp.TurnResultObj, false));
		SlotGo("LooseTurn", sp.TurnResultObj, false);
		SlotGo("Oops", sp.TurnResultObj, false);

		GameObject totals = SlotGo("Totals", game);
		SlotGo("CoinIcon", totals).AddComponent<SpriteRenderer>();
		sp.TotalCoinTextObj = SlotText("TotalCoinTextObj", totals).gameObject;
		sp.TotalCoinTextObj.AddComponent<CustomSortingLayer>();
		sp.TotalFreeSpinTextObj = SlotText("TotalFreeSpinTextObj", totals).gameObject;
		sp.TotalFreeSpinTextObj.AddComponent<CustomSortingLayer>();
		// The flying dollars and free spins head for these two signs, which sit beside the totals
		// they update.
		sp.m_dollarDestSign = SlotGo("m_dollarDestSign", totals);
		sp.m_freeWishDestSign = SlotGo("m_freeWishDestSign", totals);
		sp.m_freeWishSignToAnimate = SlotGo("m_freeWishSignToAnimate", game, false);

		GameObject final = SlotGo("FinalResult", game, false);
		SlotGo("Rays", final).AddComponent<SpriteRenderer>();
		sp.FinalResultStarObj = SlotGo("FinalResultStarObj", final);
		SlotText("CoinsWon", sp.FinalResultStarObj);
		SlotText("FreeSpinsWon", sp.FinalResultStarObj);
		sp.CollectButtonObj = SlotBtn("CollectButtonObj", final, "Collect", root, "OnCollectBtnClick").gameObject;

		// The coin is made with new GameObject and not parented to root, so it is not part of the
		// returned hierarchy and stands on its own as a template.
		GameObject coin = new GameObject("SingleCoin");
		coin.AddComponent<SpriteRenderer>();
		coin.AddComponent<AnimationRewardBehaviour>();
		sp.SingleCoinObj = coin;

		// This must come after m_spinnerGameGO is assigned, because the upgrade popup is parented
		// under it.
		MgSpinnerUpgrades(sp, root);
		return root;
	}

	static GameObject MgNewBtn(string name, GameObject parent, string label, MonoBehaviour target, string method)
	{
		GameObject go = SlotGo(name, parent);
		go.AddComponent<SpriteRenderer>();
		// The EventDelegate pairs the target with a method name given as a string, so the method
		// has to exist on that component under exactly that name.
		go.AddComponent<New_ButtonLogic>().onClick.Add(new EventDelegate(target, method));
		SlotText("Label", go, label);
		return go;
	}

	// The upgrades, one container each with its candy price (Upgrade1GO's is set by the code)
	static void MgSpinnerUpgrades(SpinnerGameLogic sp, GameObject root)
	{
		// This reads sp.m_spinnerGameGO, so it needs MgSpinner to have set that field first.
		GameObject popup = SlotGo("m_upgradePopupGO", sp.m_spinnerGameGO, false);
		sp.m_upgradePopupGO = popup;
		SlotText("Title", popup, "UPGRADES");
		string[] details = { "Unlock 7 Spins", "Remove 1 Wipe Out", "Remove 2 Wipe Outs", "Replace 100 & 250 with 750", "Replace Oops with 20K", "Double Reward" };
		// The prices are in candy and run in parallel with details. The loop runs to
		// details.Length, so a shorter prices array throws IndexOutOfRangeException.
		int[] prices = { 5, 3, 5, 4, 6, 8 };
		for (int i = 0; i < details.Length; i++)
		{
			GameObject go = SlotGo("Upgrade" + (i + 1) + "GO", popup);
			go.AddComponent<BoxCollider2D>();
			UpgradContainerLogic u = go.AddComponent<UpgradContainerLogic>();
			// The index is cast straight to UpgradeType, so the details order must follow that
			// enum: Upgrade1GO is type 0, "Unlock 7 Spins".
			u.UpgradeType = (SpinnerGameLogic.UpgradeType)i;
			u.m_price = prices[i];
			SlotGo("SelectedBG", go, false).AddComponent<SpriteRenderer>();
			SlotText("DetailsText", go, details[i]);
			SlotGo("Panel", SlotGo("BG", go)).AddComponent<SpriteRenderer>();
			GameObject price = SlotGo("PriceGO", go);
			SlotText("text", price);
			SlotGo("Candy", price).AddComponent<SpriteRenderer>();
			SlotGo("Panel", SlotGo("BG", price)).AddComponent<SpriteRenderer>();
		}
		GameObject balance = SlotGo("BalanceArea", popup);
		// APPLY goes to RegisterApply on the SpinnerGameLogic component, while buy and close go
		// through the root object.
		MgNewBtn("apply_btn", balance, "APPLY", sp, "RegisterApply");
		sp.m_upgradeCurrentPriceGO = SlotGo("m_upgradeCurrentPriceGO", balance);
		SlotText("text", sp.m_upgradeCurrentPriceGO);
		sp.m_upgradeCandyBalanceGO = SlotGo("m_upgradeCandyBalanceGO", balance);
		SlotText("text", sp.m_upgradeCandyBalanceGO);
		sp.UpgradeCandyBuyBtn = SlotBtn("UpgradeCandyBuyBtn", balance, "BUY CANDY", root, "OnBuyCandyClick").gameObject;
		sp.UpgradeCandyBuyBtn.AddComponent<Animator>();
		SlotBtn("CloseUpgradesBtn", popup, "X", root, "OnUpgradeCloseClick");
	}

	// The Scratchers: four cards in a row (a tap on one sends OnTicketClicked with its number), the
	// dummy card that a chosen card is scratched on (its ScratchArea/BG on the Scratchers layer; the
	// ScratchArea's own point is the BG's lower left), the purchase confirmation and the winnings
	static GameObject MgScratchers()
	{
		GameObject root = new GameObject("ScratcherLogic");
		ScratchersGame g = root.AddComponent<ScratchersGame>();
		GameObject game = SlotGo("m_scratcherGameGO", root);
		g.m_scratcherGameGO = game;
		SlotText("Title", game, "SCRATCHERS");
		// At Sprite.Create's default 100 pixels per unit, this 100×100 texture gives a sprite one
		// unit wide with its pivot at the centre.
		Texture2D cover = new Texture2D(100, 100);
		g.m_scratchBG = Sprite.Create(cover, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
		// There are eight possible rewards: seven coin amounts and one candy reward as the last
		// entry.
		g.m_rewardList = new ScratchersWinType[] { ScratchersWinType.Coins_1k, ScratchersWinType.Coins_2k, ScratchersWinType.Coins_3k,
			ScratchersWinType.Coins_4k, ScratchersWinType.Coins_5k, ScratchersWinType.Coins_7_5k, ScratchersWinType.Coins_10k, ScratchersWinType.Candy_2 };
		// There is one candy price per card, in card order: Card1 is free, and Cards 2 to 4 cost
		// 2, 3 and 5.
		g.candyRequiredPerCard = new int[] { 0, 2, 3, 5 };
		for (int i = 0; i < 4; i++)
		{
			GameObject card = MgScratchCard("Card" + (i + 1), game, 0);
			// Cards are placed at x = -4.5 + 3·i, that is -4.5, -1.5, 1.5 and 4.5, all at y -3.
			card.transform.localPosition = new Vector3(-4.5f + 3f * i, -3f, 0f);
			// The extra argument carries the card number as text, "1" to "4".
			SlotBtn("TapArea", card, "", root, "OnTicketClicked", (i + 1).ToString());
		}
		// NameToLayer returns -1 when the Scratchers layer is not defined, and -1 is not a valid
		// layer, so the project needs that layer.
		MgScratchCard("Card_Dummy", game, LayerMask.NameToLayer("Scratchers")).SetActive(false);
		SlotGo("overlay", game, false);
		g.m_infoTextGO = SlotText("m_infoTextGO", game).gameObject;
		g.m_infoTextGO.AddComponent<Animation>();
		g.m_coinsWonText = SlotText("m_coinsWonText", game);
		g.m_coinsWonText.gameObject.AddComponent<Animation>();
		g.m_candyWonText = SlotText("m_candyWonText", game);
		g.m_candyWonText.gameObject.AddComponent<Animation>();
		// The coin and candy animations start from the won texts' own objects, not from separate
		// markers.
		g.m_animationCoinInitialPos = g.m_coinsWonText.gameObject;
		g.m_animationCandyInitialPos = g.m_candyWonText.gameObject;
		g.m_closeBtn = SlotBtn("m_closeBtn", game, "CLOSE", root, "OnCloseBtnClicked").gameObject;
		g.m_collectBtnContainer = SlotGo("m_collectBtnContainer", game);
		g.m_collectBtnContainer.AddComponent<Animation>();
		SlotBtn("CollectButton", g.m_collectBtnContainer, "COLLECT", root, "OnCollectBtnClick");
		// The collect entry is found by the name CollectButton, so it must match the button
		// created just above.
		g.HUDBtns = new GameObject[] { g.m_closeBtn, g.m_collectBtnContainer.transform.Find("CollectButton").gameObject };
		g.m_gameOverPopup = SlotGo("m_gameOverPopup", game, false);
		SlotText("Text", g.m_gameOverPopup, "MAX WIN! 15 CANDY");
		g.m_purchaseConfirmationGO = SlotGo("m_purchaseConfirmationGO", game, false);
		SlotText("Text", g.m_purchaseConfirmationGO, "Unlock this ticket for candy?");
		g.m_purchaseConfirmationAmt = SlotText("m_purchaseConfirmationAmt", g.m_purchaseConfirmationGO);
		// YES goes straight to CandyDeductedSuccessfully, and NO to CloseConfirmationPopup.
		SlotBtn("YesBtn", g.m_purchaseConfirmationGO, "YES", root, "CandyDeductedSuccessfully");
		SlotBtn("NoBtn", g.m_purchaseConfirmationGO, "NO", root, "CloseConfirmationPopup");
		GameObject reward = new GameObject("RewardIcon");
		reward.AddComponent<SpriteRenderer>();
		reward.AddComponent<AnimationRewardBehaviour>();
		g.m_animationRewardPrefab = reward;
		return root;
	}

	static GameObject MgScratchCard(string name, GameObject parent, int scratchLayer)
	{
		GameObject card = SlotGo(name, parent);
		card.AddComponent<Animation>();
		SlotText("TitleText", card);
		GameObject area = SlotGo("ScratchArea", card);
		GameObject bg = SlotGo("BG", area);
		bg.AddComponent<SpriteRenderer>();
		// The four visible cards pass layer 0, which is Default. Only the dummy card's BG goes on
		// the Scratchers layer.
		bg.layer = scratchLayer;
		// Moving BG up and right by 0.4 on both axes is what places the ScratchArea's own point
		// below and to the left of BG.
		bg.transform.localPosition = new Vector3(0.4f, 0.4f, 0f);
		SlotGo("LockImage", card).AddComponent<SpriteRenderer>();
		SlotGo("CoinsImage", card).AddComponent<SpriteRenderer>();
		SlotGo("CandyImage", card).AddComponent<SpriteRenderer>();
		SlotText("CandyRequiredText", card);
		return card;
	}

	// Trick or Treat: the witch flies in from the left edge and drops candies (named after their
	// sprites: candy1 green, candy2 purple, candy3 orange, candy4 blue, candy_single the in-game candy)
	// that a tap collects; the start screen, the counter and the collect / play again popup
	static GameObject MgWitch()
	{
		GameObject root = new GameObject("WitchMiniGameGO");
		WitchMiniGame w = root.AddComponent<WitchMiniGame>();
		// The edges lie at ±8, and the witch starts on the left one, at x -8 and y 3.
		w.m_screenLeftEdgePos = -8f;
		w.m_screenRightEdgePos = 8f;
		w.m_witchGO = SlotGo("m_witchGO", root);
		w.m_witchGO.transform.localPosition = new Vector3(-8f, 3f, 0f);
		w.m_witchGO.AddComponent<SpriteRenderer>();
		// The basket hangs 0.5 below the witch.
		SlotGo("Basket", w.m_witchGO).transform.localPosition = new Vector3(0f, -0.5f, 0f);
		w.m_wallL = SlotGo("m_wallL", root);
		w.m_wallR = SlotGo("m_wallR", root);
		// This only adds to m_candyList, so the list must already exist once AddComponent returns.
		// The entries go in as candy1 to candy4, which sets their indices 0 to 3.
		foreach (string c in new[] { "candy1", "candy2", "candy3", "candy4" }) w.m_candyList.Add(SlotSprite(c));
		w.m_inGameCandySprite = SlotSprite("candy_single");

		GameObject candy = new GameObject("Candy");
		candy.AddComponent<SpriteRenderer>();
		candy.AddComponent<BoxCollider2D>();
		candy.AddComponent<Rigidbody2D>();
		// The candy template starts with its Animator disabled.
		candy.AddComponent<Animator>().enabled = false;
		candy.AddComponent<GiftBehaviour>();
		// Besides the BoxCollider2D on the candy, a child carries a separate CircleCollider2D.
		SlotGo("Collider", candy).AddComponent<CircleCollider2D>();
		SlotGo("Smoke", candy, false).AddComponent<SpriteRenderer>();
		w.m_candyPrefab = candy;

		GameObject points = new GameObject("RewardAddText");
		points.AddComponent<TextMesh>();
		points.AddComponent<CustomSortingLayer>();
		SlotGo("Dollar", points).AddComponent<SpriteRenderer>();
		// The text template stays inactive, and the game works with it through m_RewardAddTextGO.
		points.SetActive(false);
		w.m_RewardAddTextGO = points;
		GameObject coin = new GameObject("SingleCoin");
		coin.AddComponent<SpriteRenderer>();
		coin.AddComponent<AnimationRewardBehaviour>();
		w.m_singleCoinPrefab = coin;

		// The counter holds the running totals and the count of each candy colour during play.
		w.m_counterGO = SlotGo("Counter", root, false);
		w.m_totalCoinScoreCoinGO = SlotGo("m_totalCoinScoreCoinGO", w.m_counterGO);
		w.m_totalCoinScoreText = SlotText("m_totalCoinScoreText", w.m_counterGO).gameObject;
		w.m_totalCandyScoreCoinGO = SlotGo("m_totalCandyScoreCoinGO", w.m_counterGO);
		w.m_totalCandyScoreText = SlotText("m_totalCandyScoreText", w.m_counterGO).gameObject;
		w.m_inGameGreenCandyScore = SlotText("m_inGameGreenCandyScore", w.m_counterGO).gameObject;
		w.m_inGamePurpleCandyScore = SlotText("m_inGamePurpleCandyScore", w.m_counterGO).gameObject;
		w.m_inGameOrangeCandyScore = SlotText("m_inGameOrangeCandyScore", w.m_counterGO).gameObject;
		w.m_inGameBlueCandyScore = SlotText("m_inGameBlueCandyScore", w.m_counterGO).gameObject;

		w.m_startScreenGO = SlotGo("m_startScreenGO", root, false);
		SlotText("Title", w.m_startScreenGO, "TRICK OR TREAT");
		w.m_startGameGreenCandyScore = SlotText("m_startGameGreenCandyScore", w.m_startScreenGO).gameObject;
		w.m_startGamePurpleCandyScore = SlotText("m_startGamePurpleCandyScore", w.m_startScreenGO).gameObject;
		w.m_startGameOrangeCandyScore = SlotText("m_startGameOrangeCandyScore", w.m_startScreenGO).gameObject;
		w.m_startGameBlueCandyScore = SlotText("m_startGameBlueCandyScore", w.m_startScreenGO).gameObject;
		// PLAY on the start screen calls SendWitch on the root, which is the handler named for
		// sending the witch in.
		SlotBtn("PlayBtn", w.m_startScreenGO, "PLAY", root, "SendWitch");
		// The close button sits on the root itself, so it stays outside the start screen and the
		// popup.
		w.m_closeBtn = SlotBtn("m_closeBtn", root, "X", root, "CloseMiniGame").gameObject;

		GameObject popup = SlotGo("m_miniGameCollectPopup", root, false);
		w.m_miniGameCollectPopup = popup;
		SlotText("Title", popup, "GAME OVER");
		w.m_finalCoinScore = SlotText("m_finalCoinScore", popup).gameObject;
		w.m_finalGreenCandyScore = SlotText("m_finalGreenCandyScore", popup).gameObject;
		w.m_finalPurpleCandyScore = SlotText("m_finalPurpleCandyScore", popup).gameObject;
		w.m_finalOrangeCandyScore = SlotText("m_finalOrangeCandyScore", popup).gameObject;
		w.m_finalBlueCandyScore = SlotText("m_finalBlueCandyScore", popup).gameObject;
		w.m_finalInGameCandyScore = SlotText("m_finalInGameCandyScore", popup).gameObject;
		w.m_collectBtnGO = SlotBtn("m_collectBtnGO", popup, "COLLECT", root, "OnCollectCoins").gameObject;
		w.m_playAgainAreaGO = SlotGo("m_playAgainAreaGO", popup);
		SlotBtn("PlayAgainBtn", w.m_playAgainAreaGO, "PLAY AGAIN", root, "OnPlayAgain");
		w.m_playAgainPriceTextGO = SlotText("m_playAgainPriceTextGO", w.m_playAgainAreaGO).gameObject;
		w.m_playAgainStoreBtnGO = SlotBtn("m_playAgainStoreBtnGO", w.m_playAgainAreaGO, "STORE", root, "OnPlayAgainStoreBtnClick").gameObject;
		w.m_playAgainStoreBtnGO.AddComponent<Animation>();
		// The store button is given its Animation first and then switched off. The play again area
		// exists from the start, but this button begins hidden.
		w.m_playAgainStoreBtnGO.SetActive(false);
		return root;
	}
}
