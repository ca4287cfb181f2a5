// Stand-in for PUN's PhotonView, Photon.MonoBehaviour and Photon.PunBehaviour (see
// PhotonNetwork.cs): a view id, an owner and instantiation data; isMine for what this client
// owns, and for room objects while it is the master.
using System.Linq;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;
    public int ownerId;
    public object[] instantiationData;

    public bool isMine
    {
        get { return (ownerId != 0 && ownerId == PhotonNetwork.player.ID) || (ownerId == 0 && PhotonNetwork.isMasterClient); }
    }

    /// <summary>The in-process server grants the request at once.</summary>
    public void RequestOwnership()
    {
        if (PhotonNetwork.inRoom)
            ownerId = PhotonNetwork.player.ID;
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters) { PhotonNetwork.RPC(this, methodName, target, parameters); }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) { PhotonNetwork.RPC(this, methodName, targetPlayer, parameters); }

    public static PhotonView Find(int viewID) { return Object.FindObjectsOfType<PhotonView>().FirstOrDefault(v => v.viewID == viewID); }

    public override string ToString() { return "View " + viewID + " on " + name; }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }

    /// <summary>Receives the server's callbacks, one frame after the request that causes them.</summary>
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
    }
}
