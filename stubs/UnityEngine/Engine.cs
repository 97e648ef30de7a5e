// Stand-in for the game engine's player loop: scene loading, the message lifecycle (Awake, OnEnable,
// Start, Update, OnDisable, OnDestroy), coroutines, InvokeRepeating, Instantiate, Destroy and the frame
// clock (60 frames a second of game time). Own code; the start (start/) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs a headless player loop over static lists of live objects and components. LoadScene
    /// destroys the root objects and runs the registered builder with waking held off. It then
    /// sends Awake and OnEnable. Each Frame steps physics, Start, Update, animators, coroutines,
    /// repeats and LateTick. Then EndOfFrame carries out queued destroys and any requested scene
    /// load. Copy builds a clone with waking held off, points references inside the original tree
    /// at the matching copies, then wakes the clone. Game time moves on by timeScale/60 per Frame,
    /// whatever the wall-clock time.
    /// </summary>
    public static class Engine
    {
        public const int FramesPerSecond = 60;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Repeat> repeats = new List<Repeat>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        static bool loading;
        static int? pendingScene;
        internal static double time;
        internal static long frame;
        internal static int activeScene;
        internal static event Action LateTick;

        public static bool QuitRequested { get; internal set; }
        public static IEnumerable<GameObject> Objects => objects.ToArray();
        public static IEnumerable<T> All<T>() => components.OfType<T>().ToArray();

        sealed class Repeat { public MonoBehaviour owner; public MethodInfo method; public double next; public float rate; }

        public static void AddScene(int buildIndex, Action builder) => builders[buildIndex] = builder;

        /// <summary>Marks a built object tree as a prefab: kept out of the scene, never woken.</summary>
        public static T Prefab<T>(T root) where T : Object
        {
            GameObject go = root as GameObject ?? ((Component)(Object)root).gameObject;
            foreach (GameObject o in Tree(go)) { o.inScene = false; objects.Remove(o); components.RemoveAll(c => c.gameObject == o); }
            return root;
        }

        internal static void Register(GameObject go) { go.inScene = true; objects.Add(go); }

        internal static void Added(Component c)
        {
            if (!c.gameObject.inScene) return;
            components.Add(c);
            if (!loading && c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject o in Tree(child.gameObject)) yield return o;
        }

        // ---- messages ----
        internal static void Send(Component target, string message, params object[] args)
        {
            MethodInfo method = Message(target.GetType(), message, args.Length);
            if (method == null) return;
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException, target, message); }
            catch (Exception e) { LogException(e, target, message); }
        }

        /// <summary>How the engine logs an exception thrown from a script: the frame goes on.</summary>
        public static void LogException(Exception e, Object target, string where)
        {
            string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Console.WriteLine($"Exception: {e.GetType().Name}: {e.Message} ({target?.GetType().Name}.{where}) {at}");
        }

        internal static MethodInfo Message(Type type, string name, int argCount)
        {
            if (messages.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
                if (found != null) break;
            }
            return messages[(type, name, argCount)] = found;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (loading || !go.inScene) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (nowActive) Wake(mb);
                else
                {
                    if (mb.enabled && mb.awoken) Send(mb, "OnDisable");
                    StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active) ActivationChanged(child.gameObject, nowActive);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (loading || !mb.gameObject.inScene || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Wake(mb);
            else if (mb.awoken) Send(mb, "OnDisable");
        }

        /// <summary>Serialized List and array fields that a scene leaves null are empty after loading.</summary>
        internal static void FillEmptyLists(Component c)
        {
            if (c.GetType().Assembly == typeof(Engine).Assembly) return;
            foreach (FieldInfo f in Fields(c.GetType()))
                if (Serialized(f) && f.GetValue(c) == null)
                {
                    if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal static bool Serialized(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized;

        // ---- scenes and frames ----
        public static void LoadScene(int buildIndex)
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
            activeScene = buildIndex;
            loading = true;
            try { builders[buildIndex](); }
            finally { loading = false; }
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void RequestScene(int buildIndex) => pendingScene = buildIndex;

        /// <summary>One frame: physics, Start, Update, animators, coroutines, invokes, tweens, then the
        /// end of the frame (destroys and scene loads).</summary>
        public static void Frame()
        {
            frame++;
            // deltaTime is a fixed timeScale/60 each frame, where Unity measures the real length
            // of each frame. So at timeScale 1, sixty calls to Frame make exactly one second of
            // game time.
            Time.deltaTime = Time.timeScale / FramesPerSecond;
            time += Time.deltaTime;
            // Physics steps once per Frame here. Unity runs physics on its own fixed timestep,
            // which can be several times or not at all in a frame, and sends FixedUpdate, which
            // this loop never sends.
            Physics2D.Step();
            RunStarts();
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                if (Runs(mb) && mb.started) Send(mb, "Update");
            foreach (Animator animator in All<Animator>()) animator.Step(Time.deltaTime);
            StepCoroutines();
            StepRepeats();
            LateTick?.Invoke();
            Input.EndFrame();
            EndOfFrame();
        }

        /// <summary>Start for each new behaviour, before its first Update (and before the UI's events).</summary>
        public static void RunStarts()
        {
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                if (Runs(mb) && mb.awoken && !mb.started) { mb.started = true; Send(mb, "Start"); }
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        public static void EndOfFrame()
        {
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c && !c.destroyed) { DestroyComponent(c); c.gameObject.components.Remove(c); }
                else o.destroyed = true;
            }
            if (pendingScene is int next) { pendingScene = null; LoadScene(next); }
        }

        internal static void Destroy(Object obj) { if (obj && !toDestroy.Contains(obj)) toDestroy.Add(obj); }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            GameObject[] tree = Tree(go).ToArray();
            foreach (GameObject o in tree)
                foreach (Component c in o.components.ToArray()) DestroyComponent(c);
            foreach (GameObject o in tree) { o.destroyed = true; objects.Remove(o); }
            go.transform.parent = null;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                if (mb.awoken) Send(mb, "OnDestroy");
                StopCoroutines(mb);
            }
            c.destroyed = true;
            components.Remove(c);
        }

        // ---- coroutines and invokes ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines) if (c.owner == (object)owner) c.done = true;
        }

        static void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.steppedFrame == frame) continue;
                if (c.waitFor != null ? c.waitFor.KeepWaiting : time + 1e-6 < c.resumeAt) continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void Step(Coroutine c)
        {
            c.steppedFrame = frame;
            c.waitFor = null;
            c.resumeAt = 0;
            while (!c.done && c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e, c.owner, "coroutine"); c.done = true; return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    case WaitForSeconds wait: c.resumeAt = time + wait.seconds; return;
                    case YieldInstruction instruction: c.waitFor = instruction; return;
                    default: return;
                }
            }
            c.done = true;
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string name, float delay, float rate)
        {
            repeats.Add(new Repeat { owner = owner, method = Message(owner.GetType(), name, 0), next = time + delay, rate = rate });
        }

        static void StepRepeats()
        {
            repeats.RemoveAll(r => r.owner.destroyed);
            foreach (Repeat r in repeats.ToArray())
                while (time + 1e-6 >= r.next && r.owner.gameObject.activeInHierarchy)
                {
                    r.next += r.rate;
                    try { r.method.Invoke(r.owner, null); }
                    catch (TargetInvocationException e) { LogException(e.InnerException, r.owner, r.method.Name); }
                }
        }

        // ---- Instantiate ----
        internal static GameObject Copy(GameObject original, Action<GameObject> place = null)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = loading;
            loading = true;
            GameObject copy;
            try
            {
                copy = CopyTree(original, null, map);
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                place?.Invoke(copy);
            }
            finally { loading = wasLoading; }
            if (!loading && copy.activeInHierarchy) ActivationChanged(copy, true);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(parent == null ? original.name + "(Clone)" : original.name,
                original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            { tag = original.tag, layer = original.layer, active = original.active };
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.parent = parent;
            go.transform.localPosition = parent == null ? original.transform.position : original.transform.localPosition;
            go.transform.localScale = original.transform.localScale;
            go.transform.rotation = original.transform.rotation;
            foreach (Component c in original.components)
                if (!(c is Transform))
                {
                    Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                    made.gameObject = go;
                    go.components.Add(made);
                    map[c] = made;
                    if (c is Behaviour b) ((Behaviour)made).enabled = b.enabled;
                }
            foreach (Component c in go.components.ToArray()) if (!(c is Transform)) Added(c);
            foreach (Transform child in original.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            bool stub = from.GetType().Assembly == typeof(Engine).Assembly;
            foreach (FieldInfo f in Fields(from.GetType()))
                if (stub || Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _: return value;
                case Delegate _: return value;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IDictionary dictionary:
                    IDictionary newDictionary = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in dictionary) newDictionary[entry.Key] = CopyValue(entry.Value, map);
                    return newDictionary;
                case IList list when value.GetType().IsGenericType:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType) return value;
            if (type.Namespace != null && type.Namespace.StartsWith("System")) return value;
            object clone = type.GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(clone, CopyValue(f.GetValue(value), map));
            return clone;
        }
    }
}
