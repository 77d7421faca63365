/*
 * Paints a vehicle GameObject with a named colour or finish material. ApplyColour first passes the
 * object's name through SetVehicle, which turns it into a display name and a vehicle number held
 * in fields. It then resolves the colour name from its argument, from OnlineVehicleManager in
 * multiplayer, or from the solo colour. A plain colour tints a base material chosen for that
 * vehicle, while any other name swaps in a finish material with no tint. The vehicle number then
 * decides which child renderers, looked up by hierarchy name, receive the result.
 */
using UnityEngine;

public class ColourManager: MonoBehaviour 
{

	/// <summary>
	/// Assigned in Start, so it is null for any caller that runs before this component's Start.
	/// </summary>
	public static ColourManager Instance;
	/// <summary>
	/// Written by SetVehicle and read by ApplyColour to choose the renderer branch. It is not reset
	/// between calls, so a name SetVehicle does not recognise leaves the previous vehicle's number
	/// in place (0 before any match).
	/// </summary>
	private int VehicleNum;

	public Material chromeMaterial;
	public Material goldMaterial;

	public Material arcticCamoMaterial;
	public Material jungleCamoMaterial;
	public Material desertCamoMaterial;
	public Material checkmateMaterial;
	public Material honeycombMaterial;
	public Material harlequinMaterial;


	public Material fishyMaterial;
	public Material goldFishyMaterial;


	public Material reptileMaterial;
	public Material sambaMaterial;


	public Material fairyMaterial;
	public Material wizardMaterial;


	public Material greenStripesMaterial;
	public Material redStripesMasterial;


	public Material tigerMaterial;
	public Material zebraMaterial;
	public Material polkadotMaterial;
	public Material jesterMaterial;
	public Material tartanMaterial;
	public Material rainbowMaterial;

	public Material sportsCarMaterial;
	public Material liteBikeMaterial;
	public Material hoverboardMaterial;
	public Material defaultMaterial;

	/// <summary>
	/// Working state for ApplyColour, overwritten on every call; Color.clear here marks that a
	/// finish material is in use rather than a tint.
	/// </summary>
	Color VehicleColour = Color.white;
	/// <summary>
	/// Holds the target's raw name until SetVehicle rewrites it to a display name such as "Muscle
	/// Car".
	/// </summary>
	string VehicleName = "Null";


	void Start()
	{
		Instance = this;
	}

