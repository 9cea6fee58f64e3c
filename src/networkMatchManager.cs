using Photon.Pun;
using UnityEngine;

/// <summary>
/// Parent of the server browser's rows; joins the room a row names.
/// </summary>
public class networkMatchManager : MonoBehaviour
{
    public void Join(string roomName)
    {
        PhotonNetwork.JoinRoom(roomName);
    }
}
