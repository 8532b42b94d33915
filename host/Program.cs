// The host: does the Unity player's part. It boots the game's start, runs frames and turns typed
// commands into input; the game logic, settings and prefabs all come from src/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs the game with no player: Main builds the world, then reads commands from standard input,
/// one per line, until input ends or a quit takes effect. Every command advances time only in whole
/// frames of FrameTime.
/// </summary>
public static class Host
{
    /// <summary>
    /// The fixed step of each simulated frame; Wait rounds durations to a count of these, so half a
    /// second is 30 frames.
    /// </summary>
    public const float FrameTime = 1f / 60;

    public static int Main()
    {
        // The save directory comes from GAME_SAVE_DIR, or else is a save folder under the working
        // directory; it is created before any frame runs.
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
        Directory.CreateDirectory(Application.persistentDataPath);
        // The order matters: the world is reset, then the scene is built, then one frame runs so
        // start-up code has run before the first command.
        PlayerLoopHooks.NewWorld();
        SceneBuilder.Build();
        PlayerLoopHooks.Frame(FrameTime);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without an echo; every other line
            // is echoed with a > prefix, so output can be matched to its command.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // Tokens are split on spaces with empty entries removed, so extra spaces do no harm; a
            // false result from Run ends the loop.
            if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries))) break;
        }
        return 0;
    }

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs one command; false once the player has quit.</summary>
    public static bool Run(string[] cmd)
    {
        switch (cmd[0])
        {
            case "wait": Wait(Num(cmd[1])); break;
            // press and release set both the left mouse button and Space, then run one frame so
            // the game sees the change.
            case "press": SetPointer(true); Wait(FrameTime); break;
            case "release": SetPointer(false); Wait(FrameTime); break;
            // A tap is a press frame followed by a release frame: two frames in all.
            case "tap": Run(new[] { "press" }); Run(new[] { "release" }); break;
            case "click": Pointer(cmd[1], 0, 0, true, 0); break;
            // hold waits the given seconds between down and up; swipe moves the up position by dx,
            // dy and sends no click.
            case "hold": Pointer(cmd[1], 0, 0, true, Num(cmd[2])); break;
            case "swipe": Pointer(cmd[1], Num(cmd[2]), Num(cmd[3]), false, 0); break;
            case "screen": Console.Write(Describe()); break;
            case "quit":
                // Quit can be refused; HasQuit reports whether it took effect, and only then does
                // the read loop stop.
                Application.Quit();
                if (Application.HasQuit) return false;
                Console.WriteLine("quit: refused by a wantsToQuit handler");
                break;
            default: Console.WriteLine("unknown command: " + cmd[0]); break;
        }
        return true;
    }

    public static void Wait(float seconds)
    {
        // At least one frame always runs: wait 0.1 gives round(6) = 6 frames, and wait 0 still
        // runs 1.
        for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / FrameTime)); i < n; i++) PlayerLoopHooks.Frame(FrameTime);
    }

    static void SetPointer(bool pressed)
    {
        Input.SetMouseButton(0, pressed);
        Input.SetKey(KeyCode.Space, pressed);
    }

    static Transform FindPath(string path)
    {
        // The path is split at the first slash only: the first part names a root object, and the
        // rest goes whole to Transform.Find. If several roots share that name, the first one
        // enumerated is used.
        string[] parts = path.Split(new[] { '/' }, 2);
        foreach (GameObject root in Roots())
            if (root.name == parts[0]) return parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
        return null;
    }

    static IEnumerable<GameObject> Roots() => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);

    /// <summary>
    /// A pointer on the UI object at path, as the event system delivers it: down and up go to the
    /// nearest handler up the tree; a click follows when the pointer is released where it went down.
    /// </summary>
    static void Pointer(string path, float dx, float dy, bool click, float hold)
    {
        Transform target = FindPath(path);
        // A missing or inactive target gets no events.
        if (target == null || !target.gameObject.activeInHierarchy)
        {
            Console.WriteLine("pointer: " + path + (target == null ? " not found" : " is inactive") + ", nothing happens");
            return;
        }
        Selectable control = target.GetComponent<Selectable>();
        // A disabled or non-interactable Selectable is only reported; the events are still sent,
        // and the handlers decide what they do.
        if (control != null && (!control.enabled || !control.IsInteractable()))
            Console.WriteLine("pointer: " + path + " is disabled");
        // Every event is placed at the screen centre; only the up event carries the swipe offset.
        Vector2 start = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        Send<IPointerDownHandler>(target, h => h.OnPointerDown(new PointerEventData { position = start }));
        // Frames run while the pointer is held down, between the down and up events.
        if (hold > 0) Wait(hold);
        Send<IPointerUpHandler>(target, h => h.OnPointerUp(new PointerEventData { position = start + new Vector2(dx, dy) }));
        if (click) Send<IPointerClickHandler>(target, h => h.OnPointerClick(new PointerEventData { position = start }));
        Wait(FrameTime);
    }

    static void Send<T>(Transform target, Action<T> call)
    {
        // Walks up from the target to the first object with an active, enabled handler of type T.
        // It calls every such handler on that object and then stops, so handlers further up are
        // not reached.
        for (Transform t = target; t != null; t = t.parent)
        {
            // Handlers are cast to Behaviour, and isActiveAndEnabled is what filters them.
            T[] handlers = t.GetComponents<T>().Where(h => ((Behaviour)(object)h).isActiveAndEnabled).ToArray();
            if (handlers.Length == 0) continue;
            foreach (T h in handlers)
            {
                // An exception in one handler is logged, and the other handlers on that object
                // still run.
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return;
        }
    }

    /// <summary>
    /// Builds the slash path from the root, the same form that FindPath accepts.
    /// </summary>
    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>What a player would see: the UI under the canvases and the world objects under the layers.</summary>
    public static string Describe()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Only active roots are listed. Canvas roots list every transform under them; the root
        // named Layers lists its grandchildren as world objects.
        foreach (GameObject root in Roots().Where(r => r.activeInHierarchy))
        {
            if (root.GetComponent<Canvas>() != null)
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                {
                    string p = PathOf(t);
                    // A rotation is printed only when it differs from identity.
                    if (t.localRotation != Quaternion.identity) sb.AppendLine($"rotation {p} {t.localEulerAngles}");
                    foreach (Component c in t.GetComponents<Component>())
                    {
                        // The else-if chain prints at most one line per component, trying the text
                        // types first; any other component prints nothing.
                        if (c is TMP_Text tmp) sb.AppendLine($"text {p} = \"{tmp.text}\"");
                        else if (c is Text txt) sb.AppendLine($"text {p} = \"{txt.text}\"");
                        else if (c is Toggle tg) sb.AppendLine($"toggle {p} {(tg.isOn ? "on" : "off")}");
                        else if (c is Button b) sb.AppendLine($"button {p}{(b.interactable ? "" : " (disabled)")}");
                        else if (c is Image img) sb.AppendLine($"image {p} [{(img.sprite != null ? img.sprite.name : "")}]");
                        else if (c is Slider s) sb.AppendLine($"slider {p} {s.value:F2}");
                    }
                }
            else if (root.name == "Layers")
                foreach (Transform layer in root.transform)
                    foreach (Transform t in layer)
                        if (t.gameObject.activeInHierarchy)
                        {
                            // World objects print their position and their z rotation in whole
                            // degrees; active rotated children follow on indented lines.
                            sb.AppendLine($"{layer.name} {t.name} at {t.position} rot {t.eulerAngles.z:F0}");
                            foreach (Transform part in t)
                                if (part.gameObject.activeSelf && part.localRotation != Quaternion.identity)
                                    sb.AppendLine($"  part {t.name}/{part.name} rot {part.localEulerAngles.z:F0}");
                        }
        }
        return sb.ToString();
    }
}
