// Stand-in for the Unity engine (UnityEngine): the types and members that the game's scripts and the
// start use, and the engine's part of running scripts (Awake, OnEnable, Start, Update, coroutines,
// frames). Nothing is drawn and no sound is heard; PlayerPrefs are kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in Unity.
        static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b) && (a is null || b is null);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => this == other as Object;
        public override int GetHashCode() => base.GetHashCode();

        // A copy of the object and its children, at the root, at that position and rotation.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be copied here: a Component passed as original gives a
            // NullReferenceException, whereas Unity clones the component's object and returns the
            // matching component.
            GameObject copy = (original as GameObject).Copy(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Wake();
            return (T)(Object)copy;
        }

        public static void Destroy(Object obj)
        {
            // Takes effect at once, so the object reads as null right after this call; Unity waits
            // until the end of the current frame.
            if (obj is GameObject gameObject) gameObject.DestroyTree();
            else if (obj is Component component) { component.destroyed = true; component.gameObject.components.Remove(component); }
        }

        public static void DontDestroyOnLoad(Object target) => (target as GameObject ?? ((Component)target).gameObject).keep = true;
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started;

        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Awake the first time its object is active, OnEnable each time.
        internal void Activate()
        {
            if (!awoken) { awoken = true; Engine.Call(this, "Awake"); }
            if (this is Behaviour behaviour && behaviour.enabled && !destroyed) Engine.Call(this, "OnEnable");
        }

        internal Component Copy()
        {
            var copy = (Component)MemberwiseClone();
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Matches only the names of direct children and follows no slash-separated path, unlike
        /// Unity's Find, which follows paths such as "a/b".
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(child => child.gameObject.name == childName);

        /// <summary>
        /// Positions are stored as they are, not relative to a parent, so moving a parent moves no
        /// child, unlike Unity.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = Add(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = Add(new T());
            // Inside Engine.Build the new component waits for the build to end before Awake,
            // whereas Unity runs Awake at once on an active object.
            if (Engine.building) Engine.pending.Add(component);
            else if (activeInHierarchy) component.Activate();
            return component;
        }

        /// <summary>
        /// Deactivating calls no OnDisable here, which Unity calls on each enabled script; only a
        /// change to active wakes anything.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (!wasActive && activeInHierarchy) Wake();
        }

        T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            return component;
        }

        // Runs Awake and OnEnable on what has just become active; a build wakes its objects when it ends.
        internal void Wake()
        {
            if (Engine.building || !activeInHierarchy) return;
            foreach (Component component in components.ToList()) component.Activate();
            foreach (Transform child in transform.children.ToList()) if (child.gameObject.activeSelf) child.gameObject.Wake();
        }

        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name) { activeSelf = activeSelf };
            copy.transform.SetParent(parent);
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components) if (!(component is Transform)) copy.Add(component.Copy());
            foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform);
            return copy;
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.children.ToList()) child.gameObject.DestroyTree();
            destroyed = true;
            foreach (Component component in components) component.destroyed = true;
            transform.SetParent(null);
            Engine.objects.Remove(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => new Coroutine(this, routine);

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));

        public void StopCoroutine(Coroutine routine) => routine.done = true;

        public void StopAllCoroutines()
        {
            foreach (Coroutine routine in Engine.coroutines) if (ReferenceEquals(routine.owner, this)) routine.done = true;
        }

        public static void print(object message) => Console.WriteLine(message);
    }

    // A coroutine runs up to its first yield at once, then on later frames after Update.
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        float resumeAt;
        int lastFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            Engine.coroutines.Add(this);
            Advance();
        }

        internal void Step()
        {
            if (owner.destroyed) done = true;
            if (!done && lastFrame != Engine.frame && Time.time >= resumeAt) Advance();
        }

        void Advance()
        {
            lastFrame = Engine.frame;
            if (!routine.MoveNext()) done = true;
            // null waits one frame; WaitForSeconds waits scaled time
            else resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // A scene load that reports progress up to 0.9 over a few frames, then loads the scene.
    public class AsyncOperation
    {
        public bool isDone;
        public float progress;
        internal string sceneName;

        internal void Advance()
        {
            if (progress < 0.9f) { progress = Math.Min(progress + 0.3f, 0.9f); return; }
            Engine.loads.Remove(this);
            SceneManagement.SceneManager.LoadScene(sceneName);
            isDone = true;
        }
    }

    // Not part of Unity: the host's handle on the engine, to build a scene and to run a frame.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> pending = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static bool building;
        internal static int frame;

        // What the builder creates wakes when it ends, in the order it was added.
        public static void Build(Action builder)
        {
            building = true;
            try { builder(); }
            finally { building = false; }
            List<Component> created = pending.ToList();
            pending.Clear();
            foreach (Component component in created)
                if (!component.awoken && !component.destroyed && component.gameObject.activeInHierarchy) component.Activate();
        }

        public static void RunFrame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> behaviours = objects.ToList().SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours)
                if (Runs(behaviour) && !behaviour.started) { behaviour.started = true; Call(behaviour, "Start"); }
            foreach (MonoBehaviour behaviour in behaviours) if (Runs(behaviour)) Call(behaviour, "Update");
            foreach (AsyncOperation load in loads.ToList()) load.Advance();
            foreach (Coroutine routine in coroutines.ToList()) routine.Step();
            coroutines.RemoveAll(routine => routine.done);
        }

        static bool Runs(MonoBehaviour behaviour) =>
            !behaviour.destroyed && behaviour.enabled && behaviour.awoken && behaviour.gameObject.activeInHierarchy;

        // The scripts' Awake, OnEnable, Start and Update are private: called by name, as Unity does.
        internal static void Call(Component component, string method)
        {
            MethodInfo info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (info != null) ((Action)Delegate.CreateDelegate(typeof(Action), component, info))();
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float time;
        public static float deltaTime;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object value) && value is T saved ? saved : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static void SetString(string key, string value) => values[key] = value;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // The upper bound is left out.
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public class Camera : Behaviour
    {
        public float farClipPlane = 1000f;
    }

    public class AudioClip : Object
    {
    }

    // Plays nothing: it only keeps whether it is playing.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        bool paused;

        /// <summary>
        /// isPlaying stays true until Pause, as no clip ever ends here; in Unity it turns false
        /// when a clip that does not loop finishes.
        /// </summary>
        public void Play() { isPlaying = true; paused = false; }
        public void Pause() { paused = isPlaying; isPlaying = false; }
        public void UnPause() { isPlaying |= paused; paused = false; }
        public void PlayOneShot(AudioClip oneShot) { isPlaying = true; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }
}
