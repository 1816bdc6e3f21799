// Stand-in for the Unity engine: objects, game objects, components, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;

        public virtual string name { get; set; }
        public int GetInstanceID() => id;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => (T)Copy(original, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Copy(original, true, position, rotation);

        /// <summary>Destroyed at the end of the frame.</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0);
        /// <summary>Destroyed at the end of the first frame at least t seconds of scaled time later.</summary>
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.pendingDestroys.Add((obj, Engine.now + t)); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

        static Object Copy(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var root = CopyTree(src, null, map, pairs);
            // Every field of each copied component is copied here, private and unserialized ones
            // included, and references to objects inside the copied tree are pointed at their
            // copies. Unity copies only serialized fields and leaves the others as the new
            // object's field initializers set them.
            foreach (var (from, to) in pairs)
                foreach (var f in CopiedFields(from.GetType()))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            root.name = src.name + "(Clone)";
            if (placed) { root.transform.lp = position; root.transform.angle = rotation.angle; }
            foreach (var (_, to) in pairs)
                if (to is MonoBehaviour m && m.go.activeInHierarchy) Engine.Awake(m);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            if (src.transform is RectTransform r) g.ReplaceTransform(new RectTransform { sizeDelta = r.sizeDelta });
            var t = g.transform;
            t.lp = src.transform.lp; t.angle = src.transform.angle; t.ls = src.transform.ls;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            map[src] = g;
            map[src.transform] = t;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                n.id = ++nextId;
                n.go = g;
                g.components.Add(n);
                if (n is MonoBehaviour m) Engine.behaviours.Add(m);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in src.transform.children.ToArray()) CopyTree(child.gameObject, t, map, pairs);
            return g;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>Every instance field from the runtime type up to Component (engine bookkeeping stays out).</summary>
        static List<FieldInfo> CopiedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; t != typeof(Component); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fieldCache[type] = list;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : v;
            // A copied UnityEvent starts with no listeners in this stub, unlike Unity, which
            // copies an event's persistent listeners with the object.
            if (v is Events.UnityEvent) return Activator.CreateInstance(v.GetType());
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) n.Add(Remap(x, map));
                return n;
            }
            return v;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool prefab;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);
        /// <summary>Part of the running scene: not destroyed and not under a prefab root.</summary>
        internal bool InScene => !destroyed && !transform.root.gameObject.prefab;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        internal void ReplaceTransform(Transform t)
        {
            var old = transform;
            t.go = this; t.lp = old.lp; t.angle = old.angle; t.ls = old.ls; t.parentT = old.parentT;
            t.children.AddRange(old.children);
            foreach (var c in t.children) c.parentT = t;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = t;
            components[0] = transform = t;
            old.destroyed = true;
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value) Engine.Wake(this); else Engine.StopInactiveCoroutines();
        }

        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => g.name == name && g.InScene && g.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type.Namespace == "UnityEngine.UI")
                if (!(transform is RectTransform)) ReplaceTransform(new RectTransform());
            if (type == typeof(RectTransform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            // The serializer never leaves public arrays and lists null.
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour m)
            {
                Engine.behaviours.Add(m);
                if (InScene && activeInHierarchy) Engine.Awake(m);
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        /// <summary>
        /// Inactive children are searched too in this stub, unlike Unity, whose
        /// GetComponentInChildren and GetComponentsInChildren skip components on inactive objects
        /// unless asked to include them.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public Component GetComponentInChildren(Type type) => (Component)Tree().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
        /// <summary>The object itself and all its children, depth first.</summary>
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components.OfType<T>()).ToArray();
        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.ToArray().SelectMany(c => c.gameObject.Tree()));

        /// <summary>Calls the method of that name on every MonoBehaviour here: no parameter when value is null, else one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            int n = value == null ? 0 : 1;
            bool found = false;
            foreach (var m in components.OfType<MonoBehaviour>().ToArray())
            {
                var mi = Engine.FindMethod(m.GetType(), methodName, n);
                if (mi == null) continue;
                found = true;
                Engine.Guard(() =>
                {
                    var p = n == 0 ? null : mi.GetParameters()[0].ParameterType;
                    var arg = n == 0 || p.IsInstanceOfType(value) ? value : Convert.ChangeType(value, p, System.Globalization.CultureInfo.InvariantCulture);
                    mi.Invoke(m, n == 0 ? null : new[] { arg });
                });
            }
            if (!found) Console.WriteLine("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this only stores the flag in this stub, unlike Unity, where enabling or
        /// disabling a behaviour also calls its OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Console.WriteLine("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }
    }

    /// <summary>Position, scale and rotation about z, relative to the parent.</summary>
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal float angle;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Quaternion localRotation { get => Quaternion.Euler(0, 0, angle); set => angle = value.angle; }
        /// <summary>
        /// The setter keeps only z in this stub, unlike Unity, which keeps all three angles.
        /// </summary>
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => angle = value.z; }
        public Vector3 position
        {
            get => parentT == null ? lp : parentT.ToWorld(lp);
            set => lp = parentT == null ? value : parentT.ToLocal(value);
        }
        public Transform parent { get => parentT; }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);

        /// <summary>
        /// Only the z angle is applied in this stub, unlike Unity, where Rotate also turns about x
        /// and y.
        /// </summary>
        public void Rotate(float x, float y, float z) => angle += z;
        public void Rotate(Vector3 axis, float degrees) => angle += degrees * axis.z;

        /// <summary>Keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform p)
        {
            Vector3 wp = position, wl = LossyScale;
            float wa = WorldAngle;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            position = wp;
            angle = wa - (p?.WorldAngle ?? 0);
            ls = p == null ? wl : Div(wl, p.LossyScale);
            Engine.Wake(gameObject);
        }

        internal float WorldAngle => angle + (parentT?.WorldAngle ?? 0);
        internal Vector3 LossyScale => parentT == null ? ls : Mul(parentT.LossyScale, ls);
        internal Vector3 ToWorld(Vector3 p)
        {
            var v = localRotation * Mul(p, ls) + lp;
            return parentT == null ? v : parentT.ToWorld(v);
        }
        internal Vector3 ToLocal(Vector3 w)
        {
            if (parentT != null) w = parentT.ToLocal(w);
            return Div(Quaternion.Euler(0, 0, -angle) * (w - lp), ls);
        }
        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }

    /// <summary>The transform of UI objects.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
