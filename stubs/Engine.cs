// Stand-in for the engine's frame loop (not the engine itself): it wakes and starts the scripts,
// runs fixed steps with plain physics, updates, coroutines, destroys and scene loads. The host's part
// (the example or a test) registers scene builders, presses keys and steps frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static string activeScene = "";
        static string pendingScene;
        static bool stepping;
        static int frame;
        static float frameTime, fixedTime;
        public const float fixedStep = 0.02f;

        /// <summary>Registers what creates a scene's objects when that scene is loaded.</summary>
        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        /// <summary>Forgets every object, key, builder and clock, as a new run of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects) foreach (Object c in o.components.Append<Object>(o)) c.destroyed = true;
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); sceneBuilders.Clear();
            Input.held.Clear(); Input.down.Clear();
            activeScene = ""; pendingScene = null; frame = 0; frameTime = fixedTime = 0;
            Time.time = Time.deltaTime = 0; Time.timeScale = 1;
            Physics2D.gravity = new Vector2(0, -9.81f);
        }

        public static void Press(string key) { if (Input.held.Add(key)) Input.down.Add(key); }
        public static void Release(string key) => Input.held.Remove(key);

        /// <summary>Runs frames of dt seconds for the given span of real time.</summary>
        public static void Run(float seconds, float dt = 1 / 60f)
        {
            for (int i = 0, n = (int)MathF.Round(seconds / dt); i < n; i++) Step(dt);
        }

        /// <summary>One frame of dt seconds of real time.</summary>
        public static void Step(float dt = 1 / 60f)
        {
            stepping = true;
            frame++;
            foreach (MonoBehaviour m in Live(false)) Wake(m);
            foreach (MonoBehaviour m in Live(false).Where(m => !m.started)) { m.started = true; Call(m, "Start"); }

            frameTime += dt * Time.timeScale;
            while (fixedTime + fixedStep <= frameTime + 1e-5f)
            {
                fixedTime += fixedStep;
                Time.time = fixedTime;
                Time.deltaTime = fixedStep;
                foreach (MonoBehaviour m in Live(true)) Call(m, "FixedUpdate");
                Physics2D.Simulate(fixedStep);
            }
            Time.time = frameTime;
            Time.deltaTime = dt * Time.timeScale;
            foreach (MonoBehaviour m in Live(true)) Call(m, "Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && frame >= c.resumeFrame && Time.time >= c.resumeTime) Advance(c);
            foreach (MonoBehaviour m in Live(true)) Call(m, "LateUpdate");

            EndFrame();
            Input.down.Clear();
            stepping = false;
        }

        static MonoBehaviour[] Live(bool startedOnly) =>
            behaviours.Where(m => !m.destroyed && m.enabled && m.gameObject.activeInHierarchy && (!startedOnly || m.started)).ToArray();

        static void Wake(MonoBehaviour m)
        {
            if (m.awoken) return;
            m.awoken = true;
            Call(m, "Awake");
            if (m.enabled && m.gameObject.activeInHierarchy) Call(m, "OnEnable");
        }

        internal static void ActiveChanged(GameObject o, bool active)
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            Collect(o, found);
            foreach (MonoBehaviour m in found)
            {
                if (!active)
                {
                    StopCoroutines(m);
                    if (m.awoken && m.enabled) Call(m, "OnDisable");
                }
                else if (!m.awoken) { if (stepping) Wake(m); }
                else if (m.enabled) Call(m, "OnEnable");
            }
        }

        static void Collect(GameObject o, List<MonoBehaviour> found)
        {
            found.AddRange(o.components.OfType<MonoBehaviour>());
            foreach (Transform t in o.transform.children.ToArray())
                if (t.gameObject.activeSelf) Collect(t.gameObject, found);
        }

        static void StopCoroutines(MonoBehaviour m)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == m)) c.done = true;
            coroutines.RemoveAll(c => c.owner == m);
        }

        internal static void Advance(Coroutine c)
        {
            if (!c.routine.MoveNext() || c.done) { c.done = true; coroutines.Remove(c); return; }
            c.resumeFrame = frame + 1;
            c.resumeTime = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static void EndFrame()
        {
            foreach (Object o in destroyQueue.ToArray()) Remove(o);
            destroyQueue.Clear();
            if (pendingScene != null) LoadNow();
        }

        static void Remove(Object o)
        {
            if (o is GameObject g)
            {
                foreach (Transform t in g.transform.children.ToArray()) Remove(t.gameObject);
                foreach (Component c in g.components.ToArray()) Remove(c);
                g.destroyed = true;
                g.transform.parent?.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour m) { behaviours.Remove(m); StopCoroutines(m); }
            }
        }

        internal static void LoadScene(string name)
        {
            pendingScene = name;
            if (!stepping) LoadNow();
        }

        static void LoadNow()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.kept).ToArray()) Remove(o);
            activeScene = name;
            if (sceneBuilders.TryGetValue(name, out Action build)) build();
        }

        /// <summary>
        /// SendMessage: on an active object, each MonoBehaviour's method of that name that takes the
        /// value (an int may go to a float), or else takes nothing; an IEnumerator result runs as a
        /// coroutine.
        /// </summary>
        internal static void Send(GameObject o, string methodName, bool hasValue, object value)
        {
            if (!o.activeInHierarchy) return;
            bool received = false;
            foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo[] methods = Methods(m.GetType(), methodName);
                MethodInfo withValue = hasValue ? methods.FirstOrDefault(x => x.GetParameters().Length == 1 && Fits(x.GetParameters()[0].ParameterType, value)) : null;
                MethodInfo method = withValue ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
                if (method == null) continue;
                received = true;
                object arg = method == withValue ? (value is int i && withValue.GetParameters()[0].ParameterType == typeof(float) ? (float)i : value) : null;
                object result = Invoke(m, method, method == withValue ? new[] { arg } : null);
                if (result is IEnumerator routine) m.StartCoroutine(routine);
            }
            if (!received) Debug.Log($"SendMessage {methodName} has no receiver!");
        }

        static bool Fits(Type t, object value) =>
            value == null ? !t.IsValueType : t.IsInstanceOfType(value) || (value is int && t == typeof(float));

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name));
            return methodCache[(type, name)] = list.ToArray();
        }

        static void Call(MonoBehaviour m, string name)
        {
            if (m.destroyed) return;
            MethodInfo method = Methods(m.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (method != null && Invoke(m, method, null) is IEnumerator routine) m.StartCoroutine(routine);
        }

        static object Invoke(MonoBehaviour m, MethodInfo method, object[] args)
        {
            try { return method.Invoke(m, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }
    }
}
