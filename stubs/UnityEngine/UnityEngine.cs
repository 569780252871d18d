// A stand-in for the Unity engine, not Unity: only the members that the game's scripts and the start
// in example/ call, each doing its work in plain C#, and Engine.Step, the host's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class Shader { }
    public class Rigidbody : Component { }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t,
                from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();
        public static int Range(int min, int max) => source.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }

    /// <summary>Answers from the keys held in the current frame: d/a, w/s and j for Jump.</summary>
    public static class Input
    {
        internal static string keys = "";
        /// <summary>
        /// Keys give -1, 0 or 1 at once in this stub, unlike Unity, where keyboard axes ramp
        /// smoothly towards those values.
        /// </summary>
        public static float GetAxis(string axis) => axis == "Horizontal" ? Axis('d', 'a') : Axis('w', 's');
        static float Axis(char plus, char minus) => (keys.Contains(plus) ? 1 : 0) - (keys.Contains(minus) ? 1 : 0);
        /// <summary>
        /// True in every frame that j is held in this stub, unlike Unity, which is true only in the
        /// frame the button goes down.
        /// </summary>
        public static bool GetButtonDown(string button) => button == "Jump" && keys.Contains('j');
    }

    public class GameObject
    {
        public string name;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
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

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Searches inactive children too in this stub, unlike Unity, which by default skips
        /// inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }
    }

    public class Behaviour : Component { public bool enabled = true; }
    public class MonoBehaviour : Behaviour { internal bool started; }
    public class Light : Behaviour { public float intensity; }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; Console.WriteLine(gameObject.name + ": Play"); }
    }

    public class Collider : Component { public bool isTrigger; }
    public class SphereCollider : Collider { public float radius = 0.5f; }

    public class CharacterController : Collider
    {
        /// <summary>
        /// Moves on X and Z with no gravity or collisions in this stub, unlike Unity, where
        /// SimpleMove applies gravity.
        /// </summary>
        public void SimpleMove(Vector3 speed) =>
            transform.position = transform.position + new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
    }

    /// <summary>The engine's frame loop: trigger messages, then Start and Update of each active MonoBehaviour.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static HashSet<(SphereCollider area, CharacterController body)> inside = new();

        public static void Step(float deltaTime, string keys)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.keys = keys;
            var active = scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();
            var now = active.OfType<SphereCollider>().Where(a => a.isTrigger)
                .SelectMany(a => active.OfType<CharacterController>().Where(b => Within(a, b)).Select(b => (area: a, body: b))).ToHashSet();
            foreach (var (area, body) in now.Except(inside))
                Send(area, "OnTriggerEnter", body);
            // As in Unity, a collider that is switched off sends no exit.
            foreach (var (area, body) in inside.Except(now).Where(p => p.area.gameObject.activeInHierarchy && p.body.gameObject.activeInHierarchy))
                Send(area, "OnTriggerExit", body);
            inside = now;
            foreach (var behaviour in scene.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour.enabled || !behaviour.gameObject.activeInHierarchy)
                    continue;
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
                Call(behaviour, "Update");
            }
        }

        /// <summary>
        /// Tests only the body's centre against the sphere's circle on X and Z in this stub, unlike
        /// Unity, which tests the overlap of both collider shapes.
        /// </summary>
        static bool Within(SphereCollider area, CharacterController body)
        {
            float dx = area.transform.position.x - body.transform.position.x, dz = area.transform.position.z - body.transform.position.z;
            return dx * dx + dz * dz <= area.radius * area.radius;
        }

        /// <summary>
        /// Messages go only to the trigger's object in this stub, unlike Unity, which also sends
        /// them to the other collider's object.
        /// </summary>
        static void Send(Collider area, string message, Collider other)
        {
            foreach (var behaviour in area.gameObject.components.OfType<MonoBehaviour>().ToList())
                Call(behaviour, message, other);
        }

        static void Call(MonoBehaviour behaviour, string method, params object[] args) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The name of the scene loaded last.</summary>
        public static string loadedScene { get; private set; }

        /// <summary>Writes the scene's name and empties the current scene; this project holds no scenes.</summary>
        public static void LoadScene(string sceneName)
        {
            Console.WriteLine("Loading scene " + sceneName);
            loadedScene = sceneName;
            // Only drops the current objects in this stub, unlike Unity, which puts the named
            // scene's objects in their place.
            Engine.scene.Clear();
            Engine.inside.Clear();
        }
    }
}
