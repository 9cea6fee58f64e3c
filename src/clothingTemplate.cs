using UnityEngine;

[CreateAssetMenu]
public class clothingTemplate : ScriptableObject
{
    public clothingSlot slot;
    public string itemName;
    public GameObject prefab;
    public int clothingID;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
