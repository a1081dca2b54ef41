// Stand-in for the Unity engine (UnityEngine.dll), which cannot be had here. Plain: only the
// members DeflectGods calls, plus what the host needs to run frames (PlayerLoop.RunFrame).
// Destroy acts at once, GetComponent* also search inactive objects, and nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Every Object adds itself to a static live list when constructed.
    /// Resources.FindObjectsOfTypeAll, FindObjectOfType and PlayerLoop.RunFrame all read that list,
    /// and Destroy takes an object, its components and its child objects out of it. A GameObject
    /// keeps its components in a list whose first entry is the Transform its constructor adds, and
    /// the transform property depends on that index. Instantiate works in two passes: it first
    /// creates the objects and components, then copies fields through a reference map so links
    /// inside the copy point into it.
    /// </summary>
    public enum HideFlags { None = 0, DontSave = 52 }
    public enum Space { World, Self }
    public enum FilterMode { Point, Bilinear }
    public enum ParticleSystemRenderMode { Billboard, Stretch }

#pragma warning disable 660, 661
    public class Object
    {
        internal static readonly List<Object> live = new List<Object>();
        internal bool destroyed;
        public virtual string name { get; set; }
        public HideFlags hideFlags { get; set; }

        public Object() { live.Add(this); }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => (a || b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object o)
        {
            if (!o) return;
            o.destroyed = true;
            live.Remove(o);
            if (o is GameObject go)
            {
                go.transform.SetParent(null);
                foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (Component c in go.components) { c.destroyed = true; live.Remove(c); }
            }
            else if (o is Component c) c.gameObject.components.Remove(c);
        }

        /// <summary>
        /// Returns the first live object of the type even when it is inactive; Unity's
        /// FindObjectOfType skips inactive objects unless asked to include them.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object => Resources.FindObjectsOfTypeAll<T>().FirstOrDefault();

        // Copies the whole hierarchy; references into it point at the copy, other assets are shared.
        public static GameObject Instantiate(GameObject original)
        {
            // The copy keeps the original's name, no Awake is called, and private fields are
            // copied too; Unity adds a (Clone) suffix, calls Awake on an active copy and copies
            // only serialized fields.
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject copy = CloneTree(original, map, pairs);
            foreach ((Component from, Component to) in pairs)
                for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    CopyFields(from, to, t, map);
            return copy;
        }

        static GameObject CloneTree(GameObject from, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var to = new GameObject(from.name) { hideFlags = from.hideFlags, activeSelf = from.activeSelf };
            map[from] = to;
            map[from.transform] = to.transform;
            to.transform.localPosition = from.transform.localPosition;
            to.transform.localRotation = from.transform.localRotation;
            to.transform.localScale = from.transform.localScale;
            foreach (Transform child in from.transform.children)
                CloneTree(child.gameObject, map, pairs).transform.SetParent(to.transform, false);
            foreach (Component c in from.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = to;
                to.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            return to;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                f.SetValue(to, Map(f.GetValue(from), map));
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            if (v is null) return null;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            Type type = v.GetType();
            if (v is Array array)
            {
                var copy = (Array)array.Clone();
                map[v] = copy;
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(array.GetValue(i), map), i);
                return copy;
            }
            if (v is Object || v is string || v is Delegate || type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false)) return v;
            object clone = RuntimeHelpers.GetUninitializedObject(type);
            map[v] = clone;
            for (Type t = type; t != null; t = t.BaseType) CopyFields(v, clone, t, map);
            return clone;
        }
    }
