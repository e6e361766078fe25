// Stand-in for UnityEngine's Object, GameObject, Component, Behaviour, MonoBehaviour and coroutines.
// This is not UnityEngine: a small plain engine core so the game scripts can run in a console host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        string objectName = "";
        public virtual string name { get { return objectName; } set { objectName = value; } }

        // False when null (no object is ever destroyed here).
        public static implicit operator bool(Object o) { return (object)o != null; }
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !ReferenceEquals(a, b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static Object Instantiate(Object original) { return Copy(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Copy(original); }

        static Object Copy(Object original)
        {
            if ((object)original == null) throw new ArgumentException("The object to instantiate is null.");
            if (original is GameObject g) return GameObject.CloneTree(g);
            if (original is Component c)
            {
                GameObject copy = GameObject.CloneTree(c.gameObject);
                return copy.components[c.gameObject.components.IndexOf(c)];
            }
            return (Object)original.MemberwiseClone();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform t;
        internal bool inScene;
        bool active = true;
        string tagName = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object", (Type[])null) { }
        public GameObject(string name) : this(name, (Type[])null) { }
        public GameObject(string name, params Type[] components)
            : this(name, components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            if (components == null) return;
            foreach (Type type in components) AddComponent(type);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            t = rect ? new RectTransform() : new Transform();
            Attach(t);
            Host.Register(this);
        }

        public Transform transform { get { return t; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get { return tagName; } set { tagName = value; } }
        public bool CompareTag(string tag) { return tagName == tag; }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform p = t; p != null; p = p.parentT) if (!p.gameObject.active) return false;
                return true;
            }
        }

        internal bool Live { get { return inScene && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            Host.ActivityChanged(this, before);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return t;
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour b && !Host.loading && Live) b.Wake();
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (inScene) Host.AddComponent(c);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws; any tag
        /// string is accepted here.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject g in Host.objects) if (g.tagName == tag && g.activeInHierarchy) return g;
            return null;
        }

        /// <summary>
        /// Likewise, an undefined tag gives an empty array here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject g in Host.objects) if (g.tagName == tag && g.activeInHierarchy) found.Add(g);
            return found.ToArray();
        }

        // Deep copy of a hierarchy into the scene (see Object.Instantiate).
        internal static GameObject CloneTree(GameObject src)
        {
            var map = new Dictionary<Object, Object>();
            var made = new List<MonoBehaviour>();
            GameObject root = CopyNode(src, null, map, made);
            root.name = src.name + "(Clone)";
            root.t.localPosition = src.t.position;
            root.t.localRotation = src.t.rotation;
            foreach (MonoBehaviour b in made) MonoBehaviour.Remap(b, map);
            if (root.active && !Host.loading) Host.Activate(Host.Subtree(root, true));
            return root;
        }

        static GameObject CopyNode(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<MonoBehaviour> made)
        {
            var g = new GameObject(src.name, src.t is RectTransform);
            g.tagName = src.tagName;
            g.layer = src.layer;
            g.active = src.active;
            map[src] = g;
            map[src.t] = g.t;
            g.t.localPosition = src.t.localPosition;
            g.t.localRotation = src.t.localRotation;
            g.t.localScale = src.t.localScale;
            if (parent != null) { g.t.parentT = parent.t; parent.t.children.Add(g.t); }
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component k = c.CloneComponent();
                g.Attach(k);
                map[c] = k;
                if (k is MonoBehaviour b) made.Add(b);
            }
            foreach (Transform child in src.t.children) CopyNode(child.gameObject, g, map, made);
            return g;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.t; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public bool CompareTag(string tag) { return go.CompareTag(tag); }

        // Engine hooks for the other stand-in components (not Unity API).
        protected internal virtual void EngineFrame() { }
        protected internal virtual Component CloneComponent() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set { if (on == value) return; on = value; EnabledChanged(); }
        }

        internal virtual void EnabledChanged() { }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal object wait;   // what it yielded last
        internal double until;  // end of a WaitForSeconds
        internal int frame;     // frame it yielded in
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started, onEnabled;
        internal readonly List<Coroutine> routines = new List<Coroutine>();
        Hooks hooks;
        internal Hooks H { get { return hooks ?? (hooks = Hooks.For(GetType())); } }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // On an inactive object this returns null silently, where Unity also logs an error
            // that the coroutine couldn't be started.
            if (routine == null || go == null || !go.Live) return null;
            var c = new Coroutine { routine = routine, owner = this };
            routines.Add(c);
            Host.coroutines.Add(c);
            Host.Step(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in routines) c.done = true;
            routines.Clear();
        }

        // Awake once, then OnEnable, while the object is active in the scene.
        internal void Wake()
        {
            if (!go.Live) return;
            if (!awake) { awake = true; Call(H.awake, null); }
            if (enabled && !onEnabled && go.Live) { onEnabled = true; Call(H.onEnable, null); }
        }

        // The object stopped being active: coroutines end, OnDisable if it was enabled.
        internal void Sleep()
        {
            StopAllCoroutines();
            if (onEnabled) { onEnabled = false; Call(H.onDisable, null); }
        }

        internal void DoStart()
        {
            started = true;
            Call(H.start, null);
        }

        internal override void EnabledChanged()
        {
            if (go == null) return;
            if (enabled && awake && !onEnabled && !Host.loading && go.Live) { onEnabled = true; Call(H.onEnable, null); }
            else if (!enabled && onEnabled) { onEnabled = false; Call(H.onDisable, null); }
        }

        // Calls a lifecycle method; one returning IEnumerator runs as a coroutine. Exceptions are logged.
        internal void Call(MethodInfo m, object arg)
        {
            if (m == null) return;
            object result;
            try { result = m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null); }
            catch (Exception e) { Host.Log(GetType().Name + "." + m.Name, e); return; }
            if (result is IEnumerator routine) StartCoroutine(routine);
        }

        // New instance (constructor runs), then public and [SerializeField] fields copied; arrays copied too.
        protected internal override Component CloneComponent()
        {
            // Every public or [SerializeField] field is copied by reference, except arrays, which
            // are shallow-cloned; Unity's serializer instead gives the copy its own Lists and
            // serializable class instances, and leaves fields of types it cannot serialize, such
            // as Dictionary, at their constructor values.
            var copy = (MonoBehaviour)Activator.CreateInstance(GetType(), true);
            copy.enabled = enabled;
            foreach (FieldInfo f in H.serialized)
            {
                object v = f.GetValue(this);
                if (v is Array a) v = a.Clone();
                f.SetValue(copy, v);
            }
            return copy;
        }

        // Fields pointing into the original hierarchy are pointed at the matching copies.
        internal static void Remap(MonoBehaviour b, Dictionary<Object, Object> map)
        {
            // Only fields holding an Object or an Object[] array are remapped; Unity also
            // redirects references kept in Lists and in nested serializable classes.
            foreach (FieldInfo f in b.H.fields)
            {
                object v = f.GetValue(b);
                Object o = v as Object;
                if ((object)o != null && map.TryGetValue(o, out Object n)) f.SetValue(b, n);
                else if (v is Object[] a)
                    for (int i = 0; i < a.Length; i++)
                        if ((object)a[i] != null && map.TryGetValue(a[i], out Object e)) a[i] = e;
            }
        }
    }

    // Lifecycle methods and fields of a MonoBehaviour type, found once by reflection.
    internal sealed class Hooks
    {
        internal MethodInfo awake, onEnable, onDisable, start, update, fixedUpdate, enter, stay, exit;
        internal readonly List<FieldInfo> fields = new List<FieldInfo>();
        internal readonly List<FieldInfo> serialized = new List<FieldInfo>();
        static readonly Dictionary<Type, Hooks> cache = new Dictionary<Type, Hooks>();

        /// <summary>
        /// Only these nine messages are looked up for a type; Unity also sends others, such as
        /// LateUpdate and OnDestroy.
        /// </summary>
        internal static Hooks For(Type type)
        {
            if (cache.TryGetValue(type, out Hooks h)) return h;
            h = new Hooks
            {
                awake = Find(type, "Awake", false), onEnable = Find(type, "OnEnable", false),
                onDisable = Find(type, "OnDisable", false), start = Find(type, "Start", false),
                update = Find(type, "Update", false), fixedUpdate = Find(type, "FixedUpdate", false),
                enter = Find(type, "OnTriggerEnter", true), stay = Find(type, "OnTriggerStay", true),
                exit = Find(type, "OnTriggerExit", true),
            };
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type k = type; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(all))
                {
                    if (f.IsInitOnly) continue;
                    h.fields.Add(f);
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false)) h.serialized.Add(f);
                }
            cache[type] = h;
            return h;
        }

        static MethodInfo Find(Type type, string name, bool collider)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type k = type; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                foreach (MethodInfo m in k.GetMethods(all))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] p = m.GetParameters();
                    if (collider ? p.Length == 1 && p[0].ParameterType.IsAssignableFrom(typeof(Collider)) : p.Length == 0) return m;
                }
            return null;
        }
    }
}
