// Builds the game's scene through host/'s GameScene and steps the engine loop with a fixed delta.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Captures all console output, such as the "[ads]" and "[open URL]" lines, so tests can assert
    /// on it.
    /// </summary>
    protected readonly StringWriter output = new StringWriter();
    private readonly StringWriter errors = new StringWriter();
    private readonly TextWriter stdout = Console.Out, stderr = Console.Error;

    protected GameTest()
    {
        // Each test gets a fresh folder named by a GUID under the temp path, so files saved by one
        // test are never seen by another. Dispose deletes the folder.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "knife-arena-tests", Guid.NewGuid().ToString("N"));
        // Tests start online; those that need the offline path set NotReachable themselves.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Console.SetOut(output);
        Console.SetError(errors);
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        Console.SetError(stderr);
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
        // Fails the test if anything was written to Console.Error. This runs after the console is
        // restored and the folder is deleted, so both of those still happen when it fails.
        Assert.Equal("", errors.ToString());
    }

    protected static GameManager Game => GameManager.instance;
    protected static MenuUIManager Menu => MenuUIManager.instance;
    protected static InGameUIManager InGame => InGameUIManager.instance;
    protected static PlayerController Human => GameManager.instance.playerInGame;
    /// <summary>
    /// Returns every player except the human. Human is read from GameManager.instance each time
    /// this property is evaluated.
    /// </summary>
    protected static PlayerController[] Ais => GameManager.instance.playerList.Where(p => p != Human).ToArray();

    // Starts the game; the first launch shows the daily bonus panel. A player count above 0 replaces the scene's.
    protected static void Launch(int playerCount = 0)
    {
        GameScene.Build();
        if (playerCount > 0) Game.playerCount = playerCount;
        Step(0.1f);
    }

    // Starts the game, takes the daily bonus and waits for the menu.
    protected static void ToMenu(int playerCount = 0)
    {
        Launch(playerCount);
        Click("ClaimButton");
        Step(1.2f);
    }

    // A quiet round: no player is updated, so the AI players neither move nor throw.
    protected static void StartRound(GameManager.GameMode mode, bool quiet = false, int playerCount = 0)
    {
        ToMenu(playerCount);
        UpdateManager.instance.enabled = !quiet;
        Game.currentGameMode = mode;
        PlayerPrefs.SetInt("FirstPlay", 1);
        Click("PlayButton");
        Step(1.2f);
    }

    protected static void Step(float seconds)
    {
        // Advances the engine in fixed 0.02 s frames while t < seconds. Step(1.2f) therefore runs
        // about 60 frames, and float rounding can add one more.
        for (float t = 0f; t < seconds; t += 0.02f) Engine.Step(0.02f);
    }

    /// <summary>
    /// Clicks the first active, interactable button whose name, or whose "parent/name" (as in
    /// "Knife5/BuyButton"), matches. First throws if no button matches, which fails the test.
    /// Invoke runs the persistent calls and then the added listeners.
    /// </summary>
    protected static void Click(string name) =>
        Engine.All<Button>().First(b => b.gameObject.activeInHierarchy && b.interactable && (b.name == name || b.transform.parent.name + "/" + b.name == name)).onClick.Invoke();

    /// <summary>
    /// True when any component with that name sits on an object that is active in the hierarchy.
    /// </summary>
    protected static bool Shown(string name) => Engine.All<Component>().Any(c => c.name == name && c.gameObject.activeInHierarchy);

    protected static string TextOf(string name) => Engine.All<Text>().First(t => t.name == name && t.gameObject.activeInHierarchy).text;

    /// <summary>
    /// Reads an instance field by name, private ones included. An unknown name makes GetField
    /// return null, and the call then throws.
    /// </summary>
    protected static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// Calls an instance method by name, private ones included. For a coroutine such as
    /// InitFreeCoinPanel, the result is its IEnumerator, which the caller has to start itself.
    /// </summary>
    protected static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
}
