/*
 * Flies the spawn machine sideways across the level and gives the player a window to spawn from
 * it. Start chooses the path by round: round 2 first mutes audio, pauses time and shows story
 * cards, and other rounds wait one second. flyAndSpawnRoutine moves the machine in fixed-update
 * steps and shows the clone button once x reaches spawnStart. At flightEnd it presses the button
 * itself unless playerSpawned has set spawned. The machine then climbs away and is destroyed.
 */
using UnityEngine;
using System.Collections;

public class AirdropController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; AirDropSpawnMachineController calls playerSpawned through it.
	/// </summary>
	public static AirdropController instance;

	[SerializeField]
	private GameObject spawnMachine;
	[SerializeField]
	private float machineFlySpeed;

	[SerializeField]
	private float flightStart, flightEnd, spawnStart;

	[SerializeField]
	CardTipController[] storyCards;

	private bool spawned;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start()
	{
		int currentRound = SingleplayerGameController.getInstance().getCurrentRound();
		if (currentRound == 2)
		{
			StartCoroutine(storyRoutine());
		}
		else
		{
			StartCoroutine(flyAndSpawnRoutine(1f));
		}
	}

	IEnumerator storyRoutine()
	{
		// Audio is muted at once and restored to this saved level only in the card callback, right
		// before the flight starts with no extra wait.
		float prevolume = AudioListener.volume;
		AudioListener.volume = 0f;

		yield return new WaitForSeconds(1f);

		GameTimeController.instance.pauseTime(true);

		CardTipsController.showTips(storyCards, delegate
		{
			GameTimeController.instance.pauseTime(false);
			AudioListener.volume = prevolume;
			StartCoroutine(flyAndSpawnRoutine(0f));
		});
	}

	IEnumerator flyAndSpawnRoutine(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		// Only x is reset to flightStart; y keeps its scene value, and the two-argument Vector3
		// sets z to 0.
		spawnMachine.transform.position = new Vector3(flightStart, spawnMachine.transform.position.y);

		UiManager.getInstance().hideInfo(true);

		while (spawnMachine.transform.position.x < spawnStart)
		{
			yield return new WaitForFixedUpdate();
			spawnMachine.transform.position = new Vector3(spawnMachine.transform.position.x + Time.fixedDeltaTime * machineFlySpeed, spawnMachine.transform.position.y);
		}

		UiManager.getInstance().showCloneButton(true);

		while (spawnMachine.transform.position.x < flightEnd)
		{
			yield return new WaitForFixedUpdate();
			spawnMachine.transform.position = new Vector3(spawnMachine.transform.position.x + Time.fixedDeltaTime * machineFlySpeed, spawnMachine.transform.position.y);
		}

		if (!spawned)
		{
			UiManager.getInstance().cloneButtonPressed();
		}

		// Exit leg: horizontal speed drops to 70% and the machine rises 2 units per second until
		// it is 100 units past flightEnd.
		while (spawnMachine.transform.position.x < flightEnd + 100f)
		{
			yield return new WaitForFixedUpdate();
			spawnMachine.transform.position = new Vector3(spawnMachine.transform.position.x + Time.fixedDeltaTime * machineFlySpeed * .7f, spawnMachine.transform.position.y + Time.fixedDeltaTime * 2f);
		}

		Destroy(spawnMachine);
	}

	public void playerSpawned()
	{
		spawned = true;
		UiManager.getInstance().showCloneButton(false);
		UiManager.getInstance().hideInfo(false);
	}
}
