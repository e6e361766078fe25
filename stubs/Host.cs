// Stand-in for UnityEngine's player loop (Time, Input, Screen, Application, SceneManager) plus the Host
// API a console program drives it with. This is not UnityEngine: a small plain reimplementation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<Action> scenes = new List<Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> engines = new List<Component>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<Type, bool> hasFrameHook = new Dictionary<Type, bool>();
        static readonly HashSet<string> logged = new HashSet<string>();
        // Host-side: every script exception logged, so a host or test can tell a clean run.
        public static readonly List<string> errors = new List<string>();
        internal static bool loading;
        internal static int pending = -1;
        internal static int frame;
        internal static double time, fixedTime, now;  // now = what Time.time reads
        internal static float delta;
        internal static bool held;
        internal static Vector3 mouse;

        public static bool quit;

        public static void AddScene(Action build) { scenes.Add(build); }

        public static void LoadScene(int index)
        {
            pending = -1;
            foreach (GameObject g in objects) g.inScene = false;
            foreach (Coroutine c in coroutines) c.done = true;
            objects.Clear(); behaviours.Clear(); engines.Clear(); colliders.Clear(); coroutines.Clear();
            Physics.pairs.Clear();
            loading = true;
            try { scenes[index](); }
            finally { loading = false; }
            foreach (GameObject g in objects.ToArray())
                if (g.inScene && g.transform.parentT == null && g.activeSelf) Activate(Subtree(g, true));
        }

        public static void Prefab(GameObject root)
        {
            if (root.transform.parentT != null)
            {
                root.transform.parentT.children.Remove(root.transform);
                root.transform.parentT = null;
            }
            foreach (GameObject g in Subtree(root, false)) g.inScene = false;
            objects.RemoveAll(g => !g.inScene);
            behaviours.RemoveAll(c => !c.gameObject.inScene);
            engines.RemoveAll(c => !c.gameObject.inScene);
            colliders.RemoveAll(c => !c.gameObject.inScene);
        }

        public static void Frame()
        {
            frame++;
            // Each frame advances exactly 1/60 s times timeScale in this stub, whereas Unity
            // measures real elapsed time, so deltaTime here never varies with load.
            double dt = 1.0 / 60.0 * Time.timeScale;
            time += dt;
            now = time;
            delta = (float)dt;
            if (pending >= 0) LoadScene(pending);
            StartPass();
            double step = Time.fixedDeltaTime;
            while (fixedTime + step <= time + 1e-9)
            {
                fixedTime += step;
                now = fixedTime;
                delta = (float)step;
                CallAll(true);
                Physics.TriggerPass();
            }
            now = time;
            delta = (float)dt;
            StartPass();
            CallAll(false);
            foreach (Component c in engines.ToArray())
                if (c.gameObject.Live)
                    try { c.EngineFrame(); } catch (Exception e) { Log(c.GetType().Name + ".EngineFrame", e); }
            ResumeCoroutines();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Pointer(bool held, float x, float y)
        {
            Host.held = held;
            mouse = new Vector3(x, y, 0f);
        }

        public static List<GameObject> SceneObjects() { return new List<GameObject>(objects); }

        internal static void Register(GameObject g)
        {
            g.inScene = true;
            objects.Add(g);
            foreach (Component c in g.components) AddComponent(c);
        }

        internal static void AddComponent(Component c)
        {
            if (c is MonoBehaviour b) behaviours.Add(b);
            if (c is Collider k) colliders.Add(k);
            Type type = c.GetType();
            if (!hasFrameHook.TryGetValue(type, out bool hook))
            {
                var m = type.GetMethod("EngineFrame", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
                hasFrameHook[type] = hook = m.DeclaringType != typeof(Component);
            }
            if (hook) engines.Add(c);
        }

        // The object's activeInHierarchy may have changed: lifecycle for every object of its subtree.
        internal static void ActivityChanged(GameObject g, bool before)
        {
            if (!g.inScene || loading) return;
            bool after = g.activeInHierarchy;
            if (before == after) return;
            List<GameObject> list = Subtree(g, true);
            if (after) Activate(list);
            else
                foreach (GameObject o in list)
                    if (!o.activeInHierarchy)
                        foreach (Component c in o.components.ToArray())
                            if (c is MonoBehaviour b) b.Sleep();
        }

        internal static void Activate(List<GameObject> list)
        {
            foreach (GameObject g in list)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour b) b.Wake();
        }

        // Pre-order; activeOnly skips children that are inactive themselves.
        internal static List<GameObject> Subtree(GameObject root, bool activeOnly)
        {
            var list = new List<GameObject>();
            Collect(root, list, activeOnly);
            return list;
        }

        static void Collect(GameObject g, List<GameObject> list, bool activeOnly)
        {
            list.Add(g);
            foreach (Transform c in g.transform.children.ToArray())
                if (!activeOnly || c.gameObject.activeSelf) Collect(c.gameObject, list, activeOnly);
        }

        static void StartPass()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.started && b.awake && b.enabled && b.gameObject.Live) b.DoStart();
        }

        static void CallAll(bool fixedStep)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                var m = fixedStep ? b.H.fixedUpdate : b.H.update;
                if (m == null || !b.awake || !b.enabled || !b.gameObject.Live) continue;
                if (!b.started)
                {
                    b.DoStart();
                    if (!b.enabled || !b.gameObject.Live) continue;
                }
                b.Call(m, null);
            }
        }

        // Runs a coroutine up to its next yield.
        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Log(c.owner.GetType().Name + " coroutine", e); more = false; }
            if (c.done) return;
            if (!more) { c.done = true; c.owner.routines.Remove(c); return; }
            c.wait = c.routine.Current;
            c.frame = frame;
            if (c.wait is WaitForSeconds w) c.until = now + w.seconds;
        }

        static void ResumeCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.frame >= frame) continue;
                if (!c.owner.gameObject.Live) { c.done = true; c.owner.routines.Remove(c); continue; }
                if (c.wait is WaitForSeconds && now < c.until) continue;
                if (c.wait is Coroutine other && !other.done) continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // As the engine does, an exception in a script is logged and the game goes on (repeats are not logged again).
        internal static void Log(string where, Exception e)
        {
            errors.Add(where + ": " + e.Message);
            if (logged.Add(where + e.GetType().Name + e.Message)) Console.Error.WriteLine("Exception in " + where + ": " + e);
        }
    }

    public static class Time
    {
        public static float time { get { return (float)Host.now; } }
        public static float deltaTime { get { return Host.delta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Host.mouse; } }
        /// <summary>
        /// Only "Fire1" is known here, tied to Host.Pointer; any other name gives false in this
        /// stub, unlike Unity, which reads the Input Manager and throws for an undefined button.
        /// </summary>
        public static bool GetButton(string buttonName) { return buttonName == "Fire1" && Host.held; }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1280 by 720 in this stub, unlike Unity, which reports the
        /// actual screen or window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public enum SystemLanguage { Chinese, English, French, German, Japanese, Korean, Spanish, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        /// <summary>
        /// Only stored: Frame still steps 1/60 s whatever this holds, unlike Unity, which paces
        /// frames to this value.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only sets Host.quit for the host loop to read; unlike a Unity player, nothing closes
        /// here.
        /// </summary>
        public static void Quit() { Host.quit = true; }

        // From the environment, read on every access: LC_ALL, LC_MESSAGES, then LANG.
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Any locale other than Chinese or English, such as fr_FR, gives Unknown in this
                // stub, unlike Unity, which reports the system's language, such as French.
                string v = "";
                foreach (string name in new[] { "LC_ALL", "LC_MESSAGES", "LANG" })
                {
                    v = Environment.GetEnvironmentVariable(name) ?? "";
                    if (v != "") break;
                }
                v = v.Replace('-', '_');
                if (v.StartsWith("zh_TW", StringComparison.OrdinalIgnoreCase) || v.StartsWith("zh_HK", StringComparison.OrdinalIgnoreCase)) return SystemLanguage.ChineseTraditional;
                if (v.StartsWith("zh", StringComparison.OrdinalIgnoreCase)) return SystemLanguage.ChineseSimplified;
                if (v == "" || v == "C" || v == "POSIX" || v.StartsWith("C.") || v.StartsWith("en", StringComparison.OrdinalIgnoreCase)) return SystemLanguage.English;
                return SystemLanguage.Unknown;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Done at the start of the next Host.Frame().
        public static void LoadScene(int sceneBuildIndex) { Host.pending = sceneBuildIndex; }
    }
}
