/*
 * Shows the target vehicle's state on the HUD: speed (km/h or mph by ControlScript.metricUnits),
 * gear, score, and the boost, fuel and damage bars. The boost icon takes the boost material of
 * the vehicle's boost type. ControlScript and PhotonController set target and call Start or
 * SwitchVehicle when the vehicle changes.
 */
using UnityEngine;

public class HUDScript : MonoBehaviour
{
	public Transform target;
	private VehicleParent vp;

	public UILabel speedLabel;
	public UILabel gearLabel;
	public UILabel scoreLabel;
	public UISlider boostBar;
	public UISlider fuelBar;
	public UISlider damageBar;
	public Renderer boostIcon;

	public void Start ()
	{
		vp = target ? target.GetComponent<VehicleParent>() : null;
		if (vp && boostIcon && ControlScript.boostMaterials != null && vp.boostType < ControlScript.boostMaterials.Length)
			boostIcon.material = ControlScript.boostMaterials[vp.boostType];
	}

	public void SwitchVehicle ()
	{
		Start();
	}

	void Update ()
	{
		if (!vp) return;
		float speed = vp.velMag * (ControlScript.metricUnits ? 3.6f : 2.23694f);
		if (speedLabel) speedLabel.text = Mathf.RoundToInt(speed) + (ControlScript.metricUnits ? " km/h" : " mph");
		if (gearLabel) gearLabel.text = vp.gear == 0 ? "N" : vp.gear < 0 ? "R" : vp.gear.ToString();
		if (scoreLabel) scoreLabel.text = Mathf.RoundToInt(vp.score).ToString();
		if (boostBar) boostBar.value = vp.boost;
		if (fuelBar) fuelBar.value = vp.fuel;
		if (damageBar) damageBar.value = vp.damage;
	}
}
