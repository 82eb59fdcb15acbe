/*
 * Runs the modal container-opening screen. Start pauses scaled time, zooms the camera, spawns the
 * capsule visual and settles the drop before any tap. A coroutine waits for two taps on any tap
 * button and forwards them to the capsule, which calls back into Shake, Pulse and OnOpened to show
 * the cards. The capsule id and the rolled contents are persisted first, and Close restores the
 * camera, time scale and back button before destroying the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContainerOpenedController : MonoBehaviour {

	public const string CRASHED_CONTAINER_CONTENT_KEY = "ctijaj8l";

	[SerializeField] private Button[] tapButtons;
	[SerializeField] private Text tooltip;
	[SerializeField] private Animator containerAnimator;
	[SerializeField] private Animator shakeAnimator;
	[SerializeField] private Transform containerSpawnPlace;

	private bool tap;
	private CapsuleVisualizationController capsule;
	private List<CapsuleFinalDrop> generatedDrop;
	private float originalCameraSize;
	private float originalTimeScale;

	private void Start () {
		if (SceneNavigator.Instance != null) {
			SceneNavigator.Instance.setBackButtonLocked (true);
		}
		// Stored before the drop is rolled, so the capsule id is recorded even if the opening
		// never finishes.
		StartCrashProtection();
		originalTimeScale = Time.timeScale;
		// Timescale 0 freezes scaled time, so every wait in the sequence uses realtime.
		Time.timeScale = 0F;
		originalCameraSize = Camera.main.orthographicSize;
		Camera.main.orthographicSize = 5F;

		for (int i = 0; i < tapButtons.Length; i++) {
			tapButtons[i].onClick.AddListener (OnTapped);
		}
		var capsuleType = Singleton<ContainersManager>.Instance.CurrentContainerType;
		GameObject go = Instantiate (capsuleType.Prefab, containerSpawnPlace, false);
		capsule = go.GetComponent<CapsuleVisualizationController> ();
		capsule.Set (this, capsuleType);
		GenerateCards();
		Singleton<GlobalCallbacksManager>.Instance.containerOpened ();
		StartCoroutine (containerOpeningRoutine ());

	}

	private void GenerateCards () {
		// A restored drop is copied and then cleared so it is replayed only once; otherwise a
		// fresh roll is made.
		var fromRestoration = Singleton<ContainersManager>.Instance.RestoredDrop != null ? new List<CapsuleFinalDrop>(Singleton<ContainersManager>.Instance.RestoredDrop) : null;
		if (fromRestoration != null) {
			Singleton<ContainersManager>.Instance.ResetRestoredDrop();
		}
		var res = fromRestoration ?? Singleton<ContainersManager>.Instance.CurrentContainerType.openCapsule();
		
		// Saved as JSON under the fixed key before any card is shown.
		CrashProtectionContent(res);	
		
		generatedDrop = res;
    }

	public void Shake () {
		Pulse (false);
		shakeAnimator.enabled = true;
	}

	public void Pulse (bool b) {
		containerAnimator.enabled = b;
	}

	public void Close () {
		Camera.main.orthographicSize = originalCameraSize;
		Time.timeScale = originalTimeScale;
		if (SceneNavigator.Instance != null) {
			SceneNavigator.Instance.setBackButtonLocked (false);
		}
		Singleton<GlobalCallbacksManager>.Instance.capsuleCardsShown ();
		Singleton<GlobalCallbacksManager>.Instance.containerOpeningEnded ();
		Destroy (this.gameObject);
	}

	private void OnFirstTap () {
		capsule.OnFirstTap ();
	}

	private void OnSecondTap () {
		capsule.OnSecondTap ();
		StartCoroutine (TimedTooltip ());
	}



	private IEnumerator TimedTooltip () {
		// Hides the tooltip for two real seconds before showing the collect prompt.
		ShowTooltip(false);
		tooltip.text = "tap to collect";

		yield return new WaitForSecondsRealtime (2F);
		
		ShowTooltip(true);
	}

	public void OnOpened () {
		CapsuleCards.Instance.ShowCards (generatedDrop);
	}

	private void StartCrashProtection () {
		new PersistedValue(PersistedKey.OPENING_CAPSULE_CRASHED, -1).setValue(Singleton<ContainersManager>.Instance.CurrentContainerType.CapsuleId);
	}

	private void CrashProtectionContent(List<CapsuleFinalDrop> res) {
		string data = NewtonJSON.GetJSONString(res);
		Debug.LogWarning("Crash protection: " + data);
		var persisted = new PersistedProString(CRASHED_CONTAINER_CONTENT_KEY);
		persisted.setValue(data);
	}

	IEnumerator containerOpeningRoutine () {
		tooltip.gameObject.SetActive(false);
		
		yield return new WaitForSecondsRealtime (1F);
		yield return waitForTap ("tap to open");
		OnFirstTap ();
		yield return new WaitForSecondsRealtime (0.5F);
		yield return waitForTap ("tap to open");
		OnSecondTap ();
	}

	IEnumerator waitForTap (string text) {
		if (!tooltip.gameObject.activeSelf) {
			tooltip.gameObject.SetActive(true);
		}
		tooltip.text = text;
		// Cleared here so a tap made during an earlier delay does not count for this wait.
		tap = false;
		while (!tap) {
			// Checked once per frame; yield null still resumes while timeScale is 0.
			yield return null;
		}
	}

	private void OnTapped () {
		tap = true;
	}

	public void ShowTooltip (bool b) {
		tooltip.gameObject.SetActive(b);
	}
}
