/*
 * Launches the object upward at Start by setting vertical velocity and keeping horizontal
 * velocity.
 */
using UnityEngine;

public class PlayerInitialJumpController : MonoBehaviour {
    [SerializeField] private float speed;

	void Start () {
        GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, speed);
    }
}
