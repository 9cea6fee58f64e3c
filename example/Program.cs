// The host's part: builds the scenes and prefabs as the Unity editor holds them and runs frames.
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
    public static void Main(string[] args)
    {
        GameObject menu = new("menu");
        // All five tabs start active; Settle prints the first active index, so it reads 0 until a
        // ChangeTab call leaves one tab shown.
        menu.AddComponent<menuTabManager>().tabs = Enumerable.Range(0, 5).Select(i => Child("tab", menu)).ToArray();
        // args[0] is the account server's base address, as the test passes its listener prefix;
        // both InputFields sit on the menu object itself.
        accountLoginManager login = menu.AddComponent<accountLoginManager>();
        (login.accountServer, login.user, login.pass) = (args[0], menu.AddComponent<InputField>(), menu.AddComponent<InputField>());
        (login.user.text, login.pass.text) = (args[1], args[2]);
        // Frames until no coroutine is left, so whatever the menu's components started in
        // coroutines has finished before the button press.
        Settle();
        login.Acceptbutton();
        Settle();

        serverListing[] rows = Browser(("Alpha", "desert"), ("Bravo", "forest"));
        // One frame runs each row's Start; only then are the label texts printed.
        Engine.Frame();
        foreach (serverListing row in rows) Console.WriteLine("row: " + string.Join(" | ", row.textObjs.Select(t => t.GetComponent<Text>().text)));
        rows[0].OnClicked();
        Console.WriteLine("joined room: " + PhotonNetwork.CurrentRoom.Name);

        Resources.assets["Player"] = Player();
        Spawner(true).transform.position = new Vector3(3, 0, 5);
        // The active scene has no name yet, so it cannot match the room's map, and the test
        // expects no player until the map loads.
        Engine.Frame();
        // As Photon's scene sync loads the room's map.
        SceneManager.LoadScene((string)PhotonNetwork.CurrentRoom.CustomProperties["mapSelected"]);
        Engine.Frame();
        // lastViewID starts at 0, so the first PhotonNetwork.Instantiate gets ViewID 1. A copy
        // made with that ID and mine false is another client's copy of the same object: it runs
        // the same buffered RPCs and reads what the owner's copy writes.
        playerWeapon player = Object.FindObjectOfType<playerWeapon>(), other = PhotonNetwork.InstantiateCopy("Player", default, Quaternion.identity, 1).GetComponent<playerWeapon>();
        Console.WriteLine($"Player spawned at {player.transform.position} in {SceneManager.GetActiveScene().name}");
        // A frame takes its component list before its Updates, so copies made during or after the
        // last frame run Start in this one.
        Engine.Frame();
        foreach (playerWeapon copy in new[] { player, other })
        {
            Console.WriteLine($"camera shown {copy.neck.transform.GetChild(0).gameObject.activeSelf}, clothes on " + string.Join(", ", copy.GetComponentsInChildren<clothingPart>().Select(p => p.gameObject.name + " on " + p.transform.parent.gameObject.name)));
        }
        foreach (string key in args.Skip(3))
        {
            var triggers = player.GetComponent<Animator>().triggers;
            triggers.Clear();
            // Enum.Parse throws for names outside KeyCode; Frame clears keysDown, so the key
            // counts only in the first of the 20 frames.
            Input.keysDown.Add(Enum.Parse<KeyCode>(key));
            // 20 frames of 1/60 s are a third of a second, past the template's 0.25 s fireRate.
            for (int i = 0; i < 20; i++) Engine.Frame();
            // Reload is sent by message, and only when the key raised the reload trigger.
            if (triggers.Contains("reload")) player.gameObject.SendMessage("Reload");
            Console.WriteLine($"{key}: triggers [{string.Join(" ", triggers)}], ammo {player.currentAmmo}, projectiles {Object.FindObjectsOfType<weaponProjectile>().Length}, "
                + $"neck rotationY {player.neck.GetComponent<smoothMouseLook>().rotationY:0.00}, other copy's neck {Quaternion.Angle(player.neck.transform.rotation, other.neck.transform.rotation):0.00} deg off");
        }
    }

    static void Settle()
    {
        // Sleeps 5 ms between frames so HTTP requests on other threads can complete; a coroutine
        // that never ends keeps this loop going.
        for (Engine.Frame(); Engine.RunningCoroutines > 0; Engine.Frame()) Thread.Sleep(5);
        Console.WriteLine("tab shown: " + Array.FindIndex(Object.FindObjectOfType<menuTabManager>().tabs, t => t.activeSelf));
    }

    /// <summary>
    /// SetParent keeps the world position, the origin for a new object, and takes the object off
    /// the scene roots.
    /// </summary>
    public static GameObject Child(string name, GameObject parent)
    {
        GameObject o = new(name);
        o.transform.SetParent(parent.transform);
        return o;
    }

    public static serverListing[] Browser(params (string name, string map)[] rooms)
    {
        GameObject browser = new("browser");
        browser.AddComponent<networkMatchManager>();
        return rooms.Select(r =>
        {
            PhotonNetwork.rooms.Add(new Room { Name = r.name, CustomProperties = { ["mapSelected"] = r.map } });
            serverListing row = Child(r.name, browser).AddComponent<serverListing>();
            (row.name, row.players, row.max, row.ping) = (r.name, "1", "8", "40");
            row.textObjs = Enumerable.Range(0, 4).Select(i => Child("label", row.gameObject).AddComponent<Text>().gameObject).ToArray();
            return row;
        }).ToArray();
    }

    public static spawnPlayer Spawner(bool mine)
    {
        GameObject spawner = new("spawner");
        spawner.AddComponent<PhotonView>().IsMine = mine;
        return spawner.AddComponent<spawnPlayer>();
    }

    public static GameObject Player()
    {
        GameObject player = new("Player"), neck = Child("neck", player), camera = Child("camera", neck), gun = Child("gun", camera);
        player.AddComponent<PhotonView>();
        player.AddComponent<Animator>();
        player.AddComponent<smoothMouseLook>();
        neck.AddComponent<smoothMouseLook>().axes = smoothMouseLook.RotationAxes.MouseY;
        neck.AddComponent<syncRotation>().obj = neck;
        // Camera.main returns the first MainCamera-tagged object in scene order, so with several
        // copies it is the earliest one.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<disableIfNotMine>();
        Child("muzzle", gun).AddComponent<firePoint>();
        playerWeapon weapon = player.AddComponent<playerWeapon>();
        (weapon.models, weapon.leftModels, weapon.neck, weapon.currentAmmo) = (new[] { gun }, new[] { Child("leftGun", camera) }, neck, 3);
        // At 1/60 s a frame, fireRate 0.25 spans 15 frames and meleeDelay 0.5 spans 30.
        weapon.currentWeapon = new weaponTemplate { fireRate = 0.25f, clipSize = 3, recoilX = 1, recoilY = 2, meleeDelay = 0.5f, projectile = Projectile() };

        foreach (ClothingAnchor anchor in Enum.GetValues<ClothingAnchor>()) Child(anchor + " anchor", player).AddComponent<clothingAnchr>().anchor = anchor;
        // Each index equals its clothingID; the cap fills one anchor, the jacket three and the
        // jeans two, six parts in all.
        clothingTemplate[] dictionary = { Clothing(0, "cap", ClothingAnchor.h), Clothing(1, "jacket", ClothingAnchor.b, ClothingAnchor.l, ClothingAnchor.r), Clothing(2, "jeans", ClothingAnchor.lLeg, ClothingAnchor.rLeg), null };
        player.AddComponent<clothingDictionary>().dictionary = dictionary;
        clothingManager.clothingSelection selection = player.AddComponent<clothingManager>().currentSelection;
        // Barefoot: the dictionary's entry 3 is empty.
        (selection.head, selection.body, selection.pants, selection.feet) = (dictionary[0], dictionary[1], dictionary[2], new clothingTemplate { clothingID = 3 });
        // Prefab takes the hierarchy off the scene roots, so frames and Find calls skip it; only
        // its copies join the scene.
        return Engine.Prefab(player);
    }

    static clothingTemplate Clothing(int id, string itemName, params ClothingAnchor[] anchors)
    {
        GameObject prefab = new(itemName);
        foreach (ClothingAnchor anchor in anchors) Child(itemName, prefab).AddComponent<clothingPart>().anchor = anchor;
        return new clothingTemplate { clothingID = id, itemName = itemName, prefab = Engine.Prefab(prefab) };
    }

    public static GameObject Projectile()
    {
        GameObject impact = new("impact"), projectile = new("projectile");
        impact.AddComponent<AudioSource>().clip = new AudioClip { length = 0.3f };
        impact.AddComponent<randomPitch>();
        impact.AddComponent<WaitTillDestory>().seconds = 1;
        // Rigidbody.AddForce here adds force times 1/mass, so an impulse of 20 gives the speed of
        // 40 the test expects.
        projectile.AddComponent<Rigidbody>().mass = 0.5f;
        projectile.AddComponent<reloadAudio>();
        weaponProjectile shot = projectile.AddComponent<weaponProjectile>();
        (shot.startSpeed, shot.destroyObOnHit, shot.fireFX, shot.onCollide) = (20, true, new AudioClip { length = 0.5f }, Engine.Prefab(impact));
        return Engine.Prefab(projectile);
    }
}
