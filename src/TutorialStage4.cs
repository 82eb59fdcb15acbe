/*
 * Guides the player through a multiplayer battle. Opening the base forces the fight button. The
 * first round played as attacker and the first played as defender each pause game time to show
 * their own tip cards, once per role. A failed first stage, or an attacker success in the second
 * stage, stops the stage result display and shows the tutorial-failed screen, while winning the
 * skirmish unsubscribes and advances TutorialStage. CreateTutorialPlayer builds an mPlayer with a
 * fixed base and unit counts and a randomly picked name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialStage4 : TutorialStage
{
	/// <summary>
	/// Tips shown when a round starts with isAttacker true; tipCardsDefence is used otherwise. Both
	/// arrays are set in the Inspector.
	/// </summary>
	[SerializeField]
	private CardTipController[] tipCardsAttack;

	[SerializeField]
	private CardTipController[] tipCardsDefence;

	/// <summary>
	/// Each flag limits its set of tips to one showing per stage instance.
	/// </summary>
	private bool tipCardsAttackShown;

	private bool tipCardsDefenceShown;

	public override void Activate()
	{
		base.Activate();
		UnityEngine.Debug.Log("Activating stage 4 (multiplayer PvP)");
		// Each handler is removed before it is added, so activating again does not subscribe it
		// twice.
		Singleton<GlobalCallbacksManager>.Instance.onBaseOpened -= new Action(this.OnBaseOpened);
		Singleton<GlobalCallbacksManager>.Instance.onBaseOpened += new Action(this.OnBaseOpened);
		Singleton<GlobalCallbacksManager>.Instance.onSkirmishRoundAwake -= new Action<bool>(this.OnSkirmishRoundAwake);
		Singleton<GlobalCallbacksManager>.Instance.onSkirmishRoundAwake += new Action<bool>(this.OnSkirmishRoundAwake);
		Singleton<GlobalCallbacksManager>.Instance.onSkirmishWon -= new Action<bool>(this.OnSkirmishWon);
		Singleton<GlobalCallbacksManager>.Instance.onSkirmishWon += new Action<bool>(this.OnSkirmishWon);
		Singleton<GlobalCallbacksManager>.Instance.onMultiplayerFirstStageEnded -= new Action<SkirmishTurnResult, bool, bool>(this.onMultiplayerFirstStageEnded);
		Singleton<GlobalCallbacksManager>.Instance.onMultiplayerFirstStageEnded += new Action<SkirmishTurnResult, bool, bool>(this.onMultiplayerFirstStageEnded);
		Singleton<GlobalCallbacksManager>.Instance.onMultiplayerSecondStageEnded -= new Action<SkirmishTurnResult, bool, bool, bool>(this.onMultiplayerSecondStageEnded);
		Singleton<GlobalCallbacksManager>.Instance.onMultiplayerSecondStageEnded += new Action<SkirmishTurnResult, bool, bool, bool>(this.onMultiplayerSecondStageEnded);
	}

	public override void Deactivate()
	{
		base.Deactivate();
		Singleton<GlobalCallbacksManager>.Instance.onBaseOpened -= new Action(this.OnBaseOpened);
		Singleton<GlobalCallbacksManager>.Instance.onSkirmishRoundAwake -= new Action<bool>(this.OnSkirmishRoundAwake);
		Singleton<GlobalCallbacksManager>.Instance.onSkirmishWon -= new Action<bool>(this.OnSkirmishWon);
		Singleton<GlobalCallbacksManager>.Instance.onMultiplayerFirstStageEnded -= new Action<SkirmishTurnResult, bool, bool>(this.onMultiplayerFirstStageEnded);
		Singleton<GlobalCallbacksManager>.Instance.onMultiplayerSecondStageEnded -= new Action<SkirmishTurnResult, bool, bool, bool>(this.onMultiplayerSecondStageEnded);
	}

	private void OnBaseOpened()
	{
		TutorialManager.Instance.StartForce(BaseDetailNavigator.getInstance().FightButtonTutorial, null, 0.5f);
	}

	public static mPlayer CreateTutorialPlayer()
	{
		CloneBase tutorialBase = new CloneBase(new int[]
		{
			0,
			202,
			2,
			0,
			201
		}, 1, 1);
		// Maps unit ID to count. Fixed entries are set first, then every equipment unit from
		// BaseSettings is set to 1, which overwrites any fixed entry with the same ID.
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		dictionary[1] = 2;
		dictionary[2] = 1;
		dictionary[3] = 1;
		dictionary[202] = 1;
		dictionary[201] = 1;
		foreach (BaseEquipmentUnit current in BaseSettings.getSettings().getEquipmentUnits())
		{
			dictionary[current.getIUnitId()] = 1;
		}
		string[] array = new string[]
		{
			"John",
			"Joshua",
			"Baldrick",
			"Edward",
			"Eric",
			"William"
		};
		// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
		// Length - 1 and any of the six names can be chosen.
		return new mPlayer(array[UnityEngine.Random.Range(0, array.Length)], tutorialBase, dictionary, 200, 1);
	}

	private void OnSkirmishRoundAwake(bool isAttacker)
	{
		// Returns early once the tips for this role have been shown.
		if ((isAttacker && this.tipCardsAttackShown) || (!isAttacker && this.tipCardsDefenceShown))
		{
			return;
		}
		CardTipController[] array = (!isAttacker) ? this.tipCardsDefence : this.tipCardsAttack;
		if (isAttacker)
		{
			this.tipCardsAttackShown = true;
		}
		else
		{
			// Before the defender tips, the co-player's level for units 4, 6, 7 and 17 is set to
			// 1.
			ConnectionController.getInstance().getCoplayer().setUnitLevel(4, 1);
			ConnectionController.getInstance().getCoplayer().setUnitLevel(6, 1);
			ConnectionController.getInstance().getCoplayer().setUnitLevel(7, 1);
			ConnectionController.getInstance().getCoplayer().setUnitLevel(17, 1);
			this.tipCardsDefenceShown = true;
		}
		// Time stays paused until the callback passed to showTips runs.
		GameTimeController.instance.pauseTime(true);
		CardTipsController.showTips(array, delegate
		{
			GameTimeController.instance.pauseTime(false);
		});
	}

	private void onMultiplayerFirstStageEnded(SkirmishTurnResult result, bool arg2, bool arg3)
	{
		// A failed first stage shows the failed screen with true; an attacker success in the
		// second stage shows it with false.
		if (!result.Succes)
		{
			((SkirmishGameController)MainGameController.instance).stopShowingStageResult();
			mUiManager.mInstance.showTutorialFailed(true);
		}
	}

	private void onMultiplayerSecondStageEnded(SkirmishTurnResult arg1, bool attackerSuccess, bool arg3, bool arg4)
	{
		if (attackerSuccess)
		{
			((SkirmishGameController)MainGameController.instance).stopShowingStageResult();
			mUiManager.mInstance.showTutorialFailed(false);
		}
	}

	private void OnSkirmishWon(bool casulMode)
	{
		// Any win ends the stage, whatever the value of casulMode.
		this.Deactivate();
		Singleton<UserProgressManager>.Instance.TutorialStage++;
	}
}
