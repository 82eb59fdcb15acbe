/*
 * Opening of the horde level. In round 1 it shows the preview panel, puts the camera at x = 150,
 * waits eight seconds, shows the level preview and reports previewEnded once the preview callback
 * fires. Later rounds only place the camera at x = -30.
 */
using UnityEngine;
using System.Collections;

public class HordeCinematicsController : MonoBehaviour
{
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

		yield return new WaitForSeconds(8f);

		// Set by the preview callback and polled each frame below.
		bool previewEnded = false;
		LevelPreviewController.instance.showPreview(delegate
		{
			previewEnded = true;
		});

		while (!previewEnded)
		{
			yield return null;
		}

		SingleplayerGameController.getInstance().previewEnded();
	}
}
