/*
 * The UI version of the flame turret rails. setBounds turns world bounds into anchored units
 * (times 50) and widens them by railsOffset. FixedUpdate then moves the part at constant speed
 * between the ends, clamping and flipping it at each end, while a wheel part spins without
 * stopping.
 */
using UnityEngine;

public class FlameTurretRailScalingController : MonoBehaviour, IBaseMovement
{
    [SerializeField]
    private RectTransform rails;
    [SerializeField]
    private float railsOffset;
    [SerializeField]
    private float moveSpeed;
    [SerializeField]
    private float rotationSpeed;
    [SerializeField]
    private float movementOffset = 25;
    [SerializeField]
    private RectTransform movingPart;
    [SerializeField]
    private RectTransform rotatingPart;

    private bool movingRight;
    private float min;
    private float max;

    public void setBounds(float minX, float maxX) {
        // For example, maxX 4 and railsOffset 10 give max 210, and with movementOffset 25 the part
        // turns back at 175.
        min = minX * 50 - railsOffset;
        max = maxX * 50 + railsOffset;

        rails.offsetMax = new Vector2(max, rails.offsetMax.y);
        rails.offsetMin = new Vector2(min, rails.offsetMin.y);
    }


    private void FixedUpdate() {
        if (movingRight) {
            movingPart.anchoredPosition = new Vector2(movingPart.anchoredPosition.x + moveSpeed * Time.fixedDeltaTime,
                movingPart.anchoredPosition.y);

            // Overshoot is clamped back to the end before reversing, so each step ends inside the
            // range.
            if (movingPart.anchoredPosition.x > max - movementOffset - railsOffset) {
                movingPart.anchoredPosition = new Vector2(max - railsOffset - movementOffset, movingPart.anchoredPosition.y);

                movingRight = false;

                movingPart.localEulerAngles = new Vector3(0, 180, 0);
            }
        } else {
            movingPart.anchoredPosition = new Vector2(movingPart.anchoredPosition.x - moveSpeed * Time.fixedDeltaTime,
                movingPart.anchoredPosition.y);

            if (movingPart.anchoredPosition.x < min + movementOffset + railsOffset) {
                movingPart.anchoredPosition = new Vector2(min + movementOffset + railsOffset, movingPart.anchoredPosition.y);

                movingRight = true;

                movingPart.localEulerAngles = new Vector3(0, 0, 0);
            }
        }

        // Spins at moveSpeed·rotationSpeed degrees per second, always toward lower z, whatever the
        // travel direction.
        rotatingPart.localEulerAngles = new Vector3(0, 0,
            rotatingPart.localEulerAngles.z - moveSpeed * Time.fixedDeltaTime * rotationSpeed);
    }
}
