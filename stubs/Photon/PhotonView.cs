// Stand-in for Photon PUN 1.x's networked components: Photon.MonoBehaviour, PhotonView, PhotonTransformView, PhotonMessageInfo.
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public class PhotonView : Photon.MonoBehaviour
{
	internal int id;
	internal int ownerId;

	public int viewID { get { return id; } }

	// No owner for a scene object; such a view is the master client's.
	public new PhotonPlayer owner { get { return ownerId == 0 ? null : PhotonNetwork.Find(ownerId); } }
	public bool isMine { get { return ownerId == 0 ? PhotonNetwork.isMasterClient : PhotonNetwork.room != null && PhotonNetwork.player.ID == ownerId; } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters) { PhotonNetwork.RPC(this, methodName, target, parameters); }
}

public class PhotonTransformView : UnityEngine.MonoBehaviour
{
	// What would be sent to the other players (read back by tests).
	public Vector3 synchronizedSpeed { get; private set; }
	public float synchronizedTurnSpeed { get; private set; }

	public void SetSynchronizedValues(Vector3 speed, float turnSpeed)
	{
		synchronizedSpeed = speed;
		synchronizedTurnSpeed = turnSpeed;
	}
}

public class PhotonMessageInfo
{
	public readonly PhotonPlayer sender;

	internal PhotonMessageInfo(PhotonPlayer sender) { this.sender = sender; }
}
