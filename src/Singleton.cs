using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;
    // Set when the application quits, so code running during teardown gets null instead of a new object.
    private static bool quitting;

    public static T Instance
    {
        get
        {
            if ((object)instance != null || quitting)
                return instance;
            instance = FindObjectOfType<T>();
            if (instance == null)
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            DontDestroyOnLoad(instance.gameObject);
            return instance;
        }
    }

    protected void OnApplicationQuit()
    {
        quitting = true;
        instance = null;
    }

    protected void OnDestroy()
    {
        if ((object)instance == this)
            instance = null;
    }
}
