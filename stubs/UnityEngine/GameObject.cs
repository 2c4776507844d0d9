// Stand-in for the Unity engine: GameObject (active flags, tags, components, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true, m_asset, m_sceneContent, m_pending, m_dontDestroy;
		string m_tag = "Untagged";
		/// <summary>
		/// Unity's layer is a property that reports an error for values outside 0 to 31; this field
		/// takes any int.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Engine.OnCreated(this);
			Engine.Attach(this, new Transform());
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is stored here, whereas Unity throws when a tag the project does not define
		/// is set.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf || m_asset || m_destroyed) return false;
				Transform p = transform.m_parent;
				return p == null || p.m_go.activeInHierarchy;
			}
		}
		public bool CompareTag(string t) { return m_tag == t; }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			Engine.RefreshTree(this);
		}

		public static GameObject Find(string name) { return Engine.FindActive(name); }
		/// <summary>
		/// An undefined tag gives null here and an empty array from FindGameObjectsWithTag, unlike
		/// Unity, which throws in both.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.Ordered())
				if (go.m_tag == tag && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in Engine.Ordered())
				if (go.m_tag == tag && go.activeInHierarchy) l.Add(go);
			return l.ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t) { return Engine.AddComponent(this, t, true); }

		internal Component FindComp(Type t)
		{
			foreach (Component c in m_components) if (t.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			Component c = FindComp(t);
			if (c == null && m_sceneContent && !m_destroyed) c = Engine.LenientComponent(this, t);
			return c;
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in m_components) if (c is T && !c.m_destroyed) l.Add((T)(object)c);
			return l.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] a = GetComponentsInChildren<T>(false);
			return a.Length > 0 ? a[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> l = new List<T>();
			Collect(this, includeInactive, l, true);
			return l.ToArray();
		}
		static void Collect<T>(GameObject go, bool inactive, List<T> l, bool root)
		{
			if (!inactive && !(root && !go.m_asset ? go.activeInHierarchy : go.m_activeSelf)) return;
			foreach (Component c in go.m_components) if (c is T && !c.m_destroyed) l.Add((T)(object)c);
			foreach (Transform ch in go.transform.m_children) Collect(ch.m_go, inactive, l, false);
		}

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, true); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, true); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options == SendMessageOptions.RequireReceiver); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
