/*
 * Builds the end-of-match results screen and a small item shop shown beside it. NewResultsScreen
 * is the entry point: for coin, flag and infection modes it ranks the Photon player list by score,
 * pays the local player credits and experience, fills the ranking labels, and then calls
 * SetupVehicles to lay out four shop tiles. Tile 0 shows the current vehicle, tile 1 a decal for
 * it, and tiles 2 and 3 random vehicles drawn from owned and not-owned pools. The tile titles
 * written by ShowTargetVehicle are later read back as lookup keys by the decal and refresh
 * methods. Instance is set in Start, so other scripts can only reach it after that.
 */
using UnityEngine;
using System.Collections;
using System;

public class ResultsManager : MonoBehaviour {
	/// <summary>
	/// Set in Start; other scripts reach this screen through it.
	/// </summary>
	public static ResultsManager Instance;
	public Camera UICamera;
	/// <summary>
	/// Stays "FreeRoam" until a results screen is built, which makes RefreshDecal and
	/// RefreshVehicles return at once.
	/// </summary>
	public string GameMode = "FreeRoam";
	public UILabel PositionsLabel;
	public UILabel PlayerNamesLabel;
	public UILabel ScoresList;
	public UILabel ScoresType;
	public GameObject StatusLabel;
	public UILabel StatusList;
	public GameObject GoldTrophy;
	public GameObject SilverTrophy;
	public GameObject BronzeTrophy;
	public UILabel ZombieResultsLabel;
	public UILabel ZombieDetailLabel;
	public UILabel GameModeLabel;
		
	/// <summary>
	/// Scratch copy of the Photon player list, used only while SortByScore runs.
	/// </summary>
	private PhotonPlayer[] Players;
	/// <summary>
	/// Players in descending score order; AwardTrophy and the label loop read it after SortByScore
	/// fills it.
	/// </summary>
	private PhotonPlayer[] PlayersFinal;
	
	/// <summary>
	/// One label per rank, so the label loop can index it for up to eight players.
	/// </summary>
	private string[] positionList = new string[] {"1st", "2nd", "3rd", "4th", "5th", "6th", "7th", "8th"};
	
	/// <summary>
	/// Credit amounts passed to AwardCredits, which also grants the same number as experience.
	/// </summary>
	private int firstPlaceReward = 15;
	private int secondPlaceReward = 10;
	private int thirdPlaceReward = 5;
	private int bonusPlaceReward = 1;
	/// <summary>
	/// Added once for each player the local zombie tagged in Infection.
	/// </summary>
	private int infectionTagReward = 3;
	
	//Items screen stuff
	public UILabel creditsWon;
	/// <summary>
	/// All tile arrays share one index: 0 is the current vehicle, 1 the decal, and 2 and 3 the
	/// extra vehicle offers.
	/// </summary>
	public GameObject[] Tiles;
	public GameObject[] TileSelected;
	public GameObject[] TilesOwned;
	public GameObject[] TilesNotOwned;
	public UILabel[] TilesPrice;
	public UILabel[] TilesTitle;
	public GameObject DecalTileNA;
	/// <summary>
	/// Index of the tile whose vehicle RefreshVehicles and RefreshDecal act on; it is reset to 0
	/// for each new screen.
	/// </summary>
	public int BuyingTile = 0;
	
	/// <summary>
	/// Pools that SetupVehicles draws random offers from; each pick removes its entry so a tile
	/// never repeats another.
	/// </summary>
	private ArrayList VehiclesOwned = new ArrayList();
	private ArrayList VehiclesNotOwned = new ArrayList();
	private ArrayList DecalsOwned = new ArrayList();
	private ArrayList DecalsNotOwned = new ArrayList();
	
	//VEHICLE LIST HERE
	public GameObject VehicleList;
	public GameObject RWDCar;
	public GameObject Bike;
	public GameObject MonoBike;
	public GameObject Limo;
	public GameObject Mini;
	public GameObject MonsterTruck;
	public GameObject Tank;
	public GameObject ThreeWheeler;
	public GameObject Racer;
	public GameObject MuscleCar;
	public GameObject SportsCar;
	public GameObject LiteBike;
	public GameObject Hotrod;
	public GameObject Bus;
	public GameObject PumpkinKart;
	public GameObject Hoverboard;
	/// <summary>
	/// The vehicle object shown on tile 0, or the one picked later by RefreshVehicles; RefreshDecal
	/// recolours it.
	/// </summary>
	private GameObject currentVehicle;
	
