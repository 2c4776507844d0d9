// Three of the six mini game prefabs, described for the engine stand-in: "MiniGames/CandyHunt/CandyHunt"
// (CandyHuntLogic with its 9 cards and reward list), "MiniGames/Match2Temple/Match2TempleGame"
// (Match2TempleLogic with its cards, symbols and round panels) and "MiniGames/TurkeySmash/TurkeySmash"
// with "MiniGames/TurkeySmash/Turkey" (TurkeySmashLogic, PathManager with its paths, TurkeyLogic and
// its TurkeyBodySprites). Objects are named after the inspector field that holds them; art is blank.
// Tap targets: CandyHunt Card1..Card9 and CollectBtn; Match2Temple PlayBtn, Card1..Card5, NextRoundBtn,
// QuitBtn, PlayAgainButton; TurkeySmash StartBtn, Turkey(Clone), GoldenEgg, CollectBtn, LaterBtn, PlayAgainBtn.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void MiniGames2Prefabs()
	{
		StandIn.RegisterPrefab("MiniGames/CandyHunt/CandyHunt", BuildMg2CandyHunt);
		StandIn.RegisterPrefab("MiniGames/Match2Temple/Match2TempleGame", BuildMg2Match2Temple);
		StandIn.RegisterPrefab("MiniGames/TurkeySmash/TurkeySmash", BuildMg2TurkeySmash);
		StandIn.RegisterPrefab("MiniGames/TurkeySmash/Turkey", BuildMg2Turkey);
	}

	static partial void MiniGames2Describe(SlotGame slot)
	{
	}

	/// <summary>
	/// Places a SlotGo object at (x, y) relative to its parent, with z always 0 and the origin by
	/// default. Mg2UIText, Mg2Sr, Mg2Btn and Mg2Points build on it.
	/// </summary>
	static GameObject Mg2Go(string name, GameObject parent, bool active = true, float x = 0, float y = 0)
	{
		GameObject go = SlotGo(name, parent, active);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}
	/// <summary>
	/// Returns the GameObject rather than the text component, because the logic fields filled in
	/// below hold GameObjects.
	/// </summary>
	static GameObject Mg2Text(string name, GameObject parent, string text = "", bool active = true)
	{
		return SlotText(name, parent, text, active).gameObject;
	}
	/// <summary>
	/// The Candy Hunt screens use this Text-component variant, while Match 2 Temple and Turkey
	/// Smash use Mg2Text.
	/// </summary>
	static GameObject Mg2UIText(string name, GameObject parent, string text = "", bool active = true)
	{
		GameObject go = Mg2Go(name, parent, active);
		go.AddComponent<Text>().text = text;
		return go;
	}
	/// <summary>
	/// The renderer is left without a sprite. Callers that need the renderer itself take it back
	/// with GetComponent, as BuildMg2Turkey does.
	/// </summary>
	static GameObject Mg2Sr(string name, GameObject parent, bool active = true)
	{
		GameObject go = Mg2Go(name, parent, active);
		go.AddComponent<SpriteRenderer>();
		return go;
	}
	// A sprite button that sends the message (with its parameter) to the game's root
	static GameObject Mg2Btn(string name, GameObject parent, GameObject target, string message, string param = null, string label = null, bool active = true)
	{
		// The collider makes the object hit-testable. Button here is the game's own type with
		// m_onClickGO, not UnityEngine.UI.Button, because a type in the enclosing (global)
		// namespace is found before the using directives.
		GameObject go = Mg2Go(name, parent, active);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>();
		Button b = go.AddComponent<Button>();
		b.m_onClickGO = target;
		b.m_onClickFun = message;
		b.m_onClickParam = param;
		// Without a label there is no "Text" child and m_btnTextGO stays unset; several callers
		// then add their own texts under the returned object.
		if (label != null) b.m_btnTextGO = Mg2Text("Text", go, label);
		return go;
	}

	// Candy Hunt: nine face-down cards hide three pairs and three single prizes; three tries to turn a pair
	static GameObject BuildMg2CandyHunt()
	{
		// A null parent makes the game a top-level object, as a loaded prefab would be.
		GameObject root = Mg2Go("CandyHunt", null);
		CandyHuntLogic hunt = root.AddComponent<CandyHuntLogic>();
		hunt.m_coinSprite = SlotSprite("coin");
		hunt.m_candySprite = SlotSprite("candy");
		// Eight rewards in all: four coin amounts, then four candy amounts, each setting only one
		// of Coins or Candy.
		foreach (int coins in new int[] { 1000, 2000, 5000, 10000 }) hunt.m_rewardsList.Add(new DailyBonus.Reward { Coins = coins });
		foreach (int candy in new int[] { 1, 2, 3, 5 }) hunt.m_rewardsList.Add(new DailyBonus.Reward { Candy = candy });
		// Six card backgrounds, named card_bg_0 through card_bg_5.
		for (int i = 0; i < 6; i++) hunt.m_cardsBGIcons.Add(SlotSprite("card_bg_" + i));

		hunt.m_inGameGO = Mg2Go("InGame", root);
		Mg2UIText("ChancesTitle", hunt.m_inGameGO, "CHANCES");
		hunt.m_chancesTextGO = Mg2UIText("m_chancesTextGO", hunt.m_inGameGO);
		Mg2UIText("TimerTitle", hunt.m_inGameGO, "TIME BONUS");
		hunt.m_timerTextGO = Mg2UIText("m_timerTextGO", hunt.m_inGameGO, "00:15");
		hunt.m_instructionsGO = Mg2UIText("m_instructionsGO", hunt.m_inGameGO, "FIND A MATCHING PAIR!");
		// The nine place holders form a 3×3 grid: x = (i % 3 - 1) × 2.5 and y = (1 - i / 3) × 3
		// with integer division. So i = 0 sits at (-2.5, 3), i = 4 at (0, 0) and i = 8 at (2.5,
		// -3).
		for (int i = 0; i < 9; i++)
		{
			// m_cardsPlaceHolders and m_cardsInfo are written by index and not created here, so
			// they must already hold nine entries.
			hunt.m_cardsPlaceHolders[i] = Mg2Go("PlaceHolder" + (i + 1), hunt.m_inGameGO, true, (i % 3 - 1) * 2.5f, (1 - i / 3) * 3f);
			Card card = new Card();
			// Names are one-based but the parameter is zero-based: "Card1" sends OnCardClick with
			// "0" and "Card9" with "8".
			card.m_cardGO = Mg2Btn("Card" + (i + 1), hunt.m_inGameGO, root, "OnCardClick", i.ToString());
			// A card starts on its locked face, with the unlocked face and both result marks
			// hidden.
			card.m_cardLockedGO = Mg2Sr("Locked", card.m_cardGO);
			card.m_cardUnlockedGO = Mg2Go("Unlocked", card.m_cardGO, false);
			Mg2Sr("BGIcon", card.m_cardUnlockedGO);
			Mg2Sr("Icon", card.m_cardUnlockedGO);
			Mg2UIText("Amount", card.m_cardUnlockedGO);
			card.m_cardMatchGO = Mg2Text("Match", card.m_cardGO, "MATCH!", false);
			card.m_cardWrongMatchGO = Mg2Text("WrongMatch", card.m_cardGO, "X", false);
			hunt.m_cardsInfo[i] = card;
		}

		hunt.m_rewardsScreenGO = Mg2Go("m_rewardsScreenGO", root, false);
		hunt.m_rewardScreenTitleTextGO = Mg2UIText("m_rewardScreenTitleTextGO", hunt.m_rewardsScreenGO, "YOU WON!");
		hunt.m_rewardsScreenTextGO = Mg2UIText("m_rewardsScreenTextGO", hunt.m_rewardsScreenGO);
		hunt.m_rewardsScreenIconGO = Mg2Sr("m_rewardsScreenIconGO", hunt.m_rewardsScreenGO);
		Mg2UIText("BonusTitle", hunt.m_rewardsScreenGO, "TIME BONUS");
		hunt.m_rewardScreenBonusCoinsTextGO = Mg2UIText("m_rewardScreenBonusCoinsTextGO", hunt.m_rewardsScreenGO, "0");
		hunt.m_rewardScreenBonusCoinsIconGO = Mg2Sr("m_rewardScreenBonusCoinsIconGO", hunt.m_rewardsScreenGO);
		// No label is passed, so the button gets no "Text" child; its caption is the uGUI text
		// kept in m_rewardScreenCollectBtnTextGO.
		GameObject collect = Mg2Btn("CollectBtn", hunt.m_rewardsScreenGO, root, "OnCollectRewards");
		hunt.m_rewardScreenCollectBtnTextGO = Mg2UIText("m_rewardScreenCollectBtnTextGO", collect, "COLLECT");

		// the flying reward icon (a prefab asset of its own)
		hunt.m_animAddingPrefab = Mg2Go("AnimAddingPrefab", null);
		hunt.m_animAddingPrefab.AddComponent<SpriteRenderer>();
		// The lerp flag is set on the component added to that separate object.
		hunt.m_animAddingPrefab.AddComponent<AnimationRewardBehaviour>().m_useLerp = true;
		return root;
	}

	// Match 2 Temple: a wager, then up to three rounds of finding the shown symbol among shuffled cards with
	// two picks; each match doubles the stake
	const int Mg2TempleCards = 5;
	static GameObject BuildMg2Match2Temple()
	{
		GameObject root = Mg2Go("Match2TempleGame", null);
		Match2TempleLogic temple = root.AddComponent<Match2TempleLogic>();
		// One symbol sprite per card, symbol_1 to symbol_5, so the count follows Mg2TempleCards.
		for (int i = 0; i < Mg2TempleCards; i++) temple.m_symbolsSpriteList.Add(SlotSprite("symbol_" + (i + 1)));
		// The round sprite list is written by index 0 to 2, so it must already have three slots.
		for (int i = 0; i < 3; i++) temple.m_roundsSpriteList[i] = SlotSprite("round_" + (i + 1));
		temple.m_btnPartRoundGreenLightSprite = SlotSprite("light_green");
		temple.m_btnPartRoundRedLightSprite = SlotSprite("light_red");

		// the start screen: the coins, the wager the slider gives, play
		temple.m_startScreenGO = Mg2Go("m_startScreenGO", root);
		Mg2Text("Title", temple.m_startScreenGO, "CHOOSE YOUR WAGER");
		temple.m_wagerTotalCoinsTextGO = Mg2Text("m_wagerTotalCoinsTextGO", temple.m_startScreenGO);
		temple.m_wagerManualInputFieldGO = Mg2Go("m_wagerManualInputFieldGO", temple.m_startScreenGO);
		temple.m_wagerManualInputFieldTextGO = Mg2Text("m_wagerManualInputFieldTextGO", temple.m_wagerManualInputFieldGO);
		temple.m_wagerAutoInputFieldGO = Mg2Go("m_wagerAutoInputFieldGO", temple.m_startScreenGO, false);
		temple.m_wagerAutoInputFieldTextGO = Mg2Text("m_wagerAutoInputFieldTextGO", temple.m_wagerAutoInputFieldGO);
		temple.m_wagerInputSliderGO = Mg2Go("m_wagerInputSliderGO", temple.m_wagerManualInputFieldGO);
		// Only the maximum is set; the minimum is the slider's default.
		temple.m_wagerInputSliderGO.AddComponent<Slider>().maxValue = 10;
		// The message is routed to the game root by Mg2OnValueChanged, below.
		Mg2OnValueChanged link = temple.m_wagerInputSliderGO.AddComponent<Mg2OnValueChanged>();
		link.m_target = root;
		link.m_message = "UpdateWagerAmountOnSlide";
		Mg2Btn("PlayBtn", temple.m_startScreenGO, root, "SetWagerAndStartGame", null, "PLAY");
		// The start screen's store button starts hidden and sends a different message
		// (onStartScreenStoreBtn) from the two end-screen store buttons.
		temple.m_startScreenStoreBtnGO = Mg2Btn("m_startScreenStoreBtnGO", temple.m_startScreenGO, root, "onStartScreenStoreBtn", null, "STORE", false);

		// the table: the symbol to find, the cards and their places, the three round panels
		GameObject table = Mg2Go("MainGame", root);
		temple.m_mainGameScreenWagerTextGO = Mg2Text("m_mainGameScreenWagerTextGO", table);
		temple.m_mainGameScreenWinningTextGO = Mg2Text("m_mainGameScreenWinningTextGO", table);
		temple.m_bottomPartMsgTextGO = Mg2Text("m_bottomPartMsgTextGO", table);
		temple.m_gong_L_GO = Mg2Go("m_gong_L_GO", table);
		temple.m_gong_L_GO.AddComponent<Animator>();
		temple.m_gong_R_GO = Mg2Go("m_gong_R_GO", table);
		temple.m_gong_R_GO.AddComponent<Animator>();
		// With no target the shown card is a plain object rather than a button, so it cannot be
		// tapped. It sits at (0, 3).
		temple.m_shownCardGO = Mg2MatchCard("m_shownCardGO", table, null, null, 0, 3);
		for (int i = 0; i < Mg2TempleCards; i++)
		{
			// The cards are centred on x = 0, two units apart: x = (i - 2) × 2 gives -4, -2, 0, 2,
			// 4, and each place holder shares its card's x.
			float x = (i - (Mg2TempleCards - 1) / 2f) * 2f;
			temple.m_cardsPlaceHoldersList.Add(Mg2Go("PlaceHolder" + (i + 1), table, true, x, 0));
			// Unlike Candy Hunt, the parameter here is one-based: "Card1" sends "1".
			temple.m_cardsList.Add(Mg2MatchCard("Card" + (i + 1), table, root, (i + 1).ToString(), x, 0));
		}
		// Each round panel has a hidden unlocked area with two chance lights and its winnings, and
		// a locked area labelled "ROUND n". m_btnPartRoundsGOList is filled by index, so it needs
		// three slots.
		for (int r = 0; r < 3; r++)
		{
			GameObject round = Mg2Go("Round" + (r + 1), table);
			GameObject unlocked = Mg2Go("UnlockedArea", round, false);
			Mg2Sr("light", Mg2Go("Chance1", unlocked));
			Mg2Sr("light", Mg2Go("Chance2", unlocked));
			Mg2Text("Winning", unlocked);
			Mg2Text("Locked", Mg2Go("LockedArea", round), "ROUND " + (r + 1));
			temple.m_btnPartRoundsGOList[r] = round;
		}
		temple.m_roundNoViewerGO = Mg2Go("m_roundNoViewerGO", table, false);
		Mg2Sr("RoundNoImg", Mg2Go("RoundNoMain", temple.m_roundNoViewerGO));
		temple.m_overlayGO = Mg2Go("m_overlayGO", root);
		// Each firework holder has two points mirrored about x = 0, for example (-3, 2) and (3,
		// 2).
		temple.m_fireWorkPlaceHolderPair1 = Mg2Points("m_fireWorkPlaceHolderPair1", root, -3, 2, 3, 2);
		temple.m_fireWorkPlaceHolderPair2 = Mg2Points("m_fireWorkPlaceHolderPair2", root, -4, 1, 4, 1);
		temple.m_fireWorkPlaceHolderTop = Mg2Points("m_fireWorkPlaceHolderTop", root, -2, 3, 2, 3);

		// the end of a round: result, next round for candy, collect, and the timed play-again offer
		GameObject end = Mg2Go("m_endGameScreenGO", root, false);
		temple.m_endGameScreenGO = end;
		temple.m_endGameScreenTitleTextGO = Mg2Text("m_endGameScreenTitleTextGO", end);
		Mg2Text("WagerTitle", end, "Wager");
		temple.m_endGameScreenWagerTextGO = Mg2Text("m_endGameScreenWagerTextGO", end);
		temple.m_endGameScreenTotalWinningTitleTextGO = Mg2Text("m_endGameScreenTotalWinningTitleTextGO", end, "Winnings");
		temple.m_endGameScreenWinningTextGO = Mg2Text("m_endGameScreenWinningTextGO", end);
		// No label is passed, so the next-round button's caption and candy price are separate
		// texts kept on the logic rather than in m_btnTextGO.
		temple.m_endGameScreenNextRoundBtnGO = Mg2Btn("NextRoundBtn", end, root, "OnGoNextRoundBtnClick");
		temple.m_endGameScreenNextRoundBtnTextGO = Mg2Text("m_endGameScreenNextRoundBtnTextGO", temple.m_endGameScreenNextRoundBtnGO);
		temple.m_endGameScreenNextRoundBtnCandyPriceTextGO = Mg2Text("m_endGameScreenNextRoundBtnCandyPriceTextGO", temple.m_endGameScreenNextRoundBtnGO);
		temple.m_endGameScreenQuitBtnGO = Mg2Btn("QuitBtn", end, root, "OnCollectOrOkClick", null, "Collect");
		temple.m_endGameScreenStoreBtnGO = Mg2Btn("m_endGameScreenStoreBtnGO", end, root, "OnEndScreenStoreBtn", null, "STORE", false);
		// The play-again offer starts hidden, half a unit above the end screen's origin.
		GameObject again = Mg2Go("m_endGameScreenPlayAgainGO", end, false, 0, 0.5f);
		temple.m_endGameScreenPlayAgainGO = again;
		temple.m_endGameScreenPlayAgainTitleText = Mg2Text("m_endGameScreenPlayAgainTitleText", again);
		temple.m_endGameScreenPlayAgainTimerText = Mg2Text("m_endGameScreenPlayAgainTimerText", again);
		temple.m_endGameScreenPlayAgainBtnGO = Mg2Btn("PlayAgainButton", again, root, "OnPlayAgainClick");
		temple.m_endGameScreenPlayAgainPriceText = Mg2Text("m_endGameScreenPlayAgainPriceText", temple.m_endGameScreenPlayAgainBtnGO);
		// This store button and m_endGameScreenStoreBtnGO both send OnEndScreenStoreBtn and both
		// start hidden.
		temple.m_endGameScreenPlayAgainStoreBtnGO = Mg2Btn("m_endGameScreenPlayAgainStoreBtnGO", again, root, "OnEndScreenStoreBtn", null, "STORE", false);

		// prefab assets of their own: a lantern that drifts up, a firecracker that goes off
		temple.m_endGameScreenLanternPrefab = Mg2Sr("LanternPrefab", null);
		GameObject cracker = Mg2Go("FirecrackerPrefab", null);
		cracker.AddComponent<SpringJoint2D>();
		cracker.AddComponent<FirecrackerBehaviour>();
		GameObject crackers = Mg2Go("Firecrackers", cracker);
		// Three crackers, each with its own Animator, under one "Firecrackers" holder.
		for (int i = 0; i < 3; i++) Mg2Go("Cracker" + (i + 1), crackers).AddComponent<Animator>();
		temple.m_endGameScreenFirecrackerPrefab = cracker;
		return root;
	}

	/// <summary>
	/// A card with a target becomes a button sending OnCardClick with param; without one it is a
	/// plain object. Mg2Btn takes no position, hence the explicit placement on the next line.
	/// </summary>
	static MatchCard Mg2MatchCard(string name, GameObject parent, GameObject target, string param, float x, float y)
	{
		MatchCard card = new MatchCard();
		card.m_cardGO = target != null ? Mg2Btn(name, parent, target, "OnCardClick", param) : Mg2Go(name, parent);
		card.m_cardGO.transform.localPosition = new Vector3(x, y, 0);
		// The back is showing and the front is hidden; the correct and wrong marks and the glow
		// all start hidden.
		card.m_cardBackGO = Mg2Sr("Back", card.m_cardGO);
		card.m_cardFrontGO = Mg2Go("Front", card.m_cardGO, false);
		Mg2Sr("Frame", card.m_cardFrontGO);
		card.m_cardSymbolGO = Mg2Sr("Symbol", card.m_cardFrontGO);
		card.m_cardCorrectSignGO = Mg2Text("Correct", card.m_cardGO, "MATCH!", false);
		card.m_cardWrongSignGO = Mg2Text("Wrong", card.m_cardGO, "NO MATCH", false);
		card.m_cardGlowGO = Mg2Sr("Glow", card.m_cardGO, false);
		return card;
	}

	/// <summary>
	/// The two points are children named Point1 and Point2, created in that order.
	/// </summary>
	static GameObject Mg2Points(string name, GameObject parent, float x1, float y1, float x2, float y2)
	{
		GameObject go = Mg2Go(name, parent);
		Mg2Go("Point1", go, true, x1, y1);
		Mg2Go("Point2", go, true, x2, y2);
		return go;
	}

	// Turkey Smash: 60 seconds (real clock) of tapping turkeys that walk the paths; missed ones cost health
	static GameObject BuildMg2TurkeySmash()
	{
		GameObject root = Mg2Go("TurkeySmash", null);
		TurkeySmashLogic smash = root.AddComponent<TurkeySmashLogic>();
		// Spawned turkeys start at (0, 3) relative to the root.
		smash.m_spawnPoint = Mg2Go("m_spawnPoint", root, true, 0, 3).transform;

		// the paths: Point children in order, then one random branch of "Branches"
		PathManager paths = Mg2Go("PathManager", root).AddComponent<PathManager>();
		// Each array is read as x1, y1, x2, y2. Path1 runs through (0, 2) and (-3, 0), then either
		// Branch1 through (-6, -2) and (-11, -3) or Branch2 through (-5, -4) and (-11, -6). Path2
		// mirrors it in x, and Path3 drops to (0, -1) and branches left or right.
		paths.m_basePathList.Add(Mg2Path("Path1", paths.gameObject, new float[] { 0, 2, -3, 0 }, new float[] { -6, -2, -11, -3 }, new float[] { -5, -4, -11, -6 }));
		paths.m_basePathList.Add(Mg2Path("Path2", paths.gameObject, new float[] { 0, 2, 3, 0 }, new float[] { 6, -2, 11, -3 }, new float[] { 5, -4, 11, -6 }));
		paths.m_basePathList.Add(Mg2Path("Path3", paths.gameObject, new float[] { 0, 2, 0, -1 }, new float[] { -4, -3, -11, -4 }, new float[] { 4, -3, 11, -4 }));

		GameObject hud = Mg2Go("Hud", root);
		Mg2Text("BrownTitle", hud, "BROWN");
		// Both turkey counters start at "0".
		smash.m_brownTurkeyCounterTextGO = Mg2Text("m_brownTurkeyCounterTextGO", hud, "0");
		Mg2Text("BlackTitle", hud, "BLACK");
		smash.m_blackTurkeyCounterTextGO = Mg2Text("m_blackTurkeyCounterTextGO", hud, "0");
		smash.m_turkeyTimerTextGO = Mg2Text("m_turkeyTimerTextGO", hud);
		GameObject health = Mg2Go("HealthBar", hud);
		health.AddComponent<Animation>();
		// The bar's sprite lies under "Frame", inside the animated "HealthBar" holder.
		smash.m_turkeyHealthBarGO = Mg2Sr("m_turkeyHealthBarGO", Mg2Go("Frame", health));
		GameObject egg = Mg2Go("GoldenEggHolder", hud);
		egg.AddComponent<Animation>();
		// The egg is a button on the game root with three hidden sprite children named "1", "2"
		// and "3".
		smash.m_goldenEggGO = Mg2Btn("GoldenEgg", egg, root, "OnGoldenEggTap");
		for (int i = 1; i <= 3; i++) Mg2Sr(i.ToString(), smash.m_goldenEggGO, false);
		smash.m_comboHitTextGO = Mg2Go("m_comboHitTextGO", hud);
		smash.m_comboHitTextGO.AddComponent<Animation>();

		smash.m_gameStartScreenGO = Mg2Go("m_gameStartScreenGO", root);
		Mg2Text("Title", smash.m_gameStartScreenGO, "TURKEY SMASH");
		Mg2Text("Text1", Mg2Go("Rules", smash.m_gameStartScreenGO));
		Mg2Btn("StartBtn", smash.m_gameStartScreenGO, root, "OnStartBtnClick", null, "START");

		// The overlay and both end screens start hidden, so only the start screen and HUD show at
		// first.
		smash.m_gameOverScreenOverlayGO = Mg2Go("m_gameOverScreenOverlayGO", root, false);
		GameObject win = Mg2Go("m_gameOverScreenWinGO", root, false);
		smash.m_gameOverScreenWinGO = win;
		Mg2Text("Title", win, "TIME UP!");
		smash.m_gameOverWinBrownTurkeyCounterGO = Mg2Counter("BrownCounter", win);
		smash.m_gameOverWinBlackTurkeyCounterGO = Mg2Counter("BlackCounter", win);
		smash.m_gameOverWinVIPCounterGO = Mg2Counter("VIPCounter", win);
		smash.m_gameOverWinVIPCounterBtnGO = Mg2Btn("VIPBtn", win, root, "OnVIPPurchaseClick", null, "GET VIP");
		smash.m_gameOverWinTotalCounterGO = Mg2Go("TotalCounter", win);
		smash.m_gameOverWinTotalCounterGO.AddComponent<Animation>();
		Mg2Text("CounterText1", smash.m_gameOverWinTotalCounterGO);
		Mg2Btn("CollectBtn", win, root, "OnCollectClick", null, "COLLECT");
		// The play-again button gets both its "Text" label child and a "ValueText" child. The loss
		// screen has a button of the same name with the same message.
		Mg2Text("ValueText", Mg2Btn("PlayAgainBtn", win, root, "OnPlayAgainClick", null, "PLAY AGAIN"));

		GameObject lose = Mg2Go("m_gameOverScreenLooseGO", root, false);
		smash.m_gameOverScreenLooseGO = lose;
		Mg2Text("Title", lose, "OUT OF HEALTH!");
		Mg2Btn("LaterBtn", lose, root, "OnLaterClick", null, "LATER");
		Mg2Text("ValueText", Mg2Btn("PlayAgainBtn", lose, root, "OnPlayAgainClick", null, "PLAY AGAIN"));
		Mg2Btn("StoreBtn", lose, root, "OnEndScreenStoreBtnClick", null, "STORE");
		return root;
	}

	/// <summary>
	/// Each array needs at least four numbers, read as the two points x1, y1, x2, y2.
	/// </summary>
	static GameObject Mg2Path(string name, GameObject parent, float[] points, float[] branch1, float[] branch2)
	{
		GameObject path = Mg2Points(name, parent, points[0], points[1], points[2], points[3]);
		GameObject branches = Mg2Go("Branches", path);
		Mg2Points("Branch1", branches, branch1[0], branch1[1], branch1[2], branch1[3]);
		Mg2Points("Branch2", branches, branch2[0], branch2[1], branch2[2], branch2[3]);
		return path;
	}

	/// <summary>
	/// CounterText1 gets an Animation; CounterText2 starts at "0".
	/// </summary>
	static GameObject Mg2Counter(string name, GameObject parent)
	{
		GameObject go = Mg2Go(name, parent);
		Mg2Text("CounterText1", go).AddComponent<Animation>();
		Mg2Text("CounterText2", go, "0");
		return go;
	}

	static GameObject BuildMg2Turkey()
	{
		// The turkey starts as a brown one.
		GameObject root = Mg2Go("Turkey", null);
		root.AddComponent<Animator>();
		TurkeyLogic turkey = root.AddComponent<TurkeyLogic>();
		turkey.m_type = TurkeyType.BrownTurkey;
		turkey.m_normalTurkeyBodySprites = Mg2BodySprites("brown");
		turkey.m_blackTurkeyBodySprites = Mg2BodySprites("black");
		// Mg2Sr returns the GameObject, so each body-part renderer is fetched with GetComponent.
		turkey.m_currentTurkeyTail = Mg2Sr("Tail", root).GetComponent<SpriteRenderer>();
		turkey.m_currentTurkeyWingL = Mg2Sr("WingL", root).GetComponent<SpriteRenderer>();
		turkey.m_currentTurkeyWingR = Mg2Sr("WingR", root).GetComponent<SpriteRenderer>();
		turkey.m_currentTurkeyBody = Mg2Sr("Body", root).GetComponent<SpriteRenderer>();
		turkey.m_currentTurkeyLegL = Mg2Sr("LegL", root).GetComponent<SpriteRenderer>();
		turkey.m_currentTurkeyLegR = Mg2Sr("LegR", root).GetComponent<SpriteRenderer>();
		turkey.m_shieldGO = Mg2Sr("Shield", root, false);
		return root;
	}

	/// <summary>
	/// "brown" gives brown_body, brown_tail, brown_wing and brown_leg. A single wing sprite and a
	/// single leg sprite serve both the left and right parts.
	/// </summary>
	static TurkeyBodySprites Mg2BodySprites(string colour)
	{
		TurkeyBodySprites s = new TurkeyBodySprites();
		s.Body = SlotSprite(colour + "_body");
		s.Tail = SlotSprite(colour + "_tail");
		s.Wing = SlotSprite(colour + "_wing");
		s.Leg = SlotSprite(colour + "_leg");
		return s;
	}
}

/// <summary>The slider's On Value Changed entry of the inspector: sends the message to the target,
/// as the prefab's persistent listener would (listeners added in code are not copied by Instantiate).</summary>
public class Mg2OnValueChanged : MonoBehaviour
{
	public GameObject m_target;
	public string m_message;

	/// <summary>
	/// GetComponent&lt;Slider&gt; needs the Slider on the same object before this component wakes,
	/// which is why the slider is added first in BuildMg2Match2Temple.
	/// </summary>
	void Awake()
	{
		// The lambda reads m_target and m_message only when the value changes, so setting them
		// after AddComponent still takes effect. The new value v is not passed on; only the
		// message name is sent.
		GetComponent<Slider>().onValueChanged.AddListener(v => m_target.SendMessage(m_message));
	}
}
