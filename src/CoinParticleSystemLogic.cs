/*
 * On the first particle collision after the object is enabled, a coroutine waits 1.5 seconds. It
 * then spawns a lerping coin reward for each particle in the first half of the live particles,
 * 0.02 seconds apart, and deactivates the particle system. The animating flag blocks restarts
 * until OnEnable clears it.
 */
using UnityEngine;
using System.Collections;

public class CoinParticleSystemLogic : MonoBehaviour
{
	public GameObject m_rewardGO;

	public GameObject m_coinParticleSystemGO;

	private bool animating;

	private GameObject m_HUDcoinImg;

	void OnParticleCollision (GameObject other)
	{
		if(!animating)
		{
			animating = true;
			StartCoroutine(SendParticelsToHUD());
		}
	}

	void OnEnable()
	{
		animating = false;
	}

	IEnumerator SendParticelsToHUD()
	{

		yield return new WaitForSeconds(1.5f);

		//get the particles in the system
		ParticleSystem.Particle[] allParticles = new ParticleSystem.Particle[m_coinParticleSystemGO.GetComponent<ParticleSystem>().particleCount];
		m_coinParticleSystemGO.GetComponent<ParticleSystem>().GetParticles(allParticles);

		//animate 1/2 the particles

		for(int p=0;p < allParticles.Length/2; p++)
		{

			// instantiate an extra reward
			GameObject tempCoin = Instantiate(m_rewardGO,new Vector3(allParticles[p].position.y, -2.3f, 0),Quaternion.identity) as GameObject;
			tempCoin.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";

			//use coin reward image
			tempCoin.GetComponent<AnimationRewardBehaviour>().UseImage(AnimationRewardBehaviour.ItemType.Coin);
			
			tempCoin.GetComponent<AnimationRewardBehaviour>().m_useLerp = true;
			tempCoin.GetComponent<AnimationRewardBehaviour>().speed = 7f;

			//wait a while to spawn
			yield return new WaitForSeconds(0.02f);
		}

		m_coinParticleSystemGO.SetActive(false);

	}
}
