/*
 * Base for units that can die. Awake caches the Animator and Rigidbody2D; when animated, onDie
 * sets the "dead" animator flag, makes the body static and spawns deadBodyPrefab, passing on the
 * unit's enemy flag and velocity. onDieFinal destroys the object. SetAsEnemy has to run before
 * onDie for the dead body to be flagged as an enemy.
 */
using UnityEngine;

public abstract class Character : mNetworkBehaviour, Dieable, ISetEnemy {
    [SerializeField] protected UnitType unitId = UnitType.Private;
    [SerializeField] private GameObject deadBodyPrefab;
    [SerializeField] private Transform deadBodySpawnPlace;
    protected Animator animator;
    protected bool isEnemy;
    protected Rigidbody2D body;
    protected bool dead;

    protected override void Awake() {
        base.Awake();
        animator = GetComponent<Animator>();
        body = GetComponent<Rigidbody2D>();
        // Falls back to the unit's own transform so a dead body still has a spawn position and
        // rotation.
        if (deadBodySpawnPlace == null) {
            deadBodySpawnPlace = GetComponent<Transform>();
        }
    }

    protected virtual void Reset() {
        unitId = UnitType.Private;
        deadBodySpawnPlace = GetComponent<Transform>();
    }

    public int getUnitId() {
        return (int)unitId;
    }

    public virtual void onDie(bool showAnimation = true) {
        dead = true;
        if (showAnimation) {
            animator.SetBool("dead", true);
            if(body != null) {
                GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            }
        }
        if(showAnimation && deadBodyPrefab != null) {
            var dead = Instantiate(deadBodyPrefab, deadBodySpawnPlace.position, deadBodySpawnPlace.rotation);
            dead.GetComponent<DeadBodyController>().initialise(isEnemy, getCurrentVelocity());
        }
    }
    protected virtual Vector2 getCurrentVelocity() {
        if(body != null) {
            return body.velocity;
        }
        // Units without a Rigidbody2D give their dead body zero velocity.
        return new Vector2(0, 0);
    }

    public virtual void onDieFinal() {
        Destroy(gameObject);
    }
    public void SetAsEnemy() {
        isEnemy = true;
    }
}
