// Stand-in for the Unity engine, which no registry serves: only the members that the game's scripts and the
// example call, and Loop, which does the engine's part one fixed step of 0.02 s at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, this Object has no overloaded ==, so a destroyed object never compares equal
    /// to null.
    /// </summary>
    public class Object
    {
        public string name;

        // Deferred to the end of the step, as the engine does.
        public static void Destroy(Object obj) => Loop.destroying.Add((GameObject)obj);

        public static T FindObjectOfType<T>() => Loop.objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public int layer;
        public Transform transform => GetComponent<Transform>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Loop.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour) Loop.starting.Add(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Calls the named method on each component that has it; Invoke widens a number to the parameter's number type.
        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in components.ToList())
                component.GetType().GetMethod(methodName, Loop.flags)?.Invoke(component, new[] { value });
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// The loop never checks this flag, so a disabled MonoBehaviour still gets its calls,
        /// unlike in Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class Collider2D : Behaviour { }

    public class MonoBehaviour : Behaviour
    {
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Loop.invokes.Add(new Loop.Invoke { behaviour = this, method = methodName, due = Time.time + time, rate = repeatRate });
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public float drag;
        public Vector2 velocity;
        Vector2 force;

        public void AddForce(Vector2 force) => this.force += force;

        // Velocity from the forces, the mass and the drag; position from velocity; no collisions.
        internal void Simulate(float dt)
        {
            // No gravity is applied here, unlike a Unity body with the default gravity scale.
            velocity = (velocity + force * (dt / mass)) * (1 / (1 + drag * dt));
            transform.position += (Vector3)(velocity * dt);
            force = default;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource
    {
        // What the stand-in "played", in order; nothing is heard.
        public static readonly List<AudioClip> played = new List<AudioClip>();

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => played.Add(clip);
    }

    public class TextAreaAttribute : Attribute { }

    public static class Time
    {
        /// <summary>
        /// Always 0.02 here, even in Update, where Unity gives the frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => Loop.steps * deltaTime;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : default;
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? new Vector3(x / magnitude, y / magnitude, z / magnitude) : default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        /// <summary>
        /// Prints only x and y, while Unity's Vector3 prints all three components.
        /// </summary>
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    // The engine's loop: Step runs one fixed step; Clear unloads the scene.
    public static class Loop
    {
        internal const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        internal static int steps;

        internal class Invoke
        {
            public MonoBehaviour behaviour;
            public string method;
            public float due, rate;
        }

        public static void Clear()
        {
            objects.Clear();
            starting.Clear();
            destroying.Clear();
            invokes.Clear();
            AudioSource.played.Clear();
            steps = 0;
        }

        public static void Step()
        {
            foreach (MonoBehaviour behaviour in starting.ToList())
            {
                starting.Remove(behaviour);
                Call(behaviour, "Start");
            }
            foreach (Invoke invoke in invokes.ToList().Where(i => i.due <= Time.time + 1e-4f))
            {
                invoke.due += invoke.rate;
                Call(invoke.behaviour, invoke.method);
            }
            ForEach<MonoBehaviour>(b => Call(b, "FixedUpdate"));
            ForEach<Rigidbody2D>(r => r.Simulate(Time.deltaTime));
            // Update runs once per fixed step here, not once per rendered frame as in Unity.
            ForEach<MonoBehaviour>(b => Call(b, "Update"));
            foreach (GameObject gameObject in destroying.Distinct().ToList())
            {
                objects.Remove(gameObject);
                invokes.RemoveAll(i => i.behaviour.gameObject == gameObject);
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>()) Call(behaviour, "OnDestroy");
            }
            destroying.Clear();
            steps++;
        }

        static void ForEach<T>(Action<T> action)
        {
            foreach (GameObject gameObject in objects.ToList())
                foreach (T component in gameObject.components.OfType<T>().ToList()) action(component);
        }

        static void Call(object target, string method) => target.GetType().GetMethod(method, flags, Type.EmptyTypes)?.Invoke(target, null);
    }
}
