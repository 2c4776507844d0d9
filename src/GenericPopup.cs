/*
 * Shows a themed popup with a title, a message, up to three buttons, an optional close button and
 * an optional value readout. Every show overload ends in the eleven-parameter one, which picks one
 * of four prefab variants by theme, turns on only that variant's background and buttons, and
 * subscribes the click handlers. It then waits one fixed timestep in a coroutine before labelling
 * and placing the buttons. Each click sends the method name stored for that button as a message to
 * the GameObject that opened the popup. ClosePopup unsubscribes the handlers, so each show is
 * meant to be paired with one close.
 */
using System.Collections;
using UnityEngine;

public class GenericPopup : MonoBehaviour
{
	/// <summary>
	/// Each value is an index into the parallel per-theme arrays below. Total is the array length
	/// used as the loop bound, not a usable theme.
	/// </summary>
	public enum Theme
	{
		Theme1 = 0,
		Theme2 = 1,
		Theme3 = 2,
		Theme4 = 3,
		Total = 4,
	}
	
	/// <summary>
	/// These are not serialized. They point at whichever variant in the theme arrays the latest
	/// show selected.
	/// </summary>
	GameObject m_btn1;
	GameObject m_btn2;
	GameObject m_btn3;
	GameObject m_closeBtn;
	public GameObject m_titleTxtGO;
	TextMesh m_titleTxt;
	public GameObject m_msgTxtGO;
	TextMesh m_msgTxt;

	public GameObject m_valueGO;
	public GameObject[] m_valueIcons;

	/// <summary>
	/// Method names sent by SendMessage to m_popupParentGO when the matching button is clicked.
	/// </summary>
	string m_btn1ClickMethod;
	string m_btn2ClickMethod;
	string m_btn3ClickMethod;
	string m_closeBtnClickMethod;
	GameObject m_popupParentGO;

	/// <summary>
	/// Parallel arrays indexed by (int)Theme. Each needs at least four entries, because the show
	/// loop touches all four indexes.
	/// </summary>
	public GameObject[] m_bgs;
	public GameObject[] m_btn1Themes;
	public GameObject[] m_btn2Themes;
	public GameObject[] m_btn3Themes;
	public GameObject[] m_closeBtnThemes;
	public Color[] m_titleColorThemes;
	public Color[] m_msgColorThemes;

	/// <summary>
	/// Used only for Theme4. It shows a title sprite, and its world Y also sets the title text's Y.
	/// </summary>
	public GameObject m_titleSpriteHolderTh4;

	// Theme v1 positions
	readonly float m_btnLeftXPosTh1 = -2.4f;
	readonly float m_btnYPosTh1 = -2.53f;
	readonly float m_titleYPosTh1 = 4.16f;
	readonly float m_msgYPosTh1 = 0.94f;

	// Theme v2 positions
	readonly float m_btnLeftXPosTh2 = -1.8f;
	readonly float m_btnYPosTh2 = -1f;
	readonly float m_titleYPosTh2 = 4.4f;
	readonly float m_msgYPosTh2 = 2f;

	// Theme v3 positions
	readonly float m_btnLeftXPosTh3 = -2.4f;
	readonly float m_btnYPosTh3 = -1.84f;
	readonly float m_titleYPosTh3 = 3.31f;
	readonly float m_msgYPosTh3 = 1f;
	
	// Theme v4 positions
	readonly float m_btnLeftXPosTh4 = -2.0f;
	/// <summary>
	/// Theme4 places button 3 and the button 1/2 row at separate heights, unlike the other themes.
	/// </summary>
	readonly float m_btn3YPosTh4 = -1.3f;
	readonly float m_btn1YPosTh4 = -0.58f;
	readonly float m_msgYPosTh4 = 1.9f;

	/// <summary>
	/// Set by each show and read by the layout methods, EnableCloseBtn and the value colouring, so
	/// those all follow the most recent show.
	/// </summary>
	Theme m_theme;

	public Sprite m_titleSpriteRateGame;

