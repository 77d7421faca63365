// Test helpers: a fresh player with level 1 built as the start builds it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Game
{
	static Dictionary<FieldInfo, object> firstValues;

	// A fresh process: the game's statics back to their first values, the player and its saves empty.
	public static void Fresh()
	{
		if (firstValues == null)
		{
			firstValues = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(ControlScript).Assembly.GetTypes())
				if (!type.IsGenericTypeDefinition)
					foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) firstValues[f] = f.GetValue(null);
		}
		foreach (KeyValuePair<FieldInfo, object> first in firstValues) first.Key.SetValue(null, first.Value);
		Player.Reset();
		// the same draws every run: the round's mode, map and host zombie don't change between runs
		UnityEngine.Random.seed = 1;
		PlayerPrefs.DeleteAll();
		Levels.Register();
	}

	public static void Level1()
	{
		Fresh();
		Player.LoadLevel(1);
		Player.Frame();
		Player.Frame();
	}

	public static GameObject Find(string path) { return GameObject.Find(path); }

	public static T Get<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }

	public static UILabel Label(string path) { return GameObject.Find(path).GetComponent<UILabel>(); }

	// runs the action and gives back what it printed
	public static string Output(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { action(); }
		finally { Console.SetOut(old); }
		return w.ToString();
	}
}
