// The lobby of the "SlotGame" scene, described for the engine stand-in: the lobby popup that
// BuildSlotLobbyPopup makes (LobbyScreen with m_machineDetails) gets its candy price per machine, one
// theme tile per machine (m_themesInfo: bet, payout, candy price, unlock level, lock, new badge,
// free-time info and the unlock panel with its buy button), its close and candy buttons, and the HUD's
// lobby button. The popup stays active from the start, as the scene holds it (the code slides it in
// and out and sends it messages after each spin); its Start loads the saved lock states.
// Also the "PopupPrefabs/MachineUnlockPopup" prefab that SlotGame shows for an unlocked machine.
using UnityEngine;

public static partial class Scenes
{
	static partial void DescribeLobby(SlotGame slot)
	{
		GameObject lobbyGO = slot.m_lobbyPopupGO;
		LobbyScreen lobby = lobbyGO.GetComponent<LobbyScreen>();
		lobbyGO.SetActive(true);
		lobbyGO.AddComponent<Animation>().clip = new AnimationClip { name = "SlideTop" };
		slot.m_lobbyBtn = SlotBtn("m_lobbyBtn", slot.gameObject, "LOBBY").gameObject;
		SlotBtn("CloseBtn", lobbyGO, "X", slot.gameObject, "OnCloseLobbyClick");
		SlotBtn("BuyCandyBtn", lobbyGO, "+", lobbyGO, "OnBuyCandyBtnClicked");
		lobby.m_lobbyTotalCandyTextGO = SlotText("m_lobbyTotalCandyTextGO", lobbyGO).gameObject;
		lobby.m_genericPopUpGO = slot.m_genericPopupGO;
		lobby.m_popupOverlay = SlotGo("m_popupOverlay", lobbyGO, false);
		lobby.m_indicator = SlotGo("m_indicator", lobbyGO);
		lobby.m_InfoCameraGO = SlotGo("m_InfoCameraGO", lobbyGO);
		lobby.m_InfoCameraGO.AddComponent<Camera>();
		SlotText("Text", SlotGo("SceneLoadMsgGO", lobbyGO, false));
		lobby.m_contentScrollArea = SlotGo("m_contentScrollArea", lobbyGO);
		lobby.m_contentScrollArea.AddComponent<UnityEngine.UI.ScrollRect>();

		lobby.m_themesInfo = new ThemeDisplayInfo[SlotThemeIds.Length];
		for (int i = 0; i < SlotThemeIds.Length; i++)
		{
			// Fun Fair is free; the others cost more candy the later they come
			lobby.m_machineDetails[i].m_priceInCandy = i == 0 ? 0 : 40 + 10 * i;
			if ((Theme)i == Theme.Trick_Or_Treat) lobby.m_machineDetails[i].m_animAudioProperties.m_bgMusic = AudioManager.MusicFile.TrickOrTreatBG;
			lobby.m_themesInfo[i] = LobbyTile(lobby, i);
		}
	}

	// A machine's tile, named after the machine: a tap on it sends OnThemeClick with its index
	static ThemeDisplayInfo LobbyTile(LobbyScreen lobby, int index)
	{
		GameObject tile = SlotGo(SlotThemeNames[index], lobby.m_contentScrollArea);
		tile.transform.localPosition = new Vector3(0f, -3f * index, 0f);
		ThemeDisplayInfo info = tile.AddComponent<ThemeDisplayInfo>();
		info.m_themeBtn = SlotBtn("m_themeBtn", tile, "", lobby.gameObject, "OnThemeClick", index.ToString()).gameObject;
		info.m_bg = SlotGo("m_bg", tile).AddComponent<SpriteRenderer>();
		info.m_logo = SlotGo("m_logo", tile).AddComponent<SpriteRenderer>();
		info.m_betInfo = SlotText("m_betInfo", tile);
		info.m_payoutInfo = SlotText("m_payoutInfo", tile);
		info.m_priceInCandy = SlotText("m_priceInCandy", tile);
		info.m_unlockBalInfo = SlotText("m_unlockBalInfo", tile);
		info.m_lockBg = SlotGo("m_lockBg", tile).AddComponent<SpriteRenderer>();
		info.m_lockIcon = SlotGo("m_lockIcon", tile).AddComponent<SpriteRenderer>();
		SlotText("Label", info.m_lockIcon.gameObject, "LOCKED");
		info.m_newBadge = SlotGo("m_newBadge", tile, false).AddComponent<SpriteRenderer>();
		SlotText("Label", info.m_newBadge.gameObject, "NEW");
		// The unlock panel slides out on a tap of a locked machine: buy it with candy
		info.m_unlockInfoGO = SlotGo("m_unlockInfoGO", tile, false);
		info.m_unlockInfoGO.AddComponent<Animation>();
		SlotBtn("BuyBtn", info.m_unlockInfoGO, "BUY", lobby.gameObject, "PurchaseTheme");
		info.m_freeTimeInfoGO = SlotGo("m_freeTimeInfoGO", tile, false);
		info.m_freeInfoBg = SlotGo("m_freeInfoBg", info.m_freeTimeInfoGO).AddComponent<SpriteRenderer>();
		info.m_freeInfoText = SlotText("m_freeInfoText", info.m_freeTimeInfoGO);
		info.m_freeInfoTimerText = SlotText("m_freeInfoTimerText", info.m_freeTimeInfoGO);
		return info;
	}

	static partial void RegisterLobbyPrefabs()
	{
		StandIn.RegisterPrefab("PopupPrefabs/MachineUnlockPopup", LobbyUnlockPopup);
	}

	// The new machine popup: one icon per machine after Fun Fair (ShowIcon(theme - 1)), its texts,
	// "play" (switch to it) and "close"; SlotGame points both buttons at itself
	static GameObject LobbyUnlockPopup()
	{
		GameObject root = new GameObject("MachineUnlockPopup");
		MachineUnlockPopup popup = root.AddComponent<MachineUnlockPopup>();
		popup.m_icons = new GameObject[SlotThemeIds.Length - 1];
		for (int i = 0; i < popup.m_icons.Length; i++)
		{
			popup.m_icons[i] = SlotGo("Icon_" + SlotThemeIds[i + 1], root, false);
			SlotText("Name", popup.m_icons[i], SlotThemeNames[i + 1]);
		}
		popup.m_titleText = SlotText("m_titleText", root);
		popup.m_msgText = SlotText("m_msgText", root);
		popup.m_msgText2 = SlotText("m_msgText2", root);
		popup.m_msgTextFooter = SlotText("m_msgTextFooter", root);
		popup.m_playBtn = SlotBtn("playbtn", root, "PLAY NOW", null, "ThemePlayNowClick");
		SlotBtn("closebtn", root, "X", null, "ThemeLaterClick");
		return root;
	}
}
