// Stand-in for the Pollfish survey SDK (global static class): there is never a survey; init and
// show answer surveyNotAvailableEvent on the next frame, and no survey event that pays is raised.
using System;
using UnityEngine;

public static class Pollfish
{
    public static event Action<string> surveyCompletedEvent;
    public static event Action<string> surveyReceivedEvent;
    public static event Action surveyOpenedEvent;
    public static event Action surveyClosedEvent;
    public static event Action surveyNotAvailableEvent;
    public static event Action userNotEligibleEvent;

    public static void SetEventObjectPollfish(string gameObjectName)
    {
    }

    public static void PollfishInitFunction(int position, int padding, string apiKey, bool live, bool rewarded)
    {
        notAvailable();
    }

    public static void ShowPollfish()
    {
        notAvailable();
    }

    public static void HidePollfish()
    {
    }

    private static void notAvailable()
    {
        Headless.Post(() => surveyNotAvailableEvent?.Invoke());
    }
}
