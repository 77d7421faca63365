/*
 * Drives a simulated Unity player through level 1 and checks the game's reporting side: save-data
 * repair and its analytics report, exception reporting, the error panel buttons, store links, push
 * and ad setup by build flag, rewarded videos, analytics event strings and the persistent branding
 * bar. Most tests wrap an action in Game.Output to capture what it logs, then assert on those
 * lines alongside PlayerPrefs values and UI object states. Flags such as amazonVersion or
 * premiumVersion only take effect when set between Build and the next Player.Frame. The Player
 * collection keeps these tests from running in parallel with other classes in that collection.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[Collection("Player")]
public class ReportingTests
{
	/// <summary>
	/// the lookup runs on every read, so after Build loads a fresh level it returns that level's
	/// ControlScript rather than one from an earlier load.
	/// </summary>
	static ControlScript Control { get { return Game.Get<ControlScript>("ControlScript"); } }

	// level 1 built and woken, its Start methods not yet run: the build flags are set here
	static ControlScript Build()
	{
		Game.Fresh();
		Player.LoadLevel(1);
		// this frame wakes the level; the caller's next Player.Frame runs Start, which reads
		// whatever flags were set in between.
		Player.Frame();
		return Control;
	}

	// the branding bar's one-per-run flag outlives Player.Reset: a test of the bar starts the run over
	static void NewRun()
	{
		// the private static field is found by name, so if it is renamed GetField returns null and
		// SetValue throws a NullReferenceException.
		typeof(BrandingBar).GetField("isCreated", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
	}

	static int Count(string text, string part)
	{
		int n = 0;
		// the search resumes one character past each hit, so matches may overlap: "aaa" with part
		// "aa" counts 2.
		for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1)) n++;
		return n;
	}

	[Fact]
	public void Save_data_check_repairs_bad_and_missing_keys_and_reports()
	{
		Game.Level1();
		// each seed breaks a different rule: a negative counter, an acceleration of 9, an unknown
		// colour name, a non-boolean owned flag, graphics level 1 and a missing username; the
		// vehicle value 7 is expected to survive.
		PlayerPrefs.SetInt("Bike", -4);
		PlayerPrefs.SetInt("Tank_Acceleration", 9);
		PlayerPrefs.SetString("Bus_Colour", "Plaid");
		PlayerPrefs.SetString("hotrod_Gold", "maybe");
		PlayerPrefs.SetInt("GraphicsLevel", 1);
		PlayerPrefs.DeleteKey("Username");
		PlayerPrefs.SetInt("MultiPlayerVehicle", 7);
		string log = Game.Output(() => ErrorHandler.Instance.TestSaveData());
		Assert.Equal(0, PlayerPrefs.GetInt("Bike"));
		Assert.Equal(1, PlayerPrefs.GetInt("Tank_Acceleration"));
		Assert.Equal("White", PlayerPrefs.GetString("Bus_Colour"));
		Assert.Equal("False", PlayerPrefs.GetString("hotrod_Gold"));
		Assert.Equal(0, PlayerPrefs.GetInt("GraphicsLevel"));
		Assert.Equal("Guest", PlayerPrefs.GetString("Username"));
		Assert.Equal(7, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		UILabel message = ErrorHandler.Instance.TestSaveDataMessage;
		Assert.True(message.gameObject.activeSelf);
		Assert.Equal("Save Data corruption was found. Some data has been restored to default values.", message.text);
		Assert.Contains("Analytics event: Save File Checked/Report: ", log);
		foreach (string line in new[] { "Bike Counter was Corrupt. Reset to 0", "Tank Acceleration was Corrupt. Reset to 1", "Bus Colour was Corrupt. Reset to White", "Hotrod Gold Owned was Corrupt. Reset to False", "Graphics Setting was Corrupt. Reset to Low", "Username was Corrupt. Reset to Guest" })
			Assert.Contains(line, log);
		Assert.DoesNotContain("MultiPlayerVehicle was Corrupt", log);

		// the second check runs on the values the first one just wrote back, so it finds nothing,
		// and no analytics report is sent when nothing was corrupt.
		log = Game.Output(() => ErrorHandler.Instance.TestSaveData());
		Assert.Equal("No errors found in save data.", message.text);
		Assert.DoesNotContain("Analytics event", log);
	}

	[Fact]
	public void Error_buttons_reload_quit_and_close()
	{
		Game.Level1();
		ErrorHandler handler = ErrorHandler.Instance;
		// the button that starts the save check stays hidden in this build; the test calls
		// TestSaveData directly instead.
		Assert.False(handler.TestSaveDataButton.activeSelf);
		AnalyticsTracker.Instance.ErrorPanel.SetActive(true);
		handler.CloseError();
		Assert.False(AnalyticsTracker.Instance.ErrorPanel.activeSelf);
		handler.QuitGame();
		Assert.True(Application.quitRequested);

		// one second of play lets the connection reach the lobby, so the later PeerCreated state
		// shows that ReloadToMenu disconnected.
		PhotonNetwork.ConnectUsingSettings("1.0");
		Player.Run(1f);
		Assert.Equal(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
		handler.TestSaveData();
		handler.ReloadToMenu();
		Assert.False(handler.TestSaveDataMessage.gameObject.activeSelf);
		Assert.Equal(PeerState.PeerCreated, PhotonNetwork.connectionStateDetailed);
		// two frames let the level reload finish, destroying the old handler and waking a new one.
		Player.Frame();
		Player.Frame();
		// Unity's overloaded == reports a destroyed object as null while the C# reference itself
		// is still set, so Assert.Null would fail here.
		Assert.True(handler == null);
		Assert.NotNull(ErrorHandler.Instance);
		Assert.True(ErrorHandler.Instance != handler);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void and_J150_First_exception_is_reported_once_and_runs_the_check()
	{
		Game.Level1();
		ControlScript control = ControlScript.Instance;
		// these seeds give the check that the exception triggers something to repair: vehicle 5 is
		// expected back as 0 and the deleted best coin score is reported.
		PlayerPrefs.SetInt("MultiPlayerVehicle", 5);
		PlayerPrefs.DeleteKey("CoinBest");
		// the direct call throws into the test itself; the single report counted below comes from
		// the SendMessage call, which the player catches and logs.
		Assert.Throws<NullReferenceException>(() => control.CreateError());
		string log = Game.Output(() =>
		{
			control.SendMessage("CreateError");
			Player.Frame();
		});
		Assert.Contains("NullReferenceException", log);
		Assert.Equal(1, Count(log, "Analytics exception: "));
		// the stack check searches only from the report onward, so it cannot be satisfied by the
		// earlier exception line in the log.
		Assert.Contains("ControlScript.CreateError", log.Substring(log.IndexOf("Analytics exception: ")));
		Assert.Contains("(fatal)", log);
		Assert.Contains("Best Coin Score was Corrupt", log);
		Assert.Equal(0, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		Assert.Equal("Save Data corruption was found. Some data has been restored to default values.", ErrorHandler.Instance.TestSaveDataMessage.text);

		log = Game.Output(() =>
		{
			control.SendMessage("CreateError");
			// half a second of play gives any late report time to appear; the exception is still
			// logged but no second report goes out.
			Player.Run(0.5f);
		});
		Assert.Contains("NullReferenceException", log);
		Assert.DoesNotContain("Analytics exception", log);
	}

	[Fact]
	public void Store_links_push_and_video_ads_by_build()
	{
		string log = Game.Output(() => Game.Level1());
		ControlScript control = ControlScript.Instance;
		// the default build links to Google Play, starts push with Android and Enabled tags, and
		// sets up Unity Ads.
		Assert.Equal("https://play.google.com/store/apps/developer?id=ExampleStudio", ControlScript.moreGamesLink);
		Assert.Equal("https://play.google.com/store/apps/details?id=com.examplestudio.StuntSimulator", ControlScript.premiumLink);
		Assert.Contains("GameThrive: init YOUR_GAMETHRIVE_APP_ID", log);
		Assert.Equal("Android", GameThrive.tags["Platform"]);
		Assert.Equal("Enabled", GameThrive.tags["Notifications"]);
		Assert.Equal("Enabled", PlayerPrefs.GetString("Notifications"));
		Assert.Contains("Unity Ads: initialise YOUR_UNITY_ADS_GAME_ID", log);
		Assert.True(control.VideoAdsButton.activeSelf);
		Assert.Equal("free", control.IAPVersion);

		control = Build();
		control.amazonVersion = true;
		log = Game.Output(() => Player.Frame());
		Assert.Equal("amzn://apps/android?s=ExampleStudio", ControlScript.moreGamesLink);
		Assert.Equal("amzn://apps/android?p=com.examplestudio.StuntSimulator", ControlScript.premiumLink);
		Assert.DoesNotContain("GameThrive", log);
		Assert.Empty(GameThrive.tags);
		Assert.False(control.NotificationsButton.activeSelf);
		Assert.Equal("Disabled", PlayerPrefs.GetString("Notifications"));
		// IAPVersionWithoutPlatform is "free" here and IAPVersion becomes "paid" only when
		// premiumVersion is also set.
		Assert.Equal("free", control.IAPVersionWithoutPlatform);

		control = Build();
		control.amazonVersion = true;
		control.premiumVersion = true;
		Player.Frame();
		Assert.Equal("paid", control.IAPVersion);

		control = Build();
		// with ads reported unsupported, Start hides the video ads button.
		Advertisement.isSupported = false;
		Player.Frame();
		Assert.False(control.VideoAdsButton.activeSelf);
	}

	[Fact]
	public void Rewarded_video_pays_15_or_tells_why_not()
	{
		Game.Level1();
		ControlScript control = ControlScript.Instance;
		int credits = CurrencyManager.Instance.CheckBalance();
		// a finished video shows the success label, hides the error label and adds 15 credits to
		// the balance.
		control.ShowVideoAd();
		Assert.True(control.videoSuccess.activeSelf);
		Assert.False(control.videoError.activeSelf);
		Assert.Equal(credits + 15, CurrencyManager.Instance.CheckBalance());

		Advertisement.nextResult = ShowResult.Failed;
		control.ShowVideoAd();
		Assert.False(control.videoSuccess.activeSelf);
		Assert.True(control.videoError.activeSelf);
		Assert.Equal("Video failed", control.videoError.GetComponent<UILabel>().text);

		// a skipped video sets its own message and pays nothing: the balance is still the +15 from
		// the first video.
		Advertisement.nextResult = ShowResult.Skipped;
		control.ShowVideoAd();
		Assert.Equal("Video skipped!", control.videoError.GetComponent<UILabel>().text);
		Assert.Equal(credits + 15, CurrencyManager.Instance.CheckBalance());

		// when no ad is ready the generic "Video Error" text is shown instead of a result-specific
		// one.
		Advertisement.ready = false;
		control.ShowVideoAd();
		Assert.Equal("Video Error", control.videoError.GetComponent<UILabel>().text);
	}

	[Fact]
	public void Interstitials_and_banner_in_the_free_build_only()
	{
		string log = Game.Output(() => Game.Level1());
		ControlScript control = ControlScript.Instance;
		// the free build loads an interstitial at start, and returning to the menu shows it and
		// loads the next one.
		Assert.Contains("AdMob: load interstitial (True)", log);
		Assert.Contains("MoreGamers: banner smartBanner", log);
		Assert.Equal(MoreGamers.PlaceholderURL, control.adURL);
		control.StartGame();
		Player.Frame();
		log = Game.Output(() => control.BacktoMenu());
		Assert.Contains("AdMob: load interstitial (True)", log);
		Assert.Contains("AdMob: show interstitial", log);
		// the player runs a second before and after connecting so the lobby is reached before
		// CreateRoom; joining the room loads another interstitial.
		Player.Run(1f);
		PhotonNetwork.ConnectUsingSettings("1.0");
		Player.Run(1f);
		log = Game.Output(() => { PhotonNetwork.CreateRoom("Room", new RoomOptions(), null); Player.Frame(); });
		Assert.Contains("Joined Room: Room", log);
		Assert.Contains("AdMob: load interstitial (True)", log);

		control = Build();
		// a premium build skips AdMob and MoreGamers, keeps adURL at "default" and stores
		// UnlockedPremiumVersion as "true", so no interstitial follows BacktoMenu.
		control.premiumVersion = true;
		log = Game.Output(() => Player.Frame());
		Assert.DoesNotContain("AdMob", log);
		Assert.DoesNotContain("MoreGamers", log);
		Assert.Equal("default", control.adURL);
		Assert.Equal("true", PlayerPrefs.GetString("UnlockedPremiumVersion"));
		control.StartGame();
		Player.Frame();
		log = Game.Output(() => control.BacktoMenu());
		Assert.DoesNotContain("AdMob", log);
	}

	[Fact]
	public void More_games_and_banner_links_with_their_hits()
	{
		Game.Level1();
		GameObject control = ControlScript.Instance.gameObject;
		string log = Game.Output(() => control.SendMessage("MoreGamesMainMenu"));
		Assert.Equal(ControlScript.moreGamesLink, Application.lastURL);
		// event strings take the form category/action/label/value, with -1 where there is no
		// value.
		Assert.Contains("Analytics event: More Games/ButtonClicked/Main Menu/-1", log);
		log = Game.Output(() => control.SendMessage("MoreGamesGameOver"));
		Assert.Contains("Analytics event: More Games/ButtonClicked/Game Over/-1", log);
		log = Game.Output(() => control.SendMessage("IASMainMenu"));
		Assert.Equal(MoreGamers.PlaceholderURL, Application.lastURL);
		// the banner hit's label joins the ad target and the screen name with " - ".
		Assert.Contains("Analytics event: Internal Advertisements/AdClicked/about:blank - Main Menu/-1", log);
		log = Game.Output(() => control.SendMessage("IASGameOver"));
		Assert.Contains("Analytics event: Internal Advertisements/AdClicked/about:blank - Game Over/-1", log);
	}

	[Fact]
	public void Analytics_event_senders()
	{
		Game.Level1();
		AnalyticsTracker tracker = AnalyticsTracker.Instance;
		int played = AnalyticsTracker.GamesPlayedThisSession;
		string log = Game.Output(() =>
		{
			// the trailing newline of the report comes out as a space before "/Complete" in the
			// event.
			tracker.SaveFileCheckResult("Bike Counter was Corrupt. Reset to 0\n");
			tracker.GameModeEnded();
			tracker.GameModeEnded();
			tracker.OpenedIAPScreen();
			tracker.OpenedPremiumGarageScreen();
			tracker.FromGarageToShop();
			tracker.NeedMoreCredits();
			tracker.FromSoloToShop();
			// marking the store as paid lets BuyIAP complete, and the purchase event carries 299
			// as its value.
			Store.paid = true;
			CurrencyManager.Instance.BuyIAP("2000credits", true);
			tracker.UnlockedAchievement("Two Games In One");
		});
		foreach (string hit in new[] {
			"Save File Checked/Report: Bike Counter was Corrupt. Reset to 0 /Complete/-1",
			"Games Played/Total This Session//" + (played + 1),
			"Games Played/Total This Session//" + (played + 2),
			"IAP Shop/Main Shop/Sent From: Main Menu/-1",
			"IAP Shop/Premium Garage/Sent From: Main Menu/-1",
			"IAP Shop/Main Shop/Sent From: Garage/-1",
			"IAP Shop/Main Shop/Sent From: More Credits Button/-1",
			"IAP Shop/Main Shop/Sent From: Solo Mode Premium Button/-1",
			"IAP/Purchased: 2000credits/Complete/299",
			"Achievement/Unlocked/Two Games In One/-1" })
			Assert.Contains("Analytics event: " + hit, log);
	}

	[Fact]
	public void One_persistent_branding_bar_signs_in()
	{
		NewRun();
		string log = Game.Output(() => Game.Level1());
		// the bar takes space from the screen, leaving a height of 770, and the same height after
		// the reload shows it is not taken twice.
		Assert.Equal(770, Screen.height);
		Assert.Contains("Branding Bar: API Initialised, loading user", log);
		Assert.Equal("game-clone-x", FOG.API.gameName);
		Assert.Equal("Guest", FOG.API.user.userName);
		GameObject bar = Game.Find("BrandingBar");

		Application.LoadLevel(1);
		Player.Run(0.1f);
		Assert.True(bar != null);
		// after the reload FindObjectOfType still returns the first bar's component, so the bar
		// survived the load and no second one was made.
		Assert.Same(bar.GetComponent<BrandingBar>(), UnityEngine.Object.FindObjectOfType<BrandingBar>());
		Assert.Equal(770, Screen.height);
	}

	[Fact]
	public void Branding_bar_buttons_open_their_pages()
	{
		NewRun();
		Game.Level1();
		int w = Screen.width;
		// buttons are hit by screen position: near the right edge for the more-games page and at x
		// 30, 95 and 150 for the home, Android and Amazon pages.
		Player.Click(new Vector2(w - 80, 25));
		Player.Frame();
		Assert.Equal("http://www.moregames.example", Application.lastURL);
		Player.Click(new Vector2(30, 25));
		Player.Frame();
		Assert.Equal(FOG.API.HomeURL, Application.lastURL);
		Player.Click(new Vector2(95, 25));
		Player.Frame();
		Assert.Equal("https://store.example/android/more-games", Application.lastURL);
		Player.Click(new Vector2(150, 25));
		Player.Frame();
		Assert.Equal("https://store.example/amazon/more-games", Application.lastURL);
		// clearing the last URL lets the click at y 55, below the buttons, prove that nothing was
		// opened.
		Application.lastURL = null;
		Player.Click(new Vector2(w - 80, 55));
		Player.Frame();
		Assert.Null(Application.lastURL);
	}

	[Fact]
	public void Save_check_keeps_values_in_range_and_resets_the_rest()
	{
		Game.Level1();
		// values inside their range stay: acceleration 6, paint 1, "False", a known colour and
		// graphics 2; brakes 0 and paint 2 fall outside and are reset.
		PlayerPrefs.SetInt("Mini_Acceleration", 6);
		PlayerPrefs.SetInt("Mini_Brakes", 0);
		PlayerPrefs.SetInt("Racer_BasicPaint", 1);
		PlayerPrefs.SetInt("Limo_BasicPaint", 2);
		PlayerPrefs.SetString("Mini_Locked", "False");
		// "true" is rewritten with a capital as "True" and reported, since only the exact spelling
		// passes.
		PlayerPrefs.SetString("Limo_Locked", "true");
		PlayerPrefs.SetString("Tank_Colour", "Tiger");
		PlayerPrefs.SetString("mt_Silver", "yes");
		PlayerPrefs.DeleteKey("Bike_Price");
		PlayerPrefs.SetInt("AudioLevel", 2);
		PlayerPrefs.SetInt("GraphicsLevel", 2);
		// a missing vehicle key is restored as 0 and reported with the vehicle's name, and a
		// missing price comes back as 3000.
		PlayerPrefs.DeleteKey("MultiPlayerVehicle");
		string log = Game.Output(() => ErrorHandler.Instance.TestSaveData());
		Assert.Equal(6, PlayerPrefs.GetInt("Mini_Acceleration"));
		Assert.Equal(1, PlayerPrefs.GetInt("Mini_Brakes"));
		Assert.Equal(1, PlayerPrefs.GetInt("Racer_BasicPaint"));
		Assert.Equal(0, PlayerPrefs.GetInt("Limo_BasicPaint"));
		Assert.Equal("False", PlayerPrefs.GetString("Mini_Locked"));
		Assert.Equal("True", PlayerPrefs.GetString("Limo_Locked"));
		Assert.Equal("Tiger", PlayerPrefs.GetString("Tank_Colour"));
		Assert.Equal("False", PlayerPrefs.GetString("mt_Silver"));
		Assert.Equal(3000, PlayerPrefs.GetInt("Bike_Price"));
		Assert.Equal(1, PlayerPrefs.GetInt("AudioLevel"));
		Assert.Equal(2, PlayerPrefs.GetInt("GraphicsLevel"));
		Assert.Equal(0, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		foreach (string line in new[] { "Mini Brakes was Corrupt. Reset to 1", "Limo Basic Paint was Corrupt. Reset to 0", "Limo Locked was Corrupt. Reset to True", "MonsterTruck Silver Owned was Corrupt. Reset to False", "Bike Price was Corrupt. Reset to 3000", "Audio Setting was Corrupt. Reset to On", "MultiPlayerVehicle was Corrupt. Reset to 0 (RWD Car)" })
			Assert.Contains(line, log);
		foreach (string kept in new[] { "Mini Acceleration", "Racer Basic Paint", "Mini Locked", "Tank Colour", "Graphics Setting" })
			Assert.DoesNotContain(kept + " was Corrupt", log);
	}

	[Fact]
	public void Only_exceptions_are_reported_and_never_from_the_Windows_editor()
	{
		Game.Level1();
		ControlScript control = ControlScript.Instance;
		PlayerPrefs.SetInt("MultiPlayerVehicle", 5);
		// a logged error that is not an exception sends no report.
		string log = Game.Output(() => { Debug.LogError("Something odd"); Player.Frame(); });
		Assert.DoesNotContain("Analytics exception", log);

		// in the Windows editor an exception neither sends a report nor starts the save check, so
		// the vehicle value 5 is left as it was.
		Application.platform = RuntimePlatform.WindowsEditor;
		log = Game.Output(() => { control.SendMessage("CreateError"); Player.Frame(); });
		Assert.DoesNotContain("Analytics exception", log);
		Assert.DoesNotContain("Save File Checked", log);
		Assert.Equal(5, PlayerPrefs.GetInt("MultiPlayerVehicle"));

		// the one report was spent in the editor: later exceptions on the device go unreported
		Application.platform = RuntimePlatform.Android;
		log = Game.Output(() => { control.SendMessage("CreateError"); Player.Frame(); });
		Assert.DoesNotContain("Analytics exception", log);
	}

	[Fact]
	public void Bought_premium_shows_no_ads_and_banner_links_fall_back()
	{
		Game.Fresh();
		// the unlock flag is stored before the level loads, so the first Start already treats the
		// game as bought.
		PlayerPrefs.SetString("UnlockedPremiumVersion", "true");
		string log = Game.Output(() => { Player.LoadLevel(1); Player.Frame(); Player.Frame(); });
		ControlScript control = ControlScript.Instance;
		Assert.True(control.unlockedPremiumVersion);
		Assert.DoesNotContain("AdMob", log);
		Assert.DoesNotContain("MoreGamers", log);
		Assert.Equal("default", control.adURL);
		// with the banner off, the main-menu banner opens the more-games link and sends no
		// analytics event.
		log = Game.Output(() => control.SendMessage("IASMainMenu"));
		Assert.Equal(ControlScript.moreGamesLink, Application.lastURL);
		Assert.DoesNotContain("Analytics event", log);
	}
}
