/*
 * Keeps one persistent instance whose like and plus-one buttons open a fixed app page URL and a
 * store page URL. It also offers an intent-share handler that asks BranchManager for a share link
 * and logs the action.
 */
using UnityEngine;

public class ShareGame : MonoBehaviour 
{
    //gray area of the share dialog
    public GameObject m_fbLikeBtn;
    public GameObject m_gPlusOneBtn;

    //singleton
    static ShareGame _instance = null;
    public static ShareGame Instance
    {
        get { return _instance; }
    }

    //check if singleton
    void Awake()
    {
        // The first instance survives scene loads, and any later copy destroys its whole
        // GameObject, so Instance keeps pointing at the first.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject); 
        }   
    }

    //start
    void Start()
    {
        m_fbLikeBtn.GetComponent<Button>().OnClick += OnFBLikeClick;
		m_gPlusOneBtn.GetComponent<Button>().OnClick += OnGPlusOneClick;
    }

	void OnIntentShareClick()
	{
		if(null != BranchManager.Instance)
		{
			BranchManager.Instance.ShareLink("Share-Menu", false, false,
			                                 "Checkout Carnival Slots!",
			                                 "10+ Fantastic Slots with Mini Games! Get the '24/7 Celebration' on your phone NOW!",
			                                 string.Empty);
		}

		// Analytics logging runs even when BranchManager is missing.
		if(null != GAManager.Instance && 
		   null != GAManager.Instance.m_googleAnalytics)
		{
			GAManager.Instance.m_googleAnalytics.LogScreen("Share Via Dialog");
		}
		Flurry.logEvent("Share Via Dialog");
	}

    //handle when fb like button is clicked
	public void OnFBLikeClick()
    {
        Application.OpenURL("fb://page/100000000000000");
    }

    //handle when g+1 is clicked
    void OnGPlusOneClick()
    {
		Application.OpenURL("market://details?id=com.obsatix.carnivalslots");
    }
}
