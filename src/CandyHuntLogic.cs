/*
 * Runs a nine-card memory mini-game. Start deals three matching pairs and three unmatched singles
 * from a reward pool, slides the cards in, and from then on clicks flip cards two at a time. The
 * first click starts a 15-second countdown, and each second card of a pair costs one of three
 * chances. Flips run as coroutines that block further clicks through m_cardShowingAllowed, while
 * m_lastCardSelected holds the first card of the current pair between flips. A match, or running
 * out of chances, stops the timer, slides the cards out and shows the reward screen, where whole
 * seconds left become bonus coins sent with the reward to GameController's reference object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

[Serializable]
public class Card{
	public GameObject m_cardGO;
	public GameObject m_cardLockedGO;
	public GameObject m_cardUnlockedGO;
	public GameObject m_cardMatchGO;
	public GameObject m_cardWrongMatchGO;
	public DailyBonus.Reward m_reward;
	/// <summary>
	/// Once true, OnCardClick ignores this card.
	/// </summary>
	public bool m_hasBeenMatched;

	public DailyBonus.Reward Reward {
		get {
			return m_reward;
		}
		set {
			m_reward = value;
		}
	}

	public bool HasBeenMatched {
		get {
			return m_hasBeenMatched;
		}
		set {
			m_hasBeenMatched = value;
		}
	}
}

public class CandyHuntLogic : MonoBehaviour {

	public Sprite m_coinSprite;
	public Sprite m_candySprite;

	public List<DailyBonus.Reward> m_rewardsList = new List<DailyBonus.Reward>();

	/// <summary>
	/// The cards and their slots are paired by index, so placeholder i is where card i comes to
	/// rest, and OnCardClick's number indexes this array.
	/// </summary>
	public Card[] m_cardsInfo = new Card[9];
	public GameObject[] m_cardsPlaceHolders = new GameObject[9];
	public List<Sprite> m_cardsBGIcons = new List<Sprite> ();

	public GameObject m_chancesTextGO;
	public GameObject m_inGameGO;
	public GameObject m_rewardsScreenGO;
	public GameObject m_rewardsScreenTextGO;
	public GameObject m_rewardsScreenIconGO;
	public GameObject m_animAddingPrefab;
	public GameObject m_rewardScreenTitleTextGO;
	public GameObject m_rewardScreenBonusCoinsTextGO;
	public GameObject m_rewardScreenBonusCoinsIconGO;
	public GameObject m_rewardScreenCollectBtnTextGO;
	public GameObject m_instructionsGO;
	public GameObject m_timerTextGO;

	private bool m_cardShowingAllowed;
	private Card m_lastCardSelected;
	/// <summary>
	/// Spent only on the second card of each pair, so three chances allow three pairs to be tried.
	/// </summary>
	private int m_chances = 3;
	/// <summary>
	/// Counted down each frame by StartTimer, so on the reward screen it is the time left.
	/// </summary>
	private float m_countDownTime = 15;
	private DailyBonus.Reward m_rewardToCollect;
	private const string m_noRewardTextString = "OUT OF LUCK";

	private static CandyHuntLogic _instance;
	private TimeSpan m_timeSpan;
	/// <summary>
	/// Bonus coins per whole second left: 7.6 s left gives 7 × 1000 = 7000 coins.
	/// </summary>
	private int m_coinsTimerMultiplier = 1000;
	private int m_bonusCoinsToGive = 0;
	private bool m_hasTimerStarted;

	public static CandyHuntLogic Instance {
		get {
			return _instance;
		}
	}
	
	void Awake(){
		// A second instance destroys its own GameObject and leaves the first as Instance.
		if(_instance!=null){
			Destroy(this.gameObject);
		}
		else{
			_instance = this;
		}
	}
	
	// Use this for initialization
	void Start () {
		// Starts the timespan at the full countdown so StartTimer's loop condition holds on entry.
		m_timeSpan = TimeSpan.FromSeconds(m_countDownTime);
		List<DailyBonus.Reward> tempList = new List<DailyBonus.Reward>();

		List<DailyBonus.Reward> rewardList = new List<DailyBonus.Reward>();
		// Works on a copy so drawn rewards can be removed without changing the inspector list.
		foreach (DailyBonus.Reward reward in m_rewardsList) {
			rewardList.Add(reward);
		}

		//Pick 3 paired and 3 single unique rewards and put them in a list
		for(int i = 0; i < 3; i++){
			int randomIndex = UnityEngine.Random.Range(0,rewardList.Count);
			DailyBonus.Reward reward = rewardList[randomIndex];
			for(int k = 0; k < 2; k++){
				tempList.Add(reward);
			}
			rewardList.Remove(reward);

			randomIndex = UnityEngine.Random.Range(0,rewardList.Count);
			reward = rewardList[randomIndex];
			tempList.Add(reward);
			rewardList.Remove(reward);
		}

		DailyBonus.Reward[] tempArray = new DailyBonus.Reward[9];
		tempList.CopyTo(tempArray);
		// Keeps the first occurrence of each reward in order, so [A,A,B,C,C,D,E,E,F] becomes
		// [A,B,C,D,E,F], and that position picks the background icon, giving both cards of a pair
		// the same icon; m_cardsBGIcons needs one sprite per distinct reward.
		tempArray = tempArray.Distinct().ToArray();
		int index = 0;
		for(int i = 0; i < m_cardsInfo.Length; i++){
			// Draws a random remaining entry for each card, and the Remove below takes one copy of
			// it out, so all nine entries are dealt once.
			DailyBonus.Reward reward = tempList[UnityEngine.Random.Range(0,tempList.Count)];
			index = Array.IndexOf(tempArray, reward);

			m_cardsInfo[i].m_cardUnlockedGO.transform.FindChild("BGIcon").GetComponent<SpriteRenderer>().sprite = m_cardsBGIcons[index];

			//Give value to cards
			if(reward.Coins > 0){
				// The card gets a fresh Reward carrying only its coins or only its candy, so the
				// tier scaling below never changes the pool's rewards.
				m_cardsInfo[i].Reward = new DailyBonus.Reward();
				m_cardsInfo[i].Reward.Coins = reward.Coins;
			}else if(reward.Candy > 0){
				m_cardsInfo[i].Reward = new DailyBonus.Reward();
				m_cardsInfo[i].Reward.Candy = reward.Candy;
			}
			tempList.Remove(reward);
		}

		SetRewardValueAsPerTier ();

		UpdateChanceText();
		
		StartCoroutine(AnimateCards(true));

		StartCoroutine (BlinkText (m_instructionsGO, 3));
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void StartMiniGame(){
	}

	private IEnumerator StartTimer(){
		// TimeSpan.Seconds is the whole-second part, so 9.4 s shows as "00:9" without zero
		// padding.
		while (m_timeSpan.Ticks > 0) {
			m_countDownTime -= Time.deltaTime;
			m_timeSpan = TimeSpan.FromSeconds (m_countDownTime);
			m_timerTextGO.GetComponent<Text> ().text = "00:" + m_timeSpan.Seconds;
			yield return null;	
		}

		// The loop only exits once the time is used up, so the toast shows only when time ran out,
		// not when the coroutine is stopped.
		if( m_timeSpan.Ticks <= 0) {
			Toast.GetInstance.ShowToast ("Bonus Time Over", 1f, 2f, 2f);
		}
		StartCoroutine (BlinkText (m_timerTextGO, 3));
	}

	private IEnumerator AnimateCards(bool entry){
		// Cards move from the last index down to the first, one every 0.1 s on entry and 0.05 s on
		// exit, without waiting for each move to finish.
		int cardsRemaining = m_cardsInfo.Length;
		if (entry) {
			for(int i = 0; i < m_cardsInfo.Length; i++){
				// Entry first puts every card off screen at x = -10 so each one slides in from the
				// left.
				m_cardsInfo[i].m_cardGO.transform.position = new Vector3 (-10, 0, 0);
			}
		}
		yield return new WaitForSeconds (0.3f);
		while (cardsRemaining > 0) {
			float delay = 0.1f;
			if (entry) {
				StartCoroutine (MoveCardToPlaceHolder (cardsRemaining - 1));
			} else {
				StartCoroutine (MoveCardOutOfPlaceHolder (cardsRemaining - 1));
				delay = 0.05f;
			}
			cardsRemaining--;
			yield return new WaitForSeconds (delay);
		}
		if (entry) {
			// Clicks are enabled once the last move has been started, which can be before the
			// cards have settled.
			m_cardShowingAllowed = true;
		}
	}

	void SetRewardValueAsPerTier(){
		foreach (Card card in m_cardsInfo) {
			if( card.Reward.Coins > 0 ){
				// Coins and candy use different tier multipliers, and a card with neither is left
				// as it is.
				card.Reward.Coins *= LevelManager.Instance.GetCoinsRewardMultiplierByTier();
			}else if( card.Reward.Candy > 0 ){
				card.Reward.Candy *= LevelManager.Instance.GetCandyRewardMultiplierByTierLow();
			}
		}
	}

	private IEnumerator MoveCardToPlaceHolder(int cardIndex){
		Vector3 placeHolderPos = m_cardsPlaceHolders [cardIndex].transform.position;
		// Each frame covers ten times the frame time of the remaining distance, an easing that
		// never quite arrives, so the loop stops within 0.05 units and the line after it snaps to
		// the slot.
		while (Vector3.Distance(m_cardsInfo[cardIndex].m_cardGO.transform.position, placeHolderPos) > 0.05f) {
			m_cardsInfo[cardIndex].m_cardGO.transform.position = Vector3.Lerp(m_cardsInfo[cardIndex].m_cardGO.transform.position, 
			                                                           placeHolderPos, 10 * Time.deltaTime);
			yield return null;
		}
		m_cardsInfo[cardIndex].m_cardGO.transform.position = placeHolderPos;
	}

	/// <summary>
	/// Eases toward x = 10 like the entry move but never snaps to the exit point.
	/// </summary>
	private IEnumerator MoveCardOutOfPlaceHolder(int cardIndex){
		Vector3 exitPos = new Vector3 (10, 0, 0);
		while (Vector3.Distance(m_cardsInfo[cardIndex].m_cardGO.transform.position, exitPos) > 0.05f) {
			m_cardsInfo[cardIndex].m_cardGO.transform.position = Vector3.Lerp(m_cardsInfo[cardIndex].m_cardGO.transform.position, 
			                                                            exitPos, 10 * Time.deltaTime);
			yield return null;
		}
	}

	private void OnCardClick(string cardNoString){
		// int.Parse throws on a non-numeric string, and the number must be a valid index into
		// m_cardsInfo.
		int cardNo = int.Parse (cardNoString);

		//If new card is clicked and show card is allowed rigth now
		if (m_lastCardSelected != m_cardsInfo [cardNo] && m_cardShowingAllowed && !(m_cardsInfo [cardNo].HasBeenMatched)) {
			if(!m_hasTimerStarted){
				m_hasTimerStarted = true;
				// Started by name so StopCoroutine("StartTimer") can stop it; starting it by
				// IEnumerator would make those calls have no effect.
				StartCoroutine("StartTimer");
			}
			if( m_chances > 0 ){
				StartCoroutine( FlipCard(m_cardsInfo[cardNo], true) );
			}
			// The chance is taken at the click of the second card, before its flip ends, so on the
			// last pair the flip sees zero chances and ends the game.
			if (m_lastCardSelected != null && m_chances > 0) {
				m_chances--;
				StartCoroutine (BlinkText (m_chancesTextGO, 3));
				UpdateChanceText ();
			}
		}
	}

	private IEnumerator BlinkText(GameObject textGO, int steps){
		// Decrementing steps inside the for loop still gives one blink per step: with 3, the for
		// loop blinks twice (steps 2, then 1), the while loop blinks once more, so three 1-second
		// blinks.
		while (steps > 0) {
			for(int i = 0; i < steps; i++){
				steps--;
				textGO.SetActive(false);
				yield return new WaitForSeconds(0.5f);
				textGO.SetActive(true);
				yield return new WaitForSeconds(0.5f);
			}
		}
	}

	private IEnumerator FlipCard(Card card, bool show){
		m_cardShowingAllowed = false;
		if (!show) {
			// When hiding, the wait keeps a mismatched pair face up for a moment before flipping
			// back.
			yield return new WaitForSeconds(0.7f);
		}
		int rot = 0;
		if (show) {
			card.m_cardLockedGO.SetActive (true);
			card.m_cardUnlockedGO.SetActive (false);
		}else{
			card.m_cardUnlockedGO.SetActive (true);
			card.m_cardLockedGO.SetActive (false);
		}
		// The card turns edge-on in 8° steps, 0 to 96 in twelve frames, and the faces are swapped
		// there where the swap can't be seen.
		while (rot < 90) {
			rot += 8;
			card.m_cardGO.transform.eulerAngles = new Vector3(0, rot, 0);
			yield return null;	
		}
		if (show) {
			card.m_cardLockedGO.SetActive (false);
			card.m_cardUnlockedGO.SetActive (true);

			if( card.Reward.Coins > 0 ){
				card.m_cardUnlockedGO.transform.FindChild("Amount").GetComponent<Text>().text = CustomLong.GetLongValueString(card.Reward.Coins).ToString();
				card.m_cardUnlockedGO.transform.FindChild("Icon").GetComponent<SpriteRenderer>().sprite = m_coinSprite;
			}else if(card.Reward.Candy > 0){
				card.m_cardUnlockedGO.transform.FindChild("Amount").GetComponent<Text>().text = card.Reward.Candy.ToString();
				card.m_cardUnlockedGO.transform.FindChild("Icon").GetComponent<SpriteRenderer>().sprite = m_candySprite;
			}
		} else {
			card.m_cardUnlockedGO.SetActive (false);
			card.m_cardLockedGO.SetActive (true);
			card.m_cardWrongMatchGO.SetActive(false);
		}
		// Turning back in 10° steps from 96 ends at -4°.
		while (rot > 0) {
			rot -=10;
			card.m_cardGO.transform.eulerAngles = new Vector3(0, rot, 0);
			yield return null;	
		}

		if (show) {
			if (m_lastCardSelected != null) {
				if( (m_lastCardSelected.Reward.Coins > 0 || m_lastCardSelected.Reward.Candy > 0) ){
					// Cards match by equal amount, not by being the same reward entry.
					if( (m_lastCardSelected.Reward.Coins == card.Reward.Coins && card.Reward.Coins > 0) ||
					   (m_lastCardSelected.Reward.Candy == card.Reward.Candy && card.Reward.Candy > 0) ){
						AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameNormalWin, true);
						m_lastCardSelected.m_cardMatchGO.SetActive(true);
						card.m_cardMatchGO.SetActive(true);
						card.HasBeenMatched = true;
						// The collected reward is the second card's Reward object, so the bonus
						// later added to its coins changes that object.
						m_rewardToCollect = card.Reward;

						//Put all cards far away
						StopCoroutine("StartTimer");
						StartCoroutine(AnimateCards(false));

						Invoke("ShowRewardScreen",1.5f);
					}else if(!m_lastCardSelected.HasBeenMatched){
						AudioManager.Instance.PlaySfx(AudioManager.SfxFile.FailBeep, true);
						m_lastCardSelected.m_cardWrongMatchGO.SetActive(true);
						card.m_cardWrongMatchGO.SetActive(true);
						StartCoroutine( FlipCard(m_lastCardSelected, false) );
						StartCoroutine( FlipCard(card, false) );
					}
				}
				// Clearing the first card makes the next click start a new pair.
				m_lastCardSelected = null;
			} else {
				m_lastCardSelected = card;
			}
		}
		// Runs after the pair check, so a match on the last chance reaches both end-of-game paths.
		if (m_chances <= 0) {
			StopCoroutine("StartTimer");
			StartCoroutine(AnimateCards(false));
			Invoke("ShowRewardScreen",1.5f);
		}
		// Clicks are re-enabled only after the first card of a pair or after a hide, and the
		// second card's show leaves them blocked until the mismatch flips finish.
		if (m_lastCardSelected != null || !show) {
			m_cardShowingAllowed = true;
		}
	}

	void UpdateChanceText(){
		m_chancesTextGO.GetComponent<Text> ().text = m_chances.ToString();
	}

	void ShowRewardScreen(){
		m_inGameGO.SetActive (false);
		m_rewardsScreenGO.SetActive (true);
		if (m_rewardToCollect != null) {

			if( m_rewardToCollect.Candy > 0 ){
				m_rewardsScreenTextGO.GetComponent<Text> ().text = m_rewardToCollect.Candy.ToString();
				m_rewardsScreenIconGO.GetComponent<SpriteRenderer>().sprite = m_candySprite;
			}else if( m_rewardToCollect.Coins > 0 ){
				m_rewardsScreenTextGO.GetComponent<Text> ().text = D88Utils.GetFormattedCurrency(m_rewardToCollect.Coins);
				m_rewardsScreenIconGO.GetComponent<SpriteRenderer>().sprite = m_coinSprite;
			}

			// Timespan is zero if the countdown ran out, so then no bonus is given.
			if(m_timeSpan.Ticks > 0){
				m_bonusCoinsToGive = m_timeSpan.Seconds * m_coinsTimerMultiplier;
				m_rewardScreenBonusCoinsTextGO.GetComponent<Text> ().text = D88Utils.GetFormattedCurrency ((long)m_bonusCoinsToGive);
			}
		} else {
			m_rewardsScreenTextGO.GetComponent<Text>().text = "0";
			m_rewardsScreenIconGO.GetComponent<SpriteRenderer>().sprite = m_coinSprite;
			m_rewardScreenTitleTextGO.GetComponent<Text> ().text = m_noRewardTextString;
			m_rewardScreenCollectBtnTextGO.GetComponent<Text> ().text = "CLOSE";
		}
		// Zeroing the timespan makes a later call of this method compute no new bonus.
		m_timeSpan = new TimeSpan ();
	}

	void OnCollectRewards(){
		float destroyDelay = 1f;
		if (m_rewardToCollect != null) {

			//Add reward
			if( m_rewardToCollect.Coins > 0 ){
				StartCoroutine(ShowRewardAddAnim( AnimationRewardBehaviour.ItemType.Coin, m_rewardToCollect.Coins, false ) );
			}else if(m_rewardToCollect.Candy > 0){
				StartCoroutine(ShowRewardAddAnim( AnimationRewardBehaviour.ItemType.Candy, m_rewardToCollect.Candy, false ) );
			}

			//Add bonus coin
			if(m_bonusCoinsToGive > 0){
				StartCoroutine(ShowRewardAddAnim( AnimationRewardBehaviour.ItemType.Coin,  m_bonusCoinsToGive, true) );
				// The bonus coins join the reward object so the one message carries both.
				m_rewardToCollect.Coins += m_bonusCoinsToGive;
			}

			//Send Messages here
			GameController.Instance.GameRefObject.SendMessage("OnMiniGameReward", m_rewardToCollect);
		} else {
			destroyDelay = 0.2f;
		}
		// Cleared so CloseMiniGame does not send the reward a second time.
		m_rewardToCollect = null;
		Invoke ("CloseMiniGame", destroyDelay);
	}

	private IEnumerator ShowRewardAddAnim(AnimationRewardBehaviour.ItemType type, int itemQty, bool bonusReward){
		int steps = 0;
		// The reward-add animation spawns one or two candy icons, or five coin icons, 0.1 s apart.
		if (type == AnimationRewardBehaviour.ItemType.Candy) {
			if (itemQty > 1) {
				steps = 2;
			} else {
				steps = 1;
			}
		} else {
			steps = 5;	
		}
		while(steps > 0){
			GameObject tempAnim = Instantiate (m_animAddingPrefab, m_rewardsScreenIconGO.transform.position, Quaternion.identity) as GameObject;
			tempAnim.GetComponent<AnimationRewardBehaviour> ().UseImage (type);
			if (bonusReward) {
				tempAnim.transform.position = m_rewardScreenBonusCoinsIconGO.transform.position;
			}
			steps--;
			yield return new WaitForSeconds (0.1f);
		}
	}

	public void CloseMiniGame(){
		// Deactivating the GameObject also stops any coroutines still running on this component.
		gameObject.SetActive (false);
		// A reward is still set only if the game is closed without OnCollectRewards, so it is sent
		// here with its bonus.
		if (m_rewardToCollect != null) {
			if(m_bonusCoinsToGive > 0){
				m_rewardToCollect.Coins += m_bonusCoinsToGive;
			}
			GameController.Instance.GameRefObject.SendMessage ("OnMiniGameReward", m_rewardToCollect);
		}
		GameController.Instance.GameRefObject.SendMessage ("OnMiniGameClosed", MiniGameType.CandyHunt);
	}

}
