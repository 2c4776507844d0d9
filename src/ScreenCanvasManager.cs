/*
 * Singleton that tracks the world-space rectangle visible through the camera tagged MainCamera,
 * and recomputes it whenever the screen size changes. Each frame, Update compares the cached width
 * and height with Screen. On a change, CalculateScreenBounds rebuilds the Rect and raises
 * IsUpdatedScreenBounds. A scheduled Invoke clears that flag half a second later, so readers that
 * poll the flag can detect a recent resize.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScreenCanvasManager : MonoBehaviour 
{
	void Awake()
	{
		if(null != _instance)
		{
			Destroy(gameObject);
		}
		else 
		{
			_instance = this;
		}
		
		m_cameraToUse = GameObject.FindGameObjectWithTag("MainCamera");
		
		if(null == m_cameraToUse){
			ObsatixLogger.LogError("Not Found Main Camera");
		}
		
	}
	public static ScreenCanvasManager _instance;
	Rect m_screenBounds;
	int m_screenheight;
	int m_screenWidth;
	GameObject m_cameraToUse;
	bool m_isUpdatedScreenBounds;
	
	public static ScreenCanvasManager Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public bool IsUpdatedScreenBounds
	{
		get
		{
			return m_isUpdatedScreenBounds;
		}
	}
	
	void CalculateScreenBounds()
	{
		float orthographicSize = m_cameraToUse.GetComponent<Camera> ().orthographicSize;
		
		m_screenWidth = Screen.width;
		m_screenheight = Screen.height;
		
		Vector2 screenSize = new Vector2(m_screenWidth, m_screenheight);
		
		float aspectRatio = screenSize.x/screenSize.y;
		
		// Half-width in world units. For example, orthographic size 5 on a 1920x1080 screen gives
		// 1.777 * 5 ≈ 8.89, so x spans -8.89 to 8.89 and y spans -5 to 5.
		float h = aspectRatio *  orthographicSize;
		
		m_screenBounds.xMin = -h;
		m_screenBounds.yMin = -orthographicSize;
		m_screenBounds.xMax = h;
		m_screenBounds.yMax = orthographicSize;
		
		m_isUpdatedScreenBounds = true;
		
		// The name passed to Invoke must match UpdateFlag exactly. Each resize schedules another
		// clear.
		Invoke("UpdateFlag", 0.5f);
	}
	
	void UpdateFlag()
	{
		m_isUpdatedScreenBounds = false;
	}
	
	void Update() 
	{	
		// Both cached sizes start at zero, so the first frame with a nonzero screen size computes
		// the bounds.
		if(m_screenWidth != Screen.width || Screen.height != m_screenheight)
		{
			
			CalculateScreenBounds();
		}	
	}
	
	public Rect ScreenBounds
	{
		get { return m_screenBounds; }
	}
}
