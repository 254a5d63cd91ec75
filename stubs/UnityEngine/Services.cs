// Stand-in for the Unity engine: Debug, Time, Input, Screen, SystemInfo, Application, PlayerPrefs
// and the inspector attributes (markers only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine;

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
}

public static class Time
{
    // EngineLoop.Step scaled by timeScale.
    public static float deltaTime { get; internal set; }
    public static float time => (float)EngineLoop.time;
    public static float timeScale { get; set; } = 1f;
}

public enum KeyCode
{
    Space = 32,
    S = 115
}

public static class Input
{
    // True during the frame after EngineLoop.PressKey(key).
    public static bool GetKeyDown(KeyCode key) => EngineLoop.keysDown.Contains(key);
}

public static class Screen
{
    /// <summary>
    /// Unity's Screen.width and Screen.height are read-only and report the real display; here they
    /// are settable and start at fixed defaults.
    /// </summary>
    public static int width { get; set; } = 1080;
    public static int height { get; set; } = 1920;
}

public static class SystemInfo
{
    public static string deviceModel { get; set; } = Environment.GetEnvironmentVariable("UNITY_DEVICE_MODEL") ?? "PC";
}

public static class Application
{
    public static string dataPath { get; set; } = Directory.GetCurrentDirectory();
    public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();
}

/// <summary>
/// Kept in playerprefs.json under Application.persistentDataPath: read again whenever that
/// folder changes, written on every change.
/// </summary>
public static class PlayerPrefs
{
    private static Dictionary<string, int> values;
    private static string folder;

    private static string FilePath => Path.Combine(folder, "playerprefs.json");

    private static Dictionary<string, int> Values
    {
        get
        {
            if (values == null || folder != Application.persistentDataPath)
            {
                folder = Application.persistentDataPath;
                values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
            }
            return values;
        }
    }

    public static int GetInt(string key) => GetInt(key, 0);
    public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int value) ? value : defaultValue;

    /// <summary>
    /// Unity keeps SetInt changes in memory until Save or application quit, while this stub writes
    /// the file on every call.
    /// </summary>
    public static void SetInt(string key, int value)
    {
        Values[key] = value;
        Save();
    }

    public static void Save()
    {
        string json = JsonSerializer.Serialize(Values);
        Directory.CreateDirectory(folder);
        File.WriteAllText(FilePath, json);
    }

    internal static void Reload() => values = null;
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute
{
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class HideInInspector : Attribute
{
}

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public sealed class SpaceAttribute : Attribute
{
    public SpaceAttribute(float height = 8f)
    {
    }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    public RequireComponent(Type requiredComponent)
    {
    }
}
