/*
 * Spawns a copy of objectPrefab at throwPlace, facing the unit's direction, when doSpecialAbility
 * is called on the instance with authority. Each throw counts down a limited stock and hides one
 * held-object visual. Spawned objects take on the enemy flag and unit level this component
 * received through SetAsEnemy and setLevel. For a player unit that is not an enemy, each throw
 * updates the special button, showing the cooldown while stock remains and disabling it at zero.
 * Player throws are also recorded.
 */
using UnityEngine;

public class UnitObjectThrowing : mNetworkBehaviour, Speciable, IUnitLevelScalable, ISetEnemy
{
    [SerializeField]
    protected Transform throwPlace;
    [SerializeField]
    protected GameObject[] throwObjects;
    [SerializeField]
    private GameObject objectPrefab;
    [SerializeField]
    protected float cooldown;
    [SerializeField]
    private int objectCount;
    [SerializeField]
    private bool isPlayer;
    [SerializeField]
    private bool reversedRotationOfDrop;
    [SerializeField]
    private bool hideHeldObject;


    private UnitRecorder recorder;

    private int unitLevel;
    private bool isEnemy;


    protected override void Awake()
    {
        base.Awake();

        recorder = GetComponent<UnitRecorder>();
        // Deactivating throwPlace hides the held object, but its position is still used as the
        // spawn point.
        if(hideHeldObject)
        {
            HideHeldObject();
        }
    }

    protected virtual void doSpecialAbilityPlayer()
    {
        // Player throws force z to 0, while the other path passes the full position.
        spawnObject(new Vector3(throwPlace.transform.position.x, throwPlace.transform.position.y, 0), 
            GetComponent<UnitRotator>().isFacingRight());

        recorder.recordSpecialAbility();
    }


    public void doSpecialAbility()
    {
        if (!hasAuthority())
        {
            return;
        }

        if (isPlayer)
        {
            doSpecialAbilityPlayer();
        }
        else
        {
            spawnObject(throwPlace.position, 
                GetComponent<UnitRotator>().isFacingRight());
        }
    }

    public void HideHeldObject()
    {
        throwPlace.gameObject.SetActive(false);
    }

    protected virtual void spawnObject(Vector3 position, bool facingRight)
    {
        deductObjectCount();

        GameObject newObject = Instantiate(objectPrefab);
        newObject.transform.position = position;
        // reversedRotationOfDrop inverts the facing given to the spawned object.
        newObject.GetComponent<UnitRotator>().setFacingRight(reversedRotationOfDrop ? !facingRight : facingRight, 1);

        if(isEnemy)
        {
            // Inactive children are included, so the whole spawned hierarchy is marked as enemy.
            ISetEnemy[] sets = newObject.GetComponentsInChildren<ISetEnemy>(true);
            for(int i=0; i<sets.Length; i++)
            {
                sets[i].SetAsEnemy();
            }
        }

        SetUnitObjectLevel(newObject);
    }

    protected virtual void deductObjectCount()
    {
        // The count drops before the visual is hidden. With 3 objects, the first throw hides
        // throwObjects[2] and the last hides throwObjects[0]. Out-of-range indices and null
        // entries are skipped.
        objectCount--;
        if(objectCount >= 0 && throwObjects.Length > objectCount && throwObjects[objectCount] != null)
        {
            throwObjects[objectCount].SetActive(false);
        }

        // Only an exact zero disables the button. Any other count, including negative ones, shows
        // the cooldown instead.
        if (objectCount == 0)
        {
            if (isPlayer && !isEnemy)
            {
                BaseUiManager.instance.getUnitControl().setSpecialButtonEnabled(false);
            }
        }
        else
        {
            if (isPlayer && !isEnemy)
            {
                BaseUiManager.instance.getUnitControl().showSpecialCooldown(cooldown);
            }
        }
    }

    private void SetUnitObjectLevel(GameObject obj)
    {
        IUnitLevelScalable[] scalables = obj.GetComponentsInChildren<IUnitLevelScalable>(true);
        for(int i=0; i<scalables.Length; i++)
        {
            scalables[i].setLevel(unitLevel);
        }
    }

    public void setLevel(int level)
    {
        // The level is only stored here and is applied to objects spawned after this call.
        unitLevel = level;
    }

    public void SetAsEnemy()
    {
        isEnemy = true;
    }
}
