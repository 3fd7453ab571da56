/*
 * A plain stand-in for the Unity engine, so that the game's scripts build and run with no engine.
 * It is not the engine: no renderer, no editor, no real audio. It keeps the objects of one scene,
 * clones them for Instantiate, calls the scripts' Awake, Start, Update, LateUpdate and message
 * methods by name, runs coroutines, 2D box contacts and ray casts, camera visibility, animator and
 * audio timing, input fed by the host, a seeded Random, JSON, PlayerPrefs kept in a file and scene
 * loading. The host (example/ or a test) builds a scene, then calls Engine.Step to run frames: one
 * frame is one fixed step of Time.fixedDeltaTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return instanceId; }

        public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
        /// <summary>
        /// The clone's root starts at the world origin with scale one here, because the Transform's
        /// values are not copied, unlike Unity, which gives the copy the original's position,
        /// rotation and scale.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original, null); }
        /// <summary>
        /// The rotation argument is ignored in this stub, unlike Unity, which applies it to the
        /// copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Engine.Clone(original, position); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so FindObjectsOfType<GameObject>() gives an empty
            // array here, unlike Unity, which returns the active GameObjects.
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        readonly Transform ownTransform;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            ownTransform = new Transform { go = this };
            components.Add(ownTransform);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return ownTransform; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.FillEmpty(c);
            if (activeInHierarchy) Engine.Awake(this);
            return c;
        }
        public T GetComponent<T>() { return GetComponents<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        /// <summary>
        /// No OnEnable or OnDisable is ever sent in this stub, unlike Unity, which calls them when
        /// an object is switched on or off. Switching off only stops coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value == active) return;
            active = value;
            if (value) Engine.Awake(this);
            else Engine.StopCoroutines(this);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public override string name { get { return go.name; } set { go.name = value; } }
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Vector3 position
        {
            // World position is the sum of the local positions up the chain, with parent rotation
            // and scale ignored, unlike Unity, which applies both.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                var world = position;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                position = world;
            }
        }
        public void Translate(Vector3 translation) { position += translation; }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field: setting it sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

        /// <summary>Only a coroutine started by name can be stopped by name.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value }), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            var c = new Coroutine(routine, methodName);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in coroutines.Where(c => c.name == methodName)) c.done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (var c in coroutines) c.done = true;
        }
    }

    public sealed class Coroutine
    {
        readonly IEnumerator routine;
        internal readonly string name;
        internal double wait;
        internal int frame;
        internal bool done;

        internal Coroutine(IEnumerator routine, string name)
        {
            this.routine = routine;
            this.name = name;
        }

        internal void Step()
        {
            if (!Engine.Call(() => routine.MoveNext(), true))
            {
                done = true;
                return;
            }
            var yielded = routine.Current as WaitForSeconds;
            // Any other yielded value, including a nested IEnumerator or Coroutine, waits exactly
            // one frame here, unlike Unity, which waits for a nested coroutine to finish.
            wait = yielded != null ? yielded.seconds : 0;
            frame = Time.frameCount;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>The host's side of the stand-in: it runs the frames and keeps the scene.</summary>
    public static class Engine
    {
        internal const double Epsilon = 1e-5;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, double time)> doomed = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Runs frames: Start, contacts, Update, coroutines, LateUpdate, visibility, then destruction.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Destroys every object and sets time, input and contacts back to their start.</summary>
        public static void Reset()
        {
            DestroyAll();
            Time.frameCount = 0;
            Time.elapsed = 0;
            Time.timeScale = 1;
            Input.Feed(new KeyCode[0]);
            Input.EndFrame();
        }

        static void Frame()
        {
            Time.frameCount++;
            Time.elapsed += Time.deltaTime;
            foreach (var b in Behaviours())
            {
                if (b.enabled && !b.started && b.awoken && Alive(b))
                {
                    b.started = true;
                    if (Send(b, "Start", null) is IEnumerator routine) b.StartCoroutine(routine);
                }
            }
            if (Time.timeScale > 0) Physics2D.Step();
            foreach (var b in Behaviours()) if (b.enabled && b.started && Alive(b)) Send(b, "Update", null);
            foreach (var b in Behaviours())
            {
                foreach (var c in b.coroutines.ToArray())
                {
                    if (c.done || c.frame == Time.frameCount || !Alive(b)) continue;
                    c.wait -= Time.deltaTime;
                    if (c.wait <= Epsilon) c.Step();
                }
                b.coroutines.RemoveAll(c => c.done);
            }
            foreach (var b in Behaviours()) if (b.enabled && b.started && Alive(b)) Send(b, "LateUpdate", null);
            Camera.CheckVisibility();
            Input.EndFrame();
            foreach (var d in doomed.ToArray())
            {
                if (d.time <= Time.elapsed + Epsilon)
                {
                    doomed.Remove(d);
                    DestroyNow(d.obj);
                }
            }
            SceneManagement.SceneManager.LoadPending();
        }

        static bool Alive(Component c) { return !c.destroyed && c.go.activeInHierarchy; }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
        }

        internal static void DestroyAll()
        {
            foreach (var g in objects.ToArray()) DestroyNow(g);
            doomed.Clear();
            Physics2D.Clear();
        }

        /// <summary>Calls a method of the scripts by name, private ones included; null when it has none.</summary>
        public static object Send(Component target, string method, object argument)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out var info))
            {
                for (var t = target.GetType(); info == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (argument == null ? 0 : 1));
                }
                methods[key] = info;
            }
            if (info == null) return null;
            return Call(() => info.Invoke(target, argument == null ? null : new[] { argument }), null);
        }

        internal static void SendToObject(GameObject go, string method, object argument)
        {
            foreach (var b in go.GetComponents<MonoBehaviour>()) if (!go.destroyed) Send(b, method, argument);
        }

        /// <summary>Like the engine, an exception in a script is logged and the frame goes on.</summary>
        internal static T Call<T>(Func<T> action, T failed)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                System.Console.Error.WriteLine("Exception: " + inner);
                return failed;
            }
        }

        internal static void Awake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var b in go.GetComponents<MonoBehaviour>())
            {
                if (b.awoken) continue;
                b.awoken = true;
                Send(b, "Awake", null);
            }
            foreach (var child in go.transform.children.ToArray()) Awake(child.gameObject);
        }

        internal static void StopCoroutines(GameObject go)
        {
            foreach (var b in go.GetComponents<MonoBehaviour>()) b.StopAllCoroutines();
            foreach (var child in go.transform.children) StopCoroutines(child.gameObject);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) doomed.Add((obj, Time.elapsed + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.destroyed) return;
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                StopCoroutines(go);
                go.transform.parent = null;
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b) b.StopAllCoroutines();
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else if (obj != null)
            {
                obj.destroyed = true;
            }
        }

        /// <summary>
        /// Copies the original's whole GameObject tree as a new root: each component is a new
        /// instance that gets the serialised fields, references into the tree pointing at the copies.
        /// </summary>
        internal static T Clone<T>(T original, Vector3? position) where T : Object
        {
            var source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            }
            if (position.HasValue) root.transform.position = position.Value;
            root.active = source.active;
            Awake(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { active = false };
            map[source] = copy;
            foreach (var c in source.components.Where(c => !c.destroyed))
            {
                if (c is Transform)
                {
                    map[c] = copy.transform;
                    continue;
                }
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children.Where(t => !t.destroyed))
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.active = child.gameObject.active;
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) yield return f;
                }
            }
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(source.GetType()))
            {
                if (CopyValue(f.GetValue(source), map, out var value)) f.SetValue(target, value);
            }
        }

        /// <summary>As the engine's serialiser does, a new component's arrays, lists and serialisable classes are never null.</summary>
        internal static void FillEmpty(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                var type = f.FieldType;
                if (f.GetValue(c) != null || typeof(Object).IsAssignableFrom(type) || type == typeof(string)) continue;
                if (type.IsArray) f.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsClass && (type.IsSerializable || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))) f.SetValue(c, Activator.CreateInstance(type, true));
            }
        }

        static bool CopyValue(object value, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out var mapped)) copy = mapped;
                return true;
            }
            if (value is Array array)
            {
                var result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) if (CopyValue(array.GetValue(i), map, out var item)) result.SetValue(item, i);
                copy = result;
                return true;
            }
            var type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map, out var itemCopy) ? itemCopy : null);
                copy = list;
                return true;
            }
            if (!type.IsSerializable) return false;
            copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    /// <summary>Names a method that the editor's context menu calls on the field's component.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class ContextMenuItemAttribute : Attribute
    {
        public readonly string name;
        public readonly string function;
        public ContextMenuItemAttribute(string name, string function) { this.name = name; this.function = function; }
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount;
        internal static double elapsed;
        /// <summary>
        /// Every frame lasts one fixed step scaled by timeScale. For example, 0.02 × 1 gives 0.02
        /// s. This is unlike Unity, where deltaTime follows the real frame rate.
        /// </summary>
        public static float deltaTime { get { return fixedDeltaTime * timeScale; } }
    }

    public static class Application
    {
        /// <summary>
        /// Nothing reads this value in this stub: the frame length never depends on it, unlike
        /// Unity.
        /// </summary>
        public static int targetFrameRate = -1;
    }

    public static class Screen
    {
        public static int width = 320;
        public static int height = 240;
    }

    public static class Debug
    {
        public static void LogError(object message) { System.Console.WriteLine("Error: " + message); }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        /// <summary>
        /// This draws nothing in this stub, unlike Unity, which draws the line in the editor's
        /// scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class Random
    {
        /// <summary>
        /// The generator is seeded with 0, so every run gives the same numbers until InitState is
        /// called. Unity seeds from a changing value at start-up.
        /// </summary>
        static System.Random random = new System.Random(0);
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        public static float Range(float min, float max) { return min + (max - min) * (float)random.NextDouble(); }
        public static float value { get { return (float)random.NextDouble(); } }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    public struct Vector2
    {
        public float x;
        public float y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 left { get { return new Vector2(-1, 0); } }
        public static Vector2 right { get { return new Vector2(1, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public static float Angle(Vector2 from, Vector2 to)
        {
            var d = from.magnitude * to.magnitude;
            if (d == 0) return 0;
            var cos = Mathf.Clamp((from.x * to.x + from.y * to.y) / d, -1f, 1f);
            return (float)(Math.Acos(cos) * 180 / Math.PI);
        }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Quaternion
    {
        /// <summary>
        /// This Quaternion holds no components, so identity and every rotation carry no data here,
        /// unlike Unity's, which is (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color blue { get { return new Color(0, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out var v) ? v : Vector2.zero; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0f; }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        internal bool wasVisible;
    }

    public class SpriteRenderer : Renderer
    {
        public bool flipX;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// Any enabled camera is taken here, unlike Unity, which looks only for cameras tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); } }

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, p.z);
        }

        internal static void CheckVisibility()
        {
            var cam = main;
            if (cam == null) return;
            var c = cam.transform.position;
            foreach (var r in FindObjectsOfType<Renderer>())
            {
                if (!r.enabled)
                {
                    r.wasVisible = false;
                    continue;
                }
                var p = r.transform.position;
                // Only the renderer's position is tested against the camera's view box, and only
                // OnBecameInvisible is sent. Unity tests the renderer's bounds and also sends
                // OnBecameVisible.
                bool visible = Math.Abs(p.x - c.x) <= cam.HalfWidth && Math.Abs(p.y - c.y) <= cam.orthographicSize;
                if (r.wasVisible && !visible) Engine.SendToObject(r.gameObject, "OnBecameInvisible", null);
                r.wasVisible = visible;
            }
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        AnimationClip current;

        /// <summary>Plays the clip named after the state, with or without a prefix before an underscore.</summary>
        public void Play(string stateName)
        {
            // A clip is matched by name, not a state in a controller, and a name that matches
            // nothing leaves no clip and a length of 0. The speed field is never read here.
            current = runtimeAnimatorController.animationClips.FirstOrDefault(c => c.name == stateName || c.name.EndsWith("_" + stateName));
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { length = current != null ? current.length : 0f };
        }
    }

    public class AudioClip : Object
    {
        public readonly float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>Plays nothing aloud: it keeps the timing of what it plays in scaled time.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool playing;
        bool paused;
        double start;
        double pausedAt;
        double oneShotEnd;

        public void Play()
        {
            playing = true;
            paused = false;
            start = Time.elapsed;
        }
        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) oneShotEnd = Math.Max(oneShotEnd, Time.elapsed + oneShot.length);
        }
        public void Pause()
        {
            if (paused) return;
            paused = true;
            pausedAt = Time.elapsed;
        }
        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            start += Time.elapsed - pausedAt;
            oneShotEnd += Time.elapsed - pausedAt;
        }
        public bool isPlaying
        {
            get
            {
                if (paused) return false;
                bool clipPlaying = playing && clip != null && (loop || Time.elapsed - start < clip.length - Engine.Epsilon);
                return clipPlaying || Time.elapsed < oneShotEnd - Engine.Epsilon;
            }
        }
    }

    public enum KeyCode
    {
        None,
        A, B, D, I, J, K, S, U, V, W,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        Keypad1, Keypad2, Keypad4, Keypad5, KeypadPeriod, KeypadEnter,
        Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5,
        Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9, Joystick1Button10, Joystick1Button11,
        Joystick2Button0, Joystick2Button1, Joystick2Button2, Joystick2Button3, Joystick2Button4, Joystick2Button5,
        Joystick2Button6, Joystick2Button7, Joystick2Button8, Joystick2Button9, Joystick2Button10, Joystick2Button11,
    }

    /// <summary>The host feeds the keys held and the axis values for the frames that follow.</summary>
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> last = new HashSet<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void Feed(IEnumerable<KeyCode> keys, IDictionary<string, float> axisValues = null)
        {
            held = new HashSet<KeyCode>(keys);
            axes = new Dictionary<string, float>(axisValues ?? new Dictionary<string, float>());
        }
        internal static void EndFrame() { last = new HashSet<KeyCode>(held); }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !last.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && last.Contains(key); }
        /// <summary>
        /// The fed value is returned at once with no smoothing, unlike Unity, which eases keyboard
        /// axes towards their target.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// The box is never scaled or rotated by the transform here, unlike Unity's BoxCollider2D,
        /// whose size follows the transform's scale.
        /// </summary>
        internal Vector2 Center { get { return (Vector2)transform.position + offset; } }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
        }

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore) ignored.Add(Pair(a, b));
            else ignored.Remove(Pair(a, b));
        }

        internal static void Clear()
        {
            ignored.Clear();
            contacts.Clear();
        }

        static Collider2D[] Live()
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
        }

        /// <summary>Each frame: boxes that overlap in x and y make contact, and both sides get the messages.</summary>
        internal static void Step()
        {
            var live = Live();
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    var pair = Pair(a, b);
                    if (a.go == b.go || ignored.Contains(pair)) continue;
                    Vector2 d = a.Center - b.Center;
                    // Overlap alone makes contact: no Rigidbody2D is needed and solid colliders
                    // are not pushed apart, unlike Unity. Among solid contacts only
                    // OnCollisionEnter2D is sent, never Stay or Exit.
                    if (Math.Abs(d.x) * 2 < a.size.x + b.size.x && Math.Abs(d.y) * 2 < a.size.y + b.size.y)
                    {
                        now[pair] = a.isTrigger || b.isTrigger;
                    }
                }
            }
            var before = contacts;
            contacts = now;
            foreach (var contact in before)
            {
                if (contact.Value && !now.ContainsKey(contact.Key)) Message(contact.Key, "OnTriggerExit2D", true);
            }
            foreach (var contact in now)
            {
                if (!before.ContainsKey(contact.Key)) Message(contact.Key, contact.Value ? "OnTriggerEnter2D" : "OnCollisionEnter2D", contact.Value);
                else if (contact.Value) Message(contact.Key, "OnTriggerStay2D", true);
            }
        }

        static void Message((Collider2D a, Collider2D b) pair, string method, bool trigger)
        {
            if (!pair.a.destroyed) Engine.SendToObject(pair.a.gameObject, method, trigger ? (object)pair.b : new Collision2D { collider = pair.b });
            if (!pair.b.destroyed) Engine.SendToObject(pair.b.gameObject, method, trigger ? (object)pair.a : new Collision2D { collider = pair.a });
        }

        /// <summary>The colliders that the segment from origin crosses, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            var hits = new List<RaycastHit2D>();
            float length = direction.magnitude;
            if (length == 0) return hits.ToArray();
            Vector2 dir = direction * (1 / length);
            foreach (var c in Live())
            {
                Vector2 min = c.Center - c.size * 0.5f, max = c.Center + c.size * 0.5f;
                float enter = 0, exit = distance;
                if (Slab(origin.x, dir.x, min.x, max.x, ref enter, ref exit) && Slab(origin.y, dir.y, min.y, max.y, ref enter, ref exit))
                {
                    hits.Add(new RaycastHit2D { collider = c, distance = enter });
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Slab(float origin, float dir, float min, float max, ref float enter, ref float exit)
        {
            if (dir == 0) return origin >= min && origin <= max;
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }
    }

    /// <summary>Reads and writes the public fields of an object, through System.Text.Json.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also writes public properties and skips private [SerializeField]
        /// fields, unlike Unity's JsonUtility, which does the reverse for both.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    /// <summary>Kept in a file, so that values last from one run to the next; the host may point path elsewhere.</summary>
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, string> store;
        static string loadedPath;

        static Dictionary<string, string> Store
        {
            get
            {
                if (store == null || loadedPath != path)
                {
                    loadedPath = path;
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return store;
            }
        }

        static string Get(string key, string type)
        {
            return Store.TryGetValue(key, out var v) && v.StartsWith(type) ? v.Substring(type.Length) : null;
        }

        static void Set(string key, string type, string value)
        {
            Store[key] = type + value;
            // Each set writes the whole file at once. Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            File.WriteAllText(path, JsonSerializer.Serialize(store));
        }

        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static void SetInt(string key, int value) { Set(key, "i:", value.ToString(CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(key, "f:"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Set(key, "f:", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
        public static void SetString(string key, string value) { Set(key, "s:", value); }
        public static void DeleteAll()
        {
            Store.Clear();
            File.WriteAllText(path, "{}");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static int? pending;

        /// <summary>The host registers the code that builds each scene.</summary>
        public static void Register(int sceneBuildIndex, Action build) { scenes[sceneBuildIndex] = build; }

        /// <summary>At the end of the frame every object is destroyed and the scene is built again.</summary>
        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            var index = pending.Value;
            pending = null;
            Engine.DestroyAll();
            scenes[index]();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.UI
{
    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1f;
        public Sprite sprite;
        public Color color = Color.white;

        public RectTransform rectTransform { get { return GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>(); } }

        /// <summary>Takes the colour at once; there is no screen to fade on.</summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            color = new Color(targetColor.r, targetColor.g, targetColor.b, useAlpha ? targetColor.a : color.a);
        }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}
