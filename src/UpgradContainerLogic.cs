/*
 * Drives one selectable upgrade tile: clicks select or deselect it, and each change adds or
 * subtracts its m_price from the running total in SpinnerGameLogic and adds or removes the tile's
 * GameObject in m_upgradesContainerToProcessList. Start caches child objects by name and writes
 * the price label; Update restyles the tile whenever CurrentState differs from the previous
 * frame's state. A tile is selected only if the new total stays within GameSaveManager's
 * TotalCandy, and RemoveWipeOut_1 and RemoveWipeOut_2 tiles under one parent exclude each other.
 */
using UnityEngine;

public class UpgradContainerLogic : MonoBehaviour 
{
	public enum ContainerState
	{
		Normal,
		Disabled,
		Selected
	}
	
	public ContainerState CurrentState;

	/// <summary>
	/// Starts as Normal, the enum default, so a tile beginning in Normal skips the restyle on its
	/// first Update, while one beginning Disabled or Selected is styled at once.
	/// </summary>
	private ContainerState LastState;
	
	public SpinnerGameLogic.UpgradeType UpgradeType;

	public int m_price;

	private GameObject m_selectedBgGO;

	private GameObject m_DetailTextBgGO;

	private GameObject m_PriceGO;

	private GameObject m_containerBgGO;

	private GameObject m_gameLogicGO;

	private Color defaultPriceBGColor;


    void Start()
    {
		m_selectedBgGO = transform.FindChild("SelectedBG").gameObject;

		m_DetailTextBgGO = transform.FindChild("DetailsText").gameObject;

		m_PriceGO = transform.FindChild("PriceGO").gameObject;

		m_containerBgGO = transform.FindChild("BG").gameObject;

		m_gameLogicGO = GameObject.FindGameObjectWithTag("SpinnerGameLogic");

		// Colour of the first child under the price BG, restored to every child of that BG when
		// the tile returns to Normal.
		defaultPriceBGColor = m_PriceGO.transform.transform.FindChild("BG").GetChild(0).GetComponent<SpriteRenderer>().color;

		// Written once; changing m_price later does not refresh the label.
		m_PriceGO.transform.FindChild("text").GetComponent<TextMesh>().text = m_price.ToString();
    }


    void Update()
    {
		// Because visuals follow the state change, other code can simply set CurrentState, as the
		// sibling deselection in OnMouseDown does, and the tile restyles on the next frame.
		if (LastState != CurrentState)
		{
			switch (CurrentState)
			{
				case ContainerState.Normal:

					m_selectedBgGO.SetActive(false);

					foreach (Transform child in m_containerBgGO.transform)
					{
						child.GetComponent<SpriteRenderer>().color = Color.white;
					}
					m_DetailTextBgGO.GetComponent<TextMesh>().color = new Color(1f, 1f, 1f, 1f);

					m_PriceGO.transform.FindChild("text").GetComponent<TextMesh>().color = new Color(1f, 1f, 1f, 1f);

					m_PriceGO.transform.FindChild("Candy").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);

					foreach (Transform child in m_PriceGO.transform.FindChild("BG"))
					{
						child.GetComponent<SpriteRenderer>().color = defaultPriceBGColor;
					}

					break;

				// Only shows the highlight; the cyan text comes from OnMouseDown and is not
				// applied when the state is set elsewhere, such as by SelectThis.
				case ContainerState.Selected:

					m_selectedBgGO.SetActive(true);

					break;

				case ContainerState.Disabled:

					m_selectedBgGO.SetActive(false);

					foreach (Transform child in m_containerBgGO.transform)
					{
						child.GetComponent<SpriteRenderer>().color = Color.grey;
					}

					m_DetailTextBgGO.GetComponent<TextMesh>().color = Color.grey;

					m_PriceGO.transform.FindChild("text").GetComponent<TextMesh>().color = Color.grey;

					m_PriceGO.transform.FindChild("Candy").GetComponent<SpriteRenderer>().color = Color.grey;

					foreach (Transform child in m_PriceGO.transform.FindChild("BG"))
					{
						child.GetComponent<SpriteRenderer>().color = Color.grey;
					}

					break;

				default:
					break;
			
			}
		}

