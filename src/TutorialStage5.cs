/*
 * Leads the player to start unlocking a capsule in the base. Shown capsules set the element to
 * force. Each base opening either ends the stage when no capsule was recorded, or forces that
 * capsule with scrolling disabled. Showing the capsule detail with speedup ends the stage;
 * otherwise the detail element is forced and a one-shot detail-hidden handler repeats the
 * base-opening logic, as does an unlock at price 0.
 */
using System;
using UnityEngine;

public class TutorialStage5 : TutorialStage
{
	/// <summary>
	/// Stays null until a capsule is shown; OnBaseOpened ends the stage while it is still null.
	/// </summary>
	private TutorialElement capsule;

	public override void Activate()
	{
		base.Activate();
		UnityEngine.Debug.Log("Activating stage 5 (base capsule)");
		Singleton<GlobalCallbacksManager>.Instance.onBaseOpened -= new Action(this.OnBaseOpened);
		Singleton<GlobalCallbacksManager>.Instance.onBaseOpened += new Action(this.OnBaseOpened);
		Singleton<GlobalCallbacksManager>.Instance.onBaseCapsuleShown -= new Action<int, GameObject>(this.OnBaseCapsuleShown);
		Singleton<GlobalCallbacksManager>.Instance.onBaseCapsuleShown += new Action<int, GameObject>(this.OnBaseCapsuleShown);
		Singleton<GlobalCallbacksManager>.Instance.onBaseCapsuleDetailShown -= new Action<bool, GameObject>(this.OnBaseCapsuleDetailShown);
		Singleton<GlobalCallbacksManager>.Instance.onBaseCapsuleDetailShown += new Action<bool, GameObject>(this.OnBaseCapsuleDetailShown);
		Singleton<GlobalCallbacksManager>.Instance.onBaseCapsuleUnlock -= new Action<int>(this.OnBaseCapsuleUnlock);
		Singleton<GlobalCallbacksManager>.Instance.onBaseCapsuleUnlock += new Action<int>(this.OnBaseCapsuleUnlock);
	}

	public override void Deactivate()
	{
		base.Deactivate();
		Singleton<GlobalCallbacksManager>.Instance.onBaseOpened -= new Action(this.OnBaseOpened);
		Singleton<GlobalCallbacksManager>.Instance.onBaseCapsuleShown -= new Action<int, GameObject>(this.OnBaseCapsuleShown);
		Singleton<GlobalCallbacksManager>.Instance.onBaseCapsuleDetailShown -= new Action<bool, GameObject>(this.OnBaseCapsuleDetailShown);
		// Also removes the detail-hidden handler, which only OnBaseCapsuleDetailShown adds.
		Singleton<GlobalCallbacksManager>.Instance.onBaseCapsuleDetailHidden -= new Action(this.OnBaseCapsuleDetailHidden);
		Singleton<GlobalCallbacksManager>.Instance.onBaseCapsuleUnlock -= new Action<int>(this.OnBaseCapsuleUnlock);
	}

	private void OnBaseCapsuleShown(int slotId, GameObject c)
	{
		// The first capsule shown is kept unless a later one's slot is OPENING, which replaces it.
		if (this.capsule == null || Singleton<CapsuleOpeningManager>.Instance.getSlotState(slotId) == CapsuleSlotState.OPENING)
		{
			this.capsule = c.GetComponent<TutorialElement>();
		}
	}

	private void OnBaseOpened()
	{
		if (this.capsule == null)
		{
			// Ending path: releases the forced element, re-enables scrolling, unsubscribes and
			// advances TutorialStage.
			this.Release();
			BaseDetailNavigator.instance.disableScrolling(false);
			this.Deactivate();
			Singleton<UserProgressManager>.Instance.TutorialStage++;
		}
		else
		{
			// The toast is skipped while a capsule is already opening, but the capsule is still
			// forced.
			if (!Singleton<CapsuleOpeningManager>.Instance.isOpeningCapsule())
			{
				ToastMessageManager.showMessage("you looted a capsule, start unlocking it.", null, 3f);
			}
			TutorialManager.Instance.StartForce(this.capsule, null, 1f);
			BaseDetailNavigator.instance.disableScrolling(true);
		}
	}

	private void OnBaseCapsuleDetailShown(bool speedup, GameObject c)
	{
		if (speedup)
		{
			TutorialArrow.Instance.Hide();
			this.Release();
			BaseDetailNavigator.instance.disableScrolling(false);
			this.Deactivate();
			Singleton<UserProgressManager>.Instance.TutorialStage++;
		}
		else
		{
			TutorialManager.Instance.StartForce(c.GetComponent<TutorialElement>(), null, 1f);
			// Removing before adding keeps a single subscription when the detail is shown
			// repeatedly.
			Singleton<GlobalCallbacksManager>.Instance.onBaseCapsuleDetailHidden -= new Action(this.OnBaseCapsuleDetailHidden);
			Singleton<GlobalCallbacksManager>.Instance.onBaseCapsuleDetailHidden += new Action(this.OnBaseCapsuleDetailHidden);
		}
	}

	private void OnBaseCapsuleDetailHidden()
	{
		// Unsubscribes itself first so that it runs once per shown detail, then repeats the
		// base-opening check.
		Singleton<GlobalCallbacksManager>.Instance.onBaseCapsuleDetailHidden -= new Action(this.OnBaseCapsuleDetailHidden);
		this.OnBaseOpened();
	}

	private void OnBaseCapsuleUnlock(int price)
	{
		// Only an unlock with a price of 0 reruns OnBaseOpened; other prices are ignored.
		if (price == 0)
		{
			this.OnBaseOpened();
		}
	}
}
