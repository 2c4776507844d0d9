using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.IO;

/// <summary>
/// Start screen flow: wait for config, auto sign-in returning Google Play users or show sign-in
/// choices, sync player data, then load "SlotGame".
/// </summary>
public class SplashScreen : MonoBehaviour 
{
	#region private_fileds
	public GameObject m_splashLoginGO ;
	public GameObject m_loginOverlayGO;
	public GameObject m_loading;
	public GameObject m_GPLoginBtnGO;
	public GameObject m_LaterBtnGO;
	public GameObject m_PromoMsgGO;
	public GameObject m_d88LogoGO;
	public GameObject m_genericPopupGO;
	private GenericPopup m_genericPopup;
	public GameObject m_popupOverlayGO;
	public GameObject m_LoadingStatusTextGO;
	private String SCENE_NAME_SPLASHSCREEN = "SplashScreen";
	#endregion
	void Start()
	{
		ObsatixLogger.Log("SplashScreen Start :: Going to Wait for 1 secs & CheckForConfigAndLoad " + Time.time);
		// Config polling begins after one second and then repeats every 0.2 s until the fetch is
		// done.
		Invoke ("CheckForConfigAndLoad", 1.0f);

		//cached the generic popupBase
		m_genericPopup = m_genericPopupGO.GetComponent<GenericPopup>();
		if(null == m_genericPopup)
		{
			ObsatixLogger.LogError("SplashScreen Start :: Generic popup not found");
		}
		else
		{
			//set the popup base to in-active
			m_genericPopupGO.SetActive(false);
		}

		//Subscribe for Google play services login event
		GPServicesManager.Instance.OnGPSLoginComplete += OnGPSLoginComplete; 
			
		// Handlers are added every time Start runs; the login event is removed only in
		// LoadSlotGame before the scene changes.
		m_GPLoginBtnGO.GetComponent<Button>().OnClick += OnSignInClick;
		m_LaterBtnGO.GetComponent<Button>().OnClick += OnSignInLaterClick;

		Flurry.logEvent ("Splash Screen");
	}

	private void CheckForConfigAndLoad()
	{
		ObsatixLogger.Log("SplashScreen::CheckForConfigAndLoad() called. Checking isConfigFetchComplete " + Time.time);
		
		m_loading.SetActive (true);
		m_LoadingStatusTextGO.GetComponent<TextMesh>().text = "Loading Game ...";
		bool bConfigReady = ConfigManager.Instance.IsConfigFetchComplete();
		if (bConfigReady)
		{
			ObsatixLogger.Log("SplashScreen::CheckForConfigAndLoad() bConfigReady = true. Loading Game..... " + Time.time);

			//Request ad so that its loaded and stored in memory before slot game is loaded
			ObsatixLogger.Log("SplashScreen CheckForConfigAndLoad(). Calling AdsManager.Instance.RequestLaunchInterstitialAd " + Time.time);
			// Requested here so the ad can load while sign-in and sync run.
			AdsManager.Instance.RequestLaunchAd();
			
			if(GPServicesManager.Instance.IsPreviousGPSLoginSuccessful())
			{
				//user is already logged in
				//start loading game for established users
				ObsatixLogger.Log("SplashScreen::CheckForConfigAndLoad::ANDROID User already logged in. Auto Sign In & Load main game");
				InitiateGPSLoginWithDelay(); 
			}
			else
			{
				//show the sign-in options for not logged in users
				m_loading.SetActive(false);
				m_LoadingStatusTextGO.GetComponent<TextMesh>().text = string.Empty;
				m_d88LogoGO.GetComponent<Renderer>().enabled = false;
				m_splashLoginGO.SetActive(true);
				DisplayPromoMessage();
				ObsatixLogger.Log("SplashScreen::CheckForConfigAndLoad:: User is not logged in,showing splash login prefab by calling Call wait from splashcrennmanager class");
			}
		}
		else
		{
			ObsatixLogger.Log("SplashScreen::CheckForConfigAndLoad - bConfigReady FALSE. Wait 1sec " + Time.time);
			//check after some time. Reduced to 200ms to improve loading time
			Invoke ("CheckForConfigAndLoad", 0.2f);
		}
	}
	
