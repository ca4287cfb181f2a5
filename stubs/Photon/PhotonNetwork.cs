// Stand-in for Photon PUN: an in-process server for this one client. Connect, lobby, random
// join (fails when no open room), create room and leave; the callbacks reach every
// PunBehaviour on the next frame. Instantiate loads the prefab from Resources and gives its
// PhotonView a view id, owner and instantiation data; RPC runs the [PunRPC] methods for the
// targets that include this client and records the rest. The host and tests can add or remove
// a simulated remote player in the room.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public bool IsLocal { get; internal set; }
    public string UserId { get; internal set; }
    public string NickName { get; set; }

    public override string ToString() { return "#" + ID + " " + NickName; }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool PublishUserId;
    public bool IsOpen = true;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class Room
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();

    public string Name { get; internal set; }
    public byte MaxPlayers { get; set; }
    public bool IsOpen { get; set; }
    public int PlayerCount { get { return players.Count; } }
}

public class ServerSettings
{
    public string AppID;
}

public struct PhotonMessageInfo
{
}

public class PhotonStream
{
    readonly Queue<object> data = new Queue<object>();

    public PhotonStream(bool write) { isWriting = write; }

    public bool isWriting { get; private set; }

    public void SendNext(object obj) { data.Enqueue(obj); }
    public object ReceiveNext() { return data.Dequeue(); }
}

/// <summary>An RPC sent to players other than this client: the server only records it.</summary>
public class SentRpc
{
    public string methodName;
    public PhotonPlayer target;
}

public static class PhotonNetwork
{
    static readonly List<Room> rooms = new List<Room>();
    static int nextActorId, nextViewId;

    public static readonly ServerSettings PhotonServerSettings = new ServerSettings();
    public static readonly List<SentRpc> sentRpcs = new List<SentRpc>();

    public static bool connected { get; private set; }
    public static bool connecting { get; private set; }
    public static bool connectedAndReady { get { return connected && !connecting; } }
    public static bool insideLobby { get; private set; }
    public static Room room { get; private set; }
    public static PhotonPlayer player { get; private set; }
    public static bool inRoom { get { return room != null; } }

    /// <summary>The first player in the room is its master, as the room's creator is.</summary>
    public static bool isMasterClient { get { return room != null && room.players.Count > 0 && room.players.Min(p => p.ID) == player.ID; } }

