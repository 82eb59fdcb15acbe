/*
 * Plays the beep sound effect at 0.2 volume through the shared sound manager.
 */
using UnityEngine;

public class InventorController : MonoBehaviour {

	public void performBeep() {
		Singleton<mSfxManager>.Instance.playClip(mSfxClip.BEEP, 0.2f);
	}
}
