/*
 * Runs a networked flag pickup over Photon: the master client picks a spawn point for the current
 * map and broadcasts it with SetFlag, and each client shows the flag there. A player car driving
 * into it sends CollectedFlag to the master, which accepts the first valid claim, scores it in
 * flag mode and broadcasts PlayerScored so all clients hide the flag. The shared updateFlag,
 * updateFlagTimer and newFlag fields schedule the master's next broadcast three seconds later,
 * with newFlag choosing between a fresh spot and resending the current one. collected keeps a flag
 * from being claimed twice.
 */
using UnityEngine;

public class FlagScript : Photon.MonoBehaviour 
{
	/// <summary>
	/// True from a claim or score until the next SetFlag; blocks repeated claims both locally and
	/// on the master.
	/// </summary>
	private bool collected;
	
	private Vector3[] spawnsClassicMap;
	private Vector3[] spawnsBlockMap;
	private Vector3[] spawnsMallMap;
	private Vector3[] spawnsColiseumMap;
	private Vector3[] spawnsAirportMap;
	
	/// <summary>
	/// Index of the current spot in the active map's spawn array; NewFlagPos never picks it again
	/// straight away.
	/// </summary>
	private int currentArrayPos;
	private Vector3 flagPos = new Vector3(0,0,0);
	
	public Renderer poleRenderer;
	public Renderer flagRenderer;
	public ParticleSystem particles;
	
	/// <summary>
	/// Pending-broadcast switch and its countdown in seconds; when the countdown ends, only the
	/// master sends anything.
	/// </summary>
	private bool updateFlag;
	private float updateFlagTimer;
	
	/// <summary>
	/// When true the pending broadcast picks a new spot; when false it resends the current one.
	/// </summary>
	private bool newFlag;

