// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal readonly int instanceId = ++nextId;
		internal bool destroyed;
		internal bool keepOnLoad;
		internal bool dying;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() { return instanceId; }

		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, Time.time + t);
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Copy(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Copy(original, position, rotation); }

		static Object Copy(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original is GameObject) return Engine.Clone((GameObject)original, position, rotation);
			if (original is Component) return Engine.Clone(((Component)original).gameObject, position, rotation).GetComponent(original.GetType());
			// Other objects get a shallow MemberwiseClone that also copies the readonly
			// instanceId, so the copy reports the original's GetInstanceID, while Unity copies
			// serialized data into a new object with its own ID.
			Object copy = (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.Live())
				if (go.activeInHierarchy)
				{
					Component c = go.GetComponent(type);
					if (c != null) return c;
				}
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool asset;
		Transform trans;
		/// <summary>
		/// Any string is accepted here, while Unity throws when a tag that is not defined in the
		/// project is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			trans = new Transform();
			trans.owner = this;
			components.Add(trans);
			Engine.Register(this);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (trans.parent == null ? !asset : trans.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			Engine.ActiveChanged(this, was);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }

		public bool CompareTag(string t) { return tag == t; }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T) list.Add((T)(object)c);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, list);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		/// <summary>
		/// Adds nothing named by RequireComponent, whose constructor discards its type, while Unity
		/// also adds the components a type requires.
		/// </summary>
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.owner = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject go in Engine.Tree(this))
				if (go.activeInHierarchy) any |= Engine.Send(go, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed) continue;
				if (go.name != path[path.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.transform;
				bool ok = true;
				for (int i = path.Length - 2; i >= 0 && ok; i--)
				{
					t = t.parent;
					ok = t != null && t.name == path[i];
				}
				if (ok && (!name.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that is not defined just yields null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.objects)
				if (go.tag == tag && !go.destroyed && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Collider collider { get { return owner.collider; } }
		public Renderer renderer { get { return owner.renderer; } }
		public ParticleSystem particleSystem { get { return owner.particleSystem; } }
		public AudioSource audio { get { return owner.audio; } }
		public Camera camera { get { return owner.camera; } }
		public Light light { get { return owner.light; } }

		public bool active { get { return owner.activeSelf; } set { owner.SetActive(value); } }
		public bool CompareTag(string t) { return owner.tag == t; }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { owner.BroadcastMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool behaviourEnabled = true;
		public bool enabled
		{
			get { return behaviourEnabled; }
			set
			{
				if (behaviourEnabled == value) return;
				behaviourEnabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object waiting;
		internal float resumeAt;
		internal bool done;
		internal string method;
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		internal int level;
		internal float readyAt;
		public bool isDone { get; internal set; }
		/// <summary>
		/// Jumps straight from 0 to 1, while Unity's AsyncOperation reports intermediate progress
		/// during loading.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	/// <summary>
	/// Keeps neither bound, while Unity's RangeAttribute exposes min and max as fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = Engine.Call(this, methodName, value);
			return r is IEnumerator ? Engine.StartRoutine(this, (IEnumerator)r, methodName) : null;
		}
		public void StopCoroutine(string methodName) { foreach (Coroutine c in routines) if (c.method == methodName) c.done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in routines) if (c.routine == routine) c.done = true; }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in routines) c.done = true; }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
	}
}
