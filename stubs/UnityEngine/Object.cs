// Stand-in for the Unity engine: Object (a destroyed one compares equal to null), Instantiate,
// Destroy, FindObjectsOfType, and the plain assets Sprite, AudioClip and TextAsset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class Object
{
    private string objectName;
    internal bool destroyed;

    public virtual string name
    {
        get { return objectName; }
        set { objectName = value; }
    }

    private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

    public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !IsNull(o);

    public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
    public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
    public override string ToString() => name + " (" + GetType().FullName + ")";

    public static T Instantiate<T>(T original) where T : Object => Clone(original, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent);

    // The object goes at the frame's destroy phase; until then it is still found.
    public static void Destroy(Object obj)
    {
        // Only GameObjects and components are queued here, so any other Object, such as a Sprite
        // or AudioClip, is silently ignored, whereas Unity destroys any Object it is given.
        if (obj && (obj is GameObject || obj is Component))
        {
            EngineLoop.destroyQueue.Add(obj);
        }
    }

    // Components on objects active in the hierarchy, in creation order.
    public static T[] FindObjectsOfType<T>() where T : Object
    {
        return EngineLoop.components.OfType<T>().Where(t => !t.destroyed && (t as Component).gameObject.activeInHierarchy).ToArray();
    }

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    /// <summary>
    /// Copies the tree, fills the copies' fields (references into the tree remapped), places
    /// the copy, then wakes its scripts.
    /// </summary>
    private static T Clone<T>(T original, Transform parent) where T : Object
    {
        GameObject source = original as GameObject ?? (original as Component)?.gameObject;
        // Unity can instantiate any Object, including assets, but this stub accepts only a
        // GameObject or a component and throws for anything else.
        if (!source)
        {
            throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or component.");
        }
        Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        GameObject copy = CopyTree(source, parent, map);
        copy.name = source.name + "(Clone)";
        foreach (KeyValuePair<object, object> pair in map.ToArray().Where(p => p.Key is Component && !(p.Key is Transform)))
        {
            CopyFields(pair.Key, pair.Value, map);
        }
        if (parent == null)
        {
            copy.transform.localPosition = source.transform.position;
            copy.transform.localEulerAngles = source.transform.eulerAngles;
        }
        EngineLoop.Tree(copy).ForEach(EngineLoop.WakeObject);
        return (T)map[original];
    }

    private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
    {
        GameObject copy = new GameObject(source.name, source.transform is RectTransform);
        copy.active = source.active;
        copy.transform.CopyFrom(source.transform);
        copy.transform.parentTransform = parent;
        parent?.children.Add(copy.transform);
        map[source] = copy;
        map[source.transform] = copy.transform;
        foreach (Component c in source.components.Skip(1))
        {
            Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
            copy.Attach(cc);
            map[c] = cc;
        }
        foreach (Transform child in source.transform.children)
        {
            CopyTree(child.gameObject, copy.transform, map);
        }
        return copy;
    }

    // Every instance field of the class chain, the engine's bookkeeping in the base classes aside.
    private static void CopyFields(object source, object copy, Dictionary<object, object> map)
    {
        if (source is Behaviour b)
        {
            ((Behaviour)copy).isEnabled = b.isEnabled;
        }
        // Unity's Instantiate copies only serialized fields, so private fields without
        // SerializeField come back at their defaults; this stub copies every instance field,
        // private and readonly ones included.
        for (Type t = source.GetType(); t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                f.SetValue(copy, CloneValue(f.GetValue(source), map));
            }
        }
    }

    /// <summary>
    /// A reference into the copied tree gives the copy; lists, arrays, dictionaries and
    /// [Serializable] classes are copied; a UnityEvent is new and empty; the rest stays.
    /// </summary>
    private static object CloneValue(object value, Dictionary<object, object> map)
    {
        if (value == null || value is string || value is Object || value.GetType().IsValueType)
        {
            return value != null && map.TryGetValue(value, out object mapped) ? mapped : value;
        }
        Type type = value.GetType();
        if (value is Events.UnityEvent)
        {
            return Activator.CreateInstance(type);
        }
        if (value is Array array && array.Rank == 1)
        {
            Array a = Array.CreateInstance(type.GetElementType(), array.Length);
            for (int i = 0; i < a.Length; i++)
            {
                a.SetValue(CloneValue(array.GetValue(i), map), i);
            }
            return a;
        }
        if (type.IsGenericType && value is IList list)
        {
            IList copy = (IList)Activator.CreateInstance(type);
            foreach (object e in list)
            {
                copy.Add(CloneValue(e, map));
            }
            return copy;
        }
        // Unity's serializer does not copy dictionaries, so a cloned Unity object gets a fresh
        // default; this stub copies generic dictionaries entry by entry.
        if (type.IsGenericType && value is IDictionary dictionary)
        {
            IDictionary copy = (IDictionary)Activator.CreateInstance(type);
            foreach (DictionaryEntry entry in dictionary)
            {
                copy.Add(CloneValue(entry.Key, map), CloneValue(entry.Value, map));
            }
            return copy;
        }
        if (map.TryGetValue(value, out object done))
        {
            return done;
        }
        if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is IEnumerable) && !(value is Delegate)
            && !(type.Namespace ?? string.Empty).StartsWith("System"))
        {
            object copy = RuntimeHelpers.GetUninitializedObject(type);
            map[value] = copy;
            CopyFields(value, copy, map);
            return copy;
        }
        return value;
    }
}

public class Sprite : Object
{
    public Sprite(string name)
    {
        this.name = name;
    }
}

public class AudioClip : Object
{
    public AudioClip(string name, float length)
    {
        this.name = name;
        this.length = length;
    }

    public float length { get; }
}

public class TextAsset : Object
{
    public TextAsset(string text)
    {
        this.text = text;
        name = string.Empty;
    }

    public string text { get; }
}
