/*
 * Death effects for a machine. explode creates a dead-body prefab, damagingExplode turns on an
 * optional damaging explosion, and onDie switches the animator to unscaled time. isEnemy, set in
 * the inspector or by SetAsEnemy, is passed to the body.
 */
using UnityEngine;

public class MachineDeathController : MonoBehaviour , ISetEnemy, Dieable {
    [SerializeField]
    GameObject deadBodyPrefab;
    [SerializeField]
    bool isEnemy;
    [SerializeField]
    BulletController damagingExplosion;

    public void explode() {
        GameObject body = Instantiate(deadBodyPrefab,transform.position,transform.rotation);
        // The body gets isEnemy and a fixed vector of (0,12).
        body.GetComponent<DeadBodyController>().initialise(isEnemy,new Vector2(0,12));
    }

    public void damagingExplode() {
        if(damagingExplosion == null) {
            return;
        }
        damagingExplosion.gameObject.SetActive(true);
        damagingExplosion.initialize(transform);
    }

    public void onDie(bool showAnimation=true) {
        // Unscaled time lets the death animation play even while timeScale is lowered or zero.
        GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
    }

    public void onDieFinal() {}

    public void SetAsEnemy() {
        isEnemy = true;
    }
}
