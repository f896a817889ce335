// Stand-in for the Unity engine: the player loop. The host (the Player, or a test) calls Frame once a frame;
// it keeps the scene's objects, runs the scripts' messages in Unity's order, and clones objects for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Task> requests = new List<Task>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static AsyncOperation pendingLoad;

        /// <summary>Builds a scene's root objects by name; set by the Player (its scene table).</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Sets a blank prefab's inspector values after Resources built it; set by the Player.</summary>
        public static Action<string, GameObject> PrefabBuilt;

        public static string loadedLevelName = "";

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void MakeSceneObject(GameObject go)
        {
            foreach (Transform t in Descendants(go.transform, true))
            {
                t.gameObject.isAsset = false;
                objects.Add(t.gameObject);
            }
        }

        public static IEnumerable<GameObject> AllObjects() { return objects.ToArray(); }

        public static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) yield return go;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabledFlag)) yield return c;
            }
        }

        internal static IEnumerable<Transform> Descendants(Transform root, bool includeInactive)
        {
            if (!includeInactive && !root.gameObject.activeInHierarchy) yield break;
            yield return root;
            foreach (Transform c in root.children.ToArray())
                foreach (Transform d in Descendants(c, includeInactive)) yield return d;
        }

        /// <summary>Lets Frame wait for an HTTP request, so that a request is answered by the next frame.</summary>
        public static void TrackRequest(Task task) { lock (requests) requests.Add(task); }

        // ---- messages --------------------------------------------------------------------------------------

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) { found = m; break; }
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static object Call(MonoBehaviour mb, string name, object value, out bool found)
        {
            MethodInfo m = Method(mb.GetType(), name);
            found = m != null;
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static void Message(MonoBehaviour mb, string name)
        {
            object result = Call(mb, name, null, out bool found);
            if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine, null);
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                object result = Call(mb, name, value, out bool found);
                any |= found;
                if (result is IEnumerator routine && go.activeInHierarchy) StartCoroutine(mb, routine, name);
            }
            return any;
        }

        // ---- lifecycle ---------------------------------------------------------------------------------------

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Message(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.enabledCalled && mb.gameObject.activeInHierarchy)
            {
                mb.enabledCalled = true;
                Message(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb, bool stopRoutines)
        {
            if (stopRoutines) StopCoroutines(mb, co => true);
            if (!mb.enabledCalled) return;
            mb.enabledCalled = false;
            Message(mb, "OnDisable");
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Transform t in Descendants(go.transform, true))
            {
                GameObject g = t.gameObject;
                if (g != go && !g.activeFlag) continue;
                if (g.activeInHierarchy != nowActive) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (nowActive) Activate(mb);
                    else Deactivate(mb, true);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || b.owner == null || !b.owner.activeInHierarchy) return;
            if (b.enabledFlag) Activate(mb);
            else Deactivate(mb, false);
        }

        static List<MonoBehaviour> Running()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb && mb.enabledFlag && mb.awoken && !mb.destroyed) list.Add(mb);
            }
            return list;
        }

        static bool StillRunning(MonoBehaviour mb) { return !mb.destroyed && mb.enabledFlag && mb.owner.activeInHierarchy; }

        /// <summary>Runs one frame of deltaTime seconds (before Time.timeScale).</summary>
        public static void Frame(float deltaTime)
        {
            Task[] waiting;
            lock (requests) { waiting = requests.ToArray(); requests.Clear(); }
            // Blocks for up to 30 seconds until every tracked request has finished, swallowing an
            // AggregateException from a failed one, so the frame waits on the network; in Unity a
            // request runs alongside frames and may take several of them.
            try { Task.WaitAll(waiting, TimeSpan.FromSeconds(30)); } catch (AggregateException) { }

            Time.Advance(deltaTime);
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.started || !StillRunning(mb)) continue;
                mb.started = true;
                Message(mb, "Start");
            }
            // Frame itself never sends FixedUpdate, while Unity's loop sends it at fixedDeltaTime
            // steps before Update.
            Triggers2D.Step(objects.ToArray());
            foreach (MonoBehaviour mb in Running())
                if (mb.started && StillRunning(mb)) Message(mb, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in Running())
                if (mb.started && StillRunning(mb)) Message(mb, "LateUpdate");
            RunCoroutines(true);

            for (int i = 0; i < pendingDestroy.Count; i++)
            {
                if (pendingDestroy[i].Value > Time.time) continue;
                Object o = pendingDestroy[i].Key;
                pendingDestroy.RemoveAt(i--);
                DestroyNow(o);
            }
            if (pendingLoad != null)
            {
                AsyncOperation load = pendingLoad;
                pendingLoad = null;
                BuildScene(load);
            }
        }

        /// <summary>Destroys every object and resets the clock: a fresh player, for tests.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            pendingLoad = null;
            Resources.Clear();
            Time.Reset();
        }

        // ---- invoke and coroutines ------------------------------------------------------------------------

        internal sealed class Invocation
        {
            public string method;
            public float at, repeat;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            mb.invokes.Add(new Invocation { method = method, at = Time.time + time, repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in Running())
            {
                foreach (Invocation inv in mb.invokes.ToArray())
                {
                    if (inv.at > Time.time || !mb.invokes.Contains(inv)) continue;
                    if (inv.repeat > 0f) inv.at += inv.repeat;
                    else mb.invokes.Remove(inv);
                    Call(mb, inv.method, null, out bool found);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = name };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in owner.coroutines.ToArray())
                if (which(co)) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.done || co.endOfFrame != endOfFrame) return false;
            if (co.yieldFrame == Time.frameCount && !endOfFrame) return false;
            if (co.waitTime > Time.time || co.waitRealtime > Time.realtimeSinceStartup) return false;
            if (co.waitFor != null && !co.waitFor.done) return false;
            if (co.waitOperation != null && !co.waitOperation.isDone) return false;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (Ready(co, endOfFrame)) Step(co);
        }

        static void Step(Coroutine co)
        {
            co.waitTime = co.waitRealtime = 0f;
            co.waitFor = null;
            co.waitOperation = null;
            co.endOfFrame = false;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) Finish(co);
                    continue;
                }
                object current = top.Current;
                co.yieldFrame = Time.frameCount;
                switch (current)
                {
                    case WaitForSeconds w: co.waitTime = Time.time + w.seconds; return;
                    case WaitForSecondsRealtime w: co.waitRealtime = Time.realtimeSinceStartup + w.seconds; return;
                    case WaitForEndOfFrame _: co.endOfFrame = true; return;
                    case Coroutine other: co.waitFor = other; return;
                    case AsyncOperation op: co.waitOperation = op; return;
                    case IEnumerator nested: co.stack.Push(nested); if (nested is CustomYieldInstruction) return; continue;
                    // Anything else, null and WaitForFixedUpdate included, resumes in the next
                    // frame's coroutine pass after Update; in Unity a WaitForFixedUpdate resumes
                    // after the next FixedUpdate.
                    default: return;
                }
            }
        }

        // ---- destroy ------------------------------------------------------------------------------------

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            // Destroying a Transform here destroys its whole GameObject; Unity refuses, logs an
            // error and keeps the Transform.
            if (c is Transform) { DestroyGameObject(c.gameObject); return; }
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.gameObject.activeInHierarchy) Deactivate(mb, true);
                StopCoroutines(mb, co => true);
                mb.invokes.Clear();
                if (mb.awoken) Message(mb, "OnDestroy");
            }
            c.destroyed = true;
            c.owner.components.Remove(c);
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) HierarchyActiveChanged(go, false);
            foreach (Transform t in Descendants(go.transform, true))
            {
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        StopCoroutines(mb, co => true);
                        mb.invokes.Clear();
                        if (mb.awoken) Message(mb, "OnDestroy");
                    }
                    c.destroyed = true;
                }
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        // ---- scenes ----------------------------------------------------------------------------------------

        /// <summary>Loads a scene at the end of the frame: a single load destroys what DontDestroyOnLoad does not keep.</summary>
        public static AsyncOperation LoadScene(string name, bool additive)
        {
            pendingLoad = new AsyncOperation { sceneName = name, additive = additive };
            return pendingLoad;
        }

        static void BuildScene(AsyncOperation load)
        {
            if (!load.additive)
            {
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
                loadedLevelName = load.sceneName;
            }
            SceneBuilder?.Invoke(load.sceneName);
            load.isDone = true;
            load.progress = 1f;
            // Every running script gets 0 as the level argument, where Unity passes the loaded
            // scene's build index.
            if (!load.additive)
                foreach (MonoBehaviour mb in Running()) Call(mb, "OnLevelWasLoaded", 0, out bool found);
        }

        // ---- Instantiate ---------------------------------------------------------------------------------

        static bool EngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Nested collections pass here (an int[][] or a List of int[] counts as serializable),
            // which Unity's serializer does not serialize.
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsValueType) return !t.IsGenericType;
            return t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsSerializable && !t.IsGenericType;
        }

        /// <summary>The fields Unity serializes on a script: public or [SerializeField], not [NonSerialized].</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            bool script = typeof(MonoBehaviour).IsAssignableFrom(type) || !typeof(Component).IsAssignableFrom(type);
            for (Type t = type; t != null && !EngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!script) { yield return f; continue; }
                    if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (SerializableType(f.FieldType)) yield return f;
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                    return copy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map, depth + 1));
                    return newList;
            }
            Type t = value.GetType();
            if (t.IsValueType || depth > 7 || !t.IsSerializable || typeof(Delegate).IsAssignableFrom(t)) return value;
            object obj = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in SerializedFields(t)) f.SetValue(obj, CopyValue(f.GetValue(value), map, depth + 1));
            return obj;
        }

        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                // Field values are copied as they stand, so an array, list or class instance ends
                // up shared by original and copy; Unity's Instantiate goes through serialization
                // and gives the copy its own.
                foreach (FieldInfo f in SerializedFields(original.GetType())) f.SetValue(copy, f.GetValue(original));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(source, null, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
                    f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map, 0));
                if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabledFlag = b.enabledFlag;
            }
            Register(root);
            foreach (Transform t in Descendants(root.transform, true))
                if (t != root.transform) Register(t.gameObject);
            if (root.activeInHierarchy) HierarchyActiveChanged(root, true);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, activeFlag = src.activeFlag };
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            if (parent != null) { dst.transform.parentTransform = parent; parent.children.Add(dst.transform); }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = dst;
                dst.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.children)
                if (!child.destroyed) CloneTree(child.gameObject, dst.transform, map, pairs);
            dst.isAsset = false;
            return dst;
        }

        // ---- blank prefabs -----------------------------------------------------------------------------------

        static Type FindScriptType(string name)
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t;
                try { t = asm.GetType(name, false); } catch { continue; }
                if (t != null && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition) return t;
            }
            return null;
        }

        /// <summary>A blank prefab: a GameObject named after the path's last segment, with the script of that name if one exists.</summary>
        internal static GameObject BlankPrefab(string path)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            GameObject go = new GameObject(name, true);
            Type script = FindScriptType(name);
            if (script != null) go.AddComponent(script);
            PrefabBuilt?.Invoke(path, go);
            return go;
        }

        /// <summary>A new child of a blank prefab, itself part of the prefab (for the host's table of prefab contents).</summary>
        public static GameObject PrefabChild(Transform parent, string name)
        {
            GameObject child = new GameObject(name, true) { fillDepth = parent.gameObject.fillDepth + 1 };
            child.transform.parentTransform = parent;
            parent.children.Add(child.transform);
            return child;
        }

        /// <summary>Gives a component added to a blank prefab a child for each null object field, empty arrays and lists.</summary>
        internal static void FillBlankFields(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                Type ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(c, "");
                else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                else if ((ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) && !ft.IsAbstract && c.owner.fillDepth < 6 && (ft == typeof(GameObject) || ft == typeof(Transform) || !InChain(c.transform, ft)))
                {
                    // An unset GameObject or component field gets a new child named after the
                    // field, made only while fillDepth is under 6 and, for component types other
                    // than Transform, only when no object up the parent chain already has that
                    // type; Unity leaves a reference that was never assigned null.
                    GameObject child = PrefabChild(c.transform, f.Name);
                    if (ft == typeof(GameObject)) f.SetValue(c, child);
                    else if (ft == typeof(Transform)) f.SetValue(c, child.transform);
                    else f.SetValue(c, child.AddComponent(ft));
                }
            }
        }

        static bool InChain(Transform t, Type type)
        {
            for (; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components)
                    if (c.GetType() == type) return true;
            return false;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal int yieldFrame = -1;
        internal float waitTime, waitRealtime;
        internal Coroutine waitFor;
        internal AsyncOperation waitOperation;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool additive;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        /// <summary>
        /// Nothing here reads it: a load completes at the end of the frame either way, while Unity
        /// holds the load at progress 0.9 until it is set to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// The plain deltaTime, not smoothed over recent frames as in Unity.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Time since the player started, not reset on a scene load as Unity's is.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        /// <summary>
        /// Advances only by the deltaTime each Frame is given, not by the wall clock as in Unity,
        /// so a frame that is slow to run does not add time here.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
