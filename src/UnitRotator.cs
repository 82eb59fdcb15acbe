/*
 * Stores the facing direction and applies it by setting the Y rotation to 0 for right or 180 for
 * left, then notifies onFlip listeners.
 */
using UnityEngine;
using System;

//Rotator for units with 2 facing directions
//Sets flipped state
public class UnitRotator : MonoBehaviour {
	bool facingRight;

    public Action onFlip;

    int minimalTurnPriority = 1;

	// Use this for initialization
	void Start () {
        // Only an angle of exactly 0 counts as facing right.
        if(gameObject.transform.localEulerAngles.y == 0)
        {
            
            setFacingRight(true);
        }
        else
        {
            setFacingRight(false);
        }
	}

    //just gets right state
	public bool isFacingRight()
	{
        return facingRight;
	}

    //sets right state
	public void setFacingRight(bool on, int priority = 1)
	{
        // Calls below the minimal priority are ignored: after setMinimalTurnPriority(2), default
        // calls with 1 do nothing.
        if(minimalTurnPriority > priority)
        {
            return;
        }
        facingRight = on;
        flip();
	}

    public void setMinimalTurnPriority(int priority)
    {
        minimalTurnPriority = priority;
    }

    private void flip()
    {
        if (!facingRight)
        {
            gameObject.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
        }

        // onFlip fires on every accepted call, even when the direction is unchanged.
        if(onFlip != null)
        {
            onFlip();
        }
    }

}
