// Stand-in of the Unity engine, which can't be had here: only the members that the game's scripts
// and the example call, and a tiny player loop (Engine) for the host to run. No physics, rendering,
// sound output or animation playback: an Animator records its triggers, an AudioSource what plays.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static Object Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            foreach (var component in original.components)
            {
                // Components are copied shallowly here, so a clone shares reference fields such as
                // an Animator's trigger list with its prefab, and children are not copied; Unity's
                // Instantiate copies the whole hierarchy with its own values.
                copy.Add(component.Clone());
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            // Only a GameObject is queued; a component passed here becomes a null entry and stays.
            // Unity's Destroy also removes a single component.
            Engine.destroyAt.Add((obj as GameObject, Engine.time + t));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) { activeSelf = value; }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component, new() { return (T)Add(new T()); }

        internal Component Add(Component component)
        {
            component.gameObject = this;
            if (component is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            // Awake waits for the next Engine.Frame here, whereas Unity calls it inside
            // AddComponent on an active object.
            if (component is MonoBehaviour behaviour) Engine.toAwake.Add(behaviour);
            return component;
        }

        public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
        }

        /// <summary>Calls the named method on every script of this object, as Unity does.</summary>
        public void SendMessage(string methodName)
        {
            if (components.OfType<MonoBehaviour>().Count(b => b.Call(methodName)) == 0)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }

        public bool CompareTag(string t) { return gameObject.CompareTag(t); }

        internal Component Clone() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Call(string methodName)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            method?.Invoke(this, null);
            return method != null;
        }
    }

    public class Transform : Component
    {
        private Transform parent;
        // Relative to the parent when there is one, so that a child moves with it.
        private Vector3 localPosition;
        public Quaternion rotation;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        // Objects are never rotated here, so the right axis is the world's.
        public Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

        public void Translate(Vector3 translation) { position = position + translation; }

        public void SetParent(Transform newParent)
        {
            var world = position;
            parent = newParent;
            position = world;
        }
    }

    public class RectTransform : Transform
    {
        public Vector3 anchoredPosition3D;
        public Vector2 sizeDelta;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Quaternion
    {
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    /// <summary>
    /// Only six keys exist, and their numbers differ from Unity's KeyCode values.
    /// </summary>
    public enum KeyCode { Space, UpArrow, DownArrow, F, G, R }

    public static class Input
    {
        internal static KeyCode? keyDown;

        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
    }

    public class Collider : Component
    {
    }

    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        public static void LoadLevel(string name) { Engine.levelToLoad = name; }
    }

    /// <summary>
    /// The player loop the host runs: a scene's loader, then frames. Before a script's first frame
    /// its Awake runs (every Awake of a fresh scene before any Start), then Start; each frame runs
    /// Update, the tweens, LateUpdate, the due destroys and a level load asked for in it.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
        internal static readonly List<(GameObject, float)> destroyAt = new List<(GameObject, float)>();
        internal static string levelToLoad;
        internal static float time;
        public static string sceneName;
        public static Action<string> sceneLoader;

        public static void LoadScene(string name)
        {
            objects.Clear();
            toAwake.Clear();
            destroyAt.Clear();
            sceneName = name;
            sceneLoader(name);
        }

        public static void Frame(float seconds, KeyCode? key = null)
        {
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            Input.keyDown = key;
            var fresh = toAwake.ToList();
            toAwake.Clear();
            fresh.ForEach(b => b.Call("Awake"));
            fresh.ForEach(b => b.Call("Start"));
            Scripts().ForEach(b => b.Call("Update"));
            LeanTween.update();
            Scripts().ForEach(b => b.Call("LateUpdate"));
            Input.keyDown = null;
            foreach (var doomed in destroyAt.Where(d => d.Item2 <= time).ToList())
            {
                objects.Remove(doomed.Item1);
                destroyAt.Remove(doomed);
            }
            if (levelToLoad != null)
            {
                var name = levelToLoad;
                levelToLoad = null;
                LoadScene(name);
            }
        }

        private static List<MonoBehaviour> Scripts()
        {
            // Only activeSelf is checked, so scripts under an inactive parent still update, which
            // Unity does not allow.
            return objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        private float fill = 1f;
        public Sprite sprite;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Math.Clamp(value, 0f, 1f); }
        }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}
