/*
 * Handles the error panel's buttons and a save-data repair pass over PlayerPrefs. TestSaveData
 * walks every vehicle in the parallel name arrays, then a set of global keys. Wherever a key is
 * missing or holds a value outside its allowed set, it writes a default. Each repair appends a
 * line to FinalOutput, and that text decides whether the on-screen label reports a clean result or
 * a repair. The full list also goes to the analytics tracker and the error log. The other methods
 * reload the scene, quit, or hide the tracker's error panel.
 */
using UnityEngine;

public class ErrorHandler : MonoBehaviour 
{
	/// <summary>
	/// Static handle assigned in Start, so it stays null until this component's Start has run; a
	/// caller reaching it earlier gets null.
	/// </summary>
	public static ErrorHandler Instance;

	public GameObject TestSaveDataButton;
	public UILabel TestSaveDataMessage;

	/// <summary>
	/// Parallel to GoldSilverVehicleNames and VehiclePrices: index i in all three describes the
	/// same vehicle. The loop in TestSaveData indexes the other two with i, so they must have at
	/// least as many entries as this array. Entries here prefix the stat, paint, colour, lock and
	/// price keys, e.g. "Tank_TopSpeed".
	/// </summary>
	string[] VehicleNames = { "3Wheeler", "Bike", "Bus", "Hotrod", "Limo", "LiteBike", "Mini", "MonoBike", "MonsterTruck", "MuscleCar", "Racer", "RWDCar", "SportsCar", "Tank" };
	/// <summary>
	/// Lower-case prefixes used only for the _Gold and _Silver keys, e.g. "mt_Gold" for the entry
	/// at the same index as "MonsterTruck".
	/// </summary>
	string[] GoldSilverVehicleNames = { "3wheeler", "bike", "bus", "hotrod", "limo", "litebike", "mini", "monobike", "mt", "musclecar", "racer", "rwdcar", "sportscar", "tank" };
	/// <summary>
	/// Default written to a vehicle's _Price key when that key is missing; for example index 8
	/// (MonsterTruck) gets 5000.
	/// </summary>
	int[] VehiclePrices = { 0, 3000, 1500, 500, 500, 1500, 3000, 1500, 5000, 1500, 3000, 0, 5000, 500 };
	/// <summary>
	/// A _Colour value is valid if it equals any entry here or any entry in VehicleDecals; the
	/// comparison is exact and case-sensitive.
	/// </summary>
	string[] VehicleColours = { "White", "Black", "Blue", "Cyan", "Gray", "Green", "Magenta", "Red", "Yellow", "Orange", "Purple", "Silver", "Gold" };
	string[] VehicleDecals = { "ArcticCamo", "JungleCamo", "DesertCamo", "Checkmate", "Honeycomb", "Harlequin", "Fishy", "GoldFishy", "Reptile", "Samba", "Fairy", "Wizard", "GreenStripes", "RedStripes", "Tiger", "Zebra", "Polkadot", "Jester", "Tartan", "Rainbow" };

	/// <summary>
	/// Collects one line per repaired key; TestSaveData treats it staying empty as a clean save.
	/// </summary>
	string FinalOutput = string.Empty;

	void Start () 
	{
		Instance=this;
		// The check button starts hidden, and TestSaveData hides it again after it runs.
		TestSaveDataButton.SetActive(false);
	}

	public void ReloadToMenu () 
	{
		TestSaveDataMessage.gameObject.SetActive(false);
		// Leaves the Photon session first, then reloads the currently loaded scene by its index.
		PhotonNetwork.Disconnect();

		Application.LoadLevel(Application.loadedLevel);
	}

	public void QuitGame () 
	{
		Application.Quit();
	}

	public void CloseError ()
	{
		// Depends on AnalyticsTracker.Instance already being set; the panel is the tracker's
		// field, not this component's.
		AnalyticsTracker.Instance.ErrorPanel.SetActive(false);
	}

