using UnityEngine;

/*
  * This object extincts every hit object that has a HealthCounter
  */
public class KillzoneController : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other)
    {
        HealthCounter counter = other.gameObject.GetComponent<HealthCounter>();
        if (counter != null)
        {
            // This damage is far larger than any normal health, so one hit is meant to kill
            // anything that enters.
            counter.getHit(999999);
        }
    }
}
