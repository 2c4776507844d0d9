/*
 * Runs a timed candy-catching round. Start places the side walls at the screen edges, and
 * StartMiniGame shows the start screen with each candy's price scaled by the tier multiplier.
 * SendWitch begins WitchEnter, which patrols the witch left and right while DropGifts spawns
 * candies until their shared timer runs out; WitchLeave then flies her off and clears
 * m_isShowingWitch. GiveCandyTapReward adds each tapped candy to the coin and candy totals.
 * CheckGameOver waits for an empty candy list and a departed witch before showing the collect
 * popup, where collecting or paying to replay hands the totals to the game object by SendMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WitchMiniGame : MonoBehaviour
{
	public GameObject m_witchGO;
	
	bool m_isShowingWitch = false;
	
	/// <summary>
	/// Seconds left in the current patrol; WitchEnter sets and counts it down, and DropGifts keeps
	/// spawning only while it stays above zero.
	/// </summary>
	float m_timeToFinishPatrol = 15;
	
	public float m_screenRightEdgePos;
	public float m_screenLeftEdgePos;
	
	public List<Sprite> m_candyList = new List<Sprite>();
	
	public Sprite m_inGameCandySprite;
	
	public GameObject m_candyPrefab;
	
	/// <summary>
	/// Candies currently on the field; StopMiniGame destroys them, RemoveCandyFromList takes single
	/// ones out, and CheckGameOver waits for it to empty.
	/// </summary>
	List<GameObject> m_spawnedCandiesList = new List<GameObject>();
	
	public GameObject m_wallR;
	public GameObject m_wallL;

	private static WitchMiniGame _instance;
	
	/// <summary>
	/// Base values per candy colour; StartMiniGame shows them multiplied by the tier multiplier, so
	/// with a multiplier of 2 green reads 600 and orange reads -200.
	/// </summary>
	public readonly int CANDY_REWARD_VALUE_PURPLE = 50;
	public readonly int CANDY_REWARD_VALUE_BLUE = 100;
	public readonly int CANDY_REWARD_VALUE_GREEN = 300;
	public readonly int CANDY_REWARD_VALUE_ORANGE = -100;
	public readonly int CANDY_REWARD_VALUE_INGAMECANDY = 1;
	
	public GameObject m_RewardAddTextGO;
	
	/// <summary>
	/// Running coin total for the round; it can go negative, which UpdateCounter shows in red.
	/// </summary>
	int m_totalCoinRewardToGive = 0;
	
	public GameObject m_miniGameCollectPopup;
	
	/// <summary>
	/// Set by StopMiniGame so that CheckGameOver reports the round closed instead of showing the
	/// collect popup.
	/// </summary>
	bool bWasMiniGameStopped = false;
	
	public GameObject m_counterGO;
	
	public GameObject m_totalCoinScoreText;
	public GameObject m_totalCandyScoreText;
	
	public GameObject m_totalCoinScoreCoinGO;
	public GameObject m_totalCandyScoreCoinGO;
	
	public GameObject m_collectBtnGO;
	
	public GameObject m_playAgainAreaGO;
	
	public GameObject m_playAgainStoreBtnGO;
	
	public GameObject m_playAgainPriceTextGO;
	
	public GameObject m_singleCoinPrefab;
	
	//In Game Popup Score
	public GameObject m_finalCoinScore;
	
	public GameObject m_finalGreenCandyScore;
	public GameObject m_finalPurpleCandyScore;
	public GameObject m_finalOrangeCandyScore;
	public GameObject m_finalBlueCandyScore;
	
	public GameObject m_finalInGameCandyScore;
	
	/// <summary>
	/// Per-colour tap counts shown as "x" counts on the collect popup; m_inGameCandyEarned instead
	/// sums reward amounts.
	/// </summary>
	int m_greenCandyEarned = 0;
	int m_purpleCandyEarned = 0;
	int m_orangeCandyEarned = 0;
	int m_blueCandyEarned = 0;
	int m_inGameCandyEarned = 0;
	
	//Start Screen Popup 
	public GameObject m_startGameGreenCandyScore;
	public GameObject m_startGamePurpleCandyScore;
	public GameObject m_startGameOrangeCandyScore;
	public GameObject m_startGameBlueCandyScore;

	public GameObject m_inGameGreenCandyScore;
	public GameObject m_inGamePurpleCandyScore;
	public GameObject m_inGameOrangeCandyScore;
	public GameObject m_inGameBlueCandyScore;
	
	
	public GameObject m_startScreenGO;
	public GameObject m_closeBtn;
	
	/// <summary>
	/// Amount and type of one tap reward, passed to ShowPoints to pick the floating text's colour
	/// and icon.
	/// </summary>
	public struct Reward
	{
		public RewardType rewardType;
		public int rewardAmount;
	}
	
	// Use this for initialization
	void Start ()
	{
		_instance = this;
		
		// ScreenToWorldPoint of the screen origin gives the world x of the left edge; the right
		// wall takes its negation, mirroring it about x = 0, with y and z kept.
		m_wallR.transform.position = new Vector3(-Camera.main.ScreenToWorldPoint(Vector3.zero).x, m_wallR.transform.position.y, m_wallR.transform.position.z);
		m_wallL.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Vector3.zero).x, m_wallL.transform.position.y, m_wallL.transform.position.z);
		
		D88Utils.SetObjectToScreenPosition(m_closeBtn, D88Utils.ScreenPosition.TopRight); 	
		
		StartMiniGame();
	}
	
	public static WitchMiniGame Instance
	{
		get
		{
			return _instance;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Writes the scaled candy prices to both the in-game legend and the start screen, refreshes
	/// the counter, then shows the start screen; the witch does not move until SendWitch runs.
	/// </summary>
	public void StartMiniGame()
	{		
		//Update prices
		m_inGameGreenCandyScore.GetComponent<TextMesh>().text 		= (CANDY_REWARD_VALUE_GREEN 	*LevelManager.Instance.GetCoinsRewardMultiplierByTier()).ToString();
		m_inGamePurpleCandyScore.GetComponent<TextMesh>().text 		= (CANDY_REWARD_VALUE_PURPLE 	*LevelManager.Instance.GetCoinsRewardMultiplierByTier()).ToString();
		m_inGameOrangeCandyScore.GetComponent<TextMesh>().text 		= (CANDY_REWARD_VALUE_ORANGE 	*LevelManager.Instance.GetCoinsRewardMultiplierByTier()).ToString();
		m_inGameBlueCandyScore.GetComponent<TextMesh>().text 		= (CANDY_REWARD_VALUE_BLUE 		*LevelManager.Instance.GetCoinsRewardMultiplierByTier()).ToString();
		
		m_startGameGreenCandyScore.GetComponent<TextMesh>().text 	= (CANDY_REWARD_VALUE_GREEN 	*LevelManager.Instance.GetCoinsRewardMultiplierByTier()).ToString();
		m_startGamePurpleCandyScore.GetComponent<TextMesh>().text 	= (CANDY_REWARD_VALUE_PURPLE 	*LevelManager.Instance.GetCoinsRewardMultiplierByTier()).ToString();
		m_startGameOrangeCandyScore.GetComponent<TextMesh>().text 	= (CANDY_REWARD_VALUE_ORANGE 	*LevelManager.Instance.GetCoinsRewardMultiplierByTier()).ToString();
		m_startGameBlueCandyScore.GetComponent<TextMesh>().text 	= (CANDY_REWARD_VALUE_BLUE 		*LevelManager.Instance.GetCoinsRewardMultiplierByTier()).ToString(); 
		
		UpdateCounter();
		
		m_startScreenGO.SetActive(true);
	}
	
	/// <summary>
	/// Ignored while a witch is showing, so repeated presses cannot start a second patrol. It shows
	/// the collect and replay controls with a replay price of 5 times the low candy multiplier,
	/// e.g. "10 x" for a multiplier of 2.
	/// </summary>
	void SendWitch()
	{
		if (!m_isShowingWitch)
		{
			m_startScreenGO.SetActive(false);
			
			m_collectBtnGO.SetActive(true);
			
			m_playAgainPriceTextGO.GetComponent<TextMesh>().text = (5*LevelManager.Instance.GetCandyRewardMultiplierByTierLow()).ToString() + " x";
			m_playAgainAreaGO.SetActive(true);
			
			m_counterGO.SetActive(true);
			
			// Restarting by name stops any earlier WitchEnter that was started the same way.
			StopCoroutine("WitchEnter");
			StartCoroutine("WitchEnter");
		}
	}
	
	void CancelMiniGame()
	{
		ResetMiniGameAndStop();
	}
	
	void CloseMiniGame()
	{
		StopMiniGame();
	}
	
	IEnumerator WitchEnter()
	{		
		// The integer Random.Range excludes its upper bound, so a patrol lasts 12 to 19 seconds.
		m_timeToFinishPatrol = UnityEngine.Random.Range(12,20);
		//Show HUD of rewards
		transform.FindChild("Counter").gameObject.SetActive(true);
		
		m_isShowingWitch = true;
		
		AudioManager.Instance.PlayPromoSfx(AudioManager.PromoSfxFile.WitchEnter, false); 
		
		bool earlyCandygiven = false;
		
		StopCoroutine(CheckGameOver());
		StartCoroutine(CheckGameOver());
		
		bool moveRight = true;
		
		// Turn points are redrawn at each turn, so the patrol width varies; the integer range
		// gives a right edge of 3 or 4.
		float rightEdge = UnityEngine.Random.Range(3,5);
		float leftEdge = UnityEngine.Random.Range(-3,-5);
		
		while (m_timeToFinishPatrol > 0)
		{
			m_timeToFinishPatrol -= Time.deltaTime;
			
			// Candy dropping starts once per entry, on the first frame the witch reaches x = -5.
			if (m_witchGO.transform.position.x >= -5.0f && !earlyCandygiven)
			{
				StopCoroutine("DropGifts");
				StartCoroutine("DropGifts", 3);			
				earlyCandygiven = true;
			}
			
			if (moveRight)
			{
				// Steps a fixed 1/17 world unit each frame, independent of Time.deltaTime.
				m_witchGO.transform.position += Vector3.right / 17;
				
				if (m_witchGO.transform.position.x > rightEdge)
				{
					moveRight = false;
					
					leftEdge = UnityEngine.Random.Range(-3,-5);
					
					// Turning 180 degrees about y mirrors the witch to face left; resetting to
					// zero faces her right again.
					m_witchGO.transform.eulerAngles = Vector3.up*180;
				}
			}
			else
			{
				m_witchGO.transform.position -= Vector3.right / 17;
				
				if (m_witchGO.transform.position.x < leftEdge)
				{
					moveRight = true;
					
					rightEdge = UnityEngine.Random.Range(3,5);
					m_witchGO.transform.eulerAngles = Vector3.zero;
				}
			}

			yield return null;
		}
		
		AudioManager.Instance.PlayPromoSfx(AudioManager.PromoSfxFile.WitchStay, false); 
		
		yield return null;
		
		//none left... make them leave
		StopCoroutine("WitchLeave");
		// A leave speed of 3 gives steps of 3/45 = 1/15 unit per frame.
		StartCoroutine("WitchLeave", 3);
		
		yield break;
	}
	
	/// <summary>
	/// Flies the witch right by speed/45 units per frame until she passes m_screenRightEdgePos. It
	/// then moves her back to the left edge for the next entry and clears m_isShowingWitch, which
	/// lets CheckGameOver finish and SendWitch run again.
	/// </summary>
	IEnumerator WitchLeave(int speed)
	{
		m_witchGO.transform.eulerAngles = Vector3.zero;
		
		AudioManager.Instance.PlayPromoSfx(AudioManager.PromoSfxFile.WitchExit, false);
		
		while (m_witchGO.transform.position.x < m_screenRightEdgePos)
		{
			m_witchGO.transform.position += Vector3.right / 45 * speed;
			yield return null;
		}
			
		m_witchGO.transform.position = new Vector3(m_screenLeftEdgePos, m_witchGO.transform.position.y, m_witchGO.transform.position.z);
		
		m_isShowingWitch = false;
	}
	
	/// <summary>
	/// Spawns one candy every 0.5 to 1.5 seconds below the witch's first child while the patrol
	/// timer runs, registering each in m_spawnedCandiesList.
	/// </summary>
	IEnumerator DropGifts()
	{
		string lastCandy = string.Empty;
		
		int inGameCandyChance = 0;
		
		while (m_timeToFinishPatrol > 0)
		{
			Sprite randomCandyToShow = null;
			
			// Right after an orange candy, the next drop has a one-in-three chance (a draw of 0
			// from 0..2) of being the in-game candy sprite.
			if (lastCandy == "candy3")
			{
				inGameCandyChance = UnityEngine.Random.Range(0,3);
				
				lastCandy = string.Empty;
				
				if (inGameCandyChance == 0)
					randomCandyToShow = m_inGameCandySprite;
				else
					randomCandyToShow = m_candyList[UnityEngine.Random.Range(0,m_candyList.Count)];
			}
			else
			{
				randomCandyToShow = m_candyList[UnityEngine.Random.Range(0,m_candyList.Count)];
			}
			
			Vector3 witchPos = m_witchGO.transform.GetChild(0).position;
			witchPos = new Vector3(witchPos.x, witchPos.y, -1f);
						
			GameObject TempCandy = Instantiate (m_candyPrefab, witchPos + Vector3.down*0.5f, Quaternion.identity) as GameObject;
			
			// A random sideways push between -300 and 300 scatters the drops.
			TempCandy.GetComponent<Rigidbody2D>().AddForce(Vector3.right * UnityEngine.Random.Range(-3f,3f) * 100);
			
			// The candy object takes its sprite's name, which GiveCandyTapReward later matches to
			// count and score it.
			TempCandy.name = randomCandyToShow.name;
			
			m_spawnedCandiesList.Add(TempCandy);
			
			TempCandy.GetComponent<SpriteRenderer>().sprite = randomCandyToShow;
			
			GiftBehaviour currentCandyLogic = TempCandy.GetComponent<GiftBehaviour>();
			
			// A sprite matching none of these names leaves m_currentType at the prefab's value.
			if (randomCandyToShow.name == "candy1")
			{
				currentCandyLogic.m_currentType = GiftBehaviour.CandyType.Green;
				
			}
			else if (randomCandyToShow.name == "candy2")
			{
				currentCandyLogic.m_currentType = GiftBehaviour.CandyType.Purple;
				
			}
			else if (randomCandyToShow.name == "candy3")
			{
				currentCandyLogic.m_currentType = GiftBehaviour.CandyType.Orange;
				
				lastCandy = "candy3";
			}
			else if (randomCandyToShow.name == "candy4")
			{
				currentCandyLogic.m_currentType = GiftBehaviour.CandyType.Blue;
				
			}
			else if (randomCandyToShow.name == "candy_single")
			{
				currentCandyLogic.m_currentType = GiftBehaviour.CandyType.InGameCandy;
			}
			
			//Buff allowance for the good ones
			if (currentCandyLogic.m_currentType != GiftBehaviour.CandyType.Orange)
			{
				// Draws 0 to 4, so DestroyDelay drops by up to four DestroyDelayDelta steps;
				// orange candies keep the full delay.
				int tempNo = UnityEngine.Random.Range(0,5);	
				
				currentCandyLogic.DestroyDelay -= currentCandyLogic.DestroyDelayDelta*tempNo;
			}
			
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f,1.5f));
		}
		
		yield break;
	}
	
	/// <summary>
	/// A non-zero coin amount, positive or negative, is added to the round's coin total; otherwise
	/// a positive candy amount is only displayed. The name switch then counts the colour and shows
	/// floating points.
	/// </summary>
	public void GiveCandyTapReward(GameObject Candy)
	{		
		Reward tempReward = new Reward();
		
		tempReward.rewardType = RewardType.Coins; //We always have candy on the field...
		
		if (Mathf.Abs(Candy.GetComponent<GiftBehaviour>().m_coinRewardAmount)>0)
		{
			tempReward.rewardAmount = Candy.GetComponent<GiftBehaviour>().m_coinRewardAmount;
			
			m_totalCoinRewardToGive += tempReward.rewardAmount;
		}
		else if(Candy.GetComponent<GiftBehaviour>().m_candyRewardAmount>0)
		{
			tempReward.rewardAmount = Candy.GetComponent<GiftBehaviour>().m_candyRewardAmount;
		}
		
		switch(Candy.name)
		{
			case "candy1":
					StopCoroutine(ShowPoints(tempReward));
	            	StartCoroutine(ShowPoints(tempReward));
					m_greenCandyEarned++;
				break;
			case "candy2":
					StopCoroutine(ShowPoints(tempReward));
	            	StartCoroutine(ShowPoints(tempReward));
					m_purpleCandyEarned++;
				break;
			case "candy3":
					StopCoroutine(ShowPoints(tempReward));
	            	StartCoroutine(ShowPoints(tempReward));
					m_orangeCandyEarned++;
				break;
			case "candy4":
					StopCoroutine(ShowPoints(tempReward));
	            	StartCoroutine(ShowPoints(tempReward));
					m_blueCandyEarned++;
				break;
			case "candy_single":
					// The single candy pays 1 times the low tier multiplier in candy, e.g. 3 for a
					// multiplier of 3, replacing whatever amount was read above.
					tempReward.rewardType = RewardType.Candy;
					tempReward.rewardAmount = CANDY_REWARD_VALUE_INGAMECANDY*LevelManager.Instance.GetCandyRewardMultiplierByTierLow();
					StopCoroutine(ShowPoints(tempReward));
	            	StartCoroutine(ShowPoints(tempReward));
					m_inGameCandyEarned += tempReward.rewardAmount;
				break;
		}
		
		UpdateCounter();
		
	}
	
	/// <summary>
	/// Spawns a floating label near the tap: candy rewards show in orange with the icon hidden, and
	/// coins show green with "+" or red with their own minus sign.
	/// </summary>
	IEnumerator ShowPoints(Reward reward)
	{
		int rewardAmount = reward.rewardAmount;
		
        GameObject TempTextGO = (GameObject)Instantiate(m_RewardAddTextGO);

        Vector2 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
        // Placed 1.8 units above and 1 unit left of the pointer's world position.
        TempTextGO.transform.position = new Vector3(mouseWorldPos.x, mouseWorldPos.y, 0) + Vector3.up * 1.8f + Vector3.left;
		
        TempTextGO.GetComponent<CustomSortingLayer>().SortingLayerName = "Popup";
        TempTextGO.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = "Popup";

        TempTextGO.SetActive(true);
		
		if (reward.rewardType == RewardType.Candy)
		{
			TempTextGO.transform.GetChild(0).gameObject.SetActive(false);
			 TempTextGO.GetComponent<TextMesh>().color = new Color(1f, 164f / 255f, 0f);
			TempTextGO.GetComponent<TextMesh>().text = "+" + rewardAmount.ToString();
		}
		else
		{
			TempTextGO.transform.GetChild(0).gameObject.SetActive(true);
			if (rewardAmount > 0)
			{
	            TempTextGO.GetComponent<TextMesh>().text = "+" + rewardAmount.ToString();
	            TempTextGO.GetComponent<TextMesh>().color = Color.green;
			}
	        else
			{
	        	TempTextGO.GetComponent<TextMesh>().text = rewardAmount.ToString();
	        	TempTextGO.GetComponent<TextMesh>().color = Color.red;
			}
		}

        TextMesh GOTextMesh = TempTextGO.GetComponent<TextMesh>();
		SpriteRenderer DollarSign = TempTextGO.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();

        // After 0.4 seconds the label fades by 0.025 alpha per frame, taking 40 frames while
        // rising 0.01 per frame, about 0.4 units in all, before it is destroyed.
        yield return new WaitForSeconds(0.4f);

        float alpha = 1.0f;

        while (alpha > 0.0f)
        {
            alpha -= 0.025f;
            GOTextMesh.color = new Color(GOTextMesh.color.r, GOTextMesh.color.g, GOTextMesh.color.b, alpha);
            TempTextGO.transform.position += Vector3.up * 0.01f;
            DollarSign.color = new Color(DollarSign.color.r, DollarSign.color.g, DollarSign.color.b, alpha);
            yield return null;
        }

        Destroy(TempTextGO.gameObject);
	}
	
	void OnCollectCoins()
	{
		GiveRewardsAndClose(false);
	}
	
	/// <summary>
	/// Hides the collect and replay controls and pays out first, so the totals are delivered
	/// whether the round ends by animation or at once.
	/// </summary>
	void GiveRewardsAndClose(bool bPlayAgain)
	{
		m_collectBtnGO.SetActive(false);
		
		m_playAgainAreaGO.SetActive(false);

		GiveMiniGameRewards();

		// With nothing positive to pay out, the round closes at once, and a paid replay is launched.
		if (m_totalCoinRewardToGive > 0 || m_inGameCandyEarned > 0)
		{	
            StartCoroutine(AnimateRewardsInHUD(bPlayAgain));
		}
		else
		{
			ResetMiniGameAndStop();
			if (bPlayAgain)
			{
				GameController.Instance.GameRefObject.GetComponent<SlotGame>().LaunchMiniGame(MiniGameType.TrickOrTreat, 3, false);
			}
		}
	} 
	
	/// <summary>
	/// Packs the coin total, possibly negative, and the earned candy into a DailyBonus.Reward and
	/// sends it to the game object's OnMiniGameReward handler.
	/// </summary>
	void GiveMiniGameRewards()
	{	
		//Give Points to player
		DailyBonus.Reward tempReward = new DailyBonus.Reward();
		
		tempReward.Coins = m_totalCoinRewardToGive;
		tempReward.Candy = m_inGameCandyEarned;
				
		GameController.Instance.GameRefObject.SendMessage("OnMiniGameReward", tempReward);
	} 
	
	/// <summary>
	/// Costs 5 times the low candy multiplier. With enough candy, the round's rewards are paid and
	/// the replay is set up before the cost is deducted, and the spend is reported only when the
	/// services instance exists. Short of candy, it shows the animated store button and a toast
	/// instead.
	/// </summary>
	void OnPlayAgain()
	{
		int Cost = 5*LevelManager.Instance.GetCandyRewardMultiplierByTierLow();
		
		if (GameSaveManager.Instance.TotalCandy >= Cost)
		{
			GiveRewardsAndClose(true);
			
			//Deduct credits		
            GameSaveManager.Instance.TotalCandy -= Cost;
        
            GameController.Instance.GameRefObject.SendMessage("UpdateTotalCandyText");
            		
			PromoManager.Instance.CheckAndShowVIPpromo();		
			
	         if (GPServicesManager.Instance != null)
	         {
	             GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.CandySpent, (uint)Cost);
	         }
		}
		else
		{
			m_playAgainStoreBtnGO.SetActive(true);
			
			m_playAgainStoreBtnGO.GetComponent<Animation>().Play();
			
			Toast.GetInstance.ShowToast("Not Enough Candy! Visit Store...", 1f, 2f, 2f);
		}
	}
	
	void OnPlayAgainStoreBtnClick()
	{
		GameController.Instance.GameRefObject.SendMessage("SwitchMiniGameToCandyStore", MiniGameType.TrickOrTreat);
	}
	
	/// <summary>
	/// Hides the store button and shows the collect popup again, so the player can retry or
	/// collect.
	/// </summary>
	public void ResumeMiniGame()
	{
		m_playAgainStoreBtnGO.SetActive(false);
		m_miniGameCollectPopup.SetActive(true);
	}
	
	/// <summary>
	/// Zero coins show green; only a negative total turns red.
	/// </summary>
	void UpdateCounter()
	{
		m_totalCoinScoreText.GetComponent<TextMesh>().text = m_totalCoinRewardToGive.ToString();
		m_totalCandyScoreText.GetComponent<TextMesh>().text = m_inGameCandyEarned.ToString();
		
		
		if (m_totalCoinRewardToGive >= 0)
			m_totalCoinScoreText.GetComponent<TextMesh>().color = Color.green;
		else
			m_totalCoinScoreText.GetComponent<TextMesh>().color = Color.red;
	}
	
	/// <summary>
	/// Polls each frame until no candy remains and the witch has left, then hides the counter. It
	/// either fills the collect popup with totals and per-colour counts or, after StopMiniGame,
	/// reports the round closed.
	/// </summary>
	IEnumerator CheckGameOver()
	{
		while (m_spawnedCandiesList.Count > 0 || m_isShowingWitch)
		{
			yield return null;
		}
		
		m_counterGO.SetActive(false);

		if (!bWasMiniGameStopped)
		{
	        m_miniGameCollectPopup.SetActive(true);

	        m_finalCoinScore.GetComponent<TextMesh>().text       = m_totalCoinRewardToGive.ToString();

	        m_finalGreenCandyScore.GetComponent<TextMesh>().text  = "x" + m_greenCandyEarned;
	        m_finalPurpleCandyScore.GetComponent<TextMesh>().text = "x" + m_purpleCandyEarned;
	        m_finalOrangeCandyScore.GetComponent<TextMesh>().text = "x" + m_orangeCandyEarned;
	        m_finalBlueCandyScore.GetComponent<TextMesh>().text   = "x" + m_blueCandyEarned;
	        m_finalInGameCandyScore.GetComponent<TextMesh>().text = m_inGameCandyEarned.ToString();

			// The win sound plays only when something positive was earned.
			if (m_inGameCandyEarned > 0 || m_totalCoinRewardToGive > 0)
			{
				AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameOverWin, true);
			}
		}
		else
		{
			GameController.Instance.GameRefObject.SendMessage("OnMiniGameClosed", MiniGameType.TrickOrTreat);
		}
	}
	
	public void RemoveCandyFromList(GameObject Candy)
	{
		m_spawnedCandiesList.Remove(Candy);
	}
	
	/// <summary>
	/// Destroys every spawned candy, stops the named coroutines, and sends the witch off at speed
	/// 10 (10/45 units per frame) unless she already sits at or left of the left edge. Passing
	/// pauseMiniGame as true skips the closed message in ResetMiniGameAndStop.
	/// </summary>
	public void StopMiniGame(bool pauseMiniGame = false)
	{
		bWasMiniGameStopped = true;
		
		foreach (GameObject tempGO in m_spawnedCandiesList)
		{
			Destroy(tempGO);
		}
		
		m_spawnedCandiesList.Clear();
		
		// Stopping by name only halts coroutines that were started by name, which matches how
		// these are started.
		StopCoroutine("DropGifts");
		StopCoroutine("WitchEnter");
		StopCoroutine("WitchLeave");
		
		if (m_witchGO.transform.position.x > m_screenLeftEdgePos)
		{
			StartCoroutine("WitchLeave", 10);
		}
		
		ResetMiniGameAndStop(pauseMiniGame);
	}
	
	/// <summary>
	/// Hides the counter, start screen and collect popup; unless pausing, it first tells the game
	/// object the round closed.
	/// </summary>
	void ResetMiniGameAndStop(bool pauseMiniGame = false)
	{
		if (!pauseMiniGame)
		{
			GameController.Instance.GameRefObject.SendMessage("OnMiniGameClosed", MiniGameType.TrickOrTreat);
		}
		
		m_counterGO.SetActive(false);
		m_startScreenGO.SetActive(false);
		m_miniGameCollectPopup.SetActive(false);
	}
	
	/// <summary>
	/// Fires five coin flyers when coins are positive and min(candy, 5) candy flyers, one of each
	/// per 0.1 seconds; e.g. 200 coins and 3 candy give five passes, with candy on the first three
	/// only.
	/// </summary>
	IEnumerator AnimateRewardsInHUD(bool bPlayAgain)
	{
		GameObject candyHUDSign = GameObject.FindGameObjectWithTag("CandySign").gameObject;
		
        m_counterGO.SetActive(false);
        
        int m_coinsCount = m_totalCoinRewardToGive > 0 ? 5 : 0;
        int m_candyCount = Mathf.Min(m_inGameCandyEarned, 5);

        while (m_coinsCount > 0 || m_candyCount > 0)
        {
            if (m_coinsCount > 0)
            {
                GameObject tempObj = Instantiate(m_singleCoinPrefab, m_totalCoinScoreCoinGO.transform.position, Quaternion.identity) as GameObject;
            }

            // Counters keep falling past zero; the loop ends once both are zero or below.
            m_coinsCount--;

            if (m_candyCount > 0)
            {
                GameObject tempObj = Instantiate(m_singleCoinPrefab, m_totalCandyScoreCoinGO.transform.position, Quaternion.identity) as GameObject;
                
                tempObj.GetComponent<AnimationRewardBehaviour>().UseImage(AnimationRewardBehaviour.ItemType.Candy);
                tempObj.GetComponent<AnimationRewardBehaviour>().TargetObject = candyHUDSign;
                tempObj.GetComponent<AnimationRewardBehaviour>().speed = 5f;
            }

            m_candyCount--;

            yield return new WaitForSeconds(0.1f);
        }
        
        // Waits 0.5 seconds after the last flyer before closing and, for a paid replay,
        // relaunching the trick-or-treat round.
        yield return new WaitForSeconds(0.5f);

		ResetMiniGameAndStop();
		
		if (bPlayAgain)
		{
			GameController.Instance.GameRefObject.GetComponent<SlotGame>().LaunchMiniGame(MiniGameType.TrickOrTreat, 3, false);
		}

		yield break;
	}
}