	/// <summary>
	/// A getColour of "Null" means no colour was given. In multiplayer it is then fetched for this
	/// vehicle; otherwise it matches no colour or finish, and Material stays null.
	/// </summary>
	public void ApplyColour( GameObject target = null, bool multiplayer = false, string getColour = "Null" )
	{
		// The UnityEngine.Object bool conversion also returns early for a destroyed object, not
		// only for a null reference.
		if (target == false)
			return;


		VehicleName = target.name;

		// Must run before the colour lookup. It replaces VehicleName with the display name that
		// OnlineVehicleManager and the achievement check below compare against, and it sets
		// VehicleNum; for example "PhotonTank(Clone)" becomes "Tank" with number 11.
		SetVehicle ();

		bool isColour = true;
		Material Material = null;

		if( getColour == "Null" && multiplayer == true )
			getColour = OnlineVehicleManager.Instance.GetColour(VehicleName);


		// "Solo" takes the colour held in ControlScript.vehicleColourSolo, and every other listed
		// name maps to a fixed Color. Any other name falls through to the finish lookup.
		if (getColour == "Solo")
			VehicleColour = ControlScript.vehicleColourSolo;

		else if (getColour == "White")
			VehicleColour = Color.white;
		else if (getColour == "Black")
			VehicleColour = Color.black;
		else if (getColour == "Blue")
			VehicleColour = Color.blue;
		else if (getColour == "Cyan")
			VehicleColour = Color.cyan;
		else if (getColour == "Gray")
			VehicleColour = Color.gray;
		else if (getColour == "Green")
			VehicleColour = Color.green;
		else if (getColour == "Magenta")
			VehicleColour = Color.magenta;
		else if (getColour == "Orange")
			VehicleColour = new Color (1.0f, 0.5f, 0.0f);
		else if (getColour == "Purple")
			VehicleColour = new Color (0.6f, 0.2f, 0.9f);
		else if (getColour == "Red")
			VehicleColour = Color.red;
		else if (getColour == "Yellow")
			VehicleColour = Color.yellow;
		else
			isColour = false;


		// Not a plain colour, so the tint is cleared and the name selects a finish material that
		// shows untinted. An unlisted name leaves Material null, and that null is what the
		// renderer branches below assign.
		if (isColour == false) 
		{
			VehicleColour = Color.clear;


			if (getColour == "Silver")
				Material = chromeMaterial;
			else if (getColour == "Gold")
				Material = goldMaterial;


			else if (getColour == "ArcticCamo")
				Material = arcticCamoMaterial;
			else if (getColour == "JungleCamo")
				Material = jungleCamoMaterial;
			else if (getColour == "DesertCamo")
				Material = desertCamoMaterial;
			else if (getColour == "Checkmate")
				Material = checkmateMaterial;
			else if (getColour == "Honeycomb")
				Material = honeycombMaterial;
			else if (getColour == "Harlequin")
				Material = harlequinMaterial;


			else if (getColour == "Fishy")
				Material = fishyMaterial;
			else if (getColour == "GoldFishy")
				Material = goldFishyMaterial;


			else if (getColour == "Reptile")
				Material = reptileMaterial;
			else if (getColour == "Samba")
				Material = sambaMaterial;


			else if (getColour == "Fairy")
				Material = fairyMaterial;
			else if (getColour == "Wizard")
				Material = wizardMaterial;


			else if (getColour == "GreenStripes")
				Material = greenStripesMaterial;
			else if (getColour == "RedStripes")
				Material = redStripesMasterial;


			else if (getColour == "Tiger")
				Material = tigerMaterial;
			else if (getColour == "Zebra")
				Material = zebraMaterial;
			else if (getColour == "Polkadot")
				Material = polkadotMaterial;
			else if (getColour == "Jester")
				Material = jesterMaterial;
			else if (getColour == "Tartan")
				Material = tartanMaterial;
			else if (getColour == "Rainbow")
				Material = rainbowMaterial;

		} 
		else
		{
			// Plain colours only. The display name without spaces ("Monster Truck" becomes
			// "MonsterTruck", and "3 Wheeler" is special-cased to "ThreeWheeler") is compared with
			// the text of AchievementTriggerManager's current vehicle. On a match, the colour is
			// also stored in ControlScript.vehicleColour.
			string newVehicle = VehicleName.Replace (" ", string.Empty);
			if (newVehicle == "3Wheeler")
				newVehicle = "ThreeWheeler";
			if (newVehicle == AchievementTriggerManager.Instance.CurrentVehicle.ToString ())
				ControlScript.vehicleColour = VehicleColour;

			// Plain colours tint a base material chosen per vehicle. The sports car (17), LiteBike
			// (18) and hoverboard (22) have their own; every other vehicle uses defaultMaterial.
			if (VehicleNum == 17)
				Material = sportsCarMaterial;
			else if (VehicleNum == 18)
				Material = liteBikeMaterial;
			else if (VehicleNum == 22)
				Material = hoverboardMaterial;

			else
				Material = defaultMaterial;
		}






		// Numbers below 12 are the vehicles SetVehicle maps to 0, 2, 3, 5, 6, 7 and 11. All of
		// them are painted through a child named "Renderer", and the tank (11) also paints its
		// turret's "Cube".
		if (VehicleNum < 12) 
		{
			// The colour is set after the material, on the renderer's instance of it, so the tint
			// lands on the newly assigned material.
			target.transform.Find ("Renderer").renderer.material = Material;
			if (isColour == true)
				target.transform.Find ("Renderer").renderer.material.color = VehicleColour;


			if (VehicleNum == 11) 
			{
				target.transform.Find ("Turret").transform.Find ("Cube").renderer.material = Material;
				if (isColour == true)
					target.transform.Find ("Turret").transform.Find ("Cube").renderer.material.color = VehicleColour;
			}
		}

		else if (VehicleNum == 13) 
		{


			// The 3 Wheeler's trim parts get fixed colours on every call, whatever paint is
			// chosen; only the first material slot of the body takes the paint.
			target.transform.Find ("brakelights").renderer.material.color = Color.red;
			target.transform.Find ("Model").transform.Find ("blinkerleft").renderer.material.color = Color.yellow;
			target.transform.Find ("Model").transform.Find ("blinkerright").renderer.material.color = Color.yellow;

			// Renderer.materials returns a copy of the array. The slot is therefore changed on the
			// copy and the whole array written back; editing the returned array alone would not
			// change the renderer.
			Material[] tmp;
			tmp = target.transform.Find ("Model").transform.Find ("body").renderer.materials;
			tmp [0] = Material;
			target.transform.Find ("Model").transform.Find ("body").renderer.materials = tmp;

			if (isColour == true)
				target.transform.Find ("Model").transform.Find ("body").renderer.materials [0].color = VehicleColour;


			target.transform.Find ("Model").transform.Find ("exhaust").renderer.material.color = Color.gray;
			target.transform.Find ("Model").transform.Find ("handles").renderer.material.color = Color.gray;
			target.transform.Find ("Model").transform.Find ("headlights").renderer.material.color = Color.white;
			target.transform.Find ("Model").transform.Find ("licenseplate").renderer.material.color = Color.yellow;
			target.transform.Find ("Model").transform.Find ("mirrors").renderer.material.color = Color.cyan;
			target.transform.Find ("Model").transform.Find ("reverselights").renderer.material.color = Color.white;
			target.transform.Find ("Model").transform.Find ("trim").renderer.material.color = Color.gray;

			// Windows are normally cyan; with a cyan body they switch to white so they stay
			// distinct from the paint.
			if (VehicleColour != Color.cyan)
				target.transform.Find ("Model").transform.Find ("windows").renderer.material.color = Color.cyan;
			else
				target.transform.Find ("Model").transform.Find ("windows").renderer.material.color = Color.white;

			// With the solo colour the individual panels are tinted as well, while the bumpers and
			// the black and gray pieces are reset to fixed colours.
			if (getColour == "Solo") 
			{
				target.transform.Find ("Model").transform.Find ("black").renderer.material.color = Color.black;
				target.transform.Find ("Model").transform.Find ("doorleft").renderer.material.color = VehicleColour;
				target.transform.Find ("Model").transform.Find ("doorright").renderer.material.color = VehicleColour;
				target.transform.Find ("Model").transform.Find ("front").renderer.material.color = VehicleColour;
				target.transform.Find ("Model").transform.Find ("front2").renderer.material.color = VehicleColour;
				target.transform.Find ("Model").transform.Find ("frontbumper").renderer.material.color = Color.white;
				target.transform.Find ("Model").transform.Find ("gray").renderer.material.color = Color.gray;
				target.transform.Find ("Model").transform.Find ("hatch").renderer.material.color = VehicleColour;
				target.transform.Find ("Model").transform.Find ("hood").renderer.material.color = VehicleColour;
				target.transform.Find ("Model").transform.Find ("rearbumper").renderer.material.color = Color.white;
			}
		}
			
		else if (VehicleNum == 14) 
		{


			// The racer takes the paint on its front wing detail, body and rear wing support. Its
			// mirrors, grille, steering wheel and detail get fixed colours.
			target.transform.Find ("frontwingdetail").renderer.material = Material;
			if (isColour == true)
				target.transform.Find ("frontwingdetail").renderer.material.color = VehicleColour;

			target.transform.Find ("body").renderer.material = Material;
			if (isColour == true)
				target.transform.Find ("body").renderer.material.color = VehicleColour;

			target.transform.Find ("mirrors").renderer.material.color = Color.cyan;

			target.transform.Find ("rearwingsupport").renderer.material = Material;
			if (isColour == true)
				target.transform.Find ("rearwingsupport").renderer.material.color = VehicleColour;

			target.transform.Find ("grille").renderer.material.color = Color.black;
			target.transform.Find ("steeringwheel").renderer.material.color = Color.black;
			target.transform.Find ("detail").renderer.material.color = Color.black;
		}

		else if (VehicleNum == 16) 
		{


			// Transform converts to bool, so the body and window paint run only when "CorvetteCR7"
			// has a "Body" child.
			if( target.transform.Find("CorvetteCR7").transform.Find ("Body") )
			{
				target.transform.Find ("CorvetteCR7").transform.Find ("Body").renderer.material = Material;
				if (isColour == true)
					target.transform.Find ("CorvetteCR7").transform.Find ("Body").renderer.material.color = VehicleColour;

				Material[] tmp;
				tmp = target.transform.Find ("CorvetteCR7").transform.Find ("Windows").renderer.materials;
				// Only the third material slot of "Windows" takes the paint, using the same
				// copy-and-write-back step as the 3 Wheeler body.
				tmp [2] = Material;
				target.transform.Find ("CorvetteCR7").transform.Find ("Windows").renderer.materials = tmp;

				if (isColour == true)
					target.transform.Find ("CorvetteCR7").transform.Find ("Windows").renderer.materials [2].color = VehicleColour;
			}

			// The solo colour also tints the second material slot on the "CorvetteCR7" renderer
			// itself, outside the Body check.
			if( getColour == "Solo")
				target.transform.Find ("CorvetteCR7").renderer.materials[1].color = VehicleColour;
		}

		else if (VehicleNum == 17) 
		{
			target.transform.Find ("CarBody").renderer.material = Material;
			if (isColour == true)
				target.transform.Find ("CarBody").renderer.material.color = VehicleColour;

		}
		else if (VehicleNum == 18) 
		{
			target.transform.Find ("Bike").renderer.material = Material;
			if (isColour == true)
				target.transform.Find ("Bike").renderer.material.color = VehicleColour;

			// With a finish material, the wheels keep their own material and get a tint picked to
			// match the finish; for example, goldMaterial gives Color.yellow and rainbowMaterial
			// gives Color.red. Chrome, arctic camo, checkmate, harlequin, wizard, zebra, polkadot
			// and a null Material keep the white default.
			if (isColour == false) 
			{
				Color tmp = Color.white;

				if (Material == goldMaterial)
					tmp = Color.yellow;

				else if (Material == jungleCamoMaterial)
					tmp = new Color (0.31f, 0.44f, 0.22f);
				else if (Material == desertCamoMaterial)
					tmp = new Color (0.83f, 0.62f, 0.29f);

				else if (Material == fairyMaterial)
					tmp = Color.magenta;
				else if (Material == fishyMaterial)
					tmp = new Color (0.37f, 0.54f, 1.0f);
				else if (Material == goldFishyMaterial || Material == sambaMaterial)
					tmp = new Color (1.0f, 0.67f, 0.0f);
				else if (Material == greenStripesMaterial || Material == reptileMaterial)
					tmp = new Color (0.69f, 1.0f, 0.0f);
				else if (Material == honeycombMaterial)
					tmp = new Color (1.0f, 0.6f, 0.0f);
				else if (Material == jesterMaterial || Material == tigerMaterial)
					tmp = new Color (1.0f, 0.47f, 0.0f);
				else if (Material == rainbowMaterial || Material == redStripesMasterial)
					tmp = Color.red;
				else if (Material == tartanMaterial)
					tmp = new Color (0.5f, 0f, 0f);
				

				target.transform.Find ("wheelF").transform.Find ("carwheel").transform.Find ("FrontWheel").renderer.material.color = tmp;
				target.transform.Find ("wheelR").transform.Find ("carwheel").transform.Find ("RearWheel").renderer.material.color = tmp;
			} 
			else 
			{
				// With a plain colour, the wheels take the bike's base material (liteBikeMaterial,
				// picked above) and the same tint.
				target.transform.Find ("wheelF").transform.Find ("carwheel").transform.Find ("FrontWheel").renderer.material = Material;
				target.transform.Find ("wheelF").transform.Find ("carwheel").transform.Find ("FrontWheel").renderer.material.color = VehicleColour;

				target.transform.Find ("wheelR").transform.Find ("carwheel").transform.Find ("RearWheel").renderer.material = Material;
				target.transform.Find ("wheelR").transform.Find ("carwheel").transform.Find ("RearWheel").renderer.material.color = VehicleColour;
			}
		}
		else if (VehicleNum == 19) 
		{
			// The hotrod paints its "Renderer" child and its spoiler's "Cube" the same way.
			target.transform.Find ("Renderer").renderer.material = Material;
			if (isColour == true)
				target.transform.Find ("Renderer").renderer.material.color = VehicleColour;


			target.transform.Find ("Spoiler").transform.Find ("Cube").renderer.material = Material;
			if (isColour == true)
				target.transform.Find ("Spoiler").transform.Find ("Cube").renderer.material.color = VehicleColour;
		}


		else if (VehicleNum == 20) 
		{
			target.transform.Find ("Renderer").renderer.material = Material;
			if (isColour == true)
				target.transform.Find ("Renderer").renderer.material.color = VehicleColour;
		}
		else if (VehicleNum == 21) 
		{

		}
		else if (VehicleNum == 22) 
		{
			target.transform.Find ("Renderer").renderer.material = Material;
			if (isColour == true)
				target.transform.Find ("Renderer").renderer.material.color = VehicleColour;
		}

	}

