// Stand-in for the Unity engine's GameObject: components, activity, hierarchy look-ups, SendMessage, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool activeField = true, isAsset, hold, dontDestroy;
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            isAsset = Headless.buildingAsset;
            tr = new Transform();
            Attach(tr);
            if (!isAsset) Headless.objects.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => activeField;
        internal bool activeChain => activeField && !hold && !destroyed && (tr.parent == null || tr.parent.go.activeChain);
        public bool activeInHierarchy => !isAsset && activeChain;

        public void SetActive(bool value)
        {
            if (activeField == value) return;
            activeField = value;
            Refresh(this);
        }

        internal static void Refresh(GameObject g)
        {
            bool act = g.activeInHierarchy;
            foreach (var c in g.comps.ToArray()) c.UpdateState(act);
            foreach (var ch in g.tr.children.ToArray()) Refresh(ch.go);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour mb && !isAsset) Headless.behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(tr)) return tr;
                var nt = (Transform)Activator.CreateInstance(type, true);
                nt.go = this;
                nt.TakeOver(tr);
                comps[comps.IndexOf(tr)] = nt;
                tr = nt;
                return nt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            c.UpdateState(activeInHierarchy);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in comps) if (c is T t) list.Add(t);
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, false);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default;
        }
        static void Collect<T>(GameObject g, bool inactive, List<T> list, bool first)
        {
            if (!inactive && !g.activeChain) return;
            foreach (var c in g.comps) if (c is T t) { list.Add(t); if (first) return; }
            foreach (var ch in g.tr.children) { Collect(ch.go, inactive, list, first); if (first && list.Count > 0) return; }
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            // Components here get the message even while this object is inactive, whereas Unity
            // sends no messages to inactive objects.
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) found |= Messages.Send(mb, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string first = name.Split('/')[0];
            foreach (var g in Headless.objects.ToArray())
            {
                if (!g.activeInHierarchy) continue;
                if (first == name && g.name == name) return g;
                if (first != name && g.tr.parent == null && g.name == first)
                {
                    var t = g.tr.Find(name.Substring(first.Length + 1));
                    if (t != null && t.go.activeInHierarchy) return t.go;
                }
            }
            return null;
        }
    }
}