	//DECAL LIST HERE
	public UITexture Decal;
	public Texture ArcticCamo;
	public Texture JungleCamo;
	public Texture DesertCamo;
	public Texture Checkmate;
	public Texture Honeycomb;
	public Texture Harlequin;
	public Texture Fishy;
	public Texture GoldFishy;
	public Texture Reptile;
	public Texture Samba;
	public Texture Fairy;
	public Texture Wizard;
	public Texture GreenStripes;
	public Texture RedStripes;
	public Texture Tiger;
	public Texture Zebra;
	public Texture Polkadot;
	public Texture Jester;
	public Texture Tartan;
	public Texture Rainbow;
	
	//Start
	void Start () {
		Instance = this;
	}
	
	/// <summary>
	/// Clears the trophies and lists, then handles each mode. Coins and Flag rank by score and hand
	/// out trophies. Infection ranks by tags and pays by role. Any other mode returns before the
	/// lists and shop tiles are built.
	/// </summary>
	public void NewResultsScreen (string gameMode, bool zombiesWin, bool hostZombie, bool taggedZombie, int playersTaggedByUs) {
		GameMode = gameMode;
		// The mode title is copied from the matchmaker's label, not derived from gameMode.
		GameModeLabel.text = RandomMatchmaker.Instance.modeText.text;
		BuyingTile = 0;
		GoldTrophy.SetActive(false);
		SilverTrophy.SetActive(false);
		BronzeTrophy.SetActive(false);
		ZombieResultsLabel.gameObject.SetActive(false);
		
		PlayerNamesLabel.text = string.Empty;
		ScoresList.text = string.Empty;
		StatusList.text = string.Empty;
		PositionsLabel.text = string.Empty;
		
		if (GameMode == "Coins" || GameMode == "Flag") {
			SortByScore();
			AwardTrophy();
		} else if (GameMode == "Infection") {
			ZombieResultsLabel.gameObject.SetActive(true);
			
			// SortByScore must run before the label loop below, which reads PlayersFinal.
			SortByScore(); //ranked by tags
			
			//check how many zombies there were
			int zombieCount = 0;
			// zombieCount is only counted when survivors win, so it stays 0 in a zombie win.
			if (zombiesWin) {
				Debug.Log("Zombies Win!");
				ZombieResultsLabel.text = "Zombies\nWin!";
			} else {
				Debug.Log("Survivors Win!");
				ZombieResultsLabel.text = "Survivors\nWin!";
				for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
					// Counts every player whose status is anything other than "Survivor",
					// including the local player.
					if (PhotonNetwork.playerList[i].customProperties["InfectedStatus"].ToString() != "Survivor") {
						zombieCount ++;
					}
				}
			}	
			
			// Base payout for zombies. For example, a host zombie who tagged 2 players in a zombie
			// win gets 5 + 5 + 2*3 = 16; a tagged zombie with 1 tag in a loss gets 5 + 3 = 8.
			int creditsToAward = 5;
			// A survivor gets the flat first-place reward and not creditsToAward, whatever
			// zombiesWin says.
			if (hostZombie == false && taggedZombie == false) {
				//we are survivor
				PlayerPrefs.SetInt("InfectionSurvivorWins",PlayerPrefs.GetInt("InfectionSurvivorWins") + 1);
				AwardCredits(firstPlaceReward, true, true);
				ZombieDetailLabel.text = "You escaped:\ntop prize!";
				
				AchievementTriggerManager.Instance.SurvivorWin = true;
				// The achievement needs exactly seven non-survivor players at the end.
				if (zombieCount == 7) {
					AchievementTriggerManager.Instance.HitTrigger("Can't Touch This");
				}
			} else if (hostZombie == true && zombiesWin == true) {
				//we are a Host Zombie AND Zombies won
				PlayerPrefs.SetInt("InfectionZombieWins",PlayerPrefs.GetInt("InfectionZombieWins") + 1);
				creditsToAward += 5;
				creditsToAward += playersTaggedByUs*infectionTagReward;
				AwardCredits(creditsToAward, true, true);
				ZombieDetailLabel.text = "You were host zombie:\ntop prize!";
			} else if (hostZombie == true && zombiesWin == false) {
				//we are a Host Zombie BUT Zombies lost
				creditsToAward += playersTaggedByUs*infectionTagReward;
				AwardCredits(creditsToAward, false, false);
				ZombieDetailLabel.text = "You were host zombie:\nsurvivors escaped";
			} else if (taggedZombie == true && zombiesWin == true) {
				//we are a Tagged Zombie AND Zombies won
				PlayerPrefs.SetInt("InfectionZombieWins",PlayerPrefs.GetInt("InfectionZombieWins") + 1);
				creditsToAward += playersTaggedByUs*infectionTagReward;
				AwardCredits(creditsToAward, true, true);
				ZombieDetailLabel.text = "You were a tagged zombie:\nbonus prize!";
			} else if (taggedZombie == true && zombiesWin == false) {
				//we are a Tagged Zombie BUT Zombies lost
				creditsToAward += playersTaggedByUs*infectionTagReward;
				AwardCredits(creditsToAward, false, false);
				ZombieDetailLabel.text = "You were a tagged zombie:\nsurvivors escaped";
			}
		} else {
			return;
		}
		
