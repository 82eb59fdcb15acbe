/*
 * Bobs the object vertically between its starting height and moveRange above it. The motion is
 * computed from round time, not from accumulated frame deltas, using the curve to shape each leg.
 */
using UnityEngine;

public class DroneEquipmentMovement : MonoBehaviour, Dieable
{
    [SerializeField]
    private AnimationCurve movementCurve;
    [SerializeField]
    private float moveDuration;
    [SerializeField]
    private float moveRange;

    private float startPos;
    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.position.y;
    }

    void FixedUpdate() {
        float currentRoundTime = GameTimeController.instance.getCurrentRoundTime();

        currentRoundTime %= moveDuration;

        // Even periods rise and odd periods fall. For example, moveDuration 2 at round time 3 is
        // period 1, so the object descends at the curve value for 0.5.
        if ((int)(GameTimeController.instance.getCurrentRoundTime() / moveDuration) % 2 == 0) {
            transform.position = new Vector3(transform.position.x, 
                Mathf.Lerp(startPos, startPos + moveRange, movementCurve.Evaluate(currentRoundTime / moveDuration)));
        } else {
            transform.position = new Vector3(transform.position.x,
                Mathf.Lerp(startPos + moveRange, startPos, movementCurve.Evaluate(currentRoundTime / moveDuration)));
        }
        
    }


    public void onDie(bool showAnimation = true) {
        this.enabled = false;
    }

    public void onDieFinal() {

    }
}
