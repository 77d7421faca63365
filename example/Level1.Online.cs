// Level 1, the online part: the lobby's room list, the round prefabs (coins, flag, crate, cargo plane), the results screen.
using System;
using UnityEngine;

public static partial class Levels
{
	static partial void OnlineScene()
	{
		RandomMatchmaker matchmaker = control.PhotonObject.GetComponent<RandomMatchmaker>();
		ResultsManager results = SceneRoot("ResultsManager").GetComponent<ResultsManager>();

		// The lobby's room list: a grid in the online panel and the button each listed room gets.
		Path(control.OnlineMainPanel, "GameList/Grid", typeof(UIGrid)).tag = "UIGrid";
		GameObject joinButton = Prefab("JoinGameButton", typeof(BoxCollider), typeof(UIButton), typeof(JoinExistingGame));
		joinButton.tag = "JoinGameButton";
		Child(joinButton, "GameName", typeof(UILabel));
		Child(joinButton, "PlayerCount", typeof(UILabel));
		Player.AddResource("JoinGameButton", joinButton);

		// The round prefabs PUN loads by name.
		string[] coins = { "GoldCoin", "SilverCoin", "BronzeCoin" };
		for (int i = 0; i < coins.Length; i++)
		{
			GameObject coin = Prefab(coins[i], typeof(PhotonView), typeof(SphereCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(CoinPickup));
			coin.tag = "Coin";
			coin.GetComponent<CoinPickup>().coinType = (CoinPickup.CoinType)i;
			Player.AddResource(coins[i], coin);
		}
		GameObject flag = Prefab("PhotonFlag", typeof(PhotonView), typeof(BoxCollider), typeof(FlagScript));
		flag.tag = "Flag";
		flag.GetComponent<BoxCollider>().isTrigger = true;
		FlagScript flagScript = flag.GetComponent<FlagScript>();
		flagScript.poleRenderer = Child(flag, "Pole", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		flagScript.flagRenderer = Child(flag, "Flag", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		flagScript.particles = Child(flag, "Particles", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		Player.AddResource("PhotonFlag", flag);
		GameObject crate = Prefab("Crate", typeof(PhotonView), typeof(BoxCollider), typeof(Rigidbody), typeof(BonusCrate));
		crate.tag = "BonusCrate";
		Child(crate, "ParticleThing", typeof(ParticleSystem), typeof(CrateParticle));
		Player.AddResource("Crate", crate);
		GameObject plane = Prefab("CargoPlane", typeof(PhotonView), typeof(CargoPlane));
		plane.tag = "CargoPlane";
		plane.GetComponent<CargoPlane>().Crate = crate;
		Player.AddResource("CargoPlane", plane);

		// The matchmaker's slots: the round's objects start empty; the arrow, tag label and results screen are the scene's.
		foreach (GameObject blank in new[] { matchmaker.flagObject, matchmaker.BonusPlane, matchmaker.BonusDropCrate }) UnityEngine.Object.DestroyImmediate(blank);
		matchmaker.flagObject = matchmaker.BonusPlane = matchmaker.BonusDropCrate = null;
		matchmaker.targetArrowObject = SceneRoot("LevelObjects").transform.Find("TargetArrow").gameObject;
		GameObject tagLabel = Path(ngui, "TagLabel");
		matchmaker.tagLabelObject = tagLabel;
		matchmaker.tagLabel = tagLabel.GetComponent<UILabel>();
		GameObject resultsScreen = Path(ngui, "ResultsNew");
		matchmaker.NewResultScreen = resultsScreen;
		Transform timer = matchmaker.resultsTimerLabel.transform;
		timer.SetParent(resultsScreen.transform);
		timer.gameObject.name = "NextGameLabel";

		// The results screen's ranking, trophies and prize labels.
		foreach (Component part in new Component[] { results.PositionsLabel, results.PlayerNamesLabel, results.ScoresList, results.ScoresType, results.StatusList, results.ZombieResultsLabel, results.ZombieDetailLabel, results.GameModeLabel, results.creditsWon })
			part.transform.SetParent(resultsScreen.transform);
		foreach (GameObject part in new[] { results.StatusLabel, results.GoldTrophy, results.SilverTrophy, results.BronzeTrophy })
			part.transform.SetParent(resultsScreen.transform);

		// The in-game labels the game switches on in a room.
		control.PingLabel = Label<UILabel>("PingLabel");
		control.FPSLabel = Label<UILabel>("FPSLabel");

		// Popups and round displays are off until the game shows them.
		foreach (string item in new[] { "ErrorPopup", "KickedPopup", "DisconnectPopup", "MenuButtonMultiplayer/QuitPopup", "GarageButtonMultiplayer/QuitPopup", "SwitchingStage", "ResultsNew", "TagLabel", "BonusDrop/CountdownLabel", "MenuButtonMultiplayer", "CameraButtonMultiplayer" })
			Path(ngui, item).SetActive(false);
	}
}
