// The developer's debug scenes, described for the engine stand-in and started by naming them on the
// command line (registered after SlotGame, so they take indices 2 and 3):
// "GameTest": GameTestScreen (IMGUI fields for spins, coins, candy, jackpots and XP, the forced-win
// toggles, Save, LoadGame and GetPrefs) and Hud (IMGUI Home back to SplashScreen);
// "Loading": Loading, which loads SlotGame additively after a second.
// Both hold the managers that the game's scenes read, as the splash scene holds them (its start screen
// left out and its managers on from the first frame); LevelManager, which GameTestScreen reads, is the
// SlotGame scene's own one.
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterDebugScenes()
	{
		StandIn.RegisterScene("GameTest", () =>
		{
			DebugManagers();
			new GameObject("LevelManager").AddComponent<LevelManager>();
			new GameObject("GameTestScreen").AddComponent<GameTestScreen>();
			new GameObject("Hud").AddComponent<Hud>();
		});
		StandIn.RegisterScene("Loading", () =>
		{
			DebugManagers();
			Loading loading = new GameObject("Loading").AddComponent<Loading>();
			loading.m_loading = SlotGo("m_loading", loading.gameObject);
			SlotText("Text", loading.m_loading, "Loading ...");
		});
	}

	// The splash scene's managers, turned on and kept at once (as InitializeGame does once the config
	// is in), without the start screen that would load the game
	static void DebugManagers()
	{
		BuildSplashScreen();
		GameObject.Find("SplashScreen").SetActive(false);
		GameObject managers = GameObject.Find("InitializeGame").GetComponent<InitializeGame>().ManagersGO;
		managers.SetActive(true);
		Object.DontDestroyOnLoad(managers);
	}
}
