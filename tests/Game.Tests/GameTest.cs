using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The translation server, started in-process on a free port; the game reaches it as its proxy.</summary>
public sealed class ServerFixture : IDisposable
{
    readonly WebApplication m_app;

    public ServerFixture()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        m_app = TranslationServer.Create(port);
        m_app.StartAsync().Wait();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
    }

    public void Dispose() { m_app.StopAsync().Wait(); }
}

[CollectionDefinition("Game")]
public sealed class GameCollection : ICollectionFixture<ServerFixture> { }

/// <summary>Each test starts from a reset engine, the example's scenes and its own data folder.</summary>
[Collection("Game")]
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host.Reset();
        Host.SetDataPath(DataPath);
        Scenes.Register();
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }

    /// <summary>Steps frames until the condition holds; false if it doesn't within the simulated seconds.</summary>
    protected static bool RunUntil(Func<bool> condition, float seconds = 10f)
    {
        for (int i = 0; i < seconds / Host.FrameTime; i++)
        {
            if (condition()) return true;
            Host.Step();
        }
        return condition();
    }

    /// <summary>Starts at the loader, which downloads in real time, and waits for the main menu.</summary>
    protected static void StartGame()
    {
        Application.LoadLevel(0);
        DateTime deadline = DateTime.Now.AddSeconds(20);
        while (Application.loadedLevelName != "MainMenu" && DateTime.Now < deadline)
        {
            Host.Step();
            Thread.Sleep(1);
        }
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    /// <summary>From the menu into a level, without transitions, until the first cat waits on the railgun.</summary>
    protected static GameManager EnterLevel(int index = 2)
    {
        SceneManager.Instance.m_useTransitions = false;
        SceneManager.Instance.LoadLevel(index);
        Assert.True(RunUntil(() => Application.loadedLevel == index));
        Assert.True(RunUntil(() => GameObject.Find("ClickIndicator(Clone)") != null && Object.FindObjectOfType<BaseCat>().m_catState == BaseCat.CatState.Loaded, 3f));
        Host.Run(1f);
        return Object.FindObjectOfType<GameManager>();
    }

    protected static Vector2 ScreenPoint(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
}
