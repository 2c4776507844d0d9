// The "SlotGame" scene (index 1), described for the engine stand-in, and the slot prefabs that the
// game loads from Resources: "MachinePrefabs/<themeId>" (SlotAssetList with the reel item sprites,
// SlotReelBoundary, payline draw objects) and "SlotAnimPrefabs/<set>/{JackPot,BigWin,MegaWin}AnimGO".
// Only the objects and inspector values that the spin, the win and their popups read are described;
// objects are named after the inspector field that holds them, and what is left unset (art, other
// screens) is filled by the stand-in with blank objects. One small function per area of the scene.
using UnityEngine;

public static partial class Scenes
{
	// Theme order (Theme enum) with the machine table id, the lobby name and the win animation set
	static readonly string[] SlotThemeIds = { "fun_fair", "mardi_gras", "rio_craze", "st_patricks", "july_4th", "town_circus",
		"oktoberfest", "trick_or_treat", "winter_carnival", "oriental_temple", "easter_magic", "turkey_roast" };
	static readonly string[] SlotThemeNames = { "Fun Fair", "Mardi Gras", "Rio Craze", "St. Patrick's", "July 4th", "Town Circus",
		"Oktoberfest", "Trick or Treat", "Winter Carnival", "Oriental Temple", "Easter Magic", "Turkey Roast" };
	static readonly WinAnimationSet[] SlotWinSets = { WinAnimationSet.Default, WinAnimationSet.Default2, WinAnimationSet.Default2,
		WinAnimationSet.Default, WinAnimationSet.Default2, WinAnimationSet.Default, WinAnimationSet.Default2, WinAnimationSet.Halloween,
		WinAnimationSet.Default, WinAnimationSet.Oriental, WinAnimationSet.Bunny_Eggs, WinAnimationSet.Default2 };
	static readonly ReelSpinStopAnimationSet[] SlotStopAnims = { ReelSpinStopAnimationSet.DefaultEaseInOutSine3Sec,
		ReelSpinStopAnimationSet.InOutSine2Secs, ReelSpinStopAnimationSet.InOutCirc3Secs, ReelSpinStopAnimationSet.InOutQuad3Secs,
		ReelSpinStopAnimationSet.EaseInSine2SecsFastBounce, ReelSpinStopAnimationSet.EaseInCubic2SecsFastBounce,
		ReelSpinStopAnimationSet.EaseInQuad3SecsSlowBounce, ReelSpinStopAnimationSet.DefaultEaseInOutSine3Sec,
		ReelSpinStopAnimationSet.InOutSine2Secs, ReelSpinStopAnimationSet.InOutCirc3Secs, ReelSpinStopAnimationSet.InOutQuad3Secs,
		ReelSpinStopAnimationSet.EaseInSine2SecsFastBounce };
	// The reel items as src/Resources/MachineConfigs/<themeId>.csv names them (sprites "icon_<ITEM>")
	static readonly string[] SlotReelItems = { "JACKPOT", "SEVEN", "BAR", "BELL", "CHERRY", "PLUM", "SCATTER", "BONUS", "WILD" };
	const int SlotMaxPayLines = 5, SlotMinBetPerLine = 25, SlotMaxBetPerLine = 100;

	static GameObject SlotGo(string name, GameObject parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		if (!active) go.SetActive(false);
		return go;
	}
	static TextMesh SlotText(string name, GameObject parent, string text = "", bool active = true)
	{
		TextMesh t = SlotGo(name, parent, active).AddComponent<TextMesh>();
		t.text = text;
		return t;
	}
	// A sprite button; with a target and a message it sends that, else it raises OnClick
	static Button SlotBtn(string name, GameObject parent, string label = "", GameObject target = null, string message = null, string param = null)
	{
		GameObject go = SlotGo(name, parent);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>();
		Button b = go.AddComponent<Button>();
		if (label.Length > 0) b.m_btnTextGO = SlotText("Label", go, label).gameObject;
		b.m_onClickGO = target;
		b.m_onClickFun = message;
		b.m_onClickParam = param;
		return b;
	}
	static Sprite SlotSprite(string name)
	{
		Sprite s = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
		s.name = name;
		return s;
	}

