// Level 1's vehicle prefabs: the solo cars on ControlScript and the online cars PUN loads by name.
using System;
using UnityEngine;

public static partial class Levels
{
	public static readonly int[] ModelNumbers = { 0, 2, 3, 5, 6, 7, 11, 13, 14, 16, 17, 18, 19, 20, 21, 22 };

	// A car as its prefab holds it: body and model parts, wheel colliders with their tyre capsules,
	// visual wheels, the "frontcol" trigger, the nameplate, the shadow and the network collider.
	public static GameObject Vehicle(string name, int index, bool online)
	{
		GameObject car = Prefab(name, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource));
		if (online) { car.AddComponent<PhotonView>(); car.AddComponent<PhotonTransformView>(); }
		car.GetComponent<Rigidbody>().mass = 1000f;
		Model(car);
		Path(car, "Colliders/frontcol", typeof(BoxCollider)).GetComponent<BoxCollider>().isTrigger = true;
		Path(car, "Info/Text", typeof(TextMesh));
		Path(car, "ZombieEffect").SetActive(false);
		Projector shadow = Path(car, "PhotonToggle/Shadow", typeof(Projector)).GetComponent<Projector>();
		Path(car, "PhotonCollider", typeof(BoxCollider)).SetActive(false);

		int model = ModelNumbers[index];
		int count = model == 3 ? 1 : model == 2 || model == 18 ? 2 : model == 13 ? 3 : 4;
		Transform[] wheels = new Transform[count];
		for (int i = 0; i < count; i++)
		{
			bool front = i < (count + 1) / 2;
			Vector3 at = new Vector3(count == 1 || (count == 3 && i == 0) || count == 2 ? 0 : (i % 2 == 0 ? -1 : 1), 0, front ? 1.5f : -1.5f);
			GameObject visual = Path(car, "Wheels/Visual" + i, typeof(CarWheelScript));
			visual.transform.localPosition = at;
			GameObject wheel = Path(car, "WheelColliders/Wheel" + i, typeof(WheelCollider));
			wheel.transform.localPosition = at;
			CarWheelColScript col = wheel.AddComponent<CarWheelColScript>();
			col.visualWheel = visual.transform;
			col.driven = !front || count < 3;
			col.steered = front;
			col.ebrake = !front;
			col.width = 0.2f;
			col.poppedRadius = 0.3f;
			col.rimWidth = 0.1f;
			col.wideCol = Child(wheel, "Wide", typeof(CapsuleCollider), typeof(WheelEnhance)).GetComponent<CapsuleCollider>();
			col.vertCol = Child(wheel, "Vert", typeof(CapsuleCollider), typeof(WheelEnhance)).GetComponent<CapsuleCollider>();
			Player.Fill(visual);
			wheels[i] = wheel.transform;
		}

		if (model == 11)
		{
			EvtenoTurret turret = Path(car, "Turret", typeof(AudioSource), typeof(EvtenoTurret)).GetComponent<EvtenoTurret>();
			turret.bullet = Prefabs["Shell"];
			Player.Fill(turret.gameObject);
		}

		VehicleParent vp = car.AddComponent<VehicleParent>();
		vp.wheels = wheels;
		CarDamage damage = car.AddComponent<CarDamage>();
		Player.Fill(car);
		vp.shadow = shadow;
		vp.camFollow = null;
		damage.DeformMeshes.Add(car.transform.Find("Renderer").gameObject.AddComponent<MeshFilter>());
		damage.DeformMeshes[0].sharedMesh = new Mesh { vertices = new[] { new Vector3(0, 0, 2), new Vector3(1, 0, 2), new Vector3(0, 1, 2) }, triangles = new[] { 0, 1, 2 } };
		return car;
	}

	static void VehiclesScene()
	{
		control.SoloVehicles = new GameObject[15];
		for (int i = 0; i < 15; i++) control.SoloVehicles[i] = Vehicle("Solo" + VehicleKeys[i], i, false);
		for (int i = 0; i < VehicleKeys.Length; i++)
		{
			string name = i == 0 ? "playerCar" : "Photon" + VehicleKeys[i];
			Player.AddResource(name, Vehicle(name, i, true));
		}
	}
}
