/*
 * Tracks a unit's health and drives its death. Awake puts a health bar under healthBarContainer.
 * Start sets maxHealth from customMaxHealth, unit settings or equipment settings, and setLevel
 * reruns Start once it has run. getHit passes damage to changeHealth, which clamps health to
 * 0..maxHealth and updates the bar. At zero it calls die, which runs onDie on every Dieable on the
 * object; two seconds later onDieFinal runs on each and this component disables itself.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public abstract class HealthCounter : mNetworkBehaviour, Dieable, IUnitLevelScalable, ISetEnemy {
    [SerializeField] private Transform healthBarContainer;
    [SerializeField] protected float customMaxHealth;
    protected float maxHealth;
    protected float currentHealth;
    protected HealthBar healthBar;
    [SerializeField] protected List<DamageType> ignoredSources;
    protected int unitLevel = 1;
    protected bool counting = true;
    protected bool dead;
    bool started;
    System.Action deathAction;
    bool isEnemy;

    protected HealthCounter() {
    }

    protected override void Awake() {
        base.Awake();
        healthBar = Instantiate(Singleton<ResourcesManager>.Instance.getHealthBar(), healthBarContainer, false).GetComponent<HealthBar>();
        healthBar.initialise(GetComponent<UnitRotator>());
    }

    public void setAsPlayer() {
        healthBar.setAsPlayer();
    }

    protected virtual void Start() {
        started = true;
        Character character = GetComponent<Character>();
        // A positive customMaxHealth wins and grows by 1.1 per level above 1, so 100 at level 3
        // gives 121; with no Character it is used even when zero.
        if (customMaxHealth > 0 || character == null) {
            maxHealth = customMaxHealth * Mathf.Pow(1.1f, unitLevel - 1);
        } else if (character.getUnitId() < 200) {
            maxHealth = UnitsSettings.getUnit(character.getUnitId())
                .getHealth(unitLevel, !mNetworkBehaviour.OFFLINE_MODE && !(ConnectionController.getInstance().isHost() == isEnemy));
        } else {
            maxHealth = BaseSettings.getSettings().getEquipmentUnit(character.getUnitId()).getHealth(unitLevel);
        }
        // Each run, including reruns from setLevel, refills health to the new maximum, even
        // partway through a fight.
        currentHealth = maxHealth;
    }

    public virtual void getHit(float damage, DamageType type = DamageType.Bullet) {
        if (enabled && counting) {
            // Damage types in ignoredSources are dropped; a null list ignores nothing.
            if (ignoredSources == null || !ignoredSources.Contains(type)) {
                changeHealth(-damage);
            }
        }
    }

    public void kill() {
        // kill calls changeHealth directly, so it skips the counting and ignoredSources checks.
        changeHealth(-currentHealth);
    }

    public void setCounting(bool on) {
        counting = on;
    }

    public bool isCounting() {
        return (enabled && counting);
    }

    public void setInvulnerable(bool on) {
        counting = !on;
        healthBar.gameObject.SetActive(!on);
    }

    public float getHealthPercentage() {
        return currentHealth / maxHealth;
    }

    protected void changeHealth(float amount) {
        currentHealth += amount;
        // Overkill is clamped to zero, so the bar never gets a negative scale.
        if (currentHealth <= 0) {
            currentHealth = 0;
            die();
        } else if (currentHealth > maxHealth) {
            currentHealth = maxHealth;
        }
        healthBar.scaleBar(currentHealth / maxHealth);
    }

    protected virtual void die() {
        // The dead flag keeps die from running twice when health reaches zero again.
        if (dead) {
            return;
        }
        counting = false;
        dead = true;
        // This component is Dieable itself, so its own onDie hides the bar and runs the death
        // actions.
        foreach (Dieable dieable in GetComponents<Dieable>()) {
            dieable.onDie();
        }
        // diedFinal is called by name, so renaming it silently stops the final death step.
        Invoke("diedFinal", 2);
    }

    public bool isDead() {
        return dead;
    }

    protected virtual void diedFinal() {
        foreach (Dieable dieable in GetComponents<Dieable>()) {
            dieable.onDieFinal();
        }
        enabled = false;
    }

    public virtual void onDie(bool showAnimation = true) {
        healthBar.show(false);
        if (deathAction != null) {
            deathAction();
        }
    }

    public virtual void onDieFinal() {

    }

    public virtual void setLevel(int level) {
        unitLevel = level;
        // Before Start has run, the level is only stored; Start uses it later.
        if (started) {
            Start();
        }
    }

    public void addDeathAction(System.Action action) {
        deathAction += action;
    }

    public void SetAsEnemy() {
        isEnemy = true;
    }
}
