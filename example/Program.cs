// The Unity player's part: registers the level builders, loads level 0 (or the level given) and runs frames.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
		Levels.Register();
		Player.LoadLevel(args.Length > 1 ? int.Parse(args[1]) : 0);
		Player.Run(seconds);
		PlayerPrefs.Save();
	}
}
