// The "SplashScreen" scene (index 0), described for the engine stand-in: the start screen, its
// season decoration, the managers that live from the first frame (GameController, ConfigManager,
// GPServicesManager, AudioManager, BranchManager), and InitializeGame with the inactive "Managers" object that it
// turns on once the config is fetched. Objects are named after the inspector field that holds them;
// what is left unset here (art, store UI) is filled by the stand-in with blank objects.
using UnityEngine;

public static partial class Scenes
{
	static void BuildSplashScreen()
	{
		GameObject Go(string name, GameObject parent, bool active = true)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			if (!active) go.SetActive(false);
			return go;
		}
		T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
		{
			return Go(name, parent, active).AddComponent<T>();
		}
		GameObject Text(string name, GameObject parent, string text = "", bool active = true)
		{
			GameObject go = Go(name, parent, active);
			go.AddComponent<TextMesh>().text = text;
			return go;
		}
		GameObject Btn(string name, GameObject parent, string label, bool active = true)
		{
			GameObject go = Go(name, parent, active);
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<BoxCollider2D>();
			go.AddComponent<Button>().m_btnTextGO = Text("Label", go, label);
			return go;
		}

		// Managers awake from the first frame: the splash reads them before InitializeGame runs
		GameObject gcGO = new GameObject("GameController");
		GameController gc = gcGO.AddComponent<GameController>();
		gc.m_rateUtils = gcGO.AddComponent<ShowFeatureUtils>();
		gc.m_promoFBLikeUtils = gcGO.AddComponent<ShowFeatureUtils>();
		gc.m_promoTwitterUtils = gcGO.AddComponent<ShowFeatureUtils>();
		gc.m_newUserCombo1Utils = gcGO.AddComponent<ShowFeatureUtils>();
		gc.m_nyJackpotPromoUtils = gcGO.AddComponent<ShowFeatureUtils>();
		Add<ConfigManager>("ConfigManager");
		Add<GPServicesManager>("GPServicesManager");
		Add<AudioManager>("AudioManager");
		Add<BranchManager>("BranchManager");

		// The start screen
		GameObject splashGO = new GameObject("SplashScreen");
		SplashScreen splash = splashGO.AddComponent<SplashScreen>();
		splash.m_splashLoginGO = Go("m_splashLoginGO", splashGO, false);
		splash.m_loginOverlayGO = Go("m_loginOverlayGO", splash.m_splashLoginGO);
		splash.m_loginOverlayGO.AddComponent<Animation>().clip = new AnimationClip { name = "LoginOverlayIn" };
		splash.m_GPLoginBtnGO = Btn("m_GPLoginBtnGO", splash.m_loginOverlayGO, "SIGN IN");
		splash.m_GPLoginBtnGO.AddComponent<Animation>();
		splash.m_LaterBtnGO = Btn("m_LaterBtnGO", splash.m_loginOverlayGO, "LATER");
		splash.m_PromoMsgGO = Go("m_PromoMsgGO", splash.m_splashLoginGO);
		Go("BG", splash.m_PromoMsgGO);
		Text("PromoMsg_1stLaunch", splash.m_PromoMsgGO, "Sign in and start with");
		Text("Coin_Value", splash.m_PromoMsgGO);
		Text("PromoMsg_2ndLaunch", splash.m_PromoMsgGO, "Welcome back! Sign in to save your progress");
		splash.m_loading = Go("m_loading", splashGO, false);
		splash.m_LoadingStatusTextGO = Text("m_LoadingStatusTextGO", splashGO);
		splash.m_d88LogoGO = Go("m_d88LogoGO", splashGO);
		splash.m_d88LogoGO.AddComponent<SpriteRenderer>();
		splash.m_popupOverlayGO = Go("m_popupOverlayGO", splashGO, false);

		// The popup shared by every message: one background and button set per GenericPopup.Theme
		splash.m_genericPopupGO = SlotGenericPopup(splashGO);

		// Holiday decoration, off outside the season
		SplashSeasonDeco deco = Add<SplashSeasonDeco>("SplashSeasonDeco");
		deco.m_christmasCelebrationGO = Go("m_christmasCelebrationGO", deco.gameObject, false);
		deco.m_xmasLightsOnGo = Go("m_xmasLightsOnGo", deco.m_christmasCelebrationGO);
		deco.m_xmasLightsOffGo = Go("m_xmasLightsOffGo", deco.m_christmasCelebrationGO, false);

		// Managers turned on (and kept across scenes) by InitializeGame once the config is fetched.
		// FyberManager comes before AdsManager, whose OnEnable hooks the Fyber events when it exists.
		GameObject managers = Go("Managers", null, false);
		Add<InitializeGame>("InitializeGame").ManagersGO = managers;
		Add<FyberManager>("FyberManager", managers);
		Add<GAManager>("GAManager", managers);
		Add<GameStatsManager>("GameStatsManager", managers);
		Add<GameSaveManager>("GameSaveManager", managers);
		Add<AdsManager>("AdsManager", managers);
		NotificationManager notifications = Add<NotificationManager>("NotificationManager", managers);
		notifications.m_androidPush = Add<PushNotificationsAndroid>("NotifyHandlersContainer", notifications.gameObject);
		PlayerDataSyncManager sync = Add<PlayerDataSyncManager>("PlayerDataSyncManager", managers);
		// The splash popup until it is destroyed with the scene; then SetGenericPopupOfSlotGame
		// takes the game's one
		sync.m_genericPopupGO = splash.m_genericPopupGO;
		sync.m_overlayGO = splash.m_popupOverlayGO;
		DescribeSyncMergePopup(sync);
		SessionMManager sessionM = Add<SessionMManager>("SessionMManager", managers);
		sessionM.gameObject.AddComponent<SessionMListenerSlots>();
		sessionM.m_SessionMGO = Go("m_SessionMGO", sessionM.gameObject, false);
		sessionM.m_SessionMGO.AddComponent<SessionM>();
		Add<StatsSliderManager>("StatsSliderManager", managers);
		Add<ShareGame>("ShareGame", managers);
		ChartBoostManager chartBoost = Add<ChartBoostManager>("ChartBoostManager", managers);
		chartBoost.gameObject.AddComponent<ChartBoostEventListener>();
		Toast toast = Add<Toast>("Toast", managers);
		toast.m_toastGO = Go("m_toastGO", toast.gameObject, false);
		Text("text", toast.m_toastGO);
		Go("bg", toast.m_toastGO).AddComponent<SpriteRenderer>();
	}
}