	/// <summary>
	/// Normalises VehicleName by removing spaces and lower-casing, so "Photon Bike(Clone)" and
	/// "photonbike(clone)" both match. It then maps each recognised spelling, including "(clone)"
	/// forms, photon-prefixed forms and some alternate model names, to one display name and vehicle
	/// number. The numbers 1, 4, 8 to 10, 12 and 15 are never set here. An unrecognised name keeps
	/// its lowered, space-free form and leaves VehicleNum unchanged.
	/// </summary>
	void SetVehicle()
	{
		VehicleName = VehicleName.Replace (" ", string.Empty).ToLower ();

		if (VehicleName == "rwdcar" || VehicleName == "rwdcarnew(clone)" || VehicleName == "playercar(clone)" ) 
		{
			VehicleNum = 0;
			VehicleName = "RWD Car";
		} 
		else if (VehicleName == "bike"  || VehicleName == "bike(clone)" || VehicleName == "photonbike(clone)" ) 
		{
			VehicleNum = 2;
			VehicleName = "Bike";
		} 
		else if (VehicleName == "monobike" || VehicleName == "monobike(clone)" || VehicleName == "photonmonobike(clone)" || VehicleName == "monowheel" ) 
		{
			VehicleNum = 3;
			VehicleName = "MonoBike";
		} 
		else if (VehicleName == "limo" || VehicleName == "limo(clone)" || VehicleName == "photonlimo(clone)" ) 
		{
			VehicleNum = 5;
			VehicleName = "Limo";
		} 
		else if (VehicleName == "mini" || VehicleName == "carsmall(clone)" || VehicleName == "photonmini(clone)" ) 
		{
			VehicleNum = 6;
			VehicleName = "Mini";
		} 
		else if (VehicleName == "monstertruck" || VehicleName == "monstertruck(clone)" || VehicleName == "photonmonstertruck(clone)" ) 
		{
			VehicleNum = 7;
			VehicleName = "Monster Truck";
		} 
		else if (VehicleName == "tank" || VehicleName == "tank(clone)" || VehicleName == "photontank(clone)" ) 
		{
			VehicleNum = 11;
			VehicleName = "Tank";
		} 
		else if (VehicleName == "3wheeler" || VehicleName == "endear(clone)" || VehicleName == "photon3wheeler(clone)" || VehicleName == "endear") 
		{
			VehicleNum = 13;
			VehicleName = "3 Wheeler";
		} 
		else if (VehicleName == "racer" || VehicleName == "lzss(clone)" || VehicleName == "photonracer(clone)" ) 
		{
			VehicleNum = 14;
			VehicleName = "Racer";
		} 
		else if (VehicleName == "musclecar" || VehicleName == "musclecar(clone)" || VehicleName == "photonmusclecar(clone)"  || VehicleName == "corvettecr7") 
		{
			VehicleNum = 16;
			VehicleName = "Muscle Car";
		} 
		else if (VehicleName == "sportscar" || VehicleName == "lotus(clone)" || VehicleName == "photonsportscar(clone)" || VehicleName == "lotus") 
		{
			VehicleNum = 17;
			VehicleName = "Sports Car";
		} 
		else if (VehicleName == "litebike" || VehicleName == "litebike(clone)" || VehicleName == "photonlitebike(clone)" ) 
		{
			VehicleNum = 18;
			VehicleName = "LiteBike";
		} 
		else if (VehicleName == "hotrod" || VehicleName == "hotrod(clone)" || VehicleName == "photonhotrod(clone)" ) 
		{
			VehicleNum = 19;
			VehicleName = "Hotrod";
		} 
		else if (VehicleName == "bus" || VehicleName == "bus(clone)" || VehicleName == "photonbus(clone)" ) 
		{
			VehicleNum = 20;
			VehicleName = "Bus";
		} 
		else if (VehicleName == "pumpkinkart" || VehicleName == "pumpkinkart(clone)" || VehicleName == "photonpumpkinkart(clone)" ) 
		{
			VehicleNum = 21;
			VehicleName = "Pumpkin Kart";
		} 
		else if (VehicleName == "hoverboard" || VehicleName == "hoverboard(clone)" || VehicleName == "photonhoverboard(clone)" ) 
		{
			VehicleNum = 22;
			VehicleName = "Hoverboard";
		}
	}



}
