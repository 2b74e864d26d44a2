/*
 * Drives the game from a script on standard input: it takes an optional data folder, launches the
 * first scene, then runs one command per line until input ends, a quit command arrives or the
 * application asks to quit. Run dispatches on the first word. tap and drag look up their target
 * with Find, which walks the active objects of the loaded scenes from the topmost scene down, then
 * act through TouchManager and advance engine time so the game can react. show prints object trees
 * with positions, sprites and labels. The exit code is 1 when the engine counted any exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using TouchScript;

/// <summary>
/// The host example: does the engine's part and no more. It starts the first scene, runs frames
/// and reads a player's commands from standard input; the game's log goes to standard output.
/// </summary>
public static class Program
{
    private const string Usage =
        "Commands: wait <seconds> | tap <object> | drag <object> <x> <y> | back | pause | resume | show [object] | quit\n" +
        "<object> is a name or a path (Scene/Parent/Name); add #N for the N-th match. Screen pixels are world units.";

    public static int Main(string[] args)
    {
        // The bound i + 1 < args.Length ignores a trailing "--data" with no value, and a later
        // "--data" overrides an earlier one.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data")
                Engine.DataPath = args[i + 1];
        }

        Console.WriteLine("Data folder: " + Engine.DataPath);
        Console.WriteLine(Usage);

        Launch();

        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with '#' are script comments and are skipped without
            // being echoed.
            if (line.Length == 0 || line.StartsWith("#"))
                continue;

            // The command is echoed so the output shows each command followed by the game log it
            // caused.
            Console.WriteLine("> " + line);
            if (!Execute(line))
                break;
        }

        return Engine.ExceptionCount == 0 ? 0 : 1;
    }

    /// <summary>
    /// Starts the first scene and runs the first second of the game.
    /// </summary>
    public static void Launch()
    {
        Engine.Start("Main");
        Engine.Advance(1);
    }

    /// <summary>
    /// Runs one command; false for quit.
    /// </summary>
    public static bool Execute(string line)
    {
        // A missing argument (words[n] past the end) or an unparsable number prints the usage and
        // keeps the session going rather than ending it.
        try
        {
            // RemoveEmptyEntries makes repeated spaces harmless, and since the line was trimmed
            // and is not empty, words[0] always exists.
            return Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine(Usage);
            return true;
        }
    }

    private static bool Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Engine.Advance(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "tap":
                GameObject target = Find(words[1]);
                if (target != null)
                    Tap(target);
                break;
            case "drag":
                GameObject dragged = Find(words[1]);
                // Both coordinates are parsed before the null check, so a bad number prints the
                // usage even when the object was not found.
                var point = new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                if (dragged != null)
                    Drag(dragged, point);
                break;
            case "back":
                Engine.PressBack();
                Engine.Advance(0.1f);
                break;
            case "pause":
            case "resume":
                // Pause and resume share one path, and a single frame lets the new state take
                // effect.
                Engine.SetPaused(words[0] == "pause");
                Engine.Frame();
                break;
            case "show":
                if (words.Length > 1)
                {
                    GameObject shown = Find(words[1]);
                    if (shown != null)
                        Print(shown, 0);
                    break;
                }
                // With no argument, every loaded scene gets a header line, with its roots printed
                // one level deeper.
                foreach (Scene scene in Engine.LoadedScenes)
                {
                    Console.WriteLine("Scene " + scene.name);
                    foreach (GameObject root in scene.GetRootGameObjects())
                        Print(root, 1);
                }
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine(Usage);
                break;
        }

        return true;
    }

    /// <summary>
    /// A tap on the object, then a tenth of a second.
    /// </summary>
    public static void Tap(GameObject target)
    {
        if (!TouchManager.Tap(target))
            Console.WriteLine("Nothing to tap on " + target.name);
        Engine.Advance(0.1f);
    }

    /// <summary>
    /// The finger takes the object where it is and moves to the screen point, a frame a step.
    /// </summary>
    public static void Drag(GameObject dragged, Vector2 point)
    {
        // The drag starts at the object's current screen position, projected from its world
        // position through the game's world camera.
        if (!TouchManager.BeginDrag(dragged, Game.Instance.WorldCamera.WorldToScreenPoint(dragged.transform.position)))
        {
            Console.WriteLine("Nothing to drag on " + dragged.name);
            return;
        }

        // One frame runs between begin, move and end, so each phase is seen in its own frame.
        Engine.Frame();
        TouchManager.MoveDrag(point);
        Engine.Frame();
        TouchManager.EndDrag();
        Engine.Advance(0.1f);
    }

    /// <summary>
    /// The active object by name or path in the topmost scene that holds it.
    /// </summary>
    public static GameObject Find(string key)
    {
        int n = 1;
        int hash = key.LastIndexOf('#');
        // Only a '#' after the first character splits off a count: "Button#2" gives key "Button"
        // and n 2, while "#Tag" stays whole.
        if (hash > 0)
        {
            n = int.Parse(key.Substring(hash + 1), CultureInfo.InvariantCulture);
            key = key.Substring(0, hash);
        }

        var found = new List<GameObject>();
        // Scenes are taken in reverse load order, so matches from the topmost scene come first and
        // #N counts across scenes in that order.
        foreach (Scene scene in Engine.LoadedScenes.Reverse())
        {
            foreach (GameObject root in scene.GetRootGameObjects())
                Collect(root, scene.name, key, found);
        }

        if (found.Count >= n)
            return found[n - 1];

        Console.WriteLine("No active object " + key + (n > 1 ? " #" + n : ""));
        return null;
    }

    private static void Collect(GameObject go, string path, string key, List<GameObject> found)
    {
        // An inactive object hides its whole subtree from matching.
        if (!go.activeInHierarchy)
            return;

        path += "/" + go.name;
        // Paths start with the scene name, as in "Main/Menu/Play"; the key "Menu/Play" matches
        // through the suffix, and the leading slash stops "enu/Play" from matching.
        if (go.name == key || path.EndsWith("/" + key))
            found.Add(go);

        foreach (Transform child in Children(go))
            Collect(child.gameObject, path, key, found);
    }

    private static IEnumerable<Transform> Children(GameObject go)
    {
        for (int i = 0; i < go.transform.childCount; i++)
            yield return go.transform.GetChild(i);
    }

    /// <summary>
    /// One line per object: name, world position and what it shows; inactive objects hide their children.
    /// </summary>
    private static void Print(GameObject go, int depth)
    {
        Vector3 p = go.transform.position;
        // Positions are rounded to whole units with the invariant culture.
        string line = new string(' ', depth * 2) + go.name + string.Format(CultureInfo.InvariantCulture, " ({0:0}, {1:0})", p.x, p.y);

        // activeSelf is checked, so an object that is disabled itself is marked inactive and its
        // children are not printed.
        if (!go.activeSelf)
        {
            Console.WriteLine(line + " inactive");
            return;
        }

        foreach (Component component in go.GetComponents<Component>())
        {
            var sprite = component as tk2dBaseSprite;
            var label = component as TextLabel;
            var screen = component as SceneScreen;
            if (sprite != null)
                line += string.Format(CultureInfo.InvariantCulture, " sprite={0} color=({1:0.00}, {2:0.00}, {3:0.00}, {4:0.00})",
                    sprite.CurrentSprite != null ? sprite.CurrentSprite.name : "-", sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a);
            else if (label != null)
                line += " text=\"" + (label.Text ?? "").Replace("\n", "\\n") + "\"";
            else if (screen != null && screen.IsHided)
                line += " hidden";
        }

        Console.WriteLine(line);
        foreach (Transform child in Children(go))
            Print(child.gameObject, depth + 1);
    }
}
