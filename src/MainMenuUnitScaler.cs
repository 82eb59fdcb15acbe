/*
 * Stretches the object's x position by the screen's aspect ratio relative to 5:3, and hides the
 * object on screens narrower than 3:2.
 */
using UnityEngine;

public class MainMenuUnitScaler : MonoBehaviour {

	void Start () {
		float ratio = (float)Screen.width / (float)Screen.height;
		ratio = ratio / (5f / 3f);

		transform.position = new Vector3 (transform.position.x * ratio, transform.position.y, transform.position.z);

		// For example 4:3 gives 1.33, below 1.5, so the object is deactivated.
		if ((float)Screen.width / (float)Screen.height < 1.5f) {
			gameObject.SetActive (false);
		}
	}
}
