// Stand-in for the Unity engine (UnityEngine.GameObject): plain, written from the game's calls; no engine code.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each object's components in a list whose first entry is its Transform, records every
    /// object in a static list that Find walks, and passes activation changes and added components
    /// to Lifecycle; activation messages are skipped while Lifecycle.loading is above zero.
    /// </summary>
    public sealed class GameObject : Object
    {
        // Every live (not destroyed) GameObject, in creation order.
        internal static List<GameObject> all = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool keepOnLoad;
        internal bool prefab;      // a host-made prefab: never active in the scene (see Host.Prefab)
        bool activeFlag = true;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params System.Type[] components)
        {
            bool rect = false;
            if (components != null)
                foreach (var t in components)
                    if (t == typeof(RectTransform)) rect = true;
            Init(name, rect);
            if (components != null)
                foreach (var t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        // A bare object for Instantiate: a transform, no scripts, nothing sent.
        internal GameObject(string name, bool rect) { Init(name, rect); }

        void Init(string name, bool rect)
        {
            this.name = name;
            transformRef = rect ? new RectTransform() : new Transform();
            transformRef.owner = this;
            components.Add(transformRef);
            all.Add(this);
        }

        internal void SetActiveFlag(bool value) { activeFlag = value; }

        public Transform transform { get { return transformRef; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any int is stored here, unlike Unity, which accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return tagValue; }
            // Any other string is accepted as a tag in this stub, unlike Unity, which rejects a
            // tag not defined in the project.
            set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        /// <summary>
        /// A plain string comparison here; Unity also logs an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return tagValue == tag; }

        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeFlag || prefab) return false;
                var p = transformRef.parentRef;
                return p == null || p.owner.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || value == activeFlag) return;
            bool before = activeInHierarchy;
            activeFlag = value;
            bool after = activeInHierarchy;
            if (Lifecycle.loading > 0) return;
            if (!before && after) Lifecycle.Activated(this);
            else if (before && !after) Lifecycle.Deactivated(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(System.Type componentType)
        {
            if (destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transformRef is RectTransform)) SwapToRectTransform();
                return transformRef;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in req.types)
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            if (Lifecycle.WantsRectTransform(componentType) && !(transformRef is RectTransform) && !AnyScriptAwake())
                SwapToRectTransform();
            var c = (Component)System.Activator.CreateInstance(componentType, true);
            c.owner = this;
            components.Add(c);
            Lifecycle.Added(c);
            return c;
        }

        bool AnyScriptAwake()
        {
            foreach (var c in components)
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) return true;
            return false;
        }

        // A UI object's transform is a RectTransform: when a UI component is added to an object whose scripts have
        // not woken yet, its plain Transform is replaced by one, keeping its place, parent and children (a
        // reference to the old Transform taken before is left dead).
        internal void SwapToRectTransform()
        {
            var old = transformRef;
            var rt = new RectTransform();
            rt.owner = this;
            rt.localPositionValue = old.localPositionValue;
            rt.localRotationValue = old.localRotationValue;
            rt.localScaleValue = old.localScaleValue;
            rt.parentRef = old.parentRef;
            if (old.parentRef != null)
            {
                int i = old.parentRef.children.IndexOf(old);
                old.parentRef.children[i] = rt;
            }
            foreach (var ch in old.children) { ch.parentRef = rt; rt.children.Add(ch); }
            old.children.Clear();
            old.parentRef = null;
            old.destroyed = true;
            components[components.IndexOf(old)] = rt;
            transformRef = rt;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(System.Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, typeof(T), includeInactive, found, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, typeof(T), includeInactive, found, false);
            return found.ToArray();
        }

        static bool Collect<T>(GameObject go, System.Type type, bool includeInactive, List<T> found, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return false;
            foreach (var c in go.components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    found.Add((T)(object)c);
                    if (firstOnly) return true;
                }
            foreach (var ch in go.transformRef.children.ToArray())
                if (Collect(ch.owner, type, includeInactive, found, firstOnly)) return true;
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transformRef; t != null; t = t.parentRef)
            {
                if (!t.owner.activeInHierarchy) continue;
                var c = t.owner.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = activeInHierarchy && Lifecycle.Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (var t = transformRef; t != null; t = t.parentRef)
                if (t.owner.activeInHierarchy && Lifecycle.Send(t.owner, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Finds an active object by name, or by a path of names separated by '/'.
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string[] path = name.Trim('/').Split('/');
            foreach (var go in all.ToArray())
            {
                if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                var t = go.transformRef;
                bool ok = true;
                for (int i = path.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentRef;
                    ok = t != null && t.owner.name == path[i];
                }
                if (ok && (!name.StartsWith("/") || t.parentRef == null)) return go;
            }
            return null;
        }
    }
}
