// The scene and prefab descriptions for the engine stand-in (the Unity scenes are not files here).
// Index = registration order: SplashScreen 0, SlotGame 1, then the debug scenes.
// Each area of the SlotGame scene is described in a file of its own, through the partial hooks below.
using UnityEngine;

public static partial class Scenes
{
	public static void RegisterAll()
	{
		StandIn.RegisterScene("SplashScreen", BuildSplashScreen);
		StandIn.RegisterScene("SlotGame", () => { BuildSlotGame(); DescribeSlotGameAreas(GameObject.FindGameObjectWithTag("SlotGame").GetComponent<SlotGame>()); });
		RegisterSlotPrefabs();
		RegisterAreaPrefabs();
		RegisterDebugScenes();
	}

	static void DescribeSlotGameAreas(SlotGame slot)
	{
		DescribeGameManagers(slot);
		DescribeWelcome(slot);
		DescribeLobby(slot);
		DescribeMiniGames(slot);
		DescribeThemeFeatures(slot);
		DescribeDailyBonus(slot);
		DescribeStore(slot);
		DescribeMenus(slot);
		DescribeNotifications(slot);
		DescribeAdsAndRewards(slot);
		// PromoManager reports the new session in its Start: it stands after the New Year ball, which
		// listens for that from its own Start
		new GameObject("PromoManager").AddComponent<PromoManager>().m_lobbyScreenGO = slot.m_lobbyPopupGO.GetComponent<LobbyScreen>();
		DescribePromos(slot);
		DescribeSync(slot);
		DescribeOtherPopups(slot);
	}

	static void RegisterAreaPrefabs()
	{
		RegisterLobbyPrefabs();
		RegisterMiniGamePrefabs();
		RegisterThemeFeaturePrefabs();
		RegisterDailyBonusPrefabs();
		RegisterStorePrefabs();
		RegisterMenuPrefabs();
		RegisterAdsAndRewardsPrefabs();
		RegisterPromoPrefabs();
		RegisterSyncPrefabs();
		RegisterOtherPopupPrefabs();
	}

	static partial void DescribeGameManagers(SlotGame slot);
	static partial void DescribeWelcome(SlotGame slot);
	static partial void DescribeLobby(SlotGame slot);
	static partial void DescribeMiniGames(SlotGame slot);
	static partial void DescribeThemeFeatures(SlotGame slot);
	static partial void DescribeDailyBonus(SlotGame slot);
	static partial void DescribeStore(SlotGame slot);
	static partial void DescribeMenus(SlotGame slot);
	static partial void DescribeNotifications(SlotGame slot);
	static partial void DescribeAdsAndRewards(SlotGame slot);
	static partial void DescribePromos(SlotGame slot);
	static partial void DescribeSync(SlotGame slot);
	static partial void DescribeOtherPopups(SlotGame slot);
	static partial void RegisterLobbyPrefabs();
	static partial void RegisterMiniGamePrefabs();
	static partial void RegisterThemeFeaturePrefabs();
	static partial void RegisterDailyBonusPrefabs();
	static partial void RegisterStorePrefabs();
	static partial void RegisterMenuPrefabs();
	static partial void RegisterAdsAndRewardsPrefabs();
	static partial void RegisterPromoPrefabs();
	static partial void RegisterSyncPrefabs();
	static partial void RegisterOtherPopupPrefabs();
	static partial void RegisterDebugScenes();
}
