/*
 * Tests of vehicle behaviour. Each test builds a car either from the menu as a solo car (Solo) or
 * as this client's own online car (Online). It then drives the car by calling pedal and button
 * methods, scripting wheel contacts and collisions, and stepping frames through Player. Ground
 * rewrites every WheelCollider's groundHit, so a test decides what the wheels touch and how much
 * they slip. Hit builds a one-contact Collision, and Solid makes bare box colliders to strike or
 * stand on. Results are read from VehicleParent fields, wheel, camera and map objects, clones
 * found by name, and "Ach: " achievement keys.
 */
using System;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class VehicleTests
{
	/// <summary>
	/// Evaluates ControlScript.Instance on every use, so it follows whichever level the latest Solo
	/// or Online call loaded.
	/// </summary>
	static ControlScript Cs { get { return ControlScript.Instance; } }

	// A solo game from the menu (premium unlocked, so every vehicle can be picked) in vehicle n.
	static VehicleParent Solo(int n = 0, Action prefs = null)
	{
		// prefs runs after the premium key is written and before LoadLevel. It can therefore
		// override that key or add keys that startup will read, for example AudioLevel 0.
		Game.Fresh();
		PlayerPrefs.SetString("UnlockedPremiumVersion", "true");
		if (prefs != null) prefs();
		Player.LoadLevel(1);
		// Half a second lets the menu settle before SetSoloVehicle(n) and StartSoloMode. One more
		// frame runs before newVehicle is read.
		Player.Run(0.5f);
		Cs.SetSoloVehicle(n);
		Cs.StartSoloMode();
		Player.Frame();
		return Cs.newVehicle.GetComponent<VehicleParent>();
	}

	// An online free-roam round of this client's own in the garage's vehicle (model number).
	static VehicleParent Online(int model, Action upgrades = null)
	{
		// The model is saved before the level loads. upgrades runs after the menu settles and
		// before NewGame, so bought stats are already in PlayerPrefs when the round starts.
		Game.Fresh();
		PlayerPrefs.SetInt("MultiPlayerVehicle", model);
		Player.LoadLevel(1);
		Player.Run(0.5f);
		if (upgrades != null) upgrades();
		RandomMatchmaker.Instance.NewGame();
		Player.Run(0.2f);
		// The own car is found by its PlayerCar tag, not by its clone name.
		return GameObject.FindGameObjectWithTag("PlayerCar").GetComponent<VehicleParent>();
	}

	static Collider Solid(string name, string tag = "Untagged")
	{
		// Builds a bare object with a box collider and a chosen tag. The tag (for example
		// LiteBikeTunnel or Roll Camera) selects the collision case under test.
		GameObject go = new GameObject(name);
		go.tag = tag;
		return go.AddComponent<BoxCollider>();
	}

	// The host's wheel contacts: every wheel on (or off) the given ground, with that much slip.
	static void Ground(VehicleParent vp, Collider on, float slip = 0f)
	{
		// A null collider makes every wheel airborne. Otherwise each wheel gets a contact 0.5
		// below its centre with an upward normal, and slip goes into sidewaysSlip; slip 1 is used
		// for skids.
		foreach (WheelCollider w in vp.wheelCols)
			w.groundHit = on ? new WheelHit { collider = on, point = w.transform.position - Vector3.up * 0.5f, normal = Vector3.up, sidewaysSlip = slip } : (WheelHit?)null;
	}

	static Collision Hit(Collider mine, Collider other, Vector3 relativeVelocity)
	{
		// The single contact lies 2 units along the collider's local forward axis, with normal
		// (0,0,-1). relativeVelocity carries the impact speed, for example (0,0,-20) for 20 units
		// per second.
		Vector3 at = mine.transform.TransformPoint(new Vector3(0, 0, 2));
		return new Collision { collider = other, relativeVelocity = relativeVelocity, contacts = new[] { new ContactPoint { point = at, normal = new Vector3(0, 0, -1), thisCollider = mine, otherCollider = other } } };
	}

	/// <summary>
	/// Returns the frontcol collider under Colliders. This is the collider these tests send to the
	/// platform, garage door and jump pad triggers.
	/// </summary>
	static Collider Front(VehicleParent vp) { return vp.transform.Find("Colliders/frontcol").GetComponent<Collider>(); }

	/// <summary>
	/// An achievement counts as unlocked only when "Ach: " + name holds the string "true"; any
	/// other value or a missing key counts as locked.
	/// </summary>
	static bool Unlocked(string achievement) { return PlayerPrefs.GetString("Ach: " + achievement) == "true"; }

	[Fact]
	public void Start_sets_up_wheels_speed_centre_of_mass_flames_and_mutes_audio()
	{
		// Solo vehicle 0 is expected to have four wheels, with visual wheel scripts linked through
		// wheelColScripts, and a tempMaxSpeed of 72.
		VehicleParent vp = Solo();
		Assert.Equal(4, vp.wheelCols.Length);
		Assert.Same(vp.wheelColScripts[2].visualWheel.GetComponent<CarWheelScript>(), vp.wheelScripts[2]);
		Assert.Equal(72f, vp.tempMaxSpeed, 3);
		// The centre of mass (y -0.1), the boost flame material and the active engine are checked
		// only once the wheels are grounded and frames have run.
		Ground(vp, Solid("Ground"));
		Player.Run(0.1f);
		Assert.Equal(-0.1f, vp.rigidbody.centerOfMass.y, 3);
		Assert.Same(ControlScript.boostMaterials[0], vp.boostFlames[1].renderer.sharedMaterial);
		Assert.True(vp.engine.gameObject.activeSelf);

		// With AudioLevel 0 saved, each of the eight engine, boost, hit and spin sources must have
		// its object deactivated, not just turned down.
		vp = Solo(0, () => PlayerPrefs.SetInt("AudioLevel", 0));
		foreach (AudioSource s in new[] { vp.engine, vp.engineIdle, vp.engineOpen, vp.engineIdleOpen, vp.boostSnd, vp.boostStartSource, vp.hitSource, vp.spinWhoosh })
			Assert.False(s.gameObject.activeSelf);
	}

	[Fact]
	public void Remote_online_car_is_a_passive_copy()
	{
		// The other player's car must be passive: drag 1, no gravity, PhotonToggle hidden,
		// PhotonCollider kept, and VehicleParent disabled.
		Online(0);
		GameObject theirs = PhotonServer.Instantiate(PhotonServer.Join("Other"), "PhotonBike", Vector3.zero, Quaternion.identity);
		Player.Frame();
		Assert.Equal(1f, theirs.rigidbody.drag);
		Assert.False(theirs.rigidbody.useGravity);
		Assert.False(theirs.transform.Find("PhotonToggle").gameObject.activeSelf);
		Assert.True(theirs.transform.Find("PhotonCollider").gameObject.activeSelf);
		Assert.False(theirs.GetComponent<VehicleParent>().enabled);
	}

	[Fact]
	public void Own_online_car_takes_its_stats_and_bought_upgrades()
	{
		// Model 2 must build PhotonBike. With Acceleration 3, TopSpeed 2, Brakes 4 and Handling 6
		// bought, it must end with maxDrive 74, both speed caps at 77, brake 1.6 and maxSteer 35.
		VehicleParent vp = Online(2, () =>
		{
			PlayerPrefs.SetInt("Bike_Acceleration", 3);
			PlayerPrefs.SetInt("Bike_TopSpeed", 2);
			PlayerPrefs.SetInt("Bike_Brakes", 4);
			PlayerPrefs.SetInt("Bike_Handling", 6);
		});
		Assert.Equal("PhotonBike(Clone)", vp.name);
		Assert.Equal(74f, vp.maxDrive);
		Assert.Equal(77f, vp.forceMaxSpeed);
		Assert.Equal(77f, vp.tempMaxSpeed);
		Assert.Equal(1.6f, vp.brake, 4);
		Assert.Equal(35f, vp.maxSteer);
	}

	[Fact]
	public void Pedals_steering_and_boost_buttons_drive_the_inputs()
	{
		VehicleParent vp = Solo();
		// The inputs are read on the next frame. Gas gives accel 1 and right gives steer 1. The
		// brake pedal gives accel -1 and brake -1 and sets ebrakeButton.
		vp.GasPedalOn();
		vp.RightOn();
		Player.Frame();
		Assert.Equal(1f, vp.accelInput);
		Assert.Equal(1f, vp.steerInput);
		vp.GasPedalOff();
		vp.LeftOn();
		vp.BrakePedalOn();
		Player.Frame();
		Assert.Equal(-1f, vp.accelInput);
		Assert.Equal(-1f, vp.brakeInput);
		Assert.Equal(-1f, vp.steerInput);
		Assert.True(vp.ebrakeButton);
		// ebrakeButton must clear within 0.55 s even though the brake pedal is still held.
		Player.Run(0.55f);
		Assert.False(vp.ebrakeButton);
		vp.BrakePedalOff();
		vp.LeftOff();
		// Boost alone drives accelInput to 1. Once every button is released, accel, brake and
		// steer must sum to 0.
		vp.BoostOn();
		Player.Frame();
		Assert.True(vp.boostButton);
		Assert.Equal(1f, vp.accelInput);
		vp.BoostOff();
		Player.Frame();
		Assert.False(vp.boostButton);
		Assert.Equal(0f, vp.accelInput + vp.brakeInput + vp.steerInput);
	}

	[Fact]
	public void Physics_step_sets_wheel_torque_brakes_steering_friction_and_grounding()
	{
		VehicleParent vp = Solo();
		// Under gas on flat ground, wheel 0 gets no motor torque while wheel 3 does, and friction
		// curves are set on both.
		Ground(vp, Solid("Ground"));
		vp.GasPedalOn();
		Player.Run(0.5f);
		Assert.True(vp.allGrounded && vp.oneDrivenGrounded);
		Assert.Equal(0f, vp.wheelCols[0].motorTorque);
		Assert.True(vp.wheelCols[3].motorTorque > 0);
		Assert.True(vp.wheelCols[0].sidewaysFriction.extremumValue > 0 && vp.wheelCols[3].forwardFriction.extremumValue > 0);
		// At speed 20 with right steer, only wheel 0 steers; wheel 2 stays at 0, and downForce
		// becomes positive.
		vp.rigidbody.velocity = vp.transform.forward * 20;
		vp.RightOn();
		Player.Run(0.5f);
		Assert.True(vp.wheelCols[0].steerAngle > 0);
		Assert.Equal(0f, vp.wheelCols[2].steerAngle);
		Assert.True(vp.downForce > 0);
		// The rpm is forced to 300 before braking. Wheel 0's brake torque must reach at least 70 ×
		// brake, and wheel 2 must brake with no motor torque.
		foreach (WheelCollider w in vp.wheelCols) w.rpm = 300;
		vp.GasPedalOff();
		vp.BrakePedalOn();
		Player.Run(0.1f);
		Assert.True(vp.wheelCols[0].brakeTorque >= 70 * vp.brake);
		Assert.True(vp.wheelCols[2].brakeTorque > 0 && vp.wheelCols[2].motorTorque == 0);

		Assert.False(AchievementTriggerManager.Instance.TyreTimerActive);
		// Putting every wheel on the map's Spikes collider starts the tyre timer in
		// AchievementTriggerManager.
		Ground(vp, Game.Get<Collider>("ClassicMap/Spikes"));
		Player.Run(0.1f);
		Assert.True(AchievementTriggerManager.Instance.TyreTimerActive);
	}

	[Fact]
	public void Steering_shrinks_with_speed_and_damage_gears_shift_and_engine_sounds_follow()
	{
		// At speed 20 with gas and full right, after 1.5 s steer must be 7 to 7.5 in gear 2, and
		// all three engine loops share one pitch above minPitch. Damage 0.8 then cuts steer below
		// 5.5.
		VehicleParent vp = Solo();
		Ground(vp, Solid("Ground"));
		vp.rigidbody.velocity = vp.transform.forward * 20;
		vp.GasPedalOn();
		vp.RightOn();
		Player.Run(1.5f);
		Assert.InRange(vp.steer, 7f, 7.5f);
		Assert.Equal(2, vp.gear);
		Assert.True(vp.engine.pitch > vp.minPitch);
		Assert.Equal(vp.engine.pitch, vp.engineIdle.pitch);
		Assert.Equal(vp.engine.pitch, vp.engineIdleOpen.pitch);
		Assert.True(vp.engine.volume + vp.engineIdle.volume > 0);
		vp.damage = 0.8f;
		Player.Run(1f);
		Assert.True(vp.steer < 5.5f);

		// Standing still with the brake held must select gear -1 and play reverseSnd.
		vp.damage = 0;
		vp.rigidbody.velocity = Vector3.zero;
		vp.GasPedalOff();
		vp.RightOff();
		vp.BrakePedalOn();
		Player.Run(1f);
		Assert.Equal(-1, vp.gear);
		Assert.True(vp.reverseSnd.isPlaying);

		// a flat spin in the air, turned by the host as the engine would
		Ground(vp, null);
		Player.Run(0.1f);
		Assert.False(vp.spinWhoosh.isPlaying);
		// Sixty frames at 6 rad/s about y, with the transform turned 6 × 57.3 / 60 ≈ 5.73° per
		// frame to match, make one second of airborne spin (about 344°). That must start
		// spinWhoosh, which was silent before.
		for (int i = 0; i < 60; i++)
		{
			vp.rigidbody.angularVelocity = new Vector3(0, 6, 0);
			vp.transform.Rotate(0, 6f * 57.3f / 60f, 0);
			Player.Frame();
		}
		Assert.True(vp.spinWhoosh.isPlaying);
	}

	[Fact]
	public void Boost_pushes_plays_flames_burns_and_empty_boost_unlocks_achievement()
	{
		VehicleParent vp = Solo();
		Ground(vp, Solid("Ground"));
		// From 10 forward, one boosted frame must lift z velocity above 11, start the flames and
		// sound, and use some boost. After 10.5 s boost is 0, boosting stops, and Powaaaaaaaaah is
		// unlocked.
		vp.rigidbody.velocity = vp.transform.forward * 10;
		vp.BoostOn();
		Player.Frame();
		Assert.True(vp.boosting);
		Assert.True(vp.rigidbody.velocity.z > 11f);
		Assert.True(vp.boostFlames[0].isPlaying);
		Assert.True(vp.boostSnd.isPlaying);
		Assert.True(vp.boost < 1f);
		Player.Run(10.5f);
		Assert.Equal(0f, vp.boost);
		Assert.False(vp.boosting);
		Assert.True(Unlocked("Powaaaaaaaaah"));
	}

	[Fact]
	public void Air_time_and_spin_score_on_landing_and_drifts_score_and_refill_boost()
	{
		VehicleParent vp = Solo();
		Collider ground = Solid("Ground");
		Ground(vp, ground);
		Player.Run(0.2f);
		// Boost is lowered to 0.5 so that the refills from landing and from drifting can be seen.
		vp.boost = 0.5f;
		Ground(vp, null);
		// The car leaves the ground at 5 up and 20 forward, pitching at 4 rad/s. Over 2 s the air
		// score gathers in tempScore while score stays 0.
		vp.rigidbody.velocity = new Vector3(0, 5, 20);
		vp.rigidbody.angularVelocity = new Vector3(4, 0, 0);
		Player.Run(2f);
		Assert.True(vp.airTimer > 1.5f);
		float air = vp.tempScore;
		Assert.True(air > 0);
		Assert.Equal(0f, vp.score);
		// One frame after landing, tempScore is moved into score and reset to 0, and boost rises
		// above 0.5.
		Ground(vp, ground);
		Player.Frame();
		Assert.True(vp.score >= air);
		Assert.Equal(0f, vp.tempScore);
		Assert.True(vp.boost > 0.5f);

		float before = vp.score, boost = vp.boost;
		// A velocity of 6 sideways and 15 forward in the car's own frame makes it slide. drifting
		// and driftDist, score and boost must all grow within a second.
		vp.rigidbody.velocity = vp.transform.TransformDirection(new Vector3(6, 0, 15));
		Player.Run(1f);
		Assert.True(vp.drifting && vp.driftDist > 0);
		Assert.True(vp.score > before);
		Assert.True(vp.boost > boost);
	}

	[Fact]
	public void Challenge_mode_drains_fuel_hits_damage_and_a_wreck_stalls()
	{
		VehicleParent vp = Solo();
		// ModeToggle must leave challengeMode on, after which a second of gas drains fuel below 1.
		Cs.ModeToggle();
		Assert.True(ControlScript.challengeMode);
		Ground(vp, Solid("Ground"));
		vp.GasPedalOn();
		Player.Run(1f);
		Assert.True(vp.fuel < 1f);
		Collider wall = Solid("Wall");
		// One 20 unit/s wall hit adds 0.05 damage. Five 100 unit/s hits take damage to 1 and no
		// higher. The next frames switch the ignition off and give wheel 3 no torque.
		vp.SendMessage("OnCollisionEnter", Hit(vp.collider, wall, new Vector3(0, 0, -20)));
		Assert.Equal(0.05f, vp.damage, 3);
		Player.Frame();
		Assert.True(vp.smokeParticles.isPlaying);
		for (int i = 0; i < 5; i++) vp.SendMessage("OnCollisionEnter", Hit(vp.collider, wall, new Vector3(0, 0, -100)));
		Assert.Equal(1f, vp.damage);
		Player.Run(0.1f);
		Assert.False(vp.ignition);
		Assert.Equal(0f, vp.wheelCols[3].motorTorque);
	}

	[Fact]
	public void Respawn_and_reset_keys_and_auto_flip_after_two_seconds()
	{
		// Solo vehicle 7, with MultiPlayerVehicle 13 and the Mall map. Respawn must put the car at
		// MallMapSpawn in one frame. Reset must stand it upright more than 1 above that spawn.
		VehicleParent vp = Solo(7, () => { PlayerPrefs.SetInt("MultiPlayerVehicle", 13); ControlScript.mapSelection = ControlScript.MapSelection.Mall; });
		vp.transform.position = new Vector3(40, 3, 40);
		Player.Press("Respawn");
		Player.Frame();
		Player.Release("Respawn");
		Assert.Equal(Cs.MallMapSpawn, vp.transform.position);
		vp.transform.eulerAngles = new Vector3(0, 0, 90);
		Player.Press("Reset");
		Player.Frame();
		Player.Release("Reset");
		Assert.Equal(1f, Vector3.Dot(vp.transform.up, Vector3.up), 3);
		Assert.True(vp.transform.position.y > Cs.MallMapSpawn.y + 1f);

		// tipped on its side: the ground holds it still
		vp.transform.eulerAngles = new Vector3(0, 0, 120);
		float y = vp.transform.position.y;
		// Velocity is zeroed every frame. After 114 frames (1.9 s) on its side the car is not yet
		// flipped. After 12 more (126, 2.1 s) it must be upright, exactly 2 higher, with Clarkson
		// Style unlocked.
		for (int i = 0; i < 114; i++) { vp.rigidbody.velocity = Vector3.zero; Player.Frame(); }
		Assert.False(Unlocked("Clarkson Style"));
		for (int i = 0; i < 12; i++) { vp.rigidbody.velocity = Vector3.zero; Player.Frame(); }
		Assert.Equal(1f, Vector3.Dot(vp.transform.up, Vector3.up), 3);
		Assert.Equal(y + 2f, vp.transform.position.y, 3);
		Assert.True(Unlocked("Clarkson Style"));

		// on its side heading 90°: set upright, still heading 90°
		vp.transform.eulerAngles = new Vector3(0, 90, 90);
		for (int i = 0; i < 126; i++) { vp.rigidbody.velocity = Vector3.zero; Player.Frame(); }
		// Vector3 == in Unity compares within a small tolerance, so tiny float error after the
		// flip still passes.
		Assert.True(vp.transform.forward == Vector3.right);

		// upside down, nose tipped 10°, heading 30°: set upright, still heading 30°
		vp.transform.eulerAngles = new Vector3(10, 30, 180);
		for (int i = 0; i < 126; i++) { vp.rigidbody.velocity = Vector3.zero; Player.Frame(); }
		// Both the 10° pitch and the 180° roll must be removed by the flip, leaving only the 30°
		// yaw.
		Assert.True(vp.transform.forward == Quaternion.Euler(0, 30, 0) * Vector3.forward);
	}

	[Fact]
	public void Water_crashes_an_airborne_car_sinks_it_and_the_shadow_follows_grounding()
	{
		VehicleParent vp = Solo();
		// The car enters the map's Water trigger and then leaves the ground. Within 0.2 s it must
		// be both inWater and crashing, with its shadow turned off.
		Collider water = Game.Get<Collider>("ClassicMap/Water");
		Ground(vp, Solid("Ground"));
		Player.Run(0.2f);
		Assert.True(vp.shadow.enabled);
		vp.SendMessage("OnTriggerEnter", water);
		Ground(vp, null);
		Player.Run(0.2f);
		Assert.True(vp.inWater && vp.crashing);
		Assert.False(vp.shadow.enabled);
		// ground below the airborne car: its shadow is put on it
		Solid("Ground").transform.position = vp.transform.position - Vector3.up * 2;
		Player.Frame();
		Assert.True(vp.shadow.enabled);
		// With ground 2 below, the shadow comes back with a nearClipPlane of 0.5.
		Assert.Equal(0.5f, vp.shadow.nearClipPlane, 3);
		// After 5.5 s in the water, density must exceed 1.5 and the ignition must be off. Leaving
		// the trigger clears inWater at once.
		Player.Run(5.5f);
		Assert.True(vp.density > 1.5f);
		Assert.False(vp.ignition);
		vp.SendMessage("OnTriggerExit", water);
		Assert.False(vp.inWater);
	}

	[Fact]
	public void Crashes_spark_and_sound_and_set_the_achievement_flags()
	{
		VehicleParent vp = Solo();
		// The LiteBikeTunnel tag selects the case that sets the tunnel flag. The hit also starts
		// sparks, plays one of the clips in hits, and sets crashing. OnCollisionExit stops the
		// sparks.
		vp.SendMessage("OnCollisionEnter", Hit(vp.collider, Solid("Tunnel", "LiteBikeTunnel"), new Vector3(0, 0, -20)));
		Assert.True(vp.sparks.isPlaying);
		Assert.True(vp.hitSource.isPlaying);
		Assert.Contains(vp.hitSource.clip, vp.hits);
		Assert.True(vp.crashing);
		Assert.True(AchievementTriggerManager.Instance.HitObjectLiteBikeTunnel);
		vp.SendMessage("OnCollisionExit");
		Assert.False(vp.sparks.isPlaying);

		vp.crashing = false;
		// crashing is cleared first, so the test can show that Spikes never set it. An object
		// tagged Roll Camera then sets both crashing and rollCrash.
		vp.SendMessage("OnCollisionEnter", Hit(vp.collider, Game.Get<Collider>("ClassicMap/Spikes"), new Vector3(0, 0, -20)));
		Assert.False(vp.crashing);
		vp.SendMessage("OnCollisionEnter", Hit(vp.collider, Solid("Loop", "Roll Camera"), new Vector3(0, 0, -20)));
		Assert.True(vp.crashing && vp.rollCrash);

		// When the contact's own collider is a wheel's wideCol, that wheel's hitSnd plays one of
		// its tireSnd clips.
		Collider tyre = vp.wheelColScripts[0].wideCol;
		vp.SendMessage("OnCollisionEnter", Hit(tyre, Solid("Kerb"), new Vector3(0, 0, -20)));
		AudioSource tyreHit = vp.wheelScripts[0].hitSnd;
		Assert.True(tyreHit.isPlaying);
		Assert.Contains(tyreHit.clip, vp.wheelScripts[0].tireSnd);
	}

	[Fact]
	public void Idle_for_50_s_in_a_round_warns_and_speed_is_synchronised()
	{
		VehicleParent vp = Online(0);
		// A second player joins, so that 13 s later a round is in progress.
		PhotonServer.Join("Other");
		Player.Run(13f);
		Assert.True(RandomMatchmaker.Instance.GameInProgress());
		GameObject warning = Game.Find("UI Root").transform.Find("IdleWarning").gameObject;
		// No input is given. The idle warning must still be hidden 45 s on and shown 5.5 s after
		// that.
		Player.Run(45f);
		Assert.False(warning.activeSelf);
		Player.Run(5.5f);
		Assert.True(warning.activeSelf);
		// At 10 forward, the PhotonTransformView must report a synchronized z speed of 20, twice
		// the body's velocity.
		vp.rigidbody.velocity = vp.transform.forward * 10;
		Player.Frame();
		Assert.Equal(20f, vp.GetComponent<PhotonTransformView>().synchronizedSpeed.z);
	}

	[Fact]
	public void A_fallen_car_goes_back_to_the_map_spawn_crashing()
	{
		VehicleParent vp = Solo();
		// At y -60 and falling at 40, a single frame must return the car to FOGArenaSpawn, zero
		// its velocity and mark it crashing.
		vp.transform.position = new Vector3(30, -60, 30);
		vp.rigidbody.velocity = new Vector3(0, -40, 0);
		Player.Frame();
		Assert.Equal(Cs.FOGArenaSpawn, vp.transform.position);
		Assert.Equal(Vector3.zero, vp.rigidbody.velocity);
		Assert.True(vp.crashing);
	}

	[Fact]
	public void Tank_turret_fires_a_shell_once_per_reload()
	{
		VehicleParent vp = Solo(6);
		// Solo vehicle 6 carries a Turret child with EvtenoTurret. Fire must spawn Shell(Clone) at
		// the turret's position and play its audio.
		EvtenoTurret turret = vp.transform.Find("Turret").GetComponent<EvtenoTurret>();
		turret.Fire();
		GameObject shell = GameObject.Find("Shell(Clone)");
		Assert.Equal(turret.transform.position, shell.transform.position);
		Assert.True(turret.audio.isPlaying);
		// The first shell is renamed, so that the immediate second Fire can be shown to spawn
		// nothing during the reload.
		shell.name = "First";
		turret.Fire();
		Assert.Null(GameObject.Find("Shell(Clone)"));
		Player.Frame();
		// One frame later the first shell is more than 1.5 ahead of the car along z. After 1 s,
		// Fire spawns a new shell again.
		Assert.True(shell.transform.position.z > vp.transform.position.z + 1.5f);
		Player.Run(1f);
		turret.Fire();
		Assert.NotNull(GameObject.Find("Shell(Clone)"));
	}

	[Fact]
	public void Camera_rig_sits_on_the_car_at_9_plus_zoom()
	{
		VehicleParent vp = Solo();
		// The camera targets the car at distance 9 and is 8 to 10 away after 2 s. With camZoom 2,
		// SwitchVehicle gives 9 + 2 = 11.
		CameraScript cam = ControlScript.camScript;
		Assert.Same(vp.transform, cam.target);
		Assert.Equal(9f, cam.distance);
		Player.Run(2f);
		Assert.InRange(Vector3.Distance(cam.transform.position, vp.transform.position), 8f, 10f);
		vp.camZoom = 2;
		cam.SwitchVehicle();
		Assert.Equal(11f, cam.distance);
	}

	[Fact]
	public void Camera_free_look_in_car_view_boost_fov_and_crash_zoom()
	{
		VehicleParent vp = Solo();
		CameraScript cam = ControlScript.camScript;
		Camera lens = cam.GetComponent<Camera>();
		// ground just under the camera: it is lifted clear
		Player.Run(2f);
		Vector3 at = cam.transform.position;
		// Ground placed 1 below the camera must lift it more than 1 above its old height within
		// 0.2 s.
		Collider ground = Solid("Ground");
		ground.transform.position = at - Vector3.up;
		Ground(vp, ground);
		Player.Run(0.2f);
		Assert.True(cam.transform.position.y > at.y + 1f);
		// The Camera Mode key sets mode. ChangeCamera then steps pos to 1 with a near plane of
		// 0.5, and a second call restores a near plane of 1.
		Player.Press("Camera Mode");
		Player.Frame();
		Player.Release("Camera Mode");
		Assert.True(cam.mode);
		cam.ChangeCamera();
		Assert.Equal(1, cam.pos);
		Assert.Equal(0.5f, lens.nearClipPlane);
		cam.ChangeCamera();
		Assert.Equal(1f, lens.nearClipPlane);

		Ground(vp, Solid("Ground"));
		// A second of boosting at 10 forward widens the field of view past 70. A wall hit while
		// airborne then brings distance to about 8 within 0.3 s.
		vp.rigidbody.velocity = vp.transform.forward * 10;
		vp.BoostOn();
		Player.Run(1f);
		Assert.True(lens.fieldOfView > 70f);
		vp.BoostOff();
		Ground(vp, null);
		Player.Run(0.1f);
		vp.SendMessage("OnCollisionEnter", Hit(vp.collider, Solid("Wall"), new Vector3(0, 0, -20)));
		Player.Run(0.3f);
		Assert.Equal(8f, cam.distance, 1);
	}

	[Fact]
	public void Camera_follows_goes_in_car_detaches_and_orbits_without_target()
	{
		VehicleParent vp = Solo();
		CameraScript cam = ControlScript.camScript;
		// The car is moved to (100, 7, 0). Within 3 s the camera is back at 8 to 10 from it.
		vp.transform.position = new Vector3(100, 7, 0);
		Player.Run(3f);
		Assert.InRange(Vector3.Distance(cam.transform.position, vp.transform.position), 8f, 10f);
		// a wall between them: the camera comes in front of it
		Collider wall = Solid("Wall");
		wall.transform.position = (cam.transform.position + vp.transform.position) / 2;
		// A wall midway between camera and car, sent through OnTriggerStay, must pull the camera
		// in to 3 to 4.5 from the car.
		cam.SendMessage("OnTriggerStay", wall);
		Assert.InRange(Vector3.Distance(cam.transform.position, vp.transform.position), 3f, 4.5f);
		// The in-car view parents the camera to the car at camForward. Disabling the script must
		// unparent it at once.
		cam.ChangeCamera();
		Player.Frame();
		Assert.Same(vp.transform, cam.transform.parent);
		Assert.Equal(vp.camForward, cam.transform.localPosition);
		cam.enabled = false;
		Assert.Null(cam.transform.parent);
		cam.enabled = true;
		// With no target, one frame must still change the camera's rotation.
		cam.target = null;
		Quaternion before = cam.transform.rotation;
		Player.Frame();
		Assert.NotEqual(before, cam.transform.rotation);
	}

	[Fact]
	public void Wheel_setup_by_wheel_count_sizes_the_tyre_capsules()
	{
		VehicleParent vp = Solo();
		// Vehicle 0's front wheel starts with camber 2, a wide capsule of radius 0.2 and height 1,
		// and a vertical capsule of height 0.5. Its WheelEnhance has popped values 0.1 and 0.6 and
		// points back to the car.
		CarWheelColScript front = vp.wheelColScripts[0];
		Assert.Equal(2f, front.camber);
		Assert.Equal(0.2f, front.wideCol.radius);
		Assert.Equal(1f, front.wideCol.height);
		Assert.Equal(0.5f, front.vertCol.height);
		WheelEnhance wide = front.wideCol.GetComponent<WheelEnhance>();
		Assert.Equal(0.1f, wide.poppedRadius);
		Assert.Equal(0.6f, wide.poppedHeight);
		Assert.Same(vp, wide.carScript);
		// With caster 10 and right steer, camber must equal the steer angle × 0.1, so 10° of steer
		// gives 1°. Wheel 2's steer angle, forced to 20, must return to 0.
		front.caster = 10;
		vp.RightOn();
		vp.wheelCols[2].steerAngle = 20;
		Player.Run(1f);
		Assert.True(vp.wheelCols[0].steerAngle > 1f);
		Assert.Equal(vp.wheelCols[0].steerAngle * 0.1f, front.camber, 4);
		Assert.Equal(0f, vp.wheelCols[2].steerAngle);
		// the visual wheels: the front one yawed by its steer angle and tilted by its camber, the rear one not yawed
		Vector3 axle = vp.wheelScripts[0].transform.localRotation * Vector3.right;
		// The axle is the visual wheel's local right. Its yaw is atan2(-z, x) and its tilt is
		// asin(y), converted to degrees with 57.2958. The rear axle has no z part, so it is not
		// yawed.
		Assert.Equal(vp.wheelCols[0].steerAngle, MathF.Atan2(-axle.z, axle.x) * 57.2958f, 2);
		Assert.Equal(front.camber, MathF.Asin(axle.y) * 57.2958f, 2);
		Assert.Equal(0f, (vp.wheelScripts[2].transform.localRotation * Vector3.right).z, 4);

		// Solo vehicle 1 gets no camber, and vehicle 2's front wheel is neither steered nor
		// cambered.
		Assert.Equal(0f, Solo(1).wheelColScripts[0].camber);
		CarWheelColScript mono = Solo(2).wheelColScripts[0];
		Assert.False(mono.steered);
		Assert.Equal(0f, mono.camber);

		// a wheel with no deflation capsules still sets up
		foreach (CarWheelColScript bare in Cs.SoloVehicles[0].GetComponentsInChildren<CarWheelColScript>(true)) { bare.wideCol = null; bare.vertCol = null; }
		// The capsules were cleared on SoloVehicles[0], inactive children included, before the car
		// is started again. The new car's wheel must still get an initialRadius of 0.5.
		Cs.SetSoloVehicle(0);
		Cs.StartSoloMode();
		Player.Frame();
		Assert.Equal(0.5f, Cs.newVehicle.GetComponent<VehicleParent>().wheelColScripts[0].initialRadius);
	}

	[Fact]
	public void Hard_hit_dents_meshes_collider_and_nodes_then_springs_back()
	{
		VehicleParent vp = Solo();
		CarDamage damage = vp.GetComponent<CarDamage>();
		Mesh mesh = damage.DeformMeshes[0].mesh;
		Vector3 rest = mesh.vertices[0];
		Vector3 node = damage.DeformNodes[0].localPosition;
		Mesh collider = damage.DeformColliders[0].sharedMesh;
		// A 20 unit/s body hit must push vertex 0 of the first deform mesh more than 0.05 back
		// along z and move the first node. It must also put a new collider mesh with changed
		// vertices in place of the one kept here.
		vp.SendMessage("OnCollisionEnter", Hit(vp.collider, Solid("Wall"), new Vector3(0, 0, -20)));
		Assert.True(mesh.vertices[0].z < rest.z - 0.05f);
		Assert.NotEqual(node, damage.DeformNodes[0].localPosition);
		Assert.NotSame(collider, damage.DeformColliders[0].sharedMesh);
		Assert.NotEqual(collider.vertices[0], damage.DeformColliders[0].sharedMesh.vertices[0]);
		// a second hit replaces the dented collider mesh, which goes; the car's own mesh stays
		Mesh dented = damage.DeformColliders[0].sharedMesh;
		vp.SendMessage("OnCollisionEnter", Hit(vp.collider, Solid("Wall"), new Vector3(0, 0, -20)));
		Player.Frame();
		// Unity's == on objects is true for a destroyed one. So the replaced dented mesh must be
		// gone by the next frame, while the first collider mesh still exists.
		Assert.True(dented == null);
		Assert.True(collider != null);
		// Without autoBounce the dent holds for a second. With it on, 5 s must bring the vertex,
		// node and collider back to rest.
		Player.Run(1f);
		Assert.True(mesh.vertices[0].z < rest.z - 0.05f);
		damage.autoBounce = true;
		Player.Run(5f);
		Assert.True(Vector3.Distance(rest, mesh.vertices[0]) < 0.01f);
		Assert.Equal(node, damage.DeformNodes[0].localPosition);
		Assert.Equal(collider.vertices[0], damage.DeformColliders[0].sharedMesh.vertices[0]);
	}

	[Fact]
	public void Spikes_pop_tyres_sparks_follow_the_rim_and_repair_mends_them()
	{
		// Spikes must pop wheel 0. Its collider radius goes from 0.5 to 0.3 and its wide capsule
		// from 0.2 to 0.1. A WheelSparks clone is placed at the sparkPos and sparkRot of the wheel
		// it follows.
		VehicleParent vp = Solo();
		Ground(vp, Game.Get<Collider>("ClassicMap/Spikes"));
		Player.Run(0.2f);
		CarWheelScript wheel = vp.wheelScripts[0];
		Assert.True(wheel.popped);
		Assert.Equal(0.3f, vp.wheelCols[0].radius);
		Assert.Equal(0.1f, vp.wheelColScripts[0].wideCol.radius);
		GameObject spark = GameObject.Find("WheelSparks(Clone)");
		CarWheelScript followed = spark.GetComponent<SparkScript>().target.GetComponent<CarWheelScript>();
		Assert.Equal(followed.sparkPos, spark.transform.position);
		Assert.Equal(followed.sparkRot, spark.transform.rotation);

		// With repairTires set, normal ground must restore both radii, clear popped and remove the
		// sparks within 0.2 s.
		RandomMatchmaker.repairTires = true;
		Ground(vp, Solid("Ground"));
		Player.Run(0.2f);
		Assert.False(wheel.popped);
		Assert.Equal(0.5f, vp.wheelCols[0].radius);
		Assert.Equal(0.2f, vp.wheelColScripts[0].wideCol.radius);
		Assert.Null(GameObject.Find("WheelSparks(Clone)"));
	}

	[Fact]
	public void Skids_lay_tire_marks_that_fade_after_their_time()
	{
		VehicleParent vp = Solo();
		Collider ground = Solid("Ground");
		// a 2 s skid along z: one strip, a segment each 0.1 m (3 frames) from the first contact point
		Vector3 start = vp.wheelCols[0].transform.position + new Vector3(0, -0.5f, 0.04f);
		// The car moves 0.04 along z per frame, 4.8 over 120 frames, with slip 1 throughout.
		// Points fall on frames 1, 4, … 118, 40 in all with two vertices each (80). The last lies
		// 117 × 0.04 = 4.68 past the first.
		for (int i = 0; i < 120; i++)
		{
			vp.transform.position += new Vector3(0, 0, 0.04f);
			Ground(vp, ground, 1f);
			Player.Frame();
		}
		Assert.True(vp.wheelScripts[0].screech.isPlaying);
		GameObject mark = GameObject.Find("TireMark(Clone)");
		Vector3[] v = mark.GetComponent<MeshFilter>().mesh.vertices;
		Assert.Equal(start, v[0]);
		Assert.All(v, p => Assert.Equal(start.x, p.x));
		Assert.Equal(80, v.Length);
		Assert.Equal(start.z + 4.68f, v[79].z, 3);
		// A normal contact ends the skid: the screech stops and the mark is done. Its alpha stays
		// 1 for 9.8 s, is partway down 0.5 s later, and the mark is destroyed within 1 s more.
		Ground(vp, ground);
		Player.Frame();
		Assert.False(vp.wheelScripts[0].screech.isPlaying);
		Assert.True(mark.GetComponent<TireMarkScript>().done);
		Player.Run(9.8f);
		Assert.Equal(1f, mark.GetComponent<MeshFilter>().mesh.colors[0].a);
		Player.Run(0.5f);
		Assert.InRange(mark.GetComponent<MeshFilter>().mesh.colors[0].a, 0.01f, 0.99f);
		Player.Run(1f);
		Assert.True(mark == null);
		// a popped wheel's mark takes the rim material
		Ground(vp, Game.Get<Collider>("ClassicMap/Spikes"), 1f);
		Player.Frame();
		mark = GameObject.Find("TireMark(Clone)");
		Assert.Same(mark.GetComponent<TireMarkScript>().rimMaterial, mark.renderer.sharedMaterial);
	}

	[Fact]
	public void Gizmos_draw_without_error()
	{
		// OnDrawGizmosSelected is sent to the car and to a wheel with the log captured. No
		// exception text may appear, and Gizmos.color must be left yellow.
		VehicleParent vp = Solo();
		string log = Game.Output(() =>
		{
			vp.SendMessage("OnDrawGizmosSelected");
			vp.wheelColScripts[0].SendMessage("OnDrawGizmosSelected");
		});
		Assert.DoesNotContain("Exception", log);
		Assert.Equal(Color.yellow, Gizmos.color);
	}

	[Fact]
	public void Pickups_refuel_boost_and_repair_and_disappear()
	{
		VehicleParent vp = Solo();
		// Every pickup under StandardPickups is sent to the car. Fuel 0.9 fills to 1, boost 0.5
		// gains 0.1, and damage 0.3 loses 0.1. By the next frame all the pickups are gone.
		vp.fuel = 0.9f;
		vp.boost = 0.5f;
		vp.damage = 0.3f;
		foreach (Transform pickup in Cs.StandardPickups.transform) vp.SendMessage("OnTriggerEnter", pickup.GetComponent<Collider>());
		Assert.Equal(1f, vp.fuel);
		Assert.Equal(0.6f, vp.boost, 4);
		Assert.Equal(0.2f, vp.damage, 4);
		Player.Frame();
		Assert.Equal(0, Cs.StandardPickups.transform.childCount);
	}

	[Fact]
	public void Garage_door_opens_and_closes_for_the_car_each_time()
	{
		// After 3 s the door rests near x 4. Each time the front collider leaves, 3 s brings the
		// door to about 1.53 with the script disabled, and entering again brings it back. The loop
		// runs twice to show the cycle repeats.
		VehicleParent vp = Solo();
		GarageDoor garage = Game.Get<GarageDoor>("ClassicMap/GarageDoor");
		Transform door = garage.door.transform;
		Player.Run(3f);
		Assert.InRange(door.localPosition.x, 3.98f, 4.01f);
		for (int i = 0; i < 2; i++)
		{
			garage.SendMessage("OnTriggerExit", Front(vp));
			Player.Run(3f);
			Assert.InRange(door.localPosition.x, 1.52f, 1.54f);
			Assert.False(garage.enabled);
			garage.SendMessage("OnTriggerEnter", Front(vp));
			Player.Run(3f);
			Assert.InRange(door.localPosition.x, 3.98f, 4.01f);
		}
	}

	[Fact]
	public void Platform_spins_and_carries_the_car()
	{
		VehicleParent vp = Solo();
		// The platform turns 25° a second. A car whose front collider enters becomes its child,
		// turns with it, and switches PositionTracker to sending world positions.
		basicrotation platform = Game.Get<basicrotation>("ClassicMap/RotatingPlatform");
		float start = platform.transform.eulerAngles.y;
		Player.Run(1f);
		// Precision 0 makes xUnit round both sides to whole degrees before comparing.
		Assert.Equal(25f, platform.transform.eulerAngles.y - start, 0);
		platform.SendMessage("OnTriggerEnter", Front(vp));
		Assert.Same(platform.transform, vp.transform.parent);
		Assert.True(PositionTracker.Instance.sendingWorldPosition);
		float heading = vp.transform.eulerAngles.y;
		Player.Run(1f);
		Assert.Equal(25f, vp.transform.eulerAngles.y - heading, 0);
		// another car leaving the platform does not release the carried one
		GameObject other = new GameObject("frontcol");
		other.transform.parent = new GameObject("Colliders").transform;
		other.transform.parent.parent = new GameObject("OtherCar").transform;
		// An object with the same Colliders/frontcol path under another parent is sent as leaving.
		// The car must stay a child until its own front collider leaves.
		platform.SendMessage("OnTriggerExit", other.AddComponent<BoxCollider>());
		Assert.Same(platform.transform, vp.transform.parent);
		platform.SendMessage("OnTriggerExit", Front(vp));
		Assert.Null(vp.transform.parent);
		Assert.False(PositionTracker.Instance.sendingWorldPosition);
	}

	[Fact]
	public void Jump_pad_launches_the_tank_then_it_crashes()
	{
		// Solo vehicle 6 must give the jump pad a VehicleNum of 11.
		VehicleParent vp = Solo(6);
		Assert.Equal(11, Cs.jumpScript.VehicleNum);
		Cs.jumpScript.SendMessage("OnTriggerEnter", Front(vp));
		// After 0.15 s the vertical speed is still under 1. After 0.25 s it is 580 to 610 without
		// crashing. crashing is set only 0.2 s later.
		Player.Run(0.15f);
		Assert.True(vp.rigidbody.velocity.y < 1f);
		Player.Run(0.1f);
		Assert.InRange(vp.rigidbody.velocity.y, 580f, 610f);
		Assert.False(vp.crashing);
		Player.Run(0.2f);
		Assert.True(vp.crashing);
	}

	[Fact]
	public void Jump_pad_force_follows_the_model_number_solo_and_online()
	{
		// Each pair is a solo vehicle index and the upward speed expected 0.25 s after entering,
		// within 10: 0 gives about 60, 1 about 25, and 13 about 400. Online model 7 sets
		// VehicleNum 7 and gives about 225.
		foreach (int[] solo in new[] { new[] { 0, 60 }, new[] { 1, 25 }, new[] { 13, 400 } })
		{
			VehicleParent vp = Solo(solo[0]);
			Cs.jumpScript.SendMessage("OnTriggerEnter", Front(vp));
			Player.Run(0.25f);
			Assert.InRange(vp.rigidbody.velocity.y, solo[1] - 10f, solo[1] + 10f);
		}
		VehicleParent truck = Online(7);
		Assert.Equal(7, Cs.jumpScript.VehicleNum);
		Cs.jumpScript.SendMessage("OnTriggerEnter", Front(truck));
		Player.Run(0.25f);
		Assert.InRange(truck.rigidbody.velocity.y, 215f, 235f);
	}

	[Fact]
	public void Fire_button_fires_the_tanks_turret_only()
	{
		// In solo, even in vehicle 6 with 11 saved, the fire button and tank tutorial stay hidden.
		// Online model 11 fires a shell on the Fire message. Model 2 must fire nothing and log no
		// exception.
		Solo(6, () => PlayerPrefs.SetInt("MultiPlayerVehicle", 11));
		Assert.False(Cs.tankFireButton.activeSelf);
		Assert.False(Cs.tankTutorial.activeSelf);

		Online(11);
		Cs.SendMessage("Fire");
		Assert.NotNull(GameObject.Find("Shell(Clone)"));

		Online(2);
		string log = Game.Output(() => Cs.SendMessage("Fire"));
		Assert.Null(GameObject.Find("Shell(Clone)"));
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void Stalled_car_takes_no_pickups_and_online_objects_ignore_other_players_cars()
	{
		// With the ignition off the fuel pickup is refused: fuel stays 0.5 and all three pickups
		// remain.
		VehicleParent vp = Solo();
		vp.ignition = false;
		vp.fuel = 0.5f;
		vp.SendMessage("OnTriggerEnter", Cs.StandardPickups.transform.Find("FuelPickup").GetComponent<Collider>());
		Assert.Equal(0.5f, vp.fuel);
		Assert.Equal(3, Cs.StandardPickups.transform.childCount);

		// Another player's car entering the platform is not parented, and its leaving the garage
		// trigger does not start the door closing.
		Online(0);
		GameObject theirs = PhotonServer.Instantiate(PhotonServer.Join("Other"), "PhotonBike", Vector3.zero, Quaternion.identity);
		Player.Frame();
		Collider front = theirs.transform.Find("Colliders/frontcol").GetComponent<Collider>();
		basicrotation platform = Game.Get<basicrotation>("ClassicMap/RotatingPlatform");
		platform.SendMessage("OnTriggerEnter", front);
		Assert.Null(theirs.transform.parent);
		GarageDoor garage = Game.Get<GarageDoor>("ClassicMap/GarageDoor");
		Player.Run(3f);
		garage.SendMessage("OnTriggerExit", front);
		Assert.False(garage.closing);
	}

	[Fact]
	public void Weak_hits_and_wheel_contacts_leave_no_dent()
	{
		// A body hit at 0.5 units/s and a 20 unit/s hit reported on a wheel collider must both
		// leave vertex 0 and damage unchanged.
		VehicleParent vp = Solo();
		CarDamage damage = vp.GetComponent<CarDamage>();
		Vector3 rest = damage.DeformMeshes[0].mesh.vertices[0];
		vp.SendMessage("OnCollisionEnter", Hit(vp.collider, Solid("Wall"), new Vector3(0, 0, -0.5f)));
		vp.SendMessage("OnCollisionEnter", Hit(vp.wheelCols[0], Solid("Kerb"), new Vector3(0, 0, -20)));
		Assert.Equal(rest, damage.DeformMeshes[0].mesh.vertices[0]);
		Assert.Equal(0f, vp.damage);
	}
}
