/*
 * Trigger volume that passes its AchievementName straight to the tracker's HitTrigger, skipping
 * all condition checks, when the local player's car front enters it during multiplayer.
 */
using UnityEngine;

public class AchievementTrigger : MonoBehaviour
{
    public string AchievementName = string.Empty;

    private void OnTriggerEnter(Collider otherCollider)
    {
        if (!ControlScript.Instance.multiPlayer)
        {
            return;
        }

        if (otherCollider.name != "frontcol")
        {
            return;
        }

        // Assumes the collider sits two levels below the car root; a shallower hierarchy throws
        // here.
        if (otherCollider.gameObject.transform.parent.transform.parent.gameObject.tag != "PlayerCar" && ControlScript.Instance.multiPlayer)
        {
            return;
        }

        AchievementTriggerManager.Instance.HitTrigger(AchievementName);
    }
}
