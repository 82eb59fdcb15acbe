/*
 * Sweeps a gun part up and down between two angles until a collider on a target layer sits in its
 * trigger. It then holds still and sets the animator's shooting2 flag. Each trigger contact resets
 * a timer, and after 0.5 s without contact the flag clears and sweeping resumes. setGunEnabled
 * turns the whole behaviour on or off.
 */
using UnityEngine;

public class JuggernautGunController : MonoBehaviour {

    [SerializeField]
    private float minRotation;
    [SerializeField]
    private float maxRotation;
    [SerializeField]
    private float rotationSpeed;
    [SerializeField]
    private Animator animator;
    /// <summary>
    /// Layer numbers, compared one by one with the touching collider's layer.
    /// </summary>
    [SerializeField]
    private int[] targetLayers;

    private bool hasTarget;
    private bool goingUp = true;
    private float lastTargetedTime;
    /// <summary>
    /// Seconds without trigger contact before the target counts as lost.
    /// </summary>
    private const float TARGET_TIMEOUT = 0.5f;

    private float gunRotation;

    private bool shooting;

    protected virtual void Awake() {
        this.gunRotation = this.transform.rotation.eulerAngles.z;
    }

    void FixedUpdate() {
        if (hasTarget) {
            checkShooting();
        } else if (goingUp) {
            moveUp();
        } else {
            moveDown();
        }
    }

    /// <summary>
    /// Runs each physics step while a collider stays inside, which keeps lastTargetedTime near zero
    /// for as long as a target remains.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other) {
        if (isTarget(other)) {
            this.lastTargetedTime = 0f;
            this.hasTarget = true;
        }
    }

    private bool isTarget(Collider2D target) {
        foreach (int layer in targetLayers) {
            if (layer == target.gameObject.layer) {
                return true;
            }
        }
        return false;
    }

    private void checkShooting() {
        this.lastTargetedTime += Time.fixedDeltaTime;
        if (this.lastTargetedTime > TARGET_TIMEOUT) {
            this.shooting = false;
            this.animator.SetBool("shooting2", this.shooting);
            this.hasTarget = false;
        } else if (!this.shooting) {
            this.shooting = true;
            this.animator.SetBool("shooting2", this.shooting);
        }
    }

    public void setGunEnabled(bool enable) {
        if (!enable) {
            // The flag is cleared here because a disabled component's FixedUpdate stops, so
            // checkShooting could not clear it later.
            animator.SetBool("shooting2", false);
        }
        this.enabled = enable;
    }

    private void moveUp() {
        // The step that crosses the limit is still applied, so the gun can pass maxRotation by up
        // to one step before it turns.
        if (getRotation() > maxRotation) {
            goingUp = false;
        } else {
            setGunRotation(this.transform.rotation.eulerAngles.z + Time.fixedDeltaTime * rotationSpeed);
        }
    }

    private void moveDown() {
        if (getRotation() < minRotation) {
            goingUp = true;
        } else {
            setGunRotation(this.transform.rotation.eulerAngles.z - Time.fixedDeltaTime * rotationSpeed);
        }
    }

    private void setGunRotation(float rotation) {
        this.transform.localRotation = Quaternion.Euler(0f, 0f, rotation);
        this.gunRotation = rotation;
    }

    /// <summary>
    /// Maps the 0–360 local angle to -180..180 so the limits can be negative; 350 reads as -10.
    /// </summary>
    private float getRotation() {
        if (this.transform.localEulerAngles.z < 180f) {
            return this.transform.localEulerAngles.z;
        }
        return this.transform.localEulerAngles.z - 360f;
    }
}
