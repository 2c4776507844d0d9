/*
 * Spawns lanterns that are thrown upward by a physics impulse and then drift up at random speeds
 * until they pass the top or one is tapped. A static list shared by every lantern tracks the live
 * ones. SetPositionAndStartMoving adds a lantern to it, and exiting, destroying or the final
 * cleanup remove it. A tap may pick a reward, stops and animates every listed lantern, shows the
 * reward and fades it out. It then hands the reward to the slot game and destroys all lanterns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LanternBehaviour : MonoBehaviour 
{
//----------------------------Varibales-----------------------------------------
    private float m_moveUpFactor = 0.4f;
    private float m_moveSideFactor = 0.2f;

    /// <summary>
    /// Cleared on every listed lantern when any one is tapped, which ends its drift loop.
    /// </summary>
    private bool m_movementAllowed = true;
    public bool MovementAllowed
    {
        get
        {
            return m_movementAllowed;
        }
        set
        {
            m_movementAllowed = value;
        }
    }
    /// <summary>
    /// Static, so it outlives any one lantern and is shared by every instance; entries are added on
    /// start and removed on exit, when a lantern is destroyed, or when all are destroyed together.
    /// </summary>
    public static List< GameObject> m_createdLanternsList = new List<GameObject>();

    public GameObject m_rewardGO;
    public GameObject m_rewardAmountGO;
    /// <summary>
    /// Needs at least three entries, since indices 0 to 2 are read by reward kind.
    /// </summary>
    public GameObject[] m_rewardImagesGO;
    //0. coins 1. candy 2.freespins
//--------------------------------Function--------------------------------------
    public static int GetCreatedLanternCount()
    {
        return m_createdLanternsList.Count;
    }
    /// <summary>
    /// Call once per lantern to start it; the lantern is registered in the shared list only after
    /// its motion starts.
    /// </summary>
    public void SetPositionAndStartMoving(Vector3 Pos, bool bshouldMoveRight)
    {
        gameObject.transform.position = Pos;
        StartCoroutine(Move(bshouldMoveRight));
        m_createdLanternsList.Add(gameObject);
    }
    IEnumerator Move(bool shouldMoveRight)
    {
        if(shouldMoveRight)
            GetComponent<Rigidbody2D>().AddForce(Vector2.right * 6 +  Vector2.up * 6, ForceMode2D.Impulse);
        else
            GetComponent<Rigidbody2D>().AddForce(-(Vector2.right )* 6 +  Vector2.up * 6, ForceMode2D.Impulse);

        // The impulse of 6 sideways plus 6 up throws the lantern diagonally. After 0.2 seconds the
        // Rigidbody2D is removed, so physics stops and the loop below moves the transform
        // directly.
        yield return new WaitForSeconds(0.2f);
        Destroy(GetComponent<Rigidbody2D>());
        while(MovementAllowed )
        {
            // Fresh speeds on each step give a wobbling diagonal drift: 0.25 to 0.6 units per
            // second sideways and 0.4 to 0.8 upward, scaled by Time.deltaTime.
            m_moveSideFactor= Random.Range(0.25f, 0.6f);
            m_moveUpFactor = Random.Range(0.4f, 0.8f);
            if(shouldMoveRight)
                gameObject.transform.position += (((Vector3.up * m_moveUpFactor) + (Vector3.right*m_moveSideFactor)) * Time.deltaTime);
            else
                gameObject.transform.position += (((Vector3.up * m_moveUpFactor) + (Vector3.left*m_moveSideFactor)) * Time.deltaTime);
            
            // At y 11.5 or above, the lantern is taken off the list and destroyed.
            if(gameObject.transform.position.y >= 11.5f)
            {
                OnLanternExit(gameObject);
            }
                
            yield return new WaitForFixedUpdate();
        }
    }

    void OnMouseDown()
    {
        // While ThemeSpecificHandler.Instance is null, taps are only logged.
        if(ThemeSpecificHandler.Instance != null)
        {
            OnLanternTap();
        }
        else
        {
            ObsatixLogger.Log("LanternBehaviour :" + gameObject.name + ": ThemeSpecificHandler.Instance == null");
        }
    }

    DailyBonus.Reward GetLanternGameReward()
    {
        // Integer Random.Range excludes the upper bound, so each case from 0 to 5 is equally
        // likely. The cases give three coin sizes scaled by tier, two candy sizes, or three free
        // spins.
        int rand = Random.Range(0, 6);
        DailyBonus.Reward rewardToGive = new DailyBonus.Reward();
        switch(rand)
        {
            case 0:
                rewardToGive.Coins = 25000 * LevelManager.Instance.GetCoinsRewardMultiplierByTier() ;
                break;
            case 1:
                rewardToGive.Coins = 50000 * LevelManager.Instance.GetCoinsRewardMultiplierByTier();
                break;
            case 2:
                rewardToGive.Coins = 75000 * LevelManager.Instance.GetCoinsRewardMultiplierByTier();
                break;
            case 3:
                rewardToGive.Candy = 1 *  LevelManager.Instance.GetCandyRewardMultiplierByTierLow();
                break;
            case 4:
                rewardToGive.Candy = 2 *  LevelManager.Instance.GetCandyRewardMultiplierByTierLow();
                break;
            case 5:
                rewardToGive.FreeSpins = 3;
                break;

        }
        return rewardToGive;
    }

    void OnLanternTap()
    {
        // Starts empty, so a losing tap still plays the animation but shows no reward.
        DailyBonus.Reward r = new DailyBonus.Reward();
        // The odds depend on the listed count: with one lantern rand is always 0, with two it is 1
        // in 2, and with three or more it is 1 in 3.
        int rand = Random.Range(0, Mathf.Min(3, m_createdLanternsList.Count));
        if (rand == 0)
        {
            r = GetLanternGameReward();
        }

        StartCoroutine(PlayLanternsAnimAndShowReward(gameObject, r));
    }

    void OnLanternExit(GameObject lanternGo)
    {
        // Removed before Destroy, so the later removal in OnDestroy finds nothing to remove.
        m_createdLanternsList.Remove(lanternGo);
        Destroy(lanternGo);
    }

    void OnDestroy()
    {
        // Keeps the shared list free of lanterns destroyed by any other path.
        m_createdLanternsList.Remove(gameObject);
    }

    IEnumerator PlayLanternsAnimAndShowReward(GameObject winningLanternGO, DailyBonus.Reward rewardToGive) 
    {
        // The tapped lantern smokes with a sound and the rest vanish. Disabling the colliders
        // stops further taps from landing.
        foreach (GameObject lantern in m_createdLanternsList)
        {

            if (lantern == winningLanternGO)
            {
                lantern.GetComponent<Animator>().SetTrigger("Smoke");
                AudioManager.Instance.PlaySfx(AudioManager.SfxFile.Poof);
            }
            else
            {
                lantern.GetComponent<Animator>().SetTrigger("Vanish");  
            }
            lantern.GetComponent<BoxCollider2D>().enabled = false;
            lantern.GetComponent<LanternBehaviour>().MovementAllowed = false;
        }

        yield return new WaitForSeconds(0.4f);
        int rewardAmt = 0;
        GameObject rewardImgGO = null;
        // Only the first non-zero kind is shown, checked as coins, then candy, then free spins.
        // For example, a 50000-coin reward uses image 0 with the amount 50000.
        if (rewardToGive.Coins > 0) // coin reward
        {
            rewardImgGO = m_rewardImagesGO[0];
            rewardAmt = rewardToGive.Coins;
        }
        else if (rewardToGive.Candy > 0) 
        {
            rewardImgGO = m_rewardImagesGO[1];
            rewardAmt = rewardToGive.Candy;
        }
        else if (rewardToGive.FreeSpins > 0) 
        {
            rewardImgGO = m_rewardImagesGO[2];
            rewardAmt = rewardToGive.FreeSpins;
        }
        if (rewardImgGO != null)
        {
            m_rewardAmountGO.GetComponent<TextMesh>().text = "+" + CustomLong.GetLongValueString(rewardAmt);
            rewardImgGO.SetActive(true);
            m_rewardGO.SetActive(true);
            AudioManager.Instance.PlaySfx(AudioManager.SfxFile.Oriental_Result_Short);
            // Waits for the result sound to finish before the fade starts.
            yield return new WaitForSeconds(AudioManager.Instance.GetAudioClipTime(AudioManager.SfxFile.Oriental_Result_Short));
            StartCoroutine(FadeOutAndPushLanternReward(winningLanternGO, m_rewardGO, rewardToGive));
        }
        else //SHould not come here...
        {
            // An empty reward skips display and fading and removes all lanterns at once.
            DestroyCreatedLanterns();
        }
    }

    IEnumerator FadeOutAndPushLanternReward(GameObject WinningLanternGO, GameObject rewardGO, DailyBonus.Reward reward) 
    {
        float alpha = 1.0f;
        // Each frame, alpha drops by 0.1 for each active child and is applied to that child, so
        // later children fade faster. With two active children, alpha reaches about zero after
        // five frames.
        while (alpha > 0)
        {
            foreach (Transform child in rewardGO.transform) 
            {
                if (child.gameObject.activeInHierarchy)
                {
                    alpha -= 0.1f;
                    if (child.GetComponent<SpriteRenderer>())
                        child.GetComponent<SpriteRenderer>().color = new Color(child.GetComponent<SpriteRenderer>().color.r, child.GetComponent<SpriteRenderer>().color.g, child.GetComponent<SpriteRenderer>().color.b, alpha);
                    else if (child.GetComponent<TextMesh>())
                        child.GetComponent<TextMesh>().color = new Color(child.GetComponent<TextMesh>().color.r, child.GetComponent<TextMesh>().color.g, child.GetComponent<TextMesh>().color.b, alpha);                 
                }
            }  
            yield return null;
        }
        rewardGO.SetActive(false); 
        // The reward reaches the slot game only after the fade; all lanterns are destroyed next.
        GameController.Instance.GameRefObject.GetComponent<SlotGame>().OnMiniGameReward(reward);
        DestroyCreatedLanterns();
    }

    void DestroyCreatedLanterns()
    {
        // Destroy takes effect at the end of the frame, so the removals in OnDestroy do not change
        // the list during this loop; Clear then empties it.
        foreach(GameObject i_lanternGO in m_createdLanternsList)
        {
            Destroy(i_lanternGO);
        }
        m_createdLanternsList.Clear();
    }

}
