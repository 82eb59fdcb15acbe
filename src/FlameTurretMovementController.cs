/*
 * Slides a flame turret's movable part back and forth along rails between bounds given by
 * setBounds. Like the drone bobbing, the motion comes from round time in alternating periods. The
 * part faces its direction of travel, the health bar trails one unit behind it, and the collider
 * offset follows the part so hits land where it is drawn. Until setBounds is called both bounds
 * are 0.
 */
using UnityEngine;

public class FlameTurretMovementController : MonoBehaviour, Dieable, IBaseMovement
{

    [SerializeField]
    private SpriteRenderer rails;
    [SerializeField]
    private SpriteRenderer railsBottom;
    [SerializeField]
    private Transform movablePart;
    [SerializeField]
    private Transform healthBar;
    [SerializeField]
    private float scalingModifier;
    [SerializeField]
    private AnimationCurve movementCurve;
    [SerializeField]
    private float moveDuration;
    [SerializeField]
    private float movementOffset;

    private float minX, maxX;
    private Collider2D hitbox;
    private float startPos;
    // Start is called before the first frame update
    void Start()
    {
        hitbox = GetComponent<Collider2D>();
        startPos = movablePart.position.x;
    }

    public void setBounds(float minX, float maxX) {
        this.minX = minX;
        this.maxX = maxX;

        // Rails take the span times scalingModifier, the bottom strip is one unit wider, and both
        // are centred on the midpoint; bounds -2 and 4 with modifier 1 give width 6 centred at x
        // 1.
        rails.size = new Vector2((scalingModifier) * (maxX - minX), rails.size.y);
        railsBottom.size = new Vector2((scalingModifier) * (maxX - minX) + 1, railsBottom.size.y);
        rails.transform.position = new Vector3(Mathf.Lerp(minX, maxX, .5f), rails.transform.position.y);
    }

    void FixedUpdate()
    {
        float currentRoundTime = GameTimeController.instance.getCurrentRoundTime();

        currentRoundTime %= moveDuration;

        // Even periods travel toward maxX and odd periods back, each kept movementOffset inside
        // the bounds.
        if ((int)(GameTimeController.instance.getCurrentRoundTime() / moveDuration) % 2 == 0) {
            movablePart.position = new Vector3(
                Mathf.Lerp(minX + movementOffset, maxX - movementOffset, movementCurve.Evaluate(currentRoundTime / moveDuration))
                , transform.position.y);
            setRotation(true);
            healthBar.position = new Vector3(movablePart.position.x - 1, healthBar.position.y, 0);
        } else {
            movablePart.position = new Vector3(
                Mathf.Lerp(maxX - movementOffset, minX + movementOffset, movementCurve.Evaluate(currentRoundTime / moveDuration))
                , transform.position.y);
            setRotation(false);
            healthBar.position = new Vector3(movablePart.position.x + 1, healthBar.position.y, 0);
        }

        // Offset is measured from the part's x at Start, so a part 3 units right of its start
        // moves the hitbox 3 units right.
        hitbox.offset = new Vector2(movablePart.position.x - startPos, hitbox.offset.y);
    }

    /// <summary>
    /// Sets y to 180 when moving right and 0 when moving left, writing the angles only when they
    /// differ.
    /// </summary>
    private void setRotation(bool right) {
        if (right) {
            if (movablePart.localEulerAngles.y != 180) {
                movablePart.localEulerAngles = new Vector3(0, 180, 0);
            }
        }

        if (!right) {
            if (movablePart.localEulerAngles.y != 0) {
                movablePart.localEulerAngles = new Vector3(0, 0, 0);
            }
        }
    }


    public void onDie(bool showAnimation = true) {
        this.enabled = false;
    }

    public void onDieFinal() {

    }
}
