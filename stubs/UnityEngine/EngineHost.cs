// Stand-in for the Unity player loop: object registry, lifecycle messages, coroutines, simulated frames, scene loads,
// Instantiate's copying and the filling of serialized fields a scene builder left unset.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameLength = 1f / 60f;

        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Component> s_components = new List<Component>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        private static List<Action> s_frameEnd = new List<Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();
        private static LoopContext s_context = new LoopContext();
        private static List<Component> s_pending;
        private static readonly HashSet<(object, string)> s_keepEmpty = new HashSet<(object, string)>();

        internal static readonly Dictionary<int, Action> SceneBuilders = new Dictionary<int, Action>();
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static int ActiveSceneIndex { get; private set; }
        public static bool QuitRequested { get; private set; }

        // Raised once a frame after the coroutines: tweens, audio, music events and agents advance here.
        public static event Action OnFrame;

        // Clears everything (a fresh player), installs the loop's synchronization context on this thread.
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray()) go.m_destroyed = true;
            foreach (Component c in s_components.ToArray()) c.m_destroyed = true;
            s_objects.Clear();
            s_components.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            s_frameEnd = new List<Action>();
            s_touching.Clear();
            s_pending = null;
            SceneBuilders.Clear();
            Exceptions.Clear();
            OnFrame = null;
            QuitRequested = false;
            ActiveSceneIndex = 0;
            Time.time = Time.unscaledTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            RemoteSettings.Clear();
            WWW.Server = null;
            Billing.BillingService.PayForTests = false;
            Input.Held.Clear();
            Input.Down.Clear();
            Input.Up.Clear();
            // A fresh context: continuations an earlier player's tasks post late go to the old one and never run.
            s_context = new LoopContext();
            SynchronizationContext.SetSynchronizationContext(s_context);
        }

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static void Register(Component c)
        {
            s_components.Add(c);
            s_pending?.Add(c);
        }

        internal static bool IsAsset(GameObject go)
        {
            return go.transform.root.gameObject.m_isAsset;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject))
                return s_objects.Where(g => !g.m_destroyed && !IsAsset(g) && (includeInactive || g.activeInHierarchy)).Cast<Object>().ToList();
            return s_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c) && !IsAsset(c.gameObject)
                                           && (includeInactive || c.gameObject.activeInHierarchy)).Cast<Object>().ToList();
        }

        // A prefab: an inactive object outside the scene, never woken, copied by Instantiate as if active.
        public static GameObject MakePrefab(GameObject go)
        {
            go.SetActive(false);
            go.m_isAsset = true;
            return go;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsAbstract);
            }
            s_methods[key] = found;
            return found;
        }

        public static object SendMessage(object target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static void Wake(Component c)
        {
            if (c.m_destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.m_awoken)
            {
                c.m_awoken = true;
                SendMessage(c, "Awake");
            }
            if (c is Behaviour b && b.m_enabled && !b.m_enabledCalled && !c.m_destroyed && c.gameObject.activeInHierarchy)
            {
                b.m_enabledCalled = true;
                SendMessage(c, "OnEnable");
            }
        }

        private static void Disable(Component c)
        {
            if (c is Behaviour b && b.m_enabledCalled)
            {
                b.m_enabledCalled = false;
                SendMessage(c, "OnDisable");
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (s_pending == null) Wake(c);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (s_pending != null) return;
            foreach (GameObject g in go.Descendants(!active).ToList())
            {
                if (!active && !g.m_activeSelf && g != go) continue;
                foreach (Component c in g.m_components.ToArray())
                {
                    if (active) Wake(c);
                    else
                    {
                        Disable(c);
                        if (c is MonoBehaviour mb) StopCoroutines(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (s_pending != null) return;
            if (b.m_enabled) Wake(b);
            else Disable(b);
        }

        // Runs work with wake-ups held back, then wakes what it made in creation order.
        private static T Deferred<T>(Func<T> work, Action<List<Component>> beforeWake = null)
        {
            List<Component> outer = s_pending;
            var pending = new List<Component>();
            s_pending = pending;
            T result;
            try
            {
                result = work();
                beforeWake?.Invoke(pending);
            }
            finally
            {
                s_pending = outer;
            }
            if (outer != null) outer.AddRange(pending);
            else foreach (Component c in pending) Wake(c);
            return result;
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in go.Descendants(true).Reverse().ToList())
                {
                    foreach (Component c in g.m_components.ToArray()) DestroyComponent(c);
                    g.m_destroyed = true;
                }
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                s_objects.RemoveAll(g => g.m_destroyed);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) DestroyNow(comp.gameObject);
                else
                {
                    DestroyComponent(comp);
                    comp.gameObject.m_components.Remove(comp);
                }
            }
            else obj.m_destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_destroyed) return;
            Disable(c);
            if (c is MonoBehaviour mb) StopCoroutines(mb);
            if (c.m_awoken) SendMessage(c, "OnDestroy");
            c.m_destroyed = true;
            s_components.Remove(c);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { Owner = owner };
            co.Stack.Push(routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        // A routine owned by no object, resumed by the frame loop like a coroutine.
        public static void StartRoutine(IEnumerator routine)
        {
            StartCoroutine(null, routine);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co)
        {
            if (co != null && ReferenceEquals(co.Owner, owner)) End(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
                if (ReferenceEquals(c.Owner, owner)) End(c);
        }

        private static void End(Coroutine co)
        {
            co.Done = true;
            co.Stack.Clear();
            s_coroutines.Remove(co);
        }

        private static void Step(Coroutine co)
        {
            while (!co.Done && co.Stack.Count > 0)
            {
                IEnumerator top = co.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    End(co);
                    return;
                }
                if (co.Done) return;
                if (!more)
                {
                    co.Stack.Pop();
                    continue;
                }
                object y = top.Current;
                co.Waiting = y;
                co.WaitFrame = Time.frameCount;
                if (y is WaitForSeconds ws)
                {
                    co.WaitUntilTime = Time.time + ws.Seconds;
                    return;
                }
                if (y is IEnumerator nested && !(y is Coroutine))
                {
                    co.Stack.Push(nested);
                    continue;
                }
                return;
            }
            if (co.Stack.Count == 0) End(co);
        }

        private static bool Ready(Coroutine co)
        {
            object y = co.Waiting;
            if (y == null) return Time.frameCount > co.WaitFrame;
            if (y is WaitForSeconds) return Time.time + 1e-5f >= co.WaitUntilTime;
            if (y is Coroutine other) return other.Done;
            if (y is AsyncOperation op) return op.isDone;
            if (y is WaitForEndOfFrame) return false;
            return Time.frameCount > co.WaitFrame;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.Done) continue;
                if (co.Owner != null && (co.Owner.m_destroyed || !co.Owner.gameObject.activeInHierarchy))
                {
                    End(co);
                    continue;
                }
                bool ready = endOfFrame ? co.Waiting is WaitForEndOfFrame : Ready(co);
                if (ready) Step(co);
            }
        }

        // ---- the frame ----

        public static void AfterNextFrame(Action action)
        {
            s_frameEnd.Add(action);
        }

        public static void Frame()
        {
            Time.frameCount++;
            Component[] all = s_components.ToArray();
            foreach (Component c in all)
            {
                if (c is Behaviour b && !c.m_started && c.m_awoken && b.isActiveAndEnabled && !IsAsset(c.gameObject))
                {
                    c.m_started = true;
                    if (SendMessage(c, "Start") is IEnumerator routine && b.isActiveAndEnabled)
                        StartCoroutine((MonoBehaviour)c, routine);
                }
            }
            // The loop itself sends only Update, and no FixedUpdate or LateUpdate, which Unity
            // also calls in its frame.
            foreach (Component c in all)
            {
                if (c is MonoBehaviour mb && c.m_started && mb.isActiveAndEnabled) SendMessage(c, "Update");
            }
            RunCoroutines(false);
            DrainContext();
            try
            {
                OnFrame?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            // Trigger messages go out after Update and the coroutines; Unity sends them in its
            // physics step, before Update.
            Triggers();
            RunCoroutines(true);
            List<Action> ends = s_frameEnd;
            s_frameEnd = new List<Action>();
            foreach (Action a in ends)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            foreach (var pair in s_destroyQueue.ToArray())
            {
                if (pair.Value > Time.time + 1e-5f) continue;
                s_destroyQueue.Remove(pair);
                DestroyNow(pair.Key);
            }
            SettleThreadPool();
            DrainContext();
            Time.time += Time.deltaTime;
            // Time advances one fixed step per call, whatever real time passed; Unity's unscaled
            // time follows the real length of each frame.
            Time.unscaledTime += FrameLength;
        }

        public static void RunSeconds(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameLength);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        // Work the scripts handed to the thread pool this frame (a ContinueWith) finishes before the frame ends, as it
        // would in the real time a frame takes, so its continuation is back on the loop on the next drain.
        private static void SettleThreadPool()
        {
            if (ThreadPool.PendingWorkItemCount == 0) return;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (ThreadPool.PendingWorkItemCount > 0 && clock.ElapsedMilliseconds < 200) Thread.Sleep(1);
            Thread.Sleep(1);
        }

        private static void DrainContext()
        {
            int n = s_context.Queue.Count;
            for (int i = 0; i < n && s_context.Queue.TryDequeue(out var work); i++)
            {
                try
                {
                    work.Key(work.Value);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private sealed class LoopContext : SynchronizationContext
        {
            public readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> Queue = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();

            public override void Post(SendOrPostCallback d, object state)
            {
                Queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                // Send only queues the callback and returns at once, where
                // SynchronizationContext.Send runs it before returning.
                Post(d, state);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        // Trigger colliders against every other collider, by world bounds: OnTriggerEnter/OnTriggerExit on both objects.
        private static void Triggers()
        {
            // Unlike Unity, neither object needs a Rigidbody, and overlap is an axis-aligned box
            // test on each collider's bounds.
            List<Collider> colliders = s_components.OfType<Collider>()
                .Where(c => !c.m_destroyed && c.enabled && c.gameObject.activeInHierarchy && !IsAsset(c.gameObject)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in colliders.Where(c => c.isTrigger))
            {
                foreach (Collider b in colliders)
                {
                    if (a == b || (b.isTrigger && b.GetInstanceID() < a.GetInstanceID())) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            }
            // No OnTriggerStay is sent while a pair stays overlapped, unlike Unity, which sends it
            // every physics step.
            foreach (var pair in now.Where(p => !s_touching.Contains(p)).ToList()) TriggerMessage(pair, "OnTriggerEnter");
            foreach (var pair in s_touching.Where(p => !now.Contains(p)).ToList())
            {
                if (!pair.Item1.m_destroyed && !pair.Item2.m_destroyed) TriggerMessage(pair, "OnTriggerExit");
            }
            s_touching.Clear();
            s_touching.UnionWith(now);
        }

        private static void TriggerMessage((Collider, Collider) pair, string message)
        {
            foreach (Component c in pair.Item1.gameObject.m_components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) SendMessage(c, message, pair.Item2);
            foreach (Component c in pair.Item2.gameObject.m_components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) SendMessage(c, message, pair.Item1);
        }

        // ---- quit and scenes ----

        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (GameObject go in s_objects.Where(g => g.transform.m_parent == null).ToList()) DestroyNow(go);
        }

        internal static void LoadScene(int index, AsyncOperation op)
        {
            // The old scene's objects are destroyed and the new one is built within this call;
            // Unity's SceneManager.LoadScene completes in the next frame.
            foreach (GameObject go in s_objects.Where(g => !g.m_destroyed && g.transform.m_parent == null && !g.m_keepOnLoad && !g.m_isAsset).ToList())
                DestroyNow(go);
            s_destroyQueue.RemoveAll(p => p.Key.m_destroyed);
            ActiveSceneIndex = index;
            BuildFilled<object>(() =>
            {
                if (SceneBuilders.TryGetValue(index, out Action builder)) builder();
                return null;
            });
            if (op != null)
            {
                op.progress = 0.9f;
                AfterNextFrame(op.Complete);
            }
        }

        // ---- serialized fields ----

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                                && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !t.IsDefined(typeof(SerializableAttribute), false)) continue;
                    yield return f;
                }
            }
        }

        private static bool IsSingletonType(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition().Name == "Singleton`1") return true;
            return false;
        }

        private static object Blank(Type t, string name)
        {
            object o;
            try
            {
                o = Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                o = RuntimeHelpers.GetUninitializedObject(t);
            }
            if (o is Object uo) uo.name = name;
            return o;
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
                   && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System") && t.Namespace != "UnityEngine.Events";
        }

        // Fills the serialized slots of a scene object that the builder left empty, as a scene with every slot assigned has them.
        private static void Fill(object target, List<Component> chain)
        {
            Component owner = target as Component;
            if (owner != null) chain = new List<Component>(chain) { owner };
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                if (s_keepEmpty.Contains((target, f.Name))) continue;
                object current = f.GetValue(target);
                if (current != null)
                {
                    // Serialized plain values are never null in a scene: their own lists and strings are there too.
                    if (chain.Count < 8 && IsSerializableClass(current.GetType())) Fill(current, chain);
                    else if (chain.Count < 8 && current is IList items && !(current is string))
                        foreach (object item in items)
                            if (item != null && IsSerializableClass(item.GetType())) Fill(item, chain);
                    continue;
                }
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && owner != null)
                {
                    // Unity leaves an unassigned reference null; here it gets a component of that
                    // type among the owners that led here (the outermost first, the owner itself
                    // last), else an existing or new singleton, else a new child object carrying
                    // the type.
                    Component up = chain.FirstOrDefault(t.IsInstanceOfType);
                    if (up != null) value = up;
                    else if (IsSingletonType(t)) value = FindObjects(t, true).FirstOrDefault() ?? new GameObject(t.Name).AddComponent(t);
                    else
                    {
                        var child = new GameObject(f.Name);
                        child.transform.SetParent(owner.transform, false);
                        value = t == typeof(Transform) || t == typeof(RectTransform) ? child.transform : child.AddComponent(t);
                        if (!(value is Transform)) Fill(value, chain);
                    }
                }
                else if (t == typeof(GameObject) && owner != null)
                {
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(owner.transform, false);
                    value = child;
                }
                else if (typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract) value = ScriptableObject.CreateInstance(t);
                else if (typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(GameObject))
                    value = Blank(t, f.Name);
                else if (IsSerializableClass(t))
                {
                    value = Blank(t, f.Name);
                    if (chain.Count < 8) Fill(value, chain);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        // A slot the scene leaves empty on purpose (the code reads null as "none"): not filled.
        public static void KeepEmpty(object target, string field)
        {
            s_keepEmpty.Add((target, field));
        }

        // Makes objects as a builder does: their unset serialized fields filled, woken afterwards.
        public static T BuildFilled<T>(Func<T> work)
        {
            return Deferred(work, pending =>
            {
                for (int i = 0; i < pending.Count; i++) Fill(pending[i], new List<Component>());
                s_keepEmpty.Clear();
            });
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Blank(so.GetType(), so.name + "(Clone)");
                CopyFields(so, copy, new Dictionary<Object, Object>());
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = Deferred(() =>
            {
                GameObject root = CopyHierarchy(source, map);
                root.name = source.name + "(Clone)";
                root.m_activeSelf = source.m_isAsset || source.m_activeSelf;
                if (parent != null) root.transform.SetParent(parent, worldSpace && position == null);
                if (position != null) root.transform.position = position.Value;
                if (rotation != null) root.transform.rotation = rotation.Value;
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                return root;
            });
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, m_activeSelf = source.m_activeSelf };
            map[source] = go;
            Transform st = source.transform, t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            var sr = (RectTransform)st;
            var r = (RectTransform)t;
            r.sizeDelta = sr.sizeDelta;
            r.pivot = sr.pivot;
            foreach (Component c in source.m_components.Skip(1).Where(c => !c.m_destroyed))
            {
                Component copy = go.AddComponentInternal(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                if (c is Collider col)
                {
                    ((Collider)copy).enabled = col.enabled;
                    ((Collider)copy).isTrigger = col.isTrigger;
                }
                map[c] = copy;
            }
            foreach (Transform child in st.m_children)
            {
                GameObject cc = CopyHierarchy(child.gameObject, map);
                cc.transform.m_parent = t;
                t.m_children.Add(cc.transform);
            }
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Delegate d)
            {
                if (d.Target is Object target && map.TryGetValue(target, out Object newTarget))
                    return Delegate.CreateDelegate(d.GetType(), newTarget, d.Method);
                return d;
            }
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) list.Add(CopyValue(item, map));
                return list;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Blank(t, null);
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }
    }
}
