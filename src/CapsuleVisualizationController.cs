/*
 * Plays the two-tap opening animation of a capsule on top of CapsuleSimple's styling, reporting
 * back to the ContainerOpenedController that spawned it. The first tap cracks the capsule and
 * makes the container shake, then pulse; the second hides the shell, fires the energy blast and
 * finally calls OnOpened so the cards are shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CapsuleVisualizationController : CapsuleSimple {
	[SerializeField] private GameObject stage1;
	[SerializeField] private Animator shardAnimator;
	[SerializeField] private GameObject stage2;
	[SerializeField] private GameObject capsule;
	[SerializeField] private Animator capsulePassiveParticles;
	[SerializeField] private GameObject laser;
	[SerializeField] private ParticleSystem stage1ShardedParticles;
	[SerializeField] private ParticleSystem stage2Glow;
	[SerializeField] private ParticleSystem energyBlast;
	[SerializeField] private ParticleSystem energyBlastOverlay;
	[SerializeField] private Image topClosureImage;
	[SerializeField] private Image botClosureImage;

	private ContainerOpenedController controller;
	
	/// <summary>
	/// This overload must be used so controller is set before any tap coroutine calls Shake, Pulse
	/// or OnOpened.
	/// </summary>
	public void Set (ContainerOpenedController cont, CapsuleType type) {
		this.controller = cont;
		Set (type);
	}

	public override void Set (CapsuleType type) {
		base.Set (type);
		topClosureImage.sprite = type.TopClosure;
		botClosureImage.sprite = type.BotClosure;
	}

	/// <summary>
	/// Runs from base.Set through the virtual call, adding the stage particle colours.
	/// </summary>
	protected override void SetColor () {
		base.SetColor ();
		stage1ShardedParticles.startColor = capsuleType.EnergyBlastColor;
		stage2Glow.startColor = capsuleType.GlowColor;
		energyBlast.startColor = capsuleType.EnergyBlastColor;
		energyBlastOverlay.startColor = capsuleType.EnergyOverlayBlastColor;
	}

	public virtual void OnFirstTap () {
		StartCoroutine (FirstTap ());
	}

    protected virtual void firstTapSound() => Singleton<mSfxManager>.Instance.playClip(mSfxClip.GLASSCRACK, 0.9f);

	IEnumerator FirstTap () {
		stage1.SetActive (true);
		controller.Shake ();

		firstTapSound();
		capsule.SetActive (false);
		shardAnimator.gameObject.SetActive (true);

		// Realtime waits are needed because the container screen sets Time.timeScale to 0.
		yield return new WaitForSecondsRealtime (1F);
		controller.Pulse (true);
	}

    protected virtual void secondTapSound() => Singleton<mSfxManager>.Instance.playClip(mSfxClip.ENERGY_WOOSH, 0.5f);

	IEnumerator SecondTap () {
		secondTapSound();

		backgroundImage.enabled = false;
		controller.Pulse (false);
		stage2.SetActive (true);
		shardAnimator.enabled = true;
		capsulePassiveParticles.enabled = true;
		laser.SetActive (false);

		// The blast starts 0.5 s in, stage one and the passive particles go 0.2 s later, and
		// OnOpened follows after another 0.5 s, 1.2 s in all.
		yield return new WaitForSecondsRealtime (0.5F);
		energyBlast.gameObject.SetActive(true);
		yield return new WaitForSecondsRealtime (0.2F);

		stage1.SetActive (false);
		capsulePassiveParticles.gameObject.SetActive (false);
		
		yield return new WaitForSecondsRealtime (0.5F);
		controller.OnOpened ();
	}

	public virtual void OnSecondTap () {
		StartCoroutine (SecondTap ());
	}

	public void OnThirdTap () {
	}
}
