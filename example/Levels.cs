// What the game's scenes hold: level builders and the small helpers they use.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Levels
{
	/// <summary>
	/// Top-level objects of the level being built. They stay inactive until Wake activates them and
	/// empties the list, and SceneRoot searches them by name.
	/// </summary>
	static readonly List<GameObject> roots = new List<GameObject>();
	// roots the scene keeps inactive until the game turns them on
	static readonly List<GameObject> sleeping = new List<GameObject>();

	// the prefabs the scene's Inspector slots hold, by name
	public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// Ties each level index to its builder. Program.Main calls this before Player.LoadLevel, so
	/// indices 0, 1 and 2 are registered by the time a level loads.
	/// </summary>
	public static void Register()
	{
		Player.AddLevel(0, Level0);
		Player.AddLevel(1, Level1);
		Player.AddLevel(2, Level2);
	}

	// Scene objects are built inactive and woken together, as a loaded scene is.
	static GameObject Root(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		// The object is deactivated before any component is added, so Unity holds back each
		// component's Awake and OnEnable until Wake. Fields the builders set in between, such as
		// the WebShop links, are in place when those run.
		go.SetActive(false);
		roots.Add(go);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// a root of the scene being built, by name
	static GameObject SceneRoot(string name) { return roots.Find(go => go.name == name); }

	/// <summary>
	/// A child gets no SetActive call of its own. It stays inactive in the hierarchy through its
	/// inactive root and wakes with it.
	/// </summary>
	public static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// A path of children under parent, made where missing; the last one gets the components.
	public static GameObject Path(GameObject parent, string path, params Type[] components)
	{
		GameObject go = parent;
		foreach (string part in path.Split('/'))
		{
			// Transform.Find with a single name looks only at direct children, so the path is
			// matched one level at a time. For "Loading/Spinner" after "Loading/LoadingText", the
			// existing Loading is reused and only Spinner is made.
			Transform t = go.transform.Find(part);
			go = t != null ? t.gameObject : Child(go, part);
		}
		// Components already present are not added twice, so calling Path again on an existing
		// path leaves it unchanged.
		foreach (Type t in components) if (go.GetComponent(t) == null) go.AddComponent(t);
		return go;
	}

	static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = Player.MakePrefab(new GameObject(name));
		// A second prefab with the same name replaces the first in Prefabs.
		Prefabs[name] = go;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static void Wake()
	{
		// Loops over a copy because SetActive runs the woken components' Awake and OnEnable at
		// once, and a change to roots during those calls cannot then break the loop. Clearing both
		// lists afterwards lets the next level start empty.
		foreach (GameObject go in roots.ToArray()) if (!sleeping.Contains(go)) go.SetActive(true);
		roots.Clear();
		sleeping.Clear();
	}

	static void Level0()
	{
		Root("Preloader", typeof(EvtenoPreloading));
		GameObject ngui = Root("UI Root");
		ngui.tag = "NGUI";
		Path(ngui, "Loading/LoadingText", typeof(UILabel)).GetComponent<UILabel>().text = "Loading";
		Path(ngui, "Loading/Spinner", typeof(LoadingSpinner));
		Wake();
	}

	// The PUN demo's scene: its connection GUI, the box spawner and the box prefab.
	static void Level2()
	{
		Root("DemoBoxes", typeof(DemoBoxesGui), typeof(Demo2DJumpAndRun));
		// PhotonNetwork.Spawn refuses a prefab without a PhotonView, which is why the box carries
		// one.
		Player.AddResource("Physics Box", Prefab("Physics Box", typeof(PhotonView), typeof(BoxCollider), typeof(Rigidbody), typeof(OnAwakePhysicsSettings)));
		Wake();
	}

	static void Level1()
	{
		Root("BannedWords", typeof(BannedWords));
		Root("AchievementSetup", typeof(AchievementSetup));
		Root("FPS", typeof(SetFPS), typeof(ViewFPS));
		Root("PositionTracker", typeof(PositionTracker));
		// The store links are set while the object is still inactive, so they are in place before
		// WebShop's Awake runs in Wake.
		WebShop shop = Root("WebShop", typeof(WebShop)).GetComponent<WebShop>();
		shop.AndroidLink = "https://store.example/android";
		shop.AmazonLink = "https://store.example/amazon";
		shop.WP8Link = "https://store.example/wp8";
		shop.iOSLink = "https://store.example/ios";
		LevelObjects();
		Interface();
		Managers();
		Services();
		VehiclesScene();
		MenusScene();
		ShopScene();
		OnlineScene();
		AchievementsScene();
		ReportingScene();
		FlatUserInterface();
		// Every root built above, including those made by the helper builders, becomes active here
		// in one pass.
		Wake();
	}

	static void LevelObjects()
	{
		GameObject level = Root("LevelObjects");
		Child(level, "Pendulum", typeof(EvtenoPendulum)).GetComponent<EvtenoPendulum>().left = true;
		Child(level, "Pickup", typeof(EvtenoPickup)).GetComponent<EvtenoPickup>().coin = true;
		Child(level, "WheelPickup", typeof(EvtenoPickup)).GetComponent<EvtenoPickup>().wheel = true;
		Child(level, "Fan", typeof(EvtenoFan));
		Child(level, "SpinningObstacle", typeof(EvtenoSpinningObstacle));
		Child(level, "RotatingLight", typeof(Light), typeof(RotatingLight));
		Child(level, "ColourStairs", typeof(MeshRenderer), typeof(ColourStairs));
		Child(level, "TextureScroll", typeof(MeshRenderer), typeof(TextureScroll));
		GameObject combined = Child(level, "CombinedMesh", typeof(MeshRenderer), typeof(MeshFilter), typeof(CombineMeshScript));
		// Makes two children, at x 0 and 2, each with a one-triangle mesh as its sharedMesh, under
		// the object that holds CombineMeshScript.
		for (int i = 0; i < 2; i++)
		{
			GameObject part = Child(combined, "Part" + i, typeof(MeshRenderer), typeof(MeshFilter));
			part.transform.localPosition = new Vector3(i * 2, 0, 0);
			part.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }, triangles = new[] { 0, 1, 2 } };
		}
		Path(level, "Crate/ParticleThing", typeof(CrateParticle));
		Child(level, "GarageVehicle", typeof(GUIVehicleSpin));
		GameObject arrow = Child(level, "TargetArrow", typeof(TargetArrow));
		// ArrowCamera is a sibling under LevelObjects, not a child of the arrow.
		arrow.GetComponent<TargetArrow>().cameraObject = Child(level, "ArrowCamera");
		arrow.SetActive(false); // the rounds show it
		// Only direct children of LevelObjects are passed to Player.Fill. Part0, Part1 and
		// ParticleThing are not passed themselves.
		foreach (Transform t in level.transform) Player.Fill(t.gameObject);

		GameObject explosion = Prefab("Explosion", typeof(ParticleSystem), typeof(EvtenoExplosion));
		// Explosion is made first so the shell's EvtenoBullet can hold a reference to it.
		GameObject shell = Prefab("Shell", typeof(SphereCollider), typeof(EvtenoBullet));
		shell.GetComponent<SphereCollider>().isTrigger = true;
		shell.GetComponent<EvtenoBullet>().explosion = explosion;
	}
}

