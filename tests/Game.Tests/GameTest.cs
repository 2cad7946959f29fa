using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary> Each test starts from a clean engine and empty PlayerPrefs (the engine is global state). </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".txt");
        Engine.Reset();
    }

    public void Dispose()
    {
        File.Delete(PlayerPrefs.FilePath);
    }

    protected static SaveData Save { get { return AppData.Instance.SaveData; } }

    /// <summary> Loads `title` through the player's builders and runs its first frame. </summary>
    protected static void StartGame()
    {
        Scenes.Start();
        Engine.Frame();
    }

    /// <summary> Loads a scene at once, as the game does at the end of a frame, and runs its first frames. </summary>
    protected static void Load(string scene)
    {
        Engine.LoadSceneNow(Engine.SceneIndex(scene));
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary> Clicks `next` until the last page's `last` button shows, then clicks it. </summary>
    protected static void ReadToEnd(string next = "NEXT", string last = "LAST")
    {
        for (int i = 0; Engine.Find(last) == null; i++)
        {
            Assert.True(i < 20, "the last button never showed");
            Click(next);
        }
        Click(last);
    }

    protected static void Click(string name, int n = 1)
    {
        Assert.Null(Engine.Click(name, n));
        Engine.Frame();
    }

    protected static T Find<T>(string name, int n = 1) where T : Component
    {
        GameObject go = Engine.Find(name, n);
        Assert.NotNull(go);
        return go.GetComponent<T>();
    }

    protected static string TextOf(string name, int n = 1)
    {
        return Find<UnityEngine.UI.Text>(name, n).text;
    }

    /// <summary> Runs frames until the condition holds, failing after the given seconds. </summary>
    protected static void RunUntil(Func<bool> condition, float seconds = 10f)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out");
            Engine.Run(0.02f);
        }
    }

    protected static void AssertNoException()
    {
        string exception = Engine.Log.FirstOrDefault(line => line.StartsWith("EXCEPTION"));
        Assert.True(exception == null, exception);
    }
}
