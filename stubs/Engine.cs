// Stand-in for the Unity engine's own loop, which the host drives: scenes registered by name and
// index, frames of 1/60 s, lifecycle calls by name, coroutines, deferred Destroy and LoadLevel,
// the frame's input, and the PlayerPrefs file. Not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wake;
            public int frame;
            public string name;
        }

        /// <summary>Where printed lines go.</summary>
        public static TextWriter Out = Console.Out;

        /// <summary>The scenes in build order: Application.LoadLevel reaches them by name and index.</summary>
        public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static int frame, level = -1, touches;
        internal static int? nextLevel;
        internal static bool building, quit, mouse;
        internal static KeyCode key;

        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);
        public static bool QuitRequested => quit;

        public static void Print(string line) => Out.WriteLine(line);

        /// <summary>Builds the scene now: every object not kept across loads is destroyed first.</summary>
        public static void Load(int index)
        {
            foreach (var o in objects.ToArray())
                if (o.transform.parent == null && !o.keep) Kill(o);
            var before = objects.Count;
            building = true;
            Scenes[index].build();
            building = false;
            level = index;
            Print($"scene {Scenes[index].name} loaded");
            foreach (var o in objects.Skip(before).ToArray())
                if (o.transform.parent == null && o.activeSelf) Enable(o);
        }

        /// <summary>Keeps a scene's prefab out of the scene: Find never returns it and it never runs.</summary>
        public static void Prefab(GameObject prefab)
        {
            foreach (var o in Tree(prefab, true)) objects.Remove(o);
        }

        /// <summary>One frame: Start, the host's events, Update, coroutines, then Destroy and LoadLevel.</summary>
        public static void Frame(Action events = null)
        {
            frame++;
            foreach (var c in Live())
                if (!c.started && c.awoken)
                {
                    c.started = true;
                    // Start runs once the component has woken, even on a script whose enabled is
                    // false, whereas Unity waits until such a script is enabled.
                    Call(c, "Start");
                }
            events?.Invoke();
            foreach (var c in Live())
                if (c.started && c.gameObject.doomed > Time.time && !(c is MonoBehaviour { enabled: false })) Call(c, "Update");
            foreach (var r in routines.ToArray())
                if (routines.Contains(r) && frame > r.frame && Time.time + 1e-4f >= r.wake) Step(r);
            foreach (var o in objects.ToArray())
                if (o.doomed <= Time.time + 1e-4f) Kill(o);
            if (nextLevel is int next)
            {
                nextLevel = null;
                Load(next);
            }
            mouse = false;
            touches = 0;
            key = KeyCode.None;
        }

        /// <summary>The input of the next frame.</summary>
        public static void SetInput(bool mouseDown, int touchCount, KeyCode keyDown)
        {
            mouse = mouseDown;
            touches = touchCount;
            key = keyDown;
        }

        /// <summary>Calls the method on each script of the object (and its children when broadcast).</summary>
        public static void Send(GameObject go, string method, object value, bool requireReceiver = false, bool broadcast = false)
        {
            var found = false;
            foreach (var o in broadcast ? Tree(go, false) : new[] { go })
                foreach (var c in o.components.ToArray())
                    found |= c is MonoBehaviour && Call(c, method, value == null ? new object[0] : new[] { value });
            if (!found && requireReceiver) Print($"SendMessage {method} has no receiver!");
        }

        public static void LoadPrefs(string path)
        {
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var part = line.Split(' ', 3);
                if (part[0] == "i") PlayerPrefs.SetInt(part[1], int.Parse(part[2]));
                else PlayerPrefs.SetString(part[1], part[2]);
            }
        }

        /// <summary>A line a pref: its kind (i or s), key and value, as the file holds them.</summary>
        public static IEnumerable<string> Prefs => PlayerPrefs.values.Select(p => $"{(p.Value is int ? "i" : "s")} {p.Key} {p.Value}");

        public static void SavePrefs(string path) => File.WriteAllLines(path, Prefs);

        /// <summary>Empties the engine and the services between tests.</summary>
        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            Scenes.Clear();
            PlayerPrefs.values.Clear();
            frame = touches = 0;
            level = -1;
            nextLevel = null;
            quit = mouse = false;
            key = KeyCode.None;
            Random.source = new System.Random(1);
            Services.Reset();
        }

        internal static Component Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
            return c;
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            // OnEnable runs here whatever the script's enabled field says, while Unity calls it
            // only on enabled scripts.
            Call(c, "OnEnable");
        }

        internal static void Enable(GameObject go)
        {
            foreach (var o in Tree(go, false))
                foreach (var c in o.components.ToArray()) Wake(c);
        }

        internal static void Disable(GameObject go)
        {
            foreach (var o in Tree(go, false))
                foreach (var c in o.components.ToArray())
                {
                    if (c.awoken) Call(c, "OnDisable");
                    routines.RemoveAll(r => r.owner == c);
                }
        }

        internal static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Disable(go);
            foreach (var o in Tree(go, true))
            {
                o.destroyed = true;
                o.components.ForEach(c =>
                {
                    if (c.awoken) Call(c, "OnDestroy");
                    c.destroyed = true;
                });
                objects.Remove(o);
            }
            go.transform.parent = null;
        }

        /// <summary>Copies the object with its children and components, their fields copied.</summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.eulerAngles = original.transform.eulerAngles;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var n = Attach(copy, (Component)Activator.CreateInstance(c.GetType()));
                // Fields are copied as they stand, so a reference to an object inside the original
                // still points there, where Unity points it at the copy. MonoBehaviour.enabled is
                // not copied, so a disabled script comes out enabled.
                for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(n, f.GetValue(c));
            }
            foreach (var child in original.transform.children) Copy(child.gameObject, copy.transform);
            return copy;
        }

        internal static bool Matches(GameObject o, string[] path)
        {
            var t = o.transform;
            for (var i = path.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.gameObject.name != path[i]) return false;
            return true;
        }

        /// <summary>The object and its descendants; inactive ones only when asked for.</summary>
        internal static IEnumerable<GameObject> Tree(GameObject go, bool inactiveToo)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                if (inactiveToo || child.gameObject.activeSelf)
                    foreach (var o in Tree(child.gameObject, inactiveToo)) yield return o;
        }

        internal static void Step(Routine r)
        {
            routines.Remove(r);
            if (!r.body.MoveNext() || !r.owner || !r.owner.gameObject.activeInHierarchy) return;
            r.frame = frame;
            // Any yielded value other than WaitForSeconds waits one frame. A yielded nested
            // coroutine is not waited for here, as it is in Unity.
            r.wake = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            routines.Add(r);
        }

        static IEnumerable<Component> Live() =>
            objects.ToArray().Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components.ToArray());

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Calls a method by name, as Unity does; one that returns IEnumerator runs as a coroutine.</summary>
        static bool Call(Component c, string name, params object[] args)
        {
            var key = (c.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
            if (m == null) return false;
            object result;
            try
            {
                result = m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
            return true;
        }
    }
}
