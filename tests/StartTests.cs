/*
 * Tests of startup. Each test resets with Game.Fresh or Game.Level1, loads a level through Player
 * and steps frames, then checks three things: the PlayerPrefs keys written at startup, the panels
 * and statics of ControlScript, and the Photon connection UI of RandomMatchmaker. Level 1 holds
 * ControlScript and RandomMatchmaker. Level 2 draws a GUI with a connect button and spawns physics
 * boxes. Results are read back from the captured log, from PlayerPrefs, and from singletons such
 * as ControlScript.Instance, all of which outlive a single test.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Sharing the "Player" collection with VehicleTests makes xUnit run these tests one at a time,
/// which matters because PlayerPrefs and the Instance singletons are global.
/// </summary>
[Collection("Player")]
public class StartTests
{
	[Fact]
	public void Start_goes_from_the_preloader_to_the_lobby_with_no_exception()
	{
		Game.Fresh();
		// Game.Output returns what the action logs. Seven seconds of frames from level 0 must
		// reach "Loading complete" and a "Connected" status, show the first-login panel, and leave
		// the target arrow hidden. Any logged text containing "Exception" fails the test.
		string log = Game.Output(() => { Player.LoadLevel(0); Player.Run(7f); });
		Assert.Contains("Loading complete", log);
		Assert.DoesNotContain("Exception", log);
		Assert.Equal("Connected", RandomMatchmaker.Instance.connectionStatusText.text);
		Assert.True(ControlScript.Instance.FirstLoginPanel.activeSelf);
		Assert.False(RandomMatchmaker.Instance.targetArrowObject.activeSelf);
	}

	[Fact]
	public void Missing_keys_are_seeded()
	{
		// Level1 starts from empty prefs, so every key read here was written during startup. The
		// -1 defaults tell a seeded 0 apart from a missing key.
		Game.Level1();
		Assert.Equal(0, PlayerPrefs.GetInt("Highscore", -1));
		Assert.Equal(2, PlayerPrefs.GetInt("GraphicsLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("AudioLevel"));
		Assert.Equal(0, PlayerPrefs.GetInt("Tank", -1));
		Assert.Equal(0, PlayerPrefs.GetInt("MultiPlayerVehicle", -1));
		Assert.Equal("1.0", PlayerPrefs.GetString("UpdatesPopup"));
		Assert.True(PlayerPrefs.HasKey("CoinWins"));
	}

	[Fact]
	public void Saved_values_are_kept()
	{
		Game.Fresh();
		// These values are stored before the level loads and must survive the two startup frames.
		// 77 and "0.9" differ from the seeded 0 and "1.0", so overwriting would show.
		PlayerPrefs.SetInt("Highscore", 77);
		PlayerPrefs.SetString("UpdatesPopup", "0.9");
		Player.LoadLevel(1);
		Player.Frame();
		Player.Frame();
		Assert.Equal(77, PlayerPrefs.GetInt("Highscore"));
		Assert.Equal("0.9", PlayerPrefs.GetString("UpdatesPopup"));
	}

	[Fact]
	public void Low_graphics_and_silence_from_saved_settings_and_the_panels()
	{
		Game.Fresh();
		// Graphics level 0 is expected to clear RenderSettings.skybox and show the realSky object
		// instead. Audio level 0 is expected to put the listener volume at 0.
		PlayerPrefs.SetInt("GraphicsLevel", 0);
		PlayerPrefs.SetInt("AudioLevel", 0);
		Player.LoadLevel(1);
		Player.Frame();
		Player.Frame();
		ControlScript control = ControlScript.Instance;
		Assert.Null(RenderSettings.skybox);
		Assert.True(control.realSky.activeSelf);
		Assert.Equal(0f, AudioListener.volume);
		// The options and landing panels start open, while the FAQ, stats and achievements panels
		// start closed.
		Assert.True(control.OptionsMainPanel.activeSelf);
		Assert.True(control.LandingPanel.activeSelf);
		Assert.False(control.FAQPanel.activeSelf);
		Assert.False(control.StatsPanel.activeSelf);
		Assert.False(control.AchievementsPanel.activeSelf);
	}

	[Fact]
	public void Free_build_is_locked_and_arms_the_popup_until_premium_is_bought()
	{
		Game.Level1();
		// The premium flag is kept as the string "false" or "true", not as an int. A free build
		// also turns on challengeMode and firstGameOver.
		Assert.Equal("false", PlayerPrefs.GetString("UnlockedPremiumVersion"));
		Assert.False(ControlScript.Instance.unlockedPremiumVersion);
		Assert.True(ControlScript.challengeMode);
		Assert.True(ControlScript.firstGameOver);

		// Second case: a saved "true" must set unlockedPremiumVersion and leave firstGameOver off.
		Game.Fresh();
		PlayerPrefs.SetString("UnlockedPremiumVersion", "true");
		Player.LoadLevel(1);
		Player.Frame();
		Player.Frame();
		Assert.True(ControlScript.Instance.unlockedPremiumVersion);
		Assert.False(ControlScript.firstGameOver);
	}

	[Fact]
	public void Statics_follow_the_scene_and_the_frame()
	{
		Game.Level1();
		ControlScript control = ControlScript.Instance;
		// After load, each static copy must equal its scene field. fixedDelta is
		// Time.fixedDeltaTime × 100, and delta is one 60 fps frame in milliseconds: 1000 / 60 ≈
		// 16.67.
		Assert.Equal(control.boostButton, ControlScript.boostButtonStatic);
		Assert.Equal(control.spawnPointSet, ControlScript.spawnPoint);
		Assert.Same(control.mainCam.GetComponent<CameraScript>(), ControlScript.camScript);
		Assert.Same(control.hud.GetComponent<HUDScript>(), control.hudScript);
		Assert.Equal(Time.fixedDeltaTime * 100, ControlScript.fixedDelta, 3);
		Assert.Equal(1000f / 60f, ControlScript.delta, 2);
	}

	[Fact]
	public void to_J65_Matchmaker_connects_and_logs_into_the_lobby()
	{
		Game.Level1();
		RandomMatchmaker matchmaker = RandomMatchmaker.Instance;
		// Before any extra frame runs, the "Guest" name, the FreeRoam label, the 2:00 timer and
		// the six-player cap are already set, and Photon has not yet reached JoinedLobby.
		Assert.Equal("Guest", PlayerPrefs.GetString("Username"));
		Assert.Equal("Game Mode: FreeRoam", Game.Label("UI Root/GameModeLabel").text);
		Assert.Equal("Time Left: 2:00", Game.Label("UI Root/GameModeTimerLabel").text);
		Assert.Equal(6, matchmaker.maxPlayers);
		Assert.NotEqual(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
		Assert.StartsWith("Connecting", matchmaker.connectionStatusText.text);

		// Currency is set before the frames run, so the credits label and the later balance (at
		// least 120) include it.
		PlayerPrefs.SetInt("PlayerCurrency", 120);
		Player.Run(0.2f);
		Assert.Equal(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
		Assert.Equal("Connected", matchmaker.connectionStatusText.text);
		Assert.True(matchmaker.quickPlayButton.activeSelf);
		Assert.True(matchmaker.shopAvailable.activeSelf);
		Assert.True(matchmaker.garageAvailable.activeSelf);
		Assert.Equal("Guest", PhotonNetwork.playerName);
		Assert.Equal("Version " + matchmaker.versionNumber, matchmaker.versionNumberLabel.text);
		// The region is expected to be "eu". It appears alone on regionLabel and after the version
		// on regionLandingLabel, for example "v" + versionNumber + " (eu)".
		Assert.Equal("Connected: eu", matchmaker.regionLabel.text);
		Assert.Equal("v" + matchmaker.versionNumber + " (eu)", matchmaker.regionLandingLabel.text);
		Assert.Equal("Level: 1", PlayerLevel.Instance.playerLevelLabel.text);
		Assert.Equal(CurrencyManager.Instance.CheckBalance().ToString(), Game.Label("UI Root/CreditsLabel").text);
		Assert.True(CurrencyManager.Instance.CheckBalance() >= 120);
		// The RWDCar entry of the vehicle list must have its Selected child active.
		Assert.True(matchmaker.VehicleSelectionList.transform.Find("RWDCar/Selected").gameObject.activeSelf);
	}

	[Fact]
	public void Lost_connection_shows_not_connected_and_the_landing_panel()
	{
		Game.Level1();
		Player.Run(0.2f);
		// Disconnecting after the lobby was reached must, within one frame, set "not connected",
		// hide quick play and bring back the landing panel.
		PhotonNetwork.Disconnect();
		Player.Frame();
		Assert.Equal("not connected", RandomMatchmaker.Instance.connectionStatusText.text);
		Assert.False(RandomMatchmaker.Instance.quickPlayButton.activeSelf);
		Assert.True(ControlScript.Instance.LandingPanel.activeSelf);
	}

	[Fact]
	public void Demo_gui_shows_the_state_and_connects_or_disconnects()
	{
		// Before any click, the level 2 GUI shows a Connect button and the PeerCreated state.
		Demo();
		Assert.Contains("Connect", Player.Drawn);
		Assert.Contains("PeerCreated", Player.Drawn);
		// The same point, (10, Screen.height - 30), is clicked twice. The first click must reach
		// JoinedLobby within 0.1 s and relabel the button Disconnect. The second must return to
		// PeerCreated in one frame.
		Player.Click(new Vector2(10, Screen.height - 30));
		Player.Run(0.1f);
		Assert.Equal(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
		Assert.Contains("Disconnect", Player.Drawn);
		Player.Click(new Vector2(10, Screen.height - 30));
		Player.Frame();
		Assert.Equal(PeerState.PeerCreated, PhotonNetwork.connectionStateDetailed);
	}

	/// <summary>
	/// Shared setup for the level 2 tests: a fresh state, the load, and two frames for the scene to
	/// start.
	/// </summary>
	static void Demo()
	{
		Game.Fresh();
		Player.LoadLevel(2);
		Player.Frame();
		Player.Frame();
	}

	[Fact]
	public void Master_spawns_six_boxes_and_other_clients_boxes_are_kinematic()
	{
		Demo();
		// Connecting with version "1.0" and then creating an unnamed room makes this client the
		// room's creator. Six "Physics Box(Clone)" objects are then expected, with non-kinematic
		// rigidbodies.
		PhotonNetwork.ConnectUsingSettings("1.0");
		Player.Run(0.1f);
		PhotonNetwork.CreateRoom(null, null, null);
		Player.Frame();
		// The boxes are picked out by clone name from the untagged objects.
		GameObject[] boxes = System.Array.FindAll(GameObject.FindGameObjectsWithTag("Untagged"), o => o.name == "Physics Box(Clone)");
		Assert.Equal(6, boxes.Length);
		Assert.False(boxes[0].GetComponent<Rigidbody>().isKinematic);

		// A second player joins the same room through PhotonServer and instantiates a box it owns.
		// On this client, that box's rigidbody must be kinematic.
		PhotonPlayer other = PhotonServer.Join(PhotonNetwork.room.name);
		GameObject theirs = PhotonServer.Instantiate(other, "Physics Box", Vector3.zero, Quaternion.identity);
		Assert.True(theirs.GetComponent<Rigidbody>().isKinematic);
	}
}
