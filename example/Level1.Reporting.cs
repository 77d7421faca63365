// Level 1, the reporting part: the loading and video-ad message labels and the branding bar's Inspector values.
using System.Reflection;
using UnityEngine;

public static partial class Levels
{
	static partial void ReportingScene()
	{
		Path(control.LoadingScreen, "Label", typeof(UILabel));
		if (control.videoError.GetComponent<UILabel>() == null) control.videoError.AddComponent<UILabel>();

		// The branding bar's store icons: Google Play and Amazon shown, each with its store page.
		BrandingBar bar = SceneRoot("BrandingBar").GetComponent<BrandingBar>();
		// an Inspector value of one of its private serialized fields
		void Set(string field, object value) { typeof(BrandingBar).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bar, value); }
		Set("showAndroid", true);
		Set("googleMoreGames", "https://store.example/android/more-games");
		Set("showAmazon", true);
		Set("amazonMoreGames", "https://store.example/amazon/more-games");
	}
}