	static void BuildSlotGame()
	{
		GameObject slotGO = new GameObject("SlotGame");
		slotGO.tag = "SlotGame";
		SlotGame slot = slotGO.AddComponent<SlotGame>();
		BuildSlotHud(slot);
		BuildSlotWinAnims(slot);
		BuildSlotAutoSpinPopup(slot);
		BuildSlotOutOfCoinsPopup(slot);
		BuildSlotPaytablePopup(slot);
		BuildSlotGenericPopup(slot);
		BuildSlotLobbyPopup(slot);

		ThemeSpecificHandler theme = new GameObject("ThemeSpecificHandler").AddComponent<ThemeSpecificHandler>();
		theme.m_betMaxBtn = slot.m_btnBetMaxGO;
	}

	// The bet, lines and spin controls with their read-outs; Start hooks their OnClick
	static void BuildSlotHud(SlotGame slot)
	{
		GameObject hud = SlotGo("HUD", slot.gameObject);
		Button spin = SlotBtn("m_btnSpinGO", hud);
		spin.m_handleOnHold = true;
		slot.m_btnSpinGO = spin.gameObject;
		slot.m_txtSpinBtnGO = SlotText("m_txtSpinBtnGO", spin.gameObject).gameObject;
		slot.m_btnSpinStopGO = SlotBtn("m_btnSpinStopGO", hud, "STOP").gameObject;
		slot.m_btnIncreaseBetGO = SlotBtn("m_btnIncreaseBetGO", hud, "+").gameObject;
		slot.m_btnDecreaseBetGO = SlotBtn("m_btnDecreaseBetGO", hud, "-").gameObject;
		slot.m_btnIncreasePayLinesGO = SlotBtn("m_btnIncreasePayLinesGO", hud, "+").gameObject;
		slot.m_btnDecreasePayLinesGO = SlotBtn("m_btnDecreasePayLinesGO", hud, "-").gameObject;
		slot.m_btnBetMaxGO = SlotBtn("m_btnBetMaxGO", hud, "BET MAX").gameObject;
		slot.m_btnPayTableGO = SlotBtn("m_btnPayTableGO", hud, "PAYTABLE").gameObject;
		slot.m_txtPayLinesGO = SlotText("m_txtPayLinesGO", hud).gameObject;
		slot.m_txtBetAmountGO = SlotText("m_txtBetAmountGO", hud).gameObject;
		slot.m_txtTotalBetAmountGO = SlotText("m_txtTotalBetAmountGO", hud).gameObject;
		slot.m_txtWinAmountGO = SlotText("m_txtWinAmountGO", hud).gameObject;
		slot.m_txtWinAmountGO.AddComponent<Animation>();
		slot.m_txtTotalCoinsGO = SlotText("m_txtTotalCoinsGO", hud).gameObject;
		slot.m_txtTotalCandyGO = SlotText("m_txtTotalCandyGO", hud).gameObject;
		slot.m_txtInfoGO = SlotText("m_txtInfoGO", hud).gameObject;
		// The "more games" and "earn coins" buttons that take turns on the HUD (SlotGame disables them under popups)
		slot.m_btnMoreGamesHUDGO = SlotBtn("m_btnMoreGamesHUDGO", hud).gameObject;
		slot.m_btnMoreGamesHUDGO.SetActive(false);
		slot.m_btnBee7EarnCoinHUDGO = SlotBtn("m_btnBee7EarnCoinHUDGO", hud).gameObject;
	}

