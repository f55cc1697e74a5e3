// Stand-in for the Unity engine (UnityEngine): objects, components, behaviours, input, time, physics lookups,
// only the members the game scripts call. Unity is not here and is not rebuilt: scenes are not written, so a lookup
// of what a scene would hold gives a blank object, made at the first lookup and kept. Frames are run by
// StandIn.Engine (stubs/Unity/Engine.cs), which the player (stubs/Player) and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; } = "";
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is GameObject go)
            {
                GameObject copy = Engine.Clone(go, parent);
                return copy as T;
            }
            if (original is Component c)
            {
                GameObject copy = Engine.Clone(c.gameObject, parent);
                return copy.GetComponent(c.GetType()) as T;
            }
            // Any other kind of object is returned as is, not copied as Unity would.
            return original;
        }

        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool switchedOn;
        internal bool asset;
        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            if (!asset) Engine.roots.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value) switchedOn = true;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.Enabled(this);
        }

        public static GameObject Find(string name) => Engine.Find(name);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            // A type the object lacks is added and returned, unlike Unity, which gives null.
            return AddComponent(type);
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
            if (type.IsAbstract) type = type == typeof(Collider2D) ? typeof(BoxCollider2D) : type;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.Added(mb);
            return c;
        }
    }

    public class Component : Object
    {
        private GameObject owner;
        public GameObject gameObject { get => owner; internal set { owner = value; name = value.name; } }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        /// <summary>
        /// With no match anywhere, the object gets a new component, unlike Unity, which gives null;
        /// inactive children are searched too, which Unity skips by default.
        /// </summary>
        public T GetComponentInChildren<T>() => transform.FindInChildren<T>() ?? gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            transform.Collect(found);
            if (found.Count == 0)
            {
                // none yet: blank ones on the object and on six blank children, as a prefab's row of texts would hold
                found.Add(gameObject.GetComponent<T>());
                for (int i = 0; i < 6; i++) found.Add(transform.GetChild(transform.childCount).GetComponent<T>());
            }
            return found.ToArray();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing this calls neither OnEnable nor OnDisable, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine, null);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, null, routine);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.CancelInvoke(this);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // World position is the plain sum of local positions up the chain, ignoring the
            // parents' rotation and scale, which Unity applies.
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            // Sets the local rotation as given, ignoring the parent's, unlike Unity, which treats
            // the value as a world rotation.
            set => localRotation = value;
        }

        private Transform sceneParent;
        // a root's parent (the canvas a scene would hold it under): a blank object made at the first lookup, outside the hierarchy
        public Transform parent => parentT ?? (Engine.roots.Contains(gameObject) ? (sceneParent ?? (sceneParent = new GameObject("Canvas", true).transform)) : null);
        public int childCount => children.Count;

        /// <summary>
        /// Missing parts of the path are made as new children, unlike Unity, which gives null.
        /// </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(t);
                }
                t = next;
            }
            return t;
        }

        public Transform GetChild(int index)
        {
            // An index past the end makes blank children up to it, unlike Unity, which throws.
            while (children.Count <= index)
                new GameObject("Child " + children.Count).transform.SetParent(this);
            return children[index];
        }

        public int GetSiblingIndex() => parentT == null ? Engine.roots.IndexOf(gameObject) : parentT.children.IndexOf(this);

        /// <summary>
        /// The local position is kept, so the world position moves with the new parent, unlike
        /// Unity's SetParent, which by default keeps the world position.
        /// </summary>
        public void SetParent(Transform p)
        {
            if (parentT != null) parentT.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this);
            else if (!gameObject.asset) Engine.roots.Add(gameObject);
        }

        public void Rotate(Vector3 euler) => Rotate(euler.x, euler.y, euler.z);
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);

        internal T FindInChildren<T>()
        {
            foreach (Component c in gameObject.components)
                if (c is T t) return t;
            foreach (Transform child in children)
            {
                T t = child.FindInChildren<T>();
                if (t != null) return t;
            }
            return default;
        }

        internal void Collect<T>(List<T> found)
        {
            found.AddRange(gameObject.components.OfType<T>());
            foreach (Transform child in children) child.Collect(found);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Ignores the camera, rotation and scale, and always gives true.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.position;
            localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
            return true;
        }
    }

    public class Camera : Behaviour
    {
        private static Camera mainCamera;
        /// <summary>
        /// Makes a camera when none exists, unlike Unity, where main is null without a camera
        /// tagged as main.
        /// </summary>
        public static Camera main => mainCamera == null ? (mainCamera = new GameObject("Main Camera").AddComponent<Camera>()) : mainCamera;
        public static Camera[] allCameras => new[] { main };
        public static int allCamerasCount => 1;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(pos, new Vector3(0, 0, 1));
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        internal float elapsed;
        public bool IsName(string name) => state != null && (name == state || name.EndsWith("." + state));
        /// <summary>
        /// Gives seconds since Play, not the fraction of the clip as in Unity; speed is ignored.
        /// </summary>
        public float normalizedTime => elapsed;
    }

    public class Animator : Behaviour
    {
        private string state;
        private double playedAt;
        public float speed { get; set; } = 1;
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            state = stateName;
            playedAt = Engine.time;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { state = state, elapsed = (float)(Engine.time - playedAt) };
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        private bool playing;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        /// <summary>
        /// A clip that does not loop reads as not playing even right after Play, unlike Unity.
        /// </summary>
        public bool isPlaying => playing && loop;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public void Apply() { }
        public void ReadPixels(Rect source, int destX, int destY) { }
    }

    public static class ImageConversion
    {
        /// <summary>
        /// Only checks that the data is non-empty; nothing is decoded and the size stays the same,
        /// unlike Unity.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data) => data != null && data.Length > 0;
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture?.name ?? "" };
    }

    public class Collider : Component { }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; }
        internal Rect Area
        {
            get
            {
                Vector3 p = transform.position;
                return new Rect(p.x - size.x / 2, p.y - size.y / 2, size.x, size.y);
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            // Never hits anything, whatever the scene holds.
            hitInfo = default;
            return false;
        }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance);
            return hits.Length > 0 ? hits[0] : default;
        }

        /// <summary>
        /// Ignores direction and distance: hits are the colliders holding the origin, smallest
        /// first, not ordered by distance along the ray as in Unity.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) =>
            Engine.HitsAt(origin, null).Select(c => new RaycastHit2D { collider = c }).ToArray();
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double resumeAt;
        internal bool endOfFrame;
        internal Coroutine waitFor;
        internal bool done;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("ERROR: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Application
    {
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer :
            OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static string version => "1.0";
        public static void Quit() => Engine.quitRequested = true;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static int sleepTimeout { get; set; }
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; }
    }

    public static class Time
    {
        public static float deltaTime => Engine.deltaTime;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mousePosition;
        public static bool GetKey(KeyCode key) => Engine.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Engine.up.Contains(key);
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) => Load<GameObject>(path);

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (!loaded.TryGetValue(key, out Object o))
            {
                string name = path.Substring(path.LastIndexOf('/') + 1);
                // An unknown path gives a new blank object named after its last segment, kept for
                // later loads, unlike Unity, which gives null when no asset exists.
                o = typeof(T) == typeof(GameObject) ? new GameObject(name, true) : (Object)Activator.CreateInstance(typeof(T), true);
                o.name = name;
                loaded[key] = o;
            }
            return (T)o;
        }

        public static Object[] LoadAll(string path) => new Object[0];
    }
}
