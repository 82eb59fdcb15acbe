/*
 * Lets a spawned wreck fall and collide for a serialized number of seconds. After that it freezes
 * the wreck's 2D body as static and turns off its collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrashedHelicopterController : MonoBehaviour {

    [SerializeField]
    private float timeout;

    void Start() {
        StartCoroutine(sleepRoutine());
    }

    private IEnumerator sleepRoutine() {
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        yield return new WaitForSeconds(timeout);
        body.bodyType = RigidbodyType2D.Static;
        GetComponent<Collider2D>().enabled = false;
    }
}
