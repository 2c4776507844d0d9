/*
 * Implements a sprite-based 2D button driven by Unity's mouse callbacks on its required
 * BoxCollider2D. A press shows the pressed look, records the time and starts CheckMouseDrag, which
 * returns the button to Normal once the mouse button is released or the pointer has travelled a
 * tenth of the screen height. A release over the button then either sends a configured message or
 * raises OnClick, and staying over it past m_holdTime raises OnHold once. SetButtonSprite does all
 * visual updates and records m_state, which the mouse handlers read to decide whether a release
 * counts as a click.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(BoxCollider2D))]

public class Button : MonoBehaviour
{
	public Sprite normal;
	public Sprite pressed;
	public Sprite hover;
	/// <summary>
	/// When assigned, the SpriteRenderers of its children are tinted instead, and this object's
	/// sprite is never swapped.
	/// </summary>
	public GameObject pressedGO;

	public delegate void ClickEventHandler ();
	public delegate void HoldEventHandler ();

	public event ClickEventHandler OnClick;
	public event ClickEventHandler OnHold;
	public float doubleClickSensitivity = 0.25f;

	/// <summary>
	/// Seconds after a press before OnMouseOver raises OnHold; pressed at 3.0 s with 1 s here, it
	/// fires on the first OnMouseOver after 4.0 s.
	/// </summary>
	public float m_holdTime = 1f;
	public bool m_handleOnClick = true;
	public bool m_handleOnHover = false;
	public bool m_handleOnHold = false;
	private ButtonState m_state;
	public Color m_btnColour = Color.white;

	public Color m_btnPressedColor = new Color (0.8f, 0.8f, 0.8f);
	private SpriteRenderer m_buttonSpriteRenderer;

	private float lastClickTime;
	/// <summary>
	/// Set by OnMouseDown and cleared on release, exit, drag cancel or when OnHold fires, so OnHold
	/// is raised at most once per press.
	/// </summary>
	private bool m_onHoldEventHandled;
	
	private BoxCollider2D m_btnCollider2D;
	private bool m_isEnabled;

	void SetButtonSprite (ButtonState state)
	{
		Sprite img = null;
		switch (state) {
		case ButtonState.Normal:
			img = this.normal;
			break;
		case ButtonState.Hover:
			img = this.hover;
			break;
		case ButtonState.Pressed:
			img = this.pressed;
			break;
		case ButtonState.Hold:
			img = this.pressed;
			break;				
		default:
			img = null;
			break;
		}
		
		m_state = state;
		
		if (m_isEnabled) {
			if(pressedGO==null)
			{
				if (img != null) {
					m_buttonSpriteRenderer.sprite = img;
					m_buttonSpriteRenderer.color = m_btnColour;
					if (m_state == ButtonState.Normal) {
						m_buttonSpriteRenderer.color = m_btnColour;
						if(null != m_btnText)
						{
							m_btnText.color = m_btnTextColor;
						}
					}
				} 
				else {
					// With no sprite for this state the look is shown by tint alone; Hover and
					// Hold change nothing here.
					if (m_state == ButtonState.Pressed) {
						m_buttonSpriteRenderer.color = m_btnPressedColor;
						if(null != m_btnText)
						{
							m_btnText.color = m_btnPressedColor;
						}
					} 
					else if (m_state == ButtonState.Normal) {
						m_buttonSpriteRenderer.color = m_btnColour;
						if(null != m_btnText)
						{
							m_btnText.color = m_btnTextColor;
						}
					}
				}
			}
			else
			{
				if (m_state == ButtonState.Pressed) {
					foreach(Transform child in pressedGO.transform)
					{
						child.GetComponent<SpriteRenderer>().color=m_btnPressedColor;
					}
					if(null != m_btnText)
					{
						m_btnText.color = m_btnPressedColor;
					}
				} 
				else if (m_state == ButtonState.Normal) {
					foreach(Transform child in pressedGO.transform)
					{
						child.GetComponent<SpriteRenderer>().color=m_btnColour;
					}

					if(null != m_btnText)
					{
						m_btnText.color = m_btnTextColor;
					}
				}
			}
		}
	}
	
	public void Reset ()
	{
		m_state = ButtonState.Normal;
		SetButtonSprite (m_state);
		m_isEnabled = true;
	}
	
	void Awake ()
	{
		m_buttonSpriteRenderer = GetComponent<SpriteRenderer> ();
		if (null == m_buttonSpriteRenderer) {
			ObsatixLogger.LogError ("No spriterenderer");
		}
		
		// m_isEnabled is still false at this point, so this call only sets m_state to Normal.
		SetButtonSprite (ButtonState.Normal);

		m_btnCollider2D = GetComponent<BoxCollider2D> ();
		if (null == m_btnCollider2D) {
			ObsatixLogger.LogError ("No collider2D");
		}

		m_isEnabled = true;
		
		if (null != m_btnTextGO) {
			m_btnText = m_btnTextGO.GetComponent<TextMesh> ();
			m_btnTextColor = m_btnText.color;
		}
	}
	
	void OnMouseDown ()
	{
		
		SetButtonSprite (ButtonState.Pressed);
		
		lastClickTime = Time.timeSinceLevelLoad;
		m_onHoldEventHandled = true;
		
		if (null != AudioManager.Instance) {
			AudioManager.Instance.PlaySfx (AudioManager.SfxFile.ButtonPress);
		}

		// Restarting keeps a single drag watcher per press; the string form matches the coroutine
		// started by name.
		StopCoroutine ("CheckMouseDrag");
		StartCoroutine ("CheckMouseDrag");
	}
	
	IEnumerator CheckMouseDrag ()
	{
		Vector2 lastMousePos = Input.mousePosition;
		float dragDistance = 0;
		// Sums the pointer's path frame by frame against an integer limit, e.g. 1080 px of screen
		// height gives 108 px.
		while (Input.GetMouseButton (0) && dragDistance < (Screen.height/10)) {
			dragDistance += Vector3.Distance (lastMousePos, Input.mousePosition);
			lastMousePos = Input.mousePosition;
			yield return null;
		}
		// Resetting to Normal and disarming hold means a release after dragging off produces no
		// click, as OnMouseUpAsButton ignores the Normal state.
		SetButtonSprite (ButtonState.Normal);
		m_onHoldEventHandled = false;
	}
	
	void OnMouseUpAsButton ()
	{
		// Counts only a press that a drag or the pointer leaving has not already reset to Normal.
		if (m_handleOnClick && ButtonState.Normal != m_state) {
			// A release after OnHold fired only resets the look, so a hold never also clicks.
			if (ButtonState.Hold == m_state) {
				SetButtonSprite (ButtonState.Normal);
			} else if (null != m_onClickGO && 
				 	(!String.IsNullOrEmpty (m_onClickFun))) {
				if(!String.IsNullOrEmpty(m_onClickParam))
				{
					m_onClickGO.SendMessage (m_onClickFun, m_onClickParam);
				}
				else
				{
					m_onClickGO.SendMessage (m_onClickFun);
				}
			} else {
				OnClick ();
			}
		}
		
		SetButtonSprite (ButtonState.Normal);
		m_onHoldEventHandled = false;
	}
	
	void OnMouseUp ()
	{
		SetButtonSprite (ButtonState.Normal);
		m_onHoldEventHandled = false;
	}
	
	void OnMouseOver ()
	{
		// OnMouseOver runs every frame the pointer is over the collider, so this polls the hold
		// timer.
		if (m_handleOnHold) {
			if (m_onHoldEventHandled && lastClickTime + m_holdTime < Time.timeSinceLevelLoad) {
				m_onHoldEventHandled = false;
				SetButtonSprite (ButtonState.Hold);
				OnHold ();
			}
		}
	}
	
	void OnMouseExit ()
	{
		SetButtonSprite (ButtonState.Normal);
		m_onHoldEventHandled = false;
	}

	// to disable the button
	void DisableButton (bool disable)
	{
		// Disabling switches off the collider and this component, shows the pressed sprite or
		// pressed tint and activates the overlay; enabling reverses this and redraws m_state.
		m_isEnabled = !disable;
		
		Color btnColor = m_btnColour;
		if (disable) {
			if (null != m_btnCollider2D) {
				m_btnCollider2D.enabled = false;
			}
			if(pressedGO==null)
			{
				if (null != pressed) {
					m_buttonSpriteRenderer.sprite = pressed;
				} 
				else {
					btnColor = m_btnPressedColor;
				}
			}
			else
			{
				foreach(Transform child in pressedGO.transform)
				{
					child.GetComponent<SpriteRenderer>().color=m_btnPressedColor;
				}
			}
			this.enabled = false;
		} else {
			this.enabled = true;

			if (null != m_btnCollider2D) {
				m_btnCollider2D.enabled = true;
			}
			
			SetButtonSprite (m_state);
		}
		
		if (null != m_buttonSpriteRenderer) {
			m_buttonSpriteRenderer.color = btnColor;
		}
		
		if (null != m_btnText) {
			m_btnText.color = disable ? btnColor : m_btnTextColor;
		}
		
		if (null != m_disOverlay) {
			m_disOverlay.SetActive (disable);
		}
	}
	
	void SetBtnName (string name)
	{
		if (null == m_btnText) {
			ObsatixLogger.LogError("Unable to set button name check text object ::  "+name);
		}
		m_btnText.text = name;
	}

	#region variables
	public GameObject m_btnTextGO;
	private TextMesh m_btnText;
	private Color m_btnTextColor;

	/// <summary>
	/// When both this object and m_onClickFun are set, a click calls that method by SendMessage
	/// instead of raising OnClick.
	/// </summary>
	public GameObject m_onClickGO;
	public String m_onClickFun;
	public string m_onClickParam;

	public GameObject m_disOverlay;

	private enum ButtonState
	{
		Normal,
		Hover,
		Pressed,
		Hold
	}
	#endregion

}
