// Test helpers: a fresh player with level 1 built as the start builds it.
using System;
using System.IO;
using UnityEngine;

public static class Game
{
	public static void Fresh()
	{
		Player.Reset();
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
