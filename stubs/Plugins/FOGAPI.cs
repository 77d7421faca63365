// Stand-in for the studio's web API (FOG.API, APIMode): no network; URL calls go through Application.OpenURL.
using System;
using UnityEngine;

// src reads and stores it only; no member is named there.
public enum APIMode { }

namespace FOG
{
	public static class API
	{
		// Local placeholder for the studio's home page (reserved .example domain, never fetched).
		public const string HomeURL = "http://fog.example/";

		public static APIMode apiMode;
		public static double customID;
		public static bool customDebug;
		public static string gameName;
		public static FOGUser user;

		static API() { Player.OnReset(() => { apiMode = default(APIMode); customID = 0; customDebug = false; gameName = null; user = null; }); }

		// Answers at once: initialised, signed in as a local guest.
		public static void Initialise(string appId, string appKey, string gameId, Action<bool> callback)
		{
			Debug.Log("FOG API: initialise " + gameId);
			user = new FOGUser { userName = "Guest" };
			if (callback != null) callback(true);
		}

		// Answers at once with the guest record of that id.
		public static void GetUser(double userId, Action<FOGUser> callback)
		{
			if (callback != null) callback(new FOGUser { userId = userId, userName = "Guest" });
		}

		public static void setGameName(string name) { gameName = name; }

		public static void GoToURL(string url) { Application.OpenURL(url); }

		public static void GoToFog() { Application.OpenURL(HomeURL); }

		public static void GoToExternalURL(string url) { Application.OpenURL(url); }
	}
}
