/*
 * Makes scenery die: onDie makes any Rigidbody2D static, disables the collider and sets the "dead"
 * animator flag. onDieFinal destroys the object.
 */
using UnityEngine;

public class DestroyableObjectController : mNetworkBehaviour, Dieable {
    public void onDie(bool showAnimation = true) {
        Rigidbody2D myBody = GetComponent<Rigidbody2D>();
        if (myBody != null) {
            myBody.bodyType = RigidbodyType2D.Static;
        }
        GetComponent<Collider2D>().enabled = false;
        GetComponent<Animator>().SetBool("dead", true);
    }

    public void onDieFinal() {
        Destroy(gameObject);
    }
}
