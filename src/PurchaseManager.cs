/*
 * Runs the purchase dialog for vehicles and cosmetics. A Request method records the item, fills in
 * the labels and decides which payment buttons to show. The chosen payment method then passes the
 * stored item to ControlScript. ShowCompletePanel and ShowFailedPanel report the outcome from the
 * same stored fields, and the customise-tab methods switch panels and refresh the matching
 * ControlScript page.
 */
using UnityEngine;

public class PurchaseManager : MonoBehaviour {
	public static PurchaseManager Instance;

	// Main menu panels
	public GameObject RootPanel;
	public GameObject PurchasePanel;
	public GameObject PurchaseCompletePanel;
	public GameObject PurchaseFailedPanel;
	public GameObject VehicleList;

	// Price info on purchase panel
	public GameObject CreditButton;
	public GameObject IAPButton;
	
	// Current item being purchased
	private string PurchaseItem;
	/// <summary>
	/// PurchaseItem holds "Vehicle" or a cosmetic name and decides which ControlScript call a
	/// payment makes. UpgradeType is set only by cosmetic requests and lets ShowCompletePanel
	/// choose the decal message.
	/// </summary>
	private string UpgradeType;
	public GameObject NotAvailableLabel;
	public GameObject OnlineCashMessage;
	public string PurchaseName;
	public int CreditPrice;
	public string IAPPrice;
	
	public UILabel TypeLabel;
	public UILabel NameLabel;
	public UILabel DescriptionLabel;
	public UILabel CreditPriceLabel;
	public UILabel IAPPriceLabel;
	public UILabel SuccessLabel;
	public UILabel SuccessDescriptionLabel;
	public UILabel FailedLabel;
	public GameObject FailedMoreCreditsButton;
	public UILabel CustomiseTitleLabel;


	// Customise panels in game UI
	public GameObject TuningPanel;
	public GameObject PaintPanel;
	public GameObject RimsPanel;
	public GameObject DecalsPanel;

	public GameObject PurchaseCreditsPanel;

	// Use this for initialization
	void Start () {
		Instance = this;
	}
	
	/// <summary>
	/// OpenPurchasePanel runs first because it hides every vehicle preview, and the preview whose
	/// child name equals vehicleName is turned back on at the end. purchaseType takes the values
	/// handled by TogglePaymentButtons.
	/// </summary>
	public void RequestVehiclePurchase (string vehicleName, string purchaseType, int creditPrice, string iapPrice) {
		PurchaseItem = "Vehicle";
		TypeLabel.text = "Buy Vehicle";
		OpenPurchasePanel ();

		// Set up basic info about vehicle
		PurchaseName = vehicleName;
		NameLabel.text = PurchaseName;
		CreditPrice = creditPrice;
		CreditPriceLabel.text = this.CreditPrice + "\ncredits";
		IAPPrice = iapPrice;
		IAPPriceLabel.text = this.IAPPrice;
		TogglePaymentButtons (purchaseType);
		DescriptionLabel.text = string.Empty;

		VehicleList.transform.FindChild (PurchaseName).gameObject.SetActive (true);
	}

	/// <summary>
	/// For a cosmetic, PurchaseItem is the cosmetic name itself. Known ids get a display name, and
	/// any other id is shown as given.
	/// </summary>
	public void RequestCosmeticPurchase (string cosmeticName, string purchaseType, string upgradeType, int creditPrice, string iapPrice) {
		PurchaseItem = cosmeticName;
		UpgradeType = upgradeType;
		TypeLabel.text = "Buy " + upgradeType;
		OpenPurchasePanel ();

		// Set up basic info about cosmetic
		PurchaseName = cosmeticName;
		CreditPrice = creditPrice;
		CreditPriceLabel.text = this.CreditPrice + "\ncredits";
		IAPPrice = iapPrice;
		IAPPriceLabel.text = this.IAPPrice;
		TogglePaymentButtons (purchaseType);

		if (cosmeticName == "BasicPaint") {
			NameLabel.text = "Basic Paint";
		} else if (cosmeticName == "silver") {
			NameLabel.text = "Chrome Paint";
		} else if (cosmeticName == "gold") {
			NameLabel.text = "Gold Paint";
		} else if (cosmeticName == "ArcticCamo") {
			NameLabel.text = "Arctic Camo";
		} else if (cosmeticName == "JungleCamo") {
			NameLabel.text = "Jungle Camo";
		} else if (cosmeticName == "DesertCamo") {
			NameLabel.text = "Desert Camo";
		} else if (cosmeticName == "GoldFishy") {
			NameLabel.text = "Gold Fishy";
		} else if (cosmeticName == "GreenStripes") {
			NameLabel.text = "Green Stripes";
		} else if (cosmeticName == "RedStripes") {
			NameLabel.text = "Red Stripes";
		} else {
			NameLabel.text = cosmeticName;
		}

		DescriptionLabel.text = "Unlock " + NameLabel.text + " for the " + ControlScript.Instance.GetVehicleName ();
	}

