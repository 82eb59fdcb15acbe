/*
 * Flies a coin from a start point to the coin counter's world position. It then fires the finish
 * callback, grows the counter icon and destroys itself.
 */
using System;
using UnityEngine;

/// <summary>
/// Controlls coin drop animation.
/// </summary>
public class DroppedCoinController : MonoBehaviour {

    public event Action onFinished;
    
    private bool collecting = false;

    private Vector3 startPosition;
    private float moveTime;
    private float totalTime = 0;
    
    public void initialise(Action onFinished, Transform start) {
        this.onFinished = onFinished;
        // Moves the parent and the coin together, so the prefab root also sits at the start point.
        transform.parent.position = start.transform.position;
        transform.position = start.transform.position;
    }

    void Start () {
        startPosition = transform.position;
        totalTime = Mathf.Abs(startPosition.x - CoinImageManager.instance.getWorldPos().x);
        // Duration grows with the square root of the horizontal distance. A distance of 4 units
        // gives sqrt(4)/10 + 0.2 = 0.4 seconds; a distance of 0 gives 0.2.
        totalTime = Mathf.Sqrt(totalTime) / 10 + 0.2f;
        collecting = true;
    }

    void FixedUpdate() {
        if (!collecting) {
            return;
        }
        // The target is re-read each step, so the coin follows a moving counter. Lerp clamps at 1,
        // and z becomes 0.
        Vector3 fixedTargetPos = CoinImageManager.instance.getWorldPos();
        moveTime += Time.fixedDeltaTime;
        transform.position = new Vector3( Mathf.Lerp(startPosition.x, fixedTargetPos.x, moveTime / totalTime), Mathf.Lerp(startPosition.y, fixedTargetPos.y, moveTime / totalTime));
        if (moveTime > totalTime) {
            onFinished();
            CoinImageManager.instance.Grow();
            Destroy(gameObject);
        }
    }
}
