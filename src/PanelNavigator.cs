/*
 * Base for overlay panels. Start fires onPanelOpened, locks the scene's back button and binds the
 * top bar to hide. hide, also reached with Escape, hands exit to the transition manager, and exit
 * fires onPanelExited, unlocks the back button and destroys the panel.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public abstract class PanelNavigator : MonoBehaviour {

	public static Action onPanelOpened = null;
	public static Action onPanelExited = null;

	[SerializeField] protected TopBarController topBar;

	protected virtual void Start()
	{
		if (onPanelOpened != null) {
			onPanelOpened ();
		}

		// While this lock holds, the scene's own Escape handling skips GoBack, so Escape closes
		// only this panel.
		SceneNavigator.Instance.setBackButtonLocked (true);
		topBar.initialise (hide);
	}


	protected virtual void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			hide ();
		}
	}

	public virtual void hide(){
		Singleton<SceneTransitionManager> .Instance.goToScene (-1, exit);
	}

	protected virtual void exit(){
		
		if (onPanelExited != null) {
			onPanelExited ();
		}

		SceneNavigator.Instance.setBackButtonLocked (false);
		Destroy (gameObject);
	}
}
