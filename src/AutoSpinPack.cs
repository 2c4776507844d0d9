/*
 * Holds one auto-spin offer, with its spin count and candy price, and writes them into its text
 * meshes. A price of zero shows FREE, centred, and hides the candy icon.
 */
using UnityEngine;

[System.Serializable]
public struct AutoSpinPack
{
	public int spins;
	public int priceInCandy;
	
	public TextMesh spinsQtyText;
	public TextMesh priceText;
	
	public SpriteRenderer candySprite;
	
	public void SetPrice()
	{
		if (priceInCandy == 0)
		{
			priceText.anchor = TextAnchor.MiddleCenter;
			priceText.text = "FREE";
			candySprite.enabled = false;
		}
		else 
		{
			priceText.anchor = TextAnchor.MiddleLeft;
			priceText.text = priceInCandy.ToString();
			candySprite.enabled = true;
		}
	}
	
	public void SetQuantity()
	{
		spinsQtyText.text = string.Format("{0} SPINS", spins);
	}
} 
