/*
 * Runs a step-by-step tutorial whose steps are scene GameObjects, showing one step at a time and
 * keeping progress in PlayerPrefs. Both start paths first wire every step's Next and Close buttons
 * to handlers, then read or reset the saved step index, activate that step, and log the start to
 * Flurry and Google Analytics. Next advances the index, skipping the loyalty-rewards step when
 * SessionMManager is missing or unusable. On the last step, Next unwires the handlers and marks
 * the tutorial finished; Close does the same cleanup at any step. Handlers added on each start are
 * removed on finish or close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 First Tutorial UI set is defined in Editor
 m_tutorial_1_Steps = tutorial steps
*/


public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// These are ordered step objects; m_currTutorialStep selects the visible one. During wiring
    /// only the first step's parent is moved, so the steps are expected to share that parent.
    /// </summary>
    public GameObject[] m_tutorial_1_Steps;

    /// <summary>
    /// This is the index into m_tutorial_1_Steps of the visible step. OnNextClick and
    /// RestartTutorial save it under CURR_TUTORIAL_STEP whenever they change it.
    /// </summary>
    private int m_currTutorialStep;

    /// <summary>
    /// These are the PlayerPrefs keys: one for the saved step index, and one for the 0/1 flag
    /// behind IsTutorialFinished.
    /// </summary>
    readonly string CURR_TUTORIAL_STEP = "CurrTutorialStep";
    readonly string TUTORIAL_FINISHED = "TutorialFinished";

    /// <summary>
    /// This is the step index that OnNextClick skips when SessionMManager is absent, reports an
    /// international user, or is not available.
    /// </summary>
    public int m_loyalityRewardsIndex;

    // Use this for Initialization
	void Start () 
	{
	
	}

    // Called from btn click
    private void StartTutorialFromHUD()
    {
        // The controller's tutorial flag is set here and cleared in SetTutorialFinished; both
        // steps are skipped when no controller exists.
        if (null != GameController.Instance)
        {
            GameController.Instance.IsTutorialOn = true;
        }
        // Assign btn action
        AssignTextAndActionsForTutorial(m_tutorial_1_Steps, true);

        // Resumes from the saved step; GetInt returns 0 for a key never written, so a first run
        // opens step 0.
        m_currTutorialStep = PlayerPrefs.GetInt(CURR_TUTORIAL_STEP);

        // This must follow AssignTextAndActionsForTutorial, which leaves every step inactive; only
        // the chosen step is re-enabled here.
        m_tutorial_1_Steps[m_currTutorialStep].SetActive(true);
        StartCoroutine(FadeText(m_tutorial_1_Steps[m_currTutorialStep]));


        // The Source parameter separates this HUD start from the menu restart in Flurry. Google
        // Analytics logs only when both its manager and tracker exist.
        Dictionary<string, string> event_params = new Dictionary<string, string>();
        event_params.Add("Source", "HUD Tutorial btn");
        Flurry.logEvent("Tutorial Started", event_params);

        if (null != GAManager.Instance)
        {
            if (null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Tutorials")
                    .SetEventAction("Tutorial Started"));
            }
        }
    }

    private void AssignTextAndActionsForTutorial(GameObject[] tutorial, bool assign)
    {
        // Shifts the first step's parent 10000 units down and briefly activates each step, because
        // GetComponentsInChildren without includeInactive skips inactive objects.
        tutorial[0].transform.parent.localPosition = Vector3.down * 10000.0f;
        for (int i = 0; i < tutorial.Length; ++i)
        {
            tutorial[i].SetActive(true);
            Button[] allBtn = tutorial[i].GetComponentsInChildren<Button>();
            for (int j = 0; j < allBtn.Length; ++j)
            {
                // Matching is a case-insensitive substring test on the button's GameObject name,
                // so "NextBtn" and "btn_next" both match. Next is tested first, so a name
                // containing both words gets only OnNextClick.
                if (allBtn[j].gameObject.name.ToUpperInvariant().Contains("Next".ToUpperInvariant()))
                {
                    if (assign)
                    {
                        allBtn[j].OnClick += OnNextClick;
                    }
                    else
                    {
                        // With assign false, the same handler is unsubscribed; removing a handler
                        // that was never added leaves the event as it was.
                        allBtn[j].OnClick -= OnNextClick;
                    }
                }
                else if (allBtn[j].gameObject.name.ToUpperInvariant().Contains("Close".ToUpperInvariant()))
                {
                    if (assign)
                    {
                        allBtn[j].OnClick += OnCloseClick;
                    }
                    else
                    {
                        allBtn[j].OnClick -= OnCloseClick;
                    }
                }
            }
            // Every step ends inactive, including the one about to be shown, so callers
            // re-activate the current step afterwards.
            tutorial[i].SetActive(false);
        }
        // Returns the parent to localPosition zero, not to whatever position it had before.
        tutorial[0].transform.parent.localPosition = Vector3.zero;
    }

    // From Menu
    // Shows tutorial from step 1 always
    private void RestartTutorial()
    {
        // Assign btn action
        AssignTextAndActionsForTutorial(m_tutorial_1_Steps, true);

        // Clears the finished flag and overwrites the saved step, so a menu restart begins at step
        // 0 whatever the earlier progress.
        IsTutorialFinished = false;
        m_currTutorialStep = 0;
        PlayerPrefs.SetInt(CURR_TUTORIAL_STEP, m_currTutorialStep);

        m_tutorial_1_Steps[m_currTutorialStep].SetActive(true);
        StartCoroutine(FadeText(m_tutorial_1_Steps[m_currTutorialStep]));

        Dictionary<string, string> event_params = new Dictionary<string, string>();
        event_params.Add("Source", "Menu Btn");
        Flurry.logEvent("Tutorial Started", event_params);

        if (null != GAManager.Instance)
        {
            if (null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Tutorials")
                    .SetEventAction("Tutorial Started"));
            }
        }
    }

    // Called from btn on click
    void OnNextClick()
    {
        // Diable the current step button
        // /Params_2/Next
        m_tutorial_1_Steps[m_currTutorialStep].SetActive(false);

        // Check if current step is last
        if (m_currTutorialStep < m_tutorial_1_Steps.Length - 1)
        {
            // NOT END - Enable next step button
            m_currTutorialStep++;

            // Check if the current step is the loyalty rewards step
            if (m_currTutorialStep == m_loyalityRewardsIndex)
            {
                // Worked case: with 5 steps and m_loyalityRewardsIndex 2, leaving step 1 makes the
                // index 2. If SessionMManager.Instance is null or unusable, the index becomes 3,
                // so step 2 is never shown.
                if (null == SessionMManager.Instance)
                {
                    m_currTutorialStep++;
                }
                else if (SessionMManager.Instance.IsInternationalUser || !SessionMManager.Instance.IsAvailable)
                {
					m_currTutorialStep++;
                }
            }
        
            // The saved index is the step about to be shown, so a later HUD start resumes on this
            // step.
            PlayerPrefs.SetInt(CURR_TUTORIAL_STEP, m_currTutorialStep);
            
            m_tutorial_1_Steps[m_currTutorialStep].SetActive(true);
            StartCoroutine(FadeText(m_tutorial_1_Steps[m_currTutorialStep]));
        }
        else
        {
            // END - Tutorial Completed
            // Remove the listener
            AssignTextAndActionsForTutorial(m_tutorial_1_Steps, false);

            // Hide this
            gameObject.SetActive(false);
            
            // Tutorial Done
            SetTutorialFinished();

            // Analytics
            string strTutorialDone = "Tutorial Done";
            // Logged only on the last step's Next; Close logs a separate cancel event instead.
            Flurry.logEvent(strTutorialDone);

            if (null != GAManager.Instance)
            {
                if (null != GAManager.Instance.m_googleAnalytics)
                {
                    GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Tutorials")
                                    .SetEventAction("Tutorial Done"));
                }
            }
        }
    }

    /// <summary>
    /// Shared by completion and cancel. It resets the saved step to 0 and sets the finished flag,
    /// so both end states leave the same values in PlayerPrefs, then clears the controller's
    /// tutorial flag.
    /// </summary>
    void SetTutorialFinished()
    {
        PlayerPrefs.SetInt(CURR_TUTORIAL_STEP, 0);
        IsTutorialFinished = true;

        if (null != GameController.Instance)
        {
            GameController.Instance.IsTutorialOn = false;
        }
    }

    // Called from btn on click
    void OnCloseClick()
    {
        // Remove the listeners
        AssignTextAndActionsForTutorial(m_tutorial_1_Steps, false);

        // Diable the current step button
        // /Params_2/Close
        m_tutorial_1_Steps[m_currTutorialStep].SetActive(false);

        // Tutorial Canceled
        // At this point m_currTutorialStep will be the current step user is at
        SetTutorialFinished();
        
        // Analytics
        string strTutorialCancel = "Tutorial Cancel";
        // Unlike completion, the cancel path hides only the current step and leaves this
        // component's own GameObject active.
        Flurry.logEvent(strTutorialCancel);

        if (null != GAManager.Instance)
        {
            if (null != GAManager.Instance.m_googleAnalytics)
            {
                GAManager.Instance.m_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Tutorials")
                                .SetEventAction("Tutorial Cancel"));
            }
        }
    }

    /// <summary>
    /// Plays the Animation on each Next button of the current step; each such button needs an
    /// Animation component, because GetComponent's result is used directly.
    /// </summary>
    void Blink()
    {
        Button[] allBtn = m_tutorial_1_Steps[m_currTutorialStep].GetComponentsInChildren<Button>();
        for (int i = 0; i < allBtn.Length; ++i)
        {
            if (allBtn[i].gameObject.name.ToUpperInvariant().Contains("Next".ToUpperInvariant()))
            {
                allBtn[i].GetComponent<Animation>().Play();
            }
        }
    }


    /// <summary>
    /// Gathers texts from the step at m_currTutorialStep, so callers set that index before starting
    /// the coroutine; it ends with every gathered text at alpha 1.
    /// </summary>
    IEnumerator FadeText(GameObject obj)
    {
        TextMesh[] texts = m_tutorial_1_Steps[m_currTutorialStep].GetComponentsInChildren<TextMesh>();

        float alpha = 1;

        while (alpha < 1)
        {
            for (int indexTxt = 0; indexTxt < texts.Length; indexTxt++)
            {
                Color color1 = texts[indexTxt].color;
                color1.a = alpha;
                texts[indexTxt].color = color1;

            }
            alpha = alpha + Time.deltaTime * 1.2f;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        for (int indexTxt = 0; indexTxt < texts.Length; indexTxt++)
        {
            Color color1 = texts[indexTxt].color;
            color1.a = 1;
            texts[indexTxt].color = color1;
        }
    }
	
	/// <summary>
	/// Backed by an int in PlayerPrefs. Any nonzero stored value reads as true, and a missing key
	/// reads as 0, so false. The setter writes 1 for true and 0 for false.
	/// </summary>
	private bool IsTutorialFinished
    {
        get
        {
            if (PlayerPrefs.GetInt(TUTORIAL_FINISHED) == 0)
            {
                return false;
            }
            return true;
        }

        set
        {
            int nTrue = 0;
            if (value == true) { nTrue = 1; }
            PlayerPrefs.SetInt(TUTORIAL_FINISHED, nTrue);
        }
    }
}
