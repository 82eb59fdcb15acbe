using System.Collections;
using UnityEngine;

public static class Invoker
{
    private class Host : MonoBehaviour
    {
    }

    private static Host host;

    // Runs on a host kept across scenes, in real time, so the callback outlives its caller.
    public static void InvokeDelayed(Invokable action, float seconds)
    {
        if (host == null)
        {
            host = new GameObject("Invoker").AddComponent<Host>();
            Object.DontDestroyOnLoad(host.gameObject);
        }
        host.StartCoroutine(invokeRoutine(action, seconds));
    }

    private static IEnumerator invokeRoutine(Invokable action, float seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        action();
    }
}
