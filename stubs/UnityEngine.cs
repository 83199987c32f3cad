// Stand-in for the Unity engine, which cannot run here: just the UnityEngine members that the
// game's scripts call, and the frame loop (Engine) that the host drives. Written from the scripts'
// needs, not from Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class HideInInspector : Attribute { }

    public enum KeyCode { Space, Escape }

    public enum ForceMode { Force, VelocityChange }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", x, y, z);
    }

    /// <summary>Kept as Euler angles only, enough for turns about z.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => default;
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Transform parent) => original.Copy(parent, original.name + "(Clone)");

        public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var component = t.gameObject.GetComponent<T>();
                if (component != null) return component;
            }
            return default;
        }

        internal GameObject Copy(Transform parent, string copyName)
        {
            var copy = new GameObject(copyName) { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            foreach (var component in components.Skip(1)) copy.components.Add(component.Copy(copy));
            foreach (var child in transform.children.ToList()) child.gameObject.Copy(copy.transform, child.gameObject.name);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Copy(GameObject owner)
        {
            // MemberwiseClone copies every field as it is, so a copied script still points at the
            // original's objects and children. Unity's Instantiate instead remaps references
            // inside the copied hierarchy to the copies.
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            if (copy is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = false;
            return copy;
        }
    }

    /// <summary>Engine messages (Awake, Start, FixedUpdate, Update, OnCollisionEnter) are found by name.</summary>
    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Adds up the parents' positions only and ignores their rotation and scale, which
            // Unity's Transform applies.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void Rotate(Vector3 angles)
        {
            // Adds the angles to each Euler component and wraps each into 0..360. Unity composes a
            // rotation about the local axes, which gives the same result only for turns about a
            // single axis.
            var e = rotation.eulerAngles + angles;
            rotation.eulerAngles = new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));
        }

        static float Wrap(float angle) => (angle % 360 + 360) % 360;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        // Mass 1, no gravity.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity = velocity + (mode == ForceMode.VelocityChange ? force : force * Engine.FixedDelta);
    }

    public class BoxCollider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class AudioSource : Component
    {
        public float volume = 1;
        public bool isPlaying;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => Engine.inFixedStep ? Engine.FixedDelta : Engine.frameTime;
        public static float fixedTime => Engine.fixedSteps * Engine.FixedDelta;
        public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelLoadTime);
    }

    public static class Input
    {
        public static float horizontal;
        static KeyCode? pressed, down;

        public static void Press(KeyCode key) => pressed = key;

        internal static void NextFrame()
        {
            down = pressed;
            pressed = null;
        }

        /// <summary>
        /// Returns the set value at once. For keys, Unity's GetAxis ramps toward the value by the
        /// axis sensitivity.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : 0;
        /// <summary>
        /// Only one key can be down per frame here, unlike Unity, which tracks each key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => down == key;
    }

    /// <summary>Kept in a plain text file, a key and a value a line.</summary>
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        public static void Open(string path)
        {
            file = path;
            values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static int GetInt(string key) => values.TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static void SetFloat(string key, float value) => values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetInt(string key, int value) => values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void Save() => File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
    }

    public static class Mathf
    {
        public static float Round(float f) => MathF.Round(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble never returns 1, while Unity's Random.value can.
        /// </summary>
        public static float value => (float)random.NextDouble();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool quitting;

        /// <summary>
        /// Only sets the flag that the host loop checks; Unity's Quit ends the player.
        /// </summary>
        public static void Quit() => quitting = true;
    }

    /// <summary>
    /// The host's side: the loaded scene's objects and the frame loop. A frame is 1/50 s of real
    /// time; game time moves by that times Time.timeScale, and a fixed step runs for each 0.02 s of it.
    /// </summary>
    public static class Engine
    {
        public const float FixedDelta = 0.02f;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static double time, levelLoadTime;
        internal static float frameTime;
        internal static int fixedSteps;
        internal static bool inFixedStep;
        static readonly HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Frame()
        {
            Input.NextFrame();
            Send("Start");
            frameTime = 0.02f * Time.timeScale;
            time += frameTime;
            while ((fixedSteps + 1) * (double)FixedDelta <= time + 1e-6)
            {
                fixedSteps++;
                inFixedStep = true;
                foreach (var body in Live<Rigidbody>()) body.transform.position = body.transform.position + body.velocity * FixedDelta;
                Send("FixedUpdate");
                Touch();
                inFixedStep = false;
            }
            Send("Update");
            foreach (var obj in destroyed.ToList()) Remove(obj);
            destroyed.Clear();
            if (SceneManager.pending != null) Load();
        }

        static void Load()
        {
            SceneManager.activeScene = SceneManager.pending;
            SceneManager.pending = null;
            objects.Clear();
            touching.Clear();
            levelLoadTime = time;
            SceneManager.scenes[SceneManager.activeScene]();
            Send("Awake");
        }

        static void Send(string message)
        {
            foreach (var behaviour in Live<MonoBehaviour>())
            {
                if (!behaviour.gameObject.activeInHierarchy) continue;
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
                if (message == "Awake") continue;
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
                if (message != "Start") Call(behaviour, message);
            }
        }

        static void Call(MonoBehaviour behaviour, string message, params object[] args)
        {
            var key = (behaviour.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        // Boxes under one root, or with no Rigidbody on either, do not touch.
        static void Touch()
        {
            var boxes = Live<BoxCollider>();
            var roots = boxes.Select(b => Root(b.transform)).ToList();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (roots[i] == roots[j] || a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null) continue;
                    if (!Overlap(a, b))
                    {
                        touching.Remove((a, b));
                    }
                    else if (touching.Add((a, b)))
                    {
                        Collide(a.gameObject, b.gameObject);
                        Collide(b.gameObject, a.gameObject);
                    }
                }
            }
        }

        static Transform Root(Transform t) => t.parent == null ? t : Root(t.parent);

        /// <summary>
        /// Compares boxes aligned with the world axes and ignores rotation, and a hit only calls
        /// OnCollisionEnter. Unity's colliders turn with their objects, and its physics also pushes
        /// the bodies apart.
        /// </summary>
        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 d = a.transform.position - b.transform.position, reach = (a.size + b.size) * 0.5f;
            return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y && Math.Abs(d.z) < reach.z;
        }

        static void Collide(GameObject self, GameObject other)
        {
            foreach (var behaviour in self.components.OfType<MonoBehaviour>().ToList()) Call(behaviour, "OnCollisionEnter", new Collision { gameObject = other });
        }

        static void Remove(GameObject obj)
        {
            obj.transform.parent = null;
            foreach (var child in obj.transform.children.ToList()) Remove(child.gameObject);
            objects.Remove(obj);
        }
    }
}
