/*
 * Draws a debug IMGUI overlay with a Home button and the screen resolution. Home loads
 * SplashScreen after 0.1 seconds, and Start forces fullscreen.
 */
using UnityEngine;

public class Hud : MonoBehaviour
{
	void OnGUI()
	{
		GUILayout.BeginVertical("");
		if(GUILayout.Button("Home"))
		{
			Invoke("LoadLevel",0.1f);
		}

		GUIStyle labelStyle = GUI.skin.label;
		labelStyle.normal.textColor = Color.yellow;
		GUILayout.Label("" + Screen.width + "x" + Screen.height,labelStyle);
		
		GUILayout.EndVertical();
	}
	
	void Start()
	{
		Screen.fullScreen = true;
	}

	void Log()
	{
		Debug.Log("Fullscreen? = "+ Screen.fullScreen);
	}
	
	void LoadLevel()
	{
		Application.LoadLevel("SplashScreen");
	}
}
