// Stand-in for UnityEngine (Unity engine): the player loop (non-Unity Player feed), Time and Input, written for this game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        internal static float scaledTime, scaledDelta, fixedTime;
        internal static bool inFixed;
        public static float time { get { return inFixed ? fixedTime : scaledTime; } }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : scaledDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            scaledTime = scaledDelta = fixedTime = unscaledTime = unscaledDeltaTime = 0;
            inFixed = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        static readonly HashSet<string> pending = new HashSet<string>(), down = new HashSet<string>();

        public static void press(string button) { lock (pending) pending.Add(button); }
        /// <summary>
        /// Any name that has not been pressed gives false here, whereas Unity throws an
        /// ArgumentException for a button name that is not set up in its Input Manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }

        internal static void BeginFrame()
        {
            down.Clear();
            lock (pending) { down.UnionWith(pending); pending.Clear(); }
        }
        internal static void EndFrame() { down.Clear(); }
        internal static void Reset() { down.Clear(); lock (pending) pending.Clear(); }
    }

    public static class Player
    {
        internal class Timer { public MonoBehaviour owner; public string method; public float at, repeat; public int frame; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Behaviour> startQueue = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly FrameScheduler frameScheduler = new FrameScheduler();
        static string folder;

        public static TaskScheduler scheduler { get { return frameScheduler; } }
        public static bool quitting { get; internal set; }

        public static string dataFolder
        {
            get
            {
                if (folder == null)
                    folder = Environment.GetEnvironmentVariable("GAME_DATA") is string e && e != "" ? e : Path.Combine(Directory.GetCurrentDirectory(), "data");
                Directory.CreateDirectory(folder);
                return folder;
            }
            set
            {
                folder = value;
                PlayerPrefs.Unload();
            }
        }

        public static void Frame(float dt) { Frame(dt, null); }

        // Runs frames for seconds (at least one); action, if given, runs on the player thread in the first
        // frame before Update, as an input event would (an exception from it is logged).
        public static void Run(float seconds, float dt = 1 / 30f, Action action = null)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / dt - 1e-4));
            for (int i = 0; i < n && !quitting; i++) Frame(dt, i == 0 ? action : null);
        }

        static void Frame(float dt, Action action)
        {
            frameScheduler.Run(() => FrameWork(dt, action));
        }

        // Destroys everything without messages; clears registries, time, input, PlayerPrefs cache.
        public static void Reset()
        {
            foreach (GameObject g in objects.Concat(Resources.Registered().OfType<GameObject>()).ToArray())
                foreach (GameObject s in g.Subtree())
                {
                    s.destroyed = true;
                    foreach (Component c in s.components) c.destroyed = true;
                }
            objects.Clear(); behaviours.Clear(); startQueue.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            frameScheduler.Clear();
            Resources.Reset();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Unload();
            Time.Reset();
            Input.Reset();
            quitting = false;
        }

        // Sends OnApplicationPause(paused) to the scene, as the OS pausing or resuming the app (non-Unity feed).
        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b is MonoBehaviour && b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    MethodInfo m = FindMethod(b.GetType(), message, arg);
                    if (m != null) Invoke(b, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
                }
        }

        static void FrameWork(float dt, Action action)
        {
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            // The frame time is used as given, with no cap, while Unity limits a frame's delta to
            // Time.maximumDeltaTime (a third of a second by default); so one long dt here also
            // runs every FixedUpdate step that fits below, about 50 for dt 1 with fixedDeltaTime
            // 0.02.
            Time.scaledDelta = dt * Time.timeScale;
            Time.scaledTime += Time.scaledDelta;
            Time.frameCount++;
            Input.BeginFrame();
            SceneManagement.SceneManager.LoadPending();
            RunStarts();
            if (action != null)
            {
                try { action(); } catch (Exception e) { Debug.LogException(e); }
                RunStarts();
            }
            while (Time.timeScale > 0 && Time.fixedTime + Time.fixedDeltaTime <= Time.scaledTime + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixed = true;
                try { SendAll("FixedUpdate"); } finally { Time.inFixed = false; }
            }
            SendAll("Update");
            RunInvokes();
            RunCoroutines(false);
            SendAll("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            Input.EndFrame();
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                Behaviour[] list = startQueue.ToArray();
                startQueue.Clear();
                foreach (Behaviour b in list)
                    if (!b.started && b.on && !b.destroyed)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
            }
        }

        static void SendAll(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b.on && b.started && !b.destroyed) Send(b, message);
        }

        static void RunInvokes()
        {
            foreach (Timer t in invokes.ToArray())
            {
                if (t.owner.destroyed) { invokes.Remove(t); continue; }
                if (Time.time < t.at || Time.frameCount <= t.frame || !invokes.Contains(t)) continue;
                if (t.repeat > 0) t.at += t.repeat; else invokes.Remove(t);
                MethodInfo m = FindMethod(t.owner.GetType(), t.method, null);
                if (m == null) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                else Invoke(t.owner, m, null);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                MonoBehaviour o = c.owner;
                if (o.destroyed || !o.gameObject.activeInHierarchy) { o.StopCoroutine(c); continue; }
                if (c.Ready(endOfFrame)) c.Step();
                if (c.done) o.coroutines.Remove(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = destroyQueue.Where(p => p.Value <= Time.time).ToList();
                if (due.Count == 0) break;
                destroyQueue.RemoveAll(p => p.Value <= Time.time);
                foreach (var p in due) Object.DestroyNow(p.Key);
            }
        }

        // Brings b's Awake/OnEnable/OnDisable state in line with its object's activity (Unity's order).
        internal static void UpdateState(Behaviour b)
        {
            GameObject go = b.gameObject;
            if (b.destroyed || go.isAsset) return;
            Func<bool> live = () => go.activeInHierarchy && !go.dying && !b.dying && !b.destroyed;
            if (live() && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool on = live() && b.enabledValue;
            if (on && !b.on)
            {
                b.on = true;
                Send(b, "OnEnable");
                if (!b.started) startQueue.Add(b);
            }
            else if (!on && b.on)
            {
                b.on = false;
                Send(b, "OnDisable");
            }
            if (!live() && b is MonoBehaviour m && m.coroutines.Count > 0) m.StopAllCoroutines();
        }

        internal static void Refresh(GameObject root)
        {
            if (root.isAsset) return;
            foreach (GameObject g in root.Subtree())
                foreach (Component c in g.components.ToArray())
                    if (c is Behaviour b) UpdateState(b);
        }

        // ---- Messages by reflection ----
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        // The most derived method named name, whatever its access, taking no argument or (if arg is given) one that accepts it.
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            bool one = arg != null;
            var key = (type, name, one);
            lock (methods)
                if (methods.TryGetValue(key, out MethodInfo cached) && (cached == null || !one || Accepts(cached, arg))) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && (m.GetParameters().Length == 0 || (one && Accepts(m, arg))))
                    {
                        found = m;
                        if (m.GetParameters().Length == 1) break;
                    }
            lock (methods) methods[key] = found;
            return found;
        }

        static bool Accepts(MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            return ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg));
        }

        internal static void Send(Behaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message, null);
            if (m == null) return;
            object r = Invoke(b, m, null);
            if (message == "Start" && r is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
        }

        // Calls m; an exception is logged and does not stop the caller (Unity behaviour).
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        // Runs queued tasks in FIFO order on one thread, only while a Frame is running.
        sealed class FrameScheduler : TaskScheduler
        {
            readonly List<Task> queue = new List<Task>();
            readonly Thread thread;
            Task last;

            public FrameScheduler()
            {
                thread = new Thread(Loop) { IsBackground = true, Name = "Player" };
                thread.Start();
            }

            sealed class Context : SynchronizationContext
            {
                readonly FrameScheduler s;
                public Context(FrameScheduler s) { this.s = s; }
                public override void Post(SendOrPostCallback d, object state) { new Task(() => d(state)).Start(s); }
                public override void Send(SendOrPostCallback d, object state)
                {
                    if (Thread.CurrentThread == s.thread) d(state); else new Task(() => d(state)).Start(s);
                }
                public override SynchronizationContext CreateCopy() { return this; }
            }

            void Loop()
            {
                SynchronizationContext.SetSynchronizationContext(new Context(this));
                while (true)
                {
                    Task t;
                    lock (queue)
                    {
                        while (last == null || queue.Count == 0) Monitor.Wait(queue);
                        t = queue[0];
                        queue.RemoveAt(0);
                        if (t == last) last = null;
                    }
                    TryExecuteTask(t);
                }
            }

            internal void Run(Action work)
            {
                if (Thread.CurrentThread == thread) { work(); return; }
                var t = new Task(work);
                lock (queue) last = t;
                t.Start(this);
                t.GetAwaiter().GetResult();
            }

            internal void Clear() { lock (queue) queue.Clear(); }

            protected override void QueueTask(Task task)
            {
                lock (queue) { queue.Add(task); Monitor.PulseAll(queue); }
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                if (Thread.CurrentThread != thread) return false;
                if (taskWasPreviouslyQueued) lock (queue) if (!queue.Remove(task)) return false;
                return TryExecuteTask(task);
            }

            protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }
            public override int MaximumConcurrencyLevel { get { return 1; } }
        }
    }
}
