// Engine stand-in (UnityEngine): the frame loop, scenes, lifecycle messages, Time, Input, Application, Screen, Debug.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the imitation engine by hand. Step advances one fixed 1/60 s frame: it loads any
    /// pending scene, then calls Start, physics, Update, coroutines, tweens and LateUpdate in that
    /// order. The lifecycle helpers send Awake, OnEnable, OnDisable and OnDestroy by reflection as
    /// objects are built, toggled or destroyed.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        public static event Action<string> Report;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool building;
        internal static string pending, current = "";
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();

        internal static void Say(string line) => Report?.Invoke(line);

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name);
            MakePrefab(g);
            return g;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60f); i > 0; i--) Step();
        }

        public static void Step()
        {
            if (pending != null) Load(pending);
            Time.frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.timeD += Time.deltaTime;
            Time.realD += FrameTime;
            foreach (var d in doomed.Where(d => d.at <= Time.timeD + 1e-6).ToList()) { doomed.Remove(d); DestroyNow(d.obj); }

            var live = LiveObjects();
            var behaviours = live.SelectMany(g => g.comps).OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours)
                if (Running(b) && b.awoken && !b.started) { b.started = true; Call(b, "Start"); }
            // No FixedUpdate message is ever sent here, while Unity calls it on each fixed physics
            // step.
            PhysicsSim.Step(live, Time.deltaTime);
            foreach (var b in behaviours) if (Running(b) && b.started) Call(b, "Update");
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.Live) { co.done = true; continue; }
                if (Time.frameCount < co.frame || Time.timeD + 1e-6 < co.until) continue;
                co.www?.Wait();
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            foreach (var b in behaviours) if (Running(b) && b.started) Call(b, "LateUpdate");
            Input.ClearEdges();
        }

        static bool Running(MonoBehaviour b) => !b.destroyed && b.enabled && b.go.Live;

        public static void Reset()
        {
            foreach (var g in objects.ToList()) if (g.transform.parentT == null) DestroyNow(g);
            objects.Clear(); coroutines.Clear(); doomed.Clear();
            pending = null; current = ""; building = false;
            Time.timeD = Time.realD = 0; Time.frameCount = 0; Time.deltaTime = 0; Time.timeScale = 1;
            Input.Reset();
            AudioListener.pause = false; AudioListener.volume = 1;
            PhysicsSim.Reset();
            DG.Tweening.DOTween.Clear();
        }

        public static void MouseDown(Vector2 pos) { Input.mousePosition = pos; Input.held = Input.down = true; }
        public static void MouseUp(Vector2 pos) { Input.mousePosition = pos; Input.held = false; Input.up = true; }
        public static void KeyDown(KeyCode key) { Input.keys.Add(key); Input.keyNames.Add(key.ToString().ToLowerInvariant()); }
        public static void KeyDown(string name)
        {
            Input.keyNames.Add(name.ToLowerInvariant());
            if (Enum.TryParse(name, true, out KeyCode k)) Input.keys.Add(k);
        }

        static void Load(string name)
        {
            pending = null;
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
            foreach (var g in objects.ToList()) if (g.transform.parentT == null && !g.keep) DestroyNow(g);
            current = name;
            building = true;
            try { build(); } finally { building = false; }
            var snap = objects.ToList();
            foreach (var g in snap)
                foreach (var c in g.comps.ToList())
                    if (g.Live && !c.awoken && !c.destroyed) { c.awoken = true; Call(c, "Awake"); }
            foreach (var g in snap)
                foreach (var c in g.comps.ToList())
                    if (g.Live && c.awoken && !c.destroyed && c is Behaviour b && b.enabled && !c.enabledCalled) { c.enabledCalled = true; Call(c, "OnEnable"); }
        }

        // ---- objects and lifecycle ----
        internal static List<GameObject> LiveObjects() => objects.Where(g => g.Live).ToList();

        internal static List<GameObject> Subtree(GameObject g)
        {
            var list = new List<GameObject> { g };
            for (int i = 0; i < list.Count; i++) list.AddRange(list[i].transform.children.Select(t => t.gameObject));
            return list;
        }

        internal static void MakePrefab(GameObject g)
        {
            foreach (var o in Subtree(g)) o.prefab = true;
            objects.RemoveAll(o => o.prefab);
        }

        internal static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !c.enabledCalled && !c.destroyed && c.go.Live) { c.enabledCalled = true; Call(c, "OnEnable"); }
        }

        static void Disable(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Call(c, "OnDisable");
        }

        internal static void SetEnabledState(Behaviour b, bool on)
        {
            if (!on) Disable(b);
            else if (!b.enabledCalled) { b.enabledCalled = true; Call(b, "OnEnable"); }
        }

        internal static void ChangeActivity(GameObject g, Action change)
        {
            var sub = Subtree(g);
            var before = sub.Select(o => o.Live).ToArray();
            change();
            for (int i = 0; i < sub.Count; i++)
            {
                bool now = sub[i].Live;
                if (now && !before[i] && !building)
                    foreach (var c in sub[i].comps.ToList()) { if (!sub[i].Live) break; Wake(c); }
                else if (!now && before[i])
                    foreach (var c in sub[i].comps.ToList())
                    {
                        Disable(c); StopCoroutines(co => co.owner == c);
                        if (c is Rigidbody2D rb) rb.velocity = Vector2.zero;   // a body leaves the simulation at rest
                    }
            }
        }

        internal static void DestroyLater(Object obj, float t) => doomed.Add((obj, Time.timeD + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                var sub = Subtree(g);
                foreach (var o in sub) foreach (var c in o.comps.ToList()) Disable(c);
                foreach (var o in sub)
                    foreach (var c in o.comps.ToList()) { if (c.awoken) Call(c, "OnDestroy"); c.destroyed = true; }
                g.transform.parentT?.children.Remove(g.transform);
                g.transform.parentT = null;
                foreach (var o in sub) o.destroyed = true;
                objects.RemoveAll(o => o.destroyed);
                StopCoroutines(co => co.owner.destroyed);
            }
            else if (obj is Transform) Debug.LogError("Destroying the Transform component is not permitted");
            else if (obj is Component c)
            {
                Disable(c);
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.go.comps.Remove(c);
                StopCoroutines(co => co.owner == c);
            }
            else obj.destroyed = true;
        }

        // ---- messages by reflection ----
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Lookup(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methodCache[(type, name)] = m;
        }

        // Calls a lifecycle message (any visibility); an exception is logged and the frame goes on, as in Unity.
        internal static void Call(Component c, string name, object arg = null)
        {
            if (!(c is MonoBehaviour)) return;
            var m = Lookup(c.GetType(), name);
            if (m == null) return;
            var ps = m.GetParameters();
            if (ps.Length == 1 && !(arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return;
            Invoke(m, c, ps.Length == 1 ? new[] { arg } : null);
        }

        static void Invoke(MethodBase m, object target, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Broadcast(string name, object arg = null)
        {
            foreach (var c in LiveObjects().SelectMany(g => g.comps).ToList()) Call(c, name, arg);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.go.Live) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); return null; }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (var c in coroutines) if (which(c)) c.done = true;
        }

        static void Advance(Coroutine co)
        {
            object y;
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
                y = co.routine.Current;
            }
            catch (Exception e) { Debug.LogException(e); co.done = true; return; }
            co.frame = Time.frameCount + 1;
            co.until = y is WaitForSeconds w ? Time.timeD + w.seconds : 0;
            co.www = y as WWW;
        }
    }

    public static class Time
    {
        internal static double timeD, realD;
        public static float time => (float)timeD;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// realtimeSinceStartup advances by a fixed 1/60 s on each Step, unaffected by timeScale,
        /// rather than following the wall clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)realD;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        internal static bool held, down, up;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<string> keyNames = new HashSet<string>();
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 is tracked, so any other mouse button always reads as not pressed here.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && (held || down);
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        /// <summary>
        /// Only "Fire1" exists, and it is bound to the left mouse button alone. Any other name
        /// gives false here, whereas Unity throws for a button that is not set up in its input
        /// manager.
        /// </summary>
        public static bool GetButton(string buttonName) => buttonName == "Fire1" && GetMouseButton(0);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// An unknown key name gives false here rather than the exception Unity throws.
        /// </summary>
        public static bool GetKeyDown(string name) => keyNames.Contains(name.ToLowerInvariant());
        internal static void ClearEdges() { down = up = false; keys.Clear(); keyNames.Clear(); }
        internal static void Reset() { ClearEdges(); held = false; mousePosition = Vector3.zero; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum SystemLanguage { English = 10, Polish = 30, Unknown = 42 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static void LoadLevel(string name) => Engine.pending = name;
        public static string loadedLevelName => Engine.current;
        public static bool isLoadingLevel => Engine.pending != null;
        /// <summary>
        /// platform and internetReachability are fixed values here. systemLanguage below can be
        /// set, unlike Unity's read-only property.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Only reports the address through Engine.Report and opens nothing.
        /// </summary>
        public static void OpenURL(string url) => Engine.Say("open " + url);
        public static void Quit()
        {
            // The program keeps running after Quit here. Unity ends the application.
            Engine.Say("quit");
            Engine.Broadcast("OnApplicationPause", true);
            Engine.Broadcast("OnApplicationQuit");
        }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Debug
    {
        /// <summary>
        /// Messages are written to the standard error stream rather than to the Unity console.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.current };
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }
}
