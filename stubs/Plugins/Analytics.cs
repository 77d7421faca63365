// Stand-in for Google Universal Analytics: each hit is logged on one line; nothing is sent.
using UnityEngine;

public static class Analytics
{
	public static readonly Hits gua = new Hits();

	public sealed class Hits
	{
		public void sendEventHit(string category, string action, string label, int value)
		{
			Debug.Log(OneLine("Analytics event: " + category + "/" + action + "/" + label + "/" + value));
		}

		public void sendExceptionHit(string description, bool isFatal)
		{
			Debug.Log(OneLine("Analytics exception: " + description + (isFatal ? " (fatal)" : "")));
		}

		static string OneLine(string text)
		{
			return text.Replace("\r\n", " | ").Replace('\n', ' ').Replace('\r', ' ');
		}
	}
}
