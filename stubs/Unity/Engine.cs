// Stand-in for the Unity player loop: it does Unity's part for the game scripts here, plainly. Frames run on a fixed
// simulated step with no sleeping: Awake on AddComponent, Start before the first Update, Update on each active
// behaviour, then coroutines, Invoke and the end of the frame. The player (stubs/Player) and the tests drive it
// through StandIn.Player, which reads the commands described in the README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        public const float Step = 0.02f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Timer> timers = new List<Timer>();
        private static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static Vector3 mousePosition;
        internal static double time;
        internal static float deltaTime = Step;
        internal static bool quitRequested;
        private static long frame;

        private class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public float repeat;
        }

        public static bool QuitRequested => quitRequested;
        public static double Time => time;

        /// <summary>Sets the input that the next frame sees.</summary>
        public static void SetInput(Vector3 mouse, IEnumerable<KeyCode> keysHeld, IEnumerable<KeyCode> keysDown, IEnumerable<KeyCode> keysUp)
        {
            mousePosition = mouse;
            held.Clear(); held.UnionWith(keysHeld);
            down.Clear(); down.UnionWith(keysDown);
            up.Clear(); up.UnionWith(keysUp);
        }

        public static void Frame()
        {
            frame++;
            // Time comes only from the frame count, 0.02 s a frame with no wall clock, unlike
            // Unity, whose frame times vary; after 50 frames it reads 1.0.
            time = frame * (double)Step;
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started || !Runs(mb)) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Runs(mb)) Call(mb, "Update");

            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && !co.endOfFrame && co.resumeAt <= time + 1e-9 && (co.waitFor == null || co.waitFor.done)) Resume(co);

            foreach (Timer t in timers.ToArray())
            {
                if (t.at > time + 1e-9 || !timers.Contains(t)) continue;
                if (t.repeat >= 0) t.at += Math.Max(t.repeat, Step); else timers.Remove(t);
                if (Runs(t.owner)) Call(t.owner, t.method);
            }

            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.endOfFrame) { co.endOfFrame = false; Resume(co); }
            coroutines.RemoveAll(c => c.done);

            foreach (Object o in toDestroy.ToArray()) RemoveNow(o);
            toDestroy.Clear();
        }

        private static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        internal static void Call(MonoBehaviour mb, string method)
        {
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                object r = m.Invoke(mb, null);
                if (r is IEnumerator e) StartCoroutine(mb, e);
                return;
            }
        }

        /// <summary>Ends the run as Unity does on closing: OnApplicationQuit on every behaviour.</summary>
        public static void Close()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed) Call(mb, "OnApplicationQuit");
        }

        internal static void Added(MonoBehaviour mb)
        {
            // Serialized GameObject fields left null are filled with new blank root objects named
            // after the field, unlike Unity, which leaves an unassigned field null.
            foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                if (f.FieldType == typeof(GameObject) && f.GetCustomAttribute<SerializeField>() != null && f.GetValue(mb) == null)
                    f.SetValue(mb, new GameObject(f.Name));
            behaviours.Add(mb);
            Call(mb, "Awake");
            if (mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void Enabled(GameObject go)
        {
            // OnEnable goes to every behaviour on the object, disabled ones included, unlike
            // Unity, which skips behaviours whose enabled is false.
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) Call(mb, "OnEnable");
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active) Enabled(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine, Coroutine handle)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner && (co == handle || (routine != null && co.root == routine))) co.done = true;
        }

        private static void Resume(Coroutine co)
        {
            co.waitFor = null;
            co.resumeAt = 0;
            while (!co.done)
            {
                // A coroutine ends when its behaviour is disabled as well as when its object is
                // inactive, unlike Unity, where disabling only the behaviour leaves its coroutines
                // running.
                if (!Runs(co.owner)) { co.done = true; return; }
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext())
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case WaitForSeconds w: co.resumeAt = time + w.seconds; return;
                    case WaitForSecondsRealtime w: co.resumeAt = time + w.seconds; return;
                    case WaitForEndOfFrame _: co.endOfFrame = true; return;
                    case Coroutine other: co.waitFor = other; return;
                    default: co.resumeAt = time + Step; return;
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat) =>
            timers.Add(new Timer { owner = owner, method = method, at = time + delay, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour owner) => timers.RemoveAll(t => t.owner == owner);

        internal static GameObject Find(string path)
        {
            string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
            // A name that matches no object makes a new root with that name, unlike Unity's
            // GameObject.Find, which gives null.
            GameObject first = Walk().FirstOrDefault(g => g.name == parts[0]) ?? new GameObject(parts[0]);
            return parts.Length == 1 ? first : first.transform.Find(parts[1]).gameObject;
        }

        /// <summary>Every object of the scene, in hierarchy order.</summary>
        public static IEnumerable<GameObject> Walk()
        {
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject g in Walk(root.transform)) yield return g;
        }

        private static IEnumerable<GameObject> Walk(Transform t)
        {
            yield return t.gameObject;
            foreach (Transform child in t.children.ToArray())
                foreach (GameObject g in Walk(child)) yield return g;
        }

        public static string PathOf(GameObject go) =>
            go.transform.parentT == null ? go.name : PathOf(go.transform.parentT.gameObject) + "/" + go.name;

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.active = original.active;
            copy.layer = original.layer;
            var t = (RectTransform)copy.transform;
            var o = (RectTransform)original.transform;
            t.localPosition = o.localPosition; t.localRotation = o.localRotation; t.localScale = o.localScale; t.sizeDelta = o.sizeDelta;
            if (parent != null) t.SetParent(parent);
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                // Each component is copied field by field, so references to objects of the
                // original still point at the original, unlike Unity's Instantiate, which points
                // them at the matching copies.
                var cc = (Component)c.ShallowCopy();
                cc.gameObject = copy;
                if (cc is MonoBehaviour mb) mb.started = false;
                copy.components.Add(cc);
                if (cc is MonoBehaviour m) Added(m);
            }
            foreach (Transform child in o.children.ToArray())
                Clone(child.gameObject, t).name = child.gameObject.name;
            return copy;
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            toDestroy.Add(obj);
        }

        private static void RemoveNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Walk(go.transform).ToList())
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                }
                go.transform.SetParent(null);
                roots.Remove(go);
                behaviours.RemoveAll(b => b.destroyed);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                behaviours.RemoveAll(b => b.destroyed);
            }
            else obj.destroyed = true;
        }

        /// <summary>The active colliders whose rectangle holds the point, the smallest first.</summary>
        internal static List<BoxCollider2D> HitsAt(Vector2 p, Transform under)
        {
            IEnumerable<GameObject> scope = under == null ? Walk() : Walk(under);
            return scope.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<BoxCollider2D>())
                .Where(c => c.enabled && c.Area.Contains(p))
                .OrderBy(c => c.size.x * c.size.y).ToList();
        }

        /// <summary>Gives the object named NAME (found or made as GameObject.Find does) a collider over a screen rectangle.</summary>
        public static void Place(string name, float x, float y, float w, float h)
        {
            GameObject go = Find(name);
            go.transform.position = new Vector3(x + w / 2, y + h / 2, 0);
            go.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
        }

        /// <summary>What the screen shows: the texts active in the hierarchy, then the objects code switched on.</summary>
        public static string Screen()
        {
            var sb = new System.Text.StringBuilder();
            foreach (GameObject g in Walk())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    string text = c is Text t ? t.text : c is TMPro.TMP_Text tmp ? tmp.text : c is Image i && i.sprite != null ? "[" + i.sprite.name + "]" : null;
                    if (!string.IsNullOrEmpty(text)) sb.Append(PathOf(g)).Append(": ").Append(text.Replace("\n", "\\n")).Append('\n');
                }
            }
            foreach (GameObject g in Walk())
                if (g.switchedOn && g.activeInHierarchy) sb.Append("on ").Append(PathOf(g)).Append('\n');
            return sb.ToString();
        }
    }

    /// <summary>The player's part: makes the main script's object and runs frames on the commands it reads.</summary>
    public static class Player
    {
        public static void Run(string mainScript, TextReader input, TextWriter output)
        {
            Type type = typeof(Engine).Assembly.GetType(mainScript) ?? throw new ArgumentException("no main script " + mainScript);
            new GameObject(mainScript).AddComponent(type);
            var mouse = Vector3.zero;
            Engine.SetInput(mouse, new KeyCode[0], new KeyCode[0], new KeyCode[0]);
            if (!Run(() => Engine.Frame(), output)) return;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (a.Length == 0 || a[0].StartsWith("#")) continue;
                switch (a[0])
                {
                    case "key":
                        KeyCode[] keys = a.Skip(1).Select(k => Enum.Parse<KeyCode>(k)).ToArray();
                        Engine.SetInput(mouse, keys, keys, new KeyCode[0]);
                        if (!Run(Engine.Frame, output)) return;
                        Engine.SetInput(mouse, keys, new KeyCode[0], new KeyCode[0]);
                        if (!Run(Engine.Frame, output)) return;
                        Engine.SetInput(mouse, new KeyCode[0], new KeyCode[0], keys);
                        if (!Run(Engine.Frame, output)) return;
                        break;
                    case "click":
                        mouse = new Vector3(F(a[1]), F(a[2]), 0);
                        Engine.SetInput(mouse, new KeyCode[0], new KeyCode[0], new[] { KeyCode.Mouse0 });
                        if (!Run(Engine.Frame, output)) return;
                        break;
                    case "wait":
                        double until = Engine.Time + F(a[1]);
                        while (Engine.Time < until - 1e-9)
                        {
                            Engine.SetInput(mouse, new KeyCode[0], new KeyCode[0], new KeyCode[0]);
                            if (!Run(Engine.Frame, output)) return;
                        }
                        break;
                    case "place":
                        Engine.Place(string.Join(" ", a.Skip(1).Take(a.Length - 5)), F(a[a.Length - 4]), F(a[a.Length - 3]), F(a[a.Length - 2]), F(a[a.Length - 1]));
                        break;
                    case "screen":
                        output.Write(Engine.Screen());
                        output.WriteLine("--");
                        break;
                    default:
                        throw new ArgumentException("unknown command: " + line);
                }
                Engine.SetInput(mouse, new KeyCode[0], new KeyCode[0], new KeyCode[0]);
            }
            Engine.Close();
            output.Flush();
        }

        private static float F(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

        private static bool Run(Action frame, TextWriter output)
        {
            frame();
            if (!Engine.QuitRequested) return true;
            Engine.Close();
            output.WriteLine("quit");
            output.Flush();
            return false;
        }
    }
}
