/*
 * Launches the projectile at start with an impulse of startSpeed along its forward axis and
 * optionally plays fireFX. On any collision it spawns the onCollide effect and destroys itself
 * when destroyObOnHit is set.
 */
using Photon.Pun;
using UnityEngine;

public class weaponProjectile : MonoBehaviour
{
    public float damage;
    public float startSpeed;
    public GameObject onCollide;
    public bool destroyObOnHit;
    public GameObject whoFiredThis;

    public AudioClip fireFX;

    void Start()
    {
        GetComponent<Rigidbody>().AddForce(transform.forward*startSpeed,ForceMode.Impulse);

        if (fireFX != null)
        {
            // Needs a reloadAudio component on the same object whenever fireFX is assigned.
            GetComponent<reloadAudio>().PlayReloadAudio(fireFX);
        }
    }

    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Empty object placed at the impact point, which WaitTillDestory removes after five
        // seconds.
        GameObject o = new GameObject();
        o.AddComponent<WaitTillDestory>().seconds = 5.0f;
        o.transform.position = transform.position;

        if (onCollide != null)
        {
            Instantiate(onCollide, transform.position, transform.rotation);
        }
        if (destroyObOnHit)
            Destroy(gameObject);
    }
}
