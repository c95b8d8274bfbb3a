// Stand-in for the UnityEngine API that src/ and host/ call, and nothing more. Engine.cs runs it:
// the lifecycle calls, frames, coroutines, deferred Destroy and LoadLevel. What a player would see
// or hear is printed, one line each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static void Destroy(Object obj) => Destroy(obj, 0);

        public static void Destroy(Object obj, float t)
        {
            // Only a GameObject is ever destroyed here; Destroy on a component or an asset does
            // nothing, where Unity removes it.
            if (obj is GameObject go) go.doomed = Math.Min(go.doomed, Time.time + t);
        }

        public static void DontDestroyOnLoad(Object obj) => ((GameObject)obj).keep = true;

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = Engine.Copy((GameObject)original, null);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (copy.activeSelf) Engine.Enable(copy);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal bool activeSelf = true, keep;
        internal float doomed = float.MaxValue;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Engine.Attach(this, new Transform());
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy =>
            activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();

        public void SetActive(bool value)
        {
            var was = activeInHierarchy;
            activeSelf = value;
            if (Engine.building || was == activeInHierarchy) return;
            if (value) Engine.Enable(this);
            else Engine.Disable(this);
        }

        public Component AddComponent(Type type)
        {
            var c = Engine.Attach(this, (Component)Activator.CreateInstance(type));
            if (!Engine.building && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public static GameObject Find(string name)
        {
            var path = name.Split('/');
            return Engine.objects.FirstOrDefault(o => !o.destroyed && o.activeInHierarchy && Engine.Matches(o, path));
        }

        public void SendMessage(string methodName) => Engine.Send(this, methodName, null, true, false);
        public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, value, true, false);
        public void BroadcastMessage(string methodName) => Engine.Send(this, methodName, null, true, true);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started;
        public Transform transform => gameObject.transform;
        public AudioSource audio => GetComponent<AudioSource>();
        public Renderer renderer => GetComponent<Renderer>();
        public Animation animation => GetComponent<Animation>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public Component GetComponent(string type) => gameObject.GetComponent(type);
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public bool enabled = true;

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        /// <summary>Only a routine started by name can be stopped by name, as in Unity.</summary>
        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName).Invoke(this, null), methodName);

        Coroutine StartCoroutine(IEnumerator routine, string name)
        {
            Engine.Step(new Engine.Routine { owner = this, body = routine, name = name });
            return new Coroutine();
        }

        public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName);
    }

    public class Coroutine
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>A child's position follows its parent's; rotation is kept as Euler angles.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 eulerAngles;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Adds the parent's position only, ignoring its rotation and scale, unlike Unity's
            // Transform.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
            set => eulerAngles = value.eulerAngles;
        }

        public void Rotate(float x, float y, float z) => eulerAngles = eulerAngles + new Vector3(x, y, z);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Quaternion
    {
        /// <summary>
        /// Holds only Euler angles, where Unity's Quaternion holds x, y, z and w.
        /// </summary>
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public static class Mathf
    {
        public static float Round(float f) => (float)Math.Round(f);
    }

    public static class Random
    {
        internal static System.Random source = new System.Random();
        public static int Range(int min, int max) => max <= min ? min : min + source.Next(max - min);
        /// <summary>
        /// Never returns max here; Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    }

    public static class Time
    {
        /// <summary>
        /// Time advances exactly 1/60 s a frame, so frame 90 is 1.5 s whatever the wall clock;
        /// Unity measures real elapsed time.
        /// </summary>
        public static float time => Engine.frame / 60f;
        public static float deltaTime => 1 / 60f;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
    }

    /// <summary>Kept in memory; the host loads them from a file and writes them back (Engine).</summary>
    public static class PlayerPrefs
    {
        internal static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
    }

    public static class Application
    {
        public static int loadedLevel => Engine.level;
        public static void LoadLevel(int index) => Engine.nextLevel = index;
        /// <summary>
        /// A name that is not registered gives index -1, which the frame's Load then receives;
        /// Unity logs an error and keeps the current scene.
        /// </summary>
        public static void LoadLevel(string name) => Engine.nextLevel = Engine.Scenes.FindIndex(s => s.name == name);
        public static void Quit() => Engine.quit = true;
        public static void OpenURL(string url) => Engine.Print("open URL " + url);
    }

    public enum KeyCode { None, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
    }

    /// <summary>What the host set for the current frame.</summary>
    public static class Input
    {
        public static int touchCount => Engine.touches;
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouse;
        /// <summary>
        /// Ignores the index and always gives a touch in its Began phase; Unity gives the actual
        /// touch and throws for an index out of range.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { phase = TouchPhase.Began };
        public static bool GetKeyDown(KeyCode key) => key == Engine.key;
    }

    /// <summary>The phone this stands in for.</summary>
    public static class SystemInfo
    {
        public static string deviceName => "Stand-in Phone";
    }

    public static class iPhoneSettings
    {
        public static string generation => "Stand-in Model";
        public static string systemVersion => "Android 4.4";
    }

    /// <summary>Makes no request: prints its URL.</summary>
    public class WWW
    {
        public WWW(string url) => Engine.Print("web request " + url);
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class Sprite : Object
    {
    }

    public class AnimationClip : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public void SetFloat(string property, float value) => properties[property] = value;
        public float GetFloat(string property) => properties.TryGetValue(property, out var v) ? (float)v : 0;
        public void SetTextureOffset(string property, Vector2 offset) => properties[property] = offset;
        public Vector2 GetTextureOffset(string property) => properties.TryGetValue(property, out var v) ? (Vector2)v : default;
    }

    /// <summary>No physics is simulated: the body holds its velocity.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Collider2D : Component
    {
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts;
    }

    public struct ContactPoint2D
    {
        public Collider2D collider;
    }

    public class Renderer : Component
    {
        public Material material;
        public Material[] materials => new[] { material };
    }

    public class Animator : Component
    {
        public void Play(string stateName) => Engine.Print($"{gameObject.name} plays {stateName}");
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Animation : Component
    {
        public AnimationClip clip;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name] =>
            states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState();

        public void Play(string animation) => Engine.Print($"{gameObject.name} animates {animation}");
    }

    /// <summary>Particles are not drawn; whether the effect shows is its object's active state.</summary>
    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }

    /// <summary>isPlaying holds until the clip's length has passed; a source given a clip plays when its object starts.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        float level = 1, playingUntil = -1;

        public float volume
        {
            get => level;
            set
            {
                level = value;
                Engine.Print($"{gameObject.name} volume {value}");
            }
        }

        public bool isPlaying => Time.time < playingUntil;

        public void Play()
        {
            playingUntil = Time.time + clip.length;
            Engine.Print("song " + clip.name);
        }

        public void PlayOneShot(AudioClip oneShot) => Engine.Print("sound " + oneShot.name);

        void Awake()
        {
            if (clip) Play();
        }
    }
}
