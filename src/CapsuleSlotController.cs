/*
 * Drives one capsule slot in the UI, keyed by slotId, against the shared CapsuleOpeningManager.
 * Start reads the slot state, sets the matching animator flag and shows the stored capsule's
 * preview and short name; an opening slot also runs a countdown. Taps are routed by state to the
 * detail dialog or straight to opening, and every manager state change rebuilds the slot through
 * resetSlot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CapsuleSlotController : MonoBehaviour {
	[SerializeField] private int slotId;
	[SerializeField] private RectTransform capsuleContainer;
	[SerializeField] private GameObject unlockTip;
	[SerializeField] private CapsuleDetailDialogController capsuleDetail;
	[SerializeField] private Text timeText;
	[SerializeField] private Text capsuleName;
	private GameObject capsulePreview;
	private Animator animator;

	void Start () {
		animator = GetComponent<Animator> ();
		unlockTip.SetActive (false);

		// EMPTY has no case here, so an empty slot shows neither preview nor tip; the unlock tip
		// appears on an idle slot only while no other capsule is opening.
		switch (Singleton<CapsuleOpeningManager>.Instance.getSlotState (slotId)) {
			case CapsuleSlotState.IDLE:
				animator.SetBool ("idle", true);
				displayCapsule ();
				if (!Singleton<CapsuleOpeningManager>.Instance.isOpeningCapsule ()) {
					unlockTip.SetActive (true);
				}
				break;
			case CapsuleSlotState.OPENING:
				animator.SetBool ("opening", true);
				displayCapsule ();
				StartCoroutine (displayUnlockTimer ());
				break;
			case CapsuleSlotState.OPENED:
				animator.SetBool ("opened", true);
				displayCapsule ();
				break;
		}
	}

	private void displayCapsule () {
		CapsuleType capsule = Singleton<CapsuleOpeningManager>.Instance.getStoredCapsule (slotId);
		Singleton<GlobalCallbacksManager>.Instance.baseCapsuleShown (slotId, this.gameObject);
		capsulePreview = Instantiate (capsule.PreviewPrefab, capsuleContainer, false);
		capsuleName.text = capsule.CapsuleNameShort;
		capsuleName.color = capsule.TextColor;
	}

	private IEnumerator displayUnlockTimer () {
		System.TimeSpan time = Singleton<CapsuleOpeningManager>.Instance.getTimespanToOpen ();
		// Counts down locally, one second per wait, instead of re-reading the manager; 1 h 5 min 3
		// s shows as 1:05:03, and hours are not wrapped at 24. WaitForSeconds uses scaled time.
		while (time.TotalSeconds >= 0) {
			timeText.text = ((int) time.TotalHours) + ":" + (time.Minutes < 10 ? "0" : string.Empty) + time.Minutes + ":" + (time.Seconds < 10 ? "0" : string.Empty) + time.Seconds;
			yield return new WaitForSeconds (1F);
			time = time.Subtract (new System.TimeSpan (0, 0, 1));
		}
		// Once the countdown has passed zero, polls the manager every half second until resetSlot
		// stops the coroutine.
		while (true) {
			Singleton<CapsuleOpeningManager>.Instance.checkForCapsuleUnlocked();
			yield return new WaitForSeconds(0.5f);
		}
	}

	private void unlockConfirmed (bool faster) {
		Singleton<CapsuleOpeningManager>.Instance.setOpeningSlot (slotId, faster);
	}

	private void open () {
		Singleton<CapsuleOpeningManager>.Instance.setCapsuleUnlockedAndOpened ();
	}

	public void resetSlot () {
		if (capsulePreview != null) {
			Destroy (capsulePreview);
		}
		// Toggling active fires OnDisable then OnEnable, dropping and re-adding the OnStateChanged
		// subscription before Start rebuilds the slot.
		gameObject.SetActive (false);
		gameObject.SetActive (true);
		StopAllCoroutines ();
		Start ();
	}

	public void clicked () {
		switch (Singleton<CapsuleOpeningManager>.Instance.getSlotState (slotId)) {
			case CapsuleSlotState.EMPTY:
				// No functionality
				break;
			case CapsuleSlotState.IDLE:
				if (!Singleton<CapsuleOpeningManager>.Instance.isOpeningCapsule ()) {
					capsuleDetail.showUnlock(Singleton<CapsuleOpeningManager>.Instance.getStoredCapsule (slotId), unlockConfirmed, 0);
				}
				break;
			case CapsuleSlotState.OPENING:
                capsuleDetail.showUnlock(Singleton<CapsuleOpeningManager>.Instance.getStoredCapsule (slotId), (bool fasten) => {
					if (!fasten) {
						open();
					} else {
						fastenOpenning();
					}
				}, (int)(Singleton<CapsuleOpeningManager>.Instance.getTimespanToOpen().TotalMinutes / 8) + 1);
				break;
			case CapsuleSlotState.OPENED:
				open ();
				break;
		}
	}

	private void fastenOpenning () {
	}

	void OnEnable () {
	CapsuleOpeningManager.OnStateChanged += resetSlot;
	}

	void OnDisable () {
	CapsuleOpeningManager.OnStateChanged -= resetSlot;
	}
}
