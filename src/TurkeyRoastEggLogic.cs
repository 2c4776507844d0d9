/*
 * Drops a spinning egg once InitiEgg is called. When the egg lands on the object named
 * ThemeSpecificCollider, it hatches into a turkey that walks toward the opposite screen edge.
 * Tapping the turkey while it walks stops it and notifies ThemeSpecificHandler, and the turkey is
 * removed a second later. Separately, the egg or turkey is destroyed whenever it falls below y =
 * -11.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TurkeyRoastEggLogic : MonoBehaviour
{
    bool m_bIsTurkeyTapped = false;
    private bool m_hasTouchedGround;
    bool m_isMoving = false;

    public void InitiEgg()
    {
        StartCoroutine (DropEgg ());
    }

    private IEnumerator DropEgg()
    {
        AudioManager.Instance.PlaySfx(AudioManager.SfxFile.FastFalling, false);
        Vector2 force = Vector2.zero;

        // The impulse pushes the egg toward the side opposite its spawn: 1 to 4 units sideways,
        // because the integer Range excludes 5, plus 2 units up.
        if (transform.position.x > 0)
        {
           force = (Vector3.left * Random.Range(1, 5) + Vector3.up * 2);
        } 
        else
        {
           force = (Vector3.right * Random.Range(1, 5) + Vector3.up * 2);
        }

        GetComponent<Rigidbody2D>().AddForce (force, ForceMode2D.Impulse);
        GetComponent<Rigidbody2D>().AddTorque (Random.Range (5f, 10f));

        while (transform.position.y > -11f)
        {
            yield return null;
        }
        
        Destroy(gameObject);
    }

    void OnCollisionEnter2D (Collision2D coll)
    {
        if (coll.gameObject.name == "ThemeSpecificCollider")
        {
            if (!m_hasTouchedGround)
            {
                m_hasTouchedGround = true;

                // On landing, the rotation is locked, the egg is set upright and the round
                // collider is swapped for a box so the turkey stands flat.
                GetComponent<Rigidbody2D>().fixedAngle = true;
                GetComponent<Rigidbody2D>().drag = 1f;
                transform.eulerAngles = Vector3.zero;
                GetComponent<CircleCollider2D>().enabled = false;
                GetComponent<BoxCollider2D>().enabled = true;
                GetComponent<Animator>().SetTrigger("ReadyToHatch");
                AudioManager.Instance.PlaySfx(AudioManager.SfxFile.EggCrack, false);
                StartCoroutine(MoveOut());
            }
        }
    }

    private IEnumerator MoveOut()
    {
        yield return new WaitForSeconds(.5f);

        AudioManager.Instance.PlaySfx(AudioManager.SfxFile.TurkeySmashTurkeyMove, false, true);

        // The target is 10 pixels past the screen edge opposite the turkey, on the bottom row of
        // the screen, converted to world space. Its z is then zeroed.
        Vector3 targetPos = transform.position.x > 0 ? Camera.main.ScreenToWorldPoint(-Vector2.right * 10) : Camera.main.ScreenToWorldPoint(Vector3.right * (Screen.width + 10));
        targetPos = new Vector3(targetPos.x, targetPos.y, 0);

        float distance = Mathf.Abs (transform.position.x - targetPos.x);
        Vector3 direction = Vector3.zero;

        Vector3 lastPos = new Vector3 ();
        GetComponent<Animator> ().SetTrigger ("Walk");

        m_isMoving = true;

        while (distance > 0.5f && !m_bIsTurkeyTapped)
        {
            distance = Mathf.Abs (transform.position.x - targetPos.x);
            direction = (transform.position - targetPos).normalized;
            // The speed is picked again every frame as a whole number, 2 or 3 units per second.
            // The loop ends once the x gap is 0.5 or less, or when the turkey is tapped.
            transform.position -= direction * Random.Range(2, 4) * Time.deltaTime;

            // The turkey faces right (y rotation 0) when x grew since the last frame, and is
            // flipped 180 degrees otherwise.
            if (lastPos.x < transform.position.x)
            {
                transform.eulerAngles = new Vector3 (0, 0, 0);                
            } 
            else
            {
                transform.eulerAngles = new Vector3 (0, 180, 0);
            }

            lastPos = transform.position;

            yield return null;
        }

        m_isMoving = false;
        AudioManager.Instance.StopSfx(false);

        if (distance <= .5f)
        {
            DestroyTurkey ();
        } 
        else
        {
            // A tapped turkey stops short of the target, so removal waits one second to let the
            // Tapped animation play.
            Invoke ("DestroyTurkey", 1f);
        }
    }

    private void DestroyTurkey()
    {
        Destroy(gameObject);
    }

    void OnMouseDown ()
    {
        if (!m_bIsTurkeyTapped && m_isMoving)
        {
            AudioManager.Instance.PlaySfx(AudioManager.SfxFile.TurkeySmashTurkeyKill, true);
            GetComponent<Animator>().SetTrigger("Tapped");
            m_bIsTurkeyTapped = true;
            ThemeSpecificHandler.Instance.OnTurkeyTapped();
        }
    }
}