	// Jackpot, big and mega win (the Default set; other sets come from SlotAnimPrefabs) and free spins
	static void BuildSlotWinAnims(SlotGame slot)
	{
		slot.m_animHolderGO = SlotGo("m_animHolderGO", slot.gameObject);
		slot.m_jackPotAnimGO = BuildSlotWinAnim("m_jackPotAnimGO", slot.m_animHolderGO, "JACKPOT!", slot.gameObject);
		slot.m_jackpotWinCoinsTxt = slot.m_jackPotAnimGO.transform.Find("Amount/Canvas/AmountText").GetComponent<UnityEngine.UI.Text>();
		slot.m_bigWinAnimGO = BuildSlotWinAnim("m_bigWinAnimGO", slot.m_animHolderGO, "BIG WIN!", slot.gameObject);
		slot.m_bigWinCoinsTxt = slot.m_bigWinAnimGO.transform.Find("Amount/Canvas/AmountText").GetComponent<UnityEngine.UI.Text>();
		slot.m_megaWinAnimGO = BuildSlotWinAnim("m_megaWinAnimGO", slot.m_animHolderGO, "MEGA WIN!", slot.gameObject);
		slot.m_megaWinCoinsTxt = slot.m_megaWinAnimGO.transform.Find("Amount/Canvas/AmountText").GetComponent<UnityEngine.UI.Text>();
		slot.m_freeSpinGO = SlotBtn("m_freeSpinGO", slot.m_animHolderGO, "FREE SPINS!", slot.gameObject, "OnSlotGameAnimClicked").gameObject;
		slot.m_freeSpinGO.SetActive(false);
		slot.m_freeSpinsTxt = SlotText("m_freeSpinsTxt", slot.m_freeSpinGO);
		// Shown for a second before a won bonus game opens; auto spin waits while it is up
		slot.m_miniGameStartImgGO = SlotGo("m_miniGameStartImgGO", slot.m_animHolderGO, false);
		SlotText("Title", slot.m_miniGameStartImgGO, "BONUS GAME!");
	}

	// An inactive win animation that a tap closes, with the amount the code counts up
	static GameObject BuildSlotWinAnim(string name, GameObject parent, string title, GameObject target)
	{
		GameObject go = SlotBtn(name, parent, title, target, "OnSlotGameAnimClicked").gameObject;
		GameObject canvas = SlotGo("Canvas", SlotGo("Amount", go));
		SlotGo("AmountText", canvas).AddComponent<UnityEngine.UI.Text>();
		go.SetActive(false);
		return go;
	}

	// Held spin: packs of auto spins bought with candy (tap m_autoSpinPack1..5)
	static void BuildSlotAutoSpinPopup(SlotGame slot)
	{
		int[] spins = { 10, 25, 50, 100, 250 };
		int[] prices = { 5, 10, 20, 40, 80 };
		slot.m_autoSpinPopupGO = SlotGo("m_autoSpinPopupGO", slot.gameObject, false);
		SlotText("Title", slot.m_autoSpinPopupGO, "AUTO SPIN");
		slot.m_autoSpinCandyCount = SlotText("m_autoSpinCandyCount", slot.m_autoSpinPopupGO);
		slot.m_closeAutoSpinsPopupBtn = SlotBtn("m_closeAutoSpinsPopupBtn", slot.m_autoSpinPopupGO, "X").gameObject;
		slot.m_autoSpinPackInfo = new AutoSpinPack[spins.Length];
		for (int i = 0; i < spins.Length; i++)
		{
			GameObject pack = SlotBtn("m_autoSpinPack" + (i + 1), slot.m_autoSpinPopupGO, "", slot.gameObject, "OnAutoSpinPackClick", (i + 1).ToString()).gameObject;
			slot.m_autoSpinPackInfo[i].spins = spins[i];
			slot.m_autoSpinPackInfo[i].priceInCandy = prices[i];
			slot.m_autoSpinPackInfo[i].spinsQtyText = SlotText("spinsQtyText", pack);
			slot.m_autoSpinPackInfo[i].priceText = SlotText("priceText", pack);
			slot.m_autoSpinPackInfo[i].candySprite = SlotGo("candySprite", pack).AddComponent<SpriteRenderer>();
		}
	}