	public void TestSaveData () 
	{
		// Cleared first so a repeated run reports only what it repairs itself, not the previous
		// run's lines.
		FinalOutput = string.Empty;

		for (int i = 0; i < VehicleNames.Length; i++) 
		{
			// Each key follows the same pattern: a missing key and an out-of-range value are both
			// treated as corrupt, overwritten with a default and logged. Here a negative counter
			// such as -3 becomes 0, while any value of 0 or above is kept.
			if (PlayerPrefs.HasKey(VehicleNames[i])) 
			{
				if (PlayerPrefs.GetInt(VehicleNames[i]) < 0) 
				{
					PlayerPrefs.SetInt(VehicleNames[i], 0);
					FinalOutput = FinalOutput + VehicleNames[i] + " Counter was Corrupt. Reset to 0\n";
				}
			}
			else 
			{
				PlayerPrefs.SetInt(VehicleNames[i], 0);
				FinalOutput = FinalOutput + VehicleNames[i] + " Counter was Corrupt. Reset to 0\n";
			}

			if (PlayerPrefs.HasKey(VehicleNames[i] + "_Acceleration")) 
			{
				// Upgrade stats accept 1 to 6 inclusive, so 0 or 7 is reset to 1. The same rule
				// applies to Brakes, Handling and TopSpeed below.
				if (PlayerPrefs.GetInt(VehicleNames[i] + "_Acceleration") < 1 || PlayerPrefs.GetInt(VehicleNames[i] + "_Acceleration") > 6) 
				{
					PlayerPrefs.SetInt(VehicleNames[i] + "_Acceleration", 1);
					FinalOutput = FinalOutput + VehicleNames[i] + " Acceleration was Corrupt. Reset to 1\n";
				}
			}
			else 
			{
				PlayerPrefs.SetInt(VehicleNames[i] + "_Acceleration", 1);
				FinalOutput = FinalOutput + VehicleNames[i] + " Acceleration was Corrupt. Reset to 1\n";
			}

			if (PlayerPrefs.HasKey(VehicleNames[i] + "_BasicPaint")) 
			{
				// Only 0 and 1 are kept; anything else becomes 0.
				if (PlayerPrefs.GetInt(VehicleNames[i] + "_BasicPaint") < 0 || PlayerPrefs.GetInt(VehicleNames[i] + "_BasicPaint") > 1) 
				{
					PlayerPrefs.SetInt(VehicleNames[i] + "_BasicPaint", 0);
					FinalOutput = FinalOutput + VehicleNames[i] + " Basic Paint was Corrupt. Reset to 0\n";
				}
			}
			else 
			{
				PlayerPrefs.SetInt(VehicleNames[i] + "_BasicPaint", 0);
				FinalOutput = FinalOutput + VehicleNames[i] + " Basic Paint was Corrupt. Reset to 0\n";
			}

			if (PlayerPrefs.HasKey(VehicleNames[i] + "_Brakes")) 
			{
				if (PlayerPrefs.GetInt(VehicleNames[i] + "_Brakes") < 1 || PlayerPrefs.GetInt(VehicleNames[i] + "_Brakes") > 6) 
				{
					PlayerPrefs.SetInt(VehicleNames[i] + "_Brakes", 1);
					FinalOutput = FinalOutput + VehicleNames[i] + " Brakes was Corrupt. Reset to 1\n";
				}
			}
			else 
			{
				PlayerPrefs.SetInt(VehicleNames[i] + "_Brakes", 1);
				FinalOutput = FinalOutput + VehicleNames[i] + " Brakes was Corrupt. Reset to 1\n";
			}

			if (PlayerPrefs.HasKey(VehicleNames[i] + "_Colour")) 
			{
				// Starts as corrupt and is cleared by any match in either list, so "Tiger" (a
				// decal) passes while an unlisted name is replaced by White.
				bool ThisIsCorrupt = true;

				for (int j = 0; j < VehicleColours.Length; j++) 
				{
					if (PlayerPrefs.GetString(VehicleNames[i] + "_Colour") == VehicleColours[j]) 
					{
						ThisIsCorrupt = false;
					}
				}

				for (int j = 0; j < VehicleDecals.Length; j++) 
				{
					if (PlayerPrefs.GetString(VehicleNames[i] + "_Colour") == VehicleDecals[j]) 
					{
						ThisIsCorrupt = false;
					}
				}

				if (ThisIsCorrupt == true) 
				{
					PlayerPrefs.SetString(VehicleNames[i] + "_Colour", "White");
					FinalOutput = FinalOutput + VehicleNames[i] + " Colour was Corrupt. Reset to White\n";
				}
			}
			else 
			{
				PlayerPrefs.SetString(VehicleNames[i] + "_Colour", "White");
				FinalOutput = FinalOutput + VehicleNames[i] + " Colour was Corrupt. Reset to White\n";
			}

			if (PlayerPrefs.HasKey(VehicleNames[i] + "_Handling")) 
			{
				if (PlayerPrefs.GetInt(VehicleNames[i] + "_Handling") < 1 || PlayerPrefs.GetInt(VehicleNames[i] + "_Handling") > 6) 
				{
					PlayerPrefs.SetInt(VehicleNames[i] + "_Handling", 1);
					FinalOutput = FinalOutput + VehicleNames[i] + " Handling was Corrupt. Reset to 1\n";
				}
			}
			else 
			{
				PlayerPrefs.SetInt(VehicleNames[i] + "_Handling", 1);
				FinalOutput = FinalOutput + VehicleNames[i] + " Handling was Corrupt. Reset to 1\n";
			}

			if (PlayerPrefs.HasKey(VehicleNames[i] + "_Locked")) 
			{
				// Stored as text; only the exact strings "True" and "False" survive, so "true"
				// would be reset to "True", leaving the vehicle locked.
				if (PlayerPrefs.GetString(VehicleNames[i] + "_Locked") != "False" && PlayerPrefs.GetString(VehicleNames[i] + "_Locked") != "True") 
				{
					PlayerPrefs.SetString(VehicleNames[i] + "_Locked", "True");
					FinalOutput = FinalOutput + VehicleNames[i] + " Locked was Corrupt. Reset to True\n";
				}
			}
			else 
			{
				PlayerPrefs.SetString(VehicleNames[i] + "_Locked", "True");
				FinalOutput = FinalOutput + VehicleNames[i] + " Locked was Corrupt. Reset to True\n";
			}

			if (PlayerPrefs.HasKey(VehicleNames[i] + "_TopSpeed")) 
			{
				if (PlayerPrefs.GetInt(VehicleNames[i] + "_TopSpeed") < 1 || PlayerPrefs.GetInt(VehicleNames[i] + "_TopSpeed") > 6) 
				{
					PlayerPrefs.SetInt(VehicleNames[i] + "_TopSpeed", 1);
					FinalOutput = FinalOutput + VehicleNames[i] + " Top Speed was Corrupt. Reset to 1\n";
				}
			}
			else 
			{
				PlayerPrefs.SetInt(VehicleNames[i] + "_TopSpeed", 1);
				FinalOutput = FinalOutput + VehicleNames[i] + " Top Speed was Corrupt. Reset to 1\n";
			}

			if (PlayerPrefs.HasKey(GoldSilverVehicleNames[i] + "_Gold")) 
			{
				// Ownership flags use the lower-case prefix array but report under the
				// VehicleNames entry; invalid or missing values reset to "False".
				if (PlayerPrefs.GetString(GoldSilverVehicleNames[i] + "_Gold") != "False" && PlayerPrefs.GetString(GoldSilverVehicleNames[i] + "_Gold") != "True") 
				{
					PlayerPrefs.SetString(GoldSilverVehicleNames[i] + "_Gold", "False");
					FinalOutput = FinalOutput + VehicleNames[i] + " Gold Owned was Corrupt. Reset to False\n";
				}
			}
			else 
			{
				PlayerPrefs.SetString(GoldSilverVehicleNames[i] + "_Gold", "False");
				FinalOutput = FinalOutput + VehicleNames[i] + " Gold Owned was Corrupt. Reset to False\n";
			}

			if (PlayerPrefs.HasKey(GoldSilverVehicleNames[i] + "_Silver")) 
			{
				if (PlayerPrefs.GetString(GoldSilverVehicleNames[i] + "_Silver") != "False" && PlayerPrefs.GetString(GoldSilverVehicleNames[i] + "_Silver") != "True") 
				{
					PlayerPrefs.SetString(GoldSilverVehicleNames[i] + "_Silver", "False");
					FinalOutput = FinalOutput + VehicleNames[i] + " Silver Owned was Corrupt. Reset to False\n";
				}
			}
			else 
			{
				PlayerPrefs.SetString(GoldSilverVehicleNames[i] + "_Silver", "False");
				FinalOutput = FinalOutput + VehicleNames[i] + " Silver Owned was Corrupt. Reset to False\n";
			}
			
			// Price is checked for presence only; any stored integer, including a negative one, is
			// left as it is.
			if (!PlayerPrefs.HasKey(VehicleNames[i] + "_Price")) 
			{
				PlayerPrefs.SetInt(VehicleNames[i] + "_Price", VehiclePrices[i]);
				FinalOutput = FinalOutput + VehicleNames[i] + " Price was Corrupt. Reset to " + VehiclePrices[i] + "\n";
			}
		}

		if (PlayerPrefs.HasKey("AudioLevel")) 
		{
			// Audio accepts 0 or 1; anything else becomes 1, reported as On.
			if (PlayerPrefs.GetInt("AudioLevel") < 0 || PlayerPrefs.GetInt("AudioLevel") > 1) 
			{
				PlayerPrefs.SetInt("AudioLevel", 1);
				FinalOutput += "Audio Setting was Corrupt. Reset to On\n";
			}
		}
		else 
		{
			PlayerPrefs.SetInt("AudioLevel", 1);
			FinalOutput += "Audio Setting was Corrupt. Reset to On\n";
		}

		if (PlayerPrefs.HasKey("GraphicsLevel")) 
		{
			// Only 0 and 2 are accepted; a stored 1 or 3 is reset to 0, reported as Low.
			if (PlayerPrefs.GetInt("GraphicsLevel") != 0 && PlayerPrefs.GetInt("GraphicsLevel") != 2) 
			{
				PlayerPrefs.SetInt("GraphicsLevel", 0);
				FinalOutput += "Graphics Setting was Corrupt. Reset to Low\n";
			}
		}
		else 
		{
			PlayerPrefs.SetInt("GraphicsLevel", 0);
			FinalOutput += "Graphics Setting was Corrupt. Reset to Low\n";
		}

		// From here on the global keys are only checked for existence; an existing key is never
		// inspected or changed, whatever it holds.
		if (!PlayerPrefs.HasKey("BonusDropsCollected")) 
		{
			PlayerPrefs.SetInt("BonusDropsCollected", 0);
			FinalOutput += "Bonus Drops Collected was Corrupt. Reset to 0\n";
		}

		if (!PlayerPrefs.HasKey("CoinBest")) 
		{
			PlayerPrefs.SetInt("CoinBest", 0);
			FinalOutput += "Best Coin Score was Corrupt. Reset to 0\n";
		}

		if (!PlayerPrefs.HasKey("CoinWins")) 
		{
			PlayerPrefs.SetInt("CoinWins", 0);
			FinalOutput += "Coin Mode Wins was Corrupt. Reset to 0\n";
		}

		if (!PlayerPrefs.HasKey("FlagBest")) 
		{
			PlayerPrefs.SetInt("FlagBest", 0);
			FinalOutput += "Best Flag Score was Corrupt. Reset to 0\n";
		}

		if (!PlayerPrefs.HasKey("FlagWins")) 
		{
			PlayerPrefs.SetInt("FlagWins", 0);
			FinalOutput += "Flag Mode Wins was Corrupt. Reset to 0\n";
		}

		if (!PlayerPrefs.HasKey("Highscore")) 
		{
			PlayerPrefs.SetInt("Highscore", 0);
			FinalOutput += "Solo Mode Highscore was Corrupt. Reset to 0\n";
		}

		if (!PlayerPrefs.HasKey("InfectionSurvivorWins")) 
		{
			PlayerPrefs.SetInt("InfectionSurvivorWins", 0);
			FinalOutput += "Infection Survivor Wins was Corrupt. Reset to 0\n";
		}

		if (!PlayerPrefs.HasKey("InfectionZombieTags")) 
		{
			PlayerPrefs.SetInt("InfectionZombieTags", 0);
			FinalOutput += "Infection Zombie Tags was Corrupt. Reset to 0\n";
		}

		if (!PlayerPrefs.HasKey("InfectionZombieWins")) 
		{
			PlayerPrefs.SetInt("InfectionZombieWins", 0);
			FinalOutput += "Infection Zombie Wins was Corrupt. Reset to 0\n";
		}

		if (!PlayerPrefs.HasKey("InitialLogin")) 
		{
			PlayerPrefs.SetInt("InitialLogin", 0);
			FinalOutput += "Initial Login was Corrupt. Reset to 0\n";
		}

		if (!PlayerPrefs.HasKey("LastLogin")) 
		{
			PlayerPrefs.SetString("LastLogin", "10/2/2015 12:00:00 AM");
			FinalOutput += "Last Login was Corrupt. Reset to 10/2/2015 12:00:00 AM\n";
		}

		if (!PlayerPrefs.HasKey("LoginChain")) 
		{
			PlayerPrefs.SetInt("LoginChain", 0);
			FinalOutput += "Login Chain was Corrupt. Reset to 0\n";
		}

		if (!PlayerPrefs.HasKey("MultiPlayerVehicle")) 
		{
			PlayerPrefs.SetInt("MultiPlayerVehicle", 0);
			FinalOutput += "MultiPlayerVehicle was Corrupt. Reset to 0 (RWD Car)\n";
		}

		if (!PlayerPrefs.HasKey("Notifications")) 
		{
			PlayerPrefs.SetString("Notifications", "Disabled");
			FinalOutput += "Notifications was Corrupt. Reset to Disabled\n";
		}

		if (!PlayerPrefs.HasKey("PlayerCurrency")) 
		{
			PlayerPrefs.SetInt("PlayerCurrency", 0);
			FinalOutput += "Player Credits was Corrupt. Reset to 0\n";
		}

		if (!PlayerPrefs.HasKey("PlayerEXP")) 
		{
			PlayerPrefs.SetInt("PlayerEXP", 0);
			FinalOutput += "Player EXP was Corrupt. Reset to 0\n";
		}

		if (!PlayerPrefs.HasKey("PlayerLevel")) 
		{
			PlayerPrefs.SetInt("PlayerLevel", 1);
			FinalOutput += "Player Level was Corrupt. Reset to 1\n";
		}

		if (!PlayerPrefs.HasKey("PremiumPopup")) 
		{
			PlayerPrefs.SetInt("PremiumPopup", 0);
			FinalOutput += "Premium Popup was Corrupt. Reset to 0\n";
		}

		if (!PlayerPrefs.HasKey("UnlockedAll")) 
		{
			PlayerPrefs.SetString("UnlockedAll", "false");
			FinalOutput += "Unlock All was Corrupt. Reset to false\n";
		}

		if (!PlayerPrefs.HasKey("UnlockedPremiumVersion")) 
		{
			PlayerPrefs.SetString("UnlockedPremiumVersion", "false");
			FinalOutput += "Unlock Premium Version was Corrupt. Reset to false\n";
		}

		if (!PlayerPrefs.HasKey("UpdatesPopup")) 
		{
			PlayerPrefs.SetString("UpdatesPopup", "1.0");
			FinalOutput += "Updates Popup was Corrupt. Reset to 1.0\n";
		}

		if (!PlayerPrefs.HasKey("Username")) 
		{
			PlayerPrefs.SetString("Username", "Guest");
			FinalOutput += "Username was Corrupt. Reset to Guest\n";
		}

		// Hide the Test Save Data button
		TestSaveDataButton.SetActive(false);

		// Display an in-game message
		TestSaveDataMessage.gameObject.SetActive(true);

		// Empty output means no key was written during this run.
		if (FinalOutput == string.Empty) 
		{
			FinalOutput = "No errors found in save data";
			TestSaveDataMessage.text = FinalOutput + ".";
		}
		else 
		{
			// The label gets a generic summary, while the detailed repair list goes to the
			// analytics tracker and the log.
			TestSaveDataMessage.text = "Save Data corruption was found. Some data has been restored to default values.";

			AnalyticsTracker.Instance.SaveFileCheckResult(FinalOutput);
		}

		// Logged at error level in both branches, so a clean run also emits "No errors found in
		// save data".
		Debug.LogError(FinalOutput);
	}
}
