// Stand-in for Unity Ads: supported and ready unless the host says not; Show shows nothing and calls back at once.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// What the next Show answers, whether ads are supported and one is ready; the host or a test may set them. Player.Reset puts them back.
		public static ShowResult nextResult = ShowResult.Finished;
		public static bool isSupported = true, ready = true;
		public static bool allowPrecache;

		static Advertisement() { Player.OnReset(() => { nextResult = ShowResult.Finished; allowPrecache = false; isSupported = ready = true; }); }

		public static void Initialize(string appId, bool testMode)
		{
			Debug.Log("Unity Ads: initialise " + appId + (testMode ? " (test mode)" : ""));
		}

		public static bool isReady() { return ready; }

		public static void Show(string zoneId, ShowOptions options)
		{
			ShowResult result = nextResult;
			Debug.Log("Unity Ads: show " + (zoneId ?? "default zone") + " -> " + result);
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}
	}
}
