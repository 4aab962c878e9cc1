// The start: a console host that does the engine's part. It builds the scene, runs frames and
// reads one command a line from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The save folder is the first argument, or "save" when none is given. One frame runs before the
/// first command is read, so every command meets a scene that has already had a frame.
/// </summary>
public static class Program {
    public static void Main(string[] args) {
        Commands.realTime = true;
        Scene.Build(args.Length > 0 ? args[0] : "save");
        PlayerLoop.Frame(Commands.frameTime);
        string line;
        // The loop ends when standard input runs out or when Run reports that the game has quit.
        while ((line = Console.ReadLine()) != null && Commands.Run(line)) {
        }
        // Quit is called here only when input ran out without a "quit" command.
        if (!PlayerLoop.isQuit) {
            PlayerLoop.Quit();
        }
    }
}

public static class Commands {
    public const float frameTime = 1 / 60f;
    // Waits keep pace with the clock when a player is at the keyboard; tests run frames at once.
    public static bool realTime;

    // Runs one command and then a frame; false once the game has quit.
    public static bool Run(string line) {
        // Words are split on single spaces, so two spaces in a row give an empty word.
        string[] words = line.Trim().Split(' ');
        GameObject target = words.Length > 1 ? Scene.Find(words[1]) : null;
        // The second word is looked up as a path under the canvas for every command except "wait",
        // whose second word is a number of seconds.
        if (words.Length > 1 && target == null && words[0] != "wait") {
            Console.WriteLine("No object " + words[1]);
            return true;
        }
        // Clicks and drags act at the object's own position, or at the origin when no object was
        // named.
        Vector2 at = target == null ? Vector2.zero : target.transform.position;
        switch (words[0]) {
            case "click": PlayerLoop.Click(target, at); break;
            // Every word after the path is joined back with single spaces, so the typed text can
            // contain spaces; "type PATH" alone sets the text to empty.
            case "type": target.GetComponent<InputField>().text = string.Join(" ", words.Skip(2)); break;
            case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "drag":
                // For example, an object at (0, -600) with "drag PATH 50 0" is pressed and dragged
                // at (50, -600) in the same command; "release" later lifts at the object's
                // position as it is then.
                at = at + new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                PlayerLoop.Down(target, at);
                PlayerLoop.Drag(target, at);
                break;
            case "release": PlayerLoop.Up(target, at); break;
            case "pause": PlayerLoop.Pause(true); break;
            case "resume": PlayerLoop.Pause(false); break;
            case "show": Show(Scene.canvas); break;
            case "quit": PlayerLoop.Quit(); break;
            case "": break;
            default: Console.WriteLine("Commands: click PATH, type PATH TEXT, wait SECONDS, drag PATH DX DY, release PATH, pause, resume, show, quit"); break;
        }
        // Every command, including an empty or unknown one, is followed by exactly one frame.
        PlayerLoop.Frame(frameTime);
        return !PlayerLoop.isQuit;
    }

    private static void Wait(float seconds) {
        Stopwatch clock = Stopwatch.StartNew();
        // Counting starts at one frame because Run adds a frame after the wait. For example, "wait
        // 1" runs about 59 frames here, and Run adds the sixtieth.
        for (float done = frameTime; done < seconds; done += frameTime) {
            PlayerLoop.Frame(frameTime);
            if (realTime) {
                // Each sleep lasts until the wall clock reaches the simulated time. A frame that
                // ran late gives a sleep of 0, and the lost time is not made up.
                Thread.Sleep(Math.Max(0, (int)(done * 1000 - clock.ElapsedMilliseconds)));
            }
        }
    }

    // The panels seen, bottom to top, with what they show.
    private static void Show(Transform canvas) {
        for (int i = 0; i < canvas.childCount; i++) {
            Transform panel = canvas.GetChild(i);
            CanvasGroup group = panel.GetComponent<CanvasGroup>();
            // A panel hidden by alpha 0 is skipped, and so are all of its children.
            if (panel.gameObject.activeSelf && (group == null || group.alpha > 0)) {
                Console.WriteLine("[" + panel.name + "]" + (group != null && group.alpha < 1 ? $" fading, alpha {group.alpha:0.##}" : ""));
                ShowChildren(panel, panel.name);
            }
        }
    }

    private static void ShowChildren(Transform parent, string path) {
        for (int i = 0; i < parent.childCount; i++) {
            Transform t = parent.GetChild(i);
            // FillImage is left out because its parent bar already prints the fill as a
            // percentage. Skipping an object also skips everything below it.
            if (!t.gameObject.activeSelf || t.name == "FillImage") {
                continue;
            }
            List<string> parts = new List<string>();
            if (t.GetComponent<Text>() is Text text) parts.Add("\"" + text.text + "\"");
            if (t.GetComponent<InputField>() is InputField input) parts.Add("[" + input.text + "]");
            if (t.GetComponent<Button>() != null) parts.Add("button");
            if (t.GetComponent<Toggle>() is Toggle toggle) parts.Add(toggle.isOn ? "on" : "off");
            // The fill amount is printed as a percentage, e.g. 0.75 prints "bar 75%".
            if (t.GetComponent<BarControl>() != null) parts.Add($"bar {t.Find("FillImage").GetComponent<Image>().fillAmount * 100:0}%");
            if (t.GetComponent<Image>() is Image image) {
                Vector2 position = t.localPosition;
                parts.Add("image " + image.sprite?.name + (image.color.a < 1 ? $", alpha {image.color.a:0.##}" : "")
                    + (position.magnitude > 0 ? " at " + position : ""));
            }
            // An object with none of these components prints nothing, but its children are still
            // walked with the path extended.
            if (parts.Count > 0) {
                Console.WriteLine("  " + path + "/" + t.name + ": " + string.Join(", ", parts));
            }
            ShowChildren(t, path + "/" + t.name);
        }
    }
}
