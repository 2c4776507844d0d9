/*
 * Computes a world-space rectangle for the reel area from four child transforms named TopLeft,
 * TopRight, BottomLeft and BottomRight, matched case-insensitively. Start locates the corners once
 * and then calls UpdateSlotBoundary. ExecuteInEditMode lets this also run in the editor.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class SlotReelBoundary : MonoBehaviour 
{
	/// <summary>
	/// Keeps its inspector value unless all four corners are found.
	/// </summary>
	public Rect m_reelRect;

	float m_top = 0f;
	float m_bottom = 0f;
	float m_left = 0f;
	float m_right = 0f;

	Transform m_topLeftTransform;
	Transform m_topRightTransform;
	Transform m_bottomLeftTransform;
	Transform m_bottomRightTransform;

	void Start () 
	{
		//Find individual Transform
		for(int childIndex = 0 ; childIndex < transform.childCount ; childIndex++)
		{
			Transform child = transform.GetChild(childIndex);

			//Match the corner transforms by name
			if(string.Compare(child.name , "TopLeft" ,StringComparison.InvariantCultureIgnoreCase )== 0)
			{
				m_topLeftTransform = child;
			}
			else if(string.Compare(child.name , "BottomLeft" ,StringComparison.InvariantCultureIgnoreCase )== 0)
			{
				m_bottomLeftTransform = child;
			}
			else if(string.Compare(child.name , "BottomRight" ,StringComparison.InvariantCultureIgnoreCase )== 0)
			{
				m_bottomRightTransform = child;
			}
			else if(string.Compare(child.name , "TopRight" ,StringComparison.InvariantCultureIgnoreCase )== 0)
			{
				m_topRightTransform = child;
			}
		}

		//Update the slot boundary details
		UpdateSlotBoundary();
	}

	void UpdateSlotBoundary ()
	{
		// Each edge averages its two corners, so TopLeft y 2 and TopRight y 4 give a top of 3, and
		// slightly skewed corners still give a straight rectangle.
		if(m_topLeftTransform != null && m_topRightTransform != null && m_bottomLeftTransform != null && m_bottomRightTransform != null)
		{

			//Update Individual Area Limits
			//Get Top
			m_top = (m_topLeftTransform.position.y + m_topRightTransform.position.y) * 0.5f;
			//Get Bottom
			m_bottom = (m_bottomLeftTransform.position.y + m_bottomRightTransform.position.y) * 0.5f;
			//Get Left
			m_left = (m_topLeftTransform.position.x + m_bottomLeftTransform.position.x) * 0.5f;
			//Get Right
			m_right = (m_topRightTransform.position.x + m_bottomRightTransform.position.x) * 0.5f;

			//Update Rect Values
			m_reelRect.xMin = m_left;
			// Setting a Rect edge keeps the opposite edge fixed, so the order of these four
			// assignments does not change the result.
			m_reelRect.xMax = m_right;
			m_reelRect.yMin = m_bottom;
			m_reelRect.yMax = m_top;
		}
	}

}
