/*
 * Opening of the machine level. In round 1 it shows the preview panel and puts the camera at x =
 * 150. After four seconds it shows story cards over paused time, and four seconds later it shows
 * the level preview and reports previewEnded after the preview callback. Later rounds only place
 * the camera at x = -30.
 */
using UnityEngine;
using System.Collections;

public class TheMachineCinematicsControlle : MonoBehaviour
{
	[SerializeField] CardTipController[] storyTipCards;

	// Use this for initialization
	void Start()
	{
		int currentRound = SingleplayerGameController.getInstance().getCurrentRound();
		if (currentRound == 1)
		{
			StartCoroutine(cinematicRoutine());
		}
		else
		{
			StartCoroutine(afterCinematicRoutine());
		}
	}

	IEnumerator afterCinematicRoutine()
	{
		CameraController.instance.transform.position = new Vector3(-30f, CameraController.instance.transform.position.y, 0f);
		yield return null;
	}

	IEnumerator cinematicRoutine()
	{
		UiManager.getInstance().togglePreviewPanel(true);
		CameraController.instance.transform.position = new Vector3(150f, CameraController.instance.transform.position.y, 0f);

		yield return new WaitForSeconds(4f);

		GameTimeController.instance.pauseTime(true);

		CardTipsController.showTips(storyTipCards, delegate ()
		{
			GameTimeController.instance.pauseTime(false);
		});

		yield return new WaitForSeconds(4f);

		bool previewEnded = false;
		LevelPreviewController.instance.showPreview(delegate
		{
			previewEnded = true;
		});

		// Polled each frame until the preview callback sets the flag.
		while (!previewEnded)
		{
			yield return null;
		}

		SingleplayerGameController.getInstance().previewEnded();
	}
}
