// Stand-in for the Unity engine (not Unity's code): the player loop. Not an engine API: player/ and the
// tests drive the stand-in through this class. It builds the scenes and prefabs that player/ registers,
// sends the lifecycle messages, runs frames, coroutines, Invoke, Destroy and the 2D physics step, and
// holds what a device would report (screen, network, language, key presses).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Every frame advances time by exactly this step, unlike Unity, where the time of a frame
        /// varies with the device's frame rate.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        /// <summary>Where Debug.Log and the SDK stand-ins print.</summary>
        public static TextWriter Output { get; set; } = Console.Out;
        /// <summary>Exceptions that scripts threw; the engine logs them and goes on.</summary>
        public static readonly List<string> Exceptions = new List<string>();

        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage Language = SystemLanguage.English;
        public static int ScreenWidth = 1080, ScreenHeight = 1920;
        public static string ActiveScene { get; private set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        public static IReadOnlyList<GameObject> Objects => objects;

        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<Action> posted = new List<Action>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        private static int building, created;
        private static string pendingScene;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterPrefab(string name, Func<GameObject> build) => prefabs[name] = new GameObject(name, build);

        /// <summary>Unloads the current scene and builds the named one at once (the start of the app).</summary>
        public static void StartScene(string name)
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
                DestroyNow(g);
            ActiveScene = name;
            Build(scenes[name]);
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Frame()
        {
            foreach (Action action in posted.ToList())
            {
                posted.Remove(action);
                action();
            }

            Time.Advance(FrameTime);
            foreach (MonoBehaviour mb in Live())
                if (!mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }

            // Physics is stepped once per frame by the frame's time, unlike Unity, which steps it
            // at a fixed interval, so a frame there can hold several physics steps or none.
            Physics2D.Step(Time.deltaTime);
            foreach (MonoBehaviour mb in Live())
                if (mb.started) Send(mb, "Update");

            // Live skips disabled scripts, so a disabled script's coroutines stand still here and
            // at the end of the frame, unlike Unity, where disabling a script does not pause its
            // coroutines.
            foreach (MonoBehaviour mb in Live())
                foreach (Coroutine c in mb.coroutines.ToList())
                    if (!(c.wait is WaitForEndOfFrame) && (!(c.wait is WaitForSeconds) || Time.time >= c.resumeAt) && mb.coroutines.Contains(c))
                        c.Step();

            foreach (var invoke in invokes.Where(i => Time.time >= i.at).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.target != null) Send(invoke.target, invoke.method);
            }

            foreach (MonoBehaviour mb in Live())
                if (mb.started) Send(mb, "LateUpdate");

            foreach (MonoBehaviour mb in Live())
                foreach (Coroutine c in mb.coroutines.ToList())
                    if (c.wait is WaitForEndOfFrame && mb.coroutines.Contains(c))
                        c.Step();

            foreach (Object o in destroyQueue.ToList())
                if (o != null) DestroyNow(o);
            destroyQueue.Clear();

            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                StartScene(name);
            }
            keysDown.Clear();
        }

        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--) Frame();
        }

        public static void PressKey(KeyCode key) => keysDown.Add(key);

        /// <summary>Runs an action at the start of the next frame, as a native callback reaches the engine.</summary>
        public static void Post(Action action) => posted.Add(action);

        /// <summary>Sends OnApplicationPause to every script of the scene, as the device does.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb != null && mb.awoken && mb.gameObject.activeInHierarchy)
                    Send(mb, "OnApplicationPause", paused);
        }

        internal static Object LoadPrefab(string name) => prefabs.TryGetValue(name, out GameObject prefab) ? prefab : null;

        internal static void RequestScene(string name) => pendingScene = name;

        internal static Object Instantiate(Object original)
        {
            // Only prefabs built through RegisterPrefab can be copied and anything else throws,
            // unlike Unity's Instantiate, which clones any object, scene objects and components
            // included.
            if (!(original is GameObject prefab) || prefab.prefabBuilder == null)
                throw new NotSupportedException("The stand-in instantiates only prefabs that player/ registers.");
            GameObject copy = null;
            Build(() => copy = prefab.prefabBuilder());
            return copy;
        }

        internal static void Register(GameObject g) => objects.Add(g);

        private static void Build(Action build)
        {
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            if (building == 0) RunPending();
        }

        internal static void ComponentAdded(Component component)
        {
            if (!(component is MonoBehaviour mb)) return;
            if (!orders.TryGetValue(mb.GetType(), out int order))
            {
                var attribute = (DefaultExecutionOrder) mb.GetType().GetCustomAttribute(typeof(DefaultExecutionOrder), true);
                orders[mb.GetType()] = order = attribute?.order ?? 0;
            }
            mb.order = order;
            mb.index = created++;
            int at = behaviours.FindLastIndex(b => b.order <= order) + 1;
            behaviours.Insert(at, mb);
            pending.Add(mb);
            if (building == 0) RunPending();
        }

        private static void RunPending()
        {
            var batch = pending.OrderBy(mb => mb.order).ThenBy(mb => mb.index).ToList();
            pending.Clear();
            foreach (MonoBehaviour mb in batch)
                if (mb != null && !mb.awoken && mb.gameObject.activeInHierarchy)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
            foreach (MonoBehaviour mb in batch) SendEnable(mb);
        }

        private static void SendEnable(MonoBehaviour mb)
        {
            if (mb != null && mb.awoken && mb.enabled && !mb.enableSent && mb.gameObject.activeInHierarchy)
            {
                mb.enableSent = true;
                Send(mb, "OnEnable");
            }
        }

        private static void SendDisable(MonoBehaviour mb)
        {
            if (!mb.enableSent) return;
            mb.enableSent = false;
            Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour mb)) return;
            if (mb.enabled) SendEnable(mb);
            else SendDisable(mb);
        }

        internal static void ActivationChanged(GameObject g, List<Transform> activeBefore)
        {
            foreach (Transform t in g.transform.SelfAndDescendants().ToList())
            {
                bool was = activeBefore.Contains(t), now = t.gameObject.activeInHierarchy;
                foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (now && !was)
                    {
                        if (!mb.awoken)
                        {
                            mb.awoken = true;
                            Send(mb, "Awake");
                        }
                        SendEnable(mb);
                    }
                    else if (was && !now)
                    {
                        SendDisable(mb);
                        mb.coroutines.Clear();
                    }
                }
            }
        }

        internal static void Destroy(Object o, bool immediate)
        {
            if (o == null) return;
            if (immediate) DestroyNow(o);
            else destroyQueue.Add(o);
        }

        private static void DestroyNow(Object o)
        {
            if (o is Component component)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
                return;
            }
            var g = (GameObject) o;
            List<Transform> all = g.transform.SelfAndDescendants().ToList();
            foreach (Transform t in all)
                foreach (Component c in t.gameObject.components.ToList())
                    DestroyComponent(c);
            g.transform.Detach();
            foreach (Transform t in all)
            {
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.gameObject.activeInHierarchy) SendDisable(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
                mb.coroutines.Clear();
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        internal static void KeepOnLoad(Object o)
        {
            GameObject g = o is Component c ? c.gameObject : (GameObject) o;
            g.keepOnLoad = true;
        }

        internal static void ScheduleInvoke(MonoBehaviour target, string method, float delay) =>
            invokes.Add((target, method, Time.time + delay));

        /// <summary>Scripts that run this frame: alive, awake, enabled, on active objects, in execution order.</summary>
        private static IEnumerable<MonoBehaviour> Live()
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb != null && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy)
                    yield return mb;
        }

        /// <summary>Calls a message by name on the most derived class that declares it, private ones too.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ReportException(target, message, e.InnerException);
            }
        }

        internal static void ReportException(Component target, string where, Exception e)
        {
            string line = $"{e.GetType().Name} in {target.GetType().Name}.{where}: {e.Message}";
            Exceptions.Add(line + "\n" + e.StackTrace);
            Output.WriteLine(line);
        }
    }
}
