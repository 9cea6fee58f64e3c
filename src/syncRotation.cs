/*
 * Synchronizes obj's rotation over Photon: the owner writes it at each serialization, and remote
 * copies ease toward every value they receive.
 */
using Photon.Pun;
using UnityEngine;

public class syncRotation : MonoBehaviour, IPunObservable
{

    public GameObject obj;

    void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            Quaternion rot = obj.transform.rotation;

            stream.Serialize(ref rot);

        }
        else
        {
            // Each update closes a fraction of the gap, e.g. a 0.02 s frame moves 20% of the way
            // toward the received rotation.
            obj.transform.rotation = Quaternion.Slerp(obj.transform.rotation, (Quaternion)stream.ReceiveNext(), Time.deltaTime * 10);
        }

    }
}
