// Stand-in for the native screenshot-saving plugin: Save waits one frame and logs; no file is written.
using System.Collections;
using UnityEngine;

public static class ScreenshotManager
{
	public static IEnumerator Save(string fileName, string albumName, bool callback)
	{
		yield return new WaitForEndOfFrame();
		Debug.Log("Screenshot saved: " + albumName + "/" + fileName);
	}
}
