/*
 * Bullet contract: turns shooting on or off and adds or removes hit listeners.
 */
using System;
using UnityEngine;

public interface RaycastedBullet
{
    void setShooting(bool on);
    void setHitListener(Action<RaycastHit2D, float> listener);
    void unsetHitListener(Action<RaycastHit2D, float> listener);
}
