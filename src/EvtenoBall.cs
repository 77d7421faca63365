/*
 * Detects the ball reaching the goal through either a trigger overlap or a physical collision with
 * an object named "Goal", then calls GiveReward on the EvtenoGoal of the object tagged
 * "GoalReward".
 */
using UnityEngine;

public class EvtenoBall : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnTriggerEnter(Collider trigger)
    {
        if (trigger.gameObject.name == "Goal")
        {
            // Fires on every contact, and throws if no object carries the "GoalReward" tag.
            GameObject.FindGameObjectWithTag("GoalReward").GetComponent<EvtenoGoal>().GiveReward();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.name == "Goal")
        {
            GameObject.FindGameObjectWithTag("GoalReward").GetComponent<EvtenoGoal>().GiveReward();
        }
    }
}
