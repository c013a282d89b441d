// Stand-in for the Unity engine (UnityEngine), not the engine itself: the scene and the frame
// loop, which the host (a test or the example) drives frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float fixedDeltaTime = 0.02f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static double time, fixedTime;
        internal static int frameCount;

        // Empties the scene and sets time, input and the recorded requests back to their start.
        public static void Clear()
        {
            roots.Clear(); destroyQueue.Clear(); coroutines.Clear(); Physics.overlaps.Clear();
            time = fixedTime = 0; frameCount = 0;
            Time.deltaTime = 0;
            Input.Reset();
            Resources.assets.Clear();
            Application.requestedLevel = null;
            Handheld.playedMovie = null;
        }

        // Takes an object out of the scene: it stays a prefab until it is instantiated.
        public static GameObject Prefab(GameObject go)
        {
            roots.Remove(go);
            return go;
        }

        // One frame: Awake, Start, the fixed steps with their triggers, Update, coroutines,
        // LateUpdate, then the destroys that are due.
        public static void Step(float deltaTime = 1f / 60)
        {
            frameCount++;
            time += deltaTime;
            // Only Awake and Start are sent here: this stub never sends OnEnable, which Unity
            // calls after Awake on each enabled script, nor OnDisable.
            foreach (var b in Behaviours(false).Where(b => !b.awoken)) { b.awoken = true; Send(b, "Awake"); }
            foreach (var b in Behaviours(false).Where(b => b.enabled && !b.started))
            {
                b.started = true;
                if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine, "Start");
            }
            Time.deltaTime = fixedDeltaTime;
            while (fixedTime + fixedDeltaTime <= time + 1e-6)
            {
                fixedTime += fixedDeltaTime;
                foreach (var b in Behaviours(true)) Send(b, "FixedUpdate");
                Physics.CheckTriggers();
            }
            Time.deltaTime = deltaTime;
            foreach (var b in Behaviours(true)) Send(b, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (frameCount >= c.resumeFrame && time >= c.resumeTime) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var b in Behaviours(true)) Send(b, "LateUpdate");
            foreach (var d in destroyQueue.Where(d => d.at <= time + 1e-6).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        public static void Run(float seconds, float deltaTime = 1f / 60)
        {
            for (double end = time + seconds - 1e-6; time < end;) Step(deltaTime);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            var stack = new Stack<Transform>(roots.ToArray().Reverse().Select(g => g.transform));
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (!t.gameObject.active) continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        // The components of type T on the active objects of the scene, in hierarchy order.
        internal static IEnumerable<T> Components<T>() => SceneObjects().SelectMany(g => g.components.OfType<T>());

        static List<MonoBehaviour> Behaviours(bool started) =>
            Components<MonoBehaviour>().Where(b => !started || (b.started && b.enabled)).ToList();

        static object Send(MonoBehaviour b, string message)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return null;
            var method = FindMethod(b.GetType(), message, 0, false);
            return method == null ? null : Call(b, method, null);
        }

        /// <summary>
        /// A message that no script takes is dropped without a word here, while Unity's
        /// SendMessage, with its default of requiring a receiver, logs an error.
        /// </summary>
        internal static void SendMessage(GameObject go, string message, object value)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                var method = FindMethod(b.GetType(), message, 1, false);
                if (method != null && !b.destroyed) Call(b, method, new[] { value });
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int args, bool required = true)
        {
            if (!methods.TryGetValue((type, name, args), out var method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                methods[(type, name, args)] = method;
            }
            if (method == null && required) throw new MissingMethodException(type.Name, name);
            return method;
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        // Runs the routine up to its first yield at once, as Unity does.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            if (!c.routine.MoveNext() || c.done) { c.done = true; return; }
            c.resumeFrame = frameCount + 1;
            // Only WaitForSeconds holds a routine past the next frame; any other yielded value, a
            // nested Coroutine included, resumes one frame later in this stub, while Unity waits
            // for a yielded Coroutine to finish.
            c.resumeTime = c.routine.Current is WaitForSeconds w ? time + w.seconds - 1e-6 : 0;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && (name == null || c.name == name))) c.done = true;
        }

        /// <summary>
        /// No OnDestroy is sent in this stub, unlike Unity, which calls OnDestroy on the scripts of
        /// each object it destroys.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        // Copies a whole tree with its components' public fields (and the stand-in's own state),
        // pointing references inside the tree at the copies, then calls Awake.
        internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The object to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, map);
            copy.name = original.name + "(Clone)";
            copy.transform.parentTransform = null;
            roots.Add(copy);
            copy.transform.localPosition = position ?? original.transform.position;
            copy.transform.rotation = rotation ?? original.transform.rotation;
            // Copies public fields, and every field of a type in the stub's own assembly, without
            // looking at SerializeField or NonSerialized, which decide what Unity copies.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.IsPublic || t.Assembly == typeof(EngineHost).Assembly)
                            f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            foreach (var g in Subtree(copy))
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) { b.awoken = true; Send(b, "Awake"); }
            return copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false) { tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            foreach (var c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentTransform = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        static IEnumerable<GameObject> Subtree(GameObject go) =>
            go.active ? new[] { go }.Concat(go.transform.children.SelectMany(c => Subtree(c.gameObject))) : new GameObject[0];

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : value;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
