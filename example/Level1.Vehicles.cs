// Level 1's vehicle prefabs: the solo cars on ControlScript and the online cars PUN loads by name,
// with the effects they spawn (tire marks, wheel sparks) and the Classic map's driving objects.
using System;
using UnityEngine;

public static partial class Levels
{
	// the solo prefabs' names, as ColourManager knows their clones
	public static readonly string[] SoloNames = { "RWDCarNew", "Bike", "MonoBike", "Limo", "CarSmall", "MonsterTruck", "Tank", "Endear", "LZSS", "MuscleCar", "Lotus", "LiteBike", "Hotrod", "Bus", "PumpkinKart" };
	/// <summary>
	/// Holds one model number per vehicle index, in VehicleKeys order, 16 entries. Vehicle reads it
	/// to pick the wheel count and whether the car gets a turret.
	/// </summary>
	public static readonly int[] ModelNumbers = { 0, 2, 3, 5, 6, 7, 11, 13, 14, 16, 17, 18, 19, 20, 21, 22 };

	// A car as its prefab holds it: body and model parts, wheel colliders with their tyre capsules,
	// visual wheels, the "frontcol" trigger, the nameplate, the shadow and the network collider,
	// engine/boost/hit sound sources, boost flames, hit sparks and smoke.
	public static GameObject Vehicle(string name, int index, bool online)
	{
		GameObject car = Prefab(name, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource));
		// Online copies get a PhotonView, a PhotonTransformView and the EnemyCar tag; solo copies
		// get none of these.
		if (online) { car.AddComponent<PhotonView>(); car.AddComponent<PhotonTransformView>(); car.tag = "EnemyCar"; }
		car.GetComponent<Rigidbody>().mass = 1000f;
		Model(car);
		Path(car, "Colliders/frontcol", typeof(BoxCollider)).GetComponent<BoxCollider>().isTrigger = true;
		Path(car, "Info/Text", typeof(TextMesh));
		Path(car, "ZombieEffect").SetActive(false);
		// Online cars keep the shadow under PhotonToggle, while solo cars replace it with the one
		// at Shadow. Whichever is left is what vp.shadow receives further down.
		Projector shadow = Path(car, "PhotonToggle/Shadow", typeof(Projector)).GetComponent<Projector>();
		if (!online) shadow = Path(car, "Shadow", typeof(Projector)).GetComponent<Projector>();
		Path(car, "PhotonCollider", typeof(BoxCollider)).SetActive(false);

		int model = ModelNumbers[index];
		// Picks the wheel count by model: 3 gives 1 (MonoBike), 2 or 18 give 2 (Bike, LiteBike),
		// 13 gives 3 (index 7, the three wheeler), and any other model gives 4.
		int count = model == 3 ? 1 : model == 2 || model == 18 ? 2 : model == 13 ? 3 : 4;
		Transform[] wheels = new Transform[count];
		for (int i = 0; i < count; i++)
		{
			// The first (count + 1) / 2 wheels are front wheels. With 4 wheels that is 0 and 1,
			// with 3 it is 0 and 1, with 2 it is 0 only, and with 1 it is 0.
			bool front = i < (count + 1) / 2;
			// x is 0 for one- and two-wheelers and for wheel 0 of three; otherwise even i go to -1
			// and odd i to 1. So four wheels sit at (-1, ±1.5) and (1, ±1.5), and three at (0,
			// 1.5), (1, 1.5), (-1, -1.5); the visual wheel and its collider share this position.
			Vector3 at = new Vector3(count == 1 || (count == 3 && i == 0) || count == 2 ? 0 : (i % 2 == 0 ? -1 : 1), 0, front ? 1.5f : -1.5f);
			GameObject visual = Path(car, "Wheels/Visual" + i, typeof(CarWheelScript));
			visual.transform.localPosition = at;
			CarWheelScript wheelScript = visual.GetComponent<CarWheelScript>();
			// WheelSparks is looked up under the name Effects gives its prefab, which is why
			// VehiclesScene calls Effects before building any car.
			wheelScript.sparkObject = Prefabs["WheelSparks"].transform;
			wheelScript.tireSnd = new[] { new AudioClip { name = "tire0" }, new AudioClip { name = "tire1" } };
			GameObject wheel = Path(car, "WheelColliders/Wheel" + i, typeof(WheelCollider));
			wheel.transform.localPosition = at;
			CarWheelColScript col = wheel.AddComponent<CarWheelColScript>();
			col.visualWheel = visual.transform;
			// Rear wheels drive and take the handbrake, and front wheels steer. With fewer than
			// three wheels every wheel drives, so a monowheel's single front wheel both steers and
			// drives.
			col.driven = !front || count < 3;
			col.steered = front;
			col.ebrake = !front;
			col.width = 0.2f;
			col.poppedRadius = 0.3f;
			col.rimWidth = 0.1f;
			col.camber = 2f;
			col.wideCol = Child(wheel, "Wide", typeof(CapsuleCollider), typeof(WheelEnhance)).GetComponent<CapsuleCollider>();
			col.vertCol = Child(wheel, "Vert", typeof(CapsuleCollider), typeof(WheelEnhance)).GetComponent<CapsuleCollider>();
			Player.Fill(visual);
			wheels[i] = wheel.transform;
		}

