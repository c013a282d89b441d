// Stand-in for the Unity engine (UnityEngine), not the engine itself: objects, components,
// the transform tree and coroutines, as the game's scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;

        /// <summary>
        /// Anything but a GameObject throws an InvalidCastException here, while Unity, given a
        /// component, clones that component's whole object and returns the copied component.
        /// </summary>
        public static Object Instantiate(Object original) => EngineHost.Clone((GameObject)original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            EngineHost.Clone((GameObject)original, position, rotation);
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj != null) EngineHost.destroyQueue.Add((obj, EngineHost.time + t));
        }
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
        public static Object FindObjectOfType(Type type) =>
            EngineHost.Components<Component>().FirstOrDefault(type.IsInstanceOfType);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            AddComponent<Transform>();
            if (inScene) EngineHost.roots.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes in this stub; Unity also calls OnEnable or OnDisable on the
        /// object's scripts when SetActive changes its state.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public Renderer renderer => GetComponent<Renderer>();
        public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();

        /// <summary>
        /// Awake waits for the next EngineHost.Step in this stub, while Unity calls Awake, and
        /// OnEnable, at once when the object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        // A name or a path such as "BugWords/bug-word/letter-follow-point", active objects only.
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (go.name != path[0]) continue;
                Transform t = go.transform;
                for (int i = 1; i < path.Length && t != null; i++)
                    t = t.children.FirstOrDefault(c => c.name == path[i] && c.gameObject.active);
                if (t != null) return t.gameObject;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineHost.SceneObjects().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public Renderer renderer => gameObject.renderer;
        public Rigidbody2D rigidbody2D => gameObject.rigidbody2D;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        // A method that returns void is still called, and nothing is left running.
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = EngineHost.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            object result = EngineHost.Call(this, method, value == null ? null : new[] { value });
            return result is IEnumerator routine ? EngineHost.StartCoroutine(this, routine, methodName) : null;
        }
        public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(this, methodName);
        public void StopAllCoroutines() => EngineHost.StopCoroutines(this, null);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal double resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Position is the parent's position plus localPosition; rotation is the transform's own.
    public sealed class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            // Parent rotation and scale are left out here, whereas Unity's world position applies
            // them to localPosition.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        // Setting the parent keeps the world position.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                if (parentTransform != null) parentTransform.children.Remove(this);
                else EngineHost.roots.Remove(gameObject);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                else EngineHost.roots.Add(gameObject);
                position = world;
            }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        // A name or a path below this transform; inactive children are found too.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
                if ((t = t?.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }
        /// <summary>
        /// Adds straight to localPosition, while Unity's Translate moves along the object's own
        /// rotated axes by default.
        /// </summary>
        public void Translate(Vector3 translation) => localPosition += translation;
    }
}
