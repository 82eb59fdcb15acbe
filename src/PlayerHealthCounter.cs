/*
 * HealthCounter for players whose overrides only call the base class.
 */
using UnityEngine;

public class PlayerHealthCounter : HealthCounter {
    protected override void Start() {
        base.Start();
    }

    protected override void die() {
        base.die();
    }
}
