/*
 * Plays a tick and retriggers the needle's parent animation each time a wheel marker passes the
 * needle. Start collects the markers as the children of WheelPointsObj. LateUpdate compares the
 * wheel's Euler angles with the previous frame's and searches the markers only while they differ.
 */
using System.Collections.Generic;
using UnityEngine;

public class NeedleLogic : MonoBehaviour
{
    public GameObject WheelPointsObj;
    private GameObject CurrentPoint;
    public GameObject MainWheelObj;
    private Vector3 LastRot;
    private Vector3 CurrentRot;
    private List<GameObject> PointsList = new List<GameObject>();

    void Start()
    {
        // Get all points where arrow can land.
        foreach (Transform point in WheelPointsObj.transform)
        {
            PointsList.Add(point.gameObject);
        }
    }


    void LateUpdate()
    {
        //Change the point as it rotates
        CurrentRot = MainWheelObj.transform.eulerAngles;
        if (LastRot != CurrentRot)
        {
            foreach (GameObject point in PointsList)
            {
                if (Vector3.Distance(transform.position, point.transform.position) < 1)
                {
                    // A marker counts when it is within 1 unit of the needle and its x plus 1
                    // exceeds the needle's x. The tick fires only when the marker changes, so a
                    // marker held across frames ticks once.
                    if (point.transform.position.x + 1 > transform.position.x)
                    {
                        if (CurrentPoint != point)
                        {
                            AudioManager.Instance.PlaySfx(AudioManager.SfxFile.SpinnerTick);
                            transform.parent.GetComponent<Animator>().StopPlayback();
                            transform.parent.GetComponent<Animator>().SetTrigger("Go");
                            // Animation speed follows the per-frame angle change, so a 10 degree
                            // step gives a speed of 2.
                            transform.parent.GetComponent<Animator>().speed = Vector3.Magnitude((LastRot - CurrentRot)) / 5;
                        }
                        CurrentPoint = point;
                    }
                }

            }
        }
        LastRot = MainWheelObj.transform.eulerAngles;
    }
}