		// Only model 11, the Tank at index 6, gets a turret, with the Shell prefab as its bullet.
		if (model == 11)
		{
			EvtenoTurret turret = Path(car, "Turret", typeof(AudioSource), typeof(EvtenoTurret)).GetComponent<EvtenoTurret>();
			turret.bullet = Prefabs["Shell"];
			Player.Fill(turret.gameObject);
		}

		VehicleParent vp = car.AddComponent<VehicleParent>();
		vp.wheels = wheels;
		vp.sparks = Path(car, "HitSparks/Sparks", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		vp.hits = new[] { new AudioClip { name = "hit0" }, new AudioClip { name = "hit1" } };
		vp.boostFlames = new[] { Path(car, "Flames/FlameL", typeof(ParticleSystem), typeof(MeshRenderer)).GetComponent<ParticleSystem>(), Path(car, "Flames/FlameR", typeof(ParticleSystem), typeof(MeshRenderer)).GetComponent<ParticleSystem>() };
		vp.camForward = new Vector3(0, 1, 0.5f);
		vp.camBack = new Vector3(0, 1, -0.5f);
		CarDamage damage = car.AddComponent<CarDamage>();
		Player.Fill(car);
		// shadow and camFollow are assigned after Player.Fill(car), so these values replace
		// anything Fill left in them.
		vp.shadow = shadow;
		vp.camFollow = null;
		// Renderer is one of ModelParts, already walked by Model(car), so this Find depends on
		// that earlier step. It gets a MeshFilter whose one-triangle mesh lies at z = 2, the
		// front, and the bumper node is placed at that same depth.
		damage.DeformMeshes.Add(car.transform.Find("Renderer").gameObject.AddComponent<MeshFilter>());
		damage.DeformMeshes[0].sharedMesh = new Mesh { vertices = new[] { new Vector3(0, 0, 2), new Vector3(1, 0, 2), new Vector3(0, 1, 2) }, triangles = new[] { 0, 1, 2 } };
		damage.DeformNodes.Add(Path(car, "Model/frontbumper").transform);
		damage.DeformNodes[0].localPosition = new Vector3(0, 0.5f, 2f);
		MeshCollider body = Path(car, "Colliders/body", typeof(MeshCollider)).GetComponent<MeshCollider>();
		// The body collider's single triangle runs from the front at z = 2 back to z = -2, and
		// CarDamage deforms it along with the mesh and node.
		body.sharedMesh = new Mesh { vertices = new[] { new Vector3(-0.5f, 0, 2), new Vector3(0.5f, 0, 2), new Vector3(0, 1, -2) }, triangles = new[] { 0, 1, 2 } };
		damage.DeformColliders.Add(body);
		return car;
	}

