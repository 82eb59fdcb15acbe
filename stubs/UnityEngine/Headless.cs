// Stand-in for the Unity engine's player loop: runs frames headless (messages, coroutines, timers, destroys) for the host and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Headless
    {
        public static float FrameStep = 1f / 60f;
        public static bool QuitRequested;
        public static readonly List<string> OpenedUrls = new List<string>();
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static bool buildingAsset;
        static List<Action> posted = new List<Action>();

        public static void Post(Action action) { lock (posted) posted.Add(action); }

        /// <summary>Builds a prefab that a scene references: it stays out of the scene, its copies come in.</summary>
        public static T Prefab<T>(Func<T> build)
        {
            bool prev = buildingAsset;
            buildingAsset = true;
            try { return build(); }
            finally { buildingAsset = prev; }
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) RunFrame();
            return condition();
        }

        // The frame runs as a task on a main-thread scheduler, so a continuation the game adds with a
        // bare ContinueWith runs on the next frame of this thread, not on a pool thread beside the loop.
        sealed class MainThread : TaskScheduler
        {
            protected override void QueueTask(Task task) { Post(() => TryExecuteTask(task)); }
            protected override bool TryExecuteTaskInline(Task task, bool queued) { return TryExecuteTask(task); }
            protected override IEnumerable<Task> GetScheduledTasks() { return null; }
        }
        static readonly MainThread mainThread = new MainThread();

        public static void RunFrame()
        {
            var frame = new Task(Frame);
            frame.RunSynchronously(mainThread);
            if (frame.Exception != null) throw frame.Exception.InnerException;
        }

        static void Frame()
        {
            Time.frameCount++;
            Time.udt = FrameStep;
            // Delta time here is always FrameStep times timeScale, not the measured time between
            // frames as in Unity, so two runs with the same inputs step identically.
            Time.dt = FrameStep * Time.timeScale;
            Time.ut += FrameStep;
            Time.t += Time.dt;
            Action[] todo;
            lock (posted) { todo = posted.ToArray(); posted.Clear(); }
            foreach (var a in todo)
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            SceneManager.Tick();
            StartPending();
            Time.inFixed = true;
            // Unity caps deltaTime at Time.maximumDeltaTime, which bounds the fixed steps in one
            // frame; nothing caps Time.dt here, so every fixed step the frame covers runs, e.g. a
            // dt of 0.5 with fixedDeltaTime 0.02 gives 25 FixedUpdate passes.
            while (Time.fixedDeltaTime > 0 && Time.ft + Time.fixedDeltaTime <= Time.t + 1e-7)
            {
                Time.ft += Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics2D.Step();
                Scheduler.Resume(true);
            }
            Time.inFixed = false;
            StartPending();
            Each("Update");
            Scheduler.Resume(false);
            Scheduler.RunTimers();
            Each("LateUpdate");
            Animator.Tick();
            FlushDestroys();
        }

        static void StartPending()
        {
            foreach (var b in behaviours.ToArray())
                if (!b.started && b.live && !b.destroyed) { b.started = true; Messages.Send(b, "Start"); }
        }

        static void Each(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && b.live && !b.destroyed) Messages.Send(b, message);
        }

        internal static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            // A Transform passed here is left alone with no message, whereas Unity refuses to
            // destroy a transform component and logs an error.
            if (o is GameObject g)
            {
                g.hold = true;
                GameObject.Refresh(g);
                Kill(g);
                g.tr.parentTr?.children.Remove(g.tr);
                g.tr.parentTr = null;
            }
            else if (o is Component c && !(c is Transform))
            {
                c.UpdateState(false);
                KillComponent(c);
                c.go?.comps.Remove(c);
            }
            else if (!(o is Transform)) o.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            foreach (var ch in g.tr.children.ToArray()) Kill(ch.go);
            foreach (var c in g.comps.ToArray()) KillComponent(c);
            g.destroyed = true;
            objects.Remove(g);
        }

        static void KillComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Messages.Send(mb, "OnDestroy");
                behaviours.Remove(mb);
                Scheduler.StopAll(mb);
            }
            c.destroyed = true;
        }

        public static void Quit()
        {
            foreach (var b in behaviours.ToArray()) if (!b.destroyed) Messages.Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Pause(bool paused)
        {
            foreach (var b in behaviours.ToArray()) if (!b.destroyed) Messages.Send(b, "OnApplicationPause", paused);
        }

        public static void Reset()
        {
            // OnDestroy handlers may create singletons again; those are destroyed in a further pass.
            for (int pass = 0; pass < 5 && objects.Count > 0; pass++)
                foreach (var g in objects.ToArray()) if (g.tr.parentTr == null) DestroyNow(g);
            objects.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            lock (posted) posted.Clear();
            Scheduler.running.Clear();
            Scheduler.timers.Clear();
            Animator.scheduled.Clear();
            Physics2D.Reset();
            Time.t = Time.ut = Time.ft = Time.levelLoad = 0;
            Time.dt = Time.udt = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Time.frameCount = 0;
            Debug.logger.logEnabled = true;
            Resources.ClearCache();
            SceneManager.ResetState();
            PlayerPrefs.Reload();
            QuitRequested = false;
            OpenedUrls.Clear();
        }
    }

    static class Messages
    {
        static readonly Dictionary<(Type, string), (MethodInfo m, Type p)[]> cache = new Dictionary<(Type, string), (MethodInfo, Type)[]>();

        static (MethodInfo m, Type p)[] Find(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out var found)) return found;
                (MethodInfo m, Type p) m0 = default, m1 = default;
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        var ps = m.GetParameters();
                        if (ps.Length == 0 && m0.m == null) m0 = (m, null);
                        if (ps.Length == 1 && m1.m == null) m1 = (m, ps[0].ParameterType);
                    }
                return cache[(type, name)] = new[] { m0, m1 };
            }
        }

        internal static bool Send(MonoBehaviour target, string name, object arg = null)
        {
            var ms = Find(target.GetType(), name);
            var (m, p) = arg != null ? (ms[1].m != null ? ms[1] : ms[0]) : (ms[0].m != null ? ms[0] : ms[1]);
            if (m == null) return false;
            object[] args = p == null ? null : new[] { arg ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
            try
            {
                if (m.Invoke(target, args) is IEnumerator e && target.go != null && target.go.activeInHierarchy) target.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }
    }
}
