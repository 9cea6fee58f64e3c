// Stand-in for the Unity engine: the frame loop and coroutines, driven by the host through Engine,
// with input, time, logging, resources and web requests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine;

public static class Engine
{
    internal static readonly List<GameObject> roots = new List<GameObject>();
    internal static readonly List<Object> doomed = new List<Object>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static int frameCount;
    public static int RunningCoroutines => coroutines.Count;

    // Empties the scene, clock, input and resources, for a fresh run.
    public static void Reset()
    {
        roots.Clear();
        doomed.Clear();
        coroutines.Clear();
        Resources.assets.Clear();
        Time.time = 0;
        SceneManagement.SceneManager.LoadScene("");
    }

    // Takes a hierarchy out of the scene, as a prefab the editor keeps.
    public static GameObject Prefab(GameObject root)
    {
        roots.Remove(root);
        return root;
    }

    // Start for new behaviours, Update, coroutines, then the objects destroyed during the frame.
    public static void Frame(float deltaTime = 1 / 60f)
    {
        frameCount++;
        Time.time += Time.deltaTime = deltaTime;
        List<Behaviour> live = Scene().SelectMany(g => g.components).OfType<Behaviour>().ToList();
        foreach (Behaviour b in live.Where(b => !b.started && b.isActiveAndEnabled))
        {
            b.started = true;
            Send(b, "Start");
        }
        foreach (Behaviour b in live.Where(b => b.started && b.isActiveAndEnabled)) Send(b, "Update");
        foreach (Coroutine c in coroutines.ToList().Where(c => c.frame < frameCount && !c.Waiting())) Step(c);
        doomed.ForEach(Remove);
        doomed.Clear();
        Input.keysDown.Clear();
        Input.axes.Clear();
    }

    // Every active object of the scene, depth first.
    internal static IEnumerable<GameObject> Scene() => roots.ToList().SelectMany(r => r.Tree());

    // Calls a message method by name, private ones included.
    internal static void Send(Component target, string method, object argument = null)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (m == null) continue;
            m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { argument }, null);
            return;
        }
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        Coroutine c = new Coroutine { owner = owner, routine = routine };
        coroutines.Add(c);
        Step(c);
        return c;
    }

    static void Step(Coroutine c)
    {
        if (c.owner.destroyed || !c.routine.MoveNext())
        {
            coroutines.Remove(c);
            return;
        }
        (c.wait, c.frame) = (c.routine.Current, frameCount);
        if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
    }

    // A copy of original's hierarchy in the scene, with its references inside it pointed to the copies.
    internal static GameObject Clone(GameObject original)
    {
        Dictionary<Object, Object> map = new Dictionary<Object, Object>();
        GameObject root = new GameObject(original, map);
        List<Component> copies = map.Values.OfType<Component>().ToList();
        foreach (Component c in copies)
        {
            for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object copy)) f.SetValue(c, copy);
                    if (!(f.GetValue(c) is Object[] array)) continue;
                    Array remapped = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (!(array[i] is null) && map.TryGetValue(array[i], out Object item)) remapped.SetValue(item, i);
                    }
                    f.SetValue(c, remapped);
                }
            }
        }
        roots.Add(root);
        copies.ForEach(c => Send(c, "Awake"));
        return root;
    }

    static void Remove(Object o)
    {
        o.destroyed = true;
        if (o is Component c)
        {
            c.gameObject.components.Remove(c);
            return;
        }
        Transform t = ((GameObject)o).transform;
        if (t.parent == null) roots.Remove(t.gameObject);
        else t.parent.children.Remove(t);
        t.children.ForEach(child => Remove(child.gameObject));
        t.gameObject.components.ForEach(part => part.destroyed = true);
    }
}

public sealed class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal object wait;
    internal float until;
    internal int frame;
    internal bool Waiting() => wait is WaitForSeconds ? Time.time < until : wait is CustomYieldInstruction y && y.keepWaiting;
}

public sealed class WaitForSeconds(float seconds)
{
    internal readonly float seconds = seconds;
}

public abstract class CustomYieldInstruction
{
    public abstract bool keepWaiting { get; }
}

public sealed class WaitUntil(Func<bool> predicate) : CustomYieldInstruction
{
    public override bool keepWaiting => !predicate();
}

public sealed class WWWForm
{
    internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
    public void AddField(string fieldName, string value) => fields[fieldName] = value;
}

// A real HTTP request: GET, or POST of the form's fields url-encoded.
public sealed class WWW : CustomYieldInstruction
{
    static readonly HttpClient client = new HttpClient();
    readonly Task<string> request;
    public WWW(string url) => request = Read(client.GetAsync(url));
    public WWW(string url, WWWForm form) => request = Read(client.PostAsync(url, new FormUrlEncodedContent(form.fields)));
    static async Task<string> Read(Task<HttpResponseMessage> response) => await (await response).Content.ReadAsStringAsync();
    public override bool keepWaiting => !request.IsCompleted;
    public string text => request.IsCompletedSuccessfully ? request.Result : "";
}

public static class Time
{
    public static float deltaTime, time;
}

public enum KeyCode { Alpha1, G, H, R, Mouse0 }

public static class Input
{
    // What the host pressed and moved this frame.
    public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
    public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Random
{
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)System.Random.Shared.NextDouble() * (maxInclusive - minInclusive);
}

public static class Resources
{
    // The prefabs the host registers by name, as the editor's Resources folders hold them.
    public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
    public static T Load<T>(string path) where T : Object => assets.GetValueOrDefault(path) as T;
}
