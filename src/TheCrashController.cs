/*
 * In round 1 only, it waits a frame, pauses time, waits one real-time second and shows the story
 * cards, resuming time when they close.
 */
using UnityEngine;
using System.Collections;

public class TheCrashController : MonoBehaviour
{
	[SerializeField]
	CardTipController[] storyCards;

	// Use this for initialization
	void Start()
	{
		if (SingleplayerGameController.getInstance().getCurrentRound() != 1)
		{
			return;
		}
		StartCoroutine(storyRoutine());
	}

	IEnumerator storyRoutine()
	{
		yield return null;

		GameTimeController.instance.pauseTime(true);

		yield return new WaitForSecondsRealtime(1f);

		CardTipsController.showTips(storyCards, delegate
		{
			GameTimeController.instance.pauseTime(false);
		});
	}
}
