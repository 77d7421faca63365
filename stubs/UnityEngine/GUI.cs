// Stand-in for Unity's immediate-mode GUI: nothing is drawn; texts are kept for the host and clicks hit buttons.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown, MouseUp, MouseMove, KeyDown, KeyUp, Repaint, Layout, Ignore }

	public class Event
	{
		/// <summary>
		/// Built once from Input.click when first used, where Unity sets a new Event.current for
		/// each GUI event.
		/// </summary>
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
		public Vector2 mousePosition;

		internal Event()
		{
			if (Input.click.HasValue)
			{
				type = EventType.MouseDown;
				mousePosition = new Vector2(Input.click.Value.x, Screen.height - Input.click.Value.y);
			}
		}
	}

	public class GUIStyleState { public Texture2D background; public Color textColor = Color.black; }

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), active = new GUIStyleState(), hover = new GUIStyleState();
	}

	public class GUISkin : Object
	{
		public GUIStyle button = new GUIStyle(), textArea = new GUIStyle(), box = new GUIStyle(), label = new GUIStyle();
	}

	public static class GUI
	{
		static readonly GUISkin defaultSkin = new GUISkin();
		static GUISkin current;
		internal static readonly List<string> drawn = new List<string>();

		public static int depth;
		public static GUISkin skin { get { return current ?? defaultSkin; } set { current = value; } }

		internal static bool Hit(Rect r)
		{
			Event e = Event.current;
			return e.type == EventType.MouseDown && r.Contains(e.mousePosition);
		}

		public static void Box(Rect position, string text) { drawn.Add(text); }
		public static void Label(Rect position, string text) { drawn.Add(text); }
		/// <summary>
		/// True on a mouse-down inside the rect, whereas Unity's button reports the click on
		/// mouse-up.
		/// </summary>
		public static bool Button(Rect position, string text)
		{
			drawn.Add(text);
			return Hit(position);
		}
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) { }
	}

	// GUILayout lays out top-down from the screen's corner, one 200x20 line per control.
	public static class GUILayout
	{
		internal static int line;
		static Rect Next() { return new Rect(0, 20 * line++, 200, 20); }
		public static void Label(string text) { Next(); GUI.drawn.Add(text); }
		public static bool Button(string text)
		{
			Rect r = Next();
			GUI.drawn.Add(text);
			return GUI.Hit(r);
		}
	}
}
