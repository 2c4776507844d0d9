/*
 * Builds and runs the earn-candy popup. ShowEarnCandyPopup instantiates the popup prefab, wires
 * the close button and the named offer rows under the scroll container to click handlers, fills
 * their reward text from ConfigManager, and logs an analytics event. While the popup is open, a
 * Chartboost reward-video cached handler stays subscribed so the video row can be re-enabled when
 * a video arrives. CloseEarnCandyPopup removes that handler and destroys the popup. Each Process
 * method switches one row between active and greyed (a "BGOff" overlay shown and its Button
 * disabled), and the handlers re-run it after a successful action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ChartboostSDK;

public partial class SlotGame : MonoBehaviour  
{
	public enum SpinState
	{
		None,
		Spining,
		Stopped, 
		Initialising,
	}
	
	/// <summary>
	/// The single popup instance. ShowEarnCandyPopup sets it, and every Process method reads it and
	/// does nothing while it is null.
	/// </summary>
	private GameObject m_currentEarnCandyPopup = null;
	public void ShowEarnCandyPopup(string feature)
	{
		ForceCloseUserTriggeredOpenPopup(false);
		EnablePopup(PopUpType.EarnCandy);
		
		GameObject earnCandyPopup = Resources.Load("PopupPrefabs/EarnCandyPopup") as GameObject; 
		m_currentEarnCandyPopup = GameObject.Instantiate (earnCandyPopup,Vector3.zero, Quaternion.identity) as GameObject;
		
		// Setup close button
		Transform traCloseButton = m_currentEarnCandyPopup.transform.Find("Canvas/CloseButton");
		Button newBtn = traCloseButton.GetComponent<Button>();
		newBtn.m_onClickGO = gameObject;
		
		// This must stay paired with the removal in CloseEarnCandyPopup. It is subscribed before
		// ProcessWatchVideoButton, which may start caching a video whose completion this handler
		// then reports.
		ChartBoostManager.Instance.OnRewardVideoCached += OnCBRewardVideoCached;
		
		// These calls must come after m_currentEarnCandyPopup is assigned; otherwise each one
		// finds it null and leaves its row untouched.
		ProcessWatchVideoButton();
		ProcessFBLikeButton();
		ProcessTwFollowButton();
		ProcessRateUsButton();
		
		// To ensure that popup does not go beyond visible screen
		Hashtable iTweenProperties = new Hashtable();
		// Only the y key is given, so the tween moves the popup to y = 0 over 0.5 seconds with a
		// bounce and leaves x and z as instantiated.
		Vector3 finalPlace = Vector3.zero;
		iTweenProperties.Add("y",finalPlace.y);
		iTweenProperties.Add("easetype", iTween.EaseType.easeOutBounce);
		iTweenProperties.Add("time", 0.5f);
		iTween.MoveTo(m_currentEarnCandyPopup, iTweenProperties);
		
		// Attach Dynamic Events
		Transform EarnCandyOfferWallButton;
		Transform EarnCandyWatchVideoButton;
		Transform EarnCandyInviteFriendsButton;
		Transform EarnCandyFBLikeButton;
		Transform EarnCandyRateUsButton;
		Transform EarnCandyTwitterButton;
		
		Transform _content = m_currentEarnCandyPopup.transform.Find("Canvas/ContentPanel/ScrollArea/ScrollContainer");
		// Rows are matched by child name. A child with any other name gets no listener and no
		// text. Listeners go onto the freshly instantiated copy, so they do not pile up across
		// openings.
		foreach (Transform _child in _content)
		{						
			switch (_child.name)
			{
			case "OfferWall":				
				EarnCandyOfferWallButton = _child;
				EarnCandyOfferWallButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
		             () => {
						 	OnEarnCandyFyberBtnClick("EarnCandyPopup");
					 });				
				break;
			case "RewardedVideo":
				EarnCandyWatchVideoButton = _child;
				EarnCandyWatchVideoButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
		             () => {
						 	OnEarnCandyWatchVideoBtnClick();
					 });		
				// The "Discription/..." paths must match the prefab's hierarchy exactly. If Find
				// returns null, the following GetComponent call throws.
				Transform EarnCandyWatchVideoRewAmt = _child.Find("Discription/Text");
				EarnCandyWatchVideoRewAmt.GetComponent<Text>().text = string.Format("Earn {0}", ConfigManager.Instance.GetWatchVideoRewardAmount());
				break;
			case "InviteFriends":
				EarnCandyInviteFriendsButton = _child;
				EarnCandyInviteFriendsButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
		             () => {
						 	// The lambda captures the feature argument, so an invite share reports
						 	// the placement that opened this popup.
						 	OnEarnCandyInviteFriendClick(feature);
					 });		
				Transform EarnCandyInviteFriendRewAmt = _child.Find("Discription/TextL");
				EarnCandyInviteFriendRewAmt.GetComponent<Text>().text = string.Format("{0}", ConfigManager.Instance.GetShareSourceRewardAmount());
				
				Transform EarnCandyInviteFriendTitle = _child.Find("Discription/TextR");
				EarnCandyInviteFriendTitle.GetComponent<Text>().text = "Per Download";
				break;
			case "RateUs":
				EarnCandyRateUsButton = _child;
				EarnCandyRateUsButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
		             () => {
						 	OnEarnCandyRateUsClick();
					 });	
				
				Transform EarnCandyRateUsRewAmt = _child.Find("Discription/TextL");
				EarnCandyRateUsRewAmt.GetComponent<Text>().text = string.Format("Get {0}", ConfigManager.Instance.GetRateUsRewardAmount());
				
				Transform EarnCandyRateUsTitle = _child.Find("Discription/TextR");
				EarnCandyRateUsTitle.GetComponent<Text>().text = "Instantly!";
				break;
			case "Facebook":
				EarnCandyFBLikeButton = _child;
				EarnCandyFBLikeButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
		             () => {
						 	OnEarnCandyFBLikeClick();
					 });		
				
				Transform EarnCandyFBLikeTitle = _child.Find("Discription/TextL");
				EarnCandyFBLikeTitle.GetComponent<Text>().text = string.Format("Get {0}", ConfigManager.Instance.GetFBLikeRewardAmount());
				
				Transform EarnCandyFBLikeTitle1 = _child.Find("Discription/TextR");
				EarnCandyFBLikeTitle1.GetComponent<Text>().text = "Now!";
				break;
			case "Twitter":
				EarnCandyTwitterButton = _child;
				EarnCandyTwitterButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
		             () => {
						 	OnEarnCandyTwitterClick();
					 });			
				
				Transform EarnCandyTwitterLikeTitle = _child.Find("Discription/TextL");
				EarnCandyTwitterLikeTitle.GetComponent<Text>().text = string.Format("Get {0}", ConfigManager.Instance.GetTWFollowRewardAmount());
				
				Transform EarnCandyTwitterLikeTitle1 = _child.Find("Discription/TextR");
				EarnCandyTwitterLikeTitle1.GetComponent<Text>().text = "Now!";
				break;
			}
		}
		
		// Log Flurry/Analytics Event
		Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Placement", feature);
        // Flurry is logged unconditionally, while Google Analytics is logged only when both the
        // manager and its tracker exist.
        Flurry.logEvent ("Earn Candy Popup", flurryParams);
		
		if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Earn Candy Popup")
                                               .SetEventAction(string.Format("Earn Candy Popup - {0}", feature)));
        }
	}
	
	private void CloseEarnCandyPopup()
	{
		// ClearPopup resets the popup state before the instance is destroyed; the null check
		// allows a close when no popup was created.
		ClearPopup();
		
		if (m_currentEarnCandyPopup != null)
		{
			Destroy(m_currentEarnCandyPopup);
		}
		
		// Removing the handler stops later cache events from calling ProcessWatchVideoButton
		// against a closed popup.
		ChartBoostManager.Instance.OnRewardVideoCached -= OnCBRewardVideoCached;
	}
	
	private void OnCBRewardVideoCached(CBLocation location)
	{
		// Only the default location matters, because that is the only location this popup caches
		// and shows.
		if (location == CBLocation.Default)
		{
			ProcessWatchVideoButton();
		}
	}
	
	/// <summary>
	/// When no video is ready, this both requests caching and greys the row. When the cache
	/// finishes, OnCBRewardVideoCached calls it again and the row turns active. If
	/// ChartBoostManager.Instance is null, the row stays greyed.
	/// </summary>
	private void ProcessWatchVideoButton()
	{
		bool isVideoAvailable = false;
		
		if (null != ChartBoostManager.Instance)
		{
			if (ChartBoostManager.Instance.HasRewardedVideo(CBLocation.Default))
			{
				isVideoAvailable = true;
			}
			else
			{
				ChartBoostManager.Instance.CacheRewardVideo(CBLocation.Default);
			}
		}
		
		if (m_currentEarnCandyPopup != null)
		{
			Transform watchVideo = m_currentEarnCandyPopup.transform.Find("Canvas/ContentPanel/ScrollArea/ScrollContainer/RewardedVideo");
			GameObject WatchVideoGO = watchVideo.gameObject;
			
			if(isVideoAvailable)
			{
				WatchVideoGO.transform.FindChild("BGOff").gameObject.SetActive(false);
				WatchVideoGO.GetComponent<UnityEngine.UI.Button>().enabled = true;
			}
			else
			{
				WatchVideoGO.transform.FindChild("BGOff").gameObject.SetActive(true);
				WatchVideoGO.GetComponent<UnityEngine.UI.Button>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// This uses the same active/greyed toggle as the video row, gated on CanShowFBBanner.
	/// </summary>
	private void ProcessFBLikeButton()
	{
		if (m_currentEarnCandyPopup != null)
		{
			Transform fbLikeBroadcast = m_currentEarnCandyPopup.transform.Find("Canvas/ContentPanel/ScrollArea/ScrollContainer/Facebook");
			GameObject fbLikeBroadCastGO = fbLikeBroadcast.gameObject;
			
			if(GameController.Instance.CanShowFBBanner())
			{
				fbLikeBroadCastGO.transform.FindChild("BGOff").gameObject.SetActive(false);
				fbLikeBroadCastGO.GetComponent<UnityEngine.UI.Button>().enabled = true;
			}
			else
			{
				fbLikeBroadCastGO.transform.FindChild("BGOff").gameObject.SetActive(true);
				fbLikeBroadCastGO.GetComponent<UnityEngine.UI.Button>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// This uses the same toggle, gated on CanShowTwitterBanner.
	/// </summary>
	private void ProcessTwFollowButton()
	{
		if (m_currentEarnCandyPopup != null)
		{
			Transform twFollowBroadcast = m_currentEarnCandyPopup.transform.Find("Canvas/ContentPanel/ScrollArea/ScrollContainer/Twitter");
			GameObject twFollowBroadCastGO = twFollowBroadcast.gameObject;
			
			if(GameController.Instance.CanShowTwitterBanner())
			{
				twFollowBroadCastGO.transform.FindChild("BGOff").gameObject.SetActive(false);
				twFollowBroadCastGO.GetComponent<UnityEngine.UI.Button>().enabled = true;
			}
			else
			{
				twFollowBroadCastGO.transform.FindChild("BGOff").gameObject.SetActive(true);
				twFollowBroadCastGO.GetComponent<UnityEngine.UI.Button>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// This uses the same toggle, gated on CanShowRateDialog. OnEarnCandyRateUsClick calls it again
	/// so the row reflects the state after rating.
	/// </summary>
	private void ProcessRateUsButton()
	{
		if (m_currentEarnCandyPopup != null)
		{
			Transform rateUs = m_currentEarnCandyPopup.transform.Find("Canvas/ContentPanel/ScrollArea/ScrollContainer/RateUs");
			GameObject RateUsGO = rateUs.gameObject;
			
			if(GameController.Instance.CanShowRateDialog())
			{
				RateUsGO.transform.FindChild("BGOff").gameObject.SetActive(false);
				RateUsGO.GetComponent<UnityEngine.UI.Button>().enabled = true;
			}
			else
			{
				RateUsGO.transform.FindChild("BGOff").gameObject.SetActive(true);
				RateUsGO.GetComponent<UnityEngine.UI.Button>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// All row clicks share the "Earn Candy Popup Events" category. The event name goes into the
	/// Flurry parameters and into the GA action, with the GA label fixed to "EarnCandyPopup".
	/// </summary>
	private void LogEarnCandyAnalyticsEvent(string eventName)
	{
		// Log Flurry/Analytics Event
		Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Event", eventName);
        Flurry.logEvent ("Earn Candy Popup Events", flurryParams);
		
		if (null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics)
        {
            GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Earn Candy Popup Events")
                                               .SetEventAction(eventName).SetEventLabel("EarnCandyPopup"));
        }
	}
	
	public void OnEarnCandyFyberBtnClick(string Location)
	{
		AudioManager.Instance.PlaySfx(AudioManager.SfxFile.ButtonPress);
		
		// The analytics event is logged only when ShowFyberOfferWall reports that the offer wall
		// was shown.
		if (D88Utils.ShowFyberOfferWall())
		{
			LogEarnCandyAnalyticsEvent("Offerwal-Fyber");
		}
	}
	
	public void OnEarnCandyWatchVideoBtnClick()
	{
		AudioManager.Instance.PlaySfx(AudioManager.SfxFile.ButtonPress);
		
		// The click is logged even if no video actually plays; the button is only enabled after
		// HasRewardedVideo returned true.
		ChartBoostManager.Instance.ShowRewardVideo(CBLocation.Default);
		
		LogEarnCandyAnalyticsEvent("WatchVideo");
	}
	
	private void OnEarnCandyInviteFriendClick(string feature)
	{
		AudioManager.Instance.PlaySfx(AudioManager.SfxFile.ButtonPress);
		
		// With a target reward of 100 and a source reward of 50, the text reads "...get 100 Candy
		// absolutely FREE! Get 50 for each share!".
		string shareDescription = string.Format("Checkout Carnival Slots! " +
			"Download using my link to get {0} Candy absolutely FREE! " + 
			"Get {1} for each share!", 
			ConfigManager.Instance.GetShareTargetRewardAmount(), 
			ConfigManager.Instance.GetShareSourceRewardAmount()
			);
		
		// Without a BranchManager no link is shared, but the InviteFriend event below is still
		// logged.
		if (BranchManager.Instance != null)
		{
			BranchManager.Instance.ShareLink (feature , true, false, "Carnival Slots Free Candy From a Friend!", shareDescription, string.Empty);
		}

		LogEarnCandyAnalyticsEvent("InviteFriend");
	}
	
	private void OnEarnCandyRateUsClick()
	{
		AudioManager.Instance.PlaySfx(AudioManager.SfxFile.ButtonPress);

		// The row is refreshed and the event logged only on success, so a failed attempt leaves
		// the row as it was.
		if (D88Utils.HandleRateGame())
		{
			ProcessRateUsButton();
			
			LogEarnCandyAnalyticsEvent("RateGame");
		}
	}
	
	private void OnEarnCandyFBLikeClick()
	{
		AudioManager.Instance.PlaySfx(AudioManager.SfxFile.ButtonPress);
		
		// After the Facebook link opens, ProcessFBLikeButton re-checks CanShowFBBanner so the row
		// can grey out.
		if (D88Utils.OpenFBLink())
		{
			ProcessFBLikeButton();
			
			LogEarnCandyAnalyticsEvent("FBLike");
		}
	}
	
	private void OnEarnCandyTwitterClick()
	{
		AudioManager.Instance.PlaySfx(AudioManager.SfxFile.ButtonPress);
		
		// After the Twitter link opens, ProcessTwFollowButton re-checks CanShowTwitterBanner so
		// the row can grey out.
		if (D88Utils.OpenTwitterLink())
		{
			ProcessTwFollowButton();
			
			LogEarnCandyAnalyticsEvent("TwitterFollow");
		}
	}
	
	public void OnShowPotOGoldPopup()
	{
		// Unlike ShowEarnCandyPopup, which passes false, both jackpot popups pass true here. No
		// prefab is created; EnablePopup selects the popup by type.
		ForceCloseUserTriggeredOpenPopup(true);
		EnablePopup(PopUpType.PotOGoldPayout);
	}
	
	public void OnClosePotOGoldPopup()
	{
		// Closing only clears the popup state. Nothing is destroyed, because the matching show
		// method created no instance.
		ClearPopup();
	}
	
	public void OnShowNewYearJackpotPopup()
	{
		ForceCloseUserTriggeredOpenPopup(true);
		EnablePopup(PopUpType.NewYearBallPopup);
	}
	
	public void OnCloseNewYearJackpotPopup()
	{
		ClearPopup();
	}
}
