/*
 * Handles one networked gold, silver or bronze coin. A player car's front collider credits it
 * through RandomMatchmaker and the achievement counters, then hides it and sends DestroyCoin to
 * the master client. The master removes it over the network and requests a replacement of the same
 * type.
 */
using UnityEngine;

public class CoinPickup : Photon.MonoBehaviour {
    public RandomMatchmaker coinControl;
    private bool collected;

    public CoinType coinType;

    public enum CoinType
    {
        Gold,
        Silver,
        Bronze
    }

	// Use this for initialization
	void Start () {
        // The RandomMatchmaker is found by the Photon tag at Start, overwriting any value set in
        // the Inspector.
        coinControl = GameObject.FindGameObjectWithTag("Photon").GetComponent<RandomMatchmaker>();
	}
	
	// Update is called once per frame
	void Update () {
        // A coin that falls below -50 is put back at height 150 to fall again.
        if (transform.position.y < -50)
        {
            transform.position = new Vector3(transform.position.x, 150, transform.position.z);
        }
	}

    void OnTriggerEnter(Collider trigger)
    {
        if (!collected && trigger.name == "frontcol" && trigger.transform.parent.transform.parent.gameObject.tag == "PlayerCar")
        {
            if (coinType == CoinType.Gold)
            {
                coinControl.GiveCoin("Gold");
                AchievementTriggerManager.Instance.goldCoinsCollected += 1;
            }

            if (coinType == CoinType.Silver)
            {
                coinControl.GiveCoin("Silver");
                AchievementTriggerManager.Instance.silverCoinsCollected += 1;
            }

            if (coinType == CoinType.Bronze)
            {
                coinControl.GiveCoin("Bronze");
                AchievementTriggerManager.Instance.bronzeCoinsCollected += 1;
            }
            // Only the master destroys the coin. Locally it is flagged, hidden and made
            // non-colliding at once, so a second touch before then can't credit it again.
            gameObject.GetComponent<PhotonView>().RPC("DestroyCoin", PhotonTargets.MasterClient);
            collected = true;

            SetAllCollidersStatus(false);
            renderer.enabled = false;
        }
    }

    public void SetAllCollidersStatus(bool active)
    {
        foreach (Collider c in GetComponents<Collider>())
        {
            c.enabled = active;
        }
    }

    void OnCollisionEnter(Collision thecollision)
    {
        // Touching anything other than another coin or an EscapeCollider ends its fall: it becomes
        // a trigger and loses its rigidbody.
        if (thecollision.gameObject.tag != "Coin" && thecollision.gameObject.tag != "EscapeCollider")
        {
            collider.isTrigger = true;
            Destroy(rigidbody);
        }
    }

    [RPC]
    void DestroyCoin()
    {
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.Destroy(this.gameObject);

            if (coinType == CoinType.Gold)
                RandomMatchmaker.Instance.ReplaceCoin("Gold");

            if (coinType == CoinType.Silver)
                RandomMatchmaker.Instance.ReplaceCoin("Silver");

            if (coinType == CoinType.Bronze)
                RandomMatchmaker.Instance.ReplaceCoin("Bronze");
        }
    }
}
