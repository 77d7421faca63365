/*
 * Spins this object every physics step around one chosen local axis, and carries a car while it is
 * on the object. When a car's "frontcol" collider enters the trigger, the car's root, two levels
 * up from that collider, is parented to this object so it turns with it. On exit it is unparented
 * again. The `_in` flag limits this to one car at a time. In multiplayer only the car tagged
 * "PlayerCar" is carried, and PositionTracker is told each time carrying starts or stops.
 */
using UnityEngine;


public class basicrotation : MonoBehaviour
{
    public enum rotationDirections { X, Y, Z };
    public rotationDirections rotationDirection;
    /// <summary>
    /// Degrees per second, scaled by the fixed timestep. For example, 25 at a 0.02 s step turns the
    /// object 0.5 degrees per FixedUpdate.
    /// </summary>
    public float rotationSpeed = 25f;
    public bool spinCounterClockwise;
    public GameObject playerCar = null;
    /// <summary>
    /// True while a car is parented to this object; entry and exit both check it so a second car
    /// neither takes over nor releases the carried one.
    /// </summary>
    public bool _in = false;

    void Start()
    {
        
    }
    
    void FixedUpdate()
    {
        rotateObject();        
    }

    void rotateObject()
    {
        // Both branches rotate around the same axis; the counter-clockwise branch only negates the
        // speed.
        if (spinCounterClockwise == false)
        {
            if(rotationDirection == rotationDirections.X)
                gameObject.transform.Rotate(Vector3.right * rotationSpeed * Time.deltaTime);

            else if(rotationDirection == rotationDirections.Y)
                gameObject.transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime);

            else if (rotationDirection == rotationDirections.Z)
                gameObject.transform.Rotate(Vector3.forward * rotationSpeed * Time.deltaTime);
        }
        else
        {
            if (rotationDirection == rotationDirections.X)
                gameObject.transform.Rotate(Vector3.right * -rotationSpeed * Time.deltaTime);

            else if (rotationDirection == rotationDirections.Y)
                gameObject.transform.Rotate(Vector3.up * -rotationSpeed * Time.deltaTime);

            else if (rotationDirection == rotationDirections.Z)
                gameObject.transform.Rotate(Vector3.forward * -rotationSpeed * Time.deltaTime);
        }
    }
    
    void OnTriggerEnter(Collider other)
    {
        if (other.name == "frontcol")
        {
            if (_in)
                return;

            // The tag is read on the collider's grandparent, the same object that gets reparented
            // below, so the hierarchy must be at least two levels deep.
            if (ControlScript.Instance.multiPlayer && other.gameObject.transform.parent.transform.parent.gameObject.tag != "PlayerCar")
                return;

            _in = true;
            playerCar = other.gameObject.transform.parent.transform.parent.gameObject;
            playerCar.transform.parent = gameObject.transform;
            PositionTracker.Instance.WorldPositionToggle(true);
        }
    }
    
    void OnTriggerExit(Collider other)
    {
        if (other.name == "frontcol")
        {
            if (!_in)
                return;

            // Only the carried car's own exit releases it.
            if (other.gameObject.transform.parent.transform.parent.gameObject != playerCar)
                return;

            if (ControlScript.Instance.multiPlayer && other.gameObject.transform.parent.transform.parent.gameObject.tag != "PlayerCar")
                return;         

            _in = false;            
            // Parent becomes the scene root, not whatever parent the car had before it entered.
            playerCar.transform.parent = null;           
            PositionTracker.Instance.WorldPositionToggle(false);
        }
    }
}
