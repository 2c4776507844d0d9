using UnityEngine;

public class InitializeGame : MonoBehaviour {
	public GameObject ManagersGO;
	/// <summary>
	/// Set once the config fetch completes, so StartManagers runs only on the first qualifying
	/// frame.
	/// </summary>
	public bool m_managersStarted;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Polls every frame until ConfigManager reports the fetch complete.
		if(ConfigManager.Instance.IsConfigFetchComplete() && !m_managersStarted)
		{
			ObsatixLogger.Log(" InitializeGame().  " + Time.time);
			m_managersStarted = true;
			StartManagers();
		}
	}
	
	void StartManagers() {
		// An already active ManagersGO is left untouched.
		if(!ManagersGO.activeSelf)
		{
			ManagersGO.SetActive(true);
			DontDestroyOnLoad(ManagersGO);
		}
	}
	
}