	static void BuildSlotOutOfCoinsPopup(SlotGame slot)
	{
		slot.m_outOfCoinsPopupGO = SlotGo("m_outOfCoinsPopupGO", slot.gameObject, false);
		SlotText("Title", slot.m_outOfCoinsPopupGO, "OUT OF COINS!");
		slot.m_closeoutOfCoinsPopupBtn = SlotBtn("m_closeoutOfCoinsPopupBtn", slot.m_outOfCoinsPopupGO, "X").gameObject;
		slot.m_freeCoinsBtn = SlotBtn("m_freeCoinsBtn", slot.m_outOfCoinsPopupGO).gameObject;
		slot.m_freeCoinsTxt = SlotText("m_freeCoinsTxt", slot.m_freeCoinsBtn).gameObject;
		slot.m_outOfCoinsBuyBtn = SlotBtn("m_outOfCoinsBuyBtn", slot.m_outOfCoinsPopupGO, "BUY COINS").gameObject;
	}

	// The pay table: one icon per reel item up to the scatter (last icon), its 2- and 3-of-a-kind
	// pays, the free spin lines and the bonus page
	static void BuildSlotPaytablePopup(SlotGame slot)
	{
		GameObject popup = SlotGo("m_payTablePopupGO", slot.gameObject, false);
		slot.m_payTablePopupGO = popup;
		PaytableScreen table = popup.AddComponent<PaytableScreen>();
		slot.m_closePaytableBtn = SlotBtn("m_closePaytableBtn", popup, "X").gameObject;
		table.m_MainPaytableBGGO = SlotGo("MainPayTableBG", popup);
		table.m_MainPaytableBGGO.AddComponent<BoxCollider2D>();
		GameObject bonus = SlotGo("BonusTable", table.m_MainPaytableBGGO, false);
		SlotText("Title", bonus, "3 BONUS - BONUS GAME");
		SlotGo("Bg", bonus).AddComponent<SpriteRenderer>();
		SlotGo("Icon", bonus).AddComponent<SpriteRenderer>();
		GameObject pages = SlotGo("PageNoViewer", popup);
		SlotGo("Page1", pages).AddComponent<SpriteRenderer>();
		SlotGo("Page2", pages).AddComponent<SpriteRenderer>();

		GameObject icons = SlotGo("Icons", table.m_MainPaytableBGGO);
		table.m_mainPaysElements = new GameObject[] { SlotText("Title", icons, "PAYTABLE").gameObject };
		table.m_payIcons = new GameObject[7];
		for (int i = 0; i < table.m_payIcons.Length; i++)
		{
			GameObject icon = SlotGo("m_payIcons" + i, icons);
			SlotGo("icon", icon).AddComponent<SpriteRenderer>();
			SlotGo("iconbg", icon).AddComponent<SpriteRenderer>();
			if (i < table.m_payIcons.Length - 1)
			{
				SlotText("pay2", icon);
				SlotText("pay3", icon);
			}
			table.m_payIcons[i] = icon;
		}
		SlotText("Upper", icons);
		SlotText("Lower", icons);
		table.m_IconBgGO = new GameObject[0];
		table.m_payLines = new GameObject[SlotMaxPayLines];
		for (int i = 0; i < SlotMaxPayLines; i++)
			table.m_payLines[i] = SlotGo("m_payLines" + i, table.m_MainPaytableBGGO);
		table.m_bgThemeColors = new Color[SlotThemeIds.Length];
		for (int i = 0; i < SlotThemeIds.Length; i++)
			table.m_bgThemeColors[i] = Color.white;
	}

	// The game's message popup: a background and button set per GenericPopup.Theme
	static void BuildSlotGenericPopup(SlotGame slot)
	{
		slot.m_genericPopupGO = SlotGenericPopup(slot.gameObject);
	}

