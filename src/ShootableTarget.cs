/*
 * Registers this object with EnemyTargetsController as a player or clone target in Start, unless
 * SetAsEnemy was called first. The target list is refreshed whenever the target is activated,
 * deactivated or dies.
 */
using UnityEngine;

public class ShootableTarget : MonoBehaviour, Dieable, ISetEnemy
{
    [SerializeField]
    public float height = 0;
    [SerializeField]
    private bool isPlayer = false;

    protected bool activeTarget = true;

    protected bool IsPlayer => isPlayer;

    protected bool enemy { get; private set; }

    /// <summary>
    /// Editor Reset gives a newly added component a default height of 1.5.
    /// </summary>
    void Reset()
    {
        height = 1.5f;
    }

    public void SetAsEnemy()
    {
        enemy = true;
    }

    /// <summary>
    /// Takes the height from the unit settings of this object's Character, and keeps the serialized
    /// value when there is no Character.
    /// </summary>
    protected void SetupHeight()
    {
        var character = GetComponent<Character>();
        if (character != null)
        {
            height = UnitsSettings.getUnit(character.getUnitId()).Height;
        }
    }

    protected virtual void Start()
    {
        if (enemy) { return; }

        if (isPlayer)
        {
            EnemyTargetsController.instance.addPlayerTarget(this);
        }
        else
        {
            EnemyTargetsController.instance.addCloneTarget(this);
        }
    }

    public virtual void activateTarget(bool on)
    {
        activeTarget = on;

        EnemyTargetsController.instance.updateTargetsList();
    }

    public bool isActiveTarget()
    {
        return activeTarget;
    }

    public virtual void onDie(bool showAnim = true)
    {
        activateTarget(false);
    }

    public void onDieFinal()
    {
        
    }

}
