using UnityEngine;

/*
  * Moves object up/down or left/right
  * Uses 2 destinations (default and elevated)
  * Depending on "TurnedOn" makes object move to its end destination
  * Movement is done by modifying transform's position
  */
public class BridgeController : MonoBehaviour {

	[SerializeField] private float offPosition; // default position
	[SerializeField] private float onPosition; // destination to move to
	[SerializeField] private float speed; // movement speed
	[SerializeField] private bool movementAxisX; // should move left/right(on x axis) or up/down(on y axis)
	
    private bool turnedOn; // current state

    // Use this for initialization
    private void Start () {
        // The bridge starts snapped to its off position whatever its placement in the scene.
        setNewPosition(offPosition);
    }

    public void setState(bool turnedOn)
    {
        // Only the target changes here; FixedUpdate moves the bridge toward it over the following
        // frames.
        this.turnedOn = turnedOn;
    }

    private void FixedUpdate()
    {
        if (!isAtRightPosition()) {
            moveToRightPosition();
            
        }
    }

	private void moveToRightPosition() {
		// After each step the position is clamped to the destination so a large speed cannot
		// overshoot and swing back and forth.
		if (getCurrentPosition() < getCurrentDestination()) {
			setNewPosition(getCurrentPosition() + speed * Time.fixedDeltaTime);
			if (getCurrentPosition() > getCurrentDestination()) {
				setNewPosition (getCurrentDestination());
			}
		} else {
			setNewPosition(getCurrentPosition() - speed * Time.fixedDeltaTime);
			if (getCurrentPosition() < getCurrentDestination()) {
				setNewPosition (getCurrentDestination());
			}
		}
	}

	private bool isAtRightPosition() {
		// This tolerance stops the movement once floating error leaves only a tiny gap.
		if (Mathf.Abs(getCurrentPosition() - getCurrentDestination()) < 0.001f) {
            return true;
		}
        return false;
	}

    private void setNewPosition(float position)
    {
        if (movementAxisX)
        {
            // The z value is always reset to 0 whenever the bridge moves.
            transform.position = new Vector3(position, transform.position.y, 0);
        }else
        {
            transform.position = new Vector3(transform.position.x, position, 0);
        }
    }

	private float getCurrentPosition()
	{
		if (movementAxisX)
        {
			return transform.position.x;
		}
		return transform.position.y;
	}
	
	private float getCurrentDestination()
	{
        return turnedOn ? onPosition : offPosition;
    }
}