	/// <summary>
	/// Runs lazily on the first show, when m_titleTxt is still null.
	/// </summary>
	void InitText()
	{
		m_titleTxt = m_titleTxtGO.GetComponent<TextMesh>();
		m_msgTxt = m_msgTxtGO.GetComponent<TextMesh>();
	}

	/// <summary>
	/// Button 1 is always subscribed. Button 2 and button 3 are subscribed whenever their fields
	/// are non-null, which may be a variant kept from an earlier show.
	/// </summary>
	void InitBtns()
	{
		m_btn1.GetComponent<Button>().OnClick += OnBtn1Click;
		if(null != m_btn2)
		{
			m_btn2.GetComponent<Button>().OnClick += OnBtn2Click;
		}
		
		if(null != m_btn3)
		{
			m_btn3.GetComponent<Button>().OnClick += OnBtn3Click;
		}
	}

	/// <summary>
	/// One-button form. Passing a null second name hides button 2.
	/// </summary>
	public void ShowPopup(GameObject popupCallingGO,string title,string msg,string btnName, string btnClickMethod)
	{
		ShowPopupWithtwoBtns(popupCallingGO, title, msg, btnName, null, btnClickMethod, null, Theme.Theme1);
	}

	public void ShowPopup(GameObject popupCallingGO, string title, string msg, string btnName, string btnClickMethod,Theme theme)
	{
		ShowPopupWithtwoBtns(popupCallingGO, title, msg, btnName, null, btnClickMethod, null, theme);
	}

	public void ShowPopupWithtwoBtns(GameObject popupCallingGO, string title, string msg, string btn1Name, string btn2Name,
	                                 string btn1ClickMethod, string btn2ClickMethod)
	{
		ShowPopupWithtwoBtns(popupCallingGO, title, msg, btn1Name, btn2Name, btn1ClickMethod, btn2ClickMethod, Theme.Theme1);
	}

	/// <summary>
	/// Passes a null third name, which hides button 3.
	/// </summary>
	public void ShowPopupWithtwoBtns(GameObject popupCallingGO, string title, string msg, string btn1Name, string btn2Name,
		string btn1ClickMethod, string btn2ClickMethod,Theme theme)
	{
		ShowPopupWithtwoBtns(popupCallingGO, title, msg, btn1Name, btn2Name, null, btn1ClickMethod, btn2ClickMethod, null,
		                     theme);
	}
	
