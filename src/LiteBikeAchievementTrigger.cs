/*
 * Tracks a car's pass through a tunnel with three triggers, but only in multiplayer and only for
 * the "frontcol" collider of the car tagged "PlayerCar". The Start trigger clears the hit and
 * midpoint flags on AchievementTriggerManager. The Mid trigger sets the midpoint flag. The Finish
 * trigger asks the manager to check the "Two Games In One" achievement, so the triggers must be
 * met in order.
 */
using UnityEngine;

public class LiteBikeAchievementTrigger : MonoBehaviour
{
    public enum Locations
    {
        Start,
        Mid,
        Finish
    }
    public Locations TriggerLocation;
           
    private void OnTriggerEnter(Collider otherCollider)
    {
        if (!ControlScript.Instance.multiPlayer)
            return;

        if (otherCollider.name != "frontcol")
            return;

        if (otherCollider.gameObject.transform.parent.transform.parent.gameObject.tag != "PlayerCar" && ControlScript.Instance.multiPlayer)
            return;

        // Entering the Start trigger again resets progress, so a run that turns back must begin
        // again.
        if (TriggerLocation == Locations.Start)
        {
            AchievementTriggerManager.Instance.HitObjectLiteBikeTunnel = false;
            AchievementTriggerManager.Instance.MidPointLiteBikeTunnel = false;
        }

        if (TriggerLocation == Locations.Mid)
            AchievementTriggerManager.Instance.MidPointLiteBikeTunnel = true;

        if (TriggerLocation == Locations.Finish)
            AchievementTriggerManager.Instance.CheckTrigger("Two Games In One");
    }
}
