/*
 * Holds caged enemy placeholders. openGate waits, plays the open animation and a sound, then
 * replaces each placeholder in order with a spawned attacker at its position. setGateAlreadyOpened
 * only hides the placeholders. cagedEnemies needs at least as many entries as enemiesToSpawn,
 * because both are indexed by currentSpawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyCageController : MonoBehaviour {
    [SerializeField]
    SpawnEnemy[] enemiesToSpawn;
    [SerializeField]
    GameObject[] cagedEnemies;
    int currentSpawn = 0;
    [SerializeField]
    private int unitLevel = 1;

    Dictionary<int, int> units = new Dictionary<int, int>();

    public void openGate() {
        StartCoroutine(spawnRoutine());
    }

    public void setGateAlreadyOpened() {
        foreach (GameObject deactivation in cagedEnemies) {
            deactivation.SetActive(false);
        }
    }

    private IEnumerator spawnRoutine() {
        // The first interval is used only before opening. Example with intervals [2,1,3]: wait 2,
        // open, wait 0.5, spawn 0, wait 1, spawn 1, wait 3, spawn 2.
        yield return new WaitForSeconds(enemiesToSpawn[0].interval);
        GetComponent<Animator>().SetTrigger("open");
        Singleton<mSfxManager>.Instance.playClip(mSfxClip.SQUEEK, 0.4f);
        yield return new WaitForSeconds(0.5f);
        while (currentSpawn < enemiesToSpawn.Length) {
            spawnEnemy();
            // Skips the wait after the last spawn.
            if(enemiesToSpawn.Length > currentSpawn) {
                yield return new WaitForSeconds(enemiesToSpawn[currentSpawn].interval);
            }
        }
    }

    private void spawnEnemy() {
        GameObject enemy = enemiesToSpawn[currentSpawn].attacker.spawn(cagedEnemies[currentSpawn].transform);
        int unitId = enemy.GetComponentInChildren<Character>().getUnitId();
        // Counts spawns per unit id. The 2nd, 4th, 6th… of a kind get a seek range times 0.95. The
        // 3rd, 9th, 15th get times 0.9, since 6 is already caught by the %2 test. This staggers
        // the seek ranges of repeated enemies.
        if (units.ContainsKey(unitId)) {
            units[unitId] = units[unitId] + 1;
            if (units[unitId] % 2 == 0) {
                enemy.GetComponentInChildren<EnemyTargetSeeker>().maxSeekDistance *= 0.95f;
            } else if (units[unitId] % 3 == 0) {
                enemy.GetComponentInChildren<EnemyTargetSeeker>().maxSeekDistance *= 0.9f;
            }
        } else {
            units.Add(unitId, 1);
        }
        cagedEnemies[currentSpawn].SetActive(false);
        // Passing true includes inactive children, so hidden parts also get the level.
        foreach (IUnitLevelScalable scalable in enemy.GetComponentsInChildren<IUnitLevelScalable>(true)) {
            scalable.setLevel(unitLevel);
        }
        currentSpawn++;
    }

    [System.Serializable]
    public class SpawnEnemy {
        public EnemyAttacker attacker;
        public float interval;
    }
}