	// 3 btns
	public void ShowPopupWithtwoBtns(GameObject popupCallingGO, string title, string msg, string btn1Name, string btn2Name,
		string btn3Name, string btn1ClickMethod, string btn2ClickMethod, string btn3ClickMethod, Theme theme, Sprite titleSprite = null)
	{
		// Hidden on every show, so UpdateAndShowValue has to be called after the show.
		m_valueGO.SetActive(false);
		m_theme = theme;
		if(null == m_titleTxt)
		{
			InitText();
		}

		// Activated before StartCoroutine below, since Unity cannot start a coroutine on an
		// inactive GameObject.
		gameObject.SetActive(true);

		// With Theme4 and a sprite, the sprite replaces the text title and the text is cleared.
		if(theme == Theme.Theme4 && titleSprite != null)
		{
			m_titleSpriteHolderTh4.GetComponent<SpriteRenderer>().sprite = titleSprite;
			title = null;
		}

		m_popupParentGO = popupCallingGO;
		m_titleTxt.text = title;
		m_msgTxt.text = msg;

		ObsatixLogger.Log("Generic popup ::  Theme :: " + m_theme);
		// For the chosen index, the loop turns the background and buttons on. For each other index
		// it turns them off. Visibility depends only on null: an empty-string name still shows its
		// button.
		for(int themeIndex = 0;themeIndex < (int)Theme.Total;themeIndex++)
		{
			// set bg and btns theme
			if((int)m_theme == themeIndex)
			{
				m_bgs[themeIndex].SetActive(true);

				// set btn1
				m_btn1Themes[themeIndex].SetActive(true); // always show btn1
				m_btn1 = m_btn1Themes[themeIndex];

				// set btn2
				if(null != btn2Name)
				{
					m_btn2Themes[themeIndex].SetActive(true);
					m_btn2 = m_btn2Themes[themeIndex];
				}
				else
				{
					m_btn2Themes[themeIndex].SetActive(false);
					// closing popup -- then enable btn1 
					m_btn1Themes[themeIndex].SetActive(true); 
					m_btn1 = m_btn1Themes[themeIndex];
				}

				// set btn3
				if(null != btn3Name)
				{
					m_btn3Themes[themeIndex].SetActive(true);
					m_btn3 = m_btn3Themes[themeIndex];
				}
				else
				{
					m_btn3Themes[themeIndex].SetActive(false);
				}

				// The colours come from the same theme index, so the colour arrays have to line up
				// with the variant arrays.
				m_titleTxt.color = m_titleColorThemes[themeIndex];
				m_msgTxt.color = m_msgColorThemes[themeIndex];
			}
			else
			{
				m_bgs[themeIndex].SetActive(false);
				m_btn1Themes[themeIndex].SetActive(false);
				m_btn2Themes[themeIndex].SetActive(false);
				m_btn3Themes[themeIndex].SetActive(false);
			}

			// All close buttons start hidden; EnableCloseBtn shows one after the show.
			m_closeBtnThemes[themeIndex].SetActive(false);
		}

		// Runs after the loop so the handlers attach to the variants that were just chosen.
		InitBtns();

		m_btn1ClickMethod = btn1ClickMethod;
		m_btn2ClickMethod = btn2ClickMethod;
		m_btn3ClickMethod = btn3ClickMethod;

		StartCoroutine(SetBtnAttributes(btn1Name, btn2Name, btn3Name));
		PositionTitleAndMsgTexts();
	}
	
	/// <summary>
	/// After one fixed timestep (0.02 s at Unity's default), each shown button gets its label
	/// through SetBtnName. Layout then follows the names: with names 1 and 2 the pair is spread,
	/// with only name 1 it is centred, and with a null name 1 buttons 1 and 2 are not moved. Button
	/// 3 is placed separately.
	/// </summary>
	IEnumerator SetBtnAttributes(string btn1Name, string btn2Name, string btn3Name)
	{
		yield return new WaitForSeconds(Time.fixedDeltaTime);
		m_btn1.SendMessage("SetBtnName",btn1Name);
		
		if(null != btn2Name)
		{
			m_btn2.SendMessage("SetBtnName",btn2Name);
		}

		if(null != btn3Name)
		{
			m_btn3.SendMessage("SetBtnName",btn3Name);
		}
		
		if(null != btn2Name && null != btn1Name)
		{
			PositionBtns(2);
		}
		else if( null == btn2Name && null != btn1Name)
		{
			PositionBtns(1);
		}
		
		if(null != btn3Name)
		{
			PositionBtn3();
		}
	}

	/// <summary>
	/// Puts button 3 1.2 units below the theme's button row. Theme1 gives (-2.4, -3.73), and Theme4
	/// gives (-2.0-1.5, -1.3-1.2) = (-3.5, -2.5). It sends Reset after the move.
	/// </summary>
	void PositionBtn3()
	{
		float btnPos = m_btnYPosTh1;
		float btnXPos = m_btnLeftXPosTh1;

		if(m_theme == Theme.Theme2)
		{
			btnPos = m_btnYPosTh2;
			btnXPos = m_btnLeftXPosTh2;
		}
		else if(m_theme == Theme.Theme3)
		{
			btnPos = m_btnYPosTh3;
			btnXPos = m_btnLeftXPosTh3;	
		}
		else if(m_theme == Theme.Theme4)
		{
			btnPos = m_btn3YPosTh4;
			btnXPos = m_btnLeftXPosTh4 - 1.5f;
		}

		Vector3 position = m_btn3.transform.localPosition;
		position.y = btnPos - 1.2f;

		position.x = btnXPos;
		m_btn3.transform.localPosition = position;
		m_btn3.SendMessage("Reset");
	}

