// Stand-in for the Unity engine: the members Program's scripts call, and the host's hooks to build
// scenes and run frames. No physics simulation: bodies do not move; the host sends trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public static void Destroy(Object o)
        {
            // Removes at once, so Find and the frame loop stop seeing the object within the same
            // call; Unity delays destruction until after the current update loop.
            if (o is Component c) c.gameObject.components.Remove(c);
            else GameObject.all.RemoveAll(g => g.transform.Under(((GameObject)o).transform));
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new();
        internal List<Component> components = new();
        public string name, tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);

        public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); all.Add(this); }
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        /// <summary>
        /// Calls the method on each behaviour and stays silent when none has it, where Unity by
        /// default logs an error for a message with no receiver.
        /// </summary>
        public void SendMessage(string method, object value) { foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Call(method, value); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal void Call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    public class Transform : Component
    {
        N.Vector3 localPosition, scale = N.Vector3.One;
        N.Quaternion localRotation = N.Quaternion.Identity;
        public Transform parent { get; private set; }
        public Transform root => parent?.root ?? this;
        N.Matrix4x4 World => N.Matrix4x4.CreateScale(scale) * N.Matrix4x4.CreateFromQuaternion(localRotation)
            * N.Matrix4x4.CreateTranslation(localPosition) * (parent?.World ?? N.Matrix4x4.Identity);
        N.Quaternion ParentRotation => parent?.rotation.q ?? N.Quaternion.Identity;

        public Vector3 position
        {
            get => Vector3.From(World.Translation);
            set { N.Matrix4x4.Invert(parent?.World ?? N.Matrix4x4.Identity, out var inverse); localPosition = N.Vector3.Transform(value.n, inverse); }
        }
        public Quaternion rotation
        {
            get => new(ParentRotation * localRotation);
            // new Quaternion(), all zero, acts as no rotation.
            set => localRotation = N.Quaternion.Inverse(ParentRotation) * (value.q == default ? N.Quaternion.Identity : value.q);
        }
        public Vector3 localScale { get => Vector3.From(scale); set => scale = value.n; }
        public Vector3 lossyScale => Vector3.From(parent == null ? scale : parent.lossyScale.n * scale);
        public Vector3 forward => Vector3.From(rotation.Turn(N.Vector3.UnitZ));

        public void SetParent(Transform p)
        {
            var (worldPosition, worldRotation, size) = (position, rotation, lossyScale);
            (parent, position, rotation) = (p, worldPosition, worldRotation);
            scale = size.n / (p?.lossyScale.n ?? N.Vector3.One);
        }
        public void Rotate(float x, float y, float z) => rotation = new(rotation.q * Quaternion.Euler(new Vector3(x, y, z)).q);
        public void LookAt(Vector3 point)
        {
            var d = point.n - position.n;
            rotation = new(N.Quaternion.CreateFromYawPitchRoll(MathF.Atan2(d.X, d.Z), MathF.Atan2(-d.Y, MathF.Sqrt(d.X * d.X + d.Z * d.Z)), 0));
        }
        internal bool Under(Transform t) => this == t || parent != null && parent.Under(t);
    }

    public class Rigidbody : Component
    {
        public float mass = 1, drag, angularDrag = 0.05f;
        public Vector3 velocity, angularVelocity;
    }

    public class Collider : Component { }

    public class Light : Component { public Color color; }

    public struct Color
    {
        public float r, g, b, a;
        public static Color green => new() { g = 1, a = 1 };
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static bool operator ==(Vector2 a, Vector2 b) => new Vector3(a.x - b.x, a.y - b.y, 0) == default;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => default;
        internal N.Vector3 n => new(x, y, z);
        internal static Vector3 From(N.Vector3 v) => new(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.n + b.n);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.n - b.n);
        public static Vector3 operator -(Vector3 a) => From(-a.n);
        public static Vector3 operator *(Vector3 a, float d) => From(a.n * d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a.n - b.n).LengthSquared() < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        internal N.Quaternion q;
        internal Quaternion(N.Quaternion q) => this.q = q;
        internal N.Vector3 Turn(N.Vector3 v) => N.Vector3.Transform(v, q);
        // Turns z degrees about Z, then x about X, then y about Y.
        public static Quaternion Euler(Vector3 e) => new(N.Quaternion.CreateFromYawPitchRoll(e.y * Radian, e.x * Radian, e.z * Radian));
        // Each in [0, 360), read off the turned axes.
        public Vector3 eulerAngles
        {
            get
            {
                var (f, r, u) = (Turn(N.Vector3.UnitZ), Turn(N.Vector3.UnitX), Turn(N.Vector3.UnitY));
                return new(Degrees(MathF.Atan2(-f.Y, MathF.Sqrt(f.X * f.X + f.Z * f.Z))), Degrees(MathF.Atan2(f.X, f.Z)), Degrees(MathF.Atan2(r.Y, u.Y)));
            }
        }
        const float Radian = MathF.PI / 180;
        static float Degrees(float radians) => (radians / Radian % 360 + 360) % 360;
    }

    public static class Time { public static float time, deltaTime; }

    public enum KeyCode { Escape }

    // The host fills held (GetKey) and down (this frame only), by name: "w", "escape", "mouse 1".
    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly HashSet<string> held = new(), down = new();
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString().ToLower());
        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetMouseButtonDown(int button) => down.Contains("mouse " + button);
    }

    public static class Physics { public static Vector3 gravity = new(0, -9.81f, 0); }

    public static class Cursor { public static bool visible = true; }

    public static class Application
    {
        public static bool quitAsked;
        public static void Quit() => quitAsked = true;

        // One frame on the behaviours of active objects: Start once, FixedUpdate, trigger messages, Update.
        public static void Frame(float step, Action triggers = null)
        {
            (Time.deltaTime, Time.time) = (step, Time.time + step);
            Run(b => { if (!b.started) { b.started = true; b.Call("Start"); } });
            // FixedUpdate runs exactly once per frame and sees Time.deltaTime as the whole frame
            // step, e.g. 0.25 s. Unity runs it at its fixed timestep, as often as fits in the
            // frame, with deltaTime there giving the fixed step.
            Run(b => b.Call("FixedUpdate"));
            triggers?.Invoke();
            Run(b => b.Call("Update"));
            Input.down.Clear();
        }

        static void Run(Action<MonoBehaviour> call)
        {
            foreach (var b in GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                if (GameObject.all.Contains(b.gameObject) && b.gameObject.activeInHierarchy) call(b);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text; }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host's scene builders, by build index.
        public static Action[] scenes;
        /// <summary>
        /// Builds the new scene at once, where Unity completes a LoadScene only on the next frame.
        /// </summary>
        public static void LoadScene(int index) { GameObject.all.Clear(); scenes[index](); }
    }
}
