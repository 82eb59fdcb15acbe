/*
 * Adds gradual aiming to the AI shooter. While a target is held, each physics step turns the
 * direction to the target into a value from 0 to 1 and eases the animator's "aimingAngle" float
 * toward it, starting from the animator's own value.
 */
using UnityEngine;

public class AIAimedShootingManager : AIShootingManager, Dieable
{
    [SerializeField]
    private float adjustAimSpeed = 1;

    private float currentAimAngle;

    protected void Start()
    {
        currentAimAngle = animator.GetFloat("aimingAngle");
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (currentTarget != null)
        {
            adjustAimAngle();
        }
    }

    private void adjustAimAngle()
    {
        Vector3 vec = currentTarget.transform.position - shootPlace.position;
        vec.z = 0;
        vec.Normalize();

        // Maps the direction to 0..180, mirrored left and right: up gives 180, sideways 90 and
        // down 0. For example, atan2 of -90 gives z 270, plus 90 is 360, which folds to 0.
        float currentAngle = Quaternion.Euler(0, 0, Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg).eulerAngles.z + 90;
        if (currentAngle > 180)
            currentAngle -= (currentAngle - 180) * 2;

        currentAngle = Mathf.Abs(currentAngle);

        // The value moves at most adjustAimSpeed per second, so a speed of 1 with 0.02 s steps
        // limits each step's change to 0.02.
        currentAimAngle = Mathf.Clamp(currentAngle / 180, currentAimAngle - Time.fixedDeltaTime * adjustAimSpeed, currentAimAngle + Time.fixedDeltaTime * adjustAimSpeed);
        animator.SetFloat("aimingAngle", currentAimAngle);
    }
}
