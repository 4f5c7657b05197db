// Stand-in for the Unity engine (UnityEngine): the player loop (EngineHost, the host program's entry points),
// messages found by reflection (Awake, Start, Update, FixedUpdate, LateUpdate, OnTrigger*2D) and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>Entry points of the engine stand-in for the host program (what Unity's player loop does).</summary>
    public static class EngineHost
    {
        public static string ResourcesPath { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        static string _prefsPath = Environment.GetEnvironmentVariable("WIZARD_SWIPE_PREFS") is string env && env != ""
            ? env
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WizardSwipe", "PlayerPrefs.txt");
        /// <summary>The PlayerPrefs file; setting it makes PlayerPrefs (re)load from that file.</summary>
        public static string PlayerPrefsPath { get => _prefsPath; set { _prefsPath = value; PlayerPrefs.Reload(); } }

        public static void SetScreen(int width, int height, float dpi)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.dpi = dpi;
            Screen.safeArea = new Rect(0, 0, width, height);
        }

        public static void SetMouse(Vector2 screenPosition, bool leftButtonDown) => Input.SetMouse(screenPosition, leftButtonDown);
        public static void PressKey(KeyCode key) => Input.PendingKeys.Add(key);

        /// <summary>One whole frame: input, fixed steps (FixedUpdate, physics), Start, Update, coroutines, LateUpdate, destruction.</summary>
        public static void RunFrame(float deltaTime)
        {
            Engine.Frame++;
            Input.BeginFrame();
            Time.Advance(deltaTime);
            AudioSource.Advance(deltaTime);

            Engine.FixedAccumulator += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            // This stub has no limit on a long frame: it runs every fixed step the deltaTime has
            // built up. Unity first caps deltaTime at Time.maximumDeltaTime, a third of a second
            // by default.
            while (Time.timeScale > 0 && Engine.FixedAccumulator >= Time.fixedDeltaTime)
            {
                Engine.FixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime; // as in Unity, deltaTime inside FixedUpdate is the fixed step
                Engine.RunStarts();
                Engine.Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;

            Engine.RunStarts();
            Engine.Broadcast("Update");
            Engine.RunCoroutines();
            Engine.Broadcast("LateUpdate");
            Engine.DestroyPending();
        }

        public static bool QuitRequested { get; internal set; }

        /// <summary>For tests: destroys every scene object at once and forgets the engine's state; PlayerPrefs are kept.</summary>
        public static void Reset()
        {
            foreach (var go in Engine.Objects.ToArray()) Engine.DestroyNow(go);
            Engine.Objects.Clear();
            Engine.Behaviours.Clear();
            Engine.Coroutines.Clear();
            Engine.PendingDestroy.Clear();
            Engine.FixedAccumulator = 0;
            Physics2D.Contacts.Clear();
            Input.Clear();
            Resources.Clear();
            Time.Clear();
            QuitRequested = false;
            Purchasing.TestStore.approveNext = false;
            Advertisements.Advertisement.isInitialized = false;
        }
    }

    // The engine's state and the message loop.
    internal static class Engine
    {
        internal static int Frame;
        internal static float FixedAccumulator;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();

        // A behaviour that gets Start, Update, triggers...: alive, enabled, on an active scene object.
        internal static bool Runs(MonoBehaviour b) =>
            !b._destroyed && b.enabled && b.gameObject.activeInHierarchy && b.gameObject.InScene;

        internal static void Awake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            Behaviours.Add(b);
            Send(b, "Awake");
        }

        /// <summary>Awake for the behaviours of an object that became active (and its active descendants).</summary>
        internal static void AwakeTree(GameObject go)
        {
            if (!go.InScene) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b && !b._destroyed && go._active) Awake(b);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject._active) AwakeTree(child.gameObject);
        }

        internal static void RunStarts()
        {
            foreach (var b in Behaviours.ToArray())
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
        }

        /// <summary>Sends a message to every started running behaviour (FixedUpdate, Update, LateUpdate).</summary>
        internal static void Broadcast(string message)
        {
            foreach (var b in Behaviours.ToArray())
                if (b.started && Runs(b)) Send(b, message);
        }

        internal static void RunCoroutines()
        {
            foreach (var co in Coroutines.ToArray())
            {
                if (co.owner._destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true; // Unity stops them with their object
                else if (!co.done && co.Ready) co.Step();
            }
            Coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Calls the named method (private too, declared in the class or its bases) if the behaviour has it.</summary>
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var method = FindMethod(b.GetType(), message, args.Length);
            if (method == null) return;
            try
            {
                if (method.Invoke(b, args) is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException is PrefabFileException) ExceptionDispatchInfo.Throw(e.InnerException);
                LogException(e.InnerException, b, message);
            }
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (Methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            return Methods[(type, name)] = found;
        }

        // As Unity does, an exception in a message is logged (on standard error) and the loop goes on;
        // a prefabs.txt mistake is thrown on to the host instead.
        internal static void LogException(Exception e, MonoBehaviour b, string message) =>
            Console.Error.WriteLine("Exception in " + b.GetType().Name + "." + message + ": " + e);

        internal static void DestroyPending()
        {
            while (PendingDestroy.Count > 0)
            {
                var batch = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
            Objects.RemoveAll(o => o._destroyed);
            Behaviours.RemoveAll(b => b._destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                go.transform._parent?.children.Remove(go.transform);
                go.transform._parent = null;
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                c._destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go._destroyed = true;
            foreach (var c in go.components) c._destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This value is fixed at 0.02 and read-only in this stub, whereas Unity lets scripts set
        /// Time.fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Clear()
        {
            time = deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
        }
    }
}
