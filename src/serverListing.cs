using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the server browser; it fills its labels on Start and joins by room name on click.
/// </summary>
public class serverListing : MonoBehaviour
{
    public string name;
    public string players;
    public string max;
    public string ping;

    public GameObject[] textObjs;
    // Use this for initialization
    void Start()
    {
        // textObjs needs at least four entries; indexes 0, 1 and 3 receive name, players and ping.
        textObjs[0].GetComponent<Text>().text = name;
        textObjs[1].GetComponent<Text>().text = players;
        textObjs[3].GetComponent<Text>().text = ping;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClicked()
    {
        GetComponentInParent<networkMatchManager>().Join(name);
    }
}
