// Stand-in for Photon PUN's client and the rooms of Photon's server, in one process: the clients'
// copies of a networked object live in the one scene, sharing its ViewID.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon.Pun;

public sealed class PunRPC : System.Attribute { }

public enum RpcTarget { AllBuffered }

public struct PhotonMessageInfo { }

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public sealed class PhotonStream(bool writing, Queue<object> data)
{
    public bool IsWriting => writing;
    public object ReceiveNext() => data.Dequeue();

    public void Serialize<T>(ref T obj)
    {
        if (writing) data.Enqueue(obj);
        else obj = (T)ReceiveNext();
    }
}

public sealed class Room
{
    public string Name;
    public readonly Dictionary<object, object> CustomProperties = new();
}

public static class PhotonNetwork
{
    public static readonly List<Room> rooms = new();
    internal static readonly Dictionary<int, List<(string, object[])>> buffered = new();
    static int lastViewID;
    public static Room CurrentRoom { get; private set; }

    public static void Reset()
    {
        rooms.Clear();
        buffered.Clear();
        CurrentRoom = null;
    }

    /// <summary>
    /// Joins at once and keeps the current room when no room has the name; PUN joins asynchronously
    /// and reports failure through a callback.
    /// </summary>
    public static void JoinRoom(string roomName) => CurrentRoom = rooms.Find(r => r.Name == roomName) ?? CurrentRoom;

    /// <summary>
    /// Instantiates even outside a room, where PUN logs an error and returns null.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation) => InstantiateCopy(prefabName, position, rotation, ++lastViewID, true);

    // A copy of the registered prefab: this client's, or, made by the host, another client's.
    public static GameObject InstantiateCopy(string prefabName, Vector3 position, Quaternion rotation, int viewID, bool mine = false)
    {
        PhotonView view = Object.Instantiate(Resources.Load<GameObject>(prefabName), position, rotation).GetComponent<PhotonView>();
        (view.ViewID, view.IsMine) = (viewID, mine);
        return view.gameObject;
    }
}

public class PhotonView : MonoBehaviour
{
    public int ViewID;
    /// <summary>
    /// A settable field here; in PUN, IsMine is a read-only property.
    /// </summary>
    public bool IsMine;
    int delivered;

    IEnumerable<PhotonView> Copies() => FindObjectsOfType<PhotonView>().Where(v => v.ViewID == ViewID);

    public void RPC(string methodName, RpcTarget target, params object[] parameters)
    {
        PhotonNetwork.buffered.TryAdd(ViewID, new());
        PhotonNetwork.buffered[ViewID].Add((methodName, parameters));
        foreach (PhotonView copy in Copies()) copy.Start();
    }

    // Runs the buffered RPCs of this ViewID that this copy has not run.
    void Start()
    {
        for (var calls = PhotonNetwork.buffered.GetValueOrDefault(ViewID, new()); delivered < calls.Count; delivered++)
        {
            foreach (MonoBehaviour b in gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = b.GetType().GetMethod(calls[delivered].Item1, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m?.IsDefined(typeof(PunRPC)) == true) m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, calls[delivered].Item2, null);
            }
        }
    }

    // The owner's copy writes its observed components, the others read them.
    void Update()
    {
        if (!IsMine) return;
        Queue<object> data = new();
        Serialize(new PhotonStream(true, data));
        foreach (PhotonView copy in Copies().Where(v => v != this)) copy.Serialize(new PhotonStream(false, new(data)));
    }

    void Serialize(PhotonStream stream)
    {
        foreach (IPunObservable observed in GetComponentsInChildren<IPunObservable>()) observed.OnPhotonSerializeView(stream, new PhotonMessageInfo());
    }
}
