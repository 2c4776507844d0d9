// The menu area of the SlotGame scene: the HUD buttons (menu, stats, achievements, leaderboards,
// profile, tutorial), the menu popup with its settings and help sub-menus, the stats screen, the
// stats slider that StatsSliderManager finds by its tag, and the tutorial with its steps.
// Buttons that the game hooks itself (SlotGame.Start, Tutorial) raise OnClick; the others send
// their message, as the scene's buttons do.
using UnityEngine;

public static partial class Scenes
{
	// The tutorial's steps; the loyalty rewards step is skipped when SessionM is not available
	static readonly string[] MenusTutorialSteps = { "Tap SPIN to spin the reels, hold it for auto spins",
		"Use + and - to change the bet and the lines", "Spins give XP: level up for coins and candy",
		"Earn loyalty rewards as you play", "Open the menu for settings, help and stats" };
	const int MenusLoyaltyStep = 3;

	static partial void DescribeMenus(SlotGame slot)
	{
		MenusHud(slot);
		MenusMenuPopup(slot);
		MenusSettings(slot);
		MenusHelp(slot);
		MenusStatScreen(slot);
		MenusStatsSlider(slot);
		MenusTutorial(slot);
	}

	static void MenusHud(SlotGame slot)
	{
		GameObject go = slot.gameObject;
		slot.m_btnMenuGO = SlotBtn("m_btnMenuGO", go, "MENU").gameObject;
		slot.m_statsBtn = SlotBtn("m_statsBtn", go, "STATS", go, "OnStatsClick", "HUD").gameObject;
		slot.m_btnAchievementsGO = SlotBtn("m_btnAchievementsGO", go, "ACHIEVEMENTS").gameObject;
		slot.m_btnAchievementsGO.AddComponent<Animation>();
		slot.m_btnLeaderBoardsGO = SlotBtn("m_btnLeaderBoardsGO", go, "LEADERBOARDS").gameObject;
		slot.m_btnLeaderBoardsGO.AddComponent<Animation>();
		slot.m_ProfileMenuBtn = SlotBtn("m_ProfileMenuBtn", go, "PROFILE").gameObject;
		slot.m_btnTutorialHUDGO = SlotBtn("m_btnTutorialHUDGO", go, "TUTORIAL", go, "OnHUDTutorialClick").gameObject;
		slot.m_btnTutorialHUDGO.AddComponent<Animation>();
		slot.m_btnTutorialHUDGO.SetActive(false);
	}

	// The menu slides in and out (its clips); sign in/out, settings, help, share, rate and remove ads
	static void MenusMenuPopup(SlotGame slot)
	{
		GameObject menu = SlotGo("m_menuPopupGO", slot.gameObject, false);
		slot.m_menuPopupGO = menu;
		Animation anim = menu.AddComponent<Animation>();
		anim.AddClip(new AnimationClip(), "MenuShow");
		anim.AddClip(new AnimationClip(), "MenuHide");
		slot.m_GPSSignInBtn = SlotBtn("m_GPSSignInBtn", menu, "Sign In").gameObject;
		slot.m_settingsBtn = SlotBtn("m_settingsBtn", menu, "SETTINGS").gameObject;
		slot.m_helpBtn = SlotBtn("m_helpBtn", menu, "HELP").gameObject;
		slot.m_shareBtn = SlotBtn("m_shareBtn", menu, "SHARE").gameObject;
		slot.m_rateUsBtn = SlotBtn("m_rateUsBtn", menu, "RATE US").gameObject;
		slot.m_RemoveAdsBtn = SlotBtn("m_RemoveAdsBtn", menu, "REMOVE ADS").gameObject;
	}

