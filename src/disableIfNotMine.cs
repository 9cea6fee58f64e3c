using UnityEngine;

public class disableIfNotMine : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if(!GetComponentInParent<Photon.Pun.PhotonView>().IsMine){
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
