/*
 * Plays the cloning machine animations and spawns the chosen unit when cloning ends. The static
 * instance is whichever object woke last.
 */
using UnityEngine;

public class SpawnMachineController : MonoBehaviour
{
    public static SpawnMachineController instance;
    protected int unitId;
    [SerializeField]
    private GameObject spawnPlace = null;
    [SerializeField]
    private Animator inventorAnimator = null;

    void Awake()
    {
        instance = this;
    }

    public virtual void startCloning(int unitId, int clones)
    {
        this.unitId = unitId;
        inventorAnimator.SetTrigger("startMachine");
        GetComponent<Animator>().SetTrigger("start");
        // Invoke looks methods up by name, so renaming stopCloning or spawnPlayerClone breaks
        // these calls. The spawn comes 0.1 s after the stop.
        Invoke("stopCloning", getCloningTime(clones));
        Invoke("spawnPlayerClone", getCloningTime(clones) + 0.1f);
    }

    protected void spawnPlayerClone()
    {
        MainGameController.instance.SpawnUnit(unitId, true);
    }

    void stopCloning()
    {
        GetComponent<Animator>().SetBool("end",true);
    }

    protected float getCloningTime(int clones)
    {
        float minimalCloneTime = 1f;
        // Time grows sub-linearly: 3 clones take 1 + 3^0.7 ≈ 3.16 s, and 0 clones take 1 s.
        float increasedByCloneTime = Mathf.Pow(clones, 0.7f);
        return minimalCloneTime + increasedByCloneTime;
    }

    public Transform getSpawnPlace()
    {
        return spawnPlace.transform;
    }

    public virtual void spawnButtonPressed()
    {
        
    }

    public void spawnAnimEnd()
    {
        
    }
}
