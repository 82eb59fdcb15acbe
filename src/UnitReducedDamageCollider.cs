/*
 * Acts as an extra hit area that scales incoming damage by damageModifier and passes it to the
 * unit's own HealthCounter. It deactivates itself when that unit dies.
 */
using UnityEngine;

public class UnitReducedDamageCollider : HealthCounter
{
    [SerializeField] private HealthCounter unitHealth;
    [SerializeField] private float damageModifier;

    /// <summary>
    /// Left empty so the base Awake setup does not run.
    /// </summary>
    protected override void Awake()
    {

    }

    protected override void Start()
    {
        unitHealth.addDeathAction(() => onDie());
    }

    public override void getHit(float damage, DamageType type = DamageType.Bullet)
    {
        if (!enabled || damage < 0)
        {
            return;
        }

        // E.g. 20 damage with modifier 0.5 forwards 10, always as Bullet type.
        damage *= damageModifier;

        if (ignoredSources == null || !ignoredSources.Contains(type))
        {
            unitHealth.getHit(damage, type: DamageType.Bullet);
        }
	}

    public override void onDie(bool showAnimation = true)
    {
        enabled = false;
        gameObject.SetActive(false);
    }
    public override void onDieFinal()
    {
    }

    public override void setLevel(int level)
    {
    }
}
