// Stand-in for Photon PUN classic and its server: one local client in one room, as in PUN's offline
// mode. Nothing goes over a network: an RPC to All runs at once on this client, and PUN's callbacks
// (OnJoinedRoom, OnLeftRoom) are sent by name to the scene's behaviours.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

public class PunRPC : Attribute { }

public enum PhotonTargets { All }

public struct PhotonMessageInfo { }

public class PhotonPlayer
{
    public int ID;
    public string NickName = "";
}

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;
    public int ownerId;
    public PhotonPlayer owner;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        foreach (Component c in gameObject.components.ToArray())
        {
            MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && m.IsDefined(typeof(PunRPC), false)) m.Invoke(c, parameters);
        }
    }
}

// The values one copy of an object writes, read in the same order by another copy.
public class PhotonStream
{
    public bool isWriting;
    List<object> values = new List<object>();
    int read;

    public PhotonStream(bool write) { isWriting = write; }
    public void SendNext(object value) { values.Add(value); }
    public object ReceiveNext() { return values[read++]; }
}

public static class PhotonNetwork
{
    public static PhotonPlayer player = new PhotonPlayer { ID = 1 };
    // The prefabs that PUN would load from Resources, registered by the host under their names.
    public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    static int lastPlayer = 1, lastView;

    public static string playerName { get { return player.NickName; } set { player.NickName = value; } }

    public static void JoinRandomRoom() { Loop.Broadcast("OnJoinedRoom"); }
    public static void LeaveRoom() { Loop.Broadcast("OnLeftRoom"); }
    public static void LoadLevel(string levelName) { Loop.LoadScene(levelName); }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        return Spawn(player, prefabName, position, rotation);
    }

    // The server's part, for the host: another client enters the room and its player's copy appears
    // here. Nothing of theirs is ever sent here after that.
    public static GameObject Join(string nickName, string prefabName, Vector3 position, Quaternion rotation)
    {
        return Spawn(new PhotonPlayer { ID = ++lastPlayer, NickName = nickName }, prefabName, position, rotation);
    }

    static GameObject Spawn(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        GameObject g = (GameObject)UnityEngine.Object.Instantiate(prefabs[prefabName], position, rotation);
        PhotonView view = g.GetComponent<PhotonView>();
        view.viewID = owner.ID * 1000 + ++lastView;
        view.ownerId = owner.ID;
        view.owner = owner;
        return g;
    }
}