	// The objects a wheel or a car leaves behind: tire mark strips and the sparks of a bare rim.
	static void Effects()
	{
		GameObject mark = Prefab("TireMark", typeof(MeshFilter), typeof(MeshRenderer), typeof(TireMarkScript));
		// The tire mark prefab starts with an empty mesh and is handed to control as
		// tireMarkObject.
		mark.GetComponent<MeshFilter>().sharedMesh = new Mesh();
		Player.Fill(mark);
		control.tireMarkObject = mark.transform;
		Prefab("WheelSparks", typeof(ParticleSystem), typeof(SparkScript));
		// Five placeholder boost materials are made only when control has none, so a non-empty
		// array is left as it is.
		if (control.hudBoostMaterials == null || control.hudBoostMaterials.Length == 0)
		{
			control.hudBoostMaterials = new Material[5];
			for (int i = 0; i < 5; i++) control.hudBoostMaterials[i] = new Material { name = "Boost" + i };
		}
	}

	// The Classic map's driving objects: water (layer 4), spikes, the pickups, the garage door and
	// the turning platform.
	static void DrivingObjects()
	{
		// Reads control.ClassicMap and control.StandardPickups, which Maps sets, so this must run
		// after Maps.
		GameObject map = control.ClassicMap;
		GameObject water = Child(map, "Water", typeof(BoxCollider));
		// Layer 4 is Unity's built-in Water layer; the water is a trigger volume rather than a
		// solid surface.
		water.layer = 4;
		water.GetComponent<BoxCollider>().isTrigger = true;
		Child(map, "Spikes", typeof(BoxCollider)).tag = "Spikes";
		string[] pickups = { "Fuel Pickup", "Boost Pickup", "Repair Pickup" };
		foreach (string pickup in pickups)
		{
			// Object names drop the spaces, e.g. FuelPickup, while the tag keeps them, Fuel
			// Pickup.
			GameObject p = Child(control.StandardPickups, pickup.Replace(" ", ""), typeof(BoxCollider));
			p.tag = pickup;
			p.GetComponent<BoxCollider>().isTrigger = true;
		}
		GameObject garage = Child(map, "GarageDoor", typeof(BoxCollider), typeof(GarageDoor));
		garage.GetComponent<BoxCollider>().isTrigger = true;
		GarageDoor door = garage.GetComponent<GarageDoor>();
		door.door = Child(garage, "Door");
		// The door child sits 1.54 units along the garage's local x.
		door.door.transform.localPosition = new Vector3(1.54f, 0, 0);
		GameObject platform = Child(map, "RotatingPlatform", typeof(BoxCollider), typeof(basicrotation));
		platform.GetComponent<BoxCollider>().isTrigger = true;
		platform.GetComponent<basicrotation>().rotationDirection = basicrotation.rotationDirections.Y;
	}

	static void VehiclesScene()
	{
		// Effects must come first because every Vehicle call reads the WheelSparks prefab.
		Effects();
		control.SoloVehicles = new GameObject[15];
		// Solo cars take indices 0 to 14 of SoloNames, so the Hoverboard at index 15 has no solo
		// version.
		for (int i = 0; i < 15; i++) control.SoloVehicles[i] = Vehicle(SoloNames[i], i, false);
		for (int i = 0; i < VehicleKeys.Length; i++)
		{
			// Online names are playerCar for index 0 and Photon plus the key for the rest, e.g.
			// PhotonBike. Each car is registered under that name, 16 in all.
			string name = i == 0 ? "playerCar" : "Photon" + VehicleKeys[i];
			Player.AddResource(name, Vehicle(name, i, true));
		}
		DrivingObjects();
	}
}
