/*
 * Drives one spawned turkey from arrival to removal. It picks a sprite set for its type, rolls to
 * the first point of a random path, and then walks the remaining points. It stops when it is
 * tapped or runs out of points. Taps go through TapAndDestroy, which reports the kill to the
 * TurkeySmashLogic singleton and destroys the object after a death animation; a black turkey needs
 * one tap to crack its shield before it can die. A turkey that finishes its path reports a leave,
 * which costs health, and m_isTapped keeps the tap handler and the walking loop from both acting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// OnMouseDown needs a collider, and disabling this BoxCollider2D on a kill is what blocks further
/// taps.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class TurkeyLogic : MonoBehaviour
{
    public TurkeyType m_type;
    public TurkeyBodySprites m_normalTurkeyBodySprites;
    public TurkeyBodySprites m_blackTurkeyBodySprites;
    public SpriteRenderer m_currentTurkeyTail;
    public SpriteRenderer m_currentTurkeyWingL;
    public SpriteRenderer m_currentTurkeyWingR;
    public SpriteRenderer m_currentTurkeyBody;
    public SpriteRenderer m_currentTurkeyLegL;
    public SpriteRenderer m_currentTurkeyLegR;
    public GameObject m_shieldGO;

    /// <summary>
    /// Waypoints are removed from the front as they are reached, so index 0 is the current target.
    /// </summary>
    private List<Vector2> pathPointList = new List<Vector2>();
    private bool m_isShieldOn = true;
    private GameObject m_currentPathPoint;
    /// <summary>
    /// Set once when a kill is accepted; it prevents double scoring and ends the walking loop.
    /// </summary>
    private bool m_isTapped;

    void Start()
    {
        pathPointList = PathManager.Instance.GetRandomPathPointsList();
        // This runs in Start because the spawner sets m_type right after Instantiate and Start
        // runs later, so the sprite choice sees the final type.
        SetTurkeySprites();
        StartCoroutine(Roll());
    }

    private void SetShieldState(bool active)
    {
        if (m_type == TurkeyType.BlackTurkey)
        {
            if (active)
            {
                m_shieldGO.SetActive(active);
            }
            else
            {
                // Plays the crack animation and hides the shield two thirds through the length of
                // the state the Animator reports now, e.g. a 0.9 s state hides it after 0.6 s.
                GetComponent<Animator>().SetTrigger("ShieldDown");
                Invoke("DisableShield", GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length * 2f / 3f);
            }
        }
    }

    private void DisableShield()
    {
        m_shieldGO.SetActive(false);
    }

    private void SetTurkeySprites()
    {
        TurkeyBodySprites currentBodySprite = m_type == TurkeyType.BrownTurkey ? m_normalTurkeyBodySprites : m_blackTurkeyBodySprites;
        m_currentTurkeyTail.sprite = currentBodySprite.Tail;
        m_currentTurkeyWingL.sprite = currentBodySprite.Wing;
        m_currentTurkeyWingR.sprite = currentBodySprite.Wing;
        m_currentTurkeyBody.sprite = currentBodySprite.Body;
        m_currentTurkeyLegL.sprite = currentBodySprite.Leg;
        m_currentTurkeyLegR.sprite = currentBodySprite.Leg;
    }

    void OnMouseDown()
    {
        TapAndDestroy();
    }

    public void TapAndDestroy(bool bKillAll = false)
    {
        if (TurkeySmashLogic.Instance != null && !m_isTapped && !TurkeySmashLogic.Instance.m_isGameOver)
        {
            if (m_type == TurkeyType.BrownTurkey)
            {
                m_isTapped = true;
                GetComponent<BoxCollider2D>().enabled = false;
                TurkeySmashLogic.Instance.OnTurkeyTapped(m_type, bKillAll);
                DestroyTurkey();
            }
            else if (m_type == TurkeyType.BlackTurkey)
            {
                // A kill-all call skips the shield, so a shielded black turkey dies in one step.
                if (m_isShieldOn && !bKillAll)
                {
                    AudioManager.Instance.PlaySfx(AudioManager.SfxFile.EggCrack, true);
                    m_isShieldOn = false;
                    SetShieldState(m_isShieldOn);
                }
                else
                {
                    m_isTapped = true;
                    GetComponent<BoxCollider2D>().enabled = false;
                    TurkeySmashLogic.Instance.OnTurkeyTapped(m_type, bKillAll);
                    // Drops any delayed hide left by the crack so the shield disappears now.
                    CancelInvoke("DisableShield");
                    DisableShield();
                    DestroyTurkey();
                }
            }
        }
    }

    public void DestroyTurkey()
    {
        if (m_isTapped)
        {
            if (m_type == TurkeyType.BrownTurkey)
                GetComponent<Animator>().SetTrigger("Tapped");
            else if (m_type == TurkeyType.BlackTurkey)
                GetComponent<Animator>().SetTrigger("BlackTurkeyDie");
            // Unregistering before the delayed Destroy is what lets the clearing loops in
            // TurkeySmashLogic finish.
            TurkeySmashLogic.Instance.OnTurkeyDestroyed(gameObject);
            Invoke("OnDestroyTurkey", GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length + .5f);
        }
        else
        {
            TurkeySmashLogic.Instance.OnTurkeyDestroyed(gameObject);
            OnDestroyTurkey();
        }
    }

    private void OnDestroyTurkey()
    {
        Destroy(gameObject);
    }

    private IEnumerator Roll()
    {
        Vector3 startPoint = pathPointList[0];
        // The direction points from the target to the turkey, so subtracting it moves toward the
        // target at 5 units per second.
        Vector3 direction = (transform.position - startPoint).normalized;
        while (Vector2.Distance(startPoint, transform.position) > .1f)
        {
            transform.position -= (direction * Time.deltaTime * 5f);
            transform.localScale = GetTurkeyScaleAsPerPos();
            yield return null;
        }

        GetComponent<Animator>().SetTrigger("ReadyToHatch");
        yield return new WaitForSeconds(Random.Range(.6f, 1f));
        StartCoroutine(StartMoving());
    }

    private IEnumerator StartMoving()
    {
        SetShieldState(true);
        AudioManager.Instance.PlaySfx(AudioManager.SfxFile.TurkeySmashTurkeyMove, false);
        GetComponent<Animator>().SetTrigger("Walk");
        // Roll stopped within 0.1 of this point, so the first frame drops it and heads for the
        // next one.
        Vector3 nextPoint = pathPointList[0];
        Vector3 direction = (transform.position - nextPoint).normalized;
        // Starts at the origin, so facing on the first frame depends only on the side of x = 0.
        Vector3 lastPos = new Vector3();
        float speed = Random.Range(TurkeySmashLogic.m_turkeySpeedLow, TurkeySmashLogic.m_turkeySpeedHigh);
        while (pathPointList.Count > 0 && !m_isTapped)
        {
            if (Vector2.Distance(nextPoint, transform.position) <= .1f)
            {
                pathPointList.RemoveAt(0);
                if (pathPointList.Count != 0)
                {
                    nextPoint = pathPointList[0];
                    direction = (transform.position - nextPoint).normalized;
                }
            }
            if (lastPos.x < transform.position.x)
                transform.eulerAngles = Vector3.zero;
            else
                transform.eulerAngles = Vector3.up * 180;
            lastPos = transform.position;
            transform.localScale = GetTurkeyScaleAsPerPos();
            transform.position -= (direction * speed * Time.deltaTime);
            yield return null;
        }

        // Only a turkey that ran out of path counts as a leave, because a tapped one was handled
        // in TapAndDestroy.
        if (!m_isTapped)
        {
            DestroyTurkey();
            TurkeySmashLogic.Instance.OnTurkeyLeave(m_type);
        }
    }

    private Vector2 GetTurkeyScaleAsPerPos()
    {
        Vector2 turkeyScale = Vector2.one;
        // Lower means larger: y = 3 gives 0.7, and y = -10 gives 0.7 + 13/26 = 1.2.
        float scaleIndex = (0.7f + (3f - transform.position.y) / 26f);
        turkeyScale = Vector3.one * scaleIndex;
        return turkeyScale;
    }

}
