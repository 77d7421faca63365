/*
 * Spawns the local player's networked vehicle with PhotonNetwork.Instantiate, choosing the prefab
 * from ControlScript.currentVehicleStatic, and hands it to ControlScript and its camera, jump and
 * HUD scripts. SwitchVehicle repeats that choice during play and swaps the old vehicle for a new
 * one at nearly the same spot. Every frame, Update writes the ping and a player list whose layout
 * follows gameMode, which is set through SetGameMode. Leaving, kicking and pausing all end in
 * PhotonNetwork.Disconnect. The shutdown flag lets OnDisconnectedFromPhoton tell a chosen exit
 * from an unexpected drop, and the prompt methods toggle NGUI children and move the UI camera
 * depth between 2 and 3.
 */
using UnityEngine;

public class PhotonController : MonoBehaviour {
	/// <summary>
	/// Holds the last instance whose Start has run, and stays null until then; other scripts reach
	/// this controller through it.
	/// </summary>
	public static PhotonController Instance;
	
	/// <summary>
	/// The local player's networked vehicle. SwitchVehicle replaces it, so it also pushes the new
	/// one to every script that follows the vehicle.
	/// </summary>
	public GameObject playerCar;

	/// <summary>
	/// Found once in Start under the object tagged NGUI, then rewritten by Update every frame.
	/// </summary>
	private UILabel pingText;
	private UILabel playerText;

	private PhotonView playerPhotonView;

	/// <summary>
	/// Disconnect sets this before calling PhotonNetwork.Disconnect, so OnDisconnectedFromPhoton
	/// hides the DisconnectPopup for a chosen exit. Once it is true, later Disconnect calls only
	/// close panels.
	/// </summary>
	public bool shutdown = false;

	/// <summary>
	/// Picks the player-list layout in Update. Any value other than FreeRoam, Coins, Flag or
	/// Infection leaves the label as it was.
	/// </summary>
	private string gameMode="FreeRoam";

	/// <summary>
	/// Hidden when the connection drops.
	/// </summary>
	public Transform hud;

	// Use this for initialization
	void Start () {
		Instance = this;

		// Each if tests a different id, so at most one branch runs even without else. Ids with no
		// branch here, such as 1 or 4, spawn nothing. Every vehicle starts at the origin with no
		// rotation, in group 0.
		if (ControlScript.currentVehicleStatic == 0) {
			playerCar = PhotonNetwork.Instantiate("playerCar", Vector3.zero, Quaternion.identity, 0);
		} if (ControlScript.currentVehicleStatic == 2) {
			playerCar = PhotonNetwork.Instantiate("PhotonBike", Vector3.zero, Quaternion.identity, 0);
		} if (ControlScript.currentVehicleStatic == 3) {
			playerCar = PhotonNetwork.Instantiate("PhotonMonoBike", Vector3.zero, Quaternion.identity, 0);
		} if (ControlScript.currentVehicleStatic == 5) {
			playerCar = PhotonNetwork.Instantiate("PhotonLimo", Vector3.zero, Quaternion.identity, 0);
		} if (ControlScript.currentVehicleStatic == 6) {
			playerCar = PhotonNetwork.Instantiate("PhotonMini", Vector3.zero, Quaternion.identity, 0);
		} if (ControlScript.currentVehicleStatic == 7) {
			playerCar = PhotonNetwork.Instantiate("PhotonMonsterTruck", Vector3.zero, Quaternion.identity, 0);
		} if (ControlScript.currentVehicleStatic == 11) {
			playerCar = PhotonNetwork.Instantiate("PhotonTank", Vector3.zero, Quaternion.identity, 0);
		} if (ControlScript.currentVehicleStatic == 13) {
			playerCar = PhotonNetwork.Instantiate("Photon3Wheeler", Vector3.zero, Quaternion.identity, 0);
		} if (ControlScript.currentVehicleStatic == 14) {
			playerCar = PhotonNetwork.Instantiate("PhotonRacer", Vector3.zero, Quaternion.identity, 0);
		} if (ControlScript.currentVehicleStatic == 16) {
			playerCar = PhotonNetwork.Instantiate("PhotonMuscleCar", Vector3.zero, Quaternion.identity, 0);
		} if (ControlScript.currentVehicleStatic == 17) {
			playerCar = PhotonNetwork.Instantiate("PhotonSportsCar", Vector3.zero, Quaternion.identity, 0);
		} if (ControlScript.currentVehicleStatic == 18) {
			playerCar = PhotonNetwork.Instantiate("PhotonLiteBike", Vector3.zero, Quaternion.identity, 0);
		} if (ControlScript.currentVehicleStatic == 19) {
			playerCar = PhotonNetwork.Instantiate("PhotonHotrod", Vector3.zero, Quaternion.identity, 0);
		} if (ControlScript.currentVehicleStatic == 20) {
			playerCar = PhotonNetwork.Instantiate("PhotonBus", Vector3.zero, Quaternion.identity, 0);
		} if (ControlScript.currentVehicleStatic == 21) {
			playerCar = PhotonNetwork.Instantiate("PhotonPumpkinKart", Vector3.zero, Quaternion.identity, 0);
		} if (ControlScript.currentVehicleStatic == 22) {
			playerCar = PhotonNetwork.Instantiate("PhotonHoverboard", Vector3.zero, Quaternion.identity, 0);
		}

		playerCar.tag = "PlayerCar";

		// Apply correct colour to player car
		ColourManager.Instance.ApplyColour(playerCar, true, "Null");
		
		// ControlScript receives the vehicle before StartGame(false, false) is called.
		ControlScript.Instance.newVehicle = playerCar;
		ControlScript.Instance.StartGame(false, false);
		
		// Every vehicle prefab needs a direct child named Info. Transform.Find returns null
		// otherwise, and the .gameObject access would then throw.
		playerCar.transform.Find("Info").gameObject.SetActive(false);
		
		// Both labels must be direct children of the object tagged NGUI.
		pingText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("PingLabel").GetComponent<UILabel>();
		playerText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerList").GetComponent<UILabel>();
	}

