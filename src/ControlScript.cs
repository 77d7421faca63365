/*
 * Acts as the scene's central game controller. Start seeds PlayerPrefs defaults, copies inspector
 * settings into static fields for other scripts to read, sets up ads and notifications, and resets
 * the menu panels. StartGame spawns or adopts the player vehicle, points the camera, jump script
 * and HUD at it, and bumps a per-vehicle usage counter. Update then watches that vehicle for
 * falling off the map, running out of fuel or reaching full damage, and drives the FPS label and
 * back-key navigation. Returning to the menu or respawning reloads the current level, and static
 * flags such as respawning and QuitToShop carry intent across the reload. The remaining methods
 * are UI callbacks for the garage, shop, statistics, achievements and options pages, which convert
 * between display names, a dense 0–15 selection index and the sparse vehicle ids stored in the
 * MultiPlayerVehicle pref.
 */
using UnityEngine; 
using UnityEngine.Advertisements;
using System.Collections.Generic;


public class ControlScript : MonoBehaviour 
{
	/// <summary>
	/// Build flag read in Start, OnEnable, OnDisable and BacktoMenu. When false, the banner event
	/// is subscribed, interstitials load and challenge mode is forced on, unless the stored premium
	/// unlock pref says otherwise.
	/// </summary>
	public bool premiumVersion;

	public bool amazonVersion;

	public bool alphaWebVersion;

	public bool unlockedPremiumVersion;

	/// <summary>
	/// Set in Start from the build flags. A free build without amazonVersion sets both strings to
	/// "free". A premium amazonVersion build sets only IAPVersion to "paid", and a free
	/// amazonVersion build sets only IAPVersionWithoutPlatform to "free". In every other case both
	/// stay empty.
	/// </summary>
	public string IAPVersion = string.Empty;
	public string IAPVersionWithoutPlatform = string.Empty;

	//Debug Vehicle
	public GameObject DebugVehicle;

	//Physics
	public static float delta;
	/// <summary>
	/// delta (above) and frameDelta are refreshed every Update in milliseconds, delta scaled by
	/// Time.timeScale and frameDelta not. At 60 fps with timeScale 0.5 they read about 8.3 and
	/// 16.7.
	/// </summary>
	public static float frameDelta;
	/// <summary>
	/// Written in FixedUpdate as fixedDeltaTime times 100, so a 0.02 s physics step reads as 2.
	/// </summary>
	public static float fixedDelta;

	/// <summary>
	/// Picked before StartGame. Each value selects a map object and its matching spawn vector
	/// (FOGArenaSpawn, BlockMapSpawn and so on).
	/// </summary>
	public enum MapSelection{FOGArena, BlockFort, Mall, Coliseum, Airport}

	//solo
	public GameObject[] SoloVehicles;
	private GameObject SoloVehicle;
	/// <summary>
	/// Static, so the solo choice made through SetSoloVehicle survives the level reload that
	/// Respawn performs. StartGame uses it as an index into SoloVehicles and into a fixed 15-entry
	/// id table, so it must be valid for both.
	/// </summary>
	private static int SoloVehicleNum = 0;

	bool singlePlayerMode;

	//GUI Items
	public GameObject PremiumPopup;
	/// <summary>
	/// True until the first fuel-out or wreck of a session in a free build; that first game over
	/// shows PremiumPopup instead of the game-over screen. Start clears it for premium players or
	/// when the PremiumPopup pref is 1. Because it is static, once cleared it stays cleared across
	/// level reloads.
	/// </summary>
	public static bool firstGameOver = true;
	public GameObject LoadingScreen;


	public UILabel PingLabel;
	public UILabel FPSLabel;
	public GameObject InGamePanel;

	//FPS counter
	public float fpsTemp;
	/// <summary>
	/// accum, frames and timeleft form a running FPS sample that Update resets every updateInterval
	/// seconds.
	/// </summary>
	private float accum;
	private float frames;
	private float timeleft;
	public float updateInterval = 0.5f;

	//Vehicle Effects
	public RocketJump jumpScript;
	public GameObject StandardPickups;
	public GameObject BallPitBalls;
	public GameObject FootballCones;

	
	//Vehicle
	public GameObject newVehicle;
	/// <summary>
	/// Component of newVehicle, looked up in StartGame. Update, Respawn and BacktoMenu dereference
	/// it without a null check, so they depend on StartGame having run first.
	/// </summary>
	private VehicleParent newVehicleScript;
	
	//Vehicle settings
	private bool automaticShift = true; //True is automatic, false is manual
	public bool setBoostPower = true; // overriding boostPower/BurnRate settings for balancing
	
	//Stat Tracking
	public static bool respawning = false;
	
	//Spawn points
	public static Vector3 spawnPoint;
	public static Vector3 spawnRot;
	public Vector3 spawnPointSet = new Vector3(0, 7, 0);
	public Vector3 spawnRotation = Vector3.forward;
	
	//Camera
	public Transform mainCam;
	public static Transform cam;
	public static CameraScript camScript;
	public GameObject title;
	private int boostType; // 1 for nitro, 2 for auto, 3 disabled
	
	//HUD
	public bool useMetricUnits = false;
	public static bool metricUnits;
	public Transform hud;
	public Material[] hudBoostMaterials;
	public static string moreGamesLink = "http://www.examplestudio.example/tag/unity";
	public static string premiumLink = "https://play.google.com/store/apps/details?id=com.examplestudio.StuntSimulator";
	public HUDScript hudScript;
	public static Material[] boostMaterials;
	public static Transform tireMark;
	public Transform tireMarkObject;
	public static bool screenshotOption = false;
	public static float screenshotTimer = 0f;
	public static float screenshotTimerMax = 4f;
	public static int tireMarkLength;
	public static int tireMarkQuality;
	public static int tireMarkTime;
	public int tireMarkLengthSet = 100;
	public int tireMarkQualitySet = 10;
	public int tireMarkTimeSet = 10000;
	
	//Physics settings
	public float fallLimit = -50;
	
	//Controls
	public string accelAxis = "Accel";
	public string gasAxis = "Gas";
	public string brakeAxis = "Brake";
	public string steerAxis = "Horizontal";
	public string flipAxis = "Vertical";
	public string rollAxis = "Roll";
	public string boostButton = "Boost";
	public string ebrakeButton = "EBrake";
	public string upShiftButton = "UpShift";
	public string downShiftButton = "DownShift";
	public string camAxisX = "CameraX";
	public string camAxisY = "CameraY";
	public string changeCamModeButton = "Camera Mode";
	public string changeCamPosButton = "Camera Pos";
	public string lookBackButton = "Fire2";
	public string resetButton = "Reset";
	public string respawnButton = "Respawn";
	public string restartButton = "Restart";
	public static string accelAxisStatic;
	public static string gasAxisStatic;
	public static string brakeAxisStatic;
	public static string steerAxisStatic;
	public static string flipAxisStatic;
	public static string rollAxisStatic;
	public static string boostButtonStatic;
	public static string ebrakeButtonStatic;
	public static string upShiftButtonStatic;
	public static string downShiftButtonStatic;
	public static string camAxisXStatic;
	public static string camAxisYStatic;
	public static string changeCamModeButtonStatic;
	public static string changeCamPosButtonStatic;
	public static string lookBackButtonStatic;
	public static string resetButtonStatic;
	public static string respawnButtonStatic;
	public static string restartButtonStatic;
	
	//Vehicle settings statics
	public static int currentVehicleStatic = 0;
	public static Color vehicleColour = Color.white;
	public static Color vehicleColourSolo = Color.white;
	public static bool challengeMode = false;

	/// <summary>
	/// Holds a sparse vehicle id (0, 2, 3, 5 … 22, as returned by GetVehicleIndex), not the dense
	/// vehicleSelection. Fire tests it for 11, the Tank id, and GetVehicleName overwrites it as a
	/// side effect.
	/// </summary>
	public int currentVehicle;
	
	public bool adShown = false;
	public bool adLoaded = false;
	/// <summary>
	/// The value "default" means no banner has arrived yet. HandleBannerReceived overwrites it with
	/// the banner's click URL, and IASMainMenu/IASGameOver fall back to moreGamesLink while it
	/// still reads "default".
	/// </summary>
	public string adURL = "default";
	public Material skyboxMaterial;
	
	//Graphics
	public static int graphicsLevel = 0;
	
	public GameObject realSky;
	public bool settingsChanged = false;
	public float escapeTimer = 0f;

	//Alpha
	public GameObject tankFireButton;
	public GameObject tankTutorial;

	//Vehicle Select
	public Transform camTargetVS;
	public Transform camLookAtVS;
	public bool moveCamVS;
	public bool moveCamDefault;
	public bool moveCamGarage;
	public bool orbitCamVS;
	public Vector3 spawnPointVS = new Vector3(-65f, 28f, -228f);
	public Vector3 spawnRotationVS = new Vector3(100f, 0f, -145f);
	private Vector3 camPosDefault = new Vector3(30f, 10f, -20f);
	private Quaternion camRotDefault = Quaternion.Euler(11.8f, 7f, 1f);

	private Vector3 camPosGarage = new Vector3(253.5f, 1.78f, -37f);
	private Quaternion camRotGarage = Quaternion.Euler(14f, 143f, 1f);

	private Vector3 vehiclePosGarage = new Vector3(256f, 0f, -48f);
	private Quaternion vehicleRotGarage = Quaternion.Euler(0f, 16f, 0f);

	/// <summary>
	/// Dense garage index from 0 to 15 (RWD Car = 0 … Hoverboard = 15). GetVehicleName maps it to a
	/// display name and a sparse id.
	/// </summary>
	public int vehicleSelection;
	public int maxVehicles = 10;

	//Character materials
	public Material chromeMaterial;
	public Material goldMaterial;
	public Material arcticCamoMaterial;
	public Material jungleCamoMaterial;
	public Material desertCamoMaterial;
	public Material checkmateMaterial;
	public Material honeycombMaterial;
	public Material harlequinMaterial;
	public Material fishyMaterial;
	public Material goldFishyMaterial;
	public Material reptileMaterial;
	public Material sambaMaterial;
	public Material fairyMaterial;
	public Material wizardMaterial;
	public Material greenStripesMaterial;
	public Material redStripesMasterial;
	public Material tigerMaterial;
	public Material zebraMaterial;
	public Material polkadotMaterial;
	public Material jesterMaterial;
	public Material tartanMaterial;
	public Material rainbowMaterial;
	public Material sportsCarMaterial;
	public Material liteBikeMaterial;
	public Material hoverboardMaterial;
	public Material defaultMaterial;
	/// <summary>
	/// Assigned in Start, so it is null for any code that reads it before this component's Start
	/// has run.
	/// </summary>
	public static ControlScript Instance;

	//Photon
	public GameObject PhotonObject;
	public PhotonController pControlHack;
	public bool multiPlayer;
	public GameObject[] multiPlayerVehicles;
	public int multiPlayerVehicle;
	public GameObject GarageObjects;

	/// <summary>
	/// Per-map spawn positions. StartGame uses them for solo play, and the fall-limit recovery in
	/// Update also uses them.
	/// </summary>
	public Vector3 FOGArenaSpawn = new Vector3(0, 7, 0);
	public Vector3 BlockMapSpawn = new Vector3(130, 7, 700);
	public Vector3 MallMapSpawn = new Vector3(-465, 7, 435);
	public Vector3 ColiseumMapSpawn = new Vector3(840, 20, 545);
	public Vector3 AirportMapSpawn = new Vector3(2700, 7, -650);

	/// <summary>
	/// Static, so a map picked in the menu survives the level reload. Only StartGame's
	/// single-player branch uses it to activate a map; the graphics-level branch also checks it for
	/// FOGArena.
	/// </summary>
	public static MapSelection mapSelection = MapSelection.FOGArena; 
	public GameObject ClassicMap;
	public GameObject BlockMap;
	public GameObject MallMap;
	public GameObject ColiseumMap;
	public GameObject AirportMap;

	#region UI PROPERTIES

	/// <summary>
	/// -1 is the idle value. Update sets it to maxPopupTimer on the first game over, and shows
	/// PremiumPopup once the countdown lands in the range (-1, 0].
	/// </summary>
	public float popupTimer = -1f;
	public float maxPopupTimer = 1f;
	bool suspendTuningPage;
	bool suspendAppearancePage;
	public Transform GUIVehicles;

	public UILabel vehicleName;
	public Color multiPlayerColour = Color.gray;

	//Menu return flags
	private static bool QuitToGarage = false;
	public static bool LoginFromGarage = false;
	/// <summary>
	/// Set by BackToShop before the reload. After the reload, Update waits until LoadingScreen is
	/// inactive, then swaps the multiplayer panel for the shop panel and clears the flag.
	/// </summary>
	private static bool QuitToShop = false;
	public static bool LoginFromShop = false;
	
