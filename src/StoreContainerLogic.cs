/*
 * Fills in one store offer card from inspector values and switches it between its normal layout
 * and a sale layout. Start writes the bonus percentage, amount and price into the texts under
 * MainArea. ChangeThemeForSale hides MainArea and fills DiscSaleArea or ExtraSaleArea from a
 * SaleBanner. ResetContainersToDefault shows MainArea again and resets the multiplier that SaleMx
 * returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreContainerLogic : MonoBehaviour
{
	public enum ContainerType
	{
		Coins,
		Candy
	}
	
	public ContainerType m_currentType;
	public int m_originalAmount;
	public int m_finalAmount;
	public float m_price;
	private float m_OffAmount;
	private float m_saleMx = 1.0f;
	public IAPItems m_IAPPackId;
	
	public int m_storeSaleIndex;

	void Start()
	{
		if(m_originalAmount != m_finalAmount)
		{
			// The bonus over the base amount, as a percentage truncated toward zero: a base of
			// 1000 and a final amount of 1250 give 250 / 1000 * 100 = 25, shown as 25%. It expects
			// a nonzero m_originalAmount.
			m_OffAmount = (int)((float)(m_finalAmount - m_originalAmount) / (float)m_originalAmount * 100f);

			if(null != transform.Find("MainArea/OffImg"))
			{
				transform.Find("MainArea/OffImg").FindChild("PercentText").GetComponent<Text>().text = m_OffAmount.ToString()+"%\n<size=32>FREE</size>";
			}
		}
		
		//Display the proper amounts
		transform.Find("MainArea/FinalAmount").GetComponent<Text>().text = D88Utils.GetFormattedCurrency(m_finalAmount);
		transform.Find("MainArea/FinalPrice").GetComponent<Text>().text = "$" + m_price.ToString();
	}

	public float SaleMx
	{
		get{return m_saleMx;}
	}
	
	public void ChangeThemeForSale(SaleBanner banner)
	{
		if(ConfigManager.Instance.IsParseConfigNull()) return;

		// The reset comes first, so switching between sale types never leaves two sale areas
		// showing or an old multiplier in place.
		ResetContainersToDefault();


		transform.Find("MainArea").gameObject.SetActive(false);
		GameObject detailsGO = null;

		switch(banner.saleType)
		{
			case SaleType.CandyDisc:
				detailsGO = transform.FindChild("DiscSaleArea").gameObject;
				detailsGO.transform.FindChild("OriginalPrice").GetComponent<Text>().text = "$" + banner.origPrice.ToString();
				detailsGO.transform.FindChild("FinalPrice").GetComponent<Text>().text =  "$" + banner.finalPrice.ToString();
				detailsGO.transform.FindChild("FinalAmount").GetComponent<Text>().text = banner.finalQuantity.ToString();
				// The discount is rounded to a whole percent: going from 4.99 to 2.99 gives 2 /
				// 4.99 * 100, about 40.08, shown as 40.
				detailsGO.transform.Find("OffBadge/Text").GetComponent<Text>().text = string.Format("{0}% \n OFF", Mathf.Round(( (banner.origPrice - banner.finalPrice)  / banner.origPrice) * 100));
				this.GetComponent<StoreContainerLogic>().m_IAPPackId = banner.iapItemId;
			break;
			
			case SaleType.CoinExtra:
			case SaleType.CandyExtra:
				m_saleMx = banner.saleMx;
				detailsGO = transform.FindChild("ExtraSaleArea").gameObject;
				detailsGO.transform.FindChild("FinalAmount1").GetComponent<Text>().text = string.Format(D88Utils.GetFormattedCurrency(m_finalAmount) + "<color=#FFE300> x{0}</color>", m_saleMx);
				// The boosted total is truncated to an int, so 1000 with a 1.5 multiplier shows
				// 1500.
				detailsGO.transform.FindChild("FinalAmount2").GetComponent<Text>().text = D88Utils.GetFormattedCurrency((int)(m_finalAmount * m_saleMx));
				detailsGO.transform.FindChild("FinalPrice").GetComponent<Text>().text = "$" + m_price.ToString();
				detailsGO.transform.Find("SaleBadge/Text").GetComponent<Text>().text = string.Format("{0}X \n<color=#FFE300>sale</color>", m_saleMx);
			break;
		}

		if(null != detailsGO)
		{
			detailsGO.SetActive(true);
		}
	}

	public void ResetContainersToDefault()
	{
		m_saleMx = 1.0f;
		transform.Find("MainArea").gameObject.SetActive(true);
		transform.Find("ExtraSaleArea").gameObject.SetActive(false);
		transform.Find("DiscSaleArea").gameObject.SetActive(false);
	}
}
