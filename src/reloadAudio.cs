using Photon.Pun;
using UnityEngine;

public class reloadAudio : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Builds a 3D one-shot sound with pitch between 0.75 and 1.25, audible from 1 to 100 units,
    /// removed once the clip has played at that pitch.
    /// </summary>
    public void PlayReloadAudio(AudioClip clip)
    {
        GameObject o = new GameObject();
        o.AddComponent<AudioSource>();
        o.GetComponent<AudioSource>().clip = clip;
        o.GetComponent<AudioSource>().pitch = Random.Range(.75f, 1.25f);
        o.GetComponent<AudioSource>().spatialBlend = 1;
        o.GetComponent<AudioSource>().minDistance = 1;
        o.GetComponent<AudioSource>().maxDistance = 100;
        o.AddComponent<WaitTillDestory>().seconds = clip.length / o.GetComponent<AudioSource>().pitch;
        Instantiate(o, transform.position, transform.rotation);
    }
}
