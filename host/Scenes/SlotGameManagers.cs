// The game's managers that sit in the SlotGame scene (the splash reaches them only behind null checks):
// BoosterManager (kept across loads by its own Awake), LevelManager with its level-up
// and level-info popups, AchievementsManager, BonusManager on the HUD bonus bar, ProfileManager with its
// popup. Popup buttons send their messages to SlotGame, as its handlers expect.
using UnityEngine;

public static partial class Scenes
{
	static partial void DescribeGameManagers(SlotGame slot)
	{
		new GameObject("AchievementsManager").AddComponent<AchievementsManager>();
		ManagersBooster(slot);
		ManagersLevel(slot);
		ManagersBonus(slot);
		ManagersProfile(slot);
	}

	// The booster menu: one button a multiplier (2x, 3x, 5x, 10x) with its count and glow, and "Buy"
	static void ManagersBooster(SlotGame slot)
	{
		BoosterManager booster = new GameObject("BoosterManager").AddComponent<BoosterManager>();
		booster.m_boosterMenuGO = SlotGo("m_boosterMenuGO", booster.gameObject, false);
		string[] names = { "M_2x", "M_3x", "M_5x", "M_10x" };
		booster.m_multiplierButtons = new MenuBoosterButton[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			GameObject btn = SlotBtn(names[i], booster.m_boosterMenuGO, names[i].Substring(2)).gameObject;
			booster.m_multiplierButtons[i].btn = btn;
			booster.m_multiplierButtons[i].Text = SlotText("Count", btn);
			booster.m_multiplierButtons[i].glow_prefab = SlotGo("Glow", btn, false);
		}
		booster.m_buyBoostersButtonGO = SlotBtn("m_buyBoostersButtonGO", booster.m_boosterMenuGO, "BUY").gameObject;
		slot.m_BoosterMenuBtn = SlotBtn("m_BoosterMenuBtn", slot.gameObject, "BOOST", slot.gameObject, "OnBoostMenuClick").gameObject;
	}

	static void ManagersLevel(SlotGame slot)
	{
		LevelManager level = new GameObject("LevelManager").AddComponent<LevelManager>();
		level.m_levelUpPopupGO = SlotGo("m_levelUpPopupGO", level.gameObject, false);
		foreach (string text in new[] { "LevelText", "CoinsText", "CandyText", "TierText", "UnlockText" })
		{
			SlotText(text, level.m_levelUpPopupGO);
		}
		SlotBtn("CollectBtn", level.m_levelUpPopupGO, "COLLECT", slot.gameObject, "CloseLevelUpPopup");
		level.m_levelInfoPopupGO = SlotGo("m_levelInfoPopupGO", level.gameObject, false);
		foreach (string text in new[] { "LevelText", "XPText", "TierText", "MultiplierText" })
		{
			SlotText(text, level.m_levelInfoPopupGO);
		}
		SlotBtn("CloseBtn", level.m_levelInfoPopupGO, "X", slot.gameObject, "CloseLevelInfoPopup");
		// The bar is tapped through its "Collider" child, which SlotGame disables under popups
		slot.m_levelInfoBarHUDGO = SlotGo("m_levelInfoBarHUDGO", slot.gameObject);
		SlotBtn("Collider", slot.m_levelInfoBarHUDGO, "", slot.gameObject, "DisplayLevelInfoPopup");
		SlotText("LevelText", slot.m_levelInfoBarHUDGO);
		SlotText("XPText", slot.m_levelInfoBarHUDGO);
	}

	// The HUD bonus bar: its collect button and earn-candy button, and the countdown
	static void ManagersBonus(SlotGame slot)
	{
		slot.m_bonusBarHUDGO = SlotGo("m_bonusBarHUDGO", slot.gameObject);
		slot.m_bonusBarHUDGO.AddComponent<RectTransform>();
		BonusManager bonus = slot.m_bonusBarHUDGO.AddComponent<BonusManager>();
		bonus.m_bonusCollectButtonGO = SlotBtn("CollectButton", slot.m_bonusBarHUDGO, "COLLECT").gameObject;
		bonus.m_bonusCollectButtonGO.AddComponent<Animation>().AddClip(new AnimationClip(), "CollectPushUp");
		bonus.m_candyEarButtonGO = SlotBtn("CandyEarnButton", slot.m_bonusBarHUDGO, "EARN CANDY").gameObject;
		bonus.m_timerText = SlotText("m_timerText", slot.m_bonusBarHUDGO);
	}

	static void ManagersProfile(SlotGame slot)
	{
		ProfileManager profile = new GameObject("ProfileManager").AddComponent<ProfileManager>();
		profile.m_profilePopupGO = SlotGo("m_profilePopupGO", profile.gameObject, false);
		profile.m_playerNameText = SlotText("m_playerNameText", profile.m_profilePopupGO);
		profile.m_levelText = SlotText("m_levelText", profile.m_profilePopupGO);
		SlotBtn("StatsBtn", profile.m_profilePopupGO, "STATS", slot.gameObject, "OpenStatsFromProfileMenu");
		SlotBtn("CloseBtn", profile.m_profilePopupGO, "X", slot.gameObject, "CloseProfileMenu");
	}
}
