// Stand-in for the AdMob interstitial plugin: logs each call; no ad is loaded or shown.
using UnityEngine;

public class AdmobAd
{
	static readonly AdmobAd instance = new AdmobAd();

	public static AdmobAd Instance() { return instance; }

	public void LoadInterstitialAd(bool flag)
	{
		Debug.Log("AdMob: load interstitial (" + flag + ")");
	}

	public void ShowInterstitialAd()
	{
		Debug.Log("AdMob: show interstitial");
	}
}
