// Stand-in for the Unity engine: the host's frame loop (not an engine API). It keeps the scene's
// objects, runs the script lifecycle and the coroutines, and processes Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class EngineLoop
{
    public const float Step = 1f / 30f;

    // What a coroutine waits for; Delayed is an Invoke or an animation event.
    private const int NextFrame = 0, Seconds = 1, EndOfFrame = 2, Delayed = 3;
    private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static event Action AfterFrame;

    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Component> components = new List<Component>();
    internal static readonly List<Object> destroyQueue = new List<Object>();
    internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
    internal static double time;
    private static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
    private static readonly List<Coroutine> routines = new List<Coroutine>();
    private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
    private static int frameCount;
    private static bool inFrame, atEndOfFrame;

    /// <summary>
    /// Time, Start, Update, coroutines and delayed calls due, Destroy, end-of-frame coroutines,
    /// keys cleared, AfterFrame.
    /// </summary>
    public static void Frame()
    {
        frameCount++;
        inFrame = true;
        Time.deltaTime = Step * Time.timeScale;
        time += Time.deltaTime;
        keysDown = keysPressed;
        keysPressed = new HashSet<KeyCode>();
        for (int i = 0; i < components.Count; i++)
        {
            if (components[i] is MonoBehaviour s && !s.started && s.awake && Runs(s))
            {
                s.started = true;
                if (Call(s, "Start") is IEnumerator routine)
                {
                    s.StartCoroutine(routine);
                }
            }
        }
        int count = components.Count;
        for (int i = 0; i < count; i++)
        {
            if (components[i] is MonoBehaviour s && s.started && Runs(s))
            {
                Call(s, "Update");
            }
        }
        RunRoutines(false);
        DestroyPending();
        atEndOfFrame = true;
        RunRoutines(true);
        atEndOfFrame = false;
        keysDown.Clear();
        inFrame = false;
        AfterFrame?.Invoke();
    }

    private static bool Runs(MonoBehaviour s) => s.isEnabled && !s.destroyed && s.gameObject.activeInHierarchy;

    // ceil(seconds / Step) frames.
    public static void Run(float seconds)
    {
        for (int i = (int)Math.Ceiling(seconds / (double)Step - 1e-3); i > 0; i--)
        {
            Frame();
        }
    }

    public static void Focus(bool focus)
    {
        foreach (MonoBehaviour s in components.OfType<MonoBehaviour>().ToArray())
        {
            if (!s.destroyed && s.gameObject.activeInHierarchy)
            {
                Call(s, "OnApplicationFocus", focus);
            }
        }
    }

    // Input.GetKeyDown(key) is true during the next frame only.
    public static void PressKey(KeyCode key) => keysPressed.Add(key);

    /// <summary>
    /// Destroys every object at once (no messages), clears the queues, keys and AfterFrame, time
    /// back to 0, timeScale 1; PlayerPrefs are read again from their folder.
    /// </summary>
    public static void Reset()
    {
        AfterFrame = null;
        objects.ForEach(go => go.destroyed = true);
        components.ForEach(c => c.destroyed = true);
        objects.Clear();
        components.Clear();
        routines.Clear();
        destroyQueue.Clear();
        keysPressed.Clear();
        keysDown.Clear();
        frameCount = 0;
        time = 0;
        Time.deltaTime = 0;
        Time.timeScale = 1;
        PlayerPrefs.Reload();
    }

    // The object and its descendants, depth-first.
    internal static List<GameObject> Tree(GameObject root)
    {
        List<GameObject> tree = new List<GameObject> { root };
        foreach (Transform child in root.transform.children)
        {
            tree.AddRange(Tree(child.gameObject));
        }
        return tree;
    }

    private static MonoBehaviour[] Scripts(GameObject go) => go.components.OfType<MonoBehaviour>().ToArray();

    /// <summary>
    /// Applies a change of active flag or parent to a subtree, then sends OnDisable (and ends the
    /// coroutines) for scripts that left the active hierarchy, Awake/OnEnable for those that
    /// entered it.
    /// </summary>
    internal static void ChangeHierarchy(GameObject root, Action change)
    {
        List<GameObject> tree = Tree(root);
        HashSet<GameObject> before = new HashSet<GameObject>(tree.Where(go => go.activeInHierarchy));
        change();
        foreach (GameObject go in tree.Where(go => before.Contains(go) && !go.activeInHierarchy))
        {
            foreach (MonoBehaviour s in Scripts(go))
            {
                StopCoroutines(s);
                Disable(s);
            }
        }
        tree.Where(go => !before.Contains(go)).ToList().ForEach(WakeObject);
    }

    internal static void WakeObject(GameObject go)
    {
        foreach (MonoBehaviour s in Scripts(go))
        {
            Wake(s);
        }
    }

    // Awake once, then OnEnable if enabled, for a script active in the hierarchy.
    internal static void Wake(MonoBehaviour s)
    {
        if (!s.destroyed && s.gameObject.activeInHierarchy && !s.awake)
        {
            s.awake = true;
            Call(s, "Awake");
        }
        if (s.awake && !s.onEnableSent && Runs(s))
        {
            s.onEnableSent = true;
            Call(s, "OnEnable");
        }
    }

    internal static void Disable(MonoBehaviour s)
    {
        if (s.onEnableSent)
        {
            s.onEnableSent = false;
            Call(s, "OnDisable");
        }
    }

    // The destroy phase: OnDisable, gone from every lookup, == null, its coroutines ended.
    private static void DestroyPending()
    {
        while (destroyQueue.Count > 0)
        {
            Object target = destroyQueue[0];
            destroyQueue.RemoveAt(0);
            if (target is GameObject go && !go.destroyed)
            {
                List<GameObject> tree = Tree(go);
                tree.SelectMany(Scripts).ToList().ForEach(Disable);
                go.transform.parentTransform?.children.Remove(go.transform);
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                }
            }
            else if (target is Component c && !c.destroyed && !(c is Transform))
            {
                if (c is MonoBehaviour s)
                {
                    Disable(s);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }
        objects.RemoveAll(go => go.destroyed);
        components.RemoveAll(c => c.destroyed);
        routines.RemoveAll(r => r.owner.destroyed);
    }

    internal static Coroutine StartCoroutine(MonoBehaviour s, IEnumerator routine)
    {
        if (!s.gameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + s.name + "' is inactive!");
            return null;
        }
        Coroutine c = new Coroutine { owner = s, routine = routine };
        routines.Add(c);
        Resume(c);
        return c;
    }

    // Ends the coroutines started so far; one running now is dropped at its next yield.
    internal static void StopCoroutines(MonoBehaviour s)
    {
        foreach (Coroutine c in routines.Where(c => ReferenceEquals(c.owner, s) && c.routine != null))
        {
            c.done = true;
        }
    }

    // A call after delay seconds of scaled time, unless its owner is gone.
    internal static void Schedule(Component owner, float delay, Action call)
    {
        routines.Add(new Coroutine { owner = owner, call = call, wait = Delayed, at = time + delay });
    }

    private static void Resume(Coroutine c)
    {
        bool more = false;
        try
        {
            more = c.routine.MoveNext();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        if (!more || c.done)
        {
            c.done = true;
            return;
        }
        object yielded = c.routine.Current;
        // null, a number or anything else: the next frame. WaitForSeconds(0) also waits a frame.
        c.wait = yielded is WaitForSeconds ? Seconds : yielded is WaitForEndOfFrame ? EndOfFrame : NextFrame;
        c.frame = c.wait == NextFrame || (c.wait == EndOfFrame && (!inFrame || atEndOfFrame)) ? frameCount + 1 : frameCount;
        c.at = yielded is WaitForSeconds w ? time + w.seconds : 0;
    }

    private static void RunRoutines(bool endOfFrame)
    {
        foreach (Coroutine c in routines.ToArray())
        {
            bool due = c.wait == EndOfFrame ? endOfFrame && c.frame <= frameCount
                : !endOfFrame && (c.wait == NextFrame ? frameCount >= c.frame : time >= c.at - 1e-5 && (c.wait == Delayed || frameCount > c.frame));
            if (c.done || c.owner.destroyed || !due)
            {
                continue;
            }
            if (c.call != null)
            {
                c.done = true;
                c.call();
            }
            else
            {
                Resume(c);
            }
        }
        routines.RemoveAll(c => c.done || c.owner.destroyed);
    }

    private static IEnumerable<MethodInfo> Methods(Type type, string name)
    {
        for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(AnyInstance).Where(m => m.Name == name))
            {
                yield return m;
            }
        }
    }

    private static MethodInfo FindMethod(Type type, string name, int parameters)
    {
        if (!methods.TryGetValue((type, name, parameters), out MethodInfo found))
        {
            found = methods[(type, name, parameters)] = Methods(type, name).FirstOrDefault(m => m.GetParameters().Length == parameters);
        }
        return found;
    }

    // A script's message method by name, any visibility; an exception is logged, as the engine does.
    internal static object Call(MonoBehaviour s, string name, params object[] args)
    {
        MethodInfo m = FindMethod(s.GetType(), name, args.Length);
        return m == null ? null : Invoke(s, m, args.Length == 0 ? null : args);
    }

    private static object Invoke(MonoBehaviour s, MethodInfo m, object[] args)
    {
        try
        {
            return m.Invoke(s, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogError(e.InnerException);
            return null;
        }
    }

    /// <summary>
    /// On each script of the object: the method of that name taking the value (converted where
    /// needed, e.g. a long to an int), else the one taking nothing.
    /// </summary>
    internal static void Send(GameObject go, string name, object value, bool hasValue)
    {
        bool received = false;
        foreach (MonoBehaviour s in Scripts(go))
        {
            MethodInfo[] named = Methods(s.GetType(), name).ToArray();
            MethodInfo target = named.FirstOrDefault(m => hasValue && m.GetParameters().Length == 1 && Fits(value, m.GetParameters()[0].ParameterType))
                ?? named.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (target != null)
            {
                received = true;
                ParameterInfo[] ps = target.GetParameters();
                try
                {
                    Invoke(s, target, ps.Length == 0 ? null : new[] { Convert(value, ps[0].ParameterType) });
                }
                catch (Exception e)
                {
                    // A value the parameter can't take, e.g. "abc" for an int, is logged like a throw.
                    Debug.LogError(e);
                }
            }
        }
        if (!received)
        {
            Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }

    private static bool Fits(object value, Type type)
    {
        return value == null ? !type.IsValueType : type.IsInstanceOfType(value) || (value is IConvertible && (type.IsPrimitive || type.IsEnum));
    }

    private static object Convert(object value, Type type)
    {
        return value == null || type.IsInstanceOfType(value) ? value
            : type.IsEnum ? Enum.ToObject(type, value) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}
