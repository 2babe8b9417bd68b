// Stand-in for the Unity engine (UnityEngine.Component, Behaviour, MonoBehaviour, ScriptableObject) and the
// engine's message dispatch: plain, written from the game's calls; no engine code.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner == null ? null : owner.transformRef; } }

        public override string name
        {
            get { return owner == null ? base.name : owner.name; }
            set { if (owner == null) base.name = value; else owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string tag) { return owner.CompareTag(tag); }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { owner.SendMessageUpwards(methodName, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public virtual bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                Lifecycle.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return enabled && owner != null && owner.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, running;

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine); }

        public void StopAllCoroutines() { Coroutine.StopAll(this); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(System.Type type)
        {
            var so = (ScriptableObject)System.Activator.CreateInstance(type, true);
            Lifecycle.CallIfDefined(so, "Awake");
            Lifecycle.CallIfDefined(so, "OnEnable");
            return so;
        }
    }

    // The engine's side of the object model: messages, activation, destruction.
    internal static class Lifecycle
    {
        // Every MonoBehaviour not yet destroyed, in creation order (the order Update and the rest are sent in).
        internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(System.Type, string), MethodInfo> methodCache = new Dictionary<(System.Type, string), MethodInfo>();
        static readonly Dictionary<(System.Type, string), List<MethodInfo>> sendCache = new Dictionary<(System.Type, string), List<MethodInfo>>();

        internal static bool WantsRectTransform(System.Type t)
        {
            return t.Namespace == "UnityEngine.UI" || t.Name == "Canvas";
        }

        // --- reflection ---

        // The parameterless method of that name, declared in the type or its bases, whatever its access.
        internal static MethodInfo Find(System.Type type, string method)
        {
            var key = (type, method);
            MethodInfo mi;
            if (methodCache.TryGetValue(key, out mi)) return mi;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                mi = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, System.Type.EmptyTypes, null);
                if (mi != null) break;
            }
            methodCache[key] = mi;
            return mi;
        }

        static List<MethodInfo> FindAll(System.Type type, string method)
        {
            var key = (type, method);
            List<MethodInfo> list;
            if (sendCache.TryGetValue(key, out list)) return list;
            list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == method && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters) list.Add(mi);
            sendCache[key] = list;
            return list;
        }

        internal static void Report(System.Exception e)
        {
            var tie = e as TargetInvocationException;
            if (tie != null && tie.InnerException != null) e = tie.InnerException;
            Host.exceptions.Add(e);
            Debug.LogException(e);
            // Unity logs an exception thrown inside a message and carries on with the next script.
            // This stub does the same by default, but when Host.RethrowExceptions is set it also
            // rethrows the unwrapped exception to whoever triggered the message.
            if (Host.RethrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
        }

        internal static object Invoke(object target, MethodInfo mi, object[] args)
        {
            try { return mi.Invoke(target, args); }
            catch (System.Exception e) { Report(e); return null; }
        }

        internal static bool CallIfDefined(object target, string method)
        {
            var mi = Find(target.GetType(), method);
            if (mi == null) return false;
            var result = Invoke(target, mi, null);
            var mb = target as MonoBehaviour;
            var routine = result as IEnumerator;
            // This starts any message that returns IEnumerator as a coroutine, Awake and OnEnable
            // included, provided the script is active and enabled. In Unity, Awake cannot be a
            // coroutine.
            if (mb != null && routine != null && mb.isActiveAndEnabled) mb.StartCoroutine(routine);
            return true;
        }

        // SendMessage: the named method on every MonoBehaviour of the object, with the value or without it.
        internal static bool Send(GameObject go, string method, object value)
        {
            bool received = false;
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                MethodInfo pick = null;
                foreach (var mi in FindAll(mb.GetType(), method))
                {
                    var ps = mi.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { pick = mi; break; }
                    if (ps.Length == 0 && pick == null) pick = mi;
                }
                if (pick == null) continue;
                received = true;
                Invoke(mb, pick, pick.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            return received;
        }

        // --- activation ---

        static void Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var ch in go.transformRef.children.ToArray()) Subtree(ch.owner, into);
        }

        internal static void Added(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            scripts.Add(mb);
            if (loading == 0 && c.owner.activeInHierarchy) Wake(mb);
        }

        // While above zero (Host.Build), scripts are not woken nor put to sleep; Settle() does it afterwards.
        internal static int loading;

        internal static void Settle()
        {
            foreach (var mb in scripts.ToArray())
            {
                if (mb.destroyed) continue;
                if (mb.owner.activeInHierarchy) Wake(mb);
                else if (mb.running)
                {
                    Sleep(mb);
                    Coroutine.StopAll(mb);
                }
            }
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour) scripts.Add((MonoBehaviour)c);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.owner.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallIfDefined(mb, "Awake");
            }
            if (mb.enabled && !mb.running && !mb.destroyed && mb.owner.activeInHierarchy)
            {
                mb.running = true;
                CallIfDefined(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.running) return;
            mb.running = false;
            CallIfDefined(mb, "OnDisable");
        }

        // The object just became active in the hierarchy: wake every script now active under it.
        internal static void Activated(GameObject go)
        {
            var list = new List<GameObject>();
            Subtree(go, list);
            foreach (var g in list)
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour) Wake((MonoBehaviour)c);
            }
        }

        // The object just became inactive: disable its scripts and stop their coroutines.
        internal static void Deactivated(GameObject go)
        {
            var list = new List<GameObject>();
            Subtree(go, list);
            foreach (var g in list)
                foreach (var c in g.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb == null || g.activeInHierarchy) continue;
                    Sleep(mb);
                    Coroutine.StopAll(mb);
                }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || mb.owner == null || !mb.owner.activeInHierarchy) return;
            if (mb.enabled) Wake(mb);
            else Sleep(mb);
        }

        // Start, once, before the first Update (and before the first FixedUpdate) of every running script.
        internal static void RunStarts()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                bool any = false;
                foreach (var mb in scripts.ToArray())
                {
                    if (mb.started || !mb.running || mb.destroyed || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    any = true;
                    CallIfDefined(mb, "Start");
                }
                if (!any) return;
            }
        }

        // Update, LateUpdate, FixedUpdate: to every started, enabled script on an active object.
        internal static void Broadcast(string method)
        {
            foreach (var mb in scripts.ToArray())
            {
                if (!mb.started || !mb.running || mb.destroyed || !mb.isActiveAndEnabled) continue;
                var mi = Find(mb.GetType(), method);
                if (mi != null) Invoke(mb, mi, null);
            }
        }

        // The animation pass: OnAnimatorIK(int layerIndex) or OnAnimatorIK() to every running script whose object
        // has an enabled Animator (every layer is taken to have its IK pass on; layer 0 only).
        internal static void AnimatorIK()
        {
            foreach (var mb in scripts.ToArray())
            {
                if (!mb.started || !mb.running || mb.destroyed || !mb.isActiveAndEnabled) continue;
                var list = FindAll(mb.GetType(), "OnAnimatorIK");
                if (list.Count == 0) continue;
                var animator = mb.owner.GetComponent<Animator>();
                if (animator == null || !animator.enabled) continue;
                var mi = list[0];
                Invoke(mb, mi, mi.GetParameters().Length == 1 ? new object[] { 0 } : null);
            }
        }

        // OnLevelWasLoaded(int level), or OnLevelWasLoaded(), to every script on an active object.
        internal static void LevelWasLoaded(int level)
        {
            foreach (var mb in scripts.ToArray())
            {
                if (mb.destroyed || !mb.owner.activeInHierarchy) continue;
                MethodInfo pick = null;
                foreach (var mi in FindAll(mb.GetType(), "OnLevelWasLoaded"))
                {
                    var ps = mi.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType == typeof(int)) { pick = mi; break; }
                    if (ps.Length == 0 && pick == null) pick = mi;
                }
                if (pick != null) Invoke(mb, pick, pick.GetParameters().Length == 1 ? new object[] { level } : null);
            }
        }

        // --- destruction ---

        internal static void Destroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.scaledTime + System.Math.Max(0f, delay)));
        }

        // At the end of the frame: what Destroy asked for (delayed ones once their time has come).
        internal static void FlushDestroys()
        {
            var due = new List<Object>();
            for (int i = 0; i < pendingDestroy.Count; i++)
                if (pendingDestroy[i].Value <= Time.scaledTime + 1e-6)
                {
                    due.Add(pendingDestroy[i].Key);
                    pendingDestroy.RemoveAt(i--);
                }
            foreach (var o in due) DestroyNow(o);
        }

        internal static void ClearPending() { pendingDestroy.Clear(); }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (go == null && comp is Transform) go = comp.owner;
            if (go != null)
            {
                var list = new List<GameObject>();
                Subtree(go, list);
                foreach (var g in list)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour && g.activeInHierarchy) Sleep((MonoBehaviour)c);
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    var g = list[i];
                    foreach (var c in g.components.ToArray()) Dispose(c);
                    g.destroyed = true;
                    GameObject.all.Remove(g);
                }
                var p = go.transformRef.parentRef;
                if (p != null) p.children.Remove(go.transformRef);
                go.transformRef.parentRef = null;
                return;
            }
            if (comp != null)
            {
                if (comp is MonoBehaviour) Sleep((MonoBehaviour)comp);
                Dispose(comp);
                if (comp.owner != null) comp.owner.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void Dispose(Component c)
        {
            if (c.destroyed) return;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                Coroutine.StopAll(mb);
                if (mb.awoken) CallIfDefined(mb, "OnDestroy");
                scripts.Remove(mb);
            }
            c.destroyed = true;
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).owner;
            if (go == null) return;
            // In this stub, calling it on a child object or a child's component marks that
            // object's whole root hierarchy to be kept. Unity only honours DontDestroyOnLoad for
            // root objects and their components.
            go.transformRef.Root().owner.keepOnLoad = true;
        }
    }
}
