using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ProjectCoffee;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine, loads the example's scene as the example does and
// reads what the game prints.
public abstract class SceneTest : IDisposable
{
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _log = new StringWriter();

    protected SceneTest()
    {
        Console.SetOut(_log);
        EngineHost.Reset();
        FB.Logout();
        Environment.SetEnvironmentVariable("FB_USER", null);
        Environment.SetEnvironmentVariable("FB_FRIENDS", null);
        Environment.SetEnvironmentVariable("GAME_BACKEND_URL", null);
        UnityEngine.Advertisements.Advertisement.NextResult = null;
        Prime31.GoogleIAB.PurchasesSucceed = false;
        AudioController.EnableMusic(true);
        AudioController.MuteSound(false);
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        Console.SetOut(_console);
    }

    protected string Log { get { return _log.ToString(); } }

    protected static void Run(params string[] lines)
    {
        foreach (var line in lines) Commands.Execute(line);
    }

    protected static void StartScene()
    {
        GameScene.Start();
    }

    protected static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    protected static bool Active(string name) { return GameObject.Find(name) != null; }

    protected static int Coins { get { return int.Parse(EncryptionClient.DecryptString(PlayerPrefs.GetString("ENCRYPTED_COINS"))); } }

    // A time kept as the game keeps it, in six int preferences ("yearNextGift", "monthNextGift", ...).
    protected static void SetTime(string name, DateTime time)
    {
        var keys = new[] { "year", "month", "days", "hour", "minutes", "seconds" };
        var parts = new[] { time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second };
        for (int i = 0; i < keys.Length; i++) PlayerPrefs.SetInt(keys[i] + name, parts[i]);
    }

    protected static int Best { get { return int.Parse(EncryptionClient.DecryptString(PlayerPrefs.GetString("ENCRYPTED_SCORE"))); } }

    // Swipes the waiting drink so that it stops at the given height of the bar.
    protected static void Serve(float stopY, float seconds = 0.2f)
    {
        float drag = 2f, division = 2f, pixelsPerUnit = Screen.height / 10f;
        float travel = stopY - (-3.5f);
        float velocity = travel * drag;
        Run("swipe " + (velocity * division * seconds * pixelsPerUnit).ToString(System.Globalization.CultureInfo.InvariantCulture)
            + " " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    protected static float TargetY { get { return TargetCoffee.Instance.transform.position.y; } }

    // Starts the match from the start screen and waits for the first drink.
    protected static void StartMatch()
    {
        Run("swipe 300", "wait 0.5");
    }

    // A game server stand-in on a free loopback port, with GAME_BACKEND_URL pointing at it.
    protected static ProjectCoffee.GameServer.Server StartServer()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var prefix = "http://127.0.0.1:" + port + "/index.php/";
        var server = new ProjectCoffee.GameServer.Server(prefix);
        server.Start();
        Environment.SetEnvironmentVariable("GAME_BACKEND_URL", prefix);
        return server;
    }
}
