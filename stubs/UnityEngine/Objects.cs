// Stand-in for the Unity engine: objects, components, transforms and maths.
using System;
using System.Collections.Generic;
using System.Linq;
using Num = System.Numerics;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;

    public static void Destroy(Object obj) => Engine.doomed.Add(obj);
    public static T[] FindObjectsOfType<T>() where T : Object => Engine.Scene().SelectMany(g => g.components).OfType<T>().ToArray();
    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    public static T Instantiate<T>(T original, Vector3? position = null, Quaternion? rotation = null) where T : Object
    {
        // Clones only GameObjects and keeps the original's name; Unity also accepts components and
        // appends (Clone) to the copy's name.
        Transform t = Engine.Clone((GameObject)(Object)original).transform;
        if (position != null) (t.position, t.rotation) = (position.Value, rotation.Value);
        return (T)(Object)t.gameObject;
    }
}

public class ScriptableObject : Object { }

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new();
    public string name, tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; private set; }

    public GameObject(string name = "New Game Object")
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.roots.Add(this);
    }

    internal GameObject(GameObject original, Dictionary<Object, Object> map)
    {
        (name, tag, activeSelf, map[original]) = (original.name, original.tag, original.activeSelf, this);
        foreach (Component c in original.components)
        {
            components.Add((Component)(map[c] = c.Clone()));
            components[^1].gameObject = this;
        }
        transform = (Transform)map[original.transform];
        foreach (Transform child in original.transform.children)
        {
            Transform copy = new GameObject(child.gameObject, map).transform;
            (copy.parent = transform).children.Add(copy);
        }
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component
    {
        T c = Activator.CreateInstance<T>();
        c.gameObject = this;
        components.Add(c);
        Engine.Send(c, "Awake");
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components).OfType<T>().ToArray();

    internal IEnumerable<GameObject> Tree() => activeSelf ? transform.children.ToList().SelectMany(c => c.gameObject.Tree()).Prepend(this) : Enumerable.Empty<GameObject>();

    public void SendMessage(string methodName, object value = null)
    {
        // A message that no component handles passes silently; Unity's default SendMessage logs an
        // error.
        foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) Engine.Send(b, methodName, value);
    }

    /// <summary>
    /// An undefined tag gives null here, where Unity throws.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => Engine.Scene().FirstOrDefault(g => g.tag == tag);
}

public class Component : Object
{
    internal bool started;
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    internal bool live => !destroyed && gameObject.activeInHierarchy;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    public T GetComponentInParent<T>() => GetComponent<T>() is T c ? c : transform.parent == null ? default : transform.parent.GetComponentInParent<T>();

    internal virtual Component Clone()
    {
        Component copy = (Component)MemberwiseClone();
        copy.started = false;
        return copy;
    }
}

public class MonoBehaviour : Component
{
    public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => Engine.StartCoroutine(this, routine);
    public static void print(object message) => Debug.Log(message);
}

public sealed class Transform : Component
{
    internal List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Transform parent { get; internal set; }

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 forward => rotation * Vector3.forward;
    public Transform GetChild(int index) => children[index];
    public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

    // Keeps the world position and rotation.
    public void SetParent(Transform newParent)
    {
        (Vector3 pos, Quaternion rot) = (position, rotation);
        parent?.children.Remove(this);
        Engine.roots.Remove(gameObject);
        (parent = newParent)?.children.Add(this);
        if (parent == null) Engine.roots.Add(gameObject);
        (position, rotation) = (pos, rot);
    }

    internal override Component Clone()
    {
        Transform copy = (Transform)base.Clone();
        (copy.children, copy.parent) = (new(), null);
        return copy;
    }
}

public sealed class RequireComponent : Attribute
{
    public RequireComponent(Type requiredComponent) { }
}

public sealed class SerializeField : Attribute { }
public sealed class CreateAssetMenuAttribute : Attribute { }

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;
    internal Num.Vector3 n => new(x, y, z);
    internal static Vector3 From(Num.Vector3 v) => new(v.X, v.Y, v.Z);
    public static Vector3 forward => new(0, 0, 1);
    /// <summary>
    /// A zero vector normalizes to NaN components here; Unity returns the zero vector.
    /// </summary>
    public Vector3 normalized => From(Num.Vector3.Normalize(n));
    public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.n + b.n);
    public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.n - b.n);
    public static Vector3 operator *(Vector3 a, float d) => From(a.n * d);
    public override string ToString() => FormattableString.Invariant($"({x:0.00}, {y:0.00}, {z:0.00})");
}

// Angles in degrees; Euler turns around z, then x, then y.
public struct Quaternion(Num.Quaternion q)
{
    readonly Num.Quaternion q = q;
    public static Quaternion identity => new(Num.Quaternion.Identity);
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
    public static Vector3 operator *(Quaternion a, Vector3 v) => Vector3.From(Num.Vector3.Transform(v.n, a.q));
    public static Quaternion Inverse(Quaternion a) => new(Num.Quaternion.Inverse(a.q));
    public static Quaternion Euler(float x, float y, float z) => new(Num.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));
    public static Quaternion LookRotation(Vector3 forward) => Euler(-MathF.Asin(forward.normalized.y) * 180 / MathF.PI, MathF.Atan2(forward.x, forward.z) * 180 / MathF.PI, 0);
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new(Num.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)));
    public static float Angle(Quaternion a, Quaternion b) => MathF.Acos(MathF.Min(MathF.Abs(Num.Quaternion.Dot(a.q, b.q)), 1)) * 360 / MathF.PI;
}