	void Start () 
	{
		// Spawn points per map in world coordinates; NewFlagPos picks the array by
		// RandomMatchmaker.Instance.gameMap.
		spawnsClassicMap = new Vector3[] {
		new Vector3(-38.0f, -2.65f, 85.0f),
		new Vector3(37.0f, -2.30f, 170.0f), 
		new Vector3(193.0f, -1.10f, 52.0f), 
		new Vector3(258.0f, 7.3f, 170.0f),
		new Vector3(90.2f, -2.65f, 41.40f),
		new Vector3(427.6f, 34.0f, 52.0f),
		new Vector3(567.45f, -0.9f, -205.0f), 
		new Vector3(567.45f, -0.90f, -58.00f),
		new Vector3(567.45f, -0.90f, 44.0f),
		new Vector3(367.7f, 34.0f, -7.0f),
		new Vector3(255.0f, 31.0f, -57.0f), 
		new Vector3(255.0f, 78.0f, -57.0f), 
		new Vector3(378.0f, 57.5f, -335.0f), 
		new Vector3(253.0f, 34.5f, -315.0f), 
		new Vector3(100.0f, -2.5f, -260.0f),  
		new Vector3(173.0f, -2.65f, -54.0f), 
		new Vector3(-65.0f, -2.3f, -243.0f), 
		new Vector3(-81.0f, -2.0f, -342.0f), 
		new Vector3(280.0f, -2.65f, -130.0f), 
		new Vector3(569.0f, -1.5f, -421.0f), 
		new Vector3(105.0f, 25.0f, -473.0f), 
		new Vector3(-29.0f, 67.0f, -533.0f), 
		new Vector3(-29.0f, 77.0f, -533.0f), 
		new Vector3(-484.0f, 19.0f, -538.0f), 
		new Vector3(-645.0f, 134.5f, -492.0f), 
		new Vector3(-344.0f, 60.2f, -243.0f),
		new Vector3(-792.0f, 9.0f, -215.0f),
		new Vector3(-705.0f, 10.0f, 35.0f), 
		new Vector3(-350.0f, 0.0f, 135.0f),
		new Vector3(232.0f, -2.65f, 92.7f) };

		spawnsBlockMap = new Vector3[] {
		new Vector3(130f, -2.65f, 697f),
		new Vector3(130f, -2.65f, 850f),
		new Vector3(130f, -2.65f, 540f),
		new Vector3(280f, -2.65f, 697f),		
		new Vector3(-20f, -2.65f, 697f),
		new Vector3(20f, 7.35f, 587f),
		new Vector3(240f, 7.35f, 587f),
		new Vector3(240f, 7.35f, 807f),
		new Vector3(20f, 7.35f, 807f),
		new Vector3(130f, 7.35f, 667f),
		new Vector3(130f, 7.35f, 728.2f),
		new Vector3(99.5f, 7.35f, 697f),
		new Vector3(160.6f, 7.35f, 667f),
		new Vector3(82.3f, 17.55f, 650f),
		new Vector3(177.7f, 17.55f, 650f),
		new Vector3(177.7f, 17.55f, 745.4f),
		new Vector3(82.3f, 17.55f, 745.4f),
		new Vector3(130f, 17.55f, 608f),
		new Vector3(130f, 17.55f, 787.4f),
		new Vector3(40.5f, 17.55f, 697f),
		new Vector3(219.6f, 17.55f, 697f) };

		spawnsMallMap = new Vector3[] {
		new Vector3(-469.53f, 24.40f, 417.67f),
		new Vector3(-469.53f, -1.30f, 417.67f),
		new Vector3(-469.53f, 24.40f, 551.0f),
		new Vector3(-545.0f, 24.40f, 715.0f),
		new Vector3(-524.5f, -1.08f, 522.0f),
		new Vector3(-415.6f, -1.08f, 522.0f),
		new Vector3(-591.8f, -1.30f, 564.0f),
		new Vector3(-344.8f, -1.30f, 564.0f),
		new Vector3(-600.0f, 24.40f, 415.0f),
		new Vector3(-340.0f, 24.40f, 415.0f),
		new Vector3(-367f, -1.08f, 782f),
		new Vector3(-367f, -1.08f, 878f),
		new Vector3(-254.4f, -1.08f, 878f),
		new Vector3(-254.4f, 24.4f, 878f),
		new Vector3(-317f, 24.4f, 794f),
		new Vector3(-504f, 24.4f, 878f),
		new Vector3(-750f, 24.4f, 896f),
		new Vector3(-750f, -1.3f, 838.6f),
		new Vector3(-694.2f, -1.3f, 739f),
		new Vector3(-620f, -1.3f, 739f),
		new Vector3(-545.5f, -1.3f, 739f),
		new Vector3(-668f, -1.3f, 795f),
		new Vector3(-698f, -1.3f, 881f),
		new Vector3(-607f, -1.3f, 795f),
		new Vector3(-515f, -1.3f, 881f),
		new Vector3(-454f, -1.3f, 795f),
		new Vector3(-200f, -1.3f, 794f), 
		new Vector3(-218f, -1.3f, 711f), 
		new Vector3(-410.8f, 8.9f, 795f), 
		new Vector3(-559.0f, 8.9f, 795f),
		new Vector3(-713.0f, 8.9f, 795f) };

		spawnsColiseumMap = new Vector3[] {
		new Vector3(810f, 7.47f, 585f), 
		new Vector3(797f, 16f, 645f),
		new Vector3(706f, 17.77f, 642f),
		new Vector3(918f, 16.3f, 672f),
		new Vector3(906f, 20.3f, 776f),
		new Vector3(835f, 11.1f, 745f),
		new Vector3(905f, 16f, 580f),
		new Vector3(735f, 11.3f, 736.4f),
		new Vector3(746f, 11.3f, 843f),
		new Vector3(797f, 11.3f, 855f),
		new Vector3(612f, 29.2f, 714f),
		new Vector3(612f, 29.2f, 652f),
		new Vector3(780f, 29.1f, 895f),
		new Vector3(781f, 29.1f, 475f),
		new Vector3(845.6f, 44f, 821f),
		new Vector3(896f, 37f, 758f),
		new Vector3(903f, 37f, 584f),
		new Vector3(835f, 37f, 608.5f),
		new Vector3(749f, 37f, 695f),
		new Vector3(667f, 16f, 652f),
		new Vector3(1000f, 36.5f, 572.5f),
		new Vector3(1000f, 36.5f, 795.4f) };

		spawnsAirportMap = new Vector3[] { 
		new Vector3(2709f, 5.3f, -694.5f),	
		new Vector3(2870f, .15f, -642f),
		new Vector3(3138.3f, 30f, -292.4f),
		new Vector3(3021.5f, 26.3f, -462.3f),
		new Vector3(3142f, 30f, -658f),
		new Vector3(2964.2f, 36.5f, -369.9f),
		new Vector3(2938.6f, 18.8f, -460f),
		new Vector3(2803f, .15f, -263f),
		new Vector3(2364f, .15f, -304.8f),
		new Vector3(2452.5f, 36.7f, -304.8f),
		new Vector3(2415.6f, 26.8f, -235.3f),
		new Vector3(2894.8f, 26.8f, -433.8f),
		new Vector3(2480, 92.6f, -316f),
		new Vector3(2480f, 92.6f, -36f),
		new Vector3(2402.8f, 103.6f, -196.7f),
		new Vector3(2344.4f, 103.6f, -147.9f),
		new Vector3(2261.6f, .15f, -175.4f),
		new Vector3(2429.1f, .15f, 302.1f),
		new Vector3(3784.1f, 8.4f, 302.1f),
		new Vector3(3018.8f, 4f, -169.2f),
		new Vector3(2376f, .15f, -549.2f),
		new Vector3(3048.6f, .15f, 68.8f),
		new Vector3(3071.9f, 34.1f, 68.8f),
		new Vector3(3048.8f, 66.2f, 68.8f),
		new Vector3(2773.5f, .15f, 187.2f) };

		RandomMatchmaker.Instance.targetArrowObject.SetActive(true);
		// The flag stays hidden until the first SetFlag arrives; newFlag set to true makes the
		// master pick an initial spot after 3 seconds.
		SetFlagActive(false);

		updateFlag = true;
		updateFlagTimer = 3.0f;
		newFlag = true;
	}

