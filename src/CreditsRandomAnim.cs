/*
 * Makes a credits character act at random: a countdown picks a new action every few seconds,
 * either toggling or clearing the Animator's "running" flag or turning the character to face one
 * way or the other.
 */
using UnityEngine;

public class CreditsRandomAnim : MonoBehaviour {

	private float nextRandom;

	// Use this for initialization
	void Awake () {
		nextRandom = Random.Range (1f, 5f);
	}
	
	// Update is called once per frame
	void Update () {
		nextRandom -= Time.deltaTime;
		if (nextRandom < 0) {
			nextRandom = Random.Range (2f, 6f);
			// Integer Random.Range excludes its upper bound, so choice runs from 0 to 5, and 4 or
			// 5 only restarts the countdown.
			int choice = Random.Range (0, 6);
			if (choice == 0) {
				if (GetComponent<Animator> ().GetBool ("running")) {
					GetComponent<Animator> ().SetBool ("running", false);
				} else {
					GetComponent<Animator> ().SetBool ("running", true);
				}
			} else if (choice == 1) {
				transform.localEulerAngles = new Vector3 (0, 180, 0);
			} else if (choice == 2) {
				transform.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (choice == 3) {
				GetComponent<Animator> ().SetBool ("running", false);
			}
		}
	}
}
