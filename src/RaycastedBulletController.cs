using System;
using UnityEngine;

// The laser beam: while shooting, each physics step it casts a ray along its facing and reports
// the hit, with the step's length, to every listener.
public class RaycastedBulletController : MonoBehaviour, RaycastedBullet
{
    [SerializeField] private float distance = 20f;
    [SerializeField] private LayerMask targetLayers;

    private bool shooting;
    private Action<RaycastHit2D, float> hitListeners;

    public void setShooting(bool on)
    {
        shooting = on;
    }

    public void setHitListener(Action<RaycastHit2D, float> listener)
    {
        hitListeners += listener;
    }

    public void unsetHitListener(Action<RaycastHit2D, float> listener)
    {
        hitListeners -= listener;
    }

    void FixedUpdate()
    {
        if (!shooting)
        {
            return;
        }
        RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.right, distance, targetLayers);
        if (hit.collider != null && hitListeners != null)
        {
            hitListeners(hit, Time.fixedDeltaTime);
        }
    }
}
