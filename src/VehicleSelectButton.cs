/*
 * Vehicle buttons that start purchases or switch the active vehicle. The name comes from the
 * button's grandparent, or on the results screen from the title label of a tile chosen by the
 * grandparent's name. Purchases take type and price from OnlineVehicleManager, look up an IAP cost
 * for IAP or Mult types, and pass all of it to PurchaseManager.
 */
using UnityEngine;

public class VehicleSelectButton : MonoBehaviour {

	public void BuyVehicle()
	{
		string vehicleName = gameObject.transform.parent.transform.parent.name;
		int vehiclePrice = 0;
		string vehicleIAP = string.Empty;
		string purchaseType = string.Empty;
		string itemName = string.Empty;

		// Builds the IAP key by removing spaces and lowercasing; "Pumpkin Kart" becomes
		// "pumpkinkart", giving "unlockpumpkinkart".
		itemName = vehicleName.Replace(" ",string.Empty);
		
		itemName = itemName.ToLower();
		
		purchaseType = OnlineVehicleManager.Instance.GetPurchaseType(vehicleName);
		vehiclePrice = OnlineVehicleManager.Instance.GetPrice(vehicleName);
		
		// For other purchase types, vehicleIAP stays empty when passed to PurchaseManager.
		if(purchaseType == "IAP" || purchaseType == "Mult")
		{
			vehicleIAP = CurrencyManager.Instance.GetIAPCost("unlock"+itemName, false);
		}

		PurchaseManager.Instance.RequestVehiclePurchase(vehicleName, purchaseType, vehiclePrice, vehicleIAP);
	}

	public void SelectVehicle()
	{
		string vehicleName = gameObject.transform.parent.transform.parent.name;
		int vehicleNumber = 0; 
		vehicleNumber = ControlScript.Instance.GetVehicleIndex(vehicleName);
		ControlScript.Instance.SetOnlineVehicle(vehicleNumber);
	}

	public void BuyPumpkinKart()
	{
		// Does nothing once Pumpkin Kart is unlocked; otherwise it requests an IAP purchase at
		// price 0 under its own key rather than an unlock-prefixed one.
		if(!OnlineVehicleManager.Instance.isUnlocked("Pumpkin Kart"))
		{
			string vehicleIAP = string.Empty;			
			vehicleIAP = CurrencyManager.Instance.GetIAPCost("halloween15", false);		
			PurchaseManager.Instance.RequestVehiclePurchase("Pumpkin Kart", "IAP", 0, vehicleIAP);
		}
	}

	public void BuyVehicleResults()
	{
		// Maps the grandparent name to a TilesTitle index: Tile3 gives 2, Tile1 gives 0, and any
		// other name gives 3.
		int vehicleTile = 3;

		if(gameObject.transform.parent.transform.parent.name == "Tile3")
			vehicleTile = 2;
		else if(gameObject.transform.parent.transform.parent.name == "Tile1")
			vehicleTile = 0;

		string vehicleName = ResultsManager.Instance.TilesTitle[vehicleTile].text; 
		int vehiclePrice = 0;
		string vehicleIAP = string.Empty;
		string purchaseType = string.Empty;
		string itemName = string.Empty;
				
		itemName = vehicleName.Replace(" ",string.Empty);
		
		itemName = itemName.ToLower();
		
		purchaseType = OnlineVehicleManager.Instance.GetPurchaseType(vehicleName);
		vehiclePrice = OnlineVehicleManager.Instance.GetPrice(vehicleName);
		
		if(purchaseType == "IAP" || purchaseType == "Mult")
		{
			vehicleIAP = CurrencyManager.Instance.GetIAPCost("unlock"+itemName, false);
		}

		PurchaseManager.Instance.RequestVehiclePurchase(vehicleName, purchaseType, vehiclePrice, vehicleIAP);
		// Stores the tile index on ResultsManager after the purchase request is made.
		ResultsManager.Instance.BuyingTile = vehicleTile;
	}
	
	public void SelectVehicleResults()
	{
		int vehicleTile = 3;
		
		if(gameObject.transform.parent.transform.parent.name == "Tile3")
			vehicleTile = 2;
		else if(gameObject.transform.parent.transform.parent.name == "Tile1")
			vehicleTile = 0;
		
		string vehicleName = ResultsManager.Instance.TilesTitle[vehicleTile].text; 
		ControlScript.Instance.SwitchVehicle(vehicleName);
		// Stores the tile, then refreshes the results vehicles after the switch.
		ResultsManager.Instance.BuyingTile = vehicleTile;	
		ResultsManager.Instance.RefreshVehicles();
	}
}
