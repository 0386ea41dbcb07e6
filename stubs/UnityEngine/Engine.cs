// Stand-in for Unity: the engine's frame loop and script lifecycle, driven by the host (not Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Host")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace UnityEngine
{
    // The lifecycle methods a script type declares (any access, found by name, cached per type).
    internal sealed class ScriptInfo
    {
        internal const int Awake = 0, OnEnable = 1, Start = 2, Update = 3, LateUpdate = 4, FixedUpdate = 5,
            OnDisable = 6, OnDestroy = 7, OnGUI = 8;
        /// <summary>
        /// The engine's lifecycle calls look up only these nine names. Unity also sends other
        /// messages, such as OnApplicationQuit, OnValidate or OnBecameVisible, which this frame
        /// loop never calls.
        /// </summary>
        static readonly string[] names = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "FixedUpdate", "OnDisable", "OnDestroy", "OnGUI" };
        static readonly Dictionary<Type, ScriptInfo> cache = new Dictionary<Type, ScriptInfo>();

        internal readonly MethodInfo[] methods = new MethodInfo[names.Length];

        internal static ScriptInfo Get(Type type)
        {
            ScriptInfo info;
            if (cache.TryGetValue(type, out info)) return info;
            info = new ScriptInfo();
            for (int i = 0; i < names.Length; i++) info.methods[i] = Engine.FindMessage(type, names[i], null);
            cache[type] = info;
            return info;
        }
    }

    public static class Engine
    {
        sealed class InvokeCall
        {
            public MonoBehaviour owner;
            public string name;
            public MethodInfo method;
            public double due;
            public float rate;        // < 0: once
            public bool cancelled;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();   // creation order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> held = new List<MonoBehaviour>();          // waiting for a scene build to end
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> updates = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> lateUpdates = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> fixedUpdates = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> onGUIs = new List<MonoBehaviour>();
        static readonly List<Component> engineUpdates = new List<Component>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<KeyValuePair<Object, double>> toDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<Type, bool> hasEngineUpdate = new Dictionary<Type, bool>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> messages = new Dictionary<(Type, string, Type), MethodInfo>();
        static bool building, dirty;

        // ---------------- host-facing ----------------

        // Script types whose Update runs before every other script's (Unity's Script Execution Order).
        public static readonly HashSet<Type> updateFirst = new HashSet<Type>();

        // One frame of 1/60 s, in Unity's order.
        public static void Frame()
        {
            SceneManager.ApplyPending();
            Input.NextFrame();
            Time.Advance();
            RunStarts();
            while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-9)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    RunPhase(fixedUpdates, ScriptInfo.FixedUpdate);
                    Physics.Simulate(Time.fixedDeltaTime);
                }
                catch (Exception e) { ReportLine("Physics.Simulate", e); }
                finally { Time.inFixedStep = false; }
            }
            RunPhase(updates, ScriptInfo.Update);
            RunCoroutines();
            RunInvokes();
            RunEngineUpdates();
            RunPhase(lateUpdates, ScriptInfo.LateUpdate);
            List<Event> events = Event.Drain();
            // When no events are queued, OnGUI runs once per frame with a default Event. Unity
            // calls OnGUI at least twice per frame, with a Layout event and a Repaint event.
            if (events.Count == 0) events.Add(new Event());
            foreach (Event e in events)
            {
                Event.current = e;
                RunPhase(onGUIs, ScriptInfo.OnGUI);
            }
            Event.current = null;
            // Destroyed objects are gone before the frame ends, as Unity removes them before rendering.
            ProcessDestroys();
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.wait == Coroutine.Wait.EndOfFrame) c.Step();
            Time.frameCount++;
            Purge();
        }

        // Forgets every object, scene, timer and saved value, so a run can start over.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                    if (!c.destroyed) EngineDestroy(c);
                go.destroyed = true;
            }
            objects.Clear();
            GameObject.ClearIndex();
            coroutines.Clear();
            held.Clear();
            toStart.Clear();
            updates.Clear();
            lateUpdates.Clear();
            fixedUpdates.Clear();
            onGUIs.Clear();
            engineUpdates.Clear();
            invokes.Clear();
            toDestroy.Clear();
            building = dirty = false;
            Time.Reset();
            SceneManager.Reset();
            PlayerPrefs.Clear();
            Input.Reset();
            Cursor.Reset();
            QualitySettings.Reset();
            UI.InputField.Reset();
            Application.quitRequested = false;
        }

        // A GameObject outside any scene: not found, not run, not physical; Instantiate copies it.
        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject();
            go.name = name;
            go.prefabRoot = true;
            return go;
        }

        // Every live scene GameObject (active or not), in creation order; prefab assets are left out.
        public static List<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject go in objects)
                if (!go.destroyed && !go.IsPrefabPart) list.Add(go);
            return list;
        }

        // ---------------- objects and lifecycle ----------------

        internal static void Register(GameObject go) { objects.Add(go); }

        static void Prepare(Component c)
        {
            Type t = c.GetType();
            bool has;
            if (!hasEngineUpdate.TryGetValue(t, out has))
            {
                MethodInfo m = t.GetMethod("EngineUpdate", BindingFlags.Instance | BindingFlags.NonPublic);
                has = m != null && m.DeclaringType != typeof(Component);
                hasEngineUpdate[t] = has;
            }
            if (has) engineUpdates.Add(c);
            if (c is MonoBehaviour mb) mb.info = ScriptInfo.Get(t);
        }

        static void EngineAwake(Component c)
        {
            try { c.EngineAwake(); } catch (Exception e) { Report(c, "EngineAwake", e); }
        }

        static void EngineDestroy(Component c)
        {
            try { c.EngineDestroy(); } catch (Exception e) { Report(c, "EngineDestroy", e); }
            c.destroyed = true;
        }

        // A new script: held back while a scene builds, else woken if its object is active.
        static void Arrive(MonoBehaviour mb)
        {
            if (building) held.Add(mb);
            else if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        // Calls a lifecycle method (ScriptInfo.Awake...) if the script has it.
        static void Message(MonoBehaviour mb, int which)
        {
            MethodInfo m = mb.info.methods[which];
            if (m != null) Call(mb, m, null);
        }

        // AddComponent: the new component is in place on its object.
        internal static void Attached(Component c)
        {
            Prepare(c);
            EngineAwake(c);
            if (c is MonoBehaviour mb) Arrive(mb);
        }

        // Instantiate: a copied hierarchy (objects in creation order) has its fields; it comes alive.
        internal static void Arrived(List<GameObject> created)
        {
            foreach (GameObject go in created)
                for (int i = 1; i < go.components.Count; i++)
                {
                    Prepare(go.components[i]);
                    EngineAwake(go.components[i]);
                }
            foreach (GameObject go in created)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb) Arrive(mb);
        }

        // Awake, then OnEnable if enabled; from then on the script is in the frame's lists.
        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            MethodInfo[] m = mb.info.methods;
            if (m[ScriptInfo.Update] != null) updates.Insert(updateFirst.Contains(mb.GetType()) ? 0 : updates.Count, mb);
            if (m[ScriptInfo.LateUpdate] != null) lateUpdates.Add(mb);
            if (m[ScriptInfo.FixedUpdate] != null) fixedUpdates.Add(mb);
            if (m[ScriptInfo.OnGUI] != null) onGUIs.Add(mb);
            toStart.Add(mb);
            Message(mb, ScriptInfo.Awake);
            if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Message(mb, ScriptInfo.OnEnable);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (building || !mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            Message(mb, mb.enabled ? ScriptInfo.OnEnable : ScriptInfo.OnDisable);
        }

        static void CollectTree(GameObject go, List<GameObject> list, bool activeOnly)
        {
            list.Add(go);
            foreach (Transform c in go.transform.children)
                if (!activeOnly || c.gameObject.activeSelf) CollectTree(c.gameObject, list, activeOnly);
        }

        // go's activeInHierarchy flipped (SetActive or a new parent): wake or enable, or disable, the scripts below.
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (building) return;
            var list = new List<GameObject>();
            CollectTree(go, list, true);
            foreach (GameObject g in list)
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (nowActive)
                    {
                        if (!g.activeInHierarchy) continue;
                        if (!mb.awoken) Wake(mb);
                        else if (mb.enabled) Message(mb, ScriptInfo.OnEnable);
                    }
                    else if (mb.awoken)
                    {
                        if (mb.enabled) Message(mb, ScriptInfo.OnDisable);
                        mb.StopAllCoroutines();
                    }
                }
        }

        // ---------------- scenes ----------------

        internal static void ClearScene()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentTransform == null && !go.prefabRoot) DestroyNow(go);
            toDestroy.Clear();
            Purge();
        }

        // Runs a scene's builder with Awake/OnEnable held back, then wakes the new objects in creation order.
        internal static void BuildScene(Action build)
        {
            building = true;
            try { build?.Invoke(); }
            finally { building = false; }
            MonoBehaviour[] waiting = held.ToArray();
            held.Clear();
            foreach (MonoBehaviour mb in waiting)
                if (!mb.destroyed && !mb.awoken && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        // ---------------- the frame's phases ----------------

        static void RunStarts()
        {
            for (int i = 0; i < toStart.Count; i++)      // Start may create more scripts; they start too
            {
                MonoBehaviour mb = toStart[i];
                if (mb.destroyed || mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                MethodInfo m = mb.info.methods[ScriptInfo.Start];
                if (m == null) continue;
                if (Call(mb, m, null) is IEnumerator routine && !mb.destroyed) mb.StartCoroutine(routine);
            }
            toStart.RemoveAll(mb => mb.started || mb.destroyed);
        }

        static void RunPhase(List<MonoBehaviour> list, int which)
        {
            if (list.Count == 0) return;
            foreach (MonoBehaviour mb in list.ToArray())
            {
                if (mb.destroyed || !mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                Call(mb, mb.info.methods[which], null);
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Due) c.Step();
            coroutines.RemoveAll(c => c.done);
        }

        static void RunEngineUpdates()
        {
            foreach (Component c in engineUpdates.ToArray())
            {
                if (c.destroyed || !c.gameObject.activeInHierarchy || c is Behaviour b && !b.enabled) continue;
                try { c.EngineUpdate(); } catch (Exception e) { Report(c, "EngineUpdate", e); }
            }
        }

        // ---------------- Invoke ----------------

        // Scaled time now (the fixed step's time inside FixedUpdate), for Invoke, Destroy and WaitForSeconds.
        internal static double Now { get { return Time.inFixedStep ? Time.fixedNow : Time.now; } }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            MethodInfo m = FindMessage(mb.GetType(), name, null);
            if (m == null)
            {
                Console.WriteLine("[Error] Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeCall { owner = mb, name = name, method = m, due = Now + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (InvokeCall c in invokes)
                if (c.owner == (object)mb && (name == null || c.name == name)) c.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name)
        {
            foreach (InvokeCall c in invokes)
                if (!c.cancelled && c.owner == (object)mb && c.name == name) return true;
            return false;
        }

        static void RunInvokes()
        {
            if (invokes.Count == 0) return;
            foreach (InvokeCall c in invokes.ToArray())
            {
                if (c.cancelled || c.due > Time.now + 1e-9) continue;
                if (c.owner.destroyed) { c.cancelled = true; continue; }
                if (c.rate < 0f) c.cancelled = true;
                else c.due += c.rate;
                Call(c.owner, c.method, null);
            }
            invokes.RemoveAll(c => c.cancelled);
        }

        // ---------------- Destroy ----------------

        internal static void QueueDestroy(Object obj, float delay)
        {
            toDestroy.Add(new KeyValuePair<Object, double>(obj, Now + Math.Max(0f, delay)));
        }

        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 100 && toDestroy.Count > 0; pass++)   // OnDestroy may destroy more
            {
                var due = new List<Object>();
                toDestroy.RemoveAll(p =>
                {
                    if (p.Value > Time.now + 1e-9) return false;
                    due.Add(p.Key);
                    return true;
                });
                if (due.Count == 0) break;
                foreach (Object o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            dirty = true;
            if (o is GameObject go)
            {
                var list = new List<GameObject>();
                CollectTree(go, list, false);
                if (!building)
                    foreach (GameObject g in list)
                    {
                        if (!g.activeInHierarchy) continue;
                        foreach (Component c in g.components.ToArray())
                            if (c is MonoBehaviour mb && mb.awoken && mb.enabled && !mb.destroyed) Message(mb, ScriptInfo.OnDisable);
                    }
                foreach (GameObject g in list)
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                foreach (GameObject g in list) g.destroyed = true;
                go.transform.Detach();
            }
            else if (o is Component c)
            {
                if (c is Transform) return;                // Unity refuses to destroy a Transform
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Message(mb, ScriptInfo.OnDisable);
                DestroyComponent(c);
                Transform.RemoveRef(c.gameObject.components, c);
            }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Message(mb, ScriptInfo.OnDestroy);
                mb.StopAllCoroutines();
            }
            EngineDestroy(c);
        }

        static void Purge()
        {
            if (!dirty) return;
            dirty = false;
            var names = new HashSet<string>();
            objects.RemoveAll(g =>
            {
                if (g.destroyed) names.Add(g.name);
                return g.destroyed;
            });
            GameObject.PurgeIndex(names);
            held.RemoveAll(mb => mb.destroyed);
            toStart.RemoveAll(mb => mb.destroyed);
            updates.RemoveAll(mb => mb.destroyed);
            lateUpdates.RemoveAll(mb => mb.destroyed);
            fixedUpdates.RemoveAll(mb => mb.destroyed);
            onGUIs.RemoveAll(mb => mb.destroyed);
            engineUpdates.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            invokes.RemoveAll(c => c.cancelled || c.owner.destroyed);
        }

        // ---------------- finding ----------------

        // Active objects (GameObjects, or components of the type) in creation order.
        internal static IEnumerable<Object> Found(Type type)
        {
            bool wantObjects = type.IsAssignableFrom(typeof(GameObject));
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (wantObjects) yield return go;
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // A method by name (any access, base classes too) taking no parameter, or one the argument fits.
        internal static MethodInfo FindMessage(Type type, string name, Type argType)
        {
            var key = (type, name, argType);
            MethodInfo found;
            if (messages.TryGetValue(key, out found)) return found;
            MethodInfo noArg = null, oneArg = null;
            for (Type t = type; t != null && t != typeof(object) && oneArg == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] p = m.GetParameters();
                    if (p.Length == 0 && noArg == null) noArg = m;
                    else if (p.Length == 1 && argType != null && p[0].ParameterType.IsAssignableFrom(argType) && oneArg == null) oneArg = m;
                }
            found = oneArg ?? noArg;
            messages[key] = found;
            return found;
        }

        // ---------------- calling scripts ----------------

        // Calls a script method; an exception is printed (as Unity logs it) and the frame goes on.
        internal static object Call(Object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e)
            {
                Report(target, m.Name, e);
                return null;
            }
        }

        internal static void Report(Object target, string method, Exception e)
        {
            ReportLine(target.GetType().Name + "." + method, e);
        }

        static void ReportLine(string where, Exception e)
        {
            Console.WriteLine("[Exception] " + where + ": " + e.GetType().Name + ": " + e.Message);
            string stack = e.StackTrace;
            if (!string.IsNullOrEmpty(stack)) Console.WriteLine("  " + stack.Split('\n')[0].Trim());
        }
    }
}
