/*
 * Adapts the tap sequence for a capsule that first plays its own opening animation: each tap only
 * drives capsuleOpeningAnimator, while OnOpen and OnOpenFinal start the inherited first- and
 * second-tap routines later. Set fills the locked top sprites before the base styling.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedCapsuleVisualizationController : CapsuleVisualizationController {
	[SerializeField] private Animator capsuleOpeningAnimator;
	[SerializeField] private Animator rareCapsuleShardAnimator;
	[SerializeField] private Image topPartImage;
	[SerializeField] private Image topPartImage2;
	
	protected override void firstTapSound() => Singleton<mSfxManager>.Instance.playClip(mSfxClip.CAPSULE_OPEN, 0.8f);

	protected override void secondTapSound() {
		Singleton<mSfxManager>.Instance.playClip(mSfxClip.GLASSCRACK2, 0.5f);
		Singleton<mSfxManager>.Instance.playClip(mSfxClip.ENERGY_WOOSH2, 0.5f);
	}

	public override void OnFirstTap () {
		capsuleOpeningAnimator.enabled = true;
	}

	public override void Set (CapsuleType type) {
		topPartImage.sprite = type.LockedCapsuleTopPart;
		topPartImage2.sprite = type.LockedCapsuleTopPart2;
		base.Set (type);
	}

	public void OnOpen () {
		base.OnFirstTap ();
	}

	/// <summary>
	/// FullOpen advances the animator; the shell-break routine waits for OnOpenFinal.
	/// </summary>
	public override void OnSecondTap () {
		capsuleOpeningAnimator.SetBool ("FullOpen", true);
	}

	public void OnOpenFinal () {
		base.OnSecondTap ();

		rareCapsuleShardAnimator.enabled = true;
	}
}
