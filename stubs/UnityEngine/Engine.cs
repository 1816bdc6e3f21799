// Stand-in for the Unity engine: the frame loop (messages, coroutines, triggers, mouse, destroys,
// scene loads), time, input, 2D/3D colliders, camera, screen and logging.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Runs the frames that Unity would run; called by the example and the tests.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();
        internal static double now, real;
        internal static int frame;
        internal static Vector3 mouse;
        internal static readonly bool[] downNow = new bool[3];
        static readonly bool[] held = new bool[3], wentDown = new bool[3];
        static bool upPending;
        static GameObject hover, pressed;
        static HashSet<(Component, Component)> pairs2D = new HashSet<(Component, Component)>(), pairs3D = new HashSet<(Component, Component)>();
        static string pendingLoad;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Builds the scene for a level name.</summary>
        public static Action<string> SceneBuilder;
        public static event Action SceneUnloaded;

        /// <summary>Every scene object, in creation order, inactive ones too.</summary>
        public static List<GameObject> SceneObjects => objects.Where(g => g.InScene).ToList();

        /// <summary>A new root object outside the scene, for Instantiate to copy.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

        public static void LoadScene(string name) => pendingLoad = name;
        public static Coroutine Run(IEnumerator routine) => StartCoroutine(null, routine);
        public static void SetMouse(Vector3 screenPosition) => mouse = screenPosition;
        public static void SetMouseButton(int button, bool down)
        {
            if (down && !held[button]) wentDown[button] = true;
            if (!down && held[button] && button == 0) upPending = true;
            held[button] = down;
        }

        /// <summary>Prints an exception the way Unity logs it.</summary>
        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
        }

        public static void Step()
        {
            // Each frame lasts exactly 1/targetFrameRate seconds, or 1/60 when no rate is set,
            // unlike Unity, where deltaTime is the measured time of the last frame.
            float frameTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            frame++;
            Time.deltaTime = frameTime * Time.timeScale;
            now += Time.deltaTime;
            real += frameTime;
            for (int b = 0; b < 3; b++) { downNow[b] = wentDown[b]; wentDown[b] = false; }

            for (int i = 0; i < behaviours.Count; i++)
            {
                var m = behaviours[i];
                if (m.started || !Live(m)) continue;
                Awake(m);
                m.started = true;
                Send(m, "Start");
            }
            Triggers<CircleCollider2D>(pairs2D, c => c.radius, "OnTriggerEnter2D", "OnTriggerStay2D", true);
            // Any two overlapping colliders on different objects trigger, without the Rigidbody or
            // isTrigger Unity requires; no OnTriggerExit is ever sent, and 3D pairs get no
            // OnTriggerStay, unlike Unity.
            Triggers<SphereCollider>(pairs3D, c => c.radius, "OnTriggerEnter", null, false);
            Mouse();
            for (int i = 0, n = behaviours.Count; i < n && i < behaviours.Count; i++)
                if (behaviours[i].started && Live(behaviours[i])) Send(behaviours[i], "Update");
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.frame >= frame) continue;
                if (!ReferenceEquals(co.owner, null) && (co.owner.destroyed || !co.owner.go.activeInHierarchy)) { co.done = true; continue; }
                if (co.until >= 0 && now + 1e-5 < co.until) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
            for (bool any = true; any;)
            {
                any = false;
                for (int i = 0; i < pendingDestroys.Count; i++)
                {
                    var (o, at) = pendingDestroys[i];
                    if (at > now + 1e-5) continue;
                    pendingDestroys.RemoveAt(i--);
                    DestroyNow(o);
                    any = true;
                }
            }
            behaviours.RemoveAll(m => m.destroyed);
            Array.Clear(downNow);
            if (pendingLoad != null)
            {
                var name = pendingLoad;
                pendingLoad = null;
                Unload();
                SceneBuilder?.Invoke(name);
            }
        }

        /// <summary>For tests: unloads the scene without building one and clears time and input.</summary>
        public static void Reset()
        {
            pendingLoad = null;
            Unload();
            now = real = 0;
            frame = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Application.targetFrameRate = -1;
            mouse = Vector3.zero;
            Array.Clear(held); Array.Clear(wentDown); Array.Clear(downNow);
            upPending = false;
        }

        static void Unload()
        {
            foreach (var g in objects.ToArray()) if (g.InScene && g.transform.parentT == null) Kill(g);
            foreach (var g in objects.ToArray()) if (g.InScene) Kill(g);
            objects.Clear();
            behaviours.Clear();
            foreach (var co in coroutines) co.done = true;
            coroutines.Clear();
            pendingDestroys.Clear();
            pairs2D.Clear();
            pairs3D.Clear();
            hover = pressed = null;
            SceneUnloaded?.Invoke();
        }

        static bool Live(MonoBehaviour m) => !m.destroyed && m.enabled && m.go.activeInHierarchy && m.go.InScene;

        internal static void Awake(MonoBehaviour m)
        {
            if (m.awoken || m.destroyed) return;
            m.awoken = true;
            Send(m, "Awake");
        }

        /// <summary>Awake for the components of a scene object (and children) that just became active.</summary>
        internal static void Wake(GameObject g)
        {
            if (!g.InScene || !g.activeInHierarchy) return;
            foreach (var m in g.components.OfType<MonoBehaviour>().ToArray()) Awake(m);
            foreach (var c in g.transform.children.ToArray()) Wake(c.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed || o is Transform) return;
            if (o is GameObject g) Kill(g);
            else if (o is Component c)
            {
                if (c is MonoBehaviour m && m.awoken) Send(m, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var m in g.components.OfType<MonoBehaviour>().ToArray())
                if (m.awoken && !m.destroyed) Send(m, "OnDestroy");
            foreach (var c in g.transform.children.ToArray()) Kill(c.gameObject);
            g.transform.parentT?.children.Remove(g.transform);
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            objects.Remove(g);
        }

        /// <summary>The method of that name with n parameters, the most derived declaration first.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int n)
        {
            if (methods.TryGetValue((type, name, n), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == n && !mi.IsGenericMethodDefinition);
            return methods[(type, name, n)] = found;
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        static void Send(MonoBehaviour m, string message, params object[] args)
        {
            var mi = FindMethod(m.GetType(), message, args.Length);
            if (mi != null) Guard(() => mi.Invoke(m, args.Length == 0 ? null : args));
        }

        static void SendAll(GameObject g, string message, params object[] args)
        {
            foreach (var m in g.components.OfType<MonoBehaviour>().ToArray())
                if (!m.destroyed) Send(m, message, args);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, frame = frame };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Runs a coroutine up to its next yield; a nested IEnumerator runs first, to its end.</summary>
        static void Advance(Coroutine co)
        {
            try
            {
                while (true)
                {
                    var top = co.stack.Peek();
                    if (!top.MoveNext())
                    {
                        co.stack.Pop();
                        if (co.stack.Count == 0) { co.done = true; return; }
                        continue;
                    }
                    if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                    co.until = top.Current is WaitForSeconds w ? now + w.seconds : -1;
                    return;
                }
            }
            catch (Exception e) { co.done = true; LogException(e); }
        }

        internal static void StopInactiveCoroutines()
        {
            foreach (var co in coroutines)
                if (!ReferenceEquals(co.owner, null) && (co.owner.destroyed || !co.owner.go.activeInHierarchy)) co.done = true;
        }

        /// <summary>Enabled colliders of a kind on active scene objects, in creation order.</summary>
        internal static List<T> Colliders<T>() where T : Behaviour =>
            objects.Where(g => g.InScene && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => c.enabled).ToList();

        /// <summary>Collider radius in world units.</summary>
        internal static float WorldRadius(Component c, float radius)
        {
            var s = c.transform.LossyScale;
            return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }

        static void Triggers<T>(HashSet<(Component, Component)> pairs, Func<T, float> radius, string enter, string stay, bool flat) where T : Behaviour
        {
            var cols = Colliders<T>();
            var pos = cols.Select(c => c.transform.position).ToArray();
            var rad = cols.Select(c => WorldRadius(c, radius(c))).ToArray();
            var seen = new HashSet<(Component, Component)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    T a = cols[i], b = cols[j];
                    var d = pos[i] - pos[j];
                    if (flat) d.z = 0;
                    if (a.go == b.go || d.magnitude >= rad[i] + rad[j]) continue;
                    seen.Add((a, b));
                    string message = pairs.Contains((a, b)) ? stay : enter;
                    if (message == null) continue;
                    if (!a.go.destroyed) SendAll(a.go, message, b);
                    if (!b.go.destroyed) SendAll(b.go, message, a);
                }
            pairs.Clear();
            pairs.UnionWith(seen);
        }

        static GameObject Pick<T>(Vector3 point, Func<T, float> radius) where T : Behaviour =>
            Colliders<T>().Where(c => ((Vector2)c.transform.position - (Vector2)point).magnitude <= WorldRadius(c, radius(c)))
                .OrderBy(c => c.transform.position.z).ThenBy(c => ((Vector2)c.transform.position - (Vector2)point).magnitude)
                .Select(c => c.gameObject).FirstOrDefault();

        static void Mouse()
        {
            var cam = Camera.main;
            var point = cam != null ? cam.ScreenToWorldPoint(mouse) : mouse;
            var hit = Pick<CircleCollider2D>(point, c => c.radius) ?? Pick<SphereCollider>(point, c => c.radius);
            if (!ReferenceEquals(hover, hit) && !Object.IsNull(hover)) SendAll(hover, "OnMouseExit");
            hover = hit;
            if (hit != null) SendAll(hit, "OnMouseOver");
            if (downNow[0])
            {
                pressed = hit;
                if (hit != null && !hit.destroyed) SendAll(hit, "OnMouseDown");
            }
            else if (upPending)
            {
                upPending = false;
                if (!Object.IsNull(pressed)) SendAll(pressed, "OnMouseUp");
                pressed = null;
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double until = -1;
        internal int frame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.now;
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// realtimeSinceStartup advances by the fixed frame time per Step, not by wall-clock time
        /// as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.real;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mouse;
        /// <summary>True in the frame after the button went down.</summary>
        public static bool GetMouseButtonDown(int button) => Engine.downNow[button];
    }

    public class Collider2D : Behaviour { }
    public class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; }
    public class Collider : Behaviour { }
    public class SphereCollider : Collider { public float radius { get; set; } = 0.5f; }

    public static class Physics2D
    {
        /// <summary>
        /// Only CircleCollider2D components are tested and no layer mask can be given, unlike
        /// Unity's OverlapCircleAll, which takes an optional layer mask.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Engine.Colliders<CircleCollider2D>().Where(c => ((Vector2)c.transform.position - point).magnitude < radius + Engine.WorldRadius(c, c.radius)).ToArray();

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results)
        {
            var hits = OverlapCircleAll(point, radius);
            int n = Math.Min(hits.Length, results.Length);
            Array.Copy(hits, results, n);
            return n;
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask) =>
            Engine.Colliders<CircleCollider2D>().Where(c =>
            {
                Vector2 p = c.transform.position;
                var nearest = new Vector2(Mathf.Clamp(p.x, Math.Min(pointA.x, pointB.x), Math.Max(pointA.x, pointB.x)),
                                          Mathf.Clamp(p.y, Math.Min(pointA.y, pointB.y), Math.Max(pointA.y, pointB.y)));
                return (layerMask & (1 << c.gameObject.layer)) != 0 && (p - nearest).magnitude < Engine.WorldRadius(c, c.radius);
            }).ToArray();
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        /// <summary>Each new name gets the next layer number from 8.</summary>
        public static int NameToLayer(string layerName)
        {
            // Unlike Unity, which returns -1 for a name not defined in the project, any new name
            // is accepted here.
            if (!layers.TryGetValue(layerName, out int n)) layers[layerName] = n = 8 + layers.Count;
            return n;
        }
    }

    /// <summary>An orthographic camera looking along +z; the screen is Screen.width x Screen.height pixels.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.InScene && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// Projection is always orthographic and the camera's rotation is ignored, unlike Unity,
        /// whose conversions follow the camera's projection and orientation.
        /// </summary>
        float Scale => orthographicSize / (Screen.height / 2f);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Scale, c.y + (p.y - Screen.height / 2f) * Scale, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) / Scale + Screen.width / 2f, (w.y - c.y) / Scale + Screen.height / 2f, w.z - c.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1280 by 720, where in Unity these give the current window or
        /// display size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Application
    {
        /// <summary>
        /// Always false here, so code that checks for mobile takes its desktop path.
        /// </summary>
        public static bool isMobilePlatform => false;
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class QualitySettings
    {
        /// <summary>
        /// vSyncCount is only stored; Step never reads it, while in Unity it sets the frame pacing.
        /// </summary>
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Debug
    {
        /// <summary>
        /// Log only prints to standard output, without Unity's console entry or stack trace.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }
}
