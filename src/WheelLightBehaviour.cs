/*
 * Animates two groups of wheel lights, blue and pink, from a state that other code writes into
 * CurrentState. Update compares that state with the one seen last frame, and only on a change does
 * it recolor sprites and start the coroutine for the new state. Each coroutine loops only while
 * CurrentState still equals the state it was started for, so a state change ends it at its next
 * wake-up. The blue and pink lists are filled once in Start from the children of their containers.
 * The chase coroutines step through those lists by position, so list order is the order the lights
 * light up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WheelLightBehaviour : MonoBehaviour
{
	public enum LightState {
		Normal,
		Spining,
		Normal_win,
		Big_Win,
		Loss
	}

	/// <summary>
	/// Starting LastState at Spining means an initial CurrentState of Spining triggers nothing on
	/// the first frame, while any other initial value runs its case on the first Update.
	/// </summary>
	private LightState LastState = LightState.Spining;
	public LightState CurrentState;
	public GameObject LightBlueContainerObj;
	public GameObject LightPinkContainerObj;

	public List<GameObject> LightsBlueList = new List<GameObject>();
	public List<GameObject> LightsPinkList = new List<GameObject>();

	private bool SingleBlinked;

	/// <summary>
	/// Entries are appended, so any lights already in the lists stay ahead of the container
	/// children in chase order.
	/// </summary>
	private void Start ()
	{
		foreach (Transform item in LightBlueContainerObj.transform)
			LightsBlueList.Add(item.transform.gameObject);
		
		foreach (Transform item in LightPinkContainerObj.transform)
			LightsPinkList.Add(item.transform.gameObject);
	}

	private void Update()
	{
		if (CurrentState != LastState) {
			switch (CurrentState) {
			// A big win resets every light to opaque white, then runs the blue chase forward
			// through its list and the pink chase backward, both stepping every 0.05 seconds.
			case LightState.Big_Win:
				foreach (Transform item in LightBlueContainerObj.transform)
					item.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
				
				foreach (Transform item in LightPinkContainerObj.transform)
					item.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
				
				StopCoroutine("StartNormal");
				StopCoroutine("StartLightBlueNormal");
				StartCoroutine(StartLightBlueNormal(LightState.Big_Win));
				StopCoroutine(StartLightPinkNormal());
				StartCoroutine(StartLightPinkNormal());
				
				break;
			// Normal turns every light opaque white and then swaps the visible group every 0.5
			// seconds.
			case LightState.Normal:
				foreach (Transform item in LightBlueContainerObj.transform)
					item.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
				
				foreach (Transform item in LightPinkContainerObj.transform)
					item.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
				
				StopCoroutine("StartLightBlueNormal");
				StopCoroutine(StartLightPinkNormal());
				
				StopCoroutine("StartNormal");
				StartCoroutine(StartNormal(LightState.Normal));
				break;
			// A loss hides every light, then the blink coroutine flips only the pink group between
			// white and red every half second while blue stays hidden.
			case LightState.Loss:
				StopCoroutine("StartLightBlueNormal");
				StopCoroutine(StartLightPinkNormal());
				StopCoroutine("StartNormal");
				foreach (Transform item in LightBlueContainerObj.transform)
					item.gameObject.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
				
				foreach (Transform item in LightPinkContainerObj.transform)
					item.gameObject.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
				
				StopCoroutine(StartSingleBlink());
				StartCoroutine(StartSingleBlink());
				break;
			// Spinning hides only the pink group and chases the blue one, leaving blue colors as
			// they were before the chase reaches them.
			case LightState.Spining:
				foreach (Transform item in LightPinkContainerObj.transform)
					item.gameObject.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
				StopCoroutine(StartLightPinkNormal());
				StopCoroutine("StartNormal");
				StopCoroutine("StartLightBlueNormal");
				StartCoroutine(StartLightBlueNormal(LightState.Spining));
				break;
			// A normal win keeps the current colors and swaps the visible group faster, every 0.2
			// seconds.
			case LightState.Normal_win:
				StopCoroutine("StartLightBlueNormal");
				StopCoroutine(StartLightPinkNormal());
				StopCoroutine("StartNormal");
				StartCoroutine(StartNormal(LightState.Normal_win));
				break;
			}
		}

		// Recording the state every frame makes the switch run once per change rather than every
		// frame.
		LastState = CurrentState;
	}

	private IEnumerator StartSingleBlink()
	{
		// SingleBlinked is a field, so the blink phase carries over between separate Loss periods
		// instead of always starting on red.
		while(CurrentState == LightState.Loss) {
			if (SingleBlinked) {
				SingleBlinked = false;
				foreach (Transform item in LightPinkContainerObj.transform)
					item.gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
			} else {
				SingleBlinked = true;
				foreach (Transform item in LightPinkContainerObj.transform)
					item.gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 0, 0, 1);
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	private IEnumerator StartNormal(LightState State)
	{
		// Update passes only Normal or Normal_win here, and each picks the wait between swaps.
		float internval = 0;
		if (State == LightState.Normal) {
			internval = 0.5f;
		}
		else if (State == LightState.Normal_win) {
			internval = 0.2f;
		}
		
		bool isBlue = true;
		// Each pass shows one group fully and hides the other by changing alpha only, starting
		// with blue visible.
		while (CurrentState == State) {
			if (isBlue == true) {
				foreach (Transform item in LightBlueContainerObj.transform)
					item.gameObject.GetComponent<SpriteRenderer>().color = new Color(item.GetComponent<SpriteRenderer>().color.r, item.GetComponent<SpriteRenderer>().color.b, item.GetComponent<SpriteRenderer>().color.g, 1);

				foreach (Transform item in LightPinkContainerObj.transform)
					item.gameObject.GetComponent<SpriteRenderer>().color = new Color(item.GetComponent<SpriteRenderer>().color.r, item.GetComponent<SpriteRenderer>().color.b, item.GetComponent<SpriteRenderer>().color.g, 0);
				
				isBlue = false;
			} else if (isBlue == false) {
				foreach (Transform item in LightBlueContainerObj.transform)
					item.gameObject.GetComponent<SpriteRenderer>().color = new Color(item.GetComponent<SpriteRenderer>().color.r, item.GetComponent<SpriteRenderer>().color.b, item.GetComponent<SpriteRenderer>().color.g, 0);
				
				foreach (Transform item in LightPinkContainerObj.transform)
					item.gameObject.GetComponent<SpriteRenderer>().color = new Color(item.GetComponent<SpriteRenderer>().color.r, item.GetComponent<SpriteRenderer>().color.b, item.GetComponent<SpriteRenderer>().color.g, 1);
				
				isBlue = true;
			}

			yield return new WaitForSeconds(internval);
		}
	}

	/// <summary>
	/// The head light at index gets alpha 1, and the five lights behind it get 0.8, 0.6, 0.4, 0.2
	/// and 0. This forms a fading trail that moves one light every 0.05 seconds and wraps at the
	/// end of the list.
	/// </summary>
	private IEnumerator StartLightBlueNormal(LightState State)
	{
		int index = 0;
		int tempIndex = 0;
		while (CurrentState == State) {
			if (index != 0) {
				LightsBlueList[index-1].GetComponent<SpriteRenderer>().color = new Color(LightsBlueList[index-1].GetComponent<SpriteRenderer>().color.r, LightsBlueList[index-1].GetComponent<SpriteRenderer>().color.b, LightsBlueList[index-1].GetComponent<SpriteRenderer>().color.g, 0.8f);

				// Indices behind the head wrap by adding Count. With 12 lights and index 2, the
				// trail is 1, 0, then -1 becoming 11, then 10 and 9. The list needs at least four
				// lights so that one wrap keeps every index in range.
				tempIndex = index-2;
				if (tempIndex < 0)
					tempIndex = LightsBlueList.Count + tempIndex;
				
				LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color = new Color(LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color.r, LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color.b, LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color.g, 0.6f);

				tempIndex = index-3;
				if (tempIndex < 0) 
					tempIndex = LightsBlueList.Count + tempIndex;
				
				LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color = new Color(LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color.r, LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color.b, LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color.g, 0.4f);

				tempIndex = index-4;
				if (tempIndex < 0)
					tempIndex = LightsBlueList.Count + tempIndex;
                
				LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color = new Color(LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color.r, LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color.b, LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color.g, 0.2f);
				tempIndex = index-5;

				if (tempIndex < 0) 
					tempIndex = LightsBlueList.Count + tempIndex;
				
				LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color = new Color(LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color.r, LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color.b, LightsBlueList[tempIndex].GetComponent<SpriteRenderer>().color.g, 0);
			} else {
				// At index 0 only the last light is dimmed to 0.8, so right after a wrap the older
				// trail lights keep their earlier alphas for one step.
				LightsBlueList[LightsBlueList.Count-1].GetComponent<SpriteRenderer>().color = new Color(LightsBlueList[LightsBlueList.Count-1].GetComponent<SpriteRenderer>().color.r, LightsBlueList[LightsBlueList.Count-1].GetComponent<SpriteRenderer>().color.b, LightsBlueList[LightsBlueList.Count-1].GetComponent<SpriteRenderer>().color.g, 0.8f);
			}

			LightsBlueList[index].GetComponent<SpriteRenderer>().color = new Color(LightsBlueList[index].GetComponent<SpriteRenderer>().color.r, LightsBlueList[index].GetComponent<SpriteRenderer>().color.b, LightsBlueList[index].GetComponent<SpriteRenderer>().color.g, 1);

			// The head moves forward and returns to 0 after the last light.
			if (index == LightsBlueList.Count-1) 
				index = 0;
			else 
				index++;
				
			yield return new WaitForSeconds(0.05f);
		}
	}

	/// <summary>
	/// Mirrors the blue chase in reverse and runs only during Big_Win. The head moves to lower
	/// indices and its trail lies at higher ones, wrapping by subtracting Count. With 12 lights and
	/// index 9, the trail is 10, 11, 0, 1 and 2.
	/// </summary>
	private IEnumerator StartLightPinkNormal()
	{
		int index = 0;
		int tempIndex = 0;
		while (CurrentState == LightState.Big_Win) {
			if (index != LightsPinkList.Count-1) {
				LightsPinkList[index+1].GetComponent<SpriteRenderer>().color = new Color(LightsPinkList[index+1].GetComponent<SpriteRenderer>().color.r, LightsPinkList[index+1].GetComponent<SpriteRenderer>().color.b, LightsPinkList[index+1].GetComponent<SpriteRenderer>().color.g, 0.8f);
				
				tempIndex = index+2;
				if (tempIndex > LightsPinkList.Count-1)
					tempIndex -= LightsPinkList.Count;
				
				LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color = new Color(LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color.r, LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color.b, LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color.g, 0.6f);

				tempIndex = index+3;
				if (tempIndex > LightsPinkList.Count-1) 
					tempIndex -= LightsPinkList.Count;
				
				LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color = new Color(LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color.r, LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color.b, LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color.g, 0.4f);

				tempIndex = index+4;
				if (tempIndex > LightsPinkList.Count-1)
					tempIndex -= LightsPinkList.Count;

				LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color = new Color(LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color.r, LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color.b, LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color.g, 0.2f);
				tempIndex = index+5;

				if (tempIndex > LightsPinkList.Count-1) 
					tempIndex -= LightsPinkList.Count;
				
				LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color = new Color(LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color.r, LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color.b, LightsPinkList[tempIndex].GetComponent<SpriteRenderer>().color.g, 0);
			} else {
				// When the head is on the last light, only light 0 is set to 0.8, since it is next
				// in trail order.
				LightsPinkList[0].GetComponent<SpriteRenderer>().color = new Color(LightsPinkList[LightsPinkList.Count-1].GetComponent<SpriteRenderer>().color.r, LightsPinkList[LightsPinkList.Count-1].GetComponent<SpriteRenderer>().color.b, LightsPinkList[LightsPinkList.Count-1].GetComponent<SpriteRenderer>().color.g, 0.8f);
			}

			LightsPinkList[index].GetComponent<SpriteRenderer>().color = new Color(LightsPinkList[index].GetComponent<SpriteRenderer>().color.r, LightsPinkList[index].GetComponent<SpriteRenderer>().color.b, LightsPinkList[index].GetComponent<SpriteRenderer>().color.g, 1);

			// After index 0 the head jumps to the last light, keeping the chase moving backward
			// around the group.
			if (index == 0)
				index = LightsPinkList.Count - 1;
			else 
				index--;

			yield return new WaitForSeconds(0.05f);
		}
	}
}
