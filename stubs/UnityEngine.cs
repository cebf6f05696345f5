// Stand-in for the Unity engine (UnityEngine): objects with components, their lifecycle (Awake, Start, Update,
// OnDestroy), coroutines and the frame loop on game time. No rendering; the host (player/) drives Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>
        /// Destroys at once, within the call, unlike Unity, which defers destruction to the end of
        /// the frame; a component's OnDestroy also runs here even if it never woke, which Unity
        /// skips.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var go = obj as GameObject;
            if (go != null) Engine.DestroyObject(go);
            else if (obj is Component c && !c.destroyed) { c.destroyed = true; c.gameObject.components.Remove(c); Engine.Call(c, "OnDestroy"); }
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            go.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            var go = original as GameObject;
            if (go != null) return (T)(Object)Engine.Clone(go);
            var c = (Component)(Object)original;
            return (T)(Object)Engine.Clone(c.gameObject).GetComponent(c.GetType());
        }

        public static Object Instantiate(Object original) { return Instantiate<Object>(original); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Activating only wakes components that are not yet awake; OnEnable and OnDisable are
        /// never called, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value) Engine.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type);
            c.owner = this;
            components.Add(c);
            if (activeInHierarchy) Engine.Awake(c);
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                list.AddRange(components.OfType<T>());
                foreach (var child in transform.children) list.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Stops at the first component that has the method and throws when none has it, unlike
        /// Unity, which calls it on every MonoBehaviour and only logs an error for a missing
        /// receiver.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var c in components.ToArray())
                if (Engine.Call(c, methodName)) return;
            throw new MissingMethodException(name, methodName);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name { get { return owner.name; } set { owner.name = value; } }

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }

        public Component GetComponent(Type type) { return owner.GetComponent(type); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        /// <summary>
        /// World position is the sum of the parents' local positions; rotation and scale are
        /// ignored, unlike Unity.
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        // As Unity's parent setter: the world position stays.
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

        public Transform GetChild(int index) { return children[index]; }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        /// <summary>
        /// Changing this calls neither OnEnable nor OnDisable, unlike Unity.
        /// </summary>
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            // On an inactive object the routine never runs and a finished Coroutine is returned,
            // where Unity logs an error.
            if (!gameObject.activeInHierarchy)
            {
                co.done = true;
                return co;
            }
            Engine.coroutines.Add(co);
            co.Tick();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Engine.coroutines.Where(c => c.owner == this)) co.done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private float resumeAt;
        private Coroutine waitFor;
        internal int frame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Tick()
        {
            if (done || frame == Engine.frameCount) return;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { done = true; return; }
            if (Time.time < resumeAt || (waitFor != null && !waitFor.done)) return;
            frame = Engine.frameCount;
            waitFor = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                if (done) return;
                var current = top.Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                if (current is WaitForSeconds wait) resumeAt = Time.time + Math.Max(wait.seconds, 0.0001f);
                else if (current is Coroutine other) waitFor = other;
                return;
            }
            done = true;
        }
    }

    // The host's side of the engine: the frame loop, scene loading and the object registry.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        private static string pendingLevel;

        // Game time one frame advances.
        public static float FrameTime = 0.05f;

        // Builds the scene that Application.LoadLevel names.
        public static Action<string> SceneLoader;

        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed); } }

        public static void Step()
        {
            frameCount++;
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                var result = Invoke(b, "Start");
                if (result is IEnumerator routine) b.StartCoroutine(routine);
            }
            foreach (var b in Behaviours().Where(b => b.started))
                if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "Update");
            foreach (var co in coroutines.ToArray()) co.Tick();
            coroutines.RemoveAll(c => c.done);
            if (pendingLevel != null)
            {
                var level = pendingLevel;
                pendingLevel = null;
                foreach (var go in objects.Where(o => !o.keepOnLoad && o.transform.parent == null).ToArray()) DestroyObject(go);
                SceneLoader(level);
            }
        }

        // Destroys every object, kept ones too (the newest first, so a script outlives none it uses), and starts the clock again.
        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).Reverse().ToArray()) DestroyObject(go);
            objects.Clear();
            coroutines.Clear();
            pendingLevel = null;
            AssetBundle.Loaded.Clear();
            Time.time = 0;
        }

        internal static void LoadLevel(string name) { pendingLevel = name; }

        private static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(b => b.enabled && !b.destroyed).ToList();
        }

        internal static void Awake(Component c)
        {
            var b = c as MonoBehaviour;
            if (b != null && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Awake(c);
            foreach (var child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            go.destroyed = true;
            foreach (var child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
            foreach (var c in go.components.ToArray())
            {
                c.destroyed = true;
                if (c is MonoBehaviour b && b.awoken) Call(c, "OnDestroy");
            }
            objects.Remove(go);
        }

        internal static bool Call(object target, string method)
        {
            var m = Find(target.GetType(), method);
            if (m == null) return false;
            m.Invoke(target, null);
            return true;
        }

        private static object Invoke(object target, string method)
        {
            var m = Find(target.GetType(), method);
            return m == null ? null : m.Invoke(target, null);
        }

        private static MethodInfo Find(Type type, string method)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        // Instantiate: copies the hierarchy and the serialized fields, pointing references inside the copy at the copy.
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>();
            var copy = CloneTree(original, null, map);
            foreach (var pair in map)
            {
                if (!(pair.Key is Component) || pair.Key is Transform) continue;
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                        var value = f.GetValue(pair.Key);
                        object mapped;
                        // Values that are not in the copied hierarchy are shared, so a list or any
                        // other reference field points at the original's object, where Unity
                        // copies serializable values.
                        f.SetValue(pair.Value, value != null && map.TryGetValue(value, out mapped) ? mapped : value);
                    }
                }
            }
            if (copy.activeInHierarchy) AwakeTree(copy);
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
            copy.SetActive(false);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.rotation = original.transform.rotation;
            if (parent != null) copy.transform.parent = parent;
            foreach (var c in original.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.owner = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in original.transform.children) CloneTree(child.gameObject, copy.transform, map);
            copy.active = original.activeSelf;
            return copy;
        }
    }
}
