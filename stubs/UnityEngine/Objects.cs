// Stand-in for the Unity engine: objects, components and transforms of the one live scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    public virtual string name { get; set; }

    public static void Destroy(Object obj) => Engine.doomed.Add(obj);
    public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        Transform t = ((GameObject)(Object)(original = Instantiate(original))).transform;
        t.position = position;
        t.rotation = rotation;
        return original;
    }

    public static T[] FindObjectsOfType<T>() where T : Object => Engine.Scene().SelectMany(g => g.components).OfType<T>().ToArray();
    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
}

public class ScriptableObject : Object { }

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; private set; }

    public GameObject(string name = "New Game Object")
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.roots.Add(this);
    }

    // A copy of original's hierarchy, out of the scene; map pairs each original with its copy.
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
            copy.parent = transform;
            transform.children.Add(copy);
        }
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => activeSelf = value;
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
        {
            if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
        }
        Component c = (Component)Activator.CreateInstance(type);
        c.gameObject = this;
        components.Add(c);
        Engine.Send(c, "Awake");
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components).OfType<T>().ToArray();

    // This object and its descendants, depth first, skipping inactive ones.
    internal IEnumerable<GameObject> Tree() => activeSelf ? transform.children.ToList().SelectMany(c => c.gameObject.Tree()).Prepend(this) : Enumerable.Empty<GameObject>();

    // Calls methodName on this object's MonoBehaviours, as the host delivers collisions and events.
    public void SendMessage(string methodName, object value = null)
    {
        foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) Engine.Send(b, methodName, value);
    }

    public static GameObject FindGameObjectWithTag(string tag) => Engine.Scene().FirstOrDefault(g => g.tag == tag);
}

public class Component : Object
{
    internal bool started;
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

    public T GetComponentInParent<T>()
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            if (t.GetComponent<T>() is T c) return c;
        }
        return default;
    }

    internal virtual Component Clone()
    {
        Component copy = (Component)MemberwiseClone();
        copy.started = false;
        return copy;
    }
}

public class Behaviour : Component
{
    public bool isActiveAndEnabled => !destroyed && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => Engine.StartCoroutine(this, routine);
    public static void print(object message) => Debug.Log(message);
}

public sealed class Transform : Component
{
    internal List<Transform> children = new List<Transform>();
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
        if (parent == null) Engine.roots.Remove(gameObject);
        else parent.children.Remove(this);
        if ((parent = newParent) == null) Engine.roots.Add(gameObject);
        else parent.children.Add(this);
        (position, rotation) = (pos, rot);
    }

    internal override Component Clone()
    {
        Transform copy = (Transform)base.Clone();
        (copy.children, copy.parent) = (new List<Transform>(), null);
        return copy;
    }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent(Type requiredComponent) : Attribute
{
    internal readonly Type type = requiredComponent;
}

public sealed class SerializeField : Attribute { }
public sealed class CreateAssetMenuAttribute : Attribute { }

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float this[int i] => i == 0 ? x : i == 1 ? y : z;
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public override string ToString() => FormattableString.Invariant($"({x:0.00}, {y:0.00}, {z:0.00})");
}

// Rotations in degrees, left-handed with y up and z forward.
public struct Quaternion(float x, float y, float z, float w)
{
    public float x = x, y = y, z = z, w = w;
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2;
        return v + t * q.w + Vector3.Cross(u, t);
    }

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
    static Quaternion AngleAxis(float angle, Vector3 axis) => Add(new Quaternion(axis.x, axis.y, axis.z, 0), MathF.Sin(angle * MathF.PI / 360), identity, MathF.Cos(angle * MathF.PI / 360));
    static Quaternion Add(Quaternion a, float da, Quaternion b, float db) => new Quaternion(a.x * da + b.x * db, a.y * da + b.y * db, a.z * da + b.z * db, a.w * da + b.w * db);

    // Around z, then x, then y.
    public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
    public static Quaternion LookRotation(Vector3 forward) => Euler(-MathF.Asin(forward.normalized.y) * 180 / MathF.PI, MathF.Atan2(forward.x, forward.z) * 180 / MathF.PI, 0);
    public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    public static float Angle(Quaternion a, Quaternion b) => MathF.Acos(MathF.Min(MathF.Abs(Dot(a, b)), 1)) * 360 / MathF.PI;

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
        t = Math.Clamp(t, 0, 1);
        float dot = Dot(a, b), theta = MathF.Acos(MathF.Min(MathF.Abs(dot), 1));
        if (theta < 1e-4f) return b;
        return Add(a, MathF.Sin((1 - t) * theta) / MathF.Sin(theta), b, (dot < 0 ? -1 : 1) * MathF.Sin(t * theta) / MathF.Sin(theta));
    }
}
