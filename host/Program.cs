// The host: does Unity's part for the game. It creates the first scene's object (ApplicationController),
// runs the frames, prints each state change, and turns typed commands into touches (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    private const float FRAME = 1f / 60f;

    private static StateController s_states;
    private static StateDefinition? s_lastState;

    public static int Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--platform") Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
        }
        start(data);

        string line;
        while (!EngineLoop.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                if (!command(line)) break;
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
        }
        EngineLoop.Quit();
        Console.WriteLine("bye");
        return 0;
    }

    /// <summary>Starts the program on the device whose data folder is given: the first scene's object, one frame.</summary>
    private static void start(string data)
    {
        Application.persistentDataPath = Path.GetFullPath(data);
        Console.WriteLine("data folder: " + Application.persistentDataPath + ", platform: " + Application.platform);

        s_states = ApplicationController.Instance.getController<StateController>();
        s_lastState = null;
        step();
    }

    private static bool command(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case "wait":
                float seconds = float.Parse(parts[1], CultureInfo.InvariantCulture);
                for (float t = 0; t < seconds && !EngineLoop.quitRequested; t += FRAME) step();
                return true;
            case "click":
                GameObject target = find(parts[1]);
                IPointerClickHandler[] handlers = target.GetComponents<IPointerClickHandler>();
                if (handlers.Length == 0) throw new InvalidOperationException(parts[1] + " is not a button or toggle");
                if (!takesTaps(target.transform)) throw new InvalidOperationException("a tap on " + parts[1] + " goes through it (a canvas group above blocks no raycasts)");
                foreach (IPointerClickHandler h in handlers) h.OnPointerClick(pointer(target));
                step();
                return true;
            case "type":
                TMP_InputField field = find(parts[1]).GetComponentInChildren<TMP_InputField>(true);
                if (field == null) throw new InvalidOperationException(parts[1] + " has no input field");
                field.text = parts.Length > 2 ? parts[2] : "";
                step();
                return true;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1]));
                step();
                Input.ReleaseAll();
                return true;
            case "drag":
                drag(find(parts[1]), parts[2]);
                step();
                return true;
            case "show":
                show(parts.Length > 1 ? parts[1] : "");
                return true;
            case "restart":
                // The program closed and opened again, on this device or on another device's data folder.
                EngineLoop.Quit();
                EngineLoop.Reset();
                start(parts.Length > 1 ? parts[1] : Application.persistentDataPath);
                return true;
            case "state":
                Console.WriteLine("state: " + s_states.currentState);
                return true;
            case "quit":
                return false;
            default:
                throw new InvalidOperationException("unknown command: " + parts[0] + " (wait, click, type, key, drag, show, state, restart, quit)");
        }
    }

    private static void step()
    {
        EngineLoop.Step(FRAME);
        if (s_lastState != s_states.currentState)
        {
            s_lastState = s_states.currentState;
            Console.WriteLine("state: " + s_lastState);
        }
    }

    private static PointerEventData pointer(GameObject at)
    {
        Vector2 p = at.transform.position;
        return new PointerEventData(EventSystem.current) { position = p, pressPosition = p, pointerPress = at };
    }

    /// <summary>
    /// A drag as a finger does it: begin on one object, drag and drop onto the other (found once the
    /// drag has begun, as a drop target may show only then), end.
    /// </summary>
    private static void drag(GameObject from, string toPath)
    {
        PointerEventData e = pointer(from);
        e.pointerDrag = from;
        foreach (IBeginDragHandler h in from.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(e);
        GameObject to = find(toPath);
        e.position = to.transform.position;
        e.pointerCurrentRaycast = new RaycastResult { gameObject = to };
        e.pointerEnter = to;
        foreach (IDragHandler h in from.GetComponents<IDragHandler>()) h.OnDrag(e);
        foreach (IDropHandler h in to.GetComponentsInParent<IDropHandler>()) h.OnDrop(e);
        foreach (IEndDragHandler h in from.GetComponents<IEndDragHandler>()) h.OnEndDrag(e);
    }

    // ---- The views and their paths ---------------------------------------------------------

    /// <summary>The open views, then the first scene's own screen objects (the dialogue menu).</summary>
    private static IEnumerable<Component> views()
    {
        IEnumerable<Component> open = ApplicationController.Instance.getController<ViewController>().openViews.Where(v => v.gameObject.activeInHierarchy);
        return open.Concat(UnityEngine.Object.FindObjectsOfType<ViewComponent>().Where(c => c.transform.parent == null));
    }

    /// <summary>
    /// An active object by its path of names from a view ("MAIN_MENU/m_playButton"); names between
    /// the view and the last part may be left out when the path is still unique enough to find.
    /// PATH#N is the N-th (from 0) of the objects at that path, in the order show lists them.
    /// </summary>
    private static GameObject find(string path)
    {
        int index = 0, mark = path.LastIndexOf('#');
        if (mark > 0 && int.TryParse(path.Substring(mark + 1), out index)) path = path.Substring(0, mark);
        string[] parts = path.Split(new[] { '/' }, 2);
        foreach (Component v in views())
        {
            if (v.name != parts[0]) continue;
            if (parts.Length == 1) return v.gameObject;
            Transform exact = v.transform.Find(parts[1]);
            if (index == 0 && exact != null && exact.gameObject.activeInHierarchy) return exact.gameObject;
            foreach (Transform t in v.GetComponentsInChildren<Transform>())
            {
                if (("/" + pathOf(t)).EndsWith("/" + parts[1]) && index-- == 0) return t.gameObject;
            }
        }
        throw new InvalidOperationException("nothing active at " + path);
    }

    private static string pathOf(Transform t)
    {
        string path = t.name;
        for (Transform p = t.parent; p != null && p.GetComponent<ViewController>() == null; p = p.parent) path = p.name + "/" + path;
        return path;
    }

    /// <summary>
    /// Prints each open view, then under it each label's text, each picture, button, toggle and input
    /// field, by path; with a path, only what is under it. What a canvas group fades out is not seen.
    /// </summary>
    private static void show(string under)
    {
        foreach (Component v in views())
        {
            if (under.Length > 0 && v.name != under.Split('/')[0]) continue;
            List<string> lines = new List<string>();
            foreach (Component c in v.GetComponentsInChildren<Component>())
            {
                if (under.Contains("/") && !("/" + pathOf(c.transform) + "/").Contains("/" + under.Split(new[] { '/' }, 2)[1] + "/")) continue;
                if (hidden(c.transform)) continue;
                string what = null;
                if (c is TMP_Text tmp && tmp.text.Length > 0) what = "\"" + tmp.text.Replace("\n", "\\n") + "\"";
                else if (c is Text text && text.text.Length > 0) what = "\"" + text.text.Replace("\n", "\\n") + "\"";
                else if (c is Image img && img.sprite != null) what = "(picture " + img.sprite.name + ")";
                else if (c is Button b) what = b.IsInteractable() ? "(button)" : "(button, not interactable)";
                else if (c is Toggle tg) what = tg.isOn ? "(toggle, on)" : "(toggle, off)";
                else if (c is TMP_InputField f) what = "(input) \"" + f.text + "\"";
                else if (c is IPointerClickHandler) what = "(" + c.GetType().Name + ")";
                if (what != null) lines.Add("  " + pathOf(c.transform) + ": " + what);
            }
            // A scene object (the dialogue menu) is listed only while it shows something.
            if (!(v is View) && lines.Count == 0) continue;
            Console.WriteLine("[" + v.name + "]");
            foreach (string line in lines) Console.WriteLine(line);
        }
    }

    /// <summary>False where a canvas group above lets taps through, as Unity's raycaster does.</summary>
    private static bool takesTaps(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && !group.blocksRaycasts) return false;
            if (group != null && group.ignoreParentGroups) break;
        }
        return true;
    }

    private static bool hidden(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f) return true;
        }
        return false;
    }
}
