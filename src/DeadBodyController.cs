/*
 * Runs a dead body's lifetime. initialise starts deadRoutine, copies the unit's velocity into
 * every listed Rigidbody2D and, for enemies, flags child ISetEnemy components. The routine waits
 * effectorDelay seconds, then disables the collider and effector. After fadeDelay more seconds it
 * lowers sprite alpha once per physics step and finally destroys the object.
 */
using System.Collections;
using UnityEngine;

public class DeadBodyController : MonoBehaviour {
    [SerializeField] private Effector2D effector;
    [SerializeField] private SpriteRenderer[] sprites;
    [SerializeField] private Rigidbody2D[] bodies;
    [SerializeField] private float effectorDelay = 0.5f;
    [SerializeField] private float fadeDelay = 1.5f;

    private void Reset() {
        effector = GetComponent<Effector2D>();
        sprites = GetComponentsInChildren<SpriteRenderer>(true);
        bodies = GetComponentsInChildren<Rigidbody2D>(true);
    }

    public void initialise(bool isEnemy, Vector2 velocity) {
        StartCoroutine(deadRoutine());
        inheritVelocity(velocity);
        if(isEnemy) {
            var look = GetComponentsInChildren<ISetEnemy>(true);
            foreach(var see in look) {
                see.SetAsEnemy();
            }
        }
    }

    private void inheritVelocity(Vector2 velocity) {
        foreach(var body in bodies) {
            body.velocity = velocity;
        }
    }

    IEnumerator deadRoutine() {
        yield return new WaitForSeconds(effectorDelay);
        GetComponent<Collider2D>().enabled = false;
        effector.enabled = false;
        yield return new WaitForSeconds(fadeDelay);

        var alpha = 1.0f;
        // Alpha falls by fixedDeltaTime per step; at Unity's default 0.02 s that is 50 steps,
        // about one second.
        while(alpha > 0) {
            alpha -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
            for(int i = 0; i < sprites.Length; i++) {
                // Each sprite is set to white with the new alpha, so any earlier tint is replaced.
                sprites[i].color = new Color(1, 1, 1, alpha);
            }
        }

        Destroy(gameObject);
    }
}
