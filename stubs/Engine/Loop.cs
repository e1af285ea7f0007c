// Stand-in for the Unity engine's player loop: script lifecycle called by name, frames, deferred
// destroy, time, input, logging and the application. One call, EngineLoop.RunFrame, runs a frame for the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        /// <summary>Every object of the scene, active or not, in creation order, for the host.</summary>
        public static IReadOnlyList<GameObject> SceneObjects => Objects;
        /// <summary>ScriptableObjects made with CreateInstance, so the host can reach assets by type.</summary>
        public static readonly List<ScriptableObject> Assets = new List<ScriptableObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Clears the scene, time and input, so a new scene can be built.</summary>
        public static void Reset()
        {
            foreach (var go in Objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            foreach (var so in Assets) so.destroyed = true;
            Objects.Clear();
            Assets.Clear();
            destroyQueue.Clear();
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
        }

        /// <summary>Runs one frame: the destroys made between frames, Start, physics, Update, LateUpdate, then the destroys of the frame.</summary>
        public static void RunFrame(float dt)
        {
            ProcessDestroys();
            Time.Advance(dt);
            Input.BeginFrame();
            foreach (var c in LiveComponents())
            {
                if (!c.started && c.awoken && IsRunning(c))
                {
                    c.started = true;
                    Call(c, "Start");
                }
            }
            Physics2D.Simulate(Time.deltaTime);
            var comps = LiveComponents();
            foreach (var c in comps)
            {
                if (c.started && IsRunning(c)) Call(c, "Update");
            }
            foreach (var c in comps)
            {
                if (c.started && IsRunning(c)) Call(c, "LateUpdate");
            }
            ProcessDestroys();
        }

        /// <summary>Sends OnApplicationPause to every active script, as the player does when the app goes to the background.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (var c in LiveComponents()) Call(c, "OnApplicationPause", paused);
        }

        private static List<Component> LiveComponents()
        {
            var list = new List<Component>();
            foreach (var go in Objects.ToArray())
            {
                if (go.activeInHierarchy) list.AddRange(go.components);
            }
            return list;
        }

        private static bool IsRunning(Component c)
            => !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        internal static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            Serialization.FillDefaults(c);
            Call(c, "Awake");
            if (!(c is Behaviour b) || b.enabled) Call(c, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            if (!was && go.activeInHierarchy) Activate(go);
        }

        private static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (!c.awoken) Wake(c);
                else if (c is Behaviour b && b.enabled) Call(c, "OnEnable");
            }
            foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void QueueDestroy(Object obj) => destroyQueue.Add(obj);

        private static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        private static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is Transform t) o = t.gameObject;
            if (o is GameObject go)
            {
                DestroyTree(go);
                go.transform.parentValue?.children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            Objects.Remove(go);
        }

        /// <summary>Calls a message method by name, public or not, as Unity does; an exception is logged and the loop goes on.</summary>
        internal static void Call(Component c, string method, object arg = null)
        {
            var m = Find(c.GetType(), method);
            if (m == null) return;
            var ps = m.GetParameters();
            try
            {
                m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Sends a message to every script on the object, as collisions and triggers do.</summary>
        internal static void SendMessage(GameObject go, string method, object arg)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!c.destroyed) Call(c, method, arg);
            }
        }

        private static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            }
            methods[(type, name)] = m;
            return m;
        }
    }

    public static partial class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            timeScale = 1;
        }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    /// <summary>Mouse and keys as the host feeds them; the down and up states last one frame.</summary>
    public static partial class Input
    {
        private static bool held, wasHeld, down, up;
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>Screen pixels; the host moves the pointer by setting it.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>For the host: holds or releases the left button from the next frame on.</summary>
        public static void SetMouseButton(bool isHeld) => held = isHeld;

        /// <summary>For the host: the key is down during the next frame.</summary>
        public static void PressKey(KeyCode key) => pressed.Add(key);

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        internal static void BeginFrame()
        {
            down = held && !wasHeld;
            up = !held && wasHeld;
            wasHeld = held;
            keysDown = new HashSet<KeyCode>(pressed);
            pressed.Clear();
        }

        internal static void Reset()
        {
            held = wasHeld = down = up = false;
            pressed.Clear();
            keysDown.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static partial class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => LogError(e);
    }

    public static partial class Application
    {
        public static bool isEditor => false;

        /// <summary>Where PlayerPrefs keeps its file; the host may point it elsewhere.</summary>
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ballgame");

        public static string identifier { get; set; } = "com.example.ballgame";

        /// <summary>The game assembly's version, as the build sets it.</summary>
        public static string version =>
            AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Game")?.GetName().Version?.ToString(3) ?? "0.0.0";

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public enum SystemLanguage
    {
        Unknown = 42,
    }
}
