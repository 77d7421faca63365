/*
 * Runs the online multiplayer side of the game over Photon: it connects, keeps the menus in step
 * with the connection state, checks and stores the player's name, builds the garage and premium
 * garage previews, and lists, creates and joins rooms. Inside a room it runs a repeating cycle of
 * free roam, a ten-second preview, a timed Coins, Infection or Flag round, a results screen, and
 * free roam again. Update polls the connection and advances every countdown each frame. The master
 * client picks modes, maps and timers and ends rounds; it pushes these to every client through
 * RPCs on the scene PhotonView, and each client keeps its own copy of gameMode, modeTimer and the
 * zombie flags. Infection status, level and score travel as Photon player properties, while
 * ControlScript, OnlineVehicleManager, CurrencyManager and the achievement managers supply
 * vehicles, credits and tracking.
 */
using UnityEngine;
using System.Collections;

public class RandomMatchmaker : Photon.MonoBehaviour {
		/// <summary>
		/// Set to this component in Start, so other scripts can reach the matchmaker after its
		/// Start has run.
		/// </summary>
		public static RandomMatchmaker Instance = null;
		/// <summary>
		/// PhotonView on this same GameObject, fetched in Start. Every RPC this class sends goes
		/// through it, so it must exist before any room logic runs.
		/// </summary>
		private PhotonView ScenePhotonView;
		public string versionNumber;
		/// <summary>
		/// Built once in Start from maxPlayers and reused by every CreateRoom call, including the
		/// retries after a failed create.
		/// </summary>
		private RoomOptions roomOptions;
		public bool DebugInfo;
		public Transform hud;
		public GameObject FlatUI;
		public GameObject PhotonControl;
		public UILabel connectionStatusText;
		public GameObject connectingIcon;
		public GameObject quickPlayButton;
		public GameObject customPlayButton;
		public GameObject onlineAvailable, onlineUnavailable;
		public GameObject shopAvailable, shopUnavailable;
		public GameObject shopWeb;
		public GameObject garageAvailable, garageUnavailable;
		public GameObject premiumGarageAvailable, premiumGarageUnavailable;
		public GameObject premiumGarageWeb;
		public Animation loadingAnimation;
		public UIInput nameInput, initialNameInput;
		public GameObject savedLabel;
		public UILabel regionLabel, versionNumberLabel;
		public UILabel regionLandingLabel, versionNumberLandingLabel;
		public UILabel playersOnlineLabel;
		public UILabel lobbyNameLabel;
		public GameObject panelMultiplayer, panelLoading;
		public UILabel loadingText;
		/// <summary>
		/// Read only when Start builds roomOptions, so changing it later does not affect rooms
		/// created after that.
		/// </summary>
		public int maxPlayers = 6;
		public UICenterOnChild garageCenter;
		/// <summary>
		/// Makes the first onGarageCenter call keep the garageCenterTarget set in the inspector.
		/// Later calls replace it with the item the garage centres on.
		/// </summary>
		private bool garageCenterFirstRun = true;
		public GameObject VehicleSelectionList;
		GameObject garageSelection;
		GameObject garageSelectionObject;
		public Transform garageCenterTarget;
		public UILabel garageVehicleNameLabel;
		public UILabel premiumGarageVehicleNameLabel;
		public Transform premiumGarageVehicles;
		private UILabel mobileStatusText;
		/// <summary>
		/// Mode currently running on this client. It is compared by string against freeRoamMode,
		/// coinMode, infectionMode and flagMode, so it must hold one of those exact values.
		/// </summary>
		private string gameMode = "FreeRoam";
		/// <summary>
		/// Mode announced for the next round. While it differs from gameMode and the preview timer
		/// has run out, the master switches gameMode to it in Update.
		/// </summary>
		private string nextGameMode = "FreeRoam";
		/// <summary>
		/// Exclusive upper bound for Random.Range in NewGameMode. With 3 it draws 0, 1 or 2, one
		/// for each mode branch there.
		/// </summary>
		private int numGameModes = 3;
		private UILabel countdownText, countdownTimerText, goLabel;
		/// <summary>
		/// Round lengths in seconds. modeTimer is loaded from these in the Setup methods, and
		/// infection loses 60 seconds on the three smaller maps.
		/// </summary>
		private int coinModeTimeLimit = 120;
		private int infectionModeTimeLimit = 180;
		private int flagModeTimeLimit = 180;
		private int resultsTimeLimit = 20;
		/// <summary>
		/// Seconds that "Go!" stays fully visible before Update begins fading it out.
		/// </summary>
		private float goTimer;
		private UIButton onlineButton;
		/// <summary>
		/// With nameUpdateTimer, delays the refresh of floating nameplates and the resend of state.
		/// Joins, mode starts and results resets set it so the refresh happens about two seconds
		/// later.
		/// </summary>
		public bool updateNames;
		public float nameUpdateTimer;
		private TextMesh playerName;
		private PhotonView pv;
		/// <summary>
		/// Scratch array reused by several methods for the latest
		/// FindGameObjectsWithTag("EnemyCar") result. It holds nothing between calls that is relied
		/// on.
		/// </summary>
		private GameObject[] gos;
		private PhotonController pControl;
		private UILabel playerUpdateLabel;
		private float playerUpdateTimer;
		private string freeRoamMode = "FreeRoam";
		private string coinMode = "Coins";
		private string infectionMode = "Infection";
		private string flagMode = "Flag";
		/// <summary>
		/// Countdown of the pre-round preview. SetNextGameMode starts it at 10 seconds, and when it
		/// reaches zero the master makes nextGameMode the running mode.
		/// </summary>
		private float nextGameModeTimer;
		public UILabel modeText;
		/// <summary>
		/// Seconds left in the current round. A positive value runs the round clock, zero means
		/// idle, and a negative value makes the master broadcast EndCurrentGame on the next frame.
		/// </summary>
		private float modeTimer;
		private UILabel modeTimerText, modeTipText, startingInText;
		private int nextModeNum;
		/// <summary>
		/// Order matters: ChangeMap turns the integers 0 to 4 into these values in this order, and
		/// NewGameMode draws a map index from the count of values.
		/// </summary>
		public enum MapSelection { FOGArena, BlockFort, Mall, Coliseum, Airport, };
		public MapSelection gameMap;
		/// <summary>
		/// Map that ChangeMap is moving to. gameMap only takes this value once the fade is under
		/// way, so while the two differ a switch is pending.
		/// </summary>
		private MapSelection nextMap;
		private int nextMapNum;
		/// <summary>
		/// Counts down the two-second map fade that ChangeMap starts. Update swaps the map part-way
		/// through and hides the fade when it runs out.
		/// </summary>
		private float switchMapTimer;
		/// <summary>
		/// resultsTimer counts down the results screen. resultsScreen marks that the screen is up,
		/// and resultsDelay is the two-second pause between round end and showing results.
		/// </summary>
		private float resultsTimer;
		private bool resultsScreen;
		public UILabel resultsTimerLabel;
		private UILabel playerText;
		private UILabel player1, player2, player3, player4;
		private float resultsDelay;
		public GameObject NewResultScreen;
		/// <summary>
		/// With lastModeCounter, tracks how many rounds in a row ended with the same mode.
		/// NewGameMode uses it to refuse a third consecutive round of one mode.
		/// </summary>
		private string lastMode = "FreeRoam";
		private int lastModeCounter;
		/// <summary>
		/// playerCoins is this player's coin points, mirrored into the Photon score. spawningCoins
		/// is how many coins the master still has left to drop this round.
		/// </summary>
		private int playerCoins, spawningCoins;
		/// <summary>
		/// Seconds until the master's next coin wave, reset to 5 after each wave.
		/// </summary>
		private float coinTimer;
		/// <summary>
		/// hostZombie marks the player picked as the first zombie; taggedZombie marks a player
		/// infected by a crash. zombiesWin is the result that EndCurrentGame passes to the results
		/// screen.
		/// </summary>
		private bool hostZombie;
		private float survivalTime;
		private int survivorsTagged;
		private bool taggedZombie;
		/// <summary>
		/// With updateZombiesTimer, delays the rescan of everyone's infection status by about two
		/// seconds after joins, tags and host selection.
		/// </summary>
		public bool updateZombies;
		public float updateZombiesTimer;
		private bool zombiesWin;
		public UILabel tagLabel;
		public GameObject tagLabelObject;
		/// <summary>
		/// Seconds the tag message stays on screen. Update hides the label once this drops below
		/// zero.
		/// </summary>
		public float tagLabelTimer;
		/// <summary>
		/// Throttles the nearest-survivor search for the zombie's target arrow: 2 seconds between
		/// searches, or 10 when no survivor was found.
		/// </summary>
		private float zombieTargetTimer;
		/// <summary>
		/// Tags this client made during the current infection round. It is passed to the results
		/// screen and cleared at each new preview.
		/// </summary>
		private int playersTaggedByUs;
		/// <summary>
		/// Networked flag of the current flag round. The master respawns it in Update whenever this
		/// reads null while the round clock runs.
		/// </summary>
		public GameObject flagObject;
		public GameObject targetArrowObject;
		/// <summary>
		/// Static switch that this class sets to true in free roam, previews and at round end, and
		/// to false once a round starts or results close.
		/// </summary>
		public static bool repairTires;
		/// <summary>
		/// Number of create-room retries after the name-conflict error. It is capped at 5 and reset
		/// on a successful join or when the error popup closes.
		/// </summary>
		private int createRoomFail;
		/// <summary>
		/// Seconds until the lobby room list is rebuilt. It restarts from lobbyRefreshReset, so the
		/// list refreshes every 10 seconds while the online panel is open.
		/// </summary>
		public float lobbyRefreshTimer;
		private float lobbyRefreshReset = 10;
		private GameObject camButton;
		private GameObject menuButton;
		private float camButtonOriginalY;
		private float menuButtonOriginalY;
		private Vector2 adSize;
		private UILabel creditsWon;
		/// <summary>
		/// Loading watchdog: -1 means off. NewGame, JoinExisting and JoinRandomGame set it to 0,
		/// and Update reports "Error: 408" once it passes 5 seconds without a join or failure
		/// callback.
		/// </summary>
		private float loadingTimeout = -1;
		private int firstPlaceReward = 15, secondPlaceReward = 10, thirdPlaceReward = 5, bonusPlaceReward = 1;
		//Mobile controls
		public UIButton LeftArrow, RightArrow, BoostButton, BrakePedal, GasPedal;
		//Bonus Drops
		private bool BonusDrop = false;
		public GameObject BonusPlane;
		public GameObject BonusDropCrate;
		private float BonusDropTimeLimit = 40;
		private float BonusDropTimer;
		/// <summary>
		/// Credits that this client can still win from the current crate. It is zero when no crate
		/// is pending or this client has already collected, which CheckCrateMissed relies on.
		/// </summary>
		private int BonusDropReward;
		/// <summary>
		/// Reward tiers that SetSpawnPlane draws from, with chances of 50, 30 and 20 percent.
		/// </summary>
		private int BonusDropUncommon = 10, BonusDropRare = 20, BonusDropLegendary = 50;
		/// <summary>
		/// Current step of the "basicpaint" preview cycle in ApplyPremiumGarageColour. Each call
		/// moves it on by one colour.
		/// </summary>
		public Color previewBasicColour = Color.white;


		//Test mode
		bool debugMode = false; private string debugForceMode = "Infection";
		bool debugMap = false; private int debugForceMap = 4;

		/// <summary>
		/// Unity calls this once before the first Update. It starts the Photon connection, gives a
		/// first-time player the name "Guest", and caches the HUD labels found under the object
		/// tagged "NGUI".
		/// </summary>
		void Start () {
				Instance = this;
				// versionNumber is passed as the game version. Photon only matches players whose
				// clients use the same value.
				PhotonNetwork.ConnectUsingSettings(versionNumber);
				if (!PlayerPrefs.HasKey("Username")) {
						PlayerPrefs.SetString("Username", "Guest");
				}
				nameInput.defaultText = PlayerPrefs.GetString("Username");
				lobbyNameLabel.text = PlayerPrefs.GetString("Username");
				ScenePhotonView = gameObject.GetComponent<PhotonView>();
				// Each of these lookups follows fixed child names under the NGUI root. If a named
				// child is renamed or missing, Find returns null and the GetComponent call that
				// follows throws.
				modeText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeLabel").GetComponent<UILabel>();
				modeText.text = "Game Mode: FreeRoam";
				modeTimerText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeTimerLabel").GetComponent<UILabel>();
				modeTimerText.text = "Time Left: 2:00";
				countdownText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeCountdown").GetComponent<UILabel>();
				countdownTimerText = countdownText.transform.Find("ModeCountdownTimer").GetComponent<UILabel>();
				modeTipText = countdownText.transform.Find("ModeCountdownTip").GetComponent<UILabel>();
				startingInText = countdownText.transform.Find("StartingIn").GetComponent<UILabel>();
				startingInText.text = string.Empty;
				modeTipText.text = string.Empty;
				countdownTimerText.text = string.Empty;
				pControl = PhotonControl.GetComponent<PhotonController>();
				playerText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("PlayerList").GetComponent<UILabel>();
				player1 = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("Player1").GetComponent<UILabel>();
				player2 = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("Player2").GetComponent<UILabel>();
				player3 = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("Player3").GetComponent<UILabel>();
				player4 = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("Player4").GetComponent<UILabel>();
				playerUpdateLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerUpdateLabel").GetComponent<UILabel>();
				// Activates the object but disables the label, so Update can show a join or leave
				// message just by enabling it and setting playerUpdateTimer.
				playerUpdateLabel.gameObject.SetActive(true);
				playerUpdateLabel.enabled = false;
				goLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("GoLabel").GetComponent<UILabel>();
				creditsWon = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("CreditsWon").GetComponent<UILabel>();
				roomOptions = new RoomOptions() { maxPlayers = maxPlayers };
				// Starting at zero makes the first frame with the online panel visible build the
				// room list at once.
				lobbyRefreshTimer = 0f;
		}

		void OnJoinedLobby() {
		}

		/// <summary>
		/// Photon calls this when JoinRandomRoom finds no room with space. Creating a room keeps
		/// the player moving instead of dropping back to the menu. A clash with an existing room
		/// name lands in OnPhotonCreateRoomFailed, which retries with a numeric suffix.
		/// </summary>
		void OnPhotonRandomJoinFailed() {
				Debug.Log("Couldn't join random room, creating one instead");
				loadingText.text = "Creating\nSession";

				// failed, so create a new room
				PhotonNetwork.CreateRoom(PhotonNetwork.playerName + "'s game", roomOptions, TypedLobby.Default);
		}

