using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The base of every test: a fresh engine (no scene, empty PlayerPrefs in a file of the tests'
/// own), the start program's scene list, and the in-process game-server stand-in on the port that
/// src/Resources/Url.json names.
/// </summary>
public abstract class GameTest : IDisposable
{
    static GameServer server;

    [ModuleInitializer]
    internal static void UseOwnPlayerPrefs()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "badminton-tests-" + Environment.ProcessId + ".json"));
    }

    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
        if (server == null) ServerUp();
        lock (server.Gate)
        {
            server.Received.Clear();
            server.History.Clear();
        }
        server.ClockOffset = TimeSpan.Zero;
    }

    protected static GameServer Server => server;

    /// <summary>Stops the game-server stand-in; ServerUp starts it again on the same port.</summary>
    protected static void ServerDown()
    {
        server.Dispose();
        server = null;
    }

    protected static void ServerUp()
    {
        server = new GameServer(GameServerStandIn.Program.FindPort()) { LogToConsole = false };
        server.Start();
    }

    public virtual void Dispose()
    {
    }

    protected static string SceneName => SceneManager.GetActiveScene().name;

    /// <summary>Loads scene 0 as the start program does and runs until Title has started.</summary>
    protected static void StartGame()
    {
        SceneManager.LoadScene(0);
        Assert.True(Engine.RunUntil(() => SceneName == "Title", 120), "Title not reached");
        Engine.Step();
    }

    /// <summary>Runs frames until the scene is loaded.</summary>
    protected static void RunUntilScene(string name, float seconds = 120)
    {
        Assert.True(Engine.RunUntil(() => SceneName == name, seconds), name + " not reached, still in " + SceneName);
        Engine.Step();
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    protected static int Sent(string path)
    {
        lock (server.Gate) return server.Received.Count(r => r.Path == path);
    }
}
