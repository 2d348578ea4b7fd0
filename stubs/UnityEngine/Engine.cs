// Stand-in for Unity's player loop, with time, input, cursor, screen, application and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Stand-in only: runs frames as Unity's player loop does.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Object> s_ToDestroy = new List<Object>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static string s_PendingScene;
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        static List<Component> s_Deferred;
        static float s_FixedTime;

        /// <summary>Runs frames of 1/60 s for the given seconds, kept to real time as a player's are.</summary>
        public static void Run(float seconds)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int frame = 1; frame <= Math.Round(seconds * 60); frame++)
            {
                Step(1f / 60);
                int ahead = (int)(frame * 1000 / 60.0 - clock.ElapsedMilliseconds);
                if (ahead > 0)
                {
                    System.Threading.Thread.Sleep(ahead);
                }
            }
        }

        /// <summary>One frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            Input.NextFrame();
            Time.unscaledTime += dt;
            float delta = dt * Time.timeScale;
            Time.deltaTime = delta;
            Time.time += delta;
            Time.timeSinceLevelLoad += delta;
            foreach (var behaviour in Behaviours().Where(Runnable))
            {
                Start(behaviour);
            }
            for (s_FixedTime += delta; s_FixedTime >= Time.fixedDeltaTime - 1e-5f; s_FixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
                Physics2D.Step();
            }
            Time.deltaTime = delta;
            Send("Update");
            foreach (var coroutine in s_Coroutines.ToList())
            {
                if (!coroutine.m_Owner || !coroutine.Resume())
                {
                    s_Coroutines.Remove(coroutine);
                }
            }
            Send("LateUpdate");
            DestroyPending();
            LoadPendingScene();
        }

        static List<MonoBehaviour> Behaviours() => s_Objects.ToList().SelectMany(o => o.m_Components.OfType<MonoBehaviour>()).ToList();

        static bool Runnable(MonoBehaviour b) => !b.m_Destroyed && b.enabled && b.m_Awoken && b.gameObject.activeInHierarchy;

        static void Send(string message)
        {
            foreach (var behaviour in Behaviours())
            {
                if (Runnable(behaviour))
                {
                    Start(behaviour);
                    Call(behaviour, message);
                }
            }
        }

        static void Start(MonoBehaviour behaviour)
        {
            if (!behaviour.m_Started)
            {
                behaviour.m_Started = true;
                Call(behaviour, "Start");
            }
        }

        /// <summary>Calls a message found by name, private ones too, up the base classes; logs what it throws, as Unity does.</summary>
        internal static void Call(Component target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!s_Messages.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                s_Messages[key] = method;
            }
            try
            {
                method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        /// <summary>Awake once, then OnEnable, when a component becomes active in the hierarchy.</summary>
        internal static void Activate(Component component)
        {
            if (s_Deferred != null)
            {
                s_Deferred.Add(component);
                return;
            }
            if (component is MonoBehaviour behaviour && !behaviour.m_Destroyed)
            {
                if (!behaviour.m_Awoken)
                {
                    behaviour.m_Awoken = true;
                    Call(behaviour, "Awake");
                }
                if (behaviour.enabled)
                {
                    Call(behaviour, "OnEnable");
                }
            }
        }

        static void DestroyPending()
        {
            var pending = s_ToDestroy.ToList();
            s_ToDestroy.Clear();
            foreach (var obj in pending)
            {
                if (obj is GameObject go)
                {
                    go.transform.parent?.m_Children.Remove(go.transform);
                    foreach (var t in go.transform.Hierarchy())
                    {
                        s_Objects.Remove(t.gameObject);
                        t.gameObject.m_Destroyed = true;
                        t.gameObject.m_Components.ForEach(c => c.m_Destroyed = true);
                    }
                }
                else
                {
                    (obj as Component)?.gameObject.m_Components.Remove((Component)obj);
                    obj.m_Destroyed = true;
                }
            }
        }

        static void LoadPendingScene()
        {
            if (s_PendingScene == null)
            {
                return;
            }
            string scene = s_PendingScene;
            s_PendingScene = null;
            s_ToDestroy.AddRange(s_Objects);
            DestroyPending();
            s_Coroutines.Clear();
            Time.timeSinceLevelLoad = 0;
            s_Deferred = new List<Component>();
            SceneManagement.SceneManager.s_Builders[scene]();
            var built = s_Deferred.Distinct().ToList();
            s_Deferred = null;
            foreach (var component in built.Where(c => !c.m_Destroyed && c.gameObject.activeInHierarchy))
            {
                Activate(component);
            }
        }

        /// <summary>Clones the hierarchy: new components with their serialized fields, references into it remapped.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            foreach (var t in original.transform.Hierarchy())
            {
                var copy = new GameObject(t.gameObject.name) { tag = t.gameObject.tag, layer = t.gameObject.layer };
                copy.SetActive(t.gameObject.activeSelf);
                map[t.gameObject] = copy;
                map[t] = copy.transform;
                pairs.Add((t, copy.transform));
                foreach (var component in t.gameObject.m_Components.Skip(1))
                {
                    var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                    clone.m_GameObject = copy;
                    clone.name = copy.name;
                    copy.m_Components.Add(clone);
                    map[component] = clone;
                    pairs.Add((component, clone));
                }
            }
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map);
            }
            foreach (var t in original.transform.Hierarchy())
            {
                var copy = (Transform)map[t];
                copy.parent = t == original.transform ? null : (Transform)map[t.parent];
                copy.localPosition = t.localPosition;
                copy.localRotation = t.localRotation;
                copy.localScale = t.localScale;
            }
            var root = (GameObject)map[original];
            root.name = original.name + "(Clone)";
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            ActivateHierarchy(root.transform);
            return root;
        }

        /// <summary>Activates the components of every object under root that is active in the hierarchy.</summary>
        internal static void ActivateHierarchy(Transform root)
        {
            foreach (var component in root.Hierarchy().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.m_Components).ToList())
            {
                Activate(component);
            }
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour) || type == typeof(Transform))
                {
                    continue;
                }
                bool engineType = type.Assembly == typeof(Engine).Assembly;
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = engineType ? !field.IsInitOnly
                        : (field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsNotSerialized;
                    if (serialized)
                    {
                        field.SetValue(to, Remap(field.GetValue(from), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj && map.TryGetValue(obj, out var mapped))
            {
                return mapped;
            }
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
        public static float unscaledTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public static class Input
    {
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly HashSet<string> s_Held = new HashSet<string>();
        static HashSet<string> s_Now = new HashSet<string>();
        static HashSet<string> s_Before = new HashSet<string>();

        /// <summary>Settable by the host (stand-in only).</summary>
        public static Vector3 mousePosition { get; set; }

        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out var value) ? value : 0;
        public static bool GetButton(string buttonName) => s_Now.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => s_Now.Contains(buttonName) && !s_Before.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !s_Now.Contains(buttonName) && s_Before.Contains(buttonName);
        public static bool GetKey(KeyCode key) => GetButton(key.ToString());
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
        public static bool GetMouseButtonDown(int button) => GetButtonDown("mouse" + button);

        /// <summary>Stand-in only: the host sets an axis.</summary>
        public static void SetAxis(string axisName, float value) => s_Axes[axisName] = value;

        /// <summary>Stand-in only: the host holds or lets go a button, a key (its KeyCode name) or "mouse0".</summary>
        public static void SetHeld(string name, bool held)
        {
            if (held)
            {
                s_Held.Add(name);
            }
            else
            {
                s_Held.Remove(name);
            }
        }

        internal static void NextFrame()
        {
            s_Before = s_Now;
            s_Now = new HashSet<string>(s_Held);
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Application
    {
        static string s_DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ArenaShooter");

        /// <summary>Settable (stand-in only); the folder is made when read.</summary>
        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(s_DataPath).FullName;
            set => s_DataPath = value;
        }

        /// <summary>Stand-in only: set once Quit has been asked for.</summary>
        public static bool quitRequested { get; set; }

        /// <summary>Stand-in only: the last URL OpenURL was given.</summary>
        public static string lastOpenedURL { get; private set; }

        public static void Quit() => quitRequested = true;

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Console.WriteLine("open URL " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class AsyncOperation
    {
        internal Func<bool> m_IsDone;

        public bool isDone => m_IsDone();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();

        /// <summary>Stand-in only: the host registers the code that builds a scene.</summary>
        public static void Register(string sceneName, Action builder) => s_Builders[sceneName] = builder;

        /// <summary>Loads the scene at the end of the frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!s_Builders.ContainsKey(sceneName))
            {
                Console.Error.WriteLine("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            Engine.s_PendingScene = sceneName;
            return new AsyncOperation { m_IsDone = () => Engine.s_PendingScene != sceneName };
        }
    }
}
