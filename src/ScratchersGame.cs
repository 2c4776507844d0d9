/*
 * Runs the scratch-card mini-game. Four cards get random rewards; the first card is unlocked and
 * each later card unlocks after the one before it is scratched. Tapping an unlocked card asks once
 * for its candy cost. After payment a dummy copy of the card flips to the screen centre, where
 * mouse drags erase a cloned cover texture. Once less than 30% of the cover remains, the reward is
 * added and Chances counts the card. The game ends on the 15-candy reward or the fourth card, and
 * collecting sends the totals on and closes the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ScratchersGame : MonoBehaviour
{
    /// <summary>
    /// Single instance, set in Awake and returned by GetInstance.
    /// </summary>
    private static ScratchersGame _instance;

    private int m_candyWon;
    private int m_coinsWon;

    //fixed objects
    public GameObject m_scratcherGameGO;
    private GameObject m_dummyCardGO;
    private GameObject m_card1Go;
    private GameObject m_card2Go;
    private GameObject m_card3Go;
    private GameObject m_card4Go;
    private GameObject m_overlay;
    /// <summary>
    /// Pool of reward kinds that Initialize draws from, using a copy.
    /// </summary>
    public ScratchersWinType[] m_rewardList;
    //end fixed
    private ScratcherCard[] scratcherCards;
    private ScratcherCard dummyScratcherCard;

    [Header("Card Gameobjects")]
    public Sprite m_scratchBG;
    public TextMesh m_coinsWonText;
    public TextMesh m_candyWonText;
    public GameObject m_closeBtn;
    public GameObject m_collectBtnContainer;
    /// <summary>
    /// Candy cost of each card by index; Initialize reads four entries.
    /// </summary>
    public int[] candyRequiredPerCard;
    public GameObject[] HUDBtns;
    public GameObject m_gameOverPopup;
    public GameObject m_purchaseConfirmationGO;
    public TextMesh m_purchaseConfirmationAmt;
    
    [Header("Reward Add Animation")]
    public GameObject m_animationRewardPrefab;
    public GameObject m_animationCoinInitialPos;
    public GameObject m_animationCandyInitialPos;
    public float m_coinsAnimationSpeed = 10.0f;
    public float m_candyAnimationSpeed = 10.0f;

    [Header("Text on info TextMesh")]
    public GameObject m_infoTextGO;
    public string m_normalMsg = "Tap Unlocked Ticket to Play!";
    public string m_afterWinMsg = "Game Over! Collect Your Winnings!";

    /// <summary>
    /// Master copy of the sprite's cover pixels; each reveal scratches a clone of it.
    /// </summary>
    private Texture2D mainTexture;
    private Texture2D newTex;
    private Rect rect;
    private bool canScratch;
    private bool gameOver;
    private GenericPopup m_GenericPopup;

    /// <summary>
    /// totalPixel is the cover's pixel count; remainingPixel counts the unerased pixels of the
    /// current clone.
    /// </summary>
    private int totalPixel;
    private int remainingPixel;

    /// <summary>
    /// Index of the card being bought or scratched. It is set in OnTicketClicked and read by the
    /// purchase, scratch and reveal steps.
    /// </summary>
    private int cardNo;
    private byte chances;

    [Header("Out of candy toast")]
    private string m_toastMsg = "Out of Candy! Buy More...";
    private float m_toastDuration = 0.75f;
    private float m_toastScaleX = 3.0f;
    private float m_toastScaleY = 2.0f;

    public byte Chances
    {
        get { return chances; }
        // Any scratched card swaps the close button for the collect buttons, and zero restores the
        // close button, as Initialize does.
        set 
		{
			chances = value;
			if(value > 0)
			{
				m_closeBtn.SetActive(false);
				m_collectBtnContainer.SetActive(true);
			}
			else
			{
				m_closeBtn.SetActive(true);
				m_collectBtnContainer.SetActive(false);
			}
		}
    }

    public static ScratchersGame GetInstance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // Only the first instance is kept; a later one destroys its own GameObject.
        if (_instance != null)
        {
            GameObject.Destroy(gameObject);
        }
        else
        {
            _instance = this;
        }
    }

    void Start()
    {
        m_dummyCardGO = m_scratcherGameGO.transform.FindChild("Card_Dummy").gameObject;
		m_card1Go = m_scratcherGameGO.transform.FindChild("Card1").gameObject;
		m_card2Go = m_scratcherGameGO.transform.FindChild("Card2").gameObject;
		m_card3Go = m_scratcherGameGO.transform.FindChild("Card3").gameObject;
		m_card4Go = m_scratcherGameGO.transform.FindChild("Card4").gameObject;
        m_overlay = m_scratcherGameGO.transform.FindChild("overlay").gameObject;
        // Copying the sprite's region gives a texture of exactly the rect's size, so Scratch can
        // clip pixel positions against rect.
        rect = m_scratchBG.rect;
        Color[] pixels = m_scratchBG.texture.GetPixels((int)rect.x, (int)rect.y, (int)rect.width, (int)rect.height);
        totalPixel = pixels.Length;

        mainTexture = new Texture2D((int)rect.width, (int)rect.height);
        mainTexture.SetPixels(pixels);
        mainTexture.Apply();
        
        StartGame();
    }

    void Update()
    {
        if (canScratch)
        {
            if (Input.GetMouseButton(0))
            {
                Scratch();
            }
            else
            {
                // Releasing the button stops the scratch sound that was started with the true
                // flag.
                if (AudioManager.Instance.IsSfxPlaying(true))
                {
                    AudioManager.Instance.StopSfx(true);
                }
            }
        }
    }

    private void Initialize()
    {
        m_candyWon = 0;
        m_coinsWon = 0;
        gameOver = false;
        // Set through the property so the close button shows again and the collect buttons hide.
        Chances = 0;

        m_coinsWonText.text = string.Empty + m_coinsWon;
        m_candyWonText.text = string.Empty + m_candyWon;

        scratcherCards = new ScratcherCard[4];
		scratcherCards[0] = new ScratcherCard(m_card1Go, mainTexture, false);
		scratcherCards[1] = new ScratcherCard(m_card2Go, mainTexture, false);
		scratcherCards[2] = new ScratcherCard(m_card3Go, mainTexture, false);
		scratcherCards[3] = new ScratcherCard(m_card4Go, mainTexture, false);
        
        dummyScratcherCard = new ScratcherCard(m_dummyCardGO, mainTexture, true);

        // Drawing from a copy leaves m_rewardList unchanged between games.
        ScratchersWinType[] arrayTemp = new ScratchersWinType[m_rewardList.Length];
        for (int i = 0; i < m_rewardList.Length; i++)
        {
            arrayTemp[i] = m_rewardList[i];
        }

        for (int i = 0; i < 4; i++)
        {
            // Each draw may pick any slot, then overwrites that slot with Candy_Max. If slot 2 is
            // drawn for cards 1 and 3, card 3 gets the 15-candy reward.
            int randomPos = UnityEngine.Random.Range(0, arrayTemp.Length);
            ArrangeScratcherCardRewards(scratcherCards[i], arrayTemp[randomPos]);
            arrayTemp[randomPos] = ScratchersWinType.Candy_Max;
            // candyRequiredPerCard must hold at least four entries.
            scratcherCards[i].CandyRequiredToUnlock = candyRequiredPerCard[i];

            if (i == 0)
            {
                scratcherCards[i].Locked = false;
            }
            else
            {
                scratcherCards[i].Locked = true;
            }
        }

        // While the game object is still inactive, as it is before StartScratchers activates it,
        // this returns early and leaves the HUD buttons as they are.
        DisableHUDBtns(false);
        m_gameOverPopup.SetActive(false);
        m_purchaseConfirmationGO.SetActive(false);
        m_infoTextGO.GetComponent<TextMesh>().text = m_normalMsg;
    }

    void ArrangeScratcherCardRewards(ScratcherCard Card, ScratchersWinType WinType)
    {
        switch (WinType)
        {
            case ScratchersWinType.Coins_1k:
                Card.RewardType = RewardType.Coins;
                Card.rewardValue = 1000;
                Card.setText(CustomLong.GetLongValueString(Card.rewardValue));
                break;
            case ScratchersWinType.Coins_2k:
                Card.RewardType = RewardType.Coins;
                Card.rewardValue = 2000;
                Card.setText(CustomLong.GetLongValueString(Card.rewardValue));
                break;
            case ScratchersWinType.Coins_3k:
                Card.RewardType = RewardType.Coins;
                Card.rewardValue = 3000;
                Card.setText(CustomLong.GetLongValueString(Card.rewardValue));
                break;
            case ScratchersWinType.Coins_4k:
                Card.RewardType = RewardType.Coins;
                Card.rewardValue = 4000;
                Card.setText(CustomLong.GetLongValueString(Card.rewardValue));
                break;
            case ScratchersWinType.Coins_5k:
                Card.RewardType = RewardType.Coins;
                Card.rewardValue = 5000;
                Card.setText(CustomLong.GetLongValueString(Card.rewardValue));
                break;
            case ScratchersWinType.Coins_7_5k:
                Card.RewardType = RewardType.Coins;
                Card.rewardValue = 7500;
                Card.setText(CustomLong.GetLongValueString(Card.rewardValue));
                break;
            case ScratchersWinType.Coins_10k:
                Card.RewardType = RewardType.Coins;
                Card.rewardValue = 10000;
                Card.setText(CustomLong.GetLongValueString(Card.rewardValue));
                break;
            case ScratchersWinType.Candy_2:
                Card.RewardType = RewardType.Candy;
                Card.rewardValue = 2;
                Card.setText(Card.rewardValue.ToString());
                break;
            case ScratchersWinType.Candy_Max:
                Card.RewardType = RewardType.Candy;
                Card.rewardValue = 15;
                Card.setText(Card.rewardValue.ToString());
                break;
            default:
                Card.setText("default");
                break;
        }

        // Coin rewards are scaled after the switch by the tier multiplier and their text is
        // redrawn. For example, Coins_2k with a multiplier of 3 becomes 6000.
        if(Card.RewardType == RewardType.Coins)
        {
            Card.rewardValue *= LevelManager.Instance.GetCoinsRewardMultiplierByTier();
            Card.setText(CustomLong.GetLongValueString(Card.rewardValue));
        }
    }

    //Fn to start a new game
    public void StartGame()
    {
        StartScratchers();
    }

    //Fn to resume the game if the player accidentally goes back to the main page
    public void ResumeGame()
    {
        // Skipping Initialize keeps the rewards, payments and scratched cards as they were.
        StartScratchers(true);
    }

    //Fn called when player clicks on a ticket to scratch it
    public void OnTicketClicked(string ticketNo)
    {
        if (gameOver)
        {
            ObsatixLogger.Log("Game is complete: Either your chances are complete or you won max (15 candies)");
            m_infoTextGO.GetComponent<Animation>().Play();
            return;
        }

        // Ticket numbers are 1-based strings, so "2" selects index 1. A non-numeric string makes
        // int.Parse throw.
        int cardIndex = int.Parse(ticketNo);
        cardIndex--;

        if (scratcherCards[cardIndex].Scratched)
            return;

        if (scratcherCards[cardIndex].Locked)
            return;

        cardNo = cardIndex;

        // Candy is only checked here. The charge happens later in CandyDeductedSuccessfully, which
        // uses the cardNo stored above.
        if (!scratcherCards[cardIndex].candyPaid)
        {
            if (GameSaveManager.Instance.TotalCandy >= scratcherCards[cardIndex].CandyRequiredToUnlock)
            {
                m_overlay.SetActive(true);
                m_purchaseConfirmationAmt.text = scratcherCards[cardIndex].CandyRequiredToUnlock.ToString();
                m_purchaseConfirmationGO.SetActive(true);
                DisableHUDBtns(true);
            }
            else
            {
                Toast.GetInstance.ShowToast(m_toastMsg, m_toastDuration, m_toastScaleX, m_toastScaleY);
                // Too little candy sends the player to the candy store instead of showing the
                // confirmation popup.
                GameController.Instance.GameRefObject.SendMessage("SwitchMiniGameToCandyStore", MiniGameType.Scratchers);  
            }
        }
        else
        {
            BringCardToFront(cardNo);
        }
    }

    //fn to bring the card to front, ex. from beside to center of the screen
    private void BringCardToFront(int CardNo)
    {
        // A fresh cover clone is made for each reveal, so each card starts fully covered.
        ResetDummyCard();
        placeDummyCardString(CardNo);
        DisableHUDBtns(true);

        dummyScratcherCard.cardGO.SetActive(true);
        dummyScratcherCard.cardGO.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
        scratcherCards[CardNo].cardGO.SetActive(false);
        dummyScratcherCard.cardGO.transform.position = scratcherCards[CardNo].cardGO.transform.position;
        AudioManager.Instance.PlaySfx(AudioManager.SfxFile.PopupDisplay, true);
        // Stopping by name first ends a running flip, so only one coroutine moves the dummy card.
        StopCoroutine("Rotate");
        StartCoroutine("Rotate");
    }

    //Fn to show which continer contains which type of reward
    void placeDummyCardString(int CardNo)
    {
        dummyScratcherCard.RewardType = scratcherCards[CardNo].RewardType;
        dummyScratcherCard.setText(scratcherCards[CardNo].getText());
    }

    //FN to reset the scratch texture
    void ResetDummyCard()
    {
        remainingPixel = totalPixel;
        // Cloning leaves mainTexture untouched, so scratches never carry over into the next card.
        newTex = (Texture2D)Instantiate(mainTexture);
        dummyScratcherCard.scratchBG.transform.FindChild("BG").gameObject.GetComponent<Renderer>().material.mainTexture = newTex;
    }

    //FN to rotate the card when it comes from behind to show that it is a  flip effect
    IEnumerator Rotate()
    {
        // The loop runs 46 frames with angles 4 to 184. The scale gains the sum of angle/3000,
        // about 1.44, taking it from 0.7 to about 2.14.
        int angle = 0;
        while (angle <= 180)
        {
            angle += 4;
            dummyScratcherCard.cardGO.transform.eulerAngles = new Vector3(angle, angle, angle);
            dummyScratcherCard.cardGO.transform.localScale += new Vector3(angle, angle, angle) / 3000;
            // Each frame moves the card toward the origin by a fraction deltaTime*3 of the
            // distance from m_dummyCardGO. The lines after the loop snap position and rotation
            // exactly.
            dummyScratcherCard.cardGO.transform.position = Vector3.Lerp(m_dummyCardGO.transform.position, Vector3.zero, Time.deltaTime * 3);

            yield return null;
        }

        dummyScratcherCard.cardGO.transform.eulerAngles = Vector3.zero;
        dummyScratcherCard.cardGO.transform.position = Vector3.zero;
        m_overlay.SetActive(true);
        // Scratching is enabled only once the card is centred.
        canScratch = true;
    }

    //Fn to differentiate the scratch renders from each other and scratch that practicular texture
    void Scratch()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit = new RaycastHit();
        // Only colliders on the Scratchers layer within 100 units are hit, and hit.textureCoord
        // needs a MeshCollider to give UVs.
        int layerMask =  1 << LayerMask.NameToLayer("Scratchers");
        if (Physics.Raycast(ray, out hit, 100, layerMask))
        {
            Vector2 pixelUV = hit.textureCoord;
            Vector2 pixelPos = new Vector2(pixelUV.x * newTex.width, pixelUV.y * newTex.height);
            int scratchRadius = 90;
            int scratchHeight = 90;
            // The 90x90 block is cut at the texture's right and top edges. At x 250 on a 300-wide
            // cover, the width becomes 50.
            if ((int)pixelPos.x + scratchRadius > rect.width)
            {
                scratchRadius = (int)rect.width - (int)pixelPos.x;
            }
            if ((int)pixelPos.y + scratchHeight > rect.height)
            {
                scratchHeight = (int)rect.height - (int)pixelPos.y;
            }
            Color[] fill = newTex.GetPixels((int)pixelPos.x, (int)pixelPos.y, scratchRadius, scratchHeight);

            bool ifScratchChanged = false;

            // Only pixels that are not yet transparent count, so rubbing the same spot does not
            // lower remainingPixel twice.
            for (int i = 0; i < fill.Length; i++)
            {
                if (fill[i].a != 0)
                {
                    ifScratchChanged = true;
                    fill[i].a = 0;
                    remainingPixel--;
                }
            }

            if (ifScratchChanged)
            {
                if (!AudioManager.Instance.IsSfxPlaying(true))
                {
                    AudioManager.Instance.PlaySfx(AudioManager.SfxFile.ScratchCard, true);
                }

                newTex.SetPixels((int)pixelPos.x, (int)pixelPos.y, scratchRadius, scratchHeight, fill);
                newTex.Apply();
            }

            // The reveal fires once more than 70% is erased; with 10000 pixels, that is when fewer
            // than 3000 remain. canScratch is cleared so later frames do not fire it again.
            if (remainingPixel < (float)0.3 * (float)totalPixel)
            {
                canScratch = false;
                StopCoroutine("ComeBack");
                StartCoroutine("ComeBack", cardNo);
                // The real card gets the scratched texture, so it shows the revealed state when it
                // reappears.
                scratcherCards[cardNo].ChangeSprite(newTex);
                scratcherCards[cardNo].Scratched = true;
                // Going through the property means the first scratched card swaps in the collect
                // buttons.
                Chances++;
            }
        }
    }

    //Fn to disable the old dummy card and get the new chances
    IEnumerator ComeBack(int CardNo)
    {
        AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameNormalWin, true);
        // The 1.5 s wait keeps the revealed card on screen before it returns to its place.
        yield return new WaitForSeconds(1.5f);
        scratcherCards[CardNo].cardGO.SetActive(true);
        dummyScratcherCard.cardGO.SetActive(false);
        m_overlay.SetActive(false);
        DisableHUDBtns(false);

        if (scratcherCards[CardNo].Scratched)
        {
            calculateWinnings(CardNo);
        }
    }

    //Fn to get the winning points and candies
    private void calculateWinnings(int CardNo)
    {
        if (scratcherCards[CardNo].RewardType == RewardType.Coins)
        {
            m_coinsWon += scratcherCards[CardNo].rewardValue;
            m_coinsWonText.text = D88Utils.GetFormattedCurrency(m_coinsWon);
            m_coinsWonText.GetComponent<Animation>().Play();
        }
        else if (scratcherCards[CardNo].RewardType == RewardType.Candy)
        {
            m_candyWon += scratcherCards[CardNo].rewardValue;
            m_candyWonText.text = string.Empty + m_candyWon;
            m_candyWonText.GetComponent<Animation>().Play();
        }

        CheckForGameOver(CardNo);
    }

    //Fn to check for game over by max candy win or finish of 4 chances or to unlock new cards
    private void CheckForGameOver(int CardNo)
    {
        // The 15-candy reward ends the game at once, even before chances reach 4. Otherwise four
        // scratched cards end it, and any other case unlocks the next card.
        if (scratcherCards[CardNo].RewardType == RewardType.Candy && scratcherCards[CardNo].rewardValue == 15)
        {
            gameOver = true;
            StartCoroutine(DisplayMaxWinGameOverToast());
        }
		else if (chances >= 4)
		{
			gameOver = true;
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.GameOverWin, true);
		}
		else if ((CardNo + 1) < scratcherCards.Length)
		{
			scratcherCards[CardNo + 1].Locked = false;
			m_infoTextGO.GetComponent<Animation>().Play();
		}

        if (gameOver)
        {
            m_collectBtnContainer.GetComponent<Animation>().Play();
            m_infoTextGO.GetComponent<TextMesh>().text = m_afterWinMsg;
        }
    }

    IEnumerator DisplayMaxWinGameOverToast()
    {
        m_gameOverPopup.SetActive(true);
        AudioManager.Instance.PlaySfx(AudioManager.SfxFile.Applause_WithPopup, true);
        yield return new WaitForSeconds(2.5f);
        m_gameOverPopup.SetActive(false);
    }

    public void StopGame()
    {
        CloseGamePopup();
    }

    public void OnCloseBtnClicked()
    {
        CloseGamePopup();
    }

    void StartScratchers(bool bResume = false)
    {
        if (!bResume)
        {
            Initialize();
        }
        
        m_scratcherGameGO.SetActive(true);
    }

    private void CloseGamePopup()
    {
        m_scratcherGameGO.SetActive(false);
        GameController.Instance.GameRefObject.SendMessage("OnMiniGameClosed", MiniGameType.Scratchers);
    }

    private void OnCollectBtnClick()
    {
        // The collect button is disabled first, so a repeat tap during the animation cannot send
        // the reward twice.
        m_collectBtnContainer.transform.FindChild("CollectButton").SendMessage("DisableButton", true);

        DailyBonus.Reward winninigs = new DailyBonus.Reward();
        winninigs.Candy = m_candyWon;
        winninigs.Coins = m_coinsWon;

        GameController.Instance.GameRefObject.SendMessage("OnMiniGameReward", winninigs);
        //Play candy/coin add animation
        StartCoroutine(AddCoinsAndCandyToTheHUD());
    }

    IEnumerator AddCoinsAndCandyToTheHUD()
    {
        // Five rounds, 0.1 s apart, each spawn one flying coin and/or candy icon for each nonzero
        // total. After a further 0.5 s the popup closes, about 1 s in all.
        int steps = 5;
        while(steps > 0)
        {
            if(m_coinsWon > 0)
            {
                AnimationRewardBehaviour temp = (Instantiate(m_animationRewardPrefab, m_animationCoinInitialPos.transform.position, Quaternion.identity) as GameObject).GetComponent<AnimationRewardBehaviour>();
                temp.speed = m_coinsAnimationSpeed;
                temp.m_useLerp = true;
            }

            if (m_candyWon > 0)
            {
                AnimationRewardBehaviour temp = (Instantiate(m_animationRewardPrefab, m_animationCandyInitialPos.transform.position, Quaternion.identity) as GameObject).GetComponent<AnimationRewardBehaviour>();
                temp.speed = m_candyAnimationSpeed;
                temp.m_useLerp = true;
                temp.UseImage(AnimationRewardBehaviour.ItemType.Candy);
            }

            steps--;
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.5f);
        CloseGamePopup();
    }

    private void CandyDeductedSuccessfully()
    {
        // Uses the cardNo set in OnTicketClicked, so this must follow a card tap that opened the
        // confirmation.
        GameSaveManager.Instance.TotalCandy -= scratcherCards[cardNo].CandyRequiredToUnlock;
        GameController.Instance.GameRefObject.SendMessage("UpdateTotalCandyTextWithAnimation", scratcherCards[cardNo].CandyRequiredToUnlock);
        PromoManager.Instance.CheckAndShowVIPpromo();

        // Marking the card as paid makes later taps on it skip the purchase and go straight to the
        // reveal.
        scratcherCards[cardNo].candyPaid = true;
        CloseConfirmationPopup();
        BringCardToFront(cardNo);

        if (GPServicesManager.Instance != null)
        {
            GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.CandySpent, (uint)scratcherCards[cardNo].CandyRequiredToUnlock);
        }
    }

    private void CloseConfirmationPopup()
    {
        m_purchaseConfirmationGO.SetActive(false);
        m_overlay.SetActive(false);
        DisableHUDBtns(false);
    }

    private void DisableHUDBtns(bool disable)
    {
        // Does nothing while the game object is inactive.
        if (!m_scratcherGameGO.activeSelf)
            return;

        foreach (GameObject HUDBtnGO in HUDBtns)
        {
            // Only buttons that are active both on their own and in the hierarchy get the
            // DisableButton message.
            if (HUDBtnGO.activeSelf & HUDBtnGO.activeInHierarchy)
            {
                HUDBtnGO.SendMessage("DisableButton", disable);
            }
        }
    }
}
