using UnityEngine;

/// <summary>
/// Puts the object's renderer (such as a TextMesh's MeshRenderer, which has no sorting fields in
/// the inspector) on a sorting layer and order. Values set from code apply at once.
/// </summary>
public class CustomSortingLayer : MonoBehaviour
{
	[SerializeField]
	private string m_sortingLayerName = "Default";
	[SerializeField]
	private int m_sortingOrder = 0;

	public string SortingLayerName
	{
		get { return m_sortingLayerName; }
		set
		{
			m_sortingLayerName = value;
			ApplySorting();
		}
	}

	public int SortingOrder
	{
		get { return m_sortingOrder; }
		set
		{
			m_sortingOrder = value;
			ApplySorting();
		}
	}

	void Awake()
	{
		ApplySorting();
	}

	void ApplySorting()
	{
		foreach (Renderer objRenderer in GetComponents<Renderer>())
		{
			objRenderer.sortingLayerName = m_sortingLayerName;
			objRenderer.sortingOrder = m_sortingOrder;
		}
	}
}
