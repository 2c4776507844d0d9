/*
 * Runs the seasonal side games and decorations of the slot machine for the theme saved in
 * GameSaveManager. Start reads that theme, loads prefabs from Resources and looks up overlay
 * objects, mostly through Invoke calls delayed 0.1 s. After that, reportGameEvent receives spin
 * and win events and sends them to each theme's block: spider, pretzel, light shows, ferris-wheel
 * coin, gamble button, lanterns, eggs, pot of gold or turkey. Every payout writes the shared
 * m_rewardsToAdd before starting AddCoins, which turns that value into floating text. Many methods
 * are reached only by string, through Invoke, StartCoroutine(string) or the Button click target,
 * so renaming them breaks those calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One component per scene. Awake stores it in a static field, so public members such as
/// StopEggsMovement, RepositonEgg, ReportEggCollected, ReportEggHitGround and OnTurkeyTapped can be
/// called from outside through Instance.
/// </summary>
public class ThemeSpecificHandler : MonoBehaviour {

	/* @Trick&Treat(Halloween) */
	#region TrickOrTreat
	private const int SPIDER_SQUISHER_TRIGGER_SPINCOUNTER = 20;
	/// <summary>
	/// m_spiderSystemGO holds the prefab loaded from Resources. m_currentSpiderSystemGO is the
	/// scene instance that is shown, hidden and reset.
	/// </summary>
	private GameObject m_spiderSystemGO, m_currentSpiderSystemGO;
	private GameObject m_spiderGo, m_spiderWebGo;
	public GameObject m_CoinsAddTextGO;
	private LineRenderer m_spiderWebLineRenderer;
	/// <summary>
	/// Captured once, right after the spider system is instantiated. ResetSpiderSystem reuses their
	/// y and z and draws a new random x on every reset.
	/// </summary>
	private Vector3 m_spiderDefaultPos, m_spiderWebDefaultPos;
	/// <summary>
	/// m_bIsSpiderVisible stops a second spider from starting while one is on screen.
	/// m_bIsSpiderDead stops a second tap from paying twice before the reset.
	/// </summary>
	private bool m_bIsSpiderVisible, m_bIsSpiderDead;
	#endregion TrickOrTreat

	#region OkToberFest
	private GameObject m_pretzelGO;
	/// <summary>
	/// Becomes true only once the pretzel reaches grow level 5. OnPretzelTap ignores taps until
	/// then.
	/// </summary>
	private bool m_isPretzelActive;
	/// <summary>
	/// Every fifth total spin adds one grow level, and five levels activate the pretzel, so outside
	/// test mode it becomes tappable about every 25 spins.
	/// </summary>
	private const int PRETZEL_TRIGGER_SPINCOUNTER = 5;
	private GameObject m_pretzelPrefab;
	private Vector3 m_pretzelPos = new Vector3(3f, 6.3f, 0f);
	/// <summary>
	/// Seconds the grown pretzel stays tappable before ResetPretzelTimeout hides it with a fail
	/// beep.
	/// </summary>
	public int m_pretzelWaitTime = 7;
	/// <summary>
	/// Counts from 0 to 5 and is written to the animator's GrowLevel parameter on each increment.
	/// </summary>
	private int m_currentPretzelGrowLevel;
	private Animator m_pretzelAnim;
	#endregion OkToberFest

	#region FunFairThemeSpecific
	/// <summary>
	/// Filled once by setFunFairGOS. The idle coroutine picks random entries from this list, so it
	/// must not run on an empty list.
	/// </summary>
	private List<GameObject> m_funFairBottomlightsList = new List<GameObject>();
	private GameObject m_funFairOverlaylightsOn, m_funFairOverlaylightsOff;
	/// <summary>
	/// Both colour lists hold children of the LightsOn overlay. Children with even numeric names go
	/// to yellow and odd names go to orange.
	/// </summary>
	private List<GameObject> m_funFairOverlayYellowLights = new List<GameObject>();
	private List<GameObject> m_funFairOverlayOrangeLights = new List<GameObject>();
	#endregion FunFairThemeSpecific

	#region FerrisWheel
	/// <summary>
	/// Base coin values for the ferris-wheel coin. One is drawn at random and then multiplied by
	/// the level tier.
	/// </summary>
	private int[] m_ferrisWheelCoinRewardsArray = new int[] { 5, 10, 25 };
	private List<GameObject> m_ferrisWheelCoinGOlist = new List<GameObject>();
	/// <summary>
	/// Whole seconds a ferris-wheel coin waits for a tap. The tap check copies it into a float
	/// timer.
	/// </summary>
	private int m_ferrisWheelRewardDisplayTime = 7;
	/// <summary>
	/// Null whenever no coin is showing. AddCoins and the tap check compare against it by
	/// reference.
	/// </summary>
	private GameObject m_currentFerrisWheelCoinRewardGO;
	#endregion FerrisWheel

	#region MardiGras
	private List<GameObject> m_mardiGrasOverlayPurpleLights = new List<GameObject>();
	private List<GameObject> m_mardiGrasOverlayGreenLights = new List<GameObject>();
	#endregion MardiGras
	
	#region WinterCarnival
	private GameObject m_winterCarnivalSnowManHand1, m_winterCarnivalSnowManHand2;
	#endregion WinterCarnival

	#region OrientalTemple
	/// <summary>
	/// The two header lanterns that AnimateLanterns swings in mirrored directions.
	/// </summary>
	private GameObject m_orientalTempleLanter1, m_orientalTempleLanter2;
	private GameObject m_firecrackerPrefab;
	/// <summary>
	/// m_gamebleHUDBtn and m_betMaxBtn share one HUD slot. FlipGambleBtn always leaves exactly one
	/// of them active.
	/// </summary>
	public GameObject m_gamebleHUDBtn;
	public GameObject m_betMaxBtn;
	#endregion OrientalTemple

	#region LanterGame

	private GameObject m_lanternPrefab;
	/// <summary>
	/// Modulus on total spins that starts the lantern bonus game. It is drawn fresh after each
	/// trigger.
	/// </summary>
	private int m_lanternSpinTrigger;
	/// <summary>
	/// Win amount from the event that showed the gamble button. It becomes the mini game's wager.
	/// </summary>
	private int m_lastCoinWonAmount;
	#endregion LanterGame
	

	#region OpenEggGame

	private GameObject m_eggHuntInfoTextGO;
	private GameObject m_rewardHUDCounterGO;
	private GameObject m_rewardFinalGO;
	private Color m_eggHuntTextColor;
	/// <summary>
	/// Eggs needed for the final reward. It is also the number of counter slots that
	/// ReportEggCollected indexes, so m_rewardHUDCounterGO needs at least this many children.
	/// </summary>
	private int m_maxEggToGetReward = 5;
	public List<DailyBonus.Reward> m_eggHuntRewardsList = new List<DailyBonus.Reward>();
	public GameObject m_rewardAnimGO;
	public GameObject m_rewardTextPrefab;
	public Sprite m_rewardCandySprite;
	/// <summary>
	/// Session spin count at which the next egg shake happens. ShakeAndMove is started only on an
	/// exact match.
	/// </summary>
	private int m_nextEggShakeSpinTrigger;
	/// <summary>
	/// How far the right-hand restriction collider moved inward to reach the screen edge.
	/// Colliders, egg start positions and respawn positions are all adjusted by it.
	/// </summary>
	private float m_posShiftPreScreenWidth;
	/// <summary>
	/// Never reset. It only limits the "Tap!" hint to the first two eggs of the session.
	/// </summary>
	private int m_totalEggsCollectedSinceStart;
	private int m_totalEggsCollectedForFinalReward;
	private List<GameObject> m_easterMachineEggsList = new List<GameObject>(); 
	/// <summary>
	/// True from the moment the final egg appears until it is collected. While it is true,
	/// ShakeAndMove does nothing.
	/// </summary>
	public bool m_isEggHuntFinalRewardShown;
	#endregion OpenEggGame
	
	#region ST Patrick's

	private int[] m_PotOfGoldRewardCoinsArray = new int[]{10, 25, 50, 100};
	public int PotOfGoldTotalCoinsCollected
	{
		get {return m_potOfGoldTotalCoinsCollected;}
	}
	private int m_potOfGoldCoinsReward;
	/// <summary>
	/// Not a constant: Start and every trigger overwrite it. It is used as a modulus on the session
	/// spin count. For example, a trigger at spin 9 with a draw of 8 stores 17, so the next trigger
	/// is at spin 17.
	/// </summary>
	private int POT_OF_GOLD_TRIGGER_SPINCOUNTER = 10;
	/// <summary>
	/// Running total of collected pot-of-gold coins. It is kept in PlayerPrefs under the key below
	/// and paid out only on a jackpot.
	/// </summary>
	private int m_potOfGoldTotalCoinsCollected;
	private string POT_OF_GOLD_TOTAL_COINS_KEYS = "PotOfGoldCoins";

	private GameObject m_potOfGoldRewardGO;
	private GameObject m_potOfGoldInfoGO;
	/// <summary>
	/// Set while the reward coin animation runs. It blocks a new show, and collecting requires it.
	/// </summary>
	private bool m_isPotOfGoldRewardVisible;
	private GameObject m_currentPotOGoldGO;

	#endregion ST Patrick's

	#region TurkeyRoast

	public GameObject m_eggGOPrefab;
	/// <summary>
	/// Base coins for tapping the turkey, before the tier multiplier.
	/// </summary>
	private int m_turkeyTappedReward = 100;
	/// <summary>
	/// The most recently spawned turkey object. AddCoins uses it to place the text.
	/// </summary>
	private GameObject m_currentSpawnedTurkey;

	#endregion TurkeyRoast

	#region Christmas
	
	/// <summary>
	/// Christmas HUD objects. They are switched on in Start only while ConfigManager reports the
	/// Christmas period, whatever the theme.
	/// </summary>
	public GameObject m_HUDlightMainGO;
	public GameObject m_HUDlightOnGO;
	public GameObject m_HUDlightOffGO;
	public GameObject m_PromoManagerSantaGO;
	#endregion Christmas

	/// <summary>
	/// Set in Awake. If a second handler ever awakes, the static field points to the later one.
	/// </summary>
	private static ThemeSpecificHandler _instance;

	/// <summary>
	/// Doubles spider and pretzel payouts when true. It is overwritten only by
	/// StartTrickTreatSpiderGame, so the pretzel uses the flag from the most recent spider start,
	/// or true if no spider has started.
	/// </summary>
	private bool m_bTrigViaReelBonus = true;
	private int[] m_spiderRewardCoinsArray = new int[]{250, 500, 1500};
	private int[] m_pretzelRewardCoinsArray = new int[]{500, 1000};
	/// <summary>
	/// Shared payout value. AddCoins reads it before its first yield, so it must be assigned before
	/// each AddCoins call.
	/// </summary>
	private int m_rewardsToAdd;

	public delegate void BonusCoinsAddEvent(GameEventWithData eventData);

	/// <summary>
	/// Raised at the end of every reportGameEvent call with the event type and win amount, for
	/// every theme and event type.
	/// </summary>
	public BonusCoinsAddEvent OnAddBonusCoins;

	
	// Use this for initialization
	void Awake()
	{
		// Assigned in Awake so that other components can use Instance from their own Start.
		_instance = this;
	}

	/// <summary>
	/// Only one branch of the else-if chain runs for the saved theme. The spider check above it and
	/// the Christmas check below it are separate, so they can run together with any theme branch.
	/// </summary>
	void Start () 
	{
		// A Halloween window turns on the spider on any theme, not only Trick_Or_Treat, beside the
		// machine's own features.
		if((GameSaveManager.Instance.Theme == Theme.Trick_Or_Treat) || IsHalloweenPromoOn())
		{
			InitializeSpiderSystem();
		}
		if(GameSaveManager.Instance.Theme == Theme.Oktoberfest)
		{
			m_pretzelRewardCoinsArray = ConfigManager.Instance.GetPretzelRewardAmount();
			m_pretzelPrefab = Resources.Load("ThemeSpecificPrefabs/pretzel") as GameObject;	
			if(m_pretzelPrefab != null)
			{
				// The pretzel button gets this GameObject and the method name as a string, so
				// renaming OnPretzelTap breaks the tap.
				m_pretzelGO = (GameObject)Instantiate((GameObject)m_pretzelPrefab);
				m_pretzelGO.name = m_pretzelPrefab.name;
				m_pretzelGO.transform.position = m_pretzelPos;
				if(m_pretzelGO != null)
				{
					Button m_currentPretzelButton = m_pretzelGO.GetComponent<Button>();
					m_currentPretzelButton.m_onClickGO = gameObject;
					m_currentPretzelButton.m_onClickFun = "OnPretzelTap";
				}
			
				// The collider stays off so taps are ignored until ActivatePretzel turns it on
				// after five grows.
				m_pretzelGO.GetComponent<BoxCollider2D>().enabled = false;
				
				m_pretzelAnim = m_pretzelGO.GetComponent<Animator>();
			}
			else
			{
				ObsatixLogger.Log("ThemeSpecificHandler :: Couldn't find Pretzel prefab in resource folder");
			}
		}
		else if(GameSaveManager.Instance.Theme == Theme.Fun_Fair)
		{
			// The 0.1 s delay lets the slot game build its objects first. The idle animation
			// starts at 0.5 s because it needs the light lists filled by setFunFairGOS.
			Invoke("setFunFairGOS", 0.1f);
			Invoke("StartFunFairIdleAnimation", 0.5f);
		}
		else if(GameSaveManager.Instance.Theme == Theme.Mardi_Gras)
		{
			Invoke("setMardiGrasGOS", 0.1f);
			Invoke("StartMardiGrasIdleAnimation", 0.5f);
		}
		else if(GameSaveManager.Instance.Theme == Theme.Winter_Carnival)
		{
			Invoke("setWinterCarnivalGOS", 0.1f);
		}
		else if(GameSaveManager.Instance.Theme == Theme.Oriental_Temple)
		{
			Invoke("SetOrientalTempleGOS", 0.1f);
			StartCoroutine(AnimateLanterns());
			// First lantern-game modulus. The same call re-rolls it after each trigger.
			m_lanternSpinTrigger = GetSpinForLanternGameTrigger();
		}
		else if(GameSaveManager.Instance.Theme == Theme.Bunnies_And_Eggs)
		{
			Invoke("SetEasterMagicGOS", 0.1f);
			// The first egg shake comes 1 spin from now in test mode. Otherwise it comes 2 or 3
			// spins later, because the integer Random.Range excludes 4.
			m_nextEggShakeSpinTrigger = GameConstants.IsTestModeOn() ? 
											GameStatsManager.Instance.GetCurSesStats()._spinsCount + 1 : 
											GameStatsManager.Instance.GetCurSesStats()._spinsCount + UnityEngine.Random.Range(2,4);
		}
		else if(GameSaveManager.Instance.Theme == Theme.St_Patricks)
		{
			// PlayerPrefs.GetInt returns 0 when the key has never been saved, so a fresh install
			// starts with an empty pot.
			m_potOfGoldTotalCoinsCollected = PlayerPrefs.GetInt(POT_OF_GOLD_TOTAL_COINS_KEYS);
			POT_OF_GOLD_TRIGGER_SPINCOUNTER = GetPotOfGoldRandomCounter();
			Invoke("SetStPatricksDefaultsAndGOs",0.1f);
		}

		if(ConfigManager.Instance.IsChristmasPeriod())
		{
			m_HUDlightMainGO.SetActive(true);
			m_PromoManagerSantaGO.SetActive(true);
			StartCoroutine(AnimateHUDLights());
		}
	}
	
	/// <summary>
	/// The lantern list is static and survives scene loads. Clearing it lets StartLanternBonusGame
	/// see a count of zero again.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		if(GameSaveManager.Instance.Theme == Theme.Oriental_Temple)
		{
			LanternBehaviour.m_createdLanternsList.Clear();
		}
	}

	/// <summary>
	/// Runs forever. The on and off objects start opposite to each other and both flip every
	/// second, so they stay opposite.
	/// </summary>
	private IEnumerator AnimateHUDLights()
	{
		m_HUDlightOnGO.SetActive(true);
		m_HUDlightOffGO.SetActive(false);
		
		while(true)
		{
			m_HUDlightOnGO.SetActive(!m_HUDlightOnGO.activeSelf);
			m_HUDlightOffGO.SetActive(!m_HUDlightOffGO.activeSelf);
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Collects Fun Fair objects by fixed hierarchy paths. A missing path makes Find return null
	/// and throws on .gameObject.
	/// </summary>
	private void setFunFairGOS()
	{
		GameObject lightsBottomGO = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotBtmUIGO.transform.Find("BtmPart/BG/Lights").gameObject;
		
		foreach(Transform lightChild in lightsBottomGO.transform)
		{
			m_funFairBottomlightsList.Add(lightChild.gameObject);
		}
		
		m_funFairOverlaylightsOn = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotReelOverlay.transform.Find("Overlay/LightsOn").gameObject;
		
		m_funFairOverlaylightsOff = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotReelOverlay.transform.Find("Overlay/LightsOff").gameObject;
		
		foreach(Transform lightChild in m_funFairOverlaylightsOn.transform)
		{
			// Overlay light children must have integer names. A non-numeric name makes int.Parse
			// throw, and the rest of this method does not run.
			if(int.Parse(lightChild.name)%2 == 0)
			{
				m_funFairOverlayYellowLights.Add(lightChild.gameObject);
			}
			else
			{
				m_funFairOverlayOrangeLights.Add(lightChild.gameObject);
			}
		}
		
		// Iterating a Transform visits only its direct children, so each coin directly under
		// wheelTop becomes a possible reward.
		foreach(Transform top in GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotBGGO.transform.Find("BG/Bot/Wheel/wheelTop"))
		{
			m_ferrisWheelCoinGOlist.Add(top.gameObject);
		}

		GameObject ferrisWheelGO = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotBGGO.transform.Find("BG/Bot/Wheel").gameObject;
		// Despite its name, the variable holds the position. Only x changes, to the world x at 88%
		// of the screen width, so the wheel sits at the same screen fraction on any aspect ratio.
		Vector3 previousRotation = ferrisWheelGO.transform.position;
		ferrisWheelGO.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width*0.88f).x, previousRotation.y, previousRotation.z);
	}
	
	private void setMardiGrasGOS()
	{
		GameObject mardiGrasPurpleLightsGO = null;
		GameObject mardiGrasGreenLightsGO = null;

		mardiGrasPurpleLightsGO = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotReelOverlay.transform.Find("Overlay/PurpleLights").gameObject;
		mardiGrasGreenLightsGO = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotReelOverlay.transform.Find("Overlay/GreenLights").gameObject;
		
		foreach(Transform lightChild in mardiGrasPurpleLightsGO.transform)
		{
			m_mardiGrasOverlayPurpleLights.Add(lightChild.gameObject);
		}
		foreach(Transform lightChild in mardiGrasGreenLightsGO.transform)
		{
			m_mardiGrasOverlayGreenLights.Add(lightChild.gameObject);
		}
	}
	
	private void setWinterCarnivalGOS()
	{
		m_winterCarnivalSnowManHand1 = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotReelOverlay.transform.Find("Overlay/Snowman/SnowmanHandL").gameObject;
		m_winterCarnivalSnowManHand2 = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotReelOverlay.transform.Find("Overlay/Snowman/SnowmanHandR").gameObject;
	}
	
	private void SetOrientalTempleGOS()
	{
		m_firecrackerPrefab = Resources.Load("ThemeSpecificPrefabs/Firecracker") as GameObject;
		if(m_firecrackerPrefab == null)
		{
			ObsatixLogger.Log("ThemeSpecificHandler :: SetOrientalTempleGOS :: Couldn't find firecracker prefab in resource folder");
		}

		m_lanternPrefab = Resources.Load("ThemeSpecificPrefabs/LanternGO") as GameObject;
		if(m_lanternPrefab == null)
		{
			ObsatixLogger.Log("ThemeSpecificHandler :: SetOrientalTempleGOS :: Couldn't find LanernPrefab prefab in resource folder");
		}
		
		m_orientalTempleLanter1 = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotReelOverlay.transform.Find("Overlay/HeaderL/LanternGO").gameObject;
		m_orientalTempleLanter2 = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotReelOverlay.transform.Find("Overlay/HeaderR/LanternGO").gameObject;
	}

	/// <summary>
	/// Moves the egg shelf walls to the screen edges. It then shrinks the base and centre colliders
	/// and pulls the eggs inward by the same measured shift.
	/// </summary>
	private void SetEasterMagicGOS()
	{
		GameObject overlayGO = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotReelOverlay.transform.Find("Overlay").gameObject;
		Transform easterMachineEggsParent = overlayGO.transform.FindChild("EggsTop");
		
		GameObject leftCollider = overlayGO.transform.FindChild("EggLeftRestrictoinCollider").gameObject;
		GameObject rightCollider = overlayGO.transform.FindChild("EggRightRestrictoinCollider").gameObject;
		
		Vector3 leftColliderPosition = leftCollider.transform.position;
		Vector3 rightColliderPosition = rightCollider.transform.position;
		
		leftCollider.transform.position = new Vector3(Camera.main.ScreenToWorldPoint((Vector3.zero)).x, leftColliderPosition.y, leftColliderPosition.z);
		
		rightCollider.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width).x, rightColliderPosition.y, rightColliderPosition.z);
		
		// Worked example: a right collider at x 6 moved to a screen edge at x 5 gives a shift of
		// 1. The base collider then loses 1 unit of width, the centre collider loses 0.5, and each
		// egg moves 0.75 toward the centre.
		m_posShiftPreScreenWidth = rightColliderPosition.x - rightCollider.transform.position.x;

		GameObject eggTopBaseColliderGO = overlayGO.transform.FindChild("EggTopBaseCollider").gameObject;
		eggTopBaseColliderGO.GetComponent<BoxCollider2D>().size -= Vector2.right * m_posShiftPreScreenWidth;
		
		GameObject eggCentreRestrictoinColliderGO = overlayGO.transform.FindChild("EggCentreRestrictoinCollider").gameObject;
		eggCentreRestrictoinColliderGO.GetComponent<BoxCollider2D>().size -= Vector2.right * m_posShiftPreScreenWidth/2;

		if(easterMachineEggsParent != null)
		{
			foreach(Transform egg in easterMachineEggsParent)
			{
				// Eggs right of the origin move left and the others move right, so all of them
				// move inward.
				if(egg.transform.position.x > 0)
				{
					egg.transform.position -= Vector3.right * m_posShiftPreScreenWidth * .75f;
				}
				else
				{
					egg.transform.position += Vector3.right * m_posShiftPreScreenWidth * .75f;
				}

				m_easterMachineEggsList.Add(egg.gameObject);
				// The eggs become dynamic so they settle under physics. StopEggsMovement later
				// freezes the ones still on the shelf.
				egg.GetComponent<Rigidbody2D>().isKinematic = false;
			}
		}
		else
		{
			ObsatixLogger.LogError("ThemeSpecific : SetEasterMagicGOS : EggsParent not found");
		}

		m_eggHuntInfoTextGO = overlayGO.transform.FindChild("InfoText").gameObject;
		// Saves the original text colour, because "Oops!" sets it to white and "Tap!" must restore
		// it.
		m_eggHuntTextColor = m_eggHuntInfoTextGO.GetComponent<TextMesh>().color;

		m_rewardHUDCounterGO = overlayGO.transform.FindChild("EggRewardCounter").gameObject;

		m_rewardFinalGO = overlayGO.transform.FindChild("FinalRewardEgg").gameObject;
		m_rewardFinalGO.transform.FindChild("EggMain").GetComponent<Button>().m_onClickGO = this.gameObject;
	}

	/// <summary>
	/// Points the reward and info buttons at this object. It then moves the stash sprite to match
	/// the saved total loaded in Start.
	/// </summary>
	private void SetStPatricksDefaultsAndGOs()
	{
		m_potOfGoldRewardGO = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotReelOverlay.transform.Find("Overlay/RewardGO").gameObject;
		m_potOfGoldRewardGO.GetComponent<Button>().m_onClickGO = this.gameObject;

		m_potOfGoldInfoGO = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotReelOverlay.transform.Find("Overlay/PotOfGold/InfoPopup").gameObject;
		
		GameObject infoButton = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotReelOverlay.transform.Find("Overlay/PotOfGold/InfoBtn").gameObject;
		infoButton.GetComponent<Button>().m_onClickGO = this.gameObject;

		CheckAndShowCoinFillAmount();
	}

	/// <summary>
	/// Started by string so that Stop/StartCoroutine with the same name can find it. Unity stops a
	/// coroutine by name only if it was started by name.
	/// </summary>
	private void StartFunFairIdleAnimation()
	{
		StartCoroutine("AnimateFunFairIdle");
	}
	
	private void StartMardiGrasIdleAnimation()
	{
		StopCoroutine("AnimateMardiGrasWin");
		StopCoroutine("AnimateMardiGrasIdle");
		StartCoroutine("AnimateMardiGrasIdle");
	}

	public static ThemeSpecificHandler Instance
	{
		get {return _instance;}
	}
	
	
	/// <summary>
	/// Returns true only when a spider starts or the pretzel grows this call. The theme blocks are
	/// independent ifs, and the gamble button block and the OnAddBonusCoins call run for every
	/// theme.
	/// </summary>
	public bool reportGameEvent(GameEventType eventType, long winAmount = 0)
	{
		ObsatixLogger.Log("ThemeSpecificHandler::reportGameEvent() - eventType: " + eventType.ToString());
		
		bool bAnimationStarted = false;
		
		//SPIDER SQUISHER---------
		if((GameSaveManager.Instance.Theme == Theme.Trick_Or_Treat) || IsHalloweenPromoOn())
		{
			if(eventType == GameEventType.SpinStarted)
			{
				// A new divisor of 20 to 25 is drawn on each spin start, so the spider appears on
				// spins whose total is a multiple of that draw. For example, at total 60 it
				// appears when the draw is 20.
				int temp = GameConstants.IsTestModeOn() ? 3 : UnityEngine.Random.Range(SPIDER_SQUISHER_TRIGGER_SPINCOUNTER,26);
				
				if(GameStatsManager.Instance.TotalSpins % temp == 0)
				{
					// False marks a spin-triggered spider, so its payout is not doubled.
					bAnimationStarted = StartTrickTreatSpiderGame(false);
				}
				
			}
			
		}
		//---------
		
		//PRETZEL---
		if(GameSaveManager.Instance.Theme == Theme.Oktoberfest)
		{
			if(eventType == GameEventType.SpinStarted)
			{
				// Grows the pretzel on every fifth total spin, or on every spin in test mode.
				int temp = GameConstants.IsTestModeOn() ? 1 : PRETZEL_TRIGGER_SPINCOUNTER;
				if(GameStatsManager.Instance.TotalSpins % temp == 0)
				{
					AnimatePretzel();
					bAnimationStarted = true;
				}
			}
		}
		//---

		//FUN FAIR --------
		if(GameSaveManager.Instance.Theme == Theme.Fun_Fair)
		{
			if(eventType == GameEventType.Jackpot)
			{
				// Stopping before starting restarts the flash from its first round instead of
				// running two copies.
				StopCoroutine("StartFunFairJackPotAnimation");
				StartCoroutine("StartFunFairJackPotAnimation");
			}
			
			if(eventType == GameEventType.MegaWin)
			{
				StopCoroutine("StartFunFairMegaWinAnimation");
				StartCoroutine("StartFunFairMegaWinAnimation");
			}
			
			if(eventType == GameEventType.BigWin)
			{
				StopCoroutine("StartFunFairBigWinAnimation");
				StartCoroutine("StartFunFairBigWinAnimation");
			}
			
			if(eventType == GameEventType.SpinEnded)
			{
				// Offers a ferris-wheel coin when a spin ends on a multiple of 25 total spins, or
				// of 2 in test mode.
				if(GameStatsManager.Instance.TotalSpins % (GameConstants.IsTestModeOn() ? 2 : 25) == 0)
				{
					ShowFerrisWheelReward();
				}
			}
		}
		//-------
		
		//MARDI GRAS -----
		if(GameSaveManager.Instance.Theme == Theme.Mardi_Gras)
		{
			// Any large win swaps the endless idle chase for the endless win flash. The next spin
			// start brings the idle chase back through StartMardiGrasIdleAnimation, which stops
			// the win flash.
			if(eventType == GameEventType.Jackpot || eventType == GameEventType.MegaWin || eventType == GameEventType.BigWin)
			{
				StopCoroutine("AnimateMardiGrasIdle");
				StopCoroutine("AnimateMardiGrasWin");
				StartCoroutine("AnimateMardiGrasWin");
			}
			else if(eventType == GameEventType.SpinStarted)
			{
				StartMardiGrasIdleAnimation();
			}
		}
		//---
		
		//WINTER CARNIVAL ------
		if(GameSaveManager.Instance.Theme == Theme.Winter_Carnival)
		{
			if(eventType == GameEventType.Jackpot || eventType == GameEventType.MegaWin || eventType == GameEventType.BigWin)
			{
				// Jackpot and MegaWin use the HoHo voice. Only BigWin switches to Jingle.
				AudioManager.SfxFile voiceOver = AudioManager.SfxFile.XMas_HoHo;

				if(eventType == GameEventType.BigWin)
				{
					voiceOver = AudioManager.SfxFile.XMas_Jingle;
				}

				StopCoroutine("AnimateSnowMan");
				// The string overload passes the sound as the coroutine's single argument.
				StartCoroutine("AnimateSnowMan", voiceOver);	
			}
		}
		//-------
		
		//GAMBLE Mini Game ------
		if(eventType == GameEventType.Jackpot || eventType == GameEventType.MegaWin || (eventType == GameEventType.BigWin && UnityEngine.Random.Range(0,3) == 0))
		{
			// Reached on every Jackpot and MegaWin for any theme, and on one BigWin in three,
			// since Random.Range(0,3) yields 0, 1 or 2.
			StartCoroutine(FlipGambleBtn(true));
			// Converts the long through a string into an int. A win above int.MaxValue makes
			// int.Parse throw OverflowException.
			m_lastCoinWonAmount = int.Parse(winAmount.ToString());

			Dictionary<string, string> articleParams = new Dictionary<string, string>();
			articleParams.Add("EventName","BtnDisplayed");
			Flurry.logEvent("GambleBtnEvents", articleParams);
			
			if(GAManager.Instance != null && GAManager.Instance.m_googleAnalytics != null)
			{
				GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Gamble Mini Game")
	                    												  .SetEventAction("GambleBtnDisplayed"));
			}
		}
		
		// Flips back to the bet-max button on the next spin start, but only if the gamble button
		// is showing.
		if(eventType == GameEventType.SpinStarted)
		{
			if(m_gamebleHUDBtn.activeSelf)
			{
				StartCoroutine(FlipGambleBtn(false));
			}
		}
		//------
		//Oriental Temple--------
		if(GameSaveManager.Instance.Theme == Theme.Oriental_Temple)
		{
			if(eventType == GameEventType.MegaWin)
			{
				GameObject tempFireCracker = (GameObject)Instantiate(m_firecrackerPrefab);
				// One firecracker at world x -4. Its y is the negated world y of the point a
				// quarter of the way up the screen.
				Vector3 pos = new Vector3((-4f), -Camera.main.ScreenToWorldPoint((Vector3.zero + (Vector3.up * Screen.height )/4)).y, tempFireCracker.transform.position.z);
				tempFireCracker.GetComponent<FirecrackerBehaviour>().SetFirecrackerProperty(pos, true, null);
				tempFireCracker.GetComponent<FirecrackerBehaviour>().SetFireCrackerLayer(tempFireCracker, "GameAnim");
			}

			if(eventType == GameEventType.Jackpot)
			{
				GameObject tempFireCrackerLeft = (GameObject)Instantiate(m_firecrackerPrefab);
				// The jackpot uses two firecrackers at 1/7 and 6/7 of the screen width on the HUD
				// layer, with the same y rule as the MegaWin one.
				Vector3 pos = new Vector3(Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width/7).x, -Camera.main.ScreenToWorldPoint((Vector3.up * Screen.height )/4).y, tempFireCrackerLeft.transform.position.z);
				tempFireCrackerLeft.GetComponent<FirecrackerBehaviour>().SetFirecrackerProperty(pos, true, null);
				tempFireCrackerLeft.GetComponent<FirecrackerBehaviour>().SetFireCrackerLayer(tempFireCrackerLeft, "HUD");
				
				GameObject tempFireCrackerRight = (GameObject)Instantiate(m_firecrackerPrefab);
				Vector3 posRight = new Vector3(Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width * (6/7f)).x, -Camera.main.ScreenToWorldPoint((Vector3.up * Screen.height )/4).y, tempFireCrackerRight.transform.position.z);
				tempFireCrackerRight.GetComponent<FirecrackerBehaviour>().SetFirecrackerProperty(posRight, true, null);
				tempFireCrackerRight.GetComponent<FirecrackerBehaviour>().SetFireCrackerLayer(tempFireCrackerRight, "HUD");
			}

			if(eventType == GameEventType.BigWin)
			{
				StartCoroutine(AnimateLanterns());
			}

			if(eventType == GameEventType.SpinEnded)
			{
				// A multiple of the random trigger starts the lantern bonus and re-rolls the
				// trigger. Otherwise every 13th spin only swings the header lanterns. Both paths
				// play the temple music.
				if(GameStatsManager.Instance.TotalSpins % m_lanternSpinTrigger == 0)
				{
					StartCoroutine(StartLanternBonusGame());
					m_lanternSpinTrigger = GetSpinForLanternGameTrigger();
					AudioManager.Instance.PlayMusic(AudioManager.MusicFile.Match2TempleBG, false);
				}
				else if(GameStatsManager.Instance.TotalSpins % 13 == 0)
				{
					StartCoroutine(AnimateLanterns());
					AudioManager.Instance.PlayMusic(AudioManager.MusicFile.Match2TempleBG, false);
				}			
			}
		}
		//---------

		//Bunnies and Eggs --------
		if(GameSaveManager.Instance.Theme == Theme.Bunnies_And_Eggs && 
			eventType == GameEventType.SpinStarted && 
			GameStatsManager.Instance.GetCurSesStats()._spinsCount == m_nextEggShakeSpinTrigger)
		{
				// Moves the target 2 or 3 spins ahead, or 1 in test mode, before the shake starts,
				// so each matching spin starts only one shake.
				m_nextEggShakeSpinTrigger += GameConstants.IsTestModeOn() ?  1 : UnityEngine.Random.Range(2,4);
				StartCoroutine(ShakeAndMove());
		}
		//-------

		//St Patrick's Game ----
		if(GameSaveManager.Instance.Theme == Theme.St_Patricks)
		{
			int temp = GameConstants.IsTestModeOn() ? 1 : POT_OF_GOLD_TRIGGER_SPINCOUNTER; 
			// The test-mode divisor of 1 makes every spin start qualify.
			if(eventType == GameEventType.SpinStarted && GameStatsManager.Instance.GetCurSesStats()._spinsCount % temp == 0)
			{
				ShowPotOfGoldReward();
				// Stores the current spin plus 7 to 11, which becomes the next modulus.
				POT_OF_GOLD_TRIGGER_SPINCOUNTER = GameStatsManager.Instance.GetCurSesStats()._spinsCount + GetPotOfGoldRandomCounter();				
			}
			// A jackpot pays out the saved stash only when it holds coins.
			if(eventType == GameEventType.Jackpot && m_potOfGoldTotalCoinsCollected > 0)
			{
				StartCoroutine(PayOutCollectedGold());
			}

		}
		//------

		//TurkeyRoast ------
		if(GameSaveManager.Instance.Theme == Theme.Turkey_Roast && eventType == GameEventType.BigWin)
		{
			// Each BigWin in this theme spawns one turkey.
			CreateEgg();
		}
		//------

		if(OnAddBonusCoins != null)
		{
			// Listeners get every reported event, whatever the theme.
			OnAddBonusCoins(new GameEventWithData(eventType, winAmount));
		}

		return bAnimationStarted;
	}
	
	/// <summary>
	/// Places the floating "+amount" text next to whichever known object it is given, matched by
	/// reference. An unmatched object leaves the prefab's position. The text is set before the
	/// first yield, so later changes to m_rewardsToAdd do not alter it.
	/// </summary>
	private IEnumerator AddCoins (GameObject GOtoAnimateOn, Sprite candySprite = null)
	{
		GameObject TempTextGO = (GameObject)Instantiate(m_CoinsAddTextGO);
		
		if(GOtoAnimateOn == m_spiderGo)
		{
			TempTextGO.transform.position = m_spiderGo.transform.position + Vector3.up * 2f;
		}
		else if(GOtoAnimateOn == m_pretzelGO)
		{
			TempTextGO.transform.position = m_pretzelGO.transform.position + Vector3.up * 1.5f;
		}
		else if(GOtoAnimateOn == m_rewardFinalGO)
		{
			TempTextGO.transform.position = m_rewardFinalGO.transform.position + Vector3.up * 1.5f;
			// Sort order 9 keeps the text above the final reward egg.
			TempTextGO.GetComponent<CustomSortingLayer>().SortingOrder = 9;
			TempTextGO.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 9;
		}
		else if(GOtoAnimateOn == m_currentFerrisWheelCoinRewardGO)
		{
			TempTextGO.transform.position = m_currentFerrisWheelCoinRewardGO.transform.parent.position + Vector3.up * 1.8f - Vector3.right * 2f;
		}
		else if(GOtoAnimateOn == m_potOfGoldRewardGO)
		{
			TempTextGO.transform.position = GameObject.FindGameObjectWithTag("CoinSign").transform.position - Vector3.up + Vector3.right/2;
			TempTextGO.GetComponent<CustomSortingLayer>().SortingLayerName = "AlertTopmost";
		}
		else if(GOtoAnimateOn == m_currentSpawnedTurkey)
		{
			TempTextGO.transform.position = m_currentSpawnedTurkey.transform.position + Vector3.up * 2f;
		}
		
		TempTextGO.SetActive(true);
		// The shadow child gets the same text so the two stay aligned.
		TempTextGO.GetComponent<TextMesh>().text = "+" + m_rewardsToAdd.ToString();
		TempTextGO.transform.FindChild("ShadowText").GetComponent<TextMesh>().text = "+" + m_rewardsToAdd.ToString();
		TempTextGO.GetComponent<TextMesh>().color = Color.green;
		float alpha = 1.0f;
		
		TextMesh GOTextMesh = TempTextGO.GetComponent<TextMesh>();
		
		SpriteRenderer DollarSign = TempTextGO.transform.FindChild("Img").gameObject.GetComponent<SpriteRenderer>();

		if(candySprite)
		{
			DollarSign.sprite = candySprite;
		}

		// After a 0.4 s hold, alpha drops 0.025 a frame, so the fade lasts 40 frames while the
		// text rises 0.4 units.
		yield return new WaitForSeconds(0.4f);

		while(alpha > 0.0f)
		{
			alpha -= 0.025f;
			GOTextMesh.color = new Color(GOTextMesh.color.r, GOTextMesh.color.g, GOTextMesh.color.b, alpha);
			TempTextGO.transform.position  +=  Vector3.up * 0.01f;
			DollarSign.color = new Color(DollarSign.color.r, DollarSign.color.g, DollarSign.color.b, alpha);
			yield return null;
		}
		
		Destroy(TempTextGO.gameObject);
	}
	
	/// <summary>
	/// True between midnight of the start day and midnight of the end day. Both are built from the
	/// current year, so the window repeats every year.
	/// </summary>
	private bool IsHalloweenPromoOn()
	{
		DateTime ON_DATE = new DateTime(DateTime.Now.Year, 10, 15);
		DateTime OFF_DATE = new DateTime(DateTime.Now.Year, 11, 1);
		
		if(ON_DATE <= DateTime.Now && DateTime.Now <= OFF_DATE)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Loads the spider prefab and points its button at this object. If the prefab is missing, only
	/// a log is written and m_currentSpiderSystemGO stays null.
	/// </summary>
	private void InitializeSpiderSystem()
	{
		m_spiderRewardCoinsArray = ConfigManager.Instance.GetSpiderRewardAmount();
		m_spiderSystemGO = Resources.Load("ThemeSpecificPrefabs/SpiderSystem") as GameObject;
		if(m_spiderSystemGO != null)
		{
			m_currentSpiderSystemGO = Instantiate(m_spiderSystemGO, Vector3.zero, Quaternion.identity) as GameObject;
			m_currentSpiderSystemGO.name = m_spiderSystemGO.name;
			
			m_spiderGo = m_currentSpiderSystemGO.transform.FindChild("Spider").gameObject;
			m_spiderGo.GetComponent<Button>().m_onClickGO =  gameObject;
			m_spiderWebGo = m_currentSpiderSystemGO.transform.FindChild("SpiderWeb").gameObject;
			m_spiderWebLineRenderer = m_spiderWebGo.GetComponent<LineRenderer>();
			// The system stays hidden until a spider game starts. Default positions are read after
			// this, from the spawned children.
			m_currentSpiderSystemGO.SetActive(false);
			
			m_spiderDefaultPos = m_spiderGo.transform.position;
			m_spiderWebDefaultPos = m_spiderWebGo.transform.position;
		}
		else
		{
			ObsatixLogger.Log("ThemeSpecificHandler :: InitializeSpiderSystem :: Couldn't find Spider system in resource folder");
		}
	}
	
	/// <summary>
	/// Public so that other code can start a spider. Its default argument of true doubles the
	/// payout for those starts. Returns false without doing anything while a spider is visible.
	/// </summary>
	public bool StartTrickTreatSpiderGame(bool bReelBonus = true)
	{
		bool bIsStarted = false;
		if(!m_bIsSpiderVisible)
		{
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.SpiderMoving, true, true);
			
			m_bTrigViaReelBonus = bReelBonus;
			
			m_bIsSpiderDead = false;
			m_bIsSpiderVisible = true;
			m_currentSpiderSystemGO.SetActive(true);
			
			// Anchors the web line at the web object. BringSpider then updates the line's other
			// end.
			m_spiderWebLineRenderer.SetPosition(0, m_spiderWebGo.transform.position);
			
			m_currentSpiderSystemGO.SetActive(true);
			
			StopCoroutine("BringSpider");
			StartCoroutine("BringSpider");
			bIsStarted = true;
		}
		
		return bIsStarted;
	}
	
	/// <summary>
	/// Lowers the spider by growing the spring joint distance. From the reset value of 2 it jumps
	/// to 3.25, then grows 0.1 to 0.18 every 0.05 s until it passes 11, which takes about 2 to 4
	/// seconds.
	/// </summary>
	private IEnumerator BringSpider()
	{
		m_spiderWebGo.GetComponent<SpringJoint2D>().distance += 1.25f;
		
		while(m_spiderWebGo.GetComponent<SpringJoint2D>().distance <= 11)
		{
			m_spiderWebLineRenderer.SetPosition(1, m_spiderGo.transform.position);
			m_spiderWebGo.GetComponent<SpringJoint2D>().distance += UnityEngine.Random.Range(0.5f,0.9f)/5;
			yield return new WaitForSeconds(0.05f);
		}
		
		// Collapsing both ends onto one point hides the web line while the spider crawls.
		m_spiderWebLineRenderer.SetPosition(0, m_spiderWebGo.transform.position);
		m_spiderWebLineRenderer.SetPosition(1, m_spiderWebGo.transform.position);
		
		CrawlOut();
	}
	
	private void CrawlOut()
	{
		StopCoroutine("CrawlingOut");
		StartCoroutine("CrawlingOut");
	}
	
	/// <summary>
	/// Switches to scripted movement. The spider walks to four random points in x -4.5 to 4.5 and y
	/// -1.5 to 7, turns toward (-8, 0), and walks straight on until |x| reaches 9 or |y| reaches
	/// 11. It then resets.
	/// </summary>
	private IEnumerator CrawlingOut()
	{
		int m_turns = 0;
		m_spiderGo.GetComponent<Rigidbody2D>().isKinematic = true;
		m_spiderWebGo.GetComponent<SpringJoint2D>().enabled = false;
		
		m_spiderGo.GetComponent<Animator>().SetBool("Falling", false);
		
		Vector3 RandomPos = new Vector3(UnityEngine.Random.Range(-4.5f,4.5f), UnityEngine.Random.Range(-1.5f,7f));
		// The direction points from the target to the spider, so subtracting it moves the spider
		// toward the target. The -90 degrees turns the sprite to face the way it walks.
		Vector3 direction = (m_spiderGo.transform.position - RandomPos).normalized;
		float rot_z = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		
		m_spiderGo.transform.rotation = Quaternion.Euler(0f, 0f, rot_z - 90);
		
		while(Mathf.Abs(m_spiderGo.transform.position.x) < 9f && Mathf.Abs(m_spiderGo.transform.position.y) < 11f  )
		{
			if(m_turns <= 3)
			{
				// Each frame moves 1/20 of a unit. Arrival is judged on x alone, within 0.5.
				while(Mathf.Abs((m_spiderGo.transform.position.x - RandomPos.x)) > 0.5f)
				{
					m_spiderGo.transform.position -= direction/20;
					yield return null;
				}
				
				if(m_turns == 3)
				{
					RandomPos = new Vector3(-8f, 0f);
				}
				else
				{
					RandomPos = new Vector3(UnityEngine.Random.Range(-4.5f,4.5f), UnityEngine.Random.Range(-1.5f,7f));
				}
				direction = (m_spiderGo.transform.position - RandomPos).normalized;
				rot_z = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
			
				m_spiderGo.transform.rotation = Quaternion.Euler(0f, 0f, rot_z - 90);

				m_turns++;
				
				
			}
			else
			{
				m_spiderGo.transform.position -= direction/20;
			}
			
			yield return null;
		}

		ResetSpiderSystem();
	}
	
	/// <summary>
	/// No callers here; the spider's button calls it on a tap. The dead flag makes a second tap
	/// before the reset pay nothing.
	/// </summary>
	private void OnSpiderSquished()
	{
		if(!m_bIsSpiderDead)
		{
			m_bIsSpiderDead = true;
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.SpiderSquish, true);
			
			m_spiderGo.transform.FindChild("Dead").gameObject.SetActive(true);
			m_spiderGo.transform.FindChild("Alive").gameObject.SetActive(false);
			
			// Base payout of one of the config's spider amounts, doubled for a reel-bonus spider and
			// then times the tier. A 500 from a reel bonus at tier 2 gives 2000.
			int m_coinsToAdd = m_spiderRewardCoinsArray[UnityEngine.Random.Range(0, m_spiderRewardCoinsArray.Length)];
			
			if(m_bTrigViaReelBonus)
			{
				m_coinsToAdd *= 2;
			}
			m_coinsToAdd *= LevelManager.Instance.GetCoinsRewardMultiplierByTier();	

			// Stopping both movers leaves the squashed spider where it was tapped until the
			// delayed reset.
			StopCoroutine("CrawlingOut");
			StopCoroutine("BringSpider");
			
			m_spiderGo.GetComponent<Rigidbody2D>().isKinematic = true;
			m_spiderWebGo.GetComponent<SpringJoint2D>().enabled = false;
			
			m_rewardsToAdd = m_coinsToAdd;
			GameSaveManager.Instance.TotalCoins += m_rewardsToAdd;

			GameController.Instance.GameRefObject.SendMessage("UpdateTotalCoinsTextWithAnimation", m_rewardsToAdd);
			
			if(GPServicesManager.Instance != null)
			{
				GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.FreeCoinsEarned, (uint) m_rewardsToAdd);
			}
			StartCoroutine(AddCoins(m_spiderGo));
			
			// The reset runs 1.5 s after the squish. It hides the spider system, while the
			// floating text is a separate object.
			Invoke("ResetSpiderSystem", 1.5f);

			if(null != SessionMManager.Instance)
            {
                SessionMManager.Instance.LogAction("spider_squished");
                GameController.Instance.GameRefObject.SendMessage("UpdateSessionMUnclaimedACHCountWithDelay");
            }
		}
	}
	
	/// <summary>
	/// Restores the joint and physics, and moves the spider and web to a new random x from -4.5 to
	/// 4.5 so the next drop comes at a new spot. It also swaps back to the alive sprite and hides
	/// the system.
	/// </summary>
	private void ResetSpiderSystem()
	{
		m_spiderWebGo.GetComponent<SpringJoint2D>().enabled = true;
		m_spiderWebGo.GetComponent<SpringJoint2D>().distance = 2;
		m_spiderGo.GetComponent<Rigidbody2D>().isKinematic = false;
		m_spiderGo.transform.eulerAngles = Vector3.zero;
		
		float m_randomXpos = UnityEngine.Random.Range(-4.5f,4.5f);
		
		m_spiderGo.transform.position = new Vector3(m_randomXpos, m_spiderDefaultPos.y, m_spiderDefaultPos.z);
		m_spiderWebGo.transform.position = new Vector3(m_randomXpos, m_spiderWebDefaultPos.y, m_spiderWebDefaultPos.z);
		
		m_currentSpiderSystemGO.SetActive(false);
		m_bIsSpiderVisible = false;
		
		m_spiderGo.transform.FindChild("Dead").gameObject.SetActive(false);
		m_spiderGo.transform.FindChild("Alive").gameObject.SetActive(true);
		
		m_spiderGo.GetComponent<Animator>().SetBool("Falling", true);
		
		AudioManager.Instance.StopSfx(true);
		m_currentSpiderSystemGO.SetActive(false);
	}

	
	//------OKTOBERFEST
	private void AnimatePretzel()
	{
		m_pretzelAnim.SetInteger("GrowLevel", ++m_currentPretzelGrowLevel);
		
		if(m_currentPretzelGrowLevel >= 5)
		{
			m_currentPretzelGrowLevel = 0;
			ActivatePretzel();
		}
	}
	
	private void ActivatePretzel()
	{
		m_isPretzelActive = true;
		m_pretzelGO.GetComponent<BoxCollider2D>().enabled = true;
		
		AudioManager.Instance.PlaySfx(AudioManager.SfxFile.PretzelBlink, true, true);
		// Starts the countdown that OnPretzelTap cancels when the player taps in time.
		Invoke("ResetPretzelTimeout", (float)m_pretzelWaitTime);
	}
	
	private void OnPretzelTap()
	{
		if(m_isPretzelActive)
		{
			// Cancelling first keeps the timeout from playing a fail beep after a successful tap.
			CancelInvoke("ResetPretzelTimeout");
			ResetPretzel(true);
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.PretzelTap, true);
			// Pays one of the config's pretzel amounts, doubled if the last spider was a reel bonus,
			// then times the tier.
			int m_coinsToAdd = m_pretzelRewardCoinsArray[UnityEngine.Random.Range(0, m_pretzelRewardCoinsArray.Length)];
			
			if(m_bTrigViaReelBonus)
			{
				m_coinsToAdd *= 2;
			}
			m_coinsToAdd *= LevelManager.Instance.GetCoinsRewardMultiplierByTier();

			m_rewardsToAdd = m_coinsToAdd;
			GameSaveManager.Instance.TotalCoins += m_rewardsToAdd;
		
			GameController.Instance.GameRefObject.SendMessage("UpdateTotalCoinsTextWithAnimation", m_rewardsToAdd);
			
			if(GPServicesManager.Instance != null)
			{
				GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.FreeCoinsEarned, (uint) m_rewardsToAdd);
			}
			StartCoroutine(AddCoins(m_pretzelGO));

			if(null != SessionMManager.Instance)
            {
                SessionMManager.Instance.LogAction("pretzel_collected");
                GameController.Instance.GameRefObject.SendMessage("UpdateSessionMUnclaimedACHCountWithDelay");
            }
		}
	}
	
	private void ResetPretzelTimeout()
	{
		ResetPretzel(false);
	}
	
	/// <summary>
	/// Shrinking the scale to zero and turning off the collider hide the pretzel and block taps
	/// until the next grow cycle reaches 5.
	/// </summary>
	private void ResetPretzel(bool bTap = false)
	{
		if(!bTap)
		{
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.FailBeep, true);
		}
		
		m_currentPretzelGrowLevel = 0;
		m_pretzelAnim.SetInteger("GrowLevel", 0);
		m_isPretzelActive = false;
		m_pretzelGO.transform.localScale = Vector3.zero;
		m_pretzelGO.GetComponent<BoxCollider2D>().enabled = false;
	}
	//---------------
	
	#region FunFair
	
	private IEnumerator AnimateFunFairIdle()
	{
		// Each round lights two random bottom bulbs for 1 s, and the same bulb can be picked
		// twice, then turns them off for 1 s. After three rounds the used list is cleared and the
		// cycle repeats forever.
		int round = 0;
		
		List<GameObject> usedLightsList = new List<GameObject>();
		
		while(true)
		{
			while(round < 3)
			{
				for(int i = 0; i < 2; i++)
				{
					// Random.Range(0, Count) indexes the list, so this needs setFunFairGOS to have
					// filled it first.
					GameObject TempLight = m_funFairBottomlightsList[UnityEngine.Random.Range(0, m_funFairBottomlightsList.Count)];
					
					usedLightsList.Add(TempLight);
					
					TempLight.SetActive(true);
				}

				round++;
				yield return new WaitForSeconds(1f);
				
				foreach(GameObject light in usedLightsList)
				{
					light.SetActive(false);
				}
				
				yield return new WaitForSeconds(1f);
			}
			round = 0;
			usedLightsList.Clear();
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Seventeen rounds, 0.2 s apart: even rounds show LightsOn and odd rounds show LightsOff. This
	/// makes about 3.4 s of blinking, and it ends with the lights on.
	/// </summary>
	private IEnumerator StartFunFairJackPotAnimation()
	{
		int rounds = 17;
		while(rounds > 0)
		{
			if(rounds % 2 == 0)
			{
				m_funFairOverlaylightsOff.SetActive(false);
				m_funFairOverlaylightsOn.SetActive(true);
			}
			else
			{
				m_funFairOverlaylightsOff.SetActive(true);
				m_funFairOverlaylightsOn.SetActive(false);
			}
			rounds--;
			yield return new WaitForSeconds(0.2f);
		}
		m_funFairOverlaylightsOff.SetActive(false);
		m_funFairOverlaylightsOn.SetActive(true);
	}
	
	private IEnumerator StartFunFairBigWinAnimation()
	{
		// Seven rounds, 0.5 s apart, alternating yellow and orange. Afterwards both colours are
		// left on.
		int rounds = 7;
		while(rounds > 0)
		{
			if(rounds % 2 == 0)
			{
				foreach(GameObject light in m_funFairOverlayYellowLights)
				{
					light.SetActive(true);
				}
				
				foreach(GameObject light in m_funFairOverlayOrangeLights)
				{
					light.SetActive(false);
				}
			}
			else
			{
				foreach(GameObject light in m_funFairOverlayYellowLights)
				{
					light.SetActive(false);
				}
				
				foreach(GameObject light in m_funFairOverlayOrangeLights)
				{
					light.SetActive(true);
				}
			}
			
			rounds--;
			yield return new WaitForSeconds(0.5f);
		}
		
		foreach(GameObject light in m_funFairOverlayYellowLights)
		{
			light.SetActive(true);
		}
			
		foreach(GameObject light in m_funFairOverlayOrangeLights)
		{
			light.SetActive(true);
		}
	}
	
	private IEnumerator StartFunFairMegaWinAnimation()
	{
		// Four chase passes. Light pairs n and n+10 blink off for 0.05 s from 1 to 10 and back, so
		// the LightsOn children must be named "1" to "20". Each pass takes about 1 s.
		int rounds = 4;

		while(rounds > 0)
		{
			for(int i = 1; i < 11; i++)
			{
				m_funFairOverlaylightsOn.transform.FindChild( i.ToString()).gameObject.SetActive(false);
				m_funFairOverlaylightsOn.transform.FindChild((10 + i).ToString()).gameObject.SetActive(false);
			
				yield return new WaitForSeconds(0.05f);
				m_funFairOverlaylightsOn.transform.FindChild( i.ToString()).gameObject.SetActive(true);
				m_funFairOverlaylightsOn.transform.FindChild((10 + i).ToString()).gameObject.SetActive(true);
			}

			for(int i = 10; i > 0; i--)
			{
				m_funFairOverlaylightsOn.transform.FindChild( i.ToString()).gameObject.SetActive(false);
				m_funFairOverlaylightsOn.transform.FindChild((10 + i).ToString()).gameObject.SetActive(false);

				yield return new WaitForSeconds(0.05f);
				m_funFairOverlaylightsOn.transform.FindChild( i.ToString()).gameObject.SetActive(true);
				m_funFairOverlaylightsOn.transform.FindChild((10 + i).ToString()).gameObject.SetActive(true);
			}
			
			yield return null;
			rounds--;
		}
	}
	#endregion FunFair
	
	/// <summary>
	/// Hides the banner ad while the coin is up. Any coin still showing is shrunk away first, then
	/// a random coin is shown and a fresh tap check starts.
	/// </summary>
	private void ShowFerrisWheelReward()
	{
		if(AdsManager.Instance != null)
		{
			AdsManager.Instance.HideBannerAd();
		}
		
		if(m_currentFerrisWheelCoinRewardGO != null)
		{
			ChangeCurrentFerrisWheelRewardCoinStatus(false);
		}
		
		m_currentFerrisWheelCoinRewardGO = m_ferrisWheelCoinGOlist[UnityEngine.Random.Range(0, m_ferrisWheelCoinGOlist.Count)];
		ChangeCurrentFerrisWheelRewardCoinStatus(true);
		
		AudioManager.Instance.PlaySfx(AudioManager.SfxFile.SqueekyJump, true);
		StopCoroutine("CheckForFerrisWheelRewardTap");
		StartCoroutine("CheckForFerrisWheelRewardTap");
	}
	
	/// <summary>
	/// Polls for a left mouse press each frame and raycasts in 2D. Only a hit on the current coin
	/// pays. Two seconds before the timeout the coin gets one warning punch.
	/// </summary>
	private IEnumerator CheckForFerrisWheelRewardTap()
	{
		float timer = m_ferrisWheelRewardDisplayTime;
		bool warned = false;
		while(timer > 0)
		{
			if(Input.GetMouseButtonDown(0))
			{
				Ray ray =  Camera.main.ScreenPointToRay (Input.mousePosition);
	            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity);
	            
				if(hit.collider != null && hit.collider.gameObject == m_currentFerrisWheelCoinRewardGO)
				{
					AudioManager.Instance.PlaySfx(AudioManager.SfxFile.Boink, true);
					GiveFerrishWheelReward();
					break;
				}
			}
			if(timer <= 2f && !warned)
			{
				iTween.PunchScale(m_currentFerrisWheelCoinRewardGO, Vector3.one * 1.1f, 1f);
				warned = true;
			}
			timer -= Time.deltaTime;
			yield return null;
		}
		
		// A tap leaves the loop through break with time remaining, so the fail beep plays only on
		// a real timeout. The coin is hidden either way.
		if(timer <= 0)
		{
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.FailBeep, true);
		}
		
		ChangeCurrentFerrisWheelRewardCoinStatus(false);
	}
	
	/// <summary>
	/// The hide path scales the coin to zero over 1.5 s and hands it to DestroyCurrentFerrishWheel.
	/// The field is cleared at once, so a new coin can be picked before the old one finishes
	/// shrinking.
	/// </summary>
	private void ChangeCurrentFerrisWheelRewardCoinStatus(bool Show)
	{
		if(!Show)
		{
			Hashtable shrink = new Hashtable();
			shrink.Add("scale", Vector3.zero);
			shrink.Add("easetype", iTween.EaseType.easeInBounce);
			shrink.Add("time", 1.5f);
			shrink.Add("oncomplete", "DestroyCurrentFerrishWheel");
			shrink.Add("oncompleteparams", m_currentFerrisWheelCoinRewardGO);
			shrink.Add("oncompletetarget", this.gameObject);					
			
			iTween.ScaleTo(m_currentFerrisWheelCoinRewardGO, shrink);
			
			m_currentFerrisWheelCoinRewardGO = null;		
		}
		else
		{
			m_currentFerrisWheelCoinRewardGO.SetActive(Show);
			iTween.PunchScale(m_currentFerrisWheelCoinRewardGO, Vector3.one * 1.5f, 1f);
		}
	}
	
	/// <summary>
	/// Deactivates rather than destroys, so the coin can be picked again later. It also brings back
	/// the banner hidden in ShowFerrisWheelReward.
	/// </summary>
	private void DestroyCurrentFerrishWheel(GameObject coinGO)
	{
		if(AdsManager.Instance != null)
		{
			AdsManager.Instance.ShowBannerAd();
		}
		
		coinGO.SetActive(false);	
	}
	
	private void GiveFerrishWheelReward()
	{
		// Example: a draw of 25 at tier 3 gives 75 coins. Coins are added to the save at once,
		// while the HUD update and text wait 1.5 s.
		m_rewardsToAdd = m_ferrisWheelCoinRewardsArray[UnityEngine.Random.Range(0, m_ferrisWheelCoinRewardsArray.Length)] * LevelManager.Instance.GetCoinsRewardMultiplierByTier();
		DailyBonus.Reward tRew = new DailyBonus.Reward();
		tRew.Coins = m_rewardsToAdd;
		GameSaveManager.Instance.TotalCoins += m_rewardsToAdd;
		StartCoroutine(AddCoinsAndCandyToTheHUD(tRew, m_currentFerrisWheelCoinRewardGO.transform.position, 5, 4));
		StartCoroutine(AddAndShowFerrisWheelRewardText());
	}
	
	/// <summary>
	/// Updates the HUD coin total and shows "+amount" near the CoinSign-tagged object for 2 s, once
	/// the flying icons have had 1.5 s.
	/// </summary>
	private IEnumerator AddAndShowFerrisWheelRewardText()
	{
		float destroyDelay = 2f;
		
		yield return new WaitForSeconds(1.5f);
		
		GameController.Instance.GameRefObject.SendMessage("UpdateTotalCoinsTextWithAnimation", m_rewardsToAdd);
		
		GameObject rewardTextGo = Instantiate(m_rewardTextPrefab, GameObject.FindGameObjectWithTag("CoinSign").transform.position - Vector3.up + Vector3.right, Quaternion.identity) as GameObject;
		rewardTextGo.GetComponent<TextMesh>().text = "+" + m_rewardsToAdd.ToString();
		
		yield return new WaitForSeconds(destroyDelay);
		
		Destroy(rewardTextGo);
	}
	
	/// <summary>
	/// Builds one list alternating purple and green lights and switches them all off. A single lit
	/// light then chases through the list. After each pass it waits 2 to 5 s and draws a new step
	/// gap from 0.07 to 0.25 s.
	/// </summary>
	private IEnumerator AnimateMardiGrasIdle()
	{
		float randomGap = 0.08f;
		
		List<GameObject> allLightsList = new List<GameObject>();
		GameObject lastLitLight = null;
		
		for(int i = 0; i < m_mardiGrasOverlayPurpleLights.Count; i++)
		{	
			allLightsList.Add(m_mardiGrasOverlayPurpleLights[i]);
			m_mardiGrasOverlayPurpleLights[i].SetActive(false);
			
			// When there are fewer green lights than purple, the extra purple lights follow each
			// other with no green in between. Green lights past the purple count are never used.
			if(m_mardiGrasOverlayGreenLights.Count >= i + 1)
			{
				allLightsList.Add(m_mardiGrasOverlayGreenLights[i]);
				m_mardiGrasOverlayGreenLights[i].SetActive(false);
			}
		}
		
		while(true)
		{
			for(int i = 0; i < allLightsList.Count; i++)
			{
				allLightsList[i].SetActive(true);

				if(lastLitLight != null)
				{
					lastLitLight.SetActive(false);
				}

				lastLitLight = allLightsList[i];
				
				yield return new WaitForSeconds(randomGap);
			}

			lastLitLight.SetActive(false);
			randomGap = UnityEngine.Random.Range(.07f,.25f);
			
			// The integer overload of Random.Range gives whole seconds from 2 to 5.
			yield return new WaitForSeconds(UnityEngine.Random.Range(2,6));
		}
	}
	
	/// <summary>
	/// Alternates all purple and all green every 0.5 s and never ends on its own. It is stopped by
	/// name when the idle chase restarts.
	/// </summary>
	private IEnumerator AnimateMardiGrasWin()
	{
		bool turnPurpleOn = true;
		while(true)
		{
			if(turnPurpleOn)
			{
				foreach(GameObject lightGO in m_mardiGrasOverlayPurpleLights)
				{
					lightGO.SetActive(true);
				}
				foreach(GameObject lightGO in m_mardiGrasOverlayGreenLights)
				{
					lightGO.SetActive(false);
				}
				
				turnPurpleOn = false;
			}
			else
			{
				foreach(GameObject lightGO in m_mardiGrasOverlayPurpleLights)
				{
					lightGO.SetActive(false);
				}
				foreach(GameObject lightGO in m_mardiGrasOverlayGreenLights)
				{
					lightGO.SetActive(true);
				}
				
				turnPurpleOn = true;
			}
			
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	/// <summary>
	/// Waits 1 s, plays the voice, then waves both hands five times. Each wave goes from 0 to -40
	/// degrees and back in 1.5-degree steps per frame, about 54 frames. The saved starting angles
	/// are restored at the end.
	/// </summary>
	private IEnumerator AnimateSnowMan(AudioManager.SfxFile sfxFile)
	{
		int rounds = 5;
		
		yield return new WaitForSeconds(1f);
		
		if(AudioManager.Instance != null)
		{
			AudioManager.Instance.PlaySfx(sfxFile, true,false);
		}
		
		int temp = rounds;
		
		Vector3 snowManHand1Rot = m_winterCarnivalSnowManHand1.transform.eulerAngles;
		Vector3 snowManHand2Rot = m_winterCarnivalSnowManHand2.transform.eulerAngles;
		
		float rotationLimit = -40f;
		
		while(temp > 0)
		{
			float rotZ = 0;
			
			while(rotZ >= rotationLimit)
			{
				m_winterCarnivalSnowManHand1.transform.eulerAngles = new Vector3(snowManHand1Rot.x, snowManHand1Rot.y, rotZ);
				m_winterCarnivalSnowManHand2.transform.eulerAngles = new Vector3(snowManHand2Rot.x, snowManHand2Rot.y, rotZ);
				
				rotZ-=1.5f;
				
				yield return null;	
			}
			
			rotZ = rotationLimit;
			
			while(rotZ <= 0)
			{
				m_winterCarnivalSnowManHand1.transform.eulerAngles = new Vector3(snowManHand1Rot.x, snowManHand1Rot.y, rotZ);
				m_winterCarnivalSnowManHand2.transform.eulerAngles = new Vector3(snowManHand2Rot.x, snowManHand2Rot.y, rotZ);
				
				rotZ+=1.5f;
				
				yield return null;		
			}

			yield return new WaitForSeconds(0.1f);
			
			temp--;
		}
		
		m_winterCarnivalSnowManHand1.transform.eulerAngles = snowManHand1Rot;
		m_winterCarnivalSnowManHand2.transform.eulerAngles = snowManHand2Rot;
	}
	
	/// <summary>
	/// Runs only when SlotGame allows a mini-game popup. It swaps the HUD back to bet max, launches
	/// the temple mini game, and then sets the wager, so Match2TempleLogic.Instance must exist once
	/// LaunchMiniGame returns.
	/// </summary>
	private void OnGambleBtnClick()
	{
		if(GameController.Instance.GameRefObject.GetComponent<SlotGame>().CanLaunchNewPopupTask(PopUpType.MiniGame))
		{
			m_gamebleHUDBtn.SetActive(false);
			m_betMaxBtn.SetActive(true);
			m_betMaxBtn.transform.eulerAngles = Vector3.zero;
			
			GameController.Instance.GameRefObject.GetComponent<SlotGame>().LaunchMiniGame(MiniGameType.Match2Temple,0,false);
			Match2TempleLogic.Instance.WagerAmount = m_lastCoinWonAmount;

			Dictionary<string, string> articleParams = new Dictionary<string, string>();
			articleParams.Add("EventName","BtnPressed");
			Flurry.logEvent("GambleBtnEvents", articleParams);
			
			if(GAManager.Instance != null && GAManager.Instance.m_googleAnalytics != null)
			{
				GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Gamble Mini Game")
	                   												  .SetEventAction("GambleBtnPressed"));
			}
		}
	}
	
	private void OnGambleCloseBtnClick()
	{
		StartCoroutine(FlipGambleBtn(false));
		
		Dictionary<string, string> articleParams = new Dictionary<string, string>();
		articleParams.Add("EventName","CloseBtn");
		Flurry.logEvent("GambleBtnEvents", articleParams);
		
		if(GAManager.Instance != null && GAManager.Instance.m_googleAnalytics != null)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Gamble Mini Game")
                											  .SetEventAction("CloseBtnPressed"));
		}
	}
	
	/// <summary>
	/// A two-stage flip around y. The outgoing button turns from 0 to 90 degrees, the buttons swap,
	/// and the incoming one turns from 90 back to 0. Showing also starts the text pulse.
	/// </summary>
	private IEnumerator FlipGambleBtn(bool show)
	{
		if(show)
		{
			m_gamebleHUDBtn.SetActive(false);
			m_betMaxBtn.SetActive(true);
		}
		else
		{
			m_gamebleHUDBtn.SetActive(true);
			m_betMaxBtn.SetActive(false);
		}
		
		
		int rot = 0;
		while(rot < 90)
		{
			// The step is truncated to whole degrees, so the speed depends on frame rate. At 60
			// fps each frame adds 4 degrees, about 23 frames per stage.
			rot += (int) (250 * Time.deltaTime);
			
			if(show)
			{
				m_betMaxBtn.transform.eulerAngles = new Vector3(m_betMaxBtn.transform.eulerAngles.x, rot, m_betMaxBtn.transform.eulerAngles.z);
			}
			else
			{
				m_gamebleHUDBtn.transform.eulerAngles = new Vector3(m_gamebleHUDBtn.transform.eulerAngles.x, rot, m_gamebleHUDBtn.transform.eulerAngles.z);
			}
			
			yield return null;
		}
		
		if(show)
		{
			m_gamebleHUDBtn.SetActive(true);
			StopCoroutine("AnimateGambleBtn");
			StartCoroutine("AnimateGambleBtn");
			m_betMaxBtn.SetActive(false);
		}
		else
		{
			m_betMaxBtn.SetActive(true);
			m_gamebleHUDBtn.SetActive(false);
		}
		
		rot = 90;
		while(rot > 0)
		{
			rot -= (int) (250 * Time.deltaTime);
			
			if(show)
			{
				m_gamebleHUDBtn.transform.eulerAngles = new Vector3(m_gamebleHUDBtn.transform.eulerAngles.x, rot, m_gamebleHUDBtn.transform.eulerAngles.z);
			}
			else
			{
				m_betMaxBtn.transform.eulerAngles = new Vector3(m_betMaxBtn.transform.eulerAngles.x, rot, m_gamebleHUDBtn.transform.eulerAngles.z);
			}
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Replays the text animation every 3 or 4 s for as long as the gamble button is active in the
	/// hierarchy.
	/// </summary>
	private IEnumerator AnimateGambleBtn()
	{
		yield return new WaitForSeconds(0.75f);
		
		GameObject textGO = m_gamebleHUDBtn.transform.FindChild("GambleText").gameObject;
		while(m_gamebleHUDBtn.activeInHierarchy)
		{
			textGO.GetComponent<Animation>().Play();
			yield return new WaitForSeconds(UnityEngine.Random.Range(3,5));
		}
	}
	
	/// <summary>
	/// Draws a divisor of 30 to 50 total spins, or 2 in test mode.
	/// </summary>
	private int GetSpinForLanternGameTrigger()
	{
		return GameConstants.IsTestModeOn() ? 2 : UnityEngine.Random.Range(30,51);
	}
	
	/// <summary>
	/// Swings the two lanterns in opposite directions between +10 and -10 degrees five times at 0.3
	/// per frame. It then eases back to 0 at half that speed.
	/// </summary>
	private IEnumerator AnimateLanterns()
	{
		yield return new WaitForSeconds(0.2f);
		
		float rot = 0;
		for(int i = 0; i < 5; i++)
		{
			while(rot < 10)
			{
				rot += 0.3f;
				m_orientalTempleLanter1.transform.eulerAngles = Vector3.forward * rot;
				m_orientalTempleLanter2.transform.eulerAngles = Vector3.back * rot;
				yield return null;
			}

			while(rot > -10)
			{
				rot -= 0.3f;
				m_orientalTempleLanter1.transform.eulerAngles = Vector3.forward * rot;
				m_orientalTempleLanter2.transform.eulerAngles = Vector3.back * rot;
				yield return null;
			}	
		}

		while(rot < 0)
		{
			rot += 0.15f;
			m_orientalTempleLanter1.transform.eulerAngles = Vector3.forward * rot;
			m_orientalTempleLanter2.transform.eulerAngles = Vector3.back * rot;
			yield return null;
		}
	}
	
	/// <summary>
	/// Does nothing while any lanterns from an earlier run are still in the static list.
	/// </summary>
	private IEnumerator StartLanternBonusGame()
	{
		if(LanternBehaviour.GetCreatedLanternCount() == 0)
		{
			// Two lanterns make the first one start left of the screen and move right. Three make
			// it start from the right. Each later lantern takes the other side, 0.5 s apart.
			int noOfLanterns = UnityEngine.Random.Range(2,4);
			bool bshouldMoveRight = noOfLanterns == 2 ? true : false;
			
			Vector3 pos;
			
			if(!bshouldMoveRight)
			{
				pos = new Vector3(Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width + (Vector3.right * Screen.width * 0.03f)).x, UnityEngine.Random.Range(-6.5f,-2f), 0);
			}
			else
			{
				pos = new Vector3(Camera.main.ScreenToWorldPoint(-(Vector3.right * Screen.width * 0.03f)).x, UnityEngine.Random.Range(-6.5f,-2f), 0);
			}
			
			Vector3 lastPos = pos;
			
			for(int i = 0; i < noOfLanterns; i++)
			{
				GameObject tempLantern = Instantiate(m_lanternPrefab) as GameObject;
				tempLantern.name = "Lantern" + i;
				
				tempLantern.GetComponent<LanternBehaviour>().SetPositionAndStartMoving(pos, bshouldMoveRight);
				
				if(bshouldMoveRight)
				{
					// lastPos keeps the first lantern's position, so each later lantern is placed
					// 2 to 3 units below the first one's height, not below the previous one.
					pos = new Vector3(Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width  + (Vector3.right * Screen.width * 0.03f)).x, lastPos.y - UnityEngine.Random.Range(2f,3f), 0);
				}
				else
				{
					pos = new Vector3(Camera.main.ScreenToWorldPoint(-(Vector3.right * Screen.width * 0.03f)).x, lastPos.y - UnityEngine.Random.Range(2f,3f), 0);
				}
				
				bshouldMoveRight = !bshouldMoveRight;
				
				yield return new WaitForSeconds(0.5f);
			}
		}
	}
	
	/// <summary>
	/// Picks a side at random and finds the egg on that side nearest the centre. It shakes that
	/// egg, unfreezes that side, pushes the egg outward, and after 0.75 to 1.5 s freezes the eggs
	/// still on the shelf.
	/// </summary>
	private IEnumerator ShakeAndMove()
	{
		if(!m_isEggHuntFinalRewardShown)
		{
			
			bool MoveRightSideEgg = UnityEngine.Random.Range(0,2) == 0 ? true : false;
			
			List<float> EggPosXList = new List<float>();
			foreach(GameObject egg in m_easterMachineEggsList)
			{
				EggPosXList.Add(egg.transform.position.x);
			}
			
			// The search starts at ±10, so any egg on the chosen side with |x| below 10 replaces
			// it.
			float innnerMostPosX = MoveRightSideEgg ? 10 : -10;
			
			foreach(float posX in EggPosXList)
			{
				if(MoveRightSideEgg)
				{
					if(posX > 0 && posX < innnerMostPosX)
					{
						innnerMostPosX = posX;
					}
				}
				else
				{
					if(posX < 0 && posX > innnerMostPosX)
					{
						innnerMostPosX = posX;
					}
				}
			}
			
			// Positions were copied in list order in the same frame, so the first exact match
			// gives the index of the chosen egg.
			int InnerEggIndex = EggPosXList.IndexOf(innnerMostPosX);
			
			GameObject eggToMove = m_easterMachineEggsList[InnerEggIndex];
			
			float bounceDuration = 0.5f;
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.SqueekyJump,true);
			
			iTween.ShakePosition(eggToMove,Vector3.up/5, bounceDuration);
			yield return new WaitForSeconds(bounceDuration);
			
			// Only eggs on the egg's own side become dynamic, so the other side stays still.
			if(eggToMove.transform.position.x > 0)
			{
				foreach(GameObject egg in m_easterMachineEggsList)
				{
					if(egg.transform.position.x > 0)
					{
						egg.GetComponent<Rigidbody2D>().isKinematic = false;
					}
				}
				
				eggToMove.GetComponent<Rigidbody2D>().AddForce(Vector2.right, ForceMode2D.Impulse);
			}
			else
			{
				foreach(GameObject egg in m_easterMachineEggsList)
				{
					if(egg.transform.position.x < 0)
					{
						egg.GetComponent<Rigidbody2D>().isKinematic = false;
					}
				}
				
				eggToMove.GetComponent<Rigidbody2D>().AddForce(-Vector2.right, ForceMode2D.Impulse);
			}
			
			// Gives the pushed egg time to roll before the freeze. Eggs that fell off stay
			// dynamic.
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.75f,1.5f));
			StopEggsMovement();			
		}
		else
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// Freezes only eggs whose local y is at least 4.25, which is the shelf height. Eggs that
	/// dropped below keep falling.
	/// </summary>
	public void StopEggsMovement()
	{
		foreach(GameObject egg in m_easterMachineEggsList)
		{
			if(egg.transform.localPosition.y >= 4.25f)
			{
				egg.GetComponent<Rigidbody2D>().isKinematic = true;
			}
		}
	}
	
	/// <summary>
	/// Shows "Tap!" only while fewer than two eggs have been collected this session. It sits beside
	/// the egg on its outer side, and each call restarts the 1 s hide timer.
	/// </summary>
	public void DisplayTapInfoText(GameObject eggGo)
	{
		if(m_totalEggsCollectedSinceStart < 2)
		{	
			m_eggHuntInfoTextGO.SetActive(true);
			m_eggHuntInfoTextGO.GetComponent<TextMesh>().text = "Tap!";
			m_eggHuntInfoTextGO.GetComponent<TextMesh>().color = m_eggHuntTextColor;
			
			if(eggGo.transform.position.x > 0)
			{
				m_eggHuntInfoTextGO.transform.position = eggGo.transform.position + Vector3.up/2 + Vector3.right/2;
			}
			else
			{
				m_eggHuntInfoTextGO.transform.position = eggGo.transform.position + Vector3.up/2 + Vector3.left/2;
			}
			
			CancelInvoke("DisableInfoText");
			Invoke("DisableInfoText", 1.0f);
		}
	}
	
	private void DisableInfoText()
	{
		m_eggHuntInfoTextGO.SetActive(false);
	}
	
	/// <summary>
	/// Marks the egg as repositioning, plays its reactivate animation and tilts it by a
	/// whole-number angle from -20 to 19. It puts it back on its side's shelf, inset by half the
	/// screen shift, and pushes it outward with impulse 2.
	/// </summary>
	public void RepositonEgg(GameObject Egg)
	{
		Egg.GetComponent<EasterEggBehaviour>().m_isRepositioning = true;
		
		Egg.GetComponent<Animator>().SetTrigger("Reactivate");
		Egg.transform.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-20, 20));
		
		if(Egg.transform.position.x > 0)
		{
			foreach(GameObject eggGO in m_easterMachineEggsList)
			{
				if(eggGO.transform.position.x > 0)
				{
					eggGO.GetComponent<Rigidbody2D>().isKinematic = false;
				}
			}
			
			// Example: a shift of 1 places the egg at local x 2.1 and y 4.4.
			Egg.transform.localPosition= new Vector3(2.6f - m_posShiftPreScreenWidth/2,4.4f, Egg.transform.localPosition.z);
			Egg.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 2f, ForceMode2D.Impulse);
		}
		
		else
		{
			foreach(GameObject eggGO in m_easterMachineEggsList)
			{
				if(eggGO.transform.position.x <= 0)
				{
					eggGO.GetComponent<Rigidbody2D>().isKinematic = false;
				}
			}
			
			Egg.transform.localPosition= new Vector3(-2.6f + m_posShiftPreScreenWidth/2,4.4f, Egg.transform.localPosition.z);
			Egg.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 2f, ForceMode2D.Impulse);
		}
	}

	/// <summary>
	/// Increments both counters and fills the next HUD slot with the collected egg's sprite. On the
	/// fifth egg the final counter resets to 0 and the final reward appears.
	/// </summary>
	public void ReportEggCollected(GameObject Egg)
	{
		m_totalEggsCollectedSinceStart++;
		m_totalEggsCollectedForFinalReward++;
		
		// The slot index is the count minus one. For example, the third egg lights child 2.
		GameObject rewardImgGO = m_rewardHUDCounterGO.transform.GetChild(m_totalEggsCollectedForFinalReward-1).GetChild(0).gameObject;
		
		rewardImgGO.SetActive(true);		
		
		rewardImgGO.GetComponent<SpriteRenderer>().sprite = Egg.GetComponent<SpriteRenderer>().sprite;
		
		if(m_totalEggsCollectedForFinalReward >= m_maxEggToGetReward)
		{
			m_totalEggsCollectedForFinalReward = 0;
			ShowFinalEggReward();
		}
	}
	
	private void ResetRewardCounterGO()
	{
		foreach(Transform eggCounter in m_rewardHUDCounterGO.transform)
		{
			eggCounter.GetChild(0).gameObject.SetActive(false);
		}
	}
	
	private void ShowFinalEggReward()
	{
		m_isEggHuntFinalRewardShown = true;
		
		m_rewardFinalGO.SetActive(true);
		
		m_rewardFinalGO.transform.FindChild("RewardText").gameObject.SetActive(true);
		
		AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameOverWin, true);
	}
	
	/// <summary>
	/// No callers here; the final egg's button calls it. Coins take priority when a reward has both
	/// coins and candy. Coins are multiplied by the coin tier factor and candy by the low candy
	/// tier factor.
	/// </summary>
	private void OnFinalRewardCollect()
	{
		// With an empty rewards list the draw is 0, and the index lookup throws
		// ArgumentOutOfRangeException.
		DailyBonus.Reward tempReward = m_eggHuntRewardsList[UnityEngine.Random.Range(0, m_eggHuntRewardsList.Count)];
		
		if(tempReward.Coins > 0)
		{
			m_rewardsToAdd = tempReward.Coins;
			m_rewardsToAdd *= LevelManager.Instance.GetCoinsRewardMultiplierByTier();

			GameSaveManager.Instance.TotalCoins += m_rewardsToAdd;
			
			GameController.Instance.GameRefObject.SendMessage("UpdateTotalCoinsTextWithAnimation", m_rewardsToAdd);
			
			if(GPServicesManager.Instance != null)
			{
				GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.FreeCoinsEarned, (uint) m_rewardsToAdd);
			}
			
			StartCoroutine(AddCoins(m_rewardFinalGO));
		}
		else if(tempReward.Candy > 0)
		{
			m_rewardsToAdd = tempReward.Candy;
			m_rewardsToAdd *= LevelManager.Instance.GetCandyRewardMultiplierByTierLow();

			GameSaveManager.Instance.TotalCandy += m_rewardsToAdd;
			
			GameController.Instance.GameRefObject.SendMessage("UpdateTotalCandyTextWithAnimation", m_rewardsToAdd);
			StartCoroutine(AddCoins(m_rewardFinalGO, m_rewardCandySprite));

			if(null != GameStatsManager.Instance)
			{
				GameStatsManager.Instance.UpdateCandyEarned(m_rewardsToAdd);
			}
		}
		
		// Receives the unmultiplied reward. The fly-in only checks whether each currency is above
		// zero, so the number of icons is fixed.
		StartCoroutine(AddCoinsAndCandyToTheHUD(tempReward,
												m_rewardFinalGO.transform.FindChild("EggMain").transform.position,
												5,10));
		
		
		AudioManager.Instance.PlaySfx(AudioManager.SfxFile.EggCrack, true);
		m_rewardFinalGO.transform.FindChild("EggMain").GetChild(0).GetComponent<Animator>().SetTrigger("Crack");
		
		m_rewardFinalGO.transform.FindChild("RewardText").gameObject.SetActive(false);
		
		// Clearing the flag lets egg shakes resume at once. Hiding the final egg waits 1 s so the
		// crack animation can play.
		m_isEggHuntFinalRewardShown = false;
		Invoke("DisableFinalRewardGO", 1f);
		
		ResetRewardCounterGO();
	}
	
	/// <summary>
	/// Spawns Steps flying icons, 0.1 s apart, for each currency above zero, all with the given
	/// speed. Amounts do not change the number of icons.
	/// </summary>
	private IEnumerator AddCoinsAndCandyToTheHUD(DailyBonus.Reward Reward, Vector3 TargetPos, int Steps, int Speed)
	{
		int steps = Steps;
		while(steps > 0)
		{
			if(Reward.Coins > 0)
			{
				GameObject TempRewardGO = Instantiate(m_rewardAnimGO, TargetPos, Quaternion.identity) as GameObject;
				
				AnimationRewardBehaviour temp = TempRewardGO.GetComponent<AnimationRewardBehaviour>();
				
				temp.speed = Speed;
				temp.m_useLerp = true;
			}
			if(Reward.Candy > 0)
			{
				GameObject TempRewardGO = Instantiate(m_rewardAnimGO, TargetPos, Quaternion.identity) as GameObject;
				
				AnimationRewardBehaviour temp = TempRewardGO.GetComponent<AnimationRewardBehaviour>();
				
				temp.speed = Speed;
				temp.m_useLerp = true;
				temp.UseImage(AnimationRewardBehaviour.ItemType.Candy);
			}
			steps -= 1;
			yield return new WaitForSeconds(0.1f);
		}
		
		yield return new WaitForSeconds(0.5f);
	}
	
	private void DisableFinalRewardGO()
	{
		m_rewardFinalGO.SetActive(false);
	}
	
	/// <summary>
	/// Shows a white "Oops!" on the inner side of the fallen egg, unlike the outward "Tap!" hint,
	/// and restarts the 1 s hide timer. It has no session limit.
	/// </summary>
	public void ReportEggHitGround(GameObject Egg)
	{
		m_eggHuntInfoTextGO.SetActive(true);
		m_eggHuntInfoTextGO.GetComponent<TextMesh>().text = "Oops!";
		m_eggHuntInfoTextGO.GetComponent<TextMesh>().color = Color.white;
		
		if(Egg.transform.position.x > 0)
		{
			m_eggHuntInfoTextGO.transform.position = Egg.transform.position + Vector3.up/2 + Vector3.left;
		}
		else
		{
			m_eggHuntInfoTextGO.transform.position = Egg.transform.position + Vector3.up/2 + Vector3.right;
		}
		
		CancelInvoke("DisableInfoText");
		Invoke("DisableInfoText", 1.0f);
	}
	
	#region St Patrick's Methods

	private int GetPotOfGoldRandomCounter()
	{
		return UnityEngine.Random.Range(7,12);
	}

	/// <summary>
	/// The theme check repeats the caller's. Triggers while a reward is visible are dropped rather
	/// than queued.
	/// </summary>
	private void ShowPotOfGoldReward()
	{
		if(GameSaveManager.Instance.Theme == Theme.St_Patricks && !m_isPotOfGoldRewardVisible)
		{
			// The result is multiplied by the tier.
			m_potOfGoldCoinsReward = (m_PotOfGoldRewardCoinsArray[UnityEngine.Random.Range(0, m_PotOfGoldRewardCoinsArray.Length)])*
				LevelManager.Instance.GetCoinsRewardMultiplierByTier();
			StartCoroutine("ShowPotOfGoldRewardCR");
		}
	}

	/// <summary>
	/// Started by name so OnPotOfGoldRewardCollect can stop it. It plays the entry animation, waits
	/// for three full rotation plays, and then hides the reward uncollected.
	/// </summary>
	private IEnumerator ShowPotOfGoldRewardCR()
	{
		m_isPotOfGoldRewardVisible = true;
		
		m_potOfGoldRewardGO.transform.FindChild("Value").GetComponent<TextMesh>().text = "+" + m_potOfGoldCoinsReward.ToString();
		
		m_potOfGoldRewardGO.GetComponent<Animation>().Play("RewardEntryAnim");
		yield return new WaitForSeconds(m_potOfGoldRewardGO.GetComponent<Animation>().GetClip("RewardEntryAnim").length);
		
		m_potOfGoldRewardGO.transform.FindChild("MushroomMain").GetComponent<Animation>().Play();
		
		for(int i = 0; i < 3; i ++)
		{
			m_potOfGoldRewardGO.GetComponent<Animation>().Play("RewardRotateAnim");
			
			while(m_potOfGoldRewardGO.GetComponent<Animation>().isPlaying)
			{
				yield return null;	
			}
		}
		
		StartCoroutine(StopAndHideCoinAnim(false));
	} 

	/// <summary>
	/// Adds the reward to the persisted stash, not to the coin balance, and saves it at once. A tap
	/// with nothing pending only shakes the mushroom.
	/// </summary>
	private void OnPotOfGoldRewardCollect()
	{
		if(m_potOfGoldCoinsReward > 0 && m_isPotOfGoldRewardVisible)
		{
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameNormalWin, true);

			StopCoroutine("ShowPotOfGoldRewardCR");
			StartCoroutine(StopAndHideCoinAnim(true));
			// The total grows here, and the jackpot payout moves it into the balance later.
			m_potOfGoldTotalCoinsCollected += m_potOfGoldCoinsReward;
			m_potOfGoldCoinsReward = 0;
			
			PlayerPrefs.SetInt(POT_OF_GOLD_TOTAL_COINS_KEYS, m_potOfGoldTotalCoinsCollected);
		}
		else
		{
			iTween.ShakeRotation(m_potOfGoldRewardGO.transform.FindChild("MushroomMain/Image").gameObject, Vector3.forward * 15f, 0.5f);

			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.SqueekyJump, true);
		}
	}

	/// <summary>
	/// Maps the stash total to one of six stash heights, from -0.3 for empty to 0.2, using
	/// thresholds scaled by tier. For example, at tier 2 a total of 450 is above 400 but not above
	/// 1000, so the stash sits at 0.
	/// </summary>
	private void CheckAndShowCoinFillAmount()
	{
		Vector3 fillPoint = -(Vector3.up * 0.3f);

		if(m_potOfGoldTotalCoinsCollected > 1000 * LevelManager.Instance.GetCoinsRewardMultiplierByTier())
		{
			fillPoint = Vector3.up * 0.2f;
		}
		else if(m_potOfGoldTotalCoinsCollected > 500 * LevelManager.Instance.GetCoinsRewardMultiplierByTier())
		{
			fillPoint = Vector3.up * 0.1f;
		}
		else if(m_potOfGoldTotalCoinsCollected > 200 * LevelManager.Instance.GetCoinsRewardMultiplierByTier())
		{
			fillPoint = Vector3.zero;
		}
		else if(m_potOfGoldTotalCoinsCollected > 100 * LevelManager.Instance.GetCoinsRewardMultiplierByTier())
		{
			fillPoint = -(Vector3.up * 0.1f);
		}
		else if(m_potOfGoldTotalCoinsCollected > 0)
		{
			fillPoint = -(Vector3.up * 0.2f);
		}

		GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_slotReelOverlay.transform.
			Find("Overlay/PotOfGold/PotGO/FillGO/Stash").localPosition = fillPoint;
	}

	/// <summary>
	/// The uncollected path plays the entry clip backwards. Speed -1 starts from the clip's end,
	/// and speed and time are restored afterwards. The collected path plays the collect clip, the
	/// coin sound, the value fade and a fill refresh. Either way the visible flag clears only at
	/// the end.
	/// </summary>
	private IEnumerator StopAndHideCoinAnim(bool bIsCollected)
	{
		m_potOfGoldRewardGO.transform.FindChild("MushroomMain").GetComponent<Animation>().Stop();
		
		if(!bIsCollected)
		{
			// Reversing a clip needs both the negative speed and time set to the clip length, or
			// playback starts at the end and stops at once.
			AnimationState anim = m_potOfGoldRewardGO.GetComponent<Animation>()["RewardEntryAnim"];
			anim.speed = -1;
			anim.time = anim.length;
			
			m_potOfGoldRewardGO.GetComponent<Animation>().Play("RewardEntryAnim");
			yield return new WaitForSeconds(m_potOfGoldRewardGO.GetComponent<Animation>().GetClip("RewardEntryAnim").length);
			
			anim.speed = 1;
			anim.time = 0;
			m_potOfGoldRewardGO.GetComponent<Animation>().Stop();
		}
		else
		{
			m_potOfGoldRewardGO.GetComponent<Animation>().Play("RewardCollectAnim");
			yield return new WaitForSeconds(m_potOfGoldRewardGO.GetComponent<Animation>().GetClip("RewardCollectAnim").length + 0.2f);

			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.CoinDropping, true);

			StartCoroutine(AnimateAndShowReward(m_potOfGoldCoinsReward));
			CheckAndShowCoinFillAmount();
		}
		
		m_isPotOfGoldRewardVisible = false;
	}
	
	/// <summary>
	/// The amount argument is not read; the Value text set when the reward was shown is what fades.
	/// After a 1 s hold it fades at 2 alpha per second while rising 2 units per second. Its colour
	/// and position are then restored for reuse.
	/// </summary>
	private IEnumerator AnimateAndShowReward(int rewardAmount)
	{
		GameObject valueGO = m_potOfGoldRewardGO.transform.FindChild("Value").gameObject;
		
		Color valueColor = valueGO.GetComponent<TextMesh>().color;
		
		Vector3 valuePosition = valueGO.transform.position;
		
		float alpha = 1;
		
		valueGO.SetActive(true);	

		yield return new WaitForSeconds(1f);
		while(alpha > 0)
		{
			alpha -= 2 * Time.deltaTime;
			valueGO.GetComponent<TextMesh>().color = new Color(valueColor.r, valueColor.g, valueColor.b, alpha);
			valueGO.transform.position  +=  Vector3.up * 2 * Time.deltaTime;
			yield return null;
		}
		
		valueGO.SetActive(false);

		valueGO.GetComponent<TextMesh>().color = valueColor;
		valueGO.transform.position = valuePosition;
	}



	/// <summary>
	/// Turns on the pot's particles and waits SlotGame's delay for the current slot animation, so
	/// the popup opens after the jackpot animation.
	/// </summary>
	private IEnumerator PayOutCollectedGold()
	{
		AudioManager.Instance.PlaySfx(AudioManager.SfxFile.Fireworks1, true);
		GameObject potGO = GameController.Instance.GameRefObject.GetComponent<SlotGame>().
			m_slotReelOverlay.transform.Find("Overlay/PotOfGold").gameObject;
		
		potGO.transform.FindChild("Particle").gameObject.SetActive(true);

		yield return new WaitForSeconds(GameController.Instance.GameRefObject.GetComponent<SlotGame>().GetDelayForCurrentSlotAnim());
		
		ShowPopOGoldPopup();
	}

	/// <summary>
	/// Loads the popup prefab on every call. SlotGame is told about the popup before it is created,
	/// and the popup shows the stash total as it is now.
	/// </summary>
	public void ShowPopOGoldPopup()
	{	
		GameObject potOGoldPrefab = Resources.Load("PopupPrefabs/PotOGoldPayoutPopup") as GameObject;
		
		if(potOGoldPrefab == null)
		{
			Debug.Log("ThemeSpecificHandler :: ShowPouOGoldPopup :: PotOGold Popup prefab not found");
		}
		else
		{
			GameController.Instance.GameRefObject.GetComponent<SlotGame>().OnShowPotOGoldPopup();
			m_currentPotOGoldGO = Instantiate(potOGoldPrefab, potOGoldPrefab.transform.position, Quaternion.identity) as GameObject;

			m_currentPotOGoldGO.transform.FindChild("CollectBtn").GetComponent<Button>().m_onClickGO = gameObject;

			m_currentPotOGoldGO.transform.Find("Info/Quantity").GetComponent<TextMesh>().text = m_potOfGoldTotalCoinsCollected.ToString();
	    }	
	}

	private void OnCollectPotOGoldPayout()
	{
		StartCoroutine(AddPotOGoldRewards());
	}

	/// <summary>
	/// Starts the fly-in from the collect button before closing the popup, because closing destroys
	/// the popup. It then pays the stash into the balance, floats the text by the coin sign,
	/// empties the saved stash and refreshes the fill.
	/// </summary>
	private IEnumerator AddPotOGoldRewards()
	{
		GameObject potGO = GameController.Instance.GameRefObject.GetComponent<SlotGame>().
			m_slotReelOverlay.transform.Find("Overlay/PotOfGold").gameObject;
		
		DailyBonus.Reward tempReward = new DailyBonus.Reward();
		tempReward.Coins = m_potOfGoldTotalCoinsCollected;
		StartCoroutine(AddCoinsAndCandyToTheHUD(tempReward,
		                                        m_currentPotOGoldGO.transform.FindChild("CollectBtn").position + Vector3.up, 
		                                        5,4));
		yield return new WaitForSeconds(0.5f);
		
		// Closes after 0.5 s, by which time the fly-in coroutine has read the button position.
		ClosePotOGoldPopup();
		
		GameSaveManager.Instance.TotalCoins += m_potOfGoldTotalCoinsCollected;
		
		GameController.Instance.GameRefObject.SendMessage("UpdateTotalCoinsTextWithAnimation",m_potOfGoldTotalCoinsCollected);
		
		
		m_rewardsToAdd = m_potOfGoldTotalCoinsCollected;
		
		StartCoroutine(AddCoins(m_potOfGoldRewardGO));
		
		potGO.transform.FindChild("Particle").gameObject.SetActive(false);

		m_potOfGoldTotalCoinsCollected = 0;
		
		PlayerPrefs.SetInt(POT_OF_GOLD_TOTAL_COINS_KEYS, m_potOfGoldTotalCoinsCollected);

		CheckAndShowCoinFillAmount();
	}

	public void ClosePotOGoldPopup()
	{
		// Unity's object check also handles a popup that was already destroyed. SlotGame is told
		// the popup closed in every case.
		if(m_currentPotOGoldGO)
		{
			Destroy(m_currentPotOGoldGO);
		}

		GameController.Instance.GameRefObject.GetComponent<SlotGame>().OnClosePotOGoldPopup();
	}

	/// <summary>
	/// Opens the info popup only when no other popup is up. The amount text is refreshed on every
	/// click, even if the popup is already open.
	/// </summary>
	private void OnInfoBtnClick()
	{
		if(!m_potOfGoldInfoGO.activeSelf &&  
			GameController.Instance.CurrentPopup == PopUpType.None)
		{
			m_potOfGoldInfoGO.SetActive(true);
			StopCoroutine("CheckClickAndCloseInfoPopup");
			StartCoroutine("CheckClickAndCloseInfoPopup");
		}

		m_potOfGoldInfoGO.transform.Find("AmountText").GetComponent<TextMesh>().text = m_potOfGoldTotalCoinsCollected.ToString();
	}

	private IEnumerator CheckClickAndCloseInfoPopup()
	{
		// The short wait skips the frame of the opening click, so GetMouseButtonDown does not
		// close the popup at once.
		yield return new WaitForSeconds(0.1f);

		while(!Input.GetMouseButtonDown(0) && 
			GameController.Instance.CurrentPopup == PopUpType.None)
		{
			yield return null;
		}

		// Closes on any click or when another popup takes over, by playing GrowWithBounce
		// backwards and restoring its speed and time.
		AnimationState anim = m_potOfGoldInfoGO.GetComponent<Animation>()["GrowWithBounce"];
		anim.speed = -1;
		anim.time = anim.length;

		m_potOfGoldInfoGO.GetComponent<Animation>().Play("GrowWithBounce");
		yield return new WaitForSeconds(m_potOfGoldInfoGO.GetComponent<Animation>().GetClip("GrowWithBounce").length);

		anim.speed = 1;
		anim.time = 0;
		m_potOfGoldInfoGO.GetComponent<Animation>().Stop();
		m_potOfGoldInfoGO.SetActive(false);
	}

	#endregion St Patrick's Methods

	#region TurkeyRoast Methods

	/// <summary>
	/// Hides the banner ad and spawns the turkey at the left or right screen edge, chosen at
	/// random, with y from -1 to 1. It keeps the turkey in m_currentSpawnedTurkey so the tap payout
	/// text appears above it.
	/// </summary>
	private void CreateEgg()
	{
		if(AdsManager.Instance != null)
		{
			AdsManager.Instance.HideBannerAd();
		}

		// The Vector2 target drops the z from ScreenToWorldPoint. Only x is used.
		Vector2 point = UnityEngine.Random.Range(0,2) == 0 ? 
						Camera.main.ScreenToWorldPoint(Vector3.zero) : 
						Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width) ;

		Vector3 posToSpawnAt = new Vector3(point.x, UnityEngine.Random.Range(-1.0f, 1.0f), 0);
		
		GameObject tempEgg = Instantiate(m_eggGOPrefab, posToSpawnAt, Quaternion.identity) as GameObject;

		m_currentSpawnedTurkey = tempEgg;
       
        tempEgg.GetComponent<TurkeyRoastEggLogic>().InitiEgg();
	}

	/// <summary>
	/// Called by the turkey's own logic on a tap. It pays 100 times the tier, for example 300 at
	/// tier 3, and restores the banner that CreateEgg hid.
	/// </summary>
	public void OnTurkeyTapped()
	{
		int tempReward = m_turkeyTappedReward * LevelManager.Instance.GetCoinsRewardMultiplierByTier();

		m_rewardsToAdd = tempReward;
		GameSaveManager.Instance.TotalCoins += m_rewardsToAdd;

		GameController.Instance.GameRefObject.SendMessage("UpdateTotalCoinsTextWithAnimation", m_rewardsToAdd);
		
		if(GPServicesManager.Instance != null)
		{
			GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.FreeCoinsEarned, (uint) m_rewardsToAdd);
		}
		StartCoroutine(AddCoins(m_currentSpawnedTurkey));

		if(null != SessionMManager.Instance)
        {
            SessionMManager.Instance.LogAction("turkey_tapped");
            GameController.Instance.GameRefObject.SendMessage("UpdateSessionMUnclaimedACHCountWithDelay");
        }
		
		if(AdsManager.Instance != null)
		{
			AdsManager.Instance.ShowBannerAd();
		}
	}


	#endregion TurkEggRoast Methods
}
