/*
 * Shows a machine-unlock popup: callers pick an icon with ShowIcon and fill the texts with
 * UpdateText, each enable schedules a reset of the play button, and a play click forwards
 * ThemePlayNowClick to the game controller's reference object.
 */
using UnityEngine;

public class MachineUnlockPopup : MonoBehaviour
{
	public GameObject[] m_icons;
	public Button m_playBtn;

	public TextMesh m_titleText;
	public TextMesh m_msgText;
	public TextMesh m_msgText2;
	public TextMesh m_msgTextFooter;

	// Use this for initialization
	void Start ()
	{
		ObsatixLogger.Log ("MachineUnlockPopup :: Start");
	}

	/// <summary>
	/// Only the matching icon stays active; an out-of-range index hides all of them.
	/// </summary>
	public void ShowIcon(int iconIndex)
	{
		for (int i = 0; i < m_icons.Length; i++) 
		{
			if(i == iconIndex) 
			{
				m_icons[i].SetActive(true);
			}
			else 
			{
				m_icons[i].SetActive(false);
			}
		}
	}

	void OnEnable()
	{
		// Runs ResetBtn about one frame's time later instead of during OnEnable.
		Invoke ("ResetBtn", Time.deltaTime);
	}

	void OnPlayClick()
	{
		ObsatixLogger.Log ("MachineUnlockPopup :: OnPlayClick");
		if (null != GameController.Instance && null != GameController.Instance.GameRefObject)
		{
			ObsatixLogger.Log ("MachineUnlockPopup :: OnPlayClick :: send message to Game Ref");
			GameController.Instance.GameRefObject.SendMessage ("ThemePlayNowClick");
		}
	}

	void ResetBtn()
	{
		if(null != m_playBtn && m_playBtn.gameObject.activeSelf) 
		{
			ObsatixLogger.Log("MachineUnlockPopup :: ResetBtn");
			m_playBtn.gameObject.SendMessage("Reset");
		}
	}

	public void UpdateText(string title, string msg, string msg2)
	{
		m_titleText.text = title;
		m_msgText.text = msg;

		// A null or empty msg2 hides the second line.
		if(!string.IsNullOrEmpty(msg2))
		{
			m_msgText2.gameObject.SetActive(true);
			m_msgText2.text = msg2;
		}
		else
		{
			m_msgText2.gameObject.SetActive(false);
		}

		m_msgTextFooter.text = "Higher Bets! Bigger Jackpots!";
	}
}
