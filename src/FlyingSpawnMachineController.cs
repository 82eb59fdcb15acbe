/*
 * Spawn machine that drops from the sky in rounds after the first and is disabled in round 1.
 * flyRoutine places it at startHeight, turns on the helicopter sound and eases it down to
 * spawnHeight. It then starts spawnRoutine alongside and bobs for wobbleCycles. Finally it climbs
 * to ten units above startHeight and fades out the helicopter sound before deactivating.
 * spawnRoutine fades in the spawning sound, waits out the cloning time for the clone count, spawns
 * the clone, then fades the sound and stops the smoke.
 */
using UnityEngine;
using System.Collections;

public class FlyingSpawnMachineController : SpawnMachineController
{
	[SerializeField]
	private float spawnHeight;

	[SerializeField]
	private float startHeight;

	[SerializeField]
	private float flyingYSpeed;

	[SerializeField]
	private AudioSource spawningSound;

	[SerializeField]
	private AudioSource heliSound;

	[SerializeField]
	private ParticleSystem spawningSmoke;

	/// <summary>
	/// Vertical speed shared by the descend, wobble and ascend phases, so each phase starts from
	/// the speed the previous one left.
	/// </summary>
	private float currentSpeed;
	private int cloneCount;

	void Start()
	{
		if (SingleplayerGameController.getInstance().getCurrentRound() > 1)
		{
			StartCoroutine(flyRoutine());
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	IEnumerator flyRoutine()
	{
		transform.position = new Vector3(transform.position.x, startHeight);

		yield return new WaitForSeconds(.1f);
		heliSound.enabled = true;
		yield return descendToSpawnPosition();
		StartCoroutine(spawnRoutine());
		yield return wobble(wobbleCycles);
		yield return ascendToStartPosition();

		// Volume drops by one twentieth per second, so a volume of 0.5 takes ten seconds to reach
		// zero.
		while (heliSound.volume > 0f)
		{
			yield return null;
			heliSound.volume -= Time.deltaTime / 20f;
		}

		gameObject.SetActive(false);
	}

	IEnumerator spawnRoutine()
	{
		ParticleSystem.EmissionModule smokeEmission = spawningSmoke.emission;
		smokeEmission.enabled = true;
		while (spawningSound.volume < .14f)
		{
			yield return null;
			spawningSound.volume += Time.deltaTime / 10f;
		}

		// cloneCount is read here, after the fade-in, so it is whatever startCloning has set by
		// then, or 0 if it has not run.
		yield return new WaitForSeconds(.2f + getCloningTime(cloneCount) + .1f);

		spawnPlayerClone();

		while (spawningSound.volume > 0f)
		{
			yield return null;
			spawningSound.volume -= Time.deltaTime / 20f;
		}

		smokeEmission.enabled = false;
	}

	public override void startCloning(int unitId, int clones)
	{
		this.unitId = unitId;
		this.cloneCount = clones;
	}

	IEnumerator descendToSpawnPosition()
	{
		while (transform.position.y > spawnHeight)
		{
			yield return new WaitForFixedUpdate();

			// Accelerates downward by 2 per second squared until capped at -flyingYSpeed.
			if (currentSpeed > -flyingYSpeed)
			{
				currentSpeed -= Time.fixedDeltaTime * 2f;
			}
			if (currentSpeed < -flyingYSpeed)
			{
				currentSpeed = -flyingYSpeed;
			}

			transform.position = new Vector3(transform.position.x, transform.position.y + currentSpeed * Time.fixedDeltaTime);
		}
	}

	IEnumerator ascendToStartPosition()
	{
		while (transform.position.y < startHeight + 10)
		{
			yield return new WaitForFixedUpdate();

			if (currentSpeed < flyingYSpeed * 2f)
			{
				// Speed grows by 2 per second squared until it is capped at flyingYSpeed by the
				// check below.
				currentSpeed += Time.fixedDeltaTime * 2f;
			}
			if (currentSpeed > flyingYSpeed)
			{
				currentSpeed = flyingYSpeed;
			}

			transform.position = new Vector3(transform.position.x, transform.position.y + currentSpeed * Time.fixedDeltaTime);
		}
	}

	[SerializeField]
	private int wobbleCycles = 3;

	IEnumerator wobble(int cycles)
	{
		for (int i = 0; i < cycles; i++)
		{
			// Each cycle swings speed up to +flyingYSpeed/5 and back down to -flyingYSpeed/5 at 1
			// per second squared. With flyingYSpeed 5 the first rise, from -5 to 1, takes six
			// seconds, and later swings take two seconds each.
			while (currentSpeed < flyingYSpeed / 5f)
			{
				yield return new WaitForFixedUpdate();

				currentSpeed += Time.fixedDeltaTime * 1f;

				transform.position = new Vector3(transform.position.x, transform.position.y + currentSpeed * Time.fixedDeltaTime);
			}

			while (currentSpeed > -flyingYSpeed / 5f)
			{
				yield return new WaitForFixedUpdate();

				currentSpeed -= Time.fixedDeltaTime * 1f;

				transform.position = new Vector3(transform.position.x, transform.position.y + currentSpeed * Time.fixedDeltaTime);
			}
		}
	}
}
