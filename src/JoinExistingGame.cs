/*
 * Joins an online room whose name is the text of this object's "GameName" child label.
 */
using UnityEngine;

public class JoinExistingGame : MonoBehaviour
{
    private RandomMatchmaker PhotonControl;
    private UILabel gameName;

	void Start ()
    {
        PhotonControl = GameObject.FindGameObjectWithTag("Photon").GetComponent<RandomMatchmaker>();
	}

    /// <summary>
    /// Needs Start to have found the object tagged "Photon" first; the label is looked up on every
    /// call.
    /// </summary>
    public void JoinGame()
    {
        gameName = transform.Find("GameName").GetComponent<UILabel>();
        PhotonControl.JoinExisting(gameName.text);
    }
}
