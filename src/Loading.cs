using UnityEngine;

public class Loading : MonoBehaviour {
	public GameObject m_loading;

	// Use this for initialization
	void Start () {
		// Invoke finds LoadLevel by its name string, so renaming the method silently stops the
		// load.
		Invoke("LoadLevel", 1.0f);
	}
	
	void LoadLevel()
	{
		// Additive loading keeps this scene's objects alive alongside the slot game.
		Application.LoadLevelAdditive("SlotGame");
	}
	
	// Update is called once per frame
	void Update () {
	}
}
