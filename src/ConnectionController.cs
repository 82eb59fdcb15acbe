/*
 * Keeps one connection manager alive across scenes and routes multiplayer traffic through it.
 * connect creates or reuses the client and waits in a coroutine until the client's success
 * callback sets the connected flag. Each matchmaking entry point first resets per-match state
 * through prepareForConnection, then runs a coroutine that waits for the client's result and
 * passes it on. Incoming messages pass through here so latency pings reach the LatencyCalculator
 * before the active connection handler sees them, and outgoing sends are dropped while offline or
 * solo. Leaving a room notifies the handler, stops latency timing and halts every coroutine on
 * this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConnectionController : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake; any later copy destroys itself, and exit clears it so a new
    /// controller can register.
    /// </summary>
    private static ConnectionController instance;
    private mPhotonClient connectionClient;
    /// <summary>
    /// Written only by the client's connect callback: true on success, false on loss.
    /// </summary>
    private bool connected;
    public mNetworkConnectionHandler connectionHandler;
    private LatencyCalculator latencyCalculator;
    private mPlayer coPlayer;

    public enum MatchmakingResult {
        WAITING,
        SUCCESS,
        INVITATION_DECLINED,
        NO_CONNECTION
    }

    public static ConnectionController getInstance()
    {
        return ConnectionController.instance;
    }

    void Awake()
    {
        // A second controller arriving with a newly loaded scene removes itself, so the first
        // keeps its client and state.
        if (ConnectionController.instance != null)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        ConnectionController.instance = this;
    }

    public void connect(Action callback)
    {
        // Clearing offline mode is what lets SendMessageToOtherPlayer pass messages to the client.
        mNetworkBehaviour.OFFLINE_MODE = false;
        StartCoroutine(connectRoutine(callback));
    }

    IEnumerator connectRoutine(Action callback)
    {
        Debug.Log("Connecting to photon - 1");
        // The client is reused across calls, so reconnecting does not create a second one.
        if (connectionClient == null) {
            connectionClient = mPhotonClient.createClient();
        }

        connectionClient.connect((bool state) => {
            if (state) {
                connectionSucces();
            } else {
                connectionLost();
            }
        });

        // Polls once per frame; if the connection fails, the callback is not invoked and the
        // coroutine keeps waiting until coroutines are stopped.
        while (!connected) {
            yield return null;
        }

        callback.Invoke();
    }
    
    private void connectionLost()
    {
        connected = false;
    }

    private void connectionSucces()
    {
        connected = true;
    }

    public void exit()
    {
        if (connectionClient != null) {
            connectionClient.destroy();
        }

        // Clearing the static reference lets a fresh controller's Awake register itself later.
        instance = null;
        mNetworkBehaviour.OFFLINE_MODE = true;
        Destroy(gameObject);
    }

    public void onConnectionEnded(bool local = false)
    {
        LeaveRoomAndCancelMatchmaking(local);
    }

    private void prepareForConnection(mNetworkConnectionHandler handler)
    {
        mNetworkBehaviour.SOLO_MODE = false;
        coPlayer = null;
        // A new calculator per match means the latency estimate starts again from its default.
        latencyCalculator = new LatencyCalculator();
        connectionHandler = handler;
    }

    public void inviteToCasualSkirmish(Action<MatchmakingResult> callback, string playerId)
    {
        prepareForConnection(new SkirmishCasualQuickplayLobbyConnectionHandler());
        StartCoroutine(inviteToCasualSkirmishRoutine(callback, playerId));
    }

    IEnumerator inviteToCasualSkirmishRoutine(Action<MatchmakingResult> callback, string playerId)
    {
        MatchmakingResult result = MatchmakingResult.WAITING;
        // The second callback receives the created room's name and sends it to the invited player
        // as a multiplayer invite through PlayfabManager.
        connectionClient.createCasualSkirmishInviteRoom(playerId, (MatchmakingResult res) => { matchFound(res); callback.Invoke(res); }, (string roomName) => {
            Singleton<PlayfabManager>.Instance.invitePlayerToMultiMatch(playerId, PvpModes.SKIRMISH_CASUL_LOBBY, roomName);
        });

        while (result == MatchmakingResult.WAITING) {
            yield return null;
        }

        callback.Invoke(result);
    }

    public void acceptInviteToCasualSkirmish(Action<MatchmakingResult> callback, Invitation invitation)
    {
        prepareForConnection(new SkirmishCasualQuickplayLobbyConnectionHandler());
        StartCoroutine(acceptInviteToCasualSkirmishRoutine(callback, invitation));
    }

    IEnumerator acceptInviteToCasualSkirmishRoutine(Action<MatchmakingResult> callback, Invitation invitation)
    {
        MatchmakingResult result = MatchmakingResult.WAITING;
        // The room id comes from the invitation; the callback only records the result, which the
        // loop below waits on.
        connectionClient.joinInvitedRoom(invitation.roomId, (MatchmakingResult res) => { result = res; });

        while (result == MatchmakingResult.WAITING) {
            yield return null;
        }

        matchFound(result);
        callback.Invoke(result);
    }

    public void findRankedQuickplaySkirmishMatch(Action<MatchmakingResult> callback)
    {
        prepareForConnection(new SkirmishCasualQuickplayLobbyConnectionHandler());
        StartCoroutine(findRankedSkirmishMatchRoutine(callback));
    }

    IEnumerator findRankedSkirmishMatchRoutine(Action<MatchmakingResult> callback)
    {
        MatchmakingResult result = MatchmakingResult.WAITING;
        // Ranked matchmaking is given the player's current skirmish rating.
        connectionClient.joinRankedSkirmishRoom((MatchmakingResult res) => { result = res; }, Singleton<SkirmishRatingManager>.Instance.getRating());

        while(result == MatchmakingResult.WAITING) {
            yield return null;
        }

        matchFound(result);
        callback.Invoke(result);
    }

    /// <summary>
    /// Once a match is found the co-player is known, and the host starts timing the latency.
    /// </summary>
    private void matchFound(MatchmakingResult result)
    {
        // Only the host sends latency pings; the peer just answers them from MessageReceived.
        if (result == MatchmakingResult.SUCCESS && isHost()) {
            StartCoroutine(latencyCalculator.latencyCalculatingRoutine());
        }
    }

    public int getLatency()
    {
        return latencyCalculator.getLatencyInMs();
    }

    private float pauseTime;

    void OnApplicationPause(bool pause)
    {
        Debug.Log("Connection pause - " + Time.realtimeSinceStartup);
        // Resuming more than four seconds after pausing counts as a local connection loss: paused
        // at 10.0 and resumed at 15.0 gives 14.0 < 15.0, so the room is left.
        if (pause)
        {
            pauseTime = Time.realtimeSinceStartup;
        } else if (pauseTime + 4 <  Time.realtimeSinceStartup)
        {
            LeaveRoomAndCancelMatchmaking(true);
        } 
    }
    
    public void LeaveRoomAndCancelMatchmaking(bool localConnectionLost = false)
    {
        if (connectionHandler != null)
        {
            // The handler learns whether the loss was on this side or the other player's.
            connectionHandler.onDisconnect(localConnectionLost);
            if (latencyCalculator != null) latencyCalculator.stop();
        }

        connectionClient.leaveRoom();
        // This also ends any pending matchmaking wait and the host's latency coroutine, since both
        // run on this component.
        StopAllCoroutines();
    }

    public void sendPlayerData()
    {
        // Sends this player's profile (nickname, base, unit levels, undeducted rating, cloning
        // machine level) as a set-coplayer message, with toAll false.
        connectionHandler.sendRunnableMessage(
            new mSetCoplayerRunnableMessage(
                new mPlayer(
                    Singleton<PlayfabManager>.Instance.getNickname(),
                    Singleton<UserProgressManager>.Instance.getBaseProgress().getCurrentBase(),
                    Singleton<UserProgressManager>.Instance.getUnitLevelsDictionary(),
                    Singleton<SkirmishRatingManager>.Instance.getUndeductedRating(),
                    Singleton<UserProgressManager>.Instance.getMpCloningMachineLevel()
                    )
                ), false
        );
    }

    public void sendRunnableMessage(mNetworkRunnableMessage message, bool toAll = true)
    {
        connectionHandler.sendRunnableMessage(message, toAll);
    }

    public void MessageReceived(byte[] data, byte eventCode)
    {
        // Pings are read by role: the host treats one as the reply to its own ping, the peer reads
        // the host's latest sample from it.
        if (eventCode == mNetworkEventCode.REFRESH_LATENCY) {
            if (isHost()) {
                latencyCalculator.peerResponseReceived();
            } else {
                latencyCalculator.hostMessageReceived(data);
            }
        }
        // Every message, pings included, is then passed on to the handler.
        connectionHandler.handleMessage(data, eventCode, false);
    }

    public void SendMessageToAll(bool reliable, byte eventCode, byte[] data) {
        // The local handler gets the message first, then it is sent to the other player.
        connectionHandler.handleMessage(data, eventCode, reliable);
        SendMessageToOtherPlayer(reliable, eventCode, data);
    }

    public void SendMessageToOtherPlayer(bool reliable, byte eventCode, byte[] data)
    {
        // Offline or solo play has no other player, so nothing reaches the client.
        if (mNetworkBehaviour.OFFLINE_MODE || mNetworkBehaviour.SOLO_MODE)
        {
            return;
        }
        connectionClient.sendMessage(reliable, eventCode, data);
    }

    public bool isHost()
    {
        return connectionClient.isHost;
    }

    public void setHost(bool host)
    {
        connectionClient.isHost = host;
    }

    public bool isConnected()
    {
        return connected;
    }

    public bool isInRoom()
    {
        return connectionClient.isInRoom();
    }

    public mPlayer getCoplayer()
    {
        return coPlayer;
    }

    public void setCoplayer(mPlayer player)
    {
        this.coPlayer = player;
    }

}
