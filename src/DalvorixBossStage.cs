/*
 * Base for the Dalvorix stages: each stage disables itself in Awake so its updates stay off until
 * startStage enables it, and Start is left overridable.
 */
using UnityEngine;

abstract public class DalvorixBossStage : BossStage
{
    protected override void Awake(){
        base.Awake();
        enabled = false;
    }

    virtual protected void Start()
    {
    }
}
