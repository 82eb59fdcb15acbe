/*
 * A guided rocket. It first flies straight for initialFlightTime, with its collider off for the
 * first half. After that, each physics step it turns toward the target's live position, or its
 * last known place, and sets its velocity along its facing. It detonates once it has been without
 * a target for longer than targetLessTimeout. Only initialiseGuidedBullet starts it; the plain
 * initialize throws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LauncherRocketController : BulletCarryingAimedUnitBulletController
{
    [SerializeField]
    private float initialFlightTime;
    [SerializeField]
    private float rotationSpeed;
    [SerializeField]
    private float targetLessTimeout;

    private Coroutine routine;

    private GameObject target;
    private Vector2 targetPlace;

    private float targetLessTime;

    public void initialiseGuidedBullet(Transform start, GameObject target, Vector2 targetPlace) {
        // Calls the base initialize directly, which bypasses the throwing override here. The
        // coroutine only runs to its first yield, so setting the target afterwards is still in
        // time.
        base.initialize(start);
        routine = StartCoroutine(guidedRoutine());
        this.target = target;
        this.targetPlace = targetPlace;
        targetLessTime = 0;
    }

    protected override void initialiseRotation(Transform start) {
        if (start.eulerAngles.y == 0) {
            transform.eulerAngles = new Vector3(0, 0, start.eulerAngles.z);
        } else {
            // Mirrors the angle for a launcher flipped about y, so z becomes 180 − z, e.g. 30
            // becomes 150.
            transform.eulerAngles = new Vector3(0, 0, 90 + (90 - start.eulerAngles.z));
        }
    }

    IEnumerator guidedRoutine() {
        colliderComp.enabled = false;

        yield return new WaitForSeconds(initialFlightTime / 2);

        colliderComp.enabled = true;

        yield return new WaitForSeconds(initialFlightTime / 2);


        while (true) {
            if (target != null && target.activeInHierarchy) {
                targetPlace = target.transform.position;
            } else {
                // Counts only steps without a live target, and is reset only in
                // initialiseGuidedBullet.
                targetLessTime += Time.fixedDeltaTime;
            }

            rotateToPlace(targetPlace);
            recalculateSpeed();

            yield return new WaitForFixedUpdate();

            if (targetLessTime > targetLessTimeout) {
                impact();
            }
        }
    }

    private void rotateToPlace(Vector3 place) {
        Vector3 dir = place - transform.position;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
        // Each step turns a fixedDeltaTime·rotationSpeed fraction of the remaining angle, so
        // turning slows as the rocket lines up.
        transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.fixedDeltaTime * rotationSpeed);
    }

    private void recalculateSpeed() {
        Vector2 direction = new Vector2(transform.right.x, transform.right.y);
        direction *= speed;
        // The speed magnitude stays at speed; only the direction follows the rotation.
        getBody().velocity = direction;
    }

    protected override void impact() {
        base.impact();
        StopCoroutine(routine);
    }

    public override void initialize(Transform start) {
        throw new System.Exception("do not use classic init for guided bullet!");
    }
}
