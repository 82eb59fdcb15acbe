/*
 * Runs the Photon multiplayer session from one persistent object. It connects with custom
 * authentication, finds or creates two-player rooms for invites, casual play and rating-based
 * ranked play, and passes game events on to ConnectionController. Each matchmaking coroutine asks
 * Photon to create or join a room, retries once after five seconds if refused, then polls the
 * inRoom flag kept current by OnJoinedRoom and OnLeftRoom. Once in a room, roomSetupRoutine waits
 * for the second player, exchanges player data, decides isHost and reports through the caller's
 * callback.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class mPhotonClient : Photon.PunBehaviour
{
    public const string PHOTON_APP_ID = "YOUR_PHOTON_APP_ID";

    /// <summary>
    /// Set by resolveHost just before a successful match is reported.
    /// </summary>
    public bool isHost = false;

    /// <summary>
    /// Mirrors room membership from the Photon callbacks; every matchmaking routine polls it
    /// instead of waiting on the callbacks directly.
    /// </summary>
    private bool inRoom = false;

    /// <summary>
    /// Receives true when the master connection is up and false on disconnect; connect must run
    /// before either callback, since both invoke it directly.
    /// </summary>
    private System.Action<bool> onConnectionChange;

    /// <summary>
    /// Cleared at the start of each random-join routine and set by OnPhotonRandomJoinFailed, so a
    /// refused search ends the seven-second wait at once instead of timing out.
    /// </summary>
    private bool randomRoomJoinFailed;

    /// <summary>
    /// The object survives scene loads, so a single client keeps its connection across scenes;
    /// OnEnable hooks event reception as soon as the component is added.
    /// </summary>
    public static mPhotonClient createClient()
    {
        var gameObject = new GameObject();
        gameObject.name = "PhotonClient";
        GameObject.DontDestroyOnLoad(gameObject);
        return gameObject.AddComponent<mPhotonClient>();
    }

    /// <summary>
    /// Authenticates with the PlayFab id and Photon token from PlayfabManager; the game version "v"
    /// plus versionCode keeps this client apart from clients with a different code, since Photon
    /// matches only players sharing a game version.
    /// </summary>
    public void connect(System.Action<bool> onConnectionChange)
    {
        this.onConnectionChange = null;
        this.onConnectionChange = onConnectionChange;
        var auth = new AuthenticationValues();
        auth.AuthType = CustomAuthenticationType.Custom;
        auth.AddAuthParameter("username", Singleton<PlayfabManager>.Instance.getPlayfabId());
        auth.AddAuthParameter("token", Singleton<PlayfabManager>.Instance.getPhotonToken());
        PhotonNetwork.AuthValues = auth;

        PhotonNetwork.ConnectUsingSettings("v" + mMultiplayerVersionSettings.getSettings().versionCode);
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Debug.Log("PHOTON - otherPlayer left - " + otherPlayer.NickName);
        // Any other player leaving ends the match and is reported with false.
        ConnectionController.getInstance().onConnectionEnded(false);
    }

    public override void OnConnectionFail(DisconnectCause cause)
    {
        Debug.Log("PHOTON - connection fail - " + cause);
        // Only a disconnect by server logic passes false; every other cause passes true.
        if (cause == DisconnectCause.DisconnectByServerLogic)
        {
            ConnectionController.getInstance().onConnectionEnded(false);
        }
        else
        {
            ConnectionController.getInstance().onConnectionEnded(true);
        }
    }

    public override void OnConnectedToMaster()
    {
        Debug.Log("Photon connected to master");
        onConnectionChange.Invoke(true);
    }

    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        Debug.Log("Photon master switched");
    }

    public override void OnDisconnectedFromPhoton()
    {
        Debug.Log("Photon DISCONNECTED");
        onConnectionChange.Invoke(false);
    }

    public void destroy()
    {
        // Disconnects before destroying the object; OnDisable then unhooks the event handler.
        PhotonNetwork.Disconnect();
        GameObject.Destroy(gameObject);
    }

    public void leaveRoom()
    {
        if (isInRoom())
        {
            PhotonNetwork.LeaveRoom(true);
        }
        // Stopping coroutines ends any matchmaking still in progress, so it cannot report a result
        // or rejoin after the player has left.
        StopAllCoroutines();
    }

    public void sendMessage(bool reliable, byte eventCode, byte[] data)
    {
        // The receiving side forwards only codes below 200, so game messages need codes 0 to 199.
        PhotonNetwork.RaiseEvent(eventCode, data, reliable, RaiseEventOptions.Default);
    }

    private void receiveMessage(byte eventcode, object content, int senderid)
    {
        // Photon reserves event codes 200 and up for its own events, so only lower codes reach
        // ConnectionController; the content is cast to byte[], matching what sendMessage raises.
        if (eventcode < 200)
        {
            ConnectionController.getInstance().MessageReceived(((byte[])content), eventcode);
        }
    }

    public bool isInRoom()
    {
        return inRoom;
    }

    /// <summary>
    /// The player with the higher undeducted rating hosts, for example 120 against 100. On equal
    /// ratings the lower Photon player ID hosts, so with IDs 1 and 2 player 1 becomes host. Needs
    /// the coplayer known and a second player present, which roomSetupRoutine ensures first.
    /// </summary>
    private void resolveHost()
    {
        if (Singleton<SkirmishRatingManager>.Instance.getUndeductedRating() != ConnectionController.getInstance().getCoplayer().getRating())
        {
            isHost = Singleton<SkirmishRatingManager>.Instance.getUndeductedRating() > ConnectionController.getInstance().getCoplayer().getRating();
        }
        else
        {
            isHost = PhotonNetwork.otherPlayers[0].ID > PhotonNetwork.player.ID;
        }
    }

    public void createCasualSkirmishInviteRoom(string invitedId, System.Action<ConnectionController.MatchmakingResult> callback, System.Action<string> roomNameCallback)
    {
        StartCoroutine(createCasualSkirmishInviteRoomRoutine(roomNameCallback, callback, invitedId));
    }

    private IEnumerator createCasualSkirmishInviteRoomRoutine(System.Action<string> roomNameCallback, System.Action<ConnectionController.MatchmakingResult> callback, string invitedId)
    {
        // Two seats; with both TTLs at zero, a leaving player's slot is freed at once and the room
        // closes as soon as it is empty.
        var roomOptions = new RoomOptions();
        roomOptions.MaxPlayers = 2;
        roomOptions.PlayerTtl = 0;
        roomOptions.EmptyRoomTtl = 0;

        Debug.Log("Trying to create skirmish casual invite room.");
        // Ten random characters plus the invited id; the full name goes out through
        // roomNameCallback once the room exists.
        string roomName = "INVITED-" + RandomString(10) + "-" + invitedId;
        var couldCreate = PhotonNetwork.CreateRoom(roomName, roomOptions, null);
        if (!couldCreate)
        {
            Debug.Log("Couldnt create room - trying again");
            if (isInRoom())
            {
                PhotonNetwork.LeaveRoom(true);
            }
            // Single retry after five real-time seconds, which Time.timeScale does not affect.
            yield return new WaitForSecondsRealtime(5f);
            couldCreate = PhotonNetwork.CreateRoom(roomName, roomOptions, null);
        }
        if (!couldCreate)
        {
            Debug.Log("Couldnt create room.");
            callback.Invoke(ConnectionController.MatchmakingResult.NO_CONNECTION);
            yield break;
        }

        Debug.Log("Creating room started.");
        float startTime = Time.realtimeSinceStartup;
        // Creating a room also joins it, so this polls up to seven seconds for OnJoinedRoom.
        while (!inRoom && Time.realtimeSinceStartup < startTime + 7f)
        {
            yield return null;
        }
        if (!inRoom)
        {
            Debug.Log("Creating room unsuccesful.");
            callback.Invoke(ConnectionController.MatchmakingResult.NO_CONNECTION);
            yield break;
        }

        // Reported before any second player arrives; roomSetupRoutine then waits for the invitee.
        roomNameCallback.Invoke(roomName);
        Debug.Log("Room created - " + roomName);

        yield return roomSetupRoutine(callback);
    }

    public void joinInvitedRoom(string roomId, System.Action<ConnectionController.MatchmakingResult> callback)
    {
        StartCoroutine(joinInvitedRoomRoutine(callback, roomId));
    }

    private IEnumerator joinInvitedRoomRoutine(System.Action<ConnectionController.MatchmakingResult> callback, string roomId)
    {
        Debug.Log("Joining skirmish invite room.");
        var couldJoin = PhotonNetwork.JoinRoom(roomId);
        if (!couldJoin)
        {
            Debug.Log("Trying again to join room (wait 5 seconds).");
            if (isInRoom())
            {
                PhotonNetwork.LeaveRoom(true);
            }
            yield return new WaitForSecondsRealtime(5f);
            couldJoin = PhotonNetwork.JoinRoom(roomId);
        }
        if (!couldJoin)
        {
            Debug.Log("Joining failed");
            callback.Invoke(ConnectionController.MatchmakingResult.NO_CONNECTION);
            yield break;
        }

        Debug.Log("Joining room started");
        float startTime = Time.realtimeSinceStartup;
        while (!inRoom && Time.realtimeSinceStartup < startTime + 7f)
        {
            yield return null;
        }
        // Joining counts only if the inviter is still there; an invite room with fewer than two
        // players is left and reported as NO_CONNECTION.
        if (!inRoom || PhotonNetwork.room.PlayerCount < 2)
        {
            Debug.Log("Joining room unsuccesful.");
            callback.Invoke(ConnectionController.MatchmakingResult.NO_CONNECTION);
            if (isInRoom())
            {
                PhotonNetwork.LeaveRoom(true);
            }
            yield break;
        }
        Debug.Log("Joining room succesful");

        yield return roomSetupRoutine(callback);
    }

    /// <summary>
    /// Reached as the fallback of the casual and ranked joins; the null name lets the server choose
    /// one.
    /// </summary>
    private IEnumerator createCasualSkirmishRoomRoutine(System.Action<ConnectionController.MatchmakingResult> callback)
    {
        var roomOptions = new RoomOptions();
        roomOptions.MaxPlayers = 2;
        roomOptions.PlayerTtl = 0;
        roomOptions.EmptyRoomTtl = 0;

        // Listing skrmqkplay = 1 in the lobby is what lets the random join in
        // joinCasualSkirmishRoomRoutine find this room.
        roomOptions.CustomRoomPropertiesForLobby = new string[] { "skrmqkplay" };
        roomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "skrmqkplay", 1 } };

        Debug.Log("Trying to create skirmish casual room.");
        var couldCreate = PhotonNetwork.CreateRoom(null, roomOptions, null);
        if (!couldCreate)
        {
            Debug.Log("Couldnt create room.");
            callback.Invoke(ConnectionController.MatchmakingResult.NO_CONNECTION);
            yield break;
        }

        Debug.Log("Creating room started.");
        float startTime = Time.realtimeSinceStartup;
        while (!inRoom && Time.realtimeSinceStartup < startTime + 7f)
        {
            yield return null;
        }
        if (!inRoom)
        {
            Debug.Log("Creating room unsuccesful.");
            callback.Invoke(ConnectionController.MatchmakingResult.NO_CONNECTION);
            yield break;
        }
        Debug.Log("Creating room succesful.");

        yield return roomSetupRoutine(callback);
    }

    public void joinCasualSkirmishRoom(System.Action<ConnectionController.MatchmakingResult> callback)
    {
        StartCoroutine(joinCasualSkirmishRoomRoutine(callback));
    }

    private IEnumerator joinCasualSkirmishRoomRoutine(System.Action<ConnectionController.MatchmakingResult> callback)
    {
        // Reset before the request so a failure flag left by an earlier search cannot end this
        // wait early.
        randomRoomJoinFailed = false;

        Debug.Log("Joining skirmish casual room.");
        var expectedCustomRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "skrmqkplay", 1 } };
        // Matches only rooms whose lobby property skrmqkplay equals 1 and whose maximum is two
        // players.
        var couldJoin = PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, 2);
        if (!couldJoin)
        {
            Debug.Log("Trying again to join room (wait 5 seconds).");
            if (isInRoom())
            {
                PhotonNetwork.LeaveRoom(true);
            }
            yield return new WaitForSecondsRealtime(5f);
            couldJoin = PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, 2);
        }
        if (!couldJoin)
        {
            Debug.Log("Joining failed");
            // With no room to join, this player becomes the waiting side and creates a casual room
            // with the same callback.
            StartCoroutine(createCasualSkirmishRoomRoutine(callback));
            yield break;
        }

        Debug.Log("Joining room started");
        float startTime = Time.realtimeSinceStartup;
        while (!inRoom && !randomRoomJoinFailed && Time.realtimeSinceStartup < startTime + 7f)
        {
            yield return null;
        }
        // Covers both the timeout and a search the server refused.
        if (!inRoom)
        {
            Debug.Log("Joining room unsuccesful - create room.");
            StartCoroutine(createCasualSkirmishRoomRoutine(callback));
            yield break;
        }
        Debug.Log("Joining room succesful");

        yield return roomSetupRoutine(callback);
    }

    public void joinRankedSkirmishRoom(System.Action<ConnectionController.MatchmakingResult> callback, int rating)
    {
        Debug.Log("Ranked matchmaking started.");
        StartCoroutine(joinRankedSkirmishRoomRoutine(callback, rating));
    }

    private IEnumerator joinRankedSkirmishRoomRoutine(System.Action<ConnectionController.MatchmakingResult> callback,
        int rating, int maxDelta = 2, int deltaStop = 30, int increment = 4)
    {
        Debug.Log("Finding ranked room with max delta rating of " + maxDelta);

        randomRoomJoinFailed = false;

        TypedLobby sqlLobby = new TypedLobby("skrmRnkd", LobbyType.SqlLobby);
        // Rooms store their creator's rating in C0, so a rating of 1000 with maxDelta 2 gives "C0
        // BETWEEN 998 AND 1002".
        string sqlLobbyFilter = "C0 BETWEEN " + (rating - maxDelta) + " AND " + (rating + maxDelta);

        var couldJoin = PhotonNetwork.JoinRandomRoom(null,
            2, MatchmakingMode.FillRoom, sqlLobby, sqlLobbyFilter);
        if (!couldJoin)
        {
            Debug.Log("Trying again to join room (wait 5 seconds).");
            if (isInRoom())
            {
                PhotonNetwork.LeaveRoom(true);
            }
            yield return new WaitForSecondsRealtime(5f);
            couldJoin = PhotonNetwork.JoinRandomRoom(null,
                2, MatchmakingMode.FillRoom, sqlLobby, sqlLobbyFilter);
        }
        if (!couldJoin)
        {
            Debug.Log("Joining failed");
            callback.Invoke(ConnectionController.MatchmakingResult.NO_CONNECTION);
            StartCoroutine(createCasualSkirmishRoomRoutine(callback));
            yield break;
        }

        Debug.Log("Joining room started");
        float startTime = Time.realtimeSinceStartup;
        while (!inRoom && !randomRoomJoinFailed && Time.realtimeSinceStartup < startTime + 7f)
        {
            yield return null;
        }
        if (!inRoom)
        {
            Debug.Log("Room not found.");
            // Each miss widens the window by increment until it reaches deltaStop. With the
            // defaults, searches run at deltas 2, 6, 10, 14, 18, 22 and 26; the miss at 26 brings
            // maxDelta to 30, which is not below 30, so a room is created with deltaStop (int)(30
            // * 1.35 + 10) = 50 and increment (int)(4 * 1.35 + 1) = 6 for the next round.
            maxDelta += increment;
            if (deltaStop > maxDelta)
            {
                StartCoroutine(joinRankedSkirmishRoomRoutine(callback, rating, maxDelta, deltaStop, increment));
            }
            else
            {
                deltaStop = (int)(maxDelta * 1.35f + 10);
                increment = (int)(increment * 1.35f + 1);
                StartCoroutine(createRankedRoom(callback, rating, maxDelta, deltaStop, increment));
            }
            yield break;
        }
        Debug.Log("Joining room succesful");

        //HANDLING WEIRD ROOMS
        if (PhotonNetwork.room.PlayerCount < 2)
        {
            // A joined room with fewer than two players is abandoned; after five seconds the
            // search restarts at the same width with increment reset to 4.
            Debug.Log("Empty room!");
            PhotonNetwork.LeaveRoom(true);
            yield return new WaitForSecondsRealtime(5f);

            StartCoroutine(joinRankedSkirmishRoomRoutine(callback, rating, maxDelta, deltaStop, 4));
            yield break;
        }

        yield return roomSetupRoutine(callback);
    }

    private IEnumerator createRankedRoom(System.Action<ConnectionController.MatchmakingResult> callback, int rating,
        int maxDelta, int deltaStop, int increment)
    {
        Debug.Log("Creating ranked room.");

        var roomOptions = new RoomOptions();
        roomOptions.MaxPlayers = 2;
        // The rating goes into C0 and is listed for the SQL lobby, so other players' BETWEEN
        // filters can match it.
        roomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "C0", rating } };
        roomOptions.CustomRoomPropertiesForLobby = new string[] { "C0" };
        TypedLobby sqlLobby = new TypedLobby("skrmRnkd", LobbyType.SqlLobby);

        var couldCreate = PhotonNetwork.CreateRoom(null,
            roomOptions, sqlLobby);

        if (!couldCreate)
        {
            Debug.Log("Couldnt create room.");
            callback.Invoke(ConnectionController.MatchmakingResult.NO_CONNECTION);
            yield break;
        }

        Debug.Log("Creating room started.");
        float startTime = Time.realtimeSinceStartup;
        // Allows five seconds to enter the new room, shorter than the seven used elsewhere.
        while (!inRoom && Time.realtimeSinceStartup < startTime + 5f)
        {
            yield return null;
        }

        if (!inRoom)
        {
            Debug.Log("Creating room unsuccesful.");
            callback.Invoke(ConnectionController.MatchmakingResult.NO_CONNECTION);
            yield break;
        }
        Debug.Log("Creating room succesful.");

        // Shifting the start by up to two seconds either way makes the wait for an opponent last
        // between 16 and 20 seconds.
        startTime = Time.realtimeSinceStartup + UnityEngine.Random.Range(-2f,2f);
        while (PhotonNetwork.room.PlayerCount < 2)
        {
            yield return null;
            if (Time.realtimeSinceStartup > startTime + 18)
            {
                Debug.Log("Noone connected to room. Continue searching.");
                // No opponent came: leave, pause 2.5 seconds, and search again with the widened
                // window and larger step passed in.
                PhotonNetwork.LeaveRoom(true);
                yield return new WaitForSecondsRealtime(2.5f);

                StartCoroutine(joinRankedSkirmishRoomRoutine(callback, rating, maxDelta, deltaStop, increment));
                yield break;
            }
        }
        yield return roomSetupRoutine(callback);
    }

    public override void OnJoinedRoom()
    {
        inRoom = true;
    }

    public override void OnLeftRoom()
    {
        inRoom = false;
    }

    private static System.Random random = new System.Random();

    /// <summary>
    /// Each of the length characters is drawn on its own from 26 capital letters and 10 digits.
    /// </summary>
    private static string RandomString(int length)
    {
        const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        return new string(Enumerable.Repeat(chars, length)
          .Select(s => s[random.Next(s.Length)]).ToArray());
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        // Index 1 of codeAndMsg holds the error message, after the code.
        Debug.Log("Random join failed:" +codeAndMsg[1]);
        this.randomRoomJoinFailed = true;
    }

    /// <summary>
    /// Waits with no time limit for the second player while still in the room; leaving ends the
    /// wait with NO_CONNECTION.
    /// </summary>
    private IEnumerator roomSetupRoutine(System.Action<ConnectionController.MatchmakingResult> callback)
    {
        while (inRoom && PhotonNetwork.room.PlayerCount < 2)
        {
            yield return null;
        }
        if (!inRoom)
        {
            callback.Invoke(ConnectionController.MatchmakingResult.NO_CONNECTION);
            yield break;
        }

        // Player data goes out first; the coplayer must then appear within seven seconds, or the
        // room is left and NO_CONNECTION reported.
        ConnectionController.getInstance().sendPlayerData();

        float startTime = Time.realtimeSinceStartup;
        while (ConnectionController.getInstance().getCoplayer() == null)
        {
            if (Time.realtimeSinceStartup > startTime + 7f)
            {
                callback.Invoke(ConnectionController.MatchmakingResult.NO_CONNECTION);
                PhotonNetwork.LeaveRoom(true);
                yield break;
            }
            yield return null;
        }
        // Resolved only once the coplayer is known, since resolveHost compares against its rating.
        resolveHost();
        callback.Invoke(ConnectionController.MatchmakingResult.SUCCESS);
    }

    #region MonoBehaviour callbacks called by Unity

    void OnEnable()
    {
        // Hooked here and unhooked in OnDisable, so a disabled or destroyed client stops
        // forwarding events.
        PhotonNetwork.OnEventCall += this.receiveMessage;
    }

    void OnDisable()
    {
        PhotonNetwork.OnEventCall -= this.receiveMessage;
    }

    private void OnApplicationQuit()
    {
        // Goes through leaveRoom, so pending matchmaking coroutines stop as well.
        leaveRoom();
    }

    #endregion
}