		// Builds the four labels in parallel, one line per player in PlayersFinal order, adding a
		// newline before every entry after the first.
		for (int i = 0; i < PlayersFinal.Length; i ++) {
			if (i != 0) {
				PlayerNamesLabel.text = PlayerNamesLabel.text + "\n";
				ScoresList.text = ScoresList.text + "\n";
				PositionsLabel.text = PositionsLabel.text + "\n";
				StatusList.text = StatusList.text + "\n";
			}
			
			//Set list names
			PlayerNamesLabel.text = PlayerNamesLabel.text + PlayersFinal[i].name;
			
			//Set lists positions
			PositionsLabel.text = PositionsLabel.text + positionList[i];
			
			//CoinRun/Flag - set score details
			if (GameMode == "Coins" || GameMode == "Flag") {
				ScoresList.text = ScoresList.text + PlayersFinal[i].GetScore();
				
				StatusLabel.SetActive(false);
				StatusList.gameObject.SetActive(false);
				
				if (GameMode == "Coins") {
					ScoresType.text = "COINS";
				} else if (GameMode == "Flag") {
					ScoresType.text = "FLAGS";
				}
			} else { //Set infection details
				ScoresList.text = ScoresList.text + PlayersFinal[i].GetScore();
				// Shows the first four characters of the status, so "Survivor" appears as "Surv";
				// every status must be at least four characters long.
				StatusList.text = StatusList.text + PlayersFinal[i].customProperties["InfectedStatus"].ToString().Substring(0,4);
				StatusLabel.SetActive(true);
				StatusList.gameObject.SetActive(true);
				ScoresType.text = "TAGS";
			}
		}
		