	void Update () 
	{
		if (updateFlag)
		{
			if (updateFlagTimer > 0.0f)
			{
				updateFlagTimer -= Time.deltaTime;
			}
			else
			{
				updateFlagTimer = 0.0f;
				updateFlag = false;

				if (PhotonNetwork.isMasterClient)
				{
					if (newFlag)
					{
						NewFlagPos();
					}

					// Both the position and its index are sent so every client stores the same
					// flagPos and currentArrayPos.
					object[] args = new object[2] { flagPos, currentArrayPos };
					gameObject.GetComponent<PhotonView>().RPC("SetFlag", PhotonTargets.AllViaServer, args);
				}
			}
		}
	}

	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		// newFlag is left as it is, so after 3 seconds the master resends the current flag and the
		// joining player receives it.
		updateFlag = true;
		updateFlagTimer = 3.0f;
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		// If the flag had already been taken when a player leaves, the master schedules a fresh
		// one.
		if (PhotonNetwork.isMasterClient && collected)
		{
			updateFlag = true;
			updateFlagTimer = 3.0f;
			newFlag = true;
		}
	}

	void OnDisconnectedFromPhoton()
	{
		if (RandomMatchmaker.Instance.flagObject != null)
		{
			PhotonNetwork.Destroy(RandomMatchmaker.Instance.flagObject);
		}
	}

	void OnDisable()
	{
		RandomMatchmaker.Instance.targetArrowObject.SetActive(false);
	}
	
	void OnTriggerEnter (Collider trigger)
	{
		// Only the collider named frontcol whose grandparent is tagged PlayerCar counts as a
		// pickup.
		if (collected || trigger.name != "frontcol")
			return;

		if (trigger.transform.parent.transform.parent.gameObject.tag != "PlayerCar")		
			return;

		// Hidden at once so the player sees the pickup before the master answers.
		SetFlagActive(false);

		// A non-master marks collected so it cannot claim again; the master leaves it false
		// because its own CollectedFlag call runs locally and would otherwise fail the !collected
		// check.
		if (!PhotonNetwork.isMasterClient)
		{
			collected = true;
		}

		gameObject.GetComponent<PhotonView>().RPC("CollectedFlag", PhotonTargets.MasterClient, PhotonNetwork.player);
	}

	void NewFlagPos()
	{
		newFlag = false;

		int r = currentArrayPos;

		// Draws again until the index differs from the last one, so the flag never reappears on
		// the same spot twice in a row; on the first call index 0 is skipped as well, since
		// currentArrayPos starts at 0.
		while (r == currentArrayPos)
		{
			if (RandomMatchmaker.Instance.gameMap == RandomMatchmaker.MapSelection.FOGArena)
			{
				r = Random.Range(0, spawnsClassicMap.Length);
			}
			else if (RandomMatchmaker.Instance.gameMap == RandomMatchmaker.MapSelection.BlockFort)
			{
				r = Random.Range(0, spawnsBlockMap.Length);
			}
			else if (RandomMatchmaker.Instance.gameMap == RandomMatchmaker.MapSelection.Mall)
			{
				r = Random.Range(0, spawnsMallMap.Length);
			}
			else if (RandomMatchmaker.Instance.gameMap == RandomMatchmaker.MapSelection.Coliseum)
			{
				r = Random.Range(0, spawnsColiseumMap.Length);
			}
			else if (RandomMatchmaker.Instance.gameMap == RandomMatchmaker.MapSelection.Airport)
			{
				r = Random.Range(0, spawnsAirportMap.Length);
			}
		}

		currentArrayPos = r;

		if (RandomMatchmaker.Instance.gameMap == RandomMatchmaker.MapSelection.FOGArena)
		{
			flagPos = spawnsClassicMap[currentArrayPos];
		}
		else if (RandomMatchmaker.Instance.gameMap == RandomMatchmaker.MapSelection.BlockFort)
		{
			flagPos = spawnsBlockMap[currentArrayPos];
		}
		else if (RandomMatchmaker.Instance.gameMap == RandomMatchmaker.MapSelection.Mall)
		{
			flagPos = spawnsMallMap[currentArrayPos];
		}
		else if (RandomMatchmaker.Instance.gameMap == RandomMatchmaker.MapSelection.Coliseum)
		{
			flagPos = spawnsColiseumMap[currentArrayPos];
		}
		else if (RandomMatchmaker.Instance.gameMap == RandomMatchmaker.MapSelection.Airport)
		{
			flagPos = spawnsAirportMap[currentArrayPos];
		}
	}

	void SetFlagActive(bool flagStatus)
	{
		// Hiding also disables the collider, so a hidden flag cannot be triggered.
		collider.enabled = flagStatus;
		flagRenderer.enabled = flagStatus;
		poleRenderer.enabled = flagStatus;
		particles.enableEmission = flagStatus;

		// The arrow is pointed at this flag whether it is being shown or hidden.
		if (TargetArrow.Instance)
		{
			TargetArrow.Instance.targetObject = gameObject;
		}
	}
	
	[RPC]
	void CollectedFlag(PhotonPlayer player, PhotonMessageInfo info)
	{
		// A claim counts only for the player who sent it; a missing or mismatched sender is
		// ignored.
		if (player == null || info.sender == null || info.sender.ID != player.ID)
		{
			return;
		}

		// The first valid claim wins; later ones find collected set and are dropped until the next
		// SetFlag.
		if (!collected)
		{
			collected = true;
	
			if (AchievementTriggerManager.Instance.CurrentMode == AchievementTriggerManager.Modes.FlagMode)
			{
				// The score goes up only in flag mode, but PlayerScored is broadcast in every
				// mode.
				player.AddScore(1);
			}
			
			gameObject.GetComponent<PhotonView>().RPC("PlayerScored", PhotonTargets.AllViaServer, player);
		}
	}

	[RPC]
	void PlayerScored(PhotonPlayer player)
	{
		SetFlagActive(false);

		if (AchievementTriggerManager.Instance.CurrentMode == AchievementTriggerManager.Modes.FlagMode)
		{
			collected = true;

			RandomMatchmaker.Instance.tagLabel.text = player.name + "\ngot the flag!";
			RandomMatchmaker.Instance.tagLabelObject.SetActive(true);
			RandomMatchmaker.Instance.tagLabelTimer = 3.0f;

			// Only the master schedules the next flag, three seconds after the score.
			if (PhotonNetwork.isMasterClient)
			{
				updateFlag = true;
				updateFlagTimer = 3.0f;
				newFlag = true;
			}

			// Compared by ID so each client records whether the local player took this flag.
			if (player.ID == PhotonNetwork.player.ID)
			{
				AchievementTriggerManager.Instance.TookLastFlag = true;
			}
			else
			{
				AchievementTriggerManager.Instance.TookLastFlag = false;
			}
		}
	}

	[RPC]
	void SetFlag(Vector3 newFlagPos, int newArrayPos)
	{
		// Clearing collected here lets every client claim the new flag.
		currentArrayPos = newArrayPos;
		flagPos = newFlagPos;
		transform.position = flagPos;

		SetFlagActive(true);
		collected = false;
	}
}
