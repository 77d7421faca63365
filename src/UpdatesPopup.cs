/*
 * Pages through update panels, keeping one shown and wrapping in both directions; closing hides
 * the popup and shows the online main panel. On web player platforms it shows the web pumpkin
 * panel in place of the mobile one.
 */
using UnityEngine;

public class UpdatesPopup : MonoBehaviour {

	public static UpdatesPopup Instance;
	public GameObject[] UpdatePage;
	public int OpeningPage;
	private int CurrentPage;

	public GameObject PumpkinMobile;
	public GameObject PumpkinWeb;

	// Use this for initialization
	void Start () {
		Instance = this;
		// OpeningPage must be a valid index; Start only activates this page and does not
		// deactivate the others.
		UpdatePage[OpeningPage].SetActive(true);
		CurrentPage = OpeningPage;

		if(Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			PumpkinMobile.SetActive(false);
			PumpkinWeb.SetActive(true);
		}
	}

	public void NextPage()
	{
		UpdatePage[CurrentPage].SetActive(false);
		CurrentPage++;
		// Wraps past the last page back to 0; with 3 pages, page 2 goes to 0.
		if(CurrentPage>=UpdatePage.Length)
			CurrentPage = 0;

		UpdatePage[CurrentPage].SetActive(true);
	}
	public void PrevPage()
	{
		UpdatePage[CurrentPage].SetActive(false);
		CurrentPage--;
		// Going back from page 0 lands on the last page.
		if(CurrentPage<0)
			CurrentPage = UpdatePage.Length-1;
		
		UpdatePage[CurrentPage].SetActive(true);
	}
	public void ClosePopup()
	{
		gameObject.SetActive(false);
		ControlScript.Instance.OnlineMainPanel.SetActive(true);
	}
}
