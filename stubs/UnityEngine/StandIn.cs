// The engine stand-in's world and frame loop (no Unity counterpart). StandIn is the host's handle:
// Frame() runs one frame in Unity's order, Run(seconds) runs frames for that much game time,
// Clear() destroys everything and resets time; Prefab(name) makes an asset object that Instantiate
// copies and that never runs by itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandIn
    {
        public static void Frame() => World.Frame();
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.fixedDeltaTime);
            for (int i = 0; i < frames; i++) World.Frame();
        }
        public static void Clear() => World.Clear();

        /// <summary>What the scripts threw since the last Clear; as in Unity, each was logged and the frame went on.</summary>
        public static IReadOnlyList<Exception> Errors => World.Errors;

        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name, true);
            go.isAsset = true;
            go.constructing = false;
            return go;
        }
    }

    static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static readonly List<(Object, double)> pendingDestroys = new List<(Object, double)>();
        internal static readonly List<(MonoBehaviour, string, double)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<(Action, double)> calls = new List<(Action, double)>();
        internal static double time;
        internal static int frameCount;
        internal static string pendingScene;

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && !g.IsAsset && !g.transform.root.gameObject.constructing).ToArray();

        static IEnumerable<MonoBehaviour> Behaviours() =>
            Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        internal static void Clear()
        {
            foreach (GameObject go in objects.ToArray()) Remove(go);
            objects.Clear();
            kept.Clear();
            pendingDestroys.Clear();
            invokes.Clear();
            calls.Clear();
            pendingScene = null;
            Errors.Clear();
            time = 0;
            frameCount = 0;
            SceneManager.Reset();
            PlayerPrefs.Reload();
        }

        internal static void Frame()
        {
            frameCount++;
            RunStarts();
            // Each frame runs exactly one fixed step, so FixedUpdate and Update alternate one to
            // one. Unity runs zero or more fixed steps per frame, depending on how much time has
            // passed.
            foreach (MonoBehaviour b in Behaviours()) if (Ready(b)) Call(b, "FixedUpdate");
            // Coroutines waiting on WaitForFixedUpdate resume here, before the Rigidbody2D step.
            // Unity resumes them after the internal physics update.
            ResumeCoroutines(true);
            foreach (Rigidbody2D rb in Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToArray())
                rb.Step(Time.fixedDeltaTime);
            RunStarts();
            foreach (MonoBehaviour b in Behaviours()) if (Ready(b)) Call(b, "Update");
            ResumeCoroutines(false);
            foreach (var inv in invokes.Where(i => i.Item3 <= time + 1e-4).ToArray())
            {
                invokes.Remove(inv);
                if (!inv.Item1.destroyed && inv.Item1.gameObject.activeInHierarchy) Invoke(inv.Item1, inv.Item2, null, false, false);
            }
            foreach (var call in calls.Where(c => c.Item2 <= time + 1e-4).ToArray())
            {
                calls.Remove(call);
                try { call.Item1(); }
                catch (Exception e) { Log(e); }
            }
            foreach (MonoBehaviour b in Behaviours()) if (Ready(b)) Call(b, "LateUpdate");
            foreach (var d in pendingDestroys.Where(d => d.Item2 <= time + 1e-4).ToArray())
            {
                pendingDestroys.Remove(d);
                DestroyNow(d.Item1);
            }
            if (pendingScene != null) LoadPending();
            time += Time.fixedDeltaTime;
        }

        /// <summary>For stand-ins that answer later (the store): runs the action in the frame that reaches that much game time.</summary>
        internal static void After(float seconds, Action action) => calls.Add((action, time + seconds));

        static bool Ready(MonoBehaviour b) => !b.destroyed && b.enabled && b.started && b.gameObject.Live;

        static void RunStarts()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started || !b.awoken || !b.enabled || b.destroyed || !b.gameObject.Live) continue;
                b.started = true;
                object r = Invoke(b, "Start", null, false, false);
                if (r is IEnumerator e) b.StartCoroutine(e);
            }
        }

        static void LoadPending()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject go in Live().Where(g => g.transform.parent == null && !kept.Contains(g)).ToArray())
                DestroyNow(go);
            SceneManager.Loaded(scene);
        }

        // ---- lifecycle ----

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || b.awoken || b.destroyed) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && !b.destroyed) Call(b, "OnEnable");
        }

        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in Tree(root)) go.constructing = false;
            if (root.Live) ActiveChanged(root, true);
        }

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (GameObject g in Tree(go).ToArray())
            {
                if (!g.activeSelf) continue;
                if (g != go && !g.activeInHierarchy && nowActive) continue;
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (nowActive)
                    {
                        if (!b.awoken) Wake(b);
                        else if (b.enabled) Call(b, "OnEnable");
                    }
                    else
                    {
                        if (b.awoken && b.enabled) Call(b, "OnDisable");
                        b.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Tree(go).Reverse().ToArray()) Remove(g);
                go.transform.SetParent(null, true);
            }
            else if (obj is Component c)
            {
                RemoveComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Remove(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) RemoveComponent(c);
            g.destroyed = true;
            objects.Remove(g);
            kept.Remove(g);
        }

        static void RemoveComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                if (b.awoken && b.enabled && b.gameObject.Live) Call(b, "OnDisable");
                b.StopAllCoroutines();
                invokes.RemoveAll(i => i.Item1 == b);
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(l => l.GetBaseDefinition() == m.GetBaseDefinition())));
            return methodCache[(type, name)] = list.ToArray();
        }

        internal static void Call(MonoBehaviour b, string name) => Invoke(b, name, null, false, false);

        /// <summary>Calls the method by name; a method that yields runs as a coroutine unless the caller starts it.</summary>
        internal static object Invoke(MonoBehaviour b, string name, object arg, bool hasArg, bool returnRoutine)
        {
            MethodInfo[] ms = Methods(b.GetType(), name);
            // A method name that the behaviour does not declare is skipped silently, whether it
            // comes from a message, Invoke or a lifecycle call. Unity logs an error when an Invoke
            // names a method that can't be called.
            if (ms.Length == 0) return null;
            MethodInfo m = hasArg
                ? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (arg == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                  ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0)
                : ms.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return null;
            object result = null;
            try
            {
                result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
                return null;
            }
            if (result is IEnumerator r && !returnRoutine)
            {
                b.StartCoroutine(r);
                return null;
            }
            return result;
        }

        internal static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>As Unity does with what a script throws: logged, and the frame goes on.</summary>
        static void Log(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static void Send(GameObject go, string name, object arg, bool hasArg)
        {
            if (go.destroyed) return;
            // Only destroyed objects are skipped, so a message still reaches behaviours on an
            // inactive GameObject, while Unity sends no messages to inactive objects.
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                if (!b.destroyed && b.enabled) Invoke(b, name, arg, hasArg, false);
        }

        // ---- coroutines ----

        static void ResumeCoroutines(bool fixedStep)
        {
            foreach (MonoBehaviour b in Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
                foreach (Coroutine co in b.coroutines.ToArray())
                {
                    if (co.done || co.fixedStep != fixedStep) continue;
                    if (co.waitFor != null) { if (!co.waitFor.done) continue; co.waitFor = null; }
                    else if (!fixedStep && (co.frame >= frameCount || co.resumeAt > time + 1e-4)) continue;
                    Step(co);
                }
        }

        internal static void Step(Coroutine co)
        {
            co.fixedStep = false;
            co.resumeAt = 0;
            co.frame = frameCount;
            while (!co.done && co.stack.Count > 0)
            {
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex)
                {
                    Log(ex);
                    End(co);
                    return;
                }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.resumeAt = time + w.seconds;
                else if (y is WaitForFixedUpdate) co.fixedStep = true;
                else if (y is Coroutine other) co.waitFor = other;
                return;
            }
            End(co);
        }

        internal static void End(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
        }
    }
}