	IEnumerator SetBtnName(string name, GameObject btn)
	{
		yield return new WaitForSeconds(Time.fixedDeltaTime);
		btn.SendMessage("SetBtnName",name);
	}

	/// <summary>
	/// Sets the sprites back to the "Popup" sorting layer, removes the click subscriptions, then
	/// hides the popup.
	/// </summary>
	public void ClosePopup()
	{
		SetPopupLayer("Popup");
		ResetBtnClick();
		gameObject.SetActive(false);
	}

	void ResetBtnClick()
	{
		m_btn1.GetComponent<Button>().OnClick -= OnBtn1Click;
		
		if(null != m_btn2)
		{
			m_btn2.GetComponent<Button>().OnClick -= OnBtn2Click;
		}
		
		if(null != m_btn3)
		{
			m_btn3.GetComponent<Button>().OnClick -= OnBtn3Click;
		}
		
		if(null != m_closeBtn)
		{
			m_closeBtn.GetComponent<Button>().OnClick -= OnCloseBtnClick;
		}
	}

	public void UpdateAndShowValue(string value)
	{
		UpdateAndShowValue(value, 0);
	}

	/// <summary>
	/// An index at or past the icon count gives a null icon, and the icons then keep their current
	/// visibility.
	/// </summary>
	public void UpdateAndShowValue(string value, int spriteIndex)
	{
		GameObject iconToShow = (spriteIndex < m_valueIcons.Length) ? m_valueIcons[spriteIndex] : null;
		UpdateAndShowValue(value, iconToShow, 1f);
	}

	void UpdateAndShowValue(string value, GameObject icon, float iconScale = 1f)
	{
		m_valueGO.SetActive(true);
		StartCoroutine(UpdateValueGO(value, icon, iconScale));
	}

	/// <summary>
	/// Waits one fixed timestep, then colours the value text with the current theme's title colour.
	/// It shows only the icon that matches, scaled by iconScale, and hides every other icon.
	/// </summary>
	IEnumerator UpdateValueGO(string value, GameObject icon, float iconScale = 1f)
	{
		yield return new WaitForSeconds(Time.fixedDeltaTime);
		if(null != m_valueGO)
		{
			TextMesh valueTxt = m_valueGO.GetComponentInChildren<TextMesh>();
			if(null != valueTxt)
			{
				valueTxt.color = m_titleColorThemes[(int)m_theme];
				valueTxt.text = value.ToString();
			}

			if(icon != null)
			{
				for(int index = 0; index < m_valueIcons.Length; ++index)
				{
					if(m_valueIcons[index] == icon)
					{
						m_valueIcons[index].SetActive(true);
						m_valueIcons[index].transform.localScale = Vector3.one * iconScale;
					}
					else
					{
						m_valueIcons[index].SetActive(false);		
					}
				}	
			}
		}
	}
	
	/// <summary>
	/// With one button, button 1 is centred at x = 0 on the theme's row. With two, they are
	/// mirrored about x = 0: Theme2 puts button 1 at (-1.8, -1) and button 2 at (1.8, -1). Theme4
	/// uses the button 1 row at -0.58.
	/// </summary>
	void PositionBtns(int totalBtns)
	{
		float btnPos = m_btnYPosTh1;
		float btnXPos = m_btnLeftXPosTh1;
		
		if(m_theme == Theme.Theme2)
		{
			btnPos = m_btnYPosTh2;
			btnXPos = m_btnLeftXPosTh2;
		}
		else if(m_theme == Theme.Theme3)
		{
			btnPos = m_btnYPosTh3;
			btnXPos = m_btnLeftXPosTh3;
		}
		else if(m_theme == Theme.Theme4)
		{
			btnPos = m_btn1YPosTh4;
			btnXPos = m_btnLeftXPosTh4;
		}

		if(totalBtns == 1)
		{
			Vector3 position = m_btn1.transform.localPosition;
			position.x = 0;
			position.y = btnPos;
			m_btn1.transform.localPosition = position;
			m_btn1.SendMessage("Reset");
		}
		else if(totalBtns == 2)
		{
			m_btn2.SetActive(true);
			Vector3 position = m_btn1.transform.localPosition;
			position.y = btnPos;
			position.x = btnXPos;
			m_btn1.transform.localPosition = position;
			m_btn1.SendMessage("Reset");

			position.x = -btnXPos;
			m_btn2.transform.localPosition = position;
			m_btn2.SendMessage("Reset");
		}
	}

