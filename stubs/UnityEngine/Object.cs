// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour) with Unity's null semantics, messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// The header text is discarded here, whereas Unity's HeaderAttribute keeps it in its header
    /// field. Range and Tooltip below likewise drop their arguments, which Unity stores as min, max
    /// and tooltip.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tip) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type t) { m_Type0 = t; }
    }

    public class Object
    {
        string m_Name = "";
        internal bool destroyed;
        public virtual string name { get => m_Name; set => m_Name = value; }

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            if (!la || !lb) return la == lb;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Only the short type name is shown, as in "Cube (GameObject)". Unity writes the full
        /// name, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static Object Instantiate(Object original) => Instantiate<Object>(original);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate<Object>(original, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            Object c = Cloner.Clone(original, t => { t.position = position; t.rotation = rotation; });
            return (T)c;
        }

        public static void Destroy(Object obj) { if (Alive(obj)) Engine.QueueDestroy(obj); }
        public static void Destroy(Object obj, float delay) { if (Alive(obj)) Engine.QueueDestroy(obj, delay); }
        public static void DestroyImmediate(Object obj) { if (Alive(obj)) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // If the object is not a root, its whole root survives loads here, whereas Unity
            // applies this only to root objects and warns for others.
            if (go != null) Engine.KeepOnLoad(go.transform.root.gameObject);
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.SceneObjects())
                if (go.activeInHierarchy)
                {
                    if (type.IsInstanceOfType(go)) return go;
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) return c;
                }
            return null;
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true;
        internal int sceneHandle;   // 0: a prefab, in no scene
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            AddInternal(typeof(Transform));
            sceneHandle = Engine.Adopt(this);
            foreach (Type t in types) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool live => sceneHandle != 0 && !destroyed && !Engine.IsPending(this);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (!live || was == activeInHierarchy) return;
            if (value) Engine.Activate(this); else Engine.Deactivate(this);
        }

        internal Component AddInternal(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            c.m_GameObject = this;
            components.Add(c);
            return c;
        }
        public Component AddComponent(Type t)
        {
            if (t == typeof(RectTransform) && !(components[0] is RectTransform)) return Engine.UseRectTransform(this);
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = AddInternal(t);
            if (live && activeInHierarchy) Engine.Wake(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type t)
        {
            foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool inactive, List<T> list)
        {
            if (!inactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components) if (c is T t && !c.destroyed) list.Add(t);
            foreach (Transform ch in go.transform.children.ToArray()) Collect(ch.gameObject, inactive, list);
        }
        public void SendMessage(string method, object value)
        {
            // A message that no component answers is dropped silently, because Messages.Call
            // returns null when the method is missing. Unity's default options log an error for a
            // message without a receiver.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) Messages.Call(mb, method, value == null ? null : new[] { value }, true);
        }

        /// <summary>
        /// Only an exact name is matched here, with none of the slash-separated paths that Unity
        /// accepts.
        /// </summary>
        public static GameObject Find(string name) => Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        /// <summary>
        /// Every primitive except Sphere gets a BoxCollider and an empty named mesh here. Unity
        /// gives capsules and cylinders a CapsuleCollider, planes and quads a MeshCollider, and
        /// each primitive real geometry.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().mesh = new Mesh { name = type.ToString() };
            go.AddComponent<MeshRenderer>().material = new Material((Shader)null);
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get => m_GameObject?.name ?? base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get => m_GameObject?.tag ?? "Untagged"; set { if (m_GameObject != null) m_GameObject.tag = value; } }
        public bool CompareTag(string t) => tag == t;
        public Component GetComponent(Type t) => m_GameObject?.GetComponent(t);
        public T GetComponent<T>() => m_GameObject == null ? default : m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject?.GetComponents<T>() ?? new T[0];
        public T[] GetComponentsInChildren<T>() => m_GameObject?.GetComponentsInChildren<T>() ?? new T[0];
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject?.GetComponentsInChildren<T>(includeInactive) ?? new T[0];
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject != null && m_GameObject.live && m_GameObject.activeInHierarchy && this is MonoBehaviour mb)
                {
                    if (value) Engine.Enable(mb); else Engine.Disable(mb);
                }
            }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal string method;
        internal float resumeAt = -1;
        internal Coroutine waitFor;
        internal int startedFrame;
        internal bool done;

        /// <summary>Runs the routine to its next yield; false once it is finished.</summary>
        internal void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { done = true; return; }
            object y = routine.Current;
            resumeAt = -1; waitFor = null;
            if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
            else if (y is Coroutine c) waitFor = c;
            else if (y is IEnumerator nested) waitFor = owner.StartCoroutine(nested);
        }
        internal bool Ready => !done && (waitFor == null || waitFor.done) && (resumeAt < 0 || Time.time >= resumeAt - 1e-5f);
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string method) => StartCoroutine(method, null);
        public Coroutine StartCoroutine(string method, object value)
        {
            object r = Messages.Call(this, method, value == null ? null : new[] { value }, false);
            return r is IEnumerator e ? Engine.StartRoutine(this, e, method) : null;
        }
        public void StopCoroutine(string method) => Engine.StopRoutines(this, c => c.method == method);
        public void Invoke(string method, float delay) => Engine.QueueInvoke(this, method, delay);
    }

    /// <summary>Finds and calls the engine's messages by reflection, on any access level.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (cache.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            if (m == null && args == 1) m = Find(type, name, 0);
            return cache[key] = m;
        }
        internal static object Call(MonoBehaviour mb, string name, object[] args, bool log)
        {
            MethodInfo m = Find(mb.GetType(), name, args?.Length ?? 0);
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
    }
}
