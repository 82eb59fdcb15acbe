/*
 * Grenade projectile that explodes when its timer runs out or when it touches one of several
 * listed layers. Any other contact flattens its bounce, and while the contact lasts it rolls to a
 * stop.
 */
using UnityEngine;

public class GrenadierBulletController : BulletCarryingAimedUnitBulletController {

    [SerializeField]
    private float explosionTimeout;

    private float currentTime;

    public override void initialize(Transform start) {
        base.initialize(start);
        // Reset here so that a bullet initialized again starts a new fuse.
        this.currentTime = 0;
    }

    protected override void FixedUpdate() {
        base.FixedUpdate();
        if (impacted) {
            return;
        }
        currentTime += Time.fixedDeltaTime;
        if (currentTime > explosionTimeout) {
            impact();
        }
    }

    protected void OnCollisionEnter2D(Collision2D collision) {
        if (impacted) {
            return;
        }
        if(collision.collider.gameObject.layer == 11 || collision.collider.gameObject.layer == 17 || collision.collider.gameObject.layer == 20 ||
            collision.collider.gameObject.layer == 9 || collision.collider.gameObject.layer == 15) {
            impact();
        } else {
            // Any other hit keeps 85% of the horizontal speed and drops vertical speed to zero,
            // for example 4 becomes 3.4.
            getBody().velocity = new Vector2(getBody().velocity.x * 0.85f, 0f);
        }
    }

    protected void OnCollisionStay2D(Collision2D collision) {
        float speed = getBody().velocity.x;
        if (speed > 0) {
            // While in contact, speed shrinks toward zero by 5 units per second. It is clamped so
            // it never changes sign.
            speed -= Time.fixedDeltaTime * 5;
            if (speed < 0) speed = 0;
            getBody().velocity = new Vector2(speed, 0);
        } else if (speed < 0) {
            speed += Time.fixedDeltaTime * 5;
            if (speed > 0) speed = 0;
            getBody().velocity = new Vector2(speed, 0);
        }
    }
}
