// Stand-in for PUN classic's PhotonNetwork: an offline, in-memory game server for this one process. Rooms live
// in a list; a room the player is in gets a second, loopback player whose game answers the events the player
// raises (LoopbackCoplayer). Callbacks reach the PunBehaviours on the next frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    public static EventCallback OnEventCall;
    public static AuthenticationValues AuthValues;
    /// <summary>
    /// Kept but never read in this stub, while in PUN classic it is the number of seconds the app
    /// may stay in the background before the client disconnects.
    /// </summary>
    public static float BackgroundTimeout = 60f;

    static bool connected;
    static readonly List<Room> rooms = new List<Room>();
    static PhotonPlayer loopback;

    public static Room room { get; private set; }

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(-1, "");

    public static PhotonPlayer[] otherPlayers
    {
        get { return room == null ? new PhotonPlayer[0] : room.players.Where(p => p != player).ToArray(); }
    }

    static void send(Action<Photon.PunBehaviour> call)
    {
        Headless.Post(() => Photon.PunBehaviour.CallAll(call));
    }

    /// <summary>
    /// The gameVersion argument is ignored here, while PUN classic uses it to keep players of
    /// different game versions apart.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected)
        {
            return false;
        }
        connected = true;
        send(b => b.OnConnectedToMaster());
        return true;
    }

    public static void Disconnect()
    {
        if (!connected)
        {
            return;
        }
        if (room != null)
        {
            leave();
            send(b => b.OnLeftRoom());
        }
        connected = false;
        send(b => b.OnDisconnectedFromPhoton());
    }

    /// <summary>
    /// The becomeInactive argument is ignored and the player always leaves for good, while PUN
    /// classic can keep the player inactive in the room for the room's PlayerTtl.
    /// </summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (room == null)
        {
            return false;
        }
        leave();
        send(b => b.OnLeftRoom());
        send(b => b.OnConnectedToMaster());
        return true;
    }

    static void leave()
    {
        room.players.Clear();
        rooms.Remove(room);
        room = null;
        loopback = null;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected || room != null)
        {
            return false;
        }
        var r = new Room();
        r.name = roomName ?? Guid.NewGuid().ToString();
        r.options = roomOptions ?? new RoomOptions();
        r.lobby = typedLobby ?? new TypedLobby("", LobbyType.Default);
        rooms.Add(r);
        send(b => b.OnCreatedRoom());
        enter(r);
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!connected || room != null)
        {
            return false;
        }
        var r = rooms.FirstOrDefault(x => x.name == roomName);
        if (r == null || isFull(r))
        {
            var error = r == null ? new object[] { (short)32758, "Game does not exist" } : new object[] { (short)32765, "Game full" };
            send(b => b.OnPhotonJoinRoomFailed(error));
            return true;
        }
        enter(r);
        return true;
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        return JoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers, MatchmakingMode.FillRoom, null, null);
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter)
    {
        if (!connected || room != null)
        {
            return false;
        }
        var lobby = typedLobby ?? new TypedLobby("", LobbyType.Default);
        var r = rooms.FirstOrDefault(x => x.lobby.Name == lobby.Name && x.lobby.Type == lobby.Type && !isFull(x)
            && (expectedMaxPlayers == 0 || x.options.MaxPlayers == expectedMaxPlayers)
            && hasProperties(x, expectedCustomRoomProperties)
            && (string.IsNullOrEmpty(sqlLobbyFilter) || new SqlFilter(sqlLobbyFilter, x.lobbyProperties()).matches()));
        if (r == null)
        {
            send(b => b.OnPhotonRandomJoinFailed(new object[] { (short)32760, "No match found" }));
            return true;
        }
        enter(r);
        return true;
    }

    static bool isFull(Room r)
    {
        return r.options.MaxPlayers != 0 && r.PlayerCount >= r.options.MaxPlayers;
    }

    static bool hasProperties(Room r, Hashtable expected)
    {
        if (expected == null)
        {
            return true;
        }
        var visible = r.lobbyProperties();
        return expected.All(e => e.Key is string key && visible.TryGetValue(key, out var value) && Equals(value, e.Value));
    }

    // The player enters at once; the loopback player follows one frame after OnJoinedRoom.
    static void enter(Room r)
    {
        player.ID = ++r.lastId;
        r.players.Add(player);
        room = r;
        send(b => b.OnJoinedRoom());
        Headless.Post(() => Headless.Post(() =>
        {
            if (room != r || isFull(r))
            {
                return;
            }
            loopback = new PhotonPlayer(++r.lastId, "Loopback");
            r.players.Add(loopback);
            var joined = loopback;
            LoopbackCoplayer.Reset(joined.ID > player.ID, (code, content, delay) => deliver(r, joined, code, content, Time.time + delay));
            Photon.PunBehaviour.CallAll(b => b.OnPhotonPlayerConnected(joined));
        }));
    }

    /// <summary>
    /// Only the loopback coplayer hears the event, and sendReliable and options are ignored, while
    /// PUN classic sends the event to the players that the options pick.
    /// </summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (room == null)
        {
            return false;
        }
        if (loopback != null)
        {
            LoopbackCoplayer.Answer(eventCode, eventContent is byte[] bytes ? bytes.Clone() : eventContent);
        }
        return true;
    }

    // The loopback player's event reaches the game on a later frame, once its game time has passed the delay.
    static void deliver(Room r, PhotonPlayer sender, byte eventCode, object content, float due)
    {
        Headless.Post(() =>
        {
            if (room != r || loopback != sender)
            {
                return;
            }
            if (Time.time < due)
            {
                deliver(r, sender, eventCode, content, due);
            }
            else if (OnEventCall != null)
            {
                OnEventCall(eventCode, content, sender.ID);
            }
        });
    }

    // The SQL lobby filter: numeric comparisons (=, <>, !=, <, >, <=, >=, BETWEEN a AND b) joined by AND, OR
    // and parentheses, over the room's lobby properties.
    class SqlFilter
    {
        readonly List<string> tokens = new List<string>();
        readonly Dictionary<string, object> properties;
        int at;

        public SqlFilter(string filter, Dictionary<string, object> properties)
        {
            this.properties = properties;
            int i = 0;
            while (i < filter.Length)
            {
                char c = filter[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                if (char.IsLetterOrDigit(c) || c == '_' || c == '.' || (c == '-' && i + 1 < filter.Length && char.IsDigit(filter[i + 1])))
                {
                    i++;
                    while (i < filter.Length && (char.IsLetterOrDigit(filter[i]) || filter[i] == '_' || filter[i] == '.'))
                    {
                        i++;
                    }
                }
                else if (i + 1 < filter.Length && "<>=!".IndexOf(c) >= 0 && (filter[i + 1] == '=' || (c == '<' && filter[i + 1] == '>')))
                {
                    i += 2;
                }
                else
                {
                    i++;
                }
                tokens.Add(filter.Substring(start, i - start));
            }
        }

        public bool matches()
        {
            return or();
        }

        string next()
        {
            return at < tokens.Count ? tokens[at++] : "";
        }

        bool take(string word)
        {
            if (at < tokens.Count && string.Equals(tokens[at], word, StringComparison.OrdinalIgnoreCase))
            {
                at++;
                return true;
            }
            return false;
        }

        bool or()
        {
            bool result = and();
            while (take("OR"))
            {
                result = and() | result;
            }
            return result;
        }

        bool and()
        {
            bool result = comparison();
            while (take("AND"))
            {
                result = comparison() & result;
            }
            return result;
        }

        bool comparison()
        {
            if (take("("))
            {
                bool inner = or();
                take(")");
                return inner;
            }
            double? left = value(next());
            if (take("BETWEEN"))
            {
                double? low = value(next());
                take("AND");
                double? high = value(next());
                return left >= low && left <= high;
            }
            string op = next();
            double? right = value(next());
            switch (op)
            {
                case "=": return left == right && left != null;
                case "<>":
                case "!=": return left != right && left != null && right != null;
                case "<": return left < right;
                case ">": return left > right;
                case "<=": return left <= right;
                case ">=": return left >= right;
            }
            return false;
        }

        double? value(string token)
        {
            double number;
            if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number;
            }
            object property;
            if (!properties.TryGetValue(token, out property) || property == null)
            {
                return null;
            }
            return Convert.ToDouble(property, CultureInfo.InvariantCulture);
        }
    }
}