	/// <summary>
	/// Re-spawns the vehicle chosen in ControlScript.currentVehicleStatic at the old vehicle's
	/// rotation, 5 units higher on y. For example, a vehicle at (10, 0, 4) comes back at (10, 5,
	/// 4).
	/// </summary>
	public void SwitchVehicle () {
		Vector3 playerCarPos = new Vector3 (playerCar.transform.position.x, playerCar.transform.position.y + 5.0f, playerCar.transform.position.z);
		Quaternion playerCarRot = playerCar.transform.rotation;
		// Position and rotation are read before Destroy, because playerCar cannot be used for them
		// once the network copy is gone.
		PhotonNetwork.Destroy (playerCar);

		// Maps the sparse vehicle ids to consecutive indices 0 to 15 in branch order. For example,
		// id 11 gives 6 and id 22 gives 15, while an id with no branch leaves 0.
		int selection = 0;

		if (ControlScript.currentVehicleStatic == 0) {
			playerCar = PhotonNetwork.Instantiate ("playerCar", playerCarPos, playerCarRot, 0);
			selection = 0;
		} if (ControlScript.currentVehicleStatic == 2) {
			playerCar = PhotonNetwork.Instantiate ("PhotonBike", playerCarPos, playerCarRot, 0);
			selection = 1;
		} if (ControlScript.currentVehicleStatic == 3) {
			playerCar = PhotonNetwork.Instantiate ("PhotonMonoBike", playerCarPos, playerCarRot, 0);
			selection = 2;
		} if (ControlScript.currentVehicleStatic == 5) {
			playerCar = PhotonNetwork.Instantiate ("PhotonLimo", playerCarPos, playerCarRot, 0);
			selection = 3;
		} if (ControlScript.currentVehicleStatic == 6) {
			playerCar = PhotonNetwork.Instantiate ("PhotonMini", playerCarPos, playerCarRot, 0);
			selection = 4;
		} if (ControlScript.currentVehicleStatic == 7) {
			playerCar = PhotonNetwork.Instantiate ("PhotonMonsterTruck", playerCarPos, playerCarRot, 0);
			selection = 5;
		} if (ControlScript.currentVehicleStatic == 11) {
			playerCar = PhotonNetwork.Instantiate ("PhotonTank", playerCarPos, playerCarRot, 0);
			selection = 6;
		} if (ControlScript.currentVehicleStatic == 13) {
			playerCar = PhotonNetwork.Instantiate ("Photon3Wheeler", playerCarPos, playerCarRot, 0);
			selection = 7;
		} if (ControlScript.currentVehicleStatic == 14) {
			playerCar = PhotonNetwork.Instantiate ("PhotonRacer", playerCarPos, playerCarRot, 0);
			selection = 8;
		} if (ControlScript.currentVehicleStatic == 16) {
			playerCar = PhotonNetwork.Instantiate ("PhotonMuscleCar", playerCarPos, playerCarRot, 0);
			selection = 9;
		} if (ControlScript.currentVehicleStatic == 17) {
			playerCar = PhotonNetwork.Instantiate ("PhotonSportsCar", playerCarPos, playerCarRot, 0);
			selection = 10;
		} if (ControlScript.currentVehicleStatic == 18) {
			playerCar = PhotonNetwork.Instantiate ("PhotonLiteBike", playerCarPos, playerCarRot, 0);
			selection = 11;
		} if (ControlScript.currentVehicleStatic == 19) {
			playerCar = PhotonNetwork.Instantiate ("PhotonHotrod", playerCarPos, playerCarRot, 0);
			selection = 12;
		} if (ControlScript.currentVehicleStatic == 20) {
			playerCar = PhotonNetwork.Instantiate ("PhotonBus", playerCarPos, playerCarRot, 0);
			selection = 13;
		} if (ControlScript.currentVehicleStatic == 21) {
			playerCar = PhotonNetwork.Instantiate ("PhotonPumpkinKart", playerCarPos, playerCarRot, 0);
			selection = 14;
		} if (ControlScript.currentVehicleStatic == 22) {
			playerCar = PhotonNetwork.Instantiate ("PhotonHoverboard", playerCarPos, playerCarRot, 0);
			selection = 15;
		}

		// ControlScript's instance fields are brought in line with the static choice and the new
		// object, so its own state matches the spawned vehicle.
		ControlScript.Instance.currentVehicle = ControlScript.currentVehicleStatic;
		ControlScript.Instance.vehicleSelection = selection;
		ControlScript.Instance.newVehicle = playerCar;
		playerCar.tag = "PlayerCar";
		
		ColourManager.Instance.ApplyColour(playerCar, true, "Null");
		
		playerCar.transform.Find("Info").gameObject.SetActive(false);

		// Each follower script gets its new target before its own SwitchVehicle runs. The jump
		// script is given the raw vehicle id, not the selection index.
		ControlScript.camScript.target = playerCar.transform;
		ControlScript.Instance.jumpScript.target = playerCar.transform;
		ControlScript.Instance.jumpScript.VehicleNum = ControlScript.currentVehicleStatic;
		ControlScript.Instance.hudScript.target = playerCar.transform;
		ControlScript.Instance.hudScript.SwitchVehicle();
		
		ControlScript.camScript.SwitchVehicle();
		ResultsManager.Instance.RefreshVehicles();

		// Asks RandomMatchmaker to update names again, with its timer set to 3.
		RandomMatchmaker.Instance.updateNames = true;
		RandomMatchmaker.Instance.nameUpdateTimer = 3.0f;
	}

