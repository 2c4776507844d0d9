/*
 * Runs one tappable candy that vanishes either by itself or when tapped. Start reads the delay
 * once to schedule the automatic removal, then works out the reward from the candy type. A tap
 * cancels that timer, removes the candy from the WitchMiniGame list, asks WitchMiniGame to give
 * the reward and plays a smoke animation before destroying the object.
 */
using UnityEngine;
using System.Collections;

public class GiftBehaviour : MonoBehaviour 
{
    /// <summary>
    /// Awake sets this to 3.5 seconds, and Start reads it once, so a value written through
    /// DestroyDelay takes effect only if it is set between Awake and Start.
    /// </summary>
    float m_destroyDelay;
    readonly float m_destroyDelayDefault = 3.5f;
    readonly float m_destroyDelayDelta = 0.5f;

    public int m_coinRewardAmount;
    public int m_candyRewardAmount;

    public enum CandyType
    {
        Purple,
        Green,
        Orange,
        Blue,
        InGameCandy
    }

    public CandyType m_currentType = CandyType.Green;

    bool m_candyGiven;

    public float DestroyDelay
    {
        set
        {
            m_destroyDelay = value;     
        }
        get
        {
            return m_destroyDelay;
        }
    }

    public float DestroyDelayDelta
    {
        get
        {
            return m_destroyDelayDelta;
        }
    }

    void Awake ()
    {
        m_destroyDelay = m_destroyDelayDefault;
    }

    void Start ()
    {
        // DestroyAuto is called by its name as a string, so renaming it silently breaks this call
        // and the CancelInvoke in DestroyOnTapCR.
        Invoke ("DestroyAuto", m_destroyDelay);
        SetRewardValue ();
    }

    private void DestroyAuto ()
    {
        WitchMiniGame.Instance.RemoveCandyFromList (gameObject);

        GetComponent<Collider2D> ().enabled = false;
        transform.FindChild ("Collider").GetComponent<Collider2D> ().enabled = false;
        // With the colliders off and the body kinematic, the candy stops falling and can no longer
        // be tapped while it shrinks.
        GetComponent<Rigidbody2D> ().isKinematic = true;

        StartCoroutine (PlayAutoDestroyAnimationCR());
    }

    private IEnumerator DestroyOnTapCR()
    {
        CancelInvoke ("DestroyAuto");

        GetComponent<Collider2D> ().enabled = false;
        transform.FindChild ("Collider").GetComponent<Collider2D> ().enabled = false;
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<Rigidbody2D> ().isKinematic = true;
        transform.FindChild ("Smoke").gameObject.SetActive (true);

        GetComponent<Animator>().enabled = true;

        yield return new WaitForSeconds (1.5f);

        Destroy (gameObject);
    }

    private IEnumerator PlayAutoDestroyAnimationCR ()
    {
        float scale = 1f;

        // The scale drops by 0.05 each frame, so starting from 1 the candy disappears after about
        // 20 frames.
        while (scale > 0)
        {
            scale -= 0.05f;

            transform.localScale = Vector3.one * scale;

            yield return null;
        }


        Destroy (gameObject);
    }

    void OnMouseDown ()
    {
        // Stops a second tap from giving the reward twice while the tap coroutine is still
        // running.
        if (!m_candyGiven)
        {
            WitchMiniGame.Instance.RemoveCandyFromList (gameObject);
            StartCoroutine (DestroyOnTapCR ());

            m_candyGiven = true;

            WitchMiniGame.Instance.GiveCandyTapReward (gameObject);

            AudioManager.Instance.PlaySfx(AudioManager.SfxFile.CandyTap, true);
        } 
    }

    void SetRewardValue ()
    {
        switch (m_currentType)
        {
        case CandyType.Purple:
            m_coinRewardAmount = WitchMiniGame.Instance.CANDY_REWARD_VALUE_PURPLE;
            break;
        case CandyType.Green:
            m_coinRewardAmount = WitchMiniGame.Instance.CANDY_REWARD_VALUE_GREEN;
            break;
        case CandyType.Orange:
            m_coinRewardAmount = WitchMiniGame.Instance.CANDY_REWARD_VALUE_ORANGE;
            break;
        case CandyType.Blue:
            m_coinRewardAmount = WitchMiniGame.Instance.CANDY_REWARD_VALUE_BLUE;
            break;
        case CandyType.InGameCandy:
            m_candyRewardAmount = WitchMiniGame.Instance.CANDY_REWARD_VALUE_INGAMECANDY * LevelManager.Instance.GetCandyRewardMultiplierByTierLow();
            break;
        }

        // The coin multiplier is applied to whatever coin amount is held, and this includes
        // InGameCandy, whose case leaves the coin amount unchanged. For example, a purple value of
        // 5 with a multiplier of 2 gives 10.
        m_coinRewardAmount *= LevelManager.Instance.GetCoinsRewardMultiplierByTier();
    }
}