		// Runs only for the handled modes, because other modes return earlier.
		SetupVehicles();
	}
	
	/// <summary>
	/// An insertion sort into descending score order. Each new player is placed before the first
	/// sorted player with a strictly lower score, so tied players keep their order from the Photon
	/// list. For example, scores A=3, B=5, C=5 become B, C, A.
	/// </summary>
	void SortByScore () {
		//Copy list of players into players array to iterate through and find score ranking
		Players = new PhotonPlayer[PhotonNetwork.playerList.Length];
		Array.Copy(PhotonNetwork.playerList, Players, PhotonNetwork.playerList.Length);
		PlayersFinal = new PhotonPlayer[PhotonNetwork.playerList.Length];
		// PlayersFinal starts as an unsorted copy; slots past sortedPlayers are overwritten as
		// each player is placed.
		Array.Copy(Players, PlayersFinal, PhotonNetwork.playerList.Length);
		PhotonPlayer[] tempArray = new PhotonPlayer[PhotonNetwork.playerList.Length];
		
		int sortedPlayers = 0;
		
		//Sort list
		Debug.Log("SORTING PLAYERS");
		for (int i = 0; i < Players.Length; i ++) {
			if (i == 0) {
				PlayersFinal[0] = Players[0];
				Debug.Log("First run: " + PlayersFinal[0].name);
			} else {
				//Compare new player with sorted players to find correct position
				for (int j = 0; j <= sortedPlayers; j ++) {
					// A strict comparison means an equal score falls through and the player is
					// placed after the players already holding that score.
					if (Players[i].GetScore() > PlayersFinal[j].GetScore()) {
						//array for holding rest of sorted players
						Array.Copy(PlayersFinal, tempArray, PhotonNetwork.playerList.Length);
						//set target position
						PlayersFinal[j] = Players[i];
						//shift rest of players down one
						for (int k = j; k <= sortedPlayers; k ++) {
							PlayersFinal[k+1] = tempArray[k];
						}
						//break
						j = sortedPlayers+1;
					} else {
						// The new score is not higher than any sorted score, so the player goes
						// straight after the last sorted one.
						if (j == sortedPlayers) {
							PlayersFinal[j + 1] = Players[i];
							Debug.Log(PlayersFinal[j + 1].name + " moved to bottom");
						}
					}
				}
				sortedPlayers ++;
			}
		}
	}
	
	/// <summary>
	/// Walks the sorted list, tracking the distinct top three score values, and awards a medal when
	/// the local player's score equals one. It works by value, so tied players share a medal, and
	/// setting i to Length ends the walk after any award. For example, with scores 10, 10, 7, 4 and
	/// a local score of 7, the second 10 is skipped and 7 becomes silver.
	/// </summary>
	void AwardTrophy () {
		float prevScore = -1;
		float silverScore = -1;
		float bronzeScore = -1;
		for(int i = 0; i < PlayersFinal.Length; i ++) {
			if (i == 0) {
				//if first place
				prevScore = PlayersFinal[i].GetScore();
				// Compares score values, so any player tied with the leader counts as first.
				if (PhotonNetwork.player.GetScore() == prevScore) { //first, or tied with first
					if (GameMode == "Coins") {
						PlayerPrefs.SetInt("CoinWins", PlayerPrefs.GetInt("CoinWins") + 1);
					} else if (GameMode == "Flag") {
						PlayerPrefs.SetInt("FlagWins", PlayerPrefs.GetInt("FlagWins") + 1);
					}
					
					GoldTrophy.SetActive(true);
					i = PlayersFinal.Length;
					AwardCredits(firstPlaceReward, true, true);
					
					if (GameMode == "Flag") {
						// Earns the flag achievement when the winner's lead over the next entry is
						// at most one flag.
						if (PlayersFinal.Length > 1 && prevScore - PlayersFinal[1].GetScore() <= 1) {
							AchievementTriggerManager.Instance.ClutchFlagFinish = true;
						}
					}
				}
			} else if (i > 0) {
				// Skips further players tied at a medal score already seen, so each medal goes to
				// one distinct score.
				if (PlayersFinal[i].GetScore() == prevScore || PlayersFinal[i].GetScore() == silverScore) {
					continue;
				}else if (PlayersFinal[i].GetScore() < prevScore && PlayersFinal[i].GetScore() > silverScore) { //if second place
					silverScore = PlayersFinal[i].GetScore();
					if (PhotonNetwork.player.GetScore() == silverScore) {
						SilverTrophy.SetActive(true);
						i = PlayersFinal.Length;
						AwardCredits(secondPlaceReward, false, true);
					}
				} else if (PlayersFinal[i].GetScore() < silverScore && PlayersFinal[i].GetScore() > bronzeScore) { //if third place
					bronzeScore = PlayersFinal[i].GetScore();
					if (PhotonNetwork.player.GetScore() == bronzeScore) {
						BronzeTrophy.SetActive(true);
						i = PlayersFinal.Length;
						AwardCredits(thirdPlaceReward, false, true);
					}
				} else if (PhotonNetwork.player.GetScore() < bronzeScore) {
					i = PlayersFinal.Length;
					AwardCredits(bonusPlaceReward, false, false);
				}
			}
		}
	}
	
	/// <summary>
	/// Deposits the credits, grants the same amount as experience, shows the total, and records the
	/// win and podium flags for achievements.
	/// </summary>
	void AwardCredits (int amount, bool gameWon, bool podium) {
		CurrencyManager.Instance.Deposit(amount);
		PlayerLevel.Instance.GiveEXP(amount);
		creditsWon.text = "Won " + amount + " Credits";
		
		//Achievement triggers
		AchievementTriggerManager.Instance.GameWon = gameWon;
		AchievementTriggerManager.Instance.PodiumFinish = podium;
	}

	#region items shop
	/// <summary>
	/// Hides every vehicle first, so activeSelf later marks the vehicles already placed on a tile.
	/// The order matters: SetDecalOwnedList reads the tile 0 title that ShowCurrentVehicle writes.
	/// </summary>
	void SetupVehicles() {
		//Turn off all objects in list
		foreach (Transform child in VehicleList.transform) {
		   child.gameObject.SetActive(false);
		}
		
		//turn on owned
		ShowCurrentVehicle();
		
		//Get lists of owned and not owned
		SetVehicleOwnedLists();
		
		//Get lists of Decals owned
		SetDecalOwnedList();
		
		//grab a random owned and not owned
		if (VehiclesNotOwned.Count > 1) {
			SetRandomNonOwnedVehicle(2);
			SetRandomNonOwnedVehicle(3);
		} else if (VehiclesNotOwned.Count == 1) {
			SetRandomOwnedVehicle(2);
			SetRandomNonOwnedVehicle(3);
		} else {
			SetRandomOwnedVehicle(2);
			SetRandomOwnedVehicle(3);
		}
		
		if (DecalsNotOwned.Count > 0) {
			SetRandomNonOwnedDecal();
		} else {
			SetRandomOwnedDecal();
		}
	}
	
	//Vehicles
	void ShowCurrentVehicle () {
		Tiles[1].SetActive(true);
		DecalTileNA.SetActive(false);
		TileSelected[0].SetActive(true);
		TilesOwned[0].SetActive(false);
		currentVehicle = null;
		if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.RWDCar) {
			currentVehicle = RWDCar;
		} else if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.Bike) {
			currentVehicle = Bike;
		} else if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.MonoBike) {
			currentVehicle = MonoBike;
		} else if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.Limo) {
			currentVehicle = Limo;
		} else if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.Mini) {
			currentVehicle = Mini;
		} else if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.MonsterTruck) {
			currentVehicle = MonsterTruck;
		} else if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.Tank) {
			currentVehicle = Tank;
		} else if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.ThreeWheeler) {
			currentVehicle = ThreeWheeler;
		} else if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.Racer) {
			currentVehicle = Racer;
		} else if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.MuscleCar) {
			currentVehicle = MuscleCar;
		} else if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.SportsCar) {
			currentVehicle = SportsCar;
		} else if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.LiteBike) {
			currentVehicle = LiteBike;
		} else if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.Hotrod) {
			currentVehicle = Hotrod;
		} else if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.Bus) {
			currentVehicle = Bus;
		} else if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.PumpkinKart) {
			currentVehicle = PumpkinKart;
			// The pumpkin kart has no decal tile; a not-available panel is shown in its place.
			Tiles[1].SetActive(false);
			DecalTileNA.SetActive(true);
		} else if (AchievementTriggerManager.Instance.CurrentVehicle == AchievementTriggerManager.Vehicles.Hoverboard) {
			currentVehicle = Hoverboard;
		}
		
		ShowTargetVehicle(0, currentVehicle, true);
	}
	
	/// <summary>
	/// Places a vehicle on a tile and sets its display title. The title is then used as the key for
	/// price, purchase-type and colour lookups, and RefreshVehicles matches these same strings.
	/// </summary>
	void ShowTargetVehicle (int tileNum, GameObject target, bool owned) {
		string name = target.name;
		if (name == "RWDCar") {
			name = "RWD Car";
		}
		// Objects named Monowheel, Endear and Lotus share titles with other vehicles, so they look
		// up the same prices.
		if (name == "Monowheel") {
			name = "MonoBike";
		}
		if (name == "MonsterTruck") {
			name = "Monster Truck";
		}
		if (name == "ThreeWheeler") {
			name = "3 Wheeler";
		}
		if (name == "Endear") {
			name = "3 Wheeler";
		}
		if (name == "MuscleCar") {
			name = "Muscle Car";
		}
		if (name == "SportsCar") {
			name = "Sports Car";
		}
		if (name == "Lotus") {
			name = "Sports Car";
		}
		if (name == "PumpkinKart") {
			name = "Pumpkin Kart";
		}
		
		target.SetActive(true);
		// Moves the model onto the tile, then lifts it: the hoverboard by 0.12 and others by 0.06;
		// the MonoBike keeps the tile height.
		target.transform.position = Tiles[tileNum].transform.position;
		if (name == "MonoBike") {
			target.transform.position = new Vector3(
				target.transform.position.x, 
				target.transform.position.y, 
				target.transform.position.z);
		} else if (name == "Hoverboard") {
			target.transform.position = new Vector3(
				target.transform.position.x, 
				target.transform.position.y+0.12f, 
				target.transform.position.z);
		} else {
			target.transform.position = new Vector3(
				target.transform.position.x, 
				target.transform.position.y+0.06f, 
				target.transform.position.z);
		}
		TilesTitle[tileNum].text = name;
		
		ColourManager.Instance.ApplyColour(target, true);
		
		if (owned == false) {
			TilesNotOwned[tileNum].SetActive(true);
			TilesOwned[tileNum].SetActive(false);
			TileSelected[tileNum].SetActive(false);
			string title = string.Empty;
			// Builds the in-app purchase key from the title without spaces, in lower case; for
			// example, "Sports Car" becomes "unlocksportscar".
			title = TilesTitle[tileNum].text.Replace(" ", string.Empty);
			title = title.ToLower();
			// The default price text; it is kept if the purchase type is none of Cr, IAP or Mult.
			TilesPrice[tileNum].text = OnlineVehicleManager.Instance.GetPrice(TilesTitle[tileNum].text) + " credits";
			if (OnlineVehicleManager.Instance.GetPurchaseType(TilesTitle[tileNum].text) == "Cr") {
				TilesPrice[tileNum].text = OnlineVehicleManager.Instance.GetPrice(TilesTitle[tileNum].text) + " credits\n";
			} else if (OnlineVehicleManager.Instance.GetPurchaseType(TilesTitle[tileNum].text) == "IAP") {
				// Web player builds cannot make in-app purchases, so IAP-only items show a notice
				// and Mult items show only the credit price.
				if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer) {
					TilesPrice[tileNum].text = "Mobile Only\n";
				} else {
					TilesPrice[tileNum].text = CurrencyManager.Instance.GetIAPCost("unlock" + title, false);
				}
			} else if (OnlineVehicleManager.Instance.GetPurchaseType(TilesTitle[tileNum].text) == "Mult") {
				if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer) {
					TilesPrice[tileNum].text = OnlineVehicleManager.Instance.GetPrice(TilesTitle[tileNum].text) + " credits\n";
				} else {
					TilesPrice[tileNum].text = OnlineVehicleManager.Instance.GetPrice(TilesTitle[tileNum].text) + " credits\n" + CurrencyManager.Instance.GetIAPCost("unlock" + title, false);
				}
			}
		} else {
			// Tile 0's badges are set by ShowCurrentVehicle, so only the offer tiles are marked as
			// owned here.
			if (tileNum != 0) {
				TilesPrice[tileNum].text = string.Empty;
				TilesNotOwned[tileNum].SetActive(false);
				TilesOwned[tileNum].SetActive(true);
				TileSelected[tileNum].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds both pools from the unlock state; the keys passed in are the unlock names, such as
	/// "3Wheeler".
	/// </summary>
	void SetVehicleOwnedLists () {
		VehiclesOwned.Clear();
		VehiclesNotOwned.Clear();
		
		SetVehicleOwned("RWDCar", RWDCar);
		SetVehicleOwned("Bike", Bike);
		SetVehicleOwned("MonoBike", MonoBike);
		SetVehicleOwned("Limo", Limo);
		SetVehicleOwned("Mini", Mini);
		SetVehicleOwned("MonsterTruck", MonsterTruck);
		SetVehicleOwned("Tank", Tank);
		SetVehicleOwned("3Wheeler", ThreeWheeler);
		SetVehicleOwned("Racer", Racer);
		SetVehicleOwned("MuscleCar", MuscleCar);
		SetVehicleOwned("SportsCar", SportsCar);
		SetVehicleOwned("LiteBike", LiteBike);
		SetVehicleOwned("Hotrod", Hotrod);
		SetVehicleOwned("Bus", Bus);
		SetVehicleOwned("PumpkinKart", PumpkinKart);
		SetVehicleOwned("Hoverboard", Hoverboard);
	}
	
	void SetVehicleOwned (string name, GameObject vehicle) {
		if (OnlineVehicleManager.Instance.isUnlocked(name)) {
			VehiclesOwned.Add(vehicle);
		} else {
			// The pumpkin kart is never added to the not-owned pool, so it is never offered for
			// sale; once unlocked it can appear as an owned offer.
			if (name != "PumpkinKart") {
				VehiclesNotOwned.Add(vehicle);
			}
		}
	}
	
	/// <summary>
	/// Random.Range with integers excludes the upper bound, so any entry can be picked. A vehicle
	/// that is already active is dropped and the draw repeats, which needs enough owned vehicles
	/// left in the pool.
	/// </summary>
	void SetRandomOwnedVehicle (int tileNum) {
		int rng = UnityEngine.Random.Range(0, VehiclesOwned.Count);
		GameObject target = VehiclesOwned[rng] as GameObject;
		VehiclesOwned.RemoveAt(rng);
		if (target.activeSelf) {
			SetRandomOwnedVehicle(tileNum);
		} else {
			ShowTargetVehicle(tileNum, target, true);
		}
	}
	
	void SetRandomNonOwnedVehicle (int tileNum) {
		int rng = UnityEngine.Random.Range(0, VehiclesNotOwned.Count);
		GameObject target = VehiclesNotOwned[rng] as GameObject;
		VehiclesNotOwned.RemoveAt(rng);
		// An unowned pick that is already shown falls back to an owned vehicle for this tile.
		if (target.activeSelf) {
			SetRandomOwnedVehicle(tileNum);
		} else {
			ShowTargetVehicle(tileNum, target, false);
		}
	}
	
	//Decals
	void SetDecalOwnedList () {
		DecalsOwned.Clear();
		DecalsNotOwned.Clear();
		
		SetDecalOwned(ArcticCamo);
		SetDecalOwned(JungleCamo);
		SetDecalOwned(DesertCamo);
		SetDecalOwned(Checkmate);
		SetDecalOwned(Honeycomb);
		SetDecalOwned(Harlequin);
		SetDecalOwned(Fishy);
		SetDecalOwned(GoldFishy);
		SetDecalOwned(Reptile);
		SetDecalOwned(Samba);
		SetDecalOwned(Fairy);
		SetDecalOwned(Wizard);
		SetDecalOwned(GreenStripes);
		SetDecalOwned(RedStripes);
		SetDecalOwned(Tiger);
		SetDecalOwned(Zebra);
		SetDecalOwned(Polkadot);
		SetDecalOwned(Jester);
		SetDecalOwned(Tartan);
		SetDecalOwned(Rainbow);
	}
	
	void SetDecalOwned (Texture decal) {
		if (OnlineVehicleManager.Instance.hasPremiumSkin(TilesTitle[0].text, decal.name)) {
			// The decal already applied to the current vehicle is left out of the owned pool, so
			// the owned offer is always a different decal.
			if (OnlineVehicleManager.Instance.GetColour(TilesTitle[0].text) != decal.name) {
				DecalsOwned.Add(decal);
			}
		} else {
			DecalsNotOwned.Add(decal);
		}
	}
	
	/// <summary>
	/// Expects at least one owned decal; with an empty pool the index 0 is out of range.
	/// </summary>
	void SetRandomOwnedDecal () {
		int rng = UnityEngine.Random.Range(0, DecalsOwned.Count);
		Texture target = DecalsOwned[rng] as Texture;
		ShowTargetDecal(target);
		TilesNotOwned[1].SetActive(false);
		TileSelected[1].SetActive(false);
		TilesOwned[1].SetActive(true);
	}
	
	void SetRandomNonOwnedDecal () {
		int rng = UnityEngine.Random.Range(0, DecalsNotOwned.Count);
		Texture target = DecalsNotOwned[rng] as Texture;
		ShowTargetDecal(target);
		TilesNotOwned[1].SetActive(true);
		TileSelected[1].SetActive(false);
		TilesOwned[1].SetActive(false);
	}
	
	void ShowTargetDecal (Texture target) {
		Decal.mainTexture = target;
		TilesTitle[1].text = target.name;
		
		// The upgrade cost is looked up by the tile 0 vehicle's title and the decal's name.
		TilesPrice[1].text = OnlineVehicleManager.Instance.GetUpgradeCost(TilesTitle[0].text, target.name) + " credits";
	}
	
	/// <summary>
	/// Sets the decal tile's state for the vehicle on BuyingTile. An owned decal is selected if it
	/// is that vehicle's current colour, otherwise it is marked as owned. An unowned decal shows
	/// its price. When apply is true, both the preview and the player's car are recoloured and the
	/// name refresh is scheduled.
	/// </summary>
	public void RefreshDecal (bool apply = true) {
		if (GameMode == "FreeRoam") { return; }
		
		if (OnlineVehicleManager.Instance.hasPremiumSkin(TilesTitle[BuyingTile].text, TilesTitle[1].text)) {
			TilesNotOwned[1].SetActive(false);
			TileSelected[1].SetActive(true);
			TilesOwned[1].SetActive(false);
			TilesPrice[1].text = string.Empty;
			
			if (OnlineVehicleManager.Instance.GetColour(TilesTitle[BuyingTile].text) != TilesTitle[1].text) {
				TileSelected[1].SetActive(false);
				TilesOwned[1].SetActive(true);
			}
			
			if (apply) {
				ColourManager.Instance.ApplyColour (currentVehicle, true);
				ColourManager.Instance.ApplyColour (PhotonController.Instance.playerCar, true);
				RandomMatchmaker.Instance.updateNames = true;
				RandomMatchmaker.Instance.nameUpdateTimer = 3;
			}
		} else {
			TilesNotOwned[1].SetActive(true);
			TileSelected[1].SetActive(false);
			TilesOwned[1].SetActive(false);
			TilesPrice[1].text = OnlineVehicleManager.Instance.GetUpgradeCost(TilesTitle[BuyingTile].text, TilesTitle[1].text) + " credits";
		}
	}
	
	/// <summary>
	/// Maps the BuyingTile title back to its vehicle object, using the display strings set by
	/// ShowTargetVehicle. It marks that tile as selected, reverts the other vehicle tiles that are
	/// not for sale to owned, and then refreshes the decal tile for the new vehicle.
	/// </summary>
	public void RefreshVehicles () {
		if (GameMode == "FreeRoam") { return; }
		
		int target = BuyingTile;
		if (TilesTitle[target].text == "RWD Car") {
			currentVehicle = RWDCar;
		}
		if (TilesTitle[target].text == "Bike") {
			currentVehicle = Bike;
		}
		if (TilesTitle[target].text == "MonoBike") {
			currentVehicle = MonoBike;
		}
		if (TilesTitle[target].text == "Limo") {
			currentVehicle = Limo;
		}
		if (TilesTitle[target].text == "Mini") {
			currentVehicle = Mini;
		}
		if (TilesTitle[target].text == "Monster Truck") {
			currentVehicle = MonsterTruck;
		}
		if (TilesTitle[target].text == "Tank") {
			currentVehicle = Tank;
		}
		if (TilesTitle[target].text == "3 Wheeler") {
			currentVehicle = ThreeWheeler;
		}
		if (TilesTitle[target].text == "Racer") {
			currentVehicle = Racer;
		}
		if (TilesTitle[target].text == "Muscle Car") {
			currentVehicle = MuscleCar;
		}
		if (TilesTitle[target].text == "Sports Car") {
			currentVehicle = SportsCar;
		}
		if (TilesTitle[target].text == "LiteBike") {
			currentVehicle = LiteBike;
		}
		if (TilesTitle[target].text == "Hotrod") {
			currentVehicle = Hotrod;
		}
		if (TilesTitle[target].text == "Bus") {
			currentVehicle = Bus;
		}
		if (TilesTitle[target].text == "Hoverboard") {
			currentVehicle = Hoverboard;
		}
		if (TilesTitle[target].text == "Pumpkin Kart") {
			currentVehicle = PumpkinKart;
			Tiles[1].SetActive(false);
			DecalTileNA.SetActive(true);
		} else {
			Tiles[1].SetActive(true);
			DecalTileNA.SetActive(false);
		}
		
		// Only tiles 0, 2 and 3 hold vehicles; for any other BuyingTile the badges are left as
		// they are.
		if (target == 0) {
			TilesOwned[0].SetActive(false);
			TileSelected[0].SetActive(true);
			// A tile still showing its not-owned badge is left alone, so only owned offers lose
			// their selected state.
			if (!TilesNotOwned[2].activeSelf) {
				TileSelected[2].SetActive(false);
				TilesOwned[2].SetActive(true);
			}
			if (!TilesNotOwned[3].activeSelf) {
				TileSelected[3].SetActive(false);
				TilesOwned[3].SetActive(true);
			}
		} else if (target == 2) {
			TileSelected[0].SetActive(false);
			TilesOwned[0].SetActive(true);
			TileSelected[0].SetActive(false);
			TileSelected[2].SetActive(true);
			TilesOwned[2].SetActive(false);
			TilesNotOwned[2].SetActive(false);
			if (!TilesNotOwned[3].activeSelf) {
				TileSelected[3].SetActive(false);
				TilesOwned[3].SetActive(true);
			}
		} else if (target == 3) {
			TileSelected[0].SetActive(false);
			TilesOwned[0].SetActive(true);
			TileSelected[0].SetActive(false);
			TileSelected[3].SetActive(true);
			TilesOwned[3].SetActive(false);
			TilesNotOwned[3].SetActive(false);
			if (!TilesNotOwned[2].activeSelf) {
				TileSelected[2].SetActive(false);
				TilesOwned[2].SetActive(true);
			}
		}
		
		// Passes false so the decal tile is updated without reapplying colours.
		RefreshDecal(false);
		
		ControlScript.Instance.ShowCurrentVehicle();
		RandomMatchmaker.Instance.updateNames = true;
		RandomMatchmaker.Instance.nameUpdateTimer = 2;
	}
	#endregion
}
