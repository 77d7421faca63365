/*
 * Drives the level-1 menu and solo game through the Player frame stepper, then checks panels,
 * labels, saved prefs and spawned vehicles after each step. The static properties look up the
 * singletons on every read, so after a reload they return the new instances and not the destroyed
 * ones. Start and Game.Level1 reset the game before each test, and Start also lets a test seed
 * PlayerPrefs before the level loads. The shared "Player" collection keeps these tests from
 * running in parallel with the other tests in it, since they all use the same scene, prefs and
 * static fields.
 */
using System;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class MenuTests
{
	static ControlScript Control { get { return ControlScript.Instance; } }
	static MainMenuManager Menu { get { return MainMenuManager.Instance; } }
	static FlatInterfaceMain Flat { get { return FlatInterfaceMain.Instance; } }
	/// <summary>
	/// Read through Control on each call, so it follows the latest spawned vehicle. It fails when
	/// no vehicle exists.
	/// </summary>
	static VehicleParent Car { get { return Control.newVehicle.GetComponent<VehicleParent>(); } }

	// level 1 from the start, with saved values set first
	static void Start(Action prefs)
	{
		Game.Fresh();
		// The reset runs first so it cannot wipe the prefs the action sets. The action runs before
		// LoadLevel so the level reads those values while it starts.
		prefs();
		Player.LoadLevel(1);
		// Two frames pass before the test inspects the scene, the same settle time the tests allow
		// after other reloads.
		Player.Frame();
		Player.Frame();
	}

	/// <summary>
	/// The premium flag is saved as the string "true", the same value the purchase test reads back.
	/// </summary>
	static void Premium() { Start(() => PlayerPrefs.SetString("UnlockedPremiumVersion", "true")); }

	static void Key(string key)
	{
		// The key is held for exactly one frame, so code that polls for a key press sees it once.
		Player.Press(key);
		Player.Frame();
		Player.Release(key);
	}

	/// <summary>
	/// Transform.Find returns null when there is no child named "Vehicle"+i, so the index must
	/// match an existing carousel child.
	/// </summary>
	static void CenterVehicle(int i) { Menu.SoloVehicleCenter.CenterOn(Menu.SoloVehicleCenter.transform.Find("Vehicle" + i)); }
	static void CenterMap(int i) { Menu.SoloMapCenter.CenterOn(Menu.SoloMapCenter.transform.Find("Map" + i)); }

	/// <summary>
	/// Both properties read the game-over screen's labels fresh on each call.
	/// </summary>
	static string Reason { get { return Menu.GameOverScreen.transform.Find("FailedReason/Label").GetComponent<UILabel>().text; } }
	static string Total { get { return Menu.GameOverScreen.transform.Find("TotalScoreText/Label").GetComponent<UILabel>().text; } }

	[Fact]
	public void Menu_state_shows_its_panel_and_fills_shop_and_options()
	{
		Game.Level1();
		Assert.True(Flat.PanelMultiplayer.activeSelf);
		Assert.False(Flat.PanelShop.activeSelf);
		Flat.menuState = FlatInterfaceMain.MenuStates.ShopMenu;
		// Assigning menuState alone changes nothing visible. EnablePanels applies the state,
		// showing its panel and hiding the one shown before.
		Flat.EnablePanels();
		Assert.True(Flat.PanelShop.activeSelf);
		Assert.False(Flat.PanelMultiplayer.activeSelf);
		Assert.True(Control.ShopCreditsPanel.activeSelf);
		// The shop's price label must show exactly the cost string CurrencyManager reports for the
		// same product.
		Assert.Equal(CurrencyManager.Instance.GetIAPCost("500credits", false), Control.StoreList.Find("500credits/Cost").GetComponent<UILabel>().text);
		Flat.menuState = FlatInterfaceMain.MenuStates.OptionsMenu;
		Flat.EnablePanels();
		Assert.True(Flat.PanelOptions.activeSelf);
		Assert.False(Flat.PanelShop.activeSelf);
		// After a fresh start the defaults are high graphics, sound on and notifications on.
		Assert.Equal("Graphics Quality: High", Control.GraphicsLabel.text);
		Assert.Equal("Sound Effects:\nOn", Control.AudioLabel.text);
		Assert.Equal("Push Notifications:\nOn", Control.NotificationsLabel.text);
		Flat.menuState = FlatInterfaceMain.MenuStates.PremiumGarage;
		Flat.EnablePanels();
		Assert.True(Flat.PanelPremiumGarage.activeSelf);
		Assert.False(Flat.PanelOptions.activeSelf);
	}

	[Fact]
	public void Tab_buttons_set_the_state_and_show_their_sprite()
	{
		Game.Level1();
		FlatInterfaceButtonBehaviour lobby = Game.Get<FlatInterfaceButtonBehaviour>("UI Root/Tabs/MultiplayerMenu");
		FlatInterfaceButtonBehaviour garage = Game.Get<FlatInterfaceButtonBehaviour>("UI Root/Tabs/GarageMenu");
		// At start only the multiplayer tab shows its selected sprite. The garage tab keeps its
		// base sprite until ChangeButtonGraphics runs.
		Assert.Same(lobby.selectedSprite, lobby.GetComponent<UI2DSprite>().sprite2D);
		Assert.Same(garage.baseSprite, garage.GetComponent<UI2DSprite>().sprite2D);
		// SetMenuState switches the state and the panels but not the button's sprite, which is the
		// separate ChangeButtonGraphics call below.
		garage.SetMenuState();
		Assert.Equal(FlatInterfaceMain.MenuStates.GarageMenu, Flat.menuState);
		Assert.True(Flat.PanelGarage.activeSelf);
		Assert.False(Flat.PanelMultiplayer.activeSelf);
		garage.ChangeButtonGraphics();
		Assert.Same(garage.selectedSprite, garage.GetComponent<UI2DSprite>().sprite2D);
	}

	[Fact]
	public void Escape_backs_out_of_pages_then_asks_to_quit()
	{
		Game.Level1();
		Control.Statistics();
		// Each escape press backs out one level: the stats page returns to the online main panel,
		// and the FAQ returns to options.
		Key("escape");
		Assert.False(Control.StatsPanel.activeSelf);
		Assert.True(Control.OnlineMainPanel.activeSelf);
		Control.FAQPage();
		Key("escape");
		Assert.False(Control.FAQPanel.activeSelf);
		Assert.True(Control.OptionsMainPanel.activeSelf);
		Flat.menuState = FlatInterfaceMain.MenuStates.ShopMenu;
		Flat.EnablePanels();
		// From a top-level tab, escape returns to the multiplayer state and opens the quit popup.
		// A second press closes it.
		Key("escape");
		Assert.True(Control.QuitPopup.activeSelf);
		Assert.Equal(FlatInterfaceMain.MenuStates.MultiplayerMenu, Flat.menuState);
		Assert.True(Flat.PanelMultiplayer.activeSelf);
		Key("escape");
		Assert.False(Control.QuitPopup.activeSelf);
		GameObject error = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").gameObject;
		error.SetActive(true);
		PurchaseManager.Instance.PurchasePanel.SetActive(true);
		// With both open, one press closes only the error popup. The purchase panel needs a second
		// press, and neither press opens the quit popup.
		Key("escape");
		Assert.False(error.activeSelf);
		Assert.True(PurchaseManager.Instance.PurchasePanel.activeSelf);
		Key("escape");
		Assert.False(PurchaseManager.Instance.PurchasePanel.activeSelf);
		Assert.False(Control.QuitPopup.activeSelf);
		Control.QuitConfirm();
		Assert.True(Application.quitRequested);

		Control.StartSoloMode();
		Player.Frame();
		// In a solo game, escape shows the loading screen at once. The vehicle and the in-game
		// panel are gone one frame later.
		Key("escape");
		Assert.True(Control.LoadingScreen.activeSelf);
		Player.Frame();
		Assert.Null(Control.newVehicle);
		Assert.False(Control.InGamePanel.activeSelf);
	}

	[Fact]
	public void Graphics_toggle_switches_low_and_high_and_reloads()
	{
		Game.Level1();
		GameObject oldControl = Control.gameObject;
		// Lowering graphics hides the options, shows the "Applying Changes" loading text,
		// disconnects from Photon and reloads. Two frames later the old ControlScript object is
		// destroyed and Control returns the new one.
		Control.GraphicsToggle();
		Assert.Equal("Graphics Quality: Low", Control.GraphicsLabel.text);
		Assert.Equal(0, PlayerPrefs.GetInt("GraphicsLevel"));
		Assert.False(Control.OptionsMainPanel.activeSelf);
		Assert.Equal("Applying\nChanges", RandomMatchmaker.Instance.panelLoading.transform.Find("LoadingText").GetComponent<UILabel>().text);
		Assert.Equal(PeerState.PeerCreated, PhotonNetwork.connectionStateDetailed);
		Player.Frame();
		Player.Frame();
		// Unity's == reports a destroyed object as null although the C# reference is not null, so
		// == is used here and not Assert.Null.
		Assert.True(oldControl == null);
		Assert.True(Control.realSky.activeSelf);
		Control.GraphicsToggle();
		Assert.Equal("Graphics Quality: High", Control.GraphicsLabel.text);
		// The toggle saves only 0 or 2, going low and then back to high.
		Assert.Equal(2, PlayerPrefs.GetInt("GraphicsLevel"));
		Player.Frame();
		Assert.NotNull(RenderSettings.skybox);
	}

	[Fact]
	public void Sound_toggle_mutes_and_unmutes()
	{
		Game.Level1();
		Control.SoundToggle();
		// Turning sound off sets the listener volume and AudioLevel to 0. Turning it on sets both
		// back to 1.
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("AudioLevel"));
		Assert.Equal("Sound Effects:\nOff", Control.AudioLabel.text);
		Control.SoundToggle();
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(1, PlayerPrefs.GetInt("AudioLevel"));
		Assert.Equal("Sound Effects:\nOn", Control.AudioLabel.text);
	}

	[Fact]
	public void Notifications_toggle_tags_and_labels()
	{
		Game.Level1();
		Control.NotificationsToggle();
		// Notifications are saved as the string Disabled or Enabled, and the same value is set as
		// the "Notifications" push tag.
		Assert.Equal("Disabled", PlayerPrefs.GetString("Notifications"));
		Assert.Equal("Disabled", GameThrive.tags["Notifications"]);
		Assert.Equal("Push Notifications:\nOff", Control.NotificationsLabel.text);
		Control.NotificationsToggle();
		Assert.Equal("Enabled", PlayerPrefs.GetString("Notifications"));
		Assert.Equal("Enabled", GameThrive.tags["Notifications"]);
		Assert.Equal("Push Notifications:\nOn", Control.NotificationsLabel.text);
	}

	[Fact]
	public void FAQ_page_swaps_with_the_options()
	{
		Game.Level1();
		Control.FAQPage();
		// The FAQ panel and the options main panel replace each other in both directions.
		Assert.True(Control.FAQPanel.activeSelf);
		Assert.False(Control.OptionsMainPanel.activeSelf);
		Control.FAQBack();
		Assert.False(Control.FAQPanel.activeSelf);
		Assert.True(Control.OptionsMainPanel.activeSelf);
	}

	[Fact]
	public void Statistics_after_a_few_games()
	{
		// Premium is set so vehicle 12 can be driven. The other counters are only seeded here and
		// read back by the stats page.
		Start(() => { PlayerPrefs.SetString("UnlockedPremiumVersion", "true"); PlayerPrefs.SetInt("CoinWins", 3); PlayerPrefs.SetInt("BonusDropsCollected", 2); PlayerPrefs.SetInt("InfectionZombieTags", 7); });
		Control.Statistics();
		// With no games played, the favourite vehicle reads RWD Car.
		Assert.Equal("Favourite Vehicle:\nRWD Car", Control.faveLabel.text);
		for (int game = 0; game < 2; game++)
		{
			// Two solo games in vehicle 12 make it the favourite, which the page names Hotrod.
			CenterVehicle(12);
			Control.StartSoloMode();
			Player.Frame();
			// BacktoMenu ends each game, and two frames let the menu reload before the next round.
			Control.BacktoMenu();
			Player.Frame();
			Player.Frame();
		}
		Control.Statistics();
		Assert.True(Control.StatsPanel.activeSelf);
		Assert.False(Control.LandingPanel.activeSelf);
		Assert.Equal("Favourite Vehicle:\nHotrod", Control.faveLabel.text);
		Assert.Equal("Air Drops Collected:\n2", Control.dropsLabel.text);
		Assert.Equal("1st Place Wins:\n3", Control.ModeStats.Find("CoinWins").GetComponent<UILabel>().text);
		Assert.Equal("Players Tagged:\n7", Control.ModeStats.Find("ZombieTags").GetComponent<UILabel>().text);
		// FlagBest was never saved, so it shows 0.
		Assert.Equal("Best Flag Score:\n0", Control.ModeStats.Find("FlagBest").GetComponent<UILabel>().text);
		Control.StatisticsBack();
		Assert.False(Control.StatsPanel.activeSelf);
		Assert.True(Control.OnlineMainPanel.activeSelf);
	}

	[Fact]
	public void Landing_and_daily_bonus_close()
	{
		Game.Level1();
		Control.FirstLoginPanel.SetActive(true);
		// CloseLandingPanel does nothing while the first-login panel is open. Once that panel is
		// hidden, it swaps the landing panel for the online main panel.
		Control.CloseLandingPanel();
		Assert.True(Control.LandingPanel.activeSelf);
		Control.FirstLoginPanel.SetActive(false);
		Control.CloseLandingPanel();
		Assert.False(Control.LandingPanel.activeSelf);
		Assert.True(Control.OnlineMainPanel.activeSelf);
		Control.DailyLoginPanel.SetActive(true);
		// Closing the daily bonus popup brings the landing panel back.
		Control.CloseDailyBonusPopup();
		Assert.False(Control.DailyLoginPanel.activeSelf);
		Assert.True(Control.LandingPanel.activeSelf);
	}

	[Fact]
	public void Updates_popup_stores_version_pages_round_and_closes()
	{
		// An older stored version makes OpenUpdatesPopup store "1.0", hide the landing panel and
		// show page 0.
		Start(() => PlayerPrefs.SetString("UpdatesPopup", "0.9"));
		// The web player platform selects the popup's web art and hides the mobile art.
		Application.platform = RuntimePlatform.WindowsWebPlayer;
		Control.OpenUpdatesPopup();
		Player.Frame();
		UpdatesPopup popup = UpdatesPopup.Instance;
		Assert.Equal("1.0", PlayerPrefs.GetString("UpdatesPopup"));
		Assert.False(Control.LandingPanel.activeSelf);
		Assert.True(popup.UpdatePage[0].activeSelf);
		Assert.True(popup.PumpkinWeb.activeSelf);
		Assert.False(popup.PumpkinMobile.activeSelf);
		// Paging wraps around: PrevPage on page 0 goes to page 2, and two NextPage calls then go
		// 2, 0, 1.
		popup.PrevPage();
		Assert.True(popup.UpdatePage[2].activeSelf);
		Assert.False(popup.UpdatePage[0].activeSelf);
		popup.NextPage();
		popup.NextPage();
		Assert.True(popup.UpdatePage[1].activeSelf);
		popup.ClosePopup();
		Assert.False(Control.UpdatesPanel.activeSelf);
		Assert.True(Control.OnlineMainPanel.activeSelf);
	}

	[Fact]
	public void Mode_toggle_switches_challenge_and_free_roam()
	{
		Start(() => PlayerPrefs.SetInt("Highscore", 1234));
		Assert.Equal("Challenge Mode", Menu.SoloModeSelectLabel.text);
		// The expected text uses the same n0 format, so the check holds whatever the culture's
		// digit grouping. Under en-US it reads "Highscore: 1,234".
		Assert.Equal("Highscore: " + 1234.ToString("n0"), Menu.HighscoreLabel.text);
		Assert.False(Menu.SoloModePremiumButton.activeSelf);
		// ModeToggle flips the static challengeMode flag and the labels. Free roam shows the
		// highscore as disabled.
		Control.ModeToggle();
		Assert.False(ControlScript.challengeMode);
		Assert.Equal("Free-roam Mode", Menu.SoloModeSelectLabel.text);
		Assert.Equal("Highscore Disabled", Menu.HighscoreLabel.text);
		Control.ModeToggle();
		Assert.True(ControlScript.challengeMode);
		Assert.Equal("Challenge Mode", Menu.SoloModeSelectLabel.text);
	}

	[Fact]
	public void Vehicle_carousel_free_build_keeps_the_RWD_car()
	{
		Game.Level1();
		// Opening the singleplayer tab shows the default carousel entry, the RWD Car.
		Game.Get<FlatInterfaceButtonBehaviour>("UI Root/Tabs/SingleplayerMenu").SetMenuState();
		Assert.Equal("RWD Car", Menu.SoloVehicleName.text);
		CenterVehicle(10);
		Assert.Equal("Sports Car", Menu.SoloVehicleName.text);
		// Vehicle 10 shows as Sports Car with the Lotus preview and, in the free build, its
		// premium button. Vehicle 0 has no premium button.
		Assert.Equal("Lotus", Menu.SoloVehicleSelectTarget.name);
		Assert.True(Menu.VehicleSelectPremiumButton.activeSelf);
		CenterVehicle(0);
		Assert.False(Menu.VehicleSelectPremiumButton.activeSelf);
		CenterVehicle(6);
		// Vehicle 6 is centred, but the free build still spawns the RWD car.
		Control.StartSoloMode();
		Assert.Equal("RWDCarNew(Clone)", Control.newVehicle.name);
	}

	[Fact]
	public void Vehicle_carousel_premium_picks_each_vehicle_and_colours_it()
	{
		Premium();
		ControlScript.vehicleColourSolo = Color.green;
		// Each of the 15 carousel entries must match the Levels display-name and preview-name
		// tables at the same index.
		for (int i = 0; i < 15; i++)
		{
			CenterVehicle(i);
			Assert.Equal(Levels.DisplayNames[i], Menu.SoloVehicleName.text);
			Assert.Equal(Levels.PreviewNames[i], Menu.SoloVehicleSelectTarget.name);
		}
		Assert.False(Menu.VehicleSelectPremiumButton.activeSelf);
		CenterVehicle(3);
		// The preview takes the solo colour that was set before centring.
		Assert.Equal(Color.green, Menu.SoloVehicleSelectTarget.transform.Find("Renderer").GetComponent<Renderer>().material.color);
		Control.StartSoloMode();
		Assert.Equal("Limo(Clone)", Control.newVehicle.name);
	}

	[Fact]
	public void Map_carousel_sets_the_map_and_free_roam_off_Classic()
	{
		Game.Level1();
		Game.Get<FlatInterfaceButtonBehaviour>("UI Root/Tabs/SingleplayerMenu").SetMenuState();
		Assert.Equal("Classic Map", Menu.SoloMapName.text);
		// On the Classic map the free build shows the mode premium button instead of the mode
		// toggle.
		Assert.True(Menu.SoloModePremiumButton.activeSelf);
		Assert.False(Menu.SoloModeSelectButton.activeSelf);
		// Map 3 (Coliseum) allows free roam only: the mode toggle hides, challenge mode turns off
		// and the highscore is disabled.
		CenterMap(3);
		Assert.Equal("Coliseum Map", Menu.SoloMapName.text);
		Assert.Equal(ControlScript.MapSelection.Coliseum, ControlScript.mapSelection);
		Assert.True(Menu.SoloModeFreeRoamOnly.activeSelf);
		Assert.False(Menu.SoloModeSelectButton.activeSelf);
		Assert.False(ControlScript.challengeMode);
		Assert.Equal("Highscore Disabled", Menu.HighscoreLabel.text);
		// Map 0 is the FOGArena selection, labelled Classic Map. Returning to it restores
		// challenge mode and the fresh highscore of 0.
		CenterMap(0);
		Assert.Equal(ControlScript.MapSelection.FOGArena, ControlScript.mapSelection);
		Assert.True(ControlScript.challengeMode);
		Assert.True(Menu.SoloModePremiumButton.activeSelf);
		Assert.False(Menu.SoloModeFreeRoamOnly.activeSelf);
		Assert.Equal("Highscore: 0", Menu.HighscoreLabel.text);
	}

	[Fact]
	public void Solo_game_starts_on_the_Classic_and_the_Airport_map()
	{
		Game.Level1();
		Control.StartSoloMode();
		Player.Frame();
		GameObject car = Control.newVehicle;
		// The default solo game puts the RWD car at the FOGArena spawn on the Classic map and
		// counts one use in the RWDCar pref. It also aims the camera, jump and HUD scripts at the
		// car.
		Assert.Equal(Control.FOGArenaSpawn, car.transform.position);
		Assert.True(Control.ClassicMap.activeSelf);
		Assert.True(Control.StandardPickups.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("RWDCar"));
		Assert.Same(car.transform, ControlScript.camScript.target);
		Assert.Same(car.transform, Control.jumpScript.target);
		Assert.Same(car.transform, Control.hudScript.target);
		Assert.True(Control.hud.gameObject.activeSelf);
		Assert.True(Control.InGamePanel.activeSelf);
		Assert.False(Menu.FlatUI.activeSelf);
		Assert.Equal(Color.white, car.transform.Find("Renderer").GetComponent<Renderer>().material.color);

		// Premium() resets the game, so the second run starts from fresh prefs with premium on.
		Premium();
		CenterVehicle(13);
		CenterMap(4);
		// After one colour press, the bus (vehicle 13) spawns at the Airport spawn (map 4) and
		// counts one use in its pref.
		Control.VehicleSelectColour();
		Control.StartSoloMode();
		Player.Frame();
		car = Control.newVehicle;
		Assert.Equal("Bus(Clone)", car.name);
		Assert.Equal(Control.AirportMapSpawn, car.transform.position);
		Assert.False(Control.ClassicMap.activeSelf);
		Assert.True(Control.AirportMap.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("Bus"));
		Assert.Equal(20, Control.jumpScript.VehicleNum);
	}

	[Fact]
	public void Colour_button_cycles_eleven_colours_solo_and_online()
	{
		Game.Level1();
		Game.Get<FlatInterfaceButtonBehaviour>("UI Root/Tabs/SingleplayerMenu").SetMenuState();
		// The colour button cycles through these 11 colours in order. The first press gives black
		// and the last gives white, the default colour, so the cycle wraps.
		Color[] order = { Color.black, Color.blue, Color.cyan, Color.gray, Color.green, Color.magenta, new Color(1f, 0.5f, 0f), new Color(0.6f, 0.2f, 0.9f), Color.red, Color.yellow, Color.white };
		Renderer preview = Menu.SoloVehicleSelectTarget.transform.Find("Renderer").GetComponent<Renderer>();
		foreach (Color colour in order)
		{
			Control.VehicleSelectColour();
			Assert.Equal(colour, ControlScript.vehicleColourSolo);
			Assert.Equal(colour, preview.material.color);
		}

		// In the garage tab the button saves the colour name in the vehicle's _Colour pref and
		// leaves the solo colour where the cycle above left it, white.
		Game.Get<FlatInterfaceButtonBehaviour>("UI Root/Tabs/GarageMenu").SetMenuState();
		Control.VehicleSelectColour();
		Assert.Equal("Black", PlayerPrefs.GetString("RWDCar_Colour"));
		Control.VehicleSelectColour();
		Assert.Equal("Blue", PlayerPrefs.GetString("RWDCar_Colour"));
		Assert.Equal(Color.white, ControlScript.vehicleColourSolo);
	}

	[Fact]
	public void Out_of_fuel_beats_the_highscore_and_releases_the_pedals()
	{
		// PremiumPopup set to 1 suppresses the premium offer, so the game-over screen shows at
		// once.
		Start(() => PlayerPrefs.SetInt("PremiumPopup", 1));
		Control.StartSoloMode();
		Player.Run(1f);
		Car.GasPedalOn();
		// With the gas held and the fuel at zero, the game ends on the next frame.
		Car.score = 500f;
		Car.fuel = 0f;
		Player.Frame();
		Assert.True(Menu.GameOverScreen.activeSelf);
		Assert.Equal("Out of fuel!", Reason);
		Assert.False(Control.hud.gameObject.activeSelf);
		Assert.False(Control.InGamePanel.activeSelf);
		int best = PlayerPrefs.GetInt("Highscore");
		// The range allows for survival time being added to the 500 points, as the total below
		// also adds it.
		Assert.InRange(best, 500, 502);
		Assert.Equal("Total Score:\n" + (Car.score + Car.survivalTime).ToString("n0"), Total);
		// The gas value read back after game over is 0.
		Assert.Equal(0f, VehicleParent.evtenoGas);
		Assert.False(Control.PremiumPopup.activeSelf);
	}

	[Fact]
	public void Wrecked_car_misses_the_highscore()
	{
		Start(() => { PlayerPrefs.SetInt("PremiumPopup", 1); PlayerPrefs.SetInt("Highscore", 10000); });
		Control.StartSoloMode();
		Player.Run(0.5f);
		Collider wall = new GameObject("Wall").AddComponent<BoxCollider>();
		// A made-up head-on hit at 200 units/s against a new box collider, sent straight to the
		// car's OnCollisionEnter.
		Collision hit = new Collision { collider = wall, relativeVelocity = new Vector3(0, 0, -200), contacts = new[] { new ContactPoint { normal = Vector3.forward, point = Car.transform.position, thisCollider = Car.GetComponent<Collider>(), otherCollider = wall } } };
		// Up to five hits are sent, stopping once damage reaches 1. The test then needs damage to
		// be exactly 1.
		for (int i = 0; i < 5 && Car.damage < 1; i++) Car.SendMessage("OnCollisionEnter", hit);
		Assert.Equal(1f, Car.damage);
		Player.Frame();
		Assert.Equal("Too much damage!", Reason);
		// The seeded 10000 is above the score earned, so the saved highscore stays.
		Assert.Equal(10000, PlayerPrefs.GetInt("Highscore"));
	}

	[Fact]
	public void First_game_over_in_the_free_build_offers_premium()
	{
		Game.Level1();
		Control.StartSoloMode();
		Player.Frame();
		// On a fresh free build, game over hides the HUD but holds back the game-over screen.
		Car.fuel = 0f;
		Player.Frame();
		Assert.False(Control.hud.gameObject.activeSelf);
		Assert.False(Menu.GameOverScreen.activeSelf);
		// The premium popup appears between 0.5 and 1.1 s after game over.
		Player.Run(0.5f);
		Assert.False(Control.PremiumPopup.activeSelf);
		Player.Run(0.6f);
		Assert.True(Control.PremiumPopup.activeSelf);
		// DoNotShowPremiumPopup saves 1 so the offer is not shown again and restores the HUD. The
		// game-over screen follows on the next frame.
		Control.DoNotShowPremiumPopup();
		Assert.Equal(1, PlayerPrefs.GetInt("PremiumPopup"));
		Assert.False(Control.PremiumPopup.activeSelf);
		Assert.True(Control.hud.gameObject.activeSelf);
		Player.Frame();
		Assert.True(Menu.GameOverScreen.activeSelf);

		Start(() => { });
		Control.StartSoloMode();
		Player.Frame();
		Car.damage = 1f;
		Player.Run(1.1f);
		// ClosePremiumPopup clears firstGameOver and restores the HUD but leaves the PremiumPopup
		// pref at 0.
		Control.ClosePremiumPopup();
		Assert.False(ControlScript.firstGameOver);
		Assert.True(Control.hud.gameObject.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("PremiumPopup"));
	}

	[Fact]
	public void Respawn_restarts_and_menu_shop_garage_reload()
	{
		Premium();
		// Vehicle 4 spawns as CarSmall, and map 2 uses the Mall spawn.
		CenterVehicle(4);
		CenterMap(2);
		Control.StartSoloMode();
		Player.Frame();
		GameObject first = Control.newVehicle;
		// Respawn shows the loading screen and, within two frames, replaces the car at the same
		// map spawn and counts a second use in the Mini pref.
		Control.SendMessage("Respawn");
		Assert.True(Control.LoadingScreen.activeSelf);
		Player.Frame();
		Player.Frame();
		Assert.True(first == null);
		Assert.Equal("CarSmall(Clone)", Control.newVehicle.name);
		Assert.Equal(Control.MallMapSpawn, Control.newVehicle.transform.position);
		Assert.False(Control.LoadingScreen.activeSelf);
		Assert.Equal(2, PlayerPrefs.GetInt("Mini"));

		// BackToShop reloads to the shop tab. BackToGarage, further down, reloads to the
		// multiplayer tab with the flat UI shown.
		Control.BackToShop();
		Assert.Equal("Loading", Control.LoadingScreen.transform.Find("Label").GetComponent<UILabel>().text);
		Player.Frame();
		Player.Frame();
		Assert.Null(Control.newVehicle);
		Assert.True(Flat.PanelShop.activeSelf);
		Assert.False(Flat.PanelMultiplayer.activeSelf);

		Control.StartSoloMode();
		Player.Frame();
		GameObject second = Control.newVehicle;
		Control.BackToGarage();
		Player.Frame();
		Player.Frame();
		Assert.True(second == null);
		Assert.True(Flat.PanelMultiplayer.activeSelf);
		Assert.True(Menu.FlatUI.activeSelf);
	}

	[Fact]
	public void Back_to_menu_from_an_online_round_disconnects()
	{
		Game.Level1();
		// The first run lets the connection progress before NewGame, and the second lets the room
		// and the vehicle appear.
		Player.Run(6f);
		RandomMatchmaker.Instance.NewGame();
		Player.Run(1f);
		Assert.True(Control.multiPlayer);
		Assert.NotNull(Control.newVehicle);
		// BacktoMenu disconnects at once and hides the ping label. The menu UI returns after two
		// frames.
		Control.BacktoMenu();
		Assert.False(Control.multiPlayer);
		Assert.False(Control.PingLabel.gameObject.activeSelf);
		Assert.Equal(PeerState.PeerCreated, PhotonNetwork.connectionStateDetailed);
		Player.Frame();
		Player.Frame();
		Assert.True(Menu.FlatUI.activeSelf);
	}

	[Fact]
	public void Premium_purchase_turns_challenge_off_and_the_premium_buttons()
	{
		Game.Level1();
		CenterVehicle(5);
		Assert.True(Menu.VehicleSelectPremiumButton.activeSelf);
		// Store.paid decides whether BuyIAP succeeds. When it is set, unlocking premium turns
		// challenge mode off, clears firstGameOver, swaps the premium buttons for the mode toggle
		// and saves "true".
		Store.paid = true;
		CurrencyManager.Instance.BuyIAP("unlockpremium", true);
		Assert.False(ControlScript.challengeMode);
		Assert.False(ControlScript.firstGameOver);
		Assert.True(Menu.SoloModeSelectButton.activeSelf);
		Assert.False(Menu.SoloModePremiumButton.activeSelf);
		Assert.False(Menu.VehicleSelectPremiumButton.activeSelf);
		Assert.Equal("Free-roam Mode", Menu.SoloModeSelectLabel.text);
		Assert.Equal("true", PlayerPrefs.GetString("UnlockedPremiumVersion"));
		CenterVehicle(5);
		// Vehicle 5 can now be driven and spawns as the MonsterTruck.
		Control.StartSoloMode();
		Assert.Equal("MonsterTruck(Clone)", Control.newVehicle.name);
	}

	[Fact]
	public void Unpaid_premium_purchase_keeps_the_free_build()
	{
		Game.Level1();
		// Without Store.paid, the purchase shows the purchase error and saves "false".
		CurrencyManager.Instance.BuyIAP("unlockpremium", true);
		Assert.True(ControlScript.challengeMode);
		Assert.True(Control.shopPurchaseError.activeSelf);
		Assert.Equal("false", PlayerPrefs.GetString("UnlockedPremiumVersion"));
	}

	[Fact]
	public void Falling_off_the_map_goes_back_to_its_spawn()
	{
		Premium();
		CenterMap(1);
		Control.StartSoloMode();
		Player.Frame();
		// Placed below the map with downward speed, the car is moved on the next frame to map 1's
		// Block spawn, its velocity is zeroed and crashing is set.
		Control.newVehicle.transform.position = new Vector3(130, -60, 700);
		Control.newVehicle.GetComponent<Rigidbody>().velocity = new Vector3(0, -30, 0);
		Player.Frame();
		Assert.Equal(Control.BlockMapSpawn, Control.newVehicle.transform.position);
		Assert.Equal(Vector3.zero, Control.newVehicle.GetComponent<Rigidbody>().velocity);
		Assert.True(Car.crashing);
	}

	[Fact]
	public void Level_and_EXP_are_seeded_with_their_caps()
	{
		Game.Level1();
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerLevel"));
		// The -1 default tells a missing key apart from a stored 0, so a fresh start must have
		// saved 0.
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerEXP", -1));
		// Level 1's cap is 10, so 9 EXP stays on level 1.
		PlayerLevel.Instance.GiveEXP(9);
		Assert.Equal(1, PlayerLevel.Instance.playerLevel);
		// The total of 84 = 10 + 15 + 25 + 34 fills the caps of levels 1 to 3 and leaves 34 of the
		// level-4 cap of 35.
		PlayerLevel.Instance.GiveEXP(1 + 15 + 25 + 34);
		Assert.Equal(4, PlayerLevel.Instance.playerLevel);
		Assert.Equal("exp: 34/35", PlayerLevel.Instance.playerEXPLabel.text);
	}

	[Fact]
	public void EXP_levels_up_saves_and_refreshes_the_labels()
	{
		Game.Level1();
		PlayerLevel level = PlayerLevel.Instance;
		// 30 = 10 + 15 + 5 gives level 3 with 5 of 25, and 5/25 is the 0.2 slider fill.
		level.GiveEXP(30);
		Assert.Equal(3, level.playerLevel);
		Assert.Equal(5, level.playerEXP);
		Assert.Equal(3, PlayerPrefs.GetInt("PlayerLevel"));
		Assert.Equal(5, PlayerPrefs.GetInt("PlayerEXP"));
		Assert.Equal("Level: 3", level.playerLevelLabel.text);
		Assert.Equal("Level: 3", level.playerLevelLandingLabel.text);
		Assert.Equal("exp: 5/25", level.playerEXPLabel.text);
		Assert.Equal(0.2f, level.expSlider.value, 3);
		Assert.Equal(0.2f, level.expLandingSlider.value, 3);
		// The F6 key sets level 15 with 45 of that level's 145 EXP.
		Key("F6");
		Assert.Equal(15, level.playerLevel);
		Assert.Equal(15, PlayerPrefs.GetInt("PlayerLevel"));
		Assert.Equal("exp: 45/145", level.playerEXPLabel.text);
	}

	[Fact]
	public void No_EXP_at_the_last_level()
	{
		// From level 199 with 100 EXP, another 5000 reaches the top level 200. EXP is zeroed, the
		// label reads max and the slider is full, and any further EXP stays at 0.
		Start(() => { PlayerPrefs.SetInt("PlayerLevel", 199); PlayerPrefs.SetInt("PlayerEXP", 100); });
		PlayerLevel level = PlayerLevel.Instance;
		level.GiveEXP(5000);
		Assert.Equal(200, level.playerLevel);
		Assert.Equal(0, level.playerEXP);
		Assert.Equal("exp: max", level.playerEXPLabel.text);
		Assert.Equal(1f, level.expSlider.value);
		level.GiveEXP(50);
		Assert.Equal(0, level.playerEXP);
		Assert.Equal(200, PlayerPrefs.GetInt("PlayerLevel"));
		Assert.Equal("Level: 200", level.playerLevelLabel.text);
	}
}
