/*
 * Plays a quiet tick sound whenever performBeep is invoked.
 */
using UnityEngine;

public class ProgressScalingBarController : MonoBehaviour {
	public void performBeep() {
		Singleton<mSfxManager>.Instance.playClip(mSfxClip.TICK, 0.025f);
	}
}