	/// <summary>
	/// Closes the quit, garage and credits panels on every call, but disconnects only on the first
	/// call.
	/// </summary>
	public void Disconnect () {
		CloseQuitPrompt();
		CloseGaragePrompt();
		PurchaseManager.Instance.ClosePurchaseCreditsPanel();
		if (!shutdown) {
			shutdown = true;
			PhotonNetwork.Disconnect ();
		}
	}

	/// <summary>
	/// Depth 2 is the value every open prompt uses, and the Close methods set it back to 3.
	/// </summary>
	public void IdleWarning() {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("IdleWarning").gameObject.SetActive(true);
		ResultsManager.Instance.UICamera.depth = 2.0f;
	}

	/// <summary>
	/// Disconnect runs first and sets shutdown, so the later disconnect callback skips the generic
	/// DisconnectPopup and only KickedPopup is shown.
	/// </summary>
	public void KickPlayer () {
		Disconnect ();
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("KickedPopup").gameObject.SetActive(true);
		ResultsManager.Instance.UICamera.depth = 2.0f;
	}


	/// <summary>
	/// Unity calls this when the app pauses. The disconnect here leaves shutdown false, so
	/// OnDisconnectedFromPhoton shows the DisconnectPopup.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if (pause) {
			PhotonNetwork.Disconnect ();
		}
	}

	/// <summary>
	/// Update calls this every frame while Escape is held, which works because it only sets objects
	/// active and a depth. The credits and garage panels close first, so one prompt is open at a
	/// time.
	/// </summary>
	public void QuitPrompt() {
		PurchaseManager.Instance.ClosePurchaseCreditsPanel();
		CloseGaragePrompt();
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MenuButtonMultiplayer").transform.Find("QuitPopup").gameObject.SetActive(true);
		ResultsManager.Instance.UICamera.depth = 2.0f;
	}

	/// <summary>
	/// Depth 3 is the resting value, restored whenever a prompt closes.
	/// </summary>
	public void CloseQuitPrompt() {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MenuButtonMultiplayer").transform.Find("QuitPopup").gameObject.SetActive(false);
		ResultsManager.Instance.UICamera.depth = 3.0f;
	}

	/// <summary>
	/// The garage popup is also named QuitPopup, so each Find is scoped by its parent button.
	/// </summary>
	public void GaragePrompt() {
		CloseQuitPrompt();
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("GarageButtonMultiplayer").transform.Find("QuitPopup").gameObject.SetActive(true);
		ResultsManager.Instance.UICamera.depth = 2.0f;
	}
	
	public void CloseGaragePrompt() {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("GarageButtonMultiplayer").transform.Find("QuitPopup").gameObject.SetActive(false);
		ResultsManager.Instance.UICamera.depth = 3.0f;
	}
	
	/// <summary>
	/// Photon calls this on any disconnect. It hides the in-game UI and shows DisconnectPopup only
	/// when shutdown is false, meaning the drop did not come through Disconnect or KickPlayer.
	/// </summary>
	void OnDisconnectedFromPhoton () {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MenuButtonMultiplayer").transform.Find("QuitPopup").gameObject.SetActive(false);
		
		if (!shutdown) {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("DisconnectPopup").gameObject.SetActive(true);
		}
		
		// The method keeps running after this line; from here on, only later Update frames stop,
		// along with the label writes they do.
		this.gameObject.SetActive(false);
		
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("PingLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("FPSLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerList").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeTimerLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeCountdown").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ResultsNew").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("GoLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerUpdateLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").gameObject.SetActive(false);
		
		hud.gameObject.SetActive(false);

		// Clearing both flags and timers stops RandomMatchmaker's zombie and name updates once the
		// session has ended.
		RandomMatchmaker.Instance.updateZombies = false;
		RandomMatchmaker.Instance.updateZombiesTimer = 0.0f;

		RandomMatchmaker.Instance.updateNames = false;
		RandomMatchmaker.Instance.nameUpdateTimer = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		// Ping bands: below 100 is white, 100 to 199 is yellow, and 200 or above is red. For
		// example, a ping of 150 shows yellow.
		pingText.text = "Ping: "+PhotonNetwork.GetPing();


		if (PhotonNetwork.GetPing() < 100) {
			pingText.color = Color.white;
		} else if (PhotonNetwork.GetPing() < 200) {
			pingText.color = Color.yellow;
		} else {
			pingText.color = Color.red;
		}

		// The list is rebuilt from its header every frame. A player with an empty name shows as
		// Guest plus their index in playerList, for example "Guest2 [Lv5]", so that number can
		// shift when earlier players leave.
		if (gameMode == "FreeRoam") {
			playerText.text = "Players:";
			for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
				if (PhotonNetwork.playerList[i].name == string.Empty) {
					playerText.text = playerText.text + "\nGuest" + i + " [Lv" + PhotonNetwork.playerList[i].customProperties["PlayerLevel"] + "]";
				} else {
					playerText.text = playerText.text + "\n" + PhotonNetwork.playerList[i].name + " [Lv" + PhotonNetwork.playerList[i].customProperties["PlayerLevel"] + "]";
				}
			}
		} else if (gameMode == "Coins" || gameMode == "Flag") {
			// Coins and Flag rows begin with GetScore(), for example "12 - Guest1 [Lv3]".
			if (gameMode == "Coins") {
				playerText.text = "Coins - Players:";
			} else if (gameMode == "Flag") {
				playerText.text = "Flags - Players:";
			}

			for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
				if (PhotonNetwork.playerList[i].name == string.Empty) {
					playerText.text = playerText.text + "\n" + PhotonNetwork.playerList[i].GetScore() + " - " + "Guest" + i + " [Lv" + PhotonNetwork.playerList[i].customProperties["PlayerLevel"] + "]";
				} else {
					playerText.text = playerText.text + "\n" + PhotonNetwork.playerList[i].GetScore() + " - " + PhotonNetwork.playerList[i].name + " [Lv" + PhotonNetwork.playerList[i].customProperties["PlayerLevel"] + "]";
				}
			}
		} else if (gameMode == "Infection") {
			// Infection rows begin with the InfectedStatus custom property in place of a score.
			playerText.text = "Status - Players:";

			for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
				if (PhotonNetwork.playerList[i].name == string.Empty) {
					playerText.text = playerText.text + "\n" + PhotonNetwork.playerList[i].customProperties["InfectedStatus"] + " - " + "Guest" + i + " [Lv" + PhotonNetwork.playerList[i].customProperties["PlayerLevel"] + "]";
				} else {
					playerText.text = playerText.text + "\n" + PhotonNetwork.playerList[i].customProperties["InfectedStatus"] + " - " + PhotonNetwork.playerList[i].name + " [Lv" + PhotonNetwork.playerList[i].customProperties["PlayerLevel"] + "]";
				}
			}
		}

		// GetKey stays true for every frame the key is held, so QuitPrompt runs again on each of
		// those frames.
		if (Input.GetKey("escape")) {
			QuitPrompt();
		}
	}

	/// <summary>
	/// Changes only the list layout, which takes effect on the next Update.
	/// </summary>
	public void SetGameMode(string newMode) {
		gameMode = newMode;
	}
}
