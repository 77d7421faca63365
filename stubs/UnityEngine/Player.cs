// Stand-in for the Unity player's own part (scenes, frames, input devices, Inspector): the host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		internal static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();

		// how long a background level load takes, in game seconds
		public static float asyncLoadSeconds = 5.5f;

		public static IList<string> Drawn { get { return GUI.drawn; } }

		public static void AddLevel(int index, Action build) { levels[index] = build; }

		public static void LoadLevel(int index) { Application.LoadLevel(index); }

		public static void AddResource(string path, Object asset)
		{
			if (asset is GameObject) MakePrefab((GameObject)asset);
			Resources.assets[path] = asset;
		}

		// A prefab is kept out of the scene: it gets no messages and Find does not see it.
		public static GameObject MakePrefab(GameObject go)
		{
			go.asset = true;
			return go;
		}

		public static void Frame()
		{
			// Each frame is a fixed sixtieth of a second times timeScale, whereas the real player
			// measures the time between frames.
			Engine.Frame(Time.timeScale / 60f);
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds * 60f);
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			Screen.Reset();
			Resources.assets.Clear();
			levels.Clear();
			asyncLoadSeconds = 5.5f;
			Camera.main = null;
			AudioListener.volume = 1f;
			RenderSettings.skybox = new Material();
			Physics.Reset();
			GUI.skin = null;
			GUI.depth = 0;
			Event.current = new Event();
		}

		internal static void OnReset(Action hook) { Engine.resetHooks.Add(hook); }

		public static void Fill(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour)) continue;
				for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsStatic || f.GetValue(c) != null) continue;
						if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
						if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
						Type ft = f.FieldType;
						if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
						else if (typeof(Object).IsAssignableFrom(ft) && ft.Assembly == typeof(Object).Assembly && !ft.IsAbstract)
							f.SetValue(c, Blank(go, f.Name, ft));
					}
			}
		}

		static Object Blank(GameObject owner, string name, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
			{
				Object o = (Object)Activator.CreateInstance(type);
				o.name = name;
				return o;
			}
			GameObject child = new GameObject(name);
			child.transform.SetParent(owner.transform);
			if (type == typeof(GameObject)) return child;
			if (type == typeof(Transform)) return child.transform;
			return child.AddComponent(type);
		}

		public static void Press(string key)
		{
			if (Input.held.Add(key)) Input.down.Add(key);
		}

		public static void Release(string key)
		{
			if (Input.held.Remove(key)) Input.up.Add(key);
		}

		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		public static void Click(Vector2 screenPoint)
		{
			Input.mousePosition = new Vector3(screenPoint.x, screenPoint.y, 0);
			Input.click = screenPoint;
		}
	}
}
