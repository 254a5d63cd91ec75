// Shared start of every test: a fresh scene built by the start (example/) in a fresh temp folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable
{
    // Clears level 1: CAT on row 0, then DOG on row 1.
    protected static readonly string[] Solve1 = { "tap 0 0", "tap 1 0", "wait 1", "tap 1 1", "tap 2 1", "wait 1" };

    protected GameScene scene;
    protected string dir;
    private readonly List<string> dirs = new List<string>();

    // Resets the stand-ins' static switches; a test may set them again before New.
    protected SceneTest()
    {
        GoogleMobileAds.Api.MobileAds.NoFill = false;
        UnityEngine.Advertisements.Advertisement.NextResult = UnityEngine.Advertisements.ShowResult.Finished;
        AppsFlyer.trackedEvents.Clear();
        Facebook.Unity.FB.LogOut();
        SystemInfo.deviceModel = "PC";
    }

    // Levels/*.json copied into <tmp>/Levels, saves in <tmp>/save.
    protected void New()
    {
        string root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "Levels")) || !Directory.Exists(Path.Combine(root, "src")))
            root = Path.GetDirectoryName(root);
        dirs.Add(dir = Directory.CreateTempSubdirectory("game").FullName);
        Directory.CreateDirectory(Path.Combine(dir, "Levels"));
        foreach (string f in Directory.GetFiles(Path.Combine(root, "Levels"), "*.json"))
            File.Copy(f, Path.Combine(dir, "Levels", Path.GetFileName(f)));
        Again();
    }

    public void Dispose() => dirs.ForEach(d => Directory.Delete(d, true));

    // A new launch on the same data and save folders.
    protected void Again() => scene = GameScene.Start(dir, Path.Combine(dir, "save"));

    protected void Run(params string[] commands)
    {
        foreach (string c in commands)
            scene.Command(c);
    }

    protected static GameObject Find(string name) => GameScene.Find(name);

    // The text shown by the named object, whatever kind of text it is.
    protected static string Text(string name)
    {
        GameObject go = Find(name);
        return go.GetComponent<TMPro.TextMeshProUGUI>()?.text ?? go.GetComponent<UnityEngine.UI.Text>()?.text ?? go.GetComponent<TextMesh>().text;
    }

    protected static T Get<T>(string name) => Find(name).GetComponent<T>();

    protected static object Field(object o, string field) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

    protected static int Currency => PlayerInfo.instance.playerData.currency;

    protected static string Row(int y) => Grid.instance.GetRowWord(y);

    protected static string[] Slots => GameHandler.instance.words.Select(w => w.go.GetComponent<WordContainerScript>().wordText.text).ToArray();
}
