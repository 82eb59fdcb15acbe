/*
 * Adds a pause to unit movement: while stopped, horizontal velocity is forced to zero, jumps are
 * skipped, and run presses are remembered instead of applied. startMoving clears the pause and
 * replays the remembered direction, with right taking precedence over left.
 */
using UnityEngine;

//Movement controller for Bazooka
public class BazookaUnitMovement : MultiplayerUnitMovement
{
    bool stopped;

    bool triedRunningRight;
    bool triedRunningLeft;

    public void startMoving()
    {
        // A disabled component stays paused and keeps its remembered presses.
        if (!enabled)
            return;

        stopped = false;

        if (triedRunningRight)
        {
            runRight(true);
        }
        else if (triedRunningLeft)
        {
            runLeft(true);
        }

        triedRunningRight = false;
        triedRunningLeft = false;
    }

    public void stopMoving()
    {
        stopped = true;
    }

    protected override void setRunning()
    {
        if (stopped)
        {
            if(body.velocity.x != 0)
                body.velocity = new Vector2(0, body.velocity.y);
            return;
        }
        base.setRunning();
    }

    protected override void setJumping()
    {
        if (stopped)
            return;
        base.setJumping();
    }

    public override void runRight(bool on)
    {
        // Example: right pressed during a pause only sets the flag; after startMoving,
        // runRight(true) passes through. Releases always pass through and clear the flag.
        if (on && stopped)
        {
            triedRunningRight = true;
            return;
        }

        triedRunningRight = false;
        base.runRight(on);
    }

    public override void runLeft(bool on)
    {
        if (on && stopped)
        {
            triedRunningLeft = true;
            return;
        }
        triedRunningLeft = false;
        base.runLeft(on);
    }
}
