using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Purchasing;
using Xunit;

// The engine state is global, as in Unity, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the game scene through the host's own code, with a fresh save folder, and drives it with
/// the host's commands; the printed output is kept for the assertions.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly HostCommands Host = new HostCommands();
    protected readonly StringWriter Output = new StringWriter();
    private readonly TextWriter console = Console.Out;
    private readonly string dataDir = Path.Combine(Path.GetTempPath(), "ballgame-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Console.SetOut(Output);
        Application.persistentDataPath = dataDir;
        BallHitCountDestroyer.immediateDestroy = false;
        BallHitCountDestroyer.delayDestroy = 0.3f;
        IAPButton.PaymentsAcceptedForTests = false;
        Load("game");
    }

    /// <summary>Builds the scene anew on the same save folder, as a new run of the game.</summary>
    protected void Load(string scene)
    {
        EngineLoop.Reset();
        SceneBuilder.Build(scene);
        Host.Frames(1);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
    }

    protected void Run(params string[] lines)
    {
        foreach (var line in lines) Host.Execute(line);
    }

    /// <summary>What `show` prints now.</summary>
    protected string Show() => Printed("show");

    /// <summary>What the commands print, from now on.</summary>
    protected string Printed(params string[] lines)
    {
        int start = Output.GetStringBuilder().Length;
        Run(lines);
        return Output.ToString().Substring(start);
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static MetaGameController Meta => Find<MetaGameController>();
    protected static CoreGameController Core => Meta.coreGame;
    protected static PlayerStoredData Saved => Meta.StoredPlayerData;
    protected static int Coins => Saved.inventory.GetCount(PlayerStoredTUType.CURRENCY);

    protected static string SavedJson() => PlayerPrefs.GetString("PlayerStoredData");

    /// <summary>Starts a default game with the tutorial screens already seen.</summary>
    protected void StartDefault()
    {
        Meta.SetTutoSeen();
        Run("call UIMainMenu.StartGame", "frames 2");
    }

    /// <summary>The white ball starts at (0,-3); this shot, up and to the left, touches the bomb at (-1.8,-1.5).</summary>
    protected void ShootAtBomb() => Run("drag 0 -3 1.2 -4", "settle");

    /// <summary>Takes the 1-hit ball at (0,-1) out as a hit from the white ball would, without moving the white ball.</summary>
    protected void HitFirstBall()
    {
        Object.FindObjectsOfType<GoodBall>().Select(b => b.GetComponent<BallHitCountDestroyer>()).First(d => d.hitCountRemain == 1).OnHit(Core.WhiteBall);
        Run("frames 30");
    }

    /// <summary>Straight up: touches the 1-hit ball at (0,-1).</summary>
    protected void ShootUp() => Run("drag 0 -3 0 -5", "settle");

    protected static void Contains(string text, string expected) => Assert.Contains(expected, text);

    protected static int Count(string text, string part) => text.Split('\n').Count(l => l.Contains(part));
}
