// Stand-in for UnityEngine (Unity engine): Object, Instantiate (hierarchy clone), Destroy and Find, written for this game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null, null); }

        // ---- Destroy / Find ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            Player.destroyQueue.Add(new KeyValuePair<Object, float>(obj, t > 0 ? Time.time + t : float.NegativeInfinity));
        }
        public static void DestroyImmediate(Object obj) { DestroyNow(obj); }
        /// <summary>
        /// This stub marks any GameObject, even a child in a hierarchy, and gives no warning. Unity
        /// keeps only root GameObjects (or components on them) across scene loads and logs a
        /// warning for a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.keepOnLoad = true;
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject go in Player.objects.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                if (go is T g) list.Add(g);
                foreach (Component c in go.components) if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go) { DestroyObject(go); return; }
            if (o is Transform) { Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead."); return; }
            if (o is Component c)
            {
                if (c is Behaviour b)
                {
                    b.dying = true;
                    Player.UpdateState(b);
                    if (b.awoken) Player.Send(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        static void DestroyObject(GameObject go)
        {
            var all = go.Subtree();
            foreach (GameObject g in all) g.dying = true;
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray()) if (c is Behaviour b) Player.UpdateState(b);
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray()) if (c is Behaviour b && b.awoken && !b.destroyed) Player.Send(b, "OnDestroy");
            Transform p = go.transform.parentRef;
            if (p != null) p.children.Remove(go.transform);
            go.transform.parentRef = null;
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
        }

        // ---- Cloning ----
        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = (Object)original.MemberwiseClone();
                copy.id = ++nextId;
                copy.name = original.name + "(Clone)";
                for (Type k = original.GetType(); k != typeof(Object); k = k.BaseType)
                    foreach (FieldInfo f in Fields(k)) f.SetValue(copy, CloneValue(f.GetValue(original), null, 1, true));
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneStructure(src, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, c.GetType(), map, 0);
                    if (c is Behaviour b) ((Behaviour)pair.Value).enabledValue = b.enabledValue;
                }
            root.name = src.name + "(Clone)";
            Transform t = root.transform;
            if (parent != null) t.SetParent(parent, worldStays);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            if (parent == null || !parent.gameObject.isAsset)
            {
                foreach (GameObject g in root.Subtree()) { g.isAsset = false; g.Register(); }
                Player.Refresh(root);
            }
            return (Object)map[original];
        }

        static GameObject CloneStructure(GameObject src, Dictionary<object, object> map)
        {
            Transform st = src.transform;
            var go = new GameObject(src.name, st is RectTransform);
            go.isAsset = true;  // no messages until the whole clone is in place
            go.activeSelfValue = src.activeSelfValue;
            go.layer = src.layer;
            go.tag = src.tag;
            Transform t = go.transform;
            t.CopyLocal(st);
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st.children)
            {
                GameObject cg = CloneStructure(child.gameObject, map);
                cg.transform.parentRef = t;
                t.children.Add(cg.transform);
            }
            return go;
        }

        static readonly Type[] coreTypes = { typeof(object), typeof(ValueType), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject) };
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static bool IsStandIn(Type t) { return t.Assembly == typeof(Object).Assembly; }

        // Fields copied by Instantiate for the class t itself: all fields of stand-in classes; Unity's
        // serialization rules (public or [SerializeField], not [NonSerialized], serializable type) for game classes.
        static FieldInfo[] Fields(Type t)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(t, out FieldInfo[] fs)) return fs;
                fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => IsStandIn(t) || (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType, 0)))
                    .ToArray();
                return fieldCache[t] = fs;
            }
        }

        static bool Serializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (depth > 0 && (t.IsArray || IsList(t))) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), 1);
            if (IsList(t)) return Serializable(t.GetGenericArguments()[0], 1);
            if (t.IsGenericType) return false;
            return IsStandIn(t) || IsGameSerializable(t);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type k = type; k != null && Array.IndexOf(coreTypes, k) < 0; k = k.BaseType)
                foreach (FieldInfo f in Fields(k))
                {
                    object v = f.GetValue(src);
                    if (v == null && !IsStandIn(k)) v = EmptyValue(f.FieldType, depth);
                    f.SetValue(dst, CloneValue(v, map, depth + 1, IsStandIn(k)));
                }
        }

        // Unity's serializer never keeps null strings, arrays, lists or serializable class instances.
        static object EmptyValue(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            if (depth < 7 && t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(t);
            return null;
        }

        static readonly Dictionary<Type, bool> plainCache = new Dictionary<Type, bool>();

        // A value type without references (Vector3, Color, DateTime...) is copied as it is.
        static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum) return true;
            if (!t.IsValueType) return false;
            lock (plainCache)
                if (plainCache.TryGetValue(t, out bool p)) return p;
            bool r = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).All(f => f.FieldType != t && IsPlain(f.FieldType));
            lock (plainCache) plainCache[t] = r;
            return r;
        }

        static bool IsGameSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !t.Assembly.GetName().Name.StartsWith("System");
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth, bool standIn)
        {
            if (v == null || v is string || v is Delegate || v is Type || v is MemberInfo) return v;
            if (v is Object o) return map != null && map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            // Past depth 10 the value is handed back as it is. A nested array, list or
            // serializable class instance that deep is then shared between the original and the
            // clone. Unity never shares such non-Object instances between an original and its
            // clone.
            if (IsPlain(t) || depth > 10) return v;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                if (!IsPlain(t.GetElementType()) && t.GetElementType() != typeof(string))
                    for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1, standIn), i);
                return na;
            }
            if (IsList(t))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(CloneValue(e, map, depth + 1, standIn));
                return nl;
            }
            if (standIn && t.IsGenericType && t.Namespace == "System.Collections.Generic" && t.GetGenericArguments().Length == 1 && v is IEnumerable items)
            {
                // HashSet, Queue...: a new collection of the copied items.
                var tmp = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(t.GetGenericArguments()));
                foreach (object e in items) tmp.Add(CloneValue(e, map, depth + 1, standIn));
                return Activator.CreateInstance(t, tmp);
            }
            if (v is IDictionary d && standIn && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d) nd[e.Key] = CloneValue(e.Value, map, depth + 1, standIn);
                return nd;
            }
            if (!(IsStandIn(t) && !t.IsGenericType) && !IsGameSerializable(t)) return v;
            object n = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
            CopyFields(v, n, t, map ?? new Dictionary<object, object>(ReferenceEqualityComparer.Instance), depth);
            return n;
        }
    }
}
