/*
 * Plays the attached AudioSource once at start, at a random pitch from 0.9 to 1.1.
 */
using Photon.Pun;
using UnityEngine;

public class randomPitch : MonoBehaviour
{
    void Start()
    {
        GetComponent<AudioSource>().pitch = Random.Range(.9f, 1.1f);
        GetComponent<AudioSource>().Play();
    }

    void Update()
    {
        
    }
}
