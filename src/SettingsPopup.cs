/*
 * Drives a settings popup. Start syncs the "off" indicator objects with the audio, notification
 * and SessionM managers. Each click handler flips one setting, updates its indicator and logs to
 * Flurry, and also to Google Analytics under the Menu category when that is present. Restore
 * purchases disables its button and shows a loading rotator through the ShowHideRotator coroutine.
 * The coroutine is started and stopped by name so that OnRestoreCompletediOS can cancel it, and
 * either path re-enables the button and sends OnSettingsClick to the game's reference object.
 */
using UnityEngine;
using System.Collections;

public class SettingsPopup : MonoBehaviour 
{
	public GameObject m_musicOff;
	public GameObject m_soundOff;
	public GameObject m_notifOff;

	public GameObject m_sessionMOff;

	public GameObject m_restoreBtn;
	public GameObject m_loadingRotator;
		
	void Start()
	{
		m_musicOff.SetActive (AudioManager.Instance.MusicMuteStatus);
		m_soundOff.SetActive (AudioManager.Instance.SFXMuteStatus);

		// The notification and SessionM managers may be absent, and then their indicators keep
		// whatever state the scene gave them.
		if(null != NotificationManager.Instance)
		{
			m_notifOff.SetActive(!NotificationManager.Instance.IsLocalNotificationsEnabled);		
		}

		if(null != SessionMManager.Instance)
		{
			// take the menu DLG away from Unity scope and handle that through
			// appropriate k (the SessionMManager!) so we can keep a single
			// interface to interact with the DLG on both UPDATE and USER toggle
			m_sessionMOff.SetActive(!SessionMManager.Instance.IsSessionMActive());
		}
	}

	void OnMusicClick()
	{
		// bOn means muted: the new mute state is the inverse of the current one, and the "off"
		// indicator shows while muted.
		bool bOn = !AudioManager.Instance.MusicMuteStatus;
		AudioManager.Instance.MuteMusic (bOn);
		m_musicOff.SetActive (bOn);

		string strValue = "Music On";
		if(bOn)
		{
			strValue = "Music Off";
		}
		Flurry.logEvent(strValue);
		if(
			null != GAManager.Instance && 
			null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
			                                              .SetEventCategory("Menu")
			                                              .SetEventAction(strValue));
		}		
	}

	void OnSoundClick()
	{
		bool bOn = !AudioManager.Instance.SFXMuteStatus;
		AudioManager.Instance.MuteSFX (bOn);
		m_soundOff.SetActive (bOn);

		string strValue = "Sound On";
		if(bOn)
		{
			strValue = "Sound Off";
		}
		Flurry.logEvent(strValue);
		if(
			null != GAManager.Instance && 
			null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
			                                              .SetEventCategory("Menu")
			                                              .SetEventAction(strValue));
		}
	}

	void OnNotificationsClick()
	{
		// If the manager is missing, bOn stays false and the event is still logged.
		bool bOn = false;
		if(null != NotificationManager.Instance)
		{
			// bCurrStatus holds the new enabled state, the inverse of the current one, so the
			// indicator is shown only when notifications end up disabled.
			bool bCurrStatus = !NotificationManager.Instance.IsLocalNotificationsEnabled;

			NotificationManager.Instance.EnableNotifications(bCurrStatus);
			m_notifOff.SetActive (!bCurrStatus);

			bOn = NotificationManager.Instance.IsLocalNotificationsEnabled;
		}

		string strValue = "Notifications On";
		if(bOn)
		{
			strValue = "Notifications Off";
		}
		Flurry.logEvent(strValue);
		if(
			null != GAManager.Instance && 
			null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
			                                              .SetEventCategory("Menu")
			                                              .SetEventAction(strValue));
		}
	}

	void OnMPointsClick()
	{
		bool bOn = false;
		if(null != SessionMManager.Instance)
		{
			// submission is enabled by default... set it off if it is on
			bool bCurrStatus = SessionMManager.Instance.IsSessionMActive();

			// emit the event to change state of session-M
			SessionMManager.Instance.SetSessionMUserSetting(!bCurrStatus);

			// set the button visual
			m_sessionMOff.SetActive(bCurrStatus);

			// bOn holds the SessionM state that was just requested.
			bOn = !bCurrStatus;
		}

		string strValue = "Menu - SessionM On"; // default
		if(bOn)
		{
			strValue = "Menu - SessionM Off";
		}

		Flurry.logEvent(strValue);
		if(
			null != GAManager.Instance && 
			null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
			                                              .SetEventCategory("Menu")
			                                              .SetEventAction(strValue));
		}
	}

	void HandleSubMenuClose() 
	{
		// This acts only while the rotator is active: closing the submenu mid-restore hides the
		// rotator and re-enables the restore button, and otherwise nothing changes.
		if(null != m_loadingRotator && m_loadingRotator.activeInHierarchy)
		{
			m_loadingRotator.SetActive(false);
			m_restoreBtn.GetComponent<New_ButtonLogic>().EnableButton();
		}
	}

	void OnRestorePurchaseClick()
	{
		ObsatixLogger.Log("SettingsPopup::OnRestorePurchaseClick called");
		// The coroutine is started by its name string so that StopCoroutine("ShowHideRotator") in
		// OnRestoreCompletediOS can stop it, since a stop by name only matches a start by name.
		StartCoroutine("ShowHideRotator");
		StoreManager.Instance.RestorePurchases();

		string strValue = "Restore Purchases Btn Clicked";
		Flurry.logEvent(strValue);
		if(
			null != GAManager.Instance && 
			null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder()
			                                              .SetEventCategory("Menu")
			                                              .SetEventAction(strValue));
		}
	}

	public void OnRestoreCompletediOS(bool bSuccess)
	{
		// Stopping the timed rotator first keeps it from later re-enabling the button or sending
		// OnSettingsClick a second time.
		StopCoroutine("ShowHideRotator");
		m_loadingRotator.SetActive (false);
		m_restoreBtn.GetComponent<New_ButtonLogic>().EnableButton();
		GameController.Instance.GameRefObject.SendMessage("OnSettingsClick");
	}

	IEnumerator ShowHideRotator()
	{
		float delay = 1;
		yield return new WaitForEndOfFrame();

		m_restoreBtn.GetComponent<New_ButtonLogic>().DisableButton();
		m_loadingRotator.SetActive (true);
		// After one second the rotator hides and the button re-enables, whether or not the restore
		// has finished.
		yield return new WaitForSeconds(delay);
		m_loadingRotator.SetActive (false);
		m_restoreBtn.GetComponent<New_ButtonLogic>().EnableButton();
		GameController.Instance.GameRefObject.SendMessage("OnSettingsClick");
	}
}
