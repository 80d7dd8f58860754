// The host: registers the example's three scenes with the engine stand-in and runs typed commands
// for the pointer, buttons, keys, axes and UI controls, printing what `show` asks for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZSerializer;

public static class Host
{
    private static readonly CultureInfo inv = CultureInfo.InvariantCulture;

    // Engine.Reset, the three scenes and the project's "Home" save group, then scene 0.
    public static void Start()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        ZSerializerSettings.Instance.AddSceneGroup("Home", 1);
        Engine.RegisterScene(0, "MainMenu", MenuScene.Build);
        Engine.RegisterScene(1, "Game", GameScene.Build);
        Engine.RegisterScene(2, "LevelDemo", LevelDemoScene.Build);
        Engine.LoadScene(0);
    }

    // Runs several command lines; false once the run should stop (quit or Application.Quit).
    public static bool Run(string commands)
    {
        foreach (string line in commands.Split('\n'))
        {
            if (!Execute(line))
            {
                return false;
            }
        }
        return true;
    }

    public static bool Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return !Engine.QuitRequested;
        }
        Console.WriteLine("> " + line);
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(a[0].Length).Trim();
        try
        {
            switch (a[0])
            {
                case "frames": Frames(int.Parse(a[1], inv)); break;
                case "wait": Frames((int)Math.Round(float.Parse(a[1], inv) * 60f)); break;
                case "mouse": HostInput.SetMousePosition(float.Parse(a[1], inv), float.Parse(a[2], inv)); break;
                case "point": Point(a.Skip(1).ToArray()); break;
                case "press": HostInput.Press(a[1]); break;
                case "release": HostInput.Release(a[1]); break;
                case "click": Click(a[1], a.Length > 2 ? a.Skip(2).ToArray() : null); break;
                case "key": HostInput.Press(a[1]); Frames(1); HostInput.Release(a[1]); Frames(1); break;
                case "axis": HostInput.SetAxis(a[1], float.Parse(a[2], inv)); break;
                case "scroll": HostInput.Scroll(float.Parse(a[1], inv)); Frames(1); break;
                case "ui": Ui(a[1], a.Length > 2 ? rest.Substring(a[1].Length).Trim() : null); break;
                case "hover": EventSystem.current.SetPointerOver(Need(rest)); break;
                case "unhover": EventSystem.current.SetPointerOver(null); break;
                case "scene": Engine.LoadScene(int.Parse(a[1], inv)); break;
                case "show": Show(rest); break;
                case "quit": Debug.FlushRepeats(); return false;
                default: Console.WriteLine("error: unknown command: " + a[0]); break;
            }
        }
        catch (Exception e) when (!(e is OutOfMemoryException))
        {
            Console.WriteLine("error: " + line + ": " + e.Message);
        }
        Debug.FlushRepeats();
        return !Engine.QuitRequested;
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
        {
            Engine.Frame();
        }
    }

    // `point NAME` puts the pointer on an object's screen position; `point X Y Z` on a world point.
    private static void Point(string[] args)
    {
        Vector3 world = args.Length == 3 && float.TryParse(args[0], NumberStyles.Float, inv, out float x)
            ? new Vector3(x, float.Parse(args[1], inv), float.Parse(args[2], inv))
            : Need(string.Join(" ", args)).transform.position;
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        HostInput.SetMousePosition(screen.x, screen.y);
    }

    private static void Click(string button, string[] target)
    {
        if (target != null)
        {
            Point(target);
        }
        HostInput.Press(button);
        Frames(1);
        HostInput.Release(button);
        Frames(1);
    }

    // Clicks a button through the event system, or sets a toggle, slider or dropdown (whose
    // setters fire their events); then one frame.
    private static void Ui(string name, string value)
    {
        GameObject go = Need(name);
        if (!go.activeInHierarchy)
        {
            Console.WriteLine("error: " + name + " is not active");
            return;
        }
        if (go.GetComponent<Toggle>() is Toggle toggle && value != null)
        {
            toggle.isOn = bool.Parse(value);
        }
        else if (go.GetComponent<Slider>() is Slider slider)
        {
            slider.value = float.Parse(value, inv);
        }
        else if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
        {
            int index = dropdown.options.FindIndex(o => o.text == value);
            dropdown.value = index >= 0 ? index : int.Parse(value, inv);
        }
        else
        {
            EventSystem.current.Click(go);
        }
        Frames(1);
    }

    private static GameObject Need(string name)
    {
        return Find(name) ?? throw new ArgumentException("no object named " + name);
    }

    // An object by name or by path ("Parent/Child", or its end), active ones first; else a button
    // whose label reads `name`.
    public static GameObject Find(string name)
    {
        List<GameObject> all = Objects().ToList();
        List<GameObject> named = all.Where(g => g.name == name || ("/" + Path(g)).EndsWith("/" + name)).ToList();
        GameObject found = named.FirstOrDefault(g => g.activeInHierarchy) ?? named.FirstOrDefault();
        return found ?? all.FirstOrDefault(g => g.activeInHierarchy && g.GetComponent<Button>() != null
            && g.GetComponentInChildren<TMP_Text>()?.text == name);
    }

    private static IEnumerable<GameObject> Objects()
    {
        return Engine.SceneRoots.SelectMany(r => Tree(r.transform)).Select(t => t.gameObject);
    }

    private static IEnumerable<Transform> Tree(Transform t)
    {
        yield return t;
        foreach (Transform child in t.Cast<Transform>().ToArray())
        {
            foreach (Transform below in Tree(child))
            {
                yield return below;
            }
        }
    }

    private static string Path(GameObject go)
    {
        return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }

    // Without a name: every object (path, position, active state) and every text. With a name:
    // that object's components and their fields.
    private static void Show(string name)
    {
        if (name.Length == 0)
        {
            Console.WriteLine("scene " + Engine.ActiveSceneIndex + " " + Engine.ActiveSceneName + ", time " + Time.time.ToString("0.00", inv) + " s, timeScale " + Time.timeScale.ToString(inv));
            foreach (GameObject go in Objects())
            {
                TMP_Text text = go.GetComponent<TMP_Text>();
                Console.WriteLine("  " + Path(go) + " " + Format(go.transform.position) + (go.activeInHierarchy ? "" : " (inactive)")
                    + (text != null ? " \"" + text.text + "\"" : ""));
            }
            return;
        }
        GameObject target = Need(name);
        Transform t = target.transform;
        Console.WriteLine(Path(target) + " " + Format(t.position) + " rotation " + Format(t.eulerAngles) + " scale " + Format(t.localScale)
            + (target.activeInHierarchy ? " active" : " inactive") + ", layer " + target.layer + ", tag " + target.tag);
        foreach (Component component in target.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            Console.WriteLine("  " + component.GetType().Name + ": " + string.Join(", ", Fields(component)));
        }
    }

    // Game scripts: every field of their own classes; engine components: public fields and properties,
    // but for those whose reading copies a material.
    private static IEnumerable<string> Fields(Component component)
    {
        Assembly engine = typeof(GameObject).Assembly;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
        {
            bool own = t.Assembly != engine;
            foreach (FieldInfo f in t.GetFields(Declared).Where(f => (own || f.IsPublic) && !f.Name.Contains("k__BackingField")))
            {
                yield return f.Name + "=" + Format(f.GetValue(component));
            }
            foreach (PropertyInfo p in own ? new PropertyInfo[0] : t.GetProperties(Declared).Where(p => p.GetMethod?.IsPublic == true && p.GetIndexParameters().Length == 0
                && p.Name != "material" && p.Name != "materials"))
            {
                string value;
                try
                {
                    value = Format(p.GetValue(component));
                }
                catch (Exception)
                {
                    continue;
                }
                yield return p.Name + "=" + value;
            }
        }
    }

    private static string Format(object value, int depth = 0)
    {
        switch (value)
        {
            case null:
                return "null";
            case UnityEngine.Object o:
                return o == null ? "null(destroyed)" : o is Component c ? c.gameObject.name + "(" + c.GetType().Name + ")" : o.name;
            case string s:
                return "\"" + s + "\"";
            case float f:
                return f.ToString("0.##", inv);
            case Vector3 v:
                return "(" + v.x.ToString("0.##", inv) + ", " + v.y.ToString("0.##", inv) + ", " + v.z.ToString("0.##", inv) + ")";
            case IDictionary d:
                return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => Format(k, depth + 1) + ": " + Format(d[k], depth + 1))) + "}";
            case IEnumerable e:
                return "[" + string.Join(", ", e.Cast<object>().Select(x => Format(x, depth + 1))) + "]";
        }
        Type type = value.GetType();
        if (depth < 2 && !type.IsPrimitive && !type.IsEnum && type.Assembly != typeof(GameObject).Assembly && type.Namespace == null)
        {
            return "{" + string.Join(", ", type.GetFields().Select(f => f.Name + "=" + Format(f.GetValue(value), depth + 1))) + "}";
        }
        return Convert.ToString(value, inv);
    }
}
