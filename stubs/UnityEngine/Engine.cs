// Stand-in for the Unity player loop: object registry, messages by reflection, coroutines, invokes, destroy, levels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Action> resetHooks = new List<Action>();
		internal static int levelToLoad = -1;
		internal static AsyncOperation levelOperation;
		internal static float fixedClock;
		internal static bool inFixed;

		class Invocation { public MonoBehaviour target; public string method; public float at, repeat; }

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> Live()
		{
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed) yield return go;
		}
		internal static IEnumerable<GameObject> Tree(GameObject root)
		{
			yield return root;
			foreach (Transform c in root.transform.children.ToArray())
				foreach (GameObject go in Tree(c.gameObject)) yield return go;
		}

		// ---- reflection messages ----
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo candidate in t.GetMethods(Flags))
					if (candidate.Name == name && candidate.GetParameters().Length <= 1) { m = candidate; break; }
			methodCache[key] = m;
			return m;
		}

		internal static object Call(MonoBehaviour target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return null;
			return Invoke(target, m, m.GetParameters().Length == 0 ? new object[0] : new object[] { value });
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) any |= Message(mb, name, value);
			}
			return any;
		}

		// calls the method if the behaviour has it (a coroutine is started); false when it hasn't
		static bool Message(MonoBehaviour mb, string name, object value = null)
		{
			if (Find(mb.GetType(), name) == null) return false;
			object r = Call(mb, name, value);
			if (r is IEnumerator) StartRoutine(mb, (IEnumerator)r, name);
			return true;
		}

		// ---- lifecycle ----
		internal static void Added(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) behaviours.Add(mb);
			if (mb != null && c.gameObject.activeInHierarchy) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Message(mb, "Awake");
			}
			if (mb.behaviourEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Message(mb, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.activeInHierarchy != wasActive) Toggle(go, wasActive);
		}

		static void Toggle(GameObject g, bool wasActive)
		{
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (wasActive)
				{
					if (mb.behaviourEnabled && mb.awoken) Message(mb, "OnDisable");
					foreach (Coroutine r in mb.routines) r.done = true;
				}
				else Wake(mb);
			}
			foreach (Transform child in g.transform.children.ToArray())
				if (child.gameObject.active) Toggle(child.gameObject, wasActive);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !b.gameObject.activeInHierarchy) return;
			if (b.behaviourEnabled) Wake(mb);
			else Message(mb, "OnDisable");
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.behaviourEnabled && mb.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Runs(mb)) list.Add(mb);
			return list;
		}

		internal static void RunStarts()
		{
			bool again = true;
			while (again)
			{
				again = false;
				foreach (MonoBehaviour mb in Behaviours())
					if (!mb.started && Runs(mb) && !Dying(mb))
					{
						mb.started = true;
						again = true;
						Message(mb, "Start");
					}
			}
		}

		// destroyed this frame, itself or with an object above it
		static bool Dying(MonoBehaviour mb)
		{
			if (mb.dying) return true;
			for (Transform t = mb.transform; t != null; t = t.parent)
				if (t.gameObject.dying) return true;
			return false;
		}

		internal static void Broadcast(string name)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (Runs(mb) && mb.started) Message(mb, name);
		}

		// ---- one frame ----
		internal static void Frame(float dt)
		{
			Time.frameDelta = dt;
			Time.frameCount++;
			RunStarts();
			fixedClock += dt;
			// Unity caps the time one frame may hand to physics (Time.maximumDeltaTime), but this
			// stub has no cap, so a dt of 1 with a fixedDeltaTime of 0.02 runs FixedUpdate 50
			// times in that frame.
			while (fixedClock >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedClock -= Time.fixedDeltaTime;
				inFixed = true;
				Time.fixedTime += Time.fixedDeltaTime;
				Time.time = Time.fixedTime;
				Time.timeSinceLevelLoad = Time.time - Time.levelLoadedAt;
				Broadcast("FixedUpdate");
				inFixed = false;
				RunStarts();
			}
			Time.time = Time.fixedTime + fixedClock;
			Time.timeSinceLevelLoad = Time.time - Time.levelLoadedAt;
			Time.realtimeSinceStartup += dt / (Time.timeScale > 0 ? Time.timeScale : 1f);
			Broadcast("Update");
			RunInvokes();
			RunRoutines(false);
			Broadcast("LateUpdate");
			// Unity calls OnGUI several times a frame, once per event such as layout and repaint,
			// while this stub calls it once a frame with a new empty Event.
			Event.current = new Event();
			GUI.drawn.Clear();
			GUILayout.line = 0;
			Broadcast("OnGUI");
			Input.EndFrame();
			RunRoutines(true);
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> d in pendingDestroy.ToArray())
				if (d.Value <= Time.time + 1e-5f)
				{
					pendingDestroy.Remove(d);
					DestroyNow(d.Key);
				}
			AsyncOperation op = levelOperation;
			if (op != null && Time.time >= op.readyAt - 1e-5f)
			{
				// the loading scene sees its operation done before the new level replaces it
				levelOperation = null;
				levelToLoad = op.level;
				op.isDone = true;
				RunRoutines(false);
			}
			if (levelToLoad >= 0)
			{
				int level = levelToLoad;
				levelToLoad = -1;
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad && !go.asset) DestroyNow(go);
				objects.RemoveAll(o => o.destroyed);
				Application.loadedLevel = level;
				Time.levelLoadedAt = Time.time;
				Time.timeSinceLevelLoad = 0;
				Action build;
				if (Player.levels.TryGetValue(level, out build)) build();
				else Debug.LogError("Level " + level + " couldn't be loaded");
			}
		}

		internal static void ScheduleDestroy(Object obj, float at)
		{
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, at));
			if (at <= Time.time) obj.dying = true;
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour) Retire((MonoBehaviour)c, active);
					c.destroyed = true;
				}
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is MonoBehaviour) Retire((MonoBehaviour)comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.components.Remove(comp);
			}
			obj.destroyed = true;
		}

		// a destroyed behaviour's last messages; it leaves the player loop
		static void Retire(MonoBehaviour mb, bool active)
		{
			if (active && mb.behaviourEnabled && mb.awoken) Message(mb, "OnDisable");
			if (mb.awoken) Message(mb, "OnDestroy");
			behaviours.Remove(mb);
		}

		// ---- coroutines ----
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine c = new Coroutine { routine = routine, owner = owner, method = method };
			owner.routines.Add(c);
			Step(c);
			return c;
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.waiting;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c.resumeAt - 1e-5f;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			return true;
		}

		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { c.done = true; c.owner.routines.Remove(c); return; }
			c.waiting = c.routine.Current;
			if (c.waiting is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)c.waiting).seconds;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.routines.Count == 0) continue;
				foreach (Coroutine c in mb.routines.ToArray())
				{
					if (c.done || mb.destroyed || !mb.gameObject.activeInHierarchy) { mb.routines.Remove(c); c.done = true; continue; }
					if (Ready(c, endOfFrame)) Step(c);
				}
			}
		}

		// ---- invokes ----
		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { target = target, method = method, at = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Exists(i => i.target == (object)target && i.method == method);
		}
		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.target.destroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.at - 1e-5f || !i.target.gameObject.activeInHierarchy) continue;
				if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
				Call(i.target, i.method, null);
			}
		}

		// ---- Instantiate ----
		internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CopyTree(original, null, map);
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Value is Component && !(pair.Value is Transform)) CopyFields(pair.Key, pair.Value, map);
			copy.name = original.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			copy.active = false;
			copy.SetActive(original.active);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.active = false;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null)
			{
				copy.transform.SetParent(parent);
				copy.active = source.active;
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType());
				nc.owner = copy;
				if (c is Behaviour) ((Behaviour)nc).behaviourEnabled = ((Behaviour)c).behaviourEnabled;
				copy.components.Add(nc);
				if (nc is MonoBehaviour) behaviours.Add((MonoBehaviour)nc);
				map[c] = nc;
			}
			foreach (Transform child in source.transform.children)
				if (!child.destroyed) CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			// Unity's Instantiate copies only serialized fields, while this stub copies every
			// instance field that is not readonly, private and non-serialized ones included, and
			// rebuilds any generic IList, not only List<T>.
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.Name == "routines") continue;
					if (t == typeof(MonoBehaviour) && f.Name != "useGUILayout") continue;
					object v = f.GetValue(from);
					if (v is Array)
					{
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++) a.SetValue(Repoint(a.GetValue(i), map), i);
						v = a;
					}
					else if (v is IList && v.GetType().IsGenericType)
					{
						// serialized lists are copied like arrays, their references re-pointed
						IList l = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in (IList)v) l.Add(Repoint(e, map));
						v = l;
					}
					else v = Repoint(v, map);
					f.SetValue(to, v);
				}
		}

		// a reference into the original points at its copy
		static object Repoint(object v, Dictionary<object, object> map)
		{
			object mapped;
			return v != null && map.TryGetValue(v, out mapped) ? mapped : v;
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			pendingDestroy.Clear();
			invokes.Clear();
			levelToLoad = -1;
			levelOperation = null;
			fixedClock = 0;
			foreach (Action hook in resetHooks) hook();
		}
	}
}
