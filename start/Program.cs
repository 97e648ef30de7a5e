/*
 * Runs the game without a window from a script of text commands. Main registers the scenes, loads
 * scene 0, then reads one line at a time, skips blank lines and lines starting with #, and passes
 * the words to Run. A failing command prints "Error:" with its message, and the loop goes on with
 * the next line. Commands drive input, advance frames, call methods or set UI controls on objects
 * found by name, and print state. Show and ShowObject build that printout with reflection through
 * Fields and Format.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scenes, loads scene 0 and reads one command a line from standard input, or
/// from the file given as argument. Time passes only on `wait`; input given before it is seen by its
/// first frame.
/// </summary>
public static class Program
{
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    public static int Main(string[] args)
    {
        // Both the current thread and new threads use invariant culture, so numbers parse and
        // print with a dot on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = Invariant;
        Scenes.Register();
        Engine.LoadScene(0);
        // A file path argument replaces standard input. The loop stops at the end of the input or
        // once the engine asks to quit.
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Words are split on single spaces with empty entries removed, so extra spaces between
            // words do no harm.
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            try { Run(words); }
            catch (Exception e) { Console.WriteLine("Error: " + e.Message); }
        }
        // A quit ends the run early, which leaves the rest of the script unread.
        if (Engine.QuitRequested) Console.WriteLine("Application quit");
        return 0;
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "wait":
                // Seconds become a rounded frame count; with FramesPerSecond at 60, "wait 0.5"
                // runs 30 frames. A zero or negative time runs none, and a quit stops the loop
                // between frames.
                for (int i = (int)Math.Round(float.Parse(w[1], Invariant) * Engine.FramesPerSecond); i > 0 && !Engine.QuitRequested; i--) Engine.Frame();
                break;
            case "mouse":
                // Mouse positions are given in world units and turned into a screen point through
                // the main camera, with depth dropped.
                Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(float.Parse(w[1], Invariant), float.Parse(w[2], Invariant), 0));
                Input.PointAt(new Vector3(screen.x, screen.y, 0));
                break;
            case "click": Input.PressButton(0); break;
            case "rclick": Input.PressButton(1); break;
            // Key names are parsed case-insensitively as KeyCode names, and several can be pressed
            // in one command, as in "key LeftShift E".
            case "key": Input.Press(w.Skip(1).Select(k => Enum.Parse<KeyCode>(k, true)).ToArray()); break;
            case "scroll": Input.Scroll(float.Parse(w[1], Invariant)); break;
            // Words after the method name are joined with single spaces into one argument, so
            // "call Shop Buy Wheel" passes "Wheel". With no extra words, only a method with no
            // parameters matches. The call itself sits between Engine.RunStarts and
            // Engine.EndOfFrame.
            case "call": Engine.RunStarts(); Call(Find(w[1]), w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); Engine.EndOfFrame(); break;
            case "set": Engine.RunStarts(); Set(Find(w[1]), string.Join(" ", w.Skip(2))); Engine.EndOfFrame(); break;
            // With a name it prints that object's state; on its own it prints the scene summary.
            case "show": Console.Write(w.Length > 1 ? ShowObject(Find(w[1])) : Show()); break;
            default: throw new ArgumentException("unknown command " + w[0] + " (wait, mouse, click, rclick, key, scroll, call, set, show)");
        }
    }

    /// <summary>The scene's object of that name, an active one first.</summary>
    static GameObject Find(string name) =>
        Engine.Objects.Where(o => o.name == name).OrderBy(o => !o.activeInHierarchy).FirstOrDefault()
        ?? throw new ArgumentException("no object " + name);

    /// <summary>What a UI button, an animation event or an inspector button does.</summary>
    static void Call(GameObject target, string method, string arg)
    {
        // Components are tried in order, and the first one with a method of that name and
        // parameter count is the one called, exactly once.
        foreach (Component c in target.GetComponents<Component>())
        {
            // Non-public methods count as well, so private targets such as Shop's
            // CloseUpgraderMenu can be called.
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            // The one text argument is converted to the method's parameter type, as in Argument.
            object[] args = arg == null ? null : new[] { Argument(arg, m.GetParameters()[0].ParameterType) };
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Engine.LogException(e.InnerException, c, method); }
            return;
        }
        throw new ArgumentException(target.name + " has no method " + method);
    }

    static object Argument(string arg, Type type)
    {
        // An object or component parameter names a scene object, and the component is taken from
        // that object.
        if (type == typeof(GameObject)) return Find(arg);
        if (typeof(Component).IsAssignableFrom(type)) return Build.To(Find(arg), type);
        return Build.To(arg, type);
    }

    /// <summary>Types into an input field (and ends the edit), or sets a slider, toggle or dropdown.</summary>
    static void Set(GameObject target, string value)
    {
        // The first matching control type wins. Typing into an input field also raises onEndEdit,
        // which in the game scene calls the AdminConsole listeners. Bool text parses as "true" or
        // "false".
        if (target.GetComponent<TMP_InputField>() is TMP_InputField field) { field.text = value; field.onEndEdit.Invoke(value); }
        else if (target.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(value, Invariant);
        else if (target.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = bool.Parse(value);
        else if (target.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown) dropdown.value = int.Parse(value, Invariant);
        else throw new ArgumentException(target.name + " takes no value");
    }

    static string Show()
    {
        StringBuilder text = new StringBuilder();
        Camera cam = Camera.main;
        // The position is printed with Vector3's own formatting; the size shows at most two
        // decimals.
        text.AppendLine(cam == null ? "camera: none" : $"camera {cam.name} at {cam.transform.position} size {cam.orthographicSize:0.##}");
        text.AppendLine($"time scale {Time.timeScale}, vsync {QualitySettings.vSyncCount}, cursor {(Cursor.visible ? "shown" : "hidden")}");
        // Only enabled texts on objects active in the hierarchy are listed, so hidden windows and
        // hints do not appear.
        foreach (TMP_Text t in Engine.All<TMP_Text>().Where(t => t.enabled && t.gameObject.activeInHierarchy))
            text.AppendLine($"{t.name}: {t.text}");
        text.AppendLine("sound:");
        text.Append(RuntimeManager.Describe());
        return text.ToString();
    }

    /// <summary>An object's state: where it is, and the public state of each of its components.</summary>
    static string ShowObject(GameObject go)
    {
        StringBuilder text = new StringBuilder();
        Transform t = go.transform;
        // Only the z angle is shown, since objects turn in the 2D plane.
        text.AppendLine($"{go.name}: active {go.activeInHierarchy}, position {t.position}, scale {t.localScale}, rotation {t.rotation.eulerAngles.z:0.##}, tag {go.tag}");
        // Children are listed in their order under the parent, and those switched off themselves
        // are marked inactive.
        if (t.childCount > 0) text.AppendLine("  children: " + string.Join(", ", t.Cast<Transform>().Select(c => c.name + (c.gameObject.activeSelf ? "" : " (inactive)"))));
        foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            // Tilemaps list their cells and texts list their look; every other component falls
            // back to Fields. The "moved up to" figure pairs each entry of geometry with the
            // matching entry of Layout(), ignores any extra entries, and takes the largest
            // distance between them, or 0 when there are none.
            string state = c switch
            {
                Tilemap map => $"{map.cells.Count} cells: " + string.Join(" ", map.cells.Select(cell => $"({cell.Key.Item1}, {cell.Key.Item2})={cell.Value.name}")),
                TMP_Text tmp => $"text \"{tmp.text}\", color {tmp.color}, size {tmp.fontSize}" +
                    (tmp.geometry == null ? "" : $", characters moved up to {tmp.geometry.Zip(tmp.Layout(), (a, b) => (a - b).magnitude).DefaultIfEmpty().Max():0.###}"),
                _ => Fields(c),
            };
            text.AppendLine($"  {c.GetType().Name}: {state}");
        }
        return text.ToString();
    }

    static string Fields(Component c)
    {
        // Public fields come first, then public non-indexed properties. Members declared by
        // Component and Object are skipped. Reading a property runs its getter.
        var members = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => (f.Name, Value: f.GetValue(c)))
            .Concat(c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(UnityEngine.Object) && p.GetIndexParameters().Length == 0)
                .Select(p => (p.Name, Value: p.GetValue(c))));
        return string.Join(", ", members.Select(m => m.Name + " " + Format(m.Value)));
    }

    /// <summary>
    /// Order matters here: dictionaries and strings are matched before the general sequence case,
    /// which would otherwise take them. A destroyed Unity object tests false and shows as null.
    /// Floats keep up to three decimals, so 0.45f shows as 0.45 and 1f as 1. Sequences stop after
    /// 12 items. Class values outside System namespaces are expanded into their public fields,
    /// recursively.
    /// </summary>
    static string Format(object value) => value switch
    {
        null => "null",
        UnityEngine.Object o => o ? o.name : "null",
        IDictionary d => "{" + string.Join(" ", d.Keys.Cast<object>().Select(k => k + "=" + Format(d[k]))) + "}",
        float f => f.ToString("0.###", Invariant),
        string s => "\"" + s + "\"",
        IEnumerable e => "[" + string.Join(" ", e.Cast<object>().Take(12).Select(Format)) + "]",
        _ when value.GetType().IsClass && value.GetType().Namespace?.StartsWith("System") != true =>
            value.GetType().Name + "{" + string.Join(", ", value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => f.Name + " " + Format(f.GetValue(value)))) + "}",
        _ => value.ToString(),
    };
}
