/*
 * A button runs the action given to Set and then hides its object; clicks before Set do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TapToContinue : MonoBehaviour {

	[SerializeField] private Button button;

	private bool setup;
	private Action action;

	public void Set (Action a) {
		action = a;
		setup = true;
	}
	
	void OnClick () {
		if (setup && action != null) {
			action.Invoke();
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clicks only register once Start has attached the listener.
	/// </summary>
	void Start() {
		button.onClick.AddListener(OnClick);
	}
}
