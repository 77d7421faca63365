/*
 * Scene tests for the preloader in level 0 and the moving, fading and linked objects of level 1.
 * Each test rebuilds the world with Game.Fresh or Game.Level1, advances time with Player.Frame or
 * Player.Run, then reads transforms, label alphas, materials or prefs. Rotations are compared
 * through Turned, which gives the size of a rotation without its axis.
 */
using UnityEngine;
using Xunit;

[Collection("Player")]
public class LevelObjectTests
{
	/// <summary>
	/// Gives the angle in degrees as 2·acos(|w|). The absolute value makes q and -q, which are the
	/// same rotation, give the same angle. Min keeps rounding from pushing acos past 1. Example: a
	/// 90° turn has w ≈ 0.7071, and 2 × 45 = 90.
	/// </summary>
	static float Turned(Quaternion q) { return 2f * (float)System.Math.Acos(System.Math.Min(1f, Mathf.Abs(q.w))) * 57.29578f; }

	[Fact]
	public void Preloader_loads_level_1_and_steps_its_label()
	{
		Game.Fresh();
		Player.LoadLevel(0);
		Player.Frame();
		UILabel label = Game.Label("UI Root/Loading/LoadingText");
		// The label reads "Loading Vehicles" at 2.5 s and "Final Loading" at 5.1 s; within 1 s
		// more level 1 has loaded.
		Player.Run(2.5f);
		Assert.Equal("Loading Vehicles", label.text);
		Player.Run(2.6f);
		Assert.Equal("Final Loading", label.text);
		string log = Game.Output(() => Player.Run(1f));
		Assert.Contains("Loading complete", log);
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("BannedWords"));
	}

	[Fact]
	public void Spinner_steps_40_degrees_every_0075_s()
	{
		Game.Fresh();
		Player.LoadLevel(0);
		Player.Frame();
		Transform spinner = Game.Find("UI Root/Loading/Spinner").transform;
		float before = spinner.eulerAngles.z;
		for (int i = 0; i < 5; i++) Player.Frame();
		// Five frames make one 40° step; 45 frames make 9 steps, which is 360° and the starting
		// angle again.
		Assert.Equal((before + 40f) % 360f, spinner.eulerAngles.z, 1);
		for (int i = 0; i < 40; i++) Player.Frame();
		Assert.Equal(before, spinner.eulerAngles.z, 1);
	}

	[Fact]
	public void Frame_rate_target_and_counter()
	{
		Game.Level1();
		Assert.Equal(60, Application.targetFrameRate);
		Player.Run(2.2f);
		// The counter is drawn text, read from Player.Drawn after 2.2 s of running.
		Assert.Contains("FPS = 61", Player.Drawn);
	}

	[Fact]
	public void Button_pulses_towards_pulse_colour_and_back()
	{
		Game.Level1();
		UIButton button = Game.Get<UIButton>("UI Root/PulseButton");
		ButtonPulse pulse = Game.Get<ButtonPulse>("UI Root/PulseButton");
		Player.Run(0.8f);
		Assert.NotEqual(Color.white, button.defaultColor);
		Player.Run(1.6f);
		// The default colour moves away from white and comes back past the pulse colour's green.
		Assert.True(button.defaultColor.g > pulse.pulseColour.g);
	}

	[Fact]
	public void Shell_flies_then_hits_pushes_and_explodes()
	{
		Game.Level1();
		GameObject shell = (GameObject)Object.Instantiate(Levels.Prefabs["Shell"], Vector3.zero, Quaternion.identity);
		Player.Run(1f);
		// The shell flies along +z and lands between 74 and 78 after 1 s.
		Assert.InRange(shell.transform.position.z, 74f, 78f);
		GameObject box = new GameObject("Box");
		box.AddComponent<BoxCollider>();
		Rigidbody body = box.AddComponent<Rigidbody>();
		box.transform.position = shell.transform.position;
		shell.SendMessage("OnTriggerEnter", box.GetComponent<Collider>());
		// The hit pushes the box along +z at once; the shell goes on the next frame and leaves an
		// explosion that is gone within 11 s.
		Assert.True(body.velocity.z > 0);
		Player.Frame();
		Assert.True(shell == null);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		Player.Run(11f);
		Assert.Null(GameObject.Find("Explosion(Clone)"));

		GameObject lonely = (GameObject)Object.Instantiate(Levels.Prefabs["Shell"], Vector3.zero, Quaternion.identity);
		Player.Run(2.2f);
		// A shell that hits nothing removes itself within 2.2 s.
		Assert.True(lonely == null);
	}

	[Fact]
	public void Obstacles_swing_and_spin()
	{
		Game.Level1();
		Player.Run(1f);
		float swing = Turned(Game.Find("LevelObjects/Pendulum").transform.localRotation);
		// Turned has no sign, so the swing is compared with the absolute value of 40.2·sin(2t),
		// rounded to whole degrees.
		Assert.Equal(Mathf.Abs(Mathf.Sin(Time.time * 2f) * 40.2f), swing, 0);
		Transform[] spinners = { Game.Find("LevelObjects/Pickup").transform, Game.Find("LevelObjects/WheelPickup").transform, Game.Find("LevelObjects/Fan").transform, Game.Find("LevelObjects/SpinningObstacle").transform, Game.Find("LevelObjects/RotatingLight").transform };
		float[] speeds = { 50f, 450f, 200f, 300f, 200f };
		Quaternion[] before = new Quaternion[5];
		for (int i = 0; i < 5; i++) before[i] = spinners[i].rotation;
		Player.Run(0.05f);
		// Inverse(before)·after isolates this step's turn: for example 450°/s × 0.05 s = 22.5°,
		// allowed ±0.2°.
		for (int i = 0; i < 5; i++) Assert.InRange(Turned(Quaternion.Inverse(before[i]) * spinners[i].rotation), speeds[i] * 0.05f - 0.2f, speeds[i] * 0.05f + 0.2f);
	}

	[Fact]
	public void Stairs_cycle_colours_every_015_s()
	{
		Game.Level1();
		ColourStairs stairs = Game.Get<ColourStairs>("LevelObjects/ColourStairs");
		Renderer r = Game.Get<Renderer>("LevelObjects/ColourStairs");
		Player.Run(0.2f);
		Assert.Same(stairs.RedMat, r.sharedMaterial);
		Player.Run(0.15f);
		// Red at 0.2 s and orange 0.15 s later, one material step each 0.15 s.
		Assert.Same(stairs.OrangeMat, r.sharedMaterial);
	}

	[Fact]
	public void Texture_scrolls_by_time()
	{
		Game.Level1();
		Player.Run(1f);
		Vector2 offset = Game.Get<Renderer>("LevelObjects/TextureScroll").material.GetTextureOffset("_MainTex");
		// The scroll offset in y is 0.5 × elapsed time.
		Assert.Equal(Time.time * 0.5f, offset.y, 3);
	}

	[Fact]
	public void Child_meshes_merge_and_children_go_off()
	{
		Game.Level1();
		GameObject combined = Game.Find("LevelObjects/CombinedMesh");
		Assert.Equal(6, combined.GetComponent<MeshFilter>().mesh.vertices.Length);
		Assert.False(combined.transform.Find("Part0").gameObject.activeSelf);

		// a moved, turned and scaled owner: the parts keep their place in its own space
		GameObject whole = new GameObject("Whole");
		whole.AddComponent<MeshFilter>();
		whole.AddComponent<MeshRenderer>();
		whole.transform.position = new Vector3(5, 0, 0);
		whole.transform.rotation = Quaternion.Euler(0, 90, 0);
		whole.transform.localScale = new Vector3(2, 2, 2);
		GameObject part = new GameObject("Part");
		part.transform.parent = whole.transform;
		part.transform.localPosition = new Vector3(1, 0, 0);
		part.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero }, triangles = new int[0] };
		whole.AddComponent<CombineMeshScript>();
		Player.Frame();
		// Part's world point is (5,0,0) + rotation·(2,0,0) = (5,0,-2), and in the owner's own
		// space that is (1,0,0) again, so the merged vertex does not pick up the owner's move,
		// turn or scale.
		Assert.True(whole.GetComponent<MeshFilter>().mesh.vertices[0] == new Vector3(1, 0, 0));
	}

	[Fact]
	public void Crate_particles_keep_world_rotation()
	{
		Game.Level1();
		GameObject crate = Game.Find("LevelObjects/Crate");
		crate.transform.rotation = Quaternion.Euler(0, 90, 30);
		Player.Frame();
		// The crate is turned, but its particle child keeps a world rotation of zero.
		Assert.Equal(0f, Turned(Game.Find("LevelObjects/Crate/ParticleThing").transform.rotation), 1);
	}

	[Fact]
	public void Arrow_points_at_its_target()
	{
		Game.Level1();
		RandomMatchmaker.Instance.targetArrowObject.SetActive(true);
		Player.Frame();
		TargetArrow arrow = TargetArrow.Instance;
		arrow.targetObject = new GameObject("Target");
		arrow.targetObject.transform.position = arrow.transform.position + new Vector3(10, 0, 0);
		Player.Frame();
		// A dot product of 1 means the arrow's forward vector is exactly +x, toward the target.
		Assert.Equal(1f, Vector3.Dot(arrow.transform.forward, Vector3.right), 3);
	}

	[Fact]
	public void Drop_label_blinks_four_times_and_fader_holds_then_fades()
	{
		Game.Level1();
		GameObject drop = Game.Find("UI Root/BonusDrop/DropLabel");
		GameObject fader = Game.Find("UI Root/BonusDrop/faderLabel");
		Player.Run(3.9f);
		// The fader holds at full alpha through 3.9 s and is off by 5.1 s; the drop label has gone
		// again by 8.6 s.
		Assert.Equal(1f, fader.GetComponent<UILabel>().alpha);
		Player.Run(1.2f);
		Assert.False(fader.activeSelf);
		Assert.True(drop.activeSelf);
		Player.Run(3.5f);
		Assert.False(drop.activeSelf);
	}

	[Fact]
	public void World_position_toggle()
	{
		Game.Level1();
		PositionTracker.Instance.WorldPositionToggle(true);
		Assert.True(PositionTracker.Instance.sendingWorldPosition);
		PositionTracker.Instance.WorldPositionToggle(false);
		Assert.False(PositionTracker.Instance.sendingWorldPosition);
	}

	[Fact]
	public void Garage_preview_turns_round_up()
	{
		Game.Level1();
		Player.Run(1f);
		// After 1 s the preview has turned by more than 1°.
		Assert.True(Game.Find("LevelObjects/GarageVehicle").transform.eulerAngles.y > 1f);
	}

	[Fact]
	public void Web_shop_links_open()
	{
		Game.Level1();
		WebShop shop = Game.Get<WebShop>("WebShop");
		shop.OpenAndroidLink();
		// Each open call leaves its own link in Application.lastURL.
		Assert.Equal(shop.AndroidLink, Application.lastURL);
		shop.OpenAmazonLink();
		Assert.Equal(shop.AmazonLink, Application.lastURL);
		shop.OpenWP8Link();
		Assert.Equal(shop.WP8Link, Application.lastURL);
		shop.OpeniOSLink();
		Assert.Equal(shop.iOSLink, Application.lastURL);
	}

	[Fact]
	public void and_J67_Static_word_and_achievement_lists_fill_on_start()
	{
		Game.Level1();
		Assert.Equal(24, AchievementSetup.GeneralAchievementTitle.Length);
		Assert.Equal(24, AchievementSetup.GeneralAchievementDescription.Length);
		Assert.Contains("shit", BannedWords.BannedList);
		Assert.Contains("Unicorn", BannedWords.NiceNames);
	}
}