	//Store Page
	public GameObject shopPurchaseError;
	public GameObject premiumGaragePurchaseError;
	public GameObject videoError;
	public GameObject videoSuccess;
	public Transform StoreList;
	public Transform PremiumStoreList;
	public GameObject GarageVehicleLocked;
	public GameObject GarageVehicleUnlocked;
	public GameObject GarageVehicleLockedIAP;
	public GameObject GarageVehicleLockedMulti;
	public GameObject GarageVehicleLockedMobileOnly;
	public GameObject GaragePurchasePopup;
	public UILabel GaragePurchasePopupTitle;
	public UILabel GaragePurchasePopupMessage;
	public UILabel VehiclePriceLabel;
	public UILabel VehiclePriceCrMulti;
	public UILabel VehiclePriceIAPMulti;
	public UILabel VehiclePriceIAPOnly;
	public GameObject GarageVehicleList;
	public Transform AppearanceUpgradeList;
	public Transform TuningUpgradeList;
	public Transform DecalsUpgradeList;
	public GameObject NotEnoughCreditsGarage;
	
	#region OPTIONS
	public GameObject OptionsMainPanel;
	public GameObject FAQPanel;
	public GameObject RestoreTransactionsButton;
	public GameObject NotificationsButton;
	public UILabel GraphicsLabel;
	public UILabel AudioLabel;
	public UILabel NotificationsLabel;
	#endregion

	#region ONLINE
	public GameObject OnlineMainPanel;
	public GameObject UpdatesPanel;
	public GameObject DailyLoginPanel;
	public GameObject FirstLoginPanel;
	public GameObject LandingPanel;
	public GameObject VideoAdsButton;
	#endregion
	#region SHOP
	public GameObject ShopCreditsPanel;
	public GameObject ShopHornsPanel;
	public GameObject ShopCargoDropPanel;
	public GameObject ShopBoostPanel;
	public GameObject ShopZombiePanel;
	#endregion
	#region STATS

	public GameObject StatsPanel;
	public UILabel faveLabel;
	public UILabel dropsLabel;
	public Transform ModeStats;
	#endregion
	//Quit game panel
	public GameObject QuitPopup;
	//Achievement Panel
	public GameObject AchievementsPanel;
	public UILabel AchievementsUnlockedLabel;

	#endregion

	#region INPUT

	/// <summary>
	/// Subscription here and removal in OnDisable use the same premiumVersion test. Keep the two
	/// tests identical so every subscription is matched by a removal.
	/// </summary>
	void OnEnable(){
		if(!premiumVersion){
			MoreGamers.OnBannerReceived += HandleBannerReceived;
		}
	}
	
	void OnDisable(){
		if(!premiumVersion){
			MoreGamers.OnBannerReceived -= HandleBannerReceived;
		}
	}

	/// <summary>
	/// Keeps the most recent banner's click URL so the IAS methods can open it instead of the
	/// fallback link.
	/// </summary>
	void HandleBannerReceived (object sender, MG.Events.EventBannerArgs args)
	{
		adURL = args.ClickURL;
	}

	#endregion

	#region GAMEPLAY METHODS

	#region INIT

	/// <summary>
	/// Runs once per scene load, including each reload triggered by Respawn, BacktoMenu and
	/// GraphicsToggle. At the end, the menu panels are reset first, and only then does a pending
	/// respawning flag start the game straight away.
	/// </summary>
	void Start()
	{
		// Amazon Setup
		if(!amazonVersion){
			moreGamesLink = "https://play.google.com/store/apps/developer?id=ExampleStudio" ; 
			premiumLink = "https://play.google.com/store/apps/details?id=com.examplestudio.StuntSimulator";
			// The non-amazonVersion path registers for push notifications with HandleNotification
			// as the callback and tags the player's platform.
			GameThrive.Init("YOUR_GAMETHRIVE_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", HandleNotification);
			GameThrive.SendTag("Platform", "Android");
			if(!premiumVersion) {
				IAPVersion = "free";
				IAPVersionWithoutPlatform = "free";
			}
		}else{
			moreGamesLink = "amzn://apps/android?s=ExampleStudio";
			premiumLink = "amzn://apps/android?p=com.examplestudio.StuntSimulator";
			// amazonVersion builds hide the notifications toggle and store the setting as
			// Disabled. This also keeps the first-launch block below from switching it to Enabled,
			// because the key now exists.
			NotificationsButton.SetActive(false);
			PlayerPrefs.SetString("Notifications", "Disabled");
			if(premiumVersion) {
				IAPVersion = "paid";
			}
			else
			{
				IAPVersionWithoutPlatform = "free";
			}
		}
		
		// Notification Setup
		if(PlayerPrefs.HasKey("Notifications") == false){
			// First launch only: notifications default to Enabled and the matching tag is sent.
			PlayerPrefs.SetString("Notifications", "Enabled");
			GameThrive.SendTag("Notifications", "Enabled");
		}

		// Unity Ads Initialisation 
		if (Advertisement.isSupported) {
			// Video ads are initialised with an id chosen by runtime platform (Android, iPhone or
			// the Windows editor). If Unity Ads is unsupported, the video button is hidden
			// instead.
			Advertisement.allowPrecache = true;	
			if((Application.platform == RuntimePlatform.Android)) // Android
				Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
			else if((Application.platform == RuntimePlatform.IPhonePlayer)) // iOS
				Advertisement.Initialize("YOUR_UNITY_ADS_IOS_GAME_ID", false);
			else if((Application.platform == RuntimePlatform.WindowsEditor)) // Editor
				Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);	
			
			
		}else VideoAdsButton.SetActive(false);

		// Singleton handle; RefreshIAPStore, among others, reads ControlScript.Instance.
		Instance = this;
		
		//Get necessary info from GUI
		accelAxisStatic = accelAxis;
		// Input names, spawn data, camera, HUD materials, units and tire-mark settings set in the
		// inspector are copied into statics so they can be read through the class without a
		// reference to this component.
		gasAxisStatic = gasAxis;
		brakeAxisStatic = brakeAxis;
		steerAxisStatic = steerAxis;
		flipAxisStatic = flipAxis;
		rollAxisStatic = rollAxis;
		boostButtonStatic = boostButton;
		ebrakeButtonStatic = ebrakeButton;
		upShiftButtonStatic = upShiftButton;
		downShiftButtonStatic = downShiftButton;
		camAxisXStatic = camAxisX;
		camAxisYStatic = camAxisY;
		changeCamModeButtonStatic = changeCamModeButton;
		changeCamPosButtonStatic = changeCamPosButton;
		lookBackButtonStatic = lookBackButton;
		resetButtonStatic = resetButton;
		respawnButtonStatic = respawnButton;
		restartButtonStatic = restartButton;
		spawnPoint =  spawnPointSet;
		spawnRot = spawnRotation;

		cam = mainCam;

		// camScript is only looked up when a camera is assigned, but StartGame later uses it
		// without a check.
		if (cam) camScript = cam.GetComponent<CameraScript>();

		boostMaterials = hudBoostMaterials;

		if (hud) hudScript = hud.GetComponent<HUDScript>();

		metricUnits = useMetricUnits;

		tireMark = tireMarkObject;
		tireMarkLength = tireMarkLengthSet;
		tireMarkQuality = tireMarkQualitySet;
		tireMarkTime = tireMarkTimeSet;

		// The unlock is stored as the strings "true" or "false". A missing key is created as
		// "false" before it is read.
		if(!PlayerPrefs.HasKey("UnlockedPremiumVersion")) PlayerPrefs.SetString("UnlockedPremiumVersion", "false");
		if(PlayerPrefs.GetString("UnlockedPremiumVersion") == "true") unlockedPremiumVersion = true;

		// Free players without the unlock get an interstitial preloaded. Premium builds instead
		// write "true" to the pref, so a premium install also marks itself as unlocked.
		if(!premiumVersion && !unlockedPremiumVersion){
			AdmobAd.Instance().LoadInterstitialAd(true);
		}else{
			PlayerPrefs.SetString("UnlockedPremiumVersion", "true");
			unlockedPremiumVersion = true;
		}
		
		// Each default below is written only when its key is absent, so existing values survive
		// every scene load. StartGame and Statistics later read these same keys.
		if(PlayerPrefs.HasKey("Highscore") == false)
		{
			PlayerPrefs.SetInt("Highscore", 0);
		}
		
		// Graphics defaults to 2, the highest level GraphicsToggle reaches. Audio defaults to 1,
		// which becomes full listener volume a few lines down.
		if(PlayerPrefs.HasKey("GraphicsLevel") == false)
		{
			PlayerPrefs.SetInt("GraphicsLevel", 2);
		}
		
		if(PlayerPrefs.HasKey("AudioLevel") == false)
		{
			PlayerPrefs.SetInt("AudioLevel", 1);
		}
		
		if(PlayerPrefs.HasKey("PremiumPopup") == false)
		{
			PlayerPrefs.SetInt("PremiumPopup", 0);
		}

		// A stored 1, written by DoNotShowPremiumPopup, suppresses the first-game-over popup for
		// the session.
		if(PlayerPrefs.GetInt("PremiumPopup") == 1)
		{
			firstGameOver = false;
		}
		
		if(PlayerPrefs.HasKey("RWDCar") == false)
		{
			PlayerPrefs.SetInt("RWDCar", 0);
		}
		
		if(PlayerPrefs.HasKey("Bike") == false)
		{
			PlayerPrefs.SetInt("Bike", 0);
		}

		if(PlayerPrefs.HasKey("MonoBike") == false)
		{
			PlayerPrefs.SetInt("MonoBike", 0);
		}

		if(PlayerPrefs.HasKey("Limo") == false)
		{
			PlayerPrefs.SetInt("Limo", 0);
		}

		if(PlayerPrefs.HasKey("Mini") == false)
		{
			PlayerPrefs.SetInt("Mini", 0);
		}

		if(PlayerPrefs.HasKey("MonsterTruck") == false)
		{
			PlayerPrefs.SetInt("MonsterTruck", 0);
		}

		if(PlayerPrefs.HasKey("Tank") == false)
		{
			PlayerPrefs.SetInt("Tank", 0);
		}

		if(PlayerPrefs.HasKey("3Wheeler") == false)
		{
			PlayerPrefs.SetInt("3Wheeler", 0);
		}

		if(PlayerPrefs.HasKey("Racer") == false)
		{
			PlayerPrefs.SetInt("Racer", 0);
		}

		if(PlayerPrefs.HasKey("MuscleCar") == false)
		{
			PlayerPrefs.SetInt("MuscleCar", 0);
		}

		if(PlayerPrefs.HasKey("SportsCar") == false)
		{
			PlayerPrefs.SetInt("SportsCar", 0);
		}

		if(PlayerPrefs.HasKey("LiteBike") == false)
		{
			PlayerPrefs.SetInt("LiteBike", 0);
		}

		if(PlayerPrefs.HasKey("Hotrod") == false)
		{
			PlayerPrefs.SetInt("Hotrod", 0);
		}

		if(PlayerPrefs.HasKey("Bus") == false)
		{
			PlayerPrefs.SetInt("Bus", 0);
		}

		if(PlayerPrefs.HasKey("PumpkinKart") == false)
		{
			PlayerPrefs.SetInt("PumpkinKart", 0);
		}

		if(PlayerPrefs.HasKey("Hoverboard") == false)
		{
			PlayerPrefs.SetInt("Hoverboard", 0);
		}

		if(PlayerPrefs.HasKey("BonusDropsCollected") == false)
		{
			PlayerPrefs.SetInt("BonusDropsCollected", 0);
		}

		if(PlayerPrefs.HasKey("CoinWins") == false)
		{
			PlayerPrefs.SetInt("CoinWins", 0);
		}

		if(PlayerPrefs.HasKey("CoinBest") == false)
		{
			PlayerPrefs.SetInt("CoinBest", 0);
		}

		if(PlayerPrefs.HasKey("InfectionSurvivorWins") == false)
		{
			PlayerPrefs.SetInt("InfectionSurvivorWins", 0);
		}

		if(PlayerPrefs.HasKey("InfectionZombieWins") == false)
		{
			PlayerPrefs.SetInt("InfectionZombieWins", 0);
		}

		if(PlayerPrefs.HasKey("InfectionZombieTags") == false)
		{
			PlayerPrefs.SetInt("InfectionZombieTags", 0);
		}

		if(PlayerPrefs.HasKey("FlagWins") == false)
		{
			PlayerPrefs.SetInt("FlagWins", 0);
		}

		if(PlayerPrefs.HasKey("FlagBest") == false)
		{
			PlayerPrefs.SetInt("FlagBest", 0);
		}

		if(PlayerPrefs.HasKey("MultiPlayerVehicle") == false)
		{
			PlayerPrefs.SetInt("MultiPlayerVehicle", 0);
		}

		if(PlayerPrefs.HasKey("InitialLogin") == false)
		{
			PlayerPrefs.SetInt("InitialLogin", 0);
		}
		
		//Get graphics level
		graphicsLevel = PlayerPrefs.GetInt("GraphicsLevel");
		
		//Get audio level
		AudioListener.volume = PlayerPrefs.GetInt("AudioLevel");
		
		//Set graphics settings
		if (graphicsLevel == 0)
		{
			// At graphics level 0 the skybox is removed and the realSky object is shown in its
			// place.
			RenderSettings.skybox = null;
			realSky.gameObject.SetActive(true);
		}
		
		// UpdatesPopup holds a version string. OpenUpdatesPopup later overwrites it with the
		// matchmaker's version number.
		if(PlayerPrefs.HasKey("UpdatesPopup") == false)
		{
			PlayerPrefs.SetString("UpdatesPopup", "1.0");
		}

