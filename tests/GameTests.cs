/*
 * xUnit tests that build the example's objects and drive them through the engine one Engine.Frame
 * at a time. Because the engine's roots and coroutines and Photon's rooms, buffered RPCs and
 * current room are static, the constructor, run for each test, clears them and registers a fresh
 * Player prefab. Spawn gives every player copy ViewID 1, so a second copy shares the first one's
 * buffered RPCs and synced state. Most tests fold their results into one tuple or string, so a
 * single assertion shows every value.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests
{
    public GameTests()
    {
        Engine.Reset();
        PhotonNetwork.Reset();
        Resources.assets["Player"] = Example.Player();
    }

    /// <summary>
    /// The key goes into keysDown once, and Frame clears it at the end of the first frame, so it is
    /// pressed for one frame however many run.
    /// </summary>
    static void Frames(int count = 1, KeyCode? key = null)
    {
        if (key != null) Input.keysDown.Add(key.Value);
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
    static string Triggers(Component c) => string.Join(" ", c.GetComponent<Animator>().triggers);
    static playerWeapon Spawn(bool mine = true) => PhotonNetwork.InstantiateCopy("Player", default, Quaternion.identity, 1, mine).GetComponent<playerWeapon>();

    [Theory]
    [InlineData("alice", "secret", "alice FOUND! correctPassword! tab shown: 3")]
    [InlineData("alice", "wrong", "alice FOUND! incorrectPassword! tab shown: 4")]
    [InlineData("carol", "secret", "notfound NOT FOUND! tab shown: 4")]
    [InlineData("", "secret", "tab shown: 4")]
    public void StartLoadsTheAccountsThenAcceptChecksNameAndPassword(string user, string password, string printed)
    {
        // Binding port 0 lets the system pick a free port, which is then released for the
        // HttpListener to take.
        TcpListener probe = new(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using HttpListener server = AccountServer.Start(port, new[] { "alice:secret", "bob:hunter2" });
        StringWriter log = new();
        Console.SetOut(log);
        Example.Main(new[] { server.Prefixes.First(), user, password });
        // Newlines become spaces so the log compares as one line, from the first Settle's output
        // up to the first row line.
        Assert.StartsWith("Name:alice|;Name:bob| alice tab shown: 4 " + printed + " row:", log.ToString().Replace('\n', ' '));
        WWWForm form = new();
        form.AddField("usernamePost", "alice");
        // A form without passwordPost: the server compares the account's password with a null
        // field, so it answers incorrect even for a known user.
        WWW check = new(server.Prefixes.First() + "findPass.php", form);
        while (check.keepWaiting) ;
        Assert.Equal("incorrect", check.text);
    }

    [Theory]
    [InlineData(true, 1)]
    [InlineData(false, 0)]
    public void ARowJoinsItsRoomWhoseMapTheOwnersSpawnerAwaitsToMakeOnePlayer(bool mine, int players)
    {
        serverListing[] rows = Example.Browser(("Alpha", "desert"), ("Bravo", "forest"));
        rows[0].OnClicked();
        Example.Spawner(mine).transform.position = new Vector3(1, 2, 3);
        SceneManager.LoadScene("forest");
        Frames(3);
        // A renamed row names no room, so JoinRoom finds none and CurrentRoom stays Alpha, while
        // the labels are still expected to read Bravo 1 8 40.
        rows[1].name = "Gone";
        rows[1].OnClicked();
        Assert.Equal("Bravo 1 8 40 Alpha 0", string.Join(" ", rows[1].textObjs.Select(t => t.GetComponent<Text>().text)) + " " + PhotonNetwork.CurrentRoom.Name + " " + All<playerWeapon>().Length);
        SceneManager.LoadScene("desert");
        Frames(3);
        Assert.Equal(Enumerable.Repeat("(1.00, 2.00, 3.00) True", players), All<playerWeapon>().Select(p => p.transform.position + " " + p.GetComponent<PhotonView>().IsMine));
    }

    [Fact]
    public void AnotherClientsCopyIsDressedIgnoresKeysHidesItsCameraAndFollowsTheNeck()
    {
        playerWeapon player = Spawn();
        player.transform.position = new Vector3(5, 0, 0);
        Frames();
        playerWeapon other = Spawn(false);
        // The owner's neck turns 30 degrees about x; after one frame the other copy's neck is
        // expected to have turned 5 degrees, easing toward it.
        player.neck.transform.rotation = Quaternion.Euler(30, 0, 0);
        Frames(1, KeyCode.H);
        foreach (clothingAnchr[] anchors in new[] { player, other }.Select(p => p.GetComponentsInChildren<clothingAnchr>()))
        {
            // Six parts per copy: the cap gives 1, the jacket 3 and the jeans 2, each under the
            // anchor of its own value and at its position; the barefoot feet entry adds none.
            Assert.Equal(6, anchors.Sum(a => a.GetComponentsInChildren<clothingPart>().Count(p => p.anchor == a.anchor && p.transform.parent == a.transform && p.transform.position.Equals(a.transform.position))));
            Assert.Equal(16, anchors.Sum(a => a.GetComponentsInChildren<Transform>().Length));
        }
        Assert.Equal(("equip holster", "equip", true, false), (Triggers(player), Triggers(other), player.neck.transform.GetChild(0).gameObject.activeSelf, other.neck.transform.GetChild(0).gameObject.activeSelf));
        Assert.InRange(Quaternion.Angle(Quaternion.identity, other.neck.transform.rotation), 4.99f, 5.01f);
    }

    [Fact]
    public void StartShowsOnlyTheWeaponsModels()
    {
        playerWeapon player = Spawn(), unarmed = Spawn(false);
        GameObject knife = Example.Child("knife", player.gameObject);
        (player.models, player.leftModels, player.currentWeapon.weaponID, unarmed.currentWeapon) = (new[] { knife, player.models[0] }, new[] { knife, player.leftModels[0] }, 1, null);
        Frames();
        Assert.Equal("False True False True False False 1 equip", string.Join(" ", player.models.Concat(player.leftModels).Concat(unarmed.models).Concat(unarmed.leftModels).Select(m => m.activeSelf))
            + " " + player.GetComponent<Animator>().integers["weaponID"] + " " + Triggers(player));
    }

    // Keys one a frame, "-" for 20 frames, "Reload" for the animation event.
    [Theory]
    [InlineData(false, "Alpha1 H", "equip equip holster", 3, 0)]
    [InlineData(false, "Mouse0 Mouse0", "equip fire", 2, 0)]
    [InlineData(false, "Mouse0 - Mouse0 - Mouse0 - Mouse0", "equip fire fire fire", 0, 0)]
    [InlineData(false, "R - Mouse0 - R - Mouse0 - Reload Mouse0", "equip fire reload fire", 2, 0)]
    [InlineData(true, "Mouse0 -", "equip fire", 3, 1)]
    [InlineData(true, "Mouse0 - -", "equip fire", 3, 0)]
    public void KeysEquipHolsterFireWithinCooldownAndClipReloadAndSwingMelee(bool melee, string keys, string triggers, int ammo, int swinging)
    {
        // Each key is one frame and "-" is 20 frames (a third of a second). Two back-to-back
        // Mouse0 presses fire once, since 1/60 s is inside the 0.25 s fireRate. Four spaced
        // presses fire three times and empty the clip of 3. R on a full clip triggers nothing; a
        // press while reloading fires nothing until Reload refills the clip to 3, which the last
        // shot takes to 2.
        playerWeapon player = Spawn();
        // Melee fires no projectile and leaves the ammo at 3; the swing's coroutine still runs
        // after 20 frames (0.33 s) and has ended after 40 (0.67 s), either side of the 0.5 s
        // meleeDelay.
        player.currentWeapon.melee = melee;
        foreach (string key in keys.Split(' '))
        {
            if (key == "Reload") player.gameObject.SendMessage(key);
            else Frames(key == "-" ? 20 : 1, key == "-" ? null : Enum.Parse<KeyCode>(key));
        }
        Assert.Equal((triggers, ammo, melee ? 0 : triggers.Split(' ').Count(t => t == "fire"), swinging), (Triggers(player), player.currentAmmo, All<weaponProjectile>().Length, melee ? Engine.RunningCoroutines : 0));
    }

    [Theory]
    [InlineData(true, "(1.00, 0.00, 0.00) (-0.10, 0.00, 0.99)")]
    [InlineData(false, "(0.00, 0.00, 2.00) (0.00, 0.00, 1.00)")]
    public void FireShootsFromTheFirePointAtTheRayHitElseFromBeforeTheCamera(bool firePointAndWall, string shot)
    {
        playerWeapon player = Spawn();
        // A ray from the origin along +z meets the unit wall's near face at (0, 0, 9.5); seen from
        // the muzzle at (1, 0, 0), that point lies along (-1, 0, 9.5), which normalizes to (-0.10,
        // 0.00, 0.99).
        Transform muzzle = player.GetComponentInChildren<firePoint>().transform, wall = new GameObject("wall").AddComponent<BoxCollider>().transform;
        (muzzle.position, wall.position) = (new Vector3(1, 0, 0), new Vector3(0, 0, firePointAndWall ? 10 : -10));
        // Destroy takes effect at the end of the next frame, so the firePoint is gone before
        // Mouse0 is pressed.
        if (!firePointAndWall) Object.Destroy(muzzle.GetComponent<firePoint>());
        Frames();
        int objects = All<Transform>().Length;
        Frames(1, KeyCode.Mouse0);
        Transform t = All<weaponProjectile>().Single().transform;
        Assert.Equal((shot, player.gameObject, objects + 1), (t.position + " " + t.forward, t.GetComponent<weaponProjectile>().whoFiredThis, All<Transform>().Length));
        Assert.True(Math.Abs(player.GetComponent<smoothMouseLook>().rotationX) <= 1 && Math.Abs(player.neck.GetComponent<smoothMouseLook>().rotationY) <= 2);
    }

    [Fact]
    public void TheOwnersMouseTurnsPlayerAndNeckWhichEaseTowardIt()
    {
        smoothMouseLook look = Spawn().GetComponent<smoothMouseLook>(), other = Spawn(false).GetComponent<smoothMouseLook>();
        (Input.axes["Mouse X"], Input.axes["Mouse Y"]) = (1, 1);
        // Sensitivity 2 sets the owner's body rotationX and neck rotationY to 2 each, while the
        // other copy is not its owner's and stays at 0. Slerp goes 1/60 × 10 = 1/6 of the way, so
        // the body turns about 0.33 degrees.
        Frames();
        Assert.Equal((2, 0, 2, 0), (look.rotationX, look.rotationY, look.GetComponent<playerWeapon>().neck.GetComponent<smoothMouseLook>().rotationY, other.rotationX));
        Assert.InRange(Quaternion.Angle(Quaternion.identity, look.transform.rotation), 0.1f, 1);
    }

    [Theory]
    [InlineData(true, 0)]
    [InlineData(false, 1)]
    public void AProjectileFliesWithA3DOneShotSoundTillItsClipEndsAndHitsWithAnImpactAtRandomPitchAndACollisionSound(bool destroyObOnHit, int left)
    {
        // A 90-degree turn about y points forward along +x, so the expected velocity is (40, 0,
        // 0).
        weaponProjectile shot = Object.Instantiate(Example.Projectile(), new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 0)).GetComponent<weaponProjectile>();
        AudioClip bang = new AudioClip { length = 1 };
        (shot.destroyObOnHit, shot.gameObject.AddComponent<collisionSound>().soundFX) = (destroyObOnHit, bang);
        Frames();
        AudioSource sound = All<AudioSource>().Single(a => a.isPlaying);
        Assert.Equal(("(40.00, 0.00, 0.00)", shot.fireFX, 1f, 1f, 100f, "(1.00, 2.00, 3.00)"), (shot.GetComponent<Rigidbody>().velocity.ToString(), sound.clip, sound.spatialBlend, sound.minDistance, sound.maxDistance, sound.transform.position.ToString()));
        Assert.InRange(Math.Abs(sound.pitch - 1), 1e-9, 0.25);
        shot.gameObject.SendMessage("OnCollisionEnter", new Collision());
        Frames(20);
        AudioSource impact = All<randomPitch>().Single().GetComponent<AudioSource>();
        Assert.Equal(("(1.00, 2.00, 3.00)", left, 1, 2), (impact.transform.position.ToString(), All<weaponProjectile>().Length, All<AudioSource>().Count(a => a.isPlaying && a.clip == bang), All<AudioSource>().Count(a => a.clip == shot.fireFX)));
        Assert.InRange(Math.Abs(impact.pitch - 1), 1e-9, 0.1);
        // 25 more frames make 45, or 0.75 s, which is past the 0.5 s fireFX clip, and after that
        // no source with this clip is expected to remain.
        Frames(25);
        Assert.DoesNotContain(All<AudioSource>(), a => a.clip == shot.fireFX);
    }
}
