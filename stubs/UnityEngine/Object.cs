// Stand-in for the Unity engine (UnityEngine.Object): plain, written from the game's calls; no engine code.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId;
        string objectName = "";
        internal bool destroyed;

        public Object()
        {
            instanceId = ++nextId;
        }

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value ?? ""; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        /// <summary>
        /// Equals only matches the very same reference in this stub, so a destroyed object's
        /// Equals(null) gives false, while Unity's Equals uses the same null check as ==, which
        /// gives true for a destroyed object.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return instanceId; }

        static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aa = IsAlive(a), bb = IsAlive(b);
            if (!aa || !bb) return aa == bb;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return IsAlive(o); }

        public static void Destroy(Object obj) { Lifecycle.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Lifecycle.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Lifecycle.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { Lifecycle.KeepOnLoad(target); }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, false, default(Vector3), default(Quaternion)); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, false, default(Vector3), default(Quaternion)); }
    }
}

namespace UnityEngine
{
    // Instantiate: copies a GameObject hierarchy with its components. For the game's scripts the fields the engine
    // would serialize are copied (public or [SerializeField], not readonly or [NonSerialized], of a serializable
    // type); the stand-in's own components (declared in this assembly) have all their fields copied. Arrays,
    // lists and [Serializable] values are copied; a reference into the copied hierarchy points at the copy;
    // anything else (assets, outside objects) is shared.
    internal static class Cloner
    {
        const int MaxDepth = 10;

        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
                throw new System.ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var comp = original as Component;
            var go = original as GameObject ?? (comp != null ? comp.owner : null);
            if (go == null)
            {
                var copy = (Object)Create(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                copy.hideFlags = original.hideFlags;
                return copy;
            }

            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CopyTree(go, map, pairs);
            root.name = go.name + "(Clone)";
            var src = go.transformRef;
            var t = root.transformRef;
            t.localScaleValue = src.localScaleValue;
            t.localPositionValue = place ? position : src.position;
            t.localRotationValue = place ? Quaternion.Normalize(rotation) : src.rotation;
            foreach (var kv in pairs)
                if (!(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, 0);
            if (root.activeInHierarchy && Lifecycle.loading == 0) Lifecycle.Activated(root);
            return comp != null ? (Object)map[comp] : root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name, src.transformRef is RectTransform);
            map[src] = dst;
            dst.SetActiveFlag(src.activeSelf);
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.hideFlags = src.hideFlags;
            var st = src.transformRef;
            var dt = dst.transformRef;
            map[st] = dt;
            dt.localPositionValue = st.localPositionValue;
            dt.localRotationValue = st.localRotationValue;
            dt.localScaleValue = st.localScaleValue;
            if (st is RectTransform) ((RectTransform)dt).sizeDelta = ((RectTransform)st).sizeDelta;
            pairs.Add(new KeyValuePair<Component, Component>(st, dt));
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)System.Activator.CreateInstance(c.GetType(), true);
                copy.owner = dst;
                var b = c as Behaviour;
                if (b != null) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                dst.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
                Lifecycle.Register(copy);
            }
            foreach (var ch in st.children)
            {
                var chCopy = CopyTree(ch.owner, map, pairs);
                chCopy.transformRef.parentRef = dt;
                dt.children.Add(chCopy.transformRef);
            }
            return dst;
        }

        static object Create(System.Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) == null)
                return RuntimeHelpers.GetUninitializedObject(type);
            return System.Activator.CreateInstance(type, true);
        }

        static bool IsCore(System.Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(object)
                || t == typeof(System.ValueType);
        }

        static bool IsEngine(System.Type t) { return t.Assembly == typeof(Object).Assembly; }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var t = src.GetType(); t != null && !IsCore(t); t = t.BaseType)
            {
                bool engine = IsEngine(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral) continue;
                    if (!engine && !Serialized(f)) continue;
                    f.SetValue(dst, Clone(f.GetValue(src), map, engine, depth));
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(System.NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return SerializableType(f.FieldType, true);
        }

        static bool SerializableType(System.Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(System.Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface) return false;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollection && SerializableType(t.GetGenericArguments()[0], false);
            if (IsEngine(t)) return true;
            if (t.IsAbstract || t.IsGenericType || (t.Namespace != null && t.Namespace.StartsWith("System"))) return false;
            return t.IsDefined(typeof(System.SerializableAttribute), false);
        }

        static object Clone(object value, Dictionary<object, object> map, bool engine, int depth)
        {
            // A null field of a [Serializable] class stays null in the copy here, whereas Unity's
            // serializer, which has no null for such classes, fills the copied field with a new
            // default instance.
            if (value == null) return null;
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal || value is System.Delegate) return value;
            object known;
            if (value is Object)
                return map.TryGetValue(value, out known) ? known : value;
            // Two fields that share one [Serializable] class instance still share one copy here,
            // because the map returns the copy already made; Unity serializes such instances
            // inline, by value, so after Instantiate each field holds its own separate copy.
            if (!t.IsValueType && map.TryGetValue(value, out known)) return known;
            if (depth >= MaxDepth) return engine ? value : null;
            if (t.IsArray)
            {
                var a = (System.Array)value;
                var copy = System.Array.CreateInstance(t.GetElementType(), a.Length);
                map[value] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(Clone(a.GetValue(i), map, engine, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)System.Activator.CreateInstance(t);
                map[value] = list;
                foreach (var item in (IList)value) list.Add(Clone(item, map, engine, depth + 1));
                return list;
            }
            if (engine && value is IDictionary && t.GetConstructor(System.Type.EmptyTypes) != null)
            {
                var dict = (IDictionary)System.Activator.CreateInstance(t);
                map[value] = dict;
                foreach (DictionaryEntry e in (IDictionary)value)
                    dict[Clone(e.Key, map, engine, depth + 1)] = Clone(e.Value, map, engine, depth + 1);
                return dict;
            }
            if (t.IsValueType)
            {
                if (PlainStruct(t)) return value;
            }
            else if (!(IsEngine(t) || t.IsDefined(typeof(System.SerializableAttribute), false)) || (t.Namespace != null && t.Namespace.StartsWith("System")))
                return value;   // not a value the engine copies: shared
            var clone = t.IsValueType ? value : Create(t);   // value is already a boxed copy of a struct
            if (!t.IsValueType) map[value] = clone;
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }

        static readonly Dictionary<System.Type, bool> plain = new Dictionary<System.Type, bool>();

        // A struct with nothing but numbers, enums and other such structs inside: copying the value is enough.
        static bool PlainStruct(System.Type t)
        {
            bool result;
            if (plain.TryGetValue(t, out result)) return result;
            plain[t] = true;
            result = true;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum) continue;
                if (ft.IsValueType && PlainStruct(ft)) continue;
                result = false;
                break;
            }
            plain[t] = result;
            return result;
        }
    }
}
