/*
 * Runs a delayed bomb strike. After indicationTimeout the warning indicator appears, and after a
 * further explosionTimeout the bomb bullet is switched on with its damage set. The indicator is
 * hidden half a second later, and the object is destroyed five seconds after that. Calling
 * initialise starts the sequence; with selfInit it starts from Start with damage 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombardBombController : MonoBehaviour
{
    [SerializeField]
    private float indicationTimeout;
    [SerializeField]
    private float explosionTimeout;

    [SerializeField]
    private GameObject indication;
    [SerializeField]
    private UnitBulletController bomb;

    [SerializeField]
    private bool selfInit;

    // Start is called before the first frame update
    void Start()
    {
        if (selfInit) {
            initialise(1);
        }
    }

    public void initialise(float dps) {
        StartCoroutine(bombRoutine(dps));
    }

    IEnumerator bombRoutine(float dps) {
        // Hidden first so the indicator only shows during the warning window, whatever its state
        // in the prefab.
        indication.SetActive(false);

        yield return new WaitForSeconds(indicationTimeout);

        indication.SetActive(true);

        yield return new WaitForSeconds(explosionTimeout);

        bomb.gameObject.SetActive(true);
        bomb.initialize(bomb.transform);
        bomb.modifyBulletDamage(dps);

        yield return new WaitForSeconds(.5f);

        indication.SetActive(false);

        yield return new WaitForSeconds(5f);

        Destroy(gameObject);
    }

}
