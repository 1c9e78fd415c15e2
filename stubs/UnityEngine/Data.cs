// Stand-in for the Unity engine: serialization (Instantiate's clone, .json prefabs read the way
// JsonUtility.FromJsonOverwrite does), Resources, PlayerPrefs kept in a file, and host-fed Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Action<Transform> place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return CloneAsset(original);
            var map = new Dictionary<Object, Object>();
            GameObject root = Engine.Deferred(() =>
            {
                GameObject r = CloneTree(src, null, map);
                r.name = src.name + "(Clone)";
                r.transform.m_LocalPosition = src.transform.position;
                r.transform.m_LocalRotation = src.transform.rotation;
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc && !(sc is Transform)) Serializer.CopyFields(sc, pair.Value, map, 0);
                place?.Invoke(r.transform);
                return r;
            });
            if (root.live) Engine.Activate(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, m_Active = src.m_Active };
            if (src.transform is RectTransform) Engine.UseRectTransform(go);
            Transform t = go.transform;
            t.m_LocalPosition = src.transform.m_LocalPosition;
            t.m_LocalRotation = src.transform.m_LocalRotation;
            t.m_LocalScale = src.transform.m_LocalScale;
            if (parent != null) { t.m_Parent = parent; parent.children.Add(t); }
            map[src] = go;
            map[src.transform] = t;
            foreach (Component c in src.components.Skip(1)) map[c] = go.AddInternal(c.GetType());
            foreach (Transform ch in src.transform.children) CloneTree(ch.gameObject, t, map);
            return go;
        }

        static Object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            Serializer.CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }

    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] f)) return f;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((fi.IsPublic && (fi.Attributes & FieldAttributes.NotSerialized) == 0 || fi.IsDefined(typeof(SerializeField), true)) && !fi.IsInitOnly && Serializable(fi.FieldType))
                        list.Add(fi);
            return cache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return !t.IsGenericType && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                && t.Namespace != "System" && !typeof(Delegate).IsAssignableFrom(t);
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, depth));
        }

        static object Copy(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t))
                return v is Object o && map.TryGetValue(o, out Object c) ? c : v;
            if (t.IsPrimitive || t.IsEnum) return v;
            if (t == typeof(string)) return v ?? "";
            if (depth > 7) return v;
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                var a = v as Array ?? Array.CreateInstance(e, 0);
                Array r = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), e, map, depth + 1), i);
                return r;
            }
            if (typeof(IList).IsAssignableFrom(t))
            {
                Type e = t.GetGenericArguments()[0];
                var r = (IList)Activator.CreateInstance(t);
                if (v is IList l) foreach (object x in l) r.Add(Copy(x, e, map, depth + 1));
                return r;
            }
            object n = New(t);
            if (v != null) CopyFields(v, n, map, depth + 1);
            return n;
        }

        static object New(Type t) => t.IsValueType || t.GetConstructor(Type.EmptyTypes) == null
            ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t);

        /// <summary>Fills the fields named in the JSON object, as JsonUtility.FromJsonOverwrite does.</summary>
        internal static void Fill(object target, JsonElement json)
        {
            foreach (JsonProperty p in json.EnumerateObject())
            {
                FieldInfo f = Fields(target.GetType()).FirstOrDefault(x => x.Name == p.Name);
                if (f != null) f.SetValue(target, Read(p.Value, f.FieldType, f.GetValue(target)));
            }
        }

        static object Read(JsonElement e, Type t, object existing)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.Null ? "" : e.ToString();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0;
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            if (t.IsArray || typeof(IList).IsAssignableFrom(t))
            {
                Type el = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = e.EnumerateArray().Select(x => Read(x, el, null)).ToList();
                if (!t.IsArray) { var l = (IList)Activator.CreateInstance(t); items.ForEach(x => l.Add(x)); return l; }
                Array a = Array.CreateInstance(el, items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            object n = existing ?? New(t);
            Fill(n, e);
            return n;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object o)) return o;
            if (Engine.prefabs.TryGetValue(path, out Func<Object> build)) o = Engine.MakePrefab(build);
            else o = FromFile(path);
            if (o != null) { if (o.name == "") o.name = Path.GetFileName(path); loaded[path] = o; }
            return o;
        }
        public static Object Load(string path, Type type)
        {
            Object o = Load(path);
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        static Object FromFile(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            // Only .txt files load as TextAssets here, and a .json file becomes a prefab built
            // from its component fields. In Unity, a .json file under Resources loads as a
            // TextAsset holding its text.
            if (File.Exists(file + ".txt")) return new TextAsset(File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) };
            if (!File.Exists(file + ".json")) return null;
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file + ".json"));
            return Engine.MakePrefab(() =>
            {
                var go = new GameObject(Path.GetFileName(path));
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    Type t = TypeNamed(p.Name) ?? throw new InvalidDataException(file + ".json: no component type " + p.Name);
                    Component c = go.GetComponent(t) ?? go.AddComponent(t);
                    Serializer.Fill(c, p.Value);
                }
                return go;
            });
        }

        static Type TypeNamed(string name)
        {
            if (!types.TryGetValue(name, out Type t))
                types[name] = t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException ex) { return ex.Types.Where(x => x != null); } })
                    .FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
            return t;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (System.IO.File.Exists(File))
                    foreach (string line in System.IO.File.ReadAllLines(File))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length < 3) continue;
                        values[p[1]] = p[0] == "i" ? int.Parse(p[2]) : (object)p[2];
                    }
                return values;
            }
        }
        /// <summary>
        /// Every SetInt, SetString and DeleteAll rewrites the whole file at once. Unity keeps
        /// changes in memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object v) { Values[key] = v; Save(); }
        public static void SetInt(string key, int v) => Set(key, v);
        public static void SetString(string key, string v) => Set(key, v);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int def) => Values.TryGetValue(key, out object v) && v is int i ? i : def;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string def) => Values.TryGetValue(key, out object v) && v is string s ? s : def;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(File));
            System.IO.File.WriteAllLines(File, Values.Select(kv =>
                (kv.Value is int ? "i" : "s") + "\t" + kv.Key + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
        }
        /// <summary>Every key and value, in key order (for the host's "prefs").</summary>
        public static IEnumerable<KeyValuePair<string, object>> All() => Values.OrderBy(kv => kv.Key, StringComparer.Ordinal);
    }

    public static class Input
    {
        static readonly HashSet<string> buttons = new HashSet<string>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<int> mouse = new HashSet<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>The host presses a button, key or mouse button, or pushes an axis, for the next frame.</summary>
        public static void Feed(string button = null, KeyCode? key = null, int? mouseButton = null, string axis = null, float value = 0)
        {
            if (button != null) buttons.Add(button);
            if (key != null) keys.Add(key.Value);
            if (mouseButton != null) mouse.Add(mouseButton.Value);
            if (axis != null) axes[axis] = value;
        }
        internal static void EndFrame() { buttons.Clear(); keys.Clear(); mouse.Clear(); axes.Clear(); }

        /// <summary>
        /// Any name counts as a button here, and it is down only if the host fed it this frame.
        /// Unity throws an ArgumentException for a button name that is not set up in the Input
        /// Manager.
        /// </summary>
        public static bool GetButtonDown(string name) => buttons.Contains(name);
        public static bool GetMouseButtonDown(int b) => mouse.Contains(b);
        public static bool GetKeyDown(KeyCode k) => keys.Contains(k);
        /// <summary>
        /// Axis values are cleared by EndFrame, so a fed value lasts one frame and then reads 0.
        /// Unity's GetAxis follows held input with smoothing.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
    }

    /// <summary>
    /// Members take consecutive values from 0, so the number behind each key differs from Unity's
    /// KeyCode, where for example A is 97 and Space is 32. Numeric casts to or from KeyCode
    /// therefore give other keys than in Unity.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        Mouse0, Mouse1, Mouse2,
    }
}
