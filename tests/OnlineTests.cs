/*
 * Plays the online mode against PhotonServer, through which tests add rooms, join other players,
 * send RPCs as them and read the RPCs the game sent. Lobby restarts and connects, InRoom creates a
 * room and adds other players, Scheduled repeats that with new seeds until the master picks the
 * wanted mode, and Go ends the countdown and starts driving. Tests chain these helpers in that
 * order. Mark and Earned measure credits won without counting achievement rewards. The shared
 * "Player" collection keeps these tests from running in parallel, since they share the scene,
 * prefs and static fields.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class OnlineTests
{
	static RandomMatchmaker MM { get { return RandomMatchmaker.Instance; } }
	static ControlScript CS { get { return ControlScript.Instance; } }
	static ResultsManager RM { get { return ResultsManager.Instance; } }
	/// <summary>
	/// On and Text look up a path under UI Root. Transform.Find gives null for a wrong path, and
	/// the call then throws.
	/// </summary>
	static bool On(string path) { return GameObject.Find("UI Root").transform.Find(path).gameObject.activeSelf; }
	static UILabel Text(string path) { return GameObject.Find("UI Root").transform.Find(path).GetComponent<UILabel>(); }
	/// <summary>
	/// The local car is found by its PlayerCar tag, while other players' cars are tagged EnemyCar.
	/// </summary>
	static GameObject Car { get { return GameObject.FindGameObjectWithTag("PlayerCar"); } }
	/// <summary>
	/// Tests trigger pickups by sending OnTriggerEnter with a car's front collider.
	/// </summary>
	static Collider Front(GameObject car) { return car.transform.Find("Colliders/frontcol").GetComponent<Collider>(); }
	static int Credits { get { return CurrencyManager.Instance.CheckBalance(); } }
	// total EXP over the levels reached (caps 10, 15, then 10 more each level)
	static int Exp { get { int t = PlayerLevel.Instance.playerEXP; for (int l = 1; l < PlayerLevel.Instance.playerLevel; l++) t += l == 1 ? 10 : 5 + 10 * l - 10; return t; } }
	// the credits the unlocked achievements have paid
	static int AchievementRewards()
	{
		// Reads the three private achievement dictionaries by reflection and adds up the rewards
		// of the unlocked ones.
		int sum = 0;
		foreach (string list in new[] { "GeneralAchievements", "VehicleAchievements", "ModeAchievements" })
			foreach (Achievement a in ((Dictionary<string, Achievement>)typeof(AchievementManager).GetField(list, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(AchievementManager.Instance)).Values)
				if (a.Unlocked) sum += a.Reward;
		return sum;
	}
	// credits earned since the mark, apart from achievement rewards
	static int mark;
	/// <summary>
	/// For example, 100 credits with 20 from achievements gives a mark of 80. A later balance of
	/// 125 with 25 from achievements gives Earned = 20, so achievements unlocked by a win are not
	/// counted.
	/// </summary>
	static void Mark() { mark = Credits - AchievementRewards(); }
	static int Earned { get { return Credits - AchievementRewards() - mark; } }

	// level 1 from the start, connected and in the lobby; a returning user unless told
	static void Lobby(bool returning = true, string name = null)
	{
		Game.Fresh();
		// InitialLogin set to 1 skips the first-login panel. Without it, a new player starts as
		// Guest on that panel.
		if (returning) PlayerPrefs.SetInt("InitialLogin", 1);
		if (name != null) PlayerPrefs.SetString("Username", name);
		Player.LoadLevel(1);
		Player.Frame();
		Player.Frame();
		// The short run lets the client reach the lobby.
		Player.Run(0.2f);
	}

	// another player's client enters this room with its properties and its car
	static PhotonPlayer Other(string name, int level = 3)
	{
		PhotonPlayer p = PhotonServer.Join(name);
		Hashtable props = new Hashtable();
		props["InfectedStatus"] = "Survivor";
		props["PlayerLevel"] = level;
		p.SetCustomProperties(props);
		// Each car is placed 30 units along x per player ID, so different players' cars start
		// apart.
		PhotonServer.Instantiate(p, "PhotonBike", new Vector3(30 * p.ID, 0, 0), Quaternion.identity);
		return p;
	}

	static List<PhotonPlayer> InRoom(int others)
	{
		Lobby();
		MM.NewGame();
		Player.Run(0.1f);
		List<PhotonPlayer> list = new List<PhotonPlayer>();
		// The other players are named P2, P3 and so on, after the local player.
		for (int i = 0; i < others; i++) list.Add(Other("P" + (i + 2)));
		return list;
	}

	// The master's draw: the first seed whose schedule is this mode (and this host zombie, bonus drop).
	static List<PhotonPlayer> Scheduled(string mode, int others = 1, bool? drop = null, int zombie = 0)
	{
		// Each try rebuilds the room from scratch, seeds Unity's random generator and runs 2.1 s,
		// enough for the master to send SetNextGameMode. The captured log shows whether a bonus
		// drop was scheduled.
		for (int seed = 1; seed < 300; seed++)
		{
			List<PhotonPlayer> list = InRoom(others);
			UnityEngine.Random.seed = seed;
			string log = Game.Output(() => Player.Run(2.1f));
			PhotonServer.SentRPC next = PhotonServer.Sent.Find(s => s.method == "SetNextGameMode");
			PhotonServer.SentRPC host = PhotonServer.Sent.Find(s => s.method == "HostZombie");
			if ((string)next.args[0] != mode) continue;
			if (drop != null && log.Contains("Bonus drop will go") != drop) continue;
			// HostZombie's first argument is the chosen player's ID, and a zombie value of 0
			// accepts any choice.
			if (zombie != 0 && (int)host.args[0] != zombie) continue;
			// the host zombie's own client marks itself
			PhotonPlayer other = list.Find(o => o.ID == zombie);
			// When another player is host zombie, the test sets that status for it, as its own
			// client would. When the local player is host zombie, nothing is set here.
			if (other != null) { Hashtable status = new Hashtable(); status["InfectedStatus"] = "HostZombie"; other.SetCustomProperties(status); }
			return list;
		}
		// The test fails when none of the 299 seeds fits.
		throw new Exception("no seed gives " + mode);
	}

	// the countdown runs out and the round starts; the player holds the gas (an idle player is kicked)
	static void Go()
	{
		Player.Run(10.2f);
		Car.GetComponent<VehicleParent>().GasPedalOn();
	}

	[Fact]
	public void First_login_as_Guest_opens_the_first_login_panel()
	{
		// A saved name counts as a login, so InitialLogin becomes 1 and the daily bonus opens.
		Lobby(false);
		Assert.Equal("Guest", PhotonNetwork.playerName);
		Assert.True(CS.FirstLoginPanel.activeSelf);
		Assert.False(CS.LandingPanel.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("InitialLogin"));

		Lobby(false, "Bob");
		Assert.Equal(1, PlayerPrefs.GetInt("InitialLogin"));
		Assert.True(CS.DailyLoginPanel.activeSelf);

		Lobby();
		Assert.True(CS.DailyLoginPanel.activeSelf);
		Assert.False(CS.FirstLoginPanel.activeSelf);
	}

	[Fact]
	public void Banned_name_at_login_becomes_a_nice_name()
	{
		// A banned login name is replaced by one of BannedWords.NiceNames, which is also saved
		// over the stored name.
		Lobby(true, "BigDickDan");
		Assert.Contains(PhotonNetwork.playerName, BannedWords.NiceNames);
		Assert.Equal(PhotonNetwork.playerName, PlayerPrefs.GetString("Username"));
	}

	[Fact]
	public void SetUsername_and_the_initial_username()
	{
		Lobby(false);
		MM.nameInput.value = "Speedy";
		// SetUsername saves the name and shows the saved label. A banned name is swapped for a
		// nice name before saving.
		MM.SetUsername();
		Assert.Equal("Speedy", PlayerPrefs.GetString("Username"));
		Assert.True(MM.savedLabel.activeSelf);
		MM.nameInput.value = "xXSH1TXx";
		MM.SetUsername();
		Assert.Contains(PlayerPrefs.GetString("Username"), BannedWords.NiceNames);

		MM.initialNameInput.value = "Zed";
		// The first-login form saves the name, sets InitialLogin and moves on to the landing panel
		// with the daily bonus.
		MM.SetInitialUsername();
		Assert.Equal("Zed", PlayerPrefs.GetString("Username"));
		Assert.Equal(1, PlayerPrefs.GetInt("InitialLogin"));
		Assert.False(CS.FirstLoginPanel.activeSelf);
		Assert.True(CS.LandingPanel.activeSelf);
		Assert.True(CS.DailyLoginPanel.activeSelf);
	}

	[Fact]
	public void Legacy_login_popup()
	{
		Lobby();
		// The legacy mode-select login opens its popup and disables the single-player button's
		// collider.
		MM.SendMessage("ModeSelectMultiPlayerOnline");
		Assert.True(On("ModeSelect/LoginPopup"));
		Assert.False(Game.Find("UI Root/ModeSelect/SinglePlayerButton").GetComponent<Collider>().enabled);
		UIInput input = Game.Get<UIInput>("UI Root/ModeSelect/LoginPopup/UsernameInput/Label");
		input.defaultText = "Guest";
		MM.SendMessage("LoginButton");
		Assert.Equal("Guest", PhotonNetwork.playerName);
		input.value = "Legacy";
		MM.SendMessage("LoginButton");
		Assert.Equal("Legacy", PhotonNetwork.playerName);

		GameObject.Find("UI Root").transform.Find("ModeSelect/LoginError").gameObject.SetActive(true);
		input.value = "Other";
		// While the login error is showing, LoginButton leaves the player name unchanged.
		MM.SendMessage("LoginButton");
		Assert.Equal("Legacy", PhotonNetwork.playerName);
	}

	[Fact]
	public void Room_list_is_rebuilt_every_10_s()
	{
		Lobby();
		PhotonServer.AddRoom("Alpha", 2, 6);
		// A full room (6 of 6) gets no join button.
		PhotonServer.AddRoom("Full", 6, 6);
		CS.CloseLandingPanel();
		Player.Run(0.1f);
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("JoinGameButton");
		Assert.Single(buttons);
		Assert.Equal("Alpha", buttons[0].transform.Find("GameName").GetComponent<UILabel>().text);
		Assert.Equal("Players: 2/6", buttons[0].transform.Find("PlayerCount").GetComponent<UILabel>().text);
		Assert.Same(GameObject.FindGameObjectWithTag("UIGrid").transform, buttons[0].transform.parent);

		PhotonServer.AddRoom("Beta", 1, 4);
		// A room added after the first build is missing at 5 s and listed by 10.1 s.
		Player.Run(5f);
		Assert.Single(GameObject.FindGameObjectsWithTag("JoinGameButton"));
		Player.Run(5.1f);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("JoinGameButton").Length);
		Assert.Equal("10", MM.playersOnlineLabel.text);
	}

	[Fact]
	public void Create_join_listed_and_join_random()
	{
		Lobby();
		// Creating a room shows the Creating text and names the room after the player.
		MM.NewGame();
		Assert.Equal("Creating\nSession", MM.loadingText.text);
		Player.Run(0.1f);
		Assert.Equal("Guest's game", PhotonNetwork.room.name);

		Lobby();
		PhotonServer.AddRoom("Alpha", 2, 6);
		CS.CloseLandingPanel();
		Player.Run(0.1f);
		// Joining a listed room makes this client a member that is not the master.
		GameObject.FindGameObjectWithTag("JoinGameButton").GetComponent<JoinExistingGame>().JoinGame();
		Assert.Equal("Joining\nSession", MM.loadingText.text);
		Player.Run(0.1f);
		Assert.Equal("Alpha", PhotonNetwork.room.name);
		Assert.False(PhotonNetwork.isMasterClient);

		Lobby();
		PhotonServer.AddRoom("Open", 1, 6);
		MM.JoinRandomGame();
		Player.Run(0.1f);
		Assert.Equal("Open", PhotonNetwork.room.name);

		Lobby();
		// With no open room, JoinRandomGame creates the player's own room.
		MM.JoinRandomGame();
		Player.Run(0.1f);
		Assert.Equal("Guest's game", PhotonNetwork.room.name);
	}

	[Fact]
	public void Name_taken_join_failed_timeout_and_the_error_popup()
	{
		Lobby();
		// When the name is taken, a different name starting with it is used.
		PhotonServer.AddRoom("Guest's game", 1, 6);
		MM.NewGame();
		Player.Run(0.1f);
		Assert.StartsWith("Guest's game", PhotonNetwork.room.name);
		Assert.NotEqual("Guest's game", PhotonNetwork.room.name);

		Lobby();
		// Joining an unknown room shows the error popup with the join error code and hides the
		// loading panel. Closing the popup returns to the online main panel.
		MM.JoinExisting("Nowhere");
		Player.Run(0.1f);
		Assert.True(On("ErrorPopup"));
		Assert.Equal("Error: 32758", Text("ErrorPopup/ErrorCode").text);
		Assert.StartsWith("Failed to join room.", Text("ErrorPopup/ErrorMessage").text);
		Assert.False(MM.panelLoading.activeSelf);
		MM.CloseErrorPopup();
		Assert.False(On("ErrorPopup"));
		Assert.True(CS.OnlineMainPanel.activeSelf);

		Lobby();
		// With answer false, requests go unanswered. The timeout popup shows between 5 and 5.3 s,
		// and closing it disconnects and replaces the matchmaker.
		PhotonServer.answer = false;
		MM.JoinRandomGame();
		Player.Run(5f);
		Assert.False(On("ErrorPopup"));
		Player.Run(0.3f);
		Assert.Equal("Error: 408", Text("ErrorPopup/ErrorCode").text);
		Assert.Equal("Connection timed out.", Text("ErrorPopup/ErrorMessage").text);
		RandomMatchmaker old = MM;
		MM.CloseErrorPopup();
		Assert.Equal(PeerState.PeerCreated, PhotonNetwork.connectionStateDetailed);
		Player.Frame();
		Assert.True(old == null);
	}

	[Fact]
	public void Create_fails_after_five_taken_names()
	{
		Lobby();
		PhotonServer.AddRoom("Guest's game", 1, 6);
		// With the name and 10000 numbered variants taken, creation gives up with an error and
		// leaves no room.
		for (int r = 0; r < 10000; r++) PhotonServer.AddRoom("Guest's game" + r, 1, 6);
		MM.NewGame();
		Player.Run(0.2f);
		Assert.True(On("ErrorPopup"));
		Assert.Equal("Error: 32766", Text("ErrorPopup/ErrorCode").text);
		Assert.Null(PhotonNetwork.room);
	}

	[Fact]
	public void Region_refresh_reconnects_to_the_best_server()
	{
		Lobby();
		// RefreshServer stores eu as the best region and is back in the lobby within 0.1 s.
		MM.RefreshServer();
		Assert.Equal(CloudRegionCode.eu, PhotonHandler.BestRegionCodeInPreferences);
		Player.Run(0.1f);
		Assert.Equal(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
	}

	[Fact]
	public void to_J76_Entering_a_room_spawns_the_own_car()
	{
		Lobby();
		// The saved vehicle choice 2 spawns the PhotonBike.
		PlayerPrefs.SetInt("MultiPlayerVehicle", 2);
		MM.NewGame();
		Player.Run(0.1f);
		Assert.True(MM.PhotonControl.activeSelf);
		Assert.True(CS.multiPlayer);
		// Solo pickups, balls and cones are switched off online.
		Assert.False(CS.StandardPickups.activeSelf);
		Assert.False(CS.BallPitBalls.activeSelf);
		Assert.False(CS.FootballCones.activeSelf);
		Assert.Equal("Waiting for players", Text("ModeCountdown").text);
		Assert.False(On("OnlineLobby"));
		Assert.True(On("MenuButtonMultiplayer"));
		GameObject car = Car;
		Assert.Equal("PhotonBike(Clone)", car.name);
		// The own car's Info nameplate stays hidden.
		Assert.False(car.transform.Find("Info").gameObject.activeSelf);
		Assert.Same(car.transform, ControlScript.camScript.target);
	}

	[Fact]
	public void Ping_fps_player_list_and_escape()
	{
		InRoom(1);
		Player.Run(1.1f);
		// The ping and FPS labels are filled within about a second, and the player list shows
		// names with levels.
		Assert.Equal("Ping: 50", Text("PingLabel").text);
		Assert.StartsWith("FPS: ", Text("FPSLabel").text);
		Assert.Equal("Players:\nGuest [Lv1]\nP2 [Lv3]", Text("PlayerList").text);
		// A ping of 250 turns the label red. In a scored mode the list puts each player's score
		// before the name.
		PhotonServer.ping = 250;
		PhotonController.Instance.SetGameMode("Coins");
		Player.Frame();
		Assert.Equal(Color.red, Text("PingLabel").color);
		Assert.Equal("Coins - Players:\n0 - Guest [Lv1]\n0 - P2 [Lv3]", Text("PlayerList").text);
		// Escape inside a room opens the multiplayer quit popup.
		Player.Press("escape");
		Player.Frame();
		Assert.True(On("MenuButtonMultiplayer/QuitPopup"));
	}

	[Fact]
	public void Quit_and_garage_prompts()
	{
		InRoom(0);
		Camera ui = RM.UICamera;
		PhotonController.Instance.QuitPrompt();
		Assert.True(On("MenuButtonMultiplayer/QuitPopup"));
		// While a prompt is open the UI camera depth is 2, and closing it restores 3. Opening the
		// garage prompt closes the quit prompt.
		Assert.Equal(2f, ui.depth);
		PhotonController.Instance.GaragePrompt();
		Assert.False(On("MenuButtonMultiplayer/QuitPopup"));
		Assert.True(On("GarageButtonMultiplayer/QuitPopup"));
		Assert.Equal(2f, ui.depth);
		PhotonController.Instance.CloseGaragePrompt();
		Assert.False(On("GarageButtonMultiplayer/QuitPopup"));
		Assert.Equal(3f, ui.depth);
	}

	[Fact]
	public void Join_and_leave_notices_and_the_master_back_to_free_roam()
	{
		List<PhotonPlayer> others = Scheduled("Coins");
		Assert.Equal("Player - P2 joined", Text("PlayerUpdateLabel").text);
		Go();
		Player.Run(5.1f);
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Coin"));
		// When the only other player leaves, the master falls back to FreeRoam and waits for
		// players. Coins are cleared on the next frame, and the notice is gone within 5 s.
		PhotonServer.Leave(others[0]);
		Assert.Equal("Player - P2 left", Text("PlayerUpdateLabel").text);
		Assert.Equal("Game Mode: FreeRoam", Text("GameModeLabel").text);
		Assert.Equal("Waiting for players", Text("ModeCountdown").text);
		Player.Frame();
		Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
		Player.Run(5f);
		Assert.False(Text("PlayerUpdateLabel").enabled);
	}

	[Fact]
	public void Nameplates_colours_and_the_masters_resend()
	{
		List<PhotonPlayer> others = InRoom(1);
		GameObject enemy = GameObject.FindGameObjectWithTag("EnemyCar");
		Player.Run(2.1f);
		// Within 2.1 s the master sends its colour buffered to others and sends the map, and the
		// other car's plate shows its name and level.
		Assert.Equal("P2 [Lv3]", enemy.transform.Find("Info/Text").GetComponent<TextMesh>().text);
		Assert.Contains(PhotonServer.Sent, s => s.method == "CheckColour" && s.target == PhotonTargets.OthersBuffered);
		Assert.Contains(PhotonServer.Sent, s => s.method == "SetMap");
		// A CheckColour RPC from the other player colours that player's car.
		PhotonServer.RPC(others[0], MM.photonView, "CheckColour", others[0].ID, "Red");
		Assert.Equal(Color.red, enemy.transform.Find("Renderer").GetComponent<Renderer>().material.color);
	}

	[Fact]
	public void Master_schedules_a_random_mode_and_map()
	{
		InRoom(2);
		Player.Run(2.1f);
		PhotonServer.SentRPC next = PhotonServer.Sent.Find(s => s.method == "SetNextGameMode");
		Assert.Contains((string)next.args[0], new[] { "Coins", "Infection", "Flag" });
		// The mode is one of three, the map index is 0 to 4, and HostZombie is sent only for
		// Infection.
		Assert.InRange((int)next.args[1], 0, 4);
		Assert.Equal((string)next.args[0] == "Infection", PhotonServer.Sent.Exists(s => s.method == "HostZombie"));
	}

	[Fact]
	public void No_mode_a_third_time_in_a_row()
	{
		InRoom(1);
		var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
		// Reflection records Coins as played twice in a row. Across 20 seeds, NewGameMode never
		// picks it again.
		typeof(RandomMatchmaker).GetField("lastMode", flags).SetValue(MM, "Coins");
		typeof(RandomMatchmaker).GetField("lastModeCounter", flags).SetValue(MM, 2);
		var next = typeof(RandomMatchmaker).GetField("nextGameMode", flags);
		for (int seed = 0; seed < 20; seed++)
		{
			UnityEngine.Random.seed = seed;
			typeof(RandomMatchmaker).GetMethod("NewGameMode", flags).Invoke(MM, null);
			Assert.NotEqual("Coins", (string)next.GetValue(MM));
		}
	}

	[Fact]
	public void Countdown_to_the_next_mode()
	{
		Scheduled("Coins");
		PhotonServer.Sent.Clear();
		Assert.Equal("Starting in...", Text("ModeCountdown/StartingIn").text);
		Assert.StartsWith("Tip: Collect coins", Text("ModeCountdown/ModeCountdownTip").text);
		// After a second the countdown announces the mode in yellow.
		Player.Run(1f);
		Assert.Equal("New Mode: Coins", Text("ModeCountdown").text);
		Assert.Equal(Color.yellow, Text("ModeCountdown").color);

		// a late client gets the mode and the time left, and sheds the zombie status it joined with
		Hashtable joined = new Hashtable();
		joined["InfectedStatus"] = "Zombie";
		PhotonNetwork.player.SetCustomProperties(joined);
		// The late-timer RPC, sent by the other player in the list, sets 4 s left: the timer shows
		// 1 after 3 s, and the round starts by 4.1 s.
		PhotonServer.RPC(PhotonNetwork.playerList[1], MM.photonView, "SetNextGameModeTimerLate", 4f);
		Assert.Equal("Survivor", PhotonNetwork.player.customProperties["InfectedStatus"]);
		Player.Run(3f);
		Assert.Equal("1", Text("ModeCountdown/ModeCountdownTimer").text);
		Player.Run(1.1f);
		Assert.Equal("Game Mode: Coins", Text("GameModeLabel").text);
	}

	[Fact]
	public void Coins_round_clock_and_end()
	{
		Scheduled("Coins");
		Go();
		Assert.Equal("Game Mode: Coins", Text("GameModeLabel").text);
		Assert.Equal("Go!", Text("GoLabel").text);
		Player.Frame();
		// A Coins round starts with 1:5x left.
		Assert.StartsWith("Time Left: 1:5", Text("GameModeTimerLabel").text);
		while (On("GoLabel")) Player.Frame();
		while (!On("GoLabel")) Player.Frame();
		// The loops wait for Go! to hide and for the label to come back for the final countdown,
		// which reads 5 at 0:05.
		Assert.Equal("5", Text("GoLabel").text);
		Assert.Equal("Time Left: 0:05", Text("GameModeTimerLabel").text);
		// 5.6 s later the master sends EndCurrentGame, shows Game Over!, hides the HUD and clears
		// the coins.
		Player.Run(5.6f);
		Assert.Contains(PhotonServer.Sent, s => s.method == "EndCurrentGame");
		Assert.Equal("Game Over!", Text("GoLabel").text);
		Assert.False(CS.hud.gameObject.activeSelf);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
	}

	[Fact]
	public void Infection_and_flag_time_limits_by_map()
	{
		Scheduled("Infection");
		int map = (int)PhotonServer.Sent.Find(s => s.method == "SetNextGameMode").args[1];
		Go();
		Player.Frame();
		// Infection runs longer on maps 0 and 4 (2:5x) than on the others (1:5x). Flag always
		// starts at 2:5x.
		Assert.StartsWith(map == 0 || map == 4 ? "Time Left: 2:5" : "Time Left: 1:5", Text("GameModeTimerLabel").text);

		Scheduled("Flag");
		Go();
		Player.Frame();
		Assert.StartsWith("Time Left: 2:5", Text("GameModeTimerLabel").text);
	}

	[Fact]
	public void Map_switch_fades_and_moves_the_car()
	{
		InRoom(0);
		// SetMap 2 shows the fade and keeps the old map for the first second. It then shows the
		// Mall map with the car near x = -465, and the fade ends by 2.1 s.
		PhotonServer.RPC(PhotonNetwork.player, MM.photonView, "SetMap", 2);
		Assert.True(On("SwitchingStage"));
		Assert.True(CS.ClassicMap.activeSelf);
		Player.Run(1f);
		Assert.True(CS.MallMap.activeSelf);
		Assert.False(CS.ClassicMap.activeSelf);
		Assert.InRange(Car.transform.position.x, -475f, -455f);
		Player.Run(1.1f);
		Assert.False(On("SwitchingStage"));
	}

	[Fact]
	public void Coins_fall_and_are_picked_up()
	{
		Scheduled("Coins");
		Go();
		Player.Run(5.1f);
		GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
		// After 5.1 s there are six coins, one of them gold, and 5 s later there are 12.
		Assert.Equal(6, coins.Length);
		Assert.Single(Array.FindAll(coins, c => c.name == "GoldCoin(Clone)"));
		Player.Run(5f);
		Assert.Equal(12, GameObject.FindGameObjectsWithTag("Coin").Length);

		GameObject gold = Array.Find(coins, c => c.name == "GoldCoin(Clone)");
		gold.SendMessage("OnTriggerEnter", Front(Car));
		// A second trigger on the same gold coin adds nothing, so gold is worth 3. The coin is
		// removed on the next frame and the count stays at 12.
		gold.SendMessage("OnTriggerEnter", Front(Car));
		Assert.Equal(3, PhotonNetwork.player.GetScore());
		Player.Frame();
		Assert.True(gold == null);
		Assert.Equal(12, GameObject.FindGameObjectsWithTag("Coin").Length);
		GameObject silver = Array.Find(coins, c => c.name == "SilverCoin(Clone)");
		// A pickup by an enemy car adds nothing to the local score. Silver adds 2.
		silver.SendMessage("OnTriggerEnter", Front(GameObject.FindGameObjectWithTag("EnemyCar")));
		Assert.Equal(3, PhotonNetwork.player.GetScore());
		silver.SendMessage("OnTriggerEnter", Front(Car));
		Assert.Equal(5, PhotonNetwork.player.GetScore());
	}

	[Fact]
	public void Coin_respawns_above_and_stops_on_first_hit()
	{
		Scheduled("Coins");
		Go();
		Player.Run(5.1f);
		GameObject coin = GameObject.FindGameObjectWithTag("Coin");
		coin.transform.position = new Vector3(5, -60, 5);
		Player.Frame();
		// A coin that falls below the map returns to height 150.
		Assert.Equal(150f, coin.transform.position.y);
		GameObject other = GameObject.FindGameObjectsWithTag("Coin")[1];
		// Hitting another coin keeps it solid. Hitting map geometry turns it into a trigger, and
		// its Rigidbody is removed on the next frame.
		coin.SendMessage("OnCollisionEnter", new Collision { collider = other.GetComponent<Collider>() });
		Assert.False(coin.GetComponent<Collider>().isTrigger);
		coin.SendMessage("OnCollisionEnter", new Collision { collider = Game.Find("ClassicMap/JumpPad").GetComponent<Collider>() });
		Assert.True(coin.GetComponent<Collider>().isTrigger);
		Player.Frame();
		Assert.Null(coin.GetComponent<Rigidbody>());
	}

	// the master's clock sync: the round has this much time left
	static void TimeLeft(float seconds) { PhotonServer.RPC(PhotonNetwork.player, MM.photonView, "SyncModeTimer", seconds); }

	[Fact]
	public void Coins_results_rank_and_pay_then_free_roam()
	{
		List<PhotonPlayer> others = Scheduled("Coins", 2);
		Go();
		Player.Run(5.1f);
		GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
		Array.Find(coins, c => c.name == "GoldCoin(Clone)").SendMessage("OnTriggerEnter", Front(Car));
		Array.Find(coins, c => c.name == "SilverCoin(Clone)").SendMessage("OnTriggerEnter", Front(Car));
		// Scores of 7, 5 (gold 3 + silver 2) and 3 rank P2, Guest and P3 in that order.
		others[0].SetScore(7);
		others[1].SetScore(3);
		Mark();
		// Exp is a running total over all levels, so a level-up during the round does not break
		// the +10 check.
		int exp = Exp;
		TimeLeft(0.5f);
		Player.Run(1f);
		Assert.Equal("Game Over!", Text("GoLabel").text);
		// The coin best is saved at game over. The results appear between 1 and 2.6 s after the
		// timer runs out.
		Assert.Equal(5, PlayerPrefs.GetInt("CoinBest"));
		Assert.False(On("ResultsNew"));
		Player.Run(1.6f);
		Assert.True(On("ResultsNew"));
		Assert.Equal("P2\nGuest\nP3", RM.PlayerNamesLabel.text);
		Assert.Equal("1st\n2nd\n3rd", RM.PositionsLabel.text);
		Assert.Equal("7\n5\n3", RM.ScoresList.text);
		Assert.True(RM.SilverTrophy.activeSelf);
		// Second place gives silver, 10 credits and 10 EXP, and no CoinWins.
		Assert.Equal("Won 10 Credits", RM.creditsWon.text);
		Assert.Equal(10, Earned);
		Assert.Equal(exp + 10, Exp);
		Assert.Equal(0, PlayerPrefs.GetInt("CoinWins"));
		Player.Run(1f);
		Assert.StartsWith("Next\nGame: 1", MM.resultsTimerLabel.text);
		// About 20 s after the results, the master sends RemoveResults, the HUD returns and the
		// achievement mode is FreeRoam.
		Player.Run(19f);
		Assert.Contains(PhotonServer.Sent, x => x.method == "RemoveResults");
		Assert.False(On("ResultsNew"));
		Assert.True(CS.hud.gameObject.activeSelf);
		Assert.Equal(AchievementTriggerManager.Modes.FreeRoam, AchievementTriggerManager.Instance.CurrentMode);
	}

	[Fact]
	public void Results_tiles_offer_the_car_two_unowned_and_a_decal()
	{
		Scheduled("Coins");
		Go();
		TimeLeft(0.5f);
		Player.Run(2.7f);
		Assert.True(On("ResultsNew"));
		// Tile 0 is the current car and is selected, tiles 2 and 3 are unowned vehicles with
		// prices, and tile 1 is an unowned decal priced by GetUpgradeCost.
		Assert.Equal("RWD Car", RM.TilesTitle[0].text);
		Assert.True(RM.TileSelected[0].activeSelf);
		for (int tile = 2; tile <= 3; tile++)
		{
			Assert.True(RM.TilesNotOwned[tile].activeSelf);
			Assert.False(OnlineVehicleManager.Instance.isUnlocked(RM.TilesTitle[tile].text));
			Assert.NotEqual("", RM.TilesPrice[tile].text);
		}
		string decal = RM.TilesTitle[1].text;
		Assert.True(RM.TilesNotOwned[1].activeSelf);
		Assert.Equal(OnlineVehicleManager.Instance.GetUpgradeCost("RWD Car", decal) + " credits", RM.TilesPrice[1].text);

		RM.BuyingTile = 0;
		// Setting the decal's lower-case pref marks it owned. RefreshDecal then shows it owned
		// with no price, and SetColour selects it.
		PlayerPrefs.SetString("rwdcar_" + decal, "True");
		RM.RefreshDecal(false);
		Assert.True(RM.TilesOwned[1].activeSelf);
		Assert.Equal("", RM.TilesPrice[1].text);
		OnlineVehicleManager.Instance.SetColour("RWD Car", decal);
		Assert.True(RM.TileSelected[1].activeSelf);
	}

	[Fact]
	public void Flag_spawns_is_captured_and_respawns()
	{
		List<PhotonPlayer> others = Scheduled("Flag");
		Go();
		Player.Frame();
		GameObject flag = GameObject.FindGameObjectWithTag("Flag");
		Assert.Same(flag, MM.flagObject);
		Assert.True(MM.targetArrowObject.activeSelf);
		// A new flag's collider stays off for about 3 s and then comes on at a spot that is not at
		// y = -50.
		Assert.False(flag.GetComponent<Collider>().enabled);
		Player.Run(3.1f);
		Assert.True(flag.GetComponent<Collider>().enabled);
		Assert.NotEqual(-50f, flag.transform.position.y);
		Assert.Same(flag, TargetArrow.Instance.targetObject);
		Vector3 first = flag.transform.position;

		// The front of an enemy car does not capture the flag. The local car scores 1, shows the
		// label and disables the collider until the flag moves elsewhere about 3 s later.
		flag.SendMessage("OnTriggerEnter", Front(GameObject.FindGameObjectWithTag("EnemyCar")));
		Assert.True(flag.GetComponent<Collider>().enabled);
		flag.SendMessage("OnTriggerEnter", Front(Car));
		Assert.Equal(1, PhotonNetwork.player.GetScore());
		Assert.Equal("Guest\ngot the flag!", MM.tagLabel.text);
		Assert.True(MM.tagLabelObject.activeSelf);
		Assert.False(flag.GetComponent<Collider>().enabled);
		Player.Run(3.1f);
		Assert.True(flag.GetComponent<Collider>().enabled);
		Assert.NotEqual(first, flag.transform.position);
		Assert.False(MM.tagLabelObject.activeSelf);

		// another player's capture is checked against the sender
		PhotonServer.RPC(others[0], flag.GetComponent<PhotonView>(), "CollectedFlag", PhotonNetwork.player);
		// A CollectedFlag RPC naming a player other than its sender changes no score. When the
		// sender names itself, it scores.
		Assert.Equal(1, PhotonNetwork.player.GetScore());
		PhotonServer.RPC(others[0], flag.GetComponent<PhotonView>(), "CollectedFlag", others[0]);
		Assert.Equal(1, others[0].GetScore());
		Assert.Equal("P2\ngot the flag!", MM.tagLabel.text);

		// re-sent to a player who joins
		int sets = PhotonServer.Sent.FindAll(x => x.method == "SetFlag").Count;
		// A new player joining triggers another SetFlag within 3.1 s.
		Other("P3");
		Player.Run(3.1f);
		Assert.True(PhotonServer.Sent.FindAll(x => x.method == "SetFlag").Count > sets);

		// the master's flag goes with the connection
		PhotonNetwork.Disconnect();
		// After the disconnect, the flag is destroyed on the next frame.
		Player.Frame();
		Assert.True(flag == null);
	}

	[Fact]
	public void First_place_wins_the_flag_round()
	{
		List<PhotonPlayer> others = Scheduled("Flag");
		Go();
		Player.Run(3.2f);
		GameObject.FindGameObjectWithTag("Flag").SendMessage("OnTriggerEnter", Front(Car));
		Mark();
		TimeLeft(0.5f);
		Player.Run(3f);
		// A single flag capture gives gold, 15 credits, FlagWins and FlagBest of 1, and scores
		// headed FLAGS.
		Assert.True(RM.GoldTrophy.activeSelf);
		Assert.Equal("Won 15 Credits", RM.creditsWon.text);
		Assert.Equal(15, Earned);
		Assert.Equal(1, PlayerPrefs.GetInt("FlagWins"));
		Assert.Equal(1, PlayerPrefs.GetInt("FlagBest"));
		Assert.Equal("FLAGS", RM.ScoresType.text);

		// 4th of 5: the bonus place pays once
		int[] scores = { 9, 7, 5, 1 };
		for (int i = 0; i < 4; i++) (i == 0 ? others[0] : Other("P" + (i + 2))).SetScore(scores[i]);
		PhotonNetwork.player.SetScore(3);
		Mark();
		int exp = Exp;
		RM.NewResultsScreen("Coins", false, false, false, 0);
		// The scores 9, 7, 5, 1 and the local player's 3 place the local player 4th, which pays 1
		// credit and 1 EXP.
		Assert.Equal("Won 1 Credits", RM.creditsWon.text);
		Assert.Equal(1, Earned);
		Assert.Equal(exp + 1, Exp);

		// tied for the top in a room joined late, so listed second: still first place
		Lobby();
		PhotonServer.AddRoom("Alpha", 1, 6);
		PhotonNetwork.JoinRoom("Alpha");
		Player.Run(0.2f);
		// Index 0 is the room's first member, listed before the local player. A 4-4 tie still
		// gives gold and 15 credits.
		PhotonNetwork.playerList[0].SetScore(4);
		PhotonNetwork.player.SetScore(4);
		Mark();
		RM.NewResultsScreen("Flag", false, false, false, 0);
		Assert.True(RM.GoldTrophy.activeSelf);
		Assert.Equal(15, Earned);
	}

	[Fact]
	public void Host_zombie_tags_the_last_survivor_and_zombies_win()
	{
		// Zombie 1 is the local player here, as the HostZombie status and the tip show.
		List<PhotonPlayer> others = Scheduled("Infection", 2, null, 1);
		Assert.Equal("HostZombie", PhotonNetwork.player.customProperties["InfectedStatus"]);
		Assert.StartsWith("Tip: You are the zombie!", Text("ModeCountdown/ModeCountdownTip").text);
		Go();
		Assert.True(Car.transform.Find("ZombieEffect").gameObject.activeSelf);
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("EnemyCar");
		GameObject near = Array.Find(enemies, e => e.GetComponent<PhotonView>().owner == others[1]);
		GameObject far = Array.Find(enemies, e => e.GetComponent<PhotonView>().owner == others[0]);
		// With one enemy 3 units away and one 300 away, the arrow points to the nearest survivor,
		// then to the other once the near one is a zombie.
		near.transform.position = Car.transform.position + new Vector3(3, 0, 0);
		far.transform.position = Car.transform.position + new Vector3(300, 0, 0);
		Player.Run(2.1f);
		Assert.True(MM.targetArrowObject.activeSelf);
		Assert.Same(near, TargetArrow.Instance.targetObject);

		// P3 is tagged by us: its client reports it
		Hashtable zombie = new Hashtable();
		zombie["InfectedStatus"] = "Zombie";
		others[1].SetCustomProperties(zombie);
		// PlayerCrashedInto with a zombie sends ZombieCrashedInto. The UpdateZombies RPC naming
		// the local player as tagger shows the label, counts InfectionZombieTags and scores 1.
		MM.PlayerCrashedInto(others[1].ID, PhotonNetwork.player.ID);
		Assert.Contains(PhotonServer.Sent, x => x.method == "ZombieCrashedInto");
		PhotonServer.RPC(others[1], MM.photonView, "UpdateZombies", "P3", PhotonNetwork.player.ID);
		Assert.Equal("You tagged\nP3!", MM.tagLabel.text);
		Assert.Equal(1, PlayerPrefs.GetInt("InfectionZombieTags"));
		Assert.Equal(1, PhotonNetwork.player.GetScore());
		Player.Run(2.1f);
		Assert.True(near.transform.Find("ZombieEffect").gameObject.activeSelf);
		Assert.Same(far, TargetArrow.Instance.targetObject);

		// the last survivor is tagged by someone else: none left, the zombies win
		others[0].SetCustomProperties(zombie);
		PhotonServer.RPC(others[0], MM.photonView, "UpdateZombies", "P2", others[1].ID);
		Assert.Equal("P2\nwas tagged!", MM.tagLabel.text);
		Mark();
		// With no survivors left, the master ends the round within 4.5 s with a first argument of
		// true. The host zombie earns 13 credits and InfectionZombieWins becomes 1.
		Player.Run(4.5f);
		Assert.True(PhotonServer.Sent.Exists(x => x.method == "EndCurrentGame" && (bool)x.args[0]));
		Assert.Equal("Zombies\nWin!", RM.ZombieResultsLabel.text);
		Assert.Equal("You were host zombie:\ntop prize!", RM.ZombieDetailLabel.text);
		Assert.Equal(13, Earned);
		Assert.Equal(1, PlayerPrefs.GetInt("InfectionZombieWins"));
		Assert.Equal("TAGS", RM.ScoresType.text);
	}

	[Fact]
	public void A_survivor_crashed_into_turns_zombie()
	{
		List<PhotonPlayer> others = Scheduled("Infection", 1, null, 2);
		Go();
		// P2 is host zombie here. Its crash turns the local survivor into a zombie and broadcasts
		// UpdateZombies, without counting a tag for the local player.
		MM.PlayerCrashedInto(PhotonNetwork.player.ID, others[0].ID);
		Assert.Equal("Zombie", PhotonNetwork.player.customProperties["InfectedStatus"]);
		Assert.True(Car.transform.Find("ZombieEffect").gameObject.activeSelf);
		Assert.Equal("Guest\nwas tagged!", MM.tagLabel.text);
		Assert.Contains(PhotonServer.Sent, x => x.method == "UpdateZombies");
		Assert.Equal(0, PlayerPrefs.GetInt("InfectionZombieTags"));
		// once a zombie, a second crash changes nothing; outside Infection nobody turns
		PhotonServer.Sent.Clear();
		MM.PlayerCrashedInto(PhotonNetwork.player.ID, others[0].ID);
		Assert.DoesNotContain(PhotonServer.Sent, x => x.method == "UpdateZombies");

		InRoom(1);
		// Outside Infection, a crash with player 2 leaves no zombie effect.
		MM.PlayerCrashedInto(PhotonNetwork.player.ID, 2);
		Assert.False(Car.transform.Find("ZombieEffect").gameObject.activeSelf);
	}

	[Fact]
	public void Falling_off_as_a_survivor_is_a_suicide_tag()
	{
		Scheduled("Infection", 1, null, 2);
		Go();
		// Falling below the map as a survivor counts as a suicide tag and saves the achievement
		// pref.
		Car.transform.position = new Vector3(0, -60, 0);
		Player.Frame();
		Assert.Equal("Zombie", PhotonNetwork.player.customProperties["InfectedStatus"]);
		Assert.Equal("Guest\ntagged for suicide!", MM.tagLabel.text);
		Assert.Equal("true", PlayerPrefs.GetString("Ach: Not Gone According To Plan"));
	}

	[Fact]
	public void Survivors_win_when_the_clock_runs_out()
	{
		Scheduled("Infection", 1, null, 2);
		Go();
		Mark();
		// When the timer runs out with a survivor left, survivors win: 15 credits and
		// InfectionSurvivorWins of 1, with statuses listed as Surv and Host.
		TimeLeft(0.5f);
		Player.Run(3f);
		Assert.Equal("Survivors\nWin!", RM.ZombieResultsLabel.text);
		Assert.Equal("You escaped:\ntop prize!", RM.ZombieDetailLabel.text);
		Assert.Equal("Guest\nP2", RM.PlayerNamesLabel.text);
		Assert.Equal("Surv\nHost", RM.StatusList.text);
		Assert.Equal(15, Earned);
		Assert.Equal(1, PlayerPrefs.GetInt("InfectionSurvivorWins"));
	}

	[Fact]
	public void Cargo_plane_drops_a_crate_that_is_missed()
	{
		Scheduled("Coins", 1, true);
		Go();
		// At 100.1 s left the plane appears within 0.2 s, along with the drop label. SpawnPlane
		// sends the zone and a reward of 10, 20 or 50, and the plane starts 1450 to 1500 units
		// from the zone.
		TimeLeft(100.1f);
		Player.Run(0.2f);
		GameObject plane = GameObject.FindGameObjectWithTag("CargoPlane");
		Assert.NotNull(plane);
		Assert.True(On("BonusDrop/DropLabel"));
		PhotonServer.SentRPC spawn = PhotonServer.Sent.Find(x => x.method == "SpawnPlane");
		Assert.Contains((int)spawn.args[2], new[] { 10, 20, 50 });
		Vector3 zone = (Vector3)spawn.args[0];
		Assert.InRange(Vector3.Distance(plane.transform.position, zone), 1450f, 1500f);
		// The crate lands over the zone's x within about 15 s.
		TimeLeft(119f);
		Player.Run(15f);
		GameObject crate = GameObject.FindGameObjectWithTag("BonusCrate");
		Assert.NotNull(crate);
		Assert.Equal(zone.x, crate.transform.position.x, 1);

		// The loss countdown appears between 25 and 30.5 s later. After 10 s more the crate is
		// gone with the missed message, and the plane is gone within a further 60 s.
		Player.Run(25f);
		Assert.False(On("BonusDrop/CountdownLabel"));
		Player.Run(5.5f);
		Assert.True(On("BonusDrop/CountdownLabel"));
		Assert.StartsWith("Drop lost in ", Text("BonusDrop/CountdownLabel").text);
		Player.Run(10f);
		Assert.True(crate == null);
		Assert.True(On("BonusDrop/faderLabel"));
		Assert.Equal("You missed the drop!", Text("BonusDrop/faderLabel").text);
		Player.Run(60f);
		Assert.True(plane == null);
	}

	[Fact]
	public void Crate_pickup_pays_the_reward()
	{
		Scheduled("Coins", 1, true);
		Go();
		TimeLeft(100.1f);
		Player.Run(15.5f);
		int reward = (int)PhotonServer.Sent.Find(x => x.method == "SpawnPlane").args[2];
		GameObject crate = GameObject.FindGameObjectWithTag("BonusCrate");
		Mark();
		int exp = Exp;
		// Picking up the crate moves it to y = -200, hides its particles and pays the reward as
		// both credits and EXP. It also counts BonusDropsCollected, sends ReduceDropTimer and
		// removes the crate within 10.1 s.
		crate.SendMessage("OnTriggerEnter", Front(Car));
		Assert.Equal(-200f, crate.transform.position.y);
		Assert.False(crate.transform.Find("ParticleThing").gameObject.activeSelf);
		Assert.Equal(reward, Earned);
		Assert.Equal(exp + reward, Exp);
		Assert.Equal("You won " + reward + " credits!", Text("BonusDrop/faderLabel").text);
		Assert.Equal(1, PlayerPrefs.GetInt("BonusDropsCollected"));
		Assert.Contains(PhotonServer.Sent, x => x.method == "ReduceDropTimer");
		Player.Run(10.1f);
		Assert.True(crate == null);
		Assert.Equal("You won " + reward + " credits!", Text("BonusDrop/faderLabel").text);
	}

	[Fact]
	public void Idle_warning_cancel_and_kick()
	{
		Scheduled("Coins");
		// Without the gas that Go would press, 59.2 s with no input shows no warning. 1.1 s more
		// shows it and sets the UI depth to 2.
		Player.Run(10.2f);
		Player.Run(49f);
		Assert.False(On("IdleWarning"));
		Player.Run(1.1f);
		Assert.True(On("IdleWarning"));
		Assert.Equal(2f, RM.UICamera.depth);
		// A key press hides the warning and restores depth 3. After 50 s more idle it returns, the
		// counter reads 5 after 5 s, and 5.1 s later the player is disconnected with the kicked
		// popup instead of the disconnect popup.
		Player.Press("a");
		Player.Frame();
		Player.Release("a");
		Assert.False(On("IdleWarning"));
		Assert.Equal(3f, RM.UICamera.depth);
		Player.Run(50f);
		Assert.True(On("IdleWarning"));
		Player.Run(5f);
		Assert.Equal("5", Game.Get<IdleWarning>("UI Root/IdleWarning").countdownLabel.text);
		Player.Run(5.1f);
		Assert.False(On("IdleWarning"));
		Assert.True(On("KickedPopup"));
		Assert.Equal(PeerState.PeerCreated, PhotonNetwork.connectionStateDetailed);
		Assert.False(On("DisconnectPopup"));
	}

	[Fact]
	public void Disconnect_popup_and_back_to_the_menu()
	{
		InRoom(0);
		// A deliberate Disconnect shows no popup but hides the HUD and the Photon control.
		PhotonController.Instance.Disconnect();
		Assert.False(On("DisconnectPopup"));
		Assert.False(CS.hud.gameObject.activeSelf);
		Assert.False(MM.PhotonControl.activeSelf);

		InRoom(0);
		// Pausing the app disconnects and shows the disconnect popup over the hidden game UI.
		// DisconnectedBack replaces the matchmaker and is back in the lobby within 0.3 s.
		MM.PhotonControl.SendMessage("OnApplicationPause", true);
		Assert.Equal(PeerState.PeerCreated, PhotonNetwork.connectionStateDetailed);
		Assert.True(On("DisconnectPopup"));
		Assert.False(On("InGame"));
		Assert.False(On("PlayerList"));
		RandomMatchmaker old = MM;
		CS.DisconnectedBack();
		Assert.False(On("DisconnectPopup"));
		Player.Frame();
		Assert.True(old == null);
		Player.Run(0.3f);
		Assert.Equal(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
	}

	[Fact]
	public void Switching_vehicle_in_a_room()
	{
		InRoom(0);
		GameObject old = Car;
		old.transform.position = new Vector3(10, 2, 10);
		// SwitchVehicle replaces the car on the next frame, 5 units above the old one (y 2 to
		// about 7). It saves choice 2 and points the camera and HUD at the new car.
		CS.SwitchVehicle("Bike");
		Player.Frame();
		Assert.True(old == null);
		GameObject car = Car;
		Assert.Equal("PhotonBike(Clone)", car.name);
		Assert.Equal(7f, car.transform.position.y, 1);
		Assert.Equal(2, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		Assert.Same(car.transform, ControlScript.camScript.target);
		Assert.Same(car.transform, CS.hudScript.target);
		Assert.False(car.transform.Find("Info").gameObject.activeSelf);
	}
}
