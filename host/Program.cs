// The start program: builds the scene, runs the engine loop in real time, reads typed commands
// (one a line, see README) and prints what the screen shows after each.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The main thread runs the engine and the console, and a background thread only queues input
    /// lines. Commands are taken one at a time, and the next one waits until the screen printout
    /// owed for the previous one has appeared.
    /// </summary>
    public static void Main()
    {
        GameScene.Build();
        var commands = new BlockingCollection<string>();
        // Reading on a separate thread keeps a blocking Console.ReadLine from stalling the engine
        // loop. CompleteAdding at end of input lets the loop know it can exit.
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) commands.Add(line.Trim());
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        // printAt holds the time of the pending printout. It starts at 0.3 s so the first screen
        // appears shortly after start. A negative value means nothing is pending and the next
        // command may be taken.
        double last = 0, printAt = 0.3;
        while (true)
        {
            double now = clock.Elapsed.TotalSeconds;
            // Each step advances by the real time since the previous step. The first step covers
            // the time from when the clock started.
            Engine.Step((float)(now - last));
            last = now;
            if (printAt >= 0 && now >= printAt)
            {
                PrintScreen();
                printAt = -1;
            }
            if (printAt < 0 && commands.TryTake(out string command))
            {
                if (command == "quit") return;
                // The delay returned by Run sets when this command's result is printed. For
                // example, "wait 2" prints 2 s later, a button press prints after 0.1 s, and an
                // empty line prints on the next pass.
                printAt = now + Run(command);
            }
            else if (printAt < 0 && commands.IsCompleted) return;
            // Sleeping 15 ms gives roughly 60 engine steps a second.
            Thread.Sleep(15);
        }
    }

    // Carries out one command; returns how long to let the game run before the screen is printed.
    private static double Run(string command)
    {
        // Splitting into at most three pieces keeps spaces in the last piece, so "type
        // NameInputField two words" sets the text to "two words".
        string[] words = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            // An empty line splits into no words at all, so FirstOrDefault returns null here.
            case null:
                return 0;
            case "wait":
                // InvariantCulture makes "0.5" parse the same way regardless of the machine's
                // locale.
                return double.Parse(words[1], CultureInfo.InvariantCulture);
            case "type":
                // Only an active field with that name is typed into. If none matches, the command
                // does nothing.
                InputField field = Engine.All<InputField>().FirstOrDefault(f => f.name == words[1] && f.gameObject.activeInHierarchy);
                if (field != null) field.text = words.Length > 2 ? words[2] : "";
                break;
            case "touch":
                Input.Press(new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0f));
                break;
            case "release":
                Input.Release();
                break;
            case "focus":
                // Any word other than "on" counts as off, both here and for network.
                Engine.Broadcast("OnApplicationFocus", words[1] == "on");
                break;
            case "network":
                Application.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            default:
                // The whole command line is matched against either a button's name or its
                // parent/name path, which is how duplicate names are told apart.
                Button button = Buttons().FirstOrDefault(b => b.name == command || Path(b) == command);
                if (button == null) Console.WriteLine("(no active button " + command + ")");
                else button.onClick.Invoke();
                break;
        }
        return 0.1;
    }

    /// <summary>
    /// A button is listed only when it is active in the hierarchy and interactable.
    /// </summary>
    private static Button[] Buttons() => Engine.All<Button>().Where(b => b.gameObject.activeInHierarchy && b.interactable).ToArray();

    /// <summary>
    /// Only one parent level is included, for example "InfoPanel/InfoExitButton".
    /// </summary>
    private static string Path(Component c) => c.transform.parent == null ? c.name : c.transform.parent.name + "/" + c.name;

    private static void PrintScreen()
    {
        Console.WriteLine("---- screen ----");
        foreach (Text text in Engine.All<Text>().Where(t => t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text)))
            Console.WriteLine(Path(text) + ": " + text.text + (text.font != null ? "  (" + text.font.name + ")" : ""));
        foreach (InputField field in Engine.All<InputField>().Where(f => f.gameObject.activeInHierarchy))
            Console.WriteLine(Path(field) + ": [" + field.text + "]");
        foreach (TextMesh mesh in Engine.All<TextMesh>().Where(t => t.gameObject.activeInHierarchy))
            Console.WriteLine(Path(mesh) + ": " + mesh.text + " at " + mesh.transform.parent.position);
        Button[] buttons = Buttons();
        // A name shared by more than one listed button is printed with its parent. A button whose
        // image has a sprite shows the sprite's name in brackets, or "[image]" if the name is
        // empty.
        Console.WriteLine("buttons: " + string.Join(", ", buttons.Select(b =>
            (buttons.Count(o => o.name == b.name) > 1 ? Path(b) : b.name) + (b.image?.sprite != null ? "[" + (string.IsNullOrEmpty(b.image.sprite.name) ? "image" : b.image.sprite.name) + "]" : ""))));
        if (GameManager.instance.currentGameState == GameManager.GameState.Game)
            Console.WriteLine("camera: " + Camera.main.transform.position + " size " + Camera.main.orthographicSize.ToString("0.0"));
    }
}
