using UnityEngine;

//Base class for boss controller
//Boss controller - a class that uses BossStages to control, the main idea is to use staging along boss fight
public class BossController : MonoBehaviour, Dieable
{
    /// <summary>
    /// Stages run in order and wrap back to the first one after the last.
    /// </summary>
    protected Animator animator;

    /// <summary>
    /// Each stage calls nextStage when it ends. An empty array fails at Start.
    /// </summary>
    [SerializeField] protected BossStage[] stages;
    protected int currentStage;

    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
    }

    protected virtual void Start()
    {
        startStage(0);
    }

    protected void startStage(int stage)
    {
        currentStage = stage;
        stages[currentStage].startStage();
    }

    public virtual void nextStage()
    {
        currentStage++;
        // Wraps around, so the fight keeps cycling through the stages until death.
        if (currentStage == stages.Length)
            currentStage = 0;
        startStage(currentStage);
    }

    protected virtual void stopStaging()
    {
        // Halts the current stage's routines so it cannot call nextStage after death.
        stages[currentStage].StopAllCoroutines();
        stages[currentStage].enabled = false;
    }

    #region Dieable interface implementation
    public virtual void onDie(bool showAnimation = true)
    {
        stopStaging();
        MainGameController.instance.SetAlreadyWon();
        animator.SetBool("dead", true);
    }

    public virtual void onDieFinal()
    {
        
    }
    #endregion
}
