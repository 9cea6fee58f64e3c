/*
 * Drives the local player's weapon from keyboard and mouse, and only the instance whose PhotonView
 * is owned reads input. A left click either fires a projectile from the gun or starts a melee
 * swing, gated by a cooldown and the reloading flag. The R key starts the reload animation and
 * sets reloading, which stays set until Reload refills the clip. At start, RefreshModels shows
 * only the model pair indexed by the current weapon's weaponID and tells the Animator which weapon
 * is held.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class playerWeapon : MonoBehaviour
{

    /// <summary>
    /// Both arrays are indexed by weaponTemplate.weaponID, so each needs an entry at every ID in
    /// use; entries in models must be non-null because RefreshModels deactivates every one.
    /// </summary>
    public GameObject[] models;
    public GameObject[] leftModels;
    public weaponTemplate currentWeapon;
    public int currentAmmo;

    /// <summary>
    /// Falls by frame time every owned Update and may go negative; a click acts only once it is
    /// zero or below.
    /// </summary>
    private float currentCooldownLeft;

    [SerializeField]
    private GameObject droppedWeapom;

    public GameObject neck;

    // Start is called before the first frame update
    void Start()
    {
               
        RefreshModels();

    }

    bool lastaim;
    /// <summary>
    /// Set when a reload starts and cleared only by Reload; while true, clicks neither fire nor
    /// swing.
    /// </summary>
    bool reloading;

    GameObject pipBoy;

    // Update is called once per frame
    void Update()
    {
        // Remote copies of the player stop here, so input and ammo change only on the owning
        // client.
        if (!GetComponent<PhotonView>().IsMine)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
        }
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            GetComponent<Animator>().SetTrigger("equip");
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            GetComponent<Animator>().SetTrigger("holster");
        }
        currentCooldownLeft -= Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            if (currentCooldownLeft <= 0 && currentWeapon != null && !reloading)
            {
                if (currentWeapon.melee)
                {
                    StartCoroutine(SwingMelee());
                }
                else
                {
                    if (currentAmmo > 0)
                    {
                        FireGun();
                        currentAmmo--;
                    }
                }
                // The cooldown restarts even when the gun is empty, so with fireRate 0.5 a click
                // at zero ammo still blocks the next attempt for half a second.
                currentCooldownLeft = currentWeapon.fireRate;
            }
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            // A full clip refuses the reload, e.g. clipSize 30 with currentAmmo 30.
            if (!reloading && !lastaim && currentWeapon != null && currentAmmo != currentWeapon.clipSize)
            {
                GetComponent<Animator>().SetTrigger("reload");
                reloading = true;
            }
        }
    }

    private void FireGun()
    {

        GetComponent<Animator>().SetTrigger("fire");
        // Temporary object whose transform is the fallback muzzle, two units ahead of the main
        // camera; it is destroyed right after the projectile is spawned.
        GameObject fallbackPoint = new GameObject();
        Transform firePointTransform = fallbackPoint.transform;
        // Recoil adds a random kick in the range -recoilY to recoilY to the neck's look rotationY,
        // and -recoilX to recoilX to this object's rotationX.
        neck.GetComponent<smoothMouseLook>().rotationY += Random.Range(-currentWeapon.recoilY, currentWeapon.recoilY);
        GetComponent<smoothMouseLook>().rotationX += Random.Range(-currentWeapon.recoilX, currentWeapon.recoilX);

        firePointTransform.position = GameObject.FindGameObjectWithTag("MainCamera").transform.position + (GameObject.FindGameObjectWithTag("MainCamera").transform.forward * 2);
        firePointTransform.rotation = GameObject.FindGameObjectWithTag("MainCamera").transform.rotation;

        // A firePoint child on the active weapon model takes precedence over the camera-based
        // fallback.
        if (models[currentWeapon.weaponID].GetComponentInChildren<firePoint>() != null)
            firePointTransform = models[currentWeapon.weaponID].GetComponentInChildren<firePoint>().transform;

        GameObject proj = Instantiate(currentWeapon.projectile, firePointTransform.position, firePointTransform.rotation);
        proj.GetComponent<weaponProjectile>().whoFiredThis = this.gameObject;
        Destroy(fallbackPoint);
        RaycastHit hit;
        // The ray starts one unit ahead of the camera; on a hit, the projectile is turned to face
        // the hit point so it heads for what the camera centre is on, and otherwise it takes the
        // camera's rotation.
        if (Physics.Raycast(GameObject.FindGameObjectWithTag("MainCamera").transform.position + GameObject.FindGameObjectWithTag("MainCamera").transform.forward, GameObject.FindGameObjectWithTag("MainCamera").transform.forward, out hit))
        {
            proj.transform.LookAt(hit.point);
            Debug.Log(hit.collider);

        }
        else
        {
            proj.transform.rotation = GameObject.FindGameObjectWithTag("MainCamera").transform.rotation;
        }
    }

    IEnumerator SwingMelee()
    {
        GetComponent<Animator>().SetTrigger("fire");
        // The hit check waits meleeDelay seconds after the fire trigger, then casts up to three
        // units from the main camera.
        yield return new WaitForSeconds(currentWeapon.meleeDelay);
        RaycastHit[] hits = Physics.RaycastAll(Camera.main.transform.position, Camera.main.transform.forward, 3.0f);

        foreach (RaycastHit hit in hits)
        {

        }
    }

    /// <summary>
    /// Hides every model first, so switching weapons never leaves the previous weapon's models
    /// visible.
    /// </summary>
    void RefreshModels()
    {
        foreach (GameObject o in models)
        {
            o.SetActive(false);
        }
        foreach (GameObject o in leftModels)
        {
            o.SetActive(false);
        }
        if (currentWeapon == null)
        {

        }
        else
        {
            models[currentWeapon.weaponID].SetActive(true);

            // A null left-hand entry is allowed and simply leaves no left model shown.
            if (leftModels[currentWeapon.weaponID] != null)
            {
                leftModels[currentWeapon.weaponID].SetActive(true);
            }
            GetComponent<Animator>().SetInteger("weaponID", currentWeapon.weaponID);
            GetComponent<Animator>().SetTrigger("equip");
        }
    }

    /// <summary>
    /// Refills to clipSize and clears reloading, which lets clicks fire again.
    /// </summary>
    public void Reload()
    {
        reloading = false;
        currentAmmo = currentWeapon.clipSize;
    }
}