	/// <summary>
	/// delay lets a toast or status message stay on screen before the scene switch. The login event
	/// is removed first so a late callback cannot start another load.
	/// </summary>
	IEnumerator LoadSlotGame(float delay)
	{
		//wait atleast for a duration prior sign-in as some UI messages need to be shown
		if(delay > 0f)
			yield return new WaitForSeconds(delay);
		
		m_loading.SetActive(true);
		m_LoadingStatusTextGO.GetComponent<TextMesh>().text = "Loading Game ...";

		if(null != SessionMManager.Instance)
		{
			SessionMManager.Instance.CheckAndEnableSessionM();
			SessionMManager.Instance.LogAction("visit");
		}

		yield return new WaitForSeconds(0.3f);
		//unsubscribe to GP Login Completion event before loading new scene
		GPServicesManager.Instance.OnGPSLoginComplete -= OnGPSLoginComplete; 
		// Set before LoadLevel so GameController can react to it once the game scene opens.
		GameController.Instance.m_bTriggerLaunchAd = true;
		Application.LoadLevel ("SlotGame");
	}

	private void InitiateGPSLoginWithDelay()
	{
		m_loading.SetActive(true);
		m_LoadingStatusTextGO.GetComponent<TextMesh>().text = "Signing In ...";
		// The short wait lets "Signing In ..." be drawn before the login call.
		Invoke ("InitiateGPSLogin", 0.2f);
	}

	private void InitiateGPSLogin()
	{
		GPServicesManager.Instance.Login();
	}

	private void OnGPSLoginComplete(bool bSuccess)
	{
		//Callback for GPS Login. SplashScreen would be triggering this with the event subscription
		ObsatixLogger.Log("SplashScreen::OnGPSLoginComplete Login Flow is complete (success/fail/timeout). Load Slot Game .....");
		float loadDelay = 0f;
		// The sync path is taken if login reported failure but the player is still logged in.
		if(!bSuccess && !GPServicesManager.Instance.IsLoggedIn)
		{
			Toast.GetInstance.ShowToast("Sign-in Failed! Try again later", 0.2f, 1.5f, 1.5f);
			m_LoadingStatusTextGO.GetComponent<TextMesh>().text = "Sign-in Failed!";
			loadDelay = 0.4f;
			StartCoroutine(LoadSlotGame(loadDelay));
		}
		else
		{
			//Sync local player data to cloud and vice versa
			m_loading.SetActive(true);
			m_LoadingStatusTextGO.GetComponent<TextMesh>().text = "Syncing Scores ...";
			Invoke ("InitiateDataSync", 0.2f);
		}
	}

	private void InitiateDataSync()
	{
		//Callback will be OnPlayerDataSyncCompleted
		PlayerDataSyncManager.Instance.OnSyncCompleted = OnPlayerDataSyncCompleted;
		PlayerDataSyncManager.Instance.CheckAndSyncPlayerData();
		
		// A quit popup opened during the wait is closed, since sync has started.
		if (m_genericPopup.isActiveAndEnabled)
		{
			ObsatixLogger.Log("InitiateDataSync - Closing Quit Popup");
			m_popupOverlayGO.SetActive (false);
			m_genericPopup.ClosePopup ();
		}
	}

	private void OnPlayerDataSyncCompleted(bool bSuccess, DataSyncError errorCode)
	{
		//local data merged with cloud data or user is unregistered
		//proceed to Load the game
		float loadDelay = 0f;
		// A failure with NoError gives no toast; the game loads in every case.
		if (!bSuccess && errorCode != DataSyncError.NoError)
		{
			Toast.GetInstance.ShowToast(D88Utils.GetDataSyncErrorMsg(errorCode), 0.3f, 2f, 2f);
			loadDelay = 0.7f;
		}
		StartCoroutine(LoadSlotGame(loadDelay));

	}

	private bool CanShowQuitPopup()
	{
		bool bVal = true;
		// Quit is refused while login or data fetch is running, so those callbacks are not cut
		// off.
		if(GPServicesManager.Instance.IsLoginInProgress || PlayerDataSyncManager.Instance.IsFetchInProgress)
		{
			bVal = false; //user should wait till login process is complete
		}
		return bVal;
	}

