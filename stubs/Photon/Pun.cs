// Stand-in for Photon PUN's client (Photon.Pun) and for the rooms that Photon's server holds, in one
// process: every client's copy of a networked object lives in the one scene and shares its ViewID.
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

public sealed class PhotonStream(bool writing, List<object> data)
{
    int read;
    public bool IsWriting => writing;
    public object ReceiveNext() => data[read++];

    public void Serialize<T>(ref T obj)
    {
        if (IsWriting) data.Add(obj);
        else obj = (T)ReceiveNext();
    }
}

public sealed class Room
{
    public string Name;
    public readonly Dictionary<object, object> CustomProperties = new Dictionary<object, object>();
}

public static class PhotonNetwork
{
    // The rooms Photon's server holds, filled by the host, and the buffered RPCs of each ViewID.
    public static readonly List<Room> rooms = new List<Room>();
    internal static readonly Dictionary<int, List<(string method, object[] args)>> buffered = new Dictionary<int, List<(string, object[])>>();
    static int lastViewID;
    public static Room CurrentRoom { get; private set; }

    public static void Reset()
    {
        rooms.Clear();
        buffered.Clear();
        (CurrentRoom, lastViewID) = (null, 0);
    }

    public static bool JoinRoom(string roomName) => (CurrentRoom = rooms.Find(r => r.Name == roomName) ?? CurrentRoom)?.Name == roomName;

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation) => InstantiateCopy(prefabName, position, rotation, lastViewID + 1, true);

    // A client's copy of the registered prefab whose views take the ViewIDs from viewID on: this
    // client's own, or, as the host makes it, another client's copy of them.
    public static GameObject InstantiateCopy(string prefabName, Vector3 position, Quaternion rotation, int viewID, bool mine = false)
    {
        GameObject o = Object.Instantiate(Resources.Load<GameObject>(prefabName), position, rotation);
        foreach (PhotonView view in o.GetComponentsInChildren<PhotonView>()) (view.ViewID, view.IsMine) = (viewID++, mine);
        lastViewID = System.Math.Max(lastViewID, viewID - 1);
        return o;
    }
}

public class PhotonView : MonoBehaviour
{
    public int ViewID;
    public bool IsMine;
    int delivered;

    public void RPC(string methodName, RpcTarget target, params object[] parameters)
    {
        PhotonNetwork.buffered.TryAdd(ViewID, new List<(string, object[])>());
        PhotonNetwork.buffered[ViewID].Add((methodName, parameters));
        foreach (PhotonView copy in Copies()) copy.Deliver();
    }

    IEnumerable<PhotonView> Copies() => FindObjectsOfType<PhotonView>().Where(v => v.ViewID == ViewID);

    // Runs, once each, the buffered RPCs of this ViewID that this copy has not run yet.
    void Deliver()
    {
        List<(string method, object[] args)> calls = PhotonNetwork.buffered.GetValueOrDefault(ViewID, new List<(string, object[])>());
        for (; delivered < calls.Count; delivered++)
        {
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
            {
                MethodInfo m = b.GetType().GetMethod(calls[delivered].method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null && m.IsDefined(typeof(PunRPC))) m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, calls[delivered].args, null);
            }
        }
    }

    void Start() => Deliver();

    // The owner's copy writes its observed components each frame; the other copies read them.
    void Update()
    {
        if (!IsMine) return;
        List<object> data = new List<object>();
        Serialize(new PhotonStream(true, data));
        foreach (PhotonView copy in Copies().Where(v => v != this)) copy.Serialize(new PhotonStream(false, data));
    }

    void Serialize(PhotonStream stream)
    {
        foreach (IPunObservable observed in GetComponentsInChildren<IPunObservable>()) observed.OnPhotonSerializeView(stream, new PhotonMessageInfo());
    }
}