    public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : room.players.ToArray(); } }
    public static PhotonPlayer[] otherPlayers { get { return playerList.Where(p => !p.IsLocal).ToArray(); } }

    static PhotonNetwork()
    {
        Engine.AddResetHook(Disconnect);
        Disconnect();
    }

    static void Disconnect()
    {
        rooms.Clear();
        sentRpcs.Clear();
        connected = connecting = insideLobby = false;
        room = null;
        nextActorId = 1;
        nextViewId = 1;
        player = new PhotonPlayer { ID = -1, IsLocal = true, UserId = Guid.NewGuid().ToString("N"), NickName = string.Empty };
    }

    #region Callbacks

    /// <summary>Connected and outside a room, the server answers on the next frame.</summary>
    static bool Request(Action answer)
    {
        if (!connectedAndReady || room != null)
            return false;
        Engine.NextFrame(answer);
        return true;
    }

    /// <summary>
    /// Only overrides on PunBehaviour scripts are called, whereas PUN also reaches any script with
    /// a method of the callback's name.
    /// </summary>
    static void Notify(Action<Photon.PunBehaviour> callback)
    {
        foreach (Photon.PunBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>())
            Engine.Try(() => callback(behaviour));
    }

    #endregion

    #region Connection, lobby and rooms

    /// <summary>
    /// gameVersion is ignored, unlike in PUN, where players on different game versions never meet,
    /// and no AppID or server is used.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected || connecting)
            return false;
        connecting = true;
        Engine.NextFrame(() =>
        {
            connecting = false;
            connected = true;
            Notify(b => b.OnConnectedToMaster());
        });
        return true;
    }

    public static bool JoinLobby()
    {
        return Request(() =>
        {
            insideLobby = true;
            Notify(b => b.OnJoinedLobby());
        });
    }

    /// <summary>Joins an open room with space; with none, the join fails on the next frame.</summary>
    public static bool JoinRandomRoom()
    {
        return Request(() =>
        {
            Room open = rooms.FirstOrDefault(r => r.IsOpen && r.PlayerCount < r.MaxPlayers);
            if (open == null)
                Notify(b => b.OnPhotonRandomJoinFailed(new object[] { (short)32760, "No match found" }));
            else
                Enter(open);
        });
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return Request(() =>
        {
            Room created = new Room
            {
                Name = roomName ?? Guid.NewGuid().ToString("N"),
                MaxPlayers = roomOptions.MaxPlayers == 0 ? byte.MaxValue : roomOptions.MaxPlayers,
                IsOpen = roomOptions.IsOpen
            };
            rooms.Add(created);
            Enter(created);
        });
    }

    static void Enter(Room joined)
    {
        // Actor numbers come from one counter that only Disconnect resets, unlike Photon, which
        // numbers the players of each room from 1.
        player.ID = nextActorId++;
        joined.players.Add(player);
        room = joined;
        insideLobby = false;
        Notify(b => b.OnJoinedRoom());
    }

    /// <summary>The room is left at once; OnLeftRoom comes on the next frame.</summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (room == null)
            return false;
        Room left = room;
        left.players.Remove(player);
        if (!left.players.Any(p => p.IsLocal) && left.players.Count == 0)
            rooms.Remove(left);
        room = null;
        player.ID = -1;
        Engine.NextFrame(() => Notify(b => b.OnLeftRoom()));
        return true;
    }

    #endregion

    #region Simulated remote players

    /// <summary>For the host and tests: a remote player joins this client's room.</summary>
    public static PhotonPlayer AddSimulatedPlayer(string nickName)
    {
        if (room == null)
            return null;
        PhotonPlayer remote = new PhotonPlayer { ID = nextActorId++, NickName = nickName, UserId = Guid.NewGuid().ToString("N") };
        room.players.Add(remote);
        Engine.NextFrame(() => Notify(b => b.OnPhotonPlayerConnected(remote)));
        return remote;
    }

    /// <summary>For the host and tests: a remote player leaves the room.</summary>
    public static void RemoveSimulatedPlayer(PhotonPlayer remote)
    {
        if (room == null || remote == null || remote.IsLocal || !room.players.Remove(remote))
            return;
        // If the removed player held the lowest ID, this client becomes master without notice,
        // since this stub has no master-switched callback.
        Engine.NextFrame(() => Notify(b => b.OnPhotonPlayerDisconnected(remote)));
    }

    #endregion

    #region Objects and RPCs

    /// <summary>Loads the prefab from Resources; this client owns the copy.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        // The group argument is ignored, no room is required, and no other player gets a copy;
        // outside a room the owner is the local ID -1.
        return Spawn(prefabName, position, rotation, data, player.ID);
    }

    /// <summary>Only the master may make scene objects; the room owns them.</summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!isMasterClient)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
            return null;
        }
        return Spawn(prefabName, position, rotation, data, 0);
    }

    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, int ownerId)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
            return null;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        PhotonView view = go.GetComponent<PhotonView>();
        if (view != null)
        {
            view.viewID = nextViewId++;
            view.ownerId = ownerId;
            view.instantiationData = data;
        }
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo());
        return go;
    }

    public static void Destroy(GameObject targetGo)
    {
        PhotonView view = targetGo.GetComponent<PhotonView>();
        if (view == null || view.isMine)
            UnityEngine.Object.Destroy(targetGo);
        else
            Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + view);
    }

    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        // No buffer is kept, so a buffered RPC never reaches a later joiner, and a via-server
        // target runs at once; a MasterClient RPC from a client that is not master is neither run
        // nor recorded.
        bool local = target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered && (target != PhotonTargets.MasterClient || isMasterClient);
        foreach (PhotonPlayer other in otherPlayers)
        {
            if (target != PhotonTargets.MasterClient)
                sentRpcs.Add(new SentRpc { methodName = methodName, target = other });
        }
        if (local)
            Execute(view, methodName, parameters);
    }

    internal static void RPC(PhotonView view, string methodName, PhotonPlayer target, object[] parameters)
    {
        if (target.IsLocal)
            Execute(view, methodName, parameters);
        else
            sentRpcs.Add(new SentRpc { methodName = methodName, target = target });
    }

    /// <summary>Calls the [PunRPC] method of that name on each script of the view's object.</summary>
    static void Execute(PhotonView view, string methodName, object[] parameters)
    {
        parameters = parameters ?? new object[0];
        foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            for (Type t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            {
                // A method is matched by name and argument count only, not by argument types; a
                // name with no match is silently skipped, where PUN logs an error.
                MethodInfo method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.GetCustomAttribute<PunRPC>() != null && m.GetParameters().Length == parameters.Length);
                if (method == null)
                    continue;
                try
                {
                    method.Invoke(mb, parameters);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                break;
            }
        }
    }

    #endregion
}