	void Update()
	{
		//pulse the sign-in text's color
		Color col = m_LoadingStatusTextGO.GetComponent<TextMesh>().color;
		// PingPong over 0.5 adds 0.5, so alpha swings between 0.5 and 1 once a second.
		m_LoadingStatusTextGO.GetComponent<TextMesh>().color = new Color(col.r, col.g, col.b, Mathf.PingPong(Time.time, 0.5f) + 0.5f);

		//check for back key
		if(GameController.Instance.IsBackClicked)
		{
			//toggle bool as we have read it here
			GameController.Instance.IsBackClicked = false;
			
			//show popup only if login is not in progress
			if(CanShowQuitPopup())
			{
				//disable sign-in buttons
				DisableButtons();

				ObsatixLogger.Log("SplashScreen back btn clicked");
				m_popupOverlayGO.SetActive (true);
				string quitMessage = "Aww! You haven't even started!\nFantastic fun awaits you inside!" + "\n<size=70>" + "Quit Now?" + "</size>";
				m_genericPopup.ShowPopupWithtwoBtns(gameObject, "QUIT", quitMessage, "NO", "YES", "OnQuitNoClick", "OnQuitYesClick", GenericPopup.Theme.Theme3);
				Dictionary<string, string> flurryParams = new Dictionary<string, string>();
				flurryParams.Add("EventName", "Quit Dialog Displayed");
				Flurry.logEvent("Quit-Splash Events", flurryParams);
			}
			else
			{
				Toast.GetInstance.ShowToast("Signing In... Try Later!", 0.5f, 2f, 2f);
			}
		}
	}
	void OnQuitYesClick()
	{
		Dictionary<string, string> flurryParams = new Dictionary<string, string>();
		flurryParams.Add("EventName", "Quit-Yes");
		Flurry.logEvent("Quit-Splash Events", flurryParams);

		Application.Quit();
	}
	void OnQuitNoClick()
	{
		Dictionary<string, string> flurryParams = new Dictionary<string, string>();
		flurryParams.Add("EventName", "Quit-No");
		Flurry.logEvent("Quit-Splash Events", flurryParams);

		//enable sign-in buttons
		EnableButtons();

		m_popupOverlayGO.SetActive (false);
		m_genericPopup.ClosePopup ();
	}

	void DisplayPromoMessage()
	{
		for (int i = 0; i < m_PromoMsgGO.transform.childCount; i++) 
		{
			// On later launches only "PromoMsg_2ndLaunch" is shown; otherwise every other child is
			// shown and "Coin_Value" gets the starting balance.
			if(GameSaveManager.Instance.WelcomeScreenShowed==1)
			{
				if(m_PromoMsgGO.transform.GetChild(i).name == "PromoMsg_2ndLaunch")
					m_PromoMsgGO.transform.GetChild(i).gameObject.SetActive(true);
				else
					m_PromoMsgGO.transform.GetChild(i).gameObject.SetActive(false);
			}
			else
			{
				if(m_PromoMsgGO.transform.GetChild(i).name == "PromoMsg_2ndLaunch")
				{
					m_PromoMsgGO.transform.GetChild(i).gameObject.SetActive(false);
				}
				else
				{
					if(m_PromoMsgGO.transform.GetChild(i).name == "Coin_Value" )
					{
						m_PromoMsgGO.transform.GetChild(i).gameObject.GetComponent<TextMesh>().text= D88Utils.GetFormattedCurrency(ConfigManager.Instance.StartingBalance);
					}
					m_PromoMsgGO.transform.GetChild(i).gameObject.SetActive(true);
				}
			}
			
			// "BG" is shown in both cases.
			if(m_PromoMsgGO.transform.GetChild(i).name == "BG")
				m_PromoMsgGO.transform.GetChild(i).gameObject.SetActive(true);
		}
	}
	
	void OnLevelWasLoaded(int level) 
	{
		// This object is destroyed on any scene but the start screen.
		if(String.Compare(Application.loadedLevelName, SCENE_NAME_SPLASHSCREEN, StringComparison.InvariantCulture) != 0)
			Destroy(gameObject);
	}


	//Button event - sign in clicked - show overlay only if search for internet is successful
	void OnSignInClick()
	{
		//show overlay - scale down to bottom effect
		DisableButtons();
		HideLoginOverlay();

		//ANDROID:
		//pass the call to native plugin to start its login flow
		//the start call to load the slot game would be received by callback
		ObsatixLogger.Log("SplashScreen::OnSignInClick::ANDROID: calling GPServicesManager::Login");
		InitiateGPSLoginWithDelay();
		
		Dictionary<string, string> flurryParams = new Dictionary<string, string>();
		flurryParams.Add("EventName", "SignInBtn-Splash");
		Flurry.logEvent("GPS Login Events", flurryParams);
	}
	
	//Button event - sign in later clicked - load the app
	void OnSignInLaterClick()
	{
		Dictionary<string, string> flurryParams = new Dictionary<string, string>();
		flurryParams.Add("EventName", "SignLater-Splash");
		Flurry.logEvent("GPS Login Events", flurryParams);

		DisableButtons();
		HideLoginOverlay();
		
		//load app
		StartCoroutine(LoadSlotGame(0.1f));
	}
	
