// Stand-in for the Unity engine (UnityEngine and its UI Text): not the engine, only the members that the
// game's scripts call, each doing plainly what the scripts rely on. Host.cs runs the loop that sends the messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement { }
namespace UnityEngine.UIElements { }

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null and tests false, as the engine's objects do.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Clones the prefab with its components' field values into the scene; the clone wakes at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = new GameObject(original.name + "(Clone)") { layer = original.layer };
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Where(c => c is not Transform))
            {
                // Components are copied shallowly, and the original's child objects are not
                // copied; Unity copies the whole hierarchy and points references to the original's
                // own parts at the copies.
                Component copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            Host.wake();
            return clone;
        }

        /// <summary>
        /// Queues the object: as in the engine, it is destroyed at the end of the frame, and gets its messages until then.
        /// </summary>
        public static void Destroy(Object o) => Host.doomed.Add(o);

        public static T FindFirstObjectByType<T>() where T : Object => Host.live<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public int layer;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) Host.wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits for the next wake here, whereas Unity calls Awake as soon as a component
            // is added to an active object.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(System.Collections.IEnumerator routine) => Host.start_coroutine(this, routine);
    }

    public class Transform : Component
    {
        // Positions are world positions; the parent only carries the active state down.
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        public Transform parent;

        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        public void Rotate(float x, float y, float z) => rotation = rotation * Quaternion.Euler(x, y, z);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => default;
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        public static Vector3 operator *(float k, Vector3 a) => a * k;
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);

        public static Vector3 Normalize(Vector3 v) => v.magnitude > 1e-5f ? v * (1 / v.magnitude) : zero;

        /// <summary>
        /// A critically damped approach to the target that takes about smooth_time to close most of the gap.
        /// </summary>
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smooth_time)
        {
            float omega = 2 / Math.Max(smooth_time, 1e-4f), step = omega * Time.deltaTime;
            float decay = 1 / (1 + step + 0.48f * step * step + 0.235f * step * step * step);
            Vector3 gap = current - target, pull = (velocity + omega * gap) * Time.deltaTime;
            velocity = (velocity - omega * pull) * decay;
            return target + (gap + pull) * decay;
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
            return new Vector3(r.x, r.y, r.z);
        }

        static Quaternion turn(float ax, float ay, float az, float degrees)
        {
            double half = degrees * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        /// <summary>
        /// Degrees about z, then x, then y.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => turn(0, 1, 0, y) * turn(1, 0, 0, x) * turn(0, 0, 1, z);

        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            from = Vector3.Normalize(from);
            to = Vector3.Normalize(to);
            float dot = from.x * to.x + from.y * to.y + from.z * to.z;
            if (to.magnitude == 0 || from.magnitude == 0) return identity;
            if (dot < -0.99999f) return Math.Abs(from.x) > Math.Abs(from.z) ? turn(0, 0, 1, 180) : turn(1, 0, 0, 180);
            Quaternion q = new Quaternion(from.y * to.z - from.z * to.y, from.z * to.x - from.x * to.z, from.x * to.y - from.y * to.x, 1 + dot);
            float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        public static int Range(int min, int max) => generator.Next(min, max);

        public static float Range(float min, float max) => min + (max - min) * (float)(generator.Next() / (double)(int.MaxValue - 1));
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// This prints the address instead of opening a browser as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[browser] " + url);
    }

    public static class Screen
    {
        public static int width = 1024, height = 768;
        public static bool fullScreen = true;

        /// <summary>
        /// Only the stored values change; no window is resized.
        /// </summary>
        public static void SetResolution(int width, int height, bool full_screen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = full_screen;
        }
    }

    public static class Input
    {
        internal static float horizontal, vertical;
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Any axis name other than Horizontal reads the vertical value, whereas Unity throws for
        /// an axis that is not set up.
        /// </summary>
        public static float GetAxisRaw(string axis) => axis == "Horizontal" ? horizontal : vertical;
    }

    /// <summary>
    /// Orthographic, looking along +z, with a view 10 units high.
    /// </summary>
    public class Camera : Component
    {
        const float view_height = 10;

        /// <summary>
        /// This returns the first active camera found, whereas Unity picks the camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => FindFirstObjectByType<Camera>();

        float units_per_pixel => view_height / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x - Screen.width / 2f) * units_per_pixel, (p.y - Screen.height / 2f) * units_per_pixel, p.z);

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y)), new Vector3(0, 0, 1));

        internal Vector3 world_to_screen(Vector3 p) => new Vector3((p.x - transform.position.x) / units_per_pixel + Screen.width / 2f, (p.y - transform.position.y) / units_per_pixel + Screen.height / 2f);
    }

    public class AudioClip : Object { }

    /// <summary>
    /// The speaker: each clip played prints one line, and none cuts another off.
    /// </summary>
    public class AudioSource : Component
    {
        /// <summary>
        /// This prints a line instead of playing sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"[sound] {clip.name} ({gameObject.name})");
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Component { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        /// <summary>
        /// The extent ignores rotation and any collider offset.
        /// </summary>
        internal Vector3 half => new Vector3(size.x * Math.Abs(transform.localScale.x) / 2, size.y * Math.Abs(transform.localScale.y) / 2);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default" };

        /// <summary>
        /// A layer name takes its number when it is first used.
        /// </summary>
        public static int NameToLayer(string name)
        {
            // An unknown name is added as a new layer with no limit on the count, whereas Unity
            // returns -1 for a layer that is not defined.
            if (!layers.Contains(name)) layers.Add(name);
            return layers.IndexOf(name);
        }

        public static int GetMask(params string[] names) => names.Aggregate(0, (mask, name) => mask | 1 << NameToLayer(name));
    }

    public static class Physics2D
    {
        /// <summary>
        /// Sweeps the box along the direction and returns the first collider on the mask's layers that it meets;
        /// colliders the box starts inside are left out, so a caster's own box never stops it.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            // The angle argument is ignored, so the box is always swept unrotated.
            Vector3 d = Vector3.Normalize(direction);
            RaycastHit2D hit = default;
            float nearest = float.MaxValue;
            foreach (BoxCollider2D box in Host.live<BoxCollider2D>().Where(b => (layerMask & 1 << b.gameObject.layer) != 0))
            {
                Vector3 gap = box.transform.position - origin, reach = box.half + new Vector3(size.x / 2, size.y / 2);
                if (Math.Abs(gap.x) < reach.x && Math.Abs(gap.y) < reach.y) continue;
                float enter = 0, leave = distance;
                if (slab(gap.x, d.x, reach.x, ref enter, ref leave) && slab(gap.y, d.y, reach.y, ref enter, ref leave) && enter < nearest)
                {
                    nearest = enter;
                    hit.collider = box;
                }
            }
            return hit;
        }

        /// <summary>
        /// Narrows [enter, leave] to where a ray moving d per unit is within reach of a slab at gap along one axis.
        /// </summary>
        internal static bool slab(float gap, float d, float reach, ref float enter, ref float leave)
        {
            if (d == 0) return Math.Abs(gap) <= reach;
            float a = (gap - reach) / d, b = (gap + reach) / d;
            enter = Math.Max(enter, Math.Min(a, b));
            leave = Math.Min(leave, Math.Max(a, b));
            return enter <= leave;
        }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            Vector3 d = Vector3.Normalize(ray.direction);
            foreach (BoxCollider box in Host.live<BoxCollider>())
            {
                Vector3 gap = box.transform.position - ray.origin, s = box.transform.localScale;
                float enter = 0, leave = maxDistance;
                if (Physics2D.slab(gap.x, d.x, Math.Abs(box.size.x * s.x) / 2, ref enter, ref leave) && Physics2D.slab(gap.y, d.y, Math.Abs(box.size.y * s.y) / 2, ref enter, ref leave)
                    && Physics2D.slab(gap.z, d.z, Math.Abs(box.size.z * s.z) / 2, ref enter, ref leave))
                {
                    maxDistance = enter;
                    hit.transform = box.transform;
                }
            }
            return hit.transform != null;
        }
    }
}
