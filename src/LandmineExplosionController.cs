/*
 * A landmine. When something enters its trigger, it switches on its explosion bullet with the
 * level-based damage and turns its collider off so it cannot go off again. It then runs the
 * Dieable death sequence on its own object.
 */
using UnityEngine;

public class LandmineExplosionController : MonoBehaviour, IUnitLevelScalable
{
    [SerializeField]
    private UnitBulletController bomb;

    private float damage;

    private void OnTriggerEnter2D(Collider2D collision) {
        bomb.gameObject.SetActive(true);
        bomb.initialize(bomb.transform);
        bomb.modifyBulletDamage(damage);

        GetComponent<Collider2D>().enabled = false;

        die();
    }

    public void setLevel(int level) {
        if (GetComponent<Character>() != null) {
            damage = BaseSettings.getSettings().getEquipmentUnit(GetComponent<Character>().getUnitId()).getDamagePerSecond(level);
        } else {
            // Without a Character the damage is 1.1^(level−1), e.g. 1.21 at level 3.
            damage = Mathf.Pow(1.1f, level - 1);
        }
    }


    protected virtual void die() {
        foreach (Dieable die in GetComponents<Dieable>()) {
            die.onDie();
        }

        // Invoked by name, so renaming diedFinal breaks the final death stage.
        Invoke("diedFinal", 2);
    }

    protected virtual void diedFinal() {
        foreach (Dieable die in GetComponents<Dieable>()) {
            die.onDieFinal();
        }
    }
}
