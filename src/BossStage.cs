using UnityEngine;

//Abstract class for boss stage
//BossStage - a class used to manage stage of boss fights
//Gets to call method nextStage in BossController, which changes stages and disables boss stage
public abstract class BossStage : MonoBehaviour {

    /// <summary>
    /// Found on the same GameObject, so the stage and the controller must share it.
    /// </summary>
    protected BossController bossController;
    protected Animator animator;

    protected virtual void Awake()
    {
        bossController = GetComponent<BossController>();
        animator = GetComponent<Animator>();
    }

    public abstract void startStage();

    /// <summary>
    /// Moving to the next stage is the only thing the base does; subclasses must clean up their own
    /// state.
    /// </summary>
    protected virtual void stopStage()
    {
        bossController.nextStage();
    }
}
