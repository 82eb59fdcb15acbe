/*
 * Draws a unit's health bar. initialise subscribes to the rotator's flip event so the bar turns
 * with the unit, and OnDisable unsubscribes. scaleBar shrinks the fill along x and plays the
 * "shine" trigger. The first time health drops below full, it also clears the "lvlOnly" animator
 * flag.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour {
    [SerializeField] private Animator animator;
    [SerializeField] private GameObject healthFill;
    [SerializeField] private GameObject playerIndicator;
    private UnitRotator rotator;
    private float currentPercentage;
    private bool hidden = true;

    public virtual void initialise(UnitRotator rotator) {
        this.rotator = rotator;
        currentPercentage = 1;
        if (rotator != null) {
            rotator.onFlip += onFlip;
            onFlip();
        }
    }

    public void setAsPlayer() {
        playerIndicator.SetActive(true);
    }

    public virtual void scaleBar(float percentage) {
        // Repeated values and inactive bars are skipped, so scaleBar(1) straight after initialise
        // changes nothing.
        if (currentPercentage == percentage || !gameObject.activeInHierarchy) {
            return;
        }
        currentPercentage = percentage;
        if(hidden && percentage < 1) {
            animator.SetBool("lvlOnly", false);
            hidden = false;
        }
        animator.SetTrigger("shine");
        healthFill.transform.localScale = new Vector3(percentage, healthFill.transform.localScale.y, 0);
    }

    void onFlip() {
        if (!rotator.isFacingRight()) {
            // Turning 180° around y mirrors the bar while the unit faces left.
            transform.localEulerAngles = new Vector3(0, 180, 0);
        } else {
            transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    public virtual void show(bool on) {
        gameObject.SetActive(on);
    }

    void OnDisable() {
        if(rotator != null) {
            rotator.onFlip -= onFlip;
        }
    }
}