	/// <summary>
	/// The rules apply in order, and later ones override earlier ones: first purchaseType, then the
	/// web player hides IAP, then multiplayer swaps a visible IAP button for OnlineCashMessage. For
	/// example, "Mult" in multiplayer leaves the credit button plus the message. An unknown
	/// purchaseType leaves both buttons as they were.
	/// </summary>
	void TogglePaymentButtons (string purchaseType) {
		// Toggle the payment options shown
		NotAvailableLabel.SetActive (false);
		
		// Both options available
		if (purchaseType == "Mult") {
			CreditButton.SetActive (true);
			IAPButton.SetActive (true);
		} else if (purchaseType == "IAP") { // IAP available only
			CreditButton.SetActive (false);
			IAPButton.SetActive (true);
		} else if (purchaseType == "Credits" || purchaseType == "Cr") { // Credits available only
			CreditButton.SetActive (true);
			IAPButton.SetActive (false);
		} else if (purchaseType == "None") { // No payment option available
			NotAvailableLabel.SetActive(true);
			CreditButton.SetActive (false);
			IAPButton.SetActive (false);
		}

		// No IAP in the web player
		if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer) {
			IAPButton.SetActive(false);
			
			if (purchaseType == "IAP") {
				DescriptionLabel.text = "Mobile Only!";
			}
		}

		OnlineCashMessage.gameObject.SetActive(false);

