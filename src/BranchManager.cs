using UnityEngine;

/// <summary>
/// Deep links and referrals through Branch: starts the Branch session, shares links to the game,
/// redeems the candy credited for referrals, and reports the game's milestone events. Whoever opened
/// the game from a link, or earned referral credit, is announced through onBranchCallback.
/// </summary>
public class BranchManager : MonoBehaviour
{
	private static BranchManager _instance;

	public static BranchManager Instance
	{
		get { return _instance; }
	}

	public delegate void BranchCallback(BranchUniversalObject universalObject, BranchLinkProperties linkProperties);
	public event BranchCallback onBranchCallback;

	// Link metadata read by SlotGame.ShowShareRewardPopup on the invited player's device
	private const string META_IS_SENDER = "IsSender";
	private const string META_SENDER_NAME = "SenderName";
	private const string SHARE_CHANNEL = "share-dialog";

	// Milestone events
	private const string EVENT_FIRST_LAUNCH = "first_launch";
	private const string EVENT_IAP = "purchase";
	private const string EVENT_LOGGED_IN = "gps_logged_in";
	private const string EVENT_WELCOME_BONUS = "welcome_bonus_collected";

	void Awake()
	{
		if (null == _instance)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	void Start()
	{
		Branch.initSession(OnBranchSessionStarted);
	}

	void OnBranchSessionStarted(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string error)
	{
		if (null != error)
		{
			ObsatixLogger.LogError("BranchManager::OnBranchSessionStarted() error: " + error);
			return;
		}
		ObsatixLogger.Log("BranchManager::OnBranchSessionStarted()");
		if (null != onBranchCallback)
		{
			onBranchCallback(universalObject, linkProperties);
		}
	}

	/// <summary>
	/// Makes a Branch link to the game and hands it, with title and description, to the device's
	/// share dialog. An invite link (isInvite) marks its receiver as invited, so both players earn
	/// referral candy; with addSenderName it also carries the sharing player's name. imagePath is a
	/// screenshot to show with the share, or empty.
	/// </summary>
	public void ShareLink(string feature, bool isInvite, bool addSenderName, string title, string description, string imagePath)
	{
		ObsatixLogger.Log("BranchManager::ShareLink() feature=" + feature + " invite=" + isInvite + " image=" + imagePath);

		BranchUniversalObject universalObject = new BranchUniversalObject();
		universalObject.canonicalIdentifier = feature;
		universalObject.title = title;
		universalObject.contentDescription = description;
		if (isInvite)
		{
			universalObject.metadata.Add(META_IS_SENDER, "true");
			if (addSenderName && null != GPServicesManager.Instance && GPServicesManager.Instance.IsLoggedIn
				&& !string.IsNullOrEmpty(GPServicesManager.Instance.GPSDisplayName))
			{
				universalObject.metadata.Add(META_SENDER_NAME, GPServicesManager.Instance.GPSDisplayName);
			}
		}

		BranchLinkProperties linkProperties = new BranchLinkProperties();
		linkProperties.feature = feature;
		linkProperties.channel = SHARE_CHANNEL;

		Branch.getShortURL(universalObject, linkProperties, (url, error) =>
		{
			if (null != error)
			{
				ObsatixLogger.LogError("BranchManager::ShareLink() link failed: " + error);
				return;
			}
			string body = description + " " + url;
			Application.OpenURL("mailto:?subject=" + WWW.EscapeURL(title).Replace("+", "%20")
				+ "&body=" + WWW.EscapeURL(body).Replace("+", "%20"));
		});
	}

	/// <summary>
	/// Takes candy that the game has just credited out of the player's Branch candy credits, so it is
	/// not paid again.
	/// </summary>
	public void RedeemCandy(int quantity)
	{
		ObsatixLogger.Log("BranchManager::RedeemCandy() " + quantity);
		Branch.redeemRewards(GameConstants.BRANCH_BUCKET_CANDY, quantity);
	}

	public void BranchRegisterEventFirstLaunch()
	{
		Branch.userCompletedAction(EVENT_FIRST_LAUNCH);
	}

	public void BranchRegisterEventIAP(float amount)
	{
		ObsatixLogger.Log("BranchManager::BranchRegisterEventIAP() amount=" + amount);
		Branch.userCompletedAction(EVENT_IAP);
	}

	public void BranchRegisterEventLoggedIn()
	{
		Branch.userCompletedAction(EVENT_LOGGED_IN);
	}

	public void BranchRegisterEventWelcomeBonusCollected()
	{
		Branch.userCompletedAction(EVENT_WELCOME_BONUS);
	}
}
