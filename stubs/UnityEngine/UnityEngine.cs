// A plain stand-in for the Unity engine, not Unity: objects, the frame loop, values, UI and scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Object, there is no == overload here, so a reference to a destroyed object
    /// still differs from null; only Find and FindObjectsOfType stop seeing it.
    /// </summary>
    public class Object
    {
        static readonly List<(GameObject obj, float time)> doomed = new();

        public string name;

        /// <summary>
        /// Takes only a GameObject, unlike Unity, which also destroys components; the object leaves
        /// the scene at the end of the frame in which its delay runs out.
        /// </summary>
        public static void Destroy(GameObject obj, float t = 0) => doomed.Add((obj, Time.time + t));

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            // Copies only the object's own components, shallowly and without children, and keeps
            // the original's name; Unity copies the children too and appends "(Clone)".
            foreach (var component in original.components.Skip(1))
                copy.Add((Component)component.MemberwiseClone());
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static T[] FindObjectsOfType<T>() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        internal static void RemoveDestroyed()
        {
            foreach (var d in doomed.FindAll(d => d.time <= Time.time)) GameObject.all.Remove(d.obj);
            doomed.RemoveAll(d => d.time <= Time.time);
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new();
        internal readonly List<Component> components = new();

        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;

        // A prefab is made with inScene false: Instantiate copies it into the scene.
        public GameObject(string name, bool inScene = true)
        {
            this.name = name;
            Add(new Transform());
            if (inScene) all.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal void Send(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    // Holds world positions: a child keeps its place when its parent moves.
    public class Transform : Component
    {
        readonly List<Transform> children = new();

        public Vector3 position;
        public Quaternion rotation;
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void Rotate(float x, float y, float z) => rotation *= Quaternion.Euler(x, y, z);

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    // The frame loop: the host calls Frame once a frame.
    public static class Engine
    {
        static float fixedTime;

        public static void Frame(float seconds)
        {
            SceneManager.Apply();
            Time.deltaTime = Time.fixedDeltaTime;
            for (fixedTime += seconds * Time.timeScale; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Send("FixedUpdate");
                Physics2D.Step();
            }
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Send("Update");
            Send("LateUpdate");
            Object.RemoveDestroyed();
            SceneManager.Apply();
        }

        static void Send(string message)
        {
            foreach (var script in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!script.enabled || !script.gameObject.activeInHierarchy) continue;
                // Awake and OnEnable are never sent, and SetActive sends nothing, unlike Unity,
                // which calls them when a script's object becomes active.
                if (!script.started)
                {
                    script.started = true;
                    script.Send("Start");
                }
                script.Send(message);
            }
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public Vector2 normalized => ((Vector3)this).normalized;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float k) => new(a.x * k, a.y * k);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new(a.x * k, a.y * k, a.z * k);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    }

    // Keeps Euler angles, not a quaternion: composing adds them, exact for turns about one axis.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => default;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            var e = a.eulerAngles + b.eulerAngles;
            return Euler(e.x % 360, e.y % 360, e.z % 360);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color magenta => new Color(1, 0, 1, 1);
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// Fixed at Unity's default of 0.02 s and read-only, unlike Unity, where it can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { Escape }

    // The host sets the axes and the buttons and keys pressed down for the coming frame.
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new();
        public static readonly HashSet<string> buttonsDown = new();
        public static readonly HashSet<KeyCode> keysDown = new();
        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    // There is no renderer.
    public static class Debug
    {
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    // Keeps its values in memory.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new();
        public static int GetInt(string key) => values.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Application
    {
        public static bool quitRequested;
        /// <summary>
        /// Only raises the flag the host's loop checks; nothing closes, unlike a Unity player.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    // There is no audio device: Play lists the source for the host to report.
    public class AudioSource : Behaviour
    {
        public static readonly List<AudioSource> played = new();
        public void Play() => played.Add(this);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Color color;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        /// <summary>
        /// A plain delegate the host invokes, not Unity's click event with AddListener.
        /// </summary>
        public Action onClick;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        // The host registers the scenes in build order.
        public static readonly List<(string name, Action build)> scenes = new();
        static int active, next = -1;

        public static Scene GetActiveScene() => new Scene { buildIndex = active, name = scenes[active].name };
        public static void LoadScene(int sceneBuildIndex) => next = sceneBuildIndex;
        public static void LoadScene(string sceneName) => next = scenes.FindIndex(s => s.name == sceneName);

        // A requested load takes effect at the end of the frame and replaces every object.
        internal static void Apply()
        {
            if (next < 0) return;
            active = next;
            next = -1;
            GameObject.all.Clear();
            scenes[active].build();
        }
    }
}
