// Stand-in for the Unity engine: the frame loop the host drives, coroutines, input, time, logging,
// resources and web requests.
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
    internal static readonly List<GameObject> roots = new();
    internal static readonly List<Object> doomed = new();
    static readonly List<Coroutine> coroutines = new();
    static int frame;
    public static int RunningCoroutines => coroutines.Count;

    public static void Reset()
    {
        roots.Clear();
        coroutines.Clear();
    }

    // Takes a hierarchy out of the scene, as a prefab.
    public static GameObject Prefab(GameObject root)
    {
        roots.Remove(root);
        return root;
    }

    // Start for new components, Update, coroutines, then what was destroyed.
    public static void Frame()
    {
        frame++;
        // Each frame advances time by a fixed 1/60 s; Unity's deltaTime follows real frame time.
        Time.time += Time.deltaTime = 1 / 60f;
        List<Component> live = Scene().SelectMany(g => g.components).ToList();
        foreach (Component c in live.Where(c => !c.started && c.live))
        {
            c.started = true;
            Send(c, "Start");
        }
        foreach (Component c in live.Where(c => c.started && c.live)) Send(c, "Update");
        foreach (Coroutine c in coroutines.ToList().Where(c => c.frame < frame && !c.Waiting())) Step(c);
        doomed.ForEach(Remove);
        doomed.Clear();
        Input.keysDown.Clear();
        Input.axes.Clear();
    }

    internal static IEnumerable<GameObject> Scene() => roots.ToList().SelectMany(r => r.Tree());

    internal static void Send(Component target, string method, object argument = null)
    {
        MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { argument }, null);
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        Coroutine c = new() { owner = owner, routine = routine };
        coroutines.Add(c);
        Step(c);
        return c;
    }

    static void Step(Coroutine c)
    {
        // Stops a coroutine only when its owner is destroyed; Unity also stops it when the owner's
        // GameObject is deactivated.
        if (c.owner.destroyed || !c.routine.MoveNext()) coroutines.Remove(c);
        else (c.wait, c.frame, c.until) = (c.routine.Current as CustomYieldInstruction, frame, Time.time + ((c.routine.Current as WaitForSeconds)?.seconds ?? 0));
    }

    // References inside the copy point to the copies.
    internal static GameObject Clone(GameObject original)
    {
        Dictionary<Object, Object> map = new();
        GameObject root = new(original, map);
        List<Component> copies = map.Values.OfType<Component>().ToList();
        foreach (Component c in copies)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object value = f.GetValue(c);
                if (value is Object o && map.TryGetValue(o, out Object copy)) f.SetValue(c, copy);
                if (!(value is Object[] array)) continue;
                f.SetValue(c, array = (Object[])array.Clone());
                for (int i = 0; i < array.Length; i++) array[i] = array[i] is null ? null : map.GetValueOrDefault(array[i], array[i]);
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
        t.parent?.children.Remove(t);
        roots.Remove(t.gameObject);
        t.gameObject.components.ForEach(part => part.destroyed = true);
        t.children.ToList().ForEach(child => Remove(child.gameObject));
    }
}

public sealed class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal CustomYieldInstruction wait;
    internal float until;
    internal int frame;
    internal bool Waiting() => Time.time < until || wait?.keepWaiting == true;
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
    internal readonly Dictionary<string, string> fields = new();
    public void AddField(string fieldName, string value) => fields[fieldName] = value;
}

// A real HTTP request: GET, or POST of the form's fields url-encoded.
public sealed class WWW : CustomYieldInstruction
{
    static readonly HttpClient client = new();
    readonly Task<string> request;
    public WWW(string url, WWWForm form = null) => request = Read(form == null ? client.GetAsync(url) : client.PostAsync(url, new FormUrlEncodedContent(form.fields)));
    static async Task<string> Read(Task<HttpResponseMessage> response) => await (await response).Content.ReadAsStringAsync();
    public override bool keepWaiting => !request.IsCompleted;
    public string text => request.IsCompletedSuccessfully ? request.Result : "";
}

public static class Time
{
    public static float deltaTime, time;
}

public enum KeyCode { Alpha1, G, H, R, Mouse0 }

// What the host pressed and moved this frame.
public static class Input
{
    public static readonly HashSet<KeyCode> keysDown = new();
    public static readonly Dictionary<string, float> axes = new();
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

// The prefabs the host registers by name.
public static class Resources
{
    public static readonly Dictionary<string, Object> assets = new();
    /// <summary>
    /// Looks names up in the assets dictionary rather than in Resources folders.
    /// </summary>
    public static T Load<T>(string path) where T : Object => assets.GetValueOrDefault(path) as T;
}
