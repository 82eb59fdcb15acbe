/*
 * An asset holding the tuning values for one enemy type. spawn creates the prefab at a given place
 * and attaches one of two movement setups. Smart chasing adds a chasing component and a target
 * seeker and links them. Otherwise it adds EnemyAttackerMovement and subscribes it to the seeker
 * the prefab already carries.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "Attacker", menuName = "Singleplayer/Units/Enemy attacker")]
public class EnemyAttacker : ScriptableObject {
    public GameObject enemyPrefab;
    [SerializeField]private bool smartChasing;
    [Header("SmartChasing Values")]
    [SerializeField]private float runSpeed;
    [SerializeField]private float desiredMinXDistance;
    [SerializeField]protected float desiredMaxXDistance;
    [SerializeField]protected float jumpSpeedSmart;
    [SerializeField]private float jumpCooldown;
    [SerializeField] private float maxDesiredYDistance = 1f;
    [SerializeField] private float jumpingStartTimeout = 1f;
    [SerializeField] private float followingDownStartTimeout = 1f;
    [Header("SmartChasing Distance Keeping")]
    [SerializeField]private float minXDistance;
    [Header("SmartChasing TargetSeeker Values")]
    [SerializeField]public float maxSeekDistance;
    [SerializeField]private float minSeekDistance;
    [SerializeField]private bool cumulateXYDistance;
    [SerializeField]private bool checkYDistance;
    [SerializeField]private float maxYDistance;
    [SerializeField]private float yDistanceOffset;
    [Header( "Movement values (if not smart chasing):" )]
    [SerializeField]private float speed;
    [SerializeField]private float[] jumpSpots;
    [SerializeField]private float destination;
    [SerializeField]private float jumpSpeed;
    [SerializeField]private float gravityScale;
    [SerializeField]private float startSeekingEnemyPosition;

    /// <summary>
    /// Unity runs Awake during Instantiate, before the position is set here, and runs Start later,
    /// after setup. The instance is returned so the caller can adjust it further.
    /// </summary>
    public GameObject spawn(Transform spawnPlace) {
        GameObject enemy = Instantiate(enemyPrefab);
        enemy.transform.position = spawnPlace.position;
        if(smartChasing) {
            setupSmartChasing(enemy);
        }else {
            setMovement(enemy);
        }
        return enemy;
    }

    /// <summary>
    /// The prefab must already have an EnemyTargetSeeker. AddComponent runs the new component's
    /// Awake at once, but init runs before its Start, so Start sees the values passed in.
    /// </summary>
    private void setMovement(GameObject enemy) {
        EnemyAttackerMovement movement = enemy.AddComponent<EnemyAttackerMovement>();
        enemy.GetComponent<EnemyTargetSeeker>().addNewTargetListener(movement);
        movement.init(speed,jumpSpots,destination,jumpSpeed,gravityScale,startSeekingEnemyPosition);
    }

    private void setupSmartChasing(GameObject enemy) {
        EnemySmartChasing smartChasing = enemy.GetComponent<EnemySmartChasing>();
        // If the prefab already has its own chasing component, only that component's chase
        // distance is set. No seeker is added in this case.
        if(smartChasing != null) {
            smartChasing.setChasingDistance(maxSeekDistance);
            return;
        }
        // A positive minXDistance, for example 2, selects the distance-keeping subclass. The cast
        // below depends on this same test.
        EnemySmartChasing chasing = minXDistance > 0 ? enemy.AddComponent<EnemySmartDistanceKeepingChasing>(): enemy.AddComponent<EnemySmartChasing>();
        chasing.Set(runSpeed, desiredMinXDistance, desiredMaxXDistance, maxDesiredYDistance, jumpingStartTimeout, followingDownStartTimeout, jumpSpeedSmart,jumpCooldown);
        if(minXDistance > 0) {
            ((EnemySmartDistanceKeepingChasing)chasing).SetDistance(minXDistance);
        }
        EnemyTargetSeeker seeker = enemy.AddComponent<EnemyTargetSeeker>();
        seeker.Set(maxSeekDistance,minSeekDistance,cumulateXYDistance,checkYDistance,maxYDistance,yDistanceOffset);
        // The seeker reports each target it finds to the chasing component.
        seeker.addNewTargetListener(chasing);
    }

    public bool isSmartChasing() {
        return smartChasing;
    }
}
