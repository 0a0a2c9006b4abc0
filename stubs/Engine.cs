// Stand-in for the Unity engine's objects, frame loop and scene loading; the host drives it through Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        /// <summary>
        /// Only a GameObject is accepted; Unity also takes a component and keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
        /// Copies the object with its components and children; fields that point inside the original point inside the copy.
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<object, object>();
            var copy = Copy(original, null, map);
            copy.name += "(Clone)";
            foreach (var pair in map.Where(p => p.Key is MonoBehaviour))
            {
                // DeclaredOnly copies just the fields of the component's own class, private ones
                // included, whereas Unity copies serialized fields of base classes too and skips
                // non-serialized ones; Transform position and scale are not copied here.
                foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(pair.Key);
                    if (value is Delegate call && call.Target != null && map.ContainsKey(call.Target))
                    {
                        value = Delegate.CreateDelegate(call.GetType(), map[call.Target], call.Method);
                    }
                    field.SetValue(pair.Value, value != null && map.ContainsKey(value) ? map[value] : value);
                }
            }
            return copy;
        }
        static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name);
            copy.transform.parent = parent;
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Skip(1))
            {
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in original.transform)
            {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];
        public GameObject(string name)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            Player.Roots.Add(this);
        }
        /// <summary>
        /// No OnEnable or OnDisable is called, unlike in Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public static GameObject Find(string name) => Player.Shown().FirstOrDefault(o => o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 position, localScale = new Vector3(1, 1, 1), localEulerAngles;
        public Transform parent
        {
            get => parentTransform;
            set
            {
                if (parentTransform == null) Player.Roots.Remove(gameObject); else parentTransform.children.Remove(this);
                parentTransform = value;
                if (value == null) Player.Roots.Add(gameObject); else value.children.Add(this);
            }
        }
        public void SetAsLastSibling()
        {
            var siblings = parentTransform?.children;
            siblings?.Remove(this);
            siblings?.Add(this);
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        readonly List<(IEnumerator routine, float wakeAt)> routines = new List<(IEnumerator, float)>();
        internal bool awoken, started;
        public void StartCoroutine(IEnumerator routine)
        {
            // A yielded IEnumerator or any other object counts as a one-frame wait; Unity would
            // run a yielded IEnumerator to its end first.
            if (routine.MoveNext())
            {
                routines.Add((routine, Player.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
            }
        }
        internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        internal void Resume()
        {
            var due = routines.FindAll(r => Player.time + 0.0001f >= r.wakeAt);
            routines.RemoveAll(due.Contains);
            due.ForEach(r => StartCoroutine(r.routine));
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public class Sprite : Object { }

    public class Texture : Object
    {
        public int width, height;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// The Unity player's side: scene builders by name, the loaded root objects, and one frame at a time.
    public static class Player
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> Roots = new List<GameObject>();
        public static int frameCount;
        public static float time => frameCount / 30f;
        internal static string pending;
        public static void Reset()
        {
            Roots.Clear();
            frameCount = 0;
            pending = null;
            PlayerPrefs.values = null;
        }
        public static IEnumerable<GameObject> Shown() => Roots.ToList().SelectMany(Shown);
        static IEnumerable<GameObject> Shown(GameObject o) => o.activeSelf
            ? new[] { o }.Concat(o.transform.Cast<Transform>().SelectMany(t => Shown(t.gameObject)))
            : Enumerable.Empty<GameObject>();
        public static void Load(string scene)
        {
            Roots.RemoveAll(o => !o.kept);
            Scenes[scene]();
        }
        public static void Frame()
        {
            var behaviours = Shown().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            // Awake runs on the first frame the object is shown, not when it is created or
            // instantiated as in Unity.
            foreach (var b in behaviours.Where(b => !b.awoken)) { b.awoken = true; b.Call("Awake"); }
            foreach (var b in behaviours.Where(b => !b.started)) { b.started = true; b.Call("Start"); }
            behaviours.ForEach(b => b.Call("Update"));
            behaviours.ForEach(b => b.Resume());
            frameCount++;
            if (pending != null)
            {
                string scene = pending;
                pending = null;
                Load(scene);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Player.pending = sceneName;
    }
}
