// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and the coroutine yield
// instructions. The lifecycle and the coroutines run in EngineLoop.
using System.Collections;

namespace UnityEngine;

public class Component : Object
{
    internal GameObject owner;

    public GameObject gameObject => owner;
    public Transform transform => owner.transform;

    public override string name
    {
        get { return owner.name; }
        set { owner.name = value; }
    }

    public T GetComponent<T>() => owner.GetComponent<T>();
    public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
    public void SendMessage(string methodName) => owner.SendMessage(methodName);
    public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
}

public class Behaviour : Component
{
    internal bool isEnabled = true;

    // A disabled behaviour gets no Start or Update; switching sends OnEnable/OnDisable.
    public bool enabled
    {
        get { return isEnabled; }
        set
        {
            if (isEnabled != value)
            {
                isEnabled = value;
                if (this is MonoBehaviour script)
                {
                    if (value)
                    {
                        EngineLoop.Wake(script);
                    }
                    else
                    {
                        EngineLoop.Disable(script);
                    }
                }
            }
        }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool awake, started, onEnableSent;

    // The body runs at once up to its first yield.
    public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);

    // From inside one of them, that step runs on to its next yield before it is dropped.
    public void StopAllCoroutines() => EngineLoop.StopCoroutines(this);

    public void Invoke(string methodName, float time) => EngineLoop.Schedule(this, time, () => EngineLoop.Call(this, methodName));

    public static void print(object message) => Debug.Log(message);
}

// A started coroutine; internally also a delayed call (Invoke, animation event).
public sealed class Coroutine
{
    internal Component owner;
    internal IEnumerator routine;
    internal System.Action call;
    internal int wait, frame;
    internal double at;
    internal bool done;

    internal Coroutine()
    {
    }
}

public sealed class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public sealed class WaitForEndOfFrame
{
}
