/*
 * Builds a random route from a set of base path objects. A randomly chosen base contributes the
 * world positions of its children whose names contain "Point", in child order. If that base has a
 * "Branches" child, the points of one randomly chosen branch are appended, without any name
 * filter. Instance is assigned in Start, so it is null before then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathManager : MonoBehaviour
{
	public List<GameObject> m_basePathList = new List<GameObject>();
	
	private static PathManager _instance;
	
	public static PathManager Instance
	{
		get
		{
			return _instance;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		_instance = this;
	}
	
	public List<Vector2> GetRandomPathPointsList()
	{
		List<Vector2> PathPoints = new List<Vector2>();
		
		// The integer Random.Range excludes its upper bound, so every index is valid, but
		// m_basePathList must not be empty.
		GameObject tempBasePath = m_basePathList[(UnityEngine.Random.Range(0,m_basePathList.Count))];
		
		foreach (Transform tempChild in tempBasePath.transform)
		{
			if (tempChild.name.Contains("Point"))
				PathPoints.Add(tempChild.transform.position);
		}
		
		
		//Check for branches list
		Transform branchesChild = tempBasePath.transform.FindChild("Branches");
		
		if (branchesChild != null)
		{
			List<Transform> branchesList = new List<Transform>();
		
			foreach (Transform tempChild in branchesChild)
			{
				branchesList.Add(tempChild);
			}
			
			// The "Branches" child needs at least one branch for this pick to have an index.
			Transform randomBranch = branchesList[(UnityEngine.Random.Range(0, branchesList.Count))];
			
			foreach (Transform tempChild in randomBranch)
			{
				PathPoints.Add(tempChild.transform.position);
			}
		}
		
		return PathPoints;
	}
}