	// A GenericPopup with its texts and the buttons of each theme ("Theme3_Btn1" ...)
	static GameObject SlotGenericPopup(GameObject parent)
	{
		GameObject go = SlotGo("m_genericPopupGO", parent);
		GenericPopup popup = go.AddComponent<GenericPopup>();
		popup.m_titleTxtGO = SlotText("m_titleTxtGO", go).gameObject;
		popup.m_msgTxtGO = SlotText("m_msgTxtGO", go).gameObject;
		int themes = (int)GenericPopup.Theme.Total;
		popup.m_bgs = new GameObject[themes];
		popup.m_btn1Themes = new GameObject[themes];
		popup.m_btn2Themes = new GameObject[themes];
		popup.m_btn3Themes = new GameObject[themes];
		popup.m_closeBtnThemes = new GameObject[themes];
		popup.m_titleColorThemes = new Color[themes];
		popup.m_msgColorThemes = new Color[themes];
		popup.m_valueIcons = new GameObject[0];
		for (int i = 0; i < themes; i++)
		{
			string theme = "Theme" + (i + 1);
			popup.m_bgs[i] = SlotGo(theme + "_Bg", go, false);
			popup.m_btn1Themes[i] = SlotBtn(theme + "_Btn1", go, " ").gameObject;
			popup.m_btn2Themes[i] = SlotBtn(theme + "_Btn2", go, " ").gameObject;
			popup.m_btn3Themes[i] = SlotBtn(theme + "_Btn3", go, " ").gameObject;
			popup.m_closeBtnThemes[i] = SlotBtn(theme + "_CloseBtn", go, "X").gameObject;
			popup.m_titleColorThemes[i] = Color.white;
			popup.m_msgColorThemes[i] = Color.white;
		}
		return go;
	}

	// The lobby popup: what the machines are (bets, payout that sets the mega win threshold, and
	// the animation and audio properties), indexed by Theme
	static LobbyScreen BuildSlotLobbyPopup(SlotGame slot)
	{
		slot.m_lobbyPopupGO = SlotGo("m_lobbyPopupGO", slot.gameObject, false);
		LobbyScreen lobby = slot.m_lobbyPopupGO.AddComponent<LobbyScreen>();
		lobby.m_machineDetails = new MachineDetails[SlotThemeIds.Length];
		for (int i = 0; i < SlotThemeIds.Length; i++)
		{
			MachineDetails m = new MachineDetails();
			m.m_displayName = SlotThemeNames[i];
			m.m_minBet = SlotMinBetPerLine;
			m.m_maxBet = SlotMaxBetPerLine * SlotMaxPayLines;
			// A fifth of it (20,000) is a mega win: three SEVENs (1000 a line) at the lowest bet, but
			// not three BARs (100 a line) at the highest
			m.m_maxPayout = new CustomLong { m_value = 100, m_type = CustomLong.ValueType.Thousands };
			m.m_unlockBalance = new CustomLong { m_value = 25 * i, m_type = CustomLong.ValueType.Thousands };
			m.m_animAudioProperties = new MachineAnimAudioProperties();
			m.m_animAudioProperties.m_winAnimationSet = SlotWinSets[i];
			m.m_animAudioProperties.reelSpinStopAnim = SlotStopAnims[i];
			lobby.m_machineDetails[i] = m;
		}
		return lobby;
	}

	static void RegisterSlotPrefabs()
	{
		foreach (string id in SlotThemeIds)
		{
			string themeId = id;
			StandIn.RegisterPrefab("MachinePrefabs/" + themeId, () => BuildSlotMachinePrefab(themeId));
		}
		foreach (WinAnimationSet set in new[] { WinAnimationSet.Halloween, WinAnimationSet.Oriental, WinAnimationSet.Bunny_Eggs,
			WinAnimationSet.Default2, WinAnimationSet.XMas })
		{
			string path = "SlotAnimPrefabs/" + set + "/";
			StandIn.RegisterPrefab(path + "JackPotAnimGO", () => BuildSlotWinAnim("JackPotAnimGO", null, "JACKPOT!", null));
			StandIn.RegisterPrefab(path + "BigWinAnimGO", () => BuildSlotWinAnim("BigWinAnimGO", null, "BIG WIN!", null));
			StandIn.RegisterPrefab(path + "MegaWinAnimGO", () => BuildSlotWinAnim("MegaWinAnimGO", null, "MEGA WIN!", null));
		}
	}

