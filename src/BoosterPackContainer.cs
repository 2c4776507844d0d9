/*
 * Shop entry for one booster pack: at start it writes its candy price and pack size into child
 * text meshes, and Buy hands the component itself to the store manager when one exists.
 */
using UnityEngine;

public class BoosterPackContainer : MonoBehaviour
{
	public BoosterType boosterType;
	public MultiplierType multiplierType;
	public SpinnerType spinnerType;
	public int quantity;
	public int priceInCandy;

	void Start()
	{
		// Needs children PriceArea/Price and PackInfo carrying TextMesh components, or these
		// lookups fail at start.
		transform.FindChild("PriceArea").FindChild("Price").GetComponent<TextMesh>().text = priceInCandy.ToString();
		transform.FindChild("PackInfo").GetComponent<TextMesh>().text = "PACK OF " + quantity.ToString() ;
	}

	public string GetBoosterName()
	{
		if (boosterType == BoosterType.Multiplier) 
		{
			return multiplierType.ToString ();
		} 
		else if (boosterType == BoosterType.PowerSpin) 
		{
			return spinnerType.ToString ();
		}
		else
		{
			return "Undefined";
		}
	}

	public void Buy()
	{
		if (StoreManager.Instance != null) {
			StoreManager.Instance.BuyBooster (this);
		}
	}
}
