/*
 * Flies a helicopter unit. One coroutine keeps it climbing toward a height just under the camera's
 * top edge. A second coroutine, chosen by network mode and scene, speeds it up sideways and then
 * either flies a set distance and leaves, or patrols between two x limits. finalAscend raises the
 * target height and slows the unit. It then hides the player's controls, moves the unit far up and
 * kills it. Collisions hurt the other body and destroy the helicopter, and death stops every
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelicopterMovement : mNetworkBehaviour, ISetEnemy, IUnitLevelScalable, Dieable {
    /// <summary>
    /// Distances in world units flown before the exit climb starts; the showroom values bound the x
    /// patrol instead.
    /// </summary>
    private const float SKIRMISH_FLIGHT_DISTANCE = 102f;
    private const float SANDBOX_FLIGHT_DISTANCE = 250f;
    private const float SHOWROOM_MAX_X = 53f;
    private const float SHOWROOM_MIN_X = -50f;

    [SerializeField]
    private float verticalSpeed;
    [SerializeField]
    private float verticalAcceleration;
    [SerializeField]
    private float minVerticalSpeed;
    [SerializeField]
    private float horizontalSpeed;
    [SerializeField]
    private float horizontalAcceleration;
    [SerializeField]
    private float altitudeOffset;
    [SerializeField]
    private float collisionDamage;

    /// <summary>
    /// Set by SetAsEnemy. Online it decides the flying direction, and it skips UI updates for enemy
    /// units.
    /// </summary>
    private bool isEnemy;
    /// <summary>
    /// Target height for altitudeRoutine, raised by 20 in finalAscend.
    /// </summary>
    private float altitude;
    private Rigidbody2D body;
    private UnitRotator rotator;

    private void Start() {
        body = GetComponent<Rigidbody2D>();
        rotator = GetComponent<UnitRotator>();
        StartCoroutine(altitudeRoutine());
        // Online play always uses the skirmish route. Offline, build index 3 runs the patrol and
        // build index 4 flies right for the sandbox distance. Every other scene reads direction
        // and distance from the current level settings.
        if (!mNetworkBehaviour.OFFLINE_MODE) {
            StartCoroutine(multiplayerMovementRoutine());
        } else if(MainSceneManager.getCurrentBuildIndex() == 3) {
            StartCoroutine(showroomMovementRoutine());
        } else if(MainSceneManager.getCurrentBuildIndex() == 4) {
            StartCoroutine(singleplayerMovementRoutine(true, SANDBOX_FLIGHT_DISTANCE));
        } else {
            LevelSettings settings = LevelsSettings.getCurrentLevelSettings();
            StartCoroutine(singleplayerMovementRoutine(settings.OverflightToRight, settings.OverflightDistance));
        }
    }

    private IEnumerator singleplayerMovementRoutine(bool flyingRight, float distance) {
        float startPos = transform.position.x;
        yield return startMoving(flyingRight);
        while (true) {
            if(body.velocity.x != (flyingRight ? horizontalSpeed : -horizontalSpeed)) {
                body.velocity = new Vector2(flyingRight ? horizontalSpeed : -horizontalSpeed, body.velocity.y);
            }
            yield return null;
            // finalAscend runs nested and this loop waits for it. Meanwhile the speed hold stops,
            // which leaves slowDown free to brake the unit.
            if (Mathf.Abs(startPos - transform.position.x) >= distance) {
                yield return finalAscend();
            }
        }
    }

    /// <summary>
    /// Same as the single-player route, but with the fixed skirmish distance and a direction from
    /// shouldFlyRight. Because of that, both copies of one helicopter fly the same way on host and
    /// peer.
    /// </summary>
    private IEnumerator multiplayerMovementRoutine() {
        float startPos = transform.position.x;
        bool flyingRight = shouldFlyRight();
        yield return startMoving(flyingRight);
        while (true) {
            if(body.velocity.x != (flyingRight ? horizontalSpeed : -horizontalSpeed)) {
                body.velocity = new Vector2(flyingRight ? horizontalSpeed : -horizontalSpeed, body.velocity.y);
            }
            yield return null;
            if (Mathf.Abs(startPos - transform.position.x) >= SKIRMISH_FLIGHT_DISTANCE) {
                yield return finalAscend();
            }
        }
    }

    /// <summary>
    /// Only reached offline, where shouldFlyRight returns true. Past SHOWROOM_MAX_X the unit turns
    /// left, below SHOWROOM_MIN_X it turns right, and the loop never exits.
    /// </summary>
    private IEnumerator showroomMovementRoutine() {
        bool flyingRight = shouldFlyRight();
        yield return startMoving(true);
        while (true) {
            if (body.velocity.x != (flyingRight ? horizontalSpeed : -horizontalSpeed)) {
                body.velocity = new Vector2(flyingRight ? horizontalSpeed : -horizontalSpeed, body.velocity.y);
            }
            yield return null;
            if (transform.position.x > SHOWROOM_MAX_X) {
                flyingRight = false;
                rotator.setFacingRight(false, 1);
            } else if (transform.position.x < SHOWROOM_MIN_X) {
                flyingRight = true;
                rotator.setFacingRight(true, 1);
            }
        }
    }

    /// <summary>
    /// Online, the host's own unit flies right and so does its enemy copy on the peer; the peer's
    /// unit flies left on both sides. Offline the unit always flies right.
    /// </summary>
    private bool shouldFlyRight() {
        if (!mNetworkBehaviour.OFFLINE_MODE && !isEnemy) {
            return ConnectionController.getInstance().isHost();
        }
        if (!mNetworkBehaviour.OFFLINE_MODE && isEnemy) {
            return !ConnectionController.getInstance().isHost();
        }
        return true;
    }

    /// <summary>
    /// Only the side with authority applies contact damage. Any collision kills the helicopter
    /// itself, whether or not the other body has a HealthCounter.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision) {
        if (!hasAuthority()) {
            return;
        }
        HealthCounter otherCounter = collision.collider.gameObject.GetComponent<HealthCounter>();
        if (otherCounter != null) {
            otherCounter.getHit(collisionDamage, DamageType.Bullet);
        }
        GetComponent<HealthCounter>().kill();
    }

    /// <summary>
    /// Faces the way of travel and hovers for 3 s. Each fixed step then adds horizontalAcceleration
    /// * fixedDeltaTime * ±horizontalSpeed until speed exceeds horizontalSpeed, where it is clamped
    /// and the loop ends. Example: speed 4, acceleration 2, step 0.02 gives +0.16 per step, about
    /// 25 steps.
    /// </summary>
    private IEnumerator startMoving(bool goRight) {
        rotator.setFacingRight(goRight, 1);
        yield return new WaitForSeconds(3f);
        while (true) {
            if(Mathf.Abs(body.velocity.x) < horizontalSpeed) {
                body.velocity = new Vector2(body.velocity.x + horizontalAcceleration * Time.fixedDeltaTime * (goRight ? horizontalSpeed : -horizontalSpeed), body.velocity.y);
            } else if (Mathf.Abs(body.velocity.x) > horizontalSpeed) {
                body.velocity = new Vector2(goRight ? horizontalSpeed : -horizontalSpeed, body.velocity.y);
                break;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Raising altitude, forcing verticalSpeed to 5 and doubling acceleration make altitudeRoutine
    /// climb faster. Over about 4.25 s it stops the shooting animation and hides the player's
    /// controls. It then moves the unit 10000 units up and kills it on the side with authority.
    /// </summary>
    private IEnumerator finalAscend() {
        altitude += 20f;
        verticalSpeed = 5f;
        verticalAcceleration = verticalAcceleration * 2f;
        StartCoroutine(slowDown());
        yield return new WaitForSeconds(1f);
        GetComponent<Animator>().SetBool("shooting", false);
        GetComponent<UnitRecorder>().recordBoolAnimation((byte)UnitRecorder.unitAnimationVariable.SHOOTING, false);
        yield return new WaitForSeconds(1f);
        if (!isEnemy) {
            BaseUiManager.instance.showUnitControl(false);
        }
        yield return new WaitForSeconds(2f);
        transform.position = new Vector3(transform.position.x, transform.position.y + 10000f);
        yield return new WaitForSeconds(0.25f);
        if (hasAuthority()) {
            GetComponent<HealthCounter>().kill();
        }
    }

    /// <summary>
    /// Brakes horizontal speed by 2 units per second toward zero until it is within 0.1.
    /// </summary>
    private IEnumerator slowDown() {
        while (Mathf.Abs(body.velocity.x) > 0.1f) {
            yield return new WaitForFixedUpdate();
            body.velocity = new Vector3(body.velocity.x + Time.fixedDeltaTime * (body.velocity.x > 0 ? -2 : 2), body.velocity.y);
        }
    }

    /// <summary>
    /// Target height is the camera's centre y plus its orthographic half-height, minus
    /// altitudeOffset, read once. For example, camera y 0, size 5 and offset 1 give 4. Each fixed
    /// step raises vertical speed to at least minVerticalSpeed. Below the target it also adds
    /// verticalSpeed * fixedDeltaTime * verticalAcceleration while speed is under verticalSpeed.
    /// </summary>
    private IEnumerator altitudeRoutine() {
        altitude = CameraController.instance.gameObject.transform.position.y + CameraController.instance.gameObject.GetComponent<Camera>().orthographicSize;
        altitude -= altitudeOffset;
        while (true) {
            if(body.velocity.y < minVerticalSpeed) {
                body.velocity = new Vector2(body.velocity.x, minVerticalSpeed);
            }
            if (transform.position.y < altitude) {
                if (body.velocity.y < verticalSpeed) {
                    body.velocity = new Vector2(body.velocity.x, body.velocity.y + verticalSpeed * Time.fixedDeltaTime * verticalAcceleration);
                }
            }
            yield return new WaitForFixedUpdate();
        }
    }

    public void SetAsEnemy() {
        this.isEnemy = true;
    }

    /// <summary>
    /// Compounds 10% per level above 1, so level 3 gives 1.1^2 = 1.21 times the damage. Each call
    /// multiplies the current value again.
    /// </summary>
    public void setLevel(int level) {
        this.collisionDamage = this.collisionDamage * Mathf.Pow(1.1f, level - 1);
    }

    /// <summary>
    /// Keeps vertical speed but zeroes horizontal speed, stops every flight coroutine and disables
    /// the component.
    /// </summary>
    public void onDie(bool showAnimation = true) {
        this.body.velocity = new Vector2(0f, this.body.velocity.y);
        base.StopAllCoroutines();
        this.enabled = false;
    }

    public void onDieFinal() { }
}
