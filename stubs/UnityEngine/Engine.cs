// Stand-in for the Unity engine: the player loop (life cycle, coroutines, Invoke, Destroy, level
// loads), messages by name through reflection, Instantiate's deep copy, and the inspector fillers
// for scene content. Internal; the host drives it through StandIn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal const float Step = 1f / 30f;
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		class InvokeItem { public MonoBehaviour owner; public string name; public double due; public float repeat; public bool gone; }
		static List<InvokeItem> s_invokes = new List<InvokeItem>();
		static List<KeyValuePair<Object, double>> s_destroy = new List<KeyValuePair<Object, double>>();
		internal static List<KeyValuePair<string, bool>> s_loads = new List<KeyValuePair<string, bool>>();
		internal static int s_frame;
		internal static double s_time, s_levelStart;
		internal static bool s_quitRequested, s_quit;
		internal static int s_level;
		internal static string s_levelName = "";

		internal static List<string> s_sceneNames = new List<string>();
		internal static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, Func<GameObject>> s_prefabs = new Dictionary<string, Func<GameObject>>();
		internal static Dictionary<string, GameObject> s_prefabCache = new Dictionary<string, GameObject>();

		// ---------- creation contexts (scene/prefab builds, clones, lenient children) ----------
		class Ctx { public bool asset, scene; public List<GameObject> created = new List<GameObject>(); }
		static Stack<Ctx> s_ctx = new Stack<Ctx>();

		static Ctx Push(bool asset, bool scene) { Ctx c = new Ctx(); c.asset = asset; c.scene = scene; s_ctx.Push(c); return c; }
		/// <summary>Ends a context; at the outermost one the new objects leave the pending state and get Awake/OnEnable.</summary>
		static bool Pop(Ctx c)
		{
			s_ctx.Pop();
			if (s_ctx.Count > 0) { s_ctx.Peek().created.AddRange(c.created); return false; }
			foreach (GameObject go in c.created) go.m_pending = false;
			foreach (GameObject go in c.created) RefreshOwn(go);
			return true;
		}

		internal static void OnCreated(GameObject go)
		{
			if (s_ctx.Count > 0)
			{
				Ctx c = s_ctx.Peek();
				go.m_asset = c.asset; go.m_sceneContent = c.scene; go.m_pending = true;
				c.created.Add(go);
			}
			if (!go.m_asset) s_objects.Add(go);
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.m_go = go;
			go.m_components.Add(c);
			if (c is MonoBehaviour && !go.m_asset) s_behaviours.Add((MonoBehaviour)c);
		}

		internal static Component AddComponent(GameObject go, Type t, bool refresh)
		{
			if (typeof(Transform).IsAssignableFrom(t))
			{
				Transform old = go.transform;
				if (t.IsInstanceOfType(old)) return old;
				Transform nt = (Transform)Activator.CreateInstance(t, true);
				nt.m_go = go; nt.m_parent = old.m_parent; nt.m_children = old.m_children;
				nt.m_localPosition = old.m_localPosition; nt.m_localEuler = old.m_localEuler; nt.m_localScale = old.m_localScale;
				foreach (Transform ch in nt.m_children) ch.m_parent = nt;
				if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = nt;
				go.m_components[0] = nt;
				return nt;
			}
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (r != null && go.FindComp(r) == null) AddComponent(go, r, refresh);
			Component c = (Component)Activator.CreateInstance(t, true);
			Attach(go, c);
			if (refresh && c is Behaviour) Refresh((Behaviour)c);
			return c;
		}

		static Type Concrete(Type t)
		{
			if (t.IsAbstract || t.IsInterface || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
			return typeof(Component).IsAssignableFrom(t) ? t : null;
		}

		internal static Transform NewChild(Transform parent, string name)
		{
			Ctx c = Push(parent.m_go.m_asset, true);
			GameObject go = new GameObject(name);
			go.transform.m_parent = parent;
			parent.m_children.Add(go.transform);
			Pop(c);
			return go.transform;
		}

		internal static Component LenientComponent(GameObject go, Type t)
		{
			Type ct = Concrete(t);
			if (ct == null) return null;
			Ctx c = Push(go.m_asset, true);
			Component comp = AddComponent(go, ct, false);
			foreach (Component k in go.m_components.ToArray()) FillObject(k, go, 1);
			if (Pop(c) && !go.m_pending) RefreshOwn(go);
			return comp;
		}

		// ---------- life cycle ----------
		internal static void Refresh(Behaviour b)
		{
			GameObject go = b.m_go;
			if (go == null || go.m_pending || go.m_asset) return;
			MonoBehaviour mb = b as MonoBehaviour;
			bool act = go.activeInHierarchy && !b.m_destroyed;
			if (act && !b.m_awoken)
			{
				b.m_awoken = true;
				if (mb != null) Lifecycle(mb, "Awake", null);
				act = go.activeInHierarchy && !b.m_destroyed;
			}
			bool on = act && b.m_enabled;
			if (on && !b.m_live) { b.m_live = true; if (mb != null) Lifecycle(mb, "OnEnable", null); }
			else if (!on && b.m_live) { b.m_live = false; if (mb != null) Lifecycle(mb, "OnDisable", null); }
			if (mb != null && !go.activeInHierarchy) StopCoroutines(mb, x => true);
		}
		static void RefreshOwn(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray()) if (c is Behaviour) Refresh((Behaviour)c);
		}
		internal static void RefreshTree(GameObject go)
		{
			if (go.m_pending) return;
			RefreshOwn(go);
			foreach (Transform ch in go.transform.m_children.ToArray()) RefreshTree(ch.m_go);
		}

		static bool Live(MonoBehaviour b) { return !b.m_destroyed && b.m_live && b.m_go != null && !b.m_go.m_destroyed && b.m_go.activeInHierarchy; }

		internal static void Frame()
		{
			s_frame++;
			// Time moves by exactly 1/30 s per frame, and each frame calls FixedUpdate once; Unity
			// advances time by the real frame duration and may run FixedUpdate zero or several
			// times in one frame.
			s_time = s_frame / 30.0;
			Time.s_deltaTime = Step;
			MonoBehaviour[] bs = s_behaviours.ToArray();
			foreach (MonoBehaviour b in bs) if (Live(b) && !b.m_started) { b.m_started = true; Lifecycle(b, "Start", null); }
			foreach (MonoBehaviour b in bs) if (Live(b) && b.m_started) Lifecycle(b, "FixedUpdate", null);
			Rigidbody2D.Step(Step);
			Resume(3);
			foreach (MonoBehaviour b in bs) if (Live(b) && b.m_started) Lifecycle(b, "Update", null);
			RunInvokes();
			Resume(0);
			foreach (MonoBehaviour b in bs) if (Live(b) && b.m_started) Lifecycle(b, "LateUpdate", null);
			GUI.BeginFrame();
			// OnGUI runs once per frame here, while Unity calls it at least twice per frame (for
			// the layout and repaint events) and again for each input event.
			foreach (MonoBehaviour b in s_behaviours.ToArray()) if (Live(b)) Lifecycle(b, "OnGUI", null);
			GUI.EndFrame();
			Resume(2);
			RunDestroys();
			RunLoads();
			RunDestroys();
			s_objects.RemoveAll(g => g.m_destroyed);
			s_behaviours.RemoveAll(b => b.m_destroyed || b.m_go.m_destroyed);
			Input.EndFrame();
			if (s_quitRequested && !s_quit) Quit();
		}

		internal static void Quit()
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray()) if (b.m_awoken && !b.m_destroyed) Lifecycle(b, "OnApplicationQuit", null);
			foreach (GameObject go in Roots()) DestroyNow(go);
			s_quit = true;
		}

		internal static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray()) if (b.m_awoken && !b.m_destroyed && b.m_go.activeInHierarchy) Lifecycle(b, "OnApplicationPause", paused);
		}

		// ---------- scenes and prefabs ----------
		internal static bool BuildScene(string name)
		{
			Action build;
			if (name == null || !s_scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return false;
			}
			Ctx c = Push(false, true);
			try { build(); } catch (Exception e) { LogException(e); }
			foreach (GameObject go in c.created.ToArray()) foreach (Component k in go.m_components.ToArray()) FillObject(k, go, 0);
			Pop(c);
			return true;
		}

		internal static GameObject Prefab(string path)
		{
			GameObject go;
			if (s_prefabCache.TryGetValue(path, out go)) return go;
			Func<GameObject> build;
			if (!s_prefabs.TryGetValue(path, out build)) return null;
			Ctx c = Push(true, true);
			try { go = build(); } catch (Exception e) { LogException(e); go = null; }
			foreach (GameObject g in c.created.ToArray()) foreach (Component k in g.m_components.ToArray()) FillObject(k, g, 0);
			Pop(c);
			s_prefabCache[path] = go;
			return go;
		}

		static void RunLoads()
		{
			while (s_loads.Count > 0)
			{
				KeyValuePair<string, bool> l = s_loads[0];
				s_loads.RemoveAt(0);
				if (!s_scenes.ContainsKey(l.Key)) { BuildScene(l.Key); continue; }
				if (!l.Value) foreach (GameObject go in Roots()) if (!go.m_dontDestroy) DestroyNow(go);
				int index = s_sceneNames.IndexOf(l.Key);
				if (!l.Value) { s_level = index; s_levelName = l.Key; s_levelStart = s_time; }
				BuildScene(l.Key);
				foreach (MonoBehaviour b in s_behaviours.ToArray())
					if (b.m_awoken && !b.m_destroyed && b.m_go.activeInHierarchy) Lifecycle(b, "OnLevelWasLoaded", index);
			}
		}

		// ---------- finding ----------
		internal static List<GameObject> Roots()
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in s_objects) if (!go.m_destroyed && go.transform.m_parent == null) l.Add(go);
			return l;
		}
		internal static List<GameObject> Ordered()
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in Roots()) AddTree(go, l);
			return l;
		}
		static void AddTree(GameObject go, List<GameObject> l)
		{
			l.Add(go);
			foreach (Transform c in go.transform.m_children) AddTree(c.m_go, l);
		}
		internal static string Path(GameObject go)
		{
			string p = go.name;
			for (Transform t = go.transform.m_parent; t != null; t = t.m_parent) p = t.m_go.name + "/" + p;
			return p;
		}
		internal static GameObject FindActive(string nameOrPath)
		{
			string[] parts = nameOrPath.TrimStart('/').Split('/');
			bool rooted = nameOrPath.StartsWith("/");
			foreach (GameObject go in Ordered())
			{
				if (!go.activeInHierarchy) continue;
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.m_go.name == parts[i]) { t = t.m_parent; i--; }
				if (i < 0 && (!rooted || t == null)) return go;
			}
			return null;
		}

		// ---------- messages ----------
		static Dictionary<Type, Dictionary<string, List<MethodInfo>>> s_methods = new Dictionary<Type, Dictionary<string, List<MethodInfo>>>();

		static MethodInfo FindMethod(Type t, string name, bool hasValue)
		{
			Dictionary<string, List<MethodInfo>> d;
			if (!s_methods.TryGetValue(t, out d))
			{
				d = new Dictionary<string, List<MethodInfo>>();
				for (Type x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
					foreach (MethodInfo m in x.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						if (m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
						List<MethodInfo> l;
						if (!d.TryGetValue(m.Name, out l)) d[m.Name] = l = new List<MethodInfo>();
						l.Add(m);
					}
				s_methods[t] = d;
			}
			List<MethodInfo> ms;
			if (name == null || !d.TryGetValue(name, out ms)) return null;
			int want = hasValue ? 1 : 0;
			foreach (MethodInfo m in ms) if (m.GetParameters().Length == want) return m;
			return ms[0];
		}

		/// <summary>Calls a method by name (private too); false when there is none.</summary>
		internal static bool CallMethod(MonoBehaviour b, string name, object value, bool hasValue, out object result)
		{
			result = null;
			MethodInfo m = FindMethod(b.GetType(), name, hasValue);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				if (!hasValue)
				{
					Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name + ". Calling function " + name + " with no parameters but the function requires 1.");
					return true;
				}
				object arg;
				if (!ConvertArg(value, ps[0].ParameterType, out arg))
				{
					Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name + ": the argument " + value + " is not a " + ps[0].ParameterType.Name + ".");
					return true;
				}
				args = new object[] { arg };
			}
			try { result = m.Invoke(b, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
			return true;
		}

		static bool ConvertArg(object v, Type t, out object r)
		{
			r = v;
			if (v == null) { r = t.IsValueType ? Activator.CreateInstance(t) : null; return true; }
			if (t.IsInstanceOfType(v)) return true;
			try
			{
				if (t.IsEnum && v is IConvertible) { r = Enum.ToObject(t, Convert.ToInt64(v)); return true; }
				if (t.IsPrimitive && v is IConvertible) { r = Convert.ChangeType(v, t); return true; }
			}
			catch (Exception) { }
			return false;
		}

		static void Lifecycle(MonoBehaviour b, string name, object arg)
		{
			object r;
			MethodInfo m = FindMethod(b.GetType(), name, arg != null);
			if (m == null || m.GetParameters().Length != (arg != null ? 1 : 0)) return;
			CallMethod(b, name, arg, arg != null, out r);
			if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, null);
		}

		internal static bool SendMessage(GameObject go, string name, object value, bool hasValue, bool require)
		{
			if (ReferenceEquals(go, null) || go.m_destroyed) return false;
			bool found = false;
			if (go.activeInHierarchy)
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_destroyed || FindMethod(mb.GetType(), name, hasValue) == null) continue;
					found = true;
					object r;
					CallMethod(mb, name, value, hasValue, out r);
					if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, null);
				}
			if (!found && require) Debug.LogError("SendMessage " + name + " has no receiver! (" + Path(go) + ")");
			return found;
		}

		internal static void LogException(Exception e)
		{
			string[] st = (e.StackTrace ?? "").Split('\n');
			string at = "";
			for (int i = 0; i < st.Length && i < 3; i++) at += "\n  " + st[i].Trim();
			Console.WriteLine("[Exception] " + e.GetType().Name + ": " + e.Message + at);
		}

		// ---------- coroutines ----------
		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator e, string name)
		{
			if (e == null) return null;
			if (b.m_go == null || !b.m_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (b.m_go == null ? "" : b.m_go.name) + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_owner = b; c.m_root = e; c.m_name = name;
			c.m_stack.Push(e);
			s_coroutines.Add(c);
			StepCoroutine(c);
			return c;
		}

		static void StepCoroutine(Coroutine c)
		{
			while (!c.m_done)
			{
				if (c.m_stack.Count == 0) { c.m_done = true; break; }
				IEnumerator top = c.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { LogException(e); c.m_done = true; break; }
				if (c.m_done) break;
				if (!moved) { c.m_stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { c.m_stack.Push((IEnumerator)y); continue; }
				c.m_frame = s_frame; c.m_other = null; c.m_kind = 0;
				if (y is WaitForSeconds) { c.m_kind = 1; c.m_until = (float)s_time + ((WaitForSeconds)y).m_seconds; }
				else if (y is WaitForEndOfFrame) c.m_kind = 2;
				else if (y is WaitForFixedUpdate) c.m_kind = 3;
				else if (y is Coroutine) { c.m_kind = 4; c.m_other = (Coroutine)y; }
				break;
			}
		}

		static void Resume(int phase)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done) continue;
				MonoBehaviour b = c.m_owner;
				if (b.m_destroyed || b.m_go == null || b.m_go.m_destroyed || !b.m_go.activeInHierarchy) { c.m_done = true; continue; }
				bool go;
				if (phase == 2) go = c.m_kind == 2;
				else if (phase == 3) go = c.m_kind == 3 && c.m_frame < s_frame;
				else if (c.m_frame >= s_frame) go = false;
				else if (c.m_kind == 0) go = true;
				else if (c.m_kind == 1) go = s_time + 1e-4 >= c.m_until;
				else if (c.m_kind == 4) go = c.m_other.m_done;
				else go = false;
				if (go) StepCoroutine(c);
			}
			s_coroutines.RemoveAll(x => x.m_done);
		}

		internal static void StopCoroutines(MonoBehaviour b, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_coroutines) if (ReferenceEquals(c.m_owner, b) && !c.m_done && which(c)) c.m_done = true;
		}

		// ---------- Invoke ----------
		internal static void AddInvoke(MonoBehaviour b, string name, float time, float repeat)
		{
			InvokeItem i = new InvokeItem();
			i.owner = b; i.name = name; i.due = s_time + time; i.repeat = repeat;
			s_invokes.Add(i);
		}
		internal static void CancelInvoke(MonoBehaviour b, string name)
		{
			foreach (InvokeItem i in s_invokes) if (ReferenceEquals(i.owner, b) && (name == null || i.name == name)) i.gone = true;
			s_invokes.RemoveAll(i => i.gone);
		}
		internal static bool IsInvoking(MonoBehaviour b, string name)
		{
			foreach (InvokeItem i in s_invokes) if (ReferenceEquals(i.owner, b) && i.name == name && !i.gone) return true;
			return false;
		}
		static void RunInvokes()
		{
			foreach (InvokeItem i in s_invokes.ToArray())
			{
				if (i.gone) continue;
				if (i.owner.m_destroyed || i.owner.m_go == null || i.owner.m_go.m_destroyed) { i.gone = true; continue; }
				if (s_time + 1e-4 < i.due) continue;
				if (i.repeat >= 0) i.due += Math.Max(i.repeat, Step); else i.gone = true;
				if (!i.owner.m_go.activeInHierarchy) continue;
				object r;
				if (!CallMethod(i.owner, i.name, null, false, out r))
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
			}
			s_invokes.RemoveAll(i => i.gone);
		}

		// ---------- Destroy ----------
		internal static void QueueDestroy(Object o, float t)
		{
			if (ReferenceEquals(o, null)) return;
			s_destroy.Add(new KeyValuePair<Object, double>(o, s_time + t));
		}
		static void RunDestroys()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (KeyValuePair<Object, double> p in s_destroy.ToArray())
					if (p.Value <= s_time + 1e-4) { s_destroy.Remove(p); DestroyNow(p.Key); any = true; }
			}
		}
		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.m_destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				DestroyTree(go);
				Transform p = go.transform.m_parent;
				if (p != null) p.m_children.Remove(go.transform);
				return;
			}
			Component c = o as Component;
			if (c == null) { o.m_destroyed = true; return; }
			if (c is Transform) { DestroyNow(c.m_go); return; }
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.m_live) { mb.m_live = false; Lifecycle(mb, "OnDisable", null); }
			if (mb != null && mb.m_awoken) Lifecycle(mb, "OnDestroy", null);
			c.m_destroyed = true;
			if (c.m_go != null) c.m_go.m_components.Remove(c);
		}
		static void DestroyTree(GameObject go)
		{
			if (go.m_destroyed) return;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_live) { mb.m_live = false; Lifecycle(mb, "OnDisable", null); }
			}
			foreach (Transform ch in go.transform.m_children.ToArray()) DestroyTree(ch.m_go);
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_awoken && !mb.m_destroyed) Lifecycle(mb, "OnDestroy", null);
			}
			go.m_destroyed = true;
			foreach (Component c in go.m_components) c.m_destroyed = true;
		}

		// ---------- Instantiate ----------
		class RefEq : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}

		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (src == null && original is Component) src = ((Component)original).m_go;
			if (src == null)
			{
				Object copy = original.CloneAsset();
				copy.m_destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefEq());
			Ctx c = Push(false, src.m_sceneContent);
			GameObject root = CloneGo(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in new List<KeyValuePair<Object, Object>>(map))
			{
				Component from = p.Key as Component;
				if (from == null) continue;
				CopyFields(from, p.Value, map, 0);
				if (from is Behaviour) ((Behaviour)p.Value).m_enabled = ((Behaviour)from).m_enabled;
			}
			if (pos.HasValue) root.transform.position = pos.Value;
			if (rot.HasValue) root.transform.rotation = rot.Value;
			Pop(c);
			if (s_ctx.Count == 0) RefreshTree(root);
			return map[original];
		}

		static GameObject CloneGo(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.m_activeSelf = src.m_activeSelf; go.tag = src.tag; go.layer = src.layer;
			if (src.transform.GetType() != typeof(Transform)) AddComponent(go, src.transform.GetType(), false);
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform;
			t.m_localPosition = src.transform.m_localPosition; t.m_localEuler = src.transform.m_localEuler; t.m_localScale = src.transform.m_localScale;
			if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
			for (int i = 1; i < src.m_components.Count; i++)
			{
				Component k = src.m_components[i];
				if (k.m_destroyed) continue;
				Component n = (Component)Activator.CreateInstance(k.GetType(), true);
				Attach(go, n);
				map[k] = n;
			}
			foreach (Transform ch in src.transform.m_children) CloneGo(ch.m_go, t, map);
			return go;
		}

		static readonly Assembly s_stubs = typeof(Object).Assembly;
		static bool Stops(Type t) { return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform); }

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (f.DeclaringType.Assembly == s_stubs) return true;
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType);
		}
		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsInterface) return false;
			if (t.Assembly == s_stubs && t.IsValueType) return true;
			return t.IsSerializable;
		}
		static bool PlainClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsSerializable && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && !t.IsArray;
		}
		static object New(Type t)
		{
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); !Stops(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object r; return map.TryGetValue(o, out r) ? r : o; }
			Type t = v.GetType();
			if (t.IsValueType || t == typeof(string)) return v;
			Array a = v as Array;
			if (a != null && a.Rank == 1)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) nl.Add(CopyValue(x, map, depth));
				return nl;
			}
			if (depth < 8 && PlainClass(t))
			{
				object n = New(t);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return v;
		}

		// ---------- inspector fillers for scene content ----------
		/// <summary>Fills a component's (or plain serialized object's) unset inspector fields as Unity's
		/// serializer would, and gives unset object references a blank child named after the field.</summary>
		static void FillObject(object o, GameObject go, int depth)
		{
			for (Type t = o.GetType(); !Stops(t) && t.Assembly != s_stubs; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!Serialized(f)) continue;
					object v = f.GetValue(o);
					// A null GameObject or component field gets a new empty child named after the
					// field, which Unity's serializer does not create; in Unity such references
					// stay null.
					if (v == null) { v = NewFill(f.FieldType, f.Name, go, depth); if (v != null) f.SetValue(o, v); }
					else if (depth < 6 && PlainClass(v.GetType())) FillObject(v, go, depth + 1);
					else if (depth < 6 && v is IList && !(v is Array && ((Array)v).Rank != 1))
						foreach (object x in (IList)v) if (x != null && PlainClass(x.GetType())) FillObject(x, go, depth + 1);
				}
		}
		static object NewFill(Type t, string name, GameObject go, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (t == typeof(GameObject)) return depth < 3 ? NewChild(go.transform, name).m_go : null;
			if (typeof(Component).IsAssignableFrom(t))
			{
				Type ct = Concrete(t);
				if (depth >= 3 || ct == null) return null;
				Transform ch = NewChild(go.transform, name);
				Component nc = AddComponent(ch.m_go, ct, false);
				foreach (Component k in ch.m_go.m_components.ToArray()) FillObject(k, ch.m_go, depth + 1);
				return nc;
			}
			if (depth < 6 && PlainClass(t)) { object n = New(t); FillObject(n, go, depth + 1); return n; }
			return null;
		}

		// ---------- reset ----------
		internal static void Reset()
		{
			s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroy.Clear(); s_loads.Clear();
			s_prefabCache.Clear(); s_ctx.Clear();
			s_frame = 0; s_time = 0; s_levelStart = 0; s_level = 0; s_levelName = "";
			s_quit = false; s_quitRequested = false;
			Time.s_deltaTime = 0;
			Input.Reset(); GUI.Reset(); PlayerPrefs.Load(); Random.Reset(); Camera.s_made = null; Camera.s_cached = null;
		}
	}
}
