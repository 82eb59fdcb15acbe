using UnityEngine;

//Cloning manager for singleplayer.
//uses all Cloning manager methods cause it is simplest manager ever
public class SingleplayerCloningManager : CloningManager
{
    public override void MissionAwake()
    {
        base.MissionAwake();
    }

    public override void RoundStart()
    {
        base.RoundStart();
    }
}
