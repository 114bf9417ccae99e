// Stand-in for the Unity 3 engine (namespace UnityEngine), which no registry serves: only the members
// that the game's scripts, the example and the tests call, with the Unity 3 rules those scripts rely on.
// Host is the player's side, which no script calls: the scene table, scene building, frames and keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Takes a game object and its children out of the scene at once; a mesh just drops out of use.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Takes a game object out at once, whereas Unity waits until the end of the current
            // frame; a component passed here is left in place, where Unity would remove it.
            if (obj is GameObject) Host.DestroyObject((GameObject)obj);
        }

        /// <summary>
        /// Keeps a root object, and so all below it, through LoadLevel.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            ((obj as GameObject) ?? ((Component)obj).gameObject).m_kept = true;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awake;
        internal bool m_started;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
        public T GetComponent<T>() where T : Component => m_gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the routine at once up to its first yield; the frames resume it.
        /// </summary>
        public void StartCoroutine_Auto(IEnumerator routine)
        {
            Host.StartRoutine(this, routine);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_kept;
        internal bool m_destroyed;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Host.s_objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        /// <summary>
        /// The object's own flag: its children keep theirs. OnEnable or OnDisable runs on a change.
        /// </summary>
        public bool active
        {
            get => m_active;
            set
            {
                if (m_active == value)
                    return;
                m_active = value;
                foreach (Component component in m_components.ToArray())
                    if (component.m_awake)
                        Host.Send(component, value ? "OnEnable" : "OnDisable");
            }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform.m_children.ToArray())
                child.gameObject.SetActiveRecursively(state);
        }

        public Component GetComponent(Type type) => m_components.Find(type.IsInstanceOfType);
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.m_gameObject = this;
            m_components.Add(component);
            Host.Awaken(component);
            return component;
        }

        public static GameObject FindWithTag(string tag) => Host.s_objects.Find(o => o.m_active && o.tag == tag);
        public static GameObject Find(string name) => Host.s_objects.Find(o => o.m_active && o.name == name);

        /// <summary>
        /// A message that no component has passes silently here, while Unity by default logs an
        /// error when it finds no receiver.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in m_components.ToArray())
                Host.Send(component, methodName);
        }
    }

    public class Transform : Component
    {
        internal List<Transform> m_children = new List<Transform>();
        private Transform m_parent;
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => m_parent;
            set
            {
                if (null != m_parent)
                    m_parent.m_children.Remove(this);
                m_parent = value;
                if (null != value)
                    value.m_children.Add(this);
            }
        }
    }

    /// <summary>
    /// Looks along +z from its position; screen pixels start bottom-left and a screen point's z is its
    /// depth.
    /// </summary>
    public class Camera : Component
    {
        public bool orthographic;
        public float orthographicSize = 5;
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                // Finds the first object tagged MainCamera that has a Camera, even an inactive
                // one, while Unity returns only an enabled camera.
                GameObject tagged = Host.s_objects.Find(o => o.tag == "MainCamera" && null != o.GetComponent<Camera>());
                return tagged?.GetComponent<Camera>();
            }
        }

        private float PixelsPerUnit(float depth)
        {
            float halfHeight = orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360);
            return Screen.height / (2 * halfHeight);
        }

        /// <summary>
        /// Ignores the camera's rotation, always looking along +z, while Unity's conversion applies
        /// the camera's full transform.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 local = point - transform.position;
            float scale = PixelsPerUnit(local.z);
            return new Vector3(local.x * scale + Screen.width / 2f, local.y * scale + Screen.height / 2f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            float scale = PixelsPerUnit(point.z);
            return transform.position + new Vector3((point.x - Screen.width / 2f) / scale, (point.y - Screen.height / 2f) / scale, point.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 point) => ScreenToWorldPoint(new Vector3(point.x * Screen.width, point.y * Screen.height, point.z));
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public int[] triangles = new int[0];
        public Bounds bounds;

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            normals = new Vector3[0];
            triangles = new int[0];
        }

        public void RecalculateBounds()
        {
            bounds = new Bounds(vertices.Length > 0 ? vertices[0] : new Vector3(), new Vector3());
            foreach (Vector3 vertex in vertices)
                bounds.Encapsulate(vertex);
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        public Bounds bounds => new Bounds(transform.position + center, size);
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size => extents * 2;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            extents = (max - min) * 0.5f;
            center = min + extents;
        }

        public void Encapsulate(Vector3 point)
        {
            SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float sqrMagnitude => x * x + y * y;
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

        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1);
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
        public static float Abs(float f) => Math.Abs(f);
    }

    /// <summary>
    /// The host sets the size.
    /// </summary>
    public static class Screen
    {
        public static int width;
        public static int height;
    }

    public static class Application
    {
        public static int loadedLevel;

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, then builds the scene.
        /// </summary>
        public static void LoadLevel(int index)
        {
            Debug.Log("LoadLevel " + index);
            loadedLevel = index;
            foreach (GameObject gameObject in Host.s_objects.ToArray())
                if (null == gameObject.transform.parent && !gameObject.m_kept)
                    Host.DestroyObject(gameObject);
            Host.Build(index);
        }

        /// <summary>
        /// Builds the scene beside what is there; the operation is done at the next frame.
        /// </summary>
        public static AsyncOperation LoadLevelAdditiveAsync(int index)
        {
            // Builds the whole scene before returning, while Unity loads it in the background over
            // several frames; here the operation only waits for the next frame to report done.
            Host.Build(index);
            return new AsyncOperation();
        }

        public static void OpenURL(string url)
        {
            // Only logs the address, while Unity hands it to the system to open.
            Debug.Log("OpenURL " + url);
        }
    }

    public class AsyncOperation
    {
        private int m_frame = Host.s_frame;
        public bool isDone => Host.s_frame > m_frame;
    }

    public class WaitForSeconds
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Host.s_keys.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Frames advance the time by a fixed step.
    /// </summary>
    public static class Time
    {
        public static float time;
        /// <summary>
        /// Unity measures each frame's real length; here every frame counts as 0.125 seconds, so a
        /// WaitForSeconds(1) is over after eight frames.
        /// </summary>
        public static float deltaTime = 0.125f;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// The player's side: scene builders by index, Awake and OnEnable for what they build, frames
    /// (Start, Update, coroutines) and key presses.
    /// </summary>
    public static class Host
    {
        public static Dictionary<int, Action> s_sceneBuilders = new Dictionary<int, Action>();
        public static List<GameObject> s_objects = new List<GameObject>();
        internal static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        internal static int s_frame;
        private static List<Component> s_building;
        private static List<Routine> s_routines = new List<Routine>();

        private class Routine
        {
            public MonoBehaviour m_owner;
            public IEnumerator m_body;
            public int m_frame;
            public float m_until;
        }

        /// <summary>
        /// Runs the builder; its components wake once all its objects and fields are set.
        /// </summary>
        internal static void Build(int index)
        {
            s_building = new List<Component>();
            s_sceneBuilders[index]();
            List<Component> built = s_building;
            s_building = null;
            foreach (Component component in built)
            {
                component.m_awake = true;
                Send(component, "Awake");
            }
            foreach (Component component in built)
                if (component.gameObject.m_active)
                    Send(component, "OnEnable");
        }

        internal static void Awaken(Component component)
        {
            if (null != s_building)
            {
                s_building.Add(component);
                return;
            }
            component.m_awake = true;
            Send(component, "Awake");
            if (component.gameObject.m_active)
                Send(component, "OnEnable");
        }

        /// <summary>
        /// Calls the script's method of that name with no arguments, if it has one.
        /// </summary>
        internal static object Send(Component component, string methodName)
        {
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void DestroyObject(GameObject gameObject)
        {
            if (!s_objects.Remove(gameObject))
                return;
            foreach (Transform child in gameObject.transform.m_children.ToArray())
                DestroyObject(child.gameObject);
            if (gameObject.m_active)
                foreach (Component component in gameObject.m_components.ToArray())
                    if (component.m_awake)
                        Send(component, "OnDisable");
            gameObject.m_destroyed = true;
            gameObject.transform.parent = null;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { m_owner = owner, m_body = body };
            if (Advance(routine))
                s_routines.Add(routine);
        }

        private static bool Advance(Routine routine)
        {
            if (!routine.m_body.MoveNext())
                return false;
            routine.m_frame = s_frame;
            if (routine.m_body.Current is WaitForSeconds wait)
                routine.m_until = Time.time + wait.m_seconds;
            return true;
        }

        private static bool Ready(Routine routine)
        {
            if (routine.m_body.Current is WaitForSeconds)
                return Time.time >= routine.m_until;
            if (routine.m_body.Current is AsyncOperation operation)
                return operation.isDone;
            return s_frame > routine.m_frame;
        }

        private static bool Live(Component component) => !component.gameObject.m_destroyed && component.gameObject.m_active;

        /// <summary>
        /// One frame: Start for behaviours not yet started, Update, then the coroutines whose wait is
        /// over; the keys pressed for this frame are then cleared.
        /// </summary>
        public static void Step()
        {
            s_frame++;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in s_objects)
                foreach (Component component in gameObject.m_components)
                    if (component is MonoBehaviour behaviour && component.m_awake)
                        behaviours.Add(behaviour);
            foreach (MonoBehaviour behaviour in behaviours)
                if (!behaviour.m_started && Live(behaviour))
                {
                    behaviour.m_started = true;
                    if (Send(behaviour, "Start") is IEnumerator routine)
                        StartRoutine(behaviour, routine);
                }
            foreach (MonoBehaviour behaviour in behaviours)
                if (behaviour.m_started && Live(behaviour))
                    Send(behaviour, "Update");
            foreach (Routine routine in s_routines.ToArray())
                if (!Live(routine.m_owner) || (Ready(routine) && !Advance(routine)))
                    s_routines.Remove(routine);
            s_keys.Clear();
        }

        public static void PressKey(KeyCode key)
        {
            s_keys.Add(key);
        }

        /// <summary>
        /// Ends the running game: every object goes, kept ones too.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in s_objects.ToArray())
                DestroyObject(gameObject);
            s_routines.Clear();
            s_keys.Clear();
        }
    }
}
