/*
 * Turns a quick press-and-release of the primary mouse button into a call to Spin on the
 * SpinnerGameLogic component of the same object, only while SwipeActive is true. Update catches a
 * press inside a central box of the screen, records where it began and picks the screen quadrant
 * it fell in, then starts the CheckSwipe coroutine to wait briefly for the release. On release,
 * CheckSwipe needs a long enough move along the dominant axis, in a direction set by the quadrant,
 * so that every accepted swipe runs clockwise around the screen centre.
 */
using UnityEngine;
using System.Collections;

public class SwipeDetector : MonoBehaviour {
	private bool bSwipeActive = false;
	/// <summary>
	/// Gate read only by Update; while false, presses are ignored, but a CheckSwipe already running
	/// is not stopped and can still call Spin.
	/// </summary>
	public bool SwipeActive
    {  
        get { return bSwipeActive; }  
        set { bSwipeActive = value; }  
    }  

    /// <summary>
    /// Quadrant of the press relative to the screen centre, in screen pixels with y growing upward,
    /// so Top means the upper half.
    /// </summary>
    private enum TouchArea
    {
        RightTop = 0,
        LeftTop = 1,
        RightBottum = 2,
        LeftBottum = 3
    }

    /// <summary>
    /// Kept between presses; a press exactly on a midline matches none of the quadrant tests in
    /// Update and reuses the previous value.
    /// </summary>
    private TouchArea CurrentArea = TouchArea.RightBottum;

    private Vector2 m_lastMousePos = Vector2.zero;

    private Vector2 m_currentMousePos = Vector2.zero;

    /// <summary>
    /// Seconds after the press during which a release still counts, summed from Time.deltaTime in
    /// CheckSwipe.
    /// </summary>
    public float m_swipeTimeAvailable = 0.25f;

    /// <summary>
    /// Minimum travel in screen pixels along the dominant axis; the test is strict, so a move of
    /// exactly 80 is rejected.
    /// </summary>
    public float m_minSwipeDistanceAllowed = 80;

    private Coroutine m_checkSwipeRoutine;


	void Start ()
    {
        
	}

