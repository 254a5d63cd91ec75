using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Reads and writes the level files Levels/&lt;n&gt;.json under Application.dataPath.
/// </summary>
public static class Reader
{
    private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

    /// <summary>
    /// A missing file reads as an empty string.
    /// </summary>
    public static string ReadFile(int lvlNum)
    {
        string path = LevelPath(lvlNum.ToString());
        return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
    }

    public static void WritingToFile(string fileName, string json)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(LevelPath(fileName)));
        File.WriteAllText(LevelPath(fileName), json);
    }

    public static LevelFile GetLevelFromJson(string json)
    {
        return JsonSerializer.Deserialize<LevelFile>(json, options);
    }

    public static List<ItemData> GetItemsFromJson(string json)
    {
        return GetLevelFromJson(json).items;
    }

    public static string CreateJsonFromDic(Dictionary<Vector2, Item> items)
    {
        var level = new { items = items.Values.Select(item => new ItemData { letter1 = item.myChar1, letter2 = item.myChar2, color = item.currentColor, x = (int)item.Xy.x, y = (int)item.Xy.y, side = item.side }).ToList() };
        return JsonSerializer.Serialize(level, options);
    }

    /// <summary>
    /// The 2D items array and both static block columns go into the one flat items list.
    /// </summary>
    public static string CreateJsonFromEditor(LevelData lvlData)
    {
        LevelFile level = new LevelFile();
        level.lvlOrder = lvlData.lvlOrder;
        level.targetWords = lvlData.targetWords;
        level.currencyReward = lvlData.currencyReward;
        level.ratingReward = lvlData.ratingReward;
        level.fact = lvlData.fact;
        IEnumerable<ItemData> grid = lvlData.items == null ? Enumerable.Empty<ItemData>() : lvlData.items.Cast<ItemData>();
        level.items = grid.Concat(lvlData.leftStaticBlocks ?? new ItemData[0]).Concat(lvlData.rightStaticBlocks ?? new ItemData[0]).Where(item => item != null).ToList();
        return JsonSerializer.Serialize(level, options);
    }

    private static string LevelPath(string fileName)
    {
        return Path.Combine(Application.dataPath, "Levels", fileName + ".json");
    }
}

/// <summary>
/// A level file as it is stored: LevelData with its tiles in one flat list.
/// </summary>
[System.Serializable]
public class LevelFile
{
    public int lvlOrder;
    public List<string> targetWords;
    public int currencyReward;
    public int ratingReward;
    public string fact;
    public List<ItemData> items = new List<ItemData>();
}
