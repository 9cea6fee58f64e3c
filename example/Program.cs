// The host's part, done in code where the Unity editor and engine would do it: builds the scenes
// and prefabs, runs frames, presses keys, delivers the reload animation event, prints each step.
using System;
using System.Linq;
using System.Threading;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Example
{
    // Arguments: the account server's address, a user, a password, then the keys to press.
    public static void Main(string[] args)
    {
        accountLoginManager login = Menu(args[0], args[1], args[2]);
        Settle();
        login.Acceptbutton();
        Settle();

        serverListing[] rows = Browser(("Alpha", "desert"), ("Bravo", "forest"));
        Engine.Frame();
        foreach (serverListing row in rows) Console.WriteLine("row: " + string.Join(" | ", row.textObjs.Select(t => t.GetComponent<Text>().text)));
        rows[0].OnClicked();
        Console.WriteLine("joined room: " + PhotonNetwork.CurrentRoom.Name);

        Resources.assets["Player"] = Player();
        Spawner(true).transform.position = new Vector3(3, 0, 5);
        Engine.Frame();
        // As Photon's scene sync loads the room's map.
        SceneManager.LoadScene((string)PhotonNetwork.CurrentRoom.CustomProperties["mapSelected"]);
        Engine.Frame();
        playerWeapon player = Object.FindObjectOfType<playerWeapon>();
        Console.WriteLine($"Player spawned at {player.transform.position} in {SceneManager.GetActiveScene().name}, players: {Object.FindObjectsOfType<playerWeapon>().Length}");
        GameObject other = PhotonNetwork.InstantiateCopy("Player", Vector3.zero, Quaternion.identity, player.GetComponent<PhotonView>().ViewID);
        Engine.Frame();
        foreach (GameObject copy in new[] { player.gameObject, other })
        {
            Console.WriteLine($"{(copy == other ? "other" : "own")} copy: camera active {copy.GetComponent<playerWeapon>().neck.transform.GetChild(0).gameObject.activeSelf}, clothes {string.Join(", ", copy.GetComponentsInChildren<clothingPart>().Select(p => p.name + " on " + p.transform.parent.name))}");
        }

        Animator animator = player.GetComponent<Animator>();
        foreach (string key in args.Skip(3))
        {
            int before = animator.triggers.Count;
            Input.keysDown.Add(Enum.Parse<KeyCode>(key));
            for (int i = 0; i < 20; i++) Engine.Frame();
            string[] triggers = animator.triggers.Skip(before).ToArray();
            if (triggers.Contains("reload")) player.gameObject.SendMessage("Reload");
            Console.WriteLine($"{key}: triggers [{string.Join(" ", triggers)}], ammo {player.currentAmmo}, projectiles {Object.FindObjectsOfType<weaponProjectile>().Length}, neck rotationY {player.neck.GetComponent<smoothMouseLook>().rotationY:0.00}, "
                + $"other copy's neck {Quaternion.Angle(player.neck.transform.rotation, other.GetComponent<playerWeapon>().neck.transform.rotation):0.00} deg behind");
        }
        foreach (weaponProjectile shot in Object.FindObjectsOfType<weaponProjectile>()) shot.gameObject.SendMessage("OnCollisionEnter", new Collision());
        Engine.Frame();
        Console.WriteLine($"after the hits: projectiles {Object.FindObjectsOfType<weaponProjectile>().Length}, impact effects {Object.FindObjectsOfType<randomPitch>().Length}");
    }

    // Runs frames until no coroutine waits, as for a web request.
    static void Settle()
    {
        do
        {
            Engine.Frame();
            Thread.Sleep(5);
        } while (Engine.RunningCoroutines > 0);
        Console.WriteLine("tab shown: " + Array.FindIndex(Object.FindObjectOfType<menuTabManager>().tabs, t => t.activeSelf));
    }

    public static GameObject Child(string name, GameObject parent)
    {
        GameObject o = new GameObject(name);
        o.transform.SetParent(parent.transform);
        return o;
    }

    // The login menu: five tabs, and the login manager with its fields.
    public static accountLoginManager Menu(string accountServer, string user, string password)
    {
        GameObject menu = new GameObject("menu");
        menu.AddComponent<menuTabManager>().tabs = Enumerable.Range(0, 5).Select(i => Child("tab" + i, menu)).ToArray();
        accountLoginManager login = menu.AddComponent<accountLoginManager>();
        login.accountServer = accountServer;
        (login.user, login.pass) = (menu.AddComponent<InputField>(), menu.AddComponent<InputField>());
        (login.user.text, login.pass.text) = (user, password);
        return login;
    }

    // Rooms on Photon's server, and a browser row for each under the match manager.
    public static serverListing[] Browser(params (string name, string map)[] rooms)
    {
        GameObject browser = new GameObject("browser");
        browser.AddComponent<networkMatchManager>();
        return rooms.Select(r =>
        {
            Room room = new Room { Name = r.name };
            room.CustomProperties["mapSelected"] = r.map;
            PhotonNetwork.rooms.Add(room);
            serverListing row = Child(r.name, browser).AddComponent<serverListing>();
            (row.name, row.players, row.ping) = (r.name, "1/8", "40");
            row.textObjs = Enumerable.Range(0, 4).Select(i => Child("label", row.gameObject).AddComponent<Text>().gameObject).ToArray();
            return row;
        }).ToArray();
    }

    public static spawnPlayer Spawner(bool mine)
    {
        GameObject spawner = new GameObject("spawner");
        spawner.AddComponent<PhotonView>().IsMine = mine;
        return spawner.AddComponent<spawnPlayer>();
    }

    public static AudioClip Clip(float seconds) => AudioClip.Create("clip", (int)(seconds * 1000), 1, 1000, false);

    // The Player prefab: weapon and clothes, and a neck that looks up and down, with the camera.
    public static GameObject Player()
    {
        GameObject player = new GameObject("Player"), neck = Child("neck", player), camera = Child("camera", neck), gun = Child("gun", camera);
        player.AddComponent<PhotonView>();
        player.AddComponent<Animator>();
        player.AddComponent<smoothMouseLook>();
        neck.AddComponent<smoothMouseLook>().axes = smoothMouseLook.RotationAxes.MouseY;
        neck.AddComponent<syncRotation>().obj = neck;
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<disableIfNotMine>();
        Child("muzzle", gun).AddComponent<firePoint>();

        playerWeapon weapon = player.AddComponent<playerWeapon>();
        (weapon.models, weapon.leftModels, weapon.neck, weapon.currentAmmo) = (new[] { gun }, new[] { Child("leftGun", camera) }, neck, 3);
        weapon.currentWeapon = new weaponTemplate { fireRate = 0.25f, clipSize = 3, recoilX = 1, recoilY = 2, meleeDelay = 0.5f, projectile = Projectile() };

        clothingTemplate[] dictionary = { Clothing(0, "cap", ClothingAnchor.h), Clothing(1, "jacket", ClothingAnchor.b, ClothingAnchor.l, ClothingAnchor.r), Clothing(2, "jeans", ClothingAnchor.lLeg, ClothingAnchor.rLeg), null };
        foreach (ClothingAnchor anchor in Enum.GetValues<ClothingAnchor>()) Child(anchor + " anchor", player).AddComponent<clothingAnchr>().anchor = anchor;
        player.AddComponent<clothingDictionary>().dictionary = dictionary;
        clothingManager.clothingSelection selection = player.AddComponent<clothingManager>().currentSelection;
        (selection.head, selection.body, selection.pants) = (dictionary[0], dictionary[1], dictionary[2]);
        // Barefoot: its ID names the dictionary's empty entry.
        selection.feet = new clothingTemplate { clothingID = 3 };
        return Engine.Prefab(player);
    }

    static clothingTemplate Clothing(int id, string itemName, params ClothingAnchor[] anchors)
    {
        GameObject prefab = new GameObject(itemName);
        foreach (ClothingAnchor anchor in anchors) Child(itemName, prefab).AddComponent<clothingPart>().anchor = anchor;
        return new clothingTemplate { clothingID = id, itemName = itemName, prefab = Engine.Prefab(prefab) };
    }

    // A projectile that sounds as it is fired and leaves an impact effect where it hits.
    public static GameObject Projectile()
    {
        GameObject impact = new GameObject("impact"), projectile = new GameObject("projectile");
        impact.AddComponent<AudioSource>().clip = Clip(0.3f);
        impact.AddComponent<randomPitch>();
        impact.AddComponent<WaitTillDestory>().seconds = 1;
        projectile.AddComponent<Rigidbody>().mass = 0.5f;
        projectile.AddComponent<reloadAudio>();
        weaponProjectile shot = projectile.AddComponent<weaponProjectile>();
        (shot.startSpeed, shot.destroyObOnHit, shot.fireFX, shot.onCollide) = (20, true, Clip(0.5f), Engine.Prefab(impact));
        return Engine.Prefab(projectile);
    }
}
