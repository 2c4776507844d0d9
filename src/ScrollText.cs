/*
 * Scrolls this object's local x leftward at m_speed units per second, jumping back to m_xMax once
 * it passes below m_xMin.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScrollText : MonoBehaviour 
{
	public float m_xMin;
	public float m_xMax;
	public float m_speed;	
	
	void Update () 
	{
		Vector3 screenPos = transform.localPosition;
		screenPos.x -= Time.deltaTime * m_speed;
		if(screenPos.x < m_xMin)
		{
			screenPos.x = m_xMax;
		}
		transform.localPosition = screenPos;
	}
	
}
