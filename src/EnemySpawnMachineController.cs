/*
 * Starting at Start, spawns queued enemies at spawnPlace one at a time, each after its own
 * interval and at the level MainGameController gives. Other code can drop, pause or hurry the
 * queue. Each of these restarts the coroutine, which resumes from currentSpawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawnMachineController : MonoBehaviour {
    [SerializeField]
    SpawnEnemy[] enemiesToSpawn;
    [SerializeField]
    Transform spawnPlace;
    int currentSpawn = 0;

    Dictionary<int, int> units = new Dictionary<int, int>();

    void Start() {
        StartCoroutine(spawnRoutine());
    }

    private void spawnEnemy() {
        GameObject enemy = enemiesToSpawn[currentSpawn].attacker.spawn(spawnPlace);
        int unitId = enemy.GetComponentInChildren<Character>().getUnitId();
        if(units.ContainsKey(unitId)) {
            units[unitId] = units[unitId] + 1;
            // Same per-type count as the cage spawner: the 2nd, 4th… get times 0.95, and the 3rd,
            // 9th… get times 0.9.
            if (units[unitId] % 2 == 0) {
                enemy.GetComponentInChildren<EnemyTargetSeeker>().maxSeekDistance *= 0.95f;
            }else if(units[unitId] % 3 == 0) {
                enemy.GetComponentInChildren<EnemyTargetSeeker>().maxSeekDistance *= 0.9f;
            }
        }else {
            units.Add(unitId, 1);
        }
        foreach(IUnitLevelScalable scalable in enemy.GetComponentsInChildren<IUnitLevelScalable>(true)) {
            scalable.setLevel(MainGameController.instance.getEnemiesLevel());
        }
        currentSpawn++;
    }

    IEnumerator spawnRoutine() {
        GetComponent<Animator>().SetTrigger("start");
        while(currentSpawn < enemiesToSpawn.Length) {
            // The interval is whole seconds, waited before that entry spawns.
            yield return new WaitForSeconds(enemiesToSpawn[currentSpawn].interval);
            spawnEnemy();
        }
    }

    public void skipCurrentClone() {
        StopAllCoroutines();
        // Drops the entry that was waiting. The restarted routine then waits the next entry's
        // interval.
        currentSpawn++;
        StartCoroutine(spawnRoutine());
    }
    public void stopSpawning() {
        StopAllCoroutines();
    }

    public void continueSpawning() {
        stopSpawning();
        // Spawns the next entry at once. The restarted routine then waits the following entry's
        // interval, or ends if none are left.
        if(currentSpawn < enemiesToSpawn.Length) {
            spawnEnemy();
        }
        StartCoroutine(spawnRoutine());
    }

    [System.Serializable]
    public class SpawnEnemy {
        public EnemyAttacker attacker;
        public int interval;
    }
}
