// The typed commands: wait, look, click, swipe, key, pause, send, show, prefs. Each runs at least
// one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>
    /// Runs one typed line, split into words on any whitespace. A blank line leaves no word, and
    /// w[0] throws.
    /// </summary>
    public static void Run(string line)
    {
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string arg = w.Length > 1 ? w[1] : null;
        switch (w[0])
        {
            case "wait":
                // Seconds become frames, rounded to even at .5 and never fewer than one. With a
                // frame of 0.02, "wait 0.1" steps 5 frames and "wait 0" still steps 1. Wait
                // returns here, so it takes no extra frame.
                int frames = Math.Max(1, (int)Math.Round(float.Parse(arg, Inv) / Program.Frame));
                for (int i = 0; i < frames; i++) Engine.Step(Program.Frame);
                return;
            case "look":
                Camera cam = Camera.main ?? throw new InvalidOperationException("no main camera");
                cam.transform.LookAt(Find(arg).transform.position);
                break;
            case "click":
                // With no argument the click is both the Fire1 button and mouse button 0. With an
                // argument, only that button is pressed.
                Input.Feed(button: arg ?? "Fire1", mouseButton: arg == null ? 0 : (int?)null);
                break;
            case "swipe":
                switch (arg)
                {
                    case "left": Input.Feed(axis: "Horizontal", value: -1); break;
                    case "right": Input.Feed(axis: "Horizontal", value: 1); break;
                    case "up": Input.Feed(axis: "Vertical", value: 1); break;
                    case "down": Input.Feed(axis: "Vertical", value: -1); break;
                    default: throw new ArgumentException("swipe left|right|up|down");
                }
                // The push, then a frame with the finger lifted, so that the next swipe is a new push.
                Engine.Step(Program.Frame);
                break;
            case "key":
                // The key name is matched against the KeyCode names without regard to case.
                Input.Feed(key: (KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                break;
            case "pause":
                Engine.Pause(bool.Parse(arg));
                break;
            case "send":
                // The form is send NAME METHOD followed by any arguments. A missing METHOD word
                // throws from w[2].
                Send(Find(arg), w[2], w.Skip(3).ToArray());
                break;
            case "show":
                Show(arg == null ? null : Find(arg));
                break;
            case "prefs":
                foreach (var kv in PlayerPrefs.All()) Console.WriteLine(kv.Key + " = " + System.Convert.ToString(kv.Value, Inv));
                break;
            default:
                throw new ArgumentException("unknown command " + w[0]);
        }
        // Every command but wait ends by stepping one frame.
        Engine.Step(Program.Frame);
    }

    /// <summary>Active objects, depth first from the roots: the order "show" prints.</summary>
    static List<GameObject> Active()
    {
        var list = new List<GameObject>();
        void Walk(Transform t)
        {
            if (!t.gameObject.activeSelf) return;
            list.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i));
        }
        foreach (GameObject root in Engine.Roots()) Walk(root.transform);
        return list;
    }

    /// <summary>NAME, or NAME#N for the Nth active object of that name.</summary>
    public static GameObject Find(string spec)
    {
        if (spec == null) throw new ArgumentException("an object name is needed");
        int hash = spec.LastIndexOf('#');
        int n = 1;
        string name = spec;
        // A failed TryParse sets n to 0, hence the reset to 1. A '#' at index 0 or a non-numeric
        // suffix keeps the whole spec as the name, while "Star#2" means the second active Star.
        // "#0" or a negative number skips nothing and gives the first.
        if (hash > 0 && int.TryParse(spec.Substring(hash + 1), out n)) name = spec.Substring(0, hash);
        else n = 1;
        GameObject go = Active().Where(g => g.name == name).Skip(n - 1).FirstOrDefault();
        return go ?? throw new ArgumentException("no active object " + spec);
    }

    /// <summary>
    /// Calls the method on every component of go that has one with a fitting parameter count,
    /// private ones included, not just the first. An exception inside is logged and the next
    /// component is still tried.
    /// </summary>
    static void Send(GameObject go, string method, string[] args)
    {
        bool found = false;
        foreach (Component c in go.GetComponents<Component>())
        {
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && args.Length <= x.GetParameters().Length
                    && args.Length >= x.GetParameters().Count(p => !p.IsOptional));
            if (m == null) continue;
            found = true;
            ParameterInfo[] ps = m.GetParameters();
            // Optional parameters left unsupplied take their declared defaults.
            object[] values = ps.Select((p, i) => i < args.Length ? ToArg(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            object result;
            try { result = m.Invoke(c, values); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); continue; }
            // A returned IEnumerator is started as a coroutine on that component rather than
            // printed.
            if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            else if (m.ReturnType != typeof(void)) Console.WriteLine(method + " = " + Format(result));
        }
        if (!found) throw new ArgumentException("no method " + method + " on " + go.name);
    }

    /// <summary>
    /// Vectors are written "x,y" or "x,y,z", so "1,2" gives (1, 2, 0). Any other type is read as an
    /// object spec for Find, and a component type as that component on the found object.
    /// </summary>
    static object ToArg(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t == typeof(int)) return int.Parse(s, Inv);
        if (t == typeof(float)) return float.Parse(s, Inv);
        if (t == typeof(double)) return double.Parse(s, Inv);
        if (t == typeof(bool)) return bool.Parse(s);
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (t == typeof(Vector3) || t == typeof(Vector2))
        {
            float[] f = s.Split(',').Select(x => float.Parse(x, Inv)).ToArray();
            var v = new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
            return t == typeof(Vector3) ? v : (object)(Vector2)v;
        }
        GameObject go = Find(s);
        if (t == typeof(GameObject)) return go;
        if (typeof(Component).IsAssignableFrom(t)) return go.GetComponent(t) ?? throw new ArgumentException(s + " has no " + t.Name);
        throw new ArgumentException("cannot pass " + t.Name);
    }

    static string Format(object v) => v is float f ? f.ToString("0.###", Inv)
        : v is UnityEngine.Object o ? (o == null ? "null" : o.name) : v == null ? "null" : System.Convert.ToString(v, Inv);

    static void Show(GameObject under)
    {
        List<GameObject> all = Active();
        var counts = all.GroupBy(g => g.name).ToDictionary(g => g.Key, g => g.Count());
        var seen = new Dictionary<string, int>();
        foreach (GameObject go in all)
        {
            // This counts over every active object, even outside under, so the #N shown agrees
            // with Find's numbering.
            seen[go.name] = seen.TryGetValue(go.name, out int k) ? k + 1 : 1;
            if (under != null && !go.transform.IsChildOf(under.transform)) continue;
            int depth = 0;
            // Depth counts up to under, or to the root when none is given.
            for (Transform t = go.transform; t.parent != null && (under == null || t != under.transform); t = t.parent) depth++;
            // Only names that occur more than once get a #N suffix.
            Console.WriteLine(new string(' ', depth * 2) + Describe(go, counts[go.name] > 1 ? seen[go.name] : 0));
        }
    }

    static string Describe(GameObject go, int n)
    {
        var s = new System.Text.StringBuilder(go.name);
        if (n > 0) s.Append('#').Append(n);
        if (go.tag != "Untagged") s.Append(" tag=").Append(go.tag);
        if (go.layer != 0) s.Append(" layer=").Append(LayerMask.LayerToName(go.layer));
        foreach (Text t in go.GetComponents<Text>()) if (t.enabled) s.Append(" text=\"").Append(t.text.Replace("\n", "\\n")).Append('"');
        foreach (Image i in go.GetComponents<Image>())
        {
            s.Append(" fill=").Append(i.fillAmount.ToString("0.00", Inv));
            if (i.overrideSprite != null) s.Append(" sprite=").Append(i.overrideSprite.name);
        }
        foreach (CanvasGroup g in go.GetComponents<CanvasGroup>()) s.Append(" alpha=").Append(g.alpha.ToString("0.00", Inv));
        foreach (Animator a in go.GetComponents<Animator>())
            if (a.Parameters.Any()) s.Append(" anim(").Append(string.Join(", ", a.Parameters.Select(p => p.Key + "=" + Format(p.Value)))).Append(')');
        return s.ToString();
    }
}
