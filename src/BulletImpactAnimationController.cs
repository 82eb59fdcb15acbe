/*
 * Drives an Animator bool: it is set to true when the bullet impacts and reset to false when the
 * bullet is initialized again.
 */
using UnityEngine;

public class BulletImpactAnimationController : MonoBehaviour, BulletImpactListener, BulletInitializeListener
{
    [SerializeField] private Animator animator;
    [SerializeField] private string animName = "impact";

    public void impact()
    {
        animator.SetBool(animName, true);
    }

    public void initialize()
    {
        animator.SetBool(animName, false);
    }
}
