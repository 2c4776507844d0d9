/*
 * Holds slot pay data and a Unity component that fills a paytable screen from it and animates
 * between two pages. InitializeTable reads a dictionary carrying slot details and an asset list.
 * It writes 2- and 3-match payouts into icon labels, sets icon sprites and theme colors, writes
 * free-spin text and lays out payline objects. It also enables page switching when a bonus index
 * exists. After the component is enabled, a one-second Invoke fades the main pays out and the
 * bonus table in, and that first switch fades back after two more seconds. Later switches come
 * from clicks on the main background, which ShowingTable blocks while a fade runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PayTable
{
	private Dictionary<string,List<int>> m_payTableInfo;
	private Dictionary<string, PayScenarioInfo> m_payAmountPerScenarioInfo;
	
	/// <summary>
	/// Both maps start empty and are exposed by reference through the getters, so callers fill them
	/// directly.
	/// </summary>
	public PayTable()
	{
		m_payTableInfo = new Dictionary<string, List<int>> ();
		m_payAmountPerScenarioInfo = new Dictionary<string, PayScenarioInfo> ();
	}
	
	public Dictionary<string,List<int>> PayTableInfo
	{
		get
		{
			return m_payTableInfo;
		}
	}
	
	public Dictionary<string,PayScenarioInfo> PayAmountPerScenarioInfo 
	{
		get
		{
			return m_payAmountPerScenarioInfo;
		}
	}
}

public class PayScenarioInfo
{
	public enum PaylineScenarioType
	{
		Normal,
		Jackpot,
		FreeSpins,
		Bonus
	}
	
	private int m_amount;
	private PaylineScenarioType m_type;
	
	/// <summary>
	/// A new scenario pays 0 and is Normal until its setters are called.
	/// </summary>
	public PayScenarioInfo()
	{
		m_amount = 0;
		m_type = PaylineScenarioType.Normal;
	}
	
	public int Amount 
	{
		get
		{
			return m_amount;
		}
		set
		{
			m_amount = value;
		}
	}
	
	public PaylineScenarioType Type
	{
		get
		{
			return m_type;
		}
		set
		{
			m_type = value;
		}
	}
}
public class PaytableScreen : MonoBehaviour {

	// Tile Prefabs
	public GameObject[] m_payIcons;
	/// <summary>
	/// Inserted into TextMesh rich-text color tags so payout numbers stand out from the "2 - " and
	/// "3 - " labels.
	/// </summary>
	private readonly string PAYOUT_COLOR = "#ffcd00";

	/// <summary>
	/// Local offsets for the payline grid. UpdatePaylines halves m_paylineRowX to get the spacing
	/// step between neighbouring lines.
	/// </summary>
	private readonly float m_paylineRow1Y = 0.54f;
	private readonly float m_paylineRowX = 1.65f;
	private readonly float m_paylineRow2Y = -0.65f;
    public const string KEY_SLOT_DETAILS = "SlotDetails";
	public const string KEY_SLOT_ASSETS_LIST = "SlotAssetsList";
	public const string KEY_UPDATE_TABLE = "UpdateTable";

	private bool m_isInitialized;
	public Color[] m_bgThemeColors;
	public GameObject[] m_payLines;
	public GameObject[] m_IconBgGO;

	public GameObject[] m_mainPaysElements;
	private GameObject m_miniGamePaysGO;
	public GameObject m_MainPaytableBGGO;

	/// <summary>
	/// True while a fade coroutine runs; Update ignores clicks then, so two fades cannot overlap
	/// from input.
	/// </summary>
	private bool ShowingTable;
	/// <summary>
	/// Holds "MainGame" or "MiniGame". It starts empty, so clicks do nothing until a switch or
	/// OnDisable sets it.
	/// </summary>
	private string CurrentTable = string.Empty;
	/// <summary>
	/// Alpha added or removed per frame, so a full fade from 1 to 0 takes about 20 frames.
	/// </summary>
	private float m_alphaChangeFactor = 0.05f;
	/// <summary>
	/// Set on each enable so only the first automatic switch schedules a return to the main page.
	/// </summary>
	private bool firstTime;
	
	/// <summary>
	/// Set by InitializeTable only when the slot has a bonus index; it gates both the automatic and
	/// the clicked switch.
	/// </summary>
	private bool isSwitchingAllowed;
	private GameObject m_pageViewerGO;

	private void Awake()
	{
		m_miniGamePaysGO = m_MainPaytableBGGO.transform.FindChild ("BonusTable").gameObject;
		m_pageViewerGO = transform.FindChild ("PageNoViewer").gameObject;

		ObsatixLogger.Log ("PaytableScreen :: Awake ");
		m_isInitialized = false;
	}

	private void OnEnable()
	{
		// Page indicator: child 1 in the theme color and child 0 white marks the main page. The
		// coroutines swap these two colors when the page changes.
		m_pageViewerGO.transform.GetChild (1).GetComponent<SpriteRenderer>().color = m_bgThemeColors [(int)GameSaveManager.Instance.Theme];
		m_pageViewerGO.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
		firstTime = true;
		// Delay of one second before the automatic switch; ShowAutoSwitch rechecks the conditions
		// when it fires.
		Invoke ("ShowAutoSwitch", 1);
	}

	private void OnDisable()
	{
		// Resets the state so the screen reopens on the main page with switching disabled until
		// InitializeTable enables it again.
		isSwitchingAllowed = false;
		CurrentTable = "MainGame";
		ShowingTable = false;
		StopCoroutine (SwitchMiniGameTabToFreeSpin());
		StopCoroutine (SwitchFreeSpinTabToMiniGame());
		// Restores full alpha on every main element, whether it carries a TextMesh or a
		// SpriteRenderer, since a fade may have left them transparent.
		foreach(GameObject go in m_mainPaysElements)
		{
			if(go.GetComponent<TextMesh>())
			{
				Color tempColor = go.GetComponent<TextMesh>().color;
				go.GetComponent<TextMesh>().color = new Color(tempColor.r,tempColor.g,tempColor.b, 1f);
			}
			else if(go.GetComponent<SpriteRenderer>())
			{
				Color tempColor = go.GetComponent<SpriteRenderer>().color;
				go.GetComponent<SpriteRenderer>().color = new Color(tempColor.r,tempColor.g,tempColor.b, 1f);
			}
			
			m_miniGamePaysGO.SetActive(false);
		}
	}


	private void ShowAutoSwitch()
	{
		if (isSwitchingAllowed && gameObject.activeInHierarchy)
        {
            StartCoroutine(SwitchFreeSpinTabToMiniGame());
        }
	}

    private void Update()
    {
        if (gameObject.activeInHierarchy && Input.GetMouseButtonDown(0))
        {
            if (!ShowingTable)
            {
                // A zero-direction 2D raycast returns the collider under the pointer, if any.
                RaycastHit2D rayHit = Physics2D.Raycast((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (rayHit.collider != null)
                {
                    // Clicks toggle the page only on the object named "MainPayTableBG". The
                    // current page picks the direction.
                    if (rayHit.collider.gameObject.name == "MainPayTableBG" && isSwitchingAllowed)
                    {
                        if (CurrentTable == "MainGame")
                        {
                            StopCoroutine(SwitchFreeSpinTabToMiniGame());
                            StartCoroutine(SwitchFreeSpinTabToMiniGame());
                        }
                        else if (CurrentTable == "MiniGame")
                        {
                            StopCoroutine(SwitchMiniGameTabToFreeSpin());
                            StartCoroutine(SwitchMiniGameTabToFreeSpin());
                        }
                    }
                }
            }

        }
    }
	
	/// <summary>
	/// Fades the main elements out, then fades the bonus table in. The loop uses the alpha of
	/// element 0's TextMesh as its gauge, so element 0 must carry a TextMesh. Each pass lowers
	/// every element by m_alphaChangeFactor and waits one frame.
	/// </summary>
	IEnumerator SwitchFreeSpinTabToMiniGame()
	{
		ShowingTable = true;
		while(m_mainPaysElements[0].GetComponent<TextMesh>().color.a > 0 && gameObject.activeInHierarchy) // Not working for SpriteRenderers
		{
			for (int i = 0; i < m_mainPaysElements.Length; i++)
			{
				if(m_mainPaysElements[i].GetComponent<TextMesh>())
				{
					m_mainPaysElements[i].GetComponent<TextMesh>().color -= new Color(0,0,0, m_alphaChangeFactor);
				}
				else if(m_mainPaysElements[i].GetComponent<SpriteRenderer>())
				{
					m_mainPaysElements[i].GetComponent<SpriteRenderer>().color -= new Color(0,0,0, m_alphaChangeFactor);
				}
			}
			yield return null;
		}
        // Bonus children 0 (text) and 1 (sprite) are made transparent before activation so they
        // fade in from zero instead of appearing at once.
        Color tempColor1 = m_miniGamePaysGO.transform.GetChild(0).GetComponent<TextMesh>().color;
		m_miniGamePaysGO.transform.GetChild(0).GetComponent<TextMesh>().color = new Color(tempColor1.r,tempColor1.g,tempColor1.b,0f);
		Color tempColor2 = m_miniGamePaysGO.transform.GetChild(1).GetComponent<SpriteRenderer>().color;
        m_miniGamePaysGO.transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(tempColor2.r, tempColor2.g, tempColor2.b, 0f);
		m_miniGamePaysGO.SetActive(true);
		// Fade-in stops once child 0's text alpha reaches 1, about 20 frames from zero at a 0.05
		// step.
		while(m_miniGamePaysGO.transform.GetChild(0).GetComponent<TextMesh>().color.a < 1f && gameObject.activeInHierarchy) 
		{
            foreach (Transform item in m_miniGamePaysGO.transform)
            {
                if (item.GetComponent<TextMesh>())
                {
                    item.GetComponent<TextMesh>().color += new Color(0, 0, 0, m_alphaChangeFactor);
                }
                else if (item.GetComponent<SpriteRenderer>())
                {
                    item.GetComponent<SpriteRenderer>().color += new Color(0, 0, 0, m_alphaChangeFactor);
                }
            }
			yield return null;
		}
        m_pageViewerGO.transform.GetChild(0).GetComponent<SpriteRenderer>().color = m_bgThemeColors[(int)GameSaveManager.Instance.Theme];
        m_pageViewerGO.transform.GetChild(1).GetComponent<SpriteRenderer>().color = Color.white;
		CurrentTable = "MiniGame";
		// The first switch waits two seconds and starts the reverse fade. ShowingTable stays true
		// until that reverse coroutine clears it. Otherwise ShowingTable is cleared one frame
		// later.
		if(firstTime)
		{
			firstTime = false;
			yield return new WaitForSeconds(2f);
			StopCoroutine(SwitchMiniGameTabToFreeSpin());
			StartCoroutine(SwitchMiniGameTabToFreeSpin());
		}
		else
		{
			yield return null;
			ShowingTable = false;
		}
	}

	/// <summary>
	/// Mirror of the forward switch: fades the bonus table out and hides it, then fades the main
	/// elements in from zero. The same element 0 TextMesh gauge applies.
	/// </summary>
	IEnumerator SwitchMiniGameTabToFreeSpin()
	{
		ShowingTable = true;
		while(m_miniGamePaysGO.transform.GetChild(0).GetComponent<TextMesh>().color.a > 0f && gameObject.activeInHierarchy) 
		{
			foreach(Transform item in m_miniGamePaysGO.transform)
			{
				if(item.GetComponent<TextMesh>())
				{
				
					item.GetComponent<TextMesh>().color -= new Color(0,0,0, m_alphaChangeFactor);
				}
				else if(item.GetComponent<SpriteRenderer>())
				{
					item.GetComponent<SpriteRenderer>().color -= new Color(0,0,0, m_alphaChangeFactor);
				}
				
			}
			yield return null;
		}
		
		// Main elements are set to zero alpha before the bonus table is hidden so the fade-in
		// starts from transparent.
		for (int i = 0; i < m_mainPaysElements.Length; i++)
		{
			if(m_mainPaysElements[i].GetComponent<TextMesh>())
			{
				Color tempColor = m_mainPaysElements[i].GetComponent<TextMesh>().color;
				m_mainPaysElements[i].GetComponent<TextMesh>().color = new Color(tempColor.r,tempColor.g,tempColor.b,0f);
			}
			else if(m_mainPaysElements[i].GetComponent<SpriteRenderer>())
			{
				Color tempColor = m_mainPaysElements[i].GetComponent<SpriteRenderer>().color;
				m_mainPaysElements[i].GetComponent<SpriteRenderer>().color = new Color(tempColor.r,tempColor.g,tempColor.b,0f);
			}
		}
		m_miniGamePaysGO.SetActive(false);
		while(m_mainPaysElements[0].GetComponent<TextMesh>().color.a < 1f && gameObject.activeInHierarchy) 
		{
			for (int i = 0; i < m_mainPaysElements.Length; i++)
			{
				if(m_mainPaysElements[i].GetComponent<TextMesh>())
				{
					m_mainPaysElements[i].GetComponent<TextMesh>().color += new Color(0,0,0, m_alphaChangeFactor);
				}
				else if(m_mainPaysElements[i].GetComponent<SpriteRenderer>())
				{
					m_mainPaysElements[i].GetComponent<SpriteRenderer>().color += new Color(0,0,0, m_alphaChangeFactor);
				}
			}
			yield return null;
		}
        m_pageViewerGO.transform.GetChild(1).GetComponent<SpriteRenderer>().color = m_bgThemeColors[(int)GameSaveManager.Instance.Theme];
        m_pageViewerGO.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
		CurrentTable = "MainGame";
		ShowingTable = false;
	}

	/// <summary>
	/// The dictionary should carry a bool under KEY_UPDATE_TABLE. When that key is missing, an
	/// error is logged and the update is treated as not forced. The table is rebuilt when forced or
	/// when m_isInitialized is false. It also needs both slot details and the asset list.
	/// </summary>
	public void InitializeTable(Dictionary<string,object> dic)
	{
		bool forceUpdate = false;
		if(dic.ContainsKey(KEY_UPDATE_TABLE))
		{
			forceUpdate = (bool)dic[KEY_UPDATE_TABLE];
		}
		else
		{
			ObsatixLogger.LogError("Unable to find Slot Details");
		}

        if(forceUpdate || !m_isInitialized)
        {
			if(dic.ContainsKey(KEY_SLOT_DETAILS) && dic.ContainsKey(KEY_SLOT_ASSETS_LIST))
			{
	            SlotMachineDetails m_slotMachineDetails  = (SlotMachineDetails)dic[KEY_SLOT_DETAILS];
				SlotAssetList slotAssetsList = (SlotAssetList)dic[KEY_SLOT_ASSETS_LIST];

				Dictionary<int,string> tileTypes = m_slotMachineDetails.ReelItems;

				PayTable payTable = m_slotMachineDetails.PayTableDetails;


				int i;
				// Every icon but the last gets the per-tile payouts. The last slot is filled
				// separately with the scatter icon and free-spin text.
				for (i = 0; i < m_payIcons.Length-1; i++) // Exclude Last Tile 
				{
						GameObject go = m_payIcons[i];
					// Labels are located by child names "pay2" and "pay3"; both must exist or the
					// text assignments below fail.
					TextMesh[] temp = go.GetComponentsInChildren<TextMesh>();

					TextMesh pay3 = null;
					TextMesh pay2 = null;
					for(int j=0; j<temp.Length; j++)
					{
						if(temp[j].name == "pay3")
						{
							pay3 = temp[j];
						}
						else if(temp[j].name == "pay2")
						{
							pay2 = temp[j];
						}
					}

					// The key repeats the tile index: for i = 1 the 2-match key is "11" and the
					// 3-match key "111". For i = 10 they are "1010" and "101010".
					string key = string.Empty+i+i;

						ObsatixLogger.Log ("Key :: "+ key + " Amount ::  "+ payTable.PayAmountPerScenarioInfo[key].Amount);
						pay2.text = "2 - <color="+ PAYOUT_COLOR+"> "+ payTable.PayAmountPerScenarioInfo[key].Amount + "</color>";

						key += i;

						ObsatixLogger.Log ("Key :: "+ key + " Amount ::  "+ payTable.PayAmountPerScenarioInfo[key].Amount);
						pay3.text = "3 - <color="+ PAYOUT_COLOR+"> "+ payTable.PayAmountPerScenarioInfo[key].Amount + "</color>";

					SpriteRenderer[] rendChildren = go.GetComponentsInChildren<SpriteRenderer>();
					for(int j=0; j<rendChildren.Length; j++)
					{
						if(string.Compare(rendChildren[j].name, "icon", System.StringComparison.OrdinalIgnoreCase)==0)
						{
							// The loop index doubles as the reel item key, so tileTypes must hold
							// keys 0 through m_payIcons.Length - 2.
							rendChildren[j].sprite = slotAssetsList.GetReelSprite("icon_"+tileTypes[i]);
						}
						else if(string.Compare(rendChildren[j].name, "iconbg", System.StringComparison.OrdinalIgnoreCase)==0)
						{
							rendChildren[j].color  = m_bgThemeColors[(int)GameSaveManager.Instance.Theme];
						}
					}
				}
				// After the loop i equals m_payIcons.Length - 1, the last icon. Its labels are
				// searched from its parent object.
				GameObject lastGO = m_payIcons[i];
				TextMesh[] lastText = lastGO.transform.parent.GetComponentsInChildren<TextMesh>();
				TextMesh fsLower= null;
				TextMesh fsUpper = null;
				SpriteRenderer[] myRenderers = lastGO.GetComponentsInChildren<SpriteRenderer>();
				for(int j=0; j<myRenderers.Length; j++)
				{
					ObsatixLogger.Log(myRenderers[j]);
					if(string.Compare(myRenderers[j].name, "icon", System.StringComparison.OrdinalIgnoreCase)==0)
					{
						myRenderers[j].sprite = slotAssetsList.GetReelSprite("icon_"+tileTypes[m_slotMachineDetails.ScatterIndex]);
					}
						// Recolors every child of each m_IconBgGO entry with the theme color; each
						// child needs a SpriteRenderer.
						foreach(GameObject go in m_IconBgGO)
						{
							foreach(Transform child in go.transform)
							{
								child.GetComponent<SpriteRenderer>().color  = m_bgThemeColors[(int)GameSaveManager.Instance.Theme];
							}
						}
					
				}
				for(i=0; i<lastText.Length; i++)
				{
					if(lastText[i].name == "Lower")
					{
						fsLower = lastText[i];
					}
					else if(lastText[i].name == "Upper")
					{
						fsUpper = lastText[i];
					}
				}
				List<FreeSpinsRewardsInfo> reward = m_slotMachineDetails.FreeSpinsRewardsList;
				// Normal rewards go to the Upper label when FreeSpinType is Both or Normal. Other
				// rewards go to Lower, or to Upper when FreeSpinType is Scattered. For example,
				// with Both and rewards Normal 10 and Scattered 15, Upper reads "3 In A Row - 10
				// Free Spins" and Lower reads "3 Scattered - 15 Free Spins".
				for (i = 0 ; i < reward.Count; i++)
				{
					if(reward[i].m_spinType == MatchType.Normal)
					{
						if(m_slotMachineDetails.FreeSpinType == MatchType.Both || m_slotMachineDetails.FreeSpinType == MatchType.Normal)
						{
							ObsatixLogger.Log("Normal :: FreeSpins ::  "+ reward[i].m_rewardSpins);
							fsUpper.text = "3 In A Row - "+ reward[i].m_rewardSpins+" Free Spins";
						}
					}
					else if(reward[i].m_spinType == MatchType.Scattered  || m_slotMachineDetails.FreeSpinType == MatchType.Both)
					{
						TextMesh fsDisplayText = fsLower;
						if(m_slotMachineDetails.FreeSpinType == MatchType.Scattered)
						{
							fsDisplayText = fsUpper;
						}
						ObsatixLogger.Log("Scattered :: FreeSpins ::  "+ reward[i].m_rewardSpins);
						fsDisplayText.text = "3 Scattered - "+ reward[i].m_rewardSpins+" Free Spins";
					}
				}
				UpdatePaylines(m_slotMachineDetails.MaxPayLines);
				// A BonusIndex of -1 means no bonus: switching is disabled and the bonus icon
				// sprite is cleared.
				if(m_slotMachineDetails.BonusIndex != -1)
				{
					isSwitchingAllowed = true;
					m_miniGamePaysGO.transform.FindChild("Icon").gameObject.GetComponent<SpriteRenderer>().sprite = slotAssetsList.GetReelSprite("icon_"+tileTypes[m_slotMachineDetails.BonusIndex]);
				}
				else
				{
					isSwitchingAllowed = false;
					m_miniGamePaysGO.transform.FindChild("Icon").gameObject.GetComponent<SpriteRenderer>().sprite = null;
				}
			}
			else
			{
				ObsatixLogger.LogError("Unable to find Slot Details");
			}
			
        } 

    }
	/// <summary>
	/// Splits the active paylines into two centered rows, with the extra line on the top row when
	/// the count is odd. For 5 lines, row1Items is 3, row is 0 and the step is 0.825. The top row
	/// then gets x = -1.65, 0, 1.65 and the bottom row gets x = -0.825, 0.825. For 4 lines both
	/// rows get x = -0.825, 0.825.
	/// </summary>
	private void UpdatePaylines(int maxPayLines)
	{
		int row1Items = maxPayLines/2;
		int row = 1;
		if(maxPayLines%2 != 0) // Odd Paylines
		{
			row1Items += 1;
			row = 0;
		}

		int row2Items = maxPayLines - row1Items;
		int remaining = maxPayLines - row2Items;
		float x = m_paylineRowX * 0.5f;
		Vector3 temp;

		// Lines past maxPayLines are deactivated but still repositioned.
		for (int i = 0; i < m_payLines.Length; i++)
		{
			if(i<maxPayLines)
			{
				m_payLines[i].SetActive(true);
			}
			else
			{
				m_payLines[i].SetActive(false);
			}
			temp = m_payLines[i].transform.localPosition;
			if(i < row1Items)
			{
				temp.x = x * ((2*i) - row2Items + row);
				temp.y = m_paylineRow1Y;
			}
			else
			{
				temp.x = x * (2*(i-row2Items) - remaining + row);
				temp.y = m_paylineRow2Y;
			}
			m_payLines[i].transform.localPosition = temp;
		}
	}
}
