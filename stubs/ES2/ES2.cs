// Stand-in for Easy Save 2 (ES2): values kept as JSON in es2.json under
// Application.persistentDataPath, so they last from one run to the next.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public static class ES2
{
    public static void Save<T>(T value, string key)
    {
        Dictionary<string, string> store = Read();
        store[key] = JsonSerializer.Serialize(value);
        Write(store);
    }

    public static T Load<T>(string key)
    {
        string json;
        // A missing key gives default(T) in this stub; Easy Save 2 throws when the tag does not
        // exist.
        return Read().TryGetValue(key, out json) ? JsonSerializer.Deserialize<T>(json) : default(T);
    }

    public static bool Exists(string key)
    {
        return Read().ContainsKey(key);
    }

    public static void Delete(string key)
    {
        Dictionary<string, string> store = Read();
        if (store.Remove(key))
        {
            Write(store);
        }
    }

    private static string FilePath()
    {
        return Path.Combine(UnityEngine.Application.persistentDataPath, "es2.json");
    }

    private static Dictionary<string, string> Read()
    {
        string path = FilePath();
        if (!File.Exists(path))
        {
            return new Dictionary<string, string>();
        }
        return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
            ?? new Dictionary<string, string>();
    }

    private static void Write(Dictionary<string, string> store)
    {
        string path = FilePath();
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonSerializer.Serialize(store));
    }
}
