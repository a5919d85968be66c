using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as a new process would: an empty scene and clock, its own save folder,
/// a connection, nobody signed in, an unpaid store.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected Scene scene;
    readonly string saveDir = Path.Combine(Path.GetTempPath(), "pipefall-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        StandIn.Reset();
        Application.persistentDataPath = saveDir;
        Directory.CreateDirectory(saveDir);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Social.localUser.authenticated = false;
        UnityPurchasing.Reset();
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        AppMetrica.Instance.reported.Clear();
        UnityEngine.Random.InitState(7);
    }

    /// <summary>Builds the scene and runs the first frame, in which Main starts the game.</summary>
    protected void Boot()
    {
        scene = Scene.Build();
        StandIn.Frame();
    }

    /// <summary>Writes a save as the game would have left it, before the game starts.</summary>
    protected static void SeedSave(params string[] pairs)
    {
        var manager = SaveManager.Instance;
        manager.saveNew = new SaveConteinerNew();
        for (int i = 0; i < pairs.Length; i += 2) manager.saveNew.dic[pairs[i]] = pairs[i + 1];
        manager.BinarySerialize("saveNew.dat", manager.saveNew);
    }

    /// <summary>Quits and starts the game again on the same save folder.</summary>
    protected void Restart()
    {
        StandIn.SendQuit();
        StandIn.Reset();
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Boot();
    }

    protected static SaveConteinerUse Save { get { return SaveManager.Instance.saveUse; } }
    protected StateGame State { get { return scene.gameManager.currentSTATE; } }
    protected static void Wait(float seconds) { StandIn.Run(seconds); }
    protected void Tap(TypeItem type) { Assert.True(scene.Tap(type), type + " is not on screen"); }
    protected string Screen() { return scene.Show(); }
    protected T Gui<T>(string field) { return Scene.Get<T>(scene.gui, field); }

    /// <summary>Runs frames until the condition holds, failing after the given seconds.</summary>
    protected static void WaitFor(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++) StandIn.Frame();
        Assert.True(condition(), "not reached in " + seconds + " s");
    }

    /// <summary>Tutorial done, then the start window and a new run.</summary>
    protected void StartRun()
    {
        Boot();
        Save.isTutorialSkip = true;
        Tap(TypeItem.Play_Left);
        Tap(TypeItem.Start);
        StandIn.Frame();
    }

    public void Dispose()
    {
        StandIn.Reset();
        Directory.Delete(saveDir, true);
    }
}
