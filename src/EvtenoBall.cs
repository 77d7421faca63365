/*
 * Detects the ball reaching the goal through either a trigger overlap or a physical collision with
 * an object named "Goal", then calls GiveReward on the EvtenoGoal of the object tagged
 * "GoalReward".
 */
using System.Runtime.CompilerServices;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class EvtenoBall : UnityEngine.MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnTriggerEnter(UnityEngine.Collider trigger)
    {
        if (trigger.gameObject.name == "Goal")
        {
            // Fires on every contact, and throws if no object carries the "GoalReward" tag.
            UnityEngine.GameObject.FindGameObjectWithTag("GoalReward").GetComponent<EvtenoGoal>().GiveReward();
        }
    }

    private void OnCollisionEnter(UnityEngine.Collision thecollision)
    {
        if (thecollision.gameObject.name == "Goal")
        {
            UnityEngine.GameObject.FindGameObjectWithTag("GoalReward").GetComponent<EvtenoGoal>().GiveReward();
        }
    }
}
