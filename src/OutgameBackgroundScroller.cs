/*
 * Moves this object horizontally in proportion to the target's x position, scaled by speed over
 * 1280.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutgameBackgroundScroller : MonoBehaviour {

    public float speed;
    public RectTransform target;

    void LateUpdate() {
        transform.position = new Vector3(speed * target.position.x / 1280f, transform.position.y, 0);
    }
}
