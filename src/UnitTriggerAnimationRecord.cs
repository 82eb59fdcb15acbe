/*
 * Records an animator trigger. Replay fires "shooting", "shooting2" or "jumping" on the clone by
 * code; other codes do nothing.
 */
using UnityEngine;

[System.Serializable]
public class UnitTriggerAnimationRecord : UnitRecord
{
    /// <summary>
    /// These numbers are separate from the bool record's: SHOOTINGTWO is 5 here but 4 there.
    /// </summary>
    public const short SHOOTING = 3;
    public const short SHOOTINGTWO = 5;
    public const short JUMPING = 4;

    private short animation;

    public UnitTriggerAnimationRecord(float time, short animation) : base(time)
    {
        this.animation = animation;
    }

    public override void applyRecord(CloneController clone)
    {
        switch (animation)
        {
            case SHOOTING:
                clone.setAnimTrigger("shooting");
                break;
            case SHOOTINGTWO:
                clone.setAnimTrigger("shooting2");
                break;
            case JUMPING:
                clone.setAnimTrigger("jumping");
                break;
        }
    }
}
