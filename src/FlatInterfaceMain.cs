/*
 * Switches the main menu between six panels: EnablePanels hides them all and shows the one
 * menuState names, and tab buttons set menuState before calling it. Some states also reset or fill
 * the screens they open through ControlScript and PurchaseManager.
 */
using UnityEngine;

public class FlatInterfaceMain : MonoBehaviour 
{
	/// <summary>
	/// Set in Start, so it is null until this component has started.
	/// </summary>
	public static FlatInterfaceMain Instance;

	public enum MenuStates { 
		MultiplayerMenu = 0, 
		ShopMenu = 1, 
		GarageMenu = 2, 
		SingleplayerMenu = 3,
		OptionsMenu = 4,
		PremiumGarage = 5};

	public MenuStates menuState;

	public GameObject PanelMultiplayer;
	public GameObject PanelShop;
	public GameObject PanelGarage;
	public GameObject PanelSinglePlayer;
	public GameObject PanelOptions;
	public GameObject PanelPremiumGarage;
	public GameObject savedLabel;
	
	void Start () 
	{
		Instance = this;
		EnablePanels();
	}

	public void EnablePanels()
	{
		PanelMultiplayer.SetActive(false);
		PanelShop.SetActive(false);
		PanelGarage.SetActive(false);
		PanelSinglePlayer.SetActive(false);
		PanelOptions.SetActive(false);
		PanelPremiumGarage.SetActive(false);

		// All panels are hidden first so only the chosen one is visible.
		switch (menuState)
		{
		case MenuStates.MultiplayerMenu:
			PanelMultiplayer.SetActive(true);
			break;

		case MenuStates.ShopMenu:
			PanelShop.SetActive(true); 
			// Opening the shop clears old video and purchase messages and refreshes the store each
			// time.
			ControlScript.Instance.videoSuccess.SetActive(false);
			ControlScript.Instance.videoError.SetActive(false);
			ControlScript.Instance.shopPurchaseError.SetActive(false);
			ControlScript.Instance.RefreshIAPStore();
			ControlScript.Instance.ShopShowCreditsPanel();
			break;

		case MenuStates.GarageMenu:
			PanelGarage.SetActive(true); 
			break;

		case MenuStates.SingleplayerMenu:
			PanelSinglePlayer.SetActive(true);
			break;

		case MenuStates.OptionsMenu:
			PanelOptions.SetActive(true);
			savedLabel.SetActive(false);

			ControlScript.Instance.OptionsMainPanel.SetActive(true);
			ControlScript.Instance.FAQPanel.SetActive(false);

			// 0 reads Low, 1 reads Good, any other value reads High.
			if (ControlScript.graphicsLevel == 0)
			{
				ControlScript.Instance.GraphicsLabel.text = "Graphics Quality: Low";
			}
			else if (ControlScript.graphicsLevel == 1)
			{
				ControlScript.Instance.GraphicsLabel.text = "Graphics Quality: Good";
			}
			else
			{
				ControlScript.Instance.GraphicsLabel.text = "Graphics Quality: High";
			}

			// Only a volume of exactly zero reads Off.
			if (AudioListener.volume == 0)
			{
				ControlScript.Instance.AudioLabel.text = "Sound Effects:\nOff";
			}
			else
			{
				ControlScript.Instance.AudioLabel.text = "Sound Effects:\nOn";
			}

			// Any value other than Enabled, including a missing key, reads Off.
			if (PlayerPrefs.GetString("Notifications") == "Enabled")
			{
				ControlScript.Instance.NotificationsLabel.text = "Push Notifications:\nOn";
			}
			else
			{
				ControlScript.Instance.NotificationsLabel.text = "Push Notifications:\nOff";
			}

			break;

		case MenuStates.PremiumGarage:
			PanelPremiumGarage.SetActive(true); 

			ControlScript.Instance.ShowCurrentVehicle(null, false);
			PurchaseManager.Instance.ShowPaintPanel();

			break;
		}
	}
}
