/*
 * Draws the Photon connection state with a Connect or Disconnect button. It also makes physics
 * bodies owned by other clients kinematic, so they follow network updates instead of local
 * simulation.
 */
using UnityEngine;

public class DemoBoxesGui : MonoBehaviour
{
    public bool HideUI = false;

    void OnGUI()
    {
        if (this.HideUI)
        {
            return;
        }

        GUILayout.Label(PhotonNetwork.connectionStateDetailed.ToString());
        if (!PhotonNetwork.connected)
        {
            if (GUILayout.Button("Connect"))
            {
                PhotonNetwork.ConnectUsingSettings(null);
            }
        }
        else
        {
            if(GUILayout.Button("Disconnect"))
            {
                PhotonNetwork.Disconnect();
            }
        }
    }
}

[RequireComponent(typeof(PhotonView))]
public class OnAwakePhysicsSettings : Photon.MonoBehaviour
{
    public void Awake()
    {
        // A Rigidbody is checked first; a Rigidbody2D is used only when there is none.
        if (!this.photonView.isMine)
        {
            Rigidbody rb = this.GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.isKinematic = true;
            }
            else
            {
                Rigidbody2D rb2d = this.GetComponent<Rigidbody2D>();
                if (rb2d != null)
                {
                    rb2d.isKinematic = true;
                }
            }
        }
    }
}