	// Each toggle shows its "Off" overlay while muted or disabled
	static void MenusSettings(SlotGame slot)
	{
		GameObject popup = SlotGo("m_settingsPopupGO", slot.gameObject, false);
		slot.m_settingsPopupGO = popup;
		SettingsPopup settings = popup.AddComponent<SettingsPopup>();
		settings.m_musicOff = MenusToggle(popup, "MusicBtn", "MUSIC", "OnMusicClick");
		settings.m_soundOff = MenusToggle(popup, "SoundBtn", "SOUND", "OnSoundClick");
		settings.m_notifOff = MenusToggle(popup, "NotificationsBtn", "NOTIFICATIONS", "OnNotificationsClick");
		settings.m_sessionMOff = MenusToggle(popup, "SessionMBtn", "LOYALTY REWARDS", "OnMPointsClick");
		settings.m_restoreBtn = SlotBtn("RestoreBtn", popup, "RESTORE PURCHASES", popup, "OnRestorePurchaseClick").gameObject;
		settings.m_restoreBtn.AddComponent<New_ButtonLogic>();
		settings.m_loadingRotator = SlotGo("LoadingRotator", popup, false);
	}

	static GameObject MenusToggle(GameObject popup, string name, string label, string message)
	{
		Button btn = SlotBtn(name, popup, label, popup, message);
		return SlotText("Off", btn.gameObject, "OFF", false).gameObject;
	}

	static void MenusHelp(SlotGame slot)
	{
		GameObject popup = SlotGo("m_helpPopupGO", slot.gameObject, false);
		slot.m_helpPopupGO = popup;
		HelpPopup help = popup.AddComponent<HelpPopup>();
		help.m_versionNo = SlotText("m_versionNo", popup);
		help.m_copyRight = SlotText("m_copyRight", popup);
		SlotBtn("TutorialBtn", popup, "TUTORIAL", popup, "OnTutorialClick");
		SlotBtn("SupportBtn", popup, "SUPPORT", popup, "OnSupportClick");
	}

	// Every TextMesh of StatScreen, named after its field
	static void MenusStatScreen(SlotGame slot)
	{
		GameObject popup = SlotGo("m_statsPopupGO", slot.gameObject, false);
		slot.m_statsPopupGO = popup;
		StatScreen stats = popup.AddComponent<StatScreen>();
		SlotText("Title", popup, "STATS");
		foreach (System.Reflection.FieldInfo field in typeof(StatScreen).GetFields())
		{
			if (field.FieldType == typeof(TextMesh))
			{
				field.SetValue(stats, SlotText(field.Name, popup));
			}
		}
		slot.m_closeStatsPopupBtn = SlotBtn("m_closeStatsPopupBtn", popup, "X").gameObject;
	}

	// The container tagged "StatsSlider" holds the slider as its first child: its text, a button
	// tagged "SliderBtn" that opens the stats and one tagged "SliderBg" that shows the next item
	static void MenusStatsSlider(SlotGame slot)
	{
		GameObject container = SlotGo("StatsSliderContainer", slot.gameObject);
		container.tag = "StatsSlider";
		GameObject slider = SlotGo("StatsSlider", container, false);
		Animation anim = slider.AddComponent<Animation>();
		foreach (string clip in new[] { "StatsEnter", "StatsEnter1", "StatsExit", "StatsExit1" })
		{
			anim.AddClip(new AnimationClip(), clip);
		}
		SlotText("SliderText", slider);
		SlotBtn("SliderBg", slider, "", slot.gameObject, "OnStatsSliderNext").tag = "SliderBg";
		SlotBtn("SliderStatsBtn", slider, "", slot.gameObject, "OnStatsClick", "StatsSlider").tag = "SliderBtn";
	}

	// The steps share one parent; each has its text, a next and a close button
	static void MenusTutorial(SlotGame slot)
	{
		GameObject go = SlotGo("m_tutorial", slot.gameObject, false);
		slot.m_tutorial = go;
		Tutorial tutorial = go.AddComponent<Tutorial>();
		tutorial.m_tutorial_1_Steps = new GameObject[MenusTutorialSteps.Length];
		for (int i = 0; i < MenusTutorialSteps.Length; i++)
		{
			GameObject step = SlotGo("Step" + (i + 1), go, false);
			SlotText("Text", step, MenusTutorialSteps[i]);
			SlotBtn("TutorialNextBtn", step, i < MenusTutorialSteps.Length - 1 ? "NEXT" : "DONE").gameObject.AddComponent<Animation>();
			SlotBtn("TutorialCloseBtn", step, "X");
			tutorial.m_tutorial_1_Steps[i] = step;
		}
		tutorial.m_loyalityRewardsIndex = MenusLoyaltyStep;
	}
}
