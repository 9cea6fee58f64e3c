/*
 * Only on the owning client, reads the room's mapSelected property, waits until the active scene
 * of that name has finished loading, then network-instantiates one Player prefab at this object's
 * position and rotation.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class spawnPlayer : MonoBehaviour
{
    object obj;

    bool spawned = false;
    // Use this for initialization
    void Start()
    {
        if (!GetComponent<PhotonView>().IsMine)
        {
            return;
        }
        PhotonNetwork.CurrentRoom.CustomProperties.TryGetValue("mapSelected", out obj);

        StartCoroutine(WaitTillLoad());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator WaitTillLoad()
    {
        // Checked every frame; obj.ToString() needs the room to carry a mapSelected property.
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == obj.ToString() && SceneManager.GetActiveScene().isLoaded == true);
        // The spawned flag keeps the Player from being instantiated more than once.
        if (!spawned)
        {
            PhotonNetwork.Instantiate("Player", transform.position, transform.rotation);
            spawned = true;
        }
    }
}
