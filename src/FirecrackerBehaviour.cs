/*
 * Places a firecracker one unit above a given point and hangs it from a spring joint. It triggers
 * each child under its "Firecrackers" child in turn, then drags the joint anchor sideways and
 * destroys it. ExitFirecrackerAnim is checked between waits. Once it is set, explosions stop and
 * removal starts without the extra half-second delay. SetFireCrackerLayer moves the objects in
 * m_layerChangeSpriteRendererList onto another sorting layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FirecrackerBehaviour : MonoBehaviour
{
	private bool m_bExitFirecrackerAnim;
	public List<GameObject> m_layerChangeSpriteRendererList = new List<GameObject>();

	public bool ExitFirecrackerAnim
	{
		get {
			return m_bExitFirecrackerAnim;
		}
		set {
			m_bExitFirecrackerAnim = value;
		}
	}
	
	#region functions
	public void SetFirecrackerProperty(Vector3 Position, bool bPlayAudio, GameObject parentGO)
	{
		StartCoroutine(StartFirecracker(Position,bPlayAudio,parentGO));
	}

	private IEnumerator StartFirecracker(Vector3 Position, bool bPlayAudio, GameObject parentGO)
	{
		// If the exit flag is already set when the coroutine starts, the firecracker is neither
		// placed nor removed.
		if (!m_bExitFirecrackerAnim)
		{
			GameObject tempFirecracker = this.gameObject;
			tempFirecracker.transform.position = Position + Vector3.up;
			// Anchoring the joint at the new position keeps the spring from pulling the
			// firecracker back toward its old anchor.
			tempFirecracker.GetComponent<SpringJoint2D>().connectedAnchor = tempFirecracker.transform.position;
			if (parentGO != null)
			{
				tempFirecracker.transform.parent = parentGO.transform;
			}
			yield return new WaitForSeconds(1.5f);
			float removeDelay = 0.5f;
			if (!m_bExitFirecrackerAnim)
			{
				if(bPlayAudio)
				{
					AudioManager.Instance.PlaySfx(AudioManager.SfxFile.Fireworks1,true);
				}
				foreach (Transform item in tempFirecracker.transform.FindChild("Firecrackers"))
				{
					item.gameObject.GetComponent<Animator>().SetTrigger("Explode");
					// Children explode 0.2 seconds apart, so five children take about one second
					// after the 1.5-second hang.
					yield return new WaitForSeconds(0.2f);
					if (m_bExitFirecrackerAnim)
					{
						removeDelay = 0;
						break;
					}
				}
			}
			else
			{
				removeDelay = 0;
			}
			yield return new WaitForSeconds(removeDelay);
			StartCoroutine(RemoveFireCracker(tempFirecracker));
		}
	}

	private IEnumerator RemoveFireCracker(GameObject firecracker)
	{
		if (firecracker != null)
		{
			Vector3 firecrackerPos = firecracker.transform.position;
			// The anchor leaves toward the side the firecracker is on: x above 0 heads for x 12,
			// otherwise x -12, both three units above the starting height.
			if (firecracker.transform.position.x > 0)
			{
				while (Vector3.Distance(firecracker.GetComponent<SpringJoint2D>().connectedAnchor, new Vector2(12, firecrackerPos.y + 3)) > 0.1f)
				{
					// Lerping by deltaTime times 5 covers a fraction of the remaining distance
					// each frame, so the anchor eases out until it is within 0.1 units, and then
					// the object is destroyed.
					firecracker.GetComponent<SpringJoint2D>().connectedAnchor = Vector3.Lerp(firecracker.GetComponent<SpringJoint2D>().connectedAnchor, new Vector3(12, firecrackerPos.y + 3, firecrackerPos.z), Time.deltaTime * 5);
					yield return null;
				}
			}
			else
			{
				while (Vector3.Distance(firecracker.GetComponent<SpringJoint2D>().connectedAnchor, new Vector2(-12, firecrackerPos.y + 3)) > 0.1f)
				{
					firecracker.GetComponent<SpringJoint2D>().connectedAnchor = Vector3.Lerp(firecracker.GetComponent<SpringJoint2D>().connectedAnchor, new Vector3(-12, firecrackerPos.y + 3, firecrackerPos.z), Time.deltaTime * 5);
					yield return null;
				}
			}
			Object.Destroy(firecracker);
		}
	}

	public void SetFireCrackerLayer(GameObject FirecrackerGO, string layer)
	{
		// The list is read from the passed object's own FirecrackerBehaviour, not from this
		// instance. Each item gets its SpriteRenderer layer if it has one, otherwise its
		// CustomSortingLayer layer.
		foreach (GameObject item in (FirecrackerGO.GetComponent<FirecrackerBehaviour>().m_layerChangeSpriteRendererList))
		{
			if((bool)item.GetComponent<SpriteRenderer>())
			{
				item.GetComponent<SpriteRenderer>().sortingLayerName = layer;
			}
			else if((bool)item.GetComponent<CustomSortingLayer>())
			{
				item.GetComponent<CustomSortingLayer>().SortingLayerName = layer;
			}
		}
	}
	#endregion
}
