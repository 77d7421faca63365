/*
 * The tank's turret, on the object named "Turret". Fire launches a bullet from the muzzle (or the
 * turret itself) along the turret's forward, at most once per reloadTime.
 */
using UnityEngine;

public class EvtenoTurret : MonoBehaviour
{
	public GameObject bullet;
	public Transform muzzle;
	public float reloadTime = 1f;
	private float lastShot = -100f;

	public void Fire ()
	{
		if (Time.time - lastShot < reloadTime) return;
		lastShot = Time.time;
		Transform from = muzzle ? muzzle : transform;
		Instantiate(bullet, from.position, from.rotation);
		if (audio) audio.Play();
	}
}
