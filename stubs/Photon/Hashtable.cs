// Stand-in for the Photon client library's Hashtable (ExitGames.Client.Photon): a plain object-to-object map.
namespace ExitGames.Client.Photon
{
    public class Hashtable : System.Collections.Generic.Dictionary<object, object>
    {
    }
}
