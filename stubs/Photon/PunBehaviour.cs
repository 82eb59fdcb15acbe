// Stand-in for PUN classic's Photon.MonoBehaviour and Photon.PunBehaviour: the base class whose virtual
// callbacks PhotonNetwork calls; every instance registers itself so the callbacks reach the live, active ones.
using System.Collections.Generic;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
    }

    public class PunBehaviour : MonoBehaviour
    {
        static readonly List<PunBehaviour> all = new List<PunBehaviour>();

        public PunBehaviour()
        {
            all.Add(this);
        }

        /// <summary>
        /// Only PunBehaviours that registered through the constructor and are enabled and active
        /// get the callback here, while PUN classic sends callbacks by method name to any
        /// MonoBehaviour that defines them.
        /// </summary>
        internal static void CallAll(System.Action<PunBehaviour> call)
        {
            all.RemoveAll(b => b == null);
            foreach (var b in all.ToArray())
            {
                if (b != null && b.enabled && b.gameObject.activeInHierarchy)
                {
                    call(b);
                }
            }
        }

        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnConnectionFail(DisconnectCause cause) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
    }
}
