// Stand-in for UnityEngine (Unity engine): GameObject, its components, activation and messages, written for this game's scripts.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, isAsset, keepOnLoad, dying;
        /// <summary>
        /// This stub takes any int as the layer, while Unity accepts only 0 to 31 and logs an error
        /// for anything else.
        /// </summary>
        public int layer;
        /// <summary>
        /// A plain field in this stub, so any string is taken as a tag, unlike Unity, which throws
        /// when the tag is not defined in the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, false) { Register(); }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            Transform t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
        }

        internal void Register()
        {
            Player.objects.Add(this);
            foreach (Component c in components) if (c is Behaviour b) Player.behaviours.Add(b);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentRef) if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            Player.Refresh(this);
        }

        // An active scene object by name, or by path ("Canvas/Menu/Button", a leading '/' for a root).
        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject g in Player.objects.ToArray())
            {
                if (!g || !g.activeInHierarchy || g.name != path[path.Length - 1]) continue;
                Transform t = g.transform;
                int i = path.Length - 2;
                for (; i >= 0 && t.parentRef != null && t.parentRef.name == path[i]; i--) t = t.parentRef;
                if (i < 0 && (!name.StartsWith("/") || t.parentRef == null)) return g;
            }
            return null;
        }

        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject>();
            Collect(transform, list);
            return list;
        }
        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform c in t.children) Collect(c, list);
        }

        // Makes this hierarchy an asset (a prefab): kept out of the scene, no messages.
        internal void MarkAsset()
        {
            foreach (GameObject g in Subtree()) g.isAsset = true;
            Player.objects.RemoveAll(g => g.isAsset);
            Player.behaviours.RemoveAll(b => b.gameObject.isAsset);
        }

        // ---- Components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: " + type + " can't be added"); return null; }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type != typeof(RectTransform) || transform is RectTransform) return null;
                var rt = new RectTransform();
                rt.gameObject = this;
                rt.CopyLocal(transform);
                rt.TakeOver(transform);
                components[0] = rt;
                return rt;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b && !isAsset)
            {
                Player.behaviours.Add(b);
                Player.UpdateState(b);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy)
                foreach (GameObject g in Subtree())
                    if (includeInactive || g.activeInHierarchy)
                        foreach (Component c in g.components) if (c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentRef)
                if (t.gameObject.activeInHierarchy)
                {
                    T c = t.gameObject.GetComponent<T>();
                    if (c != null) return c;
                }
            return default(T);
        }

        // ---- Messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (Transform t = transform; t != null; t = t.parentRef) any |= t.gameObject.Deliver(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Calls methodName on every MonoBehaviour of this active object; true if one had it.
        bool Deliver(string methodName, object value)
        {
            if (!activeInHierarchy || destroyed) return false;
            bool any = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = Player.FindMethod(c.GetType(), methodName, value);
                if (m == null) continue;
                any = true;
                Player.Invoke(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            return any;
        }
    }
}
