/*
 * Runs a wheel-of-fortune mini game. Each spin draws a plate number from a weighted table and
 * spins a physics wheel. When the wheel slows, that plate's result is written onto the next card
 * in a row of up to seven, and coins or free spins are added to running totals. Control passes
 * Spin → CheckSpin → OnSpinStop → CreateSpinResultCard → ShowResult. ReadyToSpin is cleared at the
 * start of that chain and set again at the end of ShowResult, which stops spins from overlapping.
 * Upgrades bought with candy set flags that the result code reads, and Initialize clears them when
 * a new session starts. When no chances remain, ShowTotal displays the totals and the collect
 * button passes them to the host game by message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// One instance is kept in a static field. Most other state is scene objects found by child name or
/// child index, so renaming or reordering those children in the scene breaks lookups here.
/// </summary>
public class SpinnerGameLogic : MonoBehaviour {

	/// <summary>
	/// Plate index for the current spin. Spin sets it before the wheel moves, and
	/// CreateSpinResultCard switches on it, so the payout is decided by this value and not by the
	/// wheel's resting angle.
	/// </summary>
	public int PlateNo;
	public GameObject WheelMainObj;
	public GameObject SpinButtonObj;
	public GameObject CardsListObj;
	/// <summary>
	/// Card that receives the current spin's result. Spin picks it, and the lose-a-turn branch
	/// moves it on by one more card.
	/// </summary>
	GameObject PresentCard;
	public Sprite DollarSprite;
	public Sprite FreeSpinSprite;
	public Sprite CrossSprite;
	/// <summary>
	/// True only during the nested call made by plate 4. On that second pass the code marks the
	/// forfeited next card instead of showing the lose-a-turn panel again.
	/// </summary>
	bool LooseChance = false;

	public bool TestMode = false;
	public GameObject TestModeButtonObj;
	public GameObject TextInputButtonObj;
	/// <summary>
	/// Plate number typed in test mode. int.TryParse leaves 0 when the text is not a number, so bad
	/// input spins to plate 0.
	/// </summary>
	int FetchedPlateNo = 1;

	public float DragMax;
	public float DragMin;

	public GameObject TurnResultObj;
	/// <summary>
	/// True while ShowResult runs. FixedUpdate rotates the result background only while it is set.
	/// </summary>
	bool ShowingResult = false;

	/// <summary>
	/// Running totals for this session. A wipe-out plate resets both to zero unless a wipe-out
	/// removal upgrade covers it.
	/// </summary>
	int m_totalCoins = 0;
	int m_totalFreeSpins = 0;
	public GameObject TotalCoinTextObj;
	public GameObject TotalFreeSpinTextObj;

	public GameObject WheelLightBehaviourObj;

	public GameObject FinalResultStarObj;
	/// <summary>
	/// Set by ShowTotal and cleared by Initialize. While it is set, Spin and the Escape key do
	/// nothing, and the collect button pays out.
	/// </summary>
	bool FinalResultOut = false;

	public GameObject CollectButtonObj;

	//Values to add after the result coins
	int m_coinsCount = 0;
	/// <summary>
	/// m_coinsToAdd holds the whole payout of the current plate after any doubling. m_coinsCount is
	/// the number of 0.1 second ticks in ShowResult's coin animation: 13 for coin plates, 0
	/// otherwise.
	/// </summary>
	int m_coinsToAdd = 0;

	public GameObject SingleCoinObj;

	// Upgrade Variables
	public enum UpgradeType {
		/// <summary>
		/// Containers in the upgrade popup each carry one of these values. GlowAndShow copies it
		/// into CurrentUpgradeType before CheckAndUpdateUpgrade runs, and None is only the starting
		/// value.
		/// </summary>
		Unlock7Spin=0,RemoveWipeOut_1,RemoveWipeOut_2,Replace_lowValues,ReplaceOopsWith20K,Double_Reward, None
	};
	public UpgradeType CurrentUpgradeType = UpgradeType.None;

	/// <summary>
	/// Number of hide/show blinks GlowAndShow plays for each upgrade. Each blink costs 0.4 seconds
	/// for the wheel and card upgrades.
	/// </summary>
	int UPGRADE_BLINK_COUNT = 2;
	/// <summary>
	/// Flags read by CreateSpinResultCard. Plate 0 is neutralised by either wipe-out flag, but
	/// plate 10 only by removeWipeOut2. LowValuesReplaced turns plates 1 and 3 into 750 coins.
	/// </summary>
	bool removeWipeOut1, removeWipeOut2, LowValuesReplaced;

	public GameObject m_freeWishDestSign, m_freeWishSignToAnimate, m_dollarDestSign;

	/// <summary>
	/// False from the moment Spin starts until ShowResult finishes. OnSpinStop, OnUpgradeClick and
	/// OnSpinnerQuit all check it.
	/// </summary>
	public bool ReadyToSpin = true;

	public GameObject m_upgradePopupGO;

	public Sprite m_750ValueSprite, m_20kValueSprite, m_100ValueSprite, m_250ValueSprite, m_oopsSprite;
	/// <summary>
	/// When set, plate 8 pays 20000 coins instead of the Oops loss.
	/// </summary>
	bool m_bOopsReplaced = false;
	/// <summary>
	/// When set, coin payouts are doubled, and free-spin plates give 6 or 10 spins instead of 3 or
	/// 5.
	/// </summary>
	bool m_isDoubleRewardActive;

	/// <summary>
	/// Candy cost of the upgrades currently selected. AddUpgradePrice and MinusUpgradePrice change
	/// it, and RegisterApply charges it and resets it to zero.
	/// </summary>
	public int m_upgradeCurrentTotalPrice = 0;
	public GameObject m_upgradeCurrentPriceGO;

	public GameObject m_upgradeCandyBalanceGO;
	/// <summary>
	/// Index into m_upgradesContainerToProcessList of the next upgrade GlowAndShow will apply.
	/// RegisterApply resets it to 0.
	/// </summary>
	int m_upgradeNumToProcess = 0;
	/// <summary>
	/// Upgrade containers chosen for the next apply. GlowAndShow empties it after the last one is
	/// processed, and Initialize empties it on reset.
	/// </summary>
	public List<GameObject> m_upgradesContainerToProcessList = new List<GameObject>();
	/// <summary>
	/// Computed each time the popup opens. It is false when no container is in the Normal or
	/// Selected state, and RegisterApply then only closes the popup.
	/// </summary>
	bool m_upgradesAvailable = true;

	public GameObject m_spinnerGameGO;
	GameObject m_genericPopupGO;
	GenericPopup m_genericPopup;
	
	public GameObject m_upgradeBtnGO, m_closeBtnGO;

	public GameObject UpgradeCandyBuyBtn;

	/// <summary>
	/// Chances left and chances in the current row. Their difference is the index of the next card
	/// in PresentCardsList: with 7 and 7 the first spin uses index 0, and with 7 and 6 the next
	/// spin uses index 1.
	/// </summary>
	int m_chancesRemaining = 7;
	public int m_maxChancesToPlay = 7;
	/// <summary>
	/// Cards in play for this session, in order. It is rebuilt by setCardsAsPerChances and by
	/// Unlock7Spin.
	/// </summary>
	List<GameObject> PresentCardsList = new List<GameObject>();

	private static SpinnerGameLogic _instance;
	/// <summary>
	/// A second copy of this component destroys its whole game object, so the first instance stays
	/// the one returned by GetInstance.
	/// </summary>
	void Awake()
	{
		if (_instance != null)
		{
			Destroy(this.gameObject);
		}
		else
		{
			_instance = this;
		}
	}
	
	public static SpinnerGameLogic GetInstance
	{
		get
		{
			return _instance;
		}
	}
	
	/// <summary>
	/// Blue tints the result background for loss plates. DisableColor greys cards that have not
	/// been played yet.
	/// </summary>
	Color Blue = new Color( 0f, 0.8f, 1f );
	Color DisableColor = new Color(0.7f,0.7f,0.7f);

	/// <summary>
	/// Coins spawned by ShowResult. ClearAnimCoins destroys them before a new coin animation starts
	/// and when the game is left.
	/// </summary>
	List<GameObject> m_resultAnimCoinsList = new List<GameObject>();

	/// <summary>
	/// Reads the test toggle and shows the plate input field only while test mode is on.
	/// </summary>
	public void ChangeTestMode()
	{
		TestMode = TestModeButtonObj.GetComponent<Toggle>().isOn;
		if(TestMode){
			TextInputButtonObj.SetActive(true);
		}
		else{
			TextInputButtonObj.SetActive(false);
		}
	}

	/// <summary>
	/// Uses the typed plate number and spins at once, but only in test mode. Outside test mode the
	/// call does nothing.
	/// </summary>
	public void GetPlateNo()
	{
		if(TestMode){
			int.TryParse(TextInputButtonObj.GetComponent<InputField>().text, out FetchedPlateNo);
			Spin();
		}
	}

	/// <summary>
	/// The generic popup is taken from the host game's SlotGame component, so the host object must
	/// exist before this runs. StartSpinner() with no argument resolves to the bool overload with
	/// its default of false, so Initialize runs. setCardsAsPerChances then lays out cards for the
	/// chance count already set.
	/// </summary>
	void Start () {
		m_genericPopupGO = GameController.Instance.GameRefObject.GetComponent<SlotGame>().m_genericPopupGO;
		m_genericPopup = m_genericPopupGO.GetComponent<GenericPopup>();

		StartSpinner();

		setCardsAsPerChances();

		// set position of close btn
		D88Utils.SetObjectToScreenPosition(m_closeBtnGO.transform.parent.gameObject,D88Utils.ScreenPosition.TopRight);
		}

	/// <summary>
	/// Lays out the card row for 3, 5 or 7 chances and fills PresentCardsList with the playable
	/// cards in order. For 3 and 5 chances it also sets the first upgrade container's price and
	/// shows locks on the unused cards. Any other chance count leaves the list empty.
	/// </summary>
	void setCardsAsPerChances(){
		PresentCardsList.Clear();
		if(m_chancesRemaining==3){
			// With three chances, cards 3 to 6 are locked and greyed, and only cards 0 to 2 are
			// playable.
			m_upgradePopupGO.transform.FindChild("Upgrade1GO").GetComponent<UpgradContainerLogic>().m_price = 5;
			CardsListObj.transform.GetChild(3).FindChild("lock").gameObject.SetActive(true);
			CardsListObj.transform.GetChild(4).FindChild("lock").gameObject.SetActive(true);
			CardsListObj.transform.GetChild(5).FindChild("lock").gameObject.SetActive(true);
			CardsListObj.transform.GetChild(6).FindChild("lock").gameObject.SetActive(true);
			foreach(Transform cardPane in CardsListObj.transform.GetChild(0).FindChild("Result")){
				cardPane.gameObject.SetActive(false);
			}
			foreach(Transform cardPane in CardsListObj.transform.GetChild(1).FindChild("Result")){
				cardPane.gameObject.SetActive(false);
			}
			foreach(Transform cardPane in CardsListObj.transform.GetChild(2).FindChild("Result")){
				cardPane.gameObject.SetActive(false);
			}
			foreach(Transform cardPane in CardsListObj.transform.GetChild(3).FindChild("BG")){
				cardPane.gameObject.GetComponent<SpriteRenderer>().color = Color.grey;
			}
			foreach(Transform cardPane in CardsListObj.transform.GetChild(3).FindChild("Result")){
				cardPane.gameObject.SetActive(false);
			}
			foreach(Transform cardPane in CardsListObj.transform.GetChild(4).FindChild("BG")){
				cardPane.gameObject.GetComponent<SpriteRenderer>().color = Color.grey;
			}
			foreach(Transform cardPane in CardsListObj.transform.GetChild(4).FindChild("Result")){
				cardPane.gameObject.SetActive(false);
			}
			foreach(Transform cardPane in CardsListObj.transform.GetChild(5).FindChild("BG")){
				cardPane.gameObject.GetComponent<SpriteRenderer>().color = Color.grey;
			}
			foreach(Transform cardPane in CardsListObj.transform.GetChild(5).FindChild("Result")){
				cardPane.gameObject.SetActive(false);
			}
			foreach(Transform cardPane in CardsListObj.transform.GetChild(6).FindChild("BG")){
				cardPane.gameObject.GetComponent<SpriteRenderer>().color = Color.grey;
			}
			foreach(Transform cardPane in CardsListObj.transform.GetChild(6).FindChild("Result")){
				cardPane.gameObject.SetActive(false);
			}
			PresentCardsList.Add(CardsListObj.transform.GetChild(0).gameObject);
			PresentCardsList.Add(CardsListObj.transform.GetChild(1).gameObject);
			PresentCardsList.Add(CardsListObj.transform.GetChild(2).gameObject);

		}
		else if(m_chancesRemaining==5){
			// With five chances, cards 3 and 4 are unlocked, cards 5 and 6 stay locked and grey,
			// and cards 0 to 4 are playable.
			m_upgradePopupGO.transform.FindChild("Upgrade1GO").GetComponent<UpgradContainerLogic>().m_price = 3;
			CardsListObj.transform.GetChild(3).FindChild("lock").gameObject.SetActive(false);
			CardsListObj.transform.GetChild(4).FindChild("lock").gameObject.SetActive(false);
			CardsListObj.transform.GetChild(5).FindChild("lock").gameObject.SetActive(true);
			CardsListObj.transform.GetChild(6).FindChild("lock").gameObject.SetActive(true);
			foreach(Transform cardPane in CardsListObj.transform.GetChild(5).FindChild("BG")){
				cardPane.gameObject.GetComponent<SpriteRenderer>().color = Color.grey;
			}
			foreach(Transform cardPane in CardsListObj.transform.GetChild(5).FindChild("Result")){
				cardPane.gameObject.SetActive(false);
			}
			foreach(Transform cardPane in CardsListObj.transform.GetChild(6).FindChild("BG")){
				cardPane.gameObject.GetComponent<SpriteRenderer>().color = Color.grey;
			}
			foreach(Transform cardPane in CardsListObj.transform.GetChild(6).FindChild("Result")){
				cardPane.gameObject.SetActive(false);
			}
			PresentCardsList.Add(CardsListObj.transform.GetChild(0).gameObject);
			PresentCardsList.Add(CardsListObj.transform.GetChild(1).gameObject);
			PresentCardsList.Add(CardsListObj.transform.GetChild(2).gameObject);
			PresentCardsList.Add(CardsListObj.transform.GetChild(3).gameObject);
			PresentCardsList.Add(CardsListObj.transform.GetChild(4).gameObject);
		}
		else if(m_chancesRemaining==7){
			// With seven chances, every card's result panes are hidden and all seven cards are
			// playable.
			foreach(Transform child in CardsListObj.transform){
				foreach(Transform cardPane in child.FindChild("Result")){
					cardPane.gameObject.SetActive(false);
				}
			}
			PresentCardsList.Add(CardsListObj.transform.GetChild(0).gameObject);
			PresentCardsList.Add(CardsListObj.transform.GetChild(1).gameObject);
			PresentCardsList.Add(CardsListObj.transform.GetChild(2).gameObject);
			PresentCardsList.Add(CardsListObj.transform.GetChild(3).gameObject);
			PresentCardsList.Add(CardsListObj.transform.GetChild(4).gameObject);
			PresentCardsList.Add(CardsListObj.transform.GetChild(5).gameObject);
			PresentCardsList.Add(CardsListObj.transform.GetChild(6).gameObject);
		}
	}

	/// <summary>
	/// Advances the final-result star's sibling and the result background by one degree per fixed
	/// step, while each is shown.
	/// </summary>
	void FixedUpdate(){
		if(FinalResultOut){
			FinalResultStarObj.transform.parent.GetChild(0).eulerAngles += Vector3.forward;
		}

		if(ShowingResult){
			TurnResultObj.transform.FindChild("BG").transform.eulerAngles += Vector3.forward;
		}
	}

	void Update(){

		// Pins the wheel's local position to zero every frame, so only its rotation changes.
		WheelMainObj.transform.localPosition = Vector3.zero;

		// Escape closes the upgrade popup if it is open and otherwise asks to quit. It is ignored
		// once the final result is out.
		if(Input.GetKeyDown(KeyCode.Escape) && !FinalResultOut){
			if(m_upgradePopupGO.activeInHierarchy) {
				OnUpgradeCloseClick();
			}
			else{
				OnSpinnerQuit();
			}
		}
	}

	/// <summary>
	/// Sets the state for CurrentUpgradeType, which GlowAndShow assigns just before calling this.
	/// </summary>
	void CheckAndUpdateUpgrade(){		//Call on upgrade button click
		switch(CurrentUpgradeType){
		case UpgradeType.RemoveWipeOut_1:
			removeWipeOut1 = true;
			// FindChild returns only the first child named WipeOut, so the single removal greys
			// one wipe-out segment.
			WheelMainObj.transform.FindChild("WipeOut").gameObject.GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f);
			break;
		case UpgradeType.RemoveWipeOut_2:
			removeWipeOut2 = true;
			// The second removal greys every child named WipeOut.
			foreach(Transform child in WheelMainObj.transform){
				if(child.name == "WipeOut"){
					child.gameObject.GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f);
				}
			}
			break;
		case UpgradeType.Unlock7Spin:
			Unlock7Spin();
			break;
		// Only the flag is set here. GlowAndShow swaps the 100 and 250 sprites for the 750 sprite.
		case UpgradeType.Replace_lowValues:
			LowValuesReplaced = true;
			break;
		case UpgradeType.ReplaceOopsWith20K:
			WheelMainObj.transform.FindChild("Oops").GetComponent<SpriteRenderer>().sprite = m_20kValueSprite;
			m_bOopsReplaced = true;
			break;
		case UpgradeType.Double_Reward:
			// Only the flag is set here. CreateSpinResultCard doubles payouts and plays the 2x
			// icon while it is on.
			m_isDoubleRewardActive = true;

			break;
		}
	}

	/// <summary>
	/// Works only after ShowTotal. It closes the game first, then sends the totals as a reward
	/// through the host object's OnMiniGameReward message, and then destroys any leftover animation
	/// coins.
	/// </summary>
	void OnCollectBtnClick(){
		if(FinalResultOut){
			EnableButtonsAndTouch(true);
			CloseSpinnerPopup();
			DailyBonus.Reward reward = new DailyBonus.Reward();
			reward.FreeSpins = m_totalFreeSpins;
			reward.Coins = m_totalCoins;
			GameController.Instance.GameRefObject.SendMessage("OnMiniGameReward", reward);			// Processing the claim in the slot game
			ClearAnimCoins();

		}
	}

	/// <summary>
	/// Extends the row to all seven cards and keeps the cards already played out of the list.
	/// numPresent is the count already played. The list restarts at that card, and both counters
	/// are set to the new length, so the index formula again starts at 0. Example: started with 3,
	/// one played → numPresent 1, children 1 to 6 listed, both counters become 6, next spin uses
	/// index 0 = child 1.
	/// </summary>
	void Unlock7Spin(){
		PresentCardsList.Clear();
		int numPresent = m_maxChancesToPlay - m_chancesRemaining;
		for(int i=0;i<7-numPresent;i++){
			PresentCardsList.Add(CardsListObj.transform.GetChild(numPresent + i).gameObject);
		}
		foreach(GameObject card in PresentCardsList){
			card.SetActive(true);
			foreach(Transform t in card.transform.FindChild("BG")){
				t.GetComponent<SpriteRenderer>().color = DisableColor;
			}
		}
		m_chancesRemaining = 7-numPresent;
		m_maxChancesToPlay = m_chancesRemaining;			//remaining number of chances
	}

	/// <summary>
	/// Does nothing unless ready, chances remain and the final result is not out. It picks the
	/// card, consumes a chance, picks PlateNo, then spins the wheel and starts CheckSpin, which
	/// later produces the result.
	/// </summary>
	public void Spin(){
		if(ReadyToSpin && m_chancesRemaining>0 && !FinalResultOut){
			AudioManager.Instance.FadeOutCurrentMusic(0.4f);
			WheelLightBehaviourObj.GetComponent<WheelLightBehaviour>().CurrentState = WheelLightBehaviour.LightState.Spining;
			SpinButtonObj.GetComponent<Animator>().SetBool("IsAvailable",false);
			SpinButtonObj.GetComponent<Animator>().enabled = false;
			SpinButtonObj.GetComponent<SpriteRenderer>().color = Color.grey;
			// The card is chosen before the decrement. With 7 max and 7 left it uses index 0.
			PresentCard = PresentCardsList[m_maxChancesToPlay - m_chancesRemaining];
			m_chancesRemaining--;
			ReadyToSpin = false;
			if(!TestMode)
			{
				// Random.Range with ints excludes the upper bound, so value is 1 to 100. The
				// cumulative limits are 13, 26, 39, 50, 61, 67, 73, 78, 85, 93, 96 and 100, which
				// cover all 100 values. Weights per plate: 1, 3, 5 at 13 percent each; 7 and 9 at
				// 11 percent; 11 and 2 at 6 percent; 6 at 5 percent; 4 at 7 percent; 8 at 8
				// percent; 0 at 3 percent; 10 at 4 percent. Example: value 70 passes 67 but not
				// 73, so PlateNo is 2.
				int value = Random.Range(1, 100+1);
				if(value <= 13)
				{
					PlateNo = 1;
				}
				else if(value <= 13+13)
				{
					PlateNo = 3;
				}
				else if(value <= 13+13+13)
				{
					PlateNo = 5;
				}
				else if(value <= 13+13+13+11)
				{
					PlateNo = 7;
				}
				else if(value <= 13+13+13+11+11)
				{
					PlateNo = 9;
				}
				else if(value <= 13+13+13+11+11+6)
				{
					PlateNo = 11;
				}
				else if(value <= 13+13+13+11+11+6+6)
				{
					PlateNo = 2;
				}
				else if(value <= 13+13+13+11+11+6+6+5)
				{
					PlateNo = 6;
				}
				else if(value <= 13+13+13+11+11+6+6+5+7)
				{
					PlateNo = 4;
				}
				else if(value <= 13+13+13+11+11+6+6+5+7+8)
				{
					PlateNo = 8;
				}
				else if(value <= 13+13+13+11+11+6+6+5+7+8+3)
				{
					PlateNo = 0;
				}
				else if(value <= 13+13+13+11+11+6+6+5+7+8+3+4)
				{
					PlateNo = 10;
				}

				// Stops the wheel, then sets its start angle to 30 degrees per plate number across
				// 12 plates. Example: plate 9 starts at 270 degrees.
				WheelMainObj.GetComponent<Rigidbody2D>().angularVelocity = 0;
				WheelMainObj.transform.eulerAngles = Vector3.zero;
				WheelMainObj.transform.eulerAngles = Vector3.forward * (30 * PlateNo);
				// Random.Range(1, 3) gives 1 or 2, so the impulse is -25.32 or -50.64. The
				// negative sign turns the wheel clockwise.
				float zTorque = -25.32f * Random.Range(1, 3);
				WheelMainObj.transform.GetComponent<Rigidbody2D>().AddTorque(zTorque, ForceMode2D.Impulse);
				StopCoroutine(CheckSpin());
				StartCoroutine(CheckSpin());
			}
			else
			{
				// Test mode takes the typed plate and spins the same way as the random path.
				PlateNo = FetchedPlateNo;
				WheelMainObj.GetComponent<Rigidbody2D>().angularVelocity = 0;
				WheelMainObj.transform.eulerAngles = Vector3.zero;
				WheelMainObj.transform.eulerAngles = Vector3.forward * (30 * PlateNo);
				float zTorque = -25.32f * Random.Range(1, 3);
				WheelMainObj.transform.GetComponent<Rigidbody2D>().AddTorque(zTorque, ForceMode2D.Impulse);
				StopCoroutine(CheckSpin());
				StartCoroutine(CheckSpin());
			}

			
		
		}
	}

	/// <summary>
	/// Builds the on-screen result for PlateNo. Each case fills the card's three text lines or
	/// image, shows one TurnResultObj panel with GrowAnim, and starts the light state. It sets
	/// m_coinsToAdd and m_coinsCount and then starts ShowResult, which reads them. Plate numbers 0
	/// to 11 each have a case.
	/// </summary>
	void CreateSpinResultCard(){
		m_coinsToAdd = 0;
		m_coinsCount = 0;
		TurnResultObj.SetActive(true);
		if(PresentCard!=null){
			foreach(Transform cardPane in PresentCard.transform.FindChild("BG")){
				cardPane.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
			}

			// The card's first child is hidden for every plate except 4. ShowResult shows it again
			// and grows it in at the end.
			if(PlateNo != 4){
				PresentCard.transform.GetChild(0).gameObject.SetActive(false);
			}
			GameObject ResultObj = PresentCard.transform.FindChild("Result").gameObject;
			GameObject Line1 = ResultObj.transform.FindChild("TextLine1").gameObject;
			GameObject Line2 = ResultObj.transform.FindChild("TextLine2").gameObject;
			GameObject Line3 = ResultObj.transform.FindChild("TextLine3").gameObject;
			GameObject ResultImage = ResultObj.transform.FindChild("Image").gameObject;

			// Plate outcomes. 0 and 10 are Wipe Out, 1 and 3 are small coin wins, 2 and 6 are free
			// spins, 4 is lose a turn, 5, 7, 9 and 11 are larger coin wins, and 8 is Oops.
			switch(PlateNo){
			case 0:
				// Without either removal upgrade, plate 0 zeroes both totals before ShowResult
				// starts. ShowResult then records 0 as the last total, so nothing is restored.
				// With a removal upgrade, the card shows Skip and the totals are kept.
				if(!removeWipeOut2 && !removeWipeOut1){
					AudioManager.Instance.PlaySfx(AudioManager.SfxFile.FailBeep,true);
					m_totalFreeSpins = 0;
					m_totalCoins = 0;
					m_coinsToAdd = 0;
					TurnResultObj.transform.transform.Find("WipeOut/DiabledObj").gameObject.SetActive(false);
					StopCoroutine("StartLightAnim");
					StartCoroutine(StartLightAnim(WheelLightBehaviour.LightState.Loss));
					Line3.SetActive(false);
				}
				else{
					AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameNormalWin,true);
					TurnResultObj.transform.transform.Find("WipeOut/DiabledObj").gameObject.SetActive(true);
					StopCoroutine("StartLightAnim");
					StartCoroutine(StartLightAnim(WheelLightBehaviour.LightState.Normal_win));
					Line3.SetActive(true);
					Line3.GetComponent<TextMesh>().text = "Skip";
				}
				// Background children 1 and 2 are tinted blue for loss panels and white for wins.
				TurnResultObj.transform.FindChild("BG").GetChild(1).GetComponent<SpriteRenderer>().color = Blue;
				TurnResultObj.transform.FindChild("BG").GetChild(2).GetComponent<SpriteRenderer>().color = Blue;

				StopCoroutine(GrowAnim(TurnResultObj.transform.FindChild("WipeOut").gameObject));
				StartCoroutine(GrowAnim(TurnResultObj.transform.FindChild("WipeOut").gameObject));
				StopCoroutine("ShowResult");
				StartCoroutine(ShowResult(TurnResultObj.transform.FindChild("WipeOut").gameObject));
				m_coinsCount = 0;
				Line1.SetActive(true);
				Line1.GetComponent<TextMesh>().text = "Wipe";
				Line2.SetActive(true);
				Line2.GetComponent<TextMesh>().text = "Out";
				ResultImage.SetActive(false);

				UpdateScoreAndSpinsValue();
				break;
			case 1:
				AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameNormalWin,true);
				TurnResultObj.transform.FindChild("BG").GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
				TurnResultObj.transform.FindChild("BG").GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;
				StopCoroutine("ShowResult");
				// 13 ticks with a coin spawned only below 10 gives nine coins. ShowResult adds
				// 1/10 of the payout per coin, then sets the exact total.
				m_coinsCount = 13;
				if(!LowValuesReplaced){
					m_coinsToAdd = 100;
				}
				else{
					m_coinsToAdd = 750;
				}
				// Doubling changes m_coinsToAdd, but the panel shows the undoubled amount and the
				// card line shows the doubled one. Example: 100 doubled adds 200, the panel reads
				// 100 and the card reads 200.
				if(m_isDoubleRewardActive){
					m_coinsToAdd = m_coinsToAdd * 2;
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 5;
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<Animation>().Play();
					TurnResultObj.transform.FindChild("CoinWin").FindChild("Text").GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_coinsToAdd/2);
				}
				else{
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 2;
					TurnResultObj.transform.FindChild("CoinWin").FindChild("Text").GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_coinsToAdd);
				}

				StopCoroutine(GrowAnim(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StartCoroutine(GrowAnim(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				Line1.GetComponent<TextMesh>().text = m_coinsToAdd.ToString();

				StartCoroutine(ShowResult(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StopCoroutine("StartLightAnim");
				StartCoroutine(StartLightAnim(WheelLightBehaviour.LightState.Normal_win));
				Line1.SetActive(true);
				Line2.SetActive(false);
				Line3.SetActive(false);

				ResultImage.SetActive(true);
				ResultImage.GetComponent<SpriteRenderer>().sprite = DollarSprite;
				break;

			case 2: 
				AudioManager.Instance.PlaySfx(AudioManager.SfxFile.FreeSpin,true);
				TurnResultObj.transform.FindChild("BG").GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
				TurnResultObj.transform.FindChild("BG").GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;

				StopCoroutine(GrowAnim(TurnResultObj.transform.FindChild("FreeSpins").gameObject));
				StartCoroutine(GrowAnim(TurnResultObj.transform.FindChild("FreeSpins").gameObject));					

				StopCoroutine("ShowResult");
				m_coinsCount = 0;

				StopCoroutine("StartLightAnim");
				StartCoroutine(StartLightAnim(WheelLightBehaviour.LightState.Normal_win));
				Line1.SetActive(true);
				if(m_isDoubleRewardActive){
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 5;
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<Animation>().Play();
					// Free spins go straight into m_totalFreeSpins. The panel reads 3, and the
					// card and total get 6 when doubled or 3 otherwise.
					TurnResultObj.transform.FindChild("FreeSpins").FindChild("Text").GetComponent<TextMesh>().text = "3";
					Line1.GetComponent<TextMesh>().text = "6";
					m_totalFreeSpins+=6;
				}
				else{
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 2;
					TurnResultObj.transform.FindChild("FreeSpins").FindChild("Text").GetComponent<TextMesh>().text = "3";
					Line1.GetComponent<TextMesh>().text = "3";
					m_totalFreeSpins+=3;
				}
				StartCoroutine(ShowResult(TurnResultObj.transform.FindChild("FreeSpins").gameObject));
				Line2.SetActive(false);
				Line3.SetActive(false);

				ResultImage.SetActive(true);
				ResultImage.GetComponent<SpriteRenderer>().sprite = FreeSpinSprite;
				UpdateScoreAndSpinsValue();
				break;

			case 3:
				AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameNormalWin,true);
				TurnResultObj.transform.FindChild("BG").GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
				TurnResultObj.transform.FindChild("BG").GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;

				StopCoroutine(GrowAnim(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StartCoroutine(GrowAnim(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StopCoroutine("ShowResult");
				m_coinsCount = 13;
				if(!LowValuesReplaced){
					m_coinsToAdd = 250;
				}
				else{
					m_coinsToAdd = 750;
				}
				if(m_isDoubleRewardActive){
					m_coinsToAdd = m_coinsToAdd * 2;
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 5;
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<Animation>().Play();
					TurnResultObj.transform.FindChild("CoinWin").FindChild("Text").GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_coinsToAdd/2);
				}
				else{
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 2;
					TurnResultObj.transform.FindChild("CoinWin").FindChild("Text").GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_coinsToAdd);
				}
				Line1.GetComponent<TextMesh>().text = m_coinsToAdd.ToString();

				StartCoroutine(ShowResult(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StopCoroutine("StartLightAnim");
				StartCoroutine(StartLightAnim(WheelLightBehaviour.LightState.Normal_win));
				Line1.SetActive(true);
				Line2.SetActive(false);
				Line3.SetActive(false);

				ResultImage.SetActive(true);
				ResultImage.GetComponent<SpriteRenderer>().sprite = DollarSprite;
				UpdateScoreAndSpinsValue();
				break;

			case 4: 
				// First pass for plate 4. It marks the current card as lose a turn and shows the
				// panel. While chances remain, it also recurses once with LooseChance set, so the
				// next card is forfeited as well, and then returns.
				if(!LooseChance){
					AudioManager.Instance.PlaySfx(AudioManager.SfxFile.FailBeep,true);
					Line1.SetActive(true);
					Line2.SetActive(true);
					Line3.SetActive(true);

					ResultImage.SetActive(false);

					TurnResultObj.transform.FindChild("BG").GetChild(1).GetComponent<SpriteRenderer>().color = Blue;
					TurnResultObj.transform.FindChild("BG").GetChild(2).GetComponent<SpriteRenderer>().color = Blue;

					StopCoroutine(GrowAnim(TurnResultObj.transform.FindChild("LooseTurn").gameObject));
					StartCoroutine(GrowAnim(TurnResultObj.transform.FindChild("LooseTurn").gameObject));
					StopCoroutine("ShowResult");
					m_coinsCount = 0;
					StartCoroutine(ShowResult(TurnResultObj.transform.FindChild("LooseTurn").gameObject));
					StopCoroutine("StartLightAnim");
					StartCoroutine(StartLightAnim(WheelLightBehaviour.LightState.Loss));
					Line1.GetComponent<TextMesh>().text = "Loose";
					Line2.GetComponent<TextMesh>().text = "A";
					Line3.GetComponent<TextMesh>().text = "Turn";
					// Example: 7 chances, first spin lands on 4. Spin used card 0 and left 6. The
					// nested pass uses card 1 and leaves 5. On the last chance nothing more is
					// forfeited.
					if(m_chancesRemaining>0){
						LooseChance = true;
						CreateSpinResultCard();
					}
					return;
				}
				else{
					// Nested pass. It takes the next card by the same index formula, consumes its
					// chance, whitens it and shows the cross sprite on it. It does not start a
					// result panel.
					PresentCard = PresentCardsList[m_maxChancesToPlay - m_chancesRemaining];
					ResultObj = PresentCard.transform.FindChild("Result").gameObject;
					Line1 = ResultObj.transform.FindChild("TextLine1").gameObject;
					Line2 = ResultObj.transform.FindChild("TextLine2").gameObject;
					Line3 = ResultObj.transform.FindChild("TextLine3").gameObject;
					ResultImage = ResultObj.transform.FindChild("Image").gameObject;
					LooseChance = false;
					m_chancesRemaining--;
					foreach(Transform cardPane in PresentCard.transform.FindChild("BG")){
						cardPane.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
					}
					Line1.SetActive(false);
					Line2.SetActive(false);
					Line3.SetActive(false);
					ResultImage.SetActive(true);
					ResultImage.GetComponent<SpriteRenderer>().sprite = CrossSprite;
				}
				break;

			case 5:
				AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameNormalWin,true);
				TurnResultObj.transform.FindChild("BG").GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
				TurnResultObj.transform.FindChild("BG").GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;
				StopCoroutine(GrowAnim(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StartCoroutine(GrowAnim(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StopCoroutine("ShowResult");
				m_coinsCount = 13;
				m_coinsToAdd = 500;
				if(m_isDoubleRewardActive){
					m_coinsToAdd = m_coinsToAdd * 2;
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 5;
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<Animation>().Play();
					TurnResultObj.transform.FindChild("CoinWin").FindChild("Text").GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_coinsToAdd/2);
				}
				else{
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 2;
					TurnResultObj.transform.FindChild("CoinWin").FindChild("Text").GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_coinsToAdd);
				}
				Line1.GetComponent<TextMesh>().text = m_coinsToAdd.ToString();

				StartCoroutine(ShowResult(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StopCoroutine("StartLightAnim");
				StartCoroutine(StartLightAnim(WheelLightBehaviour.LightState.Normal_win));
				Line1.SetActive(true);
				Line2.SetActive(false);
				Line3.SetActive(false);

				ResultImage.SetActive(true);
				ResultImage.GetComponent<SpriteRenderer>().sprite = DollarSprite;
				UpdateScoreAndSpinsValue();
				break;	
			case 6:
				AudioManager.Instance.PlaySfx(AudioManager.SfxFile.FreeSpin,true);
				TurnResultObj.transform.FindChild("BG").GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
				TurnResultObj.transform.FindChild("BG").GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;
				StopCoroutine(GrowAnim(TurnResultObj.transform.FindChild("FreeSpins").gameObject));
				StartCoroutine(GrowAnim(TurnResultObj.transform.FindChild("FreeSpins").gameObject));	

				StopCoroutine("ShowResult");
				m_coinsCount = 0;

				StopCoroutine("StartLightAnim");
				StartCoroutine(StartLightAnim(WheelLightBehaviour.LightState.Normal_win));
				Line1.SetActive(true);
				Line2.SetActive(false);
				Line3.SetActive(false);
				ResultImage.SetActive(true);
				ResultImage.GetComponent<SpriteRenderer>().sprite = FreeSpinSprite;
				if(m_isDoubleRewardActive){
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 5;
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<Animation>().Play();
					TurnResultObj.transform.FindChild("FreeSpins").FindChild("Text").GetComponent<TextMesh>().text = "5";
					Line1.GetComponent<TextMesh>().text = "10";
					m_totalFreeSpins+=10;
				}
				else{
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 2;
					TurnResultObj.transform.FindChild("FreeSpins").FindChild("Text").GetComponent<TextMesh>().text = "5";
					Line1.GetComponent<TextMesh>().text = "5";
					m_totalFreeSpins+=5;
				}
				StartCoroutine(ShowResult(TurnResultObj.transform.FindChild("FreeSpins").gameObject));
				UpdateScoreAndSpinsValue();
				break;

			case 7:
				AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameNormalWin,true);
				TurnResultObj.transform.FindChild("BG").GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
				TurnResultObj.transform.FindChild("BG").GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;
				StopCoroutine(GrowAnim(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StartCoroutine(GrowAnim(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StopCoroutine("ShowResult");
				m_coinsCount = 13;
				m_coinsToAdd = 1000;
				if(m_isDoubleRewardActive){
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 5;
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<Animation>().Play();
					m_coinsToAdd = m_coinsToAdd * 2;
					Line1.GetComponent<TextMesh>().text = "2 X " + (m_coinsToAdd/2).ToString();
					TurnResultObj.transform.FindChild("CoinWin").FindChild("Text").GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_coinsToAdd/2);
				}
				else{
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 2;
					Line1.GetComponent<TextMesh>().text = m_coinsToAdd.ToString();
					TurnResultObj.transform.FindChild("CoinWin").FindChild("Text").GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_coinsToAdd);
				}

				StartCoroutine(ShowResult(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StopCoroutine("StartLightAnim");
				StartCoroutine(StartLightAnim(WheelLightBehaviour.LightState.Normal_win));
				Line1.SetActive(true);
				Line1.GetComponent<TextMesh>().text = m_coinsToAdd.ToString();
				Line2.SetActive(false);
				Line3.SetActive(false);

				ResultImage.SetActive(true);
				ResultImage.GetComponent<SpriteRenderer>().sprite = DollarSprite;
				UpdateScoreAndSpinsValue();
				break;
			case 8:
				// Plate 8 is a loss showing Oops unless m_bOopsReplaced is set, in which case it
				// pays 20000, or 40000 when doubled.
				if(!m_bOopsReplaced){
					AudioManager.Instance.PlaySfx(AudioManager.SfxFile.FailBeep,true);
					TurnResultObj.transform.FindChild("BG").GetChild(1).GetComponent<SpriteRenderer>().color = Blue;
					TurnResultObj.transform.FindChild("BG").GetChild(2).GetComponent<SpriteRenderer>().color = Blue;

					StopCoroutine(GrowAnim(TurnResultObj.transform.FindChild("Oops").gameObject));
					StartCoroutine(GrowAnim(TurnResultObj.transform.FindChild("Oops").gameObject));
					StopCoroutine("ShowResult");
					m_coinsCount = 0;
					StartCoroutine(ShowResult(TurnResultObj.transform.FindChild("Oops").gameObject));
					StopCoroutine("StartLightAnim");
					StartCoroutine(StartLightAnim(WheelLightBehaviour.LightState.Loss));
					Line1.SetActive(true);
					Line1.GetComponent<TextMesh>().text = "Oops!";
					Line2.SetActive(false);
					Line3.SetActive(false);
					ResultImage.SetActive(false);
				}
				else{
					AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameBigWin,true);
					TurnResultObj.transform.FindChild("BG").GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
					TurnResultObj.transform.FindChild("BG").GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;

					StopCoroutine(GrowAnim(TurnResultObj.transform.FindChild("CoinWin").gameObject));
					StartCoroutine(GrowAnim(TurnResultObj.transform.FindChild("CoinWin").gameObject));
					StopCoroutine("ShowResult");
					m_coinsCount = 13;
					m_coinsToAdd = 20000;
					if(m_isDoubleRewardActive){
						m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 5;
						m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<Animation>().Play();
						m_coinsToAdd = m_coinsToAdd * 2;
						TurnResultObj.transform.FindChild("CoinWin").FindChild("Text").GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_coinsToAdd/2);
					}
					else{
						m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 2;
						TurnResultObj.transform.FindChild("CoinWin").FindChild("Text").GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_coinsToAdd);
					}

					StartCoroutine(ShowResult(TurnResultObj.transform.FindChild("CoinWin").gameObject));
					StopCoroutine("StartLightAnim");
					StartCoroutine(StartLightAnim(WheelLightBehaviour.LightState.Normal_win));
					Line1.SetActive(true);
					Line1.GetComponent<TextMesh>().text = m_coinsToAdd.ToString();
					Line2.SetActive(false);
					Line3.SetActive(false);

					ResultImage.SetActive(true);
					ResultImage.GetComponent<SpriteRenderer>().sprite = DollarSprite;
					UpdateScoreAndSpinsValue();
				}
				break;
			case 9:
				AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameBigWin,true);
				TurnResultObj.transform.FindChild("BG").GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
				TurnResultObj.transform.FindChild("BG").GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;

				StopCoroutine(GrowAnim(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StartCoroutine(GrowAnim(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StopCoroutine("ShowResult");
				m_coinsCount = 13;
				m_coinsToAdd = 2000;
				if(m_isDoubleRewardActive){
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 5;
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<Animation>().Play();
					m_coinsToAdd = m_coinsToAdd * 2;
					Line1.GetComponent<TextMesh>().text = "2 X " + (m_coinsToAdd/2).ToString();
					TurnResultObj.transform.FindChild("CoinWin").FindChild("Text").GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_coinsToAdd/2);
				}
				else{
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 2;
					Line1.GetComponent<TextMesh>().text = m_coinsToAdd.ToString();
					TurnResultObj.transform.FindChild("CoinWin").FindChild("Text").GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_coinsToAdd);
				}

				StartCoroutine(ShowResult(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StopCoroutine("StartLightAnim");
				StartCoroutine(StartLightAnim(WheelLightBehaviour.LightState.Normal_win));
				Line1.SetActive(true);
				Line1.GetComponent<TextMesh>().text = m_coinsToAdd.ToString();
				Line2.SetActive(false);
				Line3.SetActive(false);

				ResultImage.SetActive(true);
				ResultImage.GetComponent<SpriteRenderer>().sprite = DollarSprite;
				UpdateScoreAndSpinsValue();
				break;
			case 10:
				// Plate 10 is neutralised only by removeWipeOut2, so a single wipe-out removal
				// still lets it zero the totals.
				if(!removeWipeOut2){
					AudioManager.Instance.PlaySfx(AudioManager.SfxFile.FailBeep,true);
					m_totalFreeSpins = 0;
					m_totalCoins = 0;
					m_coinsToAdd = 0;
					TurnResultObj.transform.transform.Find("WipeOut/DiabledObj").gameObject.SetActive(false);
					StopCoroutine("StartLightAnim");
					StartCoroutine(StartLightAnim(WheelLightBehaviour.LightState.Loss));
					Line3.SetActive(false);
				}
				else{
					AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameNormalWin,true);
					TurnResultObj.transform.transform.Find("WipeOut/DiabledObj").gameObject.SetActive(true);
					StopCoroutine("StartLightAnim");
					StartCoroutine(StartLightAnim(WheelLightBehaviour.LightState.Normal_win));
					Line3.SetActive(true);
					Line3.GetComponent<TextMesh>().text = "Skip";
				}
				TurnResultObj.transform.FindChild("BG").GetChild(1).GetComponent<SpriteRenderer>().color = Blue;
				TurnResultObj.transform.FindChild("BG").GetChild(2).GetComponent<SpriteRenderer>().color = Blue;

				StopCoroutine(GrowAnim(TurnResultObj.transform.FindChild("WipeOut").gameObject));
				StartCoroutine(GrowAnim(TurnResultObj.transform.FindChild("WipeOut").gameObject));
				StopCoroutine("ShowResult");
				m_coinsCount = 0;
				StartCoroutine(ShowResult(TurnResultObj.transform.FindChild("WipeOut").gameObject));

				Line1.SetActive(true);
				Line1.GetComponent<TextMesh>().text = "Wipe";
				Line2.SetActive(true);
				Line2.GetComponent<TextMesh>().text = "Out";
				ResultImage.SetActive(false);

				UpdateScoreAndSpinsValue();
				break;
			case 11:
				AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameBigWin,true);
				TurnResultObj.transform.FindChild("BG").GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
				TurnResultObj.transform.FindChild("BG").GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;

				StopCoroutine(GrowAnim(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StartCoroutine(GrowAnim(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StopCoroutine("ShowResult");
				m_coinsCount = 13;
				m_coinsToAdd = 10000;
				if(m_isDoubleRewardActive){
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 5;
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<Animation>().Play();
					m_coinsToAdd = m_coinsToAdd * 2;
					TurnResultObj.transform.FindChild("CoinWin").FindChild("Text").GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_coinsToAdd/2);
				}
				else{
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 2;
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<Animation>().Play();
					TurnResultObj.transform.FindChild("CoinWin").FindChild("Text").GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_coinsToAdd);
				}
				Line1.GetComponent<TextMesh>().text = m_coinsToAdd.ToString();
				StartCoroutine(ShowResult(TurnResultObj.transform.FindChild("CoinWin").gameObject));
				StopCoroutine("StartLightAnim");
				StartCoroutine(StartLightAnim(WheelLightBehaviour.LightState.Big_Win));
				Line1.SetActive(true);
				Line1.GetComponent<TextMesh>().text = m_coinsToAdd.ToString();
				Line2.SetActive(false);
				Line3.SetActive(false);

				ResultImage.SetActive(true);
				ResultImage.GetComponent<SpriteRenderer>().sprite = DollarSprite;
				UpdateScoreAndSpinsValue();
				break;

			}
		}
	}

	/// <summary>
	/// Scales Obj from zero up by 0.1 per frame until it passes its x scale at the start, then
	/// snaps it back to that scale. A scale of 1 takes about ten frames. The disabled-wipe-out sign
	/// is scaled in step while either removal upgrade is on.
	/// </summary>
	IEnumerator GrowAnim(GameObject Obj){
		float OriginalScale = Obj.transform.localScale.x;
		Obj.transform.localScale = Vector3.zero;
		float Scale = 0;
		GameObject m_wipeOutRemovedSign = TurnResultObj.transform.transform.Find("WipeOut/DiabledObj").gameObject;
		
		while(Scale <= OriginalScale){
			
			Scale += 0.1f;

			if(removeWipeOut1 || removeWipeOut2) {
				m_wipeOutRemovedSign.transform.localScale = Vector3.one * Scale;
			}

			if(Obj.transform.parent){
				Obj.transform.localScale = new Vector3(Scale,Scale,Scale);
			}
			else{
				Obj.transform.localScale = new Vector3(Scale,Scale,Scale);
			}
			yield return null;
		}
		Obj.transform.localScale = new Vector3(OriginalScale,OriginalScale,OriginalScale);
		yield break;
	}

	/// <summary>
	/// Plays out one result. It lifts the total-coin display's sprites and texts to sorting order 5
	/// and, for coin plates, spawns coins that tick the total up. After one more second it sets the
	/// exact total, restores sorting orders, hides the panel and sets ReadyToSpin again. It calls
	/// ShowTotal once no chances remain.
	/// </summary>
	IEnumerator ShowResult(GameObject ResultObj){
		foreach(Transform child in TotalCoinTextObj.transform.parent){
			if(child.GetComponent<TextMesh>()){
				child.GetComponent<CustomSortingLayer>().SortingOrder = 5;
			}
			else if(child.GetComponent<SpriteRenderer>()){
				child.GetComponent<SpriteRenderer>().sortingOrder = 5;
			}
		}
		// Captured before the first yield, so wipe-out plates, which zero m_totalCoins before
		// starting this, end with lastTotal of 0.
		int lastTotal = m_totalCoins;
		ResultObj.SetActive(true);
		ShowingResult = true;

		if(m_coinsCount > 0){
			ClearAnimCoins();
			
			// Runs m_coinsCount ticks of 0.1 seconds. Only ticks where the count is below 10 spawn
			// a coin. Example: 13 ticks at 500 coins spawn nine coins adding 50 each, so the
			// display shows +450 after 1.3 seconds before the final assignment below.
			while(m_coinsCount>0){

				if(m_coinsCount < 10)
				{
					GameObject TempCoin = Instantiate(SingleCoinObj, Vector3.zero + Vector3.up * 1.7f, Quaternion.identity) as GameObject;
					TempCoin.GetComponent<AnimationRewardBehaviour>().TargetObject = m_dollarDestSign;
					// Integer division. 250 gives 25 per coin, and 20000 gives 2000.
					m_totalCoins += (m_coinsToAdd/10);
					UpdateScoreAndSpinsValue();
					m_resultAnimCoinsList.Add(TempCoin);
				}
				m_coinsCount--;
				yield return new WaitForSeconds(0.1f);
			}
		}

		//Wating for animation to complete
		yield return new WaitForSeconds(1);

		if(m_coinsToAdd > 0)
		{
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.CoinsAdding,true);
		}

		foreach(Transform child in TotalCoinTextObj.transform.parent){
			if(child.GetComponent<TextMesh>()){
				child.GetComponent<CustomSortingLayer>().SortingOrder = 1;
			}
			else if(child.GetComponent<SpriteRenderer>()){
				child.GetComponent<SpriteRenderer>().sortingOrder = 1;
			}
		}

		if(PlateNo == 2 || PlateNo==6){
			StopCoroutine(AnimateFreeSpinIcon());
			StartCoroutine(AnimateFreeSpinIcon());
		}


		// Sets the exact total from the captured value, which replaces the partial per-coin
		// additions. Example: lastTotal 1000 plus 500 gives 1500, not 1000 + 450.
		m_totalCoins = lastTotal + m_coinsToAdd;
		UpdateScoreAndSpinsValue();
		// Runs after the chance was consumed in Spin, or also in the lose-a-turn pass, so the last
		// spin ends the game here.
		if(m_chancesRemaining <= 0){
			ShowTotal();
		}

		ResultObj.SetActive(false);
		TurnResultObj.SetActive(false);
		ShowingResult = false;
		
		// Ends the spin lock started in Spin, and the spin button is marked available again.
		ReadyToSpin = true;
		SpinButtonObj.GetComponent<Animator>().SetBool("IsAvailable",true);
		// Brings back the card's first child that CreateSpinResultCard hid, with a grow animation.
		PresentCard.transform.GetChild(0).gameObject.SetActive(true);
		StopCoroutine(GrowAnim(PresentCard.transform.GetChild(0).gameObject));
		StartCoroutine(GrowAnim(PresentCard.transform.GetChild(0).gameObject));

		m_spinnerGameGO.transform.FindChild("Boost_2x_icon").GetComponent<SpriteRenderer>().sortingOrder = 2;

		AudioManager.Instance.FadeInCurrentMusic(1f);
		yield break;
	}

	/// <summary>
	/// Ends the session. The button reads Collect if anything was won and Close otherwise. Buttons
	/// and swipe are disabled, and FinalResultOut is set so that only the collect button acts. The
	/// star panel shows the totals, and a game-over analytics event is logged.
	/// </summary>
	void ShowTotal(){
		if(m_totalCoins > 0 || m_totalFreeSpins>0){
			CollectButtonObj.transform.GetChild(0).GetComponent<TextMesh>().text = "Collect";
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameOverWin,true);
		}
		else{
			CollectButtonObj.transform.GetChild(0).GetComponent<TextMesh>().text = "Close";
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameOverLose,true);
		}
		EnableButtonsAndTouch(false);
		FinalResultOut = true;
		FinalResultStarObj.transform.parent.gameObject.SetActive(true);

		StopCoroutine("GrowAnim");
		StartCoroutine(GrowAnim(FinalResultStarObj));

		FinalResultStarObj.transform.FindChild("CoinsWon").gameObject.GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_totalCoins);
		FinalResultStarObj.transform.FindChild("FreeSpinsWon").gameObject.GetComponent<TextMesh>().text = m_totalFreeSpins.ToString();

		string miniGameName = string.Format("MiniGame - {0}", MiniGameType.Spinner.ToString());
		string miniGameClickEventKey = string.Format("MiniGame {0} Events", MiniGameType.Spinner.ToString());
		Flurry.logEvent(miniGameClickEventKey, new Dictionary<string, string>{
			{"EventName","Game Over"}
		});

		if(null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
			                                              .SetEventCategory(miniGameName)
			                                              .SetEventAction(miniGameClickEventKey + " - Game Over")
			                                              .SetEventLabel("MiniGame-GameOver")
			                                              );
		}
	}

	/// <summary>
	/// Sets the wheel lights to a win, big-win or loss state for three seconds, then returns them
	/// to Normal. Spin sets the spinning state separately.
	/// </summary>
	IEnumerator StartLightAnim(WheelLightBehaviour.LightState CurrentState){
		if(CurrentState == WheelLightBehaviour.LightState.Normal_win){
			WheelLightBehaviourObj.GetComponent<WheelLightBehaviour>().CurrentState = WheelLightBehaviour.LightState.Normal_win;
		}
		else if(CurrentState == WheelLightBehaviour.LightState.Big_Win){
			WheelLightBehaviourObj.GetComponent<WheelLightBehaviour>().CurrentState = WheelLightBehaviour.LightState.Big_Win;
		}
		else if(CurrentState == WheelLightBehaviour.LightState.Loss){
			WheelLightBehaviourObj.GetComponent<WheelLightBehaviour>().CurrentState = WheelLightBehaviour.LightState.Loss;
		}

		yield return new WaitForSeconds(3);
		WheelLightBehaviourObj.GetComponent<WheelLightBehaviour>().CurrentState = WheelLightBehaviour.LightState.Normal;
	}

	/// <summary>
	/// Disables input, then polls every 0.1 seconds until the wheel's angular speed falls below 5
	/// degrees per second. After that it calls OnSpinStop.
	/// </summary>
	IEnumerator CheckSpin(){

		EnableButtonsAndTouch(false);

		while(Mathf.Abs(WheelMainObj.GetComponent<Rigidbody2D>().angularVelocity)>=5){
			//Wait Until acceptable Spin is reduced
			yield return new WaitForSeconds(0.1f);
		}

		OnSpinStop();


		yield break;
	}

	/// <summary>
	/// Re-enables input. A result is built only if ReadyToSpin is false, so a wheel stop that did
	/// not follow a Spin call produces no card.
	/// </summary>
	void OnSpinStop(){
		EnableButtonsAndTouch(true);
		SpinButtonObj.GetComponent<Animator>().enabled = true;
		if(!ReadyToSpin){
			CreateSpinResultCard();
		}
	}

	/// <summary>
	/// Eases the free-spin sign towards its destination by Slerp each frame. It then hides the sign
	/// and moves it back to the origin.
	/// </summary>
	IEnumerator AnimateFreeSpinIcon(){
		m_freeWishSignToAnimate.SetActive(true);
		Vector3 destination = m_freeWishDestSign.transform.position;
		while(Vector3.Distance(m_freeWishSignToAnimate.transform.position,destination)>0){
			m_freeWishSignToAnimate.transform.position = Vector3.Slerp(m_freeWishSignToAnimate.transform.position,destination,Time.deltaTime * 10f);
			yield return null;	
		}
		m_freeWishSignToAnimate.SetActive(false);
		m_freeWishSignToAnimate.transform.position = Vector3.zero;
	}

	/// <summary>
	/// Writes both totals to their text meshes. Coins use the shared currency formatter.
	/// </summary>
	void UpdateScoreAndSpinsValue(){
		TotalCoinTextObj.GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(m_totalCoins);
		TotalFreeSpinTextObj.GetComponent<TextMesh>().text = m_totalFreeSpins.ToString();
	}

	/// <summary>
	/// Opens the upgrade popup only when no spin is in progress. It decides whether any container
	/// can still be chosen, enables or disables the apply button to match, shows the current candy
	/// balance and logs the click.
	/// </summary>
	void OnUpgradeClick(){
		if(ReadyToSpin){

			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.PopupDisplay,true);

			// The flag is false unless at least one container is Normal or Selected. Disabled
			// ones, already applied this session, do not count.
			m_upgradesAvailable = false;
			foreach(Transform child in m_upgradePopupGO.transform){
				if(child.GetComponent<UpgradContainerLogic>()){
					if(child.GetComponent<UpgradContainerLogic>().CurrentState == UpgradContainerLogic.ContainerState.Selected || child.GetComponent<UpgradContainerLogic>().CurrentState == UpgradContainerLogic.ContainerState.Normal){
						m_upgradesAvailable = true;
					}
				}
			}

			EnableButtonsAndTouch(false);
			m_upgradeCandyBalanceGO.transform.FindChild("text").GetComponent<TextMesh>().text = GameSaveManager.Instance.TotalCandy.ToString();
			m_upgradePopupGO.SetActive(true);

			if(m_upgradesAvailable) {
				m_upgradePopupGO.transform.FindChild("BalanceArea").FindChild("apply_btn").GetComponent<New_ButtonLogic>().EnableButton();
			}
			else {
				m_upgradePopupGO.transform.FindChild("BalanceArea").FindChild("apply_btn").GetComponent<New_ButtonLogic>().DisableButton();
			}

			string miniGameName = string.Format("MiniGame - {0}", MiniGameType.Spinner.ToString());
			string miniGameClickEventKey = string.Format("MiniGame {0} Events", MiniGameType.Spinner.ToString());
			Flurry.logEvent(miniGameClickEventKey, new Dictionary<string, string>{
				{"EventName","Upgrade Btn"}
			});
			// Log google analytics event
			if(null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
			{
				GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
				                                              .SetEventCategory(miniGameName)
				                                              .SetEventAction(miniGameClickEventKey + " - Upgrade Btn")
				                                              .SetEventLabel("MiniGame-Upgrade Btn")
				                                              );
			}
		}
	}

	/// <summary>
	/// Closes the popup, gives input back and logs the close event.
	/// </summary>
	void OnUpgradeCloseClick(){
		EnableButtonsAndTouch(true);
		m_upgradePopupGO.SetActive(false);
		string miniGameName = string.Format("MiniGame - {0}", MiniGameType.Spinner.ToString());
		string miniGameClickEventKey = string.Format("MiniGame {0} Events", MiniGameType.Spinner.ToString());
		Flurry.logEvent(miniGameClickEventKey, new Dictionary<string, string>{
			{"EventName","Upgrade Close Btn"}
		});
		// Log google analytics event
		if(null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
			                                              .SetEventCategory(miniGameName)
			                                              .SetEventAction(miniGameClickEventKey + " - Upgrade Close Btn")
			                                              .SetEventLabel("MiniGame-Upgrade Close Btn")
			                                              );
		}

	}

	/// <summary>
	/// Asks the host game, by message, to switch from this mini game to the candy store.
	/// </summary>
	void OnBuyCandyClick(){
		GameController.Instance.GameRefObject.SendMessage("SwitchMiniGameToCandyStore", MiniGameType.Spinner);
	}

	/// <summary>
	/// Handles the apply button. With selections and upgrades still available, it closes the popup,
	/// logs each chosen upgrade type, starts GlowAndShow, charges the selected price from the saved
	/// candy total and resets the price. It then tells the host to refresh its candy text. With
	/// nothing selected it shows a toast, and with nothing available it just closes.
	/// </summary>
	void RegisterApply(){
		if(m_upgradesContainerToProcessList.Count>0 && m_upgradesAvailable){
			OnUpgradeCloseClick();

			string miniGameName = string.Format("MiniGame - {0}", MiniGameType.Spinner.ToString());
			string miniGameClickEventKey = string.Format("MiniGame {0} Events - Upgrade Applied", MiniGameType.Spinner.ToString());
			Dictionary<string,string> upgradesAppliedEvent = new Dictionary<string, string>();
			// List of upgrades to process

			foreach(GameObject upgradeContainer in m_upgradesContainerToProcessList){
				// Each chosen upgrade type becomes a key in the event parameters.
				UpgradeType upgrade = upgradeContainer.GetComponent<UpgradContainerLogic>().UpgradeType;
				upgradesAppliedEvent.Add(upgrade.ToString(),"Count");
			}

			Flurry.logEvent(miniGameClickEventKey, upgradesAppliedEvent);
			// Log google analytics event
			if(null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
			{
				GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
				                                              .SetEventCategory(miniGameName)
				                                              .SetEventAction(miniGameClickEventKey + " - Upgrade Applied")
				                                              .SetEventLabel("MiniGame-Upgrade Applied")
				                                              );
			}


			m_upgradeNumToProcess = 0;
			// The toast lasts 0.5 seconds per selected upgrade.
			Toast.GetInstance.ShowToast("Applying Upgrades...",0.5f*m_upgradesContainerToProcessList.Count,2,2);
			StopCoroutine(GlowAndShow());
			StartCoroutine(GlowAndShow());

			// Kept before the reset so the spent amount can be reported to the services manager
			// below.
			int candySpent = m_upgradeCurrentTotalPrice;
			GameSaveManager.Instance.TotalCandy -= m_upgradeCurrentTotalPrice;
			m_upgradeCandyBalanceGO.transform.FindChild("text").GetComponent<TextMesh>().text = GameSaveManager.Instance.TotalCandy.ToString();
			m_upgradeCurrentTotalPrice = 0;
			m_upgradeCurrentPriceGO.transform.FindChild("text").GetComponent<TextMesh>().text = m_upgradeCurrentTotalPrice.ToString();

			GameController.Instance.GameRefObject.SendMessage("UpdateTotalCandyText");

			if(GPServicesManager.Instance != null)
			{
				// Increment google play service event. Number of candy spent
				GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.CandySpent, (uint) candySpent );
			}
			PromoManager.Instance.CheckAndShowVIPpromo();
		}
		else if(m_upgradesContainerToProcessList.Count==0 && m_upgradesAvailable){
			Toast.GetInstance.ShowToast("Select an upgrade!",1f,2,2);
		}
		else if(!m_upgradesAvailable){
			OnUpgradeCloseClick();
		}
	}

	/// <summary>
	/// Applies the upgrade at m_upgradeNumToProcess and plays its blink animation. It then advances
	/// the index and starts itself again, so selected upgrades are applied one after another in
	/// list order. When the index reaches the list length, it clears the list.
	/// </summary>
	IEnumerator GlowAndShow(){
		if(m_upgradesContainerToProcessList.Count>m_upgradeNumToProcess){
			CurrentUpgradeType = m_upgradesContainerToProcessList[m_upgradeNumToProcess].GetComponent<UpgradContainerLogic>().UpgradeType;
			m_upgradesContainerToProcessList[m_upgradeNumToProcess].GetComponent<UpgradContainerLogic>().CurrentState = UpgradContainerLogic.ContainerState.Disabled;
			
			CheckAndUpdateUpgrade();
			
			// Applying either wipe-out removal disables every other wipe-out container in the
			// popup, so at most one of them can be bought per session.
			if(CurrentUpgradeType == UpgradeType.RemoveWipeOut_1 || CurrentUpgradeType == UpgradeType.RemoveWipeOut_2){
				foreach(Transform child in m_upgradePopupGO.transform){
					if(child.GetComponent<UpgradContainerLogic>() && child!=m_upgradesContainerToProcessList[m_upgradeNumToProcess].transform){
						if(child.GetComponent<UpgradContainerLogic>().UpgradeType == UpgradeType.RemoveWipeOut_1 || child.GetComponent<UpgradContainerLogic>().UpgradeType == UpgradeType.RemoveWipeOut_2){
							child.GetComponent<UpgradContainerLogic>().CurrentState = UpgradContainerLogic.ContainerState.Disabled;
						}
						
					}
				}
			}
			int BlinkingNo = 0;
			// Animate upgrades
			while(BlinkingNo < UPGRADE_BLINK_COUNT){
				switch(m_upgradesContainerToProcessList[m_upgradeNumToProcess].GetComponent<UpgradContainerLogic>().UpgradeType){
				case UpgradeType.Unlock7Spin:
					List<GameObject> TempLockedCardsList = new List<GameObject>();
					foreach(GameObject card in PresentCardsList){
						if(card.transform.FindChild("lock") && card.transform.FindChild("lock").gameObject.activeInHierarchy){
							card.transform.FindChild("lock").gameObject.SetActive(false);
							TempLockedCardsList.Add(card.gameObject);
						}
					}
					
					yield return new WaitForSeconds(0.2f);
					foreach(GameObject card in TempLockedCardsList){
						card.transform.FindChild("lock").gameObject.SetActive(true);
					}
					yield return new WaitForSeconds(0.2f);
					BlinkingNo++;					
					break;
					
				case UpgradeType.RemoveWipeOut_1:
					WheelMainObj.transform.FindChild("WipeOut").gameObject.SetActive(false);
					yield return new WaitForSeconds(0.2f);
					WheelMainObj.transform.FindChild("WipeOut").gameObject.SetActive(true);
					yield return new WaitForSeconds(0.2f);
					BlinkingNo++;
					break;
					
				case UpgradeType.RemoveWipeOut_2:
					foreach(Transform child in WheelMainObj.transform){
						if(child.name == "WipeOut"){
							child.gameObject.SetActive(false);
						}
					}
					
					yield return new WaitForSeconds(0.2f);
					foreach(Transform child in WheelMainObj.transform){
						if(child.name == "WipeOut"){
							child.gameObject.SetActive(true);
						}
					}
					yield return new WaitForSeconds(0.2f);
					BlinkingNo++;
					break;
					
				case UpgradeType.Replace_lowValues:
					WheelMainObj.transform.FindChild("100").gameObject.SetActive(false);
					WheelMainObj.transform.FindChild("250").gameObject.SetActive(false);
					yield return new WaitForSeconds(0.2f);
					WheelMainObj.transform.FindChild("100").gameObject.SetActive(true);
					WheelMainObj.transform.FindChild("250").gameObject.SetActive(true);
					yield return new WaitForSeconds(0.2f);
					BlinkingNo++;
					break;
					
				case UpgradeType.ReplaceOopsWith20K:
					WheelMainObj.transform.FindChild("Oops").gameObject.SetActive(false);
					yield return new WaitForSeconds(0.2f);
					WheelMainObj.transform.FindChild("Oops").gameObject.SetActive(true);
					yield return new WaitForSeconds(0.2f);
					BlinkingNo++;
					break;
					
				case UpgradeType.Double_Reward:
					m_spinnerGameGO.transform.FindChild("Boost_2x_icon").gameObject.SetActive(true);
					BlinkingNo++;
					break;
				}
			}
			
			
			
			// Leaves each upgrade in its final visual state. Unlock7Spin removes the locks, the
			// wipe-out removals leave their segments greyed, and the value upgrades swap the
			// sprites with one more blink.
			switch(m_upgradesContainerToProcessList[m_upgradeNumToProcess].GetComponent<UpgradContainerLogic>().UpgradeType){
			case UpgradeType.Unlock7Spin:
				foreach(GameObject card in PresentCardsList){
					if(card.transform.FindChild("lock")){
						card.transform.FindChild("lock").gameObject.SetActive(false);
					}
				}
				break;
			case UpgradeType.RemoveWipeOut_1:
				WheelMainObj.transform.FindChild("WipeOut").gameObject.SetActive(true);
				WheelMainObj.transform.FindChild("WipeOut").GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f);
				break;
			case UpgradeType.RemoveWipeOut_2:
				foreach(Transform child in WheelMainObj.transform){
					if(child.name == "WipeOut"){
						child.gameObject.SetActive(true);
						child.gameObject.GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f);
					}
				}
				break;
			// The 100 and 250 segments both take the 750 sprite, matching LowValuesReplaced in the
			// payout code.
			case UpgradeType.Replace_lowValues:
				WheelMainObj.transform.FindChild("100").GetComponent<SpriteRenderer>().sprite = m_750ValueSprite;
				WheelMainObj.transform.FindChild("250").GetComponent<SpriteRenderer>().sprite = m_750ValueSprite;
				
				WheelMainObj.transform.FindChild("100").gameObject.SetActive(false);
				WheelMainObj.transform.FindChild("250").gameObject.SetActive(false);
				yield return new WaitForSeconds(0.2f);
				WheelMainObj.transform.FindChild("100").gameObject.SetActive(true);
				WheelMainObj.transform.FindChild("250").gameObject.SetActive(true);
				yield return new WaitForSeconds(0.2f);
				break;
			case UpgradeType.ReplaceOopsWith20K:
				WheelMainObj.transform.FindChild("Oops").GetComponent<SpriteRenderer>().sprite = m_20kValueSprite;
				
				WheelMainObj.transform.FindChild("Oops").gameObject.SetActive(false);
				yield return new WaitForSeconds(0.2f);
				WheelMainObj.transform.FindChild("Oops").gameObject.SetActive(true);
				break;
				
			case UpgradeType.Double_Reward:
				break;
			}
			
			
			
			// Starting a new coroutine from inside this one moves on to the next upgrade, so the
			// chain ends only when the index passes the last entry.
			m_upgradeNumToProcess ++;
			StopCoroutine(GlowAndShow());
			StartCoroutine(GlowAndShow());
		}
		else{
			m_upgradesContainerToProcessList.Clear();
		}
	}

	/// <summary>
	/// Adds to the selected-upgrade price and updates the price text. MinusUpgradePrice below is
	/// its counterpart.
	/// </summary>
	public void AddUpgradePrice(int Amount){
		m_upgradeCurrentTotalPrice += Amount;
		m_upgradeCurrentPriceGO.transform.FindChild("text").GetComponent<TextMesh>().text = m_upgradeCurrentTotalPrice.ToString();
	}

	public void MinusUpgradePrice(int Amount){
		m_upgradeCurrentTotalPrice -= Amount;
		m_upgradeCurrentPriceGO.transform.FindChild("text").GetComponent<TextMesh>().text = m_upgradeCurrentTotalPrice.ToString();
	}

	/// <summary>
	/// Resets a session. Totals and the price go to zero. Containers that were Selected or Disabled
	/// become Normal again. The wheel's wipe-out tint and the 100, 250 and Oops sprites are
	/// restored, and every upgrade flag is cleared. Every card is greyed with its result panes
	/// hidden, and swipe input is turned back on.
	/// </summary>
	void Initialize(){
		///////// RESET  ALL GAME VARIABLES

		m_totalFreeSpins = 0;
		m_totalCoins = 0;
		m_upgradeCurrentTotalPrice = 0;
		UpdateScoreAndSpinsValue();
		ReadyToSpin = true;

		///////// RESET  UPGRADES
		m_upgradeCurrentPriceGO.transform.FindChild("text").GetComponent<TextMesh>().text = m_upgradeCurrentTotalPrice.ToString();
		m_upgradePopupGO.SetActive(false);
		
		foreach(Transform child in m_upgradePopupGO.transform){
			if(child.GetComponent<UpgradContainerLogic>()){
				if(child.GetComponent<UpgradContainerLogic>().CurrentState == UpgradContainerLogic.ContainerState.Selected || child.GetComponent<UpgradContainerLogic>().CurrentState == UpgradContainerLogic.ContainerState.Disabled ){
					child.GetComponent<UpgradContainerLogic>().CurrentState = UpgradContainerLogic.ContainerState.Normal;
				}
			}
		}

		foreach(Transform child in WheelMainObj.transform){
			if(child.gameObject.GetComponent<SpriteRenderer>() && child.name == "WipeOut"){
				child.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
			}
		}
		WheelMainObj.transform.FindChild("100").GetComponent<SpriteRenderer>().sprite = m_100ValueSprite;
		WheelMainObj.transform.FindChild("250").GetComponent<SpriteRenderer>().sprite = m_250ValueSprite;
		WheelMainObj.transform.FindChild("Oops").GetComponent<SpriteRenderer>().sprite = m_oopsSprite;
		///////// RESET  CARDS
		FinalResultStarObj.transform.parent.gameObject.SetActive(false);
		FinalResultOut = false;
		m_isDoubleRewardActive = false;
		removeWipeOut1 = false;
		removeWipeOut2 = false;
		LowValuesReplaced = false;
		m_bOopsReplaced = false;
		m_upgradeCurrentTotalPrice = 0;
		m_upgradesContainerToProcessList.Clear();
		// Every card's background gets DisableColor. Spin sets no colour, and a card turns white
		// only when CreateSpinResultCard writes its result.
		foreach(Transform child in CardsListObj.transform){
			foreach(Transform cardPane in child.FindChild("Result")){
				cardPane.gameObject.SetActive(false);
			}
			foreach(Transform cardPane in child.FindChild("BG")){
				cardPane.gameObject.GetComponent<SpriteRenderer>().color = DisableColor;
			}
		}
		// Enable the touch to spin wheel
		gameObject.GetComponent<SwipeDetector>().SwipeActive = true;
	}

	/// <summary>
	/// Turns the upgrade, close and spin buttons and swipe input on or off together. Spinning, the
	/// final result and the quit popup all turn it off. When enabled, the close button is tinted
	/// yellow and the upgrade button white, and both are grey when disabled.
	/// </summary>
	void EnableButtonsAndTouch(bool bEnable){
		if(bEnable) {
			m_upgradeBtnGO.SendMessage("DisableButton",false);
			m_upgradeBtnGO.GetComponent<SpriteRenderer>().color = Color.white;
			
			m_closeBtnGO.GetComponent<New_ButtonLogic>().EnableButton();
			m_closeBtnGO.GetComponent<SpriteRenderer>().color = Color.yellow;

			SpinButtonObj.SendMessage("DisableButton",false);

			gameObject.GetComponent<SwipeDetector>().SwipeActive = true;
		}
		else {
			gameObject.GetComponent<SwipeDetector>().SwipeActive = false;

			m_upgradeBtnGO.GetComponent<Button>().SendMessage("DisableButton",true);
			m_upgradeBtnGO.GetComponent<SpriteRenderer>().color = Color.grey;
			
			m_closeBtnGO.GetComponent<New_ButtonLogic>().DisableButton();
			m_closeBtnGO.GetComponent<SpriteRenderer>().color = Color.grey;
			
			SpinButtonObj.GetComponent<Button>().SendMessage("DisableButton",true);
		}
	}

	/// <summary>
	/// Asks for confirmation before quitting. This happens only between spins and while the game
	/// object is shown.
	/// </summary>
	public void OnSpinnerQuit(){
		if(ReadyToSpin && m_spinnerGameGO.activeInHierarchy){
			
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.PopupDisplay,true);
			
			EnableButtonsAndTouch(false);
			m_spinnerGameGO.transform.FindChild("overlay").gameObject.SetActive(true);
			string message = string.Format("Are you sure, you want to Quit \n Carnival Spinner?");
			// The last two names match SpinnerQuitCancelClick and SpinnerQuitYesClick below, and
			// this object is passed as their target. Renaming those methods means changing these
			// strings.
			m_genericPopup.ShowPopupWithtwoBtns(gameObject, "QUIT", message, "NO", "YES", "SpinnerQuitCancelClick", "SpinnerQuitYesClick", GenericPopup.Theme.Theme3);
			m_genericPopup.SetPopupLayer("AlertTopmost");
		}
	}

	/// <summary>
	/// Sets both chance counters. Values below 3 become 3: for example, 1 gives 3 and 7 stays 7.
	/// setCardsAsPerChances lays out rows only for 3, 5 and 7.
	/// </summary>
	public void StartSpinner(int numChances){
		numChances = Mathf.Max(numChances,3);
		m_chancesRemaining = numChances;
		m_maxChancesToPlay = numChances;
	}

	/// <summary>
	/// Shows the game again without calling Initialize, so totals, cards and upgrades carry over.
	/// </summary>
	public void ResumeSpinner(){
		StartSpinner(true);
	}

	/// <summary>
	/// Turns off swipe input before hiding the game, then tells the host that the spinner closed.
	/// </summary>
	public void CloseSpinnerPopup(){
		// Disallow touches
		gameObject.GetComponent<SwipeDetector>().SwipeActive = false;

		m_spinnerGameGO.SetActive(false);
		GameController.Instance.GameRefObject.SendMessage("OnMiniGameClosed",MiniGameType.Spinner);

	}

	/// <summary>
	/// A fresh start resets everything through Initialize, and a resume skips it. Either way the
	/// candy balance and price texts are refreshed before the game is shown.
	/// </summary>
	void StartSpinner(bool bResume = false){
		if(!bResume){
			Initialize();
		}
		
		
		m_upgradeCandyBalanceGO.transform.FindChild("text").GetComponent<TextMesh>().text = GameSaveManager.Instance.TotalCandy.ToString();
		m_upgradeCurrentPriceGO.transform.FindChild("text").GetComponent<TextMesh>().text = m_upgradeCurrentTotalPrice.ToString();
		
		m_spinnerGameGO.SetActive(true);
	}

	// Spinner quit yes button clicked
	void SpinnerQuitYesClick(){
		// Gives input back first so the controls work next time the game opens. It then closes the
		// quit popup and the game, destroys leftover coins and logs the user quit.
		EnableButtonsAndTouch(true);
		CloseSpinnerQuitPopUp();
		CloseSpinnerPopup();
		ClearAnimCoins();
		// Log Flurry event
		string miniGameName = string.Format("MiniGame - {0}", MiniGameType.Spinner.ToString());
		string miniGameClickEventKey = string.Format("MiniGame {0} Events", MiniGameType.Spinner.ToString());
		Flurry.logEvent(miniGameClickEventKey, new Dictionary<string, string>{
			{"EventName","GameQuit-User"}
		});
		
		// Log google analytics event
		if(null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
			                                              .SetEventCategory(miniGameName)
			                                              .SetEventAction(miniGameClickEventKey + " - GameQuit-User")
			                                              .SetEventLabel("MiniGame-GameQuit-User")
			                                              );
		}
	}

	// Spinner quit cancel button clicked
	void SpinnerQuitCancelClick(){
		// Gives input back and closes the quit popup, so play continues.
		EnableButtonsAndTouch(true);
		CloseSpinnerQuitPopUp();
	}

	/// <summary>
	/// Hides the dimming overlay and closes the shared popup.
	/// </summary>
	void CloseSpinnerQuitPopUp(){
		
		m_spinnerGameGO.transform.FindChild("overlay").gameObject.SetActive(false);
		
		m_genericPopupGO.SetActive(false);
		m_genericPopup.ClosePopup();
		
	}	

	/// <summary>
	/// Plays the candy buy button's blink trigger.
	/// </summary>
	public void AnimateBuyBtn()
	{
		UpgradeCandyBuyBtn.GetComponent<Animator>().SetTrigger("Blink");
	}

	/// <summary>
	/// Destroys any spawned coins still alive. Unity's null check skips coins already destroyed.
	/// The list is emptied either way.
	/// </summary>
	void ClearAnimCoins(){
		foreach(GameObject animCoin in m_resultAnimCoinsList){
			if(animCoin){
				Destroy(animCoin);
			}
		}
		m_resultAnimCoinsList.Clear();			// List of animation coins
	}
}
