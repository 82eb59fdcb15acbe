// Stand-in for the Unity engine's MonoBehaviour: coroutines, Invoke by name and print.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Scheduler.Start(this, routine);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { Scheduler.Stop(this, routine); }
        /// <summary>
        /// Does nothing in this stub, while Unity stops the coroutines that were started under that
        /// method name.
        /// </summary>
        public void StopCoroutine(string methodName) { }
        public void StopAllCoroutines() { Scheduler.StopAll(this); }
        public void Invoke(string methodName, float time) { Scheduler.AddTimer(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Scheduler.AddTimer(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Scheduler.CancelTimers(this, methodName); }
        public void CancelInvoke() { Scheduler.CancelTimers(this, null); }
        public static void print(object message) { Debug.Log(message); }
    }
}
