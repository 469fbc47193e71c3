// Stand-in for Unity's player loop: the host (the example and the tests) runs frames through StandIn.Host.
// Messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines,
// Invoke/InvokeRepeating, deferred Destroy, Time and Debug follow Unity's documented behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Host
    {
        internal class InvokeEntry { public string method; public float due; public float rate; public int lastFrame = -1; }
        class PendingDestroy { public Object obj; public float due; }

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<UnityEngine.Coroutine> running = new List<UnityEngine.Coroutine>();
        static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
        static float fixedAccumulator;
        static bool loading = true;

        /// <summary>Errors that scripts threw (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Sent by Reset so that the other stand-ins clear their state.</summary>
        public static event Action OnReset;
        /// <summary>Each fixed step, after FixedUpdate (physics).</summary>
        public static event Action<float> OnFixedStep;
        /// <summary>Each frame, after Update (navigation).</summary>
        public static event Action<float> OnAfterUpdate;
        /// <summary>Each frame, at its end (network serialization).</summary>
        public static event Action OnFrameEnd;
        /// <summary>Called after a scene load cleared the objects: the host builds the new scene here.</summary>
        public static Action<int, string> SceneBuilder;

        /// <summary>Clears (destroys) the scene, time and every stand-in's state; objects built next load as a scene on the first frame.</summary>
        public static void Reset()
        {
            // The old scene's objects are gone, as after a scene load: statics that still point at them compare equal to null.
            foreach (GameObject r in roots) MarkDestroyed(r.transform);
            roots.Clear(); behaviours.Clear(); running.Clear(); pendingDestroys.Clear(); Errors.Clear();
            Time.time = 0f; Time.deltaTime = 0f; Time.frameCount = 0; Time.timeScale = 1f; Time.levelLoadTime = 0f;
            fixedAccumulator = 0f;
            loading = true;
            OnReset?.Invoke();
        }

        /// <summary>Makes an object kept out of the scene (a prefab); build its children under it before adding components.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.isPrefabRoot = true;
            roots.Remove(go);
            return go;
        }

        public static void Frames(int count, float dt = 0.02f) { for (int i = 0; i < count; i++) Frame(dt); }
        /// <summary>Runs frames of length dt until the given number of seconds has passed.</summary>
        public static void RunFor(float seconds, float dt = 0.02f)
        {
            int n = Mathf.CeilToInt(seconds / dt - 0.0001f);
            Frames(n, dt);
        }

        public static void Frame(float dt = 0.02f)
        {
            Time.frameCount++;
            if (loading) FinishLoad();
            float scaled = dt * Time.timeScale;
            Time.time += scaled;
            Time.unscaledTime += dt;
            Time.unscaledDeltaTime = dt;
            RunStarts();

            fixedAccumulator += scaled;
            int steps = 0;
            // The loop stops at 1000 fixed steps per frame. Unity instead caps how far one frame
            // can advance time with Time.maximumDeltaTime, which this stub's Time doesn't have.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && steps < 1000)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                steps++;
                // Only deltaTime switches to the fixed step here. Time.time keeps the frame's
                // value, which was already advanced above, whereas Unity returns Time.fixedTime
                // when Time.time is read inside FixedUpdate.
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Snapshot()) if (Runs(mb)) Messages.Call(mb, "FixedUpdate", null, false);
                OnFixedStep?.Invoke(Time.fixedDeltaTime);
                ResumeCoroutines(c => c.waitingFor is WaitForFixedUpdate);
            }

            Time.deltaTime = scaled;
            foreach (MonoBehaviour mb in Snapshot()) if (Runs(mb)) Messages.Call(mb, "Update", null, false);
            OnAfterUpdate?.Invoke(scaled);
            RunInvokes();
            ResumeCoroutines(c =>
                c.waitingFor == null && c.resumeAt <= Time.frameCount
                || c.waitingFor is WaitForSeconds && c.resumeAt <= Time.time + 1e-5f
                || c.waitingFor is UnityEngine.Coroutine other && other.done
                || c.waitingFor is CustomYieldInstruction);
            foreach (MonoBehaviour mb in Snapshot()) if (Runs(mb)) Messages.Call(mb, "LateUpdate", null, false);
            // Unity destroys after the Update loop and before rendering; WaitForEndOfFrame resumes after rendering.
            RunDestroys();
            ResumeCoroutines(c => c.waitingFor is WaitForEndOfFrame);
            OnFrameEnd?.Invoke();
            RunDestroys();
            UnityEngine.SceneManagement.SceneManager.RunPendingLoad();
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.started && mb.enabled && mb.gameObject.Live; }
        static List<MonoBehaviour> Snapshot() { return new List<MonoBehaviour>(behaviours); }

        static void FinishLoad()
        {
            loading = false;
            foreach (GameObject root in roots.ToArray()) if (root.Live) Activated(root);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var todo = behaviours.Where(mb => !mb.started && !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.Live).ToList();
                if (todo.Count == 0) return;
                foreach (MonoBehaviour mb in todo)
                {
                    if (mb.started || mb.destroyed || !mb.enabled || !mb.gameObject.Live) continue;
                    mb.started = true;
                    if (Messages.Call(mb, "Start", null, false) is IEnumerator e) StartCoroutine(mb, e, "Start");
                }
            }
        }

        // ---- scene registry ----
        internal static void RegisterRoot(GameObject go) { if (!go.isPrefabRoot && !roots.Contains(go)) roots.Add(go); }
        internal static void UnregisterRoot(GameObject go) { roots.Remove(go); }
        internal static IEnumerable<GameObject> SceneRoots() { return roots.Where(r => !r.destroyed).ToList(); }
        /// <summary>Every object of the running scene, in hierarchy order.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject r in roots.ToArray()) Walk(r.transform, list);
            return list;
        }
        static void Walk(Transform t, List<GameObject> list)
        {
            if (t.gameObject.destroyed) return;
            list.Add(t.gameObject);
            foreach (Transform c in t.childList.ToArray()) Walk(c, list);
        }

        /// <summary>Clears the scene's objects (a scene load); objects marked DontDestroyOnLoad stay.</summary>
        internal static void ClearScene()
        {
            foreach (GameObject r in roots.ToArray()) if (!r.keepOnLoad) DestroyNow(r);
            Time.levelLoadTime = Time.time;
            loading = true;
        }

        // ---- lifecycle ----
        internal static void Activated(GameObject go) { Activated(go, null); }
        internal static void Activated(GameObject go, Component only)
        {
            if (only != null)
            {
                if (only is MonoBehaviour single) { Track(single); if (!loading) Wake(single); }
                return;
            }
            var list = new List<MonoBehaviour>();
            CollectLive(go.transform, list);
            foreach (MonoBehaviour mb in list) Track(mb);
            if (loading) return;
            foreach (MonoBehaviour mb in list) Wake(mb);
        }
        static void CollectLive(Transform t, List<MonoBehaviour> list)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (Component c in t.gameObject.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            foreach (Transform ch in t.childList.ToArray()) CollectLive(ch, list);
        }
        static void Track(MonoBehaviour mb) { if (!behaviours.Contains(mb)) behaviours.Add(mb); }
        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.Live) return;
            if (!mb.awoken) { mb.awoken = true; Messages.Call(mb, "Awake", null, false); }
            if (mb.destroyed || !mb.gameObject.Live) return;
            if (mb.enabled && !mb.enableCalled) { mb.enableCalled = true; Messages.Call(mb, "OnEnable", null, false); }
        }

        internal static void Deactivated(GameObject go)
        {
            var list = new List<MonoBehaviour>();
            CollectAll(go.transform, list);
            foreach (MonoBehaviour mb in list)
            {
                foreach (UnityEngine.Coroutine c in mb.coroutines.ToArray()) StopCoroutine(mb, c);
                if (mb.enableCalled) { mb.enableCalled = false; Messages.Call(mb, "OnDisable", null, false); }
            }
        }
        static void CollectAll(Transform t, List<MonoBehaviour> list)
        {
            foreach (Component c in t.gameObject.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            foreach (Transform ch in t.childList.ToArray()) CollectAll(ch, list);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (loading) return;
            if (mb.enabled) Wake(mb);
            else if (mb.enableCalled) { mb.enableCalled = false; Messages.Call(mb, "OnDisable", null, false); }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (pendingDestroys.Any(p => ReferenceEquals(p.obj, obj) && p.due <= Time.time + t)) return;
            pendingDestroys.Add(new PendingDestroy { obj = obj, due = Time.time + Mathf.Max(0f, t) });
            obj.destroyPending = true;
        }
        static void RunDestroys()
        {
            var due = pendingDestroys.Where(p => p.due <= Time.time + 1e-5f).ToList();
            foreach (PendingDestroy p in due) { pendingDestroys.Remove(p); if (!p.obj.destroyed) DestroyNow(p.obj); }
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                bool wasLive = go.Live;
                var list = new List<MonoBehaviour>();
                CollectAll(go.transform, list);
                foreach (MonoBehaviour mb in list)
                {
                    foreach (UnityEngine.Coroutine c in mb.coroutines.ToArray()) StopCoroutine(mb, c);
                    mb.invokes.Clear();
                    if (wasLive && mb.enableCalled) { mb.enableCalled = false; Messages.Call(mb, "OnDisable", null, false); }
                }
                foreach (MonoBehaviour mb in list) if (mb.awoken) Messages.Call(mb, "OnDestroy", null, false);
                Transform t = go.transform;
                if (t.parentInternal != null) t.parentInternal.childList.Remove(t);
                else roots.Remove(go);
                MarkDestroyed(t);
                behaviours.RemoveAll(b => b.destroyed);
            }
            else if (obj is Component c)
            {
                GameObject owner = c.gameObject;
                if (c is MonoBehaviour mb)
                {
                    foreach (UnityEngine.Coroutine co in mb.coroutines.ToArray()) StopCoroutine(mb, co);
                    mb.invokes.Clear();
                    if (mb.enableCalled) { mb.enableCalled = false; Messages.Call(mb, "OnDisable", null, false); }
                    if (mb.awoken) Messages.Call(mb, "OnDestroy", null, false);
                    behaviours.Remove(mb);
                }
                owner.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }
        static void MarkDestroyed(Transform t)
        {
            foreach (Transform ch in t.childList) MarkDestroyed(ch);
            foreach (Component c in t.gameObject.components) c.destroyed = true;
            t.gameObject.destroyed = true;
        }

        // ---- coroutines ----
        internal static UnityEngine.Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (mb.destroyed || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new UnityEngine.Coroutine(mb, routine, methodName);
            mb.coroutines.Add(co);
            running.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutine(MonoBehaviour mb, UnityEngine.Coroutine co)
        {
            co.done = true;
            mb.coroutines.Remove(co);
            running.Remove(co);
        }
        static void ResumeCoroutines(Func<UnityEngine.Coroutine, bool> ready)
        {
            foreach (UnityEngine.Coroutine co in running.ToArray())
            {
                if (co.done || !running.Contains(co)) continue;
                if (ready(co)) Advance(co);
            }
        }
        static void Advance(UnityEngine.Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    if (top is CustomYieldInstruction) { co.waitingFor = null; continue; }
                    continue;
                }
                if (top is CustomYieldInstruction) { co.waitingFor = top; return; }
                object y = top.Current;
                if (y is CustomYieldInstruction cy)
                {
                    if (!cy.keepWaiting) { co.waitingFor = null; continue; }
                    co.stack.Push(cy); co.waitingFor = cy; return;
                }
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) { co.waitingFor = w; co.resumeAt = Time.time + w.seconds; return; }
                if (y is UnityEngine.Coroutine other) { co.waitingFor = other; if (other.done) { co.waitingFor = null; continue; } return; }
                if (y is WaitForEndOfFrame || y is WaitForFixedUpdate) { co.waitingFor = y; return; }
                co.waitingFor = null;
                co.resumeAt = Time.frameCount + 1;
                return;
            }
        }
        static void Finish(UnityEngine.Coroutine co)
        {
            co.done = true;
            running.Remove(co);
            co.owner.coroutines.Remove(co);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            mb.invokes.Add(new InvokeEntry { method = method, due = Time.time + time, rate = rate });
            Track(mb);
        }
        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in Snapshot())
            {
                if (mb.destroyed || mb.invokes.Count == 0 || !mb.gameObject.inScene) continue;
                foreach (InvokeEntry e in mb.invokes.ToArray())
                {
                    if (!mb.invokes.Contains(e) || e.due > Time.time + 1e-5f || e.lastFrame == Time.frameCount) continue;
                    e.lastFrame = Time.frameCount;
                    // A repeat rate of 0 (or Invoke's -1) calls the method once, as Unity does.
                    if (e.rate <= 0f) mb.invokes.Remove(e);
                    else e.due += e.rate;
                    Messages.Call(mb, e.method, null, true);
                }
            }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Errors.Add(e);
            Debug.LogException(e);
        }
    }

    /// <summary>Calls script methods by name, whatever their access, as Unity's messages do.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1));
            found = list.ToArray();
            cache[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the method; returns its result. Exceptions are reported, as Unity logs them.</summary>
        public static object Call(object target, string name, object arg, bool warnMissing)
        {
            MethodInfo[] ms = Find(target.GetType(), name);
            // A method that isn't found returns null with no log, and warnMissing is never read.
            // Unity's Invoke logs an error when it can't find the named method.
            if (ms.Length == 0) return null;
            MethodInfo m = arg != null ? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                                        ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0)
                                      : ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? ms[0];
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            try { return m.Invoke(target, args); }
            catch (Exception e) { Host.Report(e); return null; }
        }
    }
}

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        internal static float levelLoadTime;
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
    }

    public static class Debug
    {
        /// <summary>Set by the host to see the log; off by default.</summary>
        public static bool Echo;
        public static readonly List<string> Lines = new List<string>();
        /// <summary>
        /// Messages are kept in Lines with their kind as a prefix. They go to standard error only
        /// when Echo is set, whereas Unity writes them to its Console and log file.
        /// </summary>
        static void Write(string kind, object message)
        {
            string s = kind + (message == null ? "Null" : message.ToString());
            Lines.Add(s);
            if (Lines.Count > 2000) Lines.RemoveAt(0);
            if (Echo) Console.Error.WriteLine(s);
        }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("warning: ", message); }
        public static void LogError(object message) { Write("error: ", message); }
        public static void LogException(Exception e) { Write("exception: ", e); }
        /// <summary>
        /// This stub draws nothing, whereas Unity draws the ray as a line in the Scene view for the
        /// given duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        /// <summary>
        /// This stub does nothing, whereas Unity pauses the Editor.
        /// </summary>
        public static void Break() { }
    }
}
