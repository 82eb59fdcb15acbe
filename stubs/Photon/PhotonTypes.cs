// Stand-in for PUN classic's room and player types (global namespace): PhotonPlayer, Room, RoomOptions,
// TypedLobby, RaiseEventOptions, AuthenticationValues and the enums the game names.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public enum LobbyType
{
    Default,
    SqlLobby
}

public enum MatchmakingMode
{
    FillRoom
}

public enum DisconnectCause
{
    DisconnectByServerLogic
}

public enum CustomAuthenticationType
{
    Custom
}

public class PhotonPlayer
{
    public int ID;
    public string NickName;

    public PhotonPlayer(int id, string nickName)
    {
        ID = id;
        NickName = nickName;
    }
}

public class Room
{
    internal string name;
    internal RoomOptions options;
    internal TypedLobby lobby;
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int lastId;

    public int PlayerCount
    {
        get { return players.Count; }
    }

    // The properties a lobby sees: only those listed in CustomRoomPropertiesForLobby.
    internal Dictionary<string, object> lobbyProperties()
    {
        var result = new Dictionary<string, object>();
        if (options.CustomRoomPropertiesForLobby == null || options.CustomRoomProperties == null)
        {
            return result;
        }
        foreach (var key in options.CustomRoomPropertiesForLobby)
        {
            object value;
            if (options.CustomRoomProperties.TryGetValue(key, out value))
            {
                result[key] = value;
            }
        }
        return result;
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public int PlayerTtl;
    public int EmptyRoomTtl;
    public string[] CustomRoomPropertiesForLobby;
    public Hashtable CustomRoomProperties;
}

public class TypedLobby
{
    public string Name;
    public LobbyType Type;

    public TypedLobby(string name, LobbyType type)
    {
        Name = name;
        Type = type;
    }
}

/// <summary>
/// Carries no settings in this stub, while PUN's RaiseEventOptions holds fields such as the
/// receivers, the caching option and the target actors.
/// </summary>
public class RaiseEventOptions
{
    public static readonly RaiseEventOptions Default = new RaiseEventOptions();
}

public class AuthenticationValues
{
    public CustomAuthenticationType AuthType;
    internal string AuthGetParameters = "";

    public void AddAuthParameter(string key, string value)
    {
        AuthGetParameters += (AuthGetParameters.Length > 0 ? "&" : "") + System.Uri.EscapeDataString(key) + "=" + System.Uri.EscapeDataString(value ?? "");
    }
}