#pragma warning restore 660, 661

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; internal set; } = true;
        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            AddComponent(typeof(Transform));
        }
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag; Unity also runs Awake, OnEnable or OnDisable on the object's scripts
        /// when its active state changes.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            // Awake runs even when the object or a parent is inactive; Unity puts it off until the
            // object first becomes active.
            PlayerLoop.Call(c, "Awake");
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                foreach (T c in t.gameObject.components.OfType<T>()) return c;
            return default;
        }
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components.OfType<T>()).ToArray();
        IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(string methodName) =>
            PlayerLoop.StartCoroutine(this, (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));
    }

    public class ScriptableObject : Object { }

    // The host's part of the engine: one call runs one frame.
    public static class PlayerLoop
    {
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();

        internal static void Call(object target, string method) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add((owner, routine));
        }

        // Start once, then Update, on the enabled scripts of active objects; then resumes each
        // coroutine whose WaitUntil holds. Returns how many coroutines are still running.
        public static int RunFrame()
        {
            foreach (MonoBehaviour b in Resources.FindObjectsOfTypeAll<MonoBehaviour>())
            {
                if (!b || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                if (started.Add(b)) Call(b, "Start");
                Call(b, "Update");
            }
            foreach (var c in coroutines.ToArray())
            {
                if (c.routine.Current is WaitUntil wait && !wait.predicate()) continue;
                // A coroutine ends only when its routine finishes or its owner is destroyed; Unity
                // also stops it when the owner's object is deactivated.
                if (!c.owner || !c.routine.MoveNext()) coroutines.Remove(c);
            }
            return coroutines.Count;
        }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; private set; }

        Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null) { localPosition = value; return; }
                Vector3 local = Quaternion.Inverse(parent.rotation) * (value - parent.position), scale = parent.lossyScale;
                localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
            }
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }
        public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
        public void Rotate(float x, float y, float z, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(x, y, z);
            if (relativeTo == Space.Self) localRotation = localRotation * turn;
            else rotation = turn * rotation;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        // Unity's order: z first, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            double half = degrees * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0f, 0f, 0f);
        public static Color red => new Color(1f, 0f, 0f);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new Shader with the given name; Unity's Shader.Find gives null for a
        /// name it does not know.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader.name; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }
        public Color color { get => colors.GetValueOrDefault("_Color", new Color(1, 1, 1)); set => colors["_Color"] = value; }
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Mesh : Object { }

    public class Texture2D : Object
    {
        public int width, height;
        public FilterMode filterMode = FilterMode.Bilinear;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// The rect and pivot are ignored; Unity uses them for the sprite's area of the texture and
        /// its pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    [Serializable]
    public class AnimationCurve
    {
        public List<Vector2> keys = new List<Vector2>();
        /// <summary>
        /// Appends without sorting and accepts duplicate times; Unity keeps keys ordered by time
        /// and returns -1 without adding when a key already has that time.
        /// </summary>
        public int AddKey(float time, float value)
        {
            keys.Add(new Vector2(time, value));
            return keys.Count - 1;
        }
    }

    public class MeshFilter : Component { public Mesh mesh; }

    public class Renderer : Component
    {
        /// <summary>
        /// Hands out this array itself; Unity's materials and material getters give instanced
        /// copies, so changing one there leaves the shared asset alone.
        /// </summary>
        public Material[] materials = new Material[0];
        public Material material
        {
            get => materials.FirstOrDefault();
            set => materials = materials.Length == 0 ? new[] { value } : materials.Select((m, i) => i == 0 ? value : m).ToArray();
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { public ParticleSystemRenderMode renderMode; }
    public class TrailRenderer : Renderer
    {
        public AnimationCurve widthCurve;
        public float widthMultiplier = 1f;
        public float time = 5f;
    }

    public class ParticleSystem : Component
    {
        public float startSpeed = 5f, startLifetime = 5f, gravityModifier, startSize = 1f;
        public Color startColor = new Color(1, 1, 1);
    }

    public class Rigidbody : Component { }
    public class Collider : Component { }
    public class BoxCollider : Collider { }

    // Reads a bundle written as text: one asset a line, "Texture2D name" or "GameObject name".
    // Textures come out blank; a GameObject holds one MeshFilter with an empty Mesh.
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            using var reader = new StreamReader(stream);
            for (string line; (line = reader.ReadLine()) != null;)
            {
                string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 2) continue;
                Object asset = parts[0] == "Texture2D" ? new Texture2D(1, 1) : new GameObject();
                if (asset is GameObject go) { go.SetActive(false); go.AddComponent<MeshFilter>().mesh = new Mesh { name = parts[1] }; }
                asset.name = parts[1];
                bundle.assets[parts[1]] = asset;
            }
            return bundle;
        }
        public Object LoadAsset(string name) => assets.GetValueOrDefault(name);
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.live.OfType<T>().ToArray();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float timeScale = 1f;
    }
}

namespace UnityEngine.Events
{
    // Named by the components' usings; the game's events hold these.
    [Serializable]
    public class UnityEvent { }
}
