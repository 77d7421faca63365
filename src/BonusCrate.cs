/*
 * Runs a dropped bonus crate's 40-second life. In the last 10 seconds it shows a countdown label
 * under the NGUI-tagged root. When time runs out, the master client asks RandomMatchmaker.Instance
 * to remove the crate. A player car's front collider hides and freezes the crate and reports the
 * pickup, and the timer keeps running afterwards. Collection, expiry, disable and destroy all hide
 * the shared label.
 */
using UnityEngine;

public class BonusCrate : MonoBehaviour {

    private bool collected;
    private float dropTimer = 40.0f;
    private bool showTimer = true;
	// Use this for initialization
	void Start () {
        timerLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").GetComponent<UILabel>();
	}

    private UILabel timerLabel;
	// Update is called once per frame
	void Update () {
        if (dropTimer > 0)
        {
            dropTimer -= Time.deltaTime;

            if (dropTimer < 10 && showTimer)
            {
                if (!GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").gameObject.activeSelf)
                {
                    GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").gameObject.SetActive(true);
                }

                // n0 rounds to a whole number, so 9.6 seconds left shows as 10.
                timerLabel.text = "Drop lost in " + dropTimer.ToString("n0");
            }
        }
        else
        {
            if (PhotonNetwork.isMasterClient)
            {
                GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").gameObject.SetActive(false);
                RandomMatchmaker.Instance.RemoveBonusCrate();
            }
        }
	}

    void OnTriggerEnter(Collider otherCollider)
    {
        if (collected)
            return;

        if (otherCollider.name != "frontcol")
            return;

        // The front collider must sit two levels below the object tagged PlayerCar.
        if (otherCollider.transform.parent.transform.parent.tag != "PlayerCar")
            return;

        transform.position = new Vector3(0, -200, 0);

        rigidbody.isKinematic = true;
        rigidbody.detectCollisions = false;
        transform.Find("ParticleThing").gameObject.SetActive(false);
        collected = true;
        showTimer = false;
        GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").gameObject.SetActive(false);
        
        RandomMatchmaker.Instance.CollectedBonusCrate();

    }

	public void ReduceTimer()
	{
		// Cuts the countdown to at most 10 seconds, so the label appears on the next frame; a
		// timer already under 10 is left alone.
		if( dropTimer > 10.0f )
			dropTimer = 10.0f;
	}

    void OnDestroy()
    {
        GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").gameObject.SetActive(false);
    }

    void OnDisable()
    {
        GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").gameObject.SetActive(false);
    }
}
