/*
 * Declares a component whose only member is an empty public constructor.
 */
using UnityEngine;

public class KeyboardInputController : MonoBehaviour {

	public KeyboardInputController() {
	}
}
