/*
 * Gives a unit a special ability that fires a launcher at the nearest targets in range: first the
 * nearest, then after 0.35 seconds the second nearest, if any. For the local player with
 * authority, a loop checks every 0.5 seconds whether targets are in aim range and enables the
 * shoot button accordingly. Triggering the ability locally shows the UI cooldown and sends a shoot
 * message twice, 0.25 seconds apart. Receivers run the same ability, and the isShooting flag keeps
 * a second volley from starting while one is running.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(LauncherShootingController))]
public class StrikerShootingController : mNetworkBehaviour, ISetEnemy, Speciable, Dieable, Shootable {

    [SerializeField]
    private float aimRange;
    [SerializeField]
    private float shootRange;
    [SerializeField]
    private LayerMask friendlyTargetLayer;
    [SerializeField]
    private LayerMask enemyTargetLayer;
    [SerializeField]
    private float cooldown;
    [SerializeField]
    private bool isPlayer;

    protected bool isEnemy;

    private GameObject[] targets;
    private LauncherShootingController shooting;
    private UnitRecorder recorder;
    private bool isShooting;

    void Start() {
        shooting = GetComponent<LauncherShootingController>();
        recorder = GetComponent<UnitRecorder>();
        if (hasAuthority() && isPlayer) {
            StartCoroutine(aimRoutine());
        }
    }

    public void doSpecialAbility() {
        targets = findTargets(shootRange);
        // With nothing in shoot range the ability does nothing: no volley, no network message and
        // no cooldown display.
        if (targets.Length == 0) {
            return;
        }
        StartCoroutine(shootRoutine());
        if (hasAuthority() && !isEnemy && isPlayer) {
            BaseUiManager.instance.getUnitControl().showShootCooldown(cooldown);
            sendShootMessage();
            Invoker.InvokeDelayed(() => {
                sendShootMessage();
            }, 0.25f);
        }
        if (isPlayer) {
            recorder.recordSpecialAbility();
        }
    }

    private void sendShootMessage() {
        sendNetworkBehaviourMessage(getBehaviourMessageBuilder('s'), false, false);
    }

    IEnumerator shootRoutine() {
        if (isShooting) {
            yield break;
        }
        isShooting = true;

        shooting.newTarget(targets[0]);
        yield return new WaitForSeconds(0.35f);
        // targets is read again after the wait, so it reflects whatever the aim loop last stored
        // in the shared field.
        if (targets.Length > 1) {
            shooting.changeTarget(targets[1]);
        }
        // With a cooldown of 2, a volley keeps isShooting set for 0.35 + 1.3 = 1.65 seconds.
        yield return new WaitForSeconds(cooldown - 0.7f);

        isShooting = false;
    }

    private void setShootingEnabled(bool enabled) {
        if (!isEnemy && isPlayer) {
            BaseUiManager.instance.getUnitControl().setShootInteractible(enabled);
        }
    }

    IEnumerator aimRoutine() {
        while (true) {
            targets = findTargets(aimRange);
            setShootingEnabled(targets.Length > 0);
            yield return new WaitForSeconds(0.5f);
        }
    }

    GameObject[] findTargets(float range) {
        // Searches a horizontal capsule that is range wide and range high. It uses the enemy or
        // friendly layer depending on isEnemy.
        Collider2D[] colliders = Physics2D.OverlapCapsuleAll(transform.position,  new Vector2(range, range), CapsuleDirection2D.Horizontal, 0, isEnemy? enemyTargetLayer : friendlyTargetLayer);
        GameObject[] targets = new GameObject[colliders.Length];
        for (int i = 0; i < colliders.Length; i++) {
            targets[i] = colliders[i].gameObject;
        }
        // Sorts nearest first by horizontal distance only; height is ignored.
        System.Array.Sort(targets, (x, y) => {
            if (Mathf.Abs(x.transform.position.x - transform.position.x) > Mathf.Abs(y.transform.position.x - transform.position.x)) {
                return 1;
            } else if (Mathf.Abs(x.transform.position.x - transform.position.x) < Mathf.Abs(y.transform.position.x - transform.position.x)) {
                return -1;
            } else {
                return 0;
            }
        });
        return targets;
    }

    public void SetAsEnemy() {
        isEnemy = true;
    }

    protected override void receiveNetworkMessage(mNetworkBehaviourMessage message) {
        switch (message.getCategory()) {
            case 's':
                doSpecialAbility();
                break;
        }
    }

    public void onDie(bool showAnimation = true) {
        // Disabling the component does not stop coroutines that are already running.
        enabled = false;
    }

    public void onDieFinal() {}

    public void shoot(bool on) {
        if (on) {
            doSpecialAbility();
        }
    }
}
