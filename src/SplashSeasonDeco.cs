using UnityEngine;
using System.Collections;

/// <summary>
/// Turns on the landing-page holiday decoration in season and blinks its lights every second for as
/// long as this object lives.
/// </summary>
public class SplashSeasonDeco : MonoBehaviour
{
	public GameObject m_christmasCelebrationGO;	//landing page celebration needs to be enabled/ disabled when switching isChristmasPeriod
	public GameObject m_xmasLightsOnGo;	//holders which contains the xmas light case to be toggled on/ off
	public GameObject m_xmasLightsOffGo;	

	/// <summary>
	/// Outside the season nothing here is enabled, so the decoration keeps whatever active state
	/// the scene gives it.
	/// </summary>
	void Start()
	{
		//Check if isChristmasPeriod
		if(ConfigManager.Instance.IsChristmasPeriod())
		{
			//Set the Landing Page DECO to True
			m_christmasCelebrationGO.SetActive(true);
			// The coroutine is tied to this MonoBehaviour, so disabling or destroying the object
			// stops the blinking.
			StartCoroutine(AnimateHUDLights());
		}
	}

	//Toggle the On/Off HUD Lights
	IEnumerator AnimateHUDLights()
	{
		//Start with the On state => enabling ON lights, disabling OFF lights
		m_xmasLightsOnGo.SetActive(true);
		m_xmasLightsOffGo.SetActive(false);

		// The first toggle runs before the first wait, so the lights show Off for the first
		// second, then alternate On and Off.
		while(true)
		{
			//Toggle Lights
			m_xmasLightsOnGo.SetActive(!m_xmasLightsOnGo.activeSelf);
			// Each holder is flipped from its own current state, so the two stay opposite only
			// because they were set opposite above.
			m_xmasLightsOffGo.SetActive(!m_xmasLightsOffGo.activeSelf);

			//Every second, toggle the active state of child lights
			yield return new WaitForSeconds(1f);
		}
	}
}
