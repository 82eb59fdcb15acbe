/*
 * Counts overlapping triggers on layers 16, 8 and 18 and reports ground contact while any remain.
 * A counter rather than a flag keeps contact when one of two touching colliders leaves.
 */
using UnityEngine;

public class GroundChecker : MonoBehaviour
{
    int onGroundCount;
    void Awake()
    {
        gameObject.layer = 21;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == 16 || other.gameObject.layer == 8 || other.gameObject.layer == 18)
        {
            onGroundCount++;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.layer == 16 || other.gameObject.layer == 8 || other.gameObject.layer == 18)
        {
            onGroundCount--;
        }
    }

    public bool isOnGround()
    {
        return onGroundCount > 0;
    }
}
