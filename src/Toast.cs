using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton. Any later copy destroys itself in Awake, and GetInstance returns the first one.
/// </summary>
public class Toast : MonoBehaviour
{
	public GameObject m_toastGO;
	private bool m_bShowingToast;
	
	// List of custom toasts to display
	private List<CustomToast> m_toastsToDisplayList = new List<CustomToast>();
	
    static Toast _instance;

    private bool m_isShowingToast;
    
    // Use this for initialization
    void Awake()
    {
        if (null != _instance)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
        }
    }
    
    // Use this for initialization
    void Start()
    {

    }

    public static Toast GetInstance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Show the specified message, time, scaleX and scaleY.
    /// </summary>
    /// <param name="toastMsg">Toast message.</param>
    /// <param name="duration">Duration.</param>
    /// <param name="scaleX">Scale x.</param>
    /// <param name="scaleY">Scale y.</param>
    public bool ShowToast(string toastMsg, float duration, float scaleX = 2.0f, float scaleY = 2.0f)
    {
        bool bToastShown = false;

        // Plain toasts are not queued. While one is showing, the message is dropped and false is
        // returned.
        if (!m_bShowingToast) {
			StopCoroutine(ShowToastMessage(toastMsg, duration, scaleX, scaleY));
			StartCoroutine(ShowToastMessage(toastMsg, duration, scaleX, scaleY));
			
			bToastShown = true;
		}

        return bToastShown;
    }

	/// <summary>
    /// Shows the toast message.
    /// </summary>
    /// <param name="toastMsg">Toast Message.</param>
    /// <param name="duration">Duration.</param>
    /// <param name="scaleX">X scale.</param>
    /// <param name="scaleY">Y scale.</param>
    IEnumerator ShowToastMessage(string toastMsg, float duration, float scaleX, float scaleY)
    {
        if (m_toastGO != null)
        {
            m_bShowingToast = true;
			
			// The toast object must have children named "text" and "bg".
			GameObject m_toastTextGO = m_toastGO.transform.FindChild("text").gameObject;
			GameObject m_bgGO = m_toastGO.transform.FindChild("bg").gameObject;

            // Scale the toast size
			var m_toastScale = m_toastGO.transform.localScale;
			// Only the background is scaled. Its z is taken from the toast root.
			m_bgGO.transform.localScale = new Vector3(scaleX, scaleY, m_toastScale.z);
			
			Color TempColor1 = new Color(
				m_bgGO.GetComponent<SpriteRenderer>().color.r, 
				m_bgGO.GetComponent<SpriteRenderer>().color.g, 
				m_bgGO.GetComponent<SpriteRenderer>().color.b, 
				0.0f);
				
			Color TempColor2 = new Color(
				m_toastTextGO.GetComponent<TextMesh>().color.r, 
				m_toastTextGO.GetComponent<TextMesh>().color.g, 
				m_toastTextGO.GetComponent<TextMesh>().color.b, 
				0.0f);

            // Set the color transparrency to 0
			m_bgGO.GetComponent<SpriteRenderer>().color = TempColor1;
			m_toastTextGO.GetComponent<TextMesh>().color = TempColor2;
			
			m_toastTextGO.GetComponent<TextMesh>().text = toastMsg;
			
			m_toastGO.SetActive(true);
			
			// Fade-in adds 0.1 alpha per frame, about 10 frames. Fade-out below removes 0.05 per
			// frame, about 20 frames.
			while (TempColor1.a < 1.0f)
            {
                TempColor1 += new Color(0, 0, 0, 0.1f);
                TempColor2 += new Color(0, 0, 0, 0.1f);

				m_bgGO.GetComponent<SpriteRenderer>().color = TempColor1;
				m_toastTextGO.GetComponent<TextMesh>().color = TempColor2;
                yield return null;
            }
			
			// The duration starts after the fade-in, so the toast stays on screen longer than the
			// duration.
			yield return new WaitForSeconds(duration);
			
			while (TempColor1.a > 0.0f)
            {
                TempColor1 -= new Color(0, 0, 0, 0.05f);
                TempColor2 -= new Color(0, 0, 0, 0.05f);

				m_bgGO.GetComponent<SpriteRenderer>().color = TempColor1;
				m_toastTextGO.GetComponent<TextMesh>().color = TempColor2;
                yield return null;
            }
			
			m_toastGO.SetActive(false);
			
			// Cleared only after the toast is hidden, so ShowToast refuses new messages until the
			// fade-out ends.
			m_bShowingToast = false;
        }
		else
		{
			ObsatixLogger.LogWarning("Toast::ShowToastMessage() - m_toastGO NOT FOUND. CHECK Reference in Hierarchy");
			yield return null;
		}
    }

	/// <summary>
    /// Queues a custom toast GameObject and starts showing the queue if it is not already running.
    /// </summary>
	/// <param name="toastPrefab">Toast pre-fab.</param>
    /// <param name="sfxFile">Sfx file.</param>
    /// <param name="duration">Duration.</param>
    public void ShowCustomToastGO(GameObject toastPrefab, AudioManager.SfxFile sfxFile, float duration = 5f)
    {
        CustomToast newToast = new CustomToast(toastPrefab, sfxFile, duration);
        // Queued first in, first out. The display coroutine starts only if one is not already
        // running.
        m_toastsToDisplayList.Add(newToast);
        
        if (!m_isShowingToast) {
			StartCoroutine(ShowCustomToastGOCR());
		}
    }
    
    /// <summary>
    /// Shows the queued custom toast GOs one after another
    /// </summary>
    IEnumerator ShowCustomToastGOCR()
    {
		m_isShowingToast = true;
			
		while(m_toastsToDisplayList.Count > 0)
		{
			float timerSecs = 0f;
			// The head stays in the list while shown, so a toast added meanwhile waits its turn.
			CustomToast currentToast = m_toastsToDisplayList[0];
			GameObject toastGO = (GameObject) Instantiate(currentToast.toastPrefab, currentToast.toastPrefab.transform.position, Quaternion.identity);
			AnimateCustomToastGO(toastGO);
			if (currentToast.sfxFile != AudioManager.SfxFile.None) {
				AudioManager.Instance.PlaySfx(currentToast.sfxFile, true);
			}
			while(timerSecs < currentToast.duration)
			{
				// If user taps or user presses a key
				if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
				{
					break;
				}
				
				yield return new WaitForFixedUpdate();
				// Time is counted after each wait, so the toast lasts at least one physics step.
				timerSecs += Time.deltaTime;
			}
			m_toastsToDisplayList.Remove(currentToast);
			Destroy(toastGO);
			// Half a second gap between consecutive toasts.
			yield return new WaitForSeconds(0.5f);
		}
		
		m_isShowingToast = false;
    }
    
    /// <summary>
    /// Starts at y 12.5 and bounces down to y 0 in 0.5 s. The x and z positions are kept.
    /// </summary>
    private void AnimateCustomToastGO(GameObject toastGO)
    {
        Vector3 currentPos = toastGO.transform.position;
        toastGO.transform.position = new Vector3(currentPos.x, 12.5f, currentPos.z);

		Hashtable args = new Hashtable();
		args.Add("y",0);
		args.Add("easetype",iTween.EaseType.easeOutBounce);
		args.Add("time",0.5f);
		iTween.MoveTo(toastGO,args);
    }
}