		// Free players without the unlock run in challenge mode and get a smart banner. Everyone
		// else skips the first-game-over popup.
		if(!premiumVersion && !unlockedPremiumVersion){
			challengeMode = true;
			
			if(!premiumVersion && !unlockedPremiumVersion){
				MoreGamers.Instance.banner(MG.Enums.BannerSize.smartBanner);
			}
		}else
		{
			firstGameOver = false;
		}

		// Puts the menu back in its landing state on every load.
		OptionsMainPanel.SetActive(true);
		FAQPanel.SetActive(false);	
		OnlineMainPanel.SetActive(false);
		UpdatesPanel.SetActive(false);
		DailyLoginPanel.SetActive(false);
		AchievementsPanel.SetActive(false);
		StatsPanel.SetActive(false);
		LandingPanel.SetActive(true);

		// respawning is static, so a value set by Respawn before the reload is visible here. It is
		// cleared before StartGame runs so the next ordinary load stays on the menu. StartGame
		// gets its defaults, so a respawn always restarts in single-player mode.
		if (respawning)
		{
			respawning = false;
			StartGame();
		}
	}
	
	/// <summary>
	/// Only stores the index. It takes effect in the next StartGame, where it must be valid for
	/// SoloVehicles and for the 15-entry id table.
	/// </summary>
	public void SetSoloVehicle(int soloNum)
	{
		SoloVehicleNum = soloNum;
	}

	#endregion 

	#region VIDEO

	/// <summary>
	/// Result handler passed to Advertisement.Show. A failed or skipped video shows a message
	/// through videoError; a finished video shows videoSuccess and deposits 15 credits.
	/// </summary>
	public void videoCallback(ShowResult videoResult) {
		UILabel currentError = videoError.GetComponent<UILabel>(); 
		if (videoResult == ShowResult.Failed) {
			videoError.SetActive(true);
			currentError.text = "Video failed";
		}
		else if (videoResult == ShowResult.Skipped) {
			videoError.SetActive(true);
			currentError.text = "Video skipped!";
		}
		else if (videoResult == ShowResult.Finished) {
			videoSuccess.SetActive (true);
			CurrencyManager.Instance.Deposit(15);
			
		}
	}

	
	/// <summary>
	/// Hides every earlier shop message first so only this attempt's outcome is visible. When no ad
	/// is ready, the error label reads "Video Error" and no result callback is attached.
	/// </summary>
	public void ShowVideoAd()
	{
		videoSuccess.SetActive(false);
		videoError.SetActive(false);
		shopPurchaseError.SetActive(false);
		if(Advertisement.isReady())
		{
			ShowOptions options = new ShowOptions();
			// A fresh ShowOptions is built per call, so videoCallback is attached exactly once for
			// each shown video.
			options.resultCallback += videoCallback;	
			Advertisement.Show(null, options);
		}
		else
		{
			UILabel currentError = videoError.GetComponent<UILabel>();
			currentError.text = "Video Error";
			videoError.SetActive(true);
		}
	}
	#endregion 
	#region UPDATE
	/// <summary>
	/// Per-frame driver. It handles the post-reload shop redirect, the FPS label, timed screenshots
	/// and the frame deltas, then checks the live vehicle for falling, fuel and damage, and finally
	/// handles the back key.
	/// </summary>
	void Update () 
	{
		// F6 grants 1000 experience through PlayerLevel whenever it is pressed.
		if(Input.GetKeyDown(KeyCode.F6)){
			PlayerLevel.Instance.GiveEXP(1000);

		}

		// Waits until LoadingScreen is inactive, so the shop opens only after the reload's loading
		// screen has gone.
		if(QuitToShop && (LoadingScreen.activeSelf == false)){
			FlatInterfaceMain.Instance.PanelMultiplayer.SetActive(false);
			FlatInterfaceMain.Instance.PanelShop.SetActive(true);

			QuitToShop = false;
		}
		// FPS sampling runs only while the ping label is visible. startMultiPlayer turns that
		// label on and BacktoMenu turns it off.
		if(PingLabel.gameObject.activeSelf)
		{
			timeleft -= Time.deltaTime;
			// Each frame adds its instantaneous rate, and at the end of the interval the sum
			// divided by the frame count gives the mean. Example: 30 frames of 1/60 s at timeScale
			// 1 add up to 1800 over 30 frames, shown as 60.
			accum += Time.timeScale/Time.deltaTime;
			++frames;				
			
			if( timeleft <= 0.0 )
			{
				FPSLabel.text = "FPS: " + (accum/frames).ToString("n0");
				fpsTemp = accum/frames;
				
				timeleft = updateInterval;
				accum = 0.0F;
				frames = 0;
			}
			
			// Colour bands: above 19 is white, above 9 up to 19 is yellow, and 9 or less is red.
			// fpsTemp keeps the last interval's value between updates.
			if (fpsTemp > 19.0)
				FPSLabel.color = Color.white;
			else if (fpsTemp > 9.0)
				FPSLabel.color = Color.yellow;
			else
				FPSLabel.color = Color.red;
		}
		// With screenshotOption on, a screenshot coroutine starts each time the timer passes
		// screenshotTimerMax (4 s by default), and the timer restarts from 0.
		if(screenshotOption){
			screenshotTimer += Time.deltaTime;
			if(screenshotTimer > screenshotTimerMax){
				StartCoroutine(ScreenshotManager.Save("Screenshot","StuntCarSimScreenshots", false));
				screenshotTimer = 0f;
			}
		}
		//Physics settings
		delta = Time.deltaTime * 1000 * Time.timeScale;
		frameDelta = Time.deltaTime * 1000;
		
		if (newVehicle)
		{
			// Below fallLimit, the vehicle is moved to the spawn of the first active map, checked
			// in the order classic, block, mall, coliseum, airport. If no map is active its
			// position stays, but the rotation and velocity resets below still apply.
			if(newVehicle.transform.position.y < fallLimit)
			{
                if (ClassicMap.activeSelf)
                {
					newVehicle.rigidbody.MovePosition(FOGArenaSpawn);
                }
                else if (BlockMap.activeSelf)
                {
					newVehicle.rigidbody.MovePosition(BlockMapSpawn);
                }
                else if (MallMap.activeSelf)
                {
					newVehicle.rigidbody.MovePosition(MallMapSpawn);
                }
                else if (ColiseumMap.activeSelf)
                {
					newVehicle.rigidbody.MovePosition(ColiseumMapSpawn);
                }
                else if (AirportMap.activeSelf)
                {
					newVehicle.rigidbody.MovePosition(AirportMapSpawn);
                }
				
				// The rotation comes from the static spawnRot set in Start, not from the map.
				// Zeroing both velocities stops the vehicle from keeping its fall speed after the
				// move.
				newVehicle.rigidbody.MoveRotation(Quaternion.LookRotation(spawnRot, Vector3.up));
				newVehicle.rigidbody.velocity = Vector3.zero;
				newVehicle.rigidbody.angularVelocity = Vector3.zero;
				
				// Marks the vehicle as crashing. In multiplayer the fall is also reported to the
				// matchmaker as a suicide.
				newVehicleScript.crashing = true;

				if(multiPlayer){
					RandomMatchmaker.Instance.PlayerSuicide();
				}
			}
			
			// Game over is fuel at 0 or below, or damage reaching 1. This block shows the
			// game-over screen only if the first-game-over popup is no longer pending, the screen
			// is not already shown and the HUD is still up. Hiding the HUD inside the block stops
			// it from running again on later frames.
			if (newVehicleScript.fuel <= 0 || newVehicleScript.damage >= 1)
			{
				if (!firstGameOver && !MainMenuManager.Instance.GameOverScreen.activeSelf &&
				    hud.gameObject.activeSelf)
				{
					UILabel failedReason = MainMenuManager.Instance.GameOverScreen.transform.FindChild("FailedReason").transform.FindChild("Label").GetComponent<UILabel>();
					
					if (newVehicleScript.fuel <= 0)
					{
						failedReason.text = "Out of fuel!";
					} else failedReason.text = "Too much damage!";
					
					InGamePanel.SetActive(false);
					MainMenuManager.Instance.GameOverScreen.SetActive(true); 
					hud.gameObject.SetActive(false);
					
					// The total is score plus survival time. For example, 1200 + 85.4 = 1285.4 is
					// formatted with n0 for display and truncated to 1285 if it is stored as the
					// new highscore.
					float totalScore = newVehicleScript.score + newVehicleScript.survivalTime;
					UILabel totalScoreField = MainMenuManager.Instance.GameOverScreen.transform.FindChild("TotalScoreText").transform.FindChild("Label").GetComponent<UILabel>();
					totalScoreField.text = "Total Score:\n" + totalScore.ToString("n0");

					//If player beats highscore, update
					if (totalScore > PlayerPrefs.GetInt("Highscore")) {
						PlayerPrefs.SetInt("Highscore", (int)totalScore);
					}
					
					// Releases every held control so the gas, brake, steering or boost active at
					// the moment of failure does not stay on.
					newVehicleScript.GasPedalOff();
					newVehicleScript.BrakePedalOff();
					newVehicleScript.LeftOff();
					newVehicleScript.RightOff();
					newVehicleScript.BoostOff();
				}
			}
			
			// The first game over of a session hides the HUD and arms the popup timer instead.
			// With the HUD hidden, the block above stays off until ClosePremiumPopup shows the HUD
			// again. On the next frame, if fuel or damage still qualify, the normal game-over
			// screen appears.
			if (newVehicleScript.fuel <= 0 || newVehicleScript.damage >= 1)
			{
				if (firstGameOver)
				{
					InGamePanel.SetActive(false);
					hud.gameObject.SetActive(false);
					popupTimer = maxPopupTimer;
					firstGameOver = false;
				}
			}

			// Countdown: 1 s at about 60 fps takes some 60 frames. The frame it lands in (-1, 0]
			// shows PremiumPopup once and returns the timer to -1. This only runs while newVehicle
			// exists.
			if(popupTimer > 0)
				popupTimer -= Time.deltaTime;
			if(popupTimer <= 0 && popupTimer > -1)
			{
				popupTimer = -1f;
				PremiumPopup.SetActive(true);
			}
		}
			
		//Back button goes back to main menu.
		if(Input.GetKeyDown("escape"))
		{
			// Back-key priority: statistics, achievements, FAQ, then a return to the menu in
			// single-player. Otherwise it closes the error popup, then a purchase panel, then the
			// quit popup, and finally, when no game panel is shown, opens the quit popup over the
			// multiplayer menu.
			if(StatsPanel.activeSelf){
				StatisticsBack();
			}else if(AchievementsPanel.activeSelf){
				AchievementsBack();
			}else if(FAQPanel.activeSelf){
				FAQBack();
			}else if(singlePlayerMode == true)
			{						
				BacktoMenu();
									
			}else
			{
				// Finds the UI root by its NGUI tag on each press. The error popup is closed
				// through the matchmaker rather than directly.
				if(GameObject.FindGameObjectWithTag("NGUI").transform.FindChild("ErrorPopup").gameObject.activeSelf) RandomMatchmaker.Instance.CloseErrorPopup();			
				else if(PurchaseManager.Instance.PurchaseCompletePanel.activeSelf){
					PurchaseManager.Instance.ClosePurchasePanel();
				}else if(PurchaseManager.Instance.PurchasePanel.activeSelf){
					PurchaseManager.Instance.ClosePurchasePanel();
				}else if(QuitPopup.activeSelf)
				{
					QuitCancel();
				}else if(InGamePanel.activeSelf == false)
				{
					QuitPopup.SetActive(true);
					FlatInterfaceMain.Instance.menuState = FlatInterfaceMain.MenuStates.MultiplayerMenu;
					FlatInterfaceMain.Instance.EnablePanels();
				}

				
			}
		}
	}
	#endregion 
	#region FIXED UPDATE
	void FixedUpdate()
	{
		// Hundredths of a second per physics step; see fixedDelta.
		fixedDelta = Time.fixedDeltaTime * 100;
	}
	#endregion 
	#region METHODS

	/// <summary>
	/// Reloads the current level with respawning set, so the next Start calls StartGame straight
	/// away using the surviving statics (map, solo vehicle, colours). timeScale is forced back to 1
	/// before the reload.
	/// </summary>
	void Respawn()
	{
		InGamePanel.SetActive(false);
		LoadingScreen.SetActive(true);
		Time.timeScale = 1f;
		hud.gameObject.SetActive(false);
		respawning = true;
		Application.LoadLevel (Application.loadedLevel);
		
		//Disables inputs on restarts
		newVehicleScript.GasPedalOff();
		newVehicleScript.BrakePedalOff();
		newVehicleScript.LeftOff();
		newVehicleScript.RightOff();
		newVehicleScript.BoostOff();
	}

	/// <summary>
	/// Sets QuitToGarage, then goes through the same reload path as BacktoMenu.
	/// </summary>
	public void BackToGarage()
	{
		QuitToGarage = true;
		BacktoMenu();
	}

	/// <summary>
	/// QuitToShop is static, so it survives the reload; Update consumes it once the loading screen
	/// is gone.
	/// </summary>
	public void BackToShop(){
		QuitToShop = true;
		BacktoMenu();
	}

	/// <summary>
	/// Tears the session down. It clears the temporary score, shows the loading screen, resets
	/// timeScale, shows an interstitial in free builds, hides the multiplayer overlay, disconnects
	/// Photon when a controller exists, then reloads the level. respawning stays false, so the next
	/// Start remains on the menu. The first line dereferences newVehicleScript, so StartGame must
	/// have run.
	/// </summary>
	public void BacktoMenu()
	{
		newVehicleScript.tempScore = 0;
		InGamePanel.SetActive(false);
		LoadingScreen.SetActive(true);
		UILabel loadingLabel = LoadingScreen.transform.FindChild("Label").GetComponent<UILabel>();
		loadingLabel.text = "Loading";
		Time.timeScale = 1f;

		// The interstitial is loaded and shown at once.
		if(!premiumVersion && !unlockedPremiumVersion) {
			AdmobAd.Instance().LoadInterstitialAd(true);
			AdmobAd.Instance().ShowInterstitialAd();
		}
		
		// Multiplayer only: the overlay children under the NGUI root are hidden by name, and
		// multiPlayer is cleared before the reload.
		if(multiPlayer)
		{
			PingLabel.gameObject.SetActive(false);
			FPSLabel.gameObject.SetActive(false);

			GameObject.FindGameObjectWithTag("NGUI").transform.FindChild("PlayerList").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.FindChild("GameModeLabel").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.FindChild("GameModeTimerLabel").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.FindChild("ModeCountdown").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.FindChild("Results").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.FindChild("ResultsNew").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.FindChild("GoLabel").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.FindChild("PlayerUpdateLabel").gameObject.SetActive(false);
			multiPlayer = false;
		}
		
		if (PhotonController.Instance != null)
		{
			PhotonController.Instance.Disconnect();
		}
		
		Application.LoadLevel (Application.loadedLevel);
		hud.gameObject.SetActive(false);

		//Disables inputs on restarts
		newVehicleScript.GasPedalOff();
		newVehicleScript.BrakePedalOff();
		newVehicleScript.LeftOff();
		newVehicleScript.RightOff();
		newVehicleScript.BoostOff();
	}
	
	public void StartSoloMode()
	{
		StartGame();
	}

	/// <summary>
	/// Enters gameplay. singlePlayer chooses between spawning a solo prefab and adopting the
	/// newVehicle already assigned for multiplayer; debug swaps in DebugVehicle. Both paths produce
	/// a dense 0–15 vehicleIndex for the usage counters. Boost floors and graphics reductions are
	/// then applied, and the camera, jump script and HUD are pointed at the vehicle.
	/// </summary>
	public void StartGame(bool singlePlayer = true, bool debug = false)
	{
		
		int vehicleIndex = 0;
		
		//Ready cameras
		LoadingScreen.SetActive(false);
		// camScript is used without a null check here, so Start must have found a CameraScript on
		// the assigned camera.
		camScript.enabled = true;
		MainMenuManager.Instance.FlatUI.SetActive(false);
		// singlePlayerMode is later read by Update's back-key handling and by VehicleSelectColour.
		singlePlayerMode = singlePlayer;
		
		InGamePanel.SetActive(true); 

		//Create player object
		if (singlePlayerMode)
		{
			//Set the starting position based on map
			if(mapSelection == MapSelection.FOGArena)
			{
				// FOGArena keeps the classic map as loaded. The other maps hide ClassicMap and
				// show their own object. spawnPointSet is overwritten, so the inspector value only
				// survives if mapSelection matches no branch.
				spawnPointSet = FOGArenaSpawn;
			}else if(mapSelection == MapSelection.BlockFort)
			{
				ClassicMap.SetActive(false);
				BlockMap.SetActive(true);
				spawnPointSet = BlockMapSpawn;
			}else if(mapSelection == MapSelection.Mall)
			{
				ClassicMap.SetActive(false);
				MallMap.SetActive(true);
				spawnPointSet = MallMapSpawn;
			}else if(mapSelection == MapSelection.Coliseum)
			{
				ClassicMap.SetActive(false);
				ColiseumMap.SetActive(true);
				spawnPointSet = ColiseumMapSpawn;
			}else if(mapSelection == MapSelection.Airport)
			{
				ClassicMap.SetActive(false);
				AirportMap.SetActive(true);
				spawnPointSet = AirportMapSpawn;
			}

			// In solo play SoloVehicleNum is also the dense index, because the id table below
			// lists ids in the same order as GetVehicleName.
			SoloVehicle = SoloVehicles[SoloVehicleNum];
			//Designer test with his vehicle
			if (debug) SoloVehicle = DebugVehicle;
			//Sets solo vehicle
			newVehicle = Instantiate(SoloVehicle,
			                         spawnPointSet, 
			                         Quaternion.LookRotation(spawnRotation, Vector3.up)) as GameObject;
				

			// Applies the solo colour settings to the new instance.
			ColourManager.Instance.ApplyColour(newVehicle, false, "Solo");
			vehicleIndex = SoloVehicleNum;
			// Maps the solo index to the sparse vehicle id the jump script expects; for example,
			// index 6 gives 11 (Tank). The table has 15 entries, so SoloVehicleNum must be 0–14.
			jumpScript.VehicleNum = new int[] { 0, 2, 3, 5, 6, 7, 11, 13, 14, 16, 17, 18, 19, 20, 21 }[vehicleIndex];
			
			//Collect coins
			if (!challengeMode && mapSelection == MapSelection.FOGArena)
			{
				// Pickups stay active only in challenge mode or on maps other than FOGArena.
				StandardPickups.SetActive(false);
			}
		}
		else
		{
			// Multiplayer already holds the sparse id, so it goes to the jump script unchanged,
			// and pickups are always hidden.
			jumpScript.VehicleNum = currentVehicleStatic;
			StandardPickups.SetActive(false);
			vehicleIndex = currentVehicleStatic;

			// Converts the sparse id to the dense index, e.g. 11 → 6 and 22 → 15. Each result is
			// smaller than every later key, so the sequential ifs never remap a value twice. Ids
			// 0, 1, 4 and other unlisted values pass through unchanged.
			if(vehicleIndex == 2) vehicleIndex = 1;
			if(vehicleIndex == 3) vehicleIndex = 2;
			if(vehicleIndex == 5) vehicleIndex = 3;
			if(vehicleIndex == 6) vehicleIndex = 4;
			if(vehicleIndex == 7) vehicleIndex = 5;
			if(vehicleIndex == 11) vehicleIndex = 6;
			if(vehicleIndex == 13) vehicleIndex = 7;
			if(vehicleIndex == 14) vehicleIndex = 8;
			if(vehicleIndex == 16) vehicleIndex = 9;
			if(vehicleIndex == 17) vehicleIndex = 10;
			if(vehicleIndex == 18) vehicleIndex = 11;
			if(vehicleIndex == 19) vehicleIndex = 12;
			if(vehicleIndex == 20) vehicleIndex = 13;
			if(vehicleIndex == 21) vehicleIndex = 14;
			if(vehicleIndex == 22) vehicleIndex = 15;

		}
		
		
		// newVehicle must already be set here; in the multiplayer branch nothing in this method
		// assigns it.
		newVehicleScript = newVehicle.GetComponent<VehicleParent>();
		
		// The transmission mode and boost type are pushed onto the vehicle before the boost
		// balancing below reads boostType.
		newVehicleScript.autoShift = automaticShift;
		newVehicleScript.boostType = boostType;

		// One usage counter per dense index. Statistics later picks the largest counter as the
		// favourite vehicle.
		if(vehicleIndex == 0){
			PlayerPrefs.SetInt("RWDCar", PlayerPrefs.GetInt("RWDCar") + 1);
		}
		if(vehicleIndex == 1){
			PlayerPrefs.SetInt("Bike", PlayerPrefs.GetInt("Bike") + 1);
		}
		if(vehicleIndex == 2){
			PlayerPrefs.SetInt("MonoBike", PlayerPrefs.GetInt("MonoBike") + 1);
		}
		if(vehicleIndex == 3){
			PlayerPrefs.SetInt("Limo", PlayerPrefs.GetInt("Limo") + 1);
		}
		if(vehicleIndex == 4){
			PlayerPrefs.SetInt("Mini", PlayerPrefs.GetInt("Mini") + 1);
		}
		if(vehicleIndex == 5){
			PlayerPrefs.SetInt("MonsterTruck", PlayerPrefs.GetInt("MonsterTruck") + 1);
		}
		if(vehicleIndex == 6){
			PlayerPrefs.SetInt("Tank", PlayerPrefs.GetInt("Tank") + 1);
		}
		if(vehicleIndex == 7){
			PlayerPrefs.SetInt("3Wheeler", PlayerPrefs.GetInt("3Wheeler") + 1);
		}
		if(vehicleIndex == 8){
			PlayerPrefs.SetInt("Racer", PlayerPrefs.GetInt("Racer") + 1);
		}
		if(vehicleIndex == 9){
			PlayerPrefs.SetInt("MuscleCar", PlayerPrefs.GetInt("MuscleCar") + 1);
		}
		if(vehicleIndex == 10){
			PlayerPrefs.SetInt("SportsCar", PlayerPrefs.GetInt("SportsCar") + 1);
		}
		if(vehicleIndex == 11){
			PlayerPrefs.SetInt("LiteBike", PlayerPrefs.GetInt("LiteBike") + 1);
		}
		if(vehicleIndex == 12){
			PlayerPrefs.SetInt("Hotrod", PlayerPrefs.GetInt("Hotrod") + 1);
		}
		if(vehicleIndex == 13){
			PlayerPrefs.SetInt("Bus", PlayerPrefs.GetInt("Bus") + 1);
		}
		if(vehicleIndex == 14){
			PlayerPrefs.SetInt("PumpkinKart", PlayerPrefs.GetInt("PumpkinKart") + 1);
		}
		if(vehicleIndex == 15){
			PlayerPrefs.SetInt("Hoverboard", PlayerPrefs.GetInt("Hoverboard") + 1);
		}



		// Low graphics removes the vehicle's Shadow child (found under PhotonToggle in
		// multiplayer). On FOGArena solo runs it also removes the ball-pit balls and cones.
		if (graphicsLevel == 0)
		{
			if(multiPlayer)
			{
				newVehicle.transform.FindChild("PhotonToggle").transform.FindChild("Shadow").gameObject.SetActive(false);
			}
			else if(mapSelection == MapSelection.FOGArena)
			{
				newVehicle.transform.FindChild("Shadow").gameObject.SetActive(false);
				BallPitBalls.SetActive(false);
				FootballCones.SetActive(false);
			}
		}
		
		
		// Boost floors: Mathf.Max only ever raises a value. A vehicle with burn rate 4 and power
		// 1.2 under type 2 ends at 5 and 1.2. Types other than 2, 3 and 4 are left untouched.
		if(setBoostPower)
		{

			if (boostType == 2) { 
				newVehicleScript.boostBurnRate = Mathf.Max(5f, newVehicleScript.boostBurnRate);
				newVehicleScript.boostPower = Mathf.Max(0.8f, newVehicleScript.boostPower);
			}
			if (boostType == 3) { 
				newVehicleScript.boostBurnRate = Mathf.Max(3f, newVehicleScript.boostBurnRate);
			}
			if (boostType == 4) {
				newVehicleScript.boostBurnRate = Mathf.Max(3f, newVehicleScript.boostBurnRate);
				newVehicleScript.boostPower = Mathf.Max(2f, newVehicleScript.boostPower);
			}


		}
		//Attach camera
		camScript.target = newVehicle.transform;
		jumpScript.target = newVehicle.transform;

		// The camera, jump script and HUD are retargeted at the new vehicle's transform, and their
		// Start methods are called directly after the retarget.
		camScript.Start();

		//Create HUD
		if (hud)
		{
			// The HUD is optional; with no hud assigned, this step is skipped.
			hud.gameObject.SetActive(true);
			hudScript.target = newVehicle.transform;
			hudScript.Start();
		}
		
	}
	
	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
	}

	/// <summary>
	/// Clears firstGameOver and shows the HUD again. If the vehicle is still out of fuel or
	/// wrecked, this lets Update show the regular game-over screen on the next frame.
	/// </summary>
	public void ClosePremiumPopup()
	{
		PremiumPopup.SetActive(false);
		firstGameOver = false;

		hud.gameObject.SetActive(true);
	}


	/// <summary>
	/// Saves the opt-out as PremiumPopup = 1, which Start reads on later loads to clear
	/// firstGameOver.
	/// </summary>
	public void DoNotShowPremiumPopup()
	{
		PlayerPrefs.SetInt("PremiumPopup", 1);

		ClosePremiumPopup();
	}


	/// <summary>
	/// Flips the static challenge flag and tells the main menu. StartGame reads the flag when
	/// deciding whether to keep pickups.
	/// </summary>
	public void ModeToggle()
	{
		challengeMode = !challengeMode;
		MainMenuManager.Instance.ChallengeMode(challengeMode);
	}

	#endregion 
	#region ONLINE GARAGE
	/// <summary>
	/// Leaves the daily bonus and returns to the landing panel.
	/// </summary>
	public void CloseDailyBonusPopup()
	{
		DailyLoginPanel.SetActive(false);
		LandingPanel.SetActive(true);
	}

	/// <summary>
	/// Stores the matchmaker's version number under UpdatesPopup, then hides the other online
	/// panels and shows only the updates panel.
	/// </summary>
	public void OpenUpdatesPopup()
	{
		PlayerPrefs.SetString("UpdatesPopup", RandomMatchmaker.Instance.versionNumber);
		OnlineMainPanel.SetActive(false);
		LandingPanel.SetActive(false);
		DailyLoginPanel.SetActive(false);
		UpdatesPanel.SetActive(true);
	}
	/// <summary>
	/// Maps the sparse id stored in MultiPlayerVehicle to its garage model, dense vehicleSelection,
	/// display name and achievement vehicle. With gameRunning false, every garage model is hidden
	/// first, then the matched one is shown, recoloured and the premium garage refreshed. With
	/// gameRunning true only the bookkeeping runs. An id with no match leaves target as passed in
	/// and vehicleSelection unchanged.
	/// </summary>
	public void ShowCurrentVehicle(GameObject target = null, bool gameRunning = false)
	{
		
		if(gameRunning == false){
			GUIVehicles.transform.FindChild("RWDCar").gameObject.SetActive(false);
			GUIVehicles.transform.FindChild("Lotus").gameObject.SetActive(false);
			GUIVehicles.transform.FindChild("Monowheel").gameObject.SetActive(false);
			GUIVehicles.transform.FindChild("Endear").gameObject.SetActive(false);
			GUIVehicles.transform.FindChild("Monster Truck").gameObject.SetActive(false);
			GUIVehicles.transform.FindChild("MuscleCar").gameObject.SetActive(false);
			GUIVehicles.transform.FindChild("Limo").gameObject.SetActive(false);
			GUIVehicles.transform.FindChild("Tank").gameObject.SetActive(false);
			GUIVehicles.transform.FindChild("Racer").gameObject.SetActive(false);
			GUIVehicles.transform.FindChild("Mini").gameObject.SetActive(false);
			GUIVehicles.transform.FindChild("Bike").gameObject.SetActive(false);
			GUIVehicles.transform.FindChild("LiteBike").gameObject.SetActive(false);
			GUIVehicles.transform.FindChild("Hotrod").gameObject.SetActive(false);
			GUIVehicles.transform.FindChild("Bus").gameObject.SetActive(false);
			GUIVehicles.transform.FindChild("PumpkinKart").gameObject.SetActive(false);
			GUIVehicles.transform.FindChild("Hoverboard").gameObject.SetActive(false);
		}

		 // Ids are sparse while vehicleSelection is dense. For example, id 13 shows the Endear
		 // model with selection 7 and the name "3 Wheeler".
		 if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 0)
		{
			target = GUIVehicles.transform.FindChild("RWDCar").gameObject; 
			vehicleSelection = 0;
			vehicleName.text = "RWD Car";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.RWDCar;
		}
		if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 2)
		{
			target = GUIVehicles.transform.FindChild("Bike").gameObject;
			vehicleSelection = 1;
			vehicleName.text = "Bike";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.Bike;
		}
		if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 3)
		{
			target = GUIVehicles.transform.FindChild("Monowheel").gameObject;
			vehicleSelection = 2;
			vehicleName.text = "MonoBike";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.MonoBike;
		}
		if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 5)
		{
			target = GUIVehicles.transform.FindChild("Limo").gameObject;
			vehicleSelection = 3;
			vehicleName.text = "Limo";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.Limo;
		}
		if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 6)
		{
			target = GUIVehicles.transform.FindChild("Mini").gameObject;
			vehicleSelection = 4;
			vehicleName.text = "Mini";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.Mini;
		}
		if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 7)
		{
			target = GUIVehicles.transform.FindChild("Monster Truck").gameObject; 
			vehicleSelection = 5;
			vehicleName.text = "Monster Truck";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.MonsterTruck;
		}
		if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 11)
		{
			target = GUIVehicles.transform.FindChild("Tank").gameObject;
			vehicleSelection = 6;
			vehicleName.text = "Tank";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.Tank;
		}
		if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 13)
		{
			target = GUIVehicles.transform.FindChild("Endear").gameObject;
			vehicleSelection = 7;
			vehicleName.text = "3 Wheeler";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.ThreeWheeler;
		}
		if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 14)
		{
			target = GUIVehicles.transform.FindChild("Racer").gameObject;
			vehicleSelection = 8;
			vehicleName.text = "Racer";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.Racer;
		}
		if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 16)
		{
			target = GUIVehicles.transform.FindChild("MuscleCar").gameObject;
			vehicleSelection = 9;
			vehicleName.text = "Muscle Car";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.MuscleCar;
		}
		if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 17)
		{
			target = GUIVehicles.transform.FindChild("Lotus").gameObject;
			vehicleSelection = 10;
			vehicleName.text = "Sports Car";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.SportsCar;
		}
		if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 18)
		{
			target = GUIVehicles.transform.FindChild("LiteBike").gameObject;
			vehicleSelection = 11;
			vehicleName.text = "LiteBike";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.LiteBike;
		}
		if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 19)
		{
			target = GUIVehicles.transform.FindChild("Hotrod").gameObject;
			vehicleSelection = 12;
			vehicleName.text = "Hotrod";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.Hotrod;
		}
		if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 20)
		{
			target = GUIVehicles.transform.FindChild("Bus").gameObject;
			vehicleSelection = 13;
			vehicleName.text = "Bus";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.Bus;
		}
		if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 21)
		{
			target = GUIVehicles.transform.FindChild("PumpkinKart").gameObject;
			vehicleSelection = 14;
			vehicleName.text = "Pumpkin Kart";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.PumpkinKart;
		}
		if(PlayerPrefs.GetInt("MultiPlayerVehicle") == 22)
		{
			target = GUIVehicles.transform.FindChild("Hoverboard").gameObject;
			vehicleSelection = 15;
			vehicleName.text = "Hoverboard";
			AchievementTriggerManager.Instance.CurrentVehicle = AchievementTriggerManager.Vehicles.Hoverboard;
		}
		// Selecting any vehicle other than the first (selection 0) checks this achievement.
		if(vehicleSelection != 0) AchievementTriggerManager.Instance.CheckTrigger("This One Is Mine!");
		  

		// currentVehicle is taken from the pref here, not derived from vehicleSelection.
		currentVehicle = PlayerPrefs.GetInt("MultiPlayerVehicle");
		if(!gameRunning){
			target.SetActive(true);
			ColourManager.Instance.ApplyColour(target, true, "Null");
			RandomMatchmaker.Instance.RefreshPremiumGarage(vehicleName.text);
		}

	}

	/// <summary>
	/// Stores the given number as vehicleSelection and as the MultiPlayerVehicle pref.
	/// ShowCurrentVehicle then rereads that pref, and the garage is refreshed afterwards.
	/// </summary>
	public void SetOnlineVehicle(int vehicleNum)
	{
		vehicleSelection = vehicleNum;
		vehicleName.text = GetVehicleName();
		// The same number is written to the pref that ShowCurrentVehicle reads as a sparse id.
		PlayerPrefs.SetInt("MultiPlayerVehicle", vehicleSelection);
		ShowCurrentVehicle();
		
		RandomMatchmaker.Instance.RefreshGarage();
	}

	/// <summary>
	/// Converts a display or key name to its sparse id. "RWDCar" and "RWD Car" both give 0, and any
	/// unknown name also gives 0.
	/// </summary>
	public int GetVehicleIndex(string vehicleName)
	{
		// Returns the vehicle model for the online store. 
		if(vehicleName == "RWDCar"){ 
			return 0;
		}else if(vehicleName == "RWD Car"){ 
			return 0;
		}else if(vehicleName == "Bike"){ 
			return 2;
		}else if(vehicleName == "MonoBike"){
			return 3;
		}else if(vehicleName == "Limo"){
			return 5;
		}else if(vehicleName == "Mini"){
			return 6;
		}else if(vehicleName == "Monster Truck"){
			return 7;
		}else if(vehicleName == "Tank"){
			return 11;
		}else if(vehicleName == "3 Wheeler"){
			return 13;
		}else if(vehicleName == "Racer"){
			return 14;
		}else if(vehicleName == "Muscle Car"){
			return 16;
		}else if(vehicleName == "Sports Car"){
			return 17;
		}else if(vehicleName == "LiteBike"){
			return 18;
		}else if(vehicleName == "Hotrod"){
			return 19;
		}else if(vehicleName == "Bus"){
			return 20;
		}else if(vehicleName == "Pumpkin Kart"){
			return 21;
		}else if(vehicleName == "Hoverboard"){
			return 22;
		}else{
			return 0;
		}
	}

	/// <summary>
	/// Spends credits when the balance covers OnlineVehicleManager's price. The vehicle is bought,
	/// selected and persisted, then the garage refreshes in FreeRoam or Photon swaps the live
	/// vehicle otherwise. If credits fall short, the failure panel shows the difference: a price of
	/// 500 with 320 credits shows 180.
	/// </summary>
	public void BuyVehicle(string name)
	{
		if(CurrencyManager.Instance.CheckBalance() >= OnlineVehicleManager.Instance.GetPrice(name))
		{
			vehicleName.text = name; 
			OnlineVehicleManager.Instance.BuyVehicle(name); 
				 
			// The persisted value is the sparse id from GetVehicleIndex, which is what
			// ShowCurrentVehicle expects in the pref.
			currentVehicle = GetVehicleIndex(name);
			currentVehicleStatic = GetVehicleIndex(name);
			PlayerPrefs.SetInt("MultiPlayerVehicle", currentVehicle);
			
			PurchaseManager.Instance.ShowCompletePanel("null","null");
			
			if(ResultsManager.Instance.GameMode == "FreeRoam")
			{ 
				ShowCurrentVehicle();
				RandomMatchmaker.Instance.RefreshGarage();
			}else
			{
				PhotonController.Instance.SwitchVehicle();
			}
		}else 
		{
			int dif = OnlineVehicleManager.Instance.GetPrice(name) - CurrencyManager.Instance.CheckBalance();
			PurchaseManager.Instance.ShowFailedPanel("Credits", dif, string.Empty);
		}


	}

	/// <summary>
	/// Selects a vehicle without payment and swaps it in Photon. ShowCurrentVehicle runs with
	/// gameRunning true, so the garage models are not touched.
	/// </summary>
	public void SwitchVehicle(string name)
	{
		vehicleName.text = name; 
		currentVehicle = GetVehicleIndex(name);
		currentVehicleStatic = GetVehicleIndex(name);
		PlayerPrefs.SetInt("MultiPlayerVehicle", currentVehicle);
		ShowCurrentVehicle(null, true);
		
		PhotonController.Instance.SwitchVehicle();
	}

	/// <summary>
	/// Builds the store product id "unlock" plus the lowercased name with spaces removed; "Monster
	/// Truck" becomes "unlockmonstertruck".
	/// </summary>
	public void BuyVehicleIAP(string vehicleName)
	{
		string IDName = string.Empty;
		IDName = vehicleName.Replace(" ", string.Empty);
		IDName = IDName.ToLower();

		CurrencyManager.Instance.BuyIAP("unlock" + IDName, false);
	}

	/// <summary>
	/// Purchase-success callback. The literal "null" means no name was given and is replaced by
	/// PurchaseManager's PurchaseName, so the later "null" test only matches when that name is
	/// itself "null".
	/// </summary>
	public void VehicleBoughtSuccess(string vehicleUnlockedName = "null")
	{
		if(vehicleUnlockedName == "null") vehicleUnlockedName = PurchaseManager.Instance.PurchaseName;
		OnlineVehicleManager.Instance.UnlockVehicle(vehicleUnlockedName);
		
		currentVehicle = GetVehicleIndex(vehicleUnlockedName);
		currentVehicleStatic = GetVehicleIndex(vehicleUnlockedName);
		PlayerPrefs.SetInt("MultiPlayerVehicle", currentVehicle);
		
		if(vehicleUnlockedName == "null") PurchaseManager.Instance.ShowCompletePanel("null", "null");
		else PurchaseManager.Instance.ShowCompletePanel(vehicleUnlockedName, "Vehicle");
		
		ShowCurrentVehicle();
		RandomMatchmaker.Instance.RefreshGarage();
	}

	/// <summary>
	/// Refreshes the metallic paint rows (basic, silver, gold) for the vehicle in vehicleName.
	/// Unowned rows show buy and preview buttons plus a price; owned rows show Purchased and
	/// Active. Pumpkin Kart shows the NotAvailable panel instead and returns early.
	/// </summary>
	public void RefreshAppearancePage()
	{
		Transform appearanceInstance = AppearanceUpgradeList;
		Transform basicPaintInstance = appearanceInstance.transform.FindChild("BasicPaint");
		Transform silverPaintInstance = appearanceInstance.transform.FindChild("silver");
		Transform goldPaintInstance = appearanceInstance.transform.FindChild("gold");
		Transform[] metalicPaints = {basicPaintInstance, silverPaintInstance, goldPaintInstance};
		
		UILabel currentCost;
		int intCost; string iAPCost = string.Empty; string colour = string.Empty;
		Transform vehicleNA = AppearanceUpgradeList.parent.FindChild("NotAvailable").transform;
		vehicleNA.gameObject.SetActive(false);
		appearanceInstance.gameObject.SetActive(true);

		string stringInstance = string.Empty;
		stringInstance = vehicleName.text.Replace(" ", string.Empty);
		stringInstance = stringInstance.ToLower();
		// IAP ids use the lowercased name without spaces, with Monster Truck shortened to "mt".
		if(stringInstance == "monstertruck" ) stringInstance = "mt";

		if(stringInstance == "pumpkinkart"){
			vehicleNA.gameObject.SetActive(true);
			appearanceInstance.gameObject.SetActive(false);
			return;
		}
		
		for(int i = 0; i < metalicPaints.Length; i++)
		{
			// Level 0 means not owned; any other level is shown as purchased.
			if(OnlineVehicleManager.Instance.GetUpgradeLevel(GetVehicleName(), metalicPaints[i].gameObject.name) == 0)
			{
				
				metalicPaints[i].transform.FindChild("Purchased").gameObject.SetActive(false);
				metalicPaints[i].transform.FindChild("ActiveButton").gameObject.SetActive(false);
				metalicPaints[i].transform.FindChild("Cost").gameObject.SetActive(true);
				metalicPaints[i].transform.FindChild("BuyButton").gameObject.SetActive(true);
				metalicPaints[i].transform.FindChild("PreviewButton").gameObject.SetActive(true);
				// colour is set only for silver and gold and never reset inside the loop. The IAP
				// id is the bare vehicle prefix for BasicPaint, which comes first in the array,
				// and prefix plus colour after that, e.g. "mtgold".
				if((metalicPaints[i].gameObject.name == "gold") 
				   || 
				   metalicPaints[i].gameObject.name == "silver"){
					colour = metalicPaints[i].gameObject.name;

				}
				currentCost = metalicPaints[i].transform.FindChild("Cost").GetComponent<UILabel>();
				intCost = OnlineVehicleManager.Instance.GetUpgradeCost(GetVehicleName(), metalicPaints[i].gameObject.name);
				iAPCost = CurrencyManager.Instance.GetIAPCost(stringInstance + colour, false); 
				// Price text: with a store price and a credit cost of 250 it reads "250cr or "
				// followed by the store price. It shows the store price alone when the credit cost
				// is 0 or less, "250cr" when there is no store price, and "Store error" when
				// neither exists.
				if((iAPCost != string.Empty) && (iAPCost != "Store error")){
					if((intCost > 0)) currentCost.text = intCost.ToString() + "cr or " + iAPCost ;
					else currentCost.text =  (string.Empty) + (iAPCost);
				}else{
					if((intCost > 0)) currentCost.text =  intCost + "cr" ;
					else currentCost.text =  "Store error";
				}
				// Web players replace that text with the credit price, or "Mobile Only" when there
				// is none.
				if(Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer){
					if((intCost > 0)) currentCost.text =  intCost + "cr" ;
					else currentCost.text =  "Mobile Only"; 
				}

			}else{
				metalicPaints[i].transform.FindChild("Purchased").gameObject.SetActive(true);
				metalicPaints[i].transform.FindChild("ActiveButton").gameObject.SetActive(true);
				metalicPaints[i].transform.FindChild("Cost").gameObject.SetActive(false);
				metalicPaints[i].transform.FindChild("BuyButton").gameObject.SetActive(false);
				metalicPaints[i].transform.FindChild("PreviewButton").gameObject.SetActive(false);
			}
		}
	}



	/// <summary>
	/// Same pattern as RefreshAppearancePage, applied to every child of DecalsUpgradeList except
	/// one named Label. Each child's name is the upgrade name passed to OnlineVehicleManager.
	/// </summary>
	public void RefreshDecalsPage()
	{
		Transform decalInstance = DecalsUpgradeList;
		UILabel currentCost;
		int intCost; string iAPCost = string.Empty; string colour = string.Empty;
		Transform vehicleNA = DecalsUpgradeList.parent.FindChild("NotAvailable").transform;
		vehicleNA.gameObject.SetActive(false);
		decalInstance.gameObject.SetActive(true);
		
		string stringInstance = string.Empty;
		stringInstance = vehicleName.text.Replace(" ", string.Empty);
		stringInstance = stringInstance.ToLower();
		if(stringInstance == "monstertruck" ) stringInstance = "mt";
		
		if(stringInstance == "pumpkinkart"){
			vehicleNA.gameObject.SetActive(true);
			decalInstance.gameObject.SetActive(false);
			return;
		}

		for(int i = 0; i < decalInstance.childCount; i++)
		{
			if(decalInstance.GetChild(i).name != "Label")
			{
				if(OnlineVehicleManager.Instance.GetUpgradeLevel(GetVehicleName(), decalInstance.GetChild(i).name) == 0)
				{
				
					decalInstance.GetChild(i).transform.FindChild("Purchased").gameObject.SetActive(false);
					decalInstance.GetChild(i).transform.FindChild("ActiveButton").gameObject.SetActive(false);
					decalInstance.GetChild(i).transform.FindChild("Cost").gameObject.SetActive(true);
					decalInstance.GetChild(i).transform.FindChild("BuyButton").gameObject.SetActive(true);
					decalInstance.GetChild(i).transform.FindChild("PreviewButton").gameObject.SetActive(true);
					currentCost = decalInstance.GetChild(i).transform.FindChild("Cost").GetComponent<UILabel>();
					intCost = OnlineVehicleManager.Instance.GetUpgradeCost(GetVehicleName(), decalInstance.GetChild(i).name);
					// colour is never assigned in this method, so the IAP lookup uses the vehicle
					// prefix alone.
					iAPCost = CurrencyManager.Instance.GetIAPCost(stringInstance + colour, false); 
					if((iAPCost != string.Empty) && (iAPCost != "Store error")){
						if((intCost > 0)) currentCost.text = intCost + "cr or " + iAPCost ;
						else currentCost.text =  (string.Empty) + (iAPCost);
					}else{
						if((intCost > 0)) currentCost.text =  intCost + "cr" ;
						else currentCost.text = "Store error";
					}
					if(Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer){
						if((intCost > 0)) currentCost.text =  intCost + "cr" ;
						else currentCost.text =  "Mobile Only"; 
					}
				}else{
					decalInstance.GetChild(i).transform.FindChild("Purchased").gameObject.SetActive(true);
					decalInstance.GetChild(i).transform.FindChild("ActiveButton").gameObject.SetActive(true);
					decalInstance.GetChild(i).transform.FindChild("Cost").gameObject.SetActive(false);
					decalInstance.GetChild(i).transform.FindChild("BuyButton").gameObject.SetActive(false);
				
				}
			}
		}
	}

	/// <summary>
	/// Applies the named upgrade to whichever vehicle GetVehicleName currently resolves from
	/// vehicleSelection.
	/// </summary>
	public void BuyUpgrade(string upgradeName)
	{
		OnlineVehicleManager.Instance.ApplyUpgrade(GetVehicleName(), upgradeName);
	}

	/// <summary>
	/// Requests the upgrade for the currently resolved vehicle. RequestBuyIAP below makes the
	/// identical call.
	/// </summary>
	public void RequestBuyCosmetic(string upgradeName)
	{
		OnlineVehicleManager.Instance.RequestUpgrade(GetVehicleName(), upgradeName);
	}

	public void RequestBuyIAP(string upgradeName)
	{
		OnlineVehicleManager.Instance.RequestUpgrade(GetVehicleName(), upgradeName);
	}

		#region TUNING PAGES
		
		/// <summary>
		/// For each of TopSpeed, Acceleration, Handling and Brakes, the stored level decides the
		/// UI. Levels 1–5 enable only the matching BuyButton and show its credit cost; level 6
		/// shows Purchased. For example, TopSpeed at level 3 leaves BuyButton3 enabled and buttons
		/// 1, 2, 4 and 5 disabled. Any level above 1 triggers the wrench achievement, and all four
		/// rows at level 6 trigger the second one.
		/// </summary>
		public void RefreshTuningPage()
		{
			Transform tuningInstance = TuningUpgradeList;
			UILabel currentCost;
			int intCost;
			bool isUnlocked = false;
			int maxCount = 0;
			Transform[] tuningList = {tuningInstance.transform.FindChild("TopSpeed"),
				tuningInstance.transform.FindChild("Acceleration"),
				tuningInstance.transform.FindChild("Handling"), 
				tuningInstance.transform.FindChild("Brakes")};

			for(int i = 0; i < tuningList.Length; i++)
			{
				for(int j = 1; j < 7; j++)
				{
					// Each of buttons 1–5 is disabled first, and the matching one is re-enabled in
					// the same pass just below.
					if(j < 6) tuningList[i].transform.FindChild("BuyButton" + j).gameObject.GetComponent<UIButton>().isEnabled = false; // Disable button for purchase at this level (activate later if this is the case)
					
					if(OnlineVehicleManager.Instance.GetUpgradeLevel(GetVehicleName(), tuningList[i].gameObject.name) == j && j < 6)
					{
						tuningList[i].transform.FindChild("Purchased").gameObject.SetActive(false);
						tuningList[i].transform.FindChild("Cost").gameObject.SetActive(true);
						tuningList[i].transform.FindChild("BuyButton" + j).gameObject.GetComponent<UIButton>().isEnabled = true; // Enable button for purchase at this level
						currentCost = tuningList[i].transform.FindChild("Cost").GetComponent<UILabel>();
						intCost = OnlineVehicleManager.Instance.GetUpgradeCost(GetVehicleName(), tuningList[i].gameObject.name);
						currentCost.text =  intCost + "cr." ;
						// Level 1 is the starting level, so only level 2 or higher counts as an
						// unlock.
						if(j > 1){
							isUnlocked = true;
						}
						
					}else if(OnlineVehicleManager.Instance.GetUpgradeLevel(GetVehicleName(), tuningList[i].gameObject.name) == j && j == 6)
					{
						tuningList[i].transform.FindChild("Purchased").gameObject.SetActive(true);
						tuningList[i].transform.FindChild("Cost").gameObject.SetActive(false);
						// maxCount counts rows at the cap; it must equal the four rows for the
						// full-tune achievement.
						maxCount ++;
						isUnlocked = true;
					}
				}
			}

			if(isUnlocked){
				AchievementTriggerManager.Instance.HitTrigger("Found A Wrench");
			}

			if(maxCount == tuningList.Length){
				AchievementTriggerManager.Instance.HitTrigger("Just The Way I Like It");
			}

		}
		#endregion
	#endregion 
	#region  MENU NAVIGATION
	
	/// <summary>
	/// Returns from the purchase popup to the vehicle list.
	/// </summary>
	public void ClosePurchasePopup()
	{
		GaragePurchasePopup.SetActive(false);
		GarageVehicleList.SetActive(true);
	}
	
	#region STORE PAGE
	
	/// <summary>
	/// Refreshes the store rows. Unlock-all and unlock-premium each show a price, or Purchased with
	/// a disabled buy button. Each credit pack shows the price of the product named after its row.
	/// Old messages are then cleared and the garage model redrawn.
	/// </summary>
	public void RefreshIAPStore()
	{
		Transform unlockFullInstance = StoreList.transform.FindChild("unlockall");
		Transform unlockPremiumInstance = StoreList.transform.FindChild("unlockpremium");


		UILabel currentCost;
		if(CurrencyManager.Instance.UnlockedAll() == false){
			unlockFullInstance.transform.FindChild("Purchased").gameObject.SetActive(false);
			unlockFullInstance.transform.FindChild("Cost").gameObject.SetActive(true);
			currentCost = unlockFullInstance.transform.FindChild("Cost").GetComponent<UILabel>();
			currentCost.text = CurrencyManager.Instance.GetIAPCost("unlockall", true);
		}else{
			unlockFullInstance.transform.FindChild("Purchased").gameObject.SetActive(true);
			unlockFullInstance.transform.FindChild("Cost").gameObject.SetActive(false);
			unlockFullInstance.transform.FindChild("BuyButton").GetComponent<UIButton>().isEnabled = false;
		}

		if(ControlScript.Instance.unlockedPremiumVersion == false)
		{
			unlockPremiumInstance.transform.FindChild("Purchased").gameObject.SetActive(false);
			unlockPremiumInstance.transform.FindChild("Cost").gameObject.SetActive(true);
			currentCost = unlockPremiumInstance.transform.FindChild("Cost").GetComponent<UILabel>();
			currentCost.text = CurrencyManager.Instance.GetIAPCost("unlockpremium", false);
		}
		else
		{
			unlockPremiumInstance.transform.FindChild("Purchased").gameObject.SetActive(true);
			unlockPremiumInstance.transform.FindChild("Cost").gameObject.SetActive(false);
			unlockPremiumInstance.transform.FindChild("BuyButton").GetComponent<UIButton>().isEnabled = false;
		}
		
		Transform upgradesInstance = StoreList.transform.FindChild("500credits");
		Transform fiveStarCargoInstance = StoreList.transform.FindChild("2000credits");
		Transform tenStarCargoInstance = StoreList.transform.FindChild("5000credits");
		// The row names double as the product ids passed to GetIAPCost.
		Transform[] upgrades = {upgradesInstance, fiveStarCargoInstance, tenStarCargoInstance}; //For items that access the same menu
		
		for(int i = 0; i < upgrades.Length; i++)
		{
			currentCost = upgrades[i].transform.FindChild("Cost").GetComponent<UILabel>();
			currentCost.text = CurrencyManager.Instance.GetIAPCost(upgrades[i].gameObject.name, true);
		}
		shopPurchaseError.SetActive(false);
		videoSuccess.SetActive(false);
		videoError.SetActive(false);
		ShowCurrentVehicle();
		
		
	}
	#endregion 
	#region  FLY NAVIGATION
	
	/// <summary>
	/// Each shop tab clears all five panels through ShopDisableAllPanels before showing its own, so
	/// only one panel is visible at a time.
	/// </summary>
	public void ShopShowCreditsPanel()
	{
		ShopDisableAllPanels();
		
		ShopCreditsPanel.SetActive(true);
	}

	public void ShopShowHornsPanel()
	{
		ShopDisableAllPanels();
		
		ShopHornsPanel.SetActive(true);
	}

	public void ShopShowCargoDropPanel()
	{
		ShopDisableAllPanels();
		
		ShopCargoDropPanel.SetActive(true);
	}

	public void ShopShowBoostPanel()
	{
		ShopDisableAllPanels();
		
		ShopBoostPanel.SetActive(true);
	}

	public void ShopShowZombiePanel()
	{
		ShopDisableAllPanels();
		
		ShopZombiePanel.SetActive(true);
	}

	public void ShopDisableAllPanels()
	{
		ShopCreditsPanel.SetActive(false);
		ShopCargoDropPanel.SetActive(false);
		ShopHornsPanel.SetActive(false);
		ShopBoostPanel.SetActive(false);
		ShopZombiePanel.SetActive(false);
	}
	
	/// <summary>
	/// Paint purchases get the current vehicle as a prefix: "gold" on Sports Car becomes
	/// "sportscargold", and on Monster Truck "mtgold". Other names pass through unchanged. The
	/// unlock flag sent to CurrencyManager is false for paints and for "unlockpremium", and true
	/// for everything else.
	/// </summary>
	public void BuyIAP(string purchaseName)
	{
		
		bool unlock = true;
		shopPurchaseError.SetActive(false);
		premiumGaragePurchaseError.SetActive(false);
		videoSuccess.SetActive(false);
		videoError.SetActive(false);
		string vehicleColourSuffix = string.Empty;
		
		if(purchaseName == "gold" || purchaseName == "silver"){
			vehicleColourSuffix = vehicleName.text.Replace(" ", string.Empty);
			if(vehicleColourSuffix == "MonsterTruck") vehicleColourSuffix = "mt";
			unlock = false;
		}
		purchaseName = vehicleColourSuffix.ToLower() + purchaseName;
		
		
		if(purchaseName == "unlockpremium") unlock = false;
		
		CurrencyManager.Instance.BuyIAP(purchaseName, unlock);
		
	}
	
	
	/// <summary>
	/// Buys the named premium upgrade with credits for the vehicle resolved from vehicleSelection.
	/// </summary>
	public void BuyIAPWithCredits(string purchaseName)
	{
		string vehicleString = GetVehicleName();
		
		OnlineVehicleManager.Instance.ApplyPremiumUpgrade(vehicleString, purchaseName);
	}
	
	/// <summary>
	/// Preview only: recolours the garage model through the matchmaker without saving anything.
	/// </summary>
	public void PreviewIAP(string purchaseName){
		RandomMatchmaker.Instance.ApplyPremiumGarageColour(vehicleName.text,
		                                                   purchaseName, true);
		
	}
	
	/// <summary>
	/// Applies and saves a premium colour. ChromePaint counts as silver and GoldPaint as gold. The
	/// pref key is the lowercased prefix plus "_Silver", "_Gold" or "_" and the name, e.g.
	/// "mt_Gold", and OnlineVehicleManager records the colour. The garage model is redrawn only in
	/// FreeRoam.
	/// </summary>
	public void UsePremiumColour(string purchaseName){
		string persistVariable = string.Empty;
		persistVariable = vehicleName.text.Replace(" ", string.Empty);
		if(persistVariable == "MonsterTruck") persistVariable = "mt";
		persistVariable = persistVariable.ToLower();
		if(purchaseName == "silver" || purchaseName == "ChromePaint"){
			PreviewIAP("silver");
			PlayerPrefs.SetString(persistVariable + "_Silver","True");	
			OnlineVehicleManager.Instance.SetColour(vehicleName.text.Replace(" ", string.Empty), "Silver");
		}else if(purchaseName == "gold" || purchaseName == "GoldPaint"){
			PreviewIAP("gold");
			PlayerPrefs.SetString(persistVariable + "_Gold","True");
			OnlineVehicleManager.Instance.SetColour(vehicleName.text.Replace(" ", string.Empty), "Gold");
		}else{
			PreviewIAP(purchaseName);
			PlayerPrefs.SetString(persistVariable + "_" + purchaseName,"True");
			OnlineVehicleManager.Instance.SetColour(vehicleName.text.Replace(" ", string.Empty), purchaseName);
		}
		
		
		if(ResultsManager.Instance.GameMode == "FreeRoam")
		{ 
			ShowCurrentVehicle();
		}
	}
	#endregion 
	#region MULTIPLAYER
	
	#region PANEL OPTIONS
	
	/// <summary>
	/// Clears both the disconnect and kicked popups before the reload back to the menu.
	/// </summary>
	public void DisconnectedBack()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.FindChild("DisconnectPopup").gameObject.SetActive(false);		
		GameObject.FindGameObjectWithTag("NGUI").transform.FindChild("KickedPopup").gameObject.SetActive(false);
		
		BacktoMenu();
	}
	#endregion
	#region FAQ PAGE
	public void FAQPage()
	{
		OptionsMainPanel.SetActive(false);
		FAQPanel.SetActive(true);
	}
	
	public void FAQBack()
	{
		OptionsMainPanel.SetActive(true);
		FAQPanel.SetActive(false);
	}
	#endregion 
	#region METHODS
	
	/// <summary>
	/// Maps the dense vehicleSelection (0–15) to a display name and, as a side effect, sets
	/// currentVehicle to the matching sparse id; 6 gives "Tank" and 11. Outside 0–15 it returns an
	/// empty string and leaves currentVehicle unchanged.
	/// </summary>
	public string GetVehicleName()
	{
		string selectedVehicleName = string.Empty;
		// Returns the vehicle model for the online store. 
		if(vehicleSelection == 0){
			currentVehicle = 0; 
			selectedVehicleName = "RWD Car";
		}else if(vehicleSelection == 1){
			currentVehicle = 2;
			selectedVehicleName = "Bike";
		}else if(vehicleSelection == 2){
			currentVehicle = 3;
			selectedVehicleName = "MonoBike";
		}else if(vehicleSelection == 3){
			currentVehicle = 5;
			selectedVehicleName = "Limo";
		}else if(vehicleSelection == 4){
			currentVehicle = 6;
			selectedVehicleName = "Mini";
		}else if(vehicleSelection == 5){
			currentVehicle = 7;
			selectedVehicleName = "Monster Truck";
		}else if(vehicleSelection == 6){
			currentVehicle = 11;
			selectedVehicleName = "Tank";
		}else if(vehicleSelection == 7){
			currentVehicle = 13;
			selectedVehicleName = "3 Wheeler";
		}else if(vehicleSelection == 8){
			currentVehicle = 14;
			selectedVehicleName = "Racer";
		}else if(vehicleSelection == 9){
			currentVehicle = 16; 
			selectedVehicleName = "Muscle Car";
		}else if(vehicleSelection == 10){
			currentVehicle = 17;
			selectedVehicleName = "Sports Car";
		}else if(vehicleSelection == 11){
			currentVehicle = 18;
			selectedVehicleName = "LiteBike";
		}else if(vehicleSelection == 12){
			currentVehicle = 19;
			selectedVehicleName = "Hotrod";
		}else if(vehicleSelection == 13){
			currentVehicle = 20;
			selectedVehicleName = "Bus";
		}else if(vehicleSelection == 14){
			currentVehicle = 21;
			selectedVehicleName = "Pumpkin Kart";
		}else if(vehicleSelection == 15){
			currentVehicle = 22;
			selectedVehicleName = "Hoverboard";
		}
		return selectedVehicleName;
	}
	