		LastState = CurrentState;
    }


	public void SelectThis ()
	{
		CurrentState = ContainerState.Selected;
	}


	void OnMouseDown()
	{
		// Plays on every click, disabled tiles included.
		AudioManager.Instance.PlaySfx(AudioManager.SfxFile.ButtonPress);

		if (CurrentState != ContainerState.Disabled)
		{
			if (CurrentState != ContainerState.Selected)
			{
				// This runs before the affordability test, so a selected RemoveWipeOut_2 sibling
				// is deselected and its price removed even when this tile then proves too
				// expensive.
				if (UpgradeType == SpinnerGameLogic.UpgradeType.RemoveWipeOut_1)
				{
					foreach (Transform child in this.transform.parent)
					{
						if (child.GetComponent<UpgradContainerLogic>())
						{
							if (child.GetComponent<UpgradContainerLogic>().UpgradeType == SpinnerGameLogic.UpgradeType.RemoveWipeOut_2)
							{
								if (child.GetComponent<UpgradContainerLogic>().CurrentState == ContainerState.Selected)
								{
									child.GetComponent<UpgradContainerLogic>().CurrentState = ContainerState.Normal;

									m_gameLogicGO.GetComponent<SpinnerGameLogic>().MinusUpgradePrice(child.GetComponent<UpgradContainerLogic>().m_price);

									m_gameLogicGO.GetComponent<SpinnerGameLogic>().m_upgradesContainerToProcessList.Remove(child.gameObject);
								}
							}
						}
					}
				}
				else if (UpgradeType == SpinnerGameLogic.UpgradeType.RemoveWipeOut_2)
				{
					foreach (Transform child in this.transform.parent)
					{
						if (child.GetComponent<UpgradContainerLogic>())
						{
							if (child.GetComponent<UpgradContainerLogic>().UpgradeType == SpinnerGameLogic.UpgradeType.RemoveWipeOut_1)
							{
								if (child.GetComponent<UpgradContainerLogic>().CurrentState == ContainerState.Selected)
								{
									child.GetComponent<UpgradContainerLogic>().CurrentState = ContainerState.Normal;

									m_gameLogicGO.GetComponent<SpinnerGameLogic>().MinusUpgradePrice(child.GetComponent<UpgradContainerLogic>().m_price);

									m_gameLogicGO.GetComponent<SpinnerGameLogic>().m_upgradesContainerToProcessList.Remove(child.gameObject);
								}
							}
						}
					}
				}
				 
				// Example: with 300 already selected, a price of 200 and 450 candy, 500 exceeds
				// 450, so the tile stays unselected and the toast shows instead.
				if (m_gameLogicGO.GetComponent<SpinnerGameLogic>().m_upgradeCurrentTotalPrice + m_price <= GameSaveManager.Instance.TotalCandy)
				{
					m_DetailTextBgGO.GetComponent<TextMesh>().color = Color.cyan;

					m_PriceGO.transform.FindChild("text").GetComponent<TextMesh>().color = Color.cyan;

					CurrentState = ContainerState.Selected;

					m_gameLogicGO.GetComponent<SpinnerGameLogic>().AddUpgradePrice(m_price);

					m_gameLogicGO.GetComponent<SpinnerGameLogic>().m_upgradesContainerToProcessList.Add(this.gameObject);
				}

				else
				{
					Toast.GetInstance.ShowToast("Not Enough Candy!", 1f, 2f, 2f);

					SpinnerGameLogic.GetInstance.AnimateBuyBtn();
				}

			}
			else
			{
				// Clicking a selected tile undoes its selection: white text, price taken off the
				// total and its GameObject removed from the list.
				m_DetailTextBgGO.GetComponent<TextMesh>().color = Color.white;

				m_PriceGO.transform.FindChild("text").GetComponent<TextMesh>().color = Color.white;

				CurrentState = ContainerState.Normal;

				m_gameLogicGO.GetComponent<SpinnerGameLogic>().MinusUpgradePrice(m_price);

				m_gameLogicGO.GetComponent<SpinnerGameLogic>().m_upgradesContainerToProcessList.Remove(this.gameObject);
			}
		}
	}
}
