using System;
using System.IO;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh on empty save data in a folder of its own and an empty Facebook
/// service, with the scenes registered as the start registers them.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        EngineHost.Reset();
        FB.HostClear();
        PlayerPrefs.DeleteAll();
        EngineHost.Errors.Clear();
        Scenes.RegisterAll();
    }

    /// <summary>A restart of the program: every object gone, the saves read again from their file, the Facebook service as it was.</summary>
    protected static void Restart()
    {
        EngineHost.Reset();
    }

    /// <summary>The dialogs open on the canvas, as UIOptions counts them.</summary>
    public static UIDialog[] OpenDialogs() => GameObject.Find("Canvas").GetComponentsInChildren<UIDialog>();

    /// <summary>A player's press on the button at the path under the object, or on the object itself.</summary>
    public static void Press(Component on, string path = null)
    {
        Transform button = path == null ? on.transform : on.transform.Find(path);
        Assert.True(button.gameObject.activeInHierarchy, path + " is not on screen");
        button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Assert.Empty(EngineHost.Errors);
    }
}
