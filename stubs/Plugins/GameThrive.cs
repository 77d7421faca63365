// Stand-in for GameThrive push notifications: keeps the handler and the tags sent; nothing is registered.
using System.Collections.Generic;
using UnityEngine;

public static class GameThrive
{
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	// Every tag sent, latest value per key. Player.Reset clears it.
	public static readonly Dictionary<string, string> tags = new Dictionary<string, string>();
	static NotificationReceived handler;

	static GameThrive() { Player.OnReset(() => { tags.Clear(); handler = null; }); }

	public static void Init(string appId, string googleProjectNumber, NotificationReceived notificationHandler)
	{
		handler = notificationHandler;
		Debug.Log("GameThrive: init " + appId);
	}

	public static void SendTag(string key, string value)
	{
		tags[key] = value;
		Debug.Log("GameThrive: tag " + key + " = " + value);
	}
}
