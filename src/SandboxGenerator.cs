/*
 * Builds sandbox terrain as a row of chunks along x at a fixed height. RoundStart places one
 * first-stage chunk. After that, whenever a tracked unit comes within 80 units of the end of the
 * built terrain, a random second-stage chunk is appended. The seed is picked once in MissionAwake
 * and reused each round, so every round of the mission gets the same chunk sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public class SandboxGenerator : MonoBehaviour, MissionController {

    private const float COORD_Y = -4.82f;

    public static SandboxGenerator instance;

    [SerializeField]
    private SandboxChunkController[] firstStageChunkPrefabs;
    [SerializeField]
    private SandboxChunkController[] secondStageChunkPrefabs;
    [SerializeField]
    private float creationPosition;

    private float currentCreationPosition;
    private List<GameObject> proximityTargets;

    private Random random;
    private int seed;

    public void MissionAwake() {
        instance = this;
        seed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
    }

    public void RoundStart() {
        random = new Random(seed);
        currentCreationPosition = creationPosition;
        proximityTargets = new List<GameObject>();
        spawnFirstStage();
    }

    private void spawnFirstStage() {
        // create returns the chunk length, which moves the build frontier forward.
        currentCreationPosition += firstStageChunkPrefabs[random.Next(0, firstStageChunkPrefabs.Length)].create(new Vector3(currentCreationPosition, COORD_Y, 0));
    }

    private void spawnSecondStage() {
        currentCreationPosition += secondStageChunkPrefabs[random.Next(0, secondStageChunkPrefabs.Length)].create(new Vector3(currentCreationPosition, COORD_Y, 0));
    }

    private void FixedUpdate() {
        foreach (GameObject target in proximityTargets) {
            if (target == null) {
                continue;
            }
            // Example: with the frontier at 100 and a unit at x 25, 105 > 100, so a chunk is
            // added. The break limits this to one chunk per physics step.
            if (target.transform.position.x + 80 > currentCreationPosition) {
                spawnSecondStage();
                break;
            }
        }
    }

    public void addProximityTarget(GameObject obj) {
        // The list exists only after RoundStart has run.
        proximityTargets.Add(obj);
    }

    public void RoundAwake() {}
}
