/*
 * Airdrop spawn machine: startCloning stores the unit id and starts the smoke, a quiet spawning
 * sound and the helicopter sound, and pressing spawn clones the player and tells
 * AirdropController.
 */
using UnityEngine;

public class AirDropSpawnMachineController : SpawnMachineController
{
	[SerializeField]
	private AudioSource spawningSound;

	[SerializeField]
	private AudioSource heliSound;

	[SerializeField]
	private ParticleSystem spawningSmoke;


	public override void startCloning(int unitId, int clones)
	{
		this.unitId = unitId;
		ParticleSystem.EmissionModule smokeEmission = spawningSmoke.emission;
		smokeEmission.enabled = true;
		spawningSound.volume = 0.03f;
		heliSound.enabled = true;
	}

	public override void spawnButtonPressed()
	{
		spawnPlayerClone();
		// Sets AirdropController's spawned flag, so the flight no longer presses the clone button
		// itself, and hides that button.
		AirdropController.instance.playerSpawned();
	}
}
