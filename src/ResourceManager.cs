/*
 * Loads prefabs by Resources path. InstantiatePrefab also clones the loaded asset at a given
 * position with identity rotation. Both methods log an error and return null when the path does
 * not yield a GameObject.
 */
using UnityEngine;

public class ResourceManager : MonoBehaviour 
{
	public static GameObject InstantiatePrefab(string prefabPath,Vector3 position)
	{
		// The as-cast also gives null when an asset exists at the path but is not a GameObject, so
		// that case takes the not-found branch too.
		GameObject goPrefab = Resources.Load(prefabPath) as GameObject;
		if(goPrefab != null)
		{
			GameObject goPrefabInstance = null;
			goPrefabInstance = Instantiate(goPrefab, position, Quaternion.identity) as GameObject;
			return goPrefabInstance;
		}
		ObsatixLogger.LogError("Prefab "+prefabPath+" not found!!");
		return null;
	}

	public static GameObject LoadPrefab(string prefabPath)
	{
		GameObject goPrefab = Resources.Load(prefabPath) as GameObject;
		if(goPrefab == null)
		{
			ObsatixLogger.LogError("Prefab "+prefabPath+" not found!!");
			return null;
		}
		return goPrefab;
	}
}
