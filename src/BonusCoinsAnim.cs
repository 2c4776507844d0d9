using UnityEngine;

/// <summary>
/// A reward coin that flies to destinationPos, closing a share of the gap each frame set by
/// speed, and destroys itself on arrival.
/// </summary>
public class BonusCoinsAnim : MonoBehaviour
{
	public Vector3 destinationPos;
	public float speed = 1f;

	void Update()
	{
		if (Vector3.Distance(transform.position, destinationPos) > 0.1f)
		{
			transform.position = Vector3.Lerp(transform.position, destinationPos, Time.deltaTime * speed);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
