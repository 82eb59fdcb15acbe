/*
 * Runs a skirmish match as two stages in the same scene. The host attacks first, and when that
 * attack succeeds or fails a FirstRoundEnded message records the outcome; the host role is then
 * flipped and the scene reloaded for the return stage. The outcome lives in the static firstTurn,
 * together with static lists of used clones, so it survives that reload. The second stage reads it
 * to limit its rounds and last-round time and to settle the match, and Exit clears it. Round and
 * stage flags guard the many entry points (deaths, machine destruction, surrender, timer,
 * disconnection) so each outcome is acted on once. Outcomes are reported by the side for which
 * hasAuthority holds and broadcast as network messages, which receiveNetworkMessage turns into
 * result sequences on both sides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkirmishGameController : MultiplayerGameController
{

    /// <summary>
    /// Number of clone rounds an attacker gets unless a successful first stage lowers it; see
    /// getMaxRoundCount.
    /// </summary>
    private const int MAX_ROUND_COUNT = 8;
    private const float TIME_FOR_LONE_PLAYER = 2f;
    private const float TIME_FOR_ROUND = 45f;
    private const float TIME_INCREMENT_PER_ROUND = 10f;

    /// <summary>
    /// Static, so the mode set before the scene loads applies to both stages.
    /// </summary>
    public static bool casual = false;

    /// <summary>
    /// Null during the first stage; set from the FirstRoundEnded message and cleared only by Exit.
    /// </summary>
    private static SkirmishTurnResult firstTurn;
    /// <summary>
    /// Attacker clone deaths in the current round, reset in RoundStart and compared in
    /// allAttackerClonesDead.
    /// </summary>
    private int attackerClonesDied = 0;
    private static List<int> clonesUsedAttack = new List<int>();
    private static List<int> clonesUsedDefense = new List<int>();

    /// <summary>
    /// Stays set once the final result arrives; the four flags below are reset each round in
    /// RoundAwake.
    /// </summary>
    private bool matchHasEnded = false;
    private bool roundEnded = false;
    private bool stageEnded = false;
    private bool isMachineDestroyed = false;
    private bool isAttackerSurrendered = false;

    public override void MissionAwake()
    {
        base.MissionAwake();

        Singleton<GlobalCallbacksManager>.Instance.skirmishMissionAwake(isInCasualMode(), isInTraining());
    }

    public override void RoundAwake()
    {
        base.RoundAwake();

        roundEnded = false;
        stageEnded = false;
        isMachineDestroyed = false;
        isAttackerSurrendered = false;

        // The host is the attacker; once switchSidesAndRestart flips the host flag, the other
        // player attacks in the reloaded scene.
        IsAttacker = ConnectionController.getInstance().isHost();

        Singleton<GlobalCallbacksManager>.Instance.skirmishRoundAwake(IsAttacker);
    }

    public override void RoundStart()
    {
        mUiManager.mInstance.showExitButton(isInTraining());
        base.RoundStart();

        createBase();

        attackerClonesDied = 0;
        // Round 1 gets no money or unit selection. From round 2 the counter shows CurrentRound
        // minus 1 over the maximum, e.g. "1/8" in round 2.
        if (CurrentRound > 1)
        {
            dealMoney();
            mUiManager.mInstance.showCloneCountText((CurrentRound - 1) + "/" + getMaxRoundCount());
            mUnitSelectionManager.instance.initialize();
            mUiManager.mInstance.showMoreButton(!isInTraining());
        }
    }

    protected override void ShowPreview()
    {
        base.ShowPreview();
        mUiManager.mInstance.showPlayerCards();
    }

    public override void OnStartCloning()
    {
        base.OnStartCloning();

        // Round length grows by 10 s per round: round 2 gets 45 s and round 5 gets 75 s. Only the
        // last round of the second stage, after a successful first attack, is instead capped at
        // the round time the first attacker needed.
        if (!IsLastRound() || firstTurn == null || !firstTurn.Succes)
        {
            mUiManager.mInstance.showSkirmishTime(TIME_FOR_ROUND + TIME_INCREMENT_PER_ROUND * (CurrentRound - 2));
        }
        else
        {
            mUiManager.mInstance.showSkirmishTime(firstTurn.Time);
        }

        // In solo play, when the local player defends outside casual mode and past tutorial stage
        // 4, the attacker surrenders in about a third of rounds, after 3 to 10 seconds.
        if (mNetworkBehaviour.SOLO_MODE && !ConnectionController.getInstance().isHost() && !isInCasualMode() && Singleton<UserProgressManager>.Instance.TutorialStage > 4 
            && UnityEngine.Random.Range(0, 1f) < 0.33f)
        {
            Invoker.InvokeDelayed(attackerSurrendered, UnityEngine.Random.Range(3f, TIME_INCREMENT_PER_ROUND));
        }

    }

    private int getMaxRoundCount()
    {
        // After a successful first stage the second attacker gets exactly as many clones as the
        // first one used; otherwise the full eight.
        if (firstTurn == null || !firstTurn.Succes)
        {
            return MAX_ROUND_COUNT;
        }
        return firstTurn.Clones;
    }

    public override void OnUnitSelected(int unitId, bool me)
    {
        base.OnUnitSelected(unitId, me);

        // Each player records only its own picks, into the attack or defence list by its current
        // role; being static, the lists keep first-stage picks across the reload.
        if (me && ConnectionController.getInstance().isHost())
        {
            clonesUsedAttack.Add(unitId);
        }
        else if (me && !ConnectionController.getInstance().isHost())
        {
            clonesUsedDefense.Add(unitId);
        }

    }

    private void dealMoney()
    {

        // The host (attacker) receives the round-dependent attacker income and adds the flat
        // defender income to the opponent's shown money; the peer mirrors this. The next-turn
        // preview shows 0 on the last round, since none follows.
        if (ConnectionController.getInstance().isHost())
        {
            MoneyManager.instance.addMoney(BaseSettings.getcoinsPerTurnAttacker(CurrentRound));
            enemyMoney.setValue(enemyMoney.getValue() + BaseSettings.getcoinsPerTurn());

            if (!IsLastRound())
            {
                mUiManager.mInstance.showNextTurnCoins(BaseSettings.getcoinsPerTurnAttacker(CurrentRound + 1));
            }
            else
            {
                mUiManager.mInstance.showNextTurnCoins(0);
            }
        }
        else
        {
            MoneyManager.instance.addMoney(BaseSettings.getcoinsPerTurn());
            enemyMoney.setValue(enemyMoney.getValue() + BaseSettings.getcoinsPerTurnAttacker(CurrentRound));

            if (!IsLastRound())
            {
                mUiManager.mInstance.showNextTurnCoins(BaseSettings.getcoinsPerTurn());
            }
            else
            {
                mUiManager.mInstance.showNextTurnCoins(0);
            }
        }
    }

    private void createBase()
    {
        CloneBase baseToUse;

        // The attacker plays against the opponent's base and the defender builds its own. The
        // layout is initialised with the role, and the skin is spawned separately.
        if (IsAttacker)
        {
            baseToUse = otherPlayerBase;
        }
        else
        {
            baseToUse = Singleton<UserProgressManager>.Instance.getBaseProgress().getCurrentBase();
        }

        GameObject layout = UnityEngine.Object.Instantiate(baseToUse.getLayout().getLayoutPrefab());
        layout.GetComponent<BaseController>().Initialise(IsAttacker);
        UnityEngine.Object.Instantiate(baseToUse.getSkin().getSkinPrefab());
    }

    protected override void connectionLost(bool local)
    {
        // Once the match result has arrived, a disconnect only switches to solo mode and skips the
        // handling below.
        if (matchHasEnded)
        {
            mNetworkBehaviour.SOLO_MODE = true;
            return;
        }
        base.connectionLost(local);

        if (!local && !matchHasEnded)
        {

            // If the opponent drops during the last round, any outcome already flagged but not yet
            // turned into a stage end is run again here: a destroyed machine, a surrender, or both
            // players dead.
            if (IsLastRound())
            {
                if (isMachineDestroyed && !stageEnded)
                {
                    machineDestroyed();
                }

                if (isAttackerSurrendered && !stageEnded)
                {
                    attackUnsuccessful();
                }

                if (playerDead && otherPlayerDead && !stageEnded)
                {
                    attackUnsuccessful();
                }
            }

            // A round that had already ended is finished by killing the local player.
            if (roundEnded)
            {
                KillCurrentPlayer();
            }
        }

    }

    public override void OnLocalPlayerDied()
    {
        // Ignored once the round's outcome is fixed or the local death was already handled.
        if (isMachineDestroyed || playerDead || isAttackerSurrendered)
        {
            return;
        }

        if (!otherPlayerDead)
        {
            // With the opponent still alive, the host checks whether its own death leaves no
            // attacker clones; OnRemotePlayerDied does the same on the peer.
            if (ConnectionController.getInstance().isHost() && allAttackerClonesDead())
            {
                allAttackersDead();
            }
        }

        base.OnLocalPlayerDied();
    }

    public override void OnRemotePlayerDied()
    {
        if (otherPlayerDead)
        {
            return;
        }

        if (!playerDead)
        {
            if (!ConnectionController.getInstance().isHost() && allAttackerClonesDead())
            {
                allAttackersDead();
            }
        }

        base.OnRemotePlayerDied();
    }

    private void allAttackersDead()
    {
        // No-op once the round has ended; otherwise the round ends 2 s after the message is shown.
        if (roundEnded)
        {
            return;
        }

        mUiManager.mInstance.hideTimer();
        ToastMessageManager.showMessage("All attacker troops have been defeated!", null);
        Invoker.InvokeDelayed(endRound, 2.0f);
    }

    protected override void OnBothPlayersDead()
    {
        // Both players dead ends the stage as a failed attack only in the last round; earlier
        // rounds synchronise for the next one.
        if (IsLastRound())
        {
            attackUnsuccessful();
        }
        else
        {
            SynchronizePlayers();
        }
    }

    private void OnCloneDied(bool enemy)
    {
        // A clone belongs to the attacker when its enemy flag differs from the host flag: the
        // host's own clones (enemy false), or on the peer the opponent's (enemy true). The round
        // ends early once enough have died while the attacking player is also dead.
        if (enemy != ConnectionController.getInstance().isHost())
        {
            attackerClonesDied++;
            if (allAttackerClonesDead())
            {
                if (playerDead && ConnectionController.getInstance().isHost() || otherPlayerDead && !ConnectionController.getInstance().isHost())
                {
                    allAttackersDead();
                }
            }
        }
    }

    private bool allAttackerClonesDead()
    {
        // Round n needs n minus 2 attacker clone deaths, e.g. 3 in round 5.
        return attackerClonesDied >= CurrentRound - 2;
    }

    public SkirmishTurnResult getFirstTurnResult()
    {
        return firstTurn;
    }

    protected override bool IsLastRound()
    {
        // With the default maximum of 8, round 9 and later count as last. After a first attack
        // that succeeded in round 5 and reported 4 clones, round 5 is last.
        return CurrentRound > getMaxRoundCount();
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled or destroyed controller stops receiving
        // clone deaths.
        Singleton<GlobalCallbacksManager>.Instance.onMultiplayerCloneDied += OnCloneDied;
    }

    void OnDisable()
    {
        Singleton<GlobalCallbacksManager>.Instance.onMultiplayerCloneDied -= OnCloneDied;
    }

    public bool isInCasualMode()
    {
        return casual;
    }

    public bool isInTraining()
    {
        // Training is a casual match in solo mode.
        return isInCasualMode() && mNetworkBehaviour.SOLO_MODE;
    }

    public override void endRound()
    {
        // Repeat calls, and calls after the machine fell, are ignored. The defender machine is
        // made invulnerable, so it cannot be destroyed in the 2.5 s before the local player is
        // killed.
        if (roundEnded || isMachineDestroyed)
        {
            return;
        }

        BaseUiManager.instance.showUnitControl(false);
        roundEnded = true;
        SkirmishMachinesController.instance.setMachinesInvulnerable();
        Invoker.InvokeDelayed(KillCurrentPlayer, 2.5f);
    }

    protected override void attackUnsuccessful()
    {
        // Only the authoritative side reports, and not after the stage ended. In the first stage
        // the report carries failure and the full eight clones; in the second it ends the match.
        if (!hasAuthority() || stageEnded)
        {
            return;
        }

        Debug.Log("SKIRMISHGAME - last round ended");

        if (firstTurn == null)
        {
            // Field order is boolean, int, float, float; receiveNetworkMessage reads them back in
            // that order.
            sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte)NetworkMessageType.FirstRoundEnded)
                .addBooleans(false)
                .addInts(MAX_ROUND_COUNT)
                .addFloats(GameTimeController.instance.getCurrentRoundTime())
                .addFloats(GameTimeController.instance.getCurrentMissionTime()), true, true);
        }
        else
        {
            sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte)NetworkMessageType.MatchEnded)
                .addBooleans(false), true, true);
        }
    }

    private void switchSidesAndRestart()
    {
        // Flipping the host flag swaps attacker and defender; static fields such as firstTurn
        // carry over the scene reload.
        ConnectionController.getInstance().setHost(!ConnectionController.getInstance().isHost());
        ClearGameState();
        Singleton<SceneTransitionManager>.Instance.goToScene(MainSceneManager.getCurrentBuildIndex());

    }

    protected override void attackSuccessful()
    {
        if (firstTurn == null)
        {
            // The clone count is CurrentRound minus 1, the clones used so far; e.g. success in
            // round 5 reports 4.
            sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte)NetworkMessageType.FirstRoundEnded)
                .addBooleans(true)
                .addInts(CurrentRound - 1)
                .addFloats(GameTimeController.instance.getCurrentRoundTime())
                .addFloats(GameTimeController.instance.getCurrentMissionTime()), true, true);
        }
        else
        {
            sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte)NetworkMessageType.MatchEnded)
                .addBooleans(true), true, true);
        }
    }

    public override void machineDestroyed()
    {
        if (roundEnded || stageEnded)
        {
            return;
        }
        Debug.Log("SKIRMISHGAME - machine destroyed");

        // Setting the flag makes endRound, OnLocalPlayerDied and attackerSurrendered ignore later
        // calls this round.
        isMachineDestroyed = true;
        mUiManager.mInstance.hideTimer();

        if (hasAuthority())
        {
            attackSuccessful();
        }
    }

    public void surrender()
    {
        // Only sends the request; the surrender is applied when AttackerSurrender is handled in
        // receiveNetworkMessage.
        sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte)NetworkMessageType.AttackerSurrender), true, true);
        
    }

    public void attackerSurrendered()
    {
        if (roundEnded || isMachineDestroyed || isAttackerSurrendered)
        {
            return;
        }
        // Both flags are set before reporting, so the timer, deaths and a second surrender cannot
        // end the round again.
        roundEnded = true;
        isAttackerSurrendered = true;

        mUiManager.mInstance.hideTimer();
        mUiManager.mInstance.showUnitControl(false);
        ToastMessageManager.showMessage("The attacker surrendered!", null);
        if (hasAuthority())
        {
            attackUnsuccessful();
        }
    }

    public override void Exit(int toScene = 1)
    {
        // Clearing the statics makes the next match begin with a first stage.
        firstTurn = null;
        clonesUsedAttack = new List<int>();
        clonesUsedDefense = new List<int>();
        base.Exit(toScene);
    }

    IEnumerator showTrainingResult()
    {
        mUiManager.mInstance.showUnitControl(false);
        Singleton<GlobalCallbacksManager>.Instance.skirmishStageEnded();

        // Training ends after one stage without switching sides.
        if (firstTurn.Succes)
        {
            yield return attackSuccesfulRoutine();
        }
        else
        {
            yield return attackFailedRoutine();
        }

        yield return new WaitForSecondsRealtime(1.5f);
        GameTimeController.instance.pauseTime(true);
        // True when the local side won the stage: the host after a successful attack, or the
        // defender after a failed one.
        mUiManager.mInstance.showTrainingCompleted(firstTurn.Succes == ConnectionController.getInstance().isHost());
    }

    private void setStageEnded()
    {
        mUiManager.mInstance.showUnitControl(false);
        GameTimeController.instance.pauseTime(false);
        mUiManager.mInstance.showSynchronizingPanel(false);
        Singleton<GlobalCallbacksManager>.Instance.skirmishStageEnded();
        mUiManager.mInstance.showMoreButton(false);
        mUiManager.mInstance.hideBuyPanel();
    }

    IEnumerator showFirstRoundResult()
    {

        // Plays the stage outcome, shows the result, then reloads the scene with sides switched
        // after 5 more seconds.
        setStageEnded();

        if (firstTurn.Succes)
        {
            yield return attackSuccesfulRoutine();
        }
        else
        {
            yield return attackFailedRoutine();
        }

        mUiManager.mInstance.showSkirmishResult();
        yield return new WaitForSecondsRealtime(2);
        ToastMessageManager.showMessage("Switching sides", null);
        yield return new WaitForSecondsRealtime(3);
        switchSidesAndRestart();
    }

    IEnumerator attackSuccesfulRoutine()
    {
        CameraController.instance.realtimeChangePosition(SkirmishMachinesController.instance.getDefenderMachine().transform.position.x);
        yield return new WaitForSecondsRealtime(3);
        ToastMessageManager.showMessage("Cloning machine destroyed!", null);
        yield return new WaitForSecondsRealtime(2);
    }

    IEnumerator attackFailedRoutine()
    {
        CameraController.instance.realtimeChangePosition(SkirmishMachinesController.instance.getAttackerMachine().transform.position.x);
        // The attacker machine's health counter is enabled and then killed to show the failed
        // siege.
        SkirmishMachinesController.instance.getAttackerMachine().GetComponent<HealthCounter>().enabled = true;
        SkirmishMachinesController.instance.getAttackerMachine().GetComponent<HealthCounter>().kill();
        yield return new WaitForSecondsRealtime(2);
        if (!ConnectionController.getInstance().isHost())
        {
            ToastMessageManager.showMessage("Base succesfuly defended!", null);
        }
        else
        {
            ToastMessageManager.showMessage("The siege was unsuccesful!", null);
        }
    }

    IEnumerator matchEnded(bool attackerWon)
    {
        setStageEnded();

        if (attackerWon)
        {
            yield return attackSuccesfulRoutine();
        }
        else
        {
            yield return attackFailedRoutine();
        }

        yield return new WaitForSecondsRealtime(2.5f);

        // Runs in the second stage, where the host is the original defender. A successful attack
        // wins for the host whatever the first stage did. A failed attack is a draw if the first
        // attack also failed; otherwise the peer, now defending, wins.
        if (attackerWon && ConnectionController.getInstance().isHost())
        {
            matchWon();
        }
        else if (attackerWon && !ConnectionController.getInstance().isHost())
        {
            matchDefeat();
        }
        else if (!attackerWon && !firstTurn.Succes)
        {
            matchDraw();
        }
        else if (!attackerWon && !ConnectionController.getInstance().isHost())
        {
            matchWon();
        }
        else
        {
            matchDefeat();
        }
    }
    private void matchDefeat()
    {
        mUiManager.mInstance.showSkirmishCompleted(SkirmishMatchResult.DEFEAT);
        // The reported time is this stage's mission time plus the first stage's, kept in
        // firstTurn.StageTime.
        Singleton<GlobalCallbacksManager>.Instance.skirmishMatchEnded(new GlobalCallbacksManager.SkirmishMatchResultData(isInCasualMode(),
            SkirmishMatchResult.DEFEAT, clonesUsedDefense, clonesUsedAttack, Singleton<UserProgressManager>.Instance.getBaseProgress().getCurrentBase(), GameTimeController.instance.getCurrentMissionTime() + firstTurn.StageTime));
    }

    private void matchDraw()
    {
        mUiManager.mInstance.showSkirmishCompleted(SkirmishMatchResult.DRAW);
        Singleton<GlobalCallbacksManager>.Instance.skirmishMatchEnded(new GlobalCallbacksManager.SkirmishMatchResultData(isInCasualMode(), 
            SkirmishMatchResult.DRAW, clonesUsedDefense, clonesUsedAttack, Singleton<UserProgressManager>.Instance.getBaseProgress().getCurrentBase(), GameTimeController.instance.getCurrentMissionTime() + firstTurn.StageTime));
    }

    private void matchWon()
    {
        mUiManager.mInstance.showSkirmishCompleted(SkirmishMatchResult.VICTORY);
        LevelsProgressManager.incrementSkirmishWins();
        Singleton<GlobalCallbacksManager>.Instance.skirmishMatchEnded(new GlobalCallbacksManager.SkirmishMatchResultData(isInCasualMode(),
            SkirmishMatchResult.VICTORY, clonesUsedDefense, clonesUsedAttack, Singleton<UserProgressManager>.Instance.getBaseProgress().getCurrentBase(), GameTimeController.instance.getCurrentMissionTime() + firstTurn.StageTime));
    }

    private void matchLost()
    {
    }

    public void stopShowingStageResult()
    {
        // Stops every coroutine on this component, including a first-stage sequence before it
        // switches sides.
        StopAllCoroutines();
    }

    protected override void receiveNetworkMessage(mNetworkBehaviourMessage message)
    {
        switch ((NetworkMessageType)message.Category)
        {
            case NetworkMessageType.HostReady:
                hostReadyForNextRound = true;
                // Whichever ready message arrives second starts the next round.
                if (hostReadyForNextRound && peerReadyForNextRound)
                {
                    StartNextRound();
                }
                break;

            case NetworkMessageType.PeerReady:
                peerReadyForNextRound = true;
                if (hostReadyForNextRound && peerReadyForNextRound)
                {
                    StartNextRound();
                }
                break;

            case NetworkMessageType.PlayerDied: //Received when other player dies
                OnRemotePlayerDied();
                break;

            case NetworkMessageType.FirstRoundEnded:
                // Marked first, so later machineDestroyed and attackUnsuccessful calls for this
                // stage are dropped.
                stageEnded = true;
                firstTurn = new SkirmishTurnResult(message.getNextBoolean(), message.getNextInt(),
                    message.getNextFloat(), message.getNextFloat());
                if (isInTraining())
                {
                    StartCoroutine(showTrainingResult());
                }
                else
                {
                    StartCoroutine(showFirstRoundResult());
                }
                Singleton<GlobalCallbacksManager>.Instance.multiplayerFirstStageEnded(firstTurn, isInCasualMode(), isInTraining());
                break;

            case NetworkMessageType.MatchEnded:
                // Only the first MatchEnded message is acted on.
                if (matchHasEnded)
                {
                    return;
                }
                else
                {
                    matchHasEnded = true;
                }
                stageEnded = true;
                bool b = message.getNextBoolean();
                StartCoroutine(matchEnded(b));
                Singleton<GlobalCallbacksManager>.Instance.multiplayerSecondStageEnded(firstTurn, b, isInCasualMode(), isInTraining());
                break;

            case NetworkMessageType.AttackerSurrender:
                attackerSurrendered();
                break;

            default:
                break;
        }
    }

    public override void OnGameWon(float time = 0)
    {
        base.OnGameWon(time);
        // Winning forces the defender machine down with 10000 bullet damage.
        SkirmishMachinesController.instance.getDefenderMachine().GetComponent<MultiplayerHealthCounter>().getHit(10000f, DamageType.Bullet);
    }

}

/// <summary>
/// Holds the first stage's outcome unchanged: whether the attack succeeded, the clones it used, its
/// last round's time and the stage's total mission time.
/// </summary>
public class SkirmishTurnResult
{

    private bool succes;
    private int clones;
    private float time;
    private float stageTime;

    public SkirmishTurnResult(bool succes, int clones, float time, float stageTime)
    {
        this.succes = succes;
        this.clones = clones;
        this.time = time;
        this.stageTime = stageTime;
    }

    public bool Succes
    {
        get
        {
            return succes;
        }
    }

    public int Clones
    {
        get { return clones; }
    }

    public float Time
    {
        get
        {
            return time;
        }
    }

    public float StageTime
    {
        get
        {
            return stageTime;
        }
    }
}
