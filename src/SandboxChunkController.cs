/*
 * Places a copy of this chunk at a position and returns its length, so the caller can advance to
 * where the next chunk goes.
 */
using UnityEngine;

public class SandboxChunkController : MonoBehaviour {

    [SerializeField]
    private float length;


    public float create(Vector3 vector) {
        Instantiate(this.gameObject).transform.position = vector;
        return length;
    }


}