    void Update()
    {
        if (SwipeActive)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Within the swipe area  
                if (Input.mousePosition.x > Screen.width * 0.11f && Input.mousePosition.x < Screen.width * 0.88f && Input.mousePosition.y > Screen.height * 0.3f && Input.mousePosition.y < Screen.height * 0.82f)
                {
                    // Start point of the swipe; on a 1000x800 screen a press at (300, 300) passes
                    // the box test (x between 110 and 880, y between 240 and 656) and is classed
                    // below as LeftBottum.
                    m_lastMousePos = Input.mousePosition;

                    if (m_lastMousePos.x > Screen.width / 2 && m_lastMousePos.y > Screen.height / 2)
                    {
                        CurrentArea = TouchArea.RightTop;
                    }

                    else if (m_lastMousePos.x > Screen.width / 2 && m_lastMousePos.y < Screen.height / 2)
                    {
                        CurrentArea = TouchArea.RightBottum;
                    }

                    else if (m_lastMousePos.x < Screen.width / 2 && m_lastMousePos.y > Screen.height / 2)
                    {
                        CurrentArea = TouchArea.LeftTop;
                    }

                    else if (m_lastMousePos.x < Screen.width / 2 && m_lastMousePos.y < Screen.height / 2)
                     {
                         CurrentArea = TouchArea.LeftBottum;
                     }

                    // Without this, an earlier window still open would also see the next release
                    // and could call Spin a second time.
                    if (m_checkSwipeRoutine != null)
                    {
                        StopCoroutine(m_checkSwipeRoutine);
                    }
                    m_checkSwipeRoutine = StartCoroutine(CheckSwipe());
                }
            }
        }
    }

    IEnumerator CheckSwipe()
    {
        // timer to control available swipe time  
        float timer = 0;

        // The timer advances before the release check, so a release in the frame that first pushes
        // the total past the limit still counts; after that the coroutine ends without a spin.
        while (timer < m_swipeTimeAvailable)
        {
            // using Time.deltatime for certainty of the timer value  
            timer += Time.deltaTime;

            if (Input.GetMouseButtonUp(0))
            {
                m_currentMousePos = Input.mousePosition;

                // Each quadrant accepts one direction per axis: LeftBottum left or up, LeftTop
                // right or up, RightBottum left or down, RightTop right or down. Equal x and y
                // spans match neither axis branch and are ignored.
                switch (CurrentArea)
                {
                    case TouchArea.LeftBottum:
                        if (Mathf.Abs(m_lastMousePos.x - m_currentMousePos.x) > Mathf.Abs(m_lastMousePos.y - m_currentMousePos.y))
                        {
                            // Continuing the example, a release at (150, 320) gives an x span of
                            // 150 against a y span of 20, so the horizontal branch runs; the move
                            // is leftward and 150 exceeds 80, so Spin is called.
                            if (m_currentMousePos.x < m_lastMousePos.x && Mathf.Abs(m_lastMousePos.x - m_currentMousePos.x) > m_minSwipeDistanceAllowed)
                            {
                                GetComponent<SpinnerGameLogic>().Spin();
                            }
                        }
                        else if (Mathf.Abs(m_lastMousePos.x - m_currentMousePos.x) < Mathf.Abs(m_lastMousePos.y - m_currentMousePos.y))
                        {
                            if (m_currentMousePos.y > m_lastMousePos.y && Mathf.Abs(m_lastMousePos.y - m_currentMousePos.y) > m_minSwipeDistanceAllowed)
                            {
                                GetComponent<SpinnerGameLogic>().Spin();
                            }
                        }
                        break;

                    case TouchArea.LeftTop:
                        if (Mathf.Abs(m_lastMousePos.x - m_currentMousePos.x) > Mathf.Abs(m_lastMousePos.y - m_currentMousePos.y))
                        {
                            if (m_currentMousePos.x > m_lastMousePos.x && Mathf.Abs(m_lastMousePos.x - m_currentMousePos.x) > m_minSwipeDistanceAllowed)
                            {
                                GetComponent<SpinnerGameLogic>().Spin();
                            }
                        }
                        else if (Mathf.Abs(m_lastMousePos.x - m_currentMousePos.x) < Mathf.Abs(m_lastMousePos.y - m_currentMousePos.y))
                        {
                            if (m_currentMousePos.y > m_lastMousePos.y && Mathf.Abs(m_lastMousePos.y - m_currentMousePos.y) > m_minSwipeDistanceAllowed)
                            {
                                GetComponent<SpinnerGameLogic>().Spin();
                            }
                        }
                        break;

                    case TouchArea.RightBottum:
                        if (Mathf.Abs(m_lastMousePos.x - m_currentMousePos.x) > Mathf.Abs(m_lastMousePos.y - m_currentMousePos.y))
                        {
                            if (m_currentMousePos.x < m_lastMousePos.x && Mathf.Abs(m_lastMousePos.x - m_currentMousePos.x) > m_minSwipeDistanceAllowed)
                            {
                                GetComponent<SpinnerGameLogic>().Spin();
                            }
                        }
                        else if (Mathf.Abs(m_lastMousePos.x - m_currentMousePos.x) < Mathf.Abs(m_lastMousePos.y - m_currentMousePos.y))
                        {
                            if (m_currentMousePos.y < m_lastMousePos.y && Mathf.Abs(m_lastMousePos.y - m_currentMousePos.y) > m_minSwipeDistanceAllowed)
                            { 
                                GetComponent<SpinnerGameLogic>().Spin();
                            }
                        }
                        break;

                    case TouchArea.RightTop:
                        if (Mathf.Abs(m_lastMousePos.x - m_currentMousePos.x) > Mathf.Abs(m_lastMousePos.y - m_currentMousePos.y))
                        {
                            if (m_currentMousePos.x > m_lastMousePos.x && Mathf.Abs(m_lastMousePos.x - m_currentMousePos.x) > m_minSwipeDistanceAllowed)
                            {
                                GetComponent<SpinnerGameLogic>().Spin();
                            }
                        }
                        else if (Mathf.Abs(m_lastMousePos.x - m_currentMousePos.x) < Mathf.Abs(m_lastMousePos.y - m_currentMousePos.y))
                        {
                            if (m_currentMousePos.y < m_lastMousePos.y && Mathf.Abs(m_lastMousePos.y - m_currentMousePos.y) > m_minSwipeDistanceAllowed)
                            {
                                GetComponent<SpinnerGameLogic>().Spin();
                            }
                        }
                        break;
                }
            }
            yield return null;
        }
    }
}
