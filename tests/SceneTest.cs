using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine world, an empty save folder, an unpaid store and no fingers
/// down. Helpers build objects the way a scene or prefab holds them.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "farm-test-" + Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        StandIn.Clear();
        Directory.CreateDirectory(SaveDir);
        Application.persistentDataPath = SaveDir;
        Application.dataPath = SaveDir;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Store.Billing.SetPaid(false);
        FingerGestures.Touches.Clear();
        UICamera.currentObject = null;
    }

    public void Dispose()
    {
        Exception thrown = StandIn.Errors.FirstOrDefault();
        StandIn.Clear();
        Directory.Delete(SaveDir, true);
        Assert.Null(thrown);
    }

    /// <summary>An object built inactive, so its fields are set before Awake runs, then switched on.</summary>
    protected static T Make<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        T c = go.AddComponent<T>();
        setup?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>The clips that MgrAudio started, in order, by name.</summary>
    protected static string[] Sounds() =>
        App.MgrAudio.GetComponents<AudioSource>().Select(s => s.clip.name.Substring("Audio/".Length)).ToArray();

    protected static string ActiveScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
}
