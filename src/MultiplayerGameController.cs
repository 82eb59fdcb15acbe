/*
 * Runs two-player skirmish rounds on top of the session controller. MissionAwake creates the
 * connection handler and subscribes to disconnects. The first RoundStart plays a camera preview
 * and then reloads the scene, and later rounds reset the per-round selection, spawn and death
 * flags. Each unit choice, local or remote, deducts its price from the matching money, and once
 * both sides have chosen, the spawn machine starts cloning. Deaths of both sides lead to the
 * subclass's round logic. After a disconnect, AI choices stand in for the remote side and solo
 * mode is switched on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//This class will be main logic controller for gaming session skirmish mode
public abstract class MultiplayerGameController : MainGameController
{

    /// <summary>
    /// Values are sent as a byte in behaviour messages, counting up from HostReady = 0.
    /// </summary>
    public enum NetworkMessageType
    {
        HostReady = 0,
        PeerReady,
        PlayerDied,
        FirstRoundEnded,
        MatchEnded,
        AttackerSurrender,
    }
    
    protected int otherPlayerUnit
    {
        get; private set;
    }

    private bool otherPlayerSelectedUnit, playerSpawned, coplayerSpawned;

    protected bool otherPlayerDead;

    protected bool hostReadyForNextRound, peerReadyForNextRound;

    private GameObject currentPlayerUnitGO, otherPlayerUnitGO;
    
    protected CloneBase otherPlayerBase;

    /// <summary>
    /// The opponent's money starts at 0 here and is reduced by each unit price the opponent picks.
    /// </summary>
    protected ProInt enemyMoney = new ProInt(0);

    public MultiplayerGameConnectionHandler connectionHandler
    {
        get;
        private set;
    }

    public static MultiplayerGameController GetInstance()
    {
        return (MultiplayerGameController)MainGameController.instance;
    }

    public override void MissionAwake()
    {
        previewShown = false;

        connectionHandler = new MultiplayerGameConnectionHandler();

        ConnectionController.getInstance().connectionHandler = connectionHandler;

        // Removing the handler before adding it keeps it from being subscribed twice.
        connectionHandler.DisconnectAction -= connectionLost;
        connectionHandler.DisconnectAction += connectionLost;

        otherPlayerBase = ConnectionController.getInstance().getCoplayer().CBase;
    }

    public override void RoundAwake()
    {
        base.RoundAwake();

        // Once the preview has been shown, every later round begins paused. Before that, time
        // runs.
        if (previewShown)
        {
            PauseGame();
        }
        else
        {
            ResumeGame();
        }
    }

    public override void RoundStart()
    {
        // previewShown is false only until OnPreviewEnded sets it on the persistent instance, so
        // the preview plays once per mission.
        if (!previewShown)
        {
            ShowPreview();
        }
        else
        {
            otherPlayerSelectedUnit = false;
            playerSelectedUnit = false;
            playerDead = false;
            otherPlayerDead = false;
            peerReadyForNextRound = false;
            hostReadyForNextRound = false;
            playerSpawned = false;
            coplayerSpawned = false;

            // The host follows the left spawn place and the peer the right, because
            // GetSpawnPlace(true) returns the left one.
            CameraController.instance.setFollowTarget(MultiplayerSpawnMachineController.instance.GetSpawnPlace(ConnectionController.getInstance().isHost()));
        }
        
    }

    protected override void ShowPreview()
    {
        mUiManager.mInstance.setPreviewMode();

        CameraController.instance.showSkirmishPreview(OnPreviewEnded);
    }

    void OnPreviewEnded()
    {
        previewShown = true;

        // Reloading the current scene starts the first real round through Awake and Start again.
        Singleton<SceneTransitionManager>.Instance.goToScene(MainSceneManager.getCurrentBuildIndex());
    }

    public bool IsAttacker
    {
        get;
        protected set;
    }

    //called when player selected a unit
    public override void OnUnitSelected(int unitId, bool me)
    {
        Debug.Log("OnUnitSelected id = " + unitId + ", me = " + me);
        if (me)
        {
            playerSelectedUnit = true;
            playerUnit = unitId;
            DeductUnitPrice(unitId);
        }
        else
        {
            otherPlayerSelectedUnit = true;
            otherPlayerUnit = unitId;
            DeductUnitPrice(unitId, false);
        }

        // Cloning starts only when both flags are set, whichever selection arrives second.
        if (playerSelectedUnit && otherPlayerSelectedUnit)
        {
            Debug.Log("Both players have chosen their unit, we can start now!");
            OnStartCloning();
        }
        else if (mNetworkBehaviour.SOLO_MODE)
        {
            if (me)
            {
                // In solo mode the local pick immediately makes an AI pick for the other side.
                // That recursive call reaches the both-chosen branch and starts cloning.
                OnUnitSelected(pickAIUnit(), false);
            }
        }

        if(me)
        {
            // Only local selections are reported, and the report comes after any cloning started
            // by the AI pick.
            Singleton<GlobalCallbacksManager>.Instance.multiplayerUnitSelected(unitId, CurrentRound);
        }
    }

    private void DeductUnitPrice(int unitId, bool me = true)
    {
        if (me)
        {
            MoneyManager.instance.setMoney(MoneyManager.instance.getMoney()
                                           - UnitsSettings.getUnit(unitId).getIUnitBluePrice());
        }
        else
        {
            enemyMoney.setValue(enemyMoney.getValue()
                                - UnitsSettings.getUnit(unitId).getIUnitBluePrice());
        }
    }

    /// <summary>
    /// Picks the AI opponent's unit. The unit list is copied and sorted by Unit's own ordering, and
    /// units the coplayer has at level 0 are dropped. The walk goes from the end of the list, and
    /// each candidate's chance grows with every candidate passed over. If none is picked, unit 1 is
    /// returned.
    /// </summary>
    int pickAIUnit()
    {
        //sorting the units so that the AI tewnds to use sunit it likes over others
        Unit[] units = new Unit[UnitsSettings.getSettings().getUnits().Count];
        UnitsSettings.getSettings().getUnits().CopyTo(units);

        Array.Sort(units);

        for (var i = 0; i < units.Length; i++)
        {
            if (ConnectionController.getInstance().getCoplayer().getUnitLevel(units[i].unit.UnitId) == 0)
            {
                // The entry is nulled so the walk below skips it.
                units[i].unit = null;
            }
        }

        int skipped = 0;

        for (var i = units.Length - 1; i >= 0; i--)
        {
            //this if is for chosing the unit
            if (units[i].unit != null && units[i].unit.getIUnitBluePrice() <= enemyMoney.getValue() && units[i].unit.AICompatible(!ConnectionController.getInstance().isHost()))
            {
                // Random.Range(0, 0.99) must exceed 0.65 - 0.2·skipped. The first candidate is
                // taken about 34% of the time, the next about 55%, then about 75% and about 95%,
                // and the fifth is always taken because the threshold falls below zero.
                if (UnityEngine.Random.Range(0f, 0.99f) > 0.65f - skipped * 0.2f)
                {
                    return units[i].unit.UnitId;
                }

                skipped++;
            }
        }

        return 1;
    }

    //called when Cloningpart is over
    public override void OnStartCloning()
    {
        base.OnStartCloning();

        mUiManager.mInstance.setPlayMode();
        // The host and peer sides take different paths in the spawn machine. Only the host path
        // later sends the spawn messages.
        if (hasAuthority())
        {
            // Arguments are always ordered host unit first, then peer unit, whichever side this
            // machine is.
            MultiplayerSpawnMachineController.instance.StartCloningHost(ConnectionController.getInstance().isHost()?playerUnit:otherPlayerUnit, ConnectionController.getInstance().isHost() ? otherPlayerUnit : playerUnit, MultiplayerCloningManager.instance.getCloneCount());
        }
        else
        {
            MultiplayerSpawnMachineController.instance.StartCloningPeer(ConnectionController.getInstance().isHost() ? playerUnit : otherPlayerUnit, ConnectionController.getInstance().isHost() ? otherPlayerUnit : playerUnit, MultiplayerCloningManager.instance.getCloneCount());
        }
    }

    public GameObject SpawnBaseSlot(int slotID, bool isEquipment, Transform spawnPlace, bool local)
    {
        // Spawns what a base slot holds. Content 0 means an empty slot and gives null. Otherwise
        // the content is an equipment or unit id, spawned at the level from this player's progress
        // or from the coplayer's.
        int content = 0;

        if(local)
        {
            int[] array = Singleton<UserProgressManager>.Instance.getBaseProgress().getCurrentBase().SlotContent;
            // The local side reads its own current base, and the remote side reads the coplayer's
            // base.
            content = array[slotID];
        }
        else
        {
            content = otherPlayerBase.SlotContent[slotID];
        }


        if (content == 0)
            return null;

        if (isEquipment)
        {
            return BaseSettings.getSettings().getEquipmentUnit(content).SpawnEquipmentUnit(spawnPlace.position, local?Singleton<UserProgressManager>.Instance.getUnitLevel(content): ConnectionController.getInstance().getCoplayer().getUnitLevel(content));
        }

        return UnitsSettings.getUnit(content).SpawnAI(spawnPlace.position, local ? Singleton<UserProgressManager>.Instance.getUnitLevel(content) : ConnectionController.getInstance().getCoplayer().getUnitLevel(content));
    }

    //for unit spawn  
    //called when unit should be spawned
    public override void SpawnUnit(int unitId, bool host)
    {
        // The second argument is true when the unit belongs to the other machine, and host says
        // which side it spawns for.
        var playerUnitGO = UnitsSettings.getUnit(unitId).MultiplayerSpawn(MultiplayerSpawnMachineController.instance.GetSpawnPlace(host), host != ConnectionController.getInstance().isHost(), host);

        // The unit belongs to this player when its host flag matches this machine's role.
        if (host == ConnectionController.getInstance().isHost())
        {
            playerSpawned = true;
            currentPlayerUnitGO = playerUnitGO;

            CameraController.instance.setFollowTarget(playerUnitGO.transform);

            Singleton<GlobalCallbacksManager>.Instance.multiplayerUnitCreated(unitId);
        }
        else
        {
            coplayerSpawned = true;
            otherPlayerUnitGO = playerUnitGO;
        }
    }

    protected void KillCurrentPlayer()
    {
        Debug.Log("Kill current player");
        // The playerDead check stops the local player from dying twice.
        if (currentPlayerUnitGO != null && !playerDead)
        {
            currentPlayerUnitGO.GetComponent<MultiplayerPlayerCharacter>().onDie(false);
            OnLocalPlayerDied();
        }

        // In solo mode the AI opponent is killed too.
        if(mNetworkBehaviour.SOLO_MODE)
        {
            if(otherPlayerUnitGO != null && !otherPlayerDead)
            {
                otherPlayerUnitGO.GetComponent<MultiplayerPlayerCharacter>().onDie(false);
                OnRemotePlayerDied();
            }
        }
    }

    //called when local player died
    public override void OnLocalPlayerDied()
    {
        Debug.Log("local player died");
        playerDead = true;
        // Tells the other player about the death before anything else.
        sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte)NetworkMessageType.PlayerDied), true, false);

        // This side's recording is sent to the other player only if more rounds remain.
        if (!IsLastRound())
        {
            connectionHandler.sendRunnableMessage(new RunnableMessageUnitRecording(MultiplayerCloningManager.instance.getCurrentRecording(ConnectionController.getInstance().isHost()), ConnectionController.getInstance().isHost()), false);
        }

        //if other player is not dead follow them
        if (!otherPlayerDead && otherPlayerUnitGO != null)
        {
            CameraController.instance.setSmoothFollowTarget(otherPlayerUnitGO.transform);
        }
        else if (otherPlayerDead)
        {
            OnBothPlayersDead();
        }
    }

    public virtual void OnRemotePlayerDied()
    {
        otherPlayerDead = true;
        // Whichever death is reported second triggers OnBothPlayersDead.
        if (playerDead)
        {
            OnBothPlayersDead();
        }
    }

    protected void SynchronizePlayers()
    {
        // Online play pauses and shows the sync panel. Solo play moves on to the next round
        // directly.
        if (!mNetworkBehaviour.SOLO_MODE)
        {
            ShowSync();
        }
        else
        {
            StartNextRound();
        }
    }

    public void OnPlayerDiedAndSynced(bool enemy = true)
    {
        // The message names the side whose player died. On the host with enemy true, the dead side
        // is the peer, so PeerReady is sent.
        if (ConnectionController.getInstance().isHost() == enemy)
        {
            sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte)NetworkMessageType.PeerReady), true, true);
        }
        else
        {
            sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte)NetworkMessageType.HostReady), true, true);
        }
    }

    protected override void ClearGameState()
    {
        // Network and cloning static state are cleared along with this object, and time is left
        // paused.
        mNetworkBehaviour.clearState();
        MultiplayerCloningManager.clearCloningState();
        Destroy(gameObject);
        PauseGame();
    }

    public override void Exit(int toScene = 1)//leave agterwards
    {
        // The default menu scene 1 is replaced by scene 5 for multiplayer.
        if(toScene == 1)
        {
            toScene = 5;
        }

        if (ConnectionController.getInstance() != null)
        {
            // The room is left before the scene changes.
            ConnectionController.getInstance().LeaveRoomAndCancelMatchmaking(false);
        }

        Singleton<SceneTransitionManager>.Instance.goToScene(toScene);
        ClearGameState();
    }

    private void ShowSync()
    {
        PauseGame();

        mUiManager.mInstance.showSynchronizingPanel(true);
    }

    public override void StartNextRound()
    {
        PauseGame();


        // Cloning state is prepared before the current scene reloads for the next round.
        MultiplayerCloningManager.instance.prepareForNextRound();
        Singleton<SceneTransitionManager>.Instance.goToScene(MainSceneManager.getCurrentBuildIndex());
    }

    public abstract void endRound();

    //called when machine is destroyed - means the end of the game
    //and Stopped Test mode
    public abstract void machineDestroyed();

    protected abstract void attackSuccessful();

    protected abstract void OnBothPlayersDead();
    protected abstract void attackUnsuccessful();

    protected virtual void connectionLost(bool local)
    {
        // A local disconnect, or a remote one in casual non-training mode, ends the match. Unless
        // the local player has already chosen a unit, AutoSelect picks one, then a ranked loss is
        // recorded, time pauses and the disconnected panel shows. This method casts itself to
        // SkirmishGameController, so it needs that subclass.
        if (local || ((SkirmishGameController)this).isInCasualMode() && !((SkirmishGameController)this).isInTraining())
        {
            if (!playerSelectedUnit)
            {
                mUnitSelectionManager.instance.AutoSelect();
            }

            Singleton<SkirmishRatingManager>.Instance.rankedMatchLost();
            GameTimeController.instance.pauseTime(true);
            mUiManager.mInstance.showDisconnectedPanel(((SkirmishGameController)this).isInCasualMode());
        }
        else
        {
            // Otherwise the local machine finishes the remote side's pending steps. It picks an AI
            // unit if only the local player has chosen.
            if (!otherPlayerSelectedUnit && playerSelectedUnit)
            {
                OnUnitSelected(pickAIUnit() , false);
            }

            // If both units were chosen but not yet spawned, a machine that is not the host sends
            // the missing spawn messages.
            if (!ConnectionController.getInstance().isHost() && otherPlayerSelectedUnit && playerSelectedUnit && !playerSpawned)
            {
                MultiplayerSpawnMachineController.instance.SpawnPeerClone();                
            }

            if (!ConnectionController.getInstance().isHost() && otherPlayerSelectedUnit && playerSelectedUnit && !coplayerSpawned)
            {
                MultiplayerSpawnMachineController.instance.SpawnHostClone();
            }
            
            if (coplayerSpawned && !otherPlayerDead)
            {
                // A spawned opponent whose object is gone or whose health reports dead counts as
                // died.
                if (otherPlayerUnitGO == null || otherPlayerUnitGO.GetComponent<HealthCounter>().isDead())
                {
                    OnRemotePlayerDied();
                }
            }

            // While more rounds remain, ready messages are sent for whichever sides are dead, as
            // the peer would have done.
            if (otherPlayerDead)
            {
                if (!IsLastRound())
                {
                    OnPlayerDiedAndSynced();
                }
            }

            if (playerDead)
            {
                if (!IsLastRound())
                {
                    OnPlayerDiedAndSynced(false);
                }
            }
        }
        // Solo mode is set in either case, so later logic takes its solo branches.
        mNetworkBehaviour.SOLO_MODE = true;
    }

    protected override void OnBackButtonPressed()
    {
    }

    public override void RestartMission()
    {
        // The current scene reloads before ClearGameState destroys this object.
        Singleton<SceneTransitionManager>.Instance.goToScene(MainSceneManager.getCurrentBuildIndex());
        ClearGameState();
    }
}
