/*
 * Holds a slot machine's reel sprites, prefabs, colours and payline objects, which are set in the
 * inspector, and looks up a reel sprite by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotAssetList : MonoBehaviour
{
	public List <Sprite> m_reelItems;
	public Texture2D     m_reelSpriteSheet;
	
	public GameObject m_slotReelOverlayPrefab;
	public GameObject m_slotBGPrefab;
	public GameObject m_slotBtmBgPrefab;
	public GameObject  m_slotInfoBarPrefab;
	public GameObject m_reelBGGO;

	public Vector3	  m_slotInfoBarPos;
	
	public Color m_slotReelFrameBgColor;
	
	public GameObject[] m_payLinesDrawGO;
	public GameObject[] m_payLinesNumbersGO;
	public GameObject[] m_payLinesDisGO;

	public Sprite GetReelSprite(string spriteName)
	{
		for(int i = 0; i < m_reelItems.Count; i++)
		{
			// Matching ignores case and returns the first hit, and a name that is not found logs
			// an error and returns null.
			if (string.Compare(spriteName, m_reelItems[i].name, System.StringComparison.InvariantCultureIgnoreCase) == 0)

			{
				return m_reelItems[i];
			}
		}
		ObsatixLogger.LogError("Cannot find specified sprite in atlas:: " + spriteName);
		return null;
	}
}
