// Level 1's menu parts: the tab buttons, the solo vehicle and map carousels, the statistics labels,
// the updates popup pages, and the popups and panels a loaded scene holds closed.
using System;
using UnityEngine;

public static partial class Levels
{
	public static readonly string[] MapNames = { "Classic Map", "Block Map", "Mall Map", "Coliseum Map", "Airport Map" };

	static partial void MenusScene()
	{
		// One tab button per menu state, each wired to the flat interface, with its two sprites.
		FlatInterfaceMain flat = SceneRoot("FlatInterfaceMain").GetComponent<FlatInterfaceMain>();
		Sprite selected = new Sprite { name = "TabSelected" }, unselected = new Sprite { name = "TabBase" };
		foreach (FlatInterfaceMain.MenuStates state in Enum.GetValues(typeof(FlatInterfaceMain.MenuStates)))
		{
			FlatInterfaceButtonBehaviour tab = Path(ngui, "Tabs/" + state, typeof(BoxCollider), typeof(UI2DSprite), typeof(FlatInterfaceButtonBehaviour)).GetComponent<FlatInterfaceButtonBehaviour>();
			tab.menuState = state;
			tab.flatInterface = flat.gameObject;
			tab.selectedSprite = selected;
			tab.baseSprite = unselected;
		}

		// The solo carousels: each item shows its name on "Label"; a vehicle item holds its preview model.
		MainMenuManager menu = SceneRoot("MainMenuManager").GetComponent<MainMenuManager>();
		for (int i = 0; i < control.SoloVehicles.Length; i++)
		{
			GameObject item = Child(menu.SoloVehicleCenter.gameObject, "Vehicle" + i);
			Child(item, "Label", typeof(UILabel)).GetComponent<UILabel>().text = DisplayNames[i];
			Model(Child(item, PreviewNames[i]));
		}
		menu.SoloVehicleSelectTarget = menu.SoloVehicleCenter.transform.Find("Vehicle0/RWDCar").gameObject;
		for (int i = 0; i < MapNames.Length; i++)
			Child(Child(menu.SoloMapCenter.gameObject, "Map" + i), "Label", typeof(UILabel)).GetComponent<UILabel>().text = MapNames[i];

		// Statistics: one label per mode stat; the favourite reads the RWD Car until another is used more.
		control.faveLabel.text = "Favourite Vehicle:\nRWD Car";
		foreach (string stat in new[] { "CoinWins", "CoinBest", "ZombieWins", "SurvivorWins", "ZombieTags", "FlagWins", "FlagBest" })
			Child(control.ModeStats.gameObject, stat, typeof(UILabel));

		// The updates panel is the popup that pages through the updates; pages after the first wait hidden.
		UpdatesPopup updates = SceneRoot("UpdatesPopup").GetComponent<UpdatesPopup>();
		control.UpdatesPanel = updates.gameObject;
		for (int i = 1; i < updates.UpdatePage.Length; i++) updates.UpdatePage[i].SetActive(false);
		updates.PumpkinWeb.SetActive(false);

		// The loading panels show their text on "Label" and "LoadingText".
		Path(control.LoadingScreen, "Label", typeof(UILabel));
		Path(SceneRoot("RandomMatchmaker").GetComponent<RandomMatchmaker>().panelLoading, "LoadingText", typeof(UILabel));

		// Closed when the scene loads: popups, the loading screen, the in-game and tank fire buttons, the tank tutorial, game over.
		PurchaseManager purchases = SceneRoot("PurchaseManager").GetComponent<PurchaseManager>();
		foreach (GameObject closed in new[] { control.QuitPopup, control.PremiumPopup, control.LoadingScreen, control.InGamePanel, control.tankFireButton, control.tankTutorial, control.FirstLoginPanel, menu.GameOverScreen, menu.VehicleSelectPremiumButton, purchases.PurchasePanel, purchases.PurchaseCompletePanel })
			closed.SetActive(false);
	}
}
