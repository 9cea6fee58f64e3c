/*
 * Asset of per-weapon settings read by playerWeapon: weaponID indexes the models, fireRate sets
 * the cooldown in seconds, and clipSize is the amount a reload refills.
 */
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu()]
public class weaponTemplate : ScriptableObject
{
    public string hudName;

    public int weaponID;

    public bool melee;
    public float meleeDelay;

    public float fireRate;
    public int clipSize;

    public float recoilX;
    public float recoilY;

    public float damage;

    public GameObject projectile;

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