		// Checking activeSelf means the message appears only when IAP would otherwise have been
		// offered.
		if (ControlScript.Instance.multiPlayer && IAPButton.activeSelf) {
			IAPButton.SetActive(false);
			OnlineCashMessage.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Any earlier result panel is closed, so a new request always starts on the purchase panel.
	/// </summary>
	void OpenPurchasePanel () {
		PurchaseFailedPanel.SetActive (false);
		PurchaseCompletePanel.SetActive (false);

		PurchasePanel.SetActive (true);
		ClearVehicles ();
	}

	void ClearVehicles () {
		for (int i = 0; i < VehicleList.transform.childCount; i++) {
			VehicleList.transform.GetChild(i).gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Routing: "Vehicle" calls BuyVehicle with the name, "BasicPaint" calls BuyUpgrade, and any
	/// other cosmetic calls BuyIAPWithCredits.
	/// </summary>
	public void PurchaseWithCredits () {
		PurchasePanel.SetActive (false);

		if (PurchaseItem == "Vehicle") {
			ControlScript.Instance.BuyVehicle(PurchaseName);
		} else if (PurchaseItem == "BasicPaint") {
			ControlScript.Instance.BuyUpgrade(PurchaseItem);
		} else {
			ControlScript.Instance.BuyIAPWithCredits(PurchaseItem);
		}
	}

	/// <summary>
	/// Only vehicles, silver and gold have an IAP route. Any other item just closes the panel.
	/// </summary>
	public void PurchaseWithIAP () {
		ClearVehicles ();
		PurchasePanel.SetActive (false);

		if (PurchaseItem == "Vehicle") {
			ControlScript.Instance.BuyVehicleIAP(PurchaseName);
		} else if (PurchaseItem == "silver" || PurchaseItem == "gold") {
			ControlScript.Instance.BuyIAP(PurchaseItem);
		}
	}

	/// <summary>
	/// The default "null" is a string meaning "keep the item from the last request", and a real
	/// name replaces both stored fields. The decal branch reads NameLabel, so it reports the name
	/// from the last cosmetic request.
	/// </summary>
	public void ShowCompletePanel (string purchaseName = "null", string purchaseItem = "null") {
		PurchaseCompletePanel.SetActive (true);
		
		if (purchaseName != "null" ) {
			PurchaseName = purchaseName;
			PurchaseItem = purchaseItem;
		}

		if (PurchaseItem == "Vehicle") {
			SuccessLabel.text = "You now own the " + PurchaseName;
			SuccessDescriptionLabel.text = string.Empty;
		} else if (PurchaseItem == "BasicPaint") {
			SuccessLabel.text = "You now own Basic Paint";
			SuccessDescriptionLabel.text = "You can change colour for the " + ControlScript.Instance.GetVehicleName () + " by using the change colour button to cycle through multiple different colours";
		} else if (PurchaseItem == "silver") {
			SuccessLabel.text = "You now own Chrome Paint";
			SuccessDescriptionLabel.text = "You can select this paint for the " + ControlScript.Instance.GetVehicleName () + " by using the select button in the customise menu. Choose a basic colour to disable the chrome again";
		} else if (PurchaseItem == "gold") {
			SuccessLabel.text = "You now own Gold Paint";
			SuccessDescriptionLabel.text = "You can select this paint for the " + ControlScript.Instance.GetVehicleName () + " by using the select button in the customise menu. Choose a basic colour to disable the gold again";
		} else if (UpgradeType == "Decal") {
			SuccessLabel.text = "You now own " + NameLabel.text;
			SuccessDescriptionLabel.text = "You can select this decal for the " + ControlScript.Instance.GetVehicleName () + " by using the set button in the customise menu. Choose a basic colour to disable the decal again";
		}

		ControlScript.Instance.RefreshDecalsPage ();
	}

	/// <summary>
	/// The more-credits button is switched back on every call and then hidden again in multiplayer.
	/// An empty newPurchaseName falls back to the name currently shown in NameLabel.
	/// </summary>
	public void ShowFailedPanel (string reason, int creditDiff = 0, string newPurchaseName = "") {
		FailedMoreCreditsButton.SetActive(true);

		string itemName = NameLabel.text;

		if (newPurchaseName != string.Empty) {
			itemName = newPurchaseName;
		}

		PurchaseFailedPanel.SetActive (true);
		ClearVehicles ();

		if (reason == "Credits") {
			FailedLabel.text = "Not enough credits!\n\nYou need " + creditDiff + " more credits to unlock the " + itemName;
		} else {
			FailedLabel.text = "Purchase Error!\n\nPlease try again later";
		}

		if (ControlScript.Instance.multiPlayer) {
			FailedMoreCreditsButton.SetActive(false);
		}
	}

	/// <summary>
	/// Closes all three purchase panels and refreshes the decal and appearance pages, so new
	/// ownership shows up.
	/// </summary>
	public void ClosePurchasePanel () {
		PurchasePanel.SetActive (false);
		PurchaseCompletePanel.SetActive (false);
		PurchaseFailedPanel.SetActive (false);

		ClearVehicles ();
		ControlScript.Instance.RefreshDecalsPage ();
		ControlScript.Instance.RefreshAppearancePage ();
	}

	/// <summary>
	/// Each tab closes all four panels first, so only one is ever visible.
	/// </summary>
	public void ShowTuningPanel () {
		CloseCustomisePanels ();

		TuningPanel.SetActive (true);
		CustomiseTitleLabel.text = "Tuning";
		ControlScript.Instance.RefreshTuningPage ();
	}

	public void ShowPaintPanel () {
		CloseCustomisePanels ();

		PaintPanel.SetActive (true);
		CustomiseTitleLabel.text = "Paint";
		ControlScript.Instance.RefreshAppearancePage ();
	}

	/// <summary>
	/// Unlike the other tabs, this one refreshes no ControlScript page.
	/// </summary>
	public void ShowRimsPanel () {
		CloseCustomisePanels ();

		RimsPanel.SetActive (true);
		CustomiseTitleLabel.text = "Rims";
	}

	public void ShowDecalsPanel () {
		CloseCustomisePanels ();

		DecalsPanel.SetActive (true);
		CustomiseTitleLabel.text = "Decals";
		ControlScript.Instance.RefreshDecalsPage ();
	}

	void CloseCustomisePanels () {
		TuningPanel.SetActive (false);
		PaintPanel.SetActive (false);
		RimsPanel.SetActive (false);
		DecalsPanel.SetActive (false);
	}

	public void ShowPurchaseCreditsPanel () {
		PurchaseCreditsPanel.SetActive (true);
	}

	/// <summary>
	/// PhotonController also calls this before opening a prompt or disconnecting.
	/// </summary>
	public void ClosePurchaseCreditsPanel () {
		PurchaseCreditsPanel.SetActive (false);
	}
}
