// Level 1, the shop part: garage buttons, the purchase panel's vehicles, the customise pages' rows, the store buttons and the results tiles.
using System.Reflection;
using UnityEngine;

public static partial class Levels
{
	// The twenty premium decals, as the game's keys name them.
	public static readonly string[] Decals = { "ArcticCamo", "JungleCamo", "DesertCamo", "Checkmate", "Honeycomb", "Harlequin", "GoldFishy", "Fishy", "Reptile", "Samba", "Fairy", "Wizard", "GreenStripes", "RedStripes", "Tiger", "Zebra", "Polkadot", "Jester", "Tartan", "Rainbow" };

	static GameObject Button(GameObject parent, string path, System.Type script)
	{
		return Path(parent, path, typeof(BoxCollider), typeof(UIButton), script);
	}

	static partial void ShopScene()
	{
		// The premium decals (lower case, as they are matched) and their credit prices.
		OnlineVehicleManager vehicles = SceneRoot("OnlineVehicleManager").GetComponent<OnlineVehicleManager>();
		vehicles.PremiumDecalTypes = System.Array.ConvertAll(Decals, d => d.ToLower());
		vehicles.PremiumDecalPrices = System.Array.ConvertAll(Decals, d => 300);

		// Each garage list entry has a buy and a select button.
		RandomMatchmaker matchmaker = SceneRoot("RandomMatchmaker").GetComponent<RandomMatchmaker>();
		for (int i = 0; i < VehicleKeys.Length; i++)
		{
			GameObject entry = matchmaker.VehicleSelectionList.transform.GetChild(i).gameObject;
			Button(entry, "NotOwned/BuyButton", typeof(VehicleSelectButton));
			Button(entry, "Owned/SelectButton", typeof(VehicleSelectButton));
		}
		Button(ngui, "HalloweenOffer/BuyButton", typeof(VehicleSelectButton));

		// The purchase panel shows the vehicle being bought.
		PurchaseManager purchases = SceneRoot("PurchaseManager").GetComponent<PurchaseManager>();
		foreach (string name in DisplayNames) Model(Child(purchases.VehicleList, name)).SetActive(false);
		// its panels and error notes wait closed until a purchase opens them
		foreach (GameObject closed in new[] { purchases.PurchasePanel, purchases.PurchaseCompletePanel, purchases.PurchaseFailedPanel, purchases.PurchaseCreditsPanel, purchases.NotAvailableLabel, purchases.OnlineCashMessage, control.shopPurchaseError, control.premiumGaragePurchaseError, control.GaragePurchasePopup })
			closed.SetActive(false);

		// Customise pages: tuning rows, paint rows and decal rows, each page with its "NotAvailable" note.
		foreach (string stat in new[] { "TopSpeed", "Acceleration", "Handling", "Brakes" })
		{
			GameObject row = Path(control.TuningUpgradeList.gameObject, stat);
			for (int level = 1; level <= 5; level++) Button(row, "BuyButton" + level, typeof(UpgradeButton));
			Child(row, "Purchased");
			Child(row, "Cost", typeof(UILabel));
		}
		control.TuningUpgradeList.SetParent(purchases.TuningPanel.transform);
		control.AppearanceUpgradeList.SetParent(purchases.PaintPanel.transform);
		control.DecalsUpgradeList.SetParent(purchases.DecalsPanel.transform);
		Child(purchases.PaintPanel, "NotAvailable");
		Child(purchases.DecalsPanel, "NotAvailable");
		Child(control.DecalsUpgradeList.gameObject, "Label", typeof(UILabel));
		void Row(Transform list, string item)
		{
			GameObject row = Path(list.gameObject, item);
			Child(row, "Purchased");
			Child(row, "Cost", typeof(UILabel));
			foreach (string button in new[] { "ActiveButton", "BuyButton", "PreviewButton" }) Button(row, button, typeof(UpgradeButton));
		}
		foreach (string paint in new[] { "BasicPaint", "silver", "gold" }) Row(control.AppearanceUpgradeList, paint);
		foreach (string decal in Decals) Row(control.DecalsUpgradeList, decal);

		// The store's buy buttons, keyed by their item's name.
		foreach (Transform item in control.StoreList)
			if (item.Find("BuyButton") != null) item.Find("BuyButton").gameObject.AddComponent<UpgradeButton>();

		// The results screen's four tiles: current vehicle, decal offer, two vehicle offers.
		ResultsManager results = SceneRoot("ResultsManager").GetComponent<ResultsManager>();
		GameObject rm = results.gameObject;
		results.Tiles = new GameObject[4];
		results.TileSelected = new GameObject[4];
		results.TilesOwned = new GameObject[4];
		results.TilesNotOwned = new GameObject[4];
		results.TilesPrice = new UILabel[4];
		results.TilesTitle = new UILabel[4];
		for (int t = 0; t < 4; t++)
		{
			GameObject tile = Child(rm, "Tile" + (t + 1));
			results.Tiles[t] = tile;
			results.TilesTitle[t] = Child(tile, "Title", typeof(UILabel)).GetComponent<UILabel>();
			results.TileSelected[t] = Child(tile, "Selected");
			results.TilesOwned[t] = Child(tile, "Owned");
			results.TilesNotOwned[t] = Child(tile, "NotOwned");
			results.TilesPrice[t] = Child(results.TilesNotOwned[t], "Price", typeof(UILabel)).GetComponent<UILabel>();
			System.Type script = t == 1 ? typeof(UpgradeButton) : typeof(VehicleSelectButton);
			Button(results.TilesOwned[t], "SelectButton", script);
			Button(results.TilesNotOwned[t], "BuyButton", script);
		}
		// its vehicle slots hold the preview models of VehicleList, by the scripts' field order
		string[] fields = { "RWDCar", "Bike", "MonoBike", "Limo", "Mini", "MonsterTruck", "Tank", "ThreeWheeler", "Racer", "MuscleCar", "SportsCar", "LiteBike", "Hotrod", "Bus", "PumpkinKart", "Hoverboard" };
		for (int i = 0; i < fields.Length; i++)
		{
			FieldInfo slot = typeof(ResultsManager).GetField(fields[i]);
			Object.DestroyImmediate((GameObject)slot.GetValue(results));
			slot.SetValue(results, Model(Child(results.VehicleList, PreviewNames[i])));
		}
	}
}
