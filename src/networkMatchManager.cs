/*
 * Join passes a room name straight to PhotonNetwork.JoinRoom.
 */
using Photon.Pun;
using UnityEngine;

public class networkMatchManager : MonoBehaviour
{
    public void Join(string roomName)
    {
        PhotonNetwork.JoinRoom(roomName);
    }
}
