/*
 * Drives a mini-game entry popup. On Start it sets a candy price from the assigned mini-game type,
 * then shows either the paid area with that price or the free area. On play, a paid game charges
 * the saved candy total, refreshes the HUD text and logs the spend; if candy is short it shows a
 * toast and stays open. A free game skips the charge. Every launch closes the popup through the
 * shared SlotGame component and passes Chances and IsBonusTriggered, so callers must set both
 * beforehand.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MiniGamePopupContainer : MonoBehaviour {

    public MiniGameType m_miniGameType;
    private int m_candyPrice;
    /// <summary>
    /// Start reads this to choose the paid or free area, and OnPlayClick reads it to decide on
    /// charging, so it must be set before Start for the two to match.
    /// </summary>
    private bool m_isPaidGame = true;
    
    private bool m_isBonusTriggered = false;
    public bool IsBonusTriggered
    {
        get { return m_isBonusTriggered;}
        set { m_isBonusTriggered = value;}
    }

    /// <summary>
    /// Defaults to 3 and is passed unchanged to LaunchMiniGame.
    /// </summary>
    private int chances = 3;
    public int Chances
    {
        get { return chances; }
        set { chances = value; }
    }

    public bool IsPaidGame
    {
        get { return m_isPaidGame; }
        set { m_isPaidGame = value; }
    }

    public int Price
    {
        get { return m_candyPrice; }
    }

    void Start()
    {
        SetPriceAsPerMiniGame();
        SetPriceTextValue();
    }

    /// <summary>
    /// Types not listed keep a price of 0. Trick-or-treat and candy hunt scale with the tier
    /// multiplier, so a multiplier of 3 gives 15 candy.
    /// </summary>
    private void SetPriceAsPerMiniGame()
    {
        switch (m_miniGameType)
        {
            case MiniGameType.Spinner:
                m_candyPrice = 5;
                break;
            case MiniGameType.Scratchers:
                m_candyPrice = 10;
                break;
            case MiniGameType.TrickOrTreat:
                m_candyPrice = 5 * LevelManager.Instance.GetCandyRewardMultiplierByTierLow();
                break;
			case MiniGameType.CandyHunt:
                m_candyPrice = 5 * LevelManager.Instance.GetCandyRewardMultiplierByTierLow();
                break;
			case MiniGameType.Match2Temple:
                m_candyPrice = 15;
                break;
			case MiniGameType.TurkeySmash:
                m_candyPrice = 10;
                break;
		}
	}

    private void SetPriceTextValue()
    {
        if (IsPaidGame)
        {
            transform.FindChild("PaidGameArea").gameObject.SetActive(true);
            transform.FindChild("FreeGameArea").gameObject.SetActive(false);
            transform.Find("PaidGameArea/CandyAmountText").GetComponent<Text>().text = m_candyPrice.ToString();
        }
        else
        {
            transform.FindChild("FreeGameArea").gameObject.SetActive(true);
            transform.FindChild("PaidGameArea").gameObject.SetActive(false);
        }
    }

    public void OnPlayClick()
    {
        if (IsPaidGame)
        {
            // Too little candy returns before ClosePopup, so the popup stays open and no game
            // launches.
            if (GameSaveManager.Instance.TotalCandy >= m_candyPrice)
            {
                GameSaveManager.Instance.TotalCandy -= m_candyPrice;
                // SendMessage calls by name, so a component on the game reference object must have
                // UpdateTotalCandyText.
                GameController.Instance.GameRefObject.SendMessage("UpdateTotalCandyText");

                if (GPServicesManager.Instance != null)
                {
                    GPServicesManager.Instance.IncrementEvent(GPServicesManager.GPGSEvent.CandySpent, (uint)m_candyPrice);
                }

                Dictionary<string, string> logDict = new Dictionary<string, string>();
                logDict.Add("MiniGame", m_miniGameType.ToString());
                logDict.Add("MiniGameCost", m_candyPrice.ToString());

                Flurry.logEvent("MiniGame PayPerPlay", logDict);

                if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
                {
                    GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
                        .SetEventCategory("MiniGame-PayPerPlay")
                        .SetEventAction("MiniGame PayPerPlay - " + m_miniGameType.ToString())
                        .SetEventLabel("MiniGame-PayPerPlay"));
                }
            }
            else
            {
                Toast.GetInstance.ShowToast("Not Enough Candy! Visit Store ...", 1f, 2f, 2f);
                return;
            }
        }

        // Free games reach this point directly, with no charge.
        ClosePopup();
        GameController.Instance.GameRefObject.GetComponent<SlotGame>().LaunchMiniGame(m_miniGameType, Chances, IsBonusTriggered);
    }

    public void OpenStore()
    {
        ClosePopup();
        GameController.Instance.GameRefObject.GetComponent<SlotGame>().SwitchToCandyStore();
    }

    public void OnCloseClick()
    {
        ClosePopup();
    }

    private void ClosePopup()
    {
        GameController.Instance.GameRefObject.GetComponent<SlotGame>().CloseMiniGameListPopup();
    }
}
