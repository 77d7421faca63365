/*
 * Exercises the vehicle shop, garage and wallet as xUnit facts against the live singletons:
 * ControlScript, PurchaseManager, OnlineVehicleManager, CurrencyManager, RandomMatchmaker and
 * ResultsManager. Each test first loads the level through Garage or Online, then calls manager
 * methods or finds NGUI buttons by hierarchy path and calls their handlers. It then checks
 * PlayerPrefs keys, label texts and which GameObjects are active. The private helpers at the top
 * only shorten those lookups, most of them by resolving a child Transform by path and reading a
 * component or activeSelf from it. State carries between calls through PlayerPrefs and the
 * singletons, so the order of steps inside a test matters.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// The collection stops these tests from running in parallel with other classes in the "Player"
/// collection, since they all share PlayerPrefs and the scene singletons.
/// </summary>
[Collection("Player")]
public class ShopTests
{
	/// <summary>
	/// These getters read Instance on every use rather than caching it, so each test sees the
	/// instances that exist after its own level load.
	/// </summary>
	static ControlScript Cs { get { return ControlScript.Instance; } }
	static PurchaseManager Pm { get { return PurchaseManager.Instance; } }
	static OnlineVehicleManager Ovm { get { return OnlineVehicleManager.Instance; } }
	/// <summary>
	/// Tests read the balance before and after an action and assert on the difference, because the
	/// starting balance is never fixed.
	/// </summary>
	static int Credits() { return CurrencyManager.Instance.CheckBalance(); }
	/// <summary>
	/// An achievement counts as unlocked only when its key holds exactly "true"; a missing key
	/// reads as "" and counts as locked.
	/// </summary>
	static bool Unlocked(string achievement) { return PlayerPrefs.GetString("Ach: " + achievement) == "true"; }
	/// <summary>
	/// Transform.Find returns null for an unknown child name, so a misspelt vehicle name fails at
	/// the next member access rather than in an assertion.
	/// </summary>
	static Transform Entry(string name) { return RandomMatchmaker.Instance.VehicleSelectionList.transform.Find(name); }
	/// <summary>
	/// The path is relative to root and may span levels, e.g. "NotOwned/BuyButton".
	/// </summary>
	static T On<T>(Transform root, string path) { return root.Find(path).GetComponent<T>(); }
	/// <summary>
	/// activeSelf is the object's own flag, so this reports true even while a parent is inactive.
	/// </summary>
	static bool Active(Transform root, string path) { return root.Find(path).gameObject.activeSelf; }
	static string Text(Transform root, string path) { return On<UILabel>(root, path).text; }
	static Transform Paint { get { return Cs.AppearanceUpgradeList; } }
	static Transform Decals { get { return Cs.DecalsUpgradeList; } }
	static Transform Tuning { get { return Cs.TuningUpgradeList; } }
	/// <summary>
	/// Reads sharedMaterial, the asset itself, so Assert.Same can compare it with the material
	/// fields on ControlScript and ColourManager.
	/// </summary>
	static Material Body(Transform model) { return model.Find("Renderer").GetComponent<Renderer>().sharedMaterial; }
	/// <summary>
	/// Midnight of the day daysAgo before today, in the same layout as the fixed LastLogin string
	/// in the wallet test; Day(1) is yesterday at 12:00:00 AM.
	/// </summary>
	static string Day(int daysAgo) { return DateTime.Now.Date.AddDays(-daysAgo).ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture); }

	// Level 1 as a new user finds it: connected and logged in as the guest, the garage and the preview refreshed.
	static void Garage() { Game.Level1(); Player.Run(0.2f); }

	// The garage's buy button of a vehicle; then the purchase panel's credits button.
	static void Request(string vehicle) { On<VehicleSelectButton>(Entry(vehicle), "NotOwned/BuyButton").BuyVehicle(); }
	/// <summary>
	/// The purchase panel keeps the requested item between the two calls, so PurchaseWithCredits
	/// pays for whatever Request last set.
	/// </summary>
	static void BuyWithCredits(string vehicle) { Request(vehicle); Pm.PurchaseWithCredits(); }

	// In an online room of our own, as from the lobby's "new game"; then a round's results screen.
	static void Online()
	{
		Game.Level1();
		Player.Run(3f);
		RandomMatchmaker.Instance.NewGame();
		Player.Run(1f);
		// Guards that NewGame put the control script into multiplayer mode before any results
		// screen is built.
		Assert.True(Cs.multiPlayer);
	}

	/// <summary>
	/// Rebuilds the tiles on each call; because the return is always the same singleton, later
	/// tests call this again just to refresh a reference they already hold.
	/// </summary>
	static ResultsManager Results()
	{
		ResultsManager.Instance.NewResultsScreen("Coins", false, false, false, 0);
		return ResultsManager.Instance;
	}

	[Fact]
	public void First_run_seeds_garage_keys_and_unlock_all_opens_everything()
	{
		// The first load seeds defaults: stats start at 1, the starter RWD Car is unlocked, other
		// vehicles are locked and cosmetics are unowned.
		Game.Level1();
		Assert.Equal(1, PlayerPrefs.GetInt("Bike_TopSpeed"));
		Assert.Equal("True", PlayerPrefs.GetString("Bike_Locked"));
		Assert.Equal("False", PlayerPrefs.GetString("RWDCar_Locked"));
		Assert.Equal("White", PlayerPrefs.GetString("MonsterTruck_Colour"));
		Assert.Equal("False", PlayerPrefs.GetString("mt_Gold"));
		Assert.Equal("False", PlayerPrefs.GetString("rwdcar_Tartan"));

		// The flag is set after Fresh and before the level loads, so startup seeding reads it; the
		// two frames let that startup run.
		Game.Fresh();
		PlayerPrefs.SetString("UnlockedAll", "true");
		Player.LoadLevel(1);
		Player.Frame();
		Player.Frame();
		Assert.Equal("False", PlayerPrefs.GetString("Tank_Locked"));
		// 6 is the top tuning level, as the upgrade test shows, so unlock-all also maxes stats and
		// grants cosmetics.
		Assert.Equal(6, PlayerPrefs.GetInt("Tank_Handling"));
		Assert.Equal("True", PlayerPrefs.GetString("mt_Rainbow"));
	}

	[Fact]
	public void Vehicle_queries_and_colour()
	{
		Garage();
		// Stats start at level 1 and cosmetics at 0; the purchase types are credits only ("Cr"),
		// store only ("IAP"), both ("Mult"), or "None" for the vehicle owned from the start.
		Assert.Equal(1, Ovm.GetUpgradeLevel("Monster Truck", "TopSpeed"));
		Assert.Equal(25, Ovm.GetUpgradeCost("Monster Truck", "TopSpeed"));
		Assert.Equal(300, Ovm.GetUpgradeCost("Monster Truck", "GoldFishy"));
		Assert.Equal(0, Ovm.GetUpgradeLevel("Monster Truck", "Tartan"));
		Assert.Equal(1500, Ovm.GetPrice("Monster Truck"));
		Assert.True(Ovm.isUnlocked("RWD Car"));
		Assert.False(Ovm.isUnlocked("Monster Truck"));
		Assert.Equal("Cr", Ovm.GetPurchaseType("Bike"));
		Assert.Equal("IAP", Ovm.GetPurchaseType("Tank"));
		Assert.Equal("Mult", Ovm.GetPurchaseType("Sports Car"));
		Assert.Equal("None", Ovm.GetPurchaseType("RWD Car"));
		Ovm.SetColour("Monster Truck", "Red");
		Assert.Equal("Red", PlayerPrefs.GetString("MonsterTruck_Colour"));
		// Plain colours keep the standard material, while a skin such as Gold switches to a
		// separate one.
		Assert.False(Ovm.UsingNewMaterial("Monster Truck"));
		Ovm.SetColour("Monster Truck", "Gold");
		Assert.True(Ovm.UsingNewMaterial("Monster Truck"));
	}

	[Fact]
	public void Vehicle_index_and_name()
	{
		Garage();
		// DisplayNames and ModelNumbers are parallel arrays; setting vehicleSelection by list
		// position must move currentVehicle to that entry's model number.
		for (int i = 0; i < Levels.DisplayNames.Length; i++)
		{
			Assert.Equal(Levels.ModelNumbers[i], Cs.GetVehicleIndex(Levels.DisplayNames[i]));
			Cs.vehicleSelection = i;
			Assert.Equal(Levels.DisplayNames[i], Cs.GetVehicleName());
			Assert.Equal(Levels.ModelNumbers[i], Cs.currentVehicle);
		}
	}

	[Fact]
	public void Current_vehicle_preview_shows_the_saved_vehicle()
	{
		Garage();
		Assert.True(Active(Cs.GUIVehicles, "RWDCar"));
		Assert.False(Unlocked("This One Is Mine!"));
		// 7 is the Monster Truck's model number, as the select test confirms; showing a
		// non-starter vehicle also grants the achievement.
		PlayerPrefs.SetInt("MultiPlayerVehicle", 7);
		Cs.ShowCurrentVehicle();
		Assert.True(Active(Cs.GUIVehicles, "Monster Truck"));
		Assert.False(Active(Cs.GUIVehicles, "RWDCar"));
		Assert.Equal("Monster Truck", Cs.vehicleName.text);
		Assert.True(Unlocked("This One Is Mine!"));
	}

	[Fact]
	public void Garage_list_marks_owned_and_selected_and_prices_the_rest()
	{
		Garage();
		PlayerPrefs.SetString("Limo_Locked", "False");
		PlayerPrefs.SetString("Limo_Colour", "Red");
		PlayerPrefs.SetString("Mini_Colour", "Blue");
		// Refresh reads the saved colours and lock flags, so the prefs are set before it runs.
		RandomMatchmaker.Instance.RefreshGarage();
		Assert.Equal(Color.red, Body(Entry("Limo").Find("Limo")).color);
		Assert.Equal(Color.blue, Body(Entry("Mini").Find("Mini")).color);
		Assert.True(Active(Entry("RWDCar"), "Selected"));
		Assert.True(Active(Entry("Limo"), "Owned"));
		Assert.True(Active(Entry("Bike"), "NotOwned"));
		// Price text is the credit price and a newline, followed by the store price for types that
		// allow it: "Cr" gives "500 credits\n", "IAP" gives "$1.99\n", and "Mult" gives both.
		Assert.Equal("500 credits\n", Text(Entry("Bike"), "NotOwned/Price"));
		Assert.Equal("$1.99\n", Text(Entry("Tank"), "NotOwned/Price"));
		Assert.Equal("1500 credits\n$1.99", Text(Entry("Racer"), "NotOwned/Price"));

		// On a web player the store price is replaced, so an IAP-only vehicle reads "Mobile Only"
		// and a "Mult" vehicle keeps only its credit line; a relocked "None" vehicle reads "Not
		// Available".
		Application.platform = RuntimePlatform.WindowsWebPlayer;
		PlayerPrefs.SetString("RWDCar_Locked", "True");
		RandomMatchmaker.Instance.RefreshGarage();
		Assert.Equal("Mobile Only\n", Text(Entry("Tank"), "NotOwned/Price"));
		Assert.Equal("1500 credits\n", Text(Entry("Racer"), "NotOwned/Price"));
		Assert.Equal("Not Available\n", Text(Entry("RWDCar"), "NotOwned/Price"));
	}

	[Fact]
	public void Premium_garage_shows_one_model_and_previews_a_skin()
	{
		Garage();
		Transform premium = RandomMatchmaker.Instance.premiumGarageVehicles;
		// The premium garage shows only the named model, and the skin reaches child renderers such
		// as the turret as well as the body.
		RandomMatchmaker.Instance.RefreshPremiumGarage("Tank");
		Assert.True(premium.Find("Tank").gameObject.activeSelf);
		Assert.False(premium.Find("RWDCar").gameObject.activeSelf);
		RandomMatchmaker.Instance.ApplyPremiumGarageColour("Tank", "gold", true);
		Assert.Same(Cs.goldMaterial, Body(premium.Find("Tank/Tank")));
		Assert.Same(Cs.goldMaterial, premium.Find("Tank/Tank/Turret/Cube").GetComponent<Renderer>().sharedMaterial);
	}

	[Fact]
	public void Select_a_vehicle_from_the_garage_list()
	{
		Garage();
		PlayerPrefs.SetString("MonsterTruck_Locked", "False");
		// Selecting an owned row saves its model number as the online vehicle and moves the
		// Selected marker to that row.
		On<VehicleSelectButton>(Entry("Monster Truck"), "Owned/SelectButton").SelectVehicle();
		Assert.Equal(7, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		Assert.True(Active(Cs.GUIVehicles, "Monster Truck"));
		Assert.True(Active(Entry("Monster Truck"), "Selected"));
	}

	[Fact]
	public void Select_a_vehicle_from_a_results_tile_switches_the_online_car()
	{
		Online();
		Ovm.UnlockAll();
		ResultsManager results = Results();
		// Tile arrays are zero-based while tile objects are named from 1, so index 2 is "Tile3".
		int model = Cs.GetVehicleIndex(results.TilesTitle[2].text);
		Assert.True(results.TilesOwned[2].activeSelf);
		On<VehicleSelectButton>(results.transform, "Tile3/Owned/SelectButton").SelectVehicleResults();
		// One frame lets the online car be replaced; the new object no longer carries the default
		// clone name.
		Player.Frame();
		Assert.Equal(model, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		Assert.NotEqual("playerCar(Clone)", PhotonController.Instance.playerCar.name);
		Assert.True(results.TileSelected[2].activeSelf);
	}

	[Fact]
	public void Buy_requests_from_the_garage_the_results_tiles_and_the_Pumpkin_Kart_offer()
	{
		Online();
		ResultsManager results = Results();
		Request("Racer");
		Assert.Equal("Racer", Pm.PurchaseName);
		Assert.Equal(1500, Pm.CreditPrice);
		Assert.Equal("$1.99", Pm.IAPPrice);
		Assert.True(Pm.VehicleList.transform.Find("Racer").gameObject.activeSelf);

		// The Pumpkin Kart offer fills the panel with a zero credit price and a store price only.
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("HalloweenOffer/BuyButton").GetComponent<VehicleSelectButton>().BuyPumpkinKart();
		Assert.Equal("Pumpkin Kart", Pm.PurchaseName);
		Assert.Equal(0, Pm.CreditPrice);
		Assert.Equal("$0.99", Pm.IAPPrice);

		string offer = results.TilesTitle[3].text;
		On<VehicleSelectButton>(results.transform, "Tile4/NotOwned/BuyButton").BuyVehicleResults();
		Assert.Equal(offer, Pm.PurchaseName);
		Assert.Equal(Ovm.GetPrice(offer), Pm.CreditPrice);
		// BuyingTile records the zero-based index of the tile that opened the panel, here 3 for
		// "Tile4".
		Assert.Equal(3, results.BuyingTile);
	}

	[Fact]
	public void Purchase_panel_shows_the_item_and_the_payment_buttons_its_type_allows()
	{
		Garage();
		Request("Tank");
		Assert.Equal("Buy Vehicle", Pm.TypeLabel.text);
		// The credit label splits number and word over two lines, even when, as for the Tank, the
		// credit button stays hidden.
		Assert.Equal("2000\ncredits", Pm.CreditPriceLabel.text);
		Assert.False(Pm.CreditButton.activeSelf);
		Assert.True(Pm.IAPButton.activeSelf);
		Request("Bike");
		Assert.True(Pm.CreditButton.activeSelf);
		Assert.False(Pm.IAPButton.activeSelf);
		Request("Racer");
		Assert.True(Pm.CreditButton.activeSelf && Pm.IAPButton.activeSelf);
		// A "None" type shows the not-available label and hides both payment buttons.
		Pm.RequestVehiclePurchase("RWD Car", "None", 0, "");
		Assert.True(Pm.NotAvailableLabel.activeSelf);
		Assert.False(Pm.CreditButton.activeSelf || Pm.IAPButton.activeSelf);

		Pm.RequestCosmeticPurchase("GoldFishy", "Credits", "Decal", 300, "");
		Assert.Equal("Buy Decal", Pm.TypeLabel.text);
		// The name label shows "Gold Fishy" for the id "GoldFishy".
		Assert.Equal("Gold Fishy", Pm.NameLabel.text);

		// On a web player a "Mult" vehicle loses its store button; on Android in multiplayer it is
		// replaced by the online cash message.
		Application.platform = RuntimePlatform.OSXWebPlayer;
		Request("Racer");
		Assert.True(Pm.CreditButton.activeSelf);
		Assert.False(Pm.IAPButton.activeSelf);
		Application.platform = RuntimePlatform.Android;
		Cs.multiPlayer = true;
		Request("Racer");
		Assert.False(Pm.IAPButton.activeSelf);
		Assert.True(Pm.OnlineCashMessage.activeSelf);
	}

	[Fact]
	public void Payment_buttons_route_each_item_to_its_purchase()
	{
		Garage();
		// 2000 covers the Bike (500), basic paint (100) and the Tartan decal (300); buying the
		// Bike selects it, so the cosmetics that follow apply to the Bike.
		CurrencyManager.Instance.Deposit(2000);
		BuyWithCredits("Bike");
		Assert.True(Ovm.isUnlocked("Bike"));
		On<UpgradeButton>(Paint, "BasicPaint/BuyButton").RequestBuyCosmetic();
		Pm.PurchaseWithCredits();
		Assert.Equal(1, PlayerPrefs.GetInt("Bike_BasicPaint"));
		On<UpgradeButton>(Decals, "Tartan/BuyButton").RequestBuyCosmetic();
		Pm.PurchaseWithCredits();
		// Cosmetic ownership keys use a lower-case vehicle prefix ("bike_"), unlike the stat and
		// lock keys ("Bike_").
		Assert.Equal("True", PlayerPrefs.GetString("bike_Tartan"));
		On<UpgradeButton>(Paint, "silver/BuyButton").RequestBuyIAP();
		// Store.paid is false until a test sets it, so the store logs the product id as not paid
		// and the premium garage error shows.
		string log = Game.Output(() => Pm.PurchaseWithIAP());
		Assert.Contains("Store: purchase bikesilver -> not paid", log);
		Assert.True(Cs.premiumGaragePurchaseError.activeSelf);
	}

	[Fact]
	public void Buying_a_vehicle_with_enough_and_with_too_few_credits()
	{
		Garage();
		CurrencyManager.Instance.Deposit(600);
		int before = Credits();
		Transform padlock = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage/PadlockBG");
		BuyWithCredits("Bike");
		Assert.Equal("False", PlayerPrefs.GetString("Bike_Locked"));
		Assert.False(padlock.gameObject.activeSelf);
		// Buying selects the new vehicle, saving model 2 as the online vehicle.
		Assert.Equal(before - 500 + 20, Credits());   // 20: "This One Is Mine!" pays out
		Assert.True(Pm.PurchaseCompletePanel.activeSelf);
		Assert.Equal("You now own the Bike", Pm.SuccessLabel.text);
		Assert.Equal(2, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		Assert.True(Active(Entry("Bike"), "Selected"));

		before = Credits();
		BuyWithCredits("Monster Truck");
		Assert.Equal("True", PlayerPrefs.GetString("MonsterTruck_Locked"));
		Assert.Equal(before, Credits());
		Assert.True(Pm.PurchaseFailedPanel.activeSelf);
		// The shortfall is the price minus the balance; e.g. a balance of 120 against 1500 would
		// read "You need 1380 more credits".
		Assert.Equal("Not enough credits!\n\nYou need " + (1500 - before) + " more credits to unlock the Monster Truck", Pm.FailedLabel.text);

		// A "Mult" vehicle can still be bought with credits once the balance covers its price.
		BuyWithCredits("Racer");
		Assert.False(Ovm.isUnlocked("Racer"));
		CurrencyManager.Instance.Deposit(1500);
		BuyWithCredits("Racer");
		Assert.True(Ovm.isUnlocked("Racer"));
		Assert.Equal("You now own the Racer", Pm.SuccessLabel.text);
	}

	[Fact]
	public void IAP_purchases_grant_nothing_unpaid_and_their_product_when_paid()
	{
		Garage();
		Request("Tank");
		string log = Game.Output(() => Pm.PurchaseWithIAP());
		Assert.Contains("Store: purchase unlocktank -> not paid", log);
		Assert.Equal("Purchase Error!\n\nPlease try again later", Pm.FailedLabel.text);
		Assert.False(Ovm.isUnlocked("Tank"));
		// Model 7 is the Monster Truck, whose skin keys use the "mt_" prefix; an unpaid gold
		// purchase leaves "mt_Gold" unset.
		Cs.SetOnlineVehicle(7);
		Cs.BuyIAP("gold");
		Assert.True(Cs.premiumGaragePurchaseError.activeSelf);
		Assert.Equal("False", PlayerPrefs.GetString("mt_Gold"));
		On<UpgradeButton>(Cs.StoreList, "unlockpremium/BuyButton").BuyIAP();
		Assert.True(Cs.shopPurchaseError.activeSelf);
		Assert.Equal("false", PlayerPrefs.GetString("UnlockedPremiumVersion"));

		// From here on the store reports success, so each product grants its effect at once: a
		// vehicle, a skin, 2000 credits, the premium flag, or everything.
		Store.paid = true;
		Request("Tank");
		Pm.PurchaseWithIAP();
		Assert.True(Ovm.isUnlocked("Tank"));
		Cs.SetOnlineVehicle(7);
		Cs.BuyIAP("gold");
		Assert.Equal("True", PlayerPrefs.GetString("mt_Gold"));
		int before = Credits();
		On<UpgradeButton>(Cs.StoreList, "2000credits/BuyButton").BuyIAP();
		Assert.Equal(before + 2000, Credits());
		On<UpgradeButton>(Cs.StoreList, "unlockpremium/BuyButton").BuyIAP();
		Assert.Equal("true", PlayerPrefs.GetString("UnlockedPremiumVersion"));
		On<UpgradeButton>(Cs.StoreList, "unlockall/BuyButton").BuyIAP();
		Assert.True(CurrencyManager.Instance.UnlockedAll());
		Assert.True(Ovm.isUnlocked("Hoverboard"));
	}

	[Fact]
	public void Vehicle_bought_success_unlocks_selects_and_shows_it()
	{
		Garage();
		// Calling this directly skips payment and still unlocks, selects and reports; 5 is the
		// Limo's model number.
		Cs.VehicleBoughtSuccess("Limo");
		Assert.True(Ovm.isUnlocked("Limo"));
		Assert.Equal(5, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		Assert.Equal("You now own the Limo", Pm.SuccessLabel.text);
		Assert.True(Active(Entry("Limo"), "Selected"));
	}

	[Fact]
	public void Complete_and_failed_panels_and_closing_them()
	{
		Garage();
		Pm.ShowCompletePanel("Hotrod", "Vehicle");
		Assert.Equal("You now own the Hotrod", Pm.SuccessLabel.text);
		// A credits failure names the shortfall and the item and offers the more-credits button.
		Pm.ShowFailedPanel("Credits", 40, "upgrade");
		Assert.Equal("Not enough credits!\n\nYou need 40 more credits to unlock the upgrade", Pm.FailedLabel.text);
		Assert.True(Pm.FailedMoreCreditsButton.activeSelf);
		// With multiPlayer set, the IAP failure shows the generic error and hides the more-credits
		// button.
		Cs.multiPlayer = true;
		Pm.ShowFailedPanel("IAP");
		Assert.Equal("Purchase Error!\n\nPlease try again later", Pm.FailedLabel.text);
		Assert.False(Pm.FailedMoreCreditsButton.activeSelf);
		// Closing hides the purchase panel together with both result panels.
		Pm.ClosePurchasePanel();
		Assert.False(Pm.PurchaseCompletePanel.activeSelf || Pm.PurchaseFailedPanel.activeSelf || Pm.PurchasePanel.activeSelf);
	}

	[Fact]
	public void Customise_panels_show_one_page_at_a_time()
	{
		Garage();
		Pm.ShowTuningPanel();
		Assert.True(Pm.TuningPanel.activeSelf);
		Assert.Equal("Tuning", Pm.CustomiseTitleLabel.text);
		// Opening one customise page hides the previous one and retitles the shared label.
		Pm.ShowPaintPanel();
		Assert.False(Pm.TuningPanel.activeSelf);
		Assert.Equal("Paint", Pm.CustomiseTitleLabel.text);
		Pm.ShowRimsPanel();
		Assert.True(Pm.RimsPanel.activeSelf && !Pm.PaintPanel.activeSelf);
		Assert.Equal("Rims", Pm.CustomiseTitleLabel.text);
		Pm.ShowDecalsPanel();
		Assert.True(Pm.DecalsPanel.activeSelf && !Pm.RimsPanel.activeSelf);
		Assert.Equal("Decals", Pm.CustomiseTitleLabel.text);
		Pm.ShowPurchaseCreditsPanel();
		Assert.True(Pm.PurchaseCreditsPanel.activeSelf);
		Pm.ClosePurchaseCreditsPanel();
		Assert.False(Pm.PurchaseCreditsPanel.activeSelf);
	}

	[Fact]
	public void Tuning_page_enables_the_next_level_and_marks_the_top()
	{
		Garage();
		// At level 1 only BuyButton1 is enabled; in general the button whose number equals the
		// saved level is the next purchase.
		Cs.RefreshTuningPage();
		Assert.True(On<UIButton>(Tuning, "TopSpeed/BuyButton1").isEnabled);
		Assert.False(On<UIButton>(Tuning, "TopSpeed/BuyButton2").isEnabled);
		Assert.False(Unlocked("Found A Wrench"));
		PlayerPrefs.SetInt("RWDCar_Handling", 3);
		Cs.RefreshTuningPage();
		Assert.True(On<UIButton>(Tuning, "Handling/BuyButton3").isEnabled);
		// The cost shown is that next step's price: the sequence is 25, 100, 250, 500 and 1250, so
		// level 3 shows 250.
		Assert.Equal("250cr.", Text(Tuning, "Handling/Cost"));
		Assert.True(Unlocked("Found A Wrench"));
		Assert.False(Unlocked("Just The Way I Like It"));
		// With all four stats at 6 each row shows Purchased instead of a cost, and the full-tuning
		// achievement is granted.
		foreach (string stat in new[] { "TopSpeed", "Acceleration", "Handling", "Brakes" }) PlayerPrefs.SetInt("RWDCar_" + stat, 6);
		Cs.RefreshTuningPage();
		Assert.True(Active(Tuning, "Brakes/Purchased"));
		Assert.False(Active(Tuning, "Brakes/Cost"));
		Assert.True(Unlocked("Just The Way I Like It"));
	}

	[Fact]
	public void Paint_and_decal_pages_show_owned_rows_and_prices()
	{
		Garage();
		PlayerPrefs.SetString("rwdcar_Gold", "True");
		PlayerPrefs.SetString("rwdcar_Tartan", "True");
		Cs.RefreshAppearancePage();
		Cs.RefreshDecalsPage();
		// Credit cosmetics show "100cr" or "300cr" and store skins a dollar price; owned rows swap
		// cost and buy button for Purchased and an active button.
		Assert.Equal("100cr", Text(Paint, "BasicPaint/Cost"));
		Assert.Equal("$0.99", Text(Paint, "silver/Cost"));
		Assert.False(Active(Paint, "silver/Purchased"));
		Assert.True(Active(Paint, "gold/Purchased") && Active(Paint, "gold/ActiveButton"));
		Assert.False(Active(Paint, "gold/Cost") || Active(Paint, "gold/BuyButton"));
		Assert.True(Active(Decals, "Tartan/Purchased"));
		Assert.False(Active(Decals, "Tartan/BuyButton"));
		Assert.Equal("300cr", Text(Decals, "Samba/Cost"));

		Application.platform = RuntimePlatform.WindowsWebPlayer;
		Cs.RefreshAppearancePage();
		Assert.Equal("Mobile Only", Text(Paint, "silver/Cost"));

		// Model 21 has no paint or decal pages, so both lists hide behind their NotAvailable
		// siblings.
		Cs.SetOnlineVehicle(21);
		Cs.RefreshAppearancePage();
		Cs.RefreshDecalsPage();
		Assert.True(Paint.parent.Find("NotAvailable").gameObject.activeSelf);
		Assert.False(Paint.gameObject.activeSelf);
		Assert.True(Decals.parent.Find("NotAvailable").gameObject.activeSelf);
		Assert.False(Decals.gameObject.activeSelf);
	}

	[Fact]
	public void Upgrades_up_to_level_6_then_no_further()
	{
		Garage();
		CurrencyManager.Instance.Deposit(3000);
		int before = Credits();
		// Five buys take TopSpeed from 1 to 6, costing 25+100+250+500+1250 = 2125, less the 10
		// paid out by the first-upgrade achievement.
		for (int level = 1; level <= 5; level++) On<UpgradeButton>(Tuning, "TopSpeed/BuyButton" + level).BuyUpgrade();
		Assert.Equal(6, PlayerPrefs.GetInt("RWDCar_TopSpeed"));
		Assert.Equal(before - (25 + 100 + 250 + 500 + 1250) + 10, Credits());   // 10: "Found A Wrench" pays out
		before = Credits();
		// At the top level a further buy charges nothing and opens no failure panel.
		On<UpgradeButton>(Tuning, "TopSpeed/BuyButton5").BuyUpgrade();
		Assert.Equal(6, PlayerPrefs.GetInt("RWDCar_TopSpeed"));
		Assert.Equal(before, Credits());
		Assert.False(Pm.PurchaseFailedPanel.activeSelf);

		// This leaves a balance of exactly 10; the first Brakes step costs 25, so the shortfall is
		// 15 and the level stays at 1.
		CurrencyManager.Instance.Withdraw(Credits() - 10);
		On<UpgradeButton>(Tuning, "Brakes/BuyButton1").BuyUpgrade();
		Assert.Equal(1, PlayerPrefs.GetInt("RWDCar_Brakes"));
		Assert.Equal("Not enough credits!\n\nYou need 15 more credits to unlock the upgrade", Pm.FailedLabel.text);
	}

	[Fact]
	public void Cosmetic_and_IAP_paint_requests_open_the_purchase_panel()
	{
		Garage();
		// The display name is spaced ("Basic Paint"), and only the payment button that matches the
		// request kind shows.
		On<UpgradeButton>(Paint, "BasicPaint/BuyButton").RequestBuyCosmetic();
		Assert.Equal("Buy Paint", Pm.TypeLabel.text);
		Assert.Equal("Basic Paint", Pm.NameLabel.text);
		Assert.Equal("100\ncredits", Pm.CreditPriceLabel.text);
		Assert.True(Pm.CreditButton.activeSelf && !Pm.IAPButton.activeSelf);
		On<UpgradeButton>(Paint, "gold/BuyButton").RequestBuyIAP();
		Assert.Equal("Gold Paint", Pm.NameLabel.text);
		Assert.Equal("$0.99", Pm.IAPPriceLabel.text);
		Assert.True(Pm.IAPButton.activeSelf && !Pm.CreditButton.activeSelf);
		On<UpgradeButton>(Decals, "ArcticCamo/BuyButton").RequestBuyCosmetic();
		Assert.Equal("Arctic Camo", Pm.NameLabel.text);
		Assert.Equal("300\ncredits", Pm.CreditPriceLabel.text);
	}

	[Fact]
	public void Premium_decal_bought_with_credits()
	{
		Garage();
		CurrencyManager.Instance.Deposit(500);
		int before = Credits();
		// A decal bought with credits is also applied at once: it is saved as the vehicle colour
		// and shows on the garage preview.
		On<UpgradeButton>(Decals, "Zebra/BuyButton").RequestBuyCosmetic();
		Pm.PurchaseWithCredits();
		Assert.Equal("True", PlayerPrefs.GetString("rwdcar_Zebra"));
		Assert.Equal("Zebra", PlayerPrefs.GetString("RWDCar_Colour"));
		Assert.Equal(before - 300, Credits());
		Assert.Equal("You now own Zebra", Pm.SuccessLabel.text);
		Pm.ClosePurchasePanel();
		Assert.True(Active(Decals, "Zebra/Purchased"));
		Assert.Same(ColourManager.Instance.zebraMaterial, Body(Cs.GUIVehicles.Find("RWDCar")));

		// After the Zebra, the 200 left falls short of 300, so the Tiger stays unowned and the
		// message names a shortfall of 300 minus the balance.
		On<UpgradeButton>(Decals, "Tiger/BuyButton").RequestBuyCosmetic();
		Pm.PurchaseWithCredits();
		Assert.Equal("False", PlayerPrefs.GetString("rwdcar_Tiger"));
		Assert.Equal("Not enough credits!\n\nYou need " + (300 - Credits()) + " more credits to unlock the Tiger", Pm.FailedLabel.text);
	}

	[Fact]
	public void Select_and_preview_a_premium_skin()
	{
		Garage();
		PlayerPrefs.SetString("rwdcar_Jester", "True");
		// A preview paints only the premium garage model and leaves the saved colour unchanged;
		// SelectIAP saves the colour and repaints the garage preview.
		On<UpgradeButton>(Decals, "Fairy/PreviewButton").PreviewIAP();
		Assert.Same(Cs.fairyMaterial, Body(RandomMatchmaker.Instance.premiumGarageVehicles.Find("RWDCar/RWDCar")));
		Assert.Equal("White", PlayerPrefs.GetString("RWDCar_Colour"));
		On<UpgradeButton>(Decals, "Jester/ActiveButton").SelectIAP();
		Assert.Equal("Jester", PlayerPrefs.GetString("RWDCar_Colour"));
		Assert.Same(ColourManager.Instance.jesterMaterial, Body(Cs.GUIVehicles.Find("RWDCar")));
		On<UpgradeButton>(Paint, "silver/ActiveButton").SelectIAP();
		Assert.Equal("Silver", PlayerPrefs.GetString("RWDCar_Colour"));

		Online();
		ResultsManager results = Results();
		string decal = results.TilesTitle[1].text;
		// Selecting a decal from results tile "Tile2" (index 1) saves that tile's title as the
		// colour and marks the tile selected.
		On<UpgradeButton>(results.transform, "Tile2/Owned/SelectButton").SelectDecalResults();
		Assert.Equal(decal, PlayerPrefs.GetString("RWDCar_Colour"));
		Assert.True(results.TileSelected[1].activeSelf);
	}

	[Fact]
	public void IAP_store_list_shows_prices_or_purchased()
	{
		Garage();
		Cs.RefreshIAPStore();
		Assert.Equal("$4.99", Text(Cs.StoreList, "unlockall/Cost"));
		Assert.Equal("$2.99", Text(Cs.StoreList, "unlockpremium/Cost"));
		Assert.Equal("$0.99", Text(Cs.StoreList, "500credits/Cost"));
		Assert.Equal("$2.99", Text(Cs.StoreList, "2000credits/Cost"));
		Assert.False(Active(Cs.StoreList, "unlockall/Purchased"));
		PlayerPrefs.SetString("UnlockedAll", "true");
		Cs.unlockedPremiumVersion = true;
		Cs.RefreshIAPStore();
		// Owned store items show Purchased and disable their buy buttons; unlock-all reads the
		// pref, while the premium state reads the field.
		Assert.True(Active(Cs.StoreList, "unlockall/Purchased") && Active(Cs.StoreList, "unlockpremium/Purchased"));
		Assert.False(On<UIButton>(Cs.StoreList, "unlockall/BuyButton").isEnabled);
		Assert.False(On<UIButton>(Cs.StoreList, "unlockpremium/BuyButton").isEnabled);
	}

	[Fact]
	public void Shop_tabs_show_one_panel_and_the_popup_closes()
	{
		Garage();
		// The tab and panel arrays line up by index; each tab must leave only its own panel
		// active.
		Action[] tabs = { Cs.ShopShowCreditsPanel, Cs.ShopShowHornsPanel, Cs.ShopShowCargoDropPanel, Cs.ShopShowBoostPanel, Cs.ShopShowZombiePanel };
		GameObject[] panels = { Cs.ShopCreditsPanel, Cs.ShopHornsPanel, Cs.ShopCargoDropPanel, Cs.ShopBoostPanel, Cs.ShopZombiePanel };
		for (int i = 0; i < tabs.Length; i++)
		{
			tabs[i]();
			for (int j = 0; j < panels.Length; j++) Assert.Equal(i == j, panels[j].activeSelf);
		}
		Cs.GaragePurchasePopup.SetActive(true);
		Cs.GarageVehicleList.SetActive(false);
		Cs.ClosePurchasePopup();
		Assert.False(Cs.GaragePurchasePopup.activeSelf);
		Assert.True(Cs.GarageVehicleList.activeSelf);
	}

	[Fact]
	public void Colour_manager_paints_each_model_by_its_name()
	{
		Garage();
		ColourManager paint = ColourManager.Instance;
		Transform previews = Cs.GUIVehicles;
		// Each model keeps its body in a different child path, so the test reads the renderer
		// under each one.
		paint.ApplyColour(previews.Find("Tank").gameObject, true, "Red");
		Assert.Equal(Color.red, Body(previews.Find("Tank")).color);
		Assert.Equal(Color.red, previews.Find("Tank/Turret/Cube").GetComponent<Renderer>().material.color);
		paint.ApplyColour(previews.Find("Lotus").gameObject, true, "Gold");
		Assert.Same(paint.goldMaterial, previews.Find("Lotus/CarBody").GetComponent<Renderer>().sharedMaterial);
		paint.ApplyColour(previews.Find("Endear").gameObject, true, "Rainbow");
		Assert.Same(paint.rainbowMaterial, previews.Find("Endear/Model/body").GetComponent<Renderer>().sharedMaterials[0]);
		paint.ApplyColour(previews.Find("LiteBike").gameObject, true, "Tartan");
		// A Tartan LiteBike expects this exact colour on its front wheel.
		Assert.Equal(new Color(0.5f, 0f, 0f), previews.Find("LiteBike/wheelF/carwheel/FrontWheel").GetComponent<Renderer>().material.color);
		paint.ApplyColour(previews.Find("Racer").gameObject, true, "Cyan");
		paint.ApplyColour(previews.Find("Bike").gameObject, true, "Orange");
		Assert.Equal(Color.cyan, previews.Find("Racer/body").GetComponent<Renderer>().material.color);
		PlayerPrefs.SetString("Hotrod_Colour", "Samba");
		// The colour "Null" makes the manager fall back to the saved colour for that vehicle, here
		// Samba.
		paint.ApplyColour(previews.Find("Hotrod").gameObject, true, "Null");
		Assert.Same(paint.sambaMaterial, previews.Find("Hotrod/Spoiler/Cube").GetComponent<Renderer>().sharedMaterial);
	}

	[Fact]
	public void Wallet_balance_prices_and_daily_login()
	{
		Garage();
		CurrencyManager wallet = CurrencyManager.Instance;
		int start = wallet.CheckBalance();
		wallet.Deposit(250);
		wallet.Withdraw(100);
		// 250 in and 100 out nets 150, and the store's credits label follows the balance.
		Assert.Equal(start + 150, wallet.CheckBalance());
		Assert.Equal((start + 150).ToString(), Cs.StoreList.Find("CreditsLabel").GetComponent<UILabel>().text);
		Assert.Equal("$0.99", wallet.GetIAPCost("halloween15", false));
		// An id with no store price gives an empty string.
		Assert.Equal("", wallet.GetIAPCost("rwdcar", false));
		Assert.False(wallet.UnlockedAll());
		// Unpaid, a credit pack shows the shop error and leaves the balance alone.
		wallet.BuyIAP("5000credits", true);
		Assert.True(Cs.shopPurchaseError.activeSelf);
		Assert.Equal(start + 150, wallet.CheckBalance());

		// Sets the last login and chain length, runs the daily check, and returns the credits it
		// paid.
		int Login(string last, int chain)
		{
			PlayerPrefs.SetString("LastLogin", last);
			PlayerPrefs.SetInt("LoginChain", chain);
			int before = wallet.CheckBalance();
			wallet.DailyLogin();
			return wallet.CheckBalance() - before;
		}
		// A last login long past with chain 0 pays 10 and sets the chain to 1; a second check on
		// the same day leaves the chain unchanged.
		Assert.Equal(10, Login("10/2/2015 12:00:00 AM", 0));
		Assert.True(Cs.DailyLoginPanel.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("LoginChain"));
		wallet.DailyLogin();
		Assert.Equal(1, PlayerPrefs.GetInt("LoginChain"));
		// A login on the next day extends the chain: chain 1 pays 20 and chain 6 pays 50; a
		// three-day gap drops back to 10 with chain 1.
		Assert.Equal(20, Login(Day(1), 1));
		Assert.Equal(50, Login(Day(1), 6));
		Assert.Equal(10, Login(Day(3), 4));
		Assert.Equal(1, PlayerPrefs.GetInt("LoginChain"));
	}

	[Fact]
	public void Results_offer_tiles_price_vehicles_by_platform_as_the_garage_does()
	{
		Online();
		// After UnlockAll, relocking one vehicle makes it the offer on tile index 3.
		Ovm.UnlockAll();
		PlayerPrefs.SetString("Tank_Locked", "True");
		ResultsManager results = Results();
		Assert.Equal("Tank", results.TilesTitle[3].text);
		Assert.Equal("$1.99", results.TilesPrice[3].text);
		// The offer tile follows the garage's platform rules: "Mobile Only" for the IAP-only Tank
		// on the web player, credits only for the "Mult" Racer there, and both prices on Android.
		Application.platform = RuntimePlatform.WindowsWebPlayer;
		Results();
		Assert.Equal("Mobile Only\n", results.TilesPrice[3].text);

		PlayerPrefs.SetString("Tank_Locked", "False");
		PlayerPrefs.SetString("Racer_Locked", "True");
		Results();
		Assert.Equal("1500 credits\n", results.TilesPrice[3].text);
		Application.platform = RuntimePlatform.Android;
		Results();
		Assert.Equal("1500 credits\n$1.99", results.TilesPrice[3].text);
	}
}
