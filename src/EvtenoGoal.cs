/*
 * Once GiveReward is called, slides the object along negative z at 3 units per second until z
 * passes -239.75. In multiplayer it also reports the football achievement through HitTrigger.
 */
using UnityEngine;

public class EvtenoGoal : MonoBehaviour
{
    private bool giveReward;

    private void Start()
    {
    }

    private void Update()
    {
        if (giveReward)
        {
            if (transform.position.z > -239.75f)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - Time.deltaTime * 3f);
            }
        }
    }

    public void GiveReward()
    {
        Debug.Log("Give Reward");
        giveReward = true;

        if (ControlScript.Instance.multiPlayer)
        {
            // Every repeated call sends this unconditional unlock again; the reward flag itself
            // only ever becomes true.
            AchievementTriggerManager.Instance.HitTrigger("This Isn’t A Football Game?");
        }
    }
}