		/// <summary>
		/// Opens the login popup unless the login error is showing. It turns off the colliders of
		/// the five mode-select buttons so they cannot be clicked behind the popup, and nothing in
		/// this class turns them back on.
		/// </summary>
		void ModeSelectMultiPlayerOnline () {
				if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginError").gameObject.activeSelf) {
						return;
				}
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginPopup").gameObject.SetActive(true);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("SinglePlayerButton").gameObject.collider.enabled = false;
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MultiPlayerOnlineButton").gameObject.collider.enabled = false;
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MenuButton").gameObject.collider.enabled = false;
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MultiPlayerLocalButton").gameObject.collider.enabled = false;
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("StatsButton").gameObject.collider.enabled = false;
		}
		
		/// <summary>
		/// Update calls this once per connection, on the first frame the client is in the lobby. It
		/// fills the name, version, region and player-count labels, refreshes level, currency,
		/// vehicle and garage, and runs the daily-login and banned-name checks.
		/// </summary>
		void LoginFLATUI() {
				PhotonNetwork.playerName = nameInput.value;
				// An empty input falls back to defaultText, which Start set to the saved
				// "Username" entry, so the player keeps their last stored name.
				if (PhotonNetwork.playerName == string.Empty) {
						PhotonNetwork.playerName = nameInput.defaultText;
				}
				lobbyNameLabel.text = PhotonNetwork.playerName;
				versionNumberLabel.text = "Version " + PhotonNetwork.gameVersion;
				regionLabel.text = "Connected: " + PhotonHandler.BestRegionCodeInPreferences;
				regionLandingLabel.text = "v" + PhotonNetwork.gameVersion + " (" + PhotonHandler.BestRegionCodeInPreferences + ")";
				playersOnlineLabel.text = PhotonNetwork.countOfPlayers.ToString();
				PlayerLevel.Instance.RefreshMenu();
				CurrencyManager.Instance.UpdateCurrency();
				ControlScript.Instance.ShowCurrentVehicle(null, false);
				RefreshGarage();
				// "InitialLogin" stays 0 until a name is first chosen. If the player still shows
				// as "Guest", the first-login panel replaces the menus, and SetInitialUsername
				// later grants the daily login. Any other name marks the login done at once.
				if (PlayerPrefs.GetInt("InitialLogin") == 0) {
						if (nameInput.GetComponent<UILabel>().text != "Guest") {
								PlayerPrefs.SetInt("InitialLogin", 1);
								CurrencyManager.Instance.DailyLogin();
						} else {
								ControlScript.Instance.OnlineMainPanel.SetActive(false);
								ControlScript.Instance.LandingPanel.SetActive(false);
								ControlScript.Instance.FirstLoginPanel.SetActive(true);
						}
				} else {
						CurrencyManager.Instance.DailyLogin();
				}

				#region Check for bannable words
				/* Here we check the players name against a list of bannable words, if it matches any we give them a random name */
				string[] lowerCaseBanList = BannedWords.BannedList;		// We already have a lowercase list ready to check against
				string[] niceNameList = BannedWords.NiceNames;
				bool badName = false;
				// Substring test on the lowercased name: a banned entry "abc" matches "xABCy". The
				// loop does not stop at the first hit, but the result is the same.
				for (int x = 0; x < lowerCaseBanList.Length; x++) {
						if (PhotonNetwork.playerName.ToLower().Contains(lowerCaseBanList[x])) {
								badName = true;
						}
				}
				if (badName) {
						// Random.Range with integer bounds excludes the maximum, so every index of
						// NiceNames can be picked and none past its end.
						nameInput.value = niceNameList[Random.Range(0, niceNameList.Length)];
						PhotonNetwork.playerName = nameInput.value;
						PlayerPrefs.SetString("Username", PhotonNetwork.playerName);
						lobbyNameLabel.text = PhotonNetwork.playerName;
				}
				#endregion


				// Only web player builds reach this. There the shop shows either a web-only panel
				// or the normal shop, depending on ControlScript.alphaWebVersion.
				if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer) {
						if (!ControlScript.Instance.alphaWebVersion) {
								shopAvailable.SetActive(false);
								shopUnavailable.SetActive(false);
								shopWeb.SetActive(true);
						} else {
								shopAvailable.SetActive(true);
								shopUnavailable.SetActive(false);
								shopWeb.SetActive(false);
						}
				}

				AchievementTriggerManager.Instance.ResultsScreen = false;
				AchievementPopupManager.Instance.PlayPopup();
				AchievementManager.Instance.CheckAllProgress();
		}

		/// <summary>
		/// Rebuilds every entry in the garage list. Each child must have Title, Owned, Selected and
		/// NotOwned/Price children. All three badges are turned off and then exactly one is turned
		/// on: Selected for the current vehicle, Owned for other unlocked ones, NotOwned with a
		/// price for the rest.
		/// </summary>
		public void RefreshGarage() {
				int numOfVehicles = VehicleSelectionList.transform.childCount;
				for (int x = 0; x < numOfVehicles; x++) {
						UILabel vehicleTitle = VehicleSelectionList.transform.GetChild(x).transform.Find("Title").GetComponent<UILabel>();
						GameObject vehicleOwned = VehicleSelectionList.transform.GetChild(x).transform.Find("Owned").gameObject;
						GameObject vehicleSelected = VehicleSelectionList.transform.GetChild(x).transform.Find("Selected").gameObject;
						GameObject vehicleNotOwned = VehicleSelectionList.transform.GetChild(x).transform.Find("NotOwned").gameObject;
						UILabel vehiclePrice = vehicleNotOwned.transform.Find("Price").GetComponent<UILabel>();
						vehicleOwned.SetActive(false);
						vehicleSelected.SetActive(false);
						vehicleNotOwned.SetActive(false);
						// Recolours the entry's preview model from the vehicle's saved colour
						// before its badge is chosen.
						ApplyGarageColour(VehicleSelectionList.transform.GetChild(x));
						if (OnlineVehicleManager.Instance.isUnlocked(vehicleTitle.text)) {
								if (ControlScript.Instance.GetVehicleName() == vehicleTitle.text) {
										vehicleSelected.SetActive(true);
								} else {
										vehicleOwned.SetActive(true);
								}
						} else {
								vehicleNotOwned.SetActive(true);
								string tempVehicleName = string.Empty;
								// Store key form: spaces removed and lowercased, so "Monster
								// Truck" asks the store for "unlockmonstertruck".
								tempVehicleName = vehicleTitle.text.Replace(" ", string.Empty);
								tempVehicleName = tempVehicleName.ToLower();
								// Purchase types are matched as exact strings. "Cr" shows credits,
								// "IAP" shows the store price (or "Mobile Only" on web), "Mult"
								// shows both (credits only on web), and "None" shows "Not
								// Available". Any other type leaves the label's previous text.
								if (OnlineVehicleManager.Instance.GetPurchaseType(vehicleTitle.text) == "Cr") {
										vehiclePrice.text = OnlineVehicleManager.Instance.GetPrice(vehicleTitle.text) + " credits\n";
								} else if (OnlineVehicleManager.Instance.GetPurchaseType(vehicleTitle.text) == "IAP") {
										if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer) {
												vehiclePrice.text = "Mobile Only\n";
										} else {
												vehiclePrice.text = CurrencyManager.Instance.GetIAPCost("unlock" + tempVehicleName, false) + "\n";
										}
								} else if (OnlineVehicleManager.Instance.GetPurchaseType(vehicleTitle.text) == "Mult") {
										if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer) {
												vehiclePrice.text = OnlineVehicleManager.Instance.GetPrice(vehicleTitle.text) + " credits\n";
										} else {
												vehiclePrice.text = OnlineVehicleManager.Instance.GetPrice(vehicleTitle.text) + " credits\n" + CurrencyManager.Instance.GetIAPCost("unlock" + tempVehicleName, false);
										}
								} else if (OnlineVehicleManager.Instance.GetPurchaseType(vehicleTitle.text) == "None") {
										vehiclePrice.text = "Not Available\n";
								}
						}
				}
		}

		public void RecenterGarage() {
		}
		
		/// <summary>
		/// Called with the garage item that has just been centred. It turns the item's label into a
		/// vehicle index from 0 to 15 for ControlScript.SetOnlineVehicle, and any unmatched label
		/// selects 0. This numbering differs from the one ApplyPremiumGarageColour and SetGameMode
		/// use; "Bike", for example, is 1 here and 2 there.
		/// </summary>
		private void onGarageCenter(GameObject newTarget) {
				string newVehicle = newTarget.transform.Find("Label").GetComponent<UILabel>().text;
				int newVehicleInt = 0;
				garageVehicleNameLabel.text = newVehicle;
				if (newVehicle == "RWD Car") {
						newVehicleInt = 0;
				} else if (newVehicle == "Bike") {
						newVehicleInt = 1;
				} else if (newVehicle == "MonoBike") {
						newVehicleInt = 2;
				} else if (newVehicle == "Limo") {
						newVehicleInt = 3;
				} else if (newVehicle == "Mini") {
						newVehicleInt = 4;
				} else if (newVehicle == "Monster Truck") {
						newVehicleInt = 5;
				} else if (newVehicle == "Tank") {
						newVehicleInt = 6;
				} else if (newVehicle == "3 Wheeler") {
						newVehicleInt = 7;
				} else if (newVehicle == "Racer") {
						newVehicleInt = 8;
				} else if (newVehicle == "Muscle Car") {
						newVehicleInt = 9;
				} else if (newVehicle == "Sports Car") {
						newVehicleInt = 10;
				} else if (newVehicle == "LiteBike") {
						newVehicleInt = 11;
				} else if (newVehicle == "Hotrod") {
						newVehicleInt = 12;
				} else if (newVehicle == "Bus") {
						newVehicleInt = 13;
				} else if (newVehicle == "PumpkinKart") {
						newVehicleInt = 14;
				} else if (newVehicle == "Hoverboard") {
						newVehicleInt = 15;
				}
				ControlScript.Instance.SetOnlineVehicle(newVehicleInt);
				// On the first call the inspector-assigned garageCenterTarget is recoloured
				// instead of the new target. Every later call follows the centred item.
				if (garageCenterFirstRun) {
						garageCenterFirstRun = false;
				} else {
						garageCenterTarget = newTarget.transform;
				}
				ApplyGarageColour(garageCenterTarget);
		}

		/// <summary>
		/// Shows only the premium garage model whose display name matches vehicleName. All sixteen
		/// children are hidden first, then the match is activated. A name outside this list leaves
		/// premiumVehicle null, and SetActive on it throws.
		/// </summary>
		public void RefreshPremiumGarage(string vehicleName) {
				GameObject premiumVehicle = null;
				premiumGarageVehicleNameLabel.text = vehicleName;
				premiumGarageVehicles.Find("RWDCar").gameObject.SetActive(false);
				premiumGarageVehicles.Find("Bike").gameObject.SetActive(false);
				premiumGarageVehicles.Find("MonoBike").gameObject.SetActive(false);
				premiumGarageVehicles.Find("Limo").gameObject.SetActive(false);
				premiumGarageVehicles.Find("Mini").gameObject.SetActive(false);
				premiumGarageVehicles.Find("MonsterTruck").gameObject.SetActive(false);
				premiumGarageVehicles.Find("Tank").gameObject.SetActive(false);
				premiumGarageVehicles.Find("3Wheeler").gameObject.SetActive(false);
				premiumGarageVehicles.Find("Racer").gameObject.SetActive(false);
				premiumGarageVehicles.Find("MuscleCar").gameObject.SetActive(false);
				premiumGarageVehicles.Find("SportsCar").gameObject.SetActive(false);
				premiumGarageVehicles.Find("LiteBike").gameObject.SetActive(false);
				premiumGarageVehicles.Find("Hotrod").gameObject.SetActive(false);
				premiumGarageVehicles.Find("Bus").gameObject.SetActive(false);
				premiumGarageVehicles.Find("PumpkinKart").gameObject.SetActive(false);
				premiumGarageVehicles.Find("Hoverboard").gameObject.SetActive(false);
				if (vehicleName == "RWD Car") {premiumVehicle = premiumGarageVehicles.Find("RWDCar").gameObject;}
				if (vehicleName == "Bike") {premiumVehicle = premiumGarageVehicles.Find("Bike").gameObject;}
				if (vehicleName == "MonoBike") {premiumVehicle = premiumGarageVehicles.Find("MonoBike").gameObject;}
				if (vehicleName == "Limo") {premiumVehicle = premiumGarageVehicles.Find("Limo").gameObject;}
				if (vehicleName == "Mini") {premiumVehicle = premiumGarageVehicles.Find("Mini").gameObject;}
				if (vehicleName == "Monster Truck") {premiumVehicle = premiumGarageVehicles.Find("MonsterTruck").gameObject;}
				if (vehicleName == "Tank") {premiumVehicle = premiumGarageVehicles.Find("Tank").gameObject;}
				if (vehicleName == "3 Wheeler") {premiumVehicle = premiumGarageVehicles.Find("3Wheeler").gameObject;}
				if (vehicleName == "Racer") {premiumVehicle = premiumGarageVehicles.Find("Racer").gameObject;}
				if (vehicleName == "Muscle Car") {premiumVehicle = premiumGarageVehicles.Find("MuscleCar").gameObject;}
				if (vehicleName == "Sports Car") {premiumVehicle = premiumGarageVehicles.Find("SportsCar").gameObject;}
				if (vehicleName == "LiteBike") {premiumVehicle = premiumGarageVehicles.Find("LiteBike").gameObject;}
				if (vehicleName == "Hotrod") {premiumVehicle = premiumGarageVehicles.Find("Hotrod").gameObject;}
				if (vehicleName == "Bus") {premiumVehicle = premiumGarageVehicles.Find("Bus").gameObject;}
				if (vehicleName == "Pumpkin Kart") {premiumVehicle = premiumGarageVehicles.Find("PumpkinKart").gameObject;}
				if (vehicleName == "Hoverboard") {premiumVehicle = premiumGarageVehicles.Find("Hoverboard").gameObject;}
				premiumVehicle.SetActive(true);

				//Handle our upgrades
				Transform chromeUpgraded = ControlScript.Instance.PremiumStoreList.transform.Find("silver");
				Transform goldUpgraded = ControlScript.Instance.PremiumStoreList.transform.Find("gold");
				string tempVehicleName = string.Empty;
				tempVehicleName = vehicleName.Replace(" ", string.Empty);
				if (tempVehicleName == "MonsterTruck") {tempVehicleName = "mt";}
				tempVehicleName = tempVehicleName.ToLower();
		}

		/// <summary>
		/// Colours the preview model inside one garage list entry. The model is found by a child
		/// name that often differs from the title, which is why there is a per-vehicle table. The
		/// colour name from OnlineVehicleManager goes to ColourManager as a string, and the same
		/// vehicle's premium preview is refreshed too. An unmatched title leaves
		/// garageSelectionObject as it was from the previous call.
		/// </summary>
		private void ApplyGarageColour(Transform targetObject) {
				string vehicleName = targetObject.Find("Title").GetComponent<UILabel>().text;
				if (vehicleName == "RWD Car") { garageSelectionObject = targetObject.Find("RWDCar").gameObject; }
				if (vehicleName == "Bike") { garageSelectionObject = targetObject.Find("Bike").gameObject; }
				if (vehicleName == "MonoBike") { garageSelectionObject = targetObject.Find("Monowheel").gameObject; }
				if (vehicleName == "Limo") { garageSelectionObject = targetObject.Find("Limo").gameObject; }
				if (vehicleName == "Mini") { garageSelectionObject = targetObject.Find("Mini").gameObject; }
				if (vehicleName == "Monster Truck") { garageSelectionObject = targetObject.Find("Monster Truck").gameObject; }
				if (vehicleName == "Tank") { garageSelectionObject = targetObject.Find("Tank").gameObject; }
				if (vehicleName == "3 Wheeler") { garageSelectionObject = targetObject.Find("Endear").gameObject; }
				if (vehicleName == "Racer") { garageSelectionObject = targetObject.Find("Racer").gameObject; }
				if (vehicleName == "Muscle Car") { garageSelectionObject = targetObject.Find("MuscleCar").gameObject; }
				if (vehicleName == "Sports Car") { garageSelectionObject = targetObject.Find("Lotus").gameObject; }
				if (vehicleName == "LiteBike") { garageSelectionObject = targetObject.Find("LiteBike").gameObject; }
				if (vehicleName == "Hotrod") { garageSelectionObject = targetObject.Find("Hotrod").gameObject; }
				if (vehicleName == "Bus") { garageSelectionObject = targetObject.Find("Bus").gameObject; }
				if (vehicleName == "Pumpkin Kart") { garageSelectionObject = targetObject.Find("PumpkinKart").gameObject; }
				if (vehicleName == "Hoverboard") { garageSelectionObject = targetObject.Find("Hoverboard").gameObject; }
				Color selectedColour = Color.white;
				string selectedColourString = OnlineVehicleManager.Instance.GetColour(vehicleName);
				if (selectedColourString == "White") { selectedColour = Color.white; }
				if (selectedColourString == "Black") { selectedColour = Color.black; }
				if (selectedColourString == "Blue") { selectedColour = Color.blue; }
				if (selectedColourString == "Cyan") { selectedColour = Color.cyan; }
				if (selectedColourString == "Gray") { selectedColour = Color.gray; }
				if (selectedColourString == "Green") { selectedColour = Color.green; }
				if (selectedColourString == "Magenta") { selectedColour = Color.magenta; }
				if (selectedColourString == "Orange") { selectedColour = new Color(1.00f, 0.5f, 0f); }
				if (selectedColourString == "Purple") { selectedColour = new Color(0.6f, 0.2f, 0.9f); }
				if (selectedColourString == "Red") { selectedColour = Color.red; }
				if (selectedColourString == "Yellow") { selectedColour = Color.yellow; }
				// ColourManager receives the colour name, not a Color value, so special finish
				// names reach it unchanged.
				ColourManager.Instance.ApplyColour(garageSelectionObject, true, selectedColourString);
				ApplyPremiumGarageColour(vehicleName, selectedColourString, true);

		}
		
		/// <summary>
		/// Paints a premium garage preview in one of three ways. A named finish such as "gold" or
		/// "tiger" uses that material from ControlScript. "basicpaint" steps previewBasicColour to
		/// the next of eleven flat colours. Any other value, including the default "null", uses the
		/// vehicle's stored colour name as a flat tint. Flat tints take the vehicle's base material
		/// first and are then coloured by ApplyPremiumGarageColourBasic.
		/// </summary>
		public void ApplyPremiumGarageColour(string vehicleName = "null", string colour = "null", bool preview = true) {
				GameObject garageSelectionPremiumObject = null;
				int currentVehicle = 0;
				Material userMaterial = null;
				bool applyBaseColour = false;
				Color basicColour = Color.white;
				if (colour.ToLower() == "silver") { userMaterial = ControlScript.Instance.chromeMaterial; }
				else if (colour.ToLower() == "gold") { userMaterial = ControlScript.Instance.goldMaterial; }
				else if (colour.ToLower() == "arcticcamo") { userMaterial = ControlScript.Instance.arcticCamoMaterial; }
				else if (colour.ToLower() == "junglecamo") { userMaterial = ControlScript.Instance.jungleCamoMaterial; }
				else if (colour.ToLower() == "desertcamo") { userMaterial = ControlScript.Instance.desertCamoMaterial; }
				else if (colour.ToLower() == "checkmate") { userMaterial = ControlScript.Instance.checkmateMaterial; }
				else if (colour.ToLower() == "honeycomb") { userMaterial = ControlScript.Instance.honeycombMaterial; }
				else if (colour.ToLower() == "harlequin") { userMaterial = ControlScript.Instance.harlequinMaterial; }
				else if (colour.ToLower() == "fishy") { userMaterial = ControlScript.Instance.fishyMaterial; }
				else if (colour.ToLower() == "goldfishy") { userMaterial = ControlScript.Instance.goldFishyMaterial; }
				else if (colour.ToLower() == "reptile") { userMaterial = ControlScript.Instance.reptileMaterial; }
				else if (colour.ToLower() == "samba") { userMaterial = ControlScript.Instance.sambaMaterial; }
				else if (colour.ToLower() == "fairy") { userMaterial = ControlScript.Instance.fairyMaterial; }
				else if (colour.ToLower() == "wizard") { userMaterial = ControlScript.Instance.wizardMaterial; }
				else if (colour.ToLower() == "greenstripes") { userMaterial = ControlScript.Instance.greenStripesMaterial; }
				else if (colour.ToLower() == "redstripes") { userMaterial = ControlScript.Instance.redStripesMasterial; }
				else if (colour.ToLower() == "tiger") { userMaterial = ControlScript.Instance.tigerMaterial; }
				else if (colour.ToLower() == "zebra") { userMaterial = ControlScript.Instance.zebraMaterial; }
				else if (colour.ToLower() == "polkadot") { userMaterial = ControlScript.Instance.polkadotMaterial; }
				else if (colour.ToLower() == "jester") { userMaterial = ControlScript.Instance.jesterMaterial; }
				else if (colour.ToLower() == "tartan") { userMaterial = ControlScript.Instance.tartanMaterial; }
				else if (colour.ToLower() == "rainbow") { userMaterial = ControlScript.Instance.rainbowMaterial; }
				else if (colour.ToLower() == "basicpaint") {
						// Each call advances one step around the cycle white, black, blue, cyan,
						// gray, green, magenta, orange, purple, red, yellow and back to white. Two
						// calls from white give black, then blue. A value outside this cycle
						// matches no branch and stays as it is.
						applyBaseColour = true;
						if (previewBasicColour == Color.white) { previewBasicColour = Color.black; }
						else if (previewBasicColour == Color.black) { previewBasicColour = Color.blue; }
						else if (previewBasicColour == Color.blue) { previewBasicColour = Color.cyan; }
						else if (previewBasicColour == Color.cyan) { previewBasicColour = Color.gray; }
						else if (previewBasicColour == Color.gray) { previewBasicColour = Color.green; }
						else if (previewBasicColour == Color.green) { previewBasicColour = Color.magenta; }
						else if (previewBasicColour == Color.magenta) { previewBasicColour = new Color(1.00f, 0.5f, 0f); }
						else if (previewBasicColour == new Color(1.00f, 0.5f, 0f)) { previewBasicColour = new Color(0.6f, 0.2f, 0.9f); }
						else if (previewBasicColour == new Color(0.6f, 0.2f, 0.9f)) { previewBasicColour = Color.red; }
						else if (previewBasicColour == Color.red) { previewBasicColour = Color.yellow; }
						else if (previewBasicColour == Color.yellow) { previewBasicColour = Color.white; }
						basicColour = previewBasicColour;
				}
				else {
						applyBaseColour = true;
						// Colour names outside the eleven listed leave basicColour white.
						string selectedColourString = OnlineVehicleManager.Instance.GetColour(vehicleName);
						if (selectedColourString == "White") { basicColour = Color.white; }
						if (selectedColourString == "Black") { basicColour = Color.black; }
						if (selectedColourString == "Blue") { basicColour = Color.blue; }
						if (selectedColourString == "Cyan") { basicColour = Color.cyan; }
						if (selectedColourString == "Gray") { basicColour = Color.gray; }
						if (selectedColourString == "Green") { basicColour = Color.green; }
						if (selectedColourString == "Magenta") { basicColour = Color.magenta; }
						if (selectedColourString == "Orange") { basicColour = new Color(1.00f, 0.5f, 0f); }
						if (selectedColourString == "Purple") { basicColour = new Color(0.6f, 0.2f, 0.9f); }
						if (selectedColourString == "Red") { basicColour = Color.red; }
						if (selectedColourString == "Yellow") { basicColour = Color.yellow; }
				}
				// currentVehicle picks the model layout used below. These numbers have gaps, for
				// example 0, 2, 3, 5 up to 22, and match ControlScript.currentVehicleStatic as
				// SetGameMode reads it. An unmatched name leaves the object null and
				// currentVehicle 0, so the Find under 508 throws.
				if (vehicleName == "RWD Car") { garageSelectionPremiumObject = premiumGarageVehicles.Find("RWDCar").transform.Find("RWDCar").gameObject; currentVehicle = 0; }
				if (vehicleName == "Bike") { garageSelectionPremiumObject = premiumGarageVehicles.Find("Bike").transform.Find("Bike").gameObject; currentVehicle = 2; }
				if (vehicleName == "MonoBike") { garageSelectionPremiumObject = premiumGarageVehicles.Find("MonoBike").transform.Find("Monowheel").gameObject; currentVehicle = 3; }
				if (vehicleName == "Limo") { garageSelectionPremiumObject = premiumGarageVehicles.Find("Limo").transform.Find("Limo").gameObject; currentVehicle = 5; }
				if (vehicleName == "Mini") { garageSelectionPremiumObject = premiumGarageVehicles.Find("Mini").transform.Find("Mini").gameObject; currentVehicle = 6; }
				if (vehicleName == "Monster Truck") { garageSelectionPremiumObject = premiumGarageVehicles.Find("MonsterTruck").transform.Find("Monster Truck").gameObject; currentVehicle = 7; }
				if (vehicleName == "Tank") { garageSelectionPremiumObject = premiumGarageVehicles.Find("Tank").transform.Find("Tank").gameObject; currentVehicle = 11; }
				if (vehicleName == "3 Wheeler") { garageSelectionPremiumObject = premiumGarageVehicles.Find("3Wheeler").transform.Find("Endear").gameObject; currentVehicle = 13; }
				if (vehicleName == "Racer") { garageSelectionPremiumObject = premiumGarageVehicles.Find("Racer").transform.Find("Racer").gameObject; currentVehicle = 14; }
				if (vehicleName == "Muscle Car") { garageSelectionPremiumObject = premiumGarageVehicles.Find("MuscleCar").transform.Find("MuscleCar").gameObject; currentVehicle = 16; }
				if (vehicleName == "Sports Car") { garageSelectionPremiumObject = premiumGarageVehicles.Find("SportsCar").transform.Find("Lotus").gameObject; currentVehicle = 17; }
				if (vehicleName == "LiteBike") { garageSelectionPremiumObject = premiumGarageVehicles.Find("LiteBike").transform.Find("LiteBike").gameObject; currentVehicle = 18; }
				if (vehicleName == "Hotrod") { garageSelectionPremiumObject = premiumGarageVehicles.Find("Hotrod").transform.Find("Hotrod").gameObject; currentVehicle = 19; }
				if (vehicleName == "Bus") { garageSelectionPremiumObject = premiumGarageVehicles.Find("Bus").transform.Find("Bus").gameObject; currentVehicle = 20; }
				if (vehicleName == "Pumpkin Kart") { garageSelectionPremiumObject = premiumGarageVehicles.Find("PumpkinKart").transform.Find("PumpkinKart").gameObject; currentVehicle = 21; }
				if (vehicleName == "Hoverboard") { garageSelectionPremiumObject = premiumGarageVehicles.Find("Hoverboard").transform.Find("Hoverboard").gameObject; currentVehicle = 22; }
				// Flat colours need a plain base material to tint. Vehicles 17, 18 and 22 have
				// their own base materials, and every other vehicle uses the default one.
				if (applyBaseColour) {
						if (currentVehicle == 17) { userMaterial = ControlScript.Instance.sportsCarMaterial; }
						else if (currentVehicle == 18) { userMaterial = ControlScript.Instance.liteBikeMaterial; }
						else if (currentVehicle == 22) { userMaterial = ControlScript.Instance.hoverboardMaterial; }
						else { userMaterial = ControlScript.Instance.defaultMaterial; }
				}
				//The model structure is different for each vehicle
				if (currentVehicle < 12) {
						// Vehicles numbered below 12 keep their paint on a single "Renderer"
						// child. The tank (11) also has a turret cube that must match.
						garageSelectionPremiumObject.transform.Find("Renderer").renderer.material = userMaterial;
						if (currentVehicle == 11) { garageSelectionPremiumObject.transform.Find("Turret").transform.Find("Cube").renderer.material = userMaterial; }
				} else if (currentVehicle == 13) {
						// The three-wheeler's parts are recoloured to fixed colours on every call,
						// so a finish applied to the body does not carry over to lights, trim or
						// windows.
						garageSelectionPremiumObject.transform.Find("brakelights").renderer.material.color = Color.red;
						garageSelectionPremiumObject.transform.Find("Model").transform.Find("blinkerleft").renderer.material.color = Color.yellow;
						garageSelectionPremiumObject.transform.Find("Model").transform.Find("blinkerright").renderer.material.color = Color.yellow;
						garageSelectionPremiumObject.transform.Find("Model").transform.Find("exhaust").renderer.material.color = Color.gray;
						garageSelectionPremiumObject.transform.Find("Model").transform.Find("handles").renderer.material.color = Color.gray;
						garageSelectionPremiumObject.transform.Find("Model").transform.Find("headlights").renderer.material.color = Color.white;
						garageSelectionPremiumObject.transform.Find("Model").transform.Find("licenseplate").renderer.material.color = Color.yellow;
						garageSelectionPremiumObject.transform.Find("Model").transform.Find("mirrors").renderer.material.color = Color.cyan;
						garageSelectionPremiumObject.transform.Find("Model").transform.Find("reverselights").renderer.material.color = Color.white;
						garageSelectionPremiumObject.transform.Find("Model").transform.Find("trim").renderer.material.color = Color.gray;
						garageSelectionPremiumObject.transform.Find("Model").transform.Find("windows").renderer.material.color = Color.cyan;
						// Renderer.materials returns a copy of the array, so the changed array has
						// to be assigned back for slot 0 to change.
						Material[] materialHold = garageSelectionPremiumObject.transform.Find("Model").transform.Find("body").renderer.materials;
						materialHold[0] = userMaterial;
						garageSelectionPremiumObject.transform.Find("Model").transform.Find("body").renderer.materials = materialHold;
				} else if (currentVehicle == 14) {
						garageSelectionPremiumObject.transform.Find("frontwingdetail").renderer.material = userMaterial;
						garageSelectionPremiumObject.transform.Find("body").renderer.material = userMaterial;
						garageSelectionPremiumObject.transform.Find("mirrors").renderer.material.color = Color.cyan;
						garageSelectionPremiumObject.transform.Find("rearwingsupport").renderer.material = userMaterial;
						garageSelectionPremiumObject.transform.Find("grille").renderer.material.color = Color.black;
						garageSelectionPremiumObject.transform.Find("steeringwheel").renderer.material.color = Color.black;
						garageSelectionPremiumObject.transform.Find("detail").renderer.material.color = Color.black;
				} else if (currentVehicle == 16) {
						// Only paints when the Body child exists. Slot 2 of the Windows renderer
						// holds body-coloured panels and is swapped the same copy-and-assign way.
						if (garageSelectionPremiumObject.transform.Find("CorvetteCR7").transform.Find("Body")) {
								garageSelectionPremiumObject.transform.Find("CorvetteCR7").transform.Find("Body").renderer.material = userMaterial;
								Material[] materialHold = garageSelectionPremiumObject.transform.Find("CorvetteCR7").transform.Find("Windows").renderer.materials;
								materialHold[2] = userMaterial;
								garageSelectionPremiumObject.transform.Find("CorvetteCR7").transform.Find("Windows").renderer.materials = materialHold;
						}
				} else if (currentVehicle == 17) {
						garageSelectionPremiumObject.transform.Find("CarBody").renderer.material = userMaterial;
				} else if (currentVehicle == 18) {
						garageSelectionPremiumObject.transform.Find("Bike").renderer.material = userMaterial;
						//Match the wheel rim colour to the chosen material
						if (!applyBaseColour) {
								Color applyBasicColour = Color.white;
								if (userMaterial == ControlScript.Instance.goldMaterial) {applyBasicColour = Color.yellow;}
								else if (userMaterial == ControlScript.Instance.jungleCamoMaterial) { applyBasicColour = new Color(0.31f, 0.44f, 0.22f); } 
								else if (userMaterial == ControlScript.Instance.desertCamoMaterial) { applyBasicColour = new Color(0.83f, 0.62f, 0.29f); } 
								else if (userMaterial == ControlScript.Instance.fairyMaterial) { applyBasicColour = new Color(1f, 0f, 1f); } 
								else if (userMaterial == ControlScript.Instance.fishyMaterial) { applyBasicColour = new Color(0.37f, 0.54f, 1.00f); } 
								else if (userMaterial == ControlScript.Instance.goldFishyMaterial || userMaterial == ControlScript.Instance.sambaMaterial) { applyBasicColour = new Color(1.00f, 0.67f, 0f); } 
								else if (userMaterial == ControlScript.Instance.greenStripesMaterial || userMaterial == ControlScript.Instance.reptileMaterial) { applyBasicColour = new Color(0.69f, 1f, 0); } 
								else if (userMaterial == ControlScript.Instance.honeycombMaterial) { applyBasicColour = new Color(1f, 0.6f, 0f); } 
								else if (userMaterial == ControlScript.Instance.jesterMaterial || userMaterial == ControlScript.Instance.tigerMaterial) { applyBasicColour = new Color(1f, 0.47f, 0f); } 
								else if (userMaterial == ControlScript.Instance.rainbowMaterial || userMaterial == ControlScript.Instance.redStripesMasterial) { applyBasicColour = Color.red; } 
								else if (userMaterial == ControlScript.Instance.tartanMaterial) { applyBasicColour = new Color(0.5f, 0f, 0f); } 
								else { applyBasicColour = Color.white; }
								garageSelectionPremiumObject.transform.Find("wheelF").transform.Find("carwheel").transform.Find("FrontWheel").renderer.material.color = applyBasicColour;
								garageSelectionPremiumObject.transform.Find("wheelR").transform.Find("carwheel").transform.Find("RearWheel").renderer.material.color = applyBasicColour;
						} else {
								garageSelectionPremiumObject.transform.Find("wheelF").transform.Find("carwheel").transform.Find("FrontWheel").renderer.material = userMaterial;
								garageSelectionPremiumObject.transform.Find("wheelR").transform.Find("carwheel").transform.Find("RearWheel").renderer.material = userMaterial;
						}
				} else if (currentVehicle == 19) {
						garageSelectionPremiumObject.transform.Find("Renderer").renderer.material = userMaterial;
						garageSelectionPremiumObject.transform.Find("Spoiler").transform.Find("Cube").renderer.material = userMaterial;
				} else if (currentVehicle == 20) {
						garageSelectionPremiumObject.transform.Find("Renderer").renderer.material = userMaterial;
				} else if (currentVehicle == 21) {
				} else if (currentVehicle == 22) {
						garageSelectionPremiumObject.transform.Find("Renderer").renderer.material = userMaterial;
				}
				// Runs after the material step so the tint lands on the newly assigned base
				// material rather than being replaced by it.
				if (applyBaseColour) {
						ApplyPremiumGarageColourBasic(garageSelectionPremiumObject, basicColour, currentVehicle);
				}
				// Refreshes the vehicle the player currently drives so it shows any change.
				ControlScript.Instance.ShowCurrentVehicle(null, false);
		}

		/// <summary>
		/// Applies a flat colour to the parts that ApplyPremiumGarageColour gave a base material.
		/// It uses the same vehicle numbers and child paths, so the two methods must be changed
		/// together. Vehicle 21 has no paintable part in either method.
		/// </summary>
		public void ApplyPremiumGarageColourBasic(GameObject targetVehicle, Color basicColour, int currentVehicle) {
				if (currentVehicle < 12) {
						targetVehicle.transform.Find("Renderer").renderer.material.color = basicColour;
						if (currentVehicle == 11) { targetVehicle.transform.Find("Turret").transform.Find("Cube").renderer.material.color = basicColour; }
				} else if (currentVehicle == 13) {
						targetVehicle.transform.Find("brakelights").renderer.material.color = Color.red;
						targetVehicle.transform.Find("Model").transform.Find("blinkerleft").renderer.material.color = Color.yellow;
						targetVehicle.transform.Find("Model").transform.Find("blinkerright").renderer.material.color = Color.yellow;
						targetVehicle.transform.Find("Model").transform.Find("body").renderer.materials[0].color = basicColour;
						targetVehicle.transform.Find("Model").transform.Find("exhaust").renderer.material.color = Color.gray;
						targetVehicle.transform.Find("Model").transform.Find("handles").renderer.material.color = Color.gray;
						targetVehicle.transform.Find("Model").transform.Find("headlights").renderer.material.color = Color.white;
						targetVehicle.transform.Find("Model").transform.Find("licenseplate").renderer.material.color = Color.yellow;
						targetVehicle.transform.Find("Model").transform.Find("mirrors").renderer.material.color = Color.cyan;
						targetVehicle.transform.Find("Model").transform.Find("reverselights").renderer.material.color = Color.white;
						targetVehicle.transform.Find("Model").transform.Find("trim").renderer.material.color = Color.gray;
						// A cyan body would hide cyan windows, so the windows switch to white in
						// that case.
						if (basicColour != Color.cyan) {
								targetVehicle.transform.Find("Model").transform.Find("windows").renderer.material.color = Color.cyan;
						} else {
								targetVehicle.transform.Find("Model").transform.Find("windows").renderer.material.color = Color.white;
						}
				} else if (currentVehicle == 14) {
						targetVehicle.transform.Find("frontwingdetail").renderer.material.color = basicColour;
						targetVehicle.transform.Find("body").renderer.material.color = basicColour;
						targetVehicle.transform.Find("mirrors").renderer.material.color = Color.cyan;
						targetVehicle.transform.Find("rearwingsupport").renderer.material.color = basicColour;
						targetVehicle.transform.Find("grille").renderer.material.color = Color.black;
						targetVehicle.transform.Find("steeringwheel").renderer.material.color = Color.black;
						targetVehicle.transform.Find("detail").renderer.material.color = Color.black;
				} else if (currentVehicle == 16) {
						if (targetVehicle.transform.Find("CorvetteCR7").transform.Find("Body")) {
								targetVehicle.transform.Find("CorvetteCR7").transform.Find("Body").renderer.material.color = basicColour;
								targetVehicle.transform.Find("CorvetteCR7").transform.Find("Windows").renderer.materials[2].color = basicColour;
						}
				} else if (currentVehicle == 17) {
						targetVehicle.transform.Find("CarBody").renderer.material.color = basicColour;
				} else if (currentVehicle == 18) {
						// The bike's rims take the body colour here, unlike the special-finish
						// path, which picks a matching rim tint.
						targetVehicle.transform.Find("Bike").renderer.material.color = basicColour;
						targetVehicle.transform.Find("wheelF").transform.Find("carwheel").transform.Find("FrontWheel").renderer.material.color = basicColour;
						targetVehicle.transform.Find("wheelR").transform.Find("carwheel").transform.Find("RearWheel").renderer.material.color = basicColour;
				} else if (currentVehicle == 19) {
						targetVehicle.transform.Find("Renderer").renderer.material.color = basicColour;
						targetVehicle.transform.Find("Spoiler").transform.Find("Cube").renderer.material.color = basicColour;
				} else if (currentVehicle == 20) {
						targetVehicle.transform.Find("Renderer").renderer.material.color = basicColour;
				} else if (currentVehicle == 21) {
				} else if (currentVehicle == 22) {
						targetVehicle.transform.Find("Renderer").renderer.material.color = basicColour;
				}
		}

		/// <summary>
		/// Saves the name typed in the menu. A name that contains a banned word is replaced by a
		/// random name from NiceNames before it is stored. The "Saved" label appears either way,
		/// and the stored "Username" entry becomes the default name on the next launch.
		/// </summary>
		public void SetUsername () {
				//Check if the username contains anything from BannedWords.cs
				string[] lowerCaseBanList = BannedWords.BannedList;		// We already have a lowercase list ready to check against
				string[] niceNameList = BannedWords.NiceNames;
				bool badName = false;
				for (int x = 0; x < lowerCaseBanList.Length; x++) {
						if (nameInput.value.ToLower().Contains(lowerCaseBanList[x])) {
								badName = true;
						}
				}
				savedLabel.SetActive(true);
				if (!badName) {
						PhotonNetwork.playerName = nameInput.value;
						PlayerPrefs.SetString("Username", PhotonNetwork.playerName);
				} else {
						nameInput.value = niceNameList[Random.Range(0, niceNameList.Length)];
						PhotonNetwork.playerName = nameInput.value;
						PlayerPrefs.SetString("Username", PhotonNetwork.playerName);
				}
				lobbyNameLabel.text = PhotonNetwork.playerName;
		}
		
		/// <summary>
		/// Completes the first-login flow, then opens the landing panel and grants the daily login
		/// that LoginFLATUI held back for a "Guest" player.
		/// </summary>
		public void SetInitialUsername () {
				SetInitialUsernameQuickPlay();
				ControlScript.Instance.LandingPanel.SetActive(true);
				CurrencyManager.Instance.DailyLogin();
		}
		
		/// <summary>
		/// Applies the first chosen name with the same banned-word check as SetUsername. It also
		/// copies the name into nameInput so later logins read it, and sets "InitialLogin" to 1 so
		/// the first-login panel does not come back. It does not open the landing panel or grant
		/// the daily login.
		/// </summary>
		public void SetInitialUsernameQuickPlay () {
				//Check if the username contains anything from BannedWords.cs
				string[] lowerCaseBanList = BannedWords.BannedList;		// We already have a lowercase list ready to check against
				string[] niceNameList = BannedWords.NiceNames;
				bool badName = false;
				for (int x = 0; x < lowerCaseBanList.Length; x++) {
						if (initialNameInput.value.ToLower().Contains(lowerCaseBanList[x])) {
								badName = true;
						}
				}
				if (!badName) {
						PhotonNetwork.playerName = initialNameInput.value;
						PlayerPrefs.SetString("Username", PhotonNetwork.playerName);
				} else {
						initialNameInput.value = niceNameList[Random.Range(0, niceNameList.Length)];
						PhotonNetwork.playerName = initialNameInput.value;
						PlayerPrefs.SetString("Username", PhotonNetwork.playerName);
						
				}
				nameInput.value = initialNameInput.value;
				lobbyNameLabel.text = PhotonNetwork.playerName;
				PlayerPrefs.SetInt("InitialLogin", 1);
				ControlScript.Instance.FirstLoginPanel.SetActive(false);
		}
	

		/// <summary>
		/// Takes the player name from the login popup's input, falling back to the field's default
		/// text when it is empty. It does nothing if the login error is showing, and it does not
		/// connect.
		/// </summary>
		void LoginButton () {
				if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginError").gameObject.activeSelf) {
						Debug.LogError("Ermigerd");
						return;
				}
				PhotonNetwork.playerName = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginPopup").transform.Find("UsernameInput").transform.Find("Label").gameObject.GetComponent<UIInput>().value;
				if (PhotonNetwork.playerName == string.Empty) {
						PhotonNetwork.playerName = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginPopup").transform.Find("UsernameInput").transform.Find("Label").gameObject.GetComponent<UIInput>().defaultText;
				}
		}

		/// <summary>
		/// Each of these three entry points hides the room browser, shows the loading panel and
		/// sets loadingTimeout to 0. Photon's joined or failed callbacks set it back to -1; if none
		/// arrives within about 5 seconds, Update shows a 408 timeout.
		/// </summary>
		public void NewGame() {
				panelMultiplayer.SetActive(false);
				panelLoading.SetActive(true);
				loadingText.text = "Creating\nSession";
				loadingTimeout = 0;
				// The room is named after the player, for example "Sam's game". A clash with a
				// room of that name goes to OnPhotonCreateRoomFailed.
				PhotonNetwork.CreateRoom(PhotonNetwork.playerName + "'s game", roomOptions, TypedLobby.Default);
		}

		public void JoinExisting(string gameName) {
				panelMultiplayer.SetActive(false);
				panelLoading.SetActive(true);
				loadingText.text = "Joining\nSession";
				loadingTimeout = 0;
				PhotonNetwork.JoinRoom(gameName);
		}

		public void JoinRandomGame() {
				panelMultiplayer.SetActive(false);
				panelLoading.SetActive(true);
				loadingText.text = "Joining\nSession";
				loadingTimeout = 0;
				// When no room has space, OnPhotonRandomJoinFailed creates a room instead.
				// loadingTimeout keeps running across both steps.
				PhotonNetwork.JoinRandomRoom();
		}

		/// <summary>
		/// codeAndMsg holds the Photon error code, a boxed short, and a message. For error code
		/// 32766 the room is created again under a name with a random suffix from 0 to 9999
		/// appended, for example "Sam's game4821", at most five times. Any other code, or a sixth
		/// failure, stops the watchdog and shows the error popup.
		/// </summary>
		public void OnPhotonCreateRoomFailed(object[] codeAndMsg) {
				Debug.Log("Code&Msg: " + codeAndMsg.Length);
				Debug.Log("Failed to create room. Error code: " + codeAndMsg[0]);
				Debug.Log("Failed to create room. " + codeAndMsg[1]);
				Debug.Log("Error object: " + codeAndMsg[0].GetType());
				/* Concurrency failure */
				if ((short)codeAndMsg[0] == 32766 && createRoomFail < 5) {
						PhotonNetwork.CreateRoom(PhotonNetwork.playerName + "'s game" + Random.Range(0, 10000), roomOptions, TypedLobby.Default);
						createRoomFail++;
						return;
				}
				loadingTimeout = -1;
				UILabel errorCodeLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorCode").gameObject.GetComponent<UILabel>();
				UILabel errorMsgLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorMessage").gameObject.GetComponent<UILabel>();
				errorCodeLabel.text = "Error: " + codeAndMsg[0];
				errorMsgLabel.text = "Failed to create room. " + codeAndMsg[1];
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(false);
				panelLoading.SetActive(false);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").gameObject.SetActive(true);
		}

		/// <summary>
		/// Stops the watchdog and reports the failed join in the error popup. No retry is made.
		/// </summary>
		public void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
				Debug.Log("Failed to join room. Error code: " + codeAndMsg[0]);
				Debug.Log("Failed to join room. " + codeAndMsg[1]);
				loadingTimeout = -1;
				UILabel errorCodeLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorCode").gameObject.GetComponent<UILabel>();
				UILabel errorMsgLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorMessage").gameObject.GetComponent<UILabel>();
				errorCodeLabel.text = "Error: " + codeAndMsg[0];
				errorMsgLabel.text = "Failed to join room. " + codeAndMsg[1];
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(false);
				panelLoading.SetActive(false);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").gameObject.SetActive(true);
		}

		/// <summary>
		/// Closes the error popup and lets the room list refresh on the next frame. The "Error:
		/// 408" text is the one Update's loading watchdog writes. After that timeout the client
		/// disconnects and reloads the current scene; any other error returns to the online main
		/// panel.
		/// </summary>
		public void CloseErrorPopup() {
				createRoomFail = 0;
				lobbyRefreshTimer = 0f;
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").gameObject.SetActive(false);
				//If we've disconnected, we need to restart the game
				UILabel errorCodeLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorCode").gameObject.GetComponent<UILabel>();
				if (errorCodeLabel.text == "Error: 408") {
						PhotonNetwork.Disconnect();
						GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(true);
						loadingText.text = "Loading";
						Application.LoadLevel(Application.loadedLevel);
				} else {
						ControlScript.Instance.OnlineMainPanel.SetActive(true);
				}
		}
		/// <summary>
		/// Photon calls this when this client enters a room, whether it created or joined it. It
		/// switches into multiplayer, hides single-player props, clears score and zombie flags, and
		/// shows "Waiting for players". The first name and zombie refresh is scheduled two seconds
		/// later.
		/// </summary>
		void OnJoinedRoom() {
				Debug.Log ("Joined Room: " + PhotonNetwork.room.name);
				panelLoading.SetActive(false);
				FlatUI.gameObject.SetActive(false);
				loadingText.text = "Loading";

				if (!ControlScript.Instance.multiPlayer) {
						ControlScript.Instance.startMultiPlayer();
				}

				if (!PhotonControl.activeSelf) {
						PhotonControl.SetActive(true);
				}
				updateNames = true;
				nameUpdateTimer = 2f;
				updateZombies = true;
				updateZombiesTimer = 2f;
				createRoomFail = 0;
				loadingTimeout = -1;
				GameObject.Find("StandardPickups").gameObject.SetActive(false);
				GameObject.Find("Ballpit").gameObject.transform.Find("Balls").gameObject.SetActive(false);
				GameObject.Find("Cones").gameObject.SetActive(false);
				playerCoins = 0;
				PhotonNetwork.player.SetScore(0);
				hostZombie = false;
				// A newcomer starts flagged as a zombie, in both the local flag and the
				// "InfectedStatus" property. SetNextGameMode and SetNextGameModeTimerLate set
				// "Zombie" back to "Survivor" when a preview begins.
				taggedZombie = true;
				zombiesWin = false;
				ExitGames.Client.Photon.Hashtable playerInfect = new ExitGames.Client.Photon.Hashtable();
				playerInfect.Add("InfectedStatus", "Zombie");
				// "PlayerLevel" is read by every client when it builds this player's nameplate.
				playerInfect.Add("PlayerLevel", PlayerLevel.Instance.playerLevel);
				PhotonNetwork.player.SetCustomProperties(playerInfect);
				countdownText.gameObject.SetActive(true);
				countdownText.text = "Waiting for players";
				countdownText.color = Color.white;
				modeTipText.text = string.Empty;
				countdownTimerText.text = string.Empty;
				startingInText.text = string.Empty;
				goLabel.gameObject.SetActive(false);

				// A master that is alone resets to free roam. A master joining with others present
				// keeps gameMode, which the name refresh then broadcasts.
				if (PhotonNetwork.isMasterClient) {
						Debug.Log("We are Master");
						if (PhotonNetwork.playerList.Length < 2) {
								Debug.Log("Going to Free Roam");
								gameMode = freeRoamMode;
								AchievementTriggerManager.Instance.CurrentMode = AchievementTriggerManager.Modes.FreeRoam;
								AchievementTriggerManager.Instance.ResetTrackers();
								AchievementTriggerManager.Instance.GameWon = false;
								AchievementTriggerManager.Instance.SurvivorWin = false;
								AchievementTriggerManager.Instance.PodiumFinish = false;
						}
						repairTires = true;
						if (DebugInfo) {
								GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").transform.Find("PhotonStartButton").gameObject.SetActive(true);						
						}
				} else {
						GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").transform.Find("PhotonStartButton").gameObject.SetActive(false);
				}

				// Players without either premium flag get an interstitial ad loaded on each room
				// join.
				if (!ControlScript.Instance.premiumVersion && !ControlScript.Instance.unlockedPremiumVersion) {
						AdmobAd.Instance().LoadInterstitialAd(true);
				}
		}

		/// <summary>
		/// Clears the saved best region, then disconnects before connecting again, so the next
		/// connection measures the regions afresh.
		/// </summary>
		public void RefreshServer() {
				PhotonHandler.BestRegionCodeInPreferences = CloudRegionCode.none; // This way we make the Photon Framework use PlayerPrefs to best ping to a server
				PhotonNetwork.Disconnect();
				PhotonNetwork.ConnectToBestCloudServer(versionNumber);
		}

		/// <summary>
		/// Runs on every client when someone leaves, but only the master changes the game. With
		/// fewer than two players and no results screen it tears the round down to free roam. With
		/// more players during infection it recounts statuses and may end the round.
		/// </summary>
		void OnPhotonPlayerDisconnected (PhotonPlayer player) {
				if (PhotonNetwork.isMasterClient) {
						Debug.Log("We are Master");
						flagObject = GameObject.FindGameObjectWithTag("Flag");
						if (DebugInfo) {
								GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").transform.Find("PhotonStartButton").gameObject.SetActive(true);						
						}
						// Destroys the master's networked coins, flag, plane and crate, and clears
						// this player's score and zombie state. It also cancels any preview by
						// setting nextGameModeTimer to 0 and nextGameMode to free roam, so Update
						// does not switch to a mode with one player.
						if (PhotonNetwork.playerList.Length < 2 && !resultsScreen) {
								GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeTimerLabel").gameObject.SetActive(false);
								countdownText.gameObject.SetActive(true);
								countdownText.text = "Waiting for players";
								countdownText.color = Color.white;
								modeTipText.text = string.Empty;
								countdownTimerText.text = string.Empty;
								startingInText.text = string.Empty;
								goLabel.gameObject.SetActive(false);
								if (gameMode == coinMode) {
										GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
										foreach (GameObject coin in coins) {
												PhotonNetwork.Destroy(coin);
										}
								}
								if (gameMode == flagMode && flagObject != null) {
										PhotonNetwork.Destroy(flagObject);
								}
								Debug.Log("Going to Free Roam");
								gameMode = freeRoamMode;
								AchievementTriggerManager.Instance.CurrentMode = AchievementTriggerManager.Modes.FreeRoam;
								AchievementTriggerManager.Instance.GameWon = false;
								AchievementTriggerManager.Instance.PodiumFinish = false;
								AchievementTriggerManager.Instance.SurvivorWin = false;
								AchievementTriggerManager.Instance.ResetTrackers();
								playerCoins = 0;
								PhotonNetwork.player.SetScore(0);
								hostZombie = false;
								taggedZombie = false;
								playersTaggedByUs = 0;
								ExitGames.Client.Photon.Hashtable playerInfectSelf = new ExitGames.Client.Photon.Hashtable();
								playerInfectSelf.Add("InfectedStatus", "Survivor");
								PhotonNetwork.player.SetCustomProperties(playerInfectSelf);
								RemoveZombieEffects();
								nextGameModeTimer = 0f;
								nextGameMode = freeRoamMode;
								modeText.text = "Game Mode: FreeRoam";
								pControl.SetGameMode(gameMode);
								goLabel.gameObject.SetActive(false);
								repairTires = true;
								// Removing bonus drop
								GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").gameObject.SetActive(false);
								if (BonusPlane != null) {
										PhotonNetwork.Destroy(BonusPlane);
								}
								if (BonusDropCrate != null) {
										PhotonNetwork.Destroy(BonusDropCrate);
								}
						} else {
								//Handle Infection Mode Ending
								if (!resultsScreen && gameMode == infectionMode) {
										// Counts players from their "InfectedStatus" property.
										// Only "Survivor" counts as a survivor, so "Zombie" and
										// "HostZombie" both count as zombies. For example, with
										// three players left who are all zombies, zombiesWin
										// becomes true and the round ends on the next frame.
										int survivorCounter = 0;
										int zombieCounter = 0;
										for (int x = 0; x < PhotonNetwork.playerList.Length; x++) {
												if (PhotonNetwork.playerList[x].customProperties["InfectedStatus"].ToString() == "Survivor") {
														survivorCounter++;
												} else {
														zombieCounter++;
												}
										}
										if (zombieCounter == 0) { //Survivors win
												zombiesWin = false;
												modeTimer = -1f; //setting this to -1 means that the EndCurrentGame() for the Master client will run
										} else if (survivorCounter == 0) { //Zombies win
												zombiesWin = true;
												modeTimer = -1f; //setting this to -1 means that the EndCurrentGame() for the Master client will run
										}
								}
						}
				}
				// Shows the leave message on every client for 5 seconds; Update hides it
				// afterwards.
				playerUpdateLabel.enabled = true;
				playerUpdateTimer = 5;
				playerUpdateLabel.text = "Player - " + player.name + " left";
		}

		/// <summary>
		/// Runs on every client. It schedules a nameplate and zombie refresh two seconds later. On
		/// the master that refresh also resends mode, map and timers, which brings the newcomer up
		/// to date.
		/// </summary>
		void OnPhotonPlayerConnected (PhotonPlayer player) {
				updateNames = true;
				nameUpdateTimer = 2f;
				updateZombies = true;
				updateZombiesTimer = 2f;
				playerUpdateLabel.enabled = true;
				playerUpdateTimer = 5;
				playerUpdateLabel.text = "Player - " + player.name + " joined";
		}

		/// <summary>
		/// Per-frame driver. The blocks below handle, in order: connection state in the menus, the
		/// lobby list, the loading watchdog, nameplates and state resends, the zombie scan, tag
		/// label, map fade, preview countdown, coin waves, target arrow, flag respawn, round clock,
		/// round end, results, join/leave message and the "Go!" fade.
		/// </summary>
		void Update () {
				// The connectingIcon check makes this block run once each time the lobby is
				// reached, because it hides the icon. LoginFLATUI is called from here.
				if (PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby) {
						connectionStatusText.text = "Connected";
						if (connectingIcon.activeSelf) {
								connectingIcon.SetActive(false);
								connectionStatusText.gameObject.SetActive(false);
								quickPlayButton.SetActive(true);
								customPlayButton.SetActive(true);
								shopUnavailable.SetActive(false);
								shopAvailable.SetActive(true);
								ControlScript.Instance.RefreshIAPStore();
								garageUnavailable.SetActive(false);
								garageAvailable.SetActive(true);
								premiumGarageAvailable.SetActive(true);
								premiumGarageUnavailable.SetActive(false);

								LoginFLATUI();
								loadingAnimation.wrapMode = WrapMode.Once;
						}
				} else if (PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated) {
						connectionStatusText.text = "not connected";
						loadingAnimation.wrapMode = WrapMode.Once;
						loadingAnimation.Stop();
						connectingIcon.SetActive(true);
						connectionStatusText.gameObject.SetActive(true);
						quickPlayButton.SetActive(false);
						customPlayButton.SetActive(false);
						ControlScript.Instance.OnlineMainPanel.SetActive(false);
						ControlScript.Instance.LandingPanel.SetActive(true);
						shopUnavailable.SetActive(true);
						shopAvailable.SetActive(false);
						garageUnavailable.SetActive(true);
						garageAvailable.SetActive(false);
						premiumGarageAvailable.SetActive(false);
						premiumGarageUnavailable.SetActive(true);
				} else if (PhotonNetwork.connectionStateDetailed != PeerState.Joining
				           && PhotonNetwork.connectionStateDetailed != PeerState.Joined
				           && PhotonNetwork.connectionStateDetailed != PeerState.ConnectingToGameserver
				           && PhotonNetwork.connectionStateDetailed != PeerState.ConnectedToGameserver
				           && PhotonNetwork.connectionStateDetailed != PeerState.Authenticating
				           && PhotonNetwork.connectionStateDetailed != PeerState.ConnectingToGameserver) {
						connectionStatusText.text = PhotonNetwork.connectionStateDetailed.ToString();
						connectingIcon.SetActive(true);
						connectionStatusText.gameObject.SetActive(true);
						quickPlayButton.SetActive(false);
						customPlayButton.SetActive(false);
						ControlScript.Instance.OnlineMainPanel.SetActive(false);
						ControlScript.Instance.LandingPanel.SetActive(true);
						shopUnavailable.SetActive(true);
						shopAvailable.SetActive(false);
						garageUnavailable.SetActive(true);
						garageAvailable.SetActive(false);
						premiumGarageAvailable.SetActive(false);
						premiumGarageUnavailable.SetActive(true);
						loadingAnimation.Play();
						loadingAnimation.wrapMode = WrapMode.PingPong;
				}
				// While the online panel is open, every 10 seconds the join buttons are destroyed
				// and rebuilt from Photon's room list. Full rooms get no button, so a room with 6
				// of 6 players does not appear.
				if (ControlScript.Instance.OnlineMainPanel.activeSelf) {
						if (lobbyRefreshTimer > 0) {
								lobbyRefreshTimer -= Time.deltaTime;
						} else {
								lobbyRefreshTimer = lobbyRefreshReset;
								GameObject[] joinButtons = GameObject.FindGameObjectsWithTag("JoinGameButton");
								foreach (GameObject joinButton in joinButtons) {
										GameObject.Destroy(joinButton);
								}
								UIGrid aGrid = GameObject.FindGameObjectWithTag("UIGrid").GetComponent<UIGrid>();
								playersOnlineLabel.text = PhotonNetwork.countOfPlayers.ToString();
								RoomInfo[] rooms = PhotonNetwork.GetRoomList();
				
								foreach (RoomInfo game in rooms) {
										Debug.Log("Games running: " + game.name);
										if (game.playerCount != game.maxPlayers) {
												//Instantiate our join game button
												GameObject newJoinButton = Instantiate(Resources.Load("JoinGameButton", typeof(GameObject)), new Vector3(0, 0, 0), new Quaternion()) as GameObject;
												newJoinButton.transform.parent = GameObject.FindGameObjectWithTag("UIGrid").transform;
												newJoinButton.transform.localScale = new Vector3(1f, 1f, 1f);
												
												newJoinButton.transform.position = new Vector3(0, 0, 0.55f);
												
												UILabel gameName = newJoinButton.transform.Find("GameName").gameObject.GetComponent<UILabel>();
												
												UILabel gamePlayerCount = newJoinButton.transform.Find("PlayerCount").gameObject.GetComponent<UILabel>();
												gameName.text = game.name;
												
												gamePlayerCount.text = "Players: " + game.playerCount + "/" + game.maxPlayers;
												
												aGrid.RepositionNow();
												
										}
								}
						}
				}
				// The timer counts up while loading. Past 5 seconds it shows "Error: 408", which
				// CloseErrorPopup treats as a lost connection.
				if (loadingTimeout >= 0) {
						if (loadingTimeout > 5) {
								loadingTimeout = -1;
								UILabel errorCodeLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorCode").gameObject.GetComponent<UILabel>();
								UILabel errorMsgLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorMessage").gameObject.GetComponent<UILabel>();
								errorCodeLabel.text = "Error: 408";
								errorMsgLabel.text = "Connection timed out.";
								GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(false);
								GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").gameObject.SetActive(true);
						} else {
								loadingTimeout += Time.deltaTime;
						}
				}
				// After the delay, this names every other car with owner name and level, then
				// broadcasts this player's colour. On the master it also resends mode, map and
				// round clock, and starts a new round cycle once two or more players are in free
				// roam.
				if (updateNames) {
						//Update the floating names of the other players, then send the local colour to them
						if (nameUpdateTimer > 0) {
								nameUpdateTimer -= Time.deltaTime;
						} else {
								gos = GameObject.FindGameObjectsWithTag("EnemyCar");
								foreach (GameObject go in gos) {
										if (go != null) {
												if (go.transform.FindChild("Info") != null) {
														playerName = go.transform.Find("Info").transform.Find("Text").GetComponent<TextMesh>();
														pv = go.GetComponent<PhotonView>();
														playerName.text = pv.owner.name + " [Lv" + pv.owner.customProperties["PlayerLevel"] + "]";
												}
										}
								}
								updateNames = false;
								//Send the local colour
								string vehicleColour = "White";
								// The colour travels as a name. The vehicle colour is compared
								// against the eleven presets, anything else is sent as "White",
								// and vehicles that use a newer material send their stored colour
								// name instead.
								if (ControlScript.vehicleColour == Color.black) {vehicleColour= "Black";}
								if (ControlScript.vehicleColour == Color.blue) {vehicleColour= "Blue";}
								if (ControlScript.vehicleColour == Color.cyan) {vehicleColour= "Cyan";}
								if (ControlScript.vehicleColour == Color.gray) {vehicleColour= "Gray";}
								if (ControlScript.vehicleColour == Color.green) {vehicleColour= "Green";}
								if (ControlScript.vehicleColour == Color.magenta) {vehicleColour= "Magenta";}
								if (ControlScript.vehicleColour == new Color(1.00f, 0.5f, 0f)) {vehicleColour= "Orange";}
								if (ControlScript.vehicleColour == new Color(0.6f, 0.2f, 0.9f)) {vehicleColour= "Purple";}
								if (ControlScript.vehicleColour == Color.red) {vehicleColour= "Red";}
								if (ControlScript.vehicleColour == Color.yellow) {vehicleColour= "Yellow";}
								if (OnlineVehicleManager.Instance.UsingNewMaterial(ControlScript.Instance.vehicleName.text)) {
										vehicleColour = OnlineVehicleManager.Instance.GetColour(ControlScript.Instance.vehicleName.text);
								}
								object[] colourPlayerID = new object[] { PhotonNetwork.player.ID, vehicleColour };
								// Buffered RPCs are stored by the room server and replayed to
								// players who join later, so newcomers still see this car's
								// colour.
								ScenePhotonView.RPC("CheckColour", PhotonTargets.OthersBuffered, colourPlayerID);
								if (PhotonNetwork.isMasterClient) {
										if (!resultsScreen) {
												ScenePhotonView.RPC("SetGameMode", PhotonTargets.All, new object[] { gameMode });
												ScenePhotonView.RPC("SetMap", PhotonTargets.All, new object[] { nextMapNum });
										}
										if (gameMode != freeRoamMode) {
												ScenePhotonView.RPC("SyncModeTimer", PhotonTargets.All, new object[] { modeTimer });
										}
										//Start a new game
										if (gameMode == freeRoamMode && PhotonNetwork.playerList.Length >= 2 && nextGameMode == gameMode) {
												NewGameMode();
												ScenePhotonView.RPC("SetNextGameMode", PhotonTargets.All, new object[] { nextGameMode, nextMapNum }); //Next game mode is set, preview is started
												Debug.Log("Starting " + nextGameMode + " from " + gameMode);
										} else if (gameMode == freeRoamMode && PhotonNetwork.playerList.Length >= 2 && nextGameMode != gameMode) {
												ScenePhotonView.RPC("SetNextGameModeLate", PhotonTargets.All, new object[] { nextGameMode, nextMapNum }); //Next game mode is set for late clients, preview won't start as it would have for on-time clients
												ScenePhotonView.RPC("SetNextGameModeTimerLate", PhotonTargets.All, new object[] { nextGameModeTimer }); //Sync late client's preview duration to on-time clients
										}
								}
						}
				}
				// Only runs when infection is running or is next. It turns on the zombie effect
				// for every infected car, including this player's own, and counts survivors. With
				// none left the master ends the round. Effects are only switched on here;
				// RemoveZombieEffects switches them off.
				if (updateZombies && (gameMode == infectionMode || nextGameMode == infectionMode)) {
						//Check to see if any other player has the zombie status
						if (updateZombiesTimer > 0) {
								updateZombiesTimer -= Time.deltaTime;
						} else {
								updateZombiesTimer = 0;
								updateZombies = false;
								int survivorCounter = 0;
								gos = GameObject.FindGameObjectsWithTag("EnemyCar");
								foreach (GameObject go in gos) {
										if (go != null) {
												pv = go.GetComponent<PhotonView>();
												Debug.Log("Player: " + pv.owner.name + " status is: " + pv.owner.customProperties["InfectedStatus"]);
												if (pv.owner.customProperties["InfectedStatus"].ToString() == "Zombie" || pv.owner.customProperties["InfectedStatus"].ToString() == "HostZombie") {
														go.transform.Find("ZombieEffect").gameObject.SetActive(true);
														Debug.Log("Zombie effect activated because someone else is a zombie");
												} else {
														survivorCounter++;
												}
										}
								}
								GameObject playerCar = GameObject.FindGameObjectWithTag("PlayerCar");
								if (hostZombie || taggedZombie) {
										playerCar.transform.Find("ZombieEffect").gameObject.SetActive(true);
										Debug.Log("Zombie effect activated because you are a zombie");
								} else {
										survivorCounter++;
								}
								//Check if any survivors are still left, if there are, we continue, if no survivors left then zombies win
								if (survivorCounter == 0) { //Zombies win
										zombiesWin = true;
										if (PhotonNetwork.isMasterClient) {
												modeTimer = -1f;
										}
								}
						}
				}
				// Hides the tag label once its countdown goes below zero.
				if (tagLabelTimer > 0) {
						tagLabelTimer -= Time.deltaTime;
				} else if (tagLabelTimer < 0) {
						tagLabelTimer = 0;
						tagLabelObject.SetActive(false);
				}
				//Switch Map Timer - Fade out
				if (switchMapTimer > 0) {
						switchMapTimer -= Time.deltaTime;
						if (switchMapTimer < 1.5f && gameMap != nextMap) {
								ChangeMap(nextMapNum);
						}
				} else {
						GameObject.FindGameObjectWithTag("NGUI").transform.Find("SwitchingStage").gameObject.SetActive(false);
						switchMapTimer = 0;
				}
				// While the overlay is showing it also counts the fade down, and at zero calls
				// ChangeMap, which does nothing once gameMap already equals nextMap.
				if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("SwitchingStage").gameObject.activeSelf) {
						if (switchMapTimer > 0) {
								switchMapTimer -= Time.deltaTime;
						} else {
								switchMapTimer = 0;
								ChangeMap(nextMapNum);
						}
				}
				//Next Mode Timer
				if (nextGameModeTimer > 0) {
						nextGameModeTimer -= Time.deltaTime;
						countdownText.text = "New Mode: " + nextGameMode;
						countdownTimerText.text = nextGameModeTimer.ToString("n0");
				} else if (gameMode != nextGameMode && PhotonNetwork.isMasterClient) {
						Debug.Log("gameMode switching to nextGameMode: " + nextGameMode);
						gameMode = nextGameMode;
						ScenePhotonView.RPC("SetGameMode", PhotonTargets.All, new object[] { gameMode });
						if (gameMode == coinMode) {
								SetupCoinMode();
						} else if (gameMode == infectionMode) {
								SetupInfectionMode();
						} else if (gameMode == flagMode) {
								SetupFlagMode();
						}
				}
				if (gameMode != freeRoamMode) {
						if (gameMode == coinMode) {
								// Every 5 seconds the master drops a wave of six coins (three
								// bronze, two silver, one gold) and shares what is left of the
								// budget. Each map budget is a multiple of six, so 54 coins means
								// nine waves and the budget ends at exactly 0.
								if (PhotonNetwork.isMasterClient && spawningCoins > 0) {
										if (coinTimer > 0) {
												coinTimer -= Time.deltaTime;
										} else {
												coinTimer = 5f;
												GameObject coin;
												for (int x = 0; x < 3; x++) {
														coin = PhotonNetwork.InstantiateSceneObject("BronzeCoin", RandomCoinPos(), Quaternion.Euler(90, 0, 0), 0, null);
												}
												for (int x = 0; x < 2; x++) {
														coin = PhotonNetwork.InstantiateSceneObject("SilverCoin", RandomCoinPos(), Quaternion.Euler(90, 0, 0), 0, null);
												}
												coin = PhotonNetwork.InstantiateSceneObject("GoldCoin", RandomCoinPos(), Quaternion.Euler(90, 0, 0), 0, null);
												spawningCoins -= 6;
												ScenePhotonView.RPC("UpdateSpawningCoins", PhotonTargets.All, new object[] { spawningCoins });
										}
								}
						}
						//Basically if we're a zombie, locate the nearest survivor and point at them
						if (gameMode == infectionMode) {
								// Every 2 seconds a zombie points its arrow at the nearest car
								// whose owner is "Survivor". If none is found the arrow is hidden
								// and the next search waits 10 seconds.
								if (taggedZombie || hostZombie) {
										if (zombieTargetTimer >= 0) {
												zombieTargetTimer -= Time.deltaTime;
										} else {
												if (!targetArrowObject.activeSelf) {
														targetArrowObject.SetActive(true);
												}
												GameObject nearestTarget = null;
												GameObject player = GameObject.FindGameObjectWithTag("PlayerCar");
												zombieTargetTimer = 2f;
												gos = GameObject.FindGameObjectsWithTag("EnemyCar");
												foreach (GameObject go in gos) {
														if (go != null) {
																pv = go.GetComponent<PhotonView>();
																if (pv != null && pv.owner.customProperties["InfectedStatus"].ToString() == "Survivor") {
																		if (nearestTarget == null) {
																				nearestTarget = go;
																		} else if (Vector3.Distance(player.transform.position, go.transform.position) < Vector3.Distance(player.transform.position, nearestTarget.transform.position)) {
																				nearestTarget = go;
																		}
																}
														}
												}
												if (TargetArrow.Instance != null) {
														if (nearestTarget != null) {
																TargetArrow.Instance.targetObject = nearestTarget;
														} else {
																targetArrowObject.SetActive(false);
																zombieTargetTimer = 10f;
														}
												}
										}
								}
						}
						//Check if there's still a flag on the scene, if there isn't then make one
						if (gameMode == flagMode) {
								// A destroyed flag compares equal to null in Unity, so after the
								// flag is destroyed the master spawns a new one on the next frame
								// while the round clock is running.
								if (PhotonNetwork.isMasterClient && flagObject == null && modeTimer > 0) {
										flagObject = PhotonNetwork.InstantiateSceneObject("PhotonFlag", new Vector3(0, -50, 0), Quaternion.Euler(0, 0, 0), 0, null);
								}
						}
						//Mode Timer
						if (modeTimer > 0) {
								// Minutes and seconds are taken before the decrement, so 125.7
								// seconds reads "2:05".
								int mins = Mathf.FloorToInt(modeTimer / 60);
								int seconds = Mathf.FloorToInt(modeTimer - mins * 60);
								string modeTimerDisplay = string.Format("{0:0}:{1:00}", mins, seconds);
								modeTimer -= Time.deltaTime;
								modeTimerText.text = "Time Left: " + modeTimerDisplay;
								// Launches the cargo plane once per armed round, on the first
								// frame with under 100 seconds left.
								if (modeTimer < 100 && BonusDrop) {
										BonusDrop = false;
										BonusPlane = PhotonNetwork.Instantiate("CargoPlane", new Vector3(-200, 0), new Quaternion(), 0);
								}
								// In the last 5.5 seconds the go label shows the rounded seconds
								// left instead of "Go!", so the fade-out below leaves it alone.
								if (modeTimer <= 5.5f) {
										if (!goLabel.gameObject.activeSelf) {
												goLabel.gameObject.SetActive(true);
												goLabel.alpha = 1;
										}
										goLabel.text = modeTimer.ToString("n0");
								}
						}
				}
				// The master sends this every frame while modeTimer is negative. EndCurrentGame
				// sets modeTimer to 0, which stops it.
				if (modeTimer < 0 && PhotonNetwork.isMasterClient) {
						ScenePhotonView.RPC("EndCurrentGame", PhotonTargets.All, new object[] { zombiesWin });
				}
				//Results Screen
				if (resultsDelay > 0) {
						resultsDelay -= Time.deltaTime;
				} else if (resultsDelay < 0) {
						resultsDelay = 0;
						goLabel.gameObject.SetActive(false);
						NewResultScreen.SetActive(true);
						ResultsManager.Instance.NewResultsScreen(gameMode, zombiesWin, hostZombie, taggedZombie, playersTaggedByUs);
						ControlScript.Instance.DisableMobileControls();
						AchievementTriggerManager.Instance.PlayerCount = PhotonNetwork.playerList.Length; //Primarily for local play verification of victories
						AchievementTriggerManager.Instance.GameModeEnded();
						AnalyticsTracker.Instance.GameModeEnded();
				}
				// The results countdown only runs once the delay has finished. When it runs out,
				// the master sends RemoveResults every frame until resultsScreen is cleared.
				if (resultsTimer > 0 && resultsDelay == 0) {
						resultsTimer -= Time.deltaTime;
						modeTimerText.text = string.Empty;
						resultsTimerLabel.text = "Next\nGame: " + resultsTimer.ToString("0");
				} else if (resultsTimer <= 0 && resultsScreen && PhotonNetwork.isMasterClient) {
						ScenePhotonView.RPC("RemoveResults", PhotonTargets.All, new object[] { });
				}
				//Update Player's Labels
				if (playerUpdateLabel.enabled) {
						if (playerUpdateTimer > 0) {
								playerUpdateTimer -= Time.deltaTime;
						} else {
								playerUpdateTimer = 0;
								playerUpdateLabel.enabled = false;
						}
				}
				// After goTimer expires, a "Go!" label loses 0.02 alpha per frame, so it fades
				// over about fifty frames and is then hidden.
				if (goTimer > 0) {
						goTimer -= Time.deltaTime;
				} else {
						if (goLabel.gameObject.activeSelf) { //Fade out the Go label
								if (goLabel.text == "Go!") {
										if (goLabel.alpha > 0) {
												goLabel.alpha -= 0.02f;
										} else {
												goLabel.gameObject.SetActive(false);
										}
								}
						}
				}
		}

		/// <summary>
		/// Picks a random coin drop point inside the current map's play area. Integer Random.Range
		/// excludes its maximum, so coordinates are whole numbers. Mall and Airport choose between
		/// two areas with even odds, and the Coliseum uses a disc of radius 240 around (826, 684).
		/// An unlisted map gives the origin.
		/// </summary>
		public Vector3 RandomCoinPos () {
				Vector3 randomMap = new Vector3(0, 0, 0); //Just a base value
				if (gameMap == MapSelection.FOGArena) {
						randomMap = new Vector3(Random.Range(-1120, 700), Random.Range(20, 175), Random.Range(-620, 290));
				} else if (gameMap == MapSelection.BlockFort) {
						randomMap = new Vector3(Random.Range(-50, 290), Random.Range(35, 75), Random.Range(515, 875));
				} else if (gameMap == MapSelection.Mall) { //Two plaza areas
						if (Random.Range(0, 2) == 0) {
								randomMap = new Vector3(Random.Range(-625, -315), Random.Range(45, 75), Random.Range(410, 690));
						} else {
								randomMap = new Vector3(Random.Range(-760, -180), Random.Range(45, 75), Random.Range(705, 925));
						}
				} else if (gameMap == MapSelection.Coliseum) {
						Vector2 coliseumSpawn = Random.insideUnitCircle * 240f;
						coliseumSpawn = new Vector2(coliseumSpawn.x + 826f, coliseumSpawn.y + 684f);
						randomMap = new Vector3(coliseumSpawn.x, Random.Range(45, 70), coliseumSpawn.y);
				} else if (gameMap == MapSelection.Airport) {
						if (Random.Range(0, 2) == 0) {
								randomMap = new Vector3(Random.Range(2245, 3750), Random.Range(20, 115), Random.Range(167, 378));
						} else {
								randomMap = new Vector3(Random.Range(2245, 3100), Random.Range(20, 115), Random.Range(163, -605));
						}
				}
				return randomMap;
		}

		/// <summary>
		/// Only the master calls this, when a round cycle starts. It picks the next mode and map,
		/// picks the first zombie for infection, and may arm a bonus drop. The caller then
		/// announces the choices with SetNextGameMode.
		/// </summary>
		private void NewGameMode() {
				nextModeNum = Random.Range(0, numGameModes); //Number of game modes
				if (nextModeNum == 0) {
						nextGameMode = coinMode;
				} else if (nextModeNum == 1) {
						nextGameMode = infectionMode;
				} else if (nextModeNum == 2) {
						nextGameMode = flagMode;
				}
				// lastModeCounter is 2 once the same mode has ended two rounds in a row. Drawing
				// that mode again then forces redraws until another mode comes up, so no mode runs
				// three times in a row. The loop needs at least two modes to finish.
				if (lastModeCounter == 2 && lastMode == nextGameMode) { //Checks the last mode played being played more than 2 times in a row, setting it to another random mode
						while (lastMode == nextGameMode) {
								nextModeNum = Random.Range(0, numGameModes);
								if (nextModeNum == 0) {
										nextGameMode = coinMode;
								} else if (nextModeNum == 1) {
										nextGameMode = infectionMode;
								} else if (nextModeNum == 2) {
										nextGameMode = flagMode;
								}
						}
				}
				nextMapNum = Random.Range(0, System.Enum.GetValues(typeof(MapSelection)).Length);
				
				if (debugMode) { nextGameMode = debugForceMode; }
				if (debugMap) {
						nextMapNum = debugForceMap;
				}
				Debug.Log("Next game mode chosen is: " + nextGameMode);
				// The first zombie can be any player in the room, the master included. Every
				// client receives HostZombie before SetNextGameMode, so hostZombie is already set
				// when the mode tip is chosen.
				if (nextGameMode == infectionMode) {
						int playerPicked = Random.Range(0, PhotonNetwork.playerList.Length);
						Debug.Log("Host Zombie is: " + PhotonNetwork.playerList[playerPicked].name);
						ScenePhotonView.RPC("HostZombie", PhotonTargets.All, new object[] { PhotonNetwork.playerList[playerPicked].ID });
				}
				//Bonus Drop
				int bonusDropChance = Random.Range(1, 3);
				if (bonusDropChance == 2) {
						Debug.Log( "Bonus drop will go this game");
						BonusDrop = true;
				} 
		}
		
		/* RPC's */
		[RPC]
		private void CheckColour (int playerID, string playerColour) {
				// Turns a received colour name back into a car colour. ColourManager is given the
				// name itself, so special finish names also work. A car whose view has no owner
				// ends the whole pass, leaving the cars after it unchecked.
				bool otherColour = false;
				Color vehicleColour = Color.white;
				if (playerColour == "Black") {vehicleColour= Color.black;}
				if (playerColour == "Blue") {vehicleColour= Color.blue;}
				if (playerColour == "Cyan") {vehicleColour= Color.cyan;}
				if (playerColour == "Gray") {vehicleColour= Color.gray;}
				if (playerColour == "Green") {vehicleColour= Color.green;}
				if (playerColour == "Magenta") {vehicleColour= Color.magenta;}
				if (playerColour == "Orange") {vehicleColour= new Color(1.00f, 0.5f, 0f);}
				if (playerColour == "Purple") {vehicleColour= new Color(0.6f, 0.2f, 0.9f);}
				if (playerColour == "Red") {vehicleColour= Color.red;}
				if (playerColour == "Yellow") {vehicleColour= Color.yellow;}
				if (playerColour == "White") {vehicleColour= Color.white;}
				if (playerColour != "Black" && playerColour != "Blue" && playerColour != "Cyan" && playerColour != "Gray" && playerColour != "Green" 
				    && playerColour != "Magenta" && playerColour != "Orange" && playerColour != "Purple" && playerColour != "Red" 
				    && playerColour != "Yellow" && playerColour != "White") {
						otherColour = true;
				}
				gos = GameObject.FindGameObjectsWithTag("EnemyCar");
				foreach (GameObject go in gos) {
						if (go != null) {
								pv = go.GetComponent<PhotonView>();
								if (pv != null) {
										if (pv.owner == null) {
												return;
										}
										// Only the car owned by the sender is recoloured, and its
										// nameplate is rebuilt at the same time.
										if (pv.owner.ID == playerID) {
												ColourManager.Instance.ApplyColour(go, true, playerColour);
												if (go.transform.Find("Info") != null) {
														playerName = go.transform.Find("Info/Text").GetComponent<TextMesh>();
														pv = go.GetComponent<PhotonView>();
														playerName.text = pv.owner.name + " [Lv" + pv.owner.customProperties["PlayerLevel"] + "]";
												}
										}
								}
						}
				}
		}

		[RPC]
		private void RemoveResults () {
				// Runs on every client when results end. It clears zombie state, restores the
				// mobile controls and HUD, and returns to free roam with both gameMode and
				// nextGameMode set to free roam. That way the master's next name refresh starts a
				// fresh cycle once two players are present.
				RemoveZombieEffects();
				SetControlsAlpha(1);
				NewResultScreen.SetActive(false);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerList").gameObject.SetActive(true);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeTimerLabel").gameObject.SetActive(false);
				countdownText.gameObject.SetActive(true);
				hud.gameObject.SetActive(true);
				resultsTimer = 0;
				resultsScreen = false;
				AchievementTriggerManager.Instance.ResultsScreen = false;
				AchievementPopupManager.Instance.PlayPopup();
				Debug.Log("Going to Free Roam");
				gameMode = freeRoamMode; //Turning NextMode into FreeRoam, since that will effectively be what we're setting it to anyway
				nextGameMode = freeRoamMode;
				AchievementTriggerManager.Instance.CurrentMode = AchievementTriggerManager.Modes.FreeRoam;
				AchievementTriggerManager.Instance.GameWon = false;
				AchievementTriggerManager.Instance.PodiumFinish = false;
				AchievementTriggerManager.Instance.SurvivorWin = false;
				AchievementTriggerManager.Instance.ResetTrackers();
				pControl.SetGameMode(gameMode);
				updateNames = true; //To update the Killer counter on player's nameplates
				countdownText.text = "Waiting for players";
				countdownText.color = Color.white;
				modeTipText.text = string.Empty;
				countdownTimerText.text = string.Empty;
				startingInText.text = string.Empty;
				goLabel.gameObject.SetActive(false);
				repairTires = false;
		}

		[RPC]
		private void SetBonusPlane(bool value) {
				// Lets a client set the bonus-drop flag through an RPC.
				BonusDrop = value;
		}

		/// <summary>
		/// Creates the bonus crate as a scene object at the given ground position. Its drop height
		/// depends on the map, and an unlisted map drops it from height 0.
		/// </summary>
		public void SpawnBonusCrate(float x, float z, Quaternion rotation) {
				float y = 0;
				if (gameMap == MapSelection.FOGArena) {
						y = 155;
				} else if (gameMap == MapSelection.BlockFort || gameMap == MapSelection.Mall) {
						y = 80;
				} else if (gameMap == MapSelection.Coliseum) {
						y = 155;
				} else if (gameMap == MapSelection.Airport) {
						y = 135;
				}
				
				BonusDropCrate = PhotonNetwork.InstantiateSceneObject("Crate", new Vector3(x, y, z), rotation, 0, null);
		}

		/// <summary>
		/// Destroys the crate if it still exists, then has every client check whether it missed the
		/// drop.
		/// </summary>
		public void RemoveBonusCrate() {
				if (BonusDropCrate != null) {
						PhotonNetwork.Destroy(BonusDropCrate);
				}
				ScenePhotonView.RPC("CheckCrateMissed", PhotonTargets.All);
		}

		[RPC]
		void CheckCrateMissed() {
				// A reward above zero means this client never collected. CollectedBonusCrate
				// zeroes it, so only players who missed the crate see this message.
				if (BonusDropReward > 0) {
						BonusDropReward = 0;
						GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").gameObject.SetActive(false);
						UILabel output = GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("faderLabel").GetComponent<UILabel>();
						output.text = "You missed the drop!";
						output.gameObject.SetActive(true);
				}
		}

		/// <summary>
		/// Pays the crate reward as credits and an equal amount of EXP, counts the collection and
		/// clears the reward. If the reward was already zero, the uncommon amount of 10 is paid
		/// instead. Every client is then told to shorten the crate's timer.
		/// </summary>
		public void CollectedBonusCrate() {
				if (BonusDropReward == 0) {
						BonusDropReward = BonusDropUncommon; //This displays the result if they have somehow grabbed it right as the timer ran out.
				}
				CurrencyManager.Instance.Deposit(BonusDropReward);
				PlayerLevel.Instance.GiveEXP(BonusDropReward);
				UILabel output = GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("faderLabel").GetComponent<UILabel>();
				output.text = "You won " + (BonusDropReward) + " credits!";
				output.gameObject.SetActive(true);
				PlayerPrefs.SetInt("BonusDropsCollected", (PlayerPrefs.GetInt("BonusDropsCollected") + 1));
				AchievementTriggerManager.Instance.CollectedBonusCrate();
				BonusDropReward = 0;
				ScenePhotonView.RPC("ReduceDropTimer", PhotonTargets.All);
		}

		[RPC]
		void ReduceDropTimer() {
				// The crate is found by its tag rather than by the field, because only the client
				// that spawned it has the field set.
				BonusDropCrate = GameObject.FindGameObjectWithTag("BonusCrate");
				if (BonusDropCrate != null) {
						BonusDropCrate.GetComponent<BonusCrate>().ReduceTimer();
				}
		}

		/// <summary>
		/// Rolls 1 to 100: 1 to 50 gives the uncommon reward (10), 51 to 80 the rare one (20), and
		/// 81 to 100 the legendary one (50). The drop zone, flight height and reward then go to
		/// every client.
		/// </summary>
		public void SetSpawnPlane(Vector3 newDropZone, float newFlightY) {
				float randomAmount =  Random.Range(1, 101);
				if (randomAmount <= 50) { BonusDropReward = BonusDropUncommon; } else if (randomAmount <= 80) { BonusDropReward = BonusDropRare; } else { BonusDropReward = BonusDropLegendary; }
				ScenePhotonView.RPC("SpawnPlane", PhotonTargets.All, new object[] { newDropZone, newFlightY, BonusDropReward });
		}

		[RPC]
		void SpawnPlane(Vector3 newDropZone, float newFlightY, int newBonusDropReward) {
				// The master skips this, since it spawned the plane and set the reward itself.
				// Other clients look up the plane by tag. An exception from PhotonInit is ignored,
				// and the reward is stored whenever a plane was found.
				if (!PhotonNetwork.isMasterClient) {
						BonusPlane = GameObject.FindGameObjectWithTag("CargoPlane");
						if (BonusPlane) {
								try {
										BonusPlane.GetComponent<CargoPlane>().PhotonInit(newDropZone, newFlightY);
								} catch (System.Exception) {
								}
								BonusDropReward = newBonusDropReward;
						}
				}
		}

		/// <summary>
		/// Sets the alpha of all five on-screen driving controls; 0 hides them at round end and 1
		/// brings them back. defaultColor is copied, changed and written back because Color is a
		/// struct. UpdateColor(true) applies the change at once.
		/// </summary>
		private void SetControlsAlpha(float alphaValue) {
				Color tempColor = LeftArrow.defaultColor;
				tempColor.a = alphaValue;
				LeftArrow.defaultColor = tempColor;
				LeftArrow.hover.a = alphaValue;
				LeftArrow.pressed.a = alphaValue;
				LeftArrow.UpdateColor(true);
				tempColor = RightArrow.defaultColor;
				tempColor.a = alphaValue;
				RightArrow.defaultColor = tempColor;
				RightArrow.hover.a = alphaValue;
				RightArrow.pressed.a = alphaValue;
				RightArrow.UpdateColor(true);
				tempColor = BoostButton.defaultColor;
				tempColor.a = alphaValue;
				BoostButton.defaultColor = tempColor;
				BoostButton.hover.a = alphaValue;
				BoostButton.pressed.a = alphaValue;
				BoostButton.UpdateColor(true);
				tempColor = BrakePedal.defaultColor;
				tempColor.a = alphaValue;
				BrakePedal.defaultColor = tempColor;
				BrakePedal.hover.a = alphaValue;
				BrakePedal.pressed.a = alphaValue;
				BrakePedal.UpdateColor(true);
				tempColor = GasPedal.defaultColor;
				tempColor.a = alphaValue;
				GasPedal.defaultColor = tempColor;
				GasPedal.hover.a = alphaValue;
				GasPedal.pressed.a = alphaValue;
				GasPedal.UpdateColor(true);
		}

		[RPC]
		private void EndCurrentGame (bool zombiesWinSync = false) {
				zombiesWin = zombiesWinSync;
				SetControlsAlpha(0);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerList").gameObject.SetActive(false);
				
				hud.gameObject.SetActive(false); //Remove the HUD to prepare for End Game!
				modeTimer = 0;
				resultsTimer = resultsTimeLimit;
				resultsScreen = true;
				AchievementTriggerManager.Instance.ResultsScreen = true;
				resultsDelay = 2;
				goLabel.text = "Game Over!";
				// Example: Coins, Coins, Flag gives counters of 1, 2 and then 1 for Flag.
				// NewGameMode reads these values.
				if (lastMode != gameMode) {
						lastMode = gameMode;
						lastModeCounter = 1;
				} else {
						lastModeCounter++;
				}
				if (gameMode == coinMode && PhotonNetwork.isMasterClient) {
						Debug.Log("Coin Mode Ended");
						GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
						foreach (GameObject coin in coins) {
								PhotonNetwork.Destroy(coin);
						}
				}
				if (gameMode == infectionMode && PhotonNetwork.isMasterClient) {
						Debug.Log("Infection Mode Ended");
				}
				if (gameMode == flagMode && PhotonNetwork.isMasterClient) {
						Debug.Log("Flag Mode Ended");
						if (flagObject != null) {
								PhotonNetwork.Destroy(flagObject);
						}
				}
				repairTires = true;
				// Removing bonus drop
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").gameObject.SetActive(false);
				if (BonusPlane != null) {
						PhotonNetwork.Destroy(BonusPlane);
				}
				if (BonusDropCrate != null) {
						PhotonNetwork.Destroy(BonusDropCrate);
				}
				//End of removing bonus drop
				if (gameMode == coinMode) {
						if (PhotonNetwork.player.GetScore() > PlayerPrefs.GetInt("CoinBest")) {
								PlayerPrefs.SetInt("CoinBest", PhotonNetwork.player.GetScore());
						}
				} else if (gameMode == flagMode) {
						if (PhotonNetwork.player.GetScore()> PlayerPrefs.GetInt("FlagBest")) {
								PlayerPrefs.SetInt("FlagBest", PhotonNetwork.player.GetScore());
						}
				}
		}

		[RPC]
		private void UpdateSpawningCoins (int currentSpawningCoins) {
				spawningCoins = currentSpawningCoins;
		}

		[RPC]
		private void SetGameMode (string newMode) {
				Debug.Log("New mode set as: " + newMode);
				gameMode = newMode;
				if (gameMode == infectionMode) {
						AchievementTriggerManager.Instance.CurrentMode = AchievementTriggerManager.Modes.InfectionMode;
				} else if (gameMode == coinMode) {
						AchievementTriggerManager.Instance.CurrentMode = AchievementTriggerManager.Modes.CoinMode;
				} else if (gameMode == flagMode) {
						AchievementTriggerManager.Instance.CurrentMode = AchievementTriggerManager.Modes.FlagMode;
				}
				AchievementTriggerManager.Instance.ResetTrackers();
				modeText.text = "Game Mode: " + gameMode;
				
				// Only the first SetGameMode after a preview passes this test, because the
				// preview's countdown panel is still visible then. Resends from the name refresh
				// find the panel hidden and do not show "Go!" or move players again. A player
				// alone in the room never gets here.
				if (PhotonNetwork.playerList.Length != 1 && gameMode != freeRoamMode && countdownText.gameObject.activeSelf) {
						goLabel.gameObject.SetActive(true);
						goLabel.alpha = 1;
						goLabel.text = "Go!";
						goTimer = 1;
						Debug.Log("Removing countdown");
						countdownText.gameObject.SetActive(false);
						modeTipText.text = string.Empty;
						startingInText.text = string.Empty;
						pControl.SetGameMode(gameMode); //PositionSwap occurs here to send players into their preset spawn points
						repairTires = false;
						//Show the bonus drop display at the start of the mode
						GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").gameObject.SetActive(true);
						//This is where we increment the achievement stats for our vehicle
						if (ControlScript.currentVehicleStatic == 0) { PlayerPrefs.SetInt("RWDCar", PlayerPrefs.GetInt("RWDCar") + 1); }
						if (ControlScript.currentVehicleStatic == 2) { PlayerPrefs.SetInt("Bike", PlayerPrefs.GetInt("Bike") + 1); }
						if (ControlScript.currentVehicleStatic == 3) { PlayerPrefs.SetInt("MonoBike", PlayerPrefs.GetInt("MonoBike") + 1); }
						if (ControlScript.currentVehicleStatic == 5) { PlayerPrefs.SetInt("Limo", PlayerPrefs.GetInt("Limo") + 1); }
						if (ControlScript.currentVehicleStatic == 6) { PlayerPrefs.SetInt("Mini", PlayerPrefs.GetInt("Mini") + 1); }
						if (ControlScript.currentVehicleStatic == 7) { PlayerPrefs.SetInt("MonsterTruck", PlayerPrefs.GetInt("MonsterTruck") + 1); }
						if (ControlScript.currentVehicleStatic == 11) { PlayerPrefs.SetInt("Tank", PlayerPrefs.GetInt("Tank") + 1); }
						if (ControlScript.currentVehicleStatic == 13) { PlayerPrefs.SetInt("3Wheeler", PlayerPrefs.GetInt("3Wheeler") + 1); }
						if (ControlScript.currentVehicleStatic == 14) { PlayerPrefs.SetInt("Racer", PlayerPrefs.GetInt("Racer") + 1); }
						if (ControlScript.currentVehicleStatic == 16) { PlayerPrefs.SetInt("MuscleCar", PlayerPrefs.GetInt("MuscleCar") + 1); }
						if (ControlScript.currentVehicleStatic == 17) { PlayerPrefs.SetInt("SportsCar", PlayerPrefs.GetInt("SportsCar") + 1); }
						if (ControlScript.currentVehicleStatic == 18) { PlayerPrefs.SetInt("LiteBike", PlayerPrefs.GetInt("LiteBike") + 1); }
						if (ControlScript.currentVehicleStatic == 19) { PlayerPrefs.SetInt("Hotrod", PlayerPrefs.GetInt("Hotrod") + 1); }
						if (ControlScript.currentVehicleStatic == 20) { PlayerPrefs.SetInt("Bus", PlayerPrefs.GetInt("Bus") + 1); }
						if (ControlScript.currentVehicleStatic == 21) { PlayerPrefs.SetInt("PumpkinKart", PlayerPrefs.GetInt("PumpkinKart") + 1); }
						if (ControlScript.currentVehicleStatic == 22) { PlayerPrefs.SetInt("Hoverboard", PlayerPrefs.GetInt("Hoverboard") + 1); }
						updateNames = true;
						nameUpdateTimer = 2f;
				}
		}

		[RPC]
		private void SetMap (int newMap) {
				// Sent by the master's name refresh, so late joiners switch to the current map.
				ChangeMap(newMap);
		}

		[RPC]
		private void SetNextGameMode (string nextMode, int newMap) {
				nextGameMode = nextMode;
				nextGameModeTimer = 10f;
				countdownText.gameObject.SetActive(true);
				countdownText.color = Color.yellow;
				startingInText.text = "Starting in...";
				playerCoins = 0;
				PhotonNetwork.player.SetScore(0);
				taggedZombie = false;
				playersTaggedByUs = 0;
				//Removing Zombie status so they don't get stuck
				if (PhotonNetwork.player.customProperties["InfectedStatus"].ToString() == "Zombie") {
						ExitGames.Client.Photon.Hashtable playerInfectRemove = new ExitGames.Client.Photon.Hashtable();
						playerInfectRemove.Add("InfectedStatus", "Survivor");
						PhotonNetwork.player.SetCustomProperties(playerInfectRemove);
				}
				SetModeTip(nextMode);
				repairTires = true;
				ChangeMap(newMap);
		}

		[RPC]
		private void SetNextGameModeLate (string nextMode, int newMap) {
				nextGameMode = nextMode;
				SetModeTip(nextMode);
				ChangeMap(newMap);
		}

		/// <summary>
		/// Turns 0 to 4 into a MapSelection value, logging anything outside that range while
		/// keeping the previous target. The map itself is changed in two calls. With the fade
		/// overlay hidden, the first call shows it and sets a 2-second timer. The next call, made
		/// by Update while the overlay is up, hides every map, activates the new one and moves the
		/// player onto it.
		/// </summary>
		void ChangeMap (int newMap) {
				if (newMap == 0) {
						nextMap = MapSelection.FOGArena;
				} else if (newMap == 1) {
						nextMap = MapSelection.BlockFort;
				} else if (newMap == 2) {
						nextMap = MapSelection.Mall;
				} else if (newMap == 3) {
						nextMap = MapSelection.Coliseum;
				} else if (newMap == 4) {
						nextMap = MapSelection.Airport;
				} else {
						Debug.LogError("Map Selection out of range: " + newMap);
				}
				nextMapNum = newMap;
				if (gameMap != nextMap) {
						PositionTracker.Instance.WorldPositionToggle(false);
						if (!GameObject.FindGameObjectWithTag("NGUI").transform.Find("SwitchingStage").gameObject.activeSelf) { //setup the map fade
								GameObject.FindGameObjectWithTag("NGUI").transform.Find("SwitchingStage").gameObject.SetActive(true);
								switchMapTimer = 2;
						} else { //map fade has completed
								GameObject player = GameObject.FindGameObjectWithTag("PlayerCar");
								ControlScript.Instance.BlockMap.SetActive(false);
								ControlScript.Instance.ClassicMap.SetActive(false);
								ControlScript.Instance.MallMap.SetActive(false);
								ControlScript.Instance.ColiseumMap.SetActive(false);
								ControlScript.Instance.AirportMap.SetActive(false);
								gameMap = nextMap;
								if (gameMap == MapSelection.FOGArena) {
						ControlScript.Instance.ClassicMap.SetActive(true);
										// Each map has a small random spawn area for the player
										// car, for example x and z within 10 units of the FOG
										// Arena centre.
										player.transform.position = new Vector3(Random.Range(-10, 10), 7, Random.Range(-10, 10));
										AchievementTriggerManager.Instance.CurrentMap = AchievementTriggerManager.Maps.ClassicMap;
								} else if (gameMap == MapSelection.BlockFort) {
						ControlScript.Instance.BlockMap.SetActive(true);
										player.transform.position = new Vector3(Random.Range(120, 140), 7, Random.Range(690, 710));
										AchievementTriggerManager.Instance.CurrentMap = AchievementTriggerManager.Maps.BlockFort;
								} else if (gameMap == MapSelection.Mall) {
						ControlScript.Instance.MallMap.SetActive(true);
										player.transform.position = new Vector3(Random.Range(-475, -455), 7, Random.Range(425, 445));
										AchievementTriggerManager.Instance.CurrentMap = AchievementTriggerManager.Maps.ShoppingMall;
								} else if (gameMap == MapSelection.Coliseum) {
						ControlScript.Instance.ColiseumMap.SetActive(true);
										player.transform.position = new Vector3(Random.Range(830, 850), 20, Random.Range(535, 555));
										AchievementTriggerManager.Instance.CurrentMap = AchievementTriggerManager.Maps.Coliseum;
								} else if (gameMap == MapSelection.Airport) {
						ControlScript.Instance.AirportMap.SetActive(true);
										player.transform.position = new Vector3(Random.Range(2656, 2733), 20, Random.Range(-720, -647));
										AchievementTriggerManager.Instance.CurrentMap = AchievementTriggerManager.Maps.Airport;
								}
						}
				}
		}
		
		[RPC]
		private void SetNextGameModeTimerLate (float timer) {
				nextGameModeTimer = timer;
				countdownText.gameObject.SetActive(true);
				countdownText.color = Color.yellow;
				startingInText.text = "Starting in...";
				playerCoins = 0;
				PhotonNetwork.player.SetScore(0);
				taggedZombie = false;
				playersTaggedByUs = 0;
				//Removing the Zombie status given on joining, as SetNextGameMode does
				if (PhotonNetwork.player.customProperties["InfectedStatus"].ToString() == "Zombie") {
						ExitGames.Client.Photon.Hashtable playerInfectRemove = new ExitGames.Client.Photon.Hashtable();
						playerInfectRemove.Add("InfectedStatus", "Survivor");
						PhotonNetwork.player.SetCustomProperties(playerInfectRemove);
				}
				SetModeTip(nextGameMode);
				repairTires = true;
		}

		/// <summary>
		/// Shows the tip for the coming mode. For infection it depends on hostZombie, so HostZombie
		/// must have run first.
		/// </summary>
		private void SetModeTip(string nextMode) {
				if (nextMode == coinMode) {
						modeTipText.text = "Tip: Collect coins as they fall from the sky for points!\nGold coins are rare, but worth more.";
				}
				if (nextMode == infectionMode && hostZombie) {
						modeTipText.text = "Tip: You are the zombie!\nTag everyone else within the time limit to win.";
				}
				if (nextMode == infectionMode && !hostZombie) {
						modeTipText.text = "Tip: You are a survivor!\nAvoid all the zombies to win.";
				}
				if (nextMode == flagMode) {
						modeTipText.text = "Tip: Collect the most flags to win!\nThe flag respawns somewhere else when collected.";
				}
				
		}

		/// <summary>
		/// Master only. The coin budget depends on map size: 54 on the two largest maps, 42 on Mall
		/// and Coliseum, and 30 on Block Fort. The 120-second clock and the budget are sent to
		/// every client.
		/// </summary>
		private void SetupCoinMode() {
				playerCoins = 0;
				PhotonNetwork.player.SetScore(0);
				if (gameMap == MapSelection.FOGArena) {
						spawningCoins = 54;
				} else if (gameMap == MapSelection.BlockFort) {
						spawningCoins = 30;
				} else if (gameMap == MapSelection.Mall) {
						spawningCoins = 42;
				} else if (gameMap == MapSelection.Coliseum) {
						spawningCoins = 42;
				} else if (gameMap == MapSelection.Airport) {
						spawningCoins = 54;
				}
				coinTimer = 5f;
				modeTimer = coinModeTimeLimit;
				ScenePhotonView.RPC("SyncModeTimer", PhotonTargets.All, new object[] { modeTimer });
				ScenePhotonView.RPC("UpdateSpawningCoins", PhotonTargets.All, new object[] { spawningCoins });
				AchievementTriggerManager.Instance.CurrentMode = AchievementTriggerManager.Modes.CoinMode;
		}

		/// <summary>
		/// Master only. The round lasts 180 seconds on FOG Arena and Airport and 120 seconds on the
		/// three smaller maps, and every client gets the clock.
		/// </summary>
		private void SetupInfectionMode () {
				taggedZombie = false;
				playersTaggedByUs = 0;
				if (gameMap == MapSelection.FOGArena || gameMap == MapSelection.Airport) {
						modeTimer = infectionModeTimeLimit;
				} else if (gameMap == MapSelection.BlockFort || gameMap == MapSelection.Mall || gameMap == MapSelection.Coliseum) {
						modeTimer = infectionModeTimeLimit - 60;
				}
				ScenePhotonView.RPC("SyncModeTimer", PhotonTargets.All, new object[] { modeTimer });
				AchievementTriggerManager.Instance.CurrentMode = AchievementTriggerManager.Modes.InfectionMode;
		}

		private void SetupFlagMode() {
				// Flag rounds always last 180 seconds, whatever the map.
				modeTimer = flagModeTimeLimit;
				ScenePhotonView.RPC("SyncModeTimer", PhotonTargets.All, new object[] { modeTimer });
				AchievementTriggerManager.Instance.CurrentMode = AchievementTriggerManager.Modes.FlagMode;
		}

		[RPC]
		private void SyncModeTimer (float timer) {
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeTimerLabel").gameObject.SetActive(true);
				modeTimer = timer;
		}

		[RPC]
		public void HostZombie (int zombieID) {
				hostZombie = false;
				if (zombieID == PhotonNetwork.player.ID) {
						hostZombie = true;
						ExitGames.Client.Photon.Hashtable playerInfect = new ExitGames.Client.Photon.Hashtable();
						playerInfect.Add("InfectedStatus", "HostZombie");
						PhotonNetwork.player.SetCustomProperties(playerInfect);
				}
				if (!hostZombie && !taggedZombie) {
						ExitGames.Client.Photon.Hashtable playerInfect = new ExitGames.Client.Photon.Hashtable();
						playerInfect.Add("InfectedStatus", "Survivor");
						PhotonNetwork.player.SetCustomProperties(playerInfect);
				}
				updateZombies = true;
				updateZombiesTimer = 2f;
		}

		/// <summary>
		/// Returns this player to survivor status, resends its level, and clears tag counts, zombie
		/// flags, the arrow, the tag label and every zombie effect. It expects a "PlayerCar" to
		/// exist.
		/// </summary>
		private void RemoveZombieEffects () {
				targetArrowObject.SetActive(false);
				ExitGames.Client.Photon.Hashtable playerInfect = new ExitGames.Client.Photon.Hashtable();
				playerInfect.Add("InfectedStatus", "Survivor");
				playerInfect.Add("PlayerLevel", PlayerLevel.Instance.playerLevel);
				PhotonNetwork.player.SetCustomProperties(playerInfect);
				playersTaggedByUs = 0;
				taggedZombie = false;
				hostZombie = false;
				zombiesWin = false;
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("TagLabel").gameObject.SetActive(false);
				tagLabelTimer = 0;
				gos = GameObject.FindGameObjectsWithTag("EnemyCar");
				foreach(GameObject go in gos) {
						if (go != null) {
								if (go.transform.Find("ZombieEffect") != null) {
										go.transform.Find("ZombieEffect").gameObject.SetActive(false);
								}
						}
				}
				GameObject player = GameObject.FindGameObjectWithTag("PlayerCar");
				player.transform.Find("ZombieEffect").gameObject.SetActive(false);
		}

		/// <summary>
		/// Sends the crash to every client; only the client whose ID matches the tagged player acts
		/// on it.
		/// </summary>
		public void PlayerCrashedInto(int playerID, int taggedByPlayerID) {
				object[] playerZombieCrash = new object[] { playerID, taggedByPlayerID };
				ScenePhotonView.RPC("ZombieCrashedInto", PhotonTargets.All, playerZombieCrash);
		}

		[RPC]
		public void ZombieCrashedInto(int playerID, int taggedByPlayerID) {
				if (playerID == PhotonNetwork.player.ID && !taggedZombie && gameMode == infectionMode && !resultsScreen && !hostZombie) {
						taggedZombie = true;
						ExitGames.Client.Photon.Hashtable playerInfect = new ExitGames.Client.Photon.Hashtable();
						playerInfect.Add("InfectedStatus", "Zombie");
						PhotonNetwork.player.SetCustomProperties(playerInfect);
						GameObject player = GameObject.FindGameObjectWithTag("PlayerCar");
						player.transform.Find("ZombieEffect").gameObject.SetActive(true);
						Debug.Log("Zombie effect activated from tagging");
						object[] playerNameAndTagger = new object[] {PhotonNetwork.player.name, taggedByPlayerID };
						ScenePhotonView.RPC("UpdateZombies", PhotonTargets.All, playerNameAndTagger);
				}
		}

		[RPC]
		public void UpdateZombies(string taggedName = null, int taggedByPlayerID = 0) {
				updateZombies = true;
				updateZombiesTimer = 2f;
				if (taggedName != null) {
						tagLabel.text = taggedName + "\nwas tagged!";
						tagLabelObject.SetActive(true);
						tagLabelTimer = 3f;
						if (taggedByPlayerID == PhotonNetwork.player.ID) {
								tagLabel.text = "You tagged\n" + taggedName + "!";
								PlayerPrefs.SetInt("InfectionZombieTags", PlayerPrefs.GetInt("InfectionZombieTags") + 1);
								playersTaggedByUs++;
								AchievementTriggerManager.Instance.ZombieTags++;
								PhotonNetwork.player.AddScore(1); //Increasing the score of the zombie by 1 point
						}
						if (taggedByPlayerID == -1) { //Player suicided
								tagLabel.text = taggedName + "\ntagged for suicide!";
						}
				}
		}
		
		/// <summary>
		/// Adds 3 points for gold, 2 for silver and 1 for bronze, and only in coin mode. Photon
		/// score is set to the running total, which EndCurrentGame compares with the saved best.
		/// </summary>
		public void GiveCoin (string coinType) {
				if (gameMode == coinMode) {
						if (coinType == "Gold") {
								playerCoins += 3;
						} else if (coinType == "Silver") {
								playerCoins += 2;
						} else if (coinType == "Bronze") {
								playerCoins += 1;
						}
						PhotonNetwork.player.SetScore(playerCoins);
						GetComponent<AudioSource>().Play();
				}
		}

		/// <summary>
		/// Spawns one new coin of the same type at a random point from RandomCoinPos, and only in
		/// coin mode.
		/// </summary>
		public void ReplaceCoin (string replaceType) {
				if (gameMode == coinMode) {
						GameObject coin;
						Vector3 randomMap = new Vector3(0, 0, 0); //Just a base value
						if (gameMap == MapSelection.FOGArena) {
								randomMap = new Vector3(Random.Range(-1120, 700), Random.Range(20, 175), Random.Range(-620, 290));
						} else if (gameMap == MapSelection.BlockFort) {
								randomMap = new Vector3(Random.Range(-50, 290), Random.Range(35, 75), Random.Range(515, 875));
						} else if (gameMap == MapSelection.Mall) { //Two plaza areas
								if (Random.Range(0, 2) == 0) {
										randomMap = new Vector3(Random.Range(-625, -315), Random.Range(45, 75), Random.Range(410, 690));
								} else {
										randomMap = new Vector3(Random.Range(-760, -180), Random.Range(45, 75), Random.Range(705, 925));
								}
						} else if (gameMap == MapSelection.Coliseum) {
								Vector2 coliseumSpawn = Random.insideUnitCircle * 240f;
								coliseumSpawn = new Vector2(coliseumSpawn.x + 826f, coliseumSpawn.y + 684f);
								randomMap = new Vector3(coliseumSpawn.x, Random.Range(45, 70), coliseumSpawn.y);
						} else if (gameMap == MapSelection.Airport) {
								if (Random.Range(0, 2) == 0) {
										randomMap = new Vector3(Random.Range(2245, 3750), Random.Range(20, 115), Random.Range(167, 378));
								} else {
										randomMap = new Vector3(Random.Range(2245, 3100), Random.Range(20, 115), Random.Range(163, -605));
								}
						}
						if (replaceType == "Gold") {
								coin = PhotonNetwork.InstantiateSceneObject("GoldCoin", RandomCoinPos(), Quaternion.Euler(90, 0, 0), 0, null);
						} else if (replaceType == "Silver") {
								coin = PhotonNetwork.InstantiateSceneObject("SilverCoin", RandomCoinPos(), Quaternion.Euler(90, 0, 0), 0, null);
						} else if (replaceType == "Bronze") {
								coin = PhotonNetwork.InstantiateSceneObject("BronzeCoin", RandomCoinPos(), Quaternion.Euler(90, 0, 0), 0, null);
						}
				}
		}


		/// <summary>
		/// True only while the round clock runs, at least two players are present and results are
		/// not showing.
		/// </summary>
		public bool GameInProgress () {
				if (modeTimer > 0 && PhotonNetwork.playerList.Length > 1 && !resultsScreen) {
						return true;
				}
				return false;
		}

		/// <summary>
		/// A survivor who wrecks their own car during infection tags themselves, using -1 as the
		/// tagger so UpdateZombies shows the self-tag message. Zombies are excluded.
		/// </summary>
		public void PlayerSuicide () {
				if (gameMode == infectionMode) {
						if (!taggedZombie && !hostZombie) { //Checking so we don't achieve this if we're the zombie
								AchievementTriggerManager.Instance.HitTrigger("Not Gone According To Plan");
				object[] playerZombieCrash = new object[] { PhotonNetwork.player.ID, -1 };
				ScenePhotonView.RPC("ZombieCrashedInto", PhotonTargets.All, playerZombieCrash);
						}
				}
		}

		public void StartNewMode () { //To sync up things at the start of a new mode
				
		}
}
