/*
 * Each public method passes one store URL, set in the Inspector, to Application.OpenURL.
 */
using UnityEngine;

public class WebShop : MonoBehaviour {

	public string AndroidLink = string.Empty;
	public string AmazonLink = string.Empty;
	public string WP8Link = string.Empty;
	public string iOSLink = string.Empty;

	public void OpenAndroidLink()
	{
		Application.OpenURL(AndroidLink);
	}
	public void OpenAmazonLink()
	{
		Application.OpenURL(AmazonLink);		
	}
	public void OpenWP8Link()
	{
		Application.OpenURL(WP8Link);
	}
	public void OpeniOSLink()
	{
		Application.OpenURL(iOSLink);
	}
}