	/// <summary>
	/// Sets only the Y of each text and keeps its X and Z. For Theme4, the holder's world-space Y
	/// is written as the title's local Y.
	/// </summary>
	void PositionTitleAndMsgTexts()
	{
		float titlePos = m_titleYPosTh1;
		float msgPos = m_msgYPosTh1;

		if(m_theme == Theme.Theme2)
		{
			titlePos = m_titleYPosTh2;
			msgPos = m_msgYPosTh2;
		}
		else if(m_theme == Theme.Theme3)
		{
			titlePos = m_titleYPosTh3;
			msgPos = m_msgYPosTh3;
		}
		else if(m_theme == Theme.Theme4)
		{
			// title pos will be same as sprite
			titlePos = m_titleSpriteHolderTh4.transform.position.y;
			msgPos = m_msgYPosTh4;
		}

		Vector3 position = m_titleTxtGO.transform.localPosition;
		position.y = titlePos;
		m_titleTxtGO.transform.localPosition = position;

		position = m_msgTxtGO.transform.localPosition;
		position.y = msgPos;
		m_msgTxtGO.transform.localPosition = position;
	}

	/// <summary>
	/// Logs and returns when no method name is set or no caller is stored. Otherwise it relies on
	/// SendMessage's default behaviour, which requires a receiver on the caller.
	/// </summary>
	void ButtonClickEvent(string method)
	{
		if(string.IsNullOrEmpty(method))
		{
			ObsatixLogger.LogError("No function Assigned check");
			return;
		}
		
		if(null == m_popupParentGO)
		{
			ObsatixLogger.LogError("No parent for popup found");
			return;
		}
		
		m_popupParentGO.SendMessage(method);
	}
	
	void OnBtn1Click()
	{
		ButtonClickEvent(m_btn1ClickMethod);
	}

	void OnBtn2Click()
	{
		ButtonClickEvent(m_btn2ClickMethod);
	}
	
	void OnBtn3Click()
	{
		ButtonClickEvent(m_btn3ClickMethod);
	}
	
	void OnCloseBtnClick()
	{
		ButtonClickEvent(m_closeBtnClickMethod);
	}

	// closeMethod -- method in popup parent that needs to be called on close button click
	public void EnableCloseBtn(string closeMethod)
	{
		// The close button is chosen by m_theme, so this has to run after a show. ResetBtnClick
		// removes its subscription on close.
		m_closeBtnClickMethod = closeMethod;
		
		m_closeBtn = m_closeBtnThemes[(int)m_theme];
		if(null != m_closeBtn)
		{
			m_closeBtn.SetActive(true);
			m_closeBtn.GetComponent<Button>().OnClick += OnCloseBtnClick;
		}
	}

	/// <summary>
	/// Passing true includes inactive children, so hidden theme variants switch layer too.
	/// CustomSortingLayer components get the same layer name.
	/// </summary>
	public void SetPopupLayer(string layer)
	{
		SpriteRenderer[] spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
		for(int index = 0; index < spriteRenderers.Length; ++index)
		{
			spriteRenderers[index].sortingLayerName = layer;
		}

		CustomSortingLayer[] customLayerItems = gameObject.GetComponentsInChildren<CustomSortingLayer>(true);
		for(int index = 0; index < customLayerItems.Length; ++index)
		{
			customLayerItems[index].SortingLayerName = layer;
		}
	}
}
