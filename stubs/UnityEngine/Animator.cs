// Stand-in for the Unity engine's Animator: stores parameters; clip events listed in its asset fire as SendMessage after their time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    [Serializable]
    public class AnimationEventSpec
    {
        public float time;
        public string function;
    }

    public class Animator : Behaviour
    {
        public Dictionary<string, List<AnimationEventSpec>> events = new Dictionary<string, List<AnimationEventSpec>>();
        Dictionary<string, object> values = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        internal static List<(Animator a, string function, double due, bool unscaled)> scheduled = new List<(Animator, string, double, bool)>();

        T Get<T>(string name) => values.TryGetValue(name, out var v) && v is T t ? t : default;
        public bool GetBool(string name) => Get<bool>(name);
        public float GetFloat(string name) => Get<float>(name);
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetInteger(string name, int value) => values[name] = value;
        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            values[name] = value;
            if (value && !was) Fire(name);
        }
        public void SetTrigger(string name) { values[name] = true; Fire(name); }
        public void Play(string stateName) => Fire(stateName);

        void Fire(string key)
        {
            if (events == null || !events.TryGetValue(key, out var list) || go == null || !go.activeInHierarchy) return;
            bool unscaled = updateMode == AnimatorUpdateMode.UnscaledTime;
            // Due times add each event's time to the clock without regard to speed, while in Unity
            // the Animator's speed stretches or shrinks the time before clip events fire.
            foreach (var e in list) scheduled.Add((this, e.function, (unscaled ? Time.ut : Time.t) + e.time, unscaled));
        }

        internal static void Tick()
        {
            foreach (var s in scheduled.ToArray())
            {
                if (s.a.destroyed || !s.a.go.activeInHierarchy) { scheduled.Remove(s); continue; }
                if ((s.unscaled ? Time.ut : Time.t) < s.due - 1e-9) continue;
                scheduled.Remove(s);
                s.a.go.SendMessage(s.function, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
