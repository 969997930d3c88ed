// Stand-in for the Unity engine's player loop: the host-facing Engine runs frames (Start, FixedUpdate, Update, coroutines, LateUpdate, destroys, scene switches) and keeps Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: the example and the tests run frames through it.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> assets = new List<Object>();
        static readonly List<CoroutineState> coroutines = new List<CoroutineState>();
        static readonly List<InvokeState> invokes = new List<InvokeState>();
        static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool inFixed;

        /// <summary>Clears every object, coroutine, scene and clock, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var o in objects.Cast<Object>().Concat(components).Concat(assets)) o.destroyed = true;
            assets.Clear();
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            SceneManager.ResetScenes();
            Time.time = Time.unscaledTime = Time.fixedTime = Time.realtimeSinceStartup = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.frameCount = 0;
            Time.deltaTimeValue = Time.unscaledDeltaTime = 0f;
            Input.Clear();
            Physics.Hits.Clear();
            Physics2D.Hits.Clear();
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-5f; t += dt) Step(dt);
        }

        /// <summary>Runs one frame of dt seconds, in the engine's order.</summary>
        public static void Step(float dt = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.realtimeSinceStartup += dt;
            Time.deltaTimeValue = dt * Time.timeScale;
            Time.time += Time.deltaTimeValue;

            foreach (var c in Live()) if (!c.started && c.Runs) { c.started = true; Call(c, "Start"); }

            inFixed = true;
            // This stub places no cap on dt, while Unity clamps a frame's deltaTime to
            // Time.maximumDeltaTime. After one long frame, this loop therefore runs more
            // FixedUpdate steps than Unity would.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (var c in Live()) if (c.started && c.Runs) Call(c, "FixedUpdate");
                Resume(w => w is WaitForFixedUpdate);
            }
            inFixed = false;

            foreach (var c in Live()) if (c.started && c.Runs) Call(c, "Update");
            RunInvokes();
            Resume(w => w == null || w is WaitForSeconds || w is WaitForSecondsRealtime || w is CustomYieldInstruction
                         || w is Coroutine || w is AsyncOperation);
            foreach (var c in Live()) if (c.started && c.Runs) Call(c, "LateUpdate");
            Resume(w => w is WaitForEndOfFrame);

            var due = pendingDestroys.Where(p => p.time <= Time.time).ToList();
            pendingDestroys.RemoveAll(p => p.time <= Time.time);
            foreach (var p in due) DestroyNow(p.obj);
            SceneManager.SwitchPending();
            Input.EndFrame();
        }

        internal static float FrameDelta => inFixed ? Time.fixedDeltaTime : Time.deltaTimeValue;

        static Component[] Live() => components.Where(c => !c.destroyed).ToArray();

        internal static void Register(Object o) { if (o is not GameObject && o is not Component) assets.Add(o); }

        // ---- messages ----

        internal static MethodInfo Find(Type type, string name, object arg = null)
        {
            var key = (type, name + (arg == null ? "" : "/" + arg.GetType().FullName));
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != name) continue;
                    var ps = mi.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType || ps[0].IsOptional : ps[0].ParameterType.IsInstanceOfType(arg))))
                    { m = mi; if (ps.Length == (arg == null ? 0 : 1)) break; }
                }
            return methods[key] = m;
        }

        internal static object Invoke(Component c, MethodInfo m, object arg)
        {
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].IsOptional ? ps[0].DefaultValue : null) };
            try
            {
                var result = m.Invoke(c, args);
                if (result is IEnumerator e && c is MonoBehaviour mb && m.Name != "GetEnumerator") return StartCoroutine(mb, e);
                return result;
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                Debug.LogException(ex.InnerException);
                if (RethrowExceptions) throw ex.InnerException;
                return null;
            }
        }

        /// <summary>When true (the tests), an exception thrown by a script propagates to the host instead of only being logged.</summary>
        public static bool RethrowExceptions;

        /// <summary>Calls an engine message (or any method) by name on the component, as the engine does.</summary>
        public static object Call(Component c, string name, object arg = null)
        {
            var m = Find(c.GetType(), name, arg);
            return m == null ? null : Invoke(c, m, arg);
        }

        static List<Component> deferred;

        /// <summary>Builds objects as a scene file would load them: every component is woken (Awake, OnEnable) after the whole build, in creation order.</summary>
        public static void Build(Action build)
        {
            if (deferred != null) { build(); return; }
            deferred = new List<Component>();
            try { build(); }
            finally
            {
                var list = deferred;
                deferred = null;
                foreach (var c in list) if (!c.destroyed && c.go.activeInHierarchy && !c.awoken) Wake(c);
            }
        }

        internal static void Wake(Component c)
        {
            if (deferred != null && !c.awoken) { if (!deferred.Contains(c)) deferred.Add(c); return; }
            if (c.destroyed) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (!c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) Call(c, "OnEnable");
        }

        internal static void ActiveChanged(GameObject g, bool active)
        {
            var list = new List<Component>();
            Gather(g, list, active);
            foreach (var c in list)
            {
                if (active) Wake(c);
                else
                {
                    coroutines.RemoveAll(s => s.owner == c);
                    if (c.awoken && (!(c is Behaviour b) || b.enabled)) Call(c, "OnDisable");
                }
            }
        }

        static void Gather(GameObject g, List<Component> list, bool active)
        {
            if (!g.activeSelf && active) return;
            list.AddRange(g.components.Where(c => !c.destroyed));
            foreach (var child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf) Gather(child.gameObject, list, active);
        }

        internal static void ScheduleDestroy(Object o, float t) => pendingDestroys.Add((o, Time.time + t));

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = g.activeInHierarchy;
                foreach (var c in g.components.ToArray()) DestroyComponent(c, active);
                g.transform.parentRef?.children.Remove(g.transform);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (o is Transform tr) DestroyNow(tr.gameObject);
            else if (o is Component c)
            {
                DestroyComponent(c, c.go.activeInHierarchy);
                c.go.components.Remove(c);
            }
            else { o.destroyed = true; assets.Remove(o); }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (active && c.awoken && (!(c is Behaviour b) || b.enabled)) Call(c, "OnDisable");
            if (c.awoken) Call(c, "OnDestroy");
            coroutines.RemoveAll(s => s.owner == c);
            invokes.RemoveAll(s => s.owner == c);
            c.destroyed = true;
            components.Remove(c);
        }

        // ---- invokes ----

        class InvokeState { public MonoBehaviour owner; public string name; public float time, repeat; }

        internal static void Invoke(MonoBehaviour owner, string name, float time, float repeat) =>
            invokes.Add(new InvokeState { owner = owner, name = name, time = Time.time + time, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour owner, string name) => invokes.RemoveAll(i => i.owner == owner && (name == null || i.name == name));

        static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.time <= Time.time + 1e-6f).ToArray())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                if (i.owner.isActiveAndEnabled || i.repeat <= 0) Call(i.owner, i.name);
            }
        }

        // ---- coroutines ----

        class CoroutineState
        {
            public MonoBehaviour owner;
            public Coroutine handle;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object waiting;
            public float until;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var state = new CoroutineState { owner = owner, handle = new Coroutine { routine = routine } };
            state.stack.Push(routine);
            coroutines.Add(state);
            Advance(state);
            return state.handle;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine handle, IEnumerator routine)
        {
            foreach (var s in coroutines.Where(s => s.owner == owner && (s.handle == handle || s.handle.routine == routine)).ToArray()) Finish(s);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (var s in coroutines.Where(s => s.owner == owner && (name == null || s.handle.routine.GetType().Name.Contains("<" + name + ">"))).ToArray())
                Finish(s);
        }

        static void Finish(CoroutineState s)
        {
            coroutines.Remove(s);
            s.handle.done = true;
        }

        static void Resume(Func<object, bool> kind)
        {
            foreach (var s in coroutines.ToArray())
            {
                if (!coroutines.Contains(s) || !kind(s.waiting)) continue;
                if (s.owner.destroyed || !s.owner.gameObject.activeInHierarchy) { Finish(s); continue; }
                bool ready = s.waiting switch
                {
                    WaitForSeconds _ => Time.time >= s.until - 1e-5f,
                    WaitForSecondsRealtime _ => Time.realtimeSinceStartup >= s.until - 1e-5f,
                    CustomYieldInstruction c => !c.keepWaiting,
                    Coroutine c => c.done,
                    AsyncOperation a => a.isDone,
                    _ => true
                };
                if (ready) Advance(s);
            }
        }

        static void Advance(CoroutineState s)
        {
            while (s.stack.Count > 0)
            {
                var top = s.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex)
                {
                    Finish(s);
                    Debug.LogException(ex);
                    if (RethrowExceptions) throw;
                    return;
                }
                if (!moved) { s.stack.Pop(); continue; }
                var w = top.Current;
                if (w is IEnumerator nested && !(w is CustomYieldInstruction)) { s.stack.Push(nested); continue; }
                s.waiting = w;
                if (w is WaitForSeconds ws) s.until = Time.time + ws.seconds;
                if (w is WaitForSecondsRealtime wr) s.until = Time.realtimeSinceStartup + wr.waitTime;
                return;
            }
            Finish(s);
        }
    }

    public static class Time
    {
        internal static float deltaTimeValue;
        public static float deltaTime => Engine.FrameDelta;
        /// <summary>
        /// This stub always gives the frame time, even during FixedUpdate, while Unity returns
        /// Time.fixedTime when the value is read inside FixedUpdate.
        /// </summary>
        public static float time { get; internal set; }
        /// <summary>
        /// This stub converts the float time, so the value keeps only float precision, while Unity
        /// holds it in double precision.
        /// </summary>
        public static double timeAsDouble => time;
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// This stub advances the value only by the dt passed to Engine.Step, so it follows
        /// simulated frames, while in Unity it tracks wall-clock time. WaitForSecondsRealtime waits
        /// in this stub therefore also end on simulated time.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        /// <summary>
        /// This stub always gives false because Engine tracks the real-time deadline itself, while
        /// in Unity keepWaiting stays true until the wait time has passed. Code that reads the
        /// value directly therefore sees a different answer here.
        /// </summary>
        public override bool keepWaiting => false;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// This stub jumps straight from 0 to 1, while Unity reports progress in between. In Unity,
        /// a scene load held back by allowSceneActivation also stops at 0.9.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation = true;
        public int priority;
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}
