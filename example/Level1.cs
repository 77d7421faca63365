// Level 1, the game: one object per manager, the NGUI root and its children, the tags.
using System;
using UnityEngine;

public static partial class Levels
{
	/// <summary>
	/// Holds the NGUI root that Interface makes; every Path(ngui, …) and Label call needs Interface
	/// to have run first.
	/// </summary>
	static GameObject ngui;
	/// <summary>
	/// Set in Managers once the ControlScript root exists. Maps, the scene parts and DrivingObjects
	/// all read it, so they must come after that assignment.
	/// </summary>
	static ControlScript control;

	/// <summary>
	/// These are three parallel arrays of 16, where index i names the same vehicle as key
	/// (3Wheeler), menu text (3 Wheeler) and preview object (Endear). OnlineVehicleManager's prices
	/// and purchase types follow the same order.
	/// </summary>
	public static readonly string[] VehicleKeys = { "RWDCar", "Bike", "MonoBike", "Limo", "Mini", "MonsterTruck", "Tank", "3Wheeler", "Racer", "MuscleCar", "SportsCar", "LiteBike", "Hotrod", "Bus", "PumpkinKart", "Hoverboard" };
	public static readonly string[] DisplayNames = { "RWD Car", "Bike", "MonoBike", "Limo", "Mini", "Monster Truck", "Tank", "3 Wheeler", "Racer", "Muscle Car", "Sports Car", "LiteBike", "Hotrod", "Bus", "Pumpkin Kart", "Hoverboard" };
	public static readonly string[] PreviewNames = { "RWDCar", "Bike", "Monowheel", "Limo", "Mini", "Monster Truck", "Tank", "Endear", "Racer", "MuscleCar", "Lotus", "LiteBike", "Hotrod", "Bus", "PumpkinKart", "Hoverboard" };

	// The parts a vehicle model is painted by (ColourManager); art is blank, three materials a part.
	static readonly string[] ModelParts = "Bike CarBody CorvetteCR7 CorvetteCR7/Body CorvetteCR7/Windows Model/black Model/blinkerleft Model/blinkerright Model/body Model/doorleft Model/doorright Model/exhaust Model/front Model/front2 Model/frontbumper Model/gray Model/handles Model/hatch Model/headlights Model/hood Model/licenseplate Model/mirrors Model/rearbumper Model/reverselights Model/trim Model/windows Renderer Spoiler/Cube Turret/Cube body brakelights detail frontwingdetail grille mirrors rearwingsupport steeringwheel wheelF/carwheel/FrontWheel wheelR/carwheel/RearWheel".Split(' ');

