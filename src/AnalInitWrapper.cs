/*
 * Fetches a percentage from a remote endpoint once per app run and uses it as the odds of
 * activating the serialized object. It falls back to 100 when the request fails, passes the 5
 * second limit or returns text that is not a number.
 */
using UnityEngine;
using System.Collections;


public class AnalInitWrapper : MonoBehaviour
{
    private const string URL = "http://analytics-config.example/api/clonearmies/analChanc";
    private const float TIMEOUT = 5f;

    [SerializeField]
    private GameObject obj;

    /// <summary>
    /// Static, so only the first instance's Start launches the request, and later instances return
    /// at once.
    /// </summary>
    private static bool started = false;

    void Start()
    {
        if (started) return;
        started = true;

        StartCoroutine(checkChanceRoutine());
    }

    void init(int chance)
    {
        // Range(0, 100) on ints yields 0..99, so chance 30 activates in about 30% of runs, 100
        // always activates and 0 never does.
        if (UnityEngine.Random.Range(0, 100) < chance)
        {
            obj.SetActive(true);
        }

        Singleton<LoggingManager>.Instance.log("START ANALYTICS - " + chance);
    }

    IEnumerator checkChanceRoutine()
    {
        WWW w = new WWW(URL);

        bool timedOut = false;
        float startTime = Time.realtimeSinceStartup;

        while (!w.isDone)
        {
            if (Time.realtimeSinceStartup > startTime + TIMEOUT)
            {
                timedOut = true;
                break;
            }
            yield return null;
        }

        if (w.error != null || timedOut)
        {
            init(100);
        }
        else
        {
            int i = 0;
            try
            {
                i = int.Parse(w.text.Trim());
                init(i);
            }
            catch (System.Exception)
            {
                init(100);
            }
        }
    }
}
