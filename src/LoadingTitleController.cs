/*
 * Animates a loading title by adding zero to three dots on a second line, each stage lasting half
 * a second.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingTitleController : MonoBehaviour {

	public string title;

	private float time;
	private float interval = 0.5f;

	void Update () {
		// Unscaled time keeps the dots moving while Time.timeScale is 0.
		time += Time.unscaledDeltaTime;
		if (time < interval) {
			GetComponent<Text> ().text = title + "\n";
		} else if (time < interval*2) {
			GetComponent<Text> ().text = title + "\n.";
		} else if (time < interval*3) {
			GetComponent<Text> ().text = title + "\n..";
		} else if (time <  interval*4) {
			GetComponent<Text> ().text = title + "\n...";
		} else {
			// At 2 seconds the counter restarts, and that frame leaves the text unchanged.
			time = 0;
		}
	}
}
