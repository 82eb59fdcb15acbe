/*
 * Keeps a repeating ground piece near the camera by shifting it deltaX along x whenever it drifts
 * more than deltaX from the camera, at most once per fixed step.
 */
using UnityEngine;

public class SandboxGroundController : MonoBehaviour {
	[SerializeField]
	private float deltaX;

	void FixedUpdate () {
		if (transform.position.x > CameraController.instance.gameObject.transform.position.x + deltaX)
		{
			// The two-argument Vector3 constructor sets z to zero.
			transform.position = new Vector3(
				transform.position.x - deltaX,
				transform.position.y);
		}else
		if (transform.position.x < CameraController.instance.gameObject.transform.position.x - deltaX)
		{
			transform.position = new Vector3(
				transform.position.x + deltaX,
				transform.position.y);
		}
	}
}
