/*
 * Slides a door along its local x axis between a closed and an open position at one unit per
 * second. `opening` starts true, so the door opens as soon as the component runs. A car's
 * "frontcol" collider entering the trigger calls setOpen and leaving calls setClose; in
 * multiplayer only the car tagged "PlayerCar" counts. When the door finishes closing, the
 * component disables itself until setOpen turns it on again.
 */
using UnityEngine;

public class GarageDoor : MonoBehaviour
{
    public GameObject door;
    public bool opening = true, closing;
    /// <summary>
    /// Travel is 3.98 - 1.54 = 2.44 units, so a full open or close takes about 2.44 seconds.
    /// </summary>
    private float closedX = 1.54f, openX = 3.98f;

    void Start()
    {

    }
    
    void FixedUpdate()
    {
        if (opening)
        {
            if (door.transform.localPosition.x < openX)
            {
                // The check runs before the move, so the door can pass openX by up to one step's
                // deltaTime before it stops.
                door.transform.localPosition = new Vector3(door.transform.localPosition.x + Time.deltaTime, door.transform.localPosition.y, door.transform.localPosition.z);
            }
            else
            {
                opening = false;
            }
        }

        if (closing)
        {
            if (door.transform.localPosition.x > closedX)
            {
                door.transform.localPosition = new Vector3(door.transform.localPosition.x - Time.deltaTime, door.transform.localPosition.y, door.transform.localPosition.z);
            }
            else
            {
                closing = false;
                // Disabling the component stops FixedUpdate until setOpen enables it again.
                enabled = false;
            }
        }
    }
    
    void OnTriggerEnter(Collider otherCollider)
    {
        if (otherCollider.name != "frontcol")
            return;

        if (otherCollider.gameObject.transform.parent.transform.parent.gameObject.tag != "PlayerCar" && ControlScript.Instance.multiPlayer)
            return;

        setOpen();
    }

    void OnTriggerExit(Collider otherCollider)
    {
        if (otherCollider.name != "frontcol")
            return;

        if (otherCollider.gameObject.transform.parent.transform.parent.gameObject.tag != "PlayerCar" && ControlScript.Instance.multiPlayer)
            return;

        setClose();
    }

    /// <summary>
    /// Clearing the other flag keeps the two movements exclusive; without it both branches would
    /// push the door in the same step.
    /// </summary>
    public void setOpen()
    {
        closing = false;
        opening = true;
        enabled = true;
    }

    public void setClose()
    {
        opening = false;
        closing = true;
    }
}
