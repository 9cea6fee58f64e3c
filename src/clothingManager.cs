/*
 * Syncs a player's four clothing slots across the network and rebuilds the worn clothing on every
 * client. The owner's Start sends the four clothingIDs as a buffered RPC, so clients that join
 * later also receive them. UpdateSelection looks each ID up in the clothingDictionary on the same
 * object and destroys all existing clothingPart children. It then instantiates each chosen prefab
 * and moves each of its parts onto the matching clothingAnchr child.
 */
using UnityEngine;

public class clothingManager : MonoBehaviour
{
    [System.Serializable]
    public class clothingSelection{
        public clothingTemplate head;
        public clothingTemplate body;
        public clothingTemplate pants;
        public clothingTemplate feet;
    }

    /// <summary>
    /// All four slots must be set before Start runs, because Start reads clothingID from each one.
    /// </summary>
    public clothingSelection currentSelection = new clothingSelection();
    // Start is called before the first frame update
    void Start()
    {
        // Only the owning client broadcasts, so each player's outfit is sent once.
        if(!GetComponent<Photon.Pun.PhotonView>().IsMine) return;

        GetComponent<Photon.Pun.PhotonView>().RPC("UpdateSelection", Photon.Pun.RpcTarget.AllBuffered, currentSelection.head.clothingID, currentSelection.body.clothingID, currentSelection.pants.clothingID, currentSelection.feet.clothingID);
    }

    // Update is called once per frame
    void Update()
    {

    }

    [Photon.Pun.PunRPC]
    void UpdateSelection(int h, int b, int p, int f){
        // IDs are used as array positions, so a template's clothingID must equal its index in the
        // dictionary; ID 2 selects dictionary[2].
        clothingSelection sel = new clothingSelection();

        sel.head = GetComponent<clothingDictionary>().dictionary[h];
        sel.body = GetComponent<clothingDictionary>().dictionary[b];
        sel.pants = GetComponent<clothingDictionary>().dictionary[p];
        sel.feet = GetComponent<clothingDictionary>().dictionary[f];

        // Old parts are removed before new ones are added, so that changing an outfit replaces the
        // clothing instead of stacking it.
        foreach (clothingPart clothePrt in GetComponentsInChildren<clothingPart>()){
            Destroy(clothePrt.gameObject);
        }

        // A null dictionary entry leaves that slot empty.
        if(sel.head != null){
            var clothing = Instantiate(sel.head.prefab);
            // Each part is reparented on its own, so a single prefab can dress several anchors;
            // the instantiated root itself stays unparented.
            foreach (clothingPart clotheIns in clothing.GetComponentsInChildren<clothingPart>()){
                clotheIns.transform.SetParent(GetAnchor(clotheIns.anchor).transform);
                // SetParent keeps world rotation and scale, so only the position snaps to the
                // anchor.
                clotheIns.transform.position = GetAnchor(clotheIns.anchor).transform.position;
            }
        }
        if(sel.body != null){
            var clothing = Instantiate(sel.body.prefab);
            foreach (clothingPart clotheIns in clothing.GetComponentsInChildren<clothingPart>()){
                clotheIns.transform.SetParent(GetAnchor(clotheIns.anchor).transform);
                clotheIns.transform.position = GetAnchor(clotheIns.anchor).transform.position;
            }
        }
        if(sel.pants != null){
            var clothing = Instantiate(sel.pants.prefab);
            foreach (clothingPart clotheIns in clothing.GetComponentsInChildren<clothingPart>()){
                clotheIns.transform.SetParent(GetAnchor(clotheIns.anchor).transform);
                clotheIns.transform.position = GetAnchor(clotheIns.anchor).transform.position;
            }
        }
        if(sel.feet != null){
            var clothing = Instantiate(sel.feet.prefab);
            foreach (clothingPart clotheIns in clothing.GetComponentsInChildren<clothingPart>()){
                clotheIns.transform.SetParent(GetAnchor(clotheIns.anchor).transform);
                clotheIns.transform.position = GetAnchor(clotheIns.anchor).transform.position;
            }
        }
    }

     /// <summary>
     /// Scans every clothingAnchr child and returns the last one that matches pos, or null if none
     /// matches; callers then dereference the result.
     /// </summary>
     private clothingAnchr GetAnchor(ClothingAnchor pos){
        clothingAnchr desiredAnchor = null;
        foreach(clothingAnchr anchor in GetComponentsInChildren<clothingAnchr>()){
            if(anchor.anchor == pos){
                desiredAnchor = anchor;
            }
        }
        return desiredAnchor;
    }
}