/// <summary>
/// Cycles the vehicle colour. In solo (the solo panel is open or a solo game is running), the
/// static vehicleColourSolo steps through eleven fixed colours from white back to white, and a
/// colour outside the cycle stays unchanged. Online, the stored colour name steps through the same
/// order, and any unknown name resets to White.
/// </summary>
public void VehicleSelectColour()
{
	
	if((FlatInterfaceMain.Instance.PanelSinglePlayer.activeSelf == true) || singlePlayerMode == true)
	{
		if(vehicleColourSolo == Color.white){
			vehicleColourSolo = Color.black;
		}else if(vehicleColourSolo == Color.black){
			vehicleColourSolo = Color.blue;
		}else if(vehicleColourSolo == Color.blue){
			vehicleColourSolo = Color.cyan;
		}else if(vehicleColourSolo == Color.cyan){
			vehicleColourSolo = Color.gray;
		}else if(vehicleColourSolo == Color.gray){
			vehicleColourSolo = Color.green;
		}else if(vehicleColourSolo == Color.green){
			vehicleColourSolo = Color.magenta;
		}else if(vehicleColourSolo == Color.magenta){
			vehicleColourSolo = new Color(1f, 0.5f, 0f);
		}else if(vehicleColourSolo == new Color(1f, 0.5f, 0f)){
			vehicleColourSolo = new Color(0.6f, 0.2f, 0.9f);
		}else if(vehicleColourSolo == new Color(0.6f, 0.2f, 0.9f)){
			vehicleColourSolo = Color.red;
		}else if(vehicleColourSolo == Color.red){
			vehicleColourSolo = Color.yellow;
		}else if(vehicleColourSolo == Color.yellow){
			vehicleColourSolo = Color.white;
		}
		
		// Recolours the main menu's solo preview target from the new static value.
		ColourManager.Instance.ApplyColour(MainMenuManager.Instance.SoloVehicleSelectTarget, false, "Solo");
		
	}else{
		
		string colourString = OnlineVehicleManager.Instance.GetColour(GetVehicleName());
		
		if(colourString == "White"){
			OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Black");
		}else if(colourString == "Black"){
			OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Blue");
		}else if(colourString == "Blue"){
			OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Cyan");
		}else if(colourString == "Cyan"){
			OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Gray");
		}else if(colourString == "Gray"){
			OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Green");
		}else if(colourString == "Green"){
			OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Magenta");
		}else if(colourString == "Magenta"){
			OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Orange");
		}else if(colourString == "Orange"){
			OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Purple");
		}else if(colourString == "Purple"){
			OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Red");
		}else if(colourString == "Red"){
			OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Yellow");
		}else if(colourString == "Yellow"){
			OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "White");
		}else{
			OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "White");
		}
		
		
		// Refreshes both garages so the new colour is shown.
		RandomMatchmaker.Instance.RefreshGarage();
		RandomMatchmaker.Instance.RefreshPremiumGarage(GetVehicleName());
	}

}
	#region 1ST PARTY ADVERTISEMENTS
	/// <summary>
	/// Opens the more-games link chosen in Start and logs the click with its menu location.
	/// </summary>
	void MoreGamesMainMenu ()
	{
		Application.OpenURL(moreGamesLink);
		Analytics.gua.sendEventHit("More Games","ButtonClicked", "Main Menu", -1);
	}

	void MoreGamesGameOver ()
	{
		Application.OpenURL(moreGamesLink);
		Analytics.gua.sendEventHit("More Games","ButtonClicked", "Game Over", -1);
	}
	#endregion 
	#region 3RD PARTY ADVERTISEMENTS
	/// <summary>
	/// Uses the last banner URL when one has arrived (adURL is not "default") and logs the click;
	/// otherwise it opens the more-games link without logging.
	/// </summary>
	void IASMainMenu ()
	{
		if(adURL != "default") {
			Application.OpenURL(adURL);
			Analytics.gua.sendEventHit("Internal Advertisements","AdClicked", adURL + " - Main Menu", -1);
		}else{
			Application.OpenURL(moreGamesLink);
		}
	}
	
	void IASGameOver ()
	{
		if(adURL != "default") {
			Application.OpenURL(adURL);
			Analytics.gua.sendEventHit("Internal Advertisements","AdClicked", adURL + " - Game Over", -1);
		}else{
			Application.OpenURL(moreGamesLink);
		}
	}
	#endregion 
	#region STATISTICS
	/// <summary>
	/// Shows the statistics panel and fills it from the counters Start seeded. The favourite is the
	/// vehicle with the highest usage count, compared in order with a strict greater-than, so ties
	/// keep the earlier vehicle.
	/// </summary>
	public void Statistics()
	{
		OnlineMainPanel.SetActive(false);
		LandingPanel.SetActive(false);
		StatsPanel.SetActive(true);

		int highestVehicleNum = PlayerPrefs.GetInt("RWDCar");

		if(PlayerPrefs.GetInt("Bike") > highestVehicleNum){
			highestVehicleNum = PlayerPrefs.GetInt("Bike");
			faveLabel.text = "Favourite Vehicle:\nBike";
		} 
		if(PlayerPrefs.GetInt("MonoBike") > highestVehicleNum){
			highestVehicleNum = PlayerPrefs.GetInt("MonoBike");
			faveLabel.text = "Favourite Vehicle:\nMonoBike";
		} 
		if(PlayerPrefs.GetInt("Limo") > highestVehicleNum){
			highestVehicleNum = PlayerPrefs.GetInt("Limo");
			faveLabel.text = "Favourite Vehicle:\nLimo";
		} 
		if(PlayerPrefs.GetInt("Mini") > highestVehicleNum){
			highestVehicleNum = PlayerPrefs.GetInt("Mini");
			faveLabel.text = "Favourite Vehicle:\nMini";
		} 
		if(PlayerPrefs.GetInt("MonsterTruck") > highestVehicleNum){
			highestVehicleNum = PlayerPrefs.GetInt("MonsterTruck");
			faveLabel.text = "Favourite Vehicle:\nMonster Truck";
		} 
		if(PlayerPrefs.GetInt("Tank") > highestVehicleNum){
			highestVehicleNum = PlayerPrefs.GetInt("Tank");
			faveLabel.text = "Favourite Vehicle:\nTank";
		} 
		if(PlayerPrefs.GetInt("3Wheeler") > highestVehicleNum){
			highestVehicleNum = PlayerPrefs.GetInt("3Wheeler");
			faveLabel.text = "Favourite Vehicle:\n3 Wheeler";
		} 
		if(PlayerPrefs.GetInt("Racer") > highestVehicleNum){
			highestVehicleNum = PlayerPrefs.GetInt("Racer");
			faveLabel.text = "Favourite Vehicle:\nRacer";
		} 
		if(PlayerPrefs.GetInt("MuscleCar") > highestVehicleNum){
			highestVehicleNum = PlayerPrefs.GetInt("MuscleCar");
			faveLabel.text = "Favourite Vehicle:\nMuscle Car";
		} 
		if(PlayerPrefs.GetInt("SportsCar") > highestVehicleNum){
			highestVehicleNum = PlayerPrefs.GetInt("SportsCar");
			faveLabel.text = "Favourite Vehicle:\nSports Car";
		} 
		if(PlayerPrefs.GetInt("LiteBike") > highestVehicleNum){
			highestVehicleNum = PlayerPrefs.GetInt("LiteBike");
			faveLabel.text = "Favourite Vehicle:\nLiteBike";
		} 
		if(PlayerPrefs.GetInt("Hotrod") > highestVehicleNum){
			highestVehicleNum = PlayerPrefs.GetInt("Hotrod");
			faveLabel.text = "Favourite Vehicle:\nHotrod";
		} 
		if(PlayerPrefs.GetInt("Bus") > highestVehicleNum){
			highestVehicleNum = PlayerPrefs.GetInt("Bus");
			faveLabel.text = "Favourite Vehicle:\nBus";
		} 
		if(PlayerPrefs.GetInt("PumpkinKart") > highestVehicleNum){
			highestVehicleNum = PlayerPrefs.GetInt("PumpkinKart");
			faveLabel.text = "Favourite Vehicle:\nPumpkin Kart";
		} 
		if(PlayerPrefs.GetInt("Hoverboard") > highestVehicleNum){
			highestVehicleNum = PlayerPrefs.GetInt("Hoverboard");
			faveLabel.text = "Favourite Vehicle:\nHoverboard";
		} 

		// The mode statistics go into labels found by name under ModeStats.
		dropsLabel.text = "Air Drops Collected:\n" + PlayerPrefs.GetInt("BonusDropsCollected");

		UILabel tempLabel = ModeStats.Find("CoinWins").GetComponent<UILabel>();
		tempLabel.text = "1st Place Wins:\n" + PlayerPrefs.GetInt("CoinWins");
		tempLabel = ModeStats.Find("CoinBest").GetComponent<UILabel>();
		tempLabel.text = "Best Coin Score:\n" + PlayerPrefs.GetInt("CoinBest");

		tempLabel = ModeStats.Find("ZombieWins").GetComponent<UILabel>();
		tempLabel.text = "Wins as Zombie:\n" + PlayerPrefs.GetInt("InfectionZombieWins");
		tempLabel = ModeStats.Find("SurvivorWins").GetComponent<UILabel>();
		tempLabel.text = "Wins as Survivor:\n" + PlayerPrefs.GetInt("InfectionSurvivorWins");
		tempLabel = ModeStats.Find("ZombieTags").GetComponent<UILabel>();
		tempLabel.text = "Players Tagged:\n" + PlayerPrefs.GetInt("InfectionZombieTags");

		tempLabel = ModeStats.Find("FlagWins").GetComponent<UILabel>();
		tempLabel.text = "1st Place Wins:\n" + PlayerPrefs.GetInt("FlagWins");
		tempLabel = ModeStats.Find("FlagBest").GetComponent<UILabel>();
		tempLabel.text = "Best Flag Score:\n" + PlayerPrefs.GetInt("FlagBest");

	}

	public void StatisticsBack()
	{
		OnlineMainPanel.SetActive(true);
		StatsPanel.SetActive(false);
	}
	#endregion
	#region ACHIEVEMENTS
	public void AchievementsPage()
	{
		OnlineMainPanel.SetActive(false);
		LandingPanel.SetActive(false);
		AchievementsPanel.SetActive(true);
		AchievementManager.Instance.RefreshAchievementPage("generalachievements");

	}

	public void AchievementsBack()
	{
		OnlineMainPanel.SetActive(true);
		AchievementsPanel.SetActive(false);

	}

	/// <summary>
	/// Does nothing while the first-login panel is open. Otherwise it hides every online sub-panel
	/// and shows the online main panel.
	/// </summary>
	public void CloseLandingPanel()
	{
		if(FirstLoginPanel.activeSelf){
			return;
		}
		FAQPanel.SetActive(false);	
		UpdatesPanel.SetActive(false);
		DailyLoginPanel.SetActive(false);
		AchievementsPanel.SetActive(false);
		StatsPanel.SetActive(false);
		LandingPanel.SetActive(false);
		OnlineMainPanel.SetActive(true);
	}

	/// <summary>
	/// Each achievement tab passes its page key to AchievementManager.
	/// </summary>
	public void SwitchToGeneral()
	{
		AchievementManager.Instance.RefreshAchievementPage("generalachievements");
	}

	public void SwitchToVehicles()
	{
		AchievementManager.Instance.RefreshAchievementPage("vehiclesachievements");
	}

	public void SwitchToModes()
	{
		AchievementManager.Instance.RefreshAchievementPage("modesachievements");
	}
	#endregion
	#region OPTIONS
	/// <summary>
	/// graphicsLevel steps 0 → 2 → 0, because the increment turns 1 into 2 and wraps 3 to 0. The
	/// new level is saved, Photon is disconnected and the level reloaded so Start applies the
	/// setting.
	/// </summary>
	public void GraphicsToggle()
	{
		graphicsLevel ++;
		if(graphicsLevel == 1){
			graphicsLevel = 2;
		}
		
		if (graphicsLevel == 3)
			graphicsLevel = 0;
		
		if (graphicsLevel == 0)
		{
			GraphicsLabel.text = "Graphics Quality: Low";
		}
		else if (graphicsLevel == 1)
		{
			GraphicsLabel.text = "Graphics Quality: Good";
		}
		else
		{
			GraphicsLabel.text = "Graphics Quality: High";
		}
		
		//Store change
		PlayerPrefs.SetInt("GraphicsLevel", graphicsLevel);

		OptionsMainPanel.SetActive(false);	
		RandomMatchmaker.Instance.panelLoading.SetActive(true);
		UILabel loadingLabel = RandomMatchmaker.Instance.panelLoading.transform.FindChild("LoadingText").GetComponent<UILabel>();
		loadingLabel.text = "Applying\nChanges";

		PhotonNetwork.Disconnect();

		Application.LoadLevel (Application.loadedLevel);
	}
	
	/// <summary>
	/// Flips the volume between 0 and 1 and saves it as an int. At volume 1 the toggle stores 0,
	/// and the next press stores 1 again.
	/// </summary>
	public void SoundToggle()
	{
		AudioListener.volume = 1 - AudioListener.volume;
		PlayerPrefs.SetInt("AudioLevel", (int)AudioListener.volume);

		if(AudioListener.volume == 0)
		{
			AudioLabel.text = "Sound Effects:\nOff";
		}else{
			AudioLabel.text = "Sound Effects:\nOn";
		}
	}

	/// <summary>
	/// Flips the stored Notifications string between Enabled and Disabled and sends the same tag to
	/// the notification service.
	/// </summary>
	public void NotificationsToggle()
	{
		if(PlayerPrefs.GetString("Notifications") == "Enabled") {
			PlayerPrefs.SetString("Notifications", "Disabled");
			GameThrive.SendTag("Notifications", "Disabled");
			NotificationsLabel.text = "Push Notifications:\nOff";
		}else{
			PlayerPrefs.SetString("Notifications", "Enabled");
			GameThrive.SendTag("Notifications", "Enabled");
			NotificationsLabel.text = "Push Notifications:\nOn";
		}
	}
	#endregion

	public void QuitConfirm()
	{
		Application.Quit();
	}

	public void QuitCancel()
	{
		QuitPopup.SetActive(false);
	}

	void ScreenshotSaved()
	{
	}

	/// <summary>
	/// Only for vehicle id 11 (Tank): finds the GameObject named Turret and fires through its
	/// EvtenoTurret component.
	/// </summary>
	void Fire()
	{
		if(currentVehicle == 11){
			GameObject turret = GameObject.Find("Turret");
			EvtenoTurret tank = turret.GetComponent<EvtenoTurret>();
			tank.Fire();
		}
	}

	/// <summary>
	/// Enters multiplayer. It loads the stored sparse id into currentVehicle and its static, hides
	/// the lobby, and shows the in-game panel with ping, FPS, player list and mode label. It also
	/// swaps the solo buttons for multiplayer ones and turns challenge mode off. Turning PingLabel
	/// on also starts Update's FPS sampling.
	/// </summary>
	public void startMultiPlayer()
	{
		multiPlayer = true;
		camScript.enabled = true;
		multiPlayerVehicle = PlayerPrefs.GetInt("MultiPlayerVehicle");
		currentVehicle = multiPlayerVehicle;
		currentVehicleStatic = multiPlayerVehicle;

		Transform ngui = GameObject.FindGameObjectWithTag("NGUI").transform;
		ngui.FindChild("OnlineLobby").gameObject.SetActive(false);

		InGamePanel.SetActive(true);
		PingLabel.gameObject.SetActive(true);
		FPSLabel.gameObject.SetActive(true);
		ngui.FindChild("PlayerList").gameObject.SetActive(true);
		ngui.FindChild("GameModeLabel").gameObject.SetActive(true);

		//Solo-only buttons are swapped for the multiplayer ones
		InGamePanel.transform.FindChild("ResetButton").gameObject.SetActive(false);
		InGamePanel.transform.FindChild("MenuButton").gameObject.SetActive(false);
		InGamePanel.transform.FindChild("CameraButton").gameObject.SetActive(false);
		ngui.FindChild("MenuButtonMultiplayer").gameObject.SetActive(true);
		ngui.FindChild("CameraButtonMultiplayer").gameObject.SetActive(true);

		challengeMode = false;

		// The Tank (id 11) also gets the fire button and its tutorial.
		if(currentVehicleStatic == 11)
		{
			tankFireButton.SetActive(true);
			tankTutorial.SetActive(true);
		}

		moveCamVS = false;
		orbitCamVS = false;
	}

	/// <summary>
	/// The null check lets this run before StartGame has assigned a vehicle.
	/// </summary>
	public void DisableMobileControls()
	{
		Debug.Log("Disabling controls");
		if(newVehicleScript != null)
		{
			newVehicleScript.GasPedalOff();
			newVehicleScript.BrakePedalOff();
			newVehicleScript.LeftOff();
			newVehicleScript.RightOff();
			newVehicleScript.BoostOff();
		}
	}

	/// <summary>
	/// Switches the running session to premium behaviour. It turns off challenge mode and the
	/// first-game-over popup, swaps the premium buttons for the solo select button, and hides the
	/// game-over screen.
	/// </summary>
	public void SetPremiumVersion()
	{
		challengeMode = false;
		firstGameOver = false;

		MainMenuManager.Instance.SoloModeSelectButton.SetActive(true);
		MainMenuManager.Instance.SoloModePremiumButton.SetActive(false);
		MainMenuManager.Instance.VehicleSelectPremiumButton.SetActive(false);
		MainMenuManager.Instance.ChallengeMode(challengeMode);
		MainMenuManager.Instance.GameOverScreen.SetActive(false);
	}
	#endregion 	
	#endregion
	#endregion
	#endregion

	/// <summary>
	/// Creates an empty GameObject, drops the reference, then dereferences null, so the call ends
	/// in a NullReferenceException.
	/// </summary>
	public void CreateError()
	{
		//Trying to break scene...
		GameObject debugCrasher= new GameObject();

		debugCrasher = null;

		debugCrasher.transform.position = new Vector3(0,0,0);
	}
	#region ONGUI
	void OnGUI()
	{
		if ((!SoloVehicle) && (newVehicle == null))
		{
		}
	}
	#endregion
}
