// Stand-in for the Unity engine: the value types and math helpers (Vector2, Vector3, Color, Mathf,
// Random, AnimationCurve, Keyframe).
using System;
using System.Globalization;

namespace UnityEngine;

[Serializable]
public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static Vector2 zero => new Vector2(0f, 0f);
    public static Vector2 one => new Vector2(1f, 1f);

    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp(t, 0f, 1f);

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static bool operator ==(Vector2 a, Vector2 b) => a.Equals(b);
    public static bool operator !=(Vector2 a, Vector2 b) => !a.Equals(b);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

    public override bool Equals(object other) => other is Vector2 v && x.Equals(v.x) && y.Equals(v.y);
    public override int GetHashCode() => HashCode.Combine(x, y);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
}

[Serializable]
public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public Vector3(float x, float y) : this(x, y, 0f)
    {
    }

    public static Vector3 zero => new Vector3(0f, 0f, 0f);
    public static Vector3 one => new Vector3(1f, 1f, 1f);

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0f, 1f);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    /// <summary>
    /// Unity's vector == treats vectors whose difference is tiny as equal, but here only exact
    /// per-component equality counts, so values reached by float arithmetic can compare unequal.
    /// </summary>
    public static bool operator ==(Vector3 a, Vector3 b) => a.Equals(b);
    public static bool operator !=(Vector3 a, Vector3 b) => !a.Equals(b);

    public override bool Equals(object other) => other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
}

[Serializable]
public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1f)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color white => new Color(1f, 1f, 1f);
    public static Color black => new Color(0f, 0f, 0f);
}

public static class Mathf
{
    public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
}

public static class Random
{
    private static readonly System.Random random = new System.Random();

    // The int form excludes max; the float form can return either end.
    public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    public static float Range(float min, float max) => min + (max - min) * (float)random.NextDouble();
}

[Serializable]
public struct Keyframe
{
    public float time, value;

    public Keyframe(float time, float value)
    {
        this.time = time;
        this.value = value;
    }
}

/// <summary>
/// Linear between keys, clamped at the ends; a curve made by EaseInOut eases (smoothstep).
/// </summary>
[Serializable]
public class AnimationCurve
{
    public Keyframe[] keys;
    private bool smooth;

    public AnimationCurve(params Keyframe[] keys)
    {
        this.keys = keys;
    }

    public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
    {
        return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd)) { smooth = true };
    }

    public float Evaluate(float time)
    {
        int i = Array.FindIndex(keys, k => time < k.time);
        if (i <= 0)
        {
            return keys.Length == 0 ? 0f : keys[i == 0 ? 0 : keys.Length - 1].value;
        }
        Keyframe a = keys[i - 1], b = keys[i];
        float u = (time - a.time) / (b.time - a.time);
        // In Unity, keys built with Keyframe(time, value) have zero tangents, so every segment
        // eases like this smoothstep; this stub eases only curves made by EaseInOut and is linear
        // otherwise.
        u = smooth ? u * u * (3f - 2f * u) : u;
        return a.value + (b.value - a.value) * u;
    }
}