	/// <summary>
	/// Walks every ModelParts path under car, takes its MeshRenderer and gives it three new blank
	/// materials. It returns car so a call can wrap Child or Path, as in Model(Child(item, name)).
	/// </summary>
	public static GameObject Model(GameObject car)
	{
		foreach (string part in ModelParts)
		{
			MeshRenderer r = (MeshRenderer)Path(car, part, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			r.materials = new[] { new Material(), new Material(), new Material() };
		}
		return car;
	}

	/// <summary>
	/// Makes a root with component T, runs Player.Fill on it and returns the component. Callers
	/// that must set fields before Fill runs use Root directly instead.
	/// </summary>
	static T Manager<T>(string name) where T : Component
	{
		GameObject go = Root(name, typeof(T));
		Player.Fill(go);
		return go.GetComponent<T>();
	}

	/// <summary>
	/// Takes the same path under ngui for any component type; it is used for UILabel and, at the
	/// pulse button, for UIButton.
	/// </summary>
	static T Label<T>(string path) where T : Component { return Path(ngui, path, typeof(T)).GetComponent<T>(); }

	static void Interface()
	{
		ngui = Root("UI Root");
		ngui.tag = "NGUI";
		// The username label gets a UILabel here and a UIInput further down, so that one object
		// carries both.
		foreach (string label in new[] { "GameModeLabel", "GameModeTimerLabel", "ModeCountdown", "ModeCountdown/ModeCountdownTimer", "ModeCountdown/ModeCountdownTip", "ModeCountdown/StartingIn", "Results/PlayerList", "Results/Player1", "Results/Player2", "Results/Player3", "Results/Player4", "Results/CreditsWon", "PlayerUpdateLabel", "GoLabel", "PlayerList", "PingLabel", "FPSLabel", "ErrorPopup/ErrorCode", "ErrorPopup/ErrorMessage", "Loading/LoadingText", "TagLabel", "BonusDrop/CountdownLabel", "BonusDrop/faderLabel", "BonusDrop/DropLabel", "ModeSelect/LoginPopup/UsernameInput/Label" })
			Label<UILabel>(label);
		foreach (string item in new[] { "ResultsNew", "InGame/PhotonStartButton", "SwitchingStage", "KickedPopup", "DisconnectPopup", "OnlineLobby", "MenuButtonMultiplayer/QuitPopup", "GarageButtonMultiplayer/QuitPopup", "CameraButtonMultiplayer", "OnlineGarage/PadlockBG", "ModeSelect/LoginError" })
			Path(ngui, item);
		foreach (string button in new[] { "SinglePlayerButton", "MultiPlayerOnlineButton", "MenuButton", "MultiPlayerLocalButton", "StatsButton" })
			Path(ngui, "ModeSelect/" + button, typeof(BoxCollider));
		Path(ngui, "ModeSelect/LoginPopup/UsernameInput/Label", typeof(UIInput));
		// The login error and the login popup start hidden.
		Path(ngui, "ModeSelect/LoginError").SetActive(false);
		Path(ngui, "ModeSelect/LoginPopup").SetActive(false);
		// Each of these three scripts is pointed at a component on its own object by asking Label
		// for the same path.
		Path(ngui, "BonusDrop/DropLabel", typeof(BonusDropLabel)).GetComponent<BonusDropLabel>().textLabel = Label<UILabel>("BonusDrop/DropLabel");
		Path(ngui, "BonusDrop/faderLabel", typeof(FaderLabel)).GetComponent<FaderLabel>().faderText = Label<UILabel>("BonusDrop/faderLabel");
		Path(ngui, "PulseButton", typeof(UIButton), typeof(ButtonPulse)).GetComponent<ButtonPulse>().button = Label<UIButton>("PulseButton");
		IdleWarning idle = Path(ngui, "IdleWarning", typeof(IdleWarning)).GetComponent<IdleWarning>();
		Player.Fill(idle.gameObject);
		// The idle warning is filled first and then switched off, so it waits hidden.
		idle.gameObject.SetActive(false);
	}

	// Each part of the game adds what it needs to the scene.
	static partial void MenusScene();
	/// <summary>
	/// Because these are partial void, a call to one is dropped wherever no implementation exists.
	/// Each is implemented in its own Level1 part file.
	/// </summary>
	static partial void ShopScene();
	static partial void OnlineScene();
	static partial void AchievementsScene();
	static partial void ReportingScene();

	// The five maps; the Classic map is on, the others wait for a game to switch to them.
	static void Maps()
	{
		// ClassicMap is kept out of sleeping, while the other four maps are added to it.
		GameObject classic = Root("ClassicMap");
		control.ClassicMap = classic;
		control.BlockMap = Root("BlockMap");
		control.MallMap = Root("MallMap");
		control.ColiseumMap = Root("ColiseumMap");
		control.AirportMap = Root("AirportMap");
		sleeping.AddRange(new[] { control.BlockMap, control.MallMap, control.ColiseumMap, control.AirportMap });
		// StandardPickups is where DrivingObjects puts the pickups; the ball pit balls and cones
		// go to control as well.
		control.StandardPickups = Child(classic, "StandardPickups");
		control.BallPitBalls = Path(classic, "Ballpit/Balls");
		control.FootballCones = Child(classic, "Cones");
		// The jump pad is a trigger that holds control, and control holds it back through
		// jumpScript.
		RocketJump jump = Child(classic, "JumpPad", typeof(BoxCollider), typeof(RocketJump)).GetComponent<RocketJump>();
		jump.GetComponent<BoxCollider>().isTrigger = true;
		jump.controlScript = control;
		control.jumpScript = jump;
	}

	// The main menu's own root, which play turns off: the menus' previews and lists live under it.
	static void FlatUserInterface()
	{
		// Needs Interface and Managers first, because it reads ngui, the manager roots,
		// control.GUIVehicles and the matchmaker's premiumGarageVehicles.
		GameObject flat = Path(ngui, "FlatUI");
		GameObject menu = SceneRoot("MainMenuManager");
		GameObject matchmaker = SceneRoot("RandomMatchmaker");
		GameObject purchases = SceneRoot("PurchaseManager");
		menu.GetComponent<MainMenuManager>().FlatUI = flat;
		matchmaker.GetComponent<RandomMatchmaker>().FlatUI = flat;
		GameObject solo = SceneRoot("FlatInterfaceMain").GetComponent<FlatInterfaceMain>().PanelSinglePlayer;
		// Five parts move under FlatUI: the GUI previews, the premium garage, the garage list, the
		// solo panel and the purchase panel's vehicles.
		foreach (Transform part in new[] { control.GUIVehicles, matchmaker.transform.Find("premiumGarageVehicles"), matchmaker.GetComponent<RandomMatchmaker>().VehicleSelectionList.transform, solo.transform, purchases.GetComponent<PurchaseManager>().VehicleList.transform })
			part.SetParent(flat.transform);
		// the solo carousels live on the solo menu's panel, so opening it centres them
		menu.GetComponent<MainMenuManager>().SoloVehicleCenter.transform.SetParent(solo.transform);
		// The solo panel has just moved under FlatUI, so both carousels end up two levels below
		// it.
		menu.GetComponent<MainMenuManager>().SoloMapCenter.transform.SetParent(solo.transform);
		// the results screen's vehicle tiles show only with that screen
		SceneRoot("ResultsManager").GetComponent<ResultsManager>().VehicleList.transform.SetParent(Path(ngui, "ResultsNew").transform);
	}

	static void Services()
	{
		// Each placeholder texture is registered under its own name, and so is the GradientStyle
		// skin. The BrandingBar root is the object ReportingScene later finds and sets.
		foreach (string texture in new[] { "GradStripe", "moreGames", "overlay", "miniLogo_Sprite", "Playstore_ico", "Winstore_ico", "Appstore_ico", "Amazon_ico", "Getit_ico" })
			Player.AddResource(texture, new Texture2D { name = texture });
		Player.AddResource("GradientStyle", new GUISkin { name = "GradientStyle" });
		Root("BrandingBar", typeof(BrandingBar));
	}

	static void Managers()
	{
		// Camera and HUD come first because PhotonControl, the matchmaker and control all hold the
		// HUD's transform.
		GameObject camera = Root("Main Camera", typeof(Camera), typeof(CameraScript));
		camera.tag = "MainCamera";
		Player.Fill(camera);
		// The camera target is cleared after Fill, so it starts null whatever Fill set.
		camera.GetComponent<CameraScript>().target = null;
		GameObject hud = Root("HUD", typeof(HUDScript));
		Player.Fill(hud);

		GameObject photonControl = Root("PhotonControl", typeof(PhotonController));
		sleeping.Add(photonControl);
		photonControl.GetComponent<PhotonController>().hud = hud.transform;
		Player.Fill(photonControl);

		GameObject matchmakerObject = Root("RandomMatchmaker", typeof(PhotonView), typeof(AudioSource), typeof(RandomMatchmaker));
		matchmakerObject.tag = "Photon";
		RandomMatchmaker matchmaker = matchmakerObject.GetComponent<RandomMatchmaker>();
		matchmaker.versionNumber = "1.0";
		matchmaker.hud = hud.transform;
		matchmaker.PhotonControl = photonControl;
		Player.Fill(matchmakerObject);
		// Each premium garage vehicle sits at key/preview, e.g.
		// premiumGarageVehicles/3Wheeler/Endear, and gets its painted parts.
		for (int i = 0; i < VehicleKeys.Length; i++) Model(Path(matchmakerObject, "premiumGarageVehicles/" + VehicleKeys[i] + "/" + PreviewNames[i]));
		matchmaker.nameInput.gameObject.AddComponent<UILabel>();
		matchmaker.initialNameInput.gameObject.AddComponent<UILabel>();
		matchmaker.premiumGarageVehicles = Path(matchmakerObject, "premiumGarageVehicles").transform;
		for (int i = 0; i < DisplayNames.Length; i++)
		{
			// entries are named by display name, the RWD Car by its key
			GameObject entry = Path(matchmaker.VehicleSelectionList, i == 0 ? VehicleKeys[i] : DisplayNames[i]);
			// The title always shows the display name, even on the entry named RWDCar.
			Child(entry, "Title", typeof(UILabel)).GetComponent<UILabel>().text = DisplayNames[i];
			Child(entry, "Owned");
			Child(entry, "Selected");
			Path(entry, "NotOwned/Price", typeof(UILabel));
			Model(Child(entry, PreviewNames[i]));
		}

		// control is made only after the matchmaker, which it stores as PhotonObject.
		control = Root("ControlScript", typeof(ControlScript)).GetComponent<ControlScript>();
		control.mainCam = camera.transform;
		control.hud = hud.transform;
		control.PhotonObject = matchmakerObject;
		Player.Fill(control.gameObject);
		RenderSettings.skybox = control.skyboxMaterial; // the scene's own skybox
		// Both fields are cleared after Fill, so no vehicle is set when the scene starts.
		control.newVehicle = null;
		control.DebugVehicle = null;
		GameObject cs = control.gameObject;
		foreach (string preview in PreviewNames) Model(Path(cs, "GUIVehicles/" + preview));
		foreach (string button in new[] { "ResetButton", "MenuButton", "CameraButton" }) Path(control.InGamePanel, button);
		// Each store item gets Cost, Purchased and a BuyButton. ShopScene later adds an
		// UpgradeButton to every item in StoreList that has one.
		foreach (string item in new[] { "unlockall", "unlockpremium", "500credits", "2000credits", "5000credits" })
		{
			Path(cs, "StoreList/" + item + "/Cost", typeof(UILabel));
			Path(cs, "StoreList/" + item + "/Purchased");
			Path(cs, "StoreList/" + item + "/BuyButton", typeof(UIButton));
		}

		// Maps runs here, after control exists, because it writes the map fields on control.
		Maps();
		CurrencyManager wallet = Manager<CurrencyManager>("CurrencyManager");
		// The balance shows on two labels, one under the NGUI root and one in the store list.
		wallet.balanceLabels = new[] { Label<UILabel>("CreditsLabel"), Path(control.gameObject, "StoreList/CreditsLabel", typeof(UILabel)).GetComponent<UILabel>() };
		Manager<PlayerLevel>("PlayerLevel");
		Manager<ColourManager>("ColourManager");
		// Made with Root rather than Manager so the names, prices and purchase types are in place
		// before Player.Fill runs.
		OnlineVehicleManager vehicles = Root("OnlineVehicleManager", typeof(OnlineVehicleManager)).GetComponent<OnlineVehicleManager>();
		vehicles.VehicleNames = VehicleKeys;
		// Both arrays are index-aligned with VehicleKeys: RWDCar is 0 with None, Tank 2000 with
		// IAP, PumpkinKart 0 with IAP, and Hoverboard 3000 with Mult.
		vehicles.VehiclePrices = new[] { 0, 500, 750, 1000, 1000, 1500, 2000, 1250, 1500, 1750, 2000, 2500, 1750, 1500, 0, 3000 };
		vehicles.PurchaseType = new[] { "None", "Cr", "Mult", "Cr", "Cr", "Mult", "IAP", "Cr", "Mult", "Cr", "Mult", "Mult", "Cr", "Cr", "IAP", "Mult" };
		Player.Fill(vehicles.gameObject);
		Manager<PurchaseManager>("PurchaseManager");
		Manager<ResultsManager>("ResultsManager");
		MainMenuManager menu = Manager<MainMenuManager>("MainMenuManager");
		Path(menu.GameOverScreen, "FailedReason/Label", typeof(UILabel));
		Path(menu.GameOverScreen, "TotalScoreText/Label", typeof(UILabel));
		Path(menu.GameOverScreen, "IASBG");
		Manager<FlatInterfaceMain>("FlatInterfaceMain");
		Manager<ErrorHandler>("ErrorHandler");
		Manager<AnalyticsTracker>("AnalyticsTracker");
		UpdatesPopup updates = Root("UpdatesPopup", typeof(UpdatesPopup)).GetComponent<UpdatesPopup>();
		// Holds three pages; MenusScene later hides every page after the first.
		updates.UpdatePage = new[] { Child(updates.gameObject, "Page1"), Child(updates.gameObject, "Page2"), Child(updates.gameObject, "Page3") };
		Player.Fill(updates.gameObject);
		Manager<AchievementTriggerManager>("AchievementTriggerManager");
		AchievementManager achievements = Root("AchievementManager", typeof(AchievementManager)).GetComponent<AchievementManager>();
		// Achievement rows come from this template, which has labels for title, description,
		// reward and progress, a progress slider and two textures.
		GameObject template = Prefab("AchievementTemplate");
		foreach (string label in new[] { "Title", "Description", "Reward", "ProgressLabel" }) Child(template, label, typeof(UILabel));
		Child(template, "ProgressBar", typeof(UISlider));
		Child(template, "Trophy", typeof(UITexture));
		Child(template, "Coin", typeof(UITexture));
		achievements.AchievementTemplate = template;
		Player.Fill(achievements.gameObject);
		AchievementPopupManager popups = Root("AchievementPopupManager", typeof(AchievementPopupManager)).GetComponent<AchievementPopupManager>();
		// AchievementsScene later fetches this prefab by name and fills its animation fields.
		popups.PopupAnimation = Prefab("PopupAnimation");
		Player.Fill(popups.gameObject);
	}
}
