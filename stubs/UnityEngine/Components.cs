// Stand-in for the Unity engine: the built-in components the game uses. Nothing is drawn or played;
// they keep their state, and the Animator sends the animation events the host binds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Camera : Behaviour
{
    // The first enabled camera active in the hierarchy.
    public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
}

/// <summary>
/// Remembers triggers and bools. BindEvent stands in for the controller's animation events:
/// whenever the trigger is set, gameObject.SendMessage(method) follows after delay seconds of
/// scaled time, unless the object is gone by then.
/// </summary>
public class Animator : Behaviour
{
    public string lastTrigger;
    public List<string> triggers = new List<string>();
    private Dictionary<string, bool> bools = new Dictionary<string, bool>();
    private List<AnimationEvent> events = new List<AnimationEvent>();

    public void SetTrigger(string name)
    {
        lastTrigger = name;
        triggers.Add(name);
        foreach (AnimationEvent e in events.Where(e => e.trigger == name))
        {
            EngineLoop.Schedule(this, e.delay, () => gameObject.SendMessage(e.method));
        }
    }

    public void SetBool(string name, bool value) => bools[name] = value;
    public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

    public void BindEvent(string trigger, float delay, string method)
    {
        events.Add(new AnimationEvent { trigger = trigger, delay = delay, method = method });
    }

    [Serializable]
    private class AnimationEvent
    {
        public string trigger, method;
        public float delay;
    }
}

public class ParticleSystem : Component
{
    private MainModule mainModule = new MainModule();

    public MainModule main => mainModule;
    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;

    [Serializable]
    public class MainModule
    {
        public MinMaxCurve startLifetime = new MinMaxCurve();
    }

    [Serializable]
    public class MinMaxCurve
    {
        public float constant = 5f;
    }
}

public class AudioSource : Behaviour
{
    public AudioClip clip { get; set; }
    public bool isPlaying { get; private set; }
    public bool mute { get; set; }
    public float pitch { get; set; } = 1f;

    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class SpriteRenderer : Behaviour
{
    public Sprite sprite { get; set; }
    public Color color { get; set; } = Color.white;
}

public class TextMesh : Component
{
    public string text { get; set; } = string.Empty;
    public Color color { get; set; } = Color.white;
}

public class Collider2D : Behaviour
{
}
