/*
 * Drives a scripted walk-through of the base screen. Each time the base opens, OnBaseOpened starts
 * the coroutine for the current baseProgress step and then advances the step, stopping at Forcing
 * so that later openings repeat the equipment prompt. Slot objects reported through
 * onBaseSlotInitialized are collected in baseSlots and looked up by ID to highlight or force them,
 * and the list is emptied when the main menu opens. Card and detail callbacks force the player
 * through picking a unit and an equipment item. The deployment after the first one ends the stage
 * by unsubscribing, advancing TutorialStage and forcing the fight button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialStage3 : TutorialStage {
	/// <summary>
	/// Steps of the walk-through in the order OnBaseOpened runs them. The increment there relies on
	/// this declaration order, so a new step must sit where it should run and Forcing must stay
	/// last.
	/// </summary>
	private enum BaseProgress {
		First,
		Army,
		Equipment,
		Forcing
	}

	private TutorialStage3.BaseProgress baseProgress;

	/// <summary>
	/// False until the first deployment reaches OnBaseSlotContentDeployed, which only scrolls; the
	/// next deployment completes the stage.
	/// </summary>
	private bool aiDeployed;

	/// <summary>
	/// Card element saved by OnShowBaseUnitCard so that ForceUnit can force it after its frame
	/// wait.
	/// </summary>
	private TutorialElement forcedArmyUnit;

	private bool disconnected;

	/// <summary>
	/// Filled as slots report in and searched by ID or type. It is replaced with an empty list when
	/// the main menu opens, so slots from an earlier base view are not reused.
	/// </summary>
	private List<SlotGO> baseSlots = new List<SlotGO>();

	public override void Activate()
	{
		base.Activate();
		UnityEngine.Debug.Log("Activating stage 3 (multi Base)");
		// Each handler is removed before it is added, so calling Activate more than once never
		// subscribes it twice. Removing a delegate that is not subscribed does nothing.
		Singleton<GlobalCallbacksManager>.Instance.onBaseOpened -= new Action(this.OnBaseOpened);
		Singleton<GlobalCallbacksManager>.Instance.onBaseOpened += new Action(this.OnBaseOpened);
		Singleton<GlobalCallbacksManager>.Instance.onBaseSlotInitialized -= new Action<SlotGO>(this.OnBaseSlotInitialized);
		Singleton<GlobalCallbacksManager>.Instance.onBaseSlotInitialized += new Action<SlotGO>(this.OnBaseSlotInitialized);
		Singleton<GlobalCallbacksManager>.Instance.onShowBaseUnitCard -= new Action<PlayerUnit, GameObject>(this.OnShowBaseUnitCard);
		Singleton<GlobalCallbacksManager>.Instance.onShowBaseUnitCard += new Action<PlayerUnit, GameObject>(this.OnShowBaseUnitCard);
		Singleton<GlobalCallbacksManager>.Instance.onShowBaseEquipmentCard -= new Action<BaseEquipmentUnit, GameObject>(this.OnShowBaseEquipmentCard);
		Singleton<GlobalCallbacksManager>.Instance.onShowBaseEquipmentCard += new Action<BaseEquipmentUnit, GameObject>(this.OnShowBaseEquipmentCard);
		Singleton<GlobalCallbacksManager>.Instance.onBaseSlotContentDetailShown -= new Action<GameObject>(this.OnBaseSlotContentDetailShown);
		Singleton<GlobalCallbacksManager>.Instance.onBaseSlotContentDetailShown += new Action<GameObject>(this.OnBaseSlotContentDetailShown);
		Singleton<GlobalCallbacksManager>.Instance.onBaseSlotContentDeployed -= new Action<IUnit>(this.OnBaseSlotContentDeployed);
		Singleton<GlobalCallbacksManager>.Instance.onBaseSlotContentDeployed += new Action<IUnit>(this.OnBaseSlotContentDeployed);
		Singleton<GlobalCallbacksManager>.Instance.onMainMenuOpened -= new Action<GameObject, GameObject>(this.mainMenuOpened);
		Singleton<GlobalCallbacksManager>.Instance.onMainMenuOpened += new Action<GameObject, GameObject>(this.mainMenuOpened);
		// Cards are added only while the unit's level is below 1, so repeated activation does not
		// keep granting cards.
		if (Singleton<UserProgressManager>.Instance.getUnitLevel(201) < 1)
		{
			Singleton<UserProgressManager>.Instance.addUnitCards(201, 1);
		}
	}

	public override void Deactivate()
	{
		base.Deactivate();
		Singleton<GlobalCallbacksManager>.Instance.onBaseOpened -= new Action(this.OnBaseOpened);
		Singleton<GlobalCallbacksManager>.Instance.onBaseSlotInitialized -= new Action<SlotGO>(this.OnBaseSlotInitialized);
		Singleton<GlobalCallbacksManager>.Instance.onShowBaseUnitCard -= new Action<PlayerUnit, GameObject>(this.OnShowBaseUnitCard);
		Singleton<GlobalCallbacksManager>.Instance.onShowBaseEquipmentCard -= new Action<BaseEquipmentUnit, GameObject>(this.OnShowBaseEquipmentCard);
		Singleton<GlobalCallbacksManager>.Instance.onBaseSlotContentDetailShown -= new Action<GameObject>(this.OnBaseSlotContentDetailShown);
		Singleton<GlobalCallbacksManager>.Instance.onBaseSlotContentDeployed -= new Action<IUnit>(this.OnBaseSlotContentDeployed);
		Singleton<GlobalCallbacksManager>.Instance.onMainMenuOpened -= new Action<GameObject, GameObject>(this.mainMenuOpened);
	}

	private void OnBaseSlotInitialized(SlotGO slotGO)
	{
		this.baseSlots.Add(slotGO);
	}

	private void OnBaseOpened()
	{
		// Runs the current step first and only then advances. For example, the third opening runs
		// EquipmentInstructions and moves progress to Forcing, after which every opening reruns
		// EquipmentForceInstructions.
		switch (this.baseProgress)
		{
		case TutorialStage3.BaseProgress.First:
			base.StartCoroutine(this.BaseInstructions());
			break;
		case TutorialStage3.BaseProgress.Army:
			base.StartCoroutine(this.ArmyInstructions());
			break;
		case TutorialStage3.BaseProgress.Equipment:
			base.StartCoroutine(this.EquipmentInstructions());
			break;
		case TutorialStage3.BaseProgress.Forcing:
			base.StartCoroutine(this.EquipmentForceInstructions());
			break;
		}
		if (this.baseProgress < TutorialStage3.BaseProgress.Forcing)
		{
			this.baseProgress++;
		}
	}

	private IEnumerator BaseInstructions()
	{
		ToastMessageManager.showMessage("This is your base.", null, 0f);
		// getSlot throws when no slot with ID 2 is in baseSlots, so the slots must have been
		// reported before the base opens.
		TutorialManager.Instance.StartForce(this.getSlot(2).GetComponent<TutorialElement>(), null, 18f);
		yield return new WaitForSeconds(3f);
		// After the three-second wait the view is scrolled to a fixed position and scrolling is
		// disabled for the following steps.
		BaseDetailNavigator.getInstance().scrollTo(0.52f);
		BaseDetailNavigator.getInstance().disableScrolling(true);
		yield break;
	}

	private IEnumerator ArmyInstructions()
	{
		yield return new WaitForSeconds(0.5f);
		ToastMessageManager.showMessage("These are your army slots.", null, 2f);
		yield return new WaitForSeconds(1f);
		// Highlights every slot whose Equipment flag is false for four seconds, then clears all
		// highlights before scrolling on.
		this.HighlightSlotType(false);
		yield return new WaitForSeconds(4f);
		this.ResetHighlight();
		BaseDetailNavigator.getInstance().scrollTo(0.62f);
		yield break;
	}

	private IEnumerator EquipmentInstructions()
	{
		yield return new WaitForSeconds(0.5f);
		ToastMessageManager.showMessage("And these are your equipment slots.", null, 2f);
		yield return new WaitForSeconds(1f);
		this.HighlightSlotType(true);
		yield return new WaitForSeconds(4f);
		this.ResetHighlight();
		// Continues into the deploy prompt inside the same coroutine, so one StopAllCoroutines
		// call cancels both.
		yield return this.DeployUnitInstructions();
		yield break;
	}

	private IEnumerator DeployUnitInstructions()
	{
		yield return new WaitForSeconds(0.5f);
		ToastMessageManager.showMessage("Now, deploy a unit to protect your base.", null, 2f);
		yield return new WaitForSeconds(3f);
		this.HighlightSlot(2);
		yield return new WaitForSeconds(2f);
		yield break;
	}

	private void mainMenuOpened(GameObject arg1, GameObject arg2)
	{
		this.baseSlots = new List<SlotGO>();
	}

	/// <summary>
	/// Linear search that returns the GameObject of the first slot with a matching ID. Unlike
	/// HighlightSlot, it throws when the ID is absent instead of returning null.
	/// </summary>
	private GameObject getSlot(int id)
	{
		int num = 0;
		while (num < this.baseSlots.Count)
		{
			SlotGO slot = this.baseSlots[num];
			if (slot.ID != id)
			{
				num++;
			}
			else
			{
				return slot.GO;
			}
		}
		throw new Exception("uknown slot");
	}

	/// <summary>
	/// Same search as getSlot, but it also sets the Animator's Highlighted flag, and it returns
	/// null when no slot has the ID.
	/// </summary>
	private GameObject HighlightSlot(int id)
	{
		int num = 0;
		while (num < this.baseSlots.Count)
		{
			SlotGO slot = this.baseSlots[num];
			if (slot.ID != id)
			{
				num++;
			}
			else
			{
				slot.GO.GetComponent<Animator>().SetBool("Highlighted", true);
				return slot.GO;
			}
		}
		return null;
	}

	private void HighlightSlotType(bool equipment)
	{
		for (int i = 0; i < this.baseSlots.Count; i++)
		{
			SlotGO slot = this.baseSlots[i];
			if (slot.Equipment == equipment)
			{
				slot.GO.GetComponent<Animator>().SetBool("Highlighted", true);
			}
		}
	}

	/// <summary>
	/// Clears Highlighted on every known slot of either type, so it undoes both HighlightSlot and
	/// HighlightSlotType.
	/// </summary>
	private void ResetHighlight()
	{
		for (int i = 0; i < this.baseSlots.Count; i++)
		{
			SlotGO slot = this.baseSlots[i];
			slot.GO.GetComponent<Animator>().SetBool("Highlighted", false);
		}
	}

	public void OnShowBaseUnitCard(PlayerUnit unit, GameObject go)
	{
		// Only the card for unit 1 is forced; cards for other units are ignored.
		if (unit.UnitId == 1)
		{
			this.forcedArmyUnit = go.GetComponent<TutorialElement>();
			// The card's parent RectTransform is passed as the content to reposition before
			// forcing.
			base.StartCoroutine(this.ForceUnit(go.transform.parent.GetComponent<RectTransform>()));
		}
	}

	private IEnumerator ForceUnit(RectTransform content)
	{
		this.ResetHighlight();
		Vector2 anchPos = content.anchoredPosition;
		anchPos.x = 10000f;
		content.anchoredPosition = anchPos;
		// A zero-second wait still yields until a later frame, so the force starts only after the
		// content move has been applied.
		yield return new WaitForSeconds(0f);
		TutorialManager.Instance.StartForce(this.forcedArmyUnit, null, 1f);
		yield break;
	}

	public void OnBaseSlotContentDetailShown(GameObject go)
	{
		// Stopping every coroutine cancels any instruction sequence that is still waiting, so its
		// later highlights or scrolls cannot run over the detail view being forced.
		base.StopAllCoroutines();
		this.ResetHighlight();
		BaseDetailNavigator.instance.stopScrolling();
		TutorialManager.Instance.StartForce(go.GetComponent<TutorialElement>(), null, 1f);
	}

	public void OnBaseSlotContentDeployed(IUnit content)
	{
		TutorialArrow.Instance.Hide();
		// The first deployment only scrolls onward; every later one runs the completion branch.
		if (!this.aiDeployed)
		{
			this.aiDeployed = true;
			BaseDetailNavigator.getInstance().scrollTo(0.7f);
		}
		else
		{
			ToastMessageManager.showMessage("Brilliant! Now you are ready for a great battle!", null, 4f);
			// Handlers are removed before TutorialStage is advanced, so no further base events
			// reach this stage.
			this.Deactivate();
			Singleton<UserProgressManager>.Instance.TutorialStage++;
			TutorialManager.Instance.StartForce(BaseDetailNavigator.getInstance().FightButtonTutorial, null, 2f);
		}
	}

	private IEnumerator EquipmentForceInstructions()
	{
		ToastMessageManager.showMessage("Good!", null, 0f);
		yield return new WaitForSeconds(2f);
		ToastMessageManager.showMessage("Now use this equipment slot.", null, 2f);
		yield return new WaitForSeconds(3f);
		// Highlights slot 4 and forces the player onto it.
		TutorialManager.Instance.StartForce(this.HighlightSlot(4).GetComponent<TutorialElement>(), null, 1f);
		yield break;
	}

	public void OnShowBaseEquipmentCard(BaseEquipmentUnit unit, GameObject go)
	{
		// Clears slot highlights and forces only the card for equipment 201; other equipment cards
		// are ignored.
		if (unit.EquipmentID == 201)
		{
			this.ResetHighlight();
			TutorialManager.Instance.StartForce(go.GetComponent<TutorialElement>(), null, 1f);
		}
	}
}
