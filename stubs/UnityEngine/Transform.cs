// Stand-in for the Unity engine: Transform and RectTransform. A plain stand-in with no rotation or
// scale math: world position = parent's world position + localPosition, world angles = parent's
// angles + local angles (read back in [0, 360) as the engine does), localScale only stored.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Transform : Component
{
    internal Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();
    private Vector3 angles;

    internal Transform()
    {
    }

    public Vector3 localPosition { get; set; }
    public Vector3 localScale { get; set; } = Vector3.one;

    public Vector3 position
    {
        get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
        set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
    }

    public Vector3 localEulerAngles
    {
        get { return Normalize(angles); }
        set { angles = value; }
    }

    public Vector3 eulerAngles
    {
        get { return Normalize(WorldAngles); }
        set { angles = parentTransform == null ? value : value - parentTransform.WorldAngles; }
    }

    private Vector3 WorldAngles => parentTransform == null ? angles : parentTransform.WorldAngles + angles;

    private static Vector3 Normalize(Vector3 v) => new Vector3(Angle(v.x), Angle(v.y), Angle(v.z));

    private static float Angle(float a)
    {
        float r = (a % 360f + 360f) % 360f;
        return r >= 360f ? 0f : r;
    }

    public Transform parent
    {
        get { return parentTransform; }
        set { SetParent(value, true); }
    }

    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public int GetSiblingIndex()
    {
        return parentTransform != null ? parentTransform.children.IndexOf(this)
            : EngineLoop.objects.Where(go => go.transform.parentTransform == null).ToList().IndexOf(gameObject);
    }

    public void SetParent(Transform parent) => SetParent(parent, true);

    // Scripts the move brings into the active hierarchy get Awake/OnEnable, those it takes out OnDisable.
    public void SetParent(Transform parent, bool worldPositionStays)
    {
        Vector3 worldPosition = position, worldAngles = WorldAngles;
        EngineLoop.ChangeHierarchy(gameObject, () =>
        {
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                eulerAngles = worldAngles;
            }
        });
    }

    internal virtual void CopyFrom(Transform source)
    {
        localPosition = source.localPosition;
        angles = source.angles;
        localScale = source.localScale;
    }
}

public sealed class RectTransform : Transform
{
    internal RectTransform()
    {
    }

    /// <summary>
    /// In Unity, sizeDelta, offsetMin and offsetMax all derive from the same anchored rectangle, so
    /// setting one changes the others; here the three are stored independently.
    /// </summary>
    public Vector2 sizeDelta { get; set; }
    public Vector2 offsetMin { get; set; }
    public Vector2 offsetMax { get; set; }

    internal override void CopyFrom(Transform source)
    {
        base.CopyFrom(source);
        RectTransform rect = (RectTransform)source;
        sizeDelta = rect.sizeDelta;
        offsetMin = rect.offsetMin;
        offsetMax = rect.offsetMax;
    }
}
