// Stand-in for the Unity engine: GameObject, a named holder of components in a Transform tree.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class GameObject : Object
{
    // The Transform is always components[0].
    internal readonly List<Component> components = new List<Component>();
    internal bool active = true;

    public GameObject(string name) : this(name, false)
    {
    }

    // With typeof(RectTransform) the transform is a RectTransform; other types are added.
    public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
    {
        foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
        {
            AddComponent(t);
        }
    }

    internal GameObject(string name, bool rect)
    {
        this.name = name;
        EngineLoop.objects.Add(this);
        Attach(rect ? new RectTransform() : new Transform());
    }

    internal void Attach(Component c)
    {
        c.owner = this;
        components.Add(c);
        EngineLoop.components.Add(c);
    }

    public Transform transform => (Transform)components[0];
    public GameObject gameObject => this;
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (active != value)
        {
            EngineLoop.ChangeHierarchy(this, () => active = value);
        }
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    // A script added to an object active in the hierarchy gets Awake and OnEnable at once.
    public Component AddComponent(Type componentType)
    {
        Component c = (Component)Activator.CreateInstance(componentType, true);
        Attach(c);
        if (c is MonoBehaviour script)
        {
            EngineLoop.Wake(script);
        }
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

    // Self first, then the children depth-first; objects active in the hierarchy only.
    public T[] GetComponentsInChildren<T>()
    {
        return EngineLoop.Tree(this).Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
    }

    public void SendMessage(string methodName) => EngineLoop.Send(this, methodName, null, false);
    public void SendMessage(string methodName, object value) => EngineLoop.Send(this, methodName, value, true);
}
