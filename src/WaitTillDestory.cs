using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Destroys its own GameObject after the given number of seconds; set seconds before Start runs.
/// </summary>
public class WaitTillDestory : MonoBehaviour
{

    public float seconds;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(Die());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator Die()
    {
        yield return new WaitForSeconds(seconds);
        Destroy(this.gameObject);
    }
}
