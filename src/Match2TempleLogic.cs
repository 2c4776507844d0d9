/*
 * Runs a double-or-nothing card-matching mini game over up to three rounds, in which the player
 * stakes coins, sees a target symbol, watches the symbol cards being dealt face up, flipped and
 * shuffled, and then gets two picks to find the target. Control runs from Start (wager setup)
 * through SetWagerAndStartGame, StartGame, ShowRoundNoAndHideCards, AssignSymbolsAndRevealCards,
 * HideCards and the ShuffleCards/MoveCard loop, then to OnCardClick, FlipCard, CheckIfMatchFound
 * and either OnMatchFound or OnMatchWrong, ending in ShowGameOver. The methods share the stake
 * fields m_originalWagerAmount, m_currentWagerAmount and m_coinsWonAmount, plus m_chancesRemaining
 * and the m_cardClickAllowed gate that blocks picks while cards animate. After a round ends, the
 * player collects winnings, pays candy for the next round, or pays candy to replay. Coins are
 * deducted only when a round is lost, and collecting pays winnings minus the first-round stake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Single-instance component. The child objects it reaches through FindChild/Find path strings
/// ("UnlockedArea", "Chance1/light", "RoundNoMain/RoundNoImg", "Text", "PlayAgainButton") must
/// exist under the assigned objects, or those lookups fail.
/// </summary>
public class Match2TempleLogic : MonoBehaviour
{

    /// <summary>
    /// Pickable cards. Card number n from OnCardClick maps to index n-1, and
    /// AssignSymbolsAndRevealCards needs at least as many symbols as cards, because it hands each
    /// card a different one.
    /// </summary>
    public List<MatchCard> m_cardsList = new List<MatchCard>();
    /// <summary>
    /// Card that shows the target symbol face up during play and face down between rounds.
    /// </summary>
    public MatchCard m_shownCardGO = null;
    /// <summary>
    /// Symbol pool for both the cards and the target. The target is drawn from the whole pool, so a
    /// matching card is guaranteed only when the card count equals the symbol count.
    /// </summary>
    public List<Sprite> m_symbolsSpriteList = new List<Sprite>();
    /// <summary>
    /// Each child's position becomes a firework spawn point. One of the two pair holders is picked
    /// at random on every round win.
    /// </summary>
    public GameObject m_fireWorkPlaceHolderPair1 = null;
    public GameObject m_fireWorkPlaceHolderPair2 = null;
    /// <summary>
    /// Its children spawn a second, delayed wave of fireworks after the final round is won.
    /// </summary>
    public GameObject m_fireWorkPlaceHolderTop = null;
    /// <summary>
    /// Shuffle destinations. Each pass sends every card to a different placeholder, so this list
    /// needs at least as many entries as m_cardsList.
    /// </summary>
    public List<GameObject> m_cardsPlaceHoldersList = new List<GameObject>();
    /// <summary>
    /// Round-number images, indexed by round minus one.
    /// </summary>
    public Sprite[] m_roundsSpriteList = new Sprite[3];

    /// <summary>
    /// Sprites that SetLight assigns to a chance light: green for a match, red for a miss.
    /// </summary>
    public Sprite m_btnPartRoundGreenLightSprite;
    public Sprite m_btnPartRoundRedLightSprite;

    /// <summary>
    /// Per-round bottom panels, indexed by round minus one. Each holds locked/unlocked areas, two
    /// chance lights and a winnings text.
    /// </summary>
    public GameObject[] m_btnPartRoundsGOList = new GameObject[3];
    public GameObject m_wagerTotalCoinsTextGO = null;
    public GameObject m_wagerManualInputFieldGO = null;
    public GameObject m_wagerAutoInputFieldGO = null;
    public GameObject m_wagerManualInputFieldTextGO = null;
    public GameObject m_wagerAutoInputFieldTextGO = null;
    public GameObject m_wagerInputSliderGO = null;
    public GameObject m_startScreenGO = null;
    public GameObject m_startScreenStoreBtnGO = null;
    public GameObject m_mainGameScreenWagerTextGO = null;
    public GameObject m_mainGameScreenWinningTextGO = null;

    public GameObject m_endGameScreenGO = null;
    public GameObject m_endGameScreenNextRoundBtnGO = null;
    public GameObject m_endGameScreenNextRoundBtnTextGO = null;
    public GameObject m_endGameScreenNextRoundBtnCandyPriceTextGO = null;
    public GameObject m_endGameScreenQuitBtnGO = null;
    public GameObject m_endGameScreenWagerTextGO = null;
    public GameObject m_endGameScreenWinningTextGO = null;
    public GameObject m_endGameScreenTitleTextGO = null;
    public GameObject m_endGameScreenStoreBtnGO = null;
    public GameObject m_endGameScreenTotalWinningTitleTextGO = null;
    public GameObject m_endGameScreenLanternPrefab = null;
    public GameObject m_endGameScreenFirecrackerPrefab = null;
    public GameObject m_endGameScreenPlayAgainGO = null;
    public GameObject m_endGameScreenPlayAgainPriceText = null;
    public GameObject m_endGameScreenPlayAgainTimerText = null;
    public GameObject m_endGameScreenPlayAgainTitleText = null;
    public GameObject m_endGameScreenPlayAgainBtnGO = null;
    public GameObject m_endGameScreenPlayAgainStoreBtnGO = null;
    public GameObject m_roundNoViewerGO = null;
    public GameObject m_overlayGO = null;

    public GameObject m_gong_L_GO = null;
    public GameObject m_gong_R_GO = null;
    public GameObject m_bottomPartMsgTextGO = null;



    /// <summary>
    /// Read only for the analytics parameter logged in StartGame.
    /// </summary>
    private bool isBonusGame = true;

    /// <summary>
    /// Picks per round. StartNextRound restores m_chancesRemaining from this value.
    /// </summary>
    private int m_totalChancesAllowed = 2;
    private int m_chancesRemaining = 2;
    /// <summary>
    /// One-based round counter. It indexes the round panels and the round images after subtracting
    /// one.
    /// </summary>
    private int m_currentRoundNo = 1;
    private int m_totalRounds = 3;
    /// <summary>
    /// Candy cost of the next round. StartGame multiplies it once by GetPriceMultiplierByWager, and
    /// ShowGameOver doubles it after round 2 is won.
    /// </summary>
    private int m_nextRoundCandyPrice = 5;
    /// <summary>
    /// Price charged by OnPlayAgainClick, recomputed each time ShowPlayAgain runs.
    /// </summary>
    private int m_replayPrice = 5;
    private int m_replayRoundCandyPrice = 5;
    /// <summary>
    /// Seconds the play-again offer stays on screen before StartPlayAgainTimer hides it.
    /// </summary>
    private int m_playAgainTime = 10;
    /// <summary>
    /// Upper cap applied to slider-chosen wagers in UpdateWagerAmountOnSlide.
    /// </summary>
    private int m_wagerLimit = 25000000; 

    /// <summary>
    /// Lanterns and fireworks spawned on the end screen, kept so ClearAllAnimationAssets can tear
    /// them down.
    /// </summary>
    private List<GameObject> m_createdAssetsList = new List<GameObject>();
    /// <summary>
    /// Target sprite. Matches are found by comparing it with each card's sprite reference.
    /// </summary>
    private Sprite m_symbolToShow = null;
    /// <summary>
    /// Gate for OnCardClick. Flips set it false, and it is set true only when shuffling ends or
    /// after a wrong pick that still leaves a chance.
    /// </summary>
    private bool m_cardClickAllowed = false;
    /// <summary>
    /// Largest wager the slider can reach, computed from total coins in Start.
    /// </summary>
    private long m_maxWagerAllowed = 0;
    /// <summary>
    /// Stake of the round in progress. Rounds after the first stake the previous round's winnings.
    /// </summary>
    private long m_currentWagerAmount = 0;
    /// <summary>
    /// First-round stake. It is deducted when any round is lost and subtracted from the winnings
    /// paid on collect.
    /// </summary>
    private long m_originalWagerAmount = 0;
    /// <summary>
    /// Twice the current stake after a match, and zero after a final miss.
    /// </summary>
    private long m_coinsWonAmount = 0;
    /// <summary>
    /// Shuffle-pass counter. ShuffleCards performs m_cardShuffleAllowedNo passes, then resets this
    /// counter and enables picking.
    /// </summary>
    private int m_cardShuffledNo = 0;
    private int m_cardShuffleAllowedNo = 1;
    /// <summary>
    /// MoveCard coroutines still running. The last one to finish triggers the next ShuffleCards
    /// call.
    /// </summary>
    private int m_cardsInMovement = 0;

    private static string m_endGameScreenCoinWinRound1Text1 = "You Got it!";
    private static string m_endGameScreenCoinWinRound1Text2 = "It’s a Match!";
    private static string m_endGameScreenCoinWinRound3Text = "Awesome, You Won!";
    private static string m_endGameScreenCoinLoseTitle = "Game Over!";
    private static string m_endGameScreenWinningRound3Text = "Final Winnings";
    private static string m_endGameScreenPlayAgainReplayRoundText = "Replay Round?";
    private static string m_endGameScreenPlayAgainReplayGameText = "Play Again?";

    private static string m_bottomPartMsgTextPreGame = "FIND MATCHING CARD TO DOUBLE UP!";
    private static string m_bottomPartMsgTextPick = "TAP A CARD. FIND YOUR LUCK!";
    private static string m_bottomPartMsgTextWrongMatch = "NO MATCH! TRY AGAIN...";
    private static string m_bottomPartMsgTextWrongMatch2 = "OOPS, JUST MISSED!";
    private static string m_bottomPartMsgTextRightMatch = "MATCH FOUND! DOUBLE AGAIN!";

    /// <summary>
    /// Inspector toggle. Update consumes it once to pulse the target card through
    /// ShowWinningCardTest.
    /// </summary>
    public bool m_showWinningCard = false;
    

    private static Match2TempleLogic _instance = null;
    public static Match2TempleLogic Instance
    {
        get { return _instance; }
    }

    public bool IsBonusGame
    {
        get { return isBonusGame; }
        set { isBonusGame = value; }
    }

    /// <summary>
    /// A nonzero value set before Start skips the slider and uses this stake directly.
    /// </summary>
    public long WagerAmount
    {
        get { return m_currentWagerAmount; }
        set { m_currentWagerAmount = value; }
    }

    /// <summary>
    /// Keeps the first instance as the singleton and destroys the game object of any later one.
    /// </summary>
    void Awake()
    {
        if (null != _instance)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
        }
    }


    // Use this for initialization
    void Start()
    {
        m_startScreenGO.SetActive(true);
        m_endGameScreenGO.SetActive(false);
        m_overlayGO.SetActive(true);

        SetBottomPartRoundGO(m_currentRoundNo, true);
        m_wagerTotalCoinsTextGO.GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(GameSaveManager.Instance.TotalCoins).ToString();
        // A zero stake means no preset wager, so the manual slider input is shown and the max
        // wager is computed.
        if (m_currentWagerAmount == 0)
        {
            m_cardShuffleAllowedNo = 1;
            m_wagerManualInputFieldGO.SetActive(true);
            m_wagerAutoInputFieldGO.SetActive(false);

            // The fraction of coins shrinks with wealth. For example, 50,000,000 coins gives a max
            // of 10,000,000 (one fifth), 500,000,000 gives 50,000,000 (one tenth), and
            // 2,000,000,000 gives 100,000,000 (one twentieth).
            if (GameSaveManager.Instance.TotalCoins < 100000000)
            {
                m_maxWagerAllowed = GameSaveManager.Instance.TotalCoins / 5;
            }
            else if (GameSaveManager.Instance.TotalCoins < 1000000000)
            {
                m_maxWagerAllowed = GameSaveManager.Instance.TotalCoins / 10;
            }
            else
            {
                m_maxWagerAllowed = GameSaveManager.Instance.TotalCoins / 20;
            }
            m_wagerInputSliderGO.GetComponent<Slider>().value = 2;
        }
        else
        {
            // A preset stake gets two shuffle passes, and MoveCard then uses its slower speed of
            // 2.5.
            m_cardShuffleAllowedNo = 2;
            m_wagerManualInputFieldGO.SetActive(false);
            m_wagerAutoInputFieldGO.SetActive(true);
            m_wagerAutoInputFieldTextGO.GetComponent<TextMesh>().text = D88Utils.GetCustomLongOrFormattedCurrency(m_currentWagerAmount, 99999);
        }
        m_bottomPartMsgTextGO.GetComponent<TextMesh>().text = m_bottomPartMsgTextPreGame;
        AudioManager.Instance.PlayMusicWithFade(AudioManager.MusicFile.Match2TempleBG);
       
    }

    // Update is called once per frame
    void Update()
    {
        // Clearing the flag first makes each inspector toggle pulse the card only once.
        if (m_showWinningCard)
        {
            m_showWinningCard = false;
            ShowWinningCardTest();
        }
    }


    #region GameLogic

    /// <summary>
    /// Serves both the next round and a replay. The caller sets m_coinsWonAmount beforehand,
    /// because that value becomes the new stake.
    /// </summary>
    void StartNextRound(int roundNo)
    {
        m_currentRoundNo = roundNo;
        m_endGameScreenGO.SetActive(false);
        m_overlayGO.SetActive(true);
        m_endGameScreenStoreBtnGO.SetActive(false);
        m_endGameScreenPlayAgainStoreBtnGO.SetActive(false);
        m_startScreenStoreBtnGO.SetActive(false);

        // Must run before m_coinsWonAmount is zeroed further down, or the new round would stake
        // nothing.
        m_currentWagerAmount = m_coinsWonAmount;
        m_chancesRemaining = m_totalChancesAllowed;

        SetBottomPartRoundGO(roundNo, true);

        m_shownCardGO.m_cardBackGO.SetActive(true);
        m_shownCardGO.m_cardFrontGO.SetActive(false);
        m_bottomPartMsgTextGO.GetComponent<TextMesh>().text = m_bottomPartMsgTextPreGame;
        m_coinsWonAmount = 0;

        //start next round
        ClearAllAnimationAssets();
        // Cards return face down with neutral tint before StartGame deals the new symbols.
        ResetCards();
        // The stake here is at least twice a stake above 9, so it passes the minimum check in
        // SetWagerAndStartGame.
        SetWagerAndStartGame();
        string category = string.Format("MiniGame - {0}", MiniGameType.Match2Temple.ToString());
        string eventName = string.Format("MiniGame {0} Events", MiniGameType.Match2Temple.ToString());
        Dictionary<string, string> param = new Dictionary<string, string>();
        // Logs the round being entered as an analytics parameter such as "Round-2".
        param.Add("PlayNextRound", string.Format("Round-{0}", m_currentRoundNo));
        Flurry.logEvent(eventName, param);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory(category)
            .SetEventAction(eventName + " - PlayNextRound")
            .SetEventLabel("MiniGame-PlayNextRound"));
        }
    }

    /// <summary>
    /// Shows the unlocked or the locked area of the panel for one-based roundNo.
    /// </summary>
    void SetBottomPartRoundGO(int roundNo, bool unlock)
    {
        if (unlock)
        {
            m_btnPartRoundsGOList[roundNo - 1].transform.FindChild("UnlockedArea").gameObject.SetActive(true);
            m_btnPartRoundsGOList[roundNo - 1].transform.FindChild("LockedArea").gameObject.SetActive(false);
        }
        else
        {
            m_btnPartRoundsGOList[roundNo - 1].transform.FindChild("UnlockedArea").gameObject.SetActive(false);
            m_btnPartRoundsGOList[roundNo - 1].transform.FindChild("LockedArea").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Turns both chance lights of a round back to black. SetLight makes a light visible by setting
    /// it to white.
    /// </summary>
    void ResetBottomPartRoundGO(int roundNo)
    {
        GameObject tempLight1GO = m_btnPartRoundsGOList[roundNo - 1].transform.Find("UnlockedArea/Chance1/light").gameObject;
        GameObject tempLight2GO = m_btnPartRoundsGOList[roundNo - 1].transform.Find("UnlockedArea/Chance2/light").gameObject;
        tempLight1GO.GetComponent<SpriteRenderer>().color = Color.black;
        tempLight2GO.GetComponent<SpriteRenderer>().color = Color.black;
    }

    /// <summary>
    /// Gives every card a different symbol and flips all cards face up at once.
    /// </summary>
    void AssignSymbolsAndRevealCards()
    {
        m_shownCardGO.m_cardBackGO.SetActive(false);
        m_shownCardGO.m_cardFrontGO.SetActive(true);

        // Works on a copy, so removing picked symbols leaves m_symbolsSpriteList intact for later
        // rounds.
        List<Sprite> tempSymbolList = new List<Sprite>();
        foreach (Sprite tempSprite in m_symbolsSpriteList)
        {
            tempSymbolList.Add(tempSprite);
        }
        for (int i = 0; i < m_cardsList.Count; i++)
        {
            // The int overload of Random.Range excludes its upper bound, so any remaining symbol
            // can be picked. With four symbols and four cards, the result is a random permutation.
            Sprite tempSprite = tempSymbolList[Random.Range(0, tempSymbolList.Count)];
            m_cardsList[i].m_cardSymbolGO.GetComponent<SpriteRenderer>().sprite = tempSprite;
            tempSymbolList.Remove(tempSprite);
            StartCoroutine(FlipCard(m_cardsList[i], true));
        }
    }

    /// <summary>
    /// Flips every card face down, then starts shuffling 0.75 s later. A flip finishes in about 0.4
    /// s (90° at 400°/s plus 90° at 500°/s), so the StopAllCoroutines in ShuffleCards does not cut
    /// a flip short.
    /// </summary>
    void HideCards()
    {
        foreach (MatchCard tempCard in m_cardsList)
        {
            StartCoroutine(FlipCard(tempCard, false));
        }
        // Invoke calls by name, so the method must keep the name ShuffleCards.
        Invoke("ShuffleCards", 0.75f);
    }

    /// <summary>
    /// Rotates the card edge-on, swaps the visible face at 90°, then rotates back, so the face
    /// change is hidden while the card is edge-on.
    /// </summary>
    IEnumerator FlipCard(MatchCard card, bool show)
    {
        // Blocks picks for the whole flip. The match check at the end decides whether picking
        // reopens.
        m_cardClickAllowed = false;
        int rot = 0;
        if (show)
        {
            AudioManager.Instance.PlaySfx(AudioManager.SfxFile.CardFlip, true);
            card.m_cardBackGO.SetActive(true);
            card.m_cardFrontGO.SetActive(false);
        }
        else
        {
            card.m_cardFrontGO.SetActive(true);
            card.m_cardBackGO.SetActive(false);
        }
        while (rot < 90)
        {
            // The angle is an int, so each frame's step is truncated. At 60 fps the step is 6° up
            // and 8° down.
            rot += (int)(400 * Time.deltaTime);
            card.m_cardGO.transform.eulerAngles = new Vector3(0, rot, 0);
            yield return null;
        }

        if (show)
        {
            card.m_cardBackGO.SetActive(false);
            card.m_cardFrontGO.SetActive(true);
        }
        else
        {
            card.m_cardFrontGO.SetActive(false);
            card.m_cardBackGO.SetActive(true);
        }

        while (rot > 0)
        {
            rot -= (int)(500 * Time.deltaTime);
            card.m_cardGO.transform.eulerAngles = new Vector3(0, rot, 0);
            yield return null;
        }

        // The return loop can overshoot below zero, so the angle is snapped flat.
        card.m_cardGO.transform.eulerAngles = Vector3.zero;

        // Only flips that follow a pick run the check. OnCardClick has already decremented
        // m_chancesRemaining by then, whereas dealing and hiding flips see full chances or show
        // false. For example, a first miss leaves 1 chance and reopens picking, and a second miss
        // leaves 0, so picking stays closed while OnMatchWrong ends the round.
        if (m_chancesRemaining < m_totalChancesAllowed && show)
        {
            yield return new WaitForSeconds(0.5f);
            if (CheckIfMatchFound(card))
            {
                m_cardClickAllowed = false;
            }
            else
            {
                if (m_chancesRemaining > 0)
                {
                    m_cardClickAllowed = true;
                }
            }
        }
    }

    /// <summary>
    /// Each call with the counter within the limit runs one pass. The extra call that follows the
    /// last pass enables picking. With m_cardShuffleAllowedNo = 1, call one moves the cards, and
    /// call two (counter 2) shows the pick message and resets the counters.
    /// </summary>
    void ShuffleCards()
    {
        m_cardShuffledNo++;
        // Stops every coroutine started on this component, including any lingering flips or moves,
        // before new moves begin.
        StopAllCoroutines();
        if (m_cardShuffledNo <= m_cardShuffleAllowedNo)
        {
            // The placeholder list is copied, so the shuffled order does not persist between
            // passes.
            List<GameObject> tempList = new List<GameObject>();
            foreach (GameObject tempPlaceHolder in m_cardsPlaceHoldersList)
            {
                tempList.Add(tempPlaceHolder);
            }
            D88Utils.Shuffle<GameObject>(tempList);
            GameObject tempPos = null;
            // Set before any move starts, so the count reaches zero only when the last card
            // arrives.
            m_cardsInMovement = m_cardsList.Count;
            for (int i = 0; i < m_cardsList.Count; i++)
            {
                tempPos = tempList[i];
                StartCoroutine(MoveCard(m_cardsList[i].m_cardGO, tempPos.transform.position));
            }


        }
        else
        {
            m_bottomPartMsgTextGO.GetComponent<TextMesh>().text = m_bottomPartMsgTextPick;
            m_cardClickAllowed = true;
            m_cardShuffledNo = 0;
            m_cardsInMovement = 0;
        }
    }

    /// <summary>
    /// Glides a card to pos with SmoothDamp. The smooth time is deltaTime × 10 / speed, so speed 6
    /// gives about 1.7 frames and speed 2.5 gives 4 frames, a slower glide.
    /// </summary>
    IEnumerator MoveCard(GameObject cardGo, Vector3 pos)
    {
        Vector3 velocity = Vector3.zero;
        float speed = m_cardShuffleAllowedNo < 2 ? 6 : 2.5f;
        while (Vector3.Distance(cardGo.transform.position, pos) > 0.01f)
        {
            cardGo.transform.position = Vector3.SmoothDamp(cardGo.transform.position, pos, ref velocity, Time.deltaTime * (10 / speed));
            yield return null;
        }
        // Snaps the remaining distance of up to 0.01 so every card lands exactly on its
        // placeholder.
        cardGo.transform.position = pos;

        m_cardsInMovement--;
        if (m_cardsInMovement == 0)
        {
            // The last card to finish schedules the next pass, or the final call that opens
            // picking.
            Invoke("ShuffleCards", 0.1f);
        }
    }

    /// <summary>
    /// Puts every card face down, hides the right/wrong signs and glow, and restores the white tint
    /// that match results set to grey.
    /// </summary>
    void ResetCards()
    {
        for (int i = 0; i < m_cardsList.Count; i++)
        {
            m_cardsList[i].m_cardFrontGO.SetActive(false);
            m_cardsList[i].m_cardBackGO.SetActive(true);
            m_cardsList[i].m_cardCorrectSignGO.SetActive(false);
            m_cardsList[i].m_cardWrongSignGO.SetActive(false);
            m_cardsList[i].m_cardGlowGO.SetActive(false);
            foreach (Transform child in m_cardsList[i].m_cardFrontGO.transform)
            {
                if (child.gameObject.GetComponent<SpriteRenderer>())
                {
                    child.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// Receives the one-based card number as a string, so int.Parse throws on non-numeric text.
    /// </summary>
    void OnCardClick(string cardNoString)
    {
        if (m_cardClickAllowed && m_chancesRemaining > 0)
        {
            int cardNo = int.Parse(cardNoString);
            // Cards already face up are ignored, so a card can't use up two chances.
            if (!m_cardsList[cardNo - 1].m_cardFrontGO.activeSelf)
            {
                StartCoroutine(FlipCard(m_cardsList[cardNo - 1], true));
                // Decremented after the flip starts. The flip's match check runs after its yields,
                // so it sees the new value.
                m_chancesRemaining--;
            }
        }
    }

    /// <summary>
    /// Compares sprite references, so the target and card sprites must come from the same
    /// m_symbolsSpriteList entries.
    /// </summary>
    bool CheckIfMatchFound(MatchCard card)
    {
        bool found = false;
        if (card.m_cardSymbolGO.GetComponent<SpriteRenderer>().sprite == m_symbolToShow)
        {
            OnMatchFound(card);
            found = true;
        }
        else
        {
            OnMatchWrong(card);
        }
        return found;
    }

    /// <summary>
    /// Greys the picked card, lights the current chance green, and doubles the stake. For example,
    /// a stake of 1,000 gives 2,000 winnings whether the match is found on the first or the second
    /// pick.
    /// </summary>
    void OnMatchFound(MatchCard card)
    {
        foreach (Transform child in card.m_cardFrontGO.transform)
        {
            if (child.gameObject.GetComponent<SpriteRenderer>())
            {
                child.gameObject.GetComponent<SpriteRenderer>().color = Color.grey;
            }
        }
        // SetLight uses the decremented chance count. A first-pick match lights Chance1, and a
        // second-pick match lights Chance2.
        SetLight(true);
        AudioManager.Instance.PlaySfx(AudioManager.SfxFile.Oriental_Result_Short, true);
        m_bottomPartMsgTextGO.GetComponent<TextMesh>().text = m_bottomPartMsgTextRightMatch;
        m_coinsWonAmount = m_currentWagerAmount * 2;
        StartCoroutine(ShowGameOver(true));
        card.m_cardCorrectSignGO.SetActive(true);
    }

    /// <summary>
    /// A miss lights the chance red. On the last chance it zeroes the winnings, ends the round and
    /// reveals the target card 0.8 s later. Otherwise it shows one of two miss messages.
    /// </summary>
    void OnMatchWrong(MatchCard card)
    {
        foreach (Transform child in card.m_cardFrontGO.transform)
        {
            if (child.gameObject.GetComponent<SpriteRenderer>())
            {
                child.gameObject.GetComponent<SpriteRenderer>().color = Color.grey;
            }
        }
        SetLight(false);
        AudioManager.Instance.PlaySfx(AudioManager.SfxFile.Oriental_Result_Long, true);
        if (m_chancesRemaining <= 0)
        {
            m_coinsWonAmount = 0;
            StartCoroutine(ShowGameOver(false));
            Invoke("ShowWinningCard", 0.8f);
        }
        else
        {
            // Returns 0 or 1, choosing between the two miss messages with equal odds.
            int temp = Random.Range(0, 2);
            if (temp == 0)
            {
                m_bottomPartMsgTextGO.GetComponent<TextMesh>().text = m_bottomPartMsgTextWrongMatch;
            }
            else if (temp == 1)
            {
                m_bottomPartMsgTextGO.GetComponent<TextMesh>().text = m_bottomPartMsgTextWrongMatch2;
            }

        }
        card.m_cardWrongSignGO.SetActive(true);
    }

    /// <summary>
    /// Turns the card holding the target face up, adds its glow, and pulses it.
    /// </summary>
    void ShowWinningCard()
    {
        foreach (MatchCard tempCard in m_cardsList)
        {
            if (tempCard.m_cardSymbolGO.GetComponent<SpriteRenderer>().sprite == m_symbolToShow)
            {
                tempCard.m_cardGlowGO.SetActive(true);
                tempCard.m_cardFrontGO.SetActive(true);
                tempCard.m_cardBackGO.SetActive(false);
                StartCoroutine(GrowCard(tempCard));
            }
        }
    }

    /// <summary>
    /// Pulses the target card without turning it, when triggered through m_showWinningCard.
    /// </summary>
    void ShowWinningCardTest()
    {
        foreach (MatchCard tempCard in m_cardsList)
        {
            if (tempCard.m_cardSymbolGO.GetComponent<SpriteRenderer>().sprite == m_symbolToShow)
            {
                StartCoroutine(GrowCard(tempCard));
            }
        }
    }

    /// <summary>
    /// Grows the card by 0.05 per frame until its x scale reaches 1.5, then shrinks it back. From
    /// scale 1 that takes about 10 frames each way.
    /// </summary>
    IEnumerator GrowCard(MatchCard card)
    {
        while (card.m_cardGO.transform.localScale.x < 1.5f)
        {
            card.m_cardGO.transform.localScale += Vector3.one * 0.05f;
            yield return null;
        }

        while (card.m_cardGO.transform.localScale.x > 1)
        {
            card.m_cardGO.transform.localScale -= Vector3.one * 0.05f;
            yield return null;
        }
    }

    /// <summary>
    /// The light index is 2 minus the remaining chances. After the first pick (1 left) it is
    /// Chance1, and after the second (0 left) it is Chance2.
    /// </summary>
    void SetLight(bool matchFound)
    {
        GameObject tempLightGO = m_btnPartRoundsGOList[m_currentRoundNo - 1].transform.Find("UnlockedArea/Chance" + (2 - m_chancesRemaining) + "/light").gameObject;
        if (tempLightGO != null)
        {
            if (matchFound)
            {
                tempLightGO.GetComponent<SpriteRenderer>().sprite = m_btnPartRoundGreenLightSprite;
            }
            else
            {
                tempLightGO.GetComponent<SpriteRenderer>().sprite = m_btnPartRoundRedLightSprite;
            }
            // White shows the sprite's own colours, undoing the black set by
            // ResetBottomPartRoundGO.
            tempLightGO.GetComponent<SpriteRenderer>().color = Color.white;
        }
    }
    #endregion

    #region Start_Round_GameUI_Function_Buttons
    /// <summary>
    /// Converts the slider position into the stake. For example, a max of 10,000,000 at slider
    /// value 2 with maxValue 4 gives 5,000,000. Roundvalue then rounds the result, and m_wagerLimit
    /// caps it.
    /// </summary>
    public void UpdateWagerAmountOnSlide()
    {
        long temp = 0;
        // A max below 9 (fewer than 45 coins when the divisor is 5) leaves the stake at 0, shows a
        // store prompt, and makes SetWagerAndStartGame refuse to start.
        if (m_maxWagerAllowed >= 9)
        {
            if (m_wagerInputSliderGO.GetComponent<Slider>().value > 0)
            {
                // The inner cast truncates the product before the division by maxValue.
                temp = (long)((long)(m_maxWagerAllowed * m_wagerInputSliderGO.GetComponent<Slider>().value) / m_wagerInputSliderGO.GetComponent<Slider>().maxValue);
            }
            else
            {
                // Slider position 0 gets a small stake instead: 1% of coins below 100,000,000 and
                // 0.5% at or above that.
                if (GameSaveManager.Instance.TotalCoins < 100000000)
                {
                    temp = GameSaveManager.Instance.TotalCoins / 100;
                }
                else
                {
                    temp = GameSaveManager.Instance.TotalCoins / 200;
                }
            }
            temp = Roundvalue(temp);

            if (temp == 0)
            {
                if (GameSaveManager.Instance.TotalCoins < 100000000)
                {
                    temp = GameSaveManager.Instance.TotalCoins / 100;
                }
                else
                {
                    temp = GameSaveManager.Instance.TotalCoins / 200;
                }
            }
            else if (temp >= m_wagerLimit)
            {
                temp = m_wagerLimit;
                Toast.GetInstance.ShowToast("Max Wager 100M!", 0.5f, 2f, 2f);
            }
        }
        else
        {
            Toast.GetInstance.ShowToast("Not Enough Coins. Visit Store!", 1f, 2f, 2f);
            m_startScreenStoreBtnGO.SetActive(true);
            // Restarting by name keeps repeated slider moves from stacking several blinks on the
            // store button.
            StopCoroutine("BlinkGO");
            StartCoroutine("BlinkGO", m_startScreenStoreBtnGO);
        }
        m_wagerManualInputFieldTextGO.GetComponent<TextMesh>().text = D88Utils.GetCustomLongOrFormattedCurrency(temp, 99999);
        m_currentWagerAmount = temp;
    }

    /// <summary>
    /// Rounds values of 1000 and up to hundreds and values from 10 to 999 to tens, rounding up only
    /// when the fraction is above 0.5. Values under 10 become 10. For example, 1,260 becomes 1,300,
    /// 1,250 becomes 1,200, 47 becomes 50 and 3 becomes 10.
    /// </summary>
    long Roundvalue(long value)
    {
        long temp = value;
        
        if (temp >= 1000)
        {
            float tempVal = temp / 100f;
            if ((tempVal - (temp / 100)) > 0.5f)
            {
                temp = ((temp / 100) * 100) + 100;
            }
            else
            {
                temp = (temp / 100) * 100;
            }
        }
        else if (temp < 1000 && temp > 9)
        {
            float tempVal = temp / 10f;
            if ((tempVal - (temp / 10)) > 0.5f)
            {
                temp = ((temp / 10) * 10) + 10;
            }
            else
            {
                temp = (temp / 10) * 10;
            }
        }
        else if (temp < 10)
        {
            temp = 10;
        }
        return temp;
    }

    /// <summary>
    /// The minimum stake of 10 matches the smallest value Roundvalue returns.
    /// </summary>
    void SetWagerAndStartGame()
    {
        if (m_currentWagerAmount > 9)
        {
            m_overlayGO.SetActive(false);
            StartGame();
        }
        else
        {
            Toast.GetInstance.ShowToast("Not enough Wager To Play", 1f, 2f, 2f);
        }
    }

    /// <summary>
    /// A first-round stake of 5,000,000 or more doubles candy prices for the next round and for
    /// replays.
    /// </summary>
    int GetPriceMultiplierByWager()
    {
        int temp = 1;
        if (m_originalWagerAmount >= 5000000)
        {
            temp = 2;
        }
        return temp;
    }

    void StartGame()
    {
        // Only round 1 records the original wager and applies the price multiplier. Later rounds
        // keep both, and so does a replay of round 1, whose price is already multiplied.
        if (m_currentRoundNo <= 1)
        {
            bool firstPlay = m_originalWagerAmount == 0;
            m_originalWagerAmount = m_currentWagerAmount;
            if (firstPlay)
            {
                m_nextRoundCandyPrice = m_nextRoundCandyPrice * GetPriceMultiplierByWager();
            }
        }
        AnimateGong();
        // The target is drawn now, before the cards get their symbols, so it is chosen
        // independently of their later order.
        m_symbolToShow = m_symbolsSpriteList[Random.Range(0, m_symbolsSpriteList.Count)];
        m_shownCardGO.m_cardSymbolGO.GetComponent<SpriteRenderer>().sprite = m_symbolToShow;
        // The stake text shows the first-round stake, while the winnings text shows twice the
        // current stake. For example, round 2 with a first-round stake of 1,000 shows 1,000 and
        // 4,000.
        m_mainGameScreenWagerTextGO.GetComponent<TextMesh>().text = D88Utils.GetCustomLongOrFormattedCurrency(m_originalWagerAmount, 99999);
        m_mainGameScreenWinningTextGO.GetComponent<TextMesh>().text = D88Utils.GetCustomLongOrFormattedCurrency(m_currentWagerAmount * 2, 99999);
        m_startScreenGO.SetActive(false);
        // The rest of the round setup continues in this coroutine after the gong delay.
        StartCoroutine(ShowRoundNoAndHideCards());

        string category = string.Format("MiniGame - {0}", MiniGameType.Match2Temple.ToString());
        string eventName = string.Format("MiniGame {0} Events", MiniGameType.Match2Temple.ToString());
        Dictionary<string, string> param = new Dictionary<string, string>();
        // StartNextRound also calls this method, so this parameter is logged at the start of every
        // round.
        param.Add("PlayRound1", string.Format("Type-{0}", IsBonusGame));
        Flurry.logEvent(eventName, param);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory(category)
            .SetEventAction(eventName + " - PlayRound1")
            .SetEventLabel("MiniGame-PlayRound1"));
        }
    }

    void AnimateGong()
    {
        m_gong_L_GO.GetComponent<Animator>().SetTrigger("Animate");
        m_gong_R_GO.GetComponent<Animator>().SetTrigger("Animate");
        // The gong sound is delayed 0.5 s to follow the animation trigger.
        Invoke("PlayGongSound", 0.5f);
    }

    void PlayGongSound()
    {
        AudioManager.Instance.PlaySfx(AudioManager.SfxFile.Oriental_Gong, true);
    }

    /// <summary>
    /// The inner loop decrements steps while counting i, giving three off-on blinks of 1 s each
    /// (steps 3→2→1, then 1→0). Without a SpriteRenderer it toggles the whole object instead.
    /// </summary>
    IEnumerator BlinkGO(GameObject GO)
    {
        int steps = 3;
        SpriteRenderer spriteRenderer = GO.GetComponent<SpriteRenderer>();
        while (steps > 0)
        {
            int i = 0;
            while (i < steps)
            {
                steps--;
                if (spriteRenderer != null)
                {
                    spriteRenderer.enabled = false;
                }
                else
                {
                    GO.SetActive(false);
                }
                yield return new WaitForSeconds(0.5f);
                if (spriteRenderer != null)
                {
                    spriteRenderer.enabled = true;
                }
                else
                {
                    GO.SetActive(true);
                }
                yield return new WaitForSeconds(0.5f);
                i++;
            }
        }
    }

    IEnumerator ShowRoundNoAndHideCards()
    {
        // Waits 0.75 s for the gong before showing the round number.
        yield return new WaitForSeconds(0.75f);
        m_roundNoViewerGO.SetActive(true);
        GameObject roundImgGO = m_roundNoViewerGO.transform.FindChild("RoundNoMain").FindChild("RoundNoImg").gameObject; ;
        GameObject roundImgMainGO = m_roundNoViewerGO.transform.FindChild("RoundNoMain").gameObject;
        roundImgGO.GetComponent<SpriteRenderer>().sprite = m_roundsSpriteList[m_currentRoundNo - 1];
        Vector3 tempPos = roundImgGO.transform.position;
        // Starts the banner at x = -10 and slides it at 30 units/s to the centre (about 0.33 s),
        // holds it 1 s, then slides it out to x = 10.
        roundImgMainGO.transform.position = new Vector3(-10, tempPos.y, tempPos.z);
        while (roundImgMainGO.transform.position.x < 0)
        {
            roundImgMainGO.transform.position += Vector3.right * Time.deltaTime * 30;
            yield return null;
        }
        roundImgMainGO.transform.position = new Vector3(0, tempPos.y, tempPos.z);

        yield return new WaitForSeconds(1);

        while (roundImgMainGO.transform.position.x < 10)
        {
            roundImgMainGO.transform.position += Vector3.right * Time.deltaTime * 30;
            yield return null;
        }
        m_roundNoViewerGO.SetActive(false);
        //end show round no

        AssignSymbolsAndRevealCards();
        // The cards stay face up for about 0.7 s after their 0.4 s reveal flip before HideCards
        // turns them down.
        Invoke("HideCards", 1.1f);
    }

    IEnumerator ShowGameOver(bool hasWonLastRound)
    {
        // Writes this round's winnings, possibly 0, into its bottom panel.
        m_btnPartRoundsGOList[m_currentRoundNo - 1].transform.Find("UnlockedArea/Winning").gameObject.GetComponent<TextMesh>().text = D88Utils.GetCustomLongOrFormattedCurrency(m_coinsWonAmount, 99999);
        m_cardClickAllowed = false;
        if (hasWonLastRound)
        {
            // A loss waits 2.5 s, leaving time for the delayed ShowWinningCard pulse before the
            // end screen covers the board.
            yield return new WaitForSeconds(1f);
        }
        else
        {
            yield return new WaitForSeconds(2.5f);
        }
        m_endGameScreenGO.SetActive(true);
        if (hasWonLastRound)
        {
            //firework 2 modes
            int tempNo = Random.Range(0, 2);
            GameObject tempPlaceHolderPair = (tempNo == 0) ? m_fireWorkPlaceHolderPair1 : m_fireWorkPlaceHolderPair2;
            bool bPlayAudio = true;
            foreach (Transform crackerHolder in tempPlaceHolderPair.transform)
            {
                StartCoroutine(createFirework(crackerHolder.position, bPlayAudio, 0.0f));
                // Only the first firework of the pair plays audio, so the sounds don't overlap.
                bPlayAudio = false;
            }
            // Winning the last round ends the game, shows a centred Collect button, fires a second
            // wave after 2.5 s and offers a full replay.
            if (m_currentRoundNo >= m_totalRounds)
            {
                m_endGameScreenTitleTextGO.GetComponent<TextMesh>().text = m_endGameScreenCoinWinRound3Text;
                m_btnPartRoundsGOList[m_currentRoundNo - 1].transform.Find("UnlockedArea/Winning").gameObject.GetComponent<TextMesh>().text = m_coinsWonAmount.ToString();
                m_endGameScreenNextRoundBtnGO.SetActive(false);
                EnableEndScreenQuitBtn(hasWonLastRound);
                foreach (Transform crackerHolder in m_fireWorkPlaceHolderTop.transform)
                {
                    StartCoroutine(createFirework(crackerHolder.position, true, 2.5f));
                }
                ShowPlayAgain(false);
            }
            else
            {
                int temp = Random.Range(0, 2);
                if (temp == 0)
                {
                    m_endGameScreenTitleTextGO.GetComponent<TextMesh>().text = m_endGameScreenCoinWinRound1Text1;
                }
                else if (temp == 1)
                {
                    m_endGameScreenTitleTextGO.GetComponent<TextMesh>().text = m_endGameScreenCoinWinRound1Text2;
                }
                EnableEndScreenNextRoundBtn();
            }
            // Winning round 2 doubles the round 3 price. With a base of 5, round 2 costs 5 and
            // round 3 costs 10, or 10 and 20 when the price multiplier is 2.
            if (m_currentRoundNo == m_totalRounds - 1)
            {
                m_nextRoundCandyPrice = m_nextRoundCandyPrice * 2;
            }
        }
        else
        {
            // The first-round stake is taken only here, on a loss in any round, because winning
            // rounds never deduct coins.
            GameSaveManager.Instance.TotalCoins -= m_originalWagerAmount;
            GameController.Instance.GameRefObject.SendMessage("UpdateTotalCoinsText");
            m_endGameScreenTitleTextGO.GetComponent<TextMesh>().text = m_endGameScreenCoinLoseTitle;
            m_endGameScreenTotalWinningTitleTextGO.GetComponent<TextMesh>().text = m_endGameScreenWinningRound3Text;
            m_endGameScreenNextRoundBtnGO.SetActive(false);
            EnableEndScreenQuitBtn(hasWonLastRound);
            // After a loss the play-again offer replays the same round.
            ShowPlayAgain(true);
            StartCoroutine("StartLanterns");
        }

        m_endGameScreenWagerTextGO.GetComponent<TextMesh>().text = D88Utils.GetCustomLongOrFormattedCurrency(m_originalWagerAmount, 99999);
        m_endGameScreenWinningTextGO.GetComponent<TextMesh>().text = D88Utils.GetCustomLongOrFormattedCurrency(m_coinsWonAmount, 99999);
        
        // Both texts are set after the price change above, so they show the updated values.
        m_endGameScreenNextRoundBtnTextGO.GetComponent<TextMesh>().text = "Play Round " + (m_currentRoundNo + 1).ToString();
        m_endGameScreenNextRoundBtnCandyPriceTextGO.GetComponent<TextMesh>().text = "Play with " + (m_nextRoundCandyPrice).ToString();
        m_overlayGO.SetActive(true);
        string category = string.Format("MiniGame - {0}", MiniGameType.Match2Temple.ToString());
        string eventName = string.Format("MiniGame {0} Events", MiniGameType.Match2Temple.ToString());
        Dictionary<string, string> param = new Dictionary<string, string>();
        string strParamName = string.Format("Round{0} Result", m_currentRoundNo);
        string strParamValue = hasWonLastRound ? "Won" : "Lost";
        param.Add(strParamName, strParamValue);
        Flurry.logEvent(eventName, param);
        if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory(category)
            .SetEventAction(eventName + " - " + strParamName + " - " + strParamValue)
            .SetEventLabel("MiniGame-RoundResult"));
        }
        yield return null;
    }

    /// <summary>
    /// Centres the quit button as the only action, labelled Collect after a win and Close! after a
    /// loss.
    /// </summary>
    void EnableEndScreenQuitBtn(bool hasWonLastRound)
    {
        m_endGameScreenQuitBtnGO.transform.localPosition = new Vector3(0, -2.4f, m_endGameScreenQuitBtnGO.transform.localPosition.z);
        if (hasWonLastRound)
        {
            m_endGameScreenQuitBtnGO.transform.FindChild("Text").GetComponent<TextMesh>().text = "Collect";
        }
        else
        {
            m_endGameScreenQuitBtnGO.transform.FindChild("Text").GetComponent<TextMesh>().text = "Close!";
        }
        m_endGameScreenQuitBtnGO.transform.FindChild("Text").GetComponent<TextMesh>().fontSize = 70;
    }
    /// <summary>
    /// Shows the next-round button and moves the quit button to the right with a two-line, smaller
    /// label.
    /// </summary>
    void EnableEndScreenNextRoundBtn()
    {
        m_endGameScreenNextRoundBtnGO.SetActive(true);
        m_endGameScreenQuitBtnGO.transform.localPosition = new Vector3(2.57f, -2.4f, m_endGameScreenQuitBtnGO.transform.localPosition.z);
        m_endGameScreenQuitBtnGO.transform.FindChild("Text").GetComponent<TextMesh>().text = "Collect\nWinnings!";
        m_endGameScreenQuitBtnGO.transform.FindChild("Text").GetComponent<TextMesh>().fontSize = 50;
    }

    /// <summary>
    /// Starts the countdown, re-enables the play-again button, and bounces the panel down to y =
    /// -5.5 with iTween.
    /// </summary>
    void ShowPlayAgain(bool replayRound)
    {
        StartCoroutine("StartPlayAgainTimer");
        m_endGameScreenPlayAgainGO.SetActive(true);
        m_endGameScreenPlayAgainGO.transform.FindChild("PlayAgainButton").SendMessage("DisableButton", false);
        Hashtable moveTo = new Hashtable();
        Vector3 tempPos = new Vector3(m_endGameScreenPlayAgainGO.transform.position.x, -5.5f, m_endGameScreenPlayAgainGO.transform.position.z);
        moveTo.Add("y", tempPos.y);
        moveTo.Add("easetype", iTween.EaseType.easeOutBounce);
        moveTo.Add("time", 0.5f);
        iTween.MoveTo(m_endGameScreenPlayAgainGO, moveTo);

        if (replayRound)
        {
            // Replaying a round costs the base price times the round number times the multiplier.
            // For example, round 3 with a first-round stake of 5,000,000 or more costs 5 × 3 × 2 =
            // 30.
            m_replayPrice = m_replayRoundCandyPrice * m_currentRoundNo * GetPriceMultiplierByWager();
            m_endGameScreenPlayAgainTitleText.GetComponent<TextMesh>().text = m_endGameScreenPlayAgainReplayRoundText;
            // OnPlayAgainClick parses its argument with bool.Parse, so only "true" and "false" fit
            // it.
            m_endGameScreenPlayAgainBtnGO.GetComponent<Button>().m_onClickParam = "true";
        }
        else
        {
            // Replaying the whole game after a final win has a flat price of 15.
            m_replayPrice = 15;
            m_endGameScreenPlayAgainTitleText.GetComponent<TextMesh>().text = m_endGameScreenPlayAgainReplayGameText;
            m_endGameScreenPlayAgainBtnGO.GetComponent<Button>().m_onClickParam = "false";
        }
        m_endGameScreenPlayAgainPriceText.GetComponent<TextMesh>().text = m_replayPrice.ToString();
    }

    /// <summary>
    /// Bounces the panel back up to y = 0.5, deactivates it when the tween completes, and disables
    /// its button.
    /// </summary>
    void HidePlayAgain()
    {
        Hashtable moveTo = new Hashtable();
        Vector3 tempPos = new Vector3(m_endGameScreenPlayAgainGO.transform.position.x, 0.5f, m_endGameScreenPlayAgainGO.transform.position.z);
        moveTo.Add("y", tempPos.y);
        moveTo.Add("easetype", iTween.EaseType.easeOutBounce);
        moveTo.Add("time", 0.5f);
        moveTo.Add("oncomplete", "DisablePlayAgainGO");
        moveTo.Add("oncompletetarget", gameObject);
        iTween.MoveTo(m_endGameScreenPlayAgainGO, moveTo);
        m_endGameScreenPlayAgainGO.transform.FindChild("PlayAgainButton").SendMessage("DisableButton", true);
    }

    void DisablePlayAgainGO()
    {
        m_endGameScreenPlayAgainGO.SetActive(false);
    }

    /// <summary>
    /// Charges m_replayPrice in candy. The panel is snapped to y = 1 and deactivated at once rather
    /// than tweened.
    /// </summary>
    void OnPlayAgainClick(string replayRound = "true")
    {
        bool currentRoundReplay = bool.Parse(replayRound);
        if (GameSaveManager.Instance.TotalCandy >= m_replayPrice)
        {
            m_endGameScreenPlayAgainGO.transform.position = new Vector3(m_endGameScreenPlayAgainGO.transform.position.x, 1f, m_endGameScreenPlayAgainGO.transform.position.z);
            DisablePlayAgainGO();
            GameSaveManager.Instance.TotalCandy -= m_replayPrice;
            GameController.Instance.GameRefObject.SendMessage("UpdateTotalCandyText");
            if (GPServicesManager.Instance != null)
            {
                GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.CandySpent, (uint)m_replayPrice);
            }
            PromoManager.Instance.CheckAndShowVIPpromo();

            if (currentRoundReplay)
            {
                // The replay puts back what the loss took and sets the round's wager as the
                // winnings, so StartNextRound stakes the same amount again in the same round.
                GameSaveManager.Instance.TotalCoins += m_originalWagerAmount;
                m_coinsWonAmount = m_currentWagerAmount;
                StartNextRound(m_currentRoundNo);
                // Called after StartNextRound so the replayed round's chance lights start black.
                ResetBottomPartRoundGO(m_currentRoundNo);
            }
            else
            {
                // Pays out the final-round winnings, closes the game, and then asks the slot game
                // to launch it again.
                CollectRewardAndStopGame();
                GameController.Instance.GameRefObject.GetComponent<SlotGame>().LaunchMiniGameWithDelay(MiniGameType.Match2Temple);
            }
        }
        else
        {
            // Without enough candy the store button is shown blinking instead.
            string tempMessage = "Not Enough Candy! Visit Store ...";
            Toast.GetInstance.ShowToast(tempMessage, 1f, 2f, 2f);
            m_endGameScreenPlayAgainStoreBtnGO.SetActive(true);
            StartCoroutine(BlinkGO(m_endGameScreenPlayAgainStoreBtnGO));
        }
    }

    /// <summary>
    /// Counts from m_playAgainTime down to 0, showing 9 through 0 once per second, then hides the
    /// offer after about 10 s.
    /// </summary>
    IEnumerator StartPlayAgainTimer()
    {
        int temptimer = m_playAgainTime;
        while (temptimer > 0)
        {
            temptimer--;
            m_endGameScreenPlayAgainTimerText.GetComponent<TextMesh>().text = temptimer.ToString();
            yield return new WaitForSeconds(1);
        }
        HidePlayAgain();
    }

    /// <summary>
    /// Spawns 1 to 3 lanterns 1.5 s apart. Both coroutines start by name so ClearAllAnimationAssets
    /// can stop them by name.
    /// </summary>
    IEnumerator StartLanterns()
    {
        int noOfLantern = Random.Range(1, 4);
        for (int i = 0; i < noOfLantern; i++)
        {
            StartCoroutine("CreateLantern");
            yield return new WaitForSeconds(1.5f);
        }
    }

    /// <summary>
    /// Spawns a lantern at a random x in [-4.2, 4.2] and y = 2.2. A true moveRightSide drifts it to
    /// the left, otherwise it drifts to the right, with per-frame random speeds of 0.7–1.5 divided
    /// by 3. The lantern is destroyed once it passes x = ±8.5.
    /// </summary>
    IEnumerator CreateLantern()
    {
        bool moveRightSide = false;
        if (Random.Range(0, 2) == 1)
        {
            moveRightSide = true;
        }
        GameObject tempLantern = Instantiate(m_endGameScreenLanternPrefab) as GameObject;
        m_createdAssetsList.Add(tempLantern);
        tempLantern.transform.position = new Vector3(Random.Range(-4.2f, 4.2f), 2.2f, 0);
        if (moveRightSide)
        {
            while (tempLantern.transform.position.x > -8.5f)
            {
                tempLantern.transform.position += (Vector3.left * Random.Range(0.7f, 1.5f) + Vector3.up * Random.Range(0.7f, 1.5f)) * Time.deltaTime / 3f;
                yield return null;
            }
        }
        else
        {
            while (tempLantern.transform.position.x < 8.5f)
            {
                tempLantern.transform.position += (Vector3.right * Random.Range(0.7f, 1.5f) + Vector3.up * Random.Range(0.7f, 1.5f)) * Time.deltaTime / 3f;
                yield return null;
            }
        }
        m_createdAssetsList.Remove(tempLantern);
        Destroy(tempLantern);
    }

    /// <summary>
    /// Stops lantern spawning, flags fireworks to end their own animation instead of destroying
    /// them, destroys everything else, and empties the tracking list.
    /// </summary>
    void ClearAllAnimationAssets()
    {
        StopCoroutine("CreateLantern");
        StopCoroutine("StartLanterns");
        foreach (GameObject obj in m_createdAssetsList)
        {
            if (obj != null)
            {
                if (obj.GetComponent<FirecrackerBehaviour>())
                {
                    obj.GetComponent<FirecrackerBehaviour>().ExitFirecrackerAnim = true;
                }
                else
                {
                    Destroy(obj);
                }
            }
        }
        m_createdAssetsList.Clear();
    }

    /// <summary>
    /// Waits delay seconds, spawns a firework at pos, hands it this game object, and tracks it for
    /// cleanup.
    /// </summary>
    IEnumerator createFirework(Vector3 pos, bool bPlayAudio, float delay)
    {
        yield return new WaitForSeconds(delay);
        GameObject tempFirecracker = Instantiate(m_endGameScreenFirecrackerPrefab) as GameObject;
        tempFirecracker.GetComponent<FirecrackerBehaviour>().SetFirecrackerProperty(pos, bPlayAudio, gameObject);
        m_createdAssetsList.Add(tempFirecracker);
    }

    void OnCollectOrOkClick()
    {
        CollectRewardAndStopGame();
    }

    /// <summary>
    /// Pays only net profit, since the stake was never deducted. For example, a first-round stake
    /// of 1,000 that reaches 4,000 pays 3,000. After a loss the winnings are 0 and nothing is paid.
    /// </summary>
    void CollectRewardAndStopGame()
    {
        DailyBonus.Reward reward = null;

        if (this.m_coinsWonAmount > 0)
        {
            reward = new DailyBonus.Reward();
            // The cast needs the profit to fit in an int. At the 25,000,000 cap, three wins give
            // 200,000,000 in winnings and a profit of 175,000,000.
            reward.Coins = (int)(m_coinsWonAmount - m_originalWagerAmount);
            GameController.Instance.GameRefObject.SendMessage("OnMiniGameReward", reward);
            string category = string.Format("MiniGame - {0}", MiniGameType.Match2Temple.ToString());
            string eventName = string.Format("MiniGame {0} Events", MiniGameType.Match2Temple.ToString());
            Dictionary<string, string> param = new Dictionary<string, string>();
            string strValue = string.Format("Round{0}", m_currentRoundNo);
            param.Add("CollectWinnings", strValue);
            Flurry.logEvent(eventName, param);
            if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory(category)
                .SetEventAction(eventName + " - CollectWinnings - " + strValue)
                .SetEventLabel("MiniGame-CollectWinnings-" + strValue));
            }
        }
        StopMiniGame();
    }

    /// <summary>
    /// Clears spawned assets, deactivates the game, and notifies the game reference object that it
    /// closed.
    /// </summary>
    public void StopMiniGame()
    {
        ClearAllAnimationAssets();
        gameObject.SetActive(false);
        GameController.Instance.GameRefObject.SendMessage("OnMiniGameClosed", MiniGameType.Match2Temple);
    }

    /// <summary>
    /// Deactivating the object stops its coroutines, so the play-again countdown is restarted when
    /// the end screen is showing.
    /// </summary>
    public void ResumeMiniGame()
    {
        ClearAllAnimationAssets();
        m_wagerTotalCoinsTextGO.GetComponent<TextMesh>().text = D88Utils.GetFormattedCurrency(GameSaveManager.Instance.TotalCoins).ToString();
        this.gameObject.SetActive(true);
        if (m_endGameScreenGO.activeSelf && m_endGameScreenGO.activeInHierarchy)
        {
            StartCoroutine("StartPlayAgainTimer");
        }
    }

    /// <summary>
    /// Works only below the last round. It charges candy and starts the next round with the
    /// winnings as its stake.
    /// </summary>
    void OnGoNextRoundBtnClick()
    {
        if (m_currentRoundNo < m_totalRounds)
        {

            if (GameSaveManager.Instance.TotalCandy >= m_nextRoundCandyPrice)
            {
                GameSaveManager.Instance.TotalCandy -= m_nextRoundCandyPrice;
                GameController.Instance.GameRefObject.SendMessage("UpdateTotalCandyText");
                StartNextRound(m_currentRoundNo + 1);
                if (GPServicesManager.Instance != null)
                {
                    GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.CandySpent, (uint)m_nextRoundCandyPrice);
                }
            }
            else
            {
                string tempMessage = "Not Enough Candy! Visit Store ...";
                Toast.GetInstance.ShowToast(tempMessage, 1f, 2f, 2f);
                m_endGameScreenStoreBtnGO.SetActive(true);
                StartCoroutine(BlinkGO(m_endGameScreenStoreBtnGO));
            }
        }
    }

    /// <summary>
    /// Stops the countdown so the play-again offer isn't hidden while the candy store is open.
    /// </summary>
    void OnEndScreenStoreBtn()
    {
        StopCoroutine("StartPlayAgainTimer");
        GameController.Instance.GameRefObject.SendMessage("SwitchMiniGameToCandyStore", MiniGameType.Match2Temple);
    }

    /// <summary>
    /// Opens the coin store from the start screen.
    /// </summary>
    void onStartScreenStoreBtn()
    {
        GameController.Instance.GameRefObject.SendMessage("SwitchMiniGameToCoinStore", MiniGameType.Match2Temple);
    }
    #endregion

}
