/*
 * Runs the opening of the contraption level. In round 1 cinematicRoutine hides gameplay objects,
 * shows story cards over paused time and plays the Dalvorix machine and cloning animations. It
 * then runs Dalvorix left, launches him at dalvorixJumpPosition, destroys him once he falls below
 * y = -2 and calls driverEntered(true), then waits for the level preview. Later rounds skip all of
 * this: gameplay objects are enabled, enemy spawning stops, the camera moves far left and
 * driverEntered gets false.
 */
using UnityEngine;
using System.Collections;

public class ContraptionCinematicsController : MonoBehaviour
{
	public static ContraptionCinematicsController instance;

	[SerializeField]
	private DalvorixController dalvorix;
	[SerializeField]
	private float dalvorixJumpPosition;

	[SerializeField]
	GameObject[] gameplayObjects;

	[SerializeField]
	private EnemySpawnMachineController enemySpawnMachine;

	[SerializeField]
	CardTipController[] storyCards;

	void Awake()
	{
		instance = this;
	}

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
		foreach (GameObject go in gameplayObjects)
		{
			go.SetActive(true);
		}

		enemySpawnMachine.skipCurrentClone();
		stopSpawningEnemies();

		CameraController.instance.transform.position = new Vector3(-9999f, CameraController.instance.transform.position.y, 0f);

		Destroy(dalvorix.gameObject);

		// Defers driverEntered to the next frame, after the objects enabled above are active.
		yield return null;

		ContraptionDriverlessStage.instance.driverEntered(false);
	}

	public void stopSpawningEnemies()
	{
		enemySpawnMachine.stopSpawning();
	}

	public void continueSpawningEnemies()
	{
		enemySpawnMachine.continueSpawning();
	}

	IEnumerator cinematicRoutine()
	{
		foreach (GameObject go in gameplayObjects)
		{
			go.SetActive(false);
		}

		yield return new WaitForSeconds(.75f);

		GameTimeController.instance.pauseTime(true);

		// The routine does not wait on the card callback; the callback only unpauses time while
		// the routine goes on to its next timed wait.
		CardTipsController.showTips(storyCards, delegate
		{
			GameTimeController.instance.pauseTime(false);
		});
		
		yield return new WaitForSeconds(1f);

		dalvorix.startMachine();
		yield return new WaitForSeconds(1f);
		enemySpawnMachine.gameObject.GetComponent<Animator>().SetBool("cloning", true);
		yield return new WaitForSeconds(1f);
		
		dalvorix.gameObject.GetComponent<Animator>().SetBool("running", true);
		dalvorix.gameObject.GetComponent<UnitRotator>().setFacingRight(false, 1);
		dalvorix.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(-5f, 0f);
		// Dalvorix runs left until he reaches dalvorixJumpPosition, then jumps.
		while (dalvorix.gameObject.transform.position.x > dalvorixJumpPosition)
		{
			yield return null;
		}
		enemySpawnMachine.gameObject.GetComponent<Animator>().SetBool("cloning", false);
		dalvorix.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(-6f, 26f);
		// After the launch of 26 upward, the loop waits until he has come back down below y = -2
		// before he is removed.
		while (dalvorix.gameObject.transform.position.y > -2f)
		{
			yield return null;
		}

		Destroy(dalvorix.gameObject);

		ContraptionDriverlessStage.instance.driverEntered(true);
		
		yield return new WaitForSeconds(2f);

		// Local flag set by the preview callback; the loop below polls it each frame, so
		// previewEnded is reported only after the preview finishes.
		bool previewEnded = false;
		LevelPreviewController.instance.showPreview(delegate
		{
			previewEnded = true;
		});

		while(!previewEnded)
		{
			yield return null;
		}

		SingleplayerGameController.getInstance().previewEnded();
	}
}
