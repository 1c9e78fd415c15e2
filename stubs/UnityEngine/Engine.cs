// Stand-in for the Unity engine: the player loop the host drives (frames, messages, coroutines,
// Invoke, destruction at the end of the frame, scene loads) and the registries the host fills.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Where Debug.Log lines, sounds and scene loads are written.</summary>
        public static TextWriter Output = Console.Out;

        const int KeptHandle = -1;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<GameObject> pending = new HashSet<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly Dictionary<string, Func<Object>> prefabs = new Dictionary<string, Func<Object>>();
        static int deferDepth, lastHandle, frame;
        static bool prefabMode;
        static int? nextScene;
        internal static int sceneHandle, sceneIndex = -1;

        // ---- the host's side ----
        /// <summary>Registers a scene builder; build indices follow the order of registration.</summary>
        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
        /// <summary>Registers what Resources.Load gives for a path; built on first load, as a prefab.</summary>
        public static void RegisterPrefab(string path, Func<Object> build) => prefabs[path] = build;
        /// <summary>Loads a scene at once (the player's first scene).</summary>
        public static void Boot(string scene) { nextScene = SceneIndex(scene); LoadPending(); }
        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            frame++;
            Time.Advance(dt);
            List<MonoBehaviour> starting;
            while ((starting = Behaviours().Where(mb => !mb.started && Runs(mb)).ToList()).Count > 0)
                foreach (MonoBehaviour mb in starting)
                    if (!mb.started && Runs(mb)) { mb.started = true; Messages.Call(mb, "Start", null, true); }
            // Start and Update are the only per-frame messages Step sends. Unity's player loop
            // also sends FixedUpdate and LateUpdate each frame, and Step never calls them.
            foreach (MonoBehaviour mb in Behaviours().ToList())
                if (mb.started && Runs(mb)) Messages.Call(mb, "Update", null, true);
            foreach (Coroutine c in routines.ToList())
                if (c.startedFrame < frame && c.Ready && routines.Contains(c)) c.Step();
            routines.RemoveAll(c => c.done);
            foreach (var inv in invokes.ToList())
                if (Time.time >= inv.at - 1e-5f && invokes.Remove(inv) && inv.mb) Messages.Call(inv.mb, inv.method, null, true);
            foreach (var d in doomed.ToList())
                if (Time.time >= d.at - 1e-5f) { doomed.Remove(d); if (d.obj) DestroyNow(d.obj); }
            LoadPending();
            Input.EndFrame();
        }
        /// <summary>Sends OnApplicationPause to every active behaviour.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Behaviours().ToList())
                if (mb.isActiveAndEnabled) Messages.Call(mb, "OnApplicationPause", new object[] { paused }, true);
        }
        /// <summary>Root objects of the running scenes, the ones kept across loads included.</summary>
        public static IEnumerable<GameObject> Roots() => SceneObjects().Where(g => g.transform.parent == null).ToList();
        /// <summary>Builds objects that belong to no scene and get no messages.</summary>
        public static T MakePrefab<T>(Func<T> build)
        {
            bool was = prefabMode;
            prefabMode = true;
            try { return build(); } finally { prefabMode = was; }
        }
        public static IReadOnlyList<string> SceneNames => scenes.Select(s => s.name).ToList();

        // ---- scenes ----
        internal static int SceneIndex(string name)
        {
            int i = scenes.FindIndex(s => s.name == name);
            // An unknown scene name throws here. Unity's SceneManager.LoadScene logs an error and
            // loads nothing.
            if (i < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }
        internal static string SceneName(int i) => i >= 0 && i < scenes.Count ? scenes[i].name : "";
        internal static void RequestLoad(int index)
        {
            // A build index out of range throws here. Unity logs an error for it and keeps the
            // current scene.
            if (index < 0 || index >= scenes.Count) throw new ArgumentException("Scene with build index " + index + " couldn't be loaded");
            nextScene = index;
        }
        static void LoadPending()
        {
            if (nextScene == null) return;
            int index = nextScene.Value;
            nextScene = null;
            foreach (GameObject root in Roots())
                if (root.sceneHandle != KeptHandle) DestroyNow(root);
            sceneIndex = index;
            sceneHandle = ++lastHandle;
            Time.timeSinceLevelLoad = 0;
            Output.WriteLine("scene: " + scenes[index].name);
            deferDepth++;
            try { scenes[index].build(); } finally { deferDepth--; }
            ActivatePending();
        }
        static void ActivatePending()
        {
            List<GameObject> list = objects.Where(pending.Contains).ToList();
            pending.Clear();
            foreach (GameObject go in list)
                if (!go.destroyed && go.transform.parent == null) Activate(go);
        }
        internal static void KeepOnLoad(GameObject root)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) t.gameObject.sceneHandle = KeptHandle;
        }

        // ---- objects ----
        internal static int Adopt(GameObject go)
        {
            if (prefabMode) return 0;
            objects.Add(go);
            if (deferDepth > 0) pending.Add(go);
            return sceneHandle;
        }
        internal static bool IsPending(GameObject go) => pending.Contains(go);
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !pending.Contains(g));
        static IEnumerable<MonoBehaviour> Behaviours() => SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>());
        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.live && mb.gameObject.activeInHierarchy;

        internal static Component UseRectTransform(GameObject go)
        {
            Transform old = go.transform;
            var rt = new RectTransform { m_GameObject = go, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale, m_Parent = old.m_Parent };
            rt.children.AddRange(old.children);
            foreach (Transform c in rt.children) c.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
            go.components[0] = rt;
            return rt;
        }

        /// <summary>Awake and OnEnable down a hierarchy that has just become active.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || go.destroyed) return;
            foreach (Component c in go.components.ToList()) { if (go.destroyed || !go.activeInHierarchy) return; Wake(c); }
            foreach (Transform ch in go.transform.children.ToList())
                if (ch.gameObject.activeSelf) Activate(ch.gameObject);
        }
        internal static void Wake(Component c)
        {
            if (c is AudioSource a && a.playOnAwake && a.enabled && a.clip != null) a.Play();
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Messages.Call(mb, "Awake", null, true); }
            if (mb.enabled && !mb.onEnabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Enable(mb);
        }
        internal static void Enable(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Messages.Call(mb, "Awake", null, true); }
            mb.onEnabled = true;
            Messages.Call(mb, "OnEnable", null, true);
        }
        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Messages.Call(mb, "OnDisable", null, true);
        }
        /// <summary>OnDisable down a hierarchy that has just become inactive; its coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                Disable(mb);
                StopRoutines(mb, c => true);
            }
            foreach (Transform ch in go.transform.children.ToList())
                if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
        }
        internal static void Reparented(GameObject go, bool wasActive)
        {
            if (go.sceneHandle == 0 && go.transform.root.gameObject.sceneHandle != 0) go.sceneHandle = Adopt(go);
            if (!go.live || wasActive == go.activeInHierarchy) return;
            if (wasActive) Deactivate(go); else Activate(go);
        }

        internal static void QueueDestroy(Object obj, float delay = 0) => doomed.Add((obj, Time.time + delay));
        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                DestroyTree(go);
                go.transform.m_Parent?.children.Remove(go.transform);
                go.transform.m_Parent = null;
            }
            else if (obj is Component c && !(c is Transform) && c.gameObject != null)
            {
                if (c is MonoBehaviour mb) Retire(mb);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }
        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Retire(mb);
            foreach (Transform ch in go.transform.children.ToList()) DestroyTree(ch.gameObject);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            objects.Remove(go);
            pending.Remove(go);
        }
        static void Retire(MonoBehaviour mb)
        {
            Disable(mb);
            if (mb.awoken) { mb.awoken = false; Messages.Call(mb, "OnDestroy", null, true); }
            StopRoutines(mb, c => true);
            invokes.RemoveAll(i => ReferenceEquals(i.mb, mb));
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (mb.gameObject == null || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = mb, method = method, startedFrame = frame };
            routines.Add(c);
            c.Step();
            return c;
        }
        internal static void StopRoutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in routines.Where(c => ReferenceEquals(c.owner, mb) && which(c)).ToList())
            {
                c.done = true;
                routines.Remove(c);
            }
        }
        internal static void QueueInvoke(MonoBehaviour mb, string method, float delay) => invokes.Add((mb, method, Time.time + delay));

        // ---- Instantiate ----
        /// <summary>Makes objects that get their messages only once all are made (or with the scene being built).</summary>
        internal static T Deferred<T>(Func<T> make)
        {
            int before = objects.Count;
            deferDepth++;
            T result;
            try { result = make(); } finally { deferDepth--; }
            if (deferDepth == 0) foreach (GameObject g in objects.Skip(before)) pending.Remove(g);
            return result;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        internal static void Advance(float dt)
        {
            // dt is scaled only by timeScale. Unity also caps each frame's deltaTime at
            // Time.maximumDeltaTime, which is a third of a second by default.
            deltaTime = dt * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Output.WriteLine(message);
        public static void LogError(object message) => Engine.Output.WriteLine("error: " + message);
        public static void LogException(Exception e) => Engine.Output.WriteLine("exception: " + e);
    }


    public static class Application
    {
        /// <summary>Beside the current folder, so that dataPath + "/../x" lands in it.</summary>
        public static string dataPath => Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        /// <summary>UNITY_PERSISTENT_DATA_PATH points it elsewhere (tests use a temporary folder).</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") is string p && p != ""
                ? p : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin");
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed here. Unity reports the actual window or display size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int index;
        public string name => Engine.SceneName(index);
        public int buildIndex => index;
    }


    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.RequestLoad(Engine.SceneIndex(name));
        public static void LoadScene(int index) => Engine.RequestLoad(index);
        public static Scene GetActiveScene() => new Scene { index = Engine.sceneIndex };
    }
}
