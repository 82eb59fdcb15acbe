/*
 * Marks the unit's health counter as the player's, runs the base Start only in offline mode, and
 * while enabled stops every Stoppable in its children when the skirmish stage ends.
 */
using UnityEngine;

public class MultiplayerPlayerCharacter : PlayerCharacter
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        GetComponent<HealthCounter>().setAsPlayer();
        // Online, the base Start is skipped entirely.
        if (OFFLINE_MODE)
        {
            base.Start();
        }
    }

    private void OnEnable()
    {
        GlobalCallbacksManager.Instance.onSkirmishStageEnded += stop;
    }

    private void stop()
    {
        foreach (Stoppable child in GetComponentsInChildren<Stoppable>())
        {
            child.stop();
        }
    }

    private void OnDisable()
    {
        GlobalCallbacksManager.Instance.onSkirmishStageEnded -= stop;
    }
}
