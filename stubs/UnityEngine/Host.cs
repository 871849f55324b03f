// The stand-in's own frame loop (not a Unity API): runs the engine's messages, coroutines and end-of-frame work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's player loop, which here runs only when Frame is called, advancing time
    /// by exactly 1/30 s per call (scaled by Time.timeScale for game time) rather than by measured
    /// real time, so FixedUpdate steps depend only on how many frames were run.
    /// RuntimeInitializeOnLoadMethod methods run at the first Frame or GameObject construction
    /// instead of at player start, BeforeSceneLoad ones first and every other load type after, and
    /// Reset clears the booted flag, so they run again after each reset.
    /// </summary>
    public static class Host
    {
        public const float FrameTime = 1f / 30f;
        public static readonly List<string> Log = new List<string>();
        public static event Action Ticked;
        public static event Action Resetting;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<(Object target, double at)> pendingDestroy = new List<(Object, double)>();
        static readonly HashSet<Object> dying = new HashSet<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static long stamp;
        static bool booted;

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, Ticked, LateUpdate, end of frame, destroys, scene loads.</summary>
        public static void Frame()
        {
            Boot();
            Time.frameCount++;
            Time.timeD += Host.FrameTime * Time.timeScale;
            Time.unscaledTimeD += Host.FrameTime;
            long frameStamp = ++stamp;
            while (pendingStart.Count > 0)
            {
                var starting = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var mb in starting)
                    if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Send(mb, "Start"); }
            }
            while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD)
            {
                Time.fixedTimeD += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Time.inFixedStep = false;
                Resume(++stamp, c => c.wait is WaitForFixedUpdate);
            }
            Broadcast("Update");
            Resume(frameStamp, c => c.Ready);
            try { Ticked?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            Broadcast("LateUpdate");
            Resume(++stamp, c => c.wait is WaitForEndOfFrame);
            DestroyDue();
            SceneManager.EndOfFrame();
            Input.EndOfFrame();
        }
        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }
        public static bool RunUntil(Func<bool> done, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames && !done(); i++) Frame();
            return done();
        }

        /// <summary>Destroys every object and clears time, scenes, input and log, then raises Resetting.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingStart.Clear();
            pendingDestroy.Clear();
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Log.Clear();
            booted = false;
            Resetting?.Invoke();
        }

        /// <summary>A prefab asset: not in the scene and never awoken; Instantiate makes live copies of it.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var go = new GameObject(true) { name = name };
            go.SetTransform(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>Runs the [RuntimeInitializeOnLoadMethod] methods once, before the first object is made.</summary>
        internal static void Boot()
        {
            if (booted) return;
            booted = true;
            string stubs = typeof(Host).Assembly.GetName().Name;
            bool UsesStubs(Assembly a) => a.GetReferencedAssemblies().Any(n => n.Name == stubs);
            var users = AppDomain.CurrentDomain.GetAssemblies().Where(UsesStubs).ToList();
            foreach (var name in users.ToArray().SelectMany(a => a.GetReferencedAssemblies()))
            {
                try
                {
                    var a = Assembly.Load(name);
                    if (!users.Contains(a) && UsesStubs(a)) users.Add(a);
                }
                catch (Exception) { }
            }
            var methods = users.SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(x => x.a != null)
                .OrderBy(x => x.a.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? 0 : 1);
            foreach (var (m, _) in methods)
            {
                try { m.Invoke(null, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        /// <summary>Calls a message method (public or not, declared or inherited) as Unity does; exceptions are logged.</summary>
        internal static void Send(Object target, string message)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, message), out var m))
            {
                for (var t = type; m == null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = m;
            }
            if (m == null) return;
            try
            {
                if (m.Invoke(target, null) is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static void Broadcast(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, message);
        }

        static void Resume(long before, Func<Coroutine, bool> ready)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.stamp < before && ready(c)) c.Step();
        }

        /// <summary>Awake (once), then OnEnable when enabled, for a behaviour whose object is active.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }
        internal static void Enable(MonoBehaviour mb)
        {
            Send(mb, "OnEnable");
            if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
        }

        /// <summary>Runs Awake/OnEnable or OnDisable down the part of the hierarchy whose active state changed.</summary>
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (var t in ActiveTree(go.transform).ToList())
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (nowActive) { Wake(mb); continue; }
                    StopCoroutines(mb);
                    if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                }
        }
        static IEnumerable<Transform> ActiveTree(Transform t)
            => new[] { t }.Concat(t.children.Where(c => c.gameObject.active).SelectMany(ActiveTree));
        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var c in coroutines.ToArray())
                if (c.owner == mb) c.Stop();
        }

        internal static void MakeAsset(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants())
            {
                t.gameObject.asset = true;
                objects.Remove(t.gameObject);
                behaviours.RemoveAll(b => b.gameObject == t.gameObject);
            }
        }

        internal static IEnumerable<Object> Find(Type type)
            => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType);

        internal static void QueueDestroy(Object target, float delay)
            => pendingDestroy.Add((target, delay > 0 ? Time.timeD + delay : double.MinValue));
        static void DestroyDue()
        {
            for (int i = 0; i < pendingDestroy.Count; i++)
                if (pendingDestroy[i].at <= Time.timeD)
                {
                    var target = pendingDestroy[i].target;
                    pendingDestroy.RemoveAt(i--);
                    DestroyNow(target);
                }
        }

        /// <summary>OnDisable and OnDestroy (for awoken behaviours), then the object and its children count as null.</summary>
        internal static void DestroyNow(Object target)
        {
            if (!target || !dying.Add(target)) return;
            try
            {
                if (target is GameObject go)
                {
                    if (go.activeInHierarchy) ActiveChanged(go, false);
                    var tree = go.transform.SelfAndDescendants().ToList();
                    foreach (var t in tree)
                        foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                            if (mb.awoken) Send(mb, "OnDestroy");
                    go.transform.parent?.children.Remove(go.transform);
                    foreach (var t in tree)
                    {
                        objects.Remove(t.gameObject);
                        t.gameObject.destroyed = true;
                        foreach (var c in t.gameObject.components) c.destroyed = true;
                    }
                    behaviours.RemoveAll(b => b.destroyed);
                }
                else if (target is Transform) Debug.LogError("Destroying the transform component is not permitted.");
                else if (target is Component c)
                {
                    if (c is MonoBehaviour mb)
                    {
                        StopCoroutines(mb);
                        if (mb.awoken && mb.isActiveAndEnabled) Send(mb, "OnDisable");
                        if (mb.awoken) Send(mb, "OnDestroy");
                        behaviours.Remove(mb);
                    }
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
                else
                {
                    Send(target, "OnDisable");
                    Send(target, "OnDestroy");
                    target.destroyed = true;
                }
            }
            finally { dying.Remove(target); }
        }
    }
}
