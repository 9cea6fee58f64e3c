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
        // textObjs needs at least four entries; indexes 0 to 3 receive name, players, max and ping.
        textObjs[0].GetComponent<Text>().text = name;
        textObjs[1].GetComponent<Text>().text = players;
        textObjs[2].GetComponent<Text>().text = max;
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
