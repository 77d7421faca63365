/*
 * When this client joins a room as master client, it spawns six networked physics boxes as
 * room-owned scene objects, in two columns at x = -4.5 and x = 4.5.
 */
using UnityEngine;

public class Demo2DJumpAndRun : MonoBehaviour
{
    void OnJoinedRoom()
    {
        // Only the master client may create scene objects, so the boxes are spawned once per room
        // rather than once per player.
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 5.5f, 0.0f), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 4.5f, 0.0f), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 3.5f, 0.0f), Quaternion.identity, 0, null);

        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 5.5f, 0.0f), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 4.5f, 0.0f), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 3.5f, 0.0f), Quaternion.identity, 0, null);
    }
}
