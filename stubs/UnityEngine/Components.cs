// Stand-in for the Unity engine: animator, audio, camera and physics components, and scenes and
// UI fields. Nothing is rendered, played or simulated; each keeps what the scripts set and read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        // The record the host reads: triggers in the order they were set, and the integers.
        public readonly List<string> triggers = new List<string>();
        public readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetInteger(string name, int value) => integers[name] = value;
        internal override Component Clone() => new Animator();
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public float pitch = 1, spatialBlend, minDistance = 1, maxDistance = 500;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;

        void Awake()
        {
            if (playOnAwake && clip != null) Play();
        }
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public enum ForceMode { Impulse }

    public sealed class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        public void AddForce(Vector3 force, ForceMode mode) => velocity = velocity + force / mass;
    }

    public class Collider : Component { }

    // An axis-aligned box of the given size around its transform's position.
    public sealed class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public sealed class Collision { }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = RaycastAll(origin, direction, float.PositiveInfinity).OrderBy(h => h.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            Vector3 d = direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3; i++)
                {
                    // A ray parallel to a slab gets infinite bounds: none if it starts inside, a miss if not.
                    float low = (box.transform.position[i] - box.size[i] / 2 - origin[i]) / d[i], high = (box.transform.position[i] + box.size[i] / 2 - origin[i]) / d[i];
                    near = System.MathF.Max(near, System.MathF.Min(low, high));
                    far = System.MathF.Min(far, System.MathF.Max(low, high));
                }
                if (near <= far) hits.Add(new RaycastHit { point = origin + d * near, distance = near, collider = box });
            }
            return hits.ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public bool isLoaded;
    }

    public static class SceneManager
    {
        static Scene active;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => active = new Scene { name = sceneName, isLoaded = true };
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}
