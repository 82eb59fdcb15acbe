/*
 * Plays one timed bomb drop: the warning mark shows after 0.5 s, bombDelay seconds later the bomb
 * is activated and initialized at its own transform, and the whole object is destroyed about 4.5 s
 * after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ContraptionBombController : MonoBehaviour {

    [SerializeField] BulletController bomb;
    [SerializeField] SpriteRenderer exclamation;
    [SerializeField] float bombDelay;

    void Start()
    {
        StartCoroutine(bombingRoutine());
    }

    IEnumerator bombingRoutine()
    {
        exclamation.enabled = false;
        yield return new WaitForSeconds(0.5f);
        exclamation.enabled = true;
        yield return new WaitForSeconds(bombDelay);
        bomb.gameObject.SetActive(true);
        // Lets the newly activated bomb go through a frame before initialize is called.
        yield return null;
        bomb.initialize(bomb.transform);
        yield return new WaitForSeconds(0.5f);
        exclamation.enabled = false;
        yield return new WaitForSeconds(4);
        Destroy(gameObject);

    }


}
