/*
 * Flies a cargo plane across the active map and has the master client drop the bonus crate. The
 * master picks a drop zone for whichever map is active and a random heading. It starts the plane
 * 1500 units back along that heading and shares both values through SetSpawnPlane, while other
 * clients receive them through PhotonInit. The plane moves 100 units per second and reaches the
 * zone after about 15 seconds, where the master spawns the crate once. It removes itself past
 * ±6000 on x or z.
 */
using UnityEngine;

public class CargoPlane : MonoBehaviour {

    private float FlightY;

    private Vector3 DropZone = new Vector3(0,0,0);
    private Vector3 defaultVector = new Vector3(0, 0, 0);
	private bool CrateDropped;

    public GameObject Crate;

	// Use this for initialization
	void Start () {
        GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("DropLabel").gameObject.SetActive(true);
		if ( PhotonNetwork.isMasterClient )
		{
	        if (ControlScript.Instance.ClassicMap.activeSelf)
	        {
	            // Integer Random.Range excludes its upper value, and the zone's y becomes the
	            // flight height.
	            DropZone = new Vector3(Random.Range(-1120, 700), 175, Random.Range(-620, 290));
	        }
	        else if (ControlScript.Instance.BlockMap.activeSelf)
	        {
	            DropZone = new Vector3(Random.Range(-50, 290), 100, Random.Range(515, 875));
	        }
	        else if (ControlScript.Instance.MallMap.activeSelf)
	        {
	            // Gives 0 or 1, so each of the two areas is picked half the time.
	            if (Random.Range(0,2) == 0)
	            {
	                DropZone = new Vector3(Random.Range(-625, -315), 100, Random.Range(410, 690));
	            }
	            else
	            {
	                DropZone = new Vector3(Random.Range(-760, -180), 100, Random.Range(705, 925));
	            }
	        }
	        else if (ControlScript.Instance.ColiseumMap.activeSelf)
	        {
	            // A point within 100 units of (826, 684) on the ground plane.
	            Vector2 radCircle = Random.insideUnitCircle * 100;
	            radCircle = new Vector2(radCircle.x + 826, radCircle.y + 684);
	            DropZone = new Vector3(radCircle.x, 175, radCircle.y);
	        }
	        else if (ControlScript.Instance.AirportMap.activeSelf)
	        {
	            if (Random.Range(0, 2) == 0)
	            {
	                DropZone = new Vector3(Random.Range(2300, 3700), 155, Random.Range(200, 300));
	            }
	            else
	            {
	                DropZone = new Vector3(Random.Range(2300, 3050), 155, Random.Range(200, -550));
	            }
	        }

	        FlightY = Random.Range(0, 360);
            transform.position = DropZone;
	        transform.rotation = Quaternion.AngleAxis(FlightY, Vector3.up);
	        transform.Translate(-Vector3.forward * 1500);

	        RandomMatchmaker.Instance.SetSpawnPlane(DropZone, FlightY);
		}
	}
	
	/// <summary>
	/// Must run before the plane's first Update on a client that isn't master, because an unset
	/// zone makes Update destroy the plane.
	/// </summary>
	public void PhotonInit( Vector3 newDropZone, float newFlightY )
	{
		DropZone = newDropZone;
		FlightY = newFlightY;
		transform.position = DropZone;
	   	transform.rotation = Quaternion.AngleAxis(FlightY, Vector3.up);
	    transform.Translate(-Vector3.forward * 1450);
	}

	// Update is called once per frame
	void Update () {
        // A zone still at the origin means the plane was never set up.
        if (DropZone != defaultVector)
        {
            transform.Translate(Vector3.forward * Time.deltaTime * 100);

            if (PhotonNetwork.isMasterClient)
            {
                // Distance is measured in 3D, which works because the plane flies at the zone's
                // own height.
                if (Vector3.Distance(transform.position, DropZone) < 25 && !CrateDropped)
                {
                    CrateDropped = true;
                    RandomMatchmaker.Instance.SpawnBonusCrate(DropZone.x, DropZone.z, transform.rotation);
                    Debug.Log("Drop Crate");
                }
            }
            
            if (transform.position.z > 6000 || transform.position.z < -6000 || transform.position.x > 6000 || transform.position.x < -6000)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
	}
}