	/// <summary>
	/// Checking runs on the main thread; IsConnectedToInternet blocks for up to its timeout.
	/// </summary>
	IEnumerator CheckForInternetAndSignIn(bool bAutoSignIn=false)
	{
		//show initial login UI
		m_loading.SetActive(true);
		m_LoadingStatusTextGO.GetComponent<TextMesh>().text = "Checking Internet ...";
		
		//wait for a sec to show the message on screen. This also a chance to give time to get ready for internet search 
		yield return new WaitForSeconds(0.2f);
		
		//check internet
		if(IsConnectedToInternet())
		{
			ObsatixLogger.Log("SplashScreen::OnSignInClick::iOS: INTERNET ON. Calling GPServicesManager::Login");
			InitiateGPSLoginWithDelay();
		}
		else
		{
			//inform user of the login failure
			m_LoadingStatusTextGO.GetComponent<TextMesh>().text = "No Internet!";
			if(bAutoSignIn)
			{
				Toast.GetInstance.ShowToast("Online Services Not Available!\nSign-in Later", 0.3f, 1.5f, 2.5f);
				// With auto sign-in the game loads without asking; otherwise a popup lets the
				// player continue.
				StartCoroutine(LoadSlotGame(1.0f));
			}
			else
			{
				m_loading.SetActive(false);
				m_LoadingStatusTextGO.GetComponent<TextMesh>().text = string.Empty;
				m_popupOverlayGO.SetActive(true);
				m_genericPopup.ShowPopup(gameObject, "No Internet!", "Opps! You don't seem to \n be connected to the internet. \n\n Continue to game...", "Ok", "OnNoInternetOkClick", GenericPopup.Theme.Theme3);
			}
		}
	}
	void OnNoInternetOkClick()
	{
		ObsatixLogger.Log ("SplashScreen:Not_Connected to internet,taking user to the game");
		m_genericPopup.ClosePopup();
		m_popupOverlayGO.SetActive(false);
		StartCoroutine(LoadSlotGame(0.0f));
		
	}

	void DisableButtons()
	{
		m_GPLoginBtnGO.GetComponent<Animation>().Stop();
		m_GPLoginBtnGO.GetComponent<Button>().SendMessage("DisableButton", true);

		m_LaterBtnGO.GetComponent<Button>().SendMessage("DisableButton", true);
	}

	void EnableButtons()
	{
		m_GPLoginBtnGO.GetComponent<Animation>().Play();
		m_GPLoginBtnGO.GetComponent<Button>().SendMessage("DisableButton", false);
		
		m_LaterBtnGO.GetComponent<Button>().SendMessage("DisableButton", false);
	}

	void HideLoginOverlay()
	{
		// Uses the default clip's state; state.time at its length with negative speed makes the
		// intro play back at double speed.
		AnimationState state = m_loginOverlayGO.GetComponent<Animation>()[m_loginOverlayGO.GetComponent<Animation>().clip.name];
		if(null != state)	//only play the animation if there is one
		{
			m_loginOverlayGO.GetComponent<Animation> ().Stop();
			state.speed = -2f; //play animation in reverse with this speed
			state.time = state.length; //start from end
			
			//reverse animation playing animation again now will play animation in reverse from current time. -1f speed is played in reverse
			m_loginOverlayGO.GetComponent<Animation>().Play(); 
		}
	}

	/// <summary>
	/// Counts as online only when a 2xx reply holds the marker text within its first 80 characters;
	/// any exception or a timeout (5000 ms by default) gives false.
	/// </summary>
	bool IsConnectedToInternet(String resource = "http://google.com", Int32 timeout = 5000)
	{
		string returnString = System.String.Empty;
		// A simple request to a HTTP resource to check Internet Connectivity
		HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(resource);
		httpReq.Timeout = timeout;
		httpReq.ReadWriteTimeout = timeout;

		try
		{
			using (HttpWebResponse httpresponse = (HttpWebResponse)httpReq.GetResponse())
			{
				bool bResponseSuccess = httpresponse.StatusCode >= HttpStatusCode.OK && httpresponse.StatusCode < (HttpStatusCode)299;
				if (bResponseSuccess)
				{
					using (StreamReader rd = new StreamReader(httpresponse.GetResponseStream()))
					{
						var charbuffer = new char[80];
						// One Read may return fewer than 80 characters; unread slots stay '\0' and
						// are still appended.
						rd.Read(charbuffer, 0, charbuffer.Length);
						foreach (var singlechar in charbuffer)
						{
							returnString += singlechar;
						}
					}
				}
			}
		}
		catch
		{
			returnString = System.String.Empty;
		}

		// Check for the expected page text
		if(returnString.Contains("schema.org/WebPage"))
		{
			return true;
		}

		return false;
	}
}