	// A machine's assets: the reel item sprites, the reel area (3 reels, 6 x 4 units) and one
	// draw, number and disabled marker per payline
	static GameObject BuildSlotMachinePrefab(string themeId)
	{
		GameObject root = new GameObject(themeId);
		SlotAssetList assets = root.AddComponent<SlotAssetList>();
		assets.m_reelItems = new System.Collections.Generic.List<Sprite>();
		foreach (string item in SlotReelItems)
			assets.m_reelItems.Add(SlotSprite("icon_" + item));

		BuildSlotMachineDecor(themeId, assets);

		SlotReelBoundary boundary = SlotGo("SlotReelBoundary", root).AddComponent<SlotReelBoundary>();
		boundary.m_reelRect = new Rect(-3f, -2f, 6f, 4f);
		SlotGo("TopLeft", boundary.gameObject).transform.position = new Vector3(-3f, 2f, 0f);
		SlotGo("TopRight", boundary.gameObject).transform.position = new Vector3(3f, 2f, 0f);
		SlotGo("BottomLeft", boundary.gameObject).transform.position = new Vector3(-3f, -2f, 0f);
		SlotGo("BottomRight", boundary.gameObject).transform.position = new Vector3(3f, -2f, 0f);

		GameObject lines = SlotGo("PayLines", root);
		assets.m_payLinesDrawGO = new GameObject[SlotMaxPayLines];
		assets.m_payLinesNumbersGO = new GameObject[SlotMaxPayLines];
		assets.m_payLinesDisGO = new GameObject[SlotMaxPayLines];
		for (int i = 0; i < SlotMaxPayLines; i++)
		{
			assets.m_payLinesDrawGO[i] = SlotGo("PayLine" + (i + 1), lines, false);
			assets.m_payLinesDrawGO[i].AddComponent<SpriteRenderer>();
			assets.m_payLinesNumbersGO[i] = SlotGo("PayLineNo" + (i + 1), lines);
			assets.m_payLinesDisGO[i] = SlotGo("PayLineDis" + (i + 1), lines, false);
		}
		return root;
	}

	// The parts SlotGame swaps in for the machine (reel overlay, bottom part, background), with the
	// lights that ThemeSpecificHandler animates on Fun Fair and Mardi Gras
	static void BuildSlotMachineDecor(string themeId, SlotAssetList assets)
	{
		assets.m_slotReelOverlayPrefab = new GameObject("Overlay");
		assets.m_slotBtmBgPrefab = new GameObject("BtmPart");
		assets.m_slotBGPrefab = new GameObject("BG");
		if (themeId == "fun_fair")
		{
			GameObject bottomLights = SlotGo("Lights", SlotGo("BG", assets.m_slotBtmBgPrefab));
			GameObject lightsOn = SlotGo("LightsOn", assets.m_slotReelOverlayPrefab);
			SlotGo("LightsOff", assets.m_slotReelOverlayPrefab, false);
			GameObject wheelTop = SlotGo("wheelTop", SlotGo("Wheel", SlotGo("Bot", assets.m_slotBGPrefab)));
			for (int i = 0; i < 4; i++)
			{
				SlotGo("Light" + i, bottomLights, false);
				SlotGo(i.ToString(), lightsOn);
				SlotGo("Coin" + i, wheelTop, false);
			}
		}
		else if (themeId == "mardi_gras")
		{
			GameObject purple = SlotGo("PurpleLights", assets.m_slotReelOverlayPrefab);
			GameObject green = SlotGo("GreenLights", assets.m_slotReelOverlayPrefab);
			for (int i = 0; i < 4; i++)
			{
				SlotGo("Light" + i, purple);
				SlotGo("Light" + i, green);
			}
		}
	}
}
