// Stand-in for the Unity engine (namespace UnityEngine), which is not rebuilt here: only the members that the game's
// scripts call, with the lifecycle as the engine runs it (Awake and OnEnable when an object becomes active, OnDisable
// when it goes inactive, Start before its first frame), plus what a host needs to run them: EngineLoop.RunFrame and
// Resources.Register. There is no clock: a coroutine runs to its end at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        internal virtual bool alive => !destroyed;

        public static implicit operator bool(Object obj) => obj is not null && obj.alive;

        // Clones a prefab (a GameObject kept inactive); the clone is made active, as a prefab's root is.
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be passed here, while Unity also clones a Component; and the
            // clone is always made active, while Unity keeps the original's active state.
            var clone = ((GameObject)(Object)original).Clone(null);
            clone.SetActive(true);
            return (T)(Object)clone;
        }

        /// <summary>
        /// Unity destroys at the end of the frame and calls OnDestroy; here the object is hidden
        /// and marked at once, and a destroyed component stays on its object, where GetComponent
        /// still finds it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            (obj as GameObject)?.SetActive(false);
            obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target) { }

        internal Object Copy() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = Attach(new Transform());
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal override bool alive => !destroyed && (transform.parent == null || transform.parent.gameObject.alive);

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = Attach(new T());
            if (activeInHierarchy) component.Activate(true);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Activate(!was);
        }

        void Activate(bool active)
        {
            foreach (var component in components.ToArray()) component.Activate(active);
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf) child.gameObject.Activate(active);
        }

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name) { activeSelf = false };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.SetParent(parent);
            foreach (var component in components)
                if (!(component is Transform)) copy.Attach((Component)component.Copy());
            foreach (Transform child in transform) child.gameObject.Clone(copy.transform);
            copy.activeSelf = parent != null && activeSelf;
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool alive => !destroyed && gameObject.alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual void Activate(bool active) { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this runs no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        bool awoken, started;

        internal override void Activate(bool active)
        {
            if (active && !awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (!enabled) return;
            Call(active ? "OnEnable" : "OnDisable");
            if (active && !started) EngineLoop.pendingStarts.Add(this);
        }

        internal void RunStart()
        {
            started = true;
            Call("Start");
        }

        // The engine finds a script's messages by name, private or not.
        void Call(string message)
        {
            // A message written as an IEnumerator only returns its iterator here, unrun, while
            // Unity runs it as a coroutine.
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
                if (routine.Current is IEnumerator inner) StartCoroutine(inner);
        }
    }

    // The host's frame: first the pending Start calls, then what the stand-ins queued for this frame.
    public static class EngineLoop
    {
        internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<Action> queued = new List<Action>();

        internal static void NextFrame(Action action) => queued.Add(action);

        public static void RunFrame()
        {
            pendingStarts.RemoveAll(script => !script);
            foreach (var script in pendingStarts.Where(script => script.gameObject.activeInHierarchy).ToArray())
            {
                pendingStarts.Remove(script);
                script.RunStart();
            }
            var now = queued.ToArray();
            queued.Clear();
            foreach (var action in now) action();
        }
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get; private set; }
        public Transform root => parent == null ? this : parent.root;

        /// <summary>
        /// Keeps the local position and runs no lifecycle message, while Unity by default keeps the
        /// world position and runs OnDisable for a child moved under an inactive parent.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>
        /// Matches direct child names only; Unity also accepts a slash-separated path.
        /// </summary>
        public Transform FindChild(string childName) => children.Find(child => child.name == childName);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public override string ToString() => $"({x}, {y}, {z})";
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    // No sound device here: the source keeps what it was told to play.
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public AudioClip clip;

        public void Play() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds) { }
    }

    public class AsyncOperation
    {
        public bool isDone => true;
    }

    // Assets by path, as a build's Resources folders hold them; the host registers them.
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) => assets[path] = asset;

        public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static void SetInt(string key, int value) => ints[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var value) ? value : defaultValue;
        public static void DeleteAll() => ints.Clear();
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, LinuxPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
            : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    }
}
