/*
 * Runs one egg through falling, being tapped or hitting the ground, and being repositioned.
 * Leaving the top base collider low enough starts a tappable fall. A tap or a ground hit then
 * freezes the body, reports to ThemeSpecificHandler, plays an animation and a sound, and one
 * second later asks the handler to reposition the egg.
 */
using UnityEngine;

public class EasterEggBehaviour : MonoBehaviour 
{
	public bool m_isFalling;
	public bool m_isRepositioning;

	private void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.transform.name == "EggGroundCollider")
		{
			m_isFalling = false;
			// Making the body kinematic stops physics from moving the egg while the crack
			// animation plays.
			this.GetComponent<Rigidbody2D>().isKinematic = true;
			ThemeSpecificHandler.Instance.ReportEggHitGround(this.gameObject);
			this.GetComponent<Animator>().SetTrigger("Crack");
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.EggCrack,true);
			Invoke("RepositionThisEgg", 1.0f);
		}
	}

	private void OnCollisionExit2D(Collision2D coll)
	{
		// While repositioning, separating from any object whose name contains "Egg" schedules the
		// flag reset half a second later.
		if(m_isRepositioning && coll.transform.name.Contains("Egg"))
		{
			Invoke("ResetRepostionFlag", 0.5f);
		}

		if (coll.transform.name == "EggTopBaseCollider")
		{
			// Only an egg whose local y is below 4.25 when it leaves the top base starts a fall; a
			// higher egg stays untappable.
			if(this.gameObject.transform.localPosition.y < 4.25f)
			{
				AudioManager.Instance.PlaySfx(AudioManager.SfxFile.FastFalling,true);
				m_isFalling = true;
				ThemeSpecificHandler.Instance.DisplayTapInfoText(this.gameObject);
			}
		}
	}

	private void ResetRepostionFlag()
	{
		m_isRepositioning = false;
		this.GetComponent<Rigidbody2D>().isKinematic = true;
		ThemeSpecificHandler.Instance.StopEggsMovement();
	}

	private void OnMouseDown()
	{
		// Clearing m_isFalling on the first tap means a later tap, or a ground hit after a tap,
		// cannot be counted again.
		if(m_isFalling && !ThemeSpecificHandler.Instance.m_isEggHuntFinalRewardShown)
		{
			m_isFalling = false;
			this.GetComponent<Rigidbody2D>().isKinematic = true;
			ThemeSpecificHandler.Instance.ReportEggCollected(this.gameObject);
			this.GetComponent<Animator>().SetTrigger("Smoke");
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.Boink,true);
			Invoke("RepositionThisEgg", 1.0f);
		}
	}

	private void RepositionThisEgg()
	{
		ThemeSpecificHandler.Instance.RepositonEgg(this.gameObject);
	}
}
