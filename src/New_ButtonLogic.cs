/*
 * Drives a sprite-based 2D button from Unity mouse events. OnMouseDown shows a pressed look and
 * plays a press sound. OnMouseUp raycasts at the release point, and if the release is on this same
 * collider within 50 pixels of the press, it runs the onClick delegates and applies the resting
 * look for a Normal, SectionType or Toggle button. The look comes from the first source that is
 * present: an up/down pair of objects, this object's SpriteRenderer, or a tinted
 * ColorChangeOnToggleObj (itself or its children). SectionType buttons form a radio group through
 * SectionsButtonList, and Start records the DefaultColor tint that the press, release and reset
 * paths reuse.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The collider receives OnMouseDown and OnMouseUp and is what the release raycast must hit;
/// DisableButton and EnableButton switch it through the Collider2D base type.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class New_ButtonLogic : MonoBehaviour
{
	/// <summary>
	/// Normal acts on every completed tap, SectionType stays selected until another tab in its
	/// group is chosen, and Toggle swaps between its normal and toggled looks on each completed
	/// tap.
	/// </summary>
	public enum TypeOfButton
	{
		Normal,
		SectionType,
		Toggle
	}
	/// <summary>
	/// EventDelegate.Execute runs these on a completed tap, unless the button is disabled, or is
	/// selected and not Toggleable.
	/// </summary>
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public New_ButtonLogic.TypeOfButton CurrentType;
	/// <summary>
	/// Only DisableButton and EnableButton change this. Sibling buttons read it through IsDisabled,
	/// so a disabled tab keeps its grey look when another tab is selected.
	/// </summary>
	private bool disabled = false;
	public Sprite NormalSprite;
	public Sprite PressedSprite;
	/// <summary>
	/// Lets a selected button keep running onClick, and makes a SectionType button swap between
	/// NormalSprite and ToggleSprite on each tap.
	/// </summary>
	public bool Toggleable;
	public Sprite ToggleSprite;
	public Sprite DisabledSprite;

	/// <summary>
	/// True while the normal look is shown, and false once the toggled look (ToggleSprite or the
	/// half-alpha tint) is applied. A sibling sets it back to true when it deselects this button.
	/// </summary>
	private bool ToggleOn = true;
	/// <summary>
	/// Marks a selected section tab. While it is true, onClick is suppressed unless Toggleable, and
	/// a cancelled tap keeps the selected look; resetSpriteState clears it.
	/// </summary>
	public bool ButtonStateOn = false;
	public GameObject ColorChangeOnToggleObj;
	/// <summary>
	/// Baseline tint taken in Start. Pressed looks subtract from its RGB, and released or selected
	/// looks keep its RGB and change only the alpha.
	/// </summary>
	private Color DefaultColor;
	/// <summary>
	/// Screen positions at press and release; OnMouseUp compares them to tell a tap from a drag.
	/// </summary>
	private Vector2 CurrentMousePos;
	private Vector2 LastMousePos;
	/// <summary>
	/// Optional up/down pair. Wherever SwitchSpritesUp is set, the code also uses SwitchSpritesDown
	/// and shows exactly one of the two.
	/// </summary>
	public GameObject SwitchSpritesUp;
	public GameObject SwitchSpritesDown;
	/// <summary>
	/// Only used in Start, to select this SectionType button at load and clear the rest of its
	/// group.
	/// </summary>
	public bool isMain = false;
	
	/// <summary>
	/// The radio group, which may include this button. Every entry needs a New_ButtonLogic
	/// component, because the loops call it without checking.
	/// </summary>
	public List<GameObject> SectionsButtonList = new List<GameObject>();
	
	void Start()
	{
		// When the target has no SpriteRenderer of its own, only child 0 supplies DefaultColor, so
		// a multi-child target is tinted from its first child's colour.
		if(ColorChangeOnToggleObj != null)
		{
			if(ColorChangeOnToggleObj.GetComponent<SpriteRenderer>() != null)
			{
				DefaultColor = ColorChangeOnToggleObj.GetComponent<SpriteRenderer>().color;
			}
			else
			{
				DefaultColor = ColorChangeOnToggleObj.transform.GetChild(0).GetComponent<SpriteRenderer>().color;
			}

		}

		/* this is the main button on setting, make the main button on when loading up */
		if(CurrentType==TypeOfButton.SectionType && isMain)
		{
			SwitchSpritesDown.SetActive(true);
			SwitchSpritesUp.SetActive(false);
			ButtonStateOn = true;
			// This deselection loop is the same one used by EnableToggle, EnableSectionButton and
			// the SectionType tap. Each other enabled SectionType sibling gets its idle look and
			// ToggleOn reset, and disabled siblings are skipped so they stay grey.
			foreach(GameObject button in SectionsButtonList)
			{ 
				if(button != gameObject){
					if(button.GetComponent<New_ButtonLogic>().CurrentType == TypeOfButton.SectionType && 
					   !button.GetComponent<New_ButtonLogic>().IsDisabled)
					{
						button.GetComponent<New_ButtonLogic>().resetSpriteState();
						button.GetComponent<New_ButtonLogic>().ToggleOn = true;
					}
				}
			}
		}
	}
	
	public bool IsDisabled
	{
		get {
			return disabled;
		}
	}
	
	/// <summary>
	/// Picks one greyed look in priority order: DisabledSprite, then the tint target (itself or
	/// each child), then this object's own SpriteRenderer. It then turns off the collider so no
	/// mouse events reach the button.
	/// </summary>
	public void DisableButton()
	{
		if(DisabledSprite)
		{
			GetComponent<SpriteRenderer>().sprite = DisabledSprite;
		}
		else if (ColorChangeOnToggleObj != null)
		{
			if(ColorChangeOnToggleObj.GetComponent<SpriteRenderer>())
			{
				ColorChangeOnToggleObj.GetComponent<SpriteRenderer>().color = Color.grey;
			}
			else
			{
				foreach(Transform child in ColorChangeOnToggleObj.transform)
				{
					// Each child's colour is stored before it turns grey, so after the loop
					// DefaultColor holds the last child's colour, which EnableButton then writes
					// to every child.
					DefaultColor = child.gameObject.GetComponent<SpriteRenderer>().color;
					child.gameObject.GetComponent<SpriteRenderer>().color = Color.grey;
				}
			}

		}
		else if(gameObject.GetComponent <SpriteRenderer>())
		{
			gameObject.GetComponent<SpriteRenderer>().color = Color.grey;
		}
		
		GetComponent<Collider2D>().enabled = false;
		disabled = true;
	}
	
	/// <summary>
	/// Follows the same branch order as DisableButton, so it undoes whichever greyed look was
	/// applied. It leaves ButtonStateOn and ToggleOn as they are.
	/// </summary>
	public void EnableButton()
	{
		if(DisabledSprite)
		{
			GetComponent<SpriteRenderer>().sprite = NormalSprite;
		}
		else if (ColorChangeOnToggleObj != null)
		{
			if(ColorChangeOnToggleObj.GetComponent<SpriteRenderer>())
			{
				ColorChangeOnToggleObj.GetComponent<SpriteRenderer>().color = Color.white;
			}
			else
			{
				foreach(Transform child in ColorChangeOnToggleObj.transform)
				{
						child.gameObject.GetComponent<SpriteRenderer>().color = DefaultColor;
				}
			}

		}
		else if(gameObject.GetComponent <SpriteRenderer>())
		{
			gameObject.GetComponent<SpriteRenderer>().color = Color.white;
		}
		
		GetComponent<Collider2D>().enabled = true;
		disabled = false;
	}
	
	/// <summary>
	/// Selects this button from code without a click: it shows ToggleSprite, marks the button
	/// selected and clears the other section tabs, but never runs onClick. It needs a
	/// SpriteRenderer on this object.
	/// </summary>
	public void EnableToggle()
	{
		ButtonStateOn = true;
		ToggleOn = false;
		GetComponent<SpriteRenderer>().sprite = ToggleSprite;
		
		/* turn off other buttons */
		foreach(GameObject button in SectionsButtonList)
		{ 
			if(button != gameObject){
				if(button.GetComponent<New_ButtonLogic>().CurrentType == TypeOfButton.SectionType && 
				   !button.GetComponent<New_ButtonLogic>().IsDisabled)
				{
					button.GetComponent<New_ButtonLogic>().resetSpriteState();
					button.GetComponent<New_ButtonLogic>().ToggleOn = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Selects a tab from code, as a tap would for a tab that uses the up/down pair. Other button
	/// types are ignored, and both SwitchSprites objects must be assigned.
	/// </summary>
	public void EnableSectionButton()
	{
		if(CurrentType==TypeOfButton.SectionType)
		{
			SwitchSpritesDown.SetActive(true);
			SwitchSpritesUp.SetActive(false);
			ButtonStateOn = true;
			/* turn off other buttons */
			foreach(GameObject button in SectionsButtonList)
			{ 
				if(button != gameObject){
					if(button.GetComponent<New_ButtonLogic>().CurrentType == TypeOfButton.SectionType && 
					   !button.GetComponent<New_ButtonLogic>().IsDisabled)
					{
						button.GetComponent<New_ButtonLogic>().resetSpriteState();
						button.GetComponent<New_ButtonLogic>().ToggleOn = true;
					}
				}
			}
		}
	}
	
	void OnMouseDown()
	{
		// Stored for the drag check in OnMouseUp; the press only changes the look, and no action
		// runs until the release confirms a tap.
		LastMousePos = Input.mousePosition;

		switch(CurrentType)
		{
			case TypeOfButton.Normal:
			if(SwitchSpritesUp != null)
			{
				SwitchSpritesUp.SetActive(false);
				SwitchSpritesDown.SetActive(true);
			}
			else if(GetComponent<SpriteRenderer>()!= null && ColorChangeOnToggleObj == null)
			{
				// A 0.8 grey tint multiplies the sprite colours, dimming it by 20%; OnMouseUp sets
				// the colour back to white.
				GetComponent<SpriteRenderer>().color = new Color(.8f, .8f, .8f);
			}
			else if (ColorChangeOnToggleObj != null)
			{
				if(ColorChangeOnToggleObj.GetComponent<SpriteRenderer>() != null)
				{
					// Darkens each channel by 0.2 from DefaultColor, so (1, 0.9, 0.5) becomes
					// (0.8, 0.7, 0.3). The three-argument Color constructor sets alpha to 1.
					ColorChangeOnToggleObj.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r - .2f, 
				                                                                         DefaultColor.g - .2f, 
				                                                                         DefaultColor.b - .2f);
				}
				else
				{
					foreach(Transform child in ColorChangeOnToggleObj.transform)
					{
						if(child.gameObject.GetComponent<SpriteRenderer>())
						{
							child.gameObject.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r - .2f, 
						                                                                              DefaultColor.g - .2f, 
						                                                                              DefaultColor.b - .2f);
						}
					}
				}
			}
				break;
			
			case TypeOfButton.SectionType:
				// A selected tab gets no press feedback, matching OnMouseUp, which skips onClick
				// for it unless Toggleable.
				if(!ButtonStateOn)
				{
					if(SwitchSpritesUp != null)
					{
						SwitchSpritesDown.SetActive(true);
						SwitchSpritesUp.SetActive(false);
					}
					else if(GetComponent<SpriteRenderer>()!= null)
					{
						GetComponent<SpriteRenderer>().color = new Color(.8f, .8f, .8f);
					}
					else
					{
						// This branch is reached only with no up/down pair and no SpriteRenderer
						// on this object, so ColorChangeOnToggleObj must be assigned here.
						if (ColorChangeOnToggleObj.GetComponent<SpriteRenderer>() != null)
						{
								ColorChangeOnToggleObj.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r - .2f, 
							                                                                         DefaultColor.g - .2f, 
							                                                                         DefaultColor.b - .2f);
						}
						else
						{
							foreach(Transform child in ColorChangeOnToggleObj.transform)
							{
								if(child.gameObject.GetComponent<SpriteRenderer>())
								{
									child.gameObject.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r - .2f, 
								                                                                              DefaultColor.g - .2f, 
								                                                                              DefaultColor.b - .2f);
								}
							}

						}
					}

				}
				
				break;
			
			case TypeOfButton.Toggle:
				if(GetComponent<SpriteRenderer>() != null)
				{
					GetComponent<SpriteRenderer>().color = new Color(.8f, .8f, .8f);
				}
				else if( ColorChangeOnToggleObj.GetComponent<SpriteRenderer>())
				{
					// Toggle presses darken much more than the other types: with a white
					// DefaultColor, each channel drops from 1 to 0.2.
					ColorChangeOnToggleObj.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r - .8f, 
				                                                                         DefaultColor.g - .8f, 
				                                                                         DefaultColor.b - .8f);
				}
				else
				{
					foreach(Transform child in ColorChangeOnToggleObj.transform)
					{
						child.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r - .8f, 
					                                                                       DefaultColor.g - .8f, 
					                                                                       DefaultColor.b - .8f);
					}
				}
				break;
		}

		// The sound plays on every press, including presses later cancelled by dragging away, and
		// is skipped when no AudioManager instance exists.
		if(null != AudioManager.Instance)
		{
			AudioManager.Instance.PlaySfx(AudioManager.SfxFile.ButtonPress);
		}
	}
	
	/// <summary>
	/// A press becomes a tap only if the release is close to the press point and still over this
	/// button. A tap runs onClick when allowed and then sets the resting look for the button's
	/// type; otherwise the else branch removes the pressed look without running anything.
	/// </summary>
	void OnMouseUp()
	{
		CurrentMousePos = Input.mousePosition;
		// A ray with zero direction finds the collider at the world point under the cursor.
		// Camera.main must exist.
		RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
		
		// The Vector2 positions become Vector3 values with z 0. A press at (100,200) and a release
		// at (130,240) are 50 apart, which is not under 50, so the tap is cancelled.
		if(Vector3.Distance(CurrentMousePos, LastMousePos) < 50 && 
		   null!=hit.collider && 
		   hit.collider.gameObject == gameObject)
		{
			if(!ButtonStateOn || Toggleable)
			{
				if(!disabled)
					EventDelegate.Execute(onClick);
			}
			
			// Removes the press tint that OnMouseDown put on this object's SpriteRenderer, for
			// every type, before the type-specific look is applied.
			if(GetComponent<SpriteRenderer>() != null)
			{
				GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
			}
			
			switch(CurrentType)
			{
				case TypeOfButton.Normal:
				if(SwitchSpritesUp != null)
				{
					SwitchSpritesUp.SetActive(true);
					SwitchSpritesDown.SetActive(false);
				}
				else if(GetComponent<SpriteRenderer>() != null && ColorChangeOnToggleObj == null)
				{
					GetComponent<SpriteRenderer>().sprite = NormalSprite;
				}
				else if (ColorChangeOnToggleObj != null)
				{
					if(ColorChangeOnToggleObj.GetComponent<SpriteRenderer>() != null)
					{
						ColorChangeOnToggleObj.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r, 
					                                                                         DefaultColor.g, 
					                                                                         DefaultColor.b, 1);
					}
					else
					{
						foreach(Transform child in ColorChangeOnToggleObj.transform)
						{
							if(child.gameObject.GetComponent<SpriteRenderer>())
							{
								child.gameObject.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r, 
						                                                                              DefaultColor.g, 
						                                                                              DefaultColor.b, 1);
							}
						}
					}
				}

					break;
				
				case TypeOfButton.SectionType:
					// The first tap on an unselected tab shows the selected look, marks the tab
					// selected, and then deselects its siblings.
					if(!ButtonStateOn)
					{
						if(SwitchSpritesUp != null)
						{
							SwitchSpritesUp.SetActive(false);
							SwitchSpritesDown.SetActive(true);
						}
						else if(GetComponent<SpriteRenderer>()!= null)
						{
							GetComponent<SpriteRenderer>().sprite = ToggleSprite;
						}
						else
						{
							if (ColorChangeOnToggleObj.GetComponent<SpriteRenderer>() != null){										
								// The selected tint keeps DefaultColor's RGB with alpha 0.2, so
								// the tab looks faint.
								ColorChangeOnToggleObj.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r, 
							                                                                         DefaultColor.g, 
							                                                                         DefaultColor.b, .2f);
							}
							else
							{
								foreach(Transform child in ColorChangeOnToggleObj.transform)
								{
									if(child.gameObject.GetComponent<SpriteRenderer>())
									{
										child.gameObject.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r, 
									                                                                              DefaultColor.g, 
									                                                                              DefaultColor.b, .2f);
									}
								}
							}
						}
						ButtonStateOn = true;
						
						/* turn off other buttons */
						foreach(GameObject button in SectionsButtonList)
						{ 
							if(button != gameObject){
								if(button.GetComponent<New_ButtonLogic>().CurrentType == TypeOfButton.SectionType && 
								   !button.GetComponent<New_ButtonLogic>().IsDisabled)
								{
									button.GetComponent<New_ButtonLogic>().resetSpriteState();
									button.GetComponent<New_ButtonLogic>().ToggleOn = true;
								}
							}
						}
					}

					// Runs on every tap, whether or not the tab was just selected. A Toggleable
					// tab swaps between ToggleSprite and NormalSprite; any other tab has its
					// selected look applied again.
					if(Toggleable)
					{
						if(GetComponent<SpriteRenderer>() != null)
						{
							if(ToggleOn)
							{
								ToggleOn = false;
								GetComponent<SpriteRenderer>().sprite = ToggleSprite;
							}
							else
							{
								ToggleOn = true;
								GetComponent<SpriteRenderer>().sprite = NormalSprite;
							}
						}
					}
					else if(SwitchSpritesUp != null)
					{
						SwitchSpritesUp.SetActive(false);
						SwitchSpritesDown.SetActive(true);
					}
					else if(GetComponent<SpriteRenderer>() != null && ColorChangeOnToggleObj == null)
					{
						GetComponent<SpriteRenderer>().sprite = ToggleSprite;
					}
					else if(ColorChangeOnToggleObj.GetComponent<SpriteRenderer>())
					{
						ColorChangeOnToggleObj.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r, 
					                                                                     DefaultColor.g, 
					                                                                     DefaultColor.b, .2f);
					}
					else
					{
						foreach(Transform child in ColorChangeOnToggleObj.transform)
						{
							if(child.gameObject.GetComponent<SpriteRenderer>())
							{
								child.gameObject.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r, 
						                                                                              DefaultColor.g, 
						                                                                              DefaultColor.b, .2f);
							}
						}
					}
					break;
				
				case TypeOfButton.Toggle:
					// Each tap swaps between the normal look (ToggleOn true) and the toggled look,
					// which is ToggleSprite or the tint at alpha 0.5.
					if(ToggleOn)
					{
						ToggleOn = false;
						// The sprite paths need a SpriteRenderer on this object. Without
						// ToggleSprite or NormalSprite, ColorChangeOnToggleObj must be assigned.
						if(ToggleSprite != null)
						{
							GetComponent<SpriteRenderer>().sprite = ToggleSprite;
						}
						else if(ColorChangeOnToggleObj.GetComponent<SpriteRenderer>() != null)
						{
							ColorChangeOnToggleObj.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r, 
				                                                                             DefaultColor.g, 
				                                                                             DefaultColor.b, .5f);
						}
						else
						{
							foreach(Transform child in ColorChangeOnToggleObj.transform)
							{
								if(child.gameObject.GetComponent<SpriteRenderer>())
								{
									child.gameObject.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r, 
					                                                                                  DefaultColor.g, 
					                                                                                  DefaultColor.b, .5f);
								}
							}
						}
					}
					else
					{
						ToggleOn = true;
						if(NormalSprite != null)
						{
							GetComponent<SpriteRenderer>().sprite = NormalSprite;
						}
						else if(ColorChangeOnToggleObj.GetComponent<SpriteRenderer>() != null)
						{
							ColorChangeOnToggleObj.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r, 
				                                                                             DefaultColor.g, 
				                                                                             DefaultColor.b, 1);
						}
						else
						{
							foreach(Transform child in ColorChangeOnToggleObj.transform)
							{
								if(child.gameObject.GetComponent<SpriteRenderer>())
								{
									child.gameObject.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r, 
					                                                                                  DefaultColor.g, 
					                                                                                  DefaultColor.b, 1);
								}
							}
						}
					}
					break;
			}
		}
		else
		{
			// On a cancelled tap an unselected button returns to its idle look, while a selected
			// section tab keeps its selected look, and so does a toggle that is on.
			if(!ButtonStateOn)
			{
				// resetSpriteState removes the pressed look but also puts back the normal look, so
				// a Toggle that is toggled has its toggled look applied again.
				resetSpriteState();
				if(CurrentType == TypeOfButton.Toggle && !ToggleOn)
				{
					if(ToggleSprite != null)
					{
						GetComponent<SpriteRenderer>().sprite = ToggleSprite;
					}
					else if(ColorChangeOnToggleObj.GetComponent<SpriteRenderer>() != null)
					{
						ColorChangeOnToggleObj.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r, 
						                                                                     DefaultColor.g, 
						                                                                     DefaultColor.b, .5f);
					}
					else
					{
						foreach(Transform child in ColorChangeOnToggleObj.transform)
						{
							if(child.gameObject.GetComponent<SpriteRenderer>())
							{
								child.gameObject.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r, 
								                                                                              DefaultColor.g, 
								                                                                              DefaultColor.b, .5f);
							}
						}
					}
				}
			}
			else if (CurrentType != TypeOfButton.SectionType)
			{
				// A button that is selected but not a section tab, for example after EnableToggle,
				// returns to its up object or to the faint 0.2-alpha tint.
				if(SwitchSpritesUp != null)
				{
					SwitchSpritesUp.SetActive(true);
					SwitchSpritesDown.SetActive(false);
				}
				else if(ColorChangeOnToggleObj != null && ColorChangeOnToggleObj.GetComponent<SpriteRenderer>())
				{
					ColorChangeOnToggleObj.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r, 
					                                                                     DefaultColor.g, 
					                                                                     DefaultColor.b, .2f);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Returns the button to its idle look and clears ButtonStateOn. It is called on deselected
	/// siblings and on cancelled taps, and it leaves ToggleOn to the caller. The sprite path also
	/// sets the colour to white, which removes the 0.8 press tint.
	/// </summary>
	public void resetSpriteState()
	{
		if(SwitchSpritesUp != null)
		{
			SwitchSpritesUp.SetActive(true);
			SwitchSpritesDown.SetActive(false);
		}
		else if(GetComponent<SpriteRenderer>()!= null && ColorChangeOnToggleObj == null)
		{
			GetComponent<SpriteRenderer>().color = Color.white;
			GetComponent<SpriteRenderer>().sprite = NormalSprite;
		}
		else if(ColorChangeOnToggleObj != null) 
		{
			if (ColorChangeOnToggleObj.GetComponent<SpriteRenderer>() != null)
			{
				ColorChangeOnToggleObj.GetComponent<SpriteRenderer>().color = DefaultColor;
			}
			else
			{
				foreach(Transform child in ColorChangeOnToggleObj.transform)
				{
					if(child.gameObject.GetComponent<SpriteRenderer>())
					{
						// Restores DefaultColor in full, including its alpha, which removes the
						// 0.2 or 0.5 alpha tints.
						child.gameObject.GetComponent<SpriteRenderer>().color = new Color(DefaultColor.r, 
				                                                                              DefaultColor.g, 
				                                                                              DefaultColor.b, DefaultColor.a);
					}
				}
			}

		}
		ButtonStateOn = false;
	}
	
}
