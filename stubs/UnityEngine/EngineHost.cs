// Stand-in for the Unity engine's player loop (UnityEngine): the host's side of the engine, used by
// example/ and tests/ only. It registers scenes and templates, runs frames in the engine's order and
// feeds in what a phone would: touches on colliders, keys, screen touches, trigger exits and the app
// going to the background. No physics and no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1 / 60f;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> templateMakers = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static bool building, makingTemplate;
        internal static string pendingScene;
        internal static bool quitRequested;

        public static string CurrentScene { get; private set; }
        public static bool QuitRequested => quitRequested;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterTemplate(string path, Func<GameObject> make) => templateMakers[path] = make;

        /// <summary>Builds objects that stay out of the scene, as a prefab does, for Instantiate to copy.</summary>
        public static GameObject MakeTemplate(Func<GameObject> make)
        {
            makingTemplate = true;
            try { return make(); } finally { makingTemplate = false; }
        }

        internal static GameObject Template(string path)
        {
            if (!templates.TryGetValue(path, out var t) && templateMakers.TryGetValue(path, out var make))
                templates[path] = t = MakeTemplate(make);
            return t;
        }

        /// <summary>Back to a fresh start: no scene, no saved prefs, time at zero.</summary>
        public static void Reset()
        {
            ClearScene();
            templates.Clear();
            pendingScene = CurrentScene = null;
            quitRequested = false;
            Time.time = 0;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
            Input.held.Clear();
            Input.touchList.Clear();
            Input.EndFrame();
            AudioListener.volume = 1;
            Application.platform = RuntimePlatform.Android;
            Advertisements.Advertisement.ResetStandIn();
        }

        /// <summary>One frame: a pending scene swap, then Start, Update, coroutines, LateUpdate and due destroys.</summary>
        public static void Frame()
        {
            if (pendingScene != null) Swap();
            Time.unscaledDeltaTime = FrameTime;
            // Each frame adds a fixed 1/60 s times timeScale, unlike Unity, where deltaTime is the
            // measured time since the last frame; game time follows real time only when the host
            // paces frames.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Live())
                if (!b.started && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Call(b, "Start"); }
            foreach (var b in Live())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, "Update");
            foreach (var co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) coroutines.Remove(co);
                else if (Time.time >= co.resumeAt && coroutines.Contains(co)) Advance(co);
            }
            foreach (var b in Live())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, "LateUpdate");
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        /// <summary>Destroys the scene's objects with their coroutines and pending destroys.</summary>
        static void ClearScene()
        {
            foreach (var go in objects) go.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
        }

        static List<MonoBehaviour> Live() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Swap()
        {
            string name = pendingScene;
            pendingScene = null;
            ClearScene();
            if (!scenes.TryGetValue(name, out var build))
            {
                Console.WriteLine("[scene] no scene named " + name);
                return;
            }
            Console.WriteLine("[scene] " + name);
            CurrentScene = name;
            building = true;
            try { build(); } finally { building = false; }
            foreach (var go in objects.Where(o => o.transform.parent == null && o.activeInHierarchy).ToList()) Activated(go);
        }

        internal static void Created(GameObject go)
        {
            if (makingTemplate) go.isTemplate = true;
            else objects.Add(go);
        }

        /// <summary>Awake, then OnEnable, for the behaviours of an object that has just become active, and of its children.</summary>
        internal static void Activated(GameObject go)
        {
            if (building || go.isTemplate) return;
            foreach (var b in go.transform.GetComponentsInChildren<MonoBehaviour>()) Wake(b);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b && !building && !c.gameObject.isTemplate && c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static Object Instantiate(Object original)
        {
            var copy = Clone((GameObject)original, null);
            copy.name = original.name + "(Clone)";
            if (copy.activeInHierarchy) Activated(copy);
            return copy;
        }

        static GameObject Clone(GameObject g, Transform parent)
        {
            var c = new GameObject(g.name) { tag = g.tag };
            c.activeSelf = g.activeSelf;
            c.transform.SetParent(parent, false);
            c.transform.localPosition = g.transform.localPosition;
            c.transform.localRotation = g.transform.localRotation;
            c.transform.localScale = g.transform.localScale;
            foreach (var comp in g.components.Where(k => !(k is Transform)))
            {
                var k = comp.Copy();
                if (k is MonoBehaviour b) b.awoken = b.started = false;
                c.Attach(k);
            }
            foreach (var child in g.transform.children) Clone(child.gameObject, c.transform);
            return c;
        }

        internal static void Destroy(Object obj, float t) => destroys.Add((obj, Time.time + t));

        static void DestroyNow(Object obj)
        {
            if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var go = (GameObject)obj;
            foreach (var t in go.transform.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.destroyed = true;
                foreach (var k in t.gameObject.components) k.destroyed = true;
                objects.Remove(t.gameObject);
            }
            go.transform.SetParent(null, false);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            // Only WaitForSeconds delays a coroutine here. Any other yielded value resumes it on
            // the next frame, including a nested IEnumerator or coroutine that Unity would wait
            // for.
            if (!Invoke(() => co.routine.MoveNext())) coroutines.Remove(co);
            else co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        static void Call(MonoBehaviour b, string name, object arg = null)
        {
            var m = Method(b.GetType(), name);
            if (m != null) Invoke(() => m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        static T Invoke<T>(Func<T> f)
        {
            // An exception from a script callback is rethrown with its own stack trace and ends
            // the frame, whereas Unity logs it and goes on calling the other scripts.
            try { return f(); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        internal static void Send(GameObject go, string name, object arg)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) Call(b, name, arg);
        }

        internal static GameObject Find(string name, bool includeInactive)
        {
            string[] parts = name.Split('/', 2);
            foreach (var go in objects.Where(o => o.name == parts[0] && (includeInactive || o.activeInHierarchy)))
            {
                var t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
                if (t != null && (includeInactive || t.gameObject.activeInHierarchy)) return t.gameObject;
            }
            return null;
        }

        internal static Camera MainCamera() =>
            objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>Finds an object by name or path, hidden ones too.</summary>
        public static GameObject FindAny(string name) => Find(name, true);

        /// <summary>A touch pressed (down) or released on the object: it reaches only an enabled collider of an active object.</summary>
        public static bool Touch(GameObject go, bool down)
        {
            // No raycast is made. Unity sends OnMouseDown only when a ray from the touch point
            // through the camera hits the collider, but here any enabled collider on an active
            // object is reached, wherever it is on screen.
            var c = go?.GetComponent<Collider>();
            if (c == null || !c.enabled || !go.activeInHierarchy) return false;
            Send(go, down ? "OnMouseDown" : "OnMouseUp", null);
            return true;
        }

        public static void Key(KeyCode key, bool down)
        {
            if (down ? Input.held.Add(key) : Input.held.Remove(key)) (down ? Input.down : Input.up).Add(key);
        }

        /// <summary>One finger on the screen, in pixels from the bottom left.</summary>
        public static void ScreenTouch(TouchPhase phase, float x, float y)
        {
            Input.touchList.Clear();
            Input.touchList.Add(new Touch { fingerId = 0, position = new Vector2(x, y), phase = phase });
        }

        /// <summary>The other object's collider leaves the trigger.</summary>
        public static bool TriggerExit(GameObject trigger, GameObject other)
        {
            if (trigger == null || other == null || !trigger.activeInHierarchy) return false;
            Send(trigger, "OnTriggerExit", other.GetComponent<Collider>());
            return true;
        }

        /// <summary>The app goes to the background (toBackground) or comes back.</summary>
        public static void Background(bool toBackground)
        {
            foreach (var go in objects.Where(o => o.activeInHierarchy).ToList())
            {
                Send(go, toBackground ? "OnApplicationFocus" : "OnApplicationPause", false);
                Send(go, toBackground ? "OnApplicationPause" : "OnApplicationFocus", true);
            }
        }

        public static string Pref(string key) =>
            PlayerPrefs.values.TryGetValue(key, out var v) ? Convert.ToString(v, CultureInfo.InvariantCulture) : "(none)";
    }
}
