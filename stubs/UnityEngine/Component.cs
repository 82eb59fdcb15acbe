// Stand-in for the Unity engine's Component and Behaviour: components live on a GameObject; Behaviour adds enabled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        internal virtual void UpdateState(bool active) { }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true, awoken, live;
        public bool enabled
        {
            get => enabledField;
            set { if (enabledField == value) return; enabledField = value; if (go != null) UpdateState(go.activeInHierarchy); }
        }

        public bool isActiveAndEnabled => enabledField && go != null && go.activeInHierarchy;

        internal override void UpdateState(bool active)
        {
            if (destroyed) return;
            if (!active && this is MonoBehaviour m) Scheduler.StopAll(m);
            if (active && !awoken)
            {
                awoken = true;
                if (this is MonoBehaviour m0) Messages.Send(m0, "Awake");
                if (destroyed) return;
            }
            bool want = active && enabledField && awoken;
            if (want == live) return;
            live = want;
            if (this is MonoBehaviour m1) Messages.Send(m1, want ? "OnEnable" : "OnDisable");
        }
    }
}
