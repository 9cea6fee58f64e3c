using Photon.Pun;
using UnityEngine;

/// <summary>
/// Both the Start and Update hooks have empty bodies.
/// </summary>
public class server : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
