/*
 * A hidden trigger zone that Set arms with an action, a physics layer and a one-shot flag; it then
 * runs the action whenever a collider enters.
 */
using System;
using UnityEngine;

public class IngameTrigger : MonoBehaviour {
	private bool triggerOnceOnly;
	private Action action;

	// Use this for initialization
	void Awake () {
		gameObject.SetActive(false);
	}
	
	public void Set(Action a, bool once, GameLayers layer = GameLayers.EnemyBullet) {
		action = a;
		triggerOnceOnly = once;
		gameObject.layer = (int)layer;

		gameObject.SetActive(true);
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (action == null) {
			return;
		}

		// Deactivating before invoking keeps a one-shot trigger off even if the action throws.
		if (triggerOnceOnly) {
			gameObject.SetActive(false);
		}

		action.Invoke();
	}
}
