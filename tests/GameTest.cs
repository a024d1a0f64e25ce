using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Http;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the player does, against the game server stand-in in-process on a loopback port, with
// PlayerPrefs in a fresh folder; the engine's output is captured.
public abstract class GameTest : IDisposable
{
    protected static readonly GameServer Server;
    protected readonly StringWriter Output = new StringWriter();
    readonly TextWriter _console = Console.Out;

    static GameTest()
    {
        DomainData._baseUrl = ClosedPortUrl();
        Server = new GameServer(DomainData._baseUrl);
        Server.Start();
    }

    // The address of a loopback port that nothing listens on.
    protected static string ClosedPortUrl()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        listener.Stop();
        return url;
    }

    protected GameTest()
    {
        foreach (var root in Engine.roots) UnityEngine.Object.Destroy(root);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid()));
        Console.SetOut(Output);
        Scenes.Start();
        Run("wait 3");
    }

    public void Dispose() => Console.SetOut(_console);

    protected static string Run(string command) => Commands.Run(command);

    protected static string Screen() => Run("screen");

    // The active objects of that name.
    protected static GameObject[] Shown(string name) => Commands.Active().Where(g => g.name == name).ToArray();

    protected static bool Has(GameObject gameObject, string child) =>
        gameObject.transform.children.Any(c => c.gameObject.name == child && c.gameObject.activeSelf);

    protected static string Message => Shown("Message")[0].GetComponent<UnityEngine.UI.Text>().text;

    protected static GameServer.User User => Server.Users.Find(u => u.UserKey == RegistUserApi._httpCatchData.result.user.user_key);

    protected static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    // Gives the user a food that started now, and reloads the room as coming back to the app does.
    protected static void Feed(string food, long seconds = 600)
    {
        User.FoodId = food;
        User.FoodStart = Now.ToString();
        User.FoodEnd = (Now + seconds).ToString();
        Run("resume");
        Run("wait 0.5");
    }

    protected static void Move(string scene)
    {
        Run("click SceneTransitionManager.SceneMove " + scene);
        Run("wait 2");
    }
}
