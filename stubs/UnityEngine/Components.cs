// Stand-in for the Unity engine: animator, audio, camera and physics components that keep what
// the scripts set; nothing is rendered, played or simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class Animator : Component
{
    public readonly List<string> triggers = new();
    public readonly Dictionary<string, int> integers = new();
    /// <summary>
    /// Records every call in order; in Unity a trigger is a parameter that stays set until a
    /// transition consumes it.
    /// </summary>
    public void SetTrigger(string name) => triggers.Add(name);
    public void SetInteger(string name, int value) => integers[name] = value;
    internal override Component Clone() => new Animator();
}

public sealed class AudioClip : Object
{
    public float length;
}

public sealed class AudioSource : Component
{
    public AudioClip clip;
    public float pitch = 1, spatialBlend, minDistance = 1, maxDistance = 500;
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    void Awake() => isPlaying = clip != null;
}

public sealed class Camera : Component
{
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
}

public enum ForceMode { Impulse }

public sealed class Rigidbody : Component
{
    public float mass = 1;
    public Vector3 velocity;
    public void AddForce(Vector3 force, ForceMode mode) => velocity = velocity + force * (1 / mass);
}

public class Collider : Component { }

// An axis-aligned box around its transform's position.
public sealed class BoxCollider : Collider
{
    public Vector3 size = new(1, 1, 1);
}

public sealed class Collision { }

public struct RaycastHit
{
    public Vector3 point;
    public Collider collider;
}

public static class Physics
{
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
    {
        hitInfo = RaycastAll(origin, direction, float.PositiveInfinity).FirstOrDefault();
        return hitInfo.collider != null;
    }

    // Nearest hit first; a ray parallel to a box's faces gets infinite bounds.
    public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
    {
        // Sorts hits nearest first, where Unity leaves RaycastAll's order undefined, and counts a
        // box that contains the origin, which Unity's raycasts skip.
        Vector3 d = direction.normalized;
        return Object.FindObjectsOfType<BoxCollider>().Select(box =>
        {
            Vector3 low = box.transform.position - box.size * 0.5f - origin, high = low + box.size;
            float near = 0, far = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                float a = low.n[i] / d.n[i], b = high.n[i] / d.n[i];
                (near, far) = (System.MathF.Max(near, System.MathF.Min(a, b)), System.MathF.Min(far, System.MathF.Max(a, b)));
            }
            return (near, hit: new RaycastHit { point = origin + d * near, collider = near <= far ? box : null });
        }).Where(h => h.hit.collider != null).OrderBy(h => h.near).Select(h => h.hit).ToArray();
    }
}
