/*
 * Builds three name-keyed achievement tables (general, vehicle, mode) and shows one table as a
 * vertical list of template rows. Start must run before anything else: it sets Instance and fills
 * the tables that every public method reads. Gameplay code reports events through CheckAchievement
 * by name. That call recalculates a statistic achievement from its counter or unlocks a trigger
 * achievement outright. CheckAllProgress recalculates every locked statistic achievement.
 * CountAchievementsUnlocked writes the unlocked count against the total to a label.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start, so it is null until this component has started.
	/// </summary>
	public static AchievementManager Instance;
	public Object AchievementTemplate;
	public Texture GoldTrophy;
	public GameObject ListObject;

	/// <summary>
	/// Vertical spacing between list rows, in the list's local units; it is also the first row's
	/// height.
	/// </summary>
	private int yDist = 130;
	/// <summary>
	/// Rows placed in the current refresh; reset to zero at the start of each refresh.
	/// </summary>
	private int achievementsCreated;
	/// <summary>
	/// Fixed once in AchievementSetup and used as the denominator of the unlocked count.
	/// </summary>
	private int totalAchievements;

	private Dictionary<string, Achievement> GeneralAchievements;
	private Dictionary<string, Achievement> VehicleAchievements;
	private Dictionary<string, Achievement> ModeAchievements;

	private void Start () {
		Instance = this;
		AchievementSetup ();
		RefreshAchievementPage ("generalachievements");
	}

	/// <summary>
	/// Each dictionary key must match the name passed to its Achievement, because CheckAchievement
	/// looks achievements up by key while saves use Name. Each constructor call also reads or
	/// writes PlayerPrefs. Achievements built without a criteria argument get NA. The local aliases
	/// only shorten the table rows.
	/// </summary>
	private void AchievementSetup () {
		Achievement.UnlockType trigger = Achievement.UnlockType.Trigger;
		Achievement.UnlockType statistic = Achievement.UnlockType.Statistic;
		Achievement.UnlockCriteria cargo = Achievement.UnlockCriteria.CargoDrops;
		Achievement.UnlockCriteria player = Achievement.UnlockCriteria.PlayerLevel;
		Achievement.UnlockCriteria zombieT = Achievement.UnlockCriteria.ZombieTags;
		Achievement.UnlockCriteria coinW = Achievement.UnlockCriteria.CoinWins;
		Achievement.UnlockCriteria flagW = Achievement.UnlockCriteria.FlagWins;
		Achievement.UnlockCriteria coinB = Achievement.UnlockCriteria.CoinBest;
		Achievement.UnlockCriteria flagB = Achievement.UnlockCriteria.FlagBest;
		Achievement.UnlockCriteria zombieW = Achievement.UnlockCriteria.ZombieWins;
		Achievement.UnlockCriteria survivorW = Achievement.UnlockCriteria.SurvivorWins;

		// A collection initializer calls Add for each entry, so a repeated key throws
		// ArgumentException and setup stops.
		GeneralAchievements = new Dictionary<string,Achievement>() {
			{"Level 10", new Achievement("Level 10", "Reach Level 10", 10, 10, statistic, player)},
			{"Level 20", new Achievement("Level 20", "Reach Level 20", 20, 20, statistic, player)},
			{"Level 30", new Achievement("Level 30", "Reach Level 30", 30, 30, statistic, player)},
			{"Level 40", new Achievement("Level 40", "Reach Level 40", 40, 40, statistic, player)},
			{"Level 50", new Achievement("Level 50", "Reach Level 50", 50, 50, statistic, player)},
			{"Level 60", new Achievement("Level 60", "Reach Level 60", 60, 60, statistic, player)},
			{"Level 70", new Achievement("Level 70", "Reach Level 70", 70, 70, statistic, player)},
			{"Level 80", new Achievement("Level 80", "Reach Level 80", 80, 80, statistic, player)},
			{"Level 90", new Achievement("Level 90", "Reach Level 90", 90, 90, statistic, player)},
			{"Max Level", new Achievement("Max Level", "Reach Level 100", 100, 100, statistic, player)},
			{"Special Delivery", new Achievement("Special Delivery", "Collect your first Cargo Drop", 1, 10, statistic, cargo)},
			{"Priority Mail", new Achievement("Priority Mail", "Collect 250 Cargo Drops", 250, 50, statistic, cargo)},
			{"Welcome To Stunt Car Arena", new Achievement("Welcome To Stunt Car Arena", "Won a game on Classic Map", 1, 10, trigger)},
			{"Getting Dizzy Now", new Achievement("Getting Dizzy Now", "On Classic Map fall through the prize slots of the car drop machine", 1, 10, trigger)},
			{"Look Ma’, No Hands!", new Achievement("Look Ma’, No Hands!", "Trigger the slow-mo jump camera on Classic Map", 1, 10, trigger)},
			{"Two Games In One", new Achievement("Two Games In One", "Drive through the LiteBike tunnel on Classic Map without hitting an obstacle", 1, 10, trigger)},
			{"This Isn’t A Football Game?", new Achievement("This Isn’t A Football Game?", "Get the football into the back of the net on Classic Map", 1, 10, trigger)},
			{"The Power Of 64-bit", new Achievement("The Power Of 64-bit", "Won a Coin game on Block Fort", 1, 10, trigger)},
			{"Getting A Bit Cliché Now", new Achievement("Getting A Bit Cliché Now", "Won an Infected game on Shopping Mall", 1, 10, trigger)},
			{"On My First Whistle", new Achievement("On My First Whistle", "Won a game on the Coliseum", 1, 10, trigger)},
			{"On My Second Whistle", new Achievement("On My Second Whistle", "Won a second game on the Coliseum", 1, 10, trigger)},
			{"Ground Control", new Achievement("Ground Control", "Won a game on Airport", 1, 10, trigger)},
			{"On Home Turf", new Achievement("On Home Turf", "Collect a Cargo Drop on Airport", 1, 10, trigger)},
			{"Thanks For All The Fish", new Achievement("Thanks For All The Fish", "Jump into the sea using the runway ramp on Airport", 1, 10, trigger)},
			{"Who Left This Here?", new Achievement("Who Left This Here?", "Secret Achievement", 1, 10, trigger)},
		};

		VehicleAchievements = new Dictionary<string, Achievement>() {
			{"This One Is Mine!", new Achievement("This One Is Mine!", "Bought your first vehicle", 1, 20, trigger)},
			{"Groovy Baby", new Achievement("Groovy Baby", "Won a game whilst using a new paint job", 1, 10, trigger)},
			{"Found A Wrench", new Achievement("Found A Wrench", "Bought your first vehicle upgrade", 1, 10, trigger)},
			{"Just The Way I Like It", new Achievement("Just The Way I Like It", "Fully upgraded one vehicle", 1, 50, trigger)},
			{"Where’s My Rider?", new Achievement("Where’s My Rider?", "Won a game using the Bike", 1, 10, trigger)},
			{"Do A Barrel Roll", new Achievement("Do A Barrel Roll", "Won a game using the MonoBike", 1, 10, trigger)},
			{"Winning In Luxury", new Achievement("Winning In Luxury", "Won a game using the Limo", 1, 10, trigger)},
			{"It's Not The Size That Counts", new Achievement("It's Not The Size That Counts", "Won a game using the Mini", 1, 10, trigger)},
			{"A Job In Italy", new Achievement("A Job In Italy", "Using the Mini collect only gold coins during a Coin game and get a top 3 finish", 1, 10, trigger)},
			{"Aww He Wants To Go Off-Road", new Achievement("Aww He Wants To Go Off-Road", "Won a game using the Monster Truck", 1, 10, trigger)},
			{"Panzer Vor!", new Achievement("Panzer Vor!", "Won a game using the Tank", 1, 10, trigger)},
			{"Keep It Steady", new Achievement("Keep It Steady", "Won a game using the 3 Wheeler", 1, 10, trigger)},
			{"Clarkson Style", new Achievement("Clarkson Style", "Made the 3 Wheeler reset by tipping it over", 1, 10, trigger)},
			{"Check Out The Rich Kid", new Achievement("Check Out The Rich Kid", "Won a game using the Racer", 1, 10, trigger)},
			{"All-American Muscle", new Achievement("All-American Muscle", "Won a game using the Muscle Car", 1, 10, trigger)},
			{"On Her Majesty's Secret Service", new Achievement("On Her Majesty's Secret Service", "Won a game using the Sports Car", 1, 10, trigger)},
			{"Copy Blue Leader", new Achievement("Copy Blue Leader", "Won a game using the LiteBike", 1, 10, trigger)},
			{"Needs More Flames", new Achievement("Needs More Flames", "Won a game using the Hotrod", 1, 10, trigger)},
			{"Which Way Is London?", new Achievement("Which Way Is London?", "Won a game using the Bus painted red", 1, 10, trigger)},
			{"How Did They Miss This?", new Achievement("How Did They Miss This?", "Won an Infected game as a Survivor using the Bus", 1, 10, trigger)},
			{"Bomb On The Bus!", new Achievement("Bomb On The Bus!", "Don’t let the bus fall under 50mph in one game (minimum 60 seconds)", 1, 10, trigger)},
			{"Pretty Fly For A Stunt Guy", new Achievement("Pretty Fly For A Stunt Guy", "Won a game using a Gold or Chrome skin on any vehicle", 1, 10, trigger)},
			{"Powaaaaaaaaah", new Achievement("Powaaaaaaaaah", "Drained a full tank of boost in one go", 1, 10, trigger)},
			{"Didn’t Need Them Anyway", new Achievement("Didn’t Need Them Anyway", "Won a game having had no tyres for at least 30 seconds", 1, 20, trigger)},
		};

		ModeAchievements = new Dictionary<string, Achievement>() {
			{"Zombie Training Wheels", new Achievement("Zombie Training Wheels", "Tag 50 Players as an Infected", 50, 10, statistic, zombieT)},
			{"Zombie School Graduate", new Achievement("Zombie School Graduate", "Tag 200 Players as an Infected", 200, 25, statistic, zombieT)},
			{"Art Of The Zombie", new Achievement("Art Of The Zombie", "Tag 500 Players as an Infected", 500, 50, statistic, zombieT)},
			{"You’ve Got Green On You", new Achievement("You’ve Got Green On You", "Tag 1000 Players as an Infected", 1000, 100, statistic, zombieT)},
			{"Are You Guys Even Trying?", new Achievement("Are You Guys Even Trying?", "As Host Zombie tag 7 Survivors in one Infected game", 1, 50, trigger)},
			{"Braaaaaiiiiins", new Achievement("Braaaaaiiiiins", "Win your first Infected game as a Zombie", 1, 10, statistic, zombieW)},
			{"Zombie Tamer", new Achievement("Zombie Tamer", "Win your first Infected game as a Survivor", 1, 10, statistic, survivorW)},
			{"Can't Touch This", new Achievement("Can't Touch This", "Win a game of Infected as the only Survivor left against 7 Zombies", 1, 50, trigger)},
			{"Not Gone According To Plan", new Achievement("Not Gone According To Plan", "Zombify yourself through suicide", 1, 10, trigger)},
			{"Pocket Money", new Achievement("Pocket Money", "Won your first Coin game", 1, 10, statistic, coinW)},
			{"Bank Job Newbie", new Achievement("Bank Job Newbie", "Won 20 Coin games", 20, 25, statistic, coinW)},
			{"Gonna Need A Bigger Vault", new Achievement("Gonna Need A Bigger Vault", "Won 100 Coin games", 100, 50, statistic, coinW)},
			{"Time To Buy An Island", new Achievement("Time To Buy An Island", "Won 250 Coin games", 250, 100, statistic, coinW)},
			{"Penny Pincher", new Achievement("Penny Pincher", "Top 3 finish in a Coin game by only collecting bronze coins (5+ players)", 1, 25, trigger)},
			{"Scrooge", new Achievement("Scrooge", "In a Coin game score over 50 coins", 50, 10, statistic, coinB)},
			{"I Like Flags", new Achievement("I Like Flags", "Won your first Flag game", 1, 10, statistic, flagW)},
			{"All These Flags Belong To Me", new Achievement("All These Flags Belong To Me", "Won 20 Flag games", 20, 25, statistic, flagW)},
			{"The Flag Emperor", new Achievement("The Flag Emperor", "Won 100 Flag games", 100, 50, statistic, flagW)},
			{"The Flag Conqueror", new Achievement("The Flag Conqueror", "Won 250 Flag games", 250, 100, statistic, flagW)},
			{"Clutch Finish", new Achievement("Clutch Finish", "Took the last flag to win a Flag game (won by 1 point or tie)", 1, 10, trigger)},
			{"Flag Hoarder", new Achievement("Flag Hoarder","In a Flag game score 8 or more flags", 8, 10, statistic, flagB)}
		};

		// With the tables as listed, this is 25 + 24 + 21 = 70.
		totalAchievements = GeneralAchievements.Count + VehicleAchievements.Count + ModeAchievements.Count;
	}

	/// <summary>
	/// Accepts only the three page names. Any other value is logged and returns before the UI is
	/// touched. Every row calls CheckProgress, so opening a page can itself unlock achievements and
	/// pay rewards.
	/// </summary>
	public void RefreshAchievementPage (string page) {
		UILabel titleLabel = new UILabel ();
		UILabel descLabel = new UILabel ();
		UILabel progLabel = new UILabel ();
		UILabel progressLabel = new UILabel ();
		UILabel rewardLabel = new UILabel ();
		UISlider progressSlider;
		UITexture trophy, coin;
		float progress = 0f;
		float target = 0f;
		int listPos = yDist;
		achievementsCreated = 0;

		Dictionary<string, Achievement> curAch = new Dictionary<string, Achievement>();

		if (page == "generalachievements") {
			curAch = GeneralAchievements;
		} else if (page == "vehiclesachievements") {
			curAch = VehicleAchievements;
		} else if (page == "modesachievements") {
			curAch = ModeAchievements;
		} else{
			Debug.LogError ("Null parameter passed: " + page + ". Aborting achievement refresh.");
			return;
		}

		// Finds the container again by tag if the reference was lost, for example when its object
		// was destroyed.
		if (!ListObject) {
			ResetListObject();
		}
		
		// Unity defers Destroy until the end of the frame, so removing children inside this loop
		// does not disturb the enumeration.
		foreach (Transform child in ListObject.transform) {//destroy current achievements
			Destroy (child.gameObject);
		}


		foreach( KeyValuePair<string, Achievement> ach in curAch ){//create new

			// The template must contain children named Title, Description, Reward, ProgressLabel
			// and ProgressBar, plus Trophy and Coin for unlocked rows. FindChild returns null for
			// a missing child, and the GetComponent call then throws.
			GameObject go = (GameObject)Instantiate (AchievementTemplate);
			go.transform.parent = ListObject.transform;
			go.transform.localScale = new Vector3 (1, 1, 1);
			// Rows step downward from the top. The first sits at 130, then 130 - 130*1 = 0, then
			// -130, then -260. The formula alone would also give 130 for the first row.
			if (achievementsCreated == 0) {
				listPos = yDist;
			} else {
				listPos = yDist - (yDist*achievementsCreated);
			}
			go.transform.localPosition = new Vector3 (0, listPos, 0);
			achievementsCreated++;
			titleLabel = go.transform.FindChild("Title").GetComponent<UILabel>();
			descLabel = go.transform.FindChild("Description").GetComponent<UILabel>();
			rewardLabel = go.transform.FindChild("Reward").GetComponent<UILabel>();
			progressLabel = go.transform.FindChild("ProgressLabel").GetComponent<UILabel>();
			progressSlider = go.transform.FindChild("ProgressBar").GetComponent<UISlider>();
			// Runs before the values are read, so the row shows current progress and reflects an
			// unlock that happens here.
			ach.Value.CheckProgress();

			titleLabel.text = ach.Value.Name;
			descLabel.text = ach.Value.Description;

			// Locked rows show the reward and a progress fraction. Progress and target are floats
			// so the division is not integer division. Example: 125 of 250 gives 0.5, where
			// integer division would give 0.
			if (!ach.Value.Unlocked) {
				rewardLabel.text = ach.Value.Reward + "\ncr"; 
				progressLabel.text = ach.Value.Progress + "/" + ach.Value.Target;
				progress = ach.Value.Progress;
				target = ach.Value.Target;
				progressSlider.value = (progress/target);
			} else {
				rewardLabel.text = string.Empty;
				progressLabel.text = "Unlocked";
				progressSlider.value = 1;
				trophy = go.transform.FindChild("Trophy").GetComponent<UITexture>();
				coin = go.transform.FindChild("Coin").GetComponent<UITexture>();
				trophy.mainTexture = GoldTrophy;
				coin.color = Color.green;
			}

		}

		// The total label is refreshed only with the general page, and that includes the first
		// display from Start.
		if (page == "generalachievements") {
			CountAchievementsUnlocked ();
		}
	}


	/// <summary>
	/// Counts unlocked achievements across all three tables and shows, for example, "Achievements
	/// Unlocked\n12/70". Needs ControlScript.Instance to exist.
	/// </summary>
	public void CountAchievementsUnlocked () {
		int achievementsUnlocked = 0;
		Dictionary<string, Achievement> curAch = new Dictionary<string, Achievement>();
		for (int i = 0; i < 3; i++) {
			if (i == 0) {
				curAch = GeneralAchievements;
			} else if (i == 1) {
				curAch = VehicleAchievements;
			} else if (i == 2) {
				curAch = ModeAchievements;
			}
			
			foreach( KeyValuePair<string, Achievement> ach in curAch ) {
				if( ach.Value.Unlocked) {
					achievementsUnlocked++;
				}
			}
		}
		
		ControlScript.Instance.AchievementsUnlockedLabel.text = "Achievements Unlocked" + "\n" + achievementsUnlocked.ToString() + "/" + totalAchievements.ToString();
	}

	/// <summary>
	/// Trigger and already-unlocked achievements return at once from CheckProgress, so only locked
	/// statistic achievements change. Several can unlock in one call, and each one queues its own
	/// popup.
	/// </summary>
	public void CheckAllProgress () {
		Dictionary<string, Achievement> curAch = new Dictionary<string, Achievement>();
		for (int i = 0; i < 3; i++) {
			if (i == 0) {
				curAch = GeneralAchievements;
			} else if (i == 1) {
				curAch = VehicleAchievements;
			} else {
				curAch = ModeAchievements;
			}
			foreach( KeyValuePair<string, Achievement> ach in curAch ) {
				ach.Value.CheckProgress();
			}
		}
	}

	/// <summary>
	/// Searches general, then vehicle, then mode tables; the first table containing the name wins.
	/// For statistic achievements the caller is expected to update the PlayerPrefs counter before
	/// calling. Trigger achievements unlock at once, and the Unlocked check stops a second reward.
	/// </summary>
	public void CheckAchievement (string achievementName) {
		Achievement ach;
		if (GeneralAchievements.ContainsKey(achievementName)) {
			ach = GeneralAchievements[achievementName];
		} else if (VehicleAchievements.ContainsKey(achievementName)) {
			ach = VehicleAchievements[achievementName];
		} else if (ModeAchievements.ContainsKey(achievementName)) {
			ach = ModeAchievements[achievementName];
		} else {
			Debug.LogError ("Error: Can't find achievement: " + achievementName);
			return;
		}

		if (ach.mUnlockType == Achievement.UnlockType.Statistic) {
			ach.CheckProgress ();
		} else {
			if (ach.Unlocked) return;
			ach.UnlockAchievement ();
		}
	}

	/// <summary>
	/// An active object tagged AchievementList must exist in the scene, or ListObject stays null.
	/// </summary>
	private void ResetListObject () {
		ListObject = GameObject.FindGameObjectWithTag("AchievementList");
	}
}
