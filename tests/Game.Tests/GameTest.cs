using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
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

    readonly List<Action> m_listeners = new List<Action>();

    protected GameTest()
    {
        Host.Reset();
        Host.SetDataPath(DataPath);
        Scenes.Register();
    }

    public void Dispose()
    {
        m_listeners.ForEach(remove => remove());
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

    /// <summary>Starts at the loader, which downloads in real time, until the menu's transition in is over.</summary>
    protected void StartGame()
    {
        List<TransitionInCompletedEvent> shown = Heard<TransitionInCompletedEvent>();
        Application.LoadLevel(0);
        DateTime deadline = DateTime.Now.AddSeconds(8);
        while (shown.Count == 0 && DateTime.Now < deadline)
        {
            Host.Step();
            Thread.Sleep(1);
        }
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Single(shown);
    }

    /// <summary>From the menu into a level without transitions; back from the overview, the first cat waits on the railgun.</summary>
    protected GameManager EnterLevel(int index = 2)
    {
        List<CatInLaunchPositionEvent> ready = Heard<CatInLaunchPositionEvent>();
        SceneManager.Instance.m_useTransitions = false;
        SceneManager.Instance.LoadLevel(index);
        Assert.True(RunUntil(() => ready.Count > 0));
        Host.Run(3f);
        return Object.FindObjectOfType<GameManager>();
    }

    protected static Vector2 ScreenPoint(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

    protected static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    /// <summary>Every event of that type raised from now on, until the test ends.</summary>
    protected List<T> Heard<T>() where T : GameEvent
    {
        List<T> heard = new List<T>();
        Events.EventDelegate<T> listener = heard.Add;
        Events.instance.AddListener(listener);
        m_listeners.Add(() => Events.instance.RemoveListener(listener));
        return heard;
    }

    protected static void Click(Vector2 at)
    {
        Host.SetMouse(at, true);
        Host.Step();
        Host.SetMouse(at, false);
        Host.Step();
    }

    /// <summary>Mouse down at from, moved to to over half a second, up there.</summary>
    protected static void Drag(Vector2 from, Vector2 to)
    {
        Host.SetMouse(from, true);
        Host.Step();
        for (int i = 1; i <= 30; i++)
        {
            Host.SetMouse(from + (to - from) * (i / 30f), true);
            Host.Step();
        }
        Host.SetMouse(to, false);
        Host.Step();
    }

    /// <summary>
    /// Presses the railgun's start position, lets the camera settle on the cat, pulls back by pull screen
    /// points and lets go; the fired cats.
    /// </summary>
    protected List<CatapultFiredEvent> Fire(Vector2 pull)
    {
        List<CatapultFiredEvent> fired = Heard<CatapultFiredEvent>();
        Transform start = GameObject.Find("StartPosition").transform;
        Host.SetMouse(ScreenPoint(start.position), true);
        Host.Run(0.3f);
        Drag(ScreenPoint(start.position), ScreenPoint(start.position) + pull);
        Assert.True(RunUntil(() => fired.Count > 0, 2f));
        return fired;
    }
}
