/*
 * Achievement tests that drive the game through the Game and Player helpers. Each test begins with
 * Game.Fresh, Game.Level1, Online or Solo, which set the game's statics back and clear
 * PlayerPrefs, so no unlock carries over from another test. Unlock state is read only from saved
 * prefs: "Ach: name" holds "true" or "false" and "AchProg: name" holds the progress. Triggers are
 * fired by sending OnTriggerEnter straight to scene objects instead of driving cars into them.
 * Popups are read as the children of UI Root/AchievementUI, and list pages as the rows under the
 * manager's ListObject.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class AchievementTests
{
	/// <summary>
	/// Read on each use rather than stored, because Game.Fresh sets the game's static fields back
	/// between tests.
	/// </summary>
	static AchievementTriggerManager Atm { get { return AchievementTriggerManager.Instance; } }
	/// <summary>
	/// A key that was never written and a saved "false" both count as locked; only the exact string
	/// "true" counts as unlocked.
	/// </summary>
	static bool Unlocked(string name) { return PlayerPrefs.GetString("Ach: " + name) == "true"; }
	static int Credits() { return CurrencyManager.Instance.CheckBalance(); }
	static Transform List() { return AchievementManager.Instance.ListObject.transform; }
	/// <summary>
	/// First throws when no row on the current page has that title, so a missing row fails with an
	/// exception rather than an assertion.
	/// </summary>
	static Transform Row(string title) { return List().Cast<Transform>().First(r => r.Find("Title").GetComponent<UILabel>().text == title); }
	static string Text(Transform t, string child) { return t.Find(child).GetComponent<UILabel>().text; }
	/// <summary>
	/// Cast works because Transform enumerates its children; the array is a snapshot, so it is read
	/// again after each wait.
	/// </summary>
	static Transform[] Popups() { return Game.Find("UI Root/AchievementUI").transform.Cast<Transform>().ToArray(); }
	/// <summary>
	/// The triggers in these tests answer to this front collider: the online trigger test shows the
	/// car's main collider does not fire them.
	/// </summary>
	static Collider Front(GameObject car) { return car.transform.Find("Colliders/frontcol").GetComponent<Collider>(); }
	/// <summary>
	/// SendMessage calls the handler directly, so no physics step or overlap is needed to fire a
	/// trigger.
	/// </summary>
	static void Enter(string path, Collider other) { Game.Find(path).SendMessage("OnTriggerEnter", other); }

	// In an online room of our own, as a player who pressed "new game" in the lobby: our car (of that
	// garage number), tagged PlayerCar.
	static GameObject Online(int vehicle = 0)
	{
		// Fresh comes first because it deletes all prefs, and the vehicle pref must be set before
		// the level loads. The 3 s wait lets the matchmaker reach "Connected", as the statistics
		// test checks, and the 1 s after NewGame lets our car spawn.
		Game.Fresh();
		PlayerPrefs.SetInt("MultiPlayerVehicle", vehicle);
		Player.LoadLevel(1);
		Player.Run(3f);
		RandomMatchmaker.Instance.NewGame();
		Player.Run(1f);
		// Stops a setup that failed to go online from showing up later as a wrong online-only
		// achievement result.
		Assert.True(ControlScript.Instance.multiPlayer);
		return GameObject.FindGameObjectWithTag("PlayerCar");
	}

	// A solo game in the first car, as the solo menu starts it.
	static GameObject Solo()
	{
		// The car is taken from ControlScript's solo list after one frame, so it is not looked up
		// by the PlayerCar tag that Online uses.
		Game.Level1();
		ControlScript.Instance.StartSoloMode();
		Player.Frame();
		return ControlScript.Instance.SoloVehicles[0];
	}

	[Fact]
	public void Seventy_achievements_load_seeded_or_saved_and_the_general_page_shows()
	{
		Game.Fresh();
		PlayerPrefs.SetString("Ach: Scrooge", "true");
		PlayerPrefs.SetString("Ach: Priority Mail", "false");
		PlayerPrefs.SetInt("AchProg: Priority Mail", 12);
		PlayerPrefs.SetInt("BonusDropsCollected", 12);
		Player.LoadLevel(1);
		Player.Frame();
		Player.Frame();
		// These keys were never saved before loading, so they show the seeded defaults: "false"
		// for each unlock and 0 for each progress.
		Assert.Equal("false", PlayerPrefs.GetString("Ach: Level 10"));
		Assert.Equal(0, PlayerPrefs.GetInt("AchProg: Two Games In One", -1));
		Assert.Equal("false", PlayerPrefs.GetString("Ach: Didn’t Need Them Anyway"));
		Assert.Equal("false", PlayerPrefs.GetString("Ach: Flag Hoarder"));
		// The general page holds 25 rows; with 24 on the vehicles page and 21 on the modes page,
		// that makes the 70 in the label below.
		Assert.Equal(25, List().childCount);
		// The saved progress and the BonusDropsCollected stat are both 12, so this row reads
		// 12/250 whichever of the two it shows.
		Assert.Equal("12/250", Text(Row("Priority Mail"), "ProgressLabel"));
		// The saved "true" of Scrooge is counted here, while the saved "false" of Priority Mail
		// stays locked.
		Assert.Equal("Achievements Unlocked\n2/70", ControlScript.Instance.AchievementsUnlockedLabel.text);
	}

	[Fact]
	public void Achievement_pages_list_rows_and_count_unlocked()
	{
		Game.Level1();
		ControlScript control = ControlScript.Instance;
		Atm.HitTrigger("Found A Wrench");
		control.AchievementsPage();
		Player.Frame();
		Assert.True(control.AchievementsPanel.activeSelf);
		Assert.False(control.OnlineMainPanel.activeSelf);
		Assert.Equal(25, List().childCount);
		Assert.Equal("Achievements Unlocked\n1/70", control.AchievementsUnlockedLabel.text);
		Transform level = Row("Level 10");
		Assert.Equal("Reach Level 10", Text(level, "Description"));
		Assert.Equal("10\ncr", Text(level, "Reward"));
		Assert.Equal("1/10", Text(level, "ProgressLabel"));
		// The bar's value is progress over target: 1/10 = 0.1, compared to three decimal places.
		Assert.Equal(0.1f, level.Find("ProgressBar").GetComponent<UISlider>().value, 3);

		control.SwitchToVehicles();
		Player.Frame();
		Assert.Equal(24, List().childCount);
		Transform wrench = Row("Found A Wrench");
		Assert.Equal("Unlocked", Text(wrench, "ProgressLabel"));
		// Once a row is unlocked its reward text is blank, and its bar is full, its trophy gold
		// and its coin green.
		Assert.Equal("", Text(wrench, "Reward"));
		Assert.Equal(1f, wrench.Find("ProgressBar").GetComponent<UISlider>().value);
		Assert.Same(AchievementManager.Instance.GoldTrophy, wrench.Find("Trophy").GetComponent<UITexture>().mainTexture);
		Assert.Equal(Color.green, wrench.Find("Coin").GetComponent<UITexture>().color);

		control.SwitchToModes();
		Player.Frame();
		Assert.Equal(21, List().childCount);
		Assert.Equal("0/50", Text(Row("Zombie Training Wheels"), "ProgressLabel"));
		control.SwitchToGeneral();
		Player.Frame();
		Assert.Equal(25, List().childCount);
		control.AchievementsBack();
		Assert.False(control.AchievementsPanel.activeSelf);
		// AchievementsBack swaps the panels back without a frame in between.
		Assert.True(control.OnlineMainPanel.activeSelf);
	}

	[Fact]
	public void Statistic_achievements_unlock_from_level_and_mode_stats()
	{
		Game.Fresh();
		PlayerPrefs.SetInt("CoinWins", 1);
		PlayerPrefs.SetInt("InfectionZombieTags", 12);
		Player.LoadLevel(1);
		Player.Run(3f);
		Assert.Equal("Connected", RandomMatchmaker.Instance.connectionStatusText.text);
		// CoinWins = 1 is enough to unlock Pocket Money, but for Bank Job Newbie it only counts as
		// progress 1.
		Assert.True(Unlocked("Pocket Money"));
		Assert.False(Unlocked("Bank Job Newbie"));
		Assert.Equal(1, PlayerPrefs.GetInt("AchProg: Bank Job Newbie"));
		Assert.Equal(12, PlayerPrefs.GetInt("AchProg: Zombie Training Wheels"));

		Player.Press("F6");
		Player.Frame();
		Player.Release("F6");
		// F6 takes the player to level 15. Level 10's progress is capped at its target of 10,
		// while Level 20 records the full 15.
		Assert.Equal(15, PlayerLevel.Instance.playerLevel);
		Assert.True(Unlocked("Level 10"));
		Assert.Equal(10, PlayerPrefs.GetInt("AchProg: Level 10"));
		Assert.False(Unlocked("Level 20"));
		Assert.Equal(15, PlayerPrefs.GetInt("AchProg: Level 20"));
	}

	[Fact]
	public void Unlock_saves_pays_queues_a_popup_and_reports()
	{
		Game.Level1();
		int before = Credits();
		string log = Game.Output(() => AchievementManager.Instance.CheckAchievement("Just The Way I Like It"));
		Assert.Equal("true", PlayerPrefs.GetString("Ach: Just The Way I Like It"));
		Assert.Equal(1, PlayerPrefs.GetInt("AchProg: Just The Way I Like It"));
		// The reward for this achievement is 50 credits, paid at the moment it unlocks.
		Assert.Equal(before + 50, Credits());
		Assert.Contains("Analytics event: Achievement/Unlocked/Just The Way I Like It", log);
		Transform popup = Assert.Single(Popups());
		// The popup is an instance of a prefab, hence the "(Clone)" name.
		Assert.Equal("PopupAnimation(Clone)", popup.name);
		Assert.Equal("Just The Way I Like It", popup.GetComponent<AchievementPopupAnimation>().Title.text);
	}

	[Fact]
	public void Trigger_manager_starts_on_defaults_runs_timers_and_clears_them_between_rounds()
	{
		Game.Level1();
		Assert.Equal(AchievementTriggerManager.Vehicles.RWDCar, Atm.CurrentVehicle);
		Assert.Equal(AchievementTriggerManager.Maps.ClassicMap, Atm.CurrentMap);
		Assert.Equal(AchievementTriggerManager.Modes.FreeRoam, Atm.CurrentMode);
		Atm.BusTimerActive = true;
		Atm.TyreTimerActive = true;
		Player.Run(1f);
		// The timers count game time while they are active; the precision argument allows ±0.05 s.
		Assert.Equal(1f, Atm.BusTimer, 1);
		Atm.BusTimerFailed = true;
		Player.Run(1f);
		// While BusTimerFailed is set the bus timer stops at 1 s, but the tyre timer keeps
		// counting to 2 s.
		Assert.Equal(1f, Atm.BusTimer, 1);
		Assert.Equal(2f, Atm.TyreTimer, 1);

		// online, the host's mode (re)set clears the round's trackers
		Online();
		Atm.TyreTimerActive = true;
		Atm.BusTimerFailed = true;
		Atm.ZombieTags = 3;
		Atm.goldCoinsCollected = 2;
		Atm.TookLastFlag = true;
		// During these 3 s the host sets the mode, and that clears every tracker set above.
		string log = Game.Output(() => Player.Run(3f));
		Assert.Contains("New mode set as: FreeRoam", log);
		Assert.Equal(AchievementTriggerManager.Modes.FreeRoam, Atm.CurrentMode);
		Assert.False(Atm.BusTimerFailed || Atm.TyreTimerActive || Atm.TookLastFlag);
		Assert.Equal(0, Atm.ZombieTags + Atm.goldCoinsCollected);
	}

	[Fact]
	public void Hit_trigger_unlocks_by_name_once()
	{
		Game.Level1();
		int before = Credits();
		Atm.HitTrigger("Who Left This Here?");
		Atm.HitTrigger("Who Left This Here?");
		Assert.True(Unlocked("Who Left This Here?"));
		// Paid once: +10, not +20, and there is only one popup, so the second call with the same
		// name does nothing.
		Assert.Equal(before + 10, Credits());
		Assert.Single(Popups());
		string log = Game.Output(() => Atm.HitTrigger("No Such Thing"));
		Assert.Contains("Error: Can't find achievement: No Such Thing", log);
	}

	[Fact]
	public void Round_end_crate_and_level_up_test_their_conditions()
	{
		Game.Level1();
		Atm.CurrentMap = AchievementTriggerManager.Maps.Coliseum;
		Atm.CurrentVehicle = AchievementTriggerManager.Vehicles.Bike;
		Atm.GameWon = false;
		Atm.GameModeEnded();
		// A round that is not won unlocks neither of these, even with the right map and vehicle.
		Assert.False(Unlocked("On My First Whistle") || Unlocked("Where’s My Rider?"));

		Atm.GameWon = true;
		Atm.GameModeEnded();
		Assert.True(Unlocked("On My First Whistle"));
		Assert.True(Unlocked("Where’s My Rider?"));
		Assert.False(Unlocked("On My Second Whistle"));
		// The second win on the Coliseum unlocks the second whistle, so wins are counted across
		// GameModeEnded calls.
		Atm.GameModeEnded();
		Assert.True(Unlocked("On My Second Whistle"));

		Atm.CollectedBonusCrate();
		// A crate on the Coliseum does not count as home turf; the next crate is on the Airport
		// with one saved drop.
		Assert.False(Unlocked("On Home Turf"));
		Atm.CurrentMap = AchievementTriggerManager.Maps.Airport;
		PlayerPrefs.SetInt("BonusDropsCollected", 1);
		Atm.CollectedBonusCrate();
		Assert.True(Unlocked("On Home Turf"));
		Assert.True(Unlocked("Special Delivery"));

		// our Bus online over 50mph (25 m/s) for 61 s: the round's end unlocks "Bomb On The Bus!"; one dip fails it
		for (int dip = 0; dip < 2; dip++)
		{
			// Online() clears all prefs, so an unlock from the first pass cannot carry into the
			// second.
			GameObject bus = Online(20);
			bus.GetComponent<VehicleParent>().GasPedalOn();
			// The time scale speeds up the drive. It is set back to 1 before the round ends, so
			// the end-of-round waits run at normal speed.
			Time.timeScale = 30;
			Time.fixedDeltaTime = 0.5f;
			for (int i = 0; i < 126; i++)
			{
				// On the second pass only frame 60 drops to 0 m/s. That single frame below the
				// speed is enough to fail the achievement.
				bus.rigidbody.velocity = new Vector3(0, 0, dip == 1 && i == 60 ? 0 : 25);
				Player.Frame();
			}
			Time.timeScale = 1;
			RandomMatchmaker.Instance.photonView.RPC("EndCurrentGame", PhotonTargets.All, false);
			Player.Run(2.1f);
			// Passes only when the achievement unlocks on the clean pass and stays locked on the
			// pass with the dip.
			Assert.Equal(dip == 0, Unlocked("Bomb On The Bus!"));
		}
	}

	[Fact]
	public void Achievement_trigger_fires_its_name_for_our_car_online_only()
	{
		GameObject car = Solo();
		Enter("ClassicMap/PrizeSlots", Front(car));
		// In a solo game the trigger does nothing, even for our own car's front collider.
		Assert.False(Unlocked("Getting Dizzy Now"));

		car = Online();
		GameObject enemy = (GameObject)Object.Instantiate(Levels.Prefabs["PhotonBike"]);
		enemy.tag = "EnemyCar";
		Enter("ClassicMap/PrizeSlots", Front(enemy));
		Enter("ClassicMap/PrizeSlots", car.GetComponent<Collider>());
		// Neither an enemy car's front collider nor our car's main collider fires the trigger
		// online.
		Assert.False(Unlocked("Getting Dizzy Now"));
		Enter("ClassicMap/PrizeSlots", Front(car));
		Assert.True(Unlocked("Getting Dizzy Now"));
	}

	[Fact]
	public void LiteBike_tunnel_needs_start_mid_finish_in_order()
	{
		Collider front = Front(Online());
		Enter("ClassicMap/LiteBikeTunnel/TunnelStart", front);
		// Start then finish with no mid is not enough; mid, then start, then finish fails too, so
		// the order must be start, mid, finish.
		Enter("ClassicMap/LiteBikeTunnel/TunnelFinish", front);
		Assert.False(Unlocked("Two Games In One"));
		Enter("ClassicMap/LiteBikeTunnel/TunnelMid", front);
		Enter("ClassicMap/LiteBikeTunnel/TunnelStart", front);
		Enter("ClassicMap/LiteBikeTunnel/TunnelFinish", front);
		Assert.False(Unlocked("Two Games In One"));

		Enter("ClassicMap/LiteBikeTunnel/TunnelStart", front);
		Enter("ClassicMap/LiteBikeTunnel/TunnelMid", front);
		// Hitting an object during the run spoils it, even in the right order.
		Atm.HitObjectLiteBikeTunnel = true;
		Enter("ClassicMap/LiteBikeTunnel/TunnelFinish", front);
		Assert.False(Unlocked("Two Games In One"));

		Enter("ClassicMap/LiteBikeTunnel/TunnelStart", front);
		Enter("ClassicMap/LiteBikeTunnel/TunnelMid", front);
		// The flag set above is never cleared by the test itself, so this run passing shows that a
		// later pass through the tunnel clears it.
		Enter("ClassicMap/LiteBikeTunnel/TunnelFinish", front);
		Assert.True(Unlocked("Two Games In One"));
	}

	[Fact]
	public void Popups_play_one_at_a_time_and_wait_for_the_results_screen_in_the_free_build()
	{
		Online();
		Atm.CurrentVehicle = AchievementTriggerManager.Vehicles.Bike;
		Atm.CurrentColour = "Red";
		Atm.GameWon = true;
		Atm.GameModeEnded();
		// These three unlock at once, but only one popup shows at a time.
		Assert.True(Unlocked("Welcome To Stunt Car Arena") && Unlocked("Groovy Baby") && Unlocked("Where’s My Rider?"));
		string first = Assert.Single(Popups()).GetComponent<AchievementPopupAnimation>().Title.text;
		// In the free build popups sit at y 250; the premium test below expects 280.
		Assert.Equal(250f, Popups()[0].localPosition.y);
		// Each popup has finished after 11.5 s and the next one in the queue takes its place,
		// three in all.
		Player.Run(11.5f);
		string second = Assert.Single(Popups()).GetComponent<AchievementPopupAnimation>().Title.text;
		Assert.NotEqual(first, second);
		Player.Run(11.5f);
		Assert.Single(Popups());
		Player.Run(11.5f);
		Assert.Empty(Popups());

		// the round ends: the free build holds popups until the results screen goes
		RandomMatchmaker.Instance.photonView.RPC("EndCurrentGame", PhotonTargets.All, false);
		// The round's end sets ResultsScreen at once, so a popup unlocked from now on is held
		// back, although the unlock itself is saved.
		Assert.True(Atm.ResultsScreen);
		Atm.HitTrigger("Who Left This Here?");
		Assert.True(Unlocked("Who Left This Here?"));
		Player.Run(19f);
		Assert.True(RandomMatchmaker.Instance.NewResultScreen.activeSelf);
		Assert.Empty(Popups());
		// The results screen is up after 19 s; within 4 s more the game goes to free roam, which
		// clears ResultsScreen and releases the held popup.
		string log = Game.Output(() => Player.Run(4f));
		Assert.Contains("Going to Free Roam", log);
		Assert.False(Atm.ResultsScreen);
		Assert.Equal("Who Left This Here?", Assert.Single(Popups()).GetComponent<AchievementPopupAnimation>().Title.text);
	}

	[Fact]
	public void Premium_build_plays_popups_on_the_results_screen()
	{
		Game.Fresh();
		PlayerPrefs.SetString("UnlockedPremiumVersion", "true");
		Player.LoadLevel(1);
		Player.Frame();
		Player.Frame();
		// In the premium build a popup still plays while the results screen is set.
		Atm.ResultsScreen = true;
		Atm.HitTrigger("Who Left This Here?");
		Assert.Single(Popups());
		Assert.Equal(280f, Popups()[0].localPosition.y);
	}

	[Fact]
	public void Popup_fades_in_shows_its_text_fades_out_and_goes()
	{
		Game.Level1();
		Atm.HitTrigger("Found A Wrench");
		AchievementPopupAnimation popup = Popups()[0].GetComponent<AchievementPopupAnimation>();
		Assert.Equal("Found A Wrench", popup.Title.text);
		Assert.Equal("Bought your first vehicle upgrade", popup.Description.text);
		Assert.Equal("10\ncr", popup.Reward.text);
		Assert.Equal("Achievement Unlocked", popup.AchievementUnlockedLabel.text);
		// At 1 s the trophy has faded in, but the slider and text have not started.
		Player.Run(1f);
		Assert.True(popup.Trophy.color.a >= 1f);
		Assert.Equal(0f, popup.MainSlider.value);
		Assert.Equal(0f, popup.Title.alpha);
		// By 2.2 s the slider is fully open and the "Achievement Unlocked" label is fading in.
		Player.Run(1.2f);
		Assert.Equal(1f, popup.MainSlider.value);
		Assert.True(popup.AchievementUnlockedLabel.alpha > 0.9f);
		// By 5.2 s that label is gone and the title, reward and coin show at full alpha.
		Player.Run(3f);
		Assert.Equal(0f, popup.AchievementUnlockedLabel.alpha);
		Assert.Equal(1f, popup.Title.alpha);
		Assert.Equal(1f, popup.Reward.alpha);
		Assert.Equal(1f, popup.CoinTexture.color.a, 2);
		// By 10.7 s the text has faded out and the slider has closed again.
		Player.Run(5.5f);
		Assert.Equal(0f, popup.Title.alpha);
		Assert.Equal(0f, popup.MainSlider.value);
		Player.Run(1.5f);
		// A destroyed object compares equal to null, so this shows the popup removed itself by
		// 12.2 s.
		Assert.True(popup == null);
		Assert.Empty(Popups());
	}

	[Fact]
	public void Slow_motion_trigger_moves_the_camera_and_ramps_time_back()
	{
		GameObject car = Solo();
		Transform cam = ControlScript.Instance.mainCam;
		Transform target = Game.Find("ClassicMap/SlowMoTrigger/CamTarget").transform;
		Enter("ClassicMap/SlowMoTrigger", Front(car));
		Assert.Equal(target.position, cam.position);
		Assert.False(cam.GetComponent<CameraScript>().enabled);
		// The trigger snaps the camera to CamTarget, turns off CameraScript and sets time to 0.2.
		Assert.Equal(0.2f, Time.timeScale);
		Player.Run(1f);
		// After 1 s time is part way back, strictly between the two ends.
		Assert.InRange(Time.timeScale, 0.21f, 0.99f);
		Player.Run(5f);
		// Within 6 s time is back to 1 and the follow camera is on again, without unlocking
		// anything in solo.
		Assert.Equal(1f, Time.timeScale);
		Assert.True(cam.GetComponent<CameraScript>().enabled);
		Assert.False(Unlocked("Look Ma’, No Hands!"));

		car = Online();
		Enter("ClassicMap/SlowMoTrigger", Front(car));
		Assert.True(Unlocked("Look Ma’, No Hands!"));
	}

	[Fact]
	public void Ball_into_goal_slides_the_goal_and_unlocks_online()
	{
		Game.Level1();
		GameObject goal = Game.Find("ClassicMap/Goal");
		Game.Find("ClassicMap/Football").SendMessage("OnTriggerEnter", goal.GetComponent<Collider>());
		Player.Run(0.5f);
		// The goal slides back in z over time: it is near -238.25 after 0.5 s and settles near
		// -239.8 by 1.5 s.
		Assert.InRange(goal.transform.position.z, -238.5f, -238f);
		Player.Run(1f);
		Assert.InRange(goal.transform.position.z, -239.85f, -239.75f);
		Assert.False(Unlocked("This Isn’t A Football Game?"));

		Online();
		goal = Game.Find("ClassicMap/Goal");
		// Online the unlock comes through the ball's collision handler, not the trigger used
		// above.
		Game.Find("ClassicMap/Football").SendMessage("OnCollisionEnter", new Collision { collider = goal.GetComponent<Collider>() });
		Assert.True(Unlocked("This Isn’t A Football Game?"));
	}

	[Fact]
	public void Winning_with_a_vehicle_unlocks_that_vehicle_only_and_coin_rules_need_one_coin_type()
	{
		Game.Level1();
		Atm.GameWon = true;
		Atm.CurrentColour = "White";
		Atm.CurrentVehicle = AchievementTriggerManager.Vehicles.Limo;
		Atm.GameModeEnded();
		Assert.True(Unlocked("Winning In Luxury"));
		// Winning in the limo unlocks only the limo's achievement; the white colour does not
		// unlock Groovy Baby, which the popup test unlocks with red.
		Assert.False(Unlocked("It's Not The Size That Counts"));
		Assert.False(Unlocked("Groovy Baby"));
		Atm.CurrentVehicle = AchievementTriggerManager.Vehicles.Mini;
		Atm.CurrentMode = AchievementTriggerManager.Modes.CoinMode;
		Atm.PodiumFinish = true;
		Atm.goldCoinsCollected = 2;
		Atm.silverCoinsCollected = 1;
		Atm.GameModeEnded();
		Assert.True(Unlocked("It's Not The Size That Counts"));
		// Gold 2 with silver 1 fails A Job In Italy; with silver at 0 the same round passes, so
		// that rule needs a single coin type.
		Assert.False(Unlocked("A Job In Italy"));
		Atm.silverCoinsCollected = 0;
		Atm.GameModeEnded();
		Assert.True(Unlocked("A Job In Italy"));

		Atm.goldCoinsCollected = 0;
		Atm.bronzeCoinsCollected = 3;
		Atm.PlayerCount = 4;
		Atm.GameModeEnded();
		// Three bronze coins pass only in a round with 5 players; with 4 they fail.
		Assert.False(Unlocked("Penny Pincher"));
		Atm.PlayerCount = 5;
		Atm.GameModeEnded();
		Assert.True(Unlocked("Penny Pincher"));
	}

	[Fact]
	public void Timed_and_counted_conditions_need_their_exact_thresholds()
	{
		Game.Level1();
		Atm.GameWon = true;
		Atm.CurrentVehicle = AchievementTriggerManager.Vehicles.Bus;
		Atm.BusTimer = 59.9f;
		Atm.TyreTimer = 29.9f;
		Atm.ZombieTags = 8;
		Atm.GameModeEnded();
		// Each value is just short of its threshold: the bus at 59.9 s, the tyres at 29.9 s, and 8
		// zombie tags, one over the limit of 7.
		Assert.False(Unlocked("Bomb On The Bus!") || Unlocked("Didn’t Need Them Anyway") || Unlocked("Are You Guys Even Trying?"));
		Atm.BusTimer = 61f;
		Atm.BusTimerFailed = true;
		Atm.TyreTimer = 30f;
		Atm.ZombieTags = 7;
		Atm.GameModeEnded();
		// 61 s on the bus does not count once BusTimerFailed is set.
		Assert.False(Unlocked("Bomb On The Bus!"));
		Assert.True(Unlocked("Didn’t Need Them Anyway") && Unlocked("Are You Guys Even Trying?"));
		Atm.BusTimerFailed = false;
		// CheckTrigger tests a single achievement by name with the current tracker values.
		Atm.CheckTrigger("Bomb On The Bus!");
		Assert.True(Unlocked("Bomb On The Bus!"));

		Atm.CurrentVehicle = AchievementTriggerManager.Vehicles.RWDCar;
		Atm.CheckTrigger("This One Is Mine!");
		// This One Is Mine! unlocks only with the Tank as the current vehicle.
		Assert.False(Unlocked("This One Is Mine!"));
		Atm.CurrentVehicle = AchievementTriggerManager.Vehicles.Tank;
		Atm.CheckTrigger("This One Is Mine!");
		Assert.True(Unlocked("This One Is Mine!"));
	}
}
