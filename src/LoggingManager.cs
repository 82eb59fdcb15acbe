/*
 * Wraps Debug.Log for game messages and forwards every error or exception log, with its stack
 * trace and the current scene index, to AnalyticsManager. initialise turns off the default logger.
 * The forwarding handler is attached only while the component is enabled.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class LoggingManager : Singleton<LoggingManager>
{
    public void initialise()
    {
        Debug.logger.logEnabled = false;
        
    }

    public void log(string msg)
    {
        Debug.Log(msg);
    }

    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }
    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Plain logs and warnings are not forwarded.
        if (type == LogType.Error || type == LogType.Exception)
        {
            Singleton<AnalyticsManager>.Instance.logErrorEvent("Belrevo - Exception in scene " + MainSceneManager.getCurrentBuildIndex() + " :/n" + stackTrace);
        }
    }
}
